/*
 * Picks the granary action for a human and turns it into its label. Only a human in farmer costume
 * gets an action: taking wheat seed on a wheat planting day during daytime, and delivering wheat
 * at any other time.
 */
using UnityEngine;

// 穀物物入れのゾーンを制御.
public class ZoneGranary : Zone
{
	// 行動タイプ.
	public enum ActionType
	{
		None = 0,
		TakeWheatSeed,			// 小麦の種をとる.
		DeliveryWheat,			// 収穫した小麦をおさめる.
	};

	// 行動タイプを取得.
	public ActionType GetActionType(HumanData humanData)
	{
		if (humanData.IsFarmerCostume)
		{	// 農家の衣装の時だけ.
			if (WorldData.SaveData.Today.IsWheatPlantDay && !WorldData.SaveData.Today.IsNight)
			{	// 小麦を植える日で、昼.
				return ActionType.TakeWheatSeed;
			}
			else
			{
				// Covers every other time in costume, including the night of a planting day.
				return ActionType.DeliveryWheat;
			}
		}
		return ActionType.None;
	}

	// 行動名を取得.
	public override string GetActionName(HumanData humanData)
	{
		switch (this.GetActionType(humanData))
		{
			case ActionType.TakeWheatSeed:
				return SystemTextExt.GetText(SystemText.ActionTakeWheatSeed);
			case ActionType.DeliveryWheat:
				return SystemTextExt.GetText(SystemText.ActionDeliveryWheat);
		}
		return null;
	}
}
