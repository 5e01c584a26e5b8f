using System;
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.Serialization;
#if UNITY_EDITOR
using UnityEditor;
#endif

[Serializable()]
public class MasterPremium : ISerializable
{
	private uint premiumId;
	private uint ticketId;
	private uint addHour;
	private string begDate;
	private string endDate;
	private string date;


	// JSON用のコンストラクタ
	public MasterPremium(Dictionary<string, object> json)
	{
		this.premiumId = !json.ContainsKey("premium_id")	? 0				: uint.Parse((string)json["premium_id"]);
		this.ticketId  = !json.ContainsKey("ticket_id")		? 0				: uint.Parse((string)json["ticket_id"]);
		this.addHour   = !json.ContainsKey("add_hour")		? 0				: uint.Parse((string)json["add_hour"]);
		this.begDate   = !json.ContainsKey("beg_active")	? null			: (string)json["beg_active"];
		this.endDate   = !json.ContainsKey("end_active")	? null			: (string)json["end_active"];
		this.date      = !json.ContainsKey("date")			? null			: (string)json["date"];
	}


	// デシリアライズしたときに呼ばれる関数
	public MasterPremium(SerializationInfo info, StreamingContext context)
	{
		try {
			this.premiumId = info.GetUInt32("premium_id");
		}
		catch (SerializationException) {
			this.premiumId = 0;
		}

		try {
			this.ticketId = info.GetUInt32("ticket_id");
		}
		catch (SerializationException) {
			this.ticketId = 0;
		}

		try {
			this.addHour = info.GetUInt32("add_hour");
		}
		catch (SerializationException) {
			this.addHour = 0;
		}

		try {
			this.begDate = info.GetString("beg_active");
		}
		catch (SerializationException) {
			this.begDate = null;
		}

		try {
			this.endDate = info.GetString("end_active");
		}
		catch (SerializationException) {
			this.endDate = null;
		}

		try {
			this.date = info.GetString("date");
		}
		catch (SerializationException) {
			this.date = null;
		}
	}


	// 値の取得
	public uint		PremiumId		{ get { return this.premiumId;											} }
	public uint		TicketId		{ get { return this.ticketId;											} }
	public uint		AddHourValue	{ get { return this.addHour;											} }
	public string	BegDate			{ get { return this.begDate;											} }
	public string	EndDate			{ get { return this.endDate;											} }
	public string	Date			{ get { return this.date;												} }
    public bool IsActiveDate { get { return GameSystem.Instance.IsDateWithin(this.begDate, this.endDate); } }


	// 保存するデータを指定
	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		info.AddValue("premium_id",	this.premiumId,	typeof(uint));
		info.AddValue("ticket_id",	this.ticketId,	typeof(uint));
		info.AddValue("add_hour",	this.addHour,	typeof(uint));
		info.AddValue("beg_active",	this.begDate,	typeof(string));
		info.AddValue("end_active",	this.endDate,	typeof(string));
		info.AddValue("date",		this.date,		typeof(string));
	}
}
