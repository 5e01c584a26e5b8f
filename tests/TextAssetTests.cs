using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The text assets the game loads by name (src/Resources/Text): the links out of the port (LinkArea, AreaData_en) walked through
// the areas' exit zones.
[Collection("Game")]
public class TextAssetTests
{
	/// <summary>An area scene as its asset is authored: the roots the host builds and an exit zone for each link (Exit1, Exit2 ...).</summary>
	internal static void sceneWithExits(string name)
	{
		if (!WorldData.IsSceneAreaOrDungeon(name)) return;
		new GameObject("AreaController");
		new GameObject("Field").tag = "Field";
		for (var tag = WorldData.Tag.Exit1; tag <= WorldData.Tag.Exit10; tag++)
		{
			var exit = new GameObject(tag.ToString());
			exit.tag = tag.ToString();
			exit.AddComponent<BoxCollider>().isTrigger = true;
		}
	}

	/// <summary>The player walking in the area, the reward of his arrival (if any) tapped away.</summary>
	internal static bool arrived(AreaName area)
	{
		bool there = GameFixture.Until(() => AreaController.Instance != null && AreaController.Instance.CurrentArea == area
			&& WorldData.PlayerData.HumanObject != null && !GameSystem.Instance.IsSceneChangeNow);
		DailyTests.readMorningReport();	// a new day's report, when the day rolled over on the way
		foreach (var got in Object.FindObjectsOfType<ItemGetPanel>()) got.Close();
		return there && GameFixture.Until(() => { LifeTests.panel<GuidePanel>()?.Close(); return AreaController.Instance.CurrentState == AreaController.State.Walking && !WorldData.IsPauseWorld; });	// (the port's first guide closed)
	}

	/// <summary>The player steps into the exit zone that leads to the area (the engine's trigger on his collider).</summary>
	internal static void walkThrough(AreaName to)
	{
		ZoneExit exit = Object.FindObjectsOfType<ZoneExit>().FirstOrDefault(z => z.LinkAreaName == to);
		Assert.True(exit != null, "an exit to " + to + " in " + WorldData.LoadCurrentAreaName);
		WorldData.PlayerData.HumanObject.OnTriggerEnter(exit.GetComponent<Collider>());
		Assert.True(arrived(to), "reached " + to);
		Assert.Equal(to, WorldData.PlayerData.NowArea);
	}

	/// <summary>The port as the builder makes it; the test runs there, then the port as the fixture loads it, up before the next test.</summary>
	static void inPort(System.Action<string> build, System.Action test)
	{
		GameFixture.LoadPort();
		SceneManager.sceneBuilder = build;
		WorldData.LoadCurrentAreaScene();
		try
		{
			Assert.True(arrived(AreaName.area_port1));
			test();
		}
		finally
		{
			GameFixture.LoadPort();
			GameFixture.Until(() => AreaController.Instance != null && !GameSystem.Instance.IsSceneChangeNow && !GameSystem.Instance.IsNowFade);
		}
	}

	[Fact]
	public void PortExitsLeadToTheResidentialAreaTheRiverAndTheCaveAndBack()
	{
		inPort(sceneWithExits, () =>
		{
			foreach (AreaName area in new[] { AreaName.area_castletown_1, AreaName.area_river_m, AreaName.area_cave1 })
			{
				walkThrough(area);
				walkThrough(AreaName.area_port1);
			}
			Assert.True(AreaData.IsAreaFishing(AreaName.area_river_m));
			Assert.NotEqual(0u, ZoneData.GetEnemyLotteryId(WorldData.Tag.Mine, AreaName.area_cave1));
		});
	}

	// Places past the ten exits of the old layout (the last inn room, a house on the third street, the hall, the school) and the
	// market street and its tavern (the code's MarketArea and PubArea) reached exit by exit, each step the one a villager bound
	// there takes (LinkAreaData.Adjoin), and the way back to the port.
	[Fact]
	public void InnRoomStreetHouseAndVenuesAreWalkedToExitByExit()
	{
		inPort(sceneWithExits, () =>
		{
			Assert.Equal(AreaName.area_marketstreet, AreaData.MarketArea);
			Assert.Equal(AreaName.area_tavern1, AreaData.PubArea);
			foreach (AreaName goal in new[] { AreaName.area_tavern2_8, AreaName.area_castletown_3_4_1F, AreaName.area_hall, AreaName.area_school, AreaName.area_marketstreet, AreaName.area_tavern1, AreaName.area_port1 })
				while (WorldData.LoadCurrentAreaName != goal)
					walkThrough(LinkAreaData.Adjoin(WorldData.LoadCurrentAreaName, goal));
		});
	}

	// Fishing with no bait: the bait list's "To the market" (ItemSelectListPanel.ShopButtonClick) asks to go to the market street,
	// and Yes sets the player walking there, to the port's exit to it, through which he comes to the market street.
	[Fact]
	public void BaitListMarketButtonSendsThePlayerToTheMarketStreet()
	{
		inPort(name => { sceneWithExits(name); new GameObject("pond").tag = "Fishing"; }, () =>
		{
			HumanData pc = WorldData.PlayerData;
			pc.HumanObject.ZoneAction(GameObject.Find("pond").GetComponent<Zone>());
			LifeTests.panel<ItemSelectListPanel>().ShopButtonClick();
			AlertPanel ask = LifeTests.panel<AlertPanel>();
			Assert.Contains("Go to Market Street", ask.MessageLabel.text.Replace("\n", " "));	// (in the alert's colour)
			ask.Button2Click();	// Yes
			Engine.Step(0.1f);	// the controller's frame: the player's next step
			Assert.Equal(AreaName.area_marketstreet, pc.GoalArea);
			Assert.Equal(AreaName.area_marketstreet, pc.RemainGoal.goal.GetComponent<ZoneExit>().LinkAreaName);
			walkThrough(AreaName.area_marketstreet);
			Assert.True(GameFixture.Until(() => pc.IsManual), "the walk ends there");
			walkThrough(AreaName.area_port1);
		});
	}

	/// <summary>Zones whose use has no rule of its own beyond their ZoneHelp row, and the menu each opens for the player.</summary>
	static readonly (WorldData.Tag tag, string panel)[] menus = {
		(WorldData.Tag.Board1, "KnightsMenuPanel"), (WorldData.Tag.Board2, "StrikersMenuPanel"), (WorldData.Tag.Board3, "GunnersMenuPanel"),
		(WorldData.Tag.Board4, "FarmersMenuPanel"), (WorldData.Tag.Board5, "SchoolMenuPanel"), (WorldData.Tag.Board7, "GossipMenuPanel"),
		(WorldData.Tag.FarmPlate, "FarmPlateListPanel"), (WorldData.Tag.BookShelf, "BookListPanel"), (WorldData.Tag.Shop1, "ShopPanel"),
		(WorldData.Tag.League, "LeaguePanel"), (WorldData.Tag.Engage, "WeddingReservationPanel"),
		(WorldData.Tag.Map, "MapPanel"), (WorldData.Tag.CostumeGacha, "CostumeGachaPanel"), (WorldData.Tag.FightGacha, "FightGachaPanel"),
		(WorldData.Tag.ItemRecycle, "ItemToAmberListPanel"), (WorldData.Tag.AdsItem, "ChargesShopListPanel"), (WorldData.Tag.DoorPlate1, "DoorPlatePanel"),
		(WorldData.Tag.Fishing, "ItemSelectListPanel"), (WorldData.Tag.Feed, "ItemSelectListPanel"),
	};

	[Fact]
	public void ZonesOfTheHandledTagsAreUsableByThePlayerAndOpenTheirMenus()
	{
		inPort(name => { sceneWithExits(name); foreach (var m in menus) new GameObject("zone" + m.tag).tag = m.tag.ToString(); }, () =>
		{
			AreaRoot root = (AreaRoot)AbstractRoot.Find();
			Human pc = WorldData.PlayerData.HumanObject;
			foreach (var m in menus)
			{
				Zone zone = GameObject.Find("zone" + m.tag).GetComponent<Zone>();
				Assert.True(pc.IsCanZoneAction(zone), m.tag + " usable");
				pc.ZoneAction(zone);	// (fishing with no bait asks for it and answers false)
				Assert.True(root.FindPanels<AbstractPanel>().Any(p => p.name == m.panel + "(Clone)"), m.tag + " opens " + m.panel);
				foreach (AbstractPanel open in root.FindPanels<AbstractPanel>()) if (!(open is AreaMainPanel)) open.Close();
				WorldData.PlayerData.ResetAction();
			}
			// a zone with no row of its own (Counter) offers no action
			Zone counter = new GameObject("counter") { tag = "Counter" }.AddComponent<Zone>();
			Assert.False(pc.IsCanZoneAction(counter));
		});
	}
}
