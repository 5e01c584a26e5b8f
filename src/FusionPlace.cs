/// <summary>
/// Lists fusion places, Kitchen through Perfume, after None at zero.
/// </summary>
public enum FusionPlace
{
	None,
	Kitchen,
	Loom,
	Craft,
	Medicine,
	Cheese,
	Perfume
}
