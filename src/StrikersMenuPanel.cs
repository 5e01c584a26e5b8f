/*
 * Strikers menu with member list, event list and league buttons. Initialize pauses the animals
 * only if no menu is open and records that for Close.
 */
using UnityEngine;

public class StrikersMenuPanel : AbstractPanel
{
	public UIButton StrikersLeagueButton;
    bool isMenuPauseStart = false;

	// Use this for initialization
	public void Initialize()
    {
        if (!WorldData.IsMenu)
        {
            WorldData.PauseAllAnimals(WorldData.PauseMode.Menu);
            this.isMenuPauseStart = true;
        }

        this.addCommonParts(SystemTextExt.GetText(SystemText.TitleStrikersMenu), true, true);
        this.initialize();

		if (this.StrikersLeagueButton != null)
		{
			// The league button is shown only outside a DD Cup year, the same test the knights
			// menu uses for its choose-tournament button.
			bool isActiveLeagueButton = !WorldData.SaveData.Today.IsDDCupYear;
			this.StrikersLeagueButton.gameObject.SetActive(isActiveLeagueButton);
		}
	}

    public override void Close()
    {
        if (this.isMenuPauseStart)
        {
            WorldData.ResumeAllAnimals(WorldData.PauseMode.Menu);
        }
        
        base.Close();
    }

    public void StrikersMemberListButtonClick()
    {
        this.Root.AddGroupMemberListPanel(HumanData.Group.Striker);
        this.playSE("se_ok");
    }

    public void StrikersEventListButtonClick()
    {
        this.Root.AddGroupEventListPanel(HumanData.Group.Striker);
        this.playSE("se_ok");
    }

    public void StrikersLeagueButtonClick()
    {
        this.Root.AddLeaguePanel();
        this.playSE("se_ok");
    }
}
