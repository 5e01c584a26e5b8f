/// <summary>
/// Writes rights JSON to the server. The reply replaces User.Right wholesale rather than merging,
/// since the list is rebuilt from the reply's entries. On failure there is no retry; a rights save
/// failure is flagged and the error message is set.
/// </summary>
public class UserRightWriteRequest : WriteRequest {

	// ──────────────────────────────────────
	// publicメソッド

	public UserRightWriteRequest(System.Collections.Generic.Dictionary<string, object> json) : base(WriteRequest.makeParam(User.GetName(User.Type.Right), json)) {
	}

	protected override void success() {
		System.Collections.Generic.List<UserRight> userRight = new System.Collections.Generic.List<UserRight>();
		foreach (string key in this.Response.Keys) {
			System.Collections.Generic.Dictionary<string, object> aJson = (System.Collections.Generic.Dictionary<string, object>)this.Response[key];
			userRight.Add(new UserRight(aJson));
		}
		User.Right = userRight;

		base.success();
	}

	protected override void error() {
		base.error();

		GameSystem.Instance.IsHttpFailed = GameSystem.HttpErrorCode.RightSaveFailed;

		this.setErrorMsg();
	}
}
