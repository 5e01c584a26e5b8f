/*
 * Drives the title screen. A tap starts a startup sequence that checks the server, optionally
 * shows a notice, downloads the master data the check marks as needed, preloads asset bundles, and
 * logs in. It then either loads the saved game or sends the player to character creation. Progress
 * is a LoadingState value that Update polls; most steps advance through changeNextState, so the
 * enum's declaration order is the order of the sequence. Request objects are kept in fields until
 * finished, while request callbacks and alert buttons (named by string) move the state on. Failed
 * master, login or user-data loads show an error whose button reloads the title; a failed server
 * check just returns to the idle title.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// タイトルパネル.
/// </summary>
public class TitlePanel : AbstractPanel
{
	/// <summary>
	/// 読込状態.
	/// </summary>
	enum LoadingState
	{
		/// <summary>
		/// アイドル.
		/// </summary>
		[Tooltip("アイドル")]
		None = 0,

		/// <summary>
		/// 通信状態の確認要求中.
		/// </summary>
		[Tooltip("通信状態の確認要求中")]
		CheckRequest,

        /// <summary>
        /// The notice states sit between CheckRequest and MasterRequest, and their position matters
        /// because changeNextState adds one to the current value.
        /// </summary>
        [Tooltip("お知らせ表示設定待ち")]
        ViewNoticeSetup,

        [Tooltip("お知らせ表示待ち")]
        ViewNoticeWait,

        /// <summary>
        /// マスター要求中.
        /// </summary>
        [Tooltip("マスター要求中")]
		MasterRequest,

		/// <summary>
		/// アセットバンドルの事前読込中.
		/// </summary>
		[Tooltip("アセットバンドルの事前読込中")]
		AssetBundlePreLoad,

		/// <summary>
		/// アカウント通信要求中.
		/// </summary>
		[Tooltip("アカウント通信要求中")]
		LoginRequest,

		/// <summary>
		/// 読込終了.
		/// </summary>
		[Tooltip("読込終了")]
		Finished,

		/// <summary>
		/// セーブデータ復旧要求中.
		/// </summary>
		[Tooltip("セーブデータ復旧要求中")]
		ServerLoadRequest,

		/// <summary>
		/// ユーザーデータの読み込み中.
		/// </summary>
		[Tooltip("ユーザーデータの読み込み中")]
		LoadUserData,
	}

	/// <summary>
	/// バージョンテキスト.
	/// </summary>
	public UILabel VersionLabel;

	/// <summary>
	/// 読込状態.
	/// </summary>
	private LoadingState state = LoadingState.None;

	/// <summary>
	/// 項目入力パネルのインスタンス.
	/// </summary>
	private GameObject accountInputPanel = null;

	/// <summary>
	/// ログイン要求インスタンス.
	/// </summary>
	private LoginRequest refLoginRequest;

	/// <summary>
	/// アカウント情報のディクショナリ.
	/// </summary>
	private System.Collections.Generic.Dictionary<string, string> dicAccount = null;

	/// <summary>
	/// 各種マスター要求インスタンス.
	/// </summary>
	private MasterRequest[] masterRequests = new MasterRequest[EnumUtility.Length<Master.Type>()];

	/// <summary>
	/// チェック要求.
	/// </summary>
	private MasterCheckRequest masterCheckRequest = null;

	/// <summary>
	/// リロード要求.
	/// </summary>
	private HttpRequest loadRequest;

	/// <summary>
	/// ゲージスライダー.
	/// </summary>
	public SliderGauge LoadingGauge;

	/// <summary>
	/// ローディング枠のタイトルをするラベル.
	/// </summary>
	public UILabel LoadingTitleLabel;

	/// <summary>
	/// ロード数値テキスト.
	/// </summary>
	public UILabel LoadingValueLabel;

	/// <summary>
	/// 吹き出しテキスト.
	/// </summary>
	public UILabel BaloonLabel;

	/// <summary>
	/// 吹き出しメッセージ.
	/// </summary>
	private static string[] baloonMessages = null;

	/// <summary>
	/// 吹き出しメッセージのタイマー.
	/// </summary>
	private float baloonTimer = 0;

	/// <summary>
	/// 吹き出しメッセージのタイマー.
	/// </summary>
	private const float baloonTimerMax = 30f;

	/// <summary>
	/// タイトル表示用のオブジェクト.
	/// </summary>
	public GameObject TitleObject;

	/// <summary>
	/// ローディング表示用のオブジェクト.
	/// </summary>
	public GameObject LoadingObject;

	/// <summary>
	/// ユーザーデータの読み込みインスタンス.
	/// </summary>
	private LoadUserData loadUserData = null;

	/// <summary>
	/// 端末上のアカウントが未登録か.
	/// </summary>
	private bool isEmytyLocalAccount = false;

	/// <summary>
	/// ゲスト時のログイン待ち回数.
	/// </summary>
	private int leftRetryLogin = 0;

	/// <summary>
	/// ローカルプレイ可能ワーニングを表示したか.
	/// </summary>
	private bool isViewLocalPlayWarning = false;

	/// <summary>
	/// ゲージの設定色.
	/// </summary>
	private UISprite gaugeColor;

    /// <summary>
    /// アカウント入力から来たか.
    /// </summary>
    private bool isAccountInput = false;

    /// <summary>
    /// オプションパネル.
    /// </summary>
    public UIPanel OptionPanel;

    /// <summary>
    /// タイトルルートのキャッシュ.
    /// </summary>
    private TitleRoot titleRoot
	{
		// Null when the owning root is not a TitleRoot; changeState checks for that before setting
		// AutoNowLoading.
		get
		{
			return Root as TitleRoot;
		}
	}
	
	/// <summary>
	/// ランダムな吹き出しメッセージを得る.
	/// </summary>
	private string randombaloonMessage
	{
		get
		{
			// Tips are loaded once and kept in a static array shared by every panel instance. If
			// the resource is missing, the array stays null, loading is tried again on the next
			// read, and null is returned.
			if (baloonMessages == null)
			{
				// The resource name carries the language suffix, so each language reads its own
				// tips file.
				string[] src = ResourceLoad.Textlines("Tips" + LanguageSettings.ResourceFooter);
				if (src != null)
				{
					var tempMesages = new List<string>(src);
					// Blank lines are dropped before line codes are replaced, so the random pick
					// only sees non-empty lines.
					tempMesages.RemoveAll(string.IsNullOrEmpty);
					baloonMessages = tempMesages.ToArray();
					for (int index = 0; index < baloonMessages.Length; index++)
                    {
                        baloonMessages[index] = UnityUtility.ReplaceLineCode(baloonMessages[index]);
                    }
                }
			}
			
			if (baloonMessages != null)
			{
				// Random.Range with integer bounds excludes the upper bound, so with 3 lines the
				// index is 0, 1 or 2.
				int index = UnityEngine.Random.Range(0, baloonMessages.Length);
				return baloonMessages[index];
			}
			
			return null;
		}
	}
	
	/// <summary>
	/// 吹き出しメッセージをランダムで決定する.
	/// </summary>
	private void updateBaloonText()
	{
		setBaloonMessage(randombaloonMessage);
	}
	
	/// <summary>
	/// 吹き出しメッセージを設定.
	/// </summary>
	/// <param name="text"></param>
	private void setBaloonMessage(string text)
	{
		if (BaloonLabel != null)
		{
			// Initialize calls this with null before any loading starts.
			BaloonLabel.text = AbstractWidget.GetKinsokuText(BaloonLabel, text);
		}
	}

    // Use this for initialization
    void Start()
    {
        // Runs once before the first Update. It resets the gem cache, disables the pause panel,
        // warns when not on Wi-Fi, and asks for a cache clear when the save info flags one.
        ValbenixGem.ResetGemCache();

        GameSystem.SetDisablePausePanel();

        if (!HttpSystem.IsWiFi)
        {
            // This OK button has no target object or method name, so no handler on this panel runs
            // when it is pressed.
            Root.AddAlertPanel(AbstractRoot.AlertType.Normal, SystemText.NotWifiWarning.GetText(), new AlertPanel.ButtonParam[1] {
                                new AlertPanel.ButtonParam(SystemText.OK.GetText(), null, null, true, AtlasImage.button_foot_green) });
        }
        if(GameSystem.Instance.SaveDataInfo.IsNeedCacheClear)
        {
            // The prompt's OK button runs startCacheClearButtonClick, which clears the flag and
            // reloads the title.
            this.brokenCache();
        }
    }

	/// <summary>
	/// 初期化処理.
	/// </summary>
	public void Initialize()
	{
		// Called by TitleRoot.AddTitlePanel right after the panel is created; it resets state here
		// so that returning to the title starts from the idle screen.
		UuidPlugin.InitAudioSession();
		initialize();
		
		AbstractController.ResetQuestList();
		ScheduleSystem.ResetTitle();

		if (VersionLabel != null)
		{
			string text = WorldData.AppVersion;
			
			if (!string.IsNullOrEmpty(text))
            {
                // Shows the third space-separated word of the app version: for "a b 1.2.3" the
                // label reads "ver 1.2.3". With fewer than three words the label is left as it is.
                string[] words = text.Split(new char[] { ' ' });
                if (words.Length >= 3)
                {
                    VersionLabel.text = string.Format("ver {0}", words[2]);
                }
            }
		}

		if (LoadingTitleLabel != null)
		{
			LoadingTitleLabel.text = null;
		}
		
		if (LoadingValueLabel != null)
		{
			LoadingValueLabel.text = null;
		}
		
		if (LoadingGauge != null)
		{
			LoadingGauge.gameObject.SetActive(false);
		}

		setBaloonMessage(null);
		// Starting the timer at its maximum makes the first Update after loading begins pick a tip
		// at once, instead of after 30 seconds.
		baloonTimer = baloonTimerMax;

		// キャッシュクリア
		PremiumData.CleanCache();

		// User data and any earlier loader are dropped, and the idle state shows the title object
		// and hides the loading object.
		User.ResetUserData();
		loadUserData = null;
		changeState(LoadingState.None);

		// ギフトでアイテムを受け取る機能、不要になったので、
		// 次回起動時（マスター読み込み時）に、ファイル削除する
		FileSystem.ClearReloadGift();
	}
	
	/// <summary>
	/// マスクコライダーを付ける.
	/// </summary>
	protected override void addMaskCollider()
	{
		// Taps anywhere on the screen mask are routed to ScreenButtonClick.
		addMaskColliderClear(ScreenButtonClick);
	}

	/// <summary>
	/// ローカルプレイの途中断念の処理.
	/// </summary>
	/// <returns></returns>
	private bool disableLocalPlay()
	{
		// Returns true while the network is unreachable, which makes Update, ScreenButtonClick and
		// AccountInputButtonClick do nothing. The alert is shown once; its OK button names
		// closeLocalPlay, and once that resets the flag, the next frame that still finds no
		// network shows the alert again.
		if (!HttpSystem.IsReachable)
		{
			if (!this.isViewLocalPlayWarning)
			{
				this.isViewLocalPlayWarning = true;
				Root.AddAlertPanel(AbstractRoot.AlertType.Normal, SystemText.CommunicationError.GetText(), new AlertPanel.ButtonParam[1] {
				                    new AlertPanel.ButtonParam(SystemText.OK.GetText(), this.gameObject, "closeLocalPlay", true, AtlasImage.button_foot_green) });
			}
			
			return true;
		}

		return false;
	}

	/// <summary>
	/// ローカルプレイのワーニング終了.
	/// </summary>
	private void closeLocalPlay()
	{
		this.isViewLocalPlayWarning = false;
	}

	/// <summary>
	/// 入力を待つために生存し続けるUpdate.
	/// </summary>
	private void Update()
	{
		// While offline the whole state machine pauses, including the polling of pending requests.
		if (this.disableLocalPlay())
		{
			return;
		}
		
		// The tip rotates every 30 seconds while loading, never on the idle title.
		if (this.state != LoadingState.None)
		{
			this.baloonTimer += Time.deltaTime;
			if (this.baloonTimer >= TitlePanel.baloonTimerMax)
			{
				setBaloonMessage(this.randombaloonMessage);
				this.baloonTimer = 0;
			}
		}

        // Each case polls the work started by the previous step. Steps advance here through
        // changeNextState or changeState, or from request callbacks and alert buttons.
        switch (this.state)
        {
            case LoadingState.CheckRequest:
                // A failed check returns to the idle title without an alert, so the player can tap
                // again; success moves on to ViewNoticeSetup.
                if (this.masterCheckRequest != null && this.masterCheckRequest.IsFinished)
                {
                    if (this.masterCheckRequest.IsError)
                    {
                        // リクエストが終わったのにエラー。
                        changeState(LoadingState.None);
                    }
                    else
                    {
                        this.changeNextState();
                    }
                }
                break;
            case LoadingState.ViewNoticeSetup:
                // With a notice, the alert is added once and the state moves to ViewNoticeWait, so
                // it is not added again next frame; the alert's buttons later lead to closeNotice.
                // Without a notice, master requests start immediately.
                if (WorldData.IsNoticeTitle)
                {
                    if(WorldData.IsNoticeDetails)
                    {
                        Root.AddAlertPanel(AbstractRoot.AlertType.Normal, WorldData.NoticeTitle, new AlertPanel.ButtonParam[]
                        {
                            new AlertPanel.ButtonParam(SystemText.OK.GetText(), this.gameObject, "closeNoticeButtonClick", true, AtlasImage.button_foot_green)
                            , new AlertPanel.ButtonParam(SystemText.ButtonDetails.GetText(), this.gameObject, "detailsNoticeButtonClick", true, AtlasImage.button_foot_green)
                        });
                    }
                    else
                    {
                        Root.AddAlertPanel(AbstractRoot.AlertType.Normal, WorldData.NoticeTitle, new AlertPanel.ButtonParam(SystemText.OK.GetText(), this.gameObject, "closeNoticeButtonClick", true, AtlasImage.button_foot_green));
                    }
                    changeNextState();
                }
                else
                {
                    closeNotice();
                }
                break;
            // Stays here until closeNoticeButtonClick runs, or until the details panel calls
            // closeNotice as its callback.
            case LoadingState.ViewNoticeWait:
                // なにもしない.
                break;
            case LoadingState.MasterRequest:
                // Preloading starts only after every master request succeeded, and the state then
                // moves to AssetBundlePreLoad.
                if (this.masterRequestsProc())
                {
                    if (GameSystem.Instance.EnablePreload)
                    {
                        GameSystem.Instance.AssetBundleManager.StartPreLoad();
                    }

                    changeNextState();
                }
                break;
            case LoadingState.AssetBundlePreLoad:
                // With preloading disabled, the login step starts on the first frame in this
                // state.
                if (GameSystem.Instance.EnablePreload)
                {
                    if (this.assetBundlePreLoadProc())
                    {
                        // accountCheck usually changes the state; when it starts nothing, the
                        // state stays here and the call repeats every frame.
                        this.accountCheck();
                    }
                }
                else
                {
                    this.accountCheck();
                }
                break;
            case LoadingState.LoginRequest:
                // The next step is started by the request's callbacks. This branch clears a
                // successful request, or handles its error message.
                if (this.refLoginRequest != null && this.refLoginRequest.IsFinished)
                {
                    if (!this.refLoginRequest.IsError)
                    {
                        this.refLoginRequest = null;
                    }
                    else
                    {
                        string tempErrorMessage = this.refLoginRequest.ErrorMessage;
                        // The message is cut to its first 14 characters, the length of "already
                        // login!", so "already login! x" still matches. That case opens the
                        // account input panel; any other error shows the communication error
                        // alert.
                        if (!string.IsNullOrEmpty(tempErrorMessage) && tempErrorMessage.Length >= 14)
                        {
                            if (tempErrorMessage.Length > 14)
                            {
                                tempErrorMessage = tempErrorMessage.Substring(0, 14);
                            }

                            if (tempErrorMessage == "already login!")
                            {
                                this.refLoginRequest = null;
                                this.openAccountPanel();
                                break;
                            }
                        }

                        this.refLoginRequest = null;
                        this.requestErrorAlert("LoginRequest");
                    }
                }
                break;
            case LoadingState.ServerLoadRequest:
                // Only clears the finished request; what happens next is left to that request's
                // callbacks.
                if (this.loadRequest != null && this.loadRequest.IsFinished)
                {
                    this.loadRequest = null;
                }

                break;
            case LoadingState.LoadUserData:
                if (this.loadUserData != null)
                {
                    // TestLoading is polled every frame. An Error result drops the loader and
                    // shows the alert; a Finished result calls GameStart and drops the loader, so
                    // GameStart runs once.
                    LoadUserData.Result tempResult = loadUserData.TestLoading(true);
                    if (tempResult == LoadUserData.Result.Error)
                    {
                        this.loadUserData = null;
                        this.requestErrorAlert("LoadUserData");
                        break;
                    }
                    if (tempResult == LoadUserData.Result.Finished)
                    {
                        this.loadUserData.GameStart();
                        this.loadUserData = null;
                    }
                }
                break;
        }
    }

    private void closeNotice()
    {
        // The state is set before the requests are built, which also shows and empties the gauge.
        changeState(LoadingState.MasterRequest);

        // Slots are filled in Enum.GetValues order. A null slot means that type needs no load, and
        // masterRequestsProc counts it as already done.
        Array tempValues = Enum.GetValues(typeof(Master.Type));
        for (int index = 0; index < EnumUtility.Length<Master.Type>(); index++)
        {
            Master.Type tempType = (Master.Type)tempValues.GetValue(index);

            // The Sale master is requested only when sales are enabled and the check says it must
            // be loaded.
            if (tempType == Master.Type.Sale)
            {
                if (UserSale.IsEnableSale == false)
                {
                    masterRequests[index] = null;
                }
                else if (this.masterCheckRequest.IsMasterLoad(tempType))
                {
                    masterRequests[index] = new MasterRequest(tempType);
                }
                else
                {
                    masterRequests[index] = null;
                }
            }
            else if (this.masterCheckRequest.IsMasterLoad(tempType))
            {
                masterRequests[index] = new MasterRequest(tempType);
            }
            else
            {
                masterRequests[index] = null;
            }
        }
    }

    private void closeNoticeButtonClick()
    {
        // Uses the cancel sound; detailsNoticeButtonClick instead passes closeNotice to the
        // details panel as its callback.
        playSE("se_cancel");
        closeNotice();
    }

    private void detailsNoticeButtonClick()
    {
        playSE("se_ok");
        Root.AddNoticeDetailsPanel(WorldData.NoticeTitle, WorldData.NoticeDetails, closeNotice);
    }

    /// <summary>
    /// 画面をクリックした時.
    /// </summary>
    public void ScreenButtonClick()
    {
        if (this.disableLocalPlay())
        {
            return;
        }

		// On a first play the terms of service panel is shown and its callback starts the check.
		// Taps during loading only bring the next tip forward.
		if (this.state == LoadingState.None)
		{
			if (FileSystem.IsFirstPlay())
			{
				Root.AddTermsOfServicePanel(this.termsOfServiceDecision);
			}
			else
			{
			    this.startCheckRequest();
			}
			
			playSE("se_ok");
		}
		else
		{
			// 吹き出しテキストをきりかえる時間を進める.
			baloonTimer = baloonTimerMax;
		}
	}

	/// <summary>
	/// 利用規約選択の応答.
	/// </summary>
	private void termsOfServiceDecision()
	{
		this.startCheckRequest();
	}

	/// <summary>
	/// 状態を変更する.
	/// </summary>
	/// <param name="state"></param>
	private void changeState(LoadingState state)
	{
		// Besides storing the state, this keeps the visible objects, device sleep, the root's
		// AutoNowLoading and the gauge in step with it; only the idle state allows sleep and shows
		// the title object.
		this.state = state;
		
		if (state == LoadingState.None)
		{
			if (this.TitleObject != null)
			{
				this.TitleObject.SetActive(true);
			}

			if (this.LoadingObject != null)
            {
                this.LoadingObject.SetActive(false);
            }
        }
		else
		{
			if (this.TitleObject != null)
            {
                this.TitleObject.SetActive(false);
            }

			if (this.LoadingObject != null)
			{
				this.LoadingObject.SetActive(true);
			}
		}

		GameSystem.Instance.SetSleepEnabled(state == LoadingState.None);

		if (this.titleRoot != null)
		{
			// AutoNowLoading is on only on the idle title and after Finished.
			if (state == LoadingState.None || state == LoadingState.Finished)
			{
				this.titleRoot.AutoNowLoading = true;
			}
			else
			{
				this.titleRoot.AutoNowLoading = false;
			}
		}

		// The gauge is hidden during the server check and reset to empty when master download or
		// preloading begins; other states leave it as it was.
		if (state == LoadingState.CheckRequest)
		{
			if (this.LoadingGauge != null)
			{
				this.LoadingGauge.gameObject.SetActive(false);
			}
		}
		else if (state == LoadingState.MasterRequest || state == LoadingState.AssetBundlePreLoad)
		{
			if (this.LoadingGauge != null)
			{
				this.LoadingGauge.gameObject.SetActive(true);
				this.LoadingGauge.Empty(false);
			}
		}
	}
	
	/// <summary>
	/// 状態をひとつ進める.
	/// </summary>
	private void changeNextState()
	{
		// Relies on declaration order: None 0, CheckRequest 1, ViewNoticeSetup 2, ViewNoticeWait
		// 3, MasterRequest 4, AssetBundlePreLoad 5. So CheckRequest moves to ViewNoticeSetup, and
		// MasterRequest to AssetBundlePreLoad. Inserting or reordering members changes these
		// transitions.
		this.changeState((LoadingState)this.state + 1);
	}
	
	/// <summary>
	/// 通信チェックを開始する.
	/// </summary>
	private void startCheckRequest(bool isAccountInput = false)
	{
        // True only from AccountInputButtonClick; accountCheck then opens the account panel
        // instead of logging in with a stored account.
        this.isAccountInput = isAccountInput;

        // HACK: LoadingEffect等、シーンを跨いで残っている可能性のあるものを消去するため.
        WorldData.InitialCleanupWorldData();

        // A new check request replaces any earlier one, and closeNotice later reads it to decide
        // which masters to load.
        this.masterCheckRequest = new MasterCheckRequest();
		changeState(LoadingState.CheckRequest); 
	}

	/// <summary>
	/// マスター要求の進捗を処理する.
	/// </summary>
	/// <returns><c>true</c>, if request in progress was finished, <c>false</c> otherwise.</returns>
	private bool masterRequestsProc()
	{
        // Finished or skipped slots are counted in now and failed ones in erroeCount. Example: 5
        // slots, 3 null, 1 just succeeded and 1 running gives now 4 and no errors, so the gauge
        // shows 4/5 animated and false is returned.
        int now = 0;
        int max = this.masterRequests.Length;
        int erroeCount = 0;
        int errorCode = 0;

        for (int index = 0; index < max; index++)
        {
            if (this.masterRequests[index] != null)
            {
                if (this.masterRequests[index].IsFinished)
                {
                    if (this.masterRequests[index].IsError)
                    {
                        // A failed request is kept in its slot, so it is counted again on every
                        // later call.
                        erroeCount++;
                        errorCode = index;
                    }
                    else
                    {
                        now++;
                        // A successful request is nulled, so later frames count it through the
                        // null branch.
                        this.masterRequests[index] = null;
                    }
                }
            }
            else
            {
                now++;
            }
        }

        // Finished means every slot is done or failed; while any request is still running the
        // method returns false.
        bool isFinished = now + erroeCount == max;

        if (isFinished)
        {
            if (erroeCount > 0)
            {
                // Only the last failing index is reported, the state is reset to None and false
                // is returned to the caller.
                requestErrorAlert(((Master.Type)errorCode).ToString());
                this.changeState(LoadingState.None);
            }
        }
        // Animation is on only while requests are running, so the final value is set without
        // animation.
        this.updateLoadingGauge(now, max, !isFinished);

		return isFinished && erroeCount == 0;
	}

	/// <summary>
	/// ローディングゲージ更新
	/// </summary>
	/// <param name="now">Now.</param>
	/// <param name="max">Max.</param>
	/// <param name="isAnimation">If set to <c>true</c> is animation.</param>
	private void updateLoadingGauge(int now, int max, bool isAnimation)
	{
		if (LoadingGauge != null)
        {
            this.LoadingGauge.SetValue(now, max, isAnimation);

            // When EnumUtility reports an enum error, the gauge's Foreground sprite is looked up,
            // cached in gaugeColor and tinted red.
            if (EnumUtility.IsEnumError)
			{
				if (this.gaugeColor == null)
				{
					var transform = LoadingGauge.gameObject.transform.Find("Foreground");
					if (transform != null)
					{
						this.gaugeColor = transform.GetComponent<UISprite>();
					}
				}

				if (this.gaugeColor != null)
				{
					this.gaugeColor.color = Color.red;
				}
			}
        }

        if (LoadingTitleLabel != null)
		{
			// The title names game data during master download and graphics in any other state.
			SystemText type = (state == LoadingState.MasterRequest) ? SystemText.NowLoadingGameData : SystemText.NowLoadingGraphics;
			LoadingTitleLabel.text = type.GetText();
        }

		if (LoadingValueLabel != null)
        {
            // Shows counts such as 4/5.
            LoadingValueLabel.text = string.Format("{0}/{1}", now, max);
        }
    }
	
	/// <summary>
	/// アセットバンドルの事前読込を処理する.
	/// </summary>
	/// <returns><c>true</c>, if load bundle in progress was finished, <c>false</c> otherwise.</returns>
	private bool assetBundlePreLoadProc()
	{
		AssetBundleManager manager = GameSystem.Instance.AssetBundleManager;
		// The finished flag is read before the gauge update, and the gauge is never animated here.
		bool isFinished = manager.IsPreloadFinished;

		this.updateLoadingGauge(manager.PreLoadedCount, manager.PreLoadTotal, false);

		return isFinished;
	}

	/// <summary>
	/// アカウントチェック.
	/// </summary>
	private void accountCheck()
	{
        // A stored local account takes priority over the guest account; isEmytyLocalAccount
        // records that the guest one was used, and onFinishRecovRequest checks it later. With
        // neither account nothing starts and the state is left unchanged.
        if (isAccountInput)
        {
            openAccountPanel();
        }
        else
        {

            this.dicAccount = WorldData.LoadLocalAccount();

            if (this.dicAccount != null)
            {
                this.isEmytyLocalAccount = false;
                this.startLoginRequest();
            }
            else
            {
                this.dicAccount = WorldData.LoadGuestAccount();
                if (this.dicAccount != null)
                {
                    this.isEmytyLocalAccount = true;
                    this.startLoginRequest();
                }
            } 
        }
 	}

	/// <summary>
	/// ログイン要求を開始する.
	/// </summary>
	/// <returns><c>true</c>, if login request was started, <c>false</c> otherwise.</returns>
	private bool startLoginRequest()
    {
        if (this.dicAccount != null)
        {
            // The success and error callbacks pick the next step, while Update also watches this
            // request for an error message.
            this.refLoginRequest = new LoginRequest(this.dicAccount, this.onSuccessLoginRequest, this.onErrorLoginRequest1);
            changeState(LoadingState.LoginRequest);
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// 通信エラーのアラートを表示する.
	/// </summary>
	/// <param name="message"></param>
	private void requestErrorAlert(string message)
	{
		// The Back button names requestErrorAlertCloseButtonClick, which reloads the title scene
		// to restart the whole sequence.
		Root.AddAlertPanel(AbstractRoot.AlertType.Normal, SystemText.CommunicationError.GetText(), new AlertPanel.ButtonParam(SystemText.Back.GetText(), this.gameObject, "requestErrorAlertCloseButtonClick", true, AtlasImage.button_foot_green), null, true);
	}

	/// <summary>
	/// 通信エラーのアラートで閉じる.
	/// </summary>
	private void requestErrorAlertCloseButtonClick()
	{
		playSE("se_ok");
		this.reloadScene();
	}

	/// <summary>
	/// シーンをリロードさせてバージョンチェックをやり直す.
	/// </summary>
	private void reloadScene()
	{
        GameSystem.Instance.GoTitle();
    }

	/// <summary>
	/// キャッシュ破損の通知.
	/// </summary>
	private void brokenCache()
	{
		playSE("se_ok");
		// A single OK button leads straight to the cache clear, with no cancel option.
		Root.AddAlertPanel(AbstractRoot.AlertType.Normal, SystemText.CacheClearStart.GetText(), new AlertPanel.ButtonParam[1] {
			                    new AlertPanel.ButtonParam(SystemText.OK.GetText(), this.gameObject, "startCacheClearButtonClick", true, AtlasImage.button_foot_green) });
    }

	/// <summary>
	/// キャッシュクリア専用ボタン.
	/// </summary>
	public void CacheClearButtonClick()
	{
		playSE("se_ok");
		Root.AddAlertPanel(AbstractRoot.AlertType.Normal, SystemText.CacheClearConfirm.GetText(), new AlertPanel.ButtonParam[2] {
			                    new AlertPanel.ButtonParam(SystemText.No.GetText(), this.gameObject, "alertCloseButtonClick", true, AtlasImage.button_foot_green),
			                    new AlertPanel.ButtonParam(SystemText.Yes.GetText(), this.gameObject, "startCacheClearButtonClick", true, AtlasImage.button_foot_green) });
	}

	/// <summary>
	/// アセットキャッシュクリア専用ボタン.
	/// </summary>
	public void AssetCacheClearButtonClick()
	{
		playSE("se_ok");
		Root.AddAlertPanel(AbstractRoot.AlertType.Normal, SystemText.AssetCacheClearConfirm.GetText(), new AlertPanel.ButtonParam[2] {
			new AlertPanel.ButtonParam(SystemText.No.GetText(), this.gameObject, "alertCloseButtonClick", true, AtlasImage.button_foot_green),
			new AlertPanel.ButtonParam(SystemText.Yes.GetText(), this.gameObject, "startAssetCacheClearButtonClick", true, AtlasImage.button_foot_green) });
	}

	/// <summary>
	/// キャッシュクリアを実行する.
	/// </summary>
	private void startCacheClearButtonClick()
	{
		playSE("se_ok");
		this.cacheClear();
	}

	/// <summary>
	/// アセットキャッシュクリアを実行する
	/// </summary>
	private void startAssetCacheClearButtonClick()
	{
		playSE("se_ok");
		this.assetCacheClear();
	}

	/// <summary>
	/// キャッシュのクリア.
	/// </summary>
	private void cacheClear(bool isSaveClear = false)
	{
		// The flag is cleared first so that the reloaded title does not prompt again.
		GameSystem.Instance.SaveDataInfo.IsNeedCacheClear = false;

		if(isSaveClear)
		{
			// A save clear deletes every file matching "*"; a cache clear deletes only names
			// starting with f_ or c_.
			GameSystem.Instance.FileManager.DeleteFiles("*");
		}
		else
		{
			GameSystem.Instance.FileManager.DeleteFiles("f_*");
			GameSystem.Instance.FileManager.DeleteFiles("c_*");
		}

		// Masterクリア.
		Master.Initialize();
		// Master data and world caches are reset in memory before the title reloads.
		WorldData.CacheClear();

		reloadScene();
	}

	/// <summary>
	/// アセットキャッシュのクリア.
	/// </summary>
	private void assetCacheClear()
	{
		// Unity's Caching.CleanCache removes the cached AssetBundles; no save files are touched
		// here.
		Caching.CleanCache();

		reloadScene();
	}

	/// <summary>
	/// ローカルセーブデータの初期化.
	/// </summary>
	public void SaveClearButtonClick()
	{
		playSE("se_ok");
		Root.AddAlertPanel(AbstractRoot.AlertType.Normal, SystemText.SaveClearConfirm.GetText(), new AlertPanel.ButtonParam[2] {
					new AlertPanel.ButtonParam(SystemText.No.GetText(), this.gameObject, "alertCloseButtonClick", true, AtlasImage.button_foot_green),
					new AlertPanel.ButtonParam(SystemText.Yes.GetText(), this.gameObject, "startSaveClearButtonClick", true, AtlasImage.button_foot_green) } );
	}

	/// <summary>
	/// セーブクリアを実行する.
	/// </summary>
	private void startSaveClearButtonClick()
	{
		playSE("se_ok");
		this.cacheClear(true);
	}

    /// <summary>
    /// アカウント登録およびログイン試行.
    /// </summary>
    public void AccountInputButtonClick()
    {
        if (this.disableLocalPlay())
        {
            return;
        }
        
        playSE("se_ok");
        // Runs the full check, notice, master and preload sequence, after which accountCheck opens
        // the account panel.
        startCheckRequest(true);
        optionPanelSetActive(false);
    }

    /// <summary>
    /// 初回ログインの場合に表示.
    /// </summary>
    private void openAccountPanel()
    {
        // The null check keeps a second panel from being added. Finished ends the loading display,
        // and Update has no case for it, so polling stops.
        if(this.accountInputPanel == null)
        {
            WorldData.ResetDateGiftCheck();
            this.accountInputPanel = Root.AddAccountInputPanel();        
            changeState(LoadingState.Finished);
        }
    }

    /// <summary>
    /// オプションパネルの表示切替.
    /// </summary>
    private void optionPanelSetActive(bool isActive)
    {
        if (OptionPanel != null)
        {
            OptionPanel.gameObject.SetActive(isActive);
        }
    }

    /// <summary>
    /// オプションパネルオープンボタン.
    /// </summary>
    public void OptionOpenButton()
    {
        playSE("se_ok");
        optionPanelSetActive(true);
    }

    /// <summary>
    /// オプションパネルクローズボタン.
    /// </summary>
    public void OptionCloseButton()
    {
        playSE("se_cancel");
        optionPanelSetActive(false);
    }

    /// <summary>
    /// コンタクト画面を見る.
    /// </summary>
    public void ContactButtonClick()
    {
        WorldData.LoadLocalAccount();
        Root.AddWebPanel(GameSystem.URLType.Contact, null);
        playSE("se_ok");
        optionPanelSetActive(false);
    }

    /// <summary>
    /// ログインリクエストが成功した.
    /// </summary>
    /// <param name="request"></param>
    private void onSuccessLoginRequest(HttpRequest request)
    {
        // With no playable player after login, a recovery request is started and the state stays
        // at LoginRequest; otherwise user data loading begins.
        WorldData.Load();
        if (!HumanData.IsEnablePlayer)
        {
            this.loadRequest = new UserWorldRecovRequest(new HttpRequest.SuccessDelegate(this.onFinishRecovRequest), new HttpRequest.ErrorDelegate(this.onErrorRecovRequest));
        }
        else
        {
            this.loadUserData = new LoadUserData();
            this.changeState(LoadingState.LoadUserData);
        }
	}

	/// <summary>
	/// ログインリクエストがエラーだった.
	/// </summary>
	/// <param name="request"></param>
	private void onErrorLoginRequest1(HttpRequest request)
    {
        // Up to 10 failed logins go back to AssetBundlePreLoad, where the next frame calls
        // accountCheck again (after preloading, if enabled) and starts a new request. The eleventh
        // failure resets the counter and opens the account panel.
        if (this.leftRetryLogin < 10)
        {
            // Masterのインベントリのキー不整合バグ暫定対応のため再読み込み.
            this.leftRetryLogin++;
            this.changeState(LoadingState.AssetBundlePreLoad);
            return;
        }
		
		this.leftRetryLogin = 0;
        openAccountPanel();
    }

    /// <summary>
    /// セーブデータロード成功後の動作.
    /// </summary>
    /// <param name="request"></param>
    private void onFinishRecovRequest(HttpRequest request)
    {
        WorldData.Load();
        
        WorldData.IsLoadSaveDataFromServer = true;

        // If the player is still missing, the old environment is pushed and character creation
        // starts. A stored local account loads the game directly; a guest login asks the player to
        // choose between a new game and loading.
        if (!HumanData.IsEnablePlayer)
        {
            WorldData.PushOldPlayerEnv();
            this.goCharacterCreate();
        }
        else if (!this.isEmytyLocalAccount)
        {
            this.loadGame();
        }
        else
        {
			Root.AddAlertPanel(AbstractRoot.AlertType.Normal, SystemText.LoginFromLocalAccountConfirm.GetText(), new AlertPanel.ButtonParam[2] {
				new AlertPanel.ButtonParam(SystemText.ButtonNewGame.GetText(), this.gameObject, "newGameButtonClick", true, AtlasImage.button_foot_green),
				new AlertPanel.ButtonParam(SystemText.ButtonLoadGame.GetText(), this.gameObject, "loadGameButtonClick", true, AtlasImage.button_foot_green) } );

            this.changeState(LoadingState.Finished);
        }
    }

    /// <summary>
    /// セーブデータロードを試してもダメでした.
    /// </summary>
    /// <param name="request"></param>
    private void onErrorRecovRequest(HttpRequest request)
    {
        // 古いキャラクター無し.
        WorldData.DropOldPlayerEnv();
        WorldData.IsLoadSaveDataFromServer = true;
        this.goCharacterCreate();
    }

    /// <summary>
    /// ニューゲームアラートを受けて.
    /// </summary>
    private void newGameButtonClick()
    {
        playSE("se_ok");
        this.newGame();
    }

	/// <summary>
	/// ロードゲームアラートを受けて.
	/// </summary>
	private void loadGameButtonClick()
    {
        playSE("se_ok");
        this.loadGame();
    }

    /// <summary>
    /// ニューゲームなら.
    /// </summary>
    private void newGame()
    {
		// A new game clears world data and the local save files, and drops the old player
		// environment, before character creation.
		WorldData.InitialCleanupWorldData();

		// ローカルセーブデータをクリア.
		GameSystem.Instance.FileManager.DeleteLocalSaveData(true);

        WorldData.DropOldPlayerEnv();
        this.goCharacterCreate();
    }

    /// <summary>
    /// ロードゲームをするなら.
    /// </summary>
    private void loadGame()
    {
        this.loadUserData = new LoadUserData();
        // Update polls this new loader in the LoadUserData state.
        this.changeState(LoadingState.LoadUserData);
	}

    /// <summary>
    /// キャラクター作成に行く.
    /// </summary>
    private void goCharacterCreate()
    {
		GameSystem.Instance.LoadScene("CharacterCreate", 0.5f);
	}
}
