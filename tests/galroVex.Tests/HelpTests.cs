/*
 * Exercises the Help and Window menu handlers of a fresh FrmMain in each test, calling the form's
 * non-public handlers by reflection. Tests that talk to a web service first start a python script
 * from stubs on the port of the service URL in the program's settings, then wait until it accepts
 * connections; Dispose ends that script and the form. Message boxes shown by a handler are
 * answered by a Windows Forms timer in Box, which returns the last box text it saw. The help test
 * swaps in a shell-script viewer through MONO_HELP_VIEWER and restores the variable afterwards.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using galroVex.Data;
using Xunit;

/// <summary>
/// The Help and Window menus (H1): about box, shortcut list, registration against
/// stubs/license_service.py, the update check against stubs/update_service.py, the help file
/// and the window layout.
/// </summary>
[Collection("Help")]
public class HelpTests : IDisposable
{
    FrmMain main = new FrmMain();
    Process service;

    public HelpTests()
    {
        // Each test's form gets a new LicenseManager, which the about box and registration tests
        // read.
        this.main.LicenseManager = new LicenseManager();
    }

    public void Dispose()
    {
        StopService();
        this.main.Dispose();
    }

    object Call(string handler, params object[] args)
    {
        // Looks up a non-public instance method by name and returns whatever it returns, such as
        // the text from GetVersionString.
        return typeof(FrmMain).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(this.main, args);
    }

    // Starts a stand-in from stubs/ on the port of the service URL the program uses.
    void StartService(string script, string url, string args)
    {
        string dir = AppDomain.CurrentDomain.BaseDirectory;
        // Walks up from the test binaries' folder until it finds one that holds a stubs folder.
        while (!Directory.Exists(Path.Combine(dir, "stubs")))
        {
            dir = Path.GetDirectoryName(dir.TrimEnd('/'));
        }
        Uri uri = new Uri(url);
        // The service URL's port is passed so that the program's requests reach the script; any
        // extra arguments follow the port.
        this.service = Process.Start(new ProcessStartInfo("python3", Path.Combine(Path.Combine(dir, "stubs"), script) + " " + uri.Port + " " + args) { UseShellExecute = false, RedirectStandardError = true });
        // Polls by opening a TCP connection, up to 100 tries 100 ms apart, about 10 s in all;
        // after the last try it returns and the test goes on.
        for (int i = 0; i < 100; i++)
        {
            try
            {
                new TcpClient(uri.Host, uri.Port).Close();
                return;
            }
            catch (SocketException)
            {
                Thread.Sleep(100);
            }
        }
    }

    void StopService()
    {
        if (this.service != null)
        {
            MainWindow.End(this.service);
            // Cleared so that a second call, as from Dispose, does nothing.
            this.service = null;
        }
    }

    // Runs a job that shows one message box, answers it and returns its text.
    static string Box(Action job, DialogResult answer)
    {
        string text = null;
        using (System.Windows.Forms.Timer closer = new System.Windows.Forms.Timer { Interval = 100 })
        {
            // The timer ticks only while this thread pumps messages, as a modal box does. Each
            // tick records the text of every open box and answers it, so the last box seen wins,
            // and the result is null if no box appeared.
            closer.Tick += delegate
            {
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToArray())
                {
                    text = (string)box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(box);
                    box.DialogResult = answer;
                }
            };
            closer.Start();
            job();
        }
        return text;
    }

    [Fact]
    public void About_shows_the_version_and_edition()
    {
        using (frmAboutBox box = new frmAboutBox(this.main))
        {
            // Joins the texts of the box's top-level controls, so both the version and the edition
            // can be found anywhere among them.
            string text = string.Join("\n", box.Controls.Cast<Control>().Select(c => c.Text));
            Assert.Contains((string)Call("GetVersionString"), text);
            Assert.Contains(this.main.LicenseManager.GetEditionInfo(), text);
        }
    }

    [Fact]
    public void Shortcut_list_has_every_menu_shortcut()
    {
        List<string> menuKeys = new List<string>();
        // Depth-first walk over the menu tree with an explicit stack; items that are not menu
        // items, such as separators, are skipped.
        Stack<ToolStripItem> items = new Stack<ToolStripItem>(this.main.MainMenuStrip.Items.Cast<ToolStripItem>());
        while (items.Count > 0)
        {
            ToolStripMenuItem item = items.Pop() as ToolStripMenuItem;
            if (item == null)
            {
                continue;
            }
            if (item.ShortcutKeys != Keys.None)
            {
                // KeysConverter gives the same text form the list uses, such as "Ctrl+L".
                menuKeys.Add(new KeysConverter().ConvertToString(item.ShortcutKeys));
            }
            foreach (ToolStripItem child in item.DropDownItems)
            {
                items.Push(child);
            }
        }
        using (frmShortKeys form = new frmShortKeys())
        {
            List<string> listed = form.Controls.OfType<ListView>().Single().Items.Cast<ListViewItem>().Select(i => i.Text).ToList();
            // NotEmpty makes sure the walk found shortcuts, so an empty list cannot pass the
            // Except check.
            Assert.NotEmpty(menuKeys);
            Assert.Empty(menuKeys.Except(listed));
            Assert.Contains("Ctrl+L", listed);
        }
    }

    [Fact]
    public void Register_is_refused_and_the_edition_stays()
    {
        // The license script is started with no extra arguments, and the test expects it to
        // refuse.
        StartService("license_service.py", galroVex.Properties.Settings.Default.galroVex_LicenseWebSrv_LicenseWebSrv, "");
        LicenseManager licence = this.main.LicenseManager;
        using (frmRegister form = new frmRegister(licence, true))
        {
            form.Show();
            form.Controls.OfType<TextBox>().First().Text = "Test User";
            form.Controls.OfType<Button>().Single(b => b.Text == "Register").PerformClick();
            Assert.Contains(form.Controls.OfType<Label>(), l => l.Text.Contains("refused"));
        }
        // The name entered is kept in string_1, and the edition stays datalogger.
        Assert.Equal("Test User", licence.string_1);
        Assert.Equal(galroVexVersions.datalogger, licence.GetVersion());
    }

    [Fact]
    public void Update_check_offers_a_newer_version()
    {
        // The check shows its boxes through the main window, so its window is made first.
        this.main.Show();
        StartService("update_service.py", galroVex.Properties.Settings.Default.galroVex_galroVexWeb_Service, "\"99.0.0.0 r1\"");
        // The update worker's DoWork handler runs directly on this thread with a null sender; No
        // declines the offered update.
        string text = Box(() => Call("BackgroundLoader_DoWork", null, new DoWorkEventArgs(null)), DialogResult.No);
        Assert.StartsWith("New version(99.0.0.0 r1)", text);
    }

    [Fact]
    public void Update_check_with_the_same_version_says_up_to_date()
    {
        this.main.Show();
        // The service reports the program's own version, so no update is offered.
        StartService("update_service.py", galroVex.Properties.Settings.Default.galroVex_galroVexWeb_Service, "\"" + Call("GetVersionString") + "\"");
        string text = Box(() => Call("BackgroundLoader_DoWork", null, new DoWorkEventArgs(null)), DialogResult.OK);
        Assert.StartsWith("You have the latest version", text);
    }

    [Fact]
    public void Update_check_without_an_answer_reports_the_web_service()
    {
        this.main.Show();
        // No service is started, so the request fails and the handler reports a problem with the
        // web service.
        string text = Box(() => Call("BackgroundLoader_DoWork", null, new DoWorkEventArgs(null)), DialogResult.OK);
        Assert.StartsWith("Problem with the webservice", text);
    }

    [Fact]
    public void Contents_opens_the_help_file_in_the_viewer()
    {
        string dir = Path.Combine(Path.GetTempPath(), "helpviewer" + Process.GetCurrentProcess().Id);
        Directory.CreateDirectory(dir);
        string viewer = Path.Combine(dir, "viewer");
        string opened = Path.Combine(dir, "opened");
        // The file appears only once written in full.
        File.WriteAllText(viewer, "#!/bin/sh\nprintf '%s' \"$1\" > " + opened + ".part && mv " + opened + ".part " + opened + "\n");
        // The script must be executable to run as the viewer.
        Process.Start("chmod", "+x " + viewer).WaitForExit();
        // The previous value is kept and put back in finally.
        string before = Environment.GetEnvironmentVariable("MONO_HELP_VIEWER");
        Environment.SetEnvironmentVariable("MONO_HELP_VIEWER", viewer);
        try
        {
            Call("contentsToolStripMenuItem_Click", null, EventArgs.Empty);
            // Polls for the viewer's output for up to about 10 s.
            for (int i = 0; i < 100 && !File.Exists(opened); i++)
            {
                Thread.Sleep(100);
            }
            // The viewer receives the help path with its backslashes turned into slashes.
            Assert.Equal(this.main.HelpFilePath.Replace('\\', '/'), File.ReadAllText(opened));
            // The test host is not the program, so the file is checked beside the program copied here.
            string help = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Path.GetFileName(this.main.HelpFilePath.Replace('\\', '/')));
            // ITSF is the signature at the start of a compiled HTML Help (.chm) file.
            Assert.Equal("ITSF", new string(File.ReadAllBytes(help).Take(4).Select(b => (char)b).ToArray()));
        }
        finally
        {
            Environment.SetEnvironmentVariable("MONO_HELP_VIEWER", before);
            Directory.Delete(dir, true);
        }
    }

    [Fact]
    public void Window_menu_tiles_and_cascades_the_child_windows()
    {
        // A delegate with the same target and method compares equal, so -= removes the form's own
        // load handler and Show skips that startup work.
        this.main.Load -= (EventHandler)Delegate.CreateDelegate(typeof(EventHandler), this.main, "FrmMain_Load");
        this.main.Show();
        Form first = new Form { MdiParent = this.main };
        Form second = new Form { MdiParent = this.main };
        first.Show();
        second.Show();
        // Vertical tiling puts the two children side by side: same top, different left.
        Call("mdiTitleVerticalToolStripMenuItem_Click", null, EventArgs.Empty);
        Assert.Equal(first.Top, second.Top);
        Assert.NotEqual(first.Left, second.Left);
        // Horizontal tiling stacks them: same left, different top.
        Call("mdiTitleToolStripMenuItem_Click", null, EventArgs.Empty);
        Assert.Equal(first.Left, second.Left);
        Assert.NotEqual(first.Top, second.Top);
        // Cascading offsets both coordinates.
        Call("mdiCascadeToolStripMenuItem_Click", null, EventArgs.Empty);
        Assert.NotEqual(first.Left, second.Left);
        Assert.NotEqual(first.Top, second.Top);
    }
}
