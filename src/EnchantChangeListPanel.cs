/*
 * Edits the enchants equipped in a saved slot, when slotNo is above zero, or on a target animal.
 * oldData holds the stored set and newData a working copy. Equipping moves one item from the local
 * itemList into newData, and only DecisionButtonClick charges the real bag, through updateBag.
 * isUpdate compares the sets and item counts, which drives the Decision and Close buttons. Raising
 * the equip limit instead consumes an item and saves at once.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnchantChangeListPanel : ItemListPanel {
	public UIButton DecisionButton;
	public UIButton CloseButton;

	private AnimalData target;
	private int slotNo;

	private EnchantData oldData;
	private EnchantData newData;

	public EnchantEquipCell[] EquipCells = new EnchantEquipCell[5];

	/// <summary>
	/// Slot numbers start at 1; the default 0 means the target animal is edited.
	/// </summary>
	bool isUseSlot {get{return slotNo > 0;}}

	protected override List<ItemData> getItemList() {
		List<ItemData> list = new List<ItemData>();
		list.AddRange(itemList);
		list.Sort((x,y) => (int)(x.Id - y.Id));
		return list;
	}

	public bool IsEquip(uint itemId) {
		return (newData != null && newData.IsEquip(itemId));
	}

	/// <summary>
	/// True when the working set differs from the saved one, or when any enchant's count in
	/// itemList differs from the bag.
	/// </summary>
	bool isUpdate {
		get {
			if (newData != null && oldData != null) {
				if (!newData.IsEqual(oldData)) {
					return true;
				}
				foreach (ItemData item in originalItemList) {
					if (item.Count != countItem(item.Id)) {
						return true;
					}
				}
			}
			return false;
		}
	}
	/// <summary>
	/// Re-read from the bag on every access, so it reflects only what was really spent.
	/// </summary>
	List<ItemData> originalItemList {
		get { return playerData.FindBagItemList((ItemData f) => {return f.IsEnchant;}); }
	}

	public void Initialize(AnimalData target, int slotNo = 0, CloseDelegate closeDelegate = null) {
		this.target = target;
		this.slotNo = slotNo;

		if (isUseSlot) {
			oldData = WorldData.SaveData.GetSlotEnchant(slotNo);
		}
		else if (target != null) {
			oldData = target.Enchant;
		}
		else {
			// With neither a slot nor a target there is nothing to edit, and the list is never
			// initialized.
			return;
		}
		newData = new EnchantData(oldData);
		
		setNoCellLabelText(SystemText.ItemListNoCell.GetText());
		Initialize(originalItemList
				   , SystemText.EnchantChangeListTitle.GetText()
				   , SystemText.EnchantChangeListMessage.GetText()
				   , closeDelegate);

		refleshEquipCells();
	}

	public override void RefleshCellList() {
		base.RefleshCellList();
		refleshEquipCells();
	}
	public override void Close() {
		base.Close();
	}
	public override void CloseButtonClick() {
		if (isUpdate) {
			playSE("se_ok");
			// With pending changes this button revokes them: the working set and item list are
			// reset from saved data and the bag, and the panel stays open.
			newData.Copy(oldData);
			itemList = originalItemList;
			RefleshCellList();
		}
		else {
			base.CloseButtonClick();
		}
	}

	public override void SelectCell(ItemListCell selectCell) {
		base.SelectCell(selectCell);

		EnchantChangeListCell cell = selectCell as EnchantChangeListCell;
		if (cell != null) {
			ItemData item = selectCell.Item;
			if (IsCanEquipItem(item.Id)) {
				// An equipped enchant is stacked unless its stack limit is reached. A new one
				// needs a free slot, otherwise a limit increase is offered.
				if (newData.IsEquip(item.Id)) {
					if (!newData.IsLimitStackEquip(item.Id, 1)) {
						Root.AddItemUseConfirmPanel(item
													, equipItem
													, SystemText.EnchantAddConfirm.GetText()
													, SystemText.Yes.GetText()
													, SystemText.No.GetText());
					}
					else {
						Root.AddItemUseConfirmPanel(item
													, null
													, SystemText.EnchantAddLimitError.GetText());	
					}
				}
				else {
					if (!newData.IsLimitEquip) {
						Root.AddItemUseConfirmPanel(item
													, equipItem
													, SystemText.EnchantEquipConfirm.GetText()
													, SystemText.Yes.GetText()
													, SystemText.No.GetText());
					}
					else {
						addLimitConfirm();
					}
				}
			}
			else {
				Root.AddItemUseConfirmPanel(item
											, null
											, SystemText.EnchantNotEquipError.GetText());
			}
		}
	}
	public bool IsCanEquipItem(uint itemId) {
		MasterItem masterItem = Master.GetItemRecord(itemId);
		if (masterItem != null && masterItem.IsEnchant) {
			// Slots accept only Adult-flagged items. Otherwise the target animal decides, so
			// target must exist in that mode.
			if (isUseSlot) {
				return masterItem.TestFlag(MasterItem.Flags.Adult);
			}
			return target.TestItemFlag(masterItem);
		}
		return false;
	}
	private bool isEquipItem(uint itemId, int count) {
		if (count > 0) {
			if (newData.IsEquip(itemId)) {
				if (!newData.IsLimitStackEquip(itemId, count)) {
					return true;
				}
			}
			else {
				if (!newData.IsLimitEquip) {
					return true;
				}
			}
		}
		return false;
	}
	private void equipItem(ItemData item) {
		if (isEquipItem(item.Id, 1)) {
			newData.AddEquip(item.Id, 1);
			// The item leaves only the local list; updateBag charges the bag later.
			addItem(item.Id, -1);
			RefleshCellList();
		}
	}

	public void SelectEquipCell(EnchantEquipCell cell) {
		if (cell != null) {
			if (cell.IsAddLimit) {
				addLimitConfirm();
			}
			else if (cell.Item.IsExist) {
				Root.AddEnchantRemoveConfirmPanel(cell.Item, removeEquip);
			}
		}
	}
	private void removeEquip(ItemData item) {
		newData.AddEquip(item.Id, -item.Count);
		RefleshCellList();
	}

	private void addLimitConfirm() {
		if (newData.IsAddLimitEquip) {
			// The message shows item 4900's name and bag count. With none owned, the second button
			// opens the shop instead of using one.
			ItemData addLimitItem = new ItemData(4900, playerData.CountItem(4900));
			string message = string.Format(SystemText.EnchantAddLimitConfirm.GetText(), addLimitItem.Name, addLimitItem.Count);
			if (addLimitItem.Count > 0) {
				Root.AddAlertPanel(AbstractRoot.AlertType.Normal
					, message
					, new AlertPanel.ButtonParam[]{
					new AlertPanel.ButtonParam(SystemText.Close.GetText(), gameObject, "alertCloseButtonClick", true, AtlasImage.button_foot_green), 
					new AlertPanel.ButtonParam(SystemText.Use.GetText(), gameObject, "addLimitUseButtonClick", true, AtlasImage.button_foot_green)
				});
			}
			else {
				Root.AddAlertPanel(AbstractRoot.AlertType.Normal
					, message
					, new AlertPanel.ButtonParam[]{
					new AlertPanel.ButtonParam(SystemText.Close.GetText(), gameObject, "alertCloseButtonClick", true, AtlasImage.button_foot_green), 
					new AlertPanel.ButtonParam(SystemText.Shop.GetText(), gameObject, "addLimitShopButtonClick", true, AtlasImage.button_foot_red)
				});
			}
		}
		else {
			string message = SystemText.EnchantEquipLimitError.GetText();
			Root.AddAlertPanel(AbstractRoot.AlertType.Normal
				, message
				, new AlertPanel.ButtonParam[]{
				new AlertPanel.ButtonParam(SystemText.OK.GetText(), gameObject, "alertCloseButtonClick", true, AtlasImage.button_foot_green)
			});
		}
	}
	private void addLimitShopButtonClick() {
		playSE("se_ok");
		Root.AddShopPanel(118
						  , null);
	}
	private void addLimitUseButtonClick() {
		playSE("se_ok");
		// Both copies get the increase so it is not seen as a pending change, and the saved data
		// is written immediately.
		oldData.AddLimitEquip(1);
		newData.AddLimitEquip(1);
		setEnchant(oldData);
		save();
		playerData.AddItem(4900, -1, true);

		refleshEquipCells();
	}

	public void DecisionButtonClick() {
		playSE("se_ok");
		if (isUpdate) {
			updateBag();
			setEnchant(newData);
			save();
		}
		Close();
	}
	private void updateBag() {
		foreach (ItemData item in originalItemList) {
			uint itemId = item.Id;
			int count;
			ItemData current = itemList.Find((f) => {return f.Id == itemId;});
			// The bag loses what itemList no longer holds. For example, 3 in the bag and 1 left in
			// the list removes 2; an item absent from the list removes all.
			if (current.IsExist) {
				count = item.Count - current.Count;
			}
			else {
				count = item.Count;
			}
			if (count > 0) {
				playerData.AddItem(itemId, -count, true);
			}
		}
	}
	private void setEnchant(EnchantData ed) {
		if (isUseSlot) {
			WorldData.SaveData.SetSlotEnchant(slotNo, ed);
		}
		else if (target != null) {
			target.SetEnchant(ed);
		}
	}
	private void save() {
		// Slot edits and non-player targets call SetDisableSimleSavePC before saving.
		if (isUseSlot || (target != null && !target.IsPlayer)) {
			WorldData.SetDisableSimleSavePC();
		}
		WorldData.SavePC();
	}

	private void refleshEquipCells() {
		if (EquipCells != null) {
			List<ItemData> equips = newData.Equips;
			for (int i = 0 ; i < EquipCells.Length ; ++i) {
				EnchantEquipCell cell = EquipCells[i];
				if (cell != null) {
					// Cells up to and including LimitEquip are shown, and the cell at LimitEquip
					// is the add-limit cell. For example, LimitEquip 2 gives equip cells 0 and 1,
					// the add cell at 2, and hides 3 and 4.
					bool isActive = (i <= newData.LimitEquip);
					cell.gameObject.SetActive(isActive);
					if (isActive) {
						ItemData item = (i < equips.Count) ? equips[i] : ItemData.None;
						cell.Initialize(this, item, i == newData.LimitEquip);
					}
				}
			}
		}

		bool isUpdate_ = isUpdate;
		if (DecisionButton != null) {
			// Decision is enabled only with pending changes; the close button then reads Revoke
			// instead of Back.
			DecisionButton.isEnabled = isUpdate_;
		}
		if (CloseButton != null) {
			UILabel label = CloseButton.GetComponentInChildren<UILabel>();
			if (label != null) {
				if (isUpdate_) {
					label.text = SystemText.Revoke.GetText();
					CloseButton.isEnabled = true;
				}
				else {
					label.text = SystemText.Back.GetText();
				}
			}
		}
	}
}
