/*
 * Reuses HumanListPanel for the school's teacher list. The title is built from the group name plus
 * the teacher and roster texts, and each cell is extended with the teacher's course.
 */
using UnityEngine;

/// <summary>
/// スクール講師のリスト
/// </summary>
public class SchoolTeacherListPanel : HumanListPanel
{
    public void Initialize()
    {
        string title = HumanData.GetGroupName(HumanData.Group.School) + SystemTextExt.GetText(SystemText.Teacher) + SystemTextExt.GetText(SystemText.Roster);

        this.Initialize(WorldData.Companys.School.ListTeachers,title);
    }

    protected override GameObject createCell(HumanData human)
    {
        GameObject cellObject = base.createCell(human);
        if(cellObject != null)
        {
            // 担当コースがあれば表示する
            string course = WorldData.Companys.School.TeacherCourse(human);
            if(!string.IsNullOrEmpty(course))
            {
                // The child is looked up by the name CourceLabel. If it or its UILabel is missing,
                // or the teacher has no course, the cell is returned unchanged.
                var courceObj = cellObject.transform.Find("CourceLabel");
                if(courceObj != null)
                {
                    UILabel cource = courceObj.GetComponent<UILabel>();
                    if(cource != null)
                    {
                        cource.text = string.Format(SystemTextExt.GetText(SystemText.TeacherFormat),course);
                    }
                }
            }
        }
    
        return cellObject;
    }
}
