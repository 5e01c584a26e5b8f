/*
 * Represents one selectable battle skill. Initialize binds the button to a BattlePanel and, for an
 * existing skill, stores the skill and renders it through SkillInfoDrawer. OnClick asks the panel
 * to add the skill to the combo list and plays a sound only if the panel accepts it.
 */
using UnityEngine;

[RequireComponent(typeof(SkillInfoDrawer))]
public class BattleCommandSkillButton : AbstractWidget
{
    private SkillData skill;
    private BattlePanel parentPanel;
    public UIButton Button;

    public SkillData Skill
    {
        get
        {
            return skill;
        }
    }

    public void Initialize(BattlePanel parentPanel, SkillData skill)
    {
        this.parentPanel = parentPanel;

        // 存在すれば詳細割り付け
        if (skill.IsExist == true)
        {
            this.skill = skill;

            SkillInfoDrawer drawer = GetComponent<SkillInfoDrawer>();

            if (drawer != null) drawer.Initialize(skill, parentPanel.IsEvent);
        }
    }

    void OnClick()
    {
        // コンボスキル登録
        bool isSkillAdded = parentPanel.AddComboSkillMenu(skill);

        if (isSkillAdded == true)
        {
            // SE再生
            playSE(skill.IsSpSkill ? "se_spskiil" : "se_skill");
        }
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
