using System;
using System.Runtime.Serialization;
using System.Collections.Generic;

/// <summary>
/// アクセサリマスター
/// </summary>
/// <remarks>
/// An accessory item (MasterItem with ItemType.Accessory) holds the id of this record in its
/// EffectValue. The record names the model to load, the slot it goes to and the hair group that
/// HairModelOverride uses for head accessories.
/// </remarks>
[Serializable]
public class MasterAccessory : ISerializable
{
	private uint	id;
	private string	type;
	private string	modelName;
	private uint	groupId;
	private string	date;

	// JSONの内容をデータベースに格納
	public MasterAccessory(Dictionary<string, object> json)
	{
		id			= !json.ContainsKey("id")			? 0		: uint.Parse((string)json["id"]);
		type		= !json.ContainsKey("type")			? null	: (string)json["type"];
		modelName	= !json.ContainsKey("model_name")	? null	: (string)json["model_name"];
		groupId		= !json.ContainsKey("group_id")		? 0		: uint.Parse((string)json["group_id"]);
		date		= !json.ContainsKey("date")			? null	: (string)json["date"];
	}

	/// <summary>
	/// Each field is read on its own so a cache file written without some keys still loads, with
	/// defaults for the missing ones.
	/// </summary>
	public MasterAccessory(SerializationInfo info, StreamingContext context)
	{
		try {
			id = (uint)info.GetValue("id", typeof(uint));
		} catch ( System.Runtime.Serialization.SerializationException ) {
			id = 0;
		}
		try {
			type = (string)info.GetValue("type", typeof(string));
		} catch ( System.Runtime.Serialization.SerializationException ) {
			type = null;
		}
		try {
			modelName = (string)info.GetValue("model_name", typeof(string));
		} catch ( System.Runtime.Serialization.SerializationException ) {
			modelName = null;
		}
		try {
			groupId = (uint)info.GetValue("group_id", typeof(uint));
		} catch ( System.Runtime.Serialization.SerializationException ) {
			groupId = 0;
		}
		try {
			date = (string)info.GetValue("date", typeof(string));
		} catch ( System.Runtime.Serialization.SerializationException ) {
			date = null;
		}
	}

	//----------------------------
	//accessor
	//----------------------------
	public uint Id { get { return id; } }
	/// <summary>
	/// The slot is kept as its name and parsed on every access; a missing name gives None.
	/// </summary>
	public AccessoryType Type { get { return string.IsNullOrEmpty(type) ? AccessoryType.None : EnumUtility.Parse<AccessoryType>(type); } }
	public string ModelName { get { return modelName; } }
	public uint GroupId { get { return groupId; } }
	public string Date { get { return date; } }

	/// <summary>
	/// Key names must match those read by the serialization constructor.
	/// </summary>
	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		info.AddValue("id", id, typeof(uint));
		info.AddValue("type", type, typeof(string));
		info.AddValue("model_name", modelName, typeof(string));
		info.AddValue("group_id", groupId, typeof(uint));
		info.AddValue("date", date, typeof(string));
	}
}
