/*
 * Shows the bag's special items in a scrolling grid with filter and sort pull-downs. Start calls
 * initialize once, which creates Filter and Sort with the last saved choices, hooks the grid's
 * cell callback and builds the list; any filter or sort change rebuilds it through reflesh and
 * createList. The chosen filter and sort are kept in static fields on destroy, so every later
 * instance opens with them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


/// <summary>
/// SpecialItemメインパネル.
/// </summary>
public class SpecialItemListPanel : AbstractWidget
{
	[Header("【自動設定】.")]
	[Binding("LightweightGrid")]
    public LightweightGrid lightweightGrid; // スクロール中にパフォーマンスを発揮するグリッド.

	[Binding("MicroWindow")]
	public UILabel microWindowLabel;		// 表示するものがない時に表示する（セルの下のほうに表示される注意文章）.

	[Binding("FilterPullDown")]
	public UIPopupList filterPullDown;		// フィルタプルダウンメニュー.

	[Binding("SortPullDown")]
	public UIPopupList sortPullDown;		// ソートプルダウンメニュー.

    /// <summary>
    /// Filled once from the bag on the first createList and reused, so bag changes while the panel
    /// is open are not picked up.
    /// </summary>
    private List<ItemData> baseList;        // フィルタ・ソートのベースになるリスト.
    /// <summary>
    /// Replaced on each rebuild; the grid callback indexes into it by realIndex.
    /// </summary>
    private List<ItemData> list;            // フィルタ・ソートの結果のリスト.

	private Filter filter;                  // フィルタクラス.
	private Sort sort;                      // ソートクラス.

	/// <summary>
	/// Set only after Filter, Sort and the grid callback exist, so reflesh can ignore change events
	/// that arrive before that.
	/// </summary>
	private bool initFlag = false;			// 初期化の完了.

	// プルダウンに対して、どんなフィルタを設定するか.
	[Header("【手動設定】.")]
	[SerializeField]
	private FilterType[] filterTypeArray = new FilterType[]
	{
		FilterType.All,
		FilterType.Special_Battle,
		FilterType.Special_Material,
		FilterType.Special_Etc
	};
	
	[SerializeField]
	private SortType[] sortTypeArray = new SortType[]
	{
		SortType.Item_TypeAscending,
		SortType.Item_TypeDescending,
		SortType.Item_CountAscending,
		SortType.Item_CountDescending
	};

    // 保存用フィルタ状態.
    private static FilterType saveFilterPullDownValue = FilterType.All;
    // 保存用ソート状態.
    private static SortType saveSortPullDownValue = SortType.Item_TypeAscending;

	// 終了処理.
    protected virtual void OnDestroy()
    {
        if (filter != null)
        {
            // Read back at destroy so the next instance's initialize restores the same pull-down
            // choice.
            saveFilterPullDownValue = filter.GetFilterType();
        }
        if (sort != null)
        {
            saveSortPullDownValue = sort.GetSortType();
        }

		// コールバック削除.
		this.lightweightGrid.onInitializeItem = null;
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	void Start()
	{
		initialize();
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	private void initialize()
	{
		if (this.gameObject.activeInHierarchy == false || this.gameObject.activeSelf == false)
		{
			return;
		}
		// A non-null list means initialize already ran, which makes repeated calls no-ops.
		if (this.list != null)
		{
			return;
		}

		// Assigned before the widget check, so if a widget is missing later calls also stop at the
		// list check and never retry.
		this.list = new List<ItemData>();

		if (UnityUtility.AnyNull( this.lightweightGrid, this.microWindowLabel, this.filterPullDown, this.sortPullDown))
		{
			return;
		}

		this.filter = new Filter();
		this.filter.Initialize(filterOrSortChangeReflesh, null, JoyPad.Popup.Create(this.filterPullDown, new List<JoyPad.MenuButton.ButtonInfo>()), filterTypeArray, saveFilterPullDownValue);

		this.sort = new Sort();
		this.sort.Initialize(filterOrSortChangeReflesh, JoyPad.Popup.Create(this.sortPullDown, new List<JoyPad.MenuButton.ButtonInfo>()), sortTypeArray, saveSortPullDownValue);

		this.microWindowLabel.text = SystemTextExt.GetText(SystemText.ItemSelectListNoCell);
		this.lightweightGrid.onInitializeItem = (GameObject gobj, int realIndex) =>
		{
			SpecialItemListCell listCell = ((gobj != null) ? gobj.GetComponent<SpecialItemListCell>() : null);
			if (listCell)
			{
				// An index outside the list gives an empty ItemData, which makes the cell hide its
				// children.
				ItemData spwData = (realIndex >= 0 && realIndex < this.list.Count)
				 	? this.list[realIndex]
				 	: new ItemData();

				listCell.Initialize(spwData, selectCell);
			}
		};

		this.initFlag = true;

		createList();
	}

	/// <summary>
	/// フィルタ・ソート変更要求.
	/// </summary>
	private void filterOrSortChangeReflesh()
	{
		reflesh();
	}



	/// <summary>
	/// 表示の更新.
	/// </summary>
	private void reflesh()
	{
		if (this.initFlag == false)
		{
			return;
		}

		createList();
	}

	/// <summary>
	/// リストを作りなおす.
	/// </summary>
	private void createList()
	{
		// Filter and Sort are null when initialize stopped early, and nothing is built then.
		if (UnityUtility.AnyNull(this.filter, this.sort)
			)
		{
			return;
		}

        if (baseList == null)
        {
            baseList = playerData.FindBagItemList(f =>
            {
                // Keeps existing items with a positive count that are not bag-attribute items, and
                // leaves out two specific Ids.
                return (f.Attribute != ItemAttribute.Bag && f.IsExist && 0 < f.Count && f.Id != 4021 &&f.Id != 4440);
            });
        }

		// ソート＞フィルター.
		if (baseList != null)
		{
			// フィルタ.
			List<ItemData> resultList = baseList.FindAll(f => filter.ValidityCheck(f));
			// ソート.
			if (resultList != null && resultList.Count > 0)
			{
				resultList.Sort(sort.SortCheck);
			}

			this.list = resultList;

			// The notice label shows only when the filtered list is empty.
			this.microWindowLabel.gameObject.SetActive(!(resultList != null && resultList.Count > 0));

			this.lightweightGrid.Set(resultList.Count);
			// Scrolling goes back to the top after every rebuild, including after a filter or sort
			// change.
			this.lightweightGrid.ResetScrollViewPosition(0);
		}
	}

	public void selectCell( ItemData item )
	{
		// Opens the details panel for the selected item with its Id, count and the special-item
		// title.
		Root.AddItemDetailsPanel( item.Id, ArticleType.Item, item.Count, SystemTextExt.GetText( SystemText.SpecialItem) );
	}	
}
