using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using galroVex.Data;

class EcuDataStore
{
   public bool AreAddressesSupported(long[] p1)
   {
      return default(bool);
   }
   public double BitsToDeg(byte p1)
   {
      return default(double);
   }
   public double BitsToPercent(int p1)
   {
      return default(double);
   }
   public double ByteToPercent(byte p1)
   {
      return default(double);
   }
   public AppConfig class22_0;
   public LicenseManager class6_0;
   public delegate void ConnectionChangedHandler();
   public double ConvertPercent(byte p1, VeUnits p2)
   {
      return default(double);
   }
   public int ConvertPercentTo(float p1, VeUnits p2)
   {
      return default(int);
   }
   public EcuDataStore(ref AppConfig appSettings, ref LicenseManager licenseManager)
   {
   }
   public event EcuDataStore.DataChangedHandler DataChanged;
   public delegate void DataChangedHandler();
   public RomDefinition Definition;
   public event Action<string, string> Event_2;
   public event Action<string, string, string> Event_3;
   public event EcuDataStore.ConnectionChangedHandler Event_4;
   public double GetFinalMultiplier()
   {
      return default(double);
   }
   public int GetMapLoad(int p1)
   {
      return default(int);
   }
   public string GetRomName()
   {
      return default(string);
   }
   public bool HasCalibrationTables()
   {
      return default(bool);
   }
   public bool IsModified()
   {
      return default(bool);
   }
   public bool IsProtectedRom()
   {
      return default(bool);
   }
   public bool IsRomLoaded()
   {
      return default(bool);
   }
   public int LoadedFileVersion()
   {
      return default(int);
   }
   public void method_0(ref LoggerService loggerService, ref ConnectionSettings viewController, ref ToolsHelper toolsHelper)
   {
   }
   public void method_1(ref CalibrationController calibrationController)
   {
   }
   public byte method_147(long p1)
   {
      return default(byte);
   }
   public byte method_148(long p1)
   {
      return default(byte);
   }
   public void method_149(long p1, byte p2)
   {
   }
   public byte method_150(long p1)
   {
      return default(byte);
   }
   public void method_153()
   {
   }
   public void method_155(string p1, bool p2 = false)
   {
   }
   public int method_159(byte p1)
   {
      return default(int);
   }
   public int method_163(byte p1)
   {
      return default(int);
   }
   public byte method_165(int p1)
   {
      return default(byte);
   }
   public void method_173(int p1, int p2)
   {
   }
   public double method_174(byte p1, byte p2)
   {
      return default(double);
   }
   public int method_187(byte p1)
   {
      return default(int);
   }
   public double method_191(byte p1)
   {
      return default(double);
   }
   public int method_198(byte p1)
   {
      return default(int);
   }
   public void method_2(ref EmulatorController emulatorController)
   {
   }
   public byte method_217(int p1)
   {
      return default(byte);
   }
   public byte method_226(int p1)
   {
      return default(byte);
   }
   public int method_228(int p1)
   {
      return default(int);
   }
   public byte method_230(double p1)
   {
      return default(byte);
   }
   public Color method_236(float p1)
   {
      return default(Color);
   }
   public void method_24(string p1)
   {
   }
   public double method_240(double p1)
   {
      return default(double);
   }
   public double method_241(double p1)
   {
      return default(double);
   }
   public float method_245(int p1)
   {
      return default(float);
   }
   public int method_250(float p1)
   {
      return default(int);
   }
   public bool method_252(string p1)
   {
      return default(bool);
   }
   public bool method_255(string p1)
   {
      return default(bool);
   }
   public bool method_256(string p1)
   {
      return default(bool);
   }
   public void method_26(string p1)
   {
   }
   public int method_32()
   {
      return default(int);
   }
   public int method_33()
   {
      return default(int);
   }
   public bool method_41()
   {
      return default(bool);
   }
   public bool method_42()
   {
      return default(bool);
   }
   public float method_49()
   {
      return default(float);
   }
   public void method_52()
   {
   }
   public void method_53()
   {
   }
   public FuelDisplayMode method_6()
   {
      return default(FuelDisplayMode);
   }
   public void method_62(string p1)
   {
   }
   public void method_66(string p1)
   {
   }
   public bool method_68()
   {
      return default(bool);
   }
   public void method_69()
   {
   }
   public void method_7(FuelDisplayMode p1)
   {
   }
   public void method_70(bool p1)
   {
   }
   public void method_72()
   {
   }
   public void method_73(string p1)
   {
   }
   public void method_82()
   {
   }
   public void method_83()
   {
   }
   public void open()
   {
   }
   public byte PercentToByte(double p1)
   {
      return default(byte);
   }
   public void read_cal()
   {
   }
   public int ReadBuf16(long p1)
   {
      return default(int);
   }
   public string string_0;
   public void update_rom(byte[] p1, bool p2)
   {
   }
   public bool ValidateInt(string p1)
   {
      return default(bool);
   }
   public bool ValidatePositiveDouble(string p1)
   {
      return default(bool);
   }
   public bool ValidateTemperature(string p1)
   {
      return default(bool);
   }
   public byte ValueToDeg(float p1)
   {
      return default(byte);
   }
   public void WriteBuf(long p1, long p2)
   {
   }
}
