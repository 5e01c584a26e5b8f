/*
 * Sends a premium ticket purchase (ticket id and count) to premium.php. If the request fails
 * outside maintenance, error starts a new request with the same arguments and one less retry. When
 * the retries run out, it reports PremiumFailed and sets the error message.
 */
using System.Collections.Generic;

/// <summary>
/// プレミアムパック購入通信
/// </summary>
public class PremiumRequest : HttpRequest
{
	public	PremiumRequest(uint what, int count, int retry = 10) : base(makeBase(what, count), null, null)
	{
		retryCount = retry;
		retryArgWhat = what;
		retryArgCount = count;
	}

	public	override	string File { get { return "premium.php"; } }

	private	static	Dictionary<string, string> makeBase(uint what, int count)
	{
		// dicParam is static and is replaced on every call, so it always holds the parameters of
		// the most recent request.
		dicParam = WorldData.MakeSkipParam();
		dicParam["premium_ticket"] = what.ToString();
		dicParam["premium_count"] = count.ToString();
		return dicParam;
	}

	protected override void success()
	{
		// Zeroing the count stops any later error call from retrying.
		retryArgCount = 0;	// 成功したのでパラメータのバックアップを削除する
		base.success();
	}

	protected override void error()
	{
		// エラーが発生したかつ リトライするパラメーターがセットされてれいる場合、リトライする
		if (!IsMaintenance && (0 < retryArgCount))
		{
			// With the default of 10, the decrements go 9, 8 and so on down to 0. That makes ten
			// attempts in all before the failure is reported.
			retryCount--;
			if (0 < retryCount)
			{
				new PremiumRequest(retryArgWhat, retryArgCount, retryCount);  // 再接続
				return;
			}
		}
		base.error();

		// 不正な通信を検出_発見 通信エラー
		GameSystem.Instance.IsHttpFailed = GameSystem.HttpErrorCode.PremiumFailed;
		setErrorMsg();
	}

	/// <summary>
	/// リトライ回数
	/// </summary>
	private int retryCount;
	/// <summary>
	/// リトライに必要なパラメータ
	/// </summary>
	private uint retryArgWhat;
	private int retryArgCount;

	static	Dictionary<string, string> dicParam;
}
