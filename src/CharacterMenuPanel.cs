/// <summary>
/// Character menu panel that pauses animals in menu mode when opened outside an existing menu and
/// resumes them on close if it paused them. Its buttons open profile, achievement, slot, migrant,
/// costume and enchant sub-panels, each followed by the confirm sound.
/// </summary>
public class CharacterMenuPanel : AbstractPanel
{
	/// <summary>
	/// Records whether Initialize began the pause, so Close resumes only that one.
	/// </summary>
	private bool isMenuPauseStart;

	public void Initialize()
	{
		if (!WorldData.IsMenu)
		{
			WorldData.PauseAllAnimals(WorldData.PauseMode.Menu);
			this.isMenuPauseStart = true;
		}
		base.addCommonParts(SystemText.TitleCharacterMenu.GetText(), true, true);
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

	public void CharacterDetailsButtonClick()
	{
		base.Root.AddProfilePanel(this.playerData, null, null);
		base.playSE("se_ok");
	}

	public void AchievementButtonClick()
	{
		base.Root.AddAchievementListPanel();
		base.playSE("se_ok");
	}

	public void CharacterSlotButtonClick()
	{
		base.Root.AddCharacterSlotListPanel(null);
		base.playSE("se_ok");
	}

	public void MigrantPasswordIssueButtonClick()
	{
		base.Root.AddMigrantPasswordIssueListPanel();
		base.playSE("se_ok");
	}

	public void MigrantPasswordInputButtonClick()
	{
		// Non-premium players get the premium induction panel instead; the confirm sound plays
		// either way.
		if (PremiumData.IsPremium)
		{
			base.Root.AddMigrantPasswordInputPanel();
		}
		else
		{
			base.Root.AddPremiumPanel(PremiumPanel.Mode.Induction, null);
		}
		base.playSE("se_ok");
	}

	public void MigrantCharacterListButtonClick()
	{
		base.Root.AddMigrantCharacterListPanel();
		base.playSE("se_ok");
	}

	public void CostumeChangeButtonClick()
	{
		// Same premium gate as the password input button.
		if (PremiumData.IsPremium)
		{
			base.Root.AddCostumeChangePanel(this.playerData, null);
		}
		else
		{
			base.Root.AddPremiumPanel(PremiumPanel.Mode.Induction, null);
		}
		base.playSE("se_ok");
	}

	public void EnchantChangeListButtonClick()
	{
		base.Root.AddEnchantChangeListPanel(this.playerData, 0u, null);
		base.playSE("se_ok");
	}
}
