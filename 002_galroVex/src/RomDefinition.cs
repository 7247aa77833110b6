using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using galroVex.Data;

class RomDefinition
{
   public long base_gpo_2_config;
   public long base_gpo_2_fuel;
   public long base_gpo_2_ign;
   public long base_gpo_2_output;
   public long EbcFrequency;
   public long EbcMaxDuty;
   public long EbcMinDuty;
   public long EbcOutputSelect;
   public long EbcPurgeSelect;
   public long EbcSolenoidType;
   public long long_24;
   public long long_25;
   public long long_258;
   public long long_259;
   public long long_260;
   public long long_261;
   public long long_78;
   public long long_88;
   public long long_89;
   public long veOverheatFuel;
   public long VeOverheatFuelTemp;
   public long veOverheatMinECT;
   public long veOverheatMode;
}
