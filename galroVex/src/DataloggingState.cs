/// <summary>
/// Ten named datalogging states, with no values given, so they are numbered from zero in listed
/// order.
/// </summary>
enum DataloggingState
{
   Connected,
   Disconnected,
   Link,
   Loading,
   Pause,
   Playing,
   PlayingR,
   Recording,
   Stop,
   Timeout,
}
