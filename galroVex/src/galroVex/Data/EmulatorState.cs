/*
 * Six named emulator states, valued 0 to 5.
 */
namespace galroVex.Data
{
   enum EmulatorState
   {
      Connected,
      Disconnected,
      Downloading_data,
      Error_detected,
      Realtime,
      Sending_data,
   }
}
