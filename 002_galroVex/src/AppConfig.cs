using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using galroVex.Data;

class AppConfig
{
   public galroVex.Data.AirFuelUnits airFuelUnits_0;
   public bool bool_0;
   public bool bool_10;
   public bool bool_11;
   public bool bool_12;
   public bool bool_13;
   public bool bool_15;
   public bool bool_16;
   public bool bool_17;
   public bool bool_18;
   public bool bool_19;
   public bool bool_21;
   public bool bool_23;
   public bool bool_24;
   public bool bool_25;
   public bool bool_26;
   public bool bool_27;
   public bool bool_29;
   public bool bool_3;
   public bool bool_31;
   public bool bool_32;
   public bool bool_33;
   public bool bool_34;
   public bool bool_35;
   public bool bool_36;
   public bool bool_37;
   public bool bool_38;
   public bool bool_39;
   public bool bool_4;
   public bool bool_40;
   public bool bool_41;
   public bool bool_42;
   public bool bool_43;
   public bool bool_44;
   public bool bool_45;
   public bool[] bool_46;
   public bool bool_47;
   public bool bool_48;
   public bool bool_49;
   public bool bool_5;
   public bool bool_50;
   public bool bool_51;
   public bool[] bool_52;
   public bool bool_53;
   public bool bool_54;
   public bool bool_55;
   public bool bool_56;
   public bool bool_57;
   public bool bool_58;
   public bool bool_59;
   public bool bool_7;
   public bool bool_8;
   public bool bool_9;
   public Color color_0;
   public Color color_1;
   public Color color_2;
   public Color color_3;
   public Color color_4;
   public Color color_5;
   public Color color_6;
   public galroVex.Data.CorrectionUnits correctionUnits_0;
   public galroVex.Data.DataloggingMode dataloggingMode_0;
   public double[] double_0;
   public double double_10;
   public double double_11;
   public double double_12;
   public double double_13;
   public double double_14;
   public double double_15;
   public double double_16;
   public double double_17;
   public double double_2;
   public double double_3;
   public double[] double_4;
   public double[] double_5;
   public double[] double_6;
   public double double_7;
   public double double_8;
   public double double_9;
   public galroVex.Data.EmulatorMode emulatorMode_0;
   public event Action Event_1;
   public event Action<string[]> Event_2;
   public bool ExtendedMode;
   public float float_0;
   public float float_1;
   public float float_2;
   public float float_3;
   public float float_4;
   public float float_5;
   public float float_6;
   public float float_7;
   public float float_8;
   public int int_10;
   public int int_11;
   public int int_12;
   public int int_13;
   public int int_19;
   public int int_20;
   public int int_21;
   public int int_22;
   public int int_23;
   public int int_24;
   public int int_25;
   public int int_26;
   public int int_27;
   public int int_28;
   public int int_29;
   public int int_3;
   public int int_30;
   public int int_31;
   public int int_32;
   public int int_33;
   public int int_34;
   public int int_35;
   public int int_36;
   public int int_37;
   public int int_38;
   public int int_39;
   public int int_4;
   public int int_40;
   public int int_41;
   public int int_42;
   public int int_43;
   public int int_44;
   public int int_45;
   public int int_46;
   public int int_47;
   public int int_48;
   public int int_49;
   public int int_5;
   public int int_50;
   public int int_51;
   public int int_52;
   public int int_53;
   public int int_54;
   public int int_55;
   public int int_56;
   public int int_57;
   public int int_58;
   public int int_59;
   public int int_6;
   public int int_60;
   public int int_61;
   public int int_62;
   public int int_7;
   public int int_8;
   public int int_9;
   public int MainWindowState;
   public MapGraphSelect mapGraphSelect_0;
   public MapSensorUnits mapSensorUnits_0;
   public MapSensorUnits mapSensorUnits_1;
   public void method_0(ref EcuDataStore tuneManager)
   {
   }
   public bool method_1()
   {
      return default(bool);
   }
   public int method_11()
   {
      return default(int);
   }
   public void method_12(byte p1)
   {
   }
   public void method_15()
   {
   }
   public void method_2()
   {
   }
   public void method_30()
   {
   }
   public void method_4(bool p1)
   {
   }
   public DataloggingTable method_8()
   {
      return default(DataloggingTable);
   }
   public void method_9(DataloggingTable p1)
   {
   }
   public Sensors sensors_0;
   public Sensors sensors_1;
   public Sensors sensors_2;
   public bool ShowAdvancedDisplay;
   public bool ShowScatterPlot;
   public string[] string_0;
   public string string_1;
   public string string_2;
   public string string_4;
   public string string_5;
   public string string_6;
   public galroVex.Data.TemperatureUnits temperatureUnits_0;
   public VssUnits vssUnits_0;
   public WBinput wbinput_0;
   public Wideband_Serial wideband_Serial_0;
}
