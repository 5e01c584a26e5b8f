/*
 * Fills one calendar row for a given year and day. Initialize stores the parent panel, year and
 * day. In Year mode it tints the background, and it writes the year and day labels in holiday
 * colors and shows the day's event title. It collects the parent's calendar entries for that exact
 * year and day, sorted by IconSortLevel. The first entry becomes ScheduleIcon, and up to six are
 * cloned from the grid's IconTemplate child. In Year mode, day -1 shows the head object, day 30
 * the foot object and days 0 to 29 the normal object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CalendarListCell : AbstractListCell
{
	public UISprite BackGround;

	public UILabel YearLabel;

	public UILabel DayLabel;

	public GameObject EventObject;

	public UILabel EventLabel;

	public UISprite ScheduleIcon;

	public UIGrid ScheduleIconGrid;

	/// <summary>
	/// Six: the grid loop below caps the icons at this count.
	/// </summary>
	private const int ScheduleIconLimit = 6;

	public GameObject NormalObject;

	public GameObject YearHeadObject;

	public GameObject YearFootObject;

	private CalendarListPanel parentPanel;

	private int year;

	private int day;

	private static Color yearTodayColor = UnityUtility.MakeColor(0xff, 0xf8, 0xed, 0xff);

	private static Color yearOddColor = UnityUtility.MakeColor(0xf9, 0xeb, 0xd9, 0xff);

	private static Color yearEvenColor = UnityUtility.MakeColor(0xf2, 0xde, 0xc4, 0xff);

	/// <summary>
	/// Looks up the IconTemplate child on each access and returns null if it is missing.
	/// </summary>
	private GameObject scheduleIconTemplate
	{
		get
		{
			Transform transform = this.ScheduleIconGrid.transform.Find("IconTemplate");
			if (transform != null)
			{
				return transform.gameObject;
			}
			return null;
		}
	}

	private CalendarListPanel.Modes mode
	{
		get
		{
			return this.parentPanel.Mode;
		}
	}

	/// <summary>
	/// Head and foot rows (day -1 and LimitDay) fail this check, so their day label is cleared.
	/// </summary>
	private bool isDayInRange
	{
		get
		{
			return 0 <= this.day && this.day < GameDate.LimitDay;
		}
	}

	private bool isToday
	{
		get
		{
			return this.year == WorldData.SaveData.Today.ValueYear && this.day == WorldData.SaveData.Today.ValueDay;
		}
	}

	public void Initialize(CalendarListPanel parentPanel, int year, int day)
	{
		this.parentPanel = parentPanel;
		this.year = year;
		this.day = day;
		if (this.BackGround != null && this.mode == CalendarListPanel.Modes.Year)
		{
			Color color;
			// Today wins. Otherwise rows alternate in bands of four by (day + 1) / 4: day 2 gives
			// 0, so the even color; day 3 gives 1, so the odd color; day 7 gives 2, so even again.
			if (this.isToday)
			{
				color = CalendarListCell.yearTodayColor;
			}
			else if (day == 0 || (day + 1) / 4 % 2 == 0)
			{
				color = CalendarListCell.yearEvenColor;
			}
			else
			{
				color = CalendarListCell.yearOddColor;
			}
			this.BackGround.color = color;
		}
		if (this.YearLabel != null)
		{
			this.YearLabel.text = string.Format(SystemText.YearFormat.GetText(), year);
			this.YearLabel.color = ((!GameDate.IsHolidayValue(day)) ? AbstractRoot.DefaultTextColor : AbstractRoot.WarningTextColor);
		}
		if (this.DayLabel != null)
		{
			if (this.isDayInRange)
			{
				if (parentPanel.Mode == CalendarListPanel.Modes.Week)
				{
					// Days are shown 1-based; Week mode wraps the number in DayFormat, and the
					// other modes show it plain.
					this.DayLabel.text = string.Format(SystemText.DayFormat.GetText(), day + 1);
				}
				else
				{
					this.DayLabel.text = (day + 1).ToString();
				}
				this.DayLabel.color = ((!GameDate.IsHolidayValue(day)) ? AbstractRoot.DefaultTextColor : AbstractRoot.WarningTextColor);
			}
			else
			{
				this.DayLabel.text = null;
			}
		}
		// The second argument is the row's year offset from the current year.
		string dayTitle = CalendarData.GetDayTitle(day, year - WorldData.SaveData.Today.ValueYear);
		if (this.EventObject != null)
		{
			this.EventObject.SetActive(dayTitle != null);
		}
		if (this.EventLabel != null)
		{
			this.EventLabel.text = dayTitle;
		}
		List<CalendarData.CalendarInfo> list = parentPanel.AllCalendars.FindAll((CalendarData.CalendarInfo f) => f.Year == year && f.Day == day);
		if (list != null && 0 < list.Count)
		{
			// Sorted ascending so list[0] has the lowest IconSortLevel and becomes the single
			// ScheduleIcon.
			list.Sort((CalendarData.CalendarInfo x, CalendarData.CalendarInfo y) => x.IconSortLevel - y.IconSortLevel);
		}
		if (this.ScheduleIcon != null)
		{
			CalendarData.CalendarInfo calendarInfo = (list != null && 0 < list.Count) ? list[0] : null;
			if (calendarInfo != null)
			{
				this.ScheduleIcon.gameObject.SetActive(true);
				this.ScheduleIcon.spriteName = calendarInfo.IconName;
			}
			else
			{
				this.ScheduleIcon.gameObject.SetActive(false);
			}
		}
		if (this.ScheduleIconGrid != null && list != null)
		{
			GameObject gameObject = this.scheduleIconTemplate;
			if (gameObject != null)
			{
				for (int i = 0; i < list.Count && i < 6; i++)
				{
					CalendarData.CalendarInfo calendarInfo2 = list[i];
					if (calendarInfo2 != null)
					{
						GameObject gameObject2 = UnityEngine.Object.Instantiate<GameObject>(gameObject);
						if (gameObject2 != null)
						{
							gameObject2.transform.parent = this.ScheduleIconGrid.transform;
							gameObject2.transform.localScale = Vector3.one;
							UISprite component = gameObject2.GetComponent<UISprite>();
							if (component != null)
							{
								component.spriteName = calendarInfo2.IconName;
							}
						}
					}
				}
				// The template is hidden after cloning, so only the clones stay visible in the
				// grid.
				gameObject.gameObject.SetActive(false);
			}
		}
		if (this.mode == CalendarListPanel.Modes.Year)
		{
			if (this.NormalObject != null)
			{
				this.NormalObject.SetActive(0 <= day && day < 30);
			}
			if (this.YearHeadObject != null)
			{
				this.YearHeadObject.SetActive(day == -1);
			}
			if (this.YearFootObject != null)
			{
				this.YearFootObject.SetActive(day == 30);
			}
		}
	}
}
