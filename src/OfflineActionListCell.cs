/*
 * List cell that holds one offline entry, passes it to the required drawer component for display,
 * and on click asks its owning panel to open a confirmation.
 */
using UnityEngine;

[RequireComponent(typeof(OfflineActionInfoDrawer))]
public class OfflineActionListCell : AbstractListCell
{
	public OfflineData.OfflineInfo Info
	{
		get
		{
			return this.info;
		}
	}

	public void Initialize(OfflineActionListPanel parentPanel, OfflineData.OfflineInfo info)
	{
		this.parentPanel = parentPanel;
		this.info = info;
		base.GetComponent<OfflineActionInfoDrawer>().Initialize(info);
	}

	public override void OnClick()
	{
		base.OnClick();
		// The panel ignores this click while a confirmation panel it opened is still held.
		this.parentPanel.SelectCell(this);
	}

	private OfflineActionListPanel parentPanel;

	private OfflineData.OfflineInfo info;
}
