/*
 * Builds and runs the list of owned skills offered for one attribute's slots, as the child of a
 * SkillChangePanel. Initialize sets up the sort pull-down first so the comparer knows the order,
 * then fills cells: an empty entry followed by the filtered, sorted skills. This panel owns the
 * list selection, and the parent owns the slot cells. Clicking a row records it and asks the
 * parent to swap it into the selected slot. The decide button validates the slots, writes slot
 * assignments back into User.Skill, saves, then closes the list through the parent.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// スキル変更時のリストのパネル
/// </summary>
public class SkillChangeListPanel : AbstractListPanel
{
    // 親パネル
    private SkillChangePanel parentPanel;
    // 選択されているセル
    private SkillChangeListCell selectedListCell;
    // ソートスイッチ用プルダウン
    public UIPopupList SortPullDown;

    /// <summary>
    /// Skips the first value-change notification, which the initial selection in
    /// initializeSortPullDown raises.
    /// </summary>
    private bool isFirstValueChangeSortPullDown = true;

    // 並び順項目
    private enum SortPullDownCategory
    {
        AttackDescending,
        RareDescending,
        LevelDescending
    }
    // 並び順
    private SortPullDownCategory sortPullDownValue;

    // 属性
    private WeaponAttribute attribute { get { return parentPanel.Attribute; } }

    /// <summary>選択中の装備セル</summary>
    public SkillChangeCell SelectedEquippedCell { get { return parentPanel.SelectedEquippedCell; } }

    /// <summary>選択中のリストセル</summary>
    public SkillChangeListCell SelectedListCell
    {
        get
        {
            return selectedListCell;
        }
        set
        {
            selectedListCell = value;
        }
    }

    /// <summary>装備セルの一覧</summary>
    public List<SkillChangeCell> EquippedCells { get { return parentPanel.EquippedCells; } }


    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="parentPanel">親パネル</param>
    public void Initialize(SkillChangePanel parentPanel)
    {
        // Order matters: attribute and EquippedCells read parentPanel, and createCellList sorts
        // with sortPullDownValue, which initializeSortPullDown sets.
        this.parentPanel = parentPanel;
        initializeSortPullDown();
        base.initialize();
        createCellList();
    }

    /// <summary>
    /// マスクコライダーを追加
    /// </summary>
    protected override void addMaskCollider()
    {
    }

    /// <summary>
    /// セルリストを作成
    /// </summary>
    protected override void createCellList()
    {
        // 空スキル
        createCell(SkillData.None);
        // 所持スキル一覧
        List<SkillData> skill = new List<SkillData>(User.Skill);
        if (skill != null)
        {
            // 属性絞り込み
            skill.RemoveAll(f => (((f.WeaponAttribute != attribute) && (f.WeaponAttribute != WeaponAttribute.None))));
            // ソート
            skill.Sort(pulldownSortFunc);
            // The list is a copy, so RemoveAll and Sort leave User.Skill untouched. Skills whose
            // attribute is None pass the filter in every panel. The empty cell is created before
            // this loop, so it stays first whatever the sort order.
            foreach (var i in skill)
            {
                createCell(i);
            }
        }
    }

    /// <summary>
    /// 汎用セルを作成
    /// </summary>
    /// <param name="data">データ</param>
    private void createCell(SkillData data)
    {
        // The base createCell returns the new cell object. If it, or its SkillChangeListCell, is
        // missing, the entry is skipped without error.
        var cellObj = createCell();
        if (cellObj != null)
        {
            var listCell = cellObj.GetComponent<SkillChangeListCell>();
            if (listCell != null)
            {
                listCell.Initialize(this, data);
            }
        }
    }

    /// <summary>
    /// セルが選択された時の処理
    /// </summary>
    /// <param name="selectCell">選択されたセル</param>
    public void SelectCell(SkillChangeListCell selectCell)
    {
        // Clicking the selected row again deselects it. A new selection asks the parent to swap,
        // which does nothing unless a slot is also selected; when it does swap, it clears both
        // selections.
        if (this.selectedListCell != selectCell)
        {
            selectedListCell = selectCell;
            parentPanel.SwapSkill();
        }
        else
        {
            this.selectedListCell = null;
        }
        // Every row is redrawn, because one click can change the selection, equipped marks and
        // enabled state of other rows.
        RefleshListCells();
    }

    /// <summary>
    /// セル一覧の状態を更新
    /// </summary>
    public void RefleshListCells()
    {
        foreach (var i in cellList)
        {
            // Every cell object must carry SkillChangeListCell, since the result is used without a
            // null check.
            var cell = i.GetComponent<SkillChangeListCell>();
            cell.Reflesh();
        }
    }

    /// <summary>
    /// 決定ボタンがクリックされた
    /// </summary>
    public void DecisionButtonClick()
    {
        playSE("se_ok");

        // Two checks run before saving: at least one filled slot with a non-SP skill, then at
        // least one non-SP attack skill. The first failing check shows an alert and returns
        // without changing or closing anything.
        if (EquippedCells.FindIndex(f => (f.Skill.IsExist && (f.IsSpSkill == false))) < 0)
        {
            // 通常スキルが1つもない
            Root.AddAlertPanel(AbstractRoot.AlertType.Normal, SystemText.PleaseSetNormalSkill.GetText(),
                new AlertPanel.ButtonParam(SystemText.Close.GetText(), this.gameObject, "alertCloseButtonClick", true, AtlasImage.button_foot_green));
            return;
        }
        if (EquippedCells.FindIndex(f => (f.Skill.IsExist && (f.IsSpSkill == false) && (f.Skill.IsAttack))) < 0)
        {
            // 攻撃スキルが1つもない
            Root.AddAlertPanel(AbstractRoot.AlertType.Normal, SystemText.PleaseSetAttackSkill.GetText(),
                new AlertPanel.ButtonParam(SystemText.Close.GetText(), this.gameObject, "alertCloseButtonClick", true, AtlasImage.button_foot_green));
            return;
        }

        // 装備
        bool changeFlag = false;
        if (User.Skill != null)
        {
            // Each owned skill of exactly this attribute gets the Slot of the slot cell holding
            // the same SkillId, or SkillSlot.None if no cell holds it. Example: a skill moved from
            // slot 2 to slot 1 gets Slot 1, and one taken out gets None. Skills with attribute
            // None are not visited here.
            for (int i = 0; i < User.Skill.Count; i++)
            {
                SkillData skill = User.Skill[i];
                if (skill.IsExist && (skill.WeaponAttribute == attribute))
                {
                    var equipedCell = EquippedCells.Find(f => (f.Skill.IsExist && (f.Skill.SkillId == skill.SkillId)));
                    SkillSlot oldSlot = skill.Slot;
                    if (equipedCell != null)
                    {
                        skill.Slot = equipedCell.Slot;
                    }
                    else
                    {
                        skill.Slot = SkillSlot.None;
                    }

                    if (skill.Slot != oldSlot)
                    {
                        // Only changed entries are stored back and flagged. Saving then runs once,
                        // and only when at least one slot changed.
                        User.Skill[i] = skill;
                        changeFlag = true;
                    }
                }
            }
            if (changeFlag)
            {
                UserSkillWriteRequest.SaveSkill();
                WorldData.SavePC(false, true);
            }
        }
        // The parent's CloseList reloads its slot cells from User.EquippedSkill, which now
        // reflects what was just written.
        parentPanel.CloseList();
        this.Close();
    }

    /// <summary>
    /// 閉じるボタンがクリックされた
    /// </summary>
    public override void CloseButtonClick()
    {
        // Closing without deciding goes through the parent, which resets positions, buttons and
        // selections and reloads its slots from stored equipment, dropping unsaved swaps.
        parentPanel.CloseList();
        base.CloseButtonClick();
    }


    /// <summary>
    /// 並び替えプルダウンに表示するテキストを取得
    /// </summary>
    /// <param name="category">並び順項目</param>
    /// <returns>テキスト</returns>
    static private string getSortPullDownText(SortPullDownCategory category)
    {
        switch (category)
        {
            // Unknown values fall back to the attack text, matching the fallback in
            // updateSortPullDownValue.
            default:
            case SortPullDownCategory.AttackDescending: return SystemText.AttackOrder.GetText();
            case SortPullDownCategory.RareDescending: return SystemText.RareOrder.GetText();
            case SortPullDownCategory.LevelDescending: return SystemText.LevelOrder.GetText();
        }
    }
    /// <summary>
    /// 並び替えプルダウンを初期化
    /// </summary>
    private void initializeSortPullDown()
    {
        if (SortPullDown != null)
        {
            SortPullDown.Clear();
            // Items are added in enum declaration order, so items[0] is the AttackDescending text.
            foreach (SortPullDownCategory i in Enum.GetValues(typeof(SortPullDownCategory)))
            {
                SortPullDown.AddItem(getSortPullDownText(i));
            }
            SortPullDown.value = SortPullDown.items[0];
            updateSortPullDownValue();
        }
    }
    /// <summary>
    /// 並び替えプルダウンの値に対応した値を更新
    /// </summary>
    private void updateSortPullDownValue()
    {
        // The pull-down holds display text, so it is mapped back by comparing against each
        // category's text. No match, or a null value, leaves AttackDescending.
        sortPullDownValue = SortPullDownCategory.AttackDescending;
        if (SortPullDown != null && SortPullDown.value != null)
        {
            string text = SortPullDown.value;
            foreach (SortPullDownCategory i in Enum.GetValues(typeof(SortPullDownCategory)))
            {
                if (text.Equals(getSortPullDownText(i)))
                {
                    sortPullDownValue = i;
                    break;
                }
            }
        }
    }
    /// <summary>
    /// 並び替えプルダウンの値変更時の処理
    /// </summary>
    public void OnValueChangeSortPullDown()
    {
        if (isFirstValueChangeSortPullDown)
        {
            isFirstValueChangeSortPullDown = false;
        }
        else
        {
            // Later changes re-read the chosen order before RefleshCellList rebuilds the list.
            updateSortPullDownValue();
            RefleshCellList();
            playSE("se_input");
        }
    }

    public void SortPullDownButtonClick()
    {
        playSE("se_node");
    }

    /// <summary>
    /// 並び替え比較関数
    /// </summary>
    /// <param name="a">スキル１</param>
    /// <param name="b">スキル２</param>
    /// <returns>比較値</returns>
    private int pulldownSortFunc(SkillData a, SkillData b)
    {
        // Rarity and level orders sort their key in descending order and fall back to EffectValue
        // on a tie; attack order uses EffectValue alone. Example: rarity a 3 and b 5 give 5 - 3 =
        // 2, so b comes first.
        switch (sortPullDownValue)
        {
            default:
            case SortPullDownCategory.AttackDescending:
                break;
            case SortPullDownCategory.RareDescending:
                {
                    int ret = b.Rarity - a.Rarity;
                    if (ret != 0) return ret;
                    break;
                }
            case SortPullDownCategory.LevelDescending:
                {
                    int ret = b.Level - a.Level;
                    if (ret != 0) return ret;
                    break;
                }
        }
        {
            // Each EffectValue is truncated to int before subtracting, so 80.9 and 80.2 tie.
            // Example: a 120 and b 80 give -40, placing a first.
            return ((int)b.EffectValue - (int)a.EffectValue);
        }
    }
}
