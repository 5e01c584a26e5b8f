using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The gacha (J26) and premium (J28) against the server's stand-in: gacha tickets are charged items kept on the server
// (user_item), a draw (gacha.php) spends them there and mails the prizes; premium is bought as an item of the charges
// shop and its end date comes only from the server's answer (premium.php, and the login's at the next start).
[Collection("Game")]
public class GachaPremiumTests : IDisposable
{
	readonly MaintenanceRoot root;
	readonly HumanData pc;
	const uint Ticket = 9301, RedScarf = 9302, Pass = 4420;

	public GachaPremiumTests()
	{
		pc = GameFixture.Player();
		root = new GameObject("UI Root").AddComponent<MaintenanceRoot>();
		Engine.Step(0.1f);
		GameFixture.LoginGuest();	// a new account: no tickets, no mail, no premium
		User.Item = null;
		User.Mail = null;
		PremiumData.CleanCache();
		foreach (Master.Type table in new[] { Master.Type.Item, Master.Type.Gacha, Master.Type.Premium, Master.Type.Shop, Master.Type.Effect })
			Assert.False(GameFixture.Send(new MasterRequest(table)).IsError);
		pc.RefreshBagCache();
		// the small alert as authored carries the alert script (the blank placeholder guesses scripts by prefab name only)
		GameObject small = ResourceLoad.Prefab("Panel/SmallAlertPanel");
		if (small.GetComponent<AlertPanel>() == null) small.AddComponent<AlertPanel>();
	}

	public void Dispose()
	{
		UnityEngine.Object.Destroy(root.gameObject);
		Engine.Step(0.1f);
	}

	static void idle() { GameFixture.Until(() => !GameFixture.System.HttpManager.IsCommunication); }

	string userTable(string name) { return Path.Combine(GameFixture.ServerFolder, WorldData.MyAccountNumber.ToString(), name + ".json"); }

	// The tailor gacha's single draw as the menu runs it: its button, then Yes on the confirmation.
	GachaMenuPanel drawOnce()
	{
		var menu = root.AddGachaMenuPanel().GetComponent<GachaMenuPanel>();
		Engine.Step(0.1f);	// its first frame enables the buttons
		menu.Select1ButtonEvent(1);
		root.FindPanels<AlertPanel>().Last().Button1Click();
		idle();
		return menu;
	}

	[Fact]
	public void DrawSpendsATicketOnTheServerAndMailsThePrize()
	{
		pc.AddItem(Ticket, 3);	// a charged item: kept in User.Item and written to the server
		idle();
		Assert.Contains("\"count\": \"3\"", File.ReadAllText(userTable("user_item")));

		drawOnce();
		Assert.Single(root.FindPanels<GachaEffectPanel>());
		Assert.Equal(2, pc.CountItem(Ticket));
		Assert.Contains("\"count\": \"2\"", File.ReadAllText(userTable("user_item")));
		Assert.False(GameFixture.Send(new UserMailRequest()).IsError);
		Assert.Equal(RedScarf, User.Mail.Single().ItemId);	// the only prize with weight
	}

	// No ticket: the draw opens the ticket shop (114); its ticket is drawn, and after the effect the prize shows and a tap closes.
	[Fact]
	public void TicketFromTheTicketShopIsDrawnAndThePrizeShowsAfterTheEffect()
	{
		ValbenixGem.Login(new Dictionary<string, object> { { "gem_data", new Dictionary<string, object> { { "gem", "500" } } } });
		var menu = root.AddGachaMenuPanel().GetComponent<GachaMenuPanel>();
		Engine.Step(0.1f);
		menu.Select1ButtonEvent(1);
		var shop = root.FindPanels<ChargesShopListPanel>().Single();
		Engine.Step(0.1f);
		shop.SelectCell(shop.GetComponentsInChildren<ChargesShopListCell>().Single());
		root.FindPanels<ShopBuyConfirmPanel>().Single().BuyButtonClick();
		idle();
		root.FindPanels<AlertPanel>().Last().Button1Click();
		shop.Close();
		Assert.Equal(1, pc.CountItem(Ticket));

		drawOnce();
		var effect = root.FindPanels<GachaEffectPanel>().Single();
		for (int i = 0; i < 40; i++) Engine.Step(0.1f);	// the effect's 3 seconds
		Assert.Equal("Red scarf", effect.GetArticleInfo.NameLabel.text);
		effect.ScreenButtonClick();
		Assert.Empty(root.FindPanels<GachaEffectPanel>());
	}

	[Fact]
	public void TicketsAreSpentOnlyWhenTheServerDraws()
	{
		pc.AddItem(Ticket, 1);
		idle();
		File.WriteAllText(userTable("user_item"), File.ReadAllText(userTable("user_item")).Replace("\"count\": \"1\"", "\"count\": \"0\""));	// used up elsewhere

		drawOnce();
		Assert.Empty(root.FindPanels<GachaEffectPanel>());
		Assert.Equal(1, pc.CountItem(Ticket));
		Assert.False(GameFixture.Send(new UserMailRequest()).IsError);
		Assert.Empty(User.Mail);
	}

	[Fact]
	public void PremiumComesOnlyFromABoughtPassAndEndsWhenTheServerSays()
	{
		Assert.False(PremiumData.IsPremium);	// a new account that bought nothing
		GameFixture.LoginGuest();
		Assert.False(PremiumData.IsPremium);

		// the charges shop's pass, paid with gems
		ValbenixGem.Login(new Dictionary<string, object> { { "gem_data", new Dictionary<string, object> { { "gem", "500" } } } });
		MasterShop offer = new ShopData(ShopData.PremiumTicketChargesShopId, pc).ListShop.Single(s => s.ArticleId == Pass);
		root.AddShopBuyConfirmPanel(offer).GetComponent<ShopBuyConfirmPanel>().BuyButtonClick();
		Assert.Equal(200, ValbenixGem.GetGemCount());
		Assert.False(PremiumData.IsPremium);	// not before the server's answer
		idle();

		Assert.True(PremiumData.IsPremium);
		Assert.InRange(PremiumData.RemainTotalDays, 29, 30);
		Assert.Contains("\"gem\": \"200\"", File.ReadAllText(userTable("gem")));
		Assert.Equal(0, pc.CountItem(Pass));	// premium is a date, not a bag item

		DateTime end = PremiumData.LimitDate;
		PremiumData.CleanCache();	// the next start: the title forgets it and logs the account in
		Assert.False(GameFixture.Send(new LoginRequest(WorldData.LoadLocalAccount(), null, null)).IsError);
		Assert.True(PremiumData.IsPremium);
		Assert.Equal(end, PremiumData.LimitDate);
	}
}
