/*
 * The main MDI window of an ECU tuning program. It holds the menus, tool strips and status labels,
 * and creates and cross-wires the shared settings, ROM data store, undo logger, emulator, datalog
 * and calibration controllers. FrmMain_Load creates the license manager and runs a modal loading
 * dialog; only if that returns OK and the license checks pass are the start-up windows and files
 * opened. Live records arrive through PostLiveData and are checked on the UI thread, where a
 * map-table index past the last column is clamped and the user may be warned. Emulator menu items
 * and emulator settings are forced according to which license features are enabled.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using galroVex.Data;
using galroVex.galroVexWeb;
using galroVex.Properties;

internal partial class FrmMain : Form
{
    /// <summary>
    /// Built from the executable's folder with a backslash separator, so the help file is expected
    /// beside the program.
    /// </summary>
    public string HelpFilePath = Application.StartupPath + "\\galroVex.chm";

    public FrmDataDisplay DataDisplayForm;

    public FrmGridChart GridChartForm;

    public frmDataGrid DataGridForm;

    public frmErrorCodes ErrorCodesForm;

    public galroVex.frmDatalogGraphs DatalogGraphsForm;

    public frmCommErrors CommErrorsForm;

    public frmParameters ParametersForm;

    /// <summary>
    /// Points at this form. It is kept in a field because the controllers take the main form by
    /// ref, and a field can be passed by ref where 'this' cannot.
    /// </summary>
    private FrmMain MainForm;

    private frmChartTemplates ChartTemplatesForm;

    private frmSensorSetup SensorSetupForm;

    private frmSettings SettingsForm;

    private frmTpsCalc TpsCalcForm;

    private frmIgnitionSync IgnitionSyncForm;

    private frmInjectorCal InjectorCalForm;

    private frmBoostTableSetup BoostTableSetupForm;

    private frmMapScalarBst MapScalarBstForm;

    private frmShortKeys ShortKeysForm;

    private frmBaseMap BaseMapForm;

    private frmRpmScalar RpmScalarForm;

    private frmAlphanScalar AlphanScalarForm;

    private frmQuickSave QuickSaveForm;

    private frmCopyScalar CopyScalarForm;

    private frmBurner BurnerForm;

    private frmOstrichInfo OstrichInfoForm;

    private frmDatalogAutoSave DatalogAutoSaveForm;

    private frmMapScalarTPS MapScalarTpsForm;

    private frmMapScalarNa MapScalarNaForm;

    private frmQuickAdjust QuickAdjustForm;

    private frmGearLearn GearLearnForm;

    private frmCopyMaps CopyMapsForm;

    /// <summary>
    /// Appended to the license message suffix in FrmMain_Load as " r" plus this number.
    /// </summary>
    public int FirmwareRevision = 17;

    private SharedState SharedState;

    private DatalogController DatalogController;

    /// <summary>
    /// The ROM and calibration data store that opens .bin and .cal files. Most controllers receive
    /// it by ref and register back with it.
    /// </summary>
    private EcuDataStore TuneManager;

    public AppConfig AppSettings;

    private ConnectionSettings ViewController;

    private EmulatorController EmulatorController;

    private CalibrationController CalibrationController;

    private LoggerService LoggerService;

    /// <summary>
    /// Built in InitializeControllers and hosted in the datalogging tool strip.
    /// </summary>
    private TrackBar TimelineTrackBar;

    internal LicenseManager LicenseManager;

    private ToolsHelper ToolsHelper;

    private bool IsWorking;

    private Service WebService;

    private BackgroundWorker BackgroundLoader;

    /// <summary>
    /// Set to true by the first overflow message of any kind. Nothing shown here clears it, so each
    /// later overflow is clamped without a message.
    /// </summary>
    private bool OverflowWarningShown;

    private IContainer Components;

    private MenuStrip mdiMenuStrip;

    private ToolStripMenuItem viewToolStripMenuItem;

    private ToolStripMenuItem datalogToolStripMenuItem;

    private ToolStripMenuItem emulatorToolStripMenuItem;

    private ToolStripMenuItem windowsToolStripMenuItem;

    private ToolStripPanel toolStripPanelLeft;

    private ToolStripPanel toolStripPanelTop;

    private ToolStripPanel toolStripPanelBottom;

    private ToolStripPanel toolStripPanelRight;

    private ToolStripMenuItem tablesToolStripMenuItem;

    private ToolStripMenuItem parametersToolStripMenuItem;

    private ToolStripMenuItem errorToolStripMenuItem;

    private ToolStripMenuItem dlOpenToolStripMenuItem;

    private ToolStripMenuItem dlSaveToolStripMenuItem;

    private ToolStripMenuItem dlCloseToolStripMenuItem;

    private ToolStripMenuItem fileToolStripMenuItem1;

    private ToolStripMenuItem newToolStripMenuItem;

    private ToolStripMenuItem openToolStripMenuItem;

    private ToolStripMenuItem saveToolStripMenuItem;

    private ToolStripMenuItem saveAsToolStripMenuItem;

    private ToolStripSeparator toolStripSeparator1;

    private ToolStripMenuItem editToolStripMenuItem1;

    private ToolStripMenuItem undoToolStripMenuItem;

    private ToolStripMenuItem redoToolStripMenuItem;

    private ToolStripSeparator toolStripSeparator3;

    private ToolStripMenuItem copyToolStripMenuItem;

    private ToolStripMenuItem pasteToolStripMenuItem;

    private ToolStripMenuItem displayToolStripMenuItem;

    private ToolStripMenuItem sensorsToolStripMenuItem;

    private ToolStripMenuItem emuGetRomToolStripMenuItem;

    private ToolStripMenuItem emuPutRomToolStripMenuItem;

    private ToolStripMenuItem emuVerifyRomToolStripMenuItem;

    private ToolStripMenuItem emuUploadCalToolStripMenuItem;

    private ToolStripMenuItem helpToolStripMenuItem1;

    private ToolStripMenuItem contentsToolStripMenuItem;

    private ToolStripMenuItem indexToolStripMenuItem;

    private ToolStripMenuItem searchToolStripMenuItem;

    private ToolStripSeparator toolStripSeparator5;

    private ToolStripMenuItem aboutToolStripMenuItem;

    private ToolStripMenuItem graphsToolStripMenuItem;

    private ToolStripMenuItem closeRomToolStripMenuItem;

    private ToolStripMenuItem optionsToolStripMenuItem;

    private ToolStripMenuItem followVtecToolStripMenuItem;

    private ToolStripSeparator toolStripSeparator7;

    private ToolStripMenuItem showNATablesToolStripMenuItem;

    private ToolStripMenuItem show17barTablesToolStripMenuItem;

    private ToolStripMenuItem show25BarTablesToolStripMenuItem;

    private ToolStripMenuItem followSecondaryMenuItem;

    private ToolStripMenuItem show3barToolStripMenuItem;

    private ToolStripSeparator toolStripSeparator8;

    private ToolStripMenuItem settingsToolStripMenuItem;

    private ToolStripMenuItem dlConnectToolStripMenuItem;

    private ToolStripSeparator toolStripSeparator10;

    private ToolStripMenuItem dlRecordToolStripMenuItem;

    private StatusStrip statusStrip;

    private ToolStripStatusLabel statusRomFileName;

    private ToolStripStatusLabel statusRomTitle;

    private ToolStripStatusLabel statusRomVersion;

    private ToolStripStatusLabel statusRomInfo;

    private ToolStripStatusLabel statusModified;

    private ToolStripStatusLabel statusEmulator;

    private ToolStripMenuItem sensorsSetupToolStripMenuItem;

    private ToolStripMenuItem dlPlayToolStripMenuItem;

    private ToolStripMenuItem dlPauseToolStripMenuItem;

    private ToolStripMenuItem dlStopToolStripMenuItem;

    private ToolStripStatusLabel statusDatalogging;

    private ToolStripMenuItem emuConnectToolStripMenuItem;

    private ToolStripSeparator toolStripSeparator12;

    private ToolStripSeparator toolStripSeparator13;

    private ToolTip MainToolTip;

    private ToolStripProgressBar stutasEmulatorProgress;

    private ToolStripMenuItem commErrorsToolStripMenuItem;

    private ToolStripMenuItem graphsSetupToolStripMenuItem;

    private ToolStripMenuItem chipBurnerToolStripMenuItem;

    private ToolStripMenuItem writeChipToolStripMenuItem;

    private ToolStripMenuItem verifyChipToolStripMenuItem1;

    private ToolStripSeparator toolStripSeparator14;

    private ToolStripMenuItem mruToolStripMenuItem;

    private ToolStripSeparator toolStripSeparator4;

    private ToolStripMenuItem exitToolStripMenuItem1;

    private ToolStripMenuItem openLastToolStripMenuItem;

    private ToolStrip viewToolStrip;

    private ToolStripButton commErrorToolStripButton;

    private ToolStripButton tablesToolStripButton;

    private ToolStripButton errorToolStripButton;

    private ToolStripButton parametersToolStripButton;

    private ToolStripButton graphsToolStripButton;

    private ToolStripMenuItem emuRealTimeUpdateToolStripMenuItem;

    private ToolStripButton sensorToolStripButton;

    private ToolStripButton displayToolStripButton;

    private ToolStripMenuItem importExportToolStripMenuItem;

    private ToolStripMenuItem importTablesToolStripMenuItem;

    private ToolStripMenuItem importCalibrationToolStripMenuItem;

    private ToolStripSeparator toolStripSeparator16;

    private ToolStripMenuItem exportTableToolStripMenuItem;

    private ToolStripMenuItem exportCalibrationToolStripMenuItem;

    private ToolStripSeparator toolStripSeparator2;

    private ToolStripMenuItem smartTrackTool;

    private ToolStripMenuItem registerToolStripMenuItem;

    private ToolStripMenuItem toolsToolStripMenuItem;

    private ToolStripMenuItem tPSCalibrationToolStripMenuItem;

    private ToolStripMenuItem ignitionSyncToolStripMenuItem;

    private ToolStripMenuItem snapshotToolStripMenuItem;

    private ToolStripMenuItem loadScalarSetupToolStripMenuItem;

    private ToolStripMenuItem killInjectorsToolStripMenuItem;

    private ToolStripMenuItem dlExporttoolStripMenuItem;

    private ToolStripMenuItem fueldisplayToolStripMenuItem;

    private ToolStripMenuItem rawFuelValueToolStripMenuItem;

    private ToolStripMenuItem injectorDurationToolStripMenuItem;

    private ToolStripMenuItem estDutyCylceToolStripMenuItem;

    private ToolStripMenuItem useSecMapsToolStripMenuItem;

    private ToolStripSeparator toolStripSeparator19;

    private ToolStripMenuItem useHighCamToolStripMenuItem;

    private ToolStripSeparator toolStripSeparator20;

    private ToolStripMenuItem shortCutKeysToolStripMenuItem;

    private ToolStripMenuItem saveQuickToolStripMenuItem;

    private ToolStripMenuItem nATablesToolStripMenuItem;

    private ToolStripMenuItem boostScalarToolStripMenuItem;

    private ToolStripMenuItem InjectorCalToolStripMenuItem;

    private ToolStripMenuItem bstTablesToolStripMenuItem;

    private ToolStripMenuItem clearDtcToolStripMenuItem;

    private ToolStripMenuItem rpmScalarToolStripMenuItem;

    private ToolStripSeparator toolStripSeparator18;

    private ToolStripMenuItem copyPrimaryMapsToSecondaryMapsToolStripMenuItem;

    private ToolStripMenuItem copySecondaryMapsToPrimaryMapsToolStripMenuItem;

    private ToolStripMenuItem checkUpdateToolStripMenuItem;

    private ToolStripMenuItem mapTrialMToolStripMenuItem;

    private ToolStripMenuItem TrialEnableToolStripMenuItem;

    private ToolStripMenuItem clearToolStripMenuItem;

    private ToolStripButton toolStripButton1;

    private ToolStripButton SnapshotToolStripButton;

    private ToolStrip mainToolStrip;

    private ToolStripButton newToolStripButton;

    private ToolStripSplitButton openToolStripButton;

    private ToolStripButton saveToolStripButton;

    private ToolStripButton saveAsToolStripButton;

    private ToolStripButton quickSaveToolStripButton;

    private ToolStripButton closeRomToolStripButton;

    private ToolStripSeparator toolStripSeparator17;

    private ToolStripButton calImportToolStripButton;

    private ToolStripButton calExportToolStripButton;

    private ToolStripSeparator toolStripSeparator6;

    private ToolStripButton copyToolStripButton;

    private ToolStripButton pasteToolStripButton;

    private ToolStripSeparator toolStripSeparator9;

    private ToolStripSplitButton undoToolStripDorpDown;

    private ToolStripSplitButton redoToolStripDorpDown;

    private ToolStrip dataloggingToolStrip;

    private ToolStripButton toolDtOpen;

    private ToolStripButton toolDtClose;

    private ToolStripSeparator toolStripSeparator15;

    private ToolStripButton toolDtPlayBack;

    private ToolStripButton toolDtPlay;

    private ToolStripButton DatalogExtraButton;

    private ToolStripButton toolDtPause;

    private ToolStripButton toolDtStop;

    private ToolStripSeparator dtToolStripSeparator2;

    private ToolStripLabel toolDtDuration;

    private ToolStripSeparator toolStripSeparator11;

    private ToolStripMenuItem readChipToolStripMenuItem;

    private ToolStripMenuItem dlTableToolStripMenuItem;

    private ToolStripMenuItem copyScalarsToolStripMenuItem;

    private ToolStripMenuItem rpmScalarsToolStripMenuItem;

    private ToolStripMenuItem mapScalarsToolStripMenuItem;

    private ToolStripButton toolDtConnect;

    private ToolStripButton toolDtRec;

    private ToolStripSeparator toolStripSeparator21;

    private ToolStripButton toolDtSave;

    private ToolStripSeparator toolStripSeparator22;

    private ToolStripButton toolDtPeakMax;

    private ToolStripButton toolDtPeakClear;

    private ToolStripMenuItem mdiTitleToolStripMenuItem;

    private ToolStripMenuItem mdiTitleVerticalToolStripMenuItem;

    private ToolStripMenuItem mdiCascadeToolStripMenuItem;

    private ToolStripSeparator toolStripSeparator23;

    private ToolStripMenuItem mdiTemplate;

    private ToolStripMenuItem alphanScalarMenuItem;

    private ToolStripMenuItem tpsScalarToolStripItem;

    private ToolStripMenuItem toolEmuOstrichInfo;

    private ToolStripMenuItem saveAsBinToolStripMenuItem;

    private ToolStripButton toolDtAutoSave;

    private ToolStripMenuItem gearLearnToolStripMenuItem;

    private ToolStripMenuItem killFPtoolStripMenuItem;

    private ToolStripMenuItem drainFPtoolStripMenuItem;

    private ToolStripStatusLabel statusWB;

    private ToolStripMenuItem dlAutoSave;

    /// <summary>
    /// Supplies the tool strip positions saved under each strip's Name. The strip's current
    /// location is passed as the fallback.
    /// </summary>
    private ResourceCache ResourceCache = new ResourceCache();

    public FrmMain()
    {
        // Must run first: the tool strips whose positions are restored below are created here.
        InitializeComponent();
        // The tool strips go back where they were when the window last closed.
        foreach (ToolStrip strip in new ToolStrip[] { mainToolStrip, dataloggingToolStrip, viewToolStrip })
        {
            strip.Location = ResourceCache.LoadLocation(strip.Name, strip.Location);
        }
        // Assigned before any controller is built, because InitializeControllers passes this field
        // by ref.
        MainForm = this;
        // Turns off the Windows Forms check that throws when a control is used from a thread other
        // than the one that created it.
        CheckForIllegalCrossThreadCalls = false;
        base.HandleCreated += FrmMain_HandleCreated;
        base.HandleDestroyed += FrmMain_HandleDestroyed;
    }

    private void FrmMain_Load(object sender, EventArgs e)
    {
        LicenseManager = new LicenseManager();
        // The suffix is the assembly version followed by " r" and FirmwareRevision, so revision 17
        // gives a suffix ending in " r17".
        LicenseManager.MessageSuffix = Assembly.GetExecutingAssembly().GetName().Version+ " r"+FirmwareRevision;
        // If the license manager asks for shutdown while it is being created, loading stops here.
        // The loading dialog is not shown and no files are opened.
        if (LicenseManager.ShutdownRequested)
        {
            return;
        }
        statusRomFileName.Text = null;
        WindowState = FormWindowState.Maximized;
        frmLoading frmLoading = new frmLoading(this);
        // The main window stays disabled while the modal loading dialog runs. frmLoading receives
        // this form so it can work with it.
        Enabled = false;
        DialogResult dialogResult = frmLoading.ShowDialog();
        if (dialogResult == DialogResult.OK)
        {
            Text = "galroVex PRI edition(" + LicenseManager.GetEditionInfo() + ")";
            // The datalogger edition opens the start-up files without a license check. Every other
            // edition needs ShouldCheckLicense to return true, otherwise the application exits.
            if (LicenseManager.GetVersion() == galroVexVersions.datalogger)
            {
                OpenStartupFiles();
            }
            else if (LicenseManager.ShouldCheckLicense())
            {
                OpenStartupFiles();
            }
            else
            {
                Application.Exit();
            }
        }
        else
        {
            Application.Exit();
        }
        frmLoading.Dispose();
        frmLoading = null;
        // Forces a collection after the loading dialog has been disposed and its reference
        // dropped.
        GC.Collect(3, GCCollectionMode.Forced);
    }

    public void OpenStartupFiles()
    {
        // Calling the click handlers with null sender and args opens the tables, sensor and
        // display windows as if the buttons had been pressed, so those handlers must not use their
        // arguments.
        tablesToolStripButton_Click(null, null);
        sensorToolStripButton_Click(null, null);
        displayToolStripButton_Click(null, null);
        UpdateToolStripState();

        // The first element is the executable's own path. Its extension is neither .bin nor .cal,
        // so it matches no branch below.
        string[] commandLineArgs = Environment.GetCommandLineArgs();
        foreach (string fileName in commandLineArgs)
        {
            FileInfo fileInfo = new FileInfo(fileName);
            // A .bin argument is opened only if the file exists and feature const_6 is enabled.
            // Several .bin arguments are opened one after another. romFilePath records the file's
            // folder.
            if (fileInfo.Extension == ".bin" && LicenseManager.IsFeatureEnabled(FeatureFlag.const_6) && fileInfo.Exists)
            {
                Settings.Default.romFilePath = fileInfo.Directory.ToString();
                TuneManager.OpenFile(fileInfo.FullName);
            }
            // A .cal argument is opened and the method returns at once. Later arguments, the
            // reopen of the last file and the locked dt.cal step below are all skipped.
            if (fileInfo.Extension == ".cal" && fileInfo.Exists)
            {
                Settings.Default.romFilePath = fileInfo.Directory.ToString();
                TuneManager.OpenCalFile(fileInfo.FullName);
                return;
            }
        }
        // Reopens the first recent-file entry when bool_9 and feature const_11 are both set.
        // string_0 needs at least one element at this point.
        if (AppSettings.bool_9 && LicenseManager.IsFeatureEnabled(FeatureFlag.const_11) && AppSettings.string_0[0] !=  string.Empty)
        {
            TuneManager.OpenFile(AppSettings.string_0[0]);
        }
        // Locked builds load settings\dt.cal when it exists and label both the title and the file
        // name "Saved". The datalog connect menu item and button are enabled even when the file is
        // missing.
        if (LicenseManager.IsFeatureEnabled(FeatureFlag.Locked))
        {
            FileInfo dtCalFile = new FileInfo(Application.StartupPath + "\\settings\\dt.cal");
            if (dtCalFile.Exists)
            {
                TuneManager.OpenCalFile(Application.StartupPath + "\\settings\\dt.cal");
                TuneManager.ShowRomTitle("Saved");
                TuneManager.ShowRomFileName("Saved");
            }
            dtCalFile = null;
            dlConnectToolStripMenuItem.Enabled = true;
            toolDtConnect.Enabled = true;
        }
    }

    public void InitializeControllers()
    {
        try
        {
            // Both AppSettings handlers are attached before Load is called.
            AppSettings = new AppConfig();
            AppSettings.RecentFilesChanged += RebuildMruMenus;
            AppSettings.SettingsChanged += UpdateWidebandStatus;
            if (!AppSettings.Load())
            {
                Application.Exit();
            }
            // LicenseManager is created in FrmMain_Load, so this method can only run after that
            // point. The store receives both the settings and the license manager by ref.
            TuneManager = new EcuDataStore(ref AppSettings, ref LicenseManager);
            TuneManager.RomTitleChanged += ApplyRomTitle;
            TuneManager.RomFileNameChanged += ApplyRomFileName;
            TuneManager.RomChanged += RefreshRomState;
            // The license manager and the data store each hold the other. AppSettings.Initialize
            // also needs the store, so the order here is settings, then store, then these
            // back-links.
            LicenseManager.SetStatusReporter(ref TuneManager);
            AppSettings.Initialize(ref TuneManager);
            // The logger is built around the store, and the store gets the logger back only at
            // TuneManager.Initialize, after ViewController and ToolsHelper also exist.
            LoggerService = new LoggerService(TuneManager);
            LoggerService.HistoryChanged += UpdateUndoRedoStatus;
            SharedState = new SharedState();
            Resize += FrmMain_Resize;
            ToolsHelper = new ToolsHelper();
            ToolsHelper.Initialize(ref TuneManager);
            ViewController = new ConnectionSettings();
            // The emulator and datalog controllers get ViewController here, before
            // ViewController.Initialize wires it to them. ViewController must therefore be created
            // first and configured afterwards.
            EmulatorController = new EmulatorController(ref TuneManager, ref AppSettings, ref ViewController, ref MainForm, ref SharedState);
            DatalogController = new DatalogController(ref TuneManager, ref AppSettings, ref ViewController, ref MainForm, ref SharedState);
            TuneManager.Initialize(ref LoggerService, ref ViewController, ref ToolsHelper);
            ViewController.Initialize(ref TuneManager, ref AppSettings, ref EmulatorController, ref SharedState, ref MainForm);
            ViewController.StateChanged += ApplyDataloggingState;
            ViewController.DurationChanged += ApplyDurationChange;
            ViewController.SampleReceived += ReportPlaybackPosition;
            EmulatorController.StateChanged += ReportEmulatorState;
            EmulatorController.Progress += ReportEmulatorProgress;
            // The store is told about the emulator and calibration controllers only after each is
            // built, because both constructors or initializers take the store itself.
            TuneManager.SetEmulatorController(ref EmulatorController);
            CalibrationController = new CalibrationController();
            CalibrationController.Initialize(ref TuneManager, ref AppSettings, ref ViewController);
            TuneManager.SetCalibrationController(ref CalibrationController);
            TimelineTrackBar = new TrackBar();
            TimelineTrackBar.AutoSize = false;
            TimelineTrackBar.TickStyle = TickStyle.None;
            TimelineTrackBar.Width = 150;
            TimelineTrackBar.Height = 15;
            // The arrow keys move the timeline by 2 and Page Up or Page Down by 100, in the
            // trackbar's own units.
            TimelineTrackBar.SmallChange = 2;
            TimelineTrackBar.LargeChange = 100;
            TimelineTrackBar.BackColor = SystemColors.ControlLightLight;
            TimelineTrackBar.Scroll += TimelineTrackBar_Scroll;
            // Both recent-file menus are filled once here. Later rebuilds go through the
            // RecentFilesChanged handler attached above.
            RebuildRecentFilesMenu();
            // A ToolStripControlHost lets a plain TrackBar sit inside a tool strip. AutoSize is
            // off so that the height of 20 is kept.
            ToolStripControlHost toolStripControlHost = new ToolStripControlHost(TimelineTrackBar);
            toolStripControlHost.AutoSize = false;
            toolStripControlHost.Height = 20;
            dataloggingToolStrip.Items.Add(toolStripControlHost);
            // "Open last" is enabled only when the first recent-file entry is not empty.
            openLastToolStripMenuItem.Enabled = AppSettings.string_0[0] != string.Empty;
            viewToolStrip.Visible = AppSettings.bool_4;
            mdiMenuStrip.Location = new Point(0, 0);
            // When bool_35 is set, bool_32 is forced on at start-up.
            if (AppSettings.bool_35)
            {
                AppSettings.bool_32 = true;
            }
            // The peak display flag is reset to off on every start.
            Settings.Default.dtPeakShown = false;
        }
        catch (Exception)
        {
            // Any exception during set-up shows a request to restart, in English and in Russian,
            // and then asks the application to exit.
            MessageBox.Show(" Just restart galroVex!" + " Перезапустите galroVex!");
            Application.Exit();
        }
    }

    /// <summary>
    /// Can be called from any thread. BeginInvoke queues HandleMapOverflow on the UI thread and
    /// returns without waiting, so the caller goes on before the check has run.
    /// </summary>
    public void PostLiveData(ref ConfigRecord record)
    {
        try
        {
            ConfigRefHandler method = HandleMapOverflow;
            // If queuing throws, for example when the window handle does not exist yet, the
            // exception is ignored and that record goes unchecked.
            BeginInvoke(method, record);
        }
        catch
        {
        }
    }

    /// <summary>
    /// Checks whether a live record's index (LoadColumn) has run past the last column of the map table.
    /// If it has, the user may be warned and the index is clamped.
    /// </summary>
    private void HandleMapOverflow(ref ConfigRecord record)
    {
        // The warning is shown at most once, because nothing shown here resets the flag; the clamp
        // at the end runs for every overflowing record.
        // The valid indexes run from 0 to count - 1. For a count of 24, an index of 24 or above
        // counts as overflow.
        if (record.LoadColumn > TuneManager.AppSettings.GetLoadColumnCount() - 1)
        {
            // Messages in this branch appear only when the index is above 23, no warning has been
            // shown yet, and the edition is not datalogger. For example, with a column count of 20
            // and an index of 21, the index is clamped to 19 and no message appears.
            if (!TuneManager.IsTpsIndexed())
            {
                if (record.LoadColumn > 23 && !OverflowWarningShown && TuneManager.class6_0.GetVersion() != galroVexVersions.datalogger)
                {
                    // A raw pressure below column 0's raw load byte means the lookup fell off the
                    // low end of the table. Any other overflow is treated as past the last column.
                    if (record.ManifoldPressure < TuneManager.GetLoadByte(0))
                    {
                        OverflowWarningShown = true;
                        // The offered new column-1 value is three raw steps below the current
                        // load. For a raw ManifoldPressure of 50, the value shown and written is
                        // GetMapLoad(47).
                        DialogResult dialogResult = MessageBox.Show("Overflow happen on table lookup. Possible cause current mbar is lower then mbar column1." + Environment.NewLine + "Current mbar is " + TuneManager.GetMapLoad(record.ManifoldPressure) + " and colomn 1 load index is " + TuneManager.GetLoad(0) + Environment.NewLine + "Would like to lower column 1 mbar to " + TuneManager.GetMapLoad(record.ManifoldPressure - 3) + "?", "galroVex", MessageBoxButtons.YesNo, MessageBoxIcon.Hand);
                        if (dialogResult == DialogResult.Yes)
                        {
                            int column1Load = TuneManager.GetMapLoad(record.ManifoldPressure - 3);
                            TuneManager.SetLoad(0, column1Load);
                            // After column 1 is changed, RefreshTables is called.
                            TuneManager.RefreshTables();
                        }
                    }
                    else
                    {
                        OverflowWarningShown = true;
                        MessageBox.Show("Overflow caused at the end of the table. current load higer then load of last column");
                    }
                }
            }
            else if (!OverflowWarningShown)
            {
                // This branch runs when IsTpsIndexed returns true, and shows its own message.
                OverflowWarningShown = true;
                MessageBox.Show("Overflow happened no table lookup. please set tps range(loading indexing) properly");
            }
            // The index is clamped to one below AppSettings.GetLoadColumnCount(), so later lookups stay
            // inside the table.
            record.LoadColumn = (byte)(AppSettings.GetLoadColumnCount() - 1);
        }
    }

    /// <summary>
    /// Both menus are rebuilt from scratch, and empty entries are skipped. Each path gets two
    /// separate items because a ToolStripItem can belong to only one owner collection at a time.
    /// </summary>
    private void RebuildRecentFilesMenu()
    {
        mruToolStripMenuItem.DropDownItems.Clear();
        openToolStripButton.DropDownItems.Clear();
        for (int i = 0; i < AppSettings.string_0.Length; i++)
        {
            if (!(AppSettings.string_0[i] != string.Empty))
            {
                continue;
            }
            ToolStripMenuItem mruItem = new ToolStripMenuItem();
            // The item text is the full stored path. Both items share the same click handler.
            mruItem.Text = AppSettings.string_0[i];
            mruItem.Click += OpenRecentRomMenuItemClick;
            ToolStripMenuItem openButtonItem = new ToolStripMenuItem();
            openButtonItem.Text = AppSettings.string_0[i];
            openButtonItem.Click += OpenRecentRomMenuItemClick;
            mruToolStripMenuItem.DropDownItems.Add(mruItem);
            openToolStripButton.DropDownItems.Add(openButtonItem);
        }
    }

    private void UpdateEmulatorMenuState()
    {
        // Runs first because it may change the emulator settings and the enabled state of the
        // whole emulator menu before the individual items are set.
        ApplyEmulatorMode();
        // The single & always calls both GetConnected and IsRomLoaded. Every item also needs feature
        // const_15.
        emuPutRomToolStripMenuItem.Enabled = (EmulatorController.GetConnected() & TuneManager.IsRomLoaded() && LicenseManager.IsFeatureEnabled(FeatureFlag.const_15));
        emuRealTimeUpdateToolStripMenuItem.Enabled = (EmulatorController.GetConnected() & TuneManager.IsRomLoaded() && LicenseManager.IsFeatureEnabled(FeatureFlag.const_15));
        // Uploading a calibration is also blocked while the emulator reports the Realtime state.
        emuUploadCalToolStripMenuItem.Enabled = (EmulatorController.GetConnected() & TuneManager.IsRomLoaded() && EmulatorController.GetState() != EmulatorState.Realtime && LicenseManager.IsFeatureEnabled(FeatureFlag.const_15));
        emuVerifyRomToolStripMenuItem.Enabled = (EmulatorController.GetConnected() & TuneManager.IsRomLoaded() && LicenseManager.IsFeatureEnabled(FeatureFlag.const_15));
    }

    /// <summary>
    /// The branches are tested in order, so Locked wins over const_3 and const_3 wins over const_2.
    /// When no branch applies, the settings and the emulator menu are left as they are.
    /// </summary>
    private void ApplyEmulatorMode()
    {
        // Locked builds switch real-time updates off and force galroVex_ISR. They copy string_1 and
        // int_11 into the active string_2 and int_19, and disable the emulator menu.
        if (LicenseManager.IsFeatureEnabled(FeatureFlag.Locked))
        {
            AppSettings.bool_32 = false;
            emuRealTimeUpdateToolStripMenuItem.Checked = false;
            AppSettings.bool_31 = true;
            AppSettings.emulatorMode_0 = EmulatorMode.galroVex_ISR;
            AppSettings.string_2 = AppSettings.string_1;
            AppSettings.int_19 = AppSettings.int_11;
            AppSettings.bool_35 = false;
            emulatorToolStripMenuItem.Enabled = false;
        }
        else if (LicenseManager.IsFeatureEnabled(FeatureFlag.const_3))
        {
            // With const_3, CobraRTP is forced, real-time updates are switched on and int_19 is
            // set to 921600.
            AppSettings.bool_32 = true;
            AppSettings.bool_31 = false;
            AppSettings.emulatorMode_0 = EmulatorMode.CobraRTP;
            AppSettings.int_19 = 921600;
            emulatorToolStripMenuItem.Enabled = true;
        }
        else if (LicenseManager.IsFeatureEnabled(FeatureFlag.const_2))
        {
            AppSettings.bool_32 = true;
            // With const_2, Demon mode is forced. bool_31 is true only while the datalogging mode
            // is datalogDemon.
            if (AppSettings.dataloggingMode_0 == DataloggingMode.datalogDemon)
            {
                AppSettings.bool_31 = true;
            }
            else
            {
                AppSettings.bool_31 = false;
            }
            AppSettings.emulatorMode_0 = EmulatorMode.Demon;
            AppSettings.int_19 = 921600;
            emulatorToolStripMenuItem.Enabled = true;
        }
        else if (AppSettings.emulatorMode_0 == EmulatorMode.Cmd)
        {
            // Without const_5, Cmd mode falls back to Ostrich_1_2 on COM1 with int_19 set to
            // 921600. With const_5, the mode stays Cmd and only a notice is shown.
            if (!LicenseManager.IsFeatureEnabled(FeatureFlag.const_5))
            {
                AppSettings.bool_31 = false;
                AppSettings.emulatorMode_0 = EmulatorMode.Ostrich_1_2;
                AppSettings.string_2 = "COM1";
                AppSettings.int_19 = 921600;
            }
            else
            {
                MessageBox.Show("Dev user galroVex emulator is galroVex_ISR, be adviced");
            }
        }
    }
}
