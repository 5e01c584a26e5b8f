/*
 * Last fusion step. Each time the panel is enabled it fills its labels with before and after
 * values read from the parent fusion panel. Its decision button, enabled each frame only while the
 * player can pay, asks the parent to run the fusion.
 */
using UnityEngine;

public class WeaponFusionConfirmPanel : AbstractPanel {
  public WeaponFusionPanel ParentPanel;
  private WeaponData selectedWeapon { get { return ParentPanel.SelectedWeapon; } }

  public WeaponInfoDrawer SelectedWeaponInfo;
  public UILabel ExpLabel;
  public UILabel LevelLabel;
  public UILabel PowerLabel;
  public UILabel DefenseLabel;
  public UILabel MoneyLabel;

  public UIButton DecisionButton;
  public UILabel MessageLabel;

  void Awake () {
    initialize();
  }

  void Update () {
    NGUIUtility.UIButtonSetEnabled(DecisionButton, ParentPanel.IsPossibleFusion);
  }

  /// <summary>
  /// Values are read on each enable, so they reflect the base weapon and materials chosen just
  /// before.
  /// </summary>
  void OnEnable () {
    SelectedWeaponInfo.Initialize(selectedWeapon);
    
    if (ExpLabel != null) {
      ExpLabel.text = string.Format(SystemText.WeaponFusionExpFormat.GetText(), ParentPanel.BeforeExp, ParentPanel.AfterExp, ParentPanel.RarityBonusExp);
    }
    if (LevelLabel != null) {
      LevelLabel.text = string.Format(SystemText.WeaponFusionLevelFormat.GetText(), ParentPanel.BeforeLevel, ParentPanel.AfterLevel);
      // The level text turns to the warning color when the fusion would bring the weapon exactly
      // to its max level.
      LevelLabel.color = ParentPanel.IsAfterLevelMax ? AbstractRoot.WarningTextColor : AbstractRoot.DefaultTextColor;
    }
    if (PowerLabel != null) {
      PowerLabel.text = string.Format(SystemText.WeaponFusionPowerFormat.GetText(), ParentPanel.BeforePower, ParentPanel.AfterPower);
    }
    if (DefenseLabel != null) {
      DefenseLabel.text = string.Format(SystemText.WeaponFusionDefenseFormat.GetText(), ParentPanel.BeforeDefense, ParentPanel.AfterDefense);
    }
    if (MoneyLabel != null) {
      string beforeMoney = ParentPanel.BeforeMoney.ToString();
      string afterMoney = ParentPanel.AfterMoney.ToString();
      // [-] ends an NGUI color; the after amount gets the warning color when money would go below
      // zero, nested inside the default color that wraps the whole line.
      if (!ParentPanel.IsPossibleFusion) afterMoney = AbstractRoot.WarningTextColorHex + afterMoney + "[-]";
      MoneyLabel.text = AbstractRoot.DefaultTextColorHex + string.Format(SystemText.WeaponFusionMoneyFormat.GetText(), beforeMoney, afterMoney) + "[-]";
    }

    if (MessageLabel != null) {
      // The message shows the confirm text or, when money falls short, a shortage warning.
      if (ParentPanel.IsPossibleFusion) {
        MessageLabel.text = SystemText.WeaponFusionConfirmDescription.GetText();
        MessageLabel.color = AbstractRoot.DefaultTextColor;
      }
      else {
        MessageLabel.text = SystemText.WarningMoneyShortage.GetText();
        MessageLabel.color = AbstractRoot.WarningTextColor;
      }
    }
  }

  protected override void initialize () {
    IsInitializedDepth = true;
    base.initialize();
  }

  public void BackButtonClick () {
    playSE("se_cancel");
    ParentPanel.ChangePrevState();
  }

  public void DecisionButtonClick () {
    ParentPanel.Fusion();
    WorldData.TutorialInfo.Panel(WorldData.PlayerData, TutorialData.ID.EndPowerup, single: true);
  }
}
