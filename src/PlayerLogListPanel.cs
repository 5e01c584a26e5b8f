/*
 * Shows one player's log as a scrolling list, adding a history cell for each entry that carries
 * the entry's time text and message.
 */
using UnityEngine;

using System.Collections.Generic;

public class PlayerLogListPanel : AbstractListPanel
{
	private PlayersLogData.LogInfo		info;
	private List<PlayersLogData.LogType>	logs;

	public void Initialize( PlayersLogData.LogInfo info )
	{
		this.info = info;
		logs = info.ListLog;
		// Cells are built only on the first call; later calls hand the new entries to
		// RefleshCellList instead.
		if( !isInitialize )
		{
			IsInitializedDepth = true;
			base.initialize();
			createCellList();
		}
		else
		{
			RefleshCellList();
		}
	}

	protected override void createCellList()
	{
		if( logs != null )
		{
			foreach( PlayersLogData.LogType type in logs )
			{
				GameObject obj = createCell();
				if( obj != null )
				{
					HistoryListCell cell = obj.GetComponent<HistoryListCell>();
					if( cell != null )
						cell.Initialize( info.StrWhen( type ), info.Message( type ) );
				}
			}
		}
	}
}
