/*
 * Declares the enums and delegate types shared by the static WorldData class, and its static
 * constructor gives the static fields their starting values. Several tables built here line up by
 * position with an enum: saveFileNames with SaveFileName, and functionsSaveProc with SaveProc.
 * Each pair must be edited together. The shorter save arrays reuse a subset of the same save-step
 * delegates and add SaveFilePC at the end. dicSortDelegate binds each SortType to a HumanData
 * comparison method.
 */
using System;
using System.Collections.Generic;
public static partial class WorldData
{
	/// <summary>
	/// [Flags] lets several modes be held in one value at once. Each member is a distinct single
	/// bit from 1 &lt;&lt; 0 to 1 &lt;&lt; 29, so all fit in a 32-bit int with bits 30 and 31 free.
	/// For example, Menu | Talk is 32 + 2048 = 2080.
	/// </summary>
	[Flags]
	public enum PauseMode
	{
		/// <summary>
		/// None is zero, so it can't be tested with a mask, and HasFlag(None) is true for any
		/// value; compare against None directly instead.
		/// </summary>
		None		= 0,
		DailyAngel	= 1 << 0,
		Item		= 1 << 1,
		Mission		= 1 << 2,
		Map			= 1 << 3,
		Config		= 1 << 4,
		Menu		= 1 << 5,
		Boost		= 1 << 6,
		Fishing		= 1 << 7,
		Etc			= 1 << 8,
		Mail		= 1 << 9,
		ItemFusion	= 1 << 10,
		Talk		= 1 << 11,
		Profile		= 1 << 12,
		Shop		= 1 << 13,
		Battle		= 1 << 14,
		Event		= 1 << 15,
		LoginBonus	= 1 << 16,
		Alert		= 1 << 17,
		Calendar	= 1 << 18,
		Swap		= 1 << 19,
		Equip		= 1 << 20,
		Web			= 1 << 21,
		Ending		= 1 << 22,
		Ranking		= 1 << 23,
		WarpEvent	= 1 << 24,
		Effect		= 1 << 25,
		Guide		= 1 << 26,
		WaitBattle	= 1 << 27,
		Background	= 1 << 28,
		SkipSave	= 1 << 29,
	}
	/// <summary>
	/// A member without an explicit value takes the previous value plus one, so counting restarts
	/// after each assignment: UI is 5, FaceCamera is 9 and Weapon is 16. Values 3, 6 and 7 are
	/// unused, and inserting a member shifts every later one in its run.
	/// </summary>
	public enum Layer
	{
		Default = 0,
		TransparentFX,
		IgnoreRaycast,
		Water = 4,
		UI,
		NGUI = 8,
		FaceCamera,
		Effect,
		Battle,
		TalkLeft,
		TalkRight,
		Event,
		Character,
		Weapon,
	}
	/// <summary>
	/// Several helpers compare tags by range (Exit1..Exit10, Entrance1..Entrance10,
	/// DoorPlate1..DoorPlate10, InteriorWall..InteriorTabletop, Untagged..Field), and ZoneDoorPlate
	/// maps a door plate to its exit by value, so new tags belong at the end.
	/// </summary>
	public enum Tag
	{
		Untagged = 0,
		Ballot,
		MakeCheese,
		MatureCheese,
		MakeCraft,
		MakeMedicine,
		DropItem,
		Feed,
		Fodder,
		Fishing,
		Fruit,
		Garden,
		Granary,
		Herb,
		StarFlower,
		Kitchen,
		Loom,
		Mine,
		MakePerfume,
		ExtractPerfume,
		Plant,
		Receipt1,
		Receipt2,
		Shop1,
		Shop2,
		Shop3,
		Shop4,
		Shop5,
		Shop6,
		TropicalBee,
		TropicalFruit,
		TropicalFlower,
		AtriumFlower1,
		AtriumFlower2,
		Vegetable,
		Wheat,
		DateSpot,
		Delivery,
		Gibble,
		Engage,
		Chair,
		Bed,
		Register,
		Smith,
		Tournament1,
		Tournament2,
		League,
		FarmTable,
		Bazaar,
		BlastFurnace,
		Board1,
		Board2,
		Board3,
		Board4,
		Board5,
		Board6,
		Board7,
		FarmPlate,
		Basket,
		StockApple,
		BookShelf,
		Table,
		/// <summary>
		/// Counting from Untagged = 0, Exit1 is 62 and Exit10 is 71.
		/// </summary>
		Exit1,
		Exit2,
		Exit3,
		Exit4,
		Exit5,
		Exit6,
		Exit7,
		Exit8,
		Exit9,
		Exit10,
		/// <summary>
		/// EntranceWarp sits between the two runs, so each EntranceN equals ExitN + 11 rather than
		/// + 10; Entrance1 is 73.
		/// </summary>
		EntranceWarp,
		Entrance1,
		Entrance2,
		Entrance3,
		Entrance4,
		Entrance5,
		Entrance6,
		Entrance7,
		Entrance8,
		Entrance9,
		Entrance10,
		/// <summary>
		/// DoorPlate1 is 83, so each DoorPlateN equals ExitN + 21. Inserting a tag anywhere between
		/// Exit1 and DoorPlate10 changes that offset.
		/// </summary>
		DoorPlate1,
		DoorPlate2,
		DoorPlate3,
		DoorPlate4,
		DoorPlate5,
		DoorPlate6,
		DoorPlate7,
		DoorPlate8,
		DoorPlate9,
		DoorPlate10,
		RoomList,
		Farm,
		Counter,
		Cabinet,
		TavernKitchen,
		StairUp,
		StairDown,
		Bathing,
		HouseWheat,
		HouseVegetable,
		Map,
		Match,
		ImuBed,
		CostumeGacha,
		ItemRecycle,
		TradeShop1,
		FightGacha,
		WeaponRecycle,
		TradeShop3,
		Field,
		MapParts,
		MapItem,
		Fish,
		Purpose,
		PC,
		NPC,
		MainCamera,
		/// <summary>
		/// InteriorWall (120) through InteriorTabletop (124) form a contiguous run of five, so a
		/// new interior tag placed outside that run falls outside the range.
		/// </summary>
		InteriorWall,
		InteriorPlant,
		InteriorWindow,
		InteriorMantlepiece,
		InteriorTabletop,
		Incubator,
		AdsItem,
	}
	/// <summary>
	/// Each value is also a position in saveFileNames, so the order here and the order of that
	/// array must match.
	/// </summary>
	public enum SaveFileName
	{
		Achievement = 0,
		Animals0,
		Animals1,
		Animals2,
		Animals3,
		Animals4,
		Animals5,
		Battle,
		Companys,
		Delete,
		Drops,
		Familys,
		Farms,
		FreeHouse,
		Info,
		Party,
		Profiles,
		Telop,
		Tutorial,
		Version,
		Weather,
		Wedding,
		History,
		Actives,
	}
	/// <summary>
	/// Each value is a position in functionsSaveProc. The order differs from SaveFileName, and
	/// Control and Dungeon have no SaveFileName counterpart.
	/// </summary>
	public enum SaveProc
	{
		Version = 0,
		Control,
		Profile,
		Familys,
		FreeHouse,
		Company,
		Animals0,
		Animals1,
		Animals2,
		Animals3,
		Animals4,
		Animals5,
		Active,
		Farm,
		Drop,
		Dungeon,
		Wedding,
		Weather,
		Tutorial,
		Telop,
		Battle,
		Achievement,
		History,
	}
	/// <summary>
	/// The explicit values pair up each statistic: ascending is even and descending is the next odd
	/// number, for example SpiritAscendingOrder 8 and SpiritDescendingOrder 9.
	/// </summary>
	public enum SortType
	{
		AgeAscendingOrder = 0,
		AgeDescendingOrder = 1,
		OlderAscendingOrder = 2,
		OlderDescendingOrder = 3,
		AgilityAscendingOrder = 4,
		AgilityDescendingOrder = 5,
		StrengthAscendingOrder = 6,
		StrengthDescendingOrder = 7,
		SpiritAscendingOrder = 8,
		SpiritDescendingOrder = 9,
		JobPointYearAscendingOrder = 10,
		JobPointYearDescendingOrder = 11,
		ExplorePointYearAscendingOrder = 12,
		ExplorePointYearDescendingOrder = 13,
	}
	/// <summary>
	/// Runs once, before the first use of any static member of WorldData, so fields declared in
	/// every partial file of the class are set up here.
	/// </summary>
	static WorldData()
	{
		WorldData.IsMakingInitialData = false;
		WorldData.IsPending = true;
		// Entries 0 to 23 mirror SaveFileName from Achievement to Actives, 24 names in all. Adding
		// a file needs an enum member and a string at the same position.
		WorldData.saveFileNames =new string []
		{
			"ws_achievement"	,// Achievement = 0,
			"ws_animals0"		,// Animals0,
			"ws_animals1"		,// Animals1,
			"ws_animals2"		,// Animals2,
			"ws_animals3"		,// Animals3,
			"ws_animals4"		,// Animals4,
			"ws_animals5"		,// Animals5,
			"ws_battle"			,// Battle,
			"ws_companys"		,// Companys,
			"ws_delete"			,// Delete,
			"ws_drops"			,// Drops,
			"ws_familys"		,// Familys,
			"ws_farms"			,// Farms,
			"ws_freehouse"		,// FreeHouse,
			"ws_info"			,// Info,
			"ws_party"			,// Party,
			"ws_profiles"		,// Profiles,
			"ws_telop"			,// Telop,
			"ws_tutorial"		,// Tutorial,
			"ws_version"		,// Version,
			"ws_weather"		,// Weather,
			"ws_wedding"		,// Wedding,
			"ws_history"		,// History,
			"ws_actives"		,// Actives,
		};
		// Holds five SaveFileName values as enum members rather than strings, so these entries
		// stay valid if the strings in saveFileNames change.
		WorldData.cancelSaveFiles =new WorldData.SaveFileName[]
		{
			WorldData.SaveFileName.Battle	,// Battle,
			WorldData.SaveFileName.Weather	,// Weather,
			WorldData.SaveFileName.Actives	,// Actives,
			WorldData.SaveFileName.Telop	,// Telop,
			WorldData.SaveFileName.FreeHouse,// FreeHouse,
		};
		WorldData.accountData = null;
		WorldData.FileNameAccount = "ws_account";
		WorldData.saveVersionId = new SaveVersion();
		WorldData.alreadySavedVersion = false;
		WorldData.SaveData = new SaveInfo();
		WorldData.DicProfiles = new Dictionary<uint,ProfileData>();
		WorldData.ListFamilys = new List<FamilyData>();
		WorldData.ListDelFamilys = new List<FamilyData>();
		WorldData.DictAnimals = new Dictionary<uint,AnimalData>();
		WorldData.listActiveAnimals = new List<AnimalData> ();
		WorldData.Companys = new CompanyData();
		WorldData.areaFreeHouseNormal = null;
		WorldData.changeFreeHouse = false;
		WorldData.TutorialInfo = new TutorialData();
		WorldData.FarmDatas = new FarmData();
		WorldData.DropData = new DropData();
		WorldData.ListBattles = new List<BattleData>();
		WorldData.Achievement = new AchievementData();
		WorldData.History = new HistoryData();
		WorldData.ThinkData = new ThinkData();
		WorldData.listCountAnimals = new Dictionary<AreaName,int>();
		WorldData.listCountReserve = new Dictionary<AreaName,int>();
		WorldData.keyCurrentAreaName = "Current Area Name";
		// Twenty-three delegates in SaveProc order, one for each member from Version to History.
		// For example, functionsSaveProc[(int)SaveProc.Farm] is saveProcFarm, at index 13.
		WorldData.functionsSaveProc = new WorldData.funcSaveProc[]
		{
			WorldData.saveProcVersion		,// Version = 0
			WorldData.saveProcControl		,// Control
			WorldData.saveProcProfile		,// Profile
			WorldData.saveProcFamilys		,// Familys
			WorldData.saveProcFreeHouse		,// FreeHouse
			WorldData.saveProcCompany		,// Company
			WorldData.saveProcAnimals0		,// Animals0
			WorldData.saveProcAnimals1		,// Animals1
			WorldData.saveProcAnimals2		,// Animals2
			WorldData.saveProcAnimals3		,// Animals3
			WorldData.saveProcAnimals4		,// Animals4
			WorldData.saveProcAnimals5		,// Animals5
			WorldData.saveProcActive		,// Active
			WorldData.saveProcFarm			,// Farm 
			WorldData.saveProcDrop			,// Drop
			WorldData.saveProcDungeon		,// Dungeon
			WorldData.saveProcWedding		,// Wedding
			WorldData.saveProcWeather		,// Weather
			WorldData.saveProcTutorial		,// Tutorial
			WorldData.saveProcTelop			,// Telop
			WorldData.saveProcBattle		,// Battle
			WorldData.saveProcAchievement	,// Achievement
			WorldData.saveProcHistory		,// History
		};
		// Same sequence minus the six Animals steps and Active, with SaveFilePC appended, for 17
		// entries. From index 6 on, positions here no longer match SaveProc values.
		WorldData.functionsLocalSavePC = new WorldData.funcSaveProc[]
		{
			WorldData.saveProcVersion		,// Version = 0
			WorldData.saveProcControl		,// Control
			WorldData.saveProcProfile		,// Profile
			WorldData.saveProcFamilys		,// Familys
			WorldData.saveProcFreeHouse		,// FreeHouse
			WorldData.saveProcCompany		,// Company
			WorldData.saveProcFarm			,// Farm 
			WorldData.saveProcDrop			,// Drop
			WorldData.saveProcDungeon		,// Dungeon
			WorldData.saveProcWedding		,// Wedding
			WorldData.saveProcWeather		,// Weather
			WorldData.saveProcTutorial		,// Tutorial
			WorldData.saveProcTelop			,// Telop
			WorldData.saveProcBattle		,// Battle
			WorldData.saveProcAchievement	,// Achievement
			WorldData.saveProcHistory		,// History
			WorldData.SaveFilePC			,// PC
		};
		// Eight steps: version, control, Animals0 only, dungeon, tutorial, battle and achievement,
		// then SaveFilePC last.
		WorldData.functionsDungeonSaveProc = new WorldData.funcSaveProc[]
		{
			WorldData.saveProcVersion		,// Version = 0
			WorldData.saveProcControl		,// Control
			WorldData.saveProcAnimals0		,// Animals0
			WorldData.saveProcDungeon		,// Dungeon
			WorldData.saveProcTutorial		,// Tutorial
			WorldData.saveProcBattle		,// Battle
			WorldData.saveProcAchievement	,// Achievement
			WorldData.SaveFilePC			,// PC
		};
		// Only the tutorial and battle steps, with no version or control step first.
		WorldData.functionsBattleSaveProc = new WorldData.funcSaveProc[]
		{
			WorldData.saveProcTutorial		,// Tutorial
			WorldData.saveProcBattle		,// Battle
		};
		WorldData.isDisableSimpleSavePC = true;
		WorldData.currentAreaAnimals = new List<AnimalData>();
		WorldData.cacheHuman = null;
		// Each of the 14 SortType values maps to a static HumanData method. A new SortType needs
		// its own entry here, or a lookup through the indexer throws KeyNotFoundException.
		WorldData.dicSortDelegate = new Dictionary<WorldData.SortType,WorldData.DelegateSort>
		{
			{ WorldData.SortType.AgeAscendingOrder				, new WorldData.DelegateSort(HumanData.SortAgeAscendingOrder)				},
			{ WorldData.SortType.AgeDescendingOrder				, new WorldData.DelegateSort(HumanData.SortAgeDescendingOrder)				},
			{ WorldData.SortType.OlderAscendingOrder			, new WorldData.DelegateSort(HumanData.SortOlderAscendingOrder)				},
			{ WorldData.SortType.OlderDescendingOrder			, new WorldData.DelegateSort(HumanData.SortOlderDescendingOrder)			},
			{ WorldData.SortType.AgilityAscendingOrder			, new WorldData.DelegateSort(HumanData.SortAgilityAscendingOrder)			},
			{ WorldData.SortType.AgilityDescendingOrder			, new WorldData.DelegateSort(HumanData.SortAgilityDescendingOrder)			},
			{ WorldData.SortType.StrengthAscendingOrder			, new WorldData.DelegateSort(HumanData.SortStrengthAscendingOrder)			},
			{ WorldData.SortType.StrengthDescendingOrder		, new WorldData.DelegateSort(HumanData.SortStrengthDescendingOrder)			},
			{ WorldData.SortType.SpiritAscendingOrder			, new WorldData.DelegateSort(HumanData.SortSpiritAscendingOrder)			},
			{ WorldData.SortType.SpiritDescendingOrder			, new WorldData.DelegateSort(HumanData.SortSpiritDescendingOrder)			},
			{ WorldData.SortType.JobPointYearAscendingOrder		, new WorldData.DelegateSort(HumanData.SortJobPointYearAscendingOrder)		},
			{ WorldData.SortType.JobPointYearDescendingOrder	, new WorldData.DelegateSort(HumanData.SortJobPointYearDescendingOrder)		},
			{ WorldData.SortType.ExplorePointYearAscendingOrder	, new WorldData.DelegateSort(HumanData.SortExplorePointYearAscendingOrder)	},
			{ WorldData.SortType.ExplorePointYearDescendingOrder, new WorldData.DelegateSort(HumanData.SortExplorePointYearDescendingOrder)	},
		};
		WorldData.pauseMode = WorldData.PauseMode.None;
		WorldData.currentAreaGardens = new List<GardenData>();
		WorldData.IsVolgo25F = false;
		WorldData.blankTime = 0f;
		WorldData.delayLoadTimer = 0f;
		WorldData.tick1sec = 0f;
		WorldData.secFrame = 0f;
		WorldData.countFrame = 0;
		WorldData.viewFrameCount = 0;
		WorldData.cacheJudgeA = null;
		WorldData.cacheJudgeB = null;
		WorldData.cacheJudgeC = null;
		WorldData.cacheDateGiftCheck = null;
		WorldData.IsLoadSaveDataFromServer = false;
		WorldData.countMofu = -1;
		WorldData.incubatorDatas =  new IncubatorData();
	}
	/// <summary>
	/// Shape of every save step in the arrays above: no arguments, a bool result.
	/// </summary>
	private delegate bool funcSaveProc();
	/// <summary>
	/// Shape of the HumanData Sort methods stored in dicSortDelegate: two people in, an int
	/// ordering out.
	/// </summary>
	private delegate int DelegateSort(HumanData x, HumanData y);
}
