/*
 * Holds several independent pieces of static world state on WorldData: the day's judges drawn from
 * knights and strikers, a queue of active animals that is rebuilt, sorted, consumed and saved or
 * loaded by id, gift-check times, a boost timer scaled against one hour, a snapshot of a replaced
 * player character, funeral and wedding participant lookups, and small counters. Many members
 * cache lazily: a static field left null or negative is rebuilt on its next read and cleared by a
 * matching reset method. Callers must therefore call that reset when the data underneath changes.
 * GetActiveAnimal, RemoveActiveList, CountActiveAnimals and the save and load pair share
 * listActiveAnimals, and isChangeActiveList is set when the queue changes and cleared when it is
 * saved.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public static partial class WorldData {
    #region World

    /// <summary>
    /// Picks and caches a knight judge. With 8 or more knights the scan starts at (int)tod % 4,
    /// otherwise at 0, and takes the first living knight who passes testJudge and is not a Limit
    /// fighter today. For example, with 10 knights and a game value of 6, the scan starts at knight
    /// 2. If no game is set or nobody qualifies, the cache stays null and the scan runs again on
    /// the next read.
    /// </summary>
    public static HumanData GetJudgeB {
        get {
            if((cacheJudgeB == null)) {
                var lk = Companys.Knights.ListKnights.Count;
                var tod = Companys.Knights.GetTodayGame(CompanyKnight.Category.Choose);
                if(tod != TournamentData.Index.Unknown) {
                    var offset = lk < 8 ? 0 : (int)tod % 4;
                    // The loop does not wrap, so knights before the offset are never tried.
                    for(int i = offset ; i < lk ; i++) {
                        var kni = Companys.Knights.ListKnights[i];
                        if(kni == null || !kni.IsLiving || Companys.Knights.IsTodayFighter(kni, CompanyKnight.Category.Limit) || !testJudge(kni)) {
                            continue;
                        }
                        cacheJudgeB = kni;
                        break;
                    }
                }
            }
            return cacheJudgeB;
        }
    }

    /// <summary>
    /// Uses the same selection as GetJudgeB, but for the game on the given day and without caching.
    /// </summary>
    public static HumanData ViewJudgeB(int day) {
        var lk = Companys.Knights.ListKnights.Count;
        var tod = Companys.Knights.GetTargetGame(CompanyKnight.Category.Choose, day);
        if(tod != TournamentData.Index.Unknown) {
            var offset = lk < 8 ? 0 : (int)tod % 4;
            for(int i = offset ; i < lk ; i++) {
                var kni = Companys.Knights.ListKnights[i];
                if(kni == null || !kni.IsLiving || Companys.Knights.IsTodayFighter(kni, CompanyKnight.Category.Limit) || !testJudge(kni)) {
                    continue;
                }
                return kni;
            }
        }
        return null;
    }

    /// <summary>
    /// Picks and caches a striker judge from living adult strikers who are not PvP enemies, pass
    /// testJudge and are not the leader. The candidates are sorted by AgeDescendingSortFunc. Up to
    /// four are chosen, honorary strikers first in sorted order, then the others fill the remaining
    /// slots. The judge rotates with the match number; an Unknown match leaves the cache null.
    /// </summary>
    public static HumanData GetJudgeC {
        get {
            if((cacheJudgeC == null)) {
                List<HumanData> lhd = new List<HumanData>();
                foreach(HumanData hd in Companys.DictHumans.Values) {
                    if(hd.IsLiving && hd.IsAdult && !hd.IsEnemyPvP && hd.Company == HumanData.Group.Striker && testJudge(hd) && !Companys.Strikers.IsLeader(hd)) {
                        lhd.Add(hd);
                    }
                }
                if(lhd != null) {
                    List<HumanData> lhdJ = new List<HumanData>();
                    lhd.Sort(HumanListPanel.AgeDescendingSortFunc);
                    foreach(HumanData hd in lhd) {
                        // The cap of four covers both passes together.
                        if(lhdJ.Count >= 4) {
                            break;
                        }
                        if(hd.CurrentJob == JobTitle.Index.StrikerHonorary) {
                            lhdJ.Add(hd);
                        }
                    }
                    foreach(HumanData hd in lhd) {
                        if(lhdJ.Count >= 4) {
                            break;
                        }
                        // Skips honorary strikers already taken in the first pass, so no one is
                        // listed twice.
                        if(!lhdJ.Contains(hd)) {
                            lhdJ.Add(hd);
                        }
                    }
                    if(lhdJ.Count > 0) {
                        var tom = Companys.Strikers.TodayMatch;
                        if(tom != LeagueData.Matches.Unknown) {
                            // Match 1 maps to index 0. For example, match 6 with three chosen
                            // judges gives (6 - 1) % 3 = 2.
                            var idx = (((int)tom - 1) % lhdJ.Count);
                            if(lhdJ.Count > idx) {
                                cacheJudgeC = lhdJ[idx];
                            }
                        }
                    }
                }
            }
            return cacheJudgeC;
        }
    }

    /// <summary>
    /// Uses the same selection as GetJudgeC, but with the match from GetMatch(day) and without
    /// caching.
    /// </summary>
    public static HumanData ViewJudgeC(int day) {
        List<HumanData> lhd = new List<HumanData>();
        foreach(HumanData hd in Companys.DictHumans.Values) {
            if(hd.IsLiving && hd.IsAdult && !hd.IsEnemyPvP && hd.Company == HumanData.Group.Striker && testJudge(hd) && !Companys.Strikers.IsLeader(hd)) {
                lhd.Add(hd);
            }
        }
        if(lhd != null) {
            List<HumanData> lhdJ = new List<HumanData>();
            lhd.Sort(HumanListPanel.AgeDescendingSortFunc);
            foreach(HumanData hd in lhd) {
                if(lhdJ.Count >= 4) {
                    break;
                }
                if(hd.CurrentJob == JobTitle.Index.StrikerHonorary) {
                    lhdJ.Add(hd);
                }
            }
            foreach(HumanData hd in lhd) {
                if(lhdJ.Count >= 4) {
                    break;
                }
                if(!lhdJ.Contains(hd)) {
                    lhdJ.Add(hd);
                }
            }
            if(lhdJ.Count > 0) {
                var tom = Companys.Strikers.GetMatch(day);
                if(tom != LeagueData.Matches.Unknown) {
                    var idx = (((int)tom - 1) % lhdJ.Count);
                    if(lhdJ.Count > idx) {
                        return lhdJ[idx];
                    }
                }
            }
        }
        return null;
    }

    #endregion

    #region 法務局 一時退避

	/// <summary>
	/// Only stores the area in newJobHouse.
	/// </summary>
	public static void PushJobHousePC(AreaName jobHouse) {
		newJobHouse = jobHouse;
	}

	#endregion

	#region ActiveAnimal List

	/// <summary>
	/// Returns the queue length while entries remain; once the queue is null or empty, it falls
	/// back to AnimalsCount.
	/// </summary>
	public static int CountActiveAnimals() {
		int ret = 0;
		if( listActiveAnimals != null) {
			ret = listActiveAnimals.Count;
			if(ret > 0) {
				return ret;
			}
		}
		return AnimalsCount;
	}

	/// <summary>
	/// Drops the cached human list so the next PeekActiveHuman rebuilds it, and also marks the Mofu
	/// count as stale.
	/// </summary>
	public static void CleanInchikiList() {
		listInchikiNPC = null;
		ResetCountMofu();
	}

	/// <summary>
	/// Returns a random living adult who is neither a traveler nor a PvP enemy, from a list built
	/// lazily from DictHumans. No list is built before the day starts or when there are no humans,
	/// and then null is returned. Picks are not removed, so the same human can come back until
	/// CleanInchikiList is called.
	/// </summary>
	public static HumanData PeekActiveHuman() {
		if(listInchikiNPC == null || listInchikiNPC.Count == 0) {
			if(!SaveData.Today.IsBeforeStart) {
				if(Companys != null && Companys.DictHumans != null && Companys.DictHumans.Count > 0) {
					listInchikiNPC = new List<HumanData>();
					foreach(HumanData human in Companys.DictHumans.Values) {
						if(human.IsLiving && human.IsAdult && !human.IsTraveler && !human.IsEnemyPvP) {
							listInchikiNPC.Add(human);
						}
					}
				}
			}
		}
		if(listInchikiNPC != null && listInchikiNPC.Count > 0) {
			// Unity's integer Random.Range excludes its upper bound, so the index stays within the
			// list.
			return listInchikiNPC[UnityEngine.Random.Range(0, listInchikiNPC.Count)];
		}
		return null;
	}

	/// <summary>
	/// Removes every queued entry with the same AnimalId, but only when the given animal has IsView
	/// set.
	/// </summary>
	public static void RemoveActiveList(AnimalData mob) {
		if(mob != null && listActiveAnimals != null && listActiveAnimals.Count > 0 && mob.IsView) {
			listActiveAnimals.RemoveAll(r => r.AnimalId == mob.AnimalId);
		}
	}

	/// <summary>
	/// Pops from the front of the queue and returns the first animal that is living, not hidden and
	/// not in an event. Animals it skips are discarded for this round. An empty queue is refilled
	/// from DictAnimals and sorted, and the outer loop runs twice, so one refill can happen within
	/// a single call. Returns null if PlayerData or DictAnimals is null, or if nothing qualifies
	/// after both passes.
	/// </summary>
	public static AnimalData GetActiveAnimal() {
		if(PlayerData != null && DictAnimals != null) {
			for(int j = 0 ; j < 2 ; j++) {
				if((listActiveAnimals == null || listActiveAnimals.Count == 0)) {
					listActiveAnimals = new List<AnimalData>();
					if(AnimalsCount > 0) {
						foreach(AnimalData animal in DictAnimals.Values) {
							listActiveAnimals.Add(animal);
						}
					}
					sortListActiveAnimals();
				}
				while(listActiveAnimals != null && listActiveAnimals.Count > 0) {
					// Every pop changes the queue, so it is flagged for saving.
					isChangeActiveList = true;
					AnimalData mob = (AnimalData)listActiveAnimals[0];
					listActiveAnimals.RemoveAt(0);
					if(mob.IsLiving && !mob.IsHide && !mob.IsEvent) {
						return mob;
					}
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Reorders the queue into four bands and keeps the original order within each band: the
	/// player's animal, then animals passing TestPreference(animal, true), then animals in the
	/// player's current area, then the rest. For example, [A (other area), P (player), B (same
	/// area)] becomes [P, B, A]. This reads PlayerData.NowArea, so PlayerData must be non-null.
	/// </summary>
	private static void sortListActiveAnimals() {
		HumanData pc = PlayerData;
		List<AnimalData>	lwk = null;
		List<AnimalData>	lok = null;
		List<AnimalData>	lmi = null;
		AnimalData pcAnimal = null;
		foreach(AnimalData animal in listActiveAnimals) {
			if(animal.IsPlayer) {
				pcAnimal = animal;
			} else if(ActionData.TestPreference(animal, true)) {
				if(lwk ==  null) {
					lwk = new List<AnimalData>();
				}
				lwk.Add(animal);
			} else if(animal.NowArea == pc.NowArea) {
				if(lok == null) {
					lok = new List<AnimalData>();
				}
				lok.Add(animal);
			} else {
				if(lmi == null) {
					lmi = new List<AnimalData>();
				}
				lmi.Add(animal);
			}
		}
		listActiveAnimals.Clear();
		if(pcAnimal != null) {
			listActiveAnimals.Add(pcAnimal);
		}
		if(lwk != null) {
			foreach(AnimalData animal in lwk) {
				listActiveAnimals.Add(animal);
			}
		}
		if(lok != null) {
			foreach(AnimalData animal in lok) {
				listActiveAnimals.Add(animal);
			}
		}
		if(lmi != null) {
			foreach(AnimalData animal in lmi) {
				listActiveAnimals.Add(animal);
			}
		}
		isChangeActiveList = true;
	}

	/// <summary>
	/// Writes the queue's AnimalIds, in queue order, to fileNameActives; a null or empty queue
	/// writes an empty list. The change flag is cleared only when the file opened, so a failed save
	/// leaves it set. Returns whether the write happened.
	/// </summary>
	private static bool saveListActiveAnimals() {
		List<uint>		lwk = new List<uint>();
		if(listActiveAnimals != null && listActiveAnimals.Count > 0) {
			foreach(AnimalData animal in listActiveAnimals) {
				lwk.Add(animal.AnimalId);
			}
		}
		bool ret = false;
		if(SaveManager.CreateOpen(fileNameActives)) {
			SaveManager.Write(lwk);
			SaveManager.CloseSave();
			ret = true;
		}
		if(ret) {
			isChangeActiveList = false;
		}
		return ret;
	}

	/// <summary>
	/// streamFormat selects the SaveManager reader. Otherwise the compressed-object reader is used. With
	/// the SaveManager reader, true is returned once the file opens, even if the list inside is
	/// empty.
	/// </summary>
	private static bool loadListActiveAnimals(bool streamFormat) {
		// Starts from an empty queue with the flag cleared, so a failed or empty load leaves a
		// queue that GetActiveAnimal will rebuild.
		listActiveAnimals = new List<AnimalData>();
		isChangeActiveList = false;
		bool ret = false;
		List<uint> lwk = null;
		if(streamFormat) {
			if(SaveManager.LoadOpen(fileNameActives, true)) {
				lwk = SaveManager.ReadListUInt();
				SaveManager.Dispose();
				ret = true;
			}
		} else {
			// This reader returns an object, which is cast back to the id list.
			object val = GameSystem.Instance.FileManager.ReadCompressObj(fileNameActives, true);
			if(val != null) {
				lwk = (List<UInt32>)val;
			}
		}
		if(lwk != null) {
			if(lwk.Count > 0) {
				// On the compressed path this is the only place ret becomes true, so an empty list
				// there returns false.
				ret = true;
				int over = lwk.Count;
				// Ids are resolved in file order; ids with no matching animal are skipped, so the
				// restored queue can be shorter than the saved list.
				foreach(uint id in lwk) {
					AnimalData animal = FindAnimal(id);
					if(animal != null) {
						listActiveAnimals.Add(animal);
					} else if(SaveData.IsStockedMonster(id)) {
						over--;
						continue;
					}
				}
			}
		}
		return ret;
	}

	#endregion

	#region Human Recover Check

	/// <summary>
	/// Forgets every recorded time, so TestNeedGiftCheck returns true for every mode until
	/// UpdateGiftCheckDate is called again.
	/// </summary>
	public static void ResetDateGiftCheck() {
		if(cacheDateGiftCheck != null) {
			cacheDateGiftCheck.Clear();
			cacheDateGiftCheck = null;
		}
	}

	/// <summary>
	/// Returns whether a check is due for the mode. It is due when no time is recorded or when the
	/// day of the month has changed. Within the same day, OfflineCheck is due when offline checking
	/// is disabled, or when offline is active with 0 seconds left. Other modes are due once the
	/// 10:00 hour is crossed: recorded 09:30 and now 10:05 gives true, while recorded 10:05 and now
	/// 15:00 gives false.
	/// </summary>
	public static bool TestNeedGiftCheck(BonusRequest.GiftMode mode) {
		if(cacheDateGiftCheck != null && cacheDateGiftCheck.ContainsKey(mode)) {
			DateTime pull = cacheDateGiftCheck[mode];
			DateTime now = GameSystem.Instance.GetNowDateTime;
			if(pull.Day != now.Day) {
				return true;
			}
			if(mode == BonusRequest.GiftMode.OfflineCheck) {
				if(OfflineData.IsCheckEnable) {
					if(OfflineData.IsOfflineActive && OfflineData.LeftFinishSec == 0) {
						return true;
					}
				} else {
					return true;
				}
			} else {
				if(pull.Hour < 10 && 10 <= now.Hour) {
					return true;
				}
			}
			return false;
		}
		return true;
	}

	/// <summary>
	/// Records now as the mode's last check time, overwriting any earlier time and creating the
	/// dictionary on first use.
	/// </summary>
	public static void UpdateGiftCheckDate(BonusRequest.GiftMode mode) {
		if(cacheDateGiftCheck == null) {
			cacheDateGiftCheck = new Dictionary<BonusRequest.GiftMode, DateTime>();
		}
		if(cacheDateGiftCheck != null) {
			cacheDateGiftCheck[mode] = GameSystem.Instance.GetNowDateTime;
		}
	}

	/// <summary>
	/// Removes only the OfflineCheck time, so that mode is due at once while other modes keep their
	/// times.
	/// </summary>
	public static void CleanOfflineCache() {
		if(cacheDateGiftCheck != null && cacheDateGiftCheck.ContainsKey(BonusRequest.GiftMode.OfflineCheck)) {
			cacheDateGiftCheck.Remove(BonusRequest.GiftMode.OfflineCheck);
		}
	}
	#endregion


	#region Boost
	
	public static bool IsBoost {
		get {
			if(LeftBoost > 0) {
				return true;
			}
			return false;
		}
	}

	/// <summary>
	/// One hour in seconds; this is the full-scale value for LeftBoost and the top-up ceiling in
	/// ResetBoost.
	/// </summary>
	private static float limitBoost { get { return 3600; } }

	/// <summary>
	/// Gives the remaining boost as a fraction of one hour, clamped to the range 0 to 1. For
	/// example, 1800 s left gives 0.5, and 7200 s left gives 1. After endOfBoost it returns 0.
	/// </summary>
	public static float LeftBoost {
		get {
			DateTime now = GameSystem.Instance.GetNowDateTime;
			if(now < endOfBoost) {
				TimeSpan diff = (endOfBoost - now);
				double sec = diff.TotalSeconds;
				if(sec > 0) {
					if(sec > limitBoost) {
						sec = limitBoost;
					}
					return (float)(sec / limitBoost);
				}
			}
			return 0;
		}
	}


	/// <summary>
	/// Applies a confirmed end time, clears the pending reqBoost, and reloads map parts when an
	/// AreaController instance exists.
	/// </summary>
	public static void SuccessBoost(DateTime res) {
		endOfBoost = res;
		reqBoost = null;
		AreaController o = AreaController.Instance;
		if(o != null) {
			o.ReloadMapParts();
		}
	}

	/// <summary>
	/// An empty string or the zero timestamp text sets endOfBoost to DateTime.MinValue, so no boost
	/// is active. Any other text goes through DateTime.Parse, which throws on text it cannot read,
	/// and then through SuccessBoost.
	/// </summary>
	public static void InitBoostCom(string valBoost) {
		if(string.IsNullOrEmpty(valBoost) || valBoost.Equals("0000-00-00 00:00:00")) {
			endOfBoost = DateTime.MinValue;
		} else {
			DateTime pull_time = DateTime.Parse(valBoost);
			SuccessBoost(pull_time);
		}
	}

	/// <summary>
	/// Does not change endOfBoost itself; it stores a BoostRequest from the current end to the
	/// proposed end. While a boost runs, the time extends from its end; otherwise it extends from
	/// now. For example, 600 s left plus 1200 ends 1800 s from now. Returns false for a
	/// non-positive amount, or when endOfBoost is already MaxValue, where AddSeconds would throw.
	/// </summary>
	public static bool AddBoostSec(float add) {
		if(add <= 0) {
			return false;
		}
		if(endOfBoost >= DateTime.MaxValue) {
			return false;
		}
		DateTime prev;
		DateTime now = GameSystem.Instance.GetNowDateTime;
		if(now < endOfBoost) {
			prev = endOfBoost.AddSeconds(add);
		} else {
			prev = now.AddSeconds(add);
		}

		reqBoost = new BoostRequest(endOfBoost, prev);
		return true;
	}

	/// <summary>
	/// Requests enough seconds to top the remaining boost up toward one hour, capped at 3600 s, or
	/// 1800 s when half is set. For example, with half set and 2400 s left, the gap is 1200, so
	/// 1200 is requested. With 600 s left, the gap is 3000, so 3000 is requested for a full top-up
	/// or 1800 for a half top-up. With an hour or more left, nothing is requested.
	/// </summary>
	public static void ResetBoost(bool half = false) {
		float val = half ? limitBoost * 0.5f : limitBoost;
		DateTime now = GameSystem.Instance.GetNowDateTime;
		if(now < endOfBoost) {
			var diff = (endOfBoost - now);
			double left = diff.TotalSeconds;
			if(left >= limitBoost) {
				val = 0;
			} else if(left > 0) {
				float over = (float)(limitBoost - left);
				if(over < val) {
					val = over;
				}
			}
		}
		if(val > 0) {
			AddBoostSec(val);
		}
	}

	#endregion


	#region 飛んだPC退避復旧

	/// <summary>
	/// Snapshot of a player character's area, condition and hunger, kept so they can be restored,
	/// and of the tutorial and achievement data in effect when the player character is replaced.
	/// </summary>
	private class pushOldPcData {
		HumanData pc = null;
		AreaName nowArea = AreaName.unknown;
		/// <summary>
		/// x holds CurrentCondition and y holds CurrentHunger; both are cast back to short on
		/// restore.
		/// </summary>
		Vector2 condition = -Vector2.one;
		TutorialData pushTutorial;
		AchievementData pushAchievement;

		/// <summary>
		/// Captures TutorialInfo and Achievement at construction time, so the snapshot must be
		/// taken before the player data is switched.
		/// </summary>
		public pushOldPcData(HumanData set) {
			pc = set;
			nowArea = set.NowArea;
			condition = new Vector2(set.Profile.CurrentCondition, set.Profile.CurrentHunger);
			pushTutorial = TutorialInfo;
			pushAchievement = Achievement;
		}
		/// <summary>
		/// Restores condition, hunger and area on the saved character. It then sets the character's
		/// company to Traveler, whatever the company was at snapshot time.
		/// </summary>
		public void PopOldPcData() {
			if(pc != null) {
				pc.ResetCondition((short)condition.x, (short)condition.y);
				pc.NowArea = nowArea;
				pc.Company = HumanData.Group.Traveler;

				HumanData npc = PlayerData;
				// When another character has become the player, the tutorial and achievement
				// data are restored before the bags are swapped back.
				if(npc != null && npc.ManId != pc.ManId) {
					// そのままSwapすると、データがぶっ壊れてしまう。
					TutorialInfo = pushTutorial;
					pushTutorial = null;
					Achievement = pushAchievement;
					pushAchievement = null;
					npc.SwapBagPC(pc, true, true, true);
				}
			}
		}
	}

	/// <summary>
	/// Takes a snapshot only while HumanData.IsEnablePlayer is false. A dead-end player is stored
	/// as its GetDeadPlayer; otherwise only a traveler in critical condition is kept. Every other
	/// path sets pushData to null, so an older snapshot does not survive a push that fails to
	/// qualify.
	/// </summary>
	public static void PushOldPlayerEnv() {
		if(!HumanData.IsEnablePlayer) {
			HumanData pc = PlayerData;
			if(pc != null) {
				if(pc.IsDeadEndPcFlag) {
					pc = pc.GetDeadPlayer;
				} else if(!pc.IsTraveler || !pc.IsCriticalCondition) {
					pc = null;
				}
				if(pc != null) {
					pushData = new pushOldPcData(pc);
					return;
				}
			}
		}
		pushData = null;
	}

	/// <summary>
	/// Applies and discards the snapshot, so it can be used only once; returns whether one existed.
	/// </summary>
	public static bool PopOldPlayerEnv() {
		if(pushData != null) {
			pushData.PopOldPcData();
			pushData = null;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Discards the snapshot without restoring anything.
	/// </summary>
	public static void DropOldPlayerEnv() {
		pushData = null;
	}

	public static bool TestOldPlayerEnv() {
		if(pushData != null) {
			return true;
		}
		return false;
	}

	#endregion


	#region 当日有効なお知らせ
	public static string NoticeTitle { get { return notice_title; } }
	public static bool IsNoticeTitle { get { return !string.IsNullOrEmpty(notice_title); } }

	public static string NoticeDetails { get { return notice_details; } }
	public static bool IsNoticeDetails { get { return !string.IsNullOrEmpty(notice_details); } }

	/// <summary>
	/// Replaces both texts; a null or empty value makes the matching Is… property false.
	/// </summary>
	public static void UpdateNoticeMessage(string title, string details) {
		notice_title = title;
		notice_details = details;
	}

	/// <summary>
	/// True when the player is married, not an adult, or past prime; false when there is no player.
	/// </summary>
	public static bool IsBoostLoveNPC {
		get {
			HumanData pc = PlayerData;
			if(pc != null) {
				if(pc.IsMarriaged || !pc.IsAdult || pc.Profile.IsOverPrime) {
					return true;
				}
			}
			return false;
		}
	}

	#endregion


	#region 喪主

	/// <summary>
	/// Funeral uses today's dead and Critical uses tomorrow's; any other label returns null. The
	/// search order is: first living non-baby child, then a living husband, then the first parent
	/// FindLifeHuman returns, then the first non-baby brother, then the first existing, living,
	/// non-baby human friend. Returns null if no one is found.
	/// </summary>
	public static HumanData ScanMosyu(ScheduleSystem.EventLabel evt) {
		HumanData dead = null;
		switch(evt) {
			case ScheduleSystem.EventLabel.Funeral:
				if(SaveData.TodayDead != null) {
					dead = SaveData.TodayDead.Data;
				}
				break;
			case ScheduleSystem.EventLabel.Critical:
				if(SaveData.TomorrowDead != null) {
					dead = SaveData.TomorrowDead.Data;
				}
				break;
		}

		if(dead != null) {
			HumanData pc = PlayerData;
			// PlayerData is dereferenced without a null check, so it must exist whenever a dead
			// character is found.
			if(pc.IsDeadViewPC) {
				return pc;
			}

			HumanData mosyu;
			List<uint> child = dead.GetHuman.Profile.Children;
			if(child != null) {
				foreach(uint cid in child) {
					mosyu = FindLifeHuman(cid);
					if(mosyu != null && mosyu.IsLiving && !mosyu.IsBaby) {
						return mosyu;
					}
				}
			}

			mosyu = dead.GetHuman.GetHusband;
			if(mosyu != null && mosyu.IsLiving) {
				return mosyu;
			}

			child = dead.GetHuman.Profile.Parents;
			if(child != null) {
				foreach(uint cid in child) {
					mosyu = FindLifeHuman(cid);
					if(mosyu != null) {
						return mosyu;
					}
				}
			}

			child = dead.GetHuman.Profile.Brothers;
			if(child != null) {
				foreach(uint cid in child) {
					mosyu = FindLifeHuman(cid);
					if(mosyu != null && !mosyu.IsBaby) {
						return mosyu;
					}
				}
			}

			if(dead.ListFriends != null) {
				foreach(FriendInfo cid in dead.ListFriends) {
					if(cid.IsExist && cid.Data != null && cid.Data.IsHuman && cid.Data.IsLiving && !cid.Data.GetHuman.IsBaby) {
						return cid.Data.GetHuman;
					}
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Returns whichever partner in today's wedding has IsMale, checking the Male slot first.
	/// </summary>
	public static HumanData ScanTodaySinro() {
		WeddingData.Info inf = WeddingSchedules.Today;
		if(inf != null) {
			if(inf.Male != null && inf.Male.IsMale) {
				return inf.Male;
			} else if(inf.Female != null && inf.Female.IsMale) {
				return inf.Female;
			}
		}
		return null;
	}

	/// <summary>
	/// Returns whichever partner has IsFemale, checking the Female slot first.
	/// </summary>
	public static HumanData ScanTodaySinpu() {
		WeddingData.Info inf = WeddingSchedules.Today;
		if(inf != null) {
			if(inf.Female != null && inf.Female.IsFemale) {
				return inf.Female;
			} else if(inf.Male != null && inf.Male.IsFemale) {
				return inf.Male;
			}
		}
		return null;
	}

	/// <summary>
	/// Returns the first non-baby male friend, in list order, of the ScanTodaySinro partner; no
	/// IsLiving check is made.
	/// </summary>
	public static HumanData ScanFriendTodaySinro() {
		HumanData pairMale = ScanTodaySinro();
		if(pairMale != null && pairMale.ListFriends != null) {
			foreach(FriendInfo cid in pairMale.ListFriends) {
				if(cid.Data != null) {
					HumanData wk = cid.Data.GetHuman;
					if(wk != null && !wk.IsBaby && wk.Sex == ProfileData.SexCode.Male) {
						return wk;
					}
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Returns the first non-baby female friend of the ScanTodaySinpu partner, in list order.
	/// </summary>
	public static HumanData ScanFriendTodaySinpu() {
		HumanData pairFemale = ScanTodaySinpu();
		if(pairFemale != null && pairFemale.ListFriends != null) {
			foreach(FriendInfo cid in pairFemale.ListFriends) {
				if(cid.Data != null) {
					HumanData wk = cid.Data.GetHuman;
					if(wk != null && !wk.IsBaby && wk.Sex == ProfileData.SexCode.Female) {
						return wk;
					}
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Collects living non-baby friends of the ScanTodaySinro partner, leaving out parents, fiancé
	/// and husband. It splits them by sex, keeping list order, and then interleaves them. Friends
	/// whose Sex is neither value are dropped. Returns null when there is no partner or friend
	/// list; otherwise it returns a list, which may be empty.
	/// </summary>
	public static List<HumanData> ScanFriendsTodaySinro() {
		HumanData pairMale = ScanTodaySinro();
		List<HumanData> ret = new List<HumanData>();
		List<HumanData> listM = new List<HumanData>();
		List<HumanData> listW = new List<HumanData>();
		if(pairMale != null && pairMale.ListFriends != null) {
			foreach(FriendInfo cid in pairMale.ListFriends) {
				if(cid.Data != null) {
					HumanData wk = cid.Data.GetHuman;
					if(wk != null && wk.IsLiving && !wk.IsBaby && !pairMale.IsParent(wk) && !pairMale.IsFiance(wk) && !pairMale.IsHusband(wk)) {
						if(wk.Sex == ProfileData.SexCode.Female) {
							listW.Add(wk);
						} else if(wk.Sex == ProfileData.SexCode.Male) {
							listM.Add(wk);
						}
					}
				}
			}

			// Seeds Unity's global generator from the game date, so the order is the same on every
			// call for the same day, and restores the previous state afterwards. For example, year
			// 2, day 5 gives the seed 2 * LimitDay + 5.
			UnityEngine.Random.State prv = UnityEngine.Random.state;
			UnityEngine.Random.InitState(SaveData.Today.ValueYear * GameDate.LimitDay + SaveData.Today.ValueDay);
			int wkn = UnityEngine.Random.Range(0, 2);
			while(listM.Count + listW.Count > 0) {
				// A 0 takes the next woman and a 1 the next man. When that side is empty, the
				// whole other side is appended at once. For example, women [W1], men [M1, M2] and
				// flips 0, 0 give W1, M1, M2.
				if(wkn == 0) {
					if(listW.Count > 0) {
						ret.Add(listW[0]);
						listW.RemoveAt(0);
					} else {
						while(listM.Count > 0) {
							ret.Add(listM[0]);
							listM.RemoveAt(0);
						}
					}
				} else {
					if(listM.Count > 0) {
						ret.Add(listM[0]);
						listM.RemoveAt(0);
					} else {
						while(listW.Count > 0) {
							ret.Add(listW[0]);
							listW.RemoveAt(0);
						}
					}
				}
				wkn = UnityEngine.Random.Range(0, 2);
			}
			UnityEngine.Random.state = prv;
			return ret;
		}
		return null;
	}

	/// <summary>
	/// Uses the same method as ScanFriendsTodaySinro for the ScanTodaySinpu partner, with the same
	/// date seed.
	/// </summary>
	public static List<HumanData> ScanFriendsTodaySinpu() {
		HumanData pairFemale = ScanTodaySinpu();
		List<HumanData> ret = new List<HumanData>();
		List<HumanData> listM = new List<HumanData>();
		List<HumanData> listW = new List<HumanData>();
		if(pairFemale != null && pairFemale.ListFriends != null) {
			foreach(FriendInfo cid in pairFemale.ListFriends) {
				if(cid.Data != null) {
					HumanData wk = cid.Data.GetHuman;
					if(wk != null && wk.IsLiving && !wk.IsBaby && !pairFemale.IsParent(wk) && !pairFemale.IsFiance(wk) && !pairFemale.IsHusband(wk)) {
						if(wk.Sex == ProfileData.SexCode.Female) {
							listW.Add(wk);
						} else if(wk.Sex == ProfileData.SexCode.Male) {
							listM.Add(wk);
						}
					}
				}
			}

			UnityEngine.Random.State prv = UnityEngine.Random.state;
			UnityEngine.Random.InitState(SaveData.Today.ValueYear * GameDate.LimitDay + SaveData.Today.ValueDay);
			int wkn = UnityEngine.Random.Range(0, 2);
			while(listM.Count + listW.Count > 0) {
				if(wkn == 0) {
					if(listW.Count > 0) {
						ret.Add(listW[0]);
						listW.RemoveAt(0);
					} else {
						while(listM.Count > 0) {
							ret.Add(listM[0]);
							listM.RemoveAt(0);
						}
					}
				} else {
					if(listM.Count > 0) {
						ret.Add(listM[0]);
						listM.RemoveAt(0);
					} else {
						while(listW.Count > 0) {
							ret.Add(listW[0]);
							listW.RemoveAt(0);
						}
					}
				}
				wkn = UnityEngine.Random.Range(0, 2);
			}
			UnityEngine.Random.state = prv;
			return ret;
		}
		return null;
	}

	#endregion

	#region PvPEnemy
	/// <summary>
	/// Collects human PvP enemies first and processes them afterwards, so the removal calls are not
	/// made while DictAnimals is being enumerated. Each one is stripped of weapons, skills and its
	/// wrap slot, removed from its area, from view and from dungeon parties, and then hidden.
	/// </summary>
	public static void FinishdAllEnemyPvP() {
		List<AnimalData> swList = new List<AnimalData>();
		foreach(AnimalData wk in DictAnimals.Values) {
			if(wk.IsHuman && wk.IsEnemyPvP) {
				swList.Add(wk);
			}
		}
		if(swList != null && swList.Count > 0) {
			foreach(AnimalData wk in swList) {
				HumanData oya = wk.GetHuman;
				if(oya != null) {
					oya.RemoveWeaponAll();
					oya.RemoveSkillAll();
					oya.ResetWrapSlotPC();
					DeleteCurrentAreaAnimals(oya);
					EraseAnimalView(oya);
					DungeonPartys.GoneDungeon(oya);
					oya.IsHide = true;
				}
			}
		}
	}
	#endregion

	#region LocalMatchOldPointReference

	public static void PushLocalMatchOld(uint who, int point) {
		if(cacheLocalMatch1st == null) {
			cacheLocalMatch1st = new Dictionary<uint, int>();
		}
		// A later push for the same id overwrites the earlier point.
		cacheLocalMatch1st[who] = point;
	}
	/// <summary>
	/// Returns 0 for an unknown id, which cannot be told apart from a stored 0.
	/// </summary>
	public static int PeekLocalMatchOld(uint who) {
		if(cacheLocalMatch1st != null && cacheLocalMatch1st.ContainsKey(who)) {
			return cacheLocalMatch1st[who];
		}
		return 0;
	}
	public static void ClearLocalMatchOld() {
		if(cacheLocalMatch1st != null) {
			cacheLocalMatch1st.Clear();
		}
		cacheLocalMatch1st = null;
	}

	#endregion

	#region MofuBear
	/// <summary>
	/// -1 marks the count as stale, so the next CountMofu call recounts.
	/// </summary>
	public static void ResetCountMofu() {
		countMofu = -1;
	}

	/// <summary>
	/// Counts IsMofu animals in DictAnimals once and then returns the cached value until
	/// ResetCountMofu is called.
	/// </summary>
	public static int CountMofu() {
		if(countMofu < 0) {
			countMofu = 0;
			foreach(AnimalData wk in DictAnimals.Values) {
				if(wk != null && wk.IsMofu) {
					countMofu++;
				}
			}
		}
		return countMofu;
	}

	/// <summary>
	/// While the player lives, tops the Mofu count up to two per MofuAreas entry. For example, 3
	/// areas need 6, so with 4 present 2 are created. Areas are chosen at random, excluding the
	/// player's current area. countMofu is incremented per addition, so the cache stays current
	/// without a recount.
	/// </summary>
	public static void RecoverMofu() {
		HumanData pc = WorldData.PlayerData;
		if(pc != null && pc.IsLiving) {
			List<AreaName>	keyMofu = new List<AreaName>(AreaData.MofuAreas);
			int need = keyMofu.Count * 2;
			if(need == 0) {
				return;
			}
			if(CountMofu() < need) {
				keyMofu.RemoveAll(r => r == pc.NowArea);
				for(int j = CountMofu() ; j < need ; j++) {
					AreaName area = keyMofu[UnityUtility.RangeRandom(0, keyMofu.Count)];
					MofuData wk = new MofuData(SaveData.Today, area);
					if(wk != null) {
						wk.NowArea = area;
						AddAnimal(wk);
						countMofu++;
					}
				}
			}
		}
	}
	#endregion

	#region 孵卵器格納

	/// <summary>
	/// Null until InitializeIncubator or IncubatorDataLoad runs.
	/// </summary>
	public static IncubatorData IncubatorDatas		{ get { return incubatorDatas; } }

	public static void InitializeIncubator() {
		incubatorDatas = new IncubatorData();
	}

	public static void IncubatorDataLoad() {
		incubatorDatas = IncubatorData.LoadFromStream();
	}

	/// <summary>
	/// Dereferences incubatorDatas without a check, so one of the two setup methods must run first.
	/// </summary>
	public static void		IncubatorDataSave() {
		incubatorDatas.SaveToStream();
	}

	#endregion

}
