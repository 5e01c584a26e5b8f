/*
 * Drives the login bonus sequence by stepping through MasterLoginbonus.TypeLogin values from
 * Monthly up to Offline. For each type it checks whether a gift check is due, starts the matching
 * request on a fresh LoginbonusData, and polls the result every frame from Update. A result with a
 * gift shows the stamp panel for monthly-style types and Short, or plays a slide-in effect and
 * then shows the offline action panel. A warned or skipped result moves straight to the next type,
 * and an error shows an alert. Child panels call ChangeNextType when they close; at Offline this
 * closes the panel, which resumes paused animals, runs the finish delegate and saves if anything
 * was granted.
 */
using UnityEngine;

#pragma warning disable 219

/// <summary>
/// ログインボーナスパネル
/// </summary>
public class LoginBonusPanel : AbstractPanel
{
    #region Constructor&Defatul members

    /// <summary>
    /// ログインボーナスパネル
    /// </summary>
    public LoginBonusStampPanel MonthlyPanel;

    /// <summary>
    /// ログインボーナスパネル
    /// </summary>
    public LoginBonusStampPanel ShortPanel;

    /// <summary>
    /// ログインボーナスパネル
    /// </summary>
    public LoginBonusOfflineActionPanel OfflineActionPanel;

    /// <summary>
    /// ログインボーナスデータ
    /// </summary>
    private LoginbonusData loginBonusData = null;

    /// <summary>
    /// ログインボーナスの種類
    /// </summary>
    private MasterLoginbonus.TypeLogin currentType = MasterLoginbonus.TypeLogin.Monthly;

    /// <summary>
    /// 通信中フラグ
    /// </summary>
    private bool isCommunication = false;

    ///<summary>
    /// セーブするかどうか
    /// </summary>
    private bool flagSave = false;

    /// <summary>
    /// オフラインアクションを強制終了するかどうかのフラグ
    /// </summary>
    private bool isForceEndOfflineAction = false;

    /// <summary>
    /// オフラインアクション終了時に処理追加したい場合に使用するデリゲート
    /// </summary>
    protected FinishedDelegate finishedDelegate = null;

    #endregion
    #region PublicAccessor

    /// <summary>
    /// ログインボーナスデータ
    /// </summary>
    public LoginbonusData Data
    {
        get
        {
            // Child panels read titles, dates, month and lists through this property.
            return loginBonusData;
        }
    }

    #endregion
    #region Forceの操作

    /// <summary>
    /// 更新
    /// </summary>
    void Update()
    {
        //リクエストプロック
        requestProc();
    }

    #endregion
    #region initialize

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="isForceEndOfflineAction">オフラインアクションを強制終了するかどうか</param>
    /// <param name="finishedDelegate">終了時のデリゲート</param>
    public void Initialize(bool isForceEndOfflineAction = false, FinishedDelegate finishedDelegate = null)
    {
        // Cleared at the start, so a reused panel saves only if this run showed a bonus.
        flagSave = false;
        base.initialize();

        this.isForceEndOfflineAction = isForceEndOfflineAction;
        this.finishedDelegate = finishedDelegate;

        // ログインボーナスデータの作成（全体開始処理）
        loginBonusData = new LoginbonusData();

        
        if (loginBonusData != null)
        {
            //アニメーション等を停止
            WorldData.PauseAllAnimals(WorldData.PauseMode.LoginBonus);
            // Every run starts at Monthly, and later types are reached only through
            // ChangeNextType. Animals paused just above are resumed only in Close, so every way
            // out of the sequence has to pass through Close.
            changeType(MasterLoginbonus.TypeLogin.Monthly);
            
        }
        else
        {
            // ログインボーナスのデータが無ければ、パネルを閉じる
            Close();
        }
    }

    /// <summary>
    /// パネル用に機能制限パネルを追加する(オーバーライドして使う)
    /// </summary>
    protected override void addMaskCollider() { }

    #endregion
    #region タイプの管理

    /// <summary>
    /// タイプ変更
    /// </summary>
    /// <param name="type">
    /// 変更先のログインボーナタイプ
    /// </param>
    private void changeType(MasterLoginbonus.TypeLogin type)
    {
        //リクエスト
        this.currentType = type;
        // Input is disabled and all three child panels are hidden before the request. This keeps
        // anything left from the previous type from staying visible or clickable while the new one
        // is fetched.
        this.PanelEnabled = false;
        MonthlyPanel.gameObject.SetActive(false);
        ShortPanel.gameObject.SetActive(false);
        OfflineActionPanel.gameObject.SetActive(false);
        // May finish within this call: when no check is due, startRequest calls requestEmpty,
        // which comes back into changeType for the following type.
        startRequest();
    }

    /// <summary>
    /// 次のログインボーナスへ
    /// </summary>
    public void ChangeNextType()
    {
        // The next type is the current enum value plus one. Once Offline is reached, Close ends
        // the sequence instead.
        if (currentType >= MasterLoginbonus.TypeLogin.Offline)
        {
            Close();
        }
        else
        {
            changeType(currentType + 1);
        }
    }

    /// <summary>
    /// 開始リクエストメソッド
    /// </summary>
    private void startRequest()
    {
        // Prevents a second request while one is in flight. isCommunication becomes true only
        // after a request was actually sent, because skipped types return early through
        // requestEmpty.
        if (this.isCommunication == false)
        {//通信してない
            switch (this.currentType)
            {
                case MasterLoginbonus.TypeLogin.Monthly:
                case MasterLoginbonus.TypeLogin.Premium:
                    // Monthly and Premium share the monthly check mode, request and result fields.
                    // When TestNeedGiftCheck reports no check is due, the type is skipped without
                    // any request.
                    if (WorldData.TestNeedGiftCheck(BonusRequest.GiftMode.MonthlyCheck))
                    {
                        loginBonusData.MonthlyCheckRequest();
                    }
                    else
                    {
                        requestEmpty();
                        return;
                    }
                    break;

                case MasterLoginbonus.TypeLogin.Short:
                    if (WorldData.TestNeedGiftCheck(BonusRequest.GiftMode.ShortCheck))
                    {
                        loginBonusData.ShortCheckRequest();
                    }
                    else
                    {
                        requestEmpty();
                        return;
                    }
                    break;

                case MasterLoginbonus.TypeLogin.Offline:
                    if (WorldData.TestNeedGiftCheck(BonusRequest.GiftMode.OfflineCheck))
                    {
                        //強制的に終了するなら終了
                        if (isForceEndOfflineAction == false)
                        {
                            // Both the check request and the final request report back through the
                            // same Offline error, warning and gift fields that requestProc polls.
                            loginBonusData.OfflineCheckRequest();
                        }
                        else
                        {
                            loginBonusData.OfflineFinalRequest();
                        }
                    }
                    else
                    {
                        requestEmpty();
                        return;
                    }
                    break;
            }

            //　ここでtrueにして初めて通信中になる。
            this.isCommunication = true;
        }
    }

    /// <summary>
    /// リクエストプロック
    /// </summary>
    private void requestProc()
    {
        // Polled every frame. For each type, an error shows an alert, and a warning records the
        // check date and skips the type. Otherwise the request stays in progress, with
        // isCommunication still true, until its gift object becomes non-null.
        if (this.isCommunication == true)
        {//通信中

            switch (this.currentType)
            {
                case MasterLoginbonus.TypeLogin.Monthly:
                case MasterLoginbonus.TypeLogin.Premium:
                    if (loginBonusData.IsErrorMonthly == false)
                    {
                        if (loginBonusData.IsWarningMonthly == false)
                        {
                            if (loginBonusData.MonthlyGift != null)
                            {
                                // The check date is recorded just before the child panel opens. It
                                // is recorded only on success or warning, never on error.
                                WorldData.UpdateGiftCheckDate(BonusRequest.GiftMode.MonthlyCheck);
                                requestSuccess();
                            }
                        }
                        else
                        {//処理をスキップすための仕組み
                            WorldData.UpdateGiftCheckDate(BonusRequest.GiftMode.MonthlyCheck);
                            requestEmpty();
                        }
                    }
                    else
                    {//通信エラー
                        requestError();
                    }
                    break;

                case MasterLoginbonus.TypeLogin.Short:
                    if (loginBonusData.IsErrorShort == false)
                    {
                        if (loginBonusData.IsWarningShort == false)
                        {
                            if (loginBonusData.ShortGift != null)
                            {
                                WorldData.UpdateGiftCheckDate(BonusRequest.GiftMode.ShortCheck);
                                requestSuccess();
                            }
                        }
                        else
                        {//処理をスキップすための仕組み
                            WorldData.UpdateGiftCheckDate(BonusRequest.GiftMode.ShortCheck);
                            requestEmpty();
                        }
                    }
                    else
                    {//通信エラー
                        requestError();
                    }
                    break;

                case MasterLoginbonus.TypeLogin.Offline:

                    if (loginBonusData.IsErrorOffline == false)
                    {
                        if (loginBonusData.IsWarningOffline == false)
                        {
                            // An unfinished offline action counts as a skip without recording the
                            // check date. No reward panel is shown, and because Offline is handled
                            // as the end, the panel closes.
                            if (loginBonusData.IsFinishedOfflineAction == false)
                            {
                                //オフラインアクションが終了してないなら成功になって欲しくない
                                requestEmpty();
                            }
                            else if (loginBonusData.OfflineGift != null)
                            {
                                WorldData.UpdateGiftCheckDate(BonusRequest.GiftMode.OfflineCheck);
                                requestSuccess();
                            }
                        }
                        else
                        {//処理をスキップすための仕組み
                            WorldData.UpdateGiftCheckDate(BonusRequest.GiftMode.OfflineCheck);
                            requestEmpty();
                        }
                    }
                    else
                    {//通信エラー
                        requestError();
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// リクエストが成功した場合
    /// </summary>
    private void requestSuccess()
    {
        // Clearing isCommunication stops requestProc from reporting success again on the next
        // frame. PanelEnabled restores the input that changeType turned off.
        this.isCommunication = false;
        this.PanelEnabled = true;

        switch (currentType)
        {
            case MasterLoginbonus.TypeLogin.Monthly:
            case MasterLoginbonus.TypeLogin.Premium:
                // Each shown type sets flagSave, so Close saves once at the end of the sequence.
                flagSave = true;
                MonthlyPanel.gameObject.SetActive(true);
                // The stamp panel gets this panel as parent, today's gift and the whole list for
                // the period, and calls ChangeNextType back when it closes.
                MonthlyPanel.Initialize(this, loginBonusData.MonthlyGift, loginBonusData.ListMonthly);
                break;

            case MasterLoginbonus.TypeLogin.Short:
                flagSave = true;
                ShortPanel.gameObject.SetActive(true);
                ShortPanel.Initialize(this, loginBonusData.ShortGift, loginBonusData.ListShort);
                break;

            case MasterLoginbonus.TypeLogin.Offline:
                this.flagSave = true;
                // The offline panel is initialized now but stays hidden. The effect's first
                // callback saves the player data, and its second one activates the panel, whose
                // Update then starts the reward phase.
                this.Root.AddSlideInEffectPanel(AbstractRoot.SlideInEffectType.Caravan, offlineActionEffectAnimationFinished, offlineActionEffectFinished);
                this.OfflineActionPanel.Initialize(this, loginBonusData.OfflineGift, loginBonusData.ListOffline);
                //ログを書き込んだのでセーブしておきます(メールが無いだけのセーブしていないこともあるため)
                break;
        }
    }

    /// <summary>
    /// オフラインアクションの帰還アニメーションが終了した
    /// </summary>
    private void offlineActionEffectAnimationFinished()
    {
        WorldData.SavePC(true, false);
    }
    //オフラインアクションのアニメーション
    private void offlineActionEffectFinished()
    {
        this.OfflineActionPanel.gameObject.SetActive(true);
    }
    /// <summary>
    /// リクエストがスキップ状態で終わった場合
    /// </summary>
    private void requestEmpty()
    {
        // Also used when no check is due, so a skipped type leads to the next type or, at Offline,
        // to Close.
        this.isCommunication = false;
        ChangeNextType();
    }

    /// <summary>
    /// リクエストがエラーの場合
    /// </summary>
    private void requestError()
    {
        // The current type is left as it is. The alert's OK button names CloseButtonClick on this
        // panel's game object as its target.
        this.isCommunication = false;

        this.Root.AddAlertPanel(AbstractRoot.AlertType.Normal,
                                SystemTextExt.GetText(SystemText.CommunicationError),
                                new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.OK),
                                                           this.gameObject,
                                                           "CloseButtonClick"));
    }

    #endregion

    #region Class

    /// <summary>
    /// Receives this run's LoginbonusData when the panel closes.
    /// </summary>
    public delegate void FinishedDelegate(LoginbonusData loginbonusData);

    #endregion

    #region Overrideメソッド

    /// <summary>
    /// 閉じます
    /// </summary>
    public override void Close()
    {
        //アニメーション等をポーズ状態から可動状態に戻す
        WorldData.ResumeAllAnimals(WorldData.PauseMode.LoginBonus);
        

        // Cleared after the call, so a second Close cannot run the delegate twice.
        if (finishedDelegate != null)
        {
            finishedDelegate(loginBonusData);
            finishedDelegate = null;
        }

        // The save runs after base.Close and only when at least one type was shown in this run.
        base.Close();
        if (flagSave == true)
        {//何かを書き込んだ場合はセーブ
            WorldData.SavePC(false, true);
        }
    }

    #endregion
}
