/*
 * Shows the player's bag costumes and accessories in a virtualized grid with filter and sort
 * pulldowns. initialize sets up the Filter, the Sort and the grid's per-cell callback once, then
 * createList builds the item list. Filter or sort changes and OnEnable rebuild it again through
 * Reflesh, which does nothing until setup has set initFlag. OnDestroy saves the chosen filter and
 * sort types in static fields, and the next instance starts from them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BagCostumeList : MonoBehaviour {
  [SerializeField]
  FilterType[] filterTypeArray = new FilterType[] { FilterType.All, FilterType.Costume_Costume, FilterType.Costume_Head, FilterType.Costume_Face, FilterType.Costume_Back, FilterType.Costume_Hip };
  [SerializeField]
  SortType[] sortTypeArray = new SortType[] {
    SortType.Item_NameAscending, SortType.Item_NameDescending,
    SortType.Item_RareAscending, SortType.Item_RareDescending,
  };
  [Header("【自動設定】."), Binding("LightweightGrid", true)]
  public LightweightGrid lightweightGrid;
  [Binding("MicroWindow", true)]
  public UILabel microWindowLabel = null;
  [Binding("FilterPullDown", true)]
  public UIPopupList filterPullDown;
  [Binding("SortPullDown", true)]
  public UIPopupList sortPullDown;

  [Header("【手動設定】."), SerializeField]
  ItemBagPanel itemBagPanel = null;

  List<ItemData> list;
  Filter filter;
  Sort sort;
  bool initFlag;
  static FilterType saveFilterPullDownValue;
  static SortType saveSortPullDownValue;


  void OnDestroy() {
    if (filter != null) {
      saveFilterPullDownValue = filter.GetFilterType();
    }
    if (sort != null) {
      saveSortPullDownValue = sort.GetSortType();
    }
    lightweightGrid.onInitializeItem = null;
  }

  void Start() {
    initialize();
  }

  void OnEnable() {
    Reflesh();
  }

  /// <summary>
  /// Runs only while the object is active, and only once, since a non-null list means setup already
  /// ran. Start is what calls it, because the Reflesh triggered by OnEnable builds nothing before
  /// initFlag is set.
  /// </summary>
  public void initialize() {
    if (!gameObject.activeInHierarchy || !gameObject.activeSelf)
      return;
    if (list != null)
      return;
    list = new List<ItemData>();

    if (!UnityUtility.AnyNull(lightweightGrid, microWindowLabel, filterPullDown, sortPullDown, itemBagPanel)) {

      filter = new Filter();
      filter.Initialize(filterOrSortChangeReflesh, null, JoyPad.Popup.Create(filterPullDown, new List<JoyPad.MenuButton.ButtonInfo>()), filterTypeArray, saveFilterPullDownValue);

      sort = new Sort();
      sort.Initialize(filterOrSortChangeReflesh, JoyPad.Popup.Create(sortPullDown, new List<JoyPad.MenuButton.ButtonInfo>()), sortTypeArray, saveSortPullDownValue);

      microWindowLabel.text = SystemText.ItemSelectListNoCell.GetText();

      lightweightGrid.onInitializeItem = (gobj, realIndex) => {
        BagCostumeListCell bagListCell = (gobj != null) ? gobj.GetComponent<BagCostumeListCell>() : null;
        if (bagListCell != null) {
          // The grid asks for cells by real index. An index outside the current list gets an empty
          // ItemData instead of reading past the end.
          ItemData item = ((realIndex >= 0) && (realIndex < list.Count)) ? list[realIndex] : new ItemData();
          bagListCell.Initialize(itemBagPanel, WorldData.PlayerData, item);
        }
      };

      initFlag = true;

      createList();
    }
  }

  void filterOrSortChangeReflesh() {
    Reflesh();
  }

  public void Reflesh() {
    if (initFlag) {
      createList();
    }
  }

  void createList() {
    if (filter != null && sort != null) {

      int count = lightweightGrid.Max;

      // Keeps bag items that exist, have a count above zero, pass the current filter and are one
      // of the five wearable kinds.
      List<ItemData> buffer = WorldData.PlayerData.FindBagItemList(f => f.Attribute == ItemAttribute.Bag && f.IsExist && f.Count > 0 && filter.ValidityCheck(f) && (f.IsCostume || f.IsHead || f.IsGlass || f.IsShoulder || f.IsHip));
      if (buffer != null && buffer.Count > 0) {
        buffer.Sort(sort.SortCheck);
      }
      list = buffer;
      microWindowLabel.gameObject.SetActive(!(buffer != null && buffer.Count > 0));

      // count is the grid's Max before this rebuild. If it was 12 and the new list also has 12
      // items, the existing nodes are only redrawn and the scroll stays where it is. If the new
      // list has 10, the grid is resized to 10 and scrolled back to the top.
      if (count == list.Count && count != 0) {
        lightweightGrid.RefleshNode();
      } else {
        lightweightGrid.Set(buffer.Count);
        lightweightGrid.ResetScrollViewPosition(0);
      }
    }
  }
}
