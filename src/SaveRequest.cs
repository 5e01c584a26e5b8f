/*
 * Abstract base for posting save data, under the "savedata" key on top of the skip parameters, to
 * save2.php with no delegates. Subclasses build their arguments with makeParam and handle the
 * results by overriding.
 */
using System.Collections.Generic;

/// <summary>
/// ワールドセーブ通信処理 抽象クラス
/// 必要なパラメーターを入れて通信する。
/// 必要なパラメーターは各継承クラスで管理
/// </summary>
public abstract class SaveRequest : HttpRequest
{

	public	SaveRequest(Dictionary<string, string> arg) : base(arg, null, null)
	{
	}

	public	override	string File { get{return "save2.php";} }

	protected static Dictionary<string, string> makeParam(string saveData)
	{
		Dictionary<string, string>	param		= WorldData.MakeSkipParam();

		param["savedata"]						= saveData;

		return param;
	}
}
