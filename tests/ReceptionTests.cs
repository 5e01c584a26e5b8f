using System.Linq;
using UnityEngine;
using Xunit;

// The receptions of issue 16 (J13/J14): the gunners' reception zone (Human.startReceipt2Action) and the register of residents
// the kingdom's board menu opens (BoardMenuPanel.RegisterButtonClick).
[Collection("Game")]
public class ReceptionTests
{
	static T panel<T>() where T : Component { return LifeTests.panel<T>(); }

	/// <summary>A resident player walking in the port of a fresh world with one villager, Bob Cole (the arrival's save done).</summary>
	static HumanData resident()
	{
		HumanData pc = ScreenTests.resident(5);
		SocietyTests.Villager("Bob", ProfileData.SexCode.Male);
		Assert.True(GameFixture.Until(() => !AbstractRoot.Find().NowServerSaving));
		return pc;
	}

	// The gunners take applicants on day 28 of a Dragon Drop cup year (the cup keeps only the turn into the next cup year closed).
	[Fact]
	public void PlayerAppliesToTheGunnersAtTheirReception()
	{
		HumanData pc = resident();
		Zone receipt = new GameObject("Receipt2") { tag = "Receipt2" }.AddComponent<Zone>();
		int year = WorldData.SaveData.Today.ValueYear / 4 * 4 + 5;
		WorldData.SaveData.Today = new GameDate(year, 0, GameDate.Hour.Morning, GameDate.Koku.Third);
		Assert.True(pc.HumanObject.ZoneAction(receipt));
		Assert.False(panel<GunnerReceiptPanel>().EntryButton.activeSelf);	// the cup year's first day is closed
		Assert.Equal("Dragon cup year", panel<GunnerReceiptPanel>().TitleLabel.text);
		panel<GunnerReceiptPanel>().CloseButtonClick();
		WorldData.SaveData.Today = new GameDate(year, 28, GameDate.Hour.Morning, GameDate.Koku.Third);
		Assert.True(pc.HumanObject.ZoneAction(receipt));
		GunnerReceiptPanel desk = panel<GunnerReceiptPanel>();
		Assert.True(desk.EntryButton.activeSelf);
		desk.EntryButtonClick();
		Assert.True(WorldData.Companys.Gunners.IsCandidate(pc));
		Assert.False(desk.EntryButton.activeSelf);
		desk.CloseButtonClick();
		Object.Destroy(receipt.gameObject);
		pc.ResetAction();
	}

	// A new game's traveller becomes a citizen through the mission board: the citizenship mission (205, the People achievement its
	// reward) paid and reported on the first day gives him a house and a farm of his family, and the gunners' reception takes him.
	[Fact]
	public void TravellerBecomesACitizenByTheBoardsMissionAndTheReceptionTakesHim()
	{
		GameFixture.Masters();
		HumanData pc = LifeTests.NewLife("Alan", "Brook");
		Assert.True(GameFixture.Until(DailyTests.reportOpen));	// the first morning
		DailyTests.readMorningReport();
		Assert.True(pc.IsTraveler);
		Assert.False(WorldData.FarmDatas.Find(pc, GardenType.Wheat).IsEnable());
		MissionListPanel board = ((AreaRoot)AbstractRoot.Find()).AddMissionListPanel(null).GetComponent<MissionListPanel>();
		board.UpdateButtonClick();
		panel<AlertPanel>().Close();
		Engine.Step(0.1f);
		board.SelectCell(board.GetComponentsInChildren<MissionListCell>().Single(c => c.Quest.QuestID == 205));
		panel<MissionDetailsPanel>().ReportButtonClick();
		panel<MissionReportPanel>().Close();
		board.Close();
		Assert.False(pc.IsTraveler);
		Assert.Equal(HumanData.Group.People, pc.Company);
		Assert.Equal(500 - 300, pc.Money);
		Assert.Equal(AreaName.area_castletown_1, WorldData.FarmDatas.Find(pc, GardenType.Wheat));

		// day 28 of a Dragon Drop cup year: the gunners take applicants
		WorldData.SaveData.Today = new GameDate(WorldData.SaveData.Today.ValueYear / 4 * 4 + 5, 28, GameDate.Hour.Morning, GameDate.Koku.Third);
		Zone receipt = new GameObject("Receipt2") { tag = "Receipt2" }.AddComponent<Zone>();
		Assert.True(pc.HumanObject.ZoneAction(receipt));
		panel<GunnerReceiptPanel>().EntryButtonClick();
		Assert.True(WorldData.Companys.Gunners.IsCandidate(pc));
		panel<GunnerReceiptPanel>().CloseButtonClick();
		Object.Destroy(receipt.gameObject);
		pc.ResetAction();
	}

	// The register lists every resident, then those of a name (either part, any case) or of a kind of home ("All houses": everyone).
	[Fact]
	public void RegisterOfResidentsFindsThemByNameAndHome()
	{
		HumanData pc = resident();
		panel<AreaMainPanel>().KingdomInfoButtonClick();
		panel<BoardMenuPanel>().RegisterButtonClick();
		RegisterPanel register = panel<RegisterPanel>();
		int all = WorldData.GetHumans().Count;	// the world has gone on a little: newcomers, the king ...
		Assert.Equal(all, register.CellCount);
		register.NameInput.value = "cOLe";
		register.NameSearchButtonClick();
		Assert.True(GameFixture.Until(() => register.CellCount == 1));
		AreaData.HomeCategory home = AreaData.GetHomeKeyword(pc.HomeArea);
		register.HomePullDown.value = AreaData.GetHomeCategoryLabel(home);
		register.HomeSearchButtonClick();
		Assert.True(GameFixture.Until(() => register.CellCount == WorldData.GetHumans().Count(h => AreaData.GetHomeKeyword(h.HomeArea) == home)));
		register.HomePullDown.value = register.HomePullDown.items[0];
		register.HomeSearchButtonClick();
		Assert.True(GameFixture.Until(() => register.CellCount == WorldData.GetHumans().Count));
		register.CloseButtonClick();
		panel<BoardMenuPanel>().CloseButtonClick();
	}
}
