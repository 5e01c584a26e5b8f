/*
 * Provides a compose form that collects a recipient, subject, body and optional attachment,
 * validates them, asks for confirmation and then passes them to MailPanel.SendMail. The recipient
 * list starts with the support entry and the player's own name. Start sends an alliance request,
 * and Update replaces the list once loading ends with the names of Allow-level allies. Close
 * always notifies the mail panel before closing.
 */
using System;
using System.Collections.Generic;

public class MailInputPanel : AbstractPanel
{
	private MailPanel mailPanel;

	private UIInput subjectField;

	private UIInput bodyField;

	public UIPopupList PopupListTo;

	public UIPopupList PopupListAttach;

	private string inputTo;

	private string inputSubject;

	private string inputBody;

	private string inputAttach;

	public AllianceManager allianceMng = new AllianceManager();

	private List<string> toList;

	private string notEmptyMark;

	private bool isToListLoaded;

	/// <summary>
	/// A subject is accepted up to 64 characters and a body up to 500; a 65-character subject gets
	/// the too-long error.
	/// </summary>
	private int limitSubject
	{
		get
		{
			return 64;
		}
	}

	private int limitBody
	{
		get
		{
			return 500;
		}
	}

	private void Awake()
	{
		this.subjectField = this.transform.Find("SubjectInputField").GetComponent<UIInput>();
		this.bodyField = this.transform.Find("BodyInputField").GetComponent<UIInput>();
		this.toList = new List<string>();
		this.toList.Add("サポート");
		this.toList.Add(WorldData.MyAccountName);
		this.notEmptyMark = SystemTextExt.GetText(SystemText.NotEmptyMark);
	}

	private void Start()
	{
		new UserAllianceRequest(this.allianceMng);
	}

	private void Update()
	{
		// The list is rebuilt once, when loading has ended.
		if (this.allianceMng.IsLoadEnd && !this.isToListLoaded)
		{
			this.isToListLoaded = true;
			this.toList = new List<string>();
			foreach (AllianceData allianceData in this.allianceMng.AllianceList)
			{
				if (allianceData.Level == AllianceData.IndexLevel.Allow)
				{
					this.toList.Add(allianceData.YouName);
				}
			}
			// Passing null rebuilds the popup from toList rather than fixing a single recipient.
			this.remakeAllianceList(null);
		}
	}

	private void remakeAllianceList(string to = null)
	{
		this.PopupListTo.items.Clear();
		if (to == null)
		{
			string toSupport = "サポート";
			// The support entry is put first in toList when the alliance list has replaced it,
			// so the popup offers it and SendButtonClick accepts it.
			if (this.toList.FindIndex((string f) => f == toSupport) < 0)
			{
				this.toList.Insert(0, toSupport);
			}
			for (int i = 0; i < this.toList.Count; i++)
			{
				this.PopupListTo.items.Add(this.toList[i]);
			}
		}
		else
		{
			// With a fixed recipient the popup offers only that name, but SendButtonClick still
			// checks it against toList.
			this.PopupListTo.items.Add(to);
		}
		// The value is cleared so the user must pick a recipient; an unpicked value fails the
		// toList check when sending.
		this.PopupListTo.value = null;
	}

	public void Initialize(MailPanel panel, string to = null)
	{
		base.initialize();
		this.mailPanel = panel;
		this.remakeAllianceList(to);
		this.PopupListAttach.items.Clear();
		// The first attach entry is the empty mark, followed by the names of master items the
		// player owns at least one of.
		this.PopupListAttach.items.Add(this.notEmptyMark);
		HumanData playerData = WorldData.PlayerData;
		foreach (MasterItem masterItem in Master.Item)
		{
			if (playerData.CountItem(masterItem.Id) > 0)
			{
				this.PopupListAttach.items.Add(masterItem.Name);
			}
		}
	}

	public void SendButtonClick()
	{
		this.inputSubject = this.subjectField.value;
		this.inputBody = this.bodyField.value;
		// The checks run in this order, and only the first failure is shown.
		if (string.IsNullOrEmpty(this.inputSubject))
		{
			this.addAlertOKPanel(SystemTextExt.GetText(SystemText.EmptyTitleError));
		}
		else if (this.inputSubject.Length > this.limitSubject)
		{
			this.addAlertOKPanel(SystemTextExt.GetText(SystemText.TooLongTitleError));
		}
		else if (string.IsNullOrEmpty(this.inputBody))
		{
			this.addAlertOKPanel(SystemTextExt.GetText(SystemText.EmptyBodyError));
		}
		else if (this.inputBody.Length > this.limitBody)
		{
			this.addAlertOKPanel(SystemTextExt.GetText(SystemText.TooLongBodyError));
		}
		else
		{
			this.inputTo = this.PopupListTo.value;
			// The recipient must be in toList; otherwise its name is prefixed to the cannot-send
			// error.
			if (this.toList.FindIndex((string f) => f == this.inputTo) < 0)
			{
				this.addAlertOKPanel(this.inputTo + SystemTextExt.GetText(SystemText.CannotSendError));
			}
			else
			{
				this.inputAttach = this.PopupListAttach.value;
				string text = string.Format(SystemTextExt.GetText(SystemText.MailDefaultForm), this.inputTo, this.inputSubject, this.inputBody);
				if (!string.IsNullOrEmpty(this.inputAttach))
				{
					text += string.Format(SystemTextExt.GetText(SystemText.MailAttachForm), this.inputAttach);
					// The count text is added only for a real item, not for the empty mark.
					if (!this.inputAttach.Equals(this.notEmptyMark))
					{
						text += SystemTextExt.GetText(SystemText.MailAttachCount);
					}
				}
				string text2 = string.Format(SystemTextExt.GetText(SystemText.MailSendSure), text);
				Root.AddAlertPanel(AbstractRoot.AlertType.Large, text2, new AlertPanel.ButtonParam[]
				{
					new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.No), base.gameObject, "alertCloseButtonClick", true, AtlasImage.button_foot_green),
					new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.Yes), base.gameObject, "sendSureYesButtonClick", true, AtlasImage.button_foot_green)
				});
			}
		}
		// The sound plays on every click, including a failed validation.
		this.playSE("se_ok");
	}

	private void addAlertOKPanel(string message)
	{
		Root.AddAlertPanel(AbstractRoot.AlertType.Normal, message, new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.OK), base.gameObject, "alertOKButtonClick", true, AtlasImage.button_foot_green));
	}

	private void sendSureYesButtonClick()
	{
		uint articleId = 0u;
		int articleNum = 0;
		if (!string.IsNullOrEmpty(this.inputAttach))
		{
			// The attachment is looked up by display name and checked against the inventory again
			// at send time; if no owned item matches, the id and count stay 0.
			MasterItem masterItem = Master.Item.Find((MasterItem m) => m.Name == this.inputAttach);
			if (masterItem != null && WorldData.PlayerData.CountItem(masterItem.Id) > 0)
			{
				articleId = masterItem.Id;
				// Exactly one unit of the chosen item is attached.
				articleNum = 1;
			}
		}
		this.mailPanel.SendMail(this.inputTo, this.inputSubject, this.inputBody, articleId, articleNum, ArticleType.Item);
		this.playSE("se_ok");
		this.Close();
	}

	public void CancelButtonClick()
	{
		this.playSE("se_cancel");
		this.Close();
	}

	public override void Close()
	{
		this.mailPanel.OnCloseInputPanel();
		base.Close();
	}
}
