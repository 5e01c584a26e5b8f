/// <summary>
/// Collects background-music keys as string constants so callers refer to a track by a compile-time
/// name rather than a literal. Each value is "bgm_" followed by a track key. Names and values don't
/// always match: the Challenge1 to Challenge4 constants map to "pre" keys, such as
/// Challenge2bossbattle to "bgm_pre2bossbattle". Being const, the values are copied into callers at
/// compile time, so changing one means recompiling those callers.
/// </summary>
public static class BGM
{
	public const string Ghost = "bgm_ghost";

	public const string Datemove = "bgm_datemove";

	public const string Cloudday = "bgm_cloudday";

	public const string Snowday = "bgm_snowday";

	public const string Rainday = "bgm_rainday";

	public const string Starday = "bgm_starday";

	public const string History = "bgm_history";

	public const string Matchafter = "bgm_matchafter";

	public const string Matchbefore = "bgm_matchbefore";

	public const string Fanfare = "bgm_fanfare";

	public const string Fishingame = "bgm_fishingame";

	public const string Match = "bgm_match";

	public const string Ddmatch = "bgm_ddmatch";

	public const string Dragonmatch = "bgm_dragonmatch";

	public const string Bossbattle = "bgm_bossbattle";

	public const string Evbossbattle = "bgm_evbossbattle";

	public const string Evbattle = "bgm_evbattle";

	public const string Pvpbattle = "bgm_pvpbattle";

	public const string Battle = "bgm_battle";

	public const string Challenge1battle = "bgm_pre1battle";

	public const string Challenge1bossbattle = "bgm_pre1bossbattle";

	public const string Challenge2battle = "bgm_pre2battle";

	public const string Challenge2bossbattle = "bgm_pre2bossbattle";

	public const string Challenge3battle = "bgm_pre3battle";

	public const string Challenge3bossbattle = "bgm_pre3bossbattle";

	public const string Challenge4battle = "bgm_pre4battle";

	public const string Challenge4bossbattle = "bgm_pre4bossbattle";

	public const string Dragondungeonrainday = "bgm_dragondungeon_rainday";
}
