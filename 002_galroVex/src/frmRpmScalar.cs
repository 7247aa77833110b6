using System;
using System.Windows.Forms;

/// <summary>
/// Rpm scalar: the rpm of each table row, in the map set the tables window shows. The menu item
/// is there without a tune too; the dialog is then empty.
/// </summary>
class frmRpmScalar : Form
{
   private EcuDataStore tuneManager;
   private DataGridView grid;
   private DataGridViewTextBoxColumn colColumn;
   private DataGridViewTextBoxColumn colValue;
   private Button btnOK;
   private Button btnCancel;

   public frmRpmScalar()
   {
      this.InitializeComponent();
   }

   public void method_0(ref EcuDataStore tuneManager)
   {
      this.tuneManager = tuneManager;
      for (int i = 0; i < (tuneManager.IsRomLoaded() ? tuneManager.method_32() : 0); i++)
      {
         this.grid.Rows.Add(i + 1, tuneManager.method_159((byte)i));
      }
   }

   /// <summary>
   /// Every entry is checked before anything is written, so a bad one writes nothing.
   /// </summary>
   private void btnOK_Click(object sender, EventArgs e)
   {
      this.grid.EndEdit();
      foreach (DataGridViewRow row in this.grid.Rows)
      {
         DataGridViewCell cell = row.Cells[1];
         cell.ErrorText = this.tuneManager.method_256(Convert.ToString(cell.Value)) ? string.Empty : "Integer required";
         if (cell.ErrorText.Length > 0)
         {
            return;
         }
      }
      this.tuneManager.method_155("Rpm scalar");
      foreach (DataGridViewRow row in this.grid.Rows)
      {
         this.tuneManager.SetRpm(row.Index, int.Parse(Convert.ToString(row.Cells[1].Value)));
      }
      this.tuneManager.method_153();
      base.DialogResult = DialogResult.OK;
   }

   private void InitializeComponent()
   {
      this.grid = new DataGridView();
      this.colColumn = new DataGridViewTextBoxColumn();
      this.colValue = new DataGridViewTextBoxColumn();
      this.btnOK = new Button();
      this.btnCancel = new Button();
      ((System.ComponentModel.ISupportInitialize)this.grid).BeginInit();
      base.SuspendLayout();
      this.grid.AllowUserToAddRows = false;
      this.grid.AllowUserToDeleteRows = false;
      this.grid.Columns.AddRange(new DataGridViewColumn[] { this.colColumn, this.colValue });
      this.grid.Location = new System.Drawing.Point(12, 12);
      this.grid.Name = "grid";
      this.grid.RowHeadersVisible = false;
      this.grid.Size = new System.Drawing.Size(200, 300);
      this.colColumn.HeaderText = "Row";
      this.colColumn.ReadOnly = true;
      this.colColumn.Width = 60;
      this.colValue.HeaderText = "rpm";
      this.colValue.Width = 110;
      this.btnOK.Location = new System.Drawing.Point(56, 322);
      this.btnOK.Name = "btnOK";
      this.btnOK.Text = "OK";
      this.btnOK.Click += new EventHandler(this.btnOK_Click);
      this.btnCancel.DialogResult = DialogResult.Cancel;
      this.btnCancel.Location = new System.Drawing.Point(137, 322);
      this.btnCancel.Name = "btnCancel";
      this.btnCancel.Text = "Cancel";
      base.CancelButton = this.btnCancel;
      base.ClientSize = new System.Drawing.Size(224, 357);
      base.Controls.Add(this.grid);
      base.Controls.Add(this.btnOK);
      base.Controls.Add(this.btnCancel);
      base.FormBorderStyle = FormBorderStyle.FixedDialog;
      base.MaximizeBox = false;
      base.MinimizeBox = false;
      base.Name = "frmRpmScalar";
      base.StartPosition = FormStartPosition.CenterParent;
      this.Text = "Rpm scalar";
      ((System.ComponentModel.ISupportInitialize)this.grid).EndInit();
      base.ResumeLayout(false);
   }
}
