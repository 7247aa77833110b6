/*
 * Builds on frmGridDialog with five rows, reading and writing the word table at
 * Definition.GearRatios scaled by 100. Live samples update liveRatio, and Learn only copies it
 * into the selected row's cell. Nothing reaches the tune until the base OK has checked every row
 * and written them all as one undo step. The constructor extends the layout after the base
 * constructor has built the grid and buttons.
 */
using System;
using System.Windows.Forms;

/// <summary>
/// Gear learn: one word per gear (5 gears) at Definition.GearRatios, the engine rpm per km/h in
/// that gear times 100. Learn gives the selected gear the ratio of the last live sample.
/// </summary>
class frmGearLearn : frmGridDialog
{
   private ConnectionSettings viewController;
   private double liveRatio;
   private Label lblLive;
   private Button btnLearn;

   public frmGearLearn()
   {
      this.lblLive = new Label();
      this.btnLearn = new Button();
      this.grid.Size = new System.Drawing.Size(240, 136);
      this.colColumn.HeaderText = "Gear";
      this.colColumn.Width = 50;
      this.colValue.HeaderText = "rpm per km/h";
      this.colValue.Width = 120;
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
      this.btnCancel.Location = new System.Drawing.Point(177, 190);
      base.ClientSize = new System.Drawing.Size(264, 225);
      base.Controls.Add(this.lblLive);
      base.Controls.Add(this.btnLearn);
      this.btnOK.TabIndex = 5;
      this.btnCancel.TabIndex = 6;
      this.Text = "Gear learn";
      base.FormClosed += new FormClosedEventHandler(this.frmGearLearn_FormClosed);
   }

   public void Initialize(ref EcuDataStore tuneManager, ref ConnectionSettings viewController)
   {
      this.viewController = viewController;
      // The base call stores the store and fills the five rows, and the subscription comes after
      // it, so ShowLiveRecord always finds tuneManager set.
      this.Initialize(ref tuneManager);
      this.viewController.SampleReceived += this.ShowLiveRecord;
   }

   /// <summary>
   /// Replaces the base default, the load column count, with a fixed five gears.
   /// </summary>
   protected override int RowCount
   {
      get { return 5; }
   }

   protected override object Value(int gear)
   {
      // Words lie two bytes apart, so gear 2 is read at GearRatios+4; a stored 4250 shows as
      // 42.50.
      return (this.tuneManager.ReadBuf16(this.tuneManager.Definition.GearRatios + gear * 2) / 100.0).ToString("0.00");
   }

   protected override void Write(int gear, string text)
   {
      // OK has already checked the text is a number. It is scaled by 100, rounded and clamped to 0
      // to 65535; e.g. 42.5 writes 4250 and -3 writes 0.
      this.tuneManager.WriteBuf(this.tuneManager.Definition.GearRatios + gear * 2, (long)Math.Max(0, Math.Min(65535, Math.Round(double.Parse(text) * 100))));
   }

   /// <summary>
   /// A sample at standstill has no ratio, so Learn is only offered while the car moves.
   /// </summary>
   private void ShowLiveRecord(ConfigRecord record)
   {
      int rpm = this.tuneManager.ByteToRpm(record.Rpm);
      this.lblLive.Text = "Live: " + rpm + " rpm, " + record.Speed + " km/h";
      this.btnLearn.Enabled = record.Speed > 0;
      if (record.Speed > 0)
      {
         // e.g. 3000 rpm at 60 km/h gives 50.00; a standstill sample keeps the last moving ratio.
         this.liveRatio = (double)rpm / record.Speed;
      }
   }

   private void btnLearn_Click(object sender, EventArgs e)
   {
      // Sets only the text of the selected row's cell; the tune changes when OK writes every row.
      this.grid.CurrentRow.Cells[1].Value = this.liveRatio.ToString("0.00");
   }

   private void frmGearLearn_FormClosed(object sender, FormClosedEventArgs e)
   {
      // Removes the handler added in Initialize, so samples stop reaching the closed form.
      this.viewController.SampleReceived -= this.ShowLiveRecord;
   }
}
