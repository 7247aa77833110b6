/*
 * Shows three pairs of radio buttons, one pair per unit setting. Initialize checks them from
 * AppConfig, and OK writes them back to the same AppConfig object. Cancel leaves the settings
 * untouched.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using galroVex.Data;

/// <summary>
/// The units the datalog windows show the sensors in: temperature, speed and air/fuel ratio.
/// OK stores them in the settings (saved with them when the program closes).
/// </summary>
class frmSensorSetup : Form
{
   private RadioButton rCelcius;
   private RadioButton rFahrenheit;
   private RadioButton rKmh;
   private RadioButton rMph;
   private RadioButton rAfr;
   private RadioButton rLambda;
   /// <summary>
   /// Each pair sits in its own group box, so checking one button clears only its partner.
   /// </summary>
   private GroupBox grpTemperature;
   private GroupBox grpSpeed;
   private GroupBox grpAfr;
   private Button btnOk;
   private Button btnCancel;
   private AppConfig settingsStore;

   public frmSensorSetup()
   {
      this.InitializeComponent();
   }

   public void Initialize(ref EcuDataStore tuneManager, ref AppConfig appSettings)
   {
      this.settingsStore = appSettings;
      // A stored value that matches neither option leaves both buttons of its pair unchecked.
      this.rCelcius.Checked = appSettings.temperatureUnits_0 == TemperatureUnits.C;
      this.rFahrenheit.Checked = appSettings.temperatureUnits_0 == TemperatureUnits.F;
      this.rKmh.Checked = appSettings.vssUnits_0 == VssUnits.kmh;
      this.rMph.Checked = appSettings.vssUnits_0 == VssUnits.mph;
      this.rAfr.Checked = appSettings.airFuelUnits_0 == AirFuelUnits.afr;
      this.rLambda.Checked = appSettings.airFuelUnits_0 == AirFuelUnits.lambda;
   }

   /// <summary>
   /// The button's DialogResult closes the dialog after this handler runs.
   /// </summary>
   private void btnOk_Click(object sender, EventArgs e)
   {
      // Each pair falls back to its first option, so with nothing checked this stores Celsius,
      // km/h and AFR.
      this.settingsStore.temperatureUnits_0 = this.rFahrenheit.Checked ? TemperatureUnits.F : TemperatureUnits.C;
      this.settingsStore.vssUnits_0 = this.rMph.Checked ? VssUnits.mph : VssUnits.kmh;
      this.settingsStore.airFuelUnits_0 = this.rLambda.Checked ? AirFuelUnits.lambda : AirFuelUnits.afr;
   }

   private void InitializeComponent()
   {
      this.grpTemperature = new GroupBox();
      this.rCelcius = new RadioButton();
      this.rFahrenheit = new RadioButton();
      this.grpSpeed = new GroupBox();
      this.rKmh = new RadioButton();
      this.rMph = new RadioButton();
      this.grpAfr = new GroupBox();
      this.rAfr = new RadioButton();
      this.rLambda = new RadioButton();
      this.btnOk = new Button();
      this.btnCancel = new Button();
      base.SuspendLayout();
      this.grpTemperature.Controls.Add(this.rCelcius);
      this.grpTemperature.Controls.Add(this.rFahrenheit);
      this.grpTemperature.Location = new Point(12, 12);
      this.grpTemperature.Name = "grpTemperature";
      this.grpTemperature.Size = new Size(200, 45);
      this.grpTemperature.Text = "Temperature";
      this.rCelcius.Location = new Point(10, 18);
      this.rCelcius.Name = "rCelcius";
      this.rCelcius.Size = new Size(80, 20);
      this.rCelcius.Text = "Celsius";
      this.rFahrenheit.Location = new Point(100, 18);
      this.rFahrenheit.Name = "rFahrenheit";
      this.rFahrenheit.Size = new Size(90, 20);
      this.rFahrenheit.Text = "Fahrenheit";
      this.grpSpeed.Controls.Add(this.rKmh);
      this.grpSpeed.Controls.Add(this.rMph);
      this.grpSpeed.Location = new Point(12, 63);
      this.grpSpeed.Name = "grpSpeed";
      this.grpSpeed.Size = new Size(200, 45);
      this.grpSpeed.Text = "Speed";
      this.rKmh.Location = new Point(10, 18);
      this.rKmh.Name = "rKmh";
      this.rKmh.Size = new Size(80, 20);
      this.rKmh.Text = "km/h";
      this.rMph.Location = new Point(100, 18);
      this.rMph.Name = "rMph";
      this.rMph.Size = new Size(80, 20);
      this.rMph.Text = "mph";
      this.grpAfr.Controls.Add(this.rAfr);
      this.grpAfr.Controls.Add(this.rLambda);
      this.grpAfr.Location = new Point(12, 114);
      this.grpAfr.Name = "grpAfr";
      this.grpAfr.Size = new Size(200, 45);
      this.grpAfr.Text = "Air/fuel";
      this.rAfr.Location = new Point(10, 18);
      this.rAfr.Name = "rAfr";
      this.rAfr.Size = new Size(80, 20);
      this.rAfr.Text = "AFR";
      this.rLambda.Location = new Point(100, 18);
      this.rLambda.Name = "rLambda";
      this.rLambda.Size = new Size(80, 20);
      this.rLambda.Text = "Lambda";
      this.btnOk.DialogResult = DialogResult.OK;
      this.btnOk.Location = new Point(56, 170);
      this.btnOk.Name = "btnOk";
      this.btnOk.Text = "OK";
      this.btnOk.Click += new EventHandler(this.btnOk_Click);
      this.btnCancel.DialogResult = DialogResult.Cancel;
      this.btnCancel.Location = new Point(137, 170);
      this.btnCancel.Name = "btnCancel";
      this.btnCancel.Text = "Cancel";
      base.AcceptButton = this.btnOk;
      base.CancelButton = this.btnCancel;
      base.ClientSize = new Size(224, 205);
      base.Controls.Add(this.grpTemperature);
      base.Controls.Add(this.grpSpeed);
      base.Controls.Add(this.grpAfr);
      base.Controls.Add(this.btnOk);
      base.Controls.Add(this.btnCancel);
      base.FormBorderStyle = FormBorderStyle.FixedDialog;
      base.Name = "frmSensorSetup";
      base.StartPosition = FormStartPosition.CenterParent;
      this.Text = "Sensors setup";
      base.ResumeLayout(false);
   }
}
