/// <summary>
/// Lists the dungeon license values; All is zero and so the default.
/// </summary>
public enum DungeonLicense
{
	All,
	Adult,
	AdultNotTraveler,
	Fighter,
	Knight,
	Striker,
	Gunner,
	PlayerOnly,
	DragonSlayer,
	Invittes
}
