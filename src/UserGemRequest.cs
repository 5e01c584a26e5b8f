/*
 * Sends gem data to gem.php and retries with the same arguments when a send fails. On success it
 * tells ValbenixGem whether the action was "buy". On failure it resends until the count runs out,
 * then reports the error.
 */
using System.Collections.Generic;
using Error = GameSystem.HttpErrorCode;

/// <summary>ジェム通信.</summary>
public class UserGemRequest : HttpRequest {

	/// <summary>リトライ回数.</summary>
	private int retryCount; 

	/// <summary>リトライ用登録情報.</summary>
	private Dictionary<string, object> retryArg;

	/// <summary>生成コンストラクタ.</summary>
	/// <param name="json">データ.</param>
	/// <param name="retry">リトライ回数.</param>
	public UserGemRequest(Dictionary<string, object> json, int retry = 10) : base(makeParam(json))
	{
		retryArg = json;
		retryCount = retry;
	}

	/// <summary>接続先ファイル.</summary>
	/// <value>ファイル名.</value>
	public override string File { get { return "gem.php"; } }

	/// <summary>生成パラメータ.</summary>
	/// <returns>生成パラメータ.</returns>
	protected static Dictionary<string, string> makeParam(Dictionary<string, object> jDat)
	{
		Dictionary<string, string> param = WorldData.MakeSkipParam();

		// Every value in jDat is cast to string, so a non-string value throws. A null jDat sends
		// only the skip parameters.
		if(jDat != null) {
			foreach(var d in jDat.Keys) {
				param[d] = (string)jDat[d];
            }
		}

		return param;
	}

	/// <summary>通信成功.</summary>
	protected override void success()
	{
		bool bought = false;
		// bought is true only when the arguments held an action equal to "buy".
		if(retryArg != null && retryArg.ContainsKey("action")) {
			var action = (string)retryArg["action"];
			if(!string.IsNullOrEmpty(action) && action.Equals("buy")) {
				bought = true;
			}
		}
		retryArg = null;

		ValbenixGem.DoneSaveGem(bought);

		base.success();
	}

	/// <summary>通信エラー.</summary>
	protected override void error()
	{
		if(!IsMaintenance && retryArg != null && retryArg.Count > 0) {
			// Each failure creates a new request with one fewer try and returns without taking the
			// error path. With the default of 10, attempts run with counts 10 down to 1, ten in
			// all; the failure at 1 reaches 0, calls ErrorSaveGem and falls through. During
			// maintenance, or with no arguments, the error path runs at once.
			if(--retryCount > 0) {
				new UserGemRequest(retryArg, retryCount);
				return;
			}
            ValbenixGem.ErrorSaveGem();
		}

		base.error();
		GameSystem.Instance.IsHttpFailed = Error.IlligalGem;
		setErrorMsg();
	}
}
