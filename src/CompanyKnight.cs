/*
 * Keeps the knight company's roster and its two tournaments, and moves people into and out of the
 * company. The roster is a list of person ids whose position is the rank, with index 0 as the
 * leader and indices 1 to 3 as heavy knights. Each tournament sits in an array indexed by
 * Category, and Limit means both tournaments or none. GetNextList and NextChief build a cached
 * successor list from the current knights, ranked by tournament points, plus the living fighters
 * of the Choose tournament. NewYear swaps that list in as the new roster, rehouses members and
 * releases those dropped. Mutating calls set the changed flag, and SaveToStream and the loading
 * constructor must keep the same field order.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class CompanyKnight
{
	/// <summary>
	/// Starts with an empty roster and a fresh tournament for each category; the roster stays empty
	/// until AddKnight or NewYear fills it.
	/// </summary>
	public CompanyKnight()
	{
		this.listKnightsId = new List<ManID>();
		this.cleanupTournament(CompanyKnight.Category.Limit);
	}

	protected CompanyKnight(bool load)
	{
		// The field order here must match SaveToStream: tournament count byte, each tournament,
		// members, then next-list cache.
		int num = SaveManager.ReadByte(false);
		// A zero count leaves tournamentDatas null, so every lookup through getTournamentData then
		// yields null. The changed flag is cleared below because the loaded state matches what was
		// saved.
		if (num > 0)
		{
			this.tournamentDatas = new TournamentData[num];
			for (int i = 0; i < num; i++)
			{
				this.tournamentDatas[i] = TournamentData.LoadFromStream();
			}
		}
		this.listKnightsId = SaveManager.ReadListManID();
		this.cacheNextList = SaveManager.ReadListManID();
		this.changed = false;
	}

	/// <summary>
	/// Exposes the changed flag; inside this class the flag is only cleared by the loading
	/// constructor and is set true by every mutating method.
	/// </summary>
	public bool IsChanged
	{
		get
		{
			return this.changed;
		}
		set
		{
			this.changed = value;
		}
	}

	/// <summary>
	/// Roster positions below this count, ranks 0 to 3, are the leader and the heavy knights:
	/// initKnightInfo gives ranks 1 to 3 KnightHeavy, and SubLeader returns positions 1 to 3.
	/// </summary>
	private int countHeavy
	{
		get
		{
			return 4;
		}
	}

	/// <summary>
	/// Returns null when no array was loaded or the category index is past its end, so
	/// Category.Limit, value 2, yields null for the two-slot array built by cleanupTournament.
	/// </summary>
	private TournamentData getTournamentData(CompanyKnight.Category cat)
	{
		TournamentData result;
		if (this.tournamentDatas != null && this.tournamentDatas.Length > (int)cat)
		{
			result = this.tournamentDatas[(int)cat];
		}
		else
		{
			result = null;
		}
		return result;
	}

	/// <summary>
	/// True only when a Choose tournament exists and has no free fighter slot; with no tournament
	/// the answer is false rather than full.
	/// </summary>
	public bool IsChooseFull
	{
		get
		{
			TournamentData tournamentData = this.getTournamentData(CompanyKnight.Category.Choose);
			return tournamentData != null && tournamentData.CountFreeFighter == 0;
		}
	}

	public int GetChooseFreeCount()
	{
		TournamentData tournamentData = this.getTournamentData(CompanyKnight.Category.Choose);
		int result;
		if (tournamentData != null)
		{
			result = tournamentData.CountFreeFighter;
		}
		else
		{
			result = 0;
		}
		return result;
	}

	public MatchInfo GetMatchInfo(CompanyKnight.Category cat, TournamentData.Index index)
	{
		TournamentData tournamentData = this.getTournamentData(cat);
		MatchInfo result;
		if (tournamentData == null)
		{
			result = null;
		}
		else
		{
			result = tournamentData.GetMatchInfo(index);
		}
		return result;
	}

	/// <summary>
	/// Maximum roster size, taken from the Chivalric tournament's member limit. It is 0 without
	/// that tournament, which makes AddKnight fail and AllMembers empty.
	/// </summary>
	private int limitKnights
	{
		get
		{
			TournamentData tournamentData = this.getTournamentData(CompanyKnight.Category.Chivalric);
			int result;
			if (tournamentData == null)
			{
				result = 0;
			}
			else
			{
				result = tournamentData.LimitMembers;
			}
			return result;
		}
	}

	/// <summary>
	/// Resolves a roster position to its person. A missing list or an out-of-range index returns
	/// null, so Leader and Teacher can read fixed positions on a short roster.
	/// </summary>
	private HumanData access(int index)
	{
		HumanData result;
		if (this.listKnightsId != null && index >= 0 && index < this.listKnightsId.Count)
		{
			result = this.listKnightsId[index].Data;
		}
		else
		{
			result = null;
		}
		return result;
	}

	public HumanData Leader
	{
		get
		{
			return this.access(0);
		}
	}

	public bool IsLeaderPC
	{
		get
		{
			HumanData leader = this.Leader;
			return leader != null && leader.IsPlayer && !leader.IsCriticalCondition;
		}
	}

	/// <summary>
	/// Picks the first living member in roster order who is not in critical condition. Outside
	/// fight, new-year and year-end events it also skips members who have a baby. At the
	/// FarmerFestival it also skips the member recorded as the top Ena member of their own sex.
	/// Males and females are checked against separate records, and anyone else is checked against
	/// none.
	/// </summary>
	public HumanData LifeLeader(ScheduleSystem.EventLabel curEvt)
	{
		if (this.listKnightsId != null && this.listKnightsId.Count > 0)
		{
			for (int i = 0; i < this.listKnightsId.Count; i++)
			{
				HumanData data = this.listKnightsId[i].Data;
				if (data != null && data.IsLiving && !data.IsCriticalCondition)
				{
					if (!curEvt.IsFightEvent() && !curEvt.IsNewYearEvent() && !curEvt.IsYearEndEvent())
					{
						if (data.IsHaveBaby)
						{
							continue;
						}
						if (curEvt == ScheduleSystem.EventLabel.FarmerFestival)
						{
							EnaConData.EnaInfo enaInfo;
							if (data.IsMale)
							{
								enaInfo = WorldData.SaveData.TopEnaMemberMale;
							}
							else if (data.IsFemale)
							{
								enaInfo = WorldData.SaveData.TopEnaMemberFemale;
							}
							else
							{
								enaInfo = null;
							}
							if (enaInfo != null && enaInfo.Human != null && enaInfo.Human.ManId == data.ManId)
							{
								continue;
							}
						}
					}
					return data;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Returns the first living member in roster order who is neither Chairperson nor passes
	/// TestPresident, or null.
	/// </summary>
	public HumanData DietMember
	{
		get
		{
			if (this.listKnightsId != null && this.listKnightsId.Count > 0)
			{
				for (int i = 0; i < this.listKnightsId.Count; i++)
				{
					HumanData data = this.listKnightsId[i].Data;
					if (data != null && data.IsLiving)
					{
						if (data.CurrentJob != JobTitle.Index.Chairperson)
						{
							if (!WorldData.Companys.Leaders.TestPresident(data))
							{
								return data;
							}
						}
					}
				}
			}
			return null;
		}
	}

	public HumanData Teacher
	{
		get
		{
			return this.access(1);
		}
	}

	/// <summary>
	/// Reads positions 1 to 3, below countHeavy, and skips empty slots; for example, a roster of
	/// two gives a one-element list.
	/// </summary>
	public List<HumanData> SubLeader
	{
		get
		{
			List<HumanData> list = new List<HumanData>();
			for (int i = 1; i < this.countHeavy; i++)
			{
				HumanData humanData = this.access(i);
				if (humanData != null)
				{
					list.Add(humanData);
				}
			}
			return list;
		}
	}

	/// <summary>
	/// Reads only the first limitKnights positions and skips those that resolve to null.
	/// </summary>
	public List<HumanData> AllMembers
	{
		get
		{
			List<HumanData> list = new List<HumanData>();
			for (int i = 0; i < this.limitKnights; i++)
			{
				HumanData humanData = this.access(i);
				if (humanData != null)
				{
					list.Add(humanData);
				}
			}
			return list;
		}
	}

	/// <summary>
	/// Removes every roster entry with this person's id, so later members shift up one position;
	/// their Rank values are not changed here.
	/// </summary>
	public void Kill(HumanData kill)
	{
		this.changed = true;
		this.listKnightsId.RemoveAll((ManID k) => k.Who == kill.ManId);
	}

	/// <summary>
	/// Limit replaces both tournament slots with a new two-element array. Any other category
	/// replaces only its own slot, which needs the array to exist already.
	/// </summary>
	private void cleanupTournament(CompanyKnight.Category initCat)
	{
		this.changed = true;
		if (initCat == CompanyKnight.Category.Limit)
		{
			this.tournamentDatas = new TournamentData[2];
			this.tournamentDatas[0] = new TournamentData();
			this.tournamentDatas[1] = new TournamentData();
		}
		else
		{
			this.tournamentDatas[(int)initCat] = new TournamentData();
		}
	}

	/// <summary>
	/// Resets one tournament or both. For Chivalric it then enters every living current knight into
	/// the fresh tournament, in roster order.
	/// </summary>
	public void SetupTournament(CompanyKnight.Category initCat)
	{
		this.changed = true;
		this.cleanupTournament(initCat);
		if (initCat == CompanyKnight.Category.Chivalric)
		{
			foreach (ManID manID in this.listKnightsId)
			{
				if (manID.Data != null && manID.Data.IsLiving)
				{
					this.addEntry(manID.Data, CompanyKnight.Category.Chivalric);
				}
			}
		}
	}

	/// <summary>
	/// Chooses a home for a knight. With an empty roster it returns the leader home. Otherwise it
	/// removes from the knight homes every home of a living person who is not a PvP enemy, and
	/// picks one of the rest at random. If none remain, it returns unknown when onlyKnight is set,
	/// and otherwise the general free house.
	/// </summary>
	private AreaName scanFreeHouse(bool onlyKnight)
	{
		AreaName result;
		if (this.listKnightsId != null && this.listKnightsId.Count == 0)
		{
			result = AreaData.KnightLeaderHomes;
		}
		else
		{
			List<AreaName> knightHomes = AreaData.KnightHomes;
			if (knightHomes != null && knightHomes.Count > 0)
			{
				foreach (HumanData humanData in WorldData.Companys.DictHumans.Values)
				{
					if (humanData.IsLiving && !humanData.IsEnemyPvP)
					{
						knightHomes.Remove(humanData.HomeArea);
					}
				}
				if (knightHomes.Count > 0)
				{
					return knightHomes[UnityUtility.RangeRandom(0, knightHomes.Count)];
				}
			}
			if (onlyKnight)
			{
				result = AreaName.unknown;
			}
			else
			{
				result = WorldData.FreeHouse;
			}
		}
		return result;
	}

	/// <summary>
	/// Sets job, company, rank and sword title from the roster position. A president always becomes
	/// Chairperson, rank 0 becomes KnightCaptain, ranks 1 to 3 become KnightHeavy, and rank 4 and
	/// above become KnightLight. For the player it then logs the job and completes achievements by
	/// job: Chairperson completes three, captain two and heavy one.
	/// </summary>
	private void initKnightInfo(HumanData man, int rank)
	{
		if (WorldData.Companys.Leaders.TestPresident(man))
		{
			man.CurrentJob = JobTitle.Index.KnightCaptain;
			man.CurrentJob = JobTitle.Index.Chairperson;
		}
		else if (rank == 0)
		{
			man.CurrentJob = JobTitle.Index.KnightCaptain;
		}
		else if (rank < this.countHeavy)
		{
			man.CurrentJob = JobTitle.Index.KnightHeavy;
		}
		else
		{
			man.CurrentJob = JobTitle.Index.KnightLight;
		}
		man.Company = HumanData.Group.Knight;
		man.Rank = rank;
		man.SetTitles(HumanData.Titles.SwordMan);
		WorldData.Companys.DistributionByNewJob(man, false, false, false);
		if (man.IsPlayer)
		{
			WorldData.SaveData.PlayersLog.AddJob();
			JobTitle.Index currentJob = man.CurrentJob;
			if (currentJob != JobTitle.Index.KnightCaptain)
			{
				if (currentJob != JobTitle.Index.KnightHeavy)
				{
					if (currentJob == JobTitle.Index.Chairperson)
					{
						WorldData.Achievement.SetComplete(AchievementData.Kind.KnightSenior);
						WorldData.Achievement.SetComplete(AchievementData.Kind.KnightLeader);
						WorldData.Achievement.SetComplete(AchievementData.Kind.Chairman);
					}
				}
				else
				{
					WorldData.Achievement.SetComplete(AchievementData.Kind.KnightSenior);
				}
			}
			else
			{
				WorldData.Achievement.SetComplete(AchievementData.Kind.KnightSenior);
				WorldData.Achievement.SetComplete(AchievementData.Kind.KnightLeader);
			}
		}
	}

	/// <summary>
	/// Admits one person if the roster is below limitKnights and isEnableKnight passes with 1. A
	/// person already on the roster returns true with nothing changed. The newcomer takes the next
	/// position as rank, so with three knights present the newcomer is rank 3 and becomes
	/// KnightHeavy. Returns false when no house is found, leaving the roster untouched.
	/// </summary>
	public bool AddKnight(HumanData man)
	{
		if (this.listKnightsId != null && this.listKnightsId.Count < this.limitKnights)
		{
			if (this.isEnableKnight(man, 1))
			{
				if (this.listKnightsId.FindIndex((ManID k) => k.Who == man.ManId) >= 0)
				{
					return true;
				}
				AreaName areaName = this.scanFreeHouse(false);
				if (!areaName.IsUnknown())
				{
					this.changed = true;
					int count = this.listKnightsId.Count;
					this.listKnightsId.Add(new ManID(man));
					this.initKnightInfo(man, count);
					man.ChangeNewHouse(areaName, AreaData.TestEnableLeaderHouse(man), false);
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Limit does not name a single tournament, so both it and a missing tournament give Unknown.
	/// The Today and Tournament getters below follow the same rule and return null instead.
	/// </summary>
	public TournamentData.Index GetTargetGame(CompanyKnight.Category cat, int day)
	{
		TournamentData.Index result;
		if (cat != CompanyKnight.Category.Limit)
		{
			TournamentData tournamentData = this.getTournamentData(cat);
			if (tournamentData != null)
			{
				result = tournamentData.GetGameData(day);
				return result;
			}
		}
		result = TournamentData.Index.Unknown;
		return result;
	}

	public TournamentData.Index GetTodayGame(CompanyKnight.Category cat)
	{
		TournamentData.Index result;
		if (cat != CompanyKnight.Category.Limit)
		{
			TournamentData tournamentData = this.getTournamentData(cat);
			if (tournamentData != null)
			{
				result = tournamentData.TodayGame;
				return result;
			}
		}
		result = TournamentData.Index.Unknown;
		return result;
	}

	public HumanData GetTodayLeftFighter(CompanyKnight.Category cat)
	{
		HumanData result;
		if (cat != CompanyKnight.Category.Limit)
		{
			TournamentData tournamentData = this.getTournamentData(cat);
			if (tournamentData != null)
			{
				result = tournamentData.TodayLeft;
				return result;
			}
		}
		result = null;
		return result;
	}

	public HumanData GetTodayRightFighter(CompanyKnight.Category cat)
	{
		HumanData result;
		if (cat != CompanyKnight.Category.Limit)
		{
			TournamentData tournamentData = this.getTournamentData(cat);
			if (tournamentData != null)
			{
				result = tournamentData.TodayRight;
				return result;
			}
		}
		result = null;
		return result;
	}

	public HumanData GetTodayWinner(CompanyKnight.Category cat)
	{
		HumanData result;
		if (cat != CompanyKnight.Category.Limit)
		{
			TournamentData tournamentData = this.getTournamentData(cat);
			if (tournamentData != null)
			{
				result = tournamentData.TodayWinner;
				return result;
			}
		}
		result = null;
		return result;
	}

	/// <summary>
	/// Advances the Choose tournament's sword mark and returns its result; it returns false without
	/// that tournament.
	/// </summary>
	public bool UpdateNextSwordMark()
	{
		TournamentData tournamentData = this.getTournamentData(CompanyKnight.Category.Choose);
		bool result;
		if (tournamentData != null)
		{
			this.changed = true;
			result = tournamentData.SetNextSword();
		}
		else
		{
			result = false;
		}
		return result;
	}

	public HumanData GetTournamentWinner(CompanyKnight.Category cat)
	{
		HumanData result;
		if (cat != CompanyKnight.Category.Limit)
		{
			TournamentData tournamentData = this.getTournamentData(cat);
			if (tournamentData != null)
			{
				result = tournamentData.TournamentWinner;
				return result;
			}
		}
		result = null;
		return result;
	}

	public HumanData GetTournamentSecond(CompanyKnight.Category cat)
	{
		HumanData result;
		if (cat != CompanyKnight.Category.Limit)
		{
			TournamentData tournamentData = this.getTournamentData(cat);
			if (tournamentData != null)
			{
				result = tournamentData.TournamentSecond;
				return result;
			}
		}
		result = null;
		return result;
	}

	public List<HumanData> GetPairFighter(CompanyKnight.Category cat, int day)
	{
		List<HumanData> result;
		if (cat != CompanyKnight.Category.Limit)
		{
			TournamentData tournamentData = this.getTournamentData(cat);
			if (tournamentData != null)
			{
				result = tournamentData.GetPairFighter(day);
				return result;
			}
		}
		result = null;
		return result;
	}

	/// <summary>
	/// Compares by person id against today's left and right fighters; a null tournament or a null
	/// person gives false.
	/// </summary>
	private bool isTodayFighter(TournamentData td, HumanData man)
	{
		bool result;
		if (td != null && man != null)
		{
			HumanData todayLeft = td.TodayLeft;
			if (todayLeft != null && todayLeft.ManId == man.ManId)
			{
				result = true;
			}
			else
			{
				todayLeft = td.TodayRight;
				result = (todayLeft != null && todayLeft.ManId == man.ManId);
			}
		}
		else
		{
			result = false;
		}
		return result;
	}

	/// <summary>
	/// With the default Limit it checks both tournaments, indices 0 and 1, and returns true on the
	/// first match.
	/// </summary>
	public bool IsTodayFighter(HumanData man, CompanyKnight.Category cat = CompanyKnight.Category.Limit)
	{
		bool result;
		if (cat == CompanyKnight.Category.Limit)
		{
			for (int i = 0; i < 2; i++)
			{
				TournamentData td = this.getTournamentData((CompanyKnight.Category)i);
				if (td != null)
				{
					if (this.isTodayFighter(td, man))
					{
						return true;
					}
				}
			}
			result = false;
		}
		else
		{
			result = this.isTodayFighter(this.getTournamentData(cat), man);
		}
		return result;
	}

	private bool isTomorrowFighter(TournamentData td, HumanData man)
	{
		bool result;
		if (td != null && man != null)
		{
			HumanData tomorrowLeft = td.TomorrowLeft;
			if (tomorrowLeft != null && tomorrowLeft.ManId == man.ManId)
			{
				result = true;
			}
			else
			{
				tomorrowLeft = td.TomorrowRight;
				result = (tomorrowLeft != null && tomorrowLeft.ManId == man.ManId);
			}
		}
		else
		{
			result = false;
		}
		return result;
	}

	/// <summary>
	/// Works the same way as IsTodayFighter, but checks tomorrow's pairing.
	/// </summary>
	public bool IsTomorrowFighter(HumanData man, CompanyKnight.Category cat = CompanyKnight.Category.Limit)
	{
		bool result;
		if (cat == CompanyKnight.Category.Limit)
		{
			for (int i = 0; i < 2; i++)
			{
				TournamentData td = this.getTournamentData((CompanyKnight.Category)i);
				if (td != null)
				{
					if (this.isTomorrowFighter(td, man))
					{
						return true;
					}
				}
			}
			result = false;
		}
		else
		{
			result = this.isTomorrowFighter(this.getTournamentData(cat), man);
		}
		return result;
	}

	/// <summary>
	/// Resolves today's match for one tournament, or for both when cat is Limit, where the result
	/// is true if either returned true. When ValueDay is 22, prizes are handed out for a single
	/// category. Chivalric gives the winner the MasterSword title and both champion and second
	/// distributions, while Choose first advances the sword mark. With Limit, GetTournamentWinner
	/// returns null, so that path gives no prize.
	/// </summary>
	public bool SilentBattle(CompanyKnight.Category cat = CompanyKnight.Category.Limit)
	{
		bool result = false;
		if (cat != CompanyKnight.Category.Limit)
		{
			TournamentData tournamentData = this.getTournamentData(cat);
			if (tournamentData != null)
			{
				this.changed = true;
				result = tournamentData.SilentBattle();
			}
		}
		else
		{
			this.changed = true;
			for (int i = 0; i < 2; i++)
			{
				TournamentData tournamentData2 = this.getTournamentData((CompanyKnight.Category)i);
				if (tournamentData2 != null)
				{
					if (tournamentData2.SilentBattle())
					{
						result = true;
					}
				}
			}
		}
		if (WorldData.SaveData.Today.ValueDay == 22)
		{
			HumanData tournamentWinner = this.GetTournamentWinner(cat);
			HumanData tournamentSecond = this.GetTournamentSecond(cat);
			if (tournamentWinner != null)
			{
				if (cat != CompanyKnight.Category.Chivalric)
				{
					if (cat == CompanyKnight.Category.Choose)
					{
						this.UpdateNextSwordMark();
						WorldData.Companys.Distribution(tournamentWinner, MasterDistribution.CategoryIDs.KnightsChooseChamp, false);
						WorldData.Companys.Distribution(tournamentSecond, MasterDistribution.CategoryIDs.KnightsChooseSecond, false);
					}
				}
				else
				{
					tournamentWinner.SetTitles(HumanData.Titles.MasterSword);
					WorldData.Companys.Distribution(tournamentWinner, MasterDistribution.CategoryIDs.KnightsChivalricChamp, false);
					WorldData.Companys.Distribution(tournamentSecond, MasterDistribution.CategoryIDs.KnightsChivalricSecond, false);
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Entries are open on days 0 to 3 of any year that is not a DD cup year.
	/// </summary>
	public bool IsApplicationPeriod
	{
		get
		{
			return !WorldData.SaveData.Today.IsDDCupYear && WorldData.SaveData.Today.ValueDay < 4;
		}
	}

	/// <summary>
	/// Requires an adult who is not already entered in Choose and is not the king, outside a DD cup
	/// year. The person's company must be Gunner, Farmer, People or Royal; any other group is
	/// refused.
	/// </summary>
	public bool IsApplicationQualification(HumanData man)
	{
		bool result;
		if (!man.IsAdult || WorldData.SaveData.Today.IsDDCupYear || this.IsChoiceEntry(man))
		{
			result = false;
		}
		else if (man.IsKing)
		{
			result = false;
		}
		else
		{
			HumanData.Group company = man.Company;
			result = company == HumanData.Group.Gunner || company == HumanData.Group.Farmer || company == HumanData.Group.People || company == HumanData.Group.Royal;
		}
		return result;
	}

	/// <summary>
	/// During a DD cup year nobody counts as entered, whatever the tournament holds.
	/// </summary>
	private bool isEntry(HumanData man, CompanyKnight.Category cat)
	{
		bool result;
		if (!WorldData.SaveData.Today.IsDDCupYear)
		{
			TournamentData tournamentData = this.getTournamentData(cat);
			if (tournamentData != null)
			{
				result = tournamentData.IsEntry(man);
				return result;
			}
		}
		result = false;
		return result;
	}

	public bool IsChivalricEntry(HumanData man)
	{
		return this.isEntry(man, CompanyKnight.Category.Chivalric);
	}

	public bool IsChoiceEntry(HumanData man)
	{
		return this.isEntry(man, CompanyKnight.Category.Choose);
	}

	/// <summary>
	/// Enters a person into Choose without the application-period check that AddChoiceEntry makes;
	/// SetupChoiceEntryForNPC uses it.
	/// </summary>
	private bool addAutoEntryChoice5th(HumanData man)
	{
		bool result;
		if (this.IsChoiceEntry(man))
		{
			result = false;
		}
		else if (!this.IsApplicationQualification(man))
		{
			result = false;
		}
		else
		{
			result = this.addEntry(man, CompanyKnight.Category.Choose);
		}
		return result;
	}

	public bool AddChoiceEntry(HumanData man)
	{
		bool result;
		if (this.IsChoiceEntry(man))
		{
			result = false;
		}
		else if (!this.IsApplicationPeriod || !this.IsApplicationQualification(man))
		{
			result = false;
		}
		else
		{
			result = this.addEntry(man, CompanyKnight.Category.Choose);
		}
		return result;
	}

	/// <summary>
	/// Sets changed even when the tournament is missing or AddEntry refuses.
	/// </summary>
	private bool addEntry(HumanData man, CompanyKnight.Category cat)
	{
		this.changed = true;
		TournamentData tournamentData = this.getTournamentData(cat);
		return tournamentData != null && tournamentData.AddEntry(man);
	}

	/// <summary>
	/// Every knight eligibility check in this class goes through here, and needF is passed on
	/// unchanged to TestDudaStriker.
	/// </summary>
	private bool isEnableKnight(HumanData man, int needF)
	{
		return WorldData.Companys.TestDudaStriker(man, needF);
	}

	/// <summary>
	/// Clearing the cache forces NextChief to recompute on its next call.
	/// </summary>
	public void CleanNextChiefCache()
	{
		this.cacheNextChief = null;
	}

	/// <summary>
	/// Picks the next leader from the Chivalric tournament. A cached pick is reused while
	/// isEnableKnight still accepts it. From day 20 of a DD cup year to day 5 of the year after, it
	/// takes the first living, enabled knight in the current roster. Otherwise it prefers the
	/// tournament winner if that person is enabled and a knight, then the first enabled knight
	/// among the living fighters. The result is cached even when null, and without the tournament
	/// it returns null and leaves the cache alone.
	/// </summary>
	public HumanData NextChief()
	{
		TournamentData tournamentData = this.getTournamentData(CompanyKnight.Category.Chivalric);
		if (tournamentData != null)
		{
			if (this.cacheNextChief != null && this.isEnableKnight(this.cacheNextChief, 1))
			{
				return this.cacheNextChief;
			}
			if ((WorldData.SaveData.Today.IsDDCupYear && WorldData.SaveData.Today.ValueDay >= 20) || (WorldData.SaveData.Today.IsDDCupAfter && WorldData.SaveData.Today.ValueDay <= 5))
			{
				if (this.listKnightsId != null)
				{
					foreach (ManID manID in this.listKnightsId)
					{
						if (manID != null && manID.Data != null && manID.Data.IsLiving && manID.Data.IsKnight && this.isEnableKnight(manID.Data, 1))
						{
							this.cacheNextChief = manID.Data;
							return this.cacheNextChief;
						}
					}
				}
			}
			HumanData humanData = tournamentData.TournamentWinner;
			if (humanData != null && this.isEnableKnight(humanData, 1))
			{
				if (!humanData.IsKnight)
				{
					humanData = null;
				}
			}
			else
			{
				humanData = null;
			}
			if (humanData == null)
			{
				foreach (HumanData humanData2 in tournamentData.LifeFighters(false))
				{
					if (this.isEnableKnight(humanData2, 1))
					{
						if (!humanData2.IsKnight)
						{
							continue;
						}
						humanData = humanData2;
						break;
					}
				}
			}
			this.cacheNextChief = humanData;
			return humanData;
		}
		return null;
	}

	public void ResetNextCache()
	{
		this.cacheNextList = null;
	}

	/// <summary>
	/// Adds an entry only if it resolves to a person and its id is not already in the list, which
	/// keeps the successor list free of duplicates; it returns whether the entry was added.
	/// </summary>
	private bool appendNextList(List<ManID> next, ManID add)
	{
		if (next != null && add != null && add.Data != null && next.FindIndex((ManID n) => n.Who == add.Who) < 0)
		{
			next.Add(add);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Builds and caches the successor roster. The quota is limitKnights minus 2, or the full limit
	/// from day 28 of a DD cup year to day 3 of the year after. NextChief goes first and uses one
	/// slot. Current knights follow, sorted by TournamentWinPoint from high to low unless sorting
	/// is cancelled, until the quota is spent. Example: a limit of 10 gives a quota of 8, and the
	/// chief leaves 7 for current knights.
	/// </summary>
	public List<ManID> GetNextList()
	{
		if (this.cacheNextList == null)
		{
			List<ManID> list = new List<ManID>();
			int num = this.limitKnights - 2;
			if ((WorldData.SaveData.Today.IsDDCupYear && WorldData.SaveData.Today.ValueDay >= 28) || (WorldData.SaveData.Today.IsDDCupAfter && WorldData.SaveData.Today.ValueDay < 4))
			{
				num = this.limitKnights;
			}
			HumanData humanData = this.NextChief();
			if (humanData != null)
			{
				list.Add(new ManID(humanData));
				num--;
			}
			List<ManID> list2 = new List<ManID>(this.listKnightsId);
			if (list2 != null && list2.Count > 0)
			{
				if (!WorldData.SaveData.Today.IsCancelSortDD)
				{
					list2.Sort(delegate(ManID x, ManID y)
					{
						int num2 = (x.Data == null) ? 0 : x.Data.TournamentWinPoint;
						int num3 = (y.Data == null) ? 0 : y.Data.TournamentWinPoint;
						return num3 - num2;
					});
				}
				foreach (ManID manID in list2)
				{
					if (manID.Data != null && manID.Data.IsLiving)
					{
						if (humanData == null || humanData.ManId != manID.Who)
						{
							if (this.isEnableKnight(manID.Data, 1) && this.appendNextList(list, manID))
							{
								// The decrement happens only after a successful append, so skipped
								// or duplicate knights do not use up the quota. A quota already at
								// 0 or below still lets one knight in before the break.
								if (--num <= 0)
								{
									break;
								}
							}
						}
					}
				}
			}
			// Living Choose fighters are appended with no quota, so the cache can grow past
			// limitKnights.
			TournamentData tournamentData = this.getTournamentData(CompanyKnight.Category.Choose);
			if (tournamentData != null)
			{
				List<HumanData> list3 = tournamentData.LifeFighters(true);
				while (list3.Count > 0)
				{
					HumanData humanData2 = list3[0];
					list3.RemoveAt(0);
					// The player is left out of the Choose additions after day 0 of a DD cup year
					// and before day 4 of the year after.
					if (humanData2.IsPlayer)
					{
						if (WorldData.SaveData.Today.IsDDCupYear && WorldData.SaveData.Today.ValueDay > 0)
						{
							continue;
						}
						if (WorldData.SaveData.Today.IsDDCupAfter && WorldData.SaveData.Today.ValueDay < 4)
						{
							continue;
						}
					}
					if (this.isEnableKnight(humanData2, 1))
					{
						this.appendNextList(list, new ManID(humanData2));
					}
				}
			}
			this.cacheNextList = list;
		}
		List<ManID> result;
		// When the cache exceeds limitKnights, the returned list takes the first limitKnights
		// entries that are still living and enabled. A cache at or under the limit is returned as
		// is, without rechecking.
		if (this.cacheNextList != null && this.cacheNextList.Count > this.limitKnights)
		{
			List<ManID> list4 = new List<ManID>();
			int num2 = 0;
			for (int i = 0; i < this.limitKnights; i++)
			{
				while (num2 < this.cacheNextList.Count)
				{
					ManID manID2 = this.cacheNextList[num2++];
					if (manID2 != null && manID2.Data != null && manID2.Data.IsLiving && this.isEnableKnight(manID2.Data, 1))
					{
						list4.Add(manID2);
						break;
					}
				}
			}
			result = list4;
		}
		else
		{
			result = this.cacheNextList;
		}
		return result;
	}

	/// <summary>
	/// True for the king, or for a person whose husband is the king; NewYear does not move such
	/// people.
	/// </summary>
	private bool testKingCouple(HumanData man)
	{
		bool result;
		if (man.IsKing)
		{
			result = true;
		}
		else
		{
			HumanData humanData = man.GetHusband;
			result = (humanData != null && humanData.IsKing);
		}
		return result;
	}

	/// <summary>
	/// Filters a copy of the successor list again. The needF value starts at 4 and rises by one for
	/// each single striker accepted, so each later candidate is tested against a higher value.
	/// </summary>
	private List<ManID> pickNextKnights()
	{
		List<ManID> list = new List<ManID>();
		List<ManID> nextList = new List<ManID>(this.GetNextList());
		int num = 4;
		foreach (ManID manID in nextList)
		{
			HumanData humanData;
			if (manID.Data != null && (humanData = manID.Data).IsLiving && this.isEnableKnight(humanData, num))
			{
				if (humanData.IsStriker && humanData.IsSingle)
				{
					num++;
				}
				list.Add(manID);
			}
		}
		nextList.Clear();
		nextList = null;
		return list;
	}

	/// <summary>
	/// Yearly turnover in which the successor list replaces the roster. The old and new leaders'
	/// homes are settled first. Joining and staying members then get jobs and homes by their new
	/// position. Dropped members are released next, and finally people who no longer qualify for
	/// the leader home are expelled.
	/// </summary>
	public void NewYear()
	{
		this.changed = true;
		// The cache must be cleared first so pickNextKnights builds the list from today's state.
		this.ResetNextCache();
		List<ManID> list = this.listKnightsId;
		this.listKnightsId = this.pickNextKnights();
		HumanData leader = this.Leader;
		AreaName knightLeaderHomes = AreaData.KnightLeaderHomes;
		if (leader != null)
		{
			// The old leader leaves the leader home only when the new leader is a different person
			// from another family. A knight goes through scanFreeHouse and anyone else gets the
			// general free house, and the move happens only if that house is enabled.
			if (list != null && list.Count > 0)
			{
				HumanData data = list[0].Data;
				if (data != null)
				{
					if (data.ManId != leader.ManId && data.HomeArea.IsEqual(knightLeaderHomes))
					{
						if (data.FamilyId != leader.FamilyId)
						{
							AreaName newHouse;
							if (data.Company == HumanData.Group.Knight)
							{
								newHouse = this.scanFreeHouse(false);
							}
							else
							{
								newHouse = WorldData.FreeHouse;
							}
							if (newHouse.IsEnable())
							{
								data.ChangeNewHouse(newHouse, false, false);
							}
						}
					}
				}
			}
			// The new leader moves into the leader home unless the new leader or their husband is
			// the king.
			if (!this.testKingCouple(leader))
			{
				if (!leader.HomeArea.IsEqual(knightLeaderHomes))
				{
					leader.ChangeNewHouse(knightLeaderHomes, AreaData.TestEnableLeaderHouse(leader), false);
				}
			}
		}
		int num = 0;
		foreach (ManID manID in this.listKnightsId)
		{
			if (manID.Data != null && manID.Data.IsLiving)
			{
				bool onlyKnight = true;
				// A newcomer is removed from the company they came from. Strikers, and temple
				// members whose removal succeeds, may fall back to the general free house and move
				// without paying. Everyone else is offered only a knight home and must pay for it.
				if (list.FindIndex((ManID o) => o.Who == manID.Who) < 0)
				{
					switch (manID.Data.Company)
					{
					case HumanData.Group.Gunner:
						WorldData.Companys.Gunners.Kill(manID.Data);
						break;
					case HumanData.Group.Striker:
						WorldData.Companys.Strikers.Kill(manID.Data);
						onlyKnight = false;
						break;
					case HumanData.Group.Temple:
						if (WorldData.Companys.Temples.Kill(manID.Data))
						{
							onlyKnight = false;
						}
						break;
					case HumanData.Group.Farmer:
						WorldData.Companys.Farmers.Kill(manID.Data);
						break;
					default:
						WorldData.Companys.School.Kill(manID.Data);
						break;
					}
				}
				// Rank is the roster index, so num is incremented for every entry, even skipped
				// ones, to keep ranks aligned with positions.
				this.initKnightInfo(manID.Data, num);
				// A non-leader moves only if they are not tied to the king and live neither in a
				// knight-type area nor in the leader home.
				if (num != 0)
				{
					if (!this.testKingCouple(manID.Data))
					{
						if (AreaData.GetDiscountType(manID.Data.HomeArea) != AreaData.AreaType.Knight)
						{
							if (!manID.Data.HomeArea.IsEqual(knightLeaderHomes))
							{
								AreaName newHouse2 = this.scanFreeHouse(onlyKnight);
								this.payAndMove(manID.Data, newHouse2, true, onlyKnight);
							}
						}
					}
				}
			}
			num++;
		}
		// Members of the old roster missing from the new one become people. Those living in a
		// knight-type area move to the free house, paying, unless a living family member who is a
		// knight shares their home.
		List<ManID> list2 = list.FindAll((ManID o) => this.listKnightsId.FindIndex((ManID f) => f.Who == o.Who) < 0);
		using (List<ManID>.Enumerator enumerator3 = list2.GetEnumerator())
		{
			while (enumerator3.MoveNext())
			{
				ManID manID2 = enumerator3.Current;
				if (manID2.Data != null && manID2.Data.IsLiving)
				{
					manID2.Data.ChangeToPeople(false);
					if (AreaData.GetDiscountType(manID2.Data.HomeArea) == AreaData.AreaType.Knight)
					{
						if (!this.testKnightFamily(manID2.Data))
						{
							AreaName newHouse3 = WorldData.FreeHouse;
							this.payAndMove(manID2.Data, newHouse3, false, true);
						}
					}
				}
			}
		}
		HumanData leader2 = this.Leader;
		AreaName knightLeaderHomes2 = AreaData.KnightLeaderHomes;
		List<HumanData> list3 = new List<HumanData>();
		// Runs after both old and new leaders have moved, so the test compares everyone against
		// the current leader and the leader home.
		foreach (HumanData target in WorldData.Companys.DictHumans.Values)
		{
			if (WorldData.Companys.TestLeaderHouseExitFamily(target, leader2, knightLeaderHomes2))
			{
				list3.Add(target);
			}
		}
		WorldData.Companys.ExpelLeaderHouse(list3, knightLeaderHomes2);
		list3 = null;
	}

	/// <summary>
	/// Moves a non-player to newHouse unless they must stay. Someone in the king's home stays when
	/// not moving independently or when they or their husband is king, and someone in a Residence
	/// home stays when their husband is the player. With pay set, a positive price must be
	/// affordable and is deducted before the move; otherwise nothing happens.
	/// </summary>
	private void payAndMove(HumanData man, AreaName newHouse, bool independence, bool pay)
	{
		if (newHouse.IsEnable() && !man.IsPlayer)
		{
			HumanData humanData = man.GetHusband;
			switch (AreaData.GetHomeKeyword(man.HomeArea))
			{
			case AreaData.HomeCategory.Unique:
				if (man.HomeArea.IsEqual(AreaData.KingHomes) && (!independence || man.IsKing || (humanData != null && humanData.IsKing)))
				{
					return;
				}
				break;
			case AreaData.HomeCategory.Residence:
				if (man.IsPlayer || (humanData != null && humanData.IsPlayer))
				{
					return;
				}
				break;
			}
			if (pay)
			{
				int cost = AreaData.HomePrice(newHouse, man);
				if (cost > 0)
				{
					if (man.Money < cost)
					{
						return;
					}
					man.AddMoney(-cost);
				}
			}
			man.ChangeNewHouse(newHouse, independence, false);
		}
	}

	/// <summary>
	/// True if any living family member lives in the same home and belongs to the knight company.
	/// </summary>
	private bool testKnightFamily(HumanData target)
	{
		foreach (uint key in target.Familys.ListFamilys)
		{
			HumanData humanData = WorldData.FindLifeHuman(key);
			if (humanData != null && target.HomeArea == humanData.HomeArea && humanData.Company == HumanData.Group.Knight)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// These pickers each return the first person in list order who meets their test, or null.
	/// </summary>
	private HumanData pickupAgility(List<HumanData> list)
	{
		foreach (HumanData humanData in list)
		{
			if (humanData.IsAgility)
			{
				return humanData;
			}
		}
		return null;
	}

	private HumanData pickupRoyal(List<HumanData> list)
	{
		foreach (HumanData humanData in list)
		{
			if (humanData.Company == HumanData.Group.Royal)
			{
				return humanData;
			}
		}
		return null;
	}

	/// <summary>
	/// Agility must exceed both strength and spirit, so a tie with either fails.
	/// </summary>
	private HumanData pickupSpeed(List<HumanData> list)
	{
		foreach (HumanData humanData in list)
		{
			if (humanData.AgilityNow > humanData.StrengthNow && humanData.AgilityNow > humanData.SpiritNow)
			{
				return humanData;
			}
		}
		return null;
	}

	private HumanData pickupSlash(List<HumanData> list)
	{
		foreach (HumanData humanData in list)
		{
			if (humanData.WeaponAttribute == WeaponAttribute.Slash)
			{
				return humanData;
			}
		}
		return null;
	}

	/// <summary>
	/// Counts living adult non-players whose current action equals the given code and who are not
	/// yet registered. For ReceiptK that means not already in Choose, and for ReceiptG not already
	/// a gunner candidate. Any other code counts no one.
	/// </summary>
	public static int ScanCountGoReceipt(ActionData.ActionCode receipt)
	{
		int num = 0;
		if (WorldData.Companys != null)
		{
			Dictionary<uint, HumanData>.ValueCollection values = WorldData.Companys.DictHumans.Values;
			if (values != null)
			{
				foreach (HumanData humanData in values)
				{
					if (humanData.IsLiving && humanData.IsAdult && !humanData.IsPlayer && humanData.ViewAction == receipt)
					{
						if (receipt == ActionData.ActionCode.ReceiptK)
						{
							if (WorldData.Companys.Knights.IsChoiceEntry(humanData))
							{
								continue;
							}
						}
						else
						{
							if (receipt != ActionData.ActionCode.ReceiptG)
							{
								continue;
							}
							if (WorldData.Companys.Gunners.IsCandidate(humanData))
							{
								continue;
							}
						}
						num++;
					}
				}
			}
		}
		return num;
	}

	/// <summary>
	/// Reports whether the Choose tournament still allows an entry on days 0 to 3. Free slots are
	/// reduced by people heading to register and, from day 2, by one for an eligible player. At
	/// most (day + 1) * 4 places may be filled. Example: 12 free of 16 on day 1 with nobody pending
	/// means 4 filled against an allowance of 8, so 4 remain and the result is true.
	/// </summary>
	public bool TestChooseLimitDaily()
	{
		TournamentData tournamentData = this.getTournamentData(CompanyKnight.Category.Choose);
		if (tournamentData != null)
		{
			int num = tournamentData.CountFreeFighter;
			if (num > 0)
			{
				int valueDay = WorldData.SaveData.Today.ValueDay;
				if (valueDay >= 0 && valueDay < 4)
				{
					if (valueDay >= 2)
					{
						HumanData playerData = WorldData.PlayerData;
						if (playerData != null && playerData.IsAdult && WorldData.Companys.Knights.IsApplicationQualification(playerData) && !WorldData.Companys.Knights.IsChoiceEntry(playerData) && !WorldData.Companys.Gunners.IsCandidate(playerData))
						{
							num--;
						}
					}
					num -= CompanyKnight.ScanCountGoReceipt(ActionData.ActionCode.ReceiptK);
					if (num > 0)
					{
						int num2 = tournamentData.LimitMembers - num;
						int num3 = (valueDay + 1) * 4;
						if (num2 < num3)
						{
							num3 -= num2;
							if (num > num3)
							{
								num = num3;
							}
							if (num > 0)
							{
								return true;
							}
						}
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Enters NPCs into the Choose tournament, and on the last day every free slot may be filled.
	/// On other days one slot is kept back and pending registrants are subtracted, and enough are
	/// added to bring the filled count up to day * 4. Example: 12 free of 16, 1 pending, day 2
	/// leaves 10 free and 6 filled against a target of 8, so 2 are added. With young set, only
	/// young candidates are considered.
	/// </summary>
	public void SetupChoiceEntryForNPC(bool young, bool lastDay)
	{
		TournamentData tournamentData = this.getTournamentData(CompanyKnight.Category.Choose);
		if (tournamentData != null)
		{
			int num = tournamentData.CountFreeFighter;
			if (!lastDay)
			{
				if (num > 0)
				{
					num--;
					num -= CompanyKnight.ScanCountGoReceipt(ActionData.ActionCode.ReceiptK);
					if (num > 0)
					{
						int num2 = tournamentData.LimitMembers - num;
						int num3 = WorldData.SaveData.Today.ValueDay * 4;
						if (num3 > num2)
						{
							num = num3 - num2;
						}
						else
						{
							num = 0;
						}
					}
				}
			}
			if (num > 0)
			{
				List<HumanData> list = new List<HumanData>();
				foreach (HumanData humanData in WorldData.Companys.DictHumans.Values)
				{
					if (humanData.IsLiving && !humanData.IsPlayer && !humanData.IsEnemyPvP && this.IsApplicationQualification(humanData) && !this.IsChoiceEntry(humanData))
					{
						if (young && !humanData.Profile.IsYoung)
						{
							continue;
						}
						list.Add(humanData);
					}
				}
				if (list.Count > 0)
				{
					this.changed = true;
					if (list.Count >= 2)
					{
						// Sorted by BirthDay value from high to low, so each picker tries the
						// candidate with the largest value first.
						list.Sort((HumanData x, HumanData y) => y.BirthDay.Value - x.BirthDay.Value);
					}
					while (num > 0 && list.Count > 0)
					{
						HumanData humanData2;
						// Preference order is agility, then Royal company, then speed-leaning
						// stats, then slash weapon, then the first candidate. A failed entry ends
						// the loop so the same person is not retried.
						if ((humanData2 = this.pickupAgility(list)) == null && (humanData2 = this.pickupRoyal(list)) == null && (humanData2 = this.pickupSpeed(list)) == null && (humanData2 = this.pickupSlash(list)) == null)
						{
							humanData2 = list[0];
						}
						if (humanData2 == null || !this.addAutoEntryChoice5th(humanData2))
						{
							break;
						}
						num--;
						list.Remove(humanData2);
					}
				}
			}
		}
	}

	/// <summary>
	/// Living fighters of the Chivalric tournament, or null without it; ChooseFighters below does
	/// the same for Choose.
	/// </summary>
	public List<HumanData> ChivalricFighters
	{
		get
		{
			TournamentData tournamentData = this.getTournamentData(CompanyKnight.Category.Chivalric);
			List<HumanData> result;
			if (tournamentData != null)
			{
				result = tournamentData.LifeFighters(false);
			}
			else
			{
				result = null;
			}
			return result;
		}
	}

	public List<HumanData> ChooseFighters
	{
		get
		{
			TournamentData tournamentData = this.getTournamentData(CompanyKnight.Category.Choose);
			List<HumanData> result;
			if (tournamentData != null)
			{
				result = tournamentData.LifeFighters(false);
			}
			else
			{
				result = null;
			}
			return result;
		}
	}

	/// <summary>
	/// Every entry that resolves to a person, with no cap and no living check, unlike AllMembers.
	/// </summary>
	public List<HumanData> ListKnights
	{
		get
		{
			List<HumanData> list = new List<HumanData>();
			if (this.listKnightsId != null)
			{
				foreach (ManID manID in this.listKnightsId)
				{
					if (manID.Data != null)
					{
						list.Add(manID.Data);
					}
				}
			}
			return list;
		}
	}

	/// <summary>
	/// Returns the first living person who is not king and not in disables. Outside a DD cup year,
	/// on days 29 and 0, it searches the successor list, except on day 0 of the year after a DD
	/// cup. Otherwise it searches the current roster.
	/// </summary>
	public HumanData ScanDeputy(List<HumanData> disables)
	{
		if (this.listKnightsId != null && this.listKnightsId.Count > 0)
		{
			List<ManID> list = null;
			if (!WorldData.SaveData.Today.IsDDCupYear)
			{
				if (!WorldData.SaveData.Today.IsDDCupAfter || WorldData.SaveData.Today.ValueDay != 0)
				{
					if (WorldData.SaveData.Today.ValueDay == 29 || WorldData.SaveData.Today.ValueDay == 0)
					{
						list = this.GetNextList();
					}
				}
			}
			if (list == null)
			{
				list = this.listKnightsId;
			}
			foreach (ManID manID in list)
			{
				if (manID != null && manID.Data != null && manID.Data.IsLiving)
				{
					if (!manID.Data.IsKing)
					{
						if (disables == null || disables.Count <= 0)
						{
							return manID.Data;
						}
						if (disables.FindIndex((HumanData d) => d.ManId == manID.Data.ManId) < 0)
						{
							return manID.Data;
						}
					}
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Pays and returns a wage built from the person's local job and explore points plus a base set
	/// by rank group. Group A uses 1, 8 and 20000; B uses 1.1, 6 and 15000; all others use 1.2, 4
	/// and 10000. Example: rank A with 1000 job and 50 explore points gets 1000 + 400 + 20000 =
	/// 21400. Only a positive amount is paid, but the computed value is returned either way.
	/// </summary>
	public int CalcPayroll(HumanData man)
	{
		FusionRank rankGroup = man.RankGroup;
		float num;
		float num2;
		int num3;
		if (rankGroup != FusionRank.A)
		{
			if (rankGroup != FusionRank.B)
			{
				num = 1.2f;
				num2 = 4f;
				num3 = 10000;
			}
			else
			{
				num = 1.1f;
				num2 = 6f;
				num3 = 15000;
			}
		}
		else
		{
			num = 1f;
			num2 = 8f;
			num3 = 20000;
		}
		int num4 = (int)(man.JobPoint.Local * num + man.ExplorePoint.Local * num2 + (float)num3);
		if (0 < num4)
		{
			man.AddMoney(num4);
		}
		return num4;
	}

	/// <summary>
	/// Records today's winner and returns the tournament's result. On ValueDay 22 it hands out the
	/// same prizes as SilentBattle, with win as champion. Limit has no tournament, so it returns
	/// false.
	/// </summary>
	public bool SetWinner(CompanyKnight.Category cat, HumanData win)
	{
		TournamentData tournamentData = this.getTournamentData(cat);
		bool result;
		if (tournamentData != null)
		{
			this.changed = true;
			bool flag = tournamentData.SetWinner(win);
			if (WorldData.SaveData.Today.ValueDay == 22)
			{
				HumanData tournamentSecond = this.GetTournamentSecond(cat);
				if (cat != CompanyKnight.Category.Chivalric)
				{
					if (cat == CompanyKnight.Category.Choose)
					{
						this.UpdateNextSwordMark();
						WorldData.Companys.Distribution(win, MasterDistribution.CategoryIDs.KnightsChooseChamp, false);
						WorldData.Companys.Distribution(tournamentSecond, MasterDistribution.CategoryIDs.KnightsChooseSecond, false);
					}
				}
				else
				{
					win.SetTitles(HumanData.Titles.MasterSword);
					WorldData.Companys.Distribution(win, MasterDistribution.CategoryIDs.KnightsChivalricChamp, false);
					WorldData.Companys.Distribution(tournamentSecond, MasterDistribution.CategoryIDs.KnightsChivalricSecond, false);
				}
			}
			result = flag;
		}
		else
		{
			result = false;
		}
		return result;
	}

	/// <summary>
	/// Counts roster entries that resolve to a living person.
	/// </summary>
	public int CountLifeMember()
	{
		int result;
		if (this.listKnightsId != null && this.listKnightsId.Count > 0)
		{
			List<ManID> list = this.listKnightsId.FindAll((ManID k) => k.Data != null && k.Data.IsLiving);
			if (list != null)
			{
				result = list.Count;
			}
			else
			{
				result = 0;
			}
		}
		else
		{
			result = 0;
		}
		return result;
	}

	/// <summary>
	/// Keeps the first occurrence of each id and removes later ones. Duplicate positions are
	/// gathered first, then removed from the highest down so earlier indices stay valid. Each entry
	/// after a removed position has its Rank lowered by one. Example: A, B, A, C removes position 2
	/// and lowers C's Rank.
	/// </summary>
	public void RemoveDuplicateKnights()
	{
		if (this.listKnightsId != null && this.listKnightsId.Count > 0)
		{
			List<int> list = new List<int>();
			for (int i = 0; i < this.listKnightsId.Count - 1; i++)
			{
				if (list.FindIndex((int n) => n == i) < 0)
				{
					ManID manID = this.listKnightsId[i];
					if (manID != null && manID.Data != null)
					{
						for (int j = i + 1; j < this.listKnightsId.Count; j++)
						{
							ManID manID2 = this.listKnightsId[j];
							if (manID2 != null && manID2.Data != null && manID.Who == manID2.Who)
							{
								list.Add(j);
								manID.Data.Rank = i + 1;
							}
						}
					}
				}
			}
			if (list.Count > 0)
			{
				list.Sort((int x, int y) => x - y);
				for (int k = list.Count - 1; k >= 0; k--)
				{
					this.listKnightsId.RemoveAt(list[k]);
					if (this.listKnightsId.Count > list[k])
					{
						for (int l = list[k]; l < this.listKnightsId.Count; l++)
						{
							ManID manID3 = this.listKnightsId[l];
							if (manID3 != null && manID3.Data != null)
							{
								manID3.Data.Rank--;
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Writes the tournament count as one byte, then each tournament, the roster and the successor
	/// cache; the loading constructor reads them in the same order. cacheNextChief and changed are
	/// not written.
	/// </summary>
	public void SaveToStream()
	{
		if (this.tournamentDatas != null && this.tournamentDatas.Length > 0)
		{
			SaveManager.Write((byte)this.tournamentDatas.Length);
			for (int i = 0; i < this.tournamentDatas.Length; i++)
			{
				this.tournamentDatas[i].SaveToStream();
			}
		}
		else
		{
			SaveManager.Write((byte)0);
		}
		SaveManager.Write(this.listKnightsId);
		SaveManager.Write(this.cacheNextList);
	}

	public static CompanyKnight LoadFromStream()
	{
		return new CompanyKnight(true);
	}

	/// <summary>
	/// Starts true so a new company counts as changed; only the loading constructor clears it.
	/// </summary>
	[NonSerialized]
	private bool changed = true;

	/// <summary>
	/// Indexed by Category value, with Chivalric in slot 0 and Choose in slot 1.
	/// </summary>
	private TournamentData[] tournamentDatas;

	/// <summary>
	/// Ordered roster in which a member's index is the rank given by initKnightInfo and NewYear,
	/// with index 0 as the leader.
	/// </summary>
	private List<ManID> listKnightsId;

	/// <summary>
	/// Not saved, so NextChief recomputes it after loading.
	/// </summary>
	[NonSerialized]
	private HumanData cacheNextChief;

	/// <summary>
	/// Saved successor list built by GetNextList; null means it must be rebuilt.
	/// </summary>
	private List<ManID> cacheNextList;

	/// <summary>
	/// Limit equals the tournament count and means both tournaments or none.
	/// </summary>
	public enum Category
	{
		Chivalric,
		Choose,
		Limit
	}
}
