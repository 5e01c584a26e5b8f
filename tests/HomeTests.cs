using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Skipping time (J31) in an area: AreaController.Skip spends one of the account's skips (kept on the server, skip.php)
// and WorldData.ExecuteSkip runs the world to the end of the hour; skip items add skips only below a full count.
[Collection("Game")]
public class HomeTests
{
	const uint Watch = 4000;

	/// <summary>A logged-in player walking in area_port1 (the scene the host builds), as BattleTests reaches it.</summary>
	static AreaController area()
	{
		if (AreaController.Instance == null || AreaController.Instance.CurrentArea != AreaName.area_port1)
			GameFixture.LoadPort();
		Assert.True(GameFixture.Until(() => AreaController.Instance != null && AreaController.Instance.CurrentState != AreaController.State.Init));
		GameFixture.LoginGuest();	// a new account: a full count of skips
		GameFixture.Until(() => !GameFixture.System.HttpManager.IsCommunication);
		GameFixture.Masters();	// the shipped pocket watch
		return AreaController.Instance;
	}

	static string account() { return File.ReadAllText(Path.Combine(GameFixture.ServerFolder, WorldData.MyAccountNumber.ToString(), "account.json")); }

	// A potted plant from the flower shop is put on the plant stand at home (J25: the stand's zone, tapped, offers the bag's
	// interior items; the one picked is set there when the motion ends)
	[Fact]
	public void PlantFromTheFlowerShopIsPutOnThePlantStandAtHome()
	{
		const uint Plant = 6000;
		HumanData pc = ScreenTests.resident(5);
		GameFixture.Masters();
		pc.Money = 80;
		Assert.True(ShopData.Buy(pc, new ShopData(ShopData.FlowerShopId, pc).ListShop.Single(s => s.ArticleId == Plant), 1));
		pc.ChangeCurrentArea(pc.HomeArea, true);
		Assert.True(GameFixture.Until(() => LifeTests.inArea(pc.HomeArea)));
		var stand = new GameObject("stand") { tag = "InteriorPlant" };
		new GameObject("1").transform.SetParent(stand.transform);
		ZoneInterior zone = stand.AddComponent<ZoneInterior>();
		Engine.Step(0.1f);
		pc.HumanObject.ZoneAction(zone);
		ItemSelectListPanel list = LifeTests.panel<ItemSelectListPanel>();
		Engine.Step(0.1f);
		list.SelectCell(list.GetComponentsInChildren<ItemListCell>().Single(c => c.Item.Id == Plant));
		LifeTests.panel<ItemUseConfirmPanel>().UseButtonClick();
		Assert.True(GameFixture.Until(() => zone.Info != null));
		Assert.Equal(Plant, zone.Info.ItemId);
		Assert.Equal(0, pc.CountItem(Plant));
		Object.Destroy(stand);
	}

	[Fact]
	public void SkipSpendsOneSkipOnTheServerAndRunsToTheEndOfTheHour()
	{
		AreaController ac = area();
		Assert.Equal(AccountData.SkipCountFull, WorldData.GetLeftSkipCount);
		int hour = WorldData.SaveData.Today.Value / 4;	// four koku an hour
		Assert.True(ac.Skip(true));
		Assert.True(WorldData.IsSkipping);
		Assert.False(ac.Skip(true));	// not twice at once
		Assert.True(GameFixture.Until(() => !WorldData.IsSkipping));
		GameFixture.Until(() => !GameFixture.System.HttpManager.IsCommunication);
		Assert.Equal(AccountData.SkipCountFull - 1, WorldData.GetLeftSkipCount);
		Assert.Contains("\"skip_count\": \"23\"", account());
		GameDate today = WorldData.SaveData.Today;	// at the hour's last koku, or past the hour
		Assert.True(today.Value / 4 > hour || today.ValueKoku == GameDate.Koku.Fourth);
	}

	[Fact]
	public void SkipItemAddsSkipsOnlyBelowAFullCount()
	{
		AreaController ac = area();
		HumanData pc = WorldData.PlayerData;
		pc.AddItem(Watch, 1 - pc.CountItem(Watch));
		Assert.False(pc.UseItem(Watch));	// full: refused and kept
		Assert.Equal(1, pc.CountItem(Watch));

		WorldData.DecSkipCount(AccountData.SkipCountFull);
		Assert.Equal(0, WorldData.GetLeftSkipCount);
		Assert.False(ac.Skip(true));	// none left: the skip items are offered instead
		Assert.False(WorldData.IsSkipping);
		SkipItemListPanel offer = ac.Root.FindPanels<SkipItemListPanel>().Single();
		offer.Close();
		Assert.True(pc.UseItem(Watch));
		Assert.Equal(0, pc.CountItem(Watch));
		Assert.Equal(3, WorldData.GetLeftSkipCount);
		GameFixture.Until(() => !GameFixture.System.HttpManager.IsCommunication);
		Assert.Contains("\"skip_count\": \"3\"", account());
	}
}
