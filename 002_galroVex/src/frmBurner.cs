using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using galroVex.Data;

class frmBurner : Form
{
   public void method_0(ref DatalogController datalogController, ref EcuDataStore tuneManager)
   {
   }
}
