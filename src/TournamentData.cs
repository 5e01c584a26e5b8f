/*
 * Models a sixteen-entrant single-elimination bracket as fifteen match records, each linked to the
 * match its winner moves into and the side taken there. Entrants fill first-round slots in a fixed
 * seeding order, and matches are found either by their Index or by the day number they are held
 * on. Today's and tomorrow's matches are cached and checked again against the current day on each
 * read. SetWinner records a result, counts wins and losses, and fills the next match's slot. The
 * bracket is saved through SaveManager as a count byte followed by each match's fields, and
 * loading reads them back in the same order.
 */
using System;
using System.Collections.Generic;

#region TournamentData

[Serializable]
public class TournamentData
{
	#region const

	/// <summary>
	/// Unknown is the fallback when no match is found. FirstMatch1 through FinalMatch must stay
	/// contiguous, because isExistDay walks them by integer value.
	/// </summary>
	public enum Index
	{
		Unknown = 0,
		FirstMatch1, FirstMatch2, FirstMatch3, FirstMatch4, FirstMatch5, FirstMatch6, FirstMatch7, FirstMatch8,
		SecondMatch1, SecondMatch2, SecondMatch3, SecondMatch4,
		SemifinalMatch1, SemifinalMatch2,
		FinalMatch
	}
	/// <summary>
	/// Left and Right name the slot a winner takes in the next match. Win marks the final, which
	/// feeds no further match.
	/// </summary>
	private enum Zone { Left, Right, Win }
	/// <summary>
	/// Holds one match. Its participants are kept as ManID references, and the getters resolve them
	/// to HumanData through Data.
	/// </summary>
	[Serializable]
	class tournamentSchedule
	{
		Index curGame;
		ManID left, right, win;
		Index nextGame;
		Zone nextSide;
		/// <summary>
		/// A new match starts with both slots and the winner empty. Only the bracket links are
		/// fixed at construction.
		/// </summary>
		public tournamentSchedule(Index iniCG, Index iniNG, Zone iniNS)
		{
			this.curGame = iniCG;
			this.left = null;
			this.right = null;
			this.win = null;
			this.nextGame = iniNG;
			this.nextSide = iniNS;
		}
		#region Save

		/// <summary>
		/// Reads one match record from the current SaveManager stream position and is reached only
		/// through LoadFromStream.
		/// </summary>
		protected tournamentSchedule()
		{
			// Field order here must match SaveToStream exactly: game, next game, side, then left,
			// right and winner.
			curGame = (Index)SaveManager.ReadByte(false);
			nextGame = (Index)SaveManager.ReadByte(false);
			nextSide = (Zone)SaveManager.ReadByte(false);
			left = SaveManager.ReadManID();
			right = SaveManager.ReadManID();
			win = SaveManager.ReadManID();
		}

		/// <summary>
		/// Index and Zone are written as single bytes and the three ManIDs follow. The load
		/// constructor depends on this exact order.
		/// </summary>
		public void SaveToStream()
		{
			SaveManager.Write((byte)this.curGame);
			SaveManager.Write((byte)this.nextGame);
			SaveManager.Write((byte)this.nextSide);
			SaveManager.Write(this.left);
			SaveManager.Write(this.right);
			SaveManager.Write(this.win);
		}
		public static tournamentSchedule LoadFromStream()
		{
			return new tournamentSchedule();
		}
		#endregion


		public Index CurrentGame
		{
			get { return curGame; }
		}
		public int Day
		{
			get { return getIndexDay(this.curGame); }
		}
		/// <summary>
		/// A slot whose person is a king or a striker reads as null. Left and Right therefore
		/// report it as empty, so AddEntry and CountFreeFighter treat it as free.
		/// </summary>
		HumanData getFighter(ManID fighter)
		{
			if (fighter != null && fighter.Data != null && !fighter.Data.IsKing && !fighter.Data.IsStriker)
			{
				return fighter.Data;
			}
			return null;
		}
		public HumanData Left
		{
			get
			{
				return this.getFighter(left);
			}
		}
		public HumanData Right
		{
			get
			{
				return this.getFighter(right);
			}
		}
		public HumanData Win
		{
			get
			{
				return this.win == null ? null : this.win.Data;
			}
		}
		/// <summary>
		/// The loser is known only once both slots and the winner are set. For example, with left
		/// A, right B and winner B, Who differs from left, so A is returned.
		/// </summary>
		public HumanData Lose
		{
			get
			{
				if (this.win != null && this.left != null && this.right != null)
				{
					return this.win.Who != this.left.Who ? left.Data : right.Data;
				}
				return null;
			}
		}
		public Index NextGame
		{
			get { return this.nextGame; }
		}
		public Zone NextSide
		{
			get { return this.nextSide; }
		}

		/// <summary>
		/// A null argument clears the slot, and any other value is wrapped in a new ManID. Each
		/// setter also calls WorldData.SetDisableSimleSavePC.
		/// </summary>
		public void SetWinner(HumanData man)
		{
			this.win = (man == null ? null : new ManID(man));
			WorldData.SetDisableSimleSavePC();
		}
		public void SetLeft(HumanData man)
		{
			this.left = man == null ? null : new ManID(man);
			WorldData.SetDisableSimleSavePC();
		}
		public void SetRight(HumanData man)
		{
			this.right = man == null ? null : new ManID(man);
			WorldData.SetDisableSimleSavePC();
		}
	}

	/// <summary>
	/// Pairs a first-round match with a side. A list of these defines the order in which entrants
	/// are seated.
	/// </summary>
	class initZone
	{
		Index gameId;
		Zone side;
		public initZone(Index iniG, Zone iniS)
		{
			this.gameId = iniG;
			this.side = iniS;
		}
		public Index GameId
		{
			get { return this.gameId; }
		}
		public Zone Side
		{
			get { return this.side; }
		}
	}
	#endregion

	#region Instance

	/// <summary>
	/// This list is not serialized, and initializeData rebuilds it on first use after construction
	/// or load.
	/// </summary>
	[NonSerialized]
	List<initZone> initializeList;
	List<tournamentSchedule> schedules;

	/// <summary>
	/// Builds the fixed bracket. The winners of FirstMatch1 and FirstMatch2 take the left and right
	/// of SecondMatch1, and so on up the tree. The final points to itself with Zone.Win, so
	/// SetWinner finds no slot to fill after it.
	/// </summary>
	public TournamentData()
	{
		this.schedules = new List<tournamentSchedule>();
		this.schedules.Add(new tournamentSchedule(Index.FirstMatch1, Index.SecondMatch1, Zone.Left)); //1
		this.schedules.Add(new tournamentSchedule(Index.FirstMatch2, Index.SecondMatch1, Zone.Right));
		this.schedules.Add(new tournamentSchedule(Index.FirstMatch3, Index.SecondMatch2, Zone.Left)); //2
		this.schedules.Add(new tournamentSchedule(Index.FirstMatch4, Index.SecondMatch2, Zone.Right));
		this.schedules.Add(new tournamentSchedule(Index.FirstMatch5, Index.SecondMatch3, Zone.Left)); //3
		this.schedules.Add(new tournamentSchedule(Index.FirstMatch6, Index.SecondMatch3, Zone.Right));
		this.schedules.Add(new tournamentSchedule(Index.FirstMatch7, Index.SecondMatch4, Zone.Left));  //4
		this.schedules.Add(new tournamentSchedule(Index.FirstMatch8, Index.SecondMatch4, Zone.Right));
		this.schedules.Add(new tournamentSchedule(Index.SecondMatch1, Index.SemifinalMatch1, Zone.Left)); //5
		this.schedules.Add(new tournamentSchedule(Index.SecondMatch2, Index.SemifinalMatch1, Zone.Right));
		this.schedules.Add(new tournamentSchedule(Index.SecondMatch3, Index.SemifinalMatch2, Zone.Left)); //6
		this.schedules.Add(new tournamentSchedule(Index.SecondMatch4, Index.SemifinalMatch2, Zone.Right));
		this.schedules.Add(new tournamentSchedule(Index.SemifinalMatch1, Index.FinalMatch, Zone.Left)); //7
		this.schedules.Add(new tournamentSchedule(Index.SemifinalMatch2, Index.FinalMatch, Zone.Right));
		this.schedules.Add(new tournamentSchedule(Index.FinalMatch, Index.FinalMatch, Zone.Win)); //8
	}

	#region Save

	/// <summary>
	/// The bool only selects this overload. The constructor rebuilds the list purely from the
	/// stream.
	/// </summary>
	protected TournamentData(bool load)
	{
		this.schedules = new List<tournamentSchedule>();

		// The count is a single byte, as written by SaveToStream. The standard bracket has 15 matches,
		// well within that range.
		int count = SaveManager.ReadByte(false);
		// A count of zero leaves the list empty, and every lookup then returns null or
		// Index.Unknown.
		if (count > 0)
		{
			for (int i = 0; i < count; i++)
			{
				this.schedules.Add(tournamentSchedule.LoadFromStream());
			}
		}
	}

	#endregion

	#endregion


	/// <summary>
	/// Returns the day value compared against Today.ValueDay, or -1 for Unknown. The days skip 7,
	/// 11, 15 and 19, so those days hold no match.
	/// </summary>
	static int getIndexDay(Index index)
	{
		switch (index)
		{
			case Index.FirstMatch1: return 4;
			case Index.FirstMatch2: return 5;
			case Index.FirstMatch3: return 6;
			case Index.FirstMatch4: return 8;
			case Index.FirstMatch5: return 9;
			case Index.FirstMatch6: return 10;
			case Index.FirstMatch7: return 12;
			case Index.FirstMatch8: return 13;
			case Index.SecondMatch1: return 14;
			case Index.SecondMatch2: return 16;
			case Index.SecondMatch3: return 17;
			case Index.SecondMatch4: return 18;
			case Index.SemifinalMatch1: return 20;
			case Index.SemifinalMatch2: return 21;
			case Index.FinalMatch: return 22;
		}
		return -1;
	}

	/// <summary>
	/// Gives the sixteen slots in seating order: the left slots of FirstMatch1, 3, 5 and 7, then
	/// the right slots of 8, 6, 4 and 2, then the left slots of 2, 4, 6 and 8, and last the right
	/// slots of 7, 5, 3 and 1. For example, the first and sixteenth entrants meet in FirstMatch1.
	/// </summary>
	List<initZone> initializeData
	{
		get
		{
			if (this.initializeList == null)
			{
				this.initializeList = new List<initZone>();
				this.initializeList.Add(new initZone(Index.FirstMatch1, Zone.Left));
				this.initializeList.Add(new initZone(Index.FirstMatch3, Zone.Left));
				this.initializeList.Add(new initZone(Index.FirstMatch5, Zone.Left));
				this.initializeList.Add(new initZone(Index.FirstMatch7, Zone.Left));
				this.initializeList.Add(new initZone(Index.FirstMatch8, Zone.Right));
				this.initializeList.Add(new initZone(Index.FirstMatch6, Zone.Right));
				this.initializeList.Add(new initZone(Index.FirstMatch4, Zone.Right));
				this.initializeList.Add(new initZone(Index.FirstMatch2, Zone.Right));
				this.initializeList.Add(new initZone(Index.FirstMatch2, Zone.Left));
				this.initializeList.Add(new initZone(Index.FirstMatch4, Zone.Left));
				this.initializeList.Add(new initZone(Index.FirstMatch6, Zone.Left));
				this.initializeList.Add(new initZone(Index.FirstMatch8, Zone.Left));
				this.initializeList.Add(new initZone(Index.FirstMatch7, Zone.Right));
				this.initializeList.Add(new initZone(Index.FirstMatch5, Zone.Right));
				this.initializeList.Add(new initZone(Index.FirstMatch3, Zone.Right));
				this.initializeList.Add(new initZone(Index.FirstMatch1, Zone.Right));
			}
			return this.initializeList;
		}
	}
	public int LimitMembers
	{
		get { return this.initializeData.Count; }
	}
	/// <summary>
	/// Collects living entrants from the first-round slots in seating order. With fewer than two
	/// entrants, the list is returned unsorted.
	/// </summary>
	public List<HumanData> LifeFighters(bool total)
	{
		List<HumanData> members = new List<HumanData>();
		foreach (initZone info in this.initializeData)
		{
			tournamentSchedule schedule = this.getSchedule(info.GameId);
			if (schedule != null)
			{
				switch (info.Side)
				{
					case Zone.Left:
						if (schedule.Left != null && schedule.Left.IsLiving)
						{
							members.Add(schedule.Left);
						}
						break;
					case Zone.Right:
						if (schedule.Right != null && schedule.Right.IsLiving)
						{
							members.Add(schedule.Right);
						}
						break;
				}
			}
		}
		if (members.Count >= 2)
		{
			// When total is false, the flag stays false. When total is true, the flag follows
			// IsDDCupAfter before day 4 and IsDDCupYear from day 4 on.
			bool flag = total;
			if (total)
			{
				if (WorldData.SaveData.Today.ValueDay < 4)
				{
					flag = WorldData.SaveData.Today.IsDDCupAfter;
				}
				else
				{
					flag = WorldData.SaveData.Today.IsDDCupYear;
				}
			}
			if (flag)
			{
				// Sorts in descending order by points. List.Sort does not keep the seating order
				// among ties.
				members.Sort((x, y) => { return y.TournamentWinPointForChoose - x.TournamentWinPointForChoose; });
			}
			else
			{
				if (!WorldData.SaveData.Today.IsCancelSortDD)
				{
					members.Sort((x, y) => { return y.TournamentWinPoint - x.TournamentWinPoint; });
				}
			}

			// The runner-up is moved to the front first and the champion after it, leaving the
			// champion first and the runner-up second. An index of 0 is already at the front, and
			// -1 means the person is absent, so both are skipped.
			if (total)
			{
				HumanData win = this.TournamentSecond;
				if (win != null)
				{
					int index = members.FindIndex((t) => { return t.ManId == win.ManId; });
					if (index > 0)
					{
						members.RemoveAt(index);
						members.Insert(0, win);
					}
				}
				if ((win = this.TournamentWinner) != null)
				{
					int index = members.FindIndex((t) => { return t.ManId == win.ManId; });
					if (index > 0)
					{
						members.RemoveAt(index);
						members.Insert(0, win);
					}
				}
			}
		}
		return members;
	}
	/// <summary>
	/// Gives sixteen minus the filled first-round slots. Slots that Left or Right hide count as
	/// free.
	/// </summary>
	public int CountFreeFighter
	{
		get
		{
			int fighters = 0;
			foreach (initZone info in this.initializeData)
			{
				tournamentSchedule schedule = this.getSchedule(info.GameId);
				if (schedule != null)
				{
					switch (info.Side)
					{
						case Zone.Left:
							if (schedule.Left != null)
							{
								fighters++;
							}
							break;
						case Zone.Right:
							if (schedule.Right != null)
							{
								fighters++;
							}
							break;
					}
				}
			}
			return this.LimitMembers - fighters;
		}
	}

	/// <summary>
	/// Scans all fifteen matches. A day such as 7, which no match uses, returns false.
	/// </summary>
	static bool isExistDay(int day)
	{
		for (int i = (int)Index.FirstMatch1; i <= (int)(Index.FinalMatch); i++)
		{
			if (getIndexDay((Index)i) == day)
			{
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// Returns the first match whose Day equals the argument, or null.
	/// </summary>
	tournamentSchedule getSchedule(int day)
	{
		if (this.schedules != null)
		{
			for (int i = 0; i < this.schedules.Count; i++)
			{
				tournamentSchedule target = this.schedules[i];
				if (target != null && target.Day == day)
				{
					return target;
				}
			}
		}
		return null;
	}
	tournamentSchedule getSchedule(Index index)
	{
		if (this.schedules != null)
		{
			for (int i = 0; i < this.schedules.Count; i++)
			{
				tournamentSchedule target = this.schedules[i];
				if (target != null && target.CurrentGame == index)
				{
					return target;
				}
			}
		}
		return null;
	}
	/// <summary>
	/// These caches are not serialized and are only shortcuts. The accessors below compare the
	/// cached Day with the current day before reusing a cached match.
	/// </summary>
	[NonSerialized]
	tournamentSchedule scheduleToday;
	[NonSerialized]
	tournamentSchedule scheduleTomorrow;
	/// <summary>
	/// Returns null on days without a match. A stale or null cache is fetched again on each call.
	/// </summary>
	tournamentSchedule getScheduleToday()
	{
		int day = WorldData.SaveData.Today.ValueDay;
		if (isExistDay(day))
		{
			if (this.scheduleToday == null || this.scheduleToday.Day != day)
			{
				this.scheduleToday = this.getSchedule(day);
			}
			return this.scheduleToday;
		}
		return null;
	}
	tournamentSchedule getScheduleTomorrow()
	{
		int day = WorldData.SaveData.Today.ValueDay + 1;
		if (isExistDay(day))
		{
			if (this.scheduleTomorrow == null || this.scheduleTomorrow.Day != day)
			{
				this.scheduleTomorrow = this.getSchedule(day);
			}
			return this.scheduleTomorrow;
		}
		return null;
	}

	/// <summary>
	/// Returns Index.Unknown when no match falls on that day.
	/// </summary>
	public Index GetGameData(int day)
	{
		tournamentSchedule target = this.getSchedule(day);
		if (target != null)
		{
			return target.CurrentGame;
		}
		return Index.Unknown;
	}
	public Index TodayGame
	{
		get
		{
			tournamentSchedule target = this.getScheduleToday();
			if (target != null)
			{
				return target.CurrentGame;
			}
			return Index.Unknown;
		}
	}
	public HumanData TodayLeft
	{
		get
		{
			tournamentSchedule target = this.getScheduleToday();
			if (target != null)
			{
				return target.Left;
			}
			return null;
		}
	}
	public HumanData TodayRight
	{
		get
		{
			tournamentSchedule target = this.getScheduleToday();
			if (target != null)
			{
				return target.Right;
			}
			return null;
		}
	}
	public HumanData TomorrowLeft
	{
		get
		{
			tournamentSchedule target = this.getScheduleTomorrow();
			if (target != null)
			{
				return target.Left;
			}
			return null;
		}
	}
	public HumanData TomorrowRight
	{
		get
		{
			tournamentSchedule target = this.getScheduleTomorrow();
			if (target != null)
			{
				return target.Right;
			}
			return null;
		}
	}
	public HumanData TodayWinner
	{
		get
		{
			tournamentSchedule target = this.getScheduleToday();
			if (target != null)
			{
				return target.Win;
			}
			return null;
		}
	}
	public HumanData TournamentWinner
	{
		get
		{
			tournamentSchedule target = this.getSchedule(Index.FinalMatch);
			if (target != null)
			{
				return target.Win;
			}
			return null;
		}
	}
	/// <summary>
	/// The runner-up exists only after the final has both participants and a winner.
	/// </summary>
	public HumanData TournamentSecond
	{
		get
		{
			tournamentSchedule target = this.getSchedule(Index.FinalMatch);
			if (target != null)
			{
				return target.Lose;
			}
			return null;
		}
	}
	/// <summary>
	/// Gives both finalists the NextSword title. It returns true whenever the final's record
	/// exists, even if either slot is still empty.
	/// </summary>
	public bool SetNextSword()
	{
		tournamentSchedule target = this.getSchedule(Index.FinalMatch);
		if (target != null)
		{
			if (target.Left != null)
			{
				target.Left.SetTitles(HumanData.Titles.NextSword);
			}
			if (target.Right != null)
			{
				target.Right.SetTitles(HumanData.Titles.NextSword);
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Returns null rather than an empty list when the day has no match or both slots are empty.
	/// </summary>
	public List<HumanData> GetPairFighter(int day)
	{
		tournamentSchedule target = this.getSchedule(day);
		if (target != null)
		{
			List<HumanData> result = new List<HumanData>();
			HumanData humanData;
			if ((humanData = target.Left) != null)
			{
				result.Add(humanData);
			}
			if ((humanData = target.Right) != null)
			{
				result.Add(humanData);
			}
			if (result.Count > 0)
			{
				return result;
			}
		}
		return null;
	}

	public MatchInfo GetMatchInfo(Index index)
	{
		if (this.schedules != null)
		{
			tournamentSchedule target = this.getSchedule(index);
			if (target != null)
			{
				MatchInfo work = new MatchInfo(target.Day, target.Left, target.Right, target.Win);
				return work;
			}
		}
		return null;
	}

	/// <summary>
	/// Searches only the first-round slots, matching on ManId. The argument must not be null,
	/// because its ManId is read.
	/// </summary>
	public bool IsEntry(HumanData man)
	{
		foreach (initZone info in this.initializeData)
		{
			tournamentSchedule schedule = this.getSchedule(info.GameId);
			if (schedule != null)
			{
				switch (info.Side)
				{
					case Zone.Left:
						if (schedule.Left != null && schedule.Left.ManId == man.ManId)
						{
							return true;
						}
						break;
					case Zone.Right:
						if (schedule.Right != null && schedule.Right.ManId == man.ManId)
						{
							return true;
						}
						break;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// An entrant already seated returns true without calling MatchEntry again. Otherwise the
	/// entrant takes the first empty slot in seating order. The method returns false for a null or
	/// dead entrant or a full bracket.
	/// </summary>
	public bool AddEntry(HumanData man)
	{
		if (man != null && man.IsLiving)
		{
			if (this.IsEntry(man))
			{
				return true;
			}

			foreach (initZone info in this.initializeData)
			{
				tournamentSchedule schedule = this.getSchedule(info.GameId);
				if (schedule != null)
				{
					switch (info.Side)
					{
						case Zone.Left:
							if (schedule.Left == null)
							{
								schedule.SetLeft(man);
								man.MatchEntry();
								return true;
							}
							break;
						case Zone.Right:
							if (schedule.Right == null)
							{
								schedule.SetRight(man);
								man.MatchEntry();
								return true;
							}
							break;
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Acts only on today's match and only while it has no winner, so a second call returns false.
	/// If the winner matches neither slot, both participants get a loss, nothing advances and the
	/// method still returns true.
	/// </summary>
	public bool SetWinner(HumanData winner)
	{
		if (winner != null)
		{
			tournamentSchedule schedule = getScheduleToday();
			if (schedule != null && schedule.Win == null)
			{
				HumanData lose1 = schedule.Left;
				HumanData lose2 = schedule.Right;
				WorldData.SetDisableSimleSavePC();
				if (lose1 != null)
				{
					if (lose1.ManId == winner.ManId)
					{
						schedule.SetWinner(winner);
					}
					else
					{
						lose1.IncLose();
					}
				}
				if (lose2 != null)
				{
					if (lose2.ManId == winner.ManId)
					{
						schedule.SetWinner(winner);
					}
					else
					{
						lose2.IncLose();
					}
				}
				// The final's NextGame is itself, and Zone.Win matches neither case, so finishing
				// the final changes no other match.
				if (schedule.Win != null)
				{
					// 決勝戦以外なら次の人を当てはめる
					tournamentSchedule next = getSchedule(schedule.NextGame);
					if (next != null)
					{
						switch (schedule.NextSide)
						{
							case Zone.Left:
								next.SetLeft(winner);
								break;
							case Zone.Right:
								next.SetRight(winner);
								break;
						}
					}
				}
				// The winner's win is counted after advancement, while the loss was counted before
				// it.
				if (lose1 != null && lose1.ManId == winner.ManId)
				{
					lose1.IncWin();
				}
				if (lose2 != null && lose2.ManId == winner.ManId)
				{
					lose2.IncWin();
				}
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// Judges today's pair through MatchData. When no verdict comes back, the method returns false
	/// without touching the bracket.
	/// </summary>
	public bool SilentBattle()
	{
		AnimalData winner = MatchData.JudgeSilentMatch(this.TodayLeft, this.TodayRight);
		if (null != winner)
		{
			return this.SetWinner(winner.GetHuman);
		}
		return false;
	}


	#region Save

	/// <summary>
	/// An empty or null list is written as a single zero byte, which the load constructor reads
	/// back as an empty bracket.
	/// </summary>
	public void SaveToStream()
	{
		if (this.schedules != null && this.schedules.Count > 0)
		{
			SaveManager.Write((byte)this.schedules.Count);
			for (int i = 0; i < this.schedules.Count; i++)
			{
				this.schedules[i].SaveToStream();
			}
		}
		else
		{
			SaveManager.Write((byte)0);
		}
	}
	/// <summary>
	/// Must be called at the same stream position where SaveToStream began writing.
	/// </summary>
	public static TournamentData LoadFromStream()
	{
		return new TournamentData(true);
	}

	#endregion

}
#endregion
