using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using galroVex.Data;

class frmQuickAdjust : Form
{
   public void Initialize(ref EcuDataStore tuneManager)
   {
   }
   public void SetDirection(AdjustDirection p1)
   {
   }
}
