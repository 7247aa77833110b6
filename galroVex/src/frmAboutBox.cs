/*
 * The version and edition labels are filled from the main form at construction; the single OK
 * button is both accept and cancel button, so Enter and Escape both close with OK.
 */
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// The program's name, version (FrmMain.GetVersionString) and edition.
/// </summary>
class frmAboutBox : Form
{
   private Label lblProduct;
   private Label lblVersion;
   private Label lblEdition;
   private Button btnOk;

   public frmAboutBox(FrmMain mainForm)
   {
      this.InitializeComponent();
      this.lblVersion.Text = "Version " + mainForm.GetVersionString();
      this.lblEdition.Text = "Edition: " + mainForm.LicenseManager.GetEditionInfo();
   }

   private void InitializeComponent()
   {
      this.lblProduct = new Label();
      this.lblVersion = new Label();
      this.lblEdition = new Label();
      this.btnOk = new Button();
      base.SuspendLayout();
      this.lblProduct.AutoSize = true;
      this.lblProduct.Font = new Font("Microsoft Sans Serif", 12f, FontStyle.Bold);
      this.lblProduct.Location = new Point(12, 12);
      this.lblProduct.Name = "lblProduct";
      this.lblProduct.TabIndex = 0;
      this.lblProduct.Text = "galroVex";
      this.lblVersion.AutoSize = true;
      this.lblVersion.Location = new Point(12, 44);
      this.lblVersion.Name = "lblVersion";
      this.lblVersion.TabIndex = 1;
      this.lblEdition.AutoSize = true;
      this.lblEdition.Location = new Point(12, 66);
      this.lblEdition.Name = "lblEdition";
      this.lblEdition.TabIndex = 2;
      this.btnOk.DialogResult = DialogResult.OK;
      this.btnOk.Location = new Point(197, 96);
      this.btnOk.Name = "btnOk";
      this.btnOk.Size = new Size(75, 23);
      this.btnOk.TabIndex = 3;
      this.btnOk.Text = "OK";
      base.AcceptButton = this.btnOk;
      base.CancelButton = this.btnOk;
      base.ClientSize = new Size(284, 131);
      base.Controls.Add(this.lblProduct);
      base.Controls.Add(this.lblVersion);
      base.Controls.Add(this.lblEdition);
      base.Controls.Add(this.btnOk);
      base.FormBorderStyle = FormBorderStyle.FixedDialog;
      base.MaximizeBox = false;
      base.MinimizeBox = false;
      base.Name = "frmAboutBox";
      base.ShowInTaskbar = false;
      base.StartPosition = FormStartPosition.CenterParent;
      this.Text = "About galroVex";
      base.ResumeLayout(false);
      base.PerformLayout();
   }
}
