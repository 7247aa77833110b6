/*
 * Two named correction unit choices: multi and percentage.
 */
namespace galroVex.Data
{
   enum CorrectionUnits
   {
      multi,
      percentage,
   }
}
