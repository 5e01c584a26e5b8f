/*
 * Keeps every dungeon party in a list, plus a waitReturns list of animal ids that must be moved
 * out of a dungeon area. Manager methods find a member's unfinished party with Find, pass the call
 * on to PartyData and set the change flag. A PartyData goes from Ready to Explore in StartExplore
 * and becomes Finished once no active member is left. While exploring, SilentStep moves it forward
 * without a view through boost items, events, battles, traps and stage changes. When a member
 * leaves, dies or finishes, FinishStage hands out or drops that member's rewards and adds the id
 * to the global manager's waitReturns. RecoverArea later moves those animals to an exit area and
 * removes Finished parties, and SaveToStream and the load constructors must read and write fields
 * in the same order.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class PartyManager
{
	/// <summary>
	/// Most mutating methods set this flag (CleanPartys and GoneDungeon do not). The load
	/// constructor clears it and the public constructor sets it, so a new manager starts out as
	/// changed.
	/// </summary>
	public bool IsChanged { get { return _changeFlag; }set { _changeFlag = value; } }
	/// <summary>
	/// NonSerialized keeps the flag out of .NET serialization, and SaveToStream does not write it
	/// either.
	/// </summary>
	[NonSerialized]
	bool _changeFlag;

	/// <summary>
	/// Ids are added by PartyData.Exit, DeadEnd, Finish and CancelEnd when the member still stands
	/// in the dungeon area. Add does not check for duplicates, so an id can appear more than once.
	/// </summary>
	List<uint> waitReturns;// 入場可能になるまで待機
	/// <summary>
	/// Holds parties in every state. Finished parties stay here until CleanPartys or the disband
	/// step in SilentDungeon removes them.
	/// </summary>
	List<PartyData> listPartys;

	public void AddWaitReturns(uint who)
	{
		_changeFlag = true;
		waitReturns.Add(who);
	}
	public void DelWaitReturns(uint who)
	{
		_changeFlag = true;
		// List.Remove drops only the first match, so an id that was queued twice stays queued once
		// more.
		waitReturns.Remove(who);
	}
	public bool IsWaitReturns(uint who)
	{
		if (waitReturns.FindIndex(w => w == who) >= 0) return true;
		return false;
	}
	/// <summary>
	/// Counts entries, not distinct ids, so a duplicated id counts twice.
	/// </summary>
	public int LeftWaitReturns()
	{
		return waitReturns.Count;
	}

	/// <summary>
	/// Returns a new list of the Ready parties whose dungeon area matches; ScanFreeParty filters it
	/// further.
	/// </summary>
	public List<PartyData> ReadyList(AreaName area)
	{
		return listPartys.FindAll(pd => pd.PartyResult == PartyData.Result.Ready && (pd.Data.AreaName).IsEqual(area));
	}

	/// <summary>
	/// For each Ready party, takes out any active member who has wandered to another area. Exit
	/// looks the party up again by id through Find, which returns the first unfinished party
	/// holding that id as an active member.
	/// </summary>
	public void ExitStrayReadyMembers()
	{
		var findPartys = listPartys.FindAll(pd => pd.PartyResult == PartyData.Result.Ready);
		if (findPartys != null && findPartys.Count > 0)
		{
			foreach (var pd in findPartys)
			{
				foreach (var members in pd.ActiveMember)
				{
					if (members != null)
					{
						var ad = members.GetData;
						if (ad != null)
						{
							// Members already inside the party's area stay; only strays are
							// exited.
							if (pd.Data.AreaName.IsEqual(ad.NowArea)) continue;
							Exit(ad.AnimalId);
						}
					}
				}
			}
		}
	}

	public PartyData Find(uint who)
	{
		// Matches only active members of parties that are not Finished, so an id that exited or
		// died is no longer found. The first match in list order wins.
		foreach (var p in listPartys) if (p.PartyResult != PartyData.Result.Finished && p.TestMember(who)) return p;
		return null;
	}

	public List<PartyData> FindAll(uint who)
	{
		// Unlike Find, returns every matching party, so a caller can see an id that is active in
		// more than one party.
		return listPartys.FindAll(p => p.TestMember(who) && p.PartyResult != PartyData.Result.Finished);
	}

	public List<PartyData> ScanFreeParty(AreaName area)
	{
		List<PartyData> result = new List<PartyData>();
		foreach (var p in ReadyList(area))
			if (p.MembersCount < 3) result.Add(p);
		return result;
	}

	public PartyData CreateParty(AreaName area, HumanData leader)
	{
		if (leader != null)
		{
			PartyData pd = Find(leader.ManId);
			// Reuses the leader's current unfinished party instead of making a second one. A new
			// PartyData whose area has no enabled dungeon leaves Data null, and that party is
			// dropped with a null result.
			if (pd == null) { pd = new PartyData(area, leader); if (pd.Data == null) return null; listPartys.Add(pd); _changeFlag = true; }
			return pd;
		}
		return null;
	}
	public bool AddParty(HumanData leader, AnimalData add)
	{
		if (leader != null && add != null)
		{
			PartyData pd = null;
			// A human who is already active in another party is removed from it only when the
			// leader is the player or that human's dungeon team is broken. Otherwise pd stays
			// non-null, the add is skipped and the method returns false.
			if (add.IsHuman == true)
			{
				if ((pd = Find(add.AnimalId)) != null)
				{
					if (leader.IsPlayer == true || add.GetHuman.IsDungeonTeamBroken() == true)
					{
						pd.Exit(add.AnimalId); pd = null;
					}
				}
			}
			if (pd == null)
			{
				pd = Find(leader.ManId);
				// The limit of four matches AllMembersLimit and counts inactive entries too.
				// AddMember ignores an id already listed in any condition, yet this branch still
				// returns true.
				if (pd != null && pd.MembersCount < 4) { pd.AddMember(add); _changeFlag = true; return true; }
			}
		}
		return false;
	}
	public bool Departure(PartyData pd)
	{
		// StartExplore does not check the current state; calling it on an exploring party resets
		// HP and sends it back to the first stage.
		if (pd != null) { _changeFlag = true; pd.StartExplore(); return true; }
		return false;
	}
	public bool Departure(uint who)
	{
		return Departure(Find(who));
	}
	public bool DeadEnd(uint who)
	{
		PartyData pd = Find(who);
		if (pd != null) { _changeFlag = true; return pd.DeadEnd(who); }
		return false;
	}

	public bool Exit(uint who)
	{
		PartyData pd = Find(who);
		if (pd != null) { _changeFlag = true; return pd.Exit(who); }
		return false;
	}

	/// <summary>
	/// Removes the player from their party and rolls retirement for the others with their stored
	/// rates (false means no recompute). If exploration survives, the party moves to its next
	/// stage.
	/// </summary>
	public void ExitPlayer()
	{
		uint id = WorldData.SaveData.PlayerId;
		PartyData pd = Find(id);
		if (pd != null)
		{
			_changeFlag = true;
			pd.Exit(id);
			pd.ThinkNextStageForNPC(false);
			// ThinkNextStageForNPC may exit every remaining member, which ends the party; then the
			// stage is not changed.
			if (pd.PartyResult == PartyData.Result.Explore) pd.ChangeNextStage();
		}
	}

	/// <summary>
	/// Ends the run for every active member of the caller's party, not only for the caller.
	/// </summary>
	public bool Finish(uint who)
	{
		PartyData pd = Find(who);
		if (pd != null)
		{
			_changeFlag = true;
			var listMember = pd.Members;
			// Both flags are read once before the loop. Each pd.Finish deactivates a member, so
			// evaluating them inside the loop would change the answer partway through; for
			// example, the party would stop counting as the player's after the player is
			// processed.
			var isPlayersParty = pd.IsPlayersParty;
			var isParentParty = pd.IsParentParty(who);
			for (int i = 0; i < listMember.Count; i++)
			{
				var pm = listMember[i];
				// The last call in this loop finds the party empty and sets it to Finished.
				if (pm != null && pm.IsActive) pd.Finish(pm.Who, isPlayersParty, isParentParty);
			}
			return true;
		}
		return false;
	}

	public void AddReward(uint who, ArticleType type, uint id, int count, RewardData.TreasureTypes treasureType)
	{
		// A zero id or a non-positive count is ignored, as PartyData.AddReward also does.
		if (id > 0 && count > 0)
		{
			PartyData pd = Find(who);
			if (pd != null)
			{
				_changeFlag = true;
				pd.AddReward(type, id, count, treasureType);
			}
		}
	}

	public int RewardExplorePointTotal(uint who)
	{
		PartyData pd = Find(who);
		if (pd != null) return pd.RewardExplorePointTotal(who);
		return 0;
	}

	public List<RewardData> Rewards(uint who)
	{
		PartyData pd = Find(who);
		if (pd != null) return pd.Rewards(who);
		// Returns null, not an empty list, when the id has no unfinished party.
		return null;
	}


	/// <summary>
	/// Scans every party, Finished ones included, and kills off the first active entry for this
	/// human. It returns true as soon as one is found, so further entries in other parties are left
	/// alone.
	/// </summary>
	public bool GoneDungeon(HumanData man)
	{
		if (man != null && listPartys.Count > 0)
		{
			foreach (var p in listPartys)
			{
				foreach (var pm in p.Members)
				{
					if (pm != null && pm.IsActive && pm.AnimalId == man.ManId)
					{
						p.DeadEnd(pm);  // 先に探検を終了させる。
						return true;
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Runs one offscreen tick for all parties. The player's parties only lose members who are
	/// missing, restrained at home or not living. Other parties also lose Imu members, then advance
	/// by SilentStep, and are removed from the list once empty.
	/// </summary>
	public void SilentDungeon()
	{
		if (listPartys.Count > 0)
		{
			List<PartyData> disbands = null;
			foreach (var p in listPartys)
			{
				if (p.IsPlayersParty == true)
				{
					foreach (var pm in p.Members)
					{
						if (pm != null && pm.IsActive == true)
						{
							var ad = pm.GetData;
							// ad is tested first, so the later checks never read a null animal.
							if (ad == null || pm.IsHomeRestraint == true || ad.IsLiving == false)
							{
								p.DeadEnd(pm.Who); continue;
							}
						}
					}
					// Empty player parties are marked Finished but stay in the list; CleanPartys
					// removes them later.
					if (p.IsEmpty == true) p.EndExplore();
				}
				else
				{
					foreach (var pm in p.Members)
					{
						if (pm != null && pm.IsActive == true)
						{
							var ad = pm.GetData;
							if (ad == null || pm.IsHomeRestraint == true || ad.IsLiving == false || pm.IsImu == true)
							{
								p.DeadEnd(pm.Who); continue;
							}
						}
					}
					if (p.IsEmpty == true) p.EndExplore();
					// A party emptied above is already Finished, so this skip applies only to
					// Ready parties that still have someone in them.
					if (p.PartyResult == PartyData.Result.Ready) continue;

					if (p.PartyResult == PartyData.Result.Explore)
					{
						// Skipping time runs up to three steps per tick instead of one.
						int max = WorldData.IsSkipping == false ? 1 : 3;
						for (int i = 0; i < max; i++)
						{
							// SilentStep returns true only after a stage change, so a party
							// advances at most one stage per tick.
							if (p.SilentStep() == true) break;
							// A step can end the party through battle deaths or exits, so the loop
							// stops once the party is no longer exploring.
							if (p.PartyResult != PartyData.Result.Explore) break;
						}
					}
					if (p.IsEmpty == true)
					{
						// Removal waits until after the foreach, because removing from listPartys
						// while enumerating it would make List throw InvalidOperationException.
						if (disbands == null) disbands = new List<PartyData>();
						disbands.Add(p);
					}
				}
			}
			if (disbands != null) {
				foreach (var pd in disbands) listPartys.Remove(pd);
				disbands.Clear(); disbands = null;
			}
			// The flag is set on the global manager instance, not on this instance's _changeFlag.
			WorldData.DungeonPartys.IsChanged = true;
		}
	}

	/// <summary>
	/// Moves queued animals out of their dungeon area, clears their dungeon flag and removes
	/// Finished parties. Ids whose animal is not found or whose exit area is disabled stay in the
	/// queue for a later call.
	/// </summary>
	public void RecoverArea()
	{
		if (waitReturns != null)
		{
			List<AnimalData> arrivals = new List<AnimalData>();
			AnimalData deadPc = null;

			foreach (var c in waitReturns)
			{
				var ad = WorldData.FindAnimal(c);
				if (ad != null)
				{
					// A player who is not in the dead-view state is held back. If they are also no
					// longer flagged as in a dungeon, they are kept as deadPc (the last one wins)
					// and handled after the loop. If they are still flagged, they wait.
					if (ad.IsPlayer == true && ad.GetHuman.IsDeadViewPC == false)
					{
						if (ad.GetHuman.IsDungeon == false) deadPc = ad;
						continue;
					}

					AreaName exit;
					// The yomi area exits to itself; any other area uses its linked exit.
					if (ad.NowArea.IsEqual(AreaData.YomiArea) == true) exit = AreaData.YomiArea;
					else exit = LinkAreaData.GetExitArea(ad.NowArea);
					if (exit.IsEnable() == true)
					{
						// An event animal outside a dungeon area keeps its current area but is
						// still released from the queue.
						if (ad.IsEvent && AreaData.IsDungeon(ad.NowArea) == false) { }
						else ad.NowArea = exit;
						arrivals.Add(ad);
					}
				}
			}

			if (deadPc != null)
			{
				// Goes through the global manager's DeadEnd, which finds the player's unfinished
				// party by id and kills off their entry.
				WorldData.DungeonPartys.DeadEnd(deadPc.AnimalId);
				arrivals.Add(deadPc);
			}

			// Release happens in a second pass, because DelWaitReturns changes waitReturns, which
			// the loop above enumerates.
			foreach (var ad in arrivals)
			{
				DelWaitReturns(ad.AnimalId);
				ad.SetDungeonFlag(false);
			}
			arrivals.Clear(); arrivals = null;
			CleanPartys();
		}
	}

	public void CleanPartys()
	{
		if (listPartys != null)
		{
			listPartys.RemoveAll(r => r.PartyResult == PartyData.Result.Finished);
		}
	}

	/// <summary>
	/// The format is the waitReturns list, then a ushort party count, then each party. The count
	/// cast allows at most 65535 parties.
	/// </summary>
	public void SaveToStream()
	{
		SaveManager.Write(waitReturns);
		if (listPartys != null && listPartys.Count > 0)
		{
			SaveManager.Write((ushort)listPartys.Count);
			for (int i = 0; i < listPartys.Count; i++) listPartys[i].SaveToStream();
		}
		else
		{
			SaveManager.Write((ushort)0);
		}
	}

	/// <summary>
	/// Reads fields in exactly the order SaveToStream writes them. The bool argument only separates
	/// this constructor from the public one.
	/// </summary>
	protected PartyManager(bool load)
	{
		waitReturns = SaveManager.ReadListUInt();
		// A missing stored list becomes empty, so the list methods can add and remove without a
		// null check.
		if (waitReturns == null) waitReturns = new List<uint>();

		listPartys = new List<PartyData>();
		int length = SaveManager.ReadUShort();
		if (length > 0)
		{
			for (int i = 0; i < length; i++) listPartys.Add(PartyData.LoadFromStream());
		}

		// A freshly loaded state counts as unchanged until something is modified.
		_changeFlag = false;
	}

	public static PartyManager LoadFromStream()
	{
		return new PartyManager(true);
	}

	public PartyManager()
	{
		// A new manager starts marked as changed, so its empty state gets saved.
		_changeFlag = true;
		listPartys = new List<PartyData>();
		waitReturns = new List<uint>();
	}


	/// <summary>
	/// One party tied to one DungeonData run. Index 0 is the creating leader, and members are never
	/// removed from listMembers; leaving only changes their Condition.
	/// </summary>
	[Serializable]
	public class PartyData
	{
		DungeonData dungeonData;
		public DungeonData Data { get { return dungeonData; } }
		/// <summary>
		/// Reads through dungeonData, so it needs a party that has dungeon data.
		/// </summary>
		uint dustItemId { get { return dungeonData.DustItemId; } }

		public const int HumanMembersLimit = 3;
		public const int AllMembersLimit = 4;
		List<PartyMember> listMembers;
		public List<PartyMember> Members { get { return listMembers; } }
		/// <summary>
		/// Returns null instead of throwing for an index outside the list.
		/// </summary>
		public PartyMember GetMember(int ofs)
		{
			if (ofs >= 0 && ofs < listMembers.Count) return listMembers[ofs];
			return null;
		}
		public enum Result
		{
			Ready,
			Explore,
			Finished,
		}
		public enum Condition
		{
			Active,
			Exit,
			Dead,
			Finish,
		}
		/// <summary>
		/// A new party starts as Ready, StartExplore sets Explore, and EndExplore sets Finished.
		/// </summary>
		Result partyResult;
		public Result PartyResult { get { return partyResult; } }
		public int MembersCount { get { return listMembers.Count; } }

		/// <summary>
		/// Puts every member into the dungeon area, flags them, refills HP to MaxHP and links the
		/// humans to one another before the first stage is set.
		/// </summary>
		public void StartExplore()
		{
			partyResult = Result.Explore;
			for (int i = 0; i < listMembers.Count; i++)
			{
				PartyMember pm = listMembers[i];
				if (pm != null && pm.GetData != null)
				{
					if (pm.GetData.NowArea != dungeonData.AreaName) pm.GetData.NowArea = dungeonData.AreaName;
					if (pm.IsDungeon == false) pm.SetDungeonFlag(true);
					pm.NowHP = pm.MaxHP;
					HumanData hd = pm.GetHuman;
					if (hd != null)
					{
						for (int j = 0; j < listMembers.Count; j++)
						{
							PartyMember pmImp = listMembers[j];
							HumanData hdImp = pmImp.GetHuman;
							if (hdImp != null && hd.AnimalId != hdImp.AnimalId)
							{
								hd.CancelTogetherDungeon(hdImp, false);	// 探検キャンセル送出チェック済
								// Each pair of humans is visited from both sides, so with humans A
								// and B, A gains 25 toward B in each pass, 50 in total, and B the
								// same toward A.
								hd.AddImpression(hdImp, 25); hdImp.AddImpression(hd, 25);
							}
						}
					}
				}
			}
			// The stage change comes after the members are placed and healed.
			ChangeStage(dungeonData.FirstStageId);
		}

		public void EndExplore()
		{
			partyResult = Result.Finished;
		}

		public HumanData Leader
		{
			get
			{
				// There is no promotion: once member 0 is inactive, Leader is null even if others
				// remain.
				PartyMember pm = GetMember(0);
				return (pm != null && pm.IsActive == true) ? pm.GetHuman : null;
			}
		}

		/// <summary>
		/// True when another active human in the party is a parent or child of me, and either that
		/// human is the player or me is the player. Adults are checked with IsChildren(me) and
		/// children with IsParentID(me); a zero id gives false.
		/// </summary>
		public bool IsParentParty(uint me)
		{
			if (me != 0)
			{
				for (int i = 0; i < listMembers.Count; i++)
				{
					var pm = listMembers[i];
					if (pm != null && pm.IsActive == true && pm.Who != me)
					{
						AnimalData ad = pm.GetData;
						if (ad != null && ad.IsHuman == true)
						{
							HumanData hd = ad.GetHuman;
							if (hd != null)
							{
								bool valid = false;
								if (hd.IsAdult == true) valid = hd.IsChildren(me);
								else if (hd.IsChild == true) valid = hd.IsParentID(me);

								if (valid == true)
								{
									if (hd.IsPlayer == true || me == HumanData.PlayerId)
									{
										return true;
									}
								}
							}
						}
					}
				}
			}
			return false;
		}

		public List<PartyMember> ActiveMember
		{
			get
			{
				// Builds a new list on each call, so changing it does not change the party.
				List<PartyMember> list = new List<PartyMember>();
				for (int i = 0; i < listMembers.Count; i++)
				{
					PartyMember pm = listMembers[i];
					if (pm != null && pm.IsActive == true) list.Add(pm);
				}
				return list;
			}
		}
		public int ActiveMemberCount
		{
			get
			{
				int count = 0;
				for (int i = 0; i < listMembers.Count; i++)
				{
					PartyMember pm = listMembers[i];
					if (pm != null && pm.IsActive == true) count++;
				}
				return count;
			}
		}
		/// <summary>
		/// Also true for a party with no entries at all.
		/// </summary>
		public bool IsEmpty
		{
			get
			{
				for (int i = 0; i < listMembers.Count; i++)
				{
					PartyMember pm = listMembers[i];
					if (pm != null && pm.IsActive == true) return false;
				}
				return true;
			}
		}
		public PartyMember GetPlayer
		{
			get
			{
				for (int i = 0; i < listMembers.Count; i++)
				{
					PartyMember pm = listMembers[i];
					if (pm != null && pm.IsActive == true && pm.IsPlayer == true) return pm;
				}
				return null;
			}
		}
		public PartyMember GetImu
		{
			get
			{
				for (int i = 0; i < listMembers.Count; i++)
				{
					PartyMember pm = listMembers[i];
					if (pm != null && pm.IsActive == true && pm.IsImu == true) return pm;
				}
				return null;
			}
		}
		/// <summary>
		/// Both properties scan the members on each access. After the player exits, IsPlayersParty
		/// turns false.
		/// </summary>
		public bool IsImu { get { return GetImu != null; } }
		public bool IsPlayersParty { get { return GetPlayer != null; } }

		public void AddMember(AnimalData add)
		{
			// FindMember matches entries in any condition, so a member who exited or died cannot
			// rejoin this party.
			if (add != null && FindMember(add.AnimalId) == null)
			{
				PartyMember pm = new PartyMember(add);
				listMembers.Add(pm);
				pm.SetDungeonFlag(true);
			}
		}

		public bool TestMember(uint who)
		{
			// Only active entries count here, while FindMember below ignores condition.
			foreach (var pm in listMembers) if (pm.IsActive && pm.Who == who) return true;
			return false;
		}

		public PartyMember FindMember(uint who)
		{
			foreach (var pm in listMembers) if (pm.Who == who) return pm;
			return null;
		}

		public PartyMember FindImu()
		{
			foreach (var pm in listMembers) if (pm.IsActive && pm.IsImu == true) return pm;
			return null;
		}

		public MasterDungeonLottery NextStageLotteryResult
		{
			get
			{
				if (dungeonData != null) return dungeonData.GetNextStageLotteryResult(this);
				return null;
			}
		}

		public void ChangeStage(uint stageId)
		{
			if (dungeonData != null) dungeonData.ChangeStage(stageId, this);
		}

		/// <summary>
		/// Tries the lottery first. If it gives nothing or stage 0, the table's NextStageId is
		/// used. Zero from both means the final stage, so nothing changes and false is returned.
		/// </summary>
		public bool ChangeNextStage()
		{
			uint nextStageId = 0;
			MasterDungeonLottery mdl = NextStageLotteryResult;
			if (mdl != null)
			{
				nextStageId = mdl.StageId;
			}

			// 抽選に失敗したのならテーブルから次ステージIDを取得する
			if (nextStageId == 0)
			{
				nextStageId = dungeonData.NextStageId;
			}

			// nextStageIdは0であればダンジョン最後のステージ
			if (nextStageId != 0)
			{
				ChangeStage(nextStageId);
				return true;
			}
			return false;
		}

		public bool StageClear(uint who)
		{
			PartyMember pm = FindMember(who);
			// Condition stays Active; FinishStage only grants the stage-clear or area-clear
			// happiness.
			if (pm != null) { pm.FinishStage(Condition.Active, IsPlayersParty); return true; }
			return false;
		}

		public bool Exit(uint who)
		{
			PartyMember pm = FindMember(who);
			if (pm != null)
			{
				// The arguments are evaluated before FinishStage changes the condition, so an
				// exiting player still makes IsPlayersParty true for their own reward handout.
				pm.FinishStage(Condition.Exit, IsPlayersParty, IsParentParty(who));
				// Only members still standing in the dungeon area are queued for RecoverArea.
				if (pm.GetData.NowArea == Data.AreaName) WorldData.DungeonPartys.AddWaitReturns(who);
				if (IsEmpty) EndExplore();
				return true;
			}
			return false;
		}

		public bool DeadEnd(uint who)
		{
			return DeadEnd(FindMember(who));
		}
		/// <summary>
		/// Dead uses the default flags; FinishStage then drops the member's pending rewards instead
		/// of handing them out.
		/// </summary>
		public bool DeadEnd(PartyMember pm)
		{
			if (pm != null)
			{
				pm.FinishStage(Condition.Dead);
				if (pm.GetData != null && pm.GetData.NowArea == Data.AreaName) WorldData.DungeonPartys.AddWaitReturns(pm.Who);
				if (IsEmpty) EndExplore();
				return true;
			}
			return false;
		}

		public bool Finish(uint who, bool isPlayersParty, bool isParentParty)
		{
			PartyMember pm = FindMember(who);
			if (pm != null)
			{
				pm.FinishStage(Condition.Finish, isPlayersParty, isParentParty);
				// The isPlayersParty and isParentParty values come from the caller, because the
				// manager computes them once before finishing everyone.
				if (pm.GetData.NowArea == Data.AreaName) WorldData.DungeonPartys.AddWaitReturns(who);
				// 初ダンジョン踏破チェック
				if (pm.IsPlayer == true) pm.GetHuman.CompleteAchievement(AchievementData.Kind.FirstDungeon);
				if (IsEmpty) EndExplore();
				return true;
			}
			return false;
		}

		/// <summary>
		/// Marks a member as dead in the same way but leaves the party result alone. If the animal
		/// is not flagged as in a dungeon or has no entry here, its flag is cleared and a human is
		/// sent home.
		/// </summary>
		public bool CancelEnd(AnimalData ad)
		{
			if (ad != null && ad.IsDungeon == true)
			{
				uint who = ad.AnimalId;
				PartyMember pm = FindMember(who);
				if (pm != null)
				{
					pm.FinishStage(Condition.Dead);
					if (pm.GetData.NowArea == Data.AreaName) WorldData.DungeonPartys.AddWaitReturns(who);
					return true;
				}
				else ad.SetDungeonFlag(false);
			}
			if (ad.IsHuman == true) ad.GetHuman.GoHome();
			return false;
		}


		/// <summary>
		/// Shares one reward among the active humans who are eligible. Items are split count / n
		/// each, and the remainder goes one apiece to members after a random shuffle. A weapon or
		/// skill gives every member one copy. A member who already owns that weapon or skill gets
		/// an item in its place, and the rewards wait on the member until FinishStage.
		/// </summary>
		public void AddReward(ArticleType type, uint id, int count, RewardData.TreasureTypes treasureType)
		{
			if (id > 0 && count > 0)
			{
				List<PartyMember> listPM = new List<PartyMember>();
				Dictionary<uint, List<RewardData>> rewardTable = new Dictionary<uint, List<RewardData>>();
				for (int i = 0; i < listMembers.Count; i++)
				{
					PartyMember pm = listMembers[i];
					if (pm != null && pm.IsActive == true && pm.IsHuman == true)
					{
						// 不正に強いNPCを渡された対策
						if (pm.IsPlayer == false && pm.IsWrapSlotPC == true) continue;
						listPM.Add(pm);
						rewardTable.Add(pm.AnimalId, new List<RewardData>());
					}
				}

				if (listPM.Count > 0)
				{
					// For example, 7 items and 3 members gives each = 2 and remain = 1. With 2
					// items and 3 members, each = 0, so this first pass is skipped.
					int each = type != ArticleType.Item ? 1 : count / listPM.Count;
					if (each > 0)
					{
						for (int i = 0; i < listPM.Count; i++)
						{
							PartyMember pm = listPM[i];
							if (pm != null)
							{
								RewardData addReward = null;
								if ((type == ArticleType.Weapon && pm.IsHaveWeapon(id) == true) || (type == ArticleType.Skill && pm.IsHaveSkill(id) == true))
								{
									// The replacement is chosen in this order: the dungeon's swap
									// item, then a random non-charge Powerup item of matching
									// rarity, then the dust item. If none of these exists, the
									// member gets nothing.
									uint swapItem = dungeonData.SwapItemId;
									if (swapItem == 0)
									{
										int rarity = 0;
										if (type == ArticleType.Weapon)
										{
											var mw = Master.GetWeaponRecord(id);
											if (mw != null) rarity = mw.Rarity;
										}
										else if (type == ArticleType.Skill)
										{
											var ms = Master.GetSkillRecord(id);
											// Skill rarity is shifted up by one before matching
											// item rarity, so a skill of rarity 2 looks for rarity
											// 3 items.
											if (ms != null) rarity = ms.Rarity + 1;
										}
										if (rarity != 0)
										{
											var listItem = Master.Item.FindAll((f) => { return (f.Type == ItemType.Powerup && f.IsCharges == false && f.Rarity == rarity); });
											if (listItem != null && listItem.Count > 0)
											{
												swapItem = listItem[UnityUtility.RangeRandom(0, listItem.Count)].Id;
											}
										}
										if (swapItem == 0 && dustItemId > 0) swapItem = dustItemId;
									}
									if (swapItem > 0) addReward = new RewardData(ArticleType.Item, swapItem, 1, treasureType);
								}
								else
								{
									addReward = new RewardData(type, id, each, treasureType);
								}

								if (addReward != null) rewardTable[pm.AnimalId].Add(addReward);
							}
						}
					}

					// Only items leave a remainder; other types have remain = 0.
					int remain = type != ArticleType.Item ? 0 : count % listPM.Count;
					if (remain != 0)
					{
						List<PartyMember> listShuffle = listPM;
						// listShuffle is the same list object as listPM, so this sort reorders
						// listPM itself. The comparer returns a random result on each comparison.
						listShuffle.Sort((x, y) => { return UnityUtility.RangeRandom(-1, 2); });
						for (int i = 0; i < listPM.Count; i++)
						{
							PartyMember pm = listPM[i];
							if (pm != null)
							{
								if (remain > 0)
								{
									// Looks up the item share the member got in the first pass and
									// adds one, so with 7 items over 3 members one member ends
									// with 3.
									RewardData newReward = rewardTable[pm.AnimalId].Find(f => { return f.Id == id; });
									if (newReward != null) { newReward.Num += 1; }
									else { newReward = new RewardData(type, id, 1, treasureType); rewardTable[pm.AnimalId].Add(newReward); }
									remain -= 1;
								}
								else if (each == 0 && dustItemId > 0)
								{
									RewardData newReward = rewardTable[pm.AnimalId].Find(f => { return f.Id == id; });
									if (newReward != null) { newReward.Num += 1; }
									else { newReward = new RewardData(ArticleType.Item, dustItemId, 1, treasureType); rewardTable[pm.AnimalId].Add(newReward); }
								}
							}
						}
					}

					// 各員へ分配開始
					foreach (var p in listPM)
					{
						List<RewardData> newRewards = rewardTable[p.AnimalId];
						// Rewards are only stored on the member here; receiveRewards gives them to
						// the human on exit or finish.
						if (newRewards != null) foreach (var rd in newRewards) p.AddReward(rd);
					}
				}
			}
		}

		public int RewardExplorePointTotal(uint who)
		{
			var pm = FindMember(who);
			if (pm != null) return pm.RewardExplorePointTotal;
			return 0;
		}


		public int GetRewardExp(uint who, AnimalData.ParamCode code)
		{
			var pm = FindMember(who);
			// Converts the raw stored value through the animal's weapon-based exp rule before
			// returning it.
			return (pm != null) ? pm.GetParamExpFromWeapon(code, pm.GetRewardExp(code)) : 0;
		}

		public void AddRewardExp(uint who, AnimalData.ParamCode code, int value)
		{
			var pm = FindMember(who);
			if (pm != null && pm.IsActive == true && pm.IsHuman == true)
			{
				// 不正に強いNPCを渡された対策
				if (pm.IsPlayer == true || pm.IsWrapSlotPC == false) pm.AddRewardExp(code, value);
			}
		}

		public List<RewardData> Rewards(uint who)
		{
			PartyMember pm = FindMember(who);
			if (pm != null) return pm.Rewards;
			return null;
		}

		// 帰宅条件をまとめるメソッド
		public List<PartyMember> ThinkNextStageForNPC(bool isUpdateRate)
		{
			// Each active member rolls RangeRandom(0, 100) against its RetireRate, and a roll
			// below the rate exits that member through Exit, which hands out its rewards. Returns
			// null when nobody leaves.
			List<PartyMember> listExit = null;
			for (int i = 0; i < listMembers.Count; i++)
			{
				PartyMember pm = listMembers[i];
				if (pm != null && pm.IsActive == true)
				{
					// With false, the rate from the last UpdateRetireRate is reused. That is 0 for
					// a member whose rate was never computed since creation or load, because
					// retireRate is not saved.
					if (isUpdateRate == true) pm.UpdateRetireRate();
					int rate = pm.RetireRate;
					if (UnityUtility.RangeRandom(0, 100) < rate)
					{
						Exit(pm.AnimalId);
						if (listExit == null) listExit = new List<PartyMember>();
						listExit.Add(pm);
					}
				}
			}
			return listExit;
		}

		#region Silent
		/// <summary>
		/// thinkUseBoostItem tries these types in this order and stops at the first item it uses.
		/// </summary>
		private static readonly ItemType[] silentUseBoostItemTypes = { ItemType.Trap, ItemType.EnemyAvoid, ItemType.TrapAvoid, ItemType.StatusBoost, ItemType.ExpBoost };

		/// <summary>
		/// Advances the dungeon one step: lets each member consider one boost item, then resolves
		/// the stage end or the event due at this step. Returns true only when the party moved to a
		/// new stage.
		/// </summary>
		public bool SilentStep()
		{
			int nextStep = dungeonData.NextEventStep;
			// A non-positive next event step that does not equal StepMax is replaced by step 1
			// before it is applied.
			if (nextStep <= 0 && nextStep != dungeonData.StepMax) nextStep = 1;
			dungeonData.SetStep(nextStep);

			for (int i = 0; i < listMembers.Count; i++)
			{
				PartyMember pm = listMembers[i];
				if (pm != null && pm.IsActive == true) thinkUseBoostItem(pm);
			}

			// NPC退場、ステージクリア、戦闘、罠の判定カウント
			if (dungeonData.IsStepMax == true)
			{
				uint bossEventId = dungeonData.BossGroupId;
				if (bossEventId > 0)
				{
					for (int i = 0; i < listMembers.Count; i++)
					{
						PartyMember pm = listMembers[i];
						if (pm != null && pm.IsActive == true) thinkUseAmulet(pm);
					}
					// The stage is cleared only if the boss battle leaves someone standing. On a
					// loss the party stays at the last step, and SilentDungeon tries again on a
					// later tick.
					if (battle(bossEventId) == true && silentStageClear() == true) return true;
				}
				else
				{
					if (silentStageClear() == true) return true;
				}
			}
			else if (dungeonData.IsArrivalEventStep == true)
			{
				switch (dungeonData.NextEvent)
				{
					case DungeonData.Event.Enemy:
						silentEnemyEvent();
						break;
					case DungeonData.Event.Reward:
						silentRewardEvent();
						break;
					case DungeonData.Event.Trap:
						silentTrapEvent();
						break;
				}
				// A new event is drawn only after an arrival step, so the next SilentStep walks
				// toward that new event.
				dungeonData.LotteryNextEvent();
			}
			return false;
		}

		/// <summary>
		/// Adds clear points, recomputes retire rates and rolls exits. If the party is still
		/// exploring, it moves to the next stage; on the final stage every remaining member exits,
		/// which sets the party to Finished.
		/// </summary>
		bool silentStageClear()
		{
			dungeonData.AddClearPoint(dungeonData.ClearPoint);
			ThinkNextStageForNPC(true);
			if (partyResult == Result.Explore)
			{
				if (ChangeNextStage() == true)
				{
					for (int i = 0; i < listMembers.Count; i++)
					{
						PartyMember pm = listMembers[i];
						// StageClear runs after the stage change, once for each member who stayed.
						if (pm != null && pm.IsActive == true) StageClear(pm.Who);
					}
					return true;
				}
				else
				{
					for (int i = 0; i < listMembers.Count; i++)
					{
						PartyMember pm = listMembers[i];
						if (pm != null && pm.IsActive == true) Exit(pm.Who);
					}
				}
			}
			return false;
		}

		void silentEnemyEvent()
		{
			// An active enemy-avoid boost uses up the encounter instead of a battle.
			if (dungeonData.IsEnemyAvoid == false)
			{
				MasterEnemyLottery mel = dungeonData.GetEnemyLotteryResult(Leader);
				if (mel != null)
				{
					uint gid = mel.EnemyGroupId;
					if (gid > 0) battle(gid);
				}
			}
			else
			{
				dungeonData.ExpendBoostItem(ItemType.EnemyAvoid);
			}
		}

		private void silentRewardEvent()
		{
			MasterRewardLottery mrl = dungeonData.GetRewardLotteryResult(Leader);
			// The reward lottery takes the current Leader, which is null once member 0 is
			// inactive.
			if (mrl != null) AddReward(mrl.ArticleType, mrl.ArticleId, mrl.Num, RewardData.TreasureTypes.Normal);
		}

		void silentTrapEvent()
		{
			if (dungeonData.IsTrapAvoid == false)
			{
				MasterTrapLottery mtl = dungeonData.TrapLotteryResult;
				if (mtl != null)
				{
					uint tid = mtl.TrapId;
					MasterTrap mt = Master.GetTrapRecord(tid);
					if (mt != null)
					{
						// A trap of range All hits every active member, and a PC trap hits only
						// member 0. Anyone left at zero HP is killed off at once.
						if (mt.Range == TrapRange.All)
						{
							for (int i = 0; i < listMembers.Count; i++)
							{
								PartyMember pm = listMembers[i];
								if (pm != null && pm.IsActive == true)
								{
									pm.Trap(mt);
									if (pm.IsEmptyHP == true) DeadEnd(pm.Who);
								}
							}
						}
						else if (mt.Range == TrapRange.PC)
						{
							PartyMember pm = GetMember(0);  // 先頭が主人公なので
							if (pm != null && pm.IsActive == true)
							{
								pm.Trap(mt);
								if (pm.IsEmptyHP == true) DeadEnd(pm.Who);
							}
						}
					}
				}
			}
			else
			{
				dungeonData.ExpendBoostItem(ItemType.TrapAvoid);
			}
		}

		public bool SilentBattle(uint enemyGroupId)
		{
			MasterEnemyGroup mg = Master.GetEnemyGroupRecord(enemyGroupId);
			if (mg == null) return false;
			return SilentBattle(mg);
		}

		/// <summary>
		/// Each active member loses HP based on how far their stat average falls short of the
		/// dungeon's exit rate, plus random noise. Amulets are removed afterwards, and the battle
		/// is won if at least one member keeps some HP.
		/// </summary>
		public bool SilentBattle(MasterEnemyGroup masterEnemyGroup)
		{
			int exitRate = dungeonData.ExitRate;
			int countActive = 0;
			// The loop only runs when some member is active, so countAlive is at least 1 whenever
			// it is used as a divisor. It is read once, so a member who drops to zero does not
			// change the share for the others.
			int countAlive = ActiveMemberCount;
			for (int i = 0; i < listMembers.Count; i++)
			{
				PartyMember pm = listMembers[i];
				if (pm != null && pm.IsActive == true)
				{
					// HP計算
					int average = pm.GetAverageValue3S(false);
					int overValue = average - exitRate;
					if (overValue < 0)
					{
						// For example, exitRate 60 and average 50 gives -10, then another -6 (60 /
						// 10), so -16. With noise of -20 and 3 members, CeilToInt(-36 / 3.0) = -12
						// HP.
						if(exitRate > 0) overValue -= exitRate / 10;
					}
					else
					{
						// A member whose average is at least the exit rate takes only the random
						// noise, from 0 to -30 before division.
						overValue = 0;
					}
					int noise = UnityUtility.RangeRandom(0, 31) * -1;
					int result = Mathf.CeilToInt((overValue + noise) / (float)countAlive);
					pm.AddHP(result);
					if (pm.IsEmptyHP == false) countActive++;
					pm.RemoveAmulet();
				}
			}

			if (countActive > 0)
			{
				// 報酬（224）
				uint rewardId = masterEnemyGroup.RewardLotteryId;
				if (rewardId != 0)
				{
					MasterRewardLottery mrl = Master.GetRewardLotteryResult(rewardId, Leader);
					if (mrl != null) AddReward(mrl.ArticleType, mrl.ArticleId, mrl.Num, RewardData.TreasureTypes.Monster);
				}

				// 経験値
				for (int i = 0; i < listMembers.Count; i++)
				{
					PartyMember pm = listMembers[i];
					if (pm != null && pm.IsActive == true && pm.IsEmptyHP == false)
					{
						foreach (AnimalData.ParamCode c in AnimalData.ParamCodes)
						{
							int add = pm.GetParamExpFromWeapon(c, (int)masterEnemyGroup.Exp);
							if (add > 0)
							{
								// +20%
								add = add * 120 / 100;
								pm.AddRewardExp(c, add);
							}
						}

						// 使用技の経験値（スロット）※ダンジョン遠征中は使用技のみ
						SkillData[] skills = pm.Skills;
						if (skills != null)
						{
							WeaponAttribute wa = pm.WeaponAttribute;
							for (int j = 0; j < skills.Length; j++)
							{
								if (skills[j].IsExist == true && skills[j].IsActiveSkill(wa) == true)
								{
									// Each existing skill that is active for the current weapon
									// attribute gets a random amount, and a roll of 0 adds
									// nothing.
									int add = UnityUtility.RangeRandom(0, 5 + 1);
									if (add > 0) pm.AddRewardSkillExp(skills[j].Slot, add);
								}
							}
						}
					}
				}

				return true;
			}

			return false;
		}

		/// <summary>
		/// SilentBattle only changes HP; this wrapper then kills off every active member left at
		/// zero HP. Dead members then make IsEmpty true and end the party.
		/// </summary>
		bool battle(uint enemyGroupId)
		{
			MasterEnemyGroup mg = Master.GetEnemyGroupRecord(enemyGroupId);
			if (mg == null) return false;

			// HP計算にconditionを絡める場合はここでFindAlive(true)すると二度手間になるのでSilentBattleの方で作業すること
			bool result = SilentBattle(mg);

			for (int i = 0; i < listMembers.Count; i++)
			{
				PartyMember pm = listMembers[i];
				if (pm != null && pm.IsActive == true && pm.IsEmptyHP == true)
				{
					DeadEnd(pm.Who);
				}
			}
			return result;
		}

		/// <summary>
		/// Picks and uses at most one item per call, checking the types in silentUseBoostItemTypes
		/// order; only humans take part. Lower HP, a higher exit rate relative to the member's stat
		/// average, or a boss make items more likely to be used.
		/// </summary>
		private bool thinkUseBoostItem(PartyMember pm)
		{
			HumanData hd = pm == null ? null : pm.GetHuman;
			if (hd != null)
			{
				int exitRate = dungeonData.ExitRate;
				int average = pm.GetAverageValue3S(false);
				int hpPercent = pm.NowHPPersent;

				foreach(var type in silentUseBoostItemTypes)
				{
					ItemData bi = ItemData.None;

					switch(type)
					{
						case ItemType.Trap:
							// && binds tighter than ||, so this holds with a boss present and HP
							// under 75%, or with HP under 50% whether or not a boss is present.
							if(dungeonData.IsExistBoss == true && hpPercent < 75 || hpPercent < 50)
							{
								// 攻撃の罠を拾う
								if (ActiveMemberCount >= 2) bi = pm.FindBagItem(3820 /* 水の罠 */, 3822 /* 暗黒の罠 */);
								if (bi.IsExist == false) bi = pm.FindBagItem(3800 /* 炎の罠 */, 3803 /* 地震の罠 */);
							}
							// Tried only when no attack trap was found, a boss exists, the exit
							// rate is at least average minus 5, and SP is under 50%.
							if (bi.IsExist == false && dungeonData.IsExistBoss == true && exitRate >= average - 5 && pm.NowSPPersent < 50)
							{
								// 補助の罠を拾う
								bi = pm.FindBagItem(3970 /* SP回復の罠 */, 3972 /* 回復の印 */);
							}
							break;
						case ItemType.EnemyAvoid:
							if (hpPercent < 50 && exitRate >= average) bi = pm.FindBagItem(type);
							break;
						case ItemType.TrapAvoid:
							if (exitRate >= average - 5 && dungeonData.TrapLimit >= 4) bi = pm.FindBagItem(type);
							break;
						case ItemType.StatusBoost:
							if (exitRate >= average - 5) bi = pm.FindBagItem(type);
							break;
						case ItemType.ExpBoost:
							if (exitRate >= average - 10) bi = pm.FindBagItem(type);
							break;
					}

					if (bi.IsExist == true)
					{
						// 常設トラップは拾えないようにし、ブーストアイテムのみ拾えるようにした
						if (bi.IsDungeonBoost == true)
						{
							// A boost item that is not accepted does not end the search; the next
							// type is tried.
							if (dungeonData.UseBoostItem(hd, bi.Id) == true) return true;
						}
						// 所持トラップアイテム
						else if (type == ItemType.Trap)
						{
							MasterTrap mt = Master.GetTrapRecord((uint)bi.EffectValue);
							if (mt != null)
							{
								if (mt.Range == TrapRange.All)
								{
									for (int i = 0; i < listMembers.Count; i++)
									{
										PartyMember pt = listMembers[i];
										if (pt != null && pt.IsActive == true)
										{
											pt.Trap(mt);
											// Trap()時点では退場処理は行われないので注意
										}
									}
								}
								else if (mt.Range == TrapRange.PC)
								{
									pm.Trap(mt);
									// Trap()時点では退場処理は行われないので注意
								}
							}
							// A held trap item is applied immediately and one copy is taken from
							// the bag.
							pm.AddItem(bi.Id, -1);
							return true;
						}
					}
				}
			}
			return false;
		}
		/// <summary>
		/// Equips an amulet only when none is already held and the exit rate has reached the
		/// member's average. UseAmulet then sets HP from the amulet's effect.
		/// </summary>
		private bool thinkUseAmulet(PartyMember pm)
		{
			HumanData hd = pm == null ? null : pm.GetHuman;
			if (hd != null)
			{
				int exitRate = dungeonData.ExitRate;
				int average = pm.GetAverageValue3S(false);
				ItemData ia = ItemData.None;
				if (pm.IsUseAmulet == false && exitRate >= average) ia = pm.FindBagItem(ItemType.Amulet);
				if (ia.IsExist == true) { pm.UseAmulet(ia); return true; }
			}
			return false;
		}
		#endregion
		/// <summary>
		/// The format is a bool marking whether dungeon data follows, then that data, then a ushort
		/// member count with each member, then the result as a byte. The load constructor reads
		/// fields in the same order.
		/// </summary>
		public void SaveToStream()
		{
			if (dungeonData != null) { SaveManager.Write(true); dungeonData.SaveToStream(); }
			else { SaveManager.Write(false); }

			if (listMembers != null && listMembers.Count > 0)
			{
				SaveManager.Write((ushort)listMembers.Count);
				for (int i = 0; i < listMembers.Count; i++) listMembers[i].SaveToStream();
			}
			else
			{
				SaveManager.Write((ushort)0);
			}
			SaveManager.Write((byte)partyResult);
		}

		protected PartyData(bool load)
		{
			// Dungeon data is read only when the stored flag is true; otherwise dungeonData stays
			// null.
			if (SaveManager.ReadBool() == true) dungeonData = DungeonData.LoadFromStream();

			int length = SaveManager.ReadUShort();
			if (length > 0)
			{
				listMembers = new List<PartyMember>();
				for (int i = 0; i < length; i++) listMembers.Add(PartyMember.LoadFromStream());
			}
			partyResult = (Result)SaveManager.ReadByte();
		}

		public static PartyData LoadFromStream()
		{
			return new PartyData(true);
		}

		/// <summary>
		/// The party is set up only when the area's dungeon is enabled. Otherwise Data stays null
		/// and CreateParty drops the object. The leader becomes member 0, which Leader and PC-range
		/// traps depend on.
		/// </summary>
		public PartyData(AreaName area, HumanData leader)
		{
			DungeonData dd = new DungeonData(area);
			if (dd != null)
			{
				if (dd.IsEnableDungeon == true)
				{
					dungeonData = dd;
					partyResult = Result.Ready;
					this.listMembers = new List<PartyMember>();
					PartyMember pm = new PartyMember(leader);
					listMembers.Add(pm);
					pm.SetDungeonFlag(true);
				}
			}
		}

		/// <summary>
		/// One animal's place in a party: its condition, the exp and rewards it has piled up during
		/// the run, and its HP and SP. Everything else is read through the animal, which is looked
		/// up by id and cached.
		/// </summary>
		[Serializable]
		public class PartyMember
		{
			Condition condition;
			public Condition Condition { get { return condition; } }
			uint member;
			public uint AnimalId { get { return member; } }
			int[] rewardExps;
			int[] rewardSkillExps;
			List<RewardData> rewards;
			public List<RewardData> Rewards { get { return rewards; } }
			public int RewardCount { get { return rewards == null ? 0 : rewards.Count; } }

			[NonSerialized]
			PartyData pData;
			/// <summary>
			/// Find matches only active members of unfinished parties, so this resolves to null for
			/// an inactive member unless the party was cached while it was still active.
			/// </summary>
			PartyData partyData { get { if (pData == null) { pData = WorldData.DungeonPartys.Find(member); } return pData; } }
			DungeonData dungeonData { get { return (partyData == null) ? null : partyData.Data; } }
			[NonSerialized]
			AnimalData aData;
			/// <summary>
			/// The cache fills on the first successful lookup; a failed lookup is retried on each
			/// access.
			/// </summary>
			public AnimalData GetData { get { if (aData == null) aData = WorldData.FindAnimal(member); return aData; } }
			public bool IsView { get { return GetData != null && GetData.IsView; } }
			public Animal ViewObject { get { return GetData == null ? null : GetData.ViewObject; } }
			public bool IsPlayer { get { return GetData != null && GetData.IsPlayer; } }
			public bool IsHuman { get { return GetData != null && GetData.IsHuman; } }
			/// <summary>
			/// Wrap-slot members are classed by WrapCompany, others by the costume they wear;
			/// non-humans give false. The same applies to IsStriker and IsGunner.
			/// </summary>
			public bool IsKnight { get { if (IsHuman == true) { if (IsWrapSlotPC == true) { return GetHuman.WrapCompany == HumanData.Group.Knight; } else { return GetHuman.IsKnightCostume; } } return false; } }
			public bool IsStriker { get { if (IsHuman == true) { if (IsWrapSlotPC == true) { return GetHuman.WrapCompany == HumanData.Group.Striker; } else { return GetHuman.IsStrikerCostume; } } return false; } }
			public bool IsGunner { get { if (IsHuman == true) { if (IsWrapSlotPC == true) { return GetHuman.WrapCompany == HumanData.Group.Gunner; } else { return GetHuman.IsGunnerCostume; } } return false; } }
			public bool IsImu { get { return GetData != null && GetData.IsImu; } }

			public string Name { get { return GetData == null ? null : GetData.WrapName; } }
			public string FullName { get { return GetData == null ? null : GetData.WrapFullName; } }

			public AnimalData.Param GetParam(AnimalData.ParamCode code)
			{
				return (GetData == null) ? AnimalData.Param.None : GetData.WrapParam(code);
			}

			/// <summary>
			/// Starts from the animal's boosted stat, adds the dungeon status boost when asked, and
			/// for the player adds the enchant value of any active Imu member. The result is
			/// clamped to 0..384, so 370 plus a boost of 20 gives 384.
			/// </summary>
			public int GetParamValue(AnimalData.ParamCode code, bool isStatusBoost)
			{
				int value = 0;
				if (GetData != null)
				{
					switch (code)
					{
						case AnimalData.ParamCode.Agility: value = GetData.WrapAgilityBoost; break;
						case AnimalData.ParamCode.Strength: value = GetData.WrapStrengthBoost; break;
						case AnimalData.ParamCode.Spirit: value = GetData.WrapSpiritBoost; break;
					}
				}
				if (isStatusBoost == true && dungeonData.IsStatusBoost == true) value += UnityUtility.FloatToInt(dungeonData.GetBoostValue(ItemType.StatusBoost));
				if (IsPlayer == true)
				{
					var imu = (partyData == null) ? null : partyData.GetImu;
					if (imu != null)
					{
						var type = ItemType.None;
						switch (code)
						{
							case AnimalData.ParamCode.Agility: type = ItemType.BoostPCAgility; break;
							case AnimalData.ParamCode.Strength: type = ItemType.BoostPCStrength; break;
							case AnimalData.ParamCode.Spirit: type = ItemType.BoostPCSpirit; break;
						}
						if (type != ItemType.None)
						{
							value += UnityUtility.FloatToInt(imu.GetEnchantEffectValue(type));
						}
					}
				}
				// エンチャント補正値であらぬ数になることを防止する
				return UnityUtility.Range(0, 384, value);
			}

			public int GetAgility(bool isStatusBoost) { return GetParamValue(AnimalData.ParamCode.Agility, isStatusBoost); }
			public int GetStrength(bool isStatusBoost) { return GetParamValue(AnimalData.ParamCode.Strength, isStatusBoost); }
			public int GetSpirit(bool isStatusBoost) { return GetParamValue(AnimalData.ParamCode.Spirit, isStatusBoost); }
			public int GetTotalValue3S(bool isStatusBoost) { return GetAgility(isStatusBoost) + GetStrength(isStatusBoost) + GetSpirit(isStatusBoost); }
			/// <summary>
			/// Integer division: a total of 100 gives 33.
			/// </summary>
			public int GetAverageValue3S(bool isStatusBoost) { int total = GetTotalValue3S(isStatusBoost); return (total == 0) ? 0 : total / 3; }
			public int MaxHP
			{
				get
				{
					if (GetData != null)
					{
						int hpAgiValue = GetAgility(false);
						int hpStrValue = GetStrength(false);
						int hpSpiValue = GetSpirit(false);
						// Strength counts three times and status boosts are not included. For
						// example, agility 40, strength 50 and spirit 30 give (40 + 150 + 30) * 4
						// / 5 = 176.
						return ((hpAgiValue + hpStrValue * 3 + hpSpiValue) * 4 / 5);
					}
					return 0;
				}
			}

			public int MaxSP
			{
				get
				{
					int average = GetAverageValue3S(false);
					// An average of 51 gives 25 + 75 = 100; a member with no stats still has 75.
					average = (average == 0) ? 0 : average / 2;
					return (average + 75);
				}
			}

			public GamePoint NowPoint
			{
				get
				{
					return GetData == null ? null : GetData.NowPoint;
				}
			}
			public void SetNowPoint(Vector3 position, Vector3 angle)
			{
				if (GetData != null) GetData.SetNowPoint(position, angle);
			}

			public int GetParamExpFromWeapon(AnimalData.ParamCode code, int total)
			{
				return (GetData != null) ? GetData.GetParamExpFromWeapon(code, total) : 0;
			}

			public WeaponData Weapon { get { return (GetData == null) ? WeaponData.None : GetData.Weapon; } }
			public WeaponAttribute WeaponAttribute { get { return (GetData == null) ? global::WeaponAttribute.None : GetData.WeaponAttribute; } }

			/// <summary>
			/// Both values pass the event-dungeon flag, so they need a resolved party with dungeon
			/// data.
			/// </summary>
			int weaponPower { get { return GetData == null ? 0 : GetData.WeaponPower(dungeonData.IsEventDungeon); } }
			int weaponDefense { get { return GetData == null ? 0 : GetData.WeaponDefense(dungeonData.IsEventDungeon); } }

			public bool IsHaveWeapon(uint weaponId) { return (GetData == null) ? false : GetData.IsHaveWeapon(weaponId); }

			public SkillData GetActiveSkill(SkillSlot slot) { return (GetData == null) ? SkillData.None : GetData.GetActiveSkill(slot); }
			public SkillData[] Skills { get { return (GetData == null) ? null : GetData.Skills; } }
			public bool IsHaveSkill(uint skillId) { return (GetData == null) ? false : GetData.IsHaveSkill(skillId); }


			public bool IsDungeon { get { return GetData != null && GetData.IsDungeon; } }
			public void SetDungeonFlag(bool value) { if (GetData != null) GetData.SetDungeonFlag(value); }
			public bool IsWrapSlotPC { get { return GetData == null ? false : GetData.IsWrapSlotPC; } }
			public float GetEnchantEffectValue(ItemType type) { return GetData == null ? 0 : GetData.GetEnchantEffectValue(type); }
			public HumanData GetHuman { get { AnimalData ad = GetData; return ((ad == null) ? null : ad.GetHuman); } }
			public ImuData GetImu { get { AnimalData ad = GetData; return ((ad == null) ? null : ad.GetImu); } }
			public bool IsAdult { get { HumanData hd = GetHuman; return (hd != null && hd.WrapIsAdult == true); } }
			public bool IsMale { get { HumanData hd = GetHuman; return (hd != null && hd.WrapIsMale == true); } }
			public AppearanceData AppearanceData { get { HumanData hd = GetHuman; return ((hd != null) ? hd.WrapAppearance : null); } }
			public ProfileData.FaceBaseType GetFaceBaseType { get { HumanData hd = GetHuman; return (hd == null ? ProfileData.FaceBaseType.Normal : hd.WrapFaceBaseType); } }
			public ProfileData.FacePartsType GetFacePartsType { get { HumanData hd = GetHuman; return (hd == null ? ProfileData.FacePartsType.AdultMale : hd.WrapFacePartsType); } }
			public int GetDungeonAbortValue { get { HumanData hd = GetHuman; return (hd == null ? 0 : hd.GetDungeonAbortValue); } }
			public ItemData FindBagItem(uint id_min, uint id_max)
			{
				HumanData hd = GetHuman;
				return (hd != null ? hd.FindBagItem(id_min, id_max) : ItemData.None);
			}
			public ItemData FindBagItem(ItemType type)
			{
				HumanData hd = GetHuman;
				return (hd != null ? hd.FindBagItem(type) : ItemData.None);
			}
			public int AddItem(uint what, int count)
			{
				HumanData hd = GetHuman;
				return (hd != null ? hd.AddItem(what, count, false) : 0);
			}
			public bool IsHomeRestraint { get { HumanData hd = GetHuman; return (hd != null && hd.IsHomeRestraint); } }
			public bool UseAmulet(ItemData item)
			{
				HumanData hd = GetHuman;
				// Sets nowHP straight from the effect percentage, bypassing the NowHP clamp and
				// the wounded animation. With MaxHP 176 and an effect of 50, HP becomes 88.
				if (hd != null && item.Type == ItemType.Amulet && hd.SetHandItem(item) == true) { nowHP = (int)(MaxHP * (item.EffectValue / 100f)); return true; }
				return false;
			}

			public bool IsUseAmulet
			{
				get
				{
					HumanData hd = GetHuman;
					if (hd != null)
					{
						ItemData hi = hd.HandItem;
						if (hi.IsExist == true && hi.Type == ItemType.Amulet) return true;
					}
					return false;
				}
			}
			public void RemoveAmulet()
			{
				HumanData hd = GetHuman;
				if (hd != null)
				{
					ItemData hi = hd.HandItem;
					if (hi.IsExist == true && hi.Type == ItemType.Amulet)
					{
						// Takes the amulet out of the hand and removes one copy from the bag, so
						// each battle uses up the amulet that was equipped.
						hd.RemoveHandItem(true);
						hd.AddItem(hi.Id, -1, false);
					}
				}
			}

			int prevHP;
			int nowHP;
			public int PrevHP { get { return prevHP; } }
			public int NowHP
			{
				get { return nowHP; }
				set
				{
					// Values are clamped to 0..MaxHP, so damage stops at 0, which is what
					// IsEmptyHP tests. prevHP changes only when the value really changes.
					value = UnityUtility.Range(0, MaxHP, value);
					if (nowHP != value)
					{
						prevHP = nowHP;
						nowHP = value;
						if (IsView == true) ViewObject.SetWoundedAnimation(NowHPPersentF);
					}
				}
			}
			public int NowHPPersent
			{
				get
				{
					int member = 0;
					int max = NowHP;
					int per = MaxHP;
					if (max > 0 && per > 0)
					{
						// Truncates: 88 of 176 gives 50, and 1 of 176 gives 0.
						member = (int)((float)max / per * 100);
					}
					return UnityUtility.Range(0, 100, member);
				}
			}
			public float NowHPPersentF
			{
				get
				{
					float member = 0;
					int max = NowHP;
					int per = MaxHP;
					if (max > 0 && per > 0)
					{
						member = (float)max / per;
					}
					return UnityUtility.Range(0f, 1f, member);
				}
			}

			public bool IsMaxHP { get { return nowHP >= MaxHP; } }
			public bool IsEmptyHP { get { return nowHP == 0; } }

			public void AddHP(int value)
			{
				// All HP changes go through the NowHP setter, so they are clamped and animated.
				if (value != 0) NowHP += value;
			}

			int prevSP;
			int nowSP;
			public int PrevSP { get { return prevSP; } }
			public int NowSP
			{
				get { return nowSP; }
				set
				{
					// Clamped to 0..MaxSP; prevSP changes only when the value changes.
					value = UnityUtility.Range(0, MaxSP, value);
					if (nowSP != value) { prevSP = nowSP; nowSP = value; }
				}
			}
			public int NowSPPersent
			{
				get
				{
					int member = 0;
					int max = NowSP;
					int per = MaxSP;
					if (max > 0 && per > 0)
					{
						member = (int)((float)max / per * 100);
					}
					return UnityUtility.Range(0, 100, member);
				}
			}

			public void AddSP(int value)
			{
				if (value != 0) NowSP += value;
			}
			public bool IsMaxSP { get { return nowSP >= MaxSP; } }

			public bool IsActive { get { return (condition == Condition.Active) ? true : false; } }
			public bool IsExit { get { return (condition == Condition.Exit) ? true : false; } }
			public bool IsDead { get { return (condition == Condition.Dead) ? true : false; } }

			/* TIPS: 投げやりだが、検索関数が見つからなかったので。必要になったら切り出す */
			public uint Who { get { return member; } }

			/// <summary>
			/// Applies the side effects of the new condition and only then stores it, even when the
			/// animal is not a human. Exit and Finish hand out rewards and, outside event dungeons,
			/// add ClearPointTotal explore points. Dead drops pending rewards, and an NPC gets half
			/// the points (30 gives 15). Active grants stage or area clear happiness.
			/// </summary>
			public void FinishStage(Condition cond, bool isPlayersParty = false, bool isParentParty = false)
			{
				HumanData hd = GetHuman;
				if (hd != null)
				{
					switch (cond)
					{
						case Condition.Exit:
						case Condition.Finish:
							receiveRewards(isPlayersParty, isParentParty);
							if (dungeonData.IsEventDungeon == false)
							{
								int addValue = dungeonData.ClearPointTotal;
								hd.AddExplorePoint(addValue);
							}
							break;
						case Condition.Dead:
							removeRewards();
							hd.AddFatigueMax();
							hd.AddHappy(HappyData.Type.DungeonDead);
							if (hd.IsPlayer == false)
							{
								int addValue = dungeonData.ClearPointTotal / 2;
								hd.AddExplorePoint(addValue);
							}
							break;
						case Condition.Active:
							if (dungeonData.IsFinalStage == true)
								hd.AddHappy(HappyData.Type.DungeonAreaClear);
							else
								hd.AddHappy(HappyData.Type.DungeonStageClear);
							break;
					}
				}

				/* 去るとき */
				condition = cond;
			}

			void removeRewards()
			{
				// Dropping the list means a later Exit or Finish for this member has nothing left
				// to hand out.
				if (rewards != null && rewards.Count > 0) rewards.Clear();
			}

			/// <summary>
			/// Gives the stored stat exp, skill exp and rewards to the human, then clears the
			/// reward list. isParentParty is narrowed first: an adult loses it, and an NPC child
			/// keeps it only if the player is its parent.
			/// </summary>
			void receiveRewards(bool isPlayersParty, bool isParentParty)
			{
				HumanData hd = GetHuman;
				if (hd != null)
				{
					if (isParentParty == true)
					{
						if (hd.IsChild == true)
						{
							if (hd.IsPlayer == true) { /* 子供同士で探検へ行く裏技はこちら */ }
							else isParentParty = hd.IsParentID(HumanData.PlayerId);
						}
						else isParentParty = false;
					}

					foreach (AnimalData.ParamCode code in AnimalData.ParamCodes)
					{
						int total = rewardExps[(int)code];
						if (total > 0)
						{
							if (isParentParty == true)
							{
								var ap = hd.GetParam(code);
								// Exp is doubled only for a stat below its maximum: 40 becomes 80.
								if (ap.Now < ap.Max) total *= 2;
							}
							hd.AddParamExp(code, total);
						}
					}

					foreach (SkillSlot ss in System.Enum.GetValues(typeof(SkillSlot)))
					{
						// Indexes the array by each SkillSlot value; the array was sized to the
						// enum's member count when the member was created.
						int total = rewardSkillExps[(int)ss];
						if (total > 0)
						{
							hd.AddSkillExp(hd.WeaponAttribute, ss, total);
						}
					}

					// アイテム配布
					if (rewards != null)
					{
						List<uint> ids = null;
						foreach (var rd in rewards)
						{
							if (rd != null && rd.Num > 0)
							{
								switch (rd.Type)
								{
									case ArticleType.Item:
										// A non-player whose bag is limited and who does not
										// already hold the dust item does not get it, but explore
										// points are still added for that reward.
										if (IsPlayer == false && rd.Id == dungeonData.DustItemId && hd.IsLimitBag == true && hd.IsHaveItem(dungeonData.DustItemId) == false) { }
										else hd.AddItem(rd.Id, rd.Num);
										if (dungeonData.IsEventDungeon == false)
										{
											int addValue = rd.ExplorePoint;
											if (addValue > 0) hd.AddExplorePoint(addValue);
										}
										break;
									case ArticleType.Weapon:
										if (hd.AddWeapon(rd.Id) == true && hd.IsPlayer == true) ValbenixKPI.SendDungeonAreaClear(dungeonData.DungeonName, dungeonData.StageId, rd.Id, true);
										break;
									case ArticleType.Skill:
										// Skill ids are collected without duplicates and added in
										// one call; a skill that appears twice is granted once.
										if (ids == null) ids = new List<uint>();
										if (ids.Contains(rd.Id) == false) ids.Add(rd.Id);
										break;
								}
								// The treasure achievement counts each reward entry the player
								// gets, whatever its type.
								if (IsPlayer == true) WorldData.Achievement.UpdateCount(AchievementData.Condition.Treasure, 1); /* 宝箱を開けた */
							}
						}
						if (ids != null && hd.AddSkills(ids) == true)
						{
							if (hd.IsPlayer == true && ids.Count > 0)
							{
								for (int i = 0; i < ids.Count; i++) ValbenixKPI.SendDungeonAreaClear(dungeonData.DungeonName, dungeonData.StageId, ids[i], false);
							}
						}
						// Clearing here stops a second FinishStage from handing out the same
						// rewards twice.
						rewards.Clear();
					}
				}
			}

			/// <summary>
			/// Applies a category multiplier and then any active exp boost before adding to the
			/// stored total. For example, 50 strength exp in Mountain becomes 60, and a 20 boost
			/// adds 60 * 20 / 100 = 12, storing 72. Other categories leave the rate at 0, and the
			/// value is unchanged.
			/// </summary>
			public void AddRewardExp(AnimalData.ParamCode code, int value)
			{
				if (value > 0)
				{
					float symphonyRate = 0.0f;
					MasterDungeon.Categories dCate = dungeonData.Category;
					switch (dCate)
					{
						case MasterDungeon.Categories.NorthForest:
							if (code == AnimalData.ParamCode.Agility) symphonyRate = 1.2f;
							if (code == AnimalData.ParamCode.Strength) symphonyRate = 1.0f;
							if (code == AnimalData.ParamCode.Spirit) symphonyRate = 0.8f;
							break;
						case MasterDungeon.Categories.Mountain:
							if (code == AnimalData.ParamCode.Agility) symphonyRate = 0.8f;
							if (code == AnimalData.ParamCode.Strength) symphonyRate = 1.2f;
							if (code == AnimalData.ParamCode.Spirit) symphonyRate = 1.0f;
							break;
						case MasterDungeon.Categories.OldCity:
							if (code == AnimalData.ParamCode.Agility) symphonyRate = 1.0f;
							if (code == AnimalData.ParamCode.Strength) symphonyRate = 0.8f;
							if (code == AnimalData.ParamCode.Spirit) symphonyRate = 1.2f;
							break;
					}
					if(symphonyRate > 0.0f) value = (int)(value * symphonyRate);

					int addValue = 0;
					if (dungeonData.IsExpBoost == true)
					{
						addValue = (int)dungeonData.GetBoostValue(ItemType.ExpBoost);
						 if (addValue > 0) addValue = value * addValue / 100; else addValue = 0;
					}
					rewardExps[(int)code] += value + addValue;
				}
			}

			public int GetRewardExp(AnimalData.ParamCode code) { return rewardExps[(int)code]; }

			public void AddRewardSkillExp(SkillSlot slot, int value)
			{
				if (value > 0) rewardSkillExps[(int)slot] += value;
			}
			public int GetRewardSkillExp(SkillSlot slot) { return rewardSkillExps[(int)slot]; }


			public void AddReward(RewardData newReward)
			{
				if (rewards == null) rewards = new List<RewardData>();
				rewards.Add(newReward);
			}


			public int RewardExplorePointTotal
			{
				get
				{
					int total = 0;
					if (rewards != null)
					{
						// Event dungeons that are not job dungeons count event points instead of
						// explore points.
						bool isEvent = dungeonData.IsEventDungeon == true && dungeonData.IsEventJobDungeon == false;
						for (int i = 0; i < rewards.Count; i++)
						{
							RewardData rd = rewards[i];
							if (rd != null) total += (isEvent == false) ? rd.ExplorePoint : rd.EventPoint;
						}
					}
					return total;
				}
			}

			/// <summary>
			/// Traps with no listed stat use the average of the three boosted stats; Unavoidable
			/// uses 0.
			/// </summary>
			int getTrapParam(TrapParamator trapParamator)
			{
				int value;
				switch (trapParamator)
				{
					case TrapParamator.Agility:
						value = GetAgility(true);
						break;

					case TrapParamator.Strength:
						value = GetStrength(true);
						break;

					case TrapParamator.Spirit:
						value = GetSpirit(true);
						break;

					case TrapParamator.Unavoidable:
						value = 0;
						break;

					default:
						value = GetAgility(true);
						value += GetStrength(true);
						value += GetSpirit(true);
						value /= 3;
						break;
				}
				return value;
			}

			/// <summary>
			/// The effect is worked out only when trapApply ends up false: always for Unavoidable,
			/// otherwise when the roll is above dodgePercent. With test set, the value is returned
			/// but HP and SP are left alone.
			/// </summary>
			public int Trap(MasterTrap trap, bool test = false)
			{
				HumanData hd = GetHuman;
				if (hd != null && trap != null)
				{
					bool trapApply = false;
					int dodgePercent = 0;
					int param = getTrapParam(trap.Paramator);
					int luckValue = (hd.IsLucky) ? 25 : 0;
					if (trap.Paramator == TrapParamator.Unavoidable)
					{
						// 必中
						trapApply = false;
					}
					else if (trap.Difficulty > 0)
					{
						// Difficulty 80, a stat of 40 and luck 25 give 50 - (80 - 65) = 35. A roll
						// of 35 or less sets trapApply and skips the effect.
						dodgePercent = 50 - (trap.Difficulty - (param + luckValue));
						dodgePercent = UnityUtility.Range(0, 100, dodgePercent);
						int rand = UnityUtility.RangeRandom(1, 100);
						trapApply = (rand <= dodgePercent);
					}
					else
					{
						// A trap with no difficulty sets trapApply, so its effect is skipped.
						trapApply = true;
					}

					int applyValue = 0;
					int resultValue = 0;
					const float decreaseHpRate = 0.5f;
					int def = weaponDefense;
					if (trapApply == false)
					{
						TrapType trapType = trap.Type;
						switch (trapType)
						{
							case TrapType.AddHPVal:
								applyValue = (int)trap.Value;
								// Damage is at least half the raw value, and defense reduces it
								// down to that floor. For -40: defense 0 gives -40, defense 9
								// gives -34, and defense 30 or more gives -20.
								resultValue = applyValue >= 0 ? applyValue : Mathf.Min((int)(applyValue * decreaseHpRate), applyValue + (def == 0 ? 0 : def * 2 / 3));
								break;
							case TrapType.AddHPPer:
								applyValue = (int)(MaxHP * (trap.Value));
								resultValue = applyValue >= 0 ? applyValue : Mathf.Min((int)(applyValue * decreaseHpRate), applyValue + (def == 0 ? 0 : def * 2 / 3));
								break;
							case TrapType.AddSPVal:
								resultValue = (int)trap.Value;
								break;
							case TrapType.AddSPPer:
								resultValue = (int)(MaxSP * (trap.Value));
								break;
							case TrapType.Encounter:
								// Encounter and BoostItem produce -1 as a result value; it changes
								// HP or SP only if the trap is also flagged IsAddHP or IsAddSP.
								resultValue = -1;
								break;
							case TrapType.BoostItem:
								var mi = Master.GetItemRecord((uint)trap.Value);
								if (mi != null && mi.IsDungeonBoost == true)
								{
									ItemData di = dungeonData.GetBoostItem(mi.Type);
									if (di.IsExist == false || di.IsCharges == false) resultValue = -1;
								}
								else
								{
									resultValue = 0;
								}
								break;
						}

						if (test == false)
						{
							if (trap.IsAddHP == true) AddHP(resultValue);
							else if (trap.IsAddSP == true) AddSP(resultValue);
						}
					}

					return resultValue;
				}
				return 0;
			}

			[NonSerialized]
			int retireRate;
			public int RetireRate { get { return retireRate; } }

			/// <summary>
			/// The player is held at 0 and every NPC goes to 100 at midnight. Otherwise the rate is
			/// the larger of an HP-based rate and an exit-rate check, each shifted down 30 or 20
			/// when the NPC is close to the player.
			/// </summary>
			public void UpdateRetireRate(bool isKeep = false)
			{
				if (IsPlayer == true)
				{
					retireRate = 0;
				}
				else if (WorldData.SaveData.Today.IsMidNight == true)
				{
					// MidNightの場合は必ず帰宅するとAI挙動に支障が出てくるので、都合はいいです
					retireRate = 100;
				}
				else if (isKeep == true)
				{
					// 初期化時の対策
					retireRate = 0;
				}
				else
				{
					// 基本数値計算。変動値は別に加算
					retireRate = 0;

					int average = GetAverageValue3S(false);

					// 補正値、退場ボーナス値
					int add = 0;

					if (IsHuman == true)
					{
						PartyMember pm = partyData.GetPlayer;
						if (pm != null)
						{
							if (BloodData.TestSpeakRelation3(pm.GetHuman, GetHuman)) add = -30;
							else if (pm.GetHuman.TestOverFriend(GetHuman, FriendRank.BestFriend)) add = -20;
						}

						int hpPercent = NowHPPersent;
						if (hpPercent < 50)
						{
							int dungeonAbort = GetDungeonAbortValue;
							// For example, HP at 25% with an abort value of 0 gives (25 / 50) *
							// 100 = 50, before the relation bonus.
							retireRate = UnityUtility.Range(0, 100, (int)(((float)(50 - hpPercent) / (50 - dungeonAbort)) * 100) + add);
						}
					}
					else if (IsImu == true)
					{
						// An Imu member is treated as having an average of 140 with no bonus, so
						// only a high exit rate can make it retire.
						average = 140;
						add = 0;
					}

					int abortValue = dungeonData.ExitRate;
					int value = average + UnityUtility.RangeRandom(0, 10);
					// For example, exitRate 60 and average 50 plus a roll of 4 give 60 - 54 = 6,
					// which replaces the HP rate only if it is larger.
					int checkValue = UnityUtility.Range(0, 100, (abortValue - value) + add);
					if (checkValue > retireRate)
					{
						retireRate = checkValue;
					}
				}
			}


			/// <summary>
			/// The format is condition, id, both exp arrays, a ushort reward count with each
			/// reward, then prevHP, nowHP, prevSP and nowSP. The load constructor must read them in
			/// this order.
			/// </summary>
			public void SaveToStream()
			{
				SaveManager.Write((byte)condition);
				SaveManager.Write(member);
				SaveManager.Write(rewardExps);
				SaveManager.Write(rewardSkillExps);
				if (rewards != null && rewards.Count > 0)
				{
					SaveManager.Write((ushort)rewards.Count);
					for (int i = 0; i < rewards.Count; i++) rewards[i].SaveToStream();
				}
				else
				{
					SaveManager.Write((ushort)0);
				}
				SaveManager.Write(prevHP);
				SaveManager.Write(nowHP);
				SaveManager.Write(prevSP);
				SaveManager.Write(nowSP);
			}
			public static PartyMember LoadFromStream() { return new PartyMember(true); }
			protected PartyMember(bool load)
			{
				condition = (Condition)SaveManager.ReadByte();
				member = SaveManager.ReadUInt();
				rewardExps = SaveManager.ReadArrayInt();
				rewardSkillExps = SaveManager.ReadArrayInt();
				int length = SaveManager.ReadUShort();
				if (length > 0)
				{
					// The reward list stays null when none were stored; AddReward creates it when
					// needed.
					rewards = new List<RewardData>();
					for (int i = 0; i < length; i++) rewards.Add(RewardData.LoadFromStream());
				}
				prevHP = SaveManager.ReadInt();
				nowHP = SaveManager.ReadInt();
				prevSP = SaveManager.ReadInt();
				nowSP = SaveManager.ReadInt();
			}
			public PartyMember(AnimalData ad)
			{
				member = ad.AnimalId;
				condition = Condition.Active;
				// Arrays are indexed by the enum values, so they are sized to each enum's member
				// count.
				rewardExps = new int[EnumUtility.Length<AnimalData.ParamCode>()];
				rewardSkillExps = new int[EnumUtility.Length<SkillSlot>()];
				rewards = null;
			}
		}
	}
}
