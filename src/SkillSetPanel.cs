/*
 * Stacks one SkillChangePanel per weapon attribute except None at fixed positions, and moves them
 * together when one opens its skill list. Each child calls OpenSkillChangePanel or
 * CloseSkillChangePanel from its own open and close handling.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// スキルセットのパネル
/// </summary>
public class SkillSetPanel : AbstractPanel
{
    /// <summary>
    /// 表示位置を取得
    /// </summary>
    /// <param name="attribute">属性</param>
    /// <returns></returns>
    static public Vector3 GetPosition(WeaponAttribute attribute)
    {
        switch (attribute)
        {
            case WeaponAttribute.Slash: return new Vector3(0f, 346f, 0f);
            case WeaponAttribute.Blow: return new Vector3(0f, 10f, 0f);
            case WeaponAttribute.Shoot: return new Vector3(0f, -326f, 0f);
        }
        // Attributes without a fixed position, such as None, map to the origin.
        return Vector3.zero;
    }

    List<SkillChangePanel> panels;

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="closeDelegate">閉じるボタンが押された時のデリゲート</param>
    public void Initialize(CloseDelegate closeDelegate = null)
    {
        addCommonParts(SystemText.SkillSet.GetText(), true, true);
        initialize();

        // パネル作成
        panels = new List<SkillChangePanel>();
        this.closeDelegate = closeDelegate;
        foreach (WeaponAttribute i in WeaponAttributeExt.Attributes)
        {
            if (i == WeaponAttribute.None)
            {
                continue;
            }
            GameObject obj = Root.AddSkillChangePanel(i);
            if (obj != null)
            {
                obj.transform.parent = this.transform;
                // Set right after creation, so the child's Start records this as the position its
                // ListCloseAnimation returns to.
                obj.transform.localPosition = GetPosition(i);
                panels.Add(obj.GetComponent<SkillChangePanel>());
            }
        }
    }

    /// <summary>
    /// スキル変更パネルを開く
    /// </summary>
    /// <param name="openPanel">開くパネル</param>
    public void OpenSkillChangePanel(SkillChangePanel openPanel)
    {
        foreach (var i in panels)
        {
            if (i == openPanel)
            {
                // The opened panel moves to the top position, and every other panel moves below
                // the screen.
                i.ListOpenAnimation(true);
            }
            else
            {
                i.ListOpenAnimation(false);
            }
        }
    }
    /// <summary>
    /// スキル変更パネルを閉じる
    /// </summary>
    public void CloseSkillChangePanel()
    {
        foreach (var i in panels)
        {
            i.ListCloseAnimation();
        }
    }
}
