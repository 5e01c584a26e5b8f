using System.Linq;
using UnityEngine;
using Xunit;

// The morning report (DailyAngel: the daily reset as the day rolls over): the calendar opens it at the first koku of each
// morning wherever the player is, it pauses the world while its phases run and the player reads them, then resumes it.
[Collection("Game")]
public class DailyTests
{
	internal static bool reportOpen()
	{
		return Object.FindObjectOfType<DailyAngel>() != null;
	}

	/// <summary>The report as the player reads it: each angel message and alert tapped away until the report is over.</summary>
	internal static bool readMorningReport()
	{
		return GameFixture.Until(() =>
		{
			AngelPanel angel = LifeTests.panel<AngelPanel>();
			AlertPanel alert = LifeTests.panel<AlertPanel>();
			if (angel != null) angel.ScreenButtonClick();
			else if (alert != null) alert.SendMessage("Button1Click");
			return !reportOpen() && !WorldData.IsDailyAngel;
		});
	}

	[Fact]
	public void MorningReportOpensAsTheDayRollsOverAndTheWorldGoesOnWithTheDayReset()
	{
		HumanData pc = LifeTests.NewLife("Dan", "Dale");
		// a new life's first morning opens with the report too; its daily init sets today's council agenda (day 3)
		Assert.True(GameFixture.Until(reportOpen));
		Assert.True(readMorningReport());
		SaveInfo save = WorldData.SaveData;
		int day = save.Today.ValueDay;
		Assert.NotNull(save.OtherPolicys);

		// the night's last koku, the player's home marked as having eaten
		save.Today = new GameDate(save.Today.ValueYear, day, GameDate.Hour.Night, GameDate.Koku.Fourth);
		save.AddEndEatEvent(pc);
		for (int i = 0; i < 60 && save.Today.ValueDay == day; i++)
			Engine.Step(2f);
		Assert.Equal(day + 1, save.Today.ValueDay);
		Assert.Equal(GameDate.Hour.Morning, save.Today.ValueHour);
		Assert.Equal(GameDate.Koku.First, save.Today.ValueKoku);

		// the report opens in the port and holds the world (and its clock) until it has been read
		Engine.Step(0.03f);
		Assert.True(reportOpen());
		Assert.True(WorldData.IsDailyAngel);
		Assert.Equal(AreaName.area_port1, pc.NowArea);
		Assert.Contains("day " + (day + 2), LifeTests.panel<AngelPanel>().MessageLabel.text.Replace("\n", " "));
		int held = save.Today.Value;
		Engine.Step(GameDate.KokuSec + 1f);
		Assert.Equal(held, save.Today.Value);

		Assert.True(readMorningReport());
		Assert.False(WorldData.IsPauseWorld);
		Assert.False(save.IsEndEatEvent(pc));	// the day's init cleared yesterday's meals
		Assert.Null(save.OtherPolicys);	// and set tomorrow's agenda: no council on day 5
		Assert.True(pc.IsLiving);
		for (int i = 0; i < 60 && save.Today.Value == held; i++)
			Engine.Step(2f);
		Assert.Equal(held + 1, save.Today.Value);
		Assert.False(reportOpen());	// once a day
	}
}
