/*
 * Holds one enemy's stats, model data and skill ids as read-only values, filled from a parsed
 * dictionary of strings or from a serialization stream and written back by GetObjectData under the
 * same snake_case names. Type and size are kept as raw strings and converted to enums only when
 * their properties are read. GetSkillId maps a SkillSlot to one of the six stored skill ids. On
 * both construction paths, missing keys default to 0 or null.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;


[Serializable()]
public class MasterEnemy : ISerializable {
	private uint id;
	private string name;
	/// <summary>
	/// Stored as text and converted through EnumUtility.Parse each time Type is read, so the
	/// serialized form stays the raw string rather than an enum number.
	/// </summary>
	private string type;
	private uint hp;
	private uint sp;
	private uint agility;
	private uint strength;
	private uint spirit;
	private string modelName;
	private uint textureId;
	/// <summary>
	/// Stored as a byte, so the dictionary value must be text for 0 to 255; "256" throws
	/// OverflowException in the constructor.
	/// </summary>
	private byte color;
	/// <summary>
	/// Like type, kept as a string and converted to AnimalData.ScaleSize on each read of Size.
	/// </summary>
	private string size;
	private uint weaponId;
	private uint skillId_1;
	private uint skillId_2;
	private uint skillId_3;
	private uint skillId_4;
	private uint skillId_5;
	private uint spSkillId;
	private string date;

	/// <summary>
	/// Each key is optional, and an absent key gives 0 or null. A present key must hold a string,
	/// since values are cast to string before uint.Parse or byte.Parse. Any non-numeric or negative
	/// text makes the whole constructor throw.
	/// </summary>
	public MasterEnemy(Dictionary<string, object> json) {
		id = json.ContainsKey("id") ? uint.Parse((string)json["id"]) : 0U;
		name = json.ContainsKey("name") ? (string)json["name"] : null;
		type = json.ContainsKey("type") ? (string)json["type"] : null;
		hp = json.ContainsKey("hp") ? uint.Parse((string)json["hp"]) : 0U;
		sp = json.ContainsKey("sp") ? uint.Parse((string)json["sp"]) : 0U;
		agility = json.ContainsKey("agility") ? uint.Parse((string)json["agility"]) : 0U;
		strength = json.ContainsKey("strength") ? uint.Parse((string)json["strength"]) : 0U;
		spirit = json.ContainsKey("spirit") ? uint.Parse((string)json["spirit"]) : 0U;
		modelName = json.ContainsKey("model_name") ? (string)json["model_name"] : null;
		textureId = json.ContainsKey("texture_id") ? uint.Parse((string)json["texture_id"]) : 0U;
		color = json.ContainsKey("color") ? byte.Parse((string)json["color"]) : (byte)0;
		size = json.ContainsKey("size") ? (string)json["size"] : null;
		weaponId = json.ContainsKey("weapon_id") ? uint.Parse((string)json["weapon_id"]) : 0U;
		skillId_1 = json.ContainsKey("skill_id_1") ? uint.Parse((string)json["skill_id_1"]) : 0U;
		skillId_2 = json.ContainsKey("skill_id_2") ? uint.Parse((string)json["skill_id_2"]) : 0U;
		skillId_3 = json.ContainsKey("skill_id_3") ? uint.Parse((string)json["skill_id_3"]) : 0U;
		skillId_4 = json.ContainsKey("skill_id_4") ? uint.Parse((string)json["skill_id_4"]) : 0U;
		skillId_5 = json.ContainsKey("skill_id_5") ? uint.Parse((string)json["skill_id_5"]) : 0U;
		spSkillId = json.ContainsKey("sp_skill_id") ? uint.Parse((string)json["sp_skill_id"]) : 0U;
		date = json.ContainsKey("date") ? (string)json["date"] : null;
	}

	/// <summary>
	/// Each GetValue is guarded separately, so one absent name only defaults that field and the
	/// rest still load. Exceptions other than SerializationException propagate.
	/// </summary>
	public MasterEnemy(SerializationInfo info, StreamingContext context) {
		try { id = (uint) info.GetValue("id", typeof(uint)); } catch(SerializationException) { id = 0U; }
		try { name = (string) info.GetValue("name", typeof(string)); } catch(SerializationException) { name = null; }
		try { type = (string) info.GetValue("type", typeof(string)); } catch(SerializationException) { type = null; }
		try { hp = (uint) info.GetValue("hp", typeof(uint)); } catch(SerializationException) { hp = 0U; }
		try { sp = (uint) info.GetValue("sp", typeof(uint)); } catch(SerializationException) { sp = 0U; }
		try { agility = (uint) info.GetValue("agility", typeof(uint)); } catch(SerializationException) { agility = 0U; }
		try { strength = (uint) info.GetValue("strength", typeof(uint)); } catch(SerializationException) { strength = 0U; }
		try { spirit = (uint) info.GetValue("spirit", typeof(uint)); } catch(SerializationException) { spirit = 0U; }
		try { modelName = (string) info.GetValue("model_name", typeof(string)); } catch(SerializationException) { modelName = null; }
		try { textureId = (uint) info.GetValue("texture_id", typeof(uint)); } catch(SerializationException) { textureId = 0U; }
		try { color = (byte) info.GetValue("color", typeof(byte)); } catch(SerializationException) { color = 0; }
		try { size = (string) info.GetValue("size", typeof(string)); } catch(SerializationException) { size = null; }
		try { weaponId = (uint) info.GetValue("weapon_id", typeof(uint)); } catch(SerializationException) { weaponId = 0U; }
		try { skillId_1 = (uint) info.GetValue("skill_id_1", typeof(uint)); } catch(SerializationException) { skillId_1 = 0U; }
		try { skillId_2 = (uint) info.GetValue("skill_id_2", typeof(uint)); } catch(SerializationException) { skillId_2 = 0U; }
		try { skillId_3 = (uint) info.GetValue("skill_id_3", typeof(uint)); } catch(SerializationException) { skillId_3 = 0U; }
		try { skillId_4 = (uint) info.GetValue("skill_id_4", typeof(uint)); } catch(SerializationException) { skillId_4 = 0U; }
		try { skillId_5 = (uint) info.GetValue("skill_id_5", typeof(uint)); } catch(SerializationException) { skillId_5 = 0U; }
		try { spSkillId = (uint) info.GetValue("sp_skill_id", typeof(uint)); } catch(SerializationException) { spSkillId = 0U; }
		try { date = (string) info.GetValue("date", typeof(string)); } catch(SerializationException) { date = null; }
	}

	public uint Id {
		get { return id; }
	}

	public string Name {
		get { return name; }
	}

	/// <summary>
	/// Parses on every access rather than caching. How a null or unknown string is handled depends
	/// on EnumUtility.Parse.
	/// </summary>
	public EnemyType Type {
		get { return EnumUtility.Parse<EnemyType>(type); }
	}

	/// <summary>
	/// Casts the stored uint to int; values from 0 to int.MaxValue, such as 500, come through
	/// unchanged.
	/// </summary>
	public int Hp {
		get { return (int)hp; }
	}

	/// <summary>
	/// Same uint-to-int conversion as Hp, applied to sp.
	/// </summary>
	public int Sp {
		get { return (int)sp; }
	}

	public uint Agility {
		get { return agility; }
	}

	public uint Strength {
		get { return strength; }
	}

	public uint Spirit {
		get { return spirit; }
	}

	public string ModelName {
		get { return modelName; }
	}

	public uint TextureId {
		get { return textureId; }
	}

	public byte Color {
		get { return color; }
	}

	public AnimalData.ScaleSize Size {
		get { return EnumUtility.Parse<AnimalData.ScaleSize>(size); }
	}

	public uint WeaponId {
		get { return weaponId; }
	}

	public uint SkillId_1 {
		get { return skillId_1; }
	}

	public uint SkillId_2 {
		get { return skillId_2; }
	}

	public uint SkillId_3 {
		get { return skillId_3; }
	}

	public uint SkillId_4 {
		get { return skillId_4; }
	}

	public uint SkillId_5 {
		get { return skillId_5; }
	}

	public uint SpSkillId {
		get { return spSkillId; }
	}

	public string Date {
		get { return date; }
	}

	/// <summary>
	/// type and size are written as the stored strings, not as parsed enums, and the stream
	/// constructor reads them back as strings.
	/// </summary>
	public void GetObjectData(SerializationInfo info, StreamingContext context) {
		info.AddValue("id", id, typeof(uint));
		info.AddValue("name", name, typeof(string));
		info.AddValue("type", type, typeof(string));
		info.AddValue("hp", hp, typeof(uint));
		info.AddValue("sp", sp, typeof(uint));
		info.AddValue("agility", agility, typeof(uint));
		info.AddValue("strength", strength, typeof(uint));
		info.AddValue("spirit", spirit, typeof(uint));
		info.AddValue("model_name", modelName, typeof(string));
		info.AddValue("texture_id", textureId, typeof(uint));
		info.AddValue("color", color, typeof(byte));
		info.AddValue("size", size, typeof(string));
		info.AddValue("weapon_id", weaponId, typeof(uint));
		info.AddValue("skill_id_1", skillId_1, typeof(uint));
		info.AddValue("skill_id_2", skillId_2, typeof(uint));
		info.AddValue("skill_id_3", skillId_3, typeof(uint));
		info.AddValue("skill_id_4", skillId_4, typeof(uint));
		info.AddValue("skill_id_5", skillId_5, typeof(uint));
		info.AddValue("sp_skill_id", spSkillId, typeof(uint));
		info.AddValue("date", date, typeof(string));
	}

	/// <summary>
	/// Maps a slot to its field: Skill_1 through Skill_5 return skillId_1 through skillId_5, and
	/// SpSkill returns spSkillId. Any other SkillSlot value, including one cast from an
	/// out-of-range int, returns 0U. That is the same value the constructors store for an absent
	/// skill id, so callers cannot tell an unknown slot from an empty one.
	/// </summary>
	public uint GetSkillId(SkillSlot slot) {
		switch(slot) {
		case SkillSlot.Skill_1:
			return skillId_1;
		case SkillSlot.Skill_2:
			return skillId_2;
		case SkillSlot.Skill_3:
			return skillId_3;
		case SkillSlot.Skill_4:
			return skillId_4;
		case SkillSlot.Skill_5:
			return skillId_5;
		case SkillSlot.SpSkill:
			return spSkillId;
		default:
			return 0U;
		}
	}
}
