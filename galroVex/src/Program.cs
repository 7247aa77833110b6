using System;
using System.Windows.Forms;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("galroVex.Tests")]

static class Program
{
    /// <summary>
    /// The main window opens a file named on the command line (OpenStartupFiles). An exception that
    /// escapes an event handler is shown and the program carries on, as Windows Forms does on Windows.
    /// </summary>
    [STAThread]
    static void Main()
    {
        Application.EnableVisualStyles();
        Application.SetCompatibleTextRenderingDefault(false);
        Application.ThreadException += delegate (object sender, System.Threading.ThreadExceptionEventArgs e) { MessageBox.Show(e.Exception.Message, "galroVex"); };
        Application.Run(new FrmMain());
    }
}
