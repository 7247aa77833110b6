/*
 * Shows GPO 2 fuel and ignition corrections as two editable tables of 2 rows by 11 columns. Every
 * cell maps straight onto bytes of the shared EcuDataStore. CellValueNeeded reads and converts a
 * value for display, CellValidating rejects bad text, and CellValuePushed converts the edit and
 * writes it inside an undo step. Row 0 of each table holds rpm break-points and row 1 holds the
 * trim. The store's DataChanged and RomChanged events rerun the Load handler, so both tables
 * refresh and the fuel caption follows the loaded file version.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using galroVex.Data;

namespace galroVex.Controls
{
    internal class parmGPO2_if : UserControl
    {
        /// <summary>
        /// Every read and write in this control goes through this store. The constructor subscribes
        /// to its change events and Dispose removes those handlers again.
        /// </summary>
        EcuDataStore m_def;
        bool m_user_input;

        private IContainer components;
        private Panel panel1;
        private GroupBox groupBox1;
        private GroupBox groupBox2;
        private ctrlAdvTable ignitionTrimAdvTable;
        private GroupBox groupBox3;
        private ctrlAdvTable fuelTrimAdvTable;
        private GroupBox grpGraph;

        internal parmGPO2_if(ref EcuDataStore def)
        {
            this.m_def = def;
            m_def.DataChanged += Definition_OnChanged;
            m_def.RomChanged += Definition_OnChanged;

            InitializeComponent();

            // These settings must follow InitializeComponent, which leaves both tables with zero
            // rows and columns, read-only and without a graph; the calls here override those
            // defaults.
            ignitionTrimAdvTable.SetShowRowHeaders(true);
            ignitionTrimAdvTable.SetEditable(true);
            ignitionTrimAdvTable.SetRowCount(2);
            ignitionTrimAdvTable.SetColumnCount(11);
            ignitionTrimAdvTable.ColumnWidth = 38;
            ignitionTrimAdvTable.RowHeaders = new string[] { "Engine Speed (rpm)", "Ignition" };
            ignitionTrimAdvTable.CellValidating += ignitionTrimAdvTable_CellValidating;
            ignitionTrimAdvTable.CellValueNeeded += ignitionTrimAdvTable_CellValueNeeded;
            ignitionTrimAdvTable.CellValuePushed += ignitionTrimAdvTable_CellValuePushed;

            fuelTrimAdvTable.SetShowGraph(true);
            fuelTrimAdvTable.SetSensor(Sensors.rpm);
            fuelTrimAdvTable.SetShowSelection(false);
            fuelTrimAdvTable.SetShowRowHeaders(true);
            fuelTrimAdvTable.SetEditable(true);
            fuelTrimAdvTable.SetRowCount(2);
            fuelTrimAdvTable.SetColumnCount(11);
            fuelTrimAdvTable.ColumnWidth = 38;
            fuelTrimAdvTable.RowHeaders = new string[] { "Engine Speed (rpm)", "Fuel Value" };
            fuelTrimAdvTable.CellValidating += fuelTrimAdvTable_CellValidating;
            fuelTrimAdvTable.CellValueNeeded += fuelTrimAdvTable_CellValueNeeded;
            fuelTrimAdvTable.CellValuePushed += fuelTrimAdvTable_CellValuePushed;

            ignitionTrimAdvTable.SetShowGraph(true);
            ignitionTrimAdvTable.SetSensor(Sensors.rpm);
            ignitionTrimAdvTable.SetShowSelection(false);

            // When the store reports the output and config addresses as unsupported, the whole GPO
            // 2 group is disabled and neither table is reset or bound to the store.
            groupBox1.Enabled = m_def.AreAddressesSupported(new long[] { m_def.Definition.base_gpo_2_output, m_def.Definition.base_gpo_2_config });

            if (groupBox1.Enabled)
            {
                fuelTrimAdvTable.ResetTable();
                fuelTrimAdvTable.Initialize(ref m_def);

                ignitionTrimAdvTable.ResetTable();
                ignitionTrimAdvTable.Initialize(ref m_def);
            }
        }

        private void fuelTrimAdvTable_CellValuePushed(DataGridViewCellValueEventArgs e)
        {
            // The table is flagged as modified before the buffer write. EndUndoStep runs after
            // the write whichever row was edited, and it also runs for rows outside 0 and 1.
            m_def.BeginUndoStep("GPO 2 Fuel Trim", false);
            // Each fuel column takes 3 bytes from base_gpo_2_fuel: the rpm byte, then the fuel
            // value. For example, column 4 uses base+12 for rpm and base+13 for fuel.
            if (e.RowIndex == 0) //rpm
            {
                // The row 0 rpm break-point is written with WriteByte, while the fuel value below
                // uses WriteBuf.
                m_def.WriteByte(m_def.Definition.base_gpo_2_fuel + e.ColumnIndex * 3, m_def.RpmToByte(int.Parse(e.Value.ToString())));
            }
            else if (e.RowIndex == 1) //fuel
            {
                // The input is scaled by 4 and truncated toward zero: 3.3 gives 13 (from 13.2),
                // and -2.5 gives -10.
                long trimBits = (long)(float.Parse(e.Value.ToString()) * 4);

                // From file version 54 the trim is stored offset by 32768, so 13 becomes 32781 and
                // -10 becomes 32758. Older files get the scaled value unchanged.
                if (m_def.LoadedFileVersion() >= 54)
                {
                    if (trimBits >= 0)
                        trimBits += 32768;
                    else
                        trimBits = 32768 - (trimBits * -1);
                }

                m_def.WriteBuf(m_def.Definition.base_gpo_2_fuel + (e.ColumnIndex * 3) + 1, trimBits);
            }
            m_def.EndUndoStep();
        }

        private void fuelTrimAdvTable_CellValueNeeded(DataGridViewCellValueEventArgs e)
        {
            if (e.RowIndex == 0)
            {
                e.Value = m_def.ByteToRpm(m_def.ReadByte(m_def.Definition.base_gpo_2_fuel + e.ColumnIndex * 3));
            }
            else if (e.RowIndex == 1)
            {
                // This reverses the push encoding. 32781 gives 13 and a positive percent; 32758
                // gives 10, which is then negated. 32768 itself reads as zero.
                if (m_def.LoadedFileVersion() >= 54)
                {
                    int trimBits = m_def.ReadBuf16(m_def.Definition.base_gpo_2_fuel + (e.ColumnIndex * 3) + 1);
                    if (trimBits >= 32768)
                    {
                        trimBits -= 32768;
                        e.Value = m_def.BitsToPercent(trimBits);
                    }
                    else
                    {
                        trimBits = 32768 - trimBits;
                        e.Value = m_def.BitsToPercent(trimBits) * -1;
                    }
                }
                else
                {
                    // Before version 54 the raw 16-bit value is converted with no sign handling,
                    // so it is never shown as negative.
                    e.Value = m_def.BitsToPercent(m_def.ReadBuf16(m_def.Definition.base_gpo_2_fuel + (e.ColumnIndex * 3) + 1));
                }
            }
        }

        private void fuelTrimAdvTable_CellValidating(DataGridViewCellValidatingEventArgs e)
        {
            // Row 0 must be an integer because the push handler reads it with int.Parse. The trim
            // row accepts any number for float.Parse.
            if (e.RowIndex == 0)
            {
                e.Cancel = !m_def.IsInteger(e.FormattedValue.ToString());
            }
            else
            {
                e.Cancel = !m_def.IsNumber(e.FormattedValue.ToString());
            }
            // A bad entry sets the cell's error text and keeps Cancel, so it stays in the cell to be
            // fixed (or dropped with Esc) and never reaches the push handler's parse.
            if (e.Cancel)
            {
                fuelTrimAdvTable.grid.CurrentCell.ErrorText = "Invalid input";
            }
            else
            {
                fuelTrimAdvTable.grid.CurrentCell.ErrorText = "";
            }
        }

        private void ignitionTrimAdvTable_CellValuePushed(DataGridViewCellValueEventArgs e)
        {
            m_def.BeginUndoStep("GPO 2 Ign Trim", false);
            if (e.RowIndex == 0)
            {
                // Ignition columns take 2 bytes each from base_gpo_2_ign: the rpm byte, then one
                // degree byte. Column 4 therefore uses base+8 and base+9.
                m_def.WriteByte(m_def.Definition.base_gpo_2_ign + e.ColumnIndex * 2, m_def.RpmToByte(int.Parse(e.Value.ToString())));
            }
            else if (e.RowIndex == 1)
            {
                m_def.WriteByte(m_def.Definition.base_gpo_2_ign + (e.ColumnIndex * 2) + 1, m_def.ValueToDeg(float.Parse(e.Value.ToString())));
            }
            m_def.EndUndoStep();
        }

        private void ignitionTrimAdvTable_CellValueNeeded(DataGridViewCellValueEventArgs e)
        {
            if (e.RowIndex == 0)
            {
                e.Value = m_def.ByteToRpm(m_def.ReadByte(m_def.Definition.base_gpo_2_ign + e.ColumnIndex * 2));
            }
            else if (e.RowIndex == 1)
            {
                // Unlike the fuel row, the degree value is handed back as a string with two
                // decimals.
                e.Value = m_def.BitsToDeg(m_def.ReadByte(m_def.Definition.base_gpo_2_ign + (e.ColumnIndex * 2) + 1)).ToString("0.00");
            }
        }

        private void ignitionTrimAdvTable_CellValidating(DataGridViewCellValidatingEventArgs e)
        {
            if (e.RowIndex == 0)
            {
                // Row 0 is checked as an integer to match the int.Parse in the push handler. The
                // degree row only needs to be a number.
                e.Cancel = !m_def.IsInteger(e.FormattedValue.ToString());
            }
            else
            {
                e.Cancel = !m_def.IsNumber(e.FormattedValue.ToString());
            }
            if (e.Cancel)
            {
                ignitionTrimAdvTable.grid.CurrentCell.ErrorText = "Invalid input";
            }
            else
            {
                ignitionTrimAdvTable.grid.CurrentCell.ErrorText = "";
            }
        }

        /// <summary>
        /// Store changes are ignored while no ROM is loaded. Otherwise the Load handler is reused
        /// for the refresh, and it reads neither argument.
        /// </summary>
        void Definition_OnChanged()
        {
            if (m_def.IsRomLoaded() == false)
                return;
            this.parmGPO2_if_Load(null, null);
        }

        private void parmGPO2_if_Load(object sender, EventArgs e)
        {
            fuelTrimAdvTable.RefreshTable();
            ignitionTrimAdvTable.RefreshTable();
            // The caption only mentions negative values for version 54 and later, the only files
            // whose fuel trim is read back with a sign.
            if (m_def.LoadedFileVersion() >= 54)
                groupBox3.Text = "GPO 2 Fuel Trim(negative values less fuel):";
            else
                groupBox3.Text = "GPO 2 Fuel Trim:";
        }
        /// <summary>
        /// A graph request shows the graph group and swaps in the new graph. Any previous graph is
        /// disposed before the clear, so only the new one stays, docked to fill. A null graph
        /// changes nothing.
        /// </summary>
        private void graphVisable(ctrlAdvGraph lvl)
        {
            if (lvl != null)
            {
                grpGraph.Visible = true;
                if (grpGraph.Controls.Count > 0)
                    grpGraph.Controls[0].Dispose();
                grpGraph.Controls.Clear();
                grpGraph.Controls.Add(lvl);
                lvl.Dock = DockStyle.Fill;
                lvl.Invalidate();
            }
        }

        /// <summary>
        /// Detaching from the store's events stops the store calling into this control after
        /// disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                m_def.DataChanged -= Definition_OnChanged;
                m_def.RomChanged -= Definition_OnChanged;
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the fuel table above the ignition table, with the hidden graph group below
        /// them. Both tables send GraphRequested to graphVisable.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.panel1 = new Panel();
            this.groupBox1 = new GroupBox();
            this.grpGraph = new GroupBox();
            this.groupBox3 = new GroupBox();
            this.groupBox2 = new GroupBox();
            this.fuelTrimAdvTable = new ctrlAdvTable();
            this.ignitionTrimAdvTable = new ctrlAdvTable();
            this.panel1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.AutoScroll = true;
            this.panel1.Controls.Add(this.groupBox1);
            this.panel1.Dock = DockStyle.Fill;
            this.panel1.Location = new Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(582, 393);
            this.panel1.TabIndex = 0;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.grpGraph);
            this.groupBox1.Controls.Add(this.groupBox3);
            this.groupBox1.Controls.Add(this.groupBox2);
            this.groupBox1.Dock = DockStyle.Fill;
            this.groupBox1.Location = new Point(0, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(582, 393);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "GPO 2 Fuel && Ignition Corrections:";
            // 
            // grpGraph
            // 
            this.grpGraph.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.grpGraph.Location = new Point(6, 171);
            this.grpGraph.Name = "grpGraph";
            this.grpGraph.Size = new Size(570, 150);
            this.grpGraph.TabIndex = 3;
            this.grpGraph.TabStop = false;
            this.grpGraph.Text = "Graph:";
            this.grpGraph.Visible = false;
            // 
            // groupBox3
            // 
            this.groupBox3.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.groupBox3.Controls.Add(this.fuelTrimAdvTable);
            this.groupBox3.Location = new Point(6, 19);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new Size(570, 70);
            this.groupBox3.TabIndex = 0;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "GPO 2 Fuel Trim:";
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.groupBox2.Controls.Add(this.ignitionTrimAdvTable);
            this.groupBox2.Location = new Point(6, 95);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new Size(570, 70);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "GPO 2 Ignition Trim (negative values retard):";
            // 
            // fuelTrimAdvTable
            // 
            this.fuelTrimAdvTable.SetIncrementAmount(1d);
            this.fuelTrimAdvTable.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.fuelTrimAdvTable.SetColumnCount(0);
            this.fuelTrimAdvTable.SetAutoResize(true);
            this.fuelTrimAdvTable.SetShowGraph(false);
            this.fuelTrimAdvTable.SetShowSelection(true);
            this.fuelTrimAdvTable.Location = new Point(6, 19);
            this.fuelTrimAdvTable.Name = "ctrlAdvTableFuel";
            this.fuelTrimAdvTable.SetRowCount(0);
            this.fuelTrimAdvTable.SetSensor(Sensors.rpm);
            this.fuelTrimAdvTable.SetShowRowHeaders(false);
            this.fuelTrimAdvTable.SetEditable(false);
            this.fuelTrimAdvTable.Size = new Size(558, 43);
            this.fuelTrimAdvTable.TabIndex = 0;
            this.fuelTrimAdvTable.GraphRequested += graphVisable;
            // 
            // ignitionTrimAdvTable
            // 
            this.ignitionTrimAdvTable.SetIncrementAmount(1d);
            this.ignitionTrimAdvTable.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.ignitionTrimAdvTable.SetColumnCount(0);
            this.ignitionTrimAdvTable.SetAutoResize(true);
            this.ignitionTrimAdvTable.SetShowGraph(false);
            this.ignitionTrimAdvTable.SetShowSelection(true);
            this.ignitionTrimAdvTable.Location = new Point(6, 19);
            this.ignitionTrimAdvTable.Name = "ctrlAdvTableIgn";
            this.ignitionTrimAdvTable.SetRowCount(0);
            this.ignitionTrimAdvTable.SetSensor(Sensors.rpm);
            this.ignitionTrimAdvTable.SetShowRowHeaders(false);
            this.ignitionTrimAdvTable.SetEditable(false);
            this.ignitionTrimAdvTable.Size = new Size(558, 43);
            this.ignitionTrimAdvTable.TabIndex = 0;
            this.ignitionTrimAdvTable.GraphRequested += graphVisable;
            // 
            // parmGPO2_if
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Name = "parmGPO2_if";
            this.Size = new Size(582, 393);
            this.Load += new EventHandler(this.parmGPO2_if_Load);
            this.panel1.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
