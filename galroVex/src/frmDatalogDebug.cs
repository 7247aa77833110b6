using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// The link's debug window: the datalog link (ConnectionSettings) and the emulator
/// (EmulatorController) write their traffic into textBox1 while it is attached. Once shown it runs
/// the link's test so there is traffic to see: the ECU probe (datalog), or the emulator's presence
/// check (emulator mode). A link that is already connected is only watched.
/// </summary>
class frmDatalogDebug : Form
{
   public TextBox textBox1;
   private ConnectionSettings ecuConnection;
   private EmulatorController emulatorConnection;
   private AppConfig settingsStore;
   private bool emulatorMode;

   public frmDatalogDebug()
   {
      this.InitializeComponent();
   }

   public void Initialize(ref ConnectionSettings ecuConnection, ref EmulatorController emulatorConnection, ref AppConfig settingsStore, bool emulatorMode)
   {
      this.ecuConnection = ecuConnection;
      this.emulatorConnection = emulatorConnection;
      this.settingsStore = settingsStore;
      this.emulatorMode = emulatorMode;
      this.Text = emulatorMode ? "Emulator debug" : "Datalog debug";
   }

   private void frmDatalogDebug_Shown(object sender, EventArgs e)
   {
      this.Refresh();
      if (!this.emulatorMode)
      {
         if (!this.ecuConnection.IsPortOpen() && this.ecuConnection.TryOpenPort())
         {
            this.textBox1.AppendText("DT: ECU " + (this.ecuConnection.IsEcuPresent() ? "answers" : "does not answer") + " on " + this.settingsStore.string_1 + Environment.NewLine);
            this.ecuConnection.Disconnect();
         }
      }
      else if (!this.emulatorConnection.GetConnected() && this.emulatorConnection.OpenPort())
      {
         this.emulatorConnection.DetectEmulator(false);
         this.emulatorConnection.Disconnect();
      }
   }

   /// <summary>
   /// Detaches from both links, so nothing writes to the window once it is gone.
   /// </summary>
   private void frmDatalogDebug_FormClosed(object sender, FormClosedEventArgs e)
   {
      frmDatalogDebug none = null;
      this.emulatorConnection.SetDatalogForm(ref none);
      this.ecuConnection.SetDatalogForm(ref none, false);
   }

   private void InitializeComponent()
   {
      this.textBox1 = new TextBox();
      base.SuspendLayout();
      this.textBox1.Dock = DockStyle.Fill;
      this.textBox1.Font = new Font(FontFamily.GenericMonospace, 8.25F);
      this.textBox1.Multiline = true;
      this.textBox1.Name = "textBox1";
      this.textBox1.ReadOnly = true;
      this.textBox1.ScrollBars = ScrollBars.Both;
      this.textBox1.WordWrap = false;
      base.ClientSize = new Size(520, 300);
      base.Controls.Add(this.textBox1);
      base.Name = "frmDatalogDebug";
      base.StartPosition = FormStartPosition.CenterParent;
      base.Shown += new EventHandler(this.frmDatalogDebug_Shown);
      base.FormClosed += new FormClosedEventHandler(this.frmDatalogDebug_FormClosed);
      base.ResumeLayout(false);
   }
}
