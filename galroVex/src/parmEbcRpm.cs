/*
 * A settings panel that edits two rpm-based boost target maps, low and high, each shown as a
 * two-row, eleven-column grid with a shared graph that draws both. The grids hold no data
 * themselves: CellValueNeeded reads bytes from the data store and converts them for display,
 * CellValidating rejects bad text, and CellValuePushed converts the entry back and writes it
 * inside an undo step before repainting the graph. DataChanged and RomChanged both lead to a
 * refresh of the two grids once a ROM is loaded. The constructor must run InitializeComponent
 * before configuring the tables, and must build both tables before handing them to the graph.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using galroVex.Data;


/// <summary>
/// Each grid column maps to two bytes of its table, so 11 columns cover 22 bytes, offsets 0 through
/// 21 from the table base.
/// </summary>
class parmEbcRpm : UserControl
{
   // Methods
   public parmEbcRpm(ref EcuDataStore rm)
   {
      this.dataStore = rm;
      // Both subscriptions are removed in Dispose, but only when components is non-null, which
      // InitializeComponent guarantees once it has run.
      this.dataStore.DataChanged += new EcuDataStore.DataChangedHandler(this.dataStore_Changed);
      this.dataStore.RomChanged += new EcuDataStore.ConnectionChangedHandler(this.dataStore_Changed);
      // InitializeComponent leaves both tables with zero rows and columns, not editable and
      // without row headers, so the settings below must come after it.
      this.InitializeComponent();
      // When either table base is zero, the constructor stops here, so neither table gets its
      // column count, row count, headers or cell handlers, and the graph is never bound to data.
      if (this.dataStore.Definition.EbcRpmLo == 0L || this.dataStore.Definition.EbcRpmHi == 0L)
      {
         return;
      }
      this.ctrlAdvTableLo.SetShowRowHeaders(true);
      this.ctrlAdvTableLo.SetEditable(true);
      this.ctrlAdvTableLo.SetRowCount(2);
      // With 11 columns the last column, index 10, uses base + 20 for rpm and base + 21 for the
      // target.
      this.ctrlAdvTableLo.SetColumnCount(11);
      this.ctrlAdvTableLo.ColumnWidth = 42;
      this.ctrlAdvTableLo.RowHeaders = new string[] { "Rpm", "Target(psi)" };
      this.ctrlAdvTableLo.CellValidating += new ctrlAdvTable.CellValidatingHandler(this.tableLoCellValidating);
      this.ctrlAdvTableLo.CellValueNeeded += new ctrlAdvTable.CellValueNeededHandler(this.tableLoCellValueNeeded);
      this.ctrlAdvTableLo.CellValuePushed += new ctrlAdvTable.CellValuePushedHandler(this.tableLoCellValuePushed);
      this.ctrlAdvTableLo.SetShowSelection(false);
      this.ctrlAdvTableLo.SetShowGraph(true);
      this.ctrlAdvTableLo.SetSensor(Sensors.rpm);
      this.ctrlAdvTableLo.SelectionChanged += new ctrlAdvTable.SelectionChangedHandler(this.tableLoSelectionChanged);
      // The store is passed to the table before BuildTable, matching the order used for both
      // tables.
      this.ctrlAdvTableLo.Initialize(ref this.dataStore);
      this.ctrlAdvTableLo.BuildTable();
      // The high table is configured exactly like the low one, differing only in its handlers.
      this.ctrlAdvTableHi.SetShowRowHeaders(true);
      this.ctrlAdvTableHi.SetEditable(true);
      this.ctrlAdvTableHi.SetRowCount(2);
      this.ctrlAdvTableHi.SetColumnCount(11);
      this.ctrlAdvTableHi.ColumnWidth = 42;
      this.ctrlAdvTableHi.RowHeaders = new string[] { "Rpm", "Target(psi)" };
      this.ctrlAdvTableHi.CellValidating += new ctrlAdvTable.CellValidatingHandler(this.tableHiCellValidating);
      this.ctrlAdvTableHi.CellValueNeeded += new ctrlAdvTable.CellValueNeededHandler(this.tableHiCellValueNeeded);
      this.ctrlAdvTableHi.CellValuePushed += new ctrlAdvTable.CellValuePushedHandler(this.tableHiCellValuePushed);
      this.ctrlAdvTableHi.SetShowSelection(false);
      this.ctrlAdvTableHi.SetShowGraph(true);
      this.ctrlAdvTableHi.SetSensor(Sensors.rpm);
      this.ctrlAdvTableHi.SelectionChanged += new ctrlAdvTable.SelectionChangedHandler(this.tableHiSelectionChanged);
      this.ctrlAdvTableHi.Initialize(ref this.dataStore);
      this.ctrlAdvTableHi.BuildTable();

      // The graph's bounds come from the data store, MbarToBoost of AppSettings.int_6 and of
      // GetMapLoad(0xff). Its label is taken from the Lo table's second header, so both tables
      // share it.
      this.ctrlAdvGraph1.SetMinimum(this.dataStore.MbarToBoost(this.dataStore.AppSettings.int_6));
      this.ctrlAdvGraph1.SetMaximum(this.dataStore.MbarToBoost(this.dataStore.GetMapLoad(0xff)));
      this.ctrlAdvGraph1.SetLabel(this.ctrlAdvTableLo.RowHeaders[1]);
      // Both tables are given to the graph, which is why each table's selection and push handlers
      // invalidate it.
      this.ctrlAdvGraph1.SetTables(new ctrlAdvTable[] { this.ctrlAdvTableLo, this.ctrlAdvTableHi });
      this.ctrlAdvGraph1.Initialize(ref this.dataStore, ref this.dataStore.AppSettings);
   }

   /// <summary>
   /// Removing a newly built delegate with the same target and method detaches the subscription
   /// made in the constructor, so the store stops calling into this control.
   /// </summary>
   protected override void Dispose(bool disposing)
   {
      if (disposing && (this.components != null))
      {
         this.dataStore.DataChanged -= new EcuDataStore.DataChangedHandler(this.dataStore_Changed);
         this.dataStore.RomChanged -= new EcuDataStore.ConnectionChangedHandler(this.dataStore_Changed);
         this.components.Dispose();
      }
      base.Dispose(disposing);
   }

   /// <summary>
   /// Sizes are in hex: the control and panel are 609 by 401 pixels, with the low, high and graph
   /// boxes stacked at y 19, 95 and 171.
   /// </summary>
   private void InitializeComponent()
   {
      this.components = new Container();
      this.panel1 = new Panel();
      this.groupBox1 = new GroupBox();
      this.groupBox4 = new GroupBox();
      this.ctrlAdvGraph1 = new ctrlAdvGraph();
      this.groupBox3 = new GroupBox();
      this.ctrlAdvTableHi = new ctrlAdvTable();
      this.groupBox2 = new GroupBox();
      this.ctrlAdvTableLo = new ctrlAdvTable();
      this.panel1.SuspendLayout();
      this.groupBox1.SuspendLayout();
      this.groupBox4.SuspendLayout();
      this.groupBox3.SuspendLayout();
      this.groupBox2.SuspendLayout();
      base.SuspendLayout();
      this.panel1.AutoScroll = true;
      this.panel1.Controls.Add(this.groupBox1);
      this.panel1.Dock = DockStyle.Fill;
      this.panel1.Location = new Point(0, 0);
      this.panel1.Name = "panel1";
      this.panel1.Size = new Size(0x261, 0x191);
      this.panel1.TabIndex = 0;
      this.groupBox1.Controls.Add(this.groupBox4);
      this.groupBox1.Controls.Add(this.groupBox3);
      this.groupBox1.Controls.Add(this.groupBox2);
      this.groupBox1.Dock = DockStyle.Fill;
      this.groupBox1.Location = new Point(0, 0);
      this.groupBox1.Name = "groupBox1";
      this.groupBox1.Size = new Size(0x261, 0x191);
      this.groupBox1.TabIndex = 1;
      this.groupBox1.TabStop = false;
      this.groupBox1.Text = "Ebc Rpm Based Target Maps:";
      this.groupBox4.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      this.groupBox4.Controls.Add(this.ctrlAdvGraph1);
      this.groupBox4.Location = new Point(6, 0xab);
      this.groupBox4.Name = "groupBox4";
      this.groupBox4.Size = new Size(0x256, 0xa5);
      this.groupBox4.TabIndex = 3;
      this.groupBox4.TabStop = false;
      this.groupBox4.Text = "Ebc Rpm Based Target Graph:";
      this.ctrlAdvGraph1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      this.ctrlAdvGraph1.SetLabel(null);
      this.ctrlAdvGraph1.Location = new Point(3, 0x10);
      this.ctrlAdvGraph1.SetMaximum(0f);
      this.ctrlAdvGraph1.SetMinimum(0f);
      this.ctrlAdvGraph1.Name = "ctrlAdvGraph1";
      this.ctrlAdvGraph1.SetTables(null);
      this.ctrlAdvGraph1.Size = new Size(0x250, 0x92);
      this.ctrlAdvGraph1.TabIndex = 3;
      this.groupBox3.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      this.groupBox3.Controls.Add(this.ctrlAdvTableHi);
      this.groupBox3.Location = new Point(6, 0x5f);
      this.groupBox3.Name = "groupBox3";
      this.groupBox3.Size = new Size(0x256, 70);
      this.groupBox3.TabIndex = 1;
      this.groupBox3.TabStop = false;
      this.groupBox3.Text = "High Boost Setting:";
      this.ctrlAdvTableHi.SetIncrementAmount(1.0);
      this.ctrlAdvTableHi.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      this.ctrlAdvTableHi.SetColumnCount(0);
      this.ctrlAdvTableHi.SetShowGraph(false);
      this.ctrlAdvTableHi.SetShowSelection(true);
      this.ctrlAdvTableHi.Location = new Point(6, 0x13);
      this.ctrlAdvTableHi.Name = "ctrlAdvTableHi";
      this.ctrlAdvTableHi.SetRowCount(0);

      this.ctrlAdvTableHi.SetSensor(Sensors.rpm);

      this.ctrlAdvTableHi.SetShowRowHeaders(false);
      this.ctrlAdvTableHi.SetEditable(false);
      this.ctrlAdvTableHi.Size = new Size(0x24e, 0x2b);
      this.ctrlAdvTableHi.TabIndex = 1;
      this.groupBox2.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      this.groupBox2.Controls.Add(this.ctrlAdvTableLo);
      this.groupBox2.Location = new Point(6, 0x13);
      this.groupBox2.Name = "groupBox2";
      this.groupBox2.Size = new Size(0x256, 70);
      this.groupBox2.TabIndex = 0;
      this.groupBox2.TabStop = false;
      this.groupBox2.Text = "Low Boost Setting:";
      this.ctrlAdvTableLo.SetIncrementAmount(1.0);
      this.ctrlAdvTableLo.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      this.ctrlAdvTableLo.SetColumnCount(0);
      this.ctrlAdvTableLo.SetShowGraph(false);
      this.ctrlAdvTableLo.SetShowSelection(true);
      this.ctrlAdvTableLo.Location = new Point(6, 0x13);
      this.ctrlAdvTableLo.Name = "ctrlAdvTableLo";
      this.ctrlAdvTableLo.SetRowCount(0);
      this.ctrlAdvTableLo.SetSensor(Sensors.rpm);
      this.ctrlAdvTableLo.SetShowRowHeaders(false);
      this.ctrlAdvTableLo.SetEditable(false);
      this.ctrlAdvTableLo.Size = new Size(0x24e, 0x2b);
      this.ctrlAdvTableLo.TabIndex = 0;
      base.AutoScaleDimensions = new SizeF(6f, 13f);
      base.AutoScaleMode = AutoScaleMode.Font;
      base.Controls.Add(this.panel1);
      base.Name = "parmEbcRpm";
      base.Size = new Size(0x261, 0x191);
      base.Load += new EventHandler(this.parmEbcRpm_Load);
      this.panel1.ResumeLayout(false);
      this.groupBox1.ResumeLayout(false);
      this.groupBox4.ResumeLayout(false);
      this.groupBox3.ResumeLayout(false);
      this.groupBox2.ResumeLayout(false);
      base.ResumeLayout(false);
   }

   /// <summary>
   /// Any selection change in the low table repaints the graph.
   /// </summary>
   private void tableLoSelectionChanged(DataGridViewSelectedCellCollection selectedCells)
   {
      this.ctrlAdvGraph1.Invalidate();
   }

   /// <summary>
   /// Same repaint for the high table.
   /// </summary>
   private void tableHiSelectionChanged(DataGridViewSelectedCellCollection selectedCells)
   {
      this.ctrlAdvGraph1.Invalidate();
   }

   private void tableLoCellValuePushed(DataGridViewCellValueEventArgs e)
   {
      // BeginUndoStep runs before the write and EndUndoStep after it, so every pushed cell sits
      // between this pair and carries the table's name.
      this.dataStore.BeginUndoStep("Ebc Rpm table Lo");
      // Row 0 uses int.Parse and row 1 float.Parse, relying on tableLoCellValidating having
      // accepted the text first. Any other row writes nothing, yet the undo step is still opened
      // and closed.
      if (e.RowIndex == 0)
      {
         // Each column owns two adjacent calibration cells from EbcRpmLo: the rpm key at base +
         // 2*column and the target at base + 2*column + 1. Example: column 3 writes its rpm at
         // base + 6 and its target at base + 7.
         this.dataStore.WriteByte(this.dataStore.Definition.EbcRpmLo + (e.ColumnIndex * 2L), this.dataStore.RpmToByte(int.Parse(e.Value.ToString())));
      }
      else if (e.RowIndex == 1)
      {
         // The typed psi value passes through BoostToMbar and MbarToLoadByte on the way to the stored
         // cell. The read path in tableLoCellValueNeeded applies GetMapLoad and MbarToBoost, so
         // changes to either chain should keep the two in step.
         this.dataStore.WriteByte((this.dataStore.Definition.EbcRpmLo + (e.ColumnIndex * 2L)) + 1L, this.dataStore.MbarToLoadByte(this.dataStore.BoostToMbar(float.Parse(e.Value.ToString()))));
      }
      this.dataStore.EndUndoStep();
      // The graph repaints after the undo step closes so it reflects the written byte.
      this.ctrlAdvGraph1.Invalidate();
   }

   private void tableLoCellValueNeeded(DataGridViewCellValueEventArgs e)
   {
      // Row 0 shows ByteToRpm of the stored byte; the value goes straight into e.Value without
      // formatting here.
      if (e.RowIndex == 0)
      {
         // Row 0 reads the rpm key at even offsets and row 1 reads the target at odd offsets,
         // matching the layout written in tableLoCellValuePushed.
         e.Value = this.dataStore.ByteToRpm(this.dataStore.ReadByte(this.dataStore.Definition.EbcRpmLo + (e.ColumnIndex * 2)));
      }
      else if (e.RowIndex == 1)
      {
         e.Value = this.dataStore.MbarToBoost(this.dataStore.GetMapLoad(this.dataStore.ReadByte((this.dataStore.Definition.EbcRpmLo + (e.ColumnIndex * 2L)) + 1L)));
      }
   }

   /// <summary>
   /// Row 0 must pass IsInteger and row 1 IsNumber, mirroring the int.Parse and float.Parse used
   /// when the value is pushed.
   /// </summary>
   private void tableLoCellValidating(DataGridViewCellValidatingEventArgs e)
   {
      if (e.RowIndex == 0)
      {
         e.Cancel = !this.dataStore.IsInteger(e.FormattedValue.ToString());
      }
      else if (e.RowIndex == 1)
      {
         e.Cancel = !this.dataStore.IsNumber(e.FormattedValue.ToString());
      }
      // Setting Cancel keeps the edit open, and ErrorText marks the cell until a later valid entry
      // clears it.
      if (e.Cancel)
      {
         // CurrentCell is taken to be the cell being validated, since the event args are not used
         // to locate it.
         this.ctrlAdvTableLo.grid.CurrentCell.ErrorText = "Invalid input";
      }
      else
      {
         this.ctrlAdvTableLo.grid.CurrentCell.ErrorText = "";
      }
   }

   /// <summary>
   /// Mirrors tableLoCellValuePushed against EbcRpmHi; the distinct undo name tells the two tables
   /// apart in the undo history.
   /// </summary>
   private void tableHiCellValuePushed(DataGridViewCellValueEventArgs e)
   {
      this.dataStore.BeginUndoStep("Ebc Rpm table Hi");
      if (e.RowIndex == 0)
      {
         // Same two-cells-per-column layout as the low table, but based on EbcRpmHi.
         this.dataStore.WriteByte(this.dataStore.Definition.EbcRpmHi + (e.ColumnIndex * 2L), this.dataStore.RpmToByte(int.Parse(e.Value.ToString())));
      }
      else if (e.RowIndex == 1)
      {
         this.dataStore.WriteByte((this.dataStore.Definition.EbcRpmHi + (e.ColumnIndex * 2L)) + 1L, this.dataStore.MbarToLoadByte(this.dataStore.BoostToMbar(float.Parse(e.Value.ToString()))));
      }
      this.dataStore.EndUndoStep();
      this.ctrlAdvGraph1.Invalidate();
   }

   /// <summary>
   /// Mirrors tableLoCellValueNeeded, reading from EbcRpmHi.
   /// </summary>
   private void tableHiCellValueNeeded(DataGridViewCellValueEventArgs e)
   {
      if (e.RowIndex == 0)
      {
         e.Value = this.dataStore.ByteToRpm(this.dataStore.ReadByte(this.dataStore.Definition.EbcRpmHi + (e.ColumnIndex * 2)));
      }
      else if (e.RowIndex == 1)
      {
         e.Value = this.dataStore.MbarToBoost(this.dataStore.GetMapLoad(this.dataStore.ReadByte((this.dataStore.Definition.EbcRpmHi + (e.ColumnIndex * 2L)) + 1L)));
      }
   }

   /// <summary>
   /// Same rules as tableLoCellValidating, with errors shown on the high table's grid.
   /// </summary>
   private void tableHiCellValidating(DataGridViewCellValidatingEventArgs e)
   {
      if (e.RowIndex == 0)
      {
         e.Cancel = !this.dataStore.IsInteger(e.FormattedValue.ToString());
      }
      else if (e.RowIndex == 1)
      {
         e.Cancel = !this.dataStore.IsNumber(e.FormattedValue.ToString());
      }
      if (e.Cancel)
      {
         this.ctrlAdvTableHi.grid.CurrentCell.ErrorText = "Invalid input";
      }
      else
      {
         this.ctrlAdvTableHi.grid.CurrentCell.ErrorText = "";
      }
   }

   /// <summary>
   /// This is subscribed to both DataChanged and RomChanged. It reloads the tables only when IsRomLoaded
   /// returns true; otherwise the grids are left as they are.
   /// </summary>
   private void dataStore_Changed()
   {
      if (!this.dataStore.IsRomLoaded())
      {
         return;
      }
      // Reuses the Load handler so that a load and a store change refresh the tables in the same
      // way.
      this.parmEbcRpm_Load(null, null);
      // The graph is repainted after both tables refresh, because it draws from them.
      this.ctrlAdvGraph1.Invalidate();
   }

   /// <summary>
   /// Also called with null arguments from dataStore_Changed, so sender and e must not be used
   /// here.
   /// </summary>
   private void parmEbcRpm_Load(object sender, EventArgs e)
   {
      // Both tables refresh on every call, low first, then high.
      this.ctrlAdvTableLo.RefreshTable();
      this.ctrlAdvTableHi.RefreshTable();

   }

   // Fields
   private IContainer components;
   private Panel panel1;
   private GroupBox groupBox1;
   private GroupBox groupBox3;
   private ctrlAdvTable ctrlAdvTableHi;
   private GroupBox groupBox2;
   private ctrlAdvTable ctrlAdvTableLo;
   private GroupBox groupBox4;
   private ctrlAdvGraph ctrlAdvGraph1;
   /// <summary>
   /// Shared by every handler here and passed by ref to both tables and the graph during
   /// construction.
   /// </summary>
   private EcuDataStore dataStore;
}
