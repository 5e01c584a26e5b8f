/// <summary>
/// スキルスロット
/// </summary>
public enum SkillSlot
{
    /// <summary>
    /// None is 0 and Skill_1 through Skill_5 are 1 to 5, so a slot's number matches its name.
    /// SpSkill is 6.
    /// </summary>
    None,
    Skill_1,
    Skill_2,
    Skill_3,
    Skill_4,
    Skill_5,
    SpSkill,
}
