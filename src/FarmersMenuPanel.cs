/// <summary>
/// Farmers menu panel that pauses animals in menu mode if opened outside a menu, resumes them on
/// close when it did so, and opens the farmer group's member list or event list.
/// </summary>
public class FarmersMenuPanel : AbstractPanel
{
	private bool isMenuPauseStart;

	public void Initialize()
	{
		if (!WorldData.IsMenu)
		{
			WorldData.PauseAllAnimals(WorldData.PauseMode.Menu);
			this.isMenuPauseStart = true;
		}
		base.addCommonParts(SystemText.TitleFarmersMenu.GetText(), true, true);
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

	public void FarmersMemberListButtonClick()
	{
		base.Root.AddGroupMemberListPanel(HumanData.Group.Farmer);
		base.playSE("se_ok");
	}

	public void FarmersEventListButtonClick()
	{
		base.Root.AddGroupEventListPanel(HumanData.Group.Farmer);
		base.playSE("se_ok");
	}
}
