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

   public override void Initialize(ref EcuDataStore tuneManager)
   {
      this.colValue.HeaderText = "Boost (" + tuneManager.AppSettings.mapSensorUnits_1 + ")";
      base.Initialize(ref tuneManager);
   }

   protected override object Value(int column)
   {
      return this.tuneManager.MbarToBoost(this.tuneManager.GetLoad((byte)column)).ToString("0.##");
   }

   protected override void Write(int column, string text)
   {
      this.tuneManager.SetLoad(column, this.tuneManager.BoostToMbar(float.Parse(text)));
   }
}
