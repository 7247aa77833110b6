using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using galroVex.Data;

class ctrlSpecialSensor : UserControl
{
   public void method_0(ref EcuDataStore conversionTools)
   {
   }
   public int method_1()
   {
      return default(int);
   }
   public void method_2(int p1)
   {
   }
}
