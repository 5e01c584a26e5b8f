/*
 * Shows the player's item dictionary as a list of cells, filtered by a type pulldown. Initialize
 * fills the pulldown first, so typePullDownValue is set before createCellList reads it. Picking a
 * cell fills and shows the shared InfoDrawer, and the close button hides it again. Changing the
 * pulldown re-reads the selected label into typePullDownValue and rebuilds the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ??辞典パネル.
/// </summary>
public class ItemDictionaryPanel : AbstractListPanel {
	//---------------------------------------------------------------------------
	//	フィールド.
	//---------------------------------------------------------------------------
	/// <summary> ??辞典情報描画. </summary>
	public UserDictInfoDrawer InfoDrawer;
	/// <summary> 種類プルダウン. </summary>
	public UIPopupList TypePullDown;
	protected DictionaryType				typePullDownValue;					//!< 種類プルダウンの値.
	/// <summary>
	/// Swallows the first ValueChanged callback without rebuilding the list or playing a sound;
	/// every later callback does both.
	/// </summary>
	private bool		isFirstValueChangeTypePullDown	= true;				//!< TypePullDownの最初のValueChangedコールバックか？
	
	
	//---------------------------------------------------------------------------
	//	関数.
	//---------------------------------------------------------------------------
	/// <summary>
	/// 初期化.
	/// </summary>
	public void Initialize() {
		initializeTypePullDown();
		addCommonParts(SystemTextExt.GetText(SystemText.ItemDictionary), true, true);
		setNoCellLabelText(SystemTextExt.GetText(SystemText.ItemDictionaryNoCell));
		base.initialize();
		createCellList();
		// The detail view starts hidden and only appears once SelectCell runs.
		InfoDrawer.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// セルの生成.
	/// </summary>
	protected override void createCellList() {
		List<UserDict> sortList = User.DictItem;
		if (sortList != null && sortList.Count > 0) {
			DictionaryType sortType = typePullDownValue;
			// DictionaryType.None means no filter. Otherwise FindAll builds a new list of only the
			// entries whose master item has the chosen DictType, and User.DictItem itself is left
			// as it is.
			sortList = sortType == DictionaryType.None ? sortList : sortList.FindAll(f => f.MasterItem.DictType == sortType);
			foreach (UserDict info in sortList) {
				GameObject obj = createCell();
				if (obj != null) {
					ItemDictonaryCell cell = obj.GetComponent<ItemDictonaryCell>();
					if (cell != null) {
						cell.Initialize(this, info);
					}
				}
			}
		}
		// Runs even when the dictionary is null or empty, so the no-cell label matches the list
		// that was built.
		updateNoCellLabel();
	}
	
	/// <summary>
	/// セルを選択.
	/// </summary>
	/// <param name="cell">抽選済みセル.</param>
	public void SelectCell(ItemDictonaryCell cell) {
		InfoDrawer.Initialize(cell.Dict);
		InfoDrawer.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// InfoDrawerの閉じるボタン.
	/// </summary>
	public void InfoCloseButtonClick() {
		playSE("se_ok");
		InfoDrawer.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// 種類プルダウンの初期化.
	/// </summary>
	protected void initializeTypePullDown() {
		if (TypePullDown != null) {
			TypePullDown.Clear();
			foreach (DictionaryType type in Enum.GetValues(typeof(DictionaryType))) {
				// The None entry is labelled with the All text instead of its own GetText. It is
				// added first, so items[0] selects it.
				string t = type == DictionaryType.None ? SystemTextExt.GetText(SystemText.All) : type.GetText();
				TypePullDown.AddItem(t);
			}
			TypePullDown.value = TypePullDown.items[0];
			updateTypePullDownValue();
		}
	}
	
	/// <summary>
	/// 種類プルダウンの選択項目変更.
	/// </summary>
	protected void updateTypePullDownValue() {
		// Starts from None and keeps it unless some type's GetText equals the shown label. The All
		// entry therefore resolves to None whether or not None's own text matches.
		typePullDownValue = DictionaryType.None;
		if (TypePullDown != null && TypePullDown.value != null) {
			string value = TypePullDown.value;
			foreach (DictionaryType type in Enum.GetValues(typeof(DictionaryType))) {
				string t = type.GetText();
				if (value.Equals(t)) {
					typePullDownValue = type;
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
}
