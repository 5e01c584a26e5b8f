/*
 * Lists a shop's quests inside an NGUI view model and lets the player filter them by view group
 * and open their details. Initialized stores the root and panel and, through the run switch, finds
 * the scroll view, grid, empty-message window and node template. It then registers a filterGroup
 * handler that rebuilds the grid. The filter popup sets filterGroup, the view model's enable event
 * rebuilds or clears the nodes, and the details panel is given rewiteNode to rebuild the list.
 * Each node is a clone of the template whose button carries the quest id read back on click.
 */
using System.Collections.Generic;

using UnityEngine;

///======================================
/// ショップ用クエストリストクラス
///--------------------------------------
public class ShopMissionList : MonoBehaviour {
	
	/// <summary>
	/// Set in Initialized. Its false branch removes the handlers and sets this field back to null.
	/// </summary>
	private ActionPropaty<bool> run;

	private AbstractRoot Root;
	private AbstractPanel RootPanel;
	
	protected HumanData playerData
	{ get { return WorldData.PlayerData; } }
	
	//------------------------------------------
	// 画面1で展開するクエストのフィルター
	//------------------------------------------
	private ActionPropaty<MasterQuest.ViewGroup> filterGroup = new ActionPropaty<MasterQuest.ViewGroup>(MasterQuest.ViewGroup.Unknown);
	
	/// <summary>
	/// Shop whose id selects the quest owner type when quests are scanned.
	/// </summary>
	ShopData Shop;
	
	/// <summary>
	/// Widgets found under the view model. The filter handler is registered only when both the
	/// scroll view and the grid exist.
	/// </summary>
	private UIScrollView screen1Scroll;
	private UIGrid screen1Grid;
	private NguiLayout.ViewModel windowDoublePanel;
	private NguiLayout.ViewModel missionNode;
	
	public void Initialized( AbstractRoot Root, AbstractPanel RootPanel, ShopData shop, NguiLayout.ViewModel vm = null )
	{
		this.Root = Root;
		this.RootPanel = RootPanel;
		
		run = new ActionPropaty<bool>(true);
		run.Add(
			delegate(bool runFlag)
			{
				if (runFlag) {
					if (vm != null) {
						initializedScreen1(vm, shop);
					} else {
						// Without a view model argument, the first one under this object is used,
						// including inactive children.
						initializedScreen1(gameObject.GetComponentInChildren<NguiLayout.ViewModel>(true), shop);
					}
				} else {
					run.RemoveAll();
					run = null;
					filterGroup.RemoveAll();
				}
			}
		);
	}
	
    //================================
    // クエストフィルター周りの初期化
    //================================
    private void initializedScreen1(NguiLayout.ViewModel vm, ShopData shop)
    {
		if (vm != null) {
			Shop = shop;
			
			screen1Scroll = vm.gameObject.GetComponentInChildren<UIScrollView>();
			screen1Grid = vm.gameObject.GetComponentInChildren<UIGrid>();
			
			windowDoublePanel = vm.GetViewModel("WindowDoublePanel");
			if (windowDoublePanel != null) {
				// The empty-list window starts hidden and is shown again only when a rebuild adds
				// no node.
				windowDoublePanel.gameObject.SetActive(false);
			}
			
			missionNode = vm.GetViewModel("MissionNode");
			if (missionNode != null) {
				if (screen1Scroll != null && screen1Grid != null) {
					// The node template is hidden so that only its clones appear in the grid.
					missionNode.gameObject.SetActive(false);
					
					filterGroup.Add(
						delegate(MasterQuest.ViewGroup group)
						{
							// A destroyed component compares equal to null in Unity, so a late
							// callback does nothing.
							if (this == null) return;
							
							removeNode();
							
							if (windowDoublePanel != null) {
								windowDoublePanel.gameObject.SetActive(false);
							}
							
							// Quests come from the player's data for this shop's owner type. The
							// Unknown group matches every quest, so the All entry lists them all.
							List<uint> quests = WorldData.PlayerData.ScanShopQuest(UiUtility.ShopIdToQuestOwnerType(Shop.ShopId));
							
							MasterQuest mr;
							int nodeCount = 0;
							
							if (quests != null) {
								foreach( var item in quests ) {
									mr = Master.GetQuestRecord(item);
									if (mr != null) {
										if (mr.Group == group || group == MasterQuest.ViewGroup.Unknown) {
											createNode(missionNode.gameObject, screen1Grid.gameObject.transform, mr);
											nodeCount++;
										}
									}
								}
							}
							
							// 該当するクエストが無かった
							if (nodeCount == 0 && windowDoublePanel != null) {
								UILabel label = windowDoublePanel.GetLabel("Label");
								if (label != null) {
									if (WorldData.PlayerData.QuestData.IsLimit) {
										label.text = SystemText.WarningAcceptLimit.GetText();
									} else {
										label.text = SystemText.MissionListNoCell.GetText();
									}
									windowDoublePanel.gameObject.SetActive(true);
								}
							}
							
							// Reposition and the scroll reset come last so the grid lays out the
							// new children and the view starts at the top.
							screen1Grid.Reposition();
							screen1Scroll.ResetPosition();
							screen1Scroll.UpdatePosition();
						}
					);
					
					UIPopupList popup = vm.GetPopupList("Filter.Popup");
					UILabel popupLabel = vm.GetLabel("Filter.Popup.Label");
					string allValue = SystemText.All.GetText();
					
					// Each popup entry carries its ViewGroup as data, and the selection handler
					// casts popup.data back to that type.
					popup.AddItem(allValue, MasterQuest.ViewGroup.Unknown);
					popup.AddItem(MasterQuest.GetViewGroupText(MasterQuest.ViewGroup.Daily), MasterQuest.ViewGroup.Daily);
					popup.AddItem(MasterQuest.GetViewGroupText(MasterQuest.ViewGroup.DayOfWeek), MasterQuest.ViewGroup.DayOfWeek);
					popup.AddItem(MasterQuest.GetViewGroupText(MasterQuest.ViewGroup.Event), MasterQuest.ViewGroup.Event);
					popup.AddItem(MasterQuest.GetViewGroupText(MasterQuest.ViewGroup.Tutorial), MasterQuest.ViewGroup.Tutorial);
					popup.AddItem(MasterQuest.GetViewGroupText(MasterQuest.ViewGroup.Weekly), MasterQuest.ViewGroup.Weekly);
					
					popupLabel.text = allValue;
					
					vm.SetPopupList(
						"Filter.Popup",
						delegate()
						{
							if (this == null) return;
							
							popupLabel.text = popup.value;
							// An entry with empty text or no data leaves the filter unchanged and
							// plays no sound.
							if (string.IsNullOrEmpty(popup.value) == false && popup.data != null) {
								filterGroup.Value = (MasterQuest.ViewGroup)popup.data;
								GameSystem.Instance.AudioManager.PlaySE( "se_input" );
							}
						}
					);
					
					// Enabling the view model rebuilds the list for the current filter, and
					// disabling it destroys the nodes, so nodes exist only while it is active.
					vm.onEnable.Add(
						delegate(bool f)
						{
							if (f) {
								createList();
							} else {
								removeNode();
							}
						}
					);
				}
			}
		}
    }
	
	//================================
	// リスト作成メイン
	//================================
	private void createList()
	{
		// Hands the current group to FourceExec so the list is rebuilt without changing the
		// filter.
		filterGroup.FourceExec(filterGroup.Value);
	}
	
	//================================
	// ノード削除メイン
	//================================
	private void removeNode()
	{
		if (screen1Grid != null) {
			foreach( Transform cell in screen1Grid.gameObject.transform ) {
				// Destroy takes effect only at the end of the frame, so each cell is deactivated
				// first to drop it from view at once.
				cell.gameObject.SetActive(false);
				Destroy(cell.gameObject);
			}
		}
	}
	
	//========================
	// クエストノードのボタン
	//========================
	private void onNodeButton()
	{
		if (RootPanel.IsEnableButtons) {
			try {
				// The quest id is parsed from the clicked button's object name. createNode passes
				// the quest id string to SetButton for that button. A name that does not parse
				// throws, and the catch ignores the click.
				uint questId = uint.Parse(UIButton.current.gameObject.name);
				MasterQuest mr = Master.GetQuestRecord(questId);
				QuestData.Current crrentData = new QuestData.Current(mr, mr.LimitDays, null);
				// rewiteNode is handed to the details panel so the list can be rebuilt from there.
				Root.AddMissionDetailsPanel(crrentData, false, null, null, rewiteNode, true);
				GameSystem.Instance.AudioManager.PlaySE( "se_ok" );
			} catch {
			}
		}
	}
	
	//================================
	// リスト再描画
	//================================
	private void rewiteNode()
	{
		removeNode();
		createList();
	}
	
	//================================
	// クエストリストのノード作成
	//================================
	private void createNode(GameObject node, Transform parent, MasterQuest masterQuest)
	{
		// The clone starts inactive because the template was deactivated. It is activated only
		// after all its fields are filled.
		GameObject obj = (GameObject)Instantiate(node, parent);
		if (obj != null) {
			NguiLayout.ViewModel vm = obj.GetComponent<NguiLayout.ViewModel>();
			if (vm != null) {
				MissionUtility.MissionUtilityInfo missionUtilityInfo = new MissionUtility.MissionUtilityInfo(null, masterQuest, WorldData.PlayerData);
				
				// 依頼者名
				UiUtility.Mission.OwnerLabel(vm.GetLabel("Owner"), missionUtilityInfo);
				
				// クエスト名
				UiUtility.Mission.TitleLabel(vm.GetLabel("Title"), missionUtilityInfo);
				
				// テーマ
				UiUtility.Mission.GroupSticker(vm.GetSprite("GroupSticker"), vm.GetLabel("GroupSticker.Label"), missionUtilityInfo);
				
				// 残時間
				UiUtility.Mission.GameLeftDayLabel(vm.GetLabel("LimitDays"), missionUtilityInfo);
				
				// もうちょい
				UiUtility.Mission.PreEndLabel(vm.GetLabel("PreEnd"), missionUtilityInfo);
				
				// NEW
				UISprite newSticker = vm.GetSprite("NewSticker");
				// The new and report stickers are hidden on every node in this shop list.
				newSticker.gameObject.SetActive(false);
				
				// 報告内容有り
				UISprite reportSticker = vm.GetSprite("ReportSticker");
				reportSticker.gameObject.SetActive(false);
				
				// クエスト内容ボタン
				vm.SetButton(
					"MissionNode",
					onNodeButton,
					masterQuest.QuestId.ToString()
				);
				
				// オートボタン削除
				UIButton AutoMove = vm.GetButton("AutoMove");
				if (AutoMove != null) {
					AutoMove.gameObject.SetActive(false);
				}
				
				obj.SetActive(true);
			} else {
				// A clone without a view model is destroyed rather than left in the grid.
				Destroy( obj );
			}
		}
	}
}
