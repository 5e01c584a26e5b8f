/*
 * Fills one row of the enchant change list with equipped state, effect text and signed increase.
 * The row is dimmed when the item cannot be equipped. The parent panel must be an
 * EnchantChangeListPanel.
 */
using UnityEngine;

public class EnchantChangeListCell : ItemListCell {

	public GameObject EquippedMark;

	public UILabel EffectLabel;
	public UILabel IncreaseLabel;

	public UIWidget[] SemiTransWidgets;

	private EnchantChangeListPanel enchantPanel {
		get {return parentPanel as EnchantChangeListPanel;}
	}

	public override void Initialize(ItemListPanel parentPanel, ItemData item) {
		base.Initialize(parentPanel, item);

		if (EquippedMark != null) {
			bool isEquip = enchantPanel.IsEquip(item.Id);
			EquippedMark.SetActive(isEquip);
		}

		if (EffectLabel != null) {
			EffectLabel.text = item.Item.GetEnchantEffectText();
		}
		if (IncreaseLabel != null) {
			string increase = item.Item.EffectValue2.ToString();
			// Zero and positive values get a plus sign, so 5 shows "+5" and 0 "+0"; negatives keep
			// their own minus.
			if (item.Item.EffectValue2 >= 0) {
				increase = "+" + increase;
			}
			IncreaseLabel.text = string.Format(SystemText.EnchantIncreaseFormat.GetText(), increase);
		}

		foreach (UIWidget semiWidget in SemiTransWidgets) {
			if (semiWidget != null) {
				bool isCanEquip = enchantPanel.IsCanEquipItem(item.Id);
				semiWidget.alpha = isCanEquip ? 1f : 0.5f;
			}
		}
	}
}
