/// <summary>
/// スキル種類
/// </summary>
public enum SkillType
{
    /// <summary>
    /// None is first, so it equals 0 and is what default(SkillType) gives.
    /// </summary>
    None,
    Attack,
    Guard,
    Dodge,
    Counter,
    Heal,
    Escape,
    Drain,
    Percentage,
    GuardBreak,
    Scapegoat,
    Destruct,
    AttackGuard,
}
