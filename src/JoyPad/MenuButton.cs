/*
 * Defines a small menu-button record that pairs a label and a second control label with the
 * callback the button runs.
 */
using UnityEngine;

namespace JoyPad
{
    public class MenuButton
    {
        //メニューボタンのために作成したクラス
        public class ButtonInfo
        {
            public string Label;
            public string ControlLabel;
            public EventDelegate.Callback Action;
            public ButtonInfo(string l, string cl, EventDelegate.Callback a)
            {
                Label = l;
                ControlLabel = cl;
                Action = a;
            }
        }

    }


}
