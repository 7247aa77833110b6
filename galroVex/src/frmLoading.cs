using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Shown while the main window builds its controllers. It closes with OK when they are ready, and
/// gives the main window back its input.
/// </summary>
class frmLoading : Form
{
   private FrmMain mainForm;
   private Label label1;

   public frmLoading(FrmMain mainForm)
   {
      this.mainForm = mainForm;
      this.InitializeComponent();
   }

   private void frmLoading_Shown(object sender, EventArgs e)
   {
      Application.DoEvents();
      this.mainForm.InitializeControllers();
      this.mainForm.Enabled = true;
      this.DialogResult = DialogResult.OK;
   }

   private void InitializeComponent()
   {
      this.label1 = new Label();
      this.SuspendLayout();
      // 
      // label1
      // 
      this.label1.Dock = DockStyle.Fill;
      this.label1.Name = "label1";
      this.label1.Text = "Loading galroVex...";
      this.label1.TextAlign = ContentAlignment.MiddleCenter;
      // 
      // frmLoading
      // 
      this.ClientSize = new Size(260, 80);
      this.Controls.Add(this.label1);
      this.FormBorderStyle = FormBorderStyle.FixedDialog;
      this.Name = "frmLoading";
      this.ShowInTaskbar = false;
      this.StartPosition = FormStartPosition.CenterScreen;
      this.Text = "galroVex";
      this.Shown += new EventHandler(this.frmLoading_Shown);
      this.ResumeLayout(false);
   }
}
