using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
#if UNITY_5_5_OR_NEWER
using UnityEngine.SceneManagement;
#endif // defined(UNITY_5_5_OR_NEWER)
using Ionic.Zlib;


public class GameSystem : MonoBehaviour
{
	[System.Flags]
	public enum AutoFlags
	{
		None = 0,
		Battle = 1 << 0,
		Explore = 1 << 1,
	}

	public static readonly Vector3 SubspacePosition1 = new Vector3(0, 1000, 1000);
	public static readonly Vector3 SubspacePosition2 = new Vector3(100, 1000, 1000);

	public enum URLType
	{
		None,
		AppDownload,	/// AppStore

		// SNS/WEB URL
		Regal,			/// 個人情報取扱い
		TermsOfService,	/// 利用規約
		ProductionStaff,	/// 制作スタッフ
		Contact,		/// お問い合わせ
		WhatsNew,		/// 新着情報（おしらせ）
		ItemDetails,	/// 入手アイテム詳細
		CostumeGachaInfo,		/// 衣装ガチャ情報（PU）
		FightGachaInfo,			/// 闘士ガチャ情報
		InteriorGachaInfo,		/// 内装ガチャ情報
	};

	public enum HttpErrorCode
	{
		NoError			= 0,

		IsNotReachable		= 9001,

		IlligalGem			= 8012,
		IlligalPvP			= 8022,
		IlligalMigrant		= 8032,

		AssetBundleError	= 7003,

		SkipSaveFailed		= 6004,
		ServerLoadFailed	= 5005,

		BoostSaveFailed		= 4006,
		WeaponSaveFailed	= 3017,
		ItemSaveFailed		= 3027,
		SkillSaveFailed		= 3037,
		RightSaveFailed		= 3047,

		RenameSaveFailed	= 3057,
		DictSaveFailed		= 3067,
		PremiumFailed		= 3077,

		// save data broken
		WorldSaveFailed		= 2018,
		WorldLoadFailed		= 2028,


		NoTrustTime			= 1009,
	};
	private HttpErrorCode isHttpFailed;
	private bool isViewFailed = false;

	#region AutoFlags
	private AutoFlags autoFlag = AutoFlags.None;
	public bool IsAutoBattle {
		get { return ((this.autoFlag & AutoFlags.Battle) != 0); }
	}
	public void SetEnableAutoBattle() {
		this.autoFlag |= AutoFlags.Battle;
	}
	public void SetDisableAutoBattle() {
		this.autoFlag &= ~AutoFlags.Battle;
	}
	public bool IsAutoExplore {
		get { return ((this.autoFlag & AutoFlags.Explore) != 0); }
	}
	public void SetEnableAutoExplore() {
		this.autoFlag |= AutoFlags.Explore;
	}
	public void SetDisableAutoExplore() {
		this.autoFlag &= ~AutoFlags.Explore;
	}
	#endregion

	public FileSystem FileManager;
	public AudioSystem AudioManager;
	public HttpSystem HttpManager;
	public ScheduleSystem ScheduleManager;
	public Unity5Purchase UnityPurchaseManager;
	protected FelloPush		refFelloPushComponent;
	public AssetBundleManager	AssetBundleManager;

	public bool IsDebugMode {
		get { return false; }
	}
	public bool EnablePreload {
		get { return true; }
	}

	public HttpErrorCode IsHttpFailed {
		get {
			if (!HttpSystem.IsReachable) {
				return HttpErrorCode.IsNotReachable;
			}
			return this.isHttpFailed;
		}

		set {
			this.isHttpFailed = value;
		}
	}

    public string MsgAssetBundleFailed { set; get; }

    public static FelloPush GetFelloPush() {
		GameSystem system = GameSystem.Instance;
		if (system != null) {
			if (system.refFelloPushComponent == null) {
				system.refFelloPushComponent = (FelloPush)system.GetComponent("FelloPush");
			}
			return system.refFelloPushComponent;
		}
		return null;
	}

	private TimeSpan diffDateTimeSec;

	/// <summary>
	/// Local time to real time
	/// </summary>
	/// <param name="cur">Local time</param>
	/// <returns>real time</returns>
	public DateTime ConvertRealDate(DateTime cur) {
		return (cur + this.diffDateTimeSec);
	}

	public DateTime GetNowDateTime {
		get {
			DateTime nowDateTime = DateTime.Now;
			nowDateTime += this.diffDateTimeSec;
			return nowDateTime;
		}
	}
	public static string Date2String(DateTime dt) {
		string str = dt.ToString("yyyy-MM-dd HH:mm:ss");
		return str;
	}
	public string NowDateString {
		get {
			return Date2String(this.GetNowDateTime);
		}
	}
	public bool IsDateWithin(string begDate, string endDate) {
		if (!string.IsNullOrEmpty(begDate) && !string.IsNullOrEmpty(endDate)) {
			string now = this.NowDateString;
			if (begDate.CompareTo(now) <= 0 && endDate.CompareTo(now) > 0) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// "1942-10-28 00:10:56"
	/// </summary>
	public static DateTime DateString2Time(string str, DateTime err) {
		if(str != null) {
			string[] items = str.Split(' ');
			if (items != null && items.Length > 0) {
				string[] date = items[0].Split('-');
				if (date == null || date.Length < 3) {
					date = items[0].Split('/');
				}
				if (date != null && date.Length >= 3) {
					int year = int.Parse(date[0]);
					int month = int.Parse(date[1]);
					int day = int.Parse(date[2]);
					int hour = 0;
					int min = 0;
					int sec = 0;
					if (items.Length >= 2) {
						string[] time = items[1].Split(':');
						if (time != null && time.Length >= 3) {
							hour = int.Parse(time[0]);
							min = int.Parse(time[1]);
							sec = int.Parse(time[2]);
						}
					}
					if (year > 0 && month > 0 && day > 0) {
						DateTime retDateTime = new DateTime(year, month, day, hour, min, sec);
						return retDateTime;
					}
				}
			}
		}
		return err;
	}

	public static string ChangeFormatDateStringJST2EST(string org, bool skipTime = false) {
		//日本時間で日時を元にDateTime
		DateTime jstStr = GameSystem.DateString2Time(org, DateTime.MinValue);
		string set_Time;
		if (LanguageSettings.IsJapanese) {
			if (skipTime) {
				set_Time = string.Format(SystemTextExt.GetText(SystemText.DateTimeViewFormatShort),
								jstStr.Year, jstStr.Month, jstStr.Day);
			} else {
				set_Time = string.Format(SystemTextExt.GetText(SystemText.DateTimeViewFormatLong),
								jstStr.Year, jstStr.Month, jstStr.Day, jstStr.Hour, jstStr.Minute);
			}
		} else {
			TimeSpan spendTime = new TimeSpan(0, 14, 0, 0);//14H
			DateTime estTime;
			if (jstStr.Equals(DateTime.MinValue)) {
				estTime = jstStr;
			} else {
				estTime = jstStr - spendTime;
			}
			int estHour = estTime.Hour;
			string estAmPm;
			if (estHour < 12) {
				estAmPm = "AM";
			} else {
				estAmPm = "PM";
				estHour -= 12;
			}

			//表示を調整する
			string estDayStr;
			switch (estTime.Day) {
			case 1:
			case 21:
			case 31:
				estDayStr = "{0}st";
				break;
			case 2:
			case 22:
				estDayStr = "{0}nd";
				break;
			case 3:
			case 23:
				estDayStr = "{0}rd";
				break;
			default:
				estDayStr = "{0}th";
				break;
			}
			string estDay = string.Format(estDayStr, estTime.Day);
			if (skipTime) {
				set_Time = string.Format(SystemTextExt.GetText(SystemText.DateTimeViewFormatShort),
								estTime.Year, strEnglishMonth[estTime.Month - 1], estDay);
			} else {
				set_Time = string.Format(SystemTextExt.GetText(SystemText.DateTimeViewFormatLong),
								estTime.Year, strEnglishMonth[estTime.Month - 1], estDay, estHour, estTime.Minute, estAmPm);
			}
		}
		return set_Time;
	}
	private static string[] strEnglishMonth = {
		"Jan.", "Feb.", "Mar.", "Apr.", "May", "June",
		"July", "Aug.", "Sep.", "Oct.", "Nov.", "Dec.",
	};

	private enum dateResult
	{
		Unknown = 0,
		Trust,
	}
	private dateResult trustTime;
	private bool flagPause;

	public bool IsTrustTime {
		get { return (this.trustTime == dateResult.Trust) ? true : false; }
	}

	public bool IsPause {
		get {
			if (this.flagPause || !IsTrustTime) {
				return true;
			}
			return false;
		}
		set {
			this.flagPause = value;
		}
	}

	public const float DefaultTimeScale = 1f;
	public float TimeScale {
		get { return UnityEngine.Time.timeScale; }
		set {
			if (UnityEngine.Time.timeScale != value) {
				UnityEngine.Time.timeScale = value;
			}
		}
	}

	private int resourceUnloadCount;
	public const int resourceUnloadCountLimit = 100;
	public void IncResourceUnloadCount() {
		resourceUnloadCount++;
	}
	public void ExecResourceUnload() {
		if (resourceUnloadCount >= resourceUnloadCountLimit) {
			ResourceLoad.Unload();
			resourceUnloadCount = 0;
		}
	}

	private static GameSystem instanceSingleton = null;
	public static GameSystem Instance {
		get {
			return GameSystem.instanceSingleton;
		}
	}

	///--- Cheater ---
	public static bool IsCheater {
		get {
			GameSystem system = GameSystem.Instance;
			return (system != null) ? system.SaveDataInfo.IsCheater : false;
		}
		set {
			GameSystem system = GameSystem.Instance;
			if (system != null) {
				system.SaveDataInfo.IsCheater = value;
			}
		}
	}
	///--- Cheater ---

	public enum FadeMode
	{
		None = 0,
		FadeIn,
		FadeOut,
		FadeOutEnd,
	}
	public enum FadeColor
	{
		FadeBlack = 0,
		FadeWhite,
	};
	private AsyncOperation aoAsyncLoader = null;
	private FadeColor fadeColor;
	private Texture2D fadeTexture;
	private Texture2D nowLoadingTexture;
	private Texture2D[] loadingIconTexture;
	private float loadingIconTextureTimer;
	private float fadeAlpha;
	public float FadeAlpha {
		get { return this.fadeAlpha; }
	}
	private bool isFade;
	public bool IsNowFade {
		get { return this.isFade; }
	}
	public bool IsSceneChangeNow {
		get { return this.isLoadingScene; }
	}
	private float initJumpGuardTime {
		get { return 0.3f; }
	}
	private float jumpGuardTimer;
	public bool IsJumpGuard {
		get { return ((this.jumpGuardTimer != 0f) ? true : false); }
	}
	public void CancelJumpGuard() {
		this.jumpGuardTimer = 0f;
	}
	private bool enableAutoRecoverTime;
	private MasterRequest refMasterSkillRequest;
	private LoadUserData loadUserData;
    private bool isRoutedFlag = false;
    private int chkcnt6021 = 0;

    private void Awake()
	{
		UnityUtility.SetEnableRandomAwake();

		if (GameSystem.instanceSingleton == null) {
			GameSystem.instanceSingleton = this;
		}

		if (this != GameSystem.Instance) {
			Destroy(this);
			return;
		}
		DontDestroyOnLoad(this.gameObject);

		this.diffDateTimeSec = TimeSpan.FromSeconds(0);
		this.enableAutoRecoverTime = false;
		this.trustTime = dateResult.Unknown;
		this.flagPause = false;

		this.jumpGuardTimer = 0f;

		fadeTexture = ResourceLoad.Texture("white");
		loadingIconTexture = new Texture2D[8];
		for (int i = 0; i < this.loadingIconTexture.Length; i++) {
			this.loadingIconTexture[i] = ResourceLoad.Texture("icon_loading" + (i + 1).ToString());
		}
		loadingIconTextureTimer = 0f;

		if (this.FileManager == null) {
			this.FileManager = this.gameObject.GetComponent<FileSystem>();
		}
		if (this.AudioManager == null) {
			this.AudioManager	= this.gameObject.GetComponent<AudioSystem>();
		}
		if (this.HttpManager == null) {
			this.HttpManager	= this.gameObject.GetComponent<HttpSystem>();
		}
		if (this.ScheduleManager == null) {
			this.ScheduleManager = this.gameObject.GetComponent<ScheduleSystem>();
		}
		if (this.UnityPurchaseManager == null) {
			this.UnityPurchaseManager = this.gameObject.GetComponent<Unity5Purchase>();
		}
		if (this.AssetBundleManager == null) {
			this.AssetBundleManager = this.gameObject.GetComponent<AssetBundleManager>();
		}

	}

	// Use this for initialization
	private void Start () {
		this.LoadLocalSaveData();

		Master.Initialize();

		this.initializeWebView();
	}
	private void doneBuyGem() {
	}

	// Update is called once per frame
	void Update () {
		if (!this.IsNowFade) {
			if (this.jumpGuardTimer > 0f) {
				// Jump guard.
				this.jumpGuardTimer -= Time.deltaTime;
				if (this.jumpGuardTimer < 0f) {
					this.jumpGuardTimer = 0f;
					if (WorldData.IsPauseWorld) {
						if (!(WorldData.IsDailyAngel ||
							  WorldData.IsLoginBonus ||
							  WorldData.IsGuideView ||
							  WorldData.IsEventPause)) {
							WorldData.ResumeAllAnimals();
						}
					}
				}
			} else if (this.HttpManager != null && !this.HttpManager.IsCommunication) {
				if (this.checkReloadToTitle()) {
					// title に飛ばすので他はチェックしない
					this.isViewFailed = true;
				}
				else if (this.IsHttpFailed != HttpErrorCode.NoError && !this.isViewFailed) {
					this.isViewFailed = true;
					// 通信エラー発生中
					string msg;
                    if(string.IsNullOrEmpty(MsgAssetBundleFailed))
                    { 
						msg = SystemTextExt.GetText(SystemText.CommunicationError);
						if (!string.IsNullOrEmpty(msg)) {
							msg += string.Format("({0})", (int)this.IsHttpFailed);
						}

						AbstractRoot.Find().AddAlertPanel(AbstractRoot.AlertType.Normal, msg,
							new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.OK), this.gameObject, "comErrorGoTitle", true, AtlasImage.button_foot_green));
					}
                    else
                    {
						AbstractRoot.AlertType alertType = AbstractRoot.AlertType.Normal;
						msg = SystemTextExt.GetText(SystemText.CommunicationError);
						if (!string.IsNullOrEmpty(msg))
						{
							msg += string.Format("({0})", (int)this.IsHttpFailed);
						}

						string buttonMessage;
						if (this.MsgAssetBundleFailed.Contains ("password missmatch")) {
							// パスワードエラーはタイトルに戻してやりなおさせる
							buttonMessage = "comErrorGoTitle";						
						} else {
							// リトライさせる
							buttonMessage = "comAssetBundleError";
						}

						AbstractRoot.Find().AddAlertPanel(alertType, msg,
							new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.OK), this.gameObject, buttonMessage, true, AtlasImage.button_foot_green));
					}
				}
			}
		}

		if (this.waitReloadUser()) {
			return;
		}

		if (this.enableAutoRecoverTime) {
			if (this.refMasterSkillRequest != null && this.refMasterSkillRequest.IsFinished) {
				this.refMasterSkillRequest = null;
			}
			if (!this.flagPause) {
				bool isNetCon = HttpSystem.IsReachable;
				bool isFail = (this.isHttpFailed != HttpErrorCode.NoError || !isNetCon);
				if (this.IsTrustTime) {
					if (!isNetCon) {
						this.isViewFailed = false;
						this.trustTime = dateResult.Unknown;
					} else {
						if (!this.IsNowFade &&
							this.HttpManager != null &&
							!this.HttpManager.IsCommunication &&
							!isFail &&
							!this.isViewFailed &&
							FileSystem.IsBrokenSave) {
							string msg = SystemTextExt.GetText(SystemText.BrokenSave);
							string buttonReload = SystemTextExt.GetText(SystemText.BrokenReload);
							string buttonReport = SystemTextExt.GetText(SystemText.BrokenReport);
							this.isViewFailed = true;
							AbstractRoot.Find().AddAlertPanel(AbstractRoot.AlertType.Large, msg,
								new AlertPanel.ButtonParam(buttonReload, this.gameObject, "saveBrokenReload", true, AtlasImage.button_foot_green),
								new AlertPanel.ButtonParam(buttonReport, this.gameObject, "saveBrokenReport", true, AtlasImage.button_foot_green));
							ValbenixKPI.SendBrokenSave();
						}
					}
				} else {
					if (isNetCon) {
						if (!this.HttpManager.IsCommunication) {
							// マスター再取得
							if (this.refMasterSkillRequest == null) {
								Master.Initialize();
								this.refMasterSkillRequest = new MasterRequest(Master.Type.Skill);
							}
						}
					} else {
						if (!this.HttpManager.IsCommunication) {
							if (!this.isViewFailed) {
								this.isViewFailed = true;
								string msg = SystemTextExt.GetText(SystemText.CommunicationError);
								AbstractRoot.Find().AddAlertPanel(AbstractRoot.AlertType.Normal, msg,
									new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.OK), this.gameObject, "comErrorGoTitle", true, AtlasImage.button_foot_green));
							}
						}
					}
				}
			}
		} else {
			if (this.IsTrustTime) {
				this.enableAutoRecoverTime = true;
			}
		}

		WorldData.TickFrame(Time.deltaTime);

		if (this.isLoadingSceneAsset) {
			this.loadingIconTextureTimer += Time.deltaTime;
		}
	}

	private void saveBrokenReload() {
		this.isViewFailed = false;
		WorldData.PauseAllAnimals(WorldData.PauseMode.Background);

		new UserWorldRecovRequest (onFinishRecovRequest, onErrorRecovRequest);
	}

	private void onFinishRecovRequest (HttpRequest request)
	{
		WorldData.Load (false);

		if (!HumanData.IsEnablePlayer) {
			this.failedServerLoad();
		} else {
			loadUserData = new LoadUserData ();
		}
	}

	private bool waitReloadUser() {
		if (this.loadUserData != null) {
			switch (this.loadUserData.TestLoading(true)) {
				case LoadUserData.Result.Error:
				this.loadUserData = null;
				this.failedServerLoad();
				break;
				case LoadUserData.Result.Finished:
				this.loadUserData.GameStart();
				this.loadUserData = null;
				break;
			}
			return true;
		}
		return false;
	}

	private void onErrorRecovRequest(HttpRequest request) {
		this.failedServerLoad();
	}

	private void saveBrokenReport() {
		GameSystem.Instance.ResetServerSaveCondition ();
		this.isViewFailed = false;
		AbstractRoot.Find().AddWebPanel(URLType.Contact);
	}
	private void failedServerLoad() {
		this.IsHttpFailed = HttpErrorCode.WorldLoadFailed;
		this.isViewFailed = false;
        MsgAssetBundleFailed = null;
	}
	private void comErrorGoTitle() {
		this.IsHttpFailed = HttpErrorCode.NoError;
		this.isViewFailed = false;
		this.GoTitle();
	}
	private void comAssetBundleError() {
		this.IsHttpFailed = HttpErrorCode.NoError;
		this.isViewFailed = false;
        MsgAssetBundleFailed = null;
		UserWeaponWriteRequest.SaveWeapon ();
		UserSkillWriteRequest.SaveSkill ();
		UserItemWriteRequest.SaveChages (false);
		ValbenixGem.RetrySaveGem ();
	}

    public void StopPlayRootError()
    {
        if (isRoutedFlag && !IsPause)
        {
            trustTime = dateResult.Unknown;
            AbstractRoot.Find().AddAlertPanel(AbstractRoot.AlertType.Large, SystemTextExt.GetText(SystemText.CheatRootMessage),
                new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.OK), this.gameObject, "OnButtonClickStopPlay", true, AtlasImage.button_foot_green),
                SystemTextExt.GetText(SystemText.CheatRootTitle));
        }
    }

    public void OnButtonClickStopPlay()
    {
        GoTitle();
    }

    void OnApplicationPause(bool pause)
	{
		if (pause) {
			NotificateData.SetupLocalNotifications();
			this.begPausePanel();
		} else {
            trustTime = dateResult.Unknown;
            NotificateData.CleanupLocalNotifications();
			UuidPlugin.InitAudioSession();
		}
		this.AudioManager.PauseBGM(pause);
	}

    private bool velify6021()
    {
        try
        {
            if(chkcnt6021++ > 30)
            {
                chkcnt6021 = 0;
                using (AndroidJavaClass wrapperClass = new AndroidJavaClass(UuidPlugin.JAVA_PLUGIN_CLASS_NAME))
                {
                    int n = wrapperClass.CallStatic<int>("isRooted");

                    if (n != 0)
                    {
                        return true;
                    }
                }
            }
        }
        catch
        {
            return true;
        }
        return false;
    }

	private static bool disablePausePanel = false;
	public static void SetDisablePausePanel() {
		disablePausePanel = true;
	}
	public static void SetEnablePausePanel() {
		disablePausePanel = false;
	}
	private void begPausePanel() {
		if (!disablePausePanel && !this.isLoadingGameScene && !WorldData.IsPauseWorld) {
			WorldData.PauseAllAnimals(WorldData.PauseMode.Background);
			this.isViewFailed = true;
			string msg = SystemTextExt.GetText(SystemText.PausePanelMessage);
			AbstractRoot.Find().AddAlertPanel(
								AbstractRoot.AlertType.Small, msg,
								new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.OK),
															this.gameObject, "endPausePanel",
															true, AtlasImage.button_foot_green));
		}
	}
	private void endPausePanel() {
		WorldData.ResumeAllAnimals(WorldData.PauseMode.Background);
		this.isViewFailed = false;
	}

	private void OnApplicationQuit() {
		this.SetSleepEnabled(true);
		trustTime = dateResult.Unknown;
		if (this.HttpManager != null) {
			this.HttpManager.StopHttpQueue();
		}
	}
	
	private void OnGUI() {
		if (Event.current.type == EventType.Repaint) {
			if (this.isFade) {
				// Draw Fade
				switch (this.fadeColor) {
				case FadeColor.FadeWhite:
					GUI.color = new Color(1f, 1f, 1f, this.fadeAlpha);
					break;
				default:
					GUI.color = new Color(0f, 0f, 0f, this.fadeAlpha);
					break;
				}

				GUI.DrawTexture(new Rect(0f, 0f, Screen.width, Screen.height), this.fadeTexture);

				if (this.isLoadingGameScene && this.fadeColor == FadeColor.FadeBlack && this.fadeAlpha >= 1f) {
					if (this.nowLoadingTexture == null) {
						this.nowLoadingTexture = ResourceLoad.Texture("now_loading" + LanguageSettings.ResourceFooter);
					}

					float magnification = (float)Screen.width / (float)this.nowLoadingTexture.width;

					///画面中央にロード中の画像を表示
					float posX, posY, width, height;
					if (this.nowLoadingTexture != null)
					{
						width = this.nowLoadingTexture.width * magnification;
						height = this.nowLoadingTexture.height * magnification;
						posX = Screen.width / 2 - width / 2;
						posY = Screen.height / 2 - height / 2;
						Graphics.DrawTexture(new Rect(posX, posY, width, height), this.nowLoadingTexture);
					}

					///画面中央に回転する画像を表示
					if (this.isLoadingSceneAsset) {
						int index = ((int)(this.loadingIconTextureTimer * 10f)) % this.loadingIconTexture.Length;
						Texture2D tex = this.loadingIconTexture[index];
						width = tex.width * magnification;
						height = tex.height * magnification;
						posX = Screen.width / 2 - width / 2;
						posY = Screen.height / 2 - height / 2 + 100f;
						Graphics.DrawTexture(new Rect(posX, posY, width, height), tex);
					}
				}
			}
		}
	}

	public void UpdateServerDate(int serverDate) {
		DateTime real = DateTime.Now;
		DateTime svr = new DateTime(1970, 1, 1);
		svr += TimeSpan.FromSeconds(serverDate);
		this.diffDateTimeSec = svr - real;
		this.trustTime = dateResult.Trust;
	}

	private string stockScene = null;
	public void LoadScene(string sceneName, float fadeTime) {
		if (!this.isFade) {
			this.stockScene = null;
			this.isFade = true;
			this.loadingSceneName = sceneName;
			StartCoroutine(this.changeScene(sceneName, fadeTime));
		} else {
			this.stockScene = sceneName;
		}
	}
	private IEnumerator waitFadeMode() {
		while (this.fadeMode == FadeMode.FadeIn || this.fadeMode == FadeMode.FadeOut) {
			yield return 0;
		}
	}

	private FadeMode fadeMode = FadeMode.None;
	public void BegFadeOut(float fadeTime, FadeColor fc = FadeColor.FadeBlack) {
		this.isFade = true;
		this.fadeColor = fc;
		StartCoroutine(this.corFadeOut(fadeTime));
	}
	private IEnumerator corFadeOut(float fadeTime) {
		yield return StartCoroutine(this.waitFadeMode());
		this.fadeMode = FadeMode.FadeOut;

		if (this.fadeAlpha < 1f) {
			float t = 0f;
			if (fadeTime > 0f) {
				while (t <= fadeTime) {
					this.fadeAlpha = Mathf.Lerp(0f, 1f, (t / fadeTime));
					t += Time.deltaTime;
					yield return 0;
				}
			}
		}
		this.fadeAlpha = 1f;
		this.fadeMode = FadeMode.FadeOutEnd;
	}
	public void BegFadeIn(float fadeTime, FadeColor fc = FadeColor.FadeBlack) {
		this.isFade = true;
		this.fadeColor = fc;
		StartCoroutine(this.corFadeIn(fadeTime));
	}
	private IEnumerator corFadeIn(float fadeTime, bool abortCheck = false) {
		yield return StartCoroutine(this.waitFadeMode());

		if (this.isEventWarpPlayerFlag) {
			this.isEventWarpPlayerFlag = false;
			this.isFade = false;
			this.fadeMode = FadeMode.None;
			AreaController areaController = AreaController.Instance;
			if (areaController != null) {
				areaController.Camera.CameraEnabled = false;
			}
		}
		else
		{
			this.fadeMode = FadeMode.FadeIn;
			float t = 0f;
			if (fadeTime > 0f) {
				while (t <= fadeTime) {
					if (abortCheck && this.stockScene != null) {
						break;
					}
					this.fadeAlpha = Mathf.Lerp(1f, 0f, (t / fadeTime));
					t += Time.deltaTime;
					yield return 0;
				}
			}
			if (abortCheck && this.stockScene != null) {
				this.fadeAlpha = 1f;
				this.fadeMode = FadeMode.FadeOutEnd;
			} else {
				this.fadeAlpha = 0f;
				this.isFade = false;
				this.fadeMode = FadeMode.None;
				if (!abortCheck && this.stockScene != null) {
					this.LoadScene(this.stockScene, 0.5f);
				}
			}
		}
	}

	private string _loadingSceneName;
	private string loadingSceneName {
		get { return this._loadingSceneName; }
		set {
			this._loadingSceneName = value;
			GameSystem.Instance.SetSleepEnabled((value == null) ? true : false);
		}
	}
	private bool isLoadingScene {
		get { return (this.loadingSceneName != null); }
	}
	private bool isLoadingGameScene {
		get {
			if (this.loadingSceneName != null &&
				WorldData.IsSceneAreaOrDungeon(this.loadingSceneName)) {
				return true;
			}
			return false;
		}
	}

	private bool isLoadingSceneAsset = false;
	private AssetBundle sceneAssetBundle = null;
	private bool waitLoadSceneFlag = false;

	private static bool isDisableCommunicationByMaintenance = false;
	public static bool IsDisableCommunicationByMaintenance {
		get { return GameSystem.isDisableCommunicationByMaintenance; }
	}

	private void sceneAssetLoaded(UnityEngine.Object assetBundle) {
		if (assetBundle != null) {
			this.sceneAssetBundle = assetBundle as AssetBundle;
		}
		this.isLoadingSceneAsset = false;
	}
	private void unloadSceneAssetBundle() {
		if (this.sceneAssetBundle != null) {
			this.sceneAssetBundle.Unload(false);
			this.sceneAssetBundle = null;
		}
	}
	private IEnumerator begLoadSceneAsset(string sceneName) {
		this.waitLoadSceneFlag = true;
		if (WorldData.IsSceneAreaOrDungeon(sceneName)) {
			this.unloadSceneAssetBundle();
			this.AssetBundleManager.LoadScene(sceneName, this.sceneAssetLoaded);
			this.isLoadingSceneAsset = true;
			WaitForSeconds wait = new WaitForSeconds(0f);
			while (this.isLoadingSceneAsset) {
				yield return wait;
			}
		}
		this.aoAsyncLoader = SceneManager.LoadSceneAsync(sceneName);
		if (this.aoAsyncLoader != null) {
			this.aoAsyncLoader.allowSceneActivation = false;
		}
		this.waitLoadSceneFlag = false;
	}
	private IEnumerator changeScene(string sceneName, float fadeTime) {
		while (true) {
			this.jumpGuardTimer = this.initJumpGuardTime;
			StartCoroutine(this.begLoadSceneAsset(sceneName));
			this.fadeColor = FadeColor.FadeBlack;
			yield return StartCoroutine(this.corFadeOut(fadeTime));

			AreaData.EventBGM = null;
			ResourceLoad.Unload();
			this.resourceUnloadCount = 0;

			WaitForSeconds wait = new WaitForSeconds(0f);
			while (this.waitLoadSceneFlag) {
				yield return wait;
			}
			if (this.aoAsyncLoader != null) {
				while (this.aoAsyncLoader.progress < 0.9f) {
					yield return wait;
				}
				this.aoAsyncLoader.allowSceneActivation = true;
				while (!this.aoAsyncLoader.isDone) {
					yield return new WaitForSeconds(0f);
				}
				this.aoAsyncLoader = null;
			} else {
				SceneManager.LoadScene(sceneName);
			}

			yield return 0;

			if (this.isLoadingGameScene) {
				while (!this.createAreaConrtoller(WorldData.LoadCurrentAreaName)) {
					yield return 0;
				}
				while (!WorldData.TestFinishedDrawPC()) {
					yield return 0;
				}
			}

			this.loadingSceneName = null;
			if (WorldData.IsBackground) {
				this.endPausePanel();
			}

			yield return StartCoroutine(this.corFadeIn(fadeTime, true));

			if (this.stockScene == null) {
				break;
			} else {
				sceneName = this.stockScene;
				this.stockScene = null;
				this.isFade = true;
				this.loadingSceneName = sceneName;
			}
		}

		this.jumpGuardTimer = this.initJumpGuardTime;

		if (WorldData.IsDailyAngel) {
			AreaController areaController = AreaController.Instance;
			if (areaController != null) {
				areaController.MakeEvent(this.ScheduleManager.GetPrefabName(ScheduleSystem.EventLabel.DailyAngel), null, null);
			} else if(WorldData.IsGuideView) {
				WorldData.ResumeAllAnimals(WorldData.PauseMode.Guide);
			}
		}
	}

	private bool createAreaConrtoller(AreaName areaName) {
		GameObject obj = GameObject.Find("AreaController");
		if (obj != null) {
			AbstractController ac;
			if (AreaData.IsDungeon(areaName)) {
				ac = obj.AddComponent<DungeonController>();
			} else {
				ac = obj.AddComponent<AreaController>();
			}
			ac.Initialize();
			return true;
		}
		return false;
	}

	[System.Serializable]
	public class LocalSaveData
	{
		public enum AnimationMode
		{
			Normal		= 0,
			High		= 1,
			Skip		= 2,
		}
		public enum NameType {
			FirstName,
			FamilyName,
			OldFullName,
			JapFullName,
		}

		public LocalSaveData() {
			this.tutorial = -1;
			this.bgmVolume = 1f;
			this.seVolume = 1f;
			this.saveFlag = true;
			this.nameType = NameType.FirstName;
		}

		public static string Filename {
			get { return "sys_config"; }
		}

		private int tutorial;
		public int Tutorlal {
			get { return this.tutorial;			}
			set { this.tutorial = value;		}
		}

		private float bgmVolume;
		public float VolumeBGM {
			get { return this.bgmVolume;		}
			set { this.bgmVolume = Mathf.Clamp01(value);	}
		}

		private float seVolume;
		public float VolumeSE {
			get { return this.seVolume;			}
			set { this.seVolume = Mathf.Clamp01(value);		}
		}

		private bool saveFlag;
		public bool DailyServerSaveFlag {
			get { return this.saveFlag;			}
			set { this.saveFlag	= value;		}
		}

		private bool warpFlag;
		public bool WarpFlag {
			get { return this.warpFlag;					}
			set { this.warpFlag		= value;			}
		}

		private int exploreAnimationMode;
		public AnimationMode ExploreAnimationMode {
			get { return (AnimationMode)this.exploreAnimationMode; }
			set { this.exploreAnimationMode = (int)value; }
		}
		private int battleAnimationMode;
		public AnimationMode BattleAnimationMode {
			get { return (AnimationMode)this.battleAnimationMode; }
			set { this.battleAnimationMode = (int)value; }
		}

		private DateTime startDate;
		public DateTime StartDate {
			get { return this.startDate; }
			set { this.startDate = value; }
		}

		private NameType nameType;
		public NameType NamePlate {
			get { return this.nameType; }
			set { this.nameType = value; }
		}

		private int namePlateCategory;
		public NamePlateCell.ShowCategory NamePlateCategory {
			get { return (NamePlateCell.ShowCategory)this.namePlateCategory; }
			set { this.namePlateCategory = (int)value; }
		}
		private bool needCacheClear;
		public bool IsNeedCacheClear {
			get { return this.needCacheClear; }
			set {
				bool old	= this.needCacheClear;
				this.needCacheClear = value;
				if (old != this.needCacheClear) {
					GameSystem.Instance.WriteLocalSaveData();
				}
			}
		}
		private bool isCheater;
		public bool IsCheater {
			get { return this.isCheater;	}
			set {
				bool old = this.isCheater;
				this.isCheater = value;
				if (old != isCheater) {
					GameSystem.Instance.WriteLocalSaveData();
				}
			}
		}
	};
	private LocalSaveData saveDataInfo = new LocalSaveData ();
	public LocalSaveData SaveDataInfo {
		get{ return this.saveDataInfo; }
		set{ this.saveDataInfo = value; }
	}
	public bool LoadLocalSaveData() {
		bool result = false;
		object obj = this.FileManager.ReadCryptoObj (LocalSaveData.Filename, true);
		if (obj != null) {
			this.SaveDataInfo = (LocalSaveData)obj;
			result = true;
		}
		else {
			this.SaveDataInfo = new LocalSaveData ();
		}
		return result;
	}
	public void WriteLocalSaveData() {
		bool result = this.FileManager.WriteCryptoObj (LocalSaveData.Filename, this.SaveDataInfo);
		if (!result) {
		}
	}

	public bool IsEnableAd {
		get {
			if (!WorldData.Achievement.IsCompleted (AchievementData.Kind.Gem200)) {
				return true;
			}
			return false;
		}
	}

	public bool IsForegroundAdFlg { get { return false; } }
	public bool IsAdListFlg { get { return false; } }
	public bool IsAdCutInFlg { get{ return false; } }

	public void AdListView(){
	}
	public void AdHideSimple(){
	}
	public void AdHideMoveIcon(){
	}

	// メニュー内広告のみ上に
    public void AdShowMarqueeTop()
	{
	}
    public void AdHideMarquee()
    {
    }
	public void AdCutIn()
    {
	}
	
	public void OpenPurchaseView() {
		AbstractRoot root = AbstractRoot.Find();
		if (root != null) {
			root.AddGemBuyListPanel(null);
		}
	}
	public string GetPurchaseItemName(string categoryId) {
		return null;
	}
	public bool AddGem(int addCount, bool skip = false) {
		if (!skip && addCount > 0) {
			if (addCount > 2000) {
				GameSystem.IsCheater = false;
			}
			WorldData.Achievement.UpdateCount(AchievementData.Condition.Gem, addCount);
		}
		return true;
	}

	public void GoTitle() {
		this.unloadSceneAssetBundle();
		this.AssetBundleManager.Reset();
		GameSystem.isDisableCommunicationByMaintenance = false;
		this.LoadScene("Title", 0.5f);
	}
	public static void GoVersionUpScene() {
		GameSystem.isDisableCommunicationByMaintenance = true;
		GameSystem.Instance.LoadScene("VersionUP", 0.5f);
	}
	public static void GoMaintenanceScene() {
		GameSystem.isDisableCommunicationByMaintenance = true;
		GameSystem.Instance.LoadScene("Maintenance", 0.5f);
	}

	private bool nowSaving = false;
	public bool IsNowSaving {
		get { return this.nowSaving; }
	}

	private float saveStep = 0f;
	public float StepSaving {
		get { return this.saveStep; }
	}

	public delegate void SaveSuccessCB();
	public delegate void SaveErrorCB();
	private GameObject objSavePanel = null;
	public void StartSaveProc(SaveSuccessCB cbOK, SaveErrorCB cbNG, bool server = false, bool isShowProgress = true) {
		if (this.nowSaving) {
			if (cbNG != null) {
				cbNG();
			}
		} else if (server || WorldData.IsNeedSave()) {
			this.nowSaving = true;
			this.saveStep = 0f;
			if (isShowProgress) {
				var root = AbstractRoot.Find();
				if (root != null) {
					this.objSavePanel = root.AddSaveGaugePanel(server);
				}
			}
			StartCoroutine(this.corSaveProc (cbOK, cbNG, server));
		} else {
			if (cbOK != null) {
				cbOK();
			}
		}
	}

	private float calcStep(float proc, float count) {
		float step = (proc/count);
		if (step > 1f) {
			step = 1f;
		}
		return step;
	}
	private float addStep(float now, float add) {
		float ret = now + add;
		if (ret > 1f) {
			ret = 1f;
		}
		return ret;
	}

	private static string keyServerCondition = "server_condition";
	public enum ServerSaveCondition // Serverにセーブする状態
	{
		Unknown				= 0,	// 未実施か不明
		LocalSaving			= 1,	// ローカルでセーブ処理実施中
		ServerSaving		= 2,	// サーバーでセーブ処理実施中
		Finished			= 3,	// 正常にセーブ処理完了
		AddPointStart		= 4,	// 端末時間変更対応:ポイントが加算処理中
		AddPointEnd			= 5,	// 端末時間変更対応:ポイントが加算に成功
	}
	public void ChangeServerSaveCondition(ServerSaveCondition ssc) {
		PlayerPrefs.SetString (keyServerCondition, ssc.ToString ());
		PlayerPrefs.Save ();
	}
	public ServerSaveCondition GetServerSaveCondition() {
		string keyStr = PlayerPrefs.GetString (keyServerCondition);
		if(!string.IsNullOrEmpty(keyStr)) {
			return EnumUtility.Parse<ServerSaveCondition>(keyStr);
		}
		return ServerSaveCondition.Unknown;
	}
	public void ResetServerSaveCondition() {
		PlayerPrefs.DeleteKey (keyServerCondition);
		PlayerPrefs.Save ();
	}

	private IEnumerator corSaveProc(SaveSuccessCB cbOK, SaveErrorCB cbNG, bool needServerSave) {
		bool result = true;
		AbstractRoot root = AbstractRoot.Find();
		root.NowServerSaving = true;

		int procCount = EnumUtility.Length<WorldData.SaveProc>();

		// 保存実施
		this.nowSaving = true;
		this.saveStep = 0f;
		SaveManager.IsServerSave = needServerSave;
		if (needServerSave) {
			this.ChangeServerSaveCondition (ServerSaveCondition.LocalSaving);
		}
		if (WorldData.IsNeedSave()) {
			if (needServerSave) {
				procCount *= 3;
			}
			WorldData.SaveProcInitialyze(needServerSave);
			foreach (WorldData.SaveProc proc in System.Enum.GetValues (typeof(WorldData.SaveProc))) {
				result = WorldData.SaveProcFunc(proc);
				this.saveStep = this.calcStep(((int)proc), procCount);
				yield return 0;
				if (!result) {
					break;
				}
			}
			WorldData.SaveProcFinalyze(needServerSave, result);
			if (result) {
				WorldData.OkSimpleCB();
			}
		}

		if (result) {
			if (needServerSave) {
				this.ChangeServerSaveCondition (ServerSaveCondition.ServerSaving);
				int step = procCount / 3;
				FileManager.CreateServerChecker();
				this.SetSleepEnabled(false);
				this.isViewFailed = true;
				foreach (string svd in WorldData.GetSaveFileNames(true)) {
					++step;
					string svWorld = FileManager.ConvertServerData(svd);
					if (!string.IsNullOrEmpty(svWorld)) {
						this.saveStep = this.calcStep(step, procCount);
						yield return 0;

						UserWorldSaveRequest req = new UserWorldSaveRequest(svWorld);
						svWorld = null;
						if (req != null) {
							++step;
							float endStep = ((float)step) / ((float)procCount);
							if (endStep > 1f) {
								endStep = 1f;
							}
							WaitForSeconds wait = new WaitForSeconds(0.1f);
							do {
								this.saveStep = this.addStep(this.saveStep, 0.01f);
								if (this.saveStep > endStep) {
									this.saveStep = endStep;
								}
								yield return wait;
								if (req.IsAbortCondition) {
									break;
								}
							} while (GameSystem.Instance.HttpManager.IsCommunication);	// 通信終了を待つ

							this.saveStep = endStep;
							yield return 0;
							if (req.IsFinished) {
								if (req.IsError) {
									result = false;
									break;
								}
							} else {
								result = false;
								break;
							}
							req = null;
						} else {
							result = false;
							break;
						}
					} else {
						result = false;
						break;
					}
				}
				this.isViewFailed = false;
				this.SetSleepEnabled(true);

				if (result) {
					User.ResetRepaymentItem();
					this.saveStep = 1f;
					yield return 0;
				}
			}
		}
		root.NowServerSaving = false;
		if (result) {
			this.saveStep = 1f;
			if (needServerSave) {
				this.ChangeServerSaveCondition (ServerSaveCondition.Finished);
			}
			if (cbOK != null) {
				cbOK();
			}
		} else {
			if (cbNG != null) {
				cbNG();
			}
		}
		this.nowSaving = false;
		if (this.objSavePanel != null) {
			this.objSavePanel.GetComponent<SaveGaugePanel>().Finish();
			this.objSavePanel = null;
		}
		SaveManager.IsServerSave = false;
	}

	public void StartLocalSavePcProc(bool isShowProgress = true) {
		if (this.nowSaving) {
		} else if (WorldData.IsNeedSave()) {
			this.nowSaving = true;
			this.saveStep = 0f;
			if (isShowProgress) {
				var root = AbstractRoot.Find();
				if (root != null) {
					this.objSavePanel = root.AddSaveGaugePanel(false);
				}
			}

			if (FamilyData.IsChanged || ProfileData.IsChanged) {
				StartCoroutine(this.corSaveProc (null, null, false));
			} else {
				StartCoroutine(this.corLocalPcSaveProc ());
			}
		}
	}
	private IEnumerator corLocalPcSaveProc() {
		bool result = true;
		int procCount = EnumUtility.Length<WorldData.SaveProc>();

		// 保存実施
		this.nowSaving = true;
		this.saveStep = 0f;
		WorldData.SaveProcInitialyze(false);
		foreach (WorldData.SaveProc proc in System.Enum.GetValues (typeof(WorldData.SaveProc))) {
			if (proc >= WorldData.SaveProc.Animals0 && proc <= WorldData.SaveProc.Active) {
				continue;
			}
			result = WorldData.SaveProcFunc(proc);
			this.saveStep = this.calcStep(((int)proc), procCount);
			yield return 0;
			if (!result) {
				break;
			}
		}
		if (result) {
			result = WorldData.SaveFilePC ();
		}
		WorldData.SaveProcFinalyze(false, false);
		if (result) {
			this.saveStep = 1f;
		}
		this.nowSaving = false;
		if (this.objSavePanel != null) {
			this.objSavePanel.GetComponent<SaveGaugePanel>().Finish();
			this.objSavePanel = null;
		}
	}

	private WebViewObject webViewObject;
	private WebViewCloseDelegate webViewCloseDelegate;

	private void initializeWebView () {
		if (this.webViewObject == null) {
			this.webViewObject = gameObject.AddComponent<WebViewObject>();
			this.webViewObject.Init((
				string msg) =>
				{
					if(msg == "close")
						closeWebView();
					else if(msg == "inquiry")
						openMailerToSupport(1);
					else if(msg == "inquiry2")
						openMailerToSupport(2);
					else if(msg == "inquiry3")
						openMailerToSupport(3);
				});
		}
	}
	
	public delegate void WebViewCloseDelegate ();
	public void OpenWebView (string url, WebViewCloseDelegate closeDelegate = null) {
		if (this.webViewObject != null) {
			this.webViewObject.LoadURL(url);
			this.webViewObject.SetVisibility(true);
			this.webViewCloseDelegate = closeDelegate;
		}
	}
	private void closeWebView () {
		if (this.webViewObject != null) {
			this.webViewObject.SetVisibility (false);
			if (this.webViewCloseDelegate != null) {
				this.webViewCloseDelegate();
				this.webViewCloseDelegate = null;
			}
		}
	}
	private void openMailerToSupport(int index) {
		string subject = null;
		switch (index) {
		case 1:
			subject = SystemTextExt.GetText(SystemText.QuestionsAboutBugs); // Questions about bugs
			break;
		case 2:
			subject = SystemTextExt.GetText(SystemText.QuestionsForTheElneaKingdom); // Questions for the Elnea Kingdom
			break;
		case 3:
			subject = SystemTextExt.GetText(SystemText.RequestsToTheElneaKingdom); // Requests to the Elnea Kingdom
			break;
		}

		string phoneName = SystemInfo.deviceModel;
		string mailBody = "\n\n------- Do not change follows -------\n\n";
		mailBody += string.Format("Account: {0}\n", WorldData.MyAccountName);
		mailBody += string.Format("Ver: {0}\n", WorldData.AppVersion);
		mailBody += string.Format("Device: {0} ({1})\n", phoneName, SystemInfo.operatingSystem);

		mailBody += string.Format("Language : {0}\n", Application.systemLanguage.ToString());

		openMailer(GameSystem.supportMailAddress, subject, mailBody);
	}
	private bool isEventWarpPlayerFlag = false;
	public const string supportMailAddress = "support_en@game.example";
	private void openMailer(string address, string subject, string body) {
		if (address != null && subject != null && body != null) {
			body = Uri.EscapeDataString(body);
			subject = Uri.EscapeDataString(subject);
			Application.OpenURL("mailto:" + address + "?subject=" + subject + "&body=" + body);
		}
	}
	public string GetURLHeader(URLType type = URLType.Regal) {
		string URLHeader = HttpRequest.ServerUrlSetting ?? "http://elnea.game.example/sns04/";
		URLHeader += "en/";
		return URLHeader;
	}
	public string GetURL(URLType type) {
		if (type == URLType.AppDownload) {
			return "market://details?id=com.example.app";
		}

		string URL = this.GetURLHeader(type) + "doc/";
		switch (type) {
		case URLType.Regal:					// 個人情報取扱い
			return URL + "privacypolicy.html";
		case URLType.TermsOfService:		// 利用規約
			return URL + "usepolicy.html";
		case URLType.ProductionStaff:		// 制作スタッフ
			return URL + "staff.html";
		case URLType.Contact:				// お問い合わせ
			return URL + "inquiry.html";
		case URLType.WhatsNew:				// 新着情報（おしらせ）
			return URL + "info.html";
		case URLType.ItemDetails:			// 入手アイテム詳細
			return URL + "item_info.html";
		case URLType.CostumeGachaInfo:		// 衣装ガチャ情報（ピックアップ）
			return URL + "gacha_info.html";
		case URLType.FightGachaInfo:		// 闘士ガチャ情報
			return URL + "gacha_shop2.html";
		case URLType.InteriorGachaInfo:		// 内装ガチャ情報
			return URL + "interior_info.html";
		}
		return null;
	}

	public void SetEventWarpPlayer() {
		this.isEventWarpPlayerFlag = true;
	}

	public void SetSleepEnabled(bool enabled) {
		if (enabled) {
			Screen.sleepTimeout = SleepTimeout.SystemSetting;
		} else {
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
		}
	}

	private bool isWriteScreenShot = false;
	public bool IsWriteScreenShot {
		get { return this.isWriteScreenShot; }
	}
	public void WriteScreenShot() {
		if (this.isWriteScreenShot == false) {
			StartCoroutine(this.writeScreenShot());
		}
	}
	private IEnumerator writeScreenShot() {
		this.isWriteScreenShot = true;
		yield return new WaitForEndOfFrame();

		string fileName = string.Format("screenshot_elnea_{0}.png", DateTime.Now.ToString("yyyyMMddHHmmssfff")); // yyyymmddhhmmssSSS
		int width = Screen.width;
		int height = Screen.height;
		var tex = new Texture2D(width, height, TextureFormat.RGB24, false);
		tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		tex.Apply();

		byte[] pngData = tex.EncodeToPNG();

		Destroy(tex);

		UuidPlugin.WriteImageToAlbum(pngData, fileName);

		this.isWriteScreenShot = false;
	}

    public void SaveLocalEventPoint(int totalPoint)
    {
        var master = Master.GetLimitedEventRecord();
        if (master != null)
        {
            PlayerPrefs.SetInt("event_id", (int)master.EventId);
            PlayerPrefs.SetInt("event_point", totalPoint);
            PlayerPrefs.Save();
        }
    }

    ///ローカルセーブされているイベントポイントが現在開催しているイベントのポイントの場合は値を返す
    public int LoadLocalEventPoint()
    {
        var master = Master.GetLimitedEventRecord();
        if (master != null && (int)master.EventId == PlayerPrefs.GetInt("event_id"))
        {
            return PlayerPrefs.GetInt("event_point");
        }

        return 0;
    }

    public void ResetLocalEventPoint()
    {
        PlayerPrefs.DeleteKey("event_id");
        PlayerPrefs.DeleteKey("event_point");
        PlayerPrefs.Save();
    }

    // サーバーチェックは1秒間隔で行う
	protected bool testChangedMaintenanceCode {
		get {
			// セーブが行われている間はスルー
			if (this.IsNowSaving) {
				return false;
			}
			if (!this.isChangedMaintenanceCode) {
				if (!string.IsNullOrEmpty(this.begMaintenanceTime)) {
					this.delayMainteCheck += Time.deltaTime;
					if (this.delayMainteCheck > 1f) {	// 1秒間隔
						this.delayMainteCheck = 0f;
						string end = this.NowDateString;
						string begTime = this.begMaintenanceTime;
						if (begTime.CompareTo(end) <= 0) {
							this.begMaintenanceTime = null;
							this.isChangedMaintenanceCode = true;
						}
					}
				}
			}
			return this.isChangedMaintenanceCode;
		}
	}

	public static void UpdateServerMaintenanceCheckCode(string str) {
		if (!string.IsNullOrEmpty(str)) {
			GameSystem svr = null;

			if (str.Contains(",")) {
				var items = str.Split(',');
				str = items[0];
				if (items.Length >= 2) {
					var beg = items[1];
					if (!string.IsNullOrEmpty(beg)) {
						svr = GameSystem.Instance;
						if (svr != null) {
							var now = svr.NowDateString;
							if (beg.CompareTo(now) >= 0) {
								svr.begMaintenanceTime = beg;
							}
						}

					}
				}
			}
			uint nowCode = uint.Parse(str);
			if (nowCode != 0) {
				if (svr == null) {
					svr = GameSystem.Instance;
				}
				if (svr != null) {
					if (svr.serverRefreshCode != nowCode) {
						if (svr.serverRefreshCode != 0) {
							// データが変わっている -> maintenanceCheckCodeがずれている
							svr.isChangedMaintenanceCode = true;
						}
						svr.serverRefreshCode = nowCode;
					}
				}
			}
		}
	}
	public static void NeedReloadData() {
		GameSystem svr = GameSystem.Instance;
		if (svr != null) {
			GameSystem.Instance.SaveDataInfo.IsNeedCacheClear = true;
		}
	}

	protected uint serverRefreshCode = 0;
	protected bool isChangedMaintenanceCode = false;
	protected string begMaintenanceTime = null;
	protected float delayMainteCheck = 0f;
	private bool checkReloadToTitle() {
		if (this.testChangedMaintenanceCode) {
			this.isChangedMaintenanceCode = false;
			string msg = SystemTextExt.GetText(SystemText.UpdateGoTitle);
			AbstractRoot.Find().AddAlertPanel(AbstractRoot.AlertType.Normal, msg,
				new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.OK), this.gameObject, "comErrorGoTitle", true, AtlasImage.button_foot_green));
			return true;
		}
		return false;
	}

	private static string keyNoticeInfo = "notice_info";
	public void SaveNoticeInfo(uint notice_id) {
		var codes = this.GetNoticeInfo ();
		if (!codes.Contains (notice_id)) {
			codes.Add (notice_id);
			string saveStr = null;
			foreach (var id in codes) {
				if (saveStr != null) {
					saveStr += ",";
				} else {
					saveStr = string.Empty;
				}
				saveStr += id.ToString();
			}
			PlayerPrefs.SetString (keyNoticeInfo, saveStr);
		}
	}
	public List<uint> GetNoticeInfo() {
		List<uint> ret = new List<uint>();
		string saveStr = PlayerPrefs.GetString (keyNoticeInfo);
		if (!string.IsNullOrEmpty(saveStr)) {
			string[] codes = saveStr.Split(',');
			foreach (var code in codes) {
				uint id = UnityUtility.ParseUInt(code);
				if (id != 0) {
					ret.Add(id);
				}
			}
		}
		return ret;
	}
	public void ResetNoticeInfo() {
		PlayerPrefs.DeleteKey (keyNoticeInfo);
		PlayerPrefs.Save ();
	}

    public void OnPurchaseSuccess(int add, string orderId)
    {
		if (add > 0) {
			StartCoroutine(delayOnPurchase(0.1f, add, orderId, purchaseSuccessMode.success));
		} else {
			this.OnPurchaseFailed(orderId);
		}
    }
    public void OnPurchaseFailed(string orderId)
    {
		// no gemming... failed
		StartCoroutine (delayOnPurchase (0.1f, 0, orderId, purchaseSuccessMode.failed));
    }

	public void OnPurchaseCancel(string orderId)
	{
		StartCoroutine (delayOnPurchase (0.1f, 0, orderId, purchaseSuccessMode.cancel));
	}
	private enum purchaseSuccessMode {
		success,
		cancel,
		failed,
	}
	private IEnumerator delayOnPurchase(float waitTime, int add, string orderId, purchaseSuccessMode success) {
		while (true) {
			yield return new WaitForSeconds (waitTime);
			if (ValbenixGem.IsReady && !GameSystem.Instance.IsNowFade && !GameSystem.Instance.IsSceneChangeNow
				&& !WorldData.IsDailyAngel && !WorldData.IsLoginBonus && AbstractRoot.Find() != null
				&& WorldData.PlayerData != null) {
				break;
			}
		}
		this.onPurchase(add, orderId, success);
	}
	private void onPurchase(int add, string orderId, purchaseSuccessMode success) {
		AbstractRoot root = AbstractRoot.Find();
		string orderDetailText;
		switch (success) {
		case purchaseSuccessMode.success:
			if (add > 0) {
				ValbenixGem.BuyGem(add, orderId);
				root.AddAlertPanel(AbstractRoot.AlertType.Normal, SystemTextExt.GetText(SystemText.GemBuyDone),
					new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.OK), this.gameObject, "doneBuyGem", true, AtlasImage.button_foot_green));
			}
			break;
		case purchaseSuccessMode.cancel:
			orderDetailText = SystemTextExt.GetText(SystemText.GemBuyCancel);
			root.AddAlertPanel(AbstractRoot.AlertType.Normal, orderDetailText,
				new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.OK), this.gameObject, "doneBuyGem", true, AtlasImage.button_foot_green));
			break;
		case purchaseSuccessMode.failed:
			orderDetailText = SystemTextExt.GetText(SystemText.GemBuyError);
			root.AddAlertPanel(AbstractRoot.AlertType.Normal, orderDetailText,
				new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.OK), this.gameObject, "doneBuyGem", true, AtlasImage.button_foot_green));
			break;
		}
		root.RemoveNowLoadingPanel();
		root.AutoNowLoading = true;
	}

	private bool mIsKeyboardVisible = false;

	public void SetKeyboardVisible(string pIsVisible)
	{
		this.mIsKeyboardVisible = (pIsVisible == "true");
	}

	public bool IsKeyboardVisible
	{
		get { return this.mIsKeyboardVisible; }
	}

	// 営業妨害
	private static string KeyEigyouBougai = "EigyouBougai";
	public static void IncEigyouBougai() {
		int kaisuu = PlayerPrefs.GetInt(KeyEigyouBougai, 0);
		kaisuu++;
		PlayerPrefs.SetInt (KeyEigyouBougai, kaisuu);
		PlayerPrefs.Save ();
		ValbenixKPI.SendEigyouBougai(kaisuu);
	}
	public static bool IsEigyouBougai {
		get {
			if (!isEigyouBougai) {
				int kaisuu = PlayerPrefs.GetInt(KeyEigyouBougai, 0);
				if (kaisuu != 0) {
					isEigyouBougai = true;
				}
			}
			return isEigyouBougai;
		}
	}
	private static bool isEigyouBougai = false;
}
