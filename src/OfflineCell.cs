///=========================================================
/// オフライン行動リストのセルクラス
///---------------------------------------------------------

using UnityEngine;

public class OfflineCell : MonoBehaviour {
	[SerializeField]
	public UIButton NodeButton = null;	// ノードボタン
	[SerializeField]
	private UILabel Name = null;				// プラン名
	[SerializeField]
	private UITexture Icon = null;						// 材料アイコン
	[SerializeField]
	private UILabel Count = null;				// 依頼時間
	[SerializeField]
	private UILabel Price = null;				// 依頼料
	[SerializeField]
	private UITexture Icon1 = null;				// 必要材料１アイコン
	[SerializeField]
	private UILabel Count1 = null;				// 必要数
	[SerializeField]
	private UITexture Icon2 = null;				// 必要材料２アイコン
	[SerializeField]
	private UILabel Count2 = null;				// 必要数
	
	/// <summary>
	/// Row index in OfflineList's filtered list, handed back to OfflineSelect on click.
	/// </summary>
	private int number = 0;
	private OfflineList parent = null;
	/// <summary>
	/// True only while the cell holds a row. OnBecameVisible checks it so that an empty cell stays
	/// hidden when it scrolls into view.
	/// </summary>
	private bool hasInfo = false;
	
	/// <summary>
	/// Icon loads started for the current row, kept so that a later Initialize can flag them
	/// cancelled.
	/// </summary>
	private UiUtility.IconLoadInfo iconLoad;
	private UiUtility.IconLoadInfo icon1Load;
	private UiUtility.IconLoadInfo icon2Load;

	public void Initialize(OfflineList parent, OfflineData.OfflineInfo info, int index)
	{
		// A missing reference leaves the cell untouched.
		if (UnityUtility.AnyNull(
			parent,
			NodeButton,
			Name,
			Icon,
			Count,
			Price,
			Icon1,
			Count1,
			Icon2,
			Count2
		) == false) {
			if (info != null) {
				this.parent = parent;
				this.number = index;
				this.hasInfo = true;
				
				NGUITools.SetActiveChildren(gameObject, true);
				
				// A cell can be initialized again with another row, so loads started for the
				// previous row are flagged cancelled before the new ones begin.
				iconLoad  = iconCancel(iconLoad);
				icon1Load = iconCancel(icon1Load);
				icon2Load = iconCancel(icon2Load);
				
				ArticleData articleData = new ArticleData(info.Kind, info.ItemId, info.Count);
				
				// An article that does not exist gets a null name.
				Name.text  = articleData.IsExist == false ? null : articleData.Name;
				iconLoad   = UiUtility.ArticleIcon(this, Icon,  articleData, false);
				
				UiUtility.Offline.RequirTimeLabel(Count,  info);
				UiUtility.Offline.PriceLabel(Price,  info);
				
				icon1Load  = UiUtility.Offline.Material1Icon(this, Icon1,  info);
				UiUtility.Offline.Material1NeedCountLabel(Count1,  info);
				
				icon2Load  = UiUtility.Offline.Material2Icon(this, Icon2,  info);
				UiUtility.Offline.Material2NeedCountLabel(Count2,  info);
				
				NGUIUtility.SetButtonEvent(NodeButton, Click);
			} else {
				// A null row clears hasInfo and hides all children, so the slot shows nothing.
				this.hasInfo = false;
				NGUITools.SetActiveChildren(gameObject, false);
			}
		}
	}
	
	//================================
	// 画像のロード処理解除
	//================================
	private UiUtility.IconLoadInfo iconCancel(UiUtility.IconLoadInfo info)
	{
		if (info != null) {
			info.Cancel = true;
		}
		return null;
	}
	
	private void Click()
	{
		if (parent != null) {
			parent.OfflineSelect(number);
		}
	}
	
	
	/// <summary>
	/// Unity calls these when the renderer enters or leaves any camera's view. Children are hidden
	/// off screen and come back only for a cell that holds a row.
	/// </summary>
	private void OnBecameVisible()
	{
		if (hasInfo) {
			NGUITools.SetActiveChildren(gameObject, true);
		}
	}
	
	private void OnBecameInvisible()
	{
		NGUITools.SetActiveChildren(gameObject, false);
	}
}
