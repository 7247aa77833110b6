using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using galroVex.Data;

class frmQuickSave : Form
{
   public void method_0(ref ToolsHelper toolsHelper, ref EcuDataStore tuneManager)
   {
   }
}
