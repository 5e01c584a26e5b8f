/*
 * Lets the player enter a migrant password, but only when at least two free homes exist. A
 * password that passes the check starts a MigrantData.ViewOne lookup. The first returned character
 * opens the profile panel in Registration mode, and after a registration this panel refreshes
 * itself.
 */
using System.Collections.Generic;

public class MigrantPasswordInputPanel : AbstractPanel
{
    public UILabel WarningLabel;

    public UIInput PasswordInputField;

    private bool isCanPasswordInput;

    public UIButton DecisionButton;

    private MigrantData migrantData;

    public void Initialize()
    {
        this.initialize();
        this.reflesh();
    }

    private void reflesh()
    {
        int countFreeHome = WorldData.Companys.Traveler.CountFreeHome;
        // For example, one free home gives false, so the warning text is shown and the input field
        // and decision button are hidden.
        this.isCanPasswordInput = countFreeHome >= 2;
        if (this.WarningLabel != null)
        {
            string text = null;
            if (!this.isCanPasswordInput)
            {
                text = SystemTextExt.GetText(SystemText.MigrantPasswordCanNotInput);
            }
            this.WarningLabel.text = text;
        }
        if (this.PasswordInputField != null)
        {
            // The field is cleared on every refresh, including after a successful registration.
            this.PasswordInputField.value = null;
            this.PasswordInputField.gameObject.SetActive(this.isCanPasswordInput);
        }
        if (this.DecisionButton != null)
        {
            this.DecisionButton.gameObject.SetActive(this.isCanPasswordInput);
        }
    }

    public void DecisionButtonClick()
    {
        this.playSE("se_ok");
        string pass = (this.PasswordInputField != null) ? this.PasswordInputField.value : null;
        // A password rejected by CheckMakeGuestPassword shows an error alert without starting a
        // lookup, and this panel stays open.
        if (CompanyTraveler.CheckMakeGuestPassword(pass))
        {
            this.startViewOne(pass);
            return;
        }
        string text = SystemTextExt.GetText(SystemText.MigrantPasswordError);
        base.Root.AddAlertPanel(AbstractRoot.AlertType.Normal, text, new AlertPanel.ButtonParam[1]
        {
            new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.OK), base.gameObject, "alertCloseButtonClick", isClose: true, AtlasImage.button_foot_green)
        });
    }

    private void startViewOne(string pass)
    {
        // A non-null migrantData means a lookup is in flight, so repeated taps do not start a
        // second one.
        if (this.migrantData == null)
        {
            this.migrantData = MigrantData.ViewOne(pass, successViewOne, errorViewOne);
        }
    }

    private void successViewOne()
    {
        if (this.migrantData != null)
        {
            List<MigrantData.MigrantCharacter> listMigrants = this.migrantData.ListMigrants;
            if (listMigrants != null && listMigrants.Count > 0)
            {
                MigrantData.MigrantCharacter migrantCharacter = listMigrants[0];
                if (migrantCharacter != null)
                {
                    base.Root.AddMigrantCharacterProfilePanel(this.migrantData, migrantCharacter, MigrantCharacterProfilePanel.Modes.Registration, registrationSuccess);
                    // Cleared so another password can be looked up after the profile panel
                    // returns.
                    this.migrantData = null;
                    return;
                }
            }
        }
        // A missing or empty result is reported the same way as a failed lookup.
        this.errorViewOne();
    }

    private void errorViewOne()
    {
        string text = SystemTextExt.GetText(SystemText.MigrantPasswordError);
        // Unlike the rejected-password alert, this alert's OK closes the whole panel through
        // CloseButtonClick.
        base.Root.AddAlertPanel(AbstractRoot.AlertType.Normal, text, new AlertPanel.ButtonParam[1]
        {
            new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.OK), base.gameObject, "CloseButtonClick", isClose: true, AtlasImage.button_foot_green)
        });
    }

    private void registrationSuccess()
    {
        this.reflesh();
    }
}
