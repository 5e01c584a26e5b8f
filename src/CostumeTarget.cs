/// <summary>
/// Lists the body types a costume can target, with None as zero.
/// </summary>
public enum CostumeTarget
{
	None,
	AdultMale,
	AdultFemale,
	ChildMale,
	ChildFemale,
	Baby,
	Imu
}
