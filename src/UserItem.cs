/*
 * Holds one item stack: its ID, its count, and a repayment amount that records count changes so
 * they can be undone. Changes made through Count, resets and rollbacks set the changed flag, and
 * JsonValue clears it when the item is sent. The static IsEnableIncrease decides whether increases
 * are recorded too, and only items whose master is IsRollbackTarget record anything.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

/// <summary>アイテムデータ.</summary>
[Serializable]
public class UserItem : ISerializable {

	/// <summary>値取得(staticにするとシリアライズ時除外される).</summary>
	[NonSerialized]
	private static bool enableIncrease;

	/// <summary>アイテムID.</summary>
	private uint itemId;

	/// <summary>アイテム数.</summary>
	private int count;

	/// <summary>巻き戻し用サーバーロード時のアイテム数.</summary>
	private int repaymentCount;

	/// <summary>保存用フラグ.</summary>
	private bool changed;

	/// <summary>アイテムマスタ.</summary>
	[NonSerialized]
	private MasterItem masterItem;

	/// <summary>ロード用コンストラクタ.</summary>
	public UserItem(Dictionary<string, object> json)
	{
		changed = false;

		itemId = uint.Parse((string)json["item_id"]);
		count = int.Parse((string)json["count"]);
        // A reply without "repayment" starts with nothing to roll back.
        if(json.ContainsKey("repayment")) {
            repaymentCount = int.Parse((string)json["repayment"]);
        } else {
            repaymentCount = 0;
        }
	}

	/// <summary>Serializableの実装.</summary>
	public UserItem(SerializationInfo info, StreamingContext context)
	{
		changed = false;

		itemId = UnityUtility.GetSerializationInfoUInt32(info, "item_id");
		count = UnityUtility.GetSerializationInfoInt32(info, "count");
		repaymentCount = UnityUtility.GetSerializationInfoInt32(info, "repayment");
	}

	/// <summary>生成コンストラクタ.</summary>
	public UserItem(uint what, int count)
	{
		changed = true;

		itemId = what;
		this.count = count;
		repaymentCount = 0;
	}

	/// <summary>アイテム増加時の巻き戻し用される値に取得.</summary>
	/// <value>設定時回収動作を反転させる場合は真.</value>
	public static bool IsEnableIncrease { get { return enableIncrease; } set { enableIncrease = value; } }

	/// <summary>アイテムID.</summary>
	/// <value>値.</value>
	public uint ItemId { get { return itemId; } }

	/// <summary>アイテム個数.</summary>
	/// <value>値.</value>
	public int Count { get {
		return count;
	}
	set {
		changed = true;
		MasterItem tmp = null;
		// A decrease is always checked, an increase only while IsEnableIncrease is set. Setting
		// the same count records nothing.
		if(count > value) {
			tmp = MasterItem;
		} else if(count < value && UserItem.IsEnableIncrease) {
			tmp = MasterItem;
		}
		// repaymentCount gains the old count minus the new one. Going from 10 to 7 adds 3, which
		// RollbackRepaymentCount later adds back to reach 10 again; an increase from 7 to 12 adds
		// -5. An item with no master record records nothing.
		if(tmp != null && tmp.IsRollbackTarget) {
			// Rollback対象のマスタならRepayment処理
			repaymentCount += (count - value);
		}
		count = value; 
	} }

	/// <summary>ガチャチケット消費.</summary>
	/// <param name="used">使用数.</param>
	public void UseGachaTicket(int used)
	{
		// Removes the used tickets when fewer than the count are used. Otherwise, including when
		// used is 0 or less, the count becomes 0. This writes count directly, so neither the
		// changed flag nor repaymentCount is touched.
		if(used > 0 && count > used) {
			count -= used;
		} else {
			count = 0;
		}
	}

	/// <summary>巻き戻し用値.</summary>
	/// <value>値.</value>
	public int RepaymentCount { get {
		return repaymentCount;
	} }

	/// <summary>記録している以前の値を消す.</summary>
	/// <returns>記録していた場合は真.</returns>
	public bool ResetRepaymentCount()
	{
		if(repaymentCount != 0) {
			repaymentCount = 0;
			changed = true;

			return true;
		}

		return false;
	}

	/// <summary>巻き戻す.</summary>
	/// <returns>記録していた場合は真.</returns>
	public bool RollbackRepaymentCount()
	{
		if(repaymentCount != 0) {
			// Adds the recorded amount back, clamps the count at 0, then clears the amount. An
			// amount of 0 changes nothing and returns false.
			count += repaymentCount;
			if(count < 0) {
				count = 0;
			}
			repaymentCount = 0;
			changed = true;
		
			return true;
		}

		return false;
	}

	/// <summary>データが変化したかどうか.</summary>
	/// <value>変更されている場合は真.</value>
	public bool IsChanged { get { return changed; } }

	/// <summary>保存できなかった時の再保存用.</summary>
	public void RetrySaveMark()
	{
		changed = true;
	}

	/// <summary>使用可能かどうか.</summary>
	/// <returns>使用可能な場合は真.</returns>
	/// <value>値.</value>
	public bool IsRightToUse { get {
		// An item whose master requires a right is usable only when User.Right holds a record with
		// its ID. The match is on ItemId alone, not on the right's type.
		if(MasterItem.IsRightToUse && User.Right.FindIndex(r=>{return r.ItemId == itemId;}) < 0) {
			return false;
		}
		return true;
	} }

	/// <summary>Serializable実装.</summary>
	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		info.AddValue("item_id", itemId, typeof(uint));
		info.AddValue("count", count, typeof(int));
		info.AddValue("repayment", repaymentCount, typeof(int));
	}

	/// <summary>保存用Json.</summary>
	/// <value>JsonValue.</value>
	public Dictionary<string, object> JsonValue
	{
		get
		{
			var result = new Dictionary<string, object>();
			result.Add("item_id", itemId.ToString());
			result.Add("count", count.ToString());
			result.Add("repayment", repaymentCount.ToString());
			// Clearing the flag here marks the item as sent, which is why ItemJson needs no
			// separate clearing step.
			changed = false;

			return result;
		}
	}

	/// <summary>アイテムマスタを取得.</summary>
	/// <returns>アイテムマスタ.</returns>
	public MasterItem MasterItem { get {
		if(masterItem == null) {
			masterItem = Master.GetItemRecord(ItemId);
		}
		return masterItem;
	} }
}
