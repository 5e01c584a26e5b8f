/*
 * Holds one notice row: id, message, start, end and display dates, link, banner, a guide id and a
 * category. Both constructors default absent keys to 0 or null. Both route the category text
 * through setCategory, which turns null or empty text into Notice and anything else into a
 * CategoryType through EnumUtility.Parse. GetObjectData stores the category as its enum name, so a
 * round trip feeds that name back into setCategory. IsActiveDate asks
 * GameSystem.Instance.IsDateWithin about the start and end dates, while IsCampaign and
 * IsShopNotice group categories.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

/// <summary>
/// お知らせマスターデータ
/// </summary>
[Serializable]
public class MasterLocalNotice : ISerializable
{
	// ID
	private uint noticeId;
	// メッセージ
	private string msg;
	// 開始日
	private string begDate;
	// 終了日
	private string endDate;
	// 表示日
	private string viewDate;
	// リンク先URL
	private string url;
	// 画像
	private string banner;
	// クエストID
	private uint guideId;
	// 公開日
	private string date;
	// カテゴリ
	private CategoryType category;

	/// <summary>
	/// 「お知らせ」マスターからデータ取得
	/// </summary>
	public MasterLocalNotice(Dictionary<string, object> json)
	{
		// ID
		this.noticeId = !json.ContainsKey("notice_id") ? (uint)0 : uint.Parse((string)json["notice_id"]);
		// 開始日
		this.begDate = !json.ContainsKey("beg_date") ? null : (string)json["beg_date"];
		// 終了日
		this.endDate = !json.ContainsKey("end_date") ? null : (string)json["end_date"];
		// 表示日
		this.viewDate = !json.ContainsKey("view_date") ? null : (string)json["view_date"];
		// メッセージ
		this.msg = !json.ContainsKey("msg") ? null : (string)json["msg"];
		// リンク先URL
		this.url = !json.ContainsKey("url") ? null : (string)json["url"];
		// 画像
		this.banner = !json.ContainsKey("banner") ? null : (string)json["banner"];
		// クエストID
		this.guideId = !json.ContainsKey("guide_id") ? (uint)0 : uint.Parse((string)json["guide_id"]);
		// 公開日
		this.date = !json.ContainsKey("date") ? null : (string)json["date"];
		// カテゴリ
		this.setCategory(!json.ContainsKey("category") ? null : (string)json["category"]);
	}

	/// <summary>
	/// シリアライズからデータ取得
	/// </summary>
	public MasterLocalNotice(SerializationInfo info, StreamingContext context)
	{
		// ID
		try {
			// Each key sits in its own try block; a missing key raises SerializationException and
			// resets only that field.
			this.noticeId = info.GetUInt32("notice_id");
		}
		catch (SerializationException) {
			this.noticeId = 0;
		}
		// 開始日
		try {
			this.begDate = info.GetString("beg_date");
		}
		catch (SerializationException) {
			this.begDate = null;
		}
		// 終了日
		try {
			this.endDate = info.GetString("end_date");
		}
		catch (SerializationException) {
			this.endDate = null;
		}
		// 表示日
		try {
			this.viewDate = info.GetString("view_date");
		}
		catch (SerializationException) {
			this.viewDate = null;
		}
		// メッセージ
		try {
			this.msg = info.GetString("msg");
		}
		catch (SerializationException) {
			this.msg = null;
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
		// クエストID
		try {
			this.guideId = info.GetUInt32("guide_id");
		}
		catch (SerializationException) {
			this.guideId = 0;
		}
		// 公開日
		try {
			this.date = info.GetString("date");
		}
		catch (SerializationException) {
			this.date = null;
		}
		// カテゴリ
		try {
			// Going through setCategory means a stored null or empty category becomes Notice, the
			// same as in the dictionary constructor.
			this.setCategory(info.GetString("category"));
		}
		catch (SerializationException) {
			// Only a missing category key reaches Unknown in this class; an empty value would have
			// become Notice.
			this.category = CategoryType.Unknown;
		}
	}

	/// <summary>
	/// Categories are stored and restored by member name, so renaming a member changes the text
	/// GetObjectData writes and what setCategory later parses.
	/// </summary>
	public enum CategoryType
	{
		Unknown,
		Notice, // お知らせ
		Gacha, // 魂のガチャ
		Gacha2, // 魂のガチャ（復刻）
		Info,
		Gacha3, // 魂のガチャ（ピックアップ）
		Shop1, // ショップ1 デスクソール交易品所
		Shop2, // ショップ2 魔術師の工房
		Shop3, // ショップ3 鍛冶屋
		Shop4, // ショップ4 花屋
		Shop5, // ショップ5 機械工の家
		Shop6, // ショップ6 紋章職人の工房
		ShopCharges, // ショップ 課金アイテム
		TradeShop1, // 交易所 第1四半期
		TradeShop2, // 交易所 第2四半期
		TradeShop3, // 交易所 第3四半期
		Campaign, // キャンペーン
	}

#region Fields
	// ID
	public uint NoticeId { get { return this.noticeId; } }
	// メッセージ
	public string Message { get { return this.msg; } }
	// 開始日
	public string BegDate { get { return this.begDate; } }
	// 終了日
	public string EndDate { get { return this.endDate; } }
	// 期間中か
	public bool IsActiveDate { get { return GameSystem.Instance.IsDateWithin(begDate, endDate); } }
	// 表示日
	public string ViewDate { get { return this.viewDate; } }
	// リンク先URL
	public string Url { get { return this.url; } }
	// 画像名
	public string Banner { get { return this.banner; } }
	// クエストID
	public uint GuideId { get { return this.guideId; } }
	// 公開日
	public string Date { get { return this.date; } }
	// カテゴリ
	public CategoryType GetCategory { get { return this.category; } }
	/// <summary>
	/// Shared by both constructors so that they map category text the same way.
	/// </summary>
	private void setCategory(string cat)
	{
		if (!string.IsNullOrEmpty(cat)) {
			this.category = EnumUtility.Parse<CategoryType>(cat);
		}
		else {
			// Example: a row with category "" or with no category key at all gets Notice, not
			// Unknown.
			this.category = CategoryType.Notice;
		}
	}
	// 設定されたカテゴリによって振り分け。
	public bool IsCampaign { get { return (category == CategoryType.Campaign ? true : false); } }
	/// <summary>
	/// True for ten members: Shop1 to Shop6, ShopCharges and TradeShop1 to TradeShop3; the gacha,
	/// Notice, Info, Campaign and Unknown categories return false.
	/// </summary>
	public bool IsShopNotice { get {
		return (this.category == CategoryType.Shop1
		|| this.category == CategoryType.Shop2
		|| this.category == CategoryType.Shop3
		|| this.category == CategoryType.Shop4
		|| this.category == CategoryType.Shop5
		|| this.category == CategoryType.Shop6
		|| this.category == CategoryType.ShopCharges
		|| this.category == CategoryType.TradeShop1
		|| this.category == CategoryType.TradeShop2
		|| this.category == CategoryType.TradeShop3);
		} }
#endregion

	// シリアル化用のメソッド
	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		// Key names match those the serialization constructor reads, so changing one side alone
		// makes that field fall back to its default on load.
		info.AddValue("notice_id", this.noticeId);
		info.AddValue("beg_date", this.begDate);
		info.AddValue("end_date", this.endDate);
		info.AddValue("view_date", this.viewDate);
		info.AddValue("msg", this.msg);
		info.AddValue("url", this.url);
		info.AddValue("banner", this.banner);
		info.AddValue("guide_id", this.guideId);
		info.AddValue("date", this.date);
		// Written as the enum name, not its number, and read back through setCategory.
		info.AddValue("category", this.category.ToString());
	}
}
