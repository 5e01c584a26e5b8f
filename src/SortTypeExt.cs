/// <summary>
/// Maps each SortType to its SystemText display string. Sort uses that string as the pull-down
/// entry title and as the key that Sort.SetSortType passes to SetIndex. Types with no case get an
/// empty string, unlike FilterTypeExt, which returns null.
/// </summary>
public static class SortTypeExt {
	public static string GetLabelText( this SortType self ) {
		switch ( self ) {
		case SortType.Item_TypeAscending:
			return SystemText.TypeAscendingOrder.GetText();
		case SortType.Item_TypeDescending:
			return SystemText.TypeDescendingOrder.GetText();
		case SortType.Item_CountAscending:
			return SystemText.CountAscendingOrder.GetText();
		case SortType.Item_CountDescending:
			return SystemText.CountDescendingOrder.GetText();
		case SortType.Item_NameAscending:
			return SystemText.SortNameAscending.GetText();
		case SortType.Item_NameDescending:
			return SystemText.SortNameDescending.GetText();
		case SortType.Item_RareAscending:
			return SystemText.SortRareAscending.GetText();
		case SortType.Item_RareDescending:
			return SystemText.SortRareDescending.GetText();
		case SortType.Weapon_AttackOrder:
			return SystemText.AttackOrder.GetText();
		case SortType.Weapon_DefenseOrder:
			return SystemText.DefenseOrder.GetText();
		case SortType.Weapon_RareOrder:
			return SystemText.RareOrder.GetText();
		case SortType.Weapon_LevelOrder:
			return SystemText.LevelOrder.GetText();
		}
		return string.Empty;
	}
}
