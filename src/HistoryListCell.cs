/*
 * Shows one history row: the date, and the message passed through GetKinsokuText.
 */
using UnityEngine;

public class HistoryListCell : AbstractListCell
{
	public UILabel DateLabel;

	public UILabel MessageLabel;

	public void Initialize(string date, string message)
	{
		if (null != DateLabel)
		{
			DateLabel.text = date;
		}
		if (null != MessageLabel)
		{
			MessageLabel.text = GetKinsokuText(MessageLabel, message);
		}
	}
}
