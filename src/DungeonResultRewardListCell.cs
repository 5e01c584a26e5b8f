/*
 * A list cell for one dungeon reward, drawn first as a closed box and then revealed. Initialize
 * stores the parent and the reward, fills the attached ArticleInfoDrawer, chooses an enemy-box or
 * treasure-box icon, and hides the item details. Open then shows the item icon, the count for
 * items, and a type badge and label. A click asks the parent panel to show the reward's details.
 */
using UnityEngine;
using System;

//=============================================================================
/// <summary>
/// ダンジョン戦利品リスト表示
/// </summary>
//=============================================================================
[RequireComponent( typeof(ArticleInfoDrawer) )]
public class DungeonResultRewardListCell : AbstractListCell
{
	#region Define
	#endregion

	#region SerializeField
	//
	public UITexture ItemIcon;
	public UISprite TreasureIcon;
	public UILabel NumLabel;
	public UISprite TypeIcon;
	public UILabel TypeLabel;
	/// <summary>
	/// Per Open, Mission1Color tints weapon and skill badges and Mission2Color tints mission-item
	/// badges.
	/// </summary>
	public Color32 Mission1Color = new Color32( 242, 194, 28, 255 ); // 未使用の色りセットしておく
	public Color32 Mission2Color = new Color32( 176, 214, 198, 255 ); // 未使用の色りセットしておく
	#endregion

	#region Variables
	//
	private DungeonResultRewardPanel parentPanel;
	//
	private RewardData reward;
	#endregion

	#region Mono
	#endregion

	#region public
	public void Initialize( DungeonResultRewardPanel parentPanel, RewardData reward )
	{
		// 
		this.parentPanel = parentPanel;
		//
		this.reward = reward;
		//--------------------------------------------------
		// 
		ArticleInfoDrawer drawer = GetComponent<ArticleInfoDrawer>();
		if( drawer != null ) { drawer.Initialize( reward.Type, reward.Id, reward.Num ); }
		//
		if( TreasureIcon != null )
		{
			switch( reward.TreasureType )
			{
			// Monster and IMU treasure types show the enemy box; every other type shows the
			// treasure box.
			case RewardData.TreasureTypes.Monster:case RewardData.TreasureTypes.Imu:TreasureIcon.spriteName = AtlasImageExt.GetName( AtlasImage.icon_enemybox ); break;
			default:TreasureIcon.spriteName = AtlasImageExt.GetName( AtlasImage.icon_treasurebox ); break;
			}
		}
		// The icon, count and type details stay hidden until Open reveals them.
		if( ItemIcon != null ) { ItemIcon.gameObject.SetActive( false ); }
		if( NumLabel != null ) { NumLabel.text = null; }
		if( TypeIcon != null ) { TypeIcon.gameObject.SetActive( false ); }
		if( TypeLabel != null ) { TypeLabel.text = null; }
	}
	//
	public void Open()
	{
		// 
		if( ItemIcon != null ){ ItemIcon.gameObject.SetActive( true ); }
		//
		if( TreasureIcon != null ){ TreasureIcon.gameObject.SetActive( false ); }
		//
		if( NumLabel != null ) if( ( ArticleType.Item == reward.Type )  ){ NumLabel.text = "" + reward.Num; }

		//-----
		// ミッションアイテム判定
		bool isMission = false;
		// An item counts as a mission item only if its master record exists with the Mission
		// attribute.
		if( ( ArticleType.Item == reward.Type ) )
		{
			MasterItem item = Master.GetItemRecord(reward.Id );
			if( item != null ) { if ( item.Attribute == ItemAttribute.Mission ) { isMission = true; } }
		}
		// The badge appears for mission items, weapons and skills; plain items leave it hidden.
		if( TypeIcon != null ) if( isMission || ( reward.Type  == ArticleType.Weapon ) || ( reward.Type  == ArticleType.Skill ) ) { TypeIcon.gameObject.SetActive( true ); TypeIcon.color = isMission ? ( Color )Mission2Color : ( Color )Mission1Color; }
		//--
		if( TypeLabel != null ) {
			string result = null;
			switch( reward.Type )
			{
			// A plain item and any type other than item, weapon or skill get a null label.
			case ArticleType.Item:if( isMission ){ result = SystemTextExt.GetText( SystemText.Special ); } break;
			case ArticleType.Weapon:result = SystemTextExt.GetText( SystemText.Weapon ); break;
			case ArticleType.Skill:result = SystemTextExt.GetText( SystemText.Skill ); break;
			}
			TypeLabel.text = result;
		}
	}
	//------------------------------------------------------------------
	/// <summary>
	/// クリック
	/// </summary>
	public override void OnClick()
	{
		base.OnClick();
		// parentPanel is set only by Initialize, so the cell must be initialized before it is
		// clicked.
		parentPanel.OpenRewardDetails( reward );
	}
	#endregion
}
