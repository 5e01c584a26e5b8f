/*
 * Maps item kinds to numeric item ids as public constants and fixed id lists. It also turns a text
 * label into an id: a positive decimal number is used as it is, and any other label is looked up
 * as the name of a public static field of this class through reflection. Two range tests classify
 * ids without a table, so any id inside those ranges counts even when no constant names it.
 */
using System;
using System.Reflection;

public static class ItemLabel
{
	public const uint WheatSeed					= 100;

	public const uint Barley					= 200;
	public const uint BarleyB					= 201;

	public const uint FishSmall				= 318;
	public const uint FishNormal				= 319;
	public const uint FishBig					= 320;
	public const uint FishRoe					= 321;

	public const uint FishingBait				= 400;
	public const uint HarvestBait				= 410;

	public const uint GarbGlass					= 500;

	public const uint SariaFlower				= 543;

	public const uint Dada						= 560;

	public const uint MudDumpling				= 585;

	public const uint MofuFur					= 600;

	public const uint Metal1					= 700;
	public const uint Metal2					= 701;

	public const uint MetalA					= 720;
	public const uint MetalB					= 721;

	public const uint LadaMilkLow				= 900;

	public const uint Cheese1					= 920;
	public const uint Cheese2					= 921;

	public const uint EmptyBasket				= 940;
	public const uint AppleBasket				= 941;

	public const uint LadaGrass					= 960;
	public const uint LadaPooh					= 961;
	public const uint ImuPooh					= 962;

	public const uint GardenFlowerA				= 1000;
	public const uint GardenFlowerB				= 1001;
	public const uint GardenFlowerC				= 1002;
	public const uint GardenFlowerD				= 1003;

	public const uint HotFlowerSeed1			= 1100;
	public const uint HotFlowerSeed2			= 1101;
	public const uint HotFlowerSeed3			= 1102;
	public const uint HotFlowerSeed4			= 1103;
	public const uint HotFlowerSeed5			= 1104;
	public const uint HotFlowerSeed6			= 1105;
	public const uint HotFlowerSeed7			= 1106;
	public const uint HotFlowerSeed8			= 1107;

	public const uint HotFruitSeed1				= 1140;
	public const uint HotFruitSeed2				= 1141;
	public const uint HotFruitSeed3				= 1142;
	public const uint HotFruitSeed4				= 1143;
	public const uint HotFruitSeed5				= 1144;
	public const uint HotFruitSeed6				= 1145;
	public const uint HotFruitSeed7				= 1146;
	public const uint HotFruitSeed8				= 1147;

	public const uint HotBeeSeed1				= 1180;

	public const uint Milk						= 1206;

	public const uint PasaPasaPan				= 1710;

	public const uint MatoraSetMenu				= 1900;
	public const uint MatoraLunch				= 1901;
	public const uint HarvestDinner				= 1902;
	public const uint HarvestPlate				= 1903;

	public const uint TropicalBouquet			= 2140;

	public const uint EngageRing				= 2141;

	public const uint Deodorant					= 2210;

	/// <summary>
	/// InitialGlass and DistributionGlass1 hold the same id, so Label2Value gives 2401 for either
	/// name.
	/// </summary>
	public const uint InitialGlass				= 2401;
	public const uint DistributionGlass1		= 2401;
	public const uint DistributionGlass2		= 2411;

	public const uint BarberKit					= 2500;
	public const uint FaceChange				= 2501;
	public const uint HairCatalog				= 2502;
	public const uint ResetHairColor			= 2599;

	public const uint Gibbles01					= 2800;
	public const uint Gibbles02					= 2801;
	public const uint Gibbles03					= 2802;
	public const uint Gibbles04					= 2803;
	public const uint Gibbles05					= 2804;
	public const uint Gibbles06					= 2805;
	public const uint Gibbles07					= 2806;
	public const uint Gibbles08					= 2807;
	public const uint Gibbles09					= 2808;
	public const uint Gibbles10					= 2809;
	public const uint Gibbles11					= 2810;
	public const uint Gibbles12					= 2811;

	public const uint ShardRare					= 3102;

	public const uint Amber						= 3200;
	public const uint CurrencyTradeShop2		= 3201;
	public const uint CurrencyTradeShop3		= 3202;
	public const uint CurrencyTradeShop4		= 3203;

	public const uint FriendListAutoMove		= 3500;

	public const uint HolyHorn					= 3601;

	public const uint HealHpSingle0				= 3800;
	public const uint HealHpSingle3				= 3803;

	public const uint HealHpAll0				= 3820;
	public const uint HealHpAll2				= 3822;

	public const uint HealSp0					= 3970;
	public const uint HealSp2					= 3972;

	public const uint TimeChargeHalf			= 4003;
	public const uint TimeChargeFull			= 4004;

	public const uint FriendListSlot			= 4021;
	public const uint DungeonMemberKeep			= 4022;

	public const uint BabyMilk					= 4300;

	public const uint ToyA						= 4301;
	public const uint ToyB						= 4302;
	public const uint ToyC						= 4303;
	public const uint ToyD						= 4304;

	public const uint RenameChild				= 4403;

	public const uint TravelerToPeople			= 4400;

	public const uint UmikaiEgg					= 4407;

	public const uint RenameImu					= 4408;
	public const uint ImuFriend					= 4410;

	public const uint FetusSexChange			= 4412;

	public const uint PremiumTicket				= 4420;

	public const uint WarpAreaAddSlot			= 4440;
	public const uint WarpAreaRegistration		= 4441;

	public const uint PvpAnnihilation			= 4603;

	public const uint PvpTicket					= 4700;
	public const uint PvpPreferential			= 4701;
	public const uint PvpComplimentary			= 4702;
	public const uint PvpFreeExperienceTicket	= 4703;

	public const uint MigrantPassport			= 4750;

	public const uint CostumeGachaTicketNormal	= 4800;
	public const uint CostumeGachaTicketGold	= 4801;

	public const uint FightGachaTicketNormal	= 4810;

	public const uint EnchantAddLimit			= 4900;
	public const uint EnchantChange				= 4901;

	public const uint InteriorGachaTicketNormal = 4820;
	public static readonly uint[] NormalPerfumeOut = new uint[]{ 1050, 1051, 1052, 1053 };
	public static readonly uint[] GoodPerfumeOut = new uint[]{ 1054, 1055, 1056, 1057 };

	public static readonly uint [] DefaultFood = new uint[]{ 1300, 1301, 1302, 1303, 1304, 1305, 1306, 1307, 1308, 1309, 1310
														,	 1400, 1401, 1402, 1403, 1404, 1405, 1406, 1407, 1408, 1409, 1410 };

	public static readonly uint[] DefaultBazaar = new uint[]{ 4100, 4101, 4102, 4103, 4104, 4105, 4106, 4107, 4108, 4109, 4110, 4111
														,	  106, 107, 108, 109, 303, 304, 305, 306, 308, 309, 310, 311 };

	/// <summary>
	/// Built from the constants above, so it always matches Barley and BarleyB.
	/// </summary>
	public static readonly uint[] ListBarley = new uint[]{ Barley, BarleyB };

	/// <summary>
	/// Every id here lies inside the range IsCostumeLicences accepts, which runs up to 5099.
	/// </summary>
	public static readonly uint[] ListCostumeLicences = new uint[]{ 5000, 5001, 5002, 5003, 5004, 5005, 5006, 5007,  5008, 5009, 5010, 5011 };

	/// <summary>
	/// Holds the twelve Gibbles constants in ascending order and is exposed only through the
	/// Gibbles property.
	/// </summary>
	private static readonly uint[] listGibbles = new uint[]{Gibbles01, Gibbles02, Gibbles03, Gibbles04, Gibbles05, Gibbles06, Gibbles07, Gibbles08, Gibbles09, Gibbles10,  Gibbles11, Gibbles12 };
	/// <summary>
	/// Finds a public static field whose name matches key exactly, with case counting, and returns
	/// its value as uint. It returns 0 when no such field exists or when key is null. It also
	/// returns 0 when the field is not a uint, such as DefaultFood, whose array value makes the
	/// cast throw inside the try. Properties such as Gibbles are not fields, so their names also
	/// give 0.
	/// </summary>
	private static uint str2int(string key)
	{
		try
		{
			Type t = typeof(ItemLabel);
			FieldInfo f = t.GetField(key, BindingFlags.Public | BindingFlags.Static);
			if (f != null)
			{
				return (uint)f.GetValue(null);
			}
		}
		catch (Exception)
		{
		}
		return 0;
	}
	/// <summary>
	/// Accepts either a number or a constant name. "320" parses to 320 and is returned at once,
	/// while "FishBig" fails to parse and str2int resolves it to 320. "0", negative numbers, values
	/// above uint.MaxValue and null all fail the first step and go on to str2int, so a result of 0
	/// means the label was not understood.
	/// </summary>
	public static uint Label2Value(string label)
	{
		try
		{
			uint v = uint.Parse(label);
			if (v != 0)
			{	return v;
			}
		}
		catch (Exception)
		{
		}

		return str2int(label);
	}

	/// <summary>
	/// Returns the static array itself rather than a copy, so a caller that writes into it changes
	/// what every later caller sees.
	/// </summary>
	public static uint[] Gibbles
	{
		get
		{
			return listGibbles;
		}
	}

	/// <summary>
	/// Half-open range: ids 1600 through 1699 count as candy, and 1700 does not.
	/// </summary>
	public static bool IsCandy(uint what)
	{
		if (1600 <= what && what < 1700)
		{	return true;
		}
		return false;
	}

	/// <summary>
	/// Closed range: both 5000 and 5099 count, so ids beyond the twelve in ListCostumeLicences also
	/// pass.
	/// </summary>
	public static bool IsCostumeLicences(uint what)
	{
		if (5000 <= what && what <= 5099)
		{
			return true;
		}
		return false;
	}
}
