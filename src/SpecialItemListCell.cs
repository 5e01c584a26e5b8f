/*
 * Shows one special item in a list cell by handing its icon, name and count widgets to an
 * ItemInfoDrawer, and reports clicks to a callback. Initialize wires the widgets and button, then
 * either hides the cell's children for a missing item or stores the item and callback that OnClick
 * passes on.
 */
using System;
using UnityEngine;


/// <summary>
/// セルウィジェットクラス.
/// </summary>
[RequireComponent(typeof(ItemInfoDrawer))]
public class SpecialItemListCell : AbstractListCell
{
	[Header("【自動設定】.")]
	[Binding("ItemIcon")]
	public UITexture ItemIcon;				// アイテムアイコン表示用.

	[Binding("NameLabel", false)]
	public UILabel NameLabel;				// アイテム名表示用.

	[Binding("HaveCountLabel")]
	public UILabel HaveCountLabel;			// アイテム所持個数表示用.

	[Binding("NodeButton")]
	public UIButton NodeButton;			// 決定ボタン.

	[Header("【手動設定】.")]
	public ItemInfoDrawer itemInfoDrawer;	// アイテム情報表示用.

	private System.Action<ItemData> clickAction;
	/// <summary>
	/// Starts as an empty ItemData so OnClick never passes null even before an item is set.
	/// </summary>
	private ItemData item = new ItemData();

	// 初期化.
	public void Initialize(ItemData itemData, System.Action<ItemData> clickAction)
	{
		// NameLabel is not part of this check, so the cell still works without a name label.
		if (UnityUtility.AnyNull(this.itemInfoDrawer, this.ItemIcon, this.HaveCountLabel, this.NodeButton))
		{
			return;
		}

		this.itemInfoDrawer.Icon = this.ItemIcon;
		this.itemInfoDrawer.NameLabel = this.NameLabel;
		this.itemInfoDrawer.NumLabel = this.HaveCountLabel;

		// The button event is wired before the existence check, so it is also set on cells that
		// end up hidden.
		NGUIUtility.SetButtonEvent(this.NodeButton, OnClick);

		if (itemData.IsExist == false)
		{
			// アイテム情報が見つからない.
			NGUITools.SetActiveChildren(this.gameObject, false);
			// Returns before storing the item and callback, so an empty cell keeps whatever it
			// held before.
			return;
		}

		NGUITools.SetActiveChildren(this.gameObject, true);
		this.item = itemData;
		this.clickAction = clickAction;
		this.itemInfoDrawer.Initialize( itemData );
	}

	// ボタンクリック時の処理.
	public override void OnClick()
	{
		// No callback yet means Initialize has not completed for an existing item, so the click is
		// ignored.
		if (this.clickAction == null)
		{
			return;
		}

		base.OnClick();
		this.clickAction(this.item);
	}
}
