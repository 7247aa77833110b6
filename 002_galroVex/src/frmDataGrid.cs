using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using galroVex.Data;

class frmDataGrid : Form
{
   public void method_0(ref EcuDataStore tuneManager, ref AppConfig appSettings, ref ConnectionSettings viewController, FrmMain p4)
   {
   }
   public void method_2()
   {
   }
}
