/// <summary>
/// Rpm scalar: the rpm of each table row, in the map set the tables window shows. The menu item
/// is there without a tune too; the dialog is then empty.
/// </summary>
class frmRpmScalar : frmGridDialog
{
   public frmRpmScalar()
   {
      this.integers = true;
      this.colColumn.HeaderText = "Row";
      this.colValue.HeaderText = "rpm";
      this.Text = "Rpm scalar";
   }

   protected override int RowCount
   {
      get { return this.tuneManager.IsRomLoaded() ? this.tuneManager.GetRpmRowCount() : 0; }
   }

   protected override object Value(int row)
   {
      return this.tuneManager.GetRpm((byte)row);
   }

   protected override void Write(int row, string text)
   {
      this.tuneManager.SetRpm(row, int.Parse(text));
   }
}
