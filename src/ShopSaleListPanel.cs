/*
 * Pages through the player's sellable bag items and opens a sale confirmation for the chosen one.
 * A confirmed sale runs ShopData.Sale, then refreshes the held item and saves. The parent's money
 * label and the list are refreshed afterwards.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ShopSaleListPanel : ItemPageListPanel
{
	public ShopPanel ParentPanel;

	protected override int cellLimit { get { return 25; } }
	
	ShopSaleConfirmPanel confirmPanel;
	
	void OnEnable()
	{
		if(!IsInitialize)
			initialize();
		else
		{
			RefleshCellList();
		}
	}
	
	protected override void initialize ()
	{
		IsInitializedDepth = true;
		
		base.initialize ();
		
		setNoCellLabelText (SystemTextExt.GetText (SystemText.ItemSelectListNoCell));
		
		createCellList();
	}
	
	protected override void addMaskCollider ()
	{
	}
	
	protected override List<ItemData> getItemList()
	{
		// Only bag items that are not charge items and that match the type pull-down's sort flag
		// are offered.
		return playerData.FindBagItemList(
				f=> f.Attribute == ItemAttribute.Bag &&
				    !f.IsCharges &&
				    f.TestSortFlag(typePullDownValue)
		);
	}
	
	public override void SelectCell(ItemListCell selectCell)
	{
		if(confirmPanel == null)
		{
			var go = Root.AddPanel("ShopSaleConfirmPanel", true);
			if(go != null)
			{
				confirmPanel = go.GetComponent<ShopSaleConfirmPanel>();
				confirmPanel.Initialize(selectCell.Item, confirmPanelSaleFinished);
			}
		}
	}
	
	void confirmPanelSaleFinished(ItemData item)
	{
		// The sound, hand-item update and save happen only when Sale succeeds; the label and list
		// refresh either way.
		if(ShopData.Sale (playerData, item))
		{
			playSE("se_sell");
			
			playerData.HumanObject.UpdateHandItem ();
			WorldData.SavePC (false, true);
		}
		
		confirmPanel = null;
		ParentPanel.RefleshMoneyLabel();
		
		RefleshCellList ();
	}
}
