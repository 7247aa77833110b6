using System;
using galroVex.Data;

/// <summary>
/// Decides the edition and its features. Only the licence server can grant a licensed edition;
/// until it has, the program runs as the unregistered datalogger edition.
/// </summary>
class LicenseManager
{
   /// <summary>Version text shown in licence messages.</summary>
   public string MessageSuffix;
   public bool ShutdownRequested;
   /// <summary>Registration details (name, e-mail, company, key) sent to the licence server.</summary>
   public string string_1 = string.Empty;
   public string string_4 = string.Empty;
   public string string_5 = string.Empty;
   public string string_6 = string.Empty;

   private galroVexVersions edition = galroVexVersions.datalogger;
   private EcuDataStore statusReporter;

   public galroVexVersions GetVersion()
   {
      return this.edition;
   }

   public string GetEditionInfo()
   {
      return this.edition.ToString();
   }

   /// <summary>The unregistered edition opens and reopens files; everything else needs a licence.</summary>
   public bool IsFeatureEnabled(FeatureFlag feature)
   {
      if (this.edition == galroVexVersions.datalogger)
      {
         return feature == FeatureFlag.OpenFile || feature == FeatureFlag.RecentFiles || feature == FeatureFlag.const_6 || feature == FeatureFlag.const_11;
      }
      return feature != FeatureFlag.Locked && feature != FeatureFlag.Demo && feature != FeatureFlag.Trial;
   }

   /// <summary>A licensed edition starts only with a licence the server has confirmed; there is none.</summary>
   public bool ShouldCheckLicense()
   {
      return false;
   }

   public void SetStatusReporter(ref EcuDataStore tuneManager)
   {
      this.statusReporter = tuneManager;
   }
}
