using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The main window as the program starts it, shared by the tests that go through its handlers, and
/// the program's built files for the tests that start it as a process.
/// </summary>
static class MainWindow
{
    private static FrmMain form;

    public static FrmMain Start()
    {
        if (form == null)
        {
            form = new FrmMain();
            form.Show();
            Application.DoEvents();
        }
        return form;
    }

    public static T Get<T>(string field)
    {
        return (T)typeof(FrmMain).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(Start());
    }

    /// <summary>Calls a FrmMain event handler as its control would.</summary>
    public static void Click(string handler, object sender = null)
    {
        typeof(FrmMain).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(Start(), new object[] { sender, EventArgs.Empty });
    }

    /// <summary>A 32768-byte tune with a title, in a new temp file.</summary>
    public static string TuneFile(string extension = ".bin")
    {
        RomDefinition map = new RomDefinition();
        byte[] image = new byte[32768];
        image[map.RomTitle] = (byte)'T';
        for (int i = 0; i < 24; i++)
        {
            image[map.PrimaryRpmAxis + i] = image[map.SecondaryRpmAxis + i] = (byte)(10 + i * 8);
            image[map.PrimaryLoadAxis + i] = image[map.SecondaryLoadAxis + i] = (byte)(10 + i * 10);
            image[map.PrimaryFuelLow + i] = (byte)(40 + i);
        }
        image[map.CalibrationStart + 100] = 0x5A;
        string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + extension);
        if (extension == ".cal")
        {
            image = image.Skip((int)map.CalibrationStart).ToArray();
        }
        File.WriteAllBytes(path, image);
        return path;
    }

    /// <summary>
    /// Answers the next message box (Cancel, as its close button does, unless told), from another
    /// thread, whatever thread shows the box.
    /// </summary>
    public static void CloseNextMessageBox(DialogResult answer = DialogResult.Cancel)
    {
        new Thread(delegate ()
        {
            for (int i = 0; i < 100; i++)
            {
                Thread.Sleep(100);
                Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm");
                if (box != null)
                {
                    box.BeginInvoke((MethodInvoker)delegate { box.DialogResult = answer; });
                    return;
                }
            }
        }) { IsBackground = true }.Start();
    }

    /// <summary>The solution's bin folder with the launcher and the program.</summary>
    public static string BinFolder
    {
        get
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/');
            while (!File.Exists(Path.Combine(dir, "galroVex.sln")))
            {
                dir = Path.GetDirectoryName(dir);
            }
            return Path.Combine(dir, "bin");
        }
    }

    /// <summary>A copy of the launcher and the program in a new folder, with the settings given.</summary>
    public static string ProgramFolder(params string[] settings)
    {
        string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(dir, "settings"));
        foreach (string file in new[] { "ConsoleApplication1.exe", "galroVexBin.EXE", "galroVexBin.EXE.config" })
        {
            File.Copy(Path.Combine(BinFolder, file), Path.Combine(dir, file));
        }
        File.WriteAllLines(Path.Combine(dir, "settings", "galroVex.cfg"), settings);
        return dir;
    }

    /// <summary>
    /// Runs a program under mono in a folder, waits for a window whose name holds the text, then
    /// ends the program. True when the window appeared.
    /// </summary>
    public static bool ShowsWindow(string folder, string exe, string args, string windowName)
    {
        ProcessStartInfo start = new ProcessStartInfo("mono", exe + " " + args);
        start.WorkingDirectory = folder;
        start.UseShellExecute = false;
        Process.Start("chmod", "+x " + Path.Combine(folder, "galroVexBin.EXE")).WaitForExit();
        using (Process process = Process.Start(start))
        {
            try
            {
                for (int i = 0; i < 60; i++)
                {
                    Thread.Sleep(500);
                    Process search = Process.Start(new ProcessStartInfo("xdotool", "search --name \"" + windowName + "\"") { UseShellExecute = false, RedirectStandardOutput = true });
                    string found = search.StandardOutput.ReadToEnd();
                    search.WaitForExit();
                    if (found.Trim().Length > 0)
                    {
                        return true;
                    }
                }
                return false;
            }
            finally
            {
                // Ends every process of that folder, the program the launcher started among them.
                Process.Start("sh", "-c \"for p in /proc/[0-9]*; do [ x$(readlink $p/cwd) = x" + folder + " ] && kill ${p#/proc/}; done\"").WaitForExit();
                End(process);
            }
        }
    }

    /// <summary>Kills a process that may be ending by itself meanwhile, and waits for its end.</summary>
    public static void End(Process process)
    {
        try
        {
            process.Kill();
        }
        catch (SystemException)
        {
            // It has exited already (InvalidOperationException, or Win32Exception while Mono reaps it).
        }
        process.WaitForExit();
    }
}
