/// <summary>
/// Load scalar for TPS load indexing (EcuDataStore.IsTpsIndexed): the alpha-N scalar's throttle
/// positions under its own title and undo label.
/// </summary>
class frmMapScalarTPS : frmAlphanScalar
{
   public frmMapScalarTPS()
   {
      this.Text = "TPS load scalar";
   }
}
