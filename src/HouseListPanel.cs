/*
 * Lists the leaders from the owning DoorPlatePanel's door plate, one HouseListCell each, and each
 * cell keeps its index to pick the house later. The title is the name of the first area adjoining
 * house 0, or null if there is none. Choosing a cell changes area to that house. Closing instead
 * changes area to the entrance exit of the current area, and it does so at most once.
 */
using UnityEngine;
using System.Collections.Generic;

public class HouseListPanel : AbstractListPanel
{
	public ZoneDoorPlate DoorPlate
	{
		get
		{
			return doorPlate;
		}
	}

	private DoorPlatePanel parentPanel;
	private ZoneDoorPlate doorPlate
	{
		get
		{
			return parentPanel.DoorPlate;
		}
	}
	private List<HumanData> humans;
	private bool alreadyClosed;

	public void Initialize(DoorPlatePanel parentPanel)
	{
		alreadyClosed = false;
		base.initialize();
		// Must come before the title lookup below, which reads doorPlate through parentPanel.
		this.parentPanel = parentPanel;

		string prefixTitle = null;
		{
			var house = doorPlate.GetTargetHouse(0);
			if (house.IsEnable())
			{
				AreaName[] areaNames = LinkAreaData.GetAdjoin(house);
				if (areaNames != null)
				{
					if (areaNames.Length > 0)
					{
						prefixTitle = AreaData.GetAreaName(areaNames[0]);
					}
				}
			}
		}
		addCommonParts(prefixTitle, true, true);

		humans = doorPlate.Leaders;

		createCellList();
	}

	//マスク用コライダー追加
	protected override void addMaskCollider()
	{
		addMaskCollider(Color.black, null);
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
					HouseListCell listCell = cell.GetComponent<HouseListCell>();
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

	public override void Close()
	{
		if (!alreadyClosed)
		{
			// Set first so any later Close call skips the area change.
			alreadyClosed = true;

			AreaName destination = AreaData.GetEntranceAreaExit(WorldData.LoadCurrentAreaName);
			if (destination.IsEnable())
			{
				parentPanel.ChangeArea(destination);
			}
		}
	}

	public void SelectCell(HouseListCell cell)
	{
		AreaName house = doorPlate.GetTargetHouse(cell.Index);
		parentPanel.ChangeArea(house);
	}

	public void OpenHouseInfo(int index)
	{
		parentPanel.HouseInfo(index);
	}
}
