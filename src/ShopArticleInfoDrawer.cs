/*
 * Computes and displays one shop article's purchase details: unit and total price, the player's
 * balance before and after buying, up to two required materials, sale and bonus marks, a sale end
 * date and a warning line. Initialize(MasterShop) stores the shop record, clears the cached
 * special-price counts, sets up the base drawer and material records, then calls SetBuyCount(1,
 * ...) to fill every label. Later calls to SetBuyCount redraw everything for a new quantity. Most
 * figures are not stored; getters recompute them from the player data and the ShopData helpers
 * each time they are read, so labels always reflect the current balance.
 */
using UnityEngine;

public class ShopArticleInfoDrawer : ArticleInfoDrawer {

	public UILabel PriceLabel;
	public UILabel PriceTotalLabel;
	public UILabel HaveCountLabel;

	public UILabel CurrencyBeforeTitleLabel;
	public UILabel CurrencyBeforeCountLabel;
	public UILabel CurrencyAfterTitleLabel;
	public UILabel CurrencyAfterCountLabel;

	public UITexture Material1Icon;
	public UILabel Material1NameLabel;
	public UILabel Material1CountLabel;
	public UILabel Material1NeedCountLabel;
	public UITexture Material2Icon;
	public UILabel Material2NameLabel;
	public UILabel Material2CountLabel;
	public UILabel Material2NeedCountLabel;

	public UILabel WarningLabel;
	/// <summary>
	/// Each non-null object here is shown while IsBuy is false and hidden otherwise; SetBuyCount
	/// updates them only when buyNum is non-zero.
	/// </summary>
	public GameObject[] WarningObjects;
	public UILabel LimitDateLabel;
	/// <summary>
	/// Initialize only ever deactivates these, and only for Ad-currency articles; nothing in this
	/// class turns them back on.
	/// </summary>
	public GameObject[] AdDisableObject;

	[SerializeField]
	private UISprite NodeBg;
	[SerializeField]
	private UISprite SpecialPriceMark;
	[SerializeField]
	private UISprite BonusMark;

	/// <summary>
	/// Set only by Initialize. Many getters below read it without a null check, so Initialize must
	/// run before SetBuyCount, IsBuy, BuyMax or Price are used.
	/// </summary>
	MasterShop shop;
	MasterItem materialItem_1;
	MasterItem materialItem_2;

	public bool PriceHeaderLabelAddFlag = false;
	/// <summary>
	/// Null means the special-price counts have not been loaded for the current shop record;
	/// setSpLimit fills this and spLimit together.
	/// </summary>
	int? spPurchased = null;
	int? spLimit = null;

	/// <summary>
	/// Quantity the player is about to buy; starts at 1 and is replaced by every SetBuyCount call.
	/// </summary>
	int buyNum = 1;

	//---------------------------------------------------------------------------------
	public MasterShop Shop{
		get{
			return shop;
		}
	}

	int materialNum_1{
		get{
			return shop == null ? 0 : shop.MaterialNum_1;
		}
	}
	int materialNum_2{
		get{
			return shop == null ? 0 : shop.MaterialNum_2;
		}
	}
	public MasterItem MaterialItem_1{
		get{
			return materialItem_1;
		}
	}
	string materialItem_1Name{
		get{
			return materialItem_1 == null ? null : materialItem_1.Name;
		}
	}
	public MasterItem MaterialItem_2{
		get{
			return materialItem_2;
		}
	}
	string materialItem_2Name{
		get{
			return materialItem_2 == null ? null : materialItem_2.Name;
		}
	}

	int haveMaterialNum_1{
		get{
			return ShopData.HaveMaterialNum_1(playerData, shop);
		}
	}
	int needMaterialNum_1{
		get{
			return ShopData.NeedMaterialNum_1(shop, buyNum);
		}
	}
	bool isHaveMaterial_1{
		get{
			return ShopData.IsHaveMaterial_1(playerData, shop, buyNum);
		}
	}
	public bool IsNeedMaterial_1{
		get{
			return ShopData.IsNeedMaterial_1(shop);
		}
	}
	/// <summary>
	/// Number of articles the held stock of material 1 can pay for, using integer division: holding
	/// 10 with 3 needed per article gives 10 / 3 = 3, which is then passed through
	/// UnityUtility.Range.
	/// </summary>
	int maxBuyMaterial_1{
		get{
			if(IsNeedMaterial_1){
				var haveNum = haveMaterialNum_1;
				if(haveNum > 0){
					return UnityUtility.Range(0, haveNum, haveNum / materialNum_1);
				}
			}
			return 0;
		}
	}

	int haveMaterialNum_2{
		get{
			return ShopData.HaveMaterialNum_2(playerData, shop);
		}
	}
	int needMaterialNum_2{
		get{
			return ShopData.NeedMaterialNum_2(shop, buyNum);
		}
	}
	bool isHaveMaterial_2{
		get{
			return ShopData.IsHaveMaterial_2(playerData, shop, buyNum);
		}
	}
	public bool IsNeedMaterial_2{
		get{
			return ShopData.IsNeedMaterial_2(shop);
		}
	}
	int maxBuyMaterial_2{
		get{
			if(IsNeedMaterial_2){
				var haveNum = haveMaterialNum_2;
				if(haveNum > 0){
					return UnityUtility.Range(0, haveNum, haveNum / materialNum_2);
				}
			}
			return 0;
		}
	}

	/// <summary>
	/// Passes the shop record's own Num as the count rather than buyNum, so the result does not
	/// change with the selected quantity.
	/// </summary>
	public bool IsLimitBuy{
		get{
			return ShopData.IsLimitBuy(playerData, shop, shop.Num);
		}
	}
	bool isHaveMoney{
		get{
			return ShopData.IsHaveMoney(playerData, shop, buyNum);
		}
	}
	ShopLicense testLicense{
		get{
			return shop == null ? ShopLicense.None : ShopData.TestLicense(playerData, shop.License);
		}
	}
	/// <summary>
	/// Material-trade articles (no currency) check the purchase limit for buyNum and then material
	/// 1 only; other currencies go to ShopData.IsBuy. IsCanBuy differs only in passing false as the
	/// last argument.
	/// </summary>
	public bool IsBuy{
		get{
			if(shop.Currency == CurrencyUnit.None){
				if(ShopData.IsLimitBuy(playerData, shop, buyNum)){
					return false;
				}
				return isHaveMaterial_1;
			}
			return ShopData.IsBuy(playerData, shop, buyNum, true);
		}
	}
	public bool IsCanBuy{
		get{
			return ShopData.IsBuy(playerData, shop, buyNum, false);
		}
	}
	/// <summary>
	/// Returns 0 when the article is limited or has no shop record, and 1 for weapons and skills.
	/// For items it starts from the remaining stack room divided by the bundle size: 99 free slots
	/// with Num 10 gives 9.
	/// </summary>
	public int BuyMax{
		get{
			if(shop != null && ! IsLimitBuy){
				switch(shop.ArticleType)
				{
				case ArticleType.Item:
					if(shop.Num > 0){
						int stackMax = playerData.RemainingStackItem(shop.ArticleId);
						int itemStack = stackMax / shop.Num;

						// Applies only while a special-price limit exists and is not used up: a
						// limit of 5 with 3 already bought passes 5 - 3 = 2 to Range.
						if ((SpLimit != 0) && (SpLimit > SpPurchased)) {
							itemStack = UnityUtility.Range (0, itemStack, SpLimit - SpPurchased);
						}

						// Paid-with-charges articles return here, so they skip the balance and
						// material checks below.
						if(shop.IsChargesPay){
							return itemStack;
						}
						// With 1,000 gold and a unit price of 300, the balance allows 1000 / 300 =
						// 3 articles, passed to Range alongside the stack figure.
						if(currencyBeforeCount > 0 && Price > 0){
							itemStack = UnityUtility.Range(0, itemStack, currencyBeforeCount / Price);
						}
						if(IsNeedMaterial_1){
							itemStack = UnityUtility.Range(0, itemStack, maxBuyMaterial_1);
						}
						if(IsNeedMaterial_2){
							itemStack = UnityUtility.Range(0, itemStack, maxBuyMaterial_2);
						}
						return itemStack;
					}
					break;
				case ArticleType.Weapon:
				case ArticleType.Skill:
					return 1;
				default:
					break;
				}
			}
			return 0;
		}
	}
	/// <summary>
	/// Price for a single article, used for the unit price label and the balance-based limit in
	/// BuyMax.
	/// </summary>
	public int Price{
		get{
			return ShopData.GetBuyPrice(playerData, shop, 1);
		}
	}
	/// <summary>
	/// For material-trade articles the total is the first material's per-article count from the
	/// shop record; otherwise ShopData prices buyNum articles.
	/// </summary>
	public int PriceTotal{
		get{
			if(shop.Currency == CurrencyUnit.None){
				return materialNum_1;
			}
			return ShopData.GetBuyPrice(playerData, shop, buyNum);
		}
	}
	/// <summary>
	/// Prefix for the balance title labels. Gold and Ad give null, which string concatenation
	/// treats as empty, so their titles are just the following system text.
	/// </summary>
	string currencyUnit{
		get{
			switch(shop.Currency){
			case CurrencyUnit.Gold:
				return null;
			case CurrencyUnit.Gem:
				return SystemText.Gem.GetText();
			case CurrencyUnit.None:
				return materialItem_1Name;
			default:
				return null;
			}
		}
	}

	public int BuyNum{
		get{
			return buyNum;
		}
	}
	/// <summary>
	/// Balance in the article's own currency; for material trades this is the held count of
	/// material 1, and for Ad it is the remaining ad count.
	/// </summary>
	int currencyBeforeCount{
		get{
			switch(shop.Currency){
			case CurrencyUnit.Gem:
				return ValbenixGem.GetGemCount();
			case CurrencyUnit.Gold:
				return playerData.Money;
			case CurrencyUnit.None:
				return haveMaterialNum_1;
			case CurrencyUnit.Ad:
				return AdManager.LeftCount;
			default:
				return 0;
			}
		}
	}
	/// <summary>
	/// Used only when PriceHeaderLabelAddFlag is set; currencies without a format fall back to the
	/// bare number.
	/// </summary>
	string priceFormat{
		get{
			switch(shop.Currency){
			case CurrencyUnit.Gem:
				return SystemText.GemFormat.GetText();
			case CurrencyUnit.Gold:
				return SystemText.MoneyFormat.GetText();
			default:
				return "{0}";
			}
		}
	}
	/// <summary>
	/// Can go negative when the player is short: 100 gems minus a 120-gem total shows -20, drawn in
	/// the warning colour because IsBuy is then false.
	/// </summary>
	int currencyAfterCount{
		get{
			return currencyBeforeCount - PriceTotal;
		}
	}

	/// <summary>
	/// Reads the base drawer's Type and Id, set by the base Initialize call; weapons and skills
	/// count as 0 or 1.
	/// </summary>
	int haveCount{
		get{
			switch(Type)
			{
			case ArticleType.Item:
				return playerData.CountItem(Id);
			case ArticleType.Weapon:
				return playerData.IsHaveWeapon(Id) ? 1 : 0;
			case ArticleType.Skill:
				return playerData.IsHaveSkill(Id) ? 1 : 0;
			default:
				break;
			}
			return 0;
		}
	}

	/// <summary>
	/// Both special-price values load on first use and stay cached until the drawer shows a shop row again.
	/// </summary>
	int SpPurchased{
		get{
			setSpLimit ();
			return spPurchased ?? 0;
		}
	}

	int SpLimit{
		get{
			setSpLimit ();
			return spLimit ?? 0;
		}
	}

	/// <summary>
	/// Loads once while spPurchased is null; articles without a special price get 0 for both
	/// values, and 0 as the limit disables every special-price branch.
	/// </summary>
	void setSpLimit(){
		int purchased = 0;
		int limit = 0;
		if (spPurchased == null) {
			if (shop.IsSpecialPrice) {
				shop.GetSpecialPurchasedAndLimit (out purchased, out limit);
			}

			spPurchased = purchased;
			spLimit = limit;
		}
	}

	//---------------------------------------------------------------------------------
	public void Initialize(MasterShop shop)
	{
		this.shop = shop;
		// Clearing this makes the next SpPurchased or SpLimit read reload the counts for the new
		// shop record; spLimit is overwritten at the same time.
		spPurchased = null;
		Initialize(shop.ArticleType, shop.ArticleId, shop.Num);

		if (shop.Currency == CurrencyUnit.Ad) {
			foreach(var obj in AdDisableObject){
				obj.SetActive (false);
			}
		}

		// Material records are looked up before SetBuyCount below, which reads MaterialItem_1 and
		// MaterialItem_2 for names and icons.
		if(IsNeedMaterial_1){
			materialItem_1 = Master.GetItemRecord(shop.MaterialItemId_1);
		}
		if(IsNeedMaterial_2){
			materialItem_2 = Master.GetItemRecord(shop.MaterialItemId_2);
		}
		SetBuyCount(1, shop.RatePrice);

		setLimitDate (shop);
	}

	/// <summary>
	/// Writes an empty string when TestLimitDate returns DateTime.MaxValue; otherwise the date is
	/// formatted and passed through the JST-to-EST conversion before filling the sale format.
	/// </summary>
	void setLimitDate(MasterShop shop){
		if (LimitDateLabel != null) {
			System.DateTime meadianEndDate = UnityUtility.TestLimitDate (shop.EndDate, 1, 0, 0);
			if (meadianEndDate != System.DateTime.MaxValue) {
				LimitDateLabel.text = string.Format (SystemText.SaleUntilFormat.GetText (), GameSystem.ChangeFormatDateStringJST2EST (GameSystem.Date2String (meadianEndDate), false));
			} else {
				LimitDateLabel.text = string.Empty;
			}
		}
	}

	/// <summary>
	/// Redraws every label for count articles; rate is the discount percentage and adds a red
	/// off-note to the price when above zero. Each label is optional and skipped when not assigned.
	/// </summary>
	public void SetBuyCount(int count, int rate)
	{
		buyNum = count;

		if(NodeBg != null){
			NodeBg.color = shop.IsSpecialPrice ? AbstractRoot.SaleCellColor : Color.white;
		}

		if (SpecialPriceMark != null) {
			SpecialPriceMark.gameObject.SetActive (shop.IsSpecialPrice);
		}

		if (BonusMark != null) {
			BonusMark.gameObject.SetActive (shop.IsEnableBonus);
			BonusMark.alpha = 1f;

			// The fade tween runs only when the article has both a bonus and a special price;
			// alpha is reset to 1 first so a stopped tween does not leave the mark faded.
			var comp = BonusMark.gameObject.GetComponent<TweenAlpha> ();
			if (comp != null) {
				comp.enabled = shop.IsEnableBonus && shop.IsSpecialPrice;
			}
		}

		if(PriceLabel != null){
			// The #,0 format adds group separators, so 12345 shows as 12,345 under an
			// invariant-style culture.
			var priceText = string.Format("{0:#,0}", Price);
			if (PriceHeaderLabelAddFlag) {
				priceText = string.Format (priceFormat, Price);
			}

			if (rate > 0) {
				// The [FF0000] and [-] tags are NGUI colour markup, so a rate of 20 appends a red
				// (20%OFF).
				priceText += string.Format ("[FF0000]({0:D}%OFF)[-]", rate);
			}

			PriceLabel.text = priceText;

		}
		if(PriceTotalLabel != null){
			PriceTotalLabel.text = string.Format("{0:#,0}", PriceTotal);
		}
		if(CountLabel != null){
			CountLabel.text = buyNum.ToString();
		}

		// Gold articles clear all four balance labels; other currencies show the balance before
		// and after buying, coloured by IsBuy.
		if(CurrencyBeforeTitleLabel != null){
			if(shop.Currency == CurrencyUnit.Ad){
				CurrencyBeforeTitleLabel.text = currencyUnit + SystemText.AdShowCount.GetText();
			}else 
			if(shop.Currency != CurrencyUnit.Gold){
				CurrencyBeforeTitleLabel.text = currencyUnit + SystemText.HaveNum.GetText();
			}else{
				CurrencyBeforeTitleLabel.text = null;
			}
		}
		if(CurrencyBeforeCountLabel != null){
			if(shop.Currency != CurrencyUnit.Gold){
				CurrencyBeforeCountLabel.text = string.Format("{0:#,0}", currencyBeforeCount);
			}else{
				CurrencyBeforeCountLabel.text = null;
			}
		}
		if(CurrencyAfterTitleLabel != null){
			if(shop.Currency == CurrencyUnit.Ad){
				CurrencyAfterTitleLabel.text = string.Empty;
				CurrencyAfterTitleLabel.color = IsBuy ? AbstractRoot.DefaultTextColor : AbstractRoot.WarningTextColor;
			}else
			if(shop.Currency != CurrencyUnit.Gold){
				CurrencyAfterTitleLabel.text = SystemText.AfterPurchaseBalance.GetText();
				CurrencyAfterTitleLabel.color = IsBuy ? AbstractRoot.DefaultTextColor : AbstractRoot.WarningTextColor;
			}else{
				CurrencyAfterTitleLabel.text = null;
			}
		}
		if(CurrencyAfterCountLabel != null){
			if(shop.Currency != CurrencyUnit.Gold){
				CurrencyAfterCountLabel.text = string.Format("{0:#,0}", currencyAfterCount);
				CurrencyAfterCountLabel.color = IsBuy ? AbstractRoot.DefaultTextColor : AbstractRoot.WarningTextColor;
			}else{
				CurrencyAfterCountLabel.text = null;
			}
		}

		RefleshHaveCount();

		//素材１
		if(Material1Icon != null){
			// Hidden and cleared first so an icon from a previous article does not stay visible
			// when the new one needs no material or its texture is still loading.
			Material1Icon.alpha = 0f;
			Material1Icon.mainTexture = null;
			if(IsNeedMaterial_1){
				UiUtility.Icon(this, Material1Icon, MaterialItem_1.PictureName, AssetBundleManager.FileType.ItemTexture, true);
			}
		}
		if(Material1NameLabel != null){
			if(IsNeedMaterial_1){
				Material1NameLabel.text = MaterialItem_1.Name;
				Material1NameLabel.color = isHaveMaterial_1 ? AbstractRoot.DefaultTextColor : AbstractRoot.WarningTextColor;
			}else{
				Material1NameLabel.text = "-";
				Material1NameLabel.color = AbstractRoot.DefaultTextColor;
			}
		}
		if(Material1CountLabel != null){
			if(IsNeedMaterial_1){
				Material1CountLabel.text = string.Format(SystemText.MaterialNumFormat.GetText(), haveMaterialNum_1, needMaterialNum_1);
				Material1CountLabel.color = isHaveMaterial_1 ? AbstractRoot.DefaultTextColor : AbstractRoot.WarningTextColor;
			}else{
				Material1CountLabel.text = SystemText.MaterialEmpty.GetText();
				Material1CountLabel.color = AbstractRoot.DefaultTextColor;
			}
		}
		if(Material1NeedCountLabel != null){
			if(IsNeedMaterial_1){
				Material1NeedCountLabel.text = needMaterialNum_1.ToString();
				Material1NeedCountLabel.color = isHaveMaterial_1 ? AbstractRoot.DefaultTextColor : AbstractRoot.WarningTextColor;
			}else{
				Material1NeedCountLabel.text = null;
			}
		}

		//素材２
		if(Material2Icon != null){
			Material2Icon.alpha = 0f;
			Material2Icon.mainTexture = null;
			if(IsNeedMaterial_2){
				UiUtility.Icon(this, Material2Icon, MaterialItem_2.PictureName, AssetBundleManager.FileType.ItemTexture, true);
			}
		}
		if(Material2NameLabel != null){
			if(IsNeedMaterial_2){
				Material2NameLabel.text = MaterialItem_2.Name;
				Material2NameLabel.color = isHaveMaterial_2 ? AbstractRoot.DefaultTextColor : AbstractRoot.WarningTextColor;
			}else{
				Material2NameLabel.text = "-";
				Material2NameLabel.color = AbstractRoot.DefaultTextColor;
			}
		}
		if(Material2CountLabel != null){
			if(IsNeedMaterial_2){
				Material2CountLabel.text = string.Format(SystemText.MaterialNumFormat.GetText(), haveMaterialNum_2, needMaterialNum_2);
				Material2CountLabel.color = isHaveMaterial_2 ? AbstractRoot.DefaultTextColor : AbstractRoot.WarningTextColor;
			}else{
				Material2CountLabel.text = SystemText.MaterialEmpty.GetText();
				Material2CountLabel.color = AbstractRoot.DefaultTextColor;
			}
		}
		if(Material2NeedCountLabel != null){
			if(IsNeedMaterial_2){
				Material2NeedCountLabel.text = needMaterialNum_2.ToString();
				Material2NeedCountLabel.color = isHaveMaterial_2 ? AbstractRoot.DefaultTextColor : AbstractRoot.WarningTextColor;
			}else{
				Material2NeedCountLabel.text = null;
			}
		}

		// A quantity of zero leaves the warning label and warning objects as they were.
		if(buyNum != 0){
			if(WarningLabel != null){
				string text;
				// Only one warning is shown, checked in this order: purchase limit, missing
				// materials, short balance, then the license test.
				if(IsLimitBuy){
					text = SystemText.WarningItemLimit.GetText();
				}else if(! isHaveMaterial_1 || ! isHaveMaterial_2){
					if(shop.Currency == CurrencyUnit.None){
						text = string.Format(SystemText.WarningCurrencyShortage.GetText(), materialItem_1Name);
					}else{
						text = SystemText.WarningMaterialShortage.GetText();
					}
				}else if(! isHaveMoney){
					switch(shop.Currency){
					case CurrencyUnit.Gem:
						text = SystemText.WarningGemShortage.GetText();
						break;
					case CurrencyUnit.Gold:
						text = SystemText.WarningMoneyShortage.GetText();
						break;
					default:
						text = null;
						break;
					}
				}else{
					var license = testLicense;
					if(license != ShopLicense.None){
						text = license.GetWarningText();
					}else{
						text = null;
					}
				}

				// 特価用追加
				if (string.IsNullOrEmpty(text) && (shop != null) && (SpLimit != 0)) {
					text = string.Format (SystemText.SpecialPrice.GetText (), rate, SpPurchased, SpLimit);
				}

				WarningLabel.text = text;
			}
			foreach(var obj in WarningObjects){
				if(obj != null){
					obj.SetActive(! IsBuy);
				}
			}
		}
	}

	/// <summary>
	/// Refreshes only the held-count label, without recomputing prices or warnings.
	/// </summary>
	public void RefleshHaveCount()
	{
		if(HaveCountLabel != null){
			HaveCountLabel.text = string.Format(SystemText.HaveNumFormat.GetText(), haveCount);
		}
	}
}
