/// <summary>
/// Names three emulator types as enum values, numbered zero to two in order.
/// </summary>
enum EmulatorMoatesType
{
   CobraRTP,
   demon,
   ostrich_1,
}
