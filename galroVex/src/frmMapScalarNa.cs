/// <summary>
/// Load scalar of the NA tables: the manifold pressure (mbar absolute) of their 12 load columns,
/// in the map set the tables window shows.
/// </summary>
class frmMapScalarNa : frmGridDialog
{
   public frmMapScalarNa()
   {
      this.integers = true;
      this.colValue.HeaderText = "mbar";
      this.Text = "NA load scalar";
   }

   protected override int RowCount
   {
      get { return 12; }
   }

   protected override object Value(int column)
   {
      return this.tuneManager.GetLoad((byte)column);
   }

   protected override void Write(int column, string text)
   {
      this.tuneManager.SetLoad(column, int.Parse(text));
   }
}
