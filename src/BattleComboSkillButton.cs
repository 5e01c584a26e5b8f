/*
 * Shows one skill queued in a BattlePanel's combo list; SkillInfoDrawer renders it, and a click
 * asks the panel to remove the entry at this button's index. Initialize must run first, because
 * SetSkill and Reset read parentPanel.IsEvent.
 */
using UnityEngine;

[RequireComponent(typeof(SkillInfoDrawer))]
public class BattleComboSkillButton : AbstractWidget
{
    private SkillData skill;
    private BattlePanel parentPanel;
    public UIButton Button;
    /// <summary>
    /// Reset sets this to -1 together with SkillData.None.
    /// </summary>
    private int index;

    public SkillData Skill
    {
        get
        {
            return skill;
        }
    }

    public int Index
    {
        get
        {
            return index;
        }
    }

    public void Initialize(BattlePanel parentPanel)
    {
        this.parentPanel = parentPanel;

        Reset();
    }

    public void ComboButtonClick()
    {
        // A click on a slot whose skill does not exist does nothing, so the panel is not asked to
        // remove anything.
        if (skill.IsExist == true)
        {
            parentPanel.RemoveComboSkillMenu(index);

            // SE再生
            playSE("se_skillcancel");
        }
    }

    public void SetSkill(SkillData skill, int index)
    {
        this.skill = skill;

        SkillInfoDrawer drawer = GetComponent<SkillInfoDrawer>();
        drawer.Initialize(skill, parentPanel.IsEvent);

        this.index = index;
    }

    public void Reset()
    {
        SetSkill(SkillData.None, -1);
    }

    /// <summary>ボタンが有効か</summary>
    public bool IsEnabled
    {
        get
        {
            return (Button != null) && (Button.isEnabled);
        }

        set
        {
            if (Button != null)
            {
                Button.isEnabled = value;
            }
        }
    }
}
