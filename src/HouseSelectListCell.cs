/*
 * A row offering one house: it shows the given message and the house's area name, and keeps the
 * house so the parent panel can read it back through House when the row is clicked.
 */
using UnityEngine;

public class HouseSelectListCell : AbstractListCell
{
	public UILabel MessageLabel;
	public UILabel HouseNameLabel;

	private HouseSelectListPanel parentPanel;
	private AreaName house;

	public AreaName House
	{
		get
		{
			return house;
		}
	}

	public void Initialize(HouseSelectListPanel parentPanel, AreaName house, string message)
	{
		this.parentPanel = parentPanel;
		this.house = house;

		if(MessageLabel != null)
		{
			MessageLabel.text = message;
		}

		if(HouseNameLabel != null)
		{
			HouseNameLabel.text = AreaData.GetAreaName(house);
		}
	}

	public override void OnClick()
	{
		base.OnClick();
		parentPanel.SelectCell(this);
	}
}
