/*
 * Lets a guest register a name and password, or a registered player change the password, by
 * sending an AccRenameRequest. Only guests can edit the name field. Other players keep
 * WorldData.MyAccountName and must type an old password equal to WorldData.MyAccountPass.
 * Validation reuses AccountInputPanel.CheckInputNameAndPassword with the real confirmation field.
 * A successful request updates the stored account before an alert closes the panel.
 */
using UnityEngine;

public class AccountSettingPanel : AbstractPanel {

	public UIInput NameInputField;
	public UIInput OldPasswordInputField;
	public UIInput NewPasswordInputField;
	public UIInput NewPasswordInputConfirmField;

	private bool isGuest;
	private HttpRequest request;

	private string inputName;
	private string inputPass;
	
	/// <summary>
	/// Always null for guests, whose old-password field is hidden, so DecisionButtonClick skips
	/// that comparison for them.
	/// </summary>
	private string oldInputPass {
		get {
			return isGuest ? null : (OldPasswordInputField != null) ? OldPasswordInputField.value : null;
		}
	}
	private string newInputPass {
		get {
			return (NewPasswordInputField != null) ? NewPasswordInputField.value : null;
		}
	}
	private string newInputConfirmPass {
		get {
			return (NewPasswordInputConfirmField != null) ? NewPasswordInputConfirmField.value : null;
		}
	}

	public void Initialize(CloseDelegate closeDelegate = null) {
		addCommonParts(SystemText.AccountSetting.GetText(), true, true);
		base.initialize();
		this.closeDelegate = closeDelegate;

		isGuest = WorldData.IsGuestAccount;

		// A non-guest already has an account, so the achievement is marked on opening.
		if (!isGuest) {
			WorldData.Achievement.SetComplete(AchievementData.Kind.MakeAccount);
		}

		if (NameInputField != null) {
			NameInputField.value = isGuest ? null : WorldData.MyAccountName;
			NameInputField.enabled = isGuest;
		}
		if (OldPasswordInputField != null) {
			OldPasswordInputField.gameObject.SetActive(!isGuest);
		}
	}

	public void DecisionButtonClick() {
		// A new submit is allowed once no request exists or the previous one has finished.
		if (request != null && !request.IsFinished) {
			return;
		}
		if (NameInputField != null && isGuest) {
			inputName = NameInputField.value;
			if (!string.IsNullOrEmpty(inputName)) {
				inputName = inputName.Replace("\r", string.Empty).Replace("\n", string.Empty);
			}
		}
		else {
			inputName = WorldData.MyAccountName;
		}
		inputPass = newInputPass;

		string mes;
		if (isGuest || (oldInputPass != null && oldInputPass.Equals(WorldData.MyAccountPass))) {
			mes = AccountInputPanel.CheckInputNameAndPassword(inputName, inputPass, newInputConfirmPass);
		}
		else {
			mes = SystemText.AccountInputOldPasswordMismatch.GetText();
		}
		if (mes == null){
			request = new AccRenameRequest(inputName, inputPass, onFinishAccRenRequest, onErrorAccRenRequest);
		}
		else {
			Root.AddAlertPanel(AbstractRoot.AlertType.Normal
							   , mes
							   , new AlertPanel.ButtonParam(SystemText.OK.GetText(), gameObject, "alertOKButtonClick", true, AtlasImage.button_foot_green));
		}
		playSE("se_ok");
	}

	void onFinishAccRenRequest(HttpRequest req) {
		request = null;
		// The stored name and password change only after the server accepts them.
		WorldData.ChangeAccount(inputName, inputPass);
		WorldData.Achievement.SetComplete(AchievementData.Kind.MakeAccount);
		Root.AddAlertPanel(AbstractRoot.AlertType.Normal
						   , SystemText.AccountInputFinished.GetText()
						   , new AlertPanel.ButtonParam(SystemText.OK.GetText(), gameObject, "CloseButtonClick", true, AtlasImage.button_foot_green));
	}
	void onErrorAccRenRequest(HttpRequest req) {
		request = null;
		// Any failure is reported as a duplicate name.
		Root.AddAlertPanel(AbstractRoot.AlertType.Normal
			  			   , SystemText.AccountInputNameOverlap.GetText()
			  			   , new AlertPanel.ButtonParam(SystemText.OK.GetText(), gameObject, "alertOKButtonClick", true, AtlasImage.button_foot_green));
	}

	public void ContactButtonClick() {
		playSE("se_ok");
		Root.AddWebPanel(GameSystem.URLType.Contact);
	}
}
