/*
 * Sends the current and new boost end dates to boost.php. On success, a returned boost_limit_date
 * is passed to WorldData.InitBoostCom.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
///ブースト状態設定HTTPリクエスト.
/// prm_data = {
///		"trigger":"",
///		”transactionId”=""
///		"user_id" : "ユーザーID",(ulong)
///		"save_code" : "セーブコード",(string)
///		"auth_key" : "認証キー",(string)
///		”now_boost” : (GameSystem.Date2String(日付))
///		”new_boost” : (GameSystem.Date2String(日付))
///	}
///	
///	return = {
///		"status" : ステータス,(bool)
///		"start_boost" : 開始した時刻,(string)
///		"end_boost" : 終了した時刻,(string)
/// }
/// </summary>
public class BoostRequest : HttpRequest
{
	public override string File { get { return "boost.php"; } }
	public BoostRequest(System.DateTime nowEnd, System.DateTime nextEnd)
		: base(makeParam(nowEnd, nextEnd)) {}

	/// <summary>
	/// Starts from WorldData.MakeSkipParam and adds both dates formatted by GameSystem.Date2String;
	/// the constructor hands the dictionary to the base request.
	/// </summary>
	protected static Dictionary<string, string> makeParam(System.DateTime nowEnd, System.DateTime nextEnd)
	{
		Dictionary<string, string> param = WorldData.MakeSkipParam();

        param[ "now_boost"  ] = GameSystem.Date2String(nowEnd);
        param[ "new_boost"  ] = GameSystem.Date2String(nextEnd);
		return param;
	}

	protected override void success()
	{
		string limit_key = "boost_limit_date";
		if(Response.ContainsKey(limit_key))
		{
			WorldData.InitBoostCom((string)Response[limit_key]);
		}
		else
		{
			foreach(string key in Response.Keys)
			{
				Dictionary<string,object> result = (Dictionary<string,object>)Response[key];
				foreach(string ikey in result.Keys)
				{
				}
			}
		}
		base.success();
	}

	/// <summary>
	/// base.error runs first, then the BoostSaveFailed code is set, and only then does setErrorMsg
	/// run.
	/// </summary>
	protected override void error()
	{
		base.error();
		GameSystem.Instance.IsHttpFailed = GameSystem.HttpErrorCode.BoostSaveFailed;
		setErrorMsg();
	}
	
}
