/// <summary>
/// Menu panel that pauses animals in menu mode when it opens outside an existing menu, resumes them
/// on close if it did the pausing, and sends each button press to a sub-panel on the shared root
/// followed by the confirm sound. The tournament label and the tournament button choose among the
/// same three variants with the same two checks in the same order, so the label names the panel
/// that opens.
/// </summary>
public class BoardMenuPanel : AbstractPanel
{
	public UILabel TournamentLabel;

	/// <summary>
	/// True only when this panel started the menu pause, so Close never resumes a pause that an
	/// outer menu owns.
	/// </summary>
	private bool isMenuPauseStart;

	public void Initialize()
	{
		if (!WorldData.IsMenu)
		{
			WorldData.PauseAllAnimals(WorldData.PauseMode.Menu);
			this.isMenuPauseStart = true;
		}
		if (this.TournamentLabel != null)
		{
			// A DD Cup year wins over the knights choice check; TournamentButtonClick must keep
			// this same order.
			if (WorldData.SaveData.Today.IsDDCupYear)
			{
				this.TournamentLabel.text = SystemText.DDCupTournament.GetText();
			}
			else if (WorldData.Companys.Knights.IsChoiceEntry(this.playerData))
			{
				this.TournamentLabel.text = SystemText.KnightsChooseTournament.GetText();
			}
			else
			{
				this.TournamentLabel.text = SystemText.KnightsChivalricTournament.GetText();
			}
		}
		base.addCommonParts(SystemText.TitleBoardMenu.GetText(), true, true);
		base.initialize();
	}

	public override void Close()
	{
		if (this.isMenuPauseStart)
		{
			WorldData.ResumeAllAnimals(WorldData.PauseMode.Menu);
		}
		base.Close();
	}

	public void CalendarButtonClick()
	{
		base.Root.AddCalendarPanel();
		base.playSE("se_ok");
	}

	public void RegisterButtonClick()
	{
		base.Root.AddRegisterPanel();
		base.playSE("se_ok");
	}

	public void ItemDictionaryButtonClick()
	{
		base.Root.AddItemDictionaryPanel();
		base.playSE("se_ok");
	}

	public void TournamentButtonClick()
	{
		if (WorldData.SaveData.Today.IsDDCupYear)
		{
			base.Root.AddTournamentPanel(TournamentPanel.Mode.DDCup);
		}
		else if (WorldData.Companys.Knights.IsChoiceEntry(this.playerData))
		{
			base.Root.AddTournamentPanel(TournamentPanel.Mode.KnightsChoose);
		}
		else
		{
			base.Root.AddTournamentPanel(TournamentPanel.Mode.KnightsChivalric);
		}
		base.playSE("se_ok");
	}

	public void ParliamentaryButtonClick()
	{
		base.Root.AddParliamentaryPanel();
		base.playSE("se_ok");
	}

	public void GossipMenuOpenButtonClick()
	{
		base.Root.AddGossipMenuPanel();
		base.playSE("se_ok");
	}

	public void RecipeBookButtonClick()
	{
		base.Root.AddItemFusionListPanel(FusionPlace.Kitchen, true);
		base.playSE("se_ok");
	}

	public void MapButtonClick()
	{
		base.Root.AddMapPanel();
		base.playSE("se_ok");
	}
}
