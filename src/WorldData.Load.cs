/*
 * Loads and restores the game's saved state: the login account, the current area, and the full
 * save set of profiles, families, animals, companies and side data. Load reads the version file
 * and then calls loadStreamFormat or loadSerializedFormat. Each of these reads a required chain
 * (save info, profiles, families, then animals through loadObjAnimals, which merges six animal
 * files with appendObjAnimals and keepOldAnimal) before optional files that fall back to defaults.
 * After a successful load, Load walks DictAnimals to repair inconsistent people, imu and mofu
 * state and then clears caches. On failure InitialCleanupWorldData resets the shared static fields
 * to an empty world.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class WorldData
{
	/// <summary>
	/// Reads the version string for the platform key from the "Versions" resource JSON on first use
	/// and caches it in appVersion. If the key is absent the field stays null, so the JSON is read
	/// again on every later call.
	/// </summary>
	public static string AppVersion
	{
		get
		{
			if (WorldData.appVersion == null)
			{
				string key = null;
				key = "Android";
				if (key != null)
				{
					Dictionary<string, object> dictionary = ResourceLoad.Json("Versions");
					if (dictionary.ContainsKey(key))
					{
						WorldData.appVersion = (string)dictionary[key];
					}
				}
			}
			return WorldData.appVersion;
		}
	}

	/// <summary>
	/// Returns the login parameters of the in-memory account when there is one. Otherwise it
	/// decrypts the account file and caches the result in accountData. Null means no account is
	/// stored. ResetDateGiftCheck runs on every path, including the cached one.
	/// </summary>
	public static Dictionary<string, string> LoadLocalAccount()
	{
		WorldData.ResetDateGiftCheck();
		if (WorldData.accountData != null)
		{
			return WorldData.accountData.MakeParam;
		}
		object obj = GameSystem.Instance.FileManager.ReadCryptoObj(WorldData.FileNameAccount, true);
		if (obj != null)
		{
			WorldData.accountData = (AccountData)obj;
			return WorldData.accountData.MakeParam;
		}
		return null;
	}

	public static Dictionary<string, string> LoadGuestAccount()
	{
		WorldData.ResetDateGiftCheck();
		// The guest account is built fresh each time and is never assigned to accountData or
		// written, so a later LoadLocalAccount still returns the stored account.
		AccountData accountData = new AccountData(LoginRequest.AnonymousName, LoginRequest.AnonymousPass, -1, null, null);
		return accountData.MakeParam;
	}

	public static bool SaveAccount(string name, string pass, int left, string nickname, bool isStaff, string begSkip)
	{
		WorldData.ResetDateGiftCheck();
		// The previous accountData is handed to the new AccountData's constructor as its last
		// argument. The in-memory account is replaced even when the file write below fails, so the
		// return value only reports whether the file was written.
		WorldData.accountData = new AccountData(name, pass, left, begSkip, WorldData.accountData);
		WorldData.accountData.Nickname = nickname;
		WorldData.accountData.IsStaff = isStaff;
		return GameSystem.Instance.FileManager.WriteCryptoObj(WorldData.FileNameAccount, WorldData.accountData);
	}

	public static void UpdateNickname(string nickname)
	{
		if (WorldData.accountData != null)
		{
			WorldData.accountData.Nickname = nickname;
		}
	}

	/// <summary>
	/// This overload only updates the in-memory account through UpdateCrypt; nothing here writes
	/// the account file. It returns false when no account is loaded, uid is 0, or cryptCode is
	/// null.
	/// </summary>
	public static bool SaveAccount(uint uid, string cryptCode)
	{
		return WorldData.accountData != null && uid != 0u && cryptCode != null && WorldData.accountData.UpdateCrypt(uid, cryptCode);
	}

	/// <summary>
	/// Requires accountData to be set, because it is dereferenced without a check, and then writes
	/// the changed account back to the encrypted file.
	/// </summary>
	public static bool ChangeAccount(string name, string pass)
	{
		WorldData.accountData.ChangeAccount(name, pass);
		return GameSystem.Instance.FileManager.WriteCryptoObj(WorldData.FileNameAccount, WorldData.accountData);
	}

	/// <summary>
	/// While the cached currentAreaName is unknown, this reads the stored name from PlayerPrefs and
	/// parses it into the enum. A missing or empty pref leaves it unknown, so the pref is read
	/// again on the next access.
	/// </summary>
	public static AreaName LoadCurrentAreaName
	{
		get
		{
			if (AreaNameExt.IsUnknown(WorldData.currentAreaName))
			{
				string @string = PlayerPrefs.GetString(WorldData.keyCurrentAreaName);
				if (!string.IsNullOrEmpty(@string))
				{
					WorldData.currentAreaName = EnumUtility.Parse<AreaName>(@string);
				}
			}
			return WorldData.currentAreaName;
		}
	}

	/// <summary>
	/// PlayerPrefs.Save flushes the pref at once. The cache is then set, so LoadCurrentAreaName
	/// returns this value without reading the pref again.
	/// </summary>
	public static void SaveCurrentAreaName(AreaName name)
	{
		PlayerPrefs.SetString(WorldData.keyCurrentAreaName, name.ToString());
		PlayerPrefs.Save();
		WorldData.currentAreaName = name;
	}

	/// <summary>
	/// Seeds NewPortArea only when the pref key has never been written; an existing choice is left
	/// alone.
	/// </summary>
	public static void InitCurrentAreaName()
	{
		if (!PlayerPrefs.HasKey(WorldData.keyCurrentAreaName))
		{
			WorldData.SaveCurrentAreaName(WorldData.NewPortArea);
		}
	}

	public static void LoadCurrentAreaScene()
	{
		// Clears every animal's ViewObject before the scene changes, so no animal keeps a
		// reference to a view object from the scene being replaced. The scene name comes from the
		// current area through AreaData.GetSceneName.
		using (Dictionary<uint, AnimalData>.ValueCollection.Enumerator enumerator = WorldData.DictAnimals.Values.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				AnimalData animalData = enumerator.Current;
				animalData.ViewObject = null;
			}
		}
		GameSystem.Instance.LoadScene(AreaData.GetSceneName(WorldData.LoadCurrentAreaName), 0.5f);
	}

	public static bool IsSceneAreaOrDungeon(string sceneName)
	{
		// Matches the substrings anywhere in the name, so any name containing "area_" or
		// "dungeon_" returns true. A null or empty name returns false.
		return !string.IsNullOrEmpty(sceneName) && (sceneName.Contains("area_") || sceneName.Contains("dungeon_"));
	}

	/// <summary>
	/// Decides which record wins when two animal files hold the same id; true keeps old and drops
	/// add. A Human beats any other tribe. Between two humans whose HumanData are both present, a
	/// nonzero Age beats Age 0. If both are living, old loses when its BirthDay is smaller or its
	/// CurrentJob compares greater, and is otherwise kept. If only one is living, the living one
	/// wins. Every other case, such as two non-humans, keeps old.
	/// </summary>
	private static bool keepOldAnimal(AnimalData old, AnimalData add)
	{
		if (old.Tribe != add.Tribe)
		{
			if (old.Tribe == AnimalData.TribeCode.Human)
			{
				return true;
			}
			if (add.Tribe == AnimalData.TribeCode.Human)
			{
				return false;
			}
		}
		if (old.Tribe == add.Tribe && old.Tribe == AnimalData.TribeCode.Human)
		{
			HumanData getHuman = old.GetHuman;
			HumanData getHuman2 = add.GetHuman;
			if (getHuman != null && getHuman2 != null)
			{
				// Example: old has Age 0 and add has Age 5, so this returns false and
				// appendObjAnimals replaces old with add.
				if (getHuman.Age == 0 && getHuman2.Age != 0)
				{
					return false;
				}
				if (getHuman.Age != 0 && getHuman2.Age == 0)
				{
					return true;
				}
				if (getHuman.IsLiving && getHuman2.IsLiving)
				{
					// Example: old BirthDay 100 and new BirthDay 120 returns false, so the record
					// with the larger BirthDay replaces the old one.
					if (getHuman.BirthDay.Value < getHuman2.BirthDay.Value)
					{
						return false;
					}
					if (getHuman.CurrentJob > getHuman2.CurrentJob)
					{
						return false;
					}
					return true;
				}
				else
				{
					if (getHuman.IsLiving)
					{
						return true;
					}
					if (getHuman2.IsLiving)
					{
						return false;
					}
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Reads one animal file of the newer format: a ushort count, then per entry a tribe byte
	/// followed by that tribe's own record. Returns null when the file cannot be opened or an entry
	/// is unreadable; a count of 0 (an empty group, which the save writes) gives an empty list.
	/// </summary>
	private static List<AnimalData> loadAnimalsFromStream(string fname)
	{
		List<AnimalData> list = null;
		if (SaveManager.LoadOpen(fname, true))
		{
			// The count is a ushort, so one file holds at most 65535 entries.
			int num = (int)SaveManager.ReadUShort();
			list = new List<AnimalData>();
			if (num > 0)
			{
				for (int i = 0; i < num; i++)
				{
					AnimalData animalData;
					// Each entry starts with a tribe byte. A code with no case here reaches
					// default, gives null, and so drops the whole list below.
					switch ((AnimalData.TribeCode)SaveManager.ReadByte(false))
					{
					case AnimalData.TribeCode.Human:
						animalData = HumanData.LoadHumanFromStream();
						break;
					case AnimalData.TribeCode.Dragon:
						animalData = DragonData.LoadDragonFromStream();
						break;
					case AnimalData.TribeCode.Imu:
						animalData = ImuData.LoadImuFromStream();
						break;
					case AnimalData.TribeCode.SacredBeast:
						animalData = BeastData.LoadBeastFromStream();
						break;
					case AnimalData.TribeCode.Mofu:
						animalData = MofuData.LoadMofuFromStream();
						break;
					case AnimalData.TribeCode.Lada:
						animalData = LadaData.LoadLadaFromStream();
						break;
					case AnimalData.TribeCode.Monster:
						animalData = MonsterData.LoadMonsterFromStream();
						break;
					case AnimalData.TribeCode.Steward:
						animalData = StewardData.LoadStewardFromStream();
						break;
					default:
						animalData = null;
						break;
					}
					if (animalData != null)
					{
						list.Add(animalData);
					}
					else
					{
						// On an unreadable entry the whole list is dropped rather than keeping a
						// partial file; callers treat null as a failed load.
						list = null;
						break;
					}
				}
			}
			// Dispose runs whether the loop finished or broke early, so the file opened by
			// LoadOpen is always closed once it was opened.
			SaveManager.Dispose();
		}
		return list;
	}

	/// <summary>
	/// Merges one animal file into DictAnimals. Returns false when the file is missing or
	/// unreadable, which aborts the whole animal load in loadObjAnimals.
	/// </summary>
	private static bool appendObjAnimals(string fname, bool stock, bool streamFormat)
	{
		List<AnimalData> list = null;
		if (streamFormat)
		{
			list = WorldData.loadAnimalsFromStream(fname);
		}
		else
		{
			// The older format stores the whole list as one compressed object; a missing file
			// leaves list null and the method returns false.
			object obj = GameSystem.Instance.FileManager.ReadCompressObj(fname, false);
			if (obj != null)
			{
				list = (List<AnimalData>)obj;
			}
		}
		if (list != null)
		{
			int num = 0;
			int count = list.Count;
			List<MonsterData> list2 = new List<MonsterData>();
			foreach (AnimalData animalData in list)
			{
				// Only loadObjAnimals' first file is passed with stock true. In that file,
				// monsters flagged IsStockSave go to the stock list and are not put in
				// DictAnimals.
				if (stock && animalData.IsMonster && animalData.IsStockSave)
				{
					list2.Add(animalData.GetMonster);
				}
				else
				{
					// RebuildXorMoney runs only for records from the older serialized format.
					if (!streamFormat)
					{
						if (animalData.IsHuman)
						{
							HumanData getHuman = animalData.GetHuman;
							if (getHuman != null)
							{
								getHuman.RebuildXorMoney();
							}
						}
					}
					uint animalId = animalData.AnimalId;
					AnimalData animalData2 = WorldData.FindAnimal(animalId);
					if (animalData2 != null)
					{
						// Duplicate ids across files are resolved by keepOldAnimal;
						// when it keeps the old record the incoming one is dropped and, because of
						// continue, not counted in num.
						if (WorldData.keepOldAnimal(animalData2, animalData))
						{
							continue;
						}
						WorldData.DictAnimals.Remove(animalId);
					}
					WorldData.DictAnimals.Add(animalId, animalData);
				}
				num++;
			}
			if (stock)
			{
				// StockMonsters is replaced by this file's stock list, even when that list is
				// empty.
				WorldData.SaveData.StockMonsters = list2;
			}
			// CleanInchikiList runs after each file is merged, as well as once at the start of
			// loadObjAnimals.
			WorldData.CleanInchikiList();
			return true;
		}
		return false;
	}

	/// <summary>
	/// Rebuilds DictAnimals from an empty dictionary by merging six files in a fixed order. Because
	/// &amp;&amp; short-circuits, the first file that fails stops the rest and the method returns
	/// false. Files merged earlier are the ones keepOldAnimal sees as old.
	/// </summary>
	private static bool loadObjAnimals(bool initialFlag, bool streamFormat)
	{
		WorldData.CleanInchikiList();
		WorldData.DictAnimals = new Dictionary<uint, AnimalData>();
		bool conditions = WorldData.appendObjAnimals(WorldData.fileNameAnimal0, true, streamFormat) && WorldData.appendObjAnimals(WorldData.fileNameAnimal1, false, streamFormat) && WorldData.appendObjAnimals(WorldData.fileNameAnimal2, false, streamFormat) && WorldData.appendObjAnimals(WorldData.fileNameAnimal3, false, streamFormat) && WorldData.appendObjAnimals(WorldData.fileNameAnimal4, false, streamFormat) && WorldData.appendObjAnimals(WorldData.fileNameAnimal5, false, streamFormat);
		if (conditions)
		{
			// With initialFlag the player and human caches are cleared and the company human list
			// is cleaned, instead of calling loadPC.
			if (initialFlag)
			{
				WorldData.cachePlayer = null;
				WorldData.cacheHuman = null;
				WorldData.Companys.CleanupListHuman();
			}
			else
			{
				WorldData.loadPC(streamFormat);
			}
			// Even when all six files were read, the load fails unless at least one animal exists
			// and testLoadSumList accepts DictAnimals. Only then is the active animal list loaded.
			if (WorldData.AnimalsCount > 0 && WorldData.testLoadSumList(WorldData.DictAnimals))
			{
				WorldData.loadListActiveAnimals(streamFormat);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Loads the older format, in which each file is one compressed object. Save info, profiles,
	/// families and animals are required and nested in that order, while the deleted-family file is
	/// optional. Once animals load, result is true and every later file is optional. A missing
	/// company, party, wedding, tutorial, achievement or history file leaves that static field as
	/// it was. The free house, telop, battle and weather data fall back to rebuilt defaults, and
	/// weather is read only when the garden file exists.
	/// </summary>
	private static bool loadSerializedFormat(bool initialFlag)
	{
		bool result = false;
		object obj = GameSystem.Instance.FileManager.ReadCompressObj(WorldData.fileNameSave, false);
		if (obj != null)
		{
			WorldData.SaveData = (SaveInfo)obj;
			// Clears the change flag so the data just read starts out unmodified.
			WorldData.SaveData.IsChanged = false;
			obj = GameSystem.Instance.FileManager.ReadCompressObj(WorldData.fileNameProfile, false);
			if (obj != null)
			{
				WorldData.DicProfiles = (Dictionary<uint, ProfileData>)obj;
				obj = GameSystem.Instance.FileManager.ReadCompressObj(WorldData.fileNameFamily, false);
				if (obj != null)
				{
					WorldData.ListFamilys = (List<FamilyData>)obj;
					obj = GameSystem.Instance.FileManager.ReadCompressObj(WorldData.fileNameDelFamily, false);
					if (obj != null)
					{
						WorldData.ListDelFamilys = (List<FamilyData>)obj;
					}
					FamilyData.ChangeCancel();
					if (WorldData.loadObjAnimals(initialFlag, false))
					{
						WorldData.initAreaTraffic();
						AnimalData.ChangeCancel(false);
						result = true;
						GameSystem.Instance.ScheduleManager.ResetSchedule();
						obj = GameSystem.Instance.FileManager.ReadCompressObj(WorldData.fileNameCompany, false);
						if (obj != null)
						{
							WorldData.Companys = (CompanyData)obj;
							WorldData.Companys.ChangeCancel();
							WorldData.Companys.CleanupListHuman();
						}
						obj = GameSystem.Instance.FileManager.ReadCompressObj(WorldData.fileNameFreeHouse, true);
						if (obj != null)
						{
							// Without a free house file the list is rebuilt by
							// remakeAreaFreeHouseNormal; either way changeFreeHouse is cleared
							// below.
							WorldData.areaFreeHouseNormal = (List<AreaName>)obj;
						}
						else
						{
							WorldData.remakeAreaFreeHouseNormal();
						}
						WorldData.changeFreeHouse = false;
						DropData.Load(false);
						obj = GameSystem.Instance.FileManager.ReadCompressObj(WorldData.fileNameParty, false);
						if (obj != null)
						{
							WorldData.DungeonPartys = (PartyManager)obj;
							WorldData.DungeonPartys.IsChanged = false;
						}
						obj = GameSystem.Instance.FileManager.ReadCompressObj(WorldData.fileNameWedding, false);
						if (obj != null)
						{
							WorldData.WeddingSchedules = (WeddingData)obj;
							WorldData.WeddingSchedules.IsChanged = false;
						}
						obj = GameSystem.Instance.FileManager.ReadCompressObj(WorldData.fileNameTutorial, false);
						if (obj != null)
						{
							WorldData.TutorialInfo = (TutorialData)obj;
							WorldData.TutorialInfo.IsChanged = false;
						}
						obj = GameSystem.Instance.FileManager.ReadCompressObj(WorldData.fileNameTelop, true);
						if (obj != null)
						{
							WorldData.TelopMessages = (TelopData)obj;
						}
						else
						{
							WorldData.TelopMessages = new TelopData();
						}
						WorldData.TelopMessages.IsChanged = false;
						obj = GameSystem.Instance.FileManager.ReadCompressObj(WorldData.fileNameBattle, true);
						if (obj != null)
						{
							WorldData.ListBattles = (List<BattleData>)obj;
						}
						else
						{
							WorldData.ListBattles = new List<BattleData>();
						}
						BattleData.IsChanged = false;
						obj = GameSystem.Instance.FileManager.ReadCompressObj(WorldData.fileNameAchievement, false);
						if (obj != null)
						{
							WorldData.Achievement = (AchievementData)obj;
							WorldData.Achievement.IsChanged = false;
						}
						obj = GameSystem.Instance.FileManager.ReadCompressObj(WorldData.fileNameHistory, false);
						if (obj != null)
						{
							WorldData.History = (HistoryData)obj;
							WorldData.History.IsChanged = false;
						}
						obj = GameSystem.Instance.FileManager.ReadCompressObj(WorldData.fileNameGarden, false);
						if (obj != null)
						{
							// The garden object goes through FarmData.LoadFarm before it is
							// stored, and the weather step only runs inside this branch.
							WorldData.FarmDatas = FarmData.LoadFarm((FarmData)obj);
							obj = GameSystem.Instance.FileManager.ReadCompressObj(WorldData.fileNameWeather, true);
							if (obj != null)
							{
								WorldData.Weathers = (Dictionary<AreaData.WeatherZone, WeatherData>)obj;
							}
							else
							{
								// With no weather file, the weathers are initialised and then
								// updated right away.
								WorldData.initWeathers();
								WorldData.UpdateWeathers();
							}
							WorldData.changedWeather = false;
						}
					}
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Loads a save in the newer stream format. Each file is opened, read and disposed in turn; the
	/// same required/optional split applies as in loadSerializedFormat, except that result is set true only
	/// after the garden and weather step also succeeds, so a missing or unreadable garden file
	/// makes this load fail.
	/// </summary>
	private static bool loadStreamFormat(bool initialFlag)
	{
		bool result = false;
		if (SaveManager.LoadOpen(WorldData.fileNameSave, true))
		{
			WorldData.SaveData = SaveInfo.LoadFromStream();
			// The save file is disposed before SaveData is checked, so it is closed even when
			// parsing returns null.
			SaveManager.Dispose();
			if (WorldData.SaveData != null)
			{
				WorldData.SaveData.IsChanged = false;
				if (SaveManager.LoadOpen(WorldData.fileNameProfile, true))
				{
					WorldData.DicProfiles = new Dictionary<uint, ProfileData>();
					// Each profile entry is a uint key followed by its record. The indexer
					// assignment means a repeated key keeps the last record read.
					int num = SaveManager.ReadInt();
					if (num != 0)
					{
						for (int i = 0; i < num; i++)
						{
							uint key = SaveManager.ReadUInt();
							ProfileData value = ProfileData.LoadFromStream();
							WorldData.DicProfiles[key] = value;
						}
					}
					SaveManager.Dispose();
					if (SaveManager.LoadOpen(WorldData.fileNameFamily, true))
					{
						WorldData.ListFamilys = new List<FamilyData>();
						int num2 = SaveManager.ReadInt();
						for (int j = 0; j < num2; j++)
						{
							WorldData.ListFamilys.Add(FamilyData.LoadFromStream());
						}
						SaveManager.Dispose();
						// The deleted-family file is optional; when it is absent, ListDelFamilys
						// keeps whatever list it held before.
						if (SaveManager.LoadOpen(WorldData.fileNameDelFamily, true))
						{
							WorldData.ListDelFamilys = new List<FamilyData>();
							int num3 = SaveManager.ReadInt();
							for (int k = 0; k < num3; k++)
							{
								WorldData.ListDelFamilys.Add(FamilyData.LoadFromStream());
							}
							SaveManager.Dispose();
						}
						FamilyData.ChangeCancel();
						if (WorldData.loadObjAnimals(initialFlag, true))
						{
							WorldData.initAreaTraffic();
							AnimalData.ChangeCancel(false);
							result = true;
							GameSystem.Instance.ScheduleManager.ResetSchedule();
							if (SaveManager.LoadOpen(WorldData.fileNameCompany, true))
							{
								// A null result from CompanyData.LoadFromStream is still assigned;
								// only the cleanup calls are skipped.
								WorldData.Companys = CompanyData.LoadFromStream();
								if (WorldData.Companys != null)
								{
									WorldData.Companys.ChangeCancel();
									WorldData.Companys.CleanupListHuman();
								}
								SaveManager.Dispose();
							}
							// Set to null first so that a missing file, or one with a zero count,
							// falls through to remakeAreaFreeHouseNormal below.
							WorldData.areaFreeHouseNormal = null;
							if (SaveManager.LoadOpen(WorldData.fileNameFreeHouse, true))
							{
								WorldData.areaFreeHouseNormal = new List<AreaName>();
								ushort num4 = SaveManager.ReadUShort();
								for (int l = 0; l < (int)num4; l++)
								{
									// Each free house entry is stored as a ushort and cast
									// straight to AreaName.
									WorldData.areaFreeHouseNormal.Add((AreaName)SaveManager.ReadUShort());
								}
								SaveManager.Dispose();
							}
							if (WorldData.areaFreeHouseNormal == null || WorldData.areaFreeHouseNormal.Count <= 0)
							{
								WorldData.remakeAreaFreeHouseNormal();
							}
							WorldData.changeFreeHouse = false;
							// A new DropData is created before Load(true) runs, so no drop data
							// from a previous session is carried over.
							WorldData.DropData = new DropData();
							WorldData.DropData.Load(true);
							// The party, wedding, tutorial, achievement and history files are
							// optional. When one is missing, its static field keeps its previous
							// object.
							if (SaveManager.LoadOpen(WorldData.fileNameParty, true))
							{
								WorldData.DungeonPartys = PartyManager.LoadFromStream();
								SaveManager.Dispose();
							}
							if (SaveManager.LoadOpen(WorldData.fileNameWedding, true))
							{
								WorldData.WeddingSchedules = WeddingData.LoadFromStream();
								SaveManager.Dispose();
							}
							if (SaveManager.LoadOpen(WorldData.fileNameTutorial, true))
							{
								WorldData.TutorialInfo = TutorialData.LoadFromStream();
								SaveManager.Dispose();
							}
							if (SaveManager.LoadOpen(WorldData.fileNameTelop, true))
							{
								WorldData.TelopMessages = TelopData.LoadFromStream();
								SaveManager.Dispose();
							}
							// Falls back to an empty TelopData when the file is missing or
							// LoadFromStream returned null.
							if (WorldData.TelopMessages == null)
							{
								WorldData.TelopMessages = new TelopData();
							}
							WorldData.TelopMessages.IsChanged = false;
							// Each battle slot is prefixed with a bool, and a false slot is
							// skipped. Example: count 3 with flags true, false, true yields two
							// battles.
							WorldData.ListBattles = new List<BattleData>();
							if (SaveManager.LoadOpen(WorldData.fileNameBattle, true))
							{
								ushort num6 = SaveManager.ReadUShort();
								for (int m = 0; m < (int)num6; m++)
								{
									if (SaveManager.ReadBool())
									{
										WorldData.ListBattles.Add(BattleData.LoadFromStream());
									}
								}
								SaveManager.Dispose();
							}
							BattleData.IsChanged = false;
							if (SaveManager.LoadOpen(WorldData.fileNameAchievement, true))
							{
								WorldData.Achievement = AchievementData.LoadFromStream();
								SaveManager.Dispose();
							}
							if (SaveManager.LoadOpen(WorldData.fileNameHistory, true))
							{
								WorldData.History = HistoryData.LoadFromStream();
								SaveManager.Dispose();
							}
							if (SaveManager.LoadOpen(WorldData.fileNameGarden, true))
							{
								WorldData.FarmDatas = FarmData.LoadFromStream();
								SaveManager.Dispose();
								if (WorldData.FarmDatas != null)
								{
									// The LoadFarm result replaces FarmDatas only when it is not
									// null; otherwise the record read from the stream is kept.
									FarmData farmData = FarmData.LoadFarm(WorldData.FarmDatas);
									if (farmData != null)
									{
										WorldData.FarmDatas = farmData;
									}
									WorldData.FarmDatas.IsChanged = false;
									// Reset to null so that a missing weather file or a count of 0
									// leads to initWeathers and UpdateWeathers below.
									WorldData.Weathers = null;
									if (SaveManager.LoadOpen(WorldData.fileNameWeather, true))
									{
										int num7 = SaveManager.ReadInt();
										if (num7 != 0)
										{
											WorldData.Weathers = new Dictionary<AreaData.WeatherZone, WeatherData>();
											for (int n = 0; n < num7; n++)
											{
												// Each weather entry is a zone byte followed by its
												// record; a repeated zone keeps the last record.
												AreaData.WeatherZone key2 = (AreaData.WeatherZone)SaveManager.ReadByte(false);
												WeatherData value2 = WeatherData.LoadFromStream();
												WorldData.Weathers[key2] = value2;
											}
										}
										SaveManager.Dispose();
									}
									if (WorldData.Weathers == null || WorldData.Weathers.Count <= 0)
									{
										WorldData.initWeathers();
										WorldData.UpdateWeathers();
									}
									WorldData.changedWeather = false;
									result = true;
								}
							}
						}
					}
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Entry point for loading the world. Only a version file that reports the current version is
	/// loaded; the newer or older format is chosen by IsStreamFormat. On any failure the world is
	/// reset to a fresh state and false is returned.
	/// </summary>
	public static bool Load(bool initialFlag = false)
	{
		bool flag = false;
		// Per-load flags are cleared before anything is read, so they never carry over from an
		// earlier load.
		WorldData.alreadySavedVersion = false;
		WorldData.IsLoadSaveDataFromServer = false;
		// This runs on the Companys object that exists before loading; a company file read later
		// replaces that object.
		WorldData.Companys.School.InitLunchList();
		WorldData.ThinkData = new ThinkData();
		object obj = GameSystem.Instance.FileManager.ReadVersionText(WorldData.fileNameVersion);
		if (obj != null)
		{
			WorldData.saveVersionId = (SaveVersion)obj;
			// A missing version file or a version that is not current leaves flag false, which
			// leads to InitialCleanupWorldData below.
			if (WorldData.saveVersionId.IsCurrentVersion)
			{
				if (WorldData.saveVersionId.IsStreamFormat)
				{
					flag = WorldData.loadStreamFormat(initialFlag);
				}
				else
				{
					flag = WorldData.loadSerializedFormat(initialFlag);
					if (flag)
					{
						// SetDisableSimleSavePC is called only after a successful load of the
						// older format.
						WorldData.SetDisableSimleSavePC();
					}
				}
			}
		}
		if (flag)
		{
			// ConvertSaveData runs on every loaded animal before any of the repairs below.
			using (Dictionary<uint, AnimalData>.ValueCollection.Enumerator enumerator = WorldData.DictAnimals.Values.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					AnimalData animalData = enumerator.Current;
					animalData.ConvertSaveData();
				}
			}
			// Collects living students that are missing from the school roster.
			List<HumanData> list = new List<HumanData>();
			{
				List<HumanData> allStudents = WorldData.Companys.School.AllStudents;
				WorldData.SaveData.KingData.RecoverPrince();
				// Read once before the loop; only saves older than that version get
				// MarkEquippedAsGiven for non-player humans.
				bool versionBefore201610070 = WorldData.saveVersionId.IsVersionBefore201610070;
				using (Dictionary<uint, AnimalData>.ValueCollection.Enumerator enumerator2 = WorldData.DictAnimals.Values.GetEnumerator())
				{
					while (enumerator2.MoveNext())
					{
						AnimalData animalData2 = enumerator2.Current;
						// PvP enemies are skipped entirely by every repair in this loop.
						if (!animalData2.IsEnemyPvP)
						{
							if (animalData2.IsHuman)
							{
								HumanData getHuman = animalData2.GetHuman;
								if (getHuman != null)
								{
									// A migrant human or the player never gets
									// MarkEquippedAsGiven.
									if (versionBefore201610070 && !getHuman.IsPlayer && !getHuman.IsMigrantFlag)
									{
										getHuman.MarkEquippedAsGiven();
									}
									if (!getHuman.IsPlayer)
									{
										getHuman.RecoverMissingCostumeLimit();
									}
									if (getHuman.IsLiving)
									{
										if (getHuman.QuestData != null)
										{
											getHuman.QuestData.CleanDustQuest();
										}
										if (getHuman.IsStudent)
										{
											// Living students missing from the school roster are
											// collected and re-enrolled after the loop by
											// RecoverMissingStudents.
											if (allStudents.FindIndex((HumanData s) => s.ManId == getHuman.ManId) < 0)
											{
												list.Add(getHuman);
											}
										}
										else if (getHuman.IsAdult && !getHuman.IsTraveler)
										{
											// For living adults who are not travelers, child ids
											// of 0 are skipped. A living baby profile with no
											// LifeData is removed from the parent's family through
											// RemoveChildAndShift.
											List<uint> children = getHuman.Profile.Children;
											if (children != null && children.Count > 0)
											{
												foreach (uint num in children)
												{
													if (num != 0u)
													{
														ProfileData profileData = WorldData.FindProfile(num);
														if (profileData != null)
														{
															if (profileData.IsLiving)
															{
																if (profileData.IsBaby)
																{
																	if (profileData.LifeData == null)
																	{
																		getHuman.Familys.RemoveChildAndShift(num);
																	}
																}
															}
														}
													}
												}
											}
											// Brings the profile's IsKing flag in line with the
											// human's own king state.
											if (getHuman.IsKing && !getHuman.Profile.IsKing)
											{
												getHuman.Profile.IsKing = true;
											}
											// A human whose home is a striker home but who is
											// still in the People group is moved to the Striker
											// group and job.
											if (getHuman.IsStrikerHome)
											{
												if (getHuman.Company == HumanData.Group.People)
												{
													getHuman.CurrentJob = JobTitle.Index.Striker;
													getHuman.Company = HumanData.Group.Striker;
												}
											}
											// Except on GraduationDay, a graduated profile whose
											// job title is not People is converted with
											// ChangeToAdult.
											if (WorldData.SaveData.Today.ValueDay != GameDate.GraduationDay)
											{
												if (getHuman.Profile.IsGraduation && !getHuman.JobTitle.IsTitle(JobTitle.Index.People))
												{
													getHuman.ChangeToAdult();
												}
											}
											if (getHuman.Company == HumanData.Group.People)
											{
												getHuman.RecoverCommonerRoyalStatus();
											}
										}
									}
									// An event that SaveData reports as broken is cleared to
									// Unknown, for living and non-living humans alike.
									if (getHuman.IsEvent && WorldData.SaveData.TestBrokenEventLoad(getHuman.CurrentEvent))
									{
										getHuman.CurrentEvent = ScheduleSystem.EventLabel.Unknown;
									}
									if (getHuman.IsPlayer)
									{
										WorldData.recoverTravelerToPeople(getHuman);
									}
									getHuman.RecoverSpouseFriendRank();
									getHuman.RecoverWarriorTitle();
									// A pregnant female has missing babies removed; a non-pregnant
									// adult female has her pregnancy flag recovered.
									if (getHuman.IsFemale)
									{
										if (getHuman.IsPregnancy)
										{
											getHuman.Familys.RemoveMissingBabies();
										}
										else if (getHuman.IsAdult)
										{
											getHuman.RecoverPregnantFlag();
										}
									}
									// These three repairs run for every non-PvP human, whether
									// living or not.
									WorldData.recoverRoyalOutside(getHuman);
									WorldData.recoverEngagement(getHuman);
									WorldData.recoverStrikerLeaderJob(getHuman);
								}
							}
							else if (animalData2.IsImu)
							{
								ImuData getImu = animalData2.GetImu;
								if (getImu != null)
								{
									// An imu whose home area is not an imu home is moved to the
									// first free imu home. If none is free, it is left unchanged.
									if (!AreaData.IsImuHome(getImu.NoraHomeArea))
									{
										List<AreaName> freeImuHomes = AreaData.FreeImuHomes;
										if (freeImuHomes != null && freeImuHomes.Count > 0)
										{
											getImu.NoraHomeArea = freeImuHomes[0];
										}
									}
								}
							}
							else if (animalData2.IsMofu)
							{
								MofuData getMofu = animalData2.GetMofu;
								if (getMofu != null)
								{
									getMofu.RecoverMofuNowArea();
									if (getMofu.IsNaked && getMofu.IsInMonster && !getMofu.IsBattleMember)
									{
										getMofu.InitialyzeMofuObject();
									}
								}
							}
						}
					}
				}
				// The steps after the loop are repairs across the whole world that rely on the
				// per-animal fixes above.
				WorldData.SaveData.KingData.ReplaceOrphanKing();
				WorldData.Companys.Knights.RemoveDuplicateKnights();
				DragonData dragonData = WorldData.SaveData.DragonData;
				// A saved dragon flagged as a PvP enemy is popped.
				if (dragonData != null && dragonData.IsEnemyPvP)
				{
					DragonData.PopDragon();
				}
				HouseLeader.Cleanup();
				if (list.Count > 0)
				{
					WorldData.Companys.School.RecoverMissingStudents(list);
				}
				WorldData.Companys.Rivals.RemoveMissingRivals();
				// The caches are cleared after all repairs so that no cached player or human from
				// before them is reused.
				WorldData.cachePlayer = null;
				WorldData.cacheHuman = null;
				WorldData.Companys.CleanupListHuman();
				WorldData.dietFamilyList();
				WorldData.DungeonPartys.ExitStrayReadyMembers();
				// The achievement and event dungeon repairs need a player and are skipped when
				// PlayerData is null.
				if (WorldData.PlayerData != null)
				{
					WorldData.RecoverRoyalAchievement();
					WorldData.leaveEndedEventDungeon(WorldData.PlayerData);
					WorldData.recoverBuyMansionAchievement(WorldData.PlayerData);
					WorldData.update3SAchievementCounts();
					HumanData playerData = WorldData.PlayerData;
					if (playerData != null)
					{
						GameSystem.IsCheater = false;
					}
				}
				WorldData.RecoverMofu();
			}
		}
		else
		{
			// Any failure, including a missing or outdated version file, resets all world state to
			// an empty world.
			WorldData.InitialCleanupWorldData();
		}
		return flag;
	}

	/// <summary>
	/// Completes WeaponLv_Max when the player has an active quest whose id is qid and at least one
	/// User.Weapon is at max level. A qid of 0 is treated as 40002, and any other qid does nothing.
	/// Example: qid 0 becomes 40002, and if that quest is active and one weapon reports IsLevelMax,
	/// the achievement is set.
	/// </summary>
	public static void RecoverWeaponLvMaxAchievement(uint qid)
	{
		HumanData playerData = WorldData.PlayerData;
		if (playerData != null)
		{
			if (WorldData.Achievement.IsCompleted(AchievementData.Kind.WeaponLv_Max))
			{
				return;
			}
			if (qid == 0u)
			{
				qid = 40002u;
			}
			if (qid == 40002u)
			{
				List<QuestData.Current> listCurrentQuest = playerData.ListCurrentQuest;
				if (listCurrentQuest != null && listCurrentQuest.Count > 0)
				{
					int num = listCurrentQuest.FindIndex((QuestData.Current q) => q.QuestID == qid);
					if (num >= 0)
					{
						int i = 0;
						int count = User.Weapon.Count;
						while (i < count)
						{
							if (User.Weapon[i].IsLevelMax)
							{
								WorldData.Achievement.SetComplete(AchievementData.Kind.WeaponLv_Max);
								return;
							}
							i++;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Adds 1 to each of the four achievement condition counts; Load calls this once per successful
	/// load when a player exists.
	/// </summary>
	private static void update3SAchievementCounts()
	{
		WorldData.Achievement.UpdateCount(AchievementData.Condition.Speed, 1);
		WorldData.Achievement.UpdateCount(AchievementData.Condition.Stamina, 1);
		WorldData.Achievement.UpdateCount(AchievementData.Condition.Spirit, 1);
		WorldData.Achievement.UpdateCount(AchievementData.Condition.All3S, 1);
	}

	/// <summary>
	/// Completes BuyMansion when the player's home area is enabled and its home category is
	/// Residence.
	/// </summary>
	private static void recoverBuyMansionAchievement(HumanData pc)
	{
		if (pc != null && AreaNameExt.IsEnable(pc.HomeArea) && AreaData.GetHomeKeyword(pc.HomeArea) == AreaData.HomeCategory.Residence)
		{
			if (!WorldData.Achievement.IsCompleted(AchievementData.Kind.BuyMansion))
			{
				WorldData.Achievement.SetComplete(AchievementData.Kind.BuyMansion);
			}
		}
	}

	/// <summary>
	/// An absent or empty pref gives 0. Text that is not a valid unsigned number makes uint.Parse
	/// throw a FormatException.
	/// </summary>
	public static uint SavedEventDungeonId
	{
		get
		{
			string @string = PlayerPrefs.GetString(WorldData.KeySaveDungeonId);
			if (!string.IsNullOrEmpty(@string))
			{
				return uint.Parse(@string);
			}
			return 0u;
		}
	}

	/// <summary>
	/// Writes "0" rather than deleting the key, which SavedEventDungeonId also reads back as 0.
	/// </summary>
	public static void ClearSavedDungeonId(bool flush)
	{
		PlayerPrefs.SetString(WorldData.KeySaveDungeonId, "0");
		if (flush)
		{
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// Acts only when the player is in an event dungeon and a nonzero dungeon id was saved. The
	/// limited event record counts as current only when it is a job or dungeon event, is within its
	/// active date, and its EventId matches the saved id. Otherwise GoneDungeon is called for the
	/// player.
	/// </summary>
	private static void leaveEndedEventDungeon(HumanData pc)
	{
		if (pc != null && pc.IsDungeon && AreaData.IsEventDungeon(pc.NowArea))
		{
			uint eventDungeonId = WorldData.SavedEventDungeonId;
			if (eventDungeonId != 0u)
			{
				MasterLimitedEvent masterLimitedEvent = Master.GetLimitedEventRecord();
				if (masterLimitedEvent != null)
				{
					if ((!masterLimitedEvent.IsJob && !masterLimitedEvent.IsDungeon) || !masterLimitedEvent.IsActiveDate || masterLimitedEvent.EventId != eventDungeonId)
					{
						masterLimitedEvent = null;
					}
				}
				if (masterLimitedEvent == null)
				{
					WorldData.DungeonPartys.GoneDungeon(pc);
				}
			}
		}
	}

	/// <summary>
	/// Completes the Royal achievement when the player's home area is one of AreaData.KingHomes.
	/// </summary>
	public static void RecoverRoyalAchievement()
	{
		HumanData playerData = WorldData.PlayerData;
		if (playerData != null)
		{
			if (WorldData.Achievement.IsCompleted(AchievementData.Kind.Royal))
			{
				return;
			}
			if (AreaNameExt.IsEqual(playerData.HomeArea, AreaData.KingHomes))
			{
				WorldData.Achievement.SetComplete(AchievementData.Kind.Royal);
			}
		}
	}

	/// <summary>
	/// Passes the human's IsSingle state to FarmDatas.HaveOwn.
	/// </summary>
	private static void recoverOwnFarm(HumanData hd)
	{
		WorldData.FarmDatas.HaveOwn(hd, hd.IsSingle);
	}

	/// <summary>
	/// An adult striker who leads the strikers but still has the plain Striker job is given the
	/// StrikerLeader job.
	/// </summary>
	private static void recoverStrikerLeaderJob(HumanData hd)
	{
		if (hd.IsAdult)
		{
			if (hd.IsStriker)
			{
				if (WorldData.Companys.Strikers.IsLeader(hd))
				{
					if (hd.CurrentJob == JobTitle.Index.Striker)
					{
						hd.CurrentJob = JobTitle.Index.StrikerLeader;
					}
				}
			}
		}
	}

	/// <summary>
	/// Works only on adults with a fiance. If the fiance has no fiance in return, a live wedding
	/// entry that names this pair in either role restores the fiance's link to hd; if the entry is
	/// missing or dust, hd's own fiance is cleared. If the link is mutual, the wedding is cancelled
	/// unless a live entry for exactly this pair is still in the future. A fiance engaged to
	/// someone else is left alone.
	/// </summary>
	private static void recoverEngagement(HumanData hd)
	{
		if (hd.IsAdult)
		{
			HumanData getFiance = hd.GetFiance;
			if (getFiance != null)
			{
				HumanData getFiance2 = getFiance.GetFiance;
				if (getFiance2 == null)
				{
					WeddingData.Info info = WorldData.WeddingSchedules.Find(hd);
					if (info != null && !info.IsDust)
					{
						if (info.Male != null)
						{
							if (info.Female != null)
							{
								if ((info.Male.ManId == hd.ManId && info.Female.ManId == getFiance.ManId) || (info.Female.ManId == hd.ManId && info.Male.ManId == getFiance.ManId))
								{
									getFiance.RecoverFiance(hd);
								}
							}
						}
					}
					else
					{
						// Runs only when no live wedding entry exists; an entry that names a
						// different pair changes nothing.
						hd.RecoverFiance(null);
					}
				}
				else if (getFiance2.ManId == hd.ManId)
				{
					WeddingData.Info info2 = WorldData.WeddingSchedules.Find(hd);
					if (info2 != null && !info2.IsDust)
					{
						if (info2.Male != null)
						{
							if (info2.Female != null)
							{
								if ((info2.Male.ManId == hd.ManId && info2.Female.ManId == getFiance.ManId) || (info2.Female.ManId == hd.ManId && info2.Male.ManId == getFiance.ManId))
								{
									if (info2.IsFuture)
									{
										return;
									}
								}
							}
						}
					}
					WorldData.WeddingSchedules.CancelWedding(hd, getFiance2);
				}
			}
		}
	}

	/// <summary>
	/// A Royal-group human whose home is not a King area is demoted to People. This does not happen
	/// when hd or hd's husband is king or the prince, or when either is one of the prince's
	/// children.
	/// </summary>
	private static void recoverRoyalOutside(HumanData hd)
	{
		if (hd.Company == HumanData.Group.Royal && AreaData.GetAreaType(hd.HomeArea) != AreaData.AreaType.King)
		{
			HumanData hus = hd.GetHusband;
			if (hd.IsKing || (hus != null && hus.IsKing))
			{
				return;
			}
			HumanData princeData = WorldData.SaveData.KingData.PrinceData;
			if (princeData != null)
			{
				if (hd.ManId == princeData.ManId || (hus != null && hus.ManId == princeData.ManId))
				{
					return;
				}
				List<uint> children = princeData.Profile.Children;
				if (children != null && children.Count > 0 && children.FindIndex((uint c) => c == hd.ManId || (hus != null && c == hus.ManId)) >= 0)
				{
					return;
				}
			}
			hd.Company = HumanData.Group.People;
		}
	}

	/// <summary>
	/// Once the People achievement is completed, a traveler who holds the People title is switched
	/// to the People job and group.
	/// </summary>
	private static void recoverTravelerToPeople(HumanData hd)
	{
		if (WorldData.Achievement.IsCompleted(AchievementData.Kind.People))
		{
			if (hd.IsTraveler)
			{
				if (hd.IsHandTitle(JobTitle.Index.People))
				{
					hd.CurrentJob = JobTitle.Index.People;
					hd.Company = HumanData.Group.People;
				}
			}
		}
	}

	/// <summary>
	/// Dropping the in-memory account makes the next LoadLocalAccount read the encrypted file
	/// again.
	/// </summary>
	public static void CacheClear()
	{
		WorldData.accountData = null;
		WorldData.ResetDateGiftCheck();
	}

	/// <summary>
	/// Gives every world field a fresh empty object and resets the timers and caches.
	/// areaFreeHouseNormal is left null with changeFreeHouse set, and HumanData.PlayerId is set to
	/// 0.
	/// </summary>
	public static void InitialCleanupWorldData()
	{
		WorldData.cachePlayer = null;
		WorldData.cacheHuman = null;
		WorldData.pauseMode = WorldData.PauseMode.None;
		WorldData.listWaitDraw = null;
		WorldData.currentAreaGardens = new List<GardenData>();
		WorldData.delayLoadTimer = 0f;
		WorldData.tick1sec = 0f;
		WorldData.CleanAllJudge();
		WorldData.newJobHouse = AreaName.unknown;
		WorldData.saveVersionId = new SaveVersion();
		WorldData.alreadySavedVersion = false;
		WorldData.SaveData = new SaveInfo();
		WorldData.DicProfiles = new Dictionary<uint, ProfileData>();
		WorldData.CleanInchikiList();
		WorldData.ListFamilys = new List<FamilyData>();
		WorldData.ListDelFamilys = new List<FamilyData>();
		WorldData.DictAnimals = new Dictionary<uint, AnimalData>();
		WorldData.listActiveAnimals = new List<AnimalData>();
		WorldData.isChangeActiveList = true;
		WorldData.DropData = new DropData();
		WorldData.InitializeGarden();
		WorldData.initAreaTraffic();
		WorldData.Companys = new CompanyData();
		WorldData.areaFreeHouseNormal = null;
		WorldData.changeFreeHouse = true;
		HumanData.PlayerId = 0u;
		WorldData.DungeonPartys = new PartyManager();
		WorldData.TutorialInfo = new TutorialData();
		WorldData.WeddingSchedules = new WeddingData();
		WorldData.TelopMessages = new TelopData();
		WorldData.ListBattles = new List<BattleData>();
		WorldData.Achievement = new AchievementData();
		WorldData.History = new HistoryData();
		WorldData.initWeathers();
		HouseLeader.Cleanup();
	}

	public static void OnChangedSaveFolder()
	{
		// Clears alreadySavedVersion, the same flag Load resets before reading.
		WorldData.alreadySavedVersion = false;
	}

	/// <summary>
	/// Uses the step's enum value as an index into functionsSaveProc. A missing table, an index
	/// past its end or a null entry returns false without counting. A function that runs and
	/// returns false increments saveTempCheck. Example: step 3 with a two-entry table returns
	/// false, and saveTempCheck is unchanged.
	/// </summary>
	public static bool SaveProcFunc(WorldData.SaveProc step)
	{
		int num = (int)step;
		if (WorldData.functionsSaveProc != null && num < WorldData.functionsSaveProc.Length)
		{
			WorldData.funcSaveProc funcSaveProc = WorldData.functionsSaveProc[num];
			if (funcSaveProc != null)
			{
				bool flag = funcSaveProc();
				if (!flag)
				{
					WorldData.saveTempCheck++;
				}
				return flag;
			}
		}
		return false;
	}
}
