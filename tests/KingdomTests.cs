using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Policy = ParliamentaryData.Policy;

// The kingdom's public life: competing (J14: council votes, the gunners' election, betting on the Dragon Drop cup),
// missions (J35: Master Quest rows, MissionUtility) and browsing the kingdom's information (J36: calendar, histories,
// gossip). The world holds the player and villagers made by WorldData.CreateAdult; master rows the jobs need (the cup's
// Gibble sweets, a mission, its history line) are the server's shipped rows.
[Collection("Game")]
public class KingdomTests
{
	const int GibblePrice = 100;
	const uint Mission = 2, Wood = 1;

	/// <summary>A fresh world on its first day (histories and counts are not kept before the start).</summary>
	static HumanData startedWorld()
	{
		HumanData pc = SocietyTests.FreshWorld();
		WorldData.SaveData.Today = new GameDate(192, 2, GameDate.Hour.Morning);
		Assert.False(WorldData.SaveData.Today.IsBeforeStart);
		return pc;
	}

	public KingdomTests()
	{
		Assert.NotNull(GameFixture.System);
		GameFixture.Masters();	// the cup's twelve Gibble sweets (one a fighter) at one price, a board mission and its history line
	}

	// ---- J35 missions -------------------------------------------------------------------------------------------

	// The board's order (MissionDetailsPanel.onOrderButton / BeginQuest), the report button's check (MissionUtility:
	// IsEnableButtonReport) and its completion (ExecCompleteQuest): the condition met gives the reward once.
	[Fact]
	public void MissionMetGivesItsRewardOnceAndEntersTheHistory()
	{
		HumanData pc = startedWorld();
		pc.Money = 50;
		Assert.Null(pc.ListCurrentQuest);
		Assert.True(pc.QuestData.Begin(pc, Mission, true));	// only asked whether it can be taken: it can, and is not taken
		Assert.Null(pc.ListCurrentQuest);
		Assert.True(pc.BeginQuest(Mission, null));
		Assert.False(pc.BeginQuest(Mission, null));	// taken once
		new QuestData().Dup(pc.QuestData);	// a copy of his missions leaves his own as they are
		Assert.Contains(pc.ListCurrentQuest, q => q.QuestID == Mission);
		new QuestData().Dup(null);
		QuestData.Current quest = pc.ListCurrentQuest.Find(q => q.QuestID == Mission);
		var info = new MissionUtility.MissionUtilityInfo(quest, quest.GetMaster, pc);

		// 50 of the 100 gold: not yet to report, and completing is refused
		Assert.False(UiUtility.Mission.IsEnableButtonReport(info));
		Assert.Null(pc.ExecCompleteQuest(Mission));
		Assert.Equal(50, pc.Money);

		pc.AddMoney(70);
		int wood = pc.CountItem(Wood);
		Assert.True(UiUtility.Mission.IsEnableButtonReport(info));
		Assert.NotNull(pc.ExecCompleteQuest(Mission));
		Assert.Equal(120 - 100 + 300, pc.Money);	// the need handed over, the reward paid
		Assert.Equal(wood + 3, pc.CountItem(Wood));
		Assert.True(pc.IsCompletedQuest(Mission));

		// once only: neither a second report nor a new order of a finished (not daily) mission
		Assert.Null(pc.ExecCompleteQuest(Mission));
		Assert.False(pc.BeginQuest(Mission, null));
		Assert.Equal(320, pc.Money);
		Assert.Equal(wood + 3, pc.CountItem(Wood));

		// the history (HistoryListPanel) tells of it on this day, with the player's name
		HistoryData.HistoryInfo today = WorldData.History.ListAll.Find(h => h.WhenValue == WorldData.SaveData.Today.Value);
		Assert.NotNull(today);
		Assert.Contains(pc.FullName + " funded the well.", today.Messages);
	}

	// The citizenship mission (205, the People achievement its reward) reported while villagers fill every house: the
	// reward cannot be given, so nothing is paid and the mission stays taken for a later report.
	[Fact]
	public void CitizenshipReportedWithNoFreeHouseStaysTaken()
	{
		HumanData pc = startedWorld();
		int villagers = 0;
		while (WorldData.CreateAdult("V" + villagers, "Cole", ProfileData.SexCode.Male) != null)
			villagers++;
		Assert.True(pc.BeginQuest(205, null));
		pc.Money = 500;
		Assert.Null(pc.ExecCompleteQuest(205));
		Assert.True(pc.IsTraveler);
		Assert.Equal(500, pc.Money);
		Assert.False(pc.IsCompletedQuest(205));
		Assert.Contains(pc.ListCurrentQuest, q => q.QuestID == 205);
	}

	// ---- J14 compete ---------------------------------------------------------------------------------------------

	// The council (ParliamentaryPanel: PolicySelectPanel's proposal, the vote panel's For/Against; the Assembly event
	// then counts and adopts): meetings on days 3, 11, 19 and 27 are prepared the day before (ValueDay 2, 10, ...).
	[Fact]
	public void CouncilAdoptsAProposalByMajorityAndTheKingDecidesATie()
	{
		HumanData pc = startedWorld();
		HumanData abe = SocietyTests.Villager("Abe", ProfileData.SexCode.Male);
		HumanData ben = SocietyTests.Villager("Ben", ProfileData.SexCode.Male);
		SaveInfo save = WorldData.SaveData;

		save.InitDiscussion();	// tomorrow's meeting (day 3): the realm's policy
		Policy before = save.CurrentPolicy;
		Policy proposal = save.OtherPolicys[0];
		Assert.NotEqual(before, proposal);
		Assert.Equal(proposal, save.SelectPolicy(pc, proposal));
		save.SetApprovalOrDisapproval(abe, true);
		save.SetApprovalOrDisapproval(ben, false);
		Assert.Equal(ParliamentaryData.Resolution.Approval, save.TestResolution());	// 2 (the proposer's own) to 1
		save.FinalizeDiscussion();
		Assert.Equal(proposal, save.CurrentPolicy);
		Assert.True(proposal == Policy.EmphasisMartial ? save.IsEmphasisMartial : proposal == Policy.EmphasisFarm ? save.IsEmphasisFarm : save.IsEmphasisLife);

		// day 11 (education): turned down 1 to 2, the policy in force stays
		save.Today = new GameDate(192, 10, GameDate.Hour.Morning);
		save.InitDiscussion();
		before = save.CurrentPolicy;
		save.SelectPolicy(pc, save.OtherPolicys[0]);
		save.SetApprovalOrDisapproval(abe, false);
		save.SetApprovalOrDisapproval(ben, false);
		Assert.Equal(ParliamentaryData.Resolution.Disapproval, save.TestResolution());
		save.FinalizeDiscussion();
		Assert.Equal(before, save.CurrentPolicy);

		// a tie goes to the king: he turns the change down and his word (a vote) keeps the policy in force
		save.InitDiscussion();
		save.SelectPolicy(pc, save.OtherPolicys[0]);
		save.SetApprovalOrDisapproval(abe, false);
		Assert.Equal(ParliamentaryData.Resolution.KingResolution, save.TestResolution());
		Assert.Equal(before, save.KingSelectPolicy(ben));
		save.FinalizeDiscussion();
		Assert.Equal(before, save.CurrentPolicy);

		// no meeting tomorrow: nothing can be proposed
		save.Today = new GameDate(192, 5, GameDate.Hour.Morning);
		save.InitDiscussion();
		Assert.Equal(Policy.Unknown, save.SelectPolicy(pc, Policy.EducationMind));
		save.FinalizeDiscussion();	// no votes (a tie for the king) and no meeting: nothing is adopted
		save.Today = new GameDate(192, 10, GameDate.Hour.Morning);
		save.InitDiscussion();
		Assert.Equal(before, save.CurrentPolicy);
	}

	// The gunners' election (ScheduleSystem's GunnerElection event): the next ranking's first four (after the year's
	// sort by exploration points) stand, and the one elected becomes the next chief.
	[Fact]
	public void GunnersElectTheirNextChiefFromTheNextRanking()
	{
		HumanData pc = startedWorld();
		// the player and every villager a free house allows join the gunners' ranked places, ranked by exploration points
		var gunners = new List<HumanData> { pc };
		HumanData man;
		while (gunners.Count < CompanyGunner.CountExective + CompanyGunner.CountMember && (man = WorldData.CreateAdult("Gun" + gunners.Count, "Cole", ProfileData.SexCode.Male)) != null)
			gunners.Add(man);
		Assert.True(gunners.Count >= 3, gunners.Count.ToString());
		for (int i = 0; i < gunners.Count; i++)
		{
			gunners[i].ChangeToGunner(i);
			Assert.Equal(i, WorldData.Companys.Gunners.AddMember(gunners[i]));
			gunners[i].AddExplorePoint(100 * (i + 1), false);
		}
		WorldData.Companys.Gunners.SortGunner(null);
		List<HumanData> standing = WorldData.Companys.Gunners.VoteMember();
		Assert.Equal(System.Math.Min(4, gunners.Count), standing.Count);
		Assert.All(standing, m => Assert.Contains(m, gunners));
		GameFixture.System.ScheduleManager.silentEventGunnerElection();
		HumanData chief = WorldData.Companys.Gunners.NextChief();
		Assert.Contains(chief, standing);
	}

	// A gunner standing for the election who dies before the vote (HumanData.Kill) is no longer on the ballot.
	[Fact]
	public void AGunnerWhoDiesBeforeTheVoteNoLongerStands()
	{
		HumanData pc = startedWorld();
		var gunners = new List<HumanData> { pc };
		HumanData man;
		while (gunners.Count < 4 && (man = WorldData.CreateAdult("Gun" + gunners.Count, "Cole", ProfileData.SexCode.Male)) != null)
			gunners.Add(man);
		Assert.True(gunners.Count >= 2, gunners.Count.ToString());
		for (int i = 0; i < gunners.Count; i++)
		{
			gunners[i].ChangeToGunner(i);
			WorldData.Companys.Gunners.AddMember(gunners[i]);
			gunners[i].AddExplorePoint(100 * (i + 1), false);
		}
		WorldData.Companys.Gunners.SortGunner(null);
		HumanData dead = WorldData.Companys.Gunners.VoteMember().First(m => !m.IsPlayer);
		dead.Kill();
		Assert.DoesNotContain(dead, WorldData.Companys.Gunners.VoteMember());
	}

	// The chair election (AreaController's President event, day 30, prepared on ValueDay 29): the council's members are
	// the groups' next chiefs; each names a member, the last (the king's) vote goes with the majority, and the one most
	// named chairs the council.
	[Fact]
	public void ChairElectionGoesToTheMemberMostVotedFor()
	{
		HumanData pc = startedWorld();
		HumanData gus = SocietyTests.Villager("Gus", ProfileData.SexCode.Male);
		HumanData fay = SocietyTests.Villager("Fay", ProfileData.SexCode.Female);
		gus.ChangeToGunner(0);
		WorldData.Companys.Gunners.AddMember(gus);
		WorldData.Companys.Gunners.SetNextChief(gus);
		fay.AddJobPoint(500, false);
		WorldData.Companys.Farmers.SortFarm(null);	// the year's farm ranking: fay, a villager, leads it
		fay.ChangeToFarmer(0);	// and heads the farmers
		SaveInfo save = WorldData.SaveData;
		save.Today = new GameDate(192, 29, GameDate.Hour.Morning);
		save.InitDiscussion();
		Assert.Equal(new List<HumanData> { gus, fay }, save.LeaderMembers);

		Assert.Equal(Policy.FarmerMember, save.SelectPolicy(gus, Policy.FarmerMember));
		save.SelectPolicy(fay, Policy.FarmerMember);
		Assert.Equal(Policy.FarmerMember, save.SelectPolicy(pc, true));	// the king's vote follows the majority
		Assert.Same(fay, save.TestNewPresident);
	}

	// Betting on the cup (GibbleListPanel: sweets bought for a fighter; the cash period pays out): the odds are the
	// whole pool over the fighter's share, a bet on the winner pays count x price x odds (twice on a dragon slain),
	// a losing bet pays nothing, and either way the sweets are gone.
	[Fact]
	public void BetOnTheWinnerPaysByItsOddsAndALosingBetNothing()
	{
		HumanData pc = startedWorld();
		HumanData bob = SocietyTests.Villager("Bob", ProfileData.SexCode.Male);
		HumanData carl = SocietyTests.Villager("Carl", ProfileData.SexCode.Male);
		HumanData dan = SocietyTests.Villager("Dan", ProfileData.SexCode.Male);
		var cup = new GambleData();
		Assert.True(cup.AddFighter(bob));
		Assert.True(cup.AddFighter(carl));
		Assert.False(cup.AddFighter(bob));	// entered once
		Assert.Equal(ItemLabel.Gibbles[1], cup.Fighter2Gibble(carl));
		Assert.Equal(0u, cup.Fighter2Gibble(dan));
		float carlOdds = cup.Competitive(carl);	// the house opens each fighter's pool
		Assert.True(carlOdds > 1f);

		pc.Money = 1000;
		Assert.False(cup.AddSupport(pc, carl, 11));	// 1100 is more than the purse
		Assert.Equal(1000, pc.Money);
		Assert.True(cup.AddSupport(pc, carl, 3));
		Assert.True(cup.AddSupport(pc, bob, 1));
		Assert.Equal(600, pc.Money);
		Assert.Equal(3, pc.CountItem(ItemLabel.Gibbles[1]));
		Assert.True(cup.Competitive(carl) < carlOdds);	// backing him shortens his odds

		dan.Money = 1000;
		Assert.True(cup.AddSupport(dan, bob, 2));
		float odds = cup.Competitive(carl);
		GambleData.GibbleCash cash = cup.GetCash(pc, carl, false);
		Assert.NotNull(cash);
		Assert.Equal((int)(3f * GibblePrice * odds), cash.WinGold);
		Assert.Equal(600 + cash.WinGold, pc.Money);
		Assert.Equal(0, pc.CountItem(ItemLabel.Gibbles[0]));	// the losing sweet thrown away too
		Assert.Equal(0, pc.CountItem(ItemLabel.Gibbles[1]));
		Assert.Null(cup.GetCash(pc, carl, false));	// paid once

		int purse = dan.Money;	// (a random villager shares the player's gains: PeekActiveHuman)
		Assert.Null(cup.GetCash(dan, carl, false));	// dan backed bob
		Assert.Equal(purse, dan.Money);
		Assert.Equal(0, dan.CountItem(ItemLabel.Gibbles[0]));

		// the dragon slain by the winner doubles the payout
		Assert.True(cup.AddSupport(dan, carl, 1));
		Assert.Equal(2 * (int)(GibblePrice * cup.Competitive(carl)), cup.GetCash(dan, carl, true).WinGold);
	}

	// ---- J36 kingdom information --------------------------------------------------------------------------------

	// The kingdom's rankings (KingdomRankingPanel): the richest first on the money tab.
	[Fact]
	public void RankingsListTheRichestFirst()
	{
		HumanData pc = startedWorld();
		HumanData bob = SocietyTests.Villager("Bob", ProfileData.SexCode.Male);
		pc.Money = 300;
		bob.Money = 900;
		var root = new GameObject("UI Root").AddComponent<MaintenanceRoot>();
		var ranking = root.AddKingdomRankingPanel(KingdomRankingPanel.Tab.Money).GetComponent<KingdomRankingPanel>();
		var cells = ranking.GetComponentsInChildren<KingdomRankingCell>().Where(c => c.HumanData != null).ToList();
		Assert.Same(bob, cells[0].HumanData);
		Assert.Same(pc, cells[1].HumanData);
		ranking.Close();
		Object.Destroy(root.gameObject);
		Engine.Step(0.1f);
	}

	// Gossip (GossipMenuPanel's rankings from WorldData.GetGossip*): the top living, visible human by the measure.
	[Fact]
	public void GossipNamesTheTopHumanByItsMeasure()
	{
		HumanData pc = startedWorld();
		HumanData bob = SocietyTests.Villager("Bob", ProfileData.SexCode.Male);
		HumanData cara = SocietyTests.Villager("Cara", ProfileData.SexCode.Female);
		pc.Money = 300;
		bob.Money = 900;
		cara.Money = 500;
		Assert.Same(bob, WorldData.GetGossipGoldman);
		bob.IsHide = true;	// away from the kingdom: not talked about
		Assert.Same(cara, WorldData.GetGossipGoldman);
		bob.IsHide = false;

		// a lover counts for the men's and women's popularity, each among their own sex
		TalkEffect.Execute(8, bob, cara, 0);
		TalkEffect.Execute(8, cara, bob, 0);
		bob.ToZeroImpression();	// admirers are counted afresh each day
		cara.ToZeroImpression();
		Assert.Same(bob, WorldData.GetGossipMoteKing);
		Assert.Same(cara, WorldData.GetGossipMoteQueen);
	}

	/// <summary>The calendar's day list as the panel's tab holds it: a scroll view whose Grid keeps the cell template.</summary>
	static CalendarListPanel dayList(CalendarPanel calendar, CalendarListPanel.Modes mode)
	{
		var go = new GameObject("Schedule" + mode);
		go.SetActive(false);
		go.transform.parent = calendar.transform;
		CalendarListPanel list = go.AddComponent<CalendarListPanel>();
		list.Mode = mode;
		list.ParentPanel = calendar;
		list.NoCellLabel = new GameObject("NoCell").AddComponent<UILabel>();
		var view = new GameObject("ScrollView");
		view.transform.parent = go.transform;
		list.ScrollView = view.AddComponent<UIScrollView>();
		var grid = new GameObject("Grid");
		grid.transform.parent = view.transform;
		var template = new GameObject("CellTemplate");
		template.transform.parent = grid.transform;
		var label = new GameObject("Description");
		label.transform.parent = template.transform;
		template.AddComponent<CalendarScheduleListCell>().DescriptionLabel = label.AddComponent<UILabel>();
		go.SetActive(true);	// the tab shown: OnEnable builds the cells
		return list;
	}

	static List<string> descriptions(CalendarListPanel list)
	{
		var texts = new List<string>();
		foreach (CalendarScheduleListCell cell in list.GetComponentsInChildren<CalendarScheduleListCell>())
			if (cell.gameObject.name.StartsWith("cell_")) texts.Add(cell.DescriptionLabel.text);
		return texts;
	}

	// The knights' event list names the day once and leaves out a place it has no name for; the slot list and the ending
	// read whole (J12, J13).
	[Fact]
	public void EventListSlotListAndEndingReadRight()
	{
		HumanData pc = startedWorld();
		var root = new GameObject("UI Root").AddComponent<MaintenanceRoot>();
		try
		{
			Engine.Step(0.1f);
			var cells = root.AddGroupEventListPanel(HumanData.Group.Knight).GetComponentsInChildren<GroupEventListCell>();
			Assert.NotEmpty(cells);
			Assert.All(cells, c => Assert.Matches("^When: Day \\d", c.DayLabel.text));
			Assert.All(cells, c => Assert.NotEqual("At ", c.AreaLabel.text));
			Assert.Equal("Generation 1 ended 0 years after the story began.", root.AddTheEndPanel().GetComponent<TheEndPanel>().MessageLabel.text);
			pc.AppendSlotPC();	// the succession's slot list (AreaRoot.swapPlayerInfoCloseButtonClick)
			Assert.StartsWith("Current character: Ann", root.AddCharacterSlotListPanel(() => { }).GetComponent<CharacterSlotListPanel>().MessageLabel.text);
		}
		finally
		{
			UnityEngine.Object.Destroy(root.gameObject);
			Engine.Step(0.1f);
		}
	}

	// The calendar (AreaMainPanel.CalendarButtonClick -> CalendarPanel; its today/tomorrow tabs are CalendarListPanels):
	// the schedule's events of that day, here the player's wedding and the harvest festival of ValueDay 7.
	[Fact]
	public void CalendarListsTheDaysEvents()
	{
		HumanData pc = SocietyTests.FreshWorld(ProfileData.SexCode.Male, true);
		HumanData cara = SocietyTests.Villager("Cara", ProfileData.SexCode.Female);
		TalkEffect.Execute(8, pc, cara, 0);
		TalkEffect.Execute(8, cara, pc, 0);
		TalkEffect.OpenProposePanel(pc, cara);
		WeddingData.Info wedding = WorldData.WeddingSchedules.Find(pc);
		Assert.NotNull(wedding);
		WorldData.SaveData.Today = new GameDate(wedding.Year, wedding.Day, GameDate.Hour.Morning);

		var root = new GameObject("UI Root").AddComponent<MaintenanceRoot>();
		try
		{
			Engine.Step(0.1f);
			CalendarPanel calendar = root.AddCalendarPanel().GetComponent<CalendarPanel>();
			CalendarListPanel today = dayList(calendar, CalendarListPanel.Modes.ScheduleToday);
			List<string> events = descriptions(today);
			Assert.Equal(today.CellCount, events.Count);
			CalendarData.CalendarInfo marriage = calendar.AllCalendars.Find(c => c.Label == ScheduleSystem.EventLabel.MarriagePartA);
			Assert.Equal(wedding.Day, marriage.Day);
			Assert.Equal("Wedding", marriage.Description);	// the player's own: the plain title, no name
			Assert.Contains("Wedding", events);
			Assert.False(today.NoCellLabel.gameObject.activeSelf);

			// the harvest festival is listed on its day only
			WorldData.SaveData.Today = new GameDate(wedding.Year, 6, GameDate.Hour.Morning);
			CalendarPanel second = root.AddCalendarPanel().GetComponent<CalendarPanel>();
			string festival = second.AllCalendars.Find(c => c.Label == ScheduleSystem.EventLabel.Festival1).Description;
			Assert.DoesNotContain(festival, descriptions(dayList(second, CalendarListPanel.Modes.ScheduleToday)));
			Assert.Contains(festival, descriptions(dayList(second, CalendarListPanel.Modes.ScheduleTomorrow)));
		}
		finally
		{
			UnityEngine.Object.Destroy(root.gameObject);
			Engine.Step(0.1f);
		}
	}
}
