/*
 * Announces an acquired item. Initialize pauses all animals, fills the ArticleInfoDrawer on the
 * same object, formats the message with the item's name and loads a particle effect, and Start
 * plays the get sound. Close undoes this by resuming the animals, destroying the particle and
 * closing the panel.
 */
using UnityEngine;

/// <summary>
/// アイテムを獲得したときのパネル.
/// </summary>
[RequireComponent(typeof(ArticleInfoDrawer))]
public class ItemGetPanel : AbstractPanel {
	//---------------------------------------------------------------------------
	//	フィールド.
	//---------------------------------------------------------------------------
	protected ArticleInfoDrawer	infoDrawer;								//!< アイテム情報描画.
	private GameObject particle;										//!< パーティクル.
	/// <summary> メッセージラベル. </summary>
	public UILabel MessageLabel;
	
	
	//---------------------------------------------------------------------------
	//	関数.
	//---------------------------------------------------------------------------
	/// <summary>
	/// アイテム獲得メッセージ表示.
	/// </summary>
	/// <param name="articleId">アイテムのID.</param>
	/// <param name="articleType">アイテムの種類.</param>
	/// <param name="count">アイテム獲得数.</param>
	/// <param name="closeDelegate">閉じたときのコールバック.</param>
	public void Initialize(uint articleId, ArticleType articleType, int count, CloseDelegate closeDelegate = null) {
		initialize();
		WorldData.PauseAllAnimals(WorldData.PauseMode.Item);
		
		this.closeDelegate = closeDelegate;
		infoDrawer = GetComponent<ArticleInfoDrawer>();
		if (infoDrawer != null) {
			infoDrawer.Initialize(articleType, articleId, count);
			if (MessageLabel != null) {
				// The system text is used as a format string with the drawer's Name as its only
				// argument.
				MessageLabel.text = string.Format(SystemTextExt.GetText(SystemText.ItemGetSingle), infoDrawer.Name);
			}
		}
		
		// Owned by this panel: Close destroys it if it was loaded.
		particle = ResourceLoad.Particle("ItemGetParticle");
	}
	
	/// <summary>
	/// 開始時の処理.
	/// </summary>
	private void Start() {
		playSE("se_get");
	}
	
	/// <summary>
	/// 死ぬ.
	/// </summary>
	public override void Close() {
		// Uses the same Item pause mode as Initialize.
		WorldData.ResumeAllAnimals(WorldData.PauseMode.Item);
		if (particle != null) {
			Destroy(particle);
		}
		base.Close();
	}
}
