using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using galroVex.Data;

class frmCommErrors : Form
{
   public void method_0(ref SharedState sharedState, FrmMain p2)
   {
   }
}
