/*
 * Holds one food row: happiness, fullness, three stat experience gains, an effect id, a sound name
 * and a date. The JSON constructor uses testIntJson and testStringJson for optional keys, which
 * treat missing and empty values alike. food_id, manpuku and date are read directly and must be
 * present. EffectName is not stored; it is looked up through Master.GetEffectName on each read.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;

[Serializable]
public class MasterFood : ISerializable
{
	private uint	foodId;
	private int		happy;
	private int		manpuku;
	private uint	expSpeed;
	private uint	expStamina;
	private uint	expSpirit;
	private uint	effectId;
	private string	se;
	private string	date;		

	public uint		FoodId			{ get { return foodId; } }
	public int		Happy			{ get { return happy; } }
	public int		Manpuku			{ get { return manpuku; } }
	public uint		ExpSpeed		{ get { return expSpeed; } }
	public uint		ExpStamina		{ get { return expStamina; } }
	public uint		ExpSpirit		{ get { return expSpirit; } }
	public uint		EffectId		{ get { return effectId; } }
	public string	EffectName		{ get { return Master.GetEffectName(effectId); } }
	public string	SE				{ get { return se; } }
	public string	Date			{ get { return date; } }

	public MasterFood(Dictionary<string,object> json)
	{
		// Direct indexing throws KeyNotFoundException when food_id, manpuku or date is missing.
		foodId			= uint.Parse((string)json["food_id"]);
		happy			= testIntJson(json, "happy");
		manpuku			= int.Parse((string)json["manpuku"]);
		// The int result is cast to uint, which keeps the bits in an unchecked context, so a
		// source value of -1 becomes 4294967295.
		expSpeed		= (uint) testIntJson(json, "speed");
		expStamina		= (uint) testIntJson(json, "stamina");
		expSpirit		= (uint) testIntJson(json, "spirit");
		effectId		= (uint) testIntJson(json, "effect_id");
		se				= testStringJson(json, "se");
		date			= (string)json["date"];
	}

	public MasterFood(SerializationInfo info, StreamingContext context)
	{
		try {	foodId			= (uint)	info.GetValue("food_id",typeof(uint)); }	
		catch (SerializationException) { foodId			= 0; }	
		try {	happy			= (int)		info.GetValue("happy",typeof(int)); }	
		catch (SerializationException) { happy			= 0; }	
		try {	manpuku		= (int)		info.GetValue("manpuku",typeof(int)); }	
		catch (SerializationException) { manpuku		= 0; }	
		// The serialized keys are speed, stamina and spirit, matching the JSON keys rather than
		// the field names.
		try {	expSpeed		= (uint)	info.GetValue("speed",typeof(uint)); }	
		catch (SerializationException) { expSpeed		= 0; }	
		try {	expStamina		= (uint)	info.GetValue("stamina",typeof(uint)); }	
		catch (SerializationException) { expStamina		= 0; }	
		try {	expSpirit		= (uint)	info.GetValue("spirit",typeof(uint)); }	
		catch (SerializationException) { expSpirit		= 0; }	
		try {	effectId		= (uint)	info.GetValue("effect_id",typeof(uint)); }	
		catch (SerializationException) { effectId		= 0; }	
		try {	se				= (string)	info.GetValue("se",typeof(string)); }	
		catch (SerializationException) { se				= null; }	
		try {	date			= (string)	info.GetValue("date",typeof(string)); }	
		catch (SerializationException) { date			= null; }	
	}

	/// <summary>
	/// Returns 0 when the key is missing or its value is null or empty, so "" and an absent key
	/// both give 0. Any other text must parse as an int.
	/// </summary>
	private int testIntJson(Dictionary<string,object> json, string key)	{
		if ( json.ContainsKey(key) ) {
			string s = (string)json[key];
			if ( !string.IsNullOrEmpty(s) ) {
				return int.Parse(s);
			}
		}
		return 0;
	}
	/// <summary>
	/// Turns an empty string into null, so after JSON construction se is either null or non-empty
	/// text.
	/// </summary>
	private string testStringJson(Dictionary<string,object> json, string key)	{
		if ( json.ContainsKey(key) ) {
			string s = (string)json[key];
			if ( !string.IsNullOrEmpty(s) ) {
				return s;
			}
		}
		return null;
	}

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		info.AddValue("food_id",foodId,typeof(uint));
		info.AddValue("happy",happy,typeof(int));
		info.AddValue("manpuku",manpuku,typeof(int));
		info.AddValue("speed",expSpeed,typeof(uint));
		info.AddValue("stamina",expStamina,typeof(uint));
		info.AddValue("spirit",expSpirit,typeof(uint));
		info.AddValue("effect_id",effectId,typeof(uint));
		info.AddValue("se",se,typeof(string));
		info.AddValue("date",date,typeof(string));
	}

};
