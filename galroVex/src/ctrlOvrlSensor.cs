using System;
using System.Windows.Forms;
using galroVex.Data;

/// <summary>
/// Picks the sensor an overlay follows: one entry per Sensors value, in enum order.
/// </summary>
class ctrlOvrlSensor : UserControl
{
   private ComboBox cmbSensor;

   public ctrlOvrlSensor()
   {
      this.InitializeComponent();
   }

   /// <summary>
   /// The list needs nothing from the store.
   /// </summary>
   public void Initialize(ref EcuDataStore conversionTools)
   {
   }

   public void FillSensorList()
   {
      this.cmbSensor.Items.Clear();
      this.cmbSensor.Items.AddRange(Enum.GetNames(typeof(Sensors)));
   }

   public Sensors GetSensor()
   {
      return (Sensors)this.cmbSensor.SelectedIndex;
   }

   public void SetSensor(Sensors sensor)
   {
      this.cmbSensor.SelectedIndex = (int)sensor;
   }

   private void InitializeComponent()
   {
      this.cmbSensor = new ComboBox();
      base.SuspendLayout();
      this.cmbSensor.Dock = DockStyle.Fill;
      this.cmbSensor.DropDownStyle = ComboBoxStyle.DropDownList;
      this.cmbSensor.Name = "cmbSensor";
      base.Controls.Add(this.cmbSensor);
      base.Name = "ctrlOvrlSensor";
      base.ResumeLayout(false);
   }
}
