/*
 * One row of the house list. It shows the resident's long name, or a vacant-house text, and the
 * area name of the house at this row's index on the parent panel's door plate. The info button
 * reads house info for an occupied house. It reads a moving text for a vacant house whose area
 * type is not one of the listed types, and otherwise its label's parent object is hidden. Clicks
 * reach HouseListPanel only while buttons are enabled.
 */
using UnityEngine;

public class HouseListCell : AbstractListCell
{
	public int Index
	{
		get
		{
			return index;
		}
	}

	public UILabel NameLabel;
	public UILabel AreaNameLabel;
	public UIButton InfoButton;

	private HouseListPanel parentPanel;
	private int index;

	public void Initialize(HouseListPanel parentPanel,HumanData humanData,int index = 0)
	{
		this.parentPanel = parentPanel;
		this.index = index;

		//氏名
		if(NameLabel != null)
		{
			if (humanData != null)
			{
				NameLabel.text = humanData.AutoNameLong;
			}
			else
			{
				NameLabel.text = SystemText.VacantHouse.GetText();
			}
		}

		bool isMoving = false;

		//エリア名
		if (AreaNameLabel != null)
		{
			// Reads the door plate through parentPanel, so the panel passed in must already hold
			// its DoorPlatePanel.
			AreaName home = parentPanel.DoorPlate.GetTargetHouse(index);

			if (home.IsEnable())
			{
				AreaNameLabel.text = AreaData.GetAreaName(home);

				switch (AreaData.GetAreaType(home))
				{
					case AreaData.AreaType.King:
					case AreaData.AreaType.Knight:
					case AreaData.AreaType.Striker:
					case AreaData.AreaType.Magic:
					case AreaData.AreaType.Tavern:
					case AreaData.AreaType.Miko:
					case AreaData.AreaType.Priest:
						break;
					default:
						isMoving = true;
						break;
				}
			}
			else
			{
				AreaNameLabel.text = null;
			}
		}


		//お家日誌ボタンの表示
		if (InfoButton != null)
		{
            UILabel label = InfoButton.GetComponentInChildren<UILabel>();
			if (label != null)
			{
				if (humanData != null)
				{
					label.text = SystemText.HouseInfo.GetText();
				}
				else if (isMoving)
				{
					label.text = SystemText.Moving.GetText();
				}
				else
				{
					label.transform.parent.gameObject.SetActive(false);
				}
			}
		}
	}

	public void GoButtonClick()
	{
		if(isEnableButtons)
		{
			OnClick();
			parentPanel.SelectCell(this);
		}
	}

	public void InfoButtonClick()
	{
		if(isEnableButtons)
		{
			playSE("se_ok");
			parentPanel.OpenHouseInfo(index);
		}
	}
}
