/*
 * Lists the members of the house at the given door-plate index, titled with that house's area
 * name, with one HouseMemberListCell per member. The optional close delegate is stored before any
 * parts are built.
 */
using UnityEngine;
using System.Collections.Generic;

public class HouseMemberListPanel : AbstractListPanel
{
	private List<HumanData> humans;

	public void Initialize(ZoneDoorPlate doorPlate,int index = 0,CloseDelegate closeDelegate = null)
	{
		this.closeDelegate = closeDelegate;
		AreaName area = doorPlate.GetTargetHouse(index);
		string title = AreaData.GetAreaName(area);
		addCommonParts(title, true ,true);

		// A null member list leaves the panel with no cells.
		humans = doorPlate.GetHouseMember(index);

		base.initialize();

		createCellList();
	}

	private void Start()
	{
		playSE("se_winopen");
	}

	protected override void createCellList()
	{
		if (humans != null)
		{
			for (int i = 0; i < humans.Count; ++i)
			{
				GameObject cell = createCell();
				if (cell != null)
				{
					HouseMemberListCell listCell = cell.GetComponent<HouseMemberListCell>();
					if (listCell != null)
					{
						listCell.Initialize(this, humans[i], i);
					}
				}
			}
		}
	}

	public override void CloseButtonClick()
	{
		if (isEnableButtons)
		{
			base.CloseButtonClick();
		}
	}

	public void SelectCell(HouseMemberListCell cell)
	{
	}
}
