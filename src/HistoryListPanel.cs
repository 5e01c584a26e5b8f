/*
 * Builds the history list from getHistoryList. Each non-null message of an entry gets its own
 * cell, and every cell of an entry shares its WhenStr date. The title and the source list are
 * virtual so subclasses can replace them.
 */
using System.Collections.Generic;
using UnityEngine;

public class HistoryListPanel : AbstractListPanel
{
	protected virtual string titleText => SystemTextExt.GetText(SystemText.TitleHistoryList);

	/// <summary>
	/// WorldData.History builds a new list on each read, so Reverse gives newest first and leaves
	/// the history itself in its own order.
	/// </summary>
	protected virtual List<HistoryData.HistoryInfo> getHistoryList()
	{
		List<HistoryData.HistoryInfo> listAll = WorldData.History.ListAll;
		if (listAll != null)
		{
			listAll.Reverse();
			return listAll;
		}
		return null;
	}

	public virtual void Initialize(CloseDelegate closeDelegate = null)
	{
		this.closeDelegate = closeDelegate;
		// A null title skips the common parts.
		if (titleText != null)
		{
			addCommonParts(titleText);
		}
		initialize();
		createCellList();
	}

	protected override void createCellList()
	{
		List<HistoryData.HistoryInfo> historyList = getHistoryList();
		if (historyList == null)
		{
			return;
		}
		foreach (HistoryData.HistoryInfo item in historyList)
		{
			if (item == null)
			{
				continue;
			}
			string whenStr = item.WhenStr;
			// An entry with three messages gives three cells with the same date.
			for (int i = 0; i < item.Messages.Count; i++)
			{
				string text = item.Messages[i];
				if (text != null)
				{
					GameObject gameObject = createCell();
					if (null != gameObject)
					{
						HistoryListCell component = gameObject.GetComponent<HistoryListCell>();
						if (null != component)
						{
							component.Initialize(whenStr, text);
						}
					}
				}
			}
		}
	}
}
