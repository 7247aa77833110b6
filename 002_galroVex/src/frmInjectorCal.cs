using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using galroVex.Data;

class frmInjectorCal : Form
{
   public void method_0(ref EcuDataStore tuneManager, ref ConnectionSettings viewController)
   {
   }
}
