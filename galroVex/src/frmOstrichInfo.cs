/*
 * Builds a text summary of the emulator state held by EmulatorController and rebuilds it after a
 * reset. Initialize enables Reset and asks for the licence only when the controller reports a
 * connection. Otherwise the label shows whatever the controller's fields already hold. ShowInfo
 * rebuilds the whole text each time, adding a suffix for the outcome of the last reset.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Shows what the emulator reported when it was last found or asked: the chosen emulator, its
/// type and id, firmware, serial, vendor id and licence state. With the emulator connected it first
/// asks the device for its serial and vendor (VerifyLicense); Reset sends the vendor reset
/// (ResetOstrich2) and shows its result.
/// </summary>
class frmOstrichInfo : Form
{
   private Label lblInfo;
   private Button btnOk;
   private Button btnReset;
   private EcuDataStore tuneManager;
   private EmulatorController emulatorController;

   public frmOstrichInfo()
   {
      this.InitializeComponent();
   }

   public void Initialize(ref EcuDataStore tuneManager, ref EmulatorController emulatorController)
   {
      this.tuneManager = tuneManager;
      this.emulatorController = emulatorController;
      this.btnReset.Enabled = emulatorController.GetConnected();
      if (this.btnReset.Enabled)
      {
         emulatorController.VerifyLicense();
      }
      this.ShowInfo("");
   }

   private void btnReset_Click(object sender, EventArgs e)
   {
      // The outcome goes after the licence line, as in "Licensed: yes, reset done".
      this.ShowInfo(", reset " + (this.emulatorController.ResetOstrich2() ? "done" : "failed"));
   }

   private void ShowInfo(string result)
   {
      EmulatorController emulatorController = this.emulatorController;
      string serial = string.Empty;
      // Eight serial bytes at two upper-case hex digits each give a 16-character serial; a byte of
      // 0x0A adds "0A".
      for (int i = 0; i < 8; i++)
      {
         serial += emulatorController.serialNumber[i].ToString("X2");
      }
      // The minor version is padded to two digits, so major 1 and minor 5 show as "1.05".
      this.lblInfo.Text = "Emulator: " + this.tuneManager.AppSettings.emulatorMode_0.ToString() + Environment.NewLine
         + "Type: " + emulatorController.moatesType.ToString() + " (id " + emulatorController.emulatorId + ")" + Environment.NewLine
         + "Firmware: " + emulatorController.firmwareMajor.ToString() + "." + emulatorController.firmwareMinor.ToString("00") + Environment.NewLine
         + "Serial: " + serial + Environment.NewLine
         + "Vendor id: " + emulatorController.vendorId.ToString() + Environment.NewLine
         + "Licensed: " + (emulatorController.isLicensed ? "yes" : "no") + result;
   }

   private void InitializeComponent()
   {
      this.lblInfo = new Label();
      this.btnOk = new Button();
      this.btnReset = new Button();
      this.SuspendLayout();
      this.lblInfo.Location = new Point(12, 9);
      this.lblInfo.Name = "lblInfo";
      this.lblInfo.Size = new Size(260, 96);
      this.lblInfo.TabIndex = 0;
      this.btnOk.DialogResult = DialogResult.OK;
      this.btnOk.Location = new Point(197, 112);
      this.btnOk.Name = "btnOk";
      this.btnOk.Size = new Size(75, 23);
      this.btnOk.TabIndex = 1;
      this.btnOk.Text = "OK";
      this.btnReset.Location = new Point(116, 112);
      this.btnReset.Name = "btnReset";
      this.btnReset.Size = new Size(75, 23);
      this.btnReset.TabIndex = 2;
      this.btnReset.Text = "Reset";
      this.btnReset.Click += new EventHandler(this.btnReset_Click);
      this.AcceptButton = this.btnOk;
      this.AutoScaleDimensions = new SizeF(6F, 13F);
      this.AutoScaleMode = AutoScaleMode.Font;
      this.ClientSize = new Size(284, 147);
      this.Controls.Add(this.lblInfo);
      this.Controls.Add(this.btnOk);
      this.Controls.Add(this.btnReset);
      this.FormBorderStyle = FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "frmOstrichInfo";
      this.StartPosition = FormStartPosition.CenterParent;
      this.Text = "Emulator info";
      this.ResumeLayout(false);
   }
}
