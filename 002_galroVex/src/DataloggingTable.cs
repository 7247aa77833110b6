enum DataloggingTable
{
   tableMain,
   tableMinimal,
}
