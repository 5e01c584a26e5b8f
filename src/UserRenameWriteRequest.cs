/// <summary>
/// Writes rename JSON to the server and merges the returned records into User.RenameItem as the
/// read request does, one entry per item id. On failure there is no retry: the game is flagged with
/// a rename save failure and the error message is set.
/// </summary>
public class UserRenameWriteRequest : WriteRequest {

	// ──────────────────────────────────────
	// publicメソッド

	public UserRenameWriteRequest(System.Collections.Generic.Dictionary<string, object> json) : base(WriteRequest.makeParam(User.GetName(User.Type.Rename), json)) {
	}

	protected override void success() {
		// ユーザー情報を更新
		System.Collections.Generic.List<UserRename> names = (User.RenameItem != null) ? new System.Collections.Generic.List<UserRename>(User.RenameItem) : new System.Collections.Generic.List<UserRename>();
		foreach (string key in this.Response.Keys) {
			System.Collections.Generic.Dictionary<string, object> aJson = (System.Collections.Generic.Dictionary<string, object>)this.Response[key];

			UserRename item = new UserRename(aJson);
			if (item != null) {
				// Any earlier local entry for the same item id is replaced by the server's
				// version.
				names.RemoveAll(d => d.ItemId == item.ItemId);
			}
			names.Add(item);
		}
		User.RenameItem = names;

		base.success();
	}

	protected override void error() {
		base.error();

		GameSystem.Instance.IsHttpFailed = GameSystem.HttpErrorCode.RenameSaveFailed;

		this.setErrorMsg();
	}
}
