/*
 * Presents the settings screen and the account actions reached from it. Initialize loads the
 * volume sliders, animation toggles and name plate pull-down from GameSystem.Instance.SaveDataInfo
 * and pauses animals in Config mode. Each edit is written straight into SaveDataInfo and sets
 * changeFlag; the local save is written when the panel closes or before a server save. A server
 * save runs through a confirmation alert, a guest-account warning, an optional tutorial and then
 * StartSaveProc, whose callbacks show a result alert or start a logout request. Update polls that
 * request every frame until it finishes.
 */
using UnityEngine;

/// <summary>
/// Config Panel
/// </summary>
public class ConfigPanel : AbstractPanel
{
    /// <summary>
    /// 設定値が変更されているかどうか
    /// </summary>
    bool changeFlag = false;

    /// <summary>
    /// The toggles' IsChanged flags are folded into changeFlag only at Close.
    /// </summary>
    public ConfigSettingsToggle ExploreAnimationToggle = null;
    public ConfigSettingsToggle BattleAnimationToggle = null;

    public UISlider BGMVolumeSlider = null;
    public UILabel BGMVolumeLabel = null;
    public UISlider SEVolumeSlider = null;
    public UILabel SEVolumeLabel = null;

    /// <summary>
    /// Filled from the NamePlateCell.ShowCategory values; namePlatePullDownValue maps the selected
    /// text back to a category.
    /// </summary>
    public UIPopupList NamePlatePullDown = null;

    /// <summary>
    /// ゲームデータ送信待ち
    /// </summary>
    bool waitLogout = false;

    /// <summary>
    /// ゲームデータ送信後、ログアウトするか
    /// </summary>
    bool isLogout = false;

    /// <summary>
    /// ログアウトリクエスト
    /// </summary>
    LogoutRequest requestLogout = null;

    /// <summary>
    /// ゲストアカウント警告の基準日時
    /// </summary>
    static System.DateTime guestAccountWarningDate = new System.DateTime(2014, 1, 1, 0, 0, 0);

    /// <summary>
    /// Polls the pending logout request once per frame through waitLogoutProc.
    /// </summary>
    void Update()
    {
        waitLogoutProc();
    }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="title">タイトル文言</param>
    /// <param name="closeDelegate">パネルが閉じたときのデリゲート</param>
    public void Initialize(string title = null, CloseDelegate closeDelegate = null)
    {
        // Common parts with the title are added only when a title is given, and before
        // base.initialize() runs.
        if (null != title)
        {
            addCommonParts(title, true, true);
        }

        base.initialize();
        this.closeDelegate = closeDelegate;
        changeFlag = false;

        // Each slider is set from its saved value. The labels are refreshed even when a slider is
        // missing, because they read SaveDataInfo directly.
        if (null != BGMVolumeSlider)
        {
            BGMVolumeSlider.value = GameSystem.Instance.SaveDataInfo.VolumeBGM;
        }
        updateBGMVolumeLabel();

        if (null != SEVolumeSlider)
        {
            SEVolumeSlider.value = GameSystem.Instance.SaveDataInfo.VolumeSE;
        }
        updateSEVolumeLabel();

        if (null != ExploreAnimationToggle)
        {
            ExploreAnimationToggle.Reflesh();
        }
        if (null != BattleAnimationToggle)
        {
            BattleAnimationToggle.Reflesh();
        }

        initializeNamePlatePullDown();

        // Matched by ResumeAllAnimals with the same Config mode in Close.
        WorldData.PauseAllAnimals(WorldData.PauseMode.Config);
        //不要な餌を掃除
        WorldData.DropData.CleanupDustFood();
    }

    /// <summary>
    /// クローズ
    /// </summary>
    public override void Close()
    {
        // Toggle changes are checked only here, because the toggles write their modes into
        // SaveDataInfo without touching changeFlag.
        if (!changeFlag)
        {
            //アニメーションの設定が変わっていればローカル保存する
            if (null != ExploreAnimationToggle && ExploreAnimationToggle.IsChanged)
            {
                changeFlag = true;
            }
            if (null != BattleAnimationToggle && BattleAnimationToggle.IsChanged)
            {
                changeFlag = true;
            }
        }

        // One local write covers every edit made while the panel was open; clearing the flag keeps
        // a later save from repeating it.
        if (changeFlag)
        {
            changeFlag = false;
            GameSystem.Instance.WriteLocalSaveData();
        }

        WorldData.ResumeAllAnimals(WorldData.PauseMode.Config);
        base.Close();
    }

    /// <summary>
    /// BGM音量変更処理
    /// </summary>
    public void OnValueChangeBGMVolumeSlider()
    {
        //音量を変更
        if (null != BGMVolumeSlider)
        {
            // The slider value is stored first so that the label refresh below reads the new
            // volume.
            GameSystem.Instance.SaveDataInfo.VolumeBGM = BGMVolumeSlider.value;
            GameSystem.Instance.AudioManager.ChangeVolumeBGM();

            changeFlag = true;
        }

        //テキスト表示を変更
        updateBGMVolumeLabel();
    }

    /// <summary>
    /// BGMの音量ラベル更新
    /// </summary>
    void updateBGMVolumeLabel()
    {
        if (null != BGMVolumeLabel)
        {
            // The stored volume is converted to a whole percent by truncation; for example, 0.756
            // shows as 75.
            int val = (int)(GameSystem.Instance.SaveDataInfo.VolumeBGM * 100f);
            BGMVolumeLabel.text = val.ToString();
        }
    }

    /// <summary>
    /// SE音量変更処理
    /// </summary>
    public void OnValueChangeSEVolumeSlider()
    {
        //音量を変更
        if (null != SEVolumeSlider)
        {
            GameSystem.Instance.SaveDataInfo.VolumeSE = SEVolumeSlider.value;

            changeFlag = true;
        }

        //テキスト表示を変更
        updateSEVolumeLabel();
    }

    /// <summary>
    /// SEの音量ラベル更新
    /// </summary>
    void updateSEVolumeLabel()
    {
        if (null != SEVolumeLabel)
        {
            // Same truncated percent as the BGM label; for example, 0.5 shows as 50.
            int val = (int)(GameSystem.Instance.SaveDataInfo.VolumeSE * 100f);
            SEVolumeLabel.text = val.ToString();
        }
    }

    void initializeNamePlatePullDown()
    {
        if (null != NamePlatePullDown)
        {
            // The list is rebuilt from scratch so repeated Initialize calls do not duplicate
            // entries. Every enum value gets one item, and the item matching the saved category
            // becomes the selection.
            NamePlatePullDown.items.Clear();

            NamePlateCell.ShowCategory currentCategory = GameSystem.Instance.SaveDataInfo.NamePlateCategory;
            foreach (NamePlateCell.ShowCategory category in System.Enum.GetValues(typeof(NamePlateCell.ShowCategory)))
            {
                string text = NamePlateCell.GetShowCategoryText(category);
                NamePlatePullDown.items.Add(text);
                if (category == currentCategory)
                {
                    NamePlatePullDown.value = text;
                }
            }
        }
    }

    NamePlateCell.ShowCategory namePlatePullDownValue
    {
        get
        {
            // Reverse lookup from the displayed text to a category; a null selection, or text that
            // matches no category, falls back to ShowCategory.All.
            if(null != NamePlatePullDown && null !=NamePlatePullDown.value)
            {
                string text = NamePlatePullDown.value;
                foreach (NamePlateCell.ShowCategory category in System.Enum.GetValues(typeof(NamePlateCell.ShowCategory)))
                {
                    string str = NamePlateCell.GetShowCategoryText(category);
                    if (text.Equals(str))
                    {
                        return category;
                    }
                }
            }
            return NamePlateCell.ShowCategory.All;
        }
    }
    public void OnValueChangeNamePlatePullDown()
    {
        // Only a real change of category marks the settings as changed; the input sound plays
        // either way.
        if(GameSystem.Instance.SaveDataInfo.NamePlateCategory != namePlatePullDownValue)
        {
            GameSystem.Instance.SaveDataInfo.NamePlateCategory = namePlatePullDownValue;

            changeFlag = true;
        }

        playSE("se_input");
    }

    public void PullDownButtonClick()
    {
        playSE("se_node");
    }

    void startServerSave()
    {
        startSaveServer(false);
    }

    void startServerSaveAndLogout()
    {
        startSaveServer(true);
    }

    /// <summary>
    /// Clears any earlier logout wait and stores isLogout so cbSaveOk knows whether to log out
    /// after a successful save.
    /// </summary>
    void startSaveServer(bool isLogout)
    {
        waitLogout = false;
        requestLogout = null;

        this.isLogout = isLogout;
        //サーバ保存のチュートリアルが必要か調べ、必要であれば吹き出しを表示する
		if (WorldData.TutorialInfo.Panel(WorldData.PlayerData, TutorialData.ID.SaveServer, startSave  , true)){
			// When Panel returns true, a tutorial bubble is shown and startSave has been passed to
			// it, so saving is not started here.
			return;
		}
		else
		{
			startSave();
		}
    }

    /// <summary>
    /// ゲームデータ終了待ち処理
    /// </summary>
    void waitLogoutProc()
    {
        // Does nothing unless a logout request is pending.
        if (waitLogout && null != requestLogout)
        {
            // While HttpManager reports traffic in progress, the request is left alone and checked
            // again next frame.
            if (GameSystem.Instance.HttpManager.IsCommunication)
            {
                return;
            }

            // Once the request finishes, the pending state is cleared so a logout can be requested
            // again; the result alert comes from the request callbacks.
            if (requestLogout.IsFinished)
            {
                waitLogout = false;
                requestLogout = null;
            }
        }
    }

    /// <summary>
    /// サーバ保存開始
    /// </summary>
    void startSave()
    {
        // Pending local changes are written before the server save begins.
        if (changeFlag)
        {
            changeFlag = false;
            GameSystem.Instance.WriteLocalSaveData();
        }
        // The result arrives through cbSaveOk or cbSaveNg.
        GameSystem.Instance.StartSaveProc(cbSaveOk, cbSaveNg , true , true);
    }

    /// <summary>
    /// コールバック：サーバ保存成功
    /// </summary>
    void cbSaveOk()
    {
        // isLogout was set by startSaveServer for this save.
        if (isLogout)
        {
            logout();
        }
        else
        {
            // This alert's Close button calls CloseButtonClick on this panel's own object.
            Root.AddAlertPanel(
                AbstractRoot.AlertType.Normal,
                SystemText.ServerSaveSuccess.GetText(),
                new AlertPanel.ButtonParam(SystemText.Close.GetText(), gameObject, "CloseButtonClick", image: AtlasImage.button_foot_green)
            );
        }
    }

    /// <summary>
    /// コールバック：サーバ保存失敗
    /// </summary>
    void cbSaveNg()
    {
        Root.AddAlertPanel(
            AbstractRoot.AlertType.Normal,
            SystemText.ServerSaveError.GetText(),
            new AlertPanel.ButtonParam(SystemText.Close.GetText(), gameObject, "CloseButtonClick", image: AtlasImage.button_foot_green)
        );
    }

    /// <summary>
    /// ログアウト
    /// </summary>
    void logout()
    {
        // While a request is pending, further calls are ignored, so only one logout request exists
        // at a time; waitLogoutProc clears the flag when the request finishes.
        if (!waitLogout)
        {
            waitLogout = true;
            requestLogout = new LogoutRequest(onFinishLogoutRequest, onErrorLogoutRequest);
        }
    }

    /// <summary>
    /// コールバック：ログアウト成功
    /// </summary>
    void onFinishLogoutRequest(HttpRequest req)
    {
        // The alert's button calls nextButtonClick, which returns to the title.
        Root.AddAlertPanel(
            AbstractRoot.AlertType.Normal,
            SystemText.LogoutSuccess.GetText(),
            new AlertPanel.ButtonParam(SystemText.GoNext.GetText(), gameObject, "nextButtonClick", image: AtlasImage.button_foot_green)
        );
    }

    /// <summary>
    /// コールバック：ログアウト失敗
    /// </summary>
    void onErrorLogoutRequest(HttpRequest req)
    {
        // A failed logout reuses the server-save error text.
        Root.AddAlertPanel(
            AbstractRoot.AlertType.Normal,
            SystemText.ServerSaveError.GetText(),
            new AlertPanel.ButtonParam(SystemText.Close.GetText(), gameObject, "CloseButtonClick", image: AtlasImage.button_foot_green)
        );
    }

    /// <summary>
    /// ボタン：次へ
    /// </summary>
    void nextButtonClick()
    {
        playSE("se_ok");
        // After a successful logout, the game returns to the title screen.
        GameSystem.Instance.GoTitle();
    }

    /// <summary>
    /// 利用制限ボタン押下
    /// </summary>
    public void LegalButtonClick()
    {
        Root.AddWebPanel(GameSystem.URLType.Regal);
        playSE("se_ok");
    }

    /// <summary>
    /// 利用規約ボタン押下
    /// </summary>
    public void TermsOfServiceButtonClick()
    {
        Root.AddWebPanel(GameSystem.URLType.TermsOfService);
        playSE("se_ok");
    }

    /// <summary>
    /// 制作スタッフボタン押下
    /// </summary>
    public void ProductionStaffButtonClick()
    {
        Root.AddWebPanel(GameSystem.URLType.ProductionStaff);
        playSE("se_ok");
    }

    /// <summary>
    /// アカウント設定ボタン押下
    /// </summary>
    public void AccountButtonClick()
    {
        Root.AddAccountSettingPanel();
        playSE("se_ok");
    }

    /// <summary>
    /// サーバ保存ボタン押下
    /// </summary>
    public void SaveServerButtonClick()
    {
        // Back sends alertCloseButtonClick and OK sends saveServerOKButtonClick to this panel's
        // object, so the save starts only after confirmation.
        Root.AddAlertPanel(
            AbstractRoot.AlertType.Normal,
            SystemText.ServerSaveConfirm.GetText(),
            new AlertPanel.ButtonParam[] {
                new AlertPanel.ButtonParam(SystemText.Back.GetText(), gameObject, "alertCloseButtonClick", image: AtlasImage.button_foot_green),
                new AlertPanel.ButtonParam(SystemText.OK.GetText(), gameObject, "saveServerOKButtonClick", image: AtlasImage.button_foot_green)
            }
        );

        playSE("se_ok");
    }

    void saveServerOKButtonClick()
    {
        //ゲスト状態であればアカウント設定を促す
        if (WorldData.IsGuestAccount)
        {
            // The warning appears only when the current time is more than one day past
            // guestAccountWarningDate. Because the field is static, an answer recorded at time T
            // skips the warning for any save before T plus one day while the process runs.
            var d = guestAccountWarningDate.AddDays(1);
            if (d.Ticks < GameSystem.Instance.GetNowDateTime.Ticks)
            {
                Root.AddAlertPanel(
                    AbstractRoot.AlertType.Normal,
                    SystemText.ServerSaveGuestWarning.GetText(),
                    new AlertPanel.ButtonParam[] {
                        new AlertPanel.ButtonParam(SystemText.Later.GetText(), gameObject, "saveServerGuestWarningLaterButtonClick", image: AtlasImage.button_foot_green),
                        new AlertPanel.ButtonParam(SystemText.ToSet.GetText(), gameObject, "saveServerGuestWarningToSetButtonClick", image: AtlasImage.button_foot_green)
                    }
                );
            }
            else
            {
                //1日以内であればアカウントチェックしないで保存を進める
                startServerSave();
            }
        }
        else
        {
            //ゲスト以外はそのまま保存に進む
            startServerSave();
        }
        playSE("se_ok");
    }

    void saveServerGuestWarningLaterButtonClick()
    {
        playSE("se_ok");
        // Recording the answer time suppresses the warning for one day, and the save then proceeds
        // with the guest account.
        guestAccountWarningDate = GameSystem.Instance.GetNowDateTime;
        //アカウント設定後でもゲストに見えるため、いったん設定を無視する
        startServerSave();
    }

    void saveServerGuestWarningToSetButtonClick()
    {
        // Recording the time suppresses the guest warning for one day, and startServerSave is
        // handed to the account setting panel.
        playSE("se_ok");
        //1日以内であればアカウントチェックしないで保存を進める
        guestAccountWarningDate = GameSystem.Instance.GetNowDateTime;
        //アカウント設定の確認後、アカウント設定パネルを表示
        Root.AddAccountSettingPanel(startServerSave);
    }

    /// <summary>
    /// ログアウトボタン押下
    /// </summary>
    public void LogoutButtonClick()
    {
        // Uses the same two-button confirmation as server saving; OK leads to saving and then
        // logging out.
        Root.AddAlertPanel(
            AbstractRoot.AlertType.Normal,
            SystemText.LogoutConfirm.GetText(),
            new AlertPanel.ButtonParam[] {
                new AlertPanel.ButtonParam(SystemText.Back.GetText(), gameObject, "alertCloseButtonClick", image: AtlasImage.button_foot_green),
                new AlertPanel.ButtonParam(SystemText.OK.GetText(), gameObject, "logoutOKButtonClick", image: AtlasImage.button_foot_green)
            }
        );

        playSE("se_ok");
    }

    void logoutOKButtonClick()
    {
        // The logout happens only after a successful server save, through cbSaveOk.
        startServerSaveAndLogout();
        playSE("se_ok");
    }

    public void NicknameSettingButtonClick()
    {
        playSE("se_ok");
        Root.AddNicknameSettingPanel();
    }
}

/// <summary>
/// 設定のトグル
/// </summary>
public class ConfigSettingsToggle : MonoBehaviour
{
    /// <summary>
    /// Chooses which saved animation mode this toggle group reads and writes.
    /// </summary>
    public enum SettingsType
    {
        ExploreAnimation,       // 探索画面アニメ
        BattleAnimation,        // 戦闘画面アニメ
    }

    public SettingsType Type = SettingsType.ExploreAnimation;

    public UIToggle[] Checks;

    /// <summary>
    /// 値が変更されているかどうか
    /// </summary>
    bool isChanged = false;

    /// <summary>
    /// 現在の設定値を取得・更新
    /// </summary>
    /// <value>The current mode.</value>
    int currentMode
    {
        // Any Type other than ExploreAnimation maps to BattleAnimationMode.
        get
        {
            switch(Type)
            {
                case SettingsType.ExploreAnimation:
                    return (int)GameSystem.Instance.SaveDataInfo.ExploreAnimationMode;
                default:
                    return (int)GameSystem.Instance.SaveDataInfo.BattleAnimationMode;
            }
        }

        set
        {
            switch(Type)
            {
                case SettingsType.ExploreAnimation:
                    // The index is cast directly to AnimationMode, so Check1 stores value 0,
                    // Check2 stores 1 and Check3 stores 2.
                    GameSystem.Instance.SaveDataInfo.ExploreAnimationMode = (GameSystem.LocalSaveData.AnimationMode)value;
                    break;
                default:
                    GameSystem.Instance.SaveDataInfo.BattleAnimationMode = (GameSystem.LocalSaveData.AnimationMode)value;
                    break;
            }
        }
    }

    /// <summary>
    /// 値が変更されているかどうか
    /// </summary>
    /// <value><c>true</c> if this instance is changed; otherwise, <c>false</c>.</value>
    public bool IsChanged
    {
        get{ return isChanged; }
    }

    /// <summary>
    /// ボタンの初期値を表示
    /// </summary>
    public void Reflesh()
    {
        for (int i = 0; i < Checks.Length; i++)
        {
            UIToggle t = Checks[i];
            if (null != t)
            {
                // The toggle whose array index equals the saved mode starts checked; for example,
                // mode 1 checks Checks[1]. The groups become 1 for explore and 2 for battle, which
                // keeps the two settings independent.
                t.startsActive = (i == currentMode);
                t.group = (int)Type + 1; // 0は特殊なグループにするので+1する

            }
        }
    }

    /// <summary>
    /// Check1ボタンをクリック
    /// </summary>
    public void Check1ButtonClick()
    {
        // Clicking the option already selected changes nothing and plays no sound. Otherwise the
        // new mode is written to SaveDataInfo and IsChanged becomes true.
        if(currentMode != 0)
        {
            currentMode = 0;
            isChanged = true;
            GameSystem.Instance.AudioManager.PlaySE("se_switch");
        }
    }

    /// <summary>
    /// Check2ボタンをクリック
    /// </summary>
    public void Check2ButtonClick()
    {
        if (currentMode != 1)
        {
            currentMode = 1;
            isChanged = true;
            GameSystem.Instance.AudioManager.PlaySE("se_switch");
        }
    }

    /// <summary>
    /// Check3ボタンをクリック
    /// </summary>
    public void Check3ButtonClick()
    {
        if (currentMode != 2)
        {
            currentMode = 2;
            isChanged = true;
            GameSystem.Instance.AudioManager.PlaySE("se_switch");
        }
    }
}
