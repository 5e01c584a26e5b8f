/// <summary>
/// Holds the audio key string for ambient silence as a constant.
/// </summary>
public static class AMB
{
	public const string Silence = "amb_silence";
}
