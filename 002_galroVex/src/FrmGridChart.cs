using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using galroVex.Data;

class FrmGridChart : Form
{
   public void Initialize(ref EcuDataStore tuneManager, ref AppConfig appSettings, ref ConnectionSettings viewController, ref CalibrationController calibrationController, ref LoggerService loggerService, FrmMain p6)
   {
   }
   public void method_10()
   {
   }
   public void method_9()
   {
   }
}
