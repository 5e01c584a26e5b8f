/// <summary>
/// Lists limited event kinds Dungeon, PvP and Job after Unknown at zero.
/// </summary>
public enum LimitedEventType
{
	Unknown,
	Dungeon,
	PvP,
	Job
}
