/// <summary>
/// Maps each FilterType to its display text. Filter uses that text as the pull-down entry title and
/// as the key that SetFilterType passes to SetIndex. The text comes from SystemText entries, from
/// item sort flag labels or from weapon attribute names. Some types share the same text: All and
/// Food_All, Special_Etc and Food_Etc, and Item_Fitment and Item_Anklet.
/// </summary>
public static class FilterTypeExt {
	public static string GetLabelText( this FilterType self ) {
		switch ( self ) {
		case FilterType.All:
			return SystemText.All.GetText();

		// 装備品
		case FilterType.Costume_Costume:
			return SystemText.Costume.GetText();
		case FilterType.Costume_Head:
			return SystemText.TypeCostumeHead.GetText();
		case FilterType.Costume_Face:
			return SystemText.TypeCostumeFace.GetText();
		case FilterType.Costume_Back:
			return SystemText.TypeCostumeBack.GetText();
		case FilterType.Costume_Hip:
			return SystemText.TypeCostumeHip.GetText();

		// 重要品
		case FilterType.Special_Battle:
			return SystemText.Battle.GetText();
		case FilterType.Special_Material:
			return SystemText.Material.GetText();
		case FilterType.Special_Etc:
			return SystemText.Etc.GetText();

		// Shares its text with All. A pull-down that holds both has two entries with the same
		// label for SetIndex to match.
		case FilterType.Food_All:
			return SystemText.All.GetText();
		case FilterType.Food_Appetizer:
			return SystemText.KitchenTab1.GetText();
		case FilterType.Food_MainDish:
			return SystemText.KitchenTab2.GetText();
		case FilterType.Food_ForeignCuisine:
			return SystemText.KitchenTab3.GetText();
		case FilterType.Food_Dessert:
			return SystemText.KitchenTab4.GetText();
		case FilterType.Food_Etc:
			return SystemText.Etc.GetText();
		case FilterType.Item_Seed:
			return ItemSortFlags.Seed.GetLabelText();
		case FilterType.Item_FishingBait:
			return ItemSortFlags.FishingBait.GetLabelText();
		case FilterType.Item_Food:
			return ItemSortFlags.Food.GetLabelText();
		case FilterType.Item_Deliverables:
			return ItemSortFlags.Deliverables.GetLabelText();
		case FilterType.Item_Plant:
			return ItemSortFlags.Plant.GetLabelText();
		case FilterType.Item_Fish:
			return ItemSortFlags.Fish.GetLabelText();
		case FilterType.Item_Foodstuff:
			return ItemSortFlags.Foodstuff.GetLabelText();
		case FilterType.Item_Foppery:
			return ItemSortFlags.Foppery.GetLabelText();
		case FilterType.Item_Costume:
			return ItemSortFlags.Costume.GetLabelText();
		case FilterType.Item_Fitment:
			return ItemSortFlags.Fitment.GetLabelText();
		case FilterType.Item_Excavation:
			return ItemSortFlags.Excavation.GetLabelText();
		case FilterType.Item_Material:
			return ItemSortFlags.Material.GetLabelText();
		case FilterType.Item_Gift:
			return ItemSortFlags.Gift.GetLabelText();
		case FilterType.Item_Interior:
			return ItemSortFlags.Interior.GetLabelText();
		case FilterType.Item_Etc:
			return ItemSortFlags.Etc.GetLabelText();
		// Anklet reuses the Fitment flag label instead of having a text of its own.
		case FilterType.Item_Anklet:
			return ItemSortFlags.Fitment.GetLabelText();
		case FilterType.Item_Lunchbox:
			return SystemText.Lunchbox.GetText();

		case FilterType.Weapon_Slash:
			return WeaponAttribute.Slash.GetName();
		case FilterType.Weapon_Blow:
			return WeaponAttribute.Blow.GetName();
		case FilterType.Weapon_Shoot:
			return WeaponAttribute.Shoot.GetName();
		}
		// For types with no case, this null reaches Filter.Initialize as a menu title and
		// SetFilterType as the lookup key.
		return null;
	}
}
