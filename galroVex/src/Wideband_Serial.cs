/// <summary>
/// Order of the cmbWbDirectType list.
/// </summary>
enum Wideband_Serial
{
   Innovate,
   PLX,
   AEM,
   Zeitronix,
}
