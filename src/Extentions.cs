/// <summary>
/// Maps two enums to localized display text through extension methods: each case fetches a
/// SystemText entry and calls GetText on it, and any value with no matching case falls through to
/// null, so a null result means no label.
/// </summary>
static class DictionaryTypeExt
{
    /// <summary>
    /// Each of the six DictionaryType values listed below has its own SystemText entry.
    /// </summary>
    public static string GetText( this DictionaryType self )
    {
        switch( self )
        {
        case DictionaryType.Insect: return SystemText.DictionaryTypeInsect.GetText();
        case DictionaryType.Fish:   return SystemText.DictionaryTypeFish.GetText();
        case DictionaryType.Plant:  return SystemText.DictionaryTypePlant.GetText();
        case DictionaryType.Mineral:return SystemText.DictionaryTypeMineral.GetText();
        case DictionaryType.Fossil: return SystemText.DictionaryTypeFossil.GetText();
        case DictionaryType.Relic:  return SystemText.DictionaryTypeRelic.GetText();
        }
        // Reached for any DictionaryType value not listed in the switch.
        return null;
    }
}

public static class ItemSortFlagsExt
{
    /// <summary>
    /// Only exact matches of the listed members get a label; a value matching no case returns null.
    /// </summary>
    public static string GetLabelText( this ItemSortFlags self )
    {
        switch( self )
        {
        case ItemSortFlags.All:			return SystemText.All.GetText();
        case ItemSortFlags.Seed:		return SystemText.Seed.GetText();
        case ItemSortFlags.FishingBait:	return SystemText.FishingBait.GetText();
        case ItemSortFlags.Food:		return SystemText.Food.GetText();
        case ItemSortFlags.Deliverables:return SystemText.Deliverables.GetText();
        // Plant and Fish reuse the dictionary-category texts instead of separate entries, so
        // editing those texts changes both the dictionary names and these labels.
        case ItemSortFlags.Plant:		return SystemText.DictionaryTypePlant.GetText();
        case ItemSortFlags.Fish:		return SystemText.DictionaryTypeFish.GetText();
        case ItemSortFlags.Foodstuff:	return SystemText.Foodstuff.GetText();
        case ItemSortFlags.Foppery:		return SystemText.Foppery.GetText();
        case ItemSortFlags.Costume:		return SystemText.Costume.GetText();
        case ItemSortFlags.Fitment:		return SystemText.Fitment.GetText();
        case ItemSortFlags.Excavation:	return SystemText.Excavation.GetText();
        case ItemSortFlags.Material:	return SystemText.Material.GetText();
        case ItemSortFlags.Gift:		return SystemText.Gift.GetText();
        case ItemSortFlags.Interior:	return SystemText.Interior.GetText();
        case ItemSortFlags.Etc:			return SystemText.Etc.GetText();
        }
        return null;
    }
}
