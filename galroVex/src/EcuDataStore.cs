using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;
using galroVex.Data;
using galroVex.Properties;

/// <summary>
/// Owns the tune: the 32768-byte image, its ROM definition, the file it came from, and the undo
/// history (through LoggerService). A .bin file is the whole image; a .cal file is the
/// calibration region, from Definition.CalibrationStart to the end of the image.
/// </summary>
class EcuDataStore
{
   public const int RomSize = 32768;

   public delegate void ConnectionChangedHandler();
   public delegate void DataChangedHandler();

   /// <summary>Raised with the ROM title and version.</summary>
   public event Action<string, string> RomTitleChanged;
   /// <summary>Raised with the file path, file name and an extra text.</summary>
   public event Action<string, string, string> RomFileNameChanged;
   /// <summary>Raised when a tune is opened, closed or replaced.</summary>
   public event EcuDataStore.ConnectionChangedHandler RomChanged;
   /// <summary>Raised when bytes of the tune change.</summary>
   public event EcuDataStore.DataChangedHandler DataChanged;

   public AppConfig AppSettings;
   public LicenseManager class6_0;
   public RomDefinition Definition = new RomDefinition();
   /// <summary>The help file beside the program.</summary>
   public string HelpFile = Path.Combine(Application.StartupPath, "galroVex.chm");
   /// <summary>The table the tables window shows (see TableAddress).</summary>
   public int ShownTable;
   /// <summary>Cells selected in the tables window (X load column, Y rpm row), for quick adjust.</summary>
   public System.Collections.Generic.List<Point> SelectedCells = new System.Collections.Generic.List<Point>();

   private byte[] image;
   private string filePath;
   private bool modified;
   private int openSteps;
   private FuelDisplayMode fuelDisplayMode = FuelDisplayMode.fuelRaw;
   private LoggerService loggerService;
   private ConnectionSettings viewController;
   private ToolsHelper toolsHelper;
   private EmulatorController emulatorController;
   private CalibrationController calibrationController;

   public EcuDataStore(ref AppConfig appSettings, ref LicenseManager licenseManager)
   {
      this.AppSettings = appSettings;
      this.class6_0 = licenseManager;
   }

   public void Initialize(ref LoggerService loggerService, ref ConnectionSettings viewController, ref ToolsHelper toolsHelper)
   {
      this.loggerService = loggerService;
      this.viewController = viewController;
      this.toolsHelper = toolsHelper;
   }

   public void SetCalibrationController(ref CalibrationController calibrationController)
   {
      this.calibrationController = calibrationController;
   }

   public void SetEmulatorController(ref EmulatorController emulatorController)
   {
      this.emulatorController = emulatorController;
   }

   // ---- State -------------------------------------------------------------------------

   public bool IsRomLoaded()
   {
      return this.image != null;
   }

   public bool IsModified()
   {
      return this.modified;
   }

   public bool HasCalibrationTables()
   {
      return this.IsRomLoaded();
   }

   public bool IsProtectedRom()
   {
      return this.IsRomLoaded() && this.image[this.Definition.ProtectFlag] == 0xFF;
   }

   public int LoadedFileVersion()
   {
      return this.IsRomLoaded() ? this.image[this.Definition.FileVersion] : 0;
   }

   public string GetRomName()
   {
      return this.filePath == null ? "Untitled" : Path.GetFileName(this.filePath);
   }

   /// <summary>A copy of the whole image, or null with no tune.</summary>
   public byte[] GetImage()
   {
      return this.image == null ? null : (byte[])this.image.Clone();
   }

   public double GetFinalMultiplier()
   {
      return this.IsRomLoaded() ? this.ReadBuf16(this.Definition.FinalMultiplier) / 1000.0 : 0.0;
   }

   // ---- Bytes and undo ------------------------------------------------------------------

   public byte ReadByte(long address)
   {
      return this.image[address];
   }

   /// <summary>Writes one byte: recorded for undo, marked modified and sent to the emulator.</summary>
   public void WriteByte(long address, byte value)
   {
      byte old = this.image[address];
      if (old == value)
      {
         return;
      }
      this.image[address] = value;
      this.modified = true;
      if (this.loggerService != null)
      {
         this.loggerService.Record(address, old, value);
      }
      if (this.emulatorController != null)
      {
         this.emulatorController.QueueRealtimeUpdate(address, value);
      }
      if (this.openSteps == 0)
      {
         this.OnDataChanged();
      }
   }

   public int ReadBuf16(long address)
   {
      return this.image[address] | (this.image[address + 1] << 8);
   }

   public void WriteBuf(long address, long value)
   {
      this.WriteByte(address, (byte)(value & 0xFF));
      this.WriteByte(address + 1, (byte)((value >> 8) & 0xFF));
   }

   /// <summary>Opens an undo step with a label; steps opened inside an open step join it.</summary>
   public void BeginUndoStep(string label, bool p2 = false)
   {
      if (this.openSteps++ == 0 && this.loggerService != null)
      {
         this.loggerService.BeginStep(label);
      }
   }

   /// <summary>Closes the undo step and tells the windows once.</summary>
   public void EndUndoStep()
   {
      if (this.openSteps > 0 && --this.openSteps == 0)
      {
         if (this.loggerService != null)
         {
            this.loggerService.EndStep();
         }
         this.OnDataChanged();
      }
   }

   /// <summary>Undo and redo put bytes back through here, without recording them again.</summary>
   public void RestoreByte(long address, byte value)
   {
      this.image[address] = value;
      if (this.emulatorController != null)
      {
         this.emulatorController.QueueRealtimeUpdate(address, value);
      }
   }

   public void ApplyHistory()
   {
      this.modified = true;
      this.OnDataChanged();
      this.loggerService.Notify();
   }

   private void OnDataChanged()
   {
      if (this.DataChanged != null)
      {
         this.DataChanged();
      }
   }

   private void OnTuneChanged()
   {
      this.openSteps = 0;
      if (this.loggerService != null)
      {
         this.loggerService.Clear();
      }
      if (this.RomChanged != null)
      {
         this.RomChanged();
      }
      if (this.IsRomLoaded())
      {
         if (this.RomTitleChanged != null)
         {
            this.RomTitleChanged(this.ReadText(this.Definition.RomTitle, 16), this.ReadText(this.Definition.RomVersion, 8));
         }
      }
      if (this.RomFileNameChanged != null)
      {
         this.RomFileNameChanged(this.filePath, this.GetRomName(), string.Empty);
      }
      this.OnDataChanged();
   }

   private string ReadText(long address, int length)
   {
      return Encoding.ASCII.GetString(this.image, (int)address, length).TrimEnd('\0', ' ');
   }

   /// <summary>Sets the title shown in the status bar.</summary>
   public void ShowRomTitle(string title)
   {
      if (this.RomTitleChanged != null)
      {
         this.RomTitleChanged(title, this.IsRomLoaded() ? this.ReadText(this.Definition.RomVersion, 8) : string.Empty);
      }
   }

   /// <summary>Sets the file name shown in the status bar.</summary>
   public void ShowRomFileName(string fileName)
   {
      if (this.RomFileNameChanged != null)
      {
         this.RomFileNameChanged(this.filePath, fileName, string.Empty);
      }
   }

   /// <summary>Low and high byte of a 16-bit device address.</summary>
   public byte LowByte(long address)
   {
      return (byte)(address & 0xFF);
   }

   public byte HighByte(long address)
   {
      return (byte)((address >> 8) & 0xFF);
   }

   // ---- Files ---------------------------------------------------------------------------

   /// <summary>Open dialog for a .bin or .cal tune.</summary>
   public void open()
   {
      using (OpenFileDialog dialog = new OpenFileDialog())
      {
         dialog.Filter = "Tune files (*.bin;*.cal)|*.bin;*.cal|All files (*.*)|*.*";
         dialog.InitialDirectory = Settings.Default.romFilePath;
         if (dialog.ShowDialog() != DialogResult.OK)
         {
            return;
         }
         Settings.Default.romFilePath = Path.GetDirectoryName(dialog.FileName);
         this.OpenFile(dialog.FileName);
      }
   }

   /// <summary>Opens a tune file: a .cal through OpenCalFile, any other the whole 32768-byte image.</summary>
   public void OpenFile(string path)
   {
      if (Path.GetExtension(path).ToLower() == ".cal")
      {
         this.OpenCalFile(path);
         return;
      }
      byte[] data = ReadFile(path);
      if (data == null)
      {
         return;
      }
      if (data.Length != RomSize)
      {
         MessageBox.Show(path + " is not a 32768 byte ROM image.", "galroVex");
         return;
      }
      if (!this.CloseRom())
      {
         return;
      }
      this.Load(data, path);
   }

   /// <summary>Opens a .cal file: a blank image holding the calibration region.</summary>
   public void OpenCalFile(string path)
   {
      byte[] data = ReadFile(path);
      if (data == null)
      {
         return;
      }
      if (data.Length != RomSize - this.Definition.CalibrationStart)
      {
         MessageBox.Show(path + " is not a calibration file.", "galroVex");
         return;
      }
      if (!this.CloseRom())
      {
         return;
      }
      byte[] blank = new byte[RomSize];
      Array.Copy(data, 0, blank, this.Definition.CalibrationStart, data.Length);
      this.Load(blank, path);
   }

   /// <summary>The file's bytes, or null after telling the user why it cannot be read.</summary>
   private static byte[] ReadFile(string path)
   {
      try
      {
         return File.ReadAllBytes(path);
      }
      catch (Exception ex)
      {
         MessageBox.Show("Cannot open " + path + ": " + ex.Message, "galroVex");
         return null;
      }
   }

   private void Load(byte[] data, string path)
   {
      this.image = data;
      this.filePath = path;
      this.modified = false;
      if (path != null)
      {
         this.AppSettings.AddRecentFile(path);
      }
      this.OnTuneChanged();
   }

   /// <summary>Takes an image read from the emulator or the chip as the tune.</summary>
   public void update_rom(byte[] data, bool keepFile)
   {
      if (data == null || data.Length != RomSize)
      {
         return;
      }
      this.image = (byte[])data.Clone();
      if (!keepFile)
      {
         this.filePath = null;
      }
      this.modified = keepFile;
      this.OnTuneChanged();
   }

   /// <summary>
   /// Closes the tune, first asking whether to save unsaved changes. False when the user cancels,
   /// so the caller keeps the tune.
   /// </summary>
   public bool CloseRom()
   {
      if (!this.IsRomLoaded())
      {
         return true;
      }
      if (this.modified)
      {
         DialogResult result = MessageBox.Show("Save changes to " + this.GetRomName() + "?", "galroVex", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
         if (result == DialogResult.Cancel)
         {
            return false;
         }
         if (result == DialogResult.Yes && !this.Save())
         {
            return false;
         }
      }
      this.image = null;
      this.filePath = null;
      this.modified = false;
      this.OnTuneChanged();
      return true;
   }

   /// <summary>Saves to the tune's own file, or asks for one. False when nothing was saved.</summary>
   public bool Save()
   {
      if (!this.IsRomLoaded())
      {
         return false;
      }
      if (this.filePath == null)
      {
         return this.SaveAs(this.AppSettings.bool_3);
      }
      return this.SaveTo(this.filePath);
   }

   /// <summary>Save as: a .bin file when bin is set, otherwise a .cal file.</summary>
   public bool SaveAs(bool bin)
   {
      using (SaveFileDialog dialog = new SaveFileDialog())
      {
         dialog.Filter = bin ? "ROM image (*.bin)|*.bin" : "Calibration (*.cal)|*.cal";
         dialog.InitialDirectory = Settings.Default.romFilePath;
         if (dialog.ShowDialog() != DialogResult.OK || !this.SaveTo(dialog.FileName))
         {
            return false;
         }
      }
      this.AppSettings.AddRecentFile(this.filePath);
      if (this.RomFileNameChanged != null)
      {
         this.RomFileNameChanged(this.filePath, this.GetRomName(), string.Empty);
      }
      return true;
   }

   private bool SaveTo(string path)
   {
      try
      {
         if (Path.GetExtension(path).ToLower() == ".cal")
         {
            this.WriteCalFile(path);
         }
         else
         {
            File.WriteAllBytes(path, this.image);
         }
      }
      catch (Exception ex)
      {
         MessageBox.Show("Cannot save " + path + ": " + ex.Message, "galroVex");
         return false;
      }
      this.filePath = path;
      this.modified = false;
      this.loggerService.Notify();
      return true;
   }

   /// <summary>Writes the calibration region to a .cal file.</summary>
   public void WriteCalFile(string path)
   {
      byte[] data = new byte[RomSize - this.Definition.CalibrationStart];
      Array.Copy(this.image, this.Definition.CalibrationStart, data, 0, data.Length);
      Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
      File.WriteAllBytes(path, data);
   }

   /// <summary>Exports the calibration to a .cal file.</summary>
   public void ExportCalibration()
   {
      using (SaveFileDialog dialog = new SaveFileDialog())
      {
         dialog.Filter = "Calibration (*.cal)|*.cal";
         if (dialog.ShowDialog() == DialogResult.OK)
         {
            this.WriteCalFile(dialog.FileName);
         }
      }
   }

   /// <summary>Imports a .cal file into the open tune as one undo step.</summary>
   public void read_cal()
   {
      using (OpenFileDialog dialog = new OpenFileDialog())
      {
         dialog.Filter = "Calibration (*.cal)|*.cal";
         if (dialog.ShowDialog() == DialogResult.OK)
         {
            this.ImportRegion(dialog.FileName, this.Definition.CalibrationStart, (int)(RomSize - this.Definition.CalibrationStart), "Import calibration");
         }
      }
   }

   /// <summary>Exports the map sets (axes and tables of both sets) to a .tbl file.</summary>
   public void ExportTables()
   {
      using (SaveFileDialog dialog = new SaveFileDialog())
      {
         dialog.Filter = "Tables (*.tbl)|*.tbl";
         if (dialog.ShowDialog() == DialogResult.OK)
         {
            byte[] data = new byte[this.TablesLength];
            Array.Copy(this.image, this.Definition.PrimaryRpmAxis, data, 0, data.Length);
            File.WriteAllBytes(dialog.FileName, data);
         }
      }
   }

   /// <summary>Imports a .tbl file into the map sets as one undo step.</summary>
   public void ImportTables()
   {
      using (OpenFileDialog dialog = new OpenFileDialog())
      {
         dialog.Filter = "Tables (*.tbl)|*.tbl";
         if (dialog.ShowDialog() == DialogResult.OK)
         {
            this.ImportRegion(dialog.FileName, this.Definition.PrimaryRpmAxis, this.TablesLength, "Import tables");
         }
      }
   }

   private int TablesLength
   {
      get { return (int)(this.Definition.SecondaryIgnHigh + 480 - this.Definition.PrimaryRpmAxis); }
   }

   /// <summary>
   /// Writes a file into the tune as one undo step, then shows the title, version and final
   /// multiplier in the status bar, as opening does (a calibration import changes them).
   /// </summary>
   public void ImportRegion(string path, long start, int length, string label)
   {
      byte[] data = File.ReadAllBytes(path);
      if (data.Length != length)
      {
         MessageBox.Show(path + " does not fit this tune.", "galroVex");
         return;
      }
      this.BeginUndoStep(label);
      for (int i = 0; i < length; i++)
      {
         this.WriteByte(start + i, data[i]);
      }
      this.EndUndoStep();
      this.ShowRomTitle(this.ReadText(this.Definition.RomTitle, 16));
   }

   // ---- Tables ----------------------------------------------------------------------------

   /// <summary>
   /// Table numbers: 0 fuel low cam, 1 fuel high cam, 2 ignition low cam, 3 ignition high cam of
   /// the primary maps; 4 to 7 the same for the secondary maps.
   /// </summary>
   public long TableAddress(int table)
   {
      long[] tables = { this.Definition.PrimaryFuelLow, this.Definition.PrimaryFuelHigh, this.Definition.PrimaryIgnLow, this.Definition.PrimaryIgnHigh, this.Definition.SecondaryFuelLow, this.Definition.SecondaryFuelHigh, this.Definition.SecondaryIgnLow, this.Definition.SecondaryIgnHigh };
      return tables[table];
   }

   public static bool IsFuelTable(int table)
   {
      return table % 4 < 2;
   }

   private long RpmAxis
   {
      get { return this.ShownTable < 4 ? this.Definition.PrimaryRpmAxis : this.Definition.SecondaryRpmAxis; }
   }

   private long LoadAxis
   {
      get { return this.ShownTable < 4 ? this.Definition.PrimaryLoadAxis : this.Definition.SecondaryLoadAxis; }
   }

   /// <summary>Rpm rows of a table.</summary>
   public int GetRpmRowCount()
   {
      return 20;
   }

   /// <summary>Load columns a table has room for.</summary>
   public int GetMaxLoadColumnCount()
   {
      return 24;
   }

   /// <summary>Rpm of a row.</summary>
   public int GetRpm(byte row)
   {
      return this.ByteToRpm(this.image[this.RpmAxis + row]);
   }

   /// <summary>The row of a live rpm: the last row at or below it.</summary>
   public int RowOfRpm(int rpm)
   {
      int row = 0;
      while (row < this.GetRpmRowCount() - 1 && this.GetRpm((byte)(row + 1)) <= rpm)
      {
         row++;
      }
      return row;
   }

   /// <summary>Load of a column in mbar.</summary>
   public int GetLoad(byte column)
   {
      return this.GetMapLoad(this.GetLoadByte(column));
   }

   /// <summary>Raw load byte of a column.</summary>
   public byte GetLoadByte(int column)
   {
      return this.image[this.LoadAxis + column];
   }

   /// <summary>Sets the load of a column in mbar.</summary>
   public void SetLoad(int column, int mbar)
   {
      this.BeginUndoStep("Load column " + (column + 1));
      this.WriteByte(this.LoadAxis + column, this.MbarToLoadByte(mbar));
      this.EndUndoStep();
   }

   /// <summary>Sets the rpm of a row.</summary>
   public void SetRpm(int row, int rpm)
   {
      this.WriteByte(this.RpmAxis + row, this.RpmToByte(rpm));
   }

   /// <summary>A table value as shown: fuel in the fuel display mode, ignition in degrees.</summary>
   public double GetTableValue(int table, int row, int column)
   {
      byte raw = this.image[this.TableAddress(table) + row * 24 + column];
      if (!IsFuelTable(table))
      {
         return (raw - 20) * 0.5;
      }
      switch (this.fuelDisplayMode)
      {
         case FuelDisplayMode.fuelInjDur:
            return raw / 16.0;
         case FuelDisplayMode.fuelDuty:
            return Math.Round(raw / 16.0 * this.GetRpm((byte)row) / 1200.0, 1);
         default:
            return raw;
      }
   }

   /// <summary>Writes a shown value back as the table's raw byte (no undo step of its own).</summary>
   public void SetTableValue(int table, int row, int column, double value)
   {
      double raw;
      if (!IsFuelTable(table))
      {
         raw = value / 0.5 + 20;
      }
      else if (this.fuelDisplayMode == FuelDisplayMode.fuelInjDur)
      {
         raw = value * 16.0;
      }
      else if (this.fuelDisplayMode == FuelDisplayMode.fuelDuty)
      {
         raw = this.GetRpm((byte)row) == 0 ? 0 : value * 1200.0 / this.GetRpm((byte)row) * 16.0;
      }
      else
      {
         raw = value;
      }
      this.WriteByte(this.TableAddress(table) + row * 24 + column, ClampByte(raw));
   }

   /// <summary>Value of the shown table at a load column and rpm row.</summary>
   public double GetShownTableValue(byte column, byte row)
   {
      return this.GetTableValue(this.ShownTable, row, column);
   }

   /// <summary>Largest value of the shown table, for the graph colours.</summary>
   public float GetShownTableMax()
   {
      double max = 1.0;
      for (int row = 0; row < this.GetRpmRowCount(); row++)
      {
         for (int column = 0; column < this.AppSettings.GetLoadColumnCount(); column++)
         {
            max = Math.Max(max, this.GetTableValue(this.ShownTable, row, column));
         }
      }
      return (float)max;
   }

   /// <summary>Colour of a value from 0 (blue) through green to 1 (red).</summary>
   public Color FractionToColor(float fraction)
   {
      float f = Math.Max(0f, Math.Min(1f, fraction));
      if (f < 0.5f)
      {
         return Color.FromArgb(0, (int)(f * 2 * 255), (int)((1 - f * 2) * 255));
      }
      return Color.FromArgb((int)((f - 0.5f) * 2 * 255), (int)((1 - (f - 0.5f) * 2) * 255), 0);
   }

   public FuelDisplayMode GetFuelDisplayMode()
   {
      return this.fuelDisplayMode;
   }

   public void SetFuelDisplayMode(FuelDisplayMode mode)
   {
      this.fuelDisplayMode = mode;
      this.OnDataChanged();
   }

   /// <summary>The tables are shown again after the table set changed.</summary>
   public void NotifyTableSetChanged()
   {
      this.OnDataChanged();
   }

   /// <summary>The tables are shown again after a setting or a dialog changed them.</summary>
   public void RefreshTables()
   {
      this.OnDataChanged();
   }

   /// <summary>Load axis is throttle position (alpha-N).</summary>
   public bool IsAlphaN()
   {
      return this.IsRomLoaded() && this.image[this.Definition.LoadMode] == 1;
   }

   /// <summary>Load axis is indexed by throttle position with the map sensor kept.</summary>
   public bool IsTpsIndexed()
   {
      return this.IsRomLoaded() && this.image[this.Definition.LoadMode] == 2;
   }

   // ---- Conversions ---------------------------------------------------------------------

   private static byte ClampByte(double value)
   {
      return (byte)Math.Max(0, Math.Min(255, Math.Round(value)));
   }

   /// <summary>
   /// The tune's MAP sensor range, mbar at raw 0 and at raw 255. Without a tune, or where the tune
   /// holds no range (both zero, as in a blank image or the base map), it is 0-3000 mbar.
   /// </summary>
   private void MapRange(out int low, out int high)
   {
      low = this.IsRomLoaded() ? (short)this.ReadBuf16(this.Definition.MapSensorLow) : 0;
      high = this.IsRomLoaded() ? (short)this.ReadBuf16(this.Definition.MapSensorHigh) : 0;
      if (high <= low)
      {
         low = 0;
         high = 3000;
      }
   }

   /// <summary>Raw load byte to mbar absolute over the tune's MAP sensor range.</summary>
   public int GetMapLoad(int raw)
   {
      int low, high;
      this.MapRange(out low, out high);
      return (int)Math.Round(low + raw * (high - low) / 255.0);
   }

   /// <summary>mbar absolute to a raw load byte.</summary>
   public byte MbarToLoadByte(int mbar)
   {
      int low, high;
      this.MapRange(out low, out high);
      return ClampByte((mbar - low) * 255.0 / (high - low));
   }

   /// <summary>mbar absolute to boost above sea level (int_6) in the boost units.</summary>
   public float MbarToBoost(int mbar)
   {
      double gauge = mbar - this.AppSettings.int_6;
      switch (this.AppSettings.mapSensorUnits_1)
      {
         case MapSensorUnits.Bar:
            return (float)(gauge / 1000.0);
         case MapSensorUnits.kPa:
            return (float)(gauge / 10.0);
         case MapSensorUnits.inHg:
         case MapSensorUnits.inHgG:
            return (float)(gauge * 0.02953);
         case MapSensorUnits.psi:
            return (float)(gauge * 0.0145038);
         default:
            return (float)gauge;
      }
   }

   /// <summary>Boost in the boost units back to mbar absolute.</summary>
   public int BoostToMbar(float boost)
   {
      float perMbar = this.MbarToBoost(this.AppSettings.int_6 + 1000) / 1000f;
      return (int)Math.Round(boost / perMbar) + this.AppSettings.int_6;
   }

   /// <summary>Raw rpm byte to rpm (50 rpm steps).</summary>
   public int ByteToRpm(byte raw)
   {
      return raw * 50;
   }

   public byte RpmToByte(int rpm)
   {
      return ClampByte(rpm / 50.0);
   }

   /// <summary>Raw temperature byte (degrees C + 40) to the temperature units.</summary>
   public double ByteToTemperature(byte raw)
   {
      double celsius = raw - 40;
      return this.AppSettings.temperatureUnits_0 == TemperatureUnits.F ? celsius * 1.8 + 32 : celsius;
   }

   public byte TemperatureToByte(double temperature)
   {
      double celsius = this.AppSettings.temperatureUnits_0 == TemperatureUnits.F ? (temperature - 32) / 1.8 : temperature;
      return ClampByte(celsius + 40);
   }

   /// <summary>Raw throttle byte to percent.</summary>
   public int ByteToTpsPercent(byte raw)
   {
      return (int)Math.Round(raw * 100.0 / 255.0);
   }

   public int TpsPercentToByte(int percent)
   {
      return ClampByte(percent * 255.0 / 100.0);
   }

   /// <summary>Lambda to AFR and back, with the stoichiometric ratio of the fuel (double_3).</summary>
   public double LambdaToAfr(double lambda)
   {
      return lambda * this.AppSettings.double_3;
   }

   public double AfrToLambda(double afr)
   {
      return afr / this.AppSettings.double_3;
   }

   public double ByteToPercent(byte raw)
   {
      return Math.Round(raw * 100.0 / 255.0, 1);
   }

   public byte PercentToByte(double percent)
   {
      return ClampByte(percent * 255.0 / 100.0);
   }

   /// <summary>Quarter-percent units to percent.</summary>
   public double BitsToPercent(int bits)
   {
      return bits / 4.0;
   }

   /// <summary>Signed quarter-degree byte to degrees.</summary>
   public double BitsToDeg(byte raw)
   {
      return (sbyte)raw / 4.0;
   }

   public byte ValueToDeg(float degrees)
   {
      return (byte)(sbyte)Math.Max(-128, Math.Min(127, Math.Round(degrees * 4)));
   }

   /// <summary>VE correction byte (128 = no change) as a multiplier or a percent change.</summary>
   public double ConvertPercent(byte raw, VeUnits units)
   {
      return units == VeUnits.Multiplier ? raw / 128.0 : (raw - 128) * 100.0 / 128.0;
   }

   public int ConvertPercentTo(float value, VeUnits units)
   {
      return ClampByte(units == VeUnits.Multiplier ? value * 128.0 : value * 128.0 / 100.0 + 128);
   }

   /// <summary>True when the definition has every one of the addresses.</summary>
   public bool AreAddressesSupported(long[] addresses)
   {
      return Array.TrueForAll(addresses, delegate (long address) { return address != 0L; });
   }

   // ---- Validators --------------------------------------------------------------------

   public bool IsNumber(string text)
   {
      double value;
      return double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out value);
   }

   public bool ValidateDouble(string text)
   {
      return this.IsNumber(text);
   }

   public bool IsInteger(string text)
   {
      int value;
      return int.TryParse(text, out value);
   }

   public bool ValidateInt(string text)
   {
      return this.IsInteger(text);
   }

   public bool ValidatePositiveDouble(string text)
   {
      double value;
      return double.TryParse(text, out value) && value >= 0;
   }

   /// <summary>A temperature that fits the raw byte (-40 to 215 degrees C).</summary>
   public bool ValidateTemperature(string text)
   {
      double value;
      if (!double.TryParse(text, out value))
      {
         return false;
      }
      double celsius = this.AppSettings.temperatureUnits_0 == TemperatureUnits.F ? (value - 32) / 1.8 : value;
      return celsius >= -40 && celsius <= 215;
   }
}
