/*
 * First step of weapon fusion. It lists the player's weapons below max level, minus the one
 * picked, and shows the pick in SelectedWeaponInfo, which the parent fusion panel reads as the
 * base weapon. The decision button is enabled each frame only while a weapon is picked.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class WeaponFusionBaseSelectPanel : WeaponListPanel {
  public WeaponInfoDrawer SelectedWeaponInfo;

  public WeaponFusionPanel ParentPanel;

  public UIButton DecisionButton;
  private bool isActiveDecisionButton { get { return SelectedWeaponInfo.Data.IsExist; } }

  protected override void initialize () {
    SelectedWeaponInfo.Initialize(WeaponData.None);

    changeTab(WeaponAttribute.Slash, false);

    IsInitializedDepth = true;
    base.initialize();
    createCellList();
  }

  protected override void addMaskCollider () {
  }

  /// <summary>
  /// Builds the list on first enable and refreshes it on later ones, such as when returning here
  /// after a fusion.
  /// </summary>
  void OnEnable () {
    if (!isInitialize) initialize();
    else RefleshCellList();
  }

  protected override List<WeaponData> getWeaponList () {
    var list = base.getWeaponList();
    if (list != null && list.Count > 0) {
      if (SelectedWeaponInfo.Data.IsExist) {
        var find = list.Find(f => f.WeaponId == SelectedWeaponInfo.Data.WeaponId);
        if (find.IsExist) list.Remove(find);
      }
      // Weapons whose Level has reached LevelMax are left out.
      list.RemoveAll(f => f.Level >= f.LevelMax);
      list.Sort((x, y) => (int)(x.WeaponId - y.WeaponId));

      return list;
    }

    return null;
  }

  void Update () {
    NGUIUtility.UIButtonSetEnabled(DecisionButton, isActiveDecisionButton);
  }

  public override void SelectCell (WeaponListCell cell) {
    var oldWeapon = SelectedWeaponInfo.Data;
    var weapon = cell.Data;
    SelectedWeaponInfo.Initialize(weapon);
    if (weapon.IsExist && oldWeapon.IsExist && weapon.Attribute == oldWeapon.Attribute) {
      cell.Initialize(this, oldWeapon);
    }
    else {
      RefleshCellList();
    }

    // Changing the base returns every chosen material to the item list through the parent.
    if (ParentPanel != null) ParentPanel.ClearSelectedList();
  }

  public void BackButtonClick () {
    playSE("se_cancel");
    ParentPanel.ChangePrevState();
  }

  public void DecisionButtonClick () {
    if (isActiveDecisionButton) {
      playSE("se_ok");
      ParentPanel.ChangeNextState();
      WorldData.TutorialInfo.Panel(WorldData.PlayerData, TutorialData.ID.SelectShard, single: true);
    }
  }
}
