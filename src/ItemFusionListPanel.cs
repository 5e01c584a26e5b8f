/*
 * Lists the fusion recipes for one place. The list is filtered by a makeable/unmakeable pulldown,
 * ordered by a price pulldown, and split across tabs only for the kitchen. Initialize sets up both
 * pulldowns, the title and the tabs, pauses all animals and builds the cells. Picking a cell opens
 * ItemFusionConfirmPanel with fusionDelegate as its callback, which performs the fusion and closes
 * this panel. Close resumes the paused animals. Pulldown and tab changes rebuild the list through
 * RefleshCellList, using the stored filter, sort and tab values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ??合パネル.
/// </summary>
[RequireComponent(typeof(ToggleController))]
public class ItemFusionListPanel : AbstractListPanel {
	//---------------------------------------------------------------------------
	//	フィールド.
	//---------------------------------------------------------------------------
	private FusionPlace place;											//!< 調合の場所.
	private bool        isReadOnly;										//!< ??合項目参照のみか？.
	/// <summary> タブボタン. </summary>
	public GameObject[] Tabs;
	/// <summary>
	/// Starts at 0, which matches no tab, so the first changeTab(1) in Initialize always takes
	/// effect.
	/// </summary>
	private int         currentTab;										//!< 現在のタブ番号.
	
	/// <summary> 種類プルダウン. </summary>
	public UIPopupList TypePullDown;
	protected TypePullDownCategory		typePullDownValue;					//!< 種類プルダウンの値.
	/// <summary> 並び順. </summary>
	public UIPopupList SortPullDown;
	protected SortPullDownCategory		sortPullDownValue;					//!< 並び順プルダウンの値.
	/// <summary>
	/// Each flag swallows the first ValueChanged callback of its pulldown without rebuilding the
	/// list or playing a sound.
	/// </summary>
	private bool		isFirstValueChangeTypePullDown	= true;				//!< TypePullDownの最初のValueChangedコールバックか？
	private bool		isFirstValueChangeSortPullDown	= true;				//!< SortPullDownの最初のValueChangedコールバックか？
	
	
	/// <summary>プルダウンで指定している絞り込み条件.</summary>
	protected enum TypePullDownCategory {
		/// <summary>
		/// Order matters: Initialize adds these in enum order and selects items[0], so All is the
		/// default filter.
		/// </summary>
		All,					//!< 両方.
		PossibleMake,			//!< 作成可能のみ.
		ImpossibleMake,			//!< 作成不可能のみ.
	};
	
	/// <summary>プルダウンで指定している並び順条件.</summary>
	protected enum SortPullDownCategory {
		/// <summary>
		/// PriceAscending is first and therefore the default ordering.
		/// </summary>
		PriceAscending,			//!< 値段順 -> 昇順.
		PriceDescending,		//!< 値段順 -> 降順.
	};
	
	
	//---------------------------------------------------------------------------
	//	プロパティ.
	//---------------------------------------------------------------------------
	/// <summary>調合の場所.</summary>
	public FusionPlace Place {
		get { return place; }
	}
	
	/// <summary>閲覧専用か？</summary>
	public bool IsReadOnly {
		get { return isReadOnly; }
	}
	
	
	//---------------------------------------------------------------------------
	//	関数.
	//---------------------------------------------------------------------------
	/// <summary>調合の場所からタイトルを取得.</summary>
	/// <param name="place">調合</param>
	/// <param name="isReadOnly">読み取り専用か？</param>
	/// <returns>タイトル</returns>
	private static string getTitle(FusionPlace place, bool isReadOnly) {
		switch (place) {
		// Only the kitchen title depends on read-only mode; places without a case get a null
		// title.
		case FusionPlace.Kitchen:  return isReadOnly ? SystemTextExt.GetText(SystemText.RecipeBook) : SystemTextExt.GetText(SystemText.Recipe);
		case FusionPlace.Loom:     return SystemTextExt.GetText(SystemText.TitleLoom);
		case FusionPlace.Craft:    return SystemTextExt.GetText(SystemText.TitleMakeCraft);
		case FusionPlace.Medicine: return SystemTextExt.GetText(SystemText.TitleMakeMedicine);
		case FusionPlace.Cheese:   return SystemTextExt.GetText(SystemText.TitleMakeCheese);
		case FusionPlace.Perfume:  return SystemTextExt.GetText(SystemText.TitleMakePerfume);
		}
		return null;
	}
	
	/// <summary>調合の場所からタブの名前を取得.</summary>
	/// <param name="place">調合の場所</param>
	/// <returns>名前</returns>
	private static SystemText getTabText(FusionPlace place) {
		switch (place) {
		case FusionPlace.Loom:     return SystemText.LoomTab;
		case FusionPlace.Craft:    return SystemText.MakeCraftTab;
		case FusionPlace.Medicine: return SystemText.MakeMedicineTab;
		case FusionPlace.Cheese:   return SystemText.MakeCheeseTab;
		case FusionPlace.Perfume:  return SystemText.MakePerfumeTab;
		}
		// The kitchen keeps its own tab labels and never asks for a tab text, so it falls through
		// to None along with any other unlisted place.
		return SystemText.None;
	}
	
	/// <summary>
	/// 初期化.
	/// </summary>
	public void Initialize(FusionPlace place, bool isReadOnly) {
		initializeTypePullDown();
		initializeSortPullDown();
		string title = getTitle(place, isReadOnly);
		addCommonParts(title, true, true);
		setNoCellLabelText(SystemTextExt.GetText(SystemText.ListNoCell));
		base.initialize();
		
		// Set after addCommonParts, which takes the title computed from the parameters, but before
		// changeTab and createCellList, which read these fields.
		this.place      = place;
		this.isReadOnly = isReadOnly;
		// Places other than the kitchen use only the first tab, relabelled for the place, and hide
		// the rest.
		if (place != FusionPlace.Kitchen) {
			for (int i = 0; i < Tabs.Length; i++) {
				GameObject tabObject = Tabs[i];
				if (tabObject != null) {
					if (i == 0) {
						UILabel label = tabObject.GetComponentInChildren<UILabel>();
						if (label != null) {
							label.text = SystemTextExt.GetText(getTabText(place));
						}
					} else {
						tabObject.SetActive(false);
					}
				}
			}
		}
		// Selects tab 1 without refreshing, because createCellList runs a few lines later anyway.
		// The tab sound still plays.
		changeTab(1, false);
		
		// Paired with the ResumeAllAnimals call in Close.
		WorldData.PauseAllAnimals(WorldData.PauseMode.ItemFusion);
		createCellList();
		
		switch (place) {
		case FusionPlace.Loom:
			WorldData.TutorialInfo.Panel(WorldData.PlayerData, TutorialData.ID.UsedLoom, null, true);
			break;
		case FusionPlace.Medicine:
			WorldData.TutorialInfo.Panel(WorldData.PlayerData, TutorialData.ID.UsedPharmacy, null, true);
			break;
		case FusionPlace.Craft:
			WorldData.TutorialInfo.Panel(WorldData.PlayerData, TutorialData.ID.UseCraft, null, true);
			break;
		case FusionPlace.Cheese:
			WorldData.TutorialInfo.Panel(WorldData.PlayerData, TutorialData.ID.MakeCheese, null, true);
			break;
		case FusionPlace.Perfume:
			WorldData.TutorialInfo.Panel(WorldData.PlayerData, TutorialData.ID.MakeBottle, null, true);
			break;
		}
	}
	
	/// <summary>
	/// セルの生成.
	/// </summary>
	protected override void createCellList() {
		// The recipes for this place are fetched fresh on each rebuild. They are then filtered by
		// makeability, sorted, and finally screened one recipe at a time.
		List<MasterItemFusion> sortList = KitchenData.FindAll(place, WorldData.PlayerData);
		if (sortList != null) {
			switch(typePullDownValue) {
			case TypePullDownCategory.PossibleMake:
				// TestCooking with a count of 1 judges whether at least one can be made now.
				sortList = sortList.FindAll(f => KitchenData.TestCooking(playerData, f, 1));
				break;
			case TypePullDownCategory.ImpossibleMake:
				sortList = sortList.FindAll(f => !KitchenData.TestCooking(playerData, f, 1));
				break;
			}
			if (SortPullDown != null) {
				// Sorting only happens when a sort pulldown exists; without one, the list keeps
				// the order KitchenData returned.
				sortList.Sort(pulldownSortFunc);
			}
			foreach (MasterItemFusion info in sortList) {
				// Kitchen recipes appear only on the tab they belong to; other places ignore the
				// recipe's tab.
				if (place == FusionPlace.Kitchen && info.Tab != currentTab) {
					continue;
				}
				// Read-only lists show only dishes already made. Editable lists show recipes whose
				// rank KitchenData.CheckRank accepts for this place.
				if (isReadOnly) {
					if (WorldData.Achievement.IsCooked(info.FinishedItemId)) {
						createCell(info);
					}
				} else {
					if (KitchenData.CheckRank(WorldData.PlayerData, info.Rank, place)) {
						createCell(info);
					}
				}
			}
		}
		updateNoCellLabel();
	}
	
	/// <summary>
	/// セルの生成.
	/// </summary>
	/// <param name="itemFusion">アイテム調合.</param>
	private void createCell(MasterItemFusion itemFusion) {
		GameObject obj = createCell();
		if (obj != null) 	{
			ItemFusionListCell fusionListCell = obj.GetComponent<ItemFusionListCell>();
			if (fusionListCell != null) {
				fusionListCell.Initialize(this, itemFusion);
			}
		}
	}
	
	/// <summary>
	/// セルを選択(押しても終了しない).
	/// </summary>
	/// <param name="cell">抽選済みセル.</param>
	public void SelectCell(ItemFusionListCell cell) {
		// Passes fusionDelegate as the callback, so a confirmed fusion runs back in this panel.
		Root.AddItemFusionConfirmPanel(cell.ItemFusion, fusionDelegate, place, isReadOnly);
	}
	
	/// <summary>
	/// 調合実行決定.
	/// </summary>
	/// <param name="itemFusion">調合するアイテム.</param>
	/// <param name="place">調合場所.</param>
	/// <param name="count">調合個数.</param>
	private void fusionDelegate(MasterItemFusion itemFusion, FusionPlace place, int count) {
		// Cooking is attempted only with a recipe. The place sound, and the cheese or perfume
		// tutorial, follow only when it reports success.
		if (itemFusion != null && KitchenData.Cooking(playerData, itemFusion, count)) {
			switch (place) {
			case FusionPlace.Kitchen:  playSE("se_foodmake");  break;
			case FusionPlace.Craft:    playSE("se_metalmake"); break;
			case FusionPlace.Cheese: {
					playSE("se_cheesemake");
					WorldData.TutorialInfo.Panel(WorldData.PlayerData, TutorialData.ID.FinishedCheese, null, true);
				}
				break;
			case FusionPlace.Loom:     playSE("se_fabricmake");  break;
			case FusionPlace.Medicine: playSE("se_magicmake");   break;
			case FusionPlace.Perfume: {
					playSE("se_perfumemake");
					WorldData.TutorialInfo.Panel(WorldData.PlayerData, TutorialData.ID.FinishedBottle, null, true);
				}
				break;
			}
		}
		// Closes whether or not the fusion succeeded, which also resumes the animals.
		Close();
	}
	
	/// <summary>
	/// 死ぬ.
	/// </summary>
	public override void Close() {
		WorldData.ResumeAllAnimals(WorldData.PauseMode.ItemFusion);
		base.Close();
	}
	
	/// <summary>
	/// タブ1を押下.
	/// </summary>
	public void Tab1ButtonClick() {
		changeTab(1, true);
	}
	
	/// <summary>
	/// タブ2を押下.
	/// </summary>
	public void Tab2ButtonClick() {
		changeTab(2, true);
	}
	
	/// <summary>
	/// タブ3を押下.
	/// </summary>
	public void Tab3ButtonClick() {
		changeTab(3, true);
	}
	
	/// <summary>
	/// タブ4を押下.
	/// </summary>
	public void Tab4ButtonClick() {
		changeTab(4, true);
	}
	
	/// <summary>
	/// タブの変更.
	/// </summary>
	/// <param name="tab">タブ.</param>
	/// <param name="isReflesh">Refleshするか.</param>
	private void changeTab(int tab, bool isReflesh) {
		// Pressing the current tab again does nothing, not even the sound.
		if (tab != currentTab) {
			currentTab = tab;
			// Toggles are zero-based while tabs are numbered from 1, so tab 2 activates toggle 1.
			toggleController.SetActiveToggle(tab - 1);
			if (isReflesh) {
				RefleshCellList();
			}
			playSE("se_tab");
		}
	}
	
	
	//---------------------------------------------------------------------------
	//	関数.
	//---------------------------------------------------------------------------
	/// <summary>
	/// 種類プルダウンのテキスト取得.
	/// </summary>
	/// <param name="category">対象.</param>
	/// <returns>テキスト.</returns>
	protected static string getTypePullDownText(TypePullDownCategory category) {
		switch(category) {
		case TypePullDownCategory.All:             return SystemTextExt.GetText(SystemText.All);
		case TypePullDownCategory.PossibleMake:    return SystemTextExt.GetText(SystemText.ItemFusionSortOrderPossibleMake);
		case TypePullDownCategory.ImpossibleMake:  return SystemTextExt.GetText(SystemText.ItemFusionSortOrderImpossibleMake);
		}
		return null;
	}
	
	/// <summary>
	/// 種類プルダウンの初期化.
	/// </summary>
	protected void initializeTypePullDown() {
		if (TypePullDown != null) {
			TypePullDown.Clear();
			foreach (TypePullDownCategory category in Enum.GetValues(typeof(TypePullDownCategory))) {
				TypePullDown.AddItem(getTypePullDownText(category));
			}
			TypePullDown.value = TypePullDown.items[0];
			updateTypePullDownValue();
		}
	}
	
	/// <summary>
	/// 種類プルダウンの選択項目変更.
	/// </summary>
	protected void updateTypePullDownValue() {
		// Falls back to All unless some category's text matches the selected label.
		typePullDownValue = TypePullDownCategory.All;
		if (TypePullDown != null && TypePullDown.value != null) {
			string value = TypePullDown.value;
			foreach (TypePullDownCategory category in Enum.GetValues(typeof(TypePullDownCategory))) {
				if (value.Equals(getTypePullDownText(category))) {
					typePullDownValue = category;
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// 種類プルダウンの値変更コールバック.
	/// </summary>
	public void OnValueChangeTypePullDown() {
		if (isFirstValueChangeTypePullDown) {
			isFirstValueChangeTypePullDown = false;
		} else {
			updateTypePullDownValue();
			RefleshCellList();
			playSE("se_input");
		}
	}
	
	/// <summary>
	/// 種類プルダウンをクリック.
	/// </summary>
	public void TypePullDownButtonClick() {
		playSE("se_node");
	}
	
	
	//---------------------------------------------------------------------------
	//	関数.
	//---------------------------------------------------------------------------
	/// <summary>
	/// 並び順プルダウンのテキスト取得.
	/// </summary>
	/// <param name="category">対象.</param>
	/// <returns>テキスト.</returns>
	protected static string getSortPullDownText(SortPullDownCategory category) {
		switch(category) {
		case SortPullDownCategory.PriceAscending:  return SystemTextExt.GetText(SystemText.LowPriceOrder);
		case SortPullDownCategory.PriceDescending: return SystemTextExt.GetText(SystemText.HighPriceOrder);
		}
		return null;
	}
	
	/// <summary>
	/// 並び順プルダウンの初期化.
	/// </summary>
	protected void initializeSortPullDown() {
		if (SortPullDown != null) {
			SortPullDown.Clear();
			foreach (SortPullDownCategory category in Enum.GetValues(typeof(SortPullDownCategory))) {
				SortPullDown.AddItem(getSortPullDownText(category));
			}
			SortPullDown.value = SortPullDown.items[0];
			updateSortPullDownValue();
		}
	}
	
	/// <summary>
	/// 並び順プルダウンの選択項目変更.
	/// </summary>
	protected void updateSortPullDownValue() {
		// Falls back to PriceAscending unless some category's text matches the selected label.
		sortPullDownValue = SortPullDownCategory.PriceAscending;
		if (SortPullDown != null && SortPullDown.value != null) {
			string value = SortPullDown.value;
			foreach (SortPullDownCategory category in Enum.GetValues(typeof(SortPullDownCategory))) {
				if (value.Equals(getSortPullDownText(category))) {
					sortPullDownValue = category;
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// 並び順プルダウンの値変更コールバック.
	/// </summary>
	public void OnValueChangeSortPullDown() {
		if (isFirstValueChangeSortPullDown) {
			isFirstValueChangeSortPullDown = false;
		} else {
			updateSortPullDownValue();
			RefleshCellList();
			playSE("se_input");
		}
	}
	
	/// <summary>
	/// 並び順プルダウンをクリック.
	/// </summary>
	public void SortPullDownButtonClick() {
		playSE("se_node");
	}
	
	/// <summary>
	/// プルダウンによるセルのソート
	/// </summary>
	protected int pulldownSortFunc(MasterItemFusion a, MasterItemFusion b) {
		switch(sortPullDownValue) {
		case SortPullDownCategory.PriceAscending:
		case SortPullDownCategory.PriceDescending: {
				int v0 = a.FinishedItem.Price;
				int v1 = b.FinishedItem.Price;
				if (v0 != v1) {
					// Example: prices 100 and 250 give -150 when ascending, placing a first, and
					// 150 when descending, placing b first.
					return sortPullDownValue == SortPullDownCategory.PriceAscending ? v0 - v1 : v1 - v0;
				}
			}
			break;
		}
		// Equal prices fall back to the recipe Id, so ties keep a fixed order.
		return (int)(a.Id - b.Id);
	}
}
