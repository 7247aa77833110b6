/*
 * Launches galroVexBin.EXE through the Windows shell, requesting elevation on OS major version 6
 * or higher, then pauses briefly and exits without waiting for it. Any start failure is reported
 * in a message box.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Threading;

namespace ConsoleApplication1
{
    class Program
    {
        static void Main(string[] args)
        {
            Console.WriteLine("Run...");
            int osver = Environment.OSVersion.Version.Major;
            Console.WriteLine(osver);

            try
            {
                Process proc = new Process();
                proc.StartInfo.FileName = "galroVexBin.EXE";
                // Shell execution is required for Verb and ErrorDialog to take effect.
                proc.StartInfo.UseShellExecute = true;
                proc.StartInfo.ErrorDialog = true;
                // Major version 6 and above supports the "runas" elevation prompt; older versions
                // start normally.
                if (osver >= 6)
                {
                    proc.StartInfo.Verb = "runas";
                }
                proc.Start();                
                Thread.Sleep(100);
                
            }
            catch (Exception ex)
            {
                // The text asks the user to check the file and folder layout.
                System.Windows.Forms.MessageBox.Show("Возникла проблема запуска: \n" + ex.Message.ToString()+".\nПроверьте структуру файлов и папок.", "Run Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                
            }
            
        }
    }
}
