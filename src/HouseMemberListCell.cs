/*
 * One member row: it shows the arrived-home mark only for a living member who has arrived home,
 * fills the required AnimalInfoDrawer from the member's data, and passes clicks to the parent
 * panel.
 */
using UnityEngine;

[RequireComponent(typeof(AnimalInfoDrawer))]
public class HouseMemberListCell : AbstractListCell
{
	public GameObject ArrivedHomeMark;

	private HouseMemberListPanel parentPanel;

	public void Initialize(HouseMemberListPanel parentPanel,HumanData humanData,int index = 0)
	{
		this.parentPanel = parentPanel;
		if (humanData != null)
		{
			if (ArrivedHomeMark != null)
			{
				ArrivedHomeMark.SetActive(humanData.IsLiving&&humanData.IsArrivedHome);
            }

			AnimalInfoDrawer infoDrawer = GetComponent<AnimalInfoDrawer>();
			if(infoDrawer != null)
			{
				infoDrawer.Initialize(humanData);
			}
		}
	}

	public override void OnClick()
	{
		base.OnClick();
		parentPanel.SelectCell(this);
	}
}
