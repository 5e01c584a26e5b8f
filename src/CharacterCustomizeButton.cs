/*
 * Wires a button that opens the costume change panel for the human behind an animal, or the
 * premium panel when the player is not premium. Set finds the root, stops if any needed object is
 * null, and installs a click handler and a close callback that both refresh the button sprite. It
 * then enables the button only under several world and relationship conditions. OnDestroy clears
 * the click handler.
 */
using System;
using UnityEngine;

/// <summary>
/// Character customize button.
/// </summary>
[RequireComponent(typeof(UIButton))]
public class CharacterCustomizeButton : MonoBehaviour
{
    #region Serialize

    #region SerializeField

    /// <summary>
    /// パネル.
    /// </summary>
    [SerializeField]
    private AbstractPanel rootPanel;

    /// <summary>
    /// ボタン.
    /// </summary>
    [SerializeField]
    private UIButton button;

    /// <summary>
    /// プレミアム時のボタンイメージ.
    /// </summary>
    [SerializeField]
    private AtlasImage premiumButtonImage;

    /// <summary>
    /// 通常時のボタンイメージ.
    /// </summary>
    [SerializeField]
    private AtlasImage normalButtonImage;

    #endregion

    #endregion

    #region Public
    /// <summary>
    /// ターゲットの人間.
    /// </summary>
    [NonSerialized]
    public HumanData target;

    /// <summary>
    /// 設定.
    /// </summary>
    /// <param name="animal">動物.</param>
    /// <param name="profile">自分のプロフィール.</param>
    public void Set(AnimalData animal, ProfileData profile, Action buttonClick = null, AbstractPanel.CloseDelegate closeDelegate = null)
    {
        var Root = AbstractRoot.Find();

        // Any missing dependency returns early, which leaves both the handler and the enabled
        // state as they were.
        if (UnityUtility.AnyNull(rootPanel, Root, button, animal, profile))
        {
            return;
        }

        target = animal.GetHuman;
        if (target != null)
        {
            // Runs when either panel closes, so the sprite reflects premium status afterwards
            // before the caller's close delegate runs.
            AbstractPanel.CloseDelegate closeAction = () =>
                {
                    if (rootPanel == null)
                    {
                        return;
                    }
                    changeButtonImage();
                    if (closeDelegate != null)
                    {
                        closeDelegate();
                    }
                };

            NGUIUtility.SetButtonEvent(button, () =>
            {
                if (rootPanel == null)
                {
                    return;
                }

                // Clicks are ignored while the root panel has its buttons disabled, and the
                // optional buttonClick runs before a panel opens.
                if (rootPanel.IsEnableButtons)
                {
                    if (buttonClick != null)
                    {
                        buttonClick();
                    }
                    if (PremiumData.IsPremium)
                    {
                        Root.AddCostumeChangePanel(target, closeAction);
                    }
                    else
                    {
                        Root.AddPremiumPanel(PremiumPanel.Mode.Induction, closeAction);
                    }
                    GameSystem.Instance.AudioManager.PlaySE("se_ok");
                }
            });

            changeButtonImage();
        }

        // Also reached when the animal has no human, and in that case the button ends up disabled.
        // Enabling needs a living profile, a ChkYouFriendRel3 relation between the player and the
        // target, no talk in progress, and an area controller that is not in a dungeon.
        NGUIUtility.UIButtonSetEnabled(button, target != null && profile != null && profile.IsLiving && TalkCondition.ChkYouFriendRel3(WorldData.PlayerData, target) && !WorldData.IsTalk && AreaController.Instance != null && !AreaController.Instance.IsDungeon);
    }

    /// <summary>
    /// ボタンの画像を変える.
    /// </summary>
    private void changeButtonImage()
    {
        // Premium players see the normal sprite, and other players see the premium sprite.
        button.normalSprite = (PremiumData.IsPremium) ? normalButtonImage.GetName() : premiumButtonImage.GetName();
    }
    #endregion

    #region Private
    void OnDestroy()
    {
        if (button != null)
        {
            // Removes the click handler so the closures that captured this button and the target
            // are no longer invoked.
            NGUIUtility.SetButtonEvent(button, null);
        }
    }

    #endregion
}
