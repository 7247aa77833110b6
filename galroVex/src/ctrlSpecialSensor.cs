/*
 * The list is empty until Initialize runs, which clears it before refilling so repeated calls
 * don't duplicate entries; SetSensorIndex must come afterwards, because an index outside the list
 * throws.
 */
using System.Windows.Forms;

/// <summary>
/// Picks a special sensor: 0 is none, 1.. the datalog sensors (ConfigRecord.Names) in their order.
/// </summary>
class ctrlSpecialSensor : UserControl
{
   private ComboBox cmbSensor;

   public ctrlSpecialSensor()
   {
      this.InitializeComponent();
   }

   public void Initialize(ref EcuDataStore conversionTools)
   {
      this.cmbSensor.Items.Clear();
      this.cmbSensor.Items.Add("None");
      this.cmbSensor.Items.AddRange(ConfigRecord.Names);
   }

   public int GetSensorIndex()
   {
      return this.cmbSensor.SelectedIndex;
   }

   public void SetSensorIndex(int sensorIndex)
   {
      this.cmbSensor.SelectedIndex = sensorIndex;
   }

   private void InitializeComponent()
   {
      this.cmbSensor = new ComboBox();
      base.SuspendLayout();
      this.cmbSensor.Dock = DockStyle.Fill;
      this.cmbSensor.DropDownStyle = ComboBoxStyle.DropDownList;
      this.cmbSensor.Name = "cmbSensor";
      base.Controls.Add(this.cmbSensor);
      base.Name = "ctrlSpecialSensor";
      base.ResumeLayout(false);
   }
}
