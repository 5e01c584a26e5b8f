/*
 * Shows one gem pack's name and price string in a list and passes a buy tap to the owning panel,
 * which asks for confirmation.
 */
using UnityEngine;

public class GemBuyListCell : AbstractListCell
{
	public UILabel NameLabel;

	public UILabel PriceLabel;

	private GemBuyListPanel parentPanel;

	private Unity5Purchase.GemPack virtualGem;

	public Unity5Purchase.GemPack VirtualGem => virtualGem;

	public void Initialize(GemBuyListPanel parentPanel, Unity5Purchase.GemPack vGem)
	{
		this.parentPanel = parentPanel;
		virtualGem = vGem;
		if (NameLabel != null)
		{
			NameLabel.text = $"{vGem.Name}";
		}
		if (PriceLabel != null)
		{
			PriceLabel.text = string.Format(vGem.StringPrice);
		}
	}

	public void BuyButtonClick()
	{
		parentPanel.SelectCell(this);
		playSE("se_ok");
	}
}
