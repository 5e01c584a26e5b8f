/// <summary>
/// Lists item point kinds; None is zero, then Delivery through Amber.
/// </summary>
public enum ItemPointType
{
	None,
	Delivery,
	Explore,
	Cost,
	Amber
}
