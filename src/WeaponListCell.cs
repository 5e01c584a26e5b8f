/*
 * List cell for one owned weapon: it stores the WeaponData, tints its button, fills its
 * WeaponInfoDrawer and forwards clicks to its WeaponListPanel. Initialize must run with an
 * existing weapon before OnClick, as parentPanel is set only then.
 */
using UnityEngine;

public class WeaponListCell : AbstractListCell
{
	//==================================================================
	// 変数
	//==================================================================
	private	WeaponListPanel	parentPanel;
	private	WeaponInfoDrawer	infoDrawer;
	private	GameObject		detailsPanel;

	//==================================================================
	// プロパティ
	//==================================================================
	public	WeaponData	Data	{ get; set; }

	//==================================================================
	// 機能
	//==================================================================
	public	void	Initialize( WeaponListPanel parentPanel, WeaponData weapon )
	{
		if ( weapon.IsExist )
		{
			this.parentPanel	= parentPanel;

			Data	= weapon;

			var	color	= Color.white;
			// Default-marked weapons get the slot cell color; all others are white.
			if ( weapon.DefaultMark )
			{
				color	= AbstractRoot.CharacterSlotCellColor;
			}
			NGUIUtility.UIButtonChangeColor( gameObject, color, true );

			infoDrawer	= GetComponent<WeaponInfoDrawer>();
			if ( infoDrawer != null )
			{
				infoDrawer.Initialize( weapon );
			}
		}
	}

	public	override	void	OnClick()
	{
		base.OnClick();
		parentPanel.SelectCell( this );
	}

	/// <summary>
	/// [詳細]ボタンが押された時
	/// </summary>
	public	void	DetailsButtonClick()
	{
		// Opens a details panel only while no reference is held; OnClick is passed along as the
		// callback.
		if ( detailsPanel == null )
		{
			var	itemName	= SystemText.Weapon.GetText() + SystemText.Description.GetText();
			detailsPanel	= Root.AddItemDetailsPanel( Data.WeaponId, ArticleType.Weapon, 1, itemName, null, OnClick );
			playSE( "se_ok" );
		}
	}
}
