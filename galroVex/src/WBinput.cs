/// <summary>
/// Four input choices for WBinput: b6Input, egrInput, eldInput and o2Input.
/// </summary>
enum WBinput
{
   b6Input,
   egrInput,
   eldInput,
   o2Input,
}
