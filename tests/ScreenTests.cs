using System.Linq;
using UnityEngine;
using Xunit;

// Screens on blank prefabs: a talk (J09), the knights' reception (J13/J14) and a house bought at its door plate (J25).
// (The calendar's event on its EventPanel is LifeTests.CalendarEventInThePlayersRoomPlaysAndEnds.)
[Collection("Game")]
public class ScreenTests
{
	static T panel<T>() where T : Component { return LifeTests.panel<T>(); }

	/// <summary>The player in the port, walking.</summary>
	internal static HumanData port()
	{
		GameFixture.EnterPort();
		// the morning report, the login bonus and what other test classes left open, closed as the player closes them
		Assert.True(GameFixture.Until(() =>
		{
			if (DailyTests.reportOpen()) DailyTests.readMorningReport();
			foreach (AbstractPanel open in Engine.Objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<AbstractPanel>()).Where(p => p != null && !(p is AreaMainPanel) && !(p is MicroAlertPanel)).ToList())
				open.Close();
			return LifeTests.inArea(AreaName.area_port1) && AreaController.Instance.CurrentState == AreaController.State.Walking;
		}));
		return WorldData.PlayerData;
	}

	[Fact]
	public void TalkToAVillagerRunsItsLinesAndTheAnswerMakesFriends()
	{
		HumanData pc = port();
		HumanData bob = SocietyTests.Villager("Bob", ProfileData.SexCode.Male);
		bob.ChangeCurrentArea(AreaName.area_port1, false);
		AreaController.Instance.AddCharacter(bob);	// a villager walking in is drawn
		Assert.True(GameFixture.Until(() => bob.IsView));
		LifeTests.talkTappedThrough();	// a villager who came to talk first
		int before = pc.ImpressionYou(bob);
		((AreaRoot)AbstractRoot.Find()).AddTalkPanel(pc, bob);
		TalkPanel talk = panel<TalkPanel>();
		Assert.NotNull(talk);
		// the player's one opening line is chosen at once (a single choice is not offered), shown as the first line
		Assert.Equal("Nice weather\ntoday.", Assert.Single(talk.GetComponentsInChildren<TalkListCell>()).MessageLabel.text);	// wrapped to the label
		Assert.True(pc.ImpressionYou(bob) > before);
		// a tap on the talk goes on to his answer (acquaintance -> friends), the last line ends it
		talk.ListBackGroundClick();
		Assert.Equal(FriendRank.Friends, bob.FindFriendRank(pc.ManId));
		Assert.Equal(2, talk.GetComponentsInChildren<TalkListCell>().Length);
		talk.ListBackGroundClick();
		Assert.True(GameFixture.Until(() => panel<TalkPanel>() == null));
	}

	/// <summary>A resident player (a house of his own, so he may move) in the port, on the given day of a year without the Dragon Drop cup.</summary>
	internal static HumanData resident(int day)
	{
		HumanData pc = SocietyTests.FreshWorld(ProfileData.SexCode.Male, true);
		pc.ChangeCurrentArea(AreaName.area_port1, false);
		GameFixture.LoadPort();
		port();
		GameDate today = WorldData.SaveData.Today;
		WorldData.SaveData.Today = new GameDate(today.ValueYear % 4 == 1 ? today.ValueYear + 1 : today.ValueYear, day, GameDate.Hour.Morning, GameDate.Koku.Third);
		return pc;
	}

	static void tap<T>(string button) where T : Component
	{
		T open = panel<T>();
		Assert.True(open != null, "no " + typeof(T).Name + " for " + button);
		open.SendMessage(button);
	}

	// The knights' reception (Human.startReceipt1Action for the player): on an application day the player enters the selection tournament.
	[Fact]
	public void PlayerEntersTheKnightsTournamentAtTheReception()
	{
		HumanData pc = resident(1);
		AbstractRoot.Find().AddKnightReceiptPanel();
		KnightReceiptPanel receipt = panel<KnightReceiptPanel>();
		Assert.True(receipt.EntryButton.activeSelf);
		receipt.EntryButtonClick();
		Assert.True(WorldData.Companys.Knights.IsChoiceEntry(pc));
		Assert.False(receipt.EntryButton.activeSelf);
		receipt.CloseButtonClick();
		// once entered, the reception only says so
		AbstractRoot.Find().AddKnightReceiptPanel();
		Assert.False(panel<KnightReceiptPanel>().EntryButton.activeSelf);
		panel<KnightReceiptPanel>().CloseButtonClick();
	}

	/// <summary>The plate at a house's door in the residential street (its target house, as the scene's exit zone gives it).</summary>
	internal class Plate : ZoneDoorPlate
	{
		public static AreaName House;
		public override AreaName[] TargetHouses { get { return new[] { House }; } }
	}

	// The door plate of a free house (DoorPlatePanel): the move's two confirmations take the house's price.
	[Fact]
	public void BuyingAHouseAtItsDoorPlateTakesItsPrice()
	{
		HumanData pc = resident(5);
		// a house of the streets no one lives in (newcomers may have taken others)
		Plate.House = AreaData.HomeAreas.First(h => AreaData.HomePrice(h, pc) == 1000 && WorldData.GetHumans().All(m => m.HomeArea != h));
		int price = AreaData.HomePrice(Plate.House, pc);
		Assert.Equal(1000, price);
		pc.AddMoney(price - pc.Money + 200);
		AbstractRoot.Find().AddDoorPlatePanel(new GameObject("DoorPlate1").AddComponent<Plate>());
		tap<AlertPanel>("Button2Click");	// move
		tap<AlertPanel>("Button2Click");	// move, sure
		Assert.Equal(Plate.House, pc.HomeArea);
		Assert.Equal(200, pc.Money);
		panel<AlertPanel>().Close();
		panel<DoorPlatePanel>().Close();
	}

	// An area battle (J15): the shipped cave group 1 meets the armed player; the player's auto button lets the turns run to a result.
	[Fact]
	public void AreaBattleRunsByTurnsToItsResult()
	{
		GameFixture.Masters();	// before the player is drawn: his costume's model comes from the masters
		HumanData pc = port();
		pc.ViewObject.ReloadModel();	// an earlier test may have drawn him before the masters came, with no model
		GameFixture.Until(() => pc.ViewObject.Animator != null);
		if (!pc.Weapon.IsExist) pc.AddWeapon(1);
		if (!pc.Skill1.IsExist) pc.AddSkill(1, SkillSlot.Skill_1);
		var points = new GamePoint[12];
		for (int i = 0; i < points.Length; i++) points[i] = new GamePoint(AreaName.area_port1, new Vector3(i, 0f, 2f), Vector3.zero);
		AreaController.Instance.CreateBattle(pc, 1, points);
		BattleData battle = AreaController.Instance.CurrentBattleData;
		Assert.True(GameFixture.Until(() => panel<BattlePanel>() != null && panel<BattlePanel>().IsShowAttackMenu));
		panel<BattlePanel>().StartAutoBattleButtonClick();
		for (int i = 0; i < 6 && !GameFixture.Until(() => battle.IsWin || battle.IsLose); i++) { }
		Assert.True(battle.IsWin || battle.IsLose);
		Assert.True(battle.Turn >= 1);	// (a player whose stats stand near 100 may end it in his first turn)
		// the slide-in of the result waits for the player's tap on the screen; then the area takes the battle's end
		BattleMember me = battle.FindMember(pc.AnimalId);
		int ore = pc.CountItem(700), exp = AnimalData.ParamCodes.Sum(c => pc.GetParam(c).TotalExp);
		Assert.True(GameFixture.Until(() =>
		{
			panel<SlideInEffectPanel>()?.ScreenButtonClick();
			return panel<BattleResultExpPanel>() != null || AreaController.Instance.CurrentBattleData == null;
		}));
		if (battle.IsWin)
		{
			// the result screen shows the exp earned; its close ends the battle: the exp and the shipped reward row's ore reach the player
			BattleResultExpPanel result = panel<BattleResultExpPanel>();
			Assert.Contains(AnimalData.ParamCodes, c => me.GetParamExp(c) > 0 && result.UpArrows[(int)c].activeSelf);
			result.CloseButtonClick();
			Assert.Equal(ore + 1, pc.CountItem(700));
			Assert.True(AnimalData.ParamCodes.Sum(c => pc.GetParam(c).TotalExp) > exp);
			panel<ItemGetPanel>().Close();
		}
		else Assert.Equal(pc.MaxFatigue, pc.NowFatigue);	// a lost fight leaves him worn out, with no reward
		Assert.Null(AreaController.Instance.CurrentBattleData);
		Assert.Equal(AreaController.State.Walking, AreaController.Instance.CurrentState);
		Assert.True(GameFixture.Until(() => panel<BattlePanel>() == null));
	}

	// The warp button (AreaMainPanel) opens the warp list once mission 212 is done; the mission's warp stone registers the place
	// the player stands in a slot (WarpMoveListPanel.RegisterButtonClick, then Yes).
	[Fact]
	public void WarpListOpensAfterItsMissionAndItsStoneRegistersThePlace()
	{
		HumanData pc = port();
		GameFixture.Masters();
		pc.AddItem(ItemLabel.WarpAreaRegistration, -pc.CountItem(ItemLabel.WarpAreaRegistration));
		Assert.True(GameFixture.Until(() => { if (DailyTests.reportOpen()) DailyTests.readMorningReport(); LifeTests.talkTappedThrough(); return !WorldData.IsPauseWorld; }));	// the morning report read, a villager's talk tapped through
		panel<AreaMainPanel>().WarpMoveButtonClick();
		Assert.Null(panel<WarpMoveListPanel>());	// locked
		pc.Money = 200;
		pc.BeginQuest(QuestData.UnlockWarpButtonQuestId, null);	// taken (or the day's board took it already)
		Assert.NotNull(pc.ExecCompleteQuest(QuestData.UnlockWarpButtonQuestId));
		Assert.Equal(1, pc.CountItem(ItemLabel.WarpAreaRegistration));
		panel<AreaMainPanel>().WarpMoveButtonClick();
		WarpMoveListPanel warp = panel<WarpMoveListPanel>();
		Engine.Step(0.1f);
		warp.RegisterButtonClick(warp.GetComponentsInChildren<WarpMoveListCell>().First(c => c.Index == 0));
		panel<AlertPanel>().Button2Click();	// Yes
		Assert.Equal(AreaName.area_port1, WorldData.SaveData.GetWarpArea(0));
		Assert.Equal(0, pc.CountItem(ItemLabel.WarpAreaRegistration));
		warp.Close();
	}
}
