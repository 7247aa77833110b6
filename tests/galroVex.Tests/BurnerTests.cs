/*
 * Integration tests for the chip burner dialog. Each test builds an EcuDataStore and a
 * DatalogController, optionally launches the Python burner script on a pty link named after the
 * process id, runs frmBurner with an operation Tag, then checks the message it ends with and the
 * resulting chip or tune bytes. StartStandin blocks until the script reports ready; StopStandin
 * ends it and reads back the chip it saved. Each test gets its own temp directory, which Dispose
 * removes after stopping the script.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Xunit;

/// <summary>
/// Runs frmBurner as the Chip burner menu items do (Tag 1 write, 2 verify, 3 read) against the
/// burner stand-in (stubs/burner_standin.py) on a pty. Needs LD_PRELOAD=stubs/libptyshim.so.
/// </summary>
public class BurnerTests : IDisposable
{
    /// <summary>
    /// The process id in the device path keeps concurrent test runs from opening each other's link.
    /// </summary>
    private static readonly string Link = "/dev/ttyUSB_BURNTEST" + Process.GetCurrentProcess().Id;

    /// <summary>
    /// Computed once per type by walking up from the test binaries until the stubs folder holding
    /// the burner script is found.
    /// </summary>
    private static readonly string Root = FindRoot();

    /// <summary>
    /// xUnit creates a new instance per test, so each test gets a fresh directory for chip.bin and
    /// saved.bin.
    /// </summary>
    private readonly string dir = Path.Combine(Path.GetTempPath(), "burnertest" + Guid.NewGuid().ToString("N"));

    private readonly byte[] tune = new byte[32768];

    private AppConfig config = new AppConfig();

    private EcuDataStore store;

    private DatalogController burner;

    private SharedState sharedState = new SharedState();

    private Process standin;

    public BurnerTests()
    {
        Directory.CreateDirectory(this.dir);
        // The fixed seed 7 makes the 32768-byte tune identical on every run, so a failure can be
        // reproduced.
        new Random(7).NextBytes(this.tune);
        this.config.BurnerPort = Link;
        LicenseManager license = new LicenseManager();
        this.store = new EcuDataStore(ref this.config, ref license);
        ConnectionSettings connection = new ConnectionSettings();
        FrmMain mainForm = null;
        // No main form is passed; the burner gets a null FrmMain.
        this.burner = new DatalogController(ref this.store, ref this.config, ref connection, ref mainForm, ref this.sharedState);
    }

    public void Dispose()
    {
        this.StopStandin();
        Directory.Delete(this.dir, true);
    }

    private static string FindRoot()
    {
        string path = AppDomain.CurrentDomain.BaseDirectory;
        while (!File.Exists(Path.Combine(path, "stubs", "burner_standin.py")))
        {
            path = Path.GetDirectoryName(path.TrimEnd(Path.DirectorySeparatorChar));
        }
        return path;
    }

    private void StartStandin(byte[] chip)
    {
        File.WriteAllBytes(Path.Combine(this.dir, "chip.bin"), chip);
        ProcessStartInfo info = new ProcessStartInfo("python3", string.Join(" ", Path.Combine(Root, "stubs", "burner_standin.py"), Link, Path.Combine(this.dir, "chip.bin"), "--save", Path.Combine(this.dir, "saved.bin")));
        info.UseShellExecute = false;
        info.RedirectStandardOutput = true;
        this.standin = Process.Start(info);
        // Reading the first line blocks until the script has created the link, so Run cannot open
        // the port before it exists.
        Assert.StartsWith("ready", this.standin.StandardOutput.ReadLine());
    }

    /// <summary>Stops the stand-in with SIGTERM so that it saves its chip, and returns that chip.</summary>
    private byte[] StopStandin()
    {
        if (this.standin == null)
        {
            return null;
        }
        // It waits for kill and then for the script itself, so saved.bin is fully written before
        // it is read.
        Process.Start("kill", "-TERM " + this.standin.Id).WaitForExit();
        this.standin.WaitForExit();
        // Clearing the handle makes the call from Dispose return null after a test has already
        // stopped the script.
        this.standin = null;
        return File.ReadAllBytes(Path.Combine(this.dir, "saved.bin"));
    }

    private string Run(int operation)
    {
        frmBurner form = new frmBurner();
        form.Initialize(ref this.burner, ref this.store);
        form.Tag = operation;
        form.Show();
        DateTime end = DateTime.Now.AddSeconds(30);
        // Polls the message loop until btnClose is enabled or 30 s pass; a hang therefore shows up
        // as a wrong MSG text instead of blocking the test run.
        while (!form.btnClose.Enabled && DateTime.Now < end)
        {
            Application.DoEvents();
            Thread.Sleep(1);
        }
        string result = form.MSG.Text;
        form.Close();
        form.Dispose();
        return result;
    }

    [Fact]
    public void WriteMakesTheChipEqualTheTune()
    {
        // The chip starts blank, so the later equality holds only if every tune byte was written.
        this.StartStandin(new byte[32768]);
        this.store.update_rom(this.tune, false);
        Assert.Equal("Chip written", this.Run(1));
        Assert.Equal(this.tune, this.StopStandin());
    }

    [Fact]
    public void VerifyMatchesThenFailsAfterOneByteOfTheTuneChanges()
    {
        this.StartStandin(this.tune);
        this.store.update_rom(this.tune, false);
        Assert.Equal("Chip verified", this.Run(2));
        this.store.BeginUndoStep("test");
        // Changing the single byte at 0x4000 makes the tune differ from the unchanged chip, so the
        // second verify must fail.
        this.store.WriteByte(0x4000, (byte)(this.tune[0x4000] + 1));
        this.store.EndUndoStep();
        Assert.Equal("Chip did not verify!", this.Run(2));
    }

    [Fact]
    public void ReadBringsTheChipIntoTheTune()
    {
        this.StartStandin(this.tune);
        // The tune is blanked first, so matching the chip proves the bytes came from the read.
        this.store.update_rom(new byte[32768], false);
        Assert.Equal("Chip read into the tune", this.Run(3));
        Assert.Equal(this.tune, this.store.GetImage());
    }

    [Fact]
    public void ReadAsksAboutUnsavedEditsAndCancelKeepsThem()
    {
        this.store.update_rom(this.tune, false);
        this.store.BeginUndoStep("test");
        this.store.WriteByte(0x4000, (byte)(this.tune[0x4000] + 1));
        this.store.EndUndoStep();
        // No script is started; the unsaved edit triggers a prompt, the Cancel answer stops the
        // read, and the edited byte must survive.
        MainWindow.CloseNextMessageBox(DialogResult.Cancel);
        Assert.Equal("Read cancelled", this.Run(3));
        Assert.Equal((byte)(this.tune[0x4000] + 1), this.store.GetImage()[0x4000]);
    }

    [Fact]
    public void WriteWithoutTheBurnerFails()
    {
        // With no script the port open fails, and the failure text is the first entry in
        // sharedState.Messages.
        this.store.update_rom(this.tune, false);
        Assert.Equal("Chip write failed! See CommError Window", this.Run(1));
        Assert.Contains("Burner Notification - Failed to open port:" + Link, this.sharedState.Messages[0]);
    }
}
