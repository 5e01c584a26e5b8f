/*
 * Keeps the striker roster, an ordered list of family rows that each hold a leader id and an
 * optional successor id, together with the league data for the current year. Row order matters:
 * the first row's leader is the captain and the second is the Teacher. Init30th reorders the rows
 * by league standing before it names a captain. ScanNewStriker prunes dead rows, chooses a
 * candidate and passes it to AddStriker. Kill and Inherit replace a leader by appending a new row
 * at the end. SaveToStream and LoadFromStream write and read the row count, the rows and then the
 * league data, in that fixed order.
 */
using System;
using System.Collections.Generic;

// 獵人工會
[System.Serializable]
public class CompanyStriker
{
	// 狀態更新
	[System.NonSerialized]
	private bool changed = true;
	/// <summary>
	/// Dirty flag that most mutating methods set. It is not serialised and starts true, so every
	/// newly constructed or loaded roster reads as changed.
	/// </summary>
	public bool IsChanged { get { return changed; } set { changed = value; } }

	// declare
	private List<strikerFamily> listStrikerId = new List<strikerFamily>();
	/// <summary>
	/// Replaced by SetupLeague in years that are not DDCup years, and restored as a whole by
	/// LoadFromStream.
	/// </summary>
	private LeagueData leagueData = new LeagueData();

	// limit
	private static int limitStriker { get { return 6; } }

	/// <summary>
	/// Has no IsLiving check, so dead leaders whose ids still resolve are included. Only rows whose
	/// leader lookup returns null are dropped.
	/// </summary>
	public List<HumanData> ListStrikers
	{
		get
		{
			List<HumanData> dats = new List<HumanData>();
			if (listStrikerId != null)
			{
				foreach (var row in listStrikerId)
				{
					if (row.Leader != null)
						dats.Add(row.Leader);
				}
			}
			return dats;
		}
	}

	/// <summary>
	/// Starts from the row leaders and adds every living, non-PvP human in the Striker group whose
	/// ManId is not already in the list. The result has no duplicates by ManId.
	/// </summary>
	public List<HumanData> ListFamilyStrikers
	{
		get
		{
			List<HumanData> members = this.ListStrikers;
			foreach (var hd in WorldData.Companys.DictHumans.Values)
			{
				if (hd.IsLiving && !hd.IsEnemyPvP && hd.Company == HumanData.Group.Striker)
				{
					if (members.Count == 0 || members.FindIndex(f => { return f.ManId == hd.ManId; }) < 0)
						members.Add(hd);
				}
			}
			return members;
		}
	}

	public List<HumanData> LeagueFighters { get { return leagueData.LeagueFighters; } }
	/// <summary>
	/// Worked example: on day 21 this returns false. On day 22 with ValueHour 1.9, the int cast
	/// gives 1, which is below 2, so it returns false. From day 22 hour 2 onward it returns true.
	/// </summary>
	private bool isLeagueFinished
	{
		get
		{
			if (WorldData.SaveData.Today.ValueDay < 22)
				return false;
			if (WorldData.SaveData.Today.ValueDay == 22)
			{
				if ((int)WorldData.SaveData.Today.ValueHour < 2)
					return false;
			}
			return true;
		}
	}

	/// <summary>
	/// Takes the league winner first and falls back to the runner-up. Either one must be living and
	/// not in critical condition, otherwise null is returned.
	/// </summary>
	public HumanData NextChief()
	{
		HumanData hd = this.LeagueWinner;
		if (hd != null && hd.IsLiving && !hd.IsCriticalCondition)
		{
			return hd;
		}
		hd = this.LeagueSecond;
		if (hd != null && hd.IsLiving && !hd.IsCriticalCondition)
		{
			return hd;
		}
		return null;
	}

	/// <summary>
	/// In a DDCup year this is the current slot-0 leader. In other years it is the first league
	/// fighter, but only once isLeagueFinished is true.
	/// </summary>
	public HumanData LeagueWinner
	{
		get
		{
			if (WorldData.SaveData.Today.IsDDCupYear)
				return this.Leader;
			if (this.isLeagueFinished)
			{
				List<HumanData> listLeagueFighter = this.LeagueFighters;
				if (listLeagueFighter.Count > 0)
					return listLeagueFighter[0];
			}
			return null;
		}
	}
	/// <summary>
	/// Unlike LeagueWinner, this has no DDCup-year branch. It is the second league fighter once the
	/// league is finished, and null before then or when fewer than two fighters exist.
	/// </summary>
	public HumanData LeagueSecond
	{
		get
		{
			if (this.isLeagueFinished)
			{
				List<HumanData> listLeagueFighter = this.LeagueFighters;
				if (listLeagueFighter.Count > 1)
					return listLeagueFighter[1];
			}
			return null;
		}
	}
	public List<MatchInfo> LeagueInformation { get { return leagueData.LeagueInformation; } }
	/// <summary>
	/// Bounds-checked row lookup. An out-of-range index gives null, and so does a leader id that
	/// does not resolve.
	/// </summary>
	private HumanData access(int index)
	{
		if (listStrikerId != null && index >= 0 && index < listStrikerId.Count)
			return listStrikerId[index].Leader;
		return null;
	}
	public HumanData Leader { get { return access(0); } }
	public bool IsLeaderPC
	{
		get
		{
			HumanData man = this.Leader;
			if (man != null)
				return man.IsPlayer && !man.IsCriticalCondition;
			return false;
		}
	}

	/// <summary>
	/// Scans the rows in order for the first living leader who is not in critical condition. For
	/// fight, new-year and year-end events no further filter applies. For every other event,
	/// leaders who have a baby are skipped. At FarmerFestival, a leader is also skipped when they
	/// are the top Ena member of their own sex.
	/// </summary>
	public HumanData LifeLeader(ScheduleSystem.EventLabel curEvt)
	{
		if (listStrikerId != null && listStrikerId.Count > 0)
		{
			for (int i = 0; i < listStrikerId.Count; i++)
			{
				HumanData man = listStrikerId[i].Leader;
				if (man != null && man.IsLiving && !man.IsCriticalCondition)
				{
					if (curEvt.IsFightEvent())
					{
					}
					else if (curEvt.IsNewYearEvent() || curEvt.IsYearEndEvent())
					{
					}
					else
					{
						if (man.IsHaveBaby)
							continue;
						if (curEvt == ScheduleSystem.EventLabel.FarmerFestival)
						{
							EnaConData.EnaInfo ena;
							if (man.IsMale)
								ena = WorldData.SaveData.TopEnaMemberMale;
							else if (man.IsFemale)
								ena = WorldData.SaveData.TopEnaMemberFemale;
							else
								ena = null;
							if (ena != null && ena.Human != null && ena.Human.ManId == man.ManId)
								continue;
						}
					}
					return man;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Returns the first living leader in row order who is neither Chairperson nor recognised by
	/// TestPresident.
	/// </summary>
	public HumanData DietMember
	{
		get
		{
			if (listStrikerId != null && listStrikerId.Count > 0)
			{
				for (int i = 0; i < listStrikerId.Count; i++)
				{
					HumanData man = listStrikerId[i].Leader;
					if (man != null && man.IsLiving)
					{
						if (man.CurrentJob == JobTitle.Index.Chairperson)
							continue;
						if (WorldData.Companys.Leaders.TestPresident(man))
							continue;
						return man;
					}
				}
			}
			return null;
		}
	}
	public HumanData Teacher { get { return access(1); } }
	/// <summary>
	/// Reads indexes 1 through 5, which leaves out the captain at index 0. Rows beyond index 5 are
	/// never returned here.
	/// </summary>
	public List<HumanData> Members
	{
		get
		{
			List<HumanData> humanDatas = new List<HumanData>();
			for (int i = 1; i < limitStriker; i++)
			{
				HumanData humanData = access(i);
				if (humanData != null)
					humanDatas.Add(humanData);
			}
			return humanDatas;
		}
	}
	/// <summary>
	/// Same as Members but starts at index 0, so at most six leaders are returned.
	/// </summary>
	public List<HumanData> AllMembers
	{
		get
		{
			List<HumanData> humanDatas = new List<HumanData>();
			for (int i = 0; i < limitStriker; i++)
			{
				HumanData humanData = access(i);
				if (humanData != null)
					humanDatas.Add(humanData);
			}
			return humanDatas;
		}
	}
	public bool TestStriker(HumanData man) { if (man != null && man.Company == HumanData.Group.Striker) return true; return false; }
	
	/// <summary>
	/// Acts only for the player. Some job levels award several achievements at once. For
	/// ChairpersonOld, StrikerLeader is awarded only when the player is also the current live
	/// captain. For StrikerHonorary, it is awarded only when the player is the league winner. Both
	/// of these branches are skipped when IsMarryStriker is set.
	/// </summary>
	private void updateAchievement(HumanData man)
	{
		if (man.IsPlayer)
		{
			switch (man.CurrentJob)
			{
				case JobTitle.Index.ChairpersonOld:
					if (!man.IsMarryStriker)
					{
						WorldData.Achievement.SetComplete(AchievementData.Kind.StrikerSenior);
						if (this.IsLeaderPC)
							WorldData.Achievement.SetComplete(AchievementData.Kind.StrikerLeader);
					}
					break;
				case JobTitle.Index.Chairperson:
					if (!man.IsMarryStriker)
					{
						WorldData.Achievement.SetComplete(AchievementData.Kind.StrikerSenior);
						WorldData.Achievement.SetComplete(AchievementData.Kind.StrikerLeader);
					}
					WorldData.Achievement.SetComplete(AchievementData.Kind.Chairman);
					break;
				case JobTitle.Index.StrikerCaptain:
					WorldData.Achievement.SetComplete(AchievementData.Kind.StrikerSenior);
					WorldData.Achievement.SetComplete(AchievementData.Kind.StrikerLeader);
					break;
				case JobTitle.Index.StrikerLeader:
					WorldData.Achievement.SetComplete(AchievementData.Kind.StrikerSenior);
					break;
				case JobTitle.Index.Striker:
					WorldData.Achievement.SetComplete(AchievementData.Kind.Striker);
					break;
				case JobTitle.Index.StrikerHonorary:
					if (!man.IsMarryStriker)
					{
						if (this.LeagueWinner != null && this.LeagueWinner.ManId == man.ManId)
						{
							WorldData.Achievement.SetComplete(AchievementData.Kind.StrikerSenior);
							WorldData.Achievement.SetComplete(AchievementData.Kind.StrikerLeader);
						}
						else
							WorldData.Achievement.SetComplete(AchievementData.Kind.StrikerSenior);
					}
					break;
				default:
					break;
			}
		}
	}

	/// <summary>
	/// Handles two cases. If the dead person leads a row, that row is removed and a replacement row
	/// is appended at the end, so when the captain dies the next row moves up to index 0. If the
	/// dead person is only a row's successor, a new successor is picked with CleanSuccessor(false).
	/// The loop breaks right after changing the list.
	/// </summary>
	public void Kill(HumanData kill)
	{
		if (listStrikerId != null)
		{
			changed = true;
			foreach (var row in listStrikerId)
			{
				if (row.Leader != null && row.Leader.ManId == kill.ManId)
				{
					// With no successor chosen, CleanSuccessor(true) searches again and now also
					// accepts brothers who are not children.
					if (row.Successor == null)
						row.CleanSuccessor(true);
					listStrikerId.Remove(row);
					HumanData wife = kill.GetHusband;
					if (row.Successor != null && row.Successor.IsLiving)
					{
						HumanData child = row.Successor;
						// A successor who is not yet an adult is replaced by the person GetHusband
						// returns, if that person is alive. With no living successor, that same
						// person takes over the row instead.
						if (child.IsAdult == false && wife != null && wife.IsLiving)
							child = wife;
						listStrikerId.Add(new strikerFamily(child.ManId));
						child.CurrentJob = JobTitle.Index.StrikerLeader;
						// 當父親死後，兒子代入父親的原居所
						if (child.HomeArea != kill.HomeArea)
							child.ChangeNewHouse(kill.HomeArea, AreaData.TestEnableLeaderHouse(child));
						this.SetStrikerLog(child);
					}
					else if (wife != null && wife.IsLiving)
					{
						listStrikerId.Add(new strikerFamily(wife.ManId));
						wife.CurrentJob = JobTitle.Index.StrikerLeader;
						this.SetStrikerLog(wife);
					}
					break;
				}
				else if (row.Successor != null && row.Successor.ManId == kill.ManId)
				{
					row.CleanSuccessor(false);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Copies every striker home, removes the homes of current row leaders, and picks a random
	/// remaining area. It returns AreaName.unknown when every home is taken.
	/// </summary>
	private AreaName scanFreeHouse()
	{
		List<AreaName> areaNames = new List<AreaName>();
		foreach (AreaName an in AreaData.StrikerHomes)
		{
			areaNames.Add(an);
		}
		if (listStrikerId != null)
		{
			foreach (var row in listStrikerId)
			{
				if (row.Leader != null)
					areaNames.Remove(row.Leader.HomeArea);
			}
		}

		if (areaNames.Count > 0)
			return areaNames[UnityUtility.RangeRandom(0, areaNames.Count)];
		return AreaName.unknown;
	}

	/// <summary>
	/// For People or Traveler, countLifeStrikers first prunes dead rows. The person is added only
	/// while fewer than six rows remain and a free striker home exists. For the Striker group, the
	/// person is added only when rescued is true. Any other group, or a failed check, returns false
	/// with no change.
	/// </summary>
	public bool AddStriker(HumanData man, bool rescued)
	{
		switch (man.Company)
		{
			case HumanData.Group.Striker:
				// rescued is true only when ScanNewStriker rescued a resident of a striker
				// home who already belongs to the Striker group; such a person keeps their home
				// and is never made captain.
				if (rescued)
				{
					changed = true;
					man.CurrentJob = JobTitle.Index.StrikerLeader;
					listStrikerId.Add(new strikerFamily(man.ManId));
					man.SetTitles(HumanData.Titles.Warrior);
					WorldData.Companys.Gunners.DelCandidate(man);
					WorldData.Companys.DistributionByNewJob(man);
					this.SetStrikerLog(man);
					return true;
				}
				break;
			case HumanData.Group.People:
			case HumanData.Group.Traveler:
				if (listStrikerId != null && this.countLifeStrikers() < limitStriker)
				{
					AreaName home = this.scanFreeHouse();
					if (!home.IsUnknown())
					{
						changed = true;
						strikerFamily sf = new strikerFamily(man.ManId);
						listStrikerId.Add(sf);
						man.CurrentJob = JobTitle.Index.Striker;
						man.Company = HumanData.Group.Striker;
						man.ChangeNewHouse(home, true);
						// After the assignments the job ends as Chairperson. Otherwise the
						// newcomer becomes StrikerCaptain only when theirs is the sole row.
						if (WorldData.Companys.Leaders.TestPresident(man))
						{
							man.CurrentJob = JobTitle.Index.StrikerLeader;
							man.CurrentJob = JobTitle.Index.StrikerCaptain;
							man.CurrentJob = JobTitle.Index.Chairperson;
						}
						else
						{
							man.CurrentJob = JobTitle.Index.StrikerLeader;
							if (listStrikerId.Count == 1)
								man.CurrentJob = JobTitle.Index.StrikerCaptain;
						}
						man.SetTitles(HumanData.Titles.Warrior);
						WorldData.Companys.Gunners.DelCandidate(man);
						WorldData.Companys.DistributionByNewJob(man);
						this.SetStrikerLog(man);
						return true;
					}
				}
				break;
		}
		return false;
	}

	/// <summary>
	/// Skipped while initial world data is being built, and for anyone who is not the player.
	/// </summary>
	public void SetStrikerLog(HumanData man)
	{
		if (man != null && man.IsPlayer && !WorldData.IsMakingInitialData)
		{
			WorldData.SaveData.PlayersLog.AddJob();
			this.updateAchievement(man);
		}
	}

	public bool IsCaptain(HumanData man)
	{
		if (man != null && man.IsLiving)
		{
			HumanData leader = this.Leader;
			if (leader != null && leader.IsLiving && leader.ManId == man.ManId)
				return true;
		}
		return false;
	}

	/// <summary>
	/// In a DDCup year the existing league data is kept and no entries are added. Every living
	/// leader still gets DistributionByNewJob and the job log either way.
	/// </summary>
	public void SetupLeague()
	{
		bool noLeague = WorldData.SaveData.Today.IsDDCupYear;
		changed = true;
		if (!noLeague)
			leagueData = new LeagueData();
		if (listStrikerId != null)
		{
			foreach (var row in listStrikerId)
			{
				HumanData man = row.Leader;
				if (man != null && man.IsLiving)
				{
					if (!noLeague)
						leagueData.AddEntry(man);
					WorldData.Companys.DistributionByNewJob(man);
					SetStrikerLog(man);
				}
			}
		}
	}
	public bool IsLeader(HumanData man) { return this.IsPatriarch(man); }
	/// <summary>
	/// Both overloads require the person to be in the Striker group before the id search in the row
	/// list.
	/// </summary>
	public bool IsSuccessor(HumanData man) { return this.TestStriker(man) && this.IsSuccessor(man.ManId); }
	public bool IsNextSuccessor(uint who)
	{
		HumanData hd = WorldData.FindLifeHuman(who);
		if (hd != null)
			return this.IsNextSuccessor(hd);
		return false;
	}
	/// <summary>
	/// True when one of man's parents is a living successor of some row and no living brother has a
	/// smaller BirthDay.Value. The first matching parent decides the result.
	/// </summary>
	public bool IsNextSuccessor(HumanData man)
	{
		if (man != null && listStrikerId != null)
		{
			List<uint> parents = man.Profile.Parents;
			if (parents != null && parents.Count > 0)
			{
				foreach (var p in parents)
				{
					if (p != 0 && this.IsSuccessor(p))
					{
						List<uint> bros = man.Profile.Brothers;
						if (bros != null && bros.Count > 0)
						{
							foreach (var b in bros)
							{
								HumanData compare = WorldData.FindLifeHuman(b);
								if (compare != null && compare.IsLiving && compare.BirthDay.Value < man.BirthDay.Value)
									return false;
							}
						}
						return true;
					}
				}
			}
		}
		return false;
	}
	public bool IsSuccessor(uint who)
	{
		if (listStrikerId != null)
		{
			foreach (var row in listStrikerId)
			{
				if (row.Successor != null && row.Successor.IsLiving && row.Successor.ManId == who)
					return true;
			}
		}
		return false;
	}
	public bool IsPatriarch(HumanData man) { return this.TestStriker(man) && this.IsPatriarch(man.ManId); }
	public bool IsPatriarch(uint who)
	{
		if (listStrikerId != null)
		{
			foreach (var row in listStrikerId)
			{
				if (row.Leader != null && row.Leader.IsLiving && row.Leader.ManId == who)
					return true;
			}
		}
		return false;
	}
	/// <summary>
	/// Matches on HomeArea alone, with no living check, and returns the first row leader who shares
	/// the person's area.
	/// </summary>
	public HumanData ScanMyLeader(HumanData man)
	{
		if (man != null && listStrikerId != null)
		{
			foreach (var row in listStrikerId)
			{
				if (row.Leader != null && row.Leader.HomeArea == man.HomeArea)
					return row.Leader;
			}
		}
		return null;
	}
	private int countLifeStrikers()
	{
		if (listStrikerId != null)
		{
			// Removes rows with no resolvable leader. It also removes rows whose leader is dead,
			// has no successor and did not die today. A leader who died today keeps the row for
			// the rest of that day.
			listStrikerId.RemoveAll(r => { return r.Leader == null || (r.Leader.IsLiving == false && r.Successor == null && r.Leader.DeathDay.ValueDay != WorldData.SaveData.Today.ValueDay); });
			return listStrikerId.Count;
		}
		return 0;
	}

	/// <summary>
	/// Gathers living adults who are not PvP enemies, live in a striker home, and do not share the
	/// player's home area. Anyone whose area is already held by a row leader is excluded. The
	/// candidate with the smallest BirthDay.Value is returned.
	/// </summary>
	private HumanData rescueOldStrikers()
	{
		List<HumanData> senums = new List<HumanData>();
		AreaName homeArea = WorldData.PlayerData.HomeArea;
		foreach (var hd in WorldData.Companys.DictHumans.Values)
		{
			if (hd.IsLiving && hd.IsAdult && !hd.IsEnemyPvP && !hd.HomeArea.IsEqual(homeArea) && hd.IsStrikerHome && listStrikerId != null)
			{
				if (listStrikerId != null)
				{
					if (listStrikerId.FindIndex(s => { return s.Leader != null && s.Leader.HomeArea.IsEqual(hd.HomeArea); }) >= 0)
						continue;
				}
				senums.Add(hd);
			}
		}
		if (senums.Count > 0)
		{
			senums.Sort((x, y) => { return x.BirthDay.Value - y.BirthDay.Value; });
			return senums[0];
		}
		return null;
	}
	/// <summary>
	/// The rescued candidate wins outright and is passed to AddStriker with rescued true. Otherwise
	/// the choice falls to the People group and then to Traveler.ScanNewStriker.
	/// </summary>
	public HumanData ScanNewStriker()
	{
		int cur = this.countLifeStrikers();
		if (cur < limitStriker)
		{
			HumanData poorGuy = this.rescueOldStrikers();
			bool reset = false;
			if (poorGuy != null)
			{
				reset = true;
			}
			else
			{
				AreaName homeArea = WorldData.PlayerData.HomeArea;
				// Warriors beat non-warriors, and within the same class a lower Age wins. Trace: A
				// (non-warrior, 30) is chosen first. Warrior B (40) then replaces A. Non-warrior C
				// (20) is skipped. Warrior D (35) replaces B, so D is chosen.
				foreach (var hd in WorldData.Companys.DictHumans.Values)
				{
					if (hd.IsLiving && !hd.IsEnemyPvP && !hd.HomeArea.IsEqual(homeArea) && hd.Company == HumanData.Group.People)
					{
						if (BloodData.IsKingOrSuccessor(hd) || BloodData.IsStrikerOrSuccessor(hd))
							continue;
						if (hd.TestTitles(HumanData.Titles.Warrior))
						{
							if (poorGuy != null)
							{
								if (!poorGuy.TestTitles(HumanData.Titles.Warrior))
									poorGuy = null;
							}
						}
						else if (poorGuy != null && poorGuy.TestTitles(HumanData.Titles.Warrior))
							continue;

						if (poorGuy != null && poorGuy.Age <= hd.Age)
							continue;

						poorGuy = hd;
					}
				}
			}
			if (poorGuy == null)
			{
				changed = true;
				poorGuy = WorldData.Companys.Traveler.ScanNewStriker();
			}
			if (poorGuy != null)
			{
				changed = true;
				if (this.AddStriker(poorGuy, reset))
					return poorGuy;
			}
		}
		return null;
	}

	public bool IsGameToday(HumanData man)
	{
		return leagueData.IsGameToday(man);
	}

	public bool IsGameTommorow(HumanData man)
	{
		return leagueData.IsGameTommorow(man);
	}

	public bool SilentBattle()
	{
		changed = true;
		return leagueData.SilentBattle();
	}

	public LeagueData.Matches TodayMatch { get { return leagueData.MatchToday; } }
	public LeagueData.Matches GetMatch(int day)
	{
		return leagueData.GetMatch(day);
	}
	public HumanData TodayLeftFighter { get { return leagueData.LeftToday; } }
	public HumanData TodayRightFighter { get { return leagueData.RightToday; } }
	public HumanData TodayWinner { get { return leagueData.WinToday; } }
	public List<HumanData> GetPairFighter(int day)
	{
		return leagueData.GetPairFighter(day);
	}

	/// <summary>
	/// Returns the first living, non-king leader in row order whose ManId is not in disables. A
	/// null or empty disables excludes no one.
	/// </summary>
	public HumanData ScanDeputy(List<HumanData> disables)
	{
		if (listStrikerId != null && listStrikerId.Count > 0)
		{
			foreach (var man in listStrikerId)
			{
				if (man != null && man.Leader != null && man.Leader.IsLiving && !man.Leader.IsKing)
				{
					if (disables != null && disables.Count > 0)
					{
						if (disables.FindIndex(d => { return d.ManId == man.Leader.ManId; }) >= 0)
							continue;
					}
					return man.Leader;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// The rank group picks the two multipliers and the product is truncated to int. Rank A with
	/// JobPoint.Local 10 and ExplorePoint.Local 3 gives 10*2 + 3*5 = 35. The default rank gives
	/// 10*2.5 + 3*2 = 31. Money is added only when the income is positive, but the log runs every
	/// time.
	/// </summary>
	public int CalcPayroll(HumanData man)
	{
		float ext1, ext2;
		switch (man.RankGroup)
		{
			case FusionRank.A:
				ext1 = 2f;
				ext2 = 5f;
				break;
			case FusionRank.B:
				ext1 = 2.2f;
				ext2 = 4f;
				break;
			default:
				ext1 = 2.5f;
				ext2 = 2f;
				break;
		}

		int income = (int)(man.JobPoint.Local * ext1 + man.ExplorePoint.Local * ext2);
		if (income > 0)
			man.AddMoney(income);
		SetStrikerLog(man);
		return income;
	}

	// 判斷親子關係
	private bool isChild(ProfileData old, ProfileData young)
	{
		// Recurses through parent profiles, so a grandchild or any deeper descendant also counts.
		// A parent id whose profile is not found ends that branch.
		if (old != null && young != null)
		{
			List<uint> parents = young.Parents; // 取出年輕人的雙親
			if (parents != null && parents.Count > 0)
			{
				if (parents.FindIndex(p => { return p == old.ProfileId; }) >= 0) // 當年輕人之雙親其中一個等於年老者，則表示年輕人是老人的孩子
					return true;
				else
				{
					foreach (var p in parents)
					{
						ProfileData prof = WorldData.FindProfile(p);
						if (prof != null && isChild(old, prof))
							return true;
					}
				}
			}
		}
		return false;
	}

	// 判斷兄弟關係
	private bool isBrother(ProfileData old, ProfileData young)
	{
		// Compares the parent lists position by position, and a 0 on the young side matches
		// anything. For example, old [5,7] against young [5,0] gives true, while young [5,8] gives
		// false. Lists of different lengths give false.
		if (old != null && young != null)
		{
			List<uint> oldParents = old.Parents; // 取出年老者的雙親
			if (oldParents != null && oldParents.Count > 0)
			{
				List<uint> youngParents = young.Parents; // 取出年輕者的雙親
				if (youngParents != null && youngParents.Count > 0 && oldParents.Count == youngParents.Count)
				{
					for (int i = 0; i < oldParents.Count; i++)
					{
						if (youngParents[i] != 0 && youngParents[i] != oldParents[i])
							return false;
					}
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Keeps a row's successor only if that person is living, descends from the leader, and does
	/// not pass the isBrother test. Every other row, including one with no successor, is re-picked
	/// with CleanSuccessor(false) and marks the roster changed.
	/// </summary>
	public void UpdateSuccessor()
	{
		if (listStrikerId != null)
		{
			foreach (var row in listStrikerId)
			{
				if (row.Leader == null)
					continue;
				if (row.Successor != null && row.Successor.IsLiving)
				{
					if (!isBrother(row.Leader.Profile, row.Successor.Profile) && isChild(row.Leader.Profile, row.Successor.Profile))
						continue;
				}
				changed = true;
				row.CleanSuccessor(false);
			}
		}
	}

	// 高昇
	public void Inherit(HumanData from, HumanData to)
	{
		// Hands a row from a living leader to a living heir. The old leader becomes
		// StrikerHonorary and quits teaching. The heir's row is appended at the end of the list,
		// and the method returns right after changing the list.
		if (from != null && to != null && from.IsLiving && to.IsLiving)
		{
			changed = true;
			foreach (var row in listStrikerId)
			{
				if (row.Leader != null && row.Leader.ManId == from.ManId)
				{
					listStrikerId.Remove(row);
					from.CurrentJob = JobTitle.Index.StrikerHonorary;
					listStrikerId.Add(new strikerFamily(to.ManId));
					to.CurrentJob = JobTitle.Index.StrikerLeader;
					if (to.HomeArea != from.HomeArea)
						to.ChangeNewHouse(from.HomeArea, AreaData.TestEnableLeaderHouse(to)); // 新隊長強制住回老隊長的舊居
					this.SetStrikerLog(to);
					WorldData.Companys.School.QuitTeacher(from, false);
					return;
				}
			}
		}
	}

	public bool SetWinner(HumanData win)
	{
		changed = true;
		return leagueData.SetWinner(win);
	}

	/// <summary>
	/// Finds the row of the living leader and lets strikerFamily.SetSuccessor apply its own checks.
	/// The flag is set even when that call rejects the child.
	/// </summary>
	public bool SetNewSuccessor(HumanData leader, HumanData child)
	{
		if (listStrikerId != null)
		{
			foreach (var row in listStrikerId)
			{
				if (row.Leader != null && row.Leader.IsLiving && row.Leader.ManId == leader.ManId)
				{
					changed = true;
					// 合法性判斷
					return row.SetSuccessor(child);
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Locates the row by its current living successor. The replacement must still pass
	/// SetSuccessor, which accepts only the leader's own single living children.
	/// </summary>
	public bool ChangeSuccessor(HumanData successor, HumanData brother)
	{
		if (listStrikerId != null)
		{
			foreach (var row in listStrikerId)
			{
				if (row.Successor != null && row.Successor.IsLiving && row.Successor.ManId == successor.ManId)
				{
					changed = true;
					return row.SetSuccessor(brother);
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Outside DDCup years, rows whose leaders appear in LeagueFighters come first, in fighter
	/// order. The remaining rows follow in their previous order. In every year, the new index-0
	/// leader becomes StrikerCaptain and a different former first leader drops to StrikerLeader.
	/// </summary>
	public void Init30th()
	{
		strikerFamily oldLeader = null;
		if (!WorldData.SaveData.Today.IsDDCupYear)
		{
			List<HumanData> fighters = this.LeagueFighters;
			if (fighters != null)
			{
				// The variable refers to the old list object itself, which is emptied of placed
				// rows while listStrikerId is rebuilt as a new list.
				List<strikerFamily> copy = listStrikerId;
				oldLeader = copy != null && copy.Count > 0 ? copy[0] : null;
				listStrikerId = new List<strikerFamily>();
				if (copy != null)
				{
					foreach (var man in fighters)
					{
						strikerFamily row = copy.Find(s =>
						{
							return s.Leader != null && s.Leader.ManId == man.ManId;
						});
						if (row != null)
						{
							listStrikerId.Add(row);
							copy.RemoveAll(r =>
							{
								return r.Leader != null && r.Leader.ManId == man.ManId;
							});
						}
					}
					if (copy.Count > 0)
					{
						foreach (var row in copy)
						{
							listStrikerId.Add(row);
						}
					}
				}
			}
		}

		if (listStrikerId.Count > 0)
		{
			strikerFamily row = listStrikerId[0];
			if (row != null && row.Leader != null)
			{
				if (oldLeader != null && oldLeader.Leader != null && oldLeader.Leader.ManId != row.Leader.ManId)
					oldLeader.Leader.CurrentJob = JobTitle.Index.StrikerLeader;
				row.Leader.CurrentJob = JobTitle.Index.StrikerCaptain;
				this.SetStrikerLog(row.Leader);
			}
		}
	}

	/// <summary>
	/// Counts living leaders without pruning rows, unlike countLifeStrikers.
	/// </summary>
	public int CountLifeMember()
	{
		if (listStrikerId != null && listStrikerId.Count > 0)
		{
			var stmp = listStrikerId.FindAll(s => { return s.Leader != null && s.Leader.IsLiving; });
			if (stmp != null)
				return stmp.Count;
		}
		return 0;
	}

	public void SaveToStream()
	{
		if (listStrikerId != null && listStrikerId.Count > 0)
		{
			// The count is written as one byte, so more than 255 rows would not round-trip;
			// LoadFromStream reads the same byte back.
			SaveManager.Write((Byte)listStrikerId.Count);
			for (int i = 0; i < listStrikerId.Count; i++)
			{
				listStrikerId[i].SaveToStream();
			}
		}
		else
			SaveManager.Write((Byte)0);
		leagueData.SaveToStream();
	}

	public static CompanyStriker LoadFromStream()
	{
		CompanyStriker companyStriker = new CompanyStriker();
		// Reads must stay in the same order as SaveToStream: count, rows, then league data.
		int count = SaveManager.ReadByte(false);
		// With a count of 0, the empty list from the field initializer remains, so the loaded list
		// is not null.
		if (count > 0)
		{
			companyStriker.listStrikerId = new List<strikerFamily>();
			for (int i = 0; i < count; i++)
			{
				companyStriker.listStrikerId.Add(strikerFamily.LoadFromStream());
			}
		}
		companyStriker.leagueData = LeagueData.LoadFromStream();
		return companyStriker;
	}

	/// <summary>
	/// Stores only ids. The HumanData lookups are cached in non-serialised fields, so after loading
	/// they are resolved again on first access.
	/// </summary>
	[System.Serializable]
	private class strikerFamily
	{
		private uint leader;
		[System.NonSerialized]
		private HumanData datLeader = null;
		private uint successor;
		[System.NonSerialized]
		private HumanData datSuccessor = null;

		/// <summary>
		/// A new row starts with no successor and immediately tries to pick one automatically with
		/// CleanSuccessor(false).
		/// </summary>
		public strikerFamily(uint iniLeader)
		{
			this.leader = iniLeader;
			this.successor = 0;
			this.CleanSuccessor(false);
		}
		protected strikerFamily(bool load)
		{
			// The loading constructor reads leader then successor, the same order SaveToStream writes
			// them.
			this.leader = SaveManager.ReadUInt();
			this.successor = SaveManager.ReadUInt();
		}

		/// <summary>
		/// An id that does not resolve leaves the cache null, so the lookup is retried on every
		/// access.
		/// </summary>
		public HumanData Leader
		{
			get
			{
				if (datLeader == null)
					datLeader = WorldData.FindHuman(this.leader);
				return datLeader;
			}
		}

		public HumanData Successor
		{
			get
			{
				if (datSuccessor == null)
					datSuccessor = WorldData.FindHuman(this.successor);
				return datSuccessor;
			}
		}

		/// <summary>
		/// Clears the successor and then picks the first living child who shares the leader's
		/// HomeArea. Failing that, it picks a brother in the same area, who must be a child unless
		/// all is true. It returns false when nobody qualifies, which leaves the id at 0.
		/// </summary>
		public bool CleanSuccessor(bool all)
		{
			this.successor = 0;
			this.datSuccessor = null;
			if (this.Leader != null)
			{
				// 自動指定兒子
				List<uint> children = this.Leader.Profile.Children;
				if (children != null)
				{
					foreach (var c in children)
					{
						HumanData hd = WorldData.FindLifeHuman(c);
						if (hd != null && hd.HomeArea == this.Leader.HomeArea)
						{
							this.successor = hd.ManId;
							this.datSuccessor = hd;
							return true;
						}
					}
				}

				// 長子制
				List<uint> bros = this.Leader.Profile.Brothers;
				if (bros != null)
				{
					foreach (var b in bros)
					{
						HumanData hd = WorldData.FindLifeHuman(b);
						if (hd != null && (all || hd.IsChild) && hd.HomeArea == this.Leader.HomeArea)
						{
							this.successor = hd.ManId;
							this.datSuccessor = hd;
							return true;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Accepts only a living, single person listed among the leader's children. Brothers are
		/// rejected here, even though CleanSuccessor can choose them.
		/// </summary>
		public bool SetSuccessor(HumanData man)
		{
			if (man != null && this.Leader != null && man.IsLiving && man.IsSingle)
			{
				List<uint> children = this.Leader.Profile.Children;
				if (children != null && children.FindIndex(c => { return c == man.ManId; }) >= 0)
				{
					this.successor = man.ManId;
					this.datSuccessor = man;
					return true;
				}
			}
			return false;
		}

		public void SaveToStream()
		{
			SaveManager.Write(this.leader);
			SaveManager.Write(this.successor);
		}

		public static strikerFamily LoadFromStream()
		{
			return new strikerFamily(true);
		}
	}
}
