/*
 * Builds the filtered, sorted list of offline actions behind a grid and turns a tapped row into an
 * order. OfflineActionAndMissionListPanel calls Initialize, then UpdateList with a tab filter, and
 * the grid calls onInitializeItem for each slot so the matching row reaches an OfflineCell. A cell
 * click comes back as OfflineSelect, which opens a confirm panel. On confirm a BonusRequest is
 * created: its success path deducts gold and materials locally and starts a save, and its failure
 * path shows an alert whose OK closes the parent panel.
 */
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// オフライン行動リストの提供クラス
/// </summary>
public class OfflineList : MonoBehaviour {
	// システム表示物
	[Header("【表示物】")]
	[SerializeField]
	private UILabel microWindow = null;	// 「リストにデータがありません」
	
	// リスト
	[Header("【リスト】")]
	[SerializeField]
	private LightweightGrid offlineListGrid = null;
	
	/// <summary>
	/// Set when a confirm panel is opened. While it is non-null, OfflineSelect opens no other.
	/// </summary>
	private GameObject confirmPanel = null;		// 確認パネル
	private OfflineActionAndMissionListPanel parentPanel = null;

	/// <summary>
	/// Rows currently shown, in display order. Indices from the grid and from cells index into this
	/// list.
	/// </summary>
	private List<OfflineData.OfflineInfo> offlineList = new List<OfflineData.OfflineInfo>();
	
	//================================
	// 本機能全体での通過チェック
	//================================
	private bool Validation()
	{
		return UnityUtility.AnyNull(
			parentPanel
		) == false;
	}
	
	/// <summary>
	/// Clears the grid callback and the shared UiUtility.Offline reference that OfflineCell draws
	/// its labels through.
	/// </summary>
	private void OnDestroy()
	{
		if (offlineListGrid != null) {
			offlineListGrid.onInitializeItem = null;
		}
		
		UiUtility.Offline = null;
	}
	
	//============================
	// パネル共通の初期化
	//============================
	public void Initialize( OfflineActionAndMissionListPanel parent )
	{
		if (UnityUtility.AnyNull(
			parent,
			offlineListGrid,
			microWindow
		) == false) {
			parentPanel = parent;
			
			offlineListGrid.onInitializeItem = delegate(GameObject gobj, int realIndex) {
				OfflineCell cell = gobj != null ? gobj.GetComponent<OfflineCell>() : null;
				if (cell != null) {
					// An index outside the list reaches the cell as a null row, which hides the
					// cell.
					OfflineData.OfflineInfo info = (realIndex >= 0 && realIndex < offlineList.Count) ? offlineList[realIndex] : null;
					if (info != null) {
						cell.Initialize(this, info, realIndex);
					} else {
						cell.Initialize(this, null, 0);
					}
				}
			};
			
			// リストが空の時の表示
			microWindow.text = SystemText.ListNoCell.GetText();
		}
	}
	
	//============================
	// オフライン行動リストの生成
	//============================
	private void createOfflineCellList(int filterNumber)
	{
		offlineList.Clear();
		
		// タブによる絞り込みと、所持済みの武器・スキルの排除
		var temp = OfflineData.ListALL;
		// A null master list is treated as empty, which leaves the grid with no rows and shows
		// microWindow.
		temp = temp ?? new List<OfflineData.OfflineInfo>();
		temp = temp.FindAll
		(
			delegate(OfflineData.OfflineInfo o)
			{
				if (filterNumber > 0 && o.Tab != filterNumber) {
					return false;
				}
				
				// Weapons and skills the player already owns are dropped from the list.
				if (o.Kind == ArticleType.Weapon && WorldData.PlayerData.IsHaveWeapon(o.ItemId)) {
					return false;
				}
				
				if (o.Kind == ArticleType.Skill && WorldData.PlayerData.IsHaveSkill(o.ItemId)) {
					return false;
				}
				
				return true;
			}
		);
		
		// ソート
		temp.Sort
		(
			delegate(OfflineData.OfflineInfo x, OfflineData.OfflineInfo y)
			{
				// Rows with a higher Sort come first, then rows with a lower ID. For example, Sort
				// 5 precedes Sort 3, and two rows with Sort 4 and IDs 7 and 2 end up in the order
				// 2 then 7.
				int xy = y.Sort - x.Sort;
				if (xy != 0) {
					return xy;
				} else {
					return (int)x.ID - (int)y.ID;
				}
			}
		);
		
		for (int i = 0; i < temp.Count; i++)
		{
			offlineList.Add(temp[i]);
		}
		
		// The grid is sized to the row count and scrolled back to the top. The empty message shows
		// only when no row passed the filter.
		offlineListGrid.Set( offlineList.Count );
		offlineListGrid.ResetScrollViewPosition( 0 );
		microWindow.gameObject.SetActive( offlineList.Count == 0 );
	}
	
	//============================
	// オフライン行動選択
	//============================
	public void OfflineSelect(int num)
	{		
		// 通過チェック
		AbstractRoot root = Validation() ? parentPanel.GetRoot() : null;
		
		// 確認パネルが存在しない時
		if (confirmPanel == null
			&& root != null
			&& parentPanel.IsEnableButtons
		) {
			// An out-of-range index opens nothing and plays no sound.
			try {
				if (num >= 0 && num < offlineList.Count)
				{
					confirmPanel
						= root.AddOfflineActionConfirmPanel
						(
							offlineList[num],
							delegate(OfflineData.OfflineInfo info) {
								if (info != null) {
									// The list is disabled while the request runs. The failure
									// path enables it again.
									parentPanel.PanelEnabled = false;
									
									BonusRequest request
										= new BonusRequest(
											info.ID,
											info.GetFinishedTime,
											delegate (HttpRequest req)
											{
												// ローカルのみで更新
												WorldData.PlayerData.AddMoney(-info.Gold);
												
												// Each material is deducted only if the row names
												// one. The deduction is local only, and the save
												// started at the end carries it.
												ItemData item1 = info.MaterialItem1;
												if (item1.IsExist) {
													WorldData.PlayerData.AddItem(info.MaterialItem1.Id, -info.MaterialItem1.Count, false);
												}
												
												ItemData item2 = info.MaterialItem2;
												if (item2.IsExist) {
													WorldData.PlayerData.AddItem(info.MaterialItem2.Id, -info.MaterialItem2.Count, false);
												}
												
												if (WorldData.PlayerData.IsView) {
													WorldData.PlayerData.HumanObject.UpdateHandItem();
												}
												
												// After the local deduction, ordering clears the
												// offline cache, sends the KPI log and adds a finish
												// notification with info.Minutes, and only then
												// starts the save.
												WorldData.CleanOfflineCache();
												
												// KPIログ送信：キャラバン依頼
												ValbenixKPI.SendOrderCaravan(info.ID);
												NotificateData.AddFinishCaravan(info.Minutes);
												
												startServerSave();
											},
											delegate (HttpRequest req)
											{
												// The list is enabled again so the alert's OK reaches errorAlertCloseButtonClick.
												parentPanel.PanelEnabled = true;
												root.AddAlertPanel(
													AbstractRoot.AlertType.Normal,
													SystemText.OfflineActionError.GetText(),
													new AlertPanel.ButtonParam[] {
														new AlertPanel.ButtonParam(SystemText.OK.GetText(), base.gameObject, "errorAlertCloseButtonClick", true, AtlasImage.button_foot_green)
													},
													null,
													true
												);
											}
										);
									
									GameSystem.Instance.AudioManager.PlaySE( "se_ok" );
									
								}
							}
						);
					
					GameSystem.Instance.AudioManager.PlaySE( "se_winopen" );
				}
			}
			catch
			{}
		}
	}
	
	//============================
	// サーバにセーブ処理発行
	//============================
	private void startServerSave()
	{
		// 通過チェック
		AbstractRoot root = Validation() ? parentPanel.GetRoot() : null;
		
		if (root != null) {
			// The panel stays disabled through the save. Both callbacks close it, and the success
			// path then reopens the offline action list.
			parentPanel.PanelEnabled = false;
			
			GameSystem.Instance.StartSaveProc(
				delegate()
				{
					// オフライン行動発注後のコールバック
					parentPanel.Close();
					
					// オフラインアクションリストの再トライ
					root.OpenOfflineActionList(false);
				},
			
				delegate()
				{
					// ローカルセーブに失敗した時の処理
					parentPanel.Close();
				},
			
				true, // サーバーサイドの強制セーブを許可
				true // ローカルセーブ成功ならばサーバーサイドのセーブが失敗しても続行を許可
			);
		}
	}
	
	//============================
	// エラーアラートを閉じる
	//============================
	private void errorAlertCloseButtonClick()
	{
		GameSystem.Instance.AudioManager.PlaySE( "se_cancel" );
		// Closing the parent panel runs its teardown, which resumes the paused animals.
		parentPanel.Close();
	}
	
	//============================
	// リスト更新
	//============================
	public void UpdateList( int tabNumber )
	{
		createOfflineCellList( tabNumber );
	}
}
