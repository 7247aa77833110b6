using System;
using System.Collections.Generic;

/// <summary>
/// Quick snapshots of the tune: copies of the image, kept for this session, that the snapshot
/// window lists and brings back.
/// </summary>
class ToolsHelper
{
   public List<string> SnapshotNames = new List<string>();
   private List<byte[]> snapshots = new List<byte[]>();
   private EcuDataStore tuneManager;

   public void Initialize(ref EcuDataStore tuneManager)
   {
      this.tuneManager = tuneManager;
   }

   /// <summary>Takes a snapshot of the loaded tune.</summary>
   public void TakeSnapshot()
   {
      if (!this.tuneManager.IsRomLoaded())
      {
         return;
      }
      this.snapshots.Add(this.tuneManager.GetImage());
      this.SnapshotNames.Add(DateTime.Now.ToString("HH:mm:ss") + " " + this.tuneManager.GetRomName());
   }

   /// <summary>Brings a snapshot back into the tune as one undo step.</summary>
   public void RestoreSnapshot(int index)
   {
      byte[] image = this.snapshots[index];
      this.tuneManager.BeginUndoStep("Snapshot " + this.SnapshotNames[index]);
      for (int i = 0; i < image.Length; i++)
      {
         this.tuneManager.WriteByte(i, image[i]);
      }
      this.tuneManager.EndUndoStep();
   }
}
