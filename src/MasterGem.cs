/*
 * Holds one purchasable gem pack: a store item id, a price, the number of gems, a name, a
 * description, a version and a date. Every JSON key is required. The serialized form uses the same
 * keys, except that the store item id is stored under item_id.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;

[Serializable]
public class MasterGem : ISerializable
{
	private uint			id;
	private string			itemId;
	private double			price;
	private int				gem;
	private string			gName;
	private string			description;
	private int				ver;
	private string			date;		

	public uint		Id					{ get { return id; } }
	public string	ItemId				{ get { return itemId; } }
	public double	Price				{ get { return price; } }
	public int		Gem					{ get { return gem; } }
	public string	GemName				{ get { return gName; } }
	public string	Description			{ get { return description; } }
	public int		Version				{ get { return ver; } }
	public string	Date				{ get { return date; } }

	public MasterGem(Dictionary<string,object> json)
	{
		// Each key is indexed directly, so a missing one throws KeyNotFoundException and a
		// non-numeric value makes Parse throw.
		id			= uint.Parse((string)json["id"]);
		// The item id comes from the android_id key here but is saved and restored under item_id.
		itemId		= (string)json["android_id"];
		// double.Parse uses the current culture, so the decimal separator in the price text must
		// match it.
		price		= double.Parse((string)json["price"]);
		gem			= int.Parse((string)json["gem"]);
		gName		= (string)json["name"];
		description	= (string)json["description"];
		ver			= int.Parse((string)json["ver"]);
		date		= (string)json["date"];
	}

	public MasterGem(SerializationInfo info, StreamingContext context)
	{
		// Each typed getter throws SerializationException for an absent entry, which resets only
		// that field to 0 or null.
		try { id			= info.GetUInt32("id"); } catch (SerializationException	) {	id = 0; }
		try { itemId		= info.GetString("item_id"); } catch (SerializationException ) {	itemId = null; }
		try { price			= info.GetDouble("price"); } catch (SerializationException ) {	price = 0; }
		try { gem			= info.GetInt32("gem"); } catch (SerializationException ) {	gem = 0; }
		try { gName			= info.GetString("name"); } catch (SerializationException ) {	gName = null; }
		try { description	= info.GetString("description"); } catch (SerializationException ) {		description = null; }
		try { ver			= info.GetInt32("ver"); } catch (SerializationException ) {	ver = 0; }
		try { date			= info.GetString("date"); } catch (SerializationException ) {	date = null; }
	}

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		info.AddValue("id",			id,			typeof(uint));
		info.AddValue("item_id",	itemId,		typeof(string));
		info.AddValue("price",		price,		typeof(double));
		info.AddValue("gem",		gem,		typeof(int));
		info.AddValue("name",		gName,		typeof(string));
		info.AddValue("description",description,typeof(string));
		info.AddValue("ver",		ver,		typeof(int));
		info.AddValue("date",		date,		typeof(string));
	}
}
