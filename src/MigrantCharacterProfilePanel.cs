/*
 * Shows one migrant character's model and info in one of three modes: a registered character,
 * registration from a password, or password issue. Initialize picks the title, message and
 * decision-button text per mode, loads the human model and toggles per-mode objects. The decision
 * button then starts a guest creation on WorldData.Companys.Traveler or opens the password issue
 * confirm panel. The model drawer is disabled while an alert or child panel is on top and
 * re-enabled when it closes. finishedDelegate is called at most once, when registration or issuing
 * succeeds.
 */
using UnityEngine;

[RequireComponent(typeof(HumanModelDrawer))]
[RequireComponent(typeof(MigrantCharacterInfoDrawer))]
public class MigrantCharacterProfilePanel : AbstractPanel
{
    public delegate void FinishedDelegate();

    public enum Modes
    {
        Registered,
        Registration,
        PasswordIssue
    }

    protected FinishedDelegate finishedDelegate;

    public UILabel MessageLabel;

    public GameObject MessageObject;

    public UIButton DecisionButton;

    private Modes mode;

    private MigrantData migrantData;

    private MigrantData.MigrantCharacter character;

    /// <summary>
    /// Indexed by the Modes value, so the array order must match the enum: element 0 for
    /// Registered, 1 for Registration and 2 for PasswordIssue.
    /// </summary>
    public GameObject[] ModeOnlyObjects = new GameObject[EnumUtility.Length<Modes>()];

    private bool isRegistered => this.mode == Modes.Registered;

    private bool isRegistration => this.mode == Modes.Registration;

    private bool isPasswordIssue => this.mode == Modes.PasswordIssue;

    /// <summary>
    /// Looked up with GetComponent on every access; RequireComponent keeps the component on the
    /// object.
    /// </summary>
    private HumanModelDrawer modelDrawer => this.GetComponent<HumanModelDrawer>();

    public void Initialize(MigrantData md, MigrantData.MigrantCharacter mc, Modes mode, FinishedDelegate finishedDelegate = null)
    {
        // A null character logs an error and returns before initialize, so none of the panel is
        // set up.
        if (mc == null)
        {
            Debug.LogError("MigrantCharacter is not found");
            return;
        }
        this.migrantData = md;
        this.character = mc;
        this.mode = mode;
        this.finishedDelegate = finishedDelegate;
        this.initialize();
        string text;
        string text2;
        string text3;
        // text goes to the common header, text2 to the message and text3 to the decision button.
        // Registered leaves both text2 and text3 null, which hides the message object and the
        // button.
        switch (mode)
        {
            case Modes.Registration:
                text = SystemTextExt.GetText(SystemText.MigrantPasswordInput);
                text2 = SystemTextExt.GetText(SystemText.MigrantPasswordInputCofirm);
                text3 = SystemTextExt.GetText(SystemText.Receiving);
                break;
            case Modes.PasswordIssue:
                text = SystemTextExt.GetText(SystemText.MigrantPasswordIssue);
                text2 = SystemTextExt.GetText(SystemText.MigrantPasswordIssueConfirm);
                text3 = SystemTextExt.GetText(SystemText.Issue);
                break;
            default:
                text = SystemTextExt.GetText(SystemText.MigrantCharacterListTitle);
                text2 = null;
                text3 = null;
                break;
        }
        this.addCommonParts(text);
        if (this.MessageLabel != null)
        {
            this.MessageLabel.text = text2;
        }
        if (this.MessageObject != null)
        {
            this.MessageObject.SetActive(text2 != null);
        }
        if (this.DecisionButton != null)
        {
            bool flag = text3 != null;
            this.DecisionButton.gameObject.SetActive(flag);
            if (flag)
            {
                UILabel componentInChildren = this.DecisionButton.GetComponentInChildren<UILabel>();
                if (componentInChildren != null)
                {
                    componentInChildren.text = text3;
                }
            }
        }
        this.reloadModel();
        MigrantCharacterInfoDrawer component = this.GetComponent<MigrantCharacterInfoDrawer>();
        if (component != null)
        {
            component.Initialize(this.character);
        }
        // For example, in PasswordIssue mode only element 2 is activated and the others are
        // deactivated.
        for (int i = 0; i < this.ModeOnlyObjects.Length; i++)
        {
            GameObject gameObject = this.ModeOnlyObjects[i];
            if (this.ModeOnlyObjects[i] != null)
            {
                gameObject.SetActive(i == (int)mode);
            }
        }
    }

    /// <summary>
    /// The now-loading panel stays until modelLoaded removes it, when the drawer reports that it is
    /// done.
    /// </summary>
    private void loadModel()
    {
        if (this.modelDrawer != null)
        {
            this.modelDrawer.Initialize(this.character.GetAppearanceData(), this.character.CostumeId, this.character.GetAccessoryData(), this.character.GetFaceBaseType, this.character.GetFacePartsType, this.modelLoaded);
            this.addNowLoadingPanel();
        }
    }

    private void modelLoaded(AnimalModelDrawer amd)
    {
        this.setEnabledModel(enabled: true);
        this.removeNowLoadingPanel();
    }

    private void reloadModel()
    {
        // The drawer stays disabled until modelLoaded, so the model is shown only once loaded.
        this.setEnabledModel(enabled: false);
        this.loadModel();
    }

    private void setEnabledModel(bool enabled)
    {
        if (this.modelDrawer != null)
        {
            this.modelDrawer.enabled = enabled;
        }
    }

    /// <summary>
    /// Re-enables the model that CopyButtonClick hid, once its alert is dismissed.
    /// </summary>
    protected override void alertCloseButtonClick()
    {
        base.alertCloseButtonClick();
        this.setEnabledModel(enabled: true);
    }

    /// <summary>
    /// Clearing the delegate after the call keeps the owner from being notified twice.
    /// </summary>
    private void finished()
    {
        if (this.finishedDelegate != null)
        {
            this.finishedDelegate();
            this.finishedDelegate = null;
        }
    }

    private void finishButtonClick()
    {
        this.finished();
        this.CloseButtonClick();
    }

    public void DecisionButtonClick()
    {
        this.playSE("se_ok");
        switch (this.mode)
        {
            // Registered mode hides the decision button, so nothing is done here.
            case Modes.Registered:
                break;
            case Modes.Registration:
                this.makeGuestStart();
                break;
            case Modes.PasswordIssue:
                this.passwordIssueConfirm();
                break;
        }
    }

    public void CopyButtonClick()
    {
        this.playSE("se_ok");
        // Copies the character's Code to the clipboard and hides the model while the alert is
        // shown.
        UuidPlugin.SetClipBoard(this.character.Code);
        this.setEnabledModel(enabled: false);
        base.Root.AddAlertPanel(AbstractRoot.AlertType.Small, SystemTextExt.GetText(SystemText.CopyPasswordToClipBoard), new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.OK), base.gameObject, "alertCloseButtonClick", isClose: true, AtlasImage.button_foot_green));
    }

    private void passwordIssueConfirm()
    {
        this.playSE("se_ok");
        // The confirm panel calls migrantPasswordIssueFinished once a password has been issued. It
        // calls migrantPasswordIssueConfirmPanelClosed when it closes, which re-enables the model.
        base.Root.AddMigrantPasswordIssueConfirmPanel(this.migrantData, this.character, migrantPasswordIssueFinished, migrantPasswordIssueConfirmPanelClosed);
        this.setEnabledModel(enabled: false);
    }

    /// <summary>
    /// Runs finished first, so the owner's callback fires before this panel closes.
    /// </summary>
    private void migrantPasswordIssueFinished()
    {
        this.finished();
        this.Close();
    }

    private void migrantPasswordIssueConfirmPanelClosed()
    {
        this.setEnabledModel(enabled: true);
    }

    /// <summary>
    /// Returns whether the request was started. The model is hidden only then, and
    /// makeGuestFinished reports the outcome.
    /// </summary>
    private bool makeGuestStart()
    {
        if (WorldData.Companys.Traveler.MakeGuest(this.character.Code, makeGuestFinished))
        {
            this.setEnabledModel(enabled: false);
            return true;
        }
        return false;
    }

    private void makeGuestFinished(HumanData newTraveler)
    {
        // A null traveler is treated as a failed request. On success, the OK button calls
        // finishButtonClick, which notifies the owner and closes.
        if (newTraveler != null)
        {
            string text = string.Format(SystemTextExt.GetText(SystemText.MigrantPasswordInputSuccess), newTraveler.FullName);
            base.Root.AddAlertPanel(AbstractRoot.AlertType.Small, text, new AlertPanel.ButtonParam[1]
            {
                new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.OK), base.gameObject, "finishButtonClick", isClose: true, AtlasImage.button_foot_green)
            });
        }
        else
        {
            this.errorMigrant();
        }
    }

    private void errorMigrant()
    {
        // The OK button closes this panel through CloseButtonClick, so the model is left disabled.
        this.setEnabledModel(enabled: false);
        string text = SystemTextExt.GetText(SystemText.CommunicationError);
        base.Root.AddAlertPanel(AbstractRoot.AlertType.Normal, text, new AlertPanel.ButtonParam[1]
        {
            new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.OK), base.gameObject, "CloseButtonClick", isClose: true, AtlasImage.button_foot_green)
        });
    }
}
