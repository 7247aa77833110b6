/*
 * Temperature unit choice, C or F, valued 0 and 1.
 */
namespace galroVex.Data
{
   enum TemperatureUnits
   {
      C,
      F,
   }
}
