/// <summary>
/// Reads the user's skills from read.php with Master.InitialDate as the date, and replaces
/// User.Skill with a new list built from every entry of the reply.
/// </summary>
public class UserSkillRequest : UserRequest {

	public UserSkillRequest() : base(UserRequest.makeParam(User.GetName(User.Type.Skill), Master.InitialDate)) {
	}

	protected override void success() {
		System.Collections.Generic.List<SkillData> userSkill = new System.Collections.Generic.List<SkillData>();
		foreach (string key in this.Response.Keys) {
			System.Collections.Generic.Dictionary<string, object> aJson = (System.Collections.Generic.Dictionary<string, object>)this.Response[key];
			userSkill.Add(new SkillData(aJson));
		}
		User.Skill = userSkill;

		base.success();
	}

	protected override void error() {
		base.error();
	}
}
