/*
 * Edits the VE overheat settings of the loaded ROM through EcuDataStore: a disable flag, a
 * fuel-disable flag, a minimum coolant temperature, and a 2×6 table pairing coolant temperatures
 * with fuel corrections. Every value is read from and written to ROM bytes through manager, and
 * writes are grouped into undo steps. parmVeCorrection_Load fills the controls from the ROM. It
 * runs again whenever the store raises DataChanged or RomChanged while a ROM is loaded. The
 * loading flag blocks saveSettings while Load assigns control values, because those assignments
 * fire the same change handlers that save.
 */
using galroVex.Data;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

internal class parmVeCorrection : UserControl
{
    private IContainer components;
    private GroupBox groupBox1;
    private TextBox txtbMinEct;
    private Label label1;
    private CheckBox chkDisable;
    private ErrorProvider errorProvider1;
    private Label lblEct;
    private GroupBox groupBox2;
    private ctrlAdvTable ctrlAdvTableVEFuel;
    private CheckBox chkFuel;
    private GroupBox grpGraph;
    /// <summary>
    /// Store passed in by the caller; the event subscriptions made on it in the constructor are
    /// removed again in Dispose.
    /// </summary>
    private EcuDataStore manager;

    /// <summary>
    /// Subscribes to the store before building controls. The table setup below replaces the
    /// designer values (zero rows and columns, no merging, no graph, rpm sensor), so it must stay
    /// after InitializeComponent or those values would be the ones left in place.
    /// </summary>
    internal parmVeCorrection(ref EcuDataStore rm)
    {           
        this.manager = rm;
        this.manager.DataChanged += new EcuDataStore.DataChangedHandler(manager_DataLoaded);
        this.manager.RomChanged += new EcuDataStore.ConnectionChangedHandler(manager_DataLoaded);
        InitializeComponent();        
        ctrlAdvTableVEFuel.SetMergeRows(true);
        ctrlAdvTableVEFuel.SetMergeColumns(true);
        // Row 0 holds the coolant temperatures and row 1 the fuel corrections, with one column per
        // breakpoint.
        ctrlAdvTableVEFuel.SetRowCount(2);
        ctrlAdvTableVEFuel.SetColumnCount(6);
        ctrlAdvTableVEFuel.ColumnWidth = 38;
        ctrlAdvTableVEFuel.RowHeaders = new string[] { "ECT (" + this.manager.AppSettings.temperatureUnits_0.ToString() + ")", "Fuel Correction" };
        ctrlAdvTableVEFuel.CellValueNeeded += new ctrlAdvTable.CellValueNeededHandler(ctrlAdvTableTioTrans_UpdateGridValue);
        ctrlAdvTableVEFuel.CellValuePushed += new ctrlAdvTable.CellValuePushedHandler(ctrlAdvTableTioTrans_ProcessCell);
        ctrlAdvTableVEFuel.CellValidating += new ctrlAdvTable.CellValidatingHandler(ctrlAdvTableTioTrans_ValidateCell);
        ctrlAdvTableVEFuel.SetShowGraph(true);
        ctrlAdvTableVEFuel.SetSensor(Sensors.ect);
        ctrlAdvTableVEFuel.Initialize(ref manager);
        ctrlAdvTableVEFuel.GraphRequested += new ctrlAdvTable.GraphRequestedHandler(ctrlAdvTableVEFuel_ConfigChanged);
        ctrlAdvTableVEFuel.BuildTable(); 

    }

    protected override void Dispose(bool disposing)
    {
        // Handlers are removed only on the disposing path where components exists, which
        // InitializeComponent always creates.
        if (disposing && (this.components != null))
        {
            this.manager.DataChanged -= new EcuDataStore.DataChangedHandler(manager_DataLoaded);
            this.manager.RomChanged -= new EcuDataStore.ConnectionChangedHandler(manager_DataLoaded);
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        this.groupBox1 = new System.Windows.Forms.GroupBox();
        this.grpGraph = new System.Windows.Forms.GroupBox();
        this.groupBox2 = new System.Windows.Forms.GroupBox();
        this.ctrlAdvTableVEFuel = new ctrlAdvTable();
        this.chkFuel = new System.Windows.Forms.CheckBox();
        this.lblEct = new System.Windows.Forms.Label();
        this.txtbMinEct = new System.Windows.Forms.TextBox();
        this.label1 = new System.Windows.Forms.Label();
        this.chkDisable = new System.Windows.Forms.CheckBox();
        this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);

        this.groupBox1.SuspendLayout();
        this.groupBox2.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
        this.SuspendLayout();
        // 
        // groupBox1
        // 
        this.groupBox1.Controls.Add(this.grpGraph);
        this.groupBox1.Controls.Add(this.groupBox2);
        this.groupBox1.Controls.Add(this.chkFuel);
        this.groupBox1.Controls.Add(this.lblEct);
        this.groupBox1.Controls.Add(this.txtbMinEct);
        this.groupBox1.Controls.Add(this.label1);
        this.groupBox1.Controls.Add(this.chkDisable);
        this.groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
        this.groupBox1.Location = new System.Drawing.Point(0, 0);
        this.groupBox1.Name = "groupBox1";
        this.groupBox1.Size = new System.Drawing.Size(442, 289);
        this.groupBox1.TabIndex = 0;
        this.groupBox1.TabStop = false;
        this.groupBox1.Text = "VE correction settings:";
        // 
        // grpGraph
        // 
        this.grpGraph.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        this.grpGraph.Location = new System.Drawing.Point(9, 168);
        this.grpGraph.Name = "grpGraph";
        this.grpGraph.Size = new System.Drawing.Size(427, 150);
        this.grpGraph.TabIndex = 5;
        this.grpGraph.TabStop = false;
        this.grpGraph.Text = "Graph:";
        this.grpGraph.Visible = false;
        // 
        // groupBox2
        // 
        this.groupBox2.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        this.groupBox2.Controls.Add(this.ctrlAdvTableVEFuel);
        this.groupBox2.Location = new System.Drawing.Point(9, 85);
        this.groupBox2.Name = "groupBox2";
        this.groupBox2.Size = new System.Drawing.Size(427, 77);
        this.groupBox2.TabIndex = 4;
        this.groupBox2.TabStop = false;
        this.groupBox2.Text = "VE Overheat Fuel Correction:";
        // 
        // ctrlAdvTableVEFuel
        // 
        this.ctrlAdvTableVEFuel.SetIncrementAmount(1);
        this.ctrlAdvTableVEFuel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        this.ctrlAdvTableVEFuel.SetColumnCount(0);
        this.ctrlAdvTableVEFuel.SetAutoResize(true);
        this.ctrlAdvTableVEFuel.SetShowGraph(false);
        this.ctrlAdvTableVEFuel.SetShowRowHeaders(true);
        this.ctrlAdvTableVEFuel.Location = new System.Drawing.Point(6, 19);
        this.ctrlAdvTableVEFuel.Name = "ctrlAdvTableVEFuel";
        this.ctrlAdvTableVEFuel.SetRowCount(0);
        this.ctrlAdvTableVEFuel.SetSensor(Sensors.rpm);
        this.ctrlAdvTableVEFuel.SetMergeRows(false);
        this.ctrlAdvTableVEFuel.SetMergeColumns(false);
        this.ctrlAdvTableVEFuel.Size = new System.Drawing.Size(415, 52);
        this.ctrlAdvTableVEFuel.TabIndex = 0;
        // 
        // chkFuel
        // 
        this.chkFuel.AutoSize = true;
        this.chkFuel.Enabled = false;
        this.chkFuel.Location = new System.Drawing.Point(9, 62);
        this.chkFuel.Name = "chkFuel";
        this.chkFuel.Size = new System.Drawing.Size(146, 17);
        this.chkFuel.TabIndex = 3;
        this.chkFuel.Text = "VE Overheat Fuel disable";
        this.chkFuel.UseVisualStyleBackColor = true;
        // 
        // lblEct
        // 
        this.lblEct.AutoSize = true;
        this.lblEct.Location = new System.Drawing.Point(246, 39);
        this.lblEct.Name = "lblEct";
        this.lblEct.Size = new System.Drawing.Size(35, 13);
        this.lblEct.TabIndex = 3;
        this.lblEct.Text = "label2";
        // 
        // txtbMinEct
        // 
        this.txtbMinEct.Location = new System.Drawing.Point(194, 36);
        this.txtbMinEct.Name = "txtbMinEct";
        this.txtbMinEct.Size = new System.Drawing.Size(46, 20);
        this.txtbMinEct.TabIndex = 2;
        this.txtbMinEct.Validated += new System.EventHandler(this.txtbMinEct_Validated);
        this.txtbMinEct.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtbMinEct_KeyPress);
        this.txtbMinEct.Validating += new System.ComponentModel.CancelEventHandler(this.txtbMinEct_Validating);
        // 
        // label1
        // 
        this.label1.AutoSize = true;
        this.label1.Location = new System.Drawing.Point(6, 39);
        this.label1.Name = "label1";
        this.label1.Size = new System.Drawing.Size(182, 13);
        this.label1.TabIndex = 1;
        this.label1.Text = "Mimimum coolant temp ve correction:";
        // 
        // chkDisable
        // 
        this.chkDisable.AutoSize = true;
        this.chkDisable.Location = new System.Drawing.Point(9, 19);
        this.chkDisable.Name = "chkDisable";
        this.chkDisable.Size = new System.Drawing.Size(128, 17);
        this.chkDisable.TabIndex = 1;
        this.chkDisable.Text = "Disable VE correction";
        this.chkDisable.UseVisualStyleBackColor = true;
        this.chkDisable.CheckedChanged += new System.EventHandler(this.chkDisable_CheckedChanged);
        // 
        // errorProvider1
        // 
        this.errorProvider1.ContainerControl = this;
        // 
        // parmVeCorrection
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add(this.groupBox1);
        this.Name = "parmVeCorrection";
        this.Size = new System.Drawing.Size(442, 289);
        this.Load += new System.EventHandler(this.parmVeCorrection_Load);
        this.groupBox1.ResumeLayout(false);
        this.groupBox1.PerformLayout();
        this.groupBox2.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
        this.ResumeLayout(false);
    }


    #region common code

    /// <summary>
    /// Shows a graph handed up by the table inside grpGraph. The previous graph is disposed first,
    /// since Controls.Clear only detaches it. A null graph leaves the panel as it was.
    /// </summary>
    void ctrlAdvTableVEFuel_ConfigChanged(ctrlAdvGraph gph)
    {

        if (gph != null)
        {
            //add controls                
            this.grpGraph.Visible = true;
            if (this.grpGraph.Controls.Count > 0)
            {
                this.grpGraph.Controls[0].Dispose();
            }
            this.grpGraph.Controls.Clear();
            this.grpGraph.Controls.Add(gph);
            gph.Dock = DockStyle.Fill;
            gph.Invalidate();
        }
    }


    /// <summary>
    /// Row 0 must pass the temperature check; row 1 is checked as a positive double when
    /// corrections are shown as multipliers.
    /// </summary>
    void ctrlAdvTableTioTrans_ValidateCell(DataGridViewCellValidatingEventArgs e)
    {

        if (e.RowIndex == 0)
        {
            e.Cancel = !manager.ValidateTemperature(e.FormattedValue.ToString());
        }
        else if (manager.AppSettings.correctionUnits_0 == CorrectionUnits.multi)
        {
            e.Cancel = !manager.ValidatePositiveDouble(e.FormattedValue.ToString());
        }
        else
        {
            e.Cancel = !manager.ValidateTemperature(e.FormattedValue.ToString());
        }

        // Invalid input marks the cell with an error text and keeps Cancel, so the edit is not
        // committed and CellValuePushed does not run.
        if (e.Cancel)
        {
            ctrlAdvTableVEFuel.grid.CurrentCell.ErrorText = "Invalid input";
        }
        else
        {
            ctrlAdvTableVEFuel.grid.CurrentCell.ErrorText = "";

        }
    }


    void ctrlAdvTableTioTrans_ProcessCell(DataGridViewCellValueEventArgs e)
    {
        // Each edited cell becomes its own undo step; a row index other than 0 or 1 writes nothing
        // but still opens and closes the step.
        manager.BeginUndoStep("VE Overheat fuel",false);
        if (e.RowIndex == 0)
        {
            // Temperature and correction bytes are interleaved: column c uses VeOverheatFuelTemp +
            // 2c for the temperature and the following byte for its correction, so column 3 maps
            // to offsets 6 and 7.
            manager.WriteByte(manager.Definition.VeOverheatFuelTemp + e.ColumnIndex * 2, manager.TemperatureToByte(Double.Parse(e.Value.ToString())));
        }
        else if (e.RowIndex==1)
        {
            // The input is converted in the correctionUnits_0 the cell is validated and shown in.
            manager.WriteByte(manager.Definition.VeOverheatFuelTemp + e.ColumnIndex * 2 + 1, (byte)manager.ConvertPercentTo(float.Parse(e.Value.ToString()), manager.AppSettings.correctionUnits_0 == CorrectionUnits.multi ? VeUnits.Multiplier : VeUnits.Percent));
        }
        manager.EndUndoStep();
    
    }

    /// <summary>
    /// Supplies each cell from the same interleaved byte pairs that
    /// ctrlAdvTableTioTrans_ProcessCell writes, converting them with the current temperature and
    /// correction units.
    /// </summary>
    void ctrlAdvTableTioTrans_UpdateGridValue(DataGridViewCellValueEventArgs e)
    {
       
        if (e.RowIndex == 0)
        {
            e.Value = manager.ByteToTemperature(manager.ReadByte(manager.Definition.VeOverheatFuelTemp + e.ColumnIndex * 2));
        }
        else if (e.RowIndex == 1)
        {
            // Corrections are shown with two decimals, so the 0.05 multiplier step set in
            // parmVeCorrection_Load stays visible.
            e.Value = manager.ConvertPercent(manager.ReadByte(manager.Definition.VeOverheatFuelTemp + e.ColumnIndex * 2 + 1), manager.AppSettings.correctionUnits_0 == CorrectionUnits.multi ? VeUnits.Multiplier : VeUnits.Percent).ToString("0.00");
        }
        
    }

    #endregion



    private void manager_DataLoaded()
    {
        // Events raised while no ROM is loaded are ignored, because Load reads ROM bytes.
        if (!manager.IsRomLoaded())
            return;
        
        parmVeCorrection_Load(null,null);
    }


    private void txtbMinEct_Validating(object sender, System.ComponentModel.CancelEventArgs e)
    {
        // With the Locked feature enabled, any text passes and no error is set.
        if (manager.class6_0.IsFeatureEnabled(FeatureFlag.Locked))
            return;

        TextBox tb = (TextBox)sender;
        if (!this.manager.ValidatePositiveDouble(tb.Text.ToString()))
        {
            this.errorProvider1.SetError(tb, "Invalid input, Double Postive required");
            // Cancel keeps focus in the box, so Validated, and with it saveSettings, does not run
            // for this text.
            e.Cancel = true;
            return;
        }
        this.errorProvider1.SetError(tb, "");
    }

    /// <summary>
    /// Follows the same pattern as txtbMinEct_Validating, but requires an integer instead of a
    /// positive double.
    /// </summary>
    private void errorProvider1_Validating(object sender, System.ComponentModel.CancelEventArgs e)
    {
        if (this.manager.class6_0.IsFeatureEnabled(FeatureFlag.Locked))
            return;
        TextBox tb = (TextBox)sender;
        if (!this.manager.ValidateInt(tb.Text.ToString()))
        {
            this.errorProvider1.SetError(tb, "Invalid input, interger Postive required");
            e.Cancel = true;
            return;
        }  
        this.errorProvider1.SetError(tb, "");  
        
    }

    private void txtbMinEct_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
    {
        if (e.KeyChar == '\r')
        {
            TextBox tb = (TextBox)sender;
            // Moving focus away makes the text box run Validating and Validated, so GetError
            // reflects the current text before the save check; focus then returns to the box.
            this.groupBox1.Focus();
            if (this.errorProvider1.GetError(tb) == string.Empty)
            {
                saveSettings();
            }
            tb.Focus();
        }
    }

    /// <summary>
    /// True while parmVeCorrection_Load assigns control values; saveSettings and
    /// VeControl_EnabledChanged return early while it is set.
    /// </summary>
    bool loading;

    private void parmVeCorrection_Load(object sender, EventArgs e)
    {
        this.loading = true;
        // A mode byte of 255 means VE correction is disabled; any other value shows the box
        // unchecked.
        this.chkDisable.Checked = this.manager.ReadByte(this.manager.Definition.veOverheatMode) == 255;
        this.txtbMinEct.Text = this.manager.ByteToTemperature(this.manager.ReadByte(this.manager.Definition.veOverheatMinECT)).ToString("0.00");
        this.txtbMinEct.Enabled = !this.chkDisable.Checked;
        this.lblEct.Text = this.manager.AppSettings.temperatureUnits_0.ToString();
        this.chkFuel.Checked = this.manager.ReadByte(this.manager.Definition.veOverheatFuel) == 0xFF;
        // The table's step size follows the correction units: 0.05 for multipliers, 5 for percent.
        if (this.manager.AppSettings.correctionUnits_0 == CorrectionUnits.multi)
        {
            this.ctrlAdvTableVEFuel.SetIncrementAmount(0.05);
        }
        else
        {
            this.ctrlAdvTableVEFuel.SetIncrementAmount(5);
        }
        ctrlAdvTableVEFuel.RefreshTable();

        // When VE correction is disabled, versions other than Developer and Tuner get the box
        // locked so it cannot be unchecked. The else branch tests the definition's address for
        // veOverheatMode, not the byte stored there.
        if (this.chkDisable.Checked)
        {
            if (this.manager.class6_0.GetVersion() != galroVexVersions.Developer && this.manager.class6_0.GetVersion() != galroVexVersions.Tuner)
            {
                this.chkDisable.Enabled = false;
            }
            else if (this.manager.Definition.veOverheatMode != 0)
            {
                this.chkDisable.Enabled = true;
            }
        }
        this.loading = false;           
    }

    

    /// <summary>
    /// Writes the mode, the fuel flag and the minimum ECT as one undo step. Flags are stored as
    /// 0xFF when checked and 0x00 when unchecked, matching the 255 test in Load. txtbMinEct.Text
    /// must parse as a double when this runs.
    /// </summary>
    private void saveSettings()
    {

        if (this.loading)
            return;

        this.manager.BeginUndoStep("VE settings");
        if (this.chkDisable.Checked)
        {
            this.manager.WriteByte(this.manager.Definition.veOverheatMode, 0xFF);
        }
        else
        {
            this.manager.WriteByte(this.manager.Definition.veOverheatMode, 0x0);
        }
        if (this.chkFuel.Checked)
        {
            this.manager.WriteByte(this.manager.Definition.veOverheatFuel, 0xFF);
        }
        else
        {
            this.manager.WriteByte(this.manager.Definition.veOverheatFuel, 0x0);
        }
        this.manager.WriteByte(this.manager.Definition.veOverheatMinECT, this.manager.TemperatureToByte(Double.Parse(this.txtbMinEct.Text)));
        this.manager.EndUndoStep();
    }

    
    /// <summary>
    /// Reloading after the save updates txtbMinEct.Enabled and the checkbox lock from the bytes
    /// just written.
    /// </summary>
    private void chkDisable_CheckedChanged(object sender, EventArgs e)
    {
        saveSettings();
        parmVeCorrection_Load(null, null);
    }

    private void txtbMinEct_Validated(object sender, EventArgs e)
    {
        saveSettings();
    }

    /// <summary>
    /// Tuner and Developer versions save directly. Other versions, when the box is checked, ask for
    /// confirmation and save only on Yes.
    /// </summary>
    private void VeControl_EnabledChanged(object sender, EventArgs e)
    {
        if (loading)
            return;

        if (manager.class6_0.GetVersion() != galroVexVersions.Tuner)
        {

            if (manager.class6_0.GetVersion() != galroVexVersions.Developer)
            {
                if (this.chkDisable.Checked)
                {
                    DialogResult MyDialogResult = MessageBox.Show("After you disable VE you will have to to retune your car. You won't be able to turn it back on." + Environment.NewLine +
                        "Are you sure you want to disable VE?", "galroVex",
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                    if (MyDialogResult == DialogResult.Yes)
                    {
                        saveSettings();
                    }
                    else
                    {
                        this.chkDisable.Checked = true; 
                    }
                }    
                return;
            }
        }

        this.saveSettings();
    }



}
