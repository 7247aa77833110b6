using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using galroVex.Data;

class FrmDataDisplay : Form
{
   public void Initialize(ref EcuDataStore tuneManager, ref AppConfig appSettings, ref ConnectionSettings viewController, ref FrmMain mainForm)
   {
   }
   public void method_1()
   {
   }
   public void method_2()
   {
   }
}
