using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using galroVex.Data;

class ctrlOvrlSensor : UserControl
{
   public void method_0(ref EcuDataStore conversionTools)
   {
   }
   public void method_1()
   {
   }
   public galroVex.Data.Sensors method_3()
   {
      return default(galroVex.Data.Sensors);
   }
   public void method_4(galroVex.Data.Sensors p1)
   {
   }
}
