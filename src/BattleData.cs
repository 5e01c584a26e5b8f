/*
 * Holds the state of one battle: its id, match group, running result, turn, reward, members, area
 * and enemy spawn points. A static dirty flag shared by every instance is set by each mutating
 * call and cleared after a load or by ChangeCancel, so callers can tell when the battle needs
 * saving. Win and loss are derived on demand from the members' alive state, and
 * UpdateEnemyLocation moves enemies forward into emptied rows. SaveToStream and the protected
 * constructor read and write the same fields in the same order and widths through SaveManager.
 * Adding and removing members also toggles IsBattleMember on their data and drops removed monsters
 * from WorldData.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class BattleData
{
	/// <summary>
	/// Static, so one flag covers all battles; it is read and written through IsChanged.
	/// </summary>
	[NonSerialized]
    private static bool changeFlag = false;

	public enum Result : int
	{
		None = 0,
		Win,
		Lose,
	};

	/// <summary>
	/// The values double as indices into points via GetPoint: allies occupy 0–2 and enemies 3–11 as
	/// three rows of three, while Limit (12) acts as the "no location" value that AddMember
	/// rejects.
	/// </summary>
	public enum Location : int
	{
		// Ally
		AllyCenter = 0,
		AllyLeft,
		AllyRight,

		// Enemy
		EnemyFrontLeft,
		EnemyFrontCenter,
		EnemyFrontRight,
		EnemyMiddleLeft,
		EnemyMiddleCenter,
		EnemyMiddleRight,
		EnemyBackLeft,
		EnemyBackCenter,
		EnemyBackRight,

		// etc
		Limit,
	};

	// 入れる場所
	public const int AllyLimit = 3;
	public const int EnemyLimit = 9;

	private  uint battleId;
	private MatchData.Group matchGroup;
	private Result currentResult = Result.None;     // 途中結果
	private int turn;                               // 現在ターン
	private RewardData rewardData;                  // 報酬

	private List<BattleMember> members;
	/// <summary>
	/// Stored as ushort so it matches the width written and read in the save stream.
	/// </summary>
	private ushort area;				// 戦う場所
	private GamePoint[] points;

	public BattleData(MatchData.Group matchGroup, AreaName area, GamePoint[] points)
	{
		// NewSerialID already sets the dirty flag for a nonzero id; the assignment below sets it
		// regardless.
		this.battleId = this.NewSerialID;
		this.area = (ushort)area;
		this.points = points;
		this.matchGroup = matchGroup;

		this.currentResult = Result.None;
		this.turn = 0;

		this.members = new List<BattleMember>();
		
		changeFlag = true;
	}

	/// <summary>
	/// Load constructor: fields are read in exactly the order SaveToStream writes them, so both must
	/// change together.
	/// </summary>
	protected BattleData()
	{
		this.battleId = SaveManager.ReadUInt();
		this.matchGroup = (MatchData.Group)SaveManager.ReadByte();

		// 途中結果
		this.currentResult = (Result)SaveManager.ReadByte();
		
		// 経過ターン
		this.turn = SaveManager.ReadInt();

		// 舞台
		this.area = SaveManager.ReadUShort();
		
		// 報酬
		if (SaveManager.ReadBool())
		{
			// When the flag is false, rewardData stays null, exactly as it was when saved.
			this.rewardData = RewardData.LoadFromStream();
		}

		// 参加者
		int count = SaveManager.ReadUShort();
		// The list is created even for a count of 0, so member queries never see null after a
		// load.
		this.members = new List<BattleMember>();
		if (0 < count)
		{
			for (int i = 0; i < count; ++i)
			{
				this.members.Add(BattleMember.LoadFromStream());
			}
		}

		// 位置情報
		int point_count = SaveManager.ReadByte();
		if (0 < point_count)
		{
			// With a point count of 0, points stays null; entries whose flag is false also stay
			// null, and GetPoint tolerates both.
			this.points = new GamePoint[point_count];
			for (int i = 0; i < point_count; ++i)
			{
				if (SaveManager.ReadBool())
				{
					this.points[i] = GamePoint.LoadFromStream();
				}
			}
		}
		// The loaded state matches the save, so nothing is pending; the saved battleId is kept
		// rather than drawing a new one.
		changeFlag = false;
	}

	public static bool IsChanged
	{
		get { return changeFlag; }
		set { changeFlag = value; }
	}

	public static void ChangeCancel() { changeFlag = false; }

	public uint NewSerialID
	{
		get
		{
			// A returned id of 0 leaves the dirty flag untouched.
			uint result = WorldData.SaveData.NextBattleId;
			if (result != 0) changeFlag = true;
			return result;
		}
	}

	public uint BattleId { get { return this.battleId; } }

	public MatchData.Group MatchGroup { get { return this.matchGroup; } }
	public bool IsMatch { get { return MatchData.IsMatch(this.matchGroup); } }
	public bool IsMonster { get { return MatchData.IsMonster(this.matchGroup); } }
	public bool IsMofu { get { return MatchData.IsMofu(this.matchGroup); } }
	public bool IsDungeon { get { return MatchData.IsDungeon(this.matchGroup); } }
	public bool IsBoss { get { return MatchData.IsBoss(this.matchGroup); } }
	public bool IsEvent { get { return MatchData.IsEvent(this.matchGroup); } }
	public bool IsPvp { get { return MatchData.IsPvp(this.matchGroup); } }
	public bool IsFreeBattle { get { return MatchData.IsFreeBattle(this.matchGroup); } }

	// 結果
	public Result CurrentResult { get { return this.currentResult; } set { this.currentResult = value;changeFlag = true; } }

	public int Turn { get { return this.turn; } }

	public void ResetTurn() { this.turn = 0;changeFlag = true; }

	// プレイヤーが含まれるバトルか
	public bool IsPlayerBattle
	{
		get
		{
			foreach (var member in this.Members)
			{
				if (member.IsPlayer) return true;
			}
			return false;
		}
	}

	public string BGMName
	{
		get
		{
			// Groups not listed here, FreeBattle included, use "bgm_battle".
			switch (this.matchGroup)
			{
				case MatchData.Group.FreeBattle: return "bgm_battle";
				case MatchData.Group.KnightT: return "bgm_match";
				case MatchData.Group.ChooseT: return "bgm_match";
				case MatchData.Group.StrikerL: return "bgm_match";
				case MatchData.Group.DDCup: return "bgm_ddmatch";
				case MatchData.Group.VsDragon: return "bgm_dragonmatch";
				case MatchData.Group.DungeonBoss: return "bgm_bossbattle";
				case MatchData.Group.EventDungeonBoss: return "bgm_evbossbattle";
				case MatchData.Group.EventDungeon: return "bgm_evbattle";
				case MatchData.Group.EventPvp: return "bgm_pvpbattle";
				case MatchData.Group.Pre1Dungeon: return "bgm_pre1battle";
				case MatchData.Group.Pre2Dungeon: return "bgm_pre2battle";
				case MatchData.Group.Pre3Dungeon: return "bgm_pre3battle";
				case MatchData.Group.Pre4Dungeon: return "bgm_pre4battle";
				case MatchData.Group.Pre1DungeonBoss: return "bgm_pre1bossbattle";
				case MatchData.Group.Pre2DungeonBoss: return "bgm_pre2bossbattle";
				case MatchData.Group.Pre3DungeonBoss: return "bgm_pre3bossbattle";
				case MatchData.Group.Pre4DungeonBoss: return "bgm_pre4bossbattle";
				default: return "bgm_battle";
			}
		}
	}

	// バトルが完了しているなら報酬データを返す
	public RewardData GetRewardData()
	{
		// With no enemy members at all, EscapeEnemyCount and EnemyCount are both 0, so
		// IsEscapeAllEnemy is true and no reward is returned.
		if (this.currentResult != Result.Win) return null;
		if (this.IsEscapeAllEnemy) return null;
		return this.rewardData;
	}

	public bool IsExistReward { get { return (this.GetRewardData() != null); } }
	/// <summary>
	/// Unlike GetRewardData, this reads rewardData directly, so it reports a type even before a
	/// win.
	/// </summary>
	public RewardData.TreasureTypes TreasureType { get { return (this.rewardData == null ? RewardData.TreasureTypes.None : this.rewardData.TreasureType); } }

	// 宝箱報酬を初期設定
	public void SetReward(uint rewardLotteryId, HumanData hd, int retryCount = 0)
	{
		// A lottery id of 0 leaves any existing reward untouched.
		if (rewardLotteryId != 0)
		{
			int count = 0;
			// Makes one draw plus up to retryCount retries, stopping at the first valid result;
			// the first success is Monster, later ones Imu. With retryCount 0 there is exactly
			// one draw and the previous reward is kept if it fails.
			do
			{
				// Every draw, the first one included, is made in triple mode whenever retryCount
				// is positive.
				var is_tripple = (0<retryCount);
				var recipe = Master.GetRewardLotteryResult(rewardLotteryId, hd, is_tripple);
				if (recipe != null && recipe.ArticleId > 0)
				{
					RewardData.TreasureTypes v = (count == 0 ? RewardData.TreasureTypes.Monster : RewardData.TreasureTypes.Imu);
					this.rewardData = new RewardData(recipe.ArticleType, recipe.ArticleId, recipe.Num, v);
					changeFlag = true;
					break;
				}
			} while (retryCount > count++);
		}
	}

	// 参加者全員
	public List<BattleMember> Members { get { return this.members; } }

	// 登録データがないデータを削除
	public void CleanMembers()
	{
		if (this.members != null)
		{
			// Removes null entries and members whose Data is null.
			this.members.RemoveAll((BattleMember f) => (f == null || f.Data == null));
		}
	}

	// 参加者全員（View）
	public List<Animal> MemberObjects
	{
		get
		{
			// A new list is built on each call, and members without a view object are left out, so
			// its count can be lower than MembersCount.
			List<Animal> result = new List<Animal>();
			foreach (BattleMember member in this.members)
			{
				if (member != null && member.ViewObject != null)
				{
					result.Add(member.ViewObject);
				}
			}
			return result;
		}
	}

	// 参加者全員の人数
	public int MembersCount { get { return this.members.Count; } }

	// 味方
	public List<BattleMember> AllyMembers { get { return this.members.FindAll((BattleMember f) => f.IsAlly); } }

	// 味方の人数
	public int AllyCount
	{
		get
		{
			int result = 0;
			foreach (BattleMember member in this.members)
			{
				if (member != null && member.IsAlly) ++result;
			}
			return result;
		}
	}

	/// <summary>
	/// Sums NowHP and MaxHP over the living members of one side, skipping dead ones. For example,
	/// living allies at 30/50 and 20/50 give 50/100 = 0.5. The result is 0 when the side has no
	/// living members or their total HP is 0.
	/// </summary>
	private float getTotalHPPersent(bool isAlly)
	{
		if (this.members != null)
		{
			int total = 0;
			int total_max = 0;
			foreach (BattleMember member in this.members)
			{
				if (member.IsAlive)
				{
					if ((isAlly && member.IsAlly) || (!isAlly && member.IsEnemy))
					{
						total += member.NowHP;
						total_max += member.MaxHP;
					}
				}
			}
			if (0 < total && 0 < total_max)
			{
				return ((float)total / (float)total_max);
			}
		}
		return 0;
	}

	// 味方のHP合計
	public float AllyTotalHPPersent { get { return this.getTotalHPPersent(true); } }

	// 生存しているメンバーがいるか
	public bool IsAliveAlly
	{
		get
		{
			foreach (BattleMember member in this.members)
			{
				if (member.IsAlly && member.IsAlive) return true;
			}
			return false;
		}
	}

	// 勝利判定
	public bool IsWin
	{
		get
		{
			// A loss takes precedence. A win needs only that no enemy is alive, so a battle with
			// no enemies counts as won.
			if (this.IsLose) return false;
			if (this.IsAliveEnemy) return false;
			return true;
		}
	}

	// 敗北判定
	public bool IsLose
	{
		get
		{
			// When a player member exists, the outcome depends only on the player's death,
			// whatever the other allies' state; otherwise the battle is lost once no ally is
			// alive.
			BattleMember member = this.Player;
			if (member != null) return member.IsDead;
			if (this.IsAliveAlly) return false;
			return true;
		}
	}

	// 敵
	public List<BattleMember> EnemyMembers { get { return this.members.FindAll((BattleMember f) => f.IsEnemy); } }

	// 敵の人数
	public int EnemyCount
	{
		get
		{
			int result = 0;
			foreach (BattleMember member in this.members)
			{
				if (member != null && member.IsEnemy) ++result;
			}
			return result;
		}
	}

	// 生存している敵がいるか
	public bool IsAliveEnemy
	{
		get
		{
			foreach (BattleMember member in this.members)
			{
				if (member.IsEnemy && member.IsAlive) return true;
			}
			return false;
		}
	}

	// 敵のHP合計
	public float EnemyTotalHPPersent { get { return this.getTotalHPPersent(false); } }

	// プレイヤー自身
	public BattleMember Player
	{
		get
		{
			foreach (BattleMember member in this.members)
			{
				if (member.IsPlayer) return member;
			}
			return null;
		}
	}

	// 指定場所に仲間を加入
	public BattleMember AddMember(uint add, int nowHP, int maxHP, int nowSP, int maxSP, int agility, int strength, int spirit, Location location)
	{
		// An id of 0 or Location.Limit yields null. If the id is already present, the existing
		// member is returned unchanged and the given stats and location are ignored.
		if (add != 0 && location != Location.Limit)
		{
			BattleMember member = this.FindMember(add);
			if (member == null)
			{
				member = new BattleMember(this.battleId, add, nowHP, maxHP, nowSP, maxSP, agility, strength, spirit, location);
				this.members.Add(member);
				// Marks the underlying data as in battle; RemoveMember and RemoveAllMember clear
				// it again.
				member.Data.IsBattleMember = true;
				changeFlag = true;
			}
			return member;
		}
		return null;
	}

	public BattleMember AddMember(MonsterData md, Location location)
	{
		if (md!=null)
		{
			// Monsters join at full HP and with 0 SP.
			return this.AddMember(md.AnimalId, md.MaxHP, md.MaxHP, 0, md.MaxSP, md.AgilityNow, md.StrengthNow, md.SpiritNow, location);
		}
		return null;
	}

	// 参加者を探す
	public BattleMember FindMember(uint who)
	{
		foreach (BattleMember member in this.members)
		{
			if (member != null && member.Who == who) return member;
		}
		return null;
	}

	public BattleMember FindMember(Location location)
	{
		foreach (BattleMember member in this.members)
		{
			// If several members share a location, the first one in the list wins.
			if (member != null && member.GetLocation == location) return member;
		}
		return null;
	}

	// 参加者から除名する
	public void RemoveMember(uint remove)
	{
		if (remove != 0)
		{
			BattleMember member = this.FindMember(remove);
			if (member != null)
			{
				this.members.Remove(member);
				changeFlag = true;
				member.Data.IsBattleMember = false;
				// Monster data is also removed from WorldData, not just from this battle.
				if (member.Data.IsMonster) WorldData.RemoveAnimal(member.Data);
			}
		}
	}

	public void RemoveAllMember()
	{
		foreach (BattleMember member in this.members)
		{
			if (member != null && member.Data != null)
			{
				member.Data.IsBattleMember = false;
				if (member.Data.IsMonster) WorldData.RemoveAnimal(member.Data);
			}
		}
		// Entries whose Who is 0 are kept in the list.
		this.members.RemoveAll((BattleMember r) => (r.Who != 0));
		changeFlag = true;
	}

	// 探している誰かが含まれているか
	public bool TestMember(uint who)
	{
		foreach (BattleMember member in this.members)
		{
			if (member.Who == who) return true;
		}
		return false;
	}

	/// <summary>
	/// A limit of 0 means no turn limit, which applies to the Monster, Mofu and VsDragon groups;
	/// every other battle is capped at 6 turns.
	/// </summary>
	public int LimitTurn { get { return ((this.IsMonster || this.IsMofu || this.matchGroup==MatchData.Group.VsDragon) ? 0 : 6); } }

	// 次のターン
	public bool NextTurn()
	{
		// The turn is incremented before the check and stays incremented even when false is
		// returned. With a limit of 6, calls that reach turns 1–6 return true and the call
		// reaching turn 7 returns false.
		++this.turn;
		changeFlag = true;
		int limit = this.LimitTurn;
		return (limit == 0 || this.turn <= this.LimitTurn);
	}

	// 味方の位置か
	public static bool IsAllyLocation(Location location)
	{
		switch (location)
		{
			case Location.AllyCenter:
			case Location.AllyLeft:
			case Location.AllyRight: return true;
		}
		return false;
	}

	// 敵の位置か
	public static bool IsEnemyLocation(Location location)
	{
		// Any location other than an ally slot or Limit counts as an enemy location.
		return (location != Location.Limit && !IsAllyLocation(location));
	}

	// 敵の前衛の位置か
	public static bool IsEnemyFrontLocation(Location location)
	{
		return location == Location.EnemyFrontCenter || location == Location.EnemyFrontLeft || location == Location.EnemyFrontRight;
	}

	// 敵の中衛の位置か
	public static bool IsEnemyMiddleLocation(Location location)
	{
		return location == Location.EnemyMiddleCenter || location == Location.EnemyMiddleLeft || location == Location.EnemyMiddleRight;
	}

	// 敵の後衛の位置か
	public static bool IsEnemyBackLocation(Location location)
	{
		return location == Location.EnemyBackCenter || location == Location.EnemyBackLeft || location == Location.EnemyBackRight;
	}

	// 敵の位置を調整する
	public bool UpdateEnemyLocation()
	{
		bool isChange = false;

		// 敵の前衛
		int front_count = 0;
		foreach (BattleMember member in this.members)
		{
			if (member != null && member.IsAlive && member.IsEnemyFront) ++front_count;
		}
		// First pass: if no living enemy holds the front row, every living middle-row enemy tries
		// to advance, and its position is updated only when AdvanceLocation reports a move.
		if (front_count == 0)
		{
			// 敵の中衛
			foreach (BattleMember member in this.members)
			{
				if (member != null && member.IsAlive && member.IsEnemyMiddle)
				{
					if (member.AdvanceLocation())
					{
						member.UpdatePosition();
						isChange = true;
					}
				}
			}
		}
		// Recounted because the middle row may have just moved into the front.
		front_count = 0;
		int middle_count = 0;
		foreach (BattleMember member in this.members)
		{
			if (member != null && member.IsAlive)
			{
				if (member.IsEnemyFront)
				{
					++front_count;
				}
				else if (member.IsEnemyMiddle)
				{
					++middle_count;
				}
			}
		}

		// 敵の後衛
		foreach (BattleMember member in this.members)
		{
			if (member != null && member.IsAlive && member.IsEnemyBack)
			{
				bool result = false;
				// A back-row enemy advances only if the middle row is empty, and advances a second
				// time when the front is also empty. Only the second call's result decides the
				// position update.
				if (middle_count == 0)
				{
					result = member.AdvanceLocation();
					if (front_count == 0)
					{
						result = member.AdvanceLocation();
					}
				}
				if (result)
				{
					member.UpdatePosition();
					isChange = true;
				}
			}
		}

		if (isChange)
		{
			// Run for all members whenever any enemy moved.
			this.EscapeAnimation();
		}

		return isChange;
	}

	public void EscapeAnimation()
	{
		foreach (var member in this.Members)
		{
			if (member != null) member.EscapeAnimation();
		}
	}

	// 敵の逃げた数
	public int EscapeEnemyCount
	{
		get
		{
			int result = 0;
			// Counts escaped members among the enemies; IsEscapeAllEnemy compares this count with
			// EnemyCount.
			foreach (BattleMember member in this.EnemyMembers)
			{
				if (member != null && member.IsEnemy && member.IsEscape) ++result;
			}
			return result;
		}
	}

	// 全ての敵が逃げたか
	public bool IsEscapeAllEnemy { get { return (this.EscapeEnemyCount == this.EnemyCount); } }

	public AreaName Area { get { return (AreaName)this.area; } }

	public GamePoint GetPoint(Location location)
	{
		int index = (int)location;
		// Returns null when points is missing or the location lies beyond the array; loaded
		// entries can themselves be null.
		return (this.points == null || this.points.Length <= index ? null : this.points[index]);
	}

	public void SaveToStream()
	{
		// Written in the order the protected constructor reads: group and result as bytes, turn as
		// int, area as ushort, reward behind a bool, member count as ushort, point count as byte,
		// and each point behind a bool.
		SaveManager.Write(this.battleId);
		SaveManager.Write((byte)this.matchGroup);

		// 途中結果
		SaveManager.Write((byte)this.currentResult);

		// 経過ターン
		SaveManager.Write(this.turn);

		// 場所
		SaveManager.Write(this.area);

		// 報酬
		if (this.rewardData != null)
		{
			SaveManager.Write(true);
			this.rewardData.SaveToStream();
		}
		else
		{
			SaveManager.Write(false);
		}

		// 参加者
		if (this.members!=null && 0 < this.members.Count)
		{
			SaveManager.Write((ushort)this.members.Count);
			for (int count = 0; count < this.members.Count; ++count)
			{
				this.members[count].SaveToStream();
			}
		}
		else
		{
			// A null or empty list is saved as 0 members, which loads back as an empty list.
			SaveManager.Write((ushort)0);
		}

		// 位置情報
		if (this.points!=null && 0 < this.points.Length)
		{
			SaveManager.Write((byte)this.points.Length);
			for (int i = 0; i < this.points.Length; ++i)
			{
				if (this.points[i]!=null)
				{
					SaveManager.Write(true);
					this.points[i].SaveToStream();
				}
				else
				{
					SaveManager.Write(false);
				}
			}
		}
		else
		{
			SaveManager.Write((byte)0);
		}
	}

	public static BattleData LoadFromStream()
	{
		// Reads from SaveManager's current stream position, so it must be called where
		// SaveToStream output begins.
		return new BattleData();
	}
}
