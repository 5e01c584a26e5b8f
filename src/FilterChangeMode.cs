/// <summary>
/// Chooses between the Item and Food filter modes; Item is zero.
/// </summary>
public enum FilterChangeMode
{
	Item,
	Food
}
