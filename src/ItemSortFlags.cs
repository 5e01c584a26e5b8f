/*
 * Bit flags selecting item sort categories, one power of two each.
 */
using System;

[Flags]
public enum ItemSortFlags
{
	/// <summary>
	/// Zero, meaning no category bits are set.
	/// </summary>
	All = 0,
	Seed = 1,
	FishingBait = 2,
	Food = 4,
	Deliverables = 8,
	Plant = 16,
	Fish = 32,
	Foodstuff = 64,
	Foppery = 128,
	Costume = 256,
	Fitment = 512,
	Excavation = 1024,
	Material = 2048,
	Gift = 4096,
	Interior = 8192,
	Etc = 16384
}
