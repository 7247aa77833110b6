/*
 * Subclasses provide Value and Write, and may override RowCount and set integers. Column 0 shows
 * the row number from 1, and column 1 holds the editable text. OK has no DialogResult of its own,
 * so a bad entry leaves the dialog open.
 */
using System;
using System.Windows.Forms;

/// <summary>
/// A dialog that edits one value a row of the tune in a grid (the load and rpm scalars, gear learn):
/// Initialize fills the rows as text, so an entry that is no number stays for OK to mark; OK checks
/// every entry before anything is written, so a bad one writes nothing, then writes them all as one
/// undo step labelled with the dialog's title.
/// </summary>
abstract class frmGridDialog : Form
{
   protected EcuDataStore tuneManager;
   /// <summary>
   /// When true, OK requires IsInteger instead of IsNumber and sets the matching error text.
   /// </summary>
   protected bool integers;
   protected DataGridView grid;
   protected DataGridViewTextBoxColumn colColumn;
   protected DataGridViewTextBoxColumn colValue;
   protected Button btnOK;
   protected Button btnCancel;

   public frmGridDialog()
   {
      this.InitializeComponent();
   }

   /// <summary>
   /// Initialize reads this only after tuneManager is set, so the default may use AppSettings.
   /// </summary>
   protected virtual int RowCount
   {
      get { return this.tuneManager.AppSettings.GetLoadColumnCount(); }
   }

   protected abstract object Value(int row);

   protected abstract void Write(int row, string text);

   public virtual void Initialize(ref EcuDataStore tuneManager)
   {
      this.tuneManager = tuneManager;
      for (int i = 0; i < this.RowCount; i++)
      {
         // Row 0 shows 1. Values go in as strings, so OK always checks and parses text.
         this.grid.Rows.Add(i + 1, Convert.ToString(this.Value(i)));
      }
   }

   private void btnOK_Click(object sender, EventArgs e)
   {
      // Commits a cell still in edit, so its typed text is in Value before the check.
      this.grid.EndEdit();
      foreach (DataGridViewRow row in this.grid.Rows)
      {
         DataGridViewCell cell = row.Cells[1];
         string text = Convert.ToString(cell.Value);
         cell.ErrorText = (this.integers ? this.tuneManager.IsInteger(text) : this.tuneManager.IsNumber(text)) ? string.Empty : this.integers ? "Integer required" : "Number required";
         // The first bad cell stops the loop before BeginUndoStep, so nothing is written; cells
         // after it are not checked on this pass.
         if (cell.ErrorText.Length > 0)
         {
            return;
         }
      }
      this.tuneManager.BeginUndoStep(this.Text);
      foreach (DataGridViewRow row in this.grid.Rows)
      {
         // row.Index matches the index given to Value when the rows were filled.
         this.Write(row.Index, Convert.ToString(row.Cells[1].Value));
      }
      this.tuneManager.EndUndoStep();
      base.DialogResult = DialogResult.OK;
   }

   private void InitializeComponent()
   {
      this.grid = new DataGridView();
      this.colColumn = new DataGridViewTextBoxColumn();
      this.colValue = new DataGridViewTextBoxColumn();
      this.btnOK = new Button();
      this.btnCancel = new Button();
      ((System.ComponentModel.ISupportInitialize)this.grid).BeginInit();
      base.SuspendLayout();
      this.grid.AllowUserToAddRows = false;
      this.grid.AllowUserToDeleteRows = false;
      this.grid.Columns.AddRange(new DataGridViewColumn[] { this.colColumn, this.colValue });
      this.grid.Location = new System.Drawing.Point(12, 12);
      this.grid.Name = "grid";
      this.grid.RowHeadersVisible = false;
      this.grid.Size = new System.Drawing.Size(200, 300);
      this.colColumn.HeaderText = "Column";
      this.colColumn.ReadOnly = true;
      this.colColumn.Width = 60;
      this.colValue.Width = 110;
      this.btnOK.Location = new System.Drawing.Point(56, 322);
      this.btnOK.Name = "btnOK";
      this.btnOK.Text = "OK";
      this.btnOK.Click += new EventHandler(this.btnOK_Click);
      this.btnCancel.DialogResult = DialogResult.Cancel;
      this.btnCancel.Location = new System.Drawing.Point(137, 322);
      this.btnCancel.Name = "btnCancel";
      this.btnCancel.Text = "Cancel";
      base.CancelButton = this.btnCancel;
      base.ClientSize = new System.Drawing.Size(224, 357);
      base.Controls.Add(this.grid);
      base.Controls.Add(this.btnOK);
      base.Controls.Add(this.btnCancel);
      base.FormBorderStyle = FormBorderStyle.FixedDialog;
      base.MaximizeBox = false;
      base.MinimizeBox = false;
      base.Name = base.GetType().Name;
      base.StartPosition = FormStartPosition.CenterParent;
      ((System.ComponentModel.ISupportInitialize)this.grid).EndInit();
      base.ResumeLayout(false);
   }
}
