/*
 * Reads the player's items through the "user_item" accessor and merges the reply into User.Item by
 * ItemId, with each reply entry either replacing an entry or being appended. Once the new list is
 * assigned, the player's bag cache is refreshed if player data exists.
 */
using System;
using System.Collections.Generic;

/// <summary>アイテムデータ.</summary>
public class UserItemRequest : UserRequest {

	/// <summary>読み取りコンストラクタ.</summary>
	public UserItemRequest() : base(makeParam(User.GetName(User.Type.Item), getCashDate))
	{
	}

	/// <summary>アイテムマスタの初期日付.</summary>
	/// <value>値.</value>
	private static string getCashDate { get { return Master.InitialDate; } }

	/// <summary>通信成功.</summary>
	protected override void success()
	{
		// Merging into a copy means User.Item is replaced in a single assignment, after all reply
		// entries have been parsed.
		var list = User.Item != null ? new List<UserItem>(User.Item) : new List<UserItem>();
		foreach(string key in Response.Keys) {
			var json = (Dictionary<string, object>)Response[key];
			var add = new UserItem(json);

			if(add != null) {
				list.RemoveAll(d=>{return d.ItemId == add.ItemId;});
			}

			list.Add(add);
		}

		User.Item = list;
        {
			var player = WorldData.PlayerData;
			if(player != null) {
				player.RefreshBagCache(false);
			}
		}

		base.success();
	}

	/// <summary>通信エラー.</summary>
	protected override void error()
	{
		base.error();
	}
}
