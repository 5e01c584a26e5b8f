/*
 * Confirms issuing a password for one migrant character in exchange for one item with id 4750,
 * then shows the issued code. The panel has two states keyed on requestCharacter. Before issue it
 * shows the item, a warning and either the issue button or the shop button. After a successful
 * MigrantData.Append it consumes one item and shows the code for copying. reflesh rebuilds the
 * whole view from the current item count and state; it reruns after the shop closes and after
 * issuing. The finished callback fires only when the panel closes after a password was issued.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(ItemInfoDrawer))]
public class MigrantPasswordIssueConfirmPanel : AbstractPanel
{
    public delegate void FinishedDelegate();

    protected FinishedDelegate finishedDelegate;

    public GameObject ConfirmObject;

    public GameObject FinishedObject;

    public UILabel MessageLabel;

    public UILabel WarningLabel;

    public GameObject IssueButton;

    public GameObject ShopButton;

    public UILabel CodeLabel;

    private MigrantData migrantData;

    private MigrantData.MigrantCharacter character;

    /// <summary>
    /// Set once an Append request starts and never cleared, so one panel issues at most once.
    /// </summary>
    private MigrantData request;

    private MigrantData.MigrantCharacter requestCharacter;

    private ItemData passport;

    /// <summary>
    /// Set from the first character in the Append response; everything after issuing keys on this.
    /// </summary>
    private bool isFinished => this.requestCharacter != null;

    private string code => (this.requestCharacter != null) ? this.requestCharacter.Code : null;

    /// <summary>
    /// Depends on reflesh having built passport, so the item count is the one read at the last
    /// refresh.
    /// </summary>
    private bool isHavePassport => this.passport.IsExist && this.passport.Count > 0;

    public void Initialize(MigrantData md, MigrantData.MigrantCharacter mc, FinishedDelegate finishedDelegate, CloseDelegate closeDelegate = null)
    {
        this.migrantData = md;
        this.character = mc;
        this.closeDelegate = closeDelegate;
        this.finishedDelegate = finishedDelegate;
        this.initialize();
        this.reflesh();
    }

    private void reflesh()
    {
        // Rebuilt from the player's current count each time, so an item bought in the shop shows
        // up on the next refresh.
        this.passport = new ItemData(4750u, this.playerData.CountItem(4750u));
        ItemInfoDrawer component = this.GetComponent<ItemInfoDrawer>();
        if (component != null)
        {
            component.Initialize(this.passport);
        }
        if (this.ConfirmObject != null)
        {
            this.ConfirmObject.SetActive(!this.isFinished);
        }
        if (this.FinishedObject != null)
        {
            this.FinishedObject.SetActive(this.isFinished);
        }
        if (!this.isFinished)
        {
            if (this.MessageLabel != null)
            {
                string text = string.Format(SystemTextExt.GetText(SystemText.MigrantPasswordIssueConfirmMessage), this.passport.Name, this.character.FullName);
                // The message is wrapped in the default color tag and closed with [-].
                this.MessageLabel.text = AbstractRoot.DefaultTextColorHex + text + "[-]";
            }
            if (this.WarningLabel != null)
            {
                if (this.isHavePassport)
                {
                    // A character in the fetched list with the same FullName gets Warning3 in
                    // warning color; matching is by name only. Otherwise Warning1 is shown in the
                    // default color.
                    if (this.migrantData != null && this.migrantData.ListMigrants != null && this.migrantData.ListMigrants.FindIndex((MigrantData.MigrantCharacter f) => f.FullName.Equals(this.character.FullName)) >= 0)
                    {
                        this.WarningLabel.text = SystemTextExt.GetText(SystemText.MigrantPasswordIssueConfirmWarning3);
                        this.WarningLabel.color = AbstractRoot.WarningTextColor;
                    }
                    else
                    {
                        this.WarningLabel.text = SystemTextExt.GetText(SystemText.MigrantPasswordIssueConfirmWarning1);
                        this.WarningLabel.color = AbstractRoot.DefaultTextColor;
                    }
                }
                else
                {
                    // Without the item, the warning names it and the shop button replaces the
                    // issue button.
                    this.WarningLabel.text = string.Format(SystemTextExt.GetText(SystemText.MigrantPasswordIssueConfirmWarning2), this.passport.Name);
                    this.WarningLabel.color = AbstractRoot.WarningTextColor;
                }
            }
            if (this.IssueButton != null)
            {
                this.IssueButton.SetActive(this.isHavePassport);
            }
            if (this.ShopButton != null)
            {
                this.ShopButton.SetActive(!this.isHavePassport);
            }
            if (this.CodeLabel != null)
            {
                this.CodeLabel.text = null;
            }
        }
        else
        {
            if (this.MessageLabel != null)
            {
                string text = string.Format(SystemTextExt.GetText(SystemText.MigrantPasswordIssueSuccess), this.character.FullName);
                string str = text;
                // Adds a second line, in warning color, with the tap-to-copy message.
                text = str + AbstractRoot.WarningTextColorHex + "\n" + SystemTextExt.GetText(SystemText.CopyTapMessage) + "[-]";
                this.MessageLabel.text = AbstractRoot.DefaultTextColorHex + text + "[-]";
            }
            if (this.WarningLabel != null)
            {
                this.WarningLabel.text = null;
            }
            if (this.CodeLabel != null)
            {
                this.CodeLabel.text = this.code;
            }
        }
    }

    public void IssueButtonClick()
    {
        // Skipped when a password is already issued, when the item is missing or when a request is
        // pending. The sound plays either way.
        if (!this.isFinished && this.isHavePassport && this.request == null)
        {
            this.request = MigrantData.Append(this.character, successMigrant, errorMigrant);
        }
        this.playSE("se_ok");
    }

    public void ShopButtonClick()
    {
        // Running reflesh when the shop closes picks up any item bought there.
        this.Root.AddShopPanel(117u, shopClosed);
        this.playSE("se_ok");
    }

    private void shopClosed()
    {
        this.reflesh();
    }

    private void successMigrant()
    {
        if (this.request != null)
        {
            List<MigrantData.MigrantCharacter> listMigrants = this.request.ListMigrants;
            if (listMigrants != null && listMigrants.Count > 0)
            {
                MigrantData.MigrantCharacter migrantCharacter = listMigrants[0];
                if (migrantCharacter != null)
                {
                    this.requestCharacter = migrantCharacter;
                    // One item is taken only after the server returns a character. The view then
                    // switches to the issued state.
                    this.playerData.AddItem(4750u, -1);
                    this.reflesh();
                    return;
                }
            }
        }
        // An empty response counts as a communication error. Its OK closes the panel without
        // calling finishedDelegate, since nothing was issued.
        this.errorMigrant();
    }

    private void errorMigrant()
    {
        string text = SystemTextExt.GetText(SystemText.CommunicationError);
        base.Root.AddAlertPanel(AbstractRoot.AlertType.Normal, text, new AlertPanel.ButtonParam[1]
        {
            new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.OK), base.gameObject, "CloseButtonClick", isClose: true, AtlasImage.button_foot_green)
        });
    }

    public void CopyButtonClick()
    {
        // Does nothing until a code has been issued.
        if (this.code != null)
        {
            UuidPlugin.SetClipBoard(this.code);
            base.Root.AddAlertPanel(AbstractRoot.AlertType.Small, SystemTextExt.GetText(SystemText.CopyPasswordToClipBoard), new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.OK), base.gameObject, "alertOKButtonClick", isClose: true, AtlasImage.button_foot_green));
            this.playSE("se_ok");
        }
    }

    public override void CloseButtonClick()
    {
        // The delegate is cleared after one call, so a second close cannot notify again.
        if (this.isFinished && this.finishedDelegate != null)
        {
            this.finishedDelegate();
            this.finishedDelegate = null;
        }
        base.CloseButtonClick();
    }
}
