/*
 * Confirms recycling one weapon into a currency item: Initialize stores the weapon, currency and
 * callback, fills the WeaponInfoDrawer, and shows either the amount to be received or a warning,
 * enabling the decision button only when recycling is allowed. DecisionButtonClick checks the same
 * condition again, hands the weapon to the callback and closes.
 */
using UnityEngine;

/// <summary>
/// [武器]精錬の確認パネル
/// </summary>
[RequireComponent( typeof ( WeaponInfoDrawer ) )]
public class WeaponRecycleConfirmPanel : AbstractPanel
{
	//==================================================================
	// 変数(SerializeField)
	//==================================================================
	public	UIButton			DecisionButton;
	public	UILabel				MessageLabel;

	//==================================================================
	// 変数
	//==================================================================
	protected	DecisionDelegate	decisionDelegate;
	private		WeaponData			weapon;
	private		MasterItem			currency;

	//==================================================================
	// プロパティ
	//==================================================================
	private	bool	IsCanRecycle
	{
		get
		{
			// Allowed only for an existing, recyclable, unequipped weapon whose Point of currency
			// would not hit the player's stack limit.
			if ( weapon.IsExist && weapon.IsCanRecycle && weapon.IsEquipped == false
				 && playerData.IsLimitStackItem( currency.Id, (int)weapon.Point ) == false )
			{
				return	true;
			}
			return	false;
		}
	}

	//==================================================================
	// 機能
	//==================================================================
	public	void	Initialize( WeaponData weapon, MasterItem currency, DecisionDelegate decisionDelegate )
	{
		this.weapon				= weapon;
		this.currency			= currency;
		this.decisionDelegate	= decisionDelegate;

		base.initialize();

		var infoDrawer	= GetComponent<WeaponInfoDrawer>();
		if ( infoDrawer != null )
		{
			infoDrawer.Initialize( weapon );
		}

		var	isCanRecycle	= IsCanRecycle;
		if ( MessageLabel != null )
		{
			string	message;
			Color	color;
			if ( isCanRecycle )
			{
				message	= string.Format( SystemText.WeaponRecycleConfirm.GetText(), currency.Name, weapon.Point );
				color	= AbstractRoot.DefaultTextColor;
			}
			else
			{
				// Being equipped takes priority; any other failing condition shows the item-limit
				// warning.
				if ( this.weapon.IsEquipped )
				{
					message	= SystemText.WarningWeaponEquipped.GetText();
				}
				else
				{
					message	= SystemText.WarningItemLimit.GetText();
				}
				color	= AbstractRoot.WarningTextColor;
			}
			MessageLabel.text	= message;
			MessageLabel.color	= color;
		}

		if ( DecisionButton != null )
		{
			DecisionButton.isEnabled	= isCanRecycle;
		}
	}

	/// <summary>
	/// [確認]ボタンが押された時
	/// </summary>
	public	void	DecisionButtonClick()
	{
		// Evaluated again at click time rather than relying on the button state.
		if ( IsCanRecycle )
		{
			playSE( "se_ok" );

			if ( decisionDelegate != null )
			{
				decisionDelegate( weapon );
				// Cleared so the callback runs at most once.
				decisionDelegate	= null;
			}

			Close();
		}
	}

	//==================================================================
	// デリゲート
	//==================================================================
	public delegate void DecisionDelegate( WeaponData weapon );
}
