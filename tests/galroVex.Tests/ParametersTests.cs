/*
 * Tests the parameter pages. Each page control is hosted in a shown form, a cell is edited the way
 * a user would, and the byte the store then holds at the page's address is compared with the
 * store's own conversion of the typed value. Stores come from SetupDialogTests.NewStore, which
 * also hands out the logger whose Undo and CanUndo show whether an edit made an undo step.
 * Rejected entries must show "Invalid input", keep the cell in edit mode and write nothing.
 */
using System.Windows.Forms;
using Xunit;

public class ParametersTests
{
    /// <summary>
    /// The control is added to a shown form so its handles exist before use; Find searches all
    /// nested children, and [0] throws if nothing has that name.
    /// </summary>
    private static T Find<T>(Control parm, string name) where T : Control
    {
        Form host = new Form();
        host.Controls.Add(parm);
        host.Show();
        return (T)parm.Controls.Find(name, true)[0];
    }

    // Types text into a cell and leaves it, as a user does.
    private static DataGridViewCell TypeInto(ctrlAdvTable table, int column, int row, string text)
    {
        // BeginEdit(true) selects the cell's text, the editing control's text is replaced, and
        // EndEdit commits it, which runs the table's validation; the cell is returned so callers
        // can read its ErrorText.
        table.grid.CurrentCell = table.grid[column, row];
        table.grid.BeginEdit(true);
        table.grid.EditingControl.Text = text;
        table.grid.EndEdit();
        return table.grid[column, row];
    }

    [Fact]
    public void ParametersWindowFillsItsPagesWhenATuneIsLoadedAndFreesTheButtonOnClose()
    {
        AppConfig config = new AppConfig();
        LicenseManager licence = new LicenseManager();
        EcuDataStore store = new EcuDataStore(ref config, ref licence);
        FrmMain main = new FrmMain();
        main.ParametersForm = new frmParameters();
        main.ParametersForm.Initialize(ref store, main);
        main.ParametersForm.Show();
        TabControl tabs = (TabControl)main.ParametersForm.Controls.Find("tabControl1", true)[0];
        // Before any tune is loaded, the first page is empty.
        Assert.Empty(tabs.TabPages[0].Controls);

        // Loading an image, even an all-zero one, fills five pages, each with a UserControl.
        store.update_rom(new byte[32768], false);
        Assert.Equal(5, tabs.TabPages.Count);
        foreach (TabPage page in tabs.TabPages)
        {
            Assert.IsAssignableFrom<UserControl>(page.Controls[0]);
        }
        main.ParametersForm.Close();
        // Closing the window clears main's ParametersForm.
        Assert.Null(main.ParametersForm);
    }

    [Fact]
    public void GearTargetEditWritesByteAndUndoes()
    {
        LoggerService logger;
        EcuDataStore store = SetupDialogTests.NewStore(out logger);
        ctrlAdvTable lo = Find<ctrlAdvTable>(new parmEbcGear(ref store), "ctrlAdvTableLo");

        // Column 2, row 1 of the Lo table maps to EbcGearLo + 3; the expected byte is 10 run
        // through BoostToMbar and then MbarToLoadByte.
        TypeInto(lo, 2, 1, "10");
        Assert.Equal(store.MbarToLoadByte(store.BoostToMbar(10f)), store.ReadByte(store.Definition.EbcGearLo + 3));
        // Undo restores the byte NewStore left there, which is 0.
        logger.Undo();
        Assert.Equal(0, store.ReadByte(store.Definition.EbcGearLo + 3));
    }

    [Fact]
    public void RpmInvalidEntryShowsErrorAndWritesNothing()
    {
        LoggerService logger;
        EcuDataStore store = SetupDialogTests.NewStore(out logger);
        ctrlAdvTable hi = Find<ctrlAdvTable>(new parmEbcRpm(ref store), "ctrlAdvTableHi");

        Assert.Equal("Invalid input", TypeInto(hi, 1, 0, "abc").ErrorText);
        Assert.True(hi.grid.IsCurrentCellInEditMode);
        // Cell (1, 0) of the Hi table is EbcRpmHi + 2, and it stays 0.
        Assert.Equal(0, store.ReadByte(store.Definition.EbcRpmHi + 2));
        Assert.False(logger.CanUndo());
        // The store is not left inside the failed step: the next entry writes and is undoable.
        TypeInto(hi, 1, 0, "3000");
        Assert.Equal(store.RpmToByte(3000), store.ReadByte(store.Definition.EbcRpmHi + 2));
        Assert.True(logger.CanUndo());
    }

    // A rejected entry stays in its cell to be fixed, or dropped with Esc, and writes nothing.
    private static void AssertRejected(ctrlAdvTable table, int column, int row, string text, LoggerService logger)
    {
        Assert.Equal("Invalid input", TypeInto(table, column, row, text).ErrorText);
        Assert.True(table.grid.IsCurrentCellInEditMode);
        Assert.Equal(text, table.grid.EditingControl.Text);
        // CancelEdit drops the entry, so the next check starts from a grid that is not in edit
        // mode.
        table.grid.CancelEdit();
        Assert.False(logger.CanUndo());
    }

    [Fact]
    public void InvalidCellEntryOnEachPageStaysInTheCellAndWritesNothing()
    {
        LoggerService logger;
        EcuDataStore store = SetupDialogTests.NewStore(out logger);
        galroVex.Controls.parmGPO2_if gpo2 = new galroVex.Controls.parmGPO2_if(ref store);
        AssertRejected(Find<ctrlAdvTable>(gpo2, "ctrlAdvTableFuel"), 3, 1, "abc", logger);
        AssertRejected((ctrlAdvTable)gpo2.Controls.Find("ctrlAdvTableIgn", true)[0], 3, 1, "abc", logger);
        parmEbcGear gear = new parmEbcGear(ref store);
        AssertRejected(Find<ctrlAdvTable>(gear, "ctrlAdvTableLo"), 2, 1, "abc", logger);
        AssertRejected((ctrlAdvTable)gear.Controls.Find("ctrlAdvTableHi", true)[0], 2, 1, "abc", logger);
        AssertRejected(Find<ctrlAdvTable>(new parmEbcRpm(ref store), "ctrlAdvTableLo"), 1, 0, "abc", logger);
        // A multiplier below zero parses, but is not a valid correction.
        store.AppSettings.correctionUnits_0 = galroVex.Data.CorrectionUnits.multi;
        // In multi units "-1" is rejected, while the VE test shows the same table accepting a
        // negative percentage.
        AssertRejected(Find<ctrlAdvTable>(new parmVeCorrection(ref store), "ctrlAdvTableVEFuel"), 0, 1, "-1", logger);
    }

    [Fact]
    public void SolenoidMaxDutySavesWhenTheCalibrationHasNoMinDuty()
    {
        LoggerService logger;
        EcuDataStore store = SetupDialogTests.NewStore(out logger);
        // EbcMinDuty is set to 0 to give a calibration without a minimum duty.
        store.Definition.EbcMinDuty = 0;
        parmEbcSolenoid parm = new parmEbcSolenoid(ref store);
        TextBox max = Find<TextBox>(parm, "txtbMaxDuty");
        // Focus goes to the box and then to the rbNC button, so leaving the box commits the typed
        // 60.
        max.Focus();
        max.Text = "60";
        parm.Controls.Find("rbNC", true)[0].Focus();
        Assert.Equal(store.PercentToByte(60), store.ReadByte(store.Definition.EbcMaxDuty));
    }

    [Fact]
    public void SolenoidNormallyClosedWrites255()
    {
        LoggerService logger;
        EcuDataStore store = SetupDialogTests.NewStore(out logger);
        // Checking normally closed writes 255 into EbcSolenoidType.
        Find<RadioButton>(new parmEbcSolenoid(ref store), "rbNC").Checked = true;

        Assert.Equal(255, store.ReadByte(store.Definition.EbcSolenoidType));
    }

    [Fact]
    public void VeCorrectionIsStoredInTheChosenUnits()
    {
        LoggerService logger;
        EcuDataStore store = SetupDialogTests.NewStore(out logger);
        store.AppSettings.correctionUnits_0 = galroVex.Data.CorrectionUnits.multi;
        ctrlAdvTable table = Find<ctrlAdvTable>(new parmVeCorrection(ref store), "ctrlAdvTableVEFuel");

        // Cell (0, 1) maps to VeOverheatFuelTemp + 1.
        TypeInto(table, 0, 1, "1.5");
        Assert.Equal(192, store.ReadByte(store.Definition.VeOverheatFuelTemp + 1));
        // In percent a negative correction is valid.
        store.AppSettings.correctionUnits_0 = galroVex.Data.CorrectionUnits.percentage;
        // The units are changed on the same table, which applies them to the next entry.
        Assert.Equal("", TypeInto(table, 0, 1, "-10").ErrorText);
        Assert.Equal(115, store.ReadByte(store.Definition.VeOverheatFuelTemp + 1));
    }

    [Fact]
    public void Gpo2IgnitionEditWritesTiming()
    {
        LoggerService logger;
        EcuDataStore store = SetupDialogTests.NewStore(out logger);
        ctrlAdvTable ign = Find<ctrlAdvTable>(new galroVex.Controls.parmGPO2_if(ref store), "ctrlAdvTableIgn");

        // Column 4, row 1 of the ignition table maps to base_gpo_2_ign + 9.
        TypeInto(ign, 4, 1, "-2.5");
        Assert.Equal(store.ValueToDeg(-2.5f), store.ReadByte(store.Definition.base_gpo_2_ign + 9));
    }
}
