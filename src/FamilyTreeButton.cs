/*
 * Shows one family member's name on a tinted button. When clicked, it asks the owning
 * FamilyTreePanel to open that member's profile, and plays the OK sound only if the panel accepted
 * the request.
 */
using UnityEngine;

//====================================================================
/// <summary>
/// 詳細ボタン.
/// </summary>
//====================================================================
public class FamilyTreeButton : AbstractWidget
{
    private FamilyTreePanel parentPanel;
    private ProfileData data;

    //----------------------------------------------------------------
    /// <summary>
    /// 初期化.
    /// </summary>
    /// <param name="parentPanel"></param>
    /// <param name="data"></param>
    //----------------------------------------------------------------
    public void Initialize(FamilyTreePanel parentPanel, ProfileData data, Color color)
    {
        this.parentPanel = parentPanel;
        this.data = data;

        UILabel label = GetComponentInChildren<UILabel>();
        if (label != null)
        {
            // Label text comes from the profile name. The color is applied to the button
            // afterwards.
            label.text = data.Name;
        }
        NGUIUtility.UIButtonChangeColor(gameObject, color);
    }

    void OnClick()
    {
        // OpenProfilePanel returns false while a profile panel is already open, so repeated clicks
        // stay silent.
        if (parentPanel.OpenProfilePanel(data)) {
            playSE("se_ok");
        }
    }
}
