/*
 * One row of the mission list. It shows a quest through the QuestInfoDrawer cached in Awake, plus
 * a report-waiting mark, a colored group mark with a label, and a new mark. Clicking marks the
 * quest read and asks the parent MissionListPanel to open its details. The go button starts an
 * auto-move and closes that parent panel.
 */
using UnityEngine;

[RequireComponent(typeof(QuestInfoDrawer))]
public class MissionListCell : AbstractListCell
{
	private MissionListPanel parentPanel;
	private QuestInfoDrawer questInfoDrawer;

	/// <summary>
	/// [in]新規メッセージ吹き出しゲームオブジェクト
	/// </summary>
	public GameObject NewMark;

	/// <summary>
	/// [in]報告メッセージ吹き出しゲームオブジェクト
	/// </summary>
	public GameObject ReportMark;

	/// <summary>
	/// [in]グループマーク
	/// </summary>
	public UISprite GroupMark;

	/// <summary>
	/// [in]グループラベル
	/// </summary>
	public UILabel GroupLabel;

	/// <summary>
	/// 試練クエストの色
	/// </summary>
	public Color32 TutorialColor;

	/// <summary>
	/// ミッションクエストの色
	/// </summary>
	public Color32 MissionColor;

	/// <summary>
	/// イベントクエストの色
	/// </summary>
    public Color32 EventColor;

	/// <summary>
	/// クエスト情報
	/// </summary>
	public QuestData.Current Quest
	{
		// Valid only after Awake has cached the drawer. The parent panel reads it when this cell
		// is selected.
		get{ return questInfoDrawer.Quest; }
	}

	/// <summary>
	/// 活性した際に呼ばれる
	/// </summary>
	private void Awake()
	{
		questInfoDrawer = GetComponent<QuestInfoDrawer>();
	}

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="parentPanel">リストパネル</param>
	/// <param name="quest">クエスト情報</param>
	public void Initialize( MissionListPanel parentPanel, QuestData.Current quest )
	{
		this.parentPanel = parentPanel;

		questInfoDrawer.Initialize( playerData, quest, false );

		bool isWaitReport = questInfoDrawer.IsWaitReport;
		if( ReportMark != null )
		{
			ReportMark.SetActive( isWaitReport );
		}
		// グループ
		MasterQuest.ViewGroup group = playerData.GroupQuest( quest.QuestID );
		// Empty group text hides the mark. Event and Tutorial get their own colors, and every
		// other group gets the mission color. The label is set even to empty text, which clears
		// old text when the panel reuses this cell.
		string groupText = MasterQuest.GetViewGroupText( group );
		if( GroupMark != null ) {
			if( !string.IsNullOrEmpty( groupText ) ) {
				GroupMark.gameObject.SetActive (true);
				if( group == MasterQuest.ViewGroup.Event ) {
					GroupMark.color = EventColor;
				} else if( group == MasterQuest.ViewGroup.Tutorial ) {
					GroupMark.color = TutorialColor;
				} else {
					GroupMark.color = MissionColor;
				}
			} else {
				GroupMark.gameObject.SetActive (false);
			}
		}
		if( GroupLabel != null ) {
			GroupLabel.text = groupText;
		}
		refleshNewMark();
	}

	/// <summary>
	/// 新着マークをリフレッシュする
	/// </summary>
	private void refleshNewMark()
	{
		if( NewMark != null )
		{
			NewMark.SetActive( Quest.IsNew );
		}
	}

	/// <summary>
	/// 押した際に呼ばれる
	/// </summary>
	public override void OnClick()
	{
		base.OnClick();
		
		// The quest is marked read before refreshing, so the new mark hides immediately.
		playerData.SetReadedQuest( Quest.QuestID );
		refleshNewMark();
		parentPanel.SelectCell(this);
	}

	/// <summary>
	/// 行くボタンを押した
	/// </summary>
	public void GoButtonClick()
	{
		playSE("se_ok");

		AreaName areaName = questInfoDrawer.Area;
		// This branches the same way as the details panel, but closes parentPanel directly.
		if( areaName.IsEnable() )
		{
			playerData.StartAutoMove(areaName);
			parentPanel.Close();
		}
        if( !areaName.IsEnable() ) {
		    ItemData item = new ItemData (3500u, playerData.CountItem (3500u));
            Root.AddGoMeetConfirmPanel(Quest.Owner, item, useAutoMoveItem);
        }
	}

	/// <summary>
	/// 合流エリアへの移動アイテムを使用する
	/// </summary>
	private void useAutoMoveItem( ItemData item )
	{
		// The item is consumed and the achievement completed only when the move starts. The parent
		// panel is closed either way.
		if( playerData.StartAutoMove(Quest.Owner) )
		{
			playerData.AddItem(item.Id, -1, false);
			WorldData.Achievement.SetComplete( AchievementData.Kind.Butterfly );
		}
        parentPanel.Close();
	}
}
