/*
 * Abstract base for requests that post only the skip parameters to recov2.php. Subclasses pass
 * makeParam() to the constructor and handle the response in their success and error overrides.
 */
using System.Collections.Generic;

/// <summary>
/// ワールド復元通信処理
/// </summary>
public abstract class RecovRequest : HttpRequest
{
	public RecovRequest(Dictionary<string, string> arg, SuccessDelegate successDelegate, ErrorDelegate errorDelegate)
		: base(arg, successDelegate, errorDelegate)
	{
	}

	public	override	string File { get { return "recov2.php"; } }

	protected static Dictionary<string, string> makeParam()
	{
		Dictionary<string, string> param	= WorldData.MakeSkipParam();
		return param;
	}
}
