/*
 * Draws the points of one or more tables as coloured lines on a white panel. After Initialize and
 * SetTables, each Paint takes every table's points from GetPoints and finds their x and y ranges.
 * It uses the set limits for y instead when maximum exceeds minimum, then scales each point into a
 * plot area inset from the control's edges. Selected columns are marked with vertical lines in the
 * configured colour. Double buffering and ResizeRedraw repaint the whole control on resize.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using galroVex.Data;

/// <summary>
/// Line graph of the given tables: row 0 of each table along the bottom, row 1 up the side,
/// between the two limits (taken from the values when the limits are equal).
/// </summary>
class ctrlAdvGraph : UserControl
{
   // Radius of the mark drawn at each value; 0 draws lines only.
   public float MarkerRadius;

   /// <summary>
   /// A table's colour is its index modulo four, so a fifth table is blue again.
   /// </summary>
   private static readonly Color[] lineColors = new Color[] { Color.Blue, Color.Red, Color.DarkGreen, Color.DarkOrange };
   private EcuDataStore dataStore;
   private AppConfig config;
   private ctrlAdvTable[] tables;
   /// <summary>
   /// The limits replace the data range only when maximum is greater than minimum; both left at
   /// zero let the data decide.
   /// </summary>
   private float minimum;
   private float maximum;
   private string label;

   public ctrlAdvGraph()
   {
      this.InitializeComponent();
   }

   /// <summary>
   /// Must be called before painting tables with selected columns, since their lines take
   /// config.color_2.
   /// </summary>
   public void Initialize(ref EcuDataStore dataStore, ref AppConfig appConfig)
   {
      this.dataStore = dataStore;
      this.config = appConfig;
   }

   public void SetTables(ctrlAdvTable[] tables)
   {
      this.tables = tables;
   }

   public void SetMinimum(float minimum)
   {
      this.minimum = minimum;
   }

   public void SetMaximum(float maximum)
   {
      this.maximum = maximum;
   }

   public void SetLabel(string label)
   {
      this.label = label;
   }

   private void ctrlAdvGraph_Paint(object sender, PaintEventArgs e)
   {
      Graphics g = e.Graphics;
      g.Clear(Color.White);
      if (this.label != null)
      {
         g.DrawString(this.label, this.Font, Brushes.Black, 2f, 2f);
      }
      // Without tables, a store or a loaded ROM, only the background and label are drawn.
      if (this.tables == null || this.dataStore == null || !this.dataStore.IsRomLoaded())
      {
         return;
      }
      List<List<PointF>> lines = new List<List<PointF>>();
      // The ranges start inverted so the first point sets both ends. If no table yields a point,
      // xMin stays above xMax and painting stops.
      float xMin = float.MaxValue, xMax = float.MinValue, yMin = float.MaxValue, yMax = float.MinValue;
      foreach (ctrlAdvTable table in this.tables)
      {
         List<PointF> points = table.GetPoints();
         foreach (PointF p in points)
         {
            xMin = Math.Min(xMin, p.X);
            xMax = Math.Max(xMax, p.X);
            yMin = Math.Min(yMin, p.Y);
            yMax = Math.Max(yMax, p.Y);
         }
         lines.Add(points);
      }
      if (xMin > xMax)
      {
         return;
      }
      if (this.maximum > this.minimum)
      {
         yMin = this.minimum;
         yMax = this.maximum;
      }
      // Equal ends would make a zero span and divide by zero when scaling, so the span is widened
      // by one; for example, every y at 5 gives the range 5 to 6.
      if (xMax == xMin)
      {
         xMax = xMin + 1f;
      }
      if (yMax == yMin)
      {
         yMax = yMin + 1f;
      }
      // For example, a 300 by 200 control gives a 245 by 164 area. That leaves 45 pixels left for
      // the y labels, 18 above, 10 on the right and 18 below.
      Rectangle area = new Rectangle(45, 18, this.ClientSize.Width - 55, this.ClientSize.Height - 36);
      if (area.Width < 10 || area.Height < 10)
      {
         return;
      }
      g.DrawRectangle(Pens.Gray, area);
      g.DrawString(yMax.ToString("0.##"), this.Font, Brushes.Black, 2f, area.Top);
      g.DrawString(yMin.ToString("0.##"), this.Font, Brushes.Black, 2f, area.Bottom - this.Font.Height);
      g.DrawString(xMin.ToString("0.##"), this.Font, Brushes.Black, area.Left, area.Bottom + 2);
      // Only the first table's sensor names the x axis.
      string xText = xMax.ToString("0.##") + " " + this.tables[0].GetSensor().ToString();
      g.DrawString(xText, this.Font, Brushes.Black, area.Right - g.MeasureString(xText, this.Font).Width, area.Bottom + 2);
      for (int i = 0; i < lines.Count; i++)
      {
         PointF[] screen = new PointF[lines[i].Count];
         for (int j = 0; j < screen.Length; j++)
         {
            // Linear scaling: with xMin 0, xMax 10 and a 245-wide area at left 45, an x of 5 lands
            // at 167.5.
            float x = area.Left + (lines[i][j].X - xMin) / (xMax - xMin) * area.Width;
            // Y is clamped to the range, so values beyond fixed limits sit on the border. It is
            // subtracted from Bottom because screen y grows downward.
            float y = area.Bottom - (Math.Max(yMin, Math.Min(yMax, lines[i][j].Y)) - yMin) / (yMax - yMin) * area.Height;
            screen[j] = new PointF(x, y);
         }
         foreach (int column in this.tables[i].GetSelectedColumns())
         {
            // A selected column picks the point at that position; indices past the last point draw
            // nothing.
            if (column < screen.Length)
            {
               using (Pen pen = new Pen(this.config.color_2))
               {
                  g.DrawLine(pen, screen[column].X, area.Top, screen[column].X, area.Bottom);
               }
            }
         }
         using (Pen pen = new Pen(lineColors[i % lineColors.Length], 2f))
         {
            // DrawLines needs at least two points, so a single point shows only as a marker.
            if (screen.Length > 1)
            {
               g.DrawLines(pen, screen);
            }
            foreach (PointF p in screen)
            {
               if (this.MarkerRadius > 0f)
               {
                  g.DrawEllipse(pen, p.X - this.MarkerRadius, p.Y - this.MarkerRadius, this.MarkerRadius * 2f, this.MarkerRadius * 2f);
               }
            }
         }
      }
   }

   /// <summary>
   /// Sets double buffering and ResizeRedraw and hooks Paint; the constructor calls it, and without
   /// it the control draws nothing of its own.
   /// </summary>
   private void InitializeComponent()
   {
      this.SuspendLayout();
      this.DoubleBuffered = true;
      this.Name = "ctrlAdvGraph";
      this.ResizeRedraw = true;
      this.Paint += new PaintEventHandler(this.ctrlAdvGraph_Paint);
      this.ResumeLayout(false);
   }
}
