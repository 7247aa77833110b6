/*
 * Edits two calibration values of the loaded tune. Initialize loads the injector size and dead
 * time into the spinners and subscribes to live samples. OK writes both back as one undo step, and
 * closing the form drops the subscription. Initialize must run before the form is shown, since the
 * handlers use the stores it keeps.
 */
using System;
using System.Windows.Forms;

/// <summary>
/// Injector calibration: injector size in cc/min (word at Definition.InjectorSize) and dead time
/// in 0.01 ms (byte at Definition.InjectorDeadTime). The live battery voltage is shown, since the
/// dead time belongs to a voltage.
/// </summary>
class frmInjectorCal : Form
{
   private EcuDataStore tuneManager;
   private ConnectionSettings viewController;
   private Label label1;
   private Label label2;
   private Label lblLive;
   private NumericUpDown numSize;
   private NumericUpDown numDeadTime;
   private Button btnOK;
   private Button btnCancel;

   public frmInjectorCal()
   {
      this.InitializeComponent();
   }

   public void Initialize(ref EcuDataStore tuneManager, ref ConnectionSettings viewController)
   {
      this.tuneManager = tuneManager;
      this.viewController = viewController;
      this.numSize.Value = tuneManager.ReadBuf16(tuneManager.Definition.InjectorSize);
      // The byte holds hundredths of a millisecond: 87 shows as 0.87, and 255 shows as 2.55, the
      // spinner's maximum.
      this.numDeadTime.Value = tuneManager.ReadByte(tuneManager.Definition.InjectorDeadTime) / 100m;
      this.viewController.SampleReceived += this.ShowLiveRecord;
   }

   private void ShowLiveRecord(ConfigRecord record)
   {
      this.lblLive.Text = "Live battery: " + record.Text(8, this.tuneManager);
   }

   private void btnOK_Click(object sender, EventArgs e)
   {
      this.tuneManager.BeginUndoStep("Injector calibration");
      this.tuneManager.WriteBuf(this.tuneManager.Definition.InjectorSize, (long)this.numSize.Value);
      // This reverses the scaling: 0.87 × 100 = 87. Two decimal places and a 2.55 maximum keep the
      // product within a byte.
      this.tuneManager.WriteByte(this.tuneManager.Definition.InjectorDeadTime, (byte)(this.numDeadTime.Value * 100m));
      this.tuneManager.EndUndoStep();
      base.DialogResult = DialogResult.OK;
   }

   private void frmInjectorCal_FormClosed(object sender, FormClosedEventArgs e)
   {
      // Without this, later samples would still call ShowLiveRecord on the closed form.
      this.viewController.SampleReceived -= this.ShowLiveRecord;
   }

   private void InitializeComponent()
   {
      this.label1 = new Label();
      this.label2 = new Label();
      this.lblLive = new Label();
      this.numSize = new NumericUpDown();
      this.numDeadTime = new NumericUpDown();
      this.btnOK = new Button();
      this.btnCancel = new Button();
      ((System.ComponentModel.ISupportInitialize)this.numSize).BeginInit();
      ((System.ComponentModel.ISupportInitialize)this.numDeadTime).BeginInit();
      base.SuspendLayout();
      this.label1.AutoSize = true;
      this.label1.Location = new System.Drawing.Point(12, 15);
      this.label1.Name = "label1";
      this.label1.Text = "Injector size (cc/min):";
      this.label2.AutoSize = true;
      this.label2.Location = new System.Drawing.Point(12, 45);
      this.label2.Name = "label2";
      this.label2.Text = "Dead time (ms):";
      this.lblLive.AutoSize = true;
      this.lblLive.Location = new System.Drawing.Point(12, 75);
      this.lblLive.Name = "lblLive";
      this.lblLive.Text = "Live battery: no data";
      this.numSize.Location = new System.Drawing.Point(140, 12);
      this.numSize.Maximum = 65535m;
      this.numSize.Name = "numSize";
      this.numSize.Size = new System.Drawing.Size(80, 20);
      this.numDeadTime.DecimalPlaces = 2;
      this.numDeadTime.Increment = 0.01m;
      this.numDeadTime.Location = new System.Drawing.Point(140, 42);
      this.numDeadTime.Maximum = 2.55m;
      this.numDeadTime.Name = "numDeadTime";
      this.numDeadTime.Size = new System.Drawing.Size(80, 20);
      this.btnOK.Location = new System.Drawing.Point(64, 105);
      this.btnOK.Name = "btnOK";
      this.btnOK.Text = "OK";
      this.btnOK.Click += new EventHandler(this.btnOK_Click);
      this.btnCancel.DialogResult = DialogResult.Cancel;
      this.btnCancel.Location = new System.Drawing.Point(145, 105);
      this.btnCancel.Name = "btnCancel";
      this.btnCancel.Text = "Cancel";
      base.AcceptButton = this.btnOK;
      base.CancelButton = this.btnCancel;
      base.ClientSize = new System.Drawing.Size(234, 140);
      base.Controls.Add(this.label1);
      base.Controls.Add(this.label2);
      base.Controls.Add(this.lblLive);
      base.Controls.Add(this.numSize);
      base.Controls.Add(this.numDeadTime);
      base.Controls.Add(this.btnOK);
      base.Controls.Add(this.btnCancel);
      base.FormBorderStyle = FormBorderStyle.FixedDialog;
      base.MaximizeBox = false;
      base.MinimizeBox = false;
      base.Name = "frmInjectorCal";
      base.StartPosition = FormStartPosition.CenterParent;
      this.Text = "Injector calibration";
      base.FormClosed += new FormClosedEventHandler(this.frmInjectorCal_FormClosed);
      ((System.ComponentModel.ISupportInitialize)this.numSize).EndInit();
      ((System.ComponentModel.ISupportInitialize)this.numDeadTime).EndInit();
      base.ResumeLayout(false);
      base.PerformLayout();
   }
}
