/*
 * Shows one gacha entry's banner. Initialize loads the banner texture and the ticket item's
 * picture asynchronously and hooks the banner's button, and the load callbacks fill in the
 * textures when they arrive. The three draw buttons and the banner tap all forward the gacha's Id
 * to the GachaMenuPanel stored in Initialize, so Initialize must run before any of them fire.
 */
using UnityEngine;

// ガチャパネル上のバナー画像を描画する.
public class GachaBannerDrawer : MonoBehaviour {
	[SerializeField] private UITexture banner;
	[SerializeField] private UITexture[] ticketIconArray;

	private GachaMenuPanel gachaPanel;

	private MasterGacha gachaData;

	// ガチャ画像監視.
	private UIButton bannerButton;

	#region プロパティ

	/// <summary>
	/// 生成対象ルート.
	/// </summary>
	protected AbstractRoot Root {
		get { return AbstractRoot.Find(); }
	}

	#endregion

	#region Event

	/// <summary>
	/// 破棄されたとき.
	/// </summary>
	private void OnDestroy()
	{
		// ガチャ画像監視.
		if (bannerButton != null) {
			// Unhooks the click handler added in Initialize so the button no longer calls into
			// this destroyed drawer.
			EventDelegate.Remove(bannerButton.onClick, bannerButtonEvent);
			bannerButton = null;
		}
	}

	#endregion

	#region　関数

	/// <summary>
	/// 初期化.
	/// </summary>
	/// <param name="gachaPanel">Gacha panel.</param>
	public void Initialize(GachaMenuPanel gachaPanel, MasterGacha data)
	{
		this.gachaPanel = gachaPanel;

		gachaData = data;

		// ガチャデータに登録されているアイテムIDから画像ファイル名取得.
		ItemData itemData = new ItemData(data.ItemId, 1);
		string picName = null;
		// The item picture is loaded only when the item exists; otherwise the ticket icons keep
		// their current textures.
		if (itemData.IsExist) {
			picName = itemData.PictureName;
		}

		if (picName != null) {
			GameSystem.Instance.AssetBundleManager.LoadEtcTexture(
			picName,
			iconImageLoaded);
		}

		if (banner != null) {
			GameSystem.Instance.AssetBundleManager.LoadEtcTexture(
				data.Banner,
				bannerImageLoaded);

			// ガチャ画像監視.
			bannerButton = banner.gameObject.GetComponent<UIButton>();
			// Banner taps are forwarded only when the banner carries a UIButton.
			if (bannerButton != null) {
				EventDelegate.Add(bannerButton.onClick, bannerButtonEvent);
			}
		}
	}

	/// <summary>
	/// バナー画像読み込み完了通知受信.
	/// </summary>
	protected void bannerImageLoaded(UnityEngine.Object mainAsset)
	{
		if (mainAsset != null) {
			Texture texture = mainAsset as Texture;
			banner.mainTexture = texture;
		}
	}

	/// <summary>
	/// アイコン画像読み込み完了通知受信.
	/// </summary>
	protected void iconImageLoaded(UnityEngine.Object mainAsset)
	{
		if (mainAsset != null) {
			Texture texture = mainAsset as Texture;
			// バナー上のガチャアイコン
			for	(int i = 0; i < ticketIconArray.Length; i++){
				ticketIconArray[i].mainTexture = texture;
			}

		}
	}

	/// <summary>
	/// ガチャ選択.
	/// </summary>
	public void onGacha1()
	{
		// onGacha1, onGacha2 and onGacha3 map to the 1-, 5- and 10-draw selections.
		gachaPanel.Select1ButtonEvent((int)gachaData.Id);
	}

	/// <summary>
	/// ガチャ選択.
	/// </summary>
	public void onGacha2()
	{
		gachaPanel.Select5ButtonEvent((int)gachaData.Id);
	}

	/// <summary>
	/// ガチャ選択.
	/// </summary>
	public void onGacha3()
	{
		gachaPanel.Select10ButtonEvent((int)gachaData.Id);
	}

	/// <summary>
	/// バナー画像を押した時.
	/// </summary>
	public void bannerButtonEvent()
	{
		gachaPanel.BannerButtonEvent((int)gachaData.Id);
	}

	#endregion

}
