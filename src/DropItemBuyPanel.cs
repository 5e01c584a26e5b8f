/*
 * Confirms buying one dropped item for money. Initialize acts only on bazaar or seed drops: it
 * pauses animals, works out the price and shows the item, price, a count of 1 and any warning. The
 * buy button is enabled only when no warning applies. Buying runs the callback and closes, and
 * Close always resumes animals.
 */
using UnityEngine;

[RequireComponent(typeof(ItemInfoDrawer))]
public class DropItemBuyPanel : AbstractPanel
{
	public delegate void BuyDelegate();

	public UILabel PriceLabel;

	public UILabel CountLabel;

	public UILabel WarningLabel;

	public UIButton BuyButton;

	private int price;

	private BuyDelegate buyDelegate;

	private int getPrice(DropData.DropInfo info)
	{
		// When the day value is 24 the wheat-seed price rule is used instead of the bazaar one.
		if (WorldData.SaveData.Today.ValueDay == 24)
		{
			return WorldData.DropData.BuyWheatSeed(playerData, info.Point, false);
		}
		return WorldData.DropData.BuyBazaar(playerData, info.Point, false);
	}

	public void Initialize(DropData.DropInfo info, BuyDelegate func)
	{
		initialize();
		if (info.Kind == DropData.Kind.Bazaar || info.Kind == DropData.Kind.Seed)
		{
			WorldData.PauseAllAnimals(WorldData.PauseMode.Shop);
			buyDelegate = func;
			price = getPrice(info);
			GetComponent<ItemInfoDrawer>().Initialize(info.Item);
			if (PriceLabel != null)
			{
				PriceLabel.text = string.Format(SystemTextExt.GetText(SystemText.MoneyFormat), price);
			}
			string text = null;
			if (WarningLabel != null)
			{
				// The item-limit warning wins over money shortage; a null text means the purchase
				// is allowed and enables the button.
				text = ((!playerData.IsLimitStackItem(info.ItemId, 1)) ? ((playerData.Money >= price) ? null : SystemTextExt.GetText(SystemText.WarningMoneyShortage)) : SystemTextExt.GetText(SystemText.WarningItemLimit));
				WarningLabel.text = text;
			}
			if (CountLabel != null)
			{
				CountLabel.text = string.Format(SystemTextExt.GetText(SystemText.AmountFormat), 1);
			}
			if (BuyButton != null)
			{
				NGUIUtility.UIButtonSetEnabled(BuyButton, text == null);
			}
		}
	}

	public override void Close()
	{
		WorldData.ResumeAllAnimals(WorldData.PauseMode.Shop);
		base.Close();
	}

	public void BuyButtonClick()
	{
		if (buyDelegate != null)
		{
			buyDelegate();
		}
		Close();
	}
}
