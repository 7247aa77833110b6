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

   public void Initialize(ref EcuDataStore tuneManager, ref AppConfig appSettings, ref ConnectionSettings viewController)
   {
      this.tuneManager = tuneManager;
      this.appSettings = appSettings;
      viewController.SampleReceived += this.MarkCell;
   }

   /// <summary>Marks the cell of a live record: the last rpm row at or below its rpm, and its load column.</summary>
   public void MarkCell(ConfigRecord record)
   {
      if (!this.appSettings.bool_43 || !this.tuneManager.IsRomLoaded() || record.LoadColumn >= 24)
      {
         return;
      }
      int row = this.tuneManager.RowOfRpm(this.tuneManager.ByteToRpm(record.Rpm));
      if (!this.TrialCells[row, record.LoadColumn])
      {
         this.TrialCells[row, record.LoadColumn] = true;
         this.tuneManager.RefreshTables();
      }
   }

   /// <summary>Clears the trial marks and shows the tables again.</summary>
   public void ClearTrialCells()
   {
      this.TrialCells = new bool[20, 24];
      this.tuneManager.RefreshTables();
   }
}
