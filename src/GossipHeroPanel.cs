/*
 * Shows the current gossip hero through three required sibling components: animal info, weapon
 * info and a 3D model. It also shows a description naming the tournament year, or a none-person
 * name when there is no hero. A now-loading panel covers the model until it loads, and the model
 * drawer is switched off while a profile panel is open.
 */
using UnityEngine;

[RequireComponent(typeof(AnimalInfoDrawer))]
[RequireComponent(typeof(WeaponInfoDrawer))]
[RequireComponent(typeof(HumanModelDrawer))]
public class GossipHeroPanel : AbstractPanel
{
	public UILabel NameLabel;

	public GameObject DetailsObject;

	public UILabel DescriptionLabel;

	private HumanData humanData;

	private AnimalInfoDrawer animalInfoDrawer;

	private WeaponInfoDrawer weaponInfoDrawer;

	private HumanModelDrawer modelDrawer;

	/// <summary>
	/// The title switches to dragon slayer when the DD Cup reports one.
	/// </summary>
	public static string GetCategoryTitle()
	{
		if (WorldData.Companys.DDCup.IsDragonSlayer)
		{
			return SystemText.DragonSlayer.GetText();
		}
		return SystemText.Hero.GetText();
	}

	private void Awake()
	{
		this.animalInfoDrawer = base.GetComponent<AnimalInfoDrawer>();
		this.weaponInfoDrawer = base.GetComponent<WeaponInfoDrawer>();
		this.modelDrawer = base.GetComponent<HumanModelDrawer>();
	}

	public void Initialize()
	{
		base.addCommonParts(SystemText.TitleGossipList.GetText(), true, true);
		base.initialize();
		this.humanData = WorldData.GetGossipHero;
		this.DetailsObject.SetActive(this.humanData != null);
		if (this.humanData != null)
		{
			this.animalInfoDrawer.Initialize(this.humanData);
			this.weaponInfoDrawer.Initialize(this.humanData.Weapon);
			this.modelDrawer.Initialize(this.humanData, new AnimalModelDrawer.LoadedDelegate(this.modelLoaded));
			base.addNowLoadingPanel();
		}
		else
		{
			this.NameLabel.text = SystemText.NonePerson.GetText();
		}
		if (this.DescriptionLabel != null)
		{
			string text;
			if (this.humanData != null)
			{
				int num = WorldData.SaveData.Today.ValueYear;
				if (!WorldData.SaveData.Today.IsDDCupYear)
				{
					// Outside a DD Cup year, integer division rounds the year down to 1, 5, 9 and
					// so on: year 7 gives (6 / 4) * 4 + 1 = 5, and year 4 gives 1.
					num = (num - 1) / 4 * 4 + 1;
				}
				if (!WorldData.Companys.DDCup.IsDragonSlayer)
				{
					text = string.Format(SystemText.GossipHeroMessage.GetText(), num);
				}
				else
				{
					text = string.Format(SystemText.GossipDragonSlayerMessage.GetText(), num);
				}
			}
			else
			{
				// Null clears the label when there is no hero.
				text = null;
			}
			this.DescriptionLabel.text = text;
		}
	}

	private void modelLoaded(AnimalModelDrawer amd)
	{
		base.removeNowLoadingPanel();
	}

	private void setEnabledModel(bool enabled)
	{
		if (this.modelDrawer != null)
		{
			this.modelDrawer.enabled = enabled;
		}
	}

	public void ProfileButtonClick()
	{
		// Disabled while the profile panel is open; profilePanelClosed turns it back on after the
		// base handling.
		this.setEnabledModel(false);
		base.openProfilePanel(this.humanData);
		base.playSE("se_ok");
	}

	protected override void profilePanelClosed()
	{
		base.profilePanelClosed();
		this.setEnabledModel(true);
	}
}
