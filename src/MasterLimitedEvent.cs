/*
 * Holds one limited-time event row: id, name, type, description, start, open-period and end dates,
 * link, banner and date, all kept as strings except the id. The dictionary constructor reads every
 * key without checking that it exists, so a missing key throws KeyNotFoundException there. The
 * serialization constructor instead resets a missing key to 0 or null. Type parses the stored
 * string to LimitedEventType, giving Unknown for null, and IsDungeon, IsPvp and IsJob compare
 * against it. IsHoldingPeriod and IsActiveDate hand the start date, with the period or end date,
 * to GameSystem.Instance.IsDateWithin.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

/// <summary>
/// 期間限定イベントマスターデータ
/// </summary>
[System.Serializable]
public class MasterLimitedEvent : ISerializable
{
	// イベントID
	private uint eventId;
	// 名前
	private string name;
	// タイプ
	private string type;
	// 説明
	private string description;
	// 開始日
	private string begDate;
	// 開放期間日
	private string periodDate;
	// 終了日
	private string endDate;
	// リンク先URL
	private string url;
	// 画像
	private string banner;
	// 公開日
	private string date;

	/// <summary>
	/// 「期間限定イベント」マスターからデータ取得
	/// </summary>
	public MasterLimitedEvent(Dictionary<string, object> json)
	{
		// イベントID
		eventId = uint.Parse((string)json["event_id"]);
		// 名前
		name = (string)json["name"];
		// タイプ
		type = (string)json["type"];
		// 説明
		description = (string)json["description"];
		// 開始日
		begDate = (string)json["beg_date"];
		// 開放期間日
		periodDate = (string)json["period_date"];
		// 終了日
		endDate = (string)json["end_date"];
		// リンク先URL
		url = (string)json["url"];
		// 画像
		banner = (string)json["banner"];
		// 公開日
		date = (string)json["date"];
	}

	/// <summary>
	/// シリアライズからデータ取得
	/// </summary>
	public MasterLimitedEvent(SerializationInfo info, StreamingContext context)
	{
		// イベントID
		try {
			// GetUInt32 and GetString throw SerializationException when the key is absent, which
			// each try block turns into a default for that field alone.
			this.eventId = info.GetUInt32("event_id");
		}
		catch (SerializationException) {
			// 0 here, whereas the dictionary constructor has no default and throws for a missing
			// event_id.
			this.eventId = 0;
		}
		// 名前
		try {
			// GetObjectData writes null strings unchanged, so these reads may return null without
			// any exception.
			this.name = info.GetString("name");
		}
		catch (SerializationException) {
			this.name = null;
		}
		// タイプ
		try {
			// A null type from either constructor makes the Type property return
			// LimitedEventType.Unknown without calling EnumUtility.Parse.
			this.type = info.GetString("type");
		}
		catch (SerializationException) {
			this.type = null;
		}
		// 説明
		try {
			this.description = info.GetString("description");
		}
		catch (SerializationException) {
			this.description = null;
		}
		// 開始日
		try {
			// A null begDate is passed as is to IsDateWithin by both date-range properties.
			this.begDate = info.GetString("beg_date");
		}
		catch (SerializationException) {
			this.begDate = null;
		}
		// 開放期間日
		try {
			// periodDate is the upper bound IsHoldingPeriod checks, separate from the endDate used
			// by IsActiveDate.
			this.periodDate = info.GetString("period_date");
		}
		catch (SerializationException) {
			this.periodDate = null;
		}
		// 終了日
		try {
			this.endDate = info.GetString("end_date");
		}
		catch (SerializationException) {
			this.endDate = null;
		}
		// リンク先URL
		try {
			this.url = info.GetString("url");
		}
		catch (SerializationException) {
			this.url = null;
		}
		// 画像
		try {
			this.banner = info.GetString("banner");
		}
		catch (SerializationException) {
			this.banner = null;
		}
		// 公開日
		try {
			this.date = info.GetString("date");
		}
		catch (SerializationException) {
			this.date = null;
		}
	}

	// element id
	public uint EventId { get { return eventId; } }
	// 名前
	public string Name { get { return name; } }
	// イベント種類
	public LimitedEventType Type { get { return (type == null) ? LimitedEventType.Unknown : EnumUtility.Parse<LimitedEventType>(type); } }
	// ダンジョンイベントか
	public bool IsDungeon { get { return (Type == LimitedEventType.Dungeon); } }
	// PvPイベントか
	public bool IsPvp { get { return (Type == LimitedEventType.PvP); } }
	// ジョブイベントか
	public bool IsJob { get { return (Type == LimitedEventType.Job); } }
	// 説明
	public string Description { get { return description; } }
	// 開始日
	public string BegDate { get { return begDate; } }
	// 開放期間日
	public string PeriodDate { get { return periodDate; } }
	// 開放期間中か
	public bool IsHoldingPeriod { get { return GameSystem.Instance.IsDateWithin(begDate, periodDate); } }
	// 終了日
	public string EndDate { get { return endDate; } }
	// 期間中かどうか
	public bool IsActiveDate { get { return GameSystem.Instance.IsDateWithin(begDate, endDate); } }
	// リンク先URL
	public string Url { get { return url; } }
	// 画像
	public string Banner { get { return banner; } }
	// 公開日
	public string Date { get { return date; } }

	// シリアル化用のメソッド
	///<summary>
	/// シリアライズ
	///</summary>
	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		// イベントID
		info.AddValue("event_id", this.eventId);
		// 名前
		info.AddValue("name", this.name);
		// タイプ
		info.AddValue("type", this.type);
		// 説明
		info.AddValue("description", this.description);
		// 開始日
		info.AddValue("beg_date", this.begDate);
		// 開放期間日
		info.AddValue("period_date", this.periodDate);
		// 終了日
		info.AddValue("end_date", this.endDate);
		// リンク先URL
		info.AddValue("url", this.url);
		// 画像
		info.AddValue("banner", this.banner);
		// 公開日
		info.AddValue("date", this.date);
	}
}
