/*
 * Builds the list of master shop records that one character may see in one shop, and carries out
 * buying and selling against those records. The constructor filters Master.GetShopRecords by a
 * currency rule chosen from the id range, then by quest, country level, season, license and range.
 * ListBuy narrows that list with IsBuy, which combines the license, stock limit, material and
 * money checks. Buy repeats IsBuy, consumes materials, grants the article and then charges the
 * currency. The Choice helpers pick a random record from a fresh ShopData and may buy it, while
 * ListSale and Sale do the same job for selling bag items.
 */
using System;
using System.Collections.Generic;

public class ShopData
{
	/// <summary>
	/// Normal shop ids form the inclusive range 1..7, and the constructor keeps only gold-priced
	/// records for them.
	/// </summary>
	private const int NormalShopIdMin = 1;
	private const int NormalShopIdMax = 7;

	public const int WialaShopId = 1;
	public const int WeaponShopId = 2;
	public const int WorkShopId = 3;
	public const int GrocerShopId = 4;
	public const int FlowerShopId = 5;
	public const int CaravanShopId = 6;
	public const int PcCaravanShopId = 7;

	/// <summary>
	/// Charges shop ids span 100..199 inclusive (100 + 99), and every id from DefaultChargesShopId
	/// to AdsItemShopId (125) falls inside it.
	/// </summary>
	private const int ChargesShopIdMin = 100;
	private const int ChargesShopIdMax = (int)(ChargesShopIdMin + 99);

	public const int DefaultChargesShopId = 100;
	public const int PremiumTicketChargesShopId = (int)(ChargesShopIdMin + 1);
	public const int SummonsChargesShopId = (int)(ChargesShopIdMin + 2);
	public const int SkipChargesShopId = (int)(ChargesShopIdMin + 3);
	public const int ArenaChargesShopId = (int)(ChargesShopIdMin + 4);
	public const int RewindChargesShopId = (int)(ChargesShopIdMin + 5);
	public const int GrowFarmChargesShopId = (int)(ChargesShopIdMin + 6);
	public const int DungeonHealChargesShopId = (int)(ChargesShopIdMin + 7);
	public const int DungeonBoostChargesShopId = (int)(ChargesShopIdMin + 8);
	public const int AmuletChargesShopId = (int)(ChargesShopIdMin + 9);
	public const int DungeonMemberKeepChargesShopId = (int)(ChargesShopIdMin + 10);
	public const int AnnihilationMonsterChargesShopId = (int)(ChargesShopIdMin + 11);
	public const int CharacterSlotChargesShopId = (int)(ChargesShopIdMin + 12);
	public const int FriendListSlotChargesShopId = (int)(ChargesShopIdMin + 13);
	public const int CostumeGachaTicketChargesShopId = (int)(ChargesShopIdMin + 14);
	public const int WarpAreaAddSlotChargesShopId = (int)(ChargesShopIdMin + 15);
	public const int WarpAreaRegistrationChargesShopId = (int)(ChargesShopIdMin + 16);
	/// <summary>
	/// These two ids are typed uint rather than int, and their values 117 and 118 still lie in the
	/// charges range.
	/// </summary>
	public const uint MigrantPassportChargesShopId = (uint)(ChargesShopIdMin + 17);
	public const uint EnchantAddLimitChargesShopId = (uint)(ChargesShopIdMin + 18);
	public const int FightGachaTicketChargesShopId = (int)(ChargesShopIdMin + 19);
	public const int AnnihilationPvPChargesShopId = (int)(ChargesShopIdMin + 20);
	public const int AnnihilationBossChargesShopId = (int)(ChargesShopIdMin + 21);
	public const int AnnihilationMatchChargesShopId = (int)(ChargesShopIdMin + 22);
	public const int LicenseCostumeChargesShopId = (int)(ChargesShopIdMin + 23);
	public const int InteriorGachaTicketChargesShopId = (int)(ChargesShopIdMin + 24);
	public const int AdsItemShopId = (int)(ChargesShopIdMin + 25);

	/// <summary>
	/// Ids 210 and 211 lie outside both ranges, so the constructor keeps only records with
	/// CurrencyUnit.None for them.
	/// </summary>
	public const int TradeShopCostumeId = 210;
	public const int TradeShopItemId = 211;

	/// <summary>
	/// The id given to the constructor picks both the master records and the currency filter.
	/// </summary>
	private uint shopId;
	/// <summary>
	/// This field stays null when no record passes the filters. Count and IsExist treat null as
	/// empty, but ListShop returns the null as it is.
	/// </summary>
	private List<MasterShop> listShop;

	public ShopData(uint what, HumanData man)
	{
		shopId = what;
		listShop = null;

		List<MasterShop> wRecords = Master.GetShopRecords(what);
		if (wRecords != null)
		{
			// A null man falls back to WorldData.PlayerData, and that character is used for the
			// license test.
			if (man == null)
				man = WorldData.PlayerData;

			for (int i = 0; i < wRecords.Count; ++i)
			{
				MasterShop wShop = wRecords[i];
				if (wShop != null)
				{
					// The currency filter depends on the id. For example, id 3 keeps only Gold
					// records, id 103 keeps only IsChargesPay records, and id 210 keeps only
					// records with no currency.
					if (IsNormalShop(shopId))
					{
						if (wShop.Currency != CurrencyUnit.Gold)
							continue;
					}
					else if (IsChargesShop(shopId))
					{
						if (!wShop.IsChargesPay)
							continue;
					}
					else
					{
						if (wShop.Currency != CurrencyUnit.None)
							continue;
					}

					// A nonzero FinishedQuestId hides the record until that quest is completed.
					// The check reads WorldData.PlayerData, not man.
					if (wShop.FinishedQuestId != 0)
					{
						if (!WorldData.PlayerData.IsCompletedQuest(wShop.FinishedQuestId))
							continue;
					}

					// A record is dropped when it needs a higher country level than the save
					// holds, is out of today's lottery season, fails the license test for man, or
					// has a Range that is present but not enabled. A null Range passes.
					if (wShop.CountryLevel > WorldData.SaveData.CurrentCountryLevel
						|| !WorldData.SaveData.Today.IsMatchLotterySeason(wShop.Season)
						|| TestLicense(man, wShop.License) != ShopLicense.None
						|| (wShop.Range != null && !wShop.Range.IsEnable))
						continue;

					// The list is allocated lazily, so a shop with no surviving record keeps
					// listShop null.
					if (listShop == null)
						listShop = new List<MasterShop>();

					listShop.Add(wShop);
				}
			}
		}
	}

	public string ShopName
	{
		get
		{
			// PcCaravanShopId (7) has no case here. So id 7 and every id outside 1..6 and 100..199
			// return null, while any charges id returns the one shared charges shop name.
			switch (shopId)
			{
			case WialaShopId: return SystemText.Shop1.GetText();
			case WeaponShopId: return SystemText.Shop2.GetText();
			case WorkShopId: return SystemText.Shop3.GetText();
			case GrocerShopId: return SystemText.Shop4.GetText();
			case FlowerShopId: return SystemText.Shop5.GetText();
			case CaravanShopId: return SystemText.Shop6.GetText();
			}

			if (IsChargesShop(shopId))
			{
				return SystemText.ChargesShop.GetText();
			}

			return null;
		}
	}

	public uint ShopId { get { return shopId; } }
	public List<MasterShop> ListShop { get { return listShop; } }
	public int Count { get { return (listShop != null) ? listShop.Count : 0; } }
	public bool IsExist { get { return Count > 0; } }


	public static bool IsNormalShop(uint shopId)
	{
		return NormalShopIdMin <= shopId && shopId <= NormalShopIdMax;
	}

	/// <summary>
	/// This is an inclusive check, so 199 is a charges shop while 200 and 210 are not.
	/// </summary>
	public static bool IsChargesShop(uint shopId)
	{
		return ChargesShopIdMin <= shopId && shopId <= ChargesShopIdMax;
	}



	/// <summary>
	/// sel is the number of sets. The method returns true once the article is granted and the
	/// currency branch finishes. It returns false when IsBuy, a material check or the grant fails,
	/// or when the ad purchase fails.
	/// </summary>
	public static bool Buy(HumanData man, MasterShop shop, int sel, ShopBuyConfirmPanel.BuyDelegate buyDelegate = null)
	{
		// For a player in the dead-view state, buying item 4020 is applied to the dead player's
		// data instead.
		if (man.IsPlayer && man.IsDeadViewPC && shop.ArticleType == ArticleType.Item && shop.ArticleId == 4020 && man.GetDeadPlayer != null)
		{
			man = man.GetDeadPlayer;
		}

		if (IsBuy(man, shop, sel))
		{
			// wDone turns true at the first failed step, which skips every later step and ends in
			// return false.
			bool wDone = false;

			// The price is computed once, before any material is taken. For example, Price 300
			// with sel 2 gives 600.
			int wPrice = GetBuyPrice(man, shop, sel);

			if (shop.IsGemCurrency)
			{
				// 課金金額をプロモーションにした場合
				if (shop.Price <= 0 || sel <= 0)
				{
					GameSystem.IsCheater = false;
				}
			}

			// NOTE: アイテムの交換に必要なアイテム消費

			if (wDone == false && IsNeedMaterial_1(shop))
			{
				// Materials are counted again here, because IsBuy skips this check for
				// non-players. They are removed with a negative AddItem, so MaterialNum_1 3 with
				// sel 4 removes 12.
				int wHaveMaterialNum = HaveMaterialNum_1(man, shop);
				int wNeedMaterialNum = NeedMaterialNum_1(shop, sel);
				if (wHaveMaterialNum < wNeedMaterialNum)
				{
					// 材料が足りない
					wDone = true;
				}
				else
				{
					man.AddItem(shop.MaterialItemId_1, -wNeedMaterialNum);
				}
			}

			// When material 1 was short, wDone is already true and this block is skipped.
			if (wDone == false && IsNeedMaterial_2(shop))
			{
				int wHaveMaterialNum = HaveMaterialNum_2(man, shop);
				int wNeedMaterialNum = NeedMaterialNum_2(shop, sel);
				if (wHaveMaterialNum < wNeedMaterialNum)
				{
					// 材料が足りない
					wDone = true;
				}
				else
				{
					man.AddItem(shop.MaterialItemId_2, -wNeedMaterialNum);
				}
			}

			if (wDone == false)
			{
				// This shows the WarningGEM tutorial for articles 4003, 4004 and 3601. It runs on
				// the player gem branch and in the user-sale callback.
				Action afterItem = () =>
					{
						uint wItemId = shop.ArticleId;
						if (wItemId == 4003 || wItemId == 4004 || wItemId == 3601)
						{
							WorldData.TutorialInfo.Panel(man, TutorialData.ID.WarningGEM);
						}
					};

				switch (shop.ArticleType)
				{
				case ArticleType.Item:
					// Ad-currency items are not granted in this switch. The Ad branch below passes
					// the record to AdManager.BuyItem instead.
					if (!shop.IsAdCurrency)
					{
						// While a user sale is active, a player's gem-priced charges item goes
						// through UserSaleBuyRequest. The method returns true at once, with no
						// local payment, and afterItem and buyDelegate run later in the callback.
						if (UserSale.IsEnableSale && man.IsPlayer && shop.IsGemCurrency)
						{
							MasterItem wItem = shop.Item;
							if (wItem != null && wItem.IsCharges)
							{
								Action wCallback = () =>
								{
									afterItem();
									if(buyDelegate != null)
									{
										buyDelegate();
										buyDelegate = null;
									}
								};
								UserSaleBuyRequest.BuyChages7744(shop.Id, sel, wCallback);
								return true;
							}
						}

						// This grants sel sets of Num each, so sel 3 with Num 5 adds 15.
						int wCount = sel * shop.Num;
						man.AddItem(shop.ArticleId, wCount);
					}
					break;

				case ArticleType.Weapon:
					// When AddWeapon or AddSkill returns false, wDone is set, so no currency is
					// taken.
					wDone = !man.AddWeapon(shop.ArticleId);
					if (!wDone)
					{
						man.CompleteAchievement(AchievementData.Kind.BuyWeapon);
					}
					break;

				case ArticleType.Skill:
					wDone = !man.AddSkill(shop.ArticleId);
					break;

				default:
					// Other article types cannot be bought, and the method returns false.
					wDone = true;
					break;
				}

				if (wDone == false)
				{
					switch (shop.Currency)
					{
					// Trade records cost only materials, so this branch just logs the trade and
					// saves.
					case CurrencyUnit.None:
						ValbenixKPI.SendTrade(shop.ArticleType, shop.ArticleId, shop.Num, shop.MaterialNum_1, shop.ShopNo);
						WorldData.SavePC(false, true);
						break;

					case CurrencyUnit.Gold:
						// The price is always positive, so it is passed negated, as the gem
						// branch below does.
						man.AddMoney(-wPrice);
						if (man.IsPlayer)
						{
							MasterItem item = Master.GetItemRecord(shop.ArticleId);
							if (item != null && item.Category >= ArticleCategory.RightToUse)
							{
								ValbenixKPI.SendBuy(shop.ArticleType, shop.ArticleId, shop.Num, wPrice);
							}
						}
						break;

					case CurrencyUnit.Gem:
						// The bonus lottery id is forwarded only when the record enables a bonus,
						// and 0 is sent otherwise.
						uint wShopId = shop.IsEnableBonus ? shop.BonusLotteryId : 0u;
						wDone = ValbenixGem.SetUse(-wPrice, shop.ArticleId, wShopId);
						WorldData.SavePC(false, true);
						if (man.IsPlayer)
						{
							ValbenixKPI.SendGem(shop.ArticleType, shop.ArticleId, wPrice);
							afterItem();
						}
						break;

					case CurrencyUnit.Ad:
						if (man.IsPlayer)
						{
							// A failed ad purchase returns false without calling buyDelegate.
							if (!AdManager.BuyItem(shop, () =>
								{
									// アイテムを随時補充しないので常に更新
									ZoneAdsItem.GetAdsItem();
								}))
								return false;
						}

						break;
					}

					// buyDelegate is cleared after its single call.
					if (buyDelegate != null)
					{
						buyDelegate();
						buyDelegate = null;
					}

					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Returns true when the character cannot take the article. Items ask IsLimitStackItem with a
	/// total count, while weapons and skills check ownership. A null shop or any other type gives
	/// false.
	/// </summary>
	public static bool IsLimitBuy(HumanData man, MasterShop shop, int set = 1)
	{
		if (shop != null)
		{
			switch (shop.ArticleType)
			{
			case ArticleType.Item: return man.IsLimitStackItem(shop.ArticleId, set);
			case ArticleType.Weapon: return man.IsHaveWeapon(shop.ArticleId);
			case ArticleType.Skill: return man.IsHaveSkill(shop.ArticleId);
			}
		}

		return false;
	}

	public static bool IsHaveWeapon(HumanData man, MasterShop shop)
	{
		if (shop != null && shop.ArticleType == ArticleType.Weapon)
		{
			return man.IsHaveWeapon(shop.ArticleId);
		}

		return false;
	}

	public static bool IsHaveSkill(HumanData man, MasterShop shop)
	{
		if (shop != null && shop.ArticleType == ArticleType.Skill)
		{
			return man.IsHaveSkill(shop.ArticleId);
		}

		return false;
	}

	/// <summary>
	/// A material counts only when both its id and its amount are positive.
	/// </summary>
	public static bool IsNeedMaterial_1(MasterShop shop)
	{
		if (shop != null)
		{
			return (shop.MaterialItemId_1 > 0 && shop.MaterialNum_1 > 0);
		}

		return false;
	}

	public static int HaveMaterialNum_1(HumanData man, MasterShop shop)
	{
		if (shop != null)
		{
			return man.CountItem(shop.MaterialItemId_1);
		}

		return 0;
	}

	/// <summary>
	/// The need scales linearly, so MaterialNum_1 2 with buy 5 needs 10.
	/// </summary>
	public static int NeedMaterialNum_1(MasterShop shop, int buy)
	{
		if (shop != null)
		{
			return shop.MaterialNum_1 * buy;
		}

		return 0;
	}

	/// <summary>
	/// Only player characters are checked here. A null or non-player man passes, and Buy compares
	/// the counts itself before consuming.
	/// </summary>
	public static bool IsHaveMaterial_1(HumanData man, MasterShop shop, int sel)
	{
		if (man != null && man.IsPlayer && IsNeedMaterial_1(shop))
		{
			if (HaveMaterialNum_1(man, shop) < NeedMaterialNum_1(shop, sel))
				return false;
		}

		return true;
	}

	/// <summary>
	/// Material 2 follows the same rules as material 1.
	/// </summary>
	public static bool IsNeedMaterial_2(MasterShop shop)
	{
		if (shop != null)
		{
			return (shop.MaterialItemId_2 > 0 && shop.MaterialNum_2 > 0);
		}

		return false;
	}

	public static int HaveMaterialNum_2(HumanData man, MasterShop shop)
	{
		if (shop != null)
		{
			return man.CountItem(shop.MaterialItemId_2);
		}

		return 0;
	}

	public static int NeedMaterialNum_2(MasterShop shop, int buy)
	{
		if (shop != null)
		{
			return shop.MaterialNum_2 * buy;
		}

		return 0;
	}

	public static bool IsHaveMaterial_2(HumanData man, MasterShop shop, int sel)
	{
		if (man != null && man.IsPlayer && IsNeedMaterial_2(shop))
		{
			if (HaveMaterialNum_2(man, shop) < NeedMaterialNum_2(shop, sel))
				return false;
		}

		return true;
	}

	/// <summary>
	/// Multiplies the unit price by sel and passes the product to UnityUtility.Range with bounds 1
	/// and 9999999. A non-positive Price means the article is free and returns 0.
	/// </summary>
	public static int GetBuyPrice(HumanData man, MasterShop shop, int sel)
	{
		if (shop.Price > 0)
		{
			int wPrice = (int)shop.Price * sel;
			return UnityUtility.Range(1, 9999999, wPrice);
		}
		else
		{
			return 0;
		}
	}

	/// <summary>
	/// Compares the balance in the record's currency with GetBuyPrice. Gems and remaining ad views
	/// are read only for IsCharacterSlotPlayer, and everything else leaves the balance at 0. So
	/// CurrencyUnit.None passes only when the price is 0.
	/// </summary>
	public static bool IsHaveMoney(HumanData man, MasterShop shop, int set = 1)
	{
		if (man != null && shop != null && set > 0)
		{
			int wMoney = 0;
			switch (shop.Currency)
			{
			case CurrencyUnit.Gold: wMoney = man.Money; break;
			case CurrencyUnit.Gem:
				if (man.IsCharacterSlotPlayer)
				{
					wMoney = ValbenixGem.GetGemCount();
				}
				break;

			case CurrencyUnit.Ad:
				if (man.IsCharacterSlotPlayer)
				{
					wMoney = AdManager.LeftCount;
				}
				break;

			}

			if (wMoney >= GetBuyPrice(man, shop, set))
				return true;
		}

		return false;
	}

	/// <summary>
	/// Returns the license itself when man fails it, or None when allowed. None and any license
	/// without a case always pass.
	/// </summary>
	public static ShopLicense TestLicense(HumanData man, ShopLicense license)
	{
		switch (license)
		{
		case ShopLicense.OnlyKnight: if (!man.IsKnightCostume) return ShopLicense.OnlyKnight; break;
		case ShopLicense.OnlyStriker: if (!man.IsStrikerCostume) return ShopLicense.OnlyStriker; break;
		case ShopLicense.OnlyGunner: if (!man.IsGunnerCostume) return ShopLicense.OnlyGunner; break;
		case ShopLicense.OnlyFarmer: if (!man.IsFarmerCostume) return ShopLicense.OnlyFarmer; break;
		case ShopLicense.DisableTraveler: if (man.IsTraveler) return ShopLicense.DisableTraveler; break;
		case ShopLicense.DisableChild: if (!man.IsAdult) return ShopLicense.DisableChild; break;
		case ShopLicense.DisableAdult: if (man.IsAdult) return ShopLicense.DisableAdult; break;
		case ShopLicense.OnlyPlayer: if (!man.IsPlayer) return ShopLicense.OnlyPlayer; break;
		case ShopLicense.OnlyAdultPC: if (!(man.IsPlayer && man.IsAdult)) return ShopLicense.OnlyAdultPC; break;
		case ShopLicense.OnlyChildPC: if (!(man.IsPlayer && !man.IsAdult)) return ShopLicense.OnlyChildPC; break;
		}

		return ShopLicense.None;
	}

	/// <summary>
	/// checkMoney false lets callers list records regardless of the balance.
	/// </summary>
	public static bool IsBuy(HumanData man, MasterShop shop, int set = 1, bool checkMoney = true)
	{
		if (man != null && shop != null && set > 0)
		{
			if (TestLicense(man, shop.License) != ShopLicense.None)
				return false;

			// The stock limit is tested with the total item count, so Num 5 with set 2 checks 10.
			if (IsLimitBuy(man, shop, shop.Num * set) ||
				IsHaveMaterial_1(man, shop, set) == false ||
				IsHaveMaterial_2(man, shop, set) == false)
				return false;

			// Characters that are not slot players cannot buy items flagged IsMustNotHaveNPC.
			if (!man.IsCharacterSlotPlayer && shop.IsItem && shop.Item.IsMustNotHaveNPC)
				return false;

			if (checkMoney && IsHaveMoney(man, shop, set) == false)
				return false;

			return true;
		}

		return false;
	}

	/// <summary>
	/// An item is sellable when it exists, its Count is positive and no more than man holds of that
	/// id, its price is positive, and it is not a charges item.
	/// </summary>
	public static bool IsSale(HumanData man, ItemData item)
	{
		if (item.IsExist && 0 < item.Count && item.Count <= man.CountItem(item.Id) && 0 < item.Price && !item.IsCharges)
			return true;

		return false;
	}

	/// <summary>
	/// Removes the item's whole Count and pays GetSalePrice for that count.
	/// </summary>
	public static bool Sale(HumanData man, ItemData item)
	{
		if (IsSale(man, item))
		{
			// アイテム消費
			man.AddItem(item.Id, -item.Count);

			// 売却金入手
			int price = GetSalePrice(man, item.Price, item.Count);
			man.AddMoney(price);

			return true;
		}

		return false;
	}

	/// <summary>
	/// The unit price is scaled by SaleMagnitude as a float, multiplied by sel and truncated to
	/// int. For example, price 100 at 0.5 with sel 3 gives 150.
	/// </summary>
	public static int GetSalePrice(HumanData man, int price, int sel)
	{
		if (0 < price && 0 < sel)
		{
			float wPrice = price * man.SaleMagnitude;
			return UnityUtility.Range(1, 9999999, (int)(wPrice * sel));
		}

		return 0;
	}


	/// <summary>
	/// Keeps records of the given article type that pass IsBuy for sel sets. It returns null, not
	/// an empty list, when nothing matches or when man, listShop or sel rules it out.
	/// </summary>
	public List<MasterShop> ListBuy(HumanData man, int sel, bool checkMoney = true, ArticleType type = ArticleType.Item)
	{
		if (man != null && listShop != null && sel > 0)
		{
			List<MasterShop> list = null;

			for (int i = 0; i < listShop.Count; ++i)
			{
				MasterShop shop = listShop[i];
				if (shop != null && shop.ArticleType == type)
				{
					// NOTE: 存在チェックも含まれるためListSale処理と一緒に考えること
					if (IsBuy(man, shop, sel, checkMoney))
					{
						if (list == null)
							list = new List<MasterShop>();

						list.Add(shop);
					}
				}
			}

			return list;
		}

		return null;
	}


	/// <summary>
	/// Picks from the records man can afford. On a harvest day, article 410 wins if offered. In
	/// shop 5 (FlowerShopId), an adult who is single and not engaged gets engagement items at
	/// OldLover rank and adult non-engagement gifts otherwise. If neither rule applies, any record
	/// is picked at random.
	/// </summary>
	public static MasterShop ChoiceBuy(HumanData man, uint where, int sel)
	{
		ShopData wShopData = new ShopData(where, man);

		List<MasterShop> shoplist = wShopData.ListBuy(man, sel);
		if(shoplist != null && shoplist.Count > 0)
		{
			if(WorldData.SaveData.Today.IsHarvestDay)
			{
				uint bait = 410;
				MasterShop wBait = shoplist.Find((b) => b.ArticleId == bait);
				if (wBait != null)
					return wBait;
			}

			if (where == 5 && man.IsAdult && man.IsSingle && !man.IsEngaged)
			{
				List<MasterShop> flowers;
				if (man.LoveRank == FriendRank.OldLover)
				{
					flowers = shoplist.FindAll(b=>(b.IsItem && b.Item.IsEngage));
				}
				else
				{
					flowers = shoplist.FindAll(b => (b.IsItem && b.Item.IsAdult && b.Item.IsGift && !b.Item.IsEngage));
				}
				if(flowers != null && flowers.Count > 0)
				{
					return flowers[UnityUtility.RangeRandom(0, flowers.Count)];	
				}
			}

			return shoplist[UnityUtility.RangeRandom(0, shoplist.Count)];
		}

		return null;
	}

	/// <summary>
	/// Only non-players qualify. The threshold is day × Age × 25 × (DiligenceValue + 1), where day
	/// is ValueDay + 1 less 30 once it reaches 29. For example, ValueDay 4, Age 20 and
	/// DiligenceValue 1 give 5 × 20 × 25 × 2 = 5000.
	/// </summary>
	public static bool IsHavePresentMoney(HumanData man)
	{
		if (man != null && man.IsPlayer == false)
		{
			int day = WorldData.SaveData.Today.ValueDay + 1;
			if (day >= 29) day -= 30;
			if (man.Money >= day * man.Age * 25 * (man.Personality.DiligenceValue + 1))
				return true;
		}

		return false;
	}

	/// <summary>
	/// Runs ChoiceBuy and then Buy with the same sel. It returns the bought record, or null when
	/// nothing was chosen or Buy failed.
	/// </summary>
	public static MasterShop ChoiceRandomAndBuy(HumanData man, uint where, int sel)
	{
		MasterShop shop = ChoiceBuy(man, where, sel);
		if (shop != null)
		{
			if (Buy(man, shop, sel))
			{
				// 取得したアイテムを持ち身にする
				if (shop.ArticleType == ArticleType.Item)
				{
					man.SetHandItem(shop.ArticleId, true);
				}

				return shop;
			}
		}

		return null;
	}

	/// <summary>
	/// Lists work-shop records without the money check, keeps only non-event fishing bait items,
	/// and returns one at random.
	/// </summary>
	public static MasterShop ChoiceFishingBait(HumanData man)
	{
		ShopData wShopData = new ShopData(ShopData.WorkShopId, man);

		List<MasterShop> shoplist = wShopData.ListBuy(man, 1, false);
		if (shoplist != null && shoplist.Count > 0)
		{
			shoplist.RemoveAll(f => f.IsItem == false || f.Item.IsEvent || !f.Item.IsFishingBait);
			return shoplist[UnityUtility.RangeRandom(0, shoplist.Count)];
		}

		return null;
	}

	/// <summary>
	/// Lists work-shop records without the money check, keeps only non-event items that
	/// ActionData.TestSeed accepts for gType, and returns one at random.
	/// </summary>
	public static MasterShop ChoiceSeed(HumanData man, GardenType gType)
	{
		ShopData wShopData = new ShopData(ShopData.WorkShopId, man);

		List<MasterShop> shoplist = wShopData.ListBuy(man, 1, false);
		if (shoplist != null && shoplist.Count > 0)
		{
			shoplist.RemoveAll(f => f.IsItem == false || f.Item.IsEvent || !ActionData.TestSeed(f.Item, gType));
			return shoplist[UnityUtility.RangeRandom(0, shoplist.Count)];
		}

		return null;
	}


	/// <summary>
	/// Applies only to the caravan shop, for a man whose weapon exists and has normal rarity.
	/// Affordable weapon records are then filtered by role, and null is returned otherwise.
	/// </summary>
	public static List<MasterShop> BuyWeaponList(HumanData man, uint where)
	{
		if (where == ShopData.CaravanShopId && man != null)
		{
			WeaponData wWeapon = man.Weapon;
			if (wWeapon.IsExist)
			{
				if(man.Weapon.IsRarityNormal)
				{
					// The knight test runs first, so a man who also counts as a striker or gunner
					// gets Slash weapons.
					if (man.IsKnight || WorldData.Companys.Knights.IsChoiceEntry(man))
					{
						ShopData wShopData = new ShopData(where, man);
						List<MasterShop> shoplist = (wShopData != null) ? wShopData.ListBuy(man, 1, true, ArticleType.Weapon) : null;

						if (shoplist != null)
						{
							return shoplist.FindAll(f => f.Weapon != null && f.Weapon.Attribute == WeaponAttribute.Slash);
						}
					}
					else if (man.IsStriker)
					{
						ShopData wShopData = new ShopData(where, man);
						List<MasterShop> shoplist = (wShopData != null) ? wShopData.ListBuy(man, 1, true, ArticleType.Weapon) : null;

						if (shoplist != null)
						{
							return shoplist.FindAll(f => f.Weapon != null && f.Weapon.Attribute == WeaponAttribute.Blow);
						}
					}
					else if (man.IsGunner || WorldData.Companys.Gunners.IsCandidate(man))
					{
						ShopData wShopData = new ShopData(where, man);
						List<MasterShop> shoplist = (wShopData != null) ? wShopData.ListBuy(man, 1, true, ArticleType.Weapon) : null;

						if (shoplist != null)
						{
							return shoplist.FindAll(f => f.Weapon != null && f.Weapon.Attribute == WeaponAttribute.Shoot);
						}
					}
				}
			}
		}

		return null;
	}

	/// <summary>
	/// Falls back to ChoiceRandomAndBuy with one set for every other shop. It does the same when
	/// the caravan path gives no list, an empty list or a failed Buy.
	/// </summary>
	public static MasterShop ChoiceWeaponAndBuy(HumanData man, uint where)
	{
		if (where == ShopData.CaravanShopId)
		{
			List<MasterShop> shoplist = BuyWeaponList(man, where);
			if (shoplist != null && shoplist.Count > 0)
			{
				MasterShop shop = shoplist[UnityUtility.RangeRandom(0, shoplist.Count)];
				if(shop != null)
				{
					if (Buy(man, shop, 1))
					{
						return shop;
					}
				}
			}
		}
		return  ChoiceRandomAndBuy(man, where, 1);
	}


	/// <summary>
	/// SalePriority items are always listed. For food, seeds, fishing bait and gifts, the first of
	/// each kind is kept and later ones are listed, so three food items list the second and third.
	/// </summary>
	public static List<ItemData> ListSale(HumanData man)
	{
		if(man != null)
		{
			ItemData[] wBags = man.FindBagItems(f => IsSale(man, f));
			if(wBags != null && wBags.Length > 0)
			{
				List<ItemData> wall = null;

				int wBarCount = 0;
				int wSeedCount = 0;
				int wBaitCount = 0;
				int wGiftCount = 0; // NOTE: ジャンルでプレゼント

				for(int i=0; i<wBags.Length; i++)
				{
					ItemData item = wBags[i];
					// The || short-circuits, so a counter advances only when the earlier
					// conditions fail. A SalePriority item advances none of them.
					if (item.TestFlag(MasterItem.Flags.SalePriority) ||
						(item.Type == ItemType.Food && ++wBarCount >= 2) ||
						(item.Type == ItemType.Seed && ++wSeedCount >= 2) ||
						(item.Type == ItemType.FishingBait && ++wBaitCount >= 2) ||
						(item.IsGift && ++wGiftCount >= 2))
					{
						if(wall == null)
						{
							wall = new List<ItemData>();
						}

						wall.Add(item);
					}
				}

				return wall;
			}
		}

		return null;
	}

	/// <summary>
	/// Returns true whenever the list was non-empty, even when a single Sale fails.
	/// </summary>
	public static bool ChoiceItemAndSale(HumanData man)
	{
		if (man != null)
		{
			List<ItemData> wList = ListSale(man);
			if (wList != null && wList.Count > 0)
			{
				foreach (ItemData item in wList)
				{
					Sale(man, item);
				}
				return true;
			}
		}

		return false;
	}
}
