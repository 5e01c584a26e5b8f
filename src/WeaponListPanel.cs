/*
 * Lists the player's weapons of one attribute tab, sorted by a pull-down choice, and builds one
 * WeaponListCell per weapon. changeTab and the pull-down set currentAttribute and
 * sortPullDownValue, then RefleshCellList rebuilds through createCellList, which fetches with
 * getWeaponList, sorts with pulldownSortFunc and creates the cells. Subclasses override
 * getWeaponList to filter and SelectCell to react to clicks.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// [武器][装備]パネル
/// </summary>
[UnityEngine.RequireComponent( typeof ( ToggleController ) )]
public class WeaponListPanel : AbstractListPanel
{
	//==================================================================
	// 定数(Enum)
	//==================================================================
	enum	SortPullDownCategory
	{
		/// <summary>
		/// Declaration order is the order of pull-down items, and the first one is selected at
		/// start.
		/// </summary>
		AttackDescending,	// 攻撃力順
		DefenseDescending,	// 防御力順
		RareDescending,		// レア度順
		LevelDescending,	// レベル順
	}

	//==================================================================
	// 変数(SerializeField)
	//==================================================================
	public	UIPopupList					SortPullDown;

	//==================================================================
	// 変数
	//==================================================================
	protected	WeaponAttribute				currentAttribute;
	private		SortPullDownCategory		sortPullDownValue		= SortPullDownCategory.AttackDescending;
	/// <summary>
	/// Makes the first value-change notification of the pull-down be ignored.
	/// </summary>
	private		bool						isFirstValueChangeSortPullDown	= true;

	//==================================================================
	// 機能(static)
	//==================================================================

	//==================================================================
	// 機能
	//==================================================================
	protected	override	void	initialize()
	{
		// Fills the pull-down and sets the sort category before the base initialization.
		initializeSortPullDown();
		base.initialize();
	}

	public	void	Tab1ButtonClick()
	{
		changeTab( WeaponAttribute.Slash, true );
	}

	public	void	Tab2ButtonClick()
	{
		changeTab( WeaponAttribute.Blow, true );
	}

	public	void	Tab3ButtonClick()
	{
		changeTab( WeaponAttribute.Shoot, true );
	}

	/// <summary>
	/// 項目が選択された時
	/// </summary>
	public	virtual	void	SelectCell( WeaponListCell cell )
	{
	}

	protected	void	changeTab( WeaponAttribute attribute, bool isReflesh )
	{
		// Toggle index is the attribute value minus one; the toggle is set even when the tab is
		// unchanged, while refresh and sound happen only on a change.
		GetComponent<ToggleController>().SetActiveToggle( (int)attribute - 1 );

		if ( attribute != currentAttribute )
		{
			currentAttribute	= attribute;

			if ( isReflesh )
			{
				RefleshCellList();
			}

			playSE( "se_tab" );
		}
	}

	/// <summary>
	/// 所有している武器リストを取得する
	/// </summary>
	protected	virtual	List<WeaponData>	getWeaponList()
	{
		var	list			= new List<WeaponData>( User.Weapon );
		if ( list != null && list.Count > 0 )
		{
			// Deleted weapons and those of other attributes are dropped; an empty owned list
			// returns null instead of an empty list.
			return	list.FindAll( f => f.IsDelete == false && f.Attribute == currentAttribute );
		}
		return	null;
	}

	protected	override	void	createCellList()
	{
		var	weaponList	= getWeaponList();
		if ( weaponList != null )
		{
			weaponList.Sort( pulldownSortFunc );

			foreach ( var i in weaponList )
			{
				createCell( i );
			}
		}
		// Runs even when nothing was returned, so the empty-list label is updated either way.
		updateNoCellLabel();
	}

	/// <summary>
	/// 項目を作成する
	/// </summary>
	protected	void	createCell( WeaponData weapon )
	{
		var	obj			= createCell();
		if ( obj != null )
		{
			var	cell	= obj.GetComponent<WeaponListCell>();
			if ( cell != null )
			{
				cell.Initialize( this, weapon );
			}
		}
	}

	/// <summary>
	/// カテゴリ文字列を取得する
	/// </summary>
	private	string getSortPullDownText( SortPullDownCategory category )
	{
		switch ( category )
		{
		case	SortPullDownCategory.AttackDescending:	return SystemText.AttackOrder.GetText();
		case	SortPullDownCategory.DefenseDescending:	return SystemText.DefenseOrder.GetText();
		case	SortPullDownCategory.RareDescending:	return SystemText.RareOrder.GetText();
		case	SortPullDownCategory.LevelDescending:	return SystemText.LevelOrder.GetText();
		default:										return null;
		}
	}

	/// <summary>
	/// ソートプルダウンを初期化する
	/// </summary>
	private	void	initializeSortPullDown()
	{
		if ( SortPullDown != null )
		{
			SortPullDown.Clear();
			foreach ( SortPullDownCategory i in Enum.GetValues( typeof ( SortPullDownCategory ) ) )
			{
				SortPullDown.AddItem( getSortPullDownText( i ) );
			}
			// Selects the first item, AttackDescending.
			SortPullDown.value	= SortPullDown.items[0];
			updateSortPullDownValue();
		}
	}

	/// <summary>
	/// ソートプルダウンの値を更新する
	/// </summary>
	private	void	updateSortPullDownValue()
	{
		// Falls back to attack order when the value is null or matches no category text.
		sortPullDownValue	= SortPullDownCategory.AttackDescending;
		if ( SortPullDown != null && SortPullDown.value != null )
		{
			var	value	= SortPullDown.value;
			foreach ( SortPullDownCategory i in Enum.GetValues( typeof ( SortPullDownCategory ) ) )
			{
				// The category is recovered by comparing display text, so each category needs a
				// distinct text.
				if ( value.Equals( getSortPullDownText( i ) ) )
				{
					sortPullDownValue	= i;
					break;
				}
			}
		}
	}

	/// <summary>
	/// ソートプルダウンの選択肢の値が変わった時
	/// </summary>
	public	void	OnValueChangeSortPullDown()
	{
		if ( isFirstValueChangeSortPullDown == true )
		{
			isFirstValueChangeSortPullDown	= false;
		}
		else
		{
			// Later changes re-read the choice, rebuild the sorted list and play a sound.
			updateSortPullDownValue();
			RefleshCellList();
			playSE( "se_input" );
		}
	}

	/// <summary>
	/// ソートプルダウンが押された時
	/// </summary>
	public	void	SortPullDownButtonClick()
	{
		playSE( "se_node" );
	}

	/// <summary>
	/// プルダウンソート用の比較関数
	/// </summary>
	private	int	pulldownSortFunc( WeaponData a, WeaponData b )
	{
		// Default-marked weapons are pushed after all others whenever only one side carries the
		// mark.
		if ( a.DefaultMark && !b.DefaultMark )
		{
			return	1;
		}

		if ( b.DefaultMark && !a.DefaultMark )
		{
			return	-1;
		}

		// Each descending key returns b minus a, so the larger value goes first; e.g. defense 10
		// for a and 30 for b gives 20, placing a after b. Ties and AttackDescending fall through
		// to power.
		switch ( sortPullDownValue )
		{
		case	SortPullDownCategory.DefenseDescending:
				{
					var	sub	= b.Defense - a.Defense;
					if ( sub != 0 )
					{
						return	sub;
					}
				}
				break;

		case	SortPullDownCategory.RareDescending:
				{
					var	sub	= b.Rarity - a.Rarity;
					if ( sub != 0 )
					{
						return	sub;
					}
				}
				break;

		case	SortPullDownCategory.LevelDescending:
				{
					var	sub	= b.Level - a.Level;
					if ( sub != 0 )
					{
						return	sub;
					}
				}
				break;
		}

		// Power descending, the final key for every category.
		return	b.Power - a.Power;
	}
}
