using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using galroVex.Data;

class LicenseManager
{
   public string GetEditionInfo()
   {
      return default(string);
   }
   public galroVex.Data.galroVexVersions GetVersion()
   {
      return default(galroVex.Data.galroVexVersions);
   }
   public bool IsFeatureEnabled(FeatureFlag p1)
   {
      return default(bool);
   }
   public string MessageSuffix;
   public void SetStatusReporter(ref EcuDataStore tuneManager)
   {
   }
   public bool ShouldCheckLicense()
   {
      return default(bool);
   }
   public bool ShutdownRequested;
   public string string_1;
   public string string_4;
   public string string_5;
   public string string_6;
}
