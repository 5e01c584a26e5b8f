/*
 * Lets the player choose which character enters a limited event, then reports back through
 * finishDelegate with a quit flag. Initialize builds one cell for the player plus one per used
 * slot, and fills the info drawer and message. It then may finish straight away if a saved event
 * dungeon no longer fits the current event.
 */
using UnityEngine;

[RequireComponent(typeof(LimitedEventInfoDrawer))]
public class LimitedEventPortalPanel : AbstractListPanel 
{
	public UILabel MessageLabel;

	protected FinishDelegate finishDelegate;

	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize(MasterLimitedEvent limitedEvent, FinishDelegate finishDelegate)
	{
		addCommonParts(SystemTextExt.GetText(SystemText.CharacterSelect), true, true);

		this.finishDelegate = finishDelegate;

		initialize();
		createCellList();

		LimitedEventInfoDrawer drawer = GetComponent<LimitedEventInfoDrawer>();
		if(drawer != null)
		{
			drawer.Initialize(limitedEvent);
		}

		if (MessageLabel != null)
		{
			string message = null;
			if(limitedEvent != null)
			{
				if(limitedEvent.IsDungeon || limitedEvent.IsJob)
				{
					message = SystemTextExt.GetText(SystemText.EventPortalDungeonMessage);
				}
				else if(limitedEvent.IsPvp)
				{
					message = SystemTextExt.GetText(SystemText.EventPortalPvpMessage);
				}
			}

			MessageLabel.text = message;
		}

		if (this.isExitEventDungeon())
		{
			this.Finish(true);
		}
	}

	/// <summary>
	/// イベントダンジョン状態か（退出するか）
	/// </summary>
	private bool isExitEventDungeon()
	{
		// Example: saved id 5 while active event 7 is PvP shows the exit alert, clears the saved
		// id and returns false, so the panel quits only when OK calls eventDungenExitPvP. With no
		// event record at all it returns true and quits at once.
		bool ret = true;

		MasterLimitedEvent limitedEvent = Master.GetLimitedEventRecord();
		if (limitedEvent != null)
		{
			if (limitedEvent.IsActiveDate)
			{
				uint eventId = WorldData.SavedEventDungeonId;
				if (eventId == 0 || eventId == limitedEvent.EventId)
				{
					return false;
				}
			}

			if (WorldData.SavedEventDungeonId != 0)
			{
				// The handler is named by string, so renaming eventDungenExitPvP breaks this
				// button.
				Root.AddAlertPanel(AbstractRoot.AlertType.Normal, SystemTextExt.GetText(SystemText.ExitEventDungeonByPvP),
					new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.OK), this.gameObject, "eventDungenExitPvP", true));
				ret = false;
			}

			if (limitedEvent.IsPvp)
			{
				WorldData.ClearSavedDungeonId(false);
			}
		}

		return ret;
	}

	/// <summary>
	/// イベント鯖人（PvP）数からの退出
	/// </summary>
	private void eventDungenExitPvP()
	{
		this.Finish(true);
	}

	/// <summary>
	/// セルの作成
	/// </summary>
	protected override void createCellList()
	{
		// Slot 0 is the player and is always listed; slots up to LimitSlot appear only if filled.
		for (int slotNo = 0; slotNo <= WorldData.SaveData.LimitSlot; ++slotNo)
		{
			if (slotNo == 0 || !WorldData.SaveData.IsEmptySlot(slotNo))
			{
				createCell((byte)slotNo);
			}
		}
	}

	/// <summary>
	/// セル作成
	/// </summary>
	private void createCell(byte slotNo)
	{
		GameObject objCell = createCell();
		if (objCell != null)
		{
			LimitedEventPortalCell cell = objCell.GetComponent<LimitedEventPortalCell>();
			if (cell != null)
			{
				cell.Initialize(this, slotNo);
			}
		}
	}

	public override void CloseButtonClick()
	{
		playSE("se_cancel");
		Finish(true);
	}

	public void Finish(bool isQuit)
	{
		if(finishDelegate != null)
		{
			finishDelegate(isQuit);
			// Cleared so the caller is told at most once, even if Finish runs again.
			finishDelegate = null;
		}

		Close();
	}

	public delegate void FinishDelegate(bool isQuit);
}
