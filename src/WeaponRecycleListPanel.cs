/*
 * Recycle screen built on WeaponChangeListPanel: it keeps only recyclable weapons, shows how much
 * of a fixed currency item the player holds, and opens a confirmation panel when a weapon is
 * selected. Confirming runs weaponRecycleStart, which removes the weapon, grants its Point in
 * currency, opens the item-get panel and refreshes the label and list. Animals are paused in Shop
 * mode by Initialize and resumed in Close.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 武器精錬の武器リストパネル
/// </summary>
public class WeaponRecycleListPanel : WeaponChangeListPanel
{
	//==================================================================
	// 変数(SerializeField)
	//==================================================================
	public	UILabel			CurrencyLabel;

	//==================================================================
	// 変数
	//==================================================================
	private	MasterItem	cashCurrencyItem	= null;
	private	GameObject	confirmPanel		= null;

	//==================================================================
	// プロパティ
	//==================================================================
	private	uint	currencyId		{ get { return 3202u; } }
	private	int		currencyCount	{ get { return playerData.CountItem( currencyId ); } }

	private	MasterItem	currencyItem
	{
		get
		{
			// The master record is fetched on first use and cached.
			if ( cashCurrencyItem == null )
			{
				cashCurrencyItem	= Master.GetItemRecord( currencyId );
			}
			return	cashCurrencyItem;
		}
	}

	private	string	currencyName	{ get { return currencyItem != null ? currencyItem.Name : null; } }

	//==================================================================
	// 機能(static)
	//==================================================================

	//==================================================================
	// 機能
	//==================================================================
	public	void	Initialize( CloseDelegate closeDelegate = null )
	{
		// Paired with the resume in Close.
		WorldData.PauseAllAnimals(WorldData.PauseMode.Shop);
		Initialize( WeaponData.None, SystemText.WeaponRecycle.GetText(), null, closeDelegate );
		updateCurrency();
	}

	protected	override	void	addMaskCollider()
	{
		addMaskColliderWhite( null );
	}

	public	override	void	Close()
	{
		WorldData.ResumeAllAnimals(WorldData.PauseMode.Shop);
		base.Close();
	}

	/// <summary>
	/// 通貨情報を更新する
	/// </summary>
	private	void	updateCurrency()
	{
		if ( CurrencyLabel != null )
		{
			CurrencyLabel.text	= string.Format( SystemText.HaveCurrencyFormat.GetText(), currencyName, currencyCount );
		}
	}

	/// <summary>
	/// 所有している武器リストを取得する
	/// </summary>
	protected	override	List<WeaponData>	getWeaponList()
	{
		var	list	= base.getWeaponList();
		if ( list != null && list.Count > 0 )
		{
			// May leave an empty list, which is returned as it is.
			list.RemoveAll( f => f.IsCanRecycle == false );
			return	list;
		}
		return	null;
	}

	/// <summary>
	/// 項目が選択された時
	/// </summary>
	public	override	void	SelectCell( WeaponListCell cell )
	{
		selectedCell	= cell;
		// A confirm panel is opened only while none is held.
		if ( confirmPanel == null )
		{
			confirmPanel	= Root.AddWeaponRecycleConfirmPanel( cell.Data, currencyItem, weaponRecycleStart );
		}
	}

	private	void	weaponRecycleStart( WeaponData weapon )
	{
		if ( weapon.IsExist )
		{
			// The weapon's Point, cast to int, becomes the currency amount; it is built before the
			// weapon is removed, then added to the player and reported.
			var	point	= new ItemData( currencyId, (int)weapon.Point );

			playerData.RemoveWeapon( weapon.WeaponId );
			playerData.AddItem( point );
			ValbenixKPI.SendRecycle( weapon.WeaponId, point );

			Root.AddItemGetPanel( point, null );

			// The label and list are refreshed so the new count shows and the recycled weapon
			// disappears.
			updateCurrency();
			RefleshCellList();
		}
	}
}
