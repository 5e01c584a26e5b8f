/*
 * Second fusion step. It lists the player's powerup items and moves chosen amounts into
 * SelectedItemListPanel, which supplies the experience and cost totals the parent fusion panel
 * reads. The local items list is a working copy whose counts drop as items are chosen and rise as
 * they are removed, and each change refreshes the cost, experience and level labels.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class WeaponFusionItemSelectPanel : ItemListPanel {
  public WeaponFusionPanel ParentPanel;

  public WeaponData SelectedWeapon { get { return ParentPanel.SelectedWeapon; } }
  public List<ItemData> SelectedItems { get { return SelectedItemListPanel.SelectedItems; } }

  public WeaponInfoDrawer SelectedWeaponInfo;
  public WeaponFusionSelectedItemPanel SelectedItemListPanel;
  public int RarityBonusExp { get { return SelectedItemListPanel.RarityBonusExp; } }
  public int TotalGetExp { get { return SelectedItemListPanel.TotalGetExp; } }
  public int TotalCost { get { return SelectedItemListPanel.TotalCost; } }

  public UIButton DecisionButton;
  private bool isActiveDecisionButton { get { return SelectedItems.Count > 0; } }

  /// <summary>
  /// Bag items of type Powerup, loaded once in initialize; the counts here exclude what is already
  /// chosen.
  /// </summary>
  private List<ItemData> items;


  public UILabel CostLabel;
  private const string costFormat = "{0}→{1}";

  public UILabel ExpLabel;
  public UILabel LevelLabel;
  private const string levelFormat = "{0}→{1}";

  void Update () {
    NGUIUtility.UIButtonSetEnabled(DecisionButton, isActiveDecisionButton);
  }

  void OnEnable () {
    if (!isInitialize) initialize();
    else {
      RefleshCellList();
      SelectedItemListPanel.RefleshCellList();
    }

    SelectedWeaponInfo.Initialize(SelectedWeapon);
  }

  protected override void initialize () {
    IsInitializedDepth = true;
    setNoCellLabelText(SystemText.MaterialListNoCell.GetText());
    base.initialize();

    items = WorldData.PlayerData.FindBagItemList(f => f.Type == ItemType.Powerup);

    createCellList();
  }

  protected override void addMaskCollider () {}

  protected override List<ItemData> getItemList () {
    // Sorting on every read puts entries that add and remove re-append at the end back into id
    // order.
    items.Sort((x, y) => (int)(x.Id - y.Id));
    return items;
  }

  protected override void createCellList () {
    base.createCellList();
    updateLabel();
  }

  private void updateLabel () {
    if (CostLabel != null) {
      CostLabel.text = string.Format(costFormat, ParentPanel.BeforeMoney, ParentPanel.AfterMoney);
    }

    if (ExpLabel != null) {
      ExpLabel.text = string.Format(SystemText.WeaponFusionExpFormat.GetText(), ParentPanel.BeforeExp, ParentPanel.AfterExp, ParentPanel.RarityBonusExp);
    }
    if (LevelLabel != null) {
      LevelLabel.text = string.Format(levelFormat, ParentPanel.BeforeLevel, ParentPanel.AfterLevel);
      LevelLabel.color = ParentPanel.IsAfterLevelMax ? AbstractRoot.WarningTextColor : AbstractRoot.DefaultTextColor;
    }
  }

  public void AddButtonClick (ItemListCell selectCell) {
    // Nothing is added once the chosen materials already bring the weapon to max level.
    if (!ParentPanel.IsAfterLevelMax) {
      // Kept so addSelectItem can redraw this cell after the input panel returns.
      this.selectCell = selectCell;
      // Premium players holding more than one get a count input; everyone else adds one item per
      // click.
      if (PremiumData.IsPremium && selectCell.Item.Count > 1) {
        var item = items.Find(f => f.Id == selectCell.Item.Id);
        if (item.IsExist) {
          int mExp = item.Item.GetPowerupTotalExp(1, SelectedWeapon.Rarity);
          int rem = ParentPanel.RamainLevelMaxExp;
          if (mExp > 0 && rem > 0) {
            // UnityUtility.Range gets 0, the owned count and the number of items needed to reach
            // max level, rounded up: 250 remaining experience at 100 per item gives 3. The result
            // is handed to the count input panel.
            int range = UnityUtility.Range(0, item.Count, Mathf.CeilToInt((float)rem / (float)mExp));
            Root.AddNumInputPanel(NumInputPanel.Mode.WeaponFusion, 0, 0, range, finishDelegate: inputFinished);
          }
        }
      }
      else {
        addSelectItem(new ItemData(selectItem.Id, 1));
      }
    }
  }

  private void inputFinished (int num) {
    addSelectItem(new ItemData(selectItem.Id, num));
  }

  private void addSelectItem (ItemData selectItem) {
    if (selectItem.IsExist && selectItem.Count > 0) {
      var addItem = new ItemData(selectItem.Id, selectItem.Count);
      var result = SelectedItemListPanel.AddItem(addItem);

      if (result) {
        uint itemId = addItem.Id;
        var item = items.Find(f => f.Id == itemId);
        if (item.IsExist) {
          items.RemoveAll(f => f.Id == itemId);

          // Example: with 5 owned and 2 chosen, the entry is replaced by one of 3 and only this
          // cell is redrawn; choosing all 5 drops the entry and rebuilds the list.
          int remCount = item.Count - selectItem.Count;
          if (remCount > 0) {
            item = new ItemData(itemId, remCount);
            items.Add(item);
            selectCell.Initialize(this, item);
            updateLabel();
          }
          else {
            RefleshCellList();
          }
        }
      }
    }
  }

  public void RemoveSelectItem (ItemData removeItem) {
    var result = SelectedItemListPanel.RemoveItem(removeItem);
    if (result) {
      uint itemId = removeItem.Id;
      var item = items.Find(f => f.Id == itemId);
      if (item.IsExist) {
        items.RemoveAll(f => f.Id == itemId);
      }
      // Merges the count back: 3 left plus 2 removed gives one entry of 5; if none were left, the
      // removed count is added as a new entry.
      items.Add(new ItemData(itemId, item.IsExist ? item.Count + removeItem.Count : removeItem.Count));

      RefleshCellList();
    }
  }

  public void ClearSelectedList () {
    if (SelectedItems != null && SelectedItems.Count > 0) {
      // Works on a copy so the loop is unaffected if RemoveSelectItem changes SelectedItems.
      var items = new List<ItemData>();
      foreach (var selectItem in SelectedItems) {
        items.Add(selectItem);
      }
      foreach (var item in items) {
        RemoveSelectItem(item);
      }
    }
  }

  public void BackButtonClick () {
    playSE("se_cancel");
    ParentPanel.ChangePrevState();
  }

  public void DecisionButtonClick () {
    if (isActiveDecisionButton) {
      playSE("se_ok");
      ParentPanel.ChangeNextState();
      WorldData.TutorialInfo.Panel(WorldData.PlayerData, TutorialData.ID.SurePowerup, single: true);
    }
  }
}
