/*
 * Fills one farm plate row with the address and the owner's home, hidden when empty. A null or
 * empty owner name is shown as the empty-slot text.
 */
using UnityEngine;

public class FarmPlateListCell : AbstractListCell
{
	public UILabel AddressLabel;

	public UILabel OwnerNameLabel;

	public UILabel OwnerHomeLabel;

	public void Initialize(FarmPlateListPanel parentPanel, FarmData.FarmPlate plate)
	{
		if (null != AddressLabel)
		{
			AddressLabel.text = plate.Address;
		}
		if (null != OwnerNameLabel)
		{
			string ownerName = plate.OwnerName;
			OwnerNameLabel.text = (string.IsNullOrEmpty(ownerName) ? SystemTextExt.GetText(SystemText.CharacterSlotEmpty) : plate.OwnerName);
		}
		if (null != OwnerHomeLabel)
		{
			OwnerHomeLabel.text = plate.OwnerHome;
			OwnerHomeLabel.gameObject.SetActive(!string.IsNullOrEmpty(plate.OwnerHome));
		}
	}
}
