using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Label = ScheduleSystem.EventLabel;

// The kingdom's calendar (issue 5): which event falls on which day, year and time, through the calendar's public readers;
// and its events at their venues (AreaData_en, LinkArea), held by Check as the world's turn runs it.
[Collection("Game")]
public class ScheduleTests
{
	readonly ScheduleSystem schedule = GameFixture.System.ScheduleManager;

	ScheduleData watchable(Label label, int year, int day, GameDate.Hour hour, GameDate.Koku koku)
	{
		WorldData.SaveData.Today = new GameDate(year, day, hour, koku);
		return schedule.TestTodayEvent(label);
	}

	[Fact]
	public void EventFallsOnItsDayAndYear()
	{
		// the new pupils' admission: first day of the year (table day 1), Afternoon, Third koku, at the school
		ScheduleData admission = watchable(Label.Admission, 200, 0, GameDate.Hour.Afternoon, GameDate.Koku.Fourth);
		Assert.NotNull(admission);
		Assert.Equal(AreaName.area_school, admission.GetArea);
		Assert.Null(watchable(Label.Admission, 200, 1, GameDate.Hour.Afternoon, GameDate.Koku.Fourth));
		Assert.Null(watchable(Label.Admission, 200, 0, GameDate.Hour.Evening, GameDate.Koku.Fourth));

		// every fourth year (year % 4 == 1) the Dragon Drop cup opens in place of the knights' tournament
		Assert.NotNull(watchable(Label.OpenDDCup, 193, 4, GameDate.Hour.Morning, GameDate.Koku.Third));
		Assert.Null(watchable(Label.OpenKnight, 193, 4, GameDate.Hour.Morning, GameDate.Koku.Third));
		Assert.Null(watchable(Label.OpenDDCup, 194, 4, GameDate.Hour.Morning, GameDate.Koku.Third));
		Assert.NotNull(watchable(Label.OpenKnight, 194, 4, GameDate.Hour.Morning, GameDate.Koku.Third));
	}

	[Fact]
	public void CalendarNamesTheDays()
	{
		WorldData.SaveData.Today = new GameDate(200, 0);
		Assert.StartsWith("Day 3, Day 11, Day 19, Day 27", schedule.GetDayString(Label.Assembly));
		Assert.Equal(string.Empty, schedule.GetDayString(Label.Birthday));
		Assert.Equal(AreaName.area_parliament, schedule.FindArea(Label.Assembly));
	}

	/// <summary>The calendar's turn at this time of the year (Check, as each koku's step runs it); a new day comes from the
	/// night before, through the world's turn into its morning and the morning report (which sets the day's council).</summary>
	void turn(int day, GameDate.Hour hour, GameDate.Koku koku)
	{
		GameDate today = WorldData.SaveData.Today;
		if (today.ValueDay != day)
		{
			WorldData.SaveData.Today = new GameDate(today.ValueYear, day - 1, GameDate.Hour.Night, GameDate.Koku.Fourth);
			Assert.True(GameFixture.Until(() => { Engine.Step(GameDate.KokuSec); return DailyTests.reportOpen(); }), "the morning of day " + day);
			DailyTests.readMorningReport();
		}
		WorldData.SaveData.Today = new GameDate(today.ValueYear, day, hour, koku);
		schedule.CleanupCacheEventReserve();	// (as an hour's step does)
		schedule.Check(WorldData.SaveData.Today);
	}

	/// <summary>The event on screen played to its end (a bout, if it holds one, fought out), the world running again.</summary>
	static bool watchedToItsEnd()
	{
		return AreaController.Instance.IsEvent && GameFixture.Until(() => !AreaController.Instance.IsEvent
			&& AreaController.Instance.CurrentState == AreaController.State.Walking) && !WorldData.IsPauseWorld;
	}

	// From a new game, the player walks through the exits to the venues and watches there the knights' new year in the
	// castle garden, the council in the parliament (the player no member: its four parts follow one another), and in
	// the strikers' arena the league's opening and, that afternoon, the day's bout; that evening, through Castle Town's
	// second street and the suburb, the wheat harvest's end in the farm street; on the fishing contest's day, the player's catch
	// ranked first and two villagers' own deliveries second and third, the awards at the altar (the title and each place's prize); and back
	// in the farm street the next year's harvest beginning (this year that morning was the league's opening).
	[Fact]
	public void VenuesAreWalkedToAndTheirEventsWatchedToTheEnd()
	{
		LifeTests.NewLife("Alan", "Brook");
		GameDate start = WorldData.SaveData.Today;
		WorldData.SaveData.Today = new GameDate(start.ValueYear % 4 == 0 ? start.ValueYear + 2 : start.ValueYear + 1, 0, GameDate.Hour.Morning, GameDate.Koku.First);	// a year of the league (its first days are before the game's start)
		SceneManager.sceneBuilder = TextAssetTests.sceneWithExits;
		WorldData.LoadCurrentAreaScene();
		try
		{
			Assert.True(TextAssetTests.arrived(AreaName.area_port1));
			foreach (AreaName area in new[] { AreaName.area_castletown_1, AreaName.area_kinghome, AreaName.area_castlegarden })
				TextAssetTests.walkThrough(area);
			turn(1, GameDate.Hour.Morning, GameDate.Koku.Second);
			Assert.True(watchedToItsEnd(), "the knights' new year");

			TextAssetTests.walkThrough(AreaName.area_kinghome);
			TextAssetTests.walkThrough(AreaName.area_parliament);
			turn(2, GameDate.Hour.Afternoon, GameDate.Koku.First);
			Assert.True(watchedToItsEnd(), "the council");

			TextAssetTests.walkThrough(AreaName.area_kinghome);
			TextAssetTests.walkThrough(AreaName.area_arena2);
			turn(4, GameDate.Hour.Morning, GameDate.Koku.Second);
			Assert.True(watchedToItsEnd(), "the tournament's opening");
			foreach (HumanData fighter in new[] { WorldData.Companys.Strikers.TodayLeftFighter, WorldData.Companys.Strikers.TodayRightFighter })
				fighter.EventWarp(AreaName.area_arena2);	// what the bout's actors do as it starts (the stand-in's event prefab has none)
			turn(4, GameDate.Hour.Afternoon, GameDate.Koku.First);
			Assert.True(watchedToItsEnd(), "the day's bout");
			Assert.NotNull(WorldData.Companys.Strikers.TodayWinner);

			foreach (AreaName area in new[] { AreaName.area_kinghome, AreaName.area_castletown_1, AreaName.area_castletown_2, AreaName.area_suburb1, AreaName.area_farmstreet })
				TextAssetTests.walkThrough(area);
			turn(4, GameDate.Hour.Evening, GameDate.Koku.First);
			Assert.True(watchedToItsEnd(), "the wheat harvest's end");

			foreach (AreaName area in new[] { AreaName.area_suburb1, AreaName.area_castletown_2, AreaName.area_altar })
				TextAssetTests.walkThrough(area);
			turn(7, GameDate.Hour.Afternoon, GameDate.Koku.First);	// the fishing contest (its ranking new that morning)
			FishingCompetition compe = WorldData.Companys.FishCompe;
			compe.FishRanking.Clear();	// (what a villager of the world may have handed in that morning left out)
			HumanData[] villagers = { SocietyTests.Villager("Ned", ProfileData.SexCode.Male), SocietyTests.Villager("Ian", ProfileData.SexCode.Male) };
			foreach (HumanData man in villagers)
			{
				man.AddItem(320, 1);	// his catch
				man.ItemDelivery(WorldData.Tag.Delivery);	// handed in right after the cast, as a villager's fishing does; its weight rolled
				Assert.Equal(0, man.CountItem(320));
			}
			Assert.True(compe.UpdateRank(WorldData.PlayerData, compe.RankWeight(0) + 1));	// the player's heaviest catch, as the counter ranks it, above both
			HumanData[] ranked = { WorldData.PlayerData, compe.RankHuman(1), compe.RankHuman(2) };
			Assert.Equal(villagers.OrderBy(h => h.ManId), ranked.Skip(1).OrderBy(h => h?.ManId));	// second and third as their weights fell
			int money = ranked[0].Money;
			int[] bait = ranked.Select(h => h.CountItem(400)).ToArray();
			turn(7, GameDate.Hour.Evening, GameDate.Koku.Second);
			Assert.True(watchedToItsEnd(), "the fishing contest's awards");
			Assert.True(ranked[0].IsFishMaster);
			Assert.Equal(money + 1000, ranked[0].Money);	// (the player's gain is also copied to a random adult, who may be a villager here)
			Assert.Equal(new[] { bait[0] + 10, bait[1] + 5, bait[2] + 3 }, ranked.Select(h => h.CountItem(400)));

			foreach (AreaName area in new[] { AreaName.area_castletown_2, AreaName.area_suburb1, AreaName.area_farmstreet })
				TextAssetTests.walkThrough(area);

			WorldData.SaveData.Today = new GameDate(WorldData.SaveData.Today.ValueYear + 1, 0, GameDate.Hour.Morning, GameDate.Koku.First);
			turn(4, GameDate.Hour.Morning, GameDate.Koku.Second);
			Assert.True(watchedToItsEnd(), "the next year's wheat harvest's beginning");
		}
		finally
		{
			WorldData.SaveData.Today = start;
			GameFixture.LoadPort();
		}
	}

	// A player who dies (his deathbed's end: Kill) is viewed by his heir, who cannot walk: the calendar's call names the
	// funeral's place, takes him there, and the funeral's end leads through the player's log, the history and the end to
	// the title.
	[Fact]
	public void DeadPlayersFuneralLeadsToTheEndingAndTheTitle()
	{
		HumanData pc = ScreenTests.resident(10);
		SocietyTests.Villager("Cara", ProfileData.SexCode.Female);	// one to take over
		WorldData.SaveData.TomorrowDead = new ManID(pc);
		pc.Kill();
		HumanData heir = WorldData.PlayerData;
		Assert.True(heir.IsDeadViewPC);
		Assert.True(GameFixture.Until(() => LifeTests.inArea(heir.NowArea)));
		WorldData.SaveData.TomorrowDead = null;	// the next morning's report (its setter): he is the day's dead
		WorldData.SaveData.Today = new GameDate(WorldData.SaveData.Today.ValueYear, 11, GameDate.Hour.Morning, GameDate.Koku.Third);

		turn(11, GameDate.Hour.Morning, GameDate.Koku.Fourth);	// the call, the hour before
		schedule.PrintDelayPanel(null);
		Assert.Contains("Catacombs", LifeTests.panel<AlertPanel>()?.MessageLabel.text);
		LifeTests.panel<AlertPanel>().SendMessage("Button1Click");
		turn(11, GameDate.Hour.Afternoon, GameDate.Koku.First);
		Assert.True(GameFixture.Until(() => AreaController.Instance?.CurrentArea == AreaName.area_catacombe && AreaController.Instance.IsEvent), "taken to the funeral");
		Assert.True(GameFixture.Until(() => LifeTests.panel<PlayerLogPanel>() != null), "the funeral's end");
		Assert.True(GameFixture.Until(() =>
		{
			LifeTests.panel<PlayerLogPanel>()?.Close();	// (the stand-in's list never scrolls to its end)
			LifeTests.panel<HistoryLogPanel>()?.Close();
			LifeTests.panel<TheEndPanel>()?.ScreenButtonClick();
			LifeTests.panel<AlertPanel>()?.SendMessage("Button1Click");
			LifeTests.panel<CharacterSlotListPanel>()?.SendMessage("finishedButtonClick");
			return SceneManager.GetActiveScene().name == "Title" && !GameSystem.Instance.IsSceneChangeNow && !GameSystem.Instance.IsNowFade;
		}), "the ending and the title");
	}

	// The strikers' league's last day (ValueDay 22) in a year of the league, the player away at the port: the calendar runs
	// the day koku by koku, and the league's final (that evening, once the league counts as finished) gives the league's
	// winner the title and the champion's prize (3 medals, 1000 G), and its second the second's (1 medal, 500 G).
	[Fact]
	public void LeaguesFinalPaysItsWinnerAndSecond()
	{
		LifeTests.NewLife("Alan", "Brook");
		GameDate start = WorldData.SaveData.Today;
		WorldData.SaveData.Today = new GameDate(start.ValueYear % 4 == 0 ? start.ValueYear + 2 : start.ValueYear + 1, 21, GameDate.Hour.Night, GameDate.Koku.Fourth);
		try
		{
			turn(22, GameDate.Hour.Morning, GameDate.Koku.First);
			HumanData[] fighters = WorldData.Companys.Strikers.LeagueFighters.ToArray();
			var before = fighters.Select(h => (h.Money, h.CountItem(3201))).ToArray();
			for (int k = 1; k < 16; k++)
				turn(22, (GameDate.Hour)(k / 4), (GameDate.Koku)(k % 4));
			var gains = fighters.Select((h, i) => (h.Money - before[i].Item1, h.CountItem(3201) - before[i].Item2)).ToList();
			Assert.Equal(new[] { (1000, 3), (500, 1) }, gains.Where(g => g != (0, 0)).OrderByDescending(g => g.Item1));
			Assert.True(fighters[gains.IndexOf((1000, 3))].TestTitles(HumanData.Titles.MasterAxe));
			// only the final was fought this season: its win decides the standings, so its winner is the champion
			HumanData finalWinner = WorldData.Companys.Strikers.TodayWinner;
			Assert.Equal((1000, 3), gains[System.Array.IndexOf(fighters, finalWinner)]);
			Assert.True(finalWinner.TestTitles(HumanData.Titles.MasterAxe));
		}
		finally
		{
			WorldData.SaveData.Today = start;
			GameFixture.LoadPort();
		}
	}
}
