using System;
using System.Windows.Forms;

/// <summary>
/// Load scalar for alpha-N (EcuDataStore.method_41): the throttle position (percent) of each load
/// column of the chosen tables, in the map set the tables window shows. The load axis then holds
/// throttle bytes; method_173 takes mbar, so the byte goes through GetMapLoad.
/// </summary>
class frmAlphanScalar : Form
{
   private EcuDataStore tuneManager;
   private DataGridView grid;
   private DataGridViewTextBoxColumn colColumn;
   private DataGridViewTextBoxColumn colValue;
   private Button btnOK;
   private Button btnCancel;

   public frmAlphanScalar()
   {
      this.InitializeComponent();
   }

   public void method_0(ref EcuDataStore tuneManager)
   {
      this.tuneManager = tuneManager;
      for (int i = 0; i < tuneManager.class22_0.method_11(); i++)
      {
         this.grid.Rows.Add(i + 1, tuneManager.ByteToPercent(tuneManager.method_165(i)));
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
         cell.ErrorText = this.tuneManager.method_252(Convert.ToString(cell.Value)) ? string.Empty : "Number required";
         if (cell.ErrorText.Length > 0)
         {
            return;
         }
      }
      this.tuneManager.method_155("Alpha-N load scalar");
      foreach (DataGridViewRow row in this.grid.Rows)
      {
         this.tuneManager.method_173(row.Index, this.tuneManager.GetMapLoad(this.tuneManager.PercentToByte(double.Parse(Convert.ToString(row.Cells[1].Value)))));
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
      this.colColumn.HeaderText = "Column";
      this.colColumn.ReadOnly = true;
      this.colColumn.Width = 60;
      this.colValue.HeaderText = "Throttle (%)";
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
      base.Name = "frmAlphanScalar";
      base.StartPosition = FormStartPosition.CenterParent;
      this.Text = "Alpha-N load scalar";
      ((System.ComponentModel.ISupportInitialize)this.grid).EndInit();
      base.ResumeLayout(false);
   }
}
