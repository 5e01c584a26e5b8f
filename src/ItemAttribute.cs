/// <summary>
/// Lists the item attributes Bag, Enchant and Mission after None at zero.
/// </summary>
public enum ItemAttribute
{
	None,
	Bag,
	Enchant,
	Mission
}
