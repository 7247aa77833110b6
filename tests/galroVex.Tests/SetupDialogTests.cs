/*
 * Exercises the Tools menu setup dialogs against a real EcuDataStore, checking the bytes each one
 * writes at store.Definition offsets and the undo step it leaves in LoggerService. Dialogs that
 * need live values get a ConnectionSettings fed by a temporary datalog written by Play. Find shows
 * a dialog before looking up a control by name. Ok clicks btnOK and then closes the dialog. So
 * most tests build a store, initialize the dialog, set its controls, call Ok and read the ROM
 * back.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Xunit;

// The setup dialogs of the Tools menu, called as their menu handlers call them (the gated ones
// from just behind the licence check).
public class SetupDialogTests
{
    /// <summary>
    /// Hooks a LoggerService into a fresh store with a null connection and tools, then loads a
    /// 32768-byte ROM of zeros. Tests clear the logger when their own setup writes must not count
    /// as undo steps.
    /// </summary>
    internal static EcuDataStore NewStore(out LoggerService logger)
    {
        AppConfig config = new AppConfig();
        LicenseManager licence = new LicenseManager();
        EcuDataStore store = new EcuDataStore(ref config, ref licence);
        logger = new LoggerService(store);
        // Kept in locals because Initialize takes ref parameters, and ref cannot take a null
        // literal.
        ConnectionSettings connection = null;
        ToolsHelper tools = null;
        store.Initialize(ref logger, ref connection, ref tools);
        store.update_rom(new byte[32768], false);
        return store;
    }

    private static ConnectionSettings NewLink(EcuDataStore store)
    {
        // The link shares the store's AppSettings, so dialog, store and link see one config; the
        // emulator, shared state and main form are null.
        AppConfig config = store.AppSettings;
        EmulatorController emulator = null;
        SharedState shared = null;
        FrmMain main = null;
        ConnectionSettings link = new ConnectionSettings();
        link.Initialize(ref store, ref config, ref emulator, ref shared, ref main);
        return link;
    }

    // Opens a datalog of the samples; the link shows the first one to its listeners (SampleReceived).
    private static void Play(ConnectionSettings link, params byte[][] samples)
    {
        // Each record is an 8-byte zero long followed by the raw sample; the temp file gets a GUID
        // name and is deleted right after OpenLog, so the test relies on OpenLog having read it by
        // then.
        string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".dlg");
        using (BinaryWriter writer = new BinaryWriter(File.Create(path)))
        {
            foreach (byte[] sample in samples)
            {
                writer.Write(0L);
                writer.Write(sample);
            }
        }
        link.OpenLog(path);
        File.Delete(path);
    }

    private static T Find<T>(Form dialog, string name) where T : Control
    {
        // Shows the dialog before every lookup; the search covers nested containers, and a missing
        // name throws at [0] because Find returns an empty array.
        dialog.Show();
        return (T)dialog.Controls.Find(name, true)[0];
    }

    private static void Ok(Form dialog)
    {
        Find<Button>(dialog, "btnOK").PerformClick();
        // Close after the click covers dialogs that the OK handler leaves open; the bad-entry test
        // clicks btnOK alone to check the dialog stays open.
        dialog.Close();
    }

    private static DataGridView Grid(Form dialog)
    {
        return Find<DataGridView>(dialog, "grid");
    }

    private static string OnlyStep(LoggerService logger)
    {
        // Assert.Single fails unless exactly one undo entry exists, so a dialog's whole write must
        // land as one labelled step.
        return Assert.Single(logger.GetUndoHistory()).Label;
    }

    [Fact]
    public void TpsCalcTakesBothEndsFromLiveThrottle()
    {
        LoggerService logger;
        EcuDataStore store = NewStore(out logger);
        store.WriteByte(store.Definition.TpsMax, 200);
        // Clears the setup write of 200, which numMax must show on open, so it does not count as
        // the dialog's step.
        logger.Clear();
        ConnectionSettings link = NewLink(store);
        frmTpsCalc dialog = new frmTpsCalc();
        dialog.Initialize(ref store, ref link);
        Assert.Equal(200m, Find<NumericUpDown>(dialog, "numMax").Value);

        // The first sample carries 25 at index 3 and the second 230; btnSetMin takes the sample
        // shown, SeekTo(1) shows the second, and btnSetMax takes that one.
        Play(link, new byte[] { 0, 0, 0, 25, 0, 0, 0, 0, 0, 0, 0 }, new byte[] { 0, 0, 0, 230, 0, 0, 0, 0, 0, 0, 0 });
        Find<Button>(dialog, "btnSetMin").PerformClick();
        link.SeekTo(1);
        Find<Button>(dialog, "btnSetMax").PerformClick();
        Ok(dialog);
        Assert.Equal(25, store.ReadByte(store.Definition.TpsMin));
        Assert.Equal(230, store.ReadByte(store.Definition.TpsMax));
        Assert.Equal("TPS calibration", OnlyStep(logger));
    }

    [Fact]
    public void IgnitionSyncWritesTheOffset()
    {
        LoggerService logger;
        EcuDataStore store = NewStore(out logger);
        frmIgnitionSync dialog = new frmIgnitionSync();
        dialog.Initialize(ref store);
        Find<NumericUpDown>(dialog, "numOffset").Value = -2.5m;
        Ok(dialog);
        // The expected byte comes from store.ValueToDeg(-2.5f), so the dialog must use the same
        // conversion as the store.
        Assert.Equal(store.ValueToDeg(-2.5f), store.ReadByte(store.Definition.IgnitionOffset));
        Assert.Equal("Ignition sync", OnlyStep(logger));
    }

    [Fact]
    public void InjectorCalWritesSizeAndDeadTimeAndShowsLiveBattery()
    {
        LoggerService logger;
        EcuDataStore store = NewStore(out logger);
        ConnectionSettings link = NewLink(store);
        frmInjectorCal dialog = new frmInjectorCal();
        dialog.Initialize(ref store, ref link);
        Play(link, new byte[] { 0, 0, 0, 0, 0, 0, 0, 0, 138, 0, 0 });
        // Read right after Play with no wait, so the dialog must update the label while OpenLog
        // runs.
        Assert.Equal("Live battery: 13.8 V", Find<Label>(dialog, "lblLive").Text);

        Find<NumericUpDown>(dialog, "numSize").Value = 550m;
        Find<NumericUpDown>(dialog, "numDeadTime").Value = 0.85m;
        Ok(dialog);
        // 550 is read back as a 16-bit value, and the dead time of 0.85 as the byte 85.
        Assert.Equal(550, store.ReadBuf16(store.Definition.InjectorSize));
        Assert.Equal(85, store.ReadByte(store.Definition.InjectorDeadTime));
        Assert.Equal("Injector calibration", OnlyStep(logger));
    }

    [Fact]
    public void BoostTableSetupShowsAndWritesTheChoice()
    {
        LoggerService logger;
        EcuDataStore store = NewStore(out logger);
        store.WriteByte(store.Definition.BoostTables, 2);
        frmBoostTableSetup dialog = new frmBoostTableSetup();
        dialog.Initialize(ref store);
        // A stored 2 must check rb25bar on open; choosing rb3bar must then store 3.
        Assert.True(Find<RadioButton>(dialog, "rb25bar").Checked);

        Find<RadioButton>(dialog, "rb3bar").Checked = true;
        Ok(dialog);
        Assert.Equal(3, store.ReadByte(store.Definition.BoostTables));
    }

    [Fact]
    public void NaScalarWritesTheLoadColumnsAsOneStep()
    {
        LoggerService logger;
        EcuDataStore store = NewStore(out logger);
        frmMapScalarNa dialog = new frmMapScalarNa();
        dialog.Initialize(ref store);
        DataGridView grid = Grid(dialog);
        Assert.Equal(12, grid.Rows.Count);

        grid[1, 0].Value = "500";
        grid[1, 11].Value = "1000";
        Ok(dialog);
        Assert.Equal(store.MbarToLoadByte(500), store.GetLoadByte(0));
        Assert.Equal(store.MbarToLoadByte(1000), store.GetLoadByte(11));
        // Only rows 0 and 11 are edited, so row 1 staying 0 shows that untouched rows get no new
        // value.
        Assert.Equal(0, store.GetLoadByte(1));
        Assert.Equal("NA load scalar", OnlyStep(logger));
    }

    [Fact]
    public void ScalarWithABadEntryWritesNothingAndStaysOpen()
    {
        LoggerService logger;
        EcuDataStore store = NewStore(out logger);
        frmMapScalarNa dialog = new frmMapScalarNa();
        dialog.Initialize(ref store);
        DataGridView grid = Grid(dialog);
        grid[1, 0].Value = "500";
        // The bad text stays in an open editor and is never committed, so btnOK must check the
        // pending edit. The cell must carry the error, DialogResult must stay None, and nothing
        // may be written, not even row 0's committed 500.
        grid.CurrentCell = grid[1, 3];
        grid.BeginEdit(true);
        grid.EditingControl.Text = "abc";

        Find<Button>(dialog, "btnOK").PerformClick();
        Assert.Equal("Integer required", grid[1, 3].ErrorText);
        Assert.Equal(DialogResult.None, dialog.DialogResult);
        Assert.Equal(0, store.GetLoadByte(0));
        Assert.False(logger.CanUndo());
        dialog.Close();
    }

    [Fact]
    public void BoostScalarTakesBoostInTheBoostUnits()
    {
        LoggerService logger;
        EcuDataStore store = NewStore(out logger);
        store.AppSettings.mapSensorUnits_1 = MapSensorUnits.Bar;
        frmMapScalarBst dialog = new frmMapScalarBst();
        dialog.Initialize(ref store);
        DataGridView grid = Grid(dialog);
        Assert.Equal(store.AppSettings.GetLoadColumnCount(), grid.Rows.Count);

        grid[1, 1].Value = "1";
        Ok(dialog);
        // With bar units, the 1 entered at row 1 is expected as the load byte for int_6 plus 1000
        // mbar.
        Assert.Equal(store.MbarToLoadByte(store.AppSettings.int_6 + 1000), store.GetLoadByte(1));
        Assert.Equal("Boost load scalar", OnlyStep(logger));
    }

    [Fact]
    public void AlphanScalarShowsAndTakesThrottlePercent()
    {
        LoggerService logger;
        EcuDataStore store = NewStore(out logger);
        // GetMapLoad(51) must show as 20 percent (51 of 255), and entering 100 must store 255.
        store.SetLoad(0, store.GetMapLoad(51));
        frmAlphanScalar dialog = new frmAlphanScalar();
        dialog.Initialize(ref store);
        DataGridView grid = Grid(dialog);
        Assert.Equal("20", grid[1, 0].FormattedValue);

        grid[1, 0].Value = "100";
        Ok(dialog);
        Assert.Equal(255, store.GetLoadByte(0));
    }

    [Fact]
    public void RpmScalarWritesTheRowsOfTheShownMapSet()
    {
        LoggerService logger;
        EcuDataStore store = NewStore(out logger);
        store.ShownTable = 4;
        frmRpmScalar dialog = new frmRpmScalar();
        dialog.Initialize(ref store);
        DataGridView grid = Grid(dialog);
        Assert.Equal(20, grid.Rows.Count);

        // With ShownTable set to 4, the edit must land on the secondary rpm axis while the primary
        // byte stays 0.
        grid[1, 3].Value = "4000";
        Ok(dialog);
        Assert.Equal(store.RpmToByte(4000), store.ReadByte(store.Definition.SecondaryRpmAxis + 3));
        Assert.Equal(0, store.ReadByte(store.Definition.PrimaryRpmAxis + 3));
        Assert.Equal("Rpm scalar", OnlyStep(logger));
    }

    // The rpm scalar item is enabled without a tune.
    [Fact]
    public void RpmScalarWithoutATuneIsEmpty()
    {
        AppConfig config = new AppConfig();
        LicenseManager licence = new LicenseManager();
        // This store never gets Initialize or a ROM; the dialog must still open with an empty grid
        // and pass through Ok without throwing.
        EcuDataStore store = new EcuDataStore(ref config, ref licence);
        frmRpmScalar dialog = new frmRpmScalar();
        dialog.Initialize(ref store);
        Assert.Equal(0, Grid(dialog).Rows.Count);
        Ok(dialog);
    }

    [Fact]
    public void CopyScalarTag1CopiesTheLoadAxisToTheSecondaryMaps()
    {
        LoggerService logger;
        EcuDataStore store = NewStore(out logger);
        store.WriteByte(store.Definition.PrimaryLoadAxis + 23, 99);
        logger.Clear();
        frmCopyScalar dialog = new frmCopyScalar();
        // Tag is set before Initialize here; with Tag 1 the primary load axis must be copied to
        // the secondary, checked at entry 23.
        dialog.Tag = 1;
        dialog.Initialize(ref store);
        Ok(dialog);
        Assert.Equal(99, store.ReadByte(store.Definition.SecondaryLoadAxis + 23));
        Assert.Equal("Copy map scalars", OnlyStep(logger));
    }

    [Fact]
    public void CopyScalarTag2CopiesTheRpmAxisBackToThePrimaryMaps()
    {
        LoggerService logger;
        EcuDataStore store = NewStore(out logger);
        store.WriteByte(store.Definition.SecondaryRpmAxis + 19, 77);
        // Entry 20 must stay 0 on the primary axis, so with Tag 2 the copy is expected to stop
        // after entry 19.
        store.WriteByte(store.Definition.SecondaryRpmAxis + 20, 55);
        frmCopyScalar dialog = new frmCopyScalar();
        dialog.Tag = 2;
        dialog.Initialize(ref store);
        Find<RadioButton>(dialog, "rbToPrimary").Checked = true;
        Ok(dialog);
        Assert.Equal(77, store.ReadByte(store.Definition.PrimaryRpmAxis + 19));
        Assert.Equal(0, store.ReadByte(store.Definition.PrimaryRpmAxis + 20));
    }

    [Fact]
    public void CopyMapsTag2CopiesTheSecondaryTablesToThePrimaryTables()
    {
        LoggerService logger;
        EcuDataStore store = NewStore(out logger);
        store.WriteByte(store.Definition.SecondaryFuelLow, 11);
        store.WriteByte(store.Definition.SecondaryIgnHigh + 479, 44);
        store.WriteByte(store.Definition.SecondaryLoadAxis, 33);
        logger.Clear();
        frmCopyMaps dialog = new frmCopyMaps();
        dialog.Initialize(ref store);
        // Tag is set after Initialize in this test; both table bytes must move while the load axis
        // byte stays 0.
        dialog.Tag = 2;
        Ok(dialog);
        Assert.Equal(11, store.ReadByte(store.Definition.PrimaryFuelLow));
        Assert.Equal(44, store.ReadByte(store.Definition.PrimaryIgnHigh + 479));
        Assert.Equal(0, store.ReadByte(store.Definition.PrimaryLoadAxis));
        Assert.Equal("Copy secondary maps to primary", OnlyStep(logger));
    }

    [Fact]
    public void GearLearnStoresTheLiveRatioOfTheSelectedGear()
    {
        LoggerService logger;
        EcuDataStore store = NewStore(out logger);
        ConnectionSettings link = NewLink(store);
        frmGearLearn dialog = new frmGearLearn();
        dialog.Initialize(ref store, ref link);
        DataGridView grid = Grid(dialog);
        // Row 2 is selected before the sample arrives; the ratio must land at GearRatios + 4 (row
        // 2 times 2 bytes), while row 1's slot at + 2 stays 0.
        grid.CurrentCell = grid[1, 2];
        Play(link, new byte[] { 60, 0, 0, 0, 0, 0, 100, 0, 0, 0, 0 });

        Find<Button>(dialog, "btnLearn").PerformClick();
        Ok(dialog);
        Assert.Equal(3000, store.ReadBuf16(store.Definition.GearRatios + 4));
        Assert.Equal(0, store.ReadBuf16(store.Definition.GearRatios + 2));
        Assert.Equal("Gear learn", OnlyStep(logger));
    }
}
