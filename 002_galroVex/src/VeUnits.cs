enum VeUnits
{
   Multiplier,
   Percent,
}
