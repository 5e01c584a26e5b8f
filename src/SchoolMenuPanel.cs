/*
 * School menu whose buttons open the teacher roster, the school group's member and event lists,
 * and the lesson schedule, each playing the OK sound. Initialize pauses all animals in Menu mode
 * only when no menu is already open. It records that pause so Close resumes only a pause this
 * panel started.
 */
using UnityEngine;

/// <summary>
/// スクールメニュー
/// 
/// 講師名簿
/// 生徒名簿
/// 授業予定
/// イベント
/// 
/// </summary>
public class SchoolMenuPanel : AbstractPanel
{
    /// <summary>
    /// Stays false when another menu already held the pause.
    /// </summary>
    bool isMenuPauseStart = false;

	// Use this for initialization
	public void Initialize()
    {
        if (!WorldData.IsMenu)
        {
            WorldData.PauseAllAnimals(WorldData.PauseMode.Menu);
            this.isMenuPauseStart = true;
        }

        this.addCommonParts(SystemTextExt.GetText(SystemText.TitleSchoolMenu), true, true);
        this.initialize();
	}

    public override void Close()
    {
        if (this.isMenuPauseStart)
        {
            WorldData.ResumeAllAnimals(WorldData.PauseMode.Menu);
        }
        
        base.Close();
    }

	public void SchoolTeacherListButtonClick()
	{
        this.Root.AddSchoolTeacherListPanel();
        this.playSE("se_ok");
	}

	public void SchoolStudentListButtonClick()
	{
        this.Root.AddGroupMemberListPanel(HumanData.Group.School);
        this.playSE("se_ok");
	}

	public void SchoolLessonListButtonClick()
	{
        this.Root.AddSchoolLessonListPanel();
        this.playSE("se_ok");
	}

    public void SchoolEventListButtonClick()
    {
        this.Root.AddGroupEventListPanel(HumanData.Group.School);
        this.playSE("se_ok");
    }
}
