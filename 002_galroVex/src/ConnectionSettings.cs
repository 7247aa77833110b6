using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using galroVex.Data;

class ConnectionSettings
{
   public bool CanSaveLog()
   {
      return default(bool);
   }
   public FormDataLoader class12_0;
   public event Action<DataloggingState, bool> Event_0;
   public event Action<ConfigRecord> Event_1;
   public event Action<long, string> Event_7;
   public string GetDurationText()
   {
      return default(string);
   }
   public string GetLogFileName()
   {
      return default(string);
   }
   public bool HasTroubleCodes()
   {
      return default(bool);
   }
   public bool IsLogOpen()
   {
      return default(bool);
   }
   public void method_0(ref EcuDataStore tuneManager, ref AppConfig appSettings, ref EmulatorController emulatorController, ref SharedState sharedState, ref FrmMain mainForm)
   {
   }
   public void method_10(int p1)
   {
   }
   public void method_11(byte[] p1, int p2)
   {
   }
   public void method_13()
   {
   }
   public void method_14(byte p1)
   {
   }
   public void method_16(byte[] p1, int p2, int p3)
   {
   }
   public bool method_17()
   {
      return default(bool);
   }
   public bool method_18()
   {
      return default(bool);
   }
   public void method_19(bool p1)
   {
   }
   public void method_20()
   {
   }
   public bool method_21()
   {
      return default(bool);
   }
   public void method_22(bool p1)
   {
   }
   public bool method_23()
   {
      return default(bool);
   }
   public void method_24(bool p1)
   {
   }
   public bool method_25()
   {
      return default(bool);
   }
   public bool method_27()
   {
      return default(bool);
   }
   public bool method_28()
   {
      return default(bool);
   }
   public void method_30()
   {
   }
   public void method_33(ref frmDatalogDebug datalogDebugForm, bool p2)
   {
   }
   public bool method_34()
   {
      return default(bool);
   }
   public void method_36()
   {
   }
   public void method_53()
   {
   }
   public void method_55()
   {
   }
   public void method_56()
   {
   }
   public void method_66()
   {
   }
   public byte method_7()
   {
      return default(byte);
   }
   public void method_70()
   {
   }
   public void method_71()
   {
   }
   public void method_72()
   {
   }
   public void method_73()
   {
   }
   public void method_74()
   {
   }
   public void method_75()
   {
   }
   public int method_9()
   {
      return default(int);
   }
   public int PlaybackPosition;
   public void SeekTo(int p1)
   {
   }
}
