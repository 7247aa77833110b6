/*
 * Three sensor choices, valued 0 to 2: ect, gear, rpm.
 */
namespace galroVex.Data
{
   enum Sensors
   {
      ect,
      gear,
      rpm,
   }
}
