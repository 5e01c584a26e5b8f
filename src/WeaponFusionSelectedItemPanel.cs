/*
 * Holds up to five items chosen as material for fusing into the weapon selected in ParentPanel,
 * shows them as a list, and totals their cost and experience. AddItem and RemoveItem edit
 * selectedItems and rebuild the cells, and getItemList hands the same list to the base list panel.
 * Clicking a cell asks ParentPanel to remove that item, so removal is driven from the parent.
 */
using System.Collections.Generic;

public class WeaponFusionSelectedItemPanel : ItemListPanel
{
	//==================================================================
	// 定数
	//==================================================================
	public	const	int	SelectItemLimit	= 5;

	//==================================================================
	// 変数
	//==================================================================
	public	WeaponFusionItemSelectPanel	ParentPanel;

	/// <summary>
	/// Backing list shown by the panel; SelectItemLimit caps the number of entries here, not the
	/// sum of their Counts.
	/// </summary>
	private	List<ItemData>	selectedItems	= new List<ItemData>();

	//==================================================================
	// プロパティ
	//==================================================================
	public	List<ItemData>	SelectedItems	{ get { return selectedItems; } }

	public	int	TotalCost
	{
		get
		{
			int	total	= 0;
			foreach ( var item in selectedItems )
			{
				// Items whose point type is not Cost add nothing; e.g. a Cost item with Point 100
				// and Count 3 adds 300.
				if ( item.PointType != ItemPointType.Cost )
				{
					continue;
				}
				total	+= ( item.Point * item.Count );
			}
			return	total;
		}
	}

	public	int	NormalExp
	{
		get
		{
			var	exp	= 0;
			foreach ( var item in selectedItems )
			{
				exp	+= item.GetPowerupNormalExp();
			}
			return	exp;
		}
	}

	public	int	RarityBonusExp
	{
		get
		{
			var	exp		= 0;
			// With no selected weapon, the bonus is computed for rarity 0.
			var	rare	= ParentPanel.SelectedWeapon.IsExist ? ParentPanel.SelectedWeapon.Rarity : 0;
			foreach ( var item in selectedItems )
			{
				exp	+= item.GetPowerupBonusExp( rare );
			}
			return	exp;
		}
	}

	public	int	TotalGetExp	{ get { return ( NormalExp + RarityBonusExp ); } }

	//==================================================================
	// 機能
	//==================================================================
	private	void	OnEnable()
	{
		if ( isInitialize == false )
		{
			initialize();
		}
	}

	protected	override	void	initialize()
	{
		// Set before the base initialization runs.
		IsInitializedDepth	= true;
		base.initialize();
	}

	/// <summary>
	/// Overridden empty so this panel adds no mask collider.
	/// </summary>
	protected	override	void	addMaskCollider()
	{
	}

	protected	override	List<ItemData>	getItemList()
	{
		return	selectedItems;
	}

	protected	override	UnityEngine.GameObject	createCell()
	{
		// Without premium, the count label is removed from the template itself before cloning, so
		// every cell made afterward lacks it; later calls find NumLabel already null and skip the
		// removal.
		if ( PremiumData.IsPremium == false )
		{
			var	cell	= cellTemplate.GetComponent<ItemListCell>();
			if ( cell != null && cell.ItemInfo != null && cell.ItemInfo.NumLabel != null )
			{
				Destroy( cell.ItemInfo.NumLabel.gameObject );
				cell.ItemInfo.NumLabel	= null;
			}
		}
		return base.createCell();
	}

	public	override	void	SelectCell( ItemListCell selectCell )
	{
		base.SelectCell( selectCell );
		// After the base selection handling, the inherited selectItem is passed to the parent for
		// removal.
		ParentPanel.RemoveSelectItem( selectItem );
	}

	public	bool	RemoveItem( ItemData item )
	{
		// Only the first entry with a matching Id is removed; false is returned when none matches.
		var	i	= selectedItems.FindIndex( f => f.Id == item.Id );
		if ( i >= 0 )
		{
			selectedItems.RemoveAt( i );
			RefleshCellList();
			return	true;
		}
		return	false;
	}

	public	bool	AddItem( ItemData item )
	{
		// The limit counts entries; with premium, merging keeps a repeated Id in a single entry.
		if ( selectedItems.Count < SelectItemLimit )
		{
			if ( PremiumData.IsPremium )
			{
				// If the same Id is already listed, its Count is added to the incoming item and
				// the old entry dropped; e.g. listed Count 2 plus new Count 1 gives one entry of
				// Count 3, now at the end.
				var	index	= selectedItems.Find( f => f.Id == item.Id );
				if ( index.IsExist )
				{
					item.Count	+= index.Count;
					selectedItems.RemoveAll( f => f.Id == item.Id );
				}
			}
			selectedItems.Add( item );
			RefleshCellList();
			return	true;
		}
		return	false;
	}
}
