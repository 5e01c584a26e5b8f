using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Living among the villagers: talks (J09), love and family (J11), jobs (J13), competitions (J14) and migrants (J34).
// The world holds only the player; villagers come from WorldData.CreateAdult as the game makes them (a free house each,
// from the Home rows of AreaData), talk lines from Resources/Text/TalkData (id, priority, {conditions}, {answers}, face,
// motion, icon, effect, option, text, title).
[Collection("Game")]
public class SocietyTests
{
	/// <summary>A fresh world holding only the player, as character creation leaves it.</summary>
	internal static HumanData FreshWorld(ProfileData.SexCode sex = ProfileData.SexCode.Female, bool resident = false)
	{
		Assert.NotNull(GameFixture.System);
		WorldData.InitialCleanupWorldData();
		ScheduleSystem.ResetTitle();	// the calendar as the title leaves it (TitlePanel.Initialize)
		// what CharacterCreatePanel's decision runs: the newcomer takes an inn room as a guest; with no room
		// (MakePlayer's other branch) a resident with a house of the player's own
		HumanData pc;
		if (resident)
		{
			pc = WorldData.CreateAdult("Ann", "Bell", sex);
			HumanData.PlayerId = pc.ManId;
			// the player's log as a life begun as a newcomer has it (MakePlayer's first entry), which a marriage is written to
			WorldData.SaveData.PlayersLog.ListPlayersLog.Add(new PlayersLogData.LogInfo());
		}
		else
			pc = WorldData.Companys.Traveler.MakePlayer("Ann", "Bell", sex, null, null, false);
		Assert.True(pc.IsPlayer);
		return pc;
	}

	internal static HumanData Villager(string name, ProfileData.SexCode sex)
	{
		HumanData man = WorldData.CreateAdult(name, "Cole", sex);
		Assert.NotNull(man);
		return man;
	}

	/// <summary>
	/// A talk the player opens with the villager, as TalkPanel runs it: his line from the opening list (the step the lines'
	/// conditions now offer, unless only a compliment is wanted; the swap, 31, is no step), then the answers each side's conditions pick, to the talk's end.
	/// </summary>
	internal static int Court(HumanData pc, HumanData npc, bool step = true)
	{
		List<int> start = TalkData.CreateTalkStartList(pc, npc);
		int line = start.GetRange(0, start.Count - 1).FindAll(l => step && l != 1 && l != 6 && l != 31).DefaultIfEmpty(start.Contains(6) ? 6 : 1).Max();
		TalkData.ExecuteEffect(line, pc, npc);
		for (HumanData spk = npc, lsn = pc; TalkData.FindAnswerList(lsn, line, spk).Count > 1; spk = lsn, lsn = spk == pc ? npc : pc)
			TalkData.ExecuteEffect(line = TalkData.Choice(TalkData.FindAnswerList(lsn, line, spk)), spk, lsn);
		TalkData.FinishedTalk(pc, npc);
		if (AreaController.Instance != null) Assert.True(GameFixture.Until(() => !AreaController.Instance.IsEvent), "the talk's event ended");
		return line;
	}

	// What TalkPanel runs: the opening list, the player's choice and its effect, the villager's answer and its effect.
	[Fact]
	public void TalkPicksLinesByTheirConditionsAndTheirEffectsMakeFriends()
	{
		HumanData pc = FreshWorld();
		HumanData bob = Villager("Bob", ProfileData.SexCode.Male);
		Assert.Equal(pc.NowArea, bob.NowArea);

		// line 1 needs the speaker to be the player, line 4 an NPC speaker, line 5 also a friend: the player may only open with 1
		List<int> start = TalkData.CreateTalkStartList(pc, bob);
		Assert.Equal(new List<int> { 1, 1 }, start);
		int line = TalkData.Choice(start);
		Assert.Equal("Nice weather today.", TalkData.MsgText(line, pc, bob));
		TalkData.ExecuteEffect(line, pc, bob);
		// effect 44: the speaker's impression +10, and each spoken line +1 both ways twice (the line and its effect)
		Assert.Equal(12, pc.ImpressionYou(bob));
		Assert.Equal(2, bob.ImpressionYou(pc));

		// the answers are judged from the listener: line 2 (a player's) is refused, line 3 (an NPC's) is his answer
		List<int> answers = TalkData.FindAnswerList(pc, line, bob);
		Assert.Equal(new List<int> { 3, 1 }, answers);
		Assert.Equal(FriendRank.Acquaintance, bob.FindFriendRank(pc.ManId));
		TalkData.ExecuteEffect(TalkData.Choice(answers), bob, pc);
		Assert.Equal(FriendRank.Friends, bob.FindFriendRank(pc.ManId));	// effect 19: acquaintance -> friends
		Assert.Equal(new List<int> { 0 }, TalkData.FindAnswerList(bob, 3, pc));	// line 3 has no answers: the talk ends
		TalkData.FinishedTalk(pc, bob);

		// now he is a friend, his priority line (10000) wins over his plain greeting
		Assert.Equal(new List<int> { 5, 10000 }, TalkData.CreateTalkStartList(bob, pc));
	}

	// The talk effects a courtship runs (TalkEffect codes 8 new lover, 9/10 love steps, 13 marriage, 14 making a child)
	// and the proposal (OpenProposePanel: the wedding booked, both engaged).
	[Fact]
	public void CourtshipLeadsToMarriageAndAChildBornIntoTheFamily()
	{
		HumanData pc = FreshWorld(ProfileData.SexCode.Male, true);
		HumanData cara = Villager("Cara", ProfileData.SexCode.Female);
		TalkEffect.Execute(8, pc, cara, 0);
		TalkEffect.Execute(8, cara, pc, 0);
		Assert.Equal(FriendRank.FreshLover, pc.FindFriendRank(cara.ManId));
		Assert.Equal(FriendRank.FreshLover, cara.FindFriendRank(pc.ManId));
		Assert.Same(cara, pc.GetLover);

		// love rises one step at a time: kissing (10) cannot skip holding hands (9)
		TalkEffect.Execute(10, pc, cara, 0);
		Assert.Equal(FriendRank.FreshLover, pc.FindFriendRank(cara.ManId));
		TalkEffect.Execute(9, pc, cara, 0);
		Assert.Equal(FriendRank.HandLover, pc.FindFriendRank(cara.ManId));

		// no husband before the engagement
		TalkEffect.Execute(13, pc, cara, 0);
		Assert.Equal(FriendRank.HandLover, pc.FindFriendRank(cara.ManId));

		TalkEffect.OpenProposePanel(pc, cara);
		Assert.Equal(FriendRank.Fiance, pc.FindFriendRank(cara.ManId));
		Assert.Equal(FriendRank.Fiance, cara.FindFriendRank(pc.ManId));
		Assert.Null(WorldData.WeddingSchedules.SetWedding(pc, cara));	// booked once only

		// the wedding on its day, unwatched (no area on screen): the calendar marries them, one family in a house of theirs
		WeddingData.Info wedding = WorldData.WeddingSchedules.Find(pc);
		WorldData.SaveData.Today = new GameDate(wedding.Year, wedding.Day, GameDate.Hour.Afternoon, GameDate.Koku.Second);
		GameFixture.System.ScheduleManager.Check(WorldData.SaveData.Today);
		Assert.True(pc.IsMarriaged);
		Assert.Equal(pc.FamilyId, cara.FamilyId);
		Assert.False(WorldData.MarriageHumans(pc, Villager("Dora", ProfileData.SexCode.Female)));	// never twice
		Assert.Same(cara, pc.GetHusband);
		Assert.Same(pc, cara.GetHusband);
		Assert.Equal(FriendRank.Husband, cara.FindFriendRank(pc.ManId));

		// a player couple's first child comes at 80 % a try; a day gives one baby only
		Assert.False(TalkEffect.TestInfertility(cara));
		for (int i = 0; i < 30 && WorldData.SaveData.TodayBaby == 0; i++)
			TalkEffect.Execute(14, pc, cara, 0);
		var baby = WorldData.FindAnimal(WorldData.SaveData.TodayBaby).GetHuman;
		Assert.Equal(1, cara.Familys.CountChildren);
		Assert.Equal(cara.HomeArea, baby.HomeArea);
		Assert.True(baby.IsParent(cara));
		Assert.True(baby.IsParent(pc));
		Assert.True(TalkEffect.TestInfertility(cara));
	}

	// The friend list (FriendListPanel) shows the player's friends on its first tab.
	[Fact]
	public void FriendListShowsThePlayersFriends()
	{
		HumanData pc = FreshWorld();
		HumanData bob = Villager("Bob", ProfileData.SexCode.Male);
		bob.AddImpression(pc, 1);
		TalkEffect.Execute(19, bob, pc, 0);	// acquaintance -> friends
		var root = new GameObject("UI Root").AddComponent<MaintenanceRoot>();
		var list = root.AddFriendListPanel(pc).GetComponent<FriendListPanel>();
		Engine.Step(0.1f);
		Assert.Same(bob, Assert.Single(list.GetComponentsInChildren<FriendListCell>()).Data);
		list.Close();
		Object.Destroy(root.gameObject);
		Engine.Step(0.1f);
	}

	// The friend list's Go (FriendListPanel.GoMeetConfirm) asks with a Use button; with a guide butterfly (the gem shop's) held,
	// Use sets the player walking to the friend and spends it.
	[Fact]
	public void FriendListGoAsksToUseAButterflyThatStartsTheWalk()
	{
		HumanData pc = ScreenTests.port();
		GameFixture.Masters();
		HumanData bob = Villager("Bob", ProfileData.SexCode.Male);
		bob.AddImpression(pc, 1);
		TalkEffect.Execute(19, bob, pc, 0);
		pc.AddItem(ItemLabel.FriendListAutoMove, 1 - pc.CountItem(ItemLabel.FriendListAutoMove));
		AbstractRoot.Find().AddFriendListPanel(pc).GetComponent<FriendListPanel>().GoMeetConfirm(bob);
		ItemUseConfirmPanel ask = LifeTests.panel<ItemUseConfirmPanel>();
		Assert.True(ask.UseButton.gameObject.activeSelf && ask.UseButton.isEnabled);
		Assert.Equal(SystemText.Use.GetText(), ask.UseButton.GetComponentInChildren<UILabel>().text);
		ask.UseButtonClick();
		Assert.Same(bob, pc.TalkYou);
		Assert.Equal(0, pc.CountItem(ItemLabel.FriendListAutoMove));
	}

	// The migrant code list (MigrantPasswordIssueListPanel) offers the player himself on its first tab, once the server has
	// told which codes he has issued.
	[Fact]
	public void MigrantCodeListOffersThePlayer()
	{
		HumanData pc = FreshWorld();
		GameFixture.LoginGuest();
		var root = new GameObject("UI Root").AddComponent<MaintenanceRoot>();
		var list = root.AddMigrantPasswordIssueListPanel().GetComponent<MigrantPasswordIssueListPanel>();
		Assert.True(GameFixture.Until(() => list.GetComponentsInChildren<MigrantPasswordIssueListCell>().Length > 0));
		Assert.Equal(pc.FullName, Assert.Single(list.GetComponentsInChildren<MigrantPasswordIssueListCell>()).Character.FullName);
		list.Close();
		Object.Destroy(root.gameObject);
		Engine.Step(0.1f);
	}

	// A courtship in talks (Text/TalkData: friends, compliments, good friends, lovers, hands, a kiss, forever, the proposal) and the
	// family's events as the player watches them: the proposal's, the wedding at the altar (its end, Panel "marriage", asks
	// for the house and the family name, then marries the two) and, asked for in a talk, the birth in their bedroom.
	[Fact]
	public void ProposalWeddingAndBirthPlayAsEventsThatAskTheNames()
	{
		HumanData pc = ScreenTests.resident(5);
		int start = WorldData.SaveData.Today.Value;
		HumanData cara = Villager("Cara", ProfileData.SexCode.Female);
		cara.ChangeCurrentArea(AreaName.area_port1, false);
		// each step is offered once he thinks enough of her, taken once she thinks enough of him (compliments between), in order
		var steps = new List<int>();
		for (int i = 0, said = 0; i < 150 && said != 28; i++)
			if ((said = Court(pc, cara, said != 10)) != 7 && said != 10) steps.Add(said);
		Assert.Equal(new List<int> { 3, 9, 13, 17, 20, 23, 26, 28 }, steps);
		// the proposal accepted (talk effect 12) played its event, whose end books the wedding (panel "propose")
		Assert.NotNull(LifeTests.panel<WeddingReservationPanel>());
		Assert.Equal(FriendRank.Fiance, cara.FindFriendRank(pc.ManId));
		LifeTests.panel<WeddingReservationPanel>().Close();
		WeddingData.Info wedding = WorldData.WeddingSchedules.Find(pc);
		pc.ChangeCurrentArea(AreaName.area_altar, true);
		Assert.True(GameFixture.Until(() => LifeTests.inArea(AreaName.area_altar) && AreaController.Instance.CurrentState == AreaController.State.Walking), "at the altar");
		// the wedding's hour comes (the koku's turn runs the calendar's Check)
		WorldData.SaveData.Today = new GameDate(wedding.Year, wedding.Day, GameDate.Hour.Afternoon, GameDate.Koku.Second);
		GameFixture.System.ScheduleManager.Check(WorldData.SaveData.Today);
		Assert.True(AreaController.Instance.IsEvent, "the wedding plays");
		Assert.True(GameFixture.Until(() => LifeTests.panel<HouseSelectListPanel>() != null), "its end asks for the house");
		LifeTests.panel<HouseSelectListCell>().OnClick();
		LifeTests.panel<MarriageFamilyNameSelectPanel>().FemaleFamilyNameButtonClick();
		LifeTests.panel<AlertPanel>().SendMessage("Button1Click");	// Yes
		Assert.Same(cara, pc.GetHusband);
		Assert.Equal("Cole", pc.FamilyName);
		Assert.True(GameFixture.Until(() => !AreaController.Instance.IsEvent), "the wedding's second part ended");
		Assert.False(WorldData.IsPauseWorld);

		// their child (asked for in a talk), on its birthday (the morning report's SetHaveBaby): the birth at home at night asks its
		// name (Panel "babyName")
		cara.ChangeCurrentArea(pc.NowArea, false);	// with him at the altar
		for (int i = 0; i < 30 && WorldData.SaveData.TodayBaby == 0; i++)
			Assert.Equal(30, Court(pc, cara));
		HumanData baby = WorldData.FindAnimal(WorldData.SaveData.TodayBaby).GetHuman;
		pc.ChangeCurrentArea(cara.BedArea, true);
		Assert.True(GameFixture.Until(() => LifeTests.inArea(cara.BedArea) && AreaController.Instance.CurrentState == AreaController.State.Walking), "in their bedroom");
		WorldData.SaveData.Today = new GameDate(baby.BirthDay.ValueYear, baby.BirthDay.ValueDay, GameDate.Hour.Night, GameDate.Koku.First);
		cara.SetHaveBaby();
		GameFixture.System.ScheduleManager.Check(WorldData.SaveData.Today);
		Assert.True(GameFixture.Until(() => LifeTests.panel<NameInputPanel>() != null), "the baby's name asked");
		LifeTests.panel<NameInputPanel>().InputValue = "Dina";
		LifeTests.panel<NameInputPanel>().DecisionButtonClick();
		LifeTests.panel<AlertPanel>().SendMessage("Button2Click");	// Yes
		Assert.Equal("Dina", baby.Name);
		Assert.True(GameFixture.Until(() => !AreaController.Instance.IsEvent), "the birth's second part ended");
		Assert.False(WorldData.IsPauseWorld);
		// back in the port on the day the test began, for the tests after
		WorldData.SaveData.Today = new GameDate(start);
		pc.ChangeCurrentArea(AreaName.area_port1, true);
		Assert.True(GameFixture.Until(() => LifeTests.inArea(AreaName.area_port1)));
	}

	// The swap in a talk (Text/TalkData 31-33: effect 17 opens AreaRoot's swap alerts in their Talk mode) is offered by a newcomer
	// to a good friend, an adult who is no traveller nor near blood; its alerts tapped through, the friend is the player.
	[Fact]
	public void GoodFriendBecomesThePlayerThroughATalk()
	{
		HumanData pc = FreshWorld(ProfileData.SexCode.Male);
		pc.ChangeCurrentArea(AreaName.area_port1, false);
		GameFixture.LoadPort();
		ScreenTests.port();
		GameDate today = WorldData.SaveData.Today;
		WorldData.SaveData.Today = new GameDate(today.ValueYear, today.ValueDay, GameDate.Hour.Morning, GameDate.Koku.Third);	// no new day while they talk
		HumanData bob = Villager("Bob", ProfileData.SexCode.Male);
		bob.ChangeCurrentArea(AreaName.area_port1, false);
		AreaController.Instance.AddCharacter(bob);
		Assert.True(GameFixture.Until(() => bob.IsView));
		Assert.DoesNotContain(31, TalkData.CreateTalkStartList(pc, bob));	// not to a stranger
		for (int i = 0; i < 100 && !pc.TestOverFriend(bob, FriendRank.GoodFriend); i++) Court(pc, bob);
		((AreaRoot)AbstractRoot.Find()).AddTalkPanel(pc, bob);
		TalkPanel talk = LifeTests.panel<TalkPanel>();
		talk.ChoiceButtons.First(b => b.gameObject.activeSelf && b.Choice == 31).OnClick();	// "Switch"
		talk.ListBackGroundClick();	// his answer
		talk.ListBackGroundClick();	// the player's last line asks
		LifeTests.tap<AlertPanel>("Button1Click");	// switch
		LifeTests.tap<AlertPanel>("Button1Click");	// the note on slots: OK
		LifeTests.tap<CharacterSlotListPanel>("finishedButtonClick");	// the slot list: done
		LifeTests.tap<AlertPanel>("Button1Click");	// as it is
		Assert.Same(bob, WorldData.PlayerData);
		Assert.False(pc.IsPlayer);
		Assert.Same(bob, ScreenTests.port());	// the port reloaded around him (the guide to slots read)
		Assert.False(WorldData.IsPauseWorld);
	}

	// Sharing (MigrantPasswordIssueConfirmPanel.IssueButtonClick: MigrantData.Append) and importing
	// (MigrantCharacterProfilePanel: Traveler.MakeGuest with the code) through migrant.php.
	[Fact]
	public void SharedCharacterComesBackByItsCodeAsATraveller()
	{
		HumanData pc = FreshWorld();
		GameFixture.LoginGuest();
		MigrantData shared = MigrantData.Append(new MigrantData.MigrantCharacter(pc));
		Assert.True(GameFixture.Until(() => shared.ListMigrants != null), "shared");
		string code = shared.ListMigrants[0].Code;
		Assert.True(CompanyTraveler.CheckMakeGuestPassword(code), code);

		// an unknown code is refused after the server's answer (the request is retried first)
		HumanData guest = pc;
		bool done = false;
		Assert.True(WorldData.Companys.Traveler.MakeGuest(new string('A', 28), m => { guest = m; done = true; }), "unknown");
		Assert.True(GameFixture.Until(() => done), "unknown done");
		Assert.Null(guest);
		GameSystem.Instance.IsHttpFailed = GameSystem.HttpErrorCode.NoError;	// the refused code's error notice

		done = false;
		Assert.True(WorldData.Companys.Traveler.MakeGuest(code, m => { guest = m; done = true; }), "make");
		Assert.False(WorldData.Companys.Traveler.MakeGuest(code));	// one request at a time
		Assert.True(GameFixture.Until(() => done), "import");
		Assert.NotNull(guest);
		Assert.True(guest.IsMigrantFlag, "flag");
		Assert.Equal(pc.FullName, guest.FullName);
		Assert.Contains(guest.HomeArea, AreaData.TravelerHomes);
		Assert.Same(guest, WorldData.FindAnimal(guest.ManId));

		// refused at once: a code of the wrong length, or (the inn's rooms taken by arriving guests) no room for a guest
		for (int i = 0; i < 500 && WorldData.Companys.Traveler.CountFreeHome > 0; i++) WorldData.Companys.Traveler.Welcome(ProfileData.SexCode.Male);
		foreach (string refused in new[] { "SHORT", code })
		{
			done = false;
			Assert.False(WorldData.Companys.Traveler.MakeGuest(refused, m => { guest = m; done = true; }));
			Assert.True(done, refused);
			Assert.Null(guest);
		}
	}

	// Taking a job on the farm (the farmers' ranking, RankManager, hands out ranks with ChangeToFarmer), working it
	// (job points) and the payday of day 28 (WorldInit: Companys.CalcPayroll).
	[Fact]
	public void FarmWorkEarnsJobPointsAndThePaydayPaysByRank()
	{
		HumanData pc = FreshWorld();
		pc.ChangeToFarmer(CompanyFarmer.CountArank);	// the first rank after the A ranks: a caretaker
		Assert.Equal(HumanData.Group.Farmer, pc.Company);
		Assert.Equal(JobTitle.Index.FarmerCaretakers, pc.CurrentJob);
		pc.ChangeToFarmer(CompanyFarmer.CountArank + CompanyFarmer.CountBrank + 20);	// past the last rank: nothing changes
		Assert.Equal(JobTitle.Index.FarmerCaretakers, pc.CurrentJob);

		Assert.True(pc.AddJobPoint(120) > 0);
		int points = pc.JobPoint.Local;
		Assert.True(points >= 120);
		int money = pc.Money;
		int pay = WorldData.Companys.CalcPayroll();
		Assert.Equal((int)(points * 2.75f) + 5000, pay);	// a caretaker is paid at rank C: 2.75 a point + 5000
		Assert.Equal(money + pay, pc.Money);

		// a plain villager (People) is paid by the people's rule, never the farmers'
		pc.Company = HumanData.Group.People;
		Assert.NotEqual(pay, WorldData.Companys.CalcPayroll());
	}

	// The knights' new year (CompanyKnight.NewYear): the roster is drawn from the next list, and that list is still there after.
	[Fact]
	public void KnightsNextListStaysAfterTheNewYear()
	{
		FreshWorld();
		for (int i = 0; i < 3; i++)
			Assert.True(WorldData.Companys.Knights.AddKnight(Villager("Kay" + i, ProfileData.SexCode.Male)));
		List<uint> next = WorldData.Companys.Knights.GetNextList().Select(k => k.Who).ToList();
		Assert.NotEmpty(next);
		WorldData.Companys.Knights.NewYear();
		Assert.Equal(next, WorldData.Companys.Knights.GetNextList().Select(k => k.Who).ToList());
	}

	// A villager sells the item in his hand to another who can pay (TalkEffect code 36): at 70 % of its price, the copy
	// leaving his bag.
	[Fact]
	public void SellingTheHeldItemMovesOneCopyToTheBuyer()
	{
		FreshWorld();
		GameFixture.Masters();
		HumanData bob = Villager("Bob", ProfileData.SexCode.Male);
		HumanData cara = Villager("Cara", ProfileData.SexCode.Female);
		bob.AddItem(319, 2 - bob.CountItem(319));	// two bass, one in hand (price 10)
		Assert.True(bob.SetHandItem(319));
		cara.Money = 100;
		int money = bob.Money;
		TalkEffect.Execute(36, bob, cara, 0);
		Assert.Equal(93, cara.Money);
		Assert.Equal(money + 7, bob.Money);
		Assert.Equal(1, cara.CountItem(319));
		Assert.Equal(1, bob.CountItem(319));
	}

	// Best friends go out together (TalkEffect code 76): the outing costs the listener 75, the speaker paying what she lacks.
	[Fact]
	public void BestFriendsOutingCostsTheListener75Once()
	{
		FreshWorld();
		HumanData bob = Villager("Bob", ProfileData.SexCode.Male);
		HumanData cara = Villager("Cara", ProfileData.SexCode.Female);
		bob.Money = 100;
		cara.Money = 100;
		TalkEffect.Execute(76, bob, cara, 0);
		Assert.Equal(25, cara.Money);
		Assert.Equal(100, bob.Money);
		cara.Money = 50;
		TalkEffect.Execute(76, bob, cara, 0);
		Assert.Equal(0, cara.Money);
		Assert.Equal(75, bob.Money);
	}

	// A villager waiting at an area with no dungeon of its own (HumanData's party founding, CreateParty) founds no party,
	// and the parties' list stays searchable.
	[Fact]
	public void NoPartyIsFoundedWhereThereIsNoDungeon()
	{
		FreshWorld();
		GameFixture.Send(new MasterRequest(Master.Type.Dungeon));
		GameFixture.Masters();
		HumanData bob = Villager("Bob", ProfileData.SexCode.Male);
		Assert.Null(WorldData.DungeonPartys.CreateParty(AreaName.area_port1, bob));
		Assert.Null(WorldData.DungeonPartys.Find(bob.ManId));
	}
}
