/*
 * Lists the parent shop's buy entries as cells and opens one purchase confirmation at a time. The
 * first enable builds the list. Later enables refresh every cell's owned count, and so does each
 * closed confirmation, which also updates the parent's money label.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopBuyListPanel : AbstractListPanel
{
	public ShopPanel ParentPanel;

	GameObject confirmPanel;
	
	void OnEnable()
	{
		if(!IsInitialize)
			initialize();
		else
		{
			refleshHaveCount();
		}
	}
	
	protected override void initialize ()
	{
		IsInitializedDepth = true;
		
		base.initialize ();
		
		createCellList();
	}
	
	/// <summary>
	/// Empty override, so this panel adds no mask collider of its own.
	/// </summary>
	protected override void addMaskCollider ()
	{
	}
	
	protected override void createCellList ()
	{
		List<MasterShop> list = ParentPanel.ShopData.ListShop;
		
		if(list != null && list.Count > 0)
		{
			foreach(MasterShop shop in list)
			{
				// Weapons and skills the player already owns are left out; entries of any other
				// article type are listed regardless.
				if(shop.ArticleType == ArticleType.Weapon && playerData.IsHaveWeapon(shop.ArticleId))
					continue;
				else if(shop.ArticleType == ArticleType.Skill && playerData.IsHaveSkill(shop.ArticleId))
					continue;
				
				createCell(shop);
			}
		}
	}
	
	void createCell(MasterShop master)
	{
		GameObject cellObject = createCell();
		if(cellObject != null)
		{
			ShopBuyListCell cell = cellObject.GetComponentInChildren<ShopBuyListCell>();
			if(cell != null)
			{
				cell.Initialize(this, master);
			}
		}
	}
	
	public override void Close ()
	{
		base.Close ();
	}
	
	public void SelectCell(ShopBuyListCell cell)
	{
		// Keeps a second confirmation from opening until confirmPanelClosed clears the field.
		if(confirmPanel == null)
		{
			confirmPanel = Root.AddShopBuyConfirmPanel(cell.Shop, confirmPanelClosed, null);
		}
	}
	
	void confirmPanelClosed()
	{
		confirmPanel = null;
		ParentPanel.RefleshMoneyLabel();
		
		refleshHaveCount();
	}
	
	void refleshHaveCount()
	{
		foreach(GameObject cell in cellList)
		{
			ShopBuyListCell comp = cell.GetComponent<ShopBuyListCell>();
			if(comp != null)
				comp.RefleshHaveCount();
		}
	}
}
