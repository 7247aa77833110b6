/// <summary>
/// Where each calibration item sits in the 32768-byte image. Every address lies in the calibration
/// region, from CalibrationStart to the end of the image, and no two items overlap.
/// </summary>
class RomDefinition
{
   // Calibration region and header
   public long CalibrationStart = 0x4000;
   public long RomTitle = 0x4000;
   public long RomVersion = 0x4010;
   public long FileVersion = 0x4018;
   public long ProtectFlag = 0x4019;
   public long FinalMultiplier = 0x401A;
   public long LoadMode = 0x401C;

   // Flag bytes
   public long KillInjectorsFlag = 0x4020;
   public long FuelPumpFlag = 0x4021;
   public long SecondaryMapsOnlyFlag = 0x4022;
   public long HighCamOnlyFlag = 0x4023;

   // MAP sensor range: mbar at raw 0 and at raw 255, signed 16-bit (EcuDataStore.GetMapLoad)
   public long MapSensorLow = 0x4024;
   public long MapSensorHigh = 0x4026;

   // Map sets: 20 rpm rows by 24 load columns; a table byte is at table + row * 24 + column
   public long PrimaryRpmAxis = 0x4200;
   public long PrimaryLoadAxis = 0x4220;
   public long PrimaryFuelLow = 0x4240;
   public long PrimaryFuelHigh = 0x4420;
   public long PrimaryIgnLow = 0x4600;
   public long PrimaryIgnHigh = 0x47E0;
   public long SecondaryRpmAxis = 0x4A00;
   public long SecondaryLoadAxis = 0x4A20;
   public long SecondaryFuelLow = 0x4A40;
   public long SecondaryFuelHigh = 0x4C20;
   public long SecondaryIgnLow = 0x4E00;
   public long SecondaryIgnHigh = 0x4FE0;

   // Setup values
   public long TpsMin = 0x5200;
   public long TpsMax = 0x5201;
   public long IgnitionOffset = 0x5202;
   public long InjectorSize = 0x5204;
   public long InjectorDeadTime = 0x5206;
   public long BoostTables = 0x5207;
   public long GearRatios = 0x5210;

   // Parameter pages
   public long EbcGearLo = 0x5300;
   public long EbcGearHi = 0x5340;
   public long EbcRpmLo = 0x5380;
   public long EbcRpmHi = 0x53C0;
   public long EbcOutputSelect = 0x5400;
   public long EbcPurgeSelect = 0x5401;
   public long EbcSolenoidType = 0x5402;
   public long EbcMaxDuty = 0x5403;
   public long EbcMinDuty = 0x5404;
   public long EbcFrequency = 0x5405;
   public long VeOverheatFuelTemp = 0x5500;
   public long veOverheatMode = 0x5540;
   public long veOverheatMinECT = 0x5541;
   public long veOverheatFuel = 0x5542;
   public long base_gpo_2_config = 0x5600;
   public long base_gpo_2_output = 0x5601;
   public long base_gpo_2_fuel = 0x5610;
   public long base_gpo_2_ign = 0x5650;
}
