/*
 * Dialog that edits the tune's two TPS calibration bytes through the EcuDataStore. Initialize must
 * run first: it fills both spinners from the tune and subscribes ShowLiveRecord to the
 * connection's SampleReceived, which keeps the latest throttle byte and shows it raw and as a
 * percent. The set-live buttons copy that byte into a spinner. OK writes both spinners back,
 * Cancel writes nothing, and closing the form unsubscribes from the connection.
 */
using System;
using System.Windows.Forms;

/// <summary>
/// TPS calibration: the raw throttle bytes the ECU reads at closed and at full throttle
/// (Definition.TpsMin and TpsMax). Either end can take the throttle byte of the last live sample.
/// </summary>
class frmTpsCalc : Form
{
   private EcuDataStore tuneManager;
   private ConnectionSettings viewController;
   private byte liveTps;
   private Label label1;
   private Label label2;
   private Label lblLive;
   /// <summary>
   /// InitializeComponent sets Maximum to 255 on both spinners, which keeps their values in byte
   /// range for the casts in btnOK_Click.
   /// </summary>
   private NumericUpDown numMin;
   private NumericUpDown numMax;
   private Button btnSetMin;
   private Button btnSetMax;
   private Button btnOK;
   private Button btnCancel;

   public frmTpsCalc()
   {
      this.InitializeComponent();
   }

   public void Initialize(ref EcuDataStore tuneManager, ref ConnectionSettings viewController)
   {
      this.tuneManager = tuneManager;
      this.viewController = viewController;
      this.numMin.Value = tuneManager.ReadByte(tuneManager.Definition.TpsMin);
      this.numMax.Value = tuneManager.ReadByte(tuneManager.Definition.TpsMax);
      this.viewController.SampleReceived += this.ShowLiveRecord;
   }

   /// <summary>
   /// The set buttons stay disabled until a sample has arrived.
   /// </summary>
   private void ShowLiveRecord(ConfigRecord record)
   {
      this.liveTps = record.ThrottlePosition;
      this.lblLive.Text = "Live throttle: " + record.ThrottlePosition + " (" + this.tuneManager.ByteToTpsPercent(record.ThrottlePosition) + " %)";
      this.btnSetMin.Enabled = true;
      this.btnSetMax.Enabled = true;
   }

   private void btnSetMin_Click(object sender, EventArgs e)
   {
      this.numMin.Value = this.liveTps;
   }

   private void btnSetMax_Click(object sender, EventArgs e)
   {
      this.numMax.Value = this.liveTps;
   }

   private void btnOK_Click(object sender, EventArgs e)
   {
      // Both writes share one undo step, so a single Undo restores both ends together.
      this.tuneManager.BeginUndoStep("TPS calibration");
      this.tuneManager.WriteByte(this.tuneManager.Definition.TpsMin, (byte)this.numMin.Value);
      this.tuneManager.WriteByte(this.tuneManager.Definition.TpsMax, (byte)this.numMax.Value);
      this.tuneManager.EndUndoStep();
      base.DialogResult = DialogResult.OK;
   }

   private void frmTpsCalc_FormClosed(object sender, FormClosedEventArgs e)
   {
      this.viewController.SampleReceived -= this.ShowLiveRecord;
   }

   private void InitializeComponent()
   {
      this.label1 = new Label();
      this.label2 = new Label();
      this.lblLive = new Label();
      this.numMin = new NumericUpDown();
      this.numMax = new NumericUpDown();
      this.btnSetMin = new Button();
      this.btnSetMax = new Button();
      this.btnOK = new Button();
      this.btnCancel = new Button();
      ((System.ComponentModel.ISupportInitialize)this.numMin).BeginInit();
      ((System.ComponentModel.ISupportInitialize)this.numMax).BeginInit();
      base.SuspendLayout();
      this.label1.AutoSize = true;
      this.label1.Location = new System.Drawing.Point(12, 15);
      this.label1.Name = "label1";
      this.label1.Text = "Closed throttle:";
      this.label2.AutoSize = true;
      this.label2.Location = new System.Drawing.Point(12, 45);
      this.label2.Name = "label2";
      this.label2.Text = "Full throttle:";
      this.lblLive.AutoSize = true;
      this.lblLive.Location = new System.Drawing.Point(12, 75);
      this.lblLive.Name = "lblLive";
      this.lblLive.Text = "Live throttle: no data";
      this.numMin.Location = new System.Drawing.Point(110, 12);
      this.numMin.Maximum = 255m;
      this.numMin.Name = "numMin";
      this.numMin.Size = new System.Drawing.Size(60, 20);
      this.numMax.Location = new System.Drawing.Point(110, 42);
      this.numMax.Maximum = 255m;
      this.numMax.Name = "numMax";
      this.numMax.Size = new System.Drawing.Size(60, 20);
      this.btnSetMin.Enabled = false;
      this.btnSetMin.Location = new System.Drawing.Point(180, 10);
      this.btnSetMin.Name = "btnSetMin";
      this.btnSetMin.Text = "Set live";
      this.btnSetMin.Click += new EventHandler(this.btnSetMin_Click);
      this.btnSetMax.Enabled = false;
      this.btnSetMax.Location = new System.Drawing.Point(180, 40);
      this.btnSetMax.Name = "btnSetMax";
      this.btnSetMax.Text = "Set live";
      this.btnSetMax.Click += new EventHandler(this.btnSetMax_Click);
      this.btnOK.Location = new System.Drawing.Point(99, 105);
      this.btnOK.Name = "btnOK";
      this.btnOK.Text = "OK";
      this.btnOK.Click += new EventHandler(this.btnOK_Click);
      this.btnCancel.DialogResult = DialogResult.Cancel;
      this.btnCancel.Location = new System.Drawing.Point(180, 105);
      this.btnCancel.Name = "btnCancel";
      this.btnCancel.Text = "Cancel";
      base.AcceptButton = this.btnOK;
      base.CancelButton = this.btnCancel;
      base.ClientSize = new System.Drawing.Size(270, 140);
      base.Controls.Add(this.label1);
      base.Controls.Add(this.label2);
      base.Controls.Add(this.lblLive);
      base.Controls.Add(this.numMin);
      base.Controls.Add(this.numMax);
      base.Controls.Add(this.btnSetMin);
      base.Controls.Add(this.btnSetMax);
      base.Controls.Add(this.btnOK);
      base.Controls.Add(this.btnCancel);
      base.FormBorderStyle = FormBorderStyle.FixedDialog;
      base.MaximizeBox = false;
      base.MinimizeBox = false;
      base.Name = "frmTpsCalc";
      base.StartPosition = FormStartPosition.CenterParent;
      this.Text = "TPS calibration";
      base.FormClosed += new FormClosedEventHandler(this.frmTpsCalc_FormClosed);
      ((System.ComponentModel.ISupportInitialize)this.numMin).EndInit();
      ((System.ComponentModel.ISupportInitialize)this.numMax).EndInit();
      base.ResumeLayout(false);
      base.PerformLayout();
   }
}
