/*
 * Works out once which homes the room list offers. In an entrance area, it takes the areas
 * adjoining the current area, keeps only home areas, and caches them in targetHouses.
 */
using UnityEngine;
using System.Collections.Generic;

// 部屋リストのゾーンを制御.
public class ZoneRoomList : ZoneDoorPlate
{
	// 帰ることができる家を設定.
	public override AreaName[]	TargetHouses
	{
		get
		{
			// The cache fills only in an entrance area with a non-null adjoining list; otherwise
			// it stays null and is recomputed on each get.
			if (this.targetHouses == null)
			{
				AreaName	areaName	= WorldData.LoadCurrentAreaName;
				if (AreaData.IsEntranceArea(areaName))
				{	// エントランスの時.
					AreaName[]	houses	= LinkAreaData.GetAdjoin(areaName);
					if (houses != null)
					{
						List<AreaName>	homes	= new List<AreaName>(houses);
						// 自分の家のゾーンを検索.
						for (int i = homes.Count - 1; i >= 0; i--)
						{
							AreaName	temp	= homes[i];
							// Iterating backward keeps the removals from shifting entries that are
							// still to be checked.
							if (!AreaData.IsHomeArea(temp))
							{
								homes.Remove(temp);
							}
						}
						this.targetHouses	= homes.ToArray();
					}
				}
			}
			return this.targetHouses;
		}
    }
}
