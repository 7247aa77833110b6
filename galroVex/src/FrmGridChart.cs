using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// The tables window: a choice of the tune's tables, the chosen one in a grid and in the 3D graph.
/// It follows the store: RomChanged (a tune opened or closed) and DataChanged both refresh it, and the
/// live data (connected or a log playing) as the Options items ask.
/// </summary>
class FrmGridChart : Form
{
   // Methods
   public FrmGridChart()
   {
      this.InitializeComponent();
   }

   public void Initialize(ref EcuDataStore tuneManager, ref AppConfig appSettings, ref ConnectionSettings viewController, ref CalibrationController calibrationController, ref LoggerService loggerService, FrmMain mainForm)
   {
      this.dataStore = tuneManager;
      this.config = appSettings;
      this.mainForm = mainForm;
      this.viewController = viewController;
      this.viewController.SampleReceived += this.FollowLiveData;
      this.ctrlGrid.Bind(ref this.dataStore);
      this.ctrlGrid.Trial = calibrationController;
      // The graph is bound before its Load, which reads the store's axis sizes.
      this.ctrlMapGraph3D.Bind(ref this.dataStore, ref this.config, ref this.ctrlGrid, this);
      this.dataStore.RomChanged += new EcuDataStore.ConnectionChangedHandler(this.dataStore_RomChanged);
      this.dataStore.DataChanged += new EcuDataStore.DataChangedHandler(this.dataStore_DataChanged);
      this.dataStore_RomChanged();
   }

   /// <summary>
   /// Copy of the selected cells (Edit menu and toolbar, while this window has the focus).
   /// </summary>
   public void CopySelection()
   {
      this.ctrlGrid.CopySelection();
   }

   /// <summary>
   /// Paste into the selected cells.
   /// </summary>
   public void PasteClipboard()
   {
      this.ctrlGrid.PasteClipboard();
   }

   /// <summary>
   /// Lists the tune's tables and shows the one the store has chosen. Without a tune the list and
   /// the grid are empty and the graph's panel is collapsed, so it never draws a missing table
   /// (hiding the graph itself leaves it blank on Mono once shown again).
   /// </summary>
   private void dataStore_RomChanged()
   {
      this.cmbTable.Items.Clear();
      if (this.dataStore.IsRomLoaded())
      {
         this.cmbTable.Items.AddRange(CtrlGrid.TableNames);
         this.cmbTable.SelectedIndex = this.dataStore.ShownTable;
      }
      this.splitContainer1.Panel2Collapsed = !this.dataStore.IsRomLoaded();
      this.dataStore_DataChanged();
   }

   private void dataStore_DataChanged()
   {
      this.ctrlGrid.RefreshTable();
      this.ctrlMapGraph3D.Invalidate();
   }

   /// <summary>
   /// Follow VTEC (bool_42) shows the high-cam or low-cam table as the ECU reports its cam, follow
   /// secondary (bool_44) the map set it uses, smart track (bool_45) selects the live cell.
   /// </summary>
   private void FollowLiveData(ConfigRecord record)
   {
      if (!this.dataStore.IsRomLoaded())
      {
         return;
      }
      int table = this.dataStore.ShownTable;
      if (this.config.bool_42)
      {
         table = (table & 6) | (record.CamAndMapSet & 1);
      }
      if (this.config.bool_44)
      {
         table = (table & 3) | ((record.CamAndMapSet & 2) << 1);
      }
      this.cmbTable.SelectedIndex = table;
      if (this.config.bool_45 && record.LoadColumn < this.ctrlGrid.grid.ColumnCount)
      {
         this.ctrlGrid.grid.CurrentCell = this.ctrlGrid.grid[record.LoadColumn, this.dataStore.RowOfRpm(this.dataStore.ByteToRpm(record.Rpm))];
      }
   }

   private void cmbTable_SelectedIndexChanged(object sender, EventArgs e)
   {
      // Clearing the list (a tune closed) selects nothing; the store keeps its last table.
      if (this.cmbTable.SelectedIndex < 0)
      {
         return;
      }
      this.dataStore.ShownTable = this.cmbTable.SelectedIndex;
      this.dataStore_DataChanged();
   }

   private void FrmGridChart_FormClosed(object sender, FormClosedEventArgs e)
   {
      this.dataStore.RomChanged -= new EcuDataStore.ConnectionChangedHandler(this.dataStore_RomChanged);
      this.dataStore.DataChanged -= new EcuDataStore.DataChangedHandler(this.dataStore_DataChanged);
      this.viewController.SampleReceived -= this.FollowLiveData;
      this.dataStore.SelectedCells.Clear();
      // FrmMain opens a new window only while this field is null.
      this.mainForm.GridChartForm = null;
   }

   private void InitializeComponent()
   {
      this.cmbTable = new ComboBox();
      this.splitContainer1 = new SplitContainer();
      this.ctrlGrid = new CtrlGrid();
      this.ctrlMapGraph3D = new CtrlMapGraph3D();
      this.splitContainer1.Panel1.SuspendLayout();
      this.splitContainer1.Panel2.SuspendLayout();
      this.splitContainer1.SuspendLayout();
      base.SuspendLayout();
      this.cmbTable.Dock = DockStyle.Top;
      this.cmbTable.DropDownStyle = ComboBoxStyle.DropDownList;
      this.cmbTable.Name = "cmbTable";
      this.cmbTable.TabIndex = 0;
      this.cmbTable.SelectedIndexChanged += new EventHandler(this.cmbTable_SelectedIndexChanged);
      this.splitContainer1.Dock = DockStyle.Fill;
      this.splitContainer1.Name = "splitContainer1";
      this.splitContainer1.Orientation = Orientation.Horizontal;
      this.splitContainer1.Panel1.Controls.Add(this.ctrlGrid);
      this.splitContainer1.Panel2.Controls.Add(this.ctrlMapGraph3D);
      this.splitContainer1.Size = new Size(1000, 599);
      this.splitContainer1.SplitterDistance = 385;
      this.splitContainer1.TabIndex = 1;
      this.ctrlGrid.Dock = DockStyle.Fill;
      this.ctrlGrid.Name = "ctrlGrid";
      this.ctrlGrid.TabIndex = 0;
      this.ctrlMapGraph3D.Dock = DockStyle.Fill;
      this.ctrlMapGraph3D.Name = "ctrlMapGraph3D";
      this.ctrlMapGraph3D.TabIndex = 1;
      base.ClientSize = new Size(1000, 620);
      base.Controls.Add(this.splitContainer1);
      base.Controls.Add(this.cmbTable);
      base.Name = "FrmGridChart";
      base.StartPosition = FormStartPosition.Manual;
      base.Location = new Point(0, 0);
      this.Text = "Tables";
      base.FormClosed += new FormClosedEventHandler(this.FrmGridChart_FormClosed);
      this.splitContainer1.Panel1.ResumeLayout(false);
      this.splitContainer1.Panel2.ResumeLayout(false);
      this.splitContainer1.ResumeLayout(false);
      base.ResumeLayout(false);
   }

   // Fields
   private ComboBox cmbTable;
   private SplitContainer splitContainer1;
   internal CtrlGrid ctrlGrid;
   private CtrlMapGraph3D ctrlMapGraph3D;
   private EcuDataStore dataStore;
   private AppConfig config;
   private ConnectionSettings viewController;
   private FrmMain mainForm;
}
