/*
 * Tests buying and selling through ShopData and the shop panels over the loaded masters: gold
 * purchases, the shop screen's tap-and-confirm flow, the two amber exchanges, the gem-priced
 * charges shops, a trade shop paid in amber, selling, and licence checks. The constructor sets the
 * player's money to 100 and empties bread, amber and tonic, so every money and count asserted
 * later is absolute. From the asserts, bread costs 30 gold and sells for 30, and a tonic costs 3
 * amber.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Buying and selling in the shops (J21): gold shops, trade shops (paid in items) and the shop licence rules.
[Collection("Game")]
public class ShopTests : IDisposable
{
	readonly MaintenanceRoot root;
	readonly HumanData pc;
	const uint Bread = 1300, Coin = ItemLabel.Amber, Tonic = 3900;

	public ShopTests()
	{
		pc = GameFixture.Player();
		root = new GameObject("UI Root").AddComponent<MaintenanceRoot>();
		Engine.Step(0.1f);
		GameFixture.Masters();
		pc.Money = 100;
		// Adding minus the held count empties the stack, whatever a previous test left.
		pc.AddItem(Bread, -pc.CountItem(Bread));
		pc.AddItem(Coin, -pc.CountItem(Coin));
		pc.AddItem(Tonic, -pc.CountItem(Tonic));
	}

	public void Dispose()
	{
		UnityEngine.Object.Destroy(root.gameObject);
		Engine.Step(0.1f);
	}

	[Fact]
	public void GoldShopBuyTakesThePriceAndPutsTheItemInTheBag()
	{
		// Single fails if the grocer lists bread more than once or not at all.
		MasterShop offer = new ShopData(ShopData.GrocerShopId, pc).ListShop.Single(s => s.ArticleId == Bread);
		var panel = root.AddShopBuyConfirmPanel(offer).GetComponent<ShopBuyConfirmPanel>();
		panel.BuyButtonClick();
		// 100 - 30 = 70.
		Assert.Equal(70, pc.Money);
		Assert.Equal(1, pc.CountItem(Bread));
	}

	// The shop screen: its buy tab lists the offers once the shop is handed over; a tapped offer, confirmed, is bought
	[Fact]
	public void ShopScreenListsItsOffersAndATappedOneIsBought()
	{
		var shop = root.AddShopPanel(ShopData.GrocerShopId).GetComponent<ShopPanel>();
		Engine.Step(0.1f);	// the first frame: the buy tab's toggle shows its list
		var cells = shop.BuyPanel.GetComponentsInChildren<ShopBuyListCell>();
		// One cell per offer the shop data lists.
		Assert.Equal(shop.ShopData.ListShop.Count, cells.Length);
		// Tapping a cell opens the confirm panel that the next line confirms.
		cells.Single(c => c.Shop.ArticleId == Bread).OnClick();
		root.FindPanels<ShopBuyConfirmPanel>().Single().BuyButtonClick();
		Assert.Equal(70, pc.Money);
		Assert.Equal(1, pc.CountItem(Bread));
		shop.Close();
	}

	// The shop menu's two amber exchanges (their shops named by the running Amber1/Amber2 gacha rows) list their offers
	[Fact]
	public void AmberExchangesOpenFromTheShopMenuWithTheirOffers()
	{
		var menu = root.AddShopMenuPanel().GetComponent<ShopMenuPanel>();
		menu.TradeAmberShop1ButtonClick();
		Engine.Step(0.1f);
		var trade = root.FindPanels<TradeShopListPanel>().Single();
		Assert.Equal(5100u, Assert.Single(trade.GetComponentsInChildren<TradeShopListCell>()).ArticleId);	// plain clothes
		trade.Close();
		menu.TradeAmberShop2ButtonClick();
		Engine.Step(0.1f);
		trade = root.FindPanels<TradeShopListPanel>().Single();
		// Equal compares the sequence, so the order of the two offers is checked too.
		Assert.Equal(new[] { Tonic, 2502u }, trade.GetComponentsInChildren<TradeShopListCell>().Select(c => c.ArticleId));	// and the hair catalogue
		trade.Close();
	}

	// The gem shops the code opens where an item is lacking (ShopData's ids): each lists the article its name says, priced in gems;
	// without gems its buy is refused (the shortage alert), with gems (a serial code's) it is bought.
	[Fact]
	public void ChargesShopsListTheArticleTheirNameSaysForGems()
	{
		// Maps each charges shop id to a test of the one article that shop must sell.
		var article = new Dictionary<int, Func<MasterItem, bool>> {
			{ ShopData.RewindChargesShopId, i => i.Type == ItemType.Rewind },
			{ ShopData.GrowFarmChargesShopId, i => i.Type == ItemType.GrowFarm && i.EffectValue == (int)GardenType.Wheat },
			{ ShopData.DungeonBoostChargesShopId, i => i.IsDungeonBoost },
			{ ShopData.AmuletChargesShopId, i => i.IsAmulet },
			{ ShopData.DungeonMemberKeepChargesShopId, i => i.Id == ItemLabel.DungeonMemberKeep },
			{ ShopData.AnnihilationMonsterChargesShopId, i => i.Type == ItemType.Annihilation && i.EffectValue == 1 },
			{ ShopData.AnnihilationBossChargesShopId, i => i.Type == ItemType.Annihilation && i.EffectValue == 2 },
			{ ShopData.AnnihilationMatchChargesShopId, i => i.Type == ItemType.Annihilation && i.EffectValue == 3 },
			{ ShopData.AnnihilationPvPChargesShopId, i => i.Id == ItemLabel.PvpAnnihilation && i.EffectValue == 4 },
			{ ShopData.CharacterSlotChargesShopId, i => i.Type == ItemType.CharacterSlot },
			{ ShopData.FriendListSlotChargesShopId, i => i.Id == ItemLabel.FriendListSlot },
			{ ShopData.WarpAreaAddSlotChargesShopId, i => i.Id == ItemLabel.WarpAreaAddSlot },
			{ ShopData.WarpAreaRegistrationChargesShopId, i => i.Id == ItemLabel.WarpAreaRegistration },
			{ (int)ShopData.EnchantAddLimitChargesShopId, i => i.Id == ItemLabel.EnchantAddLimit },
			{ ShopData.LicenseCostumeChargesShopId, i => ItemLabel.IsCostumeLicences(i.Id) },
		};
		foreach (var shop in article)
		{
			var list = root.AddShopPanel((uint)shop.Key).GetComponent<ChargesShopListPanel>();
			Engine.Step(0.1f);
			// Assert.Single: each charges shop lists exactly one offer.
			ChargesShopListCell cell = Assert.Single(list.GetComponentsInChildren<ChargesShopListCell>());
			Assert.True(shop.Value(cell.Shop.Item), shop.Key + " sells " + cell.Shop.Item.Name);
			Assert.True(cell.Shop.IsGemCurrency && cell.Shop.Price > 0);
			// The price label shows the plain number of gems.
			Assert.Equal(cell.Shop.Price.ToString(), cell.GetComponent<ShopArticleInfoDrawer>().PriceLabel.text);
			list.Close();
		}

		// A fresh guest account before the gem purchases, which go through the server.
		GameFixture.LoginGuest();
		uint keep = ItemLabel.DungeonMemberKeep;
		var keepShop = root.AddShopPanel((uint)ShopData.DungeonMemberKeepChargesShopId).GetComponent<ChargesShopListPanel>();
		Engine.Step(0.1f);
		// The gem balance is set to zero through the login data.
		ValbenixGem.Login(new Dictionary<string, object> { { "gem_data", new Dictionary<string, object> { { "gem", "0" } } } });
		keepShop.SelectCell(keepShop.GetComponentsInChildren<ChargesShopListCell>().Single());
		root.FindPanels<ShopBuyConfirmPanel>().Single().BuyButtonClick();
		// Line breaks in the alert are turned into spaces so a wrapped message still contains the
		// text.
		Assert.Contains(SystemText.ShopGemShortageMessage.GetText(), root.FindPanels<AlertPanel>().Single().MessageLabel.text.Replace("\n", " "));
		Assert.Equal(0, pc.CountItem(keep));
		root.FindPanels<AlertPanel>().Single().Close();
		// Both panels are closed so the next pick opens a new confirm panel.
		root.FindPanels<ShopBuyConfirmPanel>().Single().Close();
		ValbenixGem.Login(new Dictionary<string, object> { { "gem_data", new Dictionary<string, object> { { "gem", "60" } } } });
		keepShop.SelectCell(keepShop.GetComponentsInChildren<ChargesShopListCell>().Single());
		root.FindPanels<ShopBuyConfirmPanel>().Single().BuyButtonClick();
		// The purchase waits on a server reply, so the item is polled for.
		Assert.True(GameFixture.Until(() => pc.CountItem(keep) == 1));
		// 60 - 10 = 50 gems taken for the keep.
		Assert.Equal(10, ValbenixGem.GetGemCount());
		keepShop.Close();
	}

	[Fact]
	public void GoldShopRefusesABuyerShortOfMoney()
	{
		// One below the 30 that bread costs, so the buy is refused and nothing changes.
		pc.Money = 29;
		MasterShop offer = Master.FindMasterShop(4001);
		root.AddShopBuyConfirmPanel(offer).GetComponent<ShopBuyConfirmPanel>().BuyButtonClick();
		Assert.Equal(29, pc.Money);
		Assert.Equal(0, pc.CountItem(Bread));
	}

	[Fact]
	public void TradeShopPaysInMaterialsAndRefusesWhenTheyAreShort()
	{
		MasterShop offer = new ShopData(ShopData.TradeShopItemId, pc).ListShop.Single(s => s.ArticleId == Tonic);
		pc.AddItem(Coin, 5);
		root.AddShopBuyConfirmPanel(offer).GetComponent<ShopBuyConfirmPanel>().BuyButtonClick();
		Assert.Equal(1, pc.CountItem(Tonic));	// one tonic
		// 5 - 3 = 2 amber left after one tonic; gold is untouched.
		Assert.Equal(2, pc.CountItem(Coin));	// 3 amber a tonic
		Assert.Equal(100, pc.Money);

		// With 2 amber, under the 3 needed, Buy returns false and takes nothing.
		Assert.False(ShopData.Buy(pc, offer, 1));	// 2 amber left
		Assert.Equal(1, pc.CountItem(Tonic));
		Assert.Equal(2, pc.CountItem(Coin));
	}

	[Fact]
	public void SellingPaysThePriceTimesTheCountAndOnlyWhatIsHeld()
	{
		pc.AddItem(Bread, 3);
		// Four asked of three held is refused.
		Assert.False(ShopData.Sale(pc, new ItemData(Bread, 4)));
		Assert.False(ShopData.Sale(pc, new ItemData(Coin, 1)));	// no price: not for sale
		Assert.True(ShopData.Sale(pc, new ItemData(Bread, 2)));
		// 100 + 2 × 30 = 160.
		Assert.Equal(160, pc.Money);
		Assert.Equal(1, pc.CountItem(Bread));
	}

	[Fact]
	public void LicenceKeepsOffersFromThoseItExcludes()
	{
		// TestLicense returns None when the buyer is allowed, else the licence that excludes it:
		// this player passes OnlyAdultPC and DisableChild but is refused by OnlyChildPC.
		Assert.Equal(ShopLicense.None, ShopData.TestLicense(pc, ShopLicense.OnlyAdultPC));
		Assert.Equal(ShopLicense.OnlyChildPC, ShopData.TestLicense(pc, ShopLicense.OnlyChildPC));
		Assert.Equal(ShopLicense.None, ShopData.TestLicense(pc, ShopLicense.DisableChild));
		var npc = new HumanData("Cid", "Dale", WorldData.SaveData.Today, ProfileData.SexCode.Male, ProfileData.AgeAdult, null, null, AreaName.unknown, null);
		// The NPC is refused by both OnlyPlayer and OnlyAdultPC.
		Assert.Equal(ShopLicense.OnlyPlayer, ShopData.TestLicense(npc, ShopLicense.OnlyPlayer));
		Assert.Equal(ShopLicense.OnlyAdultPC, ShopData.TestLicense(npc, ShopLicense.OnlyAdultPC));
	}
}
