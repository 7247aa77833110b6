using System;
using System.Collections.Generic;

/// <summary>
/// Undo and redo history of the tune. Each step has a label and the bytes it changed, with their
/// old and new values; EcuDataStore opens a step with BeginUndoStep and closes it with EndUndoStep.
/// </summary>
class LoggerService
{
   private class Step
   {
      public string Label;
      public List<long> Addresses = new List<long>();
      public List<byte> OldValues = new List<byte>();
      public List<byte> NewValues = new List<byte>();
   }

   public event Action HistoryChanged;

   private EcuDataStore store;
   private Step current;
   private List<Step> undoSteps = new List<Step>();
   private List<Step> redoSteps = new List<Step>();

   public LoggerService(EcuDataStore store)
   {
      this.store = store;
   }

   public void BeginStep(string label)
   {
      this.current = new Step();
      this.current.Label = label;
   }

   /// <summary>A byte written outside an open step is kept as a step of its own.</summary>
   public void Record(long address, byte oldValue, byte newValue)
   {
      bool single = this.current == null;
      if (single)
      {
         this.BeginStep("Edit");
      }
      this.current.Addresses.Add(address);
      this.current.OldValues.Add(oldValue);
      this.current.NewValues.Add(newValue);
      if (single)
      {
         this.EndStep();
      }
   }

   /// <summary>A step that changed nothing leaves no history.</summary>
   public void EndStep()
   {
      if (this.current != null && this.current.Addresses.Count > 0)
      {
         this.undoSteps.Add(this.current);
         this.redoSteps.Clear();
      }
      this.current = null;
      this.Notify();
   }

   public void Clear()
   {
      this.current = null;
      this.undoSteps.Clear();
      this.redoSteps.Clear();
      this.Notify();
   }

   public void Notify()
   {
      if (this.HistoryChanged != null)
      {
         this.HistoryChanged();
      }
   }

   public bool CanUndo()
   {
      return this.undoSteps.Count > 0;
   }

   public bool CanRedo()
   {
      return this.redoSteps.Count > 0;
   }

   /// <summary>Undo history, latest step first.</summary>
   public List<HistoryEntry> GetUndoHistory()
   {
      return Entries(this.undoSteps);
   }

   /// <summary>Redo history, next step first.</summary>
   public List<HistoryEntry> GetRedoHistory()
   {
      return Entries(this.redoSteps);
   }

   private static List<HistoryEntry> Entries(List<Step> steps)
   {
      List<HistoryEntry> list = new List<HistoryEntry>();
      for (int i = steps.Count - 1; i >= 0; i--)
      {
         HistoryEntry entry = new HistoryEntry();
         entry.Index = i;
         entry.Label = steps[i].Label;
         list.Add(entry);
      }
      return list;
   }

   /// <summary>Undo: puts back the old values of the latest step, last write first.</summary>
   public void Undo()
   {
      if (this.undoSteps.Count == 0)
      {
         return;
      }
      Step step = this.undoSteps[this.undoSteps.Count - 1];
      this.undoSteps.RemoveAt(this.undoSteps.Count - 1);
      for (int i = step.Addresses.Count - 1; i >= 0; i--)
      {
         this.store.RestoreByte(step.Addresses[i], step.OldValues[i]);
      }
      this.redoSteps.Add(step);
      this.store.ApplyHistory();
   }

   /// <summary>Redo: writes the new values of the step undone last.</summary>
   public void Redo()
   {
      if (this.redoSteps.Count == 0)
      {
         return;
      }
      Step step = this.redoSteps[this.redoSteps.Count - 1];
      this.redoSteps.RemoveAt(this.redoSteps.Count - 1);
      for (int i = 0; i < step.Addresses.Count; i++)
      {
         this.store.RestoreByte(step.Addresses[i], step.NewValues[i]);
      }
      this.undoSteps.Add(step);
      this.store.ApplyHistory();
   }
}
