/// <summary>
/// Names the two directions an adjustment can take: Decrease (0) and Increase (1).
/// </summary>
enum AdjustDirection
{
   Decrease,
   Increase,
}
