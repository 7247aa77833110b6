/*
 * Two named air-fuel unit choices: afr and lambda.
 */
namespace galroVex.Data
{
   enum AirFuelUnits
   {
      afr,
      lambda,
   }
}
