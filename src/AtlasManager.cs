/*
 * Holds per-language atlas and font arrays indexed by AtlasType or FontType, and returns the
 * English entry when LanguageSettings.IsEnglish is set and the Japanese one otherwise.
 */
using UnityEngine;

public class AtlasManager : MonoBehaviour
{
	public UIAtlas[] AtlasJp = new UIAtlas[EnumUtility.Length<AtlasType>()];

	public UIAtlas[] AtlasEn = new UIAtlas[EnumUtility.Length<AtlasType>()];

	public UIFont[] FontJp = new UIFont[EnumUtility.Length<FontType>()];
	public UIFont[] FontEn = new UIFont[EnumUtility.Length<FontType>()];

	public UIAtlas GetAtlas(AtlasType type)
	{
		int index = (int)type;

		if (LanguageSettings.IsEnglish)
		{
			// An index outside the array, for example when a shorter array was set in the
			// inspector, yields null instead of throwing.
			return (index >= 0 && index < AtlasEn.Length) ? AtlasEn[index] : null;
		}
		else
		{
			return (index >= 0 && index < AtlasJp.Length) ? AtlasJp[index] : null;
		}
	}

	public UIFont GetFont(FontType type)
	{
		int index = (int)type;

		if (LanguageSettings.IsEnglish)
		{
			return (index >= 0 && index < FontEn.Length) ? FontEn[index] : null;
		}
		else
		{
			return (index >= 0 && index < FontJp.Length) ? FontJp[index] : null;
		}
	}
}
