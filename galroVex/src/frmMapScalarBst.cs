/// <summary>
/// Load scalar of the boost tables: the boost (AppConfig boost units, above int_6) of each load
/// column of the chosen tables, in the map set the tables window shows.
/// </summary>
class frmMapScalarBst : frmGridDialog
{
   public frmMapScalarBst()
   {
      this.Text = "Boost load scalar";
   }

   public override void method_0(ref EcuDataStore tuneManager)
   {
      this.colValue.HeaderText = "Boost (" + tuneManager.class22_0.mapSensorUnits_1 + ")";
      base.method_0(ref tuneManager);
   }

   protected override object Value(int column)
   {
      return this.tuneManager.method_245(this.tuneManager.method_163((byte)column)).ToString("0.##");
   }

   protected override void Write(int column, string text)
   {
      this.tuneManager.method_173(column, this.tuneManager.method_250(float.Parse(text)));
   }
}
