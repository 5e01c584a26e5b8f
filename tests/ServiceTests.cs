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

	static Dictionary<string, object> row(string json) { return (Dictionary<string, object>)MiniJSON.Json.Deserialize(json); }

	[Fact]
	public void LeavingTheAppSchedulesTheNextEvent()
	{
		DateTime now = system.ConvertRealDate(DateTime.Now);
		string at = now.AddHours(1).ToString("yyyy-MM-dd HH:mm:ss");
		Master.AddLocalNoticeRecord(new MasterLocalNotice(row("{\"notice_id\":\"70\",\"category\":\"Notice\",\"msg\":\"Harvest festival!\","
			+ "\"beg_date\":\"" + now.AddDays(-1).ToString("yyyy-MM-dd HH:mm:ss") + "\",\"end_date\":\"" + now.AddDays(2).ToString("yyyy-MM-dd HH:mm:ss") + "\",\"view_date\":\"" + at + "\"}")));
		FelloPush push = GameSystem.GetFelloPush();
		push.LocalNotifications.Clear();

		Engine.Broadcast("OnApplicationPause", true);
		system.SendMessage("endPausePanel");	// the OK of the pause alert
		Engine.Broadcast("OnApplicationPause", false);
		FelloPush.LocalNotification sent = push.LocalNotifications.Single();
		Assert.Equal("Harvest festival!", sent.Message);
		Assert.Equal(at, sent.Date.ToString("yyyy-MM-dd HH:mm:ss"));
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
		GameFixture.Send(new MasterRequest(Master.Type.Item));	// item 1: Wood
		Master.AddShopRecord(new MasterShop(row("{\"id\":\"990\",\"article_type\":\"Item\",\"article_id\":\"1\",\"num\":\"2\",\"currency\":\"Ad\",\"price\":\"1\"}")));
		MasterShop shop = Master.FindMasterShop(990);
		HumanData pc = WorldData.PlayerData;
		int before = pc.CountItem(1);

		Assert.True(ShopData.Buy(pc, shop, 1));	// no ad to show: nothing happens
		Assert.False(AdManager.IsCommunication);
		Assert.Equal(before, pc.CountItem(1));

		Advertisement.TestFinishNextAd();
		Assert.True(ShopData.Buy(pc, shop, 1));
		Assert.True(AdManager.IsCommunication);
		Assert.Equal(0, AdManager.LeftCount);	// no second ad while ad.php is asked
		Assert.True(GameFixture.Until(() => !AdManager.IsCommunication));
		Assert.Equal(before + 2, pc.CountItem(1));
		Assert.Equal(GameServer.AdsPerDay - 1, AdManager.LeftCount);
		Assert.NotEmpty(root.FindPanels<AlertPanel>());
	}
}
