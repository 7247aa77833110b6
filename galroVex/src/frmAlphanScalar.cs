/// <summary>
/// Load scalar for alpha-N (EcuDataStore.IsAlphaN): the throttle position (percent) of each load
/// column of the chosen tables, in the map set the tables window shows. The load axis then holds
/// throttle bytes; SetLoad takes mbar, so the byte goes through GetMapLoad.
/// </summary>
class frmAlphanScalar : frmGridDialog
{
   public frmAlphanScalar()
   {
      this.colValue.HeaderText = "Throttle (%)";
      this.Text = "Alpha-N load scalar";
   }

   protected override object Value(int column)
   {
      return this.tuneManager.ByteToPercent(this.tuneManager.GetLoadByte(column));
   }

   protected override void Write(int column, string text)
   {
      this.tuneManager.SetLoad(column, this.tuneManager.GetMapLoad(this.tuneManager.PercentToByte(double.Parse(text))));
   }
}
