using System.IO.Ports;

/// <summary>
/// The serial wideband's port list for the settings dialog: PortNames holds the serial port names
/// (AppConfig.int_10 indexes it, cmbWidebandSerialPort shows it); RefreshPortNames reads them again.
/// </summary>
class FormDataLoader
{
   public string[] PortNames;

   public FormDataLoader(ref EcuDataStore conversionTools)
   {
   }

   public void RefreshPortNames()
   {
      this.PortNames = SerialPort.GetPortNames();
   }
}
