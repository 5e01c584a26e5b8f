/*
 * Keeps an NGUI popup list and a list of menu buttons in step, index for index. Create and Add put
 * each button's label into the popup, and the private onChange handler maps the chosen text back
 * to its button and runs that button's Action. The value setter writes the popup under the
 * isSetting flag, so the change event it raises is ignored. SetLabel copies the chosen or set text
 * onto the popup's first child label.
 */
using System.Collections.Generic;
using UnityEngine;

namespace JoyPad
{
    /// <summary>
    /// プルダウンメニュー
    /// Wraps an NGUI popup list with a list of menu buttons: each button adds one line to the
    /// popup, and picking a line runs that button's action. value is the selected line's text;
    /// setting it from code does not run the action.
    /// </summary>
    public class Popup
    {
        /// <summary>
        /// May be null; every method then works on the button list alone and leaves the display
        /// untouched.
        /// </summary>
        private UIPopupList popupList;
        /// <summary>
        /// Parallel to the popup's items: item n is buttons[n].Label, as long as items are only
        /// added through Create and Add.
        /// </summary>
        private List<MenuButton.ButtonInfo> buttons;
        /// <summary>
        /// Position in buttons of the last line picked by the user or found by SetIndex; -1 means
        /// none, and SetLabel then falls back to currentValue.
        /// </summary>
        private int index = -1;
        private string currentValue;
        // コードからの選択中(アクションを呼ばない)
        private bool isSetting = false;

        public static Popup Create(UIPopupList popupList, List<MenuButton.ButtonInfo> buttons)
        {
            Popup popup = new Popup();
            popup.popupList = popupList;
            // A null list is replaced with an empty one, so Add, Clear and the FindIndex lookups
            // never meet null.
            popup.buttons = (buttons != null) ? buttons : new List<MenuButton.ButtonInfo>();
            if (popupList != null)
            {
                // Cleared first so the popup's items start at index 0 and line up with the
                // buttons.
                popupList.Clear();
                foreach (MenuButton.ButtonInfo info in popup.buttons)
                {
                    popupList.AddItem(info.Label);
                }
                // Set, unlike Add, replaces any delegates already on onChange, so only this Popup
                // reacts to the list.
                EventDelegate.Set(popupList.onChange, popup.onChange);
            }
            return popup;
        }

        // 選択中の文言
        public string value
        {
            get { return currentValue; }
            set
            {
                currentValue = value;
                if (popupList != null)
                {
                    // Assigning popupList.value raises onChange during the assignment; the flag
                    // makes onChange return at once, so no Action runs and index keeps its old
                    // value.
                    isSetting = true;
                    popupList.value = value;
                    isSetting = false;
                }
            }
        }

        public void Clear()
        {
            buttons.Clear();
            // With index at -1, SetLabel shows currentValue instead of a button label.
            index = -1;
            if (popupList != null)
            {
                popupList.Clear();
            }
        }

        public void Add(MenuButton.ButtonInfo info)
        {
            buttons.Add(info);
            if (popupList != null)
            {
                popupList.AddItem(info.Label);
            }
        }

        // 文言から選択位置を設定(見つからなければ false)
        public bool SetIndex(string label)
        {
            // Labels are compared exactly; with duplicate labels the first match wins.
            int found = buttons.FindIndex(b => b.Label == label);
            if (found < 0)
            {
                return false;
            }
            index = found;
            return true;
        }

        // プルダウンの表示を選択中の文言にする
        public void SetLabel()
        {
            if (popupList != null)
            {
                // With three buttons and index 2 the label shows buttons[2].Label; with index -1,
                // or an index past the end after a Clear, it shows currentValue.
                string text = (index >= 0 && index < buttons.Count) ? buttons[index].Label : currentValue;
                UILabel label = popupList.GetComponentInChildren<UILabel>();
                if (label != null)
                {
                    label.text = text;
                }
            }
        }

        // プルダウンを開く
        public void Open()
        {
            if (popupList != null)
            {
                popupList.Show();
            }
        }

        // 選択が変わったとき(選ばれた行のボタンのアクション)
        private void onChange()
        {
            if (isSetting || popupList == null)
            {
                return;
            }
            string selected = popupList.value;
            // The match is made on text, so a line whose text matches no button changes nothing
            // and runs nothing.
            int found = buttons.FindIndex(b => b.Label == selected);
            if (found >= 0)
            {
                index = found;
                currentValue = selected;
                SetLabel();
                if (buttons[found].Action != null)
                {
                    buttons[found].Action();
                }
            }
        }
    }
}
