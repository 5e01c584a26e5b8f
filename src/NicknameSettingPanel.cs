/*
 * Lets the player enter a new nickname, check it, confirm it in an alert and send it with
 * RankingData. DecisionButtonClick runs checkName on the raw input and shows either the error or a
 * Yes/No confirmation. Yes calls nameInputFinishButtonClick by name, which checks the name again
 * and starts the request. The request field stays non-null while a request is pending, and
 * requestOK or requestNG clear it. On success the checked name is stored in WorldData.MyNickname,
 * which Initialize shows in NowNicknameLabel.
 */
using System;
using UnityEngine;

public class NicknameSettingPanel : AbstractPanel
{
	public UILabel NowNicknameLabel;
	public UIInput NewNicknameInputField;

	//通信クラスの初期化
	private RankingData request = null;



	/// <summary>
	/// Null when no input field is assigned; checkName then returns null with no error.
	/// </summary>
	private string newNickName
	{
		get
		{
			return NewNicknameInputField == null ? null : NewNicknameInputField.value;
		}
	}



	public void Initialize()
	{
		this.addCommonParts(SystemTextExt.GetText(SystemText.NicknameSetting), true, true);
		base.initialize();

		if (NowNicknameLabel != null)
		{
			NowNicknameLabel.text = WorldData.MyNickname;
		}
	}

	public void DecisionButtonClick()
	{
		this.playSE("se_ok");

		string err;
		string inputNewName = checkName(this.NewNicknameInputField.value, out err);

		if(err == null)
		{
			string messageText = string.Format(SystemTextExt.GetText(SystemText.NicknameInputConfirm), inputNewName);

			// The alert buttons name their handlers by string on this GameObject, so renaming a
			// handler such as nameInputFinishButtonClick also requires changing these strings.
			Root.AddAlertPanel(AbstractRoot.AlertType.Normal, messageText, new AlertPanel.ButtonParam[]
			{
				new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.No), this.gameObject, "alertCloseButtonClick", true, AtlasImage.button_foot_green),
				new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.Yes), this.gameObject, "nameInputFinishButtonClick", true, AtlasImage.button_foot_green),
			});
		}
		else
		{
			Root.AddAlertPanel(AbstractRoot.AlertType.Normal, err, new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.Back), this.gameObject, "alertOKButtonClick", true, AtlasImage.button_foot_green));
		}

	}

	/// <summary>
	/// Returns the trimmed input, with half-width katakana converted, and sets err to the first
	/// check that fails: empty, longer than 12 characters, containing a symbol, or an NG word. Null
	/// input returns null and leaves err null. Length is measured after trimming and conversion, so
	/// "  abc " counts as 3.
	/// </summary>
	private static string checkName(string inputName, out string err)
	{
		err = null;

		//入力がnullじゃない場合の時は
		//入力した文字から空白文字を削る
		if (inputName != null)
		{
			inputName = inputName.Trim();
			if (string.IsNullOrEmpty(inputName) || inputName.Length == 0)
			{
				err = SystemTextExt.GetText(SystemText.NicknameInputErrorEmpty);
			}
			else
			{
				if(UnityUtility.IsKatakanaHalf(inputName)) {
					inputName = UnityUtility.ToKatakanaFromKatakanaHalf(inputName);
				}

				if(inputName.Length > 12)
				{
					err = string.Format(SystemTextExt.GetText(SystemText.NicknameInputErrorLimitOver), 12);
				}
				else if(UnityUtility.IsContainsSymbol(inputName))
				{
					err = SystemTextExt.GetText(SystemText.NameInputErrorSymbol);
				}
				else if(IsNGWord(inputName))
				{
					err = SystemTextExt.GetText(SystemText.NameInputErrorNGWord);
				}
			}
		}
		return inputName;
	}

	private void nameInputFinishButtonClick()
	{
		// Blocks a second send while one is pending; requestOK and requestNG reset request, so the
		// name can be sent again after either result.
		if (this.request == null)
		{
			// Sends the trimmed and converted name, as shown in the confirmation.
			string err;
			string sendName = checkName(newNickName, out err);
			this.request = RankingData.NicknameRequest(sendName, new RankingData.OkCB(this.requestOK), new RankingData.NgCB(this.requestNG));
			this.playSE("se_ok");
		}
	}

	private void requestOK()
	{
		string err;
		string checkedName = checkName(newNickName, out err);
		string message = string.Format(SystemTextExt.GetText(SystemText.NicknameSettingFinished), checkedName);

		Root.AddAlertPanel(AbstractRoot.AlertType.Normal, message, new AlertPanel.ButtonParam[]
		{
			new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.OK), this.gameObject, "CloseButtonClick", true, AtlasImage.button_foot_green),
		});

		this.request = null;
		// The stored nickname is read from the input field again and checked like the sent name,
		// so edits made while the request was pending are saved here.
		WorldData.MyNickname = checkedName;
	}

	private void requestNG()
	{
		Root.AddAlertPanel(AbstractRoot.AlertType.Normal, SystemTextExt.GetText(SystemText.NicknameSettingError), new AlertPanel.ButtonParam[]
		{
			new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.OK), this.gameObject, "alertOKButtonClick", true, AtlasImage.button_foot_green),
		});
		// Clearing request lets the Yes button send again after a failure.
		this.request = null;
	}
}
