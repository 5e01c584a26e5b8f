/*
 * Bag screen that lists held bag items, lets the player take one into hand, use it or put it away,
 * and inspect or remove equipped items. Initialize pauses animals and builds the common parts and
 * the equip list. It restores the filter and sort saved on the last Close and then creates the
 * cells. Close saves those values, resumes animals and updates the hand item on the player object.
 * Most actions end in reflesh, which updates the bag cells, the equip list, the hand item drawer
 * and, when visible, the costume list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Linq.Expressions;

public class ItemBagPanel : ItemPageListPanel
{
    /// <summary>
    /// Set while a panel opened by using the hand item is showing, and cleared by Update once that
    /// panel closes.
    /// </summary>
    private bool isShowPanel = false;
    /// <summary>
    /// The costume list is refreshed only when both activeInHierarchy and activeSelf are true.
    /// </summary>
    private bool isBagCostumeListActive{ get { return bagCostumeList != null && bagCostumeList.gameObject.activeInHierarchy && bagCostumeList.gameObject.activeSelf; } }

    //前回フィルター・ソートの設定(移動後は破棄)
    static FilterType saveTypePullDownValue;
    /// <summary>
    /// Static, so the filter and sort chosen before the last Close are restored by the next
    /// Initialize.
    /// </summary>
    static SortPullDownCategory saveSortPullDownValue;

    [SerializeField]
    BagCostumeList bagCostumeList;

    public TweenPosition selectItemPanel;

    public UILabel MoneyLabel;
    private Filter filter;

    public HandItemDrawer HandItemDrawer;
    public EquipItemListPanel EquipItemPanel;
    public UIPanel EquipItemDetailsPanel;
    public UIButton EquipItemRemoveButton;
    private void Start()
    {
        this.playSE("se_bag");
    }

    void Update()
    {
        // 一部ボタンを押し、パネルクローズ後、以降の操作を可能にする為にチェック
        if (this.isShowPanel && !this.HandItemDrawer.IsShowPanel)
        {
            this.reflesh();	// なんかボタンを押したかも、一応最新化しておく
            this.isShowPanel = false;
        }
    }

    // Initialize関連 -->
    public void Initialize()
    {
        // Without the costume list assigned, the panel is left uninitialized and animals are not
        // paused.
        if (UnityUtility.AnyNull(this.bagCostumeList))
        {
            return;
        }

        WorldData.PauseAllAnimals(WorldData.PauseMode.Item);

        // リストパネルの作成
        this.addCommonParts(SystemText.Bag.GetText(), true, true);
        this.setNoCellLabelText(SystemText.ItemSelectListNoCell.GetText());
        this.HandItemDrawer.Reflesh();

        this.EquipItemPanel.IsInitializedDepth = true;
        this.EquipItemPanel.Initialize(this);
        this.EquipItemDetailsPanel.gameObject.SetActive(false);

        this.NguiFilterPopupDisabe = true;
        this.initialize();

        // フィルター作成
        var types = new List<FilterType>();
        types.Add(FilterType.All);
        types.Add(FilterType.Item_Seed);
        types.Add(FilterType.Item_FishingBait);
        types.Add(FilterType.Item_Food);
        types.Add(FilterType.Item_Lunchbox);
        types.Add(FilterType.Item_Deliverables);
        types.Add(FilterType.Item_Plant);
        types.Add(FilterType.Item_Fish);
        types.Add(FilterType.Item_Foodstuff);
        types.Add(FilterType.Item_Foppery);
        types.Add(FilterType.Item_Fitment);
        types.Add(FilterType.Item_Excavation);
        types.Add(FilterType.Item_Material);
        types.Add(FilterType.Item_Gift);
        types.Add(FilterType.Item_Interior);
        types.Add(FilterType.Item_Etc);

        // The filter calls filterOrSortChangeReflesh on every change and starts at the saved type.
        this.filter = new Filter();
        this.filter.Initialize(
            this.filterOrSortChangeReflesh,
            null,
            JoyPad.Popup.Create(this.TypePullDown, new List<JoyPad.MenuButton.ButtonInfo>()),
            types.ToArray(),
            saveTypePullDownValue
        );

        this.RefleshMoneyLabel();

        this.sortPullDownValue = saveSortPullDownValue;
        if (this.SortPullDown != null)
        {
            this.SortPullDown.value = getSortPullDownText(this.sortPullDownValue);
        }

        this.createCellList();
    }

    void filterOrSortChangeReflesh()
    {
        // The page position is reset before the list is rebuilt.
        this.PageClear();
        this.reflesh();
    }

    protected override List<ItemData> getItemList()
    {
        // Lists only existing bag items with a positive count that pass the filter, and excludes
        // costumes and head, glass, shoulder and hip items.
        return this.playerData.FindBagItemList(f =>
            (
                f.IsExist &&
                f.Count > 0 &&
                f.Attribute == ItemAttribute.Bag &&
                this.filter.ValidityCheck(f) &&
                f.IsCostume == false &&
                f.IsHead == false &&
                f.IsGlass == false &&
                f.IsShoulder == false &&
                f.IsHip == false
            )
        );
    }

    private void reflesh()
    {
        this.RefleshCellList();
        this.EquipItemPanel.RefleshCellList();
        this.HandItemDrawer.Reflesh();
        this.bagCostumeListReflesh();
    }

    public override void Close()
    {
        //現在設定をキープ
        saveTypePullDownValue = this.filter.GetFilterType();
        saveSortPullDownValue = this.sortPullDownValue;

        WorldData.ResumeAllAnimals(WorldData.PauseMode.Item);
        this.playerData.HumanObject.UpdateHandItem();
        base.Close();
    }

    public override void CloseButtonClick()
    {
        this.playSE("se_bag");
        this.Close();
    }

    private void bagCostumeListReflesh()
    {
        if (this.isBagCostumeListActive)
        {
            this.bagCostumeList.Reflesh();
        }
    }

    /// <summary>
    /// リストでアイテムを選択
    /// </summary>
    public override void SelectCell(ItemListCell selectCell)
    {
        base.SelectCell(selectCell);

        // Selecting the cell already in hand puts that item away. Selecting any other cell, or any
        // cell while the hand is empty, takes that item into hand and slides in the item panel.
        if (this.playerData.HandItem.IsExist == false || this.playerData.HandItem.Id != selectCell.Item.Id)	// 前のセルの値は先に
        {
            this.selectItemPanel.gameObject.SetActive(true);
            this.selectItemPanel.PlayForward();

            this.playerData.SetHandItem(selectCell.Item);
            this.playSE("se_bagtakeout");
        }
        else
        {
            this.playerData.RemoveHandItem();
            this.playSE("se_bagputaway");
        }

        if (this.HandItemDrawer != null) { this.HandItemDrawer.Reflesh(); }
        this.bagCostumeListReflesh();

        // Every cell is refreshed so the held-item marker moves to the new selection, which relies
        // on each cell carrying ItemBagListCell.
        if (this.cellList != null)
        {
            foreach (var cell in this.cellList)
            {
                if (cell != null)
                {
                    cell.GetComponent<ItemBagListCell>().Reflesh();
                }
            }
        }
    }

    public void HandItemUseButtonClick()
    {
        this.HandItemDrawer.UseButtonClick();

        // This is read after the use call, so it sees the hand item as it is after use. A lunch
        // closes the bag, a use that opened another panel leaves the refresh to Update, and any
        // other result slides the item panel out and refreshes.
        if (this.playerData.HandItem.IsLunch)
        {
            this.Close();	// 昼食
        }
        else if (this.HandItemDrawer.IsShowPanel)
        {
            this.isShowPanel = true;
        }
        else
        {
            this.selectItemPanel.PlayReverse();
            this.reflesh();
        }
    }

    public void HandItemRemoveButtonClick()
    {
        // The item panel slides out before the removal so the lists refresh with the hand already
        // empty.
        this.selectItemPanel.PlayReverse();
        this.HandItemDrawer.RemoveButtonClick();
        this.reflesh();
    }

    public void EquipItemCloseButtonClock()
    {
        this.closeEquipItemDetailsPanel();
    }

    public void OpenEquipItemDetailsPanel(ItemData item)
    {
        this.selectItemPanel.PlayReverse();

        if (this.EquipItemDetailsPanel != null)
        {
            this.EquipItemDetailsPanel.gameObject.SetActive(true);
            var drawer = this.EquipItemDetailsPanel.GetComponent<ItemInfoDrawer>();
            drawer.Initialize(item);
        }

        if (this.EquipItemRemoveButton != null)
        {
            this.EquipItemRemoveButton.isEnabled = isRemoveEquipItem(item);
        }
    }

    private void closeEquipItemDetailsPanel()
    {
        this.EquipItemDetailsPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// An existing item can be removed unless it is a costume and the player data forbids removing
    /// the costume.
    /// </summary>
    private bool isRemoveEquipItem(ItemData item)
    {
        if (item.IsExist == true)
        {
            if (item.Type == ItemType.Costume && this.playerData.IsRemoveCostume == false)
            {
                return false;
            }
            return true;
        }
        return false;
    }

    public void EquipItemRemoveButtonClick()
    {
        var drawer = this.EquipItemDetailsPanel.GetComponent<ItemInfoDrawer>();
        ItemData item = drawer.Item;

        if (item.IsExist == true && isRemoveEquipItem(item))
        {
            // Each equip type is cleared by setting its slot to 0 or by removing the accessory of
            // the matching type. The model reloads only when SetCostume reports success.
            if (item.Type == ItemType.Costume)
            {
                if (this.playerData.SetCostume(0))
                {
                    this.playerData.ViewObject.ReloadModel();
                }
            }
            else if (item.Type == ItemType.Accessory)
            {
                // The item's EffectValue is used as the accessory record id.
                var accessory = Master.GetAccessoryRecord((uint)item.EffectValue);
                if (accessory != null)
                {
                    this.playerData.RemoveAccessory(accessory.Type);
                }
            }
            else if (item.Type == ItemType.FishingBait)
            {
                this.playerData.SetFishingBaitItem(0);
            }
            else if (item.Type == ItemType.MoveSpeed)
            {
                this.playerData.SetMoveSpeedItem(0);
            }

            this.reflesh();
            closeEquipItemDetailsPanel();

            if (this.bagCostumeList != null && this.bagCostumeList.gameObject.activeInHierarchy && this.bagCostumeList.gameObject.activeSelf)
            {
                this.bagCostumeList.Reflesh();
            }
        }
    }

    public void SelectItemPanelClose()
    {
        // Clicks are ignored while the buttons are disabled.
        if (this.isEnableButtons)
        {
            this.selectItemPanel.PlayReverse();
            this.playSE("se_cancel");
        }
    }

    public void RefleshMoneyLabel()
    {
        if (this.MoneyLabel != null)
        {
            this.MoneyLabel.text = string.Format(SystemText.HaveMoneyFormat.GetText(), this.playerData.Money);
        }
    }
}
