/*
 * Lists the school's lesson schedule, building the cells directly in Initialize after the common
 * setup.
 */
using UnityEngine;

/// <summary>
/// 授業予定
/// </summary>
public class SchoolLessonListPanel : AbstractListPanel
{
    public void Initialize()
    {
        string title = HumanData.GetGroupName(HumanData.Group.School) + SystemTextExt.GetText(SystemText.SchoolLessonList);
        this.addCommonParts(title,true,true);
        this.initialize();
        this.createCellList();
    }

    protected override void createCellList()
    {
        // Checks every day index from 0 below GameDate.LimitDay and adds a cell only where
        // IsLessonDay is true, so days without lessons leave no gap in the list.
        for(int i=0;i<GameDate.LimitDay;i++)
        {
            if(WorldData.Companys.School.IsLessonDay(i))
            {
                GameObject cellObject = this.createCell();
                if(cellObject != null)
                {
                    SchoolLessonListCell cell = cellObject.GetComponent<SchoolLessonListCell>();
                    if(cell != null)
                    {
                        cell.Initialize(this,i);
                    }
                }
            }
        }
    }
}
