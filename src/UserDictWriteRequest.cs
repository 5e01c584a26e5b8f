/*
 * Writes dictionary entries through the "user_dict" accessor. The reply is merged into
 * User.DictItem by ItemId, the same way the read request does it.
 */
using System.Collections.Generic;
using Error = GameSystem.HttpErrorCode;

/// <summary>ユーザーデータ：図鑑書き込み.</summary>
public class UserDictWriteRequest : WriteRequest {

	/// <summary>書き込みコンストラクタ.</summary>
	public UserDictWriteRequest(Dictionary<string, object> json) : base(makeParam(User.GetName(User.Type.Dict), json))
	{
	}

	/// <summary>通信成功.</summary>
	protected override void success()
	{
		var list = User.DictItem != null ? new List<UserDict>(User.DictItem) : new List<UserDict>();
		foreach(string key in Response.Keys) {
			var json = (Dictionary<string, object>)Response[key];
			var add = new UserDict(json);

			if(add != null) {
				list.RemoveAll(d=>{return d.ItemId == add.ItemId;});
			}

			list.Add(add);
		}

		User.DictItem = list;

		base.success();
	}

	/// <summary>通信エラー.</summary>
	protected override void error()
	{
		base.error();
		// After the base handling, the failure is recorded as DictSaveFailed and setErrorMsg is
		// called.
		GameSystem.Instance.IsHttpFailed = Error.DictSaveFailed;
		setErrorMsg();
	}
}
