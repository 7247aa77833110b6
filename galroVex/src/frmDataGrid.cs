/*
 * Shows one row per name in ConfigRecord.Names and fills the value and raw cells whenever the link
 * raises SampleReceived. Initialize subscribes and builds the rows, and closing unsubscribes and
 * clears the main form's reference. The last record is kept so that RebuildRows can draw it again.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// The sensor grid: a row per sensor with the value and the raw byte of the last record shown.
/// </summary>
class frmDataGrid : Form
{
   private DataGridView grid;
   private DataGridViewTextBoxColumn colSensor;
   private DataGridViewTextBoxColumn colValue;
   private DataGridViewTextBoxColumn colRaw;
   private EcuDataStore store;
   private ConnectionSettings viewController;
   private FrmMain mainForm;
   /// <summary>
   /// shown is set only once a record has arrived, so RebuildRows redraws last only when there is
   /// one.
   /// </summary>
   private ConfigRecord last;
   private bool shown;

   public frmDataGrid()
   {
      this.InitializeComponent();
   }

   /// <summary>
   /// Call this once before the form is shown; the subscription it adds is removed only in
   /// FormClosed.
   /// </summary>
   public void Initialize(ref EcuDataStore tuneManager, ref AppConfig appSettings, ref ConnectionSettings viewController, FrmMain mainForm)
   {
      this.store = tuneManager;
      this.viewController = viewController;
      this.mainForm = mainForm;
      this.viewController.SampleReceived += this.ShowRecord;
      this.RebuildRows();
   }

   /// <summary>
   /// Rebuilds the rows and shows the last record again (units may have changed).
   /// </summary>
   public void RebuildRows()
   {
      this.grid.Rows.Clear();
      foreach (string name in ConfigRecord.Names)
      {
         this.grid.Rows.Add(name, string.Empty, string.Empty);
      }
      if (this.shown)
      {
         this.ShowRecord(this.last);
      }
   }

   private void ShowRecord(ConfigRecord record)
   {
      this.last = record;
      this.shown = true;
      byte[] raw = record.Bytes();
      // Row i matches Names[i] because RebuildRows adds exactly one row per name, in order.
      for (int i = 0; i < ConfigRecord.Names.Length; i++)
      {
         this.grid.Rows[i].Cells[1].Value = record.Text(i, this.store);
         // A record with fewer bytes than names leaves the remaining raw cells empty; e.g. 10
         // bytes and 12 names leave rows 10 and 11 blank.
         this.grid.Rows[i].Cells[2].Value = i < raw.Length ? raw[i].ToString() : string.Empty;
      }
   }

   private void frmDataGrid_FormClosed(object sender, FormClosedEventArgs e)
   {
      this.viewController.SampleReceived -= this.ShowRecord;
      this.mainForm.DataGridForm = null;
   }

   private void InitializeComponent()
   {
      this.grid = new DataGridView();
      this.colSensor = new DataGridViewTextBoxColumn();
      this.colValue = new DataGridViewTextBoxColumn();
      this.colRaw = new DataGridViewTextBoxColumn();
      ((System.ComponentModel.ISupportInitialize)this.grid).BeginInit();
      base.SuspendLayout();
      this.grid.AllowUserToAddRows = false;
      this.grid.AllowUserToDeleteRows = false;
      this.grid.Columns.AddRange(new DataGridViewColumn[] { this.colSensor, this.colValue, this.colRaw });
      this.grid.Dock = DockStyle.Fill;
      this.grid.Name = "grid";
      this.grid.ReadOnly = true;
      this.grid.RowHeadersVisible = false;
      this.colSensor.HeaderText = "Sensor";
      this.colSensor.Name = "colSensor";
      this.colValue.HeaderText = "Value";
      this.colValue.Name = "colValue";
      this.colRaw.HeaderText = "Raw";
      this.colRaw.Name = "colRaw";
      this.colRaw.Width = 50;
      base.ClientSize = new Size(260, 300);
      base.Controls.Add(this.grid);
      base.Name = "frmDataGrid";
      this.Text = "Sensors";
      base.FormClosed += new FormClosedEventHandler(this.frmDataGrid_FormClosed);
      ((System.ComponentModel.ISupportInitialize)this.grid).EndInit();
      base.ResumeLayout(false);
   }
}
