using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using galroVex.Data;

class frmLoading : Form
{
   public frmLoading(FrmMain p1)
   {
   }
}
