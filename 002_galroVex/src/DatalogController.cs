using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using galroVex.Data;

class DatalogController
{
   public DatalogController(ref EcuDataStore tuneManager, ref AppConfig appSettings, ref ConnectionSettings viewController, ref FrmMain mainForm, ref SharedState sharedState)
   {
   }
}
