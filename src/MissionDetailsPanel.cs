/*
 * Shows one quest's details with a footer offering exactly one of four choices: order, report,
 * give up, or a blocked report button, depending on the quest state. Initialize must run first: it
 * stores the quest, the drawer and the callbacks, and pauses animals when no mission is running,
 * which Close later resumes. The report and give-up paths call closeDelegate, change the quest in
 * playerData, call reportDelegate and close. The go path either starts auto-move to the quest area
 * or offers an item-based move to the owner, then calls autoMoveDelegate and closes. Each delegate
 * is cleared after its call so it runs at most once.
 */
using System.Linq;
using UnityEngine;

[RequireComponent(typeof(QuestInfoDrawer))]
public class MissionDetailsPanel : AbstractPanel
{
	private enum FooterMode {
		Order = 0,				//受注
		CanNotReport = 1,		//報告不可能
		Giveup = 2,				//諦める
		Report = 3,				//報告
	}

	public delegate void ReportDelegate();			///< 報告コールバック
	public delegate void AutoMoveDelegate();		///< 自動移動コールバック
	protected ReportDelegate reportDelegate;		///< 報告コールバック
	protected AutoMoveDelegate autoMoveDelegate;	///< 自動移動コールバック

	public GameObject ReportFooterButton;			///< [in] 報告フッターボタンゲームオブジェクト
	public GameObject BlockReportFooterButton;		///< [in] 報告不可能フッターボタンゲームオブジェクト
	public GameObject OrderFooterButton;			///< [in] 受注フッターボタンゲームオブジェクト
	public GameObject GiveupButton;					///< [in] 諦めるボタンゲームオブジェクト
	public GameObject StampObject;					///< [in] スタンプゲームオブジェクト

	private QuestInfoDrawer questInfoDrawer;		///< クエスト情報描画コンポーネント
	/// <summary>
	/// True only when this panel did the pausing, so Close never resumes a pause owned by a running
	/// mission.
	/// </summary>
	private bool isPauseStart;						///< ポーズフラグ

	/// <summary>
	/// クエスト情報
	/// </summary>
	private QuestData.Current quest
	{
		// Stays null until Initialize has fetched the drawer, which makes the button handlers
		// return early.
		get{ return questInfoDrawer == null ? null : questInfoDrawer.Quest; }
	}		

	/// <summary>
	/// 活性時に呼ばれる
	/// </summary>
	private void Awake()
	{
	}

	/// <summary>
	/// 開始時に呼ばれる
	/// </summary>
	private void Start()
	{
		// questInfoDrawer is set only in Initialize, so the stamp sound plays only if Initialize
		// ran before Start.
		if( questInfoDrawer != null && questInfoDrawer.IsWaitReport )
		{
			playSE("se_stamp");
		}
	}
	
	/// <summary>
	/// Holds the quest passed to Initialize directly. The order paths read it instead of the
	/// drawer-based quest property.
	/// </summary>
	private QuestData.Current questData;
	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="quest">クエスト情報</param>
	/// <param name="reportDelegate">報告が終わったらコールするコールバック</param>
	/// <param name="autoMoveDelegate">合流移動クリア時に呼ばれるコールバック</param>
	/// <param name="closeDelegate">閉じた時に呼ばれるコールバック</param>
	public void Initialize( QuestData.Current quest, bool giveupButtonEnable, ReportDelegate reportDelegate=null, AutoMoveDelegate autoMoveDelegate=null, CloseDelegate closeDelegate=null, bool notOrder=false )
	{
		// If any of the four footer buttons is unassigned, nothing is initialized: there is no
		// pause, no delegates are stored, and questInfoDrawer stays null.
		if( !UnityUtility.AnyNull( OrderFooterButton, ReportFooterButton, BlockReportFooterButton, GiveupButton ) )
		{
			questData = quest;
			questInfoDrawer = GetComponent<QuestInfoDrawer>();

			if( !WorldData.IsMission )
			{
				WorldData.PauseAllAnimals(WorldData.PauseMode.Mission);
				isPauseStart = true;
			}

			addCommonParts( SystemTextExt.GetText(SystemText.TitleMissionDetails), true, true);

			base.initialize();

			this.reportDelegate = reportDelegate;
			this.autoMoveDelegate = autoMoveDelegate;
			this.closeDelegate = closeDelegate;
			
			questInfoDrawer.Initialize( playerData, quest, notOrder);

			// Modes are checked in priority order. notOrder forces the order footer; otherwise an
			// enabled report comes next, then give-up when the quest is cancelable and the caller
			// allows it, and the blocked report footer last.
			FooterMode mode;
			if( notOrder )
			{
				mode = FooterMode.Order;
			}
			else if( questInfoDrawer.IsEnableButtonReport )
			{
				mode = FooterMode.Report;
			}
			else if( this.quest.IsCancelableMission && false != giveupButtonEnable )
			{
				mode = FooterMode.Giveup;
			}
			else
			{
				mode = FooterMode.CanNotReport;
			}

			// Exactly one of the four footer buttons ends up active.
			OrderFooterButton.SetActive( mode == FooterMode.Order );
			ReportFooterButton.SetActive( mode == FooterMode.Report );
			GiveupButton.SetActive( mode == FooterMode.Giveup );
			BlockReportFooterButton.SetActive( mode == FooterMode.CanNotReport );
			if( StampObject != null )
			{
				StampObject.SetActive( questInfoDrawer.IsWaitReport );
			}
		}
	}
	/// <summary>
	/// 報告確認ボタンを押した
	/// </summary>
	public void ReportButtonClick()
	{
		if( questInfoDrawer == null )
		{
			return;
		}

		if( quest == null )
		{
			return;
		}

		if(	questInfoDrawer.IsEnableButtonReport )
		{
			// The callback handed to the report panel runs closeDelegate, completes the quest,
			// runs reportDelegate and closes, in that order. Each delegate is cleared after its
			// call.
			Root.AddMissionReportPanel( quest, ()=>
				{
					if( closeDelegate != null )
					{
						closeDelegate();
						closeDelegate = null;
					}

					playerData.ExecCompleteQuest( quest.QuestID );

					if( reportDelegate != null )
					{
						reportDelegate();
						reportDelegate = null;
					}

					Close();
				});
		}
	}
	/// <summary>
	/// あきらめるボタンを押した
	/// </summary>
	public void GiveupButtonClick()
	{
		if( quest == null )
		{
			return;
		}

		if( quest.IsCancelableMission )
		{
			// The answer buttons name their handlers as strings, so these must match the public
			// method names on this game object.
			Root.AddAlertPanel(
				AbstractRoot.AlertType.Large,
				SystemTextExt.GetText(SystemText.GiveupConfirm),
				new AlertPanel.ButtonParam[]
				{
					new AlertPanel.ButtonParam(
						SystemTextExt.GetText(SystemText.No), base.gameObject, "neverGiveupNoButtonClick", true, AtlasImage.button_foot_green),
					new AlertPanel.ButtonParam(
						SystemTextExt.GetText(SystemText.Yes), base.gameObject, "giveupButtonClick", true, AtlasImage.button_foot_green)
				},null, true
			);
		}
	}
	/// <summary>
	/// Target of the No button. Doing nothing leaves the quest and this panel unchanged.
	/// </summary>
	public void neverGiveupNoButtonClick()
	{

	}
	/// <summary>
	/// Target of the Yes button. It follows the same order as the report path, but the quest is
	/// cancelled instead of completed.
	/// </summary>
	public void giveupButtonClick()
	{
		if( closeDelegate != null )
		{
			closeDelegate();
			closeDelegate = null;
		}
		playerData.CancelQuest( quest.QuestID );
		if( reportDelegate != null )
		{
			reportDelegate();
			reportDelegate = null;
		}
		Close();
	}
	/// <summary>
	/// 閉じる
	/// </summary>
	public override void Close()
	{
		if( isPauseStart )
		{
			WorldData.ResumeAllAnimals(WorldData.PauseMode.Mission);
		}
		base.Close();
	}
	/// <summary>
	/// 行くボタンを押した
	/// </summary>
	public void GoButtonClick()
	{
		if( questInfoDrawer == null )
		{
			return;
		}

		playSE("se_ok");

		AreaName areaName = questInfoDrawer.Area;
		if( areaName.IsEnable() )
		{
			playerData.StartAutoMove(areaName);
			startAutoMove();
		}

        // This is the exact opposite of the check above. When the area is not enabled, a confirm
        // panel offers item 3500u with the count the player owns, and useAutoMoveItem runs if the
        // player accepts.
        if( !areaName.IsEnable() ) {
		    ItemData item = new ItemData (3500u, playerData.CountItem (3500u));
            Root.AddGoMeetConfirmPanel(quest.Owner, item, useAutoMoveItem);
        }
	}

	/// <summary>
	/// 合流エリアへの移動アイテムを使用する
	/// </summary>
	private void useAutoMoveItem( ItemData item )
	{
		if( questInfoDrawer == null )
		{
			return;
		}

		if( quest == null )
		{
			return;
		}

		// The item is consumed and the Butterfly achievement completed only when the move to the
		// owner actually starts. startAutoMove, which closes the panel, runs either way.
		if( playerData.StartAutoMove(quest.Owner) )
		{
			playerData.AddItem(item.Id, -1, false);
			WorldData.Achievement.SetComplete( AchievementData.Kind.Butterfly );
		}
		startAutoMove();
	}

	/// <summary>
	/// 自動移動開始
	/// </summary>
	private void startAutoMove()
	{
		if( autoMoveDelegate != null )
		{
			autoMoveDelegate();
			autoMoveDelegate = null;
		}
		Close();
	}
	/// <summary>
	/// 受注するボタンを押した
	/// </summary>
	public void OrderButtonClick()
	{
		if( questInfoDrawer == null )
		{
			return;
		}

		playSE("se_ok");

		// The title is formatted into the confirmation text. Yes calls onOrderButton and No calls
		// alertCloseButtonClick, both by name on this game object.
		string text = string.Format( SystemTextExt.GetText( SystemText.AcceptOrders ), questData.GetMaster.Title );
		Root.AddAlertPanel
		(
			AbstractRoot.AlertType.Normal,
			text,
			
			new AlertPanel.ButtonParam[]
			{
				new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.No), base.gameObject, "alertCloseButtonClick", true, AtlasImage.button_foot_green ),
				new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.Yes), base.gameObject, "onOrderButton", true, AtlasImage.button_foot_green ),
			},
			null, true
		);
	}
	public void onOrderButton()
	{
		playSE("se_ok");
		MasterQuest questItemMaster = Master.GetQuestRecord(questData.QuestID);
		// The master record is looked up first, but the quest is begun only for a positive ID. The
		// panel closes in either case.
		if (questData.QuestID > 0) {
			WorldData.PlayerData.ShopBeginQuest (questData.QuestID, questItemMaster.Owner);
		}
		Close();
	}
}
