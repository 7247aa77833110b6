/*
 * Draws stacked live line graphs, one strip per entry of AppConfig.GraphSensors, from a rolling
 * history of samples. Initialize subscribes AddRecord to the connection's SampleReceived. Each
 * sample is appended, the oldest is dropped beyond the cap, and the form is invalidated so that
 * Paint redraws every strip from its own minimum to its own maximum. Closing unsubscribes and
 * clears the main form's reference to this window.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace galroVex
{
   /// <summary>
   /// Live plots: one graph per sensor of the graph template (AppConfig.GraphSensors), each over the last
   /// AppConfig.int_5 records shown, scaled to their own lowest and highest value.
   /// </summary>
   class frmDatalogGraphs : Form
   {
      private EcuDataStore store;
      private AppConfig config;
      private ConnectionSettings viewController;
      private FrmMain mainForm;
      private List<ConfigRecord> history = new List<ConfigRecord>();

      public frmDatalogGraphs()
      {
         this.InitializeComponent();
      }

      public void Initialize(ref EcuDataStore tuneManager, ref AppConfig appSettings, ref ConnectionSettings viewController, FrmMain mainForm)
      {
         this.store = tuneManager;
         this.config = appSettings;
         this.viewController = viewController;
         this.mainForm = mainForm;
         this.viewController.SampleReceived += this.AddRecord;
      }

      private void AddRecord(ConfigRecord record)
      {
         this.history.Add(record);
         // The cap is int_5 but never below 2, which matches the x spacing in Paint; with int_5 =
         // 100, the 101st sample drops the first.
         if (this.history.Count > Math.Max(this.config.int_5, 2))
         {
            this.history.RemoveAt(0);
         }
         this.Invalidate();
      }

      private void frmDatalogGraphs_Paint(object sender, PaintEventArgs e)
      {
         int[] sensors = this.config.GraphSensors;
         int height = this.ClientSize.Height / sensors.Length;
         for (int g = 0; g < sensors.Length; g++)
         {
            Rectangle area = new Rectangle(0, g * height, this.ClientSize.Width - 1, height - 2);
            e.Graphics.DrawRectangle(Pens.Gray, area);
            // DrawLines needs at least two points, so with fewer samples only the frame is drawn.
            if (this.history.Count < 2)
            {
               continue;
            }
            double[] values = this.history.Select(r => r.Value(sensors[g], this.store)).ToArray();
            // The 1e-6 floor stops a flat trace from dividing by zero; if every value is equal,
            // each y is 0 and the line lies at the bottom of the strip.
            double min = values.Min(), range = Math.Max(values.Max() - min, 1e-6);
            PointF[] points = new PointF[values.Length];
            for (int i = 0; i < points.Length; i++)
            {
               double y = (values[i] - min) / range;
               // x steps by width / (cap - 1), so a full history reaches the right edge and a
               // shorter one fills from the left; y stays 2 px inside the strip at top and bottom.
               points[i] = new PointF(area.Width * i / (float)(Math.Max(this.config.int_5, 2) - 1), (float)(area.Bottom - y * (area.Height - 4) - 2));
            }
            e.Graphics.DrawLines(Pens.Blue, points);
            ConfigRecord last = this.history[this.history.Count - 1];
            e.Graphics.DrawString(ConfigRecord.Names[sensors[g]] + " " + last.Text(sensors[g], this.store), this.Font, Brushes.Black, area.X + 2, area.Y + 2);
         }
      }

      private void frmDatalogGraphs_FormClosed(object sender, FormClosedEventArgs e)
      {
         this.viewController.SampleReceived -= this.AddRecord;
         this.mainForm.DatalogGraphsForm = null;
      }

      private void InitializeComponent()
      {
         base.SuspendLayout();
         this.BackColor = Color.White;
         base.ClientSize = new Size(500, 400);
         this.DoubleBuffered = true;
         base.Name = "frmDatalogGraphs";
         this.ResizeRedraw = true;
         this.Text = "Graphs";
         base.Paint += new PaintEventHandler(this.frmDatalogGraphs_Paint);
         base.FormClosed += new FormClosedEventHandler(this.frmDatalogGraphs_FormClosed);
         base.ResumeLayout(false);
      }
   }
}
