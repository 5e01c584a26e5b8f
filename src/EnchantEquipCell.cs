/*
 * Shows one equip slot of the enchant panel. An equipped enchant gets a green release button, an
 * empty slot reads as none without a button, and the add-limit slot gets a red button and a tip.
 * Clicks go to EnchantChangeListPanel.SelectEquipCell, which uses IsAddLimit and Item to choose
 * between raising the limit and confirming removal.
 */
using UnityEngine;

[RequireComponent(typeof(ItemInfoDrawer))]
public class EnchantEquipCell : AbstractListCell {
	public UIButton Button;
	public UILabel MessageLabel;

	private EnchantChangeListPanel parentPanel;
	private ItemData item;
	private bool isAddLimit;

	public ItemData Item {
		get {return item;}
	}
	public bool IsAddLimit {
		get {return isAddLimit;}
	}

	public void Initialize(EnchantChangeListPanel parentPanel, ItemData item, bool isAddLimit) {
		this.parentPanel = parentPanel;
		this.item = item;
		this.isAddLimit = isAddLimit;

		ItemInfoDrawer infoDrawer = GetComponent<ItemInfoDrawer>();
		if (infoDrawer != null) {
			infoDrawer.Initialize(item);

			if (!isAddLimit && !item.IsExist && infoDrawer.EnchantNameLabel != null) {
				infoDrawer.EnchantNameLabel.text = SystemText.EquipNone.GetText();
			}
		}

		if (Button != null) {
			// Empty slots hide the button since there is nothing to release.
			bool isActive = (isAddLimit || item.IsExist);
			Button.gameObject.SetActive(isActive);
			if (isActive) {
				Button.normalSprite = (!isAddLimit) ? AtlasImage.button_green.GetName() : AtlasImage.button_red.GetName();
				UILabel label = Button.GetComponentInChildren<UILabel>();
				if (label != null) {
					label.text = (!isAddLimit) ? SystemText.Release.GetText() : SystemText.Add.GetText();
				}
			}
		}

		if (MessageLabel != null) {
			MessageLabel.text = (!isAddLimit) ? null : SystemText.EnchantAddLimitTips.GetText();
		}
	}
	public void ButtonClick() {
		playSE("se_ok");
		parentPanel.SelectEquipCell(this);
	}
}
