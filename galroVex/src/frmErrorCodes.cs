/*
 * Lists ConnectionSettings.TroubleCodes on each SampleReceived and right after Initialize and
 * Clear. The list is rebuilt only when the array instance differs from the one last shown. Closing
 * unsubscribes and clears the main form's reference.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// The ECU's trouble codes, as last read by the datalogging link, with a button that clears them.
/// </summary>
class frmErrorCodes : Form
{
   private ListBox lstCodes;
   private Button btnClear;
   private ConnectionSettings viewController;
   private FrmMain mainForm;
   private byte[] shownCodes;

   public frmErrorCodes()
   {
      this.InitializeComponent();
   }

   public void Initialize(ref EcuDataStore tuneManager, ref ConnectionSettings viewController, FrmMain mainForm)
   {
      this.viewController = viewController;
      this.mainForm = mainForm;
      this.viewController.SampleReceived += this.ShowCodes;
      // ShowCodes reads only TroubleCodes, so a fresh record is enough to fill the list at once.
      this.ShowCodes(new ConfigRecord());
   }

   private void ShowCodes(ConfigRecord record)
   {
      // This compares references, not contents: a new array holding the same codes still redraws,
      // and the same array skips the redraw.
      if (this.shownCodes == this.viewController.TroubleCodes)
      {
         return;
      }
      this.shownCodes = this.viewController.TroubleCodes;
      this.lstCodes.Items.Clear();
      foreach (byte code in this.shownCodes)
      {
         this.lstCodes.Items.Add("Code " + code);
      }
      // An empty array shows one placeholder line instead of a blank list.
      if (this.shownCodes.Length == 0)
      {
         this.lstCodes.Items.Add("No trouble codes");
      }
   }

   private void btnClear_Click(object sender, EventArgs e)
   {
      this.viewController.ClearTroubleCodes();
      // Refreshes straight away; the list changes only if ClearTroubleCodes puts a new array in
      // TroubleCodes.
      this.ShowCodes(new ConfigRecord());
   }

   private void frmErrorCodes_FormClosed(object sender, FormClosedEventArgs e)
   {
      this.viewController.SampleReceived -= this.ShowCodes;
      this.mainForm.ErrorCodesForm = null;
   }

   private void InitializeComponent()
   {
      this.lstCodes = new ListBox();
      this.btnClear = new Button();
      base.SuspendLayout();
      this.lstCodes.Dock = DockStyle.Fill;
      this.lstCodes.Name = "lstCodes";
      this.btnClear.Dock = DockStyle.Bottom;
      this.btnClear.Name = "btnClear";
      this.btnClear.Text = "Clear codes";
      this.btnClear.Click += new EventHandler(this.btnClear_Click);
      base.ClientSize = new Size(220, 200);
      base.Controls.Add(this.lstCodes);
      base.Controls.Add(this.btnClear);
      base.Name = "frmErrorCodes";
      this.Text = "Error codes";
      base.FormClosed += new FormClosedEventHandler(this.frmErrorCodes_FormClosed);
      base.ResumeLayout(false);
   }
}
