/*
 * Represents one owned skill as a small value: the skill id, an equip slot byte and accumulated
 * experience, with a dirty flag telling whether it needs saving. It round-trips the same three
 * values through a string dictionary, .NET binary serialization and the SaveManager stream.
 * Everything else, from name and type to level and effect value, is read lazily from the master
 * record found by id, with a neutral default when the id is zero or no record comes back. Static
 * comparators order skill lists for each slot and battle use, and a static helper decides
 * attribute advantage between an attack and a defense.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

[System.Serializable]
public struct SkillData : ISerializable
{
#pragma warning disable 0219, 0414

	public enum AttributeBonusType { None, Up, Down }

	#region シリアライズ内容
	/// <summary>
	/// Dirty flag behind IsChanged: set by construction from an id, a real Slot change or AddExp,
	/// and false after loading from JSON or binary serialization; none of the saved forms include
	/// it.
	/// </summary>
	[System.NonSerialized]
	bool changed;

	/// <summary>
	/// Zero marks an empty slot. IsExist, the master lookup and SaveToStream all branch on it.
	/// </summary>
	uint skillId; //0なら空き
	/// <summary>
	/// Raw SkillSlot value kept as a byte; Slot casts it both ways, and every save format writes
	/// this byte.
	/// </summary>
	byte slot;
	/// <summary>
	/// Total accumulated experience, not experience within the current level; Level, ExpNow and
	/// IsLevelMax are all derived from it.
	/// </summary>
	int exp;
	#endregion

	/// <summary>
	/// Cache for the master record, filled on first use of the skill property and reset to null by
	/// every constructor.
	/// </summary>
	[System.NonSerialized]
	MasterSkill masterSkill;

	public SkillData(uint skillId, SkillSlot slot = SkillSlot.None, int exp = 0)
	{
		this.skillId = skillId;
		this.slot = (byte)slot;
		this.exp = exp;

		this.changed = true;
		this.masterSkill = null;
	}

	/// <summary>
	/// Expects every value as a string under skill_id, slot and exp, as JsonValue writes them; a
	/// missing key, a non-string value or unparsable text throws. The loaded data counts as already
	/// saved.
	/// </summary>
	public SkillData(Dictionary<string, object> json)
	{
		this.skillId = uint.Parse((string)json["skill_id"]);
		this.slot = byte.Parse((string)json["slot"]);
		this.exp = int.Parse((string)json["exp"]);

		this.changed = false;
		this.masterSkill = null;
	}

	// Serialization constructor
	public SkillData(SerializationInfo info, StreamingContext context)
	{
		// Keys and types must match the ones GetObjectData writes.
		this.skillId = info.GetUInt32("skill_id");
		this.slot = (byte)info.GetValue("slot", typeof(byte));
		this.exp = (int)info.GetValue("exp", typeof(int));

		this.changed = false;
		this.masterSkill = null;
	}

	//データが存在するか
	public bool IsExist { get { return (skillId != 0); } }

	//空データ
	static public SkillData None { get { return new SkillData(0, SkillSlot.None, 0); } }

	//保存する必要があるか
	public bool IsChanged { get { return changed; } set { changed = value; } }

	//スキルID
	public uint SkillId { get { return skillId; } }

	//装備スロット
	public SkillSlot Slot
	{
		get { return (SkillSlot)slot; }
		// Only a real change sets the dirty flag, so assigning the current slot leaves IsChanged
		// untouched.
		set
		{
			if (Slot != value)
			{
				slot = (byte)value;
				changed = true;
			}
		}
	}

	//経験値
	public int Exp { get { return exp; } }

	/// <summary>
	/// Adds only positive amounts and only while below the level cap, so an empty skill, whose
	/// Level and LevelMax are both 0, never gains anything. Exp is not clamped, so one large gain
	/// can run past the cap.
	/// </summary>
	public void AddExp(int value, bool isPC)
	{
		if (value > 0 && !IsLevelMax)
		{
			exp += value;
			changed = true;

			// Since gains stop once the cap is reached, the achievement is reported from the call
			// that reaches it, and only for player characters.
			if (isPC && IsLevelMax)
				WorldData.Achievement.SetComplete(AchievementData.Kind.SkillLv_Max);
		}
	}

	//現在の経験値
	public int ExpNow
	{
		get
		{
			// Experience into the current level: if Master.GetExpFromLevel gives 100 for the
			// current level and exp is 150, this returns 50.
			if (skill != null)
				return exp - Master.GetExpFromLevel(skill.ExpId, Level);
			return 0;
		}
	}

	//次のレベルまでの経験値
	public int ExpNext
	{
		get
		{
			if (skill != null)
			{
				// Returns 0 when there is no skill record or no experience record for the current
				// level.
				MasterExp record = Master.GetExpRecord(skill.ExpId, Level);

				if (record != null)
					return record.NextExp;
			}
			return 0;
		}
	}

	//レベルが最大かどうか
	public bool IsLevelMax { get { return Level >= LevelMax; } }

	//引数のオブジェクトのコピー
	static public SkillData Clone(SkillData skill)
	{
		// An empty source gives None whatever its slot or exp; otherwise the copy drops the cached
		// master record and starts marked as changed.
		return skill.IsExist ? new SkillData(skill.skillId, skill.Slot, skill.exp) : None;
	}

	// State objects and other data are serialized.
	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		info.AddValue("skill_id", this.skillId, typeof(uint));
		info.AddValue("slot", this.slot, typeof(byte));
		info.AddValue("exp", this.exp, typeof(int));
	}

	//ハッシュデータ作成
	public Dictionary<string, object> JsonValue
	{
		get
		{
			// All values are written as strings, the form the dictionary constructor parses back.
			Dictionary<string, object> json = new Dictionary<string, object>();
			json.Add("skill_id", skillId.ToString());
			json.Add("slot", slot.ToString());
			json.Add("exp", exp.ToString());

			return json;
		}
	}

	#region プロパティ
	/// <summary>
	/// Every accessor below goes through this and falls back to a default (null, 0, false or a None
	/// value) when it returns null, which happens for id 0 and whenever Master.GetSkillRecord
	/// returns null.
	/// </summary>
	MasterSkill skill
	{
		get
		{
			if (skillId != 0)
			{
				if (masterSkill == null)
					masterSkill = Master.GetSkillRecord(skillId);

				return masterSkill;
			}
			return null;
		}
	}

	public string Name { get { return (skill != null) ? skill.Name : null; } }
	public SkillType Type { get { return (skill != null) ? skill.Type : SkillType.None; } }
	public bool IsAttack { get { return (skill != null) ? skill.IsAttack : false; } }
	public bool IsGuard { get { return (skill != null) ? skill.IsGuard : false; } }
	public bool IsHeal { get { return (skill != null) ? skill.IsHeal : false; } }
	public bool IsCanCounter { get { return (skill != null) ? skill.IsCanCounter : false; } }
	public bool IsSpecfic
	{
		get
		{
			if (skill == null)
				return false;

			// Drain, Percentage, GuardBreak and Destruct are the only types counted here; the same
			// four share one rank in sortPriorityTypeC.
			switch (skill.Type)
			{
				case SkillType.Drain:
				case SkillType.Percentage:
				case SkillType.GuardBreak:
				case SkillType.Destruct:
					return true;

				default:
					return false;
			}
		}
	}
	public SkillAttribute Attribute { get { return (skill != null) ? skill.Attribute : SkillAttribute.None; } }
	public WeaponAttribute WeaponAttribute { get { return (skill != null) ? skill.WeaponAttribute : global::WeaponAttribute.None; } }
	public byte Rarity { get { return (skill != null) ? skill.Rarity : (byte)0; } }

	public bool IsActiveSkill(WeaponAttribute attribute)
	{
		// Needs a master record, an equipped slot and a skill weapon attribute equal to the given
		// one.
		if (skill != null && Slot != SkillSlot.None && WeaponAttribute == attribute)
			return true;

		return false;
	}

	public int GetLevel(int exp)
	{
		// Looks the level up in the skill's experience table from the stored exp, passing LevelMax
		// along; 0 without a record.
		return (skill != null) ? Master.GetLevelFromExp(skill.ExpId, this.exp, LevelMax) : 0;
	}

	public int Level { get { return GetLevel(exp); } }
	public int LevelMax { get { return (skill != null) ? skill.LevelMax : 0; } }
	public uint ExpId { get { return (skill != null) ? skill.ExpId : 0; } }

	static float getEffectValueFromLevel(float effectValue, float riseEffectValue, int level)
	{
		// Level 1 or lower adds nothing; each level above 1 adds riseEffectValue once, so base 10
		// with rise 2 at level 4 gives 10 + 3 * 2 = 16.
		float value = (level <= 1) ? 0.0f : (level - 1) * riseEffectValue;
		return effectValue + value;
	}

	//効果値
	public float EffectValue { get { return (skill != null) ? getEffectValueFromLevel(skill.EffectValue, skill.RiseEffectValue, Level) : 0.0f; } }

	public float EffectValue2 { get { return (skill != null) ? skill.EffectValue2 : 0; } }
	public int Hit { get { return (skill != null) ? skill.Hit : 0; } }
	public int Critical { get { return (skill != null) ? skill.Critical : 0; } }
	public bool IsEnableCritical { get { return (skill != null) ? skill.IsEnableCritical : false; } }
	public int Cost { get { return (skill != null) ? skill.Cost : 0; } }
	/// <summary>
	/// An empty skill reports ShortSingle rather than a none value, so the range-based sort keys
	/// still rank it.
	/// </summary>
	public SkillRange Range { get { return (skill != null) ? skill.Range : SkillRange.ShortSingle; } }
	public bool IsAllRange { get { return (skill != null) ? skill.IsAllRange : false; } }
	public bool IsSingleRange { get { return (skill != null) ? skill.IsSingleRange : false; } }
	public bool IsShortRange { get { return (skill != null) ? skill.IsShortRange : false; } }
	public bool IsMiddleRange { get { return (skill != null) ? skill.IsMiddleRange : false; } }
	public bool IsLongRange { get { return (skill != null) ? skill.IsLongRange : false; } }
	public bool IsSpSkill { get { return (skill != null) ? skill.IsSpSkill : false; } }
	public bool IsSmallAttack { get { return (skill != null) ? skill.IsSmallAttack : false; } }
	public bool IsMediumAttack { get { return (skill != null) ? skill.IsMediumAttack : false; } }
	public bool IsLargeAttack { get { return (skill != null) ? skill.IsLargeAttack : false; } }

	//攻撃回数
	public int Count(WeaponStance stance)
	{
		if (skill != null)
			return (stance == WeaponStance.DuelWield) ? skill.CountDual : skill.Count;

		return 0;
	}

	//アニメーション名
	public string AnimationName { get { return (skill != null) ? skill.AnimationName : null; } }

	//エフェクト
	public string SelfEffectName { get { return (skill != null) ? skill.SelfEffectName : null; } }
	public string TargetEffectName { get { return (skill != null) ? skill.TargetEffectName : null; } }

	//アイコン
	public string IconName { get { return (skill != null) ? skill.IconName : null; } }

	//スキルイベントがあった場合の割合
	public float EventMag { get { return (skill != null) ? skill.EventMag : 0.0f; } }

	//スキルイベントがあった場合の効果値
	public float EventEffectValue { get { return (skill != null) ? (EffectValue * EventMag) : 0.0f; } }
	public string EventIconName
	{
		get
		{
			if (skill != null)
			{
				string name = skill.EventIconName;
				// Falls back to the regular icon when the event icon name is null or empty.
				return string.IsNullOrEmpty(name) ? IconName : name;
			}
			return null;
		}
	}

	//演出時間
	public float EndTime { get { return (skill != null) ? skill.EndTime : 0.0f; } }

	//カメラタイプ
	public SkillCamera.Types CameraType { get { return (skill != null) ? skill.CameraType : SkillCamera.Types.None; } }

	//装備中や技のスロットに登録されているかどうか
	public bool IsEquipped { get { return (Slot != SkillSlot.None) ; } }
	#endregion

	#region ソート
	/// <summary>
	/// Each comparator returns a negative number to put x first. Keys written y minus x sort high
	/// values first, keys written x minus y sort low values first, and the first key that differs
	/// decides. Float differences map to 1 or -1, since fractions below one would vanish as an int.
	/// Ties end on the higher SkillId first. Here defensive types lead: with x Guard (4) and y
	/// Attack (1), 1 - 4 = -3 puts the guard first.
	/// </summary>
	public static int Slot1SortFunc(SkillData x, SkillData y)
	{
		int result = y.sortPriorityTypeB - x.sortPriorityTypeB;
		if (result != 0)
			return result;

		result = y.Rarity - x.Rarity;
		if (result != 0)
			return result;

		float effectValueDiff = y.EffectValue - x.EffectValue;
		if (effectValueDiff != 0.0f)
			return (effectValueDiff > 0.0f) ? 1 : -1;

		// Cheaper skills come first at this step.
		result = x.Cost - y.Cost;
		if (result != 0)
			return result;

		return (int)(y.SkillId - x.SkillId);
	}

	public static int Slot2SortFunc(SkillData x, SkillData y)
	{
		// Attacks lead, then reach ranked by sortPriorityRangeD, which favours all-target and
		// longer ranges.
		int result = y.sortPriorityTypeA - x.sortPriorityTypeA;
		if (result != 0)
			return result;

		result = y.sortPriorityRangeD - x.sortPriorityRangeD;
		if (result != 0)
			return result;

		result = y.Rarity - x.Rarity;
		if (result != 0)
			return result;

		float effectValueDiff = y.EffectValue - x.EffectValue;
		if (effectValueDiff != 0.0f)
			return (effectValueDiff > 0.0f) ? 1 : -1;

		result = x.Cost - y.Cost;
		if (result != 0)
			return result;

		return (int)(y.SkillId - x.SkillId);
	}

	/// <summary>
	/// Slots 3, 4 and 5 share the same first two keys, attack type then single targets short to
	/// long, and differ in which attack-size flag ranks next: large, small and medium respectively.
	/// </summary>
	public static int Slot3SortFunc(SkillData x, SkillData y)
	{
		int result = y.sortPriorityTypeA - x.sortPriorityTypeA;
		if (result != 0)
			return result;

		result = y.sortPriorityRangeC - x.sortPriorityRangeC;
		if (result != 0)
			return result;

		result = y.sortPriorityLargeAttack - x.sortPriorityLargeAttack;
		if (result != 0)
			return result;

		result = y.Rarity - x.Rarity;
		if (result != 0)
			return result;

		float effectValueDiff = y.EffectValue - x.EffectValue;
		if (effectValueDiff != 0.0f)
			return (effectValueDiff > 0.0f) ? 1 : -1;

		result = x.Cost - y.Cost;
		if (result != 0)
			return result;

		return (int)(y.SkillId - x.SkillId);
	}

	public static int Slot4SortFunc(SkillData x, SkillData y)
	{
		int result = y.sortPriorityTypeA - x.sortPriorityTypeA;
		if (result != 0)
			return result;

		result = y.sortPriorityRangeC - x.sortPriorityRangeC;
		if (result != 0)
			return result;

		result = y.sortPrioritySmallAttack - x.sortPrioritySmallAttack;
		if (result != 0)
			return result;

		result = y.Rarity - x.Rarity;
		if (result != 0)
			return result;

		// Effect per point of cost, with zero effect or zero cost counted as 0 so nothing divides
		// by zero: effect 30 at cost 10 gives 3, effect 20 at cost 5 gives 4, so the second sorts
		// first.
		float xv = (x.EffectValue == 0.0f || x.Cost == 0) ? 0.0f : (x.EffectValue / x.Cost);
		float yv = (y.EffectValue == 0.0f || y.Cost == 0) ? 0.0f : (y.EffectValue / y.Cost);

		float effectValueDiff = yv - xv;
		if (effectValueDiff != 0.0f)
			return (effectValueDiff > 0.0f) ? 1 : -1;

		return (int)(y.SkillId - x.SkillId);
	}

	public static int Slot5SortFunc(SkillData x, SkillData y)
	{
		int result = y.sortPriorityTypeA - x.sortPriorityTypeA;
		if (result != 0)
			return result;

		result = y.sortPriorityRangeC - x.sortPriorityRangeC;
		if (result != 0)
			return result;

		result = y.sortPriorityMediumAttack - x.sortPriorityMediumAttack;
		if (result != 0)
			return result;

		result = y.Rarity - x.Rarity;
		if (result != 0)
			return result;

		// Cost is compared before effect value here, the reverse of the other slot orders.
		result = x.Cost - y.Cost;
		if (result != 0)
			return result;

		float effectValueDiff = y.EffectValue - x.EffectValue;
		if (effectValueDiff != 0.0f)
			return (effectValueDiff > 0.0f) ? 1 : -1;

		return (int)(y.SkillId - x.SkillId);
	}

	public static int SPSlotSortFunc(SkillData x, SkillData y)
	{
		// Rarity leads in this order, before range, and wider reach is preferred.
		int result = y.Rarity - x.Rarity;
		if (result != 0)
			return result;

		result = y.sortPriorityRangeA - x.sortPriorityRangeA;
		if (result != 0)
			return result;

		float effectValueDiff = y.EffectValue - x.EffectValue;
		if (effectValueDiff != 0.0f)
			return (effectValueDiff > 0.0f) ? 1 : -1;

		return (int)(y.SkillId - x.SkillId);
	}

	/// <summary>
	/// The three battle power and spread orders share type then single-target preference and then
	/// differ: spread takes cheaper first, human power takes stronger effect first, monster power
	/// takes costlier first and never compares effect value.
	/// </summary>
	public static int BattleSpreadSortFunc(SkillData x, SkillData y)
	{
		int result = y.sortPriorityTypeC - x.sortPriorityTypeC;
		if (result != 0)
			return result;

		result = y.sortPriorityRangeB - x.sortPriorityRangeB;
		if (result != 0)
			return result;

		result = x.Cost - y.Cost;
		if (result != 0)
			return result;

		result = y.Rarity - x.Rarity;
		if (result != 0)
			return result;

		float effectValueDiff = y.EffectValue - x.EffectValue;
		if (effectValueDiff != 0.0f)
			return (effectValueDiff > 0.0f) ? 1 : -1;

		return (int)(y.SkillId - x.SkillId);
	}

	public static int BattleHumanPowerSortFunc(SkillData x, SkillData y)
	{
		int result = y.sortPriorityTypeC - x.sortPriorityTypeC;
		if (result != 0)
			return result;

		result = y.sortPriorityRangeB - x.sortPriorityRangeB;
		if (result != 0)
			return result;

		float effectValueDiff = y.EffectValue - x.EffectValue;
		if (effectValueDiff != 0.0f)
			return (effectValueDiff > 0.0f) ? 1 : -1;

		result = x.Cost - y.Cost;
		if (result != 0)
			return result;

		result = y.Rarity - x.Rarity;
		if (result != 0)
			return result;

		return (int)(y.SkillId - x.SkillId);
	}

	public static int BattleMonsterPowerSortFunc(SkillData x, SkillData y)
	{
		int result = y.sortPriorityTypeC - x.sortPriorityTypeC;
		if (result != 0)
			return result;

		result = y.sortPriorityRangeB - x.sortPriorityRangeB;
		if (result != 0)
			return result;

		result = y.Cost - x.Cost;
		if (result != 0)
			return result;

		result = y.Rarity - x.Rarity;
		if (result != 0)
			return result;

		return (int)(y.SkillId - x.SkillId);
	}

	public static int BattleHumanComboSortFunc(SkillData x, SkillData y)
	{
		int result = y.sortPriorityTypeD - x.sortPriorityTypeD;
		if (result != 0)
			return result;

		result = y.sortPriorityRangeC - x.sortPriorityRangeC;
		if (result != 0)
			return result;

		// Operands are reversed, so weaker effect values come first in this order.
		float effectValueDiff = x.EffectValue - y.EffectValue;
		if (effectValueDiff != 0.0f)
			return (effectValueDiff > 0.0f) ? 1 : -1;

		result = y.Rarity - x.Rarity;
		if (result != 0)
			return result;

		return (int)(y.SkillId - x.SkillId);
	}

	public static int BattleMonsterComboSortFunc(SkillData x, SkillData y)
	{
		int result = y.sortPriorityTypeD - x.sortPriorityTypeD;
		if (result != 0)
			return result;

		result = y.sortPriorityRangeB - x.sortPriorityRangeB;
		if (result != 0)
			return result;

		result = x.Cost - y.Cost;
		if (result != 0)
			return result;

		result = y.Rarity - x.Rarity;
		if (result != 0)
			return result;

		float effectValueDiff = y.EffectValue - x.EffectValue;
		if (effectValueDiff != 0.0f)
			return (effectValueDiff > 0.0f) ? 1 : -1;

		return (int)(y.SkillId - x.SkillId);
	}

	//高いほど範囲が広い
	int sortPriorityRangeA
	{
		// Each priority helper below returns 0 for values it does not list, which puts those
		// skills last under descending keys; an empty skill has Type None and so gets 0 from every
		// type helper.
		get
		{
			switch (Range)
			{
				case SkillRange.LongAll: return 6;
				case SkillRange.MiddleAll: return 5;
				case SkillRange.ShortAll: return 4;
				case SkillRange.LongSingle: return 3;
				case SkillRange.MiddleSingle: return 2;
				case SkillRange.ShortSingle: return 1;
			}
			return 0;
		}
	}

	int sortPriorityRangeB
	{
		get
		{
			// Separates single targets (2) from all targets (1) and ignores distance.
			switch (Range)
			{
				case SkillRange.ShortSingle:
				case SkillRange.MiddleSingle:
				case SkillRange.LongSingle:
					return 2;

				case SkillRange.ShortAll:
				case SkillRange.MiddleAll:
				case SkillRange.LongAll:
					return 1;
			}
			return 0;
		}
	}

	int sortPriorityRangeC
	{
		get
		{
			// Single targets first, short to long, then all-target ranges from long to short.
			switch (Range)
			{
				case SkillRange.ShortSingle: return 6;
				case SkillRange.MiddleSingle: return 5;
				case SkillRange.LongSingle: return 4;
				case SkillRange.LongAll: return 3;
				case SkillRange.MiddleAll: return 2;
				case SkillRange.ShortAll: return 1;
			}
			return 0;
		}
	}

	int sortPriorityRangeD
	{
		get
		{
			// All-target long and middle ranges rank highest, then single long and middle, then
			// both short ranges with all-target ahead of single.
			switch (Range)
			{
				case SkillRange.LongAll: return 6;
				case SkillRange.MiddleAll: return 5;
				case SkillRange.LongSingle: return 4;
				case SkillRange.MiddleSingle: return 3;
				case SkillRange.ShortAll: return 2;
				case SkillRange.ShortSingle: return 1;
			}
			return 0;
		}
	}

	int sortPriorityTypeA
	{
		get
		{
			// Scapegoat and the four special types are not listed and get 0, below the defensive
			// types.
			switch (Type)
			{
				case SkillType.Attack: return 3;
				case SkillType.Heal: return 2;

				case SkillType.Guard:
				case SkillType.Dodge:
				case SkillType.Counter:
				case SkillType.AttackGuard:
					return 1;
			}
			return 0;
		}
	}

	int sortPriorityTypeB
	{
		get
		{
			// Defensive types share the top rank here, the reverse of sortPriorityTypeA where
			// attack leads.
			switch (Type)
			{
				case SkillType.Guard:
				case SkillType.Dodge:
				case SkillType.Counter:
				case SkillType.Scapegoat:
					return 4;

				case SkillType.AttackGuard: return 3;
				case SkillType.Heal: return 2;
				case SkillType.Attack: return 1;
			}
			return 0;
		}
	}

	int sortPriorityTypeC
	{
		get
		{
			switch (Type)
			{
				case SkillType.Attack: return 5;

				case SkillType.Drain:
				case SkillType.Percentage:
				case SkillType.GuardBreak:
				case SkillType.Destruct:
					return 4;

				case SkillType.Heal: return 3;

				case SkillType.Guard:
				case SkillType.Dodge:
				case SkillType.Counter:
				case SkillType.Scapegoat:
				case SkillType.AttackGuard:
					return 2;

				case SkillType.Escape: return 1;
			}
			return 0;
		}
	}

	int sortPriorityTypeD
	{
		get
		{
			// Percentage ranks highest, and Attack and Drain share rank 4.
			switch (Type)
			{
				case SkillType.Percentage: return 7;
				case SkillType.GuardBreak: return 6;
				case SkillType.Destruct: return 5;
				case SkillType.Attack: return 4;
				case SkillType.Drain: return 4;
				case SkillType.Heal: return 3;
				case SkillType.AttackGuard: return 2;

				case SkillType.Guard:
				case SkillType.Dodge:
				case SkillType.Counter:
				case SkillType.Escape:
				case SkillType.Scapegoat:
					return 1;
			}
			return 0;
		}
	}

	/// <summary>
	/// Flags become 0 or 1 so they can join the subtraction chains above.
	/// </summary>
	int sortPriorityLargeAttack { get { return IsLargeAttack ? 1 : 0; } }
	int sortPriorityMediumAttack { get { return IsMediumAttack ? 1 : 0; } }
	int sortPrioritySmallAttack { get { return IsSmallAttack ? 1 : 0; } }
	#endregion

	#region ダメージ計算
	//属性相性
	public static AttributeBonusType GetAttributeBonusType(SkillAttribute attackAttribute, SkillAttribute defenseAttribute)
	{
		// A result is given only for two different non-None attributes; swapping the arguments
		// swaps Up and Down, and any pairing outside Slash, Blow and Shoot gives None.
		if (attackAttribute != SkillAttribute.None
				&& defenseAttribute != SkillAttribute.None
				&& attackAttribute != defenseAttribute)
		{
			//斬：打に強く、撃に弱い
			if (attackAttribute == SkillAttribute.Slash)
			{
				if (defenseAttribute == SkillAttribute.Blow)
					return AttributeBonusType.Up; //斬→打

				if (defenseAttribute == SkillAttribute.Shoot)
					return AttributeBonusType.Down; //斬→撃
			}
			//打：撃に強く、斬に弱い
			else if (attackAttribute == SkillAttribute.Blow)
			{
				if (defenseAttribute == SkillAttribute.Slash)
					return AttributeBonusType.Down; //打→斬

				if (defenseAttribute == SkillAttribute.Shoot)
					return AttributeBonusType.Up; //打→撃
			}
			//撃：斬に強く、打に弱い
			else if (attackAttribute == SkillAttribute.Shoot)
			{
				if (defenseAttribute == SkillAttribute.Slash)
					return AttributeBonusType.Up; //撃→斬

				if (defenseAttribute == SkillAttribute.Blow)
					return AttributeBonusType.Down; //撃→打
			}
		}

		return AttributeBonusType.None;
	}
	#endregion

	#region Save/Load
	/// <summary>
	/// An empty skill writes only its id. LoadFromStream must read the values back in exactly this order.
	/// </summary>
	public void SaveToStream()
	{
		SaveManager.Write(skillId);

		if (skillId != 0)
		{
			// Slot goes out as its raw byte, which LoadFromStream reads back with ReadByte and
			// casts.
			SaveManager.Write(slot);
			SaveManager.Write(exp);
		}
	}

	/// <summary>
	/// Builds through the id constructor, so the loaded skill starts marked as changed and with no
	/// cached master record.
	/// </summary>
	public static SkillData LoadFromStream()
	{
		uint skillId = SaveManager.ReadUInt();
		SkillSlot slot;
		int exp;

		// Slot and exp are read only for a nonzero id, matching the SaveToStream layout.
		if (skillId != 0)
		{
			slot = (SkillSlot)SaveManager.ReadByte(false);
			exp = SaveManager.ReadInt();
		}
		else
		{
			slot = SkillSlot.None;
			exp = 0;
		}

		return new SkillData(skillId, slot, exp);
	}
	#endregion
}
