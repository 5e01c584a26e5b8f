/*
 * One row of the dungeon auto-move list. Initialize fills the labels from a MasterDungeon record
 * and decides whether the Go button shows. Clicking Go writes the row's area into the parent
 * panel's AreaNumber.
 */
using UnityEngine;

public class DungeonAutoMoveListCellView : AbstractWidget
{
	public UILabel NameLabel;
	public UILabel DifficultyLabel;
	public UILabel LicenseLabel;
	public UILabel DescriptionLabel;
	public UIButton GoButton;

	/// <summary>
	/// Set by Initialize; before that GoButtonClick finds no parent and does nothing.
	/// </summary>
	private AutoMovePanel parentPanel;
	private AreaName area;

	public void Initialize(AutoMovePanel parentPanel ,MasterDungeon dungeon)
	{
		this.parentPanel = parentPanel;

		this.area = dungeon.Area;

		if (this.NameLabel != null)
		{
			this.NameLabel.text = dungeon.Name;
		}
		if (this.DifficultyLabel != null)
		{
            // The format's placeholder receives the dungeon's difficulty text.
            this.DifficultyLabel.text = string.Format(SystemTextExt.GetText(SystemText.DifficultyFormat), dungeon.DifficultyText);
		}
		if (this.LicenseLabel != null)
		{
			this.LicenseLabel.text = dungeon.LicenseText;
		}
		if (this.DescriptionLabel != null)
		{
			this.DescriptionLabel.text = AbstractWidget.GetKinsokuText(this.DescriptionLabel, dungeon.Description);
		}
        if (this.GoButton != null)
        {
            bool isShowGoButton = AreaData.TestDungeonLicense(playerData, dungeon.Area, true, false);
            // Midnight, home restraint and dead view each hide the button even when the license
            // test passed.
            if (WorldData.SaveData.Today.IsMidNight)
            {
                isShowGoButton = false;
            }
            if(WorldData.PlayerData.IsHomeRestraint || WorldData.PlayerData.IsDeadViewPC)
            {
                isShowGoButton = false;
            }
            this.GoButton.gameObject.SetActive(isShowGoButton);
            
        }
	}

	public void GoButtonClick()
	{
		// AreaNumber is null-checked as well as the panel, so a click before Initialize or on a
		// panel without it is ignored.
		if (this.parentPanel != null && this.parentPanel.AreaNumber != null)
		{
			// The area is stored as its enum's integer value.
			this.parentPanel.AreaNumber.Value = (int)this.area;
		}
	}
}
