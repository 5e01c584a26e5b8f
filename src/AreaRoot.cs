/*
 * Acts as the root of the area screen: it creates and tracks the main, talk and battle-result
 * panels and passes display requests on to the main panel when one exists. The panel-opening
 * overrides attach a new panel as the talk panel's single child when a talk panel is open with no
 * child. In that case they register talkChildPanelClosed so the slot is freed on close. It also
 * runs the player-swap dialog chain: AddSwapPlayerPanel stores the new character and pauses
 * animals, and alert buttons lead to further alerts. The cancel and swap endings both reach
 * swapPlayerFinished, which clears the stored character and resumes the animals.
 */
using UnityEngine;

public class AreaRoot : AbstractRoot
{
    /// <summary>
    /// AddTalkPanel sets this and RemoveTalkPanel clears it; the Add*Panel overrides read it to
    /// decide whether to attach a child.
    /// </summary>
    private TalkPanel talkPanel;
    private BattleResultExpPanel battleResultExpPanel;
    private AreaMainPanel mainPanel;

    /// <summary>
    /// Returns null when FindObject finds nothing or the object has no AreaRoot component.
    /// </summary>
    public static AreaRoot FindAreaRoot()
    {
        GameObject go = FindObject();
        if (go != null)
        {
            return go.GetComponent<AreaRoot>();
        }

        return null;
    }

    public TalkPanel TalkPanel
    {
        get
        {
            return talkPanel;
        }
    }

    public bool IsOpenBattleResultExpPanel
    {
        get
        {
            // The field is never cleared here. This test relies on Unity's overloaded null
            // comparison, which treats a destroyed panel object as null.
            return battleResultExpPanel != null;
        }
    }

    public AreaMainPanel MainPanel
    {
        get
        {
            return mainPanel;
        }
    }

    public void AddMainPanel()
    {
        if (mainPanel == null)
        {
            // The call does nothing if a main panel already exists. mainPanel is assigned only
            // after Initialize succeeds, so a failed creation leaves it null and a later call
            // tries again.
            GameObject go = AddPanel("AreaMainPanel", true);
            if (go != null)
            {
                AreaMainPanel panel = go.GetComponent<AreaMainPanel>();
                if (panel != null)
                {
                    panel.Initialize();
                    mainPanel = panel;
                }
            }
        }
    }

    public PlayerNamePlateCell PlayerNamePlate
    {
        get
        {
            return (mainPanel != null) ? mainPanel.PlayerNamePlate : null;
        }
    }

    public void ShowItemGet(ItemData item)
    {
        // Like the other forwarders, this drops the request rather than queuing it when
        // AddMainPanel has not run.
        if (mainPanel != null)
        {
            mainPanel.ShowItemGet(item);
        }
    }

    public void ShowMicroAlert(string message)
    {
        if (mainPanel != null)
        {
            mainPanel.ShowMicroAlert(message);
        }
    }

    public void StartBoostAnimation()
    {
        if (mainPanel != null)
        {
            mainPanel.StartBoostAnimation();
        }
    }

    public void AddTalkPanel(AnimalData right, AnimalData left)
    {
        if (talkPanel == null)
        {
            // A talk panel opens only when both animals are view objects with different AnimalId
            // values; otherwise talkPanel stays null.
            if (right.IsView && left.IsView)
            {
                // ViewObjectの場合
                if (right.AnimalId != left.AnimalId)
                {
                    // 違うのでペアなし
                    GameObject go = AddPanel("TalkPanel", true);
                    if (go != null)
                    {
                        talkPanel = go.GetComponent<TalkPanel>();
                        talkPanel.Initialize(right, left);
                    }
                }
            }
        }
    }

    public void RemoveTalkPanel()
    {
        if (talkPanel != null)
        {
            talkPanel.Close();
            // Clearing the field lets AddTalkPanel open a fresh panel later.
            talkPanel = null;
        }
    }

    public void AddBattleResultExpPanel(AreaController controller)
    {
        if (battleResultExpPanel == null)
        {
            GameObject go = AddPanel("BattleResultExpPanel", true);
            if (go != null)
            {
                BattleResultExpPanel panel = go.GetComponent<BattleResultExpPanel>();
                if (panel != null)
                {
                    panel.Initialize(controller);
                    battleResultExpPanel = panel;
                }
            }
        }
    }

    public void ActivePanels(bool isActive)
    {
        // Only the main and talk panels are toggled; the battle-result panel and alert panels keep
        // their state.
        if (mainPanel != null)
        {
            mainPanel.gameObject.SetActive(isActive);
        }

        if (talkPanel != null)
        {
            talkPanel.gameObject.SetActive(isActive);
        }
    }

    public GameObject AddNameInputPanel(NameInputPanel.Modes mode, string defaultName, string message, string title, NameInputPanel.FinishedDelegate finishedDelegate)
    {
        // If a talk panel has no child, the new panel becomes that child, with
        // talkChildPanelClosed as its close callback. Otherwise it opens as a normal panel with no
        // close callback.
        if ((TalkPanel != null) && (TalkPanel.ChildPanel == null))
        {
            TalkPanel.ChildPanel = base.AddNameInputPanel(mode, defaultName, message, title, finishedDelegate, talkChildPanelClosed);
            return TalkPanel.ChildPanel;
        }
        else
        {
            return base.AddNameInputPanel(mode, defaultName, message, title, finishedDelegate, null);
        }
    }

    public override GameObject AddHairChangePanel(HumanData user, HumanData target, int slotNo = 0, AbstractPanel.CloseDelegate closeDelegate = null)
    {
        // In the child branch, talkChildPanelClosed replaces the caller's closeDelegate, so the
        // caller's delegate is not called. The other change-panel overrides below follow the same
        // rule.
        if ((TalkPanel != null) && (TalkPanel.ChildPanel == null))
        {
            TalkPanel.ChildPanel = base.AddHairChangePanel(user, target, slotNo, talkChildPanelClosed);
            return TalkPanel.ChildPanel;
        }
        else
        {
            return base.AddHairChangePanel(user, target, slotNo, closeDelegate);
        }
    }

    public override GameObject AddFaceChangePanel(HumanData user, HumanData target, int slotNo = 0, AbstractPanel.CloseDelegate closeDelegate = null)
    {
        if ((TalkPanel != null) && (TalkPanel.ChildPanel == null))
        {
            TalkPanel.ChildPanel = base.AddFaceChangePanel(user, target, slotNo, talkChildPanelClosed);
            return TalkPanel.ChildPanel;
        }
        else
        {
            return base.AddFaceChangePanel(user, target, slotNo, closeDelegate);
        }
    }

    public override GameObject AddWeddingReservationPanel(AbstractPanel.CloseDelegate closeDelegate = null)
    {
        if ((TalkPanel != null) && (TalkPanel.ChildPanel == null))
        {
            TalkPanel.ChildPanel = base.AddWeddingReservationPanel(talkChildPanelClosed);
            return TalkPanel.ChildPanel;
        }
        else
        {
            return base.AddWeddingReservationPanel(closeDelegate);
        }
    }

    // 子パネルを閉じる
    private void talkChildPanelClosed()
    {
        // Freeing the slot lets the next Add*Panel call attach a child again; the call is skipped
        // if the talk panel was already removed.
        if (TalkPanel != null)
        {
            TalkPanel.ChildPanel = null;
        }
    }

    public override GameObject AddPersonalityChangePanel(MasterItem item, HumanData hd, int slotNo = 0, AbstractPanel.CloseDelegate closeDelegate = null)
    {
        if ((TalkPanel != null) && (TalkPanel.ChildPanel == null))
        {
            TalkPanel.ChildPanel = base.AddPersonalityChangePanel(item, hd, slotNo, talkChildPanelClosed);
            return TalkPanel.ChildPanel;
        }
        else
        {
            return base.AddPersonalityChangePanel(item, hd, slotNo, closeDelegate);
        }
    }

    public override GameObject AddEnchantChangeListPanel(AnimalData target, int slotNo = 0, AbstractPanel.CloseDelegate closeDelegate = null)
    {
        if ((TalkPanel != null) && (TalkPanel.ChildPanel == null))
        {
            TalkPanel.ChildPanel = base.AddEnchantChangeListPanel(target, slotNo, talkChildPanelClosed);
            return TalkPanel.ChildPanel;
        }
        else
        {
            return base.AddEnchantChangeListPanel(target, slotNo, closeDelegate);
        }
    }

    public void StartMisisonProgressAnimation()
    {
        if (mainPanel != null)
        {
            mainPanel.StartMisisonProgressAnimation();
        }
    }

    /// <summary>PCスワップモード</summary>
    public enum SwapPlayerMode
    {
        /// <summary>入学</summary>
        Admission,

        /// <summary>卒業</summary>
        Graduation,

        /// <summary>会話から</summary>
        Talk,
    }

    /// <summary>
    /// Holds the chosen character across the chain of alert callbacks until swapPlayer passes it to
    /// WorldData.SwapPC; swapPlayerFinished clears it.
    /// </summary>
    private HumanData swapPlayerNewPC;

    public void AddSwapPlayerPanel(SwapPlayerMode mode, HumanData newPC)
    {
        swapPlayerNewPC = newPC;

        // Admission offers swap or later. Graduation offers no or swap under a red-tagged title,
        // and choosing no leads to a second confirmation. Talk offers swap or quit. Buttons name
        // their handlers as strings on this GameObject, so renaming a handler breaks its button.
        switch (mode)
        {
            case SwapPlayerMode.Admission:
                AddAlertPanel(
                    AbstractRoot.AlertType.Large,
                    SystemTextExt.GetText(SystemText.SwapPlayerAdmission),
                    new AlertPanel.ButtonParam[] { 
						new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.ButtonSwapPC), this.gameObject, "swapPlayerButtonClick", true, AtlasImage.button_foot_green), 
						new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.Later), this.gameObject, "swapPlayerCancelButtonClick", true, AtlasImage.button_foot_green) },
                    SystemTextExt.GetText(SystemText.Notice),
                    true);
                break;

            case SwapPlayerMode.Graduation:
                AddAlertPanel(
                    AbstractRoot.AlertType.Normal,
                    SystemTextExt.GetText(SystemText.SwapPlayerGraduation),
                    new AlertPanel.ButtonParam[] { 
						new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.No), this.gameObject, "swapPlayerNoButtonClick", true, AtlasImage.button_foot_green),
						new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.ButtonSwapPC), this.gameObject, "swapPlayerButtonClick", true, AtlasImage.button_foot_green) },
                    "[ff0000]" + SystemTextExt.GetText(SystemText.Important) + "[-]",
                    true);
                break;

            case SwapPlayerMode.Talk:
                AddAlertPanel(
                    AbstractRoot.AlertType.Normal,
                    SystemTextExt.GetText(SystemText.SwapPlayerTalk),
                    new AlertPanel.ButtonParam[] { 
						new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.ButtonSwapPC), this.gameObject, "swapPlayerButtonClick", true, AtlasImage.button_foot_green), 
						new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.Quit), this.gameObject, "swapPlayerCancelButtonClick", true, AtlasImage.button_foot_green) },
                    SystemTextExt.GetText(SystemText.Confirm),
                    true);
                break;
        }

        // コンフィグ用でポーズにする
        WorldData.PauseAllAnimals(WorldData.PauseMode.Config);
    }

    private void swapPlayerButtonClick()
    {
        playSE("se_ok");
        swapPlayerInfoOpen();
    }

    private void swapPlayerNoButtonClick()
    {
        playSE("se_ok");
        // Second confirmation: the swap button still leads to the swap flow, while Yes confirms
        // not swapping and ends through the cancel handler.
        AddAlertPanel(
            AbstractRoot.AlertType.Normal,
            SystemTextExt.GetText(SystemText.NotSwapConfirm),
            new AlertPanel.ButtonParam[] { 
						new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.ButtonSwapPC), this.gameObject, "swapPlayerButtonClick", true, AtlasImage.button_foot_green), 
						new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.Yes), this.gameObject, "swapPlayerCancelButtonClick", true, AtlasImage.button_foot_green)},
                    SystemTextExt.GetText(SystemText.FinalConfirm),
                    true);
    }

    private void swapPlayerCancelButtonClick()
    {
        playSE("se_ok");
        swapPlayerFinished();
    }

    private void swapPlayerInfoOpen()
    {
        // Shows the character-slot explanation; its OK button moves on to the slot list.
        AddAlertPanel(AbstractRoot.AlertType.Normal,
            SystemTextExt.GetText(SystemText.CharacterSlotInfoMessage),
            new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.OK), this.gameObject, "swapPlayerInfoCloseButtonClick", true, AtlasImage.button_foot_green),
            SystemTextExt.GetText(SystemText.CharacterSlotInfoTitle),
            true);

        // チュートリアル：引き継ぎガイド
        WorldData.TutorialInfo.Panel(WorldData.PlayerData, TutorialData.ID.GuideInherit, null, true);
    }

    private void swapPlayerInfoCloseButtonClick()
    {
        playSE("se_ok");
        // AppendSlotPC runs before the slot list opens; that list's swap delegate continues the
        // flow at swapPlayerDelegate.
        WorldData.PlayerData.AppendSlotPC();
        AddCharacterSlotListPanel(new CharacterSlotListPanel.SwapPlayerDelegate(swapPlayerDelegate));
    }

    private void swapPlayerDelegate()
    {
        // The as-is and collect buttons become false and true for isCollect in swapPlayer.
        base.AddAlertPanel(
            AbstractRoot.AlertType.Normal,
            SystemTextExt.GetText(SystemText.SwapPlayerCollectConfirm),
            new AlertPanel.ButtonParam[] { 
				new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.AsItIs), this.gameObject, "swapPlayerAsItIsButtonClick", true, AtlasImage.button_foot_green), 
				new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.Collect), this.gameObject, "swapPlayerCollectButtonClick", true, AtlasImage.button_foot_green) },
            null,
            true);
    }

    private void swapPlayerAsItIsButtonClick()
    {
        playSE("se_ok");
        swapPlayer(false);
    }

    private void swapPlayerCollectButtonClick()
    {
        playSE("se_ok");
        swapPlayer(true);
    }

    private void swapPlayer(bool isCollect)
    {
        // Only the final chosen path reaches this, passing the character stored at the start.
        WorldData.SwapPC(swapPlayerNewPC, true, isCollect);
        swapPlayerFinished();
    }

    private void swapPlayerFinished()
    {
        swapPlayerNewPC = null;
        WorldData.ResumeAllAnimals(WorldData.PauseMode.Config);
    }

    public bool IsEnableVirtualJoystick
    {
        get
        {
            // For example, if the only panel child is the main panel, count reaches 1 and the
            // result is true. A second child carrying AbstractPanel, such as an alert, returns
            // false at once.
            if ((mainPanel != null) && mainPanel.IsEnableVirtualJoystick)
            {
                int count = 0;
                for (int i = 0; i < gameObject.transform.childCount; i++)
                {
                    if (gameObject.transform.GetChild(i).GetComponent<AbstractPanel>() != null)
                    {
                        if (count >= 1)
                        {
                            return false;
                        }
                        else
                        {
                            count++;
                        }
                    }
                }

                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
