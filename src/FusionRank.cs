/// <summary>
/// Lists fusion ranks A to D as values one to four, with None as zero.
/// </summary>
public enum FusionRank
{
	None,
	A,
	B,
	C,
	D
}
