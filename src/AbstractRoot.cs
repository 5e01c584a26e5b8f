/*
 * Runs one scene's UI: the root registers itself as the shared current root when it wakes, then
 * builds panels from named prefabs under its own transform and keeps them in a list in the order
 * they opened. Almost every AddXxx method follows one path: addPanel instantiates through
 * AddPanel, fetches the panel component, and calls its Initialize with the caller's arguments. The
 * panel list drives the stacking depth (GetBaseDepth), type lookups (FindPanels) and uniqueness
 * checks, so panels must leave it through RemovePanel. Each frame, Update shows or hides the
 * loading panel from the HTTP state. Guides can be queued and are then opened one after another
 * through their close callbacks.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

// シーンの UI ルート
public abstract class AbstractRoot : MonoBehaviour
{
	/// <summary>
	/// UI root of a scene: it sits on the "UI Root" object, opens the panel prefabs as its children
	/// (the AddXxxPanel factories), keeps them in opening order and hands out their depths, runs
	/// the now-loading panel and the stacked guides, and holds the shared UI colours.
	/// </summary>

	// アラートの種類(プレファブが変わる)
	public enum AlertType {
		/// <summary>
		/// addAlertPanel maps Normal, and any value it does not list, to the "AlertPanel" prefab.
		/// </summary>
		Normal,
		/// <summary>
		/// Uses the "LargeAlertPanel" prefab.
		/// </summary>
		Large,
		/// <summary>
		/// Uses the "SmallAlertPanel" prefab; AddSmallAlertPanel always picks this one.
		/// </summary>
		Small,
	}

	// スライドインエフェクトの種類
	public enum SlideInEffectType {
		/// <summary>
		/// Each member's name is appended to "SlideInEffectPanel_" to build the prefab name, so
		/// renaming a member changes which prefab is loaded.
		/// </summary>
		Boost,
		EnemyAvoid,
		StageClear,
		MonsterAppear,
		BossAppear,
		BigFish,
		MissionComplete,
		Caravan,
		WeaponFusion,
		EnemyEscape,
		BattleWin,
		BattleLose,
	}

	// パーティクル付きスライドインエフェクトの種類
	public enum SlideInParticleEffectType {
		/// <summary>
		/// The name is appended to "SlideInParticleEffectPanel_" in the same way, for example
		/// "SlideInParticleEffectPanel_AreaClear".
		/// </summary>
		AreaClear,
		WeaponLevelUp,
	}

	// 対戦開始(チケットの支払い)のデリゲート
	public delegate void PvpStartDelegate(int ticket, int complimentary, int preferential, int experience);

	//----------------------------------------------------------------
	// 共通の色
	// The Hex strings are NGUI colour tags for label text; each pairs with the Color of the same
	// name, and the text ends its colour with "[-]".
	public static readonly Color DefaultTextColor = new Color(77f / 255f, 56f / 255f, 38f / 255f, 1f);
	/// <summary>
	/// Each byte of the tag matches DefaultTextColor: 77 is 4d, 56 is 38 and 38 is 26.
	/// </summary>
	public const string DefaultTextColorHex = "[4d3826]";
	/// <summary>
	/// Pure red with a little blue; 230/255 is about 0.902 and 18/255 about 0.071.
	/// </summary>
	public static readonly Color WarningTextColor = new Color(230f / 255f, 0f, 18f / 255f, 1f);
	/// <summary>
	/// Matches WarningTextColor byte for byte: 230 is e6, 0 is 00 and 18 is 12.
	/// </summary>
	public const string WarningTextColorHex = "[e60012]";
	/// <summary>
	/// Has no Color counterpart in this class; it is white, for titles.
	/// </summary>
	public const string TitleTextColorHex = "[ffffff]";

	// セルの背景色(通常は白)
	public static readonly Color SelectedCellColor = new Color(1f, 240f / 255f, 160f / 255f, 1f);
	/// <summary>
	/// Components are 0..1 floats, so 200f / 255f is about 0.784; the float division keeps the
	/// fraction that integer division would drop.
	/// </summary>
	public static readonly Color SaleCellColor = new Color(1f, 200f / 255f, 200f / 255f, 1f);
	/// <summary>
	/// A light blue tint, with red 200 and green 230 out of 255 and full blue.
	/// </summary>
	public static readonly Color ImuCellColor = new Color(200f / 255f, 230f / 255f, 1f, 1f);
	/// <summary>
	/// A light green tint; all these cell colours are fully opaque.
	/// </summary>
	public static readonly Color CharacterSlotCellColor = new Color(210f / 255f, 245f / 255f, 200f / 255f, 1f);

	//----------------------------------------------------------------
	// 現在のシーンのルート
	private static AbstractRoot current;

	// 開いているパネル(開いた順)
	private List<GameObject> panels = new List<GameObject>();

	// ロード中パネル
	private NowLoadingPanel nowLoadingPanel;

	// 積まれたガイド
	private struct StackedGuide
	{
		/// <summary>
		/// The id that openStackedGuide passes to AddGuidePanel when this entry's turn comes.
		/// </summary>
		public uint GuideId;
		/// <summary>
		/// Runs when this guide's panel closes, or right away when its panel cannot be opened; it
		/// may be null.
		/// </summary>
		public AbstractPanel.CloseDelegate CloseDelegate;
	}
	/// <summary>
	/// A first-in, first-out queue, so guides open in the order StackGuidePanel received them.
	/// </summary>
	private Queue<StackedGuide> stackedGuides = new Queue<StackedGuide>();
	/// <summary>
	/// True while a queued guide's panel is open; StackGuidePanel only starts openStackedGuide
	/// while it is false, so at most one queued guide shows at a time.
	/// </summary>
	private bool isOpenStackedGuide = false;

	/// <summary>
	/// Filled lazily by the Camera property; it stays null until something reads that property.
	/// </summary>
	private Camera uiCamera;
	/// <summary>
	/// Set by a controller through MainCamera; while it is null, the getter falls back to
	/// Camera.main.
	/// </summary>
	private Camera mainCamera;
	/// <summary>
	/// Filled lazily by the AtlasManager property in the same way as uiCamera.
	/// </summary>
	private AtlasManager atlasManager;

	// 通信中にロード中パネルを自動で出すか
	public bool AutoNowLoading = true;

	// サーバーへのセーブ中(GameSystem が設定する)
	public bool NowServerSaving = false;

	//----------------------------------------------------------------
	// シーンのルートを探す
	public static AbstractRoot Find()
	{
		// Returns null before any root has woken and after the current one is destroyed, so
		// callers must check the result.
		return current;
	}

	/// <summary>
	/// Gives the current root's GameObject, or null when there is no root.
	/// </summary>
	public static GameObject FindObject()
	{
		AbstractRoot root = Find();
		// Checks for null first, because reading gameObject on a missing root would throw.
		return (root != null) ? root.gameObject : null;
	}

	//----------------------------------------------------------------
	// Awake runs inside AddComponent, so a root added by a controller is ready before the
	// controller opens its first panel.
	private void Awake()
	{
		// The root that woke most recently wins; if two roots exist at once, the older one is no
		// longer returned by Find.
		current = this;
		// Virtual, so a subclass's setup runs here, inside Awake, before any other component's
		// Start.
		initialize();
	}

	/// <summary>
	/// Clears the static slot so Find does not return a destroyed root.
	/// </summary>
	private void OnDestroy()
	{
		// The identity check keeps a newer root registered when an older root is destroyed after
		// the new one woke.
		if (current == this) {
			current = null;
		}
	}

	// Roots that declare their own Update (TitleRoot) call procNowLoading themselves.
	private void Update()
	{
		// Polls every frame; the loading panel follows the HTTP state with a delay of at most one
		// frame.
		procNowLoading();
	}

	/// <summary>
	/// Puts both flags back to their defaults, so a root starts with automatic loading on and no
	/// server save in progress.
	/// </summary>
	protected virtual void initialize()
	{
		AutoNowLoading = true;
		NowServerSaving = false;
	}

	//----------------------------------------------------------------
	// カメラ
	// 3D を映すカメラ(コントローラが設定する。未設定ならメインカメラ)
	public Camera MainCamera
	{
		get {
			// Camera.main is read again on every call while no camera has been set, so it follows
			// whichever camera currently carries the main tag.
			return (mainCamera != null) ? mainCamera : Camera.main;
		}
		set {
			// Setting null returns the property to the Camera.main fallback.
			mainCamera = value;
		}
	}

	// UI を映すカメラ(ルートの子)
	public Camera Camera
	{
		get {
			// If no camera is found the field stays null, and the search runs again on the next
			// read.
			if (uiCamera == null) {
				// GetComponentInChildren checks the root itself and then its children, skipping
				// inactive objects.
				uiCamera = GetComponentInChildren<Camera>();
			}
			return uiCamera;
		}
	}

	public AtlasManager AtlasManager
	{
		get {
			// Same lazy lookup as Camera; a missing manager gives null every time and repeats the
			// search each time.
			if (atlasManager == null) {
				atlasManager = GetComponentInChildren<AtlasManager>();
			}
			return atlasManager;
		}
	}

	//----------------------------------------------------------------
	// ルート座標での画面の大きさ
	// NGUI scales the root by 2 / (virtual height), so the height is read back from the scale; the
	// width follows the screen's aspect ratio.
	public int ScreenHeight
	{
		get {
			// Example: a virtual height of 640 gives scale 2/640 = 0.003125, and 2 / 0.003125 +
			// 0.5 = 640.5, which truncates to 640.
			float scale = transform.localScale.y;
			// Adding 0.5 before the cast rounds to the nearest integer; a zero or negative scale
			// falls back to the real pixel height.
			return (scale > 0f) ? (int)(2f / scale + 0.5f) : Screen.height;
		}
	}

	public int ScreenWidth
	{
		get {
			// Guards the division below; with no screen height the width is reported equal to the
			// virtual height.
			if (Screen.height <= 0) {
				return ScreenHeight;
			}
			// Example: virtual height 640 on a 1136x640 screen gives 640 * 1136 / 640 = 1136; the
			// float multiply comes first, so no integer truncation happens midway.
			return (int)((float)ScreenHeight * Screen.width / Screen.height + 0.5f);
		}
	}

	// ワールド座標をルートのローカル座標に変換
	public Vector3 WorldToRootPosition(Vector3 worldPosition, Camera worldCamera)
	{
		// Without a camera there is nothing to project through, so the root's centre is returned.
		if (worldCamera == null) {
			return Vector3.zero;
		}
		// Viewport 0..1 maps onto the root's virtual screen, centred on the origin.
		Vector3 viewport = worldCamera.WorldToViewportPoint(worldPosition);
		// Example: viewport (0.75, 0.5) on an 1136x640 root gives (0.25 * 1136, 0 * 640) = (284,
		// 0); z is always 0, so depth in front of or behind the camera is not carried over.
		return new Vector3((viewport.x - 0.5f) * ScreenWidth, (viewport.y - 0.5f) * ScreenHeight, 0f);
	}

	//----------------------------------------------------------------
	protected void playSE(string fileName)
	{
		// Needs GameSystem.Instance and its AudioManager to exist when it is called.
		GameSystem.Instance.AudioManager.PlaySE(fileName);
	}

	//----------------------------------------------------------------
	// パネルの追加
	// The prefab is instantiated under the root and keeps the name Instantiate gives it
	// ("EventPanel(Clone)"). With isUnique, a panel of that prefab that is still open is returned
	// instead of a second copy.
	public GameObject AddPanel(string panelName, bool isUnique = false)
	{
		// With isUnique, only panels this root tracks are matched; a panel closed through
		// RemovePanel is no longer found.
		if (isUnique) {
			foreach (GameObject opened in panels) {
				// Compares against the name Instantiate gives a clone, so a panel renamed after
				// creation is never matched and a second copy opens.
				if (opened != null && opened.name == panelName + "(Clone)") {
					// The open panel comes back as it is; it is not brought to the front and not
					// initialised again.
					return opened;
				}
			}
		}
		// ResourceLoad.Panel may return null, for example when no prefab has that name; then
		// nothing is tracked and null is returned.
		GameObject go = ResourceLoad.Panel(panelName);
		if (go != null) {
			// Setting parent keeps the world position, so the local position and scale are reset
			// afterwards to sit the panel at the root's origin at unit scale.
			go.transform.parent = transform;
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;
			// Added to the end of the list; FindPanels and GetBaseDepth depend on this opening
			// order and on this list.
			panels.Add(go);
		}
		// The panel is tracked even when the prefab has no expected component; the addPanel
		// callers then return the bare object without calling Initialize.
		return go;
	}

	// パネルの削除(破棄はパネル側)
	public void RemovePanel(GameObject panel)
	{
		// List.Remove takes out only the first matching entry; a panel that is not in the list is
		// ignored.
		panels.Remove(panel);
		// Destroyed panels compare equal to null under Unity's equality, so this also drops
		// entries whose objects were destroyed without being removed.
		panels.RemoveAll(p => p == null);
	}

	// 開いているパネルを開いた順で取得
	public List<T> FindPanels<T>() where T : AbstractPanel
	{
		// Builds a new list, so callers may open or close panels while walking the result.
		List<T> list = new List<T>();
		foreach (GameObject go in panels) {
			if (go != null) {
				// GetComponent<T> also matches subclasses of T, so asking for a base panel type
				// returns derived panels too.
				T panel = go.GetComponent<T>();
				if (panel != null) {
					list.Add(panel);
				}
			}
		}
		return list;
	}

	// パネルの深さの初期値(10刻み)
	// A new panel starts on the next multiple of 10 above the deepest panel already placed, so
	// it draws over everything open; the first panel starts at 0.
	public int GetBaseDepth(AbstractPanel panel)
	{
		// -1 means no panel has been counted yet; the first panel then starts at 0.
		int max = -1;
		foreach (GameObject go in panels) {
			// The asking panel is skipped, so recomputing its own depth does not push it above
			// itself.
			if (go == null || (panel != null && go == panel.gameObject)) {
				continue;
			}
			AbstractPanel other = go.GetComponent<AbstractPanel>();
			// The loading panel keeps its own depth and is not stacked on.
			if (other == null || !other.IsInitializedDepth || other is NowLoadingPanel) {
				continue;
			}
			// Only the highest MaxDepth among the counted panels matters, whatever order they
			// opened in.
			if (other.MaxDepth > max) {
				max = other.MaxDepth;
			}
		}
		// Example: max 23 gives 23 / 10 + 1 = 3, so 30; max 30 gives 40, because a panel ending
		// exactly on a multiple still moves to the next one.
		return (max < 0) ? 0 : (max / 10 + 1) * 10;
	}

	// パネルを追加してコンポーネントを取得
	private GameObject addPanel<T>(string panelName, out T panel) where T : Component
	{
		GameObject go = AddPanel(panelName);
		// panel is null when the object is missing or lacks T; callers test it before calling
		// Initialize.
		panel = (go != null) ? go.GetComponent<T>() : null;
		return go;
	}

	//----------------------------------------------------------------
	// ロード中パネル
	public bool IsNowLoadingPanel
	{
		get {
			// Follows only the reference stored here, not the panel list, so a loading panel
			// opened through AddPanel directly is not seen.
			return nowLoadingPanel != null;
		}
	}

	public void AddNowLoadingPanel(Color color, Vector3 iconPosition)
	{
		// Only one loading panel exists at a time; further calls change neither its colour nor its
		// icon position.
		if (nowLoadingPanel == null) {
			// The out argument writes straight into the field, so the field is set before
			// Initialize runs.
			GameObject go = addPanel("NowLoadingPanel", out nowLoadingPanel);
			if (nowLoadingPanel != null) {
				nowLoadingPanel.Initialize(color, iconPosition);
			}
			else if (go != null) {
				RemovePanel(go);
				Destroy(go);
			}
		}
	}

	// Half-transparent black, the same as AbstractPanel's black mask, with the icon centred.
	public void AddNowLoadingPanel()
	{
		// An alpha of 127/255 is about 0.498, so half of the scene shows through.
		AddNowLoadingPanel(new Color(0f, 0f, 0f, 127f / 255f), Vector3.zero);
	}

	public void RemoveNowLoadingPanel()
	{
		if (nowLoadingPanel != null) {
			// The field is cleared right after Close, so IsNowLoadingPanel is false at once even
			// while the panel is still closing.
			nowLoadingPanel.Close();
			nowLoadingPanel = null;
		}
	}

	// 通信中はロード中パネルを出す(AutoNowLoading のときだけ)
	// During a server save the save gauge is shown instead.
	public void procNowLoading()
	{
		// With AutoNowLoading off, the loading panel is neither opened nor closed here, so
		// whatever is showing stays until a caller changes it.
		if (!AutoNowLoading) {
			return;
		}
		GameSystem system = GameSystem.Instance;
		// During a server save this counts as no communication, so a loading panel already showing
		// is closed on the next call and the save gauge shows alone.
		bool isCommunication = system != null && system.HttpManager != null && system.HttpManager.IsCommunication && !NowServerSaving;
		// Opens only when the state changes, so a long request opens one panel rather than one per
		// frame.
		if (isCommunication && !IsNowLoadingPanel) {
			AddNowLoadingPanel();
		}
		else if (!isCommunication && IsNowLoadingPanel) {
			RemoveNowLoadingPanel();
		}
	}

	//----------------------------------------------------------------
	// アラート
	private GameObject addAlertPanel(AlertType type, string message, AlertPanel.ButtonParam[] buttons, string title, bool kinsoku)
	{
		// The prefab name comes from the type; any value not listed falls to the plain alert.
		string panelName;
		switch (type) {
		case AlertType.Large: panelName = "LargeAlertPanel"; break;
		case AlertType.Small: panelName = "SmallAlertPanel"; break;
		default: panelName = "AlertPanel"; break;
		}
		// Alerts are never unique; a second call opens a second alert above the first.
		GameObject go = addPanel(panelName, out AlertPanel panel);
		if (panel != null) {
			// A null button array becomes an empty one, so Initialize never receives null buttons.
			panel.Initialize(message, buttons ?? new AlertPanel.ButtonParam[0], title, kinsoku);
		}
		return go;
	}

	/// <summary>
	/// Wraps the single button in an array; the title is left out and line breaking (kinsoku) is
	/// on.
	/// </summary>
	public AlertPanel AddAlertPanel(AlertType type, string message, AlertPanel.ButtonParam button)
	{
		return AddAlertPanel(type, message, new AlertPanel.ButtonParam[] { button });
	}

	/// <summary>
	/// Returns the AlertPanel component, unlike the overloads below, which return the GameObject;
	/// it is null when the prefab or component is missing.
	/// </summary>
	public AlertPanel AddAlertPanel(AlertType type, string message, AlertPanel.ButtonParam[] buttons)
	{
		GameObject go = addAlertPanel(type, message, buttons, null, true);
		return (go != null) ? go.GetComponent<AlertPanel>() : null;
	}

	/// <summary>
	/// The title overloads let the caller turn kinsoku off; the others always pass true.
	/// </summary>
	public GameObject AddAlertPanel(AlertType type, string message, AlertPanel.ButtonParam button, string title, bool kinsoku = true)
	{
		return addAlertPanel(type, message, new AlertPanel.ButtonParam[] { button }, title, kinsoku);
	}

	public GameObject AddAlertPanel(AlertType type, string message, AlertPanel.ButtonParam[] buttons, string title, bool kinsoku = true)
	{
		return addAlertPanel(type, message, buttons, title, kinsoku);
	}

	/// <summary>
	/// The buttons are passed in the given order, button1 first.
	/// </summary>
	public GameObject AddAlertPanel(AlertType type, string message, AlertPanel.ButtonParam button1, AlertPanel.ButtonParam button2)
	{
		return addAlertPanel(type, message, new AlertPanel.ButtonParam[] { button1, button2 }, null, true);
	}

	// 小さいアラート
	public GameObject AddSmallAlertPanel(string message, AlertPanel.ButtonParam button)
	{
		// Small alerts never have a title and always use kinsoku.
		return addAlertPanel(AlertType.Small, message, new AlertPanel.ButtonParam[] { button }, null, true);
	}

	public GameObject AddSmallAlertPanel(string message, AlertPanel.ButtonParam button1, AlertPanel.ButtonParam button2)
	{
		return addAlertPanel(AlertType.Small, message, new AlertPanel.ButtonParam[] { button1, button2 }, null, true);
	}

	//----------------------------------------------------------------
	// エフェクト
	public GameObject AddSlideInEffectPanel(SlideInEffectType type, SlideInEffectPanel.AnimationFinishedDelegate animationFinishedDelegate, AbstractPanel.CloseDelegate closeDelegate = null)
	{
		// Example: SlideInEffectType.StageClear loads "SlideInEffectPanel_StageClear".
		GameObject go = addPanel("SlideInEffectPanel_" + type.ToString(), out SlideInEffectPanel panel);
		if (panel != null) {
			// The animation-finished callback and the close callback are kept apart; closeDelegate
			// may stay null.
			panel.Initialize(animationFinishedDelegate, closeDelegate);
		}
		return go;
	}

	public GameObject AddSlideInParticleEffectPanel(SlideInParticleEffectType type, SlideInParticleEffectPanel.AnimationFinishedDelegate animationFinishedDelegate, AbstractPanel.CloseDelegate closeDelegate = null)
	{
		// Example: SlideInParticleEffectType.WeaponLevelUp loads
		// "SlideInParticleEffectPanel_WeaponLevelUp".
		GameObject go = addPanel("SlideInParticleEffectPanel_" + type.ToString(), out SlideInParticleEffectPanel panel);
		if (panel != null) {
			panel.Initialize(animationFinishedDelegate, closeDelegate);
		}
		return go;
	}

	// 開いているエフェクトを閉じる
	public void CloseEffectPanel()
	{
		// FindPanels returns a separate list, so panels that take themselves off the root list
		// while closing do not disturb this loop.
		foreach (SlideInEffectPanel panel in FindPanels<SlideInEffectPanel>()) {
			panel.Close();
		}
		// Particle effects are a separate type and are closed in a second pass, after the plain
		// slide-ins.
		foreach (SlideInParticleEffectPanel panel in FindPanels<SlideInParticleEffectPanel>()) {
			panel.Close();
		}
	}

	// ダメージ表示(パネルではなく parent の子になる)
	public GameObject AddDamageCell(Transform target, int value, Transform parent, AtlasImage backGround, AtlasImage missImage, float delay, AtlasImage effectImage = AtlasImage.None)
	{
		// Made with ResourceLoad.Widget and never added to the panel list, so it takes no part in
		// depth stacking or FindPanels, and RemovePanel is not needed for it.
		GameObject go = ResourceLoad.Widget("DamageCell");
		if (go != null) {
			DamageCell cell = go.GetComponent<DamageCell>();
			if (cell != null) {
				// Initialize receives the parent; the root does not parent the cell itself.
				cell.Initialize(target, value, parent, backGround, missImage, delay, effectImage);
			}
		}
		return go;
	}

	//----------------------------------------------------------------
	// セーブゲージ
	public GameObject AddSaveGaugePanel(bool isServer)
	{
		// Opens a new gauge on every call; the root does not check for a gauge that is already
		// open.
		GameObject go = addPanel("SaveGaugePanel", out SaveGaugePanel panel);
		if (panel != null) {
			// isServer is passed straight through; procNowLoading reads NowServerSaving, not this
			// value.
			panel.Initialize(isServer);
		}
		return go;
	}

	//----------------------------------------------------------------
	// ガイドを積む
	// Guides are shown one at a time in the order stacked; each one's close delegate runs when it
	// closes, and then the next one opens.
	public void StackGuidePanel(uint guideId, AbstractPanel.CloseDelegate closeDelegate)
	{
		// Fields are assigned one by one because the struct has no constructor; all of them must
		// be set before it is used.
		StackedGuide guide;
		guide.GuideId = guideId;
		guide.CloseDelegate = closeDelegate;
		stackedGuides.Enqueue(guide);
		// When a guide is already showing, the new entry just waits in the queue for the current
		// guide's close callback.
		if (!isOpenStackedGuide) {
			openStackedGuide();
		}
	}

	/// <summary>
	/// Dequeues until one guide actually opens; guides whose panel fails to open are counted as
	/// closed at once and skipped.
	/// </summary>
	private void openStackedGuide()
	{
		while (stackedGuides.Count > 0) {
			StackedGuide guide = stackedGuides.Dequeue();
			// Copied into a loop-local so each close callback keeps its own guide's delegate.
			AbstractPanel.CloseDelegate closeDelegate = guide.CloseDelegate;
			// Set before AddGuidePanel, so a guide stacked while this panel initialises waits
			// instead of opening a second panel.
			isOpenStackedGuide = true;
			// Trace with A and B queued: A opens and the method returns; when A closes, the flag
			// clears, A's delegate runs, and then B opens.
			GameObject go = AddGuidePanel(guide.GuideId, delegate() {
				// Cleared before the caller's delegate runs, so a guide that delegate stacks opens
				// at once at the head of the queue.
				isOpenStackedGuide = false;
				if (closeDelegate != null) {
					closeDelegate();
				}
				// If the caller's delegate already opened the next guide, the flag is true again
				// and this second open is skipped.
				if (!isOpenStackedGuide) {
					openStackedGuide();
				}
			});
			if (go != null) {
				// The loop stops at the first guide that opened; the rest stay queued until it
				// closes.
				return;
			}
			// A guide that could not open counts as closed.
			isOpenStackedGuide = false;
			if (closeDelegate != null) {
				closeDelegate();
			}
		}
	}

	//----------------------------------------------------------------
	// ショップのガイド(まだ見ていない、期間中のお知らせを1件)
	public void AddShopGuidePanel(MasterLocalNotice.CategoryType category)
	{
		// The ids of notices the player has already been shown; GameSystem stores them.
		List<uint> noticeList = GameSystem.Instance.GetNoticeInfo();
		// Picks the record Master.GetNoticeRecord returns for a notice of this category that is in
		// its active period and not yet seen.
		MasterLocalNotice record = Master.GetNoticeRecord(f => (f.GetCategory == category &&
																f.IsActiveDate && (! noticeList.Contains(f.NoticeId))));
		// With no match nothing opens and nothing is saved.
		if (record != null) {
			AddNoticeInfoPanel(record, null);
			// Marked as seen as soon as it opens, so the same notice is not shown again even if
			// the panel is closed without being read.
			GameSystem.Instance.SaveNoticeInfo(record.NoticeId);
		}
	}

	//----------------------------------------------------------------
	// オフライン行動リストを開く
	// isSingleList opens the plain errand list; otherwise the list with the mission tab.
	public GameObject OpenOfflineActionList(bool isSingleList)
	{
		if (isSingleList) {
			// Both branches call Initialize without arguments; only the prefab and component type
			// differ.
			GameObject go = addPanel("OfflineActionListPanel", out OfflineActionListPanel panel);
			if (panel != null) {
				panel.Initialize();
			}
			return go;
		}
		else {
			GameObject go = addPanel("OfflineActionAndMissionListPanel", out OfflineActionAndMissionListPanel panel);
			if (panel != null) {
				panel.Initialize();
			}
			return go;
		}
	}

	// プレイヤーの手持ちアイテムをおく
	public void PutHandItemPlayer(HandItemDrawer drawer)
	{
		// Does nothing when there is no player data or no player object in the scene.
		HumanData player = WorldData.PlayerData;
		Human human = (player != null) ? player.HumanObject : null;
		// IsCanPutItemAction gates the action, so a player who cannot put an item down gets no
		// action and no redraw.
		if (human != null && human.IsCanPutItemAction) {
			human.StartPutItemAction();
			if (drawer != null) {
				// The drawer is refreshed only after the action has started, so it shows the hand
				// item state after the put.
				drawer.Reflesh();
			}
		}
	}

	//----------------------------------------------------------------
	// 会話中に子パネルとして開かれるもの(AreaRoot が上書き)
	public virtual GameObject AddHairChangePanel(HumanData user, HumanData target, int slotNo = 0, AbstractPanel.CloseDelegate closeDelegate = null)
	{
		// Virtual, so a subclass root can open this panel another way; the base version opens it
		// as a plain panel.
		GameObject go = addPanel("HairChangePanel", out HairChangePanel panel);
		if (panel != null) {
			panel.Initialize(user, target, slotNo, closeDelegate);
		}
		return go;
	}

	public virtual GameObject AddFaceChangePanel(HumanData user, HumanData target, int slotNo = 0, AbstractPanel.CloseDelegate closeDelegate = null)
	{
		// Same pattern as the hair change panel; slotNo defaults to 0.
		GameObject go = addPanel("FaceChangePanel", out FaceChangePanel panel);
		if (panel != null) {
			panel.Initialize(user, target, slotNo, closeDelegate);
		}
		return go;
	}

	public virtual GameObject AddWeddingReservationPanel(AbstractPanel.CloseDelegate closeDelegate = null)
	{
		// Only the close callback is passed in; the panel gathers the rest itself.
		GameObject go = addPanel("WeddingReservationPanel", out WeddingReservationPanel panel);
		if (panel != null) {
			panel.Initialize(closeDelegate);
		}
		return go;
	}

	public virtual GameObject AddPersonalityChangePanel(MasterItem item, HumanData hd, int slotNo = 0, AbstractPanel.CloseDelegate closeDelegate = null)
	{
		// The item is a MasterItem record, not an owned ItemData.
		GameObject go = addPanel("PersonalityChangePanel", out PersonalityChangePanel panel);
		if (panel != null) {
			panel.Initialize(item, hd, slotNo, closeDelegate);
		}
		return go;
	}

	public virtual GameObject AddEnchantChangeListPanel(AnimalData target, int slotNo = 0, AbstractPanel.CloseDelegate closeDelegate = null)
	{
		// Takes AnimalData, so it is not limited to human targets.
		GameObject go = addPanel("EnchantChangeListPanel", out EnchantChangeListPanel panel);
		if (panel != null) {
			panel.Initialize(target, slotNo, closeDelegate);
		}
		return go;
	}

	public GameObject AddEnchantChangeListPanel(AnimalData target, uint slotNo, AbstractPanel.CloseDelegate closeDelegate)
	{
		// The cast is unchecked, so a slot number above int.MaxValue becomes negative; since this
		// overload also takes a uint, the explicit cast picks the int overload and avoids calling
		// itself.
		return AddEnchantChangeListPanel(target, (int)slotNo, closeDelegate);
	}

	//----------------------------------------------------------------
	// 引数を補うパネル
	// ステージクリア(isHideOtherInformation is decided again by the panel from the party)
	public GameObject AddDungeonStageClearPanel(bool isHideOtherInformation, AbstractPanel.CloseDelegate closeDelegate)
	{
		GameObject go = addPanel("DungeonStageClearPanel", out DungeonStageClearPanel panel);
		if (panel != null) {
			panel.Initialize(closeDelegate);
		}
		return go;
	}

	public GameObject AddLimitedEventDungeonStageClearPanel(bool isHideOtherInformation, AbstractPanel.CloseDelegate closeDelegate)
	{
		// The limited-event version uses its own prefab and component but takes the same callback.
		GameObject go = addPanel("LimitedEventDungeonStageClearPanel", out LimitedEventDungeonStageClearPanel panel);
		if (panel != null) {
			panel.Initialize(closeDelegate);
		}
		return go;
	}

	// パーティの確認(isUseCost: the panel reads the start cost from its parent itself)
	public GameObject AddDungeonPartyConfirmPanel(DungeonPartyPanel parentPanel, AnimalData[] members, bool isUseCost)
	{
		GameObject go = addPanel("DungeonPartyConfirmPanel", out DungeonPartyConfirmPanel panel);
		if (panel != null) {
			panel.Initialize(parentPanel, members);
		}
		return go;
	}

	// アイテム入手
	public GameObject AddItemGetPanel(uint articleId, ArticleType articleType, int count, AbstractPanel.CloseDelegate closeDelegate = null)
	{
		// articleType tells the panel how to read articleId, so the same id may refer to different
		// things depending on the type.
		GameObject go = addPanel("ItemGetPanel", out ItemGetPanel panel);
		if (panel != null) {
			panel.Initialize(articleId, articleType, count, closeDelegate);
		}
		return go;
	}

	public GameObject AddItemGetPanel(ItemData item, AbstractPanel.CloseDelegate closeDelegate = null)
	{
		// Owned items are always shown as ArticleType.Item with the item's current count.
		return AddItemGetPanel(item.Id, ArticleType.Item, item.Count, closeDelegate);
	}

	// 琥珀への交換
	public GameObject AddItemToAmberListPanel(AbstractPanel.CloseDelegate closeDelegate = null)
	{
		GameObject go = addPanel("ItemToAmberListPanel", out ItemToAmberListPanel panel);
		if (panel != null) {
			// The exchange target is fixed to amber; callers cannot pick another currency here.
			panel.Initialize(ItemLabel.Amber, closeDelegate);
		}
		return go;
	}

	// 数の入力(magnitude 1 and totalMax 0, no total limit, unless given)
	public GameObject AddNumInputPanel(NumInputPanel.Mode mode, int haveNum, int now, int max, float magnitude = 1f, int totalMax = 0, NumInputPanel.FinishDelegate finishDelegate = null)
	{
		GameObject go = addPanel("NumInputPanel", out NumInputPanel panel);
		if (panel != null) {
			// Every argument is passed through unchanged; the root does not clamp now against max.
			panel.Initialize(mode, haveNum, now, max, magnitude, totalMax, finishDelegate);
		}
		return go;
	}

	// ショップ(番号から、プレイヤーの品ぞろえで): ジェムのショップは ChargesShopListPanel
	public GameObject AddShopPanel(uint shopId, AbstractPanel.CloseDelegate closeDelegate = null)
	{
		// Charges shops open the list-style shop panel and every other shop opens ShopPanel; both
		// get a ShopData built for the player's data.
		if (ShopData.IsChargesShop(shopId)) {
			GameObject charges = addPanel("ChargesShopListPanel", out ChargesShopListPanel list);
			if (list != null) {
				// WorldData.PlayerData is read at open time, so the goods reflect the player as
				// they are now.
				list.Initialize(new ShopData(shopId, WorldData.PlayerData), closeDelegate);
			}
			return charges;
		}
		GameObject go = addPanel("ShopPanel", out ShopPanel panel);
		if (panel != null) {
			panel.Initialize(new ShopData(shopId, WorldData.PlayerData), closeDelegate);
		}
		return go;
	}

	// 交換所(通貨アイテムから)
	// Without a shop id, amber trades at the item trade shop and the other currencies at the
	// trade shops that follow it.
	public GameObject AddTradeShopListPanel(uint currencyId, AbstractPanel.CloseDelegate closeDelegate = null, uint? shopId = null)
	{
		// The trade shop id is the base; amber uses it as it is.
		uint id = (uint)ShopData.TradeShopItemId;
		if (shopId.HasValue) {
			id = shopId.Value;
		}
		else if (currencyId > ItemLabel.Amber) {
			// Unsigned arithmetic; the branch only runs when currencyId is above amber, so the
			// subtraction cannot wrap.
			id += currencyId - ItemLabel.Amber;
		}
		GameObject go = addPanel("TradeShopListPanel", out TradeShopListPanel panel);
		if (panel != null) {
			// The currency's master record is looked up by id and handed to the panel together
			// with the shop.
			panel.Initialize(Master.GetItemRecord(currencyId), new ShopData(id, WorldData.PlayerData), closeDelegate);
		}
		return go;
	}

	// 武器変更(装備中の武器から)
	public GameObject AddWeaponChangeListPanel(AbstractPanel.CloseDelegate closeDelegate = null)
	{
		GameObject go = addPanel("WeaponChangeListPanel", out WeaponChangeListPanel panel);
		if (panel != null) {
			// The panel lists from the currently equipped weapon with the standard title; the
			// third argument is always null here.
			panel.Initialize(User.EquippedWeapon, SystemText.WeaponChange.GetText(), null, closeDelegate);
		}
		return go;
	}

	// Web
	public GameObject AddWebPanel(string url, AbstractPanel.CloseDelegate closeDelegate = null)
	{
		// The URL is passed as given; the root neither checks nor changes it.
		GameObject go = addPanel("WebPanel", out WebPanel panel);
		if (panel != null) {
			panel.Initialize(url, closeDelegate);
		}
		return go;
	}

	public GameObject AddWebPanel(GameSystem.URLType type, AbstractPanel.CloseDelegate closeDelegate = null)
	{
		// Resolves the URL type through GameSystem and then opens it like a plain URL.
		return AddWebPanel(GameSystem.Instance.GetURL(type), closeDelegate);
	}

	// ガチャ(チケットの種類ごと。金チケットのないものは 0)
	public GameObject AddCostumeGachaPanel()
	{
		// The costume gacha is the only one of the three with a gold ticket.
		return addGachaPanel("CostumeGachaPanel", ItemLabel.CostumeGachaTicketNormal, ItemLabel.CostumeGachaTicketGold);
	}

	public GameObject AddFightGachaPanel()
	{
		// 0 stands for no gold ticket; the fight and interior gachas pass 0.
		return addGachaPanel("FightGachaPanel", ItemLabel.FightGachaTicketNormal, 0u);
	}

	public GameObject AddInteriorGachaPanel()
	{
		return addGachaPanel("InteriorGachaPanel", ItemLabel.InteriorGachaTicketNormal, 0u);
	}

	private GameObject addGachaPanel(string panelName, uint normalTicketId, uint goldTicketId)
	{
		// All three gacha prefabs must carry a GachaPanel component, or a subclass of it, to be
		// initialised.
		GameObject go = addPanel(panelName, out GachaPanel panel);
		if (panel != null) {
			panel.Initialize(normalTicketId, goldTicketId);
		}
		return go;
	}

	// 設定(戦闘中・ダンジョン用のプレファブ)
	public ConfigPanel AddBattleConfigPanel(AbstractPanel.CloseDelegate closeDelegate)
	{
		// Returns the component, not the GameObject; it is null when the prefab or its ConfigPanel
		// is missing, even though the object stays tracked.
		addPanel("BattleConfigPanel", out ConfigPanel panel);
		if (panel != null) {
			// The title is always the standard settings title; the plain AddConfigPanel passes a
			// title that may be null.
			panel.Initialize(SystemText.TitleConfig.GetText(), closeDelegate);
		}
		return panel;
	}

	public GameObject AddDungeonConfigPanel()
	{
		GameObject go = addPanel("DungeonConfigPanel", out ConfigPanel panel);
		if (panel != null) {
			// The dungeon variant has no close callback.
			panel.Initialize(SystemText.TitleConfig.GetText(), null);
		}
		return go;
	}

	// オート移動先
	public GameObject AddAutoMoveListPanel(AbstractPanel.CloseDelegate closeDelegate = null)
	{
		// The method name says list, but the prefab and component loaded are "AutoMovePanel".
		GameObject go = addPanel("AutoMovePanel", out AutoMovePanel panel);
		if (panel != null) {
			panel.Initialize(closeDelegate);
		}
		return go;
	}

	// 汎用パネル(プレファブ名を指定、中身は呼び出し側が設定する)
	public GameObject AddCommonItemInformationPanel(string panelName, Action<CommonPanel, NguiLayout.ViewModel> callback)
	{
		// The prefab name comes from the caller; every such prefab must carry a CommonPanel.
		GameObject go = addPanel(panelName, out CommonPanel panel);
		if (panel != null) {
			// The callback receives the panel and a layout view model, so the caller fills in the
			// content.
			panel.Initialize(callback);
		}
		return go;
	}

	// 会いに行く確認(オート移動アイテムの使用確認)
	public GameObject AddGoMeetConfirmPanel(AnimalData target, ItemData item, ItemUseConfirmPanel.UseDelegate useDelegate)
	{
		// string.Format prints a null argument as an empty string, so a null target leaves the
		// name out of the message.
		string message = string.Format(SystemText.GoMeetMessage.GetText(), (target != null) ? target.FullName : null);
		// Uses the item use confirmation with a fixed warning and a Use button; the back text and
		// close callback are null.
		return AddItemUseConfirmPanel(item, useDelegate, SystemText.GoMeetWarning.GetText(), SystemText.Use.GetText(), null, null, message);
	}

	//----------------------------------------------------------------
	// お守りの付け替え(手持ちのお守りから選び、手に持たせる)
	public GameObject AddAmuletChangeListPanel(AbstractPanel.CloseDelegate closeDelegate)
	{
		// The prefab is "AmuletChangeListPanel", but the component is the shared
		// EquipItemSelectListPanel.
		GameObject go = addPanel("AmuletChangeListPanel", out EquipItemSelectListPanel panel);
		if (panel != null) {
			// Read before Initialize so the amulet in hand can be marked as the one equipped.
			ItemData hand = WorldData.PlayerData.HandItem;
			// The filter keeps amulets only; true and AmuletChargesShopId are passed on to the
			// panel unchanged.
			panel.Initialize(item => item.Type == ItemType.Amulet, SystemTextExt.GetText(SystemText.TitleAmuletChange), SystemTextExt.GetText(SystemText.AmuletSelectMessage),
				SystemTextExt.GetText(SystemText.EquippedAmulet), true, (uint)ShopData.AmuletChargesShopId, (hand.IsExist && hand.Type == ItemType.Amulet) ? hand : ItemData.None, null, closeDelegate);
		}
		return go;
	}

	public GameObject AddGunnerReceiptPanel()
	{
		// Takes no arguments; the panel reads what it needs during Initialize.
		GameObject go = addPanel("GunnerReceiptPanel", out GunnerReceiptPanel panel);
		if (panel != null) {
			panel.Initialize();
		}
		return go;
	}

	public GameObject AddKnightReceiptPanel()
	{
		// The knight variant of the same pattern; the two receipt panels use separate prefabs and
		// components.
		GameObject go = addPanel("KnightReceiptPanel", out KnightReceiptPanel panel);
		if (panel != null) {
			panel.Initialize();
		}
		return go;
	}

	public GameObject AddRegisterPanel()
	{
		// Initialize takes no arguments here either.
		GameObject go = addPanel("RegisterPanel", out RegisterPanel panel);
		if (panel != null) {
			panel.Initialize();
		}
		return go;
	}

	// Closing the prepare panel ends the run with the results so far.
	public GameObject AddPvpPreparePanel(UserArenaData arenaData, PvpStartDelegate startDelegate, AbstractPanel.CloseDelegate closeDelegate)
	{
		// The start delegate receives ticket, complimentary, preferential and experience as four
		// separate ints.
		GameObject go = addPanel("PvpPreparePanel", out PvpPreparePanel panel);
		if (panel != null) {
			panel.Initialize(arenaData, startDelegate, closeDelegate);
		}
		return go;
	}

	public GameObject AddPvpResultPanel(UserArenaData arenaData, AbstractPanel.CloseDelegate closeDelegate)
	{
		// Gets the same arena data as the prepare panel plus a close callback.
		GameObject go = addPanel("PvpResultPanel", out PvpResultPanel panel);
		if (panel != null) {
			panel.Initialize(arenaData, closeDelegate);
		}
		return go;
	}

	//----------------------------------------------------------------
	// 各パネル

	// アカウント入力
	public GameObject AddAccountInputPanel()
	{
		// Opens a new instance on every call; the unique check is not used.
		GameObject go = addPanel("AccountInputPanel", out AccountInputPanel panel);
		if (panel != null) {
			panel.Initialize();
		}
		return go;
	}

	// アカウント設定
	public GameObject AddAccountSettingPanel(AbstractPanel.CloseDelegate closeDelegate = null)
	{
		// Only the close callback is passed through.
		GameObject go = addPanel("AccountSettingPanel", out AccountSettingPanel panel);
		if (panel != null) {
			panel.Initialize(closeDelegate);
		}
		return go;
	}

	// 実績獲得
	public GameObject AddAchievementGetPanel(AchievementData.Kind kind, AbstractPanel.CloseDelegate closeDelegate = null)
	{
		// Opens one panel per call, so several achievements give several stacked panels.
		GameObject go = addPanel("AchievementGetPanel", out AchievementGetPanel panel);
		if (panel != null) {
			panel.Initialize(kind, closeDelegate);
		}
		return go;
	}

	// 実績一覧
	public GameObject AddAchievementListPanel()
	{
		GameObject go = addPanel("AchievementListPanel", out AchievementListPanel panel);
		if (panel != null) {
			panel.Initialize();
		}
		return go;
	}

	// 天使
	public GameObject AddAngelPanel(string message, AngelPanel.ScreenButtonDelegate screenButtonDelegate, bool isCloseScreenButtonClick)
	{
		// isCloseScreenButtonClick is passed through unchanged to the panel.
		GameObject go = addPanel("AngelPanel", out AngelPanel panel);
		if (panel != null) {
			panel.Initialize(message, screenButtonDelegate, isCloseScreenButtonClick);
		}
		return go;
	}

	// 景品一覧
	public GameObject AddArticleListPanel(List<ArticleData> articles, string title = null, string message = null, AbstractPanel.CloseDelegate closeDelegate = null)
	{
		// title and message may be null; the panel handles them.
		GameObject go = addPanel("ArticleListPanel", out ArticleListPanel panel);
		if (panel != null) {
			panel.Initialize(articles, title, message, closeDelegate);
		}
		return go;
	}

	// 戦闘
	public GameObject AddBattlePanel(BattleData battleData)
	{
		// The battle panel gets all of its state from battleData.
		GameObject go = addPanel("BattlePanel", out BattlePanel panel);
		if (panel != null) {
			panel.Initialize(battleData);
		}
		return go;
	}

	// 掲示板メニュー
	public GameObject AddBoardMenuPanel()
	{
		GameObject go = addPanel("BoardMenuPanel", out BoardMenuPanel panel);
		if (panel != null) {
			panel.Initialize();
		}
		return go;
	}

	// 本の章一覧
	public GameObject AddBookChapterListPanel(ItemData itemData)
	{
		// Takes the book as an owned item.
		GameObject go = addPanel("BookChapterListPanel", out BookChapterListPanel panel);
		if (panel != null) {
			panel.Initialize(itemData);
		}
		return go;
	}

	// 本の詳細
	public GameObject AddBookDetailsPanel(BookData bookData, ItemData itemData, int index)
	{
		// The book data, the owning item and an index are passed in that order.
		GameObject go = addPanel("BookDetailsPanel", out BookDetailsPanel panel);
		if (panel != null) {
			panel.Initialize(bookData, itemData, index);
		}
		return go;
	}

	// 本棚
	public GameObject AddBookListPanel()
	{
		GameObject go = addPanel("BookListPanel", out BookListPanel panel);
		if (panel != null) {
			panel.Initialize();
		}
		return go;
	}

	// カレンダー
	public GameObject AddCalendarPanel()
	{
		GameObject go = addPanel("CalendarPanel", out CalendarPanel panel);
		if (panel != null) {
			panel.Initialize();
		}
		return go;
	}

	// キャラクターメニュー
	public GameObject AddCharacterMenuPanel()
	{
		GameObject go = addPanel("CharacterMenuPanel", out CharacterMenuPanel panel);
		if (panel != null) {
			panel.Initialize();
		}
		return go;
	}

	// 控えキャラの衣装変更
	public GameObject AddCharacterSlotCostumeChangePanel(CharacterSlotCostumeChangePanel.Modes mode, SaveInfo.SlotPC slotPC, ItemData defaultItem, CharacterSlotCostumeChangePanel.UseDelegate useDelegate = null, AbstractPanel.CloseDelegate closeDelegate = null)
	{
		// Both callbacks may be null.
		GameObject go = addPanel("CharacterSlotCostumeChangePanel", out CharacterSlotCostumeChangePanel panel);
		if (panel != null) {
			panel.Initialize(mode, slotPC, defaultItem, useDelegate, closeDelegate);
		}
		return go;
	}

	// 控えキャラ一覧
	public GameObject AddCharacterSlotListPanel(CharacterSlotListPanel.SwapPlayerDelegate swapPlayerDelegate = null)
	{
		// The swap callback may be null.
		GameObject go = addPanel("CharacterSlotListPanel", out CharacterSlotListPanel panel);
		if (panel != null) {
			panel.Initialize(swapPlayerDelegate);
		}
		return go;
	}

	// 控えキャラのプロフィール
	public GameObject AddCharacterSlotProfilePanel(CharacterSlotProfilePanel.Modes mode, SaveInfo.SlotPC slotPC, int slotNo, string message = null, CharacterSlotProfilePanel.DecisionDelegate decisionDelegate = null, AbstractPanel.CloseDelegate closeDelegate = null)
	{
		// The mode, slot data and slot number are required; message and callbacks may be null.
		GameObject go = addPanel("CharacterSlotProfilePanel", out CharacterSlotProfilePanel panel);
		if (panel != null) {
			panel.Initialize(mode, slotPC, slotNo, message, decisionDelegate, closeDelegate);
		}
		return go;
	}

	// 控えキャラの武器変更
	public GameObject AddCharacterSlotWeaponChangeListPanel(SaveInfo.SlotPC slotPC, WeaponData equipWeapon, WeaponChangeListPanel.DecisionDelegate decisionDelegate = null, AbstractPanel.CloseDelegate closeDelegate = null)
	{
		// The decision delegate type comes from WeaponChangeListPanel, so the same callback shape
		// serves both lists.
		GameObject go = addPanel("CharacterSlotWeaponChangeListPanel", out CharacterSlotWeaponChangeListPanel panel);
		if (panel != null) {
			panel.Initialize(slotPC, equipWeapon, decisionDelegate, closeDelegate);
		}
		return go;
	}

	// 設定
	public GameObject AddConfigPanel(string title = null, AbstractPanel.CloseDelegate closeDelegate = null)
	{
		// The title defaults to null here, unlike the battle and dungeon variants, which always
		// pass the settings title.
		GameObject go = addPanel("ConfigPanel", out ConfigPanel panel);
		if (panel != null) {
			panel.Initialize(title, closeDelegate);
		}
		return go;
	}

	// 衣装変更
	public GameObject AddCostumeChangePanel(HumanData target, AbstractPanel.CloseDelegate closeDelegate = null)
	{
		GameObject go = addPanel("CostumeChangePanel", out CostumeChangePanel panel);
		if (panel != null) {
			panel.Initialize(target, closeDelegate);
		}
		return go;
	}

	// 納品結果
	public GameObject AddDeliveryResultPanel(HumanData.ResultDelivery result, int local, int total)
	{
		// local and total are passed through as given.
		GameObject go = addPanel("DeliveryResultPanel", out DeliveryResultPanel panel);
		if (panel != null) {
			panel.Initialize(result, local, total);
		}
		return go;
	}

	// 表札
	public GameObject AddDoorPlatePanel(ZoneDoorPlate doorPlate)
	{
		// Also reached from the door plate flow; HouseListPanel takes a DoorPlatePanel as its
		// parent.
		GameObject go = addPanel("DoorPlatePanel", out DoorPlatePanel panel);
		if (panel != null) {
			panel.Initialize(doorPlate);
		}
		return go;
	}

	// 落とし物の購入
	public GameObject AddDropItemBuyPanel(DropData.DropInfo info, DropItemBuyPanel.BuyDelegate buyDelegate)
	{
		// buyDelegate is handed to the panel.
		GameObject go = addPanel("DropItemBuyPanel", out DropItemBuyPanel panel);
		if (panel != null) {
			panel.Initialize(info, buyDelegate);
		}
		return go;
	}

	// ダンジョンのブーストアイテム一覧
	public GameObject AddDungeonBoostItemListPanel()
	{
		GameObject go = addPanel("DungeonBoostItemListPanel", out DungeonBoostItemListPanel panel);
		if (panel != null) {
			panel.Initialize();
		}
		return go;
	}

	// ダンジョンのパーティ
	public GameObject AddDungeonPartyPanel()
	{
		GameObject go = addPanel("DungeonPartyPanel", out DungeonPartyPanel panel);
		if (panel != null) {
			panel.Initialize();
		}
		return go;
	}

	// エンチャント解除の確認
	public GameObject AddEnchantRemoveConfirmPanel(ItemData removeItem, EnchantRemoveConfirmPanel.DecisionDelegate decisionDelegate)
	{
		// The decision delegate gets the result of the confirmation.
		GameObject go = addPanel("EnchantRemoveConfirmPanel", out EnchantRemoveConfirmPanel panel);
		if (panel != null) {
			panel.Initialize(removeItem, decisionDelegate);
		}
		return go;
	}

	// 装備メニュー
	public GameObject AddEquipmentMenuPanel()
	{
		GameObject go = addPanel("EquipmentMenuPanel", out EquipmentMenuPanel panel);
		if (panel != null) {
			panel.Initialize();
		}
		return go;
	}

	// イベント
	public GameObject AddEventPanel()
	{
		GameObject go = addPanel("EventPanel", out EventPanel panel);
		if (panel != null) {
			panel.Initialize();
		}
		return go;
	}

	// 家系図
	public GameObject AddFamilyTreePanel(ProfileData profile, AbstractPanel.CloseDelegate closeDelegate = null)
	{
		// The close callback may be null.
		GameObject go = addPanel("FamilyTreePanel", out FamilyTreePanel panel);
		if (panel != null) {
			panel.Initialize(profile, closeDelegate);
		}
		return go;
	}

	// 家系図のプロフィール
	public GameObject AddFamilyTreeProfilePanel(ProfileData profile, FamilyTreePanel parentPanel = null)
	{
		// parentPanel may be null when the profile is not opened from a family tree.
		GameObject go = addPanel("FamilyTreeProfilePanel", out FamilyTreeProfilePanel panel);
		if (panel != null) {
			panel.Initialize(profile, parentPanel);
		}
		return go;
	}

	// 農家組合メニュー
	public GameObject AddFarmersMenuPanel()
	{
		GameObject go = addPanel("FarmersMenuPanel", out FarmersMenuPanel panel);
		if (panel != null) {
			panel.Initialize();
		}
		return go;
	}

	// 畑一覧
	public GameObject AddFarmPlateListPanel()
	{
		GameObject go = addPanel("FarmPlateListPanel", out FarmPlateListPanel panel);
		if (panel != null) {
			panel.Initialize();
		}
		return go;
	}

	// 釣り
	public GameObject AddFishingActionPanel(FishingData fishingData)
	{
		// All fishing state comes from fishingData.
		GameObject go = addPanel("FishingActionPanel", out FishingActionPanel panel);
		if (panel != null) {
			panel.Initialize(fishingData);
		}
		return go;
	}

	// 釣り大会のランキング
	public GameObject AddFishingRankingListPanel(FishingCompetition.FishInfo playerInfo)
	{
		// The player's own fish info is passed in.
		GameObject go = addPanel("FishingRankingListPanel", out FishingRankingListPanel panel);
		if (panel != null) {
			panel.Initialize(playerInfo);
		}
		return go;
	}

	// 友達一覧
	public GameObject AddFriendListPanel(HumanData humanData, AbstractPanel.CloseDelegate closeDelegate = null)
	{
		GameObject go = addPanel("FriendListPanel", out FriendListPanel panel);
		if (panel != null) {
			panel.Initialize(humanData, closeDelegate);
		}
		return go;
	}

	// ガチャ演出(演出のエフェクト名は共通)
	private const string gachaEffectName = "gacha";

	public GameObject AddGachaEffectPanel(ItemData ticket, List<ArticleData> articles, string title, AbstractPanel.CloseDelegate closeDelegate = null)
	{
		// The effect name is always the shared constant, so every gacha draw plays the same
		// effect.
		GameObject go = addPanel("GachaEffectPanel", out GachaEffectPanel panel);
		if (panel != null) {
			panel.Initialize(ticket, articles, gachaEffectName, title, closeDelegate);
		}
		return go;
	}

	// ガチャメニュー
	public GameObject AddGachaMenuPanel(AbstractPanel.CloseDelegate closeDelegate = null, string selectedTab = null)
	{
		GameObject go = addPanel("GachaMenuPanel", out GachaMenuPanel panel);
		if (panel != null) {
			// selectedTab may be null.
			panel.Initialize(closeDelegate, selectedTab);
		}
		return go;
	}

	// ジェム購入
	public GameObject AddGemBuyListPanel(AbstractPanel.CloseDelegate closeDelegate = null)
	{
		GameObject go = addPanel("GemBuyListPanel", out GemBuyListPanel panel);
		if (panel != null) {
			panel.Initialize(closeDelegate);
		}
		return go;
	}

	// ギブル一覧
	public GameObject AddGibbleListPanel()
	{
		GameObject go = addPanel("GibbleListPanel", out GibbleListPanel panel);
		if (panel != null) {
			panel.Initialize();
		}
		return go;
	}

	// ギブルのプロフィール
	public GameObject AddGibbleProfilePanel(HumanData fighter, float odds)
	{
		// odds is a float passed through unchanged.
		GameObject go = addPanel("GibbleProfilePanel", out GibbleProfilePanel panel);
		if (panel != null) {
			panel.Initialize(fighter, odds);
		}
		return go;
	}

	// 噂の英雄
	public GameObject AddGossipHeroPanel()
	{
		GameObject go = addPanel("GossipHeroPanel", out GossipHeroPanel panel);
		if (panel != null) {
			panel.Initialize();
		}
		return go;
	}

	// 噂の人一覧
	public GameObject AddGossipMemberListPanel(GossipMemberListPanel.Category category)
	{
		GameObject go = addPanel("GossipMemberListPanel", out GossipMemberListPanel panel);
		if (panel != null) {
			panel.Initialize(category);
		}
		return go;
	}

	// 噂メニュー
	public GameObject AddGossipMenuPanel()
	{
		GameObject go = addPanel("GossipMenuPanel", out GossipMenuPanel panel);
		if (panel != null) {
			panel.Initialize();
		}
		return go;
	}

	// 組合のイベント一覧
	public GameObject AddGroupEventListPanel(HumanData.Group group)
	{
		GameObject go = addPanel("GroupEventListPanel", out GroupEventListPanel panel);
		if (panel != null) {
			panel.Initialize(group);
		}
		return go;
	}

	// 組合のメンバー一覧
	public GameObject AddGroupMemberListPanel(HumanData.Group group)
	{
		GameObject go = addPanel("GroupMemberListPanel", out GroupMemberListPanel panel);
		if (panel != null) {
			panel.Initialize(group);
		}
		return go;
	}

	// ガイド一覧
	public GameObject AddGuideListPanel()
	{
		GameObject go = addPanel("GuideListPanel", out GuideListPanel panel);
		if (panel != null) {
			panel.Initialize();
		}
		return go;
	}

	// ガイド
	public GameObject AddGuidePanel(uint guideId, AbstractPanel.CloseDelegate closeDelegate = null)
	{
		// openStackedGuide depends on the null return here to tell a guide that could not open;
		// without a GuidePanel component the object is still returned and counts as opened.
		GameObject go = addPanel("GuidePanel", out GuidePanel panel);
		if (panel != null) {
			// closeDelegate reaches the panel; for stacked guides it is the wrapper that opens the
			// next guide.
			panel.Initialize(guideId, closeDelegate);
		}
		return go;
	}

	// 銃士ランキング
	public GameObject AddGunnerRankingPanel(GunnerRankingPanel.Mode mode)
	{
		GameObject go = addPanel("GunnerRankingPanel", out GunnerRankingPanel panel);
		if (panel != null) {
			panel.Initialize(mode);
		}
		return go;
	}

	// 銃士組合メニュー
	public GameObject AddGunnersMenuPanel()
	{
		GameObject go = addPanel("GunnersMenuPanel", out GunnersMenuPanel panel);
		if (panel != null) {
			panel.Initialize();
		}
		return go;
	}

	// 歴史一覧
	public GameObject AddHistoryListPanel(AbstractPanel.CloseDelegate closeDelegate = null)
	{
		GameObject go = addPanel("HistoryListPanel", out HistoryListPanel panel);
		if (panel != null) {
			panel.Initialize(closeDelegate);
		}
		return go;
	}

	// 歴史ログ
	public GameObject AddHistoryLogPanel(AbstractPanel.CloseDelegate closeDelegate = null)
	{
		GameObject go = addPanel("HistoryLogPanel", out HistoryLogPanel panel);
		if (panel != null) {
			panel.Initialize(closeDelegate);
		}
		return go;
	}

	// 家一覧
	public GameObject AddHouseListPanel(DoorPlatePanel parentPanel)
	{
		GameObject go = addPanel("HouseListPanel", out HouseListPanel panel);
		if (panel != null) {
			panel.Initialize(parentPanel);
		}
		return go;
	}

	// 家の住人一覧
	public GameObject AddHouseMemberListPanel(ZoneDoorPlate doorPlate, int index = 0, AbstractPanel.CloseDelegate closeDelegate = null)
	{
		// index defaults to 0.
		GameObject go = addPanel("HouseMemberListPanel", out HouseMemberListPanel panel);
		if (panel != null) {
			panel.Initialize(doorPlate, index, closeDelegate);
		}
		return go;
	}

	// 新居の選択
	public GameObject AddHouseSelectListPanel(List<AreaName> newHouses, HouseSelectListPanel.FinishDelegate finishDelegate, string message, HumanData me, HumanData partner = null)
	{
		// partner defaults to null; me is required.
		GameObject go = addPanel("HouseSelectListPanel", out HouseSelectListPanel panel);
		if (panel != null) {
			panel.Initialize(newHouses, finishDelegate, message, me, partner);
		}
		return go;
	}

	// 孵化器
	public GameObject AddIncubatorPanel()
	{
		GameObject go = addPanel("IncubatorPanel", out IncubatorPanel panel);
		if (panel != null) {
			panel.Initialize();
		}
		return go;
	}

	// お知らせメニュー
	public GameObject AddInfoMenuPanel()
	{
		GameObject go = addPanel("InfoMenuPanel", out InfoMenuPanel panel);
		if (panel != null) {
			panel.Initialize();
		}
		return go;
	}

	// バッグ
	public GameObject AddItemBagPanel()
	{
		GameObject go = addPanel("ItemBagPanel", out ItemBagPanel panel);
		if (panel != null) {
			panel.Initialize();
		}
		return go;
	}

	// 納品の確認
	public GameObject AddItemDeliveryConfirmPanel(ItemData item, float magnitude, int selectMax, int now, int totalMax, ItemDeliveryConfirmPanel.DeliveryDelegate deliveryDelegate)
	{
		GameObject go = addPanel("ItemDeliveryConfirmPanel", out ItemDeliveryConfirmPanel panel);
		if (panel != null) {
			// The same magnitude and total limit as the number input are passed, together with the
			// selection maximum.
			panel.Initialize(item, magnitude, selectMax, now, totalMax, deliveryDelegate);
		}
		return go;
	}

	// 納品アイテム一覧
	public GameObject AddItemDeliveryListPanel(ItemPointType pointType, ItemDeliveryListPanel.DeliveryDelegate deliveryDelegate)
	{
		GameObject go = addPanel("ItemDeliveryListPanel", out ItemDeliveryListPanel panel);
		if (panel != null) {
			panel.Initialize(pointType, deliveryDelegate);
		}
		return go;
	}

	// アイテムの詳細
	public GameObject AddItemDetailsPanel(uint articleId, ArticleType articleType, int count, string title, AbstractPanel.CloseDelegate closeDelegate = null, System.Action okDelegate = null)
	{
		GameObject go = addPanel("ItemDetailsPanel", out ItemDetailsPanel panel);
		if (panel != null) {
			// okDelegate is a plain System.Action, separate from closeDelegate.
			panel.Initialize(articleId, articleType, count, title, closeDelegate, okDelegate);
		}
		return go;
	}

	// アイテム図鑑
	public GameObject AddItemDictionaryPanel()
	{
		GameObject go = addPanel("ItemDictionaryPanel", out ItemDictionaryPanel panel);
		if (panel != null) {
			panel.Initialize();
		}
		return go;
	}

	// 合成の確認
	public GameObject AddItemFusionConfirmPanel(MasterItemFusion itemFusion, ItemFusionConfirmPanel.FusionDelegate fusionDelegate, FusionPlace place, bool isReadOnly)
	{
		GameObject go = addPanel("ItemFusionConfirmPanel", out ItemFusionConfirmPanel panel);
		if (panel != null) {
			// isReadOnly is passed to the panel together with the place.
			panel.Initialize(itemFusion, fusionDelegate, place, isReadOnly);
		}
		return go;
	}

	// 合成一覧
	public GameObject AddItemFusionListPanel(FusionPlace place, bool isReadOnly)
	{
		GameObject go = addPanel("ItemFusionListPanel", out ItemFusionListPanel panel);
		if (panel != null) {
			panel.Initialize(place, isReadOnly);
		}
		return go;
	}

	// アイテム選択
	public GameObject AddItemSelectListPanel(FilterChangeMode filterMode, Predicate<ItemData> match, ItemSelectListPanel.UseDelegate useDelegate, bool isConfirm = true, string title = null, string message = null, uint shopNo = 0U, AbstractPanel.CloseDelegate closeDelegate = null)
	{
		GameObject go = addPanel("ItemSelectListPanel", out ItemSelectListPanel panel);
		if (panel != null) {
			// isConfirm defaults to true and shopNo to 0; the predicate decides which items are
			// listed.
			panel.Initialize(filterMode, match, useDelegate, isConfirm, title, message, shopNo, closeDelegate);
		}
		return go;
	}

	// アイテム使用の確認
	public GameObject AddItemUseConfirmPanel(ItemData item, ItemUseConfirmPanel.UseDelegate useDelegate, string warning = null, string useButtonText = null, string backButtonText = null, AbstractPanel.CloseDelegate closeDelegate = null, string message = null)
	{
		GameObject go = addPanel("ItemUseConfirmPanel", out ItemUseConfirmPanel panel);
		if (panel != null) {
			// AddGoMeetConfirmPanel goes through here as well; every optional text may be null.
			panel.Initialize(item, useDelegate, warning, useButtonText, backButtonText, closeDelegate, message);
		}
		return go;
	}

	// 王国ランキング
	public GameObject AddKingdomRankingPanel(KingdomRankingPanel.Tab tab)
	{
		GameObject go = addPanel("KingdomRankingPanel", out KingdomRankingPanel panel);
		if (panel != null) {
			panel.Initialize(tab);
		}
		return go;
	}

	// 騎士団メニュー
	public GameObject AddKnightsMenuPanel()
	{
		GameObject go = addPanel("KnightsMenuPanel", out KnightsMenuPanel panel);
		if (panel != null) {
			panel.Initialize();
		}
		return go;
	}

	// リーグ
	public GameObject AddLeaguePanel()
	{
		GameObject go = addPanel("LeaguePanel", out LeaguePanel panel);
		if (panel != null) {
			panel.Initialize();
		}
		return go;
	}

	// 期間限定イベントの移動先一覧
	public GameObject AddLimitedEventAutoMoveListPanel(MasterLimitedEvent limitedEvent)
	{
		GameObject go = addPanel("LimitedEventAutoMoveListPanel", out LimitedEventAutoMoveListPanel panel);
		if (panel != null) {
			panel.Initialize(limitedEvent);
		}
		return go;
	}

	// 期間限定イベントダンジョンのパーティ
	public GameObject AddLimitedEventDungeonPartyPanel()
	{
		GameObject go = addPanel("LimitedEventDungeonPartyPanel", out LimitedEventDungeonPartyPanel panel);
		if (panel != null) {
			panel.Initialize();
		}
		return go;
	}

	// 期間限定イベントの入口
	public GameObject AddLimitedEventPortalPanel(MasterLimitedEvent limitedEvent, LimitedEventPortalPanel.FinishDelegate finishDelegate)
	{
		GameObject go = addPanel("LimitedEventPortalPanel", out LimitedEventPortalPanel panel);
		if (panel != null) {
			panel.Initialize(limitedEvent, finishDelegate);
		}
		return go;
	}

	// 期間限定イベントのランキング
	public GameObject AddLimitedEventRankingListPanel(MasterLimitedEvent limitedEvent)
	{
		GameObject go = addPanel("LimitedEventRankingListPanel", out LimitedEventRankingListPanel panel);
		if (panel != null) {
			panel.Initialize(limitedEvent);
		}
		return go;
	}

	// ログインボーナス
	public GameObject AddLoginBonusPanel(bool isForceEndOfflineAction = false, LoginBonusPanel.FinishedDelegate finishedDelegate = null)
	{
		GameObject go = addPanel("LoginBonusPanel", out LoginBonusPanel panel);
		if (panel != null) {
			// isForceEndOfflineAction defaults to false.
			panel.Initialize(isForceEndOfflineAction, finishedDelegate);
		}
		return go;
	}

	// メールの詳細
	public GameObject AddMailDetailsPanel(MailPanel parentPanel, AbstractPanel.CloseDelegate closeDelegate = null)
	{
		GameObject go = addPanel("MailDetailsPanel", out MailDetailsPanel panel);
		if (panel != null) {
			panel.Initialize(parentPanel, closeDelegate);
		}
		return go;
	}

	// メール作成
	public GameObject AddMailInputPanel(MailPanel parentPanel, string to = null)
	{
		GameObject go = addPanel("MailInputPanel", out MailInputPanel panel);
		if (panel != null) {
			// to may be null for a blank recipient.
			panel.Initialize(parentPanel, to);
		}
		return go;
	}

	// メール
	public GameObject AddMailPanel(AbstractPanel.CloseDelegate closeDelegate = null)
	{
		GameObject go = addPanel("MailPanel", out MailPanel panel);
		if (panel != null) {
			panel.Initialize(closeDelegate);
		}
		return go;
	}

	// 地図
	public GameObject AddMapPanel()
	{
		GameObject go = addPanel("MapPanel", out MapPanel panel);
		if (panel != null) {
			panel.Initialize();
		}
		return go;
	}

	// 結婚後の姓の選択
	public GameObject AddMarriageFamilyNameSelectPanel(HumanData male, HumanData female, MarriageFamilyNameSelectPanel.FinishDelegate finishDelegate)
	{
		GameObject go = addPanel("MarriageFamilyNameSelectPanel", out MarriageFamilyNameSelectPanel panel);
		if (panel != null) {
			// Both partners and the finish callback are passed in that order.
			panel.Initialize(male, female, finishDelegate);
		}
		return go;
	}

	// 試合の準備
	public GameObject AddMatchPreparePanel(AbstractPanel.CloseDelegate closeDelegate = null)
	{
		GameObject go = addPanel("MatchPreparePanel", out MatchPreparePanel panel);
		if (panel != null) {
			panel.Initialize(closeDelegate);
		}
		return go;
	}

	// 移住キャラ一覧
	public GameObject AddMigrantCharacterListPanel()
	{
		GameObject go = addPanel("MigrantCharacterListPanel", out MigrantCharacterListPanel panel);
		if (panel != null) {
			panel.Initialize();
		}
		return go;
	}

	// 移住キャラのプロフィール
	public GameObject AddMigrantCharacterProfilePanel(MigrantData md, MigrantData.MigrantCharacter mc, MigrantCharacterProfilePanel.Modes mode, MigrantCharacterProfilePanel.FinishedDelegate finishedDelegate = null)
	{
		GameObject go = addPanel("MigrantCharacterProfilePanel", out MigrantCharacterProfilePanel panel);
		if (panel != null) {
			panel.Initialize(md, mc, mode, finishedDelegate);
		}
		return go;
	}

	// 移住パスワード入力
	public GameObject AddMigrantPasswordInputPanel()
	{
		GameObject go = addPanel("MigrantPasswordInputPanel", out MigrantPasswordInputPanel panel);
		if (panel != null) {
			panel.Initialize();
		}
		return go;
	}

	// 移住パスワード発行の確認
	public GameObject AddMigrantPasswordIssueConfirmPanel(MigrantData md, MigrantData.MigrantCharacter mc, MigrantPasswordIssueConfirmPanel.FinishedDelegate finishedDelegate, AbstractPanel.CloseDelegate closeDelegate = null)
	{
		GameObject go = addPanel("MigrantPasswordIssueConfirmPanel", out MigrantPasswordIssueConfirmPanel panel);
		if (panel != null) {
			panel.Initialize(md, mc, finishedDelegate, closeDelegate);
		}
		return go;
	}

	// 移住パスワード発行一覧
	public GameObject AddMigrantPasswordIssueListPanel()
	{
		GameObject go = addPanel("MigrantPasswordIssueListPanel", out MigrantPasswordIssueListPanel panel);
		if (panel != null) {
			panel.Initialize();
		}
		return go;
	}

	// ミッションの詳細
	public GameObject AddMissionDetailsPanel(QuestData.Current quest, bool giveupButtonEnable, MissionDetailsPanel.ReportDelegate reportDelegate = null, MissionDetailsPanel.AutoMoveDelegate autoMoveDelegate = null, AbstractPanel.CloseDelegate closeDelegate = null, bool notOrder = false)
	{
		GameObject go = addPanel("MissionDetailsPanel", out MissionDetailsPanel panel);
		if (panel != null) {
			// notOrder defaults to false, and both optional delegates may be null.
			panel.Initialize(quest, giveupButtonEnable, reportDelegate, autoMoveDelegate, closeDelegate, notOrder);
		}
		return go;
	}

	// ミッション一覧
	public GameObject AddMissionListPanel(AbstractPanel.CloseDelegate closeDelegate)
	{
		GameObject go = addPanel("MissionListPanel", out MissionListPanel panel);
		if (panel != null) {
			panel.Initialize(closeDelegate);
		}
		return go;
	}

	// ミッション報告
	public GameObject AddMissionReportPanel(QuestData.Current quest, AbstractPanel.CloseDelegate closeDelegate)
	{
		GameObject go = addPanel("MissionReportPanel", out MissionReportPanel panel);
		if (panel != null) {
			panel.Initialize(quest, closeDelegate);
		}
		return go;
	}

	// 名前入力
	public GameObject AddNameInputPanel(NameInputPanel.Modes mode, string defaultName, string message, string title, NameInputPanel.FinishedDelegate finishedDelegate, AbstractPanel.CloseDelegate closeDelegate = null)
	{
		GameObject go = addPanel("NameInputPanel", out NameInputPanel panel);
		if (panel != null) {
			// Mode, default name, message and title are all passed through unchanged.
			panel.Initialize(mode, defaultName, message, title, finishedDelegate, closeDelegate);
		}
		return go;
	}

	// ニックネーム設定
	public GameObject AddNicknameSettingPanel()
	{
		GameObject go = addPanel("NicknameSettingPanel", out NicknameSettingPanel panel);
		if (panel != null) {
			panel.Initialize();
		}
		return go;
	}

	// お知らせの詳細
	public GameObject AddNoticeDetailsPanel(string title, string message, AbstractPanel.CloseDelegate closeDelegate = null)
	{
		GameObject go = addPanel("NoticeDetailsPanel", out NoticeDetailsPanel panel);
		if (panel != null) {
			panel.Initialize(title, message, closeDelegate);
		}
		return go;
	}

	// お知らせ
	public GameObject AddNoticeInfoPanel(MasterLocalNotice notice, AbstractPanel.CloseDelegate closeDelegate = null)
	{
		GameObject go = addPanel("NoticeInfoPanel", out NoticeInfoPanel panel);
		if (panel != null) {
			// AddShopGuidePanel uses this with a null close callback.
			panel.Initialize(notice, closeDelegate);
		}
		return go;
	}

	// オフライン行動の確認
	public GameObject AddOfflineActionConfirmPanel(OfflineData.OfflineInfo info, OfflineActionConfirmPanel.DecisionDelegate decisionDelegate)
	{
		GameObject go = addPanel("OfflineActionConfirmPanel", out OfflineActionConfirmPanel panel);
		if (panel != null) {
			// The offline info is passed in together with the decision callback.
			panel.Initialize(info, decisionDelegate);
		}
		return go;
	}

	// 議会
	public GameObject AddParliamentaryPanel()
	{
		GameObject go = addPanel("ParliamentaryPanel", out ParliamentaryPanel panel);
		if (panel != null) {
			panel.Initialize();
		}
		return go;
	}

	// プレイヤーログ
	public GameObject AddPlayerLogPanel(AbstractPanel.CloseDelegate closeDelegate = null)
	{
		GameObject go = addPanel("PlayerLogPanel", out PlayerLogPanel panel);
		if (panel != null) {
			panel.Initialize(closeDelegate);
		}
		return go;
	}

	// 政策の賛否
	public GameObject AddPolicyApprovalOrDisapprovalPanel(PolicyApprovalOrDisapprovalPanel.VoteDelegate voteDelegate, AbstractPanel.CloseDelegate closeDelegate)
	{
		GameObject go = addPanel("PolicyApprovalOrDisapprovalPanel", out PolicyApprovalOrDisapprovalPanel panel);
		if (panel != null) {
			// Both the vote and the close callbacks are required arguments, though either may be
			// null.
			panel.Initialize(voteDelegate, closeDelegate);
		}
		return go;
	}

	// 政策の選択
	public GameObject AddPolicySelectPanel(AbstractPanel.CloseDelegate closeDelegate)
	{
		GameObject go = addPanel("PolicySelectPanel", out PolicySelectPanel panel);
		if (panel != null) {
			panel.Initialize(closeDelegate);
		}
		return go;
	}

	// プレミアム
	public GameObject AddPremiumPanel(PremiumPanel.Mode mode, AbstractPanel.CloseDelegate closeDelegate = null)
	{
		GameObject go = addPanel("PremiumPanel", out PremiumPanel panel);
		if (panel != null) {
			panel.Initialize(mode, closeDelegate);
		}
		return go;
	}

	// プロフィール
	public GameObject AddProfilePanel(AnimalData data, AbstractPanel.CloseDelegate closeDelegate = null, ProfilePanel.FamilyTreeDelegate familyTreeDelegate = null)
	{
		GameObject go = addPanel("ProfilePanel", out ProfilePanel panel);
		if (panel != null) {
			// Both callbacks may be null.
			panel.Initialize(data, closeDelegate, familyTreeDelegate);
		}
		return go;
	}

	// 授業一覧
	public GameObject AddSchoolLessonListPanel()
	{
		GameObject go = addPanel("SchoolLessonListPanel", out SchoolLessonListPanel panel);
		if (panel != null) {
			panel.Initialize();
		}
		return go;
	}

	// 学校メニュー
	public GameObject AddSchoolMenuPanel()
	{
		GameObject go = addPanel("SchoolMenuPanel", out SchoolMenuPanel panel);
		if (panel != null) {
			panel.Initialize();
		}
		return go;
	}

	// 先生一覧
	public GameObject AddSchoolTeacherListPanel()
	{
		GameObject go = addPanel("SchoolTeacherListPanel", out SchoolTeacherListPanel panel);
		if (panel != null) {
			panel.Initialize();
		}
		return go;
	}

	// 種の選択
	public GameObject AddSeedItemListPanel(GardenType type, ItemSelectListPanel.UseDelegate useDelegate)
	{
		GameObject go = addPanel("SeedItemListPanel", out SeedItemListPanel panel);
		if (panel != null) {
			// The garden type and the use callback are passed through.
			panel.Initialize(type, useDelegate);
		}
		return go;
	}

	// シリアルコード入力
	public GameObject AddSerialCodeInputPanel()
	{
		GameObject go = addPanel("SerialCodeInputPanel", out SerialCodeInputPanel panel);
		if (panel != null) {
			panel.Initialize();
		}
		return go;
	}

	// 購入の確認
	public GameObject AddShopBuyConfirmPanel(MasterShop shop, AbstractPanel.CloseDelegate closeDelegate = null, ShopBuyConfirmPanel.BuyDelegate buyDelegate = null)
	{
		GameObject go = addPanel("ShopBuyConfirmPanel", out ShopBuyConfirmPanel panel);
		if (panel != null) {
			// Both callbacks may be null; the argument order differs from the parameter order
			// nowhere.
			panel.Initialize(shop, closeDelegate, buyDelegate);
		}
		return go;
	}

	// 試着つき購入の確認
	public GameObject AddShopBuyPreviewConfirmPanel(MasterShop shop, AbstractPanel.CloseDelegate closeDelegate = null, ShopBuyConfirmPanel.BuyDelegate buyDelegate = null)
	{
		GameObject go = addPanel("ShopBuyPreviewConfirmPanel", out ShopBuyPreviewConfirmPanel panel);
		if (panel != null) {
			// Takes the same arguments as the plain buy confirmation but loads the preview prefab
			// and component.
			panel.Initialize(shop, closeDelegate, buyDelegate);
		}
		return go;
	}

	// ショップメニュー
	public GameObject AddShopMenuPanel()
	{
		GameObject go = addPanel("ShopMenuPanel", out ShopMenuPanel panel);
		if (panel != null) {
			panel.Initialize();
		}
		return go;
	}

	// スキル変更一覧
	public GameObject AddSkillChangeListPanel(SkillChangePanel parentPanel)
	{
		GameObject go = addPanel("SkillChangeListPanel", out SkillChangeListPanel panel);
		if (panel != null) {
			// Takes its parent SkillChangePanel.
			panel.Initialize(parentPanel);
		}
		return go;
	}

	// スキル変更
	public GameObject AddSkillChangePanel(WeaponAttribute attribute)
	{
		GameObject go = addPanel("SkillChangePanel", out SkillChangePanel panel);
		if (panel != null) {
			// The weapon attribute is passed through.
			panel.Initialize(attribute);
		}
		return go;
	}

	// スキル設定
	public GameObject AddSkillSetPanel(AbstractPanel.CloseDelegate closeDelegate = null)
	{
		GameObject go = addPanel("SkillSetPanel", out SkillSetPanel panel);
		if (panel != null) {
			panel.Initialize(closeDelegate);
		}
		return go;
	}

	// スキップアイテム一覧
	public GameObject AddSkipItemListPanel(AbstractPanel.CloseDelegate closeDelegate = null)
	{
		GameObject go = addPanel("SkipItemListPanel", out SkipItemListPanel panel);
		if (panel != null) {
			panel.Initialize(closeDelegate);
		}
		return go;
	}

	// ストライカーズメニュー
	public GameObject AddStrikersMenuPanel()
	{
		GameObject go = addPanel("StrikersMenuPanel", out StrikersMenuPanel panel);
		if (panel != null) {
			panel.Initialize();
		}
		return go;
	}

	// 利用規約
	public GameObject AddTermsOfServicePanel(TermsOfServicePanel.DecisionDelegate decisionDelegate)
	{
		GameObject go = addPanel("TermsOfServicePanel", out TermsOfServicePanel panel);
		if (panel != null) {
			// The decision delegate gets the user's choice on the terms.
			panel.Initialize(decisionDelegate);
		}
		return go;
	}

	// エンディング
	public GameObject AddTheEndPanel(AbstractPanel.CloseDelegate closeDelegate = null)
	{
		GameObject go = addPanel("TheEndPanel", out TheEndPanel panel);
		if (panel != null) {
			// The close callback may be null.
			panel.Initialize(closeDelegate);
		}
		return go;
	}

	// トーナメント
	public GameObject AddTournamentPanel(TournamentPanel.Mode mode)
	{
		GameObject go = addPanel("TournamentPanel", out TournamentPanel panel);
		if (panel != null) {
			panel.Initialize(mode);
		}
		return go;
	}

	// 投票
	public GameObject AddVoteListPanel(List<HumanData> members, VoteListPanel.VoteDelegate voteDelegate, AbstractPanel.CloseDelegate closeDelegate)
	{
		GameObject go = addPanel("VoteListPanel", out VoteListPanel panel);
		if (panel != null) {
			// The member list and both callbacks are passed as given.
			panel.Initialize(members, voteDelegate, closeDelegate);
		}
		return go;
	}

	// ワープ先一覧
	public GameObject AddWarpMoveListPanel(AbstractPanel.CloseDelegate closeDelegate = null)
	{
		GameObject go = addPanel("WarpMoveListPanel", out WarpMoveListPanel panel);
		if (panel != null) {
			panel.Initialize(closeDelegate);
		}
		return go;
	}

	// 武器合成
	public GameObject AddWeaponFusionPanel()
	{
		GameObject go = addPanel("WeaponFusionPanel", out WeaponFusionPanel panel);
		if (panel != null) {
			panel.Initialize();
		}
		return go;
	}

	// 武器リサイクルの確認
	public GameObject AddWeaponRecycleConfirmPanel(WeaponData weapon, MasterItem currency, WeaponRecycleConfirmPanel.DecisionDelegate decisionDelegate)
	{
		GameObject go = addPanel("WeaponRecycleConfirmPanel", out WeaponRecycleConfirmPanel panel);
		if (panel != null) {
			// The currency is a MasterItem record.
			panel.Initialize(weapon, currency, decisionDelegate);
		}
		return go;
	}

	// 武器リサイクル一覧
	public GameObject AddWeaponRecycleListPanel(AbstractPanel.CloseDelegate closeDelegate = null)
	{
		GameObject go = addPanel("WeaponRecycleListPanel", out WeaponRecycleListPanel panel);
		if (panel != null) {
			// The close callback may be null, like most list panels in this class.
			panel.Initialize(closeDelegate);
		}
		return go;
	}
}
