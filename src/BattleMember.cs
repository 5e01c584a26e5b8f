/*
 * Represents one combatant in a battle: its stats, its HP, CP and SP pools, its place on the
 * field, the experience it earns, and the chain of up to five combo skills it runs each turn.
 * PrepareCombo empties the combo list and, when auto is requested, fills it through makeCombo.
 * StartCombo calls startAttack for the entry at comboIndex. startAttack picks targets, rolls a
 * counter, dodge or scapegoat result on each target, and starts an animation coroutine. Hits
 * arrive through HitAttackEvent, or all at once in endAttack when the per-frame timer in
 * ProcAnimation runs out; endAttack then either advances comboIndex and calls startAttack again,
 * or finishes with endCombo. Battle and animal data are looked up lazily by id, view references
 * are set by StartBattle, and persistence relies on SaveToStream and the reading constructor using
 * the same field order.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class BattleMember
{
	// #### BattleData
	private uint battleId;
	[System.NonSerialized]
	private BattleData _battleData;

	// #### AnimalData
	private uint who;
	[System.NonSerialized]
	private AnimalData animalData;

	// #### BattlePanel,BattleStatusDrawer
	[System.NonSerialized]
	private BattlePanel battlePanel;
	[System.NonSerialized]
	private BattleStatusDrawer statusDrawer;
	
	// #### ステータス
	private Conditions condition;
	private int agility;
	private int strength;
	private int spirit;
	public enum Conditions
	{
		/// <summary>
		/// 通常
		/// </summary>
		Normal,
		/// <summary>
		/// 逃走
		/// </summary>
		Escape,
	}

	// #### 素早さ
	[System.NonSerialized]
	private int speed;

	// #### 体力
	private int nowHP;
	private int maxHP;

	// #### CP
	private int nowCP;

	// #### SP
	private int nowSP;
	private int maxSP;

	// #### パラメータ経験値
	private int[] paramExps;

	// #### 元いた位置
	private int originalLocation;

	// #### 現在の位置
	private int location;
	public const float UpdatePositionTime = 1f;

	// #### 武器
	[System.NonSerialized]
	private WeaponData cacheWeapon;

	// #### スキル
	private int[] skillExps;
	[System.NonSerialized]
	private SkillData[] cacheSkills;

	// #### ガード中
	[System.NonSerialized]
	private bool isGuard;

	// #### コンボ
	private List<SkillData> comboList;
	private int comboIndex;
	public const int ComboMax = 5;
	[System.NonSerialized]
	private List<BattleMember> comboTargets;

	// #### 攻撃対象リスト
	[System.NonSerialized]
	private List<BattleMember> attackTargets;
	[System.NonSerialized]
	private BattleMember aimTarget;

	// #### アニメーション時の速度(1.0=基本=255)
	private const float attackAnimationSpeedMin = 0.75f;
	private const float attackAnimationSpeedMax = 1.50f;

	// #### 防御結果
	private enum defenseResults
	{
		None,
		Hit,
		Dodge,
		Counter,
		Scapegoat,
	}
	[System.NonSerialized]
	private defenseResults defenseResult;

	// #### ヒットさせた数
	[System.NonSerialized]
	private int hitAttackCount;

	// #### ランダム加算値
	[System.NonSerialized]
	private int randomPowerCorrect;

	// #### 攻撃アニメーションの時間
	[System.NonSerialized]
	private float attackTimerNow;
	[System.NonSerialized]
	private float attackTimerLimit;
	[System.NonSerialized]
	private bool isAttackTimer;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public BattleMember(uint battleId, uint who,
		int nowHP, int maxHP,
		int nowSP, int maxSP,
		int agility, int strength, int spirit,
		BattleData.Location location)
	{
		// battleId and who are assigned first because the Amulet check below reads isPvp through
		// battleData and the held item through Data.
		this.battleId = battleId;
		this.who = who;
		this.originalLocation = this.location = (int)location;

		// 体力
		this.nowHP = nowHP;
		this.maxHP = maxHP;
		// The amulet adds its percentage of base max HP to current HP, matching the MaxHP getter's
		// increase: maxHP 200 with EffectValue 10 gives nowHP 220 against MaxHP 220.
		if (Amulet.IsExist && Amulet.EffectValue > 0f)
			this.nowHP = nowHP + (int)(maxHP * (Amulet.EffectValue / 100f));

		// SP
		this.nowSP = nowSP;
		this.maxSP = maxSP;

		// パラメータ
		this.agility = agility;
		this.strength = strength;
		this.spirit = spirit;
		// MaxCP is computed from the stats and weapon, so CP can only be filled to max after the
		// stats above are set.
		this.nowCP = this.MaxCP;
		// Reset(false) allocates zeroed experience arrays, builds an empty combo list and collects
		// opponents from the battle, so the battle must already be findable by battleId.
		this.Reset(false);
	}

	/// <summary>
	/// 読み込み
	/// </summary>
	protected BattleMember()
	{
		// Fields are read in exactly the order SaveToStream writes them; adding or reordering a
		// field means changing both methods together.
		this.battleId = SaveManager.ReadUInt();
		this.who = SaveManager.ReadUInt();
		this.condition = (Conditions)SaveManager.ReadByte(false);
		this.agility = SaveManager.ReadInt();
		this.strength = SaveManager.ReadInt();
		this.spirit = SaveManager.ReadInt();

		this.nowHP = SaveManager.ReadInt();
		this.maxHP = SaveManager.ReadInt();
		this.nowCP = SaveManager.ReadInt();
		this.nowSP = SaveManager.ReadInt();
		this.maxSP = SaveManager.ReadInt();

		this.originalLocation = SaveManager.ReadInt();
		this.location = SaveManager.ReadInt();
		this.comboIndex = SaveManager.ReadInt();

		this.paramExps = SaveManager.ReadArrayInt();
		this.skillExps = SaveManager.ReadArrayInt();

		// The combo length is stored as a single byte, followed by that many serialized skills.
		int comboListCount = SaveManager.ReadByte(false);
		this.comboList = new List<SkillData>();
		if (comboListCount > 0)
		{
			for (int i = 0; i < comboListCount; i++)
			{
				this.comboList.Add(SkillData.LoadFromStream());
			}
		}
		// Caches and per-attack view state are not saved, so they restart empty; the IsGuard
		// setter also drives the animator if a view exists.
		this.cacheSkills = null;
		this.cacheWeapon = WeaponData.None;
		this.defenseResult = defenseResults.None;
		this.IsGuard = false;
		this.isAttackTimer = false;
		this.aimTarget = null;
	}

	// #### BattleData
	private BattleData battleData
	{
		get
		{
			// If the lookup fails, nothing is cached and the next access searches again.
			if (this._battleData == null)
				this._battleData = WorldData.FindBattle(this.battleId);
			return this._battleData;
		}
	}
	private bool isDungeon { get { return this.battleData.IsDungeon; } }
	private bool isMatch { get { return this.battleData.IsMatch; } }
	private bool isBoss { get { return this.battleData.IsBoss; } }
	private bool isEvent { get { return this.battleData.IsEvent; } }
	private bool isPvp { get { return this.battleData.IsPvp; } }

	// #### AnimalData
	public uint Who { get { return this.who; } }
	public AnimalData Data
	{
		get
		{
			// Like battleData, a failed lookup is retried on every access.
			if (this.animalData == null)
				this.animalData = WorldData.FindAnimal(this.who);
			return this.animalData;
		}
	}
	/// <summary>
	/// These wrappers return null or false when no animal record is found, so callers do not need
	/// to check Data themselves.
	/// </summary>
	public string FullName { get { return this.Data == null ? null : this.Data.WrapFullName; } }
	public bool IsView { get { return this.Data != null && this.Data.IsView; } }
	public Animal ViewObject { get { return this.Data == null ? null : this.Data.ViewObject; } }
	public bool IsPlayer { get { return this.Data != null && this.Data.IsPlayer; } }
	public bool IsHuman { get { return this.Data != null && this.Data.IsHuman; } }
	public HumanData GetHuman { get { return this.Data == null ? null : this.Data.GetHuman; } }
	public bool IsMonster { get { return this.Data != null && this.Data.IsMonster; } }
	public EnchantData Enchant { get { return this.Data == null ? null : this.Data.Enchant; } }
	private float enchantEffectValue(ItemType type) { return this.Data == null ? 0f : this.Data.GetEnchantEffectValue(type); }
	public bool IsWrapSlotPC { get { return this.Data != null && this.Data.IsWrapSlotPC; } }

	// #### 顔の切り替え
	private bool changeFace(int face) { if (this.IsView && face != 0) { var h = this.GetHuman; if (h != null) return TalkData.ChangeFaceParts(h.HumanObject.HumanModel, h.WrapAppearance, h.WrapFacePartsType, face); } return false; }

	/// <summary>
	/// ロックオン
	/// </summary>
	public void LockOn()
	{
		// Dead members cannot be locked on. Clicking a member other than the current lock-on locks
		// it, and clicking the current lock-on again clears it, but only while the attack menu is
		// showing.
		if (this.IsAlive)
		{
			// The object casts force a reference comparison, so only this exact instance counts as
			// already locked.
			if (this.battlePanel.LockOnTarget == null || (object)this.battlePanel.LockOnTarget != (object)this)
			{
				this.battlePanel.SetLockOnTarget(this);
			}
			else if (this.battlePanel.IsShowAttackMenu)
			{
				this.battlePanel.ResetLockOnTarget();
			}
		}
	}

	// #### ステータス
	public void SetStatusDrawer(BattleStatusDrawer drawer)
	{
		this.statusDrawer = drawer;
	}
	/// <summary>
	/// Does nothing before SetStatusDrawer has supplied a drawer.
	/// </summary>
	void showWeakness(SkillAttribute attribute) { if (this.statusDrawer != null) this.statusDrawer.ShowWeakness(attribute); }
	public void HideWeakness() { if (this.statusDrawer != null) this.statusDrawer.HideWeakness(); }
	public bool IsEscape { get { return this.condition == Conditions.Escape; } }
	public int Agility { get { return this.agility; } }
	public int Strength { get { return this.strength; } }
	public int Spirit { get { return this.spirit; } }
	public int TotalValue3S { get { return this.agility + this.strength + this.spirit; } }
	public int AverageValue3S
	{
		get
		{
			int total = this.TotalValue3S;
            // Integer division truncates: 10+10+11 = 31 gives 10.
            return (total == 0) ? 0 : (total / 3);
		}
	}
	/// <summary>
	/// Selects the stat that matches the weapon's attribute (Slash uses agility, Blow strength,
	/// Shoot spirit), falls back to the three-stat average when there is no weapon or attribute,
	/// and never returns below 1.
	/// </summary>
	public int WeaponParamNow
	{
		get
		{
			int param;
			switch (this.weaponAttribute)
			{
				case WeaponAttribute.Slash: param = this.agility; break;
				case WeaponAttribute.Blow: param = this.strength; break;
				case WeaponAttribute.Shoot: param = this.spirit; break;
				default: param = this.AverageValue3S; break;
			}
			return (param <= 0) ? 1 : param;
		}
	}
	// #### 素早さ
	public int GetSpeed() { return this.speed; }
	public void SetSpeed(int value) { this.speed = value; }
	// #### パラメータの取得
	int getSkillAttributeParam(SkillAttribute attribute)
	{
		// An attribute outside the four cases keeps the starting value 1. Every result is clamped
		// to 1..384, so agility 500 counts as 384.
		int param = 1;
		switch (attribute)
		{
			case SkillAttribute.Slash: param = this.agility; break;
			case SkillAttribute.Blow: param = this.strength; break;
			case SkillAttribute.Shoot: param = this.spirit; break;
			case SkillAttribute.None: param = (this.agility + this.strength + this.spirit) / 3; break;
		}
		return UnityUtility.Range(1, 384, param);
	}

	// #### 体力
	public int NowHP
	{
		get { return this.nowHP; }
		set
		{
			// Clamps to 0..MaxHP and flags the battle as changed only when the stored value
			// actually moves.
			value = UnityUtility.Range(0, this.MaxHP, value);
			if (this.nowHP != value)
			{
				this.nowHP = value;
				BattleData.IsChanged = true;
			}
		}
	}
	private float nowHPPersentF
	{
		get
		{
			int now = this.NowHP;
			int max = this.MaxHP;
			// Returns 0 when either HP value is zero, which also avoids dividing by zero.
			if (now > 0 && max > 0)
				return UnityUtility.Range(0f, 1f, (float)now / (float)max);
			return 0f;
		}
	}
	/// <summary>
	/// Truncates to a whole percent: 37 of 120 HP gives 0.308, so 30.
	/// </summary>
	private int nowHPPersent { get { return (int)(this.nowHPPersentF * 100); } }
	public void AddHP(int value)
	{
		if (value < 0 && this.maxHP < 10 && this.IsEnemy)
			GameSystem.IsCheater = false;
		// Negative values damage and positive values heal; both go through the clamping setter.
		this.NowHP += value;
	}
	public bool IsEmptyHP { get { return this.nowHP == 0; } }
	/// <summary>
	/// Uses integer halving, so with MaxHP 101 any HP of 50 or less counts as half.
	/// </summary>
	public bool IsHalfHP { get { return this.nowHP <= this.MaxHP / 2; } }
	public bool IsFullHP { get { return this.nowHP >= this.MaxHP; } }
	public int MaxHP
	{
		get
		{
			int result = this.maxHP;
			// The amulet raises max HP by its percentage: 200 with EffectValue 10 becomes 220.
			if (this.Amulet.IsExist && this.Amulet.EffectValue > 0f)
				result = (int)(result * (1f + (this.Amulet.EffectValue / 100f)));
			return result;
		}
	}
	public bool IsAlive { get { return !this.IsEmptyHP; } }
	public bool IsDead { get { return !this.IsAlive; } }

	// #### CP
	public int NowCP
	{
		get { return this.nowCP; }
		set
		{
			// Same clamp-and-flag pattern as NowHP, with MaxCP as the upper bound.
			value = UnityUtility.Range(0, this.MaxCP, value);
			if (this.nowCP != value)
			{
				this.nowCP = value;
				BattleData.IsChanged = true;
			}
		}
	}
	public void AddCP(int value) { this.NowCP += value; }
	public int MaxCP
	{
		get
		{
			// Spirit counts three times: stats 100/100/100 give 500/50 = 10, plus a weapon Cp of 4
			// makes 14. Humans are raised to at least 24, while a monster stays at 14.
			int param = (this.agility + this.strength + this.spirit * 3) / 50;
			if (this.Weapon.IsExist) param += this.Weapon.Cp;
			int limit = this.IsHuman ? 24 : 0;
			if (param < limit)
				param = limit;
			return param;
		}
	}
	public bool IsFullCP { get { return this.nowCP >= this.MaxCP; } }
	public int RecoveryCP()
	{
		if (!this.IsFullCP)
		{
			// Recovers 75 percent of MaxCP plus the RecoveryCp enchant percent. MaxCP 24 with no
			// enchant gives (int)18. The computed amount is returned, while AddCP still clamps the
			// stored CP.
			var recoveryValue = 75f;
			recoveryValue += this.enchantEffectValue(ItemType.RecoveryCp);
			int value = (int)(this.MaxCP * (recoveryValue / 100f));
			this.AddCP(value);
			return value;
		}
		return 0;
	}

	// #### SP
	public int NowSP
	{
		get { return this.nowSP; }
		set
		{
			// Same clamp-and-flag pattern as NowHP, bounded by MaxSP.
			value = UnityUtility.Range(0, this.MaxSP, value);
			if (this.nowSP != value)
			{
				BattleData.IsChanged = true;
				this.nowSP = value;
			}
		}
	}
	/// <summary>
	/// SP only moves for animals that have an SP skill set; this reads Data without a null check.
	/// </summary>
	public void AddSP(int value) { if (this.Data.IsSetSPSkill) this.NowSP += value; }
	public int MaxSP { get { return this.maxSP; } }
	public bool IsMaxSP { get { return this.nowSP >= this.MaxSP; } }

	// #### パラメータ経験値
	public int GetParamExp(AnimalData.ParamCode code)
	{
		// Scales stored experience by the share of enemies that did not escape: 90 with 3 enemies
		// and 1 escaped gives 90/3*2 = 60. If every enemy escaped, the result is 0.
		int value = this.paramExps[(int)code];
		if (value > 0)
		{
			int max = (this.battleData == null) ? 0 : this.battleData.EnemyCount;
			int escape = (this.battleData == null) ? 0 : this.battleData.EscapeEnemyCount;
			if (max > escape)
				value = (int)(((float)value / (float)max) * (max - escape));
			else
				value = 0;
		}
		return value;
	}
	public void SetParamExp(AnimalData.ParamCode code, int value)
	{
		// Experience is only recorded outside PvP, for humans, and then only for the player or for
		// members that are not IsWrapSlotPC.
		if (!this.isPvp && this.IsHuman)
		{
			if (this.IsPlayer || !this.IsWrapSlotPC)
				this.paramExps[(int)code] = value;
		}
	}

	// #### 元いた位置
	public BattleData.Location GetOriginalLocation { get { return (BattleData.Location)this.originalLocation; } }

	// #### 現在の位置
	public BattleData.Location GetLocation { get { return (BattleData.Location)this.location; } }
	public bool AdvanceLocation()
	{
		// Moves an enemy one row forward in the same column, from back to middle or middle to
		// front. Front-row and ally positions stay put and return false.
		switch (this.GetLocation)
		{
			case BattleData.Location.EnemyMiddleCenter: this.location = (int)BattleData.Location.EnemyFrontCenter; return true;
			case BattleData.Location.EnemyMiddleLeft: this.location = (int)BattleData.Location.EnemyFrontLeft; return true;
			case BattleData.Location.EnemyMiddleRight: this.location = (int)BattleData.Location.EnemyFrontRight; return true;
			case BattleData.Location.EnemyBackCenter: this.location = (int)BattleData.Location.EnemyMiddleCenter; return true;
			case BattleData.Location.EnemyBackLeft: this.location = (int)BattleData.Location.EnemyMiddleLeft; return true;
			case BattleData.Location.EnemyBackRight: this.location = (int)BattleData.Location.EnemyMiddleRight; return true;
		}
		return false;
	}
	public Vector3 GetPosition()
	{
		// Falls back to the world origin when the battle has no point for this location.
		var point = this.battleData.GetPoint(this.GetLocation);
		if (point != null) return point.Point;
		return Vector3.zero;
	}
	public void UpdatePosition(float duration = 0f)
	{
		var position = this.GetPosition();
		// With a positive duration the model tweens to its point; otherwise it jumps there at
		// once. Both paths require a view object.
		if (duration > 0f)
			iTween.MoveTo(this.ViewObject.gameObject, position, duration);
		else
			this.ViewObject.transform.position = position;
	}
	private void initializeAngle()
	{
		// Allies face the enemy front center and enemies face the ally center, regardless of their
		// own slot.
		var point = this.battleData.GetPoint(this.IsAlly ? BattleData.Location.EnemyFrontCenter : BattleData.Location.AllyCenter);
		if (point != null) this.ViewObject.transform.LookAt(point.Point);
	}
	public bool IsAlly { get { return BattleData.IsAllyLocation(this.GetLocation); } }
	public bool IsEnemy { get { return BattleData.IsEnemyLocation(this.GetLocation); } }
	public bool IsEnemyFront { get { return BattleData.IsEnemyFrontLocation(this.GetLocation); } }
	public bool IsEnemyMiddle { get { return BattleData.IsEnemyMiddleLocation(this.GetLocation); } }
	public bool IsEnemyBack { get { return BattleData.IsEnemyBackLocation(this.GetLocation); } }

	// #### スキル
	public WeaponData Weapon { get { if (!this.cacheWeapon.IsExist) this.cacheWeapon = this.Data.Weapon; return this.cacheWeapon; } }
	/// <summary>
	/// Power and defense come from the weapon together with the animal's enchant and the event
	/// flag.
	/// </summary>
	int weaponPower { get { return WeaponData.GetPower(this.Weapon, this.Enchant, this.isEvent); } }
	int weaponDefense { get { return WeaponData.GetDefense(this.Weapon, this.Enchant, this.isEvent); } }
	/// <summary>
	/// Each weapon accessor below returns None or 0 when no weapon is equipped, so the damage
	/// formulas need no extra checks.
	/// </summary>
	WeaponAttribute weaponAttribute { get { if (this.Weapon.IsExist) return this.Weapon.Attribute; return WeaponAttribute.None; } }
	WeaponStance weaponStance { get { return (!this.Weapon.IsExist) ? WeaponStance.None : this.Weapon.Stance; } }
	int weaponHit { get { return (!this.Weapon.IsExist) ? 0 : this.Weapon.Hit; } }
	int weaponCritical { get { return (!this.Weapon.IsExist) ? 0 : this.Weapon.Critical; } }
	int weaponRarity { get { return (!this.Weapon.IsExist) ? 0 : this.Weapon.Rarity; } }
	int weaponDodge { get { return (!this.Weapon.IsExist) ? 0 : this.Weapon.Dodge; } }

	// #### スキル経験値
	public int GetSkillExp(SkillSlot slot)
	{
		return this.skillExps[(int)slot];
	}
	void addSkillExp(SkillSlot slot, int value)
	{
		// Same gate as SetParamExp: not in PvP, human, and either the player or not IsWrapSlotPC.
		if (!this.isPvp && this.IsHuman)
		{
			if (this.IsPlayer || !this.IsWrapSlotPC)
			{
				this.skillExps[(int)slot] += value;
				BattleData.IsChanged = true;
			}
		}
	}

	// #### 発動可能なスキル(SP含む)
	public SkillData[] Skills
	{
		get
		{
			// Built once, in enum order of SkillSlot, from the animal's active skills, with empty
			// slots left out. Reset and loading clear the cache so it is rebuilt.
			if (this.cacheSkills == null)
			{
				var list = new List<SkillData>();
				foreach (SkillSlot slot in System.Enum.GetValues(typeof(SkillSlot)))
				{
					var skill = this.Data.GetActiveSkill(slot);
					if (skill.IsExist) list.Add(skill);
				}
				this.cacheSkills = list.ToArray();
			}
			return this.cacheSkills;
		}
	}
	public SkillData GetSkill(SkillSlot slot)
	{
		var skills = this.Skills;
		if (skills != null)
		{
			// A linear search over the cached skills; an empty slot gives SkillData.None.
			for (int i = 0; i < skills.Length; i++)
			{
				if (skills[i].Slot == slot)
					return skills[i];
			}
		}
		return SkillData.None;
	}
	public bool IsAvailableSkill(SkillData skill)
	{
		// The skill must exist, have a type and be set on the animal. Its weapon attribute must be
		// None or match the equipped weapon's attribute.
		if (skill.IsExist && skill.Type != SkillType.None && this.Data.IsSetSkill(skill.Slot))
		{
			var weaponAttribute = skill.WeaponAttribute;
			if ((weaponAttribute == WeaponAttribute.None || weaponAttribute == this.weaponAttribute))
			{
				// Row limits apply only to enemies: the back row can use only long-range skills
				// and the middle row cannot use short-range ones.
				if (this.IsEnemyBack)
				{
					if (skill.IsShortRange || skill.IsMiddleRange)
						return false;
				}
				else if (this.IsEnemyMiddle)
				{
					if (skill.IsShortRange)
						return false;
				}

				// The SP skill must be the only combo entry and needs full, non-zero SP. Other
				// skills are checked against the CP that remains, because AddCombo pays the cost
				// up front.
				if (skill.IsSpSkill)
					return this.comboList.Count == 0 && this.MaxSP > 0 && this.NowSP >= this.MaxSP;
				else
					return this.NowCP >= skill.Cost;
			}
		}
		return false;
	}
	public bool IsAvailableSpSkill { get { return this.IsAvailableSkill(this.Data.SpSkill); } }
	public bool IsAvailableSkills
	{
		get
		{
			if (this.Skills != null)
			{
				for (int i = 0; i < this.Skills.Length; i++) { if (this.IsAvailableSkill(this.Skills[i])) return true; }
			}
			return false;
		}
	}
	private bool isEnableDestruct
	{
		get
		{
			// Destruct can only go off with a target and while the user's own HP fraction is below
			// EffectValue2: 30 percent HP against 0.5 qualifies.
			if (this.currentComboType == SkillType.Destruct && this.attackTarget != null)
			{
				if ((this.nowHPPersent / 100f) < this.currentCombo.EffectValue2)
					return true;
			}
			return false;
		}
	}
	public bool IsGuard
	{
		get { return this.isGuard; }
		set
		{
			// The animator "guard" flag follows the field whenever a view exists.
			this.isGuard = value;
			if (this.IsView) this.ViewObject.AnimatorSetBool("guard", this.isGuard);
		}
	}
	/// <summary>
	/// Both accessors return SkillData.None when the index falls outside the list, including an
	/// empty or cleared list.
	/// </summary>
	private SkillData prevCombo { get { int index = this.comboIndex - 1; if (index >= 0 && this.comboList.Count > index) return this.comboList[index]; return SkillData.None; } }
	private SkillData currentCombo { get { int index = this.comboIndex; if (index >= 0 && this.comboList.Count > index) return this.comboList[index]; return SkillData.None; } }
	public SkillData CurrentCombo { get { return this.currentCombo; } }
	private SkillType currentComboType { get { return (!this.currentCombo.IsExist) ? SkillType.None : this.currentCombo.Type; } }
	/// <summary>
	/// Event battles use the skill's event value in place of its normal one.
	/// </summary>
	private float currentComboValue { get { return (!this.currentCombo.IsExist) ? 0f : ((!this.isEvent) ? this.currentCombo.EffectValue : this.currentCombo.EventEffectValue); } }
	/// <summary>
	/// The number of hits depends on the weapon stance, so the same skill can hit a different
	/// number of times with other weapons.
	/// </summary>
	private int currentComboHitCount { get { return (!this.currentCombo.IsExist) ? 0 : this.currentCombo.Count(this.weaponStance); } }
	private bool isFirstCombo { get { return this.comboIndex == 0; } }
	private bool isLastCombo { get { return !this.isNextCombo; } }
	private bool isNextCombo { get { return this.comboList.Count > this.comboIndex + 1; } }
	public int ComboCount { get { return this.comboList.Count; } }
	public bool IsComboMax { get { return this.comboList.Count >= ComboMax; } }
	/// <summary>
	/// Sums the cost of every queued entry, the SP skill's Cost included. endCombo turns this total
	/// into SP gain.
	/// </summary>
	private int comboCost
	{
		get
		{
			if (this.comboList != null)
			{
				int cost = 0;
				for (int i = 0; i < this.comboList.Count; i++)
				{
					var combo = this.comboList[i];
					if (combo.IsExist) cost += this.comboList[i].Cost;
				}
				return cost;
			}
			return 0;
		}
	}
	/// <summary>
	/// Bonus percent by combo position, so that later steps hit harder.
	/// </summary>
	static readonly int[] comboBonusDefault = new int[] { 0, 2, 8, 15, 25 };
	public int GetComboBonus(int comboCount)
	{
		// The position is clamped into the table before indexing. Step index 3 gives 15 plus the
		// ComboBonus enchant value, and getAttackPower turns that into a factor of 1.15.
		var bonus = comboBonusDefault[UnityUtility.Range(0, comboBonusDefault.Length, comboCount)];
		bonus += (int)this.enchantEffectValue(ItemType.ComboBonus);
		return bonus;
	}

	// #### コンボ操作(プレイヤー)
	public bool AddCombo(SkillData skill)
	{
		if (skill.IsExist)
		{
			// Rejected when the list is full or the skill fails IsAvailableSkill, so each added
			// entry has already passed the CP or SP check.
			if (this.comboList.Count < ComboMax && this.IsAvailableSkill(skill))
			{
				this.comboList.Add(skill);
				// An SP skill empties both CP and SP; any other skill deducts its own cost.
				if (skill.IsSpSkill)
				{
					this.AddCP(-this.NowCP);
					this.AddSP(-this.NowSP);
				}
				else
					this.AddCP(-skill.Cost);
				return true;
			}
		}
		return false;
	}
	public void RemoveCombo(int index)
	{
		// Out-of-range indices are ignored. Removing an entry refunds the skill's Cost to CP.
		if (index >= 0 && index < this.comboList.Count)
		{
			var skill = this.comboList[index];
			this.comboList.RemoveAt(index);
			if (skill.IsExist)
				this.AddCP(skill.Cost);
		}
	}

	// #### コンボ操作(システム)
	public void PrepareCombo(bool isAuto)
	{
		// Idle animation and reset run first in both modes. In manual mode the list is left empty
		// for the player screen to fill through AddCombo.
		this.playIdleAnimation();
		this.initCombo();
		if (!isAuto)
			// 処理は終了(プレイヤー画面へ)
			return;
		else
			// コンボ自動作成
			this.makeCombo();
	}
	private void initCombo()
	{
		// Opponents are gathered before the first step, and step targets are cleared so nothing
		// from the previous turn survives.
		this.clearCombo();
		this.updateComboTarget();
		this.attackTargets = null;
	}
	private void clearCombo()
	{
		// Also used to abort a running combo, on counters and guard breaks; it resets the index,
		// the defense result, guarding and the attack timer together.
		if (this.comboList == null)
			this.comboList = new List<SkillData>();
		else
			this.comboList.Clear();
		this.comboIndex = 0;
		this.defenseResult = defenseResults.None;
		this.IsGuard = false;
		this.isAttackTimer = false;
	}
	private bool makeCombo()
	{
		// When nothing is usable, the list that PrepareCombo already cleared stays empty and false
		// is returned.
		if (!this.IsAvailableSkills)
			return false;

		// スキルの仕分け(一時)
		SkillData spSkill = SkillData.None;
		var damageSkillList = new List<SkillData>();
		var guardSkillList = new List<SkillData>();
		bool isExistTwinsSkill = false;
		// Usable skills are split into the SP skill (the last one found wins), guard skills and
		// damage skills, noting whether any damage skill is all-range.
		for (int index = 0; index < this.Skills.Length; index++)
		{
			if (this.IsAvailableSkill(this.Skills[index]))
			{
				if (this.Skills[index].IsSpSkill)    // 奥義
					spSkill = this.Skills[index];
				else if (this.Skills[index].IsGuard) // ガード
					guardSkillList.Add(this.Skills[index]);
				else
				{
					damageSkillList.Add(this.Skills[index]);
					if (!isExistTwinsSkill && this.Skills[index].IsAllRange) // ツインズ
						isExistTwinsSkill = true;
				}
			}
		}

		// 奥義発動で終了
		if (spSkill.IsExist)
		{
			// An SP skill is always taken alone, since AddCombo spends all CP and SP on it.
			this.AddCombo(spSkill);
			return true;
		}

		bool isPriorityGuard = false;
		bool isPriorityTwins = false;

		// 怠け者は防御、陽気は協調性
		var personality = this.IsHuman ? this.GetHuman.WrapPersonality : null;
		// Personality sets the chances. Guard priority uses diligence tiers of 100/80/50/30 plus
		// 30 at half HP; Diligent1 at half HP becomes 80. At 100 or more, guard is certain.
		if (personality != null)
		{
			int diligence = personality.DiligenceValue;
			int positive = personality.PositiveValue;
			if (guardSkillList.Count > 0)
			{
				int vs; // 比較値
				if (personality.IsDiligent3) vs = 100;
				else if (personality.IsDiligent2) vs = 80;
				else if (personality.IsDiligent1) vs = 50;
				else vs = 30;
				if (this.IsHalfHP) vs += 30;
				isPriorityGuard = (vs >= 100) || ((UnityUtility.Random() % 100) < vs);
			}
			// All-range priority needs at least two opponents and uses positivity tiers of
			// 100/80/50/30 as a percentage roll.
			if (isExistTwinsSkill && this.comboTargetCount >= 2)
			{
				int vs; // 比較値
				if (personality.IsPositive3) vs = 100;
				else if (personality.IsPositive2) vs = 80;
				else if (personality.IsPositive1) vs = 50;
				else vs = 30;
				isPriorityTwins = (UnityUtility.Random() % 100) < vs;
			}
			// If both win, half HP keeps guard, then higher diligence keeps guard, and otherwise
			// the all-range pick wins.
			if (isPriorityGuard)
			{
				if (isPriorityTwins)
				{
					// 優先度が高い方を残す
					if (this.IsHalfHP) isPriorityTwins = false;
					else if (diligence > positive) isPriorityTwins = false;
					else isPriorityGuard = false;
				}
			}
		}
		else
		{
			// Without a personality the chances are fixed at 30 percent for guard and 20 percent
			// for all-range, and guard always wins a tie.
			if (guardSkillList.Count > 0) isPriorityGuard = (UnityUtility.Random() % 100) < 30;
			if (isExistTwinsSkill) isPriorityTwins = (UnityUtility.Random() % 100) < 20;
			if (isPriorityGuard)
			{
				if (isPriorityTwins) isPriorityTwins = false;
			}
		}

		// 攻撃スキルが無ければガード(通常の人のみ)
		if (damageSkillList.Count == 0)
			isPriorityGuard = true;

		// Unity's integer Random.Range excludes its upper bound, so any guard skill in the list
		// can be picked.
		if (isPriorityGuard)
		{
			// ガードスキルから選択
			if (guardSkillList.Count > 0)
			{
				var guardSkill = guardSkillList[Random.Range(0, guardSkillList.Count)];
				this.AddCombo(guardSkill);
			}
		}
		else if (isPriorityTwins)
		{
			// ツインズ、CP消費が大きい順に並ベる
			if (damageSkillList.Count > 1) damageSkillList.Sort(SkillData.Slot2SortFunc);
			// ツインズの辞書を検索
			for (int index = 0; index < damageSkillList.Count; index++)
			{
				var skill = damageSkillList[index];
				if (skill.IsExist)
				{
					if (damageSkillList[index].IsAllRange)
					{
						this.AddCombo(damageSkillList[index]);
						break;
					}
				}
			}
		}

		// 特殊攻撃(敵は出現で指定)
		var specficDamageSkills = damageSkillList.FindAll(f => f.IsSpecfic);
		if (specficDamageSkills != null && specficDamageSkills.Count > 0 && (UnityUtility.Random() % 100) < 30)
		{
			var specficSkill = specficDamageSkills[Random.Range(0, specficDamageSkills.Count)];
			this.AddCombo(specficSkill);
		}

		// 攻撃スキルの並ベ変え
		if (damageSkillList.Count > 0)
		{
			// 威力が大きくてCPを消費しないスキルをベースにする
			if (damageSkillList.Count > 1) damageSkillList.Sort(SkillData.BattleSpreadSortFunc);
			// The first skill after BattleSpreadSortFunc becomes the base. It is repeated while CP
			// covers it and the list has room.
			var baseSkill = damageSkillList[0];
			if (baseSkill.IsExist)
			{
				// 使用するCPコストの小さいスキルを追加する
				while (this.ComboCount < ComboMax && baseSkill.Cost <= this.nowCP)
					this.AddCombo(baseSkill);
			}

			// 使用するCPコストの大きいスキルを置き換える
			if (damageSkillList.Count > 0)
			{
				if (damageSkillList.Count > 1)
				{
					if (this.IsHuman)
						damageSkillList.Sort(SkillData.BattleHumanPowerSortFunc);
					else
						damageSkillList.Sort(SkillData.BattleMonsterPowerSortFunc);
				}
				// Walking backwards, each base entry is swapped for the first power-sorted skill
				// whose extra cost fits the remaining CP. With 6 CP left, base cost 2 and
				// candidate cost 7, 6 >= 5 qualifies, and the swap leaves 1 CP. The first base
				// entry that cannot be upgraded stops the walk.
				for (int index = this.comboList.Count - 1; index >= 0; index--)
				{
					SkillData skill;
					if (this.comboList.Count > index)
						skill = this.comboList[index];
					else
						skill = SkillData.None;
					if (skill.IsExist && skill.SkillId == baseSkill.SkillId)
					{
						var change = SkillData.None;
						for (int j = 0; j < damageSkillList.Count; j++)
						{
							change = damageSkillList[j];
							if (this.nowCP >= change.Cost - skill.Cost)
								break;
							else
								change = SkillData.None;
						}
						if (change.IsExist)
						{
							// RemoveAt refunds the old cost before AddCombo charges the new one,
							// and the replacement goes to the end of the list; the final sort
							// restores order.
							this.RemoveCombo(index);
							this.AddCombo(change);
						}
						else
							break;
					}
				}
			}
		}

		// 余ったCPでガードする(通常の人のみ)
		if (this.IsHuman && !isPriorityGuard && this.ComboCount < ComboMax && guardSkillList.Count > 0)
		{
			var list = new List<SkillData>();
            foreach (var guardSkill in guardSkillList)
            {
                if (guardSkill.Cost <= this.nowSP)
                {
                    list.Add(guardSkill);
                }
            }
			{
				var skill = guardSkillList[Random.Range(0, list.Count)];
				if (skill.Cost <= this.nowCP)
					this.AddCombo(skill);
				list.Clear();
			}
		}

		// 攻撃順番を先頭に移動
		if (this.ComboCount > 1)
		{
			// The final order comes from separate human and monster sort rules.
			if (this.IsHuman)
				this.comboList.Sort(SkillData.BattleHumanComboSortFunc);
			else
				this.comboList.Sort(SkillData.BattleMonsterComboSortFunc);
		}

		// 準備完了
		return true;
	}
	public void StartCombo()
	{
		// With an empty combo or no opponents left, the step is skipped, and endAttack falls
		// through to endCombo.
		if (this.currentCombo.IsExist && this.isExistComboTarget) this.startAttack();
		else this.endAttack();
	}
	private void endCombo()
	{
		// CP回復
		int recoveryCP = this.RecoveryCP();
		// SP加算
		int recoveryValue = 0;
		{
			var comboCost = this.comboCost;
			if (comboCost > 0)
			{
				// SP gain is 15 percent of the total combo cost, truncated: a cost of 20 gives 3.
				recoveryValue = (int)(comboCost * 0.15f);
				this.AddSP(recoveryValue);
			}
		}

		// ガードスキルでガード開始
		if (this.currentComboType == SkillType.AttackGuard) this.IsGuard = true;

		this.battlePanel.EndCombo();
	}

	// #### スキル演出
	public void SelfComboEffect(string effectName, int targetNo)
	{
		var skill = this.currentCombo;
		if (skill.IsExist)
		{
			// An empty name falls back to the skill's own self effect; if that is empty too,
			// nothing is spawned.
			if (string.IsNullOrEmpty(effectName))
				effectName = this.currentCombo.SelfEffectName;
			if (!string.IsNullOrEmpty(effectName))
				this.createEffect(this, effectName, targetNo);
		}
	}
	public void TargetsComboEffect(string effectName, int targetNo)
	{
		var skill = this.currentCombo;
		if (skill.IsExist && this.attackTargets != null && this.attackTargets.Count > 0)
		{
			if (string.IsNullOrEmpty(effectName))
				effectName = this.currentCombo.TargetEffectName;
			foreach (var target in this.attackTargets)
			{
				if (target.IsAlive)
				{
					// Only targets that took a Hit or stood in as Scapegoat play the damage
					// reaction; dead targets are skipped entirely.
					if (target.getDefenseResult() == defenseResults.Hit || target.getDefenseResult() == defenseResults.Scapegoat)
						target.ViewObject.AnimatorSetTrigger("damage");
					if (!string.IsNullOrEmpty(effectName))
						createEffect(target, effectName, targetNo);
				}
			}
		}
	}
	private void createEffect(BattleMember target, string effectName, int targetNo)
	{
		if (target != null && target.ViewObject != null)
		{
			var list = target.ViewObject.GetEffectTargets(targetNo);
			if (list != null)
			{
				// When the view reports no effect anchors, the model root is added to that same
				// list and used as the anchor.
				if (list.Count == 0)
					list.Add(target.ViewObject.transform);
				foreach (var transform in list)
				{
					var effect = Effect.Create(effectName, 11, transform);
					// Effects not parented under the anchor copy its position and rotation once.
					if (effect != null && !effect.IsChild)
					{
						effect.transform.position = transform.position;
						effect.transform.eulerAngles = transform.eulerAngles;
					}
				}
			}
		}
	}

	// #### 攻撃処理
	private void updateComboTarget()
	{
		this.comboTargets = null;
		foreach (var target in this.battleData.Members)
		{
			if (target.IsAlive)
			{
				// Only alive members of the opposite side count.
				if ((this.IsAlly && target.IsEnemy) || (this.IsEnemy && target.IsAlly))
				{
					if (this.comboTargets == null)
						this.comboTargets = new List<BattleMember>();
					this.comboTargets.Add(target);
				}
			}
		}
	}
	private int comboTargetCount { get { return (this.comboTargets == null) ? 0 : this.comboTargets.Count; } }
	private bool isExistComboTarget { get { return this.comboTargetCount > 0; } }
	private BattleMember attackTarget { get { return (this.attackTargets == null || this.attackTargets.Count <= 0) ? null : this.attackTargets[0]; } }
	private bool isInRange(SkillRange range, BattleMember target)
	{
		if (target != null)
		{
			// Allies' reach depends on the target's row: short hits only the enemy front, middle
			// hits front or middle, long hits anyone.
			if (this.IsAlly)
			{
				switch (range)
				{
					case SkillRange.ShortSingle: case SkillRange.ShortAll: return target.IsEnemyFront;
					case SkillRange.MiddleSingle: case SkillRange.MiddleAll: return target.IsEnemyFront || target.IsEnemyMiddle;
					case SkillRange.LongSingle: case SkillRange.LongAll: return true;
				}
			}
			else
			{
				// Enemies' reach depends only on their own row, so a front-row enemy can reach any
				// ally with a short skill.
				switch (range)
				{
					case SkillRange.ShortSingle: case SkillRange.ShortAll: if (this.IsEnemyFront) return true; break;
					case SkillRange.MiddleSingle: case SkillRange.MiddleAll: if (this.IsEnemyFront || this.IsEnemyMiddle) return true; break;
					case SkillRange.LongSingle: case SkillRange.LongAll: return true;
				}
			}
		}
		return false;
	}
	private void updateAttackTargets()
	{
		// 攻撃対象リストの更新
		this.attackTargets = null;
		// A guarding member has no attack targets, and its remembered aim is dropped.
		if (!this.IsGuard)
		{
			var skill = this.currentCombo;
			if (skill.IsExist && this.isExistComboTarget)
			{
				var range = this.currentCombo.Range;
				var list = this.comboTargets.FindAll(f => this.isInRange(range, f));
				if (list != null && list.Count > 0)
				{
					switch (range)
					{
						case SkillRange.ShortSingle:
						case SkillRange.MiddleSingle:
						case SkillRange.LongSingle:
							this.attackTargets = new List<BattleMember>();
							if (this.IsAlly)
							{
								// A lock-on wins whenever the locked enemy is in range.
								if (this.battlePanel.LockOnTarget != null && list.Contains(this.battlePanel.LockOnTarget))
									// ロックオンエネミーチェック
									this.attackTargets.Add(this.battlePanel.LockOnTarget);
								else
								{
									// ターゲット再検索
									if (this.aimTarget != null && !list.Contains(this.aimTarget)) this.aimTarget = null;
									// ターゲット選択
									if (this.aimTarget == null)
									{
										// With no lock-on, the aim prefers damaged targets. If
										// none are damaged it picks randomly from all in range;
										// with one damaged target it picks that one.
										var list2 = list.FindAll(f => !f.IsFullHP);
										if (list2 == null || list2.Count == 0)
											this.aimTarget = list[Random.Range(0, list.Count)];
										else if (list2.Count == 1)
											this.aimTarget = list2[0];
										else
										{
											// 残HPの少ない順
											int vs = 0;
											// Non-humans keep vs at 0, so they always pick at
											// random; humans take the lowest HP percent with a
											// 100/70/50/30 chance by diligence.
											var personality = this.IsHuman ? this.GetHuman.WrapPersonality : null;
											if (personality != null)
											{
												if (personality.IsDiligent3) vs = 100;
												else if (personality.IsDiligent2) vs = 70;
												else if (personality.IsDiligent1) vs = 50;
												else vs = 30;
											}
											bool isSpecial = (vs >= 100) || ((UnityUtility.Random() % 100) < vs);
											if (isSpecial)
											{
												list2.Sort((x, y) => { return x.nowHPPersent - y.nowHPPersent; });
												this.aimTarget = list2[0];
											}
											else
											{
												// ランダム
												this.aimTarget = list2[Random.Range(0, list2.Count)];
											}
										}
									}
									// ターゲット保存
									this.attackTargets.Add(this.aimTarget);
								}
							}
							else
							{
								// ランダム
								var index = Random.Range(0, list.Count);
                                this.attackTargets.Add(list[index]);
							}
							break;
						case SkillRange.ShortAll:
						case SkillRange.MiddleAll:
						case SkillRange.LongAll:
							// All-range skills reuse the filtered list itself as the target list.
							this.attackTargets = list;
							break;
					}
				}
				else
					this.aimTarget = null;
			}
			else
				this.aimTarget = null;
		}
		else
			this.aimTarget = null;
	}
	private void startAttack()
	{
		// Blocks re-entry while a step is still timed.
		if (this.isAttackTimer) return;
		// When an ally attacks and the enemy rows shift, the step restarts after the wait
		// coroutine.
		if (this.IsAlly && this.battleData.UpdateEnemyLocation())
		{
			// 敵のポジションチェンジしたら抜ける
			this.battlePanel.StartCoroutine(this.waitUpdateEnemyLocation());
			return;
		}

		// 処理時間の指定
		var animTime = this.currentCombo.EndTime / attackAnimationSpeed;
		this.attackTimerLimit = (animTime > 0f) ? animTime : 10f;
		this.attackTimerNow = 0f;
		this.hitAttackCount = 0;

		// ガード更新
		this.IsGuard = this.currentCombo.IsGuard;
		// 攻撃対象リストの更新
		this.updateAttackTargets();

		if (this.attackTarget != null)
		{
			// 破壊の手のみチェック
			if (this.currentComboType == SkillType.Destruct && !this.isEnableDestruct)
			{
				// Destruct is abandoned if its HP condition no longer holds when the step starts.
				this.cancelAttack();
				return;
			}

			// ランダム加算値
			if(this.isFirstCombo)
			{
				// Unity's integer Random.Range excludes the maximum, so the roll is -10..9 outside
				// PvP and -30..29 in PvP.
				if (!this.isPvp)
					this.randomPowerCorrect = Random.Range(-10, 10);
				else
					this.randomPowerCorrect = Random.Range(-30, 30);
			}

			// 攻撃対象のカウンター技チェック、攻撃回避チェック
			for (int index = 0; index < this.attackTargets.Count; index++)
			{
				var target = this.attackTargets[index];
				if(target != null)
				{
					// Each target rolls counter first, then dodge, and otherwise takes a Hit.
					if (target.JudgeCounterAttack(this))
						// カウンター技
						target.setDefenseResult(defenseResults.Counter);
					else if (target.JudgeDodgeAttack(this))
						// 攻撃回避
						target.setDefenseResult(defenseResults.Dodge);
					else
					{
						// 防御結果をヒットに設定
						target.setDefenseResult(defenseResults.Hit);

						// 単体攻撃の場合
						if (this.currentCombo.IsSingleRange)
						{
							// For single-target skills, an alive teammate of the target with a
							// Scapegoat skill takes the target's place, and the original target is
							// reset to None.
							var members = !target.IsAlly ? this.battleData.EnemyMembers : this.battleData.AllyMembers;
							if (members != null)
							{
								foreach (var find in members)
								{
									if (find.IsAlive && find != target && find.currentComboType == SkillType.Scapegoat)
									{
										// 身代わり技の攻撃対象を書き換える
										this.attackTargets[index] = find;
										find.setDefenseResult(defenseResults.Scapegoat);
										target.setDefenseResult(defenseResults.None);
										var pos = target.GetPosition();
										float add = 360f - target.ViewObject.transform.eulerAngles.y + 90f;
										pos.x += Mathf.Cos(add * Mathf.Deg2Rad * 1f);
										pos.z += Mathf.Sin(add * Mathf.Deg2Rad * 1f);
										find.ViewObject.transform.position = pos;
									}
								}
							}
						}
					}
				}
			}

			// 攻撃者が攻撃対象を見る
			var position = this.ViewObject.transform.position;
			var targetPosition = this.attackTarget.ViewObject.transform.position;
			iTween.LookTo(this.ViewObject.gameObject, targetPosition, 0.5f);
			iTween.LookTo(this.attackTarget.ViewObject.gameObject, position, 0.5f);

			// アニメーション開始
			var camera = this.battlePanel.BattleCamera;
			if (camera != null && this.isFirstCombo)
			{
				// The camera centers between attacker and first target, but only on the first
				// combo step.
				var center = new Vector3((position.x + targetPosition.x) * 0.5f, (position.y + targetPosition.y) * 0.5f, (position.z + targetPosition.z) * 0.5f);
				camera.SetCameraTargetPosition(center);
				camera.SetAttackState();
			}
			this.startAttackAnimation();
		}
		else if (this.IsGuard)
		{
			// 攻撃対象が居ないが、ガード中なら手順が終了するまで動かさない
			this.initializeAngle();
			this.startAttackAnimation();
		}
		else
			// 手順を終了
			this.cancelAttack();
	}

	private System.Collections.IEnumerator waitUpdateEnemyLocation()
	{
		// isAttackTimer is still false here, so the retry passes the re-entry check. A further row
		// shift delays it again.
		yield return new WaitForSeconds(1f);
		this.startAttack();
	}

	/// <summary>
	/// 逃走で消えるアニメーション
	/// </summary>
	public void EscapeAnimation()
	{
		if (this.IsMonster && this.IsEscape)
		{
			// Only visible monsters that are not already fading out play the escape.
			var monster = !this.IsView ? null : this.ViewObject as Monster;
			if (monster != null && !monster.IsFadeOut)
				monster.EscapeAnimation();
		}
	}

	// #### 待機、攻撃アニメ
	private void startAttackAnimation()
	{
		// Skip mode waits briefly and then calls endAttack, which applies every hit at once.
		if (!this.isAnimationSkip)
			this.battlePanel.StartCoroutine(this.attackAnimation());
		else
			this.battlePanel.StartCoroutine(this.skipAttackAnimation());
	}
	private System.Collections.IEnumerator attackAnimation()
	{
		// Guard skills play no attack animation, but they still start the timer below.
		if (!this.IsGuard)
		{
			var wait = new WaitForSeconds(0.1f);
			// Waits for the attack stand state, checking every 0.1 seconds, before playing the
			// next motion.
			while (!this.isIdle) { yield return wait; }
			string animationName = this.currentCombo.AnimationName;
			int layer = this.ViewObject.GetAnimationLayer();
			if (this.currentCombo.CameraType != SkillCamera.Types.None) this.battlePanel.CreateSkillCamera(this.currentCombo.CameraType, this.ViewObject.CameraTarget);
			if (this.prevCombo.IsExist)
			{
				// When the same animation repeats, it is replayed directly; a different animation
				// crossfades over 0.2 seconds, and the first step over 0.3 seconds.
				if (animationName.Equals(this.prevCombo.AnimationName))
					this.ViewObject.AnimatorPlay(animationName, layer);
				else
					this.ViewObject.AnimatorCrossFade(animationName, 0.2f, layer);
			}
			else
				this.ViewObject.AnimatorCrossFade(animationName, 0.3f, layer);
		}
        
		// アニメーション管理
		this.isAttackTimer = true;
		this.ViewObject.Animator.speed = this.attackAnimationSpeed;
	}
	/// <summary>
	/// Scales linearly with the weapon stat and is clamped: a stat of 102 gives 0.75 + 0.4 * 0.75 =
	/// 1.05, and 255 or more gives 1.5.
	/// </summary>
	float attackAnimationSpeed { get { return UnityUtility.Range(attackAnimationSpeedMin, attackAnimationSpeedMax, attackAnimationSpeedMin + (this.WeaponParamNow / 255f) * attackAnimationSpeedMin); } }
	private System.Collections.IEnumerator skipAttackAnimation()
	{
		yield return new WaitForSeconds(0.5f);
		this.endAttack();
	}
	private void cancelAttack()
	{
		// Marking every hit as done means endAttack applies no damage for a cancelled step.
		this.hitAttackCount = this.currentComboHitCount;
		this.endAttack();
	}
	private void endAttack()
	{
		// 状態をリセットする
		this.isAttackTimer = false;
		// A member whose own defense result is Counter stops here and its combo is cleared,
		// skipping the usual follow-up.
		if (this.getDefenseResult() == defenseResults.Counter)
		{
			this.clearCombo();
			return;
		}

        // 攻撃対象が居る時のみ残りのヒット処理を行う
        if (this.attackTarget != null)
        {
            // Hits the animation events did not deliver are applied here, so each step applies its
            // full hit count.
            for (int i = this.hitAttackCount; i < this.currentComboHitCount; i++)
                this.hitAttack();
        }

        this.ViewObject.Animator.speed = 1f;
		this.battlePanel.RemoveSkillCamera();
		var skill = this.currentCombo;
		if (skill.IsExist && this.attackTargets != null)
		{
			// カウンター、身代わり判定
			bool isClearCombo = false;
			foreach (var target in this.attackTargets)
			{
				if (target != null)
				{
					// カウンター判定
					if (target.getDefenseResult() == defenseResults.Counter)
					{
						// カウンターダメージ
						isClearCombo = true;
						int attackPower;
						int damage;
						if (this.currentCombo.Type == SkillType.Percentage)
						{
							attackPower = (int)(this.nowHP * this.currentCombo.EffectValue);
							damage = this.Damage(attackPower);
						}
						else
						{
							// 通常攻撃を返す
							attackPower = this.getAttackPower(this.currentCombo, this.comboIndex);
							damage = this.Damage(attackPower, this.currentCombo.Attribute, 0);
						}
						this.battlePanel.AddDamageCell(this, -damage, false, BattlePanel.DamageType.Counter);
					}
					else if (target.getDefenseResult() == defenseResults.Scapegoat)
					{
						// 身代わり後処理(元の座標、回転をもとに戻す)
						target.UpdatePosition();
						target.initializeAngle();
					}
				}
			}

			// 破壊の手だけ攻撃後に使用する
			if (this.currentCombo.Type == SkillType.Destruct && this.isEnableDestruct)
			{
				// After Destruct hits, the user takes damage equal to its current HP, which leaves
				// it at 0.
				var damage = this.Damage(this.nowHP);
				this.battlePanel.AddDamageCell(this, -damage, false, BattlePanel.DamageType.None);
				isClearCombo = true;
			}

			// カウンターか破壊の手が使われた時にコンボクリア
			if (isClearCombo)
				this.clearCombo();
		}

		// 攻撃時にリストに入っていた死亡キャラを死亡アニメに切り替える
		if (this.comboTargets != null)
			foreach (var target in this.comboTargets) { if (target.IsDead) target.dieAnimation(); }
		// コンボ終了時に死亡ならアニメ切り替え
		if (this.IsDead) this.dieAnimation();

		// Targets are gathered again so that members who died in this step are no longer counted.
		this.updateComboTarget();
		if (this.currentCombo.IsExist)
		{
			// 処理が終了したら動かす
			if ((this.currentCombo.Type == SkillType.Escape) && (this.Data.IsMonster && !this.IsEscape))
			{
				// A monster's Escape skill succeeds with probability EffectValue. Zeroing HP makes
				// it count as dead, which ends its combo.
				var probability = this.currentCombo.EffectValue >= Random.Range(0f, 1f);
				if (probability)
				{
					this.condition = Conditions.Escape;
					this.nowHP = 0;
				}
			}

			// 経験値
			int skillExp = this.weaponRarity;
			this.addSkillExp(this.currentCombo.Slot, skillExp);

			// コンボ実行(ここで再帰的にstartAttack()を呼んでいる)
			if (this.IsAlive && this.isNextCombo && this.isExistComboTarget && !this.IsGuard)
			{
				this.comboIndex++;
				this.startAttack();
			}
			else
				this.endCombo();
		}
		else
			this.endCombo();
	}
    private void hitAttack()
    {
		// Guarding members deal no hits. The count check below also stops extra animation events
		// from adding hits beyond the skill's count.
		if (!this.IsGuard)
		{
			// ヒット回数をカウントする
			if (this.hitAttackCount < this.currentComboHitCount)
				this.hitAttackCount++;
			else
				return;

			var skill = this.currentCombo;
			if (skill.IsAttack)
			{
				// 攻撃力の設定
				int attackPower = this.getAttackPower(this.currentCombo, this.comboIndex);
				for (int index = 0; index < this.attackTargets.Count; index++)
				{
					var target = this.attackTargets[index];
					if(target == null)
					{
						continue;
					}
					if (target.getDefenseResult() == defenseResults.Hit || target.getDefenseResult() == defenseResults.Scapegoat)
					{
						// クリティカル判定
						bool isCritical = false;
						int damage;
						// The crit chance is the skill's Critical plus the weapon's Critical,
						// rolled in percent.
						if (this.currentCombo.IsEnableCritical) isCritical = UnityEngine.Random.Range(0, 100) < this.currentCombo.Critical + this.weaponCritical;

						// ガードブレイク判定
						bool isBreak = false;

						// 割合ダメージ(攻撃力を割合に使用)
						if (this.currentCombo.Type == SkillType.Percentage || this.currentCombo.Type == SkillType.Destruct)
						{
							// Percentage takes a share of the target's current HP. Destruct keeps
							// the power from getAttackPower and skips defense by calling the
							// single-argument Damage.
							if (this.currentCombo.Type == SkillType.Percentage) attackPower = (int)(target.nowHP * this.currentCombo.EffectValue);
							damage = target.Damage(attackPower);
						}
						else
						{
							// 通常、寸止め、ガードブレイク完了
							damage = target.Damage(attackPower, this.currentCombo.Attribute, isCritical ? this.currentCombo.EffectValue2 : 0f);
							switch (this.currentCombo.Type)
							{
								case SkillType.Drain:
									{
										// Drain heals the attacker by EffectValue2 times the
										// damage dealt: 40 damage at 0.5 heals 20.
										var drain = this.Heal((float)damage * this.CurrentCombo.EffectValue2);
										if (drain > 0) this.battlePanel.AddDamageCell(this, drain, false, BattlePanel.DamageType.None);
									}
									break;
								case SkillType.GuardBreak:
									// GuardBreak only breaks a target that is guarding, and only
									// on a critical hit. A target running a Guard or AttackGuard
									// skill also loses its combo and counts as hit.
									if (isCritical && target.IsGuard)
									{
										isBreak = true;
										if (target.currentComboType == SkillType.Guard || target.currentComboType == SkillType.AttackGuard)
										{
											// ガードキャンセル
											target.clearCombo();
											target.setDefenseResult(defenseResults.Hit);
										}
									}
									break;
							}
						}
						var damageType = BattlePanel.DamageType.None;
						if (isBreak) damageType = BattlePanel.DamageType.Break;
						this.battlePanel.AddDamageCell(target, -damage, isCritical, damageType);

						// クリティカルがヒットしたらカメラを揺らす
						if (isCritical && !this.isAnimationSkip)
						{
							this.battlePanel.BattleCamera.StartShake(0.05f, 0.002f);
						}
					}
					else if (target.getDefenseResult() == defenseResults.Dodge)
					{
						// 回避したダメージ0
						this.battlePanel.AddDamageCell(target, 0, false, BattlePanel.DamageType.None);
						target.ViewObject.AnimatorSetTrigger("dodge");
					}
					else if (target.getDefenseResult() == defenseResults.Counter)
					{
						// 相手がカウンター技なら繰り返させる
						if (target.IsGuard)
						{
							this.setDefenseResult(defenseResults.Hit);
							if (!this.isAnimationSkip) target.ViewObject.AnimatorPlay(target.currentCombo.AnimationName, target.ViewObject.GetAnimationLayer());
							target.attackTargets = new List<BattleMember>();
							target.attackTargets.Add(this);
							target.IsGuard = false;
						}
					}
				}
			}
			else
			{
				// 回復
				if (this.currentCombo.Type == SkillType.Heal)
				{
					// Single-range heals affect only the caster.
					float skillValue = this.currentComboValue;
					if (this.currentCombo.IsSingleRange)
					{
						{
							int heal = this.Heal(skillValue);
							this.battlePanel.AddDamageCell(this, heal, false, BattlePanel.DamageType.None);
						}
					}
					else
					{
						var members = !this.IsAlly ? this.battleData.EnemyMembers : this.battleData.AllyMembers;
						if (members != null)
						{
							foreach (var target in members)
							{
								if (target != null && target.IsAlive)
								{
									// Enemy group heals are limited by row. Short range reaches
									// only the caster's own row; middle range reaches all rows
									// except across front and back. Allies heal every teammate.
									if (this.IsEnemy)
									{
										if (this.currentCombo.IsShortRange)
										{
											if ((this.IsEnemyFront && !target.IsEnemyFront) || (this.IsEnemyMiddle && !target.IsEnemyMiddle) || (this.IsEnemyBack && !target.IsEnemyBack))
												continue;
										}
										else if (this.currentCombo.IsMiddleRange)
										{
											if ((this.IsEnemyFront && target.IsEnemyBack) || (this.IsEnemyBack && target.IsEnemyFront))
												continue;
										}
									}
									{
										var heal = target.Heal(skillValue);
										this.battlePanel.AddDamageCell(target, heal, false, BattlePanel.DamageType.None);
									}
								}
							}
						}
					}
				}
			}
		}
    }


	// #### 攻撃処理の管理
	private defenseResults getDefenseResult() { return this.defenseResult; }
	private void setDefenseResult(defenseResults result) { this.defenseResult = result; }

	public bool JudgeDodgeAttack(BattleMember attacker)
	{
		bool isAvoidance = false;
		// A member running a Counter skill never dodges, because that case is settled by
		// JudgeCounterAttack.
		if (!this.currentCombo.IsExist || this.currentCombo.Type != SkillType.Counter)
		{
			if (attacker.CurrentCombo.IsExist && attacker.CurrentCombo.IsAttack)
			{
				// 攻撃回避
				int guardPower = this.WeaponParamNow;
				int attackPower = attacker.WeaponParamNow;
				var skillValue = this.currentCombo.IsExist && this.currentCombo.Type == SkillType.Dodge ? this.currentComboValue : 0f;
				var attackAttribute = this.currentCombo.IsExist ? this.currentCombo.Attribute : SkillAttribute.None;
				float bonusRatio;
				// The attribute bonus compares this member's current skill with the attacker's
				// skill.
				switch (SkillData.GetAttributeBonusType(attackAttribute, attacker.CurrentCombo.Attribute))
				{
					case SkillData.AttributeBonusType.Up: bonusRatio = 1.2f; break;
					case SkillData.AttributeBonusType.None: bonusRatio = 1f; break;
					case SkillData.AttributeBonusType.Down: bonusRatio = 0.8f; break;
					default: bonusRatio = 1f; break;
				}
				// 減算式:( パラメータ差 * 0.01 )＊(e^2.303)＊(攻撃精度 + 武器の命中 － 武器の回避 － 回避スキル発動率(武器属性が攻撃属性に対して上級か下級であれば「＊１．２」か「＊０．８」))
				float calcValue1 = (float)(0.05 * System.Math.Pow(System.Math.E, 0.01 * (guardPower - attackPower)));
				float calcValue2 = attacker.CurrentCombo.Hit / 100f + attacker.weaponHit / 100f;
				float calcValue3 = this.weaponDodge / 100f;
				float result = UnityUtility.Range(0f, 0.9f, calcValue1 + calcValue3 + (skillValue * bonusRatio) - calcValue2);
				isAvoidance = result >= Random.Range(0f, 1f);
			}
		}
		return isAvoidance;
	}
	public bool JudgeCounterAttack(BattleMember attacker)
	{
		bool isCounterAttack = false;
		if (this.currentCombo.IsExist && this.currentCombo.Type == SkillType.Counter)
		{
			// A counter needs the counter skill to be guarding, each side to be in range of the
			// other's skill, and the attacker's skill to allow counters.
			if (attacker.CurrentCombo.IsExist && this.IsGuard)
			{
				if (this.isInRange(this.currentCombo.Range, attacker))
				{
					if (attacker.isInRange(attacker.currentCombo.Range, this))
					{
						if (attacker.CurrentCombo.IsCanCounter)
						{
							// カウンター
							float calcValue1 = (this.AverageValue3S - attacker.AverageValue3S) * 0.002f;
							float bonusRatio;
							switch (SkillData.GetAttributeBonusType(this.currentCombo.Attribute, attacker.CurrentCombo.Attribute))
							{
								case SkillData.AttributeBonusType.Up: bonusRatio = 0.4f; break;
								case SkillData.AttributeBonusType.None: bonusRatio = 0.2f; break;
								case SkillData.AttributeBonusType.Down: bonusRatio = 0f; break;
								default: bonusRatio = 0.2f; break;
							}
							float skillValue = this.currentComboValue;
							// 減算式:(( 守備側の名声 - 攻撃側の名声 )*0.002 + 効果 - レベルＧの場合の定数)
							float result = UnityUtility.Range(0f, 0.9f, skillValue + calcValue1 - bonusRatio);
							isCounterAttack = result >= Random.Range(0f, 1f);
						}
					}
				}
			}
		}
		return isCounterAttack;
	}

	// #### ダメージ計算
	private int getAttackPower(SkillData skill, int comboCount)
	{
		if (skill.IsExist)
		{
			if (skill.Type == SkillType.Destruct && this.isEnableDestruct)
			{
				// Enabled Destruct power is the HP already lost times EffectValue, using base max
				// HP without the amulet.
				return (int)((this.maxHP - this.nowHP) * this.currentCombo.EffectValue);
			}
			else
			{
				float skillValue = this.isEvent ? skill.EventEffectValue : skill.EffectValue;
				if (skillValue <= 0) skillValue = 1f;
				int statusParam = this.getSkillAttributeParam(skill.Attribute);
				int powerParam = this.weaponPower;
				if (powerParam <= 0) powerParam = 1;
				float comboRatio = 1f + (this.GetComboBonus(comboCount) / 100f);
				int power;
				if (!this.isPvp)
				{
					// The stat enters squared against 384: weapon 50, skill 30, random 0 and stat
					// 192 give 80 * 0.25 = 20. At step index 1 the factor is 1.02, so the result
					// is 20.
					power = (int)((powerParam + skillValue + this.randomPowerCorrect) * Mathf.Pow(statusParam / 384f, 2f) * comboRatio);
				}
				else
				{
					// In PvP the SP skill quintuples the weapon power. The stat adds linearly as
					// stat/5, and the PvP boost is halved.
					if (skill.IsExist && skill.IsSpSkill) powerParam *= 5;
					power = (int)((powerParam + skillValue + (this.randomPowerCorrect * 1.1f) + (statusParam / 5f)) * comboRatio * pvpBoostValue / 2f);
				}
				if (power < 0) power = 0;
				string log = string.Format("{0}({1}): コンボ={2} 攻撃スキル名={3}, 攻撃力={4}, 武器攻撃力={5}, スキル対応パラメタ={6}, スキル攻撃力={7}, コンボ係数={8}, 乱数={9}", this.Data.Name, this.who, comboCount + 1, skill.Name, power, powerParam, statusParam, skillValue, comboRatio, this.randomPowerCorrect);
				if (this.isPvp)
					log += string.Format(", ブースト倍率={0}", this.pvpBoostValue);
				if (this.Amulet.IsExist)
				{
					var powerWk = power;
					// The amulet raises the final power by its percentage.
					power = (int)(power * (1f + (this.Amulet.EffectValue / 100f)));
					log += string.Format(", お守り={0} 攻撃力 {1}→{2}", this.Amulet.Name, powerWk, power);
				}
				return power;
			}
		}
		return 0;
	}
	private int getDefensePower(SkillData skill, int defenseParam)
	{
		var defensePower = 0f;
		var powerParam = this.weaponDefense;
		if (powerParam <= 0) powerParam = 1;
		if (skill.IsExist)
		{
			// Guard and Scapegoat skills add their effect value, and AttackGuard adds its
			// EffectValue2; any other skill adds nothing.
			if (skill.Type == SkillType.Guard || skill.Type == SkillType.Scapegoat)
				defensePower = this.isEvent ? skill.EventEffectValue : skill.EffectValue;
			else if (skill.Type == SkillType.AttackGuard)
				defensePower = skill.EffectValue2;
		}
		int power;
		if (!this.isPvp)
		{
			// Weapon defense 20 plus guard 40 at param 192 gives 60 * 0.5 = 30.
			power = (int)((powerParam + defensePower) * (defenseParam / 384f));
		}
		else
		{
			power = (int)((powerParam + (defensePower * 2) + (defenseParam / 20f)) * this.pvpBoostValue);
		}
		if (power < 0) power = 0;// 0未満にはならない
		string log = string.Format("{0}({1}): 防御スキル名={2}, 防御力={3}\n武器防御力={4}, スキル防御力={5}, 防御属性対応パラメタ={6}", this.Data.Name, this.who, !skill.IsExist ? "なし" : skill.Name, power, powerParam, defensePower, defenseParam);
		if (this.isPvp)
			log += string.Format(", ブースト倍率={0}", this.pvpBoostValue);
		if (this.Amulet.IsExist)
		{
			var powerWk = power;
			power = (int)(power * (1f + (this.Amulet.EffectValue / 100f)));
			log += string.Format(", お守り={0} 防御力 {1}→{2}", this.Amulet.Name, powerWk, power);
		}
		return power;
	}

	public int Damage(int attackPower, SkillAttribute attackAttribute, float criticalEnhance)
	{
		SkillAttribute defenseSkill;
		int defenseParam;
		// A guarding defender defends with its guard skill's attribute and matching stat;
		// otherwise it uses its weapon attribute and the three-stat average.
		if (this.currentCombo.IsExist && this.currentCombo.IsGuard)
		{
			defenseSkill = this.currentCombo.Attribute;
			defenseParam = this.getSkillAttributeParam(defenseSkill);
		}
		else
		{
			defenseSkill = this.weaponAttribute.GetSkillAttribute();
			defenseParam = this.getSkillAttributeParam(SkillAttribute.None);
		}
		int defensePower = this.getDefensePower(this.currentCombo, defenseParam);
		float bonusRatio;
        var attributeBonusType = SkillData.GetAttributeBonusType(attackAttribute, defenseSkill);
		switch (attributeBonusType)
		{
			case SkillData.AttributeBonusType.None: bonusRatio = 1f; break;
			case SkillData.AttributeBonusType.Down: bonusRatio = 0.8f; break;
			case SkillData.AttributeBonusType.Up: bonusRatio = 1.2f; break;
			default: bonusRatio = 1f; break;
		}
		// Attack 40 against defense 30 with no bonus gives 10. The floor of 1 keeps strong defense
		// from cancelling a hit completely.
		int damage = (int)((attackPower * bonusRatio) - defensePower);
		if (damage <= 0) damage = 1;
		int totalValueBonus;
		if (!this.isPvp)
		{
			// Outside PvP, this adds attackPower*25/Average3S. The divisor is never below 1, even
			// when Average3S is 0.
			totalValueBonus = attackPower * 25 / Mathf.Max(1, this.AverageValue3S);
			damage += totalValueBonus;
		}
		else
		{
			totalValueBonus = attackPower / 10;
			// In PvP, a tenth of the attack is added and the sum is halved.
			damage = (int)((damage + totalValueBonus) / 2f);
		}
		if (criticalEnhance > 0f) damage = (int)(damage * criticalEnhance);
		// The final amount goes through Damage(int), which also grants the defender SP.
		damage = this.Damage(damage);

		// The weakness marker appears when the attack attribute has the upper hand.
		if (attributeBonusType == SkillData.AttributeBonusType.Up) showWeakness(attackAttribute);
		return damage;
	}
	public int Damage(int damage)
	{
		// Every hit removes at least 1 HP. The requested amount is returned even when the target
		// had less HP left.
		if (damage <= 0) damage = 1;

		// ＴＰ消費
		this.AddHP(-damage);
		if (this.IsAlive)
		{
			// A surviving target gains SP equal to sqrt(damage) times 1.5, or 1.2 in PvP, plus the
			// enchant: 100 damage outside PvP gives 15.
			float minSpeed = this.isPvp ? attackAnimationSpeedMax * 0.8f : attackAnimationSpeedMax;
			minSpeed += this.enchantEffectValue(ItemType.BoostAddSp);
			float addSp = Mathf.Abs(Mathf.Sqrt((float)damage) * minSpeed);
			this.AddSP((int)addSp);
		}

		return damage;
	}
	public int Heal(float skillValue)
	{
		if (!this.IsAlive) return 0;

		int heal = 0;
		if (skillValue > 0f)
		{
			// Values up to 1 are a fraction of MaxHP, and larger values are a flat amount: 0.25 of
			// 220 heals 55, while 30 heals 30. Dead members get 0.
			if (skillValue <= 1f)
				heal = (int)(this.MaxHP * skillValue);
			else
				heal = (int)skillValue;

			if (heal > 0)
				this.AddHP(heal);
		}

		return heal;
	}

	// #### アニメーション処理
	private bool isAnimationSkip { get { return GameSystem.Instance.SaveDataInfo.BattleAnimationMode == GameSystem.LocalSaveData.AnimationMode.Skip; } }
	private bool isIdle { get { return this.ViewObject.IsPlayingAnimation("attack_stand"); } }
	private void playIdleAnimation() { this.ViewObject.BattleStandAnimation(); }

	// #### アニメーションイベント
	public void HitAttackEvent() { if (!this.isAttackTimer) return; this.hitAttack(); }
	public void EndAttackEvent() { }
	public void ReplayAttackEvent() { }

	// #### アニメーション経過処理
	public void ProcAnimation()
	{
		if (this.isAttackTimer)
		{
			// Adds frame time; reaching the limit ends the step even if some hit events never
			// fired.
			this.attackTimerNow += Time.deltaTime;
			if (this.attackTimerNow >= this.attackTimerLimit)
				this.endAttack();
		}
	}
	private void dieAnimation()
	{
		// Allies in dungeons fall facing their stored field angle.
		if (this.IsAlly && this.battleData.IsDungeon)
			this.ViewObject.transform.eulerAngles = this.Data.NowPoint.Angle;
		this.ViewObject.DieAnimation(true, this.battleData.IsMatch || this.battleData.IsPvp || this.battleData.IsFreeBattle);
		this.HideWeakness();
	}

	// #### お守り
	public ItemData Amulet
	{
		get
		{
			if (!this.isPvp)
			{
				var human = this.GetHuman;
				if (human != null)
				{
					var item = human.HandItem;
					// Only humans outside PvP, holding an Amulet with a positive effect, get a
					// bonus; otherwise None disables every amulet branch.
					if (item.IsExist && item.Type == ItemType.Amulet && item.EffectValue > 0f)
						return item;
				}
			}
			return ItemData.None;
		}
	}
	public bool RemoveAmulet()
	{
		if (!this.isPvp)
		{
			var human = this.GetHuman;
			if (human != null)
			{
				var item = human.HandItem;
				if (item.IsExist && item.Type == ItemType.Amulet)
				{
					// Takes the amulet out of the hand and calls AddItem with -1 for its id.
					human.RemoveHandItem(true);
					human.AddItem(item.Id, -1, false);
					return true;
				}
			}
		}
		return false;
	}

	// #### ブースト
    private float pvpBoostValue
	{
		get
		{
			// Outside PvP, or without an area controller, the boost is neutral at 1.
			if (this.isPvp)
			{
				var area = AreaController.Instance;
				if (area != null)
					return area.GetPvpBoostValue(this.Data);
			}
			return 1f;
		}
	}

	// #### バトル処理
	public void StartBattle(BattlePanel battlePanel)
	{
		// Only members with a view are given the panel, so the attack paths that use it apply only
		// to them.
		if (this.IsView)
		{
			// 参照
			this.battlePanel = battlePanel;

			// アニメーション
			if (this.IsAlive)
			{
				this.ViewObject.SetEnableModel(true);
				this.ViewObject.BattleStartAnimation(this.battleData.MatchGroup);
				// A loaded combo that starts with a guard or AttackGuard skill restores the guard
				// pose.
				this.IsGuard = this.currentCombo.IsExist ? (this.currentCombo.IsGuard || this.currentComboType == SkillType.AttackGuard) : false;
			}
			else
			{
				// Dead monsters are hidden, while dead humans are shown lying down.
				if (this.IsMonster)
					this.ViewObject.SetEnableModel(false);
				else
				{
					this.ViewObject.SetEnableModel(true);
					this.ViewObject.DieAnimation(false, this.battleData.IsMatch || this.battleData.IsPvp || this.battleData.IsFreeBattle);
				}
			}

			// 位置調整
			this.UpdatePosition();
			this.initializeAngle();

			// レイヤー設定
			UnityUtility.SetLayer(this.ViewObject.gameObject, 11);
		}
	}
	public void WinBattle()
	{
		if (this.IsAlive && this.IsView)
		{
			// Victory motions are skipped in skip mode and in matches; bosses use the boss victory
			// motion.
			if (!this.isAnimationSkip && !this.isMatch)
			{
				// 戦闘不能の状態を設定
				this.ViewObject.SetWoundedAnimation(this.nowHPPersentF);

				// 戦闘終了アニメ
				this.ViewObject.BattleEndAnimation();
				
				// 戦闘終了モーション
				var human = this.GetHuman;
				if (human != null)
				{
					if (this.isBoss)
						this.ViewObject.BossVictoryAnimation();
					else
						this.ViewObject.VictoryAnimation();
				}
			}

			// 瀕死のPCが勝った時は苦笑、普通は勝利時はにっこり
			if (!this.isMatch)
			{
				if (this.isBoss)
				{
					this.changeFace(2);
				}
				else
				{
					// At 35 percent HP or less, a winner in a normal battle gets face 9 instead of
					// face 2.
					if (this.nowHPPersent <= 35)
						this.changeFace(9);
					else
						this.changeFace(2);
				}
			}
		}
	}
	public void EndBattle()
	{
		if (this.IsView)
		{
			if(!this.isDungeon)
			{
				// The PvP player reports the arena enemy id (0 without arena data) together with
				// the turn count.
				if(IsPlayer && isPvp)
				{
					uint enemyId = 0;

					var area = AreaController.Instance;
					if (area != null)
					{
						var arenaData = area.ArenaData;
						if (arenaData != null)
							enemyId = arenaData.EnemyId();
					}

					ValbenixKPI.SendArena(enemyId, battleData.Turn);
				}

				// 戦闘不能のままなら終了アニメで戦闘不能アニメに切り替える(退場処理)
				this.ViewObject.SetWoundedAnimation(1f);
				this.ViewObject.BattleEndAnimation();
			}
			else if (this.isAnimationSkip)
				this.ViewObject.BattleEndAnimation();

			// 武器の削除
			this.ViewObject.RemoveWeapon();

			// 通常顔に戻す
			this.changeFace(1);

			UnityUtility.SetLayer(this.ViewObject.gameObject, 15);
		}
	}
	public void Reset(bool isRewind)
	{
		// Arrays are created on the first call. A rewind keeps the stored experience, and any
		// other call zeroes it.
		if (this.paramExps == null)
			paramExps = new int[EnumUtility.Length<AnimalData.ParamCode>()];
		if (!isRewind)
		{
			for (int index = 0; index < this.paramExps.Length; index++)
				paramExps[index] = 0;
		}
		if (this.skillExps == null)
			this.skillExps = new int[EnumUtility.Length<SkillSlot>()];
		if (!isRewind)
		{
			for (int index = 0; index < this.skillExps.Length; index++)
				this.skillExps[index] = 0;
		}
		// HP, CP and SP are untouched here. Caches, the combo, the location, the aim and the
		// escape state return to their start values.
		this.cacheSkills = null;
		this.cacheWeapon = WeaponData.None;
		this.initCombo();
		this.location = this.originalLocation;
		this.aimTarget = null;
		this.condition = Conditions.Normal;
	}

	// #### セーブ･ロード
	public void SaveToStream()
	{
		SaveManager.Write(this.battleId);
		SaveManager.Write(this.who);
		SaveManager.Write((byte)this.condition);
		SaveManager.Write(this.agility);
		SaveManager.Write(this.strength);
		SaveManager.Write(this.spirit);

		SaveManager.Write(this.nowHP);
		SaveManager.Write(this.maxHP);
		SaveManager.Write(this.nowCP);
		SaveManager.Write(this.nowSP);
		SaveManager.Write(this.maxSP);
		SaveManager.Write(this.originalLocation);
		SaveManager.Write(this.location);
		SaveManager.Write(this.comboIndex);

		SaveManager.Write(this.paramExps);
		SaveManager.Write(this.skillExps);

		// The combo length is written as a byte, and each skill serializes itself. An empty or
		// null list writes 0, which is what the reading constructor expects.
		if (this.comboList != null && this.comboList.Count > 0)
		{
			SaveManager.Write((byte)this.comboList.Count);
			for (int i = 0; i < this.comboList.Count; i++)
				this.comboList[i].SaveToStream();
		}
		else
			SaveManager.Write((byte)0);
	}
	public static BattleMember LoadFromStream()
	{
		// Builds the member through the protected reading constructor, so the stream must be
		// positioned at this member's data.
		return new BattleMember();
	}
}
