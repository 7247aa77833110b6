/// <summary>
/// Two speed units for Vss values: kmh and mph.
/// </summary>
enum VssUnits
{
   kmh,
   mph,
}
