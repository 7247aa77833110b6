enum MapGraphSelect
{
   fill,
   sqaure,
}
