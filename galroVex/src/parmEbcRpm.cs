using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using galroVex.Data;


class parmEbcRpm : UserControl
{
   // Methods
   public parmEbcRpm(ref EcuDataStore rm)
   {
      this.dataStore = rm;
      this.dataStore.DataChanged += new EcuDataStore.DataChangedHandler(this.dataStore_Changed);
      this.dataStore.Event_4 += new EcuDataStore.ConnectionChangedHandler(this.dataStore_Changed);
      this.InitializeComponent();
      // When either table base is zero, the constructor stops here, so neither table gets its
      // column count, row count, headers or cell handlers, and the graph is never bound to data.
      if (this.dataStore.Definition.long_260 == 0L || this.dataStore.Definition.long_261 == 0L)
      {
         return;
      }
      this.ctrlAdvTableLo.method_19(true);
      this.ctrlAdvTableLo.method_17(true);
      this.ctrlAdvTableLo.method_6(2);
      this.ctrlAdvTableLo.method_4(11);
      this.ctrlAdvTableLo.int_2 = 42;
      this.ctrlAdvTableLo.string_1 = new string[] { "Rpm", "Target(psi)" };
      this.ctrlAdvTableLo.Event_2 += new ctrlAdvTable.CellValidatingHandler(this.tableLoCellValidating);
      this.ctrlAdvTableLo.Event_0 += new ctrlAdvTable.CellValueNeededHandler(this.tableLoCellValueNeeded);
      this.ctrlAdvTableLo.Event_1 += new ctrlAdvTable.CellValuePushedHandler(this.tableLoCellValuePushed);
      this.ctrlAdvTableLo.method_23(false);
      this.ctrlAdvTableLo.method_21(true);
      this.ctrlAdvTableLo.method_25(Sensors.rpm);
      this.ctrlAdvTableLo.Event_3 += new ctrlAdvTable.SelectionChangedHandler(this.tableLoSelectionChanged);
      this.ctrlAdvTableLo.method_1(ref this.dataStore);
      this.ctrlAdvTableLo.method_28();
      this.ctrlAdvTableHi.method_19(true);
      this.ctrlAdvTableHi.method_17(true);
      this.ctrlAdvTableHi.method_6(2);
      this.ctrlAdvTableHi.method_4(11);
      this.ctrlAdvTableHi.int_2 = 42;
      this.ctrlAdvTableHi.string_1 = new string[] { "Rpm", "Target(psi)" };
      this.ctrlAdvTableHi.Event_2 += new ctrlAdvTable.CellValidatingHandler(this.tableHiCellValidating);
      this.ctrlAdvTableHi.Event_0 += new ctrlAdvTable.CellValueNeededHandler(this.tableHiCellValueNeeded);
      this.ctrlAdvTableHi.Event_1 += new ctrlAdvTable.CellValuePushedHandler(this.tableHiCellValuePushed);
      this.ctrlAdvTableHi.method_23(false);
      this.ctrlAdvTableHi.method_21(true);
      this.ctrlAdvTableHi.method_25(Sensors.rpm);
      this.ctrlAdvTableHi.Event_3 += new ctrlAdvTable.SelectionChangedHandler(this.tableHiSelectionChanged);
      this.ctrlAdvTableHi.method_1(ref this.dataStore);
      this.ctrlAdvTableHi.method_28();

      // The graph's bounds come from the data store, method_245 of class22_0.int_6 and of
      // GetMapLoad(0xff). Its label is taken from the Lo table's second header, so both tables
      // share it.
      this.ctrlAdvGraph1.method_4(this.dataStore.method_245(this.dataStore.class22_0.int_6));
      this.ctrlAdvGraph1.method_6(this.dataStore.method_245(this.dataStore.GetMapLoad(0xff)));
      this.ctrlAdvGraph1.method_8(this.ctrlAdvTableLo.string_1[1]);
      this.ctrlAdvGraph1.method_2(new ctrlAdvTable[] { this.ctrlAdvTableLo, this.ctrlAdvTableHi });
      this.ctrlAdvGraph1.method_0(ref this.dataStore, ref this.dataStore.class22_0);
   }

   protected override void Dispose(bool disposing)
   {
      if (disposing && (this.components != null))
      {
         this.dataStore.DataChanged -= new EcuDataStore.DataChangedHandler(this.dataStore_Changed);
         this.dataStore.Event_4 -= new EcuDataStore.ConnectionChangedHandler(this.dataStore_Changed);
         this.components.Dispose();
      }
      base.Dispose(disposing);
   }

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
      this.ctrlAdvGraph1.method_8(null);
      this.ctrlAdvGraph1.Location = new Point(3, 0x10);
      this.ctrlAdvGraph1.method_6(0f);
      this.ctrlAdvGraph1.method_4(0f);
      this.ctrlAdvGraph1.Name = "ctrlAdvGraph1";
      this.ctrlAdvGraph1.method_2(null);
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
      this.ctrlAdvTableHi.method_4(0);
      this.ctrlAdvTableHi.method_21(false);
      this.ctrlAdvTableHi.method_23(true);
      this.ctrlAdvTableHi.Location = new Point(6, 0x13);
      this.ctrlAdvTableHi.Name = "ctrlAdvTableHi";
      this.ctrlAdvTableHi.method_6(0);

      this.ctrlAdvTableHi.method_25(Sensors.rpm);

      this.ctrlAdvTableHi.method_19(false);
      this.ctrlAdvTableHi.method_17(false);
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
      this.ctrlAdvTableLo.method_4(0);
      this.ctrlAdvTableLo.method_21(false);
      this.ctrlAdvTableLo.method_23(true);
      this.ctrlAdvTableLo.Location = new Point(6, 0x13);
      this.ctrlAdvTableLo.Name = "ctrlAdvTableLo";
      this.ctrlAdvTableLo.method_6(0);
      this.ctrlAdvTableLo.method_25(Sensors.rpm);
      this.ctrlAdvTableLo.method_19(false);
      this.ctrlAdvTableLo.method_17(false);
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

   private void tableLoSelectionChanged(DataGridViewSelectedCellCollection selectedCells)
   {
      this.ctrlAdvGraph1.Invalidate();
   }

   private void tableHiSelectionChanged(DataGridViewSelectedCellCollection selectedCells)
   {
      this.ctrlAdvGraph1.Invalidate();
   }

   private void tableLoCellValuePushed(DataGridViewCellValueEventArgs e)
   {
      // method_155 runs before the write and method_153 after it, so every pushed cell sits
      // between this pair and carries the table's name.
      this.dataStore.method_155("Ebc Rpm table Lo");
      if (e.RowIndex == 0)
      {
         // Each column owns two adjacent calibration cells from long_260: the rpm key at base +
         // 2*column and the target at base + 2*column + 1. Example: column 3 writes its rpm at
         // base + 6 and its target at base + 7.
         this.dataStore.method_149(this.dataStore.Definition.long_260 + (e.ColumnIndex * 2L), this.dataStore.method_217(int.Parse(e.Value.ToString())));
      }
      else if (e.RowIndex == 1)
      {
         // The typed psi value passes through method_250 and method_226 on the way to the stored
         // cell. The read path in tableLoCellValueNeeded applies GetMapLoad and method_245, so
         // changes to either chain should keep the two in step.
         this.dataStore.method_149((this.dataStore.Definition.long_260 + (e.ColumnIndex * 2L)) + 1L, this.dataStore.method_226(this.dataStore.method_250(float.Parse(e.Value.ToString()))));
      }
      this.dataStore.method_153();
      this.ctrlAdvGraph1.Invalidate();
   }

   private void tableLoCellValueNeeded(DataGridViewCellValueEventArgs e)
   {
      if (e.RowIndex == 0)
      {
         // Row 0 reads the rpm key at even offsets and row 1 reads the target at odd offsets,
         // matching the layout written in tableLoCellValuePushed.
         e.Value = this.dataStore.method_187(this.dataStore.method_150(this.dataStore.Definition.long_260 + (e.ColumnIndex * 2)));
      }
      else if (e.RowIndex == 1)
      {
         e.Value = this.dataStore.method_245(this.dataStore.GetMapLoad(this.dataStore.method_150((this.dataStore.Definition.long_260 + (e.ColumnIndex * 2L)) + 1L)));
      }
   }

   private void tableLoCellValidating(DataGridViewCellValidatingEventArgs e)
   {
      if (e.RowIndex == 0)
      {
         e.Cancel = !this.dataStore.method_256(e.FormattedValue.ToString());
      }
      else if (e.RowIndex == 1)
      {
         e.Cancel = !this.dataStore.method_252(e.FormattedValue.ToString());
      }
      if (e.Cancel)
      {
         this.ctrlAdvTableLo.grid.CurrentCell.ErrorText = "Invalid input";
      }
      else
      {
         this.ctrlAdvTableLo.grid.CurrentCell.ErrorText = "";
      }
   }

   private void tableHiCellValuePushed(DataGridViewCellValueEventArgs e)
   {
      this.dataStore.method_155("Ebc Rpm table Hi");
      if (e.RowIndex == 0)
      {
         // Same two-cells-per-column layout as the low table, but based on long_261.
         this.dataStore.method_149(this.dataStore.Definition.long_261 + (e.ColumnIndex * 2L), this.dataStore.method_217(int.Parse(e.Value.ToString())));
      }
      else if (e.RowIndex == 1)
      {
         this.dataStore.method_149((this.dataStore.Definition.long_261 + (e.ColumnIndex * 2L)) + 1L, this.dataStore.method_226(this.dataStore.method_250(float.Parse(e.Value.ToString()))));
      }
      this.dataStore.method_153();
      this.ctrlAdvGraph1.Invalidate();
   }

   private void tableHiCellValueNeeded(DataGridViewCellValueEventArgs e)
   {
      if (e.RowIndex == 0)
      {
         e.Value = this.dataStore.method_187(this.dataStore.method_150(this.dataStore.Definition.long_261 + (e.ColumnIndex * 2)));
      }
      else if (e.RowIndex == 1)
      {
         e.Value = this.dataStore.method_245(this.dataStore.GetMapLoad(this.dataStore.method_150((this.dataStore.Definition.long_261 + (e.ColumnIndex * 2L)) + 1L)));
      }
   }

   private void tableHiCellValidating(DataGridViewCellValidatingEventArgs e)
   {
      if (e.RowIndex == 0)
      {
         e.Cancel = !this.dataStore.method_256(e.FormattedValue.ToString());
      }
      else if (e.RowIndex == 1)
      {
         e.Cancel = !this.dataStore.method_252(e.FormattedValue.ToString());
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
   /// This is subscribed to both DataChanged and Event_4. It reloads the tables only when IsRomLoaded
   /// returns true; otherwise the grids are left as they are.
   /// </summary>
   private void dataStore_Changed()
   {
      if (!this.dataStore.IsRomLoaded())
      {
         return;
      }
      this.parmEbcRpm_Load(null, null);
      this.ctrlAdvGraph1.Invalidate();
   }

   /// <summary>
   /// Also called with null arguments from dataStore_Changed, so sender and e must not be used
   /// here.
   /// </summary>
   private void parmEbcRpm_Load(object sender, EventArgs e)
   {
      this.ctrlAdvTableLo.method_26();
      this.ctrlAdvTableHi.method_26();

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
   private EcuDataStore dataStore;
}
