/*
 * Fills one schedule row from a CalendarInfo: its icon, its description and an optional time and
 * place. The time and place containers are hidden when their text is null, and a null info leaves
 * the cell unchanged.
 */
using UnityEngine;

public class CalendarScheduleListCell : AbstractListCell
{
	public UISprite Icon;

	public UILabel DescriptionLabel;

	public GameObject TimeObject;

	public UILabel TimeLabel;

	public GameObject PlaceObject;

	public UILabel PlaceLabel;

	public void Initialize(CalendarListPanel parentPanel, CalendarData.CalendarInfo info)
	{
		if (info != null)
		{
			if (this.Icon != null)
			{
				this.Icon.spriteName = info.IconName;
			}
			if (this.DescriptionLabel != null)
			{
				this.DescriptionLabel.text = info.Description;
			}
			string strTime = info.GetStrTime();
			if (this.TimeObject != null)
			{
				this.TimeObject.SetActive(strTime != null);
			}
			if (this.TimeLabel != null)
			{
				this.TimeLabel.text = strTime;
			}
			AreaName area = info.Area;
			// A place name is looked up only for an enabled area; otherwise the null text hides
			// PlaceObject.
			string text = (!area.IsEnable()) ? null : AreaData.GetAreaName(area);
			if (this.PlaceObject != null)
			{
				this.PlaceObject.SetActive(text != null);
			}
			if (this.PlaceLabel != null)
			{
				this.PlaceLabel.text = text;
			}
		}
	}
}
