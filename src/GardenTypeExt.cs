/*
 * Converts between garden types and world object tags. GetTag indexes a table by the enum value,
 * and TagToGardenType scans every enum value for the first one whose tag matches. Kind folds the
 * indoor types into their outdoor equivalents, which GardenData.IsPlantType uses before comparing
 * seed and plot types.
 */
using System;

/// <summary>畑サービス</summary>
internal static class GardenTypeExt
{
    /// <summary>畑のタグ情報テーブル仮
    /// Table_CropType.csのtag_typeと同じにする
    /// </summary>
    static readonly WorldData.Tag[] typeTag = {
        WorldData.Tag.Untagged,			// 0:None
        WorldData.Tag.Wheat,			// 1:Wheat
        WorldData.Tag.Vegetable,		// 2:Vegetable
        WorldData.Tag.Garden,			// 3:Garden
        WorldData.Tag.TropicalBee,		// 4:TropicalBee
        WorldData.Tag.TropicalFruit,	// 5:TropicalFruit
        WorldData.Tag.TropicalFlower,	// 6:TropicalFlower
        WorldData.Tag.AtriumFlower1,	// 7:AtriumFlower1
        WorldData.Tag.AtriumFlower2,    // 8:AtriumFlower2
		WorldData.Tag.HouseWheat,		// 9:HouseWheat
		WorldData.Tag.HouseVegetable,	// 10:HouseVegetable
	};

    /// <summary>畑から対応したタグ型に変換</summary>
    public static WorldData.Tag GetTag(this GardenType self)
    {
        // The enum value is used directly as an array index, so values outside 0 to 10 throw
        // IndexOutOfRangeException.
        return typeTag[(int)self];
    }

    /// <summary>タグから対応する畑に変換</summary>
    public static GardenType TagToGardenType(WorldData.Tag tag)
    {
        // Returns the first type whose tag matches, and GardenType.None when no type matches.
        foreach (GardenType type in Enum.GetValues(typeof(GardenType)))
        {
            if (type.GetTag() == tag)
            {
                return type;
            }
        }
        return GardenType.None;
    }

    /// <summary>室内の畑から屋外の種別に変換</summary>
    public static GardenType Kind(this GardenType self)
    {
        // Only the two house types are remapped, and every other type comes back unchanged.
        switch (self)
        {
            case GardenType.HouseWheat:
                return GardenType.Wheat;
            case GardenType.HouseVegetable:
                return GardenType.Vegetable;
            default:
                return self;
        }
    }
}
