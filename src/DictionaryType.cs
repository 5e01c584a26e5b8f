/// <summary>
/// Lists dictionary categories, Insect through Relic, after None at zero.
/// </summary>
public enum DictionaryType
{
	None,
	Insect,
	Fish,
	Plant,
	Mineral,
	Fossil,
	Relic
}
