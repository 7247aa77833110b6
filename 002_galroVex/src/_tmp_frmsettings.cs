partial class frmSettings { private void InitializeComponent() { } }
