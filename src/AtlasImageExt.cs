/*
 * Extension methods on AtlasImage that give a sprite name, the atlas that holds it, and fixed
 * pixel sizes for some images. Names are returned only for values inside the two enum ranges, read
 * from an array built on first use and indexed by the enum value. GetAtlasType maps the second
 * range to Sub1 and everything else to Main. Width and height come from hard-coded tables and
 * return 0 for images not listed.
 */
using System;

public static class AtlasImageExt
{
	/// <summary>
	/// The range checks compare enum values by their underlying numbers, so these bounds depend on
	/// the declaration order of AtlasImage.
	/// </summary>
	const AtlasImage MainStart = AtlasImage.action_1;
	const AtlasImage MainEnd = AtlasImage.status_monarchy;
	const AtlasImage Sub1Start = AtlasImage.icon_enemybox;
	const AtlasImage Sub1End = AtlasImage.t_name_bg_red;
	private static string[] cacheNames;
	public static string GetName(this AtlasImage self)
	{
		if ((MainStart <= self && self <= MainEnd) || (Sub1Start <= self && self <= Sub1End))
		{
			// The cache is filled on the first in-range request and reused afterwards; because it
			// is indexed by the numeric value, every AtlasImage value must lie between 0 and the
			// enum length minus one.
			if (cacheNames == null)
			{
				cacheNames = new string[EnumUtility.Length<AtlasImage>()];
				foreach (AtlasImage e in Enum.GetValues(typeof(AtlasImage)))
				{
					cacheNames[(int)e] = e.ToString();
				}
			}
			return cacheNames[(int)self];
		}
		return null;
	}

	public static AtlasType GetAtlasType(this AtlasImage self)
	{
		if (Sub1Start <= self && self <= Sub1End)
			return AtlasType.Sub1;
		return AtlasType.Main;
	}

	public static int GetWidth(this AtlasImage self)
	{
		// The three encounter marks from encount_mark01 to encount_mark03, by declaration order,
		// share one 40 by 40 size.
		if(AtlasImage.encount_mark01 <= self && self <= AtlasImage.encount_mark03)
		{
			return 40;
		}

		switch(self){
			case AtlasImage.critical_mark :  return 212;
			case AtlasImage.encount_mark :	return 94;
			case AtlasImage.guard_mark :	return 201;
			case AtlasImage.NP_Best :		return 206;
			case AtlasImage.NP_Close :		return 206;
			case AtlasImage.NP_Friend :		return 206;
			case AtlasImage.NP_Family :		return 190;
			case AtlasImage.NP_Lover :		return 204;
			case AtlasImage.NP_Fiance :		return 211;
			case AtlasImage.NP_Repel :		return 208;
			case AtlasImage.NP_Pain :		return 208;
			case AtlasImage.NP_Rival :		return 208;
			case AtlasImage.NP_Others :		return 190;
			case AtlasImage.NP_Others2 :		return 190;
			case AtlasImage.NP_Self :		return 190;
			case AtlasImage.NF_Best :		return 220;
			case AtlasImage.NF_Close :		return 220;
			case AtlasImage.NF_Friend :		return 220;
			case AtlasImage.NF_Family :		return 204;
			case AtlasImage.NF_Lover :		return 218;
			case AtlasImage.NF_Fiance :		return 225;
			case AtlasImage.NF_Repel :		return 222;
			case AtlasImage.NF_Pain :		return 222;
			case AtlasImage.NF_Rival :		return 222;
			case AtlasImage.NF_Others :		return 204;
			case AtlasImage.NF_Self :		return 204;
			case AtlasImage.icon_AtriumFlower1 : 
			case AtlasImage.icon_AtriumFlower2 : 
			case AtlasImage.icon_TropicalBee :
			case AtlasImage.icon_TropicalFlower :
			case AtlasImage.icon_TropicalFruit :	return 72;
			case AtlasImage.miss_mark :		return 145;
			// The fishing alert differs per language: 214 wide in Japanese and 187 otherwise,
			// paired in GetHeight with 40 and 72.
			case AtlasImage.fishing_alert :		return LanguageSettings.IsJapanese ? 214 : 187;
			case AtlasImage.break_mark :		return 192;
			case AtlasImage.counter_mark :	return 190;
		}
		// 0 means no fixed width is known for this image.
		return 0;
	}

	public static int GetHeight(this AtlasImage self)
	{
		if(AtlasImage.encount_mark01 <= self && self <= AtlasImage.encount_mark03)
		{
			return 40;
		}


		switch(self){
			case AtlasImage.critical_mark :  return 80;
			case AtlasImage.encount_mark :	return 94;
			case AtlasImage.guard_mark :	return 46;
			case AtlasImage.icon_AtriumFlower1 : 
			case AtlasImage.icon_AtriumFlower2 : 
			case AtlasImage.icon_TropicalBee :
			case AtlasImage.icon_TropicalFlower :
			case AtlasImage.icon_TropicalFruit :	return 72;
			case AtlasImage.miss_mark :		return 46;
			case AtlasImage.fishing_alert :		return LanguageSettings.IsJapanese ? 40 : 72;
			case AtlasImage.break_mark :		return 88;
			case AtlasImage.counter_mark :	return 82;
		}
		return 0;
	}
}
