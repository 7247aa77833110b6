/*
 * Hosts five parameter pages as tabs and builds them lazily. Initialize subscribes to RomChanged
 * and then calls the handler itself. The pages therefore appear either right away, if a tune is
 * loaded, or at the first later tune change. After that the handler does nothing. Closing the
 * window unsubscribes and clears the main form's reference to it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// MDI child that shows the parameter pages of the loaded tune, one tab each.
/// </summary>
class frmParameters : Form
{
   private EcuDataStore dataStore;
   private FrmMain mainForm;
   private TabControl tabControl1;
   private TabPage tabEbcGear;
   private TabPage tabEbcRpm;
   private TabPage tabEbcSolenoid;
   private TabPage tabVeCorrection;
   private TabPage tabGpo2;

   public frmParameters()
   {
      this.InitializeComponent();
   }

   public void Initialize(ref EcuDataStore tuneManager, FrmMain mainForm)
   {
      this.dataStore = tuneManager;
      this.mainForm = mainForm;
      this.dataStore.RomChanged += new EcuDataStore.ConnectionChangedHandler(this.dataStore_Event_4);
      // This call covers a tune that was loaded before this window opened.
      this.dataStore_Event_4();
   }

   // The pages read the tune's addresses once, when they are made, so they are made (once)
   // when a tune is there.
   private void dataStore_Event_4()
   {
      // A filled first tab shows that all five pages exist, since they are always added together.
      if (this.tabEbcGear.Controls.Count > 0 || !this.dataStore.IsRomLoaded())
      {
         return;
      }
      this.AddPage(this.tabEbcGear, new parmEbcGear(ref this.dataStore));
      this.AddPage(this.tabEbcRpm, new parmEbcRpm(ref this.dataStore));
      this.AddPage(this.tabEbcSolenoid, new parmEbcSolenoid(ref this.dataStore));
      this.AddPage(this.tabVeCorrection, new parmVeCorrection(ref this.dataStore));
      this.AddPage(this.tabGpo2, new galroVex.Controls.parmGPO2_if(ref this.dataStore));
   }

   private void AddPage(TabPage page, UserControl parm)
   {
      parm.Dock = DockStyle.Fill;
      page.Controls.Add(parm);
   }

   // An invalid entry on a page is never saved, so it does not keep the window open.
   private void frmParameters_FormClosing(object sender, FormClosingEventArgs e)
   {
      e.Cancel = false;
   }

   // Lets the Parameters button open the window again.
   private void frmParameters_FormClosed(object sender, FormClosedEventArgs e)
   {
      // A new delegate over the same method and target compares equal, so this removes the one
      // added in Initialize.
      this.dataStore.RomChanged -= new EcuDataStore.ConnectionChangedHandler(this.dataStore_Event_4);
      this.mainForm.ParametersForm = null;
   }

   private void InitializeComponent()
   {
      this.tabControl1 = new TabControl();
      this.tabEbcGear = new TabPage();
      this.tabEbcRpm = new TabPage();
      this.tabEbcSolenoid = new TabPage();
      this.tabVeCorrection = new TabPage();
      this.tabGpo2 = new TabPage();
      this.tabControl1.SuspendLayout();
      this.SuspendLayout();
      this.tabControl1.Controls.Add(this.tabEbcGear);
      this.tabControl1.Controls.Add(this.tabEbcRpm);
      this.tabControl1.Controls.Add(this.tabEbcSolenoid);
      this.tabControl1.Controls.Add(this.tabVeCorrection);
      this.tabControl1.Controls.Add(this.tabGpo2);
      this.tabControl1.Dock = DockStyle.Fill;
      this.tabControl1.Location = new Point(0, 0);
      this.tabControl1.Name = "tabControl1";
      this.tabControl1.SelectedIndex = 0;
      this.tabControl1.Size = new Size(620, 455);
      this.tabControl1.TabIndex = 0;
      this.tabEbcGear.Name = "tabEbcGear";
      this.tabEbcGear.Text = "Ebc Gear";
      this.tabEbcRpm.Name = "tabEbcRpm";
      this.tabEbcRpm.Text = "Ebc Rpm";
      this.tabEbcSolenoid.Name = "tabEbcSolenoid";
      this.tabEbcSolenoid.Text = "Ebc Solenoid";
      this.tabVeCorrection.Name = "tabVeCorrection";
      this.tabVeCorrection.Text = "VE Correction";
      this.tabGpo2.Name = "tabGpo2";
      this.tabGpo2.Text = "GPO 2";
      this.AutoScaleDimensions = new SizeF(6F, 13F);
      this.AutoScaleMode = AutoScaleMode.Font;
      this.ClientSize = new Size(620, 455);
      this.Controls.Add(this.tabControl1);
      this.Name = "frmParameters";
      this.Text = "Parameters";
      this.FormClosing += new FormClosingEventHandler(this.frmParameters_FormClosing);
      this.FormClosed += new FormClosedEventHandler(this.frmParameters_FormClosed);
      this.tabControl1.ResumeLayout(false);
      this.ResumeLayout(false);
   }
}
