/*
 * Shows two five-column boost target tables keyed by gear, one low and one high, and a single
 * graph that overlays both. Each target cell reads and writes one byte in the shared EcuDataStore
 * at its table's base address plus column plus one. Cells convert between the stored load byte and
 * the displayed boost through the store's conversion methods. Edits and selection changes in
 * either table repaint the graph. Data and ROM change events from the store refresh both tables
 * through the Load handler.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


internal class parmEbcGear : UserControl
{

    #region Constructors
    public parmEbcGear(ref EcuDataStore rm)
    {
        this.dataStore = rm;

        // One method, updateLabels, serves both the DataChanged and RomChanged events; Dispose
        // removes both subscriptions.
        dataStore.DataChanged += new EcuDataStore.DataChangedHandler(updateLabels);
        dataStore.RomChanged += new EcuDataStore.ConnectionChangedHandler(updateLabels);

        // InitializeComponent must run first: it creates both tables and the graph, and also
        // applies designer defaults that the calls below then overwrite.
        InitializeComponent();

        #region ctrlAdvTable ebcGearLo

        ctrlAdvTableLo.SetShowRowHeaders(true);
        ctrlAdvTableLo.SetEditable(true);

        // The grid is two rows by five columns: row 0 shows gear numbers 1 to 5, and row 1 holds
        // one boost target per gear.
        ctrlAdvTableLo.SetRowCount(2);
        ctrlAdvTableLo.SetColumnCount(5);
        // Both tables are configured identically apart from their handlers, so the graph can
        // overlay them on one scale.
        ctrlAdvTableLo.ColumnWidth = 42;
        ctrlAdvTableLo.RowHeaders = new string[] { "Gear", "Target(psi)" };
        

        // Asscociate the event handlers.
        ctrlAdvTableLo.CellValidating += new ctrlAdvTable.CellValidatingHandler(dataGridView1_CellValidating);
        ctrlAdvTableLo.CellValueNeeded += new ctrlAdvTable.CellValueNeededHandler(dataGridView1_CellValueNeeded);
        ctrlAdvTableLo.CellValuePushed += new ctrlAdvTable.CellValuePushedHandler(dataGridView1_CellValuePushed);
        ctrlAdvTableLo.SetShowGraph(true);
        // Replaces the rpm sensor that InitializeComponent sets, so the table tracks gear instead.
        ctrlAdvTableLo.SetSensor(galroVex.Data.Sensors.gear);
        ctrlAdvTableLo.SelectionChanged += new ctrlAdvTable.SelectionChangedHandler(dataGridView1_SelectionChanged);
        // The table is initialized with the store before BuildTable is called; the high table
        // below uses the same order.
        ctrlAdvTableLo.Initialize(ref this.dataStore);
        ctrlAdvTableLo.BuildTable();

        #endregion
        #region ctrlAdvTable ebcGearHi


        ctrlAdvTableHi.SetShowRowHeaders(true);
        ctrlAdvTableHi.SetEditable(true);

        ctrlAdvTableHi.SetRowCount(2);
        ctrlAdvTableHi.SetColumnCount(5);
        ctrlAdvTableHi.ColumnWidth = 42;
        ctrlAdvTableHi.RowHeaders = new string[] { "Gear", "Target(psi)" };


        // Asscociate the event handlers.
        ctrlAdvTableHi.CellValidating += new ctrlAdvTable.CellValidatingHandler(dataGridView2_CellValidating);
        ctrlAdvTableHi.CellValueNeeded += new ctrlAdvTable.CellValueNeededHandler(dataGridView2_CellValueNeeded);
        ctrlAdvTableHi.CellValuePushed += new ctrlAdvTable.CellValuePushedHandler(dataGridView2_CellValuePushed);
        ctrlAdvTableHi.SetShowGraph(true);
        ctrlAdvTableHi.SetSensor(galroVex.Data.Sensors.gear);
        ctrlAdvTableHi.SelectionChanged += new ctrlAdvTable.SelectionChangedHandler(dataGridView2_SelectionChanged);
        ctrlAdvTableHi.Initialize(ref this.dataStore);
        ctrlAdvTableHi.BuildTable();

        #endregion
        #region ctrlAdvGraph ebcGear

        // Graph axis limits are both passed through MbarToBoost, the same conversion used for
        // displayed cell values, so plotted points and axis agree.
        ctrlAdvGraph1.SetMinimum(dataStore.MbarToBoost(dataStore.AppSettings.int_6));
        // The axis maximum is the load for byte value 255, the largest value a stored byte can
        // hold.
        ctrlAdvGraph1.SetMaximum(dataStore.MbarToBoost(dataStore.GetMapLoad(255)));
        ctrlAdvGraph1.SetLabel(ctrlAdvTableLo.RowHeaders[1]);
        // Both tables feed one graph; any edit or selection change in either must invalidate it.
        ctrlAdvGraph1.SetTables(new ctrlAdvTable[] { ctrlAdvTableLo, ctrlAdvTableHi });
        ctrlAdvGraph1.MarkerRadius = 4;
        ctrlAdvGraph1.Initialize(ref this.dataStore, ref dataStore.AppSettings);
        #endregion
    }

    #endregion

#region Event Handlers

void dataGridView2_SelectionChanged(DataGridViewSelectedCellCollection selectedCells)
{
    ctrlAdvGraph1.Invalidate();
}

void dataGridView1_SelectionChanged(DataGridViewSelectedCellCollection selectedCells)
{
    ctrlAdvGraph1.Invalidate();
}

/// <summary>
/// Typed boost text becomes mbar, then a load byte, which is then written. For example, an edit in
/// column 2 writes to EbcGearLo + 3, the third gear's slot. The write is wrapped in an undo step
/// labelled for the low table.
/// </summary>
private void dataGridView1_CellValuePushed(DataGridViewCellValueEventArgs e)
{
    // Push the setting to the data store.
    dataStore.BeginUndoStep("Ebc Gear table Lo");

    // Only row 1 holds editable targets; row 0 is the gear number column header, so pushes to it
    // are ignored.
    if(e.RowIndex == 1)
        dataStore.WriteByte(dataStore.Definition.EbcGearLo + e.ColumnIndex + 1L, dataStore.MbarToLoadByte(dataStore.BoostToMbar(float.Parse(e.Value.ToString()))));
    

    dataStore.EndUndoStep();

    ctrlAdvGraph1.Invalidate();
}

/// <summary>
/// Reads in the reverse order: the stored byte goes through GetMapLoad, then MbarToBoost, and is
/// formatted to two decimals. Because the value is stored as a byte, a pushed value may read back
/// slightly different.
/// </summary>
private void dataGridView1_CellValueNeeded(DataGridViewCellValueEventArgs e)
{
    // Pull the settings from the data store.
    if (e.RowIndex == 0) e.Value = e.ColumnIndex + 1;
    // Gear labels are 1-based (column 0 shows 1), and the target read uses the same base + column
    // + 1 offset as the write.
    if (e.RowIndex == 1) e.Value = dataStore.MbarToBoost(dataStore.GetMapLoad(dataStore.ReadByte(dataStore.Definition.EbcGearLo + e.ColumnIndex + 1L))).ToString("0.00");
}

/// <summary>
/// A row 1 value that IsNumber rejects cancels the edit and sets an error text on the current cell;
/// an accepted value clears that text. Only text that IsNumber accepted reaches float.Parse in the
/// push handler.
/// </summary>
private void dataGridView1_CellValidating(DataGridViewCellValidatingEventArgs e)
{
    // Validate the input
    if(e.RowIndex == 1)
        e.Cancel = !dataStore.IsNumber(e.FormattedValue.ToString());

    if (e.Cancel)
    {
        ctrlAdvTableLo.grid.CurrentCell.ErrorText = "Invalid input";
    }
    else
    {
        ctrlAdvTableLo.grid.CurrentCell.ErrorText = "";
    }
}


/// <summary>
/// Works like the low table's push handler, but writes at EbcGearHi and labels its undo step for
/// the high table.
/// </summary>
void dataGridView2_CellValuePushed(DataGridViewCellValueEventArgs e)
{
    // Push the setting to the data store.
    dataStore.BeginUndoStep("Ebc Gear table Hi");

    if (e.RowIndex == 1)
        dataStore.WriteByte(dataStore.Definition.EbcGearHi + e.ColumnIndex + 1L, dataStore.MbarToLoadByte(dataStore.BoostToMbar(float.Parse(e.Value.ToString()))));

    dataStore.EndUndoStep();

    ctrlAdvGraph1.Invalidate();
}

/// <summary>
/// Same read path as the low table, starting from EbcGearHi + column + 1.
/// </summary>
private void dataGridView2_CellValueNeeded(DataGridViewCellValueEventArgs e)
{
    // Pull the settings from the data store.
    if (e.RowIndex == 0) e.Value = e.ColumnIndex + 1;
    if (e.RowIndex == 1) e.Value = dataStore.MbarToBoost(dataStore.GetMapLoad(dataStore.ReadByte(dataStore.Definition.EbcGearHi + e.ColumnIndex + 1L))).ToString("0.00");
}

/// <summary>
/// Same check as the low table, but the error text goes on the high table's current cell.
/// </summary>
private void dataGridView2_CellValidating(DataGridViewCellValidatingEventArgs e)
{
    // Validate the input
    if (e.RowIndex == 1)
        e.Cancel = !dataStore.IsNumber(e.FormattedValue.ToString());

    if (e.Cancel)
    {
        ctrlAdvTableHi.grid.CurrentCell.ErrorText = "Invalid input";
    }
    else
    {
        ctrlAdvTableHi.grid.CurrentCell.ErrorText = "";
    }
}

private void updateLabels()
{

    // Refresh only when IsRomLoaded reports true; otherwise the tables keep their current values.
    if (!dataStore.IsRomLoaded())
        return;

    // Reuses the Load handler with null arguments, so it must never depend on sender or e.
    parmEbcGear_Load(null,null);

}
#endregion

#region insertcode_method_declarations(galroVex)
/// <summary>
/// Runs on the control's Load event and is also called from updateLabels.
/// </summary>
private void parmEbcGear_Load(object sender, System.EventArgs e)
{
    ctrlAdvTableLo.RefreshTable();
    ctrlAdvTableHi.RefreshTable();

    // Update the graph.
    ctrlAdvGraph1.Invalidate();
}
#endregion

    private System.ComponentModel.IContainer components;
    private GroupBox groupBox1;
    private GroupBox groupBox3;
    private GroupBox groupBox2;
    private ctrlAdvTable ctrlAdvTableLo;
    private ctrlAdvTable ctrlAdvTableHi;
    private GroupBox groupBox4;
    private ctrlAdvGraph ctrlAdvGraph1;
    /// <summary>
    /// The constructor passes this store by ref to both tables and the graph, and all reads, writes
    /// and undo steps in this control go through it.
    /// </summary>
    private EcuDataStore dataStore;

    /// <summary>
    /// The removal lines create new delegates, which still match the ones added in the constructor
    /// because C# delegate equality compares target and method.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (this.components != null))
        {
            dataStore.DataChanged -= new EcuDataStore.DataChangedHandler(updateLabels);
            dataStore.RomChanged -= new EcuDataStore.ConnectionChangedHandler(updateLabels);
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }
    /// <summary>
    /// Sets placeholder values, such as zero rows and columns, the rpm sensor, non-editable tables
    /// and zero graph limits, which the constructor then replaces.
    /// </summary>
    private void InitializeComponent()
        {
        this.components = new System.ComponentModel.Container();
        this.groupBox1 = new GroupBox();
        this.groupBox4 = new GroupBox();
        this.ctrlAdvGraph1 = new ctrlAdvGraph();
        this.groupBox3 = new GroupBox();
        this.ctrlAdvTableHi = new ctrlAdvTable();
        this.groupBox2 = new GroupBox();
        this.ctrlAdvTableLo = new ctrlAdvTable();
        this.groupBox1.SuspendLayout();
        this.groupBox4.SuspendLayout();
        this.groupBox3.SuspendLayout();
        this.groupBox2.SuspendLayout();
        this.SuspendLayout();
        // 
        // groupBox1
        // 
        this.groupBox1.Controls.Add(this.groupBox4);
        this.groupBox1.Controls.Add(this.groupBox3);
        this.groupBox1.Controls.Add(this.groupBox2);
        this.groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
        this.groupBox1.Location = new System.Drawing.Point(0, 0);
        this.groupBox1.Name = "groupBox1";
        this.groupBox1.Size = new System.Drawing.Size(485, 401);
        this.groupBox1.TabIndex = 0;
        this.groupBox1.TabStop = false;
        this.groupBox1.Text = "Ebc Gear Based Target Maps:";
        // 
        // groupBox4
        // 
        this.groupBox4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
        this.groupBox4.Controls.Add(this.ctrlAdvGraph1);
        this.groupBox4.Location = new System.Drawing.Point(9, 183);
        this.groupBox4.Name = "groupBox4";
        this.groupBox4.Size = new System.Drawing.Size(470, 165);
        this.groupBox4.TabIndex = 4;
        this.groupBox4.TabStop = false;
        this.groupBox4.Text = "Ebc Gear Based Target Graph:";
        // 
        // ctrlAdvGraph1
        // 
        this.ctrlAdvGraph1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
        this.ctrlAdvGraph1.SetLabel(null);
        this.ctrlAdvGraph1.Location = new System.Drawing.Point(3, 16);
        this.ctrlAdvGraph1.SetMaximum(0F);
        this.ctrlAdvGraph1.SetMinimum(0F);
        this.ctrlAdvGraph1.Name = "ctrlAdvGraph1";
        this.ctrlAdvGraph1.SetTables(null);
        this.ctrlAdvGraph1.Size = new System.Drawing.Size(464, 146);
        this.ctrlAdvGraph1.TabIndex = 3;
        // 
        // groupBox3
        // 
        this.groupBox3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
        this.groupBox3.Controls.Add(this.ctrlAdvTableHi);
        this.groupBox3.Location = new System.Drawing.Point(9, 101);
        this.groupBox3.Name = "groupBox3";
        this.groupBox3.Size = new System.Drawing.Size(473, 76);
        this.groupBox3.TabIndex = 1;
        this.groupBox3.TabStop = false;
        this.groupBox3.Text = "High Boost Setting:";
        // 
        // ctrlAdvTableHi
        // 
        this.ctrlAdvTableHi.SetColumnCount(0);
        this.ctrlAdvTableHi.SetShowGraph(false);
        this.ctrlAdvTableHi.SetShowSelection(true);
        this.ctrlAdvTableHi.Location = new System.Drawing.Point(6, 19);
        this.ctrlAdvTableHi.Name = "ctrlAdvTableHi";
        this.ctrlAdvTableHi.SetRowCount(0);
        this.ctrlAdvTableHi.SetSensor(galroVex.Data.Sensors.rpm);
        this.ctrlAdvTableHi.SetShowRowHeaders(false);
        this.ctrlAdvTableHi.SetEditable(false);
        this.ctrlAdvTableHi.Size = new System.Drawing.Size(461, 51);
        this.ctrlAdvTableHi.TabIndex = 1;
        // 
        // groupBox2
        // 
        this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
        this.groupBox2.Controls.Add(this.ctrlAdvTableLo);
        this.groupBox2.Location = new System.Drawing.Point(6, 19);
        this.groupBox2.Name = "groupBox2";
        this.groupBox2.Size = new System.Drawing.Size(473, 76);
        this.groupBox2.TabIndex = 0;
        this.groupBox2.TabStop = false;
        this.groupBox2.Text = "Low Boost Setting:";
        // 
        // ctrlAdvTableLo
        // 
        this.ctrlAdvTableLo.SetColumnCount(0);
        this.ctrlAdvTableLo.SetShowGraph(false);
        this.ctrlAdvTableLo.SetShowSelection(true);
        this.ctrlAdvTableLo.Location = new System.Drawing.Point(6, 19);
        this.ctrlAdvTableLo.Name = "ctrlAdvTableLo";
        this.ctrlAdvTableLo.SetRowCount(0);
        this.ctrlAdvTableLo.SetSensor(galroVex.Data.Sensors.rpm);
        this.ctrlAdvTableLo.SetShowRowHeaders(false);
        this.ctrlAdvTableLo.SetEditable(false);
        this.ctrlAdvTableLo.Size = new System.Drawing.Size(461, 51);
        this.ctrlAdvTableLo.TabIndex = 0;
        // 
        // parmEbcGear
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add(this.groupBox1);
        this.Name = "parmEbcGear";
        this.Size = new System.Drawing.Size(485, 401);
        this.Load += new System.EventHandler(this.parmEbcGear_Load);
        this.groupBox1.ResumeLayout(false);
        this.groupBox4.ResumeLayout(false);
        this.groupBox3.ResumeLayout(false);
        this.groupBox2.ResumeLayout(false);
        this.ResumeLayout(false);

    }
}
