using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using galroVex.Data;

class LoggerService
{
   public bool CanRedo()
   {
      return default(bool);
   }
   public LoggerService(EcuDataStore p1)
   {
   }
   public event Action Event_1;
   public bool method_1()
   {
      return default(bool);
   }
   public List<HistoryEntry> method_13()
   {
      return default(List<HistoryEntry>);
   }
   public List<HistoryEntry> method_14()
   {
      return default(List<HistoryEntry>);
   }
   public void method_4()
   {
   }
   public void method_7()
   {
   }
}
