/*
 * Shows a floating marker with an icon and a name over a Zone, placed each frame from the zone's
 * marker position through the main camera. Show sets a mode: Normal hides itself after 3 seconds,
 * and Infinity stays until Hide. ShowOption swaps in another icon in Infinity mode, and HideOption
 * restores the icon from Initialize and hides the marker. Once initialised, the widget destroys
 * itself when its zone becomes null.
 */
using UnityEngine;

public class ZoneCell : AbstractWidget {
	/// <summary>
	/// 表示タイプ.
	/// </summary>
	public enum ShowModes {
		None,		// 非表示
		Normal,		// 通常
		Infinity,	// 無限表示
	}

	public GameObject	IconObject;		// アイコンオブジェクト
	public UISprite		IconSprite;		// アイコンスプライト
	public UISprite		IconPin;		// アイコン背景スプライト
	public GameObject	NameObject;		// 名前オブジェクト
	public UILabel		NameLabel;		// 名前ラベル
	public UISprite		OptionSprite;	// オプションスプライト

	// アイコン画像
	AtlasImage icon = 0;

	// 指定ゾーン
	Zone zone = null;

	// 初期化しているかどうか
	bool isInit = false;

	// 表示する時間
	float showTimer = 0.0f;

	// 表示タイプ
	ShowModes showMode = ShowModes.None;

	// 表示時間の最大値
	const float showTimerLimit = 3.0f;

	#region プロパティ

	/// <summary>
	/// Zoneのタグを取得.
	/// </summary>
	public WorldData.Tag Tag {
		get { return (zone != null) ? zone.Tag : WorldData.Tag.Untagged; }
	}

	/// <summary>
	/// 指定Zoneを取得.
	/// </summary>
	public Zone Zone {
		get { return zone; }
	}

	/// <summary>
	/// 表示モードを取得.
	/// </summary>
	public ShowModes ShowMode {
		get { return showMode; }
	}

	/// <summary>
	/// 表示中かどうか.
	/// </summary>
	bool isShow {
		get { return (showMode != ShowModes.None); }
	}

	#endregion

	#region monobehaviour

	/// <summary>
	/// 更新.
	/// </summary>
	void Update()
	{
		// カメラを考慮して表示位置を更新
		updatePosition();

		// ゾーンが削除されていたら削除
		if (isInit && zone == null) {
			// isInit stops a widget that has not yet been given a zone from destroying itself.
			Destroy(gameObject);
		}
	}

	void OnEnable()
	{
		updatePosition();
	}

	#endregion

	#region 関数

	/// <summary>
	/// 初期化.
	/// </summary>
	/// <param name="zone">Zone.</param>
	/// <param name="icon">Icon graphic.</param>
	/// <param name="name">Name.</param>
	public void Initialize(Zone zone, AtlasImage icon, string name)
	{
		this.zone = zone;
		this.icon = icon;

		// 名前
		if (NameObject != null) {
			if (!string.IsNullOrEmpty(name)) {
				if (NameLabel != null) {
					NameLabel.text = name;
				}
			}
			else {
				// An empty or null name removes the name object for good, so later visibility
				// updates skip it.
				Destroy(NameObject);
			}
		}

		// アイコン
		if (IconSprite != null) {
			IconSprite.spriteName = icon.GetName();
			IconSprite.gameObject.SetActive(icon != AtlasImage.None);
		}

		// アイコン背景
		if (IconPin != null) {
			IconPin.gameObject.SetActive(icon != AtlasImage.None);
		}

		// HideOption also applies the icon's width and height, which the lines above leave unset,
		// and starts the widget hidden.
		HideOption();

		// カメラを考慮して表示位置を更新
		updatePosition();

		isInit = true;
	}

	/// <summary>
	/// オプションアイコンを表示.
	/// </summary>
	public void ShowOption(AtlasImage image)
	{
		// アイコン
		if (IconSprite != null) {
			IconSprite.spriteName = image.GetName();
			IconSprite.width = image.GetWidth();
			IconSprite.height = image.GetHeight();
			IconSprite.gameObject.SetActive(true);
		}

		// アイコン背景
		if (IconPin != null) {
			IconPin.gameObject.SetActive(false);
		}

		// Infinity keeps the option icon up until Hide, because its timer never advances.
		Show(ShowModes.Infinity);
	}

	/// <summary>
	/// オプションアイコンを非表示.
	/// </summary>
	public void HideOption()
	{
		// アイコン
		if (IconSprite != null) {
			IconSprite.spriteName = icon.GetName();
			IconSprite.width = icon.GetWidth();
			IconSprite.height = icon.GetHeight();
			IconSprite.gameObject.SetActive(icon != AtlasImage.None);
		}

		// アイコン背景
		if (IconPin != null) {
			IconPin.gameObject.SetActive(icon != AtlasImage.None);
		}

		Hide();
	}

	/// <summary>
	/// 表示位置を更新.
	/// </summary>
	private void updatePosition()
	{
		bool isVisible = false;

		// Hidden markers, timed-out markers and markers whose zone is off camera have their name
		// and icon objects deactivated. An off-camera marker keeps its mode and reappears when the
		// zone comes back into view.
		if (isShow && zone != null && gameObject.activeSelf) {
			// 通常表示時はタイマーを更新
			if (showMode == ShowModes.Normal) {
				showTimer += Time.deltaTime;
			}
			// In Infinity mode showTimer stays 0, so this never fires; Hide re-enters this method
			// with mode None, which deactivates the objects.
			if (showTimer >= showTimerLimit) {
				// 一定時間経ったので消す
				Hide();
			}
			else {
				// カメラに入っているかどうか
				if (zone.IsVisibleInCamera) {
					transform.localPosition = Root.WorldToRootPosition(zone.HelpMarkerPosition, Root.MainCamera);
					isVisible = true;
				}
			}
		}

		if (NameObject != null) {
			NameObject.SetActive(isVisible);
		}

		if (IconObject != null) {
			IconObject.SetActive(isVisible);
		}
	}

	/// <summary>
	/// 表示.
	/// </summary>
	public void Show(ShowModes mode)
	{
		showMode = mode;
		// The timer resets on every call, so showing again in Normal mode restarts the 3-second
		// window.
		showTimer = 0.0f;
		updatePosition();
	}

	/// <summary>
	/// 非表示.
	/// </summary>
	public void Hide()
	{
		Show(ShowModes.None);
	}

	/// <summary>
	/// オートボタン押下イベント.
	/// </summary>
	public void AutoMoveButtonClick()
	{
		playSE("se_ok");
		// Sends the player toward the zone's GameObject.
		WorldData.PlayerData.GotoObject(zone.gameObject);
	}

	#endregion
}
