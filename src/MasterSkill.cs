/*
 * Holds one skill's master data in fields that cannot be changed after construction. The fields
 * are filled either from a parsed JSON dictionary or by .NET deserialization, and GetObjectData
 * writes them back under the same key names. Both constructors give each field a default when its
 * key is absent, so a partial record still loads. Enum fields travel as member names: the
 * constructors parse them with EnumUtility.Parse, and GetObjectData writes them with ToString.
 * Derived properties classify the skill by its type, by its range string and by the bits of its
 * special flag.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.Serialization;
using System.Globalization;

[System.Serializable]
public class MasterSkill : ISerializable
{
	/// <summary>
	/// Every present value is cast to string before use, so the dictionary must hold string values.
	/// A number or other object under a key throws InvalidCastException, and a malformed string
	/// throws from the Parse call that reads it. Integer parses here use the current culture.
	/// </summary>
	public MasterSkill(Dictionary<string, object> json)
	{
        // Absent numeric keys give 0 (count, countDual and eventMag excepted), and absent text
        // keys give null rather than an empty string.
        id      = !json.ContainsKey("id")        ?  0 : uint.Parse((string)json["id"]);
		name    = !json.ContainsKey("name")      ? null : (string)json["name"];
		// Absent enum keys fall back to that enum's None member.
		type    = !json.ContainsKey("type")      ? SkillType.None : EnumUtility.Parse<SkillType>((string)json["type"]);
		category = !json.ContainsKey("category") ? ArticleCategory.None : EnumUtility.Parse<ArticleCategory>((string)json["category"]);
		attribute= !json.ContainsKey("attribute") ? SkillAttribute.None : EnumUtility.Parse<SkillAttribute>((string)json["attribute"]);
		weaponAttribute = !json.ContainsKey("weapon_attribute") ? global::WeaponAttribute.None : EnumUtility.Parse<WeaponAttribute>((string)json["weapon_attribute"]);
		// Byte.Parse rejects anything outside 0 to 255 with OverflowException, so a rarity of
		// "300" fails the whole constructor; the sbyte fields hit and critical accept only -128 to
		// 127.
		rarity  = !json.ContainsKey("rarity")    ? (byte)0 : Byte.Parse((string)json["rarity"]);
		levelMax= !json.ContainsKey("level_max") ? 0 : int.Parse((string)json["level_max"]);
		expId   = !json.ContainsKey("exp_id")    ? 0 : uint.Parse((string)json["exp_id"]);
		// float.Parse uses the invariant culture's number format, so the decimal separator does not
		// depend on the device locale.
		effectValue = !json.ContainsKey("effect_value") ? 0f : float.Parse((string)json["effect_value"], CultureInfo.InvariantCulture);
		riseEffectValue = !json.ContainsKey("rise_effect_value") ? 0f : float.Parse((string)json["rise_effect_value"], CultureInfo.InvariantCulture);
		effectValue2    = !json.ContainsKey("effect_value2") ? 0f    : float.Parse((string)json["effect_value2"], CultureInfo.InvariantCulture);
		hit             = !json.ContainsKey("hit")      ? (sbyte)0 : sbyte.Parse((string)json["hit"]);
		critical        = !json.ContainsKey("critical") ? (sbyte)0 : sbyte.Parse((string)json["critical"]);
		cost    = !json.ContainsKey("cost")      ? (byte)0 : Byte.Parse((string)json["cost"]);
		range   = !json.ContainsKey("range")     ? null : (string)json["range"];
		spFlag  = !json.ContainsKey("sp_flag") ? (byte)0 : Byte.Parse((string)json["sp_flag"]);
		// count and countDual default to 1 rather than 0 when absent, the same fallback the
		// deserializing constructor uses.
		count   = !json.ContainsKey("count") ? (byte)1 : Byte.Parse((string)json["count"]);
		countDual   = !json.ContainsKey("count_dual") ? (byte)1 : Byte.Parse((string)json["count_dual"]);
		animationName   = !json.ContainsKey("anime") ? null : (string)json["anime"];
		selfEffectId    = !json.ContainsKey("self_effect_id")  ? 0 : uint.Parse((string)json["self_effect_id"]);
		targetEffectId  = !json.ContainsKey("target_effect_id")  ? 0 : uint.Parse((string)json["target_effect_id"]);
		iconName  = !json.ContainsKey("icon")   ? null : (string)json["icon"];
		description = !json.ContainsKey("description")   ? null : (string)json["description"];
        // eventMag is the one float that defaults to 1 instead of 0.
        eventMag = !json.ContainsKey("event_mag")   ? 1f : float.Parse((string)json["event_mag"], CultureInfo.InvariantCulture);
        eventIconName = !json.ContainsKey("event_icon")   ? null : (string)json["event_icon"];
        endTime = !json.ContainsKey("end_time")   ? 0f : float.Parse((string)json["end_time"], CultureInfo.InvariantCulture);
		cameraType = !json.ContainsKey("camera_type")  ? SkillCamera.Types.None : EnumUtility.Parse<SkillCamera.Types>((string)json["camera_type"]);
		date    = !json.ContainsKey("date")      ? null : (string)json["date"];
	}
    /**
     * シリアライズ化用の実装
     */
	public MasterSkill(SerializationInfo info, StreamingContext context)
	{
		// Each field is read in its own try block because SerializationInfo.GetValue and GetString
		// throw SerializationException for an absent key. One missing entry then resets only that
		// field to its default, and the rest still load. Only SerializationException is caught, so
		// anything else thrown by EnumUtility.Parse or by a failed conversion propagates to the
		// caller.
		try {
			id = (uint)info.GetValue("id", typeof(uint));
		} catch (SerializationException) {
			id = 0;
		}
		try {
			name = (string)info.GetValue("name", typeof(string));
		} catch (SerializationException) {
			name = null;
		}
		try {
			// Enums are stored as their member names (see GetObjectData), so renaming a SkillType
			// member leaves already stored names with no matching member.
			type = EnumUtility.Parse<SkillType>(info.GetString("type"));
		} catch (SerializationException) {
			type = SkillType.None;
		}
		try {
			category = EnumUtility.Parse<ArticleCategory>(info.GetString("category"));
		} catch (SerializationException) {
			category = ArticleCategory.None;
		}
		try {
			attribute = EnumUtility.Parse<SkillAttribute>(info.GetString("attribute"));
		} catch (SerializationException) {
			attribute = SkillAttribute.None;
		}
		try {
			weaponAttribute = EnumUtility.Parse<WeaponAttribute>(info.GetString("weapon_attribute"));
		} catch (SerializationException) {
			weaponAttribute = global::WeaponAttribute.None;
		}
		try {
			rarity = (byte)info.GetValue("rarity", typeof(byte));
		} catch (SerializationException) {
			rarity = 0;
		}
		try {
			levelMax = (int)info.GetValue("level_max", typeof(int));
		} catch (SerializationException) {
			levelMax = 0;
		}
		try {
			expId = (uint)info.GetValue("exp_id", typeof(uint));
		} catch (SerializationException) {
			expId = 0;
		}
		try {
			effectValue = (float)info.GetValue("effect_value", typeof(float));
		} catch (SerializationException) {
			effectValue = 0f;
		}
		try {
			riseEffectValue = (float)info.GetValue("rise_effect_value", typeof(float));
		} catch (SerializationException) {
			riseEffectValue = 0f;
		}
		try {
			effectValue2 = (float)info.GetValue("effect_value2", typeof(float));
		} catch (SerializationException) {
			effectValue2 = 0f;
		}
		try {
			hit = (sbyte)info.GetValue("hit", typeof(sbyte));
		} catch (SerializationException) {
			hit = 0;
		}
		try {
			critical = (sbyte)info.GetValue("critical", typeof(sbyte));
		} catch (SerializationException) {
			critical = 0;
		}
		try {
			cost = (byte)info.GetValue("cost", typeof(byte));
		} catch (SerializationException) {
			cost = 0;
		}
		try {
			range = (string)info.GetValue("range", typeof(string));
		} catch (SerializationException) {
			range = null;
		}
		try {
			spFlag = (byte)info.GetValue("sp_flag", typeof(byte));
		} catch (SerializationException) {
			spFlag = 0;
		}
		try {
			// These fallbacks repeat the JSON constructor's defaults, such as 1 for count and
			// countDual and 1.0 for eventMag; changing a default means changing both places.
			count = (byte)info.GetValue("count", typeof(byte));
		} catch (SerializationException) {
			count = 1;
		}
		try {
			countDual = (byte)info.GetValue("count_dual", typeof(byte));
		} catch (SerializationException) {
			countDual = 1;
		}
		try {
			animationName = (string)info.GetValue("anime", typeof(string));
		} catch (SerializationException) {
			animationName = null;
		}
		try {
			selfEffectId = (uint)info.GetValue("self_effect_id", typeof(uint));
		} catch (SerializationException) {
			selfEffectId = 0;
		}
		try {
			targetEffectId = (uint)info.GetValue("target_effect_id", typeof(uint));
		} catch (SerializationException) {
			targetEffectId = 0;
		}
		try {
			iconName = (string)info.GetValue("icon", typeof(string));
		} catch (SerializationException) {
			iconName = null;
		}
		try {
			description = (string)info.GetValue("description", typeof(string));
		} catch (SerializationException) {
			description = null;
		}
		try {
            eventMag = (float)info.GetValue("event_mag", typeof(float));
		} catch (SerializationException) {
            eventMag = 1.0f;
		}
		try {
            eventIconName = (string)info.GetValue("event_icon", typeof(string));
		} catch (SerializationException) {
            eventIconName = null;
		}
		try {
            endTime = (float)info.GetValue("end_time", typeof(float));
		} catch (SerializationException) {
            endTime = 0.0f;
		}
		try {
			cameraType = EnumUtility.Parse<SkillCamera.Types>(info.GetString("camera_type"));
		} catch (SerializationException) {
			cameraType = SkillCamera.Types.None;
		}
		try {
			date = (string)info.GetValue("date", typeof(string));
		} catch (SerializationException) {
			date = null;
		}
	}
	/// <summary>
	/// Fields are assigned only in the constructors and exposed through get-only properties, so an
	/// instance keeps its values for its whole life.
	/// </summary>
	uint id;
	string name;
	ArticleCategory category;
	SkillType type;
	SkillAttribute attribute;
	WeaponAttribute weaponAttribute;
	byte rarity;
	int levelMax;
	uint expId;
	float effectValue;
	float riseEffectValue;
	float effectValue2;
	sbyte hit;
	sbyte critical;
	byte cost;
	/// <summary>
	/// range is kept as the raw string; the Range property parses it into SkillRange on each read.
	/// </summary>
	string range;
	/// <summary>
	/// spFlag is a bit set: 0x01 marks an SP skill, and bits 0x02 and 0x04 together encode the
	/// attack size read by the Is*Attack properties.
	/// </summary>
	byte spFlag;
	byte count;
	byte countDual;
	string animationName;
	uint selfEffectId;
	uint targetEffectId;
	string iconName;
	string description;
    float eventMag;
    string eventIconName;
    float endTime;
	SkillCamera.Types cameraType;
	string date;
	public uint Id { get { return id; } }
	public string Name { get { return name; } }
	public ArticleCategory Category { get { return category; } }
	public bool IsRightToUse { get { return Category == ArticleCategory.RightToUse; } }
	public SkillType Type { get { return type; } }
	/// <summary>
	/// Six types count as attacks; any type not listed, None included, gives false.
	/// </summary>
	public bool IsAttack {
		get {
			switch(Type)
			{
			case SkillType.Attack:
			case SkillType.Drain:
            case SkillType.Percentage:
			case SkillType.GuardBreak:
			case SkillType.Destruct:
			case SkillType.AttackGuard:
			    return true;
			default:
			    return false;
			}
		}
	}
	/// <summary>
	/// Five defensive types return true. IsAttack and IsGuard share no type, so at most one of them
	/// holds for any skill.
	/// </summary>
	public bool IsGuard {
		get {
			switch(Type)
			{
			case SkillType.Guard:
			case SkillType.Dodge:
            case SkillType.Counter:
			case SkillType.Escape:
			case SkillType.Scapegoat:
			    return true;
			default:
			    return false;
			}
		}
	}
	public bool IsHeal { get { return Type == SkillType.Heal; } }
	/// <summary>
	/// Destruct is the one attack type left out, so a GuardBreak skill can be countered while a
	/// Destruct skill cannot.
	/// </summary>
	public bool IsCanCounter { get { return IsAttack && Type != SkillType.Destruct; } }
	public SkillAttribute Attribute { get { return attribute; } }
	public WeaponAttribute WeaponAttribute { get { return weaponAttribute; } }
	public byte Rarity { get { return rarity; } }
	public int LevelMax { get { return levelMax; } }
	public uint ExpId { get { return expId; } }
	public float EffectValue { get { return effectValue; } }
	public float RiseEffectValue { get { return riseEffectValue; } }
	public float EffectValue2 { get { return effectValue2; } }
	/// <summary>
	/// Hit, Critical, Cost, Count and CountDual widen the stored byte or sbyte to int, so a stored
	/// hit of -10 comes out as -10.
	/// </summary>
	public int Hit { get { return hit; } }
	public int Critical { get { return critical; } }
	/// <summary>
	/// Only Attack and GuardBreak allow critical hits; other attack types such as Drain return
	/// false.
	/// </summary>
	public bool IsEnableCritical {
		get {
			switch (Type) {
			case SkillType.Attack:
			case SkillType.GuardBreak:
				return true;
			}
			return false;
		}
	}
	public int Cost { get { return cost; } }
	/// <summary>
	/// Parses the stored string on every access. Each Is*Range property below calls this again, so
	/// the result is never cached.
	/// </summary>
	public SkillRange Range { get { return EnumUtility.Parse<SkillRange>(range); } }
	/// <summary>
	/// IsAllRange and IsSingleRange split the six named ranges by target count, and the Short,
	/// Middle and Long checks split them by distance. Each named value therefore falls in one
	/// target group and one distance group.
	/// </summary>
	public bool IsAllRange {
		get {
			var r = Range;
			return r == SkillRange.LongAll || r == SkillRange.MiddleAll || r == SkillRange.ShortAll;
		}
	}
	public bool IsSingleRange {
		get {
			var r = Range;
			return r == SkillRange.LongSingle || r == SkillRange.MiddleSingle || r == SkillRange.ShortSingle;
		}
	}
	public bool IsShortRange {
		get {
			var r = Range;
			return r == SkillRange.ShortSingle || r == SkillRange.ShortAll;
		}
	}
	public bool IsMiddleRange {
		get {
			var r = Range;
			return r == SkillRange.MiddleSingle || r == SkillRange.MiddleAll;
		}
	}
	public bool IsLongRange {
		get {
			var r = Range;
			return r == SkillRange.LongSingle || r == SkillRange.LongAll;
		}
	}
	public bool IsSpSkill  { get { return (spFlag & 0x01) != 0x00; } }
	/// <summary>
	/// Bits 0x02 and 0x04 form a two-bit size: 0x02 alone is small, 0x04 alone is medium, both set
	/// is large, and neither set matches none of the three. For spFlag 0x07, IsSpSkill and
	/// IsLargeAttack are true; for 0x03, IsSpSkill and IsSmallAttack are true.
	/// </summary>
	public bool IsSmallAttack  { get { return (spFlag & 0x02) != 0x00 && (spFlag & 0x04) == 0x00; } }
	public bool IsMediumAttack { get { return (spFlag & 0x02) == 0x00 && (spFlag & 0x04) != 0x00; } }
	public bool IsLargeAttack  { get { return (spFlag & 0x02) != 0x00 && (spFlag & 0x04) != 0x00; } }
	public int Count { get { return count; } }
	public int CountDual { get { return countDual; } }
	public string AnimationName { get { return animationName; } }
	public uint SelfEffectId { get { return selfEffectId; } }
	/// <summary>
	/// The effect name is not stored; it is looked up through Master.GetEffectName on every read,
	/// from the stored id.
	/// </summary>
	public string SelfEffectName { get { return Master.GetEffectName(selfEffectId); } }
	public uint TargetEffectId { get { return targetEffectId; } }
	public string TargetEffectName { get { return Master.GetEffectName(targetEffectId); } }
	public string IconName { get { return iconName; } }
	public string Description { get { return description; } }
    public float EventMag { get { return eventMag; } }
    public string EventIconName { get { return eventIconName; } }
    public float EndTime { get { return endTime; } }
	public SkillCamera.Types CameraType { get { return cameraType; } }
	public string Date { get { return date; } }
    /**
	 * 親クラスISerializableのメソッド
	 */
	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		// Keys match those read by the deserializing constructor, and each number is added with
		// the same type it is read back as. Enums are written as name strings to feed the
		// EnumUtility.Parse calls there.
		info.AddValue("id", id, typeof (uint));
		info.AddValue("name", name, typeof (string));
		info.AddValue("type", type.ToString(), typeof (string));
		info.AddValue("category", category.ToString(), typeof (string));
		info.AddValue("attribute", attribute.ToString(), typeof (string));
		info.AddValue("weapon_attribute", weaponAttribute.ToString(), typeof (string));
		info.AddValue("rarity", rarity, typeof(byte));
		info.AddValue("level_max", levelMax, typeof(int));
		info.AddValue("exp_id", expId, typeof(uint));
		info.AddValue("effect_value", effectValue, typeof(float));
		info.AddValue("rise_effect_value", riseEffectValue, typeof(float));
		info.AddValue("effect_value2", effectValue2, typeof(float));
		info.AddValue("hit", hit, typeof(sbyte));
		info.AddValue("critical", critical, typeof(sbyte));
		info.AddValue("cost", cost, typeof(byte));
		// range goes out as its raw string, unlike the enum fields, since it is stored unparsed.
		info.AddValue("range", range, typeof(string));
		info.AddValue("sp_flag", spFlag, typeof(byte));
		info.AddValue("count", count, typeof(byte));
		info.AddValue("count_dual", countDual, typeof(byte));
		info.AddValue("anime", animationName, typeof(string));
		info.AddValue("self_effect_id", selfEffectId, typeof(uint));
		info.AddValue("target_effect_id", targetEffectId, typeof(uint));
		info.AddValue("icon", iconName, typeof(string));
		info.AddValue("description", description, typeof(string));
        info.AddValue("event_mag", eventMag, typeof(float));
        info.AddValue("event_icon", eventIconName, typeof(string));
        info.AddValue("end_time", endTime, typeof(float));
		info.AddValue("camera_type", cameraType.ToString(), typeof(string));
		info.AddValue("date", date, typeof(string));
	}
}
