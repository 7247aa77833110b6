/// <summary>
/// Two units for VE values: a multiplier or a percentage.
/// </summary>
enum VeUnits
{
   Multiplier,
   Percent,
}
