/*
 * Holds one row of an experience table: an id, a level, the experience needed for the next level,
 * and a date string. It is built from a JSON dictionary of string values or restored from
 * serialized data under the same keys that GetObjectData writes.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;

[Serializable]
public class MasterExp : ISerializable
{
	private uint	id;
	private int		level;
	private int		nextExp;
	private string	date;		
	// 国家
	public const int		CountoryLevelId	= 0;
	public const int		ParamId			= 1;

	public uint	Id		{ get { return id; } }
	public int	Level	{ get { return level; } }
	public int	NextExp	{ get { return nextExp; } }
	public string	Date	{ get { return date; } }

	public MasterExp(Dictionary<string,object> json)
	{
		// Missing keys give 0 or null. Present values must parse as numbers, or Parse throws.
		id			= (!json.ContainsKey("id")			)? 0 : uint.Parse((string)json["id"]);
		level		= (!json.ContainsKey("level")		)? 0 :  int.Parse((string)json["level"]);
		nextExp		= (!json.ContainsKey("next_exp")	)? 0 :  int.Parse((string)json["next_exp"]);
		date		= (!json.ContainsKey("date")		)? null :	    (string)json["date"];
	}
	public MasterExp(SerializationInfo info, StreamingContext context)
	{
		// An absent entry makes GetValue throw SerializationException, so only that field keeps
		// its default.
		try {	id			= (uint)	info.GetValue("id",			typeof(uint)); }
		catch (SerializationException) {	id			= 0;	} 
		try {	level		= (int)		info.GetValue("level",		typeof(int)); }
		catch (SerializationException) {	level		= 0;	} 
		try {	nextExp		= (int)		info.GetValue("next_exp",	typeof(int)); }
		catch (SerializationException) {	nextExp		= 0;	} 
		try {	date		= (string)	info.GetValue("date",		typeof(string)); }
		catch (SerializationException) {	date		= null;	} 
	}

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		info.AddValue("id",			id,			typeof(uint));
		info.AddValue("level",		level,		typeof(int));
		info.AddValue("next_exp",	nextExp,	typeof(int));
		info.AddValue("date",		date,		typeof(string));
	}
};
