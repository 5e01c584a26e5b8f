/*
 * Shows a notice title and a message with line-break rules applied, and keeps the caller's close
 * callback.
 */
using UnityEngine;

public class NoticeDetailsPanel : AbstractPanel
{
	public UILabel TitleLabel;
	public UILabel MessageLabel;



	public void Initialize(string title, string message, CloseDelegate closeDelegate = null)
	{
		this.addCommonParts(SystemTextExt.GetText(SystemText.TitleNoticeDetails), true, true);
		base.initialize();

		this.closeDelegate = closeDelegate;

		if (TitleLabel != null) { TitleLabel.text = title; }

		if (MessageLabel != null)
		{
			// The width is saved and restored around AssumeNaturalSize, so the label keeps its
			// layout width and only its height follows the text.
			int width = MessageLabel.width;
			MessageLabel.text = GetKinsokuText(MessageLabel, message);
			MessageLabel.AssumeNaturalSize();
			MessageLabel.width = width;
		}
	}
}
