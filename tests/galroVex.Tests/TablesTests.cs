/*
 * Drives the tables window on its own, over a store built in the constructor with no tune loaded.
 * OpenTune writes a 32 KB image in which every cell of tables 0 to 3 holds row * 10 + column, so
 * each test can predict a cell's byte from its place. Cell reads bytes back, Select marks grid
 * cells, and QuickAdjust applies the quick-adjust dialog to the selection. xUnit builds a new
 * instance for each test, and Dispose closes that instance's window.
 */
using System;
using System.Windows.Forms;
using Xunit;

public class TablesTests : IDisposable
{
    private AppConfig config = new AppConfig();
    private EcuDataStore store;
    private LoggerService logger;
    private FrmGridChart window = new FrmGridChart();
    private DataGridView grid;

    // The tables window on a store without a tune, as it opens at start-up.
    public TablesTests()
    {
        LicenseManager licence = new LicenseManager();
        this.store = new EcuDataStore(ref this.config, ref licence);
        this.logger = new LoggerService(this.store);
        ConnectionSettings connection = new ConnectionSettings();
        ToolsHelper tools = null;
        CalibrationController calibration = null;
        // Tools and calibration are left null, so only the store, logger and connection are live
        // behind the window.
        this.store.Initialize(ref this.logger, ref connection, ref tools);
        this.window.Initialize(ref this.store, ref this.config, ref connection, ref calibration, ref this.logger, null);
        // The window is shown so the grid and graph have handles and sizes for selecting, editing
        // and DrawToBitmap.
        this.window.Show();
        this.grid = this.window.ctrlGrid.grid;
    }

    public void Dispose()
    {
        this.window.Dispose();
    }

    // A tune whose tables hold row * 10 + column, on rising rpm and load axes.
    private void OpenTune()
    {
        byte[] image = new byte[32768];
        RomDefinition map = this.store.Definition;
        for (int i = 0; i < 24; i++)
        {
            // Axis byte i is 10 + 8i for rpm and 20 + 9i for load, so both axes rise across their
            // 24 entries.
            image[map.PrimaryRpmAxis + i] = (byte)(10 + i * 8);
            image[map.PrimaryLoadAxis + i] = (byte)(20 + i * 9);
        }
        for (int table = 0; table < 4; table++)
        {
            for (int cell = 0; cell < 20 * 24; cell++)
            {
                // Tables are 20 rows of 24 bytes; cell 50 is row 2, column 2 and gets 2 * 10 + 2 =
                // 22.
                image[this.store.TableAddress(table) + cell] = (byte)(cell / 24 * 10 + cell % 24);
            }
        }
        this.store.update_rom(image, false);
    }

    private byte Cell(int table, int row, int column)
    {
        return this.store.ReadByte(this.store.TableAddress(table) + row * 24 + column);
    }

    /// <summary>
    /// Takes (column, row) pairs, the order of the DataGridView indexer, whereas Cell takes the row
    /// before the column.
    /// </summary>
    private void Select(params int[] columnRowPairs)
    {
        this.grid.ClearSelection();
        for (int i = 0; i < columnRowPairs.Length; i += 2)
        {
            this.grid[columnRowPairs[i], columnRowPairs[i + 1]].Selected = true;
        }
    }

    private void QuickAdjust(AdjustDirection direction)
    {
        frmQuickAdjust dialog = new frmQuickAdjust();
        dialog.Initialize(ref this.store);
        dialog.SetDirection(direction);
        // Calls the OK handler directly, so the adjustment runs on the current selection without
        // the dialog being shown.
        dialog.btnOk_Click(null, null);
    }

    [Fact]
    public void EmptyWithoutATuneAndFollowsOpenAndClose()
    {
        Assert.Equal(0, this.grid.RowCount);
        this.OpenTune();
        Assert.Equal(20, this.grid.RowCount);
        Assert.Equal(this.config.GetLoadColumnCount(), this.grid.ColumnCount);
        // Column 2, row 1 holds 1 * 10 + 2 = 12.
        Assert.Equal("12", this.grid[2, 1].FormattedValue);
        Assert.Equal(this.store.GetLoad(3).ToString(), this.grid.Columns[3].HeaderText);
        this.store.CloseRom();
        Assert.Equal(0, this.grid.RowCount);
    }

    [Fact]
    public void GraphDrawsATableWithNoPositiveValue()
    {
        this.OpenTune();
        for (int cell = 0; cell < 20 * 24; cell++)
        {
            this.store.WriteByte(this.store.TableAddress(0) + cell, 0);
        }
        Control graph = this.window.Controls.Find("ctrlMapGraph3D", true)[0];
        using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(graph.Width, graph.Height))
        {
            graph.DrawToBitmap(bitmap, graph.ClientRectangle);
            // The flat surface of zeros is drawn in the colour of 0, blue.
            bool blue = false;
            for (int x = 0; x < bitmap.Width && !blue; x += 2)
            {
                for (int y = 0; y < bitmap.Height && !blue; y += 2)
                {
                    blue = bitmap.GetPixel(x, y).ToArgb() == System.Drawing.Color.Blue.ToArgb();
                }
            }
            Assert.True(blue);
        }
    }

    [Fact]
    public void EditWritesTheTableByteAndUndoes()
    {
        this.OpenTune();
        this.grid.CurrentCell = this.grid[3, 2];
        this.grid.BeginEdit(true);
        this.grid.EditingControl.Text = "77";
        this.grid.EndEdit();
        Assert.Equal(77, this.Cell(0, 2, 3));
        this.logger.Undo();
        // Row 2, column 3 held 2 * 10 + 3 = 23 before the edit.
        Assert.Equal(23, this.Cell(0, 2, 3));
    }

    [Fact]
    public void CopyAndPasteMoveTheSelectedBlock()
    {
        this.OpenTune();
        this.Select(0, 0, 1, 0, 0, 1, 1, 1);
        this.window.CopySelection();
        this.Select(5, 5);
        this.window.PasteClipboard();
        // The 2 x 2 block 0, 1, 10, 11 lands with its top-left at row 5, column 5. Row 5, column 7
        // keeps its own 57, so nothing outside the block is written.
        Assert.Equal(new byte[] { 0, 1, 10, 11 }, new byte[] { this.Cell(0, 5, 5), this.Cell(0, 5, 6), this.Cell(0, 6, 5), this.Cell(0, 6, 6) });
        Assert.Equal(57, this.Cell(0, 5, 7));
    }

    [Fact]
    public void QuickAdjustRaisesTheSelectedFuelCellsByTheFuelValue()
    {
        this.OpenTune();
        this.config.float_2 = 3f;
        this.Select(2, 3, 4, 3);
        this.QuickAdjust(AdjustDirection.Increase);
        // Only columns 2 and 4 of row 3 are selected: 32 and 34 gain the fuel step of 3, while the
        // unselected 33 between them stays.
        Assert.Equal(new byte[] { 35, 33, 37 }, new byte[] { this.Cell(0, 3, 2), this.Cell(0, 3, 3), this.Cell(0, 3, 4) });
    }

    [Fact]
    public void QuickAdjustLowersByPercentWhenFuelIsShownAsInjectorTime()
    {
        this.OpenTune();
        this.store.SetFuelDisplayMode(FuelDisplayMode.fuelInjDur);
        this.config.float_1 = 10f;
        this.Select(0, 10);
        this.QuickAdjust(AdjustDirection.Decrease);
        // Row 10, column 0 holds 100; in injector-time mode float_1 is taken as a percentage, so
        // 100 less 10 % gives 90.
        Assert.Equal(90, this.Cell(0, 10, 0));
    }

    [Fact]
    public void ChosenIgnitionTableIsShownAndAdjustedInDegrees()
    {
        this.OpenTune();
        ComboBox tables = (ComboBox)this.window.Controls.Find("cmbTable", true)[0];
        tables.SelectedIndex = 2;
        // Row 2, column 4 of table 2 holds 24, shown as (24 - 20) * 0.5 = 2 degrees.
        Assert.Equal(((24 - 20) * 0.5).ToString(), this.grid[4, 2].FormattedValue);
        this.config.float_0 = 1f;
        this.Select(4, 2);
        this.QuickAdjust(AdjustDirection.Increase);
        Assert.Equal(26, this.Cell(2, 2, 4));
        // A 1-degree step at 0.5 degrees per byte raises 24 to 26 in the chosen table only, and
        // table 0 keeps 24.
        Assert.Equal(24, this.Cell(0, 2, 4));
    }
}
