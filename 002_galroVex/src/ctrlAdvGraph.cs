using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using galroVex.Data;

class ctrlAdvGraph : UserControl
{
   public float float_0;
   public void method_0(ref EcuDataStore dataStore, ref AppConfig class22_0)
   {
   }
   public void method_2(ctrlAdvTable[] p1)
   {
   }
   public void method_4(float p1)
   {
   }
   public void method_6(float p1)
   {
   }
   public void method_8(string p1)
   {
   }
}
