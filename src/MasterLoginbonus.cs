/*
 * Holds one login bonus row, including extra offline bonus settings that only Offline rows use.
 * The constructor reads most keys directly, so a missing required key throws. It fills the offline
 * fields only when the parsed type is Offline and zeroes them otherwise. The reward is named by
 * kind plus an id from the "what" column; the private item, weapon and skill properties look it up
 * once through Master and cache it, and ItemName and IconName pick among them by kind.
 * OfflineMinutes halves the stored minutes for premium players.
 */
using System.Collections.Generic;

/// <summary>
/// ログインボーナスマスターデータ
/// </summary>
[System.Serializable]
public class MasterLoginbonus
{
	/// <summary>
	/// Parsed by name from the type column through EnumUtility.Parse.
	/// </summary>
	public enum TypeLogin
	{
		Monthly, // 月1
		Short, // 短期
		Offline, // 途中帰宅
		Premium, // プレミアム
	}

	// 途中帰宅ボーナス発生条件
	public enum Condition
	{
		None, // なし（ボーナスアイテム取得済みでもその日の購入数量は増加する）
		EndTutorial, // チュートリアル終了以降
		Gunner, // プリムを味方に追加以降
		End3600, // チュートリアル終了しスコア3600獲得までの期間中
	}

	private uint id;
	private int day;
	private TypeLogin type;
	private ArticleType kind;
	private uint itemId;
	/// <summary>
	/// Lookup caches; at most the one matching kind is ever filled.
	/// </summary>
	private MasterItem _item;
	private MasterWeapon _weapon;
	private MasterSkill _skill;
	private uint count;
	private string msg;
	private string begDate;
	private string endDate;
	private string offName;
	private int offMinutes;
	private int offGold;
	private Condition offCond;
	private int offSort;
	/// <summary>
	/// Filled from the material_item_a and material_item_b columns, only for Offline rows.
	/// </summary>
	private uint matId1;
	private int matCount1;
	private uint matId2;
	private int matCount2;
	private string license;
	private int tab;

	public MasterLoginbonus(Dictionary<string, object> json)
	{
		this.id = uint.Parse((string)json["id"]);
		this.day = int.Parse((string)json["day"]);
		this.type = EnumUtility.Parse<TypeLogin>((string)json["type"]);
		this.kind = EnumUtility.Parse<ArticleType>((string)json["kind"]);
		// The reward id comes from the "what" column and means an item, weapon or skill id
		// depending on kind.
		this.itemId = uint.Parse((string)json["what"]);
		this.count = uint.Parse((string)json["count"]);
		this.msg = !json.ContainsKey("msg") ? null : (string)json["msg"];
		this.begDate = (string)json["beg_date"];
		this.endDate = (string)json["end_date"];
		// 途中帰宅用
		if (this.type == TypeLogin.Offline) {
			this.offName = !json.ContainsKey("off_name") ? null : (string)json["off_name"];
			// For Offline rows these columns are required; only off_name, off_sort and tab may be
			// absent.
			this.offMinutes = int.Parse((string)json["off_minutes"]);
			this.offGold = int.Parse((string)json["off_gold"]);
			this.offCond = EnumUtility.Parse<Condition>((string)json["off_cond"]);
			this.offSort = !json.ContainsKey("off_sort") ? 0 : int.Parse((string)json["off_sort"]);
			this.matId1 = uint.Parse((string)json["material_item_a_id"]);
			this.matCount1 = int.Parse((string)json["material_item_a_count"]);
			this.matId2 = uint.Parse((string)json["material_item_b_id"]);
			this.matCount2 = int.Parse((string)json["material_item_b_count"]);
			this.license = (string)json["license"];
			if (json.ContainsKey("tab")) {
				this.tab = int.Parse((string)json["tab"]);
			}
			else {
				this.tab = 0;
			}
		}
		else {
			// Non-Offline rows ignore any offline columns present and keep fixed defaults.
			this.offName = null;
			this.offMinutes = 0;
			this.offGold = 0;
			this.offCond = Condition.None;
			this.offSort = 0;
			this.matId1 = this.matId2 = 0;
			this.matCount1 = this.matCount2 = 0;
			this.license = null;
			this.tab = 0;
		}
	}

#region Fields
	// element id
	public uint Id { get { return this.id; } }
	// 日数
	public int Day { get { return this.day; } }
	// 種類
	public TypeLogin Type { get { return this.type; } }
	// 月1、プレミアムならtrue
	public bool IsMonthlyType { get {
		switch (this.type) {
		case TypeLogin.Monthly:
		case TypeLogin.Premium:
			return true;
		default:
			return false;
		}
	} }
	// アイテム種類
	public ArticleType Kind { get { return this.kind; } }
	// アイテム element_id
	public uint ItemId { get { return this.itemId; } }
	// アイテム
	private MasterItem item { get {
		// Returns null for any other kind without touching the cache; a null lookup result is not
		// cached and is retried on the next read.
		if (this.kind == ArticleType.Item) {
			if (this._item == null) {
				this._item = Master.GetItemRecord(this.itemId);
			}
			return this._item;
		}
		else {
			return null;
		}
	} }
	// 武器
	private MasterWeapon weapon { get {
		if (this.kind == ArticleType.Weapon) {
			if (this._weapon == null) {
				this._weapon = Master.GetWeaponRecord(this.itemId);
			}
			return this._weapon;
		}
		return null;
	} }
	// スキル
	private MasterSkill skill { get {
		if (this.kind == ArticleType.Skill) {
			if (this._skill == null) {
				this._skill = Master.GetSkillRecord(this.itemId);
			}
			return this._skill;
		}
		return null;
	} }
	// 名称
	public string ItemName {
		get {
			switch (this.kind) {
			case ArticleType.Item:
				if (this.item != null) {
					// Example: an item whose name is A with count 3 yields "Ax3"; a count of 1 or
					// 0 yields the bare name.
					if (this.count > 1) {
						return this.item.Name + "x" + this.count;
					}
					else {
						return this.item.Name;
					}
				}
				// Falls through to return null when the item lookup gave nothing.
				break;
			case ArticleType.Weapon:
				return this.weapon == null ? null : this.weapon.Name;
			case ArticleType.Skill:
				return this.skill == null ? null : this.skill.Name;
			}
			return null;
		}
	}
	// アイコン名
	public string IconName {
		get {
			switch (this.kind) {
			case ArticleType.Item:
				// Items supply PictureName, while weapons and skills supply IconName.
				return this.item == null ? null : this.item.PictureName;
			case ArticleType.Weapon:
				return this.weapon == null ? null : this.weapon.IconName;
			case ArticleType.Skill:
				return this.skill == null ? null : this.skill.IconName;
			}
			return null;
		}
	}
	// 個数
	public int Count { get { return (int)this.count; } }
	// メッセージ
	public string Message { get { return this.msg; } }
	// 開始日
	public string BegDate { get { return this.begDate; } }
	// 終了日
	public string EndDate { get { return this.endDate; } }
	// 途中帰宅名称
	public string OfflineName { get { return this.offName; } }
	// 獲得分数
	public int OfflineMinutes {
		get {
			// Example: 60 minutes becomes 30 for a premium player, and 1 becomes 0 by integer
			// division and is raised back to 1; zero or negative values are returned unchanged.
			int v = this.offMinutes;
			if (v > 0) {
				if (PremiumData.IsPremium) {
					// プレミアム
					v = v / 2;
					if (v <= 0) {
						v = 1;
					}
				}
			}
			return v;
		}
	}
	// 獲得お金
	public int OfflineGold { get { return this.offGold; } }
	// 発生条件
	public Condition OfflineCondition { get { return this.offCond; } }
	// ソート用番号
	public int OfflineSort { get { return this.offSort; } }
	// 材料アイテム種別1
	public uint MaterialItemId1 { get { return this.matId1; } }
	// 材料個数1
	public int MaterialItemCount1 { get { return this.matCount1; } }
	// 材料アイテム種別2
	public uint MaterialItemId2 { get { return this.matId2; } }
	// 材料個数2
	public int MaterialItemCount2 { get { return this.matCount2; } }
	// ライセンス
	public ShopLicense License { get { return EnumUtility.Parse<ShopLicense>(this.license); } }
	// 所属タブ
	public int Tab { get { return this.tab; } }
#endregion
}
