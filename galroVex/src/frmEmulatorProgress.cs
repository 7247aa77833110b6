/*
 * Moves a progress bar from the emulator's Progress event, from Initialize until disposal. Dispose
 * unsubscribes, so the controller stops calling into the form. Callers set the MSG text.
 */
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// MDI child shown during an emulator transfer: MSG says what runs, the bar follows the
/// controller's Progress event.
/// </summary>
class frmEmulatorProgress : Form
{
   public Label MSG;
   private ProgressBar progressBar1;
   private EmulatorController emulator;

   public frmEmulatorProgress()
   {
      this.InitializeComponent();
   }

   public void Initialize(ref EmulatorController self)
   {
      this.emulator = self;
      this.emulator.Progress += new EmulatorController.EmulatorStateHandler(this.emulator_Progress);
   }

   private void emulator_Progress(int progress)
   {
      // The value must lie within the bar's range, 0 to 100 by default, or ProgressBar throws.
      this.progressBar1.Value = progress;
   }

   protected override void Dispose(bool disposing)
   {
      // The null check lets a second Dispose, or a form never initialized, skip the unsubscribe.
      if (disposing && this.emulator != null)
      {
         this.emulator.Progress -= new EmulatorController.EmulatorStateHandler(this.emulator_Progress);
         this.emulator = null;
      }
      base.Dispose(disposing);
   }

   private void InitializeComponent()
   {
      this.MSG = new Label();
      this.progressBar1 = new ProgressBar();
      this.SuspendLayout();
      this.MSG.Location = new Point(12, 9);
      this.MSG.Name = "MSG";
      this.MSG.Size = new Size(300, 20);
      this.MSG.TabIndex = 0;
      this.progressBar1.Location = new Point(12, 32);
      this.progressBar1.Name = "progressBar1";
      this.progressBar1.Size = new Size(300, 23);
      this.progressBar1.TabIndex = 1;
      this.AutoScaleDimensions = new SizeF(6F, 13F);
      this.AutoScaleMode = AutoScaleMode.Font;
      this.ClientSize = new Size(324, 67);
      this.ControlBox = false;
      this.Controls.Add(this.MSG);
      this.Controls.Add(this.progressBar1);
      this.FormBorderStyle = FormBorderStyle.FixedDialog;
      this.Name = "frmEmulatorProgress";
      this.Text = "Emulator";
      this.ResumeLayout(false);
   }
}
