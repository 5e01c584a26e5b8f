using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// A life in the kingdom (jobs J06, J07, J08, J10, J12): a character made on the creation panel after the title's guest
// login, the area scenes it lives in, the clock, the calendar's events, moving between areas and the next player.
[Collection("Game")]
public class LifeTests
{
	/// <summary>The scene contents the host builds (example/Program.cs buildScene): only the root objects the code looks for.</summary>
	static void buildScene(string sceneName)
	{
		switch (sceneName)
		{
		case "Title":			new GameObject("UI Root").AddComponent<TitleRoot>(); break;
		case "CharacterCreate":	new GameObject("UI Root").AddComponent<CharacterCreateRoot>(); break;
		default:
			if (WorldData.IsSceneAreaOrDungeon(sceneName))
			{
				new GameObject("AreaController");
				new GameObject("Field").tag = "Field";
			}
			break;
		}
	}

	internal static T panel<T>() where T : Component
	{
		return Engine.Objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<T>()).LastOrDefault(p => p != null);
	}

	internal static void tap<T>(string button) where T : Component
	{
		Engine.Step(0.03f);
		T open = panel<T>();
		Assert.True(open != null, "no " + typeof(T).Name + " for " + button);
		open.SendMessage(button);
	}

	internal static bool inArea(AreaName area)
	{
		AreaController c = AreaController.Instance;
		return SceneManager.GetActiveScene().name == area.ToString() && c != null && !GameSystem.Instance.IsSceneChangeNow
			&& !GameSystem.Instance.IsNowFade && WorldData.PlayerData != null && WorldData.PlayerData.IsView;
	}

	/// <summary>The title's tap, then the creation panel as a player fills it: a new life in the first area.</summary>
	internal static HumanData NewLife(string name, string family)
	{
		Assert.NotNull(GameFixture.System);
		SceneManager.sceneBuilder = buildScene;
		GameSystem.Instance.LoadScene("Title", 0f);
		Assert.True(GameFixture.Until(() => panel<TitlePanel>() != null && !GameSystem.Instance.IsNowFade));
		if (!FileSystem.IsFirstPlay())
		{
			// a saved life goes on at the title's tap: the title's save clear (options, Yes) starts over
			TitlePanel title = panel<TitlePanel>();
			title.SaveClearButtonClick();
			panel<AlertPanel>().Button2Click();
			Assert.True(GameFixture.Until(() => title == null && panel<TitlePanel>() != null && !GameSystem.Instance.IsNowFade));
		}
		panel<TitlePanel>().ScreenButtonClick();
		Assert.True(GameFixture.Until(() => panel<TermsOfServicePanel>() != null || SceneManager.GetActiveScene().name == "CharacterCreate"));
		if (panel<TermsOfServicePanel>() != null) panel<TermsOfServicePanel>().DecisionButtonClick();
		Assert.True(GameFixture.Until(() => panel<CharacterCreatePanel>() != null && !GameSystem.Instance.IsNowFade));
		CharacterCreatePanel create = panel<CharacterCreatePanel>();
		create.AutoMaleButtonClick();
		create.NameInputField.value = name;
		create.FamilyInputField.value = family;
		create.NextButtonClick();
		create.NextButtonClick();
		Assert.True(GameFixture.Until(() => inArea(AreaName.area_port1)));
		// the day's login bonus (the shipped sheets), read as the player reads it: each sheet's stamp and prize tapped away
		while (GameFixture.Until(() => panel<LoginBonusStampPanel>() != null || panel<LoginBonusPanel>() == null) && panel<LoginBonusPanel>() != null)
		{
			LoginBonusStampPanel sheet = panel<LoginBonusStampPanel>();
			sheet.ScreenButtonClick();
			sheet.ScreenButtonClick();
			Engine.Step(1.1f);
			sheet.ScreenButtonClick();
			GameFixture.Until(() => panel<LoginBonusStampPanel>() != sheet);
		}
		return WorldData.PlayerData;
	}

	[Fact]
	public void CreatedCharacterStartsANewLifeInThePort()
	{
		HumanData pc = NewLife("Alan", "Brook");
		Assert.Equal("Alan", pc.Name);
		Assert.Equal("Brook", pc.FamilyName);
		Assert.Equal(AreaName.area_port1, pc.NowArea);
		Assert.True(pc.IsPlayer);
		Assert.True(pc.HomeArea.IsEnable());
		Assert.NotNull(panel<AreaMainPanel>());
	}

	/// <summary>A life in the first area: the one made by an earlier test, else a new one.</summary>
	static HumanData life()
	{
		if (WorldData.PlayerData == null || !WorldData.PlayerData.IsLiving || !inArea(WorldData.PlayerData.NowArea) || !WorldData.PlayerData.NowArea.IsEqual(AreaName.area_port1))
			NewLife("Alan", "Brook");
		if (DailyTests.reportOpen()) DailyTests.readMorningReport();
		// what other test classes left open (an item got, an alert): closed as the player closes them, and no pause left over
		foreach (AbstractPanel open in Engine.Objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<AbstractPanel>()).Where(p => p != null && !(p is AreaMainPanel) && !(p is MicroAlertPanel)).ToList())
			open.Close();
		Engine.Step(0.03f);
		WorldData.ResumeAllAnimals(WorldData.PauseMode.None);
		return WorldData.PlayerData;
	}

	/// <summary>A time of the current day (a traveller's stay is counted in days: the date itself stays).</summary>
	static GameDate today(GameDate.Hour hour, GameDate.Koku koku)
	{
		return new GameDate(WorldData.SaveData.Today.ValueYear, WorldData.SaveData.Today.ValueDay, hour, koku);
	}

	/// <summary>Frames of a koku each (GameDate.KokuSec of game time) until done holds.</summary>
	static bool kokus(Func<bool> done, int most = 40)
	{
		for (int i = 0; i < most && !done(); i++)
			Engine.Step(GameDate.KokuSec + 1f);
		return done();
	}

	[Fact]
	public void ClockRunsInTheAreaIntoTheNextDayAndNextHourBringsWeather()
	{
		life();
		int day = WorldData.SaveData.Today.ValueDay;
		WorldData.SaveData.Today = today(GameDate.Hour.Night, GameDate.Koku.Third);
		int before = WorldData.SaveData.Today.Value;
		for (int i = 0; i < 30; i++) Engine.Step(0.1f);
		Assert.Equal(before, WorldData.SaveData.Today.Value);	// 3 s of a 56 s koku: the same koku
		Assert.True(kokus(() => WorldData.SaveData.Today.Value > before));

		// the last koku of the night rolls into the morning of the next day
		Assert.Equal(GameDate.Koku.Fourth, WorldData.SaveData.Today.ValueKoku);
		Assert.True(kokus(() => WorldData.SaveData.Today.ValueDay == (day + 1) % GameDate.LimitDay));
		Assert.Equal(GameDate.Hour.Morning, WorldData.SaveData.Today.ValueHour);
		Assert.NotEqual(WeatherData.WeatherType.Unknown, WorldData.CurrentWeather);
		// the morning report holds the world until it is read
		Assert.True(GameFixture.Until(DailyTests.reportOpen));
		Assert.True(DailyTests.readMorningReport());

		// a paused world keeps its time
		int paused = WorldData.SaveData.Today.Value;
		WorldData.PauseAllAnimals(WorldData.PauseMode.Config);
		kokus(() => false, 2);
		Assert.Equal(paused, WorldData.SaveData.Today.Value);
		WorldData.ResumeAllAnimals(WorldData.PauseMode.Config);
		Assert.True(kokus(() => WorldData.SaveData.Today.Value > paused));
	}

	[Fact]
	public void TwoDaysInThePortBringMoreThanOneKindOfWeather()
	{
		life();
		int end = WorldData.SaveData.Today.Value + 2 * 4 * 4;	// two days of four hours of four koku
		var seen = new System.Collections.Generic.HashSet<WeatherData.WeatherType>();
		Assert.True(kokus(() =>
		{
			if (DailyTests.reportOpen()) DailyTests.readMorningReport();
			talkTappedThrough();
			seen.Add(WorldData.CurrentWeather);	// the port's (Plain) weather, drawn anew each hour
			return WorldData.SaveData.Today.Value >= end;
		}, 50));
		Assert.DoesNotContain(WeatherData.WeatherType.Unknown, seen);
		Assert.True(seen.Count > 1);
	}

	/// <summary>A villager who came to talk to the player: his lines tapped through.</summary>
	internal static void talkTappedThrough()
	{
		TalkPanel talk = panel<TalkPanel>();
		if (talk != null) GameFixture.Until(() => { if (talk != null) talk.ListBackGroundClick(); return (talk = panel<TalkPanel>()) == null; });
	}

	/// <summary>A villager of the inn room who dies tonight (the calendar's Critical event in his bedroom).</summary>
	static HumanData dyingGuest()
	{
		HumanData guest = WorldData.CreateTraveler(AreaName.area_tavern2_1, ProfileData.SexCode.Male, ProfileData.AgeAdult, null, null, "Old", "Tom", null, null);
		Assert.NotNull(guest);
		Assert.Equal(AreaName.area_tavern2_1, guest.BedArea);
		WorldData.SaveData.TomorrowDead = new ManID(guest);
		// the next day (the calendar looks at each time once)
		WorldData.SaveData.Today = new GameDate(WorldData.SaveData.Today.Value + 4 * 4);
		WorldData.SaveData.Today = today(GameDate.Hour.Afternoon, GameDate.Koku.Fourth);
		return guest;
	}

	[Fact]
	public void CalendarHoldsTheDeathbedWithoutThePlayerWhenHeIsElsewhere()
	{
		HumanData pc = life();
		HumanData guest = dyingGuest();
		Assert.True(kokus(() => WorldData.SaveData.Today.ValueHour == GameDate.Hour.Evening));
		Assert.False(guest.IsLiving);
		Assert.False(AreaController.Instance.IsEvent);
		Assert.True(pc.IsLiving);
	}

	/// <summary>The inn's exit in the port, the port's in the inn: the controller's link to the next area (Human.ZoneExit calls it).</summary>
	static void takeExit()
	{
		typeof(AbstractController).GetMethod("changeLinkArea", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
			.Invoke(AreaController.Instance, new object[] { true });
	}

	[Fact]
	public void ExitLeadsToTheLinkedAreaAndBack()
	{
		HumanData pc = life();
		Assert.Equal(AreaName.area_tavern2, AreaController.Instance.LinkArea);
		takeExit();
		Assert.True(GameFixture.Until(() => inArea(AreaName.area_tavern2)));
		Assert.Equal(AreaName.area_tavern2, pc.NowArea);
		Assert.Equal(AreaName.area_tavern2, WorldData.LoadCurrentAreaName);
		Assert.Contains(pc, WorldData.CurrentAreaAnimals);
		takeExit();
		Assert.True(GameFixture.Until(() => inArea(AreaName.area_port1)));
	}

	[Fact]
	public void CalendarEventInThePlayersRoomPlaysAndEnds()
	{
		HumanData pc = life();
		takeExit();
		Assert.True(GameFixture.Until(() => inArea(AreaName.area_tavern2)));
		pc.ChangeCurrentArea(AreaName.area_tavern2_1, true);	// (what the inn's exit to the room calls)
		Assert.True(GameFixture.Until(() => inArea(AreaName.area_tavern2_1)));
		HumanData guest = dyingGuest();
		Assert.True(kokus(() => WorldData.SaveData.Today.ValueHour == GameDate.Hour.Evening));
		Assert.True(AreaController.Instance.IsEvent);
		Assert.True(guest.IsLiving);
		Engine.Step(0.03f);
		Assert.True(WorldData.IsEventPause);

		Assert.True(GameFixture.Until(() => !AreaController.Instance.IsEvent), "event ended");
		Assert.False(guest.IsLiving);
		Assert.False(WorldData.IsEventPause);
		Assert.True(pc.IsLiving);
		takeExit();
		Assert.True(GameFixture.Until(() => inArea(AreaName.area_tavern2)));
		takeExit();
		Assert.True(GameFixture.Until(() => inArea(AreaName.area_port1)));
	}

	[Fact]
	public void NextPlayerTakesOverTheBagAndTheScene()
	{
		HumanData old = life();
		HumanData heir = WorldData.CreateTraveler(AreaName.area_tavern2_1, ProfileData.SexCode.Female, ProfileData.AgeAdult, null, null, "Cora", "Brook", null, null);
		Assert.NotNull(heir);
		heir.ChangeCurrentArea(AreaName.area_tavern2_1, false);
		int money = old.Money + heir.Money;
		AreaRoot root = (AreaRoot)AbstractRoot.Find();
		// the large alert as its prefab is authored: an AlertPanel
		GameObject large = ResourceLoad.Prefab("Panel/LargeAlertPanel");
		if (large.GetComponent<AlertPanel>() == null) large.AddComponent<AlertPanel>();
		root.AddSwapPlayerPanel(AreaRoot.SwapPlayerMode.Admission, heir);
		// the alerts' buttons as a player taps them: swap, the inheritance note, the slot list done, "as it is"
		tap<AlertPanel>("Button1Click");	// swap
		tap<AlertPanel>("Button1Click");	// the note on slots: OK
		tap<CharacterSlotListPanel>("finishedButtonClick");	// the slot list: done
		tap<AlertPanel>("Button1Click");	// as it is
		Assert.Same(heir, WorldData.PlayerData);
		Assert.False(old.IsPlayer);
		Assert.True(GameFixture.Until(() => inArea(AreaName.area_tavern2_1)));
		Assert.Equal("Cora", WorldData.PlayerData.Name);
		Assert.Equal(money, heir.Money);
		Assert.False(WorldData.IsPauseWorld);
	}
}
