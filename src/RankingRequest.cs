/// <summary>
/// インベントポイントランキング通信
/// </summary>
public class RankingRequest : HttpRequest {
	/// <summary>
	/// Requests rank.php with the skip parameters plus event_id and one optional mode pair.
	/// </summary>
	public RankingRequest(uint eID, string optkey, string optval, SuccessDelegate successDelegate = null, ErrorDelegate errorDelegate = null)
		: base(makeParam(eID, optkey, optval), successDelegate, errorDelegate) {
	}

	public override string File { get { return "rank.php"; } }

	protected static System.Collections.Generic.Dictionary<string, string> makeParam(uint eventId, string optkey, string optval)
	{
		System.Collections.Generic.Dictionary<string, string> param = WorldData.MakeSkipParam();
		param["event_id"] = eventId.ToString();
		// The pair is added only when both key and value are non-empty. For example, a view sends
		// only event_id, while a rename sends "rename" with the nickname.
		if(!string.IsNullOrEmpty(optkey) && !string.IsNullOrEmpty(optval))
			param[optkey] = optval;
		return param;
	}

	protected override void success()
	{
		//  success Delegate を呼び出す
		base.success();
	}


	/// <summary>
	/// Only the error delegate runs here: there is no retry and no error code is set.
	/// </summary>
	protected override void error()
	{
		base.error();	//  error Delegate を呼び出す
	}

}
