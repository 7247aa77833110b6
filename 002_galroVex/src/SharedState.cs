using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using galroVex.Data;

class SharedState
{
   public void method_0(string p1)
   {
   }
}
