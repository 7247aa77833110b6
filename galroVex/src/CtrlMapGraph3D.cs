/*
 * Draws a table from the ECU data store as a shaded 3D surface on an off-screen buffer. Load runs
 * along the left axis, RPM along the right axis, and the shown table value is the height. Bind
 * supplies the store and config and subscribes to ROM changes. Load and Resize create the back
 * buffer, and OnPaint clears it, calls DrawSurface and copies the result to the screen. The points
 * grid is kept between paints and rebuilt when a ROM loads.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

internal class CtrlMapGraph3D : UserControl
{
	private IContainer components;

	/// <summary>
	/// Graphics of the back buffer, fetched at the start of each paint and drawn on by DrawSurface.
	/// </summary>
	private Graphics bufferGraphics;

	private BackBuffer backBuffer;

	/// <summary>
	/// Grid of projected vertices kept between paints, so a SurfacePoint is only allocated for an
	/// empty slot.
	/// </summary>
	private SurfacePoint[,] points;

	private EcuDataStore dataStore;

	private AppConfig config;

	private CtrlGrid ctrlGrid;

	private FrmGridChart frmGridChart;

	private PathGradientBrush gradientBrush;

	private SolidBrush solidBrush;

	private float averageValue;

	private Color cornerColor0;

	private Color cornerColor1;

	private Color cornerColor2;

	private Color cornerColor3;

	private float padding;

	private float marginX;

	private float marginY;

	private float maxAxisValue;

	private float maxValue;

	private float originX;

	private float originY;

	private float leftX;

	private float leftY;

	private float rightX;

	private float rightY;

	private float rowStepX;

	private float rowStepY;

	private float columnStepX;

	private float columnStepY;

	private float rowFraction;

	private float columnFraction;

	private float heightScale;

	private PointF[] polygon;

	private float valueFraction;

	private float depthFactor;

	private float slopeFactor;

	public CtrlMapGraph3D()
	{
		backBuffer = new BackBuffer();
		InitializeComponent();
		// Padding keeps the axes off the right and bottom edges, and the margins leave room on the
		// left and top. The far corner at the largest value is lifted to exactly marginY.
		padding = 8f;
		marginX = 30f;
		marginY = 30f;
		polygon = new PointF[4];
		// DrawSurface sets both factors to 0.3 before it uses them, so the drawn tilt comes from
		// that value.
		depthFactor = 0.5f;
		slopeFactor = 0.5f;
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	private void InitializeComponent()
	{
		SuspendLayout();
		base.AutoScaleDimensions = new SizeF(6f, 13f);
		base.AutoScaleMode = AutoScaleMode.Font;
		base.Name = "CtrlMapGraph3D";
		base.Load += CtrlMapGraph3D_Load;
		base.Resize += CtrlMapGraph3D_Resize;
		ResumeLayout(false);
	}

	/// <summary>
	/// Must run before the Load event, because the Load handler reads dataStore without a null
	/// check.
	/// </summary>
	internal void Bind(ref EcuDataStore store, ref AppConfig appConfig, ref CtrlGrid grid, FrmGridChart gridChart)
	{
		dataStore = store;
		dataStore.RomChanged += OnConnectionChanged;
		config = appConfig;
		ctrlGrid = grid;
		frmGridChart = gridChart;
	}

	private void OnConnectionChanged()
	{
		if (dataStore != null)
		{
			if (dataStore.IsRomLoaded())
			{
				// The array is indexed [row, col], and it is rebuilt only when IsRomLoaded is true.
				// The old points are dropped and remade on the next paint.
				points = new SurfacePoint[dataStore.GetMaxLoadColumnCount(), dataStore.GetRpmRowCount()];
			}
			Invalidate();
		}
	}

	private void CtrlMapGraph3D_Load(object sender, EventArgs e)
	{
		// The buffer matches the client area, and the Resize handler recreates it at the new size.
		backBuffer.Create(null, base.ClientRectangle.Width, base.ClientRectangle.Height);
		points = new SurfacePoint[dataStore.GetMaxLoadColumnCount(), dataStore.GetRpmRowCount()];
	}

	private void CtrlMapGraph3D_Resize(object sender, EventArgs e)
	{
		backBuffer.Create(null, base.ClientRectangle.Width, base.ClientRectangle.Height);
		Invalidate();
	}

	protected override void OnPaint(PaintEventArgs pe)
	{
		// Without a buffer, the paint does nothing.
		if (backBuffer.HasBuffer())
		{
			bufferGraphics = backBuffer.GetGraphics();
			bufferGraphics.SmoothingMode = SmoothingMode.AntiAlias;
			// Only the clip rectangle is cleared, while DrawSurface redraws the whole surface.
			bufferGraphics.FillRectangle(Brushes.Black, pe.ClipRectangle.X, pe.ClipRectangle.Y, pe.ClipRectangle.Width, pe.ClipRectangle.Height);
			DrawSurface();
			backBuffer.Render(pe.Graphics);
		}
	}

	/// <summary>
	/// Works in three passes: base positions on the floor plane, a height lift by value, then
	/// filling cells from far to near.
	/// </summary>
	private void DrawSurface()
	{
		depthFactor = 0.3f;
		slopeFactor = 0.3f;
		maxValue = GetMaxValue();
		maxAxisValue = GetRoundedMaxAxisValue();
		// For a 400x300 client area the origin is (150, 262), the left end (30, 217) and the right
		// end (362, 198.4). That gives a row step of (-120, -45) and a column step of (212,
		// -63.6).
		originX = marginX + base.ClientRectangle.Width * depthFactor;
		originY = base.ClientRectangle.Height - marginY - padding;
		leftX = marginX;
		leftY = base.ClientRectangle.Height - marginY - padding - originX * slopeFactor;
		rightX = base.ClientRectangle.Width - marginX - padding;
		rightY = base.ClientRectangle.Height - marginY - padding - (rightX - originX) * slopeFactor;
		bufferGraphics.DrawLine(Pens.White, originX, originY, leftX, leftY);
		bufferGraphics.DrawLine(Pens.White, originX, originY, rightX, rightY);
		rowStepX = leftX - originX;
		rowStepY = leftY - originY;
		columnStepX = rightX - originX;
		columnStepY = rightY - originY;
		for (int row = 0; row < config.GetLoadColumnCount(); row++)
		{
			for (int col = 0; col < dataStore.GetRpmRowCount(); col++)
			{
				// The fraction is 0 for the first row and 1 for the last, placing the row along the
				// left axis.
				rowFraction = (float)(dataStore.GetLoad((byte)row) - dataStore.GetLoad(0)) / (dataStore.GetLoad((byte)(config.GetLoadColumnCount() - 1)) - dataStore.GetLoad(0));
				// Same interpolation for RPM: 0 at the first RPM and 1 at the last, which places
				// the column along the right axis.
				columnFraction = (float)(dataStore.GetRpm((byte)col) - dataStore.GetRpm(0)) / (dataStore.GetRpm((byte)(dataStore.GetRpmRowCount() - 1)) - dataStore.GetRpm(0));
				if (points[row, col] == null)
				{
					points[row, col] = new SurfacePoint();
				}
				// Each base position is the origin plus the load fraction times the row step plus
				// the RPM fraction times the column step, truncated to whole pixels.
				points[row, col].LocalX = (int)(originX + rowStepX * rowFraction + columnStepX * columnFraction);
				points[row, col].LocalY = (int)(originY + rowStepY * rowFraction + columnStepY * columnFraction);
				points[row, col].Value = (float)dataStore.GetShownTableValue((byte)row, (byte)col);
			}
		}
		// heightScale is negative, being the distance from the far corner's base up to marginY. In
		// the example that corner sits at (242, 153), which gives -123, so a point at maxValue
		// rises 123 pixels.
		heightScale = marginY - points[config.GetLoadColumnCount() - 1, dataStore.GetRpmRowCount() - 1].LocalY;
		// Runs before the lift pass, so points[last, 0] still holds its base Y. Both vertical axes
		// end at 217 - 123 = 94 in the example.
		bufferGraphics.DrawLine(Pens.White, leftX, leftY, leftX, points[config.GetLoadColumnCount() - 1, 0].LocalY + heightScale);
		bufferGraphics.DrawLine(Pens.White, rightX, rightY, rightX, points[config.GetLoadColumnCount() - 1, 0].LocalY + heightScale);
		for (int row = 0; row < config.GetLoadColumnCount(); row++)
		{
			for (int col = 0; col < dataStore.GetRpmRowCount(); col++)
			{
				// A table with no positive value stays flat at the base.
				valueFraction = maxValue > 0f ? (float)dataStore.GetShownTableValue((byte)row, (byte)col) / maxValue : 0f;
				SurfacePoint point = points[row, col];
				// Adding the negative heightScale moves larger values up the screen.
				point.LocalY = point.LocalY + heightScale * valueFraction;
			}
		}
		// Walks from the highest row and column down to 1, farthest cells first, so nearer quads
		// paint over them. Index 0 is only reached as the row - 1 or col - 1 corner.
		for (int row = config.GetLoadColumnCount() - 1; row > 0; row--)
		{
			for (int col = dataStore.GetRpmRowCount() - 1; col > 0; col--)
			{
				polygon[0].X = points[row, col].LocalX;
				polygon[0].Y = points[row, col].LocalY;
				polygon[1].X = points[row - 1, col].LocalX;
				polygon[1].Y = points[row - 1, col].LocalY;
				polygon[2].X = points[row - 1, col - 1].LocalX;
				polygon[2].Y = points[row - 1, col - 1].LocalY;
				polygon[3].X = points[row, col - 1].LocalX;
				polygon[3].Y = points[row, col - 1].LocalY;
				// Colours divide by the shown table maximum, while the heights divide by maxValue
				// from GetMaxValue.
				cornerColor0 = dataStore.FractionToColor(points[row, col].Value / dataStore.GetShownTableMax());
				cornerColor1 = dataStore.FractionToColor(points[row - 1, col].Value / dataStore.GetShownTableMax());
				cornerColor2 = dataStore.FractionToColor(points[row - 1, col - 1].Value / dataStore.GetShownTableMax());
				cornerColor3 = dataStore.FractionToColor(points[row, col - 1].Value / dataStore.GetShownTableMax());
				// The gradient's centre colour comes from the mean of the four corner values.
				averageValue = (points[row, col].Value + points[row - 1, col].Value + points[row - 1, col - 1].Value + points[row, col - 1].Value) / 4f;
				gradientBrush = new PathGradientBrush(polygon);
				gradientBrush.SurroundColors = new Color[4]
				{
					cornerColor0,
					cornerColor1,
					cornerColor2,
					cornerColor3
				};
				gradientBrush.CenterColor = dataStore.FractionToColor(averageValue / dataStore.GetShownTableMax());
				solidBrush = new SolidBrush(cornerColor0);
				bufferGraphics.FillPolygon(gradientBrush, polygon, FillMode.Winding);
				bufferGraphics.DrawPolygon(Pens.White, polygon);
				// Brushes are created for each cell and released right after it is drawn.
				if (gradientBrush != null)
				{
					gradientBrush.Dispose();
				}
				if (solidBrush != null)
				{
					solidBrush.Dispose();
				}
			}
		}
	}

	/// <summary>
	/// Left empty so no default background is painted. The black fill into the buffer in OnPaint
	/// serves as the background.
	/// </summary>
	protected override void OnPaintBackground(PaintEventArgs pe)
	{
	}

	/// <summary>
	/// Scans the full grid starting from 0, so a table with no positive value returns 0.
	/// </summary>
	private float GetMaxValue()
	{
		double maxValue = 0.0;
		for (int i = 0; i < config.GetLoadColumnCount(); i++)
		{
			for (int j = 0; j < dataStore.GetRpmRowCount(); j++)
			{
				if (dataStore.GetShownTableValue((byte)i, (byte)j) > maxValue)
				{
					maxValue = dataStore.GetShownTableValue((byte)i, (byte)j);
				}
			}
		}
		return (float)maxValue;
	}

	/// <summary>
	/// Rounds the highest RPM to the nearest thousand, with halves going up: 6400 gives 6000 and
	/// 6500 gives 7000.
	/// </summary>
	private float GetRoundedMaxAxisValue()
	{
		int maxRpm = 0;
		for (int i = 0; i < dataStore.GetRpmRowCount(); i++)
		{
			if (dataStore.GetRpm((byte)i) > maxRpm)
			{
				maxRpm = dataStore.GetRpm((byte)i);
			}
		}
		double remainder = maxRpm % 1000;
		double thousands;
		if (remainder < 500.0)
		{
			thousands = Math.Floor(maxRpm / 1000.0);
		}
		else
		{
			thousands = Math.Ceiling(maxRpm / 1000.0);
		}
		maxRpm = (int)(thousands * 1000.0);
		return maxRpm;
	}
}
