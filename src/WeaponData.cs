/*
 * Holds one owned weapon as a small value: its master ID, accumulated experience and an equip
 * flag. Every other stat is read from the master weapon record, which is looked up once and cached
 * in the value. Level comes from experience through the record's experience curve capped at
 * LevelMax, and attack and defense grow linearly with that level, with separate event variants. A
 * dirty flag is raised by the value constructor, experience gain, equip changes and delete
 * marking, and is cleared by the dictionary and serialization constructors and by ClearChanged.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

[Serializable]
public struct WeaponData : ISerializable
{
    public const uint DefaultSlash = 101;
    public const uint DefaultBlow = 301;
    public const uint DefaultShoot = 501;

    /// <summary>
    /// Dirty flag; not serialized, so each constructor sets it explicitly.
    /// </summary>
    [NonSerialized] bool changed;

    /// <summary>
    /// 0 means no weapon; IsExist and every master-backed property test for it.
    /// </summary>
    uint weaponId;
    int exp;
    byte equipFlag;

    [NonSerialized] bool defaultMark;
    [NonSerialized] bool isDelete;

    /// <summary>
    /// Cached master record, filled lazily by the weapon property and reset to null by every
    /// constructor.
    /// </summary>
    [NonSerialized] MasterWeapon masterWeapon;

    /// <summary>
    /// A value built directly starts with IsChanged true until ClearChanged is called.
    /// </summary>
    public WeaponData(uint weaponId, int exp = 0, byte equipFlag = 0)
    {
        this.weaponId = weaponId;
        this.exp = exp;
        this.equipFlag = equipFlag;
        changed = true;
        isDelete = false;
        masterWeapon = null;
        defaultMark = false;
    }

    /// <summary>
    /// Every value arrives as a string and is parsed, so a missing key, a non-string value or
    /// malformed text throws. delete_flag is optional, and any nonzero number sets the delete mark.
    /// </summary>
    public WeaponData(Dictionary<string, object> json)
    {
        this.weaponId = uint.Parse((string)json["weapon_id"]);
        this.exp = int.Parse((string)json["exp"]);
        this.equipFlag = byte.Parse((string)json["equip_flag"]);
        changed = false;
        isDelete = false;
        if (json.ContainsKey("delete_flag"))
        {
            int del = int.Parse((string)json["delete_flag"]);
            if (del != 0)
            {
                isDelete = true;
            }
        }
        masterWeapon = null;
        defaultMark = false;
    }

    public WeaponData(SerializationInfo info, StreamingContext context)
    {
        this.weaponId = info.GetUInt32("weapon_id");
        this.exp = info.GetInt32("exp");
        this.equipFlag = (byte)info.GetValue("equip_flag", typeof(byte));
        changed = false;
        isDelete = false;
        // delete_flag is written only when it is set, so its absence raises
        // SerializationException, which is swallowed and leaves the mark off.
        try
        {
            int del = info.GetInt32("delete_flag");
            if (del != 0)
            {
                isDelete = true;
            }
        }
        catch (SerializationException) { }
        masterWeapon = null;
        defaultMark = false;
    }

    /// <summary>
    /// 武器が保持されているか
    /// </summary>
    public bool IsExist {  get { return this.weaponId != 0; } }

    /// <summary>
    /// 無し
    /// </summary>
    public static WeaponData None
    {
        get
        {
            return new WeaponData(0, 0, 0);
        }
    }

    /// <summary>
    /// データが書き変わったか
    /// </summary>
    public bool IsChanged
    {
        get
        {
            return this.changed;
        }
    }

    /// <summary>
    /// 変更フラグをクリア
    /// </summary>
    public void ClearChanged()
    {
        this.changed = false;
    }

    /// <summary>
    /// Raises the dirty flag again without altering any data.
    /// </summary>
    public void RetrySaveMark()
    {
        this.changed = true;
    }

    /// <summary>
    /// Starts from the event or normal level-based power, adds the enchant bonus matching the
    /// weapon's stance, and clamps the sum at 0. Example: power 20 on a two-hand weapon with a -25
    /// specialization effect gives 0. A missing weapon gives 0, and a null enchant adds nothing.
    /// </summary>
    static public int GetPower(WeaponData weapon, EnchantData enchant, bool isEvent)
    {
        if (weapon.IsExist)
        {
            int power = isEvent ? weapon.EventPower : weapon.Power;

            if (enchant != null)
            {
                switch (weapon.Stance)
                {
                case WeaponStance.OneHand:
                    power += (int)enchant.GetEffectValue(ItemType.SpecializeOneHand);
                    break;
                case WeaponStance.TwoHand:
                    power += (int)enchant.GetEffectValue(ItemType.SpecializeTwoHand);
                    break;
                case WeaponStance.DuelWield:
                    power += (int)enchant.GetEffectValue(ItemType.SpecializeDuelWield);
                    break;
                }
            }
            if (power < 0)
                power = 0;
            return power;
        }
        return 0;
    }

    /// <summary>
    /// Returns the event or normal defense plus the enchant's Defense effect; a missing weapon
    /// gives 0.
    /// </summary>
    static public int GetDefense(WeaponData weapon, EnchantData enchant, bool isEvent)
    {
        if (weapon.IsExist)
        {
            int power = isEvent ? weapon.EventDefense : weapon.Defense;

            if (enchant != null)
            {
                power += (int)enchant.GetEffectValue(ItemType.Defense);
            }
            return power;
        }
        return 0;
    }

    /// <summary>
    /// 武器ID
    /// </summary>
    public uint WeaponId
    {
        get
        {
            return this.weaponId;
        }
    }

    /// <summary>
    /// 経験値
    /// </summary>
    public int Exp
    {
        get { return this.exp; }
    }

    /// <summary>
    /// 装備フラグ
    /// </summary>
    public byte EquipFlag
    {
        get { return equipFlag; }
    }
    
    /// <summary>
    /// 初期装備マーク
    /// </summary>
    public bool DefaultMark
    {
        get
        {
            return this.defaultMark;
        }
        set
        {
            this.defaultMark = value;
        }
    }

    /// <summary>
    /// 削除マーク
    /// </summary>
    public bool IsDelete
    {
        get
        {
            return isDelete;
        }
    }

    /// <summary>
    /// 削除マーク
    /// </summary>
    public void SetDeleteMark()
    {
        this.isDelete = true;
        this.changed = true;
    }

    /// <summary>
    /// コピー
    /// </summary>
    public static WeaponData Clone(WeaponData weapon)
    {
        // The copy keeps only the ID, experience and equip flag. The delete and default marks are
        // dropped, and because it goes through the value constructor, the copy starts changed.
        if (!weapon.IsExist)
            return WeaponData.None;

        return new WeaponData(weapon.weaponId, weapon.exp, weapon.equipFlag);
    }

    public void GetObjectData(SerializationInfo info/* シリアル化するために必要な情報を保持している、SerializationInfoクラスのインスタンス */, StreamingContext context/* シリアル化したデータの転送先を示す、StreamingContext構造体のインスタンス */)
    {
        info.AddValue("weapon_id", this.weaponId, typeof(uint));
        info.AddValue("exp", this.exp, typeof(int));
        info.AddValue("equip_flag", this.equipFlag, typeof(byte));
        // delete_flag is added only when it is set, matching the optional read in the
        // serialization constructor.
        if (isDelete)
        {
            int del = 1;
            info.AddValue("delete_flag", del, typeof(int));
        }
    }

    /// <summary>
    /// Writes every value as a string, which is the form the dictionary constructor parses back.
    /// </summary>
    public Dictionary<string, object> JsonValue
    {
        get
        {
            var map = new Dictionary<string, object>();
            map.Add("weapon_id", this.weaponId.ToString());
            map.Add("exp", this.exp.ToString());
            map.Add("equip_flag", this.equipFlag.ToString());
            if (isDelete)
            {
                map.Add("delete_flag", "1");
            }
            return map;
        }
    }

    /// <summary>
    /// Returns null for ID 0 without any lookup; otherwise the record is fetched once and stored in
    /// masterWeapon for later calls on this value.
    /// </summary>
    MasterWeapon weapon
    {
        get
        {
            if (this.weaponId != 0)
            {
                if (masterWeapon == null)
                    masterWeapon = Master.GetWeaponRecord(this.weaponId);
                return masterWeapon;
            }
            return null;
        }
    }

    /// <summary>
    /// 武器名
    /// </summary>
    public string Name
    {
        get
        {
            return this.weapon == null ? null : this.weapon.Name;
        }
    }

    public WeaponStance Stance
    {
        get
        {
            return this.weapon == null ? WeaponStance.None : this.weapon.Stance;
        }
    }

    public WeaponAttribute Attribute
    {
        get
        {
            return this.weapon == null ? WeaponAttribute.None : this.weapon.Attribute;
        }
    }

    public SkillAttribute SkillAttribute
    {
        get
        {
            return this.weapon == null ? global::SkillAttribute.None : this.weapon.SkillAttribute;
        }
    }

    public int Rarity
    {
        get
        {
            return this.weapon == null ? 0 : this.weapon.Rarity;
        }
    }

    public bool IsRarityNormal
    {
        get { return this.weapon != null && this.weapon.IsRarityNormal; }
    }

    public bool IsRarityNormalPlus
    {
        get { return this.weapon != null && this.weapon.IsRarityNormalPlus; }
    }
   
    public bool IsRarityRare
    {
        get { return this.weapon != null && this.weapon.IsRarityRare; }
    }

    public bool IsRarityRarePlus
    {
        get { return this.weapon != null && this.weapon.IsRarityRarePlus; }
    }

    public bool IsRarityLegend
    {
        get { return this.weapon != null && this.weapon.IsRarityLegend; }
    }

    public bool IsRarityLegendPlus
    {
        get { return this.weapon != null && this.weapon.IsRarityLegendPlus; }
    }

    /// <summary>
    /// レベル
    /// </summary>
    public int GetLevel(int exp)
    {
        // Delegates to the master experience curve with LevelMax as the cap; returns 0 when there
        // is no master record.
        return this.weapon == null ? 0 : Master.GetLevelFromExp(this.weapon.ExpId, exp, LevelMax);
    }
    public int Level
    {
        get
        {
            return this.GetLevel(this.exp);
        }
    }

    /// <summary>
    /// レベル上限
    /// </summary>
    public int LevelMax
    {
        get
        {
            return this.weapon == null ? 0 : this.weapon.LevelMax;
        }
    }
    
    /// <summary>
    /// 武器の成長曲線ID
    /// </summary>
    public uint ExpId
    {
        get
        {
            return this.weapon == null ? 0 : this.weapon.ExpId;
        }
    }

    //レベルと成長率から能力値を計算
    static int getPowerFromLevel(int power, int risePower, int level)
    {
        // Level 1 or below adds nothing, and each level above 1 adds risePower once. Example: base
        // 10, rise 3, level 5 gives 10 + 4 × 3 = 22.
        int riseValue = level <= 1 ? 0 : (level - 1) * risePower;
        return power + riseValue;
    }

    /// <summary>
    /// レベルから攻撃力
    /// </summary>
    public int GetPowerFromLevel(int level)
    {
        if (this.weapon != null)
        {
            return getPowerFromLevel(this.weapon.Power, this.weapon.RisePower, level);
        }
        return 0;
    }

    public int Power
    {
        get
        {
            return this.GetPowerFromLevel(this.Level);
        }
    }

    /// <summary>
    /// レベルから防御力
    /// </summary>
    public int GetDefenseFromLevel(int level)
    {
        if (this.weapon != null)
        {
            return getPowerFromLevel(this.weapon.Defense, this.weapon.RiseDefense, level);
        }
        return 0;
    }

    public int Defense
    {
        get
        {
            return this.GetDefenseFromLevel(this.Level);
        }
    }

    public int Cp
    {
        get
        {
            return this.weapon == null ? 0 : this.weapon.Cp;
        }
    }

    public int Hit
    {
        get
        {
            return this.weapon == null ? 0 : this.weapon.Hit;
        }
    }

    public int Dodge
    {
        get
        {
            return this.weapon == null ? 0 : this.weapon.Dodge;
        }
    }

    public int Critical
    {
        get
        {
            return this.weapon == null ? 0 : this.weapon.Critical;
        }
    }

    /// <summary>
    /// 右手3DModelの名前
    /// </summary>
    public string RightModelName
    {
        get
        {
            return this.weapon == null ? null : this.weapon.RightModelName;
        }
    }

    /// <summary>
    /// 左手3DModelの名前
    /// </summary>
    public string LeftModelName
    {
        get
        {
            return this.weapon == null ? null : this.weapon.LeftModelName;
        }
    }

    /// <summary>
    /// アイコン画像名
    /// </summary>
    public string IconName
    {
        get
        {
            return this.weapon == null ? null : this.weapon.IconName;
        }
    }

    /// <summary>
    /// 説明文
    /// </summary>
    public string Description
    {
        get
        {
            return this.weapon == null ? null : this.weapon.Description;
        }
    }
    
    public float EventMag
    {
        get
        {
            return this.weapon == null ? 0 : this.weapon.EventMag;
        }
    }

    public int EventPower
    {
        get
        {
            // The product is truncated toward zero, and an EventMag of 0 gives 0. Example: power
            // 25 × 1.5 gives 37.
            return this.weapon == null ? 0 : (int)(this.Power * this.EventMag);
        }
    }

    public int EventDefense
    {
        get
        {
            if (this.weapon != null)
            {
                float mag = this.EventMag;
                // A magnification that is not above 0 (zero, negative or NaN) leaves the normal
                // defense as is. Example: defense 15 × 1.5 gives 22.
                return !(mag > 0) ? this.Defense : (int)(this.Defense * mag);
            }
            return 0;
        }
    }

    public string EventRightModelName
    {
        get
        {
            if (this.weapon != null)
            {
                string name = this.weapon.EventRightModelName;
                // An empty or missing event name falls back to the normal right-hand model.
                return string.IsNullOrEmpty(name) ? this.RightModelName : name;
            }
            return null;
        }
    }

    public string EventLeftModelName
    {
        get
        {
            if (this.weapon != null)
            {
                string name = this.weapon.EventLeftModelName;
                // Same fallback for the left-hand model.
                return string.IsNullOrEmpty(name) ? this.LeftModelName : name;
            }
            return null;
        }
    }

    /// <summary>
    /// プレミアムポイントでの取得ポイント
    /// </summary>
    public uint Point
    {
        get
        {
            return this.weapon == null ? 0 : this.weapon.Point;
        }
    }
    
    /// <summary>
    /// リサイクルできるか
    /// </summary>
    public bool IsCanRecycle
    {
        get { return this.weapon != null && this.weapon.IsCanRecycle; }
    }

    /// <summary>
    /// 経験値を加算
    /// </summary>
    public bool AddExp(int value)
    {
        // Nothing changes for a non-positive value or for a weapon already at its cap; otherwise
        // the experience is added, and the return value tells whether this gain reached the cap. A
        // weapon with no master record has Level and LevelMax both 0, so it counts as capped and
        // never gains.
        if (value > 0 && !this.IsLevelMax)
        {
            this.exp += value;
            this.changed = true;
            return this.IsLevelMax;//成長上限になったか
        }
        return false;
    }

    /// <summary>
    /// 現在レベルの経験値
    /// </summary>
    public int ExpNow
    {
        get
        {
            if (this.weapon != null)
            {
                // Experience earned inside the current level: the total minus the current level's
                // threshold on the master curve.
                return this.exp - Master.GetExpFromLevel(this.weapon.ExpId, this.Level);
            }
            return 0;
        }
    }

    /// <summary>
    /// 次のレベルまでの経験値
    /// </summary>
    public int ExpNext
    {
        get
        {
            if (this.weapon != null)
            {
                MasterExp masterExp = Master.GetExpRecord(this.weapon.ExpId, this.Level);
                if (masterExp != null)
                {
                    // Read from the current level's curve record; 0 when the record or the weapon
                    // is missing.
                    return masterExp.NextExp;
                }
            }
            return 0;
        }
    }

    /// <summary>
    /// レベル、経験値最大値
    /// </summary>
    public int ExpMax
    {
        get
        {
            if (this.weapon != null)
            {
                int retval = 0;
                // Sums NextExp over levels 1 through LevelMax, skipping any level with no record.
                for (int i = 1; i <= this.LevelMax; i++)
                {
                    MasterExp masterExp = Master.GetExpRecord(this.weapon.ExpId, i);
                    if (masterExp != null)
                    {
                        retval += masterExp.NextExp;
                    }
                }
                return retval;
            }
            return 0;
        }
    }

    /// <summary>
    /// 成長上限か
    /// </summary>
    public bool IsLevelMax
    {
        get
        {
            // Also true when no master record exists, since 0 >= 0.
            return this.Level >= this.LevelMax;
        }
    }

    /// <summary>
    /// 装備しているか
    /// </summary>
    public bool IsEquipped
    {
        get
        {
            // Any nonzero flag counts as equipped.
            return (this.equipFlag != 0);
        }
    }
    public void SetEquipped(bool isEquipped)
    {
        byte preEquipFlag = this.equipFlag;
        // Normalizes the flag to 0 or 1, and marks the value changed only when the stored byte
        // actually differs.
        this.equipFlag = isEquipped ? (byte)1 : (byte)0;
        if (preEquipFlag != this.equipFlag)
        {
            this.changed = true;
        }
    }

    #region Save & Load

    /// <summary>
    /// The write order must match the read order in LoadFromStream: ID, experience, then equip flag.
    /// </summary>
    public void SaveToStream()
    {
        SaveManager.Write(this.weaponId);
        SaveManager.Write(this.exp);
        SaveManager.Write(this.equipFlag);
    }

    static public WeaponData LoadFromStream()
    {
        // Reads in the order SaveToStream writes. The delete and default marks are not in this
        // stream, and the value constructor leaves the result marked changed.
        uint weaponId = SaveManager.ReadUInt();
        int exp = SaveManager.ReadInt();
        byte equipFlag = SaveManager.ReadByte(false);
        return new WeaponData(weaponId, exp, equipFlag);
    }

    #endregion
}
