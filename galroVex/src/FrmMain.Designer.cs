using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using galroVex.Data;

partial class FrmMain
{
    private void InitializeComponent()
    {
        this.Components = new Container();
        this.MainToolTip = new ToolTip(this.Components);
        this.toolStripPanelTop = new ToolStripPanel();
        this.toolStripPanelLeft = new ToolStripPanel();
        this.toolStripPanelRight = new ToolStripPanel();
        this.toolStripPanelBottom = new ToolStripPanel();
        this.mdiMenuStrip = new MenuStrip();
        this.fileToolStripMenuItem1 = new ToolStripMenuItem();
        this.newToolStripMenuItem = new ToolStripMenuItem();
        this.openToolStripMenuItem = new ToolStripMenuItem();
        this.openLastToolStripMenuItem = new ToolStripMenuItem();
        this.mruToolStripMenuItem = new ToolStripMenuItem();
        this.toolStripSeparator1 = new ToolStripSeparator();
        this.saveToolStripMenuItem = new ToolStripMenuItem();
        this.saveAsToolStripMenuItem = new ToolStripMenuItem();
        this.saveAsBinToolStripMenuItem = new ToolStripMenuItem();
        this.saveQuickToolStripMenuItem = new ToolStripMenuItem();
        this.closeRomToolStripMenuItem = new ToolStripMenuItem();
        this.toolStripSeparator2 = new ToolStripSeparator();
        this.importExportToolStripMenuItem = new ToolStripMenuItem();
        this.importTablesToolStripMenuItem = new ToolStripMenuItem();
        this.importCalibrationToolStripMenuItem = new ToolStripMenuItem();
        this.toolStripSeparator16 = new ToolStripSeparator();
        this.exportTableToolStripMenuItem = new ToolStripMenuItem();
        this.exportCalibrationToolStripMenuItem = new ToolStripMenuItem();
        this.toolStripSeparator4 = new ToolStripSeparator();
        this.exitToolStripMenuItem1 = new ToolStripMenuItem();
        this.editToolStripMenuItem1 = new ToolStripMenuItem();
        this.undoToolStripMenuItem = new ToolStripMenuItem();
        this.redoToolStripMenuItem = new ToolStripMenuItem();
        this.toolStripSeparator3 = new ToolStripSeparator();
        this.copyToolStripMenuItem = new ToolStripMenuItem();
        this.pasteToolStripMenuItem = new ToolStripMenuItem();
        this.toolStripSeparator18 = new ToolStripSeparator();
        this.copyPrimaryMapsToSecondaryMapsToolStripMenuItem = new ToolStripMenuItem();
        this.copySecondaryMapsToPrimaryMapsToolStripMenuItem = new ToolStripMenuItem();
        this.viewToolStripMenuItem = new ToolStripMenuItem();
        this.tablesToolStripMenuItem = new ToolStripMenuItem();
        this.parametersToolStripMenuItem = new ToolStripMenuItem();
        this.displayToolStripMenuItem = new ToolStripMenuItem();
        this.sensorsToolStripMenuItem = new ToolStripMenuItem();
        this.graphsToolStripMenuItem = new ToolStripMenuItem();
        this.errorToolStripMenuItem = new ToolStripMenuItem();
        this.commErrorsToolStripMenuItem = new ToolStripMenuItem();
        this.toolsToolStripMenuItem = new ToolStripMenuItem();
        this.tPSCalibrationToolStripMenuItem = new ToolStripMenuItem();
        this.ignitionSyncToolStripMenuItem = new ToolStripMenuItem();
        this.InjectorCalToolStripMenuItem = new ToolStripMenuItem();
        this.bstTablesToolStripMenuItem = new ToolStripMenuItem();
        this.loadScalarSetupToolStripMenuItem = new ToolStripMenuItem();
        this.alphanScalarMenuItem = new ToolStripMenuItem();
        this.tpsScalarToolStripItem = new ToolStripMenuItem();
        this.boostScalarToolStripMenuItem = new ToolStripMenuItem();
        this.nATablesToolStripMenuItem = new ToolStripMenuItem();
        this.rpmScalarToolStripMenuItem = new ToolStripMenuItem();
        this.copyScalarsToolStripMenuItem = new ToolStripMenuItem();
        this.mapScalarsToolStripMenuItem = new ToolStripMenuItem();
        this.rpmScalarsToolStripMenuItem = new ToolStripMenuItem();
        this.gearLearnToolStripMenuItem = new ToolStripMenuItem();
        this.toolStripSeparator19 = new ToolStripSeparator();
        this.killInjectorsToolStripMenuItem = new ToolStripMenuItem();
        this.killFPtoolStripMenuItem = new ToolStripMenuItem();
        this.drainFPtoolStripMenuItem = new ToolStripMenuItem();
        this.useSecMapsToolStripMenuItem = new ToolStripMenuItem();
        this.useHighCamToolStripMenuItem = new ToolStripMenuItem();
        this.toolStripSeparator20 = new ToolStripSeparator();
        this.snapshotToolStripMenuItem = new ToolStripMenuItem();
        this.chipBurnerToolStripMenuItem = new ToolStripMenuItem();
        this.writeChipToolStripMenuItem = new ToolStripMenuItem();
        this.verifyChipToolStripMenuItem1 = new ToolStripMenuItem();
        this.readChipToolStripMenuItem = new ToolStripMenuItem();
        this.toolStripSeparator14 = new ToolStripSeparator();
        this.optionsToolStripMenuItem = new ToolStripMenuItem();
        this.followVtecToolStripMenuItem = new ToolStripMenuItem();
        this.followSecondaryMenuItem = new ToolStripMenuItem();
        this.smartTrackTool = new ToolStripMenuItem();
        this.mapTrialMToolStripMenuItem = new ToolStripMenuItem();
        this.TrialEnableToolStripMenuItem = new ToolStripMenuItem();
        this.clearToolStripMenuItem = new ToolStripMenuItem();
        this.toolStripSeparator7 = new ToolStripSeparator();
        this.showNATablesToolStripMenuItem = new ToolStripMenuItem();
        this.show17barTablesToolStripMenuItem = new ToolStripMenuItem();
        this.show25BarTablesToolStripMenuItem = new ToolStripMenuItem();
        this.show3barToolStripMenuItem = new ToolStripMenuItem();
        this.toolStripSeparator8 = new ToolStripSeparator();
        this.fueldisplayToolStripMenuItem = new ToolStripMenuItem();
        this.rawFuelValueToolStripMenuItem = new ToolStripMenuItem();
        this.estDutyCylceToolStripMenuItem = new ToolStripMenuItem();
        this.injectorDurationToolStripMenuItem = new ToolStripMenuItem();
        this.settingsToolStripMenuItem = new ToolStripMenuItem();
        this.emulatorToolStripMenuItem = new ToolStripMenuItem();
        this.emuConnectToolStripMenuItem = new ToolStripMenuItem();
        this.toolStripSeparator12 = new ToolStripSeparator();
        this.emuGetRomToolStripMenuItem = new ToolStripMenuItem();
        this.emuPutRomToolStripMenuItem = new ToolStripMenuItem();
        this.emuVerifyRomToolStripMenuItem = new ToolStripMenuItem();
        this.emuUploadCalToolStripMenuItem = new ToolStripMenuItem();
        this.toolStripSeparator13 = new ToolStripSeparator();
        this.emuRealTimeUpdateToolStripMenuItem = new ToolStripMenuItem();
        this.toolEmuOstrichInfo = new ToolStripMenuItem();
        this.datalogToolStripMenuItem = new ToolStripMenuItem();
        this.dlConnectToolStripMenuItem = new ToolStripMenuItem();
        this.toolStripSeparator10 = new ToolStripSeparator();
        this.dlRecordToolStripMenuItem = new ToolStripMenuItem();
        this.dlPlayToolStripMenuItem = new ToolStripMenuItem();
        this.dlPauseToolStripMenuItem = new ToolStripMenuItem();
        this.dlStopToolStripMenuItem = new ToolStripMenuItem();
        this.dlOpenToolStripMenuItem = new ToolStripMenuItem();
        this.dlSaveToolStripMenuItem = new ToolStripMenuItem();
        this.dlCloseToolStripMenuItem = new ToolStripMenuItem();
        this.dlExporttoolStripMenuItem = new ToolStripMenuItem();
        this.dlAutoSave = new ToolStripMenuItem();
        this.dlTableToolStripMenuItem = new ToolStripMenuItem();
        this.clearDtcToolStripMenuItem = new ToolStripMenuItem();
        this.sensorsSetupToolStripMenuItem = new ToolStripMenuItem();
        this.graphsSetupToolStripMenuItem = new ToolStripMenuItem();
        this.windowsToolStripMenuItem = new ToolStripMenuItem();
        this.mdiTitleToolStripMenuItem = new ToolStripMenuItem();
        this.mdiTitleVerticalToolStripMenuItem = new ToolStripMenuItem();
        this.mdiCascadeToolStripMenuItem = new ToolStripMenuItem();
        this.toolStripSeparator23 = new ToolStripSeparator();
        this.mdiTemplate = new ToolStripMenuItem();
        this.helpToolStripMenuItem1 = new ToolStripMenuItem();
        this.contentsToolStripMenuItem = new ToolStripMenuItem();
        this.indexToolStripMenuItem = new ToolStripMenuItem();
        this.searchToolStripMenuItem = new ToolStripMenuItem();
        this.toolStripSeparator5 = new ToolStripSeparator();
        this.shortCutKeysToolStripMenuItem = new ToolStripMenuItem();
        this.registerToolStripMenuItem = new ToolStripMenuItem();
        this.checkUpdateToolStripMenuItem = new ToolStripMenuItem();
        this.aboutToolStripMenuItem = new ToolStripMenuItem();
        this.mainToolStrip = new ToolStrip();
        this.newToolStripButton = new ToolStripButton();
        this.openToolStripButton = new ToolStripSplitButton();
        this.saveToolStripButton = new ToolStripButton();
        this.saveAsToolStripButton = new ToolStripButton();
        this.quickSaveToolStripButton = new ToolStripButton();
        this.SnapshotToolStripButton = new ToolStripButton();
        this.closeRomToolStripButton = new ToolStripButton();
        this.toolStripSeparator17 = new ToolStripSeparator();
        this.calImportToolStripButton = new ToolStripButton();
        this.calExportToolStripButton = new ToolStripButton();
        this.toolStripSeparator6 = new ToolStripSeparator();
        this.copyToolStripButton = new ToolStripButton();
        this.pasteToolStripButton = new ToolStripButton();
        this.toolStripSeparator9 = new ToolStripSeparator();
        this.undoToolStripDorpDown = new ToolStripSplitButton();
        this.redoToolStripDorpDown = new ToolStripSplitButton();
        this.toolStripButton1 = new ToolStripButton();
        this.viewToolStrip = new ToolStrip();
        this.tablesToolStripButton = new ToolStripButton();
        this.parametersToolStripButton = new ToolStripButton();
        this.displayToolStripButton = new ToolStripButton();
        this.sensorToolStripButton = new ToolStripButton();
        this.graphsToolStripButton = new ToolStripButton();
        this.errorToolStripButton = new ToolStripButton();
        this.commErrorToolStripButton = new ToolStripButton();
        this.dataloggingToolStrip = new ToolStrip();
        this.toolDtConnect = new ToolStripButton();
        this.toolDtRec = new ToolStripButton();
        this.toolStripSeparator21 = new ToolStripSeparator();
        this.toolDtOpen = new ToolStripButton();
        this.toolDtSave = new ToolStripButton();
        this.toolDtClose = new ToolStripButton();
        this.toolStripSeparator15 = new ToolStripSeparator();
        this.toolDtPlayBack = new ToolStripButton();
        this.toolDtPlay = new ToolStripButton();
        this.DatalogExtraButton = new ToolStripButton();
        this.toolDtPause = new ToolStripButton();
        this.toolDtStop = new ToolStripButton();
        this.toolStripSeparator22 = new ToolStripSeparator();
        this.toolDtPeakMax = new ToolStripButton();
        this.toolDtPeakClear = new ToolStripButton();
        this.toolDtAutoSave = new ToolStripButton();
        this.dtToolStripSeparator2 = new ToolStripSeparator();
        this.toolDtDuration = new ToolStripLabel();
        this.toolStripSeparator11 = new ToolStripSeparator();
        this.statusStrip = new StatusStrip();
        this.statusRomFileName = new ToolStripStatusLabel();
        this.statusRomTitle = new ToolStripStatusLabel();
        this.statusRomVersion = new ToolStripStatusLabel();
        this.statusRomInfo = new ToolStripStatusLabel();
        this.statusModified = new ToolStripStatusLabel();
        this.statusEmulator = new ToolStripStatusLabel();
        this.statusDatalogging = new ToolStripStatusLabel();
        this.stutasEmulatorProgress = new ToolStripProgressBar();
        this.statusWB = new ToolStripStatusLabel();
        this.toolStripPanelTop.SuspendLayout();
        this.toolStripPanelLeft.SuspendLayout();
        this.toolStripPanelRight.SuspendLayout();
        this.toolStripPanelBottom.SuspendLayout();
        this.mdiMenuStrip.SuspendLayout();
        this.mainToolStrip.SuspendLayout();
        this.viewToolStrip.SuspendLayout();
        this.dataloggingToolStrip.SuspendLayout();
        this.statusStrip.SuspendLayout();
        base.SuspendLayout();
        this.toolStripPanelTop.Controls.Add(this.mdiMenuStrip);
        this.toolStripPanelTop.Controls.Add(this.mainToolStrip);
        this.toolStripPanelTop.Controls.Add(this.dataloggingToolStrip);
        this.toolStripPanelTop.Controls.Add(this.viewToolStrip);
        this.toolStripPanelTop.Dock = DockStyle.Top;
        this.toolStripPanelTop.Name = "toolStripPanelTop";
        this.toolStripPanelLeft.Dock = DockStyle.Left;
        this.toolStripPanelLeft.Name = "toolStripPanelLeft";
        this.toolStripPanelLeft.Orientation = Orientation.Vertical;
        this.toolStripPanelRight.Dock = DockStyle.Right;
        this.toolStripPanelRight.Name = "toolStripPanelRight";
        this.toolStripPanelRight.Orientation = Orientation.Vertical;
        this.toolStripPanelBottom.Dock = DockStyle.Bottom;
        this.toolStripPanelBottom.Name = "toolStripPanelBottom";
        this.mdiMenuStrip.Items.AddRange(new ToolStripItem[] {
            this.fileToolStripMenuItem1,
            this.editToolStripMenuItem1,
            this.viewToolStripMenuItem,
            this.toolsToolStripMenuItem,
            this.emulatorToolStripMenuItem,
            this.datalogToolStripMenuItem,
            this.windowsToolStripMenuItem,
            this.helpToolStripMenuItem1
        });
        this.mdiMenuStrip.Dock = DockStyle.None;
        this.mdiMenuStrip.MdiWindowListItem = this.mdiTemplate;
        this.mdiMenuStrip.Location = new Point(0, 0);
        this.mdiMenuStrip.Size = new Size(1016, 24);
        this.mdiMenuStrip.Name = "mdiMenuStrip";
        this.fileToolStripMenuItem1.DropDownItems.AddRange(new ToolStripItem[] {
            this.newToolStripMenuItem,
            this.openToolStripMenuItem,
            this.openLastToolStripMenuItem,
            this.mruToolStripMenuItem,
            this.toolStripSeparator1,
            this.saveToolStripMenuItem,
            this.saveAsToolStripMenuItem,
            this.saveAsBinToolStripMenuItem,
            this.saveQuickToolStripMenuItem,
            this.closeRomToolStripMenuItem,
            this.toolStripSeparator2,
            this.importExportToolStripMenuItem,
            this.toolStripSeparator4,
            this.exitToolStripMenuItem1
        });
        this.fileToolStripMenuItem1.Text = "&File";
        this.newToolStripMenuItem.ShortcutKeys = Keys.Control | Keys.N;
        this.newToolStripMenuItem.Text = "&New";
        this.newToolStripMenuItem.Click += new EventHandler(this.newToolStripButton_Click);
        this.openToolStripMenuItem.ShortcutKeys = Keys.Control | Keys.O;
        this.openToolStripMenuItem.Text = "&Open";
        this.openToolStripMenuItem.Click += new EventHandler(this.openToolStripButton_ButtonClick);
        this.openLastToolStripMenuItem.Text = "Open &last";
        this.openLastToolStripMenuItem.Click += new EventHandler(this.openLastToolStripMenuItem_Click);
        this.mruToolStripMenuItem.Text = "&Recent files";
        this.saveToolStripMenuItem.ShortcutKeys = Keys.Control | Keys.S;
        this.saveToolStripMenuItem.Enabled = false;
        this.saveToolStripMenuItem.Text = "&Save";
        this.saveToolStripMenuItem.Click += new EventHandler(this.saveToolStripButton_Click);
        this.saveAsToolStripMenuItem.Enabled = false;
        this.saveAsToolStripMenuItem.Text = "Save &as";
        this.saveAsToolStripMenuItem.Click += new EventHandler(this.saveAsToolStripMenuItem_Click);
        this.saveAsBinToolStripMenuItem.Text = "Save as &bin";
        this.saveAsBinToolStripMenuItem.Click += new EventHandler(this.saveAsBinToolStripMenuItem_Click);
        this.saveQuickToolStripMenuItem.Enabled = false;
        this.saveQuickToolStripMenuItem.Text = "Quick snapshot";
        this.saveQuickToolStripMenuItem.Click += new EventHandler(this.quickSaveToolStripButton_Click);
        this.closeRomToolStripMenuItem.Enabled = false;
        this.closeRomToolStripMenuItem.Text = "&Close";
        this.closeRomToolStripMenuItem.Click += new EventHandler(this.closeRomToolStripMenuItem_Click);
        this.importExportToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.importTablesToolStripMenuItem,
            this.importCalibrationToolStripMenuItem,
            this.toolStripSeparator16,
            this.exportTableToolStripMenuItem,
            this.exportCalibrationToolStripMenuItem
        });
        this.importExportToolStripMenuItem.Text = "&Import/Export";
        this.importTablesToolStripMenuItem.Enabled = false;
        this.importTablesToolStripMenuItem.Text = "Import tables";
        this.importTablesToolStripMenuItem.Click += new EventHandler(this.importTablesToolStripMenuItem_Click);
        this.importCalibrationToolStripMenuItem.Enabled = false;
        this.importCalibrationToolStripMenuItem.Text = "Import calibration";
        this.importCalibrationToolStripMenuItem.Click += new EventHandler(this.calImportToolStripButton_Click);
        this.exportTableToolStripMenuItem.Enabled = false;
        this.exportTableToolStripMenuItem.Text = "Export table";
        this.exportTableToolStripMenuItem.Click += new EventHandler(this.exportTableToolStripMenuItem_Click);
        this.exportCalibrationToolStripMenuItem.Enabled = false;
        this.exportCalibrationToolStripMenuItem.Text = "Export calibration";
        this.exportCalibrationToolStripMenuItem.Click += new EventHandler(this.calExportToolStripButton_Click);
        this.exitToolStripMenuItem1.Text = "E&xit";
        this.exitToolStripMenuItem1.Click += new EventHandler(this.exitToolStripMenuItem1_Click);
        this.editToolStripMenuItem1.DropDownItems.AddRange(new ToolStripItem[] {
            this.undoToolStripMenuItem,
            this.redoToolStripMenuItem,
            this.toolStripSeparator3,
            this.copyToolStripMenuItem,
            this.pasteToolStripMenuItem,
            this.toolStripSeparator18,
            this.copyPrimaryMapsToSecondaryMapsToolStripMenuItem,
            this.copySecondaryMapsToPrimaryMapsToolStripMenuItem
        });
        this.editToolStripMenuItem1.Text = "&Edit";
        this.undoToolStripMenuItem.ShortcutKeys = Keys.Control | Keys.Z;
        this.undoToolStripMenuItem.Enabled = false;
        this.undoToolStripMenuItem.Text = "&Undo";
        this.undoToolStripMenuItem.Click += new EventHandler(this.undoToolStripDorpDown_ButtonClick);
        this.redoToolStripMenuItem.ShortcutKeys = Keys.Control | Keys.Y;
        this.redoToolStripMenuItem.Enabled = false;
        this.redoToolStripMenuItem.Text = "&Redo";
        this.redoToolStripMenuItem.Click += new EventHandler(this.redoToolStripDorpDown_ButtonClick);
        this.copyToolStripMenuItem.ShortcutKeys = Keys.Control | Keys.C;
        this.copyToolStripMenuItem.Enabled = false;
        this.copyToolStripMenuItem.Text = "&Copy";
        this.copyToolStripMenuItem.Click += new EventHandler(this.copyToolStripButton_Click);
        this.pasteToolStripMenuItem.ShortcutKeys = Keys.Control | Keys.V;
        this.pasteToolStripMenuItem.Enabled = false;
        this.pasteToolStripMenuItem.Text = "&Paste";
        this.pasteToolStripMenuItem.Click += new EventHandler(this.pasteToolStripButton_Click);
        this.copyPrimaryMapsToSecondaryMapsToolStripMenuItem.Enabled = false;
        this.copyPrimaryMapsToSecondaryMapsToolStripMenuItem.Text = "Copy primary maps to secondary maps";
        this.copyPrimaryMapsToSecondaryMapsToolStripMenuItem.Click += new EventHandler(this.copyPrimaryMapsToSecondaryMapsToolStripMenuItem_Click);
        this.copySecondaryMapsToPrimaryMapsToolStripMenuItem.Enabled = false;
        this.copySecondaryMapsToPrimaryMapsToolStripMenuItem.Text = "Copy secondary maps to primary maps";
        this.copySecondaryMapsToPrimaryMapsToolStripMenuItem.Click += new EventHandler(this.copySecondaryMapsToPrimaryMapsToolStripMenuItem_Click);
        this.viewToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.tablesToolStripMenuItem,
            this.parametersToolStripMenuItem,
            this.displayToolStripMenuItem,
            this.sensorsToolStripMenuItem,
            this.graphsToolStripMenuItem,
            this.errorToolStripMenuItem,
            this.commErrorsToolStripMenuItem
        });
        this.viewToolStripMenuItem.Text = "&View";
        this.tablesToolStripMenuItem.Text = "&Tables";
        this.tablesToolStripMenuItem.Click += new EventHandler(this.tablesToolStripButton_Click);
        this.parametersToolStripMenuItem.Text = "&Parameters";
        this.parametersToolStripMenuItem.Click += new EventHandler(this.parametersToolStripButton_Click);
        this.displayToolStripMenuItem.Text = "&Display";
        this.displayToolStripMenuItem.Click += new EventHandler(this.displayToolStripButton_Click);
        this.sensorsToolStripMenuItem.Text = "&Sensors";
        this.sensorsToolStripMenuItem.Click += new EventHandler(this.sensorToolStripButton_Click);
        this.graphsToolStripMenuItem.Text = "&Graphs";
        this.graphsToolStripMenuItem.Click += new EventHandler(this.graphsToolStripButton_Click);
        this.errorToolStripMenuItem.Text = "&Error codes";
        this.errorToolStripMenuItem.Click += new EventHandler(this.errorToolStripButton_Click);
        this.commErrorsToolStripMenuItem.Text = "&Comm errors";
        this.commErrorsToolStripMenuItem.Click += new EventHandler(this.commErrorToolStripButton_Click);
        this.toolsToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.tPSCalibrationToolStripMenuItem,
            this.ignitionSyncToolStripMenuItem,
            this.InjectorCalToolStripMenuItem,
            this.bstTablesToolStripMenuItem,
            this.loadScalarSetupToolStripMenuItem,
            this.rpmScalarToolStripMenuItem,
            this.copyScalarsToolStripMenuItem,
            this.gearLearnToolStripMenuItem,
            this.toolStripSeparator19,
            this.killInjectorsToolStripMenuItem,
            this.killFPtoolStripMenuItem,
            this.drainFPtoolStripMenuItem,
            this.useSecMapsToolStripMenuItem,
            this.useHighCamToolStripMenuItem,
            this.toolStripSeparator20,
            this.snapshotToolStripMenuItem,
            this.chipBurnerToolStripMenuItem,
            this.toolStripSeparator14,
            this.optionsToolStripMenuItem,
            this.settingsToolStripMenuItem
        });
        this.toolsToolStripMenuItem.Text = "&Tools";
        this.toolsToolStripMenuItem.DropDownOpening += new EventHandler(this.toolsToolStripMenuItem_DropDownOpening);
        this.tPSCalibrationToolStripMenuItem.Enabled = false;
        this.tPSCalibrationToolStripMenuItem.Text = "TPS calibration";
        this.tPSCalibrationToolStripMenuItem.Click += new EventHandler(this.tPSCalibrationToolStripMenuItem_Click);
        this.ignitionSyncToolStripMenuItem.Enabled = false;
        this.ignitionSyncToolStripMenuItem.Text = "Ignition sync";
        this.ignitionSyncToolStripMenuItem.Click += new EventHandler(this.ignitionSyncToolStripMenuItem_Click);
        this.InjectorCalToolStripMenuItem.Enabled = false;
        this.InjectorCalToolStripMenuItem.Text = "Injector calibration";
        this.InjectorCalToolStripMenuItem.Click += new EventHandler(this.InjectorCalToolStripMenuItem_Click);
        this.bstTablesToolStripMenuItem.Enabled = false;
        this.bstTablesToolStripMenuItem.Text = "Boost tables";
        this.bstTablesToolStripMenuItem.Click += new EventHandler(this.bstTablesToolStripMenuItem_Click);
        this.loadScalarSetupToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.alphanScalarMenuItem,
            this.tpsScalarToolStripItem,
            this.boostScalarToolStripMenuItem,
            this.nATablesToolStripMenuItem
        });
        this.loadScalarSetupToolStripMenuItem.Enabled = false;
        this.loadScalarSetupToolStripMenuItem.Text = "Load scalar setup";
        this.loadScalarSetupToolStripMenuItem.DropDownOpening += new EventHandler(this.loadScalarSetupToolStripMenuItem_DropDownOpening);
        this.alphanScalarMenuItem.Text = "Alpha-N scalar";
        this.alphanScalarMenuItem.Click += new EventHandler(this.alphanScalarMenuItem_Click);
        this.tpsScalarToolStripItem.Text = "TPS scalar";
        this.tpsScalarToolStripItem.Click += new EventHandler(this.tpsScalarToolStripItem_Click);
        this.boostScalarToolStripMenuItem.Text = "Boost scalar";
        this.boostScalarToolStripMenuItem.Click += new EventHandler(this.boostScalarToolStripMenuItem_Click);
        this.nATablesToolStripMenuItem.Text = "NA tables";
        this.nATablesToolStripMenuItem.Click += new EventHandler(this.nATablesToolStripMenuItem_Click);
        this.rpmScalarToolStripMenuItem.Text = "RPM scalar";
        this.rpmScalarToolStripMenuItem.Click += new EventHandler(this.rpmScalarToolStripMenuItem_Click);
        this.copyScalarsToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.mapScalarsToolStripMenuItem,
            this.rpmScalarsToolStripMenuItem
        });
        this.copyScalarsToolStripMenuItem.Enabled = false;
        this.copyScalarsToolStripMenuItem.Text = "Copy scalars";
        this.mapScalarsToolStripMenuItem.Text = "Map scalars";
        this.mapScalarsToolStripMenuItem.Click += new EventHandler(this.mapScalarsToolStripMenuItem_Click);
        this.rpmScalarsToolStripMenuItem.Text = "RPM scalars";
        this.rpmScalarsToolStripMenuItem.Click += new EventHandler(this.rpmScalarsToolStripMenuItem_Click);
        this.gearLearnToolStripMenuItem.Enabled = false;
        this.gearLearnToolStripMenuItem.Text = "Gear learn";
        this.gearLearnToolStripMenuItem.Click += new EventHandler(this.gearLearnToolStripMenuItem_Click);
        this.killInjectorsToolStripMenuItem.CheckOnClick = true;
        this.killInjectorsToolStripMenuItem.Enabled = false;
        this.killInjectorsToolStripMenuItem.Text = "Kill injectors";
        this.killInjectorsToolStripMenuItem.Click += new EventHandler(this.killInjectorsToolStripMenuItem_Click);
        this.killFPtoolStripMenuItem.CheckOnClick = true;
        this.killFPtoolStripMenuItem.Enabled = false;
        this.killFPtoolStripMenuItem.Text = "Kill fuel pump";
        this.killFPtoolStripMenuItem.Click += new EventHandler(this.killFPtoolStripMenuItem_Click);
        this.drainFPtoolStripMenuItem.CheckOnClick = true;
        this.drainFPtoolStripMenuItem.Enabled = false;
        this.drainFPtoolStripMenuItem.Text = "Drain fuel pump";
        this.drainFPtoolStripMenuItem.Click += new EventHandler(this.drainFPtoolStripMenuItem_Click);
        this.useSecMapsToolStripMenuItem.CheckOnClick = true;
        this.useSecMapsToolStripMenuItem.Enabled = false;
        this.useSecMapsToolStripMenuItem.Text = "Use secondary maps only";
        this.useSecMapsToolStripMenuItem.Click += new EventHandler(this.useSecMapsToolStripMenuItem_Click);
        this.useHighCamToolStripMenuItem.CheckOnClick = true;
        this.useHighCamToolStripMenuItem.Enabled = false;
        this.useHighCamToolStripMenuItem.Text = "Use high cam only";
        this.useHighCamToolStripMenuItem.Click += new EventHandler(this.useHighCamToolStripMenuItem_Click);
        this.snapshotToolStripMenuItem.Text = "Snapshots";
        this.snapshotToolStripMenuItem.Click += new EventHandler(this.SnapshotToolStripButton_Click);
        this.chipBurnerToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.writeChipToolStripMenuItem,
            this.verifyChipToolStripMenuItem1,
            this.readChipToolStripMenuItem
        });
        this.chipBurnerToolStripMenuItem.Text = "Chip burner";
        this.writeChipToolStripMenuItem.Tag = "1";
        this.writeChipToolStripMenuItem.Text = "Write chip";
        this.writeChipToolStripMenuItem.Click += new EventHandler(this.verifyChipToolStripMenuItem1_Click);
        this.verifyChipToolStripMenuItem1.Tag = "2";
        this.verifyChipToolStripMenuItem1.Text = "Verify chip";
        this.verifyChipToolStripMenuItem1.Click += new EventHandler(this.verifyChipToolStripMenuItem1_Click);
        this.readChipToolStripMenuItem.Tag = "3";
        this.readChipToolStripMenuItem.Text = "Read chip";
        this.readChipToolStripMenuItem.Click += new EventHandler(this.verifyChipToolStripMenuItem1_Click);
        this.optionsToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.followVtecToolStripMenuItem,
            this.followSecondaryMenuItem,
            this.smartTrackTool,
            this.mapTrialMToolStripMenuItem,
            this.toolStripSeparator7,
            this.showNATablesToolStripMenuItem,
            this.show17barTablesToolStripMenuItem,
            this.show25BarTablesToolStripMenuItem,
            this.show3barToolStripMenuItem,
            this.toolStripSeparator8,
            this.fueldisplayToolStripMenuItem
        });
        this.optionsToolStripMenuItem.Text = "&Options";
        this.optionsToolStripMenuItem.DropDownOpening += new EventHandler(this.optionsToolStripMenuItem_DropDownOpening);
        this.followVtecToolStripMenuItem.CheckOnClick = true;
        this.followVtecToolStripMenuItem.Text = "Follow VTEC";
        this.followVtecToolStripMenuItem.Click += new EventHandler(this.followVtecToolStripMenuItem_Click);
        this.followSecondaryMenuItem.CheckOnClick = true;
        this.followSecondaryMenuItem.Text = "Follow secondary";
        this.followSecondaryMenuItem.Click += new EventHandler(this.followSecondaryMenuItem_Click);
        this.smartTrackTool.CheckOnClick = true;
        this.smartTrackTool.Text = "Smart track";
        this.smartTrackTool.CheckedChanged += new EventHandler(this.smartTrackTool_CheckedChanged);
        this.mapTrialMToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.TrialEnableToolStripMenuItem,
            this.clearToolStripMenuItem
        });
        this.mapTrialMToolStripMenuItem.Text = "Map trial";
        this.TrialEnableToolStripMenuItem.CheckOnClick = true;
        this.TrialEnableToolStripMenuItem.Text = "Enable";
        this.TrialEnableToolStripMenuItem.Click += new EventHandler(this.TrialEnableToolStripMenuItem_Click);
        this.clearToolStripMenuItem.Text = "Clear";
        this.clearToolStripMenuItem.Click += new EventHandler(this.clearToolStripMenuItem_Click);
        this.showNATablesToolStripMenuItem.Tag = "0";
        this.showNATablesToolStripMenuItem.Enabled = false;
        this.showNATablesToolStripMenuItem.Text = "Show NA tables";
        this.showNATablesToolStripMenuItem.Click += new EventHandler(this.show3barToolStripMenuItem_Click);
        this.show17barTablesToolStripMenuItem.Tag = "1";
        this.show17barTablesToolStripMenuItem.Enabled = false;
        this.show17barTablesToolStripMenuItem.Text = "Show 1.7 bar tables";
        this.show17barTablesToolStripMenuItem.Click += new EventHandler(this.show3barToolStripMenuItem_Click);
        this.show25BarTablesToolStripMenuItem.Tag = "2";
        this.show25BarTablesToolStripMenuItem.Enabled = false;
        this.show25BarTablesToolStripMenuItem.Text = "Show 2.5 bar tables";
        this.show25BarTablesToolStripMenuItem.Click += new EventHandler(this.show3barToolStripMenuItem_Click);
        this.show3barToolStripMenuItem.Tag = "3";
        this.show3barToolStripMenuItem.Enabled = false;
        this.show3barToolStripMenuItem.Text = "Show 3 bar tables";
        this.show3barToolStripMenuItem.Click += new EventHandler(this.show3barToolStripMenuItem_Click);
        this.fueldisplayToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.rawFuelValueToolStripMenuItem,
            this.estDutyCylceToolStripMenuItem,
            this.injectorDurationToolStripMenuItem
        });
        this.fueldisplayToolStripMenuItem.Enabled = false;
        this.fueldisplayToolStripMenuItem.Text = "Fuel display";
        this.fueldisplayToolStripMenuItem.DropDownOpening += new EventHandler(this.fueldisplayToolStripMenuItem_DropDownOpening);
        this.rawFuelValueToolStripMenuItem.Tag = (int)FuelDisplayMode.fuelRaw;
        this.rawFuelValueToolStripMenuItem.Text = "Raw fuel value";
        this.rawFuelValueToolStripMenuItem.Click += new EventHandler(this.estDutyCylceToolStripMenuItem_Click);
        this.estDutyCylceToolStripMenuItem.Tag = (int)FuelDisplayMode.fuelDuty;
        this.estDutyCylceToolStripMenuItem.Text = "Estimated duty cycle";
        this.estDutyCylceToolStripMenuItem.Click += new EventHandler(this.estDutyCylceToolStripMenuItem_Click);
        this.injectorDurationToolStripMenuItem.Tag = (int)FuelDisplayMode.fuelInjDur;
        this.injectorDurationToolStripMenuItem.Text = "Injector duration";
        this.injectorDurationToolStripMenuItem.Click += new EventHandler(this.estDutyCylceToolStripMenuItem_Click);
        this.settingsToolStripMenuItem.Text = "&Settings";
        this.settingsToolStripMenuItem.Click += new EventHandler(this.toolStripButton1_Click);
        this.emulatorToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.emuConnectToolStripMenuItem,
            this.toolStripSeparator12,
            this.emuGetRomToolStripMenuItem,
            this.emuPutRomToolStripMenuItem,
            this.emuVerifyRomToolStripMenuItem,
            this.emuUploadCalToolStripMenuItem,
            this.toolStripSeparator13,
            this.emuRealTimeUpdateToolStripMenuItem,
            this.toolEmuOstrichInfo
        });
        this.emulatorToolStripMenuItem.Text = "E&mulator";
        this.emulatorToolStripMenuItem.DropDownOpening += new EventHandler(this.emulatorToolStripMenuItem_DropDownOpening);
        this.emuConnectToolStripMenuItem.Text = "Connect";
        this.emuConnectToolStripMenuItem.Click += new EventHandler(this.emuConnectToolStripMenuItem_Click);
        this.emuGetRomToolStripMenuItem.Text = "Download ROM";
        this.emuGetRomToolStripMenuItem.Click += new EventHandler(this.emuGetRomToolStripMenuItem_Click);
        this.emuPutRomToolStripMenuItem.Enabled = false;
        this.emuPutRomToolStripMenuItem.Text = "Upload ROM";
        this.emuPutRomToolStripMenuItem.Click += new EventHandler(this.emuPutRomToolStripMenuItem_Click);
        this.emuVerifyRomToolStripMenuItem.Enabled = false;
        this.emuVerifyRomToolStripMenuItem.Text = "Verify ROM";
        this.emuVerifyRomToolStripMenuItem.Click += new EventHandler(this.emuVerifyRomToolStripMenuItem_Click);
        this.emuUploadCalToolStripMenuItem.Enabled = false;
        this.emuUploadCalToolStripMenuItem.Text = "Upload calibration";
        this.emuUploadCalToolStripMenuItem.Click += new EventHandler(this.emuUploadCalToolStripMenuItem_Click);
        this.emuRealTimeUpdateToolStripMenuItem.CheckOnClick = true;
        this.emuRealTimeUpdateToolStripMenuItem.Enabled = false;
        this.emuRealTimeUpdateToolStripMenuItem.Text = "Real-time update";
        this.emuRealTimeUpdateToolStripMenuItem.CheckedChanged += new EventHandler(this.emuRealTimeUpdateToolStripMenuItem_CheckedChanged);
        this.toolEmuOstrichInfo.Text = "Emulator info";
        this.toolEmuOstrichInfo.Click += new EventHandler(this.toolEmuOstrichInfo_Click);
        this.datalogToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.dlConnectToolStripMenuItem,
            this.toolStripSeparator10,
            this.dlRecordToolStripMenuItem,
            this.dlPlayToolStripMenuItem,
            this.dlPauseToolStripMenuItem,
            this.dlStopToolStripMenuItem,
            this.dlOpenToolStripMenuItem,
            this.dlSaveToolStripMenuItem,
            this.dlCloseToolStripMenuItem,
            this.dlExporttoolStripMenuItem,
            this.dlAutoSave,
            this.dlTableToolStripMenuItem,
            this.clearDtcToolStripMenuItem,
            this.sensorsSetupToolStripMenuItem,
            this.graphsSetupToolStripMenuItem
        });
        this.datalogToolStripMenuItem.Text = "&Datalogging";
        this.datalogToolStripMenuItem.DropDownOpening += new EventHandler(this.datalogToolStripMenuItem_DropDownOpening);
        this.dlConnectToolStripMenuItem.Enabled = false;
        this.dlConnectToolStripMenuItem.Text = "Connect";
        this.dlConnectToolStripMenuItem.Click += new EventHandler(this.toolDtConnect_Click);
        this.dlRecordToolStripMenuItem.Enabled = false;
        this.dlRecordToolStripMenuItem.Text = "Record";
        this.dlRecordToolStripMenuItem.Click += new EventHandler(this.toolDtRec_Click);
        this.dlPlayToolStripMenuItem.Enabled = false;
        this.dlPlayToolStripMenuItem.Text = "Play";
        this.dlPlayToolStripMenuItem.Click += new EventHandler(this.toolDtPlay_Click);
        this.dlPauseToolStripMenuItem.Enabled = false;
        this.dlPauseToolStripMenuItem.Text = "Pause";
        this.dlPauseToolStripMenuItem.Click += new EventHandler(this.toolDtPause_Click);
        this.dlStopToolStripMenuItem.Enabled = false;
        this.dlStopToolStripMenuItem.Text = "Stop";
        this.dlStopToolStripMenuItem.Click += new EventHandler(this.toolDtStop_Click);
        this.dlOpenToolStripMenuItem.Enabled = false;
        this.dlOpenToolStripMenuItem.Text = "Open log";
        this.dlOpenToolStripMenuItem.Click += new EventHandler(this.toolDtOpen_Click);
        this.dlSaveToolStripMenuItem.Enabled = false;
        this.dlSaveToolStripMenuItem.Text = "Save log";
        this.dlSaveToolStripMenuItem.Click += new EventHandler(this.toolDtSave_Click);
        this.dlCloseToolStripMenuItem.Enabled = false;
        this.dlCloseToolStripMenuItem.Text = "Close log";
        this.dlCloseToolStripMenuItem.Click += new EventHandler(this.toolDtClose_Click);
        this.dlExporttoolStripMenuItem.Enabled = false;
        this.dlExporttoolStripMenuItem.Text = "Export log";
        this.dlExporttoolStripMenuItem.Click += new EventHandler(this.dlExporttoolStripMenuItem_Click);
        this.dlAutoSave.Enabled = false;
        this.dlAutoSave.Text = "Auto save";
        this.dlAutoSave.Click += new EventHandler(this.toolDtAutoSave_Click);
        this.dlTableToolStripMenuItem.CheckOnClick = true;
        this.dlTableToolStripMenuItem.Enabled = false;
        this.dlTableToolStripMenuItem.Text = "Minimal logging table";
        this.dlTableToolStripMenuItem.Click += new EventHandler(this.dlTableToolStripMenuItem_Click);
        this.clearDtcToolStripMenuItem.Enabled = false;
        this.clearDtcToolStripMenuItem.Text = "Clear trouble codes";
        this.clearDtcToolStripMenuItem.Click += new EventHandler(this.clearDtcToolStripMenuItem_Click);
        this.sensorsSetupToolStripMenuItem.Text = "Sensors setup";
        this.sensorsSetupToolStripMenuItem.Click += new EventHandler(this.sensorsSetupToolStripMenuItem_Click);
        this.graphsSetupToolStripMenuItem.Text = "Graph templates";
        this.graphsSetupToolStripMenuItem.Click += new EventHandler(this.graphsSetupToolStripMenuItem_Click);
        this.windowsToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.mdiTitleToolStripMenuItem,
            this.mdiTitleVerticalToolStripMenuItem,
            this.mdiCascadeToolStripMenuItem,
            this.toolStripSeparator23,
            this.mdiTemplate
        });
        this.windowsToolStripMenuItem.Text = "&Window";
        this.mdiTitleToolStripMenuItem.Text = "Tile horizontal";
        this.mdiTitleToolStripMenuItem.Click += new EventHandler(this.mdiTitleToolStripMenuItem_Click);
        this.mdiTitleVerticalToolStripMenuItem.Text = "Tile vertical";
        this.mdiTitleVerticalToolStripMenuItem.Click += new EventHandler(this.mdiTitleVerticalToolStripMenuItem_Click);
        this.mdiCascadeToolStripMenuItem.Text = "Cascade";
        this.mdiCascadeToolStripMenuItem.Click += new EventHandler(this.mdiCascadeToolStripMenuItem_Click);
        this.mdiTemplate.Text = "Windows";
        this.helpToolStripMenuItem1.DropDownItems.AddRange(new ToolStripItem[] {
            this.contentsToolStripMenuItem,
            this.indexToolStripMenuItem,
            this.searchToolStripMenuItem,
            this.toolStripSeparator5,
            this.shortCutKeysToolStripMenuItem,
            this.registerToolStripMenuItem,
            this.checkUpdateToolStripMenuItem,
            this.aboutToolStripMenuItem
        });
        this.helpToolStripMenuItem1.Text = "&Help";
        this.contentsToolStripMenuItem.ShortcutKeys = Keys.F1;
        this.contentsToolStripMenuItem.Text = "&Contents";
        this.contentsToolStripMenuItem.Click += new EventHandler(this.contentsToolStripMenuItem_Click);
        this.indexToolStripMenuItem.Text = "&Index";
        this.searchToolStripMenuItem.Text = "&Search";
        this.searchToolStripMenuItem.Click += new EventHandler(this.searchToolStripMenuItem_Click);
        this.shortCutKeysToolStripMenuItem.Text = "Shortcut keys";
        this.shortCutKeysToolStripMenuItem.Click += new EventHandler(this.shortCutKeysToolStripMenuItem_Click);
        this.registerToolStripMenuItem.Text = "Register";
        this.registerToolStripMenuItem.Click += new EventHandler(this.registerToolStripMenuItem_Click);
        this.checkUpdateToolStripMenuItem.Text = "Check for update";
        this.checkUpdateToolStripMenuItem.Click += new EventHandler(this.checkUpdateToolStripMenuItem_Click);
        this.aboutToolStripMenuItem.Text = "&About";
        this.aboutToolStripMenuItem.Click += new EventHandler(this.aboutToolStripMenuItem_Click);
        this.mainToolStrip.Items.AddRange(new ToolStripItem[] {
            this.newToolStripButton,
            this.openToolStripButton,
            this.saveToolStripButton,
            this.saveAsToolStripButton,
            this.quickSaveToolStripButton,
            this.SnapshotToolStripButton,
            this.closeRomToolStripButton,
            this.toolStripSeparator17,
            this.calImportToolStripButton,
            this.calExportToolStripButton,
            this.toolStripSeparator6,
            this.copyToolStripButton,
            this.pasteToolStripButton,
            this.toolStripSeparator9,
            this.undoToolStripDorpDown,
            this.redoToolStripDorpDown,
            this.toolStripButton1
        });
        this.mainToolStrip.Dock = DockStyle.None;
        this.mainToolStrip.Location = new Point(3, 24);
        this.mainToolStrip.Size = new Size(990, 25);
        this.mainToolStrip.Name = "mainToolStrip";
        this.newToolStripButton.Text = "New";
        this.newToolStripButton.Click += new EventHandler(this.newToolStripButton_Click);
        this.openToolStripButton.Text = "Open";
        this.openToolStripButton.ButtonClick += new EventHandler(this.openToolStripButton_ButtonClick);
        this.saveToolStripButton.Enabled = false;
        this.saveToolStripButton.Text = "Save";
        this.saveToolStripButton.Click += new EventHandler(this.saveToolStripButton_Click);
        this.saveAsToolStripButton.Enabled = false;
        this.saveAsToolStripButton.Text = "Save as";
        this.saveAsToolStripButton.Click += new EventHandler(this.saveAsToolStripButton_Click);
        this.quickSaveToolStripButton.Enabled = false;
        this.quickSaveToolStripButton.Text = "Quick snapshot";
        this.quickSaveToolStripButton.Click += new EventHandler(this.quickSaveToolStripButton_Click);
        this.SnapshotToolStripButton.Text = "Snapshots";
        this.SnapshotToolStripButton.Click += new EventHandler(this.SnapshotToolStripButton_Click);
        this.closeRomToolStripButton.Enabled = false;
        this.closeRomToolStripButton.Text = "Close";
        this.closeRomToolStripButton.Click += new EventHandler(this.closeRomToolStripButton_Click);
        this.calImportToolStripButton.Enabled = false;
        this.calImportToolStripButton.Text = "Import cal";
        this.calImportToolStripButton.Click += new EventHandler(this.calImportToolStripButton_Click);
        this.calExportToolStripButton.Enabled = false;
        this.calExportToolStripButton.Text = "Export cal";
        this.calExportToolStripButton.Click += new EventHandler(this.calExportToolStripButton_Click);
        this.copyToolStripButton.Text = "Copy";
        this.copyToolStripButton.Click += new EventHandler(this.copyToolStripButton_Click);
        this.pasteToolStripButton.Text = "Paste";
        this.pasteToolStripButton.Click += new EventHandler(this.pasteToolStripButton_Click);
        this.undoToolStripDorpDown.Enabled = false;
        this.undoToolStripDorpDown.Text = "Undo";
        this.undoToolStripDorpDown.ButtonClick += new EventHandler(this.undoToolStripDorpDown_ButtonClick);
        this.undoToolStripDorpDown.DropDownOpening += new EventHandler(this.undoToolStripDorpDown_DropDownOpening);
        this.undoToolStripDorpDown.DropDownItemClicked += new ToolStripItemClickedEventHandler(this.undoToolStripDorpDown_DropDownItemClicked);
        this.redoToolStripDorpDown.Enabled = false;
        this.redoToolStripDorpDown.Text = "Redo";
        this.redoToolStripDorpDown.ButtonClick += new EventHandler(this.redoToolStripDorpDown_ButtonClick);
        this.redoToolStripDorpDown.DropDownOpening += new EventHandler(this.redoToolStripDorpDown_DropDownOpening);
        this.redoToolStripDorpDown.DropDownItemClicked += new ToolStripItemClickedEventHandler(this.redoToolStripDorpDown_DropDownItemClicked);
        this.toolStripButton1.Text = "Settings";
        this.toolStripButton1.Click += new EventHandler(this.toolStripButton1_Click);
        this.viewToolStrip.Items.AddRange(new ToolStripItem[] {
            this.tablesToolStripButton,
            this.parametersToolStripButton,
            this.displayToolStripButton,
            this.sensorToolStripButton,
            this.graphsToolStripButton,
            this.errorToolStripButton,
            this.commErrorToolStripButton
        });
        this.viewToolStrip.Dock = DockStyle.None;
        this.viewToolStrip.Location = new Point(3, 74);
        this.viewToolStrip.Size = new Size(580, 25);
        this.viewToolStrip.Name = "viewToolStrip";
        this.tablesToolStripButton.Text = "Tables";
        this.tablesToolStripButton.Click += new EventHandler(this.tablesToolStripButton_Click);
        this.parametersToolStripButton.Text = "Parameters";
        this.parametersToolStripButton.Click += new EventHandler(this.parametersToolStripButton_Click);
        this.displayToolStripButton.Text = "Display";
        this.displayToolStripButton.Click += new EventHandler(this.displayToolStripButton_Click);
        this.sensorToolStripButton.Text = "Sensors";
        this.sensorToolStripButton.Click += new EventHandler(this.sensorToolStripButton_Click);
        this.graphsToolStripButton.Text = "Graphs";
        this.graphsToolStripButton.Click += new EventHandler(this.graphsToolStripButton_Click);
        this.errorToolStripButton.Text = "Error codes";
        this.errorToolStripButton.Click += new EventHandler(this.errorToolStripButton_Click);
        this.commErrorToolStripButton.Text = "Comm errors";
        this.commErrorToolStripButton.Click += new EventHandler(this.commErrorToolStripButton_Click);
        this.dataloggingToolStrip.Items.AddRange(new ToolStripItem[] {
            this.toolDtConnect,
            this.toolDtRec,
            this.toolStripSeparator21,
            this.toolDtOpen,
            this.toolDtSave,
            this.toolDtClose,
            this.toolStripSeparator15,
            this.toolDtPlayBack,
            this.toolDtPlay,
            this.DatalogExtraButton,
            this.toolDtPause,
            this.toolDtStop,
            this.toolStripSeparator22,
            this.toolDtPeakMax,
            this.toolDtPeakClear,
            this.toolDtAutoSave,
            this.dtToolStripSeparator2,
            this.toolDtDuration,
            this.toolStripSeparator11
        });
        this.dataloggingToolStrip.Dock = DockStyle.None;
        this.dataloggingToolStrip.Location = new Point(3, 49);
        this.dataloggingToolStrip.Size = new Size(1060, 25);
        this.dataloggingToolStrip.Name = "dataloggingToolStrip";
        this.toolDtConnect.Enabled = false;
        this.toolDtConnect.Text = "Connect";
        this.toolDtConnect.Click += new EventHandler(this.toolDtConnect_Click);
        this.toolDtRec.Enabled = false;
        this.toolDtRec.Text = "Record";
        this.toolDtRec.Click += new EventHandler(this.toolDtRec_Click);
        this.toolDtOpen.Enabled = false;
        this.toolDtOpen.Text = "Open log";
        this.toolDtOpen.Click += new EventHandler(this.toolDtOpen_Click);
        this.toolDtSave.Enabled = false;
        this.toolDtSave.Text = "Save log";
        this.toolDtSave.Click += new EventHandler(this.toolDtSave_Click);
        this.toolDtSave.MouseEnter += new EventHandler(this.toolDtSave_MouseEnter);
        this.toolDtClose.Enabled = false;
        this.toolDtClose.Text = "Close log";
        this.toolDtClose.Click += new EventHandler(this.toolDtClose_Click);
        this.toolDtPlayBack.Enabled = false;
        this.toolDtPlayBack.Text = "Play back";
        this.toolDtPlayBack.Click += new EventHandler(this.toolDtPlayBack_Click);
        this.toolDtPlay.Enabled = false;
        this.toolDtPlay.Text = "Play";
        this.toolDtPlay.Click += new EventHandler(this.toolDtPlay_Click);
        this.DatalogExtraButton.Enabled = false;
        this.DatalogExtraButton.Text = "Step";
        this.DatalogExtraButton.Click += new EventHandler(this.toolStripButton_0_Click);
        this.toolDtPause.Enabled = false;
        this.toolDtPause.Text = "Pause";
        this.toolDtPause.Click += new EventHandler(this.toolDtPause_Click);
        this.toolDtStop.Enabled = false;
        this.toolDtStop.Text = "Stop";
        this.toolDtStop.Click += new EventHandler(this.toolDtStop_Click);
        this.toolDtPeakMax.Enabled = false;
        this.toolDtPeakMax.Text = "Peak";
        this.toolDtPeakMax.Click += new EventHandler(this.toolDtPeakMax_Click);
        this.toolDtPeakClear.Enabled = false;
        this.toolDtPeakClear.Text = "Clear peak";
        this.toolDtPeakClear.Click += new EventHandler(this.toolDtPeakClear_Click);
        this.toolDtAutoSave.Enabled = false;
        this.toolDtAutoSave.Text = "Auto save";
        this.toolDtAutoSave.Click += new EventHandler(this.toolDtAutoSave_Click);
        this.dtToolStripSeparator2.Visible = false;
        this.toolDtDuration.Visible = false;
        this.statusStrip.Items.AddRange(new ToolStripItem[] {
            this.statusRomFileName,
            this.statusRomTitle,
            this.statusRomVersion,
            this.statusRomInfo,
            this.statusModified,
            this.statusEmulator,
            this.statusDatalogging,
            this.stutasEmulatorProgress,
            this.statusWB
        });
        this.statusStrip.Name = "statusStrip";
        this.statusEmulator.Text = "Emulator: Disconnected";
        this.statusDatalogging.Text = "Datalogging: Disconnected";
        this.stutasEmulatorProgress.Visible = false;
        base.AutoScaleDimensions = new SizeF(6f, 13f);
        base.AutoScaleMode = AutoScaleMode.Font;
        base.ClientSize = new Size(1016, 734);
        base.Controls.Add(this.toolStripPanelLeft);
        base.Controls.Add(this.toolStripPanelRight);
        base.Controls.Add(this.toolStripPanelTop);
        base.Controls.Add(this.toolStripPanelBottom);
        base.Controls.Add(this.statusStrip);
        base.IsMdiContainer = true;
        base.KeyPreview = true;
        base.MainMenuStrip = this.mdiMenuStrip;
        base.Name = "FrmMain";
        base.Text = "galroVex";
        base.Load += new EventHandler(this.FrmMain_Load);
        base.FormClosing += new FormClosingEventHandler(this.FrmMain_FormClosing);
        base.KeyDown += new KeyEventHandler(this.FrmMain_KeyDown);
        base.PreviewKeyDown += new PreviewKeyDownEventHandler(this.FrmMain_PreviewKeyDown);
        this.mdiMenuStrip.ResumeLayout(false);
        this.mdiMenuStrip.PerformLayout();
        this.mainToolStrip.ResumeLayout(false);
        this.mainToolStrip.PerformLayout();
        this.viewToolStrip.ResumeLayout(false);
        this.viewToolStrip.PerformLayout();
        this.dataloggingToolStrip.ResumeLayout(false);
        this.dataloggingToolStrip.PerformLayout();
        this.statusStrip.ResumeLayout(false);
        this.statusStrip.PerformLayout();
        this.toolStripPanelTop.ResumeLayout(false);
        this.toolStripPanelTop.PerformLayout();
        this.toolStripPanelLeft.ResumeLayout(false);
        this.toolStripPanelLeft.PerformLayout();
        this.toolStripPanelRight.ResumeLayout(false);
        this.toolStripPanelRight.PerformLayout();
        this.toolStripPanelBottom.ResumeLayout(false);
        this.toolStripPanelBottom.PerformLayout();
        base.ResumeLayout(false);
        base.PerformLayout();
    }
}
