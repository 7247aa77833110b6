/// <summary>
/// Pressure units for MAP readings: Bar, inHg, inHgG, kPa, mBar and psi.
/// </summary>
enum MapSensorUnits
{
   Bar,
   inHg,
   inHgG,
   kPa,
   mBar,
   psi,
}
