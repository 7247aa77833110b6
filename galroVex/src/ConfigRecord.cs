using galroVex.Data;

/// <summary>
/// One datalog sample: the ten sensor bytes of the ECU's sample reply (ConnectionSettings), in
/// reply order, with its place and time in the log. Sensor 10, the air/fuel ratio, is the O2 byte
/// read through the wideband calibration (AppConfig.WidebandTable).
/// </summary>
struct ConfigRecord
{
   public byte Rpm; // rpm (raw)
   public byte CoolantTemp; // coolant temperature (raw)
   public byte IntakeAirTemp; // intake air temperature (raw)
   public byte ThrottlePosition; // throttle position (raw)
   public byte ManifoldPressure; // load: manifold pressure (raw)
   public byte O2; // O2 sensor, 0..255 = 0..5 V
   public byte Speed; // speed, km/h
   public byte IgnitionAdvance; // ignition advance (raw)
   public byte Battery; // battery, 0.1 V
   public byte LoadColumn; // load column index of the table lookup
   public byte CamAndMapSet; // cam and map set, after the sensors: bit 0 high cam (VTEC engaged), bit 1 secondary maps
   public long SampleIndex;
   public long TimestampMs;

   internal static readonly string[] Names = { "RPM", "ECT", "IAT", "TPS", "MAP", "O2", "Speed", "Ignition", "Battery", "Column", "AFR" };

   internal ConfigRecord(byte[] data, long sampleIndex, long timestampMs)
   {
      this.Rpm = data[0];
      this.CoolantTemp = data[1];
      this.IntakeAirTemp = data[2];
      this.ThrottlePosition = data[3];
      this.ManifoldPressure = data[4];
      this.O2 = data[5];
      this.Speed = data[6];
      this.IgnitionAdvance = data[7];
      this.Battery = data[8];
      this.LoadColumn = data[9];
      this.CamAndMapSet = data[10];
      this.SampleIndex = sampleIndex;
      this.TimestampMs = timestampMs;
   }

   internal byte[] Bytes()
   {
      return new byte[] { this.Rpm, this.CoolantTemp, this.IntakeAirTemp, this.ThrottlePosition, this.ManifoldPressure, this.O2, this.Speed, this.IgnitionAdvance, this.Battery, this.LoadColumn };
   }

   /// <summary>
   /// Sensor i in display units, converted with the tune's formulas and the unit settings.
   /// </summary>
   internal double Value(int i, EcuDataStore store)
   {
      switch (i)
      {
         case 0:
            return store.ByteToRpm(this.Rpm);
         case 1:
            return store.ByteToTemperature(this.CoolantTemp);
         case 2:
            return store.ByteToTemperature(this.IntakeAirTemp);
         case 3:
            return store.ByteToTpsPercent(this.ThrottlePosition);
         case 4:
            return store.GetMapLoad(this.ManifoldPressure);
         case 5:
            return this.O2 * 5.0 / 255.0;
         case 6:
            return store.AppSettings.vssUnits_0 == VssUnits.mph ? this.Speed * 0.621371 : this.Speed;
         case 7:
            return store.BitsToDeg(this.IgnitionAdvance);
         case 8:
            return this.Battery / 10.0;
         case 9:
            return this.LoadColumn + 1;
         default:
            double lambda = store.AppSettings.WidebandTable[this.O2] + store.AppSettings.double_2;
            return store.AppSettings.airFuelUnits_0 == AirFuelUnits.afr ? store.LambdaToAfr(lambda) : lambda;
      }
   }

   internal string Text(int i, EcuDataStore store)
   {
      AppConfig config = store.AppSettings;
      string[] units = { " rpm", " " + config.temperatureUnits_0, " " + config.temperatureUnits_0, " %", " mbar", " V", " " + config.vssUnits_0, " deg", " V", "", " " + config.airFuelUnits_0 };
      return this.Value(i, store).ToString(i == 5 || i == 10 ? "0.00" : "0.#") + units[i];
   }
}
