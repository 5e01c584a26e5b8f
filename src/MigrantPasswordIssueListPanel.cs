/*
 * Lists characters the player can issue migrant passwords for, in three tabs: the current player
 * and non-empty save slots, good friends, and family. The cells are built from local data. The
 * MigrantData.ViewList request only triggers a rebuild when it answers; it is also handed to the
 * profile panel, where the confirm panel uses it to warn about names already listed. Animals are
 * paused in Etc mode from Initialize until Close. Selecting a row opens the profile panel in
 * PasswordIssue mode, and a finished issue fetches the list again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MigrantPasswordIssueListPanel : AbstractListPanel
{
    public UILabel MessageLabel;

    private MigrantData migrantData;

    private int currentTab;

    public void Initialize()
    {
        WorldData.PauseAllAnimals(WorldData.PauseMode.Etc);
        if (this.MessageLabel != null)
        {
            this.MessageLabel.text = SystemTextExt.GetText(SystemText.MigrantPasswordIssueMessage);
        }
        this.addCommonParts(SystemTextExt.GetText(SystemText.MigrantPasswordIssue));
        this.setNoCellLabelText(SystemTextExt.GetText(SystemText.ListNoCell));
        // On a fresh panel currentTab is 0, so this switches to tab 1. The list is not rebuilt
        // here because the ViewList reply rebuilds it.
        this.changeTab(1, isReflesh: false);
        this.startViewList();
        this.initialize();
    }

    /// <summary>
    /// migrantData is non-null while a list is held or requested, so only one request runs until
    /// passwordIssueFinished clears it.
    /// </summary>
    private void startViewList()
    {
        if (this.migrantData == null)
        {
            this.migrantData = MigrantData.ViewList(viewListSuccess, viewListError);
        }
    }

    private void viewListSuccess()
    {
        this.RefleshCellList();
    }

    /// <summary>
    /// An error still rebuilds the list, since the cells do not depend on the reply.
    /// </summary>
    private void viewListError()
    {
        this.RefleshCellList();
    }

    protected override void createCellList()
    {
        List<HumanData> list = new List<HumanData>();
        // The list only tracks HumanData cells. Save-slot cells are built from SlotPC and are not
        // checked against it.
        if (this.currentTab == 1)
        {
            if (this.createCell(this.playerData))
            {
                list.Add(this.playerData);
            }
            // Slots are numbered from 1 up to LimitSlot inclusive.
            for (int i = 1; i <= WorldData.SaveData.LimitSlot; i++)
            {
                SaveInfo.SlotPC slotPC = WorldData.SaveData.GetSlotPC(i);
                if (slotPC != null && !slotPC.IsEmpty)
                {
                    MigrantData.MigrantCharacter migrantCharacter = new MigrantData.MigrantCharacter(slotPC);
                    string title = slotPC.IsPlayer ? SystemTextExt.GetText(SystemText.NowPC) : slotPC.GenerationText;
                    this.createCell(migrantCharacter, title);
                }
            }
        }
        else if (this.currentTab == 2)
        {
            if (this.playerData.ListFriends != null)
            {
                for (int j = 0; j < this.playerData.ListFriends.Length; j++)
                {
                    // Only friends whose Data is set and who are IsOverGoodFriend are listed, each
                    // human once.
                    if (this.playerData.ListFriends[j].Data != null && this.playerData.ListFriends[j].IsOverGoodFriend)
                    {
                        HumanData getHuman = this.playerData.ListFriends[j].Data.GetHuman;
                        if (getHuman != null && !list.Contains(getHuman) && this.createCell(getHuman))
                        {
                            list.Add(getHuman);
                        }
                    }
                }
            }
        }
        else if (this.currentTab == 3)
        {
            List<HumanData> listFamily = this.playerData.ListFamily;
            if (listFamily != null)
            {
                foreach (HumanData item in listFamily)
                {
                    if (!list.Contains(item) && this.createCell(item))
                    {
                        list.Add(item);
                    }
                }
            }
        }
        this.updateNoCellLabel();
    }

    private bool createCell(HumanData hd)
    {
        // Only living, visible adults get a row. The title is the NowPC text for the player and
        // otherwise the blood relation from the player's profile to this human.
        if (hd != null && hd.IsLiving && !hd.IsHide && hd.IsAdult)
        {
            MigrantData.MigrantCharacter migrantCharacter = new MigrantData.MigrantCharacter(hd);
            if (migrantCharacter != null)
            {
                string title = (!hd.IsPlayer) ? BloodData.Label(BloodData.GetRelation(WorldData.PlayerData.Profile, hd.Profile)) : SystemTextExt.GetText(SystemText.NowPC);
                return this.createCell(migrantCharacter, title);
            }
        }
        return false;
    }

    /// <summary>
    /// Returns true only when a cell object was created and has a MigrantPasswordIssueListCell to
    /// initialize.
    /// </summary>
    private bool createCell(MigrantData.MigrantCharacter mc, string title)
    {
        if (mc != null)
        {
            GameObject gameObject = this.createCell();
            if (gameObject != null)
            {
                MigrantPasswordIssueListCell component = gameObject.GetComponent<MigrantPasswordIssueListCell>();
                if (component != null)
                {
                    component.Initialize(this, mc, title);
                    return true;
                }
            }
        }
        return false;
    }

    public override void Close()
    {
        WorldData.ResumeAllAnimals(WorldData.PauseMode.Etc);
        base.Close();
    }

    public void SelectCell(MigrantPasswordIssueListCell cell)
    {
        if (cell != null)
        {
            base.Root.AddMigrantCharacterProfilePanel(this.migrantData, cell.Character, MigrantCharacterProfilePanel.Modes.PasswordIssue, passwordIssueFinished);
        }
    }

    private void passwordIssueFinished()
    {
        // Dropping migrantData lets startViewList fetch a fresh list, so a newly issued character
        // is included for the next selection.
        this.migrantData = null;
        this.startViewList();
    }

    public void Tab1ButtonClick()
    {
        this.changeTab(1, isReflesh: true);
    }

    public void Tab2ButtonClick()
    {
        this.changeTab(2, isReflesh: true);
    }

    public void Tab3ButtonClick()
    {
        this.changeTab(3, isReflesh: true);
    }

    private void changeTab(int tab, bool isReflesh)
    {
        // Choosing the current tab again does nothing, not even the sound. Tabs are numbered 1 to
        // 3, while toggle indexes start at 0.
        if (tab != this.currentTab)
        {
            this.currentTab = tab;
            this.toggleController.SetActiveToggle(tab - 1);
            if (isReflesh)
            {
                this.RefleshCellList();
            }
            this.playSE("se_tab");
        }
    }
}
