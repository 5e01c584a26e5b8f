/*
 * Keeps a league's entrants as ManID references whose position in the entry list becomes a slot
 * A–F, plus a schedule of day and slot pairs. Schedule queries turn a slot back into a HumanData
 * through area2data, which yields a person only while they are a non-king patriarch in
 * WorldData.Companys.Strikers. SetWinner works on the schedule entry whose day equals
 * WorldData.SaveData.Today.ValueDay, updating win and loss counts and, on the Match15 day, handing
 * out the title and distributions. Persistence goes through SaveManager, and the LoadFromStream
 * methods rebuild objects through the protected constructors, which read the stream.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// One league's state: up to six entrants in entry order plus a fixed 15-match schedule. SaveToStream
/// and LoadFromStream must read and write the same fields in the same order.
/// </summary>
[Serializable]
public class LeagueData
{
	/// <summary>
	/// Cap checked only by AddEntry; it equals the number of slot values areaA to areaF.
	/// </summary>
	[NonSerialized]
	static readonly int limitLeague = 6;

	//	予選参加者
	List<ManID> listMembersId = null;

	/// <summary>
	/// Each match maps to a day through getMatchDay; Unknown is what day lookups return when no
	/// match falls on that day.
	/// </summary>
	public enum Matches : int
	{
		Unknown = 0,
		Match1 = 1,// 4 = 予選Ａ、Ｅ
		Match2 = 2,// 5 = 予選Ｂ、Ｄ
		Match3 = 3,// 6 = 予選Ｃ、Ｆ
		Match4 = 4,// 8 = 予選Ｅ、Ｄ
		Match5 = 5,// 9 = 予選Ａ、Ｃ
		Match6 = 6,//10 = 予選Ｂ、Ｆ
		Match7 = 7,//12 = 予選Ｄ、Ｃ
		Match8 = 8,//13 = 予選Ｅ、Ｂ
		Match9 = 9,//14 = 予選Ａ、Ｆ
		Match10 = 10,//16 = 予選Ｃ、Ｂ
		Match11 = 11,//17 = 予選Ｄ、Ａ
		Match12 = 12,//18 = 予選Ｅ、Ｆ
		Match13 = 13,//20 = 二次Ｂ、Ａ
		Match14 = 14,//21 = 二次Ｃ、Ｅ
		Match15 = 15,//22 = 決勝Ｄ、Ｆ
	}
	/// <summary>
	/// A slot's value minus one is its index in listMembersId, so areaC (3) refers to the entrant
	/// at index 2; none marks an unset winner.
	/// </summary>
	enum leagueIndex : int
	{
		none = 0,
		areaA = 1,
		areaB = 2,
		areaC = 3,
		areaD = 4,
		areaE = 5,
		areaF = 6,
	}
	/// <summary>
	/// One scheduled match: its day, the two slots that meet, and the winning slot, which stays
	/// none until SetWinner sets it.
	/// </summary>
	[Serializable]
	class leagueSchedule
	{
		int day;
		leagueIndex left;
		leagueIndex right;
		leagueIndex winner;
		public leagueSchedule(int iniDay, leagueIndex iniLeft, leagueIndex iniRight)
		{
			day = iniDay;
			left = iniLeft;
			right = iniRight;
			winner = leagueIndex.none;
		}
		protected leagueSchedule()
		{
			// Reads fields in exactly the order SaveToStream writes them (day, left, right, winner),
			// one byte each. Changing either side breaks existing saves.
			day = SaveManager.ReadByte(false);
			left = (leagueIndex)SaveManager.ReadByte(false);
			right = (leagueIndex)SaveManager.ReadByte(false);
			winner = (leagueIndex)SaveManager.ReadByte(false);
		}
		public int Day { get { return day; } }
		/// <summary>
		/// Derived from the stored day on each read, so a day missing from getMatchDay's table
		/// yields Unknown.
		/// </summary>
		public Matches Match { get { return getDayMatch(day); } }
		public leagueIndex Left { get { return left; } }
		public leagueIndex Right { get { return right; } }

		public leagueIndex Winner { get { return winner; } set { winner = value; } }

		public void SaveToStream()
		{
			// Each field is written as a single byte, so day and slot values must fit in 0–255.
			SaveManager.Write((Byte)day);
			SaveManager.Write((Byte)left);
			SaveManager.Write((Byte)right);
			SaveManager.Write((Byte)winner);
		}
		public static leagueSchedule LoadFromStream()
		{
			return new leagueSchedule();
		}
	}
	/// <summary>
	/// Filled in match order by the public constructor or in saved order on load; lookups search it
	/// by day, not by position.
	/// </summary>
	List<leagueSchedule> listSchedules = null;

	/// <summary>
	/// Fixed day table, for example Match4 gives 8; no match falls on days 7, 11, 15 or 19, and
	/// Unknown gives -1.
	/// </summary>
	static int getMatchDay(Matches match)
	{
		switch (match)
		{
		case Matches.Match1:
			return 4;
		case Matches.Match2:
			return 5;
		case Matches.Match3:
			return 6;

		case Matches.Match4:
			return 8;
		case Matches.Match5:
			return 9;
		case Matches.Match6:
			return 10;
		case Matches.Match7:
			return 12;
		case Matches.Match8:
			return 13;
		case Matches.Match9:
			return 14;
		case Matches.Match10:
			return 16;
		case Matches.Match11:
			return 17;
		case Matches.Match12:
			return 18;
		case Matches.Match13:
			return 20;
		case Matches.Match14:
			return 21;
		case Matches.Match15:
			return 22;
		default:
			return -1;
		}
	}
	/// <summary>
	/// Reverse lookup by linear scan of all enum values, for example day 12 gives Match7; since
	/// Unknown maps to -1, a day of -1 also returns Unknown.
	/// </summary>
	static Matches getDayMatch(int day)
	{
		foreach (Matches match in Enum.GetValues(typeof(Matches)))
		{
			if (getMatchDay(match) == day)
				return match;
		}
		return Matches.Unknown;
	}
	/// <summary>
	/// Entrants who are currently patriarchs, best first; this check does not exclude kings, unlike
	/// area2data.
	/// </summary>
	public List<HumanData> LeagueFighters
	{
		get
		{
			List<HumanData> winnerList = new List<HumanData>();
			foreach (ManID mid in listMembersId)
			{
				if (mid.Data != null)
					if (WorldData.Companys.Strikers.IsPatriarch(mid.Data))
						winnerList.Add(mid.Data);
			}
			// The comparer subtracts points, so a higher LeagueWinPoint sorts first; List.Sort is
			// unstable, so tied entrants have no fixed order.
			if (winnerList.Count >= 2)
			{
				winnerList.Sort
				(
					(x, y) =>
					{
						return (y.LeagueWinPoint - x.LeagueWinPoint);
					}
				);
			}
			return winnerList;
		}
	}

	/// <summary>
	/// One MatchInfo per schedule entry in stored order; any slot that area2data cannot resolve,
	/// including an unset winner, becomes null.
	/// </summary>
	public List<MatchInfo> LeagueInformation
	{
		get
		{
			List<MatchInfo> result = new List<MatchInfo>();
			if (listSchedules != null)
			{
				foreach (leagueSchedule sche in listSchedules)
				{
					result.Add(new MatchInfo(
						sche.Day,
						area2data(sche.Left),
						area2data(sche.Right),
						area2data(sche.Winner)
					));
				}
			}
			return result;
		}
	}
	/// <summary>
	/// Resolves a slot to its entrant, areaA giving index 0. Returns null for none, for a slot past
	/// the current entry count (areaF with four entrants), for missing Data, and for a king or
	/// non-patriarch.
	/// </summary>
	HumanData area2data(leagueIndex area)
	{
		if (area != leagueIndex.none)
		{
			int idx = (int)area - 1;
			if (idx < listMembersId.Count)
			{
				HumanData man = listMembersId[idx].Data;
				if (man != null)
				{
					if ((man.IsKing == false) && (WorldData.Companys.Strikers.IsPatriarch(man)))
					{
						return man;
					}
				}
			}
		}
		return null;
	}
	/// <summary>
	/// Returns the first entry whose day matches, or null when there is none or the list is null.
	/// </summary>
	leagueSchedule getSchedule(int day)
	{
		if (listSchedules != null)
			for (int i = 0; i < listSchedules.Count; i++)
			{
				leagueSchedule sched = listSchedules[i];
				if (sched != null)
					if (sched.Day == day)
					{
						return sched;
					}
			}
		return null;
	}
	leagueSchedule getScheduleToday
	{
		get { return getSchedule(WorldData.SaveData.Today.ValueDay); }
	}
	public Matches GetMatch(int day)
	{
		leagueSchedule sched = getSchedule(day);
		if (sched != null)
			return sched.Match;
		return Matches.Unknown;
	}
	public Matches MatchToday
	{
		get
		{
			leagueSchedule sched = this.getScheduleToday;
			if (sched != null)
				return sched.Match;
			return Matches.Unknown;
		}
	}
	public HumanData LeftToday
	{
		get
		{
			leagueSchedule sched = this.getScheduleToday;
			if (sched != null)
				return area2data(sched.Left);
			return null;
		}
	}
	public HumanData RightToday
	{
		get
		{
			leagueSchedule sched = this.getScheduleToday;
			if (sched != null)
				return area2data(sched.Right);
			return null;
		}
	}
	public HumanData WinToday
	{
		get
		{
			leagueSchedule sched = this.getScheduleToday;
			if (sched != null)
				return area2data(sched.Winner);
			return null;
		}
	}

	/// <summary>
	/// Returns only the sides that resolve, so one fighter may come back alone; it gives null
	/// rather than an empty list when neither resolves or the day has no match.
	/// </summary>
	public List<HumanData> GetPairFighter(int day)
	{
		leagueSchedule sched = getSchedule(day);
		if (sched != null)
		{
			List<HumanData> FighterList = new List<HumanData>();
			HumanData man;
			man = area2data(sched.Left);
			if(man != null)
				FighterList.Add(man);
			man = area2data(sched.Right);
			if(man != null)
				FighterList.Add(man);
			if (FighterList.Count > 0)
				return FighterList;
		}
		return null;
	}

	/// <summary>
	/// Fresh league with no entrants. In Match1–12 each of the six slots plays exactly four times,
	/// for example A plays in Match1, 5, 9 and 11. Match13–15 pair fixed slots (B–A, C–E, D–F)
	/// whatever the earlier results.
	/// </summary>
	public LeagueData()
	{
		listMembersId = new List<ManID>();

		listSchedules = new List<leagueSchedule>();
		listSchedules.Add(new leagueSchedule(getMatchDay(Matches.Match1), leagueIndex.areaA, leagueIndex.areaE));
		listSchedules.Add(new leagueSchedule(getMatchDay(Matches.Match2), leagueIndex.areaB, leagueIndex.areaD));
		listSchedules.Add(new leagueSchedule(getMatchDay(Matches.Match3), leagueIndex.areaC, leagueIndex.areaF));

		listSchedules.Add(new leagueSchedule(getMatchDay(Matches.Match4), leagueIndex.areaE, leagueIndex.areaD));
		listSchedules.Add(new leagueSchedule(getMatchDay(Matches.Match5), leagueIndex.areaA, leagueIndex.areaC));
		listSchedules.Add(new leagueSchedule(getMatchDay(Matches.Match6), leagueIndex.areaB, leagueIndex.areaF));
		listSchedules.Add(new leagueSchedule(getMatchDay(Matches.Match7), leagueIndex.areaD, leagueIndex.areaC));
		listSchedules.Add(new leagueSchedule(getMatchDay(Matches.Match8), leagueIndex.areaE, leagueIndex.areaB));
		listSchedules.Add(new leagueSchedule(getMatchDay(Matches.Match9), leagueIndex.areaA, leagueIndex.areaF));
		listSchedules.Add(new leagueSchedule(getMatchDay(Matches.Match10), leagueIndex.areaC, leagueIndex.areaB));
		listSchedules.Add(new leagueSchedule(getMatchDay(Matches.Match11), leagueIndex.areaD, leagueIndex.areaA));
		listSchedules.Add(new leagueSchedule(getMatchDay(Matches.Match12), leagueIndex.areaE, leagueIndex.areaF));

		listSchedules.Add(new leagueSchedule(getMatchDay(Matches.Match13), leagueIndex.areaB, leagueIndex.areaA));
		listSchedules.Add(new leagueSchedule(getMatchDay(Matches.Match14), leagueIndex.areaC, leagueIndex.areaE));

		listSchedules.Add(new leagueSchedule(getMatchDay(Matches.Match15), leagueIndex.areaD, leagueIndex.areaF));
	}
	/// <summary>
	/// The bool is never read; it only selects this overload. Reads the entrants, then a one-byte
	/// entry count; a count of 0 leaves an empty schedule, so every day query returns Unknown or
	/// null.
	/// </summary>
	protected LeagueData(bool load)
	{
		listMembersId = SaveManager.ReadListManID();

		listSchedules = new List<leagueSchedule>();
		int count = SaveManager.ReadByte(false);
		if (count > 0)
		{
			for (int i = 0; i < count; i++)
				listSchedules.Add(leagueSchedule.LoadFromStream());
		}
	}

	/// <summary>
	/// Refuses once six are entered or when the same ManId is already present; the slot is the
	/// position at insertion, so entry order fixes which matches an entrant plays.
	/// </summary>
	public bool AddEntry(HumanData man)
	{
		if (listMembersId.Count < limitLeague)
			if (listMembersId.FindIndex(m => m.Who == man.ManId) < 0)
			{
				listMembersId.Add(new ManID(man));
				return true;
			}
		return false;
	}

	public bool IsEntry(HumanData man)
	{
		if (listMembersId.FindIndex(m => m.Who == man.ManId) >= 0)
			return true;
		return false;
	}

	/// <summary>
	/// Only a patriarch can have a game day; their entry index plus one gives their slot, and any
	/// schedule entry on that day with the slot on either side counts.
	/// </summary>
	bool isGameDay(HumanData man, int today)
	{
		if (WorldData.Companys.Strikers.IsPatriarch(man))
		{
			int index = listMembersId.FindIndex(m => m.Who == man.ManId);
			if (index >= 0)
			{
				leagueIndex self = (leagueIndex)(index + 1);
				foreach (leagueSchedule sche in listSchedules)
				{
					if (sche.Day == today)
					{
						if (sche.Left == self || sche.Right == self)
							return true;
					}
				}
			}
		}
		return false;
	}
	public bool IsGameToday(HumanData man)
	{
		return isGameDay(man, WorldData.SaveData.Today.ValueDay);
	}
	/// <summary>
	/// Checks the next day, so on day 6 it looks at day 7, which has no match and gives false.
	/// </summary>
	public bool IsGameTommorow(HumanData man)
	{
		return isGameDay(man, WorldData.SaveData.Today.ValueDay + 1);
	}

	/// <summary>
	/// Acts only when today has a match. Each side that resolves either becomes the winning slot or
	/// takes a loss; if the winner matches neither side, resolved sides take losses and Winner is
	/// not set. Returns true whenever today has a schedule entry.
	/// </summary>
	public bool SetWinner(HumanData winner)
	{
		leagueSchedule sched = getScheduleToday;
		if (sched != null)
		{
			HumanData left = area2data(sched.Left);
			HumanData right = area2data(sched.Right);
			WorldData.SetDisableSimleSavePC();
			if (left != null)
			{
				if (left.ManId == winner.ManId)
				{
					sched.Winner = sched.Left;
				}
				else
				{
					left.IncLose();
				}
			}
			if (right != null)
			{
				if (right.ManId == winner.ManId)
				{
					sched.Winner = sched.Right;
				}
				else
				{
					right.IncLose();
				}
			}
			// The win is counted before the final-day awards, so LeagueWinner and LeagueSecond
			// include the final's result.
			if (left != null)
				if (left.ManId == winner.ManId)
					left.IncWin();
			if (right != null)
				if (right.ManId == winner.ManId)
					right.IncWin();
			// On the Match15 day (22) the top two from the Strikers standings are rewarded, and
			// only first place receives the MasterAxe title.
			if (WorldData.SaveData.Today.ValueDay == getMatchDay(Matches.Match15))
			{
				HumanData winner1st = WorldData.Companys.Strikers.LeagueWinner;
				if (winner1st != null)
				{
					winner1st.SetTitles(HumanData.Titles.MasterAxe);
					WorldData.Companys.Distribution(winner1st, MasterDistribution.CategoryIDs.StrikersLeagueChamp, false);
				}
				HumanData winner2nd = WorldData.Companys.Strikers.LeagueSecond;
				if (winner2nd != null)
				{
					WorldData.Companys.Distribution(winner2nd, MasterDistribution.CategoryIDs.StrikersLeagueSecond, false);
				}
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Decides today's match without play: JudgeSilentMatch picks between today's two fighters, and
	/// the result goes through SetWinner; gives false when no winner comes back.
	/// </summary>
	public bool SilentBattle()
	{
		AnimalData winner = MatchData.JudgeSilentMatch(LeftToday, RightToday);
		if (winner != null)
		{
			return this.SetWinner(winner.GetHuman);
		}
		return false;
	}

	/// <summary>
	/// Writes the entrants, then a one-byte schedule count and each entry; a null or empty schedule
	/// writes a count of 0, so loading reads no entries.
	/// </summary>
	public void SaveToStream()
	{
		SaveManager.Write(listMembersId);

		if ((listSchedules != null) && (listSchedules.Count > 0))
		{
			SaveManager.Write((Byte)listSchedules.Count);
			for (int i = 0; i < listSchedules.Count; i++)
			{
				listSchedules[i].SaveToStream();
			}
		}
		else
		{
			SaveManager.Write((Byte)0);
		}
	}

	public static LeagueData LoadFromStream()
	{
		return new LeagueData(true);
	}
}
/// <summary>
/// Snapshot of one match taken when LeagueInformation is read; the people are resolved then, and
/// only IsToday reads the current day again.
/// </summary>
public class MatchInfo
{
	int day;
	HumanData left;
	HumanData right;
	HumanData win;
	public MatchInfo(int D, HumanData L, HumanData R, HumanData W)
	{
		day = D;
		left = L;
		right = R;
		win = W;
	}
	public int Day { get { return day; } }
	public bool IsToday { get { return (day == WorldData.SaveData.Today.ValueDay); } }
	public HumanData Left { get { return left; } }
	public HumanData Right { get { return right; } }
	public HumanData Win { get { return win; } }
	/// <summary>
	/// Compares references; while win is null both this and IsWinRight are false.
	/// </summary>
	public bool IsWinLeft { get { return (win != null) && (left == win); } }
	public bool IsWinRight { get { return (win != null) && (right == win); } }
}
