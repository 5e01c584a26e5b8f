/*
 * Reads the player's dictionary entries through the "user_dict" accessor, passing
 * Master.InitialDate. On success, each reply entry replaces the local entry with the same ItemId
 * or is appended. The merged copy is then assigned to User.DictItem in one step.
 */
using System;
using System.Collections.Generic;

/// <summary>図鑑.</summary>
public class UserDictRequest : UserRequest {

	/// <summary>読み取りコンストラクタ.</summary>
	public UserDictRequest() : base(makeParam(User.GetName(User.Type.Dict), getCashDate))
	{
	}

	/// <summary>アイテムマスタの初期日付.</summary>
	/// <value>値.</value>
	private static string getCashDate { get { return Master.InitialDate; } }

	/// <summary>通信成功.</summary>
	protected override void success()
	{
		// Works on a copy so that User.DictItem is replaced whole instead of being changed while
		// the merge runs.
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
	}
}
