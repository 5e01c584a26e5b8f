/*
 * Calendar screen. Initialize caches CalendarData.ListCalendars for the child list panels. It
 * shows today's 1-based day in holiday colors, the DDCup-year flag and today's event title. It
 * then pauses all animals in Calendar mode, and Close resumes them before the base close. The tab
 * handlers only play a sound.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(ToggleController))]
public class CalendarPanel : AbstractPanel
{
	public UILabel YearDayLabel;

	public GameObject DDCupYearObject;

	public GameObject EventObject;

	public UILabel EventLabel;

	private List<CalendarData.CalendarInfo> allCalendars;

	public List<CalendarData.CalendarInfo> AllCalendars
	{
		get
		{
			return this.allCalendars;
		}
	}

	public void Initialize()
	{
		base.addCommonParts(SystemText.Calendar.GetText(), true, true);
		base.initialize();
		// Child CalendarListPanels read this list through AllCalendars; it stays null until
		// Initialize runs.
		this.allCalendars = CalendarData.ListCalendars;
		GameDate today = WorldData.SaveData.Today;
		if (this.YearDayLabel != null)
		{
			this.YearDayLabel.text = string.Format(SystemText.YearDayFormat3.GetText(), today.ValueYear, today.ValueDay + 1);
			this.YearDayLabel.color = ((!GameDate.IsHolidayValue(today.ValueDay)) ? AbstractRoot.DefaultTextColor : AbstractRoot.WarningTextColor);
		}
		if (this.DDCupYearObject != null)
		{
			this.DDCupYearObject.SetActive(today.IsDDCupYear);
		}
		string dayTitle = CalendarData.GetDayTitle(WorldData.SaveData.Today.ValueDay, 0);
		if (this.EventObject != null)
		{
			this.EventObject.SetActive(dayTitle != null);
		}
		if (this.EventLabel != null)
		{
			this.EventLabel.text = dayTitle;
		}
		// Paired with ResumeAllAnimals in Close.
		WorldData.PauseAllAnimals(WorldData.PauseMode.Calendar);
	}

	public override void Close()
	{
		WorldData.ResumeAllAnimals(WorldData.PauseMode.Calendar);
		base.Close();
	}

	public void Tab1ButtonClick()
	{
		base.playSE("se_tab");
	}

	public void Tab2ButtonClick()
	{
		base.playSE("se_tab");
	}

	public void Tab3ButtonClick()
	{
		base.playSE("se_tab");
	}
}
