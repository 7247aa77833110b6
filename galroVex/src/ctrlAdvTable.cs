using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using galroVex.Data;

/// <summary>
/// A small virtual-mode table: the owner supplies, checks and stores every cell through the
/// events; the table keeps no values of its own.
/// </summary>
class ctrlAdvTable : UserControl
{
   public delegate void CellValidatingHandler(DataGridViewCellValidatingEventArgs e);
   public delegate void CellValueNeededHandler(DataGridViewCellValueEventArgs e);
   public delegate void CellValuePushedHandler(DataGridViewCellValueEventArgs e);
   public event ctrlAdvTable.CellValueNeededHandler Event_0;
   public event ctrlAdvTable.CellValuePushedHandler Event_1;
   public event ctrlAdvTable.CellValidatingHandler Event_2;
   public event ctrlAdvTable.SelectionChangedHandler Event_3;
   public event ctrlAdvTable.GraphRequestedHandler GraphRequested;
   public delegate void GraphRequestedHandler(ctrlAdvGraph graph);
   public delegate void SelectionChangedHandler(DataGridViewSelectedCellCollection selectedCells);
   public DataGridView grid;
   // Column width in pixels.
   public int int_2;
   // Row header texts.
   public string[] string_1;

   private EcuDataStore dataStore;
   private ctrlAdvGraph graph;
   private int columnCount;
   private int rowCount;
   private double increment = 1.0;
   private bool autoResize;
   private bool showGraph;
   private bool showSelection;
   private bool showRowHeaders;
   private bool editable;
   private Sensors sensor;

   public ctrlAdvTable()
   {
      this.InitializeComponent();
   }

   // Values are pulled only while a tune is loaded in the bound store.
   public void method_1(ref EcuDataStore dataStore)
   {
      this.dataStore = dataStore;
   }

   public void method_4(int p1)
   {
      this.columnCount = p1;
   }

   public void method_6(int p1)
   {
      this.rowCount = p1;
   }

   public void SetIncrementAmount(double p1)
   {
      this.increment = p1;
   }

   public void SetAutoResize(bool p1)
   {
      this.autoResize = p1;
   }

   public void method_17(bool p1)
   {
      this.editable = p1;
   }

   public void method_19(bool p1)
   {
      this.showRowHeaders = p1;
   }

   public void method_21(bool p1)
   {
      this.showGraph = p1;
   }

   // Marks the selected columns on the graph.
   public void method_23(bool p1)
   {
      this.showSelection = p1;
   }

   public void method_25(Sensors p1)
   {
      this.sensor = p1;
   }

   // parmVeCorrection sets the row headers and editing under these names.
   public void SetMergeRows(bool p1)
   {
      this.method_19(p1);
   }

   public void SetMergeColumns(bool p1)
   {
      this.method_17(p1);
   }

   // Builds the columns and rows from the settings above.
   public void method_28()
   {
      this.grid.Columns.Clear();
      for (int i = 0; i < this.columnCount; i++)
      {
         DataGridViewTextBoxColumn column = new DataGridViewTextBoxColumn();
         column.SortMode = DataGridViewColumnSortMode.NotSortable;
         if (this.int_2 > 0)
         {
            column.Width = this.int_2;
         }
         this.grid.Columns.Add(column);
      }
      this.grid.RowCount = this.rowCount;
      this.grid.AutoSizeColumnsMode = this.autoResize ? DataGridViewAutoSizeColumnsMode.Fill : DataGridViewAutoSizeColumnsMode.None;
      this.grid.ReadOnly = !this.editable;
      this.grid.RowHeadersVisible = this.showRowHeaders && this.string_1 != null;
      if (this.grid.RowHeadersVisible)
      {
         int width = 0;
         for (int i = 0; i < this.rowCount && i < this.string_1.Length; i++)
         {
            this.grid.Rows[i].HeaderCell.Value = this.string_1[i];
            width = Math.Max(width, TextRenderer.MeasureText(this.string_1[i], this.grid.Font).Width);
         }
         this.grid.RowHeadersWidth = width + 24;
      }
   }

   public void ResetTable()
   {
      this.method_28();
   }

   // Shows the store's current values.
   public void method_26()
   {
      this.grid.Invalidate();
      if (this.graph != null)
      {
         this.graph.Invalidate();
      }
   }

   internal Sensors GetSensor()
   {
      return this.sensor;
   }

   // Row 0 against row 1 of every column, for the graph.
   internal List<PointF> GetPoints()
   {
      List<PointF> points = new List<PointF>();
      if (this.dataStore == null || !this.dataStore.IsRomLoaded() || this.Event_0 == null || this.rowCount < 2)
      {
         return points;
      }
      for (int c = 0; c < this.columnCount; c++)
      {
         points.Add(new PointF(this.GetValue(c, 0), this.GetValue(c, 1)));
      }
      return points;
   }

   internal List<int> GetSelectedColumns()
   {
      List<int> columns = new List<int>();
      if (this.showSelection)
      {
         foreach (DataGridViewCell cell in this.grid.SelectedCells)
         {
            columns.Add(cell.ColumnIndex);
         }
      }
      return columns;
   }

   private float GetValue(int column, int row)
   {
      DataGridViewCellValueEventArgs e = new DataGridViewCellValueEventArgs(column, row);
      this.Event_0(e);
      return Convert.ToSingle(e.Value);
   }

   // Hands the owner a new graph of this table, unless the last one is still shown.
   private void RequestGraph()
   {
      if (!this.showGraph || this.dataStore == null || this.GraphRequested == null || (this.graph != null && this.graph.Parent != null && !this.graph.IsDisposed))
      {
         return;
      }
      this.graph = new ctrlAdvGraph();
      this.graph.method_8(this.string_1 != null && this.string_1.Length > 1 ? this.string_1[1] : null);
      this.graph.method_2(new ctrlAdvTable[] { this });
      this.graph.method_0(ref this.dataStore, ref this.dataStore.class22_0);
      this.GraphRequested(this.graph);
   }

   private void ctrlAdvTable_Load(object sender, EventArgs e)
   {
      this.RequestGraph();
   }

   private void grid_Enter(object sender, EventArgs e)
   {
      this.RequestGraph();
   }

   // Keys reach the grid again after an edit was cancelled.
   private void grid_MouseDown(object sender, MouseEventArgs e)
   {
      this.grid.Focus();
   }

   private void grid_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
   {
      if (this.Event_0 != null && this.dataStore != null && this.dataStore.IsRomLoaded())
      {
         this.Event_0(e);
         // Cells hold text, so what is typed reaches the owner's checks as text.
         e.Value = string.Format("{0:0.##}", e.Value);
      }
   }

   private void grid_CellValuePushed(object sender, DataGridViewCellValueEventArgs e)
   {
      if (this.Event_1 != null)
      {
         this.Event_1(e);
      }
      if (this.graph != null)
      {
         this.graph.Invalidate();
      }
   }

   private void grid_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
   {
      if (this.Event_2 != null)
      {
         this.Event_2(e);
      }
   }

   // A pushed value the owner cannot parse is dropped; the cell keeps its error text, and the
   // undo step the owner opened before parsing is closed.
   private void grid_DataError(object sender, DataGridViewDataErrorEventArgs e)
   {
      e.ThrowException = false;
      this.grid.CancelEdit();
      this.grid.Focus();
      this.dataStore.method_153();
   }

   private void grid_SelectionChanged(object sender, EventArgs e)
   {
      if (this.Event_3 != null)
      {
         this.Event_3(this.grid.SelectedCells);
      }
      if (this.graph != null)
      {
         this.graph.Invalidate();
      }
   }

   // Page Up / Page Down step the selected cells by the increment amount.
   private void grid_KeyDown(object sender, KeyEventArgs e)
   {
      if (!this.editable || this.Event_0 == null || this.Event_1 == null || (e.KeyCode != Keys.PageUp && e.KeyCode != Keys.PageDown))
      {
         return;
      }
      double step = e.KeyCode == Keys.PageUp ? this.increment : -this.increment;
      foreach (DataGridViewCell cell in this.grid.SelectedCells)
      {
         DataGridViewCellValueEventArgs args = new DataGridViewCellValueEventArgs(cell.ColumnIndex, cell.RowIndex);
         args.Value = (this.GetValue(cell.ColumnIndex, cell.RowIndex) + step).ToString();
         this.grid_CellValuePushed(this.grid, args);
      }
      this.grid.Invalidate();
      e.Handled = true;
   }

   private void InitializeComponent()
   {
      this.grid = new DataGridView();
      ((System.ComponentModel.ISupportInitialize)this.grid).BeginInit();
      this.SuspendLayout();
      this.grid.AllowUserToAddRows = false;
      this.grid.AllowUserToDeleteRows = false;
      this.grid.AllowUserToResizeRows = false;
      this.grid.ColumnHeadersVisible = false;
      this.grid.Dock = DockStyle.Fill;
      this.grid.Name = "grid";
      this.grid.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
      this.grid.RowTemplate.Height = 20;
      this.grid.VirtualMode = true;
      this.grid.CellValueNeeded += new DataGridViewCellValueEventHandler(this.grid_CellValueNeeded);
      this.grid.CellValuePushed += new DataGridViewCellValueEventHandler(this.grid_CellValuePushed);
      this.grid.CellValidating += new DataGridViewCellValidatingEventHandler(this.grid_CellValidating);
      this.grid.DataError += new DataGridViewDataErrorEventHandler(this.grid_DataError);
      this.grid.SelectionChanged += new EventHandler(this.grid_SelectionChanged);
      this.grid.KeyDown += new KeyEventHandler(this.grid_KeyDown);
      this.grid.Enter += new EventHandler(this.grid_Enter);
      this.grid.MouseDown += new MouseEventHandler(this.grid_MouseDown);
      this.Controls.Add(this.grid);
      this.Name = "ctrlAdvTable";
      this.Load += new EventHandler(this.ctrlAdvTable_Load);
      ((System.ComponentModel.ISupportInitialize)this.grid).EndInit();
      this.ResumeLayout(false);
   }
}
