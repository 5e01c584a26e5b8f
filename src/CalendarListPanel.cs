/*
 * Scrolling calendar list in one of four modes. On the first OnEnable it sets the title and
 * empty-list text, builds its cells and refreshes the scroll view. The schedule modes make one
 * CalendarScheduleListCell per entry on today or tomorrow, sorted by hour. Year mode makes rows
 * for this year and next, from day -1 through LimitDay, which gives the head and foot rows. Week
 * mode covers days 0 to LimitDay - 1 of the same two years. Entries come from
 * ParentPanel.AllCalendars.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CalendarListPanel : AbstractListPanel
{
	public enum Modes
	{
		ScheduleToday,
		ScheduleTomorrow,
		Year,
		Week
	}

	public CalendarListPanel.Modes Mode;

	public CalendarPanel ParentPanel;

	public UILabel TitleLabel;

	private int currentYear
	{
		get
		{
			return WorldData.SaveData.Today.ValueYear;
		}
	}

	private int currentDay
	{
		get
		{
			if (this.Mode == CalendarListPanel.Modes.ScheduleToday)
			{
				return WorldData.SaveData.Today.ValueDay;
			}
			if (this.Mode == CalendarListPanel.Modes.ScheduleTomorrow)
			{
				// Tomorrow is ValueDay + 1 in the same year, with no wrap to the next year.
				return WorldData.SaveData.Today.ValueDay + 1;
			}
			// Other modes return 0; createCellList reads currentDay only in the schedule modes.
			return 0;
		}
	}

	private string currentEvent
	{
		get
		{
			if (this.Mode == CalendarListPanel.Modes.ScheduleToday)
			{
				return CalendarData.GetDayTitle(WorldData.SaveData.Today.ValueDay, 0);
			}
			if (this.Mode == CalendarListPanel.Modes.ScheduleTomorrow)
			{
				return CalendarData.GetDayTitle(WorldData.SaveData.Today.ValueDay + 1, 0);
			}
			return null;
		}
	}

	public List<CalendarData.CalendarInfo> AllCalendars
	{
		get
		{
			// Null without a ParentPanel, and createCellList then builds no schedule cells.
			return this.ParentPanel == null ? null : this.ParentPanel.AllCalendars;
		}
	}

	private void OnEnable()
	{
		// The base IsInitialize guard means the list is built once; enabling the panel again does
		// not rebuild it.
		if (!base.IsInitialize)
		{
			this.initialize();
			this.createCellList();
			this.refleshScrollView();
		}
	}

	protected override void initialize()
	{
		if (this.TitleLabel != null)
		{
			string text;
			switch (this.Mode)
			{
			case CalendarListPanel.Modes.ScheduleToday:
				text = SystemText.ScheduleToday.GetText();
				break;
			case CalendarListPanel.Modes.ScheduleTomorrow:
				text = SystemText.ScheduleTomorrow.GetText();
				break;
			default:
				text = null;
				break;
			}
			string currentEvent = this.currentEvent;
			if (currentEvent != null)
			{
				// The event title is appended in full-width brackets after the schedule title.
				text = string.Format("{0}（{1}）", text, currentEvent);
			}
			this.TitleLabel.text = text;
		}
		if (this.Mode == CalendarListPanel.Modes.ScheduleToday || this.Mode == CalendarListPanel.Modes.ScheduleTomorrow)
		{
			this.setNoCellLabelText(SystemText.CalendarScheduleNoCell.GetText());
		}
		// The base initialize runs after the title and no-cell text are set.
		base.initialize();
	}

	protected override void addMaskCollider()
	{
	}

	protected override void createCellList()
	{
		if (this.Mode == CalendarListPanel.Modes.ScheduleToday || this.Mode == CalendarListPanel.Modes.ScheduleTomorrow)
		{
			if (this.AllCalendars != null && 0 < this.AllCalendars.Count)
			{
				List<CalendarData.CalendarInfo> list = this.AllCalendars.FindAll((CalendarData.CalendarInfo f) => f.Year == this.currentYear && f.Day == this.currentDay);
				if (list != null && 0 < list.Count)
				{
					// Entries are sorted by ascending Hour.
					list.Sort((CalendarData.CalendarInfo x, CalendarData.CalendarInfo y) => (int)x.Hour - (int)y.Hour);
					foreach (CalendarData.CalendarInfo info in list)
					{
						this.createScheduleListCell(info);
					}
				}
			}
		}
		else if (this.Mode == CalendarListPanel.Modes.Year)
		{
			for (int i = this.currentYear; i <= this.currentYear + 1; i++)
			{
				// Gives LimitDay + 2 rows per year: day -1 is the head row and day LimitDay is the
				// foot row, as CalendarListCell expects.
				for (int j = -1; j <= GameDate.LimitDay; j++)
				{
					this.createCalendarListCell(i, j);
				}
			}
		}
		else if (this.Mode == CalendarListPanel.Modes.Week)
		{
			for (int k = this.currentYear; k <= this.currentYear + 1; k++)
			{
				for (int l = 0; l < GameDate.LimitDay; l++)
				{
					this.createCalendarListCell(k, l);
				}
			}
		}
		// Runs after the cells are built, so an empty schedule day shows the no-cell text.
		this.updateNoCellLabel();
	}

	private void createScheduleListCell(CalendarData.CalendarInfo info)
	{
		GameObject gameObject = this.createCell();
		if (gameObject != null)
		{
			CalendarScheduleListCell component = gameObject.GetComponent<CalendarScheduleListCell>();
			if (component != null)
			{
				component.Initialize(this, info);
			}
		}
	}

	private void createCalendarListCell(int year, int day)
	{
		GameObject gameObject = this.createCell();
		if (gameObject != null)
		{
			CalendarListCell component = gameObject.GetComponent<CalendarListCell>();
			if (component != null)
			{
				component.Initialize(this, year, day);
			}
		}
	}
}
