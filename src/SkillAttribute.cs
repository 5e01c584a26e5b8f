/// <summary>
/// 攻撃属性
/// </summary>
public enum SkillAttribute
{
    /// <summary>
    /// None is 0 and is the default. The members after it number from 1 in order, so inserting a
    /// member shifts the value of everything after it.
    /// </summary>
    None,
    Slash,
    Blow,
    Shoot,
}
