using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using galroVex.Data;

class frmEmulatorProgress : Form
{
   public void method_0(ref EmulatorController self)
   {
   }
   public Label MSG;
}
