/// <summary>
/// Reads the user's weapons from read.php with Master.InitialDate as the date, and replaces
/// User.Weapon with a new list built from every entry of the reply.
/// </summary>
public class UserWeaponRequest : UserRequest {

	public UserWeaponRequest() : base(UserRequest.makeParam(User.GetName(User.Type.Weapon), Master.InitialDate)) {
	}

	protected override void success() {
		System.Collections.Generic.List<WeaponData> userWeapon = new System.Collections.Generic.List<WeaponData>();
		foreach (string key in this.Response.Keys) {
			System.Collections.Generic.Dictionary<string, object> aJson = (System.Collections.Generic.Dictionary<string, object>)this.Response[key];
			userWeapon.Add(new WeaponData(aJson));
		}
		User.Weapon = userWeapon;

		base.success();
	}

	protected override void error() {
		base.error();
	}
}
