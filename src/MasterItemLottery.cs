/*
 * Holds one item lottery row: a lottery id, a wait value, country level and completed-quest
 * conditions, a season, and the item id and count to hand out. Numbers arrive as strings in the
 * dictionary and are parsed, with 0 or null for absent keys. The serialization constructor reads
 * the same keys and falls back to the same defaults, and GetObjectData writes them back under
 * identical names. Season is kept as a string and converted with EnumUtility.Parse each time the
 * property is read.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

/// <summary>
/// アイテム抽選マスターデータ
/// </summary>
[Serializable]
public class MasterItemLottery : ISerializable
{
	// element id
	private uint id;

	// 抽選 id
	private uint lotteryId;

	// 抽選間隔
	private ushort wait;

	// 国レベル
	private int countryLevel;

	// 完了クエスト
	private uint finishedQuestId;

	// 季節
	private string season;

	// アイテム id
	private uint itemId;

	// アイテム個数
	private ushort num;

	// 公開日
	private string date;

	// CSVから読み込んだ時のコンストラクタ
	public MasterItemLottery(Dictionary<string, object> json)
	{
		// element id
		this.id = !json.ContainsKey("id") ? (uint) 0 : uint.Parse((string) json["id"]);
		// 抽選 id
		this.lotteryId = !json.ContainsKey("lottery_id") ? (uint) 0 : uint.Parse((string) json["lottery_id"]);
		// 抽選間隔
		this.wait = !json.ContainsKey("wait") ? (ushort) 0 : ushort.Parse((string) json["wait"]);
		// 国レベル
		this.countryLevel = !json.ContainsKey("country_level") ? 0 : int.Parse((string) json["country_level"]);
		// 完了クエスト
		this.finishedQuestId = !json.ContainsKey("finished_quest_id") ? (uint) 0 : uint.Parse((string) json["finished_quest_id"]);
		// 季節
		this.season = !json.ContainsKey("season") ? null : (string) json["season"];
		// アイテム id
		this.itemId = !json.ContainsKey("item_id") ? (uint) 0 : uint.Parse((string) json["item_id"]);
		// アイテム個数
		this.num = !json.ContainsKey("num") ? (ushort) 0 : ushort.Parse((string) json["num"]);
		// 公開日
		this.date = !json.ContainsKey("date") ? null : (string) json["date"];
	}

	// シリアル化から読み込んだ時のコンストラクタ
	public MasterItemLottery(SerializationInfo info, StreamingContext context)
	{
		// element id
		try {
			// Every key has its own try block, since SerializationInfo.GetValue throws
			// SerializationException for an unknown name; one missing key only zeroes that field.
			this.id = (uint) info.GetValue("id", typeof(uint));
		}
		catch (SerializationException) {
			this.id = 0;
		}
		// 抽選 id
		try {
			this.lotteryId = (uint) info.GetValue("lottery_id", typeof(uint));
		}
		catch (SerializationException) {
			this.lotteryId = 0;
		}
		// 抽選間隔
		try {
			this.wait = (ushort) info.GetValue("wait", typeof(ushort));
		}
		catch (SerializationException) {
			this.wait = 0;
		}
		// 国レベル
		try {
			// country_level is a signed int, unlike the unsigned ids around it.
			this.countryLevel = (int) info.GetValue("country_level", typeof(int));
		}
		catch (SerializationException) {
			this.countryLevel = 0;
		}
		// 完了クエスト
		try {
			this.finishedQuestId = (uint) info.GetValue("finished_quest_id", typeof(uint));
		}
		catch (SerializationException) {
			this.finishedQuestId = 0;
		}
		// 季節
		try {
			// A null season written by GetObjectData comes back as null here too, so both
			// constructors give the Season property the same input.
			this.season = (string) info.GetValue("season", typeof(string));
		}
		catch (SerializationException) {
			this.season = null;
		}
		// アイテム id
		try {
			// item_id and num together describe the reward; a row missing either reads back as 0
			// for it.
			this.itemId = (uint) info.GetValue("item_id", typeof(uint));
		}
		catch (SerializationException) {
			this.itemId = 0;
		}
		// アイテム個数
		try {
			// num is read with the same ushort type GetObjectData wrote it with.
			this.num = (ushort) info.GetValue("num", typeof(ushort));
		}
		catch (SerializationException) {
			this.num = 0;
		}
		// 公開日
		try {
			// Date is never parsed in this class and stays a raw string.
			this.date = (string) info.GetValue("date", typeof(string));
		}
		catch (SerializationException) {
			this.date = null;
		}
	}

	// element id
	public uint Id { get { return this.id; } }

	// 抽選 id
	public uint LotteryId { get { return this.lotteryId; } }

	// 抽選間隔
	public ushort Wait { get { return this.wait; } }

	// 国レベル
	public int CountryLevel { get { return this.countryLevel; } }

	// 完了クエスト
	public uint FinishedQuestId { get { return this.finishedQuestId; } }

	// 季節
	public GameDate.Season Season { get { return EnumUtility.Parse<GameDate.Season>(this.season); } }

	// アイテム id
	public uint ItemId { get { return this.itemId; } }

	// アイテム個数
	public ushort Num { get { return this.num; } }

	// 公開日
	public string Date { get { return this.date; } }

	// シリアル化用のメソッド
	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		// element id
		info.AddValue("id", this.id);
		// 抽選 id
		info.AddValue("lottery_id", this.lotteryId);
		// 抽選間隔
		info.AddValue("wait", this.wait);
		// 国レベル
		info.AddValue("country_level", this.countryLevel);
		// 完了クエスト
		info.AddValue("finished_quest_id", this.finishedQuestId);
		// 季節
		info.AddValue("season", this.season);
		// アイテム id
		info.AddValue("item_id", this.itemId);
		// アイテム個数
		info.AddValue("num", this.num);
		// 公開日
		info.AddValue("date", this.date);
	}
}
