/*
 * Keeps one character's quest progress as two lists: quests in progress (Current) and quests done
 * (Finished). Each entry is checked against a master record looked up by id. Quests are started
 * through Begin or ShopBegin, which run the same begin gate that ScanNewer, ScanNewSteward and
 * ScanShopNewer run in test-only mode to list what can be offered. They leave through Complete,
 * which checks the needs with QuestArg and records a Finished entry, or through Cancel,
 * CancelDaily and checkRealLimit, which take back the gold and items handed out from the ready
 * list at the start. Repeatable quests can start again once IsChangeDaily, IsChangeDayOfWeek or
 * IsChangeWeekly reports a reset since completion. Static caches for the last master lookup and
 * the last scan result are shared by all instances.
 */
using System;
using System.Collections.Generic;
using Ionic.Zlib;

[Serializable]
public class QuestData
{
	public const uint UnlockWarpButtonQuestId = 212;
	public const uint UnlockShopGuideQuestId = 99;

	/// <summary>
	/// Null until the first completion, or until a load with entries. Every reader checks for null
	/// first. finished removes any older record for the same id before adding, so a repeat
	/// completion replaces the record instead of stacking another.
	/// </summary>
	protected List<QuestData.Finished> listCompleted;
	/// <summary>
	/// Quests in progress, capped at limitCurrent by the begin checks. It can be null on a new
	/// instance, but Dup and LoadFromStream always leave it as a list, empty if nothing was read.
	/// </summary>
	private List<QuestData.Current> listCurrent;
	[NonSerialized]
	private static uint cacheFindId;
	[NonSerialized]
	private static MasterQuest cacheQuestMaster;
	[NonSerialized]
	private List<uint> listRealOver;
	/// <summary>
	/// Last non-empty scan result from ScanNewer or ScanNewSteward, keyed by the scanning
	/// character's id, the owner id and the game day value; getCacheNewList checks all three before
	/// reusing it.
	/// </summary>
	private static List<uint> cacheNewerList;
	private static int cacheNewDate;
	private static uint cacheNewMan;
	private static uint cacheNewOwn;

	public QuestData()
	{
		listCompleted = null;
		listCurrent = null;
	}

	public List<QuestData.Finished> ListCompleted {
		get {
			return listCompleted;
		}
	}

	public List<QuestData.Current> ListCurrent {
		get {
			return listCurrent;
		}
	}

	/// <summary>
	/// Drops current and completed entries whose id has no master record (GetMaster returns null).
	/// The scan cache is cleared afterwards because the current count may have changed.
	/// </summary>
	public void CleanDustQuest()
	{
		if(listCurrent != null && listCurrent.Count > 0){
			listCurrent.RemoveAll((QuestData.Current c) => {
				return c.GetMaster == null;
			});
		}
		if(listCompleted != null && listCompleted.Count > 0){
			listCompleted.RemoveAll((QuestData.Finished f) => {
				return f.GetMaster == null;
			});
		}
		clearCacheNewList();
	}

	/// <summary>
	/// Removes only the completed record for quest 205, so IsCompleted stops reporting it and the
	/// begin checks let it start again.
	/// </summary>
	public void RestartQuest()
	{
		if(listCompleted != null){
			listCompleted.RemoveAll((QuestData.Finished r) => {
				return r.QuestID == 205;
			});
		}
		clearCacheNewList();
	}

	/// <summary>
	/// Cap on quests in progress. Begin, begin, ScanNewer, ScanNewSteward and IsLimit all refuse
	/// once Count reaches it, so at most 20 entries are added through begin.
	/// </summary>
	private int limitCurrent {
		get {
			return 20;
		}
	}

	/// <summary>
	/// Returns true when a Finished record exists for qID. With retry set, a Daily, DayOfWeek or
	/// Weekly record counts as not completed once its reset has passed since RealDay; records of
	/// other modes stay completed. Example: a Daily finished at 18:00 on day D shifts to 01:00 D,
	/// and a check at 17:00 on D+1 shifts to 00:00 D+1. The dates differ, so the method returns
	/// false and the quest can begin again; at 16:00 on D+1 it is still completed.
	/// </summary>
	public bool IsCompleted(uint qID, bool retry = false)
	{
		if(listCompleted != null){
			QuestData.Finished fin = listCompleted.Find((QuestData.Finished f) => {
				return f.QuestID == qID;
			});
			if(fin != null){
				if(retry){
					switch(fin.Mode){
					case MasterQuest.Mode.Daily:
						if(IsChangeDaily(fin.RealDay, GameSystem.Instance.GetNowDateTime)){
							return false;
						}
						break;
					case MasterQuest.Mode.DayOfWeek:
						if(IsChangeDayOfWeek(fin.RealDay, GameSystem.Instance.GetNowDateTime, (int)fin.WeekValue)){
							return false;
						}
						break;
					case MasterQuest.Mode.Weekly:
						if(IsChangeWeekly(fin.RealDay, GameSystem.Instance.GetNowDateTime)){
							return false;
						}
						break;
					}
				}
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Clears the unread flag on the current quest and returns whether it was still set, so only
	/// the first call returns true. It returns false when qID is not current.
	/// </summary>
	public bool SetReaded(uint qID)
	{
		QuestData.Current cur = listCurrent.Find((QuestData.Current c) => {
			return c.QuestID == qID;
		});
		return cur != null && cur.SetReaded();
	}

	private bool testQuestArg(QuestData.QuestArg qArg, HumanData man, bool talk)
	{
		return qArg.TestNeed(man, talk);
	}

	/// <summary>
	/// Applies a QuestArg to man. Going forward, it first marks any achievements complete for a
	/// player and stops with false if that fails, so nothing else is applied. It then pays qNeed's
	/// gold and items out of man and grants points, stat experience and, for the player, country
	/// exp and level. In both directions it then adds qArg's gold and items, negated when reverse
	/// is set. Returns false only for a null man or a failed achievement step.
	/// </summary>
	private bool giveQuestArg(QuestData.QuestArg qArg, HumanData man, bool reverse, QuestData.QuestArg qNeed)
	{
		if(man != null){
			if(reverse == false){
				if(man.IsPlayer && qArg.IsEnableAchievement && WorldData.Achievement.SetCompletes(qArg.Achievement) == false){
					return false;
				}
				if(qNeed != null){
					if(qNeed.Gold != 0){
						man.AddMoney(-qNeed.Gold);
					}
					List<ItemData> needItems = qNeed.Items;
					if(needItems != null && needItems.Count > 0){
						foreach(ItemData id in needItems){
							// Only need entries with a nonzero id and a positive count are
							// removed, while the reward loop below applies every item entry as it
							// stands.
							if(id.Id != 0 && id.Count > 0){
								man.AddItem(id.Id, -id.Count, false);
							}
						}
					}
				}
				if(qArg.JobPoint > 0){
					man.AddJobPoint(qArg.JobPoint, false);
				}
				if(qArg.ExplorePoint > 0){
					man.AddExplorePoint(qArg.ExplorePoint, true);
				}
				if(qArg.SchoolPoint > 0){
					man.AddSchoolPoint(qArg.SchoolPoint);
				}
				int exp;
				if((exp = qArg.Param3S(AnimalData.ParamCode.Agility)) > 0){
					man.AddParamExp(AnimalData.ParamCode.Agility, exp);
				}
				if((exp = qArg.Param3S(AnimalData.ParamCode.Strength)) > 0){
					man.AddParamExp(AnimalData.ParamCode.Strength, exp);
				}
				if((exp = qArg.Param3S(AnimalData.ParamCode.Spirit)) > 0){
					man.AddParamExp(AnimalData.ParamCode.Spirit, exp);
				}
				if(man.IsPlayer){
					if(qArg.CountryExp > 0){
						WorldData.SaveData.AddCountryExp(qArg.CountryExp);
					}
					if(qArg.CountryLevel > 0){
						WorldData.SaveData.AddCountryLevel(qArg.CountryLevel);
					}
				}
			}
			// This is the only part that also runs with reverse set, so cancelling takes back gold
			// and items only, never points or experience.
			if(qArg.Gold != 0){
				man.AddMoney(reverse ? -qArg.Gold : qArg.Gold);
			}
			List<ItemData> items = qArg.Items;
			if(items != null && items.Count > 0){
				foreach(ItemData id in items){
					int count = id.Count;
					if(reverse){
						count = -count;
					}
					man.AddItem(id.Id, count, false);
				}
			}
			// The held item shown on the character is refreshed after item counts change.
			if(man.IsView){
				man.HumanObject.UpdateHandItem();
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// The completed list is copied into a new list, and current quests start empty; master is
	/// left as it is and may be null.
	/// </summary>
	public void Dup(QuestData master)
	{
		listCurrent = new List<QuestData.Current>();
		listCompleted = null;
		if(master != null && master.listCompleted != null){
			// Only the list is new; the Finished entries it holds are the same objects as in
			// master.
			listCompleted = new List<QuestData.Finished>(master.listCompleted);
		}
	}

	/// <summary>
	/// Looks the record up through the one-entry static cache. Id 0 always yields null without
	/// touching the cache. A miss is cached too, so repeated lookups of an unknown id return null
	/// without asking Master again.
	/// </summary>
	private static MasterQuest findQuest(uint qID)
	{
		if(qID != 0){
			if(qID != cacheFindId){
				MasterQuest mq = Master.GetQuestRecord(qID);
				cacheFindId = qID;
				if(mq != null){
					cacheQuestMaster = mq;
				}else{
					cacheQuestMaster = null;
				}
			}
			return cacheQuestMaster;
		}
		return null;
	}

	/// <summary>
	/// Builds a QuestArg from the quest's ready packets and applies it. The give flag is passed as
	/// reverse: false hands the items out when the quest begins, and true takes the gold and items
	/// back on cancel or expiry. Returns true whenever ready packets exist, whatever giveQuestArg
	/// returns.
	/// </summary>
	private bool getReadyGive(HumanData man, MasterQuest qData, bool give)
	{
		if(qData != null){
			List<MasterQuest.QuestPacket> readys = qData.ListReadys;
			if(readys != null && readys.Count > 0){
				QuestData.QuestArg arg = new QuestData.QuestArg(readys, qData.Message);
				giveQuestArg(arg, man, give, null);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Counts every current quest down by one day and returns the ids whose count reached 0 or
	/// whose real-time reset has passed; these are the same tests CancelDaily uses for removal.
	/// DecLeft runs for every entry because it is the first operand. Example: leftDay 1 becomes 0
	/// and the id is listed, while an unlimited quest stays at 1 and is listed only by the
	/// real-time test.
	/// </summary>
	public List<uint> UpdateLeftDay(HumanData man)
	{
		List<uint> over = new List<uint>();
		if(listCurrent != null && listCurrent.Count > 0){
			DateTime now = GameSystem.Instance.GetNowDateTime;
			foreach(QuestData.Current c in listCurrent){
				if(c.DecLeft() <= 0 || c.TestLimitOverReal(now)){
					over.Add(c.QuestID);
				}
			}
		}
		return over;
	}

	/// <summary>
	/// Removes current quests that have run out of days, passed their real-time reset, or have a
	/// human owner who is no longer living. The candidates are gathered first because removing from
	/// listCurrent inside its own foreach would throw. For each one, the ready gold and items are
	/// taken back, and for a player whose owner died the quest's achievement is cancelled too.
	/// Returns whether anything was removed.
	/// </summary>
	public bool CancelDaily(HumanData man)
	{
		List<QuestData.Current> cancels = new List<QuestData.Current>();
		if(listCurrent != null && listCurrent.Count > 0){
			DateTime now = GameSystem.Instance.GetNowDateTime;
			foreach(QuestData.Current c in listCurrent){
				if(c.LeftDay <= 0 || c.TestLimitOverReal(now) || (c.Owner != null && c.Owner.IsHuman && c.Owner.IsLiving == false)){
					cancels.Add(c);
				}
			}
			if(cancels.Count > 0){
				foreach(QuestData.Current d in cancels){
					listCurrent.RemoveAll((QuestData.Current r) => {
						return r.QuestID == d.QuestID;
					});
					MasterQuest mq = d.GetMaster;
					if(mq != null){
						getReadyGive(man, mq, true);
						if(man.IsPlayer && d.Owner != null && d.Owner.IsHuman && d.Owner.IsLiving == false){
							man.CancelQuestAchievement(mq);
						}
					}
				}
			}
		}
		return cancels.Count > 0;
	}

	/// <summary>
	/// Cancels a single quest for the player only, and only if IsCancelableMission accepts it. The
	/// quest is removed and its ready gold and items are taken back. Returns false for non-players
	/// or when no matching cancelable quest is current.
	/// </summary>
	public bool Cancel(HumanData man, uint questId)
	{
		if(man.IsPlayer){
			QuestData.Current q = (listCurrent == null || listCurrent.Count <= 0)?null:listCurrent.Find((QuestData.Current tmp) => {
				return tmp.IsCancelableMission && tmp.QuestID == questId;
			});
			if(q != null){
				listCurrent.RemoveAll((QuestData.Current r) => {
					return r.QuestID == q.QuestID;
				});
				getReadyGive(man, q.GetMaster, true);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns the stored list itself, or null when nothing has expired since the last
	/// CleanRealOverList.
	/// </summary>
	public List<uint> GetRealOverList()
	{
		return listRealOver;
	}

	public void CleanRealOverList()
	{
		listRealOver = null;
	}

	/// <summary>
	/// When QuestPre.TestReal fails, meaning the date range is closed or the weekday is wrong for a
	/// day-of-week quest, this removes the quest. It takes back its ready items when man is given,
	/// records the id in listRealOver and returns true. Callers treat true as meaning the quest is
	/// gone.
	/// </summary>
	private bool checkRealLimit(HumanData man, uint qID, MasterQuest qData)
	{
		QuestData.QuestPre pre = new QuestData.QuestPre(qData);
		if(pre.TestReal() == false){
			listCurrent.RemoveAll((QuestData.Current r) => {
				return r.QuestID == qID;
			});
			if(man != null){
				getReadyGive(man, qData, true);
			}
			if(listRealOver == null){
				listRealOver = new List<uint>();
			}
			listRealOver.Add(qID);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Checks current quests in order but stops after the first one removed, because checkRealLimit
	/// shrinks listCurrent while the loop is indexing it. Returns the count left. Example: with
	/// five quests and the second one expired, that one is removed, the later ones wait for the
	/// next call, and 4 is returned.
	/// </summary>
	public int TestRealOver()
	{
		if(listCurrent != null){
			for(int i = 0; i < listCurrent.Count; i++){
				QuestData.Current cur = listCurrent[i];
				MasterQuest mq = cur.GetMaster;
				if(mq != null && checkRealLimit(WorldData.PlayerData, cur.QuestID, mq)){
					break;
				}
			}
			return listCurrent.Count;
		}
		return 0;
	}

	/// <summary>
	/// Returns null when the quest is unknown or has no reward packets; the QuestArg built here
	/// carries no message.
	/// </summary>
	public QuestData.QuestArg GetRewardInfo(uint qID)
	{
		MasterQuest mq = findQuest(qID);
		if(mq != null){
			List<MasterQuest.QuestPacket> rewards = mq.ListRewards;
			if(rewards != null && rewards.Count > 0){
				return new QuestData.QuestArg(rewards, null);
			}
		}
		return null;
	}

	/// <summary>
	/// Same as GetRewardInfo, but for the need packets.
	/// </summary>
	public QuestData.QuestArg GetNeedInfo(uint qID)
	{
		MasterQuest mq = findQuest(qID);
		if(mq != null){
			List<MasterQuest.QuestPacket> needs = mq.ListNeeds;
			if(needs != null && needs.Count > 0){
				return new QuestData.QuestArg(needs, null);
			}
		}
		return null;
	}

	/// <summary>
	/// True when qID is current and man meets its needs right now. As a side effect, a quest whose
	/// real-time window has closed is removed through checkRealLimit, and false is returned. A
	/// quest with no need packets is never reported as achievable.
	/// </summary>
	public bool IsAchievement(HumanData man, uint qID, bool talk)
	{
		if(man != null && listCurrent != null){
			QuestData.Current cur = listCurrent.Find((QuestData.Current c) => {
				return c.QuestID == qID;
			});
			if(cur != null){
				MasterQuest mq = cur.GetMaster;
				if(mq != null){
					if(checkRealLimit(man, qID, mq)){
						return false;
					}
					List<MasterQuest.QuestPacket> needs = mq.ListNeeds;
					if(needs != null && needs.Count > 0){
						QuestData.QuestArg arg = new QuestData.QuestArg(needs, null);
						if(testQuestArg(arg, man, talk)){
							return true;
						}
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Needs are checked without talk. Rewards are given, needs consumed and completion recorded
	/// before the quest is removed from current; when that fails the quest stays current.
	/// </summary>
	public string Complete(HumanData man, uint qID)
	{
		// A player in the dead view cannot complete anything.
		if(man.IsPlayer && man.IsDeadViewPC){
			return null;
		}
		if(listCurrent != null){
			QuestData.Current cur = listCurrent.Find((QuestData.Current c) => {
				return c.QuestID == qID;
			});
			if(cur != null){
				MasterQuest mq = cur.GetMaster;
				if(mq != null){
					// The expiry check runs before the need test, so an expired quest is removed
					// instead of being completed.
					if(checkRealLimit(man, qID, mq)){
						return null;
					}
					List<MasterQuest.QuestPacket> needs = mq.ListNeeds;
					if(needs != null && needs.Count > 0){
						QuestData.QuestArg arg = new QuestData.QuestArg(needs, null);
						if(testQuestArg(arg, man, false)){
							string msg = finished(man, qID, mq);
							if(msg == null){
								return null;
							}
							listCurrent.RemoveAll((QuestData.Current r) => {
								return r.QuestID == qID;
							});
							// The scan cache is cleared because both the current count and the
							// completed set changed, and either can change what begin allows.
							clearCacheNewList();
							if(man.IsPlayer){
								// Only quests with a nonzero DoneGuideId are passed to the area's
								// quest list on completion.
								if(mq.DoneGuideId != 0){
									AreaController area = AreaController.Instance;
									if(area != null){
										area.AddQuestList(qID);
									}
								}
								ValbenixKPI.SendEndMission(qID);
								WorldData.History.AddHistoryMissionComplete(qID);
							}
							return msg;
						}
					}
				}
			}
		}
		return null;
	}

	/// <summary>
	/// This lookup and the ones that follow go through findQuest and return a neutral value
	/// (Unknown, None, null or 0) for an unknown id.
	/// </summary>
	public MasterQuest.Mode Mode(uint qID)
	{
		MasterQuest mq = findQuest(qID);
		if(mq != null){
			return mq.QuestMode;
		}
		return MasterQuest.Mode.Unknown;
	}

	public MasterQuest.OwnerType Owner(uint qID)
	{
		MasterQuest mq = findQuest(qID);
		if(mq != null){
			return mq.Owner;
		}
		return MasterQuest.OwnerType.Unknown;
	}

	public static string Title(uint qID)
	{
		MasterQuest mq = findQuest(qID);
		if(mq != null){
			return mq.Title;
		}
		return null;
	}

	public MasterQuest.ViewGroup Group(uint qID)
	{
		MasterQuest mq = findQuest(qID);
		if(mq != null){
			return mq.Group;
		}
		return MasterQuest.ViewGroup.Unknown;
	}

	public string Message(uint qID)
	{
		MasterQuest mq = findQuest(qID);
		if(mq != null){
			return mq.Message;
		}
		return null;
	}

	public int Days(uint qID)
	{
		MasterQuest mq = findQuest(qID);
		if(mq != null){
			return mq.LimitDays;
		}
		return 0;
	}

	/// <summary>
	/// Days left for a current quest, or 0 when it is not current or its real-time reset has
	/// passed. An unlimited quest reports 1.
	/// </summary>
	public int Left(uint qID)
	{
		if(listCurrent != null){
			QuestData.Current cur = listCurrent.Find((QuestData.Current c) => {
				return c.QuestID == qID;
			});
			if(cur != null){
				if(cur.TestLimitOverReal(GameSystem.Instance.GetNowDateTime)){
					return 0;
				}
				return cur.LeftDay;
			}
		}
		return 0;
	}

	public string Area(uint qID)
	{
		MasterQuest mq = findQuest(qID);
		if(mq != null){
			return mq.Area;
		}
		return null;
	}

	public MasterQuest.Daily PreWeekDaily(uint qID)
	{
		MasterQuest mq = findQuest(qID);
		if(mq != null){
			return mq.PreWeekDaily;
		}
		return MasterQuest.Daily.None;
	}

	public string PreEndDate(uint qID)
	{
		MasterQuest mq = findQuest(qID);
		if(mq != null){
			return mq.PreEndDate;
		}
		return null;
	}

	/// <summary>
	/// Gives the rewards, with the quest message, and consumes the needs in one giveQuestArg call.
	/// It then replaces any earlier Finished record for qID with a new one stamped with the current
	/// time. A null reward list is treated as empty, so the needs are still consumed. Returns the
	/// quest message, or null when giving failed.
	/// </summary>
	private string finished(HumanData man, uint qID, MasterQuest qData)
	{
		if(qData != null){
			List<MasterQuest.QuestPacket> rewards = (qData.ListRewards == null)?new List<MasterQuest.QuestPacket>():qData.ListRewards;
			if(rewards != null){
				QuestData.QuestArg arg = new QuestData.QuestArg(rewards, qData.Message);
				if(giveQuestArg(arg, man, false, new QuestData.QuestArg(qData.ListNeeds, null))){
					if(listCompleted == null){
						listCompleted = new List<QuestData.Finished>();
					}else{
						listCompleted.RemoveAll((QuestData.Finished r) => {
							return r.QuestID == qID;
						});
					}
					listCompleted.Add(new QuestData.Finished(qID, qData));
					return arg.Message;
				}
			}
		}
		return null;
	}

	private MasterQuest.OwnerType getOwnerValue(MasterQuest qData)
	{
		return qData.Owner;
	}

	private MasterQuest.Mode getModeValue(MasterQuest qData)
	{
		return qData.QuestMode;
	}

	/// <summary>
	/// Starts a quest from a human or steward owner, or from no owner; with testOnly it only
	/// checks.
	/// </summary>
	public bool Begin(HumanData man, uint qID, bool testOnly, AnimalData owner = null)
	{
		return _Begin(man, qID, testOnly, owner, MasterQuest.OwnerType.Unknown);
	}

	/// <summary>
	/// Same path for shop missions: shopMission names the owner type the shop offers, and no owner
	/// animal is passed.
	/// </summary>
	public bool ShopBegin(HumanData man, uint qID, bool testOnly, MasterQuest.OwnerType shopMission)
	{
		return _Begin(man, qID, testOnly, null, shopMission);
	}

	/// <summary>
	/// The achievement counters and the RecoverWeaponLvMaxAchievement call run for every player attempt, even when the
	/// quest is then refused.
	/// </summary>
	private bool _Begin(HumanData man, uint qID, bool testOnly, AnimalData owner = null, MasterQuest.OwnerType shopMission = MasterQuest.OwnerType.Unknown)
	{
		if(man.IsPlayer){
			if(man.IsDeadViewPC){
				return false;
			}
			WorldData.Achievement.UpdateCount(AchievementData.Condition.Speed, 1);
			WorldData.Achievement.UpdateCount(AchievementData.Condition.Stamina, 1);
			WorldData.Achievement.UpdateCount(AchievementData.Condition.Spirit, 1);
			WorldData.Achievement.UpdateCount(AchievementData.Condition.All3S, 1);
			WorldData.RecoverWeaponLvMaxAchievement(qID);
		}
		// retry is true, so a repeatable quest whose reset has passed is not refused here.
		if(IsCompleted(qID, true)){
			return false;
		}
		if(listCurrent != null){
			if(listCurrent.FindIndex((QuestData.Current c) => {
				return c.QuestID == qID;
			}) >= 0){
				return false;
			}
			if(listCurrent.Count >= limitCurrent){
				return false;
			}
		}
		MasterQuest mq = findQuest(qID);
		if(mq != null && begin(man, mq, testOnly, owner, shopMission)){
			// listCurrent is still null when testOnly is set on a set that has never held a quest.
			QuestData.Current cur = (listCurrent == null)?null:listCurrent.Find((QuestData.Current c) => {
				return c.QuestID == qID;
			});
			// A quest that was already current was rejected above, so finding it here means begin
			// has just added it. A testOnly call leaves it absent and skips the area update.
			if(cur != null){
				if(man.IsPlayer){
					AreaController area = AreaController.Instance;
					if(area != null){
						area.AddQuestList(qID);
					}
				}
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Shared gate for starting and scanning. The checks run in this order: not completed (allowing
	/// resets), not already current, under the cap, QuestPre.Test, then owner matching. The quest
	/// is added only when testOnly is false. Non-players are refused any quest that needs an
	/// achievement kind other than None.
	/// </summary>
	private bool begin(HumanData man, MasterQuest qData, bool testOnly, AnimalData owner, MasterQuest.OwnerType shopMission)
	{
		if(qData != null){
			if(IsCompleted(qData.QuestId, true)){
				return false;
			}
			if(listCurrent != null){
				if(listCurrent.FindIndex((QuestData.Current c) => {
					return c.QuestID == qData.QuestId;
				}) >= 0){
					return false;
				}
				if(listCurrent.Count >= limitCurrent){
					return false;
				}
			}
			QuestData.QuestPre pre = new QuestData.QuestPre(qData);
			if(pre.Test(man, owner) == false){
				return false;
			}
			if(man.IsPlayer == false){
				List<AchievementData.Kind> need = qData.NeedAchievement;
				if(need != null && need.Count > 0){
					foreach(AchievementData.Kind kind in need){
						if(kind != AchievementData.Kind.None){
							return false;
						}
					}
				}
			}
			MasterQuest.OwnerType ownerType = getOwnerValue(qData);
			// Shop path: the quest must be a shop-owner quest of exactly the requested type, open
			// to any human, pass the shop owner check, and be taken by the player.
			if(shopMission != MasterQuest.OwnerType.Unknown){
				if(qData.IsShopOwner == false){
					return false;
				}
				if(ownerType != shopMission){
					return false;
				}
				if(qData.IsHumanOwner(null) == false){
					return false;
				}
				if(man.IsPlayer == false){
					return false;
				}
				if(qData.IsShopMissionOwnerCheck() == false){
					return false;
				}
			}else if(owner != null){
				// shopMission is Unknown in this branch, so both tests reject the same thing: an
				// Unknown owner type.
				if(ownerType == MasterQuest.OwnerType.Unknown || ownerType == shopMission){
					return false;
				}
				// A steward's company must be Library or Tavern and match the quest's owner type;
				// other companies are refused. Only the player can take the quest, and the quest
				// must accept this steward.
				if(owner.IsSteward){
					StewardData.Group company = owner.GetSteward.Company;
					if(company == StewardData.Group.Library){
						if(ownerType != MasterQuest.OwnerType.Library){
							return false;
						}
					}else if(company == StewardData.Group.Tavern){
						if(ownerType != MasterQuest.OwnerType.Tavern){
							return false;
						}
					}else{
						return false;
					}
					if(man.IsPlayer == false || qData.IsStewardOwner(owner.GetSteward) == false){
						return false;
					}
				}else if(owner.IsHuman && ownerType == MasterQuest.OwnerType.Human){
					// A human owner must not be the player and may give only to the player; the
					// quest must accept that particular human.
					if(owner.IsPlayer || man.IsPlayer == false){
						return false;
					}
					if(qData.IsHumanOwner(owner.GetHuman) == false){
						return false;
					}
				}else{
					return false;
				}
			}else{
				// With no owner, only quests of Unknown owner type that accept any human qualify.
				if(ownerType != MasterQuest.OwnerType.Unknown){
					return false;
				}
				if(qData.IsHumanOwner(null) == false){
					return false;
				}
			}
			if(testOnly == false){
				if(listCurrent == null){
					listCurrent = new List<QuestData.Current>();
				}
				int days = qData.LimitDays;
				// The old Finished record is removed so that a repeated quest does not also read
				// as completed while it is current.
				if(listCompleted != null){
					listCompleted.RemoveAll((QuestData.Finished f) => {
						return f.QuestID == qData.QuestId;
					});
				}
				listCurrent.Add(new QuestData.Current(qData, days, owner));
				// Ready items are handed out only after the entry is added, and the scan cache is
				// cleared because the count changed.
				getReadyGive(man, qData, false);
				clearCacheNewList();
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Returns the cached scan only when the man, the owner and the game day all match; a stale
	/// cache is dropped. A zero owner id fails the first test, so scans with no owner are never
	/// served from the cache.
	/// </summary>
	private static List<uint> getCacheNewList(uint who, uint own)
	{
		if(cacheNewerList != null && cacheNewerList.Count > 0 && cacheNewMan != 0 && cacheNewOwn != 0){
			if(cacheNewMan == who && cacheNewOwn == own && cacheNewDate == WorldData.SaveData.Today.Value){
				return cacheNewerList;
			}
			cacheNewerList = null;
		}
		return null;
	}

	private static void setCacheNewList(uint who, uint own, List<uint> list)
	{
		// Only non-empty results for a nonzero man id are stored, so an empty scan is computed
		// again on every call.
		if(list != null && list.Count > 0 && who != 0){
			cacheNewDate = WorldData.SaveData.Today.Value;
			cacheNewMan = who;
			cacheNewOwn = own;
			cacheNewerList = list;
		}
	}

	private static void clearCacheNewList()
	{
		cacheNewDate = 0;
		cacheNewMan = 0;
		cacheNewOwn = 0;
		cacheNewerList = null;
	}

	/// <summary>
	/// Lists the master quests man could begin now from own, or with no owner, by running begin in
	/// test mode over all of Master.Quest. Returns null at the cap or for a dead-view player;
	/// otherwise returns a list that may be empty.
	/// </summary>
	public List<uint> ScanNewer(HumanData man, HumanData own)
	{
		if(listCurrent != null && listCurrent.Count >= limitCurrent){
			return null;
		}
		if(man.IsPlayer && man.IsDeadViewPC){
			return null;
		}
		uint ownId = (own == null)?0:own.ManId;
		List<uint> list = getCacheNewList(man.ManId, ownId);
		if(list == null || list.Count <= 0){
			list = new List<uint>();
			foreach(MasterQuest mq in Master.Quest){
				if(begin(man, mq, true, own, MasterQuest.OwnerType.Unknown)){
					list.Add(mq.QuestId);
				}
			}
			setCacheNewList(man.ManId, ownId, list);
		}
		return list;
	}

	/// <summary>
	/// Same scan for a steward owner, which must not be null. Id 0 is skipped and the scan stops at
	/// 6 ids. Unlike ScanNewer, it returns null instead of an empty list.
	/// </summary>
	public List<uint> ScanNewSteward(HumanData man, StewardData own)
	{
		if(listCurrent != null && listCurrent.Count >= limitCurrent){
			return null;
		}
		if(man.IsPlayer && man.IsDeadViewPC){
			return null;
		}
		List<uint> list = getCacheNewList(man.ManId, own.StewardId);
		if(list == null || list.Count <= 0){
			list = new List<uint>();
			foreach(MasterQuest mq in Master.Quest){
				if(begin(man, mq, true, own, MasterQuest.OwnerType.Unknown)){
					uint id = mq.QuestId;
					if(id != 0){
						list.Add(id);
						if(list.Count >= 6){
							break;
						}
					}
				}
			}
			setCacheNewList(man.ManId, own.StewardId, list);
		}
		if(list != null && list.Count > 0){
			return list;
		}
		return null;
	}

	/// <summary>
	/// Orders the current library quests so that those man can complete now come first, keeping
	/// list order within each group. Returns the master record at index, or null when index is out
	/// of range. Example: A not ready and B ready gives the order B, A, so index 0 returns B.
	/// IsAchievement may remove expired quests from listCurrent during the pass.
	/// </summary>
	public MasterQuest GetCurrentLibrary(HumanData man, int index = 0)
	{
		if(listCurrent != null){
			List<QuestData.Current> found = listCurrent.FindAll((QuestData.Current b) => {
				return b.IsLibrary;
			});
			if(found != null && found.Count > 0){
				List<QuestData.Current> ready = new List<QuestData.Current>();
				List<QuestData.Current> notReady = new List<QuestData.Current>();
				foreach(QuestData.Current cur in found){
					if(IsAchievement(man, cur.QuestID, true)){
						ready.Add(cur);
					}else{
						notReady.Add(cur);
					}
				}
				if(notReady.Count > 0){
					ready.AddRange(notReady);
				}
				if(index >= 0 && index < ready.Count){
					return ready[index].GetMaster;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Tavern counterpart of GetCurrentLibrary, with the same ready-first ordering.
	/// </summary>
	public MasterQuest GetCurrentTavern(HumanData man, int index = 0)
	{
		if(listCurrent != null){
			List<QuestData.Current> found = listCurrent.FindAll((QuestData.Current b) => {
				return b.IsTavern;
			});
			if(found != null && found.Count > 0){
				List<QuestData.Current> ready = new List<QuestData.Current>();
				List<QuestData.Current> notReady = new List<QuestData.Current>();
				foreach(QuestData.Current cur in found){
					if(IsAchievement(man, cur.QuestID, true)){
						ready.Add(cur);
					}else{
						notReady.Add(cur);
					}
				}
				if(notReady.Count > 0){
					ready.AddRange(notReady);
				}
				if(index >= 0 && index < ready.Count){
					return ready[index].GetMaster;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Unlike the library and tavern versions, only completable quests whose owner is own are kept,
	/// with no not-ready tail; index picks among them.
	/// </summary>
	public MasterQuest GetCurrentHuman(HumanData pc, HumanData own, int index = 0)
	{
		if(pc != null && pc.IsPlayer && listCurrent != null && own != null){
			List<QuestData.Current> found = listCurrent.FindAll((QuestData.Current h) => {
				return h.IsHuman;
			});
			if(found != null && found.Count > 0){
				List<QuestData.Current> ready = new List<QuestData.Current>();
				foreach(QuestData.Current cur in found){
					if(IsAchievement(pc, cur.QuestID, true) && cur.Owner != null && cur.Owner.AnimalId == own.AnimalId){
						ready.Add(cur);
					}
				}
				if(index >= 0 && index < ready.Count){
					return ready[index].GetMaster;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Returns the achievement kinds the current quest needs, or null when it is not current or has
	/// no master record.
	/// </summary>
	public List<AchievementData.Kind> GetTalkQuestAchievement(HumanData man, uint qID)
	{
		if(man != null && listCurrent != null){
			QuestData.Current cur = listCurrent.Find((QuestData.Current c) => {
				return c.QuestID == qID;
			});
			if(cur != null){
				MasterQuest mq = cur.GetMaster;
				if(mq != null){
					return mq.NeedAchievement;
				}
			}
		}
		return null;
	}

	public string GetTalkQuestMessage(MasterQuest qData)
	{
		if(qData != null){
			return qData.Talk;
		}
		return null;
	}

	public string GetTalkRequestMessage(MasterQuest qData)
	{
		if(qData != null){
			return qData.ReqTalk;
		}
		return null;
	}

	/// <summary>
	/// This test and the two after it report whether any current quest needs gold, the given item,
	/// or the given point type.
	/// </summary>
	public bool TestBlinkGold()
	{
		if(listCurrent != null){
			if(listCurrent.FindIndex((QuestData.Current c) => {
				return c.GetMaster != null && c.GetMaster.IsNeedGoldQuest();
			}) >= 0){
				return true;
			}
		}
		return false;
	}

	public bool TestBlinkItem(uint what)
	{
		if(listCurrent != null && listCurrent.FindIndex((QuestData.Current c) => {
			return c.GetMaster != null && c.GetMaster.IsNeedItemQuest(what);
		}) >= 0){
			return true;
		}
		return false;
	}

	public bool TestBlinkPoint(MasterQuest.RewardType nType)
	{
		if(listCurrent != null && listCurrent.FindIndex((QuestData.Current c) => {
			return c.GetMaster != null && c.GetMaster.IsNeedPointQuest(nType);
		}) >= 0){
			return true;
		}
		return false;
	}

	/// <summary>
	/// Checks quest 999 with retry false, so no reset can make it read as unfinished again.
	/// </summary>
	public bool IsTutorialFinished {
		get {
			return IsCompleted(999, false);
		}
	}

	/// <summary>
	/// For a character in a normal living state, scans for quests with no owner and begins each
	/// through hd's own methods. Only quests begun by the player are counted and reported, so the
	/// result is 0 for non-players even when their quests start.
	/// </summary>
	public static int StartNewSystemQuest(HumanData hd)
	{
		int started = 0;
		if(hd.IsLiving && !hd.IsCriticalCondition && !hd.IsDeadViewPC && !hd.IsFetus && !hd.IsBaby && !hd.IsEnemyPvP){
			List<uint> list = hd.ScanNewQuest(null);
			if(list != null){
				List<uint> begun = new List<uint>();
				foreach(uint id in list){
					if(hd.BeginQuest(id, null) && hd.IsPlayer){
						started++;
						begun.Add(id);
					}
				}
				if(begun.Count > 0){
					ValbenixKPI.SendBegMission(begun);
				}
			}
		}
		return started;
	}

	public bool IsLimit {
		get {
			return listCurrent != null && listCurrent.Count >= limitCurrent;
		}
	}

	/// <summary>
	/// Not cached, unlike ScanNewer; returns an empty list when nothing fits.
	/// </summary>
	public List<uint> ScanShopNewer(HumanData man, MasterQuest.OwnerType ownerType)
	{
		if(IsLimit){
			return null;
		}
		if(man.IsPlayer && man.IsDeadViewPC){
			return null;
		}
		List<uint> list = new List<uint>();
		foreach(MasterQuest mq in Master.Quest){
			if(begin(man, mq, true, null, ownerType)){
				list.Add(mq.QuestId);
			}
		}
		return list;
	}

	/// <summary>
	/// Layout: completed count then entries, then current count then entries. LoadFromStream reads in the
	/// same order; the count is 0 when a list is null or empty.
	/// </summary>
	public void SaveToStream()
	{
		if(listCompleted != null && listCompleted.Count > 0){
			SaveManager.Write(listCompleted.Count);
			for(int i = 0; i < listCompleted.Count; i++){
				listCompleted[i].SaveToStream();
			}
		}else{
			SaveManager.Write(0);
		}
		if(listCurrent != null && listCurrent.Count > 0){
			SaveManager.Write(listCurrent.Count);
			for(int i = 0; i < listCurrent.Count; i++){
				listCurrent[i].SaveToStream();
			}
		}else{
			SaveManager.Write(0);
		}
	}

	/// <summary>
	/// listCompleted stays null when its count is 0, while listCurrent is always created, so a
	/// loaded instance can accept new quests at once.
	/// </summary>
	public static QuestData LoadFromStream()
	{
		QuestData qd = new QuestData();
		int count = SaveManager.ReadInt();
		if(count > 0){
			qd.listCompleted = new List<QuestData.Finished>();
			for(int i = 0; i < count; i++){
				qd.listCompleted.Add(QuestData.Finished.LoadFromStream());
			}
		}
		count = SaveManager.ReadInt();
		qd.listCurrent = new List<QuestData.Current>();
		if(count > 0){
			for(int i = 0; i < count; i++){
				qd.listCurrent.Add(QuestData.Current.LoadFromStream());
			}
		}
		return qd;
	}

	/// <summary>
	/// Both times are moved back 17 hours, so the day changes at 17:00 instead of midnight; returns
	/// true when the shifted dates differ. Example: begun at 16:00 and checked at 18:00 the same
	/// day gives 23:00 of the previous day against 01:00, so the result is true.
	/// </summary>
	public static bool IsChangeDaily(DateTime begDate, DateTime nowDate)
	{
		DateTime beg = begDate.AddHours(-17);
		DateTime now = nowDate.AddHours(-17);
		if(beg.Year != now.Year || beg.Month != now.Month || beg.Day != now.Day){
			return true;
		}
		return false;
	}

	/// <summary>
	/// Same shifted-day test, but true only when the shifted current day is weekday w, using
	/// DayOfWeek numbering with Sunday as 0.
	/// </summary>
	public static bool IsChangeDayOfWeek(DateTime begDate, DateTime nowDate, int w)
	{
		DateTime beg = begDate.AddHours(-17);
		DateTime now = nowDate.AddHours(-17);
		if(beg.Year != now.Year || beg.Month != now.Month || beg.Day != now.Day){
			if((int)now.DayOfWeek == w){
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Finds the Monday of begDate's week, counting Sunday as day 7, and a reset time of 17:00 on
	/// that Monday; returns true once 7 whole days have passed since that reset. Example: begun on
	/// Wednesday at 20:00 gives back 2 and Monday 17:00 of that week, so the result turns true from
	/// 17:00 on the following Monday.
	/// </summary>
	public static bool IsChangeWeekly(DateTime begDate, DateTime today)
	{
		int back = (int)begDate.DayOfWeek;
		if(back == 0){
			back = 7;
		}
		back--;
		// monday keeps begDate's time of day, which the hour test below relies on when begDate
		// itself is a Monday.
		DateTime monday = begDate.AddDays(-back);
		int hour = 17;
		DateTime reset = new DateTime(monday.Year, monday.Month, monday.Day, hour, 0, 0);
		if(back == 0){
			// A quest begun on a Monday before 17:00 counts as reset at once, unless the check
			// also falls on a Monday before 17:00.
			if(monday.TimeOfDay.TotalHours < hour){
				if(today.DayOfWeek == DayOfWeek.Monday){
					if(today.TimeOfDay.TotalHours < hour){
						return false;
					}
				}
				return true;
			}
		}
		if((today - reset).Days >= 7){
			return true;
		}
		return false;
	}

	/// <summary>
	/// The current time shifted back 17 hours, so its date and DayOfWeek follow the same 17:00
	/// boundary as IsChangeDaily; QuestPre.TestReal compares weekdays with it.
	/// </summary>
	public static DateTime GetDailyMorning10Now()
	{
		DateTime now = GameSystem.Instance.GetNowDateTime.AddHours(-17);
		return now;
	}

	/// <summary>
	/// A quest in progress: its id, remaining days, owner id, start time and unread flag. The
	/// master record and the owner object are looked up lazily and are never written to the stream.
	/// </summary>
	[Serializable]
	public class Current
	{
		protected bool isNew = false;
		[NonSerialized]
		private MasterQuest masterQ = null;
		protected uint qID = 0;
		protected int leftDay = 0;
		protected uint ownerId = 0;
		[NonSerialized]
		private AnimalData cacheOwner = null;
		private System.DateTime begDate;
		protected bool unlimited = false;

		/// <summary>
		/// A limit of 0 or less makes the quest unlimited with leftDay fixed at 1, so DecLeft never
		/// brings it to 0. begDate is the game clock at the start and drives the real-time reset
		/// checks.
		/// </summary>
		public Current(MasterQuest mq, int d, AnimalData o)
		{
			masterQ = mq;
			qID = mq.QuestId;
			if(d <= 0){
				leftDay = 1;
				unlimited = true;
			}else{
				leftDay = d;
				unlimited = false;
			}
			isNew = true;
			cacheOwner = o;
			ownerId = (o == null)?0:o.AnimalId;
			begDate = GameSystem.Instance.GetNowDateTime;
		}

		/// <summary>
		/// Reads the fields in the order SaveToStream writes them. A zero id means nothing else was
		/// written, so the stream must not be read further.
		/// </summary>
		protected Current()
		{
			qID = SaveManager.ReadUInt();
			if(qID != 0){
				isNew = SaveManager.ReadBool();
				leftDay = SaveManager.ReadInt();
				ownerId = SaveManager.ReadUInt();
				begDate = SaveManager.ReadDateTime();
				unlimited = SaveManager.ReadBool();
			}else{
				leftDay = 0;
				unlimited = false;
				if(GameSystem.Instance != null){
					begDate = GameSystem.Instance.GetNowDateTime;
				}else{
					begDate = DateTime.MinValue;
				}
			}
		}

		public bool IsNew {
			get {
				return isNew;
			}
		}

		/// <summary>
		/// The record is cached once it is found; a null result is looked up again on the next
		/// call.
		/// </summary>
		public MasterQuest GetMaster {
			get {
				if(masterQ == null){
					masterQ = Master.GetQuestRecord(qID);
				}
				return masterQ;
			}
		}

		public uint QuestID {
			get {
				return qID;
			}
		}
		public bool IsLibraryTalkQuest {
			get {
				return (qID == 204);
			}
		}

		public int LeftDay {
			get {
				return leftDay;
			}
		}

		/// <summary>
		/// Resolves ownerId through WorldData.FindAnimal once. If the animal is not found, the id
		/// is set to 0, so later reads return null without searching again and the next save writes
		/// 0.
		/// </summary>
		public AnimalData Owner {
			get {
				if(ownerId != 0 && cacheOwner == null){
					cacheOwner = WorldData.FindAnimal(ownerId);
					if(cacheOwner == null){
						ownerId = 0;
					}
				}
				return cacheOwner;
			}
		}

		/// <summary>
		/// True only when the owner resolves to a steward of the given group.
		/// </summary>
		private bool testSteward(StewardData.Group who)
		{
			if(Owner != null){
				StewardData sd = Owner.GetSteward;
				if(sd != null){
					if(sd.Company == who){
						return true;
					}
				}
			}
			return false;
		}

		private bool testHuman()
		{
			if(Owner != null){
				HumanData hd = Owner.GetHuman;
				if(hd != null){
					return true;
				}
			}
			return false;
		}

		public bool IsLibrary {
			get {
				return testSteward(StewardData.Group.Library);
			}
		}

		public bool IsTavern {
			get {
				return testSteward(StewardData.Group.Tavern);
			}
		}

		public bool IsHuman {
			get {
				return testHuman();
			}
		}

		public bool Unlimited {
			get {
				return unlimited;
			}
		}

		/// <summary>
		/// Returns the new count; an unlimited quest keeps its 1.
		/// </summary>
		public int DecLeft()
		{
			if(unlimited == false){
				leftDay--;
			}
			return leftDay;
		}

		/// <summary>
		/// Requires a quest with an owner type other than Unknown that belongs to one of the five
		/// listed view groups.
		/// </summary>
		public bool IsCancelableMission {
			get {
				MasterQuest mq = GetMaster;
				if(mq != null && mq.Owner != MasterQuest.OwnerType.Unknown && (
					mq.Group == MasterQuest.ViewGroup.NPC || 
					mq.Group == MasterQuest.ViewGroup.Daily ||
					mq.Group == MasterQuest.ViewGroup.Weekly ||
					mq.Group == MasterQuest.ViewGroup.DayOfWeek ||
					mq.Group == MasterQuest.ViewGroup.Mission)){
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Only Daily, DayOfWeek and Weekly modes expire. A DayOfWeek quest uses the daily test
		/// here, so it expires at the next 17:00 boundary. A begDate of MinValue, which the loader
		/// sets when no clock exists, never expires.
		/// </summary>
		public bool TestLimitOverReal(System.DateTime today)
		{
			if(System.DateTime.MinValue < begDate && begDate < System.DateTime.MaxValue){
				switch(Mode){
				case MasterQuest.Mode.Daily:
				case MasterQuest.Mode.DayOfWeek:
					if(QuestData.IsChangeDaily(begDate, today)){
						return true;
					}
					break;
				case MasterQuest.Mode.Weekly:
					if(QuestData.IsChangeWeekly(begDate, today)){
						return true;
					}
					break;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns the previous unread state and clears it.
		/// </summary>
		public bool SetReaded()
		{
			bool read = isNew;
			isNew = false;
			return read;
		}

		public MasterQuest.Mode Mode {
			get {
				MasterQuest mq = GetMaster;
				return (mq == null)?MasterQuest.Mode.Unknown:mq.QuestMode;
			}
		}

		public uint PreGuideId {
			get {
				MasterQuest mq = GetMaster;
				return (mq == null)?0:mq.PreGuideId;
			}
		}

		/// <summary>
		/// Writes only the id when it is 0, matching the loading constructor's early stop.
		/// </summary>
		public void SaveToStream()
		{
			SaveManager.Write(qID);
			if(qID != 0){
				SaveManager.Write(isNew);
				SaveManager.Write(leftDay);
				SaveManager.Write(ownerId);
				SaveManager.Write(begDate);
				SaveManager.Write(unlimited);
			}
		}

		public static QuestData.Current LoadFromStream()
		{
			return new QuestData.Current();
		}
	}

	/// <summary>
	/// Completion record holding the id, the real time of completion, the mode at that time and,
	/// for DayOfWeek quests, the weekday. IsCompleted reads the mode and weekday from here rather
	/// than from the master record.
	/// </summary>
	[Serializable]
	public class Finished
	{
		[NonSerialized]
		private MasterQuest masterQ = null;
		private uint qID = 0;
		private System.DateTime realDay;
		/// <summary>
		/// Mode is kept as a byte and the weekday as an sbyte; the properties cast them, and
		/// SaveToStream writes these widths.
		/// </summary>
		private byte mode = (byte)MasterQuest.Mode.Unknown;
		private sbyte weekValue = (sbyte)MasterQuest.Daily.None;

		/// <summary>
		/// realDay is the current game clock; WeekValue is filled only for DayOfWeek quests and
		/// stays None otherwise.
		/// </summary>
		public Finished(uint what, MasterQuest qData)
		{
			qID = what;
			realDay = GameSystem.Instance.GetNowDateTime;
			Mode = MasterQuest.Mode.Unknown;
			WeekValue = MasterQuest.Daily.None;
			if(qData != null){
				Mode = qData.QuestMode;
				if(Mode == MasterQuest.Mode.DayOfWeek){
					WeekValue = qData.PreWeekDaily;
				}
			}
		}

		/// <summary>
		/// Must mirror Finished.SaveToStream field order and widths exactly.
		/// </summary>
		protected Finished()
		{
			qID = SaveManager.ReadUInt();
			if(qID != 0){
				realDay = SaveManager.ReadDateTime();
				mode = SaveManager.ReadByte(false);
				weekValue = SaveManager.ReadSByte();
			}else{
				Mode = MasterQuest.Mode.Unknown;
				WeekValue = MasterQuest.Daily.None;
			}
		}

		public MasterQuest GetMaster {
			get {
				if(masterQ == null){
					masterQ = Master.GetQuestRecord(qID);
				}
				return masterQ;
			}
		}

		public uint QuestID {
			get {
				return qID;
			}
		}

		public System.DateTime RealDay {
			get {
				return realDay;
			}
		}

		public MasterQuest.Mode Mode {
			get {
				return (MasterQuest.Mode)mode;
			}
			set {
				mode = (byte)value;
			}
		}

		public MasterQuest.Daily WeekValue {
			get {
				return (MasterQuest.Daily)weekValue;
			}
			set {
				weekValue = (sbyte)value;
			}
		}

		public uint DoneGuideId {
			get {
				MasterQuest mq = GetMaster;
				return (mq == null)?0:mq.DoneGuideId;
			}
		}

		public void SaveToStream()
		{
			SaveManager.Write(qID);
			if(qID != 0){
				SaveManager.Write(realDay);
				SaveManager.Write(mode);
				SaveManager.Write(weekValue);
			}
		}

		public static QuestData.Finished LoadFromStream()
		{
			return new QuestData.Finished();
		}
	}

	/// <summary>
	/// Start conditions taken from a master record: a real date range (built only when both dates
	/// are set), the prerequisite quests End and End2, reward and prerequisite achievements,
	/// season, weekday, and pre-item packets.
	/// </summary>
	public class QuestPre
	{
		protected MasterQuest data = null;
		protected RealRange range = null;
		private QuestArg preArg = null;

		public QuestPre(MasterQuest qData)
		{
			data = qData;
			if(qData.PreBegDate != null && qData.PreEndDate != null){
				range = new RealRange(qData.PreBegDate, qData.PreEndDate);
			}else{
				range = null;
			}
			if(qData.ListPre != null && qData.ListPre.Count > 0){
				preArg = new QuestArg(qData.ListPre, null);
			}else{
				preArg = null;
			}
		}

		public uint End {
			get {
				return data.PreFinished;
			}
		}

		public uint End2 {
			get {
				return data.PreFinished2;
			}
		}

		public MasterQuest.Daily Week {
			get {
				return data.PreWeekDaily;
			}
		}

		public bool IsDaily {
			get {
				return (Week == MasterQuest.Daily.None || Week == MasterQuest.Daily.Day)?true:false;
			}
		}

		public List<AchievementData.Kind> Achievement {
			get {
				return data.PreAchievement;
			}
		}

		/// <summary>
		/// Checks run in order: man must report each nonzero prerequisite completed (a null man
		/// fails), none of the reward achievements may be done yet, all pre achievements must be
		/// done, and the game season must match. TestReal and the pre packets follow. Non-players
		/// fail whenever either achievement list is non-empty.
		/// </summary>
		public bool Test(HumanData man, AnimalData owner)
		{
			if(End != 0 || End2 != 0){
				if(man != null){
					if(End != 0 && man.IsCompletedQuest(End, true) == false){
						return false;
					}
					if(End2 != 0 && man.IsCompletedQuest(End2, true) == false){
						return false;
					}
				}else{
					return false;
				}
			}
			if(data != null){
				List<AchievementData.Kind> reward = data.RewardAchievement;
				if(reward != null && reward.Count > 0){
					foreach(AchievementData.Kind kind in reward){
						if(man.IsPlayer){
							if(WorldData.Achievement.IsCompleted(kind)){
								return false;
							}
						}else{
							return false;
						}
					}
				}
				List<AchievementData.Kind> pre = Achievement;
				if(pre != null && pre.Count > 0){
					foreach(AchievementData.Kind kind in pre){
						if(man.IsPlayer){
							if(WorldData.Achievement.IsCompleted(kind) == false){
								return false;
							}
						}else{
							return false;
						}
					}
				}
				GameDate.Season sea = data.PreSeason;
				if(false == WorldData.SaveData.Today.IsMatchLotterySeason(sea, true)){
					return false;
				}
			}
			if(TestReal()){
				if(preArg != null){
					// owned is true when the owner is a steward or a human, and it is passed to
					// TestNeed as its talk flag.
					bool owned = false;
					if(owner != null){
						if(owner.IsSteward || owner.IsHuman){
							owned = true;
						}
					}
					return preArg.TestNeed(man, owned);
				}else{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// False when a date range exists and is not enabled, or when a DayOfWeek quest tied to a
		/// specific weekday (not Day, Week or None) is checked on a different shifted weekday.
		/// Example: for weekday value 1, a check on Tuesday at 10:00 shifts to Monday 17:00, where
		/// DayOfWeek is 1, so the quest still passes.
		/// </summary>
		public bool TestReal()
		{
			if(range != null && range.IsEnable == false){
				return false;
			}
			if(data != null){
				if(data.QuestMode == MasterQuest.Mode.DayOfWeek){
					MasterQuest.Daily when = data.PreWeekDaily;
					if(when != MasterQuest.Daily.Day && when != MasterQuest.Daily.Week && when != MasterQuest.Daily.None){
						System.DateTime now = QuestData.GetDailyMorning10Now();
						if((int)now.DayOfWeek != (int)when){
							return false;
						}
					}
				}
			}else{
				return false;
			}
			return true;
		}
	}

	/// <summary>
	/// Read-only view over a packet list of needs, rewards, ready items or pre items; arg must not
	/// be null. Achievement kinds other than None are collected at construction, and the list is
	/// left null when there are none.
	/// </summary>
	public class QuestArg
	{
		protected List<MasterQuest.QuestPacket> data = null;
		protected string msg = null;
		private List<AchievementData.Kind> achievement;

		public QuestArg(List<MasterQuest.QuestPacket> arg, string str)
		{
			data = arg;
			msg = str;
			achievement = new List<AchievementData.Kind>();
			foreach(MasterQuest.QuestPacket qp in arg){
				if(qp.Achievement != AchievementData.Kind.None){
					achievement.Add(qp.Achievement);
				}
			}
			if(achievement.Count == 0){
				achievement = null;
			}
		}

		public string Message {
			get {
				return msg;
			}
		}

		/// <summary>
		/// Only the first packet of the given type counts; a second packet of the same type is
		/// ignored.
		/// </summary>
		private int accessCount(MasterQuest.RewardType rt)
		{
			MasterQuest.QuestPacket qp = data.Find((MasterQuest.QuestPacket q) => {
				return q.RewardType == rt;
			});
			if(qp != null){
				return qp.Count;
			}
			return 0;
		}
		
		public int Gold {
			get {
				return accessCount(MasterQuest.RewardType.Gold);
			}
		}

		public int CountryLevel {
			get {
				return accessCount(MasterQuest.RewardType.CountryLevel);
			}
		}

		public int CountryExp {
			get {
				return accessCount(MasterQuest.RewardType.CountryExp);
			}
		}

		/// <summary>
		/// Builds a new list on each call from all Item packets in order, or returns null when
		/// there are none.
		/// </summary>
		public List<ItemData> Items {
			get {
				List<ItemData> id = new List<ItemData>();
				List<MasterQuest.QuestPacket> lp = data.FindAll((MasterQuest.QuestPacket q) => {
					return q.RewardType == MasterQuest.RewardType.Item;
				});
				if(lp != null && lp.Count > 0){
					foreach(MasterQuest.QuestPacket qp in lp){
						id.Add(new ItemData(qp.What, qp.Count));
					}
					return id;
				}
				return null;
			}
		}

		/// <summary>
		/// Item and Count index the Item packets in list order and return 0 past the end.
		/// </summary>
		public uint Item(int index)
		{
			List<MasterQuest.QuestPacket> lp = data.FindAll((MasterQuest.QuestPacket q) => {
				return q.RewardType == MasterQuest.RewardType.Item;
			});
			if(lp != null && lp.Count > 0 && index < lp.Count){
				return lp[index].What;
			}
			return 0;
		}

		public int Count(int index)
		{
			List<MasterQuest.QuestPacket> lp = data.FindAll((MasterQuest.QuestPacket q) => {
				return q.RewardType == MasterQuest.RewardType.Item;
			});
			if(lp != null && lp.Count > 0 && index < lp.Count){
				return lp[index].Count;
			}
			return 0;
		}

		public bool IsEnableAchievement {
			get {
				return (achievement != null && achievement.Count > 0)?true:false;
			}
		}

		public List<AchievementData.Kind> Achievement {
			get {
				return achievement;
			}
		}

		public int JobPoint {
			get {
				return accessCount(MasterQuest.RewardType.Job);
			}
		}

		public int ExplorePoint {
			get {
				return accessCount(MasterQuest.RewardType.Explore);
			}
		}

		public int SchoolPoint {
			get {
				return accessCount(MasterQuest.RewardType.School);
			}
		}

		/// <summary>
		/// Maps Agility to Speed, Strength to Stamina and Spirit to Spirit packets; any other code
		/// gives 0.
		/// </summary>
		public int Param3S(AnimalData.ParamCode code)
		{
			MasterQuest.RewardType rt;
			switch(code){
			case AnimalData.ParamCode.Agility:
				rt = MasterQuest.RewardType.Speed;
				break;
			case AnimalData.ParamCode.Strength:
				rt = MasterQuest.RewardType.Stamina;
				break;
			case AnimalData.ParamCode.Spirit:
				rt = MasterQuest.RewardType.Spirit;
				break;
			default:
				return 0;
			}
			MasterQuest.QuestPacket qp = data.Find((MasterQuest.QuestPacket q) => {
				return q.RewardType == rt;
			});
			if(qp != null){
				return qp.Count;
			}
			return 0;
		}

		/// <summary>
		/// Every check must hold: achievements completed (player only, since non-players fail if
		/// any are listed), gold, country level, each item count, then job, explore and school
		/// points. A null man fails.
		/// </summary>
		public bool TestNeed(HumanData man, bool talk)
		{
			if(man != null){
				if(IsEnableAchievement){
					if(man.IsPlayer){
						if(WorldData.Achievement.IsCompleted(Achievement) ==  false){
							return false;
						}
					}else{
						return false;
					}
				}
				if(man.Money < Gold){
					return false;
				}
				if(WorldData.SaveData.CurrentCountryLevel < CountryLevel){
					return false;
				}
				List<ItemData> li = Items;
				if(li != null && li.Count > 0){
					foreach(ItemData id in li){
						if(man.CountItem(id.Id) < id.Count){
							return false;
						}
					}
				}
				if(man.JobPointLocal < JobPoint){
					return false;
				}
				if(man.ExplorePointLocal < ExplorePoint){
					return false;
				}
				if(man.SchoolPointLocal < SchoolPoint){
					return false;
				}
				return true;
			}
			return false;
		}
	}
}
