/*
 * Holds the widgets of one option row in the customization lists and updates its label, selection
 * mark, width and arrow buttons. Fields are bound by name, and CursorRoot and CustomizeNode bind
 * to the same node.
 */
using System;
using UnityEngine;

[Serializable]
public class HairAndFaceChangeObject
{
    [HeaderAttribute("【手動設定】.")]
    public bool CustomPanel = false;

    [HeaderAttribute("【自動設定】.")]
    [Binding("MenuLabel")]
    public UILabel Label;
    [Binding("SelectMark", false)]
    public UISprite SelectMark;
    [Binding("ChangeListNode")]
    public GameObject CursorRoot;
    [Binding("BackGround")]
    public UIWidget BackGround;
    [Binding("ChangeListNode")]
    public UIWidget CustomizeNode;
    [Binding("DownButton")]
    public UIButton DownButton;
    [Binding("UpButton")]
    public UIButton UpButton;

    private int NormalPanelNodeSize = 628;
    private int CustomPanelNodeSize = 620;

    public HairAndFaceChangeObject() { }
    public HairAndFaceChangeObject(UILabel label, UISprite selectMark, GameObject cursorRoot)
    {
        Label = label;
        SelectMark = selectMark;
        CursorRoot = cursorRoot;
    }

    public void SetButton(EventDelegate.Callback downButtonCallback, EventDelegate.Callback upButtonCallback)
    {
        if (UnityUtility.AnyNull(DownButton, UpButton))
        {
            return;
        }
        NGUIUtility.SetButtonEvent(DownButton, downButtonCallback);
        NGUIUtility.SetButtonEvent(UpButton, upButtonCallback);
    }

    public bool IsValidity
    {
        // Checks only the three references that the second constructor takes.
        get { return !UnityUtility.AnyNull(Label, SelectMark, CursorRoot); }
    }
    public void Update(string label, bool changeItem, bool haveChangeItem)
    {
        if (!UnityUtility.AnyNull(Label, BackGround, CustomizeNode))
        {
            //UIの値を更新
            Label.alpha = (!haveChangeItem && changeItem == true) ? 0.5f : 1;
            Label.text = label;
            BackGround.gameObject.SetActive(CustomPanel);
            // Custom panels get a visible background and the narrower node width.
            CustomizeNode.width = CustomPanel ? CustomPanelNodeSize : NormalPanelNodeSize;
        }
        if (null != SelectMark)
        {
            // The mark is shown only when changeItem is false.
            SelectMark.gameObject.SetActive(!changeItem);
        }
    }
    public void Show(bool flag)
    {
        CursorRoot.SetActive(flag);
    }
}
