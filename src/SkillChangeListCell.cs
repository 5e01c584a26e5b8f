/*
 * Draws one skill row in the skill-change list and decides whether the row may be picked.
 * Initialize stores the owning SkillChangeListPanel and the skill, then Reflesh draws the row
 * through SkillInfoDrawer. The selected, equipped and enabled states are not stored. Reflesh
 * recomputes them from the list panel's selected cell and its equipped slot cells, so the panel
 * must call Reflesh on every cell after any selection or swap.
 */
using UnityEngine;

/// <summary>
/// スキル変更時のリストのセル
/// </summary>
[RequireComponent(typeof(SkillInfoDrawer)), RequireComponent(typeof(UIButton))]
public class SkillChangeListCell : AbstractListCell
{
    /// <summary>装備中アイコン</summary>
    public GameObject SettingIcon;

    // 親パネル
    private SkillChangeListPanel parentPanel;
    // スキル
    private SkillData skill;
    /// <summary>半透明の対象となるLabel一覧</summary>
    public UIWidget[] SemiTransWidgets;

    private SkillInfoDrawer infoDrawer;

    private GameObject detailsPanel;

    /// <summary>スキル</summary>
    public SkillData Skill { get { return skill; } }

    /// <summary>SPスキルか</summary>
    public bool IsSpSkill
    {
        get
        {
            return (skill.IsExist && skill.IsSpSkill);
        }
    }

    /// <summary>空セルか</summary>
    public bool IsEmpty
    {
        get
        {
            return (skill.IsExist == false);
        }
    }


    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="parentPanel">親パネル</param>
    /// <param name="skill">スキル</param>
    public void Initialize(SkillChangeListPanel parentPanel, SkillData skill)
    {
        // Reflesh must come after both assignments, because every state it reads goes through
        // parentPanel and skill.
        this.parentPanel = parentPanel; this.skill = skill; Reflesh();
    }

    /// <summary>
    /// 更新
    /// </summary>
    public void Reflesh()
    {
        if (infoDrawer == null)
        {
            infoDrawer = GetComponent<SkillInfoDrawer>();
        }
        infoDrawer.Initialize(skill);
        if (skill.IsExist == false)
        {
            // The empty entry, built from SkillData.None, is the one that clears a slot. Its name
            // is overwritten with the remove text after the drawer has set it.
            infoDrawer.NameLabel.text = SystemText.RemoveSkill.GetText();
        }

        if (isSelected)
        {
            NGUIUtility.UIButtonChangeColor(gameObject, AbstractRoot.SelectedCellColor);
        }
        else
        {
            NGUIUtility.UIButtonChangeColor(gameObject, Color.white);
        }

        if (SettingIcon != null)
        {
            SettingIcon.SetActive(this.skill.IsExist && isEquipped);
        }

        foreach (var i in SemiTransWidgets)
        {
            if (i != null)
            {
                // Disabled rows are drawn at half alpha. Only the listed widgets fade; the rest
                // stay opaque.
                i.alpha = (isEnable ? 1f : 0.5f);
            }
        }
    }

    /// <summary>選択中か</summary>
    private bool isSelected
    {
        get
        {
            return (parentPanel.SelectedListCell == this);
        }
    }

    /// <summary>装備中か</summary>
    private bool isEquipped
    {
        get
        {
            if (skill.IsExist)
            {
                // Matches by SkillId against every filled slot cell of the parent, so a skill
                // counts as equipped whichever slot holds it.
                foreach (var i in parentPanel.EquippedCells)
                {
                    SkillData skillData = i.Skill;
                    if (skillData.IsExist)
                    {
                        if (i.Skill.SkillId == this.skill.SkillId)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
    }

    /// <summary>有効か</summary>
    private bool isEnable
    {
        get
        {
            // The empty entry is disabled only when the selected slot is already empty, since
            // there is nothing to remove. A real skill is disabled when it already sits in a slot,
            // or when its SP flag differs from the selected equipped cell's. With no slot
            // selected, every row that is not equipped stays enabled.
            if (skill.IsExist == false)
            {
                if (parentPanel.SelectedEquippedCell != null)
                {
                    if (parentPanel.SelectedEquippedCell.Skill.IsExist == false)
                    {
                        return false;
                    }
                }
            }
            else
            {
                if (this.isEquipped)
                {
                    return false;
                }
                else if (parentPanel.SelectedEquippedCell != null)
                {
                    if (IsSpSkill != parentPanel.SelectedEquippedCell.IsSpSkill)
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }

    /// <summary>
    /// クリックされた
    /// </summary>
    public override void OnClick()
    {
        // Clicks on disabled rows are ignored entirely, including the base click handling.
        if (isEnable)
        {
            base.OnClick();
            parentPanel.SelectCell(this);
        }
    }

    public void DetailsButtonClick()
    {
        // The reference stops repeated clicks from stacking detail panels. Unity's null check
        // returns true for a destroyed GameObject, so once that panel is gone, another click opens
        // a new one.
        if (detailsPanel == null)
        {
            string titleName = SystemText.Skill.GetText() + SystemText.Description.GetText();
            detailsPanel = Root.AddItemDetailsPanel(skill.SkillId, ArticleType.Skill, 1, titleName);
            playSE("se_ok");
        }
    }
}
