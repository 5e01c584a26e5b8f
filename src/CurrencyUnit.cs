/// <summary>
/// Lists the currency units; None is the zero default value.
/// </summary>
public enum CurrencyUnit
{
	None,
	Gold,
	Gem,
	Ad
}
