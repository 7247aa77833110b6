/*
 * Menu and toolbar event handlers for the main MDI window. Each handler either forwards the click
 * to a shared controller held in a field (TuneManager, AppSettings, ViewController,
 * EmulatorController, LoggerService and others) or opens a child form. Most non-modal tools are
 * kept in a field that acts as a single-instance guard: if the field is set, that window is
 * focused; if not, a new one is created, made an MDI child, initialized with the shared objects
 * passed by ref, and shown. Modal tools are created, initialized, shown with ShowDialog, disposed,
 * and their field set back to null. DropDownOpening handlers copy settings or tune bytes into
 * check marks before a menu appears, and the click handlers write them back. Writes to tune flags
 * are wrapped in BeginUndoStep/EndUndoStep so they appear in the undo dropdown.
 */
using System;
using System.ComponentModel;
using System.IO.Ports;
using System.Collections.Generic;
using System.Windows.Forms;
using galroVex.Data;
using System.Drawing.Imaging;

    internal partial class FrmMain : Form
    {

        /// <summary>
        /// A non-null DataGridForm means the grid window already exists, so it is only focused,
        /// with no second instance created. This handler never clears the field. A full garbage
        /// collection is forced on the refocus path only.
        /// </summary>
        private void sensorToolStripButton_Click(object sender, EventArgs e)
        {
            if (this.DataGridForm != null)
            {
                this.DataGridForm.Focus();
                GC.Collect();
            }
            else
            {
                // MdiParent is set before Initialize and Show, so the child opens inside the main
                // window.
                this.DataGridForm = new frmDataGrid();
                this.DataGridForm.MdiParent = this;
                // Passing the fields by ref lets Initialize assign to the main form's own fields
                // during the call, not merely use the objects they refer to.
                this.DataGridForm.Initialize(ref this.TuneManager, ref this.AppSettings, ref this.ViewController, this);
                this.DataGridForm.Show();
            }
        }

        /// <summary>
        /// Any leftover instance is disposed first, so the dialog always starts fresh. ShowDialog
        /// blocks until the user closes it, and the form is then disposed and the field cleared. As
        /// a result the field is non-null only while the dialog is open. The method is public, so
        /// other code can open the same dialog.
        /// </summary>
        public void sensorsSetupToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (this.SensorSetupForm != null)
            {
                this.SensorSetupForm.Dispose();
                this.SensorSetupForm = null;
            }
            this.SensorSetupForm = new frmSensorSetup();
            this.SensorSetupForm.Initialize(ref this.TuneManager, ref this.AppSettings);
            this.SensorSetupForm.ShowDialog();
            this.SensorSetupForm.Dispose();
            this.SensorSetupForm = null;
        }

        /// <summary>
        /// Does nothing when the data grid window is not open. Otherwise the grid's rows are
        /// rebuilt from its current sources.
        /// </summary>
        private void RefreshDataGrid()
        {
            if (this.DataGridForm != null)
            {
                this.DataGridForm.RebuildRows();
            }
        }

        /// <summary>
        /// Same single-instance pattern as the data grid. Here, though, Initialize runs before
        /// MdiParent is assigned rather than after.
        /// </summary>
        public void errorToolStripButton_Click(object sender, EventArgs e)
        {
            if (this.ErrorCodesForm != null)
            {
                this.ErrorCodesForm.Focus();
            }
            else
            {
                this.ErrorCodesForm = new frmErrorCodes();
                this.ErrorCodesForm.Initialize(ref this.TuneManager, ref this.ViewController, this);
                this.ErrorCodesForm.MdiParent = this;
                this.ErrorCodesForm.Show();
            }
        }

        /// <summary>
        /// Modal settings dialog. It receives the tune, settings, view and emulator controllers by
        /// ref. After it closes, it is disposed, the field is cleared, and a full collection is
        /// forced.
        /// </summary>
        private void toolStripButton1_Click(object sender, EventArgs e)
        {
            if (this.SettingsForm != null)
            {
                this.SettingsForm.Dispose();
                this.SettingsForm = null;
            }
            this.SettingsForm = new frmSettings();
            this.SettingsForm.Initialize(ref this.TuneManager, ref this.AppSettings, ref this.ViewController, ref this.EmulatorController);
            this.SettingsForm.ShowDialog();
            this.SettingsForm.Dispose();
            this.SettingsForm = null;
            GC.Collect();
        }

        /// <summary>
        /// The data-log toolbar handlers from here on pass straight through to ViewController and
        /// keep no connection, recording or playback state in this form.
        /// </summary>
        private void toolDtConnect_Click(object sender, EventArgs e)
        {
            this.ViewController.ToggleConnection();
        }

        private void toolDtRec_Click(object sender, EventArgs e)
        {
            this.ViewController.ToggleRecording();
        }

        private void toolDtSave_Click(object sender, EventArgs e)
        {
            this.ViewController.ShowSaveLogDialog();
        }

        private void emuConnectToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The true argument is passed through unchanged; its meaning lies inside
            // EmulatorController.
            this.EmulatorController.ConnectEmulator(true);
        }

        private void emuGetRomToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.EmulatorController.Get_rom();
        }

        /// <summary>
        /// Same single-instance MDI pattern. This window is initialized with SharedState rather
        /// than with the tune or view controllers.
        /// </summary>
        private void commErrorToolStripButton_Click(object sender, EventArgs e)
        {
            if (this.CommErrorsForm != null)
            {
                this.CommErrorsForm.Focus();
            }
            else
            {
                this.CommErrorsForm = new frmCommErrors();
                this.CommErrorsForm.MdiParent = this;
                this.CommErrorsForm.Initialize(ref this.SharedState, this);
                this.CommErrorsForm.Show();
            }
        }

        /// <summary>
        /// This button toggles the window: when the field is set, the existing form is closed
        /// rather than focused. Because the field is not reset here, a later click can create a new
        /// form only once the field is null again.
        /// </summary>
        private void parametersToolStripButton_Click(object sender, EventArgs e)
        {
            if (this.ParametersForm != null)
            {
                this.ParametersForm.Close();
            }
            else
            {
                this.ParametersForm = new frmParameters();
                this.ParametersForm.MdiParent = this;
                this.ParametersForm.Initialize(ref this.TuneManager, this);
                this.ParametersForm.Show();
            }
        }

        private void FrmMain_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
        }

        /// <summary>
        /// Shared by the recent-file entries. The clicked item's caption is passed as the path, so
        /// each entry's Text must be the full file path. A sender that is not a ToolStripMenuItem
        /// makes the cast throw.
        /// </summary>
        private void OpenRecentRomMenuItemClick(object sender, EventArgs e)
        {
            this.TuneManager.OpenFile(((ToolStripMenuItem)sender).Text);
        }

        /// <summary>
        /// Only slot 0 of AppSettings.string_0 is consulted. An empty string there means nothing is
        /// opened.
        /// </summary>
        private void openLastToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (this.AppSettings.string_0[0] != string.Empty)
            {
                this.TuneManager.OpenFile(this.AppSettings.string_0[0]);
            }
        }

        /// <summary>
        /// Acts as a radio group across the four table-set items, using sender to know which one
        /// was clicked. Clicking the already-checked item does nothing, so exactly one item stays
        /// checked. Otherwise all four are cleared and the sender is checked. The sender's Tag is
        /// then parsed as a byte table-set number; for example, a Tag of "2" calls SetTableSet(2).
        /// A non-numeric Tag, or one above 255, throws. Settings are saved before TuneManager is
        /// notified.
        /// </summary>
        private void show3barToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem item = (ToolStripMenuItem)sender;
            if (!item.Checked)
            {
                this.showNATablesToolStripMenuItem.Checked = false;
                this.show17barTablesToolStripMenuItem.Checked = false;
                this.show25BarTablesToolStripMenuItem.Checked = false;
                this.show3barToolStripMenuItem.Checked = false;
                item.Checked = true;
                this.AppSettings.SetTableSet(byte.Parse(item.Tag.ToString()));
                this.AppSettings.Save();
                this.TuneManager.NotifyTableSetChanged();
            }
        }

        /// <summary>
        /// The list is rebuilt every time the dropdown opens, and cleared first so entries do not
        /// pile up. Each item stores the entry's Index in Tag. The click handler later unboxes that
        /// Tag as int, so Index must be an int.
        /// </summary>
        private void undoToolStripDorpDown_DropDownOpening(object sender, EventArgs e)
        {
            List<HistoryEntry> history = this.LoggerService.GetUndoHistory();
            this.undoToolStripDorpDown.DropDownItems.Clear();
            for (int i = 0; i < history.Count; i++)
            {
                ToolStripMenuItem item = new ToolStripMenuItem();
                item.Text = history[i].Label;
                item.Tag = history[i].Index;
                this.undoToolStripDorpDown.DropDownItems.Add(item);
            }
        }

        /// <summary>
        /// Undoes one step, then queries CanUndo again for both the toolbar dropdown and the menu
        /// item, so they become disabled once the history is empty. The redo controls are not
        /// updated here.
        /// </summary>
        private void undoToolStripDorpDown_ButtonClick(object sender, EventArgs e)
        {
            this.LoggerService.Undo();
            this.undoToolStripDorpDown.Enabled = this.LoggerService.CanUndo();
            this.undoToolStripMenuItem.Enabled = this.LoggerService.CanUndo();
        }

        /// <summary>
        /// Performs one redo step only; no control's enabled state is changed.
        /// </summary>
        private void redoToolStripDorpDown_ButtonClick(object sender, EventArgs e)
        {
            this.LoggerService.Redo();
        }

        /// <summary>
        /// A click on a dropdown entry undoes (redoes) every step down to and including that entry,
        /// whose Tag is its history number.
        /// </summary>
        private void undoToolStripDorpDown_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // Calls the single-step undo handler repeatedly until the history length equals the
            // clicked Tag. For example, with 5 entries and a Tag of 2, it runs three undos and
            // stops at a count of 2. Each Undo must shrink the history by one for the loop to end.
            while (this.LoggerService.GetUndoHistory().Count > (int)e.ClickedItem.Tag)
            {
                this.undoToolStripDorpDown_ButtonClick(sender, e);
            }
        }

        private void redoToolStripDorpDown_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // Mirrors the undo loop over the redo history. For example, with 3 redo entries and a
            // Tag of 0, it runs three redos.
            while (this.LoggerService.GetRedoHistory().Count > (int)e.ClickedItem.Tag)
            {
                this.redoToolStripDorpDown_ButtonClick(sender, e);
            }
        }

        private void redoToolStripDorpDown_DropDownOpening(object sender, EventArgs e)
        {
            // Rebuilt the same way as the undo list: cleared first, then one item per entry, with
            // Label as Text and Index in Tag.
            List<HistoryEntry> history = this.LoggerService.GetRedoHistory();
            this.redoToolStripDorpDown.DropDownItems.Clear();
            for (int i = 0; i < history.Count; i++)
            {
                ToolStripMenuItem item = new ToolStripMenuItem();
                item.Text = history[i].Label;
                item.Tag = history[i].Index;
                this.redoToolStripDorpDown.DropDownItems.Add(item);
            }
        }

        private void emuRealTimeUpdateToolStripMenuItem_CheckedChanged(object sender, EventArgs e)
        {
            // Fires on any change to Checked, including the assignment in
            // emulatorToolStripMenuItem_DropDownOpening. In that case it only writes back the
            // value just read.
            this.AppSettings.bool_32 = this.emuRealTimeUpdateToolStripMenuItem.Checked;
        }

        private void emuPutRomToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.EmulatorController.UploadData();
        }

        private void copyToolStripButton_Click(object sender, EventArgs e)
        {
            // The grid chart window takes priority whenever it or any of its child controls has
            // focus (ContainsFocus). Only otherwise is the active MDI child's text box used.
            if ((this.GridChartForm != null) && this.GridChartForm.ContainsFocus)
            {
                this.GridChartForm.CopySelection();
            }
            else
            {
                Form activeMdiChild = base.ActiveMdiChild;
                if (activeMdiChild != null)
                {
                    try
                    {
                        // A control of another type throws InvalidCastException, which the
                        // empty catch absorbs.
                        SplitContainer splitContainer = (SplitContainer)activeMdiChild.ActiveControl;
                        // The chain assumes active control, then SplitContainer, then UserControl,
                        // then TextBox. A null ActiveControl at an upper level casts fine but
                        // causes a NullReferenceException on the next step, which the catch also
                        // absorbs. The null test below covers only the last level.
                        UserControl userControl = (UserControl)splitContainer.ActiveControl;
                        TextBox textBox = (TextBox)userControl.ActiveControl;
                        if (textBox != null)
                        {
                            Clipboard.SetDataObject(textBox.SelectedText);
                        }
                    }
                    catch
                    {
                    }
                }
            }
        }

        private void pasteToolStripButton_Click(object sender, EventArgs e)
        {
            // Same routing as copy: the grid chart window pastes when it holds focus. Otherwise
            // the clipboard text replaces the selection of the TextBox found through the same
            // control chain, with any failure in that chain swallowed.
            if ((this.GridChartForm != null) && this.GridChartForm.ContainsFocus)
            {
                this.GridChartForm.PasteClipboard();
            }
            else
            {
                Form activeMdiChild = base.ActiveMdiChild;
                if (activeMdiChild != null)
                {
                    try
                    {
                        SplitContainer splitContainer = (SplitContainer)activeMdiChild.ActiveControl;
                        UserControl userControl = (UserControl)splitContainer.ActiveControl;
                        TextBox textBox = (TextBox)userControl.ActiveControl;
                        if (textBox != null)
                        {
                            textBox.SelectedText = Clipboard.GetText();
                        }
                    }
                    catch
                    {
                    }
                }
            }
        }

        private void saveToolStripButton_Click(object sender, EventArgs e)
        {
            // Unlike the save-as, close, export and import actions, Save is called without an
            // IsRomLoaded check.
            this.TuneManager.Save();
        }

        /// <summary>
        /// These file actions run only when IsRomLoaded returns true. The flag passed to SaveAs
        /// selects the menu's binary save (true) against the normal save-as (false).
        /// </summary>
        private void saveAsToolStripButton_Click(object sender, EventArgs e)
        {
            if (this.TuneManager.IsRomLoaded())
            {
                this.TuneManager.SaveAs(false);
            }
        }

        private void saveAsBinToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (this.TuneManager.IsRomLoaded())
            {
                this.TuneManager.SaveAs(true);
            }
        }

        private void closeRomToolStripButton_Click(object sender, EventArgs e)
        {
            // Closing runs only when IsRomLoaded returns true, so the call is skipped when nothing
            // is loaded.
            if (this.TuneManager.IsRomLoaded())
            {
                this.TuneManager.CloseRom();
            }
        }

        private void toolDtOpen_Click(object sender, EventArgs e)
        {
            this.ViewController.ShowOpenLogDialog();
        }

        private void toolDtPlay_Click(object sender, EventArgs e)
        {
            this.ViewController.PlayForward();
        }

        private void toolDtStop_Click(object sender, EventArgs e)
        {
            this.ViewController.StopPlayback();
        }

        private void toolDtPause_Click(object sender, EventArgs e)
        {
            this.ViewController.PausePlayback();
        }

        private void toolDtClose_Click(object sender, EventArgs e)
        {
            this.ViewController.CloseLog();
        }

        private void followVtecToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Writes bool_42 from this item's check state. smartTrackTool_CheckedChanged writes
            // the same field.
            this.AppSettings.bool_42 = this.followVtecToolStripMenuItem.Checked;
        }

        private void toolStripButton_0_Click(object sender, EventArgs e)
        {
            this.ViewController.StepForward();
        }

        private void toolDtPlayBack_Click(object sender, EventArgs e)
        {
            this.ViewController.PlayReverse();
        }

        private void optionsToolStripMenuItem_DropDownOpening(object sender, EventArgs e)
        {
            // Loads the check marks from four settings: bool_42 for follow-VTEC, bool_44 for
            // secondary, bool_45 for smart track and bool_43 for trial. When this changes
            // smartTrackTool.Checked, its CheckedChanged handler runs and writes both bool_45 and
            // bool_42, after the follow-VTEC check was already set from bool_42.
            this.followVtecToolStripMenuItem.Checked = this.AppSettings.bool_42;
            this.followSecondaryMenuItem.Checked = this.AppSettings.bool_44;
            this.smartTrackTool.Checked = this.AppSettings.bool_45;
            this.TrialEnableToolStripMenuItem.Checked = this.AppSettings.bool_43;
        }

        private void emulatorToolStripMenuItem_DropDownOpening(object sender, EventArgs e)
        {
            // Changing Checked raises emuRealTimeUpdateToolStripMenuItem_CheckedChanged, which
            // stores the same bool_32 value back.
            this.emuRealTimeUpdateToolStripMenuItem.Checked = this.AppSettings.bool_32;
        }

        private void calExportToolStripButton_Click(object sender, EventArgs e)
        {
            // Export and import both run only when IsRomLoaded returns true.
            if (this.TuneManager.IsRomLoaded())
            {
                this.TuneManager.ExportCalibration();
            }
        }

        private void calImportToolStripButton_Click(object sender, EventArgs e)
        {
            if (this.TuneManager.IsRomLoaded())
            {
                this.TuneManager.read_cal();
            }
        }

        private void emuUploadCalToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.EmulatorController.UploadCalibration();
        }

        private void emuVerifyRomToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.EmulatorController.DownloadAndVerify();
        }

        private void datalogToolStripMenuItem_DropDownOpening(object sender, EventArgs e)
        {
            // The save item is enabled only when ViewController.CanSaveLog() is true. The table
            // item is checked exactly when the logging table is tableMinimal, which matches
            // dlTableToolStripMenuItem_Click.
            this.dlSaveToolStripMenuItem.Enabled = this.ViewController.CanSaveLog();
            this.dlTableToolStripMenuItem.Checked = this.AppSettings.GetLoggingTable() == DataloggingTable.tableMinimal;
        }

        private void smartTrackTool_CheckedChanged(object sender, EventArgs e)
        {
            // Smart track drives two settings at once: turning it on sets both bool_45 and bool_42
            // to true, and turning it off clears both.
            this.AppSettings.bool_45 = this.smartTrackTool.Checked;
            this.AppSettings.bool_42 = this.smartTrackTool.Checked;
        }

        private void graphsToolStripButton_Click(object sender, EventArgs e)
        {
            // Single-instance MDI pattern, with Initialize run before MdiParent is set.
            if (this.DatalogGraphsForm != null)
            {
                this.DatalogGraphsForm.Focus();
            }
            else
            {
                this.DatalogGraphsForm = new galroVex.frmDatalogGraphs();
                this.DatalogGraphsForm.Initialize(ref this.TuneManager, ref this.AppSettings, ref this.ViewController, this);
                this.DatalogGraphsForm.MdiParent = this;
                this.DatalogGraphsForm.Show();
            }
        }

        public void graphsSetupToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Modal pattern: any leftover instance is disposed, a fresh dialog is shown, and it is
            // then disposed and the field cleared.
            if (this.ChartTemplatesForm != null)
            {
                this.ChartTemplatesForm.Dispose();
                this.ChartTemplatesForm = null;
            }
            this.ChartTemplatesForm = new frmChartTemplates();
            this.ChartTemplatesForm.Initialize(ref this.TuneManager, ref this.AppSettings);
            this.ChartTemplatesForm.ShowDialog();
            this.ChartTemplatesForm.Dispose();
            this.ChartTemplatesForm = null;
        }

        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The about box receives this form in its constructor and is disposed after it closes.
            frmAboutBox box = new frmAboutBox(this);
            box.ShowDialog();
            box.Dispose();
            box = null;
        }

        private void registerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            frmRegister register = new frmRegister(this.LicenseManager, true);
            register.ShowDialog();
            register.Dispose();
            register = null;
        }

        private void followSecondaryMenuItem_Click(object sender, EventArgs e)
        {
            // Uses Click rather than CheckedChanged, so bool_44 is written only on user clicks,
            // not when the dropdown sets Checked.
            this.AppSettings.bool_44 = this.followSecondaryMenuItem.Checked;
        }

        private void tPSCalibrationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Although guarded like the MDI children, this form is shown modally and disposed on
            // return, so the field is null again once the handler exits.
            if (this.TpsCalcForm != null)
            {
                this.TpsCalcForm.Focus();
            }
            else
            {
                this.TpsCalcForm = new frmTpsCalc();
                this.TpsCalcForm.Initialize(ref this.TuneManager, ref this.ViewController);
                this.TpsCalcForm.ShowDialog();
                this.TpsCalcForm.Dispose();
                this.TpsCalcForm = null;
            }
        }

        private void killInjectorsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Nothing is written when KillInjectorsFlag is 0. Otherwise the byte becomes 0xff when
            // the item is checked and 0 when it is not, as one undoable step. The tools dropdown
            // reads it back by comparing with 0xff.
            if (this.TuneManager.Definition.KillInjectorsFlag != 0L)
            {
                this.TuneManager.BeginUndoStep("Kill injector setting");
                if (this.killInjectorsToolStripMenuItem.Checked)
                {
                    this.TuneManager.WriteByte(this.TuneManager.Definition.KillInjectorsFlag, 0xff);
                }
                else
                {
                    this.TuneManager.WriteByte(this.TuneManager.Definition.KillInjectorsFlag, 0);
                }
                this.TuneManager.EndUndoStep();
            }
        }

        private void tpsScalarToolStripItem_Click(object sender, EventArgs e)
        {
            if (this.MapScalarTpsForm != null)
            {
                this.MapScalarTpsForm.Dispose();
                this.MapScalarTpsForm = null;
            }
            this.MapScalarTpsForm = new frmMapScalarTPS();
            this.MapScalarTpsForm.Initialize(ref this.TuneManager);
            this.MapScalarTpsForm.ShowDialog();
            this.MapScalarTpsForm.Close();
            this.MapScalarTpsForm.Dispose();
            this.MapScalarTpsForm = null;
        }

        private void gearLearnToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (this.GearLearnForm != null)
            {
                this.GearLearnForm.Focus();
            }
            else
            {
                this.GearLearnForm = new frmGearLearn();
                this.GearLearnForm.Initialize(ref this.TuneManager, ref this.ViewController);
                this.GearLearnForm.ShowDialog();
                this.GearLearnForm.Dispose();
                this.GearLearnForm = null;
            }
        }

        private void killFPtoolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Both fuel-pump items share FuelPumpFlag: kill writes 0xfe, drain writes 0xff, and
            // unchecking either one writes 0. For example, checking drain after kill replaces 0xfe
            // with 0xff, so the next menu opening shows only drain as checked. Unlike the
            // kill-injectors handler, there is no zero-address check.
            this.TuneManager.BeginUndoStep("FP setting");
            if (this.killFPtoolStripMenuItem.Checked)
            {
                this.TuneManager.WriteByte(this.TuneManager.Definition.FuelPumpFlag, 0xfe);
            }
            else
            {
                this.TuneManager.WriteByte(this.TuneManager.Definition.FuelPumpFlag, 0);
            }
            this.TuneManager.EndUndoStep();
        }

        private void drainFPtoolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Writes 0xff to the shared fuel-pump byte, the value the tools dropdown reads as
            // drain. Unchecking also clears any kill value of 0xfe, because both items reset the
            // same byte to 0.
            this.TuneManager.BeginUndoStep("FP setting");
            if (this.drainFPtoolStripMenuItem.Checked)
            {
                this.TuneManager.WriteByte(this.TuneManager.Definition.FuelPumpFlag, 0xff);
            }
            else
            {
                this.TuneManager.WriteByte(this.TuneManager.Definition.FuelPumpFlag, 0);
            }
            this.TuneManager.EndUndoStep();
        }

        private void toolsToolStripMenuItem_DropDownOpening(object sender, EventArgs e)
        {
            // Check marks are read back only when a ROM is loaded. Each mark is set only for its
            // exact byte value (0xff, or 0xfe for kill), so any other byte leaves both fuel-pump
            // items unchecked.
            if (this.TuneManager.IsRomLoaded())
            {
                this.killInjectorsToolStripMenuItem.Checked = this.TuneManager.ReadByte(this.TuneManager.Definition.KillInjectorsFlag) == 0xff;
                this.drainFPtoolStripMenuItem.Checked = this.TuneManager.ReadByte(this.TuneManager.Definition.FuelPumpFlag) == 0xff;
                this.killFPtoolStripMenuItem.Checked = this.TuneManager.ReadByte(this.TuneManager.Definition.FuelPumpFlag) == 0xfe;
                this.useSecMapsToolStripMenuItem.Checked = this.TuneManager.ReadByte(this.TuneManager.Definition.SecondaryMapsOnlyFlag) == 0xff;
                this.useHighCamToolStripMenuItem.Checked = this.TuneManager.ReadByte(this.TuneManager.Definition.HighCamOnlyFlag) == 0xff;
            }
        }

        private void ignitionSyncToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (this.IgnitionSyncForm != null)
            {
                this.IgnitionSyncForm.Focus();
            }
            else
            {
                this.IgnitionSyncForm = new frmIgnitionSync();
                this.IgnitionSyncForm.Initialize(ref this.TuneManager);
                this.IgnitionSyncForm.ShowDialog();
                // RefreshTables runs after the dialog returns, whatever its result, and before the
                // form is disposed.
                this.TuneManager.RefreshTables();
                this.IgnitionSyncForm.Dispose();
                this.IgnitionSyncForm = null;
            }
        }

        private void dlExporttoolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.ViewController.ShowExportLogDialog();
        }

        private void useSecMapsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Same undo-wrapped pattern: the secondary-maps flag byte is set to 0xff when checked
            // and 0 when unchecked. The tools dropdown treats only 0xff as on.
            this.TuneManager.BeginUndoStep("Secondary Maps Only setting");
            if (this.useSecMapsToolStripMenuItem.Checked)
            {
                this.TuneManager.WriteByte(this.TuneManager.Definition.SecondaryMapsOnlyFlag, 0xff);
            }
            else
            {
                this.TuneManager.WriteByte(this.TuneManager.Definition.SecondaryMapsOnlyFlag, 0);
            }
            this.TuneManager.EndUndoStep();
        }

        private void useHighCamToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Same pattern for the high-cam flag: 0xff when checked, 0 when unchecked, grouped
            // into one undo step.
            this.TuneManager.BeginUndoStep("Use High Cam Only setting");
            if (this.useHighCamToolStripMenuItem.Checked)
            {
                this.TuneManager.WriteByte(this.TuneManager.Definition.HighCamOnlyFlag, 0xff);
            }
            else
            {
                this.TuneManager.WriteByte(this.TuneManager.Definition.HighCamOnlyFlag, 0);
            }
            this.TuneManager.EndUndoStep();
        }

        private void estDutyCylceToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Radio group over the three fuel display items. Clicking the checked item changes
            // nothing. Otherwise the sender's Tag is parsed as an int and cast to FuelDisplayMode.
            // A non-numeric Tag throws, and an int with no matching member still casts.
            ToolStripMenuItem item = (ToolStripMenuItem)sender;
            if (!item.Checked)
            {
                this.rawFuelValueToolStripMenuItem.Checked = false;
                this.estDutyCylceToolStripMenuItem.Checked = false;
                this.injectorDurationToolStripMenuItem.Checked = false;
                item.Checked = true;
                this.TuneManager.SetFuelDisplayMode((FuelDisplayMode)int.Parse(item.Tag.ToString()));
            }
        }

        private void fueldisplayToolStripMenuItem_DropDownOpening(object sender, EventArgs e)
        {
            // All three marks are cleared, then the one matching the current mode is set. A mode
            // outside the three listed cases leaves none checked.
            this.rawFuelValueToolStripMenuItem.Checked = false;
            this.estDutyCylceToolStripMenuItem.Checked = false;
            this.injectorDurationToolStripMenuItem.Checked = false;
            switch (this.TuneManager.GetFuelDisplayMode())
            {
                case FuelDisplayMode.fuelDuty:
                    this.estDutyCylceToolStripMenuItem.Checked = true;
                    break;

                case FuelDisplayMode.fuelInjDur:
                    this.injectorDurationToolStripMenuItem.Checked = true;
                    break;

                case FuelDisplayMode.fuelRaw:
                    this.rawFuelValueToolStripMenuItem.Checked = true;
                    break;
            }
        }

        private void InjectorCalToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Modal tool behind the single-instance guard; the field is cleared again after
            // ShowDialog returns and the form is disposed.
            if (this.InjectorCalForm != null)
            {
                this.InjectorCalForm.Focus();
            }
            else
            {
                this.InjectorCalForm = new frmInjectorCal();
                this.InjectorCalForm.Initialize(ref this.TuneManager, ref this.ViewController);
                this.InjectorCalForm.ShowDialog();
                this.InjectorCalForm.Dispose();
                this.InjectorCalForm = null;
            }
        }

        private void bstTablesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Same guarded modal pattern for boost table setup, initialized only with TuneManager.
            if (this.BoostTableSetupForm != null)
            {
                this.BoostTableSetupForm.Focus();
            }
            else
            {
                this.BoostTableSetupForm = new frmBoostTableSetup();
                this.BoostTableSetupForm.Initialize(ref this.TuneManager);
                this.BoostTableSetupForm.ShowDialog();
                this.BoostTableSetupForm.Dispose();
                this.BoostTableSetupForm = null;
            }
        }

        private void boostScalarToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Same guarded modal pattern for the boost scalar tool.
            if (this.MapScalarBstForm != null)
            {
                this.MapScalarBstForm.Focus();
            }
            else
            {
                this.MapScalarBstForm = new frmMapScalarBst();
                this.MapScalarBstForm.Initialize(ref this.TuneManager);
                this.MapScalarBstForm.ShowDialog();
                this.MapScalarBstForm.Dispose();
                this.MapScalarBstForm = null;
            }
        }

        private void shortCutKeysToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Unguarded: a new dialog is created on every call and disposed when it closes.
            this.ShortKeysForm = new frmShortKeys();
            this.ShortKeysForm.ShowDialog();
            this.ShortKeysForm.Dispose();
            this.ShortKeysForm = null;
        }

        private void copyPrimaryMapsToSecondaryMapsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (this.CopyMapsForm != null)
            {
                this.CopyMapsForm.Focus();
            }
            else
            {
                // The same copy form serves both directions: Tag 1 is used here and Tag 2 by the
                // reverse handler. Tag is assigned after Initialize, so Initialize cannot see it;
                // only code running once the dialog is shown can.
                this.CopyMapsForm = new frmCopyMaps();
                this.CopyMapsForm.Initialize(ref this.TuneManager);
                this.CopyMapsForm.Tag = 1;
                this.CopyMapsForm.ShowDialog();
                this.CopyMapsForm.Dispose();
                this.CopyMapsForm = null;
            }
        }

        private void copySecondaryMapsToPrimaryMapsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (this.CopyMapsForm != null)
            {
                this.CopyMapsForm.Focus();
            }
            else
            {
                this.CopyMapsForm = new frmCopyMaps();
                this.CopyMapsForm.Initialize(ref this.TuneManager);
                // Tag 2 selects the secondary-to-primary direction. As in the other handler, it is
                // set after Initialize and before ShowDialog.
                this.CopyMapsForm.Tag = 2;
                this.CopyMapsForm.ShowDialog();
                this.CopyMapsForm.Dispose();
                this.CopyMapsForm = null;
            }
        }

        private void checkUpdateToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The worker is created once, on first use, so its DoWork and RunWorkerCompleted
            // handlers are attached only once and are not duplicated by repeat clicks. The IsBusy
            // check skips the start while a run is in progress, since RunWorkerAsync throws
            // InvalidOperationException when the worker is busy.
            if (this.BackgroundLoader == null)
            {
                this.BackgroundLoader = new BackgroundWorker();
                this.BackgroundLoader.WorkerReportsProgress = false;
                this.BackgroundLoader.WorkerSupportsCancellation = false;
                this.BackgroundLoader.DoWork += new DoWorkEventHandler(this.BackgroundLoader_DoWork);
                this.BackgroundLoader.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.BackgroundLoader_RunWorkerCompleted);
            }
            if (!this.BackgroundLoader.IsBusy)
            {
                this.BackgroundLoader.RunWorkerAsync();
            }
        }

        internal string GetVersionString()
        {
            return (base.GetType().Assembly.GetName().Version.ToString() + " r" + this.FirmwareRevision.ToString());
        }

        private void exportTableToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Table export and import run only when IsRomLoaded returns true.
            if (this.TuneManager.IsRomLoaded())
            {
                this.TuneManager.ExportTables();
            }
        }

        private void importTablesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (this.TuneManager.IsRomLoaded())
            {
                this.TuneManager.ImportTables();
            }
        }

        private void newToolStripButton_Click(object sender, EventArgs e)
        {
            // Modal base-map dialog, created fresh on each call with no loaded-ROM check.
            this.BaseMapForm = new frmBaseMap();
            this.BaseMapForm.Initialize(ref this.TuneManager);
            this.BaseMapForm.ShowDialog();
            this.BaseMapForm.Dispose();
            this.BaseMapForm = null;
        }

        private void TrialEnableToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Stores the trial flag in bool_43, then calls RefreshTables immediately after the
            // setting changes.
            this.AppSettings.bool_43 = this.TrialEnableToolStripMenuItem.Checked;
            this.TuneManager.RefreshTables();
        }

        private void clearToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Forwards directly to CalibrationController; this form holds no state for the trial
            // cells.
            this.CalibrationController.ClearTrialCells();
        }

        private void rpmScalarToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Same guarded modal pattern for the RPM scalar tool.
            if (this.RpmScalarForm != null)
            {
                this.RpmScalarForm.Focus();
            }
            else
            {
                this.RpmScalarForm = new frmRpmScalar();
                this.RpmScalarForm.Initialize(ref this.TuneManager);
                this.RpmScalarForm.ShowDialog();
                this.RpmScalarForm.Dispose();
                this.RpmScalarForm = null;
            }
        }

        /// <summary>
        /// Unlike the other MDI tools, an existing quick-save window is disposed and replaced
        /// rather than focused, so each call shows a new instance built from ToolsHelper and
        /// TuneManager.
        /// </summary>
        private void SnapshotToolStripButton_Click(object sender, EventArgs e)
        {
            if (this.QuickSaveForm != null)
            {
                this.QuickSaveForm.Dispose();
                this.QuickSaveForm = null;
            }
            this.QuickSaveForm = new frmQuickSave();
            this.QuickSaveForm.MdiParent = this;
            this.QuickSaveForm.Initialize(ref this.ToolsHelper, ref this.TuneManager);
            this.QuickSaveForm.Show();
        }

        private void quickSaveToolStripButton_Click(object sender, EventArgs e)
        {
            // The snapshot is taken before the window is rebuilt, so the new quick-save form is
            // initialized after the snapshot exists. The handler is reused with null arguments
            // because it does not read them.
            this.ToolsHelper.TakeSnapshot();
            this.SnapshotToolStripButton_Click(null, null);
        }

        private void dlTableToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Checked maps to tableMinimal and unchecked to tableMain, the reverse of the check
            // test in the datalog dropdown.
            if (this.dlTableToolStripMenuItem.Checked)
            {
                this.AppSettings.SetLoggingTable(DataloggingTable.tableMinimal);
            }
            else
            {
                this.AppSettings.SetLoggingTable(DataloggingTable.tableMain);
            }
        }

        private void clearDtcToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.ViewController.ClearTroubleCodes();
        }

        private void mapScalarsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Tag 1 here and Tag 2 in the RPM variant select what the shared copy form works on.
            // Tag is set before Initialize, so Initialize can already read it. After ShowDialog,
            // the form is closed, disposed and the field cleared.
            this.CopyScalarForm = new frmCopyScalar();
            this.CopyScalarForm.Tag = 1;
            this.CopyScalarForm.Initialize(ref this.TuneManager);
            this.CopyScalarForm.ShowDialog();
            this.CopyScalarForm.Close();
            this.CopyScalarForm.Dispose();
            this.CopyScalarForm = null;
        }

        private void rpmScalarsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Tag 2 is set before Initialize, in the same order as the map-scalar variant.
            this.CopyScalarForm = new frmCopyScalar();
            this.CopyScalarForm.Tag = 2;
            this.CopyScalarForm.Initialize(ref this.TuneManager);
            this.CopyScalarForm.ShowDialog();
            this.CopyScalarForm.Close();
            this.CopyScalarForm.Dispose();
            this.CopyScalarForm = null;
        }

        private void verifyChipToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            this.BurnerForm = new frmBurner();
            this.BurnerForm.Initialize(ref this.DatalogController, ref this.TuneManager);
            // The menu item's Tag is parsed as an int and handed to the burner form, so one
            // handler can serve several items that differ only in Tag. A non-numeric Tag throws
            // before the dialog opens.
            this.BurnerForm.Tag = int.Parse(((ToolStripMenuItem)sender).Tag.ToString());
            this.BurnerForm.ShowDialog();
            this.BurnerForm.Close();
            this.BurnerForm.Dispose();
            this.BurnerForm = null;
        }

        private void toolDtSave_MouseEnter(object sender, EventArgs e)
        {
            // Recomputes the enabled state when the pointer enters the button, using the same
            // CanSaveLog test as the datalog dropdown.
            this.toolDtSave.Enabled = this.ViewController.CanSaveLog();
        }

        private void contentsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Contents are shown with MainForm as the parent control, while the search handler
            // below passes this form.
            Help.ShowHelp(this.MainForm, this.HelpFilePath);
        }

        private void searchToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // HelpNavigator.Find opens the help file at its search page.
            Help.ShowHelp(this, this.HelpFilePath, HelpNavigator.Find, string.Empty);
        }

        private void toolDtPeakMax_Click(object sender, EventArgs e)
        {
            // Peak toggling and clearing do nothing when the data display window is not open.
            if (this.DataDisplayForm != null)
            {
                this.DataDisplayForm.TogglePeaks();
            }
        }

        private void toolDtPeakClear_Click(object sender, EventArgs e)
        {
            if (this.DataDisplayForm != null)
            {
                this.DataDisplayForm.ClearPeaks();
            }
        }

        private void mdiTitleToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Despite the handler's name, this tiles the MDI children horizontally; the next
            // handler tiles them vertically.
            base.LayoutMdi(MdiLayout.TileHorizontal);
        }

        private void mdiTitleVerticalToolStripMenuItem_Click(object sender, EventArgs e)
        {
            base.LayoutMdi(MdiLayout.TileVertical);
        }

        private void mdiCascadeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            base.LayoutMdi(MdiLayout.Cascade);
        }

        private void alphanScalarMenuItem_Click(object sender, EventArgs e)
        {
            // Same guarded modal pattern, for the alpha-N scalar tool.
            if (this.AlphanScalarForm != null)
            {
                this.AlphanScalarForm.Focus();
            }
            else
            {
                this.AlphanScalarForm = new frmAlphanScalar();
                this.AlphanScalarForm.Initialize(ref this.TuneManager);
                this.AlphanScalarForm.ShowDialog();
                this.AlphanScalarForm.Dispose();
                this.AlphanScalarForm = null;
            }
        }

        private void loadScalarSetupToolStripMenuItem_DropDownOpening(object sender, EventArgs e)
        {
            // Enables only the scalar tools that fit the current load type. The alpha-N item
            // follows IsAlphaN, and the TPS item follows IsTpsIndexed. The boost and NA items are
            // enabled only when neither applies. If both report true, the first two are enabled
            // and the last two disabled.
            this.alphanScalarMenuItem.Enabled = this.TuneManager.IsAlphaN();
            this.tpsScalarToolStripItem.Enabled = this.TuneManager.IsTpsIndexed();
            this.boostScalarToolStripMenuItem.Enabled = ((this.TuneManager.IsAlphaN() == false) && (this.TuneManager.IsTpsIndexed() == false));
            this.nATablesToolStripMenuItem.Enabled = ((this.TuneManager.IsAlphaN() == false) && (this.TuneManager.IsTpsIndexed() == false));
        }

        private void toolEmuOstrichInfo_Click(object sender, EventArgs e)
        {
            // Disposes any leftover instance, then shows a fresh modal dialog initialized with the
            // tune and emulator controllers.
            if (this.OstrichInfoForm != null)
            {
                this.OstrichInfoForm.Dispose();
                this.OstrichInfoForm = null;
            }
            this.OstrichInfoForm = new frmOstrichInfo();
            this.OstrichInfoForm.Initialize(ref this.TuneManager, ref this.EmulatorController);
            this.OstrichInfoForm.ShowDialog();
            this.OstrichInfoForm.Dispose();
            this.OstrichInfoForm = null;
        }

        private void toolDtAutoSave_Click(object sender, EventArgs e)
        {
            // When already checked, the click only turns auto-save off, with no dialog; this
            // branch updates the toolbar button but not dlAutoSave. When unchecked, the setup
            // dialog opens. Afterwards both controls show checked only if ViewController reports
            // on-stop or timed auto-save, so a dialog that enables neither leaves them unchecked.
            if (this.toolDtAutoSave.Checked)
            {
                this.toolDtAutoSave.Checked = false;
                this.ViewController.SetAutoSave(false);
            }
            else
            {
                this.DatalogAutoSaveForm = new frmDatalogAutoSave();
                this.DatalogAutoSaveForm.Initialize(ref this.TuneManager, ref this.ViewController);
                this.DatalogAutoSaveForm.ShowDialog();
                this.DatalogAutoSaveForm.Close();
                this.DatalogAutoSaveForm.Dispose();
                this.DatalogAutoSaveForm = null;
                this.toolDtAutoSave.Checked = this.ViewController.IsAutoSaveOnStop() || this.ViewController.IsAutoSaveTimed();
                this.dlAutoSave.Checked = this.ViewController.IsAutoSaveOnStop() || this.ViewController.IsAutoSaveTimed();
            }
        }

        private void nATablesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Unguarded modal dialog. After ShowDialog returns it is closed, disposed, and the
            // field is cleared.
            this.MapScalarNaForm = new frmMapScalarNa();
            this.MapScalarNaForm.Initialize(ref this.TuneManager);
            this.MapScalarNaForm.ShowDialog();
            this.MapScalarNaForm.Close();
            this.MapScalarNaForm.Dispose();
            this.MapScalarNaForm = null;
        }

        protected override void Dispose(bool disposing)
        {
            // The Components container is disposed only when disposing is true, meaning an
            // explicit Dispose rather than finalization. base.Dispose runs in both cases.
            if (disposing && (this.Components != null))
            {
                this.Components.Dispose();
            }
            base.Dispose(disposing);
        }
    }

