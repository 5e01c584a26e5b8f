/*
 * Runs the purchase confirmation dialog for one shop article, using the ShopArticleInfoDrawer on
 * the same object for all figures. Initialize picks a mode from the article's currency, pauses
 * world animals if needed, shows the matching mode-only objects, fills the drawer and then enables
 * the buy button. Quantity changes, gem purchases and balance updates all go back through the
 * drawer and updateButton. Buying goes through ShopData.Buy, whose callback shows a result alert
 * or closes the panel.
 */
using UnityEngine;

[RequireComponent(typeof(ShopArticleInfoDrawer))]
public class ShopBuyConfirmPanel : AbstractPanel {

	public UIButton BuyButton;
	public GameObject NumInputObject;
	public GemCountLabel GemCountLabel;
	
	public delegate void BuyDelegate();
	BuyDelegate buyDelegate;

	public enum Modes{
		NormalShop = 0,
		ChargesShop,
		TradeShop,
	}

	Modes mode;

	/// <summary>
	/// Indexed by the integer value of Modes, so element order must match the enum: NormalShop,
	/// ChargesShop, TradeShop.
	/// </summary>
	public GameObject[] ModeOnlyObjects = new GameObject[EnumUtility.Length<Modes>()];
	/// <summary>
	/// True only if this panel started the shop pause, so Close resumes animals only when this
	/// panel paused them.
	/// </summary>
	bool isPauseStart = false;

	protected MasterShop shop;
	int buyNum{
		get{
			return infoDrawer.BuyNum;
		}
	}
	int buyMax{
		get{
			return infoDrawer.BuyMax;
		}
	}
	bool isBuy{
		get{
			return infoDrawer.IsBuy;
		}
	}
	int price{
		get{
			return infoDrawer.Price;
		}
	}

	ShopArticleInfoDrawer infoDrawer;
	
	//取引所用。
	public UILabel TradeCurrencyBeforeCountLabel;
	public UILabel TradeCurrencyAfterCountLabel;
	
	//---------------------------------------------------------------------------------
	public virtual void Initialize(MasterShop shop, CloseDelegate closeDelegate = null, BuyDelegate buyDelegate = null)
	{
		initialize();

		this.closeDelegate = closeDelegate;
		this.buyDelegate = buyDelegate;
		this.shop = shop;

		// Gem and Ad articles use the charges mode, gold uses the normal mode, and every other
		// currency, including material trades, uses the trade mode.
		switch(shop.Currency){
		case CurrencyUnit.Gem:
		case CurrencyUnit.Ad:
			mode = Modes.ChargesShop;
			break;
		case CurrencyUnit.Gold:
			mode = Modes.NormalShop;
			break;
		default:
			mode = Modes.TradeShop;
			break;
		}

		if(! WorldData.IsPauseShop){
			WorldData.PauseAllAnimals(WorldData.PauseMode.Shop);
			isPauseStart = true;
		}
		ValbenixGem.SetReady();

		if(GemCountLabel != null){
			GemCountLabel.Initialize(null, gemCountChanged);
		}
		for(var index = 0; index < ModeOnlyObjects.Length; index++){
			var obj = ModeOnlyObjects[index];
			if(obj != null){
				obj.SetActive((int)mode == index);
			}
		}

		// The drawer must be initialized before updateButton, which reads its IsCanBuy, IsBuy,
		// BuyNum and BuyMax.
		infoDrawer = GetComponent<ShopArticleInfoDrawer>();
		if(infoDrawer != null){
			infoDrawer.Initialize(this.shop);
		}

		updateButton();

		if(mode == Modes.NormalShop){
			WorldData.TutorialInfo.Panel(WorldData.PlayerData, TutorialData.ID.SellNode);
		}else 
		if(mode == Modes.TradeShop){
			initializeTradeShop();
		}
	}

	public override void Close()
	{
		if(isPauseStart){
			WorldData.ResumeAllAnimals(WorldData.PauseMode.Shop);
		}
		base.Close();
	}

	void updateButton()
	{
		if(BuyButton != null){
			bool isEnable;
			// Ad articles get a blue button whose label is replaced with the ad text, and enable
			// only while ads remain. A quantity of zero disables the button in every mode.
			if(shop.Currency == CurrencyUnit.Ad){
				BuyButton.normalSprite = AtlasImage.button_foot_blue.GetName();
				isEnable = AdManager.LeftCount > 0;
				var text = BuyButton.gameObject.GetComponentInChildren<SystemTextLabel>();
				if(text != null){
					text.enabled = false;
				}
				var text2 = BuyButton.gameObject.GetComponentInChildren<UILabel>();
				if(text2 != null){
					text2.text = SystemText.AdShow.GetText();
				}
			}else 
			if(mode == Modes.ChargesShop){
				BuyButton.normalSprite = AtlasImage.button_foot_red.GetName();
				isEnable = infoDrawer.IsCanBuy;
			}else{
				isEnable = isBuy;
			}
			if(buyNum == 0){
				isEnable = false;
			}
			NGUIUtility.UIButtonSetEnabled(BuyButton, isEnable);
		}
		if(NumInputObject != null){
			// The quantity picker appears only for regular item articles, outside trade mode, not
			// limited, not paid by ad, and when more than one can be bought.
			bool flag = mode != Modes.TradeShop && 
				shop.ArticleType == ArticleType.Item && 
				! infoDrawer.IsLimitBuy &&
				shop.Currency != CurrencyUnit.Ad &&
				buyMax > 1;
			NumInputObject.SetActive(flag);
		}
	}

	public void NumInputButtonClick()
	{
		if(shop.ArticleType == ArticleType.Item){
			if(mode == Modes.NormalShop){
				// The picker gets the current balance, quantity, BuyMax and unit price; a picker
				// opened in trade mode is never offered.
				Root.AddNumInputPanel(NumInputPanel.Mode.NormalShop, playerData.Money, buyNum, buyMax, price, 0, inputFinished);
			}else 
			if(mode == Modes.ChargesShop){
				Root.AddNumInputPanel(NumInputPanel.Mode.ChargesShop, ValbenixGem.GetGemCount(), buyNum, buyMax, price, 0, inputFinished);
			}
		}
		playSE("se_ok");
	}
	void inputFinished(int num)
	{
		// Keeps the current discount rate while redrawing the drawer for the picked quantity, then
		// re-evaluates the button.
		infoDrawer.SetBuyCount(num, shop.RatePrice);
		updateButton();
	}

	public virtual void BuyButtonClick()
	{
		// An expired sale range blocks the purchase: the panel is disabled and an alert is shown
		// whose OK button calls alertOK by name, so renaming that method breaks the alert.
		if (shop != null && shop.Range != null && ! shop.Range.IsEnable){
			enabled = false;
			var buttonParam = new AlertPanel.ButtonParam(SystemText.OK.GetText(), gameObject, "alertOK", true, AtlasImage.button_foot_green);
			Root.AddAlertPanel(AbstractRoot.AlertType.Small, SystemText.PurchaseExpired.GetText(), buttonParam);
			return;
		}

		switch(mode){
		case Modes.NormalShop:
		case Modes.TradeShop:
			buy();
			break;
		case Modes.ChargesShop:
			// When charges are short, a two-button alert offers to buy gems; the handlers are
			// passed as method-name strings.
			if(isBuy){
				buy();
			}else{
				var list = new System.Collections.Generic.List<AlertPanel.ButtonParam>();
				list.Add(new AlertPanel.ButtonParam(SystemText.Back.GetText(), gameObject, "alertCloseButtonClick", true, AtlasImage.button_foot_green));
				list.Add(new AlertPanel.ButtonParam(SystemText.Yes.GetText(), gameObject, "gemBuyButtonClick", true, AtlasImage.button_foot_green));
				Root.AddAlertPanel(AbstractRoot.AlertType.Normal, SystemText.ShopGemShortageMessage.GetText(), list.ToArray(), SystemText.ShopGemShortageTitle.GetText());
				playSE("se_ok");
			}
			break;
		}
	}

	void gemBuyButtonClick()
	{
		Root.AddGemBuyListPanel(gemCountChanged);
		playSE("se_ok");
	}

	void gemCountChanged()
	{
		if(infoDrawer != null){
			// Re-initializing resets the drawer's quantity to 1 and reloads its special-price
			// counts, since the balance may have changed.
			infoDrawer.Initialize(shop);
		}
		updateButton();
	}

	void buyCallback()
	{
		// The delegate is cleared after one call so a second callback does not repeat it.
		if(buyDelegate != null){
			buyDelegate();
			buyDelegate = null;
		}
		if(shop.ArticleId == 3203){
			//アカウント引き継ぎパックを購入したらすぐに購入画面閉じる(購入した際の演出がかぶるため)
			Close();
			return;
		}

		// Charges and trade purchases show a finished alert with the article name and quantity;
		// normal purchases run the tutorial step and close at once.
		if(mode != Modes.NormalShop){
			var text = string.Format(SystemText.ShopBuyFinished.GetText(), infoDrawer.Name, buyNum);
			var buttonParam = new AlertPanel.ButtonParam(SystemText.Close.GetText(), gameObject, "CloseButtonClick", true, AtlasImage.button_foot_green);
			Root.AddAlertPanel(AbstractRoot.AlertType.Normal, text, buttonParam);
		}else{
			WorldData.TutorialInfo.Panel(WorldData.PlayerData, TutorialData.ID.BuyItem);
			Close();
		}
	}

	public void alertOK()
	{
		Close();
		playSE("se_ok");
	}

	void buy()
    {
		// The purchase sound plays only when ShopData.Buy reports success.
		bool isBuyed = ShopData.Buy(playerData, shop, buyNum, buyCallback);
		if(isBuyed){
			playSE("se_buy");
		}
	}


	//---------------------------------------------------------------------------------

	void initializeTradeShop()
	{
		var numByMaterialPerItem = shop.MaterialNum_1;
		var haveMaterialItemNum = playerData.CountItem(shop.MaterialItemId_1);
		// With 7 held and 3 needed per article, the labels show 7 before and 4 after; the
		// subtraction can go negative.
		var afterBuyMaterialItemNum = haveMaterialItemNum - numByMaterialPerItem;

		if (TradeCurrencyBeforeCountLabel != null)
		{
			TradeCurrencyBeforeCountLabel.text = haveMaterialItemNum.ToString();
		}
		
		if (TradeCurrencyAfterCountLabel != null)
		{
			TradeCurrencyAfterCountLabel.text = afterBuyMaterialItemNum.ToString();
		}
	}
}
