/// <summary>
/// Names two atlas slots, Main and Sub1; Main is zero.
/// </summary>
public enum AtlasType
{
	Main,
	Sub1
}
