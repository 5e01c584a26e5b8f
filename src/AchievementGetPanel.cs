/*
 * Shows the popup for a newly earned achievement. It plays a clear sound on start and fills its
 * AchievementInfoDrawer for the given kind. It also pauses all animals in Mission mode until Close
 * resumes them. For the Marriage kind, closing first asks a Yes/No question, and both of its
 * buttons end in Close.
 */
using UnityEngine;

[RequireComponent(typeof(AchievementInfoDrawer))]
public class AchievementGetPanel : AbstractPanel
{
    private AchievementData.Kind kind;

    public AchievementData.Kind Kind => this.kind;

    private void Start()
    {
        this.playSE("se_missionclear");
    }

    /// <summary>
    /// Call this before use. The pause here is undone by the resume in Close.
    /// </summary>
    public void Initialize(AchievementData.Kind kind, CloseDelegate closeDelegate = null)
    {
        this.initialize();
        WorldData.PauseAllAnimals(WorldData.PauseMode.Mission);
        this.kind = kind;
        this.closeDelegate = closeDelegate;
        AchievementInfoDrawer component = this.GetComponent<AchievementInfoDrawer>();
        if (component != null)
        {
            component.Initialize(kind);
        }
    }

    public override void CloseButtonClick()
    {
        if (this.kind == AchievementData.Kind.Marriage)
        {
            string text = SystemTextExt.GetText(SystemText.ReviewInductionMessage);
            string s = SystemTextExt.GetText(SystemText.ReviewInductionTitle);
            // Both buttons name their handlers by string, so renaming reviewCloseButtonClick or
            // reviewInductionButtonClick breaks them.
            base.Root.AddAlertPanel(AbstractRoot.AlertType.Normal, text, new AlertPanel.ButtonParam[2]
            {
                new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.No), base.gameObject, "reviewCloseButtonClick", isClose: true, AtlasImage.button_foot_green),
                new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.Yes), base.gameObject, "reviewInductionButtonClick", isClose: true, AtlasImage.button_foot_green)
            }, s);
        }
        else
        {
            base.CloseButtonClick();
        }
    }

    private void reviewCloseButtonClick()
    {
        this.playSE("se_cancel");
        this.Close();
    }

    private void reviewInductionButtonClick()
    {
        // If no app download URL comes back, nothing is opened and no sound plays, but the panel
        // still closes.
        string uRL = GameSystem.Instance.GetURL(GameSystem.URLType.AppDownload);
        if (uRL != null)
        {
            Application.OpenURL(uRL);
            this.playSE("se_ok");
        }
        this.Close();
    }

    public override void Close()
    {
        WorldData.ResumeAllAnimals(WorldData.PauseMode.Mission);
        base.Close();
    }
}
