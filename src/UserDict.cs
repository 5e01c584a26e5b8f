/*
 * Records one discovered dictionary item: its ID, the discoverer's name and the find date stored
 * as an integer game date. It can be built from a server reply, from binary serialization, or new
 * for a discovery, and only the new form starts flagged as changed. Serialization stores just the
 * three data values, so changed restarts as false after loading, and the master record is looked
 * up again on first use.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

/// <summary>図鑑.</summary>
[Serializable]
public class UserDict : ISerializable {

	/// <summary>アイテムID.</summary>
	private uint itemId;

	/// <summary>発見者.</summary>
	private string name;

	/// <summary>発見日.</summary>
	private int findDate;

	/// <summary>Json保存フラグ.</summary>
	private bool changed;

	/// <summary>アイテムマスタ.</summary>
	[NonSerialized]
	private MasterItem masterItem;

	/// <summary>ロード用コンストラクタ.</summary>
	public UserDict(Dictionary<string, object> json)
	{
		changed = false;
		itemId = uint.Parse((string)json["item_id"]);
		name = (string)json["name"];
		findDate = int.Parse((string)json["find_date"]);
	}

	/// <summary>Serializableの実装.</summary>
	public UserDict(SerializationInfo info, StreamingContext context)
	{
		changed = false;
		itemId = UnityUtility.GetSerializationInfoUInt32(info, "item_id");
		name = (string)UnityUtility.GetSerializationInfoValue(info, "name", typeof(string));
		findDate = info.GetInt32("find_date");
	}

	/// <summary>生成コンストラクタ.</summary>
	/// <param name="what">アイテムID.</param>
	/// <param name="man">人物パラメータ.</param>
	public UserDict(uint what, HumanData man)
	{
		// A new discovery starts flagged as changed and takes today's game date.
		changed = true;
		itemId = what;
		name = man.FullName;
		findDate = WorldData.SaveData.Today.Value;
	}

	/// <summary>アイテムID.</summary>
	/// <value>値.</value>
	public uint ItemId { get { return itemId; } }

	/// <summary>発見者.</summary>
	/// <value>値.</value>
	public string Name { get { return name; } }

	/// <summary>発見日.</summary>
	/// <value>値.</value>
	public GameDate FindDate { get { return new GameDate(findDate); } }

	/// <summary>データが変化したかどうか.</summary>
	/// <value>変更されている場合は真.</value>
	public bool IsChanged { get { return changed; } }

	/// <summary>Serializable実装.</summary>
	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		info.AddValue("item_id", itemId, typeof(uint));
		info.AddValue("name", name, typeof(string));
		info.AddValue("find_date", findDate, typeof(int));
	}

	/// <summary>保存用Json.</summary>
	/// <value>JsonValue.</value>
	public Dictionary<string, object> JsonValue
	{
		get
		{
			// Reading JsonValue clears the changed flag, which marks the point at which the entry
			// counts as saved.
			changed = false;

			var result = new Dictionary<string, object>();
			result.Add("item_id", itemId.ToString());
			result.Add("name", name);
			result.Add("find_date", findDate.ToString());

			return result;
		}
	}

	/// <summary>アイテムマスタを取得.</summary>
	/// <returns>アイテムマスタ.</returns>
	/// <value>値.</value>
	public MasterItem MasterItem { get {
		// The record is looked up once and cached. If the lookup gives null, it is repeated on
		// each read.
		if(masterItem == null) {
			masterItem = Master.GetItemRecord(ItemId);
		}
		return masterItem;
	} }
}
