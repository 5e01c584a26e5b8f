/// <summary>
/// Saves the changed weapon data from User.WeaponJson to the server with a budget of 10 tries.
/// Returned weapons are merged into User.Weapon by weapon id, and then User.DeleteWeapon runs in
/// place of base.success. On failure the same JSON is resent until the budget is spent, then handed
/// to User.RetryWeaponSave, and the game is flagged with a weapon save failure.
/// </summary>
public class UserWeaponWriteRequest : WriteRequest {

	private int retryCount;
	private System.Collections.Generic.Dictionary<string, object> retryArg;

	public UserWeaponWriteRequest(System.Collections.Generic.Dictionary<string, object> json, int retry) : base(WriteRequest.makeParam(User.GetName(User.Type.Weapon), json)) {
		this.retryArg = json;
		this.retryCount = retry;
	}

	/// <returns>true:サーバーに保存する必要がある。false:変更はなかったので何もしていない</returns>
	public static bool SaveWeapon() {
		const int limitRetry = 10;

		System.Collections.Generic.Dictionary<string, object> weaponJson = User.WeaponJson;
		// Null or empty JSON means nothing changed, so no request is made and false is returned.
		if (weaponJson != null && weaponJson.Count > 0) {
			new UserWeaponWriteRequest(weaponJson, limitRetry);
			return true;
		} else {
			return false;
		}
	}

	protected override void success() {

		// リトライ情報を消しておく
		this.retryArg = null;

		System.Collections.Generic.List<WeaponData> userWeaponList = 
			(User.Weapon != null) ? new System.Collections.Generic.List<WeaponData>(User.Weapon) : new System.Collections.Generic.List<WeaponData>();
		foreach (string key in this.Response.Keys) {
			System.Collections.Generic.Dictionary<string, object> aJson = (System.Collections.Generic.Dictionary<string, object>)this.Response[key];
			WeaponData weapon = new WeaponData(aJson);
			// Only weapons with IsExist set replace local entries of the same id; others are
			// appended without removing anything.
			if (weapon.IsExist) {
				userWeaponList.RemoveAll(d => d.WeaponId == weapon.WeaponId);
			}
			userWeaponList.Add(weapon);
		}
		User.Weapon = userWeaponList;

		User.DeleteWeapon();
	}

	protected override void error() {
		if (!IsMaintenance && this.retryArg != null && this.retryArg.Count > 0) {
			// Decrements before checking, so a budget of 10 gives the first try plus up to 9
			// resends.
			if (--this.retryCount > 0) {
				new UserWeaponWriteRequest(this.retryArg, this.retryCount);
				return;
			} else {
				// 保存が失敗したけどリトライを繰り返してもダメなので、次回ゲーム起動時に保存しようとするために今このJSONをためておく
				User.RetryWeaponSave(this.retryArg);
			}
		}

		base.error();

		// 鍵を存在しなかったことにするありさまはマズイので問答無用でエラーにさせる
		GameSystem.Instance.IsHttpFailed = GameSystem.HttpErrorCode.WeaponSaveFailed;

		this.setErrorMsg();
	}
}
