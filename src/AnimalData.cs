/*
 * Keeps the saved state of one creature in the world and the rules that change it: identity, flag
 * bits, hunger, happiness, friends, three stat levels, fatigue, area and position, current action,
 * weapon, skills and enchantments. The protected constructor reads fields from SaveManager in the
 * same order and widths that SaveToStream writes them, while the public one builds a fresh
 * individual. Most mutators set the static changeFlag, which every instance shares, IsChanged
 * reports and ChangeCancel clears. The player's weapons and skills live in User lists rather than
 * equipWeapon and equipSkills, and view work goes through ViewObject only when IsView holds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class AnimalData
{
	/// <summary>
	/// Each member is a distinct power of two, so several states can be held at once in the uint
	/// bFlags and tested with a bitwise AND.
	/// </summary>
	[Flags]
	protected enum animalFlags
	{
		None				= (0),
		Hide				= (1 << 0),		// 隠れモード
		MaxHappy			= (1 << 1),		// 幸福値最大状態
		MinHappy			= (1 << 2),		// 幸福値最低値状態
		BattleMember		= (1 << 3),		// バトルメンバー
		/// <summary>
		/// The four Rival bits mark, one per time of day, that the rival catch-up in AddParamExp
		/// has already been spent; isRivalHourEnd sets them and ToZeroImpression clears all four
		/// together.
		/// </summary>
		RivalMorning			= (1 << 4),		// ライバル
		RivalAfternoon		= (1 << 5),		// ライバル
		RivalEvening		= (1 << 6),		// ライバル
		RivalNight			= (1 << 7),		// ライバル
		StopWalk			= (1 << 8),		// 移動停止指示
		OldView				= (1 << 9),		// シーンチェンジ直後にAnimal生成
		AlreadyPos			= (1 << 10),	// Home/Refer/Tavernに入ってくる時の位置が確定済
		NeedSaveBattle		= (1 << 11),	// バトルメンバー利用有無
		StockMonster		= (1 << 12),	// ストックモンスターセーブ
		EnemyPvP			= (1 << 13),	// プレイヤーの敵になる
		Dungeon				= (1 << 14),	// ダンジョン中
		GaveCostume			= (1 << 15),	// コスチュームプレゼント済み
		GaveGlass			= (1 << 16),	// メガネプレゼント済み
		GaveShoulder		= (1 << 17),	// ヘアアクセプレゼント済み
		GaveHead			= (1 << 18),	// 帽子プレゼント済み
		GaveHip				= (1 << 19),	// シッポ帯プレゼント済み
	}
	/// <summary>
	/// Raw storage for animalFlags, saved as a uint. Flag properties read and write it only through
	/// chkBasicFlags, setBasicFlags and clrBasicFlags.
	/// </summary>
	protected uint bFlags;	// 基本フラグ
	/// <summary>
	/// Kept in 0..limitHungry (15) by the Hungry setter, IncHungry and DecHungry, and saved as one
	/// byte. A higher value means better fed: IsHungry holds below 7 and IsFullyFed from 12 up.
	/// </summary>
	protected byte hungry;	// 空腹値
#region OldData Only Import 5.7.2
	public const int MinHappyValue = -127;
	public const int MaxHappyValue = 127;
	/// <summary>
	/// updateHappyEffect raises MaxHappy at happy &gt;= 115 and MinHappy at happy &lt;= -115, so
	/// only the outer 12 points at each end of the -127..127 range count as happy or unhappy.
	/// </summary>
	public const int HappyRange = 115;
	protected const int happyRange2 = 96;
	/// <summary>
	/// Clamped into -127..127 by Happy and AddHappy so it always fits the signed byte that
	/// SaveToStream writes.
	/// </summary>
	private sbyte happy;	// 幸福度
#endregion
	[NonSerialized]
	protected List<FriendData> listFriends;	// フレンドリスト
	/// <summary>
	/// The saved friend list. sortFriends keeps it in descending SortValue order and trims it to
	/// limitFriendCount, so the last entry is the weakest tie; null and empty are both saved as a
	/// count of zero.
	/// </summary>
	protected FriendInfo[] friendInfos;
	/// <summary>
	/// Zero marks an empty record: SaveToStream then writes only the tribe and the id and returns
	/// false, and the loading constructor reads nothing further.
	/// </summary>
	private uint animalId;	// 個体ID
	protected ushort thinkId;	// 思考データ
	/// <summary>
	/// Held in 0..MaxFatigue by AddFatigue; positive gains are dropped while the animal stands in a
	/// Fomos area.
	/// </summary>
	private int fatiguePoint;	// 疲労度
	protected GameDate lastActionDate;	// 最終行動日付

	/// <summary>
	/// Area plus position and angle. A new GamePoint replaces it on every area change, and Clean
	/// sets it to null, after which NowArea reports unknown and SetNowPoint does nothing.
	/// </summary>
	protected GamePoint nowPoint;	// 現在位置情報
	/// <summary>
	/// The AreaName left on the last move, stored as a ushort. InitializeCurrentPoint sets it to 0
	/// when an animal appears in an area it was not registered in.
	/// </summary>
	private ushort saveOldArea;	// 現在地b

	[NonSerialized]
	protected int countRescue;

	#region Species
	public enum TribeCode : int
	{
		Unknown,
		Human,
		Dragon,
		Imu,
		SacredBeast,
		Mofu,
		Lada,
		Monster,
		Steward,
	}
	/// <summary>
	/// Saved as one byte. GetHuman, GetImu and the other casts choose the subclass from this value,
	/// so it must match the object's real type or the cast throws InvalidCastException.
	/// </summary>
	protected byte tribe;	// 種族
	#endregion

	protected ActionData actionData;		// 現在行動中の行動情報

	#region Motion
	public enum IdleCode : int
	{
		Standing,
		Sitting,
		Sleeping,
	}
	protected byte idle;	// アイドル状態

	public enum WorkingMotions
	{
		None,
		WorkTop,
		WorkMiddle,
		WorkBottom,
		Mining,
		FishingStart,
		NormalItemGet,
		RareItemGet,
		ShearingNormal,
		ShearingMonster,
		SitDown,
		Sleep,
		PutItem,
		StandEat,
		SitDownEat,
		HugBaby,
		PickupItem,
		Check,
		Notice,
	}

	[NonSerialized]
	protected WorkingMotions currentMotion;		// 実行中のモーション
	/// <summary>
	/// Start time of the current motion in Time.realtimeSinceStartup seconds; IsWorkingMotion
	/// compares the current time against it and workingMotionTimeoutLimit.
	/// </summary>
	[NonSerialized]
	private float safeMotionBegTime;

	/// <summary>
	/// Opaque payload for the end-of-motion handler. EndWorkingMotion casts it to the type that
	/// matches saveActionCode, such as FishingData for Fishing or ItemData for Milking.
	/// </summary>
	[NonSerialized]
	private object endWorkingMotionParam;		// モーション終了時のパラメータ

	[NonSerialized]
	protected ActionData.ActionCode saveActionCode;

	/// <summary>
	/// Measured in real seconds: a motion started at 100.0 still counts as running when read at
	/// 104.9 and is ended on the first read at 105.0 or later.
	/// </summary>
	private const float workingMotionTimeoutLimit = 5.0f;	// モーション終了を指示してこの時間以上経過していたら次に進む
	#endregion

	#region Change Detection
	[NonSerialized]
	protected static int friendListUpdateCount = 0;
	[NonSerialized]
	protected static bool changeFlag = false;
	[NonSerialized]
	protected int changeBagChecker = 0;

	/// <summary>
	/// Unlike most flag properties in this class, neither branch of the setter raises changeFlag.
	/// </summary>
	public bool IsStockSave
	{
		get { return (chkBasicFlags(animalFlags.StockMonster)); }
		set
		{
			if(value)
				setBasicFlags(animalFlags.StockMonster);
			else
				clrBasicFlags(animalFlags.StockMonster);
		}
	}
	#endregion

	#region Equipment
	protected WeaponData equipWeapon;
	/// <summary>
	/// Read only by ConvertSaveData, which moves an equipped or best entry into equipWeapon and
	/// then sets this list to null.
	/// </summary>
	protected List<WeaponData> weapons;	// 持っている武器リスト
	[NonSerialized]
	protected List<SkillData> skills;	// 持っているスキルリスト
	/// <summary>
	/// Non-player skill storage. Entries whose Slot is None are dropped by RemoveNoneEquipSkills
	/// after AutoEquipSkills makes a change, so normally only slotted skills remain.
	/// </summary>
	protected SkillData[] equipSkills;	// 装備スキル
	#endregion

	#region View Object
	/// <summary>
	/// Not serialized, so a loaded record has no view until one is assigned; IsView is the guard
	/// most view calls use.
	/// </summary>
	[NonSerialized]
	private Animal viewObject;	// 描画用オブジェクト

	[NonSerialized]
	private RemainTimer remainGoal;
	#endregion



	#region Sub Classes
	public enum ParamCode
	{
		Agility,
		Strength,
		Spirit,
	}

	/// <summary>
	/// One stat's growth state. Now is the level, Max is the level from which each further level
	/// costs double exp, Exp is progress inside the current level, and Add is kept in 0..255.
	/// </summary>
	[Serializable]
	public struct Param
	{
		/// <summary>
		/// The hard level cap. The constructor clamps Now, Max and Add into 0..255 even though the
		/// fields are wider.
		/// </summary>
		[NonSerialized]
		public const int LimitLevel = 255;
		[NonSerialized]
		public const int LimitHuman = 255;	// 村人のビネスのみの制限
		[NonSerialized]
		public const int LimitParam = 384;	// mathfで計算する時の一時利用

#region SaveData Size Limit
		/// <summary>
		/// Wider than a byte, yet always clamped to 0..LimitLevel on construction, so saved values
		/// above 255 load back as 255.
		/// </summary>
		public ushort Now;		// 現在値 1byte分拡張
		public ushort Max;		// 最大値 1byte分拡張
#endregion
		public int Exp;
		public short Add;	// 修行で上がった数値
		public int Timer;	// 未使用

		/// <summary>
		/// All of Now, Max and Add pass through UnityUtility.Range with 0 and LimitLevel; for
		/// example _now 300 becomes 255 and -5 becomes 0, while Exp and Timer are stored unchanged.
		/// </summary>
		public Param(int _now, int _max, int _exp, int _add, int _timer)
		{
			Now = (ushort)UnityUtility.Range(0, LimitLevel, _now);
			Max = (ushort)UnityUtility.Range(0, LimitLevel, _max);
			Exp = _exp;
			Add = (short)UnityUtility.Range(0, LimitLevel, _add);
			Timer = _timer;
		}

		public Param(int _now, int _max) : this(_now, _max, 0, 0, 0)
		{
		}

		/// <summary>
		/// Copies every field as is, with no clamping.
		/// </summary>
		public Param(Param copy)
		{
			Now = copy.Now;
			Max = copy.Max;
			Exp = copy.Exp;
			Add = copy.Add;
			Timer = copy.Timer;
		}

		/// <summary>
		/// Returned by getNextExp for any level at or above LimitLevel, so a capped stat still
		/// reports a positive next-level cost.
		/// </summary>
		private static int limitOverExp { get { return 131070; } }

		/// <summary>
		/// InheritParents never sets an inherited Max above this value.
		/// </summary>
		private int limitPrivate { get { return 200; } }

		// レベルが付与値を含めない純粋な累計経験値
		public int TotalExp
		{
			get
			{
				// Adds the cost of every level from 0 up to Now - 1, then the progress Exp. Levels
				// at or above Max cost double through getNextExp; for example Now 2 with costs 10
				// and 12 and Exp 5 gives 27.
				int total = 0;
				for(int lv = 0; lv < Now; lv++)
				{
					total += getNextExp(lv);
				}
				return total + Exp;
			}
		}

		// valueは絶対に経験値を入れるのではなくレベルアップするための加算なので呼び出しの前にそれは済ませておくこと
		public int AddExp(int value)
		{
			// Loops while the stored Exp covers NextExp, spending it one level at a time, and
			// returns the number of levels gained. Because Param is a struct, call it on the array
			// element itself (param[i].AddExp); a copy such as the one from GetParam would take
			// the gain instead.
			int upCount = 0;
			if(!IsLimitLevel && value > 0)
			{
				Exp += value;
				for(;;)
				{
					if(Exp <= 0)
						break;
					int o_exp = NextExp;
					// A zero cost, which getNextExp returns when no master record exists, stops
					// the loop with the exp left stored rather than looping forever.
					if(o_exp <= 0 || Exp < o_exp)
						break;
					Exp -= o_exp;
					Now++;
					upCount++;
					// Reaching the cap discards leftover exp. For example Now 5, Exp 0, costs 100
					// then 120 and value 250 gives level 6 with 150 left, then level 7 with 30
					// left, and returns 2.
					if(Now >= LimitLevel)
					{
						Exp = 0;
						break;
					}
				}
				changeFlag = true;
			}
			return upCount;
		}

		/// <summary>
		/// Reads the cost from the exp master table for this level, doubles it from Max upward,
		/// returns 0 for negative levels or a missing record, and returns limitOverExp at or above
		/// LimitLevel.
		/// </summary>
		private int getNextExp(int now)
		{
			if(now < LimitLevel)
			{
				if(now >= 0)
				{
					MasterExp exp = Master.GetExpRecord(1, now);
					if(exp != null)
					{
						int nextValue = exp.NextExp;
						// Levels at or beyond the personal cap cost twice as much; with Max 140,
						// going from 140 to 141 costs double the table value.
						if(now >= Max)
						{
							nextValue *= 2;
						}
						return nextValue;
					}
				}
				return 0;
			}
			else
				return limitOverExp;
		}

		public int NextExp
		{
			get{return getNextExp(Now);}
		}

		public bool IsLimitLevel
		{
			get{return (Now >= LimitLevel);}
		}

		public static Param None
		{
			get{
				return new Param(0, 0, 0, 0, 0);
			}
		}

		/// <summary>
		/// Changes only Max. It takes one parent's Max at random, about evenly, then adds (higher
		/// parent Now - 100) / 10, with results below 1 treated as 0. For example Now 150 and a
		/// chosen Max of 145 give 150.
		/// </summary>
		public void InheritParents(Param mama, Param papa)
		{
			int max = (UnityUtility.RangeRandom(0, 1000) >= 500 ? papa.Max : mama.Max);
			int now = (mama.Now < papa.Now ? papa.Now : mama.Now);
			// Integer division truncates toward zero, so a parent Now of 109 gives (9)/10 = 0 and
			// one of 95 gives 0 after the below-1 check.
			int add = (now - 100) / 10;
			if(add < 1)
				add = 0;
			max += add;
			if(max > limitPrivate)
				max = limitPrivate;

			Max = (ushort)UnityUtility.Range(0, LimitLevel, max);
		}
	};

	/// <summary>
	/// Tracks walking toward one goal object: total is the time spent updating, remain is the last
	/// remaining path distance, and timer is the time spent standing still without arriving.
	/// </summary>
	public struct RemainTimer
	{
		public GameObject goal;
		public float remain;
		public float timer;
		public float total;

		public RemainTimer(GameObject goal = null)
		{
			this.goal = goal;
			remain = timer = total = 0.0f;
		}

		public bool IsExist { get { return (goal != null); } }

		/// <summary>
		/// Returns a changed copy because this is a struct, so callers must store the result, as
		/// UpdateViewMove does with RemainGoal. It skips updates while the view is absent, its
		/// agent is off, or its timer is paused.
		/// </summary>
		public RemainTimer UpdateTimer(Animal viewObject)
		{
			if(viewObject != null && viewObject.AgentEnabled && !viewObject.Data.IsPauseTimer)
			{
				total += Time.deltaTime;
				// Remaining distance and the standing timer are read only once the path has been
				// computed; only total grows while the path is still pending.
				if(!viewObject.Agent.pathPending)
				{
					remain = viewObject.Agent.remainingDistance;
					if(viewObject.IsMoving)
					{
						timer = 0.0f;
					}
					else
					{
						timer += Time.deltaTime;
					}
				}
			}
			// Returning this hands back the updated copy; the caller's stored value is unchanged
			// until it is reassigned.
			return this;
		}

		/// <summary>
		/// Thirty seconds of being stopped without arriving counts as stuck; UpdateViewMove then
		/// stops waiting and asks for a new action.
		/// </summary>
		public bool IsFrozen { get { return (timer >= 30.0f); } }

		/// <summary>
		/// Keeps the goal but zeroes all three timers.
		/// </summary>
		public RemainTimer ResetTimer()
		{
			return new RemainTimer(goal);
		}
	}
	#endregion

	/// <summary>
	/// Builds a new individual: a fresh serial id, three stats with random caps, a copy of today's
	/// date, a place in the port area, tribe Unknown and an empty action.
	/// </summary>
	public AnimalData(GameDate today)
	{
		animalId = NewSerialID;

		// The locals map by position onto Param(_now, _max, _exp, _add, _timer): min makes every
		// stat start at level 30, max sets a cap of 140 to about 150, and the zeros fill Exp, Add
		// and Timer.
		for(int m = 0; m < param.Length; m++)
		{
			int min = 30;
			int max = UnityUtility.RangeRandom(140, 150);
			int now = 0;
			int exp = 0;
			int timer = 0;
			param[m] = new Param(min, max, now, exp, timer);
		}

		// A new GameDate is built from today's value so that later Set calls on lastActionDate
		// leave the caller's object alone.
		if(today == null)
			lastActionDate = null;
		else
			lastActionDate = new GameDate(today.Value);

		saveOldArea = 0;
		nowPoint = new GamePoint(WorldData.NewPortArea);
		// The new animal is counted in its starting area's traffic; Clean removes that count
		// again.
		WorldData.AppendAreaTraffic(nowPoint.Area);
		Tribe = TribeCode.Unknown;
		// ResetAction gives actionData a value, which many members read without checking for null.
		ResetAction();
	}

	// Animalのload時は必ずbaseのloadを呼ぶこと
	protected AnimalData(TribeCode iniTrib)
	{
		// The tribe comes from the caller, which has already read the tribe byte that SaveToStream
		// writes first.
		tribe = (byte)iniTrib;

		// The tribe is passed in rather than read here, so the tribe byte that SaveToStream writes
		// first must already be consumed before this constructor runs. Every read below must stay
		// in the same order and width as the matching write in SaveToStream.
		animalId = SaveManager.ReadUInt();
		// For a zero id every other field keeps its initializer, including the default param
		// array, and actionData stays null.
		if(animalId != 0)
		{
			bFlags = SaveManager.ReadUInt();
			hungry = SaveManager.ReadByte();
			happy = SaveManager.ReadSByte();

			// フレンド
			int readCount = SaveManager.ReadByte();
			// A zero count leaves friendInfos null, which the friend methods treat the same as an
			// empty list.
			if(readCount > 0)
			{
				friendInfos = new FriendInfo[readCount];
				for(int i = 0; i < readCount; i++)
				{
					friendInfos[i] = FriendInfo.LoadFromStream();
				}
			}

			// thinkId
			thinkId = SaveManager.ReadUShort();

			// 能力値
			param = new Param[3];
			// Exactly three records, one per ParamCode, matching the fixed 0..2 loop in
			// SaveToStream; each passes through Param's clamping constructor.
			for(int i = 0; i <= 2; i++)
			{
				ushort widenNow = SaveManager.ReadUShort();
				ushort widenMax = SaveManager.ReadUShort();
				int Exp = SaveManager.ReadInt();
				short Add = SaveManager.ReadShort();
				int Timer = SaveManager.ReadInt();
				param[i] = new Param(widenNow, widenMax, Exp, Add, Timer);
			}
			fatiguePoint = SaveManager.ReadInt();
			saveOldArea = SaveManager.ReadUShort();
			idle = SaveManager.ReadByte();
			marker = SaveManager.ReadByte();
			curEvt = SaveManager.ReadByte();

			// Always read, because SaveToStream always writes equipWeapon whether or not it
			// exists.
			equipWeapon = WeaponData.LoadFromStream();

			readCount = SaveManager.ReadByte();
			if(readCount > 0)
			{
				equipSkills = new SkillData[readCount];
				for(int i = 0; i < readCount; i++)
				{
					equipSkills[i] = SkillData.LoadFromStream();
				}
			}

			lastActionDate = SaveManager.ReadGameDate();

			// A leading bool tells whether a GamePoint follows; SaveToStream writes false when
			// nowPoint is null.
			if(SaveManager.ReadBool())
				nowPoint = GamePoint.LoadFromStream();

			if(SaveManager.ReadBool())
				actionData = ActionData.LoadFromStream();

			enchantData = SaveManager.ReadEnchantData();
		}
	}

	/// <summary>
	/// Writes fields in the exact order and widths the loading constructor reads them. It returns
	/// true when the full record was written and false when only tribe and a zero id were written.
	/// </summary>
	public virtual bool SaveToStream()
	{
		SaveManager.Write(tribe);
		SaveManager.Write(animalId);
		if(animalId != 0)
		{
			SaveManager.Write(bFlags);
			SaveManager.Write(hungry);
			SaveManager.Write(happy);

			// フレンド
			if(friendInfos != null && friendInfos.Length > 0)
			{
				// Counts go out as one byte, so the friend and equipped-skill lists are expected
				// to stay below 256 entries.
				SaveManager.Write((byte)friendInfos.Length);
				foreach(FriendInfo friend in friendInfos)
					friend.SaveToStream();
			}
			else
				SaveManager.Write((byte)0);

			// thinkId
			SaveManager.Write(thinkId);

			// 能力値
			for(int i = 0; i <= 2; i++)
			{
				SaveManager.Write(param[i].Now);
				SaveManager.Write(param[i].Max);
				SaveManager.Write(param[i].Exp);
				SaveManager.Write(param[i].Add);
				SaveManager.Write(param[i].Timer);
			}
			SaveManager.Write(fatiguePoint);
			SaveManager.Write(saveOldArea);
			SaveManager.Write(idle);
			SaveManager.Write(marker);
			SaveManager.Write(curEvt);

			// The record keeps equipWeapon even for the player, whose active weapon is read from
			// User instead.
			equipWeapon.SaveToStream();

			if(equipSkills != null && equipSkills.Length > 0)
			{
				SaveManager.Write((byte)equipSkills.Length);
				foreach(SkillData skill in equipSkills)
					skill.SaveToStream();
			}
			else
				SaveManager.Write((byte)0);

			SaveManager.Write(lastActionDate);

			if(nowPoint != null)
			{
				SaveManager.Write(true);
				nowPoint.SaveToStream();
			}
			else
				SaveManager.Write(false);

			if(actionData != null)
			{
				SaveManager.Write(true);
				actionData.SaveToStream();
			}
			else
				SaveManager.Write(false);

			SaveManager.Write(enchantData);
			return (true);
		}
		return (false);
	}

	/// <summary>
	/// Only changes to the player's own list are counted.
	/// </summary>
	protected void changeMarkFriendList()
	{
		if(IsPlayer)
		{
			friendListUpdateCount++;	// 仮実装
		}
	}

	#region Basic Flags
	private animalFlags basicFlags { get { return (animalFlags)bFlags; } }

	/// <summary>
	/// True when any bit of the given mask is set, so a multi-bit mask passes if one of its bits is
	/// on.
	/// </summary>
	protected bool chkBasicFlags(animalFlags on)
	{
		return ((basicFlags & on) != 0);
	}

	protected void setBasicFlags(animalFlags on)
	{
		bFlags = (uint)(basicFlags | on);
	}

	protected void clrBasicFlags(animalFlags off)
	{
		bFlags = (uint)(basicFlags & ~off);
	}

	public bool IsAlreadyPos
	{
		get { return (chkBasicFlags(animalFlags.AlreadyPos)); }
		set
		{
			changeFlag = true;
			if(value)
				setBasicFlags(animalFlags.AlreadyPos);
			else
				clrBasicFlags(animalFlags.AlreadyPos);
		}
	}

	public bool IsOldView
	{
		get { return (chkBasicFlags(animalFlags.OldView)); }
		set
		{
			changeFlag = true;
			if(value)
				setBasicFlags(animalFlags.OldView);
			else
				clrBasicFlags(animalFlags.OldView);
		}
	}

	public bool IsHide
	{
		get { return (chkBasicFlags(animalFlags.Hide)); }
		set
		{
			changeFlag = true;
			if(value)
				setBasicFlags(animalFlags.Hide);
			else
				clrBasicFlags(animalFlags.Hide);
		}
	}

	/// <summary>
	/// Always false without an initialized view, because the state lives on the scene object.
	/// </summary>
	public bool IsStoppedWalk
	{
		get
		{
			return (IsView && ViewObject.IsStoppedWalk);
		}
	}

	public bool IsGaveCostume
	{
		get { return (chkBasicFlags(animalFlags.GaveCostume)); }
		set
		{
			changeFlag = true;
			if(value)
				setBasicFlags(animalFlags.GaveCostume);
			else
				clrBasicFlags(animalFlags.GaveCostume);
		}
	}

	/// <summary>
	/// Accessory types with no Gave flag report false.
	/// </summary>
	public bool IsGiveAccessoryPC(AccessoryType aType)
	{
		switch(aType)
		{
		case AccessoryType.Glass:
			return IsGaveGlass;
		case AccessoryType.Head:
			return IsGaveHead;
		case AccessoryType.Hip:
			return IsGaveHip;
		case AccessoryType.Shoulder:
			return IsGaveShoulder;
		default:
			break;
		}
		return false;
	}

	public bool IsGaveGlass
	{
		get { return (chkBasicFlags(animalFlags.GaveGlass)); }
		set {
			changeFlag = true;
			if(value)
				setBasicFlags(animalFlags.GaveGlass);
			else
				clrBasicFlags(animalFlags.GaveGlass);
		}
	}

	public bool IsGaveShoulder
	{
		get { return (chkBasicFlags(animalFlags.GaveShoulder)); }
		set {
			changeFlag = true;
			if(value)
				setBasicFlags(animalFlags.GaveShoulder);
			else
				clrBasicFlags(animalFlags.GaveShoulder);
		}
	}

	public bool IsGaveHead
	{
		get { return (chkBasicFlags(animalFlags.GaveHead)); }
		set {
			changeFlag = true;
			if(value)
				setBasicFlags(animalFlags.GaveHead);
			else
				clrBasicFlags(animalFlags.GaveHead);
		}
	}

	public bool IsGaveHip
	{
		get { return (chkBasicFlags(animalFlags.GaveHip)); }
		set {
			changeFlag = true;
			if(value)
				setBasicFlags(animalFlags.GaveHip);
			else
				clrBasicFlags(animalFlags.GaveHip);
		}
	}

	public void ResetGaveFlag()
	{
		IsGaveCostume = false;
		IsGaveGlass = false;
		IsGaveShoulder = false;
		IsGaveHead = false;
		IsGaveHip = false;
	}

	public virtual bool IsRunning { get { return (false); } }
	public virtual ProfileData.SexCode Sex { get { return (ProfileData.SexCode.Unknown); } }
	public virtual bool IsFemale { get { return (false); } }
	public virtual bool IsMale { get { return (false); } }

	public virtual bool IsLiving
	{
		get{return true;}
	}

	/// <summary>
	/// Only the player can be driven by hand, and only when not held at home away from it, not in a
	/// date role or dead view, and when the current action has finished or is unknown.
	/// </summary>
	public bool IsManual
	{
		get
		{
			if(IsPlayer)	//貴人に移動指示を出せるのはもはやPCだけ
			{
				HumanData human = GetHuman;
				if(human.IsHomeRestraint && !human.IsArrivedHome)
					return false;
				if(!human.IsDateLeader && !human.IsDateChaser && !human.IsDeadViewPC)
					return (actionData.IsFinished || actionData.IsUnknown);
			}
			return false;
		}
	}

	public bool IsBattle { get { return ViewObject != null && ViewObject.IsBattle; } }

	/// <summary>
	/// Setting also raises NeedSaveBattle, but clearing leaves that bit in place until
	/// ClearNeedSaveFlag removes it, so a former battle member is still saved as needing dungeon
	/// data.
	/// </summary>
	public bool IsBattleMember
	{
		get { return (chkBasicFlags(animalFlags.BattleMember)); }
		set {
			if(value)
				setBasicFlags(animalFlags.BattleMember | animalFlags.NeedSaveBattle);
			else
				clrBasicFlags(animalFlags.BattleMember);
			changeFlag = true;
		}
	}

	/// <summary>
	/// Non-humans never report this even if the bit is set.
	/// </summary>
	public bool IsNeedSaveDungeon
	{
		get { return (IsHuman && chkBasicFlags(animalFlags.NeedSaveBattle)); }
	}

	/// <summary>
	/// Only setting the flag marks the world as changed; clearing it does not.
	/// </summary>
	public bool IsEnemyPvP
	{
		get { return (chkBasicFlags(animalFlags.EnemyPvP)); }
		set {
			if(value)
			{
				changeFlag = true;
				setBasicFlags(animalFlags.EnemyPvP);
			}
			else
			{
				clrBasicFlags(animalFlags.EnemyPvP);
			}
		}
	}

	/// <summary>
	/// Humans in a dungeon or still in battle keep NeedSaveBattle and the call returns false; every
	/// other animal has the bit cleared and gets true.
	/// </summary>
	public bool ClearNeedSaveFlag()
	{
		if(IsHuman)
		{	//ダンジョン派遣中、バトルメンバーは強制TOWN復帰対象から免れる＝セーブ対象
			HumanData human = GetHuman;
			if(human.IsDungeon || human.IsBattleMember)
				return (false);
		}
		clrBasicFlags(animalFlags.NeedSaveBattle);
		return (true);
	}
	#endregion

	#region Name
	public virtual string FullName { get { return Name; } }
	#endregion

	#region Hungry
	/// <summary>
	/// Hunger thresholds on the 0..15 scale; IsHungry and IsTalkHungry7 both use the stuffed value
	/// 7, and IsTalkHungry uses 2.
	/// </summary>
	protected int limitHungry { get { return 15; } }		// = base 13
	protected int pooHungry { get { return 12; } }			// = base 12
	protected int pooResetHungry { get { return 10; } }		// = base 10
	protected int stuffedHungry { get { return 7; } }		// = base 7
	protected int talkHungry { get { return 2; } }			// = base 2

	public int Hungry
	{
		get{ return (hungry); }
		set
		{
			// Out-of-range values are clamped: -3 becomes 0 and 20 becomes 15.
			hungry = (byte)UnityUtility.Range(0, limitHungry, value);
			changeFlag = true;
		}
	}
	public bool IsFullHungry { get { return (hungry == limitHungry); } }
	public bool IsZeroHungry { get { return (hungry == 0); } }
	/// <summary>
	/// Virtual, so a subclass may redefine hunger; IsTalkHungry7 keeps the base rule.
	/// </summary>
	public virtual bool IsHungry { get { return (hungry < stuffedHungry); } }
	public bool IsTalkHungry7 { get { return (hungry < stuffedHungry); } }
	public bool IsTalkHungry { get { return (hungry < talkHungry); } }
	public bool IsFullyFed { get { return (hungry >= pooHungry); } }

	/// <summary>
	/// Stays at 0 once empty and at 15 once full, because the result is clamped.
	/// </summary>
	public void DecHungry()
	{
		hungry = (byte)UnityUtility.Range(0, limitHungry, hungry - 1);
		changeFlag = true;
	}

	public void IncHungry()
	{
		hungry = (byte)UnityUtility.Range(0, limitHungry, hungry + 1);
		changeFlag = true;
	}
	#endregion

#region Rival
	/// <summary>
	/// Reading this has a side effect. The first read in a time of day sets that slot's bit and
	/// returns false, and later reads in the same slot return true, so the rival boost fires at
	/// most once per slot until the bits are cleared.
	/// </summary>
	private bool isRivalHourEnd
	{
		get
		{
			switch(WorldData.SaveData.Today.ValueHour)
			{
				case GameDate.Hour.Morning:
					if(chkBasicFlags(animalFlags.RivalMorning))
						return true;
					changeFlag = true;
					setBasicFlags(animalFlags.RivalMorning);
					break;
				case GameDate.Hour.Afternoon:
					if(chkBasicFlags(animalFlags.RivalAfternoon))
						return true;
					changeFlag = true;
					setBasicFlags(animalFlags.RivalAfternoon);
					break;
				case GameDate.Hour.Evening:
					if(chkBasicFlags(animalFlags.RivalEvening))
						return true;
					changeFlag = true;
					setBasicFlags(animalFlags.RivalEvening);
					break;
				case GameDate.Hour.Night:
					if(chkBasicFlags(animalFlags.RivalNight))
						return true;
					changeFlag = true;
					setBasicFlags(animalFlags.RivalNight);
					break;
			}
			return false;
		}

		// Only false is acted on, and it clears all four slot bits at once; assigning true does
		// nothing.
		set
		{
			if(!value)
			{
				changeFlag = true;
				clrBasicFlags(animalFlags.RivalMorning | animalFlags.RivalAfternoon | animalFlags.RivalEvening | animalFlags.RivalNight);
			}
		}
	}

	private bool isRivalMorningEnd
	{
		get { return (chkBasicFlags(animalFlags.RivalMorning)); }
	}
#endregion

	public virtual bool DropPoo()
	{
		return (false);
	}

	#region Happy
#region OldData Only Import 5.7.2
	/// <summary>
	/// Clamps into -127..127, then refreshes the MaxHappy and MinHappy flags and the view effects.
	/// </summary>
	public int Happy
	{
		get{ return (happy); }
		set
		{
			happy = (sbyte)UnityUtility.Range(MinHappyValue, MaxHappyValue, value);
			changeFlag = true;
			updateHappyEffect();
		}
	}

	/// <summary>
	/// Sets or clears each flag only when its state actually crosses a threshold; for example 120
	/// sets MaxHappy and a later 114 clears it. The view effect is refreshed either way.
	/// </summary>
	private void updateHappyEffect()
	{
		bool o = IsHappy;
		bool u = IsUnHappy;
		if(happy >= HappyRange)
		{
			if(!o)
				setBasicFlags(animalFlags.MaxHappy);
		}
		else
		{
			if(o)
				clrBasicFlags(animalFlags.MaxHappy);
		}
		if(happy <= -HappyRange)
		{
			if(!u)
				setBasicFlags(animalFlags.MinHappy);
		}
		else
		{
			if(u)
				clrBasicFlags(animalFlags.MinHappy);
		}
		updatePermanencyEffect();
	}

	/// <summary>
	/// Looks up the amount for the happiness event type, then applies it through the numeric
	/// overload.
	/// </summary>
	public int AddHappy(HappyData.Type hdv)
	{
		int add = HappyData.Value(hdv);
		return (AddHappy(add));
	}

	/// <summary>
	/// Returns the clamped result; with happy at 120, adding 20 returns 127.
	/// </summary>
	public int AddHappy(int add)
	{
		happy = (sbyte)UnityUtility.Range(MinHappyValue, MaxHappyValue, happy + add);
		updateHappyEffect();
		changeFlag = true;
		return (happy);
	}

	public bool IsUnHappy { get { return (chkBasicFlags(animalFlags.MinHappy)); } }
	public bool IsHappy { get { return (chkBasicFlags(animalFlags.MaxHappy)); } }
#endregion
	#endregion

	#region Friend List
	#region OldData Only Import 5.7.2
	/// <summary>
	/// Zero here makes isFriendTribe false, so AddImpression and ResetImpression do nothing unless
	/// a subclass raises the limit.
	/// </summary>
	protected virtual int limitFriendCount { get { return 0; } }
	public int LimitFriendCount { get {return(limitFriendCount); } }

	// フレンドリスト取得
	public FriendInfo[] ListFriends { get {return (friendInfos); } }

	/// <summary>
	/// Converts the list fields listFriends, weapons and skills into friendInfos, equipWeapon and
	/// equipSkills, then sets each list to null, so a second call does nothing.
	/// </summary>
	public void ConvertSaveData()
	{
		if(listFriends != null)
		{
			if(listFriends.Count > 0 && friendInfos == null)
			{
				List<FriendInfo> listNew = new List<FriendInfo>();
				for(int i = 0; i < listFriends.Count; i++)
				{
					FriendData got = listFriends[i];
					if(got != null)
					{
						// Entries with no live data are kept only when their profile records a
						// death day.
						if(got.Data == null)
						{	// 死亡記録の無いものは省く
							ProfileData profData = WorldData.FindProfile(got.Who);
							if(profData == null || profData.DeathDay == null)
								continue;
						}
						listNew.Add(new FriendInfo(got));
					}
				}
				friendInfos = listNew.ToArray();
			}
			listFriends = null;
		}
		// Only non-players without a weapon take one: the first entry flagged equipped, or failing
		// that the best one chosen by AutoEquipWeapon.
		if(weapons != null)
		{
			if(!IsPlayer && !equipWeapon.IsExist)
			{
				foreach(WeaponData weapon in weapons)
				{
					if(weapon.IsExist && weapon.IsEquipped)
					{
						equipWeapon = weapon;
						break;
					}
				}
				if(!equipWeapon.IsExist)
				{	// 装備武器が無く持ち物に武器があったらベストを裝備
					AutoEquipWeapon(weapons);
				}
			}
			weapons = null;
		}
		// Only slotted, existing skills are kept, and only when equipSkills had not been filled
		// yet.
		if(skills != null)
		{
			if(skills.Count > 0 && equipSkills == null)
			{
				List<SkillData> listSkills = null;
				for(int i = 0; i < skills.Count; i++)
				{
					SkillData skill = skills[i];
					if(skill.IsExist && skill.Slot != SkillSlot.None)
					{
						if(listSkills == null)
							listSkills = new List<SkillData>();
						listSkills.Add(skill);
					}
				}
				if(listSkills != null)
					equipSkills = listSkills.ToArray();
			}
			skills = null;
		}
	}
	#endregion

	public int ListFriendsCount
	{
		get
		{
			if(ListFriends != null)
				return (ListFriends.Length);
			return (0);
		}
	}

	// とりあえず１人増やすよ
	protected void addFriend(FriendInfo fd)
	{
		// Entries that fail IsExist are ignored. Because the list is sorted in descending order, a
		// full list's last entry is its weakest.
		if(fd.IsExist)
		{
			int count = ListFriendsCount;
			// Reached only when limitFriendCount is positive, so count is at least one when the
			// last entry is indexed. An Acquaintance there is replaced outright; otherwise it
			// loses one impression point, the newcomer is appended anyway, and sortFriends trims
			// the extra entry.
			if(count >= limitFriendCount)
			{
				if(friendInfos[count - 1].Rank == FriendRank.Acquaintance)
				{
					friendInfos[count - 1] = fd;
					return;
				}
				friendInfos[count - 1].AddImpression(-1);	// 付き合いがない中での勧誘は忘却値を引く
			}
			// Arrays have a fixed size, so the list is copied, extended and turned back into a new
			// array.
			if(friendInfos == null || friendInfos.Length == 0)
			{
				friendInfos = new FriendInfo[1];
				friendInfos[0] = fd;
			}
			else
			{
				List<FriendInfo> listNew = new List<FriendInfo>(friendInfos);
				listNew.Add(fd);
				friendInfos = listNew.ToArray();
			}
		}
	}

	/// <summary>
	/// Removes every entry with the other animal's id, not just the first.
	/// </summary>
	public void RemoveFriend(AnimalData mob)
	{
		if(mob != null && ListFriends != null && ListFriends.Length > 0)
		{
			List<FriendInfo> listNew = new List<FriendInfo>(friendInfos);
			listNew.RemoveAll(f => f.Who == mob.AnimalId);
			friendInfos = listNew.ToArray();
		}
	}

	protected void removeAllFriends()
	{
		friendInfos = null;
	}

	/// <summary>
	/// Entries failing IsExist never match, and FriendInfo.None is returned when nothing does.
	/// </summary>
	public FriendInfo FindFriend(uint who)
	{
		if(ListFriends != null)
		{
			for(int i = 0; i < ListFriends.Length; i++)
			{
				FriendInfo found = ListFriends[i];
				if(found.IsExist && found.Who == who)
					return (found);
			}
		}
		return (FriendInfo.None);
	}

	public FriendInfo FindIntroduce()
	{
		if(ListFriends != null)
		{
			for(int i = 0; i < ListFriends.Length; i++)
			{
				FriendInfo found = ListFriends[i];
				if(found.IsExist)
				{
					if(found.IsIntroduce)
						return (found);
				}
			}
		}
		return (FriendInfo.None);
	}

	/// <summary>
	/// Returns -1 when no existing entry has that id; the index refers to ListFriends as it is now
	/// and changes after any sort.
	/// </summary>
	public int FindFriendIndex(uint who)
	{
		if(ListFriends != null)
		{
			for(int i = 0; i < ListFriends.Length; i++)
			{
				FriendInfo found = ListFriends[i];
				if(found.IsExist && found.Who == who)
					return (i);
			}
		}
		return (-1);
	}

	public FriendRank FindFriendRank(uint who)
	{
		int index = FindFriendIndex(who);
		if(index >= 0)
			return (ListFriends[index].Rank);
		return (FriendRank.Unknown);
	}

	public bool IsAlreadyTalk(AnimalData mob)
	{
		if(mob != null)
		{
			int index = FindFriendIndex(mob.AnimalId);
			if(index >= 0)
				return (ListFriends[index].IsAlreadyTalk);
		}
		return (false);
	}

	public void ClearTodayTalkMark(AnimalData mob)
	{
		if(mob != null)
		{
			int index = FindFriendIndex(mob.AnimalId);
			if(index >= 0)
				ListFriends[index].ClearTodayTalkMark();
		}
	}

	public void SetGifyDaily(AnimalData mob)
	{
		if(mob != null && mob.IsHuman)
		{
			int index = FindFriendIndex(mob.AnimalId);
			if(index >= 0)
				ListFriends[index].SetGiftDaily();
		}
	}

	protected bool isGifyDaily(AnimalData mob)
	{
		if(mob != null && mob.IsHuman)
		{
			int index = FindFriendIndex(mob.AnimalId);
			if(index >= 0)
				return (ListFriends[index].IsGiftDaily);
		}
		return (false);
	}

	public virtual bool IsCanEngagement { get { return (false); } }
	public virtual bool IsCanLover { get { return (false); } }

	/// <summary>
	/// Adds one rank to three tallies from widest to narrowest. Unknown and Acquaintance count
	/// nowhere, Friends and DontLike count only in fc, GoodFriend and Disagreeable in gc and fc,
	/// and every other rank in all three.
	/// </summary>
	private void updateCountFriend(FriendRank rank, ref int bc, ref int gc, ref int fc)
	{
		switch(rank)
		{
		case FriendRank.Unknown:
		case FriendRank.Acquaintance:
			break;
		case FriendRank.Friends:
		case FriendRank.DontLike:
			fc++;
			break;
		case FriendRank.GoodFriend:
		case FriendRank.Disagreeable:
			gc++;
			fc++;
			break;
		default:
			bc++;
			gc++;
			fc++;
			break;
		}
	}

	/// <summary>
	/// Limits each closeness tier to limitFriendCount minus 4, 3 and 2 and demotes entries that
	/// overflow. Returns true when any rank changed. ListFriends must be non-null, which
	/// sortFriends ensures.
	/// </summary>
	protected bool limitCheckFriend(uint priority)
	{
		bool actionFriend = false;
		int truelove_limit = (limitFriendCount - 4);
		int bestfriend_limit = (limitFriendCount - 3);
		int goodfriend_limit = (limitFriendCount - 2);
		int truelove_count = 0;
		int bestfriend_count = 0;
		int goodfriend_count = 0;
		// The player and the priority newcomer are counted first and skipped in the loop, so their
		// slots are reserved and they are never demoted here.
		if(!IsPlayer)
		{
			int index = FindFriendIndex(HumanData.PlayerId);
			if(index >= 0)
				updateCountFriend(ListFriends[index].Rank, ref truelove_count, ref bestfriend_count, ref goodfriend_count);
		}
		if(priority != 0 && HumanData.PlayerId != priority)
		{
			int index = FindFriendIndex(priority);
			if(index >= 0)
				updateCountFriend(ListFriends[index].Rank, ref truelove_count, ref bestfriend_count, ref goodfriend_count);
		}
		// Walks in sorted order, so when a tier overflows, the lower-valued entries are the ones
		// demoted. With limitFriendCount 10 the limits are 6, 7 and 8, and a ninth Friends-level
		// entry is dropped to Acquaintance.
		for(int i = 0; i < ListFriends.Length; i++)
		{
			if(ListFriends[i].Data != null)
			{
				if(ListFriends[i].Data.IsPlayer)	// プレイヤー対象
					continue;
				if(priority != 0 && ListFriends[i].Who == priority)	// 新規対象
					continue;
				FriendRank rank = ListFriends[i].Rank;
				// Lover ranks and above sit at the top of FriendRank's numeric order; they fill
				// every tier but are never demoted by this loop.
				if(rank >= FriendRank.FreshLover)
				{
					truelove_count++;
					bestfriend_count++;
					goodfriend_count++;
				}
				else
				{
					switch(rank)
					{
					case FriendRank.Friends:
					case FriendRank.DontLike:
						goodfriend_count++;
						if(goodfriend_count > goodfriend_limit)
						{	// 新たなフレンド対象ではない、既存のフレンドが押し出し限度に達している時に親しさが更に減ることを救済
							goodfriend_count--;
							// The widest tier drops straight to Acquaintance.
							ListFriends[i].ChangeFriendRank(rank, FriendRank.Acquaintance);
							actionFriend = true;
						}
						break;
					case FriendRank.GoodFriend:
					case FriendRank.Disagreeable:
						goodfriend_count++;
						bestfriend_count++;
						if(bestfriend_count > bestfriend_limit)
						{	// 新たなフレンド対象ではない、既存のフレンドが押し出し限度に達している時に親しさが更に減ることを救済
							bestfriend_count--;
							// Moves two steps down in FriendRank's numeric order and undoes this
							// entry's count so the next entries are judged against the same limit.
							ListFriends[i].ChangeFriendRank(rank, rank - 2);
							actionFriend = true;
						}
						break;
					case FriendRank.BestFriend:
					case FriendRank.Rival:
						goodfriend_count++;
						bestfriend_count++;
						truelove_count++;
						if(truelove_count > truelove_limit)
						{	// 新たなフレンド対象ではない、既存のフレンドが押し出し限度に達している時に親しさが更に減ることを救済
							truelove_count--;
							ListFriends[i].ChangeFriendRank(rank, rank - 2);
							actionFriend = true;
						}
						break;
					}
				}
			}
		}
		return (actionFriend);
	}

	/// <summary>
	/// Sorts in descending order, applies tier demotions, sorts again if any rank changed, then
	/// drops at most one trailing entry. One is enough because addFriend adds at most one beyond
	/// the limit.
	/// </summary>
	protected void sortFriends(uint priority = 0)
	{
		if(ListFriends != null && ListFriends.Length > 0)
		{
			List<FriendInfo> listList = new List<FriendInfo>(friendInfos);
			// Subtracting y from x in that order gives descending SortValue order.
			listList.Sort((x, y) => (y.SortValue - x.SortValue));		// 降順
			friendInfos = listList.ToArray();

			// フレンド強制入れ替え調整
			if(limitCheckFriend(priority))
			{
				// Demotions change SortValue, so the order has to be rebuilt before trimming.
				listList = new List<FriendInfo>(friendInfos);
				listList.Sort((x, y) => (y.SortValue - x.SortValue));		// 降順
			}

			// The entry removed is the lowest after sorting, so the newcomer survives only if it
			// ranks above the weakest entry.
			if(listList.Count > limitFriendCount)
				listList.RemoveAt(listList.Count - 1);

			friendInfos = listList.ToArray();
			changeMarkFriendList();
		}
	}

	protected bool isFriendTribe { get { return (limitFriendCount > 0); } }

	/// <summary>
	/// Counts living friends that are not human; dead or missing records are skipped.
	/// </summary>
	public int CountAnimalFriend()
	{
		int cnt = 0;
		if(ListFriends != null)
		{
			for(int i = 0; i < ListFriends.Length; i++)
			{
				AnimalData mob = ListFriends[i].Data;
				if(mob != null && mob.IsLiving && mob.IsHuman == false)
					cnt += 1;
			}
		}
		return cnt;
	}

	public int ImpressionYou(AnimalData you)
	{
		if(you != null)
		{
			int index = FindFriendIndex(you.animalId);
			if(index >= 0)
				return ListFriends[index].Impression;
		}
		return 0;
	}

	public void ResetImpression(AnimalData you)
	{
		// Zeroes the impression by adding its negative, so any side effects of AddImpression still
		// run. Self and non-friend tribes are ignored.
		if(you != null && (animalId != you.animalId && isFriendTribe && you.isFriendTribe && ListFriends != null))
		{
			int index = FindFriendIndex(you.AnimalId);
			if(index >= 0)
				ListFriends[index].AddImpression(-ListFriends[index].Impression);
		}
	}

	/// <summary>
	/// Ignored when either side is a PvP enemy, when both are the same animal, or when either tribe
	/// keeps no friends. Otherwise the gain goes to the existing entry, or to a new entry for an
	/// unknown animal, and the list is re-sorted with the other animal as priority so it is not
	/// demoted in that pass.
	/// </summary>
	public void AddImpression(AnimalData man, int imp)
	{
		if(IsEnemyPvP || man.IsEnemyPvP)
			return;
		if(animalId != man.animalId && isFriendTribe && man.isFriendTribe)
		{
			if(IsPlayer == false && man.IsPlayer == false)
			{
				HumanData human_A = GetHuman;
				HumanData human_B = man.GetHuman;
				// Only positive gains between two non-player adult humans are scaled. If either is
				// younger than AgeAdult + 2 the factor is 1.0, or 1.5 with the boost flag;
				// otherwise it is 1.5, or 3.0 with the boost.
				if(imp > 0 && human_A != null && human_B != null && human_A.IsAdult && human_B.IsAdult)
				{
					float hosei;
					if(human_A.Age < (ProfileData.AgeAdult + 2) || human_B.Age < (ProfileData.AgeAdult + 2))
						hosei = WorldData.IsBoostLoveNPC ? 1.5f : 1.0f;
					else
						hosei = WorldData.IsBoostLoveNPC ? 3.0f : 1.5f;
					// The cast truncates: 3 × 1.5 gives 4, and 10 × 3.0 gives 30.
					imp = (int)(imp * hosei);
				}
			}
			bool founded = false;
			if(ListFriends != null)
			{
				int index = FindFriendIndex(man.AnimalId);
				if(index >= 0)
				{
					ListFriends[index].AddImpression(imp);
					founded = true;
				}
			}
			// The new entry carries the gain from the start, so a first meeting can already place
			// above weak existing entries.
			if(!founded)
			{	// リストに載ってない場合は忘却値を加点
				FriendInfo fd = new FriendInfo(man);
				fd.AddImpression(imp);
				addFriend(fd);
			}
			// The priority id keeps this animal's slot counted before the tier loop, shielding it
			// from demotion.
			sortFriends(man.AnimalId);
		}
	}

	public virtual bool SetLover(HumanData man)
	{
		return (false);
	}

	public virtual bool SetFiance(HumanData man)
	{
		return (false);
	}

	public virtual bool SetHusband(HumanData man, bool isCanCheck)
	{
		return (false);
	}

	public string SayAutoHello(AnimalData hit)
	{
		return (AutoHelloText);
	}

	public void CleanAutoHello()
	{
		if(ListFriends != null)
		{
			for(int i = 0; i < ListFriends.Length; i++)
			{
				ListFriends[i].ResetAutoHello();
			}
		}
	}
	#endregion

	#region Happy and Friends
	// haplieの計算でhappyとfriendも減らす
	private void updateZeroHappy()
	{
		// A human who is hungry and already at or below zero is left alone, because the 5% decay
		// moves negative values toward zero and would soften their unhappiness.
		if(Tribe == TribeCode.Human && IsHungry && Happy <= 0)
			return;
		// The cast truncates toward zero: 40 becomes 38, -40 becomes -38, and 1 becomes 0.
		Happy = (int)(Happy * 0.95f);
	}

	// フレンドの今日の会話フラグを外す
	public void ClearTalkMarkAll()
	{
		if(ListFriends != null)
		{
			changeFlag = true;
			for(int i = 0; i < ListFriends.Length; i++)
			{
				ListFriends[i].ClearTodayTalkMark();
			}
		}
	}

	public virtual void ToZeroImpression()
	{	// 仕事など大活躍をした後のヘトヘトな状態
		// During initial data setup the animal starts full; otherwise hunger falls by 8 but not
		// below 0, so 10 becomes 2.
		if(WorldData.IsMakingInitialData)
		{	// ゲーム開始時の調整で有効になる
			Hungry = limitHungry;
		}
		else
		{
			// The Hungry setter also clamps, so this Max only keeps the subtraction from going
			// negative.
			Hungry = Math.Max(0, Hungry - 8);
		}
		updateZeroHappy();
		if(ListFriends != null)
		{
			changeFlag = true;
			for(int i = 0; i < ListFriends.Length; i++)
			{
				ListFriends[i].ToZero();
			}
			sortFriends();	// 好感度が下がったのでソートする
		}
		// Clears all four rival slot bits, so the next day's time slots can grant the rival boost
		// again.
		isRivalHourEnd = false;
		clrBasicFlags(animalFlags.StopWalk);
	}
	#endregion

	#region ID
	public static bool IsChanged { get { return (changeFlag); } }

	#region OldData Only Import 5.7.2
	/// <summary>
	/// Lowers the world-wide dirty flag. On a full save it also clears NeedSaveBattle on every
	/// animal except humans still in a dungeon or battle, as ClearNeedSaveFlag decides.
	/// </summary>
	public static void ChangeCancel(bool fullsave)
	{
		changeFlag = false;
		if(fullsave && WorldData.DictAnimals != null && WorldData.AnimalsCount > 0)
		{
			foreach(AnimalData an in WorldData.DictAnimals.Values)
			{
				an.ClearNeedSaveFlag();
			}
		}
	}
	#endregion

	/// <summary>
	/// Each read takes the next id from the save data, so reading it twice uses two ids; a nonzero
	/// id marks the world as changed.
	/// </summary>
	public uint NewSerialID
	{
		get
		{
			uint newid = WorldData.SaveData.NextAnimalId;
			if(newid != 0)
				changeFlag = true;
			return (newid);
		}
	}

	public uint AnimalId { get { return (animalId); } }
	#endregion

	/// <summary>
	/// A zero id never counts as the player, and nobody counts while initial data is being made.
	/// </summary>
	public bool IsPlayer
	{
		get
		{
			if(WorldData.IsMakingInitialData)
				return (false);
			if(AnimalId != 0 && AnimalId == WorldData.SaveData.PlayerId)
				return (true);
			return (false);
		}
	}

	#region Name
	public virtual string Name { get{ return (null); } }
	public virtual string PlateName { get { return (Name); } }
	#endregion

	#region Parameters
	/// <summary>
	/// Any code other than Agility or Strength falls through to the Spirit text.
	/// </summary>
	public static string GetParamText(ParamCode code)
	{
		switch(code)
		{
		case ParamCode.Agility:
			return (SystemText.Agility.GetText());
		case ParamCode.Strength:
			return (SystemText.Strength.GetText());
		default:
			break;
		}
		return (SystemText.Spirit.GetText());	// Spirit
	}

	public static readonly ParamCode[] ParamCodes = new ParamCode[] { ParamCode.Agility, ParamCode.Strength, ParamCode.Spirit };

	/// <summary>
	/// Three zeroed stats as a placeholder; both constructors overwrite them.
	/// </summary>
	protected Param[] param = new Param[]
		{ new Param(0, 0, 0, 0, 0), new Param(0, 0, 0, 0, 0), new Param(0, 0, 0, 0, 0) };

	/// <summary>
	/// Returns the array itself, so callers can change stats in place through it.
	/// </summary>
	public Param[] GetParams { get{ return (param); } }

	/// <summary>
	/// Ties keep the earlier index, so Agility beats equal Strength and Spirit; with 50, 60 and 60
	/// the result is Strength. The index is cast straight to ParamCode, which relies on the enum
	/// values being 0..2.
	/// </summary>
	public ParamCode Best3S
	{
		get
		{
			int best = 0;
			for(int i = 1; i < param.Length; i++)
			{
				if(param[best].Now < param[i].Now)
					best = i;
			}
			return ((ParamCode)best);
		}
	}

	public int TotalValue3S
	{
		get
		{
			return(param[0].Now + param[1].Now + param[2].Now);
		}
	}

	/// <summary>
	/// Integer division: totals of 171 give 57, and 2 gives 0.
	/// </summary>
	public int AverageValue3S
	{
		get
		{
			int total = TotalValue3S;
			return (total == 0 ? 0 : total / param.Length);
		}
	}

	/// <summary>
	/// Param is a struct, so this returns a copy; changing the result does not change the animal.
	/// </summary>
	public Param GetParam(ParamCode code)
	{
		return (param[(int)code]);
	}

	private void levelupEffect(ParamCode code)
	{
		string effectName;
		switch(code)
		{
		case ParamCode.Agility:
			effectName = "upagi";
			break;
		case ParamCode.Strength:
			effectName = "upstr";
			break;
		case ParamCode.Spirit:
			effectName = "upspr";
			break;
		default:
			return;
		}
		AddEffectToTop(effectName);
	}

	// MaxLevelはGetMaxLevelで調べる
	public void AddParamLevel(ParamCode code, int value)
	{
		// Each pass adds exactly the exp still missing for the next level, so value counts levels.
		// The loop stops early when nothing is missing, which happens at the cap where getNextExp
		// returns 0, or when a pass raises no level.
		while(value-- > 0)
		{
			int saveLv = param[(int)code].Now;
			int upExp = param[(int)code].NextExp;
			int nowExp = param[(int)code].Exp;
			// With NextExp 120 and Exp 30, one pass adds 90.
			int plusExp = upExp - nowExp;
			if(plusExp > 0)
			{
				AddParamExp(code, plusExp);
				if(saveLv < param[(int)code].Now)
					continue;
			}
			break;
		}
		updateAchivement3S(code);
	}

	private void updateAchivement3S(ParamCode code)
	{
		if(IsPlayer)
		{
			switch(code)
			{
			case ParamCode.Agility:
				WorldData.Achievement.UpdateCount(AchievementData.Condition.Speed);
				break;
			case ParamCode.Strength:
				WorldData.Achievement.UpdateCount(AchievementData.Condition.Stamina);
				break;
			case ParamCode.Spirit:
				WorldData.Achievement.UpdateCount(AchievementData.Condition.Spirit);
				break;
			}
			WorldData.Achievement.UpdateCount(AchievementData.Condition.All3S);
		}
	}

	/// <summary>
	/// Raw exp is first mirrored to the active human when this is the player and that human is
	/// someone else. Humans then apply their own 3S boost before the gain is stored.
	/// </summary>
	public void AddParamExp(ParamCode code, int value)
	{
		if(IsPlayer)
		{
			HumanData human = WorldData.PeekActiveHuman();
			if(human != null && !human.IsPlayer)
			{
				human.AddParamExp(code, value);
			}
		}
		// The mirrored human receives the unboosted value and applies its own boost in its own
		// call.
		if(IsHuman)
		{
			HumanData human = GetHuman;
			if(human != null)
				value = human.GetExpBoost3S(code, value);
		}

		// Passed through the array element so the struct is changed in place.
		int hitLevel = param[(int)code].AddExp(value);
		if(hitLevel > 0)
		{
			levelupEffect(code);
			updateAchivement3S(code);
		}
		else
		if(!IsPlayer && IsHuman && WorldData.Companys.Rivals.IsFightRival(GetHuman))
		{
			// プレイヤーからすればライバルは仲間のより頑張った姿に負けるべきではない
			HumanData player = WorldData.PlayerData;
			// A non-player rival who gained no level and trails the player's total gets, once per
			// time slot, one free level in a random stat below its Max.
			if(player != null && player.TotalValue3S > TotalValue3S)
			{
				// Reading isRivalHourEnd marks the current slot as used, so this branch can run
				// only once per slot.
				if(!isRivalHourEnd)
				{
					ParamCode rival = EnumUtility.Random<ParamCode>();
					if(param[(int)rival].Now < param[(int)rival].Max)
					{
						hitLevel = param[(int)rival].AddExp(param[(int)rival].NextExp - param[(int)rival].Exp);
						if(hitLevel > 0)
						{
							levelupEffect(code);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Each stat gets a share: half of total for the stat matching the weapon's attribute and a
	/// quarter for each other. A total of 100 gives 50, 25 and 25, and a total of 3 gives 1 and 0.
	/// </summary>
	public void AddAllParamExpFromWeapon(int total)
	{
		if(total > 0)
		{
			foreach(ParamCode code in Enum.GetValues(typeof(ParamCode)))
			{
				int value = GetParamExpFromWeapon(code, total);
				if(value > 0)
					AddParamExp(code, value);
			}
		}
	}

	/// <summary>
	/// Integer division, so totals of 1 give 0 for every stat and 2 or 3 give 1 only to the
	/// matching stat.
	/// </summary>
	public int GetParamExpFromWeapon(ParamCode code, int total)
	{
		if(total > 0)
			return (WeaponAttribute.GetParamCode() == code ? (total / 2) : (total / 4));
		return (0);
	}

	/// <summary>
	/// Splits evenly by integer thirds; totals of 1 or 2 give nothing, and 100 gives 33 to each
	/// stat.
	/// </summary>
	public void AddAllParamExp(int total)
	{
		if(total > 0)
		{
			int value = total / 3;
			if(value > 0)
			{
				foreach(ParamCode code in Enum.GetValues(typeof(ParamCode)))
				{
					AddParamExp(code, value);
				}
			}
		}
	}

	/// <summary>
	/// Zero also means no value found yet, so a stat at 0 is passed over unless all are 0: 0, 40
	/// and 30 give 30.
	/// </summary>
	public int MinValue3S()
	{
		int mnim = 0;
		foreach(ParamCode code in Enum.GetValues(typeof(ParamCode)))
		{
			int val = param[(int)code].Now;
			if(mnim == 0 || val < mnim)
				mnim = val;
		}
		return (mnim);
	}

	public int AgilityNow { get { return (param[(int)ParamCode.Agility].Now); } }
	public int StrengthNow { get { return (param[(int)ParamCode.Strength].Now); } }
	public int SpiritNow { get { return (param[(int)ParamCode.Spirit].Now); } }

	/// <summary>
	/// Returns the equipped enchantment's boost for the stat, truncated to int, or 0 when nothing
	/// is equipped.
	/// </summary>
	public int ParamBoost(ParamCode code)
	{
		if(IsEquipEnchant)
		{
			ItemType eqType;
			switch(code)
			{
			case ParamCode.Agility:
				eqType = ItemType.BoostAgility;
				break;
			case ParamCode.Strength:
				eqType = ItemType.BoostStrength;
				break;
			default:	// Spirit
				eqType = ItemType.BoostSpirit;
				break;
			}
			return ((int)GetEnchantEffectValue(eqType));
		}
		return (0);
	}

	/// <summary>
	/// Boosted stats are clamped into 0..384, so an enchant can lift a stat past the 255 level cap.
	/// </summary>
	private const int paramLimit = 384;
	public int AgilityBoost { get { return (UnityUtility.Range(0, paramLimit, AgilityNow + ParamBoost(ParamCode.Agility))); } }
	public int StrengthBoost { get { return (UnityUtility.Range(0, paramLimit, StrengthNow + ParamBoost(ParamCode.Strength))); } }
	public int SpiritBoost { get { return (UnityUtility.Range(0, paramLimit, SpiritNow + ParamBoost(ParamCode.Spirit))); } }
	#endregion

	#region Fatigue
	public int NowFatigue { get { return (fatiguePoint); } }

	/// <summary>
	/// Zero is ignored, and positive gains are dropped in Fomos areas. changeFlag is raised only
	/// when the clamped value really moved, but any positive value shows the emotion effect even if
	/// already at the maximum.
	/// </summary>
	public void AddFatigue(int value)
	{
		if(value != 0)
		{
			// Only gains are blocked here; recovery still applies in these areas.
			if(value > 0 && AreaData.IsFomosArea(NowArea))
				return;
			int beforeValue = fatiguePoint;
			fatiguePoint = UnityUtility.Range(0, MaxFatigue, fatiguePoint + value);
			if(fatiguePoint != beforeValue)
				changeFlag = true;
			if(value > 0)
				TalkData.AddEmotionEffect(this, 6, WorldData.IsTalk);
		}
	}

	public void AddFatigueMax()
	{
		AddFatigue(MaxFatigue);
	}

	/// <summary>
	/// Weights Strength fully, Agility by a quarter and Spirit by three quarters, then scales by
	/// 100/512 and truncates; three stats of 100 give 200 × 100 / 512, about 39.06, so 39.
	/// </summary>
	public int MaxFatigue
	{
		get
		{
			// All-zero stats give a maximum of 0, so any positive fatigue is clamped straight back
			// to 0.
			return((int)((StrengthNow + AgilityNow * 0.25f + SpiritNow * 0.75f) * 100.0f / 512.0f));	// 仮の体力計算式
		}
	}

	// フレイバーテキスト用に主人公は無視してstr/agi/spiの疲労最大に近いほど地面で休む描写が多い
	public bool IsFatigueNPC
	{
		// Below a quarter of the maximum the answer is false, from 90% it is true, and in between
		// it is true by a random roll no higher than the current fatigue. With a maximum of 40
		// that means false below 10 and true from 36, while 20 passes about half the rolls.
		get
		{
			int maxF = MaxFatigue;
			if(NowFatigue >= (maxF * 25 / 100))
			{	// 4分の1以上の疲労度の時
				if(NowFatigue >= (maxF * 90 / 100) || UnityUtility.RangeRandom(0, maxF) <= NowFatigue)
				{
					return (true);
				}
			}
			return (false);
		}
	}

	// 休んだら良い
	public bool IsFatigueMax { get { return (NowFatigue >= MaxFatigue); } }

	// 休んで
	public bool IsFatigueHalf { get { return (NowFatigue >= (MaxFatigue * 50 / 100)); } }

	// 休もうよ
	public bool IsFatigue80Per { get { return (NowFatigue >= (MaxFatigue * 50 / 100)); } }

	// 疲労時は50%％でまとめに進まない
	public bool TestFatigueByGather
	{
		// Below 80% of the maximum the answer is false. A roll in 0..100 must then be at most 50
		// below 90%, 75 below the maximum, and 100 at or past it, so the chance climbs with
		// fatigue.
		get
		{
			int max = MaxFatigue;
			int now = NowFatigue;
			if(now >= max * 80 / 100)
			{
				if(UnityUtility.RangeRandom(0, 100) <= (now < (max * 90 / 100) ? 50 : (now < max ? 75 : 100)))
					return (true);
			}
			return (false);
		}
	}
	#endregion

	#region View
	// 描画用オブジェクト取得
	public Animal ViewObject
	{
		get{return viewObject;}
		set{viewObject = value;}
	}

	public RemainTimer RemainGoal
	{
		get{ return(remainGoal); }
		set{ remainGoal = value; }
	}

	/// <summary>
	/// A default RemainTimer has no goal, so IsExist turns false.
	/// </summary>
	public void ClearRemainGoal()
	{
		remainGoal = new RemainTimer();
	}

	public virtual float ArrivedGoalDistance { get { return (0.4f); } }

	/// <summary>
	/// Even an initialized view counts as absent while initial data is being made.
	/// </summary>
	public bool IsView
	{
		get
		{
			return (ViewObject != null && ViewObject.IsInitialized && WorldData.IsMakingInitialData == false);
		}
	}

	/// <summary>
	/// The player always counts as active; another animal does only while sharing the player's
	/// area, and nothing does when there is no player data.
	/// </summary>
	public bool IsActive
	{
		get
		{
			if(IsPlayer)
				return (true);
			HumanData player = WorldData.PlayerData;
			if(player != null)
				return (player.NowArea.IsEqual(NowArea));
			return (false);
		}
	}

	// 現在位置情報取得
	public GamePoint NowPoint { get{return (nowPoint);} }

	/// <summary>
	/// Does nothing when nowPoint is null, for example after Clean.
	/// </summary>
	public void SetNowPoint(Vector3 position, Vector3 angle)
	{
		if(nowPoint != null)
		{
			nowPoint.Point = position;
			nowPoint.Angle = angle;
		}
	}

	public void SetNowPoint(Vector3 position)
	{
		if(nowPoint != null)
		{
			nowPoint.Point = position;
		}
	}

	public Vector3 PointV3 { get { return (nowPoint.Point); } }

	public virtual AreaName HomeArea { get { return (AreaName.unknown); } }
	public virtual AreaName BedArea { get { return (HomeArea); } }

	/// <summary>
	/// Matches the home area itself. It also matches an area that IsHome2FArea accepts, when its
	/// enum name has the same length and the home's name ends in "1F" and both share the prefix
	/// before those last two characters.
	/// </summary>
	public bool TestHome(AreaName area)
	{
		AreaName home = HomeArea;
		if(!home.IsUnknown() && !area.IsUnknown())
		{
			if(home.IsEqual(area))
				return (true);
			// Only the prefix is compared; the last two characters of the target name are never
			// checked.
			if(AreaData.IsHome2FArea(area))
			{
				string homeName = home.ToString();
				string targetName = area.ToString();
				int length = homeName.Length;
				if(length > 2 && targetName.Length == length)
				{
					int ofs = length - 2;
					string floors = homeName.Substring(ofs);
					if(floors == "1F")
					{
						string homeKanri = homeName.Substring(0, ofs);
						string targetKanri = targetName.Substring(0, ofs);
						if(homeKanri.Equals(targetKanri))
							return (true);
					}
				}
			}
		}
		return (false);
	}

	public bool IsArrivedHome
	{
		get
		{
			return (TestHome(NowArea));
		}
	}

	// エリア移動時の疲労度変化
	private void updateAreaChangeFatigue()
	{
		// Runs after nowPoint already names the destination. Arriving home or at the thermae
		// clears all fatigue, while any other area removes half, rounded down: 15 becomes 8.
		int fatigueRest;
		if(NowArea == HomeArea || NowArea == AreaData.ThermaeArea)	// 自分の家か温泉ならゼロ回復おｋ
			fatigueRest = -NowFatigue;
		else	// 他の人の家または酒屋なら疲労度を半分回復
			fatigueRest = -(NowFatigue / 2);
		AddFatigue(fatigueRest);
	}

	public AreaName OldArea
	{
		get { return ((AreaName)saveOldArea); }
		set
		{ changeFlag = true; saveOldArea = (ushort)value; }
	}

	/// <summary>
	/// True only when this animal and the player both have a known previous area and this one was
	/// drawn at move time.
	/// </summary>
	public bool IsPlayersChase
	{
		get
		{
			if(!OldArea.IsUnknown() && WorldData.PlayerData != null && !WorldData.PlayerData.OldArea.IsUnknown())
			{
				if(IsOldView)
					return (true);
			}
			return (false);
		}
	}

	/// <summary>
	/// Places the animal without the NowArea setter's extra steps: no fatigue change, no view
	/// removal and no OldView handling, but it still updates traffic, registers in the current area
	/// list and clears dungeon state for humans.
	/// </summary>
	public void InitNowArea(AreaName area)
	{
		AreaName fromArea = NowArea;
		OldArea = fromArea;
		nowPoint = new GamePoint(area);
		SetIdle(IdleCode.Standing);
		WorldData.UpdateAreaTraffic(fromArea, nowPoint.Area);
		WorldData.AppendCurrentAreaAnimals(this);
		IsAlreadyPos = false;

		if(IsHuman)
		{
			HumanData human = GetHuman;	// 乗っ取られるエリアは
			human.ClearOutDungeon();
		}
	}

	// 現在エリア変更（代入が最も簡単）
	public AreaName NowArea
	{
		get { return (nowPoint == null ? AreaName.unknown : nowPoint.Area); }
		// Assigning the current enabled area does nothing. Every real move records OldArea,
		// cancels any motion, refreshes area registration and fatigue, and sets flags that tell
		// InitializeCurrentPoint to pick a new spot.
		set
		{
			AreaName fromArea = NowArea;
			if(fromArea.IsEnable() && fromArea.IsEqual(value))
			{
			}
			else
			{
				// A PvP-enemy human who is not hidden is hidden in place instead of moving; since
				// IsHide is then set, the next assignment goes through.
				if(IsHuman && IsEnemyPvP && !IsHide)
				{
					IsHide = true;	// スパイ人間がプレイヤーにその場バレする
					return;
				}
				// Captured before nowPoint changes because IsActive compares areas, so it reflects
				// the area being left.
				bool wasActive = IsActive;
				OldArea = fromArea;
				CancelWorkingMotion();
				actionData.ClrOldAction();
				// 入力内容情報を更新
				if(IsHide || IsActive || IsPlayer)
				{
					// Removal happens while the animal is still in the old area, so the lists and
					// view it is taken from are the old area's.
					WorldData.DeleteCurrentAreaAnimals(this);
					WorldData.EraseAnimalView(this);
				}
				// A new GamePoint has no position, so the old coordinates are not carried into the
				// new area.
				nowPoint = new GamePoint(value);
				AreaName nowArea = nowPoint.Area;
				updateAreaChangeFatigue();
				SetIdle(IdleCode.Standing);
				WorldData.UpdateAreaTraffic(fromArea, nowArea);
				// Hidden animals are never added to the current area list.
				if(!IsHide)
				{
					if(IsActive || IsPlayer)
					{
						WorldData.AppendCurrentAreaAnimals(this);
					}
				}
				// 再リアライズように現在地を変更する
				if(IsActive || wasActive)
					IsOldView = true;
				else
					IsOldView = false;
				// Cleared so that InitializeCurrentPoint chooses a fresh position in the new area.
				IsAlreadyPos = false;

				if(IsHuman)
				{
					HumanData nowHuman = GetHuman;	// このメソッドは復活時に使ったりするので直接書き換えることもある
					nowHuman.ClearOutDungeon();
					if(IsPlayer)
					{
						if(nowArea.IsEqual(AreaName.area_reference))
							WorldData.Achievement.SetComplete(AchievementData.Kind.FirstDataRoom);
						else
						if(nowArea.IsEqual(AreaName.area_reference2))
							WorldData.Achievement.SetComplete(AchievementData.Kind.FirstAquarium);
					}
					else
					if(!nowHuman.TestHome(OldArea) && nowHuman.TestHome(nowArea))
					{
						// Runs only for a non-player who has just come home from elsewhere: a
						// married one clears the talk mark for the spouse, a child for each
						// parent, and anyone else for a random friend.
						if(nowHuman.IsMarriaged)	// 結婚しているPCと今日も話していない場合、奥さん or 旦那と話して部屋に帰れ
						{
							HumanData m = nowHuman.GetHusband;
							if(m != null)
								nowHuman.ClearTodayTalkMark(m);
						}
						else
						if(nowHuman.IsChild)
						{
							ProfileData mother = nowHuman.Profile.Mother;
							if(mother != null)
								nowHuman.ClearTodayTalkMark(mother.LifeData);
							ProfileData father = nowHuman.Profile.Father;
							if(father != null)
								nowHuman.ClearTodayTalkMark(father.LifeData);
						}
						else	// お家に帰ったらランダムな相手と話してない登録を外す
							nowHuman.ClearTodayTalkMarkRandom();
					}
				}
			}
		}
	}

	/// <summary>
	/// Clears any battle this animal is in and ends its dungeon run if the party is finished. For
	/// the player it also moves on a talk partner left on an entrance, then changes area and loads
	/// the scene when needed.
	/// </summary>
	public void ChangeCurrentArea(AreaName area, bool sceneChange = true)
	{
		BattleData dun = WorldData.ScanBattleByAnimalID(animalId);
		if(dun != null)
		{
			WorldData.RemoveBattle(dun.BattleId);
		}
		// The party is asked to end first, and the flag is cleared only when that reports a dead
		// end.
		if(IsDungeon && WorldData.DungeonPartys.DeadEnd(AnimalId))
			SetDungeonFlag(false);
		if(IsPlayer)
		{
			AnimalData curTalkMob = actionData.TalkTarget;
			// A talk target of the player still standing in an entrance area is resumed and, when
			// a destination is found, moved on so it does not stay in the doorway.
			if(curTalkMob != null && !curTalkMob.IsPlayer && AreaData.IsEntranceArea(curTalkMob.NowArea))
			{	// ドアのエリア上にプレイヤーと親しい相手が居残った
				if(curTalkMob.IsStoppedWalk)
					curTalkMob.ResumeWalk();

				AreaName area2 = AreaName.unknown;
				// Only date chasers get a destination. If on the same line as their partner, the
				// partner steps toward its goal and both go there; if split across areas, they
				// join the partner; without a usable partner they head toward their own goal or
				// else home.
				if(curTalkMob.IsHuman && curTalkMob.GetHuman.IsDateChaser)
				{
					HumanData couple = curTalkMob.GetHuman.GetActiveCouple;
					if(couple != null && !couple.IsPlayer)
					{
						if(couple.IsStoppedWalk)
							couple.ResumeWalk();
						// Partners talking on the same line step together into the adjoining area
						// on the way to the partner's goal.
						if(couple.NowArea.IsEqual(curTalkMob.NowArea))
						{	// 線の上に居座って話している同士
							if(!couple.NowArea.IsEqual(couple.GoalArea))	// 今居るエリアと向かいたいエリアが違う場合
							{
								area2 = LinkAreaData.Adjoin(couple.NowArea, couple.GoalArea);	// 向かいたいエリア側に進め
								if(area2.IsEnable())
									couple.ChangeCurrentArea(area2); // エリア移動
							}
						}
						else
						{	// エリアをまたいで話している同士
							area2 = couple.NowArea;	// まだ居るエリア側に進め
						}
					}
					else
					{
						if(!curTalkMob.NowArea.IsEqual(curTalkMob.GoalArea))
						{	// 今居るエリアと向かいたいエリアが違う場合
							area2 = LinkAreaData.Adjoin(curTalkMob.NowArea, curTalkMob.GoalArea);	// 向かいたいエリア側に進め
						}
						if(!area2.IsEnable())
							area2 = curTalkMob.HomeArea;	// パートナーと家向かって
					}
				}
				// A talk target that is not a date chaser keeps area2 unknown, so it only resumes
				// walking.
				if(area2.IsEnable())	// 残っていたモブはnoselやbridgeに入る
					curTalkMob.ChangeCurrentArea(area2);	// エリア移動
			}
		}
		NowArea = area;
		if(IsPlayer && sceneChange)
		{
			// Scene names match the AreaName text, so the scene reloads only when it differs from
			// the destination.
			if(!UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.Equals(area.ToString()))
			{
				WorldData.ResetWaitDraw();
				WorldData.SaveCurrentAreaName(area);
				WorldData.LoadCurrentAreaScene();
			}
		}
		countRescue = 0;
	}

	/// <summary>
	/// Ends any date and dungeon run, moves the animal when the area differs, and resets its action
	/// unless it is held at home. A non-standing animal is then either left to walk back from where
	/// it fell or snapped to its own position.
	/// </summary>
	public void EventWarp(AreaName area)
	{
		HumanData human = GetHuman;

		if(human != null && human.IsDate)
		{
			HumanData.CoupleDate couple = human.TodayDate;
			if(couple != null)
			{
				TalkData.ExitDate(human, couple.Data, false);
			}
		}
		if(IsDungeon)
		{
			WorldData.DungeonPartys.DeadEnd(AnimalId);
			SetDungeonFlag(false);
		}
		if(!NowArea.IsEqual(area))
		{
			ChangeCurrentArea(area);
			// OldArea is set to the destination itself right after the move.
			OldArea = area;
			if(human == null || !human.IsHomeRestraint)
				ResetAction();
		}
		if(!IsStanding)
		{	// 復帰先での立ち位置を見つける
			// At home and in the listed areas the animal keeps its position and is shown walking
			// back from where it fell.
			if(human != null && (human.IsArrivedHome || area.IsEqual(AreaName.area_classroom) || area.IsEqual(AreaName.area_tavern1) || area.IsEqual(AreaName.area_altar) || area.IsEqual(AreaName.area_thrones)))
				return;     // 気絶した位置から歩いて帰る描写を行う地点
			if(human != null)
			{
				Human view = human.HumanObject;
				if(view != null)
					view.PlayerMove(view.transform.position);
			}
		}
	}

	// 出発した場所だけ通常のエリア移動と異なる座標指定ができる
	public GamePoint InitializeCurrentPoint(AreaName area)
	{
		// Chooses a spawn point in priority order: an already fixed spot, the date partner, a free
		// bed or chair, the door from the previous area, the player's warp entrance, a random
		// Purpose or entrance object, and finally the origin.
		if(nowPoint == null)
			return (null);
		// An animal registered elsewhere gets a position only when the player is in the requested
		// area; otherwise null is returned and nothing is changed.
		if(NowArea.IsUnknown() || !NowArea.IsEqual(area))
		{
			if(!WorldData.PlayerData.NowArea.IsEqual(area))
				return (null);	// 生成意図が無い場面なので座標を決めてはいけない（いつか後方互換処理で復元で使うかも）
			saveOldArea = 0;	// 外で生まれたNPCが降ってきた時
		}
		// Monsters never get a position here.
		if(IsMonster)
		{
			return (null);
		}
		if(IsAlreadyPos)
		{	// 自分から動かないので現在地情報は有効
			Vector3 v3 = nowPoint.Point;
			// A saved position with any NaN axis is discarded and a new one is chosen; a valid one
			// is reused only while standing.
			if(!float.IsNaN(v3.x) && !float.IsNaN(v3.y) && !float.IsNaN(v3.z))
			{
				if(IsStanding)
					return (nowPoint);
			}
			else
				IsAlreadyPos = false;
		}
		bool hit = false;
		if(IsHuman)
		{
			HumanData human = GetHuman;
			if(human != null)
			{
				HumanData couple = human.GetActiveCouple;
				if(couple != null)
				{
					// Used only when the two form a leader-and-chaser pair pointing at each other
					// and the partner is drawn in the same area.
					if((human.IsDateChaser && couple.IsDateLeader) || (human.IsDateLeader && couple.IsDateChaser))
					{
						if(couple.GetActiveCouple.ManId == human.ManId && area.IsEqual(couple.NowArea) && couple.IsView)
						{	// 恋人同士は近くで話しかける
							SetNowPoint(GetObjectPosition(couple.ViewObject.gameObject), couple.NowPoint.Angle);
							hit = true;
						}
					}
				}
			}
		}
		// 眠い時はベッドを探す
		if(IsSleeping)
		{
			// IdleCode holds a single value, so at most one of the bed and chair searches runs.
			// Each claims the nearest free spot by setting StayCharacter.
			if(IsHuman)
			{
				var chairs = findNearChairOrBed(WorldData.Tag.Bed);
				if(chairs != null)
				{
					foreach(GameObject chair in chairs)
					{
						ZoneBed bed = chair.GetComponent<ZoneBed>();
						if(bed != null && bed.IsStayCharacter == false)
						{
							bed.StayCharacter = ViewObject;
							Transform sitmarker = bed.SleepMarker;
							if(sitmarker != null)
							{
								SetNowPoint(sitmarker.position, sitmarker.eulerAngles);
								hit = true;
								break;
							}
						}
					}
				}
			}
			else
			if(IsImu)
			{
				var chairs = findNearChairOrBed(WorldData.Tag.ImuBed);
				if(chairs != null)
				{
					foreach(GameObject chair in chairs)
					{
						Zone bed = chair.GetComponent<Zone>();
						if(bed != null && bed.IsStayCharacter == false)
						{
							bed.StayCharacter = ViewObject;
							SetNowPoint(bed.transform.position, bed.transform.eulerAngles);
							hit = true;
							break;
						}
					}
				}
			}
		}
		// 座ってる時はイスを探す
		if(IsSitting)
		{
			// The chair search runs even after a partner position was found, so a seat found here
			// replaces it.
			var chairs = findNearChairOrBed(WorldData.Tag.Chair);
			if(chairs != null)
			{
				foreach(GameObject chair in chairs)
				{
					ZoneChair zone = chair.GetComponent<ZoneChair>();
					if(zone != null && zone.IsStayCharacter == false)
					{
						zone.StayCharacter = ViewObject;
						Transform sitmarker = zone.SitDownMarker;
						if(sitmarker != null)
						{
							SetNowPoint(sitmarker.position, sitmarker.eulerAngles);
							hit = true;
							break;
						}
					}
				}
			}
		}

		#region 扉利用
		// The door search runs only when no spot was found yet and the animal was drawn when it
		// moved, so it enters through the door it came from.
		if(OldArea.IsEnable() && IsOldView && !hit)
		{
			foreach(var obj in WorldData.FindEntranceObjects())
			{
				var entrance = obj.GetComponent<ZoneEntrance>();
				if(entrance != null)
				{
					AreaName link = entrance.LinkAreaName;
					AreaName from = OldArea;
					if(IsPlayer)
					{	// プレイヤーがエリア移動した時ドアの外（間に挟まってる）で他キャラから話される妨害を防ぐ
						// The else belongs to the inner if, so both branches need link to be an
						// entrance area. A player coming from a home, a public space or the tavern
						// is placed at that entrance door instead.
						if(AreaData.IsEntranceArea(link))
						if(AreaData.IsHomeArea(from))
						{
							if(link.IsEqual(AreaData.GetAreaLinkEntrance(from)))
								from = link;
						}
						else
						if(AreaData.IsPublicSpaceArea(from) || from == AreaName.area_tavern1)
						{
							if(link.IsEqual(AreaData.GetAreaLinkEntrance(NowArea)))
								from = link;
						}
					}
					// Compares the door's target area with the area left, after the player
					// adjustment above.
					if(link.IsEqual(from))	// 最終エリアにドアが繋がっていたら、出発時はそのドア位置から話しかける
					{
						SetNowPoint(GetObjectPosition(obj), entrance.transform.eulerAngles);
						hit = true;
						break;
					}
				}
			}
		}
		#endregion
		#region プレイヤードア出待ち
		if(!hit && IsPlayer)
		{
			// Used only for the player when no earlier rule matched.
			GameObject door = WorldData.FindWithTag(WorldData.Tag.EntranceWarp);
			if(door != null)
			{
				ZoneEntrance entrance = door.GetComponent<ZoneEntrance>();
				if(entrance != null)
				{
					SetNowPoint(GetObjectPosition(door), entrance.transform.eulerAngles);
					hit = true;
				}
			}
		}
		#endregion

		if(!hit)
		{
			// Purpose-tagged objects are preferred; entrance objects are the backup, and one is
			// picked at random.
			GameObject[] objs = WorldData.FindGameObjectsWithTag(WorldData.Tag.Purpose);
			if(objs == null || objs.Length == 0)
				objs = WorldData.FindEntranceObjects();
			if(objs != null && objs.Length > 0)
			{
				GameObject obj = objs[UnityUtility.RangeRandom(0, objs.Length)];
				if(obj != null)
				{
					SetNowPoint(GetObjectPosition(obj), obj.transform.eulerAngles);
					hit = true;
				}
			}
		}
		// Placed at the origin so the animal can still be found when drawn.
		if(!hit)
			SetNowPoint(Vector3.zero, Vector3.zero);	// 最悪何処かでスポーンされてしまったとしても描画で捜せるように
		// Marks the spot as chosen and makes the current area the previous one, so the door rule
		// does not run again on the next call.
		IsAlreadyPos = true;
		OldArea = area;
		return (nowPoint);
	}

	/// <summary>
	/// Returns every object with the tag, nearest first, or null when the search returns null.
	/// </summary>
	private List<GameObject> findNearChairOrBed(WorldData.Tag tag)
	{
		GameObject[] chairs = WorldData.FindGameObjectsWithTag(tag);
		if(chairs != null)
		{
			List<GameObject> chairList = new List<GameObject>(chairs);
			// The distance difference is scaled by 1000 and truncated, so objects less than a
			// millimetre apart in distance compare as equal.
			chairList.Sort((x,y) =>
				((int)((Vector3.Distance(NowPoint.Point, x.transform.position) - Vector3.Distance(NowPoint.Point, y.transform.position)) * 1000.0f)));
			return (chairList);
		}
		return (null);
	}

	// エリア移動先が決まっている状態
	public AreaName GoalArea
	{
		get
		{
			// A date leader always reports its action's target. Others report their current area
			// once the action is finished or unknown, and a date chaser with a partner reports the
			// partner's area.
			if(!(IsHuman && GetHuman.IsDateLeader))
			{
				if(actionData.IsFinished || actionData.IsUnknown)
					return (NowArea);
				if(IsHuman && GetHuman.IsDateChaser)
				{
					HumanData couple = GetHuman.GetActiveCouple;
					if(couple != null)
						return (couple.NowArea);
				}
			}
			return (actionData.TargetArea);
		}
	}

	public string GoalAreaName { get { return (AreaData.GetAreaName(GoalArea)); } }

	#region Tribe
	public TribeCode Tribe
	{
		get{ return ((TribeCode)(tribe)); }
		set
		{ changeFlag = true; tribe = (byte)value; }
	}
	#endregion
	#endregion

	#region Action
	/// <summary>
	/// Cancels any running motion and replaces actionData; it always returns true. Talk actions use
	/// the target-only constructor and ignore def.
	/// </summary>
	protected bool setActionData(ActionData.ActionCode act, AnimalData mob, AreaName def = AreaName.unknown)
	{
		// The check is on mob, the target, not on this animal, and only Wheat and Vegetable are
		// swapped for Fishing.
		if(mob.IsHuman && mob.GetHuman.IsTraveler)
		{	// 大陸製がやれない行動はサイズや慣れで不可能なので動作を切り替える
			switch(act)
			{
			case ActionData.ActionCode.Wheat:
			case ActionData.ActionCode.Vegetable:
				act = ActionData.ActionCode.Fishing;
				break;
			}
		}
		changeFlag = true;
		CancelWorkingMotion();
		if(act != ActionData.ActionCode.Talk)
		{
			// On harvest days an adult non-player human going fishing without any of item 410 gets
			// five during the competition, or else tries a random shop purchase.
			if(!IsPlayer && IsHuman && GetHuman.IsAdult && act == ActionData.ActionCode.Fishing && WorldData.SaveData.Today.IsHarvestDay)
			{
				uint checker = 410;
				HumanData huma = GetHuman;
				if(huma != null && huma.CountItem(checker) <= 0)
				{
					if(WorldData.SaveData.Today.IsFishingCompetition)
					{
						huma.AddItem(checker, 5);
					}
					else
					if(ShopData.ChoiceRandomAndBuy(huma, 3, 1) != null)
					{}
				}
			}
			// The previous action is dropped here with no cleanup of its own; CancelWorkingMotion
			// above has already ended any motion.
			actionData = new ActionData(act, mob, def);
		}
		else
		{
			actionData = new ActionData(mob);
		}
		return (true);
	}

	/// <summary>
	/// Fails for a non-player without the dungeon license for the goal, leaving the current action
	/// untouched.
	/// </summary>
	protected bool setActionData(AreaName goal)
	{
		if(!IsPlayer && !AreaData.TestDungeonLicense(this, goal, true))
			return (false);
		if(IsHuman && !IsPlayer)
		{
			HumanData human = GetHuman;
			// A non-player human heading home outside a date or dungeon updates the leader's house
			// first.
			if(human.TestHome(goal) && !human.IsDate && !human.IsDungeon)
				human.ChangeLeadersHouseByGoHome();
		}
		changeFlag = true;
		CancelWorkingMotion();
		actionData = new ActionData(goal);
		return (true);
	}

	protected bool setActionData(ActionData.ActionCode act, AreaName goal)
	{
		changeFlag = true;
		CancelWorkingMotion();
		actionData = new ActionData(act, goal);
		return (true);
	}
	#endregion

	#region Posture
	protected IdleCode idleCondition
	{
		get{ return ((IdleCode)(idle)); }
		set
		{
			idle = (byte)value;
			changeFlag = true;
		}
	}

	// 何かの上に乗ってる状態の取得（NPCは子供じゃなければ乗ることが無いので常に流れて来るのは直立）
	public IdleCode GetIdle()
	{
		return(idleCondition);
	}

	// 何かの上に乗っている状態の指示
	public virtual void SetIdle(IdleCode idle)
	{
		idleCondition= idle;
	}
	public virtual bool IsStanding { get { return(idleCondition == IdleCode.Standing); } }
	public virtual bool IsSitting { get { return(idleCondition == IdleCode.Sitting); } }
	public virtual bool IsSleeping { get { return(idleCondition == IdleCode.Sleeping); } }
	#endregion

	#region Motion
	/// <summary>
	/// Indexed by WorkingMotions value, so entries must stay in the enum's order; both have 19
	/// members and None maps to null.
	/// </summary>
	[NonSerialized]
	private static readonly string[] workMotionName = new string[]{
		null,
		"work_top",
		"work_middle",
		"work_bottom",
		"mining",
		"fishing_start",
		"fishing_Success",
		"fishing_great_Success",
		"kegari",
		"kegari_monster",
		"sitdown",
		"sleep",
		"item_put",
		"stand_eat",
		"sitdown_eat",
		"hug_baby",
		"item_pickup",
		"check",
		"notice",
	};

	public bool IsHugBabyMotion
	{
		get { return (currentMotion == WorkingMotions.HugBaby); }
	}

	public static string GetWorkMotionName(WorkingMotions motion)
	{
		return (workMotionName[(int)motion]);
	}
	/// <summary>
	/// True only while the animal is drawn in the player's area, its action is in the
	/// working-motion state and fewer than five real seconds have passed. Once timed out, reading
	/// this ends the motion.
	/// </summary>
	public bool IsWorkingMotion
	{
		get
		{
			if(IsView && WorldData.PlayerData.NowArea.IsEqual(NowArea) && actionData.IsWorkingMotion)
			{
				float timeCount = Time.realtimeSinceStartup;
				// Realtime ignores time scale, so pausing game time does not stretch the limit.
				if(timeCount - safeMotionBegTime < workingMotionTimeoutLimit)
					return (true);
				if(currentMotion != WorkingMotions.None)
					EndWorkingMotion();
			}
			return (false);
		}
	}
	/// <summary>
	/// Does nothing when no motion is running. Otherwise it finishes the action where allowed, runs
	/// follow-ups for non-player humans, and calls the view's end handler chosen by the saved
	/// action code.
	/// </summary>
	public void EndWorkingMotion()
	{
		if(currentMotion == WorkingMotions.None)
			return;
		// The state is copied and cleared before any handler runs, so a handler that calls back in
		// returns at once.
		object endWorkingMotionParam = this.endWorkingMotionParam;
		WorkingMotions curMot = currentMotion;
		ActionData.ActionCode actCod = saveActionCode;
		this.endWorkingMotionParam = null;
		currentMotion = WorkingMotions.None;
		saveActionCode = ActionData.ActionCode.None;
		// Date actions never finish here. For a non-player, a motion saved as Bathing ends the
		// action only when the current action is still Bathing.
		if(actionData.Action != ActionData.ActionCode.DateLead
		&& actionData.Action != ActionData.ActionCode.DateChase
		&& (IsPlayer || actionData.Action == ActionData.ActionCode.Bathing || actCod != ActionData.ActionCode.Bathing))
		{
			actionData.SetFinish();
		}

		// Only drawn humans get view cleanup; for other tribes the motion state is just cleared.
		if(IsView && IsHuman)
		{
			Human view = (Human)ViewObject;
			if(IsHuman && !IsPlayer)
			{
				switch(curMot)
				{
				case WorkingMotions.SitDown:
					if(actionData.Action == ActionData.ActionCode.PutFoodHome || actionData.Action == ActionData.ActionCode.PutFoodTavern)
					{
						GetHuman.StartEatFoodTable();
						view.ZoneAction(WorldData.Tag.Table);
					}
					break;
				case WorkingMotions.SitDownEat:
					GetHuman.GoHome();
					break;
				}
			}
			// Each case casts the stored payload to what that action passed to SetWorkingMotion; a
			// mismatched payload type throws InvalidCastException.
			switch(actCod)
			{
			case ActionData.ActionCode.Fishing:
				view.EndFishing((FishingData)endWorkingMotionParam);
				break;
			case ActionData.ActionCode.Milking:
				view.EndMilking((ItemData)endWorkingMotionParam);
				break;
			case ActionData.ActionCode.Brushing:
				view.EndBrushing();
				break;
			case ActionData.ActionCode.Shearing:
				view.EndShearing((MofuData)endWorkingMotionParam);
				break;
			case ActionData.ActionCode.SitDown:
				view.EndChairAction();
				break;
			case ActionData.ActionCode.Sleep:
				view.EndBedAction();
				break;
			case ActionData.ActionCode.ItemGet:
				view.EndItemGetMotion((ItemData)endWorkingMotionParam);
				break;
			case ActionData.ActionCode.PickFree:
				view.EndPlantAction();
				break;
			case ActionData.ActionCode.Herb:
				view.EndHerbAction();
				break;
			case ActionData.ActionCode.Mine:
				view.EndMineAction();
				break;
			case ActionData.ActionCode.StarFlower:
				view.EndStarFlowerAction();
				break;
			case ActionData.ActionCode.Shed:
				view.EndFeedAction();
				break;
			case ActionData.ActionCode.Fodder:
				view.EndFodderAction();
				break;
			case ActionData.ActionCode.Wheat:
				view.EndWheatAction();
				break;
			case ActionData.ActionCode.Vegetable:
				view.EndVegetableAction();
				break;
			case ActionData.ActionCode.Garden:
				view.EndGardenAction();
				break;
			case ActionData.ActionCode.Atrium:
				view.EndAtriumAction();
				break;
			case ActionData.ActionCode.Tropical:
				view.EndTropicalAction();
				break;
			case ActionData.ActionCode.NormalDelivery:
				if(endWorkingMotionParam != null)
					view.EndDeliveryAction((ItemData)endWorkingMotionParam);
				break;
			case ActionData.ActionCode.StockCraft:
				view.EndBlastFurnaceAction();
				break;
			case ActionData.ActionCode.MatureCheese:
				view.EndMatureCheeseAction();
				break;
			case ActionData.ActionCode.ExtractPerfume:
				view.EndExtractPerfumeAction();
				break;
			case ActionData.ActionCode.Fruit:
				view.EndFruitAction();
				break;
			case ActionData.ActionCode.Loom:
			case ActionData.ActionCode.MakeCraft:
			case ActionData.ActionCode.Kitchen:
			case ActionData.ActionCode.MakeMedicine:
			case ActionData.ActionCode.MakePerfume:
				view.EndKitchenAction((ItemData)endWorkingMotionParam);
				break;
			case ActionData.ActionCode.MakeCheese:
				view.EndMakeCheeseAction((ItemData)endWorkingMotionParam);
				break;
			case ActionData.ActionCode.Basket:
				view.EndBasketAction();
				break;
			case ActionData.ActionCode.StockApple:
				view.EndStockAppleAction();
				break;
			case ActionData.ActionCode.Granary:
				view.EndGranaryAction();
				break;
			case ActionData.ActionCode.FarmTable:
				view.EndFarmTableAction();
				break;
			case ActionData.ActionCode.EatFoodTable:
				view.EndTableAction();
				break;
			case ActionData.ActionCode.Bathing:
				view.EndBathingAction();
				break;
			case ActionData.ActionCode.EatLunch:
				view.EndEatLunchAction();
				break;
			case ActionData.ActionCode.HugBaby:
				view.EndHugBabyAction((Human)endWorkingMotionParam);
				break;
			case ActionData.ActionCode.SaleBazaar:
				view.EndSaleBazaarAction();
				break;
			case ActionData.ActionCode.PutItem:
				view.EndPutItemAction((DropData.DropInfo)endWorkingMotionParam);
				break;
			case ActionData.ActionCode.Smith:
				view.EndSmithAction();
				break;
			case ActionData.ActionCode.PickupItem:
				view.EndDropItemAction((GameObject)endWorkingMotionParam);
				break;
			case ActionData.ActionCode.Interior:
				view.EndInteriorAction();
				break;
			}
		}
	}

	/// <summary>
	/// Acts only when IsWorkingMotion holds, so a timed-out or hidden motion is not replayed as
	/// stand.
	/// </summary>
	public void CancelWorkingMotion()
	{
		if(actionData != null && IsView && IsWorkingMotion)
		{
			EndWorkingMotion();
			currentMotion = WorkingMotions.None;
			ViewObject.AnimatorPlay("stand");
		}
	}

	/// <summary>
	/// Ends any earlier motion, stops walking, records the start time and plays the animation.
	/// Without a view, or with None, the action just finishes.
	/// </summary>
	public void SetWorkingMotion(WorkingMotions motion, object param = null, ActionData.ActionCode act = ActionData.ActionCode.None)
	{
		if(IsView && motion != WorkingMotions.None)
		{
			EndWorkingMotion();
			StopWalk();
			safeMotionBegTime = Time.realtimeSinceStartup;
			// With no explicit code the current action is saved, and that choice decides which end
			// handler runs later.
			if(act == ActionData.ActionCode.None)
				saveActionCode = actionData.Action;
			else
				saveActionCode = act;
			currentMotion = motion;
			endWorkingMotionParam = param;
			ViewObject.AnimatorPlay(GetWorkMotionName(motion));
			actionData.SetWorkingMotion();
		}
		else
		{
			actionData.SetFinish();
		}
	}
	#endregion

	#region Equipment
	public int GetChangeBagChecker { get { return (changeBagChecker); } }

	/// <summary>
	/// The player's weapon comes from User.EquippedWeapon; equipWeapon applies only to others.
	/// </summary>
	public WeaponData Weapon
	{
		get
		{
			if(IsPlayer)
				return (User.EquippedWeapon);
			return (equipWeapon);
		}
	}

	public uint WeaponId
	{
		get
		{
			WeaponData weapon = Weapon;
			return (!weapon.IsExist ? 0 : weapon.WeaponId);
		}
	}

	// この人が持っている武器かどうかの確認weaponがnullならtrue
	public bool IsHaveWeapon(uint weaponId)
	{
		// A zero id returns false. The player is checked against the whole owned list, others only
		// against the equipped weapon.
		if(weaponId != 0)
		{
			if(IsPlayer)
			{
				if(User.Weapon != null)
					return (User.Weapon.FindIndex(f => f.WeaponId == weaponId) >= 0);
			}
			else
				return (equipWeapon.WeaponId == weaponId);
		}
		return (false);
	}

	public bool AddWeapon(uint weaponId)
	{
		return (weaponId > 0 && AddWeapon(new WeaponData(weaponId, 0)));
	}

	/// <summary>
	/// Rejects missing weapons and ones already owned. The player's list grows and is saved; a
	/// non-player takes the weapon if it has none, otherwise keeps the better of the two.
	/// </summary>
	public bool AddWeapon(WeaponData weapon)
	{
		if(weapon.IsExist && !IsHaveWeapon(weapon.WeaponId))
		{
			if(IsPlayer)
			{
				// The list is created on first use.
				if(User.Weapon == null)
					User.Weapon = new List<WeaponData>();
				User.Weapon.Add(weapon);
				// If nothing is equipped after adding, the new weapon is flagged equipped and
				// written back over the last element.
				if(weapon.IsEquipped)
				{
					foreach(WeaponData w in User.Weapon)
						w.SetEquipped(false);
				}
				else
				if(User.Weapon.FindIndex(f => f.IsEquipped) < 0)
				{	weapon.SetEquipped(true);
					User.Weapon[User.Weapon.Count - 1] = weapon;	// the list holds a copy of the struct
				}
				UserWeaponWriteRequest.SaveWeapon();

				// ○縛りプレイ系成し遂げ
				switch(weapon.WeaponId)
				{
				case 160:
				case 360:
				case 560:
					WorldData.Achievement.SetComplete(AchievementData.Kind.FangoWeapon);
					break;
				case 161:
				case 361:
				case 561:
					WorldData.Achievement.SetComplete(AchievementData.Kind.VolgoWeapon);
					break;
				}
			}
			else
			{
				// A two-item list lets AutoEquipWeapon compare the current weapon with the new
				// one.
				var wList = new List<WeaponData>();
				if(equipWeapon.IsExist == false)
					equipWeapon = weapon;	// プレイヤー以外で武器が一つもない場合は自動で装備になる
				else
				{	// 複数あるなら一番いいやつを自動で選ぶ
					wList.Add(equipWeapon);
					wList.Add(weapon);
					AutoEquipWeapon(wList);
				}
			}
			changeFlag = true;
			changeBagChecker++;
			return (true);
		}
		return false;
	}

	/// <summary>
	/// The player's weapon is marked for deletion and saved rather than taken off the list, and
	/// changeFlag is left alone. A non-player loses its weapon only when the id matches.
	/// </summary>
	public bool RemoveWeapon(uint weaponId)
	{
		if(IsPlayer)
		{
			if(User.Weapon != null && User.Weapon.Count > 0)
			{
				int index = User.Weapon.FindIndex(w => w.WeaponId == weaponId);
				if(index >= 0)
				{
					WeaponData wd = User.Weapon[index];
					// The element is copied out, marked and stored back so the list holds the
					// marked value.
					wd.SetDeleteMark();
					User.Weapon[index] = wd;
					UserWeaponWriteRequest.SaveWeapon();
					return (true);
				}
			}
		}
		else
		if(equipWeapon.IsExist && equipWeapon.WeaponId == weaponId)
		{
			equipWeapon = WeaponData.None;
			changeFlag = true;
			return (true);
		}
		return (false);
	}

	public void RemoveWeaponAll()
	{
		if(!IsPlayer)
		{
			if(equipWeapon.IsExist)
			{
				equipWeapon = WeaponData.None;
				changeFlag = true;
			}
		}
	}

	/// <summary>
	/// Skips ids already owned and returns true only when at least one was added. For non-players
	/// IsHaveWeapon checks just the equipped id, and the best of the new weapons is compared with
	/// it.
	/// </summary>
	public bool AddWeapons(List<uint> weaponIds)
	{
		if(weaponIds != null && weaponIds.Count > 0)
		{
			int count = 0;
			if(IsPlayer)
			{
				foreach(uint id in weaponIds)
				{
					if(!IsHaveWeapon(id))
					{
						if(User.Weapon == null)
							User.Weapon = new List<WeaponData>();
						User.Weapon.Add(new WeaponData(id, 0));
						count++;
					}
				}
				if(count > 0)
					UserWeaponWriteRequest.SaveWeapon();
			}
			else
			{
				List<WeaponData> wds = null;
				foreach(uint id in weaponIds)
				{
					if(!IsHaveWeapon(id))
					{
						if(wds == null)
							wds = new List<WeaponData>();
						wds.Add(new WeaponData(id, 0));
						count++;
					}
				}
				if(count > 0)
					AutoEquipWeapon(wds);
			}
			if(count > 0)
			{
				changeBagChecker += count;
				changeFlag = true;
				return (true);
			}
		}
		return (false);
	}

	/// <summary>
	/// Starts from the current weapon and prefers higher Rarity, then Power, then Level. On a full
	/// tie with a different attribute, a human keeps the current best if its attribute suits the
	/// company or best stat; non-humans keep it. Returns true only when the choice changed.
	/// </summary>
	public bool AutoEquipWeapon(List<WeaponData> weapons)
	{
		if(weapons != null)
		{
			WeaponData now = Weapon;
			WeaponData best = now;
			foreach(WeaponData you in weapons)
			{
				if(!best.IsExist)
					best = you;
				else
				{
					// A lower Rarity loses at once, even if Power or Level is higher.
					if(you.Rarity < best.Rarity)
						continue;
					if(you.Rarity == best.Rarity)
					{
						if(you.Power < best.Power)
							continue;
						if(you.Power == best.Power)
						{
							if(you.Level < best.Level)
								continue;
							if(you.Level == best.Level)
							{
								if(you.Attribute == best.Attribute)
									continue;
								// Knights prefer Slash, Strikers Blow and Gunners Shoot; others
								// use Best3S, mapping Agility to Slash, Strength to Blow and
								// Spirit to Shoot. If the current best has the preferred attribute
								// it stays, otherwise the candidate takes over.
								HumanData human = GetHuman;
								if(human != null)
								{
									switch(human.Company)
									{
									case HumanData.Group.Knight:
										if(best.Attribute == WeaponAttribute.Slash)
											continue;
										break;
									case HumanData.Group.Striker:
										if(best.Attribute == WeaponAttribute.Blow)
											continue;
										break;
									case HumanData.Group.Gunner:
										if(best.Attribute == WeaponAttribute.Shoot)
											continue;
										break;
									default:
										switch(Best3S)
										{
										case ParamCode.Agility:
											if(best.Attribute == WeaponAttribute.Slash)
												continue;
											break;
										case ParamCode.Strength:
											if(best.Attribute == WeaponAttribute.Blow)
												continue;
											break;
										case ParamCode.Spirit:
											if(best.Attribute == WeaponAttribute.Shoot)
												continue;
											break;
										}
										break;
									}
								}
								else
									continue;
							}
						}
					}
				}
				best = you;
			}
			// Nothing changes when the best is the weapon already held.
			if(best.IsExist)
			{
				if(!now.IsExist || now.WeaponId != best.WeaponId)
				{
					// For the player only the equipped flags change; for others the choice is
					// stored in equipWeapon.
					if(IsPlayer)
					{
						if(best.IsExist)
						{
							best.SetEquipped(true);
							if(now.IsExist)
								now.SetEquipped(false);
							changeFlag = true;
							return (true);
						}
					}
					else
					{
						equipWeapon = best;
						changeFlag = true;
						return (true);
					}
				}
			}
		}
		return (false);
	}

	public int WeaponPower(bool isEvent)
	{
		return(WeaponData.GetPower(Weapon, enchantData, isEvent));
	}

	public int WeaponDefense(bool isEvent)
	{
		return(WeaponData.GetDefense(Weapon, enchantData, isEvent));
	}

	public WeaponAttribute WeaponAttribute
	{
		get
		{
			WeaponData w = Weapon;
			if(w.IsExist)
				return (Weapon.Attribute);
			return (WeaponAttribute.None);
		}
	}

	public WeaponStance WeaponStance
	{
		get
		{
			WeaponData w = Weapon;
			if (w.IsExist)
				return(Weapon.Stance);
			return (WeaponStance.None);
		}
	}

	public virtual int WeaponLayer { get { return (0); } }

	/// <summary>
	/// The player gets a new array built from User.Skill, so changing it does not change the list;
	/// others get the stored array itself, which may be null.
	/// </summary>
	public SkillData[] Skills
	{
		get
		{
			if(IsPlayer)
			{
				if(User.Skill != null)
					return (User.Skill.ToArray());
			}
			else
				return (equipSkills);
			return (null);
		}
	}

	/// <summary>
	/// Returns the first skill matching attribute and slot, or SkillData.None. The player branch
	/// does not check IsExist, while the other branch does.
	/// </summary>
	private SkillData getSkill(WeaponAttribute attribute, SkillSlot slot)
	{
		if(IsPlayer)
		{
			if(User.Skill != null)
			{
				for(int i = 0; i < User.Skill.Count; i++)
				{
					if(User.Skill[i].WeaponAttribute == attribute)
					{
						if(User.Skill[i].Slot == slot)
							return (User.Skill[i]);
					}
				}
			}
		}
		else
		{
			if(equipSkills != null)
			{
				for(int i = 0; i < equipSkills.Length; i++)
				{
					if(equipSkills[i].IsExist && equipSkills[i].WeaponAttribute == attribute && equipSkills[i].Slot == slot)
						return (equipSkills[i]);
				}
			}
		}
		return (SkillData.None);
	}

	/// <summary>
	/// Uses the current weapon's attribute, so switching weapons switches the active skill set.
	/// </summary>
	public SkillData GetActiveSkill(SkillSlot slot)
	{
		if(slot == SkillSlot.None)
			return (SkillData.None);
		return (getSkill(WeaponAttribute, slot));
	}
	public SkillData Skill1 { get { return (GetActiveSkill(SkillSlot.Skill_1)); } }
	public SkillData Skill2 { get { return (GetActiveSkill(SkillSlot.Skill_2)); } }
	public SkillData Skill3 { get { return (GetActiveSkill(SkillSlot.Skill_3)); } }
	public SkillData Skill4 { get { return (GetActiveSkill(SkillSlot.Skill_4)); } }
	public SkillData Skill5 { get { return (GetActiveSkill(SkillSlot.Skill_5)); } }
	public SkillData SpSkill { get { return (GetActiveSkill(SkillSlot.SpSkill)); } }

	public bool AddSkill(uint skillId, SkillSlot slot = SkillSlot.None, int exp = 0)
	{
		return (skillId > 0 && AddSkill(new SkillData(skillId, slot, exp)));
	}

	/// <summary>
	/// Only non-players, and only for owned ids. The remaining skills are re-slotted, and unslotted
	/// ones are then dropped if that changed anything.
	/// </summary>
	public bool RemoveSkill(uint skillId)
	{
		if(!IsPlayer && skillId != 0 && IsHaveSkill(skillId))
		{
			if(equipSkills != null)
			{
				List<SkillData> list = new List<SkillData>(equipSkills);
				list.RemoveAll(f => f.SkillId == skillId);
				equipSkills = list.ToArray();
			}
			AutoEquipSkills();
			return (true);
		}
		return (false);
	}

	public void RemoveSkillAll()
	{
		if(!IsPlayer && equipSkills != null)
		{
			equipSkills = null;
			changeFlag = true;
		}
	}

	/// <summary>
	/// Rejects missing or already owned skills. A skill arriving with a slot first frees whatever
	/// skill holds that slot for the same attribute, so each slot holds one skill per attribute.
	/// </summary>
	public bool AddSkill(SkillData skill, bool autoEquip = true)
	{
		if(skill.IsExist && !IsHaveSkill(skill))
		{
			// Only the first matching holder is freed, through copy, change and write-back for the
			// player's list.
			if(skill.Slot != SkillSlot.None)
			{
				if(IsPlayer)
				{
					if(User.Skill != null)
					{
						for(int i = 0; i < User.Skill.Count; i++)
						{
							if(User.Skill[i].IsExist)
							if(User.Skill[i].Slot == skill.Slot)
							{
								if(User.Skill[i].WeaponAttribute == skill.WeaponAttribute)
								{
									SkillData s = User.Skill[i];
									s.Slot = SkillSlot.None;
									User.Skill[i] = s;
									break;
								}
							}
						}
					}
				}
				else
				{
					if(equipSkills != null)
					{
						for(int i = 0; i < equipSkills.Length; i++)
						{
							if(equipSkills[i].IsExist && equipSkills[i].Slot == skill.Slot && equipSkills[i].WeaponAttribute == skill.WeaponAttribute)
							{
								equipSkills[i].Slot = SkillSlot.None;
								break;
							}
						}
					}
				}
			}
			// The player's list is saved but not auto-equipped; a non-player's array grows by one
			// and is re-slotted when autoEquip is true.
			if(IsPlayer)
			{
				if(User.Skill == null)
					User.Skill = new List<SkillData>();
				User.Skill.Add(skill);
				UserSkillWriteRequest.SaveSkill();
			}
			else
			{
				if(equipSkills != null)
				{
					Array.Resize(ref equipSkills, equipSkills.Length + 1);
					equipSkills[equipSkills.Length - 1] = skill;
				}
				else
				{
					equipSkills = new SkillData[1];
					equipSkills[0] = skill;
				}
				if(autoEquip)
					AutoEquipSkills();
			}
			changeFlag = true;
			changeBagChecker++;
			return (true);
		}
		return (false);
	}

	/// <summary>
	/// Adds skills for ids not yet owned. On success the caller's list is replaced by just the ids
	/// actually added, so it also reports the result; with no additions the list is left unchanged
	/// and false is returned.
	/// </summary>
	public bool AddSkills(List<uint> skillIds)
	{
		if(skillIds != null && skillIds.Count > 0)
		{
			int count = 0;
			List<SkillData> list = null;
			List<uint> adds = new List<uint>();
			// For the player this is User.Skill itself, so additions go straight into it; for
			// others it is a copy of equipSkills.
			if(IsPlayer)
				list = User.Skill;
			else
			if(equipSkills != null)
				list = new List<SkillData>(equipSkills);
			if(list == null)
				list = new List<SkillData>();
			foreach(uint id in skillIds)
			{
				if(!IsHaveSkill(id))
				{
					list.Add(new SkillData(id));
					count++;
					adds.Add(id);
				}
			}
			if(count > 0)
			{
				if(IsPlayer)
				{
					User.Skill = list;
					UserSkillWriteRequest.SaveSkill();
				}
				else
				{
					equipSkills = list.ToArray();
					AutoEquipSkills();
				}
				changeBagChecker += count;
				changeFlag = true;
				// Clear then AddRange keeps the caller's list object and changes only its
				// contents.
				skillIds.Clear();
				skillIds.AddRange(adds);
				return (true);
			}
		}
		return (false);
	}

	/// <summary>
	/// Re-slots every skill of one attribute: it remembers the slots, frees them all, lets previous
	/// holders defend their slots, then fills the rest by force. Returns true only when any skill's
	/// slot differs from before.
	/// </summary>
	public bool AutoEquipSkills(WeaponAttribute weaponAttribute)
	{
		if(weaponAttribute == WeaponAttribute.None)
			return (false);

		List<SkillData> list = null;
		if(IsPlayer)
			list = User.Skill;
		else
		if(equipSkills != null)
			list = new List<SkillData>(equipSkills);
		Dictionary<uint, SkillSlot> dicEquipsIds = new Dictionary<uint, SkillSlot>();

		if(list != null && list.Count > 0)
		{
			// 有効なスロット位置とスキルIDを抽出
			for(int i = 0; i < list.Count; i++)
			{
				// The first slot seen per id is kept, and every skill of the attribute is freed so
				// EquipSkillinSlot can choose again.
				SkillData sk = list[i];
				if(sk.IsExist && sk.WeaponAttribute == weaponAttribute)
				{
					if(!dicEquipsIds.ContainsKey(sk.SkillId))
						dicEquipsIds.Add(sk.SkillId, sk.Slot);
					sk.Slot = SkillSlot.None;
					list[i] = sk;
				}
			}
			// dicIds is the working copy that EquipSkillinSlot may rewrite; dicEquipsIds keeps the
			// original slots for the change check.
			Dictionary<uint, SkillSlot> dicIds = new Dictionary<uint, SkillSlot>(dicEquipsIds);

			List<SkillSlot> emptySlots = new List<SkillSlot>();
			// 並び順のためSPだけ最後にして、装備継続する場所をループ
			foreach(SkillSlot slt in Enum.GetValues(typeof(SkillSlot)))
			{
				if(slt == SkillSlot.None)
					continue;
				// Slots that held a skill get a normal check first. Those that fail go to the
				// front of emptySlots so they are refilled before slots that were empty.
				if(dicEquipsIds.ContainsValue(slt))
				{
					if(!EquipSkillinSlot(weaponAttribute, slt, ref list, ref dicIds))
						emptySlots.Insert(0, slt);
				}
				else
				{
					emptySlots.Add(slt);
				}
			}
			// Forced filling skips the trait checks and takes the best candidate for each slot.
			foreach(SkillSlot slt in emptySlots)
			{
				EquipSkillinSlot(weaponAttribute, slt, ref list, ref dicIds, true);
			}
			bool mark = false;
			// Every skill of the attribute is in dicEquipsIds, so the lookup cannot miss. Each
			// skill's IsChanged records whether its slot moved.
			for(int i = 0; i < list.Count; i++)
			{
				SkillData sk = list[i];
				if(sk.IsExist && sk.WeaponAttribute == weaponAttribute)
				{
					SkillSlot newSlot = dicEquipsIds[sk.SkillId];
					if(sk.Slot != newSlot)
					{
						sk.IsChanged = true;
						mark = true;
					}
					else
						sk.IsChanged = false;
					list[i] = sk;
				}
			}
			// For the player the list is User.Skill itself, so slot changes are already applied;
			// the write-back matters for others, whose list is a copy.
			if(mark)
			{
				if(IsPlayer)
					User.Skill = list;
				else
					equipSkills = list.ToArray();
				changeFlag = true;

				return (true);
			}
		}
		return (false);
	}

	/// <summary>
	/// Runs the per-attribute pass for each attribute; non-players then drop unslotted skills so
	/// equipSkills keeps only equipped entries.
	/// </summary>
	public bool AutoEquipSkills()
	{
		bool changed = false;
		foreach(WeaponAttribute attr in WeaponAttributeExt.Attributes)
		{
			if(AutoEquipSkills(attr))
				changed = true;
		}
		if(!IsPlayer)
		{
			if(changed)
				RemoveNoneEquipSkills();
		}
		return (changed);
	}

	/// <summary>
	/// Fills one slot from the free skills of the attribute whose SP type matches the slot. It
	/// returns false only when an unforced check rejects the slot, and true otherwise, even when
	/// nothing fitted.
	/// </summary>
	public bool EquipSkillinSlot
	(WeaponAttribute weaponAttribute, SkillSlot slot,
		ref List<SkillData> skills, ref Dictionary<uint, SkillSlot> dict, bool force = false)
	{
		// そのスロットにセットされているスキルを検証する（master適合より所持品を優先）
		SkillData equip = SkillData.None;
		// Finds the free skill that held this slot before, by matching dict's slot and then the
		// skill list; if several match, the last one wins.
		foreach(var kv in dict)
		{
			if(kv.Value == slot)
			{
				foreach(var sk in skills)
				{
					if(sk.SkillId == kv.Key && sk.Slot == SkillSlot.None)
					{
						equip = sk;
					}
				}
			}
		}

		// スキルを入れるエリアと同じ攻撃属性、かつ未装備+SP属性が合致するスキルを総なめ
		var skillList = new List<SkillData>();
		// SP skills go only in the SP slot, and regular skills only in slots 1 to 5.
		bool sp = (slot == SkillSlot.SpSkill);
		foreach(var sk in skills)
		{
			if(sk.WeaponAttribute == weaponAttribute && sk.Slot == SkillSlot.None && sk.IsSpSkill == sp)
				skillList.Add(sk);
		}

		// Each slot has its own sort order; the first candidate after sorting is the strongest for
		// that slot.
		if(skillList.Count > 0)
		{
			// スキルを渡ると一位ごとの効果を持つ並び順を決定
			switch(slot)
			{
			case SkillSlot.Skill_1:
				skillList.Sort(SkillData.Slot1SortFunc);
				break;
			case SkillSlot.Skill_2:
				skillList.Sort(SkillData.Slot2SortFunc);
				break;
			case SkillSlot.Skill_3:
				skillList.Sort(SkillData.Slot3SortFunc);
				break;
			case SkillSlot.Skill_4:
				skillList.Sort(SkillData.Slot4SortFunc);
				break;
			case SkillSlot.Skill_5:
				skillList.Sort(SkillData.Slot5SortFunc);
				break;
			case SkillSlot.SpSkill:
				skillList.Sort(SkillData.SPSlotSortFunc);
				break;
			}

			// shuffleによる同一ソートキー内の並び順のブレを減らす為、強制交換時や、比較が無い時は内部ソートを適用
			if(!force)
			{
				// Slots 1 to 5 each want one trait. The check fails when the previous holder lacks
				// it and either the top candidate also lacks it or the previous holder has the
				// higher Rarity. The SP slot has no check.
				switch(slot)
				{
				case SkillSlot.Skill_1:
					if(!equip.IsGuard && (!skillList[0].IsGuard || (equip.Rarity > skillList[0].Rarity)))
						return (false);
					break;
				case SkillSlot.Skill_2:
					if(!equip.IsAllRange && (!skillList[0].IsAllRange || (equip.Rarity > skillList[0].Rarity)))
						return (false);
					break;
				case SkillSlot.Skill_3:
					if(!equip.IsLargeAttack && (!skillList[0].IsLargeAttack || (equip.Rarity > skillList[0].Rarity)))
						return (false);
					break;
				case SkillSlot.Skill_4:
					if(!equip.IsSmallAttack && (!skillList[0].IsSmallAttack || (equip.Rarity > skillList[0].Rarity)))
						return (false);
					break;
				case SkillSlot.Skill_5:
					if(!equip.IsMediumAttack && (!skillList[0].IsMediumAttack || (equip.Rarity > skillList[0].Rarity)))
						return (false);
					break;
				}
			}

			// 未装備スキルを並び順から装備順候補位置から比較し入れ替え
			for(int i = 0; i < skillList.Count; i++)
			{
				// Meeting the previous holder in sorted order first means it is still the best, so
				// it keeps the slot.
				if(equip.SkillId == skillList[i].SkillId)
					break;
				// 既存スキルより弱かったら
				if(equip.IsExist && equip.Rarity > skillList[i].Rarity)
					continue;
				// When a newcomer takes over, the two swap their remembered slots in dict, so the
				// displaced skill is then linked to the slot the newcomer had.
				if(equip.IsExist)
				{
					uint k1 = equip.SkillId;
					SkillSlot v1 = dict[k1];	// 装備視点
					uint k2 = skillList[i].SkillId;
					SkillSlot v2 = dict[k2];	// 控え視点
					dict.Remove(k1);
					dict.Remove(k2);
					dict.Add(k1, v2);
					dict.Add(k2, v1);
				}
				equip = skillList[i];
				break;
			}
			// (現在だけの)装備最終決定
			if(equip.IsExist)
			{
				// Only the chosen skill's entry in the list is updated; other candidates stay
				// free.
				equip.Slot = slot;
				for(int i = 0; i < skills.Count; i++)
				{
					if(skills[i].IsExist)
					{
						if(skills[i].SkillId == equip.SkillId)
						{
							skills[i] = equip;
							break;
						}
					}
				}
			}
		}
		return (true);
	}

	/// <summary>
	/// Leaves only skills that still have a slot; does nothing when the array is null.
	/// </summary>
	public void RemoveNoneEquipSkills()
	{
		if(equipSkills != null)
		{
			List<SkillData> list = new List<SkillData>(equipSkills);
			list.RemoveAll(f => f.Slot == SkillSlot.None);
			equipSkills = list.ToArray();
		}
	}

	public bool IsHaveSkill(uint skillId)
	{
		if(skillId != 0)
		{
			if(IsPlayer)
			{
				if(User.Skill != null)
					return (User.Skill.FindIndex(f => f.SkillId == skillId) >= 0);
			}
			else
			if(equipSkills != null)
			{
				for(int i = 0; i < equipSkills.Length; i++)
				{
					if(equipSkills[i].SkillId == skillId)
						return (true);
				}
			}
		}
		return (false);
	}

	public bool IsHaveSkill(SkillData skill)
	{
		return (skill.IsExist && IsHaveSkill(skill.SkillId));
	}

	public bool IsSetSkill(SkillSlot slot)
	{
		return (getSkill(WeaponAttribute, slot).IsExist);
	}

	public bool IsSetSPSkill { get { return (IsSetSkill(SkillSlot.SpSkill)); } }

	/// <summary>
	/// Gives exp to the first skill of the attribute in that slot. The player's copy is flagged
	/// IsChanged so it is saved later; a None slot is ignored.
	/// </summary>
	public void AddSkillExp(WeaponAttribute attribute, SkillSlot slot, int value)
	{
		if(slot == SkillSlot.None)
			return;
		if(IsPlayer)
		{
			if(User.Skill != null)
			{
				for(int i = 0; i < User.Skill.Count; i++)
				{
					if(User.Skill[i].IsExist)
					{
						if(User.Skill[i].WeaponAttribute == attribute)
						{
							if(User.Skill[i].Slot == slot)
							{
								SkillData work = User.Skill[i];
								work.AddExp(value, true);
								work.IsChanged = true;
								User.Skill[i] = work;
								changeFlag = true;
								break;
							}
						}
					}
				}
			}
		}
		else
		{
			if(equipSkills != null)
			{
				for(int i = 0; i < equipSkills.Length; i++)
				{
					if(equipSkills[i].IsExist && equipSkills[i].WeaponAttribute == attribute && equipSkills[i].Slot == slot)
					{
						SkillData work = equipSkills[i];
						work.AddExp(value, false);
						equipSkills[i] = work;
						changeFlag = true;
						break;
					}
				}
			}
		}
	}
	#endregion

#region About species
	public virtual string BaseName { get { return (null); } }
	public virtual string ModelName { get { return (null); } }
	public virtual string TextureName { get { return (null); } }

	/// <summary>
	/// Builds names such as Player_12 or Human_34 from the tribe text and id.
	/// </summary>
	public string ViewObjectName { get { return(string.Format("{0}_{1}", IsPlayer ? "Player" : Tribe.ToString(), AnimalId)); } }

	public enum ScaleSize
	{
		S,	// Human
		M,
		L,	// Dragon
	}
	public virtual ScaleSize GetScaleSize { get { return (ScaleSize.S); } }
	/// <summary>
	/// Gives shadow_S, shadow_M or shadow_L from the scale size.
	/// </summary>
	public string ShadowName { get { return ("shadow_" + GetScaleSize.ToString()); } }

	[NonSerialized]
	private static Dictionary<string, object> dicProfileHelp = null;
	public const byte BodyColorNone = 0;
	public virtual byte BodyColor { get { return (0); } }
	public virtual AppearanceData Appearance { get { return (null); } }
	public virtual void ChangeFace(int face){}

	public virtual string AutoHelloText { get { return (null); } }

	public virtual int ActionWaitMin { get { return (1); } }
	public virtual int ActionWaitMax { get { return (3); } }

	public WorldData.Tag ViewObjectTag { get { return (IsPlayer ? WorldData.Tag.PC : WorldData.Tag.NPC); } }

	public bool IsHuman { get { return (Tribe == TribeCode.Human); } }
	/// <summary>
	/// Casts on the tribe value alone; for a non-human it returns null rather than throwing.
	/// </summary>
	public HumanData GetHuman { get { return (!IsHuman ? null : (HumanData)this); } }

	public bool IsImu { get { return (Tribe == TribeCode.Imu); } }
	public ImuData GetImu { get { return (!IsImu ? null : (ImuData)this); } }

	public bool IsBeast { get { return (Tribe == TribeCode.SacredBeast); } }
	public BeastData GetBeast { get { return (!IsBeast ? null : (BeastData)this); } }

	public bool IsMofu { get { return (Tribe == TribeCode.Mofu); } }
	public MofuData GetMofu { get { return (!IsMofu ? null : (MofuData)this); } }

	public bool IsLada { get { return (Tribe == TribeCode.Lada); } }
	public LadaData GetLada { get { return (!IsLada ? null : (LadaData)this); } }

	public bool IsMonster { get { return (Tribe == TribeCode.Monster); } }
	public MonsterData GetMonster { get { return (!IsMonster ? null : (MonsterData)this); } }

	public bool IsSteward { get { return (Tribe == TribeCode.Steward); } }
	public StewardData GetSteward { get { return (!IsSteward ? null : (StewardData)this); } }

	public bool IsDragon { get { return (Tribe == TribeCode.Dragon); } }
	public DragonData GetDragon { get { return (!IsDragon ? null : (DragonData)this); } }

	public bool IsPossibleSpeak { get { return (IsLiving && (IsHuman || IsSteward || IsImu)); } }

	private const int markerLimit = 8;
	/// <summary>
	/// Clamped into 0..8, and changeFlag is raised only when the stored value really changes.
	/// </summary>
	public int Marker
	{
		get { return (marker); }
		set
		{
			byte work = (byte)UnityUtility.Range(0, markerLimit, value);
			if(marker != work)
			{
				marker = work;
				changeFlag = true;
			}
		}
	}
	private byte marker;

	/// <summary>
	/// Living animals with marker 3 give marker_3, and 0 gives null; dead animals always give
	/// marker_dead.
	/// </summary>
	public string MarkerName
	{
		//NPCのＥＶＥＮＴ予定地点で似たようなことやっているが、どっちが先に読まれるのか分からないので重複させています
		get
		{
			if(IsLiving)
				return (marker > 0 ? "marker_" + marker : null);
			return ("marker_dead");
		}
	}
#endregion

	#region 外部呼び出し廃止予定メソッド
	/// <summary>
	/// Removes the area traffic count before nowPoint is cleared, then destroys the view if there
	/// is one, or else cancels a pending draw.
	/// </summary>
	public virtual void Clean()
	{
		lastActionDate = null;
		if(nowPoint != null)
			WorldData.RemoveAreaTraffic(nowPoint.Area);
		nowPoint = null;
		Tribe = TribeCode.Unknown;
		if(ViewObject != null)
		{
			ViewObject.SetDelayDestroyMyself();
			ViewObject = null;
		}
		else
			WorldData.CancelWaitDraw(this);
	}

	public bool IsFreeMovePC
	{
		get
		{
			if(IsPlayer && actionData != null && actionData.Action == ActionData.ActionCode.FreeRandom && actionData.Result == ActionData.ResultCode.Moving)
				return (true);
			return (false);
		}
	}

	/// <summary>
	/// Skipped during a date so the date action is kept; otherwise sets an empty action aimed at
	/// this animal and clears any walk destination.
	/// </summary>
	public void ResetAction()
	{
		if(IsHuman && GetHuman.IsDate)
			return;
		setActionData(ActionData.ActionCode.None, this, AreaName.unknown);
		if(IsView)
			ViewObject.CancelDestination();
	}

	public void ClearViewObject()
	{
		ViewObject = null;
	}

	/// <summary>
	/// Difference of the two GameDate values in their own units; lastActionDate must not be null.
	/// </summary>
	public int StoppedTime(GameDate now)
	{
		return (now.Value - lastActionDate.Value);
	}

	/// <summary>
	/// Reuses the existing date object through Set unless it is missing or is Today itself, in
	/// which case a fresh GameDate is made. A null argument is ignored.
	/// </summary>
	public void UpdateTimer(GameDate now)
	{
		if(now != null)
		{
			if(lastActionDate != null && lastActionDate != WorldData.SaveData.Today)
			{
				lastActionDate.Set(now.Value, 0.0f);
			}
			else
			{
				lastActionDate = new GameDate(now.Value);
			}
		}
	}

	public void StopWalk()
	{
		if(IsView)
			ViewObject.StopWalk();
	}

	public void ResumeWalk()
	{
		EndWorkingMotion();
		if(IsView)
			ViewObject.ResumeWalk();
	}

	protected virtual void rescueStopWalk()
	{
		if(IsStoppedWalk)
		{
			if(!IsView)
				ResumeWalk();
		}
	}

	/// <summary>
	/// Returns false without acting for dead, hand-driven or event animals, for a stopped view that
	/// was called, and for dungeon members, which think about their party instead.
	/// </summary>
	public virtual bool UpdateActionNPC(bool hide)
	{
		rescueStopWalk();

		if(!IsLiving || IsManual || IsEvent)
			return (false);
		if(IsView && IsStoppedWalk && ViewObject.IsCalled)
			return (false);
		if(IsDungeon)
		{
			thinkDungeonParty();
			return (false);
		}

		if(hide)
			return (actionData.HideMoverArea(this));
		return (actionData.UpdateNPC(this));
	}

	/// <summary>
	/// Both sides must be able to speak and be different animals; walking resumes first so the move
	/// can start.
	/// </summary>
	public bool StartTalkMove(AnimalData you)
	{
		if(you != null && IsPossibleSpeak && you.IsPossibleSpeak && you.AnimalId != AnimalId)
		{
			ResumeWalk();
			return (setActionData(ActionData.ActionCode.Talk, you, AreaName.unknown));
		}
		return (false);
	}

	public bool StartFishingMove(AreaName def = AreaName.unknown)
	{
		if(setActionData(ActionData.ActionCode.Fishing, this, def))
		{
			return (true);
		}
		return (false);
	}

	public bool StartGetHerb(AreaName def = AreaName.unknown)
	{
		return(setActionData(ActionData.ActionCode.Herb, this, def));
	}

	public bool StartMakeMedicine()
	{
		return(setActionData(ActionData.ActionCode.MakeMedicine, this, AreaName.unknown));
	}

	public bool StartGetMine(AreaName def = AreaName.unknown)
	{
		return(setActionData(ActionData.ActionCode.Mine, this, def));
	}

	public bool StartMakeCraft()
	{
		return (setActionData(ActionData.ActionCode.MakeCraft, this, AreaName.unknown));
	}

	public bool StartPickupFree(AreaName def = AreaName.unknown)
	{
		return (setActionData(ActionData.ActionCode.PickFree, this, def));
	}

	public bool StartStarFlower()
	{
		return (setActionData(ActionData.ActionCode.StarFlower, this, AreaName.unknown));
	}

	public bool StartBrushing()
	{
		return(setActionData(ActionData.ActionCode.Brushing, this, AreaName.unknown));
	}

	public bool StartMilking()
	{
		return(setActionData(ActionData.ActionCode.Milking, this, AreaName.unknown));
	}

	public bool StartShearing(AreaName def = AreaName.unknown)
	{
		if(setActionData(ActionData.ActionCode.Shearing, this, def))
		{
			return (true);
		}
		return (false);
	}

	public bool StartSitDown()
	{
		return (setActionData(ActionData.ActionCode.SitDown, this, AreaName.unknown));
	}

	public bool StartSleep()
	{
		if(setActionData(ActionData.ActionCode.Sleep, this, AreaName.unknown))
		{
			return(true);
		}
		return (false);
	}

	public bool StartKitchen()
	{
		if(setActionData(ActionData.ActionCode.Kitchen, this, AreaName.unknown))
		{
			return (true);
		}
		return (false);
	}

	/// <summary>
	/// With no number a random shop from 2 to 6 is chosen; RangeRandom's upper bound is exclusive
	/// here, as where it indexes arrays, so the Pub case 1 needs an explicit number. Unknown
	/// numbers return false.
	/// </summary>
	public bool StartShop(int shopNo = 0)
	{
		if(shopNo == 0)
			shopNo = UnityUtility.RangeRandom(2, 7);

		ActionData.ActionCode act;
		switch(shopNo)
		{
		default: return(false);
		case 1: act = ActionData.ActionCode.Pub; break;
		case 2: act = ActionData.ActionCode.ShopWeapon; break;
		case 3: act = ActionData.ActionCode.ShopOther; break;
		case 4: act = ActionData.ActionCode.ShopFood; break;
		case 5: act = ActionData.ActionCode.ShopGift; break;
		case 6: act = ActionData.ActionCode.ShopImport; break;
		}

		if(setActionData(act, this, AreaName.unknown))
		{
			return (true);
		}
		return (false);
	}

	public bool StartWheat()
	{
		if(setActionData(ActionData.ActionCode.Wheat, this, AreaName.unknown))
		{
			return (true);
		}
		return (false);
	}

	public bool StartVegetable()
	{
		return(setActionData(ActionData.ActionCode.Vegetable, this, AreaName.unknown));
	}

	public bool StartGarden()
	{
		return(setActionData(ActionData.ActionCode.Garden, this, AreaName.unknown));
	}

	public bool StartShed()
	{
		return(setActionData(ActionData.ActionCode.Shed, this, AreaName.unknown));
	}

	public bool StartFodder()
	{
		return(setActionData(ActionData.ActionCode.Fodder, this, AreaName.unknown));
	}

	public bool StartLoom()
	{
		if(setActionData(ActionData.ActionCode.Loom, this, AreaName.unknown))
		{
			return (true);
		}
		return (false);
	}

	public bool StartAtrium()
	{
		return(setActionData(ActionData.ActionCode.Atrium, this, AreaName.unknown));
	}

	public bool StartMakePerfume()
	{
		if(setActionData(ActionData.ActionCode.MakePerfume, this, AreaName.unknown))
		{
			return (true);
		}
		return (false);
	}

	public bool StartTropical()
	{
		return(setActionData(ActionData.ActionCode.Tropical, this, AreaName.unknown));
	}

	public bool StartPutItem()
	{
		return(setActionData(ActionData.ActionCode.PutItem, this, AreaName.unknown));
	}

	public bool StartItemGet()
	{
		return(setActionData(ActionData.ActionCode.ItemGet, this, AreaName.unknown));
	}

	public bool StartNormalDelivery()
	{
		if(setActionData(ActionData.ActionCode.NormalDelivery, this, AreaName.unknown))
		{
			return (true);
		}
		return (false);
	}

	public bool StartStockCraft()
	{
		if(setActionData(ActionData.ActionCode.StockCraft, this, AreaName.unknown))
		{
			return (true);
		}
		return (false);
	}

	/// <summary>
	/// Requires a human with a weapon below its level cap and a Powerup item in the bag.
	/// </summary>
	public bool StartSmith()
	{
		var human = GetHuman;
		if(human != null)
		{
			var w = Weapon;
			if(w.IsExist && !w.IsLevelMax)
			{
				if(human.FindBagItem(ItemType.Powerup).IsExist)
				{
					if(setActionData(ActionData.ActionCode.Smith, this, AreaName.unknown))
						return (true);
				}
			}
		}
		return (false);
	}

	public bool StartMatureCheese()
	{
		if (setActionData(ActionData.ActionCode.MatureCheese, this, AreaName.unknown))
		{
			return (true);
		}
		return (false);
	}

	public bool StartMakeCheese()
	{
		return(setActionData(ActionData.ActionCode.MakeCheese, this, AreaName.unknown));
	}

	public bool StartExtractPerfume()
	{
		if(setActionData(ActionData.ActionCode.ExtractPerfume, this, AreaName.unknown))
		{
			return (true);
		}
		return (false);
	}

	public bool StartFruit()
	{
		return(setActionData(ActionData.ActionCode.Fruit, this, AreaName.unknown));
	}

	public bool StartBasket()
	{
		return(setActionData(ActionData.ActionCode.Basket, this, AreaName.unknown));
	}

	public bool StartStockApple()
	{
		return(setActionData(ActionData.ActionCode.StockApple, this, AreaName.unknown));
	}

	public bool StartGranary()
	{
		if(setActionData(ActionData.ActionCode.Granary, this, AreaName.unknown))
		{
			return (true);
		}
		return (false);
	}

	public bool StartFarmTable()
	{
		if(IsHuman && GetHuman.IsTraveler)
			return (false);
		if(setActionData(ActionData.ActionCode.FarmTable, this, AreaName.unknown))
		{
			return (true);
		}
		return (false);
	}

	public bool StartPutFoodTavern()
	{
		if(setActionData(ActionData.ActionCode.PutFoodTavern, this, AreaName.unknown))
		{
			return (true);
		}
		return (false);
	}

	public bool StartPutFoodHome()
	{
		if(setActionData(ActionData.ActionCode.PutFoodHome, this, AreaName.unknown))
		{
			return (true);
		}
		return (false);
	}

	public bool StartEatFoodTable()
	{
		if(setActionData(ActionData.ActionCode.EatFoodTable, this, AreaName.unknown))
		{
			return (false);	// 食べる演出抜き
		}
		return (false);
	}

	public bool StartEatLunch()
	{
		return(setActionData(ActionData.ActionCode.EatLunch, this, AreaName.unknown));
	}

	public bool StartHugBaby()
	{
		return(setActionData(ActionData.ActionCode.HugBaby, this, AreaName.unknown));
	}

	public bool StartBathing()
	{
		if(setActionData(ActionData.ActionCode.Bathing, this, AreaName.unknown))
		{
			return (true);
		}
		return (false);
	}

	public bool StartBuyFoodBazaar()
	{
		if(setActionData(ActionData.ActionCode.BuyFoodBazaar, this, AreaName.unknown))
		{
			return (true);
		}
		return (false);
	}

	public bool StartBuyItemBazaar()
	{
		if(setActionData(ActionData.ActionCode.BuyItemBazaar, this, AreaName.unknown))
		{
			return (true);
		}
		return (false);
	}

	public bool StartSaleBazaar()
	{
		return(setActionData(ActionData.ActionCode.SaleBazaar, this, AreaName.unknown));
	}

	/// <summary>
	/// An unknown goal means random wandering; a real goal goes through the area overload, which
	/// can fail on dungeon licenses.
	/// </summary>
	public virtual bool StartFreeMove(AreaName goal = AreaName.unknown)
	{
		if(goal.IsUnknown())
			return(setActionData(ActionData.ActionCode.FreeRandom, this, AreaName.unknown));
		return (setActionData(goal));
	}

	public bool StartPickupItem()
	{
		if(setActionData(ActionData.ActionCode.PickupItem, this, AreaName.unknown))
		{
			return (true);
		}
		return (false);
	}

	public bool StartClearMove()
	{
		return(setActionData(ActionData.ActionCode.Clear, this, AreaName.unknown));
	}

	protected virtual bool npcSystemThink()
	{
		return (false);
	}

	/// <summary>
	/// Only the top entries of the player's sorted friend list may come to talk: all of them, or 1,
	/// 2 or 3 for morning, afternoon and evening, doubled for gentle humans and capped at the list
	/// size. At other times the count is 0.
	/// </summary>
	protected bool talkNPC2PC(bool all)
	{
		if(WorldData.IsSkipping)
			return (false);
		HumanData p = WorldData.PlayerData;
		if(p != null && p.IsDeadViewPC == false && p.IsDate == false)
		{
			int ListCount = p.ListFriendsCount;
			if(ListCount > 0)
			{
				if(IsHuman)
				{
					if(ListCount > 0)
					{
						// A gentle human in the afternoon gets 2 × 2 = 4 entries, cut to 3 if the
						// player has only three friends.
						int num = 0;
						if(all)
						{
							num = ListCount;
						}
						else
						if(WorldData.SaveData.Today.IsMorning)
						{
							num = 1;
						}
						else
						if(WorldData.SaveData.Today.IsAfternoon)
						{
							num = 2;
						}
						else
						if(WorldData.SaveData.Today.IsEvening)
						{
							num = 3;
						}
						if(GetHuman.IsGentle)
							num *= 2;
						if(ListCount < num)
							num = ListCount;

						for(int i = 0; i < num; i++)
						{
							if(p.ListFriends[i].Who == animalId && !p.ListFriends[i].IsAlreadyTalk)
							{
								HumanData human = GetHuman;
								if(IsLiving && !human.IsHaveBaby && !human.IsCriticalCondition && !IsEvent && !human.IsFetus && !human.IsBaby)
								{
									// Already in the player's area means no need to walk over, so
									// the entry is skipped.
									if(p.NowArea.IsEqual(NowArea))
										continue;
									if(all || (p.IsAdult && human.IsAdult) || (p.IsChild && human.IsChild))
									{
										if(StartTalkMove(p))
											return (true);
									}
								}
							}
						}
					}
				}
			}
		}
		return (false);
	}

	/// <summary>
	/// Hidden or hand-driven animals just reset. Otherwise a subclass hook, then the think table,
	/// chooses an action; when the table returns id 0 a random fallback picks one.
	/// </summary>
	public bool InitialyzeActionNPC()
	{
		if(IsHide || IsManual)
		{
			ResetAction();
			return (true);
		}
		if(npcSystemThink())
			return (true);

		changeFlag = true;
		// The chosen think id is stored and saved with the record.
		thinkId = WorldData.ThinkData.ChoiceAndExecute(this);
		if(thinkId == 0)
		{
			// Eight of the eleven entries are FreeRandom, so wandering comes up about 73% of the
			// time and each other action about 9%.
			ActionData.ActionCode[] pattern = new ActionData.ActionCode[] {
				ActionData.ActionCode.PickupItem,
				ActionData.ActionCode.Fishing,
				ActionData.ActionCode.Talk,
				ActionData.ActionCode.FreeRandom,
				ActionData.ActionCode.FreeRandom,
				ActionData.ActionCode.FreeRandom,
				ActionData.ActionCode.FreeRandom,
				ActionData.ActionCode.FreeRandom,
				ActionData.ActionCode.FreeRandom,
				ActionData.ActionCode.FreeRandom,
				ActionData.ActionCode.FreeRandom,
			};
			ActionData.ActionCode act = pattern[UnityUtility.RangeRandom(0, pattern.Length)];

			HumanData huma = GetHuman;
			// A non-player human away from the player's area always turns to talking with someone.
			if(huma != null && !IsPlayer && !WorldData.PlayerData.NowArea.IsEqual(huma.NowArea))
				act = ActionData.ActionCode.Talk;	// プレイヤーのいないエリアで話しかけるとすれ違いを起こす
			if(act == ActionData.ActionCode.Talk)
			{
				if(huma != null && !huma.IsPlayer)
				{
					HumanData p = WorldData.PlayerData;
					// An NPC that knows the player picks someone else: its own living friends not
					// yet talked to, plus the player's friends. If any of its own friends is
					// already marked as talked, no friends of the player are added.
					if(huma.FindFriendIndex(p.ManId) >= 0)
					{	// プレイヤーの姿が見えない時は別の知っている誰かに話しかける（居ない時は仕方ないのでやはりプレイヤーに話しかけに行く）
						List<HumanData> listValidAnimals = new List<HumanData>();

						// 自分が話しかけたフレンド
						if(huma.ListFriends != null)
						{
							foreach(FriendInfo fd in huma.ListFriends)
							{
								if(fd.Data != null && fd.Data.IsLiving && fd.Who != p.ManId)
								{	// 自分が話しかける価値のある状態
									if(fd.IsAlreadyTalk)	// 二回は話しかけない
										continue;
									if(fd.Data.GetHuman != null)
									{
										listValidAnimals.Add(fd.Data.GetHuman);
									}
								}
							}
						}
						// プレイヤーがフレンドのうち、自分にはまだ話しかけていない誰か
						if(p.ListFriends != null)
						{
							foreach(FriendInfo fd in p.ListFriends)
							{
								if(fd.Data != null && fd.Data.IsLiving && fd.Who != huma.ManId)
								{
									bool isMindTalked = false;
									if(huma.ListFriends != null)
									{
										foreach(var sub in huma.ListFriends)
										{
											if(sub.IsAlreadyTalk)
											{
												isMindTalked = true;
												break;
											}
										}
									}
									if(isMindTalked)
									{	// 既に会った人はリストインしない
										continue;
									}
									if(fd.Data.GetHuman != null)
									{
										listValidAnimals.Add(fd.Data.GetHuman);
									}
								}
							}
						}
						// The target is chosen evenly from the candidates; with none, the code
						// falls through to free wandering.
						if(listValidAnimals.Count > 0)
						{
							return (StartTalkMove(listValidAnimals[UnityUtility.RangeRandom(0, listValidAnimals.Count)]));
						}
					}
					else
					{
						return (StartTalkMove(p));
					}
				}
				// Non-humans and the player reach this line too, so a Talk choice becomes
				// wandering for them.
				act = ActionData.ActionCode.FreeRandom;
			}
			return(setActionData(act, this, AreaName.unknown));
		}
		return (true);
	}

	/// <summary>
	/// Copies the view's transform into the saved position; a dating human also runs the movement
	/// update, others check their license.
	/// </summary>
	public void UpdateViewPC()
	{
		if(IsView)
		{
			SetNowPoint(ViewObject.transform.position, ViewObject.transform.eulerAngles);

			if(IsHuman)
			{
				HumanData human = GetHuman;
				if(human.IsDate)
					UpdateViewMove();
				else
					human.TestOutLicence();
			}
		}
	}

	/// <summary>
	/// Syncs the saved position from the view, then either keeps waiting for a goal or picks a new
	/// action. Dungeon humans and monsters are skipped. Always returns false.
	/// </summary>
	public bool UpdateViewMove()
	{
		if(IsView)
		{
			if(IsHuman)
			{
				HumanData human = GetHuman;
				if(human != null)
				{
					human.TestOutLicence();
					if(human.IsDungeon)
						return (false);
				}
			}
			else
			if(IsMonster)
				return (false);

			// The agent is used only after the view has finished initializing, so an enabled agent
			// means the saved point is ready to overwrite.
			if(ViewObject.AgentEnabled)
			{	// 移動終了＝初期化処理も行われていることを知る
				bool rating = false;
				SetNowPoint(ViewObject.transform.position, ViewObject.transform.eulerAngles);
				IsAlreadyPos = true;
				// While walking with a goal, dating humans skip the timer; others count it and
				// give up waiting after being stuck for 30 seconds.
				if(!ViewObject.IsArrivedGoal())
				{	// 一般登場機（終了までの待ち時間ReaminTimerを計算してなかった）
					RemainTimer result = RemainGoal;
					if(result.IsExist)
					{
						rating = true;
						if(!IsHuman || (IsHuman && !GetHuman.IsDate))
						{
							RemainGoal = RemainGoal.UpdateTimer(ViewObject);
							if(RemainGoal.IsFrozen)
								rating = false;
						}
					}
				}
				// Still on the way means only a nearby talk check; arrived, goal-less or stuck
				// means a new action.
				if(rating)
				{
					actionData.CheckNearTalk(GetHuman);
				}
				else
				{
					UpdateActionNPC(false);
				}
			}
		}
		return (false);
	}

	/// <summary>
	/// Jumps if already standing in the exit zone; otherwise walks to a random entrance object when
	/// outside the entrance zone, or to a random exit object. Without a view the goal is cleared
	/// and true is returned.
	/// </summary>
	public bool GoJumpArea(AreaName link)
	{
		if(IsView)
		{
			WorldData.Tag exit = WorldData.ExitAreaToTag(NowArea, link);
			if(ViewObject.IsStayZoneTag(exit))
			{
				ViewObject.JumpNextArea(link);
				return (true);
			}
			WorldData.Tag enter = WorldData.EntranceAreaToTag(NowArea, link);
			if(!ViewObject.IsStayZoneTag(enter))
			{
				GameObject[] findEnter = AreaController.Instance.GetFieldObjects(enter);
				if(findEnter != null && findEnter.Length > 0)
				{
					return (GotoObject(findEnter[UnityUtility.RangeRandom(0, findEnter.Length)]));
				}
			}
			GameObject[] find = AreaController.Instance.GetFieldObjects(exit);
			if(find != null && find.Length > 0)
			{
				return (GotoObject(find[UnityUtility.RangeRandom(0, find.Length)]));
			}
		}
		else
		{
			// Undrawn animals change area directly, so the walk goal no longer applies.
			if(RemainGoal.IsExist)
				ClearRemainGoal();
			return (true);
		}
		return (false);
	}

	// Gotoには使わないで、オブジェクトの座標を調べたい時のみコレ
	public Vector3 GetObjectPosition(GameObject gObj)
	{
		// Picks a random point inside the object's local-scale box shrunk to 90%, rotated by the
		// object's rotation and offset from its position; a scale of 10 gives offsets within ±4.5.
		// A null object gives Vector3.zero.
		if(gObj != null)
		{
			float x1 = gObj.transform.localScale.x * 0.9f;	//端でパスを作っていないので壁に当たりそうになるので小さくする
			float y1 = gObj.transform.localScale.y * 0.9f;
			float z1 = gObj.transform.localScale.z * 0.9f;
			Vector3 goalVec = new Vector3(-x1 / 2 + UnityEngine.Random.Range(0, x1), -y1/ 2 + UnityEngine.Random.Range(0, y1), -z1/ 2 + UnityEngine.Random.Range(0, z1));	//目的地　オブジェクトの範囲内のランダムな位置
			// Rotation is applied after the offset so the box follows the object's orientation.
			goalVec = gObj.transform.rotation * goalVec;
			Vector3 gObjPos = gObj.transform.position;	// キャッシュしておかないとrelease modeでは動かない
			return (new Vector3(gObjPos.x + goalVec.x, gObj.transform.position.y + goalVec.y, gObj.transform.position.z + goalVec.z));
		}
		return (Vector3.zero);
	}

	/// <summary>
	/// RemainGoal is replaced even when SetDestination fails or there is no view.
	/// </summary>
	public bool GotoObject(GameObject purposeObj, Vector3 position)
	{
		RemainGoal = new RemainTimer(purposeObj);
		if(IsView && ViewObject.SetDestination(position))
		{
			return (true);
		}
		return (false);
	}

	/// <summary>
	/// A zero position is treated as failure, which covers the null object case; a goal exactly at
	/// the origin is treated the same way.
	/// </summary>
	public bool GotoObject(GameObject purposeObj)
	{
		Vector3 goalVec = GetObjectPosition(purposeObj);
		return (goalVec != Vector3.zero && GotoObject(purposeObj, goalVec));
	}

	public virtual bool EatItem(MasterItem what)
	{
		return (false);
	}

	/// <summary>
	/// The JSON loads once into a static cache shared by every instance. Entries are keyed by tribe
	/// name, and Stewards go one level deeper, keyed by their home area's name.
	/// </summary>
	private Dictionary<string, object> jsonProfileHelp
	{
		get
		{
			if(dicProfileHelp == null)
			{
				dicProfileHelp = ResourceLoad.Json("ProfileHelp" + LanguageSettings.ResourceFooter);
			}
			if(dicProfileHelp != null)
			{
				string tribe = Tribe.ToString();
				if(dicProfileHelp.ContainsKey(tribe))
				{
					Dictionary<string, object> dicTribe = (Dictionary<string, object>)dicProfileHelp[tribe];
					if(dicTribe != null)
					{
						// A Steward without an enabled home area, or whose area has no entry, gets
						// null.
						if(Tribe == TribeCode.Steward)
						{
							AreaName homeArea = HomeArea;
							if(homeArea.IsEnable())
							{
								string name = homeArea.ToString();
								if(dicTribe.ContainsKey(name))
								{
									return ((Dictionary<string, object>)dicTribe[name]);
								}
							}
						}
						else
						{
							return (dicTribe);
						}
					}
				}
			}
			return (null);
		}
	}

	public string EasyProfileHelp
	{
		get
		{
			Dictionary<string, object> dicTribe = jsonProfileHelp;
			if(dicTribe != null)
			{
				string name = "description";
				if(dicTribe.ContainsKey(name))
				{
					return ((string)dicTribe[name]);
				}
			}
			return (null);
		}
	}

	public string EasyProfileJob
	{
		get
		{
			Dictionary<string, object> dicTribe = jsonProfileHelp;
			if(dicTribe != null)
			{
				string name = "title";
				if(dicTribe.ContainsKey(name))
				{
					return ((string)dicTribe[name]);
				}
			}
			return (null);
		}
	}

	/// <summary>
	/// Keys are "name" plus two digits, so opt 3 reads name03.
	/// </summary>
	protected string getInitialName(int opt)
	{
		string name = string.Format("name{0:D2}", opt);
		Dictionary<string, object> dicTribe = jsonProfileHelp;
		if(dicTribe != null && dicTribe.ContainsKey(name))
			return ((string)dicTribe[name]);
		return (null);
	}

	protected void updatePermanencyEffect()
	{
		if(IsView)
			ViewObject.UpdatePermanencyEffect();
	}

	public void AddEffectToOverhead(string name)
	{
		if(IsView)
			ViewObject.AddEffectToOverhead(name);
	}

	public void AddEffectToTop(string name)
	{
		if(IsView)
			ViewObject.AddEffectToTop(name);
	}
	#endregion

	#region Event
	protected byte curEvt;

	/// <summary>
	/// Stored as a byte, so only the first 256 event labels fit in the save.
	/// </summary>
	protected ScheduleSystem.EventLabel curEvent
	{
		get { return ((ScheduleSystem.EventLabel)curEvt); }
		set
		{
			curEvt = (byte)value;
			changeFlag = true;
		}
	}

	public bool IsEvent { get { return (curEvent != ScheduleSystem.EventLabel.None); } }

	/// <summary>
	/// Besides setting the event, this marks the battle data as needing saving and, for the player,
	/// turns off simple saves.
	/// </summary>
	public ScheduleSystem.EventLabel CurrentEvent
	{
		get{ return (curEvent); }
		set
		{
			changeFlag = true;
			curEvent = value;
			setDisableSimleSavePC();
		}
	}

	public bool IsArrivedRanch
	{
		get { return (NowArea.IsEqual(AreaName.area_ranch2)); }
	}

	public bool IsArrivedArena1
	{
		get { return (NowArea.IsEqual(AreaName.area_arena1)); }
	}

	public bool IsArrivedArena3
	{
		get { return (NowArea.IsEqual(AreaName.area_arena3)); }
	}

	public bool IsArrivedAtriumGarden
	{
		get { return (NowArea.IsEqual(AreaName.area_garden_p)); }
	}

	public bool IsArrivedStoneBridge
	{
		get { return (NowArea.IsEqual(AreaName.area_stonebridge)); }
	}

	public bool IsArrivedToweroffortune
	{
		get { return (NowArea.IsEqual(AreaName.area_toweroffortune)); }
	}

	public bool IsArrivedHugerock
	{
		get { return (NowArea.IsEqual(AreaName.area_hugerock)); }
	}

	public bool IsArrivedThermae
	{
		get { return (NowArea.IsEqual(AreaName.area_thermae)); }
	}

	public bool IsArrivedTavern
	{
		get { return (NowArea.IsEqual(AreaData.PubArea)); }
	}

	public bool IsArrivedWaterFall
	{
		get { return (NowArea.IsEqual(AreaName.area_waterfall)); }
	}

	public bool IsArrivedGatePark
	{
		get { return (NowArea.IsEqual(AreaName.area_gatepark)); }
	}

	/// <summary>
	/// The NeedSaveBattle bit is raised for every animal, not only the player.
	/// </summary>
	protected void setDisableSimleSavePC()
	{
		if(IsPlayer)
			WorldData.SetDisableSimleSavePC();
		setBasicFlags(animalFlags.NeedSaveBattle);
	}
	#endregion

	// セーフティバリア（呼んだ場所から)指定秒だけEvent進行やタイマー処理等を止める
	public void SetPauseTimer(int second)
	{
		// Passes through to actionData, which must not be null.
		actionData.SetPauseTimer(second);
	}

	public bool IsPauseTimer { get { return (actionData.IsPauseTimer); } }


	#region Wrap
	public virtual byte WrapSlotNo { get { return (0); } }
	public virtual bool IsWrapSlotPC { get { return (false); } }
	public virtual string WrapName { get { return (Name); } }
	public virtual string WrapFullName { get { return (FullName); } }
	public virtual Param WrapParam(ParamCode code) { return (GetParam(code)); }

	/// <summary>
	/// Defaults read the animal's own stats; subclasses may override them to show another set.
	/// </summary>
	public virtual int WrapAgilityNow { get { return (WrapParam(ParamCode.Agility).Now); } }
	public virtual int WrapStrengthNow { get { return (WrapParam(ParamCode.Strength).Now); } }
	public virtual int WrapSpiritNow { get { return (WrapParam(ParamCode.Spirit).Now); } }
	public int WrapTotalValue3S { get { return (WrapAgilityNow + WrapStrengthNow + WrapSpiritNow); } }
	/// <summary>
	/// Integer division, so 100, 100 and 101 give 100.
	/// </summary>
	public int WrapAverageValue3S { get { return (WrapTotalValue3S / 3); } }

	public virtual EnchantData WrapEnchant { get { return (Enchant); } }
	/// <summary>
	/// Unlike ParamBoost, this applies whenever an EnchantData exists, even when nothing is
	/// equipped.
	/// </summary>
	public int WrapParamBoost(ParamCode code)
	{
		EnchantData ec = WrapEnchant;
		if(ec != null)
		{
			ItemType eqType;
			switch(code)
			{
			case ParamCode.Agility:
				eqType = ItemType.BoostAgility;
				break;
			case ParamCode.Strength:
				eqType = ItemType.BoostStrength;
				break;
			default:	// Spirit
				eqType = ItemType.BoostSpirit;
				break;
			}
			return ((int)ec.GetEffectValue(eqType));
		}
		return (0);
	}

	private const int wp_paramLimit = 384;
	public int WrapAgilityBoost { get { return (UnityUtility.Range(0, wp_paramLimit, WrapAgilityNow + WrapParamBoost(ParamCode.Agility))); } }
	public int WrapStrengthBoost { get { return (UnityUtility.Range(0, wp_paramLimit, WrapStrengthNow + WrapParamBoost(ParamCode.Strength))); } }
	public int WrapSpiritBoost { get { return (UnityUtility.Range(0, wp_paramLimit, WrapSpiritNow + WrapParamBoost(ParamCode.Spirit))); } }
	#endregion


	public virtual bool IsCanDungeon { get { return (false); } }
	public bool IsDungeon { get { return (chkBasicFlags(animalFlags.Dungeon)); } }
	public virtual void SetDungeonFlag(bool value) {}

	/// <summary>
	/// When no party is found and none is waiting to return, the dungeon flag is cleared as a side
	/// effect.
	/// </summary>
	protected PartyManager.PartyData findDungeonParty()
	{
		var work = WorldData.DungeonPartys.Find(AnimalId);
		if(work != null)
			return work;

		if(!WorldData.DungeonPartys.IsWaitReturns(AnimalId))
			SetDungeonFlag(false);
		return (null);
	}
	protected virtual void thinkDungeonParty()
	{
		var work = findDungeonParty();
		if(work != null)
		{
			switch(work.PartyResult)
			{
			case PartyManager.PartyData.Result.Ready:
			case PartyManager.PartyData.Result.Explore:
			case PartyManager.PartyData.Result.Finished:
				break;
			}
		}
	}

	#region Enchant
	protected EnchantData enchantData;

	/// <summary>
	/// Created on first read for humans and Imus, with the default equip limit, since
	/// LimitEquipEnchant falls back to it while enchantData is null; other tribes get null.
	/// </summary>
	public EnchantData Enchant
	{
		get
		{
			if(IsHuman || IsImu)
			{
				if(enchantData == null)
					enchantData = new EnchantData(LimitEquipEnchant);
				return (enchantData);
			}
			return (null);
		}
	}
	/// <summary>
	/// Stores a new copy of the argument, so later changes to ed do not reach this animal; null or
	/// equal data is ignored.
	/// </summary>
	public bool SetEnchant(EnchantData ed)
	{
		if(IsHuman || IsImu)
		{
			if(ed != null && !ed.IsEqual(enchantData))
			{
				enchantData = new EnchantData(ed);
				changeFlag = true;
				return (true);
			}
		}
		return (false);
	}

	// プレイヤーは世代から、村人は初代かどうかで装着数が決まる
	private int defaultLimitEquipEnchant
	{
		// The player's limit is its generation clamped into 1..3, so generation 5 gives 3.
		// First-generation villagers get 1, other villagers 2, Imus 1 and everyone else 0.
		get
		{
			if(IsHuman)
			{
				if(IsPlayer)
					return (UnityUtility.Range(1, 3, WorldData.SaveData.PlayersGeneration));
				if(GetHuman.IsFirstGeneration)
					return (1);
				return (2);
			}
			if(IsImu)
				return (1);
			return (0);
		}
	}

	public int LimitEquipEnchant { get { return (enchantData != null ? enchantData.LimitEquip : defaultLimitEquipEnchant); } }
	/// <summary>
	/// Only raises the stored limit to the default, never lowers it.
	/// </summary>
	public void CorrectLimitEquipEnchant()
	{
		if(enchantData != null)
		{
			int correct = defaultLimitEquipEnchant;
			int enchant = enchantData.LimitEquip;
			if(correct > enchant)
			{
				enchantData.AddLimitEquip(correct - enchant);
			}
		}
	}

	public bool IsEquipEnchant { get { return (enchantData != null && enchantData.CountEquip > 0); } }
	public float GetEnchantEffectValue(ItemType type)
	{
		return (enchantData == null ? 0.0f : enchantData.GetEffectValue(type));
	}

	public ItemData GetEquipEnchant(int ofs)
	{
		// Out-of-range offsets or missing data give ItemData.None rather than throwing.
		return (enchantData != null && ofs >= 0 && ofs < enchantData.CountEquip ? enchantData.Equips[ofs] : ItemData.None);
	}

	public void RemoveEnchantAll()
	{
		if(!IsPlayer)
		{
			if(enchantData != null)
			{
				enchantData = null;
				changeFlag = true;
			}
		}
	}
	#endregion

	public virtual bool TestItemFlag(MasterItem what)
	{
		return (false);
	}

#region Costume

	public virtual uint CurrentCostumeItemId { get { return (0); } }
	public bool IsEquipCostume { get { return (CurrentCostumeItemId != 0); } }

	public virtual uint ViewCostumeId { get { return (0); } }
	public MasterCostume ViewCostume { get { return (Master.GetCostumeRecord(ViewCostumeId)); } }

	// コスチュームの設定とhumanとPCの同期をして上書き保存をかける
	public virtual bool SetCostume(uint itemId)
	{
		return (false);
	}

	/// <summary>
	/// Only for non-players with a previous costume; the message is queued while the world runs, or
	/// while paused for an event or the daily angel.
	/// </summary>
	public void TelopBackCostume(uint old)
	{
		if(!IsPlayer && old != 0)
		{
			if(!WorldData.IsPauseWorld || WorldData.IsEventPause || WorldData.IsDailyAngel)
			{
				MasterItem item = Master.GetItemRecord(old);
				if(item != null)
				{
					string message = string.Format(SystemText.CollectCostumesTelop.GetText(), FullName, item.Name);
					WorldData.TelopMessages.Append(message);
				}
			}
		}
	}
#endregion


#region Accessory

	public virtual AccessoryData Accessory { get { return (null); } }

	/// <summary>
	/// Returns 0 when there is no accessory data, so IsEquipAccessory reads false.
	/// </summary>
	public uint GetCurrentAccessory(AccessoryType aType)
	{
		return (Accessory == null ? 0 : Accessory.GetCurrentEquip(aType));
	}
	public bool IsEquipAccessory(AccessoryType aType) { return (GetCurrentAccessory(aType) != 0); }
	public bool IsEquipGlass { get { return (IsEquipAccessory(AccessoryType.Glass)); } }
	public bool IsEquipShoulder { get { return (IsEquipAccessory(AccessoryType.Shoulder)); } }
	public bool IsEquipHead { get { return (IsEquipAccessory(AccessoryType.Head)); } }
	public bool IsEquipHip { get { return (IsEquipAccessory(AccessoryType.Hip)); } }

	// データベースにアクセサリがセットされているかビューでモデルを盛っているかを返す
	public virtual bool IsShowAccessory(AccessoryType aType)
	{
		return (false);
	}
	public virtual void RemoveAccessory(AccessoryType aType)
	{
	}
#endregion


	public virtual float TalkMoveTimeoutTime { get { return (50); } }
}
