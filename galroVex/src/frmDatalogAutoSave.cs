/*
 * Loads the auto-save options from ConnectionSettings in Initialize and writes them back only on
 * OK, so Cancel leaves them unchanged. Browse changes only the text box until OK copies it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Auto-save of recordings: saved into a folder when the recording stops, and/or every few minutes
/// while it runs (ConnectionSettings.IsAutoSaveOnStop / IsAutoSaveTimed).
/// </summary>
class frmDatalogAutoSave : Form
{
   private CheckBox chkOnStop;
   private CheckBox chkTimed;
   private NumericUpDown numMinutes;
   private Label lblFolder;
   private TextBox txtbFolder;
   private Button btnBrowse;
   private Button btnOk;
   private Button btnCancel;
   private ConnectionSettings viewController;

   public frmDatalogAutoSave()
   {
      this.InitializeComponent();
   }

   public void Initialize(ref EcuDataStore tuneManager, ref ConnectionSettings viewController)
   {
      this.viewController = viewController;
      this.chkOnStop.Checked = viewController.IsAutoSaveOnStop();
      this.chkTimed.Checked = viewController.IsAutoSaveTimed();
      // The stored minutes must lie within the spinner's 1 to 60, or NumericUpDown throws when its
      // Value is set.
      this.numMinutes.Value = viewController.AutoSaveMinutes;
      this.txtbFolder.Text = viewController.AutoSaveFolder;
   }

   private void btnBrowse_Click(object sender, EventArgs e)
   {
      FolderBrowserDialog dialog = new FolderBrowserDialog();
      // The dialog starts at the folder now typed, and cancelling it keeps that text.
      dialog.SelectedPath = this.txtbFolder.Text;
      if (dialog.ShowDialog() == DialogResult.OK)
      {
         this.txtbFolder.Text = dialog.SelectedPath;
      }
      dialog.Dispose();
   }

   private void btnOk_Click(object sender, EventArgs e)
   {
      // btnOk also carries DialogResult.OK, so the form closes after this handler has copied the
      // values.
      this.viewController.AutoSaveOnStop = this.chkOnStop.Checked;
      this.viewController.AutoSaveTimed = this.chkTimed.Checked;
      this.viewController.AutoSaveMinutes = (int)this.numMinutes.Value;
      this.viewController.AutoSaveFolder = this.txtbFolder.Text;
   }

   private void InitializeComponent()
   {
      this.chkOnStop = new CheckBox();
      this.chkTimed = new CheckBox();
      this.numMinutes = new NumericUpDown();
      this.lblFolder = new Label();
      this.txtbFolder = new TextBox();
      this.btnBrowse = new Button();
      this.btnOk = new Button();
      this.btnCancel = new Button();
      ((System.ComponentModel.ISupportInitialize)this.numMinutes).BeginInit();
      base.SuspendLayout();
      this.chkOnStop.Location = new Point(12, 12);
      this.chkOnStop.Name = "chkOnStop";
      this.chkOnStop.Size = new Size(300, 20);
      this.chkOnStop.Text = "Save each recording when it stops";
      this.chkTimed.Location = new Point(12, 38);
      this.chkTimed.Name = "chkTimed";
      this.chkTimed.Size = new Size(220, 20);
      this.chkTimed.Text = "Save during recording every (min):";
      this.numMinutes.Location = new Point(240, 37);
      this.numMinutes.Minimum = 1;
      this.numMinutes.Maximum = 60;
      this.numMinutes.Name = "numMinutes";
      this.numMinutes.Size = new Size(50, 20);
      this.numMinutes.Value = 5;
      this.lblFolder.Location = new Point(12, 70);
      this.lblFolder.Name = "lblFolder";
      this.lblFolder.Size = new Size(50, 20);
      this.lblFolder.Text = "Folder:";
      this.txtbFolder.Location = new Point(65, 67);
      this.txtbFolder.Name = "txtbFolder";
      this.txtbFolder.Size = new Size(200, 20);
      this.btnBrowse.Location = new Point(270, 66);
      this.btnBrowse.Name = "btnBrowse";
      this.btnBrowse.Size = new Size(30, 22);
      this.btnBrowse.Text = "...";
      this.btnBrowse.Click += new EventHandler(this.btnBrowse_Click);
      this.btnOk.DialogResult = DialogResult.OK;
      this.btnOk.Location = new Point(144, 100);
      this.btnOk.Name = "btnOk";
      this.btnOk.Text = "OK";
      this.btnOk.Click += new EventHandler(this.btnOk_Click);
      this.btnCancel.DialogResult = DialogResult.Cancel;
      this.btnCancel.Location = new Point(225, 100);
      this.btnCancel.Name = "btnCancel";
      this.btnCancel.Text = "Cancel";
      base.AcceptButton = this.btnOk;
      base.CancelButton = this.btnCancel;
      base.ClientSize = new Size(312, 135);
      base.Controls.Add(this.chkOnStop);
      base.Controls.Add(this.chkTimed);
      base.Controls.Add(this.numMinutes);
      base.Controls.Add(this.lblFolder);
      base.Controls.Add(this.txtbFolder);
      base.Controls.Add(this.btnBrowse);
      base.Controls.Add(this.btnOk);
      base.Controls.Add(this.btnCancel);
      base.FormBorderStyle = FormBorderStyle.FixedDialog;
      base.Name = "frmDatalogAutoSave";
      base.StartPosition = FormStartPosition.CenterParent;
      this.Text = "Datalog auto save";
      ((System.ComponentModel.ISupportInitialize)this.numMinutes).EndInit();
      base.ResumeLayout(false);
   }
}
