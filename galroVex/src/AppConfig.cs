/*
 * Holds the program's settings as public fields and stores them by reflection. Load reads
 * "name=value" lines, finds the public field with that name, and converts the text with that
 * type's TypeDescriptor converter in invariant culture. Arrays are split on "|" and each element
 * is converted on its own, and Save writes the same form back. Fields marked NonSerialized are
 * skipped both ways. WidebandTable is derived from double_0 by BuildWidebandTable, so it must be
 * rebuilt after double_0 changes. AddRecentFile saves at once and raises RecentFilesChanged.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using galroVex.Data;

/// <summary>
/// Every setting the program reads or writes, under the names the code uses. The public fields are
/// kept as "name=value" lines in settings\galroVex.cfg beside the program; arrays are joined with "|".
/// </summary>
class AppConfig
{
   public event Action SettingsChanged;
   public event Action<string[]> RecentFilesChanged;

   public AirFuelUnits airFuelUnits_0;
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
   public bool bool_4 = true;
   public bool bool_40;
   public bool bool_41;
   public bool bool_42;
   public bool bool_43;
   public bool bool_44;
   public bool bool_45;
   public bool[] bool_46 = new bool[6];
   public bool bool_47;
   public bool bool_48;
   public bool bool_49;
   public bool bool_5;
   public bool bool_50;
   public bool bool_51;
   public bool[] bool_52 = new bool[6];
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
   public Color color_0 = Color.Red;
   public Color color_1 = Color.Blue;
   public Color color_2 = Color.Green;
   public Color color_3 = Color.Yellow;
   public Color color_4 = Color.Orange;
   public Color color_5 = Color.White;
   public Color color_6 = Color.Black;
   public CorrectionUnits correctionUnits_0;
   public DataloggingMode dataloggingMode_0 = DataloggingMode.datalogMultiByteT;
   /// <summary>
   /// Twelve (volts, lambda) points in pairs, read by BuildWidebandTable as eleven segments between
   /// neighbouring points.
   /// </summary>
   public double[] double_0 = new double[24];
   public double double_10;
   public double double_11;
   public double double_12;
   public double double_13;
   public double double_14;
   public double double_15;
   public double double_16;
   public double double_17;
   public double double_2;
   public double double_3 = 14.7;
   public double[] double_4 = new double[20];
   public double[] double_5 = new double[20];
   public double[] double_6 = new double[20];
   public double double_7;
   public double double_8;
   public double double_9;
   public EmulatorMode emulatorMode_0 = EmulatorMode.Ostrich_1_2;
   public bool ExtendedMode;
   public float float_0 = 1F;
   public float float_1 = 5F;
   public float float_2 = 1F;
   public float float_3 = 1F;
   public float float_4 = 0.01F;
   public float float_5 = 1F;
   public float float_6 = 0.5F;
   public float float_7;
   public float float_8;
   public int int_10;
   public int int_11 = 38400;
   public int int_12 = 500;
   public int int_13 = 3;
   public int int_19 = 921600;
   public int int_20 = 500;
   public int int_21 = 3;
   public int int_22;
   public int int_23;
   public int int_24;
   public int int_25 = 10;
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
   public int int_5 = 200;
   public int int_50;
   public int int_51;
   public int int_52 = 1;
   public int int_53 = 1;
   public int int_54 = 1;
   public int int_55;
   public int int_56;
   public int int_57;
   public int int_58;
   public int int_59;
   public int int_6 = 1013;
   public int int_60;
   public int int_61;
   public int int_62;
   public int int_7;
   public int int_8;
   public int int_9;
   public int MainWindowState;
   public MapGraphSelect mapGraphSelect_0;
   public MapSensorUnits mapSensorUnits_0 = MapSensorUnits.mBar;
   public MapSensorUnits mapSensorUnits_1 = MapSensorUnits.psi;
   public Sensors sensors_0;
   public Sensors sensors_1;
   public Sensors sensors_2;
   public bool ShowAdvancedDisplay;
   public bool ShowScatterPlot;
   /// <summary>
   /// Five recent-file slots, newest first, kept in order by AddRecentFile.
   /// </summary>
   public string[] string_0 = new string[] { string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };
   public string string_1 = "COM1";
   public string string_2 = "COM2";
   /// <summary>Serial port of the chip burner.</summary>
   public string BurnerPort = "COM4";
   public string string_4 = string.Empty;
   public string string_5 = string.Empty;
   public string string_6 = string.Empty;
   public TemperatureUnits temperatureUnits_0 = TemperatureUnits.C;
   public VssUnits vssUnits_0;
   public WBinput wbinput_0;
   public Wideband_Serial wideband_Serial_0;
   /// <summary>Table set chosen in the Tables menu (the item's Tag: 0 NA, 1 1.7 bar, 2 2.5 bar, 3 3 bar).</summary>
   public byte TableSet = 3;
   /// <summary>Sensor shown in each of the four datalog graphs (graph templates).</summary>
   public int[] GraphSensors = { 0, 4, 3, 10 };
   public DataloggingTable LoggingTable = DataloggingTable.tableMain;
   /// <summary>Wideband inputs set as the primary and secondary AFR (btnSetPrimAfr / btnSetSecAfr).</summary>
   public WBinput PrimaryAfrInput;
   public WBinput SecondaryAfrInput;
   /// <summary>Lambda for each raw wideband input byte, derived from double_0 by BuildWidebandTable.</summary>
   [NonSerialized]
   public double[] WidebandTable = new double[256];

   private EcuDataStore tuneManager;

   public static string SettingsFile
   {
      // Recomputed on each read from the program's start folder.
      get { return Path.Combine(Path.Combine(Application.StartupPath, "settings"), "galroVex.cfg"); }
   }

   public void Initialize(ref EcuDataStore tuneManager)
   {
      this.tuneManager = tuneManager;
   }

   /// <summary>
   /// Loads the settings file when there is one; a missing file keeps the defaults. False when the
   /// settings folder cannot be made or the file cannot be read.
   /// </summary>
   public bool Load()
   {
      try
      {
         Directory.CreateDirectory(Path.GetDirectoryName(SettingsFile));
         if (File.Exists(SettingsFile))
         {
            foreach (string line in File.ReadAllLines(SettingsFile))
            {
               int eq = line.IndexOf('=');
               // A line with no '=' or an empty name is skipped. An unknown name gives null and is
               // ignored, so older files with extra names still load. Names are matched
               // case-sensitively.
               FieldInfo field = eq > 0 ? GetType().GetField(line.Substring(0, eq)) : null;
               if (field != null && !field.IsNotSerialized)
               {
                  // Text that does not convert throws to the catch below. Fields set by earlier
                  // lines keep their new values, and BuildWidebandTable is not run.
                  field.SetValue(this, FromText(field.FieldType, line.Substring(eq + 1)));
               }
            }
         }
         // Also runs when there is no file, so the table always matches the current double_0.
         this.BuildWidebandTable();
         return true;
      }
      catch (Exception)
      {
         return false;
      }
   }

   /// <summary>
   /// Rewrites the whole file, and errors are not caught here. Load matches lines by name, so the
   /// order of the written lines does not matter.
   /// </summary>
   public void Save()
   {
      Directory.CreateDirectory(Path.GetDirectoryName(SettingsFile));
      using (StreamWriter writer = new StreamWriter(SettingsFile))
      {
         foreach (FieldInfo field in GetType().GetFields())
         {
            // The backing fields of the two events are private, so GetFields does not return them.
            // Every field written must be non-null, because ToText calls GetType on the value.
            if (!field.IsNotSerialized && !field.IsStatic)
            {
               writer.WriteLine(field.Name + "=" + ToText(field.GetValue(this)));
            }
         }
      }
   }

   private static string ToText(object value)
   {
      Array array = value as Array;
      if (array == null)
      {
         // Color is written by its name (Red), enums by their member name, and 14.7 as "14.7"
         // whatever the culture.
         return TypeDescriptor.GetConverter(value.GetType()).ConvertToInvariantString(value);
      }
      string[] parts = new string[array.Length];
      for (int i = 0; i < array.Length; i++)
      {
         parts[i] = ToText(array.GetValue(i));
      }
      // Six false bools become "False|False|False|False|False|False". An element must not contain
      // "|", or it comes back as two elements.
      return string.Join("|", parts);
   }

   private static object FromText(Type type, string text)
   {
      if (!type.IsArray)
      {
         return TypeDescriptor.GetConverter(type).ConvertFromInvariantString(text);
      }
      // The array length comes from the file, not from the field's default. A line with three
      // parts turns bool_46 into a three-element array.
      string[] parts = text.Split('|');
      Array array = Array.CreateInstance(type.GetElementType(), parts.Length);
      for (int i = 0; i < parts.Length; i++)
      {
         array.SetValue(FromText(type.GetElementType(), parts[i]), i);
      }
      return array;
   }

   /// <summary>Load columns of the chosen table set.</summary>
   public int GetLoadColumnCount()
   {
      // TableSet 3 gives 12 + 12 = 24 columns and TableSet 0 gives 12. Values above 3 are capped,
      // so they also give 24.
      return 12 + 4 * Math.Min((int)this.TableSet, 3);
   }

   public void SetTableSet(byte tableSet)
   {
      // No range check; GetLoadColumnCount caps values above 3.
      this.TableSet = tableSet;
   }

   /// <summary>Tells the main window that the settings dialog is done (wideband status label).</summary>
   public void NotifySettingsChanged()
   {
      if (this.SettingsChanged != null)
      {
         this.SettingsChanged();
      }
   }

   /// <summary>
   /// Rebuilds the lambda lookup from the wideband calibration pairs in double_0 (input volts,
   /// lambda), interpolating linearly over the 0-5 V range of the raw input byte.
   /// </summary>
   public void BuildWidebandTable()
   {
      for (int raw = 0; raw < 256; raw++)
      {
         // Maps raw 0..255 onto 0..5 V; raw 128 gives 2.5098 V.
         double volts = raw * 5.0 / 255.0;
         double lambda = 0.0;
         // Steps by whole pairs: i = 0, 2, ..., 20 covers the eleven segments of the 24 values.
         for (int i = 0; i + 3 < this.double_0.Length; i += 2)
         {
            double x0 = this.double_0[i], y0 = this.double_0[i + 1], x1 = this.double_0[i + 2], y1 = this.double_0[i + 3];
            // A segment counts only when its volts rise. The first match wins, and a voltage
            // outside every segment leaves lambda at 0. With points (2.0, 0.9) and (3.0, 1.1),
            // 2.5098 V gives 0.9 + 0.2 × 0.5098 ≈ 1.002.
            if (x1 > x0 && volts >= x0 && volts <= x1)
            {
               lambda = y0 + (y1 - y0) * (volts - x0) / (x1 - x0);
               break;
            }
         }
         this.WidebandTable[raw] = lambda;
      }
   }

   public void SetAfrInput(bool secondary)
   {
      if (secondary)
      {
         // Copies the wideband input currently chosen in wbinput_0.
         this.SecondaryAfrInput = this.wbinput_0;
      }
      else
      {
         this.PrimaryAfrInput = this.wbinput_0;
      }
   }

   public DataloggingTable GetLoggingTable()
   {
      return this.LoggingTable;
   }

   public void SetLoggingTable(DataloggingTable table)
   {
      this.LoggingTable = table;
   }

   /// <summary>Puts a file at the top of the recent-files list and tells the menus.</summary>
   public void AddRecentFile(string path)
   {
      int at = Array.IndexOf(this.string_0, path);
      // Shifts entries down by one, starting at the path's old slot, or at the last slot for a new
      // path, which drops the oldest entry. Adding C to [A,B,C,D,E] gives [C,A,B,D,E], and adding
      // F gives [F,A,B,C,D]. A path already first stays where it is.
      for (int i = (at < 0 ? this.string_0.Length - 1 : at); i > 0; i--)
      {
         this.string_0[i] = this.string_0[i - 1];
      }
      this.string_0[0] = path;
      // Saves before raising the event. If Save throws, listeners are not told.
      this.Save();
      if (this.RecentFilesChanged != null)
      {
         this.RecentFilesChanged(this.string_0);
      }
   }
}
