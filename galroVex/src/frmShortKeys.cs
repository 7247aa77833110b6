/*
 * Builds a fixed dialog listing each shortcut key beside its action in two columns; its one OK
 * button both accepts and cancels.
 */
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// The keyboard shortcuts: those the main menu sets and those FrmMain_KeyDown handles.
/// </summary>
class frmShortKeys : Form
{
   private ListView lstKeys;
   private ColumnHeader colKey;
   private ColumnHeader colAction;
   private Button btnOk;

   public frmShortKeys()
   {
      this.InitializeComponent();
   }

   private void InitializeComponent()
   {
      this.lstKeys = new ListView();
      this.colKey = new ColumnHeader();
      this.colAction = new ColumnHeader();
      this.btnOk = new Button();
      base.SuspendLayout();
      this.lstKeys.Columns.AddRange(new ColumnHeader[] { this.colKey, this.colAction });
      this.lstKeys.FullRowSelect = true;
      this.lstKeys.HeaderStyle = ColumnHeaderStyle.Nonclickable;
      this.lstKeys.Items.AddRange(new ListViewItem[] {
         new ListViewItem(new string[] { "Ctrl+N", "New tune from a base map" }),
         new ListViewItem(new string[] { "Ctrl+O", "Open" }),
         new ListViewItem(new string[] { "Ctrl+S", "Save" }),
         new ListViewItem(new string[] { "Ctrl+Z", "Undo" }),
         new ListViewItem(new string[] { "Ctrl+Y", "Redo" }),
         new ListViewItem(new string[] { "Ctrl+C", "Copy table cells" }),
         new ListViewItem(new string[] { "Ctrl+V", "Paste table cells" }),
         new ListViewItem(new string[] { "Ctrl+L", "Go to the datalog timeline" }),
         new ListViewItem(new string[] { "Ctrl+=", "Quick adjust: increase" }),
         new ListViewItem(new string[] { "Ctrl+-", "Quick adjust: decrease" }),
         new ListViewItem(new string[] { "F1", "Help contents" }) });
      this.lstKeys.Location = new Point(12, 12);
      this.lstKeys.MultiSelect = false;
      this.lstKeys.Name = "lstKeys";
      this.lstKeys.Size = new Size(300, 220);
      this.lstKeys.TabIndex = 0;
      this.lstKeys.View = View.Details;
      this.colKey.Text = "Key";
      this.colKey.Width = 80;
      this.colAction.Text = "Action";
      this.colAction.Width = 200;
      this.btnOk.DialogResult = DialogResult.OK;
      this.btnOk.Location = new Point(237, 240);
      this.btnOk.Name = "btnOk";
      this.btnOk.Size = new Size(75, 23);
      this.btnOk.TabIndex = 1;
      this.btnOk.Text = "OK";
      base.AcceptButton = this.btnOk;
      base.CancelButton = this.btnOk;
      base.ClientSize = new Size(324, 275);
      base.Controls.Add(this.lstKeys);
      base.Controls.Add(this.btnOk);
      base.FormBorderStyle = FormBorderStyle.FixedDialog;
      base.MaximizeBox = false;
      base.MinimizeBox = false;
      base.Name = "frmShortKeys";
      base.ShowInTaskbar = false;
      base.StartPosition = FormStartPosition.CenterParent;
      this.Text = "Shortcut keys";
      base.ResumeLayout(false);
   }
}
