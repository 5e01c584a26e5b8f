/*
 * Holds one fish definition: id, name, hit points, tension, the item it yields, a picture name and
 * a date. The JSON constructor and the serialization pair use the same key names, so an object
 * saved through GetObjectData and restored by the serialization constructor carries the same
 * values.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;

[Serializable]
public class MasterFish : ISerializable
{
	private uint	fishId;
	private string	name;
	private uint	hp;
	private uint	tension;
	private uint	itemId;
	private string	picture;
	private string	date;		

	public uint		FishId		{ get { return fishId; } }
	public string	Name		{ get { return name; } }
	public uint		Hp			{ get { return hp; } }
	public uint		Tension		{ get { return tension; } }
	public uint		ItemId		{ get { return itemId; } }
	public string	Picture		{ get { return picture; } }
	public string	Date		{ get { return date; } }

	public MasterFish(Dictionary<string,object> json)
	{
		// Every key is optional, with a missing numeric key giving 0 and a missing text key giving
		// null. A present value that is not a string fails the cast, and an empty or non-numeric
		// one makes uint.Parse throw.
		fishId		= (!json.ContainsKey("fish_id"	))? 0 :			uint.Parse((string)json["fish_id"]);
		name		= (!json.ContainsKey("name")	)? null :		(string)json["name"];
		hp			= (!json.ContainsKey("hp")		)? 0 :			uint.Parse((string)json["hp"]);
		tension		= (!json.ContainsKey("tension")	)? 0 :			uint.Parse((string)json["tension"]);
		itemId		= (!json.ContainsKey("item_id")	)? 0 :			uint.Parse((string)json["item_id"]);
		picture		= (!json.ContainsKey("picture")	)? null:		(string)json["picture"];
		date		= (!json.ContainsKey("date")	)? null:		(string)json["date"];
	}

	public MasterFish(SerializationInfo info, StreamingContext context)
	{
		// Each field is read in its own try, so one absent entry falls back to 0 or null without
		// affecting the fields read before and after it.
		try {	fishId		= (uint)	info.GetValue("fish_id",	typeof(uint));		} catch (SerializationException) {	fishId		= 0;	} 
		try {	name		= (string)	info.GetValue("name",		typeof(string));	} catch (SerializationException) {	name		= null;	} 
		try {	hp			= (uint)	info.GetValue("hp",			typeof(uint));		} catch (SerializationException) {	hp			= 0;	}
		try {	tension		= (uint)	info.GetValue("tension",	typeof(uint));		} catch (SerializationException) {	tension		= 0;	} 
		try {	itemId		= (uint)	info.GetValue("item_id",	typeof(uint));		} catch (SerializationException) {	itemId		= 0;	}
		try {	picture		= (string)	info.GetValue("picture",	typeof(string));	} catch (SerializationException) {	picture		= null;	} 
		try {	date		= (string)	info.GetValue("date",		typeof(string));	} catch (SerializationException) {	date		= null;	} 
	}

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		info.AddValue("fish_id",	fishId,		typeof(uint));
		info.AddValue("name",		name,		typeof(string));
		info.AddValue("hp",			hp,			typeof(uint));
		info.AddValue("tension",	tension,	typeof(uint));
		info.AddValue("item_id",	itemId,		typeof(uint));
		info.AddValue("picture",	picture,	typeof(string));
		info.AddValue("date",		date,		typeof(string));
	}
};
