/*
 * Lets a character pick a new home from a list of houses and reports the choice through a
 * FinishDelegate. Each cell is labelled as my current home, the partner's current home or a new
 * house, checked in that order. All animals are paused with PauseMode.Etc while the panel is open
 * and resumed in Close, before the delegate runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class HouseSelectListPanel : AbstractListPanel
{
	public UILabel MessageLabel;

	private HumanData myData;
	private HumanData partnerData;
	private List<AreaName> newHouses;
	private AreaName selectedHouse;
	protected FinishDelegate finishDelegate;

	public void Initialize(List<AreaName> newHouses, FinishDelegate finishDelegate,string message,HumanData me,HumanData partner = null)
	{
		//空き家に入居スチルを見に行くと画面左上に空き家に入居するで左上方移動アニメーションが発生するため止める（予防）
		WorldData.PauseAllAnimals(WorldData.PauseMode.Etc);

		if (MessageLabel != null)
		{
			MessageLabel.text = message;
		}

		myData = me;
		partnerData = partner;
		this.newHouses = newHouses;
		this.finishDelegate = finishDelegate;

		string title = SystemText.TitleHouseSelect.GetText();
		addCommonParts(title, true, true);

		base.initialize();

		createCellList();
	}


	protected override void createCellList()
	{
		// newHouses must not be null here; an empty list simply gives no cells.
		foreach (var house in newHouses)
		{
			GameObject cell = createCell();
			if (cell != null)
			{
				HouseSelectListCell listCell = cell.GetComponent<HouseSelectListCell>();
				if (listCell != null)
				{
					string houseMessage;
					if(myData != null&&house.IsEqual(myData.HomeArea))
					{
						houseMessage = SystemText.MyCurrentHouse.GetText();
					}
					else if(partnerData != null&&house.IsEqual(partnerData.HomeArea))
					{
						houseMessage = SystemText.PartnerCurrentHouse.GetText();
					}
					else
					{
						houseMessage = SystemText.NewHouse.GetText();
					}
					listCell.Initialize(this, house, houseMessage);
				}
			}
		}
	}

	public void SelectCell(HouseSelectListCell cell)
	{
		selectedHouse = cell.House;

		Close();
	}

    public override void Close()
	{
		//スチルは閉じた後に表示できる
		WorldData.ResumeAllAnimals(WorldData.PauseMode.Etc);
		
		if(finishDelegate != null)
		{
			// If no cell was chosen, this passes whatever selectedHouse still holds, because only
			// SelectCell sets it.
			finishDelegate(selectedHouse);
		}
		base.Close();
	}

	public delegate void FinishDelegate(AreaName newHome);
}
