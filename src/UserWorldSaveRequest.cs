/// <summary>
/// ワールドセーブ通信処理
/// Param
///		savedata	: セーブデータ
/// </summary>
public class UserWorldSaveRequest : SaveRequest {


	public	UserWorldSaveRequest(string world) : base(SaveRequest.makeParam(world)) {}


	protected override void success() {
		// Enumerating Keys throws if there is no Response, even though the loop body is empty.
		foreach(string key in Response.Keys) {
		}

		base.success();
	}


	protected override void error() {
		base.error();	//  error Delegate を呼び出す
		
		// 不正な通信を検出_発見 通信エラー
		GameSystem.Instance.IsHttpFailed = GameSystem.HttpErrorCode.WorldSaveFailed;
		setErrorMsg();
	}
}
