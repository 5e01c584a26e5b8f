/// <summary>
/// Lists garden stages from Seed through Harvest, then Withered; None is zero.
/// </summary>
public enum GardenStage
{
	None,
	Seed,
	Bud,
	Growing_1,
	Growing_2,
	Harvest,
	Withered
}
