/*
 * Wraps a DataGridView in virtual mode and relays its cell requests, pushes and validation to the
 * owner's events, so cell values live wherever the owner keeps them. The owner sets sizes and
 * options through the Set methods and then calls BuildTable, which applies them; changes made
 * afterwards take effect only at the next BuildTable or ResetTable. While showGraph is on and a
 * store is bound, loading the control or entering the grid hands the owner a ctrlAdvGraph that
 * reads back through GetPoints and GetSelectedColumns, and edits and selection changes repaint it.
 * Page Up and Page Down step the selected cells through the same pull-and-push path.
 */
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
   public event ctrlAdvTable.CellValueNeededHandler CellValueNeeded;
   public event ctrlAdvTable.CellValuePushedHandler CellValuePushed;
   public event ctrlAdvTable.CellValidatingHandler CellValidating;
   public event ctrlAdvTable.SelectionChangedHandler SelectionChanged;
   public event ctrlAdvTable.GraphRequestedHandler GraphRequested;
   public delegate void GraphRequestedHandler(ctrlAdvGraph graph);
   public delegate void SelectionChangedHandler(DataGridViewSelectedCellCollection selectedCells);
   public DataGridView grid;
   // Column width in pixels.
   public int ColumnWidth;
   // Row header texts.
   public string[] RowHeaders;

   /// <summary>
   /// Bound by Initialize; while it is null, cells stay blank, no graph is requested and GetPoints
   /// returns an empty list.
   /// </summary>
   private EcuDataStore dataStore;
   private ctrlAdvGraph graph;
   private int columnCount;
   private int rowCount;
   /// <summary>
   /// Added to a cell by Page Up and subtracted by Page Down.
   /// </summary>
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
   public void Initialize(ref EcuDataStore dataStore)
   {
      this.dataStore = dataStore;
   }

   public void SetColumnCount(int columnCount)
   {
      this.columnCount = columnCount;
   }

   public void SetRowCount(int rowCount)
   {
      this.rowCount = rowCount;
   }

   public void SetIncrementAmount(double incrementAmount)
   {
      this.increment = incrementAmount;
   }

   public void SetAutoResize(bool autoResize)
   {
      this.autoResize = autoResize;
   }

   public void SetEditable(bool editable)
   {
      this.editable = editable;
   }

   public void SetShowRowHeaders(bool showRowHeaders)
   {
      this.showRowHeaders = showRowHeaders;
   }

   public void SetShowGraph(bool showGraph)
   {
      this.showGraph = showGraph;
   }

   // Marks the selected columns on the graph.
   public void SetShowSelection(bool showSelection)
   {
      this.showSelection = showSelection;
   }

   public void SetSensor(Sensors sensor)
   {
      this.sensor = sensor;
   }

   // parmVeCorrection sets the row headers and editing under these names.
   public void SetMergeRows(bool mergeRows)
   {
      this.SetShowRowHeaders(mergeRows);
   }

   public void SetMergeColumns(bool mergeColumns)
   {
      this.SetEditable(mergeColumns);
   }

   // Builds the columns and rows from the settings above.
   public void BuildTable()
   {
      // Clearing first keeps repeated builds from stacking columns onto the old ones.
      this.grid.Columns.Clear();
      for (int i = 0; i < this.columnCount; i++)
      {
         DataGridViewTextBoxColumn column = new DataGridViewTextBoxColumn();
         column.SortMode = DataGridViewColumnSortMode.NotSortable;
         if (this.ColumnWidth > 0)
         {
            column.Width = this.ColumnWidth;
         }
         this.grid.Columns.Add(column);
      }
      this.grid.RowCount = this.rowCount;
      this.grid.AutoSizeColumnsMode = this.autoResize ? DataGridViewAutoSizeColumnsMode.Fill : DataGridViewAutoSizeColumnsMode.None;
      // SetMergeColumns also lands here, through SetEditable.
      this.grid.ReadOnly = !this.editable;
      // Headers show only when they were asked for and texts were supplied.
      this.grid.RowHeadersVisible = this.showRowHeaders && this.RowHeaders != null;
      if (this.grid.RowHeadersVisible)
      {
         int width = 0;
         // Bounded by both counts: with rowCount 2 and three texts, only the first two headers are
         // set; with fewer texts than rows, the later headers stay empty.
         for (int i = 0; i < this.rowCount && i < this.RowHeaders.Length; i++)
         {
            this.grid.Rows[i].HeaderCell.Value = this.RowHeaders[i];
            width = Math.Max(width, TextRenderer.MeasureText(this.RowHeaders[i], this.grid.Font).Width);
         }
         // Adds 24 pixels to the widest measured text, so a widest header of 60 pixels gives 84.
         this.grid.RowHeadersWidth = width + 24;
      }
   }

   public void ResetTable()
   {
      this.BuildTable();
   }

   // Shows the store's current values.
   public void RefreshTable()
   {
      // In virtual mode a repaint asks CellValueNeeded for every visible cell again, so the grid
      // picks up whatever the store holds now.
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
      // Empty when there is nothing to read or fewer than two rows, since each point needs both
      // row 0 and row 1.
      if (this.dataStore == null || !this.dataStore.IsRomLoaded() || this.CellValueNeeded == null || this.rowCount < 2)
      {
         return points;
      }
      for (int c = 0; c < this.columnCount; c++)
      {
         // One point per column: 3 columns give 3 points, with x from row 0 and y from row 1.
         points.Add(new PointF(this.GetValue(c, 0), this.GetValue(c, 1)));
      }
      return points;
   }

   internal List<int> GetSelectedColumns()
   {
      List<int> columns = new List<int>();
      if (this.showSelection)
      {
         // One entry per selected cell, so a column with two selected cells appears twice.
         foreach (DataGridViewCell cell in this.grid.SelectedCells)
         {
            columns.Add(cell.ColumnIndex);
         }
      }
      return columns;
   }

   /// <summary>
   /// Callers must make sure CellValueNeeded is set first, as GetPoints and grid_KeyDown do; a null
   /// Value converts to 0.
   /// </summary>
   private float GetValue(int column, int row)
   {
      DataGridViewCellValueEventArgs e = new DataGridViewCellValueEventArgs(column, row);
      this.CellValueNeeded(e);
      return Convert.ToSingle(e.Value);
   }

   // Hands the owner a new graph of this table, unless the last one is still shown.
   private void RequestGraph()
   {
      // A graph that has been removed from its parent or disposed no longer blocks this, so a
      // fresh one is made.
      if (!this.showGraph || this.dataStore == null || this.GraphRequested == null || (this.graph != null && this.graph.Parent != null && !this.graph.IsDisposed))
      {
         return;
      }
      this.graph = new ctrlAdvGraph();
      // Labelled with the second row header when there is one, otherwise with null.
      this.graph.SetLabel(this.RowHeaders != null && this.RowHeaders.Length > 1 ? this.RowHeaders[1] : null);
      this.graph.SetTables(new ctrlAdvTable[] { this });
      this.graph.Initialize(ref this.dataStore, ref this.dataStore.AppSettings);
      // The graph is fully set up before the owner receives it.
      this.GraphRequested(this.graph);
   }

   private void ctrlAdvTable_Load(object sender, EventArgs e)
   {
      this.RequestGraph();
   }

   private void grid_Enter(object sender, EventArgs e)
   {
      // Entering the grid again brings back a graph that was closed.
      this.RequestGraph();
   }

   // Keys reach the grid again after an edit was cancelled.
   private void grid_MouseDown(object sender, MouseEventArgs e)
   {
      this.grid.Focus();
   }

   private void grid_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
   {
      // Outside a loaded tune, the cell is left without a value and shows blank.
      if (this.CellValueNeeded != null && this.dataStore != null && this.dataStore.IsRomLoaded())
      {
         this.CellValueNeeded(e);
         // Cells hold text, so what is typed reaches the owner's checks as text.
         e.Value = string.Format("{0:0.##}", e.Value);
      }
   }

   private void grid_CellValuePushed(object sender, DataGridViewCellValueEventArgs e)
   {
      // The owner stores the value; the graph then repaints to show it.
      if (this.CellValuePushed != null)
      {
         this.CellValuePushed(e);
      }
      if (this.graph != null)
      {
         this.graph.Invalidate();
      }
   }

   private void grid_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
   {
      if (this.CellValidating != null)
      {
         // The owner can set e.Cancel to reject the typed text and keep the cell in edit.
         this.CellValidating(e);
      }
   }

   // A pushed value the owner cannot parse is dropped; the cell keeps its error text, and the
   // undo step the owner opened before parsing is closed.
   private void grid_DataError(object sender, DataGridViewDataErrorEventArgs e)
   {
      // Stops the grid from raising the error itself.
      e.ThrowException = false;
      this.grid.CancelEdit();
      this.grid.Focus();
      this.dataStore.EndUndoStep();
   }

   private void grid_SelectionChanged(object sender, EventArgs e)
   {
      if (this.SelectionChanged != null)
      {
         // Passes the grid's own collection of selected cells.
         this.SelectionChanged(this.grid.SelectedCells);
      }
      if (this.graph != null)
      {
         this.graph.Invalidate();
      }
   }

   // Page Up / Page Down step the selected cells by the increment amount.
   private void grid_KeyDown(object sender, KeyEventArgs e)
   {
      // Only acts when the table is editable, both value handlers are set and the key is Page Up
      // or Page Down.
      if (!this.editable || this.CellValueNeeded == null || this.CellValuePushed == null || (e.KeyCode != Keys.PageUp && e.KeyCode != Keys.PageDown))
      {
         return;
      }
      double step = e.KeyCode == Keys.PageUp ? this.increment : -this.increment;
      foreach (DataGridViewCell cell in this.grid.SelectedCells)
      {
         DataGridViewCellValueEventArgs args = new DataGridViewCellValueEventArgs(cell.ColumnIndex, cell.RowIndex);
         // Sent as text, the same form as typed input: a cell at 10 with increment 0.5 becomes
         // "10.5" on Page Up.
         args.Value = (this.GetValue(cell.ColumnIndex, cell.RowIndex) + step).ToString();
         this.grid_CellValuePushed(this.grid, args);
      }
      // Repaints so the stepped cells pull their new values.
      this.grid.Invalidate();
      // Keeps the grid from also moving the selection by a page.
      e.Handled = true;
   }

   /// <summary>
   /// VirtualMode is what makes the grid raise CellValueNeeded and CellValuePushed; with adding and
   /// deleting rows turned off, the row count stays at what BuildTable set.
   /// </summary>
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
