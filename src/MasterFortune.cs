/*
 * Holds one fortune entry: a message, the age group it applies to and an optional item. The age is
 * kept as enum name text and compared against the names of Age.Adult and Age.Child by IsAdult and
 * IsChild. The message text is passed through EventMessage.Convert with WorldData.PlayerData on
 * every read of Message.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;


[Serializable]
public class MasterFortune : ISerializable
{
	public enum Age {
		Unknown,
		Adult,
		Child
	};

	private uint	frotuneId;
	private string	msg;
	/// <summary>
	/// Holds text such as "Adult" or "Child". A value of "Unknown" or null makes both IsAdult and
	/// IsChild false.
	/// </summary>
	private string	age;
	private uint	itemId;
	private string	date;		

	public uint		FortuneId		{ get { return frotuneId; } }
	public string	Message			{ get { return EventMessage.Convert(msg, WorldData.PlayerData, null); } }
	public bool		IsAdult			{ get { return ((age == Age.Adult.ToString())	? true : false); } }
	public bool		IsChild			{ get { return ((age == Age.Child.ToString())	? true : false); } }
	public uint		ItemId			{ get { return itemId; } }
	public string	Date			{ get { return date; } }

	///=========================================================================
	public MasterFortune(Dictionary<string,object> json)
	{
		// id, msg and date are required. age and item are optional and fall back to Unknown and 0
		// when missing or empty.
		frotuneId	= uint.Parse((string)json["id"]);
		msg			= (string)json["msg"];
		if ( testJsonValue(json, "age") ) {
			age		= (string)json["age"];
		}
		else {
			age		= Age.Unknown.ToString();
		}
		if ( testJsonValue(json, "item") ) {
			itemId	= uint.Parse((string)json["item"]);
		}
		else {
			itemId		= 0;
		}
		date		= (string)json["date"];
	}
	///=========================================================================
	public MasterFortune(SerializationInfo info, StreamingContext context)
	{
		try {	frotuneId	= (uint)	info.GetValue("id",		typeof(uint)); }
		catch (SerializationException) {	frotuneId	= 0;	}
		try {	msg			= (string)	info.GetValue("msg",	typeof(string)); }
		catch (SerializationException) {	msg			= null;	}
		// Unlike the JSON path, an absent age entry leaves null here rather than "Unknown". Both
		// give false for IsAdult and IsChild.
		try {	age			= (string)	info.GetValue("age",	typeof(string)); }
		catch (SerializationException) {	age			= null;	}
		try {	itemId		= (uint)	info.GetValue("item",	typeof(uint)); }
		catch (SerializationException) {	itemId		= 0;	}
		try {	date		= (string)	info.GetValue("date",	typeof(string)); }
		catch (SerializationException) {	date		= null;	}
	}

	/// <summary>
	/// True only when the key exists and its value is non-empty text.
	/// </summary>
	private bool testJsonValue(Dictionary<string,object> json, string key)	{
		if ( json.ContainsKey(key) ) {
			string s = (string)json[key];
			if ( !string.IsNullOrEmpty(s) ) {
				return true;
			}
		}
		return false;
	}

	///=========================================================================
	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		info.AddValue("id",		frotuneId,	typeof(uint));
		info.AddValue("msg",	msg,		typeof(string));
		info.AddValue("age",	age,		typeof(string));
		info.AddValue("item",	itemId,		typeof(uint));
		info.AddValue("date",	date,		typeof(string));
	}
};
