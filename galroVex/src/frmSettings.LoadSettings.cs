/*
 * Copies stored application settings into the settings form's controls, one tab at a time.
 * Initialize keeps the settings object, the conversion helper and the connection objects in fields
 * and prepares the sensor picker controls. LoadTabSettings has to come after it, because every
 * branch reads those fields. LoadTabSettings finds the selected tab by name and writes only that
 * tab's controls, turning stored lambda, raw TPS and raw temperature values into display units
 * through the conversion helper. It holds suppressEvents up for the whole load, refreshes enable
 * states shared across tabs at the end, and in two branches writes port and baud values back into
 * the settings store.
 */
using galroVex.Controls;
using galroVex.Data;
using System;
using System.IO.Ports;
using System.Windows.Forms;
internal partial class frmSettings : Form
{
    /// <summary>
    /// Must run before LoadTabSettings: the app config is stored as settingsStore, the data store
    /// as conversionTools and the connection settings as ecuConnection, and LoadTabSettings reads
    /// all of these without null checks.
    /// </summary>
    internal void Initialize(ref EcuDataStore dataStore, ref AppConfig appConfig, ref ConnectionSettings connectionSettings, ref EmulatorController emulatorController)
    {
        this.settingsStore = appConfig;
        this.conversionTools = dataStore;
        this.ecuConnection = connectionSettings;
        this.emulatorConnection = emulatorController;
        // Each overlay sensor control gets the data store through Initialize before FillSensorList is
        // called on it. The special sensor controls below only receive Initialize.
        this.ctrlOvrl1_Sensor.Initialize(ref this.conversionTools);
        this.ctrlOvrl1_Sensor.FillSensorList();
        this.ctrlOvrl2_Sensor.Initialize(ref this.conversionTools);
        this.ctrlOvrl2_Sensor.FillSensorList();
        this.ctrlOvrl3_Sensor.Initialize(ref this.conversionTools);
        this.ctrlOvrl3_Sensor.FillSensorList();
        this.ctrlSpecialSensor1.Initialize(ref this.conversionTools);
        this.ctrlSpecialSensor2.Initialize(ref this.conversionTools);
        this.ctrlSpecialSensor3.Initialize(ref this.conversionTools);
        this.ctrlSpecialSensor4.Initialize(ref this.conversionTools);
        this.ctrlSpecialSensor5.Initialize(ref this.conversionTools);
        this.ctrlSpecialSensor6.Initialize(ref this.conversionTools);
        this.ctrlSpecialSensor7.Initialize(ref this.conversionTools);
        this.ctrlSpecialSensor8.Initialize(ref this.conversionTools);
    }

    /// <summary>
    /// Fills only the controls on the currently selected tab, so it has to be called again whenever
    /// another tab is shown. Stored values are read from settingsStore and converted for display
    /// through conversionTools.
    /// </summary>
    internal void LoadTabSettings()
    {
        // Set before any control is written and cleared only on the last line, so control change
        // handlers run during the load see the flag for the whole fill.
        this.suppressEvents = true;
        // Tabs are told apart by comparing control names, not object references; each branch
        // writes only the controls of its own tab.
        if (this.tabControl1.SelectedTab.Name == this.tabGeneral.Name)
        {
            // The General tab copies flags and adjustment steps directly; the floats are formatted
            // with the current culture's default ToString.
            this.chkBinSaveDefault.Checked = this.settingsStore.bool_3;
            this.txtbAdjIgnTable.Text = this.settingsStore.float_0.ToString();
            this.txtbAdjFuelTablePrecent.Text = this.settingsStore.float_1.ToString();
            this.txtbAdjFuelTableSwitch.Text = this.settingsStore.float_3.ToString();
            this.txtbAdjFuelTableFv.Text = this.settingsStore.float_2.ToString();
            // Target AF is stored in one form and shown through LambdaToAfr only when the unit is
            // afr. In lambda mode the stored value is shown as it is.
            if (this.settingsStore.airFuelUnits_0 == AirFuelUnits.afr)
            {
                this.txtbAdjTargetAf.Text = this.conversionTools.LambdaToAfr(this.settingsStore.float_4).ToString();
            }
            else
            {
                this.txtbAdjTargetAf.Text = this.settingsStore.float_4.ToString();
            }
            // The label shows the enum name itself, so it reads "afr" or "lambda" to match the
            // value chosen above.
            this.lblTargetAfr.Text = this.settingsStore.airFuelUnits_0.ToString();
            this.txtbAdjVe.Text = this.settingsStore.float_5.ToString();
            this.chkEmulatorProgress.Checked = this.settingsStore.bool_5;
            this.chkViewToolbar.Checked = this.settingsStore.bool_4;
            this.chkPlayLogOnOpen.Checked = this.settingsStore.bool_7;
            this.chkRecordOnConnection.Checked = this.settingsStore.bool_8;
            this.chkLastRom.Checked = this.settingsStore.bool_9;
            this.chkDatalogFileNameDatetime.Checked = this.settingsStore.bool_13;
            this.chkLoadLogAfterRec.Checked = this.settingsStore.bool_26;
            this.chkParseLogFile.Checked = this.settingsStore.bool_29;
            this.chkUploadOnConnect.Checked = this.settingsStore.bool_33;
        }
        else
        {
            // The graph grid and live plots tabs share the final else branch, which fills graph
            // display options; every other tab is matched by the chain below.
            if (this.tabControl1.SelectedTab.Name != this.tabGraphGrid.Name && this.tabControl1.SelectedTab.Name != this.tabLivePlots.Name)
            {
                if (this.tabControl1.SelectedTab.Name == this.tabUnits.Name)
                {
                    // The sea level value is shown as a plain integer; the radio groups below are
                    // set from the stored unit enums.
                    this.txtbSeaLevel.Text = this.settingsStore.int_6.ToString();
                    // Only the matching vacuum radio is set to true and none are cleared first. A
                    // value with no case here, such as Bar, which only the boost group lists,
                    // leaves the group as it was.
                    switch (this.settingsStore.mapSensorUnits_0)
                    {
                        case MapSensorUnits.mBar:
                            this.rVacumnMbar.Checked = true;
                            break;
                        case MapSensorUnits.inHgG:
                            this.rVacumnInhgG.Checked = true;
                            break;
                        case MapSensorUnits.inHg:
                            this.rVacumnInHg.Checked = true;
                            break;
                        case MapSensorUnits.psi:
                            this.rVacumnPsi.Checked = true;
                            break;
                        case MapSensorUnits.kPa:
                            this.rVacumnKpa.Checked = true;
                            break;
                    }
                    // The boost group lists Bar where the vacuum group lists inHgG, so each group
                    // handles its own set of enum values.
                    switch (this.settingsStore.mapSensorUnits_1)
                    {
                        case MapSensorUnits.mBar:
                            this.rBoostMbar.Checked = true;
                            break;
                        case MapSensorUnits.Bar:
                            this.rBoostBar.Checked = true;
                            break;
                        case MapSensorUnits.inHg:
                            this.rBoostInhg.Checked = true;
                            break;
                        case MapSensorUnits.psi:
                            this.rBoostPsi.Checked = true;
                            break;
                        case MapSensorUnits.kPa:
                            this.rBoostKpa.Checked = true;
                            break;
                    }
                    // Speed, temperature and correction units each set one radio for the two known
                    // values and leave the group untouched for anything else.
                    if (this.settingsStore.vssUnits_0 == VssUnits.kmh)
                    {
                        this.rKph.Checked = true;
                    }
                    else if (this.settingsStore.vssUnits_0 == VssUnits.mph)
                    {
                        this.rMph.Checked = true;
                    }
                    if (this.settingsStore.temperatureUnits_0 == TemperatureUnits.F)
                    {
                        this.rFarhenheit.Checked = true;
                    }
                    else if (this.settingsStore.temperatureUnits_0 == TemperatureUnits.C)
                    {
                        this.rCelcuis.Checked = true;
                    }
                    if (this.settingsStore.correctionUnits_0 == CorrectionUnits.multi)
                    {
                        this.rMulti.Checked = true;
                    }
                    else if (this.settingsStore.correctionUnits_0 == CorrectionUnits.percentage)
                    {
                        this.rPercentage.Checked = true;
                    }
                    // The Units tab sets both the primary and the secondary air fuel radio, so the
                    // two groups start out agreeing; the Wideband tab sets only the secondary one.
                    switch (this.settingsStore.airFuelUnits_0)
                    {
                        case AirFuelUnits.afr:
                            this.RadioAfrPrimary.Checked = true;
                            this.RadioAfrSecondary.Checked = true;
                            break;
                        case AirFuelUnits.lambda:
                            this.rLambda.Checked = true;
                            this.rLambda2.Checked = true;
                            break;
                    }
                    // Pressure display option is copied as a plain flag.
                    this.chkUsePa.Checked = this.settingsStore.bool_23;
                }
                else if (this.tabControl1.SelectedTab.Name == this.tabDatalogDisplay.Name)
                {
                    // Display colours are shown as the button background colours rather than in
                    // text fields.
                    this.btnLedOn.BackColor = this.settingsStore.color_5;
                    this.btnLedOff.BackColor = this.settingsStore.color_6;
                    this.btnDispBack.BackColor = this.settingsStore.color_3;
                    this.btnDispText.BackColor = this.settingsStore.color_4;
                    this.chkDispWarning.Checked = this.settingsStore.bool_24;
                    this.txtbFontSizePrim.Text = this.settingsStore.float_7.ToString();
                    this.txtbFontSizeSec.Text = this.settingsStore.float_8.ToString();
                    // All three radios are cleared first, so an int_7 other than 0, 1 or 2 leaves
                    // none of them checked. Value 1 maps to rbAfBack and 2 to rbAfText, which is
                    // not the order in which they are cleared.
                    this.rbAfdont.Checked = false;
                    this.rbAfText.Checked = false;
                    this.rbAfBack.Checked = false;
                    if (this.settingsStore.int_7 == 0)
                    {
                        this.rbAfdont.Checked = true;
                    }
                    else if (this.settingsStore.int_7 == 1)
                    {
                        this.rbAfBack.Checked = true;
                    }
                    else if (this.settingsStore.int_7 == 2)
                    {
                        this.rbAfText.Checked = true;
                    }
                }
                else if (this.tabControl1.SelectedTab.Name == this.tabWideband.Name)
                {
                    // Only the secondary air fuel radio group belongs to this tab, so only it is
                    // set here.
                    switch (this.settingsStore.airFuelUnits_0)
                    {
                        case AirFuelUnits.afr:
                            this.RadioAfrSecondary.Checked = true;
                            break;
                        case AirFuelUnits.lambda:
                            this.rLambda2.Checked = true;
                            break;
                    }
                    if (this.settingsStore.airFuelUnits_0 == AirFuelUnits.afr)
                    {
                        // The wideband offset is converted with LambdaToAfr for afr display,
                        // formatted to two decimals, and the label is switched to match the unit.
                        this.txtbWbOffset.Text = this.conversionTools.LambdaToAfr(this.settingsStore.double_2).ToString("0.00");
                        this.lblWbOffset.Text = "Afr";
                    }
                    else
                    {
                        // In lambda mode the stored offset is shown unconverted, with the same two
                        // decimal format as the afr case.
                        this.txtbWbOffset.Text = this.settingsStore.double_2.ToString("0.00");
                        this.lblWbOffset.Text = "λ";
                    }
                    // The quick lambda index is set and its handler is called directly with null
                    // sender and arguments, so that handler must not dereference them. Because
                    // suppressEvents is still true here, the call goes through the flag being up.
                    this.lstQuickLambda.SelectedIndex = this.settingsStore.int_8;
                    this.lstQuickLambda_SelectedIndexChanged(null, null);
                    // Three of the input radios are cleared before the switch checks the one for
                    // the stored input.
                    this.rbWbEgr.Checked = false;
                    this.rbWbEld.Checked = false;
                    this.rbWbO2.Checked = false;
                    this.txtbGas.Text = this.settingsStore.double_3.ToString("0.00");
                    // The gas type index comes straight from int_9, so it must lie within the
                    // combo's item range.
                    this.cmbGasType.SelectedIndex = this.settingsStore.int_9;
                    // Any wbinput_0 value outside the four listed inputs throws and stops the load
                    // at this point, leaving later wideband controls unfilled.
                    switch (this.settingsStore.wbinput_0)
                    {
                        case WBinput.o2Input:
                            this.rbWbO2.Checked = true;
                            break;
                        case WBinput.eldInput:
                            this.rbWbEld.Checked = true;
                            break;
                        case WBinput.egrInput:
                            this.rbWbEgr.Checked = true;
                            break;
                        case WBinput.b6Input:
                            this.rbWbB6.Checked = true;
                            break;
                        default:
                            throw new Exception("Error wideband input out of range; config says: " + this.settingsStore.wbinput_0);
                    }
                    // The port list is rebuilt only when WidebandPortList exists. Otherwise the combo
                    // keeps whatever items it had before.
                    if (this.ecuConnection.WidebandPortList != null)
                    {
                        // The combo is refilled in the order of PortNames, so the saved int_10
                        // selects by position in that array, not by port name.
                        this.cmbWidebandSerialPort.Items.Clear();
                        for (int i = 0; i < this.ecuConnection.WidebandPortList.PortNames.Length; i++)
                        {
                            this.cmbWidebandSerialPort.Items.Add(this.ecuConnection.WidebandPortList.PortNames[i]);
                        }
                        // An int_10 that is not a valid position in the rebuilt list makes the
                        // assignment throw; the exception is caught and loading continues with the
                        // remaining controls.
                        try
                        {
                            this.cmbWidebandSerialPort.SelectedIndex = this.settingsStore.int_10;
                        }
                        catch (Exception)
                        {
                        }
                    }
                    this.chkWbDirectInput.Checked = this.settingsStore.bool_25;
                    // The serial wideband type enum is cast to a list position, so its numeric
                    // values must line up with the order of cmbWbDirectType's items.
                    this.cmbWbDirectType.SelectedIndex = (int)this.settingsStore.wideband_Serial_0;
                }
                else if (this.tabControl1.SelectedTab.Name == this.tabDatalogging.Name)
                {
                    // TrackBar.Value throws ArgumentOutOfRangeException when int_25 lies outside
                    // the track bar's Minimum and Maximum. The text box then shows the same
                    // number.
                    this.trkSamplingRate.Value = this.settingsStore.int_25;
                    this.txtbSampleRate.Text = this.settingsStore.int_25.ToString();
                    // The ISR selector is offered only in Demon emulator mode. In every other mode
                    // it is disabled and forced to index 0 below.
                    if (this.settingsStore.emulatorMode_0 == EmulatorMode.Demon)
                    {
                        this.lstISR.Enabled = true;
                        // The datalogging mode enum is cast to a list position, so the enum order
                        // must match lstISR's items.
                        this.lstISR.SelectedIndex = (int)this.settingsStore.dataloggingMode_0;
                        // At index 1 the datalog comm port, timeout and advanced groups are hidden
                        // and disabled. The datalog port and baud in the store are then
                        // overwritten with the emulator port and baud, string_2 and int_19.
                        if (this.lstISR.SelectedIndex == 1)
                        {
                            this.grpCommTimeout.Enabled = false;
                            this.grpCommTimeout.Visible = false;
                            this.grpDtCommAdv.Enabled = false;
                            this.grpDtCommAdv.Visible = false;
                            this.lstDtComm.Enabled = false;
                            this.chkDtAuto.Enabled = false;
                            this.settingsStore.int_11 = this.settingsStore.int_19;
                            this.settingsStore.string_1 = this.settingsStore.string_2;
                        }
                        else
                        {
                            this.grpCommTimeout.Enabled = true;
                            this.grpCommTimeout.Visible = true;
                            this.grpDtCommAdv.Enabled = true;
                            this.grpDtCommAdv.Visible = true;
                            this.lstDtComm.Enabled = true;
                            this.chkDtAuto.Enabled = true;
                            // FindString picks the first item that starts with the stored text and
                            // returns -1 when none does, which clears the selection. Where one
                            // entry is a prefix of another, the result depends on item order.
                            this.lstDtComm.SelectedIndex = this.lstDtComm.FindString(this.settingsStore.string_1);
                            // The baud is matched by its decimal text, so 115200 looks for an item
                            // starting with "115200".
                            this.lstDtBaud.SelectedIndex = this.lstDtBaud.FindString(this.settingsStore.int_11.ToString());
                        }
                    }
                    else
                    {
                        this.lstISR.Enabled = false;
                        this.grpCommTimeout.Enabled = true;
                        this.lstISR.SelectedIndex = 0;
                        this.lstDtComm.SelectedIndex = this.lstDtComm.FindString(this.settingsStore.string_1);
                        this.lstDtBaud.SelectedIndex = this.lstDtBaud.FindString(this.settingsStore.int_11.ToString());
                    }
                    // Retries and timeout are shown in both ISR branches and in non-Demon mode.
                    this.txtbDtRetries.Text = this.settingsStore.int_13.ToString();
                    this.txtbDtTimout.Text = this.settingsStore.int_12.ToString();
                    this.chkDtAuto.Checked = this.settingsStore.bool_27;
                    // Runs after the ISR branches, so the comm port list ends up enabled whenever
                    // bool_27 is false, even after the index 1 branch disabled it.
                    this.lstDtComm.Enabled = !this.settingsStore.bool_27;
                }
                else if (this.tabControl1.SelectedTab.Name == this.tabEmulator.Name)
                {
                    // The emulator mode enum is cast to a list position, so its order must match
                    // lstEmulator's items.
                    this.lstEmulator.SelectedIndex = (int)this.settingsStore.emulatorMode_0;
                    // The checkbox is disabled before its stored state is shown, so the user can
                    // see the setting but not change it here.
                    this.chkEmuDtCommPort.Enabled = false;
                    this.chkEmuDtCommPort.Checked = this.settingsStore.bool_31;
                    // With the shared port option off and a mode other than Demon, the emulator
                    // has its own port and baud, string_2 and int_19. Otherwise the datalog port
                    // and baud, string_1 and int_11, are shown.
                    if (!this.chkEmuDtCommPort.Checked && this.settingsStore.emulatorMode_0 != EmulatorMode.Demon)
                    {
                        // A stored 920000 is rewritten to 921600 in the settings store itself
                        // before the baud lookup, so the change remains in settingsStore after the
                        // form shows it.
                        if (this.settingsStore.int_19 == 920000)
                        {
                            this.settingsStore.int_19 = 921600;
                        }
                        this.lstEmuPort.SelectedIndex = this.lstEmuPort.FindString(this.settingsStore.string_2);
                        this.lstEmuBaud.SelectedIndex = this.lstEmuBaud.FindString(this.settingsStore.int_19.ToString());
                    }
                    else
                    {
                        this.lstEmuPort.SelectedIndex = this.lstEmuPort.FindString(this.settingsStore.string_1);
                        this.lstEmuBaud.SelectedIndex = this.lstEmuBaud.FindString(this.settingsStore.int_11.ToString());
                    }
                    // Emulator retries and timeout are kept apart from the datalog values int_13
                    // and int_12.
                    this.txtbEmuRetries.Text = this.settingsStore.int_21.ToString();
                    this.txtbEmuTimeOut.Text = this.settingsStore.int_20.ToString();
                    this.chkEmuAuto.Checked = this.settingsStore.bool_34;
                    this.chkEmuAlwaysRt.Checked = this.settingsStore.bool_35;
                }
                else if (this.tabControl1.SelectedTab.Name == this.tabOverlayAfr.Name)
                {
                    // TPS limits go through ToString and byte.Parse, so a stored value outside 0
                    // to 255 throws OverflowException. In range, the byte is converted with
                    // ByteToTpsPercent for display.
                    this.txtbTpsMin.Text = this.conversionTools.ByteToTpsPercent(byte.Parse(this.settingsStore.int_26.ToString())).ToString();
                    this.txtbTpsMax.Text = this.conversionTools.ByteToTpsPercent(byte.Parse(this.settingsStore.int_27.ToString())).ToString();
                    // AFR overlay min and max follow the same rule as target AF: converted with
                    // LambdaToAfr in afr mode and shown unchanged in lambda mode.
                    if (this.settingsStore.airFuelUnits_0 == AirFuelUnits.afr)
                    {
                        this.txtbAfrMin.Text = this.conversionTools.LambdaToAfr(this.settingsStore.double_7).ToString();
                        this.txtbAfrMax.Text = this.conversionTools.LambdaToAfr(this.settingsStore.double_8).ToString();
                    }
                    else
                    {
                        this.txtbAfrMin.Text = this.settingsStore.double_7.ToString();
                        this.txtbAfrMax.Text = this.settingsStore.double_8.ToString();
                    }
                    this.lblAfr.Text = this.settingsStore.airFuelUnits_0.ToString();
                    // MAP and RPM limits are shown as plain integers with no unit conversion.
                    this.txtbMapMin.Text = this.settingsStore.int_30.ToString();
                    this.txtbMapMax.Text = this.settingsStore.int_31.ToString();
                    this.txtbRpmMin.Text = this.settingsStore.int_28.ToString();
                    this.txtbRpmMax.Text = this.settingsStore.int_29.ToString();
                    // ECT and IAT limits are stored as raw bytes and converted with ByteToTemperature
                    // into the temperature unit shown in the labels below. They are shown as whole
                    // numbers.
                    this.txtbEctMin.Text = this.conversionTools.ByteToTemperature(byte.Parse(this.settingsStore.int_32.ToString())).ToString("0");
                    this.txtbEctMax.Text = this.conversionTools.ByteToTemperature(byte.Parse(this.settingsStore.int_33.ToString())).ToString("0");
                    this.txtbIatMin.Text = this.conversionTools.ByteToTemperature(byte.Parse(this.settingsStore.int_34.ToString())).ToString("0");
                    this.txtbIatMax.Text = this.conversionTools.ByteToTemperature(byte.Parse(this.settingsStore.int_35.ToString())).ToString("0");
                    this.lblEct.Text = this.settingsStore.temperatureUnits_0.ToString();
                    this.lblIat.Text = this.settingsStore.temperatureUnits_0.ToString();
                    // bool_46 needs at least six elements; indexes 0 to 5 map in order to the
                    // gear0 to gear5 checkboxes.
                    this.gear0.Checked = this.settingsStore.bool_46[0];
                    this.gear1.Checked = this.settingsStore.bool_46[1];
                    this.gear2.Checked = this.settingsStore.bool_46[2];
                    this.gear3.Checked = this.settingsStore.bool_46[3];
                    this.gear4.Checked = this.settingsStore.bool_46[4];
                    this.gear5.Checked = this.settingsStore.bool_46[5];
                    this.txtbHitDelay.Text = this.settingsStore.int_37.ToString();
                    this.txtbStackSize.Text = this.settingsStore.int_36.ToString();
                    this.txtbSTD.Text = this.settingsStore.double_9.ToString();
                    this.chkLastSampleDiffo2.Checked = this.settingsStore.bool_47;
                    this.chkCheckFuelCut.Checked = this.settingsStore.bool_48;
                    this.txtbAfrTHighMbar.Text = this.settingsStore.int_39.ToString();
                    this.txtbAfrTLowMbar.Text = this.settingsStore.int_38.ToString();
                    // The colon is added here, unlike the other air fuel unit labels in this
                    // method.
                    this.lblTargetAfrL.Text = this.settingsStore.airFuelUnits_0.ToString() + ":";
                    // The three extra target values go through LambdaToAfr only in afr mode, like
                    // the other air fuel limits.
                    if (this.settingsStore.airFuelUnits_0 == AirFuelUnits.afr)
                    {
                        this.txtbAfrTLowMbarExtra.Text = this.conversionTools.LambdaToAfr(this.settingsStore.double_10).ToString();
                        this.txtbAfrTHighExtra.Text = this.conversionTools.LambdaToAfr(this.settingsStore.double_11).ToString();
                        this.txtbAfrTHigh.Text = this.conversionTools.LambdaToAfr(this.settingsStore.double_12).ToString();
                    }
                    else
                    {
                        this.txtbAfrTLowMbarExtra.Text = this.settingsStore.double_10.ToString();
                        this.txtbAfrTHighExtra.Text = this.settingsStore.double_11.ToString();
                        this.txtbAfrTHigh.Text = this.settingsStore.double_12.ToString();
                    }
                    // Fuel adjustment limits and step are shown unconverted with the default
                    // double formatting.
                    this.txtbFuelAdjMin.Text = this.settingsStore.double_13.ToString();
                    this.txtbFuelAjdMax.Text = this.settingsStore.double_14.ToString();
                    this.txtbFuelAjdP.Text = this.settingsStore.double_15.ToString();
                    this.txtbSelectioAvgNeeded.Text = this.settingsStore.int_40.ToString();
                    this.chkTunerFilterAuto.Checked = this.settingsStore.bool_49;
                    this.txtbMinSampVariance.Text = this.settingsStore.int_41.ToString();
                    // bool_50 true selects the absolute filter radio and false selects the
                    // standard deviation radio, so one of the two is always checked.
                    if (this.settingsStore.bool_50)
                    {
                        this.rbAbs.Checked = true;
                    }
                    else
                    {
                        this.rbStd.Checked = true;
                    }
                    this.chkStackFilter.Checked = this.settingsStore.bool_51;
                    // Both filter mode radios are enabled only when the stack filter is on,
                    // matching chkStackFilter.
                    this.rbAbs.Enabled = this.settingsStore.bool_51;
                    this.rbStd.Enabled = this.settingsStore.bool_51;
                }
                else if (this.tabControl1.SelectedTab.Name == this.tabAnalog1.Name || this.tabControl1.SelectedTab.Name == this.tabAnalog2.Name || this.tabControl1.SelectedTab.Name == this.tabAnalog3.Name)
                {
                    // Every row of all three grids is emptied first, so rows beyond the stored
                    // pairs are left blank. The bound comes from gridAnalog1, so the other two
                    // grids are indexed with the same row numbers.
                    for (int row = 0; row < this.gridAnalog1.Rows.Count; row++)
                    {
                        this.gridAnalog1.Rows[row].Cells[0].Value = null;
                        this.gridAnalog1.Rows[row].Cells[1].Value = null;
                        this.gridAnalog2.Rows[row].Cells[0].Value = null;
                        this.gridAnalog2.Rows[row].Cells[1].Value = null;
                        this.gridAnalog3.Rows[row].Cells[0].Value = null;
                        this.gridAnalog3.Rows[row].Cells[1].Value = null;
                    }
                    int index;
                    // double_4 is a flat array of pairs: row r takes elements 2r and 2r+1. For
                    // example, a length of 6 fills rows 0 to 2, and row 1 gets elements 2 and 3.
                    // With an odd length the last element is skipped, and more pairs than grid
                    // rows throws.
                    for (int row = 0; row < this.settingsStore.double_4.Length / 2; row++)
                    {
                        index = 2 * row;
                        this.gridAnalog1.Rows[row].Cells[0].Value = this.settingsStore.double_4[index];
                        this.gridAnalog1.Rows[row].Cells[1].Value = this.settingsStore.double_4[index + 1];
                    }
                    this.chkAnalog1Enable.Checked = this.settingsStore.bool_36;
                    this.txtbAnalog1Val.Text = this.settingsStore.string_4;
                    this.txtbAnalog1Dec.Text = this.settingsStore.int_22.ToString();
                    this.chkAnalog1Temp.Checked = this.settingsStore.bool_37;
                    // The second grid is filled from double_5 with the same pair layout.
                    for (int row = 0; row < this.settingsStore.double_5.Length / 2; row++)
                    {
                        index = 2 * row;
                        this.gridAnalog2.Rows[row].Cells[0].Value = this.settingsStore.double_5[index];
                        this.gridAnalog2.Rows[row].Cells[1].Value = this.settingsStore.double_5[index + 1];
                    }
                    this.chkAnalog2Enable.Checked = this.settingsStore.bool_38;
                    this.txtbAnalog2Val.Text = this.settingsStore.string_5;
                    this.txtbAnalog2Dec.Text = this.settingsStore.int_23.ToString();
                    this.chkAnalog2Temp.Checked = this.settingsStore.bool_39;
                    // The third grid is filled from double_6 with the same pair layout.
                    for (int row = 0; row < this.settingsStore.double_6.Length / 2; row++)
                    {
                        index = 2 * row;
                        this.gridAnalog3.Rows[row].Cells[0].Value = this.settingsStore.double_6[index];
                        this.gridAnalog3.Rows[row].Cells[1].Value = this.settingsStore.double_6[index + 1];
                    }
                    this.chkAnalog3Enable.Checked = this.settingsStore.bool_40;
                    this.txtbAnalog3Val.Text = this.settingsStore.string_6;
                    this.txtbAnalog3Dec.Text = this.settingsStore.int_24.ToString();
                    this.chkAnalog3Temp.Checked = this.settingsStore.bool_41;
                }
                else if (this.tabControl1.SelectedTab.Name == this.tabOverlay.Name)
                {
                    // Each of the three overlays gets its enable flag, sample track bar value,
                    // colour flag and chosen sensor. The sensor pickers were filled with their
                    // sensor list in Initialize, before SetSensor is called here.
                    this.chkOvrl1_Enable.Checked = this.settingsStore.bool_53;
                    // Each overlay sample value must lie within its track bar's range, or setting
                    // Value throws.
                    this.trkOvrl1_Sample.Value = this.settingsStore.int_52;
                    this.chkOvrl1_UseColor.Checked = this.settingsStore.bool_54;
                    this.ctrlOvrl1_Sensor.SetSensor(this.settingsStore.sensors_0);
                    this.chkOvrl2_Enable.Checked = this.settingsStore.bool_55;
                    this.trkOvrl2_Sample.Value = this.settingsStore.int_53;
                    this.chkOvrl2_UseColor.Checked = this.settingsStore.bool_56;
                    this.ctrlOvrl2_Sensor.SetSensor(this.settingsStore.sensors_1);
                    this.chkOvrl3_Enable.Checked = this.settingsStore.bool_57;
                    this.trkOvrl3_Sample.Value = this.settingsStore.int_54;
                    this.chkOvrl3_UseColor.Checked = this.settingsStore.bool_58;
                    this.ctrlOvrl3_Sensor.SetSensor(this.settingsStore.sensors_2);
                    // The overlay TPS, AFR and temperature limits use the same conversions and
                    // byte range as the AFR overlay tab, from their own fields int_42 to int_51
                    // and double_16 and double_17.
                    this.txtbOvrlTpsMin.Text = this.conversionTools.ByteToTpsPercent(byte.Parse(this.settingsStore.int_42.ToString())).ToString();
                    this.txtbOvrlTpsMax.Text = this.conversionTools.ByteToTpsPercent(byte.Parse(this.settingsStore.int_43.ToString())).ToString();
                    if (this.settingsStore.airFuelUnits_0 == AirFuelUnits.afr)
                    {
                        this.txtbOvrlAfrMin.Text = this.conversionTools.LambdaToAfr(this.settingsStore.double_16).ToString();
                        this.txtbOvrlAfrMax.Text = this.conversionTools.LambdaToAfr(this.settingsStore.double_17).ToString();
                    }
                    else
                    {
                        this.txtbOvrlAfrMin.Text = this.settingsStore.double_16.ToString();
                        this.txtbOvrlAfrMax.Text = this.settingsStore.double_17.ToString();
                    }
                    this.lblOvrlAfr.Text = this.settingsStore.airFuelUnits_0.ToString();
                    // Load and RPM overlay limits are shown as plain integers with no unit
                    // conversion.
                    this.txtbOvrlLoadMin.Text = this.settingsStore.int_46.ToString();
                    this.txtbOvrlLoadMax.Text = this.settingsStore.int_47.ToString();
                    this.txtbOvrlRpmMin.Text = this.settingsStore.int_44.ToString();
                    this.txtbOvrlRpmMax.Text = this.settingsStore.int_45.ToString();
                    this.txtbOvrlEctMin.Text = this.conversionTools.ByteToTemperature(byte.Parse(this.settingsStore.int_48.ToString())).ToString("0");
                    this.txtbOvrlEctMax.Text = this.conversionTools.ByteToTemperature(byte.Parse(this.settingsStore.int_49.ToString())).ToString("0");
                    this.txtbOvrlIatMin.Text = this.conversionTools.ByteToTemperature(byte.Parse(this.settingsStore.int_50.ToString())).ToString("0");
                    this.txtbOvrlIatMax.Text = this.conversionTools.ByteToTemperature(byte.Parse(this.settingsStore.int_51.ToString())).ToString("0");
                    this.lblOvrlEct.Text = this.settingsStore.temperatureUnits_0.ToString();
                    this.lblOvrlIat.Text = this.settingsStore.temperatureUnits_0.ToString();
                    // The option checkboxes are not mapped in numeric order: element 0 goes to
                    // Option0, and elements 1 to 5 go to Option5 down to Option1.
                    this.chkOvrl1Option0.Checked = this.settingsStore.bool_52[0];
                    this.chkOvrl1Option5.Checked = this.settingsStore.bool_52[1];
                    this.chkOvrl1Option4.Checked = this.settingsStore.bool_52[2];
                    this.chkOvrl1Option3.Checked = this.settingsStore.bool_52[3];
                    this.chkOvrl1Option2.Checked = this.settingsStore.bool_52[4];
                    this.chkOvrl1Option1.Checked = this.settingsStore.bool_52[5];
                }
                else if (this.tabControl1.SelectedTab.Name == this.tabSpecialSensor.Name)
                {
                    // Each special sensor picker is given a stored index. The flag between sensors
                    // 5 and 6 controls whether picker 5 is enabled, which is applied at the end of
                    // this method.
                    this.ctrlSpecialSensor1.SetSensorIndex(this.settingsStore.int_55);
                    this.ctrlSpecialSensor2.SetSensorIndex(this.settingsStore.int_56);
                    this.ctrlSpecialSensor3.SetSensorIndex(this.settingsStore.int_57);
                    this.ctrlSpecialSensor4.SetSensorIndex(this.settingsStore.int_58);
                    this.ctrlSpecialSensor5.SetSensorIndex(this.settingsStore.int_59);
                    this.chkSpecialSensor.Checked = this.settingsStore.bool_59;
                    this.ctrlSpecialSensor6.SetSensorIndex(this.settingsStore.int_60);
                    this.ctrlSpecialSensor7.SetSensorIndex(this.settingsStore.int_61);
                    this.ctrlSpecialSensor8.SetSensorIndex(this.settingsStore.int_62);
                }
            }
            else
            {
                this.chkGraphHorizontal.Checked = this.settingsStore.bool_15;
                this.chkGrapMapLables.Checked = this.settingsStore.bool_17;
                this.chkGrapMapLablesMbar.Checked = this.settingsStore.bool_18;
                this.chkGraphColorFromTable.Checked = this.settingsStore.bool_16;
                this.chkFollowSelect.Checked = this.settingsStore.bool_10;
                this.chkFollowTrace.Checked = this.settingsStore.bool_11;
                this.chkSmoothRows.Checked = this.settingsStore.bool_12;
                // float_6 is shown scaled by 10 and put on the track bar scaled by 1000. For
                // example, 0.25 shows as 2.50 and sets the track bar to 250. The value goes
                // through text and float.Parse before truncation to int.
                this.txtbSmooth.Text = (this.settingsStore.float_6 * 10f).ToString("0.00");
                this.trkSmooth.Value = (int)float.Parse((this.settingsStore.float_6 * 1000f).ToString());
                this.chkSelectOnHover.Checked = this.settingsStore.bool_19;
                this.txtbTimePlotLength.Text = this.settingsStore.int_5.ToString();
                this.txtbRpmPlotMinTps.Text = this.settingsStore.int_4.ToString();
                this.txtbRpmBlock.Text = this.settingsStore.int_3.ToString();
                this.btnTrailColor.BackColor = this.settingsStore.color_1;
                this.btnTraceColor.BackColor = this.settingsStore.color_0;
                this.btnSelectedColor.BackColor = this.settingsStore.color_2;
                // Any selection mode other than fill checks the square radio, so one of the two is
                // always set.
                if (this.settingsStore.mapGraphSelect_0 == MapGraphSelect.fill)
                {
                    this.rbSelNodeFill.Checked = true;
                }
                else
                {
                    this.rbSelNodeSquare.Checked = true;
                }
                // The interpolation trace flag is copied directly.
                this.chkShowInterpolationTrace.Checked = this.settingsStore.bool_21;
            }
        }
        // These run for every tab, with suppressEvents still true, so the dependent
        // enable states are refreshed however the tab was filled.
        this.chkOvrl1_Enable_CheckedChanged(null, null);
        // Picker 5 is disabled whenever the special sensor checkbox is checked, whichever tab was
        // loaded, because the checkbox keeps its last state across loads.
        this.ctrlSpecialSensor5.Enabled = !this.chkSpecialSensor.Checked;
        this.suppressEvents = false;
    }
}
