/*
 * Moves values between the settings form's controls and the shared settingsStore object, and
 * enables or disables controls according to the feature flags of conversionTools.class6_0.
 * ApplyTabSettings reads only the tab whose name is in helpPath. tabControl1_SelectedIndexChanged
 * calls it as the user leaves a tab, and btnSave_Click calls it for the tab still on screen before
 * saving, so helpPath must always name the tab whose inputs are shown. frmSettings_Load sets
 * helpPath, applies the feature flags and may force the emulator mode in the store before
 * LoadTabSettings runs. The wideband calibration is kept in settingsStore.double_0 as a flat array
 * of x,y pairs whose second values are in lambda units; RefreshWidebandGrid,
 * ReadWidebandGridValues and GetQuickLambdaTable move it to and from gridWb, and
 * ReadAnalogGridValues builds the same pair layout for the three analog grids.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

using galroVex.Data;

internal partial class frmSettings : System.Windows.Forms.Form
{
		#region Methods
		
        /// <summary>
        /// Copies the inputs of one tab, the one named by helpPath, into settingsStore. Each tab is
        /// parsed in its own try block. General, graphs/grid, Units and DT display show a message
        /// and return false, so the caller stops. The other tabs only show the message and carry on.
        /// Fields assigned before the failing parse keep their new values, so a failure can leave a
        /// tab half applied.
        /// </summary>
        internal bool ApplyTabSettings()
        {
            #region General
            // The check box reads after the text parses run only if every Single.Parse above
            // succeeds, so one bad number also blocks the check box values below it.
            if (helpPath == tabGeneral.Name)
            {
                try
                {
                    settingsStore.bool_3 = this.chkBinSaveDefault.Checked;
                    // Single.Parse follows the current culture, so the decimal separator typed
                    // must match it; empty text throws FormatException, which the catch below
                    // reports.
                    settingsStore.float_0 = Single.Parse(this.txtbAdjIgnTable.Text);
                    settingsStore.float_1 = Single.Parse(this.txtbAdjFuelTablePrecent.Text);
                    settingsStore.float_3 = Single.Parse(this.txtbAdjFuelTableSwitch.Text);
                    settingsStore.float_2 = Single.Parse(this.txtbAdjFuelTableFv.Text);
                    if (settingsStore.airFuelUnits_0 == galroVex.Data.AirFuelUnits.afr)
                    {
                        // In AFR units the typed value goes through AfrToLambda before storing. In
                        // lambda units it is stored as typed. The same rule applies to every AFR
                        // field below.
                        settingsStore.float_4 = (float)this.conversionTools.AfrToLambda(Double.Parse(this.txtbAdjTargetAf.Text));
                    }
                    else
                    {
                        settingsStore.float_4 = Single.Parse(this.txtbAdjTargetAf.Text);
                    }
                    settingsStore.float_5 = Single.Parse(this.txtbAdjVe.Text);
                    settingsStore.bool_5 = this.chkEmulatorProgress.Checked;

                    settingsStore.bool_4 = this.chkViewToolbar.Checked;

                    settingsStore.bool_7 = this.chkPlayLogOnOpen.Checked;
                    settingsStore.bool_8 = this.chkRecordOnConnection.Checked;

                    settingsStore.bool_9 = this.chkLastRom.Checked;
                    settingsStore.bool_13 = this.chkDatalogFileNameDatetime.Checked;
                    settingsStore.bool_26 = this.chkLoadLogAfterRec.Checked;
                    settingsStore.bool_33 = this.chkUploadOnConnect.Checked;
                    settingsStore.bool_29 = this.chkParseLogFile.Checked;


                }
                catch (Exception ex)
                {
                    MessageBox.Show("General tab error: " + ex.Message);
                    return false;
                }
            }
            #endregion

            // Both tab names lead to the same block, so leaving either tab stores every graph,
            // grid and live plot field.
            if ((helpPath == tabGraphGrid.Name) || (helpPath == tabLivePlots.Name))
            {
                #region Graphs/grid
                try
                {
                    settingsStore.bool_15 = this.chkGraphHorizontal.Checked;
                    settingsStore.bool_16 = this.chkGraphColorFromTable.Checked;
                    settingsStore.bool_17 = this.chkGrapMapLables.Checked;
                    settingsStore.bool_18 = this.chkGrapMapLablesMbar.Checked;

                    settingsStore.bool_10 = this.chkFollowSelect.Checked;
                    settingsStore.bool_11 = this.chkFollowTrace.Checked;
                    settingsStore.bool_12 = this.chkSmoothRows.Checked;
                    // The smoothing box holds ten times the stored factor: typing 5 stores 0.5,
                    // typing 12 stores 1.2.
                    settingsStore.float_6 = Single.Parse(this.txtbSmooth.Text) / 10;

                    settingsStore.bool_19 = this.chkSelectOnHover.Checked;

                    // These boxes use int.Parse, so a decimal such as 2.5 throws, and because this
                    // block returns false the user stays on the tab.
                    settingsStore.int_5 = int.Parse(this.txtbTimePlotLength.Text);
                    settingsStore.int_4 = int.Parse(this.txtbRpmPlotMinTps.Text);
                    settingsStore.int_3 = int.Parse(this.txtbRpmBlock.Text);

                    // Each color is taken from the BackColor of its button, so the color the
                    // button shows is the one that gets stored.
                    settingsStore.color_0 = this.btnTraceColor.BackColor;
                    settingsStore.color_1 = this.btnTrailColor.BackColor;
                    settingsStore.color_2 = this.btnSelectedColor.BackColor;

                    settingsStore.bool_21 = this.chkShowInterpolationTrace.Checked;
                }
                catch (Exception ex)
                {
                    MessageBox.Show("graphs/grid error: " + ex.Message);
                    return false;
                }
                #endregion
            }

            #region Units
            if (helpPath == tabUnits.Name)
            {
                try
                {
                    settingsStore.int_6 = int.Parse(this.txtbSeaLevel.Text);
                    RadioButton radioButton;
                    // Scans grpVacumn for the checked RadioButton and casts its Tag text to
                    // MapSensorUnits, so a Tag of "2" stores (MapSensorUnits)2. If no button is
                    // checked the old value stays, and a checked button with a null Tag throws,
                    // which the catch reports.
                    for (int i = 0; i < this.grpVacumn.Controls.Count; i++)
                    {
                        // GetType() == typeof(RadioButton) matches the exact type only, so a
                        // control derived from RadioButton would be skipped.
                        if (this.grpVacumn.Controls[i].GetType() == typeof(RadioButton))
                        {
                            radioButton = (RadioButton)this.grpVacumn.Controls[i];
                            if (radioButton.Checked)
                            {
                                settingsStore.mapSensorUnits_0 = (MapSensorUnits)int.Parse(radioButton.Tag.ToString());
                            }
                        }
                    }
                    // The same scan for the boost group, writing mapSensorUnits_1 instead.
                    for (int i = 0; i < this.grpBoost.Controls.Count; i++)
                    {
                        if (this.grpBoost.Controls[i].GetType() == typeof(RadioButton))
                        {
                            radioButton = (RadioButton)this.grpBoost.Controls[i];
                            if (radioButton.Checked)
                            {
                                settingsStore.mapSensorUnits_1 = (MapSensorUnits)int.Parse(radioButton.Tag.ToString());
                            }
                        }
                    }
                    // Each unit pair is decided by one button: any state other than that button
                    // being checked selects the other unit. For example, rFarhenheit unchecked
                    // gives C whichever other button is set.
                    if (this.rFarhenheit.Checked)
                    {
                        settingsStore.temperatureUnits_0 = galroVex.Data.TemperatureUnits.F;
                    }
                    else
                    {
                        settingsStore.temperatureUnits_0 = galroVex.Data.TemperatureUnits.C;
                    }
                    if (this.rKph.Checked)
                    {
                        settingsStore.vssUnits_0 = VssUnits.kmh;
                    }
                    else
                    {
                        settingsStore.vssUnits_0 = VssUnits.mph;
                    }
                    if (this.rMulti.Checked)
                    {
                        settingsStore.correctionUnits_0 = galroVex.Data.CorrectionUnits.multi;
                    }
                    else
                    {
                        settingsStore.correctionUnits_0 = galroVex.Data.CorrectionUnits.percentage;
                    }
                    settingsStore.bool_23 = this.chkUsePa.Checked;
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Units error: " + ex.Message);
                    return false;
                }
            }
            #endregion

            #region DT display
            if (helpPath == tabDatalogDisplay.Name)
            {
                try
                {
                    settingsStore.color_5 = this.btnLedOn.BackColor;
                    settingsStore.color_6 = this.btnLedOff.BackColor;
                    settingsStore.bool_24 = this.chkDispWarning.Checked;
                    settingsStore.color_3 = this.btnDispBack.BackColor;
                    settingsStore.color_4 = this.btnDispText.BackColor;
                    // Font sizes are parsed as floats, so values such as 9.5 are accepted, unlike
                    // the int.Parse boxes.
                    settingsStore.float_7 = Single.Parse(this.txtbFontSizePrim.Text);
                    settingsStore.float_8 = Single.Parse(this.txtbFontSizeSec.Text);
                    // If none of the three buttons is checked, int_7 keeps its earlier value.
                    if (this.rbAfdont.Checked)
                    {
                        settingsStore.int_7 = 0;
                    }
                    else if (this.rbAfBack.Checked)
                    {
                        settingsStore.int_7 = 1;
                    }
                    else if (this.rbAfText.Checked)
                    {
                        settingsStore.int_7 = 2;
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show("DT display: " + ex.Message);
                    return false;
                }
            }
            #endregion

            #region Overlay AFR
            if (helpPath == this.tabOverlayAfr.Name)
            {
                try
                {
                    // TPS limits are converted through TpsPercentToByte, and ECT/IAT limits through
                    // TemperatureToByte, before storing. MAP and RPM limits are stored as typed.
                    settingsStore.int_26 = conversionTools.TpsPercentToByte(int.Parse(this.txtbTpsMin.Text));
                    settingsStore.int_27 = conversionTools.TpsPercentToByte(int.Parse(this.txtbTpsMax.Text));

                    if (settingsStore.airFuelUnits_0 == galroVex.Data.AirFuelUnits.afr)
                    {
                        settingsStore.double_7 = conversionTools.AfrToLambda(Double.Parse(this.txtbAfrMin.Text));
                        settingsStore.double_8 = conversionTools.AfrToLambda(Double.Parse(this.txtbAfrMax.Text));
                    }
                    else
                    {
                        settingsStore.double_7 = Double.Parse(this.txtbAfrMin.Text);
                        settingsStore.double_8 = Double.Parse(this.txtbAfrMax.Text);
                    }
                    
                    settingsStore.int_30 = int.Parse(this.txtbMapMin.Text);
                    settingsStore.int_31 = int.Parse(this.txtbMapMax.Text);
                    settingsStore.int_28 = int.Parse(this.txtbRpmMin.Text);
                    settingsStore.int_29 = int.Parse(this.txtbRpmMax.Text);
                    settingsStore.int_32 = conversionTools.TemperatureToByte(Double.Parse(this.txtbEctMin.Text));
                    settingsStore.int_33 = conversionTools.TemperatureToByte(Double.Parse(this.txtbEctMax.Text));
                    settingsStore.int_34 = conversionTools.TemperatureToByte(Double.Parse(this.txtbIatMin.Text));
                    settingsStore.int_35 = conversionTools.TemperatureToByte(Double.Parse(this.txtbIatMax.Text));
                    // Slots 0 to 5 of bool_46 take gear0 to gear5 in order; bool_46 must already
                    // hold at least six entries, since it is written by index and not created
                    // here.
                    settingsStore.bool_46[0] = this.gear0.Checked;
                    settingsStore.bool_46[1] = this.gear1.Checked;
                    settingsStore.bool_46[2] = this.gear2.Checked;
                    settingsStore.bool_46[3] = this.gear3.Checked;
                    settingsStore.bool_46[4] = this.gear4.Checked;
                    settingsStore.bool_46[5] = this.gear5.Checked;
                    settingsStore.int_37 = int.Parse(this.txtbHitDelay.Text);
                    settingsStore.int_36 = int.Parse(this.txtbStackSize.Text);
                    // double_9 is parsed as typed, with no unit conversion, even when
                    // airFuelUnits_0 is afr.
                    settingsStore.double_9 = Double.Parse(this.txtbSTD.Text);
                    settingsStore.bool_47 = this.chkLastSampleDiffo2.Checked;
                    settingsStore.bool_48 = this.chkCheckFuelCut.Checked;

                    if (settingsStore.airFuelUnits_0 == galroVex.Data.AirFuelUnits.afr)
                    {
                        settingsStore.double_10 = conversionTools.AfrToLambda(Double.Parse(this.txtbAfrTLowMbarExtra.Text));
                        settingsStore.double_11 = conversionTools.AfrToLambda(Double.Parse(this.txtbAfrTHighExtra.Text));
                        settingsStore.double_12 = conversionTools.AfrToLambda(Double.Parse(this.txtbAfrTHigh.Text));
                    }
                    else
                    {
                        settingsStore.double_10 = Double.Parse(this.txtbAfrTLowMbarExtra.Text);
                        settingsStore.double_11 = Double.Parse(this.txtbAfrTHighExtra.Text);
                        settingsStore.double_12 = Double.Parse(this.txtbAfrTHigh.Text);
                    }

                    // The two mbar thresholds are plain integers; only the AFR targets paired with
                    // them above go through the unit rule.
                    settingsStore.int_38 = int.Parse(this.txtbAfrTLowMbar.Text);
                    settingsStore.int_39 = int.Parse(this.txtbAfrTHighMbar.Text);

                    settingsStore.double_13 = Double.Parse(this.txtbFuelAdjMin.Text);
                    settingsStore.double_14 = Double.Parse(this.txtbFuelAjdMax.Text);
                    settingsStore.double_15 = Double.Parse(this.txtbFuelAjdP.Text);

                    settingsStore.int_40 = int.Parse(this.txtbSelectioAvgNeeded.Text);
                    settingsStore.bool_49 = this.chkTunerFilterAuto.Checked;
                    settingsStore.int_41 = int.Parse(this.txtbMinSampVariance.Text);
                    settingsStore.bool_50 = this.rbAbs.Checked;
                    settingsStore.bool_51 = this.chkStackFilter.Checked;
                }
                catch (Exception ex)
                {
                    // There is no return false here, so btnSave_Click still calls Save and
                    // tabControl1_SelectedIndexChanged still moves to the new tab, keeping the
                    // fields stored before the failing parse.
                    MessageBox.Show("OVerlay(afr) error: " + ex.Message);
                }
            }
            #endregion
            #region Wideband
            if (helpPath == tabWideband.Name)
            {
                try
                {
                    if (settingsStore.airFuelUnits_0 == galroVex.Data.AirFuelUnits.afr)
                    {
                        settingsStore.double_2 = conversionTools.AfrToLambda(Double.Parse(this.txtbWbOffset.Text));
                    }
                    else
                    {
                        settingsStore.double_2 = Double.Parse(this.txtbWbOffset.Text);
                    }
                    // txtbGas is parsed as a double here; txtbGas_Validating keeps focus in the
                    // box until conversionTools.IsNumber accepts its text.
                    settingsStore.double_3 = Double.Parse(this.txtbGas.Text);
                    // double_0 is stored before BuildWidebandTable is called, so BuildWidebandTable sees the new
                    // calibration.
                    settingsStore.double_0 = ReadWidebandGridValues();
                    settingsStore.BuildWidebandTable();
                    // If none of the four input buttons is checked, wbinput_0 keeps its old value.
                    if (this.rbWbO2.Checked)
                    {
                        settingsStore.wbinput_0 = WBinput.o2Input;
                    }
                    else if (this.rbWbEld.Checked)
                    {
                        settingsStore.wbinput_0 = WBinput.eldInput;
                    }
                    else if (this.rbWbEgr.Checked)
                    {
                        settingsStore.wbinput_0 = WBinput.egrInput;
                    }
                    else if (this.rbWbB6.Checked)
                    {
                        settingsStore.wbinput_0 = WBinput.b6Input;
                    }
                    settingsStore.bool_25 = this.chkWbDirectInput.Checked;
                    // The combo index is cast straight to Wideband_Serial, so the combo's item
                    // order must follow the enum order; with nothing selected, -1 is stored as the
                    // enum value.
                    settingsStore.wideband_Serial_0 = (Wideband_Serial)this.cmbWbDirectType.SelectedIndex;
                    // int_10 holds the port's position in cmbWidebandSerialPort, not its name, so
                    // it points to a different port if the list order changes.
                    settingsStore.int_10 = this.cmbWidebandSerialPort.SelectedIndex;
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Wideband error: " + ex.Message);
                }
            }
            #endregion
            #region Analog in
            // Leaving any one of the three analog tabs stores all three inputs together.
            if (helpPath == tabAnalog1.Name || helpPath == tabAnalog2.Name || helpPath == tabAnalog3.Name)
            {
                try
                {
                    // If a grid holds non-numeric text, ReadAnalogGridValues throws and nothing
                    // from that point on is stored; inputs read earlier in this block keep their
                    // new values.
                    settingsStore.double_4 = ReadAnalogGridValues(this.gridAnalog1);
                    settingsStore.bool_36 = this.chkAnalog1Enable.Checked;
                    // string_4 stores the text as typed, with no parsing.
                    settingsStore.string_4 = this.txtbAnalog1Val.Text;
                    settingsStore.int_22 = int.Parse(this.txtbAnalog1Dec.Text);
                    settingsStore.bool_37 = this.chkAnalog1Temp.Checked;

                    settingsStore.double_5 = ReadAnalogGridValues(this.gridAnalog2);
                    settingsStore.bool_38 = this.chkAnalog2Enable.Checked;
                    settingsStore.string_5 = this.txtbAnalog2Val.Text;
                    settingsStore.int_23 = int.Parse(this.txtbAnalog2Dec.Text);
                    settingsStore.bool_39 = this.chkAnalog2Temp.Checked;

                    settingsStore.double_6 = ReadAnalogGridValues(this.gridAnalog3);
                    settingsStore.bool_40 = this.chkAnalog3Enable.Checked;
                    settingsStore.string_6 = this.txtbAnalog3Val.Text;
                    settingsStore.int_24 = int.Parse(this.txtbAnalog3Dec.Text);
                    settingsStore.bool_41 = this.chkAnalog3Temp.Checked;
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Analog inputs error: " + ex.Message);
                }
            }
            #endregion
            #region Datalogging
            if (helpPath == tabDatalogging.Name)
            {
                try
                {
                    // In Demon emulator mode the chosen datalogging mode decides where the port
                    // settings come from; in any other emulator mode MultiByteT is forced and the
                    // ports are read from the datalogging controls.
                    if (settingsStore.emulatorMode_0 == galroVex.Data.EmulatorMode.Demon)
                    {
                        // The list index is cast straight to DataloggingMode, so the list order
                        // must follow the enum; an index matching neither branch below changes
                        // only the mode.
                        settingsStore.dataloggingMode_0 = (DataloggingMode)this.lstISR.SelectedIndex;
                        if (settingsStore.dataloggingMode_0 == galroVex.Data.DataloggingMode.datalogDemon)
                        {
                            // With datalogDemon, logging shares the emulator link: bool_31 is set,
                            // and port, baud, timeout and auto flag are copied from the emulator
                            // fields string_2, int_19, int_20 and bool_34, so the datalogging
                            // controls on this tab are ignored and int_13 is not touched.
                            settingsStore.bool_31 = true;
                            settingsStore.string_1 = settingsStore.string_2;
                            settingsStore.int_11 = settingsStore.int_19;
                            settingsStore.int_12 = settingsStore.int_20;
                            settingsStore.bool_27 = settingsStore.bool_34;
                        }
                        else if (settingsStore.dataloggingMode_0 == galroVex.Data.DataloggingMode.datalogMultiByteT)
                        {
                            settingsStore.bool_31 = false;
                            // SelectedItem is null when nothing is selected, and calling ToString
                            // on it throws; the catch reports it and the fields from here on keep
                            // their old values.
                            settingsStore.string_1 = this.lstDtComm.SelectedItem.ToString();
                            settingsStore.int_11 = int.Parse(this.lstDtBaud.SelectedItem.ToString());
                            settingsStore.int_13 = int.Parse(this.txtbDtRetries.Text);
                            settingsStore.int_12 = int.Parse(this.txtbDtTimout.Text);
                            settingsStore.bool_27 = this.chkDtAuto.Checked;
                        }
                    }
                    else
                    {
                        // else (all other emulators) set it to MultibyteT
                        settingsStore.dataloggingMode_0 = galroVex.Data.DataloggingMode.datalogMultiByteT;
                        settingsStore.bool_31 = false;
                        settingsStore.string_1 = this.lstDtComm.SelectedItem.ToString();
                        settingsStore.int_11 = int.Parse(this.lstDtBaud.SelectedItem.ToString());
                        settingsStore.int_13 = int.Parse(this.txtbDtRetries.Text);
                        settingsStore.int_12 = int.Parse(this.txtbDtTimout.Text);
                        settingsStore.bool_27 = this.chkDtAuto.Checked;
                    }

                    // The sampling rate is stored in every emulator mode, but only if nothing
                    // above threw.
                    settingsStore.int_25 = this.trkSamplingRate.Value;
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Datalogging error: " + ex.Message);
                }
            }
            #endregion
            #region Emulator
            if (helpPath == tabEmulator.Name)
            {
                try
                {
                    // In Locked mode the controls are forced before anything is read, so the
                    // values stored below come from these forced states: the emulator lists take
                    // the same positions as the datalogging lists, and chkEmuDtCommPort is
                    // checked, which makes bool_31 true.
                    if (this.conversionTools.class6_0.IsFeatureEnabled(FeatureFlag.Locked))
                    {
                        // emulator commPort = dataloggingCommPort
                        this.lstDtComm.SelectedIndex = this.lstDtComm.FindString(settingsStore.string_1);
                        this.lstDtBaud.SelectedIndex = this.lstDtBaud.FindString(settingsStore.int_11.ToString());
                        this.lstEmuPort.SelectedIndex = this.lstDtComm.SelectedIndex;
                        this.lstEmuBaud.SelectedIndex = this.lstDtBaud.SelectedIndex;

                        this.lstEmuBaud.Enabled = false;
                        this.lstEmuPort.Enabled = false;
                        this.chkEmuDtCommPort.Enabled = false;
                        this.chkEmuDtCommPort.Checked = true;
                        this.chkEmuAlwaysRt.Checked = false;
                        // chkUploadOnConnect belongs to the General tab; unchecking it here
                        // reaches bool_33 only when the General tab is next applied.
                        this.chkUploadOnConnect.Checked = false;
                    }
                    // bool_31 first takes the check box state, then is forced true below when
                    // logging is in datalogDemon mode, whatever the box shows.
                    settingsStore.bool_31 = this.chkEmuDtCommPort.Checked;

                    if (settingsStore.dataloggingMode_0 == galroVex.Data.DataloggingMode.datalogDemon)
                    {
                        // if datalogging = DatalogDemon(RPO) - emulator port = datalogging port
                        settingsStore.bool_31 = true;
                    }

                    // The new emulator mode is stored before the port branch, so the Demon test
                    // below uses the mode just chosen, not the one the tab opened with.
                    settingsStore.emulatorMode_0 = (EmulatorMode)this.lstEmulator.SelectedIndex;
                    settingsStore.int_21 = int.Parse(this.txtbEmuRetries.Text);
                    settingsStore.int_20 = int.Parse(this.txtbEmuTimeOut.Text);
                    settingsStore.bool_34 = this.chkEmuAuto.Checked;
                    settingsStore.bool_35 = this.chkEmuAlwaysRt.Checked;

                    // set as emulator port
                    if (settingsStore.bool_31 == false)
                    {
                        // When the datalogging port is not shared, the emulator's own port and
                        // baud selections are stored.
                        settingsStore.string_2 = this.lstEmuPort.SelectedItem.ToString();
                        settingsStore.int_19 = int.Parse(this.lstEmuBaud.SelectedItem.ToString());
                    }
                    else if ((settingsStore.bool_31 == true) && (settingsStore.emulatorMode_0 == galroVex.Data.EmulatorMode.Demon))
                    {

                        // When sharing in Demon mode, the emulator selection is stored and then
                        // copied into the datalogging fields, the same copy the Datalogging tab
                        // makes for datalogDemon. When sharing in any other mode, string_2 and
                        // int_19 keep their old values.
                        settingsStore.string_2 = this.lstEmuPort.SelectedItem.ToString();
                        settingsStore.int_19 = int.Parse(this.lstEmuBaud.SelectedItem.ToString());
                        settingsStore.int_11 = settingsStore.int_19;
                        settingsStore.string_1 = settingsStore.string_2;
                        settingsStore.int_12 = settingsStore.int_20;
                        settingsStore.bool_27 = settingsStore.bool_34;
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Emulator error: " + ex.Message);
                }
            }
            #endregion

            #region Overlay
            if (helpPath == tabOverlay.Name)
            {
                try
                {
                    settingsStore.bool_53 = this.chkOvrl1_Enable.Checked;
                    settingsStore.int_52 = this.trkOvrl1_Sample.Value;
                    settingsStore.bool_54 = this.chkOvrl1_UseColor.Checked;
                    settingsStore.sensors_0 = ctrlOvrl1_Sensor.GetSensor();

                    settingsStore.bool_55 = this.chkOvrl2_Enable.Checked;
                    settingsStore.int_53 = this.trkOvrl2_Sample.Value;
                    settingsStore.bool_56 = this.chkOvrl2_UseColor.Checked;
                    settingsStore.sensors_1 = ctrlOvrl2_Sensor.GetSensor();

                    settingsStore.bool_57 = this.chkOvrl3_Enable.Checked;
                    settingsStore.int_54 = this.trkOvrl3_Sample.Value;
                    settingsStore.bool_58 = this.chkOvrl3_UseColor.Checked;
                    settingsStore.sensors_2 = ctrlOvrl3_Sensor.GetSensor();

                    // The maximum is parsed before the minimum here, so a bad maximum text leaves
                    // both int_43 and int_42 unchanged.
                    settingsStore.int_43 = conversionTools.TpsPercentToByte(int.Parse(this.txtbOvrlTpsMax.Text));
                    settingsStore.int_42 = conversionTools.TpsPercentToByte(int.Parse(this.txtbOvrlTpsMin.Text));
                    if (settingsStore.airFuelUnits_0 == galroVex.Data.AirFuelUnits.afr)
                    {
                        settingsStore.double_16 = conversionTools.AfrToLambda(Double.Parse(this.txtbOvrlAfrMin.Text));
                        settingsStore.double_17 = conversionTools.AfrToLambda(Double.Parse(this.txtbOvrlAfrMax.Text));
                    }
                    else
                    {
                        settingsStore.double_16 = Double.Parse(this.txtbOvrlAfrMin.Text);
                        settingsStore.double_17 = Double.Parse(this.txtbOvrlAfrMax.Text);
                    }

                    settingsStore.int_46 = int.Parse(this.txtbOvrlLoadMin.Text);
                    settingsStore.int_47 = int.Parse(this.txtbOvrlLoadMax.Text);

                    settingsStore.int_44 = int.Parse(this.txtbOvrlRpmMin.Text);
                    settingsStore.int_45 = int.Parse(this.txtbOvrlRpmMax.Text);
                    // Load and RPM limits above are stored as typed, while the ECT and IAT limits
                    // go through TemperatureToByte, as on the Overlay AFR tab.
                    settingsStore.int_48 = conversionTools.TemperatureToByte(Double.Parse(this.txtbOvrlEctMin.Text));
                    settingsStore.int_49 = conversionTools.TemperatureToByte(Double.Parse(this.txtbOvrlEctMax.Text));
                    settingsStore.int_50 = conversionTools.TemperatureToByte(Double.Parse(this.txtbOvrlIatMin.Text));
                    settingsStore.int_51 = conversionTools.TemperatureToByte(Double.Parse(this.txtbOvrlIatMax.Text));
                    // Slot 0 of bool_52 takes chkOvrl1Option0, and the other five boxes fill it in
                    // reverse: slot 1 comes from Option5 and slot 5 from Option1, so any code
                    // reading bool_52 sees them in that order.
                    settingsStore.bool_52[0] = this.chkOvrl1Option0.Checked;
                    settingsStore.bool_52[1] = this.chkOvrl1Option5.Checked;
                    settingsStore.bool_52[2] = this.chkOvrl1Option4.Checked;
                    settingsStore.bool_52[3] = this.chkOvrl1Option3.Checked;
                    settingsStore.bool_52[4] = this.chkOvrl1Option2.Checked;
                    settingsStore.bool_52[5] = this.chkOvrl1Option1.Checked;
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Overlay error: " + ex.Message);
                }
            }
            #endregion

            #region special overlay sensor
            else if (helpPath == tabSpecialSensor.Name)
            {
                try
                {
                    // This block is the else of the Overlay test, so it is checked only when
                    // helpPath is not tabOverlay. frmSettings_Load zeroes these same fields when
                    // const_53 is off.
                    settingsStore.int_55 = ctrlSpecialSensor1.GetSensorIndex();
                    settingsStore.int_56 = ctrlSpecialSensor2.GetSensorIndex();
                    settingsStore.int_57 = ctrlSpecialSensor3.GetSensorIndex();
                    settingsStore.int_58 = ctrlSpecialSensor4.GetSensorIndex();
                    settingsStore.int_59 = ctrlSpecialSensor5.GetSensorIndex();
                    settingsStore.bool_59 = this.chkSpecialSensor.Checked;
                    settingsStore.int_60 = ctrlSpecialSensor6.GetSensorIndex();
                    settingsStore.int_61 = ctrlSpecialSensor7.GetSensorIndex();
                    settingsStore.int_62 = ctrlSpecialSensor8.GetSensorIndex();
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Overlay error: " + ex.Message);
                }
            }
            #endregion
            // Reached on success and also after a failure in any tab that only reports, so true
            // does not mean every field parsed.
            return true;
        }

        private void frmSettings_Load(object sender, System.EventArgs e)
        {
            // The wideband port list is created once and kept on ecuConnection, so later openings
            // of the form reuse it without refreshing the port names.
            if (this.ecuConnection.WidebandPortList == null)
            {
                this.ecuConnection.WidebandPortList = new FormDataLoader(ref this.conversionTools);
                this.ecuConnection.WidebandPortList.RefreshPortNames();
            }
            // helpPath must name the tab shown when the form opens, because the first tab switch
            // applies the tab that helpPath names.
            this.helpPath = this.tabControl1.SelectedTab.Name;
            // grpOvrl is enabled if any of the three overlay flags is set, and each overlay group
            // then follows its own flag.
            this.grpOvrl.Enabled = (this.conversionTools.class6_0.IsFeatureEnabled(FeatureFlag.const_50) || this.conversionTools.class6_0.IsFeatureEnabled(FeatureFlag.const_51) || this.conversionTools.class6_0.IsFeatureEnabled(FeatureFlag.const_52));
            this.grpOvrl1.Enabled = this.conversionTools.class6_0.IsFeatureEnabled(FeatureFlag.const_50);
            this.grpOvrl2.Enabled = this.conversionTools.class6_0.IsFeatureEnabled(FeatureFlag.const_51);
            this.grpOvrl3.Enabled = this.conversionTools.class6_0.IsFeatureEnabled(FeatureFlag.const_52);
            this.grpSpecialSensor.Enabled = this.conversionTools.class6_0.IsFeatureEnabled(FeatureFlag.const_53);
            // Without const_53 the special sensor indexes and bool_59 are zeroed in settingsStore
            // itself, not only in the controls, so the store holds zeros whether or not the dialog
            // is saved.
            if (!this.conversionTools.class6_0.IsFeatureEnabled(FeatureFlag.const_53))
            {
                this.settingsStore.int_55 = 0;
                this.settingsStore.int_56 = 0;
                this.settingsStore.int_57 = 0;
                this.settingsStore.int_58 = 0;
                this.settingsStore.int_59 = 0;
                this.settingsStore.bool_59 = false;
                this.settingsStore.int_60 = 0;
                this.settingsStore.int_61 = 0;
                this.settingsStore.int_62 = 0;
            }
            // Locked is tested first and takes precedence over the const_1, const_2 and const_3
            // branches, so in Locked mode emulatorMode_0 is not forced here.
            if (this.conversionTools.class6_0.IsFeatureEnabled(FeatureFlag.Locked))
            {
                #region Locked mode visible
                this.lstEmulator.Enabled = false;
                this.chkEmuAlwaysRt.Enabled = false;
                this.lstEmuBaud.Enabled = false;
                this.lstEmuPort.Enabled = false;
                this.chkUploadOnConnect.Enabled = false;


                this.chkLastRom.Enabled = false;
                this.groupBox1.Enabled = false;
                this.grpSmoothing.Enabled = false;
                this.grpDatalogDisplay.Enabled = false;
                this.grpEmuTest.Enabled = false;
                this.grpEmuRetries.Enabled = false;
                #endregion
            }
            else if ((!this.conversionTools.class6_0.IsFeatureEnabled(FeatureFlag.const_1)) && (!this.conversionTools.class6_0.IsFeatureEnabled(FeatureFlag.const_3)))
            {
                // Reached only when neither const_1 nor const_3 is set. With const_2 the emulator
                // is fixed to Demon and its list is locked; without const_2 the user may choose
                // freely.
                if (this.conversionTools.class6_0.IsFeatureEnabled(FeatureFlag.const_2))
                {
                    this.lstEmulator.Enabled = false;
                    this.settingsStore.emulatorMode_0 = galroVex.Data.EmulatorMode.Demon;
                }
            }
            else
            {
                #region RTP mode visible
                // Reached when const_1 or const_3 is set and Locked is not. The emulator is forced
                // to CobraRTP and its list and baud box are disabled, but lstEmuPort stays
                // enabled.
                this.lstEmulator.Enabled = false;
                this.lstEmuBaud.Enabled = false;
                this.settingsStore.emulatorMode_0 = galroVex.Data.EmulatorMode.CobraRTP;
                #endregion
            }
            // Each analog input's controls are disabled when its flag (const_47, const_48 or
            // const_49) is off. The decimals box is left enabled, and ApplyTabSettings still
            // stores all three inputs.
            if (!this.conversionTools.class6_0.IsFeatureEnabled(FeatureFlag.const_47))
            {
                this.chkAnalog1Enable.Enabled = false;
                this.txtbAnalog1Val.Enabled = false;
                this.gridAnalog1.Enabled = false;
                this.chkAnalog1Temp.Enabled = false;
            }
            if (!this.conversionTools.class6_0.IsFeatureEnabled(FeatureFlag.const_48))
            {
                this.chkAnalog2Enable.Enabled = false;
                this.txtbAnalog2Val.Enabled = false;
                this.gridAnalog2.Enabled = false;
                this.chkAnalog2Temp.Enabled = false;
            }
            if (!this.conversionTools.class6_0.IsFeatureEnabled(FeatureFlag.const_49))
            {
                this.chkAnalog3Enable.Enabled = false;
                this.txtbAnalog3Val.Enabled = false;
                this.gridAnalog3.Enabled = false;
                this.chkAnalog3Temp.Enabled = false;
            }
            
            // chkBinSaveDefault can be changed only in the Developer and Tuner versions; in other
            // versions it is disabled, but ApplyTabSettings still copies its state to bool_3.
            this.chkBinSaveDefault.Enabled = this.conversionTools.class6_0.GetVersion() == galroVex.Data.galroVexVersions.Developer || this.conversionTools.class6_0.GetVersion() == galroVex.Data.galroVexVersions.Tuner;

            // LoadTabSettings is called last, after the store changes above, so the forced
            // emulator mode and the zeroed indexes are already in place when it runs.
            this.LoadTabSettings();
        }

        private void btnSave_Click(object sender, System.EventArgs e)
        {
            // Saves only the tab currently named by helpPath. Other tabs were already stored when
            // the user left them, because tabControl1_SelectedIndexChanged applies each tab on the
            // way out. If a tab that stops its caller fails to parse, Save and NotifySettingsChanged are
            // skipped, nothing is persisted and the dialog stays open.
            if (!this.ApplyTabSettings()) return;
            // Save runs before NotifySettingsChanged, so the store is written before the change is
            // announced.
            this.settingsStore.Save();
            this.settingsStore.NotifySettingsChanged();
            // On a form shown with ShowDialog, setting DialogResult closes it and returns OK to
            // the caller.
            this.DialogResult = DialogResult.OK;

        }

        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            // Close comes first, then NotifySettingsChanged runs. Values already applied from tabs that were
            // left stay in settingsStore.
            this.Close();
            this.settingsStore.NotifySettingsChanged();
        }

        private void lstQuickLambda_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Index 0 keeps the current double_0, so a table edited by hand is not replaced; any
            // other index loads that preset from GetQuickLambdaTable. An index above 9 gets the
            // empty table, which empties the grid.
            if (this.lstQuickLambda.SelectedIndex != 0)
            {
                settingsStore.double_0 = GetQuickLambdaTable(this.lstQuickLambda.SelectedIndex);
            }
            // The grid is redrawn even for index 0, which also updates the column header to the
            // current air/fuel unit.
            RefreshWidebandGrid();
            // int_8 records the chosen entry, with 0 meaning that no preset was loaded.
            settingsStore.int_8 = this.lstQuickLambda.SelectedIndex;
        }

        private void RefreshWidebandGrid()
        {
            int offset = 0;
            // All rows are cleared first, so a shorter table leaves no values behind from a longer
            // one.
            for (int i = 0; i < this.gridWb.Rows.Count; i++)
            {
                this.gridWb.Rows[i].Cells[0].Value = null;
                this.gridWb.Rows[i].Cells[1].Value = null;
            }
            if (settingsStore.airFuelUnits_0 == galroVex.Data.AirFuelUnits.lambda)
            {
                this.gridWb.Columns[1].HeaderText = galroVex.Data.AirFuelUnits.lambda.ToString();
            }
            else
            {
                this.gridWb.Columns[1].HeaderText = galroVex.Data.AirFuelUnits.afr.ToString();
            }
            // A null table leaves the grid empty. gridWb must have at least Length/2 rows; the
            // longest preset, with 24 values, needs 12 rows.
            if (settingsStore.double_0 != null)
            {
                // The pair at offset 2*i fills row i: the first value goes in as is, and the
                // second is rounded to two decimals and, in AFR units, multiplied by 14.7. For
                // preset 3 {0, 0.68, 5, 1.36} in AFR units, row 0 shows 0 and 10 (0.68*14.7 =
                // 9.996) and row 1 shows 5 and 19.99 (1.36*14.7 = 19.992).
                for (int i = 0; i < (settingsStore.double_0.Length / 2); i++)
                {
                    offset = 2 * i;
                    this.gridWb.Rows[i].Cells[0].Value = Math.Round(settingsStore.double_0[offset], 2);
                    if (settingsStore.airFuelUnits_0 == galroVex.Data.AirFuelUnits.lambda)
                    {
                        this.gridWb.Rows[i].Cells[1].Value = Math.Round(settingsStore.double_0[offset + 1], 2);
                    }
                    else
                    {
                        this.gridWb.Rows[i].Cells[1].Value = Math.Round(settingsStore.double_0[offset + 1] * 14.7,2);
                    }
                }
            }
        }

        /// <summary>
        /// Returns a new flat array of x,y pairs for the preset at quickLambdaIndex: presets 3, 5
        /// and 6 have 2 pairs, 1 has 4, 4 has 9, and 2, 7, 8 and 9 have 12. In each table the first
        /// values rise, and the second values are in lambda units as RefreshWidebandGrid expects.
        /// </summary>
        private double[] GetQuickLambdaTable(int quickLambdaIndex)
        {
            switch (quickLambdaIndex)
            {
                case 1:
                    return new double[8] { 0, 1.3, 0.3, 1, 0.7, 1, 1, 0.71 };
                case 2:
                    return new double[24] { 0.5, 0.75, 0.75, 0.785, 1, 0.819, 1.25, 0.852, 1.5, 0.887, 1.75, 0.921, 2, 0.955, 2.25, 0.99, 2.5, 1.024, 2.75, 1.057, 3, 1.092, 3.38, 1.143 };
                case 3:
                    return new double[4] { 0, 0.68, 5, 1.36 };
                case 4:
                    return new double[18] { 0.85, 0.68, 1.2, 0.75, 1.6, 0.82, 1.95, 0.88, 2.3, 0.95, 2.5, 1, 2.65, 1.09, 2.8, 1.16, 3.1, 1.36 };
                case 5:
                    return new double[4] { 0, 0.509, 5, 1.523 };
                case 6:
                    return new double[4] { 0, 0.61, 5, 1.29 };
                case 7:
                    return new double[24] { 0.15, 0.65, 0.5, 0.69, 1, 0.73, 1.25, 0.77, 1.5, 0.81, 1.7, 0.84, 2, 0.89, 2.25, 0.93, 2.5, 1.01, 2.7, 1.09, 3, 1.27, 3.47, 1.51 };
                case 8:
                    return new double[24] { 0, 0.5034013605442177, 0.5, 0.6149659863945578, 1, 0.726530612244898, 1.25, 0.7823129251700681, 1.5, 0.8380952380952381, 1.75, 0.8938775510204082, 2, 0.9496598639455783, 2.5, 1.0612244897959184, 3, 1.1727891156462584, 3.5, 1.2843537414965986, 4, 1.3959183673469389, 4.5, 1.504761904761905 };
                case 9:
                    return new double[24] { 1.02, 0.69, 1.08, 0.73, 1.16, 0.79, 1.22, 0.83, 1.28, 0.87, 1.32, 0.9, 1.4, 0.95, 1.47, 1, 1.65, 1.12, 1.82, 1.26, 2.02, 1.37, 2.21, 1.5 };
                // Index 0 never reaches here from lstQuickLambda_SelectedIndexChanged; any index
                // outside 1 to 9 gets an empty array, so double_0 becomes empty, not null.
                default:
                    return new double[0];
            }
        }

        private double[] ReadWidebandGridValues()
        {
            int count = 0;
            double parsed;
            // The first pass counts rows whose first cell holds a number, so the array can be
            // sized exactly; rows with an empty or non-numeric first cell are skipped, even when
            // they sit between filled rows.
            for (int i = 0; i < this.gridWb.Rows.Count; i++)
            {
                if (((this.gridWb.Rows[i].Cells[0].Value != null) && double.TryParse(this.gridWb.Rows[i].Cells[0].Value.ToString(), out parsed)))
                {
                    count++;
                }
            }
            double[] dFactors = new double[count * 2];
            int offset = 0;
            for (int j = 0; j < this.gridWb.Rows.Count; j++)
            {
                if (((this.gridWb.Rows[j].Cells[0].Value != null) && double.TryParse(this.gridWb.Rows[j].Cells[0].Value.ToString(), out parsed)))
                {
                    // Values are read from FormattedValue, the text as shown. A numeric first cell
                    // with an empty or non-numeric second cell makes double.Parse throw; the
                    // Wideband catch in ApplyTabSettings reports it, and double_0 is left
                    // unchanged.
                    dFactors[offset] = double.Parse(this.gridWb.Rows[j].Cells[0].FormattedValue.ToString());
                    if (settingsStore.airFuelUnits_0 == galroVex.Data.AirFuelUnits.lambda)
                    {
                        dFactors[offset + 1] = double.Parse(this.gridWb.Rows[j].Cells[1].FormattedValue.ToString());
                    }
                    else
                    {
                        // In AFR units the typed AFR is divided by 14.7 back to lambda, the
                        // inverse of RefreshWidebandGrid: typing 14.7 stores 1, and typing 11.76
                        // stores 0.8.
                        dFactors[offset + 1] = (double.Parse(this.gridWb.Rows[j].Cells[1].FormattedValue.ToString())) / 14.7;
                    }
                    offset += 2;
                }
            }
            return dFactors;
        }

        private double[] ReadAnalogGridValues(DataGridView grid)
        {
            int count = 0;
            for (int i = 0; i < grid.Rows.Count; i++)
            {
                // A row counts only if both cells hold non-empty text. Row 0 is kept even when its
                // values are zero, but every later row is dropped when either value is zero. For
                // rows (0,0), (1,2), (0,5) and (3,4), rows 0, 1 and 3 count, giving {0, 0, 1, 2,
                // 3, 4}.
                if ((grid.Rows[i].Cells[0].Value != null) && (grid.Rows[i].Cells[1].Value != null) && (grid.Rows[i].Cells[0].Value.ToString() != "") && (grid.Rows[i].Cells[1].Value.ToString() != ""))
                {
                    if (i == 0)
                    {
                        count++;
                        continue;
                    }
                    // double.Parse throws on non-numeric text during this count, before any array
                    // is built, so the caller's catch sees the failure and the target field keeps
                    // its old value.
                    if ((double.Parse(grid.Rows[i].Cells[0].Value.ToString()) != 0.0) && (double.Parse(grid.Rows[i].Cells[1].Value.ToString()) != 0.0))
                    {
                        count++;
                    }
                }
            }
            double[] dFactors = new double[count * 2];
            int offset = 0;
            // The second pass repeats the same tests so that it writes exactly count pairs; if the
            // two passes ever differ, the index runs out of range or trailing zeros are left.
            for (int j = 0; j < grid.Rows.Count; j++)
            {
                if ((grid.Rows[j].Cells[0].Value != null) && (grid.Rows[j].Cells[1].Value != null) && (grid.Rows[j].Cells[0].Value.ToString() != "") && (grid.Rows[j].Cells[1].Value.ToString() != ""))
                {
                    if (j == 0)
                    {
                        dFactors[offset] = double.Parse(grid.Rows[j].Cells[0].FormattedValue.ToString());
                        dFactors[offset + 1] = double.Parse(grid.Rows[j].Cells[1].FormattedValue.ToString());
                        offset += 2;
                    }
                    else if ((double.Parse(grid.Rows[j].Cells[0].FormattedValue.ToString()) != 0.0) && (double.Parse(grid.Rows[j].Cells[1].FormattedValue.ToString()) != 0.0))
                    {
                        dFactors[offset] = double.Parse(grid.Rows[j].Cells[0].FormattedValue.ToString());
                        dFactors[offset + 1] = double.Parse(grid.Rows[j].Cells[1].FormattedValue.ToString());
                        offset += 2;
                    }
                }
            }
            return dFactors;
        }

        private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The order matters: apply first, then move helpPath. At this point helpPath still
            // names the tab being left, so it is that tab's inputs that get stored. If a tab
            // that stops its caller fails, that tab is selected again to be corrected.
            if (this.tabControl1.SelectedTab.Name == this.helpPath) return;
            if (!this.ApplyTabSettings())
            {
                // TabPages is indexed here by name, the key that helpPath holds. Setting
                // SelectedTab raises this event again, and the early return above stops it because
                // the names now match.
                this.tabControl1.SelectedTab = this.tabControl1.TabPages[this.helpPath];
                return;
            }
            this.helpPath = this.tabControl1.SelectedTab.Name;
            // LoadTabSettings runs only after helpPath names the new tab.
            this.LoadTabSettings();
        }
        #endregion

        private void gridWb_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            // Editing any wideband cell selects entry 0, which lstQuickLambda_SelectedIndexChanged
            // treats as keeping double_0 rather than loading a preset. The edited values reach
            // double_0 only when the Wideband tab is applied.
            this.lstQuickLambda.SelectedIndex = 0;
            // int_8 is written here as well, so the store holds 0 even when the list was already
            // at 0 and no change event follows.
            this.settingsStore.int_8 = this.lstQuickLambda.SelectedIndex;
        }

        private void chkUsePa_CheckedChanged(object sender, System.EventArgs e)
        {
            // Checking chkUsePa disables the sea level box, but its text is still parsed into
            // int_6 when the Units tab is applied, so it must still hold an integer.
            this.txtbSeaLevel.Enabled = !this.chkUsePa.Checked;
        }

        private void chkEmuDtCommPort_CheckedChanged(object sender, EventArgs e)
        {
            // In Demon mode the port and baud lists keep their current Enabled state; otherwise
            // they are enabled only while the datalogging port is not shared.
            if (this.settingsStore.emulatorMode_0 != galroVex.Data.EmulatorMode.Demon)
            {
                this.lstEmuPort.Enabled = !this.chkEmuDtCommPort.Checked;
                this.lstEmuBaud.Enabled = !this.chkEmuDtCommPort.Checked;
            }
        }

        private void txtbGas_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // sender is cast, so the handler works for any TextBox it is wired to; a sender that
            // is not a TextBox would throw InvalidCastException.
            TextBox textBox = (TextBox)sender;

            if (!conversionTools.IsNumber(textBox.Text.ToString()))
            {
                // Setting e.Cancel keeps focus in the box until conversionTools.IsNumber accepts
                // the text, and SetError shows the message next to it.
                this.inputErrors.SetError(textBox, "Invalid input, Interger required");
                e.Cancel = true;
                return;
            }
            else
            {
                // An empty string clears the error that inputErrors shows for the box.
                this.inputErrors.SetError(textBox, "");
                return;
            }


        }
}
