/*
 * Shows the player's active achievements as a list of rows with up to four achievements each,
 * optionally filtered by a sort type chosen in a pull-down. Initialize fills the pull-down before
 * building the list, so createCellList already filters by its current value. Initialize also
 * pauses animals with the Etc mode, and Close resumes that same mode. Choosing a cell opens the
 * shared details drawer, and the close button hides it again. Changing the pull-down re-reads the
 * filter and refreshes the list.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// 実績リストパネル
/// </summary>
public class AchievementListPanel : AbstractListPanel
{
	public AchievementInfoDrawer DetailsDrawer;			///< [in,out]詳細描画コンポーネント
	public UIPopupList TypePullDown;					///< [in]タイププルダウン
	protected AchievementData.SortType typePullDownValue;///< タイププルダウン値
	private bool isFirstValueChangeTypePullDown = true;	///< タイププルダウンの値が変化した際のコールバック初回のみフラグ

	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize()
	{
		initializeTypePullDown();

		addCommonParts( SystemTextExt.GetText(SystemText.Achievement), true, true);

		base.initialize();

		WorldData.PauseAllAnimals(WorldData.PauseMode.Etc);

		DetailsDrawer.gameObject.SetActive(false);

		createCellList();
	}

	/// <summary>
	/// リストを作成する
	/// </summary>
	protected override void createCellList()
	{
		List<AchievementData.Kind> all = WorldData.Achievement.ActiveList;
		if( all != null )
		{
			AchievementData.SortType type = typePullDownValue;
			// None means no filter. Any other type keeps only the kinds whose GetSortType matches
			// it, and FindAll builds a new list, so ActiveList itself is not changed.
			all = (type==AchievementData.SortType.None) ? all : all.FindAll( f=>WorldData.Achievement.GetSortType(f)==type );

			// Each pass takes up to four kinds for one cell. For example, 10 kinds give rows of 4,
			// 4 and 2, so three cells, the last one holding a shorter array.
			for( int i=0; i<all.Count; i+=4 )
			{
				List<AchievementData.Kind> line = new List<AchievementData.Kind>();
				int j,n;
				for( j=0; j<4; j++ )
				{
					n = i+j;
					if( n < all.Count )
					{
						line.Add(all[n]);
					}
				}
				// This method creates a new cell for every row and reuses none. A cell without an
				// AchievementListCell component is left uninitialized.
				GameObject cellObject = createCell();
				if( cellObject != null )
				{
					AchievementListCell cell = cellObject.GetComponent<AchievementListCell>();
					if( cell != null )
					{
						cell.Initialize( this, line.ToArray() );
					}
				}
			}
		}
	}

	/// <summary>
	/// 閉じる
	/// </summary>
	public override void Close()
	{
		WorldData.ResumeAllAnimals(WorldData.PauseMode.Etc);

		base.Close();
	}

	/// <summary>
	/// 選択
	/// </summary>
	public void SelectCell( AchievementData.Kind kind )
	{
		// A None kind leaves the drawer hidden and unchanged.
		if( kind != AchievementData.Kind.None )
		{
			DetailsDrawer.Initialize( kind );
			DetailsDrawer.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// 詳細閉じるボタンを押した
	/// </summary>
	public void CloseDetailsPanelButtonClick()
	{
		DetailsDrawer.gameObject.SetActive(false);
	}

	/// <summary>
	/// タイププルダウンを初期化
	/// </summary>
	protected void initializeTypePullDown()
	{
		if( TypePullDown != null )
		{
			TypePullDown.Clear();
			// Adds one item per enum value in ascending value order, and None is shown with the
			// generic All text. items[0] below therefore selects the lowest value.
			foreach( AchievementData.SortType type in Enum.GetValues( typeof(AchievementData.SortType) ) )
			{
				string text  = (type == AchievementData.SortType.None) ? SystemTextExt.GetText( SystemText.All ) : AchievementData.GetSortTypeText(type);
				TypePullDown.AddItem(text);
			}
			TypePullDown.value = TypePullDown.items[0];
			updateTypePullDownValue();
		}
	}

	/// <summary>
	/// タイププルダウン変更
	/// </summary>
	protected void updateTypePullDownValue()
	{
		// Starts from None, so pull-down text that matches no type's GetSortTypeText leaves the
		// list unfiltered.
		typePullDownValue = AchievementData.SortType.None;
		if( TypePullDown != null && TypePullDown.value != null )
		{
			string sanpleValue = TypePullDown.value;
			foreach( AchievementData.SortType type in Enum.GetValues( typeof(AchievementData.SortType) ) )
			{
				string str = AchievementData.GetSortTypeText(type);
				if( sanpleValue.Equals( str ) )
				{
					typePullDownValue = type;
					break;
				}
			}
		}
	}

	/// <summary>
	/// タイププルダウン値が変わった
	/// </summary>
	public void OnValueChangeTypePullDown()
	{
		// The first notification is skipped with no refresh and no sound, because
		// initializeTypePullDown has already read the initial value.
		if( isFirstValueChangeTypePullDown )
		{
			isFirstValueChangeTypePullDown = false;
		}
		else
		{
			updateTypePullDownValue();

			RefleshCellList();
			playSE("se_input");
		}
	}

	/// <summary>
	/// タイププルダウンを押した
	/// </summary>
	public void TypePullDownButtonClick()
	{
		playSE("se_node");
	}

	/// <summary>
	/// 達成情報ボタンを押した
	/// </summary>
	public void DebugInfoButtonClick()
	{
		// Only in debug mode, shows an alert listing three achievement condition counters, one per
		// line, with a single OK button.
		if( GameSystem.Instance.IsDebugMode )
		{
			string text = string.Empty;
			text += string.Format( "デート回数(Date)={0}\n", WorldData.Achievement.CurrentCount( AchievementData.Condition.Date ) );
			text += string.Format( "草むらで虫採取回数(Insect)={0}\n", WorldData.Achievement.CurrentCount( AchievementData.Condition.Insect ) );
			text += string.Format( "ダダムシ採取回数(Dada)={0}\n", WorldData.Achievement.CurrentCount( AchievementData.Condition.Dada ) );
			Root.AddAlertPanel(
				AbstractRoot.AlertType.Normal,
				text,
				new AlertPanel.ButtonParam (
					SystemTextExt.GetText(SystemText.OK), null, null, true, AtlasImage.button_foot_green),
				"実績の進捗", true
				);
		}
	}
}
