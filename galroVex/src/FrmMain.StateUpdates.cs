/*
 * Keeps the main window's menus, toolbars, status bar and title in line with the licence feature
 * flags, the loaded ROM, the undo log, the emulator and the datalogging session. Emulator and
 * datalogging callbacks arrive through the Report methods, which pass their arguments through
 * Invoke to the matching Apply methods on the UI thread, and only while IsWorking is true; the
 * handle created and destroyed events set and clear that flag. RefreshRomState is the broad
 * refresh: it reruns the licence pass in UpdateToolStripState, then recomputes every ROM-dependent
 * item, the emulator menu and the wideband label. Closing the form saves toolbar positions, lets
 * TuneManager veto the close, then unsubscribes the ROM and datalogging handlers, disconnects the
 * controllers and saves settings. A background worker compares the local version with the web
 * service's and offers to start the updater.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Resources;
using System.Threading;
using System.Windows.Forms;
using galroVex.galroVexWeb;
using galroVex.Data;

using System.Security.Permissions;

partial class FrmMain : Form
{
	/// <summary>
	/// Recomputes Enabled for each licence-gated item from scratch on every call, so revoking a
	/// flag disables its item on the next refresh. The AppSettings switches below are only ever
	/// cleared here, never set, so a feature licensed again later keeps its display off until the
	/// user turns it back on.
	/// </summary>
	private void UpdateToolStripState()
	{
		this.newToolStripButton.Enabled = this.LicenseManager.IsFeatureEnabled(FeatureFlag.NewFile);
		this.newToolStripMenuItem.Enabled = this.LicenseManager.IsFeatureEnabled(FeatureFlag.NewFile);
		this.openLastToolStripMenuItem.Enabled = this.LicenseManager.IsFeatureEnabled(FeatureFlag.RecentFiles);
		this.mruToolStripMenuItem.Enabled = this.LicenseManager.IsFeatureEnabled(FeatureFlag.RecentFiles);
		this.openToolStripButton.Enabled = this.LicenseManager.IsFeatureEnabled(FeatureFlag.OpenFile);
		this.openToolStripMenuItem.Enabled = this.LicenseManager.IsFeatureEnabled(FeatureFlag.OpenFile);
		this.editToolStripMenuItem1.Enabled = this.LicenseManager.IsFeatureEnabled(FeatureFlag.EditMaps);
		this.copyToolStripButton.Enabled = this.LicenseManager.IsFeatureEnabled(FeatureFlag.EditMaps);
		this.pasteToolStripButton.Enabled = this.LicenseManager.IsFeatureEnabled(FeatureFlag.EditMaps);
		this.SnapshotToolStripButton.Enabled = this.LicenseManager.IsFeatureEnabled(FeatureFlag.Snapshot);
		this.snapshotToolStripMenuItem.Enabled = this.LicenseManager.IsFeatureEnabled(FeatureFlag.Snapshot);
		this.smartTrackTool.Enabled = this.LicenseManager.IsFeatureEnabled(FeatureFlag.SmartTrack);
		this.mapTrialMToolStripMenuItem.Enabled = this.LicenseManager.IsFeatureEnabled(FeatureFlag.MapTrial);
		// The Import/Export parent menu stays reachable if either import/export flag is on;
		// RefreshRomState then gates each entry under it by its own flag and by the loaded ROM.
		this.importExportToolStripMenuItem.Enabled = (this.LicenseManager.IsFeatureEnabled(FeatureFlag.CalibrationImportExport) || this.LicenseManager.IsFeatureEnabled(FeatureFlag.TableImportExport));
		if (!this.LicenseManager.IsFeatureEnabled(FeatureFlag.AdvancedDisplay))
		{
			this.AppSettings.ShowAdvancedDisplay = false;
		}
		if (!this.LicenseManager.IsFeatureEnabled(FeatureFlag.ScatterGrid))
		{
			this.AppSettings.ShowScatterPlot = false;
		}
		if (!this.LicenseManager.IsFeatureEnabled(FeatureFlag.ScatterChart))
		{
			this.AppSettings.ShowScatterPlot = false;
		}
		// Any one of the Demo, Trial or Locked flags is enough to turn ExtendedMode off, and the
		// three checks are independent, so their order does not matter.
		if (this.LicenseManager.IsFeatureEnabled(FeatureFlag.Demo))
		{
			this.AppSettings.ExtendedMode = false;
		}
		if (this.LicenseManager.IsFeatureEnabled(FeatureFlag.Trial))
		{
			this.AppSettings.ExtendedMode = false;
		}
		if (this.LicenseManager.IsFeatureEnabled(FeatureFlag.Locked))
		{
			this.AppSettings.ExtendedMode = false;
		}
		this.AppSettings.ShowScatterPlot = false;
		this.AppSettings.ShowScatterPlot = false;
		// bool_45 is tied to the SmartTrack licence in the same way as the smartTrackTool button
		// above.
		if (!this.LicenseManager.IsFeatureEnabled(FeatureFlag.SmartTrack))
		{
			this.AppSettings.bool_45 = false;
		}
		// Runs after the settings above have been adjusted, so any of them it reads already hold
		// their cleared values.
		this.ApplyEmulatorMode();
	}

	/// <summary>
	/// Reflects the logger's undo and redo availability and the tune's modified flag. It must be
	/// called again after each change to the log or the tune, because nothing here subscribes to
	/// them.
	/// </summary>
	private void UpdateUndoRedoStatus()
	{
		//Redo and undo item
		if (this.LoggerService.CanUndo())
		{
			// The toolbar drop-down and the menu item are always set together, so the two entry
			// points never disagree.
			this.undoToolStripDorpDown.Enabled = true;
			this.undoToolStripMenuItem.Enabled = true;
		}
		else
		{
			this.undoToolStripDorpDown.Enabled = false;
			this.undoToolStripMenuItem.Enabled = false;
		}
		if (this.LoggerService.CanRedo())
		{
			this.redoToolStripMenuItem.Enabled = true;
			this.redoToolStripDorpDown.Enabled = true;
		}
		else
		{
			this.redoToolStripMenuItem.Enabled = false;
			this.redoToolStripDorpDown.Enabled = false;
		}
		//Modify status
		if (this.TuneManager.IsModified())
		{
			// Clearing the text rather than hiding the label keeps its slot in the status strip;
			// the label's visibility is set by RefreshRomState from whether a ROM is loaded.
			this.statusModified.Text = "Modified";
			this.statusModified.ForeColor = Color.Red;
		}
		else
		{
			this.statusModified.Text = "";
			this.statusModified.ForeColor = Color.Black;
		}
	}

	/// <summary>
	/// Rebuilds both recent-file lists from the given paths. The array must not be null, since its
	/// Length is read directly. Both lists are cleared first, so calling this again replaces the
	/// entries instead of appending duplicates.
	/// </summary>
	private void RebuildMruMenus(string[] files)
	{
		this.mruToolStripMenuItem.DropDownItems.Clear();
		this.openToolStripButton.DropDownItems.Clear();
		for (int i = 0; i < files.Length; i++)
		{
			// Empty entries are skipped, so {"a.bin", "", "b.bin"} yields two items in each list,
			// in array order.
			if (!(files[i] == string.Empty))
			{
				// Two separate items are built for each path because a ToolStripItem can belong to
				// only one owner; adding the same item to the second collection would take it out
				// of the first. Both share one click handler.
				ToolStripMenuItem mruItem = new ToolStripMenuItem(files[i], null, this.OpenRecentRomMenuItemClick);
				ToolStripMenuItem openButtonItem = new ToolStripMenuItem(files[i], null, this.OpenRecentRomMenuItemClick);
				this.mruToolStripMenuItem.DropDownItems.Add(mruItem);
				this.openToolStripButton.DropDownItems.Add(openButtonItem);
			}
		}
	}

	/// <summary>
	/// Builds the status text as "WB: &lt;device&gt; on &lt;input&gt;". For example, int_8 of 2
	/// with wbinput_0 of eldInput gives "WB: AEM on D10". A device code outside 0 to 9 matches no
	/// case and leaves just "WB: " before the input suffix, for example "WB: D14".
	/// </summary>
	private void UpdateWidebandStatus()
	{
		string widebandText = "WB: ";
		if (!this.AppSettings.bool_25)
		{
			switch (this.AppSettings.int_8)
			{
				// int_8 1 means no wideband, which clears the label and returns before the
				// input suffix is added.
				case 0:
					widebandText = widebandText + "Custom on ";
					break;
				case 1:
					widebandText = "";
					this.statusWB.Text = widebandText;
					return;
				case 2:
					widebandText = widebandText + "AEM on ";
					break;
				case 3:
					widebandText = widebandText + "PLX M on ";
					break;
				case 4:
					widebandText = widebandText + "FJO CW0002 on ";
					break;
				case 5:
					widebandText = widebandText + "LC-1/LM-1 on ";
					break;
				case 6:
					widebandText = widebandText + "TE on ";
					break;
				case 7:
					widebandText = widebandText + "Zeitronix on ";
					break;
                case 8:
                    widebandText = widebandText + "Motec PLM on ";
                    break;
                case 9:
                    widebandText = widebandText + "JAW on ";
                    break;
			}
            // A WBinput value with no case here adds nothing, leaving the device text with its
            // trailing space, such as "WB: AEM on ".
            switch (this.AppSettings.wbinput_0)
			{
                case WBinput.o2Input:
					widebandText += "D14";
					break;
				case WBinput.eldInput:
					widebandText += "D10";
					break;
				case WBinput.egrInput:
					widebandText += "D12";
					break;
				case WBinput.b6Input:
					widebandText += "B6";
					break;
				default:
					break;
			}
		}
		else
		{
			// With bool_25 set, the whole label is replaced by the serial wideband setting's
			// ToString, with no "WB: " prefix and no input suffix. That setting is read through
			// TuneManager.AppSettings, not the form's own AppSettings field.
			widebandText = this.TuneManager.AppSettings.wideband_Serial_0.ToString();
		}
		this.statusWB.Text = widebandText;
	}

	/// <summary>
	/// IsWorking follows the lifetime of the window handle; the Report methods test it before
	/// calling Invoke, because Invoke needs a live handle.
	/// </summary>
	private void FrmMain_HandleDestroyed(object sender, EventArgs e)
	{
		this.IsWorking = false;
	}

	private void FrmMain_HandleCreated(object sender, EventArgs e)
	{
		this.IsWorking = true;
	}

	/// <summary>
	/// Progress callback that may run on a background thread; it forwards percent to
	/// ApplyEmulatorProgress on the UI thread.
	/// </summary>
	private void ReportEmulatorProgress(int percent)
	{
		if (this.IsWorking)
		{
			// The args array must match ApplyEmulatorProgress's single int parameter in count and
			// type; percent is boxed into it.
			FrmMain.EmulatorProgressHandler applyProgress = new FrmMain.EmulatorProgressHandler(this.ApplyEmulatorProgress);
			object[] args = new object[]
			{
				percent
			};
			// Invoke is synchronous and marshals to the UI thread. IsWorking is checked first
			// because invoking on a form whose handle is destroyed throws
			// InvalidOperationException; a handle destroyed after the check drops the report.
			try
			{
				base.Invoke(applyProgress, args);
			}
			catch (InvalidOperationException)
			{
			}
		}
	}

	/// <summary>
	/// Shows emulator progress and locks the UI during a transfer. Only a report of exactly 100
	/// hides the bar and re-enables the main form and the data display form, so a transfer sequence
	/// has to end with 100 for the user to regain control.
	/// </summary>
	private void ApplyEmulatorProgress(int percent)
	{
		if (percent == 100)
		{
            this.stutasEmulatorProgress.Visible = false;
			base.Enabled = true;
			if (this.DataDisplayForm != null)
			{
				// This return is the last statement of the method anyway, so leaving it out would
				// not change the result.
				this.DataDisplayForm.Enabled = true;
				return;
			}
		}
		else
		{
            this.stutasEmulatorProgress.Visible = true;
			// ProgressBar.Value throws ArgumentOutOfRangeException when percent falls outside the
			// bar's Minimum to Maximum range.
			this.stutasEmulatorProgress.Value = percent;
			// During an upload (Sending_data) the bar updates but the forms stay enabled. For any
			// other state, for example percent 40 while downloading, the bar shows 40 and both
			// forms are disabled until a 100 arrives.
			if (this.EmulatorController.GetState() != EmulatorState.Sending_data)
			{
				base.Enabled = false;
				if (this.DataDisplayForm != null)
				{
					this.DataDisplayForm.Enabled = false;
				}
			}
		}
	}

	/// <summary>
	/// Forwards an emulator state change to ApplyEmulatorState on the UI thread. Invoke rethrows an
	/// exception from the delegate on the calling thread, so this catch-all also discards any
	/// failure inside ApplyEmulatorState, and not only failures from a destroyed handle.
	/// </summary>
	private void ReportEmulatorState(EmulatorState state, int remaining, bool inSync)
	{
		if (this.IsWorking == true)
		{
			try
			{
				FrmMain.EmulatorStateHandler applyState = new FrmMain.EmulatorStateHandler(this.ApplyEmulatorState);
				object[] args = new object[]
				{
					state,
					remaining,
					inSync
				};
				base.Invoke(applyState, args);
			}
			catch (Exception)
			{
			}
		}
	}

	/// <summary>
	/// Updates the emulator status label and the Connect/Disconnect menu text. A negative remaining
	/// count drops the whole report, state change included, and skips the emulator menu refresh
	/// too.
	/// </summary>
	private void ApplyEmulatorState(EmulatorState state, int remaining, bool inSync)
	{
		if (remaining < 0)
		{
			return;
		}
		switch (state)
		{
			case EmulatorState.Connected:
                this.statusEmulator.Text = "Emulator: Connected";
				// Inside Connected, the colour shows synchronisation: green when inSync is true,
				// red when it is false, while the text stays the same.
				if (inSync)
				{
					this.statusEmulator.ForeColor = Color.Green;
				}
				else
				{
					this.statusEmulator.ForeColor = Color.Red;
				}
                // Only the Connected and Disconnected states change the menu text; the error,
                // transfer and realtime states leave it as it was.
                this.emuConnectToolStripMenuItem.Text = "Disconnect";
				break;
			case EmulatorState.Disconnected:
                this.statusEmulator.Text = "Emulator: Disconnected";
                this.statusEmulator.ForeColor = Color.Black;
                this.emuConnectToolStripMenuItem.Text = "Connect";
				break;
			case EmulatorState.Error_detected:
                this.statusEmulator.Text = "Emulator: Error dectected";
                this.statusEmulator.ForeColor = Color.Red;
				break;
			case EmulatorState.Downloading_data:
                this.statusEmulator.Text = "Emulator: Downloading data";
                this.statusEmulator.ForeColor = Color.Green;
				break;
			case EmulatorState.Sending_data:
                this.statusEmulator.Text = "Emulator: Uploading data";
                this.statusEmulator.ForeColor = Color.Green;
				break;
			case EmulatorState.Realtime:
				// For example, remaining 12 shows "Emulator: Updating(left: 12)".
				this.statusEmulator.Text = "Emulator: Updating(left: " + remaining.ToString() + ")";
                this.statusEmulator.ForeColor = Color.Green;
				break;
		}
		// Runs for every state that passed the remaining check, including states with no case
		// above, which leave the label as it was.
		this.UpdateEmulatorMenuState();
	}

	/// <summary>
	/// Mirrors the datalogging state on the status label, the record, play, pause, stop and connect
	/// controls, and the save and peak buttons. The label text comes from the enum name, so
	/// renaming a DataloggingState member changes what users see.
	/// </summary>
	private void ApplyDataloggingState(DataloggingState state, bool canRecord)
	{
        this.statusDatalogging.Text = "Datalogging: " + state.ToString();

		switch (state)
		{
			case DataloggingState.Connected:
				this.statusDatalogging.ForeColor = Color.Green;
                this.dlRecordToolStripMenuItem.Checked = false;
                this.toolDtRec.Checked = false;
				break;
			case DataloggingState.Link:
                this.statusDatalogging.Text = "Datalogging: Link";
                this.statusDatalogging.ForeColor = Color.Green;
                this.dlRecordToolStripMenuItem.Checked = false;
				break;
			case DataloggingState.Disconnected:
				this.statusDatalogging.ForeColor = Color.Black;
                this.dlRecordToolStripMenuItem.Checked = false;
                this.toolDtRec.Checked = false;
				// The WaitCursor set by the Loading case is restored to Arrow only in this
				// Disconnected case; the other states leave the cursor as they find it.
				this.Cursor = Cursors.Arrow;
				break;
			case DataloggingState.Recording:
				this.dlRecordToolStripMenuItem.Checked = true;
                this.toolDtRec.Checked = true;
				this.statusDatalogging.ForeColor = Color.Red;
				break;
			case DataloggingState.Playing:
				// The play, reverse-play, pause and stop buttons act as one exclusive group: each
				// playback case checks one and clears the rest, and the menu items follow the same
				// pattern.
				this.toolDtPlay.Checked = true;
				this.toolDtStop.Checked = false;
				this.toolDtPause.Checked = false;
				this.toolDtPlayBack.Checked = false;
				this.dlPlayToolStripMenuItem.Checked = true;
				this.dlStopToolStripMenuItem.Checked = false;
				this.dlPauseToolStripMenuItem.Checked = false;
                this.statusDatalogging.ForeColor = Color.Blue;
                this.dlRecordToolStripMenuItem.Checked = false;
                this.toolDtRec.Checked = false;
				break;
			case DataloggingState.PlayingR:
				this.toolDtPlay.Checked = false;
				this.toolDtStop.Checked = false;
				this.toolDtPause.Checked = false;
				this.toolDtPlayBack.Checked = true;
				// Reverse playback checks the same Play menu item as forward play, because there
				// is no separate menu item for reverse.
				this.dlPlayToolStripMenuItem.Checked = true;
				this.dlStopToolStripMenuItem.Checked = false;
				this.dlPauseToolStripMenuItem.Checked = false;
                this.statusDatalogging.ForeColor = Color.Blue;
                this.dlRecordToolStripMenuItem.Checked = false;
                this.toolDtRec.Checked = false;
                break;
			case DataloggingState.Pause:
				this.toolDtPlay.Checked = false;
				this.toolDtStop.Checked = false;
				this.toolDtPause.Checked = true;
				this.toolDtPlayBack.Checked = false;
				this.dlPlayToolStripMenuItem.Checked = false;
				this.dlStopToolStripMenuItem.Checked = false;
				this.dlPauseToolStripMenuItem.Checked = true;
				this.statusDatalogging.ForeColor = Color.Blue;
                this.dlRecordToolStripMenuItem.Checked = false;
                this.toolDtRec.Checked = false;
                break;
			case DataloggingState.Stop:
				this.toolDtPlay.Checked = false;
				this.toolDtStop.Checked = true;
				this.toolDtPause.Checked = false;
				this.toolDtPlayBack.Checked = false;
				this.dlPlayToolStripMenuItem.Checked = false;
				this.dlStopToolStripMenuItem.Checked = true;
				this.dlPauseToolStripMenuItem.Checked = false;
                this.statusDatalogging.ForeColor = Color.Orange;
                this.dlRecordToolStripMenuItem.Checked = false;
                this.toolDtRec.Checked = false;
                break;
			case DataloggingState.Timeout:
				this.statusDatalogging.Text = "Datalogging: Timeout";
                this.statusDatalogging.ForeColor = Color.Red;
                this.dlRecordToolStripMenuItem.Checked = false;
				break;
			case DataloggingState.Loading:
				this.toolDtPlay.Checked = false;
				this.toolDtStop.Checked = true;
				this.toolDtPause.Checked = false;
				this.toolDtPlayBack.Checked = false;
				this.dlPlayToolStripMenuItem.Checked = false;
				this.dlStopToolStripMenuItem.Checked = false;
				this.dlPauseToolStripMenuItem.Checked = false;
                this.statusDatalogging.ForeColor = Color.OrangeRed;
                this.dlRecordToolStripMenuItem.Checked = false;
                this.toolDtRec.Checked = false;
				this.Cursor = Cursors.WaitCursor;
				break;
		}
		// Only Connected and Recording offer Disconnect; every other state, including Link, shows
		// the Connect text and image.
		if (state == DataloggingState.Connected || state == DataloggingState.Recording)
		{
            this.dlConnectToolStripMenuItem.Text = "Disconnect";
            this.dlConnectToolStripMenuItem.Image = galroVex.Properties.Resources.DataloggingDisconnect();
            this.toolDtConnect.Image = galroVex.Properties.Resources.DataloggingDisconnect();
		}
		else
		{
            this.dlConnectToolStripMenuItem.Text = "Connect";
            this.dlConnectToolStripMenuItem.Image = galroVex.Properties.Resources.DataloggingConnect();
            this.toolDtConnect.Image = galroVex.Properties.Resources.DataloggingConnect();
		}
        this.dlRecordToolStripMenuItem.Enabled = canRecord;
        this.toolDtRec.Enabled = canRecord;
		// Peak buttons follow canRecord only while no log file is open. With a log open,
		// ApplyDurationChange enables them from IsLogOpen instead.
		if (this.ViewController != null)
		{
			if (!this.ViewController.IsLogOpen())
			{
                this.toolDtPeakMax.Enabled = canRecord;
                this.toolDtPeakClear.Enabled = canRecord;
                // The peak checkbox is restored from the saved user setting, so its checked state
                // survives restarts.
                this.toolDtPeakMax.Checked = galroVex.Properties.Settings.Default.dtPeakShown;
			}
            this.dlSaveToolStripMenuItem.Enabled = this.ViewController.CanSaveLog();
            this.toolDtSave.Enabled = this.ViewController.CanSaveLog();
		}
	}

    //Callback from datalogging
	private void ReportPlaybackPosition(ConfigRecord record)
	{
		// ViewController is set to null during form closing, so a sample arriving afterwards
		// returns here without touching the form.
		if (this.ViewController == null)
		{
			return;
		}
		if (this.IsWorking == true)
		{
			try
			{
				// The delegate and the one-element args array must match ApplyPlaybackPosition's
				// single ConfigRecord parameter.
				FrmMain.ConfigChangedHandler applyPosition = new FrmMain.ConfigChangedHandler(this.ApplyPlaybackPosition);
				object[] args = new object[]
				{
					record
				};
				// Invoke blocks the datalogging thread until the UI has applied the position, so
				// records are shown in order. The menu item is set on the UI thread too.
				base.Invoke(applyPosition, args);
                // This is a second, separate UI round trip, so the trouble-code check runs after
                // the position has been applied.
                base.Invoke(new MethodInvoker(delegate { this.clearDtcToolStripMenuItem.Enabled = this.ViewController.HasTroubleCodes(); }));
			}
			catch
			{
			}
		}
	}

	/// <summary>
	/// Moves the timeline and the elapsed-time text to the record's position, but only while a log
	/// is open and a ROM is loaded. A record with SampleIndex 0 resets both to the start.
	/// </summary>
	private void ApplyPlaybackPosition(ConfigRecord record)
	{
		if (this.ViewController.IsLogOpen() && this.TuneManager.IsRomLoaded())
		{
            this.toolDtPeakMax.Checked = galroVex.Properties.Settings.Default.dtPeakShown;
			if (record.SampleIndex != 0L)
			{
				// TimeSpan.ToString yields "hh:mm:ss", with a 7-digit fraction appended when there
				// is one. For example, 83456 ms gives "00:01:23.4560000"; cutting the last 4
				// characters leaves "00:01:23.456". For 83000 ms the text is "00:01:23", 8
				// characters long, so ".000" is appended to keep the same width.
				string position = TimeSpan.FromMilliseconds(record.TimestampMs).ToString();
                if (position.Length > 8)
				{
					position = position.Remove(position.Length - 4, 4);
				}
				else
				{
					position += ".000";
				}
                this.toolDtDuration.Text = position + " of " + this.ViewController.GetDurationText();
                // TrackBar.Value throws ArgumentOutOfRangeException outside Minimum to Maximum, so
                // the index must lie within the Maximum that ApplyDurationChange set from the
                // log's duration.
                this.TimelineTrackBar.Value = (int)record.SampleIndex;
			}
			else
			{
                this.TimelineTrackBar.Value = 0;
                this.toolDtDuration.Text = "00:00:00.000 of " + this.ViewController.GetDurationText();
			}
            this.toolDtDuration.Invalidate();
		}
	}

	/// <summary>
	/// Sets the timeline range and the window title when a log opens or closes, then enables or
	/// disables every log playback control from IsLogOpen. The title gains the log file name while
	/// a log is open.
	/// </summary>
	private void ApplyDurationChange(long duration, string durationText)
	{
		if (this.ViewController.IsLogOpen())
		{
            // Maximum bounds both the SampleIndex values that ApplyPlaybackPosition writes and the
            // positions the user can scroll to, so it is set before any position arrives.
            this.TimelineTrackBar.Maximum = (int)duration;
            this.toolDtDuration.Text = "00.00:00:000 of " + durationText;
			this.Text = string.Concat(new string[]
			{
				"galroVex PRI edition(",
				this.LicenseManager.GetEditionInfo(),
				") - ",
				this.TuneManager.GetRomName(),
				" - ",
                this.ViewController.GetLogFileName()
			});
		}
		else
		{
			this.Text = "galroVex PRI edition(" + this.LicenseManager.GetEditionInfo() + ") - " + this.TuneManager.GetRomName();
			this.toolDtDuration.Text = string.Empty;
            // With no log open, the trackbar is reset to a minimal range and all playback
            // checkmarks are cleared, so reopening a log starts from a neutral state.
            this.TimelineTrackBar.Value = 0;
            this.TimelineTrackBar.Maximum = 1;
			this.toolDtPlay.Checked = false;
			this.toolDtStop.Checked = false;
			this.toolDtPause.Checked = false;
			this.dlPlayToolStripMenuItem.Checked = false;
			this.dlStopToolStripMenuItem.Checked = false;
			this.dlPauseToolStripMenuItem.Checked = false;
		}
        // These run after either branch, so the playback controls always match IsLogOpen,
        // whichever way the log changed.
        this.toolDtDuration.Visible = this.ViewController.IsLogOpen();
        this.dtToolStripSeparator2.Visible = this.ViewController.IsLogOpen();
        this.toolDtClose.Enabled = this.ViewController.IsLogOpen();
        this.toolDtPlay.Enabled = this.ViewController.IsLogOpen();
        this.toolDtStop.Enabled = this.ViewController.IsLogOpen();
        this.toolDtPause.Enabled = this.ViewController.IsLogOpen();
        this.DatalogExtraButton.Enabled = this.ViewController.IsLogOpen();
        this.toolDtPlayBack.Enabled = this.ViewController.IsLogOpen();
        this.TimelineTrackBar.Enabled = this.ViewController.IsLogOpen();
        this.dlCloseToolStripMenuItem.Enabled = this.ViewController.IsLogOpen();
        this.dlPlayToolStripMenuItem.Enabled = this.ViewController.IsLogOpen();

        this.toolDtPeakMax.Enabled = this.ViewController.IsLogOpen();
        this.toolDtPeakClear.Enabled = this.ViewController.IsLogOpen();
        this.toolDtPeakMax.Checked = galroVex.Properties.Settings.Default.dtPeakShown;

        this.dlStopToolStripMenuItem.Enabled = this.ViewController.IsLogOpen();
        this.dlPauseToolStripMenuItem.Enabled = this.ViewController.IsLogOpen();
        this.dlExporttoolStripMenuItem.Enabled = this.ViewController.IsLogOpen();
        this.dlTableToolStripMenuItem.Enabled = this.ViewController.IsLogOpen();
	}

	/// <summary>
	/// Full refresh of ROM-dependent UI, subscribed to TuneManager.RomChanged and unsubscribed in
	/// FrmMain_FormClosing. Most items follow the rule "ROM loaded and licence flag on". It starts
	/// with UpdateToolStripState and later calls UpdateEmulatorMenuState and UpdateWidebandStatus,
	/// so one call brings every part of the window up to date.
	/// </summary>
	private void RefreshRomState()
	{
		this.UpdateToolStripState();
		Control.CheckForIllegalCrossThreadCalls = false;
        this.copyPrimaryMapsToSecondaryMapsToolStripMenuItem.Enabled = (this.TuneManager.IsRomLoaded() && this.LicenseManager.IsFeatureEnabled(FeatureFlag.EditMaps));
        this.copySecondaryMapsToPrimaryMapsToolStripMenuItem.Enabled = (this.TuneManager.IsRomLoaded() && this.LicenseManager.IsFeatureEnabled(FeatureFlag.EditMaps));
        this.copyToolStripMenuItem.Enabled = (this.TuneManager.IsRomLoaded() && this.LicenseManager.IsFeatureEnabled(FeatureFlag.EditMaps));
        this.pasteToolStripMenuItem.Enabled = (this.TuneManager.IsRomLoaded() && this.LicenseManager.IsFeatureEnabled(FeatureFlag.EditMaps));
        this.closeRomToolStripMenuItem.Enabled = this.TuneManager.IsRomLoaded();
        this.closeRomToolStripButton.Enabled = this.TuneManager.IsRomLoaded();
        this.saveAsToolStripMenuItem.Enabled = (this.TuneManager.IsRomLoaded() && this.LicenseManager.IsFeatureEnabled(FeatureFlag.SaveFile));
        this.saveAsToolStripButton.Enabled = (this.TuneManager.IsRomLoaded() && this.LicenseManager.IsFeatureEnabled(FeatureFlag.SaveFile));
        this.saveAsBinToolStripMenuItem.Enabled = true;
        this.saveQuickToolStripMenuItem.Enabled = (this.TuneManager.IsRomLoaded() && this.LicenseManager.IsFeatureEnabled(FeatureFlag.Snapshot));
        this.quickSaveToolStripButton.Enabled = (this.TuneManager.IsRomLoaded() && this.LicenseManager.IsFeatureEnabled(FeatureFlag.Snapshot));
        this.saveToolStripButton.Enabled = (this.TuneManager.IsRomLoaded() && this.LicenseManager.IsFeatureEnabled(FeatureFlag.SaveFile));
        this.saveToolStripMenuItem.Enabled = (this.TuneManager.IsRomLoaded() && this.LicenseManager.IsFeatureEnabled(FeatureFlag.SaveFile));
		// When the ROM has calibration tables, the protected-ROM check is skipped. Otherwise a
		// protected ROM disables all four calibration import/export entries, even when the licence
		// allows them.
		if (this.TuneManager.HasCalibrationTables())
		{
            this.importCalibrationToolStripMenuItem.Enabled = (this.TuneManager.IsRomLoaded() && this.LicenseManager.IsFeatureEnabled(FeatureFlag.CalibrationImportExport));
            this.exportCalibrationToolStripMenuItem.Enabled = (this.TuneManager.IsRomLoaded() && this.LicenseManager.IsFeatureEnabled(FeatureFlag.CalibrationImportExport));
            this.calExportToolStripButton.Enabled = (this.TuneManager.IsRomLoaded() && this.LicenseManager.IsFeatureEnabled(FeatureFlag.TableImportExport));
            this.calImportToolStripButton.Enabled = (this.TuneManager.IsRomLoaded() && this.LicenseManager.IsFeatureEnabled(FeatureFlag.TableImportExport));
		}
		else
		{
            this.importCalibrationToolStripMenuItem.Enabled = (this.TuneManager.IsRomLoaded() && !this.TuneManager.IsProtectedRom() && this.LicenseManager.IsFeatureEnabled(FeatureFlag.CalibrationImportExport));
            this.exportCalibrationToolStripMenuItem.Enabled = (this.TuneManager.IsRomLoaded() && !this.TuneManager.IsProtectedRom() && this.LicenseManager.IsFeatureEnabled(FeatureFlag.CalibrationImportExport));
            this.calExportToolStripButton.Enabled = (this.TuneManager.IsRomLoaded() && !this.TuneManager.IsProtectedRom() && this.LicenseManager.IsFeatureEnabled(FeatureFlag.CalibrationImportExport));
            this.calImportToolStripButton.Enabled = (this.TuneManager.IsRomLoaded() && !this.TuneManager.IsProtectedRom() && this.LicenseManager.IsFeatureEnabled(FeatureFlag.CalibrationImportExport));
		}
        this.toolDtAutoSave.Enabled = this.TuneManager.IsRomLoaded();
        this.dlAutoSave.Enabled = this.TuneManager.IsRomLoaded();
		// Under the Locked flag, datalogging connect stays enabled even with no ROM loaded;
		// otherwise connecting needs a loaded ROM.
		if (!this.LicenseManager.IsFeatureEnabled(FeatureFlag.Locked))
		{
            this.dlConnectToolStripMenuItem.Enabled = this.TuneManager.IsRomLoaded();
            this.toolDtConnect.Enabled = this.TuneManager.IsRomLoaded();
		}
		else
		{
            this.dlConnectToolStripMenuItem.Enabled = true;
            this.toolDtConnect.Enabled = true;
		}
        this.dlTableToolStripMenuItem.Enabled = this.TuneManager.IsRomLoaded();
        this.dlOpenToolStripMenuItem.Enabled = this.TuneManager.IsRomLoaded();
        this.toolDtOpen.Enabled = this.TuneManager.IsRomLoaded();
        // Reads ViewController without a null check, so this method must not run after
        // FrmMain_FormClosing has cleared that field.
        this.dlSaveToolStripMenuItem.Enabled = this.ViewController.CanSaveLog();
        this.toolDtSave.Enabled = this.ViewController.CanSaveLog();
		// All ROM status panels, the datalogging label and the modified marker are hidden together
		// when no ROM is loaded.
		this.statusRomVersion.Visible = this.TuneManager.IsRomLoaded();
		this.statusRomInfo.Visible = this.TuneManager.IsRomLoaded();
		this.statusRomTitle.Visible = this.TuneManager.IsRomLoaded();
		this.statusRomFileName.Visible = this.TuneManager.IsRomLoaded();
		this.statusDatalogging.Visible = this.TuneManager.IsRomLoaded();
		this.statusModified.Visible = this.TuneManager.IsRomLoaded();
        this.exportTableToolStripMenuItem.Enabled = (this.TuneManager.IsRomLoaded() && this.LicenseManager.IsFeatureEnabled(FeatureFlag.TableImportExport));
        this.importTablesToolStripMenuItem.Enabled = (this.TuneManager.IsRomLoaded() && this.LicenseManager.IsFeatureEnabled(FeatureFlag.TableImportExport));
        this.copyScalarsToolStripMenuItem.Enabled = this.TuneManager.IsRomLoaded();
        this.showNATablesToolStripMenuItem.Enabled = this.TuneManager.IsRomLoaded();
        this.show17barTablesToolStripMenuItem.Enabled = this.TuneManager.IsRomLoaded();
        this.show25BarTablesToolStripMenuItem.Enabled = this.TuneManager.IsRomLoaded();
        this.show3barToolStripMenuItem.Enabled = this.TuneManager.IsRomLoaded();
        this.tPSCalibrationToolStripMenuItem.Enabled = (this.TuneManager.IsRomLoaded() && this.LicenseManager.IsFeatureEnabled(FeatureFlag.TpsCalibration));
        this.gearLearnToolStripMenuItem.Enabled = (this.TuneManager.IsRomLoaded() && this.LicenseManager.IsFeatureEnabled(FeatureFlag.GearLearn));
        this.ignitionSyncToolStripMenuItem.Enabled = (this.TuneManager.IsRomLoaded() && this.LicenseManager.IsFeatureEnabled(FeatureFlag.IgnitionSync));
        // Kill injectors also needs the ROM definition to provide a nonzero KillInjectorsFlag, on
        // top of the loaded ROM and the licence flag.
        this.killInjectorsToolStripMenuItem.Enabled = (this.TuneManager.IsRomLoaded() && this.LicenseManager.IsFeatureEnabled(FeatureFlag.KillInjectors) && this.TuneManager.Definition.KillInjectorsFlag != 0L);
        this.killFPtoolStripMenuItem.Enabled = (this.TuneManager.IsRomLoaded() && this.LicenseManager.IsFeatureEnabled(FeatureFlag.KillFuelPump));
        this.drainFPtoolStripMenuItem.Enabled = (this.TuneManager.IsRomLoaded() && this.LicenseManager.IsFeatureEnabled(FeatureFlag.DrainFuelPump));
        this.useHighCamToolStripMenuItem.Enabled = (this.TuneManager.IsRomLoaded() && this.LicenseManager.IsFeatureEnabled(FeatureFlag.HighCam));
        this.useSecMapsToolStripMenuItem.Enabled = (this.TuneManager.IsRomLoaded() && this.LicenseManager.IsFeatureEnabled(FeatureFlag.SecondaryMaps));
        this.fueldisplayToolStripMenuItem.Enabled = this.TuneManager.IsRomLoaded();
        this.InjectorCalToolStripMenuItem.Enabled = (this.TuneManager.IsRomLoaded() && this.LicenseManager.IsFeatureEnabled(FeatureFlag.InjectorCalibration));
        this.bstTablesToolStripMenuItem.Enabled = (this.TuneManager.IsRomLoaded() && this.LicenseManager.IsFeatureEnabled(FeatureFlag.BoostTables));
        this.loadScalarSetupToolStripMenuItem.Enabled = (this.TuneManager.IsRomLoaded() && this.LicenseManager.IsFeatureEnabled(FeatureFlag.ScalarSetup));
		this.UpdateEmulatorMenuState();
		this.UpdateWidebandStatus();
		this.viewToolStrip.Visible = this.AppSettings.bool_4;
		// Shows the map load span in bar, along with the final multiplier rounded to 2 places. If
		// GetMapLoad(0) is -100 and GetMapLoad(255) is 2900, the sum 2800 / 1000 gives "2.8". If
		// they are 200 and 3000, the difference also gives 2.8. The number is formatted with the
		// current culture.
		if (this.TuneManager.IsRomLoaded())
		{
			double mapSpanBar;
			if (this.TuneManager.GetMapLoad(0) < 0.0)
			{
				mapSpanBar = System.Math.Round((this.TuneManager.GetMapLoad(255) + this.TuneManager.GetMapLoad(0)) / 1000.0, 1);
			}
			else
			{
				mapSpanBar = System.Math.Round((this.TuneManager.GetMapLoad(255) - this.TuneManager.GetMapLoad(0)) / 1000.0, 1);
			}
			this.statusRomInfo.Text = string.Concat(new object[]
			{
				">Load: Map ",
				mapSpanBar.ToString(),
				" bar >Final multiplier ",
				System.Math.Round(this.TuneManager.GetFinalMultiplier(), 2)
			});
		}
	}

	/// <summary>
	/// Title and file-name panel update, raised by TuneManager.RomFileNameChanged. Without a loaded
	/// ROM the title drops the ROM name and the panel is emptied.
	/// </summary>
	private void ApplyRomFileName(string path, string fileName, string extra)
	{
		if (this.TuneManager.IsRomLoaded())
		{
			this.Text = "galroVex PRI edition(" + this.LicenseManager.GetEditionInfo() + ") - " + this.TuneManager.GetRomName();
			this.statusRomFileName.Text = fileName;
		}
		else
		{
			this.Text = "galroVex PRI edition(" + this.LicenseManager.GetEditionInfo() + ")";
			this.statusRomFileName.Text = null;
		}
	}

	/// <summary>
	/// Raised by TuneManager.RomTitleChanged. It fills the title and version panels and recomputes
	/// the same load summary as RefreshRomState, so the summary is current whichever event fires
	/// last.
	/// </summary>
	private void ApplyRomTitle(string title, string version)
	{
		if (this.TuneManager.IsRomLoaded())
		{
            this.statusRomTitle.Text = title;
            this.statusRomVersion.Text = version;
			double mapSpanBar;
			if (this.TuneManager.GetMapLoad(0) < 0.0)
			{
				mapSpanBar = System.Math.Round((this.TuneManager.GetMapLoad(255) + this.TuneManager.GetMapLoad(0)) / 1000.0, 1);
			}
			else
			{
                mapSpanBar = System.Math.Round((this.TuneManager.GetMapLoad(255) - this.TuneManager.GetMapLoad(0)) / 1000.0, 1);
			}
            this.statusRomInfo.Text = string.Concat(new object[]
			{
				">Load: Map ",
				mapSpanBar.ToString(),
				" bar >Final multiplier ",
				System.Math.Round(this.TuneManager.GetFinalMultiplier(), 2)
			});
		}
		else
		{
			this.statusRomTitle.Text = null;
			this.statusRomVersion.Text = null;
		}
	}

	/// <summary>
	/// A user drag on the timeline seeks playback and stores the same value as the controller's
	/// position. Nothing happens while no log is open.
	/// </summary>
	private void TimelineTrackBar_Scroll(object sender, EventArgs e)
	{
		if (this.ViewController.IsLogOpen())
		{
			this.ViewController.SeekTo(this.TimelineTrackBar.Value);
            this.ViewController.PlaybackPosition = this.TimelineTrackBar.Value;
		}
	}

	private void FrmMain_Resize(object sender, EventArgs e)
	{
	}

	/// <summary>
	/// Orderly shutdown. Toolbar positions are saved first, so they are kept even if closing is
	/// then cancelled.
	/// </summary>
	private void FrmMain_FormClosing(object sender, FormClosingEventArgs e)
	{
		this.ResourceCache.SaveLocation("mainToolStrip", this.mainToolStrip.Location);
		this.ResourceCache.SaveLocation("dataloggingToolStrip", this.dataloggingToolStrip.Location);
		this.ResourceCache.SaveLocation("viewToolStrip", this.viewToolStrip.Location);
		if (this.TuneManager != null)
		{
			// CloseRom returning false cancels the close. Returning before the unsubscriptions
			// keeps every handler attached, so the form keeps working normally after the cancel.
			e.Cancel = !this.TuneManager.CloseRom();
			if (e.Cancel)
			{
				return;
			}
			this.TuneManager.RomChanged -= this.RefreshRomState;
			this.TuneManager.RomFileNameChanged -= this.ApplyRomFileName;
			this.TuneManager.RomTitleChanged -= this.ApplyRomTitle;
		}
		if (this.EmulatorController != null)
		{
			this.EmulatorController.Disconnect();
		}
		// The log is closed before Disconnect, and the controller is detached and cleared last,
		// which stops late samples through the null check in ReportPlaybackPosition.
		if (this.ViewController != null && this.ViewController.IsLogOpen())
		{
			this.ViewController.CloseLog();
		}
		if (this.ViewController != null)
		{
			this.ViewController.Disconnect();
			this.ViewController.SampleReceived -= this.ReportPlaybackPosition;
			this.ViewController.StateChanged -= this.ApplyDataloggingState;
			this.ViewController.DurationChanged -= this.ApplyDurationChange;
			this.ViewController = null;
		}
		if (this.DataGridForm != null)
		{
			this.DataGridForm.Close();
		}
		if (this.DataDisplayForm != null)
		{
			this.DataDisplayForm.Close();
		}
		if (this.AppSettings != null)
		{
			// The window state is stored as an int in AppSettings before both settings stores are
			// saved.
			this.AppSettings.MainWindowState = (int)base.WindowState;
			this.AppSettings.Save();
		}
        galroVex.Properties.Settings.Default.Save();
	}

	/// <summary>
	/// Ctrl+L moves focus to the timeline so the user can scrub it with the keyboard.
	/// </summary>
	private void FrmMain_KeyDown(object sender, KeyEventArgs e)
	{
		if (e.KeyCode == Keys.L && e.Control)
		{
			this.TimelineTrackBar.Focus();
			e.Handled = true;
			return;
		}
		// Oemplus and OemMinus are the virtual-key codes 187 and 189 for the plus and minus keys. With
		// Ctrl held they open a modal quick-adjust in the Increase or Decrease direction. Nothing
		// happens without a loaded ROM.
		if (e.KeyCode == Keys.Oemplus && e.Control && this.TuneManager.IsRomLoaded())
		{
			// Any earlier quick-adjust form is closed and disposed before it is replaced.
			if (this.QuickAdjustForm != null)
			{
				this.QuickAdjustForm.Close();
				this.QuickAdjustForm.Dispose();
			}
			this.QuickAdjustForm = new frmQuickAdjust();
			// Passing the field by ref lets Initialize assign to the form's own TuneManager field,
			// not to a copy of the reference.
			this.QuickAdjustForm.Initialize(ref this.TuneManager);
            this.QuickAdjustForm.SetDirection(AdjustDirection.Increase);
            // ShowDialog blocks until the dialog is dismissed. Close and Dispose follow, but the
            // field still refers to the disposed form until the next key press replaces it.
            this.QuickAdjustForm.ShowDialog();
			this.QuickAdjustForm.Close();
			this.QuickAdjustForm.Dispose();
            return;
		}
        else if (e.KeyCode == Keys.OemMinus && e.Control && this.TuneManager.IsRomLoaded())
		{
            if (this.QuickAdjustForm != null)
            {
                this.QuickAdjustForm.Close();
                this.QuickAdjustForm.Dispose();
            }
            this.QuickAdjustForm = new frmQuickAdjust();
            this.QuickAdjustForm.Initialize(ref this.TuneManager);
            this.QuickAdjustForm.SetDirection(AdjustDirection.Decrease);
            this.QuickAdjustForm.ShowDialog();
            this.QuickAdjustForm.Close();
            this.QuickAdjustForm.Dispose();
            return;
        }
		// Any other key combination is left unhandled, so the control with focus still receives
		// it.
		e.Handled = false;
	}

	/// <summary>
	/// Runs on the worker thread, so every message box goes through Invoke. Any failure, whether
	/// from the web call or from parsing either version, ends in the generic connection message.
	/// </summary>
	private void BackgroundLoader_DoWork(object sender, DoWorkEventArgs e)
	{
        //Call web service to get new version
		try
		{
			galroVex.galroVexWeb.Service service = new galroVex.galroVexWeb.Service();
			this.WebService = service;
			// Timeout is in milliseconds, so the version check waits at most 30 seconds for the
			// server.
			service.Timeout = 30000;
			string serverVersionText = service.CheckNewVersion();
			// Versions become comparable numbers by dropping dots and spaces and turning "r" into
			// the decimal point. For example, "1.2.3 r5" becomes "123r5", then "123.5", which is
			// 123.5. Local and server strings must use the same layout for the comparison to hold.
			string serverDigits = serverVersionText.Replace(".", "");
			serverDigits = serverDigits.Replace(" ", "");
			double serverVersion = double.Parse(serverDigits.Replace("r", "."));
			string localDigits = this.GetVersionString().Replace(".", "");
			localDigits = localDigits.Replace(" ", "");
			double localVersion = double.Parse(localDigits.Replace("r", "."));
			if (this.WebService != null)
			{
				this.WebService.Dispose();
				this.WebService = null;
			}
			// Only a strictly newer server version offers the update; an equal or lower one shows
			// the up-to-date message.
			if (localVersion < serverVersion)
			{
				// This runs inside DoWork on a worker thread, so the message boxes and the exit
				// run through Invoke on the main window's thread, owned by the main window.
				DialogResult dialogResult = (DialogResult)base.Invoke(new Func<DialogResult>(() => MessageBox.Show(this, string.Concat(new string[]
				{
					"New version(",
					serverVersionText,
					") avialable.",
					Environment.NewLine,
					"Do you want to update?"
				}), "galroVex", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk)));
				if (dialogResult == DialogResult.Yes)
				{
					try
					{
						ProcessStartInfo processStartInfo = new ProcessStartInfo();
						// The updater is expected in a WebUpdate folder under the startup path and
						// gets "WebUpdate <localVersion>" as arguments, for example "WebUpdate
						// 123.5".
						processStartInfo.FileName = Application.StartupPath + "\\WebUpdate\\WebUpdate.exe";
						processStartInfo.WorkingDirectory = Application.StartupPath;
						processStartInfo.UseShellExecute = true;
						processStartInfo.Arguments = "WebUpdate " + localVersion;
						Process.Start(processStartInfo);
						base.Invoke(new MethodInvoker(Application.Exit));
					}
					catch (Exception)
					{
						// The application exits whether or not the updater process started.
						base.Invoke(new MethodInvoker(Application.Exit));
					}
				}
			}
			else
			{
				base.Invoke(new Func<DialogResult>(() => MessageBox.Show(this, "You have the latest version. You can always run \"force update\" to download the server version.", "galroVex")));
			}
		}
		catch (Exception)
		{
			base.Invoke(new Func<DialogResult>(() => MessageBox.Show(this, "Problem with the webservice or internet connection", "galroVex")));
		}
	}

	/// <summary>
	/// Runs on the UI thread when the update check ends; it disposes the worker and clears the
	/// field.
	/// </summary>
	private void BackgroundLoader_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
	{
		this.BackgroundLoader.Dispose();
		this.BackgroundLoader = null;
		GC.Collect(3, GCCollectionMode.Forced);
	}

	/// <summary>
	/// The DataDisplayForm field acts as the single-instance guard: while it is non-null, a click
	/// only focuses the existing window.
	/// </summary>
	private void displayToolStripButton_Click(object sender, EventArgs e)
	{
		if (this.DataDisplayForm != null)
		{
			this.DataDisplayForm.Focus();

		}
		else
		{
			this.DataDisplayForm = new FrmDataDisplay();
			// The shared fields are passed by ref, so the child form can assign to the main form's
			// own fields.
			this.DataDisplayForm.Initialize(ref this.TuneManager, ref this.AppSettings, ref this.ViewController, ref this.MainForm);
			this.DataDisplayForm.MdiParent = this;
			this.DataDisplayForm.Show();
		}
	}

	/// <summary>
	/// Same single-instance pattern as the data display button. This form receives the main form
	/// directly and also gets the calibration controller and the logger service.
	/// </summary>
	private void tablesToolStripButton_Click(object sender, EventArgs e)
	{
        if (this.GridChartForm != null)
        {
            this.GridChartForm.Focus();
        }
        else
        {
            this.GridChartForm = new FrmGridChart();
            // LoggerService is the same service UpdateUndoRedoStatus queries, so undo and redo
            // state follows edits made in this child form.
            this.GridChartForm.Initialize(ref this.TuneManager, ref this.AppSettings, ref this.ViewController, ref this.CalibrationController, ref this.LoggerService, this);
            this.GridChartForm.MdiParent = this;
            this.GridChartForm.Show();
            this.GridChartForm.Focus();
        }
	}

	/// <summary>
	/// Clicking the button part of the split button opens a file. The drop-down part holds the
	/// recent-file items built by RebuildMruMenus.
	/// </summary>
	private void openToolStripButton_ButtonClick(object sender, EventArgs e)
	{
		this.TuneManager.open();
	}

	/// <summary>
	/// The bool that CloseRom returns is not used here, unlike in FrmMain_FormClosing.
	/// </summary>
	private void closeRomToolStripMenuItem_Click(object sender, EventArgs e)
	{
		this.TuneManager.CloseRom();
	}

	private void exitToolStripMenuItem1_Click(object sender, EventArgs e)
	{
        // Close raises FormClosing, so exiting from the menu goes through the same save, ROM close
        // and cancel path as closing the window.
        Close();
	}

	private void saveAsToolStripMenuItem_Click(object sender, EventArgs e)
	{
		// Delegates the whole save-as dialog and write to TuneManager.
		this.TuneManager.SaveAs(false);
	}
}
