/*
 * Logs a player in or creates an account after checking the typed name and password.
 * DecisionButtonClick validates the input, disables the fields and stores one HttpRequest in
 * request, which blocks further submits until a callback or an alert button clears it. A
 * successful login may delete local save data and reloads world data. It then either sends a
 * recovery request or creates a LoadUserData that Update polls until the game starts. An "already
 * login!" error offers a forced login that resends the request with a different success callback.
 */
using System.Collections.Generic;
using UnityEngine;

public class AccountInputPanel : AbstractPanel {

	public UIInput NameInputField;
	public UIInput PasswordInputField;

	HttpRequest request;

	/// <summary>
	/// Whitelist for testAccountCode: ASCII letters, digits, underscore and hyphen. Any other
	/// character, such as a space, fails.
	/// </summary>
	private static readonly string okCode = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789_-";

	string inputName;
	string inputPass;
	bool isNewEntry;
	
	/// <summary>
	/// Toggled by the reread check button. When true, a successful login deletes local save data
	/// even if the account name matches.
	/// </summary>
	bool isReread;
	LoadUserData loadUserData;
	Dictionary<string, string> localAccount;

	/// <summary>
	/// Set once a create or login succeeds so later decision clicks are ignored. It is cleared
	/// again when loading user data fails.
	/// </summary>
	bool finished;

	public void Initialize() {
		base.initialize();
		loadUserData = null;
		localAccount = null;
		finished = false;
	}

	/// <summary>
	/// While a loader exists it is polled every frame. Communication keeps waiting. Error drops the
	/// loader and lets the player retry through the alert's back button. Finished calls GameStart
	/// once and then drops the loader.
	/// </summary>
	void Update() {
		if (loadUserData != null) {
			switch (loadUserData.TestLoading(true)) {
			case LoadUserData.Result.Communication:
				break;
			case LoadUserData.Result.Error:
				loadUserData = null;
				finished = false;
				Root.AddAlertPanel(AbstractRoot.AlertType.Normal
								   , SystemText.CommunicationError.GetText()
								   , new AlertPanel.ButtonParam(SystemText.Back.GetText(), gameObject, "alreadyBackButton", true, AtlasImage.button_foot_green));
				break;
			case LoadUserData.Result.Finished:
				loadUserData.GameStart();
				loadUserData = null;
				break;
			}
		}
	}

	public void RereadCheckButtonClick() {
		playSE("se_ok");
		isReread = !isReread;
	}

	public void DecisionButtonClick() {
		if (finished) {
			return;
		}
		if (request != null) {
			return;
		}
		if (NameInputField != null) {
			inputName = NameInputField.value;
			if (!string.IsNullOrEmpty(inputName)) {
				inputName = inputName.Replace("\r", string.Empty).Replace("\n", string.Empty);
			}
		}
		if (PasswordInputField != null) {
			inputPass = PasswordInputField.value;
			if (!string.IsNullOrEmpty(inputPass)) {
				inputPass = inputPass.Replace("\r", string.Empty).Replace("\n", string.Empty);
			}
		}
		// The password is passed as its own confirmation, so the mismatch rule cannot fail here;
		// only emptiness, length and characters matter.
		string mes = CheckInputNameAndPassword(inputName, inputPass, inputPass);
		if (mes == null) {
			// アカウント作成
			// 入力禁止
			NameInputField.enabled = false;
			PasswordInputField.enabled = false;
			if (isNewEntry) {
				// 作成
				request = new CreateRequest(inputName, inputPass, onSuccessCreateRequest, onErrorCreateRequest);
			}
			else {
				// login
				localAccount = WorldData.LoadLocalAccount();
				request = new LoginRequest(inputName, inputPass, onFinishLoginRequest1, onErrorLoginRequest);
			}

		}
		else {
			Root.AddAlertPanel(AbstractRoot.AlertType.Normal
							   , mes
							   , new AlertPanel.ButtonParam(SystemText.OK.GetText(), gameObject, "closeOkButton", true, AtlasImage.button_foot_green));
		}
		playSE("se_ok");
	}
	public override void Close(){
		GameSystem.Instance.GoTitle();
		base.Close();
	}

	/// <summary>
	/// Returns null for valid input, otherwise the message for the first failed rule, in order:
	/// empty name, empty password, name over 16, password over 16, bad name character, bad password
	/// character, confirmation differing. For example, a 17-character name with an empty password
	/// reports the empty password.
	/// </summary>
	public static string CheckInputNameAndPassword(string inputName, string inputPass, string inputConfirmPass) {

		if (string.IsNullOrEmpty(inputName) || inputName.Length == 0) {
			return SystemText.AccountInputNameEmpty.GetText();
		}
		if (string.IsNullOrEmpty(inputPass) || inputPass.Length == 0) {
			return SystemText.AccountInputPasswordEmpty.GetText();
		}
		if (inputName.Length > 16) {
			return string.Format(SystemText.AccountInputNameLimit.GetText(), 16);
		}
		if (inputPass.Length > 16) {
			return string.Format(SystemText.AccountInputPasswordLimit.GetText(), 16);
		}
		if (!testAccountCode(inputName)) {
			return SystemText.AccountInputNameIllegalCharacter.GetText();
		}
		if (!testAccountCode(inputPass)) {
			return SystemText.AccountInputPasswordIllegalCharacter.GetText();
		}
		if (!inputPass.Equals(inputConfirmPass)) {
			return SystemText.AccountInputNewPasswordMismatch.GetText();
		}
		return null;
	}
	/// <summary>
	/// Each character is checked as a one-character substring of okCode; an empty string passes
	/// because the loop never runs.
	/// </summary>
	static bool testAccountCode(string str) {
		int len = str.Length;
		for (int i = 0 ; i < len ; ++i) {
			string code = str.Substring(i, 1);
			if (okCode.Contains(code)) {
				continue;
			}
			return false;
		}
		return true;
	}
	
	void onSuccessCreateRequest(HttpRequest request) {
		finished = true;
		GameSystem.Instance.LoadScene("CharacterCreate", 0.5f);
	}
	/// <summary>
	/// Any create failure is shown as a duplicate name. request stays set until the alert's OK
	/// clears it and re-enables the fields.
	/// </summary>
	void onErrorCreateRequest(HttpRequest request) {
		Root.AddAlertPanel(AbstractRoot.AlertType.Normal
						   , SystemText.AccountInputNameOverlap.GetText()
						   , new AlertPanel.ButtonParam(SystemText.OK.GetText(), gameObject, "closeOkButton", true, AtlasImage.button_foot_green));
	}

	void onFinishLoginRequest1(HttpRequest request) {
		finished = true;
		// Local data is wiped only when both names are known and either reread is ticked or the
		// names differ ignoring case. For example, local "Abc" and server "abc" keep the data.
		if (localAccount != null && localAccount.ContainsKey("user_name") &&
		    request.Response != null && request.Response.ContainsKey("user_name")) {
			if (isReread || !((string) request.Response["user_name"]).ToLower().Equals(localAccount["user_name"].ToLower())) {
				// 現在のロカールなデータを削除
				GameSystem.Instance.FileManager.DeleteLocalSaveData(true);
			}
		}

		WorldData.Load();

		if (!HumanData.IsEnablePlayer) {
			// 復旧処理
			this.request = new UserWorldRecovRequest(onFinishRecovRequest, onErrorRecovRequest);
		}
		else {
			loadUserData = new LoadUserData();
		}
	}
	void onFinishLoginRequest2(HttpRequest request) {
		// 復旧処理
		this.request = new UserWorldRecovRequest(onFinishRecovRequest, onErrorRecovRequest);
	}
	void onErrorLoginRequest(HttpRequest request) {
		// Only the first 14 characters of the error, the marker's length, are compared. Any
		// message starting with "already login!" offers the forced login, and request stays set
		// meanwhile.
		string already = "already login!";
		int len = already.Length;
		string mes = (request == null) ? null : request.ErrorMessage;
		if (mes != null && mes.Length > len) {
			mes = mes.Substring(0, len);
		}

		if (!string.IsNullOrEmpty(mes) && mes == already) {
			// 強制ログイン？
			Root.AddAlertPanel(AbstractRoot.AlertType.Large
							   , SystemText.LoginPowConfirm.GetText()
							   , new AlertPanel.ButtonParam[]{
				new AlertPanel.ButtonParam(SystemText.Login.GetText(), gameObject, "loginButtonClick", true, AtlasImage.button_foot_green),
				new AlertPanel.ButtonParam(SystemText.Close.GetText(), gameObject, "alreadyBackButton", true, AtlasImage.button_foot_green),
			});
			return;
		}

		this.request = null;
		Root.AddAlertPanel(AbstractRoot.AlertType.Normal
						   , SystemText.LoginError.GetText()
						   , new AlertPanel.ButtonParam(SystemText.OK.GetText(), gameObject, "closeOkButton", true, AtlasImage.button_foot_green));
	}
	/// <summary>
	/// alreadyBackButton and closeOkButton are named as strings by the alert buttons. Both clear
	/// request and re-enable the inputs so the player can retry.
	/// </summary>
	void alreadyBackButton() {
		request = null;
		alertCloseButtonClick();
		NameInputField.enabled = true;
		PasswordInputField.enabled = true;
	}
	void closeOkButton() {
		request = null;
		alertOKButtonClick();
		NameInputField.enabled = true;
		PasswordInputField.enabled = true;
	}

	/// <summary>
	/// Local PC data is dropped and world data reloaded from the server. With still no player the
	/// game goes to character creation, otherwise user data loading starts.
	/// </summary>
	void onFinishRecovRequest(HttpRequest request) {
		// ローカルのデータを削除
		GameSystem.Instance.FileManager.DeleteLocalSavePC();
		// サーバから回収してくる
		WorldData.Load();
		WorldData.IsLoadSaveDataFromServer = true;
		if (!HumanData.IsEnablePlayer) {
			// キャラ作成シーンへ
			GameSystem.Instance.LoadScene("CharacterCreate", 0.5f);
		}
		else {
			loadUserData = new LoadUserData();
		}
	}
	void onErrorRecovRequest(HttpRequest request) {
		// ローカルのデータを削除
		GameSystem.Instance.FileManager.DeleteLocalSavePC();
		WorldData.IsLoadSaveDataFromServer = true;
		// キャラ作成シーンへ
		GameSystem.Instance.LoadScene("CharacterCreate", 0.5f);
	}

	void loginButtonClick() {
		playSE("se_ok");
		PlayerPrefs.SetString("login_key", "New Global Session Key");
		request = new LoginRequest(inputName, inputPass, onFinishLoginRequest2, onErrorLoginRequest);
	}
}
