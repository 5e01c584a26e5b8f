/// <summary>
/// 攻撃射程
/// </summary>
public enum SkillRange
{
    /// <summary>
    /// There is no None member, so default(SkillRange) and an unset field both read as ShortSingle,
    /// which is 0.
    /// </summary>
    ShortSingle,
    MiddleSingle,
    LongSingle,
    ShortAll,
    MiddleAll,
    LongAll,
}
