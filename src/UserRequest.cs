/// <summary>
/// Base for user data reads sent to read.php. makeParam adds the data name as target and a date
/// string to the common parameters from WorldData.MakeSkipParam.
/// </summary>
public abstract class UserRequest : HttpRequest {

	/// <summary>The file.</summary>
	public override string File {
		get {
			return "read.php";
		}
	}

	public UserRequest(System.Collections.Generic.Dictionary<string, string> arg) : base(arg, null, null) {
	}

	protected static System.Collections.Generic.Dictionary<string, string> makeParam(string name, string date) {
		System.Collections.Generic.Dictionary<string, string> param = WorldData.MakeSkipParam();

		param["target"] = name;
		// Subclasses pass Master.InitialDate here.
		param["date"] = date;

		return param;
	}
}
