using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

/// <summary>
/// The shown table of the tune (EcuDataStore.ShownTable) as a grid: one row per rpm (GetRpm),
/// one column per load (GetLoad). Cells are read with GetShownTableValue and written with
/// SetTableValue, each edit in its own undo step.
/// </summary>
class CtrlGrid : UserControl
{
   /// <summary>Names of the store's table numbers (EcuDataStore.TableAddress).</summary>
   public static readonly string[] TableNames = { "Fuel low cam", "Fuel high cam", "Ignition low cam", "Ignition high cam", "Secondary fuel low cam", "Secondary fuel high cam", "Secondary ignition low cam", "Secondary ignition high cam" };

   // Methods
   /// <summary>Map trial whose marked cells are shown shaded.</summary>
   public CalibrationController Trial;

   public CtrlGrid()
   {
      this.InitializeComponent();
   }

   public void Bind(ref EcuDataStore store)
   {
      this.dataStore = store;
   }

   /// <summary>
   /// Sizes the grid to the tune's axes (empty without a tune), renames the headers and has every
   /// cell read again.
   /// </summary>
   public void RefreshTable()
   {
      if (!this.dataStore.IsRomLoaded())
      {
         this.grid.RowCount = 0;
         this.grid.ColumnCount = 0;
         return;
      }
      this.grid.ColumnCount = this.dataStore.AppSettings.GetLoadColumnCount();
      this.grid.RowCount = this.dataStore.GetRpmRowCount();
      for (int i = 0; i < this.grid.ColumnCount; i++)
      {
         this.grid.Columns[i].HeaderText = this.dataStore.GetLoad((byte)i).ToString();
         this.grid.Columns[i].SortMode = DataGridViewColumnSortMode.NotSortable;
         this.grid.Columns[i].Width = 38;
      }
      for (int i = 0; i < this.grid.RowCount; i++)
      {
         this.grid.Rows[i].HeaderCell.Value = this.dataStore.GetRpm((byte)i).ToString();
      }
      this.grid.Invalidate();
   }

   /// <summary>
   /// Puts the values of the rectangle around the selected cells on the clipboard, tab between
   /// columns and a line per row, as spreadsheets take them.
   /// </summary>
   public void CopySelection()
   {
      if (this.grid.SelectedCells.Count == 0)
      {
         return;
      }
      Rectangle area = this.SelectedArea();
      StringBuilder text = new StringBuilder();
      for (int row = area.Top; row < area.Bottom; row++)
      {
         for (int col = area.Left; col < area.Right; col++)
         {
            text.Append(this.dataStore.GetShownTableValue((byte)col, (byte)row));
            text.Append((col == area.Right - 1) ? "\r\n" : "\t");
         }
      }
      Clipboard.SetText(text.ToString());
   }

   /// <summary>
   /// Writes the clipboard's rows of tab-separated values from the top left selected cell on, in
   /// one undo step. Values past the table's edge and text that is not a number are left out.
   /// </summary>
   public void PasteClipboard()
   {
      if (this.grid.SelectedCells.Count == 0 || !Clipboard.ContainsText())
      {
         return;
      }
      Rectangle area = this.SelectedArea();
      string[] lines = Clipboard.GetText().Replace("\r", "").Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
      this.dataStore.BeginUndoStep("Paste");
      for (int i = 0; i < lines.Length && area.Top + i < this.grid.RowCount; i++)
      {
         string[] values = lines[i].Split('\t');
         for (int j = 0; j < values.Length && area.Left + j < this.grid.ColumnCount; j++)
         {
            double value;
            if (double.TryParse(values[j], out value))
            {
               this.dataStore.SetTableValue(this.dataStore.ShownTable, area.Top + i, area.Left + j, value);
            }
         }
      }
      this.dataStore.EndUndoStep();
   }

   private Rectangle SelectedArea()
   {
      int left = int.MaxValue, top = int.MaxValue, right = 0, bottom = 0;
      foreach (DataGridViewCell cell in this.grid.SelectedCells)
      {
         left = Math.Min(left, cell.ColumnIndex);
         top = Math.Min(top, cell.RowIndex);
         right = Math.Max(right, cell.ColumnIndex + 1);
         bottom = Math.Max(bottom, cell.RowIndex + 1);
      }
      return Rectangle.FromLTRB(left, top, right, bottom);
   }

   private void grid_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
   {
      e.Value = this.dataStore.GetShownTableValue((byte)e.ColumnIndex, (byte)e.RowIndex);
   }

   private void grid_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
   {
      if (this.Trial != null && this.Trial.TrialCells[e.RowIndex, e.ColumnIndex])
      {
         e.CellStyle.BackColor = Color.LightGreen;
      }
   }

   private void grid_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
   {
      if (this.grid.IsCurrentCellInEditMode)
      {
         e.Cancel = !this.dataStore.IsNumber(e.FormattedValue.ToString());
      }
   }

   private void grid_CellValuePushed(object sender, DataGridViewCellValueEventArgs e)
   {
      this.dataStore.BeginUndoStep(TableNames[this.dataStore.ShownTable]);
      this.dataStore.SetTableValue(this.dataStore.ShownTable, e.RowIndex, e.ColumnIndex, double.Parse(e.Value.ToString()));
      this.dataStore.EndUndoStep();
   }

   /// <summary>
   /// The store keeps the selection (X = load column, Y = rpm row) for frmQuickAdjust, which is
   /// handed only the store. Mono raises SelectionChanged only for some changes and CellStateChanged
   /// before the grid's list is updated, so both events rebuild it.
   /// </summary>
   private void grid_SelectionChanged(object sender, EventArgs e)
   {
      this.dataStore.SelectedCells.Clear();
      foreach (DataGridViewCell cell in this.grid.SelectedCells)
      {
         this.dataStore.SelectedCells.Add(new Point(cell.ColumnIndex, cell.RowIndex));
      }
   }

   private void InitializeComponent()
   {
      this.grid = new DataGridView();
      ((ISupportInitialize)this.grid).BeginInit();
      base.SuspendLayout();
      this.grid.AllowUserToAddRows = false;
      this.grid.AllowUserToDeleteRows = false;
      this.grid.AllowUserToResizeRows = false;
      this.grid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
      this.grid.DefaultCellStyle.Format = "0.##";
      this.grid.Dock = DockStyle.Fill;
      this.grid.Location = new Point(0, 0);
      this.grid.Name = "grid";
      this.grid.RowHeadersWidth = 60;
      this.grid.RowTemplate.Height = 18;
      this.grid.Size = new Size(600, 300);
      this.grid.TabIndex = 0;
      this.grid.VirtualMode = true;
      this.grid.CellValueNeeded += new DataGridViewCellValueEventHandler(this.grid_CellValueNeeded);
      this.grid.CellValuePushed += new DataGridViewCellValueEventHandler(this.grid_CellValuePushed);
      this.grid.CellFormatting += new DataGridViewCellFormattingEventHandler(this.grid_CellFormatting);
      this.grid.CellValidating += new DataGridViewCellValidatingEventHandler(this.grid_CellValidating);
      this.grid.CellStateChanged += new DataGridViewCellStateChangedEventHandler(this.grid_SelectionChanged);
      this.grid.SelectionChanged += new EventHandler(this.grid_SelectionChanged);
      base.Controls.Add(this.grid);
      base.Name = "CtrlGrid";
      base.Size = new Size(600, 300);
      ((ISupportInitialize)this.grid).EndInit();
      base.ResumeLayout(false);
   }

   // Fields
   internal DataGridView grid;
   private EcuDataStore dataStore;
}
