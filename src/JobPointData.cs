/*
 * Gives the job point value for each work type, read once from the JobPointData JSON resource on
 * first use and cached in a static dictionary. Entries whose key is not a Type name or whose value
 * is not an integer string are skipped, and any type missing from the data yields 0.
 */
using System.Collections.Generic;

public static class JobPointData
{
	public enum Type
	{
		Milking,
		Fodder,
		Feed,
		Fishing,
		Mine,
		MineStriker,
		Herb,
		HerbGunner,
		Plant,
		StarFlower,
		Mofu,
		MofuKnight,
		AtriumFlower1,
		AtriumFlower2,
		TropicalBee,
		TropicalFruit,
		Wheat,
		Vegetable,
		Garden,
		TropicalFlower,
		LadaPooh,
		GetWheatSeed,
		StoreWheatSeed,
		StoreBarleyA,
		StoreBarleyB,
	}

	private static Dictionary<Type,int>	dicJobPoint;
	
	private static string fileNameJobPoint
	{	get { return "JobPointData"; }
	}

	public static int Value(Type jType)
	{	if (dicJobPoint == null)
		{	Dictionary<string,object>	jObject = ResourceLoad.Json(fileNameJobPoint);
			dicJobPoint = new Dictionary<Type, int>();
			foreach (KeyValuePair<string,object> pair in jObject)
			{
				try
				{	dicJobPoint[EnumUtility.Parse<Type>(pair.Key)] = int.Parse((string)pair.Value);
				}
				catch
				{
				}
			}
		}
		if (dicJobPoint != null && dicJobPoint.ContainsKey(jType))
		{	return dicJobPoint[jType];
		}
		return 0;
	}
}
