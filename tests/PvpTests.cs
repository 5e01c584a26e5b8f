using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// A fight in the PvP arena (J17): entering area_pvp_arena in the arena's weeks, from its prepare panel to its result panel.
[Collection("Game")]
public class PvpTests
{
	static T panel<T>() where T : Component { return LifeTests.panel<T>(); }

	// The arena's weeks on the server, another account's player (pc's own likeness) registered as the opponent; then the player's own
	// account runs the test.
	static void inArena(System.Action<HumanData> test)
	{
		string clock = Path.Combine(GameFixture.ServerFolder, "clock.json");
		File.WriteAllText(clock, "{\"now\":\"2030-02-01 12:00:00\"}");	// the server's present in the weeks of the shipped arena (event 2)
		uint opponent = 0;
		try
		{
			GameFixture.LoginGuest();	// another account's player registered for the arena: the opponent
			opponent = WorldData.MyAccountNumber;
			GameFixture.Masters();
			HumanData pc = SocietyTests.FreshWorld();
			var other = new UserArenaData(2);
			GameFixture.Until(() => !other.IsConnection);
			other.StartEntry(2, new UserArenaData.UserArenaPlayer(pc));
			Assert.True(GameFixture.Until(() => other.Status == UserArenaData.StatusArena.Entry));
			test(pc);
		}
		finally
		{
			File.Delete(clock);
			foreach (uint account in new[] { opponent, WorldData.MyAccountNumber }.Where(a => a != 0)) File.Delete(Path.Combine(GameFixture.ServerFolder, account.ToString(), "arena.json"));	// no player left registered for other tests' runs
			GameFixture.LoginGuest();	// the machine's clock again, for the client too
		}
	}

	[Fact]
	public void ArenaFightStartsFromThePreparePanelAndEndsInTheResultPanel()
	{
		inArena(pc =>
		{
			pc.ChangeCurrentArea(AreaName.area_port1, false);
			GameFixture.LoadPort();	// the player's own account, with one ticket
			Assert.True(GameFixture.Until(() => LifeTests.inArea(AreaName.area_port1)));

			pc.ChangeCurrentArea(AreaName.area_pvp_arena);
			Assert.True(GameFixture.Until(() => panel<LimitedEventPortalPanel>() != null));
			panel<LimitedEventPortalCell>().DecisionButtonClick();	// the player himself (slot 0) enters
			Assert.True(GameFixture.Until(() => panel<PvpPreparePanel>() != null));
			PvpPreparePanel prepare = panel<PvpPreparePanel>();
			Assert.Equal("Points: 0", prepare.PointLabel.text);
			Assert.Equal("First fight", prepare.WinningCountLabel.text);
			Assert.StartsWith("Next win bonus: ", prepare.WinningBonusLabel.text);
			GameFixture.Until(() => !GameFixture.System.HttpManager.IsCommunication);
			prepare.StartButtonClick();	// no ticket: no pay sent, the panel stays
			Assert.False(GameFixture.System.HttpManager.IsCommunication);
			prepare.CloseButtonClick();	// asks before leaving; No stays
			Assert.Contains(SystemText.PvpPrepareLeaveConfirm.GetText(), panel<AlertPanel>().MessageLabel.text.Replace("\n", " "));
			panel<AlertPanel>().Button1Click();
			Assert.Same(prepare, panel<PvpPreparePanel>());
			pc.AddItem(ItemLabel.PvpTicket, 1);
			GameFixture.Until(() => !GameFixture.System.HttpManager.IsCommunication);
			prepare.StartButtonClick();
			Assert.True(GameFixture.Until(() => panel<BattlePanel>() != null && panel<BattlePanel>().IsShowAttackMenu));
			BattleData battle = AreaController.Instance.CurrentBattleData;
			panel<BattlePanel>().StartAutoBattleButtonClick();
			for (int i = 0; i < 20000 && !battle.IsWin && !battle.IsLose; i++) Engine.Step(0.03f);	// the fight on auto, frame by frame
			Engine.Step(1.1f);
			panel<SlideInEffectPanel>().ScreenButtonClick();	// the win or loss shown, tapped away
			UserArenaData arena = AreaController.Instance.ArenaData;
			bool won = battle.IsWin;
			if (won)
			{
				// a won fight goes on to the next opponent at the prepare panel; closing it ends the run in the result panel
				Assert.True(GameFixture.Until(() => panel<PvpPreparePanel>() != null));
				Assert.Equal(UserArenaData.StatusArena.Entry, arena.Status);
				panel<PvpPreparePanel>().CloseButtonClick();
				panel<AlertPanel>().Button2Click();	// Yes
				Assert.True(GameFixture.Until(() => panel<PvpResultPanel>() != null));
				Assert.Equal("Points won: " + arena.CurrentScore, panel<PvpResultPanel>().PointLabel.text);
				panel<PvpResultPanel>().Close();	// the player leaves the arena
			}
			Assert.Equal(won ? 1 : 0, arena.CountBattles);	// the wins in a row: a run lost with none shows no result
			Assert.Equal(won, arena.CurrentScore > 0);	// the opponent's power and the bonus, when won
			Assert.Equal(0, UserArenaData.CountTickets);	// the fight took the ticket
			Assert.True(GameFixture.Until(() => LifeTests.inArea(pc.NowArea) && !AreaController.Instance.IsPvpArea));
		});
	}

	// The win-streak bonus (the server's win_bonus) through the client's arena requests and the panels that show them: the prepare
	// panel names the next win's bonus, the win adds it to the opponent's power; a loss after one win ends the run at one win.
	[Fact]
	public void WinAddsTheBonusThePreparePanelShowedAndALossKeepsTheWins()
	{
		inArena(pc =>
		{
			GameFixture.LoginGuest();	// the player's own account, with two tickets
			pc.AddItem(ItemLabel.PvpTicket, 2);
			var arena = new UserArenaData(2);
			System.Func<UserArenaData.StatusArena, bool> reached = status => GameFixture.Until(() => !GameFixture.System.HttpManager.IsCommunication) && arena.Status == status;
			Assert.True(reached(UserArenaData.StatusArena.Unknown) && arena.StartEntry(2, new UserArenaData.UserArenaPlayer(pc)) && reached(UserArenaData.StatusArena.Entry));
			var root = new GameObject("UI Root").AddComponent<MaintenanceRoot>();
			Engine.Step(0.1f);
			Assert.Equal("Next win bonus: 10", root.AddPvpPreparePanel(arena, null, null).GetComponent<PvpPreparePanel>().WinningBonusLabel.text);
			Assert.True(arena.StartPay(2, 1, null, null, 0, 0) && reached(UserArenaData.StatusArena.Start) && arena.StartWin(2) && reached(UserArenaData.StatusArena.Next));
			Assert.Equal(new UserArenaData.UserArenaPlayer(pc).PowerPoint + 10, arena.CurrentScore);
			PvpPreparePanel prepare = root.AddPvpPreparePanel(arena, null, null).GetComponent<PvpPreparePanel>();
			Assert.Equal("1 wins in a row", prepare.WinningCountLabel.text);
			Assert.Equal("Next win bonus: 20", prepare.WinningBonusLabel.text);
			Assert.True(arena.StartNext(2) && reached(UserArenaData.StatusArena.Entry) && arena.StartPay(2, 1, null, null, 0, 0) && reached(UserArenaData.StatusArena.Start)
				&& arena.StartLose(2) && reached(UserArenaData.StatusArena.Lose));
			Assert.Equal("1", root.AddPvpResultPanel(arena, null).GetComponent<PvpResultPanel>().WinningCountLabel.text);
			UnityEngine.Object.Destroy(root.gameObject);
			Engine.Step(0.1f);
		});
	}
}
