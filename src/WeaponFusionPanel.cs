/*
 * Runs the weapon fusion flow over three child panels: picking a base weapon, picking material
 * items, then confirming. It derives before and after experience, level, power, defense and money
 * from the base weapon and the chosen items. Each fusion is applied to the user's weapon list at
 * once, while spent money and used items are kept locally until Close writes them and starts a
 * server save.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class WeaponFusionPanel : AbstractPanel {
  /// <summary>
  /// The base weapon lives only in the base select panel's info view; setting it redraws that view.
  /// </summary>
  public WeaponData SelectedWeapon {
    get { return BaseSelectPanel.SelectedWeaponInfo.Data; }
    set { BaseSelectPanel.SelectedWeaponInfo.Initialize(value); }
  }
  public List<ItemData> SelectedItems { get { return ItemSelectPanel.SelectedItems; } }
  public int RarityBonusExp { get { return ItemSelectPanel.RarityBonusExp; } }
  public int TotalGetExp { get { return ItemSelectPanel.TotalGetExp; } }
  public int TotalCost { get { return ItemSelectPanel.TotalCost; } }

  public int BeforeExp { get { return SelectedWeapon.IsExist ? SelectedWeapon.Exp : 0; } }
  public int AfterExp { get { return BeforeExp + TotalGetExp; } }
  public int BeforeLevel { get { return SelectedWeapon.IsExist ? SelectedWeapon.Level : 0; } }
  public int AfterLevel { get { return SelectedWeapon.IsExist ? SelectedWeapon.GetLevel(AfterExp) : 0; } }
  public int BeforePower { get { return SelectedWeapon.IsExist ? SelectedWeapon.Power : 0; } }
  public int AfterPower { get { return SelectedWeapon.IsExist ? SelectedWeapon.GetPowerFromLevel(AfterLevel) : 0; } }
  public int BeforeDefense { get { return SelectedWeapon.IsExist ? SelectedWeapon.Defense : 0; } }
  public int AfterDefense { get { return SelectedWeapon.IsExist ? SelectedWeapon.GetDefenseFromLevel(AfterLevel) : 0; } }
  public int BeforeMoney { get { return money; } }
  /// <summary>
  /// Example: 1000 money and a cost of 1200 give -200, so IsPossibleFusion is false.
  /// </summary>
  public int AfterMoney { get { return BeforeMoney - TotalCost; } }
  public bool IsPossibleFusion { get { return AfterMoney >= 0; } }
  public bool IsLevelUp { get { return BeforeLevel < AfterLevel; } }
  public bool IsAfterLevelMax { get { return SelectedWeapon.IsExist && SelectedWeapon.LevelMax == AfterLevel; } }
  /// <summary>
  /// Experience still missing before max: ExpMax minus AfterExp, or 0 with no base weapon or when
  /// max level is reached.
  /// </summary>
  public int RamainLevelMaxExp { get { return !SelectedWeapon.IsExist || IsAfterLevelMax ? 0 : SelectedWeapon.ExpMax - AfterExp; } }

  public enum State {
    BaseSelect = 0,
    ItemSelect,
    Confirm,
  }
  private State currentState;

  public WeaponFusionBaseSelectPanel BaseSelectPanel;
  public WeaponFusionItemSelectPanel ItemSelectPanel;
  public WeaponFusionConfirmPanel ConfirmPanel;

  private List<ItemData> usedItems;
  /// <summary>
  /// Money snapshot taken in Initialize; fusions lower it here, and saveFusion writes it to the
  /// player.
  /// </summary>
  private int money;

  public void Initialize () {
    base.initialize();
    WorldData.PauseAllAnimals(WorldData.PauseMode.Equip);

    addCommonParts(SystemText.WeaponFusion.GetText(), true, true);

    changeState(State.BaseSelect);

    money = playerData.Money;

    usedItems = new List<ItemData>();

    WorldData.TutorialInfo.Panel(WorldData.PlayerData, TutorialData.ID.FirstPowerUp, single: true);
  }

  public override void Close () {
    WorldData.ResumeAllAnimals(WorldData.PauseMode.Equip);
    saveFusion();
    base.Close();
  }

  public void ChangePrevState () {
    // Going back from BaseSelect falls below the first state, which closes the panel.
    if (!changeState(currentState - 1)) {
      Close();
    }
  }

  public void ChangeNextState () {
    changeState(currentState + 1);
  }

  private bool changeState (State nextState) {
    // Out-of-range states return false and change nothing; this is how ChangeNextState from
    // Confirm is ignored.
    if ((int)nextState >= 0 && (int)nextState < EnumUtility.Length<State>()) {
      switch (nextState) {
      case State.BaseSelect:
        BaseSelectPanel.gameObject.SetActive(true);
        ItemSelectPanel.gameObject.SetActive(false);
        ConfirmPanel.gameObject.SetActive(false);
        break;
      case State.ItemSelect:
        BaseSelectPanel.gameObject.SetActive(false);
        ItemSelectPanel.gameObject.SetActive(true);
        ConfirmPanel.gameObject.SetActive(false);
        break;
      case State.Confirm:
        // Confirm opens over the item panel, which stays active; going back to ItemSelect
        // deactivates only Confirm.
        ConfirmPanel.gameObject.SetActive(true);
        break;
      }

      currentState = nextState;

      return true;
    }

    return false;
  }

  public void Fusion () {
    if (IsPossibleFusion) {
      if (IsLevelUp) playSE("se_weaponlevelup");
      else playSE("se_weaponfinish");
      // The fusion itself runs in effectFinished, after the slide-in effect ends, and checks money
      // again.
      if (IsLevelUp) Root.AddSlideInParticleEffectPanel(AbstractRoot.SlideInParticleEffectType.WeaponLevelUp, effectAnimationFinished, effectFinished);
      else Root.AddSlideInEffectPanel(AbstractRoot.SlideInEffectType.WeaponFusion, effectAnimationFinished, effectFinished);
    }
  }

  private void effectAnimationFinished () {}
  private void effectFinished () {
    fusion();
  }

  private bool isFusion { get { return usedItems.Count > 0; } }

  private void fusion () {
    if (IsPossibleFusion) {
      for (int i = 0; i < User.Weapon.Count; ++i) {
        if (User.Weapon[i].WeaponId == SelectedWeapon.WeaponId) {
          var weapon = User.Weapon[i];
          bool isMax = weapon.AddExp(TotalGetExp);
          User.Weapon[i] = weapon;

          if (isMax) WorldData.Achievement.SetComplete(AchievementData.Kind.WeaponLv_Max);
          break;
        }
      }
      // Clearing the base and returning to BaseSelect starts a new round, while used items pile up
      // for the save.
      SelectedWeapon = WeaponData.None;
      money = AfterMoney;
      usedItems.AddRange(SelectedItems);
      SelectedItems.Clear();

      WorldData.Achievement.UpdateCount(AchievementData.Condition.Smith, 1);

      changeState(State.BaseSelect);
    }
  }

  private void saveFusion () {
    if (isFusion) {
      UserWeaponWriteRequest.SaveWeapon();
      playerData.Money = money;
      foreach (var item in usedItems) {
        playerData.AddItem(item.Id, -item.Count, false);
      }
      // Cleared before saving, so the second Close triggered by a failed save does not write
      // again.
      usedItems.Clear();
      startServerSave();
    }
  }

  public void ClearSelectedList () {
    if (ItemSelectPanel != null) ItemSelectPanel.ClearSelectedList();
  }



  void startServerSave () {
    GameSystem.Instance.StartSaveProc(cbSaveOk, cbSaveNg, true, true);
  }

  void cbSaveOk () {
  }
  void cbSaveNg () {
    Close();
  }
}
