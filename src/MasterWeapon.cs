/*
 * MasterWeapon holds one weapon's read-only master data: its stats, rarity, model and icon names,
 * an event multiplier and a recycle point value. An instance is built in one of two ways: from a
 * parsed JSON dictionary whose values are strings that are parsed field by field, or through .NET
 * serialization from data written by GetObjectData under the same key names. A missing key leaves
 * its field at zero, null or None. The one exception is event_mag, which defaults to 0 from JSON
 * but to 1.0 from serialization data. The rarity checks, IsRightToUse, IsCanRecycle and
 * SkillAttribute are computed from the stored fields on every read.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using System.Runtime.Serialization;
using System.Globalization;

/// <summary>
/// Because the class implements ISerializable, the formatter calls GetObjectData and the
/// (SerializationInfo, StreamingContext) constructor instead of copying fields itself, so those two
/// must agree on key names and types.
/// </summary>
[Serializable]
public class MasterWeapon : ISerializable
{
	/// <summary>
	/// Each value that is present is cast to string before parsing, so a non-string value throws
	/// InvalidCastException. Text that does not parse, or is out of range for the field, throws
	/// rather than falling back; only an absent key gives the default.
	/// </summary>
	public MasterWeapon(Dictionary<string, object> json)
	{
		id = json.ContainsKey("id") ? uint.Parse((string)json["id"]) : 0;
		name = json.ContainsKey("name") ? (string)json["name"] : null;
		category = json.ContainsKey("category") ? EnumUtility.Parse<ArticleCategory>((string)json["category"]) : ArticleCategory.None;
		stance = json.ContainsKey("stance") ? EnumUtility.Parse<WeaponStance>((string)json["stance"]) : WeaponStance.None;
		attribute = json.ContainsKey("attribute") ? EnumUtility.Parse<WeaponAttribute>((string)json["attribute"]) : WeaponAttribute.None;
		// Rarity is a byte, so "6" gives RarityLegendPlus and "256" throws an OverflowException.
		rarity = json.ContainsKey("rarity") ? byte.Parse((string)json["rarity"]) : (byte)0;
		levelMax = json.ContainsKey("level_max") ? int.Parse((string)json["level_max"]) : 0;
		expId = json.ContainsKey("exp_id") ? uint.Parse((string)json["exp_id"]) : 0;
		power = json.ContainsKey("power") ? int.Parse((string)json["power"]) : 0;
		risePower = json.ContainsKey("rise_power") ? int.Parse((string)json["rise_power"]) : 0;
		defense = json.ContainsKey("defense") ? int.Parse((string)json["defense"]) : 0;
		riseDefense = json.ContainsKey("rise_defense") ? int.Parse((string)json["rise_defense"]) : 0;
		cp = json.ContainsKey("cp") ? byte.Parse((string)json["cp"]) : (byte)0;
		// The sbyte fields (hit, critical, dodge) accept -128 to 127, so "-5" parses to -5 and
		// "200" throws.
		hit = json.ContainsKey("hit") ? sbyte.Parse((string)json["hit"]) : (sbyte)0;
		critical = json.ContainsKey("critical") ? sbyte.Parse((string)json["critical"]) : (sbyte)0;
		rightModelName = json.ContainsKey("right_model_name") ? (string)json["right_model_name"] : null;
		leftModelName = json.ContainsKey("left_model_name") ? (string)json["left_model_name"] : null;
		iconName = json.ContainsKey("icon") ? (string)json["icon"] : null;
		description = json.ContainsKey("description") ? (string)json["description"] : null;
		// float.Parse uses the invariant culture, so a decimal such as "1.5" reads the same on
		// every device locale.
		eventMag = json.ContainsKey("event_mag") ? float.Parse((string)json["event_mag"], CultureInfo.InvariantCulture) : 0;
		eventRightModelName = json.ContainsKey("event_right_model_name") ? (string)json["event_right_model_name"] : null;
		eventLeftModelName = json.ContainsKey("event_left_model_name") ? (string)json["event_left_model_name"] : null;
		// A point of 0, from either the JSON or a missing key, makes IsCanRecycle false.
		point = json.ContainsKey("point") ? uint.Parse((string)json["point"]) : 0;
		date = json.ContainsKey("date") ? (string)json["date"] : null;
		dodge = json.ContainsKey("dodge") ? sbyte.Parse((string)json["dodge"]) : (sbyte)0;
	}

	// シリアライズ化コンストラクタ
	public MasterWeapon(SerializationInfo info, StreamingContext context)
	{
		// Each field is read in its own try block because SerializationInfo throws
		// SerializationException for a name it does not hold. Data that lacks one key therefore
		// still loads every other field.
		try { id = (uint)info.GetValue("id", typeof(uint)); } catch (SerializationException) { id = 0; }
		try { name = (string)info.GetValue("name", typeof(string)); } catch (SerializationException) { name = null; }
		// The enums are stored as their names by GetObjectData and read back as strings, so the
		// round trip depends on the enum names rather than their numeric values.
		try { category = EnumUtility.Parse<ArticleCategory>(info.GetString("category")); } catch (SerializationException) { category = ArticleCategory.None; }
		try { stance = EnumUtility.Parse<WeaponStance>(info.GetString("stance")); } catch (SerializationException) { stance = WeaponStance.None; }
		try { attribute = EnumUtility.Parse<WeaponAttribute>(info.GetString("attribute")); } catch (SerializationException) { attribute = WeaponAttribute.None; }
		try { rarity = (byte)info.GetValue("rarity", typeof(byte)); } catch (SerializationException) { rarity = 0; }
		try { levelMax = (int)info.GetValue("level_max", typeof(int)); } catch (SerializationException) { levelMax = 0; }
		try { expId = (uint)info.GetValue("exp_id", typeof(uint)); } catch (SerializationException) { expId = 0; }
		try { power = (int)info.GetValue("power", typeof(int)); } catch (SerializationException) { power = 0; }
		try { risePower = (int)info.GetValue("rise_power", typeof(int)); } catch (SerializationException) { risePower = 0; }
		try { defense = (int)info.GetValue("defense", typeof(int)); } catch (SerializationException) { defense = 0; }
		try { riseDefense = (int)info.GetValue("rise_defense", typeof(int)); } catch (SerializationException) { riseDefense = 0; }
		try { cp = (byte)info.GetValue("cp", typeof(byte)); } catch (SerializationException) { cp = 0; }
		try { hit = (sbyte)info.GetValue("hit", typeof(sbyte)); } catch (SerializationException) { hit = 0; }
		try { critical = (sbyte)info.GetValue("critical", typeof(sbyte)); } catch (SerializationException) { critical = 0; }
		try { rightModelName = (string)info.GetValue("right_model_name", typeof(string)); } catch (SerializationException) { rightModelName = null; }
		try { leftModelName = (string)info.GetValue("left_model_name", typeof(string)); } catch (SerializationException) { leftModelName = null; }
		try { iconName = (string)info.GetValue("icon", typeof(string)); } catch (SerializationException) { iconName = null; }
		try { description = (string)info.GetValue("description", typeof(string)); } catch (SerializationException) { description = null; }
		// Serialized data without event_mag gets a multiplier of 1.0 here, while the JSON
		// constructor gives 0 for the same missing key.
		try { eventMag = (float)info.GetValue("event_mag", typeof(float)); } catch (SerializationException) { eventMag = 1.0f; }
		try { eventRightModelName = (string)info.GetValue("event_right_model_name", typeof(string)); } catch (SerializationException) { eventRightModelName = null; }
		try { eventLeftModelName = (string)info.GetValue("event_left_model_name", typeof(string)); } catch (SerializationException) { eventLeftModelName = null; }
		try { point = (uint)info.GetValue("point", typeof(uint)); } catch (SerializationException) { point = 0; }
		try { date = (string)info.GetValue("date", typeof(string)); } catch (SerializationException) { date = null; }
		try { dodge = (sbyte)info.GetValue("dodge", typeof(sbyte)); } catch (SerializationException) { dodge = 0; }
	}

	// Id
	private uint id;
	/// <summary>
	/// No property has a setter, so every field keeps the value set by whichever constructor ran.
	/// </summary>
	public uint Id
	{
		get { return id; }
	}

	// 名称
	private string name;
	public string Name
	{
		get { return name; }	
	}

	// カテゴリ
	private ArticleCategory category;
	public ArticleCategory Category
	{
		get { return category; }	
	}

	// 使用権かどうか
	public bool IsRightToUse
	{
		// This is true only for the RightToUse category; None or any other category gives false.
		get { return Category == ArticleCategory.RightToUse; }	
	}

	// 持ち方
	private WeaponStance stance;
	public WeaponStance Stance
	{
		get { return stance; }
	}

	// 武器属性
	private WeaponAttribute attribute;
	public WeaponAttribute Attribute
	{
		get { return attribute; }
	}

	// スキル属性
	public SkillAttribute SkillAttribute
	{
		// This is recomputed from the weapon attribute on each read rather than stored, so it is
		// never serialized and always follows attribute.
		get { return attribute.GetSkillAttribute(); }
	}


	// レアリティ
	public const int RarityNormal = 1;
	/// <summary>
	/// The rarity constants run from 1 to 6. A rarity of 0, from a missing key, matches none of the
	/// IsRarity checks below.
	/// </summary>
	public const int RarityNormalPlus = 2;
	public const int RarityRare = 3;
	public const int RarityRarePlus = 4;
	public const int RarityLegend = 5;
	public const int RarityLegendPlus = 6;
	
	private byte rarity;
	/// <summary>
	/// The rarity is stored as a byte and widened to int, so callers can compare it directly with
	/// the int constants above.
	/// </summary>
	public int Rarity
	{
		get { return rarity; }
	}
	
	
	// レアリティがNormalかどうか
	public bool IsRarityNormal
	{
		// Each IsRarity property is an exact match against one constant, so a rarity of 7 or 0
		// makes all six false.
		get { return rarity == RarityNormal; }
	}
	
	// レアリティがNormal＋かどうか
	public bool IsRarityNormalPlus
	{
		get { return rarity == RarityNormalPlus; }
	}
	
	// レアリティがRareかどうか
	public bool IsRarityRare
	{
		get { return rarity == RarityRare; }
	}
	
	// レアリティがRare＋かどうか
	public bool IsRarityRarePlus
	{
		get { return rarity == RarityRarePlus; }
	}

	// レアリティがLegendかどうか
	public bool IsRarityLegend
	{
		get { return rarity == RarityLegend; }
	}

	// レアリティがLegend＋かどうか
	public bool IsRarityLegendPlus
	{
		get { return rarity == RarityLegendPlus; }
	}

	// レベル上限
	private int levelMax;
	public int LevelMax
	{
		get { return levelMax; }	
	}
	
	// 必要経験値ID
	private uint expId;
	public uint ExpId
	{
		get { return expId; }	
	}
	
	// 攻撃力
	private int power;
	public int Power
	{
		get { return power; }	
	}

	// 攻撃力上昇
	private int risePower;
	public int RisePower
	{
		get { return risePower; }	
	}

	// 防御力
	private int defense;
	public int Defense
	{
		get { return defense; }	
	}

	// 防御力上昇
	private int riseDefense;
	public int RiseDefense
	{
		get { return riseDefense; }	
	}

	// 戦力
	private byte cp;
	/// <summary>
	/// Cp is stored as a byte (0 to 255) and widened to int on read.
	/// </summary>
	public int Cp
	{
		get { return cp; }	
	}
	
	// 命中
	private sbyte hit;
	/// <summary>
	/// Widening the sbyte keeps the sign, so a stored -5 reads as -5.
	/// </summary>
	public int Hit
	{
		get { return hit; }	
	}

	// 回避
	private sbyte dodge;
	public int Dodge
	{
		get { return dodge; }
	}
	
	// クリティカル
	private sbyte critical;
	public int Critical
	{
		get { return critical; }
	}

	// 右手モデル名
	private string rightModelName;
	public string RightModelName
	{
		get { return rightModelName; }
	}

	// 左手モデル名
	private string leftModelName;
	public string LeftModelName
	{
		get { return leftModelName; }
	}

	// アイコン名
	private string iconName;
	public string IconName
	{
		get { return iconName; }	
	}

	// 説明
	private string description;
	public string Description
	{
		get { return description; }	
	}

	// イベント時倍率
	private float eventMag;
	public float EventMag
	{
		get { return eventMag; }
	}

	// イベント時右手モデル名
	private string eventRightModelName;
	public string EventRightModelName
	{
		get { return eventRightModelName; }
	}

	// イベント時左手モデル名
	private string eventLeftModelName;
	public string EventLeftModelName
	{
		get { return eventLeftModelName; }
	}

	// ポイント
	private uint point;
	public uint Point
	{
		get { return point; }
	}

	public bool IsCanRecycle
	{
		// Any nonzero point makes the weapon recyclable; for example, a point of 1 gives true.
		get { return point != 0; }
	}

	// 日付
	private string date;
	public string Date
	{
		get { return date; }
	}

	/// <summary>
	/// データをシリアルライズ化します
	/// </summary>
	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		// The keys written here must match the constructor's GetValue and GetString names exactly.
		// A renamed key on either side silently falls back to that field's default instead of
		// failing.
		info.AddValue("id", this.id, typeof(uint));
		info.AddValue("name", this.name, typeof(string));
		// Writing the enums as names matches the GetString and EnumUtility.Parse reads in the
		// serialization constructor.
		info.AddValue("category", this.category.ToString(), typeof(string));
		info.AddValue("stance", this.stance.ToString(), typeof(string));
		info.AddValue("attribute", this.attribute.ToString(), typeof(string));
		info.AddValue("rarity", this.rarity, typeof(byte));
		info.AddValue("level_max", this.levelMax, typeof(int));
		info.AddValue("exp_id", this.expId, typeof(uint));
		info.AddValue("power", this.power, typeof(int));
		info.AddValue("rise_power", this.risePower, typeof(int));
		info.AddValue("defense", this.defense, typeof(int));
		info.AddValue("rise_defense", this.riseDefense, typeof(int));
		info.AddValue("cp", this.cp, typeof(byte));
		info.AddValue("hit", this.hit, typeof(sbyte));
		info.AddValue("critical", this.critical, typeof(sbyte));
		info.AddValue("right_model_name", this.rightModelName, typeof(string));
		info.AddValue("left_model_name", this.leftModelName, typeof(string));
		info.AddValue("icon", this.iconName, typeof(string));
		info.AddValue("description", this.description, typeof(string));
		// The multiplier is always written, so after a round trip the constructor's 1.0 fallback
		// applies only to data that lacks this key.
		info.AddValue("event_mag", this.eventMag, typeof(float));
		info.AddValue("event_right_model_name", this.eventRightModelName, typeof(string));
		info.AddValue("event_left_model_name", this.eventLeftModelName, typeof(string));
		info.AddValue("point", this.point, typeof(uint));
		info.AddValue("date", this.date, typeof(string));
		// The order of the AddValue calls does not matter, because the constructor looks each
		// value up by name.
		info.AddValue("dodge", this.dodge, typeof(sbyte));
	}
}
