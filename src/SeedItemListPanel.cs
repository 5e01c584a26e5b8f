/*
 * Lists the seed items in the bag that can be planted in one kind of garden. Initialize picks the
 * title from the raw garden type but stores its Kind(), and getItemList later uses that stored
 * kind to keep only seeds whose crop can be planted there.
 */
using System;
using System.Collections.Generic;

/**
 * 種の一覧パネル.
 */
public class SeedItemListPanel : ItemSelectListPanel
{
	GardenType type;

	public void Initialize(GardenType type, ItemSelectListPanel.UseDelegate useDelegate)
	{
		this.type = type.Kind();	// 庭/アンチの種類に置き換える.

		string baseTitle;
		// The title check uses the raw parameter, not the converted this.type, so only
		// GardenType.Garden itself gets the garden title.
		if (type == GardenType.Garden)
		{
			baseTitle = SystemTextExt.GetText(SystemText.GardenSeedSelectTitle);
		}
		else
		{
			baseTitle = SystemTextExt.GetText(SystemText.TitleSeedSelect);
		}

		Initialize(FilterChangeMode.Item, null, useDelegate, true, baseTitle, null, 3u);
	}

	protected override List<ItemData> getItemList()
	{
		// まずは一覧を取得.
		List<ItemData> itemDatas = playerData.FindBagItemList(f =>
		{
			return (f.Type == ItemType.Seed);
		});

		if (itemDatas != null)
		{
			List<ItemData> resultDatas = new List<ItemData>();

			foreach (ItemData itemData in itemDatas)
			{
				// A seed's EffectValue is its crop Id; the step-1 crop record supplies the garden
				// type to match.
				uint cropId = (uint)itemData.EffectValue;
				uint cropStep = 1;

				MasterCrop crop = Master.GetCropRecord(cropId, cropStep);
				// Seeds with no crop record for that Id and step are left out of the list.
				if (crop != null)
				{
					if (GardenData.IsPlantType(crop.GardenType, this.type))
					{
						resultDatas.Add(itemData);
					}
				}
			}

			return resultDatas;
		}

		// Null comes back only when the bag lookup itself returned null; no matching seeds gives
		// an empty list.
		return null;
	}
}
