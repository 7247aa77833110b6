/*
 * Integration tests for datalogging through ConnectionSettings. Each instance wires an
 * EcuDataStore, an EmulatorController and the connection together, and appends every sample, state
 * change and duration text the connection raises to lists that the assertions read in order. Live
 * tests launch a Python device script on a pty path unique to the instance and pump the message
 * loop, because the connection's timers run on it, until a condition holds. Log tests use a
 * ten-sample file built by hand. Dispose closes the emulator and connection, ends the script,
 * removes the link and deletes the temp directory.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using galroVex.Data;
using Xunit;

/// <summary>
/// The datalogging jobs (D1-D3) through ConnectionSettings and the datalog windows, live against the ECU
/// stand-in stubs/ecu_standin.py (Mono opens its pty only with stubs/libptyshim.so in LD_PRELOAD), and
/// from log files.
/// </summary>
[Collection("Datalog")]
public class DatalogTests : IDisposable
{
    static int links;
    /// <summary>
    /// The process id plus a static counter give every instance its own link path, so a link left
    /// behind by one test is never reused by the next.
    /// </summary>
    readonly string link = "/dev/ttyUSB_ECUT" + Process.GetCurrentProcess().Id + "_" + Interlocked.Increment(ref links);
    readonly string dir = Path.Combine(Path.GetTempPath(), "dlt" + Guid.NewGuid().ToString("N"));
    AppConfig config = new AppConfig();
    SharedState shared = new SharedState();
    EcuDataStore store;
    ConnectionSettings connection = new ConnectionSettings();
    EmulatorController emulator;
    FrmMain mainForm = new FrmMain();
    List<ConfigRecord> records = new List<ConfigRecord>();
    List<DataloggingState> states = new List<DataloggingState>();
    List<string> durations = new List<string>();
    Process device;

    public DatalogTests()
    {
        LicenseManager licence = new LicenseManager();
        // string_1 carries the link path the connection opens. int_13 is also the lower bound on
        // recorded errors in the timeout test.
        this.config.string_1 = this.link;
        this.config.int_12 = 500;
        this.config.int_13 = 3;
        this.config.int_25 = 20;
        this.store = new EcuDataStore(ref this.config, ref licence);
        // The emulator is built with the connection object first, because connection.Initialize
        // takes the emulator; the two then refer to each other.
        this.emulator = new EmulatorController(ref this.store, ref this.config, ref this.connection, ref this.mainForm, ref this.shared);
        this.connection.Initialize(ref this.store, ref this.config, ref this.emulator, ref this.shared, ref this.mainForm);
        this.connection.SampleReceived += this.records.Add;
        this.connection.StateChanged += (state, canRecord) => this.states.Add(state);
        this.connection.DurationChanged += (duration, text) => this.durations.Add(duration + " " + text);
        Directory.CreateDirectory(this.dir);
        // Settings.Default is shared across tests, so the peak flag is reset here; the peaks test
        // expects its first TogglePeaks to show peaks.
        galroVex.Properties.Settings.Default.dtPeakShown = false;
    }

    public void Dispose()
    {
        // The emulator's connection and the datalog connection are closed before the script is
        // ended and its link is removed.
        this.emulator.DisposeConnection();
        this.connection.Disconnect();
        if (this.device != null)
        {
            MainWindow.End(this.device);
        }
        // File.Delete skips a symlink whose pty is gone.
        Process.Start("rm", "-f " + this.link).WaitForExit();
        this.mainForm.Dispose();
        Directory.Delete(this.dir, true);
    }

    void StartDevice(string script = "ecu_standin.py", string extra = "")
    {
        string root = AppDomain.CurrentDomain.BaseDirectory;
        while (!File.Exists(Path.Combine(root, Path.Combine("stubs", script))))
        {
            root = Path.GetDirectoryName(root.TrimEnd('/'));
        }
        string args = Path.Combine(root, Path.Combine("stubs", script)) + " " + this.link + extra;
        // exec replaces the shell with python3, so device.Kill in the timeout test stops the
        // script itself; stderr is discarded.
        this.device = Process.Start(new ProcessStartInfo("sh", "-c \"exec python3 " + args + " 2>/dev/null\"") { UseShellExecute = false, RedirectStandardOutput = true });
        // The first output line signals that the link exists and the device is answering.
        this.device.StandardOutput.ReadLine();
    }

    // Pumps messages (the poll and playback timers run on them) until the condition holds.
    void Pump(Func<bool> done)
    {
        DateTime end = DateTime.Now.AddSeconds(10);
        while (!done() && DateTime.Now < end)
        {
            Application.DoEvents();
            Thread.Sleep(5);
        }
        // Asserting again after the loop turns a 10-second timeout into a test failure rather than
        // silently continuing.
        Assert.True(done());
    }

    // A log file of ten samples 100 ms apart; rpm byte i*10, load byte 100+i, cam and map set i%4.
    string WriteLog()
    {
        string path = Path.Combine(this.dir, "hand.dlg");
        using (BinaryWriter writer = new BinaryWriter(File.Create(path)))
        {
            for (int i = 0; i < 10; i++)
            {
                // Each sample is an 8-byte time plus 11 data bytes, 19 bytes in all, which is why
                // the tests divide file lengths by 19.
                writer.Write((long)(i * 100));
                writer.Write(new byte[] { (byte)(i * 10), 60, 60, 50, (byte)(100 + i), 40, 20, 40, 138, 5, (byte)(i % 4) });
            }
        }
        return path;
    }

    static T Find<T>(Control parent) where T : Control
    {
        foreach (Control control in parent.Controls)
        {
            // Depth-first search that returns the first match in Controls order, including
            // controls nested in containers.
            T found = control as T ?? Find<T>(control);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    [Fact]
    public void Connect_shows_live_samples_in_the_display_and_grid()
    {
        this.StartDevice();
        FrmDataDisplay display = new FrmDataDisplay();
        display.Initialize(ref this.store, ref this.config, ref this.connection, ref this.mainForm);
        frmDataGrid grid = new frmDataGrid();
        grid.Initialize(ref this.store, ref this.config, ref this.connection, this.mainForm);
        this.connection.ToggleConnection();
        this.Pump(() => this.records.Count >= 2);
        // Connecting raises exactly two states, Link then Connected, before the samples arrive.
        Assert.Equal(new[] { DataloggingState.Link, DataloggingState.Connected }, this.states.ToArray());
        // The stand-in starts at full load: about 7000 rpm, past the 24th load column.
        Assert.InRange(this.records[0].Rpm * 50, 6500, 7000);
        Assert.Equal(1, this.records[0].CamAndMapSet & 1);
        Assert.True(this.records[0].LoadColumn > 23);
        // The label shows the name, a newline, then the sensor 0 text of the newest sample, so the
        // display follows the live stream.
        Assert.StartsWith("RPM" + Environment.NewLine + this.records[this.records.Count - 1].Text(0, this.store), Find<Label>(display).Text);
        Assert.EndsWith(" rpm", (string)Find<DataGridView>(grid).Rows[0].Cells[1].Value);
        this.connection.ToggleConnection();
        Assert.Equal(DataloggingState.Disconnected, this.states.Last());
        Assert.False(this.connection.IsPortOpen());
    }

    [Fact]
    public void Trouble_codes_are_shown_and_cleared()
    {
        this.StartDevice();
        frmErrorCodes codes = new frmErrorCodes();
        codes.Initialize(ref this.store, ref this.connection, this.mainForm);
        this.connection.ToggleConnection();
        // It waits for both the trouble codes and at least one sample before reading the list.
        this.Pump(() => this.connection.HasTroubleCodes() && this.records.Count > 0);
        Assert.Equal("Code 3", Find<ListBox>(codes).Items[0]);
        this.connection.ClearTroubleCodes();
        Assert.False(this.connection.HasTroubleCodes());
    }

    [Fact]
    public void A_silent_ECU_times_out_and_the_comm_errors_window_lists_it()
    {
        this.StartDevice();
        this.connection.ToggleConnection();
        this.Pump(() => this.states.Contains(DataloggingState.Connected));
        // Killing the script stops all replies, and the connection must then reach Timeout on its
        // own.
        this.device.Kill();
        this.device.WaitForExit();
        this.Pump(() => this.states.Contains(DataloggingState.Timeout));
        // At least int_13 errors (3 here) are logged before the timeout.
        Assert.True(this.shared.Messages.Count >= this.config.int_13);
        frmCommErrors errors = new frmCommErrors();
        errors.Initialize(ref this.shared, this.mainForm);
        Assert.Contains("Datalogging - ", (string)Find<ListBox>(errors).Items[0]);
    }

    [Fact]
    public void The_shared_link_carries_the_emulator_traffic()
    {
        byte[] image = new byte[32768];
        new Random(3).NextBytes(image);
        string file = Path.Combine(this.dir, "image.bin");
        File.WriteAllBytes(file, image);
        // The script runs as an emulator in Demon mode on the same link the connection uses.
        this.StartDevice("emulator_device.py", " " + file + " --mode Demon");
        this.config.bool_31 = true;
        this.config.emulatorMode_0 = EmulatorMode.Demon;
        this.config.int_20 = 500;
        this.config.int_21 = 3;
        this.emulator.Get_rom();
        this.Pump(() => !this.emulator.GetBusy());
        // Getting the image through the emulator while the connection's port stays open shows the
        // traffic went over the shared link.
        Assert.Equal(image, this.store.GetImage());
        Assert.True(this.connection.IsPortOpen());
    }

    [Fact]
    public void A_recording_is_saved_and_opens_as_a_log()
    {
        this.StartDevice();
        this.connection.ToggleConnection();
        this.Pump(() => this.states.Contains(DataloggingState.Connected));
        // Nothing can be saved until a recording has been made.
        Assert.False(this.connection.CanSaveLog());
        this.connection.ToggleRecording();
        int start = this.records.Count;
        this.Pump(() => this.records.Count >= start + 5);
        this.connection.ToggleRecording();
        Assert.Equal(DataloggingState.Connected, this.states.Last());
        Assert.True(this.connection.CanSaveLog());
        string path = Path.Combine(this.dir, "rec.dlg");
        this.connection.SaveLog(path);
        // At 19 bytes per sample, 5 to 7 samples allows for ones that arrive between counting and
        // the toggles.
        long count = new FileInfo(path).Length / 19;
        Assert.InRange(count, 5, 7);
        this.connection.OpenLog(path);
        Assert.True(this.connection.IsLogOpen());
        Assert.Equal("rec.dlg", this.connection.GetLogFileName());
        // The duration text pairs the last index (count - 1) with the last sample's time, which
        // starts 00:00:00.
        Assert.StartsWith((count - 1) + " 00:00:00.", this.durations.Last());
        // Opening a log emits sample 0 and leaves playback in the Stop state.
        Assert.Equal(0, this.records.Last().SampleIndex);
        Assert.Equal(DataloggingState.Stop, this.states.Last());
    }

    [Fact]
    public void Auto_save_set_in_its_dialog_saves_the_recording_when_it_stops()
    {
        this.StartDevice();
        frmDatalogAutoSave dialog = new frmDatalogAutoSave();
        dialog.Initialize(ref this.store, ref this.connection);
        dialog.Show();
        Find<CheckBox>(dialog).Checked = true;
        // The dialog's only TextBox takes the folder the recording is auto-saved into.
        dialog.Controls.OfType<TextBox>().Single().Text = this.dir;
        dialog.AcceptButton.PerformClick();
        dialog.Close();
        Assert.True(this.connection.IsAutoSaveOnStop());
        this.connection.ToggleConnection();
        this.Pump(() => this.states.Contains(DataloggingState.Connected));
        this.connection.ToggleRecording();
        int start = this.records.Count;
        this.Pump(() => this.records.Count >= start + 3);
        this.connection.ToggleRecording();
        // Exactly one log_*.dlg file must appear, holding at least the 3 samples waited for.
        string saved = Directory.GetFiles(this.dir, "log_*.dlg").Single();
        Assert.True(new FileInfo(saved).Length >= 3 * 19);
    }

    [Fact]
    public void A_log_plays_forward_and_backward_and_pauses()
    {
        this.connection.OpenLog(this.WriteLog());
        // Ten samples give a last index of 9 at 900 ms.
        Assert.Equal("9 00:00:00.900", this.durations.Last());
        this.connection.PlayForward();
        Assert.Equal(DataloggingState.Playing, this.states.Last());
        // Forward playback pauses by itself after the last sample.
        this.Pump(() => this.states.Last() == DataloggingState.Pause);
        Assert.Equal(9, this.connection.PlaybackPosition);
        // Every sample is emitted once, in order, starting from the open.
        Assert.Equal(new long[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9 }, this.records.Select(r => r.SampleIndex));
        this.connection.PlayReverse();
        Assert.Equal(DataloggingState.PlayingR, this.states.Last());
        this.Pump(() => this.connection.PlaybackPosition < 7);
        this.connection.PausePlayback();
        int paused = this.connection.PlaybackPosition;
        // Waiting 300 ms and then pumping would let a running timer tick, so an unchanged position
        // shows the pause stopped playback.
        Thread.Sleep(300);
        Application.DoEvents();
        Assert.Equal(paused, this.connection.PlaybackPosition);
        Assert.Equal(DataloggingState.Pause, this.states.Last());
    }

    [Fact]
    public void A_log_seeks_steps_stops_and_closes()
    {
        this.connection.OpenLog(this.WriteLog());
        this.connection.SeekTo(6);
        // Sample 6 carries rpm byte 6 * 10 = 60.
        Assert.Equal(6 * 10, this.records.Last().Rpm);
        this.connection.StepForward();
        Assert.Equal(7, this.records.Last().SampleIndex);
        Assert.Equal(DataloggingState.Pause, this.states.Last());
        this.connection.StopPlayback();
        // Stopping rewinds to sample 0 instead of holding the position.
        Assert.Equal(0, this.connection.PlaybackPosition);
        Assert.Equal(DataloggingState.Stop, this.states.Last());
        this.connection.CloseLog();
        Assert.False(this.connection.IsLogOpen());
        // Closing resets the duration to "0 " (count 0, empty time) and the state to Disconnected.
        Assert.Equal("0 ", this.durations.Last());
        Assert.Equal(DataloggingState.Disconnected, this.states.Last());
    }

    [Fact]
    public void The_tables_window_follows_the_cam_the_map_set_and_the_live_cell_as_the_options_ask()
    {
        // A real tune file is loaded so that the tables window has tables to switch between.
        this.store.update_rom(File.ReadAllBytes(MainWindow.TuneFile()), false);
        FrmGridChart window = new FrmGridChart();
        CalibrationController trial = null;
        LoggerService logger = null;
        window.Initialize(ref this.store, ref this.config, ref this.connection, ref trial, ref logger, this.mainForm);
        window.Show();
        this.connection.OpenLog(this.WriteLog());
        this.connection.SeekTo(7);
        // With the follow options off, seeking leaves the shown table at 0.
        Assert.Equal(0, this.store.ShownTable);
        this.config.bool_42 = this.config.bool_44 = this.config.bool_45 = true;
        this.connection.SeekTo(6);
        // Sample 6 carries cam-and-map byte 6 % 4 = 2 and shows table 4.
        Assert.Equal(4, this.store.ShownTable);
        this.connection.SeekTo(5);
        // Sample 5 carries byte 1 and shows table 1, and its live cell is selected as (5, 5).
        Assert.Equal(1, this.store.ShownTable);
        Assert.Equal(new[] { new Point(5, 5) }, this.store.SelectedCells);
        window.Close();
    }

    [Fact]
    public void The_display_holds_and_clears_peaks()
    {
        FrmDataDisplay display = new FrmDataDisplay();
        display.Initialize(ref this.store, ref this.config, ref this.connection, ref this.mainForm);
        this.connection.OpenLog(this.WriteLog());
        this.connection.SeekTo(9);
        // Seeking to 9 and then to 2 gives 4500 rpm and then 1000 rpm, so the held peak is 4500.
        this.connection.SeekTo(2);
        display.TogglePeaks();
        Assert.Equal("RPM" + Environment.NewLine + "1000 rpm  (4500)", Find<Label>(display).Text);
        display.ClearPeaks();
        // Clearing resets the peak to the current value, 1000.
        Assert.Equal("RPM" + Environment.NewLine + "1000 rpm  (1000)", Find<Label>(display).Text);
        display.TogglePeaks();
        Assert.Equal("RPM" + Environment.NewLine + "1000 rpm", Find<Label>(display).Text);
    }

    [Fact]
    public void Export_writes_the_main_or_the_minimal_table()
    {
        this.connection.OpenLog(this.WriteLog());
        string path = Path.Combine(this.dir, "log.csv");
        this.connection.ExportLog(path);
        string[] lines = File.ReadAllLines(path);
        Assert.Equal("Time (ms),RPM,ECT,IAT,TPS,MAP,O2,Speed,Ignition,Battery,Column,AFR", lines[0]);
        // Eleven lines: the header plus one row per sample.
        Assert.Equal(11, lines.Length);
        // lines[2] is sample 1: time 100 ms and rpm byte 10 shown as 500.
        Assert.StartsWith("100,500,20,20,20,1188,", lines[2]);
        // Switching to the minimal table changes both the header and the column order of the rows.
        this.config.SetLoggingTable(DataloggingTable.tableMinimal);
        this.connection.ExportLog(path);
        lines = File.ReadAllLines(path);
        Assert.Equal("Time (ms),RPM,MAP,TPS,AFR,Column", lines[0]);
        Assert.StartsWith("100,500,1188,20,", lines[2]);
    }

    [Fact]
    public void The_graph_template_picks_what_the_graphs_show()
    {
        frmChartTemplates templates = new frmChartTemplates();
        templates.Initialize(ref this.store, ref this.config);
        templates.Show();
        ComboBox[] lists = templates.Controls.OfType<ComboBox>().ToArray();
        // Each combo box starts on the name of the graph sensor at the same position.
        Assert.Equal(this.config.GraphSensors.Select(i => ConfigRecord.Names[i]), lists.Select(l => (string)l.SelectedItem));
        lists[3].SelectedIndex = 1;
        templates.AcceptButton.PerformClick();
        templates.Close();
        // Picking index 1 in the fourth combo stores sensor 1 at GraphSensors[3].
        Assert.Equal(1, this.config.GraphSensors[3]);
    }

    [Fact]
    public void Sensor_setup_switches_the_units_the_windows_show()
    {
        frmSensorSetup setup = new frmSensorSetup();
        setup.Initialize(ref this.store, ref this.config);
        setup.Show();
        // The radios are collected from every group box, because the unit choices sit in separate
        // groups.
        RadioButton[] radios = setup.Controls.OfType<GroupBox>().SelectMany(g => g.Controls.OfType<RadioButton>()).ToArray();
        radios.Single(r => r.Text == "Fahrenheit").Checked = true;
        radios.Single(r => r.Text == "mph").Checked = true;
        setup.AcceptButton.PerformClick();
        setup.Close();
        // The record is built directly, so its texts depend only on the unit settings just saved.
        ConfigRecord record = new ConfigRecord(new byte[] { 0, 140, 0, 0, 0, 0, 100, 0, 0, 0, 0 }, 0, 0);
        Assert.Equal("212 F", record.Text(1, this.store));
        Assert.Equal("62.1 mph", record.Text(6, this.store));
    }
}
