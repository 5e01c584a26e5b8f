/// <summary>
/// ソート種類
/// </summary>
public enum SortType
{
    /// <summary>
    /// Each item ascending/descending pair is adjacent: Item_TypeAscending is 1 and
    /// Item_TypeDescending is 2, up to Item_RareDescending at 8. Weapon orders, 9 to 12, have no
    /// direction pair.
    /// </summary>
    None,
    // アイテム種類の昇降順
    Item_TypeAscending,
    Item_TypeDescending,
    // アイテム所持数の昇降順
    Item_CountAscending,
    Item_CountDescending,
    // アイテム名の昇降順
    Item_NameAscending,
    Item_NameDescending,
    // アイテムレアリティの昇降順
    Item_RareAscending,
    Item_RareDescending,
    // 武器攻撃基礎値の順番
    Weapon_AttackOrder,
    // 武器防御基礎値の順番
    Weapon_DefenseOrder,
    // 武器レアリティの順番
    Weapon_RareOrder,
    // 武器レベルの順番
    Weapon_LevelOrder,
}
