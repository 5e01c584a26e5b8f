/*
 * A row in a group's event list. It stores one schedule event and the owning panel, and fills the
 * title, date and place labels from ScheduleSystem. On click it hands itself back to the panel.
 * Its properties query the schedule manager on every read instead of caching the text.
 */
using UnityEngine;

public class GroupEventListCell : AbstractListCell
{
    [SerializeField]
    public UILabel TitleLabel;
    [SerializeField]
    public UILabel DayLabel;
    [SerializeField]
    public UILabel AreaLabel;

    private GroupEventListPanel parentPanel;
    /// <summary>
    /// Set only by Initialize, and every property below reads it. They therefore give meaningful
    /// text only after Initialize has run.
    /// </summary>
    private ScheduleSystem.EventLabel ev;

    //-------------------------------------------------------------------------

    public ScheduleSystem.EventLabel Event { get { return ev; } }
    private ScheduleSystem schedule { get { return GameSystem.Instance.ScheduleManager; } }
    public string Title { get { return schedule.GetTitle(ev); } }
    public string Day { get { return schedule.GetDayString(ev); } }
    /// <summary>
    /// An area that is not enabled, or one without a name, shows as an empty string, and then no
    /// place is shown.
    /// </summary>
    public string Area { get { var area = schedule.FindArea(ev); return area.IsEnable() ? AreaData.GetAreaName(area) : string.Empty; } }
    public string Description { get { return schedule.GetDescription(ev); } }

    //-------------------------------------------------------------------------

    public void Initialize(GroupEventListPanel parentPanel, ScheduleSystem.EventLabel ev)
    {
        this.parentPanel = parentPanel;
        this.ev = ev;

        // ラベル.
        if(TitleLabel != null) TitleLabel.text = Title;
        if(DayLabel != null) DayLabel.text = string.Format(SystemTextExt.GetText(SystemText.EventDateFormat), Day);
        // When Area is empty the place label is blanked instead of being formatted.
        if(AreaLabel != null) AreaLabel.text = string.IsNullOrEmpty(Area) ? string.Empty : string.Format(SystemTextExt.GetText(SystemText.EventLocationFormat), Area);
    }

    //-------------------------------------------------------------------------

    public override void OnClick()
    {
        base.OnClick();
        
        // parentPanel must already have been set by Initialize before a click arrives.
        parentPanel.SelectCell(this);
    }

}
