/*
 * Holds one item fusion recipe row: a finished item, two materials with their counts, and
 * conditions such as tab, place, rank, country level, completed quest, season and fatigue. The
 * dictionary constructor expects every value as a string and parses the numeric ones, using 0 or
 * null for a key that is absent. The serialization constructor reads the same keys and falls back
 * to the same defaults when a key is missing. GetObjectData writes exactly those keys, so a round
 * trip restores every stored id, count and string. The three MasterItem references are not
 * serialized; they are fetched through Master.GetItemRecord on first access and cached, while
 * place, rank and season stay strings converted with EnumUtility.Parse on every read.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

/// <summary>
/// アイテム融合マスターデータ
/// </summary>
[Serializable]
public class MasterItemFusion : ISerializable
{
	// element id
	private uint id;

	// 完成品 id
	private uint finishedItemId;

	// 完成品
	[NonSerialized]
	private MasterItem finishedItem;

	// 材料1 id
	private uint materialItemId_1;

	// 材料1
	[NonSerialized]
	private MasterItem materialItem_1;

	// 材料1 個数
	private ushort materialNum_1;

	// 材料2 id
	private uint materialItemId_2;

	// 材料2
	[NonSerialized]
	private MasterItem materialItem_2;

	// 材料2 個数
	private ushort materialNum_2;

	// タブ
	private byte tab;

	// 地名
	private string place;

	// クラス
	private string rank;

	// 国レベル
	private int countryLevel;

	// 完了クエスト
	private uint finishedQuestId;

	// 季節
	private string season;

	// 疲労
	private byte fatigue;

	// 公開日
	private string date;

	// CSVから読み込んだ時のコンストラクタ
	public MasterItemFusion(Dictionary<string, object> json)
	{
		// element id
		this.id = !json.ContainsKey("id") ? (uint) 0 : uint.Parse((string) json["id"]);
		// 完成品 id
		this.finishedItemId = !json.ContainsKey("finished_item_id") ? (uint) 0 : uint.Parse((string) json["finished_item_id"]);
		// 材料1 id
		this.materialItemId_1 = !json.ContainsKey("material_item_id_1") ? (uint) 0 : uint.Parse((string) json["material_item_id_1"]);
		// 材料1 個数
		this.materialNum_1 = !json.ContainsKey("material_num_1") ? (ushort) 0 : ushort.Parse((string) json["material_num_1"]);
		// 材料2 id
		this.materialItemId_2 = !json.ContainsKey("material_item_id_2") ? (uint) 0 : uint.Parse((string) json["material_item_id_2"]);
		// 材料2 個数
		this.materialNum_2 = !json.ContainsKey("material_num_2") ? (ushort) 0 : ushort.Parse((string) json["material_num_2"]);
		// タブ
		this.tab = !json.ContainsKey("tab") ? (byte) 0 : byte.Parse((string) json["tab"]);

		// 地名
		this.place = !json.ContainsKey("place") ? null : (string) json["place"];
		// クラス
		this.rank = !json.ContainsKey("rank") ? null : (string) json["rank"];
		// 国レベル
		this.countryLevel = !json.ContainsKey("country_level") ? 0 : int.Parse((string) json["country_level"]);
		// 完了クエスト
		this.finishedQuestId = !json.ContainsKey("finished_quest_id") ? (uint) 0 : uint.Parse((string) json["finished_quest_id"]);
		// 季節
		this.season = !json.ContainsKey("season") ? null : (string) json["season"];
		// 疲労
		this.fatigue = !json.ContainsKey("fatigue") ? (byte) 0 : byte.Parse((string) json["fatigue"]);
		// 公開日
		this.date = !json.ContainsKey("date") ? null : (string) json["date"];
	}

	// シリアル化から読み込んだ時のコンストラクタ
	public MasterItemFusion(SerializationInfo info, StreamingContext context)
	{
		// element id
		try {
			// Each key is read inside its own try block because SerializationInfo.GetValue throws
			// SerializationException for a name it does not hold, so a missing key resets only
			// that one field instead of failing the whole object.
			this.id = (uint) info.GetValue("id", typeof(uint));
		}
		catch (SerializationException) {
			// Same default the dictionary constructor uses when the id key is absent.
			this.id = 0;
		}
		// 完成品 id
		try {
			this.finishedItemId = (uint) info.GetValue("finished_item_id", typeof(uint));
		}
		catch (SerializationException) {
			this.finishedItemId = 0;
		}
		// 材料1 id
		try {
			this.materialItemId_1 = (uint) info.GetValue("material_item_id_1", typeof(uint));
		}
		catch (SerializationException) {
			this.materialItemId_1 = 0;
		}
		// 材料1 個数
		try {
			this.materialNum_1 = (ushort) info.GetValue("material_num_1", typeof(ushort));
		}
		catch (SerializationException) {
			this.materialNum_1 = 0;
		}
		// 材料2 id
		try {
			this.materialItemId_2 = (uint) info.GetValue("material_item_id_2", typeof(uint));
		}
		catch (SerializationException) {
			this.materialItemId_2 = 0;
		}
		// 材料2 個数
		try {
			// Material 2 mirrors material 1; a row missing these keys loads with both its id and
			// its count at 0.
			this.materialNum_2 = (ushort) info.GetValue("material_num_2", typeof(ushort));
		}
		catch (SerializationException) {
			this.materialNum_2 = 0;
		}
		// タブ
		try {
			this.tab = (byte) info.GetValue("tab", typeof(byte));
		}
		catch (SerializationException) {
			this.tab = 0;
		}

		// 地名
		try {
			// GetObjectData writes null strings as they are, so this read can also succeed and
			// return null, the same result as the missing-key fallback.
			this.place = (string) info.GetValue("place", typeof(string));
		}
		catch (SerializationException) {
			this.place = null;
		}
		// クラス
		try {
			this.rank = (string) info.GetValue("rank", typeof(string));
		}
		catch (SerializationException) {
			this.rank = null;
		}
		// 国レベル
		try {
			// Country level is the only signed numeric field here; it still defaults to 0 when
			// missing.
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
			this.season = (string) info.GetValue("season", typeof(string));
		}
		catch (SerializationException) {
			this.season = null;
		}
		// 疲労
		try {
			this.fatigue = (byte) info.GetValue("fatigue", typeof(byte));
		}
		catch (SerializationException) {
			this.fatigue = 0;
		}
		// 公開日
		try {
			this.date = (string) info.GetValue("date", typeof(string));
		}
		catch (SerializationException) {
			// Date stays a raw string; nothing in this class parses it.
			this.date = null;
		}
	}

	// element id
	public uint Id { get { return this.id; } }

	// 完成品 id
	public uint FinishedItemId { get { return this.finishedItemId; } }

	// 完成品
	public MasterItem FinishedItem {
		get {
			// finishedItem is NonSerialized, so after deserialization it starts null and the first
			// read performs the lookup; if the lookup gives null, nothing is cached and the lookup
			// is repeated on each read.
			if (this.finishedItem == null) {
				// An absent finished_item_id leaves the id at 0, and that 0 is still passed to the
				// lookup.
				this.finishedItem = Master.GetItemRecord(this.finishedItemId);
			}
			return this.finishedItem;
		}
	}

	// 材料1 id
	public uint MaterialItemId_1 { get { return this.materialItemId_1; } }

	// 材料1
	public MasterItem MaterialItem_1 {
		get {
			if (this.materialItem_1 == null) {
				// Same lazy lookup as FinishedItem, keyed by the first material id.
				this.materialItem_1 = Master.GetItemRecord(this.materialItemId_1);
			}
			return this.materialItem_1;
		}
	}

	// 材料1 個数
	public ushort MaterialNum_1 { get { return this.materialNum_1; } }

	// 材料2 id
	public uint MaterialItemId_2 { get { return this.materialItemId_2; } }

	// 材料2
	public MasterItem MaterialItem_2 {
		get {
			if (this.materialItem_2 == null) {
				// Cached separately from material 1, so a recipe using the same id for both
				// materials still does two lookups on first access.
				this.materialItem_2 = Master.GetItemRecord(this.materialItemId_2);
			}
			return this.materialItem_2;
		}
	}

	// 材料2 個数
	public ushort MaterialNum_2 { get { return this.materialNum_2; } }

	// タブ
	public byte Tab { get { return this.tab; } }

	// 地名
	public FusionPlace Place { get { return EnumUtility.Parse<FusionPlace>(this.place); } }

	// クラス
	public FusionRank Rank { get { return EnumUtility.Parse<FusionRank>(this.rank); } }

	// 国レベル
	public int CountryLevel { get { return this.countryLevel; } }

	// 完了クエスト
	public uint FinishedQuestId { get { return this.finishedQuestId; } }

	// 季節
	public GameDate.Season Season { get { return EnumUtility.Parse<GameDate.Season>(this.season); } }

	// 疲労
	public byte Fatigue { get { return this.fatigue; } }

	// 公開日
	public string Date { get { return this.date; } }

	// シリアル化用のメソッド
	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		// element id
		info.AddValue("id", this.id);
		// 完成品 id
		info.AddValue("finished_item_id", this.finishedItemId);
		// 材料1 id
		info.AddValue("material_item_id_1", this.materialItemId_1);
		// 材料1 個数
		info.AddValue("material_num_1", this.materialNum_1);
		// 材料2 id
		info.AddValue("material_item_id_2", this.materialItemId_2);
		// 材料2 個数
		info.AddValue("material_num_2", this.materialNum_2);
		// タブ
		info.AddValue("tab", this.tab);

		// 地名
		info.AddValue("place", this.place);
		// クラス
		info.AddValue("rank", this.rank);
		// 国レベル
		info.AddValue("country_level", this.countryLevel);
		// 完了クエスト
		info.AddValue("finished_quest_id", this.finishedQuestId);
		// 季節
		info.AddValue("season", this.season);
		// 疲労
		info.AddValue("fatigue", this.fatigue);
		// 公開日
		info.AddValue("date", this.date);
	}
}
