/*
 * List cell for one dictionary entry. Initialize records the owning panel and hands the entry to
 * the UserDictInfoDrawer on the same object, which Awake caches and Dict reads back. A click
 * forwards the cell to the panel's SelectCell, so Initialize must have run before any click.
 */
using UnityEngine;

/// <summary>
/// ??辞典のセル.
/// </summary>
[RequireComponent(typeof(UserDictInfoDrawer))]
public class ItemDictonaryCell : AbstractListCell {
	//---------------------------------------------------------------------------
	//	フィールド.
	//---------------------------------------------------------------------------
	private ItemDictionaryPanel parentPanel;								///< 親パネル.
	private UserDictInfoDrawer  infoDrawer;									///< 描画指示.
	
	
	//---------------------------------------------------------------------------
	//	プロパティ.
	//---------------------------------------------------------------------------
	public UserDict Dict {
		// Reads the entry back from the drawer, so it is whatever Initialize last passed in.
		get { return infoDrawer.Dict; }
	}
	
	
	//---------------------------------------------------------------------------
	//	関数.
	//---------------------------------------------------------------------------
	/// <summary>
	/// Awake.
	/// </summary>
	void Awake() {
		infoDrawer = GetComponent<UserDictInfoDrawer>();
	}
	
	/// <summary>
	/// 初期化.
	/// </summary>
	/// <param name="parentPanel">親パネル.</param>
	/// <param name="dict">ユーザー辞典.</param>
	public void Initialize(ItemDictionaryPanel parentPanel, UserDict dict) {
		this.parentPanel = parentPanel;
		infoDrawer.Initialize(dict);
	}
	
	/// <summary>
	/// クリックイベント.
	/// </summary>
	public override void OnClick() {
		base.OnClick();
		parentPanel.SelectCell(this);
	}
}
