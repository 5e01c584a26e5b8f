/*
 * Base panel for selectable item lists with a type filter pulldown and a sort pulldown.
 * createCellList takes the filtered items from getItemList, sorts them with pulldownSortFunc when
 * a sort pulldown exists, and fills reused or new cells. Subclasses change the list, the filter or
 * the order by overriding those virtual members. A change in either pulldown re-reads its value
 * and rebuilds the cells through RefleshCellList.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemListPanel : AbstractListPanel
{
	public UILabel MessageLabel;

	private ItemListCell selectCellValue;

	// The selected item is kept when the cell is set, since a refill reuses cells for other items.
	protected ItemListCell selectCell { get { return selectCellValue; } set { selectCellValue = value; selectCellItem = (value != null) ? value.Item : ItemData.None; } }

	private ItemData selectCellItem = ItemData.None;

	/// <summary>
	/// When a subclass sets these, initialize skips building the matching pulldown.
	/// </summary>
	protected bool NguiFilterPopupDisabe = false;
	protected bool NguiSortPopupDisabe = false;

	protected ItemData selectItem
	{
		get
		{
			return (selectCell != null) ? selectCellItem : ItemData.None;
		}
	}

	public ItemData SelectItem { get { return selectItem; } }

	protected List<ItemData> itemList;

	/// <summary>
	/// An item that does not exist never counts as selected.
	/// </summary>
	public virtual bool IsSelected(ItemData item)
	{
		return item.IsExist && selectItem.Id == item.Id;
	}

	protected override void initialize ()
	{
		// The pulldowns are built before the base setup, so typePullDownValue and
		// sortPullDownValue already hold valid choices before any cell list is made.
		if(!NguiFilterPopupDisabe) initializeTypePullDown();
		if(!NguiSortPopupDisabe) initializeSortPullDown();
		base.initialize();
	}
	
	/// <summary>
	/// The list is stored first because createCellList reads it through getItemList. A null title
	/// falls back to the generic item-select title.
	/// </summary>
	public void Initialize(List<ItemData> list, string title = null, string message = null, AbstractPanel.CloseDelegate closeDelegate = null)
	{
		itemList = list;
		this.closeDelegate = closeDelegate;
		initialize();
		createCellList();
		setMessage(message);
		if (title == null)
		{
			title = SystemTextExt.GetText(SystemText.TitleItemSelect);
		}
		addCommonParts(title);
	}

	protected virtual void setMessage(string message)
	{
		if (MessageLabel != null)
		{
			MessageLabel.text = message;
		}
	}

	protected virtual List<ItemData> getItemList()
	{
		if (itemList != null)
		{
			// Keeps the items that match the type pulldown's flag. With the default All, each item
			// is tested against ItemSortFlags.All.
			return itemList.FindAll(f => f.TestSortFlag(typePullDownValue));
		}
		else
		{
			return null;
		}
	}

	/// <summary>
	/// Merges count into the entry with this id and moves that entry to the end. Example: id 5 at
	/// count 3 plus 2 leaves one entry at count 5 and returns 5, while plus -3 removes the entry
	/// and returns 0. An absent id is appended only for a positive count. A null list returns 0.
	/// </summary>
	protected static int addItemList(List<ItemData> list, uint itemId, int count)
	{
		if (list != null)
		{
			ItemData item = list.Find(f => f.Id == itemId);
			if (item.IsExist)
			{
				list.RemoveAll(f => f.Id == itemId);
				item.Count += count;
			}
			else if (count > 0)
			{
				item = new ItemData(itemId, count);
			}
			if (item.IsExist && item.Count > 0)
			{
				list.Add(item);
				return item.Count;
			}
		}
		return 0;
	}

	protected int addItem(uint itemId, int count)
	{
		return addItemList(itemList, itemId, count);
	}

	protected int countItem(uint itemId)
	{
		if (itemList != null)
		{
			ItemData item = itemList.Find(f => f.Id == itemId);
			if (item.IsExist)
			{
				return item.Count;
			}
		}
		return 0;
	}

	protected override void createCellList()
	{
		List<ItemData> list = getItemList();
		if (list != null)
		{
			// Sorts only when a sort pulldown is present; without one, the order from getItemList
			// is kept.
			if (SortPullDown != null) list.Sort(pulldownSortFunc);
			for (int i = 0; i < list.Count; i++)
			{
				ItemData item = list[i];
				// Existing cells are reused by position and only missing ones are created.
				// removeOverCells is then given the new count for the cells past it. A null list
				// destroys all cells.
				GameObject go = getCell(i);
				if (go == null)
				{
					go = createCell();
				}
				initializeCell(go, item);
			}
			removeOverCells(list.Count);
		}
		else
		{
			destroyCellList();
		}
		updateNoCellLabel();
	}

	protected ItemListCell initializeCell(GameObject go, ItemData item)
	{
		if (go != null)
		{
			ItemListCell cell = go.GetComponent<ItemListCell>();
			if (cell != null)
			{
				cell.Initialize(this, item);
				return cell;
			}
		}
		return null;
	}

	public override void RefleshCellList()
	{
		// The cell count is compared before and after the rebuild, so the scroll view is refreshed
		// only when the number of cells changed.
		int cnt = (cellList == null) ? 0 : cellList.Count;
		createCellList();
		if (cellList != null && cellList.Count != cnt)
		{
			refleshScrollView();
		}
	}

	public virtual void SelectCell(ItemListCell selectCell)
	{
		ItemListCell prevCell = this.selectCell;
		this.selectCell = selectCell;
		// Both the old and the new cell redraw their selected mark, but the old one is skipped
		// when it is the same cell.
		if (prevCell != null && prevCell != selectCell) prevCell.UpdateSelectedMark();
		selectCell.UpdateSelectedMark();
	}

	protected enum SortPullDownCategory
	{
		TypeAscending,
		TypeDescending,
		CountAscending,
		CountDescending
	}

	protected virtual ItemSortFlags[] typeSortFlagArray
	{
		get
		{
			return (ItemSortFlags[])System.Enum.GetValues(typeof(ItemSortFlags));
		}
	}

	public UIPopupList TypePullDown;
	
	protected ItemSortFlags typePullDownValue;

	protected bool isFirstValueChangeTypePullDown = true;

	protected virtual void initializeTypePullDown()
	{
		if (TypePullDown != null)
		{
			TypePullDown.Clear();
			foreach (ItemSortFlags value in typeSortFlagArray)
			{
				TypePullDown.AddItem(value.GetLabelText());
			}
			TypePullDown.value = TypePullDown.items[0];
			updateTypePullDownValue();
		}
	}

	protected virtual void updateTypePullDownValue()
	{
		// Defaults to All, then takes the first flag whose label text equals the pulldown text.
		// Text that matches no label leaves All.
		typePullDownValue = ItemSortFlags.All;
		if (TypePullDown != null && TypePullDown.value != null)
		{
			string val = TypePullDown.value;
			foreach (ItemSortFlags value in typeSortFlagArray)
			{
				string text = value.GetLabelText();
				if (val.Equals(text))
				{
					typePullDownValue = value;
					break;
				}
			}
		}
	}

	/// <summary>
	/// The first notification only clears the flag. Each later one re-reads the choice, rebuilds
	/// the list and plays the input sound.
	/// </summary>
	public virtual void OnValueChangeTypePullDown()
	{
		if (isFirstValueChangeTypePullDown)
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

	public void TypePullDownButtonClick()
	{
		playSE("se_node");
	}

	public UIPopupList SortPullDown;

	protected SortPullDownCategory sortPullDownValue;

	protected bool isFirstValueChangeSortPullDown = true;

	protected static string getSortPullDownText(SortPullDownCategory category)
	{
		switch (category)
		{
		case SortPullDownCategory.TypeAscending:
			return SystemTextExt.GetText(SystemText.TypeAscendingOrder);
		case SortPullDownCategory.TypeDescending:
			return SystemTextExt.GetText(SystemText.TypeDescendingOrder);
		case SortPullDownCategory.CountAscending:
			return SystemTextExt.GetText(SystemText.CountAscendingOrder);
		case SortPullDownCategory.CountDescending:
			return SystemTextExt.GetText(SystemText.CountDescendingOrder);
		default:
			break;
		}
		return SystemTextExt.GetText(SystemText.TypeAscendingOrder);
	}

	protected virtual void initializeSortPullDown()
	{
		if (SortPullDown != null)
		{
			SortPullDown.Clear();
			foreach (SortPullDownCategory category in System.Enum.GetValues(typeof(SortPullDownCategory)))
			{
				SortPullDown.AddItem(getSortPullDownText(category));
			}
			SortPullDown.value = SortPullDown.items[0];
			updateSortPullDownValue();
		}
	}

	protected virtual void updateSortPullDownValue()
	{
		sortPullDownValue = SortPullDownCategory.TypeAscending;
		if (SortPullDown != null && SortPullDown.value != null)
		{
			string val = SortPullDown.value;
			foreach (SortPullDownCategory category in System.Enum.GetValues(typeof(SortPullDownCategory)))
			{
				if (val.Equals(getSortPullDownText(category)))
				{
					sortPullDownValue = category;
					break;
				}
			}
		}
	}

	public virtual void OnValueChangeSortPullDown()
	{
		if (isFirstValueChangeSortPullDown)
		{
			isFirstValueChangeSortPullDown = false;
		}
		else
		{
			updateSortPullDownValue();
			RefleshCellList();
			playSE("se_input");
		}
	}

	public void SortPullDownButtonClick()
	{
		playSE("se_node");
	}

	/// <summary>
	/// The two directions of each key share one branch. TypeAscending returns a.Type - b.Type, the
	/// descending case swaps the operands, and unknown values sort by type. Equal keys fall through
	/// to ascending id, so items of the same type are ordered by id.
	/// </summary>
	protected virtual int pulldownSortFunc(ItemData a, ItemData b)
	{
		switch (sortPullDownValue)
		{
		default:
		case SortPullDownCategory.TypeAscending:
		case SortPullDownCategory.TypeDescending:
			if (a.Type != b.Type)
			{
				return (sortPullDownValue == SortPullDownCategory.TypeAscending) ? a.Type - b.Type : b.Type - a.Type;
			}
			break;
		case SortPullDownCategory.CountAscending:
		case SortPullDownCategory.CountDescending:
			int aCount = a.Count;
			int bCount = b.Count;
			if (aCount != bCount)
			{
				return (sortPullDownValue == SortPullDownCategory.CountAscending) ? aCount - bCount : bCount - aCount;
			}
			break;
		}
		return (int)(a.Id - b.Id);
	}
}
