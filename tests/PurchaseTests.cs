using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

// Buying gems with real money (J27) through the billing stand-in: only a paid purchase adds gems and saves them on the server (gem.php).
// A reward ad (J29) through the ads stand-in, which has no ad to show.
[Collection("Game")]
public class PurchaseTests : IDisposable
{
	readonly GameSystem system;
	readonly MaintenanceRoot root;

	public PurchaseTests()
	{
		system = GameFixture.System;
		root = new GameObject("UI Root").AddComponent<MaintenanceRoot>();
		Engine.Step(0.1f);
		// logged in: a player in a fresh world, as the title leaves it (no area data here for character creation), the account and the gem balance of the login answer
		if (WorldData.PlayerData == null)
		{
			WorldData.InitialCleanupWorldData();
			var pc = new HumanData("Ann", "Bell", WorldData.SaveData.Today, ProfileData.SexCode.Female, ProfileData.AgeAdult, null, null, AreaName.unknown, null);
			WorldData.AddAnimal(pc);
			HumanData.PlayerId = pc.ManId;
		}
		system.HttpManager.UpdateUserInfoPair("12", "key");
		ValbenixGem.Login(new Dictionary<string, object> { { "gem_data", new Dictionary<string, object> { { "gem", "300" } } } });
	}

	public void Dispose()
	{
		UnityEngine.Object.Destroy(root.gameObject);
		Engine.Step(0.1f);
	}

	// The gem saves (gem.php) HttpSystem holds in its queue.
	List<UserGemRequest> gemSaves()
	{
		var list = (List<HttpRequest>)typeof(HttpSystem).GetField("listHttpReq", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(system.HttpManager);
		return list.OfType<UserGemRequest>().ToList();
	}

	// Buys a pack as the gem list's Yes button does, and runs frames until the game has told the player the outcome.
	void buy(Unity5Purchase.GemPack pack)
	{
		List<AlertPanel> open = root.FindPanels<AlertPanel>();
		pack.OnBuy();
		for (int i = 0; i < 10 && root.FindPanels<AlertPanel>().Count == open.Count; i++) Engine.Step(0.05f);
		Assert.Single(root.FindPanels<AlertPanel>().Except(open));
	}

	[Fact]
	public void CancelledPurchaseGrantsNothing()
	{
		Assert.Equal(300, ValbenixGem.GetGemCount());
		List<UserGemRequest> before = gemSaves();
		buy(Unity5Purchase.ListGems.Last());
		Assert.Equal(300, ValbenixGem.GetGemCount());
		Assert.Empty(gemSaves().Except(before));
	}

	[Fact]
	public void AdThatCannotShowSaysSoAndGrantsNothing()
	{
		GameFixture.Masters();
		HumanData pc = WorldData.PlayerData;
		int bait = pc.CountItem(ItemLabel.FishingBait);
		var list = root.AddShopPanel(ShopData.DefaultChargesShopId).GetComponent<ChargesShopListPanel>();	// the gem shop (100)
		Engine.Step(0.1f);
		list.SelectCell(list.GetComponentsInChildren<ChargesShopListCell>().Single(c => c.Shop.IsAdCurrency));	// its cell of the ad (fishing bait x5), tapped
		Assert.Contains(SystemText.CannotAdShow.GetText(), root.FindPanels<AlertPanel>().Single().MessageLabel.text.Replace("\n", " "));
		Engine.Step(0.1f);
		Assert.Equal(bait, pc.CountItem(ItemLabel.FishingBait));
	}

	// The gem shop's summon bell on sale (master_sale 1: once at 50, the row's price 100) bought through its cell, as the player buys
	[Fact]
	public void SaleSellsAtItsPriceUpToItsLimitThenAtTheFullPrice()
	{
		GameFixture.Masters();
		GameFixture.LoginGuest();	// a new account: nothing bought on sale yet
		User.Sale = null;
		ValbenixGem.Login(new Dictionary<string, object> { { "gem_data", new Dictionary<string, object> { { "gem", "400" } } } });
		var shop = root.AddShopPanel(ShopData.DefaultChargesShopId).GetComponent<ChargesShopListPanel>();
		Engine.Step(0.1f);
		ChargesShopListCell bell = shop.GetComponentsInChildren<ChargesShopListCell>().Single(c => c.Shop.Id == 10001);
		foreach (int left in new[] { 350, 250 })
		{
			shop.SelectCell(bell);
			root.FindPanels<ShopBuyConfirmPanel>().Single().BuyButtonClick();
			GameFixture.Until(() => !GameFixture.System.HttpManager.IsCommunication);
			root.FindPanels<AlertPanel>().Last().Button1Click();
			Assert.Equal(left, ValbenixGem.GetGemCount());
		}
		Assert.Equal(1, User.CountSale(1));
		User.Sale = null;
		GameFixture.Send(new UserSaleRequest());	// the next start's load: the server kept the count
		Assert.Equal(1, User.CountSale(1));
		Assert.False(bell.Shop.IsSpecialPrice);
		Assert.True(string.IsNullOrEmpty(bell.GetComponent<ShopArticleInfoDrawer>().WarningLabel.text));	// the redrawn cell shows no spent sale
	}

	[Fact]
	public void PaidPurchaseAddsItsGemsAndSavesThem()
	{
		Unity5Purchase.GemPack pack = Unity5Purchase.ListGems.First(p => p.Gem == 100);
		StandardPurchasingModule.TestMarkPaid(pack.UnityId);
		List<UserGemRequest> before = gemSaves();
		buy(pack);
		Assert.Equal(400, ValbenixGem.GetGemCount());
		UserGemRequest save = gemSaves().Except(before).Single();
		Assert.Equal("gem.php", save.File);
		Assert.Equal("400", save.Param["gem"]);
		Assert.Equal("buy", save.Param["action"]);
		Assert.Equal("100", save.Param["change_val"]);
	}
}
