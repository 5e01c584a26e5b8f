/// <summary>
/// Lists garden plot kinds; None is zero and the rest follow in sequence.
/// </summary>
public enum GardenType
{
	None,
	Wheat,
	Vegetable,
	Garden,
	TropicalBee,
	TropicalFruit,
	TropicalFlower,
	AtriumFlower1,
	AtriumFlower2,
	HouseWheat,
	HouseVegetable
}
