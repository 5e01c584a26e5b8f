/// <summary>
/// Reads the user's rights from read.php and replaces User.Right with a fresh list built from every
/// entry of the reply. On failure, User.Right is set to null after the base error handling.
/// </summary>
public class UserRightRequest : UserRequest {

	// ──────────────────────────────────────
	// publicメソッド

	public UserRightRequest() : base(UserRequest.makeParam(User.GetName(User.Type.Right), Master.InitialDate)) {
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

		User.Right = null;
	}
}
