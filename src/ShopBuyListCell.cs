/*
 * One row of the shop list: it feeds its shop record to the attached ShopArticleInfoDrawer and
 * reports clicks to its parent panel.
 */
using UnityEngine;

[RequireComponent(typeof(ShopArticleInfoDrawer))]
public class ShopBuyListCell : AbstractListCell {

	ShopBuyListPanel parentPanel;
	MasterShop shop;
	public MasterShop Shop{
		get{
			return shop;
		}
	}
	/// <summary>
	/// Looked up with GetComponent on every access rather than cached.
	/// </summary>
	ShopArticleInfoDrawer infoDrawer{
		get{
			return GetComponent<ShopArticleInfoDrawer>();
		}
	}

	//---------------------------------------------------------------------------------
	public void Initialize(ShopBuyListPanel parentPanel, MasterShop shop)
	{
		this.parentPanel = parentPanel;
		this.shop = shop;
		if(infoDrawer != null){
			infoDrawer.Initialize(shop);
		}
	}

	public void RefleshHaveCount()
	{
		if(infoDrawer != null){
			infoDrawer.RefleshHaveCount();
		}
	}

	//---------------------------------------------------------------------------------
	public override void OnClick()
	{
		base.OnClick();
		// Initialize must have run first, because parentPanel is only set there.
		parentPanel.SelectCell(this);
	}
}
