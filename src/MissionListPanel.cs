/*
 * Lists the player's current quests in a reused pool of cells, ordered by a pull-down choice.
 * Initialize pauses animals, builds the pull-down and then the list; Close resumes the animals and
 * cancels the daily quest. Selecting a cell opens a details panel: its report callback refreshes
 * the list and saves, and its auto-move callback closes this panel. The update button asks
 * QuestData to start new system quests and rebuilds the list when any start.
 */
using System;
using System.Collections.Generic;

using System.Linq;
using UnityEngine;

/// <summary>
/// ミッションリストパネル
/// </summary>
public class MissionListPanel : AbstractListPanel
{
	/// <summary>
	/// プルダウンカテゴリ
	/// </summary>
	private enum pullDownCategory {
		OrderNew = 0,	///< 新着順
		OrderOld,		///< 古い順
		FinishFast,		///< 終了が近い順
		FinishSlow,		///< 終了が遠い順
	}

	/// <summary>
	/// プルダウン
	/// </summary>
	public UIPopupList PullDown;

	/// <summary>
	/// プルダウン値
	/// </summary>
	private pullDownCategory pullDownValue;

	/// <summary>
	/// プルダウンの初回変更
	/// </summary>
	private bool isFirstValueChangePullDown = true;
	
	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="closeDelegate">閉じた時に呼ばれるコールバック</param>
	public void Initialize(CloseDelegate closeDelegate)
	{
		WorldData.PauseAllAnimals(WorldData.PauseMode.Mission);

		this.closeDelegate = closeDelegate;

		initializePullDown();

		addCommonParts( SystemTextExt.GetText(SystemText.TitleMission), true, true);

		setNoCellLabelText( SystemTextExt.GetText(SystemText.MissionListNoCell) );

		base.initialize();

		createCellList();
	}

	/// <summary>
	/// 現在のクエスト一覧を取得
	/// </summary>
	/// <returns>現在のクエスト一覧</returns>
	private List<QuestData.Current> getQuests()
	{
		// Copies the player's list, so the reversing and sorting below never reorder
		// ListCurrentQuest itself. A null list gives null.
		List<QuestData.Current> qs = (playerData.ListCurrentQuest == null) ? null : new List<QuestData.Current>(playerData.ListCurrentQuest);
		if( qs != null )
		{
		switch( pullDownValue )
		{
			case pullDownCategory.OrderNew:
				// The stored order is treated as oldest first, so OrderOld keeps it and OrderNew
				// reverses it.
				qs.Reverse();
				break;
			case pullDownCategory.OrderOld:
				break;
			case pullDownCategory.FinishFast:
				// FinishFast sorts by LeftDay ascending with unlimited quests last, so 3,
				// unlimited, 1 becomes 1, 3, unlimited. FinishSlow uses the other comparer, which
				// puts unlimited quests first and then sorts by LeftDay descending.
				qs.Sort( finishSlowSortFunc );
				break;
			case pullDownCategory.FinishSlow:
				qs.Sort( finishFastSortFunc );
				break;
		}
			return qs;
		}
		return null;
	}

	/// <summary>
	/// 終了が近い順に並べる比較
	/// </summary>
	private static int finishSlowSortFunc( QuestData.Current x, QuestData.Current y )
	{
		if( x.Unlimited ) {
			return y.Unlimited ? 0 : 1;//後でいい
		}
		if( y.Unlimited ) {
			return -1;//先でいい
		}
		return x.LeftDay - y.LeftDay;
	}

	/// <summary>
	/// 終了が遠い順に並べる比較
	/// </summary>
	private static int finishFastSortFunc( QuestData.Current x, QuestData.Current y )
	{
		if( x.Unlimited ) {
			return y.Unlimited ? 0 : -1;//先でいい
		}
		if( y.Unlimited ) {
			return 1;//後でいい
		}
		return y.LeftDay - x.LeftDay;
	}

	/// <summary>
	/// リストを作成する
	/// </summary>
	protected override void createCellList()
	{
		List<QuestData.Current> qs = getQuests();
		if( qs != null )
		{
			for( int i=0; i<qs.Count; i++ )
			{
				QuestData.Current quest = qs[i];
				if( quest != null )
				{
					// Cells at existing indices are reused and reinitialized, and new ones are
					// created only past the current pool. A null quest leaves the cell at its
					// index untouched.
					GameObject cellObject = getCell( i );
					if( cellObject == null )
					{
						cellObject = createCell();
					}
					if( cellObject != null )
					{
						MissionListCell cell = cellObject.GetComponent<MissionListCell>();
						if( cell != null )
						{
							cell.Initialize( this, quest );
						}
					}
				}
			}

			// Drops cells beyond the quest count, so a shorter list after a refresh leaves no
			// stale rows.
			removeOverCells( qs.Count );
		}
		// Runs even when the quest list is null, so the empty-list label is still updated.
		updateNoCellLabel();
	}
	
	/// <summary>
	/// リストをリフレッシュする
	/// </summary>
    public override void RefleshCellList()
	{
        createCellList();
		// The scroll position update is deferred 0.01 s through Invoke by method name, so it runs
		// after the cells have been rebuilt.
		base.Invoke("updateScrollViewPosition", 0.01f);
    }
	/// <summary>
	/// 閉じる
	/// </summary>
	public override void Close()
	{
		WorldData.ResumeAllAnimals(WorldData.PauseMode.Mission);

		WorldData.PlayerData.CancelDailyQuest();

		base.Close();
	}
	
	/// <summary>
	/// セルを選択した
	/// </summary>
	/// <param name="selectCell">選択セル</param>
	public void SelectCell( MissionListCell selectCell )
	{
		// The details panel is opened with give-up allowed, no close callback, and notOrder false.
		Root.AddMissionDetailsPanel( selectCell.Quest, true, reportFinished, startAutoMove, null, false );
	}
	
	/// <summary>
	/// 報告も終わった
	/// </summary>
	private void reportFinished()
	{
		RefleshCellList();

		// After a report, the list is rebuilt first and the game is saved after.
		WorldData.SavePC(false, true);
	}
	
	/// <summary>
	/// 自動移動開始
	/// </summary>
	private void startAutoMove()
	{
		Close();
	}

	/// <summary>
	/// 更新ボタンを押した
	/// </summary>
	public void UpdateButtonClick()
	{
		playSE("se_ok");

        // Returns how many new quests started. A positive count is shown in the message and the
        // list is rebuilt; otherwise the no-update message is shown.
        int challenge = QuestData.StartNewSystemQuest( playerData );

        string text;
        if( challenge > 0 ) {
			text = string.Format( SystemTextExt.GetText(SystemText.DailyBegMission), challenge );
			createCellList();
			refleshScrollView();
        } else {
			text = SystemTextExt.GetText(SystemText.MissionNoUpdate);
        }

		Root.AddAlertPanel(
			AbstractRoot.AlertType.Normal, text,
			new AlertPanel.ButtonParam(
				"OK", base.gameObject, "alertOKButtonClick", true, AtlasImage.button_foot_green),
			null, true
		);
	}

	/// <summary>
	/// プルダウンテキストを取得
	/// </summary>
	/// <param name="category">カテゴリ</param>
	/// <returns>テキスト</returns>
	private string getPullDownText( pullDownCategory category )
	{
		switch( category )
		{
			case pullDownCategory.OrderNew:
				return SystemTextExt.GetText(SystemText.MissionSortOrderNew);
			case pullDownCategory.OrderOld:
				return SystemTextExt.GetText(SystemText.MissionSortOrderOld);
			case pullDownCategory.FinishFast:
				return SystemTextExt.GetText(SystemText.MissionSortFinishFast);
			case pullDownCategory.FinishSlow:
				return SystemTextExt.GetText(SystemText.MissionSortFinishSlow);
			default:
				return null;
		}
	}

	/// <summary>
	/// プルダウン値を更新
	/// </summary>
	private void updatePullDownValue()
	{
		// Pull-down text that matches no category leaves pullDownValue as it was. Its default is
		// OrderNew, the enum's zero value.
		if( PullDown != null && PullDown.value != null )
		{
			string sanpleValue = PullDown.value;
			foreach( pullDownCategory category in Enum.GetValues( typeof(pullDownCategory) ) )
			{
				if( sanpleValue.Equals( getPullDownText(category) ) )
				{
					pullDownValue = category;
					break;
				}
			}
		}
	}

	/// <summary>
	/// プルダウンを初期化
	/// </summary>
	private void initializePullDown()
	{
		if( PullDown != null )
		{
			PullDown.Clear();
			foreach( pullDownCategory category in Enum.GetValues( typeof(pullDownCategory) ) )
			{
				PullDown.AddItem(getPullDownText(category));
			}
			PullDown.value = PullDown.items[0];
			updatePullDownValue();
		}
	}

	/// <summary>
	/// プルダウン値が変更された
	/// </summary>
	public void OnValueChangePullDown()
	{
		// The first notification is skipped, because initializePullDown has already read the
		// initial value.
		if( isFirstValueChangePullDown )
		{
			isFirstValueChangePullDown = false;
		}
		else
		{
			updatePullDownValue();

			RefleshCellList();
			playSE("se_input");
		}
	}

	/// <summary>
	/// プルダウンを押した
	/// </summary>
	public void PullDownButtonClick()
	{
		playSE("se_node");
	}
}
