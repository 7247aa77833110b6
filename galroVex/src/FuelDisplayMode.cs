/// <summary>
/// Names three ways of showing fuel values: fuelDuty, fuelInjDur and fuelRaw.
/// </summary>
enum FuelDisplayMode
{
   fuelDuty,
   fuelInjDur,
   fuelRaw,
}
