/*
 * Menu for the Gunner group. It pauses animals unless a menu is already open, and hides the two
 * ranking buttons in a DD-cup year. Its buttons open the member list, the event list, or a
 * GunnerRankingPanel in explore or applicant mode. Close resumes animals only if this panel did
 * the pausing.
 */
using UnityEngine;

public class GunnersMenuPanel : AbstractPanel
{
    [SerializeField]
    public UIButton GunnerExploreRankingButton;
    [SerializeField]
    public UIButton GunnerApplicantRankingButton;

    /// <summary>
    /// Set when Initialize paused animals itself. It keeps Close from resuming a pause owned by an
    /// outer menu.
    /// </summary>
    private bool isMenuPauseStart = false;

    //-------------------------------------------------------------------------

    public void Initialize()
    {
        if(WorldData.IsMenu == false)
        {
            WorldData.PauseAllAnimals(WorldData.PauseMode.Menu);
            isMenuPauseStart = true;
        }

        // 共通パーツを追加.
        addCommonParts(SystemTextExt.GetText(SystemText.TitleGunnersMenu), true, true);
        
        base.initialize();

        //ダドキュン杯のシーズン時は無効化.
        bool enable = !WorldData.SaveData.Today.IsDDCupYear;
        // SetActive(false) hides the whole button object, not just its input.
        if (GunnerExploreRankingButton != null) GunnerExploreRankingButton.gameObject.SetActive(enable);
        if (GunnerApplicantRankingButton != null) GunnerApplicantRankingButton.gameObject.SetActive(enable);
    }

    //-------------------------------------------------------------------------

    public override void Close()
    {
        if(isMenuPauseStart)
        {
            WorldData.ResumeAllAnimals(WorldData.PauseMode.Menu);
        }
        base.Close();
    }

    //-------------------------------------------------------------------------

    public void GunnersMemberListButtonClick()
    {
        Root.AddGroupMemberListPanel(HumanData.Group.Gunner);
        playSE("se_ok");
    }
    //-------------------------------------------------------------------------

    public void GunnersEventListButtonClick()
    {
        Root.AddGroupEventListPanel(HumanData.Group.Gunner);
        playSE("se_ok");
    }

    //-------------------------------------------------------------------------

    public void GunnerExploreRankingButtonClick()
    {
        // The mode decides which ranking the new panel lists; the applicant button below differs
        // only in mode.
        Root.AddGunnerRankingPanel(GunnerRankingPanel.Mode.Explore);
        playSE("se_ok");
    }

    //-------------------------------------------------------------------------

    public void GunnerApplicantRankingButtonClick()
    {
        Root.AddGunnerRankingPanel(GunnerRankingPanel.Mode.Applicant);
        playSE("se_ok");
    }
}
