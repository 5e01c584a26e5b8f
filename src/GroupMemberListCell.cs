/*
 * A group member row that extends the standard human row. After the base fills its labels, it
 * rewrites them with group-specific prefixes.
 */
using UnityEngine;

/// <summary>
/// グループのメンバーリストのセル.
/// </summary>
public class GroupMemberListCell : HumanListCell
{
    public override void Initialize(HumanListPanel parentPanel, HumanData human)
    {
        // The base must run first, because the lines below wrap the text it has written. For
        // example, a name label holding N becomes the job title, a full-width space, then N.
        base.Initialize(parentPanel, human);

        if (human != null)
        {
            if (infoDrawer.NameLabel != null)
            {
                infoDrawer.NameLabel.text = string.Format("{0}　{1}", human.JobTitleLabel, infoDrawer.NameLabel.text);
            }
            if (infoDrawer.JobOrSchoolPointLocalLabel != null)
            {
                // Adults show job points and minors show school points. Each point label becomes
                // the local-point word, the point name, an ellipsis, and then the original value.
                var pointName = human.IsAdult
                    ? SystemTextExt.GetText(SystemText.JobPoint)
                    : SystemTextExt.GetText(SystemText.SchoolPoint);
                infoDrawer.JobOrSchoolPointLocalLabel.text = string.Format("{0}{1}…{2}", SystemTextExt.GetText(SystemText.PointLocal), pointName, infoDrawer.JobOrSchoolPointLocalLabel.text);
            }
            if (infoDrawer.ExplorePointLocalLabel != null)
            {
                infoDrawer.ExplorePointLocalLabel.text = string.Format("{0}{1}…{2}", SystemTextExt.GetText(SystemText.PointLocal), SystemTextExt.GetText(SystemText.ExplorePoint), infoDrawer.ExplorePointLocalLabel.text);
            }
        }
    }

}
