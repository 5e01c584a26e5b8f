/// <summary>
/// Reads the user's sale purchase counts from read.php with Master.InitialDate as the date. It
/// merges them into a copy of User.Sale, keeping one entry per sale id with the server record
/// winning, and assigns the copy back.
/// </summary>
public class UserSaleRequest : UserRequest {

	// ──────────────────────────────────────
	// public変数

	private static string getCashDate { get { return Master.InitialDate;} }

	// ──────────────────────────────────────
	// publicメソッド

	// ユーザー課金申請情報.

	public UserSaleRequest() : base(UserSaleRequest.makeParam(User.GetName(User.Type.Sale), UserSaleRequest.getCashDate)) {
	}

	protected override void success() {
		// ユーザー情報を更新
		System.Collections.Generic.List<UserSale> sales = (User.Sale != null) ? new System.Collections.Generic.List<UserSale>(User.Sale) : new System.Collections.Generic.List<UserSale>();
		foreach (string key in this.Response.Keys) {
			System.Collections.Generic.Dictionary<string, object> aJson = (System.Collections.Generic.Dictionary<string, object>)this.Response[key];

			UserSale item = new UserSale(aJson);
			if (item != null) {
				// Local records made by a purchase are dropped here when the server returns the
				// same sale id.
				sales.RemoveAll(d => d.SaleId == item.SaleId);
			}
			sales.Add(item);
		}
		User.Sale = sales;

		base.success();
	}

	protected override void error() {
		base.error();
	}
}
