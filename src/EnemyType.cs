/// <summary>
/// Lists enemy kinds; Unknown is zero, the default for unset values.
/// </summary>
public enum EnemyType
{
	Unknown,
	Human,
	Beast,
	Plant,
	Robot,
	Deamon
}
