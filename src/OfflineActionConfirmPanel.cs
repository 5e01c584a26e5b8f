/*
 * Confirmation panel for an offline action: it draws the action's details through the
 * OfflineActionInfoDrawer on the same GameObject and passes the info to decisionDelegate when
 * confirmed.
 */
using UnityEngine;

[RequireComponent(typeof(OfflineActionInfoDrawer))]
public class OfflineActionConfirmPanel : AbstractPanel
{
	public delegate void DecisionDelegate(OfflineData.OfflineInfo info);
	protected DecisionDelegate decisionDelegate = null;

	public UIButton DecisionButton;

	private OfflineData.OfflineInfo info = null;

	public void Initialize(OfflineData.OfflineInfo info, DecisionDelegate decisionDelegate)
	{
		base.initialize();

		this.info = info;
		this.decisionDelegate = decisionDelegate;

		OfflineActionInfoDrawer drawer = this.GetComponent<OfflineActionInfoDrawer>();
		if(drawer != null)
		{
			drawer.Initialize(info);
		}


		// The decision button is enabled only when info.IsBuy is true.
		if(this.DecisionButton != null) { this.DecisionButton.isEnabled = info.IsBuy; }
	}

	//----------------------------------------------

	public void DecisionButtonClick()
	{
		this.playSE("se_ok");

		if(decisionDelegate != null) {
			decisionDelegate(info);
			// Clearing the delegate makes it fire at most once, even if the button is pressed
			// again before the panel closes.
			decisionDelegate = null;
		}

		this.Close();
	}
}
