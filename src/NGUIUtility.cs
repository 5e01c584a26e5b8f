/*
 * Helpers for NGUI widgets: enabling a button while dimming or restoring its label colours,
 * recolouring a button's sprite and colour states, reading or replacing click and toggle handlers,
 * and installing a descending-by-name custom sort on a grid.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ＮＧＵＩユーティリティ
/// </summary>
public static class NGUIUtility
{
    public static void UIButtonSetEnabled(UIButton button, bool isEnable)
    {
        // The isEnabled check stops repeated calls with the same value from compounding the label
        // colour change.
        if (button != null && button.isEnabled != isEnable)
        {
            button.isEnabled = isEnable;
            UILabel[] labels = button.GetComponentsInChildren<UILabel>();
            foreach (UILabel l in labels)
            {
                // Disabling passes each label colour through UnityUtility.HalfColor and enabling
                // through DoubleColor, so the two calls are meant to be paired.
                l.color = (!isEnable) ? UnityUtility.HalfColor(l.color) : UnityUtility.DoubleColor(l.color);
            }
        }
    }

    public static void UIButtonChangeColor(GameObject go, Color color, bool isChangePressed = false)
    {
        if (go != null)
        {
            UISprite sprite = go.GetComponent<UISprite>();
            // Nothing changes unless the object has a UISprite. The button colours and the tween
            // are only touched when a UIButton is also present.
            if (sprite != null)
            {
                sprite.color = color;

                UIButton button = go.GetComponent<UIButton>();
                if (button != null)
                {
                    button.defaultColor = button.hover = color;

                    if (isChangePressed == true)
                    {
                        button.pressed = color;
                    }

                    TweenColor tc = go.GetComponent<TweenColor>();
                    if (tc != null)
                    {
                        // The tween is retargeted to the new colour and played forward, so an
                        // attached TweenColor does not animate back to its old colour.
                        tc.to = color;
                        tc.PlayForward();
                    }
                }
            }
        }
    }


    public static string UIButtonGetMethodName(UIButton button)
    {
        // Only the first onClick delegate is read. With no delegates, or a null entry, the result
        // is null.
        if (button != null && button.onClick != null && button.onClick.Count > 0)
        {
            EventDelegate ed = button.onClick[0];
            if (ed != null)
            {
                return ed.methodName;
            }
        }
        return null;
    }



    /// <summary>
    /// 表示テーブルＯＢＪからポインタ移動用の配置順取得用のコールバック
    /// </summary>
    public static void UIGridCustomSortByNameDesc(UIGrid grid)
    {
        if (grid != null)
        {
            grid.sorting = UIGrid.Sorting.Custom;
            grid.onCustomSort = sortByNameDesc;
        }
    }

    private static int sortByNameDesc(Transform a, Transform b)
    {
        // The arguments are swapped to give descending order, so a child named "B" sorts before
        // one named "A".
        return string.Compare(b.name, a.name);
    }


    public static void SetButtonEvent(UIButton button, EventDelegate.Callback callback)
    {
        if (button != null)
        {
            List<EventDelegate> ed = new List<EventDelegate>();
            
            if (callback != null)
            {
                EventDelegate del = new EventDelegate(callback);
                ed.Add(del);
            }

            // Replaces the whole onClick list instead of appending, so a null callback leaves the
            // button with no handlers.
            button.onClick = ed;
        }
    }


    public static bool SetToggle(UIToggle toggle, EventDelegate.Callback callback)
    {
        if (toggle != null)
        {
            List<EventDelegate> ed = new List<EventDelegate>();

            if (callback != null)
            {
                EventDelegate del = new EventDelegate(callback);
                ed.Add(del);
            }

            // Like SetButtonEvent, this replaces every existing onChange handler. The return value
            // is false in every case.
            toggle.onChange = ed;
        }
        return false;
    }

}
