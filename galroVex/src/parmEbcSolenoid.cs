/// <summary>
/// Settings page for the boost solenoid that maps radio buttons, duty boxes and a frequency list
/// onto calibration bytes and words in the shared data store.
/// </summary>
class parmEbcSolenoid : System.Windows.Forms.UserControl
{
    /// <summary>
    /// Shared calibration store, kept from the constructor; every read and write on this page goes
    /// through it, and its change events refresh the page.
    /// </summary>
    private EcuDataStore ecuData;
    /// <summary>
    /// Set for the whole body of parmEbcSolenoid_Load, so that control changes made there do not
    /// write back to the store.
    /// </summary>
    private bool isLoading;
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Panel panel1;
    private System.Windows.Forms.GroupBox groupBox1;
    private System.Windows.Forms.GroupBox groupBox7;
    private System.Windows.Forms.RadioButton rbAtlock;
    private System.Windows.Forms.RadioButton rbEgr;
    private System.Windows.Forms.GroupBox groupBox6;
    private System.Windows.Forms.RadioButton rbNC;
    private System.Windows.Forms.RadioButton rbNO;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.Label label29;
    private System.Windows.Forms.Label label28;
    private System.Windows.Forms.Label label23;
    private System.Windows.Forms.Label label22;
    private System.Windows.Forms.ErrorProvider errorProvider;
    private System.Windows.Forms.ComboBox cmbHz;
    private System.Windows.Forms.Label label4;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.TextBox txtbMaxDuty;
    private System.Windows.Forms.TextBox txtbMinDuty;
    private System.Windows.Forms.RadioButton rbPurge;

    /// <summary>
    /// Subscribing to both events here means this control stays attached to the store until Dispose
    /// removes the handlers.
    /// </summary>
    public parmEbcSolenoid(ref EcuDataStore rm)
    {
        InitializeComponent();
        ecuData = rm;
        ecuData.DataChanged += new EcuDataStore.DataChangedHandler(OnDataChanged);
        ecuData.RomChanged += new EcuDataStore.ConnectionChangedHandler(OnDataChanged);
        // The whole page stays disabled unless the calibration has both the output select and
        // solenoid type addresses.
        groupBox1.Enabled = ecuData.AreAddressesSupported(new long[]
        {
            ecuData.Definition.EbcOutputSelect,
            ecuData.Definition.EbcSolenoidType
        });
    }

    /// <summary>
    /// isLoading blocks writes while the page is being refilled, because setting Checked or
    /// SelectedIndex fires handlers that call back here.
    /// </summary>
    private void SaveSettings()
    {
        if (isLoading)
        {
            return;
        }
        // Every write below is grouped into one undo step named "Ebc Settings", and EndUndoStep
        // closes it before the page reloads.
        ecuData.BeginUndoStep("Ebc Settings");
        // With a purge address present, the second block overrides the first: choosing purge
        // clears output select and sets purge select to 255.
        if (ecuData.Definition.EbcPurgeSelect != 0L)
        {
            // The output radio buttons share one group box, so at most one of EGR, A17 and purge
            // is checked. With A17 checked, the result is output 255 and purge 0; with purge
            // checked, the first branch writes output 255 and the second block then sets output 0
            // and purge 255.
            if (rbEgr.Checked)
            {
                ecuData.WriteByte(ecuData.Definition.EbcPurgeSelect, 0);
                ecuData.WriteByte(ecuData.Definition.EbcOutputSelect, 0);
            }
            else
            {
                ecuData.WriteByte(ecuData.Definition.EbcPurgeSelect, 0);
                ecuData.WriteByte(ecuData.Definition.EbcOutputSelect, 255);
            }
            if (rbPurge.Checked)
            {
                ecuData.WriteByte(ecuData.Definition.EbcOutputSelect, 0);
                ecuData.WriteByte(ecuData.Definition.EbcPurgeSelect, 255);
            }
            else
            {
                ecuData.WriteByte(ecuData.Definition.EbcPurgeSelect, 0);
            }
        }
        else if (rbEgr.Checked)
        {
            ecuData.WriteByte(ecuData.Definition.EbcOutputSelect, 0);
        }
        else
        {
            ecuData.WriteByte(ecuData.Definition.EbcOutputSelect, 255);
        }
        // Normally closed is stored as 255 and normally open as 0.
        if (rbNC.Checked)
        {
            ecuData.WriteByte(ecuData.Definition.EbcSolenoidType, 255);
        }
        else
        {
            ecuData.WriteByte(ecuData.Definition.EbcSolenoidType, 0);
        }
        // An address of zero means the calibration lacks this setting, so it is skipped here and
        // its control is disabled on load.
        if (ecuData.Definition.EbcMaxDuty != 0L)
        {
            // The text is parsed with double.Parse, so it must already have passed Validating or
            // this throws.
            ecuData.WriteByte(ecuData.Definition.EbcMaxDuty, ecuData.PercentToByte(double.Parse(txtbMaxDuty.Text)));
        }
        if (ecuData.Definition.EbcMinDuty != 0L)
        {
            ecuData.WriteByte(ecuData.Definition.EbcMinDuty, ecuData.PercentToByte(double.Parse(txtbMinDuty.Text)));
        }
        // The frequency is written with WriteBuf but read back with ReadBuf16, so it is treated as
        // a 16-bit word.
        if (ecuData.Definition.EbcFrequency != 0L)
        {
            // The word stored is the table value from GetFrequencyValue, not the Hz shown in the
            // list.
            ecuData.WriteBuf(ecuData.Definition.EbcFrequency, GetFrequencyValue());
        }
        // The undo step must be closed before the reload below, which reads the values just
        // written.
        ecuData.EndUndoStep();
        // Reloading after the write shows the values as stored, after byte rounding.
        parmEbcSolenoid_Load(null, null);
    }

    /// <summary>
    /// Data and connection changes both refresh the page, but only when a tune is loaded.
    /// </summary>
    private void OnDataChanged()
    {
        // Both the data event and the ROM event are routed here, and nothing is read until a tune
        // is present.
        if (!ecuData.IsRomLoaded())
        {
            return;
        }
        parmEbcSolenoid_Load(null, null);
    }

    private void parmEbcSolenoid_Load(object sender, System.EventArgs e)
    {
        // Every Checked, Text and SelectedIndex assignment below can raise a handler that calls
        // SaveSettings, and this flag turns those calls into no-ops until the end of the method.
        isLoading = true;
        if (ecuData.Definition.EbcPurgeSelect != 0L)
        {
            // Any nonzero output select byte reads as the A17 choice, so 255 and every other
            // nonzero byte map to it.
            if (ecuData.ReadByte(ecuData.Definition.EbcOutputSelect) == 0)
            {
                // Both buttons are set explicitly rather than relying on radio auto-uncheck, so
                // the pair always matches the stored byte.
                rbEgr.Checked = true;
                rbAtlock.Checked = false;
            }
            else
            {
                rbAtlock.Checked = true;
                rbEgr.Checked = false;
            }
            // The purge choice is shown only when the calibration defines a purge select address.
            // Without one it is disabled, and its visibility keeps whatever value the designer or
            // an earlier load gave it.
            rbPurge.Enabled = true;
            rbPurge.Visible = true;
            if (ecuData.ReadByte(ecuData.Definition.EbcPurgeSelect) == 0)
            {
                rbPurge.Checked = false;
            }
            else
            {
                rbPurge.Checked = true;
            }
        }
        else
        {
            if (ecuData.ReadByte(ecuData.Definition.EbcOutputSelect) == 0)
            {
                rbEgr.Checked = true;
                rbAtlock.Checked = false;
            }
            else
            {
                rbAtlock.Checked = true;
                rbEgr.Checked = false;
            }
            // Without a purge address, the output choice is only EGR versus A17, taken from the
            // output select byte alone.
            rbPurge.Enabled = false;
        }
        // Zero means normally open; any other byte means normally closed, and 255 is written for
        // it.
        if (ecuData.ReadByte(ecuData.Definition.EbcSolenoidType) == 0)
        {
            rbNC.Checked = false;
            rbNO.Checked = true;
        }
        else
        {
            rbNC.Checked = true;
            rbNO.Checked = false;
        }
        // Each optional control is enabled only when its address is nonzero; when disabled, its
        // text or selection is left as it was.
        txtbMaxDuty.Enabled = ecuData.Definition.EbcMaxDuty != 0L;
        if (ecuData.Definition.EbcMaxDuty != 0L)
        {
            // The stored byte is shown as a percentage via ByteToPercent and ToString, and
            // SaveSettings converts it back with double.Parse and PercentToByte.
            txtbMaxDuty.Text = ecuData.ByteToPercent(ecuData.ReadByte(ecuData.Definition.EbcMaxDuty)).ToString();
        }
        txtbMinDuty.Enabled = ecuData.Definition.EbcMinDuty != 0L;
        if (ecuData.Definition.EbcMinDuty != 0L)
        {
            txtbMinDuty.Text = ecuData.ByteToPercent(ecuData.ReadByte(ecuData.Definition.EbcMinDuty)).ToString();
        }
        cmbHz.Enabled = ecuData.Definition.EbcFrequency != 0L;
        if (ecuData.Definition.EbcFrequency != 0L)
        {
            // An unknown stored word shows as index 2, which the next save writes back as 244.
            cmbHz.SelectedIndex = GetFrequencyIndex(ecuData.ReadBuf16(ecuData.Definition.EbcFrequency));
        }
        // Clearing the flag last means a change event raised by any assignment above has already
        // been ignored.
        isLoading = false;
    }

    /// <summary>
    /// Enter moves focus to the group so validation runs, saves only if no error is left, then
    /// returns focus to the box.
    /// </summary>
    private void txtbMaxDuty_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
    {
        // Both duty boxes are wired to this handler, so the sender decides which box is handled.
        System.Windows.Forms.TextBox textBox = (System.Windows.Forms.TextBox)sender;
        if (e.KeyChar == '\r')
        {
            groupBox1.Focus();
            // GetError returns an empty string when no error is set, so an Enter press saves only
            // text that passed Validating.
            if (errorProvider.GetError(textBox) == string.Empty)
            {
                SaveSettings();
            }
            // Focus goes back to the same box so the user can keep editing after pressing Enter.
            textBox.Focus();
        }
    }

    /// <summary>
    /// Both duty boxes are wired to this handler; cancelling keeps focus in the box and stops
    /// Validated from running.
    /// </summary>
    private void txtbMaxDuty_Validating(object sender, System.ComponentModel.CancelEventArgs e)
    {
        // With the locked feature present, validation is skipped entirely and no error is set.
        if (ecuData.class6_0.IsFeatureEnabled(FeatureFlag.Locked))
        {
            return;
        }
        System.Windows.Forms.TextBox textBox = (System.Windows.Forms.TextBox)sender;
        // The number check runs first, so the min/max comparison below only parses the box that is
        // being validated after it has passed.
        if (!ecuData.IsNumber(textBox.Text.ToString()))
        {
            errorProvider.SetError(textBox, "Invalid input, integer required");
            e.Cancel = true;
        }
        else
        {
            errorProvider.SetError(textBox, "");
        }
        if (e.Cancel)
        {
            return;
        }
        // Both duty boxes share this handler; min must be strictly below max, so 40 and 40 are
        // rejected. A calibration without one of them leaves that box empty, and nothing to check.
        if ((textBox.Name == "txtbMinDuty" || textBox.Name == "txtbMaxDuty") && ecuData.Definition.EbcMinDuty != 0L && ecuData.Definition.EbcMaxDuty != 0L)
        {
            // Both boxes are read from their current text, whichever one is being validated. For
            // example, min 30 and max 60 passes, while min 60 and max 40 sets the error on the
            // sender.
            if (double.Parse(txtbMinDuty.Text) >= double.Parse(txtbMaxDuty.Text))
            {
                errorProvider.SetError(textBox, "Please check min/max duty setting!");
                e.Cancel = true;
                return;
            }
            errorProvider.SetError(textBox, "");
        }
    }

    /// <summary>
    /// Wired to CheckedChanged of rbNO, rbNC, rbEgr and rbAtlock. A click within a pair changes
    /// Checked on two buttons, so one click can call SaveSettings more than once.
    /// </summary>
    private void rbNO_CheckedChanged(object sender, System.EventArgs e)
    {
        if (!isLoading)
        {
            SaveSettings();
        }
    }

    /// <summary>
    /// Validated runs only when Validating did not cancel, so the text is numeric here.
    /// </summary>
    private void txtbMaxDuty_Validated(object sender, System.EventArgs e)
    {
        // Both duty boxes save through this handler when focus leaves them.
        SaveSettings();
    }

    /// <summary>
    /// Index order matches the list items, so 0 gives 610 for "8" Hz and 5 gives 122 for "40" Hz.
    /// </summary>
    private long GetFrequencyValue()
    {
        // The cases follow the list order "8", "15", "20", "25", "31", "40". With no selection,
        // SelectedIndex is -1 and the default case returns 3.
        switch (cmbHz.SelectedIndex)
        {
            case 0:
                return 610L;
            case 1:
                return 325L;
            case 2:
                return 244L;
            case 3:
                return 195L;
            case 4:
                return 158L;
            case 5:
                return 122L;
            default:
                return 3L;
        }
    }

    /// <summary>
    /// Inverse of GetFrequencyValue for the six known words.
    /// </summary>
    private int GetFrequencyIndex(long value)
    {
        // Any other stored word falls through to index 2, the same index that 244 maps to.
        switch (value)
        {
            case 610L:
                return 0;
            case 325L:
                return 1;
            case 244L:
                return 2;
            case 195L:
                return 3;
            case 158L:
                return 4;
            case 122L:
                return 5;
            default:
                return 2;
        }
    }

    /// <summary>
    /// Also fires during load, and SaveSettings returns early while isLoading is set.
    /// </summary>
    private void cmbHz_SelectedIndexChanged(object sender, System.EventArgs e)
    {
        // Also fires when parmEbcSolenoid_Load sets SelectedIndex; the isLoading check inside
        // SaveSettings stops that from writing.
        SaveSettings();
    }

    protected override void Dispose(bool disposing)
    {
        // components is created in InitializeComponent, so when disposing, the store handlers are
        // removed here, and the store no longer calls into a disposed control.
        if (disposing && components != null)
        {
            // Removing a newly built delegate works because delegate removal matches on target and
            // method, not on the instance.
            ecuData.DataChanged -= new EcuDataStore.DataChangedHandler(OnDataChanged);
            ecuData.RomChanged -= new EcuDataStore.ConnectionChangedHandler(OnDataChanged);
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Builds the page: the output group holds EGR, A17 and a hidden purge button; the solenoid
    /// group holds NO/NC, the frequency list and the duty boxes. The handlers are wired here,
    /// including Load for parmEbcSolenoid_Load. The frequency list starts disabled and uses
    /// DropDownList, so SelectedIndex is always -1 or a valid index.
    /// </summary>
    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
        panel1 = new System.Windows.Forms.Panel();
        groupBox1 = new System.Windows.Forms.GroupBox();
        groupBox7 = new System.Windows.Forms.GroupBox();
        rbPurge = new System.Windows.Forms.RadioButton();
        rbAtlock = new System.Windows.Forms.RadioButton();
        rbEgr = new System.Windows.Forms.RadioButton();
        groupBox6 = new System.Windows.Forms.GroupBox();
        txtbMinDuty = new System.Windows.Forms.TextBox();
        txtbMaxDuty = new System.Windows.Forms.TextBox();
        cmbHz = new System.Windows.Forms.ComboBox();
        label4 = new System.Windows.Forms.Label();
        label3 = new System.Windows.Forms.Label();
        label29 = new System.Windows.Forms.Label();
        label28 = new System.Windows.Forms.Label();
        label23 = new System.Windows.Forms.Label();
        label22 = new System.Windows.Forms.Label();
        label2 = new System.Windows.Forms.Label();
        label1 = new System.Windows.Forms.Label();
        rbNC = new System.Windows.Forms.RadioButton();
        rbNO = new System.Windows.Forms.RadioButton();
        errorProvider = new System.Windows.Forms.ErrorProvider(components);
        panel1.SuspendLayout();
        groupBox1.SuspendLayout();
        groupBox7.SuspendLayout();
        groupBox6.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)errorProvider).BeginInit();
        SuspendLayout();

        panel1.Controls.Add(groupBox1);
        panel1.Dock = System.Windows.Forms.DockStyle.Fill;
        panel1.Location = new System.Drawing.Point(0, 0);
        panel1.Name = "panel1";
        panel1.Size = new System.Drawing.Size(486, 422);
        panel1.TabIndex = 0;

        groupBox1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom
            | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        groupBox1.Controls.Add(groupBox7);
        groupBox1.Controls.Add(groupBox6);
        groupBox1.Location = new System.Drawing.Point(3, 3);
        groupBox1.Name = "groupBox1";
        groupBox1.Size = new System.Drawing.Size(480, 416);
        groupBox1.TabIndex = 0;
        groupBox1.TabStop = false;
        groupBox1.Text = "Electronic Boost Controller Solenoid Configuration:";

        groupBox7.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left
            | System.Windows.Forms.AnchorStyles.Right;
        groupBox7.Controls.Add(rbPurge);
        groupBox7.Controls.Add(rbAtlock);
        groupBox7.Controls.Add(rbEgr);
        groupBox7.Location = new System.Drawing.Point(6, 19);
        groupBox7.Name = "groupBox7";
        groupBox7.Size = new System.Drawing.Size(468, 92);
        groupBox7.TabIndex = 0;
        groupBox7.TabStop = false;
        groupBox7.Text = "Ebc Output:";

        rbPurge.AutoSize = true;
        rbPurge.Location = new System.Drawing.Point(6, 68);
        rbPurge.Name = "rbPurge";
        rbPurge.Size = new System.Drawing.Size(129, 17);
        rbPurge.TabIndex = 2;
        rbPurge.TabStop = true;
        rbPurge.Text = "Pin A20(Purge output)";
        rbPurge.UseVisualStyleBackColor = true;
        rbPurge.Visible = false;

        rbAtlock.AutoSize = true;
        rbAtlock.Location = new System.Drawing.Point(6, 45);
        rbAtlock.Name = "rbAtlock";
        rbAtlock.Size = new System.Drawing.Size(378, 17);
        rbAtlock.TabIndex = 1;
        rbAtlock.TabStop = true;
        rbAtlock.Text = "Pin A17(AT Lockup/Iab - doesn't not work p72 only ecu with SK5151 mod)";
        rbAtlock.UseVisualStyleBackColor = true;
        rbAtlock.CheckedChanged += new System.EventHandler(rbNO_CheckedChanged);

        rbEgr.AutoSize = true;
        rbEgr.Location = new System.Drawing.Point(6, 19);
        rbEgr.Name = "rbEgr";
        rbEgr.Size = new System.Drawing.Size(91, 17);
        rbEgr.TabIndex = 0;
        rbEgr.TabStop = true;
        rbEgr.Text = "Pin A11(EGR)";
        rbEgr.UseVisualStyleBackColor = true;
        rbEgr.CheckedChanged += new System.EventHandler(rbNO_CheckedChanged);

        groupBox6.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left
            | System.Windows.Forms.AnchorStyles.Right;
        groupBox6.Controls.Add(txtbMinDuty);
        groupBox6.Controls.Add(txtbMaxDuty);
        groupBox6.Controls.Add(cmbHz);
        groupBox6.Controls.Add(label4);
        groupBox6.Controls.Add(label3);
        groupBox6.Controls.Add(label29);
        groupBox6.Controls.Add(label28);
        groupBox6.Controls.Add(label23);
        groupBox6.Controls.Add(label22);
        groupBox6.Controls.Add(label2);
        groupBox6.Controls.Add(label1);
        groupBox6.Controls.Add(rbNC);
        groupBox6.Controls.Add(rbNO);
        groupBox6.Location = new System.Drawing.Point(6, 117);
        groupBox6.Name = "groupBox6";
        groupBox6.Size = new System.Drawing.Size(468, 145);
        groupBox6.TabIndex = 2;
        groupBox6.TabStop = false;
        groupBox6.Text = "Solenoid Configuration:";

        txtbMinDuty.Location = new System.Drawing.Point(135, 91);
        txtbMinDuty.Name = "txtbMinDuty";
        txtbMinDuty.Size = new System.Drawing.Size(55, 20);
        txtbMinDuty.TabIndex = 3;
        txtbMinDuty.Validated += new System.EventHandler(txtbMaxDuty_Validated);
        txtbMinDuty.KeyPress += new System.Windows.Forms.KeyPressEventHandler(txtbMaxDuty_KeyPress);
        txtbMinDuty.Validating += new System.ComponentModel.CancelEventHandler(txtbMaxDuty_Validating);

        txtbMaxDuty.Location = new System.Drawing.Point(135, 117);
        txtbMaxDuty.Name = "txtbMaxDuty";
        txtbMaxDuty.Size = new System.Drawing.Size(55, 20);
        txtbMaxDuty.TabIndex = 4;
        txtbMaxDuty.Validated += new System.EventHandler(txtbMaxDuty_Validated);
        txtbMaxDuty.KeyPress += new System.Windows.Forms.KeyPressEventHandler(txtbMaxDuty_KeyPress);
        txtbMaxDuty.Validating += new System.ComponentModel.CancelEventHandler(txtbMaxDuty_Validating);

        cmbHz.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        cmbHz.Enabled = false;
        cmbHz.FormattingEnabled = true;
        cmbHz.Items.AddRange(new object[] { "8", "15", "20", "25", "31", "40" });
        cmbHz.Location = new System.Drawing.Point(135, 64);
        cmbHz.Name = "cmbHz";
        cmbHz.Size = new System.Drawing.Size(55, 21);
        cmbHz.TabIndex = 2;
        cmbHz.SelectedIndexChanged += new System.EventHandler(cmbHz_SelectedIndexChanged);

        label4.AutoSize = true;
        label4.Location = new System.Drawing.Point(196, 68);
        label4.Name = "label4";
        label4.Size = new System.Drawing.Size(20, 13);
        label4.TabIndex = 48;
        label4.Text = "Hz";

        label3.AutoSize = true;
        label3.Location = new System.Drawing.Point(6, 68);
        label3.Name = "label3";
        label3.Size = new System.Drawing.Size(104, 13);
        label3.TabIndex = 47;
        label3.Text = "Solenoid Frequency:";

        label29.AutoSize = true;
        label29.Location = new System.Drawing.Point(196, 120);
        label29.Name = "label29";
        label29.Size = new System.Drawing.Size(15, 13);
        label29.TabIndex = 42;
        label29.Text = "%";

        label28.AutoSize = true;
        label28.Location = new System.Drawing.Point(196, 94);
        label28.Name = "label28";
        label28.Size = new System.Drawing.Size(15, 13);
        label28.TabIndex = 41;
        label28.Text = "%";

        label23.AutoSize = true;
        label23.Location = new System.Drawing.Point(6, 119);
        label23.Name = "label23";
        label23.Size = new System.Drawing.Size(79, 13);
        label23.TabIndex = 40;
        label23.Text = "Maximum Duty:";

        label22.AutoSize = true;
        label22.Location = new System.Drawing.Point(6, 94);
        label22.Name = "label22";
        label22.Size = new System.Drawing.Size(76, 13);
        label22.TabIndex = 38;
        label22.Text = "Minimum Duty:";

        label2.AutoSize = true;
        label2.Location = new System.Drawing.Point(132, 48);
        label2.Name = "label2";
        label2.Size = new System.Drawing.Size(248, 13);
        label2.TabIndex = 36;
        label2.Text = "100% duty Maximum boost; 0% duty Minimum boost";

        label1.AutoSize = true;
        label1.Location = new System.Drawing.Point(132, 24);
        label1.Name = "label1";
        label1.Size = new System.Drawing.Size(271, 13);
        label1.TabIndex = 35;
        label1.Text = "0% duty Maximum boost; 100% duty Minimum boost(GM)";

        rbNC.AutoSize = true;
        rbNC.Location = new System.Drawing.Point(6, 46);
        rbNC.Name = "rbNC";
        rbNC.Size = new System.Drawing.Size(100, 17);
        rbNC.TabIndex = 1;
        rbNC.TabStop = true;
        rbNC.Text = "Normally Closed";
        rbNC.UseVisualStyleBackColor = true;
        rbNC.CheckedChanged += new System.EventHandler(rbNO_CheckedChanged);

        rbNO.AutoSize = true;
        rbNO.Location = new System.Drawing.Point(6, 20);
        rbNO.Name = "rbNO";
        rbNO.Size = new System.Drawing.Size(94, 17);
        rbNO.TabIndex = 0;
        rbNO.TabStop = true;
        rbNO.Text = "Normally Open";
        rbNO.UseVisualStyleBackColor = true;
        rbNO.CheckedChanged += new System.EventHandler(rbNO_CheckedChanged);

        errorProvider.ContainerControl = this;

        AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        Controls.Add(panel1);
        Name = "parmEbcSolenoid";
        Size = new System.Drawing.Size(486, 422);
        Load += new System.EventHandler(parmEbcSolenoid_Load);
        panel1.ResumeLayout(false);
        groupBox1.ResumeLayout(false);
        groupBox7.ResumeLayout(false);
        groupBox7.PerformLayout();
        groupBox6.ResumeLayout(false);
        groupBox6.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)errorProvider).EndInit();
        ResumeLayout(false);
    }
}
