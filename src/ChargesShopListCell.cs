/*
 * Shows one shop entry in a list, drawing it through the required drawer component and reporting
 * clicks back to the owning panel.
 */
using UnityEngine;

[RequireComponent(typeof(ShopArticleInfoDrawer))]
public class ChargesShopListCell : AbstractListCell
{
	private ChargesShopListPanel parentPanel;

	private MasterShop shop;

	public MasterShop Shop => shop;

	public uint ArticleId => shop.ArticleId;

	public ArticleType ArticleType => shop.ArticleType;

	public void Initialize(ChargesShopListPanel parentPanel, MasterShop shop)
	{
		this.parentPanel = parentPanel;
		this.shop = shop;
		ShopArticleInfoDrawer component = GetComponent<ShopArticleInfoDrawer>();
		if (component != null)
		{
			component.Initialize(shop);
		}
	}

	public override void OnClick()
	{
		base.OnClick();
		parentPanel.SelectCell(this);
	}

	public void OnClickButton()
	{
		// Button-wired entry point that goes through OnClick, so the base click handling runs
		// before the panel is told.
		OnClick();
	}
}
