using System;
using System.Windows.Forms;

/// <summary>
/// Gear learn: one word per gear (5 gears) at Definition.GearRatios, the engine rpm per km/h in
/// that gear times 100. Learn gives the selected gear the ratio of the last live sample.
/// </summary>
class frmGearLearn : Form
{
   private EcuDataStore tuneManager;
   private ConnectionSettings viewController;
   private double liveRatio;
   private DataGridView grid;
   private DataGridViewTextBoxColumn colGear;
   private DataGridViewTextBoxColumn colRatio;
   private Label lblLive;
   private Button btnLearn;
   private Button btnOK;
   private Button btnCancel;

   public frmGearLearn()
   {
      this.InitializeComponent();
   }

   public void method_0(ref EcuDataStore tuneManager, ref ConnectionSettings viewController)
   {
      this.tuneManager = tuneManager;
      this.viewController = viewController;
      for (int gear = 0; gear < 5; gear++)
      {
         this.grid.Rows.Add(gear + 1, (tuneManager.ReadBuf16(tuneManager.Definition.GearRatios + gear * 2) / 100.0).ToString("0.00"));
      }
      this.viewController.Event_1 += this.ShowLiveRecord;
   }

   /// <summary>
   /// A sample at standstill has no ratio, so Learn is only offered while the car moves.
   /// </summary>
   private void ShowLiveRecord(ConfigRecord record)
   {
      int rpm = this.tuneManager.method_187(record.byte_0);
      this.lblLive.Text = "Live: " + rpm + " rpm, " + record.byte_6 + " km/h";
      this.btnLearn.Enabled = record.byte_6 > 0;
      if (record.byte_6 > 0)
      {
         this.liveRatio = (double)rpm / record.byte_6;
      }
   }

   private void btnLearn_Click(object sender, EventArgs e)
   {
      this.grid.CurrentRow.Cells[1].Value = this.liveRatio.ToString("0.00");
   }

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
      this.tuneManager.method_155("Gear learn");
      foreach (DataGridViewRow row in this.grid.Rows)
      {
         double ratio = double.Parse(Convert.ToString(row.Cells[1].Value));
         this.tuneManager.WriteBuf(this.tuneManager.Definition.GearRatios + row.Index * 2, (long)Math.Max(0, Math.Min(65535, Math.Round(ratio * 100))));
      }
      this.tuneManager.method_153();
      base.DialogResult = DialogResult.OK;
   }

   private void frmGearLearn_FormClosed(object sender, FormClosedEventArgs e)
   {
      this.viewController.Event_1 -= this.ShowLiveRecord;
   }

   private void InitializeComponent()
   {
      this.grid = new DataGridView();
      this.colGear = new DataGridViewTextBoxColumn();
      this.colRatio = new DataGridViewTextBoxColumn();
      this.lblLive = new Label();
      this.btnLearn = new Button();
      this.btnOK = new Button();
      this.btnCancel = new Button();
      ((System.ComponentModel.ISupportInitialize)this.grid).BeginInit();
      base.SuspendLayout();
      this.grid.AllowUserToAddRows = false;
      this.grid.AllowUserToDeleteRows = false;
      this.grid.Columns.AddRange(new DataGridViewColumn[] { this.colGear, this.colRatio });
      this.grid.Location = new System.Drawing.Point(12, 12);
      this.grid.Name = "grid";
      this.grid.RowHeadersVisible = false;
      this.grid.Size = new System.Drawing.Size(240, 136);
      this.colGear.HeaderText = "Gear";
      this.colGear.ReadOnly = true;
      this.colGear.Width = 50;
      this.colRatio.HeaderText = "rpm per km/h";
      this.colRatio.Width = 120;
      this.lblLive.AutoSize = true;
      this.lblLive.Location = new System.Drawing.Point(12, 160);
      this.lblLive.Name = "lblLive";
      this.lblLive.Text = "Live: no data";
      this.btnLearn.Enabled = false;
      this.btnLearn.Location = new System.Drawing.Point(177, 155);
      this.btnLearn.Name = "btnLearn";
      this.btnLearn.Text = "Learn";
      this.btnLearn.Click += new EventHandler(this.btnLearn_Click);
      this.btnOK.Location = new System.Drawing.Point(96, 190);
      this.btnOK.Name = "btnOK";
      this.btnOK.Text = "OK";
      this.btnOK.Click += new EventHandler(this.btnOK_Click);
      this.btnCancel.DialogResult = DialogResult.Cancel;
      this.btnCancel.Location = new System.Drawing.Point(177, 190);
      this.btnCancel.Name = "btnCancel";
      this.btnCancel.Text = "Cancel";
      base.CancelButton = this.btnCancel;
      base.ClientSize = new System.Drawing.Size(264, 225);
      base.Controls.Add(this.grid);
      base.Controls.Add(this.lblLive);
      base.Controls.Add(this.btnLearn);
      base.Controls.Add(this.btnOK);
      base.Controls.Add(this.btnCancel);
      base.FormBorderStyle = FormBorderStyle.FixedDialog;
      base.MaximizeBox = false;
      base.MinimizeBox = false;
      base.Name = "frmGearLearn";
      base.StartPosition = FormStartPosition.CenterParent;
      this.Text = "Gear learn";
      base.FormClosed += new FormClosedEventHandler(this.frmGearLearn_FormClosed);
      ((System.ComponentModel.ISupportInitialize)this.grid).EndInit();
      base.ResumeLayout(false);
      base.PerformLayout();
   }
}
