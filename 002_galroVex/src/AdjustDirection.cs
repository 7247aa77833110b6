enum AdjustDirection
{
   Decrease,
   Increase,
}
