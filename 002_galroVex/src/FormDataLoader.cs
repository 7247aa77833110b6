using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using galroVex.Data;

class FormDataLoader
{
   public FormDataLoader(ref EcuDataStore conversionTools)
   {
   }
   public void method_0()
   {
   }
   public string[] string_0;
}
