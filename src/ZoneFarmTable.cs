/*
 * Wheat table zone that picks an action from the calendar day, the person's costume and whether a
 * drop entry sits at its marker. On crop days initialize looks for a delivery entry, and on plant
 * days it looks for a seed entry. Info therefore stands for a different kind of item on each day.
 */
using UnityEngine;

/// <summary>
/// 麦畑の置台
/// </summary>
public class ZoneFarmTable : Zone
{
	//--------------------------------------------------------------------------------
	// 新しいイベント定義（ここから）
	//--------------------------------------------------------------------------------
	// 置台アクションマーカー
	protected override Transform		itemMarker				{get{return transform.Find( "1" );}}

	/// <summary>
	/// アクション種別を取得します
	/// </summary>
	/// <param name="humanData"></param>
	/// <returns></returns>

	public ActionType GetActionType(HumanData humanData)
	{
		// Crop day: farmer-costumed people take a delivered item, and others deliver to an empty
		// table in the daytime. Plant day: farmers put seed on an empty table in the daytime, and
		// others buy seed that is already there.
		if( WorldData.SaveData.Today.IsWheatCropDay == true ) {
			if( humanData.IsFarmerCostume ) {
				// 収穫日
				if( Info != null ) {
					return ActionType.TakeWheat;
				}
			} else {
				// 収穫日
				if( Info == null && WorldData.SaveData.Today.IsNight == false ) {
					return ActionType.DeliveryWheat;
				}
			}
		} else if( WorldData.SaveData.Today.IsWheatPlantDay == true ) {
			if( humanData.IsFarmerCostume ) {
				// 種まき日
				if( Info == null && WorldData.SaveData.Today.IsNight == false ) {
					return ActionType.PutWheatSeed;
				}
			} else {
				// 種まき日
				if( Info != null ) {
					return ActionType.BuyWheatSeed;
				}
			}
		}
		return ActionType.None;
	}

	public override string GetActionName( HumanData humanData ) 
	{
		switch( GetActionType( humanData ) )
		{
		case ActionType.TakeWheat:		return SystemTextExt.GetText( SystemText.ActionTakeWheat );
		case ActionType.DeliveryWheat:	return SystemTextExt.GetText( SystemText.ActionDeliveryWheat );
		case ActionType.BuyWheatSeed:	return SystemTextExt.GetText( SystemText.ActionBuyWheatSeed );
		case ActionType.PutWheatSeed:	return SystemTextExt.GetText( SystemText.ActionPutWheatSeed );
		}
		return null;
	}

	//--------------------------------------------------------------------------------
	// Zoneイベント
	//--------------------------------------------------------------------------------

	/// <summary>
	/// 初期化
	/// </summary>
	protected override void initialize()
	{
		base.initialize();

		if( WorldData.SaveData.Today.IsWheatCropDay == true ) {
			// Info is left as it was on days that are neither crop nor plant days.
			Info = WorldData.DropData.Find( ItemPoint, DropData.Kind.Delivery );
		} else if( WorldData.SaveData.Today.IsWheatPlantDay == true ) {
			Info = WorldData.DropData.Find( ItemPoint, DropData.Kind.Seed );
		}
	}

	public enum ActionType 
	{
		None,
		TakeWheat,
		DeliveryWheat,
		BuyWheatSeed,
		PutWheatSeed,
	}
}
