/*
 * Shows one mail as a list row with its subject, sender, optional limit date, attachment mark and
 * unread mark, and forwards clicks to the parent panel's ViewMail.
 */
using UnityEngine;

public class MailListCell : AbstractListCell
{
	public UILabel SubjectLabel;

	public UILabel SenderLabel;

	public UILabel LimitDateLabel;

	public GameObject AttachmentMark;

	public GameObject UnreadMark;

	private MailPanel parentPanel;

	private MailData mail;

	public MailData Mail
	{
		get
		{
			return this.mail;
		}
	}

	public void Initialize(MailPanel parentPanel, MailData mail)
	{
		this.parentPanel = parentPanel;
		this.mail = mail;
		if (this.SubjectLabel != null)
		{
			this.SubjectLabel.text = mail.Subject;
		}
		if (this.SenderLabel != null)
		{
			this.SenderLabel.text = mail.Sender;
		}
		if (this.LimitDateLabel != null)
		{
			string text;
			// The limit line is shown only when the mail has a real limit, and it reuses the
			// ranking holding-period format text.
			if (!mail.IsEmptyLimit)
			{
				string limitDate = mail.LimitDate;
				text = string.Format(SystemTextExt.GetText(SystemText.LimitedEventRankingHoldingPeriod), GameSystem.ChangeFormatDateStringJST2EST(limitDate, false));
			}
			else
			{
				text = null;
			}
			this.LimitDateLabel.text = text;
		}
		if (this.AttachmentMark != null)
		{
			this.AttachmentMark.SetActive(mail.IsGift);
		}
		this.RefleshUnreadMark();
	}

	public void RefleshUnreadMark()
	{
		if (this.UnreadMark != null)
		{
			this.UnreadMark.SetActive(!this.mail.IsReaded);
		}
	}

	public override void OnClick()
	{
		base.OnClick();
		// The unread mark is refreshed only when ViewMail returns true.
		if (this.parentPanel.ViewMail(this, false))
		{
			this.RefleshUnreadMark();
		}
	}
}
