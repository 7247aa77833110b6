using System;
using System.Windows.Forms;

/// <summary>
/// Copies the four tables (fuel and ignition, low and high cam) of one map set onto the other:
/// Tag 1 primary to secondary, Tag 2 secondary to primary. The caller sets Tag after Initialize,
/// so it is read on Load and on OK.
/// </summary>
class frmCopyMaps : Form
{
   private EcuDataStore tuneManager;
   private Label lblText;
   private Button btnOK;
   private Button btnCancel;

   public frmCopyMaps()
   {
      this.InitializeComponent();
   }

   public void Initialize(ref EcuDataStore tuneManager)
   {
      this.tuneManager = tuneManager;
   }

   private void frmCopyMaps_Load(object sender, EventArgs e)
   {
      this.lblText.Text = (int)base.Tag == 1 ? "Copy the primary fuel and ignition maps to the secondary maps?" : "Copy the secondary fuel and ignition maps to the primary maps?";
   }

   /// <summary>
   /// Tables 0 to 3 of EcuDataStore.TableAddress are the primary set, 4 to 7 the secondary set.
   /// </summary>
   private void btnOK_Click(object sender, EventArgs e)
   {
      int from = (int)base.Tag == 1 ? 0 : 4;
      int to = 4 - from;
      this.tuneManager.BeginUndoStep((int)base.Tag == 1 ? "Copy primary maps to secondary" : "Copy secondary maps to primary");
      for (int table = 0; table < 4; table++)
      {
         for (int i = 0; i < this.tuneManager.GetRpmRowCount() * this.tuneManager.GetMaxLoadColumnCount(); i++)
         {
            this.tuneManager.WriteByte(this.tuneManager.TableAddress(to + table) + i, this.tuneManager.ReadByte(this.tuneManager.TableAddress(from + table) + i));
         }
      }
      this.tuneManager.EndUndoStep();
      base.DialogResult = DialogResult.OK;
   }

   private void InitializeComponent()
   {
      this.lblText = new Label();
      this.btnOK = new Button();
      this.btnCancel = new Button();
      base.SuspendLayout();
      this.lblText.Location = new System.Drawing.Point(12, 12);
      this.lblText.Name = "lblText";
      this.lblText.Size = new System.Drawing.Size(260, 40);
      this.btnOK.Location = new System.Drawing.Point(116, 60);
      this.btnOK.Name = "btnOK";
      this.btnOK.Text = "OK";
      this.btnOK.Click += new EventHandler(this.btnOK_Click);
      this.btnCancel.DialogResult = DialogResult.Cancel;
      this.btnCancel.Location = new System.Drawing.Point(197, 60);
      this.btnCancel.Name = "btnCancel";
      this.btnCancel.Text = "Cancel";
      base.AcceptButton = this.btnOK;
      base.CancelButton = this.btnCancel;
      base.ClientSize = new System.Drawing.Size(284, 95);
      base.Controls.Add(this.lblText);
      base.Controls.Add(this.btnOK);
      base.Controls.Add(this.btnCancel);
      base.FormBorderStyle = FormBorderStyle.FixedDialog;
      base.MaximizeBox = false;
      base.MinimizeBox = false;
      base.Name = "frmCopyMaps";
      base.StartPosition = FormStartPosition.CenterParent;
      this.Text = "Copy maps";
      base.Load += new EventHandler(this.frmCopyMaps_Load);
      base.ResumeLayout(false);
   }
}
