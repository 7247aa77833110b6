using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using galroVex.Data;

class CalibrationController
{
   public void method_0(ref EcuDataStore tuneManager, ref AppConfig appSettings, ref ConnectionSettings viewController)
   {
   }
   public void method_5()
   {
   }
}
