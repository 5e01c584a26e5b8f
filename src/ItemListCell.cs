/*
 * A list cell that shows one item through the ItemInfoDrawer on the same GameObject and reports
 * clicks to its owning ItemListPanel. Initialize must run before OnClick or UpdateSelectedMark,
 * because both use the parent panel it stores.
 */
using UnityEngine;

[RequireComponent(typeof(ItemInfoDrawer))]
public class ItemListCell : AbstractListCell
{
	protected ItemListPanel parentPanel;

	protected ItemInfoDrawer itemInfo;

	public ItemInfoDrawer ItemInfo
	{
		get
		{
			// Fetched lazily; RequireComponent ensures the drawer is present on this GameObject.
			if (itemInfo == null)
			{
				itemInfo = GetComponent<ItemInfoDrawer>();
			}
			return itemInfo;
		}
	}
	
	protected ItemData item;

	public ItemData Item { get { return item; } }

	public GameObject SelectedMark;

	public UILabel SelectedMarkLabel;

	public virtual void Initialize(ItemListPanel parentPanel, ItemData item)
	{
		this.parentPanel = parentPanel;
		this.item = item;
		ItemInfo.Initialize(item);
		UpdateSelectedMark();
	}

	public override void OnClick()
	{
		base.OnClick();
		parentPanel.SelectCell(this);
	}

	public void SetSelectedMarkLabel(string text)
	{
		if (SelectedMarkLabel != null)
		{
			SelectedMarkLabel.text = text;
		}
	}

	public void UpdateSelectedMark()
	{
		if (SelectedMark != null)
		{
			// The panel owns the selection state, so the mark is recomputed from it rather than
			// stored in the cell.
			bool active = parentPanel.IsSelected(item);
			SelectedMark.SetActive(active);
		}
	}
}
