using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Boosts (J28): a summon item bought with gems in the boost shop (102) and used (HumanData.UseItem -> SaveInfo.ResetBoost ->
// WorldData.AddBoostSec) asks the server (boost.php) for the new end; the boost runs only from the server's answer, until that
// end, and the next login brings it back.
[Collection("Game")]
public class BoostTests : IDisposable
{
	readonly MaintenanceRoot root;
	readonly HumanData pc;
	const uint Summon = 4010, Offer = 10201;

	public BoostTests()
	{
		pc = GameFixture.Player();
		root = new GameObject("UI Root").AddComponent<MaintenanceRoot>();
		Engine.Step(0.1f);
		GameFixture.LoginGuest();	// a new account: no boost, no items
		User.Item = null;
		Assert.False(WorldData.IsBoost);
		GameFixture.Masters();	// the shipped summon bell and the boost shop's offer of it (sold by the server: sale.php)
		pc.RefreshBagCache();
		ValbenixGem.Login(new Dictionary<string, object> { { "gem_data", new Dictionary<string, object> { { "gem", "300" } } } });
	}

	public void Dispose()
	{
		GameFixture.System.UpdateServerDate((int)DateTimeOffset.UtcNow.ToUnixTimeSeconds());
		WorldData.InitBoostCom(null);
		UnityEngine.Object.Destroy(root.gameObject);
		Engine.Step(0.1f);
	}

	static void idle() { GameFixture.Until(() => !GameFixture.System.HttpManager.IsCommunication); }

	[Fact]
	public void BoughtSummonBoostsFromTheServersAnswerUntilItsEnd()
	{
		root.AddShopBuyConfirmPanel(Master.FindMasterShop(Offer)).GetComponent<ShopBuyConfirmPanel>().BuyButtonClick();
		idle();
		Assert.Equal(200, ValbenixGem.GetGemCount());
		Assert.Equal(1, pc.CountItem(Summon));
		Assert.False(WorldData.IsBoost);	// bought, not used

		Assert.True(pc.UseItem(Summon));
		Assert.False(WorldData.IsBoost);	// not before the server's answer
		idle();
		Assert.True(WorldData.IsBoost);
		Assert.InRange(WorldData.LeftBoost * 3600, 1790, 1800);	// 30 minutes
		Assert.Equal(0, pc.CountItem(Summon));
		Assert.Contains("boost", File.ReadAllText(Path.Combine(GameFixture.ServerFolder, WorldData.MyAccountNumber.ToString(), "boost.json")));

		// the next login brings the running boost back
		WorldData.InitBoostCom(null);
		Assert.False(GameFixture.Send(new LoginRequest(WorldData.LoadLocalAccount(), null, null)).IsError);
		Assert.True(WorldData.IsBoost);

		// thirty minutes on (the clock the server's time sets), it has ended
		GameFixture.System.UpdateServerDate((int)DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 1801);
		Assert.False(WorldData.IsBoost);
		Assert.Equal(0f, WorldData.LeftBoost);
	}

	[Fact]
	public void HeldSummonIsOfferedAndUsedFromTheBoostMenu()
	{
		UnityEngine.Object.Destroy(root.gameObject);	// the port's own root instead
		WorldData.ResumeAllAnimals(WorldData.PauseMode.None);	// the shop pause of a confirm panel left with its root
		ScreenTests.port();
		WorldData.PlayerData.AddItem(Summon, 1);
		LifeTests.panel<AreaMainPanel>().BoostButtonClick();
		ItemSelectListPanel list = LifeTests.panel<ItemSelectListPanel>();
		list.SelectCell(list.GetComponentsInChildren<ItemListCell>().Single(c => c.Item.Id == Summon));
		LifeTests.panel<ItemUseConfirmPanel>().UseButtonClick();
		idle();
		Assert.True(WorldData.IsBoost);
		Assert.Equal(0, WorldData.PlayerData.CountItem(Summon));
	}

	[Fact]
	public void NoSummonNoBoostAndTheServerRefusesAnEndNotLaterThanItsOwn()
	{
		idle();
		Assert.False(pc.UseItem(Summon));	// none held: nothing asked
		Assert.False(GameFixture.System.HttpManager.IsCommunication);
		Assert.False(WorldData.IsBoost);
		ValbenixGem.Login(new Dictionary<string, object> { { "gem_data", new Dictionary<string, object> { { "gem", "50" } } } });
		root.AddShopBuyConfirmPanel(Master.FindMasterShop(Offer)).GetComponent<ShopBuyConfirmPanel>().BuyButtonClick();
		idle();
		Assert.Equal(0, pc.CountItem(Summon));	// short of gems: nothing sold
		Assert.Equal(50, ValbenixGem.GetGemCount());

		// a boost asked for with an end already past, or not later than the server's: refused, nothing runs
		DateTime now = GameFixture.System.GetNowDateTime;
		Assert.True(GameFixture.Send(new BoostRequest(now, now.AddSeconds(-5))).IsError);
		Assert.False(WorldData.IsBoost);
		Assert.False(GameFixture.Send(new BoostRequest(now, now.AddSeconds(600))).IsError);
		Assert.True(GameFixture.Send(new BoostRequest(now, now.AddSeconds(300))).IsError);
		Assert.InRange(WorldData.LeftBoost * 3600, 590, 600);
		GameSystem.Instance.IsHttpFailed = GameSystem.HttpErrorCode.NoError;	// the refused boosts' error notice
	}
}
