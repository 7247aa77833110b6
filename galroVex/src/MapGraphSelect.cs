/// <summary>
/// Two graph drawing choices, fill and sqaure, kept under those names.
/// </summary>
enum MapGraphSelect
{
   fill,
   sqaure,
}
