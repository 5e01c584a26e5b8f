/*
 * Draws one fusion recipe and answers whether the player can make it. Initialize stores the recipe
 * and read-only flag and fills the finished item's icon, name and description and the two material
 * slots. SetFusionCount(1) then writes the count and each material's held/needed label. The
 * properties query playerData each time they are read, so they reflect current holdings. FusionMax
 * derives the largest count that both stack space and materials allow.
 */
using UnityEngine;

/// <summary>
/// ??合情報描画.
/// </summary>
public class ItemFusionInfoDrawer : AbstractWidget {
	//---------------------------------------------------------------------------
	//	フィールド.
	//---------------------------------------------------------------------------
	/// <summary> アイコン. </summary>
	public UITexture Icon;
	/// <summary> かな名ラベル. </summary>
	public UILabel NameLabel;
	/// <summary> 説明ラベル. </summary>
	public UILabel DescriptionLabel;
	/// <summary> 個数ラベル. </summary>
	public UILabel CountLabel;
	/// <summary> 素材情報1. </summary>
	public ItemInfoDrawer Material1Info;
	/// <summary> 素材個数1. </summary>
	public UILabel Material1NumLabel;
	/// <summary> 素材情報2. </summary>
	public ItemInfoDrawer Material2Info;
	/// <summary> 素材個数2. </summary>
	public UILabel Material2NumLabel;
	
	private MasterItemFusion itemFusion;							//!< ??合.
	private bool             isReadOnly;							//!< ReadOnlyか？
	/// <summary>
	/// Multiplier for each material's need; Initialize resets it to 1.
	/// </summary>
	private int              fusionCount	= 1;						//!< ??合個数.
	
	private const string materialNumFormat = "{0}/{1}";
	
	
	//---------------------------------------------------------------------------
	//	プロパティ.
	//---------------------------------------------------------------------------
	/// <summary> ??合情報. </summary>
	public MasterItemFusion ItemFusion {
		get { return itemFusion; }
	}
	
	/// <summary> 作成アイテム. </summary>
	public MasterItem FinishedItem {
		// Dereferences itemFusion without a check, so this and the material properties need
		// Initialize to have run with a non-null recipe.
		get { return itemFusion.FinishedItem; }
	}
	
	/// <summary> 素材アイテム1. </summary>
	public MasterItem MaterialItem_1 {
		get { return itemFusion.MaterialItem_1; }
	}
	
	/// <summary> 素材アイテム1の手持ち個数. </summary>
	private int haveMaterialNum_1 {
		get { return !IsNeedMaterial_1 ? 0 : playerData.CountItem(MaterialItem_1.Id); }
	}
	
	/// <summary> 素材アイテム1で必要な個数. </summary>
	private int needMaterialNum_1 {
		// Example: a recipe needing 3 of material 1, at a count of 4, needs 12.
		get { return !IsNeedMaterial_1 ? 0 : itemFusion.MaterialNum_1 * fusionCount; }
	}
	
	/// <summary> 素材アイテム1をそろえているか？. </summary>
	private bool isHaveMaterialItem_1 {
		// An empty material slot counts as satisfied, so a one-material recipe only checks slot 1.
		get { return !IsNeedMaterial_1 || playerData.CountItem(itemFusion.MaterialItemId_1) >= needMaterialNum_1; }
	}
	
	/// <summary> 素材1を必要としているか？ </summary>
	public bool IsNeedMaterial_1 {
		get { return MaterialItem_1 != null; }
	}
	
	/// <summary> 素材アイテム2. </summary>
	public MasterItem MaterialItem_2 {
		get { return itemFusion.MaterialItem_2; }
	}
	
	/// <summary> 素材アイテム2の手持ち個数. </summary>
	private int haveMaterialNum_2 {
		get { return !IsNeedMaterial_2 ? 0 : playerData.CountItem(MaterialItem_2.Id); }
	}
	
	/// <summary> 素材アイテム2で必要な個数. </summary>
	private int needMaterialNum_2 {
		get { return !IsNeedMaterial_2 ? 0 : itemFusion.MaterialNum_2 * fusionCount; }
	}
	
	/// <summary> 素材2を必要としているか？ </summary>
	public bool IsNeedMaterial_2 {
		get { return MaterialItem_2 != null; }
	}
	
	/// <summary> 素材アイテム2をそろえているか？. </summary>
	private bool isHaveMaterialItem_2 {
		get { return !IsNeedMaterial_2 || playerData.CountItem(itemFusion.MaterialItemId_2) >= needMaterialNum_2; }
	}
	
	/// <summary> 素材アイテムをそろえているか？. </summary>
	public bool IsHaveMaterialItem {
		get { return isHaveMaterialItem_1 && isHaveMaterialItem_2; }
	}
	
	/// <summary> アイテム所持数の限界値か？ </summary>
	public bool IsLimitStackItem {
		// Only checks whether one more finished item fits, not the whole chosen count.
		get { return itemFusion != null && playerData.IsLimitStackItem(itemFusion.FinishedItemId, 1); }
	}
	
	/// <summary> 閲覧専用か？ </summary>
	public bool IsReadOnly {
		get { return isReadOnly; }
	}
	
	/// <summary> 調合できるか? </summary>
	public bool isFusion {
		// The confirm panel and the list cell both use this flag to enable, show or dim their
		// parts.
		get { return !isReadOnly && IsHaveMaterialItem && !IsLimitStackItem; }
	}
	
	/// <summary> 調合する個数. </summary>
	public int FusionCount {
		get { return fusionCount; }
	}
	
	/// <summary> 調合できる個数の最大値. </summary>
	public int FusionMax {
		get {
			if (itemFusion != null && !IsLimitStackItem) {
				// Starts from the remaining stack space for the finished item and narrows it for
				// each required material.
				int max = playerData.RemainingStackItem(FinishedItem.Id);
				if (IsNeedMaterial_1) {
					int haveNum = playerData.CountItem(MaterialItem_1.Id);
					int needNum = itemFusion.MaterialNum_1;
					// Integer division gives how many fusions this material allows; for example, 7
					// held at 2 per fusion gives 3. No stock or a zero per-fusion need gives 0.
					// The quotient goes through UnityUtility.Range with 0 and the running max.
					max = UnityUtility.Range(0, haveNum <= 0 || needNum <= 0 ? 0 : haveNum / needNum, max);
				}
				if (IsNeedMaterial_2) {
					int haveNum = playerData.CountItem(MaterialItem_2.Id);
					int needNum = itemFusion.MaterialNum_2;
					max = UnityUtility.Range(0, haveNum <= 0 || needNum <= 0 ? 0 : haveNum / needNum, max);
				}
				return max;
			} else {
				// No recipe or a full stack allows nothing.
				return 0;
			}
		}
	}
	
	
	
	//---------------------------------------------------------------------------
	//	関数.
	//---------------------------------------------------------------------------
	/// <summary>
	/// 初期化.
	/// </summary>
	/// <param name="itemFusion">??合.</param>
	/// <param name="isReadOnly">参照のみ？.</param>
	public void Initialize(MasterItemFusion itemFusion, bool isReadOnly) {
		this.itemFusion = itemFusion;
		this.isReadOnly = isReadOnly;
		
		// Only a recipe with a finished item fills the widgets. Otherwise the labels keep their
		// previous contents and the count is not reset.
		if (FinishedItem != null) {
			if (Icon != null) {
				Icon.enabled = false;
				Icon.mainTexture = null;
				UiUtility.Icon(this, Icon, FinishedItem.PictureName, AssetBundleManager.FileType.ItemTexture, false);
				// Full white once the finished item has been made before; otherwise a black tint
				// with low alpha.
				Icon.color = WorldData.Achievement.IsCooked(itemFusion.FinishedItemId) ? UnityUtility.MakeColor(255, 255, 255, 255) : UnityUtility.MakeColor(0, 0, 0, 50);
			}
			if (NameLabel != null) {
				NameLabel.text = FinishedItem.Name;
			}
			if (DescriptionLabel != null) {
				DescriptionLabel.text = GetKinsokuText(DescriptionLabel, FinishedItem.Description);
			}
			if (Material1Info != null) {
				if (IsNeedMaterial_1) {
					// Material slots show the item with count 0; the held and needed numbers go to
					// the separate num labels.
					Material1Info.Initialize(new ItemData(MaterialItem_1.Id, 0));
				} else {
					Material1Info.Initialize(ItemData.None);
				}
			}
			if (Material2Info != null) {
				if (IsNeedMaterial_2) {
					Material2Info.Initialize(new ItemData(MaterialItem_2.Id, 0));
				} else {
					Material2Info.Initialize(ItemData.None);
				}
			}
			
			SetFusionCount(1);
		}
	}
	
	/// <summary>
	/// 調合する個数を設定.
	/// </summary>
	/// <param name="count">調合する個数.</param>
	public void SetFusionCount(int count) {
		fusionCount = count;
		if (CountLabel != null) {
			CountLabel.text = fusionCount.ToString();
		}
		
		// Read-only always uses the default color. Otherwise a material that is short for the
		// current count turns its name and numbers to the warning color.
		Color materialColor1 = isReadOnly || isHaveMaterialItem_1 ? DefaultTextColor : WarningTextColor;
		Color materialColor2 = isReadOnly || isHaveMaterialItem_2 ? DefaultTextColor : WarningTextColor;
		if (Material1Info != null) {
			Material1Info.NameLabelColor = materialColor1;
		}
		if (Material2Info != null) {
			Material2Info.NameLabelColor = materialColor2;
		}
		
		if (Material1NumLabel != null) {
			// Shows held, then needed, e.g. 10/12 when 10 are held and 12 are needed. An unused
			// slot gets null text.
			Material1NumLabel.text = !IsNeedMaterial_1 ? null : string.Format(materialNumFormat, haveMaterialNum_1, needMaterialNum_1);
			Material1NumLabel.color = materialColor1;
		}
		if (Material2NumLabel != null) {
			Material2NumLabel.text = !IsNeedMaterial_2 ? null : string.Format(materialNumFormat, haveMaterialNum_2, needMaterialNum_2);
			Material2NumLabel.color = materialColor2;
		}
	}
}
