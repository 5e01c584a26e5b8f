/*
 * Holds one trap's master data, loaded from a JSON dictionary of string values or by .NET
 * deserialization, and written back by GetObjectData under the same keys. Missing keys fall back
 * to fixed defaults, such as AddHPVal for the type and All for the range. Enum fields travel as
 * member names through EnumUtility.Parse and ToString. Derived properties sort the trap by whether
 * its type adds HP or SP and by the sign of its value.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.Serialization;
using System.Globalization;

[System.Serializable]
public class MasterTrap : ISerializable
{
	/// <summary>
	/// Each present value must be a string, which is then parsed. The byte and ushort parses throw
	/// OverflowException on out-of-range input, such as a count of "256" or a difficulty of
	/// "70000".
	/// </summary>
	public MasterTrap(Dictionary<string, object> json)
	{
		id      = !json.ContainsKey("id")    ? 0 : uint.Parse((string)json["id"]);
		name    = !json.ContainsKey("name")  ? null : (string)json["name"];
		type    = !json.ContainsKey("type")  ? TrapType.AddHPVal : EnumUtility.Parse<TrapType>((string)json["type"]);
		range   = !json.ContainsKey("range") ? TrapRange.All : EnumUtility.Parse<TrapRange>((string)json["range"]);
		value   = !json.ContainsKey("value") ? 0f : float.Parse((string)json["value"], CultureInfo.InvariantCulture);
		count   = !json.ContainsKey("count")  ? (byte)0 : byte.Parse((string)json["count"]);
		difficulty  = !json.ContainsKey("difficulty")  ? (ushort)0 : ushort.Parse((string)json["difficulty"]);
		paramator   = !json.ContainsKey("paramator")   ? TrapParamator.Agility : EnumUtility.Parse<TrapParamator>((string)json["paramator"]);
		guardType   = !json.ContainsKey("guard_type")   ? ItemType.TrapAvoid : EnumUtility.Parse<ItemType>((string)json["guard_type"]); 
		effectId = !json.ContainsKey("effect_id")  ? 0 : uint.Parse((string)json["effect_id"]);
		date     = !json.ContainsKey("date")        ? null : (string)json["date"];
	}
    /**
     * シリアライズ化用の実装
     */
	public MasterTrap(SerializationInfo info, StreamingContext context)
	{
		// Each key is read in its own try block, so an absent entry resets only that field. Only
		// SerializationException is caught; other exceptions, such as from EnumUtility.Parse,
		// propagate.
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
			type = EnumUtility.Parse<TrapType>(info.GetString("type"));
		} catch (SerializationException) {
			type = TrapType.AddHPVal;
		}
		try {
			range = EnumUtility.Parse<TrapRange>(info.GetString("range"));
		} catch (SerializationException) {
			range = TrapRange.All;
		}
		try {
			value = (float)info.GetValue("value", typeof(float));
		} catch (SerializationException) {
			value = 0f;
		}
		try {
			count = (byte)info.GetValue("count", typeof(byte));
		} catch (SerializationException) {
			count = 1;
		}
		try {
			difficulty = (ushort)info.GetValue("difficulty", typeof(ushort));
		} catch (SerializationException) {
			difficulty = 0;
		}
		try {
			paramator = EnumUtility.Parse<TrapParamator>(info.GetString("paramator"));
		} catch (SerializationException) {
			paramator = TrapParamator.Agility;
		}
		try {
			guardType = EnumUtility.Parse<ItemType>(info.GetString("guard_type"));
		} catch (SerializationException) {
			guardType = ItemType.TrapAvoid;
		}
		try {
			effectId = (uint)info.GetValue("effect_id", typeof(uint));
		} catch (SerializationException) {
			effectId = 0;
		}
		try {
			date = (string)info.GetValue("date", typeof(string));
		} catch (SerializationException) {
			date = null;
		}
	}
	uint id;
	string name;
	TrapType type;
	TrapRange range;
	float value;
	byte count;
	ushort difficulty;
	TrapParamator paramator;
	ItemType guardType;
	uint effectId;
	string date;
	public uint Id { get { return id; } }
	public string Name { get { return name; } }
	public TrapType Type { get { return type; } }
	public TrapRange Range { get { return range; } }
	public float Value { get { return value; } }
	public int Count { get { return count; } }
	public ushort Difficulty { get { return difficulty; } }
	public TrapParamator Paramator { get { return paramator; } }
	public ItemType GuardType { get { return guardType; } }
	public uint EffectId { get { return effectId; } }
	public string EffectName { get { return Master.GetEffectName(effectId); } }
	public string Date { get { return date; } }
	/// <summary>
	/// IsAddHP and IsAddSP each accept two TrapType members, and IsDamage is true whenever either
	/// holds.
	/// </summary>
	public bool IsAddHP { get { return Type == TrapType.AddHPPer || Type == TrapType.AddHPVal; } }
	public bool IsAddSP { get { return Type == TrapType.AddSPPer || Type == TrapType.AddSPVal; } }
	/// <summary>
	/// IsDamage ignores the sign of value, and IsHeal also requires value above 0. For AddHPVal
	/// with value -20, IsDamage is true and IsHeal false; with 20 both are true; with 0 IsHeal is
	/// false.
	/// </summary>
	public bool IsDamage { get { return (IsAddHP || IsAddSP); } }
	public bool IsHeal { get { return IsDamage && value > 0; } }
    /**
	 * 親クラスISerializableのメソッド
	 */
	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		// SerializationInfo looks entries up by name, so writing count before value here has no
		// effect on reading them back.
		info.AddValue("id", id, typeof (uint));
		info.AddValue("name", name, typeof (string));
		info.AddValue("type", type.ToString(), typeof (string));
		info.AddValue("range", range.ToString(), typeof (string));
		info.AddValue("count", count, typeof(byte));
		info.AddValue("value", value, typeof(float));
		info.AddValue("difficulty", difficulty, typeof(ushort));
		info.AddValue("paramator", paramator.ToString(), typeof(string));
		info.AddValue("guard_type", guardType.ToString(), typeof(string));
		info.AddValue("effect_id", effectId, typeof(uint));
		info.AddValue("date", date, typeof (string));
	}
}
