enum VssUnits
{
   kmh,
   mph,
}
