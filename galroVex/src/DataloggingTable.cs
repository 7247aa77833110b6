/// <summary>
/// Two datalogging table choices, numbered 0 and 1 in listed order.
/// </summary>
enum DataloggingTable
{
   tableMain,
   tableMinimal,
}
