using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

// Background services: local push notifications (J41), analytics (J42), the device id (J43) and reward ads (J29).
[Collection("Game")]
public class ServiceTests : IDisposable
{
	readonly GameSystem system = GameFixture.System;
	readonly MaintenanceRoot root;

	public ServiceTests()
	{
		GameFixture.Player();
		root = new GameObject("UI Root").AddComponent<MaintenanceRoot>();
		Engine.Step(0.1f);
	}

	public void Dispose()
	{
		UnityEngine.Object.Destroy(root.gameObject);
		Engine.Step(0.1f);
	}

	[Fact]
	public void LeavingTheAppSchedulesTheNextEvent()
	{
		GameFixture.Masters();
		DateTime now = system.ConvertRealDate(DateTime.Now), at = now.Date.AddHours(19);	// the shipped notice's view time, each day
		if (at <= now) at = at.AddDays(1);
		FelloPush push = GameSystem.GetFelloPush();
		push.LocalNotifications.Clear();

		Engine.Broadcast("OnApplicationPause", true);
		system.SendMessage("endPausePanel");	// the OK of the pause alert
		Engine.Broadcast("OnApplicationPause", false);
		FelloPush.LocalNotification sent = push.LocalNotifications.Single();
		Assert.Equal("The cave festival is on!", sent.Message);
		Assert.Equal(at, sent.Date);
	}

	[Fact]
	public void AnalyticsReachKpiPhp()
	{
		string log = Path.Combine(GameFixture.ServerFolder, "kpi.log");
		ValbenixKPI.SendEnd();
		Assert.True(GameFixture.Until(() => File.Exists(log) && File.ReadAllText(log).Contains("\"action\":\"End\"")));
		Assert.Contains("\"udid\":\"" + UuidPlugin.GetUUID() + "\"", File.ReadAllText(log));
	}

	[Fact]
	public void DeviceIdIsMadeOnceAndKeptForTheNextStart()
	{
		string id = UuidPlugin.GetUUID();
		Assert.True(id.Length >= 41);
		Assert.Equal(id, UuidPlugin.GetUUID());
		Assert.Contains(id, File.ReadAllText(Path.Combine(Application.persistentDataPath, "playerprefs.txt")));
	}

	[Fact]
	public void FinishedRewardAdGrantsTheItemOnlyAfterAdPhpAnswers()
	{
		GameFixture.LoginGuest();	// the login answer carries today's ads left
		Assert.Equal(GameServer.AdsPerDay, AdManager.LeftCount);
		GameFixture.Masters();
		MasterShop shop = Master.GetShopRecords(ShopData.AdsItemShopId).Single();	// a zircon for an ad
		HumanData pc = WorldData.PlayerData;
		int before = pc.CountItem(shop.ArticleId);

		Assert.False(ShopData.Buy(pc, shop, 1));	// no ad to show: refused, nothing happens
		Assert.False(AdManager.IsCommunication);
		Assert.Equal(before, pc.CountItem(shop.ArticleId));

		Advertisement.TestFinishNextAd();
		Assert.True(ShopData.Buy(pc, shop, 1));
		Assert.True(AdManager.IsCommunication);
		Assert.Equal(0, AdManager.LeftCount);	// no second ad while ad.php is asked
		Assert.True(GameFixture.Until(() => !AdManager.IsCommunication));
		Assert.Equal(before + 1, pc.CountItem(shop.ArticleId));
		Assert.Equal(GameServer.AdsPerDay - 1, AdManager.LeftCount);
		Assert.NotEmpty(root.FindPanels<AlertPanel>());
	}
}
