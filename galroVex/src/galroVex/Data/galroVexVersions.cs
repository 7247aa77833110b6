/*
 * Three edition names: Developer, Tuner, datalogger, valued 0 to 2.
 */
namespace galroVex.Data
{
   enum galroVexVersions
   {
      Developer,
      Tuner,
      datalogger,
   }
}
