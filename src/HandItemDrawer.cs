/*
 * Shows the player's held item in a sliding panel with use, put-away and place buttons, and keeps
 * it in step with the player data by polling every frame. Update compares the cached item's Id and
 * Count with the current hand item and calls Reflesh on any difference, and it hides the panel
 * once the hand item no longer exists. Show and Hide drive a TweenPosition, and AnimationFinished
 * deactivates the object after a reverse tween. The use action stores any panel it opens in
 * showPanel, which the owning bag panel watches through IsShowPanel.
 */
using System;
using UnityEngine;
using System.Linq;
using System.Linq.Expressions;

[RequireComponent(typeof(ItemInfoDrawer))]
public class HandItemDrawer : AbstractWidget
{
    private ItemInfoDrawer itemInfoDrawer;
    /// <summary>
    /// Filled through the out parameter of HandItemUse and non-null while a panel opened by the use
    /// action exists.
    /// </summary>
    private GameObject showPanel;

    public UIButton UseButton;
    public UIButton RemoveButton;
    public UIButton PutButton;

    public bool IsShowPanel
    {
        // The bag panel polls this to learn when a panel opened by using the item has closed.
        get { return showPanel != null; }
    }

    public bool IsShow
    {
        get { return isShow; }
    }

    /// <summary>
    /// Snapshot of the hand item taken in Reflesh, which Update compares against to detect changes.
    /// </summary>
    private ItemData item;
    private bool isShow;

    void Update()
    {
        if (PutButton != null && PutButton.gameObject.activeSelf == true)
        {
            // Re-read every frame because the put button's enabled state can change while the
            // panel stays open.
            this.PutButton.isEnabled = UiUtility.IsEnableHandItemPutButton;
        }

        ItemData handItem = this.playerData.HandItem;
        // Any change of Id or Count redraws the panel, for example using one unit from a stack of
        // 5.
        if (this.item.Id != handItem.Id || this.item.Count != handItem.Count)
        {
            this.Reflesh();
        }

        if (this.isShow)
        {
            if (handItem.IsExist == false)
            {
                this.Hide();
            }
        }
    }

    public void Show()
    {
        this.Reflesh();

        var tween = this.GetComponent<TweenPosition>();
        if (tween != null)
        {
            tween.PlayForward();
            // isShow only changes when a tween component exists, so without one the panel keeps
            // its previous state.
            this.isShow = true;
        }
    }

    public void Hide()
    {
        var tween = this.GetComponent<TweenPosition>();
        if (tween != null)
        {
            tween.PlayReverse();
            this.isShow = false;
        }
    }

    public void AnimationFinished()
    {
        if (this.isShow == false)
        {
            // Deactivation waits for the reverse tween so the slide-out can play, and it does
            // nothing while the panel is meant to be shown.
            this.gameObject.SetActive(false);
        }
    }

    public void Reflesh()
    {
        this.item = this.playerData.HandItem;

        if (this.itemInfoDrawer == null)
        {
            // The drawer is fetched once and reused on later refreshes.
            this.itemInfoDrawer = this.GetComponent<ItemInfoDrawer>();
        }
        this.itemInfoDrawer.Initialize(this.item);

        if (this.UseButton != null)
        {
            var isEnable = UiUtility.IsEnableHandItemUseButton;
            this.UseButton.gameObject.SetActive(isEnable);

            if (isEnable)
            {
                var label = this.UseButton.GetComponentInChildren<UILabel>();
                if (label != null)
                {
                    label.text = this.item.UseButtonText;
                }
            }
        }

        if (this.RemoveButton != null)
        {
            var isEnable = UiUtility.IsEnableHandItemRemoveButton;
            this.RemoveButton.gameObject.SetActive(isEnable);
        }

        if (this.PutButton != null)
        {
            bool isActive = !(item.IsCharges);  // 充電アイテムは置いておけない仕様
            this.PutButton.gameObject.SetActive(isActive);
            if (isActive)
            {
                this.PutButton.isEnabled = UiUtility.IsEnableHandItemPutButton;
            }
        }
    }

    public void UseButtonClick()
    {
        // On success the panel slides out; on failure it stays open with no sound.
        if (UiUtility.Item.HandItemUse(this.gameObject, out this.showPanel))
        {
            this.playSE("se_ok");
            this.Hide();
        }
    }

    public void RemoveButtonClick()
    {
        if (UiUtility.Item.HandItemRemove())
        {
            this.playSE("se_bagputaway");
            this.Hide();
        }
    }

    public void PutButtonClick()
    {
        if (UiUtility.Item.HandItemPut(this))
        {
            this.Hide();
        }
    }

    public void CloseButtonClick()
    {
        this.playSE("se_cancel");
        this.Hide();
    }
}
