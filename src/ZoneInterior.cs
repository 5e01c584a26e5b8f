/*
 * Controls a spot where interior items are placed or taken. The zone tag maps to an interior
 * category, and that category decides which items fit. For the player, GetActionType offers Pickup
 * when something is already here, else Store when premium or arrived home. initialize finds the
 * item at marker "1" and, if there is none, moves an item recorded at old marker "0" to the new
 * point.
 */
using UnityEngine;

// インテリアゾーン.
public class ZoneInterior : Zone
{
	// 行動タイプ.
	public enum ActionType
	{
		None = 0,
		Store,				// しまう.
		Pickup,				// とる.
	};

    // インテリアアイテム位置.
    protected override Transform itemMarker
    {
        // Current item position is the child named "1"; the older position is the child named "0".
        get { return transform.Find("1"); }
    }
    // インテリアアイテム位置(旧).
    protected override Transform itemOldMarker
    {
        get { return transform.Find("0"); }
    }

	// 参照目標位置.
	public override Transform	LookMarker
	{
		get { return itemMarker; }
	}

	// ゾーンのタイプを元に置けるインテリアタイプを取得.
	MasterInterior.Category getCategory()
	{
		// Unlisted tags give None, which blocks storing anything here.
		switch (this.Tag)
		{
			case WorldData.Tag.InteriorWall:
				return MasterInterior.Category.Wall;
			case WorldData.Tag.InteriorPlant:
				return MasterInterior.Category.Plant;
			case WorldData.Tag.InteriorWindow:
				return MasterInterior.Category.Window;
			case WorldData.Tag.InteriorMantlepiece:
				return MasterInterior.Category.Mantlepiece;
			case WorldData.Tag.InteriorTabletop:
				return MasterInterior.Category.Tabletop;
			default:
				return MasterInterior.Category.None;
		}
	}

	// 配置できるインテリアアイテムかどうか.
	public bool CheckInteriorItemType(ItemData what)
	{
		// An item fits only if it is interior, the zone has a category, and its master record has
		// the same interior type.
		if (what.IsInterior)
		{
			MasterInterior.Category	category	= this.getCategory();
			if (category != MasterInterior.Category.None)
			{
				MasterInterior	record	= Master.GetInteriorRecord(what.Id);
				if (record != null && category == record.InteriorType)
				{
					return true;
				}
			}
		}
		return false;
	}

	// プレイヤーの持っているインテリアアイテムがこのゾーンに対応しているかどうか.
	public bool	IsMatchHandInterior(HumanData humanData)
	{
		// Same test applied to the hand item, and only for the player; every other human gets
		// false.
		if (humanData.IsPlayer)
		{
			ItemData	hand	= humanData.HandItem;
			if (hand.IsExist && hand.IsInterior)
			{
				MasterInterior.Category	category	= this.getCategory();
				if (category != MasterInterior.Category.None)
				{
					MasterInterior	record	= Master.GetInteriorRecord(hand.Id);
					if (record != null && category == record.InteriorType)
					{
						return true;
					}
				}
			}
		}
		return false;
	}

	// 行動タイプを取得.
	public ActionType GetActionType(HumanData humanData)
	{
		if (humanData.IsPlayer)
		{
			if (this.Info != null)
			{
				// An item already placed here makes Pickup win over Store.
				if (this.Info.Item.IsExist)
				{	// アイテムが置かれている.
					return ActionType.Pickup;
				}
			}
			if (this.getCategory() != MasterInterior.Category.None)
			{
				// Storing needs either premium or the player having arrived home.
				if (PremiumData.IsPremium || humanData.IsArrivedHome)
				{	// お家に到着しているので、持っているインテリアアイテムを配置できる.
					return ActionType.Store;
				}
			}
		}
		return ActionType.None;
	}

	// 行動名を取得.
	public override string GetActionName(HumanData humanData)
	{
		var actionType	= this.GetActionType(humanData);
		if (actionType != ActionType.None)
		{
			// The tag picks the wording for store or pickup. Unlisted tags use the generic labels,
			// and None falls to the base name.
			switch (this.Tag)
			{
				case WorldData.Tag.InteriorWall:
					return (actionType == ActionType.Store) ?
						SystemTextExt.GetText(SystemText.ActionInteriorWallStore)
						: SystemTextExt.GetText(SystemText.ActionInteriorWallPickup);
				case WorldData.Tag.InteriorPlant:
					return (actionType == ActionType.Store) ?
						SystemTextExt.GetText(SystemText.ActionInteriorPlantStore)
						: SystemTextExt.GetText(SystemText.ActionInteriorPlantPickup);
				case WorldData.Tag.InteriorWindow:
					return (actionType == ActionType.Store) ?
						SystemTextExt.GetText(SystemText.ActionInteriorWindowStore)
						: SystemTextExt.GetText(SystemText.ActionInteriorWindowPickup);
				case WorldData.Tag.InteriorMantlepiece:
					return (actionType == ActionType.Store) ?
						SystemTextExt.GetText(SystemText.ActionInteriorMantlepieceStore)
						: SystemTextExt.GetText(SystemText.ActionInteriorMantlepiecePickup);
				case WorldData.Tag.InteriorTabletop:
					return (actionType == ActionType.Store) ?
						SystemTextExt.GetText(SystemText.ActionInteriorTabletopStore)
						: SystemTextExt.GetText(SystemText.ActionInteriorTabletopPickup);
				default:
					switch (actionType)
					{
						case ActionType.Store:
							return SystemTextExt.GetText(SystemText.ActionInteriorStore);
						case ActionType.Pickup:
							return SystemTextExt.GetText(SystemText.ActionInteriorPickup);
					}
					break;
			}
		}
		return base.GetActionName(humanData);
	}

	protected override void initialize()
	{
		base.initialize();
		
		// インテリア位置情報を取得.
		this.Info	= WorldData.DropData.Find(this.ItemPoint, DropData.Kind.Interior);
		// The old point is searched only when nothing is found at the new point and the old marker
		// exists.
		if (this.Info == null && this.itemOldMarker != null)
		{
			DropData.DropInfo	info	= WorldData.DropData.Find(this.ItemOldPoint, DropData.Kind.Interior);
			if (info != null)
			{
				uint		itemId	= info.ItemId;
				// After a successful move, the lookup is repeated so Info refers to the item at
				// its new point.
				if (WorldData.DropData.RescuePointInterior(itemId, this.ItemOldPoint, this.ItemPoint))
				{	// インテリア情報を再度、検索.
					this.Info	= WorldData.DropData.Find(this.ItemPoint, DropData.Kind.Interior);
				}
			}
		}
	}
}
