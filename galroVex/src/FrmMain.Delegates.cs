partial class FrmMain : System.Windows.Forms.Form
{
    private delegate void ConfigChangedHandler(ConfigRecord record);
    private delegate void EmulatorStateHandler(galroVex.Data.EmulatorState state, int remaining, bool inSync);
    private delegate void EmulatorProgressHandler(int progress);
    /// <summary>
    /// Passes the record by ref, so a handler can reassign the caller's own variable, not just
    /// change its contents.
    /// </summary>
    private delegate void ConfigRefHandler(ref ConfigRecord record);
}
