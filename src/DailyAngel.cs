/*
 * Runs one in-game day change as a fixed chain of phases. Start pauses all animals and fills a
 * delegate array whose slots follow the DailyFuncs order. Update then keeps calling the current
 * phase and stepping the index while pauseFlag is clear. Most phases change world data, queue a
 * text with addMessage and clear the flag, so the next phase runs in the same frame. The queued
 * texts are shown one at a time from the ByeBye phase on. The quest alerts and the save stop the
 * chain until a button or save callback clears the flag, and after Finish the area event is ended
 * and the component destroys its own GameObject.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Update destroys this component's GameObject once Finish has run, so each instance walks through
/// the phases a single time.
/// </summary>
public class DailyAngel : MonoBehaviour {

    /// <summary>
    /// デリゲート
    /// </summary>
    private delegate void dailyFunction();

    /// <summary>
    /// 実行フェーズ
    /// </summary>
    private enum DailyFuncs : int {
        /// <summary>
        /// The numeric values index the functions array, so each member must sit at the same
        /// position as its delegate in the array built by Start. Adding a phase means inserting it
        /// in both places in the same order. Finish must remain the highest value, because Update
        /// stops stepping there.
        /// </summary>
        Init = 0,
        Hello = 1,
        DailyInit = 2,
        Resignation = 3,
        Payment = 4,
        FarmSupport = 5,
        ReportDate = 6,
        ReportDead = 7,
        Friends = 8,
        Deaths = 9,
        ReportMarry = 10,
        ReportBorn = 11,
        Notice = 12,
        TravelerOut = 13,
        SuplementK = 14,
        SuplementT = 15,
        SuplementS = 16,
        SuplementP = 17,
        PeopleToTraveler = 18,
        TravelerIn = 19,
        ByeBye = 20,
        CancelQuest = 21,
        NewQuest = 22,
        Save = 23,
        TutorialGuide = 24,
        Finish = 25,
    }

    /// <summary>再生一時停止中</summary>
    private bool pauseFlag;

    /// <summary>サーバーセーブ待ち</summary>
	private bool waitSave = false;

    /// <summary>作業関数</summary>
    private dailyFunction[] functions;

    /// <summary>実行フェーズ</summary>
    private DailyFuncs indexFunc;

    /// <summary>誕生日</summary>
    private List<HumanData> listBirthday;

    /// <summary>生まれた</summary>
    private List<HumanData> listBorn;

    /// <summary>独身女夫</summary>
    private List<HumanData> listNoChildCouple;

    /// <summary>独身男</summary>
    private List<HumanData> listSingleMale;

    /// <summary>独身女</summary>
    private List<HumanData> listSingleFemale;

    /// <summary>最も子が少ない母親</summary>
    private HumanData minChildMama;

    /// <summary>この日が特異な命日</summary>
    private HumanData kitoku = null;

    //------------------------------------------------------------
    //メッセージパネル
    //------------------------------------------------------------

    /// <summary>天使ちゃん</summary>
    private AngelPanel angelPanel;

    /// <summary>鳴るよパネル</summary>
    private AlertPanel alertPanel;

    //------------------------------------------------------------
    //変数
    //------------------------------------------------------------

    /// <summary>毎日のお給料</summary>
    private int payment;

    /// <summary>メッセージコレクション天使</summary>
    private List<string> listMessages;

    /// <summary>デリゲート</summary>
    private dailyFunction execute
    {
        // Reading execute sets pauseFlag before handing back the phase, so every phase starts
        // paused and has to clear the flag itself to let Update go on. A phase that leaves it set
        // stops the loop until a panel or save callback clears it, and the loop then resumes on a
        // later frame.
        get
        {
            // いちいちこの関数を呼び出して一時停止する
            // WaitOneFrameの原因
            this.pauseFlag = true;
            // Indexes by the enum value; Update never steps past Finish, so the index stays inside
            // the array.
            return this.functions[(int)this.indexFunc];
        }
    }

    /// <summary>ルート</summary>
    private AbstractRoot root
    {
        // Looked up again on every access rather than cached; used to create the angel, alert and
        // mission list panels.
        get { return AbstractRoot.Find(); }
    }

    /// <summary>メッセージ追加</summary>
    /// <param name="message">表示メッセージ</param>
    private void addMessage(string message)
    {
        // A null message means the phase has nothing to say, so phases can pass their msg variable
        // without checking it first.
        if (message == null) {
            return;
        }

        // The list is created on first use; showAngelPanel treats a null list the same as an empty
        // one.
        if (this.listMessages == null) {
            this.listMessages = new List<string>();
        }

        this.listMessages.Add(message);
    }

    ///----------------------------------------------------------
    /// <summary>
    /// 初期化
    ///  (engine)
    /// </summary>
    ///----------------------------------------------------------
    public void Start()
    {
        //--------------------------
        // 全ペットの位置を青点滅
        //--------------------------
        WorldData.PauseAllAnimals(WorldData.PauseMode.DailyAngel);

        // Starts at the first phase; Update raises this after each phase call.
        indexFunc = DailyFuncs.Init;

        // 作業関数をセット
        functions = new dailyFunction[] {
            // フェーズ.初期化
            new dailyFunction(dailyPhaseInit),
            // フェーズ.おはよう
            new dailyFunction(dailyPhaseHello),
            // フェーズ.毎日初期化
            new dailyFunction(dailyPhaseDailyInit),
            // フェーズ.職を辞する
            new dailyFunction(dailyPhaseResignation),
            // フェーズ.給金
            new dailyFunction(dailyPhasePayment),
            // フェーズ.農家補助（エングレーム）
            new dailyFunction(dailyPhaseFarmSupport),
            // フェーズ.レポート（情報）
            new dailyFunction(dailyPhaseReportDate),
            // フェーズ.レポート（死亡）
            new dailyFunction(dailyPhaseReportDead),
            // フェーズ.親密になった人物
            new dailyFunction(dailyPhaseFriends),
            // フェーズ.寿命
            new dailyFunction(dailyPhaseDeath),
            // フェーズ.レポート（結婚）
            new dailyFunction(dailyPhaseReportMarry),
            // フェーズ.レポート（出生）
            new dailyFunction(dailyPhaseReportBorn),
            // フェーズ.気づき
            new dailyFunction(dailyPhaseNotice),
            // フェーズ.旅人が（補充でいなくなる）
            new dailyFunction(dailyPhaseTravelerOut),
            // フェーズ.国王補充
            new dailyFunction(dailyPhaseSupplementKing),
            // フェーズ.神殿補充
            new dailyFunction(dailyPhaseSupplementTemple),
            // フェーズ.ドーズ補充
            new dailyFunction(dailyPhaseSuplementStriker),
            // フェーズ.雑踏補充
            new dailyFunction(dailyPhaseSupplementPeople),
            // フェーズ.旅人に
            new dailyFunction(dailyPhasePeopleToTraveler),
            // フェーズ.旅人登場
            new dailyFunction(dailyPhaseTravelerIn),
            // フェーズ.おやすみ
            new dailyFunction(dailyPhaseByeBye),
            // フェーズ.クエストキャンセル
            new dailyFunction(dailyPhaseCancelQuest),
            // フェーズ.クエスト
            new dailyFunction(dailyPhaseNewQuest),
            // フェーズ.セーブ
            new dailyFunction(dailyPhaseSave),
            // フェーズ.チュートリアルガイド
            new dailyFunction(dailyPhaseTutorialGuide),
            // フェーズ.終了
            new dailyFunction(dailyPhaseFinish),
        };

        // Cleared so the first Update enters its loop; the execute getter sets it again before
        // each phase.
        this.pauseFlag = false;
        this.kitoku    = null;
    }

    ///----------------------------------------------------------
    /// <summary>
    /// 更新
    ///  (engine)
    /// </summary>
    ///----------------------------------------------------------
    public void Update()
    {
        //------------
        // 作業関数
        //------------
        while(!this.pauseFlag) {
            // Calls the current phase. Many phases can run within one frame, as long as each
            // clears pauseFlag.
            this.execute();
            // The index moves on even when the phase has just paused, so a resumed loop starts
            // with the following phase. Example: ByeBye shows a panel and pauses, the index
            // becomes CancelQuest, and after the last OK click the next Update runs CancelQuest.
            // ReportBorn relies on this by lowering the index itself so that it runs again.
            if (this.indexFunc < DailyFuncs.Finish) {
                ++this.indexFunc;
            } else {
                // When no area controller exists, only the object is destroyed.
                if (AreaController.Instance != null) {
                    AreaController.Instance.EndEvent(ScheduleSystem.EventLabel.Unknown, null, null, null, null);
                }

                // Destroying the GameObject ends the sequence; break leaves the loop because the
                // flag could still be clear.
                UnityEngine.Object.Destroy(this.gameObject);
                break;
            }
        }
    }

    /// <summary>天使の発言を表示</summary>
    /// <returns>天使発言の接続に成功済み・true</returns>
    private bool showAngelPanel()
    {
        bool result = false;

        // Messages are taken in the order they were queued, and each call consumes at most one, so
        // the queue drains one OK click at a time.
        if (this.listMessages != null && this.listMessages.Count > 0) {
            // The result is true whenever a message exists, because createAngelPanel reports
            // success even if no panel could be created.
            result = createAngelPanel(this.listMessages[0]);
            this.listMessages.RemoveAt(0);
        }

        return result;
    }

    /// <summary>天使の発言</summary>
    /// <param name="message">メッセージ</param>
    /// <returns>天使発言の接続に成功済み・true</returns>
    private bool createAngelPanel(string message)
    {
        if (message == null) {
            return false;
        }

        // Only one of the two panels is kept open at a time; opening the angel panel closes any
        // alert panel.
        closeAlertPanel();

        // 天使パネル
        if (this.angelPanel == null) {
            // The first message creates the panel with angelOKButtonClick as its handler; later
            // messages reuse it through SetMessage, so one panel steps through the whole queue.
            GameObject newObj = root.AddAngelPanel(message, this.angelOKButtonClick, false);
            if (newObj != null) {
                this.angelPanel = newObj.GetComponent<AngelPanel>();
            }
        } else {
            this.angelPanel.SetMessage(message);
        }

        // Returns true also when AddAngelPanel gave null, so the caller stays paused either way.
        return true;
    }

    /// <summary>アラートパネルを鳴らす</summary>
    /// <param name="message">メッセージ</param>
    /// <param name="method1">ボタン1を押したときに呼ぶメソッド</param>
    /// <param name="btn1">ボタン1のラベル</param>
    /// <param name="method2">ボタン2を押したときに呼ぶメソッド</param>
    /// <param name="btn2">ボタン2のラベル</param>
    /// <returns>メソッドを呼び出したらtrue</returns>
    private bool createAlertPanel(string message, string method1, string btn1, string method2, string btn2)
    {
        // Showing an alert closes the angel panel and drops its reference, so a later angel
        // message creates a new panel.
        closeAngelPanel();

        List<AlertPanel.ButtonParam> btn = new List<AlertPanel.ButtonParam>();
        if (method1 != null) {
            // Handlers are passed as method names on this GameObject, so the strings given by
            // callers must match private methods of this class, such as missionOKButtonClick.
            btn.Add(new AlertPanel.ButtonParam(btn1, this.gameObject, method1, false, AtlasImage.button_foot_green));
        }
        if (method2 != null) {
            btn.Add(new AlertPanel.ButtonParam(btn2, this.gameObject, method2, false, AtlasImage.button_foot_green));
        }

        // With no handler names no panel is shown, yet the method still returns true and the phase
        // stays paused.
        if (0 < btn.Count) {
            if (this.alertPanel == null) {
                GameObject newObj = root.AddAlertPanel(AbstractRoot.AlertType.Normal, message, btn.ToArray(), null, true);
                if (newObj != null) {
                    this.alertPanel = newObj.GetComponent<AlertPanel>();
                }
            } else {
                // An existing alert panel is reinitialized with the new text and buttons instead
                // of a second one being opened.
                this.alertPanel.Initialize(message, btn.ToArray(), null, true);
            }
        }

        return true;
    }

    /// <summary>フェーズ終了</summary>
    private void finishPause()
    {
        // Shows the next queued message and stays paused while one exists; once the queue is empty
        // the flag clears and Update continues on its next call.
        this.pauseFlag = showAngelPanel();

        // From ByeBye on, an empty queue also closes both panels. Phases before ByeBye only queue
        // text and open no panel.
        if (!this.pauseFlag && DailyFuncs.ByeBye <= this.indexFunc) {
            closeAngelPanel();
            closeAlertPanel();
        }
    }

    /// <summary>天使パネルを閉じる</summary>
    private void closeAngelPanel()
    {
        // Close is called before the reference is dropped, so the next message builds a fresh
        // panel.
        if (this.angelPanel != null) {
            this.angelPanel.Close();
            this.angelPanel = null;
        }
    }

    /// <summary>アラートパネルを閉じる</summary>
    private void closeAlertPanel()
    {
        // Dropping the reference makes createAlertPanel build a new alert next time.
        if (this.alertPanel != null) {
            this.alertPanel.Close();
            this.alertPanel = null;
        }
    }

    /// <summary>天使OK</summary>
    private void angelOKButtonClick()
    {
        // Serves as the angel panel's OK handler and, by name, as the OK button of the new quest
        // alert.
        GameSystem.Instance.AudioManager.PlaySE("se_ok");
        finishPause();
    }

    /// <summary>ミッションOK</summary>
    private void missionOKButtonClick()
    {
        GameSystem.Instance.AudioManager.PlaySE("se_ok");
        // OK on the ended quest alert cancels the player's daily quest before the sequence
        // resumes.
        WorldData.PlayerData.CancelDailyQuest();
        finishPause();
    }

    /// <summary>ミッションリスト</summary>
    private void missionListButtonClick()
    {
        GameSystem.Instance.AudioManager.PlaySE("se_ok");
        // The mission list gets missionListClosed as its close handler; an angel panel, if one is
        // held, is hidden meanwhile rather than closed.
        root.AddMissionListPanel(missionListClosed);

        if (this.angelPanel != null) {
            this.angelPanel.gameObject.SetActive(false);
        }
    }

    /// <summary>ミッションリスト OK</summary>
    private void missionListClosed()
    {
        // The angel panel is shown again and the sequence resumed only when an angel panel
        // reference is held.
        if (this.angelPanel != null) {
            this.angelPanel.gameObject.SetActive(true);
            finishPause();
        }
    }

    /// <summary>保存OK</summary>
    private void serverSaveOKButtonClick()
    {
        GameSystem.Instance.AudioManager.PlaySE("se_ok");
        // Starts the server save first and closes the panels afterwards; the save callbacks clear
        // the pause.
        startSave(true);
        closeAngelPanel();
        closeAlertPanel();
    }

    /// <summary>フェーズ.初期化</summary>
    private void dailyPhaseInit()
    {
        // Runs first, so every later phase sees the daily thinking data, eat events and judgments
        // already reset.
        WorldData.ThinkData.InitialyzeDaily();
        WorldData.SaveData.CleanEndEatEvent();
        WorldData.CleanAllJudge();
        GameSystem.Instance.AudioManager.PlaySE("se_winangel");
        this.pauseFlag = false;
    }

    /// <summary>フェーズ.おはよう</summary>
    private void dailyPhaseHello()
    {
        // Day and year are read before anything else changes. The greeting shows valueDayPre + 1,
        // so a stored day of 0 is shown as day 1 with the new year greeting.
        int valueDayPre = WorldData.SaveData.Today.ValueDay;
        int valueYear = WorldData.SaveData.Today.ValueYear;
        // 前の日の誕生日ピックアップリストを空にする
        this.listBirthday = new List<HumanData>();
        // Lists filled by the animal loop below are rebuilt here so nothing from earlier carries
        // over; the couple, baby, birth report and traveler phases read them later.
        this.listBorn = new List<HumanData>();
        this.listNoChildCouple = new List<HumanData>();
        this.minChildMama = null;
        this.listSingleMale = new List<HumanData>();
        this.listSingleFemale = new List<HumanData>();
        // Today's born, adult and student records are cleared before the loop.
        WorldData.SaveData.TodayBorn = null;
        WorldData.SaveData.TodayAdult = null;
        WorldData.SaveData.TodayStudent = null;

        // 起床
        bool isBeforeBegin = WorldData.SaveData.Today.IsBeforeBegin;
        // Set when the player has a birthday today; it selects the birthday greeting unless it is
        // the first day of the year.
        bool isHappyBurthday = false;

        // 履歴を記録
        WorldData.History.AddHistoryFixed();

        // Used only to ask whether the next day is a holiday when picking a critically ill person.
        GameDate nextToday = new GameDate(WorldData.SaveData.Today.AddDay(1));

        // 毎日アニメーション
        WorldData.RecoverMofu();

        // NOTE: いまいち意味がない？ 農地毎のデイリーで良さそう。
        foreach (FarmData.FarmInfo info in WorldData.FarmDatas.AllFarms) {
            // Areas with no gardens are skipped; each non-null garden advances its stage once per
            // day.
            List<GardenData> list = WorldData.FarmDatas.Find(info.Area);
            if (list != null && 0 < list.Count) {
                foreach (GardenData work in list) {
                    if (work != null) {
                        work.UpdateStage();
                    }
                }
            }
        }

        // 動物から
        foreach (AnimalData animal in WorldData.DictAnimals.Values) {
            HumanData hd = animal.GetHuman;

            // 生死
            if (hd != null && !hd.IsEnemyPvP) {
                // Only human animals that are not PvP enemies are handled; living ones age by one
                // day here.
                if (hd.IsLiving) {
                    // Before the day begins, inactive people are placed at a random point.
                    if (isBeforeBegin && !hd.IsActive) {
                        // アクティブでないならシーンオンまでランダムで放置
                        hd.NowPoint.Random();
                    }

                    hd.ClrHaveBaby();

                    // 年齢を増加
                    if (hd.Profile.IncDay()) {
                        // IncDay returning true marks a birthday: the person is listed, becomes a
                        // toddler at age 1 and is redistributed to a job. A baby marked as having
                        // its birthday without that tick goes to listBorn instead.
                        this.listBirthday.Add(hd);
                        if (hd.IsPlayer) {
                            isHappyBurthday = true;
                        }
                        if (hd.Age == 1) {
                            hd.ChangeToToddler();
                        }
                        WorldData.Companys.DistributionByNewJob(hd, true, false, false);
                    } else if (hd.IsBaby && hd.IsBirthday) {
                        this.listBorn.Add(hd);
                    }
                    // Only non-players who are adult and not travelers are sorted into the single
                    // lists; a married woman is checked as a possible mother instead.
                    if (!hd.IsPlayer) {
                        if (hd.IsAdult && !hd.IsTraveler) {
                            if (hd.IsSingle) {
                                if (hd.IsMale) {
                                    // 独身男
                                    this.listSingleMale.Add(hd);
                                } else if (hd.IsFemale) {
                                    // 独身女
                                    this.listSingleFemale.Add(hd);
                                }
                            } else if (hd.IsFemale) {
                                makeCoupleList(hd);
                            }
                        }

                        hd.DecPerfume();
                    }

                    // A person with no life left becomes a candidate for the critical condition,
                    // unless the next day is a holiday.
                    if (hd.Life <= 0) {
                        // 次の日は移動スケジュールが無いので死なない
                        if (!nextToday.IsHoliday) {
                            // チェック・1年の命日
                            // ソート済みリストのため、複数発生することはない
                            if (kitokuUpdate(hd)) {
                                // kitokuUpdate keeps only the earliest-born candidate, so at most
                                // one person ends up in kitoku.
                                this.kitoku = hd;
                            }
                        }
                    }
                } else if (hd.IsBaby) {
                    // 赤同士のカップル、幼児にはならない
                    if (hd.Profile.IncDay()) {
                        // Babies that are not living yet also count days and are added to listBorn
                        // when IncDay returns true.
                        this.listBorn.Add(hd);
                    }
                }

                // Runs for every non-PvP human, living or not.
                hd.ResetLocalPoint1st();
            }
        }

        if (this.kitoku != null) {
            // The chosen person is put into critical condition once, after the loop has compared
            // every candidate.
            kitoku.SetCriticalCondition();
        }

        // Glasses are handed out only on days with birthdays and when Random() % 10 is zero, and
        // to at most one person.
        if (this.listBirthday != null && 0 < this.listBirthday.Count && (UnityUtility.Random() % 10) == 0) {
            // The comparer subtracts x's score from y's, which sorts by DiligenceValue minus
            // PositiveValue in descending order. Example: x scoring 5 and y scoring 2 gives 2 - 5
            // = -3, so x comes first.
            this.listBirthday.Sort((x, y) => (y.DiligenceValue - y.PositiveValue) - (x.DiligenceValue - x.PositiveValue));
            foreach (HumanData work in this.listBirthday) {
                if (!work.IsPlayer && !work.IsEquipGlass) {
                    int age = work.Age;
                    // Only the exact ages AgeOld, AgePrime, AgeAdult and AgeStudent qualify; the
                    // first match in sorted order gets glasses and the loop stops.
                    if (age == ProfileData.AgeOld || age == ProfileData.AgePrime || age == ProfileData.AgeAdult || age == ProfileData.AgeStudent) {
                        // One of two item ids is picked by the parity of Random().
                        uint itemId = (uint)((UnityUtility.Random() % 2) != 0 ? 2411 : 2401);
                        work.SetAccessory(AccessoryType.Glass, itemId, true);
                        break;
                    }
                }
            }
        }

        {
            string msg;
            // Greeting priority: new year on stored day 0, then the player's birthday, then the
            // plain morning text.
            if (valueDayPre == 0) {
                msg = SystemTextExt.GetText(SystemText.DailyHappyNewYear);
            } else if (isHappyBurthday) {
                msg = SystemTextExt.GetText(SystemText.DailyHappyBirthday);
            } else {
                msg = SystemTextExt.GetText(SystemText.DailyGoodMorning);
            }
            msg += "\n" + string.Format(SystemTextExt.GetText(SystemText.DailyMorningDay), valueYear, valueDayPre + 1);

            string holiday = null;
            // Adds a note keyed by the stored day; the text key carries the shown day number, so
            // stored day 2 gives DailyDay3. Stored day 20 gets a note only in a DD cup year, and
            // days 3, 15, 27 and 29 get the generic holiday text.
            switch (valueDayPre) {
            case 2:
                holiday = SystemTextExt.GetText(SystemText.DailyDay3);
                break;
            case 4:
                holiday = SystemTextExt.GetText(SystemText.DailyDay5);
                break;
            case 7:
                holiday = SystemTextExt.GetText(SystemText.DailyDay8);
                break;
            case 8:
                holiday = SystemTextExt.GetText(SystemText.DailyDay9);
                break;
            case 11:
                holiday = SystemTextExt.GetText(SystemText.DailyDay12);
                break;
            case 17:
                holiday = SystemTextExt.GetText(SystemText.DailyDay18);
                break;
            case 19:
                holiday = SystemTextExt.GetText(SystemText.DailyDay20);
                break;
            case 20:
                if (WorldData.SaveData.Today.IsDDCupYear) {
                    holiday = SystemTextExt.GetText(SystemText.DailyDay21);
                }
                break;
            case 23:
                holiday = SystemTextExt.GetText(SystemText.DailyDay24);
                break;
            case 24:
                holiday = SystemTextExt.GetText(SystemText.DailyDay25);
                break;
            case 26:
                holiday = SystemTextExt.GetText(SystemText.DailyDay27);
                break;
            case 28:
                holiday = SystemTextExt.GetText(SystemText.DailyDay29);
                break;
            case 3:
            case 15:
            case 27:
            case 29:
                holiday = SystemTextExt.GetText(SystemText.DailyHoliday);
                break;
            }
            if (holiday != null) {
                msg += "\n" + holiday;
            }

            addMessage(msg);
            // The greeting is only queued here; it is shown once ByeBye starts flushing the queue.
            this.pauseFlag = false;
        }
    }

    /// <summary>毎回とは限らない1年間の命日</summary>
    /// <remarks>ソートされているのでTRUEが1回きりチェックで良い</remarks>
    /// <param name="hd">判定対象</param>
    /// <returns>true:今回の命日 TRUEが1回きりチェックで良い</returns>
    private bool kitokuUpdate(HumanData hd)
    {
        // Keeps the earliest birthday: a candidate born on or after the current kitoku is refused.
        // Example: with kitoku born at value 100, a candidate at 120 is refused, while one at 80
        // goes on to the checks below and can replace it.
        if (this.kitoku != null && kitoku.BirthDay.Value <= hd.BirthDay.Value) {
            // ソーティング済みリストなので不要
            return false;
        }

        // A king whose successor is alive and not yet adult is never chosen; a zero successor id,
        // or a dead or adult successor, lets the check pass.
        if (hd.IsKing) {
            // まだ子供が生きている場合は交代しない
            uint sid = WorldData.SaveData.KingData.SuccessorId;
            if (sid != 0) {
                HumanData ck = WorldData.FindLifeHuman(sid);
                if (ck != null && !ck.IsAdult) {
                    return false;
                }
            }
        }

        // Compared only with the first entry listBorn holds at this point in the loop; a person of
        // that baby's family or home area, or related per TestSpeakRelation3, is not chosen.
        if (0 < this.listBorn.Count) {
            // 出産の与え主と同じ家族・地区の住民は現在出産中
            HumanData hp = this.listBorn[0];
            if (hp != null) {
                if (hd.FamilyId == hp.FamilyId) {
                    // 家族なので後追いしない
                    return false;
                } else if (AreaNameExt.IsEqual(hd.HomeArea, hp.HomeArea) || BloodData.TestSpeakRelation3(hp, hd)) {
                    // 新生児と住民は命日ではない
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>カップルの作成リストに追加</summary>
    /// <param name="hd">女</param>
    private void makeCoupleList(HumanData hd)
    {
        // Pregnant women, the player and the dead are not candidates.
        if (hd.IsPregnancy || hd.IsPlayer || !hd.IsLiving) {
            return;
        }

        HumanData hsbnd = hd.GetHusband;

        // The husband must be living and not the player.
        if (hsbnd != null && !hsbnd.IsPlayer && hsbnd.IsLiving) {
            var children = hd.Profile.Children;

            // Every childless couple able to have a baby goes to listNoChildCouple.
            if (children == null || children.Count == 0) {
                if (!TalkEffect.TestInfertility(hd, false) && WorldData.TestMakeBabyLife(hd)) {
                    this.listNoChildCouple.Add(hd);
                }
            } else {
                // Mothers who already have children compete for minChildMama: only the one with
                // the fewest children is kept, and a tie keeps the earlier one. Example:
                // minChildMama has 2 children, so a candidate with 2 is skipped and one with 1
                // replaces her if fertile.
                if (this.minChildMama != null && this.minChildMama.Profile.Children.Count <= children.Count) {
                    return;
                }

                if (!TalkEffect.TestInfertility(hd, false) && WorldData.TestMakeBabyLife(hd)) {
                    this.minChildMama = hd;
                }
            }
        }
    }

    /// <summary>フェーズ.毎日初期化</summary>
    private void dailyPhaseDailyInit()
    {
        // The daily initialization returns today's wage, which the Payment phase reads, so this
        // phase must stay before Payment.
        this.payment = WorldInit.InitialyzeDaily();
        this.pauseFlag = false;
    }

    /// <summary>フェーズ.給金</summary>
    private void dailyPhasePayment()
    {
        string msg = null;

        // Wages are reported only on stored days 19, 27 and 28, each with its own text, and only
        // when the amount is positive.
        switch (WorldData.SaveData.Today.ValueDay) {
        case 19:
            if (this.payment > 0) {
                msg = string.Format(SystemTextExt.GetText(SystemText.DailyFightGold), this.payment.ToString());
            }
            break;

        case 27:
            if (this.payment > 0) {
                msg = string.Format(SystemTextExt.GetText(SystemText.DailyWorkGold), this.payment.ToString());
            }
            break;

        case 28:
            if (this.payment > 0) {
                msg = string.Format(SystemTextExt.GetText(SystemText.DailyAllJobGold), this.payment.ToString());
            }
            break;
        }

        addMessage(msg);

        this.pauseFlag = false;
    }

    /// <summary>フェーズ.国王補充</summary>
    private void dailyPhaseSupplementKing()
    {
        string msg = null;

        HumanData hd = WorldData.SaveData.KingData.CreateNewKing();
        // A null result means no new king today, and the phase continues without a message.
        if (hd == null) {
            this.pauseFlag = false;
            return;
        }

        hd.StopWalk();
        msg = string.Format(SystemTextExt.GetText(SystemText.DailyNewKing), hd.AutoNameLong);

        addMessage(msg);

        this.pauseFlag = false;
    }

    /// <summary>フェーズ.神殿補充</summary>
    private void dailyPhaseSupplementTemple()
    {
        string msg = null;

        HumanData hd = WorldData.Companys.Temples.ScanNewStaff;
        if (hd != null) {
            // A person found by ScanNewStaff joins the temple before the text is built.
            WorldData.Companys.Temples.IsJoin(hd, true);
            msg = string.Format(SystemTextExt.GetText(SystemText.DailyNewTemple), hd.Name, hd.JobTitleLabel);
        }

        addMessage(msg);

        this.pauseFlag = false;
    }

    /// <summary>フェーズ.ドーズ補充</summary>
    private void dailyPhaseSuplementStriker()
    {
        string msg = null;

        HumanData hd = WorldData.Companys.Strikers.ScanNewStriker();
        if (hd != null) {
            msg = string.Format(SystemTextExt.GetText(SystemText.DailyNewStriker), hd.Name, hd.JobTitleLabel);
        }

        addMessage(msg);

        this.pauseFlag = false;
    }

    /// <summary>フェーズ.雑踏補充</summary>
    private void dailyPhaseSupplementPeople()
    {
        // Cleared first, since nothing in this phase waits for input.
        this.pauseFlag = false;

        // Up to four rounds. appendPeople returns true only when it created a new adult, so a
        // round that settled a traveler, made a baby or found the town full ends the loop.
        for (int ii = 0; ii < 4; ++ii) {
            if (!appendPeople()) {
                break;
            }
        }
    }

    /// <summary>旅人の性別を決定</summary>
    /// <returns>女男・男女が多い方に合わせて決定・混同は強制的に1人に合わせる</returns>
    private ProfileData.SexCode getTravelSex()
    {
        int countFemale = this.listSingleFemale.Count;
        int countMale = this.listSingleMale.Count;
        // Picks the scarce sex only when it has fewer than three singles and the other sex has
        // more. Example: 5 women and 2 men gives Male; 5 women and 4 men, or equal counts, give
        // Unknown.
        if (countFemale > countMale) {
            if (countMale < 3) {
                return ProfileData.SexCode.Male;
            }
        } else if (countFemale < countMale) {
            if (countFemale < 3) {
                return ProfileData.SexCode.Female;
            }
        }

        return ProfileData.SexCode.Unknown;
    }

    /// <summary>赤を生成</summary>
    /// <returns>生成成功済み・true</returns>
    private bool addNewBaby()
    {
        // At most one baby per day: TodayBaby holds the new baby's id and is reset to 0 in ByeBye.
        if (WorldData.SaveData.TodayBaby == 0) {
            HumanData hd;
            string name;
            ProfileData.SexCode sex;

            // カップルを見つけて
            if (this.listNoChildCouple != null && 0 < this.listNoChildCouple.Count) {
                // The first childless couple whose husband is not the player and for whom
                // CreateBaby succeeds gets the baby.
                foreach (HumanData mama in this.listNoChildCouple) {
                    if (mama.IsPlayer) {
                        continue;
                    }

                    HumanData hsbnd = mama.GetHusband;
                    if (hsbnd != null && !hsbnd.IsPlayer) {
                        sex = WorldData.SaveData.NextBabySex;
                        name = NameData.Name(sex);
                        hd = WorldData.CreateBaby(mama, name, sex, true);
                        if (hd != null) {
                            WorldData.SaveData.TodayBaby = hd.ManId;
                            return true;
                        }
                    }
                }
                // When no couple succeeded the list is emptied, so later rounds of appendPeople
                // skip this search.
                this.listNoChildCouple.Clear();
            }

            // 今日は赤の生成禁止日だが、このままでは子孫断絶が起きるためエラー回避生成
            if (this.minChildMama != null) {
                // The fallback mother is used on holidays, or on other days when fewer than 350
                // animals exist.
                bool next = WorldData.SaveData.Today.IsHoliday;
                if (!next && 350 > WorldData.AnimalsCount) {
                    // 生成数が残りわずか
                    next = true;
                }

                if (next) {
                    sex = WorldData.SaveData.NextBabySex;
                    name = NameData.Name(sex);
                    hd = WorldData.CreateBaby(this.minChildMama, name, sex, true);
                    // Cleared after one attempt, successful or not, so the fallback runs at most
                    // once per day.
                    this.minChildMama = null;
                    if (hd != null) {
                        WorldData.SaveData.TodayBaby = hd.ManId;
                        return true;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>"男のリスト"と"女のリスト"からカップルを作る</summary>
    /// <param name="age">年齢</param>
    /// <param name="step1M">年齢の男のリスト</param>
    /// <param name="step1F">年齢の女のリスト</param>
    /// <returns>カップルが完成したらtrue</returns>
    private bool makeNewCouple(int age, List<HumanData> step1M, List<HumanData> step1F)
    {
        // Needs both lists non-empty. step1F is changed by this method: each picked woman is
        // removed from it.
        if (step1M != null && 0 < step1M.Count && step1F != null && 0 < step1F.Count) {
            for (int jj = 0; jj < step1F.Count; ++jj) {
                // Women are drawn at random, and removing the pick shrinks the list while jj
                // grows. Example: with 4 women the count goes 4, 3, 2, so the loop body runs for
                // jj 0 and 1 only.
                HumanData female = step1F[UnityEngine.Random.Range(0, step1F.Count)];

                step1F.RemoveAll(rf => (rf.ManId == female.ManId));

                // For each woman there are as many random draws from the men as there are men, and
                // the same man can be drawn more than once.
                for (int ii = step1M.Count; 0 < ii; --ii) {
                    HumanData male = step1M[UnityEngine.Random.Range(0, step1M.Count)];

                    if (male.IsTraveler && female.IsTraveler) {
                        // 旅人同士は駄目
                        continue;
                    }

                    // The first successful MakeSilentCouple ends the whole search.
                    if (male.MakeSilentCouple(female)) {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>カップルをつくる</summary>
    /// <param name="age">年齢</param>
    /// <returns>カップルが完成したらtrue</returns>
    private bool makeCouple(int age)
    {
        if (this.listSingleMale != null && 0 < this.listSingleMale.Count && this.listSingleFemale != null && 0 < this.listSingleFemale.Count) {
            // 旅人以外から
            List <HumanData> step1M = this.listSingleMale.FindAll(m1 => !m1.IsView && m1.IsCanLover && m1.Age >= age && !m1.IsTraveler);
            // The first pass leaves out travelers, people in view and those who cannot take a
            // lover, and keeps only ages at or above age.
            List <HumanData> step1F = this.listSingleFemale.FindAll(f1 => !f1.IsView && f1.IsCanLover && f1.Age >= age && !f1.IsTraveler);

            // Population count for the gate below: people plus fetuses, babies and children.
            int countSpot = WorldData.Companys.CountPeople(HumanData.Group.People) + WorldData.Companys.FetusCount + WorldData.Companys.BabyCount + WorldData.Companys.ChildCount;

            // 人口160人未満、または男女候補が合わせて60人以上なら実行
            if (countSpot < 160 || step1M.Count + step1F.Count >= 60) {
                // Coupling is tried when this count is under 160 or when there are at least 60
                // candidates of both sexes together.
                if (makeNewCouple(age, step1M, step1F)) {
                    return true;
                }

                // 旅人も含めて再検索
                step1M = this.listSingleMale.FindAll(m1 => !m1.IsView && m1.IsCanLover && m1.Age >= age);
                // The second pass allows travelers, then drops travelers of each age from age to
                // 15 that already counts 14 or more non-PvP humans; that loop does nothing when
                // age is above 15.
                step1F = this.listSingleFemale.FindAll(f1 => !f1.IsView && f1.IsCanLover && f1.Age >= age);

                // 15歳までの各年齢を調べる
                for (int ii = age; ii <= 15; ++ii) {
                    int c = 0;
                    // 年齢の人数を集計
                    foreach (HumanData hd in WorldData.Companys.DictHumans.Values) {
                        if (hd.Age == ii && !hd.IsEnemyPvP) {
                            ++c;
                        }
                    }
                    if (c >= 14) {
                        // ある年代に14人以上いれば、その年代の旅人はすっぱり削除
                        step1M.RemoveAll((f => (f.IsTraveler && f.Age == ii)));
                        // RemoveAll runs at once, so the lambda sees the current ii.
                        step1F.RemoveAll((f => (f.IsTraveler && f.Age == ii)));
                    }
                }

                if (makeNewCouple(age, step1M, step1F)) {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>恋人関係を進める</summary>
    /// <param name="age">年齢</param>
    /// <returns>対象がいたらtrue</returns>
    private bool stepupLover(int age)
    {
        List<HumanData> targets = new List<HumanData>();

        if (this.listSingleMale != null && 0 < this.listSingleMale.Count) {
            // Targets are singles older than age for whom IsCanLover is false.
            List<HumanData> males = this.listSingleMale.FindAll(m => !m.IsCanLover && m.Age > age);
            if (males != null && 0 < males.Count) {
                targets.AddRange(males);
            }
        }
        if (this.listSingleFemale != null && 0 < this.listSingleFemale.Count) {
            List<HumanData> females = this.listSingleFemale.FindAll(f => !f.IsCanLover && f.Age > age);
            if (females != null && 0 < females.Count) {
                targets.AddRange(females);
            }
        }

        if (0 < targets.Count) {
            foreach (HumanData hd in targets) {
                HumanData lover = hd.GetAllLover;
                // Only a living, non-player lover is advanced; both sides first gain 15 impression
                // of each other.
                if (lover != null && lover.IsLiving && !lover.IsPlayer) {
                    hd.AddImpression(lover, 15);
                    lover.AddImpression(hd, 15);

                    FriendRank rank = hd.TestFriendRank(lover);
                    // Each side's rank rises by at most one step per day, and only between
                    // FreshLover and OldLover.
                    if (rank >= FriendRank.FreshLover && rank < FriendRank.OldLover && hd.TestLoveNextStep(lover, true) && hd.StepupLove(lover, rank + 1)) {
                        rank = rank + 1;
                    }
                    FriendRank otherRank = lover.TestFriendRank(hd);
                    if (otherRank >= FriendRank.FreshLover && otherRank < FriendRank.OldLover && lover.TestLoveNextStep(hd, true) && lover.StepupLove(hd, otherRank + 1)) {
                        otherRank = otherRank + 1;
                    }

                    // When both sides reach OldLover a wedding is booked; if SetFiance fails, the
                    // booking is cancelled again.
                    if (rank == otherRank && rank == FriendRank.OldLover) {
                        // 結婚式を予約
                        WeddingData.Info info = WorldData.WeddingSchedules.SetWedding(hd, lover);
                        if (info != null) {
                            if (hd.SetFiance(lover)) {
                                continue;
                            }
                            WorldData.WeddingSchedules.CancelWedding(hd, lover);
                        }
                    }
                }
            }
            // Returns true whenever there were targets, whatever happened to them.
            return true;
        }

        return false;
    }

    /// <summary>人を補充</summary>
    /// <returns>成人を新規作成したらtrue</returns>
    private bool appendPeople()
    {
        bool added = false;

        WorldData.Companys.CleanupListHuman();

        // 旅人を住民に
        HumanData traveler = WorldData.Companys.Traveler.Travel2People(getTravelSex());
        // Turning a traveler into a resident counts as growth for this round, as does a new baby.
        if (traveler != null) {
            added = true;
        }

        // 赤ちゃん
        if (addNewBaby()) {
            added = true;
        }

        // Minimum coupling age is one above AgeAdult, and two more when the player is single.
        int age = ProfileData.AgeAdult + 1;
        if (WorldData.PlayerData.IsSingle) {
            age += 2;
        }

        // Coupling and lover steps run on every round, whether or not anyone was added.
        makeCouple(age);
        stepupLover(age);

        // Returns false after any other kind of growth, which ends the caller's loop.
        if (added) {
            return false;
        }

        // No new adult is created when more than 60 people exist.
        if (WorldData.Companys.AllCount > 60) {
            return false;
        }

        // 成人を新規作成
        ProfileData.SexCode sex = WorldData.SaveData.NextSex;
        string name = NameData.Name(sex);
        string family = NameData.Family;
        HumanData hd = WorldData.CreateAdult(name, family, sex);
        // A created adult is stopped from walking and reported as true, allowing another round.
        if (hd != null) {
            hd.StopWalk();
            return true;
        }

        return false;
    }

    /// <summary>フェーズ.レポート（出生）</summary>
    private void dailyPhaseReportBorn()
    {
        string msg = null;

        // Each run reports one baby taken from the front of listBorn.
        if (this.listBorn != null && 0 < this.listBorn.Count) {
            HumanData baby = this.listBorn[0];

            this.listBorn.RemoveAt(0);

            ProfileData mama = baby.Profile.Mother;
            if (mama != null) {
                // The mother is marked as having had a baby and named in the text. The index is
                // lowered only on this path, so Update returns to this phase for the next baby.
                // Example: with two babies the phase runs three times, reporting one each time and
                // moving on once the list is empty.
                if (mama.IsLiving && mama.LifeData != null) {
                    mama.LifeData.SetHaveBaby();

                    string areaName = AreaData.GetAreaName(mama.LifeData.HomeArea);
                    msg = string.Format(SystemTextExt.GetText(SystemText.DailyReportBorn), areaName, mama.Name);

                    // もう一回やる
                    --this.indexFunc;
                } else {
                    // A dead mother gets an error log and no text; the index is not lowered, so
                    // the sequence moves on to Notice.
                    Debug.LogError("Mother is dead:" + baby.FullName);
                }
            }
        }

        addMessage(msg);

        this.pauseFlag = false;
    }

    /// <summary>フェーズ.気づき</summary>
    private void dailyPhaseNotice()
    {
        string msg = null;

        // No notices while the player is in critical condition. Day 7 needs a player able to own a
        // shop; day 20 always has the wheat farm notice.
        if (!WorldData.PlayerData.IsCriticalCondition) {
            switch (WorldData.SaveData.Today.ValueDay) {
            case 7:
                if (WorldData.PlayerData.IsShopOwnerEnable) {
                    msg = SystemTextExt.GetText(SystemText.DailyReadyBazaar);
                }
                break;

            case 20:
                msg = SystemTextExt.GetText(SystemText.DailyReadyWheatFarm);
                break;
            }
        }

        addMessage(msg);

        this.pauseFlag = false;
    }

    /// <summary>フェーズ.レポート（結婚）</summary>
    private void dailyPhaseReportMarry()
    {
        string msg = null;

        WeddingData.Info info = WorldData.WeddingSchedules.Today;
        // Reported only when both partners exist and are alive.
        if (info != null && info.Male != null && info.Female != null && info.Male.IsLiving && info.Female.IsLiving) {
            msg = string.Format(SystemTextExt.GetText(SystemText.DailyReportMarry), info.Male.Name, info.Female.Name);
        }

        addMessage(msg);

        this.pauseFlag = false;
    }

    /// <summary>フェーズ.レポート（死亡）</summary>
    private void dailyPhaseReportDead()
    {
        string msg = null;

        // TomorrowDead was stored by ByeBye in the previous run; it is reported only on
        // non-holidays.
        if (!WorldData.SaveData.Today.IsHoliday) {
            ManID dead = WorldData.SaveData.TomorrowDead;
            if (dead != null) {
                HumanData hd = dead.Data;
                if (hd != null) {
                    msg = string.Format(SystemTextExt.GetText(SystemText.DailyReportDead), AreaData.GetAreaName(hd.HomeArea), hd.FullName);
                }
            }
        }

        addMessage(msg);

        this.pauseFlag = false;
    }

    /// <summary>フェーズ.親密になった人物</summary>
    private void dailyPhaseFriends()
    {
        // Family cleanup, the pregnancy reset, school control and people counts are refreshed
        // here, before the death and birth phases.
        WorldData.CleanupFamily();

        HumanData.ResetDailyPregnancy();

        WorldData.Companys.School.ChangedPlayerControl();

        WorldData.Companys.InitCountPeopleDaily();

        this.pauseFlag = false;
    }

    /// <summary>フェーズ.クエストキャンセル</summary>
    private void dailyPhaseCancelQuest()
    {
        List<uint> plist = null;

        // Every human's quest days are updated; only the player's list of ended quests is kept for
        // the alert.
        foreach (HumanData hd in WorldData.Companys.DictHumans.Values) {
            List<uint> list = hd.UpdateLeftDayQuest();
            if (hd.IsPlayer && 0 < list.Count) {
                plist = list;
            }
        }

        if (plist != null && 0 < plist.Count) {
            string str = string.Format(SystemTextExt.GetText(SystemText.DailyEndMission), plist.Count);
            // The alert pauses the chain: OK cancels the player's daily quest and List opens the
            // mission list.
            this.pauseFlag = createAlertPanel(str, "missionOKButtonClick", SystemTextExt.GetText(SystemText.OK), "missionListButtonClick", SystemTextExt.GetText(SystemText.ButtonList));
        } else {
            this.pauseFlag = false;
        }
    }

    /// <summary>フェーズ.クエスト</summary>
    private void dailyPhaseNewQuest()
    {
        int c = 0;
        foreach (HumanData hd in WorldData.Companys.DictHumans.Values) {
            // Sum of the quests started for all humans.
            c += QuestData.StartNewSystemQuest(hd);
        }

        if (c > 0) {
            string str = string.Format(SystemTextExt.GetText(SystemText.DailyBegMission), c);
            // OK here only resumes, through angelOKButtonClick.
            this.pauseFlag = createAlertPanel(str, "angelOKButtonClick", SystemTextExt.GetText(SystemText.OK), "missionListButtonClick", SystemTextExt.GetText(SystemText.ButtonList));
        } else {
            this.pauseFlag = false;
        }
    }

    /// <summary>フェーズ.レポート（情報）</summary>
    private void dailyPhaseReportDate()
    {
        string msg = null;

        HumanData hd = WorldData.PlayerData;
        // The player's date for tomorrow; when one is set, its area and partner name are queued.
        HumanData.CoupleDate date = hd.TomorrowDate;
        if (date != null) {
            HumanData other = date.Data;
            string areaName = AreaData.GetAreaName(date.Rendezvous);
            msg = string.Format(SystemTextExt.GetText(SystemText.DailyTodayDate), areaName, other.Name);
        }

        addMessage(msg);
        this.pauseFlag = false;
    }

    /// <summary>フェーズ.寿命</summary>
    private void dailyPhaseDeath()
    {
        this.pauseFlag = false;

        GameDate today = WorldData.SaveData.Today;

        // リストを作る
        List<HumanData> list = new List<HumanData>();
        foreach (AnimalData animal in WorldData.DictAnimals.Values) {
            // Living humans and the Lada and Imu kinds have their impressions zeroed every day.
            if (animal.IsLiving) {
                if (animal.IsHuman || animal.IsLada || animal.IsImu) {
                    // 無意味な古い好感度割合を解消
                    animal.ToZeroImpression();
                }
            }

            HumanData hd = animal.GetHuman;
            if (hd != null) {
                // Only dead humans go on to the checks below.
                if (hd.IsLiving) {
                    continue;
                }

                // 日付が設定されていない
                if (hd.DeathDay == null) {
                    // A dead human with no death day and a birthday before today is turned back
                    // into a baby; either way it is not deleted.
                    if (hd.BirthDay.Value < today.Value) {
                        // 過去に矛盾するなら幼児に落とす
                        hd.ChangeToBaby();
                    }
                    continue;
                }

                // 旅人は対象外
                if (hd.IsTraveler) {
                    continue;
                }

                // Kept until more than one year has passed since the death day. Example: if
                // YearToDay(1) is N, a death at day value D is removed once D + N is below today.
                if (hd.DeathDay.AddDay(GameDate.YearToDay(1)) >= today.Value) {
                    continue;
                }

                // 1年後消えるから今消せる
                list.Add(hd);
            }
        }
        // Deletion runs after the scan, so the scan of DictAnimals finishes before any human is
        // removed.
        foreach (HumanData hd in list) {
            WorldData.DeleteHuman(hd.ManId);
        }
        list = null;

        // ドーズ候補者は誰か確定
        WorldData.Companys.Strikers.UpdateSuccessor();
    }

    /// <summary>フェーズ.旅人が（補充でいなくなる）</summary>
    private void dailyPhaseTravelerOut()
    {
        string msg = null;
        // GoodBye returns the departing traveler's name; null or empty means no one left.
        string name = WorldData.Companys.Traveler.GoodBye();
        if (!string.IsNullOrEmpty(name)) {
            msg = string.Format(SystemTextExt.GetText(SystemText.DailyTravelGone), name);
        }
        addMessage(msg);
        this.pauseFlag = false;
    }

    /// <summary>フェーズ.旅人に</summary>
    private void dailyPhasePeopleToTraveler()
    {
        string msg = null;

        // Residents are turned into travelers only while fewer than 8 normal houses are free.
        if (WorldData.CountFreeHouseNormal < 8) {
            // 空き家が8軒未満なら成人→旅人に堕とすフェーズ

            int value = WorldData.SaveData.Today.ValueDay;
            // Not on stored day 0 and not from day 27 on.
            if (value != 00 && value < 27) {
                // 1日に4人まで減らす
                int count = 0;
                HumanData targetFirst = null;
                HumanData target;
                // count ends as the number converted, from 0 to 4. Example: one conversion
                // followed by null gives count 1 and the single-person text; four conversions give
                // count 4 and the text naming the first person plus 3 others.
                do {
                    target = WorldData.Companys.Traveler.People2Travel();
                    if (target != null && targetFirst == null) {
                        targetFirst = target;
                    }
                    if (target == null) {
                        break;
                    }
                } while (++count < 4);

                if (targetFirst != null) {
                    if (count == 1) {
                        msg = string.Format(SystemTextExt.GetText(SystemText.DailyPeopleToTraveler), targetFirst.AutoNameLong);
                    } else {
                        msg = string.Format(SystemTextExt.GetText(SystemText.DailyPeoplesToTraveler), targetFirst.AutoNameLong, count - 1);
                    }
                }
            }
        }

        addMessage(msg);
        this.pauseFlag = false;
    }

    /// <summary>フェーズ.旅人登場</summary>
    private void dailyPhaseTravelerIn()
    {
        string msg = null;
        // The newcomer's sex follows getTravelSex, which uses the single lists built in Hello.
        HumanData hd = WorldData.Companys.Traveler.Welcome(getTravelSex());
        if (hd != null) {
            msg = string.Format(SystemTextExt.GetText(SystemText.DailyTravelCome), hd.FullName);
            hd.StopWalk();
        }
        addMessage(msg);
        this.pauseFlag = false;
    }

    /// <summary>フェーズ.農家補助（エングレーム）</summary>
    private void dailyPhaseFarmSupport()
    {
        // Runs automatic seeding on the farms before the reports.
        WorldData.FarmDatas.UpdateAutoSeed();
        this.pauseFlag = false;
    }

    /// <summary>フェーズ.職を辞する</summary>
    private void dailyPhaseResignation()
    {
        string msg = null;

        List<HumanData> work = new List<HumanData>();

        // 正規の騎士・銃士・農家に課す一定年齢の労働試験
        // 成人した・騎士も銃士も農家でもない・ドーズ関係者は対象外
        foreach (HumanData hd in WorldData.Companys.DictHumans.Values) {
            // Only adults with a knight, gunner or farmer job are tested; king, temple, striker,
            // traveler and PvP humans are skipped.
            if (!hd.IsAdult || hd.IsKing || hd.IsTemple || hd.IsStriker || hd.IsTraveler || hd.IsEnemyPvP) {
                continue;
            }
            if (!hd.IsKnight && !hd.IsGunner && !hd.IsFarmer) {
                continue;
            }
            // 全職種共通コスチュームは無視
            if (!hd.IsCostumeLicence(HumanData.Group.People)) {
                continue;
            }
            // Kept only when IsCostumeLicence reports true for the plain people group.
            work.Add(hd);
        }

        if (work != null && 0 < work.Count) {
            bool pc = false;
            foreach (HumanData hd in work) {
                // People whose costume is disabled by the DD cup check are left alone.
                if (WorldData.Companys.DDCup.IsDisableCostumePeople(hd)) {
                    // 競技大会コスチュームはスキップ
                    continue;
                }
                // "拒絶"に赴こう
                WorldData.Companys.AdultNormalResignation(hd);
                // ただの"人"に
                hd.ChangeToPeople(true);
                if (hd.IsPlayer) {
                    pc = true;
                }
            }
            // When the player lost the job, the message names the costume item being worn; an item
            // id of 0 or a missing record gives no message.
            if (pc) {
                uint itemId = WorldData.PlayerData.CurrentCostumeItemId;
                MasterItem rec = itemId <= 0 ? null : Master.GetItemRecord(itemId);
                if (rec != null) {
                    // "もう着れないよ"メッセージ
                    msg = string.Format(SystemTextExt.GetText(SystemText.DailyResignation), rec.Name);
                }
            }
        }

        addMessage(msg);
        this.pauseFlag = false;
    }

    /// <summary>フェーズ.おやすみ</summary>
    private void dailyPhaseByeBye()
    {
        string msg = null;

        HumanData hd = WorldData.PlayerData;
        // Four endings: no player or a critical traveler, the player being tomorrow's dying person
        // (at home or still on the way), the new year, and a normal day.
        if (hd == null || (hd.IsTraveler && hd.IsCriticalCondition)) {
            // 誰もいない静寂な世界
            msg = SystemTextExt.GetText(SystemText.DailyEndTravelPC);
        } else if (this.kitoku != null && kitoku.IsPlayer) {
            // 命日WARNING！！
            if (this.kitoku.IsArrivedHome) {
                // 自宅に到着済み
                msg = SystemTextExt.GetText(SystemText.DailyCriticalArrivedHome);
            } else {
                // 急いで自宅に帰ります
                msg = SystemTextExt.GetText(SystemText.DailyCriticalGoHome);
            }
        } else {
            int valueDayPre = WorldData.SaveData.Today.ValueDay;
            if (valueDayPre == 0) {
                msg = SystemTextExt.GetText(SystemText.DailyHangInThereThisYear);
                // The new year event is sent only on the new year path.
                ValbenixKPI.SendNewYear();
            } else {
                msg = SystemTextExt.GetText(SystemText.DailyHangInThereToday);
            }
        }

        // The dying person is passed on to the next run through SaveData, where ReportDead reads
        // it.
        if (this.kitoku != null) {
            // 明日は命日
            WorldData.SaveData.TomorrowDead = new ManID(this.kitoku);
        } else {
            // 命日無し
            WorldData.SaveData.TomorrowDead = null;
        }

        // NOTE: 0日フェーズに配置すると最初の赤ちゃんを検出してしまう
        WorldData.SaveData.TodayBaby = 0;

        // Refreshes the human lists before the remaining phases.
        WorldData.Companys.CleanupListHuman();

        addMessage(msg);
        // Starts showing the messages queued by all earlier phases; the chain stays paused until
        // the last one is acknowledged.
        this.pauseFlag = showAngelPanel();
    }

    /// <summary>フェーズ.セーブ</summary>
    private void dailyPhaseSave()
    {
        // Returns while a save is still running; the flag set by execute keeps the loop paused.
        if (this.waitSave) {
            return;
        }

        // No save on the beginning day.
        if (WorldData.SaveData.Today.IsBeginDay) {
            // フェーズ.初期化時はまだ本来は時間が計測されていないのでスキップ
            this.pauseFlag = false;
            return;
        }

        bool server = false;

        // サーバーに保存
        if (GameSystem.Instance.SaveDataInfo.DailyServerSaveFlag) {
            // With the daily server flag on, the server is used on holidays other than day 29, or
            // on white nights, since && binds before ||.
            server = WorldData.SaveData.Today.IsHoliday && WorldData.SaveData.Today.ValueDay != 29 || WorldData.SaveData.Today.IsWhiteNight;
        }

        HumanData pc = WorldData.PlayerData;
        // A missing player or a critical traveler always forces a server save.
        if (pc == null || (pc.IsTraveler && pc.IsCriticalCondition)) {
            // 旅人要素のペナルティとなり、無法王国はペナルティ無しだが連動させる
            server = true;
        }

        // The server path asks first with a single OK button; the local path saves at once.
        if (server) {
            // お呼びだ、サ"ーバー"ダァ
            this.pauseFlag = createAlertPanel(SystemTextExt.GetText(SystemText.DailyServerSave), "serverSaveOKButtonClick", SystemTextExt.GetText(SystemText.OK), null, null);
        } else {
            startSave(false);
        }
    }

    /// <summary>保存</summary>
    /// <param name="server">サーバー保存</param>
    private void startSave(bool server)
    {
        // Both flags are set before the save starts, and every callback clears them, so success
        // and failure alike let the chain continue.
        this.waitSave = true;
        this.pauseFlag = true;
        if (server) {
            GameSystem.Instance.StartSaveProc(serverSaveProcOK, serverSaveProcNG, true, true);
        } else {
            GameSystem.Instance.StartSaveProc(localSaveProcOK, localSaveProcNG, false, true);
        }
    }

    /// <summary>保存完了</summary>
    private void localSaveProcOK()
    {
        this.waitSave = false;
        this.pauseFlag = false;
    }

    /// <summary>保存失敗</summary>
    private void localSaveProcNG()
    {
        // Failure is handled the same way as success.
        localSaveProcOK();
    }

    /// <summary>セーブ成功</summary>
    private void serverSaveProcOK()
    {
        localSaveProcOK();
    }

    /// <summary>セーブエラー</summary>
    private void serverSaveProcNG()
    {
        // A server error also continues the chain like a success.
        serverSaveProcOK();
    }

    /// <summary>フェーズ.チュートリアルガイド</summary>
    private void dailyPhaseTutorialGuide()
    {
        // Tutorials never pause the chain.
        this.pauseFlag = false;

        HumanData pc = WorldData.PlayerData;
        // No guides for a missing, dead or critical player.
        if (pc == null || !pc.IsLiving || pc.IsDeadViewPC || pc.IsCriticalCondition) {
            return;
        }

        // A wedding today that involves the player shows the marriage guide.
        WeddingData.Info info = WorldData.WeddingSchedules.Today;
        if (info != null && info.Male != null && info.Female != null && info.Male.IsLiving && info.Female.IsLiving) {
            if (info.Male.IsPlayer || info.Female.IsPlayer) {
                if (!pc.IsCriticalCondition) {
                    tutorialGuidePC(TutorialData.ID.MarriageToday);
                }
            }
        }

        int valueDay = WorldData.SaveData.Today.ValueDay;
        if (!pc.IsTraveler) {
            switch (valueDay) {
            // Day values are written in hex: 0x01 is day 1, and 0x1C is day 28, the same day as
            // the all-job wage message in Payment.
            case 0x01:
                // 仕事開始
                if (pc.IsKnight) {
                    tutorialGuidePC(TutorialData.ID.BeginKnight);
                } else if (pc.IsGunner) {
                    tutorialGuidePC(TutorialData.ID.BeginGunner);
                } else if (pc.IsStriker) {
                    tutorialGuidePC(TutorialData.ID.BeginStriker);
                } else if (pc.IsFarmer) {
                    tutorialGuidePC(TutorialData.ID.OpenFarm);
                }
                break;

            case 0x1C:
                tutorialGuidePC(TutorialData.ID.Saraly);
                // 仕事終了
                if (pc.IsKnight) {
                    tutorialGuidePC(TutorialData.ID.EndKnight);
                } else if (pc.IsGunner) {
                    tutorialGuidePC(TutorialData.ID.EndGunner);
                } else if (pc.IsStriker) {
                    tutorialGuidePC(TutorialData.ID.EndStriker);
                } else if (pc.IsFarmer) {
                    tutorialGuidePC(TutorialData.ID.CloseFarm);
                }
                break;
            }
        }

        // A player who had a baby sees that guide instead of the travel countdown or the day
        // guides.
        if (pc.IsHaveBaby) {
            tutorialGuidePC(TutorialData.ID.HaveBaby);
        } else if (pc.IsTraveler) {
            // Travelers get a countdown at 10, 5, 3, 2, 1 and 0 days left.
            switch (WorldData.Companys.Traveler.LeftDayTravelerPC) {
            case 10:
                tutorialGuidePC(TutorialData.ID.TravelLeft10);
                break;
            case 5:
                tutorialGuidePC(TutorialData.ID.TravelLeft5);
                break;
            case 3:
                tutorialGuidePC(TutorialData.ID.TravelLeft3);
                break;
            case 2:
                tutorialGuidePC(TutorialData.ID.TravelLeft2);
                break;
            case 1:
                tutorialGuidePC(TutorialData.ID.TravelLeft1);
                break;
            case 0:
                tutorialGuidePC(TutorialData.ID.TravelLeft0);
                break;
            }
        } else {
            // Other days: 0x04 is 4, 0x07 is 7, 0x13 is 19 (the fight wage day in Payment), 0x15
            // is 21, 0x16 is 22, 0x18 is 24 and 0x1B is 27 (the work wage day).
            switch (valueDay) {
            case 0x04:
                // NOTE:ＤＤカップ決勝戦は一時的な変化で連絡不要
                if (!WorldData.SaveData.Today.IsDDCupYear) {
                    if (pc.IsKnight) {
                        tutorialGuidePC(TutorialData.ID.OpenKnight);
                    } else if (pc.IsStriker) {
                        tutorialGuidePC(TutorialData.ID.OpenStriker);
                    } else if (WorldData.Companys.Knights.IsChoiceEntry(pc)) {
                        tutorialGuidePC(TutorialData.ID.OpenChoose);
                    }
                }
                if (pc.IsFarmer) {
                    tutorialGuidePC(TutorialData.ID.DeliveryWheat);
                }
                break;

            case 0x07:
                // 市場のＯＰＥＮ
                if (WorldData.Companys.Farmers.IsShopMan(pc.ManId)) {
                    tutorialGuidePC(TutorialData.ID.FreeShop);
                }
                break;

            case 0x13:
                if (pc.IsKnight || pc.IsGunner || pc.IsStriker) {
                    if (WorldData.SaveData.IsPromoteMartial) {
                        tutorialGuidePC(TutorialData.ID.FightGrant);
                    }
                }
                break;

            case 0x15:
                // 果実の収穫
                if (pc.IsFarmer) {
                    tutorialGuidePC(TutorialData.ID.FruitHarvest);
                }
                break;

            case 0x16:
                // NOTE:ＤＤカップ決勝戦は一時的な変化で連絡不要
                if (!WorldData.SaveData.Today.IsDDCupYear) {
                    if (pc.IsKnight) {
                        tutorialGuidePC(TutorialData.ID.CloseKnight);
                    } else if (pc.IsStriker) {
                        tutorialGuidePC(TutorialData.ID.CloseStriker);
                    } else if (WorldData.Companys.Knights.IsChoiceEntry(pc)) {
                        tutorialGuidePC(TutorialData.ID.CloseChoose);
                    }
                }
                break;

            case 0x18:
                // 種の配布
                if (pc.IsFarmer) {
                    tutorialGuidePC(TutorialData.ID.DistributeSeed);
                }
                break;

            case 0x1B:
                // 表彰
                if (pc.IsFarmer && WorldData.SaveData.IsWorkFarm) {
                    tutorialGuidePC(TutorialData.ID.FarmGrant);
                }
                break;
            }
        }
    }

    /// <summary>プレイヤー専用チュートリアルを表示させる</summary>
    /// <param name="guide">指導種別</param>
    private void tutorialGuidePC(TutorialData.ID guide)
    {
        // Shows the guide for the current player only.
        WorldData.TutorialInfo.Panel(WorldData.PlayerData, guide, null, true);
    }

    /// <summary>フェーズ.終了</summary>
    private void dailyPhaseFinish()
    {
        this.pauseFlag = false;

        // もう使わないだろう
        this.listSingleMale   = null;
        // The per-day lists are dropped; minChildMama and kitoku are not cleared here.
        this.listSingleFemale = null;
        this.listNoChildCouple = null;
        this.listBirthday = null;
        this.listBorn = null;

        // Undoes the pause set in Start, using the same mode.
        WorldData.ResumeAllAnimals(WorldData.PauseMode.DailyAngel);

        WorldData.TutorialInfo.CloseAngelWindow();

        // Counts one more day toward achievements.
        WorldData.Achievement.UpdateCount(AchievementData.Condition.Day, 1);

        // Application.genuine is false when the built app was altered; such a build is sent to the
        // version up scene.
        if (!Application.genuine) {
            GameSystem.GoVersionUpScene();
        }

        // 再計算
        if (WorldData.SaveData.Today.IsWhiteNight) {
            // Boost values are recalculated on white nights only.
            WorldData.SaveData.ResetBoost(false, true);
        }

        WorldData.RecoverRoyalAchievement();
        // 古いローカルマッチを削除
        WorldData.ClearLocalMatchOld();
    }
}
