/*
 * Top menu of the gossip board. While open it pauses animals, and it labels each button with the
 * title that the target panel will show. Each button opens either the hero panel or a
 * GossipMemberListPanel for one of five categories; every handler asks Root to add the next panel
 * and then plays the confirm sound. The pause taken in Initialize is released in Close, but only
 * if this panel was the one that took it.
 */
using UnityEngine;

public class GossipMenuPanel : AbstractPanel
{
    [SerializeField]
    public UILabel HeroTitleLabel;
    [SerializeField]
    public UILabel PopularOfKingdomTitleLabel;
    [SerializeField]
    public UILabel RecordOfKingdomTitleLabel;
    [SerializeField]
    public UILabel RecordOfPeopleTitleLabel;
    [SerializeField]
    public UILabel EnaconTitleLabel;
    [SerializeField]
    public UILabel FishMasterLabel;

    /// <summary>
    /// True only when Initialize found no menu already open and paused animals itself. Close
    /// resumes animals only in that case, so a menu opened from another menu leaves the outer pause
    /// in place.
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
        addCommonParts(SystemTextExt.GetText(SystemText.GossipBoard), true, true);
        
        base.initialize();
        
        // Each label is optional, and a missing one is skipped. Titles come from the target
        // panel's own lookup, so the button text matches the title of the list it opens.
        if(HeroTitleLabel      != null) HeroTitleLabel.text      = GossipHeroPanel.GetCategoryTitle();
        if(PopularOfKingdomTitleLabel != null) PopularOfKingdomTitleLabel.text = GossipMemberListPanel.GetCategoryTitle(GossipMemberListPanel.Category.PopularOfKingdom);
        if(RecordOfKingdomTitleLabel  != null) RecordOfKingdomTitleLabel.text  = GossipMemberListPanel.GetCategoryTitle(GossipMemberListPanel.Category.RecordOfKingdom);
        if(RecordOfPeopleTitleLabel   != null) RecordOfPeopleTitleLabel.text   = GossipMemberListPanel.GetCategoryTitle(GossipMemberListPanel.Category.RecordOfPeople);
        if(EnaconTitleLabel           != null) EnaconTitleLabel.text           = GossipMemberListPanel.GetCategoryTitle(GossipMemberListPanel.Category.Enacon);
        if(FishMasterLabel            != null) FishMasterLabel.text            = GossipMemberListPanel.GetCategoryTitle(GossipMemberListPanel.Category.FishMaster);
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

    public void HeroButtonClick()
    {
        Root.AddGossipHeroPanel();
        playSE("se_ok");
    }

    //-------------------------------------------------------------------------

    public void PopularOfKingdomButtonClick()
    {
        // Each category button follows the same pattern: the panel is requested first, then the
        // sound plays.
        Root.AddGossipMemberListPanel(GossipMemberListPanel.Category.PopularOfKingdom);
        playSE("se_ok");
    }

    //-------------------------------------------------------------------------

    public void RecordOfKingdomButtonClick()
    {
        Root.AddGossipMemberListPanel(GossipMemberListPanel.Category.RecordOfKingdom);
        playSE("se_ok");
    }

    //-------------------------------------------------------------------------

    public void RecordOfPeopleButtonClick()
    {
        Root.AddGossipMemberListPanel(GossipMemberListPanel.Category.RecordOfPeople);
        playSE("se_ok");
    }

    //-------------------------------------------------------------------------

    public void EnaconButtonClick()
    {
        Root.AddGossipMemberListPanel(GossipMemberListPanel.Category.Enacon);
        playSE("se_ok");
    }
    
    //-------------------------------------------------------------------------

    public void FishMasterButtonClick()
    {
        Root.AddGossipMemberListPanel(GossipMemberListPanel.Category.FishMaster);
        playSE("se_ok");
    }

}
