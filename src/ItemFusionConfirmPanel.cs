/*
 * Confirms one item fusion. It shows the recipe through the ItemFusionInfoDrawer on the same
 * object, lets the player choose a count through a number-input panel, and on confirmation calls
 * the given delegate with recipe, place and count before closing. Every state property reads
 * through to the drawer, so Initialize must hand the recipe to the drawer before reflesh, the
 * count input or the fusion button are used. Read-only mode hides the button and clears the
 * message.
 */
using UnityEngine;

/// <summary>
/// アイテム調合パネル：確認画面.
/// </summary>
[RequireComponent(typeof(ItemFusionInfoDrawer))]
public class ItemFusionConfirmPanel : AbstractPanel {
	//---------------------------------------------------------------------------
	//	デリゲート.
	//---------------------------------------------------------------------------
	/// <summary>
	/// 調合確定デリゲート.
	/// </summary>
	public delegate void FusionDelegate(MasterItemFusion itemFusion, FusionPlace place, int count);
	
	
	//---------------------------------------------------------------------------
	//	フィールド.
	//---------------------------------------------------------------------------
	/// <summary> メッセージラベル. </summary>
	public UILabel MessageLabel;
	/// <summary> 調合ボタン. </summary>
	public UIButton FusionButton;
	/// <summary> 数字入力関連のルートオブジェクト. </summary>
	public GameObject NumInputObject;
	public UIWidget[] SemiTransWidgets;								//!< 半透明表示にするWidgetたち.
	
	private FusionPlace place;										//!< 調合場所のタイプ.
	private ItemFusionInfoDrawer infoDrawer;						//!< アイテム調合情報を描画.
	private MasterItemFusion     itemFusion;						//!< アイテム調合の定義.
	protected FusionDelegate     fusionDelegate;					//!< 選択時処理.
	
	
	//---------------------------------------------------------------------------
	//	プロパティ.
	//---------------------------------------------------------------------------
	/// <summary> 素材がそろっているか？ </summary>
	private bool isHaveMaterialItem {
		get { return infoDrawer.IsHaveMaterialItem; }
	}
	
	/// <summary> 調合する個数. </summary>
	private int fusionCount {
		get { return infoDrawer.FusionCount; }
	}
	
	/// <summary> 調合できる個数の最大値. </summary>
	private int fusionMax {
		get { return infoDrawer.FusionMax; }
	}
	
	/// <summary> アイテム所持数の限界値か？ </summary>
	private bool isLimitStackItem {
		get { return infoDrawer.IsLimitStackItem; }
	}
	
	/// <summary> 閲覧専用か？ </summary>
	private bool isReadOnly {
		get { return infoDrawer.IsReadOnly; }
	}
	
	/// <summary> 調合できるか? </summary>
	private bool isFusion {
		get { return infoDrawer.isFusion; }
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
	public void Initialize(MasterItemFusion itemFusion, FusionDelegate fusionDelegate, FusionPlace place, bool isReadOnly) {
		this.itemFusion = itemFusion;
		this.fusionDelegate = fusionDelegate;
		this.place = place;
		initialize();
		infoDrawer.Initialize(itemFusion, isReadOnly);
		
		if (NumInputObject != null) {
			// The count input only appears when fusion is possible right now.
			NumInputObject.SetActive(isFusion);
		}
		foreach (UIWidget widget in SemiTransWidgets) {
			if (widget != null) {
				float alpha;
				// Read-only hides these widgets entirely (alpha 0). An editable recipe that cannot
				// be made is dimmed to 0.5, and a makeable one is fully opaque.
				if (!isReadOnly) {
					if (isFusion) {
						alpha = 1f;
					} else {
						alpha = 0.5f;
					}
				} else {
					alpha = 0f;
				}
				widget.alpha = alpha;
			}
		}
		
		reflesh();
	}
	
	/// <summary>
	/// 再描画.
	/// </summary>
	private void reflesh() {
		if (MessageLabel != null) {
			if (!isReadOnly) {
				if (isFusion) {
					MessageLabel.text  = place != FusionPlace.Kitchen ? SystemTextExt.GetText(SystemText.ItemFusionMakeConfirmMessage) : SystemTextExt.GetText(SystemText.KitchenMakeConfirmMessage);
					MessageLabel.color = DefaultTextColor;
				} else {
					// When the panel is editable but fusion is not possible, either the stack
					// limit was hit or materials are short, so one of these two messages is always
					// set. The stack-limit warning wins when both hold.
					if (isLimitStackItem) {
						MessageLabel.text  = SystemTextExt.GetText(SystemText.WarningItemLimit);
					} else if (!isHaveMaterialItem) {
						MessageLabel.text  = SystemTextExt.GetText(SystemText.ItemFusionMaterialShortage);
					}
					MessageLabel.color = WarningTextColor;
				}
			} else {
				MessageLabel.text = null;
			}
		}
		if (FusionButton != null) {
			if (!isReadOnly) {
				// The button needs both a makeable recipe and a positive count, so a count of 0
				// from the number input leaves it disabled.
				NGUIUtility.UIButtonSetEnabled(FusionButton, isFusion && fusionCount > 0);
			} else {
				FusionButton.gameObject.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// 調合個数の数字入力ボタンを押す.
	/// </summary>
	public void NumInputButtonClick() {
		// Opens the number input seeded with the current count and passes the drawer's FusionMax.
		// inputFinished receives the chosen number.
		Root.AddNumInputPanel(NumInputPanel.Mode.ItemFusion, 0, fusionCount, fusionMax, 0f, 0, inputFinished);
		playSE("se_ok");
	}
	
	/// <summary>
	/// 数字入力完了.
	/// </summary>
	/// <param name="num">数値.</param>
	private void inputFinished(int num) {
		// The drawer recomputes each material's need from the new count, and reflesh then
		// re-evaluates the message and button.
		infoDrawer.SetFusionCount(num);
		reflesh();
	}
	
	/// <summary>
	/// 調合するボタンを押した.
	/// </summary>
	public void FusionButtonClick() {
		if (!isReadOnly) {
			if (fusionDelegate != null) {
				fusionDelegate(itemFusion, place, fusionCount);
				// Cleared after the first call so a second click cannot run the fusion twice.
				fusionDelegate = null;
			}
			Close();
		}
	}
}
