/*
 * Fills four text boxes from the licence manager's strings. Register copies them back and sends
 * them in one web service request, then reports the result in the status label. Any exception from
 * the request becomes a generic message, and the dialog stays open for another try.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Takes the registration details into the licence manager and sends them to the licence server.
/// The answer is only shown: the edition is not changed here.
/// </summary>
class frmRegister : Form
{
   private LicenseManager licenseManager;
   private Label lblName;
   private Label lblEmail;
   private Label lblCompany;
   private Label lblKey;
   private TextBox txtName;
   private TextBox txtEmail;
   private TextBox txtCompany;
   private TextBox txtKey;
   private Label lblStatus;
   private Button btnRegister;
   private Button btnClose;

   // The one caller (the Help menu) passes true for p2.
   public frmRegister(LicenseManager p1, bool p2)
   {
      this.InitializeComponent();
      this.licenseManager = p1;
      this.txtName.Text = p1.string_1;
      this.txtEmail.Text = p1.string_4;
      this.txtCompany.Text = p1.string_5;
      this.txtKey.Text = p1.string_6;
   }

   private void btnRegister_Click(object sender, EventArgs e)
   {
      // The fields are stored before the request, so they stay in the licence manager even when
      // the request fails.
      this.licenseManager.string_1 = this.txtName.Text;
      this.licenseManager.string_4 = this.txtEmail.Text;
      this.licenseManager.string_5 = this.txtCompany.Text;
      this.licenseManager.string_6 = this.txtKey.Text;
      galroVex.LicenseWebSrv.LicenseWebSrv service = new galroVex.LicenseWebSrv.LicenseWebSrv();
      // The timeout is 30000 ms. The call runs on the UI thread, so the window waits up to 30
      // seconds for an answer.
      service.Timeout = 30000;
      try
      {
         // Same argument order as the emulator's licence request; this dialog has no device serial or vendor.
         if (service.RegisterLicense(this.licenseManager.string_4, this.licenseManager.string_6, this.licenseManager.string_5, this.licenseManager.string_1, string.Empty, string.Empty))
         {
            this.lblStatus.Text = "Registration requested. You will get a notification email shortly.";
         }
         else
         {
            this.lblStatus.Text = "The licence server refused the registration.";
         }
      }
      catch (Exception)
      {
         this.lblStatus.Text = "Problem with the webservice or internet connection";
      }
      // This line is reached on every path, since the catch swallows all exceptions.
      service.Dispose();
   }

   private void InitializeComponent()
   {
      this.lblName = new Label();
      this.lblEmail = new Label();
      this.lblCompany = new Label();
      this.lblKey = new Label();
      this.txtName = new TextBox();
      this.txtEmail = new TextBox();
      this.txtCompany = new TextBox();
      this.txtKey = new TextBox();
      this.lblStatus = new Label();
      this.btnRegister = new Button();
      this.btnClose = new Button();
      base.SuspendLayout();
      this.lblName.AutoSize = true;
      this.lblName.Location = new Point(12, 15);
      this.lblName.Name = "lblName";
      this.lblName.Text = "Name:";
      this.lblEmail.AutoSize = true;
      this.lblEmail.Location = new Point(12, 41);
      this.lblEmail.Name = "lblEmail";
      this.lblEmail.Text = "E-mail:";
      this.lblCompany.AutoSize = true;
      this.lblCompany.Location = new Point(12, 67);
      this.lblCompany.Name = "lblCompany";
      this.lblCompany.Text = "Company:";
      this.lblKey.AutoSize = true;
      this.lblKey.Location = new Point(12, 93);
      this.lblKey.Name = "lblKey";
      this.lblKey.Text = "Key:";
      this.txtName.Location = new Point(90, 12);
      this.txtName.Name = "txtName";
      this.txtName.Size = new Size(222, 20);
      this.txtName.TabIndex = 0;
      this.txtEmail.Location = new Point(90, 38);
      this.txtEmail.Name = "txtEmail";
      this.txtEmail.Size = new Size(222, 20);
      this.txtEmail.TabIndex = 1;
      this.txtCompany.Location = new Point(90, 64);
      this.txtCompany.Name = "txtCompany";
      this.txtCompany.Size = new Size(222, 20);
      this.txtCompany.TabIndex = 2;
      this.txtKey.Location = new Point(90, 90);
      this.txtKey.Name = "txtKey";
      this.txtKey.Size = new Size(222, 20);
      this.txtKey.TabIndex = 3;
      this.lblStatus.Location = new Point(12, 118);
      this.lblStatus.Name = "lblStatus";
      this.lblStatus.Size = new Size(300, 30);
      this.btnRegister.Location = new Point(156, 152);
      this.btnRegister.Name = "btnRegister";
      this.btnRegister.Size = new Size(75, 23);
      this.btnRegister.TabIndex = 4;
      this.btnRegister.Text = "Register";
      this.btnRegister.Click += new EventHandler(this.btnRegister_Click);
      this.btnClose.DialogResult = DialogResult.Cancel;
      this.btnClose.Location = new Point(237, 152);
      this.btnClose.Name = "btnClose";
      this.btnClose.Size = new Size(75, 23);
      this.btnClose.TabIndex = 5;
      this.btnClose.Text = "Close";
      base.AcceptButton = this.btnRegister;
      base.CancelButton = this.btnClose;
      base.ClientSize = new Size(324, 187);
      base.Controls.Add(this.lblName);
      base.Controls.Add(this.lblEmail);
      base.Controls.Add(this.lblCompany);
      base.Controls.Add(this.lblKey);
      base.Controls.Add(this.txtName);
      base.Controls.Add(this.txtEmail);
      base.Controls.Add(this.txtCompany);
      base.Controls.Add(this.txtKey);
      base.Controls.Add(this.lblStatus);
      base.Controls.Add(this.btnRegister);
      base.Controls.Add(this.btnClose);
      base.FormBorderStyle = FormBorderStyle.FixedDialog;
      base.MaximizeBox = false;
      base.MinimizeBox = false;
      base.Name = "frmRegister";
      base.ShowInTaskbar = false;
      base.StartPosition = FormStartPosition.CenterParent;
      this.Text = "Register";
      base.ResumeLayout(false);
      base.PerformLayout();
   }
}
