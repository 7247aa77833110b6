/*
 * Holds the controls and working state of a multi-tab Windows Forms settings dialog, and defines
 * how it is built and torn down. Construction first runs InitializeComponent, which has to assign
 * the control fields. Only then does it pre-size the wideband grid to 12 rows and each of the
 * three analog grids to 10 rows. Besides the designer controls, the class keeps references of
 * types AppConfig, EcuDataStore, ConnectionSettings, EmulatorController and frmDatalogDebug, plus
 * the flags suppressEvents and isDirty, all shared across the form's members. Disposal releases
 * the components container and then hands off to the base form, which disposes the control tree.
 */
using System.ComponentModel;
using System.Windows.Forms;

internal partial class frmSettings : Form
{
	/// <summary>
	/// Container for non-visual components that are not reached through the Controls tree. It is
	/// null until assigned, which is why Dispose tests it before disposing it.
	/// </summary>
	private IContainer components;

	private TabControl tabControl1;

	private TabPage tabGeneral;

	private TabPage tabUnits;

	private TabPage tabOverlayAfr;

	private TabPage tabEmulator;

	private TabPage tabDatalogging;

	private GroupBox groupBox1;

	private Label label7;

	private Label label6;

	private Label label5;

	/// <summary>
	/// A TextBox holds only a string, so any number typed into these text fields has to be parsed
	/// before it can be used as a number, and parsing can fail on input that is not numeric.
	/// </summary>
	private TextBox txtbAdjTargetAf;

	private Label label4;

	private TextBox txtbAdjFuelTableFv;

	private TextBox txtbAdjFuelTableSwitch;

	private Label label3;

	private TextBox txtbAdjFuelTablePrecent;

	private Label label2;

	private TextBox txtbAdjIgnTable;

	private Label label1;

	private GroupBox groupBox2;

	private GroupBox grpVacumn;

	private RadioButton rVacumnPsi;

	private RadioButton rVacumnInhgG;

	private RadioButton rVacumnInHg;

	private RadioButton rVacumnMbar;

	private GroupBox groupBox8;

	private RadioButton rPercentage;

	private RadioButton rMulti;

	private GroupBox groupBox7;

	private RadioButton rCelcuis;

	private RadioButton rFarhenheit;

	private GroupBox groupBox6;

	private RadioButton rMph;

	private RadioButton rKph;

	private GroupBox groupBox5;

	private RadioButton RadioAfrPrimary;

	private RadioButton rLambda;

	private GroupBox grpBoost;

	private RadioButton rBoostKpa;

	private RadioButton rBoostPsi;

	private RadioButton rBoostInhg;

	private RadioButton rBoostBar;

	private RadioButton rBoostMbar;

	private RadioButton rVacumnKpa;

	private Button btnSave;

	private Button btnCancel;

	private GroupBox groupBox9;

	private GroupBox grpStackHit;

	private TextBox txtbStackSize;

	private Label label10;

	private TextBox txtbHitDelay;

	private Label label9;

	private Label label8;

	private Label label13;

	/// <summary>
	/// ToolTip is a Component rather than a Control, so it never appears in the Controls tree and
	/// is released only through a container or an explicit Dispose call.
	/// </summary>
	private ToolTip toolTips;

	private GroupBox grpDatalogDisplay;

	private Label label15;

	private TabPage tabWideband;

	private GroupBox grpWbSeaLevel;

	private Label label16;

	private Label label17;

	private TextBox txtbSeaLevel;

	private TabPage tabDatalogDisplay;

	private GroupBox grpWbDeff;

	private Label label18;

	private ComboBox lstQuickLambda;

	private Label lblWbOffset;

	private TextBox txtbWbOffset;

	private Label label19;

	private GroupBox groupBox4;

	private RadioButton RadioAfrSecondary;

	private RadioButton rLambda2;

	private GroupBox grpWbVoltTbl;

	/// <summary>
	/// After construction this grid holds 12 blank rows, so Rows[0] through Rows[11] exist before
	/// any values are written into it.
	/// </summary>
	private DataGridView gridWb;

	private GroupBox grpCommProtocol;

	private GroupBox grpDtCommAdv;

	private Button btnDtTest;

	private ComboBox lstISR;

	private ComboBox lstDtBaud;

	private Label label23;

	private ComboBox lstDtComm;

	private Label label22;

	private GroupBox grpEmuCommAdv;

	private ComboBox lstEmuBaud;

	private Label label24;

	private ComboBox lstEmuPort;

	private Label label25;

	private GroupBox grpEmuTest;

	private Button btnEmuTest;

	private ComboBox lstEmulator;

	private CheckBox chkUsePa;

	private GroupBox grpCommTimeout;

	private TextBox txtbDtRetries;

	private TextBox txtbDtTimout;

	private Label label28;

	private Label label27;

	private GroupBox grpEmuRetries;

	private TextBox txtbEmuRetries;

	private TextBox txtbEmuTimeOut;

	private Label label31;

	private Label label32;

	private CheckBox chkEmuDtCommPort;

	private Label label33;

	private TextBox textBox3;

	private TextBox textBox4;

	private Label label29;

	private Label label30;

	/// <summary>
	/// ErrorProvider draws an error icon beside a control once SetError gives it a message, and
	/// that message shows as the icon's tooltip.
	/// </summary>
	private ErrorProvider inputErrors;

	private GroupBox grpDatalogOptions;

	private CheckBox chkUploadOnConnect;

	private CheckBox chkRecordOnConnection;

	private CheckBox chkEmulatorProgress;

	/// <summary>
	/// The chosen colour is read from the dialog's Color property after ShowDialog returns
	/// DialogResult.OK.
	/// </summary>
	private ColorDialog colorPicker;

	private CheckBox chkViewToolbar;

	private DataGridViewTextBoxColumn Column1;

	private DataGridViewTextBoxColumn Column2;

	private CheckBox chkPlayLogOnOpen;

	private Label label40;

	private TextBox txtbAdjVe;

	private Label label39;

	private TabPage tabGraphGrid;

	private GroupBox grpGraphGrid;

	private CheckBox chkGrapMapLables;

	private CheckBox chkGraphHorizontal;

	private CheckBox chkGraphColorFromTable;

	private CheckBox chkGrapMapLablesMbar;

	private Label label42;

	private TextBox txtbTpsMax;

	private Label label41;

	private TextBox txtbTpsMin;

	private Label lblIat;

	private TextBox txtbIatMax;

	private Label label56;

	private TextBox txtbIatMin;

	private Label label57;

	private Label lblEct;

	private TextBox txtbEctMax;

	private Label label53;

	private TextBox txtbEctMin;

	private Label label54;

	private Label label49;

	private TextBox txtbMapMax;

	private Label label50;

	private TextBox txtbMapMin;

	private Label label51;

	private TextBox txtbRpmMax;

	private Label label47;

	private TextBox txtbRpmMin;

	private Label label48;

	private Label lblAfr;

	private TextBox txtbAfrMax;

	private Label label44;

	private TextBox txtbAfrMin;

	private Label label45;

	private Label label46;

	private Label label43;

	private TextBox txtbAfrTLowMbar;

	private Label label52;

	private TextBox txtbAfrTLowMbarExtra;

	private Label label55;

	private Label label62;

	private TextBox txtbAfrTHighMbar;

	private Label label63;

	private TextBox txtbAfrTHigh;

	private Label label64;

	private Label label60;

	private TextBox txtbAfrTHighExtra;

	private Label label61;

	private Label label59;

	private Label lblTargetAfrL;

	private Button btnSetPrimAfr;

	private GroupBox grpSamplingRate;

	private CheckBox chkRateRecording;

	private Label label26;

	/// <summary>
	/// TrackBar.Value is an int bounded by Minimum and Maximum. Assigning a value outside that
	/// range throws ArgumentOutOfRangeException.
	/// </summary>
	private TrackBar trkSamplingRate;

	private Label label21;

	private Label label34;

	private TextBox txtbSampleRate;

	private CheckBox chkLastSampleDiffo2;

	private CheckBox chkCheckFuelCut;

	private CheckBox checkBox3;

	private TextBox txtbFuelAjdMax;

	private TextBox txtbFuelAdjMin;

	private Label label65;

	private TextBox txtbFuelAjdP;

	private Label label66;

	private GroupBox grpFollowGears;

	private CheckBox chkFollowTrace;

	private CheckBox chkFollowSelect;

	private CheckBox gear5;

	private CheckBox gear4;

	private CheckBox gear3;

	private CheckBox gear2;

	private CheckBox gear1;

	private Label label68;

	private Label label67;

	private GroupBox grpSmoothing;

	private TextBox txtbSmooth;

	private Label label69;

	private CheckBox chkSmoothRows;

	private TrackBar trkSmooth;

	private Label label71;

	private Label label70;

	private CheckBox chkSelectOnHover;

	private Label label72;

	private Label lblTargetAfr;

	private CheckBox chkLastRom;

	private CheckBox chkDatalogFileNameDatetime;

	private GroupBox grpWarnings;

	private CheckBox chkDispWarning;

	private TabPage tabLivePlots;

	private GroupBox grpLivePlotsLabels;

	private Label label58;

	private GroupBox grpRpmPlot;

	private Label label76;

	private TextBox txtbRpmPlotMinTps;

	private Label label75;

	private TextBox txtbTimePlotLength;

	private Label label74;

	private TextBox txtbRpmBlock;

	private Label label77;

	private GroupBox grpWbEcuInput;

	private RadioButton rbWbEld;

	private RadioButton rbWbO2;

	private RadioButton rbWbEgr;

	private TabPage tabAnalog1;

	private GroupBox grpAnalog1Value;

	private TextBox txtbAnalog1Val;

	private Label label160;

	private CheckBox chkAnalog1Enable;

	private Label label157;

	private GroupBox grpAnalog1Grid;

	/// <summary>
	/// This grid and the other two analog grids each get 10 blank rows in the constructor, two
	/// fewer than the wideband grid.
	/// </summary>
	private DataGridView gridAnalog1;

	private TabPage tabAnalog2;

	private GroupBox grpAnalog2Value;

	private TextBox txtbAnalog2Val;

	private Label label73;

	private CheckBox chkAnalog2Enable;

	private Label label78;

	private GroupBox grpAnalog2Grid;

	private DataGridView gridAnalog2;

	private TabPage tabAnalog3;

	private GroupBox grpAnalog3Value;

	private TextBox txtbAnalog3Val;

	private Label label79;

	private CheckBox chkAnalog3Enable;

	private Label label80;

	private GroupBox grpAnalog3Grid;

	private DataGridView gridAnalog3;

	private DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;

	private DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;

	private CheckBox chkUpdate;

	private GroupBox grpTraceColors;

	private Button btnTrailColor;

	private Label label82;

	private Button btnTraceColor;

	private Label label35;

	private CheckBox chkLoadLogAfterRec;

	private GroupBox grpLeds;

	private Button btnLedOff;

	private Label label38;

	private Button btnLedOn;

	private Label label37;

	private GroupBox grpDisplayText;

	private RadioButton rbAfText;

	private RadioButton rbAfBack;

	private RadioButton rbAfdont;

	private TextBox txtbFontSizeSec;

	private TextBox txtbFontSizePrim;

	private Label label87;

	private Label label86;

	private Button btnDispText;

	private Label label36;

	private Button btnDispBack;

	private Label label85;

	/// <summary>
	/// The selected font is read from the Font property after ShowDialog returns DialogResult.OK.
	/// </summary>
	private FontDialog fontPicker;

	private CheckBox chkTunerFilterAuto;

	private TextBox txtbMinSampVariance;

	private Label label88;

	private RadioButton rbStd;

	private RadioButton rbAbs;

	private Label label14;

	private TextBox txtbSelectioAvgNeeded;

	private Label label12;

	private TextBox txtbSTD;

	private Label label11;

	private CheckBox chkEmuAuto;

	private CheckBox chkDtAuto;

	private GroupBox grpEmuRealtime;

	private CheckBox chkEmuAlwaysRt;

	private Label labelemurt;

	private Button btnSelectedColor;

	private Label label20;

	private GroupBox grpSelectNode;

	private RadioButton rbSelNodeSquare;

	private RadioButton rbSelNodeFill;

	private CheckBox chkStackFilter;

	private Button btnSetSecAfr;

	private RadioButton rbWbB6;

	private CheckBox gear0;

	private GroupBox grpGasType;

	private TextBox txtbGas;

	private Label label83;

	private ComboBox cmbGasType;

	private Label label84;

	private Label label81;

	private Label label89;

	private Button btnDtDebug;

	private Button btnTestEmu;

	private GroupBox grpWbDirect;

	private ComboBox cmbWbDirectType;

	private CheckBox chkWbDirectInput;

	private Label label90;

	private ComboBox cmbWidebandSerialPort;

	private CheckBox chkShowInterpolationTrace;

	private TextBox txtbAnalog1Dec;

	private Label label91;

	private TextBox txtbAnalog2Dec;

	private Label label92;

	private TextBox txtbAnalog3Dec;

	private Label label93;

	private CheckBox chkParseLogFile;

	private TabPage tabOverlay;

	private GroupBox grpOvrl1;

	private Label label112;

	private CheckBox chkOvrl1_Enable;

	private GroupBox grpOvrl;

	private CheckBox chkOvrl1Option0;

	private CheckBox chkOvrl1Option1;

	private CheckBox chkOvrl1Option2;

	private CheckBox chkOvrl1Option3;

	private CheckBox chkOvrl1Option4;

	private CheckBox chkOvrl1Option5;

	private Label label94;

	private Label lblOvrlIat;

	private TextBox txtbOvrlIatMax;

	private Label label96;

	private TextBox txtbOvrlIatMin;

	private Label label97;

	private Label lblOvrlEct;

	private TextBox txtbOvrlEctMax;

	private Label label99;

	private TextBox txtbOvrlEctMin;

	private Label label100;

	private Label label101;

	private TextBox txtbOvrlLoadMax;

	private Label label102;

	private TextBox txtbOvrlLoadMin;

	private Label label103;

	private TextBox txtbOvrlRpmMax;

	private Label label104;

	private TextBox txtbOvrlRpmMin;

	private Label label105;

	private Label lblOvrlAfr;

	private TextBox txtbOvrlAfrMax;

	private Label label107;

	private TextBox txtbOvrlAfrMin;

	private Label label108;

	private Label label109;

	private TextBox txtbOvrlTpsMax;

	private Label label110;

	private TextBox txtbOvrlTpsMin;

	private Label label111;

	private Label label113;

	private Label label114;

	private TrackBar trkOvrl1_Sample;

	private Label label115;

	private CheckBox chkOvrl1_UseColor;

	private GroupBox grpOvrl3;

	private Label label120;

	private CheckBox chkOvrl3_UseColor;

	private Label label121;

	private Label label122;

	private Label label123;

	private CheckBox chkOvrl3_Enable;

	private GroupBox grpOvrl2;

	private Label label116;

	private CheckBox chkOvrl2_UseColor;

	private Label label117;

	private Label label118;

	private Label label119;

	private CheckBox chkOvrl2_Enable;

	private Label label128;

	private Label label129;

	private TrackBar trkOvrl3_Sample;

	private Label label126;

	private Label label127;

	private TrackBar trkOvrl2_Sample;

	private Label label125;

	private Label label124;

	private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;

	private DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;

	private DataGridViewTextBoxColumn dataGridViewTextBoxColumn5;

	private DataGridViewTextBoxColumn dataGridViewTextBoxColumn6;

	private TabPage tabSpecialSensor;

	private GroupBox grpSpecialSensor;

	private Label label95;

	/// <summary>
	/// Three instances of the custom ctrlOvrlSensor control, numbered 1 to 3 and declared in
	/// reverse order.
	/// </summary>
	private ctrlOvrlSensor ctrlOvrl3_Sensor;

	private ctrlOvrlSensor ctrlOvrl2_Sensor;

	private ctrlOvrlSensor ctrlOvrl1_Sensor;

	/// <summary>
	/// Eight instances of the custom ctrlSpecialSensor control, numbered 1 to 8 and declared from 8
	/// down to 1, each paired with a Label.
	/// </summary>
	private ctrlSpecialSensor ctrlSpecialSensor8;

	private Label label134;

	private ctrlSpecialSensor ctrlSpecialSensor7;

	private Label label133;

	private ctrlSpecialSensor ctrlSpecialSensor6;

	private Label label132;

	private ctrlSpecialSensor ctrlSpecialSensor5;

	private Label label131;

	private ctrlSpecialSensor ctrlSpecialSensor4;

	private Label label130;

	private ctrlSpecialSensor ctrlSpecialSensor3;

	private Label label106;

	private ctrlSpecialSensor ctrlSpecialSensor2;

	private Label label98;

	private ctrlSpecialSensor ctrlSpecialSensor1;

	private CheckBox chkSpecialSensor;

	private CheckBox chkAnalog1Temp;

	private CheckBox chkAnalog2Temp;

	private CheckBox chkAnalog3Temp;

	private Label label135;

	private CheckBox chkBinSaveDefault;

	/// <summary>
	/// Reference-typed fields with no initializer, so each is null until some code assigns it.
	/// </summary>
	private AppConfig settingsStore;

	private EcuDataStore conversionTools;

	private ConnectionSettings ecuConnection;

	private EmulatorController emulatorConnection;

	/// <summary>
	/// Field initializers run before the constructor body, so this is already true while
	/// InitializeComponent sets control properties and while the grid rows are added. Any handler
	/// that reads it during construction sees true.
	/// </summary>
	private bool suppressEvents = true;

	/// <summary>
	/// Has no initializer, so it starts as false.
	/// </summary>
	private bool isDirty;

	private string helpPath;

	private frmDatalogDebug datalogDebugForm;

	/// <summary>
	/// InitializeComponent has to run first. The grid fields have no initializers, and calling
	/// Rows.Add on a still-null grid would throw NullReferenceException.
	/// </summary>
	public frmSettings()
	{
		this.InitializeComponent();
		// Rows.Add(count) appends that many blank rows in one call, here 12 rows indexed 0 to 11.
		// It throws InvalidOperationException if the grid has no columns or is data-bound, so the
		// grid needs its columns and must have no DataSource by this point.
		this.gridWb.Rows.Add(12);
		// Each analog grid is sized on its own, so changing one count leaves the other grids as
		// they are.
		this.gridAnalog1.Rows.Add(10);
		this.gridAnalog2.Rows.Add(10);
		this.gridAnalog3.Rows.Add(10);
	}

	/// <summary>
	/// disposing is true for an explicit Dispose call and false when the finalizer runs. Managed
	/// objects are released only in the first case, because during finalization they may already
	/// have been finalized.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		if (disposing && this.components != null)
		{
			// Releases every component registered with the container, which the base form's
			// disposal of child controls does not reach.
			this.components.Dispose();
		}
		// The base call runs in both cases. It releases the window handle and disposes the child
		// controls, which covers the tab pages, grids, text boxes and sensor controls declared
		// above.
		base.Dispose(disposing);
	}
}
