/*
 * Holds one fighter pairing per match group, built when a first-stage schedule event fires, then
 * either staged as a visible battle or settled silently through the company objects. Static
 * classifiers sort the group values into overlapping sets such as dungeon, boss and event.
 * JudgeSilentMatch picks a winner between two fighters from their stats without a battle scene.
 * Saving writes a byte count, then a byte key and the pairing's fields for each entry, and loading
 * reads them back in the same order. The static change flag, shared across instances, marks data
 * changed since the last load.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class MatchData
{
	#region TypeDefine
	/// <summary>
	/// Values are cast to byte as dictionary keys when saved and read back by cast, so existing
	/// members must keep their order for older saves to load correctly.
	/// </summary>
	public enum Group
	{
		FreeBattle,			// 0:フリーバトル

		Mofu,				// 1:働き蜂同士
		Monster,			// 2:雑魚モンスター同士

		KnightT,			// 3:KnightsTournament
		ChooseT,			// 4:ChooseTournament
		StrikerL,			// 5:StrikersLeague
		DDCup,				// 6:DragonDropCupTournament
		VsDragon,			// 7:DragonBattle

		Dungeon,			// 8:ダンジョン通常
		DungeonBoss,		// 9:ダンジョンボス
		EventDungeon,		// 10:イベントダンジョン通常
		EventDungeonBoss,	// 11:イベントダンジョンボス
		EventPvp,			// 12:イベントPvp

		Pre1Dungeon,
		Pre1DungeonBoss,
		Pre2Dungeon,
		Pre2DungeonBoss,
		Pre3Dungeon,
		Pre3DungeonBoss,
		Pre4Dungeon,
		Pre4DungeonBoss,

	};
	#endregion

	#region MatchInfoClass
	/// <summary>
	/// One pairing of a left fighter against a right fighter or the world dragon, held as ManID
	/// references; finished stops the same pairing from being run twice.
	/// </summary>
	[System.Serializable]
	public class MatchInfo
	{
		private bool finished = false;
		private bool vsDragon = false;
		private ManID left;
		private ManID right;

		public HumanData Left { get { return left == null ? null : left.Data; } }
		/// <summary>
		/// For dragon matches the right side is always the dragon from the world save data, not a
		/// stored fighter.
		/// </summary>
		public AnimalData Right
		{
			get
			{
				if (vsDragon)
				{
					return WorldData.SaveData.DragonData;
				}
				return right == null ? null : right.Data;
			}
		}

		public MatchInfo(HumanData l, HumanData r)
		{
			finished = false;
			vsDragon = false;
			left = l == null ? null : new ManID(l);
			right = r == null ? null : new ManID(r);
		}

		/// <summary>
		/// Used only for dragon matches; right stays null because Right reads the dragon from save
		/// data instead.
		/// </summary>
		public MatchInfo(HumanData l)
		{
			finished = false;
			vsDragon = true;
			left = l == null ? null : new ManID(l);
			right = null;
		}

		#region SaveAndLoad
		/// <summary>
		/// Write order must match the protected load constructor: finished, vsDragon, left, right.
		/// </summary>
		public void SaveToStream()
		{
			SaveManager.Write(this.finished);
			SaveManager.Write(this.vsDragon);
			SaveManager.Write(this.left);
			SaveManager.Write(this.right);
		}

		public static MatchData.MatchInfo LoadFromStream()
		{
			return new MatchInfo(true);
		}

		protected MatchInfo(bool load)
		{
			this.finished = SaveManager.ReadBool();
			this.vsDragon = SaveManager.ReadBool();
			this.left = SaveManager.ReadManID();
			this.right = SaveManager.ReadManID();
		}
		#endregion

		#region MainProc
		/// <summary>
		/// For a non-player fighter in a tournament, dragon or boss group, picks an amulet and
		/// returns true; in any other group it removes the hand amulet. A null or player fighter is
		/// left untouched and gives false.
		/// </summary>
		private bool selectAmulet(MatchData.Group g, HumanData hd)
		{
			if (hd != null && !hd.IsPlayer)
			{
				switch (g)
				{
				case Group.KnightT:
				case Group.ChooseT:
				case Group.StrikerL:
				case Group.DDCup:
				case Group.VsDragon:
				case Group.DungeonBoss:
				case Group.EventDungeonBoss:
				case Group.Pre1DungeonBoss:
				case Group.Pre2DungeonBoss:
				case Group.Pre3DungeonBoss:
				case Group.Pre4DungeonBoss:
					hd.SelectAmulet();
					return true;
				default:
					hd.RemoveHandAmulet();
					break;
				}
			}
			return false;
		}

		/// <summary>
		/// Runs at most once per pairing and raises the shared change flag. When viewed, both sides
		/// get amulets, a battle scene is created and the game is saved; otherwise the matching
		/// company resolves the fight silently, and groups outside the five tournament cases do
		/// nothing.
		/// </summary>
		public void UpdateMatch(MatchData.Group g, bool view)
		{
			if (!finished)
			{
				changeFlag = true;
				finished = true;
				if (view)
				{
					selectAmulet(g, this.Left);
					selectAmulet(g, this.Right.GetHuman);
					AreaController.Instance.CreateBattle(g, this.Left, this.Right, 0);
					WorldData.SavePC(true, false);
				}
				else
				{
					switch (g)
					{
					case Group.KnightT:
						WorldData.Companys.Knights.SilentBattle(CompanyKnight.Category.Chivalric);
						break;
					case Group.ChooseT:
						WorldData.Companys.Knights.SilentBattle(CompanyKnight.Category.Choose);
						break;
					case Group.StrikerL:
						WorldData.Companys.Strikers.SilentBattle();
						break;
					case Group.DDCup:
						WorldData.Companys.DDCup.SilentBattle();
						break;
					case Group.VsDragon:
						WorldData.Companys.DDCup.SilentVsDragon();
						break;
					}
				}
			}
		}
		#endregion
	}
	#endregion

	#region Variable
	/// <summary>
	/// Static, so shared by every MatchData and MatchInfo: set by construction and by each run
	/// match, cleared by loading, and read or reset through IsChanged.
	/// </summary>
	[System.NonSerialized]
	private static bool changeFlag = false;

	/// <summary>
	/// A new pairing for a group replaces the earlier one, so at most one entry exists per group.
	/// </summary>
	private Dictionary<Group, MatchInfo> data;
	#endregion

	#region Function
	public MatchData()
	{
		MatchData.changeFlag = true;
		this.data = new Dictionary<Group, MatchInfo>();
	}

	public static bool IsChanged
	{
		get { return MatchData.changeFlag; }
		set { MatchData.changeFlag = value; }
	}

	/// <summary>
	/// The classifiers overlap: DungeonBoss is true for IsMonster, IsDungeon and IsBoss, and
	/// EventDungeonBoss is additionally true for IsEvent.
	/// </summary>
	public static bool IsMatch(MatchData.Group group)
	{
		bool ret = false;
		switch (group)
		{
		case MatchData.Group.KnightT:
		case MatchData.Group.ChooseT:
		case MatchData.Group.StrikerL:
		case MatchData.Group.DDCup:
		case MatchData.Group.VsDragon:
			ret = true;
			break;
		}
		return ret;
	}

	/// <summary>
	/// Covers every IsDungeon group plus Monster.
	/// </summary>
	public static bool IsMonster(MatchData.Group group)
	{
		bool ret = false;
		switch (group)
		{
		case MatchData.Group.Monster:
		case MatchData.Group.Dungeon:
		case MatchData.Group.DungeonBoss:
		case MatchData.Group.EventDungeon:
		case MatchData.Group.EventDungeonBoss:
		case MatchData.Group.Pre1Dungeon:
		case MatchData.Group.Pre1DungeonBoss:
		case MatchData.Group.Pre2Dungeon:
		case MatchData.Group.Pre2DungeonBoss:
		case MatchData.Group.Pre3Dungeon:
		case MatchData.Group.Pre3DungeonBoss:
		case MatchData.Group.Pre4Dungeon:
		case MatchData.Group.Pre4DungeonBoss:
			ret = true;
			break;
		}
		return ret;
	}

	public static bool IsMofu(MatchData.Group group)
	{
		bool ret = false;
		switch (group)
		{
		case MatchData.Group.Mofu:
			ret = true;
			break;
		}
		return ret;
	}

	public static bool IsDungeon(MatchData.Group group)
	{
		bool ret = false;
		switch (group)
		{
		case MatchData.Group.Dungeon:
		case MatchData.Group.DungeonBoss:
		case MatchData.Group.EventDungeon:
		case MatchData.Group.EventDungeonBoss:
		case MatchData.Group.Pre1Dungeon:
		case MatchData.Group.Pre1DungeonBoss:
		case MatchData.Group.Pre2Dungeon:
		case MatchData.Group.Pre2DungeonBoss:
		case MatchData.Group.Pre3Dungeon:
		case MatchData.Group.Pre3DungeonBoss:
		case MatchData.Group.Pre4Dungeon:
		case MatchData.Group.Pre4DungeonBoss:
			ret = true;
			break;
		}
		return ret;
	}

	public static bool IsBoss(MatchData.Group group)
	{
		bool ret = false;
		switch (group)
		{
		case MatchData.Group.DungeonBoss:
		case MatchData.Group.EventDungeonBoss:
		case MatchData.Group.Pre1DungeonBoss:
		case MatchData.Group.Pre2DungeonBoss:
		case MatchData.Group.Pre3DungeonBoss:
		case MatchData.Group.Pre4DungeonBoss:
			ret = true;
			break;
		}
		return ret;
	}

	public static bool IsEvent(MatchData.Group group)
	{
		bool ret = false;
		switch (group)
		{
		case MatchData.Group.EventDungeon:
		case MatchData.Group.EventDungeonBoss:
		case MatchData.Group.EventPvp:
			ret = true;
			break;
		}
		return ret;
	}

	public static bool IsPvp(MatchData.Group group)
	{
		bool ret = false;
		switch (group)
		{
		case MatchData.Group.EventPvp:
			ret = true;
			break;
		}
		return ret;
	}

	public static bool IsFreeBattle(MatchData.Group group)
	{
		return group != Group.FreeBattle ? false : true;
	}

	public static bool IsPreDungeon(MatchData.Group group)
	{
		switch (group)
		{
		case MatchData.Group.Pre1Dungeon:
		case MatchData.Group.Pre1DungeonBoss:
		case MatchData.Group.Pre2Dungeon:
		case MatchData.Group.Pre2DungeonBoss:
		case MatchData.Group.Pre3Dungeon:
		case MatchData.Group.Pre3DungeonBoss:
		case MatchData.Group.Pre4Dungeon:
		case MatchData.Group.Pre4DungeonBoss:
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// Ends any current event of each present fighter, through its view object when one exists or
	/// by resetting its event label, before recording the pairing. Dragon matches keep only the
	/// left fighter.
	/// </summary>
	private void setMatchInfo(Group g, HumanData l, HumanData r)
	{
		if (l != null)
		{
			if (l.ViewObject)
			{
				l.ViewObject.RecoverEventEnd();
			}
			else
			{
				l.CurrentEvent = ScheduleSystem.EventLabel.Unknown;
			}
		}
		if (r != null)
		{
			if (r.ViewObject)
			{
				r.ViewObject.RecoverEventEnd();
			}
			else
			{
				r.CurrentEvent = ScheduleSystem.EventLabel.Unknown;
			}
		}
		if (g == Group.VsDragon)
		{
			data[g] = new MatchInfo(l);
		}
		else
		{
			data[g] = new MatchInfo(l, r);
		}
	}

	/// <summary>
	/// Maps each first-stage schedule label to its group and second-stage label; any other label
	/// returns with no effect. Today's fighters are fetched, recorded and the match run. When not
	/// viewed, the schedule manager is sent the method name "silentEvent" plus the second label,
	/// e.g. KnightCup1 gives "silentEventKnightCup2".
	/// </summary>
	public void UpdateMatch(ScheduleSystem.EventLabel m, bool view)
	{
		Group g;
		ScheduleSystem.EventLabel e;
		switch (m)
		{
		case ScheduleSystem.EventLabel.KnightCup1:
			g = Group.KnightT;
			e = ScheduleSystem.EventLabel.KnightCup2;
			{
				HumanData l = WorldData.Companys.Knights.GetTodayLeftFighter(CompanyKnight.Category.Chivalric);
				HumanData r = WorldData.Companys.Knights.GetTodayRightFighter(CompanyKnight.Category.Chivalric);
				setMatchInfo(g, l, r);
			}
			break;
		case ScheduleSystem.EventLabel.ChooseCup1:
			g = Group.ChooseT;
			e = ScheduleSystem.EventLabel.ChooseCup2;
			{
				HumanData l = WorldData.Companys.Knights.GetTodayLeftFighter(CompanyKnight.Category.Choose);
				HumanData r = WorldData.Companys.Knights.GetTodayRightFighter(CompanyKnight.Category.Choose);
				setMatchInfo(g, l, r);
			}
			break;
		case ScheduleSystem.EventLabel.DragonDropCup1:
			g = Group.DDCup;
			e = ScheduleSystem.EventLabel.DragonDropCup2;
			{
				HumanData l = WorldData.Companys.DDCup.TodayLeft;
				HumanData r = WorldData.Companys.DDCup.TodayRight;
				setMatchInfo(g, l, r);
			}
			break;
		case ScheduleSystem.EventLabel.StrikersLeague1:
			g = Group.StrikerL;
			e = ScheduleSystem.EventLabel.StrikersLeague2;
			{
				HumanData l = WorldData.Companys.Strikers.TodayLeftFighter;
				HumanData r = WorldData.Companys.Strikers.TodayRightFighter;
				setMatchInfo(g, l, r);
			}
			break;
		case ScheduleSystem.EventLabel.DragonBattle1:
			g = Group.VsDragon;
			e = ScheduleSystem.EventLabel.DragonBattle2;
			{
				// The dragon's challenger is the DDCup tournament winner.
				HumanData l = WorldData.Companys.DDCup.TournamentWinner;
				HumanData r = null;
				setMatchInfo(g, l, r);
			}
			break;
		default:
			return;
		}
		if (data.ContainsKey(g))
		{
			data[g].UpdateMatch(g, view);
		}
		if (!view)
		{
			GameSystem.Instance.ScheduleManager.SendMessage("silentEvent" + e.ToString());
		}
	}

	/// <summary>
	/// True only for a fighter restrained at home who has no baby; null gives false.
	/// </summary>
	private static bool isHomeRestraint(HumanData man)
	{
		if (null != man && man.IsHomeRestraint && !man.IsHaveBaby)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Dead or home-restrained fighters drop out; if one remains it wins, and with none the result
	/// is null. When both remain, a player-controlled fighter loses: if left is a player right
	/// wins, so two players also give right.
	/// </summary>
	public static AnimalData JudgeSilentMatch(AnimalData left, AnimalData right)
	{
		if (left != null)
		{
			if (!left.IsLiving)
			{
				left = null;
			}
			else if (isHomeRestraint(left.GetHuman))
			{
				left = null;
			}
		}
		if (right != null)
		{
			if (!right.IsLiving)
			{
				right = null;
			}
			else if (isHomeRestraint(right.GetHuman))
			{
				right = null;
			}
		}
		AnimalData winner;
		if (left == null && right == null)
		{
			winner = null;
		}
		else if (left == null)
		{
			winner = right;
		}
		else if (right == null)
		{
			winner = left;
		}
		else if (left.IsPlayer)
		{
			winner = right;
		}
		else if (right.IsPlayer)
		{
			winner = left;
		}
		else
		{
			int ll = 0;
			int lr = 0;
			float revL = 1.0f;
			float revR = 1.0f;
			WeaponAttribute wl = left.WeaponAttribute;
			WeaponAttribute wr = right.WeaponAttribute;
			// None (bare fist) and equal attributes give no edge; otherwise Slash beats Blow, Blow beats Shoot
			// and Shoot beats Slash, and the winner's stats get a 10% boost.
			if (wl != wr && wl != WeaponAttribute.None && wr != WeaponAttribute.None)
			{
				if ((wl == WeaponAttribute.Slash && wr == WeaponAttribute.Blow) ||
					(wl == WeaponAttribute.Blow && wr == WeaponAttribute.Shoot) ||
					(wl == WeaponAttribute.Shoot && wr == WeaponAttribute.Slash))
				{
					revL = 1.1f;
				}
				else if ((wr == WeaponAttribute.Slash && wl == WeaponAttribute.Blow) ||
					(wr == WeaponAttribute.Blow && wl == WeaponAttribute.Shoot) ||
					(wr == WeaponAttribute.Shoot && wl == WeaponAttribute.Slash))
				{
					revR = 1.1f;
				}
			}
			// Each parameter is a contest: current value times its factor, truncated, plus
			// Random() % 16. With left 100 at 1.1 and a roll of 5 it scores 115, against right 100
			// with 12 at 112, so left gets the point. Equal scores give the point by coin flip.
			foreach (AnimalData.ParamCode code in AnimalData.ParamCodes)
			{
				int valL = (int)(left.GetParam(code).Now * revL) + UnityUtility.Random() % 16;
				int valR = (int)(right.GetParam(code).Now * revR) + UnityUtility.Random() % 16;
				if (valL > valR)
				{
					++ll;
				}
				else if (valL < valR)
				{
					++lr;
				}
				else
				{
					if ((UnityUtility.Random() % 2) == 0)
					{
						++ll;
					}
					else
					{
						++lr;
					}
				}
			}
			// More points wins; equal counts are settled by a further coin flip.
			if (ll > lr)
			{
				winner = left;
			}
			else if (ll < lr)
			{
				winner = right;
			}
			else
			{
				winner = (UnityUtility.Random() % 2) == 0 ? left : right;
			}
		}

		return winner;
	}
	#endregion

	#region SaveAndLoad
	/// <summary>
	/// The count and each key are written as single bytes, matching the reads in the load
	/// constructor.
	/// </summary>
	public void SaveToStream()
	{
		if (data != null && data.Count > 0)
		{
			SaveManager.Write((byte)data.Count);
			foreach (KeyValuePair<Group, MatchInfo> kvp in data)
			{
				SaveManager.Write((byte)kvp.Key);
				kvp.Value.SaveToStream();
			}
		}
		else
		{
			SaveManager.Write((byte)0);
		}
	}

	public static MatchData LoadFromStream()
	{
		return new MatchData(true);
	}

	/// <summary>
	/// Clears the shared change flag because loaded data matches the save. A key read twice keeps
	/// its last pairing.
	/// </summary>
	protected MatchData(bool load)
	{
		MatchData.changeFlag = false;
		this.data = new Dictionary<Group, MatchInfo>();
		int count = SaveManager.ReadByte();
		if (count > 0)
		{
			for (int i = 0; i < count; ++i)
			{
				Group g = (Group)SaveManager.ReadByte();
				MatchInfo info = MatchInfo.LoadFromStream();
				data[g] = info;
			}
		}
	}
	#endregion
}
