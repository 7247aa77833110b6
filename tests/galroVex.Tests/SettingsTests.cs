/*
 * Drives the settings dialog frmSettings against a real AppConfig, EcuDataStore,
 * ConnectionSettings and EmulatorController built in the constructor, and reaches its private
 * controls by reflection on their field names. Each instance gets its own pair of link paths and a
 * copy of the settings file bytes taken before any test runs. Dispose writes that copy back, or
 * deletes the file if there was none, so saved settings do not carry from one test to the next. A
 * WinForms timer closes modal message boxes and records their text in boxes, and lets the answer
 * callback drive or close other modal windows. Some tests run the whole program through
 * Program.Main or MainWindow and drive the dialog from inside its modal loop.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using galroVex.Data;
using Xunit;

/// <summary>
/// The settings dialog (C1) through frmSettings: the tabs load from and store to AppConfig, Save
/// persists, the port tests and debug windows reach the stand-ins stubs/ecu_standin.py and
/// stubs/emulator_device.py (Mono opens their ptys only with stubs/libptyshim.so in LD_PRELOAD).
/// </summary>
[Collection("Settings")]
public class SettingsTests : IDisposable
{
    /// <summary>
    /// Shared by all instances; Interlocked gives each link path a distinct number even when
    /// instances are built concurrently.
    /// </summary>
    static int links;
    /// <summary>
    /// The process id plus the counter makes each path unique per instance and per run, and Dispose
    /// removes both with rm -f.
    /// </summary>
    readonly string ecuLink = "/dev/ttyUSB_SETE" + Process.GetCurrentProcess().Id + "_" + Interlocked.Increment(ref links);
    readonly string emuLink = "/dev/ttyUSB_SETM" + Process.GetCurrentProcess().Id + "_" + Interlocked.Increment(ref links);
    /// <summary>
    /// Read in a field initializer, before the test body can write the file; null means no file
    /// existed, and Dispose then deletes it.
    /// </summary>
    readonly byte[] savedSettings = File.Exists(AppConfig.SettingsFile) ? File.ReadAllBytes(AppConfig.SettingsFile) : null;
    /// <summary>
    /// Not readonly because the store, emulator and connection constructors take it by ref.
    /// </summary>
    AppConfig config = new AppConfig();
    EcuDataStore store;
    ConnectionSettings connection = new ConnectionSettings();
    EmulatorController emulator;
    List<Process> devices = new List<Process>();
    frmSettings dialog;
    // Closes each message box (its text kept in boxes) and each other modal window answer accepts;
    // it ticks while a modal loop pumps messages.
    System.Windows.Forms.Timer closer = new System.Windows.Forms.Timer { Interval = 100 };
    List<string> boxes = new List<string>();
    /// <summary>
    /// The default declines every window that is not a message box, so such windows stay open until
    /// a test installs its own callback.
    /// </summary>
    Func<Form, bool> answer = window => false;

    /// <summary>
    /// Points both port settings at this instance's links and picks the emulator mode the emulator
    /// tests expect, then builds store, emulator and connection in that order, each taking the ones
    /// before it; the main form is passed as null.
    /// </summary>
    public SettingsTests()
    {
        LicenseManager licence = new LicenseManager();
        SharedState shared = new SharedState();
        FrmMain mainForm = null;
        this.config.string_1 = this.ecuLink;
        this.config.string_2 = this.emuLink;
        this.config.emulatorMode_0 = EmulatorMode.CobraRTP;
        this.store = new EcuDataStore(ref this.config, ref licence);
        this.emulator = new EmulatorController(ref this.store, ref this.config, ref this.connection, ref mainForm, ref shared);
        this.connection.Initialize(ref this.store, ref this.config, ref this.emulator, ref shared, ref mainForm);
        this.closer.Tick += delegate
        {
            // ToArray takes a snapshot because Close removes a form from OpenForms while the loop
            // would still be enumerating it.
            foreach (Form window in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToArray())
            {
                // Message boxes are recognised by their runtime type name and their text is read
                // by reflection from the private msgbox_text field; other modal forms are handed
                // to answer.
                if (window.GetType().Name == "MessageBoxForm")
                {
                    this.boxes.Add((string)window.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(window));
                    window.Close();
                }
                else if (this.answer(window))
                {
                    window.Close();
                }
            }
        };
        // The timer runs for every test but ticks only while some message loop pumps, such as a
        // modal ShowDialog or the program's own loop.
        this.closer.Start();
    }

    /// <summary>
    /// Closes the port before ending the script processes that serve it, and only after that
    /// removes the link files and restores the settings file.
    /// </summary>
    public void Dispose()
    {
        this.closer.Dispose();
        if (this.dialog != null)
        {
            this.dialog.Dispose();
        }
        this.connection.Disconnect();
        this.devices.ForEach(MainWindow.End);
        Process.Start("rm", "-f " + this.ecuLink + " " + this.emuLink).WaitForExit();
        if (this.savedSettings != null)
        {
            File.WriteAllBytes(AppConfig.SettingsFile, this.savedSettings);
        }
        else
        {
            File.Delete(AppConfig.SettingsFile);
        }
    }

    /// <summary>
    /// Walks up from the test binary's folder until one holds stubs/script, so the tests find the
    /// scripts from any build output depth.
    /// </summary>
    void StartDevice(string script, string args)
    {
        string root = AppDomain.CurrentDomain.BaseDirectory;
        while (!File.Exists(Path.Combine(root, Path.Combine("stubs", script))))
        {
            root = Path.GetDirectoryName(root.TrimEnd('/'));
        }
        // exec makes the started process python itself, and stderr is discarded; stdout is
        // redirected so the next line can wait on it.
        Process device = Process.Start(new ProcessStartInfo("sh", "-c \"exec python3 " + Path.Combine(root, Path.Combine("stubs", script)) + " " + args + " 2>/dev/null\"") { UseShellExecute = false, RedirectStandardOutput = true });
        // Blocks until the script writes its first line, so the test does not go on before the
        // script has started.
        device.StandardOutput.ReadLine();
        this.devices.Add(device);
    }

    // The dialog as the toolbar button opens it; its port lists hold the ports present now.
    void Open()
    {
        this.dialog = new frmSettings();
        this.dialog.Initialize(ref this.store, ref this.config, ref this.connection, ref this.emulator);
        this.dialog.Show();
        // DoEvents lets the shown form handle its pending messages before the test reads its
        // controls.
        Application.DoEvents();
    }

    /// <summary>
    /// Looks up a public or non-public field of frmSettings by name on the current dialog; a wrong
    /// name yields a null FieldInfo and so a NullReferenceException, and a wrong T an
    /// InvalidCastException.
    /// </summary>
    T Get<T>(string field)
    {
        return (T)typeof(frmSettings).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(this.dialog);
    }

    void Select(string tab)
    {
        // The tests switch tabs to make the dialog show a tab's values or store the tab being
        // left, as the asserts after each Select show.
        Get<TabControl>("tabControl1").SelectedTab = Get<TabPage>(tab);
    }

    [Fact]
    public void Every_tab_loads_from_the_settings()
    {
        // Both scripts are started before Open so that their links exist when the dialog fills its
        // port lists.
        StartDevice("ecu_standin.py", this.ecuLink);
        StartDevice("emulator_device.py", this.emuLink);
        this.config.bool_7 = true;
        this.config.int_6 = 990;
        this.config.int_21 = 4;
        this.config.int_13 = 6;
        this.config.double_3 = 6.4;
        this.config.float_7 = 11;
        this.config.int_5 = 300;
        this.config.int_29 = 6500;
        this.config.int_45 = 7000;
        this.config.sensors_0 = Sensors.rpm;
        this.config.int_22 = 2;
        this.config.int_23 = 3;
        this.config.int_24 = 1;
        // Every value is set before Open, because the dialog reads them when it is initialized or
        // when a tab is shown.
        Open();
        Assert.Equal("1", Get<TextBox>("txtbAdjIgnTable").Text);
        Assert.True(Get<CheckBox>("chkPlayLogOnOpen").Checked);
        var expected = new[]
        {
            Tuple.Create("tabUnits", "txtbSeaLevel", "990"), Tuple.Create("tabEmulator", "txtbEmuRetries", "4"),
            Tuple.Create("tabDatalogging", "txtbDtRetries", "6"), Tuple.Create("tabWideband", "txtbGas", "6.40"),
            Tuple.Create("tabDatalogDisplay", "txtbFontSizePrim", "11"), Tuple.Create("tabGraphGrid", "txtbTimePlotLength", "300"),
            Tuple.Create("tabLivePlots", "txtbTimePlotLength", "300"), Tuple.Create("tabOverlayAfr", "txtbRpmMax", "6500"),
            Tuple.Create("tabOverlay", "txtbOvrlRpmMax", "7000"), Tuple.Create("tabAnalog1", "txtbAnalog1Dec", "2"),
            Tuple.Create("tabAnalog2", "txtbAnalog2Dec", "3"), Tuple.Create("tabAnalog3", "txtbAnalog3Dec", "1"),
        };
        // Each tab is entered before its box is read; tabGraphGrid and tabLivePlots both check the
        // one txtbTimePlotLength field, which must read 300 after either tab.
        foreach (var tab in expected)
        {
            Select(tab.Item1);
            Assert.Equal(tab.Item3, Get<TextBox>(tab.Item2).Text);
        }
        Assert.Equal(Sensors.rpm, Get<ctrlOvrlSensor>("ctrlOvrl1_Sensor").GetSensor());
        // Compared only by count, with SerialPort.GetPortNames taken at the moment of the check.
        Assert.Equal(System.IO.Ports.SerialPort.GetPortNames().Length, Get<ComboBox>("cmbWidebandSerialPort").Items.Count);
        Select("tabSpecialSensor");
        Assert.Equal(0, Get<ctrlSpecialSensor>("ctrlSpecialSensor1").GetSensorIndex());
        Assert.Empty(this.boxes);
        // Leaving the General tab unvisited since the load keeps what it showed.
        Assert.True(this.config.bool_7);
    }

    [Fact]
    public void Save_stores_the_tabs_and_persists_them()
    {
        bool told = false;
        // told records that SettingsChanged fired; a fresh AppConfig then loads the file, which
        // shows the values reached disk and not just memory.
        this.config.SettingsChanged += () => told = true;
        Open();
        // 2.5 in the General tab is expected back as float_0, and the 12 entered after switching
        // tabs as float_7.
        Get<TextBox>("txtbAdjIgnTable").Text = "2.5";
        Select("tabDatalogDisplay");
        Get<TextBox>("txtbFontSizePrim").Text = "12";
        Get<Button>("btnSave").PerformClick();
        Assert.True(told);
        AppConfig restarted = new AppConfig();
        Assert.True(restarted.Load());
        Assert.Equal(2.5f, restarted.float_0);
        Assert.Equal(12f, restarted.float_7);
        Assert.Empty(this.boxes);
    }

    [Fact]
    public void Cancel_closes_and_keeps_left_tabs_in_memory_only()
    {
        bool told = false;
        this.config.SettingsChanged += () => told = true;
        // The file is removed first, so its absence afterwards shows that Cancel wrote nothing.
        File.Delete(AppConfig.SettingsFile);
        Open();
        Get<TextBox>("txtbAdjIgnTable").Text = "3";
        Select("tabUnits");
        Get<TextBox>("txtbSeaLevel").Text = "1000";
        Get<Button>("btnCancel").PerformClick();
        Assert.True(this.dialog.IsDisposed);
        Assert.True(told);
        // float_0 takes the General tab's 3, but int_6 keeps 1013 because the Units tab was never
        // left before Cancel, so its 1000 is dropped.
        Assert.Equal(3f, this.config.float_0);
        Assert.Equal(1013, this.config.int_6);
        Assert.False(File.Exists(AppConfig.SettingsFile));
    }

    [Fact]
    public void An_invalid_number_shows_the_error_mark()
    {
        Open();
        Select("tabWideband");
        TextBox gas = Get<TextBox>("txtbGas");
        gas.Text = "1x";
        CancelEventArgs e = new CancelEventArgs();
        // OnValidating is protected, so it is invoked by reflection to run the box's Validating
        // handlers without moving focus; "1x" must set Cancel and leave a non-empty ErrorProvider
        // message.
        typeof(Control).GetMethod("OnValidating", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(gas, new object[] { e });
        Assert.True(e.Cancel);
        Assert.NotEqual("", Get<ErrorProvider>("inputErrors").GetError(gas));
    }

    [Fact]
    public void A_bad_sample_rate_is_not_stored()
    {
        this.config.int_25 = 20;
        Open();
        Select("tabDatalogging");
        TextBox rate = Get<TextBox>("txtbSampleRate");
        foreach (string text in new[] { "abc", "500" })
        {
            rate.Text = text;
            // The Leave handlers are run through the protected OnLeave; a non-number and 500 must
            // both put back the stored 20.
            typeof(Control).GetMethod("OnLeave", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(rate, new object[] { EventArgs.Empty });
            Assert.Equal("20", rate.Text);
        }
        // Leaving the tab afterwards must not store either rejected value.
        Select("tabGeneral");
        Assert.Equal(20, this.config.int_25);
    }

    [Fact]
    public void Clearing_the_ratio_makes_the_fuel_custom_and_keeps_the_stored_ratio()
    {
        this.config.int_9 = 1;
        this.config.double_3 = 14.7;
        Open();
        Select("tabWideband");
        TextBox ratio = Get<TextBox>("txtbGas");
        // Setting Text fires TextChanged directly, so the combo and the config react without a tab
        // switch.
        ratio.Text = "";
        Assert.Equal(0, Get<ComboBox>("cmbGasType").SelectedIndex);
        Assert.Equal(14.7, this.config.double_3);
        Assert.Equal("", ratio.Text);
        // A later edit of a listed fuel's ratio makes it custom again.
        Get<ComboBox>("cmbGasType").SelectedIndex = 2;
        ratio.Text = "13";
        Assert.Equal(0, Get<ComboBox>("cmbGasType").SelectedIndex);
        Assert.Equal(13, this.config.double_3);
    }

    [Fact]
    public void The_wideband_offset_moves_the_afr_in_the_units_of_its_tab()
    {
        // The record is built from a fixed sample; Value(10, store) is read with the Units tab
        // shown both before and after the offset, so both readings use the same units and must
        // differ by exactly 0.5 to six places.
        ConfigRecord record = new ConfigRecord(new byte[] { 0, 0, 0, 0, 0, 46, 0, 0, 0, 0, 0 }, 0, 0);
        Open();
        Select("tabWideband");
        Get<ComboBox>("lstQuickLambda").SelectedIndex = 2;
        Select("tabUnits");
        double afr = record.Value(10, this.store);
        Select("tabWideband");
        Get<TextBox>("txtbWbOffset").Text = "0.5";
        Select("tabUnits");
        Assert.Equal(afr + 0.5, record.Value(10, this.store), 6);
    }

    // Clicks a control of the dialog with the pointer, so the click comes through the message loop.
    void RealClick(Control control, Rectangle area)
    {
        // The centre of the area, in screen coordinates, is where xdotool moves the pointer and
        // clicks; this needs an X display, and WaitForExit waits only for the tool, not for the
        // click to be handled.
        Rectangle screen = control.RectangleToScreen(area);
        Process.Start("xdotool", "mousemove " + (screen.X + screen.Width / 2) + " " + (screen.Y + screen.Height / 2) + " click 1").WaitForExit();
    }

    [Fact]
    public void A_tab_with_a_bad_number_is_shown_again_and_the_dialog_stays_open()
    {
        // Program.Main runs the program, whose Settings button opens the dialog. "abc" in the General
        // tab's ignition box fails on a click on another tab, which brings General back, then on
        // Save; each shows the tab's one message and the dialog stays usable.
        FrmMain[] before = Application.OpenForms.OfType<FrmMain>().ToArray();
        // A deadline for the whole run, which the late tick below checks.
        DateTime end = DateTime.Now.AddSeconds(60);
        // The first idle moment with no modal window comes once the start-up (frmLoading) is done.
        EventHandler start = null;
        start = delegate
        {
            // Forms that were open before the test are excluded, so a main window left over from
            // another test is not picked.
            FrmMain main = Application.OpenForms.OfType<FrmMain>().FirstOrDefault(f => f.Visible && !before.Contains(f));
            if (main != null && !Application.OpenForms.Cast<Form>().Any(f => f.Modal))
            {
                // Unhooked at once so the dialog opens only once; BeginInvoke runs the toolbar
                // handler after the idle event returns, and the main window is closed when the
                // handler returns, whether or not it threw.
                Application.Idle -= start;
                main.BeginInvoke((MethodInvoker)delegate
                {
                    try
                    {
                        typeof(FrmMain).GetMethod("toolStripButton1_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(main, new object[] { null, EventArgs.Empty });
                    }
                    finally
                    {
                        main.Close();
                    }
                });
            }
        };
        Application.Idle += start;
        // Without a handler Mono drops the windows and its loop never ends; a late tick ends it.
        this.closer.Tick += delegate
        {
            if (DateTime.Now > end)
            {
                throw new TimeoutException("The program did not go on after the error");
            }
        };
        // step counts the callback's actions, seen holds the box count from the last tick, and
        // shown keeps the tab selected after the first click.
        int step = 0;
        int seen = 0;
        string shown = null;
        this.answer = window =>
        {
            if (!(window is frmSettings))
            {
                return false;
            }
            // Each step waits for the box of the one before, and a tick more for it to go.
            if (this.boxes.Count < step || this.boxes.Count != seen)
            {
                seen = this.boxes.Count;
                return false;
            }
            // Kept in the field so that Get reads this modal instance.
            this.dialog = (frmSettings)window;
            step++;
            // Step 1 puts "abc" in the ignition box and clicks the second tab header with the
            // pointer, which must fail and bring up the first box.
            if (step == 1)
            {
                Get<TextBox>("txtbAdjIgnTable").Text = "abc";
                RealClick(Get<TabControl>("tabControl1"), Get<TabControl>("tabControl1").GetTabRect(1));
            }
            else if (step == 2)
            {
                shown = Get<TabControl>("tabControl1").SelectedTab.Name;
                RealClick(Get<Button>("btnSave"), Get<Button>("btnSave").ClientRectangle);
            }
            else
            {
                Get<TextBox>("txtbAdjIgnTable").Text = "2";
                Get<Button>("btnSave").PerformClick();
            }
            return false;
        };
        // Main is static and non-public, so it is invoked by reflection; the call blocks for the
        // whole run, and the asserts below check what the callback did.
        typeof(Program).GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
        // Cleared so that Dispose does not touch the dialog the program owned.
        this.dialog = null;
        Assert.Equal(3, step);
        Assert.Equal("tabGeneral", shown);
        // Two identical boxes show that the tab click and the failed Save each gave the same
        // General tab message; the reloaded file must hold the 2 saved at step 3.
        Assert.Equal(2, this.boxes.Count);
        Assert.StartsWith("General tab error: ", this.boxes[0]);
        Assert.Equal(this.boxes[0], this.boxes[1]);
        AppConfig restarted = new AppConfig();
        Assert.True(restarted.Load());
        Assert.Equal(2f, restarted.float_0);
    }

    [Fact]
    public void Dt_test_finds_the_ecu_standin()
    {
        StartDevice("ecu_standin.py", this.ecuLink);
        Open();
        Select("tabDatalogging");
        // The test button reports in a message box that the closer captures, and the connection's
        // port must be closed again afterwards.
        Get<Button>("btnDtTest").PerformClick();
        Assert.Equal(new[] { "Found ECU on " + this.ecuLink }, this.boxes);
        Assert.False(this.connection.IsPortOpen());
    }

    [Fact]
    public void Emu_test_finds_the_emulator_standin()
    {
        // --mode makes the script answer as the emulator mode set in the constructor.
        StartDevice("emulator_device.py", this.emuLink + " --mode CobraRTP");
        Open();
        Select("tabEmulator");
        Get<Button>("btnEmuTest").PerformClick();
        Assert.Equal(new[] { "Found CobraRTP on: " + this.emuLink }, this.boxes);
        Assert.False(this.emulator.GetConnected());
    }

    // Opens a debug window with its button and returns the traffic it showed up to the last line.
    string DebugTraffic(string tab, string button, string last)
    {
        Open();
        Select(tab);
        string traffic = null;
        DateTime end = DateTime.Now.AddSeconds(10);
        // Runs on each tick while the debug window is modal: it copies textBox1 and closes the
        // window once the last line appears or 10 seconds pass. PerformClick returns after the
        // window closes, so traffic holds its final text, or null if the callback never ran.
        this.answer = window =>
        {
            traffic = ((frmDatalogDebug)window).textBox1.Text;
            return traffic.Contains(last) || DateTime.Now > end;
        };
        Get<Button>(button).PerformClick();
        return traffic;
    }

    [Fact]
    public void Datalog_debug_window_shows_the_ecu_traffic()
    {
        StartDevice("ecu_standin.py", this.ecuLink);
        string traffic = DebugTraffic("tabDatalogging", "btnDtDebug", "DT: closing port");
        Assert.Contains("DT: opening port " + this.ecuLink, traffic);
        Assert.Contains("DT: D ", traffic);
        Assert.Contains("DT: ECU answers on " + this.ecuLink, traffic);
    }

    [Fact]
    public void Emulator_debug_window_shows_the_emulator_traffic()
    {
        StartDevice("emulator_device.py", this.emuLink + " --mode CobraRTP");
        string traffic = DebugTraffic("tabEmulator", "btnTestEmu", "passed");
        Assert.Contains("Emu: CobraRTP passed", traffic);
        Assert.False(this.emulator.GetConnected());
    }

    [Fact]
    public void Save_from_the_toolbar_dialog_shows_the_wideband_in_the_status_bar()
    {
        // MainWindow.Start brings up the program's main window; the callback acts only on the
        // first modal dialog it sees, setting the wideband choices and saving from inside the
        // dialog's modal loop.
        MainWindow.Start();
        this.answer = window =>
        {
            if (this.dialog == null)
            {
                this.dialog = (frmSettings)window;
                Select("tabWideband");
                Get<ComboBox>("lstQuickLambda").SelectedIndex = 2;
                Get<RadioButton>("rbWbO2").Checked = true;
                Get<Button>("btnSave").PerformClick();
            }
            return false;
        };
        MainWindow.Click("toolStripButton1_Click");
        this.dialog = null;
        Assert.Empty(this.boxes);
        // Read after the dialog has closed, so it shows what the save passed on to the main
        // window's status bar.
        Assert.Equal("WB: AEM on D14", MainWindow.Get<ToolStripStatusLabel>("statusWB").Text);
    }
}
