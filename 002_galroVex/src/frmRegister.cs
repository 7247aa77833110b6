using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using galroVex.Data;

class frmRegister : Form
{
   public frmRegister(LicenseManager p1, bool p2)
   {
   }
}
