using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using galroVex.Data;

class BackBuffer
{
   public bool method_0()
   {
      return default(bool);
   }
   public void method_1(Graphics p1, int p2, int p3)
   {
   }
   public void method_2(Graphics p1)
   {
   }
   public Graphics method_3()
   {
      return default(Graphics);
   }
}
