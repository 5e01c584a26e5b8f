/*
 * Holds game-wide static state and helpers. The Tag enum is turned into Unity tag strings through
 * a cache built on first use, and those strings are used for GameObject lookups and tag
 * comparisons. Exit and entrance tags are converted to and from neighbouring areas: a neighbour's
 * position in the LinkAreaData adjoin list equals the tag's offset from Exit1 or Entrance1.
 * Account details are read through null-safe properties over one private accountData, and save
 * file names are looked up by SaveFileName index in saveFileNames. Per-area animal traffic is
 * counted in two dictionaries that initAreaTraffic must create before the other traffic calls have
 * any effect.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class WorldData
{
	/// <summary>
	/// Filled on the first read of TagStrings and reused afterwards; null means the cache is not
	/// built yet.
	/// </summary>
	private static string[] cacheTags = null;
	
	public static string[] TagStrings
	{
		get
		{
			if (WorldData.cacheTags == null)
			{
				// The array is sized by EnumUtility.Length and indexed by each tag's integer
				// value, so every Tag value cast to int has to fall inside that size, or the store
				// below throws IndexOutOfRangeException.
				WorldData.cacheTags = new string[global::EnumUtility.Length<global::WorldData.Tag>()];
				foreach (Tag tag in Enum.GetValues(typeof(WorldData.Tag)))
					WorldData.cacheTags[(int)tag] = tag.ToString();
			}
			return WorldData.cacheTags;
				
		}
	}
	
	public static string TagToString( WorldData.Tag tag )
	{
		// Reads the cached strings instead of calling ToString on each lookup, so repeated calls
		// do not allocate new strings.
		return WorldData.TagStrings[(int)tag];
	}
	
	public static GameObject FindWithTag( WorldData.Tag tag )
	{
		// GameObject.FindWithTag returns null when no active object has the tag, and throws if the
		// tag name is not defined in the project's tag list.
		return GameObject.FindWithTag(WorldData.TagToString(tag));
	}
	
	public static GameObject[] FindGameObjectsWithTag( WorldData.Tag tag )
	{
		return GameObject.FindGameObjectsWithTag(WorldData.TagToString(tag));
	}
	
	public static bool EqualsTag( string strTag, WorldData.Tag tag )
	{
		// A null tag string gives false instead of throwing; the comparison is ordinal and
		// case-sensitive.
		return strTag != null && strTag.Equals(WorldData.TagToString(tag));
	}
	
	public static bool IsZoneTag(WorldData.Tag tag)
	{
		// Interior tags, Incubator and AdsItem are accepted first, wherever they sit in the enum;
		// any other tag depends on the enum order checked last.
		if (IsInteriorTag(tag))
		{
			return true;
		}
		else if (tag == WorldData.Tag.Incubator)
        {
            return true;
        }
        else if (tag == WorldData.Tag.AdsItem)
        {
            return true;
        }
        else
        {
			// Every tag after Untagged and before Field counts as a zone tag, so a tag added
			// inside that span becomes a zone tag too.
			return WorldData.Tag.Untagged < tag && tag < WorldData.Tag.Field;
		}
	}
	
	public static GameObject[] FindExitObjects()
	{
		var exits = new List<GameObject>();
		// Scans Exit1 to Exit10 in enum order, which needs those ten tags to be consecutive. Slots
		// with no field object in the current area are skipped, so the array can have fewer than
		// ten entries or be empty, but it is never null.
		for (var tag = Tag.Exit1; tag <= Tag.Exit10; tag ++)
		{
			GameObject exit = AreaController.Instance.GetFieldObject(tag);
			if (exit != null)
			{
				exits.Add(exit);
			}
		}
		return exits.ToArray();
	}
	
	public static GameObject FindExitObject()
	{
		// Returns the lowest-numbered exit that exists, for example Exit2 when Exit1 has no field
		// object, or null when none of the ten exists.
		for (var tag = WorldData.Tag.Exit1; tag <= WorldData.Tag.Exit10; tag++)
		{
			GameObject exit = AreaController.Instance.GetFieldObject(tag);
			if (exit != null)
			{
				return exit;
			}
		}
		return null;
	}
	
	public static bool IsExitTag(WorldData.Tag tag)
	{
		return WorldData.Tag.Exit1 <= tag && tag <= WorldData.Tag.Exit10;
	}
    
    public static bool IsInteriorTag(WorldData.Tag tag)
    {
        // InteriorWall, InteriorPlant, InteriorWindow, InteriorMantlepiece and InteriorTabletop
        // fall in this range.
        return (WorldData.Tag.InteriorWall <= tag) && (tag <= WorldData.Tag.InteriorTabletop);
    }

	public static GameObject[] FindEntranceObjects()
	{
		var entrances = new List<GameObject>();
		// Same scan as FindExitObjects, over Entrance1 to Entrance10 and in the same order.
		for (var tag = WorldData.Tag.Entrance1; tag <= WorldData.Tag.Entrance10; ++ tag)
		{
			GameObject entrance = AreaController.Instance.GetFieldObject(tag);
			if (entrance != null)
			{
				entrances.Add(entrance);
			}
		}
		return entrances.ToArray();
	}
	
	public static WorldData.Tag ExitAreaToTag(AreaName now, AreaName link)
	{
		// A null adjoin list and a link that is not a neighbour of now both fall through to
		// Untagged, so callers have to treat Untagged as "no exit".
		var areas = LinkAreaData.GetAdjoin(now);
		if (areas != null)
		{
			for (int cnt = 0; cnt < areas.Length; ++ cnt)
			{
				if (areas[cnt] == link)
				{
					// The exit index is the position of link in the adjoin list of now. For
					// example, the third neighbour (cnt 2) maps to Exit3. A list with more than
					// ten neighbours would run past Exit10 into EntranceWarp and Entrance tags.
					return WorldData.Tag.Exit1 + cnt;
				}
			}
		}
		// ここへ来た場合にはおかしい
		return WorldData.Tag.Untagged;
	}
	
	public static WorldData.Tag EntranceAreaToTag(AreaName now, AreaName link)
	{
		var areas = LinkAreaData.GetAdjoin(now);
		if (areas != null)
		{
			for (int cnt = 0; cnt < areas.Length; ++ cnt)
			{
				if (areas[cnt] == link)
				{
					// Same position rule as ExitAreaToTag: the neighbour at index 0 maps to
					// Entrance1, and the one at index 4 maps to Entrance5.
					return WorldData.Tag.Entrance1 + cnt;
				}
			}
		}
		// ここへ来た場合にはおかしい
		return WorldData.Tag.Untagged;
	}

	public static AreaName TagToExitArea(AreaName now, WorldData.Tag tag)
	{
		// Inverse of ExitAreaToTag. Exit3 gives index 2, so with an adjoin list of four areas the
		// third is returned. A tag outside Exit1..Exit10, a null or empty list, or an index past
		// the list all give AreaName.unknown.
		if (WorldData.Tag.Exit1 <= tag && tag <= WorldData.Tag.Exit10)
		{
			var areas = LinkAreaData.GetAdjoin(now);
			if (areas != null && 0 < areas.Length)
			{
				var index = tag - WorldData.Tag.Exit1;
				if (0 <= index && index < areas.Length)
				{
					return areas[index];
				}
			}
		}
		return AreaName.unknown;
	}
	
	public static AreaName TagToEntranceArea(AreaName now, WorldData.Tag tag)
	{
		if (WorldData.Tag.Entrance1 <= tag && tag <= WorldData.Tag.Entrance10)
		{
			var areas = LinkAreaData.GetAdjoin(now);
			if (areas != null)
			{
				// The index is the offset from Entrance1, so Entrance2 gives 1. An empty list
				// fails the index check, so no separate length test is needed.
				var index = tag - WorldData.Tag.Entrance1;
				if (0 <= index && index < areas.Length)
				{
					return areas[index];
				}
			}
		}
		return AreaName.unknown;
	}
	
	public static bool IsFarmTableTag(WorldData.Tag tag)
	{
		return tag == WorldData.Tag.FarmTable || tag == WorldData.Tag.Granary;
	}
	
	public static bool IsEntranceTag(WorldData.Tag tag)
	{
		return (WorldData.Tag.Entrance1 <= tag && tag <= WorldData.Tag.Entrance10) || tag == Tag.EntranceWarp;
	}
	
	public static WorldData.Tag EntranceToExitTag(WorldData.Tag tag)
	{
		// An explicit table, so each pairing holds even if the Exit and Entrance ranges were
		// ordered differently in the enum. Any other tag, including EntranceWarp (which
		// IsEntranceTag accepts), gives Untagged.
		switch (tag)
		{
		case WorldData.Tag.Entrance1: return WorldData.Tag.Exit1;
		case WorldData.Tag.Entrance2: return WorldData.Tag.Exit2;
		case WorldData.Tag.Entrance3: return WorldData.Tag.Exit3;
		case WorldData.Tag.Entrance4: return WorldData.Tag.Exit4;
		case WorldData.Tag.Entrance5: return WorldData.Tag.Exit5;
		case WorldData.Tag.Entrance6: return WorldData.Tag.Exit6;
		case WorldData.Tag.Entrance7: return WorldData.Tag.Exit7;
		case WorldData.Tag.Entrance8: return WorldData.Tag.Exit8;
		case WorldData.Tag.Entrance9: return WorldData.Tag.Exit9;
		case WorldData.Tag.Entrance10: return WorldData.Tag.Exit10;
		}
		return WorldData.Tag.Untagged;
	}
	
	public static bool IsDoorPlateTag(WorldData.Tag tag)
	{
		// The range covers DoorPlate1 through DoorPlate10.
		return (WorldData.Tag.DoorPlate1 <= tag && tag <= WorldData.Tag.DoorPlate10);
	}
	
	public static bool IsGatherTag(WorldData.Tag tag)
	{
		return tag == WorldData.Tag.Plant || tag == WorldData.Tag.Mine || tag == WorldData.Tag.Herb || tag == WorldData.Tag.StarFlower;
	}

	static string getLayerName(WorldData.Layer layer)
	{
		// Only layers whose Unity name differs from the enum identifier need a case here; every
		// other Layer value must be spelled exactly like its layer in the project settings.
		switch (layer)
		{
		case WorldData.Layer.IgnoreRaycast:
			return "Ignore Raycast";

		case WorldData.Layer.NGUI:
			return "2D UI";

		default:
			return layer.ToString();
		}
	}
	
	public static int GetLayer(WorldData.Layer layer)
	{
		// LayerMask.NameToLayer returns -1 when no layer has that name, so a Layer value with no
		// matching layer gives -1 instead of an exception.
		return LayerMask.NameToLayer(getLayerName(layer));
	}
	
	public const int MaxMoney = 9999999;
	
	// income
	public const int CountLadaShed = 8; // 小屋の数はこう
	// !income
	
	public const int ItemNameLimit = 12;
	public const int NicknameLimit = 12;
	
	public static int CharacterNameLimit
	{
		get
		{
			// Non-English languages allow 6 characters, English allows 10.
			return (LanguageSettings.IsEnglish == false) ? 6 : 10;
		}
	}
	
	public static Bounds CurrentAreaBounds;
	public static bool IsMakingInitialData = false;
	public static bool IsPending;
	
	private static string[] saveFileNames;
	private static SaveFileName[] cancelSaveFiles;
	public static string GetSaveFileName(SaveFileName index)
	{
		var i = (int)index;
		// saveFileNames must be assigned before any call, because .Length is read without a null
		// check; an index past the end of the array returns null instead of throwing.
		if (i < saveFileNames.Length)
		{
			return saveFileNames[i];
		}
		return null;
	}
	
	public static bool IsSkipSaveFile(string fname)
	{
		if (!string.IsNullOrEmpty(fname))
		{
			// Each cancelled SaveFileName is looked up in saveFileNames, so fname matches only
			// when it equals one of those file names exactly. A null or empty name returns false
			// without reading either array.
			foreach (var val in cancelSaveFiles)
			{
				if (fname.Equals(saveFileNames[(int)val]))
				{
					return true;
				}
			}
		}
		return false;
	}
	
	public static List<string> GetSaveFileNames(bool isServerSave)
	{
		var ret = new List<string>();
		// Walks every SaveFileName in enum order. A server save leaves out the Telop, Weather,
		// Battle, FreeHouse and Actives files, while a local save includes all of them. Entries
		// can be null wherever GetSaveFileName finds no name.
		foreach (SaveFileName index in Enum.GetValues(typeof(SaveFileName)))
		{
			if (isServerSave)
			{
				switch (index)
				{
					case SaveFileName.Telop:
					case SaveFileName.Weather:
					case SaveFileName.Battle:
					case SaveFileName.FreeHouse:
					case SaveFileName.Actives:
						continue;
				}
			}
			ret.Add(GetSaveFileName(index));
		}
		return ret;
	}
	
	private static AccountData accountData = null;
	public static readonly string FileNameAccount = "fAcCounT";
	public const int AccountNameLimit = 16;
	public const int AccountPassLimit = 16;
	
	public static string MyNickname
	{
		set
		{
			if (accountData != null)
			{
				accountData.Nickname = value;
			}
		}
		get
		{
			return (accountData == null) ? null : accountData.Nickname;
		}
	}
	
	public static uint MyAccountID
	{
		get
		{
			// 0 means no account is loaded.
			return (accountData == null) ? 0u : accountData.UserNumber;
		}
	}
	
	public static string MyAccountName
	{
		get
		{
			return (accountData == null) ? null : accountData.UserName;
		}
	}

	public static uint MyAccountNumber
	{
		get
		{
			// Parses the server user number string. Unlike the null-safe accessors around it,
			// uint.Parse throws when the string is null, not a decimal number, or outside the uint
			// range.
			return uint.Parse(GameSystem.Instance.HttpManager.UserNumberOnServer);
		}
	}
	public static string MyAccountPass
	{
		get
		{
			return (accountData == null) ? null : accountData.UserPass;
		}
	}
	
	public static bool IsAccountStaff
	{
		get
		{
			return accountData != null && accountData.IsStaff;
		}
	}
	
	public static string MyLobiName
	{
		get
		{
			return (accountData == null) ? null : accountData.LobiName;
		}
	}
	
	public static string LobiEncryptedExternalId
	{
		get
		{
			return (accountData == null) ? null : accountData.LobiEncryptedExternalId;
		}
	}
	
	public static string LobiEncryptIv
	{
		get
		{
			return (accountData == null) ? null : accountData.LobiEncryptIv;
		}
	}
	
	public static Dictionary<string, string> GetAccountPair
	{
		get
		{
			return (accountData == null) ? null : accountData.MakeParam;
		}
	}
    
    public static bool IsGuestAccount
	{
		get
		{
			// True only for names longer than five characters that start with Guest,
			// case-sensitive: Guest42 gives true, while Guest on its own or guest42 gives false.
			var key = MyAccountName;
			if (!string.IsNullOrEmpty(key) && 5 < key.Length)
			{
				var keyLeng = key.Substring(0, 5);
				return keyLeng.Equals("Guest");
			}
			return false;
		}
	}
	
	public static void UpdateSkipEnviron(string begTime, int leftCount)
	{
		if (accountData != null)
		{
			accountData.UpdateSkipEnviron(begTime, leftCount);
		}
	}
	
	public static Dictionary<string, string> MakeSkipParam()
	{
		var ret = new Dictionary<string, string>();
		// Both server values are always set. When an account is loaded, the dictionary is passed
		// to accountData.MakeParamHttp and its return value is returned instead.
		ret["user_id"] = GameSystem.Instance.HttpManager.UserNumberOnServer;
		ret["crypt_key"] = GameSystem.Instance.HttpManager.CryptKeyOnServer;
		if(accountData != null)
		{
			return accountData.MakeParamHttp(ret);
		}
		return ret;
	}

	public static int GetLeftSkipSec
	{
		// Zero when no account is loaded, the same as GetLeftSkipCount below.
		get { return (accountData != null) ? accountData.GetLeftSkipSec : 0; }
	}
	
	public static int GetLeftSkipCount
	{
		get { return (accountData != null) ? accountData.GetLeftSkipCount : 0; }
	}
	
	public static bool DecSkipCount(int dec = 1)
	{
		return accountData.DecSkipCount(dec);
	}
	
	public static bool AddSkipCount(int add)
	{
		return accountData.AddSkipCount(add);
	}


	public static string fileNameVersion
	{
		get { return GetSaveFileName(SaveFileName.Version); }
	}
	
	static SaveVersion saveVersionId = null;
	
	static bool alreadySavedVersion = false;
	
	public static bool IsAlreadySaved
	{
		get { return alreadySavedVersion; }
	}
	
	public static SaveInfo SaveData;
	private static string fileNameSave
	{
		get { return GetSaveFileName(SaveFileName.Info); }
	}
	
	public static Dictionary<uint, ProfileData> DicProfiles;
	private static string fileNameProfile
	{
		get { return GetSaveFileName(SaveFileName.Profiles); }
	}
	
	public static List<FamilyData> ListFamilys;
	private static string fileNameFamily
	{
		get { return GetSaveFileName(SaveFileName.Familys); }
	}
	
	public static List<FamilyData> ListDelFamilys;
	private static string fileNameDelFamily
	{
		get { return GetSaveFileName(SaveFileName.Delete); }

	}
	
	public static Dictionary<uint, AnimalData> DictAnimals;
	public static int AnimalsCount
	{
		// DictAnimals must be assigned before this property or IsExistAnimal is used, since both
		// read it without a null check.
		get { return DictAnimals.Count; }
	}
	
	public static bool IsExistAnimal(uint who)
	{
		return DictAnimals.ContainsKey(who);
	}
	
	// エリア別にデータを保持する
	private static string fileNameAnimal0
	{
		// Animals0 to Animals5 are six separate files, each resolved through GetSaveFileName like
		// the other file-name properties here, so each can be null.
		get { return GetSaveFileName(SaveFileName.Animals0); }
	}
	private static string fileNameAnimal1
	{
		get { return GetSaveFileName(SaveFileName.Animals1); }
	}
	private static string fileNameAnimal2
	{
		get { return GetSaveFileName(SaveFileName.Animals2); }
	}
	private static string fileNameAnimal3
	{
		get { return GetSaveFileName(SaveFileName.Animals3); }
	}
	private static string fileNameAnimal4
	{
		get { return GetSaveFileName(SaveFileName.Animals4); }
	}
	private static string fileNameAnimal5
	{
		get { return GetSaveFileName(SaveFileName.Animals5); }
	}

	static List<AnimalData> listActiveAnimals;
	private static string fileNameActives
	{
		get { return GetSaveFileName(SaveFileName.Actives); }
	}
	
	public static CompanyData Companys;
	private static string fileNameCompany
	{
		get { return GetSaveFileName(SaveFileName.Companys); }
	}
	
	static List<AreaName> areaFreeHouseNormal;
	
	private static string fileNameFreeHouse
	{
		get { return GetSaveFileName(SaveFileName.FreeHouse); }
	}
	
	public static int CountFreeHouseNormal
	{
		// A null list counts as zero free houses.
		get { return (areaFreeHouseNormal == null) ? 0 : areaFreeHouseNormal.Count; }
	}
	static bool changeFreeHouse = false;
	
	//////////////
	// TutorialData
	
	public static TutorialData TutorialInfo;
	private static string fileNameTutorial
	{
		get { return GetSaveFileName(SaveFileName.Tutorial); }
	}
	
	// !TutorialData
	////////////////
	
	
	/////////
	// FarmData
	
	public static FarmData FarmDatas = null;
	private static string fileNameGarden
	{
		get { return GetSaveFileName(SaveFileName.Farms); }
	}
	
	public static DropData DropData;
	private static BookData bookData = null;
	public static BookData BookData
	{
		get
		{
			// Created on first read, so this property never returns null.
			if(bookData == null)
			{
				bookData = new BookData();
			}
			return bookData;
		}
	}
	// !FarmData
	/////////
	
	/////////////
	// WeatherData
	private static bool changedWeather = false;
	public static Dictionary<AreaData.WeatherZone, WeatherData> Weathers;
	private static string fileNameWeather
	{
		get { return GetSaveFileName(SaveFileName.Weather); }
	}
	// !WeatherData
	/////////////
	
	
	////////////
	// PartyData
	public static PartyManager DungeonPartys = null;
	private static string fileNameParty
	{
		get { return GetSaveFileName(SaveFileName.Party); }
	}
	// !PartyData
	////////////
	
	
	////////////
	// WeddingData
	public static WeddingData WeddingSchedules = null;
	private static string fileNameWedding
	{
		get { return GetSaveFileName(SaveFileName.Wedding); }
	}
	// !WeddingData
	////////////
	
	
	//////////
	// Telop
	public static TelopData TelopMessages = null;
	private static string fileNameTelop
	{
		get { return GetSaveFileName(SaveFileName.Telop); }
	}
	// !Telop
	//////////
	
	//////////
	// BattleData
	public static List<BattleData> ListBattles = null;
	private static string fileNameBattle
	{
		get { return GetSaveFileName(SaveFileName.Battle); }
	}
	// !BattleData
	//////////
	
	//////////
	// Achievement
	public static AchievementData Achievement = null;
	private static string fileNameAchievement
	{
		get { return GetSaveFileName(SaveFileName.Achievement); }
	}
	// !Achievement
	//////////
	
	
	//////////
	// History
	public static HistoryData History = null;
	private static string fileNameHistory
	{
		get { return GetSaveFileName(SaveFileName.History); }
	}
	// !History
	//////////
	
	public static ThinkData ThinkData = null;

	/// <summary>
	/// Per-area count of animals present, kept next to listCountReserve, which counts reservations.
	/// Both stay null until initAreaTraffic runs; while they are null the traffic calls change
	/// nothing and GetAreaTraffic returns 0.
	/// </summary>
	static Dictionary<AreaName, int> listCountAnimals = null;
	static Dictionary<AreaName, int> listCountReserve = null;
	static string appVersion;
	static string keyCurrentAreaName;
	static AreaName currentAreaName;
	static void initAreaTraffic()
	{
		// Rebuilds from scratch: reservations are dropped, and animal counts are recomputed from
		// each animal's NowArea in DictAnimals, which must not be null.
		listCountReserve = new Dictionary<AreaName, int>();
		listCountAnimals = new Dictionary<AreaName, int>();
		foreach (AnimalData item in DictAnimals.Values)
		{
			AppendAreaTraffic(item.NowArea);
		}
	}
	public static int GetAreaTraffic(AreaName area)
	{
		// The total is animals present plus reservations, so 2 animals and 1 reservation give 3.
		// An unknown area or a missing entry adds 0.
		var ret = 0;
		if (area.IsUnknown())
		{
			return ret;
		}
		if(listCountAnimals != null)
		{
			if (listCountAnimals.ContainsKey(area))
			{
				ret = listCountAnimals[area];
			}
		}
		if(listCountReserve != null)
		{
			if (listCountReserve.ContainsKey(area))
			{
				ret += listCountReserve[area];
			}
		}
		return ret;
	}
	
	public static void RemoveAreaTraffic(AreaName area)
	{
		if (area.IsUnknown())
		{
			return;
		}
		if (listCountAnimals != null)
		{
			if (listCountAnimals.ContainsKey(area))
			{
				// One call decrements both counters. With 2 animals and 1 reservation, the area
				// goes to 1 animal and its reservation entry is removed, so traffic falls from 3
				// to 1. Entries that reach zero are removed, so both dictionaries hold only
				// positive counts.
				listCountAnimals[area] = listCountAnimals[area] - 1;
				if (listCountAnimals[area] <= 0)
				{
					listCountAnimals.Remove(area);
				}
			}
		}
		if(listCountReserve != null)
		{
			if (listCountReserve.ContainsKey(area))
			{
				listCountReserve[area] = listCountReserve[area] - 1;
				if (listCountReserve[area] <= 0)
				{
					listCountReserve.Remove(area);
				}
			}
		}
	}
	
	public static void AppendAreaTraffic(AreaName area)
	{
		if (area.IsUnknown())
		{
			return;
		}
		if (listCountAnimals != null)
		{
			// A new area starts at 1. Only the animal counter grows here; reservations grow only
			// through ReserveAreaTraffic.
			var val = listCountAnimals.ContainsKey(area) ? (listCountAnimals[area] + 1) : 1;
			listCountAnimals[area] = val;
		}
	}
	public static void ReserveAreaTraffic(AreaName area)
	{
		if (area.IsUnknown())
		{
			return;
		}
		if(listCountReserve != null)
		{
			var val = listCountReserve.ContainsKey(area) ? (listCountReserve[area] + 1) : 1;
			listCountReserve[area] = val;
		}
	}


	/// <summary>
	///  area遷移中のトラフィック処理
	/// </summary>
	/// <param name="old"></param>
	/// <param name="next"></param>
	public static void UpdateAreaTraffic(AreaName old, AreaName next)
	{
		// Removal runs first and also uses up one reservation on old, then next gains one animal.
		// An unknown area skips only its own half, so arriving from unknown just adds to next.
		RemoveAreaTraffic(old);
		AppendAreaTraffic(next);
	}

	public static AreaName NewPortArea { get { return AreaName.area_port1; } }
	
	//////////////
	// save functions
	// The step tables are filled by the static constructor (WorldData.Types.cs).
	private static funcSaveProc[] functionsSaveProc;
	private static funcSaveProc[] functionsLocalSavePC;
	private static funcSaveProc[] functionsDungeonSaveProc;
	private static funcSaveProc[] functionsBattleSaveProc;
	
	public static bool IsLoadSaveDataFromServer = false;
	// !save functions
	///////////////
	
	private static uint saveTempBegin = 0u;
	private static uint saveTempCheck = 0u;
	private static bool isDisableSimpleSavePC = false;
	
	private static List<AnimalData> currentAreaAnimals = null;
	private static HumanData cacheHuman = null;
	private static HumanData cachePlayer = null;

	private static Dictionary<SortType, DelegateSort> dicSortDelegate;
	
	private static PauseMode pauseMode = PauseMode.None;
	
	private static List<AnimalData> listWaitDraw;
	
	private static List<AnimalData> listBattleFast;

	private static List<GardenData> currentAreaGardens = null;
	
	public static bool IsVolgo25F = false;
	
	private static float blankTime = 0.0f;
	
	//////////////
	// リロードチェック
	private static float delayLoadTimer = 0.0f;
	//
	//////////////
	private static float tick1sec = 0.0f;
	private static float secFrame = 0.0f;
	private static int countFrame = 0;
	private static int viewFrameCount = 0;
	
	private static bool isSkipping = false;
	
	private static HumanData cacheJudgeA = null;
	private static HumanData cacheJudgeB = null;
	private static HumanData cacheJudgeC = null;
	
	private static AreaName newJobHouse = AreaName.unknown;
	private static bool isChangeActiveList = false;

	private static List<HumanData> listInchikiNPC = null;
	
	// ギフトの配布をチェック
	private static Dictionary<BonusRequest.GiftMode, DateTime> cacheDateGiftCheck = new Dictionary<BonusRequest.GiftMode, DateTime>();
	
	// ブースターパック関連
	private static DateTime endOfBoost = new DateTime();
	private static BoostRequest reqBoost = null;
	
	// 古いpcデータ遷移に関連する
	private static pushOldPcData pushData;
	
	private static string notice_title;
	private static string notice_details;
	
	private static Dictionary<uint, int> cacheLocalMatch1st = null;
	
	private static int countMofu = 0;

	private static IncubatorData incubatorDatas;
}
