/*
 * Sets up a bazaar stall that offers actions only on harvest days and turns the chosen action into
 * its label text. initialize looks up the bazaar drop entry at the item point. Whether Info holds
 * an entry then decides between taking, buying and putting.
 */
using UnityEngine;


/// <summary>
/// バザー
/// </summary>
public class ZoneBazaar : Zone
{
	//--------------------------------------------------------------------------------
	// 新しいイベント定義（ここから）
	//--------------------------------------------------------------------------------
	// バザーアクションマーカー
	protected override Transform		itemMarker				{get{return transform.Find( "1" );}}
	public override Transform			LookMarker				{get{return itemMarker;}}

	/// <summary>
	/// アクション種別を取得します
	/// </summary>
	/// <param name="humanData"></param>
	/// <returns></returns>

	public ActionType GetActionType(HumanData humanData)
	{
		// Outside a harvest day every person gets None.
		if ( WorldData.SaveData.Today.IsHarvestDay == true ) 
		{
			// With an item present, a shop man who is the player takes it, other shop men get
			// None, and anyone else buys; with no item, only a shop man can put one.
			if( Info != null )
			{
				// アイテムがある
				if( WorldData.Companys.Farmers.IsShopMan( humanData.ManId ) )
				{
					if( humanData.IsPlayer )
						return ActionType.Take;
				}
				else
				{
					return ActionType.Buy;
				}
			}
			else
			{
				// アイテムがない
				if( WorldData.Companys.Farmers.IsShopMan( humanData.ManId ) )
				{
					return ActionType.Put;
				}
			}
		}
		return ActionType.None;
	}

	public override string GetActionName( HumanData humanData ) 
	{
		switch( GetActionType( humanData ) )
		{
		case ActionType.Take:	return SystemTextExt.GetText( SystemText.ActionBazaarTake );
		case ActionType.Buy:	return SystemTextExt.GetText( SystemText.ActionBazaarBuy );
		case ActionType.Put:	return SystemTextExt.GetText( SystemText.ActionBazaarPut );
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

		// Info stays null when no bazaar drop is found at the marker, and GetActionType reads that
		// as an empty stall.
		Info = WorldData.DropData.Find( ItemPoint, DropData.Kind.Bazaar );
	}

	public enum ActionType 
	{
		None,
		Take,
		Buy,
		Put,
	}
}
