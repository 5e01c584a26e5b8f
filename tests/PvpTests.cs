using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// A fight in the PvP arena (J17): entering area_pvp_arena in the arena's weeks, from its prepare panel to its result panel.
[Collection("Game")]
public class PvpTests
{
	static T panel<T>() where T : Component { return LifeTests.panel<T>(); }

	[Fact]
	public void ArenaFightStartsFromThePreparePanelAndEndsInTheResultPanel()
	{
		string clock = Path.Combine(GameFixture.ServerFolder, "clock.json");
		File.WriteAllText(clock, "{\"now\":\"2030-02-01 12:00:00\"}");	// the server's present in the weeks of the shipped arena (event 2)
		var accounts = new uint[2];
		try
		{
			GameFixture.LoginGuest();	// another account's player registered for the arena: the opponent
			accounts[0] = WorldData.MyAccountNumber;
			GameFixture.Masters();
			HumanData pc = SocietyTests.FreshWorld();
			var other = new UserArenaData(2);
			GameFixture.Until(() => !other.IsConnection);
			other.StartEntry(2, new UserArenaData.UserArenaPlayer(pc));
			Assert.True(GameFixture.Until(() => other.Status == UserArenaData.StatusArena.Entry));
			pc.ChangeCurrentArea(AreaName.area_port1, false);
			GameFixture.LoadPort();	// the player's own account, with one ticket
			Assert.True(GameFixture.Until(() => LifeTests.inArea(AreaName.area_port1)));
			accounts[1] = WorldData.MyAccountNumber;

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
				// a won fight goes on to the next opponent at the prepare panel; closing it ends the run
				Assert.True(GameFixture.Until(() => panel<PvpPreparePanel>() != null));
				Assert.Equal(UserArenaData.StatusArena.Entry, arena.Status);
				panel<PvpPreparePanel>().CloseButtonClick();
				panel<AlertPanel>().Button2Click();	// Yes
			}
			Assert.True(GameFixture.Until(() => panel<PvpResultPanel>() != null));
			Assert.Equal(1, arena.CountBattles);
			Assert.Equal(won, arena.CurrentScore > 0);	// the opponent's power, when won
			Assert.Equal("Points won: " + arena.CurrentScore, panel<PvpResultPanel>().PointLabel.text);
			Assert.Equal(0, UserArenaData.CountTickets);	// the fight took the ticket
			panel<PvpResultPanel>().Close();	// the player leaves the arena
			Assert.True(GameFixture.Until(() => LifeTests.inArea(pc.NowArea) && !AreaController.Instance.IsPvpArea));
		}
		finally
		{
			File.Delete(clock);
			foreach (uint account in accounts.Where(a => a != 0)) File.Delete(Path.Combine(GameFixture.ServerFolder, account.ToString(), "arena.json"));	// no player left registered for other tests' runs
			GameFixture.LoginGuest();	// the machine's clock again, for the client too
		}
	}
}
