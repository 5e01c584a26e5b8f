/*
 * Base for NGUI panels. initialize offsets child panel depths by the depth Root assigns, groups
 * toggles by panel number, adds a mask collider and switches debug and Japanese-only objects.
 * Update drives an alpha fade that ends in a one-shot callback, and buttons are refused while a
 * fade runs. Close runs the close delegate, removes the panel from Root and destroys it when
 * isDestroy allows. Helpers add common header parts, a loading panel and a profile child panel.
 */
using UnityEngine;
using System.Collections.Generic;

// Panel の初期設定
[RequireComponent(typeof(UIPanel))]
public abstract class AbstractPanel : AbstractWidget
{
	public delegate void CloseDelegate();
	public delegate void FadeFinishDelegate();

	/// <summary>
	/// None is the idle state; FadeOut and FadeIn can start only from None.
	/// </summary>
	public enum FadeType : int {
		None,			// フェードしていない
		FadeOut,		// フェードアウト中
		FadeIn,			// フェードイン中
	}

	// 日本語版で表示する(ゲームを初期化すると反映される)
	public GameObject[] JapaneseObjects;

	// デバッグオブジェクト(ゲームを初期化すると反映される)
	public GameObject[] DebugObjects;

	//----------------------------------------------------------------
	// 共通パーツ
	protected GameObject commonParts;

	// マスクコライダー
	protected GameObject maskCollider;

	// 子パネル
	protected GameObject childPanel;

	//----------------------------------------------------------------
	// フェード中
	private FadeType currentFade = FadeType.None;

	// フェード完了後に行う処理
	protected FadeFinishDelegate fadeOutFinishDelegate;
	protected FadeFinishDelegate fadeInFinishDelegate;

	// フェードの時間
	private float fadeDuration;

	// フェード後の終了までの時間
	private float endDelay;

	//----------------------------------------------------------------
	// 閉じる用のデリゲート
	protected CloseDelegate closeDelegate;

	// パネルを閉じたか
	protected bool isClosed = false;

    // パネルの深さの初期値のバックアップ
    private int baseDepth = -1;

    //----------------------------------------------------------------
    // パネル
    protected UIPanel panel
    {
        get {
            // Looked up with GetComponent on each access; RequireComponent keeps a UIPanel on this
            // object.
            return GetComponent<UIPanel>();
        }
    }

    public UIPanel Panel
    {
        get {
            return panel;
        }
    }

    public bool PanelEnabled
    {
        get {
            return panel.enabled;
        }
        set {
            setPanelEnabled(value);
        }
    }

    /// <summary>
    /// PanelEnabled's setter goes through this virtual method so subclasses can switch extra panels
    /// along with it.
    /// </summary>
    protected virtual void setPanelEnabled(bool enabled)
    {
        panel.enabled = enabled;
    }

    //----------------------------------------------------------------
    // パネル番号(10刻み)
    protected int panelNo
    {
        get {
            // Integer division of the depth offset: a base depth of 30 gives 3, and 35 also gives
            // 3. Before initializeDepth it is 0.
            return IsInitializedDepth ? baseDepth / 10 : 0;
        }
    }

    // パネルで使われている最大の Depth
    public int MaxDepth
    {
        get {
            // Starts from 0, so negative depths never win. GetComponentsInChildren without the
            // flag skips inactive panels and includes this one.
            int max = 0;
            UIPanel[] panels = GetComponentsInChildren<UIPanel>();
            foreach (UIPanel panel in panels) {
                if (max < panel.depth) {
                    max = panel.depth;
                }
            }
            return max;
        }
    }

    //----------------------------------------------------------------
    // フェード処理
    private void Update()
    {
        updateFade();
    }

    //----------------------------------------------------------------
	protected virtual void initialize()
	{
		// Depth comes first because initializeToggle uses panelNo, which stays 0 until baseDepth
		// is set.
		initializeDepth();
		// パネルのトグル
		initializeToggle();
		// パネルのマスクコライダー
		addMaskCollider();
		if (DebugObjects != null) {
			// Debug objects show only when a GameSystem instance exists and reports debug mode.
			bool isDebugMode = GameSystem.Instance != null && GameSystem.Instance.IsDebugMode;
			foreach (GameObject obj in DebugObjects) {
				if (obj != null) {
					obj.SetActive(isDebugMode);
				}
			}
		}

		if (JapaneseObjects != null) {
			bool isActive = LanguageSettings.IsJapanese;
			foreach (GameObject obj in JapaneseObjects) {
				if (obj != null) {
					obj.SetActive(isActive);
				}
			}
		}
    }

	//----------------------------------------------------------------
	// パネルのマスクコライダー
	protected virtual void addMaskCollider()
	{
		addMaskColliderWhite();
	}

    //----------------------------------------------------------------
    // パネルの深さの初期値
    public int BaseDepth
    {
        get {
            return baseDepth;
        }
    }

    // パネルの初期化が完了してるか
    public bool IsInitializedDepth
    {
        get {
            return (baseDepth == -1) ? false : true;
        }
        set {
            // True stores 0 without offsetting any depth. False stores -1, so the next
            // initializeDepth fetches a base depth again and adds it on top of the current depths.
            baseDepth = value ? 0 : -1;
        }
    }

    // パネルの深さを初期化
    protected void initializeDepth()
    {
        if (!IsInitializedDepth) {
            // パネルの設定深度からパネルの深さ取得(単一でしかつかわれない用)
            baseDepth = Root.GetBaseDepth(this);
            // Inactive child panels are included so they get the offset too. Example: a base depth
            // of 20 turns a child depth of 3 into 23.
            UIPanel[] panels = GetComponentsInChildren<UIPanel>(true);
            foreach (UIPanel panel in panels) {
                panel.depth += baseDepth;
            }
        }
    }


    
	//----------------------------------------------------------------
	// 共通パーツの追加
	protected void addCommonParts(string title = null, bool enableBackGround = true, bool enableFooter = true)
	{
		// Parts are created only while commonParts is null, and only then are the removal flags
		// used. Later calls just set the title, even a null one.
		if (commonParts == null) {
            GameObject prefab = ResourceLoad.Widget("CommonParts");
			if (prefab != null) {
				prefab.transform.parent = this.gameObject.transform;
				prefab.transform.localScale = Vector3.one;
				commonParts = prefab;

				// 必要ないパーツを削除
				if (title != null) {
					setHeaderTitle(title);
				}
				else {
					// A null title removes the header rather than leaving it empty.
					Transform headerObj  = UnityUtility.FindChild(commonParts.transform, "Header", false);
					if (headerObj != null) {
						GameObject.Destroy(headerObj.gameObject);
					}
				}

				if (!enableBackGround) {
					Transform backGroundObj = UnityUtility.FindChild(commonParts.transform, "BackGround", false);
					if (backGroundObj != null) {
						GameObject.Destroy(backGroundObj.gameObject);
					}
				}

				if (!enableFooter) {
					Transform footerObj = UnityUtility.FindChild(commonParts.transform, "Footer", false);
					if (footerObj != null) {
						GameObject.Destroy(footerObj.gameObject);
					}
				}
			}
		}
		else {
			setHeaderTitle(title);
		}
	}

	//----------------------------------------------------------------
	// ヘッダーのタイトル設定
	protected void setHeaderTitle(string title)
	{
		if (commonParts != null) {
			Transform titleLabelObj = UnityUtility.FindChild(commonParts.transform, "TitleLabel", false);
			UILabel titleLabel = titleLabelObj != null ? titleLabelObj.GetComponent<UILabel>() : null;
			if (titleLabel != null) {
				titleLabel.text = title;
			}
		}
	}

	//----------------------------------------------------------------
	// マスクコライダーを追加
	protected void addMaskCollider(Color color, EventDelegate.Callback onClick = null)
	{
		// Does nothing while maskCollider is set. An existing child named MaskCollider is adopted
		// as it is, without the color or the click handler.
		if (maskCollider == null) {
			Transform maskColliderTransform = transform.Find("MaskCollider");
			if (maskColliderTransform != null) {
				maskCollider = maskColliderTransform.gameObject;
				return;
			}
            GameObject prefab = ResourceLoad.Widget("MaskCollider");
			if (prefab != null) {
				prefab.transform.parent = this.gameObject.transform;
				prefab.transform.localScale = Vector3.one;
			
				// 色と透明度[%]
				NGUIUtility.UIButtonChangeColor(prefab, color, true);

				// ボタンの処理追加
				if (onClick != null) {
					UIButton button = prefab.GetComponent<UIButton>();
					if (button != null) {
						// The handler joins the button's onClick list, so clicks on the mask call
						// it.
						EventDelegate.Add(button.onClick, onClick);
					}
				}
				maskCollider = prefab;
			}
		}
	}

	//----------------------------------------------------------------
	// 不透明の黒
	protected void addMaskColliderBlack(EventDelegate.Callback onClick = null)
	{
		addMaskCollider(UnityUtility.MakeColor(0, 0, 0, 127), onClick);
	}

	// 不透明の白
	protected void addMaskColliderWhite(EventDelegate.Callback onClick = null)
	{
		addMaskCollider(UnityUtility.MakeColor(255, 255, 255, 167), onClick);
	}

	// 完全に透明
	protected void addMaskColliderClear(EventDelegate.Callback onClick = null)
	{
		addMaskCollider(UnityUtility.MakeColor(0, 0, 0, 1), onClick);
	}

	//----------------------------------------------------------------
	// マスクコライダーの削除
	public void RemoveMaskCollider()
	{
		if (maskCollider != null) {
			// Nulling the field lets a later addMaskCollider create a new mask.
			Destroy(maskCollider);
			maskCollider = null;
		}
	}

	//----------------------------------------------------------------
	// マスクコライダーの色を取得
	public Color GetMaskColliderColor()
	{
		if (maskCollider != null) {
			UIButton button = maskCollider.GetComponent<UIButton>();
			if (button != null) {
				return button.defaultColor;
			}
		}
		// Color.clear is returned when there is no mask or it has no UIButton.
		return Color.clear;
	}

	// マスクコライダーの色を設定
	public void SetMaskColliderColor(Color color)
	{
		if (maskCollider != null) {
			// 色と透明度[%]
			NGUIUtility.UIButtonChangeColor(maskCollider, color, true);
		}
	}

	// マスクコライダーのオン・オフ
	public void SetMaskColliderEnabled(bool enabled)
	{
		if (maskCollider != null && maskCollider.GetComponent<Collider>() != null) {
			maskCollider.GetComponent<Collider>().enabled = enabled;
		}
	}


	public bool isMaskColliderEnabled
	{
		get {
			// False when the mask or its collider is missing.
			return maskCollider != null && maskCollider.GetComponent<Collider>() != null && maskCollider.GetComponent<Collider>().enabled;
		}
	}

	//----------------------------------------------------------------
	// 子パネル
	public GameObject ChildPanel {
		get {
			return childPanel;
		}
		set {
			// Goes through the virtual setChildPanel so subclasses can react to every change.
			setChildPanel(value);
		}
	}

	protected virtual void setChildPanel(GameObject panel)
	{
		childPanel = panel;
	}

	//----------------------------------------------------------------
	// 動物のプロファイルパネルを開く
	protected void openProfilePanel(AnimalData data)
	{
		// 三毛にラピを編成してインターン採用風に思ったら、
		// ラピの詳細ボタンが反応しなかった不具合(子パネルを選択してプロファイルパネルを開いていなかった)
		if (data != null && ChildPanel == null) {
			// Only one profile panel opens at a time. profilePanelClosed is passed as its close
			// callback and clears ChildPanel so another can open.
			ChildPanel = Root.AddProfilePanel(data, profilePanelClosed, null);
		}
	}
	
	protected virtual void profilePanelClosed()
	{
		ChildPanel = null;
	}

	//----------------------------------------------------------------
	// ロード中パネルが出ているか
	protected bool isNowLoading
	{
		get {
			return Root.IsNowLoadingPanel;
		}
	}

	// ロード中パネルを出す
	protected void addNowLoadingPanel(Color color, Vector3 iconPosition)
	{
		Root.AddNowLoadingPanel(color, iconPosition);
		// Showing the panel here turns AutoNowLoading off, and removeNowLoadingPanel turns it back
		// on.
		Root.AutoNowLoading = false;
	}
	
	protected void addNowLoadingPanel()
	{
		Root.AddNowLoadingPanel();
		Root.AutoNowLoading = false;
	}

	public void removeNowLoadingPanel()
	{
		Root.RemoveNowLoadingPanel();
		Root.AutoNowLoading = true;
	}

	//----------------------------------------------------------------
	// フェード
	//----------------------------------------------------------------

	// フェード中
	public FadeType CurrentFade
	{
		get {
			return currentFade;
		}
	}

	public bool IsFade
	{
		get {
			return currentFade != FadeType.None;
		}
	}

	// フェードの更新(アニメーションを使用していないパネル用)
	protected void updateFade()
	{
        if (currentFade != FadeType.None) {
            switch (currentFade) {
                case FadeType.FadeOut:
                    // Alpha moves by deltaTime/duration each frame, so a 0.5 s fade at 60 fps
                    // changes about 0.033 per frame and takes about 30 frames. From the frame
                    // alpha reaches its bound, endDelay counts down before fadeFinished runs.
                    panel.alpha -= Time.deltaTime * (1f / fadeDuration);
                    if (panel.alpha <= 0f) {
                        panel.alpha = 0f;
                        if (endDelay > 0f) {
                            endDelay -= Time.deltaTime;
                        }
                        if (endDelay <= 0f) {
                            fadeFinished();
                        }
                    }
                    break;

                case FadeType.FadeIn:
                    panel.alpha += Time.deltaTime * (1f / fadeDuration);
                    if (panel.alpha >= 1f) {
                        panel.alpha = 1f;
                        if (endDelay > 0f) {
                            endDelay -= Time.deltaTime;
                        }
                        if (endDelay <= 0f) {
                            fadeFinished();
                        }
                    }
                    break;
            }
        }
	}

	public void FadeOut(FadeFinishDelegate fadeOutFinishDelegate, float duration, float endDelay = 0f)
	{
		// A new fade starts only when none is running and duration is positive, which also keeps
		// updateFade from dividing by zero. Otherwise the call is ignored and its callback never
		// runs.
		if (currentFade == FadeType.None && duration > 0f) {
			panel.alpha = 1f;
			this.fadeDuration = duration;
			this.endDelay = endDelay;
			currentFade = FadeType.FadeOut;
			this.fadeOutFinishDelegate = fadeOutFinishDelegate;
		}
	}

	public void FadeIn(FadeFinishDelegate fadeInFinishDelegate, float duration, float endDelay = 0f)
	{
		if (currentFade == FadeType.None && duration > 0f) {
			panel.alpha = 0f;
			this.fadeDuration = duration;
			this.endDelay = endDelay;
			currentFade = FadeType.FadeIn;
			this.fadeInFinishDelegate = fadeInFinishDelegate;
		}
	}

	private void fadeFinished()
	{
		FadeType fade = currentFade;
		// State is reset before the callback so that the callback can start a new fade.
		currentFade = FadeType.None;
		endDelay = 0f;
        switch (fade) {
            case FadeType.FadeOut:
                if (fadeOutFinishDelegate != null) {
                    FadeFinishDelegate outCallback = fadeOutFinishDelegate;
                    // The delegate is cleared before the call, so a delegate set by a new fade from
                    // inside the callback is kept.
                    fadeOutFinishDelegate = null;
                    outCallback();
                }
                break;

            case FadeType.FadeIn:
                if (fadeInFinishDelegate != null) {
                    FadeFinishDelegate inCallback = fadeInFinishDelegate;
                    fadeInFinishDelegate = null;
                    inCallback();
                }
                break;
        }
	}
	
	// フェードの値だけのOFF(コールバックしない)
	public void ResetFade()
	{
		// Alpha is left where it is, so the panel keeps its partly faded value.
		currentFade = FadeType.None;
		endDelay = 0f;
		fadeOutFinishDelegate = null;
		fadeInFinishDelegate = null;
	}


	//----------------------------------------------------------------
	public CloseDelegate CloseDelegateRef {
		get {
			return closeDelegate;
		}
	}

	// 閉じたときにオブジェクトを破棄するか
	protected virtual bool isDestroy
	{
		get {
			// Returning false keeps the object alive after Close, though it is still removed from
			// Root.
			return true;
		}
	}

	// 閉じたときのコールバック
	public void SetCloseDelegate(CloseDelegate closeDelegate)
	{
		// Replaces any earlier delegate; only one close callback is kept.
		this.closeDelegate = closeDelegate;
	}

    // 戻る
    public virtual void Close()
    {
        // isClosed makes later calls do nothing. The close delegate runs before Root.RemovePanel
        // and is dropped after one use.
        if (!isClosed) {
            if (closeDelegate != null) {
                closeDelegate();
				closeDelegate = null;
            }
            Root.RemovePanel(this.gameObject);
            isClosed = true;
            if (isDestroy) {
                GameObject.Destroy(this.gameObject);
            }
        }
    }

    // 全部戻る
    public void CloseAll()
    {
        List<AbstractPanel> panels = Root.FindPanels<AbstractPanel>();
        // Walks from the last panel down to index 1, so the first panel in Root's list stays open:
        // with four panels, 3, 2 and 1 are closed.
        for (int i = panels.Count - 1; i > 0; i--) {
            AbstractPanel panel = panels[i];
            if (panel != null) {
                panel.Close();
            }
        }
    }

    // 戻るボタンを押したら
    public virtual void CloseButtonClick()
    {
        // The cancel sound plays even when Close then does nothing.
        playSE("se_cancel");
        Close();
    }
    

    //----------------------------------------------------------------
    // パネルのトグル
    private ToggleController _toggleController;
    protected ToggleController toggleController
    {
        get {
            if (_toggleController == null) {
                // Cached after the first successful lookup; a null result is looked up again next
                // time.
                _toggleController = GetComponent<ToggleController>();
            }
            return _toggleController;
        }
    }

    // 各トグルパーツのオン・オフがほかのパネルのオン・オフに影響をしないようにするための関数(純粋に全パネル分呼んでるためパネルが大きくなるとそれに引っ張られて重くなる！)
    protected void initializeToggle()
    {
        if (toggleController != null) {
            foreach (UIToggle toggle in toggleController.Toggles) {
                if (toggle != null) {
                    // The group is the panel number, so toggles in panels whose base depths share
                    // the same tens form one group. Before depth setup every panel would use group
                    // 0.
                    toggle.group = panelNo;
                }
            }
        }
    }

	//----------------------------------------------------------------
	// ボタン操作の有効・無効
	protected override bool isEnableButtons {
		get {
			// Buttons are refused while any fade runs, in addition to the base checks.
			return base.isEnableButtons && !IsFade ? true : false;
		}
	}

	// 操作を受け付けるか
	public bool IsEnableButtons {
		get {
			return isEnableButtons;
		}
	}

    // バーチャルスティック操作を受け付けるか(操作範囲が狭いのでボタンとボタンで動かさないといけない所でスティック操作が反応するのを防ぐ処理を入れる。ナーサリーのケージの配置とか！)
    public bool IsEnableVirtualJoystick
    {
        get {
            // Stick input is accepted only when no fade runs, no mask collider is enabled, no
            // loading panel shows and no child panel is open.
            return (!IsFade && !isMaskColliderEnabled && !isNowLoading && ChildPanel == null) ? true : false;
        }
    }
}
