/// <summary>
/// ショップのライセンス
/// </summary>
public enum ShopLicense
{
    /// <summary>
    /// None comes first with no explicit value, so it is 0 and the enum's default.
    /// </summary>
    None,
    OnlyKnight,
    OnlyStriker,
    OnlyGunner,
    OnlyFarmer,
    DisableTraveler,
    DisableChild,
    DisableAdult,
    OnlyPlayer,
    OnlyAdultPC,
    OnlyChildPC,
}
