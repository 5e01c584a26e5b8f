/*
 * List entry for one fusion recipe. Initialize passes the recipe and the owning panel's read-only
 * flag to the ItemFusionInfoDrawer on the same object, then dims the cell's child widgets when
 * materials are short. Clicks go to the panel's SelectCell, except in read-only mode, where they
 * are ignored.
 */
using UnityEngine;

/// <summary>
/// アイテム調合リストの要素.
/// </summary>
[RequireComponent(typeof(ItemFusionInfoDrawer))]
public class ItemFusionListCell : AbstractListCell {
	//---------------------------------------------------------------------------
	//	フィールド.
	//---------------------------------------------------------------------------
	private new ItemFusionListPanel parentPanel;					//!< 親パネル.
	private ItemFusionInfoDrawer infoDrawer;						//!< アイテム調合情報を描画.
	
	
	//---------------------------------------------------------------------------
	//	プロパティ.
	//---------------------------------------------------------------------------
	/// <summary>調合リストのアイテム.</summary>
	public MasterItemFusion ItemFusion {
		get { return infoDrawer.ItemFusion; }
	}
	
	/// <summary>素材アイテムをそろえているか？.</summary>
	public bool IsHaveMaterialItem {
		get { return infoDrawer.IsHaveMaterialItem; }
	}
	
	
	//---------------------------------------------------------------------------
	//	関数.
	//---------------------------------------------------------------------------
	/// <summary>
	/// Awake.
	/// </summary>
	void Awake() {
		infoDrawer = GetComponent<ItemFusionInfoDrawer>();
	}
	
	/// <summary>
	/// 初期化.
	/// </summary>
	/// <param name="parentPanel">親パネル.</param>
	/// <param name="itemFusion">アイテム調合.</param>
	public void Initialize(ItemFusionListPanel parentPanel, MasterItemFusion itemFusion) {
		this.parentPanel = parentPanel;
		infoDrawer.Initialize(itemFusion, parentPanel.IsReadOnly);
		
		// Dimmed to 0.5 only in an editable list with missing materials; read-only lists stay
		// opaque.
		float alpha = !parentPanel.IsReadOnly && !infoDrawer.IsHaveMaterialItem ? 0.5f : 1f;
		UIWidget[] widgets = GetComponentsInChildren<UIWidget>();
		foreach (UIWidget widget in widgets) {
			// Widgets named like the cell itself or like the drawer's icon keep their alpha, so
			// the tint the drawer gave the icon is left alone.
			if (widget.name == name || widget.name == infoDrawer.Icon.name) {
				continue;
			}
			widget.alpha = alpha;
		}
	}
	
	/// <summary>
	/// クリックしたときの挙動.
	/// </summary>
	public override void OnClick() {
		if (parentPanel.IsReadOnly) {
			// Returns before base.OnClick, so read-only cells skip the base click handling as well
			// as the selection.
			return;
		}
		base.OnClick();
		parentPanel.SelectCell(this);
	}
}
