/*
 * Confirms the sale of one bag item, letting the player pick a quantity up to what both the bag
 * and the remaining money room allow. The chosen quantity is kept in the item's own Count, so the
 * item handed to the sale callback carries it. Each quantity change goes through
 * updateConfirmPanel, which redraws the labels and enables or hides the buttons.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(ItemInfoDrawer))]
public class ShopSaleConfirmPanel : AbstractPanel
{
	public delegate void SaleDelegate (ItemData item);

	public UILabel PriceLabel;
	public UILabel NumLabel;
	public UIButton SaleButton;
	public GameObject NumButtonObject;
	public GameObject AllButtonObject;
	
	public UILabel MoneyLabel;
	public UILabel AfterSaleMoneyLabel;
	public UILabel WarningLabel;
	
	ItemData item;

	SaleDelegate saleDelegate;

	/// <summary>
	/// Stored in item.Count rather than a separate field; saleDelegate receives this same item
	/// field.
	/// </summary>
	int saleNum
	{
		get { return item.Count; }
		set { item.Count = value; }
	}
	
	/// <summary>
	/// The highest sellable count: remaining money room divided by one unit's price, passed with
	/// the owned count to UnityUtility.Range. Example: room 1000 and price 30 give max 33. It is 0
	/// when the item is missing, when room or price is not positive, or when room is below one
	/// price.
	/// </summary>
	int saleMax
	{
		get {
			if(item.IsExist)
			{
				int remaining = playerData.RemainingMaxMoney;
				if(remaining > 0 && price > 0 && remaining >= price)
				{
					int max = remaining / price;
					return UnityUtility.Range(0, max, playerData.CountItem(item.Id));
				}
			}
			return 0;
		}
	}

	int price
	{
		get { return !item.IsExist ? 0 : ShopData.GetSalePrice(playerData, item.Price, 1); }
	}
	
	int priceTotal
	{
		get { return !item.IsExist ? 0 : ShopData.GetSalePrice(playerData, item.Price, saleNum); }
	}
	
	bool isSale
	{
		get { return saleNum > 0 && saleMax > 0; }
	}

    public void Initialize(ItemData item, SaleDelegate saleDelegate = null)
	{
		initialize();
		
		this.item = item;
		this.saleDelegate = saleDelegate;
		
		saleNum = 1;

		updateConfirmPanel();
	}

	void updateConfirmPanel()
	{
		var compItemInfoDrawer = GetComponent<ItemInfoDrawer>();
		if(compItemInfoDrawer != null)
			compItemInfoDrawer.Initialize(item);

		if(NumLabel != null)
			NumLabel.text = string.Format(SystemTextExt.GetText(SystemText.AmountFormat), saleNum);
		
		if(PriceLabel != null)
			PriceLabel.text = !isSale ? "-" : string.Format(SystemTextExt.GetText(SystemText.MoneyFormat), priceTotal);

		if(MoneyLabel != null)
			MoneyLabel.text = string.Format("{0:#,0}", this.playerData.Money);
		if(AfterSaleMoneyLabel != null)
			AfterSaleMoneyLabel.text = !isSale ? "-" : string.Format("{0:#,0}", UnityUtility.Range(0, 9999999, playerData.Money + priceTotal));
		
		// The warning is left untouched while the quantity is zero.
		if(this.saleNum != 0 && WarningLabel != null)
		{
			if(isSale)
				WarningLabel.text = null;
			else if(price == 0)
				WarningLabel.text = SystemTextExt.GetText(SystemText.WarningMoneyOver);		// お金がMAX、売れないよ
			else
				WarningLabel.text = SystemTextExt.GetText(SystemText.WarningNotSale);		// もう売れないよ
		}
		
		NGUIUtility.UIButtonSetEnabled(SaleButton, this.isSale);
		
		var isSaleMaximum = saleMax > 0;

		// 売却数が選べないなら非表示
		if(NumButtonObject != null)
			NumButtonObject.SetActive(isSaleMaximum);
		if(AllButtonObject != null)
			AllButtonObject.SetActive(isSaleMaximum);
	}

	public void NumButtonClick()
	{
		var rate = item.Price * playerData.SaleMagnitude;
        Root.AddNumInputPanel(NumInputPanel.Mode.NormalShop, playerData.Money, saleNum, saleMax, rate, 0, this.inputFinished);
		
		playSE("se_ok");
	}

	void inputFinished(int num)
	{
		this.saleNum = num;
		updateConfirmPanel();
	}
	
	public void AllButtonClick()
	{
		saleNum = saleMax;
		updateConfirmPanel();
		
		playSE("se_ok");
	}

	public void SaleButtonClick()
	{
		if(item.IsExist && isSale)
		{
			if(saleDelegate != null)
			{
				saleDelegate(item);
				// Cleared after the call so the sale callback fires at most once per panel.
				saleDelegate = null;
			}
			
			Close();
		}
	}
}
