/// <summary>
/// 各所でスキップセーブ(HTTP無限ループ)には必ず skip.php につなぎに行く。
/// そのときの専用クラス
/// 追加で phpのパラメータをいれたら、クラスの各メソッドにも追加する
/// </summary>
public class SaveSkipRequest : HttpRequest
{
	/// <summary>
	/// Sends only the skip parameters to skip.php.
	/// </summary>
	public	SaveSkipRequest(SuccessDelegate successDelegate, ErrorDelegate errorDelegate) : base(makeBase(), successDelegate, errorDelegate)
	{ }

	public	override	string File { get{return "skip.php";} }


	private	static	System.Collections.Generic.Dictionary<string, string> makeBase()
	{
		return WorldData.MakeSkipParam();
	}


	protected override void success()
	{
		base.success();
	}


	protected override void error()
	{
		// The error delegate runs first, then the SkipSaveFailed code and the error message are
		// set. There is no retry.
		base.error();	//  error Delegate を呼び出す
		
		// 不正な通信を検出_発見 通信エラー
		GameSystem.Instance.IsHttpFailed = GameSystem.HttpErrorCode.SkipSaveFailed;
		setErrorMsg();
	}
}
