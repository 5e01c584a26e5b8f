/*
 * Holds one fish lottery row: the lottery it belongs to, a hit or miss attribute, a wait, a
 * country level, a finished quest id, a season and the fish it gives. Attribute and season are
 * kept as raw text and only turned into enums by EnumUtility.Parse each time Attribute or Season
 * is read. Rows come from a JSON dictionary of string values or from serialized data using the
 * same keys GetObjectData writes.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;

[Serializable]
public class MasterFishLottery : ISerializable
{
	public enum	LotteryAttribute
	{
		Hit		= 0,
		Miss	= 1
	};
	private uint	id;
	private uint	lotteryId;
	/// <summary>
	/// Kept as raw text rather than the enum, so the stored and serialized form is exactly the
	/// source text. The Attribute property parses it on every read.
	/// </summary>
	private string	attribute;
	private ushort	wait;
	private int		countryLevel;
	private uint	finishedQuestId;
	/// <summary>
	/// Also raw text. A row without a season key keeps null here, and Season passes that null to
	/// EnumUtility.Parse when read.
	/// </summary>
	private string	season;
	private uint	fishId;
	private string	date;		

	public uint						Id				{ get { return id; } }
	public uint						LotteryId		{ get { return lotteryId; } }
	public LotteryAttribute			Attribute		{ get { return EnumUtility.Parse<LotteryAttribute>(attribute); } }
	public ushort					Wait			{ get { return wait; } }
	public int						CountryLevel	{ get { return countryLevel; } }
	public uint						FinishedQuestId	{ get { return finishedQuestId; } }
	public GameDate.Season			Season			{ get { return EnumUtility.Parse<GameDate.Season>(season); } }
	public uint						FishId			{ get { return fishId; } }
	public string					Date			{ get { return date; } }

	///=========================================================================
	public MasterFishLottery(Dictionary<string,object> json)
	{
		// Missing keys give 0 or null. Present numeric values must be strings that parse, or the
		// constructor throws.
		id				= (!json.ContainsKey("id")				)? 0 :			uint.Parse((string)json["id"]);
		lotteryId		= (!json.ContainsKey("lottery_id")		)? 0 :			uint.Parse((string)json["lottery_id"]);
		attribute		= (!json.ContainsKey("attribute")		)? null :		(string)json["attribute"];
		wait			= (!json.ContainsKey("wait")			)? (ushort)0 :	ushort.Parse((string)json["wait"]);	
		countryLevel	= (!json.ContainsKey("country_level")	)? 0 :			int.Parse((string)json["country_level"]);	
		finishedQuestId	= (!json.ContainsKey("finished_quest_id")
															)? 0 :			uint.Parse((string)json["finished_quest_id"]);
		season			= (!json.ContainsKey("season")			)? null :		(string)json["season"];
		fishId			= (!json.ContainsKey("fish_id")			)? 0 :			uint.Parse((string)json["fish_id"]);
		date			= (!json.ContainsKey("date")			)? null:		(string)json["date"];
	}
	///=========================================================================
	public MasterFishLottery(SerializationInfo info, StreamingContext context)
	{
		// Each entry has its own try, so an absent one, which makes GetValue throw
		// SerializationException, leaves just that field at 0 or null.
		try {	id				= (uint)info.GetValue("id",					 typeof(uint));		} catch (SerializationException) {	id				= 0;	}
		try {	lotteryId		= (uint)info.GetValue("lottery_id",			 typeof(uint));		} catch (SerializationException) {	lotteryId		= 0;	}
		try {	attribute		= (string)info.GetValue("attribute",		 typeof(string));	} catch (SerializationException) {	attribute		= null;	}
		try {	wait			= (ushort)info.GetValue("wait",				 typeof(ushort));	} catch (SerializationException) {	wait			= 0;	}
		try {	countryLevel	= (int)info.GetValue("country_level",		 typeof(int));		} catch (SerializationException) {	countryLevel	= 0;	}
		try {	finishedQuestId	= (uint)info.GetValue("finished_quest_id",	 typeof(uint));		} catch (SerializationException) {	finishedQuestId	= 0;	}
		try {	season			= (string)info.GetValue("season",			 typeof(string));	} catch (SerializationException) {	season			= null;	}
		try {	fishId			= (uint)info.GetValue("fish_id",			 typeof(uint));		} catch (SerializationException) {	fishId			= 0;	}
		try {	date			= (string)info.GetValue("date",				 typeof(string));	} catch (SerializationException) {	date			= null;	}
	}
	///=========================================================================
	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		info.AddValue("id",					id,			typeof(uint));
		info.AddValue("lottery_id",			lotteryId,	typeof(uint));
		// Attribute and season are written as the same raw strings they were read from, so a round
		// trip keeps null or unparsed text unchanged.
		info.AddValue("attribute",			attribute,	typeof(string));
		info.AddValue("wait",				wait,		typeof(ushort));
		info.AddValue("country_level",		countryLevel,typeof(int));
		info.AddValue("finished_quest_id",	finishedQuestId,typeof(uint));
		info.AddValue("season",				season,		typeof(string));
		info.AddValue("fish_id",			fishId,		typeof(uint));
		info.AddValue("date",				date,		typeof(string));
	}
};
