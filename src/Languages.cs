/// <summary>
/// Lists the languages; Japanese is zero, so it is the default value.
/// </summary>
public enum Languages
{
	Japanese,
	English
}
