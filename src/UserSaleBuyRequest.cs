/// <summary>
/// Sends a purchase to sale.php and applies it only when the server's figures match the local gem
/// count. BuyChages7744 builds the shop id and count and starts the request with a budget of 10,
/// and the constructor adds the current gem balance as zandaka. On a matching reply, the item
/// count, gem balance and any sale purchase count are stored locally. Failures resend the same
/// parameters until the budget runs out.
/// </summary>
public class UserSaleBuyRequest : HttpRequest {

	private int retryCount;
	private System.Collections.Generic.Dictionary<string, string> retryArg;
	private System.Action okCallback;

	// ──────────────────────────────────────
	// プライベートメソッド

	protected UserSaleBuyRequest(System.Collections.Generic.Dictionary<string, string> json, int retry, System.Action ok) : base(json, null, null) {
		// The balance is read when each request object is made, including each resend.
		this.Param["zandaka"] = ValbenixGem.GetGemCount().ToString();
		this.retryArg = json;
		this.retryCount = retry;

		this.okCallback = ok;
	}

	// ──────────────────────────────────────
	// publicメソッド

	public override string File {
		get {
			return "sale.php";
		}
	}

	/// <summary>
	/// Each value of jDat becomes its own parameter, serialized to JSON text by MiniJSON; a null
	/// jDat leaves only target and the common parameters.
	/// </summary>
	protected static System.Collections.Generic.Dictionary<string, string> makeParam(string name, System.Collections.Generic.Dictionary<string, object> jDat) {
		System.Collections.Generic.Dictionary<string, string> param = WorldData.MakeSkipParam();

		param["target"] = name;

		if (jDat != null) {
			foreach (string key in jDat.Keys) {
				param[key] = MiniJSON.Json.Serialize(jDat[key]);
			}
		}

		return param;
	}

	/// <summary>
	/// Returns true once the request is started; the outcome arrives later through success or
	/// error.
	/// </summary>
	public static bool BuyChages7744(uint shopId, int buyCount, System.Action ok) {
		
		System.Collections.Generic.Dictionary<string, string> param = WorldData.MakeSkipParam();

		param.Add("master_shop_id", shopId.ToString());
		param.Add("buy_count", buyCount.ToString());

		new UserSaleBuyRequest(param, 10, ok);

		return true;
	}

	// ──────────────────────────────────────
	// continue HttpRequest

	protected override void success() {

		// リトライ情報を消しておく
		this.retryArg = null;

		// All five keys must be present, otherwise nothing is applied and neither base.success nor
		// the callback runs. cgi_key is only checked for presence.
		if (this.Response.ContainsKey("pay") && this.Response.ContainsKey("left") && this.Response.ContainsKey("cgi_key") && this.Response.ContainsKey("what") && this.Response.ContainsKey("count")) {
			int pay = int.Parse((string)this.Response["pay"]);
			uint left = uint.Parse((string)this.Response["left"]);

			uint what = uint.Parse((string)this.Response["what"]);
			int count = int.Parse((string)this.Response["count"]);

			uint saleId = 0u;
			int saleBuy = 0;

			// A zero item id, a non-positive count or a non-positive pay also ends handling
			// without base.success or the callback.
			if (what != 0u && count > 0 && pay > 0) {

				if (this.Response.ContainsKey("sale_id") && this.Response.ContainsKey("sale_cnt")) {
					// セール適用
					saleId = uint.Parse((string)this.Response["sale_id"]);
					saleBuy = int.Parse((string)this.Response["sale_cnt"]);
				}

				// Accepts the purchase only if the local balance minus pay equals the server's
				// left. For example, local 500, pay 120 and left 380 match. Left 400 would not,
				// and the item and sale data would stay unchanged.
				if (ValbenixGem.GetGemCount() - pay == (long)left) {
					// 課金額一致
					ValbenixGem.ChangeLimitBuy7744(left);
					ValbenixKPI.SendGem(ArticleType.Item, what, pay);

					UserItem getItem = new UserItem(what, count);
					if (User.Item != null) {
						// The reply's count becomes the whole entry for that item, replacing any
						// earlier one rather than adding to it.
						User.Item.RemoveAll(f => f.ItemId == what);
					} else {
						User.Item = new System.Collections.Generic.List<UserItem>();
					}

					User.Item.Add(getItem);

					// アイテム所持数をリフレッシュ
					WorldData.PlayerData.RefreshBagCache(false);

					// A sale purchase count is recorded only when sale_id and sale_cnt came with
					// nonzero and positive values.
					if (saleId != 0u && saleBuy > 0) {

						if (User.Sale == null) {
							// 新規セール
							User.Sale = new System.Collections.Generic.List<UserSale>();
						} else {
							// 同じデータを削る
							User.Sale.RemoveAll(r => r.SaleId == saleId);
						}
						User.Sale.Add(new UserSale(saleId, saleBuy));
					}
				}
				// Reached whenever what, count and pay are valid, even if the balance check
				// failed.
				base.success();
				if(this.okCallback != null) {
					this.okCallback();
				}
			}
		}
	}

	protected override void error() {
		// Each resend carries the same parameters and callback. With a budget of 10 that is up to
		// 9 resends, and nothing is stored for a later retry afterwards.
		if (!IsMaintenance && this.retryArg != null && this.retryArg.Count > 0) {
			if (--this.retryCount > 0) {
				new UserSaleBuyRequest(this.retryArg, this.retryCount, this.okCallback);
				return;
			} 
		}

		base.error();

		// 鍵を存在しなかったことにするありさまはマズイので問答無用でエラーにさせる
		GameSystem.Instance.IsHttpFailed = GameSystem.HttpErrorCode.ItemSaveFailed;

		this.setErrorMsg();
	}
}
