/// <summary>
/// Sends the user's changed item JSON to the server with a retry budget. On success, the returned
/// item records replace local entries with the same item id. On failure, the same JSON is resent
/// with a smaller count until the count runs out. The JSON is then handed to User.RetryItemSave,
/// and the game is flagged with an item save failure.
/// </summary>
public class UserItemWriteRequest : WriteRequest {

	private int retryCount;
	private System.Collections.Generic.Dictionary<string, object> retryArg;

	// ──────────────────────────────────────
	// publicメソッド

	public UserItemWriteRequest(System.Collections.Generic.Dictionary<string, object> json, int retry) : base(WriteRequest.makeParam(User.GetName(User.Type.Item), json)) {
		this.retryArg = json;
		this.retryCount = retry;
	}

	/// <summary>強さ等々がユーザー情報に変更があったらサーバーに反映させる</summary>
	/// <returns>true:サーバーに保存する必要がある。false:変更はなかったので何もしていない</returns>
	public static bool SaveChages(bool blockMode = false) {
		System.Collections.Generic.Dictionary<string, object> itemJson = User.ItemJson;
		if (itemJson != null && itemJson.Count > 0) {
			// Starts at 10, and error decrements before checking, so counts run 10, 9, down to 1:
			// one first try plus up to 9 resends.
			new UserItemWriteRequest(itemJson, 10);
			return true;
		} else {
			return false;
		}
	}

	// ──────────────────────────────────────
	// continue HttpRequest

	protected override void success() {

		// リトライ情報を消しておく

		this.retryArg = null;

		// Builds a copy of the current list, edits it, and assigns it back to User.Item as a
		// whole.
		System.Collections.Generic.List<UserItem> userItemList = (User.Item != null) ? new System.Collections.Generic.List<UserItem>(User.Item) : new System.Collections.Generic.List<UserItem>();
		foreach (string key in this.Response.Keys) {
			System.Collections.Generic.Dictionary<string, object> aJson = (System.Collections.Generic.Dictionary<string, object>)this.Response[key];
			UserItem item = new UserItem(aJson);
			if (item != null) {
				// Removing first keeps one entry per item id, with the server's record winning.
				userItemList.RemoveAll(d => d.ItemId == item.ItemId);
			}
			userItemList.Add(item);
		}
		User.Item = userItemList;

		base.success();
	}

	protected override void error() {
		// Maintenance replies and empty payloads skip both the resend and the stored retry, and go
		// straight to the failure flag.
		if (!IsMaintenance && this.retryArg != null && this.retryArg.Count > 0) {
			if (--this.retryCount > 0) {
				new UserItemWriteRequest(this.retryArg, this.retryCount);
				return;
			} else {
				// 保存が失敗したけどリトライを繰り返してもダメなので、次回ゲーム起動時に保存しようとするために今このJSONをためておく
				User.RetryItemSave(this.retryArg);
			}
		}

		base.error();

		// 鍵を存在しなかったことにするありさまはマズイので問答無用でエラーにさせる
		GameSystem.Instance.IsHttpFailed = GameSystem.HttpErrorCode.ItemSaveFailed;

		this.setErrorMsg();
	}
}
