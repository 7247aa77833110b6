partial class FrmMain { private void InitializeComponent() { } }
