/// <summary>
/// Lists filter choices in one flat enum, grouped by name prefix: Costume, Special, Food, Item and
/// Weapon. All is zero, and values are sequential, so reordering changes each member's number.
/// </summary>
public enum FilterType
{
	All,
	Costume_Costume,
	Costume_Head,
	Costume_Face,
	Costume_Back,
	Costume_Hip,
	Special_Battle,
	Special_Material,
	Special_Etc,
	Food_All,
	Food_Appetizer,
	Food_MainDish,
	Food_ForeignCuisine,
	Food_Dessert,
	Food_Etc,
	Item_Seed,
	Item_FishingBait,
	Item_Food,
	Item_Deliverables,
	Item_Plant,
	Item_Fish,
	Item_Foodstuff,
	Item_Foppery,
	Item_Costume,
	Item_Fitment,
	Item_Excavation,
	Item_Material,
	Item_Gift,
	Item_Interior,
	Item_Etc,
	Item_Anklet,
	Item_Lunchbox,
	Weapon_Slash,
	Weapon_Blow,
	Weapon_Shoot
}
