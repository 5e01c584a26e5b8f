using System.Collections.Generic;

/// <summary>
/// PVP有効性確認通信
/// </summary>
public class PvpArenaRequest : HttpRequest {
	/// <summary>
	/// Posts the caller's data, merged onto the skip parameters, to pvp.php. On a failure outside
	/// maintenance, it resends the same data with the same delegates and one less retry. After the
	/// last failure it calls the error delegate and flags IlligalPvP.
	/// </summary>
	public PvpArenaRequest(Dictionary<string, string> data, SuccessDelegate successDelegate = null, ErrorDelegate errorDelegate = null, int retry = 10)
		: base(makeParam(data), successDelegate, errorDelegate)
	{
		// リトライに必要なパラメータを保存する
		retryArg = data;
		retryCount = retry;
	}

	public override string File { get { return "pvp.php"; } }

	/// <summary>
	/// リトライ回数
	/// </summary>
	private int retryCount;

	/// <summary>
	/// リトライに必要なパラメータ
	/// </summary>
	private Dictionary<string, string> retryArg;


	protected static Dictionary<string, string> makeParam(Dictionary<string, string> data)
	{
		Dictionary<string, string> param = WorldData.MakeSkipParam();
		if (data != null)
		{
			// Caller values overwrite any skip parameter with the same key.
			foreach (var item in data)
				param[item.Key] = item.Value;
		}
		return param;
	}


	protected override void success()
	{
		// Dropping the saved data means an error reported after success cannot trigger a retry.
		retryArg = null;    // 成功したのでパラメータのバックアップを削除する
		base.success();
	}


	protected override void error()
	{
		// エラーが発生したかつ リトライするパラメーターがセットされてれいる場合、リトライする
		if (!IsMaintenance && retryArg != null && 0 < retryArg.Count)
		{
			// With the default of 10, there are ten attempts in all, because the request that
			// brings the count to 0 does not resend.
			retryCount--;
			if (0 < retryCount)
			{
				new PvpArenaRequest(retryArg, successDelegate, errorDelegate, retryCount);  // 再接続
				return; // ここで抜ける
			}
		}
		base.error();	//  error Delegate を呼び出す
		
		// 不正な通信を検出_発見 通信エラー
		GameSystem.Instance.IsHttpFailed = GameSystem.HttpErrorCode.IlligalPvP;
		setErrorMsg();
	}
}
