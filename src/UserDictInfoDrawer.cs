/*
 * Shows one entry of the user's discovery dictionary: it fills the inherited item display from the
 * entry's item Id with a count of 1, then sets the discoverer name and registration date labels.
 * The entry is kept so Dict returns the one last passed to Initialize.
 */
using UnityEngine;

public class UserDictInfoDrawer : ItemInfoDrawer
{
	public UILabel DiscoveryNameLabel;
	public UILabel DiscoveryDateLabel;

	private UserDict dict;
	public UserDict Dict
	{
		get
		{
			return this.dict;
		}
	}

	public void Initialize(UserDict dict)
	{
		this.dict = dict;

		// A count of 1 is given because the entry has no count of its own; the base drawer only
		// needs the Id to find the item.
		this.Initialize(new ItemData(dict.ItemId, 1));

		if (this.DiscoveryNameLabel != null)
		{
			this.DiscoveryNameLabel.text = string.Format(SystemTextExt.GetText(SystemText.Discoverer), dict.Name);
		}

		if (this.DiscoveryDateLabel != null)
		{
			// The find date's YearDayString fills the registration date format.
			this.DiscoveryDateLabel.text = string.Format(SystemTextExt.GetText(SystemText.RegistrationDate), dict.FindDate.YearDayString);
		}
	}
}
