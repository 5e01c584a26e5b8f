/// <summary>
/// Names four font roles, Area, Date, Figure and Name, numbered in order.
/// </summary>
public enum FontType
{
	Area,
	Date,
	Figure,
	Name
}
