using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using galroVex.Data;

class ToolsHelper
{
   public void method_0(ref EcuDataStore tuneManager)
   {
   }
   public void method_2()
   {
   }
}
