/*
 * Weapon list panel for picking a weapon, with the current pick shown in SelectedWeaponInfo and
 * left out of the list. The decision button either passes the picked id to a caller-supplied
 * delegate or, without one, marks that weapon as equipped in the user's weapons when it isn't
 * already, saving only if anything changed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class WeaponChangeListPanel : WeaponListPanel {
  public delegate void DecisionDelegate (uint weaponId);
  private DecisionDelegate decisionDelegate;

  public WeaponInfoDrawer SelectedWeaponInfo;

  protected WeaponData selectedWeapon {
    get {
      if (SelectedWeaponInfo != null) return SelectedWeaponInfo.Data;
      return WeaponData.None;
    }
  }
  protected uint selectedWeaponId {
    get {
      if (selectedWeapon.IsExist) return selectedWeapon.WeaponId;
      return 0;
    }
  }

  public void Initialize (WeaponData equipWeapon, string title = null, DecisionDelegate decisionDelegate = null, CloseDelegate closeDelegate = null) {
    this.decisionDelegate = decisionDelegate;
    this.closeDelegate = closeDelegate;

    if (SelectedWeaponInfo != null && User.EquippedWeapon.IsExist) {
      SelectedWeaponInfo.Initialize(equipWeapon);
    }

    // Opens on the tab for the picked weapon's attribute, falling back to Slash when nothing is
    // shown.
    changeTab(selectedWeapon.IsExist ? selectedWeapon.Attribute : WeaponAttribute.Slash, false);
    addCommonParts(title, true, true);
    setNoCellLabelText(SystemText.ListNoCell.GetText());

    base.initialize();
    createCellList();
  }

  protected override void addMaskCollider () {
    addMaskColliderClear(null);
  }

  protected override List<WeaponData> getWeaponList () {
    var list = base.getWeaponList();
    if (list != null && list.Count > 0) {
      // An id of 0 means nothing is picked, so no entry is removed.
      if (selectedWeaponId > 0) {
        var find = list.Find(f => f.WeaponId == selectedWeaponId);
        if (find.IsExist) list.Remove(find);
      }
      return list;
    }

    return null;
  }

  protected WeaponListCell selectedCell;
  public override void SelectCell (WeaponListCell cell) {
    selectedCell = cell;

    var oldWeapon = selectedWeapon;
    var weapon = cell.Data;
    SelectedWeaponInfo.Initialize(weapon);
    // With both weapons present and of the same attribute, the clicked cell is redrawn with the
    // previous pick, swapping the two in place; otherwise the whole list is rebuilt.
    if (weapon.IsExist && oldWeapon.IsExist && weapon.Attribute == oldWeapon.Attribute) {
      cell.Initialize(this, oldWeapon);
    }
    else {
      RefleshCellList();
    }
  }

  public void DecisionButtonClick () {
    playSE("se_ok");

    if (decisionDelegate != null) {
      decisionDelegate(selectedWeaponId);
      // The delegate fires at most once; it is cleared right after the call.
      decisionDelegate = null;
    } else {
      bool isSameWeapon = User.EquippedWeapon.IsExist && User.EquippedWeapon.WeaponId == selectedWeaponId;
      if (!isSameWeapon) {
        bool isChanged = false;
        // Sets IsEquipped only on weapons whose id matches the pick and clears it on the rest,
        // storing each changed element back into the list; saving runs only when some flag
        // changed.
        for (int i = 0; i < User.Weapon.Count; ++i) {
          bool isEnable = User.Weapon[i].WeaponId == selectedWeaponId;
          if (User.Weapon[i].IsEquipped != isEnable) {
            var weapon = User.Weapon[i];
            weapon.SetEquipped(isEnable);
            User.Weapon[i] = weapon;
            isChanged = true;
          }
        }
        if (isChanged) {
          UserWeaponWriteRequest.SaveWeapon();
          WorldData.SavePC(false, true);
        }
      }
    }

    Close();
  }
}
