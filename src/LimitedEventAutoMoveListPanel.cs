/*
 * Lists the places the player can auto-travel to for a limited-time event and starts the trip when
 * one is picked. Initialize pauses map animals, fills the info drawer, builds cells through
 * createCellList and then picks an optional status message. Close resumes the animals, so the two
 * calls must be paired. createCellList sets showMessage as a side effect, and Initialize reads it
 * right after. Each cell calls back into SelectCell.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[RequireComponent(typeof(LimitedEventInfoDrawer))]
public class LimitedEventAutoMoveListPanel : AbstractListPanel
{
	public GameObject ExistCellObject;
	public GameObject NoCellObject;
	[SerializeField]
	private GameObject MessageObject;
	[SerializeField]
	private UILabel MessageLabel;
	public UIButton RankingButton;

	private MasterLimitedEvent limitedEvent;
	private bool showMessage = false;

	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize(MasterLimitedEvent limitedEvent)
	{
		WorldData.PauseAllAnimals(WorldData.PauseMode.Map);

		addCommonParts(SystemTextExt.GetText(SystemText.LimitedEventAutoMoveTitle), true, true);

		// Cleared before createCellList, which sets it to true only when it creates at least one
		// cell; for an empty list the message block below is skipped.
		this.showMessage = false;
		this.limitedEvent = limitedEvent;
		GetComponent<LimitedEventInfoDrawer>().Initialize(limitedEvent);

		if (limitedEvent != null)
		{
			initialize();
			createCellList();

			if (RankingButton != null)
			{
				// Ranking is offered for every event type except Unknown.
				RankingButton.gameObject.SetActive(limitedEvent.Type != LimitedEventType.Unknown);
			}

			if (MessageObject != null)
			{
				// Hidden first so each branch below only has to turn it on. The checks run in
				// priority order: a PvP event outside its holding period shows the finished text
				// even if the player is also home-restrained.
				MessageObject.SetActive(false);
			}
			if (showMessage && MessageObject != null)
			{
				HumanData playerData = WorldData.PlayerData;
				if (limitedEvent!= null && limitedEvent.IsPvp && !limitedEvent.IsHoldingPeriod)
				{
					MessageObject.SetActive(true);
					MessageLabel.text = SystemTextExt.GetText(SystemText.LimitedEventFinished);
				}
				else if (WorldData.PlayerData.IsHomeRestraint || WorldData.PlayerData.IsDeadViewPC)
				{
					if (playerData.IsHaveBaby)
					{
						MessageObject.SetActive(true);
						MessageLabel.text = SystemTextExt.GetText(SystemText.BornNoMov);
					}
					else if (playerData.IsCriticalCondition)
					{
						MessageObject.SetActive(true);
						MessageLabel.text = SystemTextExt.GetText(SystemText.DailyCriticalNoMove);
					}
					else
					{
						MessageObject.SetActive(false);
					}
				}
				else if (limitedEvent != null && limitedEvent.IsPvp)
				{
					MessageObject.SetActive(false);
				}
				else if (WorldData.SaveData.Today.IsMidNight)
				{
					MessageObject.SetActive(true);
					MessageLabel.text = SystemTextExt.GetText(SystemText.DungeonCancelNight);
				}
				else if (GameSystem.Instance.ScheduleManager.TestReserve(playerData))
				{
					MessageObject.SetActive(true);
					MessageLabel.text = SystemTextExt.GetText(SystemText.DungeonCancelEnter);
				}
				else
				{
					MessageObject.SetActive(false);
				}
			}
		}
	}

	public override void Close()
	{
		base.Close();

		WorldData.ResumeAllAnimals(WorldData.PauseMode.Map);
	}

	/// <summary>
	/// セルの作成
	/// </summary>
	protected override void createCellList()
	{
		// A PvP event gets exactly one arena cell; other types list every event dungeon with an
		// active date.
		if (limitedEvent.Type == LimitedEventType.PvP)
		{
			createCell(AreaName.area_pvp_arena, SystemTextExt.GetText(SystemText.PvpEventAutoMoveDescription), SystemTextExt.GetText(SystemText.None));
			showMessage = true;
		}
		else
		{
			List<MasterDungeon> dungeonList = Master.Dungeon.FindAll(f => AreaData.IsEventDungeon(f.Area) && f.IsActiveDate);
			if (dungeonList != null)
			{
				// Cells appear by ascending difficulty, with ties broken by area value.
				dungeonList.Sort(dungeonSortFunc);
				foreach (MasterDungeon dungeon in dungeonList)
				{
					createCell(dungeon.Area, dungeon.Description, dungeon.DifficultyText);
				}
				if (dungeonList.Count > 0)
				{
					showMessage = true;
				}
			}
		}

		// エリア有無
		if (ExistCellObject != null)
		{
			// isExistCell reflects the cells made by the inherited createCell, so these toggles
			// must come after the cell loop.
			ExistCellObject.SetActive(isExistCell);
		}
		if (NoCellObject != null)
		{
			NoCellObject.SetActive(!isExistCell);
		}
	}

	static private int dungeonSortFunc(MasterDungeon x, MasterDungeon y)
	{
		// Example: difficulties 2 and 5 give -3, so x comes first; equal difficulties with areas
		// 10 and 7 give 3, so y comes first.
		int diff = x.Difficulty - y.Difficulty;
		if (diff != 0)
		{
			return diff;
		}
		return (int)x.Area - (int)y.Area;
	}

	/// <summary>
	/// セル作成
	/// </summary>
	private void createCell(AreaName area, string description, string difficultyText)
	{
		GameObject objCell = createCell();
		if (objCell != null)
		{
			LimitedEventAutoMoveListCell cell = objCell.GetComponent<LimitedEventAutoMoveListCell>(); 
			if (cell != null)
			{
				cell.Initialize(this, area, description, difficultyText);
			}
		}
	}

	/// <summary>
	/// 選択
	/// </summary>
	public void SelectCell(LimitedEventAutoMoveListCell cell)
	{
		// If the move cannot start, the panel stays open for another choice.
		if (playerData.StartAutoMove(cell.Area))
		{
			Close();
		}
	}

	public void RankingButtonClick()
	{
		Root.AddLimitedEventRankingListPanel(limitedEvent);
	}
}
