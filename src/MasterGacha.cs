/*
 * Holds one gacha definition: its kind, an item id, up to three lottery ids, an active date range,
 * a banner, a URL and a date. The kind arrives as text under gacha_id and is turned into GachaType
 * by setCategory, both when built from JSON and when restored from serialized data. GetObjectData
 * writes it back as the enum name. The Is properties classify the kind, and IsActiveDate calls
 * GameSystem.Instance.IsDateWithin with begDate and endDate on each read.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;

[Serializable]
public class MasterGacha : ISerializable
{
	public enum GachaType
	{
		Unknown		= 0,
		/// <summary>
		/// Members after Unknown take the values 1 to 8 in order. GachaTailor0 is matched only by
		/// IsGachaTailorGold, so IsGachaTailor is false for it and true only for GachaTailor1 to
		/// GachaTailor3.
		/// </summary>
		GachaTailor0,
		GachaTailor1,
		GachaTailor2,
		GachaTailor3,
		GachaWeapon,
		GachaInterior,
		Amber1,
		Amber2,
	};

	private uint		id;
	/// <summary>
	/// Set only by setCategory or by the Unknown fallback in the serialization constructor. It is
	/// read by Type and the Is properties.
	/// </summary>
	private GachaType	gachaId;
	private uint		itemId;
	private uint		lottery1Id;
	private uint		lottery2Id;
	private uint		lottery3Id;
	private string		begDate;
	private string		endDate;
	private string		banner;
	private string		url;
	private string		date;		

	public uint			Id			{ get { return id; } }
	/// <summary>
	/// Null or empty text gives Unknown without calling EnumUtility.Parse. Any other text is passed
	/// to it as is.
	/// </summary>
	private void		setCategory(string cat) {
		if ( !string.IsNullOrEmpty(cat) ) {
			gachaId = EnumUtility.Parse<GachaType>(cat);
		}
		else {
			gachaId = GachaType.Unknown;
		}
	}
	public GachaType	Type		{ get { return gachaId; } }
	public uint			ItemId		{ get { return itemId; } }
	public uint			Lottery1Id	{ get { return lottery1Id; } }
	public uint			Lottery2Id	{ get { return lottery2Id; } }
	public uint			Lottery3Id	{ get { return lottery3Id; } }
	public string		BegDate		{ get { return begDate; } }
	public string		EndDate		{ get { return endDate; } }
	public string		Banner		{ get { return banner; } }
	public string		Url			{ get { return url; } }
	public string		Date		{ get { return date; } }

	/// <summary>
	/// その日に出現中かどうか。
	/// </summary>
	public bool			IsActiveDate	{ get { return GameSystem.Instance.IsDateWithin(begDate, endDate); } }

	/// <summary>
	/// 仕事着ガシャ（金）かどうか。
	/// </summary>
	public bool			IsGachaTailorGold	{ get { return gachaId == GachaType.GachaTailor0; } }
	/// <summary>
	/// 仕事着ガシャかどうか。
	/// </summary>
	public bool			IsGachaTailor		{ get { return gachaId == GachaType.GachaTailor1
															|| gachaId == GachaType.GachaTailor2
															|| gachaId == GachaType.GachaTailor3; } }
	/// <summary>
	/// 錬金ガシャかどうか。
	/// </summary>
	public bool			IsAmber				{ get { return gachaId == GachaType.Amber1
															|| gachaId == GachaType.Amber2; } }

	/// <summary>
	/// 武器ガシャかどうか。
	/// </summary>
	public bool			IsGachaWeapon		{ get { return gachaId == GachaType.GachaWeapon; } }

	/// <summary>
	/// インテリアガシャかどうか。
	/// </summary>
	public bool			IsGachaInterior		{ get { return gachaId == GachaType.GachaInterior; } }


	public MasterGacha(Dictionary<string,object> json)
	{
		// Every key is optional, with numbers defaulting to 0 and strings to null. gacha_id is
		// handled last through setCategory.
		id			= (!json.ContainsKey("id")			)? 0 :			uint.Parse((string)json["id"]);
		itemId		= (!json.ContainsKey("item_id")		)? 0 :			uint.Parse((string)json["item_id"]);
		lottery1Id	= (!json.ContainsKey("lottery_1_id"))? 0 :			uint.Parse((string)json["lottery_1_id"]);
		lottery2Id	= (!json.ContainsKey("lottery_2_id"))? 0 :			uint.Parse((string)json["lottery_2_id"]);
		lottery3Id	= (!json.ContainsKey("lottery_3_id"))? 0 :			uint.Parse((string)json["lottery_3_id"]);
		begDate		= (!json.ContainsKey("beg_date")	)? null:		(string)json["beg_date"];
		endDate		= (!json.ContainsKey("end_date")	)? null:		(string)json["end_date"];
		banner		= (!json.ContainsKey("banner")		)? null:		(string)json["banner"];
		url			= (!json.ContainsKey("url")			)? null:		(string)json["url"];
		date		= (!json.ContainsKey("date")		)? null:		(string)json["date"];

		// A missing gacha_id passes null, which setCategory maps to Unknown.
		setCategory((!json.ContainsKey("gacha_id")) ? null : (string)json["gacha_id"]);
	}

	/// <summary>
	/// デシリアライズ用コンストラクタ。
	/// </summary>
	public MasterGacha(SerializationInfo info, StreamingContext context)
	{
		// Each read has its own try, so an absent entry, which makes the typed getter throw
		// SerializationException, leaves only that field at its default.
		try { id			= info.GetUInt32("id"); } catch (SerializationException) {	id = 0; }
		try { itemId		= info.GetUInt32("item_id"); } catch (SerializationException) {	itemId = 0; }
		try { lottery1Id	= info.GetUInt32("lottery_1_id"); } catch (SerializationException) {	lottery1Id = 0; }
		try { lottery2Id	= info.GetUInt32("lottery_2_id"); } catch (SerializationException) {	lottery2Id = 0; }
		try { lottery3Id	= info.GetUInt32("lottery_3_id"); } catch (SerializationException) {	lottery3Id = 0; }
		try { begDate		= info.GetString("beg_date"); } catch (SerializationException) {	begDate = null; }
		try { endDate		= info.GetString("end_date"); } catch (SerializationException) {	endDate = null; }
		try { banner		= info.GetString("banner"); } catch (SerializationException) {	banner = null; }
		try { url			= info.GetString("url"); } catch (SerializationException) {	url = null; }
		try { date			= info.GetString("date"); } catch (SerializationException) {	date = null; }

		// Restores the kind from the name text written by GetObjectData. If the entry is absent,
		// the kind falls back to Unknown.
		try { setCategory(info.GetString("gacha_id")); } catch (SerializationException) {	gachaId	 = GachaType.Unknown; }
	}

	/// <summary>
	/// シリアライズ用メソッド。
	/// </summary>
	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		info.AddValue("id",			id,			typeof(uint));
		info.AddValue("item_id",	itemId,		typeof(uint));
		info.AddValue("lottery_1_id",	lottery1Id,		typeof(uint));
		info.AddValue("lottery_2_id",	lottery2Id,		typeof(uint));
		info.AddValue("lottery_3_id",	lottery3Id,		typeof(uint));
		info.AddValue("beg_date",	begDate,	typeof(string));
		info.AddValue("end_date",	endDate,	typeof(string));
		info.AddValue("banner",		banner,		typeof(string));
		info.AddValue("url",		url,		typeof(string));
		info.AddValue("date",		date,		typeof(string));
		// The kind is written as its enum name, for example GachaWeapon, so the serialization
		// constructor can read it back through setCategory.
		info.AddValue("gacha_id",	gachaId.ToString(),		typeof(string));
	}
}
