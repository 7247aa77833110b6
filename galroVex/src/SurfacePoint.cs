/// <summary>
/// Holds one vertex of the 3D surface: its on-screen LocalX and LocalY, a value, chart coordinates,
/// grid row and column, a depth and three public flags. CtrlMapGraph3D builds these with the
/// parameterless constructor and sets only LocalX, LocalY and Value, lifting LocalY in place after
/// placing the base.
/// </summary>
class SurfacePoint
{
	public bool isHidden;

	public bool isHighlighted;

	public bool isMarked;

	private int column;

	private int row;

	private float localX;

	private float localY;

	private float chartX;

	private float chartY;

	public float depth;

	private float value;

	public SurfacePoint()
	{
		isHidden = false;
	}

	/// <summary>
	/// Fills the positions and grid indices, while depth and the highlight and mark flags keep
	/// their default values.
	/// </summary>
	public SurfacePoint(float chartX, float chartY, float localX, float localY, int column, int row)
	{
		isHidden = false;
		this.chartX = chartX;
		this.chartY = chartY;
		this.localX = localX;
		this.localY = localY;
		this.column = column;
		this.row = row;
	}

	public int Column
	{
		get
		{
			return column;
		}
		set
		{
			column = value;
		}
	}

	public int Row
	{
		get
		{
			return row;
		}
		set
		{
			row = value;
		}
	}

	public float LocalX
	{
		get
		{
			return localX;
		}
		set
		{
			localX = value;
		}
	}

	public float LocalY
	{
		get
		{
			return localY;
		}
		set
		{
			localY = value;
		}
	}

	public float ChartX
	{
		get
		{
			return chartX;
		}
		set
		{
			chartX = value;
		}
	}

	public float ChartY
	{
		get
		{
			return chartY;
		}
		set
		{
			chartY = value;
		}
	}

	public float Value
	{
		get
		{
			return this.value;
		}
		set
		{
			this.value = value;
		}
	}
}
