/*
 * Equipment menu panel with the same pause-on-open, resume-on-close pattern as the other menus;
 * its buttons open weapon, fusion, skill and trade shop panels. Two of its buttons appear only
 * when master data holds a given item record, and the grid is laid out again afterwards.
 */
using UnityEngine;

public class EquipmentMenuPanel : AbstractPanel
{
	private bool isMenuPauseStart;

	[SerializeField]
	private UIGrid grid;

	[SerializeField]
	private GameObject TradeShop3Button;

	[SerializeField]
	private GameObject WeaponRecycleButton;

	public void Initialize()
	{
		if (!WorldData.IsMenu)
		{
			WorldData.PauseAllAnimals(WorldData.PauseMode.Menu);
			this.isMenuPauseStart = true;
		}
		base.addCommonParts(SystemText.TitleEquipmentMenu.GetText(), true, true);
		// A null record hides both the third trade shop button and the weapon recycle button.
		MasterItem itemRecord = Master.GetItemRecord(4810u);
		this.TradeShop3Button.SetActive(itemRecord != null);
		this.WeaponRecycleButton.SetActive(itemRecord != null);
		// Relayout after toggling so the hidden buttons leave no gaps.
		this.grid.Reposition();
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

	public void WeaponChangeButtonClick()
	{
		base.Root.AddWeaponChangeListPanel(null);
		base.playSE("se_ok");
	}

	public void WeaponFusionButtonClick()
	{
		base.Root.AddWeaponFusionPanel();
		base.playSE("se_ok");
	}

	public void SkillSetButtonClick()
	{
		base.Root.AddSkillSetPanel(null);
		base.playSE("se_ok");
	}

	public void TradeShop2ButtonClick()
	{
		base.Root.AddTradeShopListPanel(3201u, null, null);
		base.playSE("se_ok");
	}

	public void TradeShop3ButtonClick()
	{
		base.Root.AddTradeShopListPanel(3202u, null, null);
		base.playSE("se_ok");
	}

	public void WeaponRecycleButtonClick()
	{
		base.Root.AddWeaponRecycleListPanel(null);
		base.playSE("se_ok");
	}
}
