using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// A new game copies a prebuilt world (src/Resources/InitialData, made by Example.exe --make-initial-data): the title and the
// character creation lead into a kingdom that already has its king, its temple and its companies.
[Collection("Game")]
public class InitialWorldTests
{
	[Fact]
	public void NewGameFindsTheKingThePriestAndTheMikoOfThePrebuiltWorld()
	{
		HumanData pc = LifeTests.NewLife("Alan", "Brook");
		Assert.True(pc.IsPlayer);
		HumanData king = WorldData.SaveData.KingData.Data;
		HumanData priest = WorldData.Companys.Temples.GetPriestMaster ?? WorldData.Companys.Temples.GetPriestSlave;
		HumanData miko = WorldData.Companys.Temples.GetMikoMaster ?? WorldData.Companys.Temples.GetMikoSlave;
		CompanyData c = WorldData.Companys;	// and each company's leader, housed by the area table's homes
		foreach (HumanData man in new[] { king, priest, miko, c.Knights.Leader, c.Strikers.Leader, c.Gunners.Leader, c.Farmers.Leader })
		{
			Assert.NotNull(man);
			Assert.True(man.IsLiving && !man.IsPlayer);
			Assert.False(string.IsNullOrEmpty(man.FullName.Trim()));
		}
		// the first morning's report runs through in that world
		Assert.True(GameFixture.Until(DailyTests.reportOpen));
		Assert.True(DailyTests.readMorningReport());
	}

	// The league board (LeaguePanel) and the council's screen (ParliamentaryPanel) of a new game: the world as the year's start left
	// it, the league's six entrants (a striker family for each striker home) set for their match days and a chairman with his deputies.
	[Fact]
	public void NewGamesLeagueNamesItsTeamsAndTheCouncilShowsItsMembers()
	{
		LifeTests.NewLife("Alan", "Brook");
		AbstractRoot root = AbstractRoot.Find();
		LeaguePanel league = root.AddLeaguePanel().GetComponent<LeaguePanel>();
		string none = SystemText.None.GetText();	// a side with no entrant
		LeagueCell[] days = league.GetComponentsInChildren<LeagueCell>().Where(c => c.name.StartsWith("cell_")).ToArray();
		Assert.NotEmpty(days);
		Assert.All(days, c => Assert.DoesNotContain(none, new[] { c.LeftFighterLabel.text, c.RightFighterLabel.text }));	// every match day names both teams
		league.Close();
		ParliamentaryPanel council = root.AddParliamentaryPanel().GetComponent<ParliamentaryPanel>();
		Assert.Equal(WorldData.Companys.Leaders.Leader.AutoNameLong, council.LeaderNameLabel.text);
		Assert.NotEmpty(WorldData.Companys.Leaders.Members);
		council.Close();
	}

	// A new player's home is an inn room of the area table: its scene loads, and there (at home) the kitchen zone opens the cooking.
	[Fact]
	public void NewPlayersInnRoomLoadsAndItsKitchenOpens()
	{
		HumanData pc = LifeTests.NewLife("Alan", "Brook");
		AreaName room = pc.HomeArea;
		Assert.Contains(room, AreaData.TravelerHomes);
		SceneManager.sceneBuilder = name => { if (WorldData.IsSceneAreaOrDungeon(name)) { new GameObject("AreaController"); new GameObject("Field").tag = "Field"; new GameObject("kitchen").tag = "Kitchen"; } };
		pc.ChangeCurrentArea(room);
		Assert.True(GameFixture.Until(() => LifeTests.inArea(room)));
		Zone kitchen = GameObject.Find("kitchen").GetComponent<Zone>();
		Assert.True(pc.HumanObject.IsCanZoneAction(kitchen));
		pc.HumanObject.ZoneAction(kitchen);
		Assert.NotNull(LifeTests.panel<ItemFusionListPanel>());
		LifeTests.panel<ItemFusionListPanel>().Close();
	}

	// The map (MapPanel) of a new game: the player's marker at the place the area table gives his area.
	[Fact]
	public void MapMarkerSitsAtThePlayersArea()
	{
		LifeTests.NewLife("Alan", "Brook");
		MapPanel map = AbstractRoot.Find().AddMapPanel().GetComponent<MapPanel>();
		Assert.True(GameFixture.Until(() => map.PlayerMarker.activeSelf));	// shown once the map's picture is in
		Assert.Equal(new Vector3(0f, -200f), map.PlayerMarker.transform.localPosition);	// the port's row
		map.Close();
	}

	// A new game's world leaves houses of the street free: its guest, settled as the head of his family (the honorary post's change
	// of a guest into a resident), buys one at its door plate (DoorPlatePanel, the move's two confirmations).
	[Fact]
	public void SettledPlayerOfANewGameBuysAFreeHouseAtItsDoorPlate()
	{
		HumanData pc = LifeTests.NewLife("Alan", "Brook");
		Assert.True(WorldData.Companys.Traveler.ChangeTraveler2People(pc));
		ScreenTests.Plate.House = AreaData.HomeAreas.First(h => h != pc.HomeArea && AreaData.HomePrice(h, pc) == 1000 && WorldData.GetHumans().All(m => m.HomeArea != h));
		pc.AddMoney(1000 - pc.Money);
		AbstractRoot.Find().AddDoorPlatePanel(new GameObject("DoorPlate1").AddComponent<ScreenTests.Plate>());
		LifeTests.panel<AlertPanel>().Button2Click();	// move
		LifeTests.panel<AlertPanel>().Button2Click();	// move, sure
		Assert.Equal(ScreenTests.Plate.House, pc.HomeArea);
		Assert.Equal(0, pc.Money);
		LifeTests.panel<AlertPanel>().Close();
		LifeTests.panel<DoorPlatePanel>().Close();
	}

	// A new game's inn keeps rooms free for guests: a character shared by its code (MigrantData.Append) comes in through the
	// password panel (open while two rooms are free) and its profile's decision (Traveler.MakeGuest) as a traveller.
	[Fact]
	public void MigrantsCodeBringsTheCharacterIntoANewGameAsATraveller()
	{
		HumanData pc = LifeTests.NewLife("Alan", "Brook");
		MigrantData shared = MigrantData.Append(new MigrantData.MigrantCharacter(pc));
		Assert.True(GameFixture.Until(() => shared.ListMigrants != null), "shared");
		MigrantPasswordInputPanel input = AbstractRoot.Find().AddMigrantPasswordInputPanel().GetComponent<MigrantPasswordInputPanel>();
		Assert.True(input.DecisionButton.gameObject.activeSelf, "input open");
		input.PasswordInputField.value = shared.ListMigrants[0].Code;
		input.DecisionButtonClick();
		Assert.True(GameFixture.Until(() => LifeTests.panel<MigrantCharacterProfilePanel>() != null), "profile");
		LifeTests.panel<MigrantCharacterProfilePanel>().DecisionButtonClick();
		HumanData guest = null;
		Assert.True(GameFixture.Until(() => (guest = WorldData.Companys.DictHumans.Values.FirstOrDefault(m => m.IsMigrantFlag)) != null), "import");
		Assert.Equal(pc.FullName, guest.FullName);
		Assert.True(guest.IsTraveler);
		Assert.Contains(guest.HomeArea, AreaData.TravelerHomes);
		foreach (AbstractPanel open in AbstractRoot.Find().FindPanels<AbstractPanel>()) if (!(open is AreaMainPanel)) open.Close();
	}
}
