/*
 * Runs one step of confirming an appearance change. Set lists the items the step needs, shows an
 * OK or NG footer depending on whether any are missing, and stores a continuation. UseButtonClick
 * applies that step's fields from the given appearance to the target, removes one of each listed
 * item and continues. CloseButtonClick continues without applying anything. A step with no items,
 * or with any missing argument or reference, continues at once.
 */
using System;

using System.Collections.Generic;
using UnityEngine;

public class HairAndFaceChangeConfirm : MonoBehaviour
{
    public enum ChangeType
    {
        Face,
        HairColor,
        HairStyle,
    }

    [SerializeField]
    private ItemInfoDrawer[] nodeArray;
    [SerializeField]
    private UITable table;
    [SerializeField]
    private UILabel message;
    [SerializeField]
    private GameObject NgFooter;
    [SerializeField]
    private GameObject OkFooter;

    private HumanData target;
    private AppearanceData appearanceData;
    private Action finalAction;
    private ChangeType changeType;
    private List<MasterItem> itemIdList;

    public AbstractRoot Root { get { return AbstractRoot.Find(); } }

    private string getChangeTypeText(ChangeType type)
    {
        switch (type)
        {
            case ChangeType.Face: return SystemTextExt.GetText(SystemText.ChangeFace);
            case ChangeType.HairColor: return SystemTextExt.GetText(SystemText.ChangeHairColor);
            case ChangeType.HairStyle: return SystemTextExt.GetText(SystemText.ChangeHairStyle);
        }
        return string.Empty;
    }

    /// <summary>
    /// The action is cleared before it runs because it may call Set again, which stores the next
    /// step's action; clearing afterwards would erase that. Clearing first also stops a second
    /// button press from repeating a step.
    /// </summary>
    private void finalAct()
    {
        if (finalAction != null)
        {
            Action act = finalAction;
            finalAction = null;
            act();
        }
    }

    public void Set(ChangeType changeType, HumanData target, AppearanceData appearanceData, List<MasterItem> itemIdList, List<MasterItem> notHaveList, Action finalAction)
    {
        if (UnityUtility.AnyNull(nodeArray, table, message, target, appearanceData, itemIdList, notHaveList, finalAction))
        {
            this.finalAction = finalAction;
            finalAct();
        }
        else
        {
            this.changeType = changeType;
            this.target = target;
            this.appearanceData = appearanceData;
            this.itemIdList = itemIdList;
            this.finalAction = finalAction;

            if (itemIdList.Count > 0)
            {
                for (int i = 0; i < nodeArray.Length; ++i)
                {
                    nodeSet(nodeArray[i], i >= itemIdList.Count ? null : itemIdList[i]);
                }
                table.Reposition();

                // If the player lacks any item, the error message and the NG footer are shown
                // instead.
                if (notHaveList.Count == 0)
                {
                    message.text = string.Format(SystemTextExt.GetText(SystemText.ChangeAppearanceMessage), getChangeTypeText(changeType));
                    NgFooter.SetActive(false);
                    OkFooter.SetActive(true);
                }
                else
                {
                    message.text = string.Format(SystemTextExt.GetText(SystemText.ErrorChangeAppearanceMessage), getChangeTypeText(changeType));
                    NgFooter.SetActive(true);
                    OkFooter.SetActive(false);
                }
            }
            else
            {
                finalAct();
            }
        }
    }

    private void nodeSet(ItemInfoDrawer node, MasterItem mi)
    {
        if (UnityUtility.AnyNull(node))
        {
            return;
        }
        node.gameObject.SetActive(mi != null);
        if (null != mi)
        {
            // An item not in the bag is shown as a zero-count item so the slot still draws.
            ItemData item = WorldData.PlayerData.FindBagItem(mi.Id);
            if (!item.IsExist)
            {
                item = new ItemData(mi.Id, 0);
            }
            node.Initialize(item);
            // A zero count draws both the name and the number in red.
            Color32 color = item.Count == 0 ? new Color32(255, 0, 0, 255) : new Color32(84, 55, 51, 255);
            node.NameLabel.color = color;
            node.NumLabel.color = color;
        }
    }

    public void CloseButtonClick()
    {
        GameSystem.Instance.AudioManager.PlaySE("se_cancel");
        finalAct();
    }
    public void UseButtonClick()
    {
        GameSystem.Instance.AudioManager.PlaySE("se_ok");
        if (changeType == ChangeType.Face)
        {
            changeFace();
        }
        else if (changeType == ChangeType.HairColor)
        {
            changeHairColor();
        }
        else if (changeType == ChangeType.HairStyle)
        {
            changeHairStyle();
        }

        // アイテムの減算
        foreach (var item in itemIdList)
        {
            WorldData.PlayerData.AddItem(item.Id, -1, false);
        }

        // ハンドアイテムの外見を更新
        if(WorldData.PlayerData != null && WorldData.PlayerData.HumanObject != null)
        {
            WorldData.PlayerData.HumanObject.UpdateHandItem();
        }

        finalAct();
    }

    private void changeFace()
    {
        target.ChangeEyebrow(appearanceData.EyeBrow);
        target.ChangeEyes(appearanceData.Eyes);
        target.ChangeMouth(appearanceData.Mouth);
        target.ChangeSkinColor(appearanceData.SkinColor);

        // The on-screen model is reloaded only while the target is shown.
        if (target.IsView)
        {
            target.HumanObject.ReloadModel();
        }
    }

    private void changeHairStyle()
    {
        // View updates run only when the change call reports success.
        if (target.ChangeHairStyle(appearanceData.HairStyle))
        {
            if (target.IsView)
            {
                target.HumanObject.UpdateHairStyle();
            }
        }
        if (target.ChangeBeard(appearanceData.CurrentBeard))
        {
            if (target.IsView)
            {
                target.HumanObject.UpdateBeard();
            }
        }
    }

    private void changeHairColor()
    {
        if (target.ChangeHairColor(appearanceData.CustomHairColor))
        {
            if (target.IsView)
            {
                target.HumanObject.UpdateHairColor();
            }
        }
    }

    public void Cursor(uint pad)
    {

    }

    public void Click()
    {
    }
}
