/*
 * Shows an enchant item and, on decision, passes it to the caller's delegate before closing.
 * EnchantChangeListPanel uses this panel to remove an equipped stack.
 */
using UnityEngine;

[RequireComponent(typeof(ItemInfoDrawer))]
public class EnchantRemoveConfirmPanel : AbstractPanel {

	public delegate void DecisionDelegate(ItemData item);
	protected DecisionDelegate decisionDelegate = null;

	private ItemData removeItem;

	public void Initialize(ItemData removeItem, DecisionDelegate decisionDelegate) {
		base.initialize();
		this.removeItem = removeItem;
		this.decisionDelegate = decisionDelegate;

		ItemInfoDrawer infoDrawer = GetComponent<ItemInfoDrawer>();
		if (infoDrawer != null) {
			infoDrawer.Initialize(removeItem);
		}
	}

	public void DecisionButtonClick() {
		playSE("se_ok");
		if (decisionDelegate != null) {
			decisionDelegate(removeItem);
			// Cleared after the call so a repeated click cannot run the removal twice.
			decisionDelegate = null;
		}
		Close();
	}
}
