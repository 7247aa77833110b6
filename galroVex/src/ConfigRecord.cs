using galroVex.Data;

/// <summary>
/// One datalog sample: the ten sensor bytes of the ECU's sample reply (ConnectionSettings), in
/// reply order, with its place and time in the log. Sensor 10, the air/fuel ratio, is the O2 byte
/// read through the wideband calibration (AppConfig.WidebandTable).
/// </summary>
struct ConfigRecord
{
   public byte byte_0; // rpm (raw)
   public byte byte_1; // coolant temperature (raw)
   public byte byte_2; // intake air temperature (raw)
   public byte byte_3; // throttle position (raw)
   public byte byte_4; // load: manifold pressure (raw)
   public byte byte_5; // O2 sensor, 0..255 = 0..5 V
   public byte byte_6; // speed, km/h
   public byte byte_7; // ignition advance (raw)
   public byte byte_8; // battery, 0.1 V
   public byte byte_9; // load column index of the table lookup
   public byte byte_10; // cam and map set, after the sensors: bit 0 high cam (VTEC engaged), bit 1 secondary maps
   public long SampleIndex;
   public long TimestampMs;

   internal static readonly string[] Names = { "RPM", "ECT", "IAT", "TPS", "MAP", "O2", "Speed", "Ignition", "Battery", "Column", "AFR" };

   internal ConfigRecord(byte[] data, long sampleIndex, long timestampMs)
   {
      this.byte_0 = data[0];
      this.byte_1 = data[1];
      this.byte_2 = data[2];
      this.byte_3 = data[3];
      this.byte_4 = data[4];
      this.byte_5 = data[5];
      this.byte_6 = data[6];
      this.byte_7 = data[7];
      this.byte_8 = data[8];
      this.byte_9 = data[9];
      this.byte_10 = data[10];
      this.SampleIndex = sampleIndex;
      this.TimestampMs = timestampMs;
   }

   internal byte[] Bytes()
   {
      return new byte[] { this.byte_0, this.byte_1, this.byte_2, this.byte_3, this.byte_4, this.byte_5, this.byte_6, this.byte_7, this.byte_8, this.byte_9 };
   }

   /// <summary>
   /// Sensor i in display units, converted with the tune's formulas and the unit settings.
   /// </summary>
   internal double Value(int i, EcuDataStore store)
   {
      switch (i)
      {
         case 0:
            return store.method_187(this.byte_0);
         case 1:
            return store.method_191(this.byte_1);
         case 2:
            return store.method_191(this.byte_2);
         case 3:
            return store.method_198(this.byte_3);
         case 4:
            return store.GetMapLoad(this.byte_4);
         case 5:
            return this.byte_5 * 5.0 / 255.0;
         case 6:
            return store.class22_0.vssUnits_0 == VssUnits.mph ? this.byte_6 * 0.621371 : this.byte_6;
         case 7:
            return store.BitsToDeg(this.byte_7);
         case 8:
            return this.byte_8 / 10.0;
         case 9:
            return this.byte_9 + 1;
         default:
            double lambda = store.class22_0.WidebandTable[this.byte_5] + store.class22_0.double_2;
            return store.class22_0.airFuelUnits_0 == AirFuelUnits.afr ? store.method_241(lambda) : lambda;
      }
   }

   internal string Text(int i, EcuDataStore store)
   {
      AppConfig config = store.class22_0;
      string[] units = { " rpm", " " + config.temperatureUnits_0, " " + config.temperatureUnits_0, " %", " mbar", " V", " " + config.vssUnits_0, " deg", " V", "", " " + config.airFuelUnits_0 };
      return this.Value(i, store).ToString(i == 5 || i == 10 ? "0.00" : "0.#") + units[i];
   }
}
