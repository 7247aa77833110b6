/*
 * Event handlers for the settings dialog. They check typed input, keep paired controls in step,
 * enable or disable dependent groups, write choices into settingsStore and probe the ECU and
 * emulator links. Most button handlers call ApplyTabSettings first, so probes and debug windows
 * start from the values now in the dialog. Several handlers end with LoadTabSettings so the
 * controls are redrawn from the store. The suppressEvents flag lets handlers skip store writes
 * while controls are filled by code. The isDirty flag marks txtbGas writes made by cmbGasType so
 * they are not taken as user edits.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO.Ports;
using System.Windows.Forms;

using galroVex.Data;

internal partial class frmSettings : Form
    {

        /// <summary>
        /// Validating handler that works with whichever TextBox raised it, through the sender cast.
        /// inputErrors shows the message beside the box that failed.
        /// </summary>
        private void txtbEmuTimeOut_Validating(object sender, CancelEventArgs e)
        {
            TextBox textBox = (TextBox)sender;

            // Cancelling validation keeps focus in the box until ValidateDouble accepts the text; an
            // empty message clears the error icon.
            if(!conversionTools.ValidateDouble(textBox.Text.ToString()))
            {
                inputErrors.SetError(textBox, "Invalid input, double required");
                e.Cancel = true;
            }
            else inputErrors.SetError(textBox, "");
        }

        #region emu test

        /// <summary>
        /// Probes for the ECU. With settingsStore.bool_27 set, AutoScanEcu does the search, and on
        /// success lstDtComm moves to the entry matching settingsStore.string_1. Otherwise one
        /// open, presence check and disconnect is run on the configured port.
        /// </summary>
        private void btnDtTest_Click(object sender, EventArgs e)
        {
            // Runs before either probe path, so the probe reads the settings as they now stand in
            // the dialog rather than as they were when it opened.
            ApplyTabSettings();
            if (settingsStore.bool_27)
            {
                if (ecuConnection.AutoScanEcu())
                {
                    MessageBox.Show("Found ECU", "ISR Notification", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    // FindString returns -1 when no entry starts with string_1, and a
                    // SelectedIndex of -1 clears the selection rather than throwing.
                    lstDtComm.SelectedIndex = lstDtComm.FindString(settingsStore.string_1);
                }
            }
            else
            {
                try
                {
                    // TryOpenPort returning false aborts without a message; Disconnect runs only
                    // after a successful open so the port is not left held after the probe.
                    if (!ecuConnection.TryOpenPort()) return;
                    // When no ECU answers, nothing is shown. Only exceptions from the open, the
                    // check or the disconnect reach the catch, which shows their message text.
                    if (ecuConnection.IsEcuPresent()) MessageBox.Show("Found ECU on " + settingsStore.string_1, "ISR Notification", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    ecuConnection.Disconnect();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }

        /// <summary>
        /// Probes for the emulator. With bool_34 set, an auto-scan runs through ecuConnection when
        /// bool_31 is set and through emulatorConnection otherwise; both then move lstEmuPort to
        /// string_2 and name emulatorMode_0. Without bool_34, the configured port is opened on
        /// emulatorConnection, or on ecuConnection when bool_31 is set and the mode is Demon. When
        /// bool_31 is set with any other mode, no probe runs and nothing is shown.
        /// </summary>
        private void btnEmuTest_Click(object sender, EventArgs e)
        {
            ApplyTabSettings();
            if (settingsStore.bool_34) // ISR auto
            {
                try
                {
                    if (settingsStore.bool_31)  // ISR is emulator
                    {
                        if (ecuConnection.AutoScanEcu())
                        {
                            lstEmuPort.SelectedIndex = lstEmuPort.FindString(settingsStore.string_2);
                            MessageBox.Show("Found " + settingsStore.emulatorMode_0.ToString(), "Emulator Notification", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        }
                    }
                    else
                    {
                        if (emulatorConnection.AutoScanEmulator())
                        {
                            lstEmuPort.SelectedIndex = lstEmuPort.FindString(settingsStore.string_2);
                            MessageBox.Show("Found " + settingsStore.emulatorMode_0.ToString(), "Emulator Notification", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        }
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
            else
            {
                if (!settingsStore.bool_31)  // ISR is not emulator
                {
                    // A false OpenPort skips the check with no message. Disconnect sits outside
                    // the try, so it still runs when IsEmulatorPresent throws.
                    if (emulatorConnection.OpenPort())
                    {
                        try
                        {
                            if (emulatorConnection.IsEmulatorPresent()) MessageBox.Show("Found " + settingsStore.emulatorMode_0.ToString() + " on: " + settingsStore.string_2.ToString(), "Emulator Notification", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.Message);
                        }
                        emulatorConnection.Disconnect();
                    }
                }
                else if (settingsStore.bool_31 && settingsStore.emulatorMode_0 == EmulatorMode.Demon)
                {
                    // The port is opened and closed through ecuConnection while presence is asked
                    // of emulatorConnection. A false TryOpenPort returns with no message and
                    // nothing left to disconnect.
                    if (!ecuConnection.TryOpenPort()) return;
                    try
                    {
                        if (emulatorConnection.IsEmulatorPresent()) MessageBox.Show("Found " + settingsStore.emulatorMode_0.ToString() + " on: " + settingsStore.string_2.ToString(), "Emulator Notification", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                    }
                    // Outside the try, so the port is released after a thrown presence check too.
                    ecuConnection.Disconnect();
                }
            }
        }

        #endregion

        #region form behavior eventhandlers


        #region GraphMap
        /// <summary>
        /// Sets up the emulator port and baud controls for the chosen emulator index and keeps the
        /// datalogging mode in line with it. Indices 0 to 4 switch to datalogMultiByteT, with
        /// int_11 set to 38400, only when another mode was active. Index 5 selects lstISR entry 1
        /// and datalogDemon. Index 0 copies the datalog port and baud selections, locks both lists
        /// and checks chkEmuDtCommPort.
        /// </summary>
        private void lstEmulator_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing lstISR.SelectedIndex raises lstISR_SelectedIndexChanged, so its writes to
            // bool_31, int_11 and the datalog controls happen here as well. For index 5 the list
            // goes to 0 and then to 1, so that handler can run twice: first its else branch, then
            // its index-1 branch.
            lstISR.SelectedIndex = 0;
            // Enabled before the switch. For index 5, lstISR's index-1 branch disables
            // grpCommTimeout and grpDtCommAdv again afterwards.
            grpCommProtocol.Enabled = true;
            grpCommTimeout.Enabled = true;
            grpDtCommAdv.Enabled = true;

            switch (lstEmulator.SelectedIndex)
            {
                case 1:
                    // Only when another datalogging mode was active are the lstISR reset, int_11
                    // and the mode written. The same guarded block repeats for indices 0 to 4.
                    if (settingsStore.dataloggingMode_0 != DataloggingMode.datalogMultiByteT)
                    {
                        lstISR.SelectedIndex = 0;
                        settingsStore.int_11 = 38400;
                        settingsStore.dataloggingMode_0 = DataloggingMode.datalogMultiByteT;
                    }
                    lstEmuPort.Enabled = true;
                    lstEmuPort.SelectedIndex = lstEmuPort.FindString(settingsStore.string_2);
                    chkEmuDtCommPort.Checked = false;
                    chkEmuDtCommPort.Enabled = false;
                    // Baud values are positions in lstEmuBaud: entry 5 here and for indices 3, 4
                    // and 5, and entry 4 for index 2.
                    lstEmuBaud.SelectedIndex = 5;
                    lstEmuBaud.Enabled = true;
                    break;

                // Same as index 1 except that the baud list is locked on entry 5.
                case 3:
                    if (settingsStore.dataloggingMode_0 != DataloggingMode.datalogMultiByteT)
                    {
                        lstISR.SelectedIndex = 0;
                        settingsStore.int_11 = 38400;
                        settingsStore.dataloggingMode_0 = DataloggingMode.datalogMultiByteT;
                    }
                    lstEmuPort.Enabled = true;
                    lstEmuPort.SelectedIndex = lstEmuPort.FindString(settingsStore.string_2);
                    chkEmuDtCommPort.Checked = false;
                    chkEmuDtCommPort.Enabled = false;
                    lstEmuBaud.SelectedIndex = 5;
                    lstEmuBaud.Enabled = false;
                    break;

                // Unlike the other cases, the port selection is left as it was; only the baud
                // entry moves, to 4.
                case 2:
                    if (settingsStore.dataloggingMode_0 != DataloggingMode.datalogMultiByteT)
                    {
                        lstISR.SelectedIndex = 0;
                        settingsStore.int_11 = 38400;
                        settingsStore.dataloggingMode_0 = DataloggingMode.datalogMultiByteT;
                    }
                    lstEmuBaud.SelectedIndex = 4;
                    lstEmuPort.Enabled = true;
                    lstEmuBaud.Enabled = true;
                    chkEmuDtCommPort.Checked = false;
                    chkEmuDtCommPort.Enabled = false;
                    break;

                case 0:
                    if (settingsStore.dataloggingMode_0 != DataloggingMode.datalogMultiByteT)
                    {
                        lstISR.SelectedIndex = 0;
                        settingsStore.int_11 = 38400;
                        settingsStore.dataloggingMode_0 = DataloggingMode.datalogMultiByteT;
                    }
                    // Copies selections by position, so it relies on the datalog and emulator port
                    // lists, and the two baud lists, holding the same entries in the same order.
                    lstEmuPort.SelectedIndex = lstDtComm.SelectedIndex;
                    lstEmuBaud.SelectedIndex = lstDtBaud.SelectedIndex;
                    lstEmuBaud.Enabled = false;
                    lstEmuPort.Enabled = false;
                    chkEmuDtCommPort.Enabled = false;
                    chkEmuDtCommPort.Checked = true;
                    break;

                case 4:
                    if (settingsStore.dataloggingMode_0 != DataloggingMode.datalogMultiByteT)
                    {
                        lstISR.SelectedIndex = 0;
                        settingsStore.int_11 = 38400;
                        settingsStore.dataloggingMode_0 = DataloggingMode.datalogMultiByteT;
                    }
                    lstEmuPort.Enabled = true;
                    lstEmuPort.SelectedIndex = lstEmuPort.FindString(settingsStore.string_2);
                    chkEmuDtCommPort.Checked = false;
                    chkEmuDtCommPort.Enabled = false;
                    lstEmuBaud.SelectedIndex = 5;
                    lstEmuBaud.Enabled = false;
                    break;

                case 5: // Demon
                    // No mode check here: datalogDemon is written on every selection. int_11 is
                    // not set directly, but lstISR's index-1 branch copies int_19 into it.
                    lstISR.SelectedIndex = 1;
                    settingsStore.dataloggingMode_0 = DataloggingMode.datalogDemon;
                    lstEmuPort.Enabled = true;
                    lstEmuPort.SelectedIndex = lstEmuPort.FindString(settingsStore.string_2);
                    lstEmuBaud.SelectedIndex = 5;
                    lstEmuBaud.Enabled = false;
                    chkEmuDtCommPort.Checked = false;
                    chkEmuDtCommPort.Enabled = false;
                    break;

                // Any other index, including -1 when the selection is cleared, only unlocks both
                // lists. The groups were already enabled and lstISR reset to 0 above.
                default:
                    lstEmuPort.Enabled = true;
                    lstEmuBaud.Enabled = true;
                    break;
            }
        }

        private void chkGrapMapLables_CheckedChanged(object sender, EventArgs e)
        {
            chkGrapMapLablesMbar.Enabled = chkGrapMapLables.Checked;
        }

        #endregion

        #region Sampling


        /// <summary>
        /// Mirrors the slider into the text box; txtbSampleRate_Leave carries typed values the
        /// other way.
        /// </summary>
        private void trkSamplingRate_ValueChanged(object sender, EventArgs e)
        {
            txtbSampleRate.Text = trkSamplingRate.Value.ToString();
        }

        private void txtbSampleRate_Leave(object sender, EventArgs e)
        {
            // Text that is not a whole number within the track bar's Minimum..Maximum is not
            // taken; the box shows the track bar's value again.
            int rate;
            if (int.TryParse(txtbSampleRate.Text, out rate) && rate >= trkSamplingRate.Minimum && rate <= trkSamplingRate.Maximum) trkSamplingRate.Value = rate;
            else txtbSampleRate.Text = trkSamplingRate.Value.ToString();
        }

        /// <summary>
        /// Return commits the typed rate at once by reusing the Leave handler, since KeyEventArgs
        /// passes as EventArgs.
        /// </summary>
        private void txtbSampleRate_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Return)
            {
                txtbSampleRate_Leave(sender, e);
            }
        }

        #endregion

        #region Smooth

        private void trkSmooth_ValueChanged(object sender, EventArgs e)
        {
            // The slider holds hundredths: 125 shows as 1.25 and 5 as 0.05. Dividing by 100f keeps
            // the fraction that integer division would drop.
            txtbSmooth.Text = (trkSmooth.Value / 100f).ToString("0.00");
        }

        #endregion

        /// <summary>
        /// Shared by the air-fuel unit radio buttons. On the wideband tab the secondary pair
        /// decides the stored unit, and elsewhere the primary pair does.
        /// </summary>
        private void rLambda2_CheckedChanged(object sender, EventArgs e)
        {
            if (this.suppressEvents) return;
            if (tabControl1.SelectedTab.Name == tabWideband.Name)
            {
                // If neither secondary button is checked, the stored unit is left as it was.
                if (RadioAfrSecondary.Checked) settingsStore.airFuelUnits_0 = AirFuelUnits.afr;
                else if (rLambda2.Checked) settingsStore.airFuelUnits_0 = AirFuelUnits.lambda;
            }
            else 
            {
                // Here anything other than RadioAfrPrimary stores lambda, so this branch always
                // writes a unit.
                if (RadioAfrPrimary.Checked) settingsStore.airFuelUnits_0 = AirFuelUnits.afr;
                else settingsStore.airFuelUnits_0 = AirFuelUnits.lambda;
            }
            
            // LoadTabSettings runs after every unit change so the dependent displays pick up the new
            // units.
            LoadTabSettings();
        }

        #region Dispaly Settings


        /// <summary>
        /// Opens a new ColorDialog seeded with the button's own BackColor and keeps the choice only
        /// on OK; Cancel leaves the colour as it was. The dialog is disposed and the field cleared,
        /// so none outlives the click.
        /// </summary>
        private void btnTraceColor_Click(object sender, EventArgs e)
        {

            colorPicker = new ColorDialog();
            colorPicker.AllowFullOpen = true;
            colorPicker.AnyColor = true;
            colorPicker.Color = this.btnTraceColor.BackColor;

            if (colorPicker.ShowDialog() == DialogResult.OK)
            {
                btnTraceColor.BackColor = colorPicker.Color;
            }
            colorPicker.Dispose();
            colorPicker = null;
        }

        /// <summary>
        /// Same pattern as btnTraceColor_Click, applied to the trail colour button.
        /// </summary>
        private void btnTrailColor_Click(object sender, EventArgs e)
        {
            colorPicker = new ColorDialog();
            colorPicker.AllowFullOpen = true;
            colorPicker.AnyColor = true;
            colorPicker.Color = this.btnTrailColor.BackColor;

            if (colorPicker.ShowDialog() == DialogResult.OK)
            {
                btnTrailColor.BackColor = colorPicker.Color;
            }
            colorPicker.Dispose();
            colorPicker = null;
        }

        /// <summary>
        /// Same pattern as btnTraceColor_Click, applied to the display background button.
        /// </summary>
        private void btnDispBack_Click(object sender, EventArgs e)
        {
            colorPicker = new ColorDialog();
            colorPicker.AllowFullOpen = true;
            colorPicker.AnyColor = true;
            colorPicker.Color = this.btnDispBack.BackColor;

            if (colorPicker.ShowDialog() == DialogResult.OK)
            {
                btnDispBack.BackColor = colorPicker.Color;
            }
            colorPicker.Dispose();
            colorPicker = null;
        }

        /// <summary>
        /// Same pattern as btnTraceColor_Click, applied to the display text button.
        /// </summary>
        private void btnDispText_Click(object sender, EventArgs e)
        {
            colorPicker = new ColorDialog();
            colorPicker.AllowFullOpen = true;
            colorPicker.AnyColor = true;
            colorPicker.Color = this.btnDispText.BackColor;

            if (colorPicker.ShowDialog() == DialogResult.OK)
            {
                btnDispText.BackColor = colorPicker.Color;
            }
            colorPicker.Dispose();
            colorPicker = null;
        }

        /// <summary>
        /// Same pattern as btnTraceColor_Click, applied to the LED on button.
        /// </summary>
        private void btnLedOn_Click(object sender, EventArgs e)
        {
            colorPicker = new ColorDialog();
            colorPicker.AllowFullOpen = true;
            colorPicker.AnyColor = true;
            colorPicker.Color = this.btnLedOn.BackColor;

            if (colorPicker.ShowDialog() == DialogResult.OK)
            {
                btnLedOn.BackColor = colorPicker.Color;
            }
            colorPicker.Dispose();
            colorPicker = null;
        }

        /// <summary>
        /// Same pattern as btnTraceColor_Click, applied to the LED off button.
        /// </summary>
        private void btnLedOff_Click(object sender, EventArgs e)
        {
            colorPicker = new ColorDialog();
            colorPicker.AllowFullOpen = true;
            colorPicker.AnyColor = true;
            colorPicker.Color = this.btnLedOff.BackColor;

            if (colorPicker.ShowDialog() == DialogResult.OK)
            {
                btnLedOff.BackColor = colorPicker.Color;
            }
            colorPicker.Dispose();
            colorPicker = null;
        }

        #endregion

        #region ISR events
        /// <summary>
        /// The port list is locked while automatic detection is checked and opened for a fixed
        /// choice otherwise.
        /// </summary>
        private void chkDtAuto_CheckedChanged(object sender, EventArgs e)
        {
            this.lstDtComm.Enabled = !this.chkDtAuto.Checked;
        }

        /// <summary>
        /// The advanced emulator group is locked while emulator auto is checked.
        /// </summary>
        private void chkEmuAuto_CheckedChanged(object sender, EventArgs e)
        {
            this.grpEmuCommAdv.Enabled = !this.chkEmuAuto.Checked;
        }

        #endregion

        private void rCelcuis_CheckedChanged(object sender, EventArgs e)
        {
            if (this.suppressEvents) return;

            // The unit in force on entry decides the flip: C becomes F, and any other value
            // becomes C.
            TemperatureUnits temperatureUnits = settingsStore.temperatureUnits_0;

            // The unit toggle round-trips the four temperature limits: stored bytes are shown in
            // the current unit, parsed back through TemperatureToByte, then the unit flag is flipped and
            // the fields are redrawn. The byte.Parse calls throw if a stored limit is outside
            // 0..255, and double.Parse throws on text that is not a number.
            txtbEctMin.Text = conversionTools.ByteToTemperature(byte.Parse(settingsStore.int_32.ToString())).ToString();
            txtbEctMax.Text = conversionTools.ByteToTemperature(byte.Parse(settingsStore.int_33.ToString())).ToString();
            txtbIatMin.Text = conversionTools.ByteToTemperature(byte.Parse(settingsStore.int_34.ToString())).ToString();
            txtbIatMax.Text = conversionTools.ByteToTemperature(byte.Parse(settingsStore.int_35.ToString())).ToString();

            settingsStore.int_32 = conversionTools.TemperatureToByte(double.Parse(txtbEctMin.Text));
            settingsStore.int_33 = conversionTools.TemperatureToByte(double.Parse(txtbEctMax.Text));
            settingsStore.int_34 = conversionTools.TemperatureToByte(double.Parse(txtbIatMin.Text));
            settingsStore.int_35 = conversionTools.TemperatureToByte(double.Parse(txtbIatMax.Text));

            if (temperatureUnits == TemperatureUnits.C) settingsStore.temperatureUnits_0 = TemperatureUnits.F;
            else settingsStore.temperatureUnits_0 = TemperatureUnits.C;

            txtbEctMin.Text = conversionTools.ByteToTemperature(byte.Parse(settingsStore.int_32.ToString())).ToString();
            txtbEctMax.Text = conversionTools.ByteToTemperature(byte.Parse(settingsStore.int_33.ToString())).ToString();
            txtbIatMin.Text = conversionTools.ByteToTemperature(byte.Parse(settingsStore.int_34.ToString())).ToString();
            txtbIatMax.Text = conversionTools.ByteToTemperature(byte.Parse(settingsStore.int_35.ToString())).ToString();        
        }

        /// <summary>
        /// Index 1 hides the datalog timeout and advanced groups, sets bool_31, and copies int_19
        /// to int_11, string_2 to string_1 and bool_34 to bool_27. Any other index, including -1,
        /// clears bool_31, sets int_11 to 38400 and selects the matching datalog port and baud
        /// entries.
        /// </summary>
        private void lstISR_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (lstISR.SelectedIndex == 1)
            {
                grpCommTimeout.Enabled = false;
                grpCommTimeout.Visible = false;
                grpDtCommAdv.Enabled = false;
                grpDtCommAdv.Visible = false;
                chkDtAuto.Enabled = false;

                settingsStore.bool_31 = true;
                settingsStore.int_11 = settingsStore.int_19;
                settingsStore.string_1 = settingsStore.string_2;
                settingsStore.bool_27 = settingsStore.bool_34;
            }
            else
            {
                settingsStore.int_11 = 38400;
                grpCommTimeout.Enabled = true;
                grpCommTimeout.Visible = true;
                grpDtCommAdv.Enabled = true;
                grpDtCommAdv.Visible = true;
                chkDtAuto.Enabled = true;

                settingsStore.bool_31 = false;
                lstDtComm.SelectedIndex = lstDtComm.FindString(settingsStore.string_1);
                // The baud list is searched for the text of int_11, so after the reset above it
                // picks the entry starting with 38400; no match gives -1.
                lstDtBaud.SelectedIndex = lstDtBaud.FindString(settingsStore.int_11.ToString());
            }

            // Both branches end by refreshing retries, timeout and the auto box from the store.
            // Setting chkDtAuto.Checked raises chkDtAuto_CheckedChanged when the value changes,
            // which then locks or unlocks lstDtComm.
            txtbDtRetries.Text = settingsStore.int_13.ToString();
            txtbDtTimout.Text = settingsStore.int_12.ToString();
            chkDtAuto.Checked = settingsStore.bool_27;
        }
        #endregion

        #region misc events

        /// <summary>
        /// F1 raises HelpRequested, which opens the named topic in the help file path held by
        /// conversionTools.
        /// </summary>
        private void frmSettings_HelpRequested(object sender, HelpEventArgs e)
        {
            Help.ShowHelp(this, conversionTools.HelpFile, HelpNavigator.Topic, "galroVex Settings.htm");
        }

        /// <summary>
        /// Same colour-picker pattern as btnTraceColor_Click, for the selected-node colour.
        /// </summary>
        private void btnSelectedColor_Click(object sender, EventArgs e)
        {
            colorPicker = new ColorDialog();
            colorPicker.AllowFullOpen = true;
            colorPicker.AnyColor = true;
            colorPicker.Color = this.btnSelectedColor.BackColor;

            if (colorPicker.ShowDialog() == DialogResult.OK)
            {
                btnSelectedColor.BackColor = colorPicker.Color;
            }
            colorPicker.Dispose();
            colorPicker = null;
        }

        /// <summary>
        /// The stored style follows rbSelNodeFill alone: checked stores fill, and unchecked stores
        /// the square style.
        /// </summary>
        private void rbSelNodeFill_CheckedChanged(object sender, EventArgs e)
        {
            if (rbSelNodeFill.Checked) settingsStore.mapGraphSelect_0 = MapGraphSelect.fill;
            else settingsStore.mapGraphSelect_0 = MapGraphSelect.sqaure;
        }

        /// <summary>
        /// Both radio buttons are usable only while the stack filter box is checked.
        /// </summary>
        private void chkStackFilter_CheckedChanged(object sender, EventArgs e)
        {
            rbAbs.Enabled = chkStackFilter.Checked;
            rbStd.Enabled = chkStackFilter.Checked;
        }

        private void btnSetPrimAfr_Click(object sender, EventArgs e)
        {
            // A false result from ApplyTabSettings leaves the AFR input unchanged.
            if (!ApplyTabSettings()) return;
            // Settings are applied before SetAfrInput so it works on the values in the dialog; false
            // selects the primary sensor, true the secondary.
            settingsStore.SetAfrInput(false);
        }

        private void btnSetSecAfr_Click(object sender, EventArgs e)
        {
            ApplyTabSettings();
            settingsStore.SetAfrInput(true);
        }

        private void cmbGasType_SelectedIndexChanged(object sender, EventArgs e)
        {
            double stoichRatio = 0.0;
            // Raised around the code's own writes to txtbGas so txtbGas_TextChanged does not reset
            // the combo to index 0 while a preset is being applied.
            isDirty = true;

            // Index 0 and unknown indices leave the text box as typed, so a custom ratio is kept;
            // text that is not a number, e.g. a cleared box, keeps the stored ratio and the box.
            switch (cmbGasType.SelectedIndex)
            {
                case 1:
                    // Example: index 1 writes 14.7 into the box, TryParse below reads 14.7 back,
                    // and double_3 becomes 14.7 before LoadTabSettings. ToString and TryParse both
                    // use the current culture, so the value round-trips where the decimal
                    // separator is a comma.
                    stoichRatio = 14.7;
                    txtbGas.Text = stoichRatio.ToString();
                    break;

                case 2:
                    stoichRatio = 14.6;
                    txtbGas.Text = stoichRatio.ToString();
                    break;

                case 3:
                    stoichRatio = 1.0;
                    txtbGas.Text = stoichRatio.ToString();
                    break;

                case 4:
                    stoichRatio = 6.4;
                    txtbGas.Text = stoichRatio.ToString();
                    break;

                case 5:
                    stoichRatio = 9.0;
                    txtbGas.Text = stoichRatio.ToString();
                    break;

                case 6:
                    stoichRatio = 11.5;
                    txtbGas.Text = stoichRatio.ToString();
                    break;

                case 7:
                    stoichRatio = 11.7;
                    txtbGas.Text = stoichRatio.ToString();
                    break;

                case 8:
                    stoichRatio = 12.1;
                    txtbGas.Text = stoichRatio.ToString();
                    break;

                case 9:
                    stoichRatio = 13.74;
                    txtbGas.Text = stoichRatio.ToString();
                    break;
            }
            // The index is stored even when the text fails to parse, including 0 for a typed
            // custom ratio.
            settingsStore.int_9 = cmbGasType.SelectedIndex;
            if (double.TryParse(txtbGas.Text, out stoichRatio))
            {
                settingsStore.double_3 = stoichRatio;
                LoadTabSettings();
            }
            // Cleared only at the end, so any TextChanged raised before this point, including
            // during LoadTabSettings, is ignored.
            isDirty = false;
        }

        /// <summary>
        /// A user edit to the ratio moves the combo to index 0. That change re-enters
        /// cmbGasType_SelectedIndexChanged, which stores the typed ratio if it parses. When the
        /// combo is already at 0, no selection event follows.
        /// </summary>
        private void txtbGas_TextChanged(object sender, EventArgs e)
        {
            if (!this.isDirty && !this.suppressEvents) 
                cmbGasType.SelectedIndex = 0;
        }

        /// <summary>
        /// Opens a new debug window, registers it with ecuConnection before Initialize and shows it
        /// modally. Once ShowDialog returns, the window is closed, disposed and the field cleared,
        /// so each click gets a fresh window. This differs from btnTestEmu_Click in the connections
        /// registered and the final Initialize flag.
        /// </summary>
        private void btnDtDebug_Click(object sender, EventArgs e)
        {
            ApplyTabSettings();
            datalogDebugForm = new frmDatalogDebug();
            ecuConnection.SetDatalogForm(ref this.datalogDebugForm, true);
            datalogDebugForm.Initialize(ref ecuConnection, ref emulatorConnection, ref settingsStore, false);
            datalogDebugForm.ShowDialog();
            datalogDebugForm.Close();
            datalogDebugForm.Dispose();
            datalogDebugForm = null;
        }

        /// <summary>
        /// Registers the window with emulatorConnection, and also with ecuConnection when bool_31
        /// is set in Demon mode, the same case in which btnEmuTest_Click probes through
        /// ecuConnection.
        /// </summary>
        private void btnTestEmu_Click(object sender, EventArgs e)
        {
            ApplyTabSettings();
            datalogDebugForm = new frmDatalogDebug();
            emulatorConnection.SetDatalogForm(ref datalogDebugForm);
            if (settingsStore.bool_31 && settingsStore.emulatorMode_0 == EmulatorMode.Demon)
            {
                ecuConnection.SetDatalogForm(ref datalogDebugForm, false);
            }
            datalogDebugForm.Initialize(ref ecuConnection, ref emulatorConnection, ref settingsStore, true);
            datalogDebugForm.ShowDialog();
            datalogDebugForm.Close();
            datalogDebugForm.Dispose();
            datalogDebugForm = null;
        }

        #endregion

        /// <summary>
        /// Checking direct input locks grpWbEcuInput, grpWbDeff and grpWbVoltTbl. In both
        /// directions, the quick-lambda choice returns to entry 0, int_8 to 0, double_0 to
        /// GetQuickLambdaTable(3) and the offset box to 0 before the grid is redrawn.
        /// </summary>
        private void chkWbDirectInput_CheckedChanged(object sender, EventArgs e)
        {
            grpWbEcuInput.Enabled = !chkWbDirectInput.Checked;
            grpWbDeff.Enabled = !chkWbDirectInput.Checked;
            grpWbVoltTbl.Enabled = !chkWbDirectInput.Checked;

            lstQuickLambda.SelectedIndex = 0;
            settingsStore.int_8 = 0;
            settingsStore.double_0 = GetQuickLambdaTable(3);

            RefreshWidebandGrid();
            txtbWbOffset.Text = "0";
            // While suppressEvents is set, the resets above still reach the controls and
            // settingsStore, but ApplyTabSettings is not called.
            if (!suppressEvents)
            {
                ApplyTabSettings();
            }
        }

        /// <summary>
        /// Shared by the three overlay boxes: whichever one raised it, each row's sensor, colour
        /// and sample controls are brought in line with that row's own checkbox.
        /// </summary>
        private void chkOvrl1_Enable_CheckedChanged(object sender, EventArgs e)
        {
            ctrlOvrl1_Sensor.Enabled = chkOvrl1_Enable.Checked;
            chkOvrl1_UseColor.Enabled = chkOvrl1_Enable.Checked;
            trkOvrl1_Sample.Enabled = chkOvrl1_Enable.Checked;

            ctrlOvrl2_Sensor.Enabled = chkOvrl2_Enable.Checked;
            chkOvrl2_UseColor.Enabled = chkOvrl2_Enable.Checked;
            trkOvrl2_Sample.Enabled = chkOvrl2_Enable.Checked;

            ctrlOvrl3_Sensor.Enabled = chkOvrl3_Enable.Checked;
            chkOvrl3_UseColor.Enabled = chkOvrl3_Enable.Checked;
            trkOvrl3_Sample.Enabled = chkOvrl3_Enable.Checked;
        }

        private void frmSettings_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Forced mode makes the collection run at once, rather than leaving the runtime to
            // decide whether it is worthwhile as in Optimized mode.
            GC.Collect(3, GCCollectionMode.Forced);
        }

        /// <summary>
        /// Shared by the three analog temperature boxes. Nothing changes unless
        /// conversionTools.class6_0 reports const_49 enabled; then each channel's grid and text
        /// boxes lock while its own temperature box is checked.
        /// </summary>
        private void chkAnalog3Temp_CheckedChanged(object sender, EventArgs e)
        {
            if (!this.conversionTools.class6_0.IsFeatureEnabled(FeatureFlag.const_49)) return;
            this.gridAnalog1.Enabled = !this.chkAnalog1Temp.Checked;
            this.txtbAnalog1Dec.Enabled = !this.chkAnalog1Temp.Checked;
            this.txtbAnalog1Val.Enabled = !this.chkAnalog1Temp.Checked;
            this.gridAnalog2.Enabled = !this.chkAnalog2Temp.Checked;
            this.txtbAnalog2Dec.Enabled = !this.chkAnalog2Temp.Checked;
            this.txtbAnalog2Val.Enabled = !this.chkAnalog2Temp.Checked;
            this.gridAnalog3.Enabled = !this.chkAnalog3Temp.Checked;
            this.txtbAnalog3Dec.Enabled = !this.chkAnalog3Temp.Checked;
            this.txtbAnalog3Val.Enabled = !this.chkAnalog3Temp.Checked;
        }

        /// <summary>
        /// Checking chkSpecialSensor locks ctrlSpecialSensor5 and zeroes int_59 before the apply
        /// and reload; unchecking only unlocks the control.
        /// </summary>
        private void checkBox_6_CheckedChanged(object sender, EventArgs e)
        {
            if (suppressEvents) return;
            ctrlSpecialSensor5.Enabled = !chkSpecialSensor.Checked;

            if (chkSpecialSensor.Checked) settingsStore.int_59 = 0;
            ApplyTabSettings();
            LoadTabSettings();
        }

        private void cmbWbDirectType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Skipped while suppressEvents is set, so filling the combo during load does not start
            // an apply, a port refresh and a reload.
            if (this.suppressEvents) return;
            this.ApplyTabSettings();
            // After the direct wideband type is applied, class12_0.RefreshPortNames runs before LoadTabSettings,
            // so that call sees the new type when the displays are refreshed.
            this.ecuConnection.WidebandPortList.RefreshPortNames();
            this.LoadTabSettings();
        }
    }
