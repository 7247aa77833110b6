/*
 * Shown starts the work: write and verify first take the tune's image, read first closes the tune,
 * and then a new thread runs Burn. Burn calls WriteChip for operation 1 and ReadChip otherwise, so
 * verify reads the chip and compares afterwards. ShowResult runs on the UI thread, reads the Tag
 * again to interpret the result, fills the bar and enables Close; with no control box, Close is
 * the only way out.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

/// <summary>
/// Once shown, carries out the operation its Tag names on the loaded tune: 1 writes the tune to the
/// chip, 2 verifies the chip against the tune, 3 reads the chip into the tune. The burner link runs
/// on its own thread, which hands progress and the result back through BeginInvoke; the bar shows
/// the progress and MSG the result.
/// </summary>
class frmBurner : Form
{
   private DatalogController datalogController;

   private EcuDataStore tuneManager;

   private byte[] image;

   public Label MSG;

   public ProgressBar progressBar1;

   public Button btnClose;

   public frmBurner()
   {
      this.InitializeComponent();
   }

   public void Initialize(ref DatalogController datalogController, ref EcuDataStore tuneManager)
   {
      this.datalogController = datalogController;
      this.tuneManager = tuneManager;
   }

   private void frmBurner_Shown(object sender, EventArgs e)
   {
      // Tag must hold a boxed int from 1 to 3, set before the form is shown.
      int operation = (int)base.Tag;
      // Write and verify need the tune's image; read replaces it.
      if (operation != 3)
      {
         this.image = this.tuneManager.GetImage();
         if (this.image == null)
         {
            this.MSG.Text = "No tune loaded";
            this.btnClose.Enabled = true;
            return;
         }
      }
      else if (!this.tuneManager.CloseRom())
      {
         // Read first closes the tune, asking about unsaved edits; Cancel keeps them.
         this.MSG.Text = "Read cancelled";
         this.btnClose.Enabled = true;
         return;
      }
      // Subtracting 1 maps operations 1 to 3 onto the three messages.
      this.MSG.Text = new string[] { "Writing chip......", "Verifying chip......", "Reading chip......" }[operation - 1];
      new Thread(new ParameterizedThreadStart(this.Burn)).Start(operation);
   }

   private void Burn(object operation)
   {
      object result;
      if ((int)operation == 1)
      {
         result = this.datalogController.WriteChip(this.image, this.ReportProgress);
      }
      else
      {
         result = this.datalogController.ReadChip(this.ReportProgress);
      }
      // Marshals back to the UI thread; ShowResult treats a write's result as a bool and a read's
      // as a byte array, and counts any other read result as failure.
      base.BeginInvoke(new Action<object>(this.ShowResult), result);
   }

   private void ReportProgress(int percent)
   {
      // Progress updates are queued to the UI thread in the order they were reported.
      base.BeginInvoke((MethodInvoker)delegate { this.progressBar1.Value = percent; });
   }

   private void ShowResult(object result)
   {
      int operation = (int)base.Tag;
      byte[] chip = result as byte[];
      if (operation == 1)
      {
         this.MSG.Text = (bool)result ? "Chip written" : "Chip write failed! See CommError Window";
      }
      else if (chip == null)
      {
         this.MSG.Text = "Chip read failed! See CommError Window";
      }
      else if (operation == 2)
      {
         bool verified = true;
         // Compares the first 32768 bytes, so both arrays must hold at least that many.
         for (int i = 0; i < 32768; i++)
         {
            if (chip[i] != this.image[i])
            {
               verified = false;
               break;
            }
         }
         this.MSG.Text = verified ? "Chip verified" : "Chip did not verify!";
      }
      else
      {
         // The tune was already closed in frmBurner_Shown, so the chip contents become the loaded
         // tune.
         this.tuneManager.update_rom(chip, false);
         this.MSG.Text = "Chip read into the tune";
      }
      this.progressBar1.Value = 100;
      this.btnClose.Enabled = true;
   }

   private void InitializeComponent()
   {
      this.MSG = new Label();
      this.progressBar1 = new ProgressBar();
      this.btnClose = new Button();
      base.SuspendLayout();
      this.MSG.Location = new Point(12, 12);
      this.MSG.Name = "MSG";
      this.MSG.Size = new Size(0x10c, 20);
      this.MSG.TabIndex = 0;
      this.progressBar1.Location = new Point(12, 0x24);
      this.progressBar1.Name = "progressBar1";
      this.progressBar1.Size = new Size(0x10c, 0x17);
      this.progressBar1.TabIndex = 1;
      this.btnClose.DialogResult = DialogResult.OK;
      this.btnClose.Enabled = false;
      this.btnClose.Location = new Point(0xcd, 0x47);
      this.btnClose.Name = "btnClose";
      this.btnClose.Size = new Size(0x4b, 0x17);
      this.btnClose.TabIndex = 2;
      this.btnClose.Text = "Close";
      base.AcceptButton = this.btnClose;
      base.AutoScaleDimensions = new SizeF(6f, 13f);
      base.AutoScaleMode = AutoScaleMode.Font;
      base.ClientSize = new Size(0x124, 0x6a);
      base.ControlBox = false;
      base.Controls.Add(this.MSG);
      base.Controls.Add(this.progressBar1);
      base.Controls.Add(this.btnClose);
      base.FormBorderStyle = FormBorderStyle.FixedDialog;
      base.Name = "frmBurner";
      base.StartPosition = FormStartPosition.CenterParent;
      base.Text = "Chip burner";
      base.Shown += new EventHandler(this.frmBurner_Shown);
      base.ResumeLayout(false);
   }
}
