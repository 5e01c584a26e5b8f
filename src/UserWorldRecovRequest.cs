/// <summary>
/// ワールド復元通信処理
/// </summary>
public class UserWorldRecovRequest : RecovRequest
{

	public	UserWorldRecovRequest(SuccessDelegate successDelegate, ErrorDelegate errorDelegate) : base(RecovRequest.makeParam(), successDelegate, errorDelegate)
	{
	}


	protected override void success()
	{
		// If restoring the world from the response fails, the error delegate runs and the method
		// returns. The safe-save cleanup and the later resets are then skipped.
		if(	!GameSystem.Instance.FileManager.RecoverWorldFromServer(	Response	)	)
		{
			base.error();	//  error Delegate を呼び出す
			return ;
		}
		foreach(string key in Response.Keys)
		{
		}

		// データロードに成功したら強制救助中断
		FileSystem.CleanSafeSave();

		// The success delegate runs before the PvP data and the server save state are reset.
		base.success();

		UserArenaData.CancelPVP();	// ゲスト時の戦闘情報は全て消去

		GameSystem.Instance.ResetServerSaveCondition();
	}


	protected override void error()
	{
		base.error();	//  error Delegate を呼び出す
	}

}
