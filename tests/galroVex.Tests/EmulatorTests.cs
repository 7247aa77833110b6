/*
 * Runs the emulator jobs of EmulatorController against a device script, started per test on its
 * own pty path, and checks the results through the tune store, the controller's state and the
 * texts of the message boxes it shows. Each test builds a fresh config, store and controller that
 * refer to each other, starts the device with a chosen mode and image, then calls a job and pumps
 * messages with Wait until the controller is idle. A Windows Forms timer answers each box titled
 * Emulator… with OK and records its text, so jobs that ask questions can finish unattended.
 * Dispose closes the connection before it ends the device and deletes its path.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using galroVex.Data;
using Xunit;

/// <summary>
/// The emulator jobs (E1-E3) through EmulatorController on a direct port, against the ROM emulator
/// stand-in stubs/emulator_device.py. Mono opens its pty only with stubs/libptyshim.so in LD_PRELOAD.
/// </summary>
[Collection("Emulator")]
public class EmulatorTests : IDisposable
{
    /// <summary>
    /// Counter shared by all instances; with the process id it makes each test's port path unique,
    /// also across test processes running at once.
    /// </summary>
    static int links;
    readonly string link = "/dev/ttyUSB_EMUT" + Process.GetCurrentProcess().Id + "_" + Interlocked.Increment(ref links);
    /// <summary>
    /// Seeds 1 and 2 give two different fixed images, so a read-back shows which of them the device
    /// holds.
    /// </summary>
    readonly byte[] deviceImage = Image(1);
    readonly byte[] tune = Image(2);
    AppConfig config = new AppConfig();
    SharedState shared = new SharedState();
    EcuDataStore store;
    EmulatorController emulator;
    Process device;
    List<string> boxes = new List<string>();
    // Answers the emulator's message boxes with OK (it ticks while this thread pumps messages).
    System.Windows.Forms.Timer closer = new System.Windows.Forms.Timer { Interval = 100 };

    public EmulatorTests()
    {
        // The workers report back on this thread while it pumps messages, as on the program's UI thread.
        SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
        LicenseManager licence = new LicenseManager();
        ConnectionSettings connection = null;
        FrmMain mainForm = null;
        // The port path goes into string_2 before the controller is built; the missing-port test
        // shows that the controller opens the path set there.
        this.config.string_2 = this.link;
        this.store = new EcuDataStore(ref this.config, ref licence);
        // The tune starts as the second image, distinct from the device's first, which the upload
        // and verify tests rely on.
        this.store.update_rom(this.tune, false);
        this.emulator = new EmulatorController(ref this.store, ref this.config, ref connection, ref mainForm, ref this.shared);
        // Store and controller refer to each other; the realtime test depends on store edits
        // reaching the controller.
        this.store.SetEmulatorController(ref this.emulator);
        this.closer.Tick += delegate
        {
            // Only boxes whose title starts with "Emulator" are answered here; other boxes are
            // left for other handling.
            foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm" && f.Text.StartsWith("Emulator")).ToArray())
            {
                // The text is read from the private field msgbox_text by reflection; setting
                // DialogResult closes the modal box and returns OK to the job.
                this.boxes.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(box));
                box.DialogResult = DialogResult.OK;
            }
        };
        this.closer.Start();
    }

    static byte[] Image(int seed)
    {
        byte[] image = new byte[32768];
        new Random(seed).NextBytes(image);
        return image;
    }

    void StartDevice(EmulatorMode mode, byte[] image)
    {
        string dir = AppDomain.CurrentDomain.BaseDirectory;
        // Walks up from the test binaries' folder until it finds one that holds
        // stubs/emulator_device.py.
        while (!File.Exists(Path.Combine(dir, Path.Combine("stubs", "emulator_device.py"))))
        {
            dir = Path.GetDirectoryName(dir.TrimEnd('/'));
        }
        string file = Path.GetTempFileName();
        File.WriteAllBytes(file, image);
        string args = Path.Combine(dir, Path.Combine("stubs", "emulator_device.py")) + " " + this.link + " " + file + " --mode " + mode;
        // exec makes the started process python itself, so ending it ends the device; error output
        // is discarded, and standard output is redirected only so the first line can be read.
        this.device = Process.Start(new ProcessStartInfo("sh", "-c \"exec python3 " + args + " 2>/dev/null\"") { UseShellExecute = false, RedirectStandardOutput = true });
        // Blocks until the script writes its first line, so the pty exists before the test
        // connects; the image file is deleted only after that.
        this.device.StandardOutput.ReadLine();
        File.Delete(file);
        this.config.emulatorMode_0 = mode;
    }

    public void Dispose()
    {
        this.closer.Dispose();
        // The port is closed before the device is ended.
        this.emulator.DisposeConnection();
        // device stays null when a test never started one, as in the missing-port test.
        if (this.device != null)
        {
            MainWindow.End(this.device);
            File.Delete(this.link);
        }
    }

    // Pumps messages (the workers report back through them) until the controller is idle and
    // nothing else is pending.
    void Wait(Func<bool> pending = null)
    {
        // A 30-second deadline keeps a stuck job from hanging the run; the loop ends sooner once
        // the controller is idle and pending, if given, returns false.
        DateTime end = DateTime.Now.AddSeconds(30);
        while ((this.emulator.GetBusy() || (pending != null && pending())) && DateTime.Now < end)
        {
            Application.DoEvents();
            Thread.Sleep(10);
        }
        // One more pass delivers any completion posted just as busy cleared.
        Application.DoEvents();
    }

    // Runs a job and returns the texts of the message boxes it showed.
    string Boxes(Action job)
    {
        // Cleared first so that only this job's boxes are returned; when it shows none, the result
        // is "".
        this.boxes.Clear();
        job();
        this.Wait();
        return string.Join("|", this.boxes);
    }

    // The device's image as Get ROM reads it into the tune.
    byte[] ReadDevice()
    {
        // The tune is zeroed first, so a later match can only come from the image Get_rom read.
        this.store.update_rom(new byte[32768], false);
        this.emulator.Get_rom();
        this.Wait();
        return this.store.GetImage();
    }

    [Fact]
    public void Connect_toggles_the_link()
    {
        this.StartDevice(EmulatorMode.CobraRTP, this.deviceImage);
        // ConnectEmulator toggles: the first call connects and the second disconnects.
        this.emulator.ConnectEmulator(false);
        Assert.Equal(EmulatorState.Connected, this.emulator.GetState());
        this.emulator.ConnectEmulator(false);
        Assert.Equal(EmulatorState.Disconnected, this.emulator.GetState());
    }

    [Fact]
    public void Connect_to_a_missing_port_reports_it()
    {
        // No device was started, so the path does not exist; the failure shows up in
        // shared.Messages rather than as an exception.
        this.emulator.ConnectEmulator(false);
        Assert.False(this.emulator.GetConnected());
        Assert.Contains(this.shared.Messages, m => m.EndsWith("Failed to open port:" + this.link));
    }

    [Theory]
    [InlineData("CobraRTP", "1D110E5800010301")]
    [InlineData("Demon", "4756580000010203")]
    public void Info_reads_the_connected_device_and_resets_it(string mode, string serial)
    {
        // VerifyLicense keeps the vendor name in Mono's registry; a folder anyone can write holds it.
        Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Path.GetTempPath(), "galroVexRegistry"));
        // InlineData passes the mode as a string, which is parsed into the enum here.
        this.StartDevice((EmulatorMode)Enum.Parse(typeof(EmulatorMode), mode), this.deviceImage);
        this.emulator.ConnectEmulator(false);
        using (frmOstrichInfo info = new frmOstrichInfo())
        {
            info.Initialize(ref this.store, ref this.emulator);
            info.Show();
            // Carriage returns are removed so the check holds whichever line ending the label
            // uses.
            Assert.Contains("Serial: " + serial + "\nVendor id: 1", info.Controls["lblInfo"].Text.Replace("\r", ""));
            ((Button)info.Controls["btnReset"]).PerformClick();
            // With this device the reset fails, and the label reports that failure.
            Assert.EndsWith(", reset failed", info.Controls["lblInfo"].Text);
        }
    }

    [Fact]
    public void Get_rom_loads_the_device_image()
    {
        this.StartDevice(EmulatorMode.CobraRTP, this.deviceImage);
        // Get_rom is called without connecting first; it connects by itself, as the GetConnected
        // check in the next test also shows.
        this.emulator.Get_rom();
        this.Wait();
        Assert.Equal(this.deviceImage, this.store.GetImage());
    }

    [Fact]
    public void A_download_that_reads_nothing_leaves_no_tune()
    {
        // Ostrich_1_2 has no download command: the worker ends without reading the image.
        this.StartDevice(EmulatorMode.Ostrich_1_2, this.deviceImage);
        // The first box the job shows is the Key On Engine Off prompt, which the closer answers
        // with OK.
        Assert.StartsWith("Is Key On Engine Off", this.Boxes(() => this.emulator.Get_rom()));
        Assert.True(this.emulator.GetConnected());
        Assert.False(this.store.IsRomLoaded());
    }

    [Fact]
    public void Get_rom_cancelled_at_the_save_question_keeps_the_edits()
    {
        this.StartDevice(EmulatorMode.CobraRTP, this.deviceImage);
        this.store.BeginUndoStep("edit");
        // Inverting all the bits guarantees that the byte differs from the tune, so the store
        // holds an unsaved edit.
        this.store.WriteByte(0x5000, (byte)~this.tune[0x5000]);
        this.store.EndUndoStep();
        byte[] edited = this.store.GetImage();
        // The next box, the save question, is answered with Cancel from another thread; the job
        // must then leave the edited image in place.
        MainWindow.CloseNextMessageBox(DialogResult.Cancel);
        this.emulator.Get_rom();
        this.Wait();
        Assert.Equal(edited, this.store.GetImage());
    }

    [Fact]
    public void Put_rom_writes_the_tune()
    {
        this.StartDevice(EmulatorMode.CobraRTP, this.deviceImage);
        this.emulator.ConnectEmulator(false);
        // The read-back must equal the tune, which differs from the device's starting image, so a
        // match proves the upload wrote.
        this.emulator.UploadData();
        this.Wait();
        Assert.Equal(this.tune, this.ReadDevice());
    }

    [Fact]
    public void Put_rom_right_after_connect_sets_up_a_demon()
    {
        this.StartDevice(EmulatorMode.Demon, this.deviceImage);
        this.emulator.ConnectEmulator(false);
        this.emulator.UploadData();
        this.Wait();
        Assert.Equal(this.tune, this.ReadDevice());
    }

    [Fact]
    public void Verify_compares_device_and_tune()
    {
        // The device starts with the tune itself, so the first verify must succeed.
        this.StartDevice(EmulatorMode.CobraRTP, this.tune);
        this.emulator.ConnectEmulator(false);
        Assert.Equal("Rom verified", this.Boxes(() => this.emulator.DownloadAndVerify()));
        // A write outside an undo step still changes the tune, so the second verify must fail.
        this.store.WriteByte(0x5000, (byte)~this.tune[0x5000]);
        Assert.Equal("Rom did not verify!", this.Boxes(() => this.emulator.DownloadAndVerify()));
    }

    [Fact]
    public void Verify_during_an_upload_waits_for_it()
    {
        this.StartDevice(EmulatorMode.CobraRTP, this.deviceImage);
        this.emulator.ConnectEmulator(false);
        this.emulator.UploadData();
        // Only the upload's completion on this thread ends busy; past 30 s the verify is let go.
        bool stuck = false;
        // A pool timer clears busy after 30 s so that the test cannot hang, and it is disposed at
        // the end of the using block so it cannot fire later; stuck stays false only if the
        // upload's own completion ended busy.
        using (new System.Threading.Timer(delegate { stuck = true; this.emulator.SetBusy(false); }, null, 30000, Timeout.Infinite))
        {
            Assert.Equal("Rom verified", this.Boxes(() => this.emulator.DownloadAndVerify()));
        }
        Assert.False(stuck);
    }

    [Fact]
    public void Upload_calibration_writes_the_calibration_region()
    {
        this.StartDevice(EmulatorMode.CobraRTP, this.deviceImage);
        this.emulator.ConnectEmulator(false);
        this.emulator.UploadCalibration();
        this.Wait();
        // Expected read-back: device bytes below CalibrationStart, tune bytes from there on. With
        // a start of 0x4000, for example, bytes 0–0x3FFF keep the device image and 0x4000–0x7FFF
        // become the tune.
        long start = this.store.Definition.CalibrationStart;
        Assert.Equal(this.deviceImage.Take((int)start).Concat(this.tune.Skip((int)start)), this.ReadDevice());
    }

    [Fact]
    public void Realtime_sends_an_edited_byte()
    {
        // The device starts with the tune, so only the edited byte can differ.
        this.StartDevice(EmulatorMode.CobraRTP, this.tune);
        // bool_32 is turned on before the connect for this realtime run.
        this.config.bool_32 = true;
        this.emulator.ConnectEmulator(false);
        this.store.BeginUndoStep("edit");
        this.store.WriteByte(0x5000, 0xA5);
        this.store.EndUndoStep();
        // The edit waits in the realtime queue until the controller's timer hands it to a worker.
        System.Collections.ICollection queue = (System.Collections.ICollection)typeof(EmulatorController).GetField("realtimeQueue", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(this.emulator);
        // Waits until the queue is empty and the controller is idle, so the byte has been handed
        // on and sent.
        this.Wait(() => queue.Count > 0);
        // The expected image is the tune with the same edit applied.
        this.tune[0x5000] = 0xA5;
        Assert.Equal(this.tune, this.ReadDevice());
    }
}
