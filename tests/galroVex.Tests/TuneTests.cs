/*
 * Exercises tune handling through the one running main window. The store, logger, settings and
 * menu items are fetched from it by name with MainWindow.Get, and menu and toolbar handlers are
 * fired with MainWindow.Click. Because all of this is shared between tests, what one test leaves
 * behind the next one sees. The RomDefinition field is used only for addresses. Writes are
 * bracketed with BeginUndoStep and EndUndoStep, and several tests check that one bracket undoes as
 * a whole.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using galroVex.Data;
using Xunit;

/// <summary>Tune files, undo, snapshots, table options and ROM flags through the main window.</summary>
public class TuneTests
{
    /// <summary>
    /// Taken from the main window, so writes made here show in that window's menus and status bar.
    /// </summary>
    private EcuDataStore store = MainWindow.Get<EcuDataStore>("TuneManager");
    private RomDefinition map = new RomDefinition();

    /// <summary>
    /// The same path is opened in the constructor and later compared against the recent list and
    /// the window title.
    /// </summary>
    private string file = MainWindow.TuneFile();

    // Each test starts on a freshly opened tune file; the tune a test left is saved first.
    public TuneTests()
    {
        if (this.store.IsModified())
        {
            this.store.Save();
        }
        this.store.OpenFile(this.file);
    }

    [Fact]
    public void New_from_base_map_starts_an_untitled_tune()
    {
        frmBaseMap dialog = new frmBaseMap();
        // The base-map list is filled from this folder, and a tune copied in as test.bin is listed
        // as "test", without its extension.
        Directory.CreateDirectory(frmBaseMap.BaseMapFolder);
        File.Copy(MainWindow.TuneFile(), Path.Combine(frmBaseMap.BaseMapFolder, "test.bin"), true);
        dialog.Initialize(ref this.store);
        dialog.Show();
        ListBox list = (ListBox)dialog.Controls["lstBaseMaps"];
        list.SelectedItem = "test";
        ((Button)dialog.Controls["btnOk"]).PerformClick();
        Assert.Equal(DialogResult.OK, dialog.DialogResult);
        // A tune started from a base map has no file name yet, while its calibration bytes match
        // those of the copied tune.
        Assert.Equal("Untitled", this.store.GetRomName());
        Assert.Equal(0x5A, this.store.ReadByte(this.map.CalibrationStart + 100));
        dialog.Dispose();
    }

    [Fact]
    public void Open_bin_and_cal_and_the_recent_files_menu()
    {
        // The file opened in the constructor is first both in the saved recent list and in the
        // menu.
        Assert.Equal(this.file, MainWindow.Get<AppConfig>("AppSettings").string_0[0]);
        ToolStripMenuItem recent = MainWindow.Get<ToolStripMenuItem>("mruToolStripMenuItem");
        Assert.Equal(this.file, recent.DropDownItems[0].Text);
        string cal = MainWindow.TuneFile(".cal");
        this.store.OpenCalFile(cal);
        Assert.Equal(0x5A, this.store.ReadByte(this.map.CalibrationStart + 100));
        Assert.Equal(0, this.store.ReadByte(0));
        // After the cal opens, it is entry 0 and the bin is entry 1. Reopening the bin moves it
        // back to the top, so the second click on entry 1 reopens the cal.
        MainWindow.Click("OpenRecentRomMenuItemClick", recent.DropDownItems[1]);
        Assert.Equal(Path.GetFileName(this.file), this.store.GetRomName());
        Assert.Equal("galroVex PRI edition(datalogger) - " + Path.GetFileName(this.file), MainWindow.Start().Text);
        MainWindow.Click("OpenRecentRomMenuItemClick", recent.DropDownItems[1]);
        Assert.Equal(Path.GetFileName(cal), this.store.GetRomName());
    }

    [Fact]
    public void The_status_bar_shows_the_load_span_of_the_tunes_map_sensor()
    {
        ToolStripStatusLabel info = MainWindow.Get<ToolStripStatusLabel>("statusRomInfo");
        Assert.StartsWith(">Load: Map 3 bar", info.Text);
        byte[] image = File.ReadAllBytes(this.file);
        // The low and high sensor limits are written as 16-bit values in the machine's byte order.
        // The file is then reopened so the status bar is rebuilt from them.
        BitConverter.GetBytes((short)-1000).CopyTo(image, this.map.MapSensorLow);
        BitConverter.GetBytes((short)2550).CopyTo(image, this.map.MapSensorHigh);
        File.WriteAllBytes(this.file, image);
        this.store.OpenFile(this.file);
        Assert.StartsWith(">Load: Map 1.6 bar", info.Text);
        // Under the new sensor span, GetMapLoad and MbarToLoadByte must undo each other at 100.
        Assert.Equal(100, this.store.MbarToLoadByte(this.store.GetMapLoad(100)));
    }

    [Fact]
    public void Save_writes_the_file_and_clears_the_modified_marker()
    {
        ToolStripStatusLabel marker = MainWindow.Get<ToolStripStatusLabel>("statusModified");
        MainWindow.Click("saveToolStripButton_Click");
        Assert.False(this.store.IsModified());
        this.store.BeginUndoStep("test");
        this.store.WriteByte(this.map.CalibrationStart + 1, 7);
        this.store.EndUndoStep();
        Assert.Equal("Modified", marker.Text);
        MainWindow.Click("saveToolStripButton_Click");
        Assert.Equal(7, File.ReadAllBytes(this.file)[this.map.CalibrationStart + 1]);
        Assert.NotEqual("Modified", marker.Text);
        string cal = Path.ChangeExtension(this.file, ".cal");
        this.store.WriteCalFile(cal);
        // A cal file holds only the bytes from CalibrationStart to the end of the 32768-byte
        // image.
        Assert.Equal(32768 - this.map.CalibrationStart, new FileInfo(cal).Length);
    }

    [Fact]
    public void Close_asks_about_unsaved_changes_and_cancel_keeps_the_tune()
    {
        // This write has no undo step but still counts as an unsaved change, so closing prompts.
        this.store.WriteByte(this.map.CalibrationStart + 2, 9);
        // The prompt is answered with CloseNextMessageBox's default result, which keeps the tune
        // loaded.
        MainWindow.CloseNextMessageBox();
        MainWindow.Click("closeRomToolStripMenuItem_Click");
        Assert.True(this.store.IsRomLoaded());
        this.store.Save();
        MainWindow.Click("closeRomToolStripMenuItem_Click");
        Assert.False(this.store.IsRomLoaded());
        Assert.False(MainWindow.Get<ToolStripButton>("saveToolStripButton").Enabled);
    }

    [Fact]
    public void Closing_the_window_saves_settings_and_tool_strip_places()
    {
        FrmMain other = new FrmMain();
        other.Show();
        // DoEvents lets the new window finish loading before the cache file is deleted, so the
        // file found after Close is the one the close wrote.
        Application.DoEvents();
        File.Delete(ResourceCache.FileName);
        other.Close();
        Assert.Contains(File.ReadAllLines(ResourceCache.FileName), l => l.StartsWith("mainToolStrip="));
        Assert.True(File.Exists(AppConfig.SettingsFile));
        // The next start puts a strip where it was.
        new ResourceCache().SaveLocation("viewToolStrip", new System.Drawing.Point(400, 24));
        // The saved place is applied while FrmMain is being constructed, so the strip is at (400,
        // 24) without the window being shown.
        Assert.Equal(new System.Drawing.Point(400, 24), new FrmMain().Controls.Find("viewToolStrip", true)[0].Location);
    }

    [Fact]
    public void Calibration_import_is_one_undo_step()
    {
        string cal = Path.ChangeExtension(MainWindow.TuneFile(), ".cal");
        byte[] region = new byte[32768 - this.map.CalibrationStart];
        region[5] = 0x33;
        // The imported region is all zero except offset 5, set to 0x33, and the ROM version byte,
        // set to 'N', which the status bar then shows.
        region[this.map.RomVersion - this.map.CalibrationStart] = (byte)'N';
        File.WriteAllBytes(cal, region);
        this.store.ImportRegion(cal, this.map.CalibrationStart, region.Length, "Import calibration");
        Assert.Equal(0x33, this.store.ReadByte(this.map.CalibrationStart + 5));
        Assert.Equal("N", MainWindow.Get<ToolStripStatusLabel>("statusRomVersion").Text);
        // Offset 100 was 0x5A in the tune and the import zeroed it; a single undo click restores
        // it, so the whole import is one step.
        Assert.Equal(0, this.store.ReadByte(this.map.CalibrationStart + 100));
        MainWindow.Click("undoToolStripDorpDown_ButtonClick");
        Assert.Equal(0x5A, this.store.ReadByte(this.map.CalibrationStart + 100));
    }

    [Fact]
    public void Undo_and_redo_follow_the_labelled_history()
    {
        LoggerService logger = MainWindow.Get<LoggerService>("LoggerService");
        this.store.BeginUndoStep("first");
        this.store.WriteByte(this.map.CalibrationStart + 3, 1);
        this.store.EndUndoStep();
        this.store.BeginUndoStep("second");
        this.store.WriteByte(this.map.CalibrationStart + 3, 2);
        this.store.WriteByte(this.map.CalibrationStart + 4, 2);
        this.store.EndUndoStep();
        Assert.Equal(new[] { "second", "first" }, logger.GetUndoHistory().Select(h => h.Label));
        MainWindow.Click("undoToolStripDorpDown_ButtonClick");
        Assert.Equal(1, this.store.ReadByte(this.map.CalibrationStart + 3));
        // One undo reverts both writes of "second": offset 3 goes back to 1 and offset 4 back to
        // 0.
        Assert.Equal(0, this.store.ReadByte(this.map.CalibrationStart + 4));
        Assert.Equal("second", logger.GetRedoHistory()[0].Label);
        Assert.True(MainWindow.Get<ToolStripSplitButton>("redoToolStripDorpDown").Enabled);
        MainWindow.Click("redoToolStripDorpDown_ButtonClick");
        Assert.Equal(2, this.store.ReadByte(this.map.CalibrationStart + 4));
        Assert.False(logger.CanRedo());
    }

    [Fact]
    public void An_undo_or_redo_drop_down_entry_goes_down_to_and_including_it()
    {
        for (byte i = 1; i <= 4; i++)
        {
            this.store.BeginUndoStep("step " + i);
            this.store.WriteByte(this.map.CalibrationStart + 3, i);
            this.store.EndUndoStep();
        }
        // Opening the drop-down fills its entries from the history, newest first: step 4, step 3,
        // step 2, step 1.
        MainWindow.Click("undoToolStripDorpDown_DropDownOpening");
        // Entry 2 is step 2, so steps 4, 3 and 2 are undone and offset 3 is left with step 1's
        // value, 1.
        MainWindow.Get<ToolStripSplitButton>("undoToolStripDorpDown").DropDownItems[2].PerformClick();
        Assert.Equal(1, this.store.ReadByte(this.map.CalibrationStart + 3));
        MainWindow.Click("redoToolStripDorpDown_DropDownOpening");
        // The redo list now starts with step 2; entry 1 is step 3, so steps 2 and 3 are redone and
        // offset 3 holds 3.
        MainWindow.Get<ToolStripSplitButton>("redoToolStripDorpDown").DropDownItems[1].PerformClick();
        Assert.Equal(3, this.store.ReadByte(this.map.CalibrationStart + 3));
    }

    [Fact]
    public void Snapshot_brings_the_tune_back()
    {
        // The snapshot is taken before offset 100 is overwritten, so restoring it must bring back
        // 0x5A.
        MainWindow.Click("quickSaveToolStripButton_Click");
        this.store.WriteByte(this.map.CalibrationStart + 100, 1);
        frmQuickSave window = MainWindow.Get<frmQuickSave>("QuickSaveForm");
        ListBox list = (ListBox)window.Controls["lstSnapshots"];
        list.SelectedIndex = list.Items.Count - 1;
        ((Button)window.Controls["btnRestore"]).PerformClick();
        Assert.Equal(0x5A, this.store.ReadByte(this.map.CalibrationStart + 100));
    }

    [Fact]
    public void Table_set_and_fuel_display_options()
    {
        ToolStripMenuItem item = MainWindow.Get<ToolStripMenuItem>("show17barTablesToolStripMenuItem");
        // Starting unchecked, the item ends up checked after the handler runs, and the load column
        // count becomes 16.
        item.Checked = false;
        MainWindow.Click("show3barToolStripMenuItem_Click", item);
        Assert.Equal(16, MainWindow.Get<AppConfig>("AppSettings").GetLoadColumnCount());
        Assert.True(item.Checked);
        this.store.ShownTable = 0;
        this.store.WriteByte(this.map.PrimaryRpmAxis, 60);
        // With the first rpm axis byte at 60 and the PrimaryFuelLow byte at 160, duty-cycle mode
        // must show 25.0 at row 0, column 0 of table 0.
        this.store.WriteByte(this.map.PrimaryFuelLow, 160);
        ToolStripMenuItem duty = MainWindow.Get<ToolStripMenuItem>("estDutyCylceToolStripMenuItem");
        duty.Checked = false;
        MainWindow.Click("estDutyCylceToolStripMenuItem_Click", duty);
        Assert.Equal(FuelDisplayMode.fuelDuty, this.store.GetFuelDisplayMode());
        Assert.Equal(25.0, this.store.GetShownTableValue(0, 0));
    }

    [Fact]
    public void Rom_flags_are_written_and_read_back()
    {
        ToolStripMenuItem kill = MainWindow.Get<ToolStripMenuItem>("killFPtoolStripMenuItem");
        ToolStripMenuItem drain = MainWindow.Get<ToolStripMenuItem>("drainFPtoolStripMenuItem");
        kill.Checked = true;
        MainWindow.Click("killFPtoolStripMenuItem_Click");
        Assert.Equal(0xFE, this.store.ReadByte(this.map.FuelPumpFlag));
        drain.Checked = true;
        MainWindow.Click("drainFPtoolStripMenuItem_Click");
        // Opening the Tools menu sets both check marks from the flag byte. After drain is written,
        // drain is checked and kill is not, so the two are never set together.
        MainWindow.Click("toolsToolStripMenuItem_DropDownOpening");
        Assert.True(drain.Checked);
        Assert.False(kill.Checked);
        // A single undo removes the drain write, and the flag returns to the 0xFE that kill wrote.
        MainWindow.Click("undoToolStripDorpDown_ButtonClick");
        Assert.Equal(0xFE, this.store.ReadByte(this.map.FuelPumpFlag));
    }

    [Fact]
    public void Map_trial_marks_live_cells_until_cleared()
    {
        ToolStripMenuItem enable = MainWindow.Get<ToolStripMenuItem>("TrialEnableToolStripMenuItem");
        enable.Checked = true;
        MainWindow.Click("TrialEnableToolStripMenuItem_Click");
        CalibrationController trial = MainWindow.Get<CalibrationController>("CalibrationController");
        ConfigRecord record = new ConfigRecord();
        record.Rpm = 27;
        record.LoadColumn = 5;
        // A live record at rpm 27 and load column 5 must mark TrialCells[2, 5], which is row 2 of
        // that column.
        trial.MarkCell(record);
        Assert.True(trial.TrialCells[2, 5]);
        MainWindow.Click("clearToolStripMenuItem_Click");
        Assert.False(trial.TrialCells[2, 5]);
        // The trial is turned off again so it does not stay on in the shared window for later
        // tests.
        enable.Checked = false;
        MainWindow.Click("TrialEnableToolStripMenuItem_Click");
    }

    [Fact]
    public void A_live_load_column_past_the_table_is_clamped_with_a_warning()
    {
        this.store.WriteByte(this.map.LoadMode, 2);
        ConfigRecord record = new ConfigRecord();
        record.LoadColumn = 30;
        object[] args = { record };
        MainWindow.CloseNextMessageBox(DialogResult.OK);
        // HandleMapOverflow is private, so it is invoked by reflection on the running main window,
        // and the record is read back through args.
        typeof(FrmMain).GetMethod("HandleMapOverflow", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(MainWindow.Start(), args);
        // Column 30 lies past the table, so it becomes the last column, which is the column count
        // less one.
        Assert.Equal(MainWindow.Get<AppConfig>("AppSettings").GetLoadColumnCount() - 1, ((ConfigRecord)args[0]).LoadColumn);
        Assert.True(MainWindow.Get<bool>("OverflowWarningShown"));
    }
}
