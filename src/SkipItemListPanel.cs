/*
 * Lists the Skip-type items in the bag and uses the chosen one. Initialize sets up the base list
 * with a Skip-type filter, itemUsed as the use callback and a help text built from the recovery
 * interval, then triggers the recover tutorial panel; getItemList supplies the items sorted by Id.
 */
using System;
using System.Collections.Generic;

/**
 * 体力回復アイテムの一覧パネル.
 */
public class SkipItemListPanel : ItemSelectListPanel
{
	protected override List<ItemData> getItemList()
	{
		List<ItemData> itemDatas = playerData.FindBagItemList(f =>
		{
			return (f.Type == ItemType.Skip);
		});

		if (itemDatas != null)
		{
			// Ordered by Id so the list order stays the same between openings regardless of bag
			// order.
			itemDatas.Sort((x, y) => (int)(x.Id - y.Id));
			return itemDatas;
		}

		return null;
	}

	public void Initialize(AbstractPanel.CloseDelegate closeDelegate = null)
	{
		// The recovery interval in minutes fills the help text's format placeholder.
		string helpMessage = string.Format(SystemTextExt.GetText(SystemText.SkipItemListMessage ), AccountData.RicoverIntervalMin );

		Initialize(FilterChangeMode.Item, f =>
		{
			return f.Type == ItemType.Skip;
		}, itemUsed, true, SystemTextExt.GetText(SystemText.TitleSkipCharge), helpMessage, 103u, closeDelegate);

		// Runs after Initialize so the tutorial appears over the fully set-up list panel.
		WorldData.TutorialInfo.Panel( WorldData.PlayerData, TutorialData.ID.RecoverSkip );
	}

	protected void itemUsed(ItemData item)
	{
		// Called back by the base panel when an item is chosen; the item is consumed through the
		// player's UseItem.
		playerData.UseItem(item.Item);
	}
}
