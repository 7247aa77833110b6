enum Wideband_Serial
{
}
