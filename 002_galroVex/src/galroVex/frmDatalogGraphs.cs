using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using galroVex.Data;

namespace galroVex
{
   class frmDatalogGraphs : Form
   {
      public void method_1(ref EcuDataStore tuneManager, ref AppConfig appSettings, ref ConnectionSettings viewController, FrmMain p4)
      {
      }
   }
}
