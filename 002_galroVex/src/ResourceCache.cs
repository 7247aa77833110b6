using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using galroVex.Data;

class ResourceCache
{
   public void SaveLocation(string p1, Point p2)
   {
   }
}
