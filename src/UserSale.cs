/// <summary>
/// Tracks how many times the user has bought under one sale, holding a record id, the sale id and a
/// purchase count. Server JSON and binary serialization load it with changed false. A purchase
/// creates it locally with changed true and id left at 0. The matching MasterSale is found by sale
/// id on first use, cached, and not serialized.
/// </summary>
[System.Serializable]
public class UserSale : System.Runtime.Serialization.ISerializable {

	[System.NonSerialized]
	private MasterSale masterSale;

	private uint id;
	private uint saleId;
	private int buyCount;
	private bool changed;

	public static bool IsEnableSale { get { return true; } }

	// ──────────────────────────────────────
	// public変数

	public uint Id { get { return this.id; } }

	public uint SaleId { get { return this.saleId; } }

	public int BuyCount { get { return this.buyCount; } }

	public bool IsChanged { get { return this.changed; } }

	// ──────────────────────────────────────
	// publicメソッド

	public UserSale(System.Collections.Generic.Dictionary<string, object> json) {
		this.changed = false;

		// All three values must be present as numeric strings, or parsing throws.
		this.id = uint.Parse((string)json["id"]); ;
		this.saleId = uint.Parse((string)json["sale_id"]);
		this.buyCount = int.Parse((string)json["buy_count"]);
	}

	public UserSale(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) {

		this.changed = false;

		this.id = UnityUtility.GetSerializationInfoUInt32(info, "id");
		this.saleId = UnityUtility.GetSerializationInfoUInt32(info, "sale_id");
		this.buyCount = UnityUtility.GetSerializationInfoInt32(info, "buy_count");
	}

	/// <summary>
	/// Made after a purchase. id is never set here, so it keeps its default of 0 until a server
	/// record replaces this entry.
	/// </summary>
	public UserSale(uint what, int count) {
		this.changed = true;

		this.saleId = what;
		this.buyCount = count;
	}

	public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) {

		info.AddValue("id", this.id, typeof(uint));
		info.AddValue("sale_id", this.saleId, typeof(uint));
		info.AddValue("buy_count", this.buyCount, typeof(int));
	}

	public MasterSale MasterSale {
		get {
			// Searches Master.Sale in order for the first entry with this sale id. With no match
			// or no sales, null is returned and the search repeats on the next call.
			if (this.masterSale == null) {
				System.Collections.Generic.List<MasterSale> sales = Master.Sale;
				if (sales != null && sales.Count > 0) {
					for (int loop = 0; loop < sales.Count; loop++) {
						if (sales[loop].SaleId == this.SaleId) {
							this.masterSale = sales[loop];
							break;
						}
					}
				}
			}

			return this.masterSale;
		}
	}
}
