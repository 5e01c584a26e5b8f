/// <summary>
/// Displays the parent MailPanel's current mail and forwards reply and delete to that panel. The
/// mail is read through parentPanel on each access, so the parent must have CurrentMail set before
/// Initialize runs. Delete first asks for confirmation, and its Yes button names
/// deleteMailButtonClick, which notifies the parent and closes this panel.
/// </summary>
public class MailDetailsPanel : AbstractPanel
{
	public UILabel SubjectLabel;

	public UILabel DateLabel;

	public UILabel BodyLabel;

	private MailPanel parentPanel;

	private MailData currentMail
	{
		get
		{
			return this.parentPanel.CurrentMail;
		}
	}

	public void Initialize(MailPanel parentPanel, AbstractPanel.CloseDelegate closeDelegate = null)
	{
		this.addCommonParts(SystemTextExt.GetText(SystemText.TitleMessageDetails), true, true);
		base.initialize();
		this.parentPanel = parentPanel;
		this.closeDelegate = closeDelegate;
		if (this.SubjectLabel != null)
		{
			this.SubjectLabel.text = this.currentMail.Subject;
		}
		if (this.DateLabel != null)
		{
			string date = this.currentMail.Date;
			this.DateLabel.text = string.Format(SystemTextExt.GetText(SystemText.RealDateFormat), GameSystem.ChangeFormatDateStringJST2EST(date, false));
		}
		if (this.BodyLabel != null)
		{
			// The width is saved because AssumeNaturalSize resizes the label; restoring it keeps
			// the width fixed and lets only the height follow the text.
			int width = this.BodyLabel.width;
			string body = this.currentMail.Body;
			// Non-English text is broken with GetKinsokuText, while English uses the label's own
			// wrapping.
			if (!LanguageSettings.IsEnglish)
			{
				this.BodyLabel.text = AbstractWidget.GetKinsokuText(this.BodyLabel, body);
			}
			else
			{
				string text;
				this.BodyLabel.Wrap(body, out text);
				this.BodyLabel.text = text;
			}
			this.BodyLabel.AssumeNaturalSize();
			this.BodyLabel.width = width;
		}
	}

	public void ReplyButtonClick()
	{
		this.playSE("se_ok");
		// The parent is notified before this panel closes.
		this.parentPanel.OnReplyDetailsPanel();
		this.Close();
	}

	public void DeleteButtonClick()
	{
		this.playSE("se_ok");
		Root.AddAlertPanel(AbstractRoot.AlertType.Normal, SystemTextExt.GetText(SystemText.MailDeleteConfirm), new AlertPanel.ButtonParam[]
		{
			new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.No), base.gameObject, "alertCloseButtonClick", true, AtlasImage.button_foot_green),
			new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.Yes), base.gameObject, "deleteMailButtonClick", true, AtlasImage.button_foot_green)
		});
	}

	private void deleteMailButtonClick()
	{
		this.playSE("se_ok");
		this.parentPanel.OnDeleteDetailsPanel();
		this.Close();
	}
}
