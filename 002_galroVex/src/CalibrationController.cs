using System;

/// <summary>
/// Map trial: marks the table cells that live data has passed through while the trial is on
/// (AppConfig.bool_43), until the marks are cleared.
/// </summary>
class CalibrationController
{
   public bool[,] TrialCells = new bool[20, 24];
   private EcuDataStore tuneManager;
   private AppConfig appSettings;

   public void method_0(ref EcuDataStore tuneManager, ref AppConfig appSettings, ref ConnectionSettings viewController)
   {
      this.tuneManager = tuneManager;
      this.appSettings = appSettings;
   }

   public void MarkCell(int rpmRow, int loadColumn)
   {
      if (this.appSettings.bool_43 && rpmRow < 20 && loadColumn < 24)
      {
         this.TrialCells[rpmRow, loadColumn] = true;
      }
   }

   /// <summary>Clears the trial marks and shows the tables again.</summary>
   public void method_5()
   {
      this.TrialCells = new bool[20, 24];
      this.tuneManager.method_53();
   }
}
