using System.IO.Ports;

/// <summary>
/// The serial wideband's port list for the settings dialog: string_0 holds the serial port names
/// (AppConfig.int_10 indexes it, cmbWidebandSerialPort shows it); method_0 reads them again.
/// </summary>
class FormDataLoader
{
   public string[] string_0;

   public FormDataLoader(ref EcuDataStore conversionTools)
   {
   }

   public void method_0()
   {
      this.string_0 = SerialPort.GetPortNames();
   }
}
