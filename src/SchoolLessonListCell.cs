/*
 * Shows one lesson day of the school schedule: the day and subject, the teacher's long name and
 * the lesson description. All of them are read from the school by day index.
 */
using UnityEngine;

/// <summary>
/// 授業予定のセル
/// </summary>
public class SchoolLessonListCell : AbstractListCell
{
    public UILabel DayAndSubjectLabel;
    public UILabel TeacherLabel;
    public UILabel DescriptionLabel;

    /// <summary>
    /// 初期化
    /// </summary>
    public void Initialize(SchoolLessonListPanel parentPanel, int day)
    {
        if (this.DayAndSubjectLabel != null)
        {
            // Day is zero-based, so day 0 is displayed as 1.
            this.DayAndSubjectLabel.text = string.Format(SystemTextExt.GetText(SystemText.DayAndSubjectFormat),day + 1,WorldData.Companys.School.GetSubjectByDay(day));
        }
        if (this.TeacherLabel != null)
        {
            HumanData teacher = WorldData.Companys.School.GetDayTeacher(day);
            // With no teacher for that day, the label keeps its prefab text.
            if(teacher != null)
            {
                this.TeacherLabel.text = string.Format(SystemTextExt.GetText(SystemText.TeacherFormat),teacher.AutoNameLong);
            }
        }

        if(this.DescriptionLabel != null)
        {
            this.DescriptionLabel.text = WorldData.Companys.School.GetDescription(day);
        }
    }
}
