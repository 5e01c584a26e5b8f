/// <summary>
/// Lists guide characters; None is explicitly -1, so Miala starts at zero.
/// </summary>
public enum GuideCharacter
{
	None = -1,
	Miala,
	Wiala,
	Shop2,
	Shop3,
	Shop4,
	Shop5,
	Shop6,
	Tailor1,
	Tailor2
}
