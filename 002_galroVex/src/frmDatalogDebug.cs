using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using galroVex.Data;

class frmDatalogDebug : Form
{
   public void method_0(ref ConnectionSettings ecuConnection, ref EmulatorController emulatorConnection, ref AppConfig settingsStore, bool p4)
   {
   }
   public TextBox textBox1;
}
