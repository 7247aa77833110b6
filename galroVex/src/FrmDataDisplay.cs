/*
 * Shows each sensor's latest value in its own label, adding a running maximum while the peak
 * setting is on. Initialize builds one label per ConfigRecord.Names entry and subscribes
 * ShowRecord to the controller's SampleReceived; closing the form unsubscribes it. ShowRecord
 * keeps the last record so TogglePeaks and ClearPeaks can redraw at once instead of waiting for
 * new data. The peak array is allocated on the first record after opening or clearing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// The data display: one box per sensor with the value of the last record shown, and with the
/// peak (highest value since the last clear) while the peak button is on.
/// </summary>
class FrmDataDisplay : Form
{
   private FlowLayoutPanel panel1;
   private Label[] labels;
   private EcuDataStore store;
   private ConnectionSettings viewController;
   private FrmMain mainForm;
   /// <summary>
   /// Null until the first record; each slot starts at double.MinValue so the first value received
   /// becomes the peak.
   /// </summary>
   private double[] peaks;
   private ConfigRecord last;
   /// <summary>
   /// Set once a record has been stored; the redraws skip until then, since there is nothing to
   /// show.
   /// </summary>
   private bool shown;

   public FrmDataDisplay()
   {
      this.InitializeComponent();
   }

   /// <summary>
   /// Must run before any sample arrives, because ShowRecord indexes the labels built here.
   /// </summary>
   public void Initialize(ref EcuDataStore tuneManager, ref AppConfig appSettings, ref ConnectionSettings viewController, ref FrmMain mainForm)
   {
      this.store = tuneManager;
      this.viewController = viewController;
      this.mainForm = mainForm;
      this.labels = new Label[ConfigRecord.Names.Length];
      for (int i = 0; i < this.labels.Length; i++)
      {
         this.labels[i] = new Label();
         this.labels[i].Size = new Size(200, 56);
         this.labels[i].Font = new Font(this.Font.FontFamily, 14f);
         this.labels[i].BackColor = appSettings.color_3;
         this.labels[i].ForeColor = appSettings.color_4;
         this.labels[i].Text = ConfigRecord.Names[i];
         this.panel1.Controls.Add(this.labels[i]);
      }
      this.viewController.SampleReceived += this.ShowRecord;
   }

   private void ShowRecord(ConfigRecord record)
   {
      this.last = record;
      this.shown = true;
      if (this.peaks == null)
      {
         this.peaks = new double[this.labels.Length];
         for (int i = 0; i < this.peaks.Length; i++)
         {
            this.peaks[i] = double.MinValue;
         }
      }
      for (int i = 0; i < this.labels.Length; i++)
      {
         // Running maximum per sensor, e.g. values 3, 7, 5 leave a peak of 7.
         this.peaks[i] = Math.Max(this.peaks[i], record.Value(i, this.store));
         this.labels[i].Text = ConfigRecord.Names[i] + Environment.NewLine + record.Text(i, this.store);
         // The setting is read on every redraw, so a toggle takes effect on the next call.
         if (galroVex.Properties.Settings.Default.dtPeakShown)
         {
            this.labels[i].Text += "  (" + this.peaks[i].ToString("0.##") + ")";
         }
      }
   }

   /// <summary>
   /// Peak button: shows or hides the peaks.
   /// </summary>
   public void TogglePeaks()
   {
      galroVex.Properties.Settings.Default.dtPeakShown = !galroVex.Properties.Settings.Default.dtPeakShown;
      if (this.shown)
      {
         this.ShowRecord(this.last);
      }
   }

   /// <summary>
   /// Clears the peaks; they start again from the shown record.
   /// </summary>
   public void ClearPeaks()
   {
      // With the array gone, ShowRecord reallocates it and the peaks restart from the redrawn
      // record's values.
      this.peaks = null;
      if (this.shown)
      {
         this.ShowRecord(this.last);
      }
   }

   private void FrmDataDisplay_FormClosed(object sender, FormClosedEventArgs e)
   {
      // Without this, the controller would keep calling into the closed form.
      this.viewController.SampleReceived -= this.ShowRecord;
      this.mainForm.DataDisplayForm = null;
   }

   private void InitializeComponent()
   {
      this.panel1 = new FlowLayoutPanel();
      base.SuspendLayout();
      this.panel1.AutoScroll = true;
      this.panel1.Dock = DockStyle.Fill;
      this.panel1.Name = "panel1";
      base.ClientSize = new Size(620, 300);
      base.Controls.Add(this.panel1);
      base.Name = "FrmDataDisplay";
      this.Text = "Data display";
      base.FormClosed += new FormClosedEventHandler(this.FrmDataDisplay_FormClosed);
      base.ResumeLayout(false);
   }
}
