/// <summary>
/// WeaponAttribute拡張メソッド
/// </summary>
static class WeaponAttributeExt
{
    /// <summary>
    /// Maps each of the three weapon attributes to the skill attribute of the same name; None or
    /// any other value yields SkillAttribute.None.
    /// </summary>
    public static SkillAttribute GetSkillAttribute(this WeaponAttribute self)
    {
        switch (self)
        {
            case WeaponAttribute.Slash:
                return SkillAttribute.Slash;
            case WeaponAttribute.Blow:
                return SkillAttribute.Blow;
            case WeaponAttribute.Shoot:
                return SkillAttribute.Shoot;
        }
        return SkillAttribute.None;
    }

    public static AnimalData.ParamCode GetParamCode(this WeaponAttribute self)
    {
        switch (self)
        {
            case WeaponAttribute.Slash:
                return AnimalData.ParamCode.Agility;
            case WeaponAttribute.Blow:
                return AnimalData.ParamCode.Strength;
            case WeaponAttribute.Shoot:
                return AnimalData.ParamCode.Spirit;
        }
        // Anything other than Blow or Shoot, None included, falls back to Agility, the same result
        // as Slash.
        return AnimalData.ParamCode.Agility;
    }

    //優先度は斬＞打＞射
    public static readonly WeaponAttribute[] Attributes = {
        WeaponAttribute.None,
        WeaponAttribute.Slash,
        WeaponAttribute.Blow,
        WeaponAttribute.Shoot,
    };

    /// <summary>
    /// Returns the localized name for Slash, Blow or Shoot, and null for None or any other value.
    /// </summary>
    public static string GetName(this WeaponAttribute self)
    {
        switch (self)
        {
        case WeaponAttribute.Slash:
            return SystemText.WeaponSlash.GetText();
        case WeaponAttribute.Blow:
            return SystemText.WeaponBlow.GetText();
        case WeaponAttribute.Shoot:
            return SystemText.WeaponShoot.GetText();
        }
        return null;
    }
}
