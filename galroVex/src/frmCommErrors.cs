/*
 * Initialize shows the backlog at once and starts a one-second timer; each tick appends only the
 * messages beyond the list's current count, which relies on the list holding exactly the earlier
 * messages in order. Closing stops the timer and clears the main form's reference to this window.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// The communication errors the emulator and datalogging links reported (SharedState), newest
/// last; the list follows new messages every second.
/// </summary>
class frmCommErrors : Form
{
   private ListBox lstErrors;
   private Timer timer1;
   private SharedState sharedState;
   private FrmMain mainForm;

   public frmCommErrors()
   {
      this.InitializeComponent();
   }

   public void Initialize(ref SharedState sharedState, FrmMain mainForm)
   {
      this.sharedState = sharedState;
      this.mainForm = mainForm;
      this.timer1_Tick(null, null);
      this.timer1.Start();
   }

   private void timer1_Tick(object sender, EventArgs e)
   {
      // Locks the shared list while reading it; this only helps if the code that adds messages
      // takes the same lock.
      lock (this.sharedState.Messages)
      {
         for (int i = this.lstErrors.Items.Count; i < this.sharedState.Messages.Count; i++)
         {
            this.lstErrors.Items.Add(this.sharedState.Messages[i]);
            // Scrolls so the newest message stays in view.
            this.lstErrors.TopIndex = i;
         }
      }
   }

   private void frmCommErrors_FormClosed(object sender, FormClosedEventArgs e)
   {
      this.timer1.Stop();
      this.mainForm.CommErrorsForm = null;
   }

   private void InitializeComponent()
   {
      this.lstErrors = new ListBox();
      this.timer1 = new Timer();
      base.SuspendLayout();
      this.lstErrors.Dock = DockStyle.Fill;
      this.lstErrors.HorizontalScrollbar = true;
      this.lstErrors.Name = "lstErrors";
      this.timer1.Interval = 1000;
      this.timer1.Tick += new EventHandler(this.timer1_Tick);
      base.ClientSize = new Size(420, 200);
      base.Controls.Add(this.lstErrors);
      base.Name = "frmCommErrors";
      this.Text = "Comm errors";
      base.FormClosed += new FormClosedEventHandler(this.frmCommErrors_FormClosed);
      base.ResumeLayout(false);
   }
}
