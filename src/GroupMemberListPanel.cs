/*
 * Roster panel for one group. Initialize picks that group's member list from WorldData.Companys,
 * builds a title from the group name, and passes both to HumanListPanel. createCell is overridden
 * so that each row shows its school-point child for School and its job-point child for every other
 * group.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// グループのメンバーリストパネル.
/// </summary>
public class GroupMemberListPanel : HumanListPanel
{
    /// <summary>.
    /// 所属コミュニティ.
    /// </summary>
    private HumanData.Group group;

    public HumanData.Group Group { get {return this.group; } }

    /// <summary>
    /// 各グループのメンバーリスト初期化.
    /// </summary>
    public void Initialize(HumanData.Group group)
    {
        this.group = group;

        // Groups outside the switch leave this null, and the null is handed on to the base.
        var humanList = default(List<HumanData>);
        switch (this.group)
        {
            case HumanData.Group.Knight: humanList = WorldData.Companys.Knights.ListKnights; break;
            case HumanData.Group.Striker: humanList = WorldData.Companys.Strikers.ListFamilyStrikers; break;
            case HumanData.Group.Gunner: humanList = WorldData.Companys.Gunners.CurrentMembers; break;
            case HumanData.Group.Farmer: humanList = WorldData.Companys.Farmers.AllMembers; break;
            case HumanData.Group.School: humanList = WorldData.Companys.School.AllStudents; break;
            default: break;
        }

        // For example, School yields the group name plus Student plus Roster, and any other group
        // yields the group name plus Roster.
        var title = HumanData.GetGroupName(this.group);
        if (this.group == HumanData.Group.School)
        {
            title += SystemTextExt.GetText(SystemText.Student);
        }
        title += SystemTextExt.GetText(SystemText.Roster);

        base.Initialize(humanList, title);
    }

    /// <summary>
    /// Reads group, so cells are expected only after Initialize has set it. A row whose object
    /// lacks a child with either name is left as it is.
    /// </summary>
    protected override GameObject createCell(HumanData human)
    {
        var obj = base.createCell(human);

        if (obj != null)
        {
            var child = obj.transform.Find("SchoolPoint");
            if (child != null)
            {
                child.gameObject.SetActive(group == HumanData.Group.School);
            }
            child = obj.transform.Find("JobPoint");
            if (child != null)
            {
                child.gameObject.SetActive(!(group == HumanData.Group.School));
            }
        }

        return obj;
    }
}
