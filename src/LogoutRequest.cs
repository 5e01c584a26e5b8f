/*
 * Sends the logout call to logout.php with WorldData's skip parameters. On success it walks the
 * two-level reply, runs the base success handling and then reports the session end to ValbenixKPI.
 */
using System.Collections.Generic;


public class LogoutRequest : HttpRequest
{
	public LogoutRequest(SuccessDelegate successDelegate=null, ErrorDelegate errorDelegate=null) : base(makeParam(), successDelegate, errorDelegate)
	{
	}




	///============================================================================================================================
	///		継承規定
	///============================================================================================================================

	// APIファイル名
	public override string File { get { return "logout.php"; } }
	// パラメータ作成
	protected static Dictionary<string, string> makeParam()
	{
		Dictionary<string, string> param = WorldData.MakeSkipParam();
		return param;
	}

	// 正常に終了した
	protected override void success()
	{
		foreach (string main in this.Response.Keys)
		{
			// Each top-level reply value is cast to a dictionary, and a value of any other type
			// throws here.
			Dictionary<string, object>	second = (Dictionary<string, object>)this.Response[main];
			foreach (string sub in second.Keys)
			{
			}
		}

		base.success();
		// Runs after base.success, so the end report follows the base success handling.
		ValbenixKPI.SendEnd();
	}

	// エラー終了した
	protected override void error()
	{
		base.error();
	}
}
