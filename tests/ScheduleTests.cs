using Xunit;
using Label = ScheduleSystem.EventLabel;

// The kingdom's calendar (issue 5): which event falls on which day, year and time. Check itself needs a living world
// (WorldData.PlayerData, the areas' houses from the AreaData table), which cannot be built here, so the day rule is
// tested through the calendar's public readers.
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
}
