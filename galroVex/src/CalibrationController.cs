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
      viewController.Event_1 += this.MarkCell;
   }

   /// <summary>Marks the cell of a live record: the last rpm row at or below its rpm, and its load column.</summary>
   public void MarkCell(ConfigRecord record)
   {
      if (!this.appSettings.bool_43 || !this.tuneManager.IsRomLoaded() || record.byte_9 >= 24)
      {
         return;
      }
      int row = this.tuneManager.RowOfRpm(this.tuneManager.method_187(record.byte_0));
      if (!this.TrialCells[row, record.byte_9])
      {
         this.TrialCells[row, record.byte_9] = true;
         this.tuneManager.method_53();
      }
   }

   /// <summary>Clears the trial marks and shows the tables again.</summary>
   public void method_5()
   {
      this.TrialCells = new bool[20, 24];
      this.tuneManager.method_53();
   }
}
