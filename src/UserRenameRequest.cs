/// <summary>
/// Reads the user's rename records from read.php, passing Master.InitialDate as the date. Each
/// returned record is merged into a copy of User.RenameItem, replacing any entry with the same item
/// id, and the copy is assigned back before base.success runs.
/// </summary>
public class UserRenameRequest : UserRequest {

	// ユーザー名前申請中.

	public UserRenameRequest() : base(UserRequest.makeParam(User.GetName(User.Type.Rename), UserRenameRequest.getCashDate)) {
	}

	private static string getCashDate { get { return Master.InitialDate;} }

	protected override void success() {
		// ユーザー情報を更新
		System.Collections.Generic.List<UserRename> names = (User.RenameItem != null) ? new System.Collections.Generic.List<UserRename>(User.RenameItem) : new System.Collections.Generic.List<UserRename>();
		foreach (string key in this.Response.Keys) {
			System.Collections.Generic.Dictionary<string, object> aJson = (System.Collections.Generic.Dictionary<string, object>)this.Response[key];

			UserRename item = new UserRename(aJson);
			if (item != null) {
				// Removing first keeps one entry per item id, with the server's record winning.
				names.RemoveAll(d => d.ItemId == item.ItemId);
			}
			names.Add(item);
		}
		User.RenameItem = names;

		base.success();
	}

	protected override void error() {
		base.error();
	}
}
