/// <summary>
/// Saves the changed skill data from User.SkillJson to the server with a budget of 10 tries.
/// Returned skills are merged into User.Skill by skill id. On failure the same JSON is resent until
/// the budget is spent, then handed to User.RetrySkillSave, and the game is flagged with a skill
/// save failure.
/// </summary>
public class UserSkillWriteRequest : WriteRequest {

	private int retryCount;
	private System.Collections.Generic.Dictionary<string, object> retryArg;

	public UserSkillWriteRequest(System.Collections.Generic.Dictionary<string, object> json, int retry) : base(WriteRequest.makeParam(User.GetName(User.Type.Skill), json)) {
		this.retryArg = json;
		this.retryCount = retry;
	}

	/// <returns>true:サーバーに保存する必要がある。false:変更はなかったので何もしていない</returns>
	public static bool SaveSkill() {
		const int limitRetry = 10;

		System.Collections.Generic.Dictionary<string, object> skillJson = User.SkillJson;
		// Null or empty JSON means nothing changed, so no request is made and false is returned.
		if (skillJson != null && skillJson.Count > 0) {
			new UserSkillWriteRequest(skillJson, limitRetry);
			return true;
		} else {
			return false;
		}
	}

	protected override void success() {

		// リトライ情報を消しておく
		this.retryArg = null;

		System.Collections.Generic.List<SkillData> userSkillList = (User.Skill != null) ? new System.Collections.Generic.List<SkillData>(User.Skill) : new System.Collections.Generic.List<SkillData>();
		foreach (string key in this.Response.Keys) {
			System.Collections.Generic.Dictionary<string, object> aJson = (System.Collections.Generic.Dictionary<string, object>)this.Response[key];
			SkillData skill = new SkillData(aJson);
			// Only skills with IsExist set replace local entries of the same id; others are
			// appended without removing anything.
			if (skill.IsExist) {
				userSkillList.RemoveAll(d => d.SkillId == skill.SkillId);
			}
			userSkillList.Add(skill);
		}
		User.Skill = userSkillList;

		base.success();
	}

	protected override void error() {
		// Maintenance replies and empty payloads skip both the resend and the stored retry, and go
		// straight to the failure flag.
		if (!IsMaintenance && this.retryArg != null && this.retryArg.Count > 0) {
			if (--this.retryCount > 0) {
				new UserSkillWriteRequest(this.retryArg, this.retryCount);
				return;
			} else {
				// 保存が失敗したけどリトライを繰り返してもダメなので、次回ゲーム起動時に保存しようとするために今このJSONをためておく
				User.RetrySkillSave(this.retryArg);
			}
		}

		base.error();

		// 鍵を存在しなかったことにするありさまはマズイので問答無用でエラーにさせる
		GameSystem.Instance.IsHttpFailed = GameSystem.HttpErrorCode.SkillSaveFailed;

		this.setErrorMsg();
	}
}
