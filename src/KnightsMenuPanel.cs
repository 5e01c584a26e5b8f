/*
 * Builds the knights menu. It pauses all animals in Menu mode on every Initialize and resumes them
 * on every Close. When IsDDCupYear is true, the tournament label and button switch to the DD Cup
 * and the choose-tournament button is hidden. The other handlers open the knight group's member
 * list or event list.
 */
using UnityEngine;

public class KnightsMenuPanel : AbstractPanel
{
	public UILabel KnightsChivalricTournamentLabel;
	public UIButton KnightsChooseTournamentButton;

	// Use this for initialization
	public void Initialize()
    {
        WorldData.PauseAllAnimals(WorldData.PauseMode.Menu);
        addCommonParts(SystemTextExt.GetText(SystemText.TitleKnightsMenu), true, true);
		this.initialize();

		if(this.KnightsChivalricTournamentLabel != null)
		{
			if(WorldData.SaveData.Today.IsDDCupYear){
				this.KnightsChivalricTournamentLabel.text = SystemTextExt.GetText(SystemText.DDCupTournament);
			}
			else{
				this.KnightsChivalricTournamentLabel.text = SystemTextExt.GetText(SystemText.KnightsChivalricTournament);
			}
		}
		// The choose-tournament button is visible only outside a DD Cup year.
		bool isActiveChooseTournament = !WorldData.SaveData.Today.IsDDCupYear;
		if (this.KnightsChooseTournamentButton != null)
		{
			this.KnightsChooseTournamentButton.gameObject.SetActive(isActiveChooseTournament);
		}
	}

    public override void Close()
    {
        WorldData.ResumeAllAnimals(WorldData.PauseMode.Menu);
        base.Close();
    }

    public void MemberListButtonClick()
    {
        this.Root.AddGroupMemberListPanel(HumanData.Group.Knight);
        this.playSE("se_ok");
    }

    public void EventListButtonClick()
    {
        this.Root.AddGroupEventListPanel(HumanData.Group.Knight);
        this.playSE("se_ok");
    }

    public void KnightsChivalricTournamentButtonClick()
    {
        // Uses the same year test as the label in Initialize, so the label text matches the mode
        // that opens.
        if (WorldData.SaveData.Today.IsDDCupYear)
        {
            this.Root.AddTournamentPanel(TournamentPanel.Mode.DDCup);
        }
        else
        {
            this.Root.AddTournamentPanel(TournamentPanel.Mode.KnightsChivalric);
        }

        this.playSE("se_ok");
    }

    public void KnightsChooseTournamentButtonClick()
    {
        this.Root.AddTournamentPanel(TournamentPanel.Mode.KnightsChoose);
        this.playSE("se_ok");
    }
}
