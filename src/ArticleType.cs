/// <summary>
/// Lists the article kinds: item, weapon, skill and money.
/// </summary>
public enum ArticleType
{
	Item,
	Weapon,
	Skill,
	Money
}
