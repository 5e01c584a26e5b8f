/*
 * Writes world state to a set of save files, reads back the local player save, and offers lookups
 * over the world's animals, humans, profiles and families. A save runs SaveProcInitialyze, then an
 * ordered array of step delegates, then SaveProcFinalyze. Most steps rewrite their file only when
 * their change flag is set or alreadySavedVersion is false, and clear the flag after a successful
 * write. The saveTempBegin/saveTempCheck pair lets a failed step make SaveProcFinalyze skip
 * FinalyzeSaveTemp. SavePC picks the light local player save or a full save, and lookups share the
 * cacheHuman and cachePlayer fields that loadPC clears.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class WorldData
{
	/// <summary>
	/// Opens a save pass. A server save clears alreadySavedVersion, so every step below rewrites
	/// its file whatever its change flag says. saveTempBegin records the counter value for this
	/// pass; for example, a counter of 4 becomes 5 and begin is 5.
	/// </summary>
	public static bool SaveProcInitialyze(bool isServerSave)
	{
		if (isServerSave)
		{
			WorldData.alreadySavedVersion = false;
		}
		WorldData.saveTempCheck++;
		WorldData.saveTempBegin = WorldData.saveTempCheck;
		GameSystem.Instance.FileManager.CreateSaveTemp();
		return true;
	}

	/// <summary>
	/// Calls FinalyzeSaveTemp only if nothing bumped saveTempCheck since SaveProcInitialyze. With
	/// begin 5, a failed step raises the counter to 6, so 5 != 6 and that call is skipped. The
	/// counter is then raised again, so a later SaveProcFinalyze for the same begin value cannot
	/// match. The return value is false in every case.
	/// </summary>
	public static bool SaveProcFinalyze(bool isServerSave, bool result)
	{
		if (WorldData.saveTempBegin == WorldData.saveTempCheck)
		{
			if (isServerSave)
			{
				WorldData.alreadySavedVersion = true;
			}
			// For a non-server save the argument is false whatever result holds; only a server
			// save passes result through.
			GameSystem.Instance.FileManager.FinalyzeSaveTemp((!isServerSave) ? false : result);
		}
		WorldData.saveTempCheck++;
		return false;
	}

	/// <summary>
	/// Writes the version text only while the current version has not yet been saved, creating a
	/// fresh SaveVersion each time it does.
	/// </summary>
	private static bool saveProcVersion()
	{
		if (!WorldData.alreadySavedVersion)
		{
			WorldData.saveVersionId = new SaveVersion();
			if (!GameSystem.Instance.FileManager.WriteVersionText(WorldData.fileNameVersion, WorldData.saveVersionId.Version))
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Sets the pattern most steps follow: write when the data changed or the version is unsaved,
	/// and clear the change flag only once CreateOpen succeeded and the stream was closed. If the
	/// file cannot be opened, the flag stays set, so the next pass tries again.
	/// </summary>
	private static bool saveProcControl()
	{
		if (SaveData.IsChanged || !WorldData.alreadySavedVersion)
		{
			bool flag = false;
			if (SaveManager.CreateOpen(WorldData.fileNameSave))
			{
				SaveData.SaveToStream();
				SaveManager.CloseSave();
				flag = true;
			}
			if (flag)
			{
				SaveData.IsChanged = false;
			}
			else
			{
				return false;
			}
		}
		return true;
	}

	private static bool saveProcProfile()
	{
		if (ProfileData.IsChanged || !WorldData.alreadySavedVersion)
		{
			bool flag = false;
			if (SaveManager.CreateOpen(WorldData.fileNameProfile))
			{
				// File layout is an int count followed by one key and one profile record per
				// dictionary entry.
				SaveManager.Write(WorldData.DicProfiles.Count);
				foreach (KeyValuePair<uint, ProfileData> current in WorldData.DicProfiles)
				{
					SaveManager.Write(current.Key);
					current.Value.SaveToStream();
				}
				SaveManager.CloseSave();
				flag = true;
			}
			if (flag)
			{
				ProfileData.ChangeCancel();
			}
			else
			{
				return false;
			}
		}
		return true;
	}

	private static bool saveProcFamilys()
	{
		if (FamilyData.IsChanged || !WorldData.alreadySavedVersion)
		{
			bool flag = false;
			if (SaveManager.CreateOpen(WorldData.fileNameFamily))
			{
				SaveManager.Write(WorldData.ListFamilys.Count);
				for (int i = 0; i < WorldData.ListFamilys.Count; i++)
				{
					WorldData.ListFamilys[i].SaveToStream();
				}
				SaveManager.CloseSave();
				// A failure to open the deleted-family file does not fail this step; flag is still
				// set to true below.
				if (SaveManager.CreateOpen(WorldData.fileNameDelFamily))
				{
					if (WorldData.ListDelFamilys != null && WorldData.ListDelFamilys.Count > 0)
					{
						SaveManager.Write(WorldData.ListDelFamilys.Count);
						for (int j = 0; j < WorldData.ListDelFamilys.Count; j++)
						{
							WorldData.ListDelFamilys[j].SaveToStream();
						}
					}
					else
					{
						// A null or empty deleted list is stored as a count of 0, so the file
						// always holds a count.
						SaveManager.Write(0);
					}
					SaveManager.CloseSave();
				}
				flag = true;
			}
			if (flag)
			{
				FamilyData.ChangeCancel();
			}
			else
			{
				return false;
			}
		}
		return true;
	}

	private static bool saveProcFreeHouse()
	{
		if (WorldData.changeFreeHouse || !WorldData.alreadySavedVersion)
		{
			bool flag = false;
			if (SaveManager.CreateOpen(WorldData.fileNameFreeHouse))
			{
				if (WorldData.areaFreeHouseNormal != null && WorldData.areaFreeHouseNormal.Count > 0)
				{
					// Count and each area are written as ushort, and a null or empty list becomes
					// a single 0.
					SaveManager.Write((ushort)WorldData.areaFreeHouseNormal.Count);
					for (int i = 0; i < WorldData.areaFreeHouseNormal.Count; i++)
					{
						SaveManager.Write((ushort)WorldData.areaFreeHouseNormal[i]);
					}
				}
				else
				{
					SaveManager.Write((ushort)0);
				}
				SaveManager.CloseSave();
				flag = true;
			}
			if (flag)
			{
				WorldData.changeFreeHouse = false;
			}
			else
			{
				return false;
			}
		}
		return true;
	}

	private static bool saveProcCompany()
	{
		if (Companys.IsChanged || !WorldData.alreadySavedVersion)
		{
			bool flag = false;
			if (SaveManager.CreateOpen(WorldData.fileNameCompany))
			{
				Companys.SaveToStream();
				SaveManager.CloseSave();
				flag = true;
			}
			if (flag)
			{
				Companys.ChangeCancel();
			}
			else
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Sorts humans into five files by sex, adulthood and fighter status, and puts non-humans plus
	/// stock monsters into the first file. Each of the six writes runs even if an earlier one
	/// failed, because every result is kept in its own variable. Only when all six succeed is the
	/// local PC save deleted and the animal change flag cleared.
	/// </summary>
	private static bool saveProcAnimals()
	{
		if (AnimalData.IsChanged || !WorldData.alreadySavedVersion)
		{
			List<AnimalData> saveMonsterList = WorldData.getSaveMonsterList();
			List<AnimalData> list = new List<AnimalData>();
			List<AnimalData> list2 = new List<AnimalData>();
			List<AnimalData> list3 = new List<AnimalData>();
			List<AnimalData> list4 = new List<AnimalData>();
			List<AnimalData> list5 = new List<AnimalData>();
			foreach (AnimalData current in WorldData.DictAnimals.Values)
			{
				if (current.IsHuman)
				{
					// The checks are separate ifs, not else-if. Adult non-fighters go to lists 1
					// and 2 by sex, non-adults to lists 3 and 4 by sex whatever their fighter
					// status, and adult fighters to list 5.
					if (current.IsFemale && current.GetHuman.IsAdult && !current.GetHuman.IsFighter)
					{
						list.Add(current);
					}
					if (current.IsMale && current.GetHuman.IsAdult && !current.GetHuman.IsFighter)
					{
						list2.Add(current);
					}
					if (current.IsFemale && !current.GetHuman.IsAdult)
					{
						list3.Add(current);
					}
					if (current.IsMale && !current.GetHuman.IsAdult)
					{
						list4.Add(current);
					}
					if (current.GetHuman.IsAdult && current.GetHuman.IsFighter)
					{
						list5.Add(current);
					}
				}
			}
			// Sums are updated on every human list before any file is written, so the saved
			// records carry the refreshed values.
			WorldData.updateSumSave(list);
			WorldData.updateSumSave(list2);
			WorldData.updateSumSave(list3);
			WorldData.updateSumSave(list4);
			WorldData.updateSumSave(list5);
			bool saved0 = WorldData.saveAnimalsToStream(WorldData.fileNameAnimal0, saveMonsterList);
			bool saved1 = WorldData.saveAnimalsToStream(WorldData.fileNameAnimal1, list);
			bool saved2 = WorldData.saveAnimalsToStream(WorldData.fileNameAnimal2, list2);
			bool saved3 = WorldData.saveAnimalsToStream(WorldData.fileNameAnimal3, list3);
			bool saved4 = WorldData.saveAnimalsToStream(WorldData.fileNameAnimal4, list4);
			bool saved5 = WorldData.saveAnimalsToStream(WorldData.fileNameAnimal5, list5);
			if (saved0 && saved1 && saved2 && saved3 && saved4 && saved5)
			{
				GameSystem.Instance.FileManager.DeleteLocalSavePC();
				AnimalData.ChangeCancel(true);
			}
			else
			{
				return false;
			}
		}
		return true;
	}

	private static bool saveAnimalsToStream(string fname, List<AnimalData> list)
	{
		bool flag = false;
		// The result stays false if the file cannot be opened or the count cannot be written. An
		// empty list is saved as a count of 0.
		if (SaveManager.CreateOpen(fname))
		{
			// The count is cast to ushort; for example, 70000 entries would be written as 4464.
			if (SaveManager.Write((ushort)list.Count))
			{
				flag = true;
				for (int i = 0; i < list.Count; i++)
				{
					// flag takes each record's own result, so the loop stops at the first record
					// that fails to write and the method returns false.
					flag = list[i].SaveToStream();
					if (!flag)
					{
						break;
					}
				}
				SaveManager.CloseSave();
			}
			// Dispose runs whenever CreateOpen succeeded, including when writing the count failed
			// and CloseSave was skipped.
			SaveManager.Dispose();
		}
		return flag;
	}

	/// <summary>
	/// Writes the light local save that loadPC reads back under the same file name. When animals
	/// changed, it writes players, Mofu and animals flagged for dungeon saving; otherwise it writes
	/// only the player. Stock monsters are appended after updateSumSave, so sums are refreshed only
	/// for the animal entries.
	/// </summary>
	public static bool SaveFilePC()
	{
		List<AnimalData> list = null;
		if (AnimalData.IsChanged)
		{
			list = new List<AnimalData>();
			foreach (AnimalData current in WorldData.DictAnimals.Values)
			{
				if (current.IsPlayer || current.IsMofu || current.IsNeedSaveDungeon)
				{
					list.Add(current);
				}
			}
		}
		else
		{
			list = new List<AnimalData>();
			list.Add(WorldData.PlayerData);
		}
		WorldData.updateSumSave(list);
		if (SaveData.StockMonsters != null)
		{
			foreach (MonsterData current2 in SaveData.StockMonsters)
			{
				list.Add(current2);
			}
		}
		if (WorldData.saveAnimalsToStream("pc_autosave_d", list))
		{
			// A successful local save counts as having saved the current version, so later passes
			// go back to writing only changed data.
			WorldData.alreadySavedVersion = true;
		}
		else
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Collects every non-human from DictAnimals and then appends the stock monsters held in
	/// SaveData, in that order.
	/// </summary>
	private static List<AnimalData> getSaveMonsterList()
	{
		List<AnimalData> list = new List<AnimalData>();
		foreach (AnimalData current in WorldData.DictAnimals.Values)
		{
			if (!current.IsHuman)
			{
				list.Add(current);
			}
		}
		List<MonsterData> stockMonsters = SaveData.StockMonsters;
		if (stockMonsters != null)
		{
			foreach (MonsterData current2 in stockMonsters)
			{
				list.Add(current2);
			}
		}
		return list;
	}

	/// <summary>
	/// saveProcAnimals0 through saveProcAnimals5 split saveProcAnimals into one step per file. Only
	/// saveProcAnimals5 clears the animal change flag, so it must run after the other five for them
	/// to see the flag still set.
	/// </summary>
	private static bool saveProcAnimals0()
	{
		if (AnimalData.IsChanged || !WorldData.alreadySavedVersion)
		{
			List<AnimalData> saveMonsterList = WorldData.getSaveMonsterList();
			if (!WorldData.saveAnimalsToStream(WorldData.fileNameAnimal0, saveMonsterList))
			{
				return false;
			}
		}
		return true;
	}

	private static bool saveProcAnimals1()
	{
		if (AnimalData.IsChanged || !WorldData.alreadySavedVersion)
		{
			List<AnimalData> list = new List<AnimalData>();
			foreach (AnimalData current in WorldData.DictAnimals.Values)
			{
				if (current.IsHuman && current.IsFemale && current.GetHuman.IsAdult && !current.GetHuman.IsFighter)
				{
					list.Add(current);
				}
			}
			WorldData.updateSumSave(list);
			if (!WorldData.saveAnimalsToStream(WorldData.fileNameAnimal1, list))
			{
				return false;
			}
		}
		return true;
	}

	private static bool saveProcAnimals2()
	{
		if (AnimalData.IsChanged || !WorldData.alreadySavedVersion)
		{
			List<AnimalData> list = new List<AnimalData>();
			foreach (AnimalData current in WorldData.DictAnimals.Values)
			{
				if (current.IsHuman && current.IsMale && current.GetHuman.IsAdult && !current.GetHuman.IsFighter)
				{
					list.Add(current);
				}
			}
			WorldData.updateSumSave(list);
			if (!WorldData.saveAnimalsToStream(WorldData.fileNameAnimal2, list))
			{
				return false;
			}
		}
		return true;
	}

	private static bool saveProcAnimals3()
	{
		if (AnimalData.IsChanged || !WorldData.alreadySavedVersion)
		{
			List<AnimalData> list = new List<AnimalData>();
			foreach (AnimalData current in WorldData.DictAnimals.Values)
			{
				if (current.IsHuman && current.IsFemale && !current.GetHuman.IsAdult)
				{
					list.Add(current);
				}
			}
			WorldData.updateSumSave(list);
			if (!WorldData.saveAnimalsToStream(WorldData.fileNameAnimal3, list))
			{
				return false;
			}
		}
		return true;
	}

	private static bool saveProcAnimals4()
	{
		if (AnimalData.IsChanged || !WorldData.alreadySavedVersion)
		{
			List<AnimalData> list = new List<AnimalData>();
			foreach (AnimalData current in WorldData.DictAnimals.Values)
			{
				if (current.IsHuman && current.IsMale && !current.GetHuman.IsAdult)
				{
					list.Add(current);
				}
			}
			WorldData.updateSumSave(list);
			if (!WorldData.saveAnimalsToStream(WorldData.fileNameAnimal4, list))
			{
				return false;
			}
		}
		return true;
	}

	private static bool saveProcAnimals5()
	{
		if (AnimalData.IsChanged || !WorldData.alreadySavedVersion)
		{
			List<AnimalData> list = new List<AnimalData>();
			foreach (AnimalData current in WorldData.DictAnimals.Values)
			{
				if (current.IsHuman && current.GetHuman.IsAdult && current.GetHuman.IsFighter)
				{
					list.Add(current);
				}
			}
			WorldData.updateSumSave(list);
			if (WorldData.saveAnimalsToStream(WorldData.fileNameAnimal5, list))
			{
				AnimalData.ChangeCancel(true);
			}
			else
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Calls UpdateSum only on living humans; a null or empty list does nothing.
	/// </summary>
	private static void updateSumSave(List<AnimalData> list)
	{
		if (list != null && list.Count > 0)
		{
			foreach (AnimalData current in list)
			{
				if (current.IsHuman && current.IsLiving)
				{
					current.GetHuman.UpdateSum();
				}
			}
		}
	}

	private static bool saveProcActive()
	{
		// The local PC save is deleted every time this step runs, even when the active list is
		// unchanged and nothing is written.
		GameSystem.Instance.FileManager.DeleteLocalSavePC();
		if (WorldData.isChangeActiveList || !WorldData.alreadySavedVersion)
		{
			if (WorldData.saveListActiveAnimals())
			{
				WorldData.isChangeActiveList = false;
			}
			else
			{
				return false;
			}
		}
		return true;
	}

	private static bool saveProcFarm()
	{
		// Farm and garden share one file, so a change to either rewrites both, and both flags are
		// cleared on success.
		if (FarmDatas.IsChanged || GardenData.IsChanged || !WorldData.alreadySavedVersion)
		{
			bool flag = false;
			if (SaveManager.CreateOpen(WorldData.fileNameGarden))
			{
				FarmDatas.SaveToStream();
				SaveManager.CloseSave();
				flag = true;
			}
			if (flag)
			{
				GardenData.ChangeCancel();
				FarmDatas.IsChanged = false;
			}
			else
			{
				return false;
			}
		}
		return true;
	}

	private static bool saveProcDrop()
	{
		// DropData.Save receives the force flag and does its own file handling; the drop change
		// flag is not cleared here.
		bool forceSave = !WorldData.alreadySavedVersion;
		if (DropData.IsChanged || forceSave)
		{
			if (!DropData.Save(forceSave))
			{
				return false;
			}
		}
		return true;
	}

	private static bool saveProcDungeon()
	{
		if (DungeonPartys.IsChanged || !WorldData.alreadySavedVersion)
		{
			bool flag = false;
			if (SaveManager.CreateOpen(WorldData.fileNameParty))
			{
				DungeonPartys.SaveToStream();
				SaveManager.CloseSave();
				flag = true;
			}
			if (flag)
			{
				DungeonPartys.IsChanged = false;
			}
			else
			{
				return false;
			}
		}
		return true;
	}

	private static bool saveProcWedding()
	{
		if (WeddingSchedules.IsChanged || !WorldData.alreadySavedVersion)
		{
			bool flag = false;
			if (SaveManager.CreateOpen(WorldData.fileNameWedding))
			{
				WeddingSchedules.SaveToStream();
				SaveManager.CloseSave();
				flag = true;
			}
			if (flag)
			{
				WeddingSchedules.IsChanged = false;
			}
			else
			{
				return false;
			}
		}
		return true;
	}

	private static bool saveProcWeather()
	{
		if (WorldData.changedWeather || !WorldData.alreadySavedVersion)
		{
			// Unlike the other steps, the flag is cleared before the file is opened, so it is
			// false afterwards whether or not the write succeeds.
			WorldData.changedWeather = false;
			bool flag = false;
			if (SaveManager.CreateOpen(WorldData.fileNameWeather))
			{
				// Layout is an int count, then for each zone a byte key followed by its weather
				// record.
				SaveManager.Write(WorldData.Weathers.Count);
				foreach (KeyValuePair<AreaData.WeatherZone, WeatherData> current in WorldData.Weathers)
				{
					SaveManager.Write((byte)current.Key);
					current.Value.SaveToStream();
				}
				SaveManager.CloseSave();
				flag = true;
			}
			if (flag)
			{
				return true;
			}
			return false;
		}
		return true;
	}

	private static bool saveProcTutorial()
	{
		if (TutorialInfo.IsChanged || !WorldData.alreadySavedVersion)
		{
			bool flag = false;
			if (SaveManager.CreateOpen(WorldData.fileNameTutorial))
			{
				TutorialInfo.SaveToStream();
				SaveManager.CloseSave();
				flag = true;
			}
			if (flag)
			{
				TutorialInfo.IsChanged = false;
			}
			else
			{
				return false;
			}
		}
		return true;
	}

	private static bool saveProcTelop()
	{
		if (TelopMessages.IsChanged || !WorldData.alreadySavedVersion)
		{
			bool flag = false;
			if (SaveManager.CreateOpen(WorldData.fileNameTelop))
			{
				TelopMessages.SaveToStream();
				SaveManager.CloseSave();
				flag = true;
			}
			if (flag)
			{
				TelopMessages.IsChanged = false;
			}
			else
			{
				return false;
			}
		}
		return true;
	}

	private static bool saveProcBattle()
	{
		if (BattleData.IsChanged || !WorldData.alreadySavedVersion)
		{
			bool flag = false;
			if (SaveManager.CreateOpen(WorldData.fileNameBattle))
			{
				// Layout is a ushort count, then per slot a bool marking whether a battle is
				// present and, if so, its record. Null slots are kept as false markers, so slot
				// positions are kept in the file.
				SaveManager.Write((ushort)WorldData.ListBattles.Count);
				for (int i = 0; i < WorldData.ListBattles.Count; i++)
				{
					if (WorldData.ListBattles[i] != null)
					{
						SaveManager.Write(true);
						WorldData.ListBattles[i].SaveToStream();
					}
					else
					{
						SaveManager.Write(false);
					}
				}
				SaveManager.CloseSave();
				flag = true;
			}
			if (flag)
			{
				BattleData.IsChanged = false;
			}
			else
			{
				return false;
			}
		}
		return true;
	}

	private static bool saveProcAchievement()
	{
		if (Achievement.IsChanged || !WorldData.alreadySavedVersion)
		{
			bool flag = false;
			if (SaveManager.CreateOpen(WorldData.fileNameAchievement))
			{
				Achievement.SaveToStream();
				SaveManager.CloseSave();
				flag = true;
			}
			if (flag)
			{
				Achievement.IsChanged = false;
			}
			else
			{
				return false;
			}
		}
		return true;
	}

	private static bool saveProcHistory()
	{
		if (History.IsChanged || !WorldData.alreadySavedVersion)
		{
			bool flag = false;
			if (SaveManager.CreateOpen(WorldData.fileNameHistory))
			{
				History.SaveToStream();
				SaveManager.CloseSave();
				flag = true;
			}
			if (flag)
			{
				History.IsChanged = false;
			}
			else
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Gates both Save and saveBlock. changeFreeHouse and FarmDatas.IsChanged are not among these
	/// flags, so a change to only those is written alongside some change listed here.
	/// </summary>
	public static bool IsNeedSave()
	{
		return FamilyData.IsChanged || Companys.IsChanged || AnimalData.IsChanged || GardenData.IsChanged || ProfileData.IsChanged || WorldData.changedWeather || WeddingSchedules.IsChanged || DungeonPartys.IsChanged || TutorialInfo.IsChanged || TelopMessages.IsChanged || BattleData.IsChanged || Achievement.IsChanged || History.IsChanged || WorldData.isChangeActiveList || DropData.IsChanged || SaveData.IsChanged;
	}

	public static string localPcSaveFileName
	{
		get
		{
			// Same name that SaveFilePC passes to saveAnimalsToStream as a literal.
			return "pc_autosave_d";
		}
	}

	/// <summary>
	/// Reads the local save either as a stream or as a compressed object that is cast to a list of
	/// animals. Entries marked IsStockSave move to SaveData.StockMonsters and are dropped from
	/// DictAnimals by id. The rest are added back through AddAnimal, and the human caches are
	/// cleared so later lookups rebuild them. It returns true even when nothing was loaded; in that
	/// case StockMonsters is left as it was.
	/// </summary>
	private static bool loadPC(bool streamFormat)
	{
		List<AnimalData> list;
		if (streamFormat)
		{
			list = WorldData.loadAnimalsFromStream(WorldData.localPcSaveFileName);
		}
		else
		{
			object obj = GameSystem.Instance.FileManager.ReadCompressObj(WorldData.localPcSaveFileName, true);
			if (obj != null)
			{
				list = (List<AnimalData>)obj;
			}
			else
			{
				list = null;
			}
		}
		if (list != null && list.Count > 0)
		{
			List<AnimalData> list2 = list.FindAll((AnimalData m) => m.IsStockSave);
			if (list2 != null && list2.Count > 0)
			{
				List<MonsterData> list3 = new List<MonsterData>();
				foreach (AnimalData current in list2)
				{
					list3.Add(current.GetMonster);
				}
				list.RemoveAll((AnimalData m) => m.IsStockSave);
				foreach (AnimalData current2 in list2)
				{
					WorldData.DictAnimals.Remove(current2.AnimalId);
				}
				SaveData.StockMonsters = list3;
			}
			else
			{
				SaveData.StockMonsters = null;
			}
			foreach (AnimalData current3 in list)
			{
				WorldData.AddAnimal(current3);
			}
			list = null;
			WorldData.cachePlayer = null;
			WorldData.cacheHuman = null;
			Companys.CleanupListHuman();
		}
		return true;
	}

	/// <summary>
	/// Returns false only when a living human who is the player fails TestSum; failures by other
	/// humans are ignored.
	/// </summary>
	private static bool testLoadSumList(Dictionary<uint, AnimalData> list)
	{
		if (list != null && list.Count > 0)
		{
			foreach (AnimalData current in list.Values)
			{
				if (current.IsHuman && current.IsLiving && !current.GetHuman.TestSum() && current.IsPlayer)
				{
					return false;
				}
			}
		}
		return true;
	}

	public static bool IsDisableSimpleSavePC
	{
		get
		{
			return WorldData.isDisableSimpleSavePC;
		}
	}

	/// <summary>
	/// Runs after a full save succeeds: the local PC file is deleted and the light save path is
	/// allowed again.
	/// </summary>
	public static void OkSimpleCB()
	{
		GameSystem.Instance.FileManager.DeleteLocalSavePC();
		WorldData.isDisableSimpleSavePC = false;
	}

	public static void SetDisableSimleSavePC()
	{
		WorldData.isDisableSimpleSavePC = true;
	}

	/// <summary>
	/// Returns false without saving during the daily-angel state or before the game day starts. A
	/// blocking call returns the save result directly. A non-blocking call starts a process through
	/// GameSystem and returns false at once.
	/// </summary>
	public static bool SavePC(bool block = false, bool show = true)
	{
		if (WorldData.IsDailyAngel)
		{
			return false;
		}
		if (SaveData.Today.IsBeforeStart)
		{
			return false;
		}
		// Families, companies and profiles have no step in the light local save, so a change to
		// any of them forces full saves until OkSimpleCB runs.
		if (FamilyData.IsChanged || Companys.IsChanged || ProfileData.IsChanged)
		{
			WorldData.SetDisableSimleSavePC();
		}
		if (block)
		{
			if (WorldData.IsDisableSimpleSavePC)
			{
				return WorldData.Save();
			}
			return WorldData.saveBlock(WorldData.functionsLocalSavePC);
		}
		else
		{
			if (WorldData.IsDisableSimpleSavePC)
			{
				GameSystem gameSystem = GameSystem.Instance;
				// OkSimpleCB is the success callback, so simple saving is re-enabled only after
				// the full save completes.
				gameSystem.StartSaveProc(new GameSystem.SaveSuccessCB(WorldData.OkSimpleCB), null, false, show);
			}
			else
			{
				GameSystem.Instance.StartLocalSavePcProc(show);
			}
			return false;
		}
	}

	public static string KeySaveDungeonId
	{
		get
		{
			return "EventDungeonId";
		}
	}

	/// <summary>
	/// Before the game day starts it returns false. Otherwise, while simple saves are disabled it
	/// runs a full Save; if not, it runs only the dungeon step list.
	/// </summary>
	public static bool SaveDungeon()
	{
		if (SaveData.Today.IsBeforeStart)
		{
			return false;
		}
		if (WorldData.IsDisableSimpleSavePC)
		{
			return WorldData.Save();
		}
		return WorldData.saveBlock(WorldData.functionsDungeonSaveProc);
	}

	public static bool SaveBattle()
	{
		if (SaveData.Today.IsBeforeStart)
		{
			return false;
		}
		if (WorldData.IsDisableSimpleSavePC)
		{
			return WorldData.Save();
		}
		return WorldData.saveBlock(WorldData.functionsBattleSaveProc);
	}

	/// <summary>
	/// Runs the given step delegates in order inside one save pass and stops at the first failure.
	/// A null entry counts as a failure. When nothing needs saving, nothing is written and the
	/// method returns true.
	/// </summary>
	private static bool saveBlock(WorldData.funcSaveProc[] listFunc)
	{
		if (GameSystem.Instance.IsNowSaving)
		{
			return false;
		}
		bool flag = true;
		if (WorldData.IsNeedSave())
		{
			WorldData.SaveProcInitialyze(false);
			foreach (WorldData.funcSaveProc funcSaveProc in listFunc)
			{
				if (funcSaveProc != null)
				{
					flag = funcSaveProc();
				}
				else
				{
					flag = false;
				}
				if (!flag)
				{
					// Bumping the counter makes SaveProcFinalyze see saveTempBegin !=
					// saveTempCheck and skip FinalyzeSaveTemp for this failed pass.
					WorldData.saveTempCheck++;
					break;
				}
			}
			WorldData.SaveProcFinalyze(false, false);
			if (flag)
			{
				WorldData.alreadySavedVersion = true;
			}
		}
		return flag;
	}

	/// <summary>
	/// Same loop as saveBlock over the full step list. On success, including the case where nothing
	/// needed saving, it also calls OkSimpleCB, which deletes the local PC save and re-enables
	/// simple saves.
	/// </summary>
	public static bool Save()
	{
		if (GameSystem.Instance.IsNowSaving)
		{
			return false;
		}
		bool flag = true;
		if (WorldData.IsNeedSave())
		{
			WorldData.SaveProcInitialyze(false);
			foreach (WorldData.funcSaveProc funcSaveProc in WorldData.functionsSaveProc)
			{
				if (funcSaveProc != null)
				{
					flag = funcSaveProc();
				}
				else
				{
					flag = false;
				}
				if (!flag)
				{
					WorldData.saveTempCheck++;
					break;
				}
			}
			WorldData.SaveProcFinalyze(false, false);
			if (flag)
			{
				WorldData.alreadySavedVersion = true;
			}
		}
		if (flag)
		{
			WorldData.OkSimpleCB();
		}
		return flag;
	}

	/// <summary>
	/// Returns a new list of living, non-hidden animals whose current area matches through
	/// AreaNameExt.IsEqual.
	/// </summary>
	public static List<AnimalData> GetAreaAnimals(AreaName area)
	{
		List<AnimalData> list = new List<AnimalData>();
		foreach (AnimalData current in WorldData.DictAnimals.Values)
		{
			if (AreaNameExt.IsEqual(current.NowArea, area) && !current.IsHide && current.IsLiving)
			{
				list.Add(current);
			}
		}
		return list;
	}

	public static List<AnimalData> GetDungeonWaitFreeAnimals(AreaName area)
	{
		List<AnimalData> areaAnimals = WorldData.GetAreaAnimals(area);
		if (areaAnimals != null)
		{
			// Removes animals that are in a dungeon or are PvP enemies from the area list.
			return areaAnimals.FindAll((AnimalData f) => !f.IsDungeon && !f.IsEnemyPvP);
		}
		return null;
	}

	public static List<PartyManager.PartyData> GetDungeonWaitParty(AreaName area)
	{
		return DungeonPartys.ReadyList(area);
	}

	/// <summary>
	/// Builds a new list on every read, with Lada animals in any state, alive or not.
	/// </summary>
	public static List<AnimalData> GetLadaListAll
	{
		get
		{
			List<AnimalData> list = new List<AnimalData>();
			foreach (AnimalData current in WorldData.DictAnimals.Values)
			{
				if (current.Tribe == AnimalData.TribeCode.Lada)
				{
					list.Add(current);
				}
			}
			return list;
		}
	}

	public static List<AnimalData> GetLadaListArea(AreaName area)
	{
		List<AnimalData> list = new List<AnimalData>();
		foreach (AnimalData current in WorldData.DictAnimals.Values)
		{
			if (current.Tribe == AnimalData.TribeCode.Lada && AreaNameExt.IsEqual(current.NowArea, area))
			{
				list.Add(current);
			}
		}
		return list;
	}

	public static List<AnimalData> GetMofuListArea(AreaName area)
	{
		List<AnimalData> list = new List<AnimalData>();
		foreach (AnimalData current in WorldData.DictAnimals.Values)
		{
			if (current.Tribe == AnimalData.TribeCode.Mofu && AreaNameExt.IsEqual(current.NowArea, area))
			{
				list.Add(current);
			}
		}
		return list;
	}

	public static List<AnimalData> CurrentAreaAnimals
	{
		get
		{
			return WorldData.currentAreaAnimals;
		}
	}

	/// <summary>
	/// True for a human that is a fetus, or for a non-human that is hidden; false for null. It
	/// keeps such animals out of the wait-draw list.
	/// </summary>
	private static bool testFetus(AnimalData ad)
	{
		if (ad != null)
		{
			HumanData humanData = ad.GetHuman;
			if (humanData != null)
			{
				if (humanData.IsFetus)
				{
					return true;
				}
			}
			else if (ad.IsHide)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Adds the animal at most once, by AnimalId, and resets its auto-hello when it is newly added.
	/// The wait-draw check runs even when the animal was already present. It queues an animal that
	/// is not in view, that testFetus rejects, and that is not already queued.
	/// </summary>
	public static void AppendCurrentAreaAnimals(AnimalData man)
	{
		if (WorldData.currentAreaAnimals.FindIndex((AnimalData a) => a.AnimalId == man.AnimalId) < 0)
		{
			WorldData.currentAreaAnimals.Add(man);
			HumanData humanData = man.GetHuman;
			if (humanData != null)
			{
				humanData.CleanAutoHello();
			}
		}
		if (!man.IsView && WorldData.listWaitDraw != null && !WorldData.testFetus(man) && WorldData.listWaitDraw.FindIndex((AnimalData a) => a.AnimalId == man.AnimalId) < 0)
		{
			WorldData.listWaitDraw.Add(man);
		}
	}

	public static void DeleteCurrentAreaAnimals(AnimalData man)
	{
		try
		{
			// Any exception from Remove is swallowed, and the auto-hello reset below still runs.
			WorldData.currentAreaAnimals.Remove(man);
		}
		catch
		{
		}
		HumanData humanData = man.GetHuman;
		if (humanData != null)
		{
			humanData.CleanAutoHello();
		}
	}

	public static ProfileData FindProfile(uint manId)
	{
		if (WorldData.DicProfiles.ContainsKey(manId))
		{
			return WorldData.DicProfiles[manId];
		}
		return null;
	}

	public static FamilyData FindFamily(uint famId)
	{
		for (int i = 0; i < WorldData.ListFamilys.Count; i++)
		{
			FamilyData familyData = WorldData.ListFamilys[i];
			if (familyData != null && familyData.FamilyId == famId)
			{
				return familyData;
			}
		}
		return null;
	}

	/// <summary>
	/// Families where the human is in the parent zone are searched first; only if none matches are
	/// the child zones searched.
	/// </summary>
	public static FamilyData ScanFamilyByHumanID(uint manId)
	{
		FamilyData familyData = WorldData.ListFamilys.Find((FamilyData p) => p.IsParentZone(manId));
		if (familyData != null)
		{
			return familyData;
		}
		return WorldData.ListFamilys.Find((FamilyData c) => c.IsChildZone(manId));
	}

	public static AnimalData FindAnimal(uint animalId)
	{
		if (animalId != 0u)
		{
			return (!WorldData.DictAnimals.ContainsKey(animalId)) ? null : WorldData.DictAnimals[animalId];
		}
		return null;
	}

	public static AnimalData FindSteward(StewardData.Group group)
	{
		foreach (AnimalData current in WorldData.DictAnimals.Values)
		{
			if (current.IsSteward && current.GetSteward.Company == group)
			{
				return current;
			}
		}
		return null;
	}

	/// <summary>
	/// Reuses cacheHuman on a matching id, but returns it only if it is living and not hidden. On a
	/// miss it looks up the profile, stores its LifeData in the cache, and then applies the same
	/// living and not-hidden test.
	/// </summary>
	public static HumanData FindLifeHuman(uint animalId)
	{
		if (animalId != 0u)
		{
			if (WorldData.cacheHuman != null && WorldData.cacheHuman.ManId == animalId)
			{
				if (WorldData.cacheHuman.IsLiving && !WorldData.cacheHuman.IsHide)
				{
					return WorldData.cacheHuman;
				}
				return null;
			}
			else
			{
				ProfileData profileData = WorldData.FindProfile(animalId);
				if (profileData != null && profileData.IsLiving)
				{
					WorldData.cacheHuman = profileData.LifeData;
					if (WorldData.cacheHuman != null && WorldData.cacheHuman.IsLiving && !WorldData.cacheHuman.IsHide)
					{
						return WorldData.cacheHuman;
					}
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Looks in Companys first, then in DictAnimals for a human with that id. The cache is
	/// overwritten on every miss, so a failed lookup leaves cacheHuman null.
	/// </summary>
	public static HumanData FindHuman(uint animalId)
	{
		if (animalId != 0u)
		{
			if (WorldData.cacheHuman != null && WorldData.cacheHuman.ManId == animalId)
			{
				return WorldData.cacheHuman;
			}
			WorldData.cacheHuman = Companys.FindHuman(animalId);
			if (WorldData.cacheHuman == null)
			{
				AnimalData animalData = WorldData.FindAnimal(animalId);
				if (animalData != null && animalData.IsHuman)
				{
					WorldData.cacheHuman = animalData.GetHuman;
				}
			}
			return WorldData.cacheHuman;
		}
		return null;
	}

	public static HumanData PlayerData
	{
		get
		{
			// The cache is checked against the current PlayerId, so a change of player id forces a
			// fresh lookup.
			if (WorldData.cachePlayer == null || WorldData.cachePlayer.ManId != HumanData.PlayerId)
			{
				WorldData.cachePlayer = WorldData.FindHuman(HumanData.PlayerId);
			}
			return WorldData.cachePlayer;
		}
	}

	/// <summary>
	/// Checks every human in Companys, dead or hidden included, by exact and case-sensitive match.
	/// </summary>
	public static bool IsAlreadyUsedFirstName(string name)
	{
		foreach (HumanData current in Companys.DictHumans.Values)
		{
			if (current.Name.Equals(name))
			{
				return true;
			}
		}
		return false;
	}

	public static bool IsAlreadyUsedFamilyName(string name)
	{
		foreach (HumanData current in Companys.DictHumans.Values)
		{
			if (current.FamilyName.Equals(name))
			{
				return true;
			}
		}
		return false;
	}

	public static List<HumanData> GetHumans()
	{
		List<HumanData> list = new List<HumanData>();
		foreach (HumanData current in Companys.DictHumans.Values)
		{
			if (current.IsLiving && !current.IsFetus && !current.IsHide && !current.IsEnemyPvP)
			{
				list.Add(current);
			}
		}
		return list;
	}

	/// <summary>
	/// With English settings the match ignores case by upper-casing both sides; for example, "an"
	/// finds "Hannah". Other languages use a case-sensitive Contains. An empty or null word returns
	/// GetHumans. That result also leaves out PvP enemies, which a name search does not filter.
	/// </summary>
	public static List<HumanData> GetHumansFromName(string word)
	{
		if (!string.IsNullOrEmpty(word))
		{
			List<HumanData> list = new List<HumanData>();
			if (LanguageSettings.IsEnglish)
			{
				foreach (HumanData current in Companys.DictHumans.Values)
				{
					if (current.IsLiving && !current.IsFetus && !current.IsHide)
					{
						if (current.Name.ToUpper().Contains(word.ToUpper()) || current.FamilyName.ToUpper().Contains(word.ToUpper()))
						{
							list.Add(current);
						}
					}
				}
			}
			else
			{
				foreach (HumanData current2 in Companys.DictHumans.Values)
				{
					if (current2.IsLiving && !current2.IsFetus && !current2.IsHide)
					{
						if (current2.Name.Contains(word) || current2.FamilyName.Contains(word))
						{
							list.Add(current2);
						}
					}
				}
			}
			return list;
		}
		else
		{
			return WorldData.GetHumans();
		}
	}

	public static List<HumanData> GetHumansFromHomeCategory(AreaData.HomeCategory category)
	{
		List<HumanData> list = new List<HumanData>();
		foreach (HumanData current in Companys.DictHumans.Values)
		{
			if (current.IsLiving && !current.IsFetus && !current.IsHide && !current.IsEnemyPvP && AreaData.GetHomeKeyword(current.HomeArea) == category)
			{
				list.Add(current);
			}
		}
		return list;
	}

	/// <summary>
	/// Sorts the given list in place and returns the same instance. An order with no registered
	/// delegate throws inside the try, and the list is returned as it is.
	/// </summary>
	public static List<HumanData> SortHuman(WorldData.SortType order, List<HumanData> list)
	{
		try
		{
			WorldData.DelegateSort dic = WorldData.dicSortDelegate[order];
			list.Sort((HumanData x, HumanData y) => dic(x, y));
		}
		catch (Exception)
		{
		}
		return list;
	}

	/// <summary>
	/// Builds the free-house list on first use from enabled home areas, sorted by rising HomePrice,
	/// and marks it for saving. When the list is empty it asks remakeAreaFreeHouseNormal to refill
	/// it and reads again, or returns AreaName.unknown if that fails.
	/// </summary>
	private static AreaName freeHouse
	{
		get
		{
			if (WorldData.areaFreeHouseNormal == null)
			{
				WorldData.areaFreeHouseNormal = new List<AreaName>();
				foreach (AreaName areaName in AreaData.HomeAreas)
				{
					if (AreaNameExt.IsEnable(areaName))
					{
						WorldData.areaFreeHouseNormal.Add(areaName);
					}
				}
				WorldData.areaFreeHouseNormal.Sort(delegate(AreaName x, AreaName y)
				{
					int num = AreaData.HomePrice(x, null);
					return num - AreaData.HomePrice(y, null);
				});
				WorldData.changeFreeHouse = true;
			}
			if (WorldData.areaFreeHouseNormal.Count <= 0)
			{
				if (WorldData.remakeAreaFreeHouseNormal())
				{
					WorldData.changeFreeHouse = true;
					return WorldData.freeHouse;
				}
				return AreaName.unknown;
			}
			else
			{
				int count = WorldData.scanPriceCount(WorldData.areaFreeHouseNormal);
				// The integer Range excludes its upper bound, so a count of 3 picks index 0, 1 or
				// 2 from the list.
				int index = UnityEngine.Random.Range(0, count);
				AreaName result = WorldData.areaFreeHouseNormal[index];
				return result;
			}
		}
	}
}
