///=========================================================
/// オフラインアクションリストパネルクラス
///---------------------------------------------------------
using UnityEngine;

/// <summary>
/// Tabs switch between two views: the All and Recommended tabs show the same OfflineList with a
/// different filter number, and the Mission tab shows the quest list instead.
/// </summary>
public class OfflineActionAndMissionListPanel : AbstractPanel {
	/// <summary>
	/// Lifetime switch for the panel. The delegate added in Initialize does the setup on true and
	/// the teardown on false, and that branch then sets this field back to null.
	/// </summary>
	private ActionPropaty<bool> run;
	
	// システム表示物
	[Header("【表示物】")]
	[SerializeField]
	private UILabel header = null;		// ヘッダー
	[SerializeField]
	private UILabel money = null;		// 所持金表示
	[SerializeField]
	private UILabel offlineInfo = null;	// オフライン行動紹介プレート
	
	// リスト
	[Header("【リスト】")]
	[SerializeField]
	private OfflineList offlineList = null;
	[SerializeField]
	private NguiLayout.ViewModel missionList = null;
	
	// ボタン
	[Header("【ボタン】")]
	[SerializeField]
	private UIButton closeButton = null;		// 閉じるボタン
	
	// タブ
	[Header("【タブ】")]
	[SerializeField]
	private UIToggle tabAll = null;
	[SerializeField]
	private UIToggle tabRecommended = null;
	[SerializeField]
	private UIToggle tabMission = null;
	
	/// <summary>
	/// Selected tab, 0 to 2 as in TabType, starting on All. The handler added in Initialize turns
	/// each value into which list is visible.
	/// </summary>
	private ActionPropaty<int> tabNumber = new ActionPropaty<int>(0);
	
	public enum TabType : int {
		All = 0,
		Recommended = 1,
		Mission = 2,
	}
	
	/// <summary>
	/// Exposes the panel's root so OfflineList can open confirm, alert and list panels from it.
	/// </summary>
	public AbstractRoot GetRoot() {
		return Root;
	}
	
	public void Initialize( CloseDelegate closeDelegate = null )
	{
		// Setup happens only when every serialized reference is assigned. Otherwise run stays null
		// and Close does nothing.
		if (UnityUtility.AnyNull(
			header,
			money,
			offlineInfo,
			offlineList,
			missionList,
			closeButton,
			tabAll,
			tabRecommended,
			tabMission
		) == false) {
			run = new ActionPropaty<bool>(true);
			run.Add(
				delegate(bool runFlag)
				{
					if (runFlag) {
						this.closeDelegate = closeDelegate;
						initialize();
						// Animals stay paused in shop mode until the false branch resumes them, so
						// every open has to end through Close.
						WorldData.PauseAllAnimals( WorldData.PauseMode.Shop );
						// 表示物
						header.text				= SystemText.Shop6.GetText();			// ヘッダー
						money.text              = string.Format( SystemText.HaveMoneyFormat.GetText(), playerData.Money );
						offlineInfo.text		= SystemText.OfflineActionCaption.GetText();
						
						// 「閉じる」ボタン
						NGUIUtility.SetButtonEvent(
							closeButton,
							delegate()
							{
								if (isEnableButtons) {
									playSE("se_cancel");
									Close();
								}
							}
						);

						// リスト設定
						offlineList.Initialize(this);
						
						// The mission list is built by a ShopMissionList on this same GameObject,
						// if one is attached.
						initializedScreen2(missionList);
						
						tabNumber.Add(
							delegate(int num)
							{
								switch ((TabType)num)
								{
								// All and Recommended differ only in the filter number. A filter
								// of 0 keeps every row, and 1 keeps only rows whose Tab is 1.
								case TabType.All:
									offlineList.gameObject.SetActive(true);
									offlineList.UpdateList(0);
									missionList.gameObject.SetActive(false);
									break;
									
								case TabType.Recommended:
									offlineList.gameObject.SetActive(true);
									offlineList.UpdateList(1);
									missionList.gameObject.SetActive(false);
									break;
									
								case TabType.Mission:
									offlineList.gameObject.SetActive(false);
									missionList.gameObject.SetActive(true);
									break;
								}
							}
						);
						
						NGUIUtility.SetToggle(
							tabAll,
							delegate()
							{
								// The toggle handler also runs when a toggle turns off, so only
								// the toggle that became checked writes tabNumber.
								if (tabAll.value) {
									tabNumber.Value = 0;
								}
							}
						);
						
						NGUIUtility.SetToggle(
							tabRecommended,
							delegate()
							{
								if (tabRecommended.value) {
									tabNumber.Value = 1;
								}
							}
						);
						
						NGUIUtility.SetToggle(
							tabMission,
							delegate()
							{
								if (tabMission.value) {
									tabNumber.Value = 2;
								}
							}
						);
						
						// ショップガイドの表示
						if (playerData.IsCompletedQuest(99u, false) == true) {
							Root.AddShopGuidePanel(MasterLocalNotice.CategoryType.Shop6);
						}
					} else {
						// Handlers are removed before base.Close so that no run or tab callback
						// reaches a closed panel.
						run.RemoveAll();
						run = null;
						
						tabNumber.RemoveAll();
						
						WorldData.ResumeAllAnimals( WorldData.PauseMode.Shop );
						
						base.Close();
					}
				}
			);
		}
	}
	
	//================================
	// 閉じる
	//================================
	public override void Close()
	{
		// After teardown run is null, so a second Close is ignored.
		if (run != null) {
			run.Value = false;
		}
	}
	
	//================================
	// miniクエストリストの初期化
	//================================
	private void initializedScreen2(NguiLayout.ViewModel vm)
	{
		if (vm != null) {
			ShopMissionList smc = gameObject.GetComponent<ShopMissionList>();
			if (smc != null) {
				smc.Initialized(Root, this, new ShopData(6u, WorldData.PlayerData), vm);
			}
		}
	}
	
	//================================
	// パネル操作イベント
	//================================
	protected override void setPanelEnabled (bool enabled)
	{
		base.setPanelEnabled(enabled);
		
		// On enable the current tab number is handed to FourceExec, so the shown list is rebuilt
		// without changing the selection. On disable both lists are deactivated so their children
		// receive no NGUI events.
		if (enabled) {
			// 既存のリストを更新（不要かもしれないが、、、）
			tabNumber.FourceExec(tabNumber.Value);
		} else {
			// 子のNGUIイベントを非アクティブ
			offlineList.gameObject.SetActive(false);
			missionList.gameObject.SetActive(false);
		}
	}
	
	//================================
	// リスト更新
	//================================
	public void RefleshList()
	{
		// Rebuilds whichever tab is shown, using the same FourceExec call as on re-enable.
		tabNumber.FourceExec(tabNumber.Value);
	}
}
