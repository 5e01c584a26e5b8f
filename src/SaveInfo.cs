/*
 * Holds one save's world state: ID counters, daily birth and death markers, the charm and beast
 * summon timers, parliament and Ena contest data reached through delegating members, character
 * slots, country level, deferred events, stocked monsters and warp slots. Most mutators set the
 * private changed flag, and IsChanged combines it with the flags of the parliament, Ena contest
 * and player-log objects. Much of the behaviour reads or changes global state through WorldData,
 * GameSystem and AreaController. SaveToStream and LoadFromStream write and read every saved field
 * in the same fixed order through SaveManager. The nested SlotPC keeps a deep-copied snapshot of
 * one character, and SaveEvent stores an event name with two humans so it can be replayed later.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

//--- old segments ---
using Zone = AreaData.WeatherZone;
using System.Security.Cryptography;

/// <summary>セーブアクター</summary>
[System.Serializable]
public class SaveInfo
{
    //---------------------------------------------
	#region Save fields

    [System.NonSerialized]
    private bool changed = true;

    /// <summary>時刻情報</summary>
    public GameDate Today;

    /// <summary>PCのID番号</summary>
    protected uint playerId;

    /// <summary>次のアニマルID設定</summary>
    protected uint nextAnimalId;

    /// <summary>次の家族ID設定</summary>
    protected uint nextFamilyId;

    /// <summary>次のバトルID設定</summary>
    protected uint nextBattleId;

    /// <summary>次の性別</summary>
    protected ProfileData.SexCode sex;

    /// <summary>今日の赤ん坊</summary>
    protected uint todayBaby = 0;

    /// <summary>城王のデータ</summary>
    protected KingData kingData;

    /// <summary>明日死ぬ人</summary>
    protected ManID tomorrowDead;

    /// <summary>今日死んだ人</summary>
    protected ManID todayDead;

    /// <summary>今日生まれる子</summary>
    protected ManID todayBorn;

    /// <summary>入学するPC</summary>
    protected ManID todayStudentPC;

    /// <summary>成人するPC</summary>
    protected ManID todayAdultPC;

    /// <summary>議会のデータ</summary>
    protected ParliamentaryData parliamentaryData;

    /// <summary>天気情報</summary>
    [System.NonSerialized]
    private Dictionary<AreaData.WeatherZone, WeatherData> weathers;

    /// <summary>PCのご機嫌時間</summary>
    int pcCharmBoostValue;
    /// <summary>
    /// Remaining ticks of the PC charm boost. AddBoostCharmPC and DecBoostCharmPC keep it together
    /// with pcCharmBoostValue, and the value is reported only while this count is above zero.
    /// </summary>
    int pcCharmBoostTime;

    /// <summary>
    /// Saved ID of the summoned beast. The BeastData object is not serialized and is looked up from
    /// this ID by the BeastData property. 0 means no beast has been created yet.
    /// </summary>
    uint beastId; //只の怪物のID
    [System.NonSerialized]
    private BeastData beastData; //タダノ・ターニャの実体
    /// <summary>
    /// Extra summons requested while the beast was already out. ResetBoost adds one, and
    /// ArrivedBeast spends one per orchard arrival instead of removing the beast.
    /// </summary>
    int beastCount; //待機するごとに移動待ちをidle-1する
    [System.NonSerialized]
    private float leftBoost; //マックスの時間が入る//試験的

    /// <summary>
    /// Real-clock time stamp that UpdateBoost compares by calendar date, so the automatic summon
    /// fires at most once per real day. It is written to the save stream.
    /// </summary>
    DateTime lastAutoBoostTime; //前回自動で召喚した時間のみ使用する

    /// <summary>
    /// The member names are used as save folder names by GetSaveFolder, GetListSaveFolders and
    /// ChangeSaveFolder, and the value is saved as one byte.
    /// </summary>
    private enum saveZone { sv1,sv2,sv3,sv4,sv5,sv6,sv7,sv8,sv9 }
    private saveZone saveFolderId;

    /// <summary>世代数1～</summary>
    int playerGenerations;

    /// <summary>
    /// Ceiling for limitSlot. ResetRentalWeaponId also uses it to clear the rental-weapon keys for
    /// indices 0 to 9.
    /// </summary>
    const int limitSlotMax = 10;
    /// <summary>
    /// Slot capacity. A new save allows 3, and AddLimitSlot raises it toward limitSlotMax.
    /// </summary>
    int limitSlot = 3; //スロットの最大個数:正常に増やしたもののカウント数
    /// <summary>
    /// Index 0 holds the current character. The list may be null or shorter than limitSlot, and
    /// missing positions then count as empty.
    /// </summary>
    List<SlotPC> saveSlotPC; 

    /// <summary>
    /// Ena contest state. SaveToStream writes it without a presence flag, and LoadFromStream always
    /// replaces it.
    /// </summary>
    private EnaConData enaconDat;

    //def masterexp 2021.10.05
    int countryLevelOld;    //去年の国レベル
    /// <summary>
    /// Capped at countryLimitLevel (255). countryExp goes back to 0 on every level gained.
    /// </summary>
    int countryLevelNow;    //現在の国レベル
    int countryExp;         //現在ポイント
    //def masterexpend

    /// <summary>ドラゴン</summary>
    private uint dragonId;
    /// <summary>ドラゴンの本体</summary>
    [System.NonSerialized]
    private DragonData dragonData = null;

    /// <summary>過去に冒険した家系表示データ:セーブはしない</summary>
    public PlayersLogData PlayersLog;

    #region 柔軟性の為のスロット処理
    /// <summary>セーブの際、該当するプレハブ名が含まれているか？
    /// Recoverする際、指定したボタンがなければ実行、戻しても終了後にそのまま放置
    /// Endの際、指定ボタンがあれば一緒にデリート</summary>    
    private List<SaveEvent> listEvents;

    /// <summary>
    /// Maps the first part of an event to its second part. RecoverEvent drops a stored first part
    /// when its second part is also stored. DelEventList ignores deleting a first part and removes
    /// the first part when its second part is deleted. The table is static, so every instance
    /// shares it.
    /// </summary>
    [System.NonSerialized]
    private static Dictionary<ScheduleSystem.EventLabel, ScheduleSystem.EventLabel> eventPairs
        = new Dictionary<ScheduleSystem.EventLabel, ScheduleSystem.EventLabel>
{
    { ScheduleSystem.EventLabel.Born,ScheduleSystem.EventLabel.BornPartB }, //誕生日/B:3日間
    { ScheduleSystem.EventLabel.MarriagePartA,ScheduleSystem.EventLabel.MarriagePartB }, //結婚指輪/B:3日間
};
    #endregion

    /// <summary>一度食べ終わったイベントを格納</summary>
    private List<AreaName> endEatEvent;

    /// <summary>今日サンタ妻が誕生</summary>
    private uint pregnancyToday;

    /// <summary>野生の魔物</summary>
    private List<MonsterData> freeMonsterId; //season1 monster free:No animal Data
    #endregion

    //---------------------------------------------
	#region Function

    public SaveInfo()
    {
        // A new save starts marked as changed. The sub-objects that IsChanged and the delegating
        // members use without null checks are created here. LoadFromStream builds on this
        // instance, so these defaults stay when the stream has no data for them.
        changed = true;
        playerId = 0;
        nextAnimalId = 0;
        nextFamilyId = 0;

        // The first NextSex read flips Male to Female, so a fresh save yields Female first unless
        // InitialRandomSex runs before it.
        sex = ProfileData.SexCode.Male;
        Today = new GameDate();
        kingData = new KingData();

        beastId = 0;
        beastData = null;
        beastCount = 0;

        todayBaby = 0;

        saveFolderId = saveZone.sv1;
        parliamentaryData = new ParliamentaryData();

        enaconDat = new EnaConData();

        countryLevelOld = 0;     //去年の国レベル
        countryLevelNow = 0;     //現在の国レベル
        countryExp = 0;          //現在ポイント

        PlayersLog = new PlayersLogData();
    }

    // 変更情報
    public bool IsChanged
    {
        // Dirty when this object or any of the three tracked sub-objects reports a change.
        // kingData and the slot list are not consulted here. Their edits count only through this
        // class's own changed assignments.
        get { return changed || parliamentaryData.IsChanged || enaconDat.IsChanged || PlayersLog.IsChanged; }
        set
        {
            // Writes the same value into every tracked sub-object. Clearing it after a save resets
            // all of those flags at once, and setting it to true marks them all dirty.
            changed = value;
            parliamentaryData.IsChanged = changed;
            enaconDat.IsChanged = changed;
            PlayersLog.IsChanged = changed;
        }
    }

    // PCのID番号
    public uint PlayerId
    {
        get { return playerId; }
        set
        {
            changed = true;
            playerId = value;
        }
    }

    /// <summary>次のアニマルIDの取得</summary>
    public uint NextAnimalId
    {
        get
        {
            // Each read uses up an ID: the counter is pre-incremented and returned, so the first
            // ID is 1. When the counter is at uint.MaxValue, next wraps to 0. The counter then
            // stays unchanged and 0 is returned on that read and every later one.
            uint next = nextAnimalId + 1;
            if (next != 0) //0の場合は変更しない
            {
                nextAnimalId = next;
                changed = true;
            }
            return next;
        }
    }

    /// <summary>次の家族IDの取得</summary>
    public uint NextFamilyId
    {
        get
        {
            // Same use-on-read scheme as NextAnimalId, with its own counter, so family IDs start
            // at 1 independently of animal IDs.
            uint next = nextFamilyId + 1;
            if (next != 0) //0の場合は変更しない
            {
                nextFamilyId = next;
                changed = true;
            }
            return next;
        }
    }

    /// <summary>次のバトルIDの取得</summary>
    public uint NextBattleId
    {
        get
        {
            // Same use-on-read scheme as NextAnimalId, with its own counter for battles.
            uint next = nextBattleId + 1;
            if (next != 0) //0の場合は変更しない
            {
                nextBattleId = next;
                changed = true;
            }
            return next;
        }
    }

    /// <summary>次が男なら女を、次が女なら男を返す</summary>
    /// <remarks>関数の中に保持しているため注意
    /// 関数の外以下の数式では使用しない</remarks>
    public ProfileData.SexCode NextSex
    {
        // Toggles the stored sex and returns the new value, so successive reads alternate. For
        // example, a stored Male gives Female, then Male. Any value other than Male, including
        // Unknown, becomes Male. Reading the property in a debugger or a log also advances it.
        get
        {
            //男子が優先
            switch (sex)
            {
                case ProfileData.SexCode.Male:
                    sex = ProfileData.SexCode.Female;
                    changed = true;
                    break;
                default:
                    sex = ProfileData.SexCode.Male;
                    changed = true;
                    break;
            }
            return sex;
        }
    }

    /// <summary>
    /// Counts resident humans (not travellers) who are children, babies or fetuses, by sex. When
    /// one sex leads by 3 or more, the other sex is returned and the stored sex is left alone.
    /// Example: 5 boys and 2 girls gives Female. 4 boys and 2 girls falls through to NextSex.
    /// </summary>
    public ProfileData.SexCode NextBabySex
    {
        get
        {
            //男女差が大きい場合は増える方に賭ける
            int man = 0;
            int woman = 0;
            foreach (var animal in WorldData.DictAnimals.Values)
            {
                //生活圏内
                if(animal.IsHuman && !animal.GetHuman.IsTraveler)
                {
                    //未成人である
                    if (animal.GetHuman.IsChild || animal.GetHuman.IsBaby || animal.GetHuman.IsFetus)
                    {
                        if (animal.IsMale)
                        {
                            ++man;
                        }
                        else if (animal.IsFemale)
                        {
                            ++woman;
                        }
                    }
                }
            }
            if ((man - woman) >= 3)
            {
                return ProfileData.SexCode.Female;
            }
            else if ((woman - man) >= 3)
            {
                return ProfileData.SexCode.Male;
            }
            // Only this fallback path advances the stored alternation and sets the changed flag.
            return NextSex;
        }
    }

    /// <summary>個人の性別をランダムで決定</summary>
    public void InitialRandomSex()
    {
        // Even split from a draw of UnityUtility.RangeRandom(0, 1000): a value below 500 picks
        // Female, anything else Male.
        if (UnityUtility.RangeRandom(0, 1000) < 500)
        {
            sex = ProfileData.SexCode.Female;
        }
        else
        {
            sex = ProfileData.SexCode.Male;
        }
        changed = true;
    }

    /// <summary>赤ん坊をセットする</summary>
    public uint TodayBaby
    {
        get { return todayBaby; }
        set { todayBaby = value; changed = true; }
    }

    /// <summary>城王のデータを返す</summary>
    public KingData KingData
    {
        get
        {
            return kingData;
        }
    }

    /// <summary>明日死ぬ人のﾌﾟﾗｲﾏﾘｰ値をセットする</summary>
    public ManID TomorrowDead
    {
        get { return tomorrowDead; }
        set
        {
            // Setting tomorrow's dead shifts the previous tomorrowDead into todayDead, so one
            // assignment per day moves the pair forward. After setting A and then B, TodayDead is
            // A and TomorrowDead is B. TodayDead has no setter and changes only this way or on
            // load.
            todayDead = tomorrowDead;
            tomorrowDead = value;
            changed = true;
        }
    }
    /// <summary>今日死んだ人の情報</summary>
    public ManID TodayDead
    {
        get { return todayDead; }
    }
    /// <summary>今日生まれた子の情報</summary>
    public ManID TodayBorn
    {
        get { return todayBorn; }
        set { todayBorn = value; changed = true; }
    }

    /// <summary>入学するPCをセットする</summary>
    public ManID TodayStudent
    {
        get { return todayStudentPC; }
        set { todayStudentPC = value; changed = true; }
    }

    /// <summary>成人するPCをセットする</summary>
    public ManID TodayAdult
    {
        get
        {
            return todayAdultPC;
        }
        set { todayAdultPC = value; changed = true; }
    }

    /// <summary>PCのご機嫌時間算出</summary>
    public int LeftBoostCharmPC
    {
        get
        {
            // The stored value outlives the timer, so the timer alone decides whether the boost
            // still applies.
            if(pcCharmBoostTime > 0)
            {
                return pcCharmBoostValue;
            }
            return 0;
        }
    }

    /// <summary>PCのご機嫌時間カウントダウン</summary>
    public void DecBoostCharmPC()
    {
        // Counts down one tick per call. Reaching zero calls WorldData.PlayerData.DecPerfume once,
        // because later calls find the timer at 0 and do nothing.
        if (pcCharmBoostTime != 0) //0以下は実行しない
        {
            pcCharmBoostTime--;
            if(pcCharmBoostTime <= 0) //丁度経過
            {
                WorldData.PlayerData.DecPerfume();
            }
            changed = true;
        }
    }

    /// <summary>PCのご機嫌時間を追加する:時間値0はもとの値を完全追加時間として再計算</summary>
    public bool AddBoostCharmPC(int eVal)
    {
        changed = true;
        // When no boost is running, the old value is dropped so the new effect starts fresh
        // instead of averaging with an expired value.
        if (pcCharmBoostTime <= 0) //初期化処理
        {
            pcCharmBoostValue = 0;
        }

        // Every call adds a fixed 4 ticks, whatever eVal is.
        float addTime = 4;
        if (pcCharmBoostValue != 0)//値があるかどうか
        {
            float oldC = pcCharmBoostValue;
            float oldT = pcCharmBoostTime;
            float prfC = eVal; // 加算量
            // Time-weighted average of the running value and the new one, truncated to int.
            // Example: value 10 with 4 ticks left and eVal 20 gives (10*4 + 20*4) / 8 = 15. The
            // timer then grows to 8.
            pcCharmBoostValue = (int)(((oldC * oldT) + (prfC * addTime)) / (oldT + addTime));
        }
        else
        {
            pcCharmBoostValue = eVal;
        }

        pcCharmBoostTime += (int)addTime;

        return true;
    }

    /// <summary>やるだけ召喚ターニャ</summary>
    public BeastData BeastData
    {
        get
        {
            // beastData is not serialized, so it is null after load until the first read. The
            // lookup by beastId caches the beast when WorldData.FindAnimal finds it. Otherwise
            // every read repeats the lookup and returns null.
            if(beastData == null && beastId != 0)
            {
                var animal = WorldData.FindAnimal(beastId);
                if(animal != null)
                {
                    beastData = animal.GetBeast;
                }
            }
            return beastData;
        }
    }

    /// <summary>召喚ターニャは召喚中かどうか
    /// ただしロード時に失敗</summary>
    public bool IsBoost
    {
        get { return WorldData.IsBoost; }
    }
    /// <summary>召喚時間が1/30以下で減る</summary>
    public float LeftBoost
    {
        get { return WorldData.LeftBoost; }
    }

    /// <summary>やるだけをMax値で召喚する
    /// 城主がいる間は最大値で
    /// それ以外はMaxRate値で召喚する</summary>
    public void ResetBoost(bool half, bool view)
    {
        // Refreshes the boost in WorldData first and then makes sure a beast exists. If none
        // resolves, one is created and its ID stored. A hidden beast is sent back to its start
        // area. A beast already out gets an extra round queued in beastCount.
        WorldData.ResetBoost(half);
        changed = true;

        if (BeastData == null)
        {
            // The created beast goes straight into the cache field. beastId must be taken from it
            // so the beast can be found again after a reload.
            beastData = WorldData.CreateBeast();
            beastId = BeastData.BeastId;

            beastData.ResetStartArea();
        }
        else
        {
            if (BeastData.IsHide)
            {
                BeastData.ResetStartArea();
            }
            else
            {
                // 既に出てる場合カウントをインクリメントして保存
                beastCount++;
            }
        }
        // view only controls the summon sound and the area animation. The state changes above
        // happen either way.
        if (view)
        {
            GameSystem.Instance.AudioManager.PlaySE("se_summon");
            var area = AreaRoot.FindAreaRoot();
            if (area != null)
            {
                area.StartBoostAnimation();
            }
        }
    }

    /// <summary>秒数指定でやるだけ召喚ターニャ
    /// 同じ追加性能があります</summary>
    public bool ResetBoost(float sec, bool view)
    {
        // Unlike the bool overload, nothing changes unless WorldData.AddBoostSec accepts the
        // seconds, and the return value reports that outcome.
        bool ret = WorldData.AddBoostSec(sec);

        if (ret)
        {

            changed = true;

            if (BeastData == null)
            {
                beastData = WorldData.CreateBeast();
                beastId = BeastData.BeastId;

                beastData.ResetStartArea();
            }
            else
            {
                if (BeastData.IsHide)
                {
                    BeastData.ResetStartArea();
                }
                else
                {
                    // 既に出てる場合カウントをインクリメントして保存
                    beastCount++;
                }
            }
            if (view)
            {
                GameSystem.Instance.AudioManager.PlaySE("se_summon");
                var area = AreaRoot.FindAreaRoot();
                if (area != null)
                {
                    area.StartBoostAnimation();
                }
            }
        }
        
        return ret;
    }

    const float AutoSmartPhoneSec = 300; //5分
    const float AutoIOSec = 1800; //30分試験

    private float autoBoostSec
    {
        // Length of the automatic summon: 1800 seconds for premium users, 300 otherwise.
        get
        {
            if (PremiumData.IsPremium)
            {
                return AutoIOSec;
            }
            return AutoSmartPhoneSec;
        }
    }

    //朝と夜更けの間
    private bool isBeforeBegin()
    {
        // Reads the date through WorldData.SaveData rather than this.Today. Any before-begin time
        // after the first day counts; on the first day only morning koku 0 does.
        var def = WorldData.SaveData.Today;
        if (def.IsBeforeBegin)
        {
            if (def.IsBeginDay)//初日なら朝始まりのみ
            {
                if (def.IsMorning && def.ValueKoku == 0)
                {
                    return true;
                }
            }
            else
            {
                return true; //2日目以降は全て判定扱い
            }
        }
        return false;
    }

    /// <summary>やるだけ召喚ターニャの更新メソッド
    /// 現在時刻で判定する
	/// </summary>
	public void UpdateBoost(float timer)
    {
        // While a boost runs or before the begin time, the stamp follows the current real time.
        // Days that pass during those periods therefore never trigger the summon below.
        DateTime oldMoment = lastAutoBoostTime;
        DateTime nowMoment = GameSystem.Instance.GetNowDateTime;

        if (WorldData.IsBoost || isBeforeBegin())
        {
            //ブーストしている場合
            //ベグニン前の場合
            lastAutoBoostTime = nowMoment;
            changed = true;
        }
        else
        {
            //朝0時のみ反応させる>休日の間召喚ターニャを出さない
            if (WorldData.SaveData.Today.IsMorning && WorldData.SaveData.Today.ValueKoku == 0)
            {
                // Compares real-clock calendar dates only. Example: a stamp at 23:59 on one day
                // and now at 00:01 the next fires once. Later calls on that day see the same date
                // and do nothing.
                if (nowMoment.Year != oldMoment.Year || nowMoment.Month != oldMoment.Month || nowMoment.Day != oldMoment.Day)
                {
                    //待機を待つ
                    ResetBoost(autoBoostSec, WorldData.PlayerData.IsView);
                    // The stamp is set before WorldData.SavePC is called, so whatever that call
                    // writes already carries today's date.
                    lastAutoBoostTime = nowMoment;
                    changed = true;

                    //召喚時間を逐次的に保存の場合
                    WorldData.SavePC(false, true);
                }
            }
        }
    }

    /// <summary>帰城した事をトリガーにして召喚獣を移動済みかどうか
	/// これはseasion1のみ実際に分岐する
    /// 現在：果樹園で判定する</summary>
    public void ArrivedBeast()
    {
        // Does nothing when no beast resolves. Away from the orchard, the beast is added to the
        // current area's animals if it is active but has no view yet, and then starts its clear
        // move. At the orchard it either starts another round or leaves the world.
        if (BeastData != null)
        {
            //不在状態判定>次でいなくなる
            if (!this.BeastData.NowArea.IsEqual(AreaName.area_orchard))
            {
				//ここで表示物を作る
                if (BeastData.IsActive && !BeastData.IsView)//グループに所属しているが
                {
                    WorldData.AppendCurrentAreaAnimals(BeastData);
                }

                BeastData.StartClearMove();
            }
            else//このタイミングで追加判定
            {
                changed = true;

                // A queued extra summon sends the beast back to its start area instead of removing
                // it. One queued summon is spent per orchard arrival.
                if (beastCount > 0)
                {
                    beastCount--;
                    BeastData.ResetStartArea();
                }
                else
                {
                    //非アクティブ:初期値進入イベント未通過
                    if (BeastData.IsActive)
                    {
                        // Removal order: drop the beast from the current area list (only if
                        // active), park it in YomiArea, remove it from WorldData and hide it.
                        // beastId and the cached object stay, so a later ResetBoost finds it with
                        // IsHide set and reuses it.
                        WorldData.DeleteCurrentAreaAnimals(BeastData);
                    }

                    BeastData.NowArea = AreaData.YomiArea;
                    WorldData.RemoveAnimal(BeastData);

                    BeastData.IsHide = true; //非表示にする：生死とは違う

                    // Either the shown object is destroyed after a delay, or, if it was still
                    // waiting to be drawn, the pending draw is cancelled.
                    if (BeastData.ViewObject != null)
                    {
                        BeastData.ViewObject.SetDelayDestroyMyself();
                        BeastData.ViewObject = null;
                    }
                    else//生成待ちの場合が残る
                    {
                       WorldData.CancelWaitDraw(BeastData);
                    }
                }
            }
        }
    }

    #region セーブフォルダ関係

    /// <summary>保存先フォルダ取得</summary>
    public string GetSaveFolder
    {
        get
        {
            // Returns the enum member name, for example sv1 for a new save.
            return saveFolderId.ToString();
        }
    }

    /// <summary>保存先フォルダ候補取得</summary>
    public List<string> GetListSaveFolders
    {
        get
        {
            // Lists every saveZone name in declaration order, sv1 through sv9.
            List<string> list = new List<string>();
            foreach (saveZone v in Enum.GetValues(typeof(saveZone)))
            {
                list.Add(v.ToString());
            }
            return list;
        }
    }

    /// <summary>保存先フォルダ設定</summary>
    public bool ChangeSaveFolder(string folder)
    {
        // Returns true only when the name parses to a different folder. An unparsable name ends in
        // the empty catch and returns false, as does choosing the current folder.
        // WorldData.OnChangedSaveFolder runs only on a real change.
        try
        {
            //問題はここで変更した場合、リブートするまで有効にならない
            saveZone v = EnumUtility.Parse<saveZone>(folder);
            if (v != saveFolderId)
            {
                saveFolderId = v;
                WorldData.OnChangedSaveFolder();

                return true;
            }
        }
        catch
        {
        }
        return false;
    }
    #endregion //セーブフォルダ関係

    #region 政策関数群

    /// <summary>政策の文字列化</summary>
    public string Policy2String(ParliamentaryData.Policy pol)
    {
        return parliamentaryData.Policy2String(pol);
    }

    public void InitDiscussion()
    {
        changed = true;
        parliamentaryData.InitDiscussion();
    }

    /// <summary>政策の決定</summary>
    public ParliamentaryData.Policy SelectPolicy(HumanData man, ParliamentaryData.Policy selPol)
    {
        // Overload that takes a chosen policy. The auto-NPC path below goes through the bool
        // overload instead.
        changed = true;
        return parliamentaryData.SelectPolicy(man, selPol);
    }

    /// <summary>政策の決定</summary>
    public ParliamentaryData.Policy SelectPolicyAutoNPC()
    {
        // Only days 2, 10, 18 and 26 make a leader propose: Knight, Gunner, Striker and Farmer in
        // that order. The false argument selects the bool overload of SelectPolicy. Any other day
        // returns the current policy, but the changed flag is set anyway.
        changed = true;
        //住民の職種ごとに提出政策決定
        switch (WorldData.SaveData.Today.ValueDay)
        {
            case 2:
                return SelectPolicy(WorldData.Companys.Leaders.GetMember(CompanyLeaders.Groups.Knight), false);
            case 10:
                return SelectPolicy(WorldData.Companys.Leaders.GetMember(CompanyLeaders.Groups.Gunner), false);
            case 18:
                return SelectPolicy(WorldData.Companys.Leaders.GetMember(CompanyLeaders.Groups.Striker), false);
            case 26:
                return SelectPolicy(WorldData.Companys.Leaders.GetMember(CompanyLeaders.Groups.Farmer), false);
            default:
                return parliamentaryData.CurrentPolicy;
        }
    }

    public void SetApprovalOrDisapprovalAutoNPC()
    {
        // Every leader except the player votes through TestApprovalOrDisapproval on
        // WorldData.SaveData, and the bool result is discarded. A null or empty member list does
        // nothing.
        List<HumanData> leaders = WorldData.Companys.Leaders.Members;
        if (leaders != null && leaders.Count > 0)
        {
            foreach (var man in leaders)
            {
                if (man.IsPlayer)//PCは除く
                {
                    continue;
                }
                WorldData.SaveData.TestApprovalOrDisapproval(man);
            }
        }
    }

    /// <summary>政策の決定</summary>
    public ParliamentaryData.Policy SelectPolicy(HumanData man, bool last30=false)
    {
        changed = true;
        return parliamentaryData.SelectPolicy(man,last30);
    }

    /// <summary>採決時の投票</summary>
    public void SetApprovalOrDisapproval(HumanData pc, bool approval)
    {
        changed = true;
        parliamentaryData.SetApprovalOrDisapproval(pc, approval);
    }

    /// <summary>政策の投票</summary>
    public bool TestApprovalOrDisapproval(HumanData man)
    {
        return parliamentaryData.TestApprovalOrDisapproval(man);
    }

    /// <summary>決定の試験循環のみ</summary>
    public ParliamentaryData.Resolution TestResolution()
    {
        return parliamentaryData.TestResolution;
    }

    /// <summary>新城主の試験循環のみ</summary>
    public HumanData TestNewPresident
    {
        get { return parliamentaryData.TestNewPredident; }
    }

    /// <summary>決議案を決める王の決定</summary>
    public ParliamentaryData.Policy KingSelectPolicy(HumanData man)
    {
        changed = true;
        return parliamentaryData.KingSelectPolicy(man);
    }

    /// <summary>城主の最終決定</summary>
    public void FinalizeDiscussion()
    {
        changed = true;
        parliamentaryData.FinalizeDiscussion();
    }

    /// <summary>evp攻城＜軍備重視＞</summary>
    public bool IsEmphasisMartial
    {
        get { return parliamentaryData.IsEmphasisMartial; }
    }

    /// <summary>evp農村＜農耕重視＞</summary>
    public bool IsEmphasisFarm
    {
        get { return parliamentaryData.IsEmphasisFarm; }
    }

    /// <summary>evpエネ＜生活重視＞</summary>
    public bool IsEmphasisLife
    {
        get { return parliamentaryData.IsEmphasisLife; }
    }

    /// <summary>egu速度＜機敏教育＞</summary>
    public bool IsEducationQuick
    {
        get { return parliamentaryData.IsEducationQuick; }
    }

    /// <summary>egu筋力＜強健教育＞</summary>
    public bool IsEducationPower
    {
        get { return parliamentaryData.IsEducationPower; }
    }

    /// <summary>egu精神＜知性教育＞</summary>
    public bool IsEducationMind
    {
        get { return parliamentaryData.IsEducationMind; }
    }

    /// <summary>pmv武官＜武官推進＞</summary>
    public bool IsPromoteMartial
    {
        get { return parliamentaryData.IsPromoteMartial; }
    }

    /// <summary>pmp加工＜加工推進＞</summary>
    public bool IsPromoteProcessed
    {
        get { return parliamentaryData.IsPromoteProcessed; }
    }

    /// <summary>pmdドラゴン＜討伐深化動議＞</summary>
    public bool IsPromoteDragon
    {
        get { return parliamentaryData.IsPromoteDragon; }
    }

    /// <summary>cwf放任＜農耕作業＞</summary>
    public bool IsWorkFarm
    {
        get { return parliamentaryData.IsWorkFarm; }
    }

    /// <summary>cwh収穫＜狩猟作業＞</summary>
    public bool IsWorkHarvest
    {
        get { return parliamentaryData.IsWorkHarvest; }
    }

    /// <summary>cwb清貧＜予算作業＞</summary>
    public bool IsWorkBudget
    {
        get { return parliamentaryData.IsWorkBudget; }
    }

    /// <summary>30日目の朝は、風物詩の更新があるので
	/// ここで保持している現在の以下だけを取得して
	/// 予約する事で、更新以前のデータを保持しつつ
	/// 32日目からは新しい行政が始まる</summary>
	public void Init30thMember()
    {
        parliamentaryData.Init30thMorning();
    }

    /// <summary>現在男たちが持つ行政権力者</summary>
    public List<HumanData> LeaderMembers
    {
        get { return parliamentaryData.ListMembers; }
    }
    /// <summary>現在男たちが持つ行政組織</summary>
    public ParliamentaryData.Policy CurrentPolicy
    {
        get { return parliamentaryData.CurrentPolicy; }
    }
    /// <summary>次期行政が持つ行政組織だが王権執政諮問会に表示する</summary>
    public ParliamentaryData.Policy TargetPolicy
    {
        get { return parliamentaryData.TargetPolicy; }
    }
    /// <summary>他政策</summary>
    public List<ParliamentaryData.Policy> OtherPolicys
    {
        get { return parliamentaryData.OtherPolicys; }
    }

    /// <summary>権力機関の掲示板に書くtitle</summary>
    public string DiscussionTitle
    {
        get { return parliamentaryData.Title; }
    }

    /// <summary>権力機関の掲示板にある投稿を返す</summary>
    public List<ParliamentaryData.BoardMessage> GetBulletinBoardMessage
    {
        get { return parliamentaryData.GetBoardMessage; }
    }

    #endregion //政策関数群

    /// <summary>
    /// New SlotPC instances read this generation count. ResetPlayersLog sets it to 1, and
    /// IncPlayersGeneration adds one.
    /// </summary>
    public int PlayersGeneration { get { return playerGenerations; } }
    public void IncPlayersGeneration() { changed = true; playerGenerations++; }

    public int LimitSlot{ get{ return limitSlot; } }
    /// <summary>スロットの拡張の実行:bool= 2つ以上追加できるか否か</summary>
    public bool AddLimitSlot(int count)
    {
        // Fails when count is not positive or the cap of 10 is already reached. On success,
        // limitSlot + count goes through UnityUtility.Range with limitSlot and limitSlotMax as the
        // other arguments. For example, 3 plus 2 requests 5.
        if (IsAddLimitSlot(count))
        {
            limitSlot = UnityUtility.Range(limitSlot, limitSlotMax, limitSlot + count);
            changed = true;
            return true;
        }
        return false;
    }
    /// <summary>スロットの拡張の予定があるかどうか</summary>
    public bool IsAddLimitSlot(int count = 1)
    {
        // Checks only that count is positive and that room remains. It does not check that all of
        // count fits, so limitSlot 9 with count 3 still returns true.
        if (count > 0 && limitSlot < limitSlotMax)
        {
            return true;
        }
        return false;
    }

    /// <summary>スロットリスト:アイテム名変更では入れ替えは不可能</summary>
    public List<SlotPC> ListSlotPC { get { return saveSlotPC; } }
    /// <summary>スロットの使用状態:failed/空き=true</summary>
    public bool IsEmptySlot(int index)
    {
        // Only indices 1 to limitSlot can be empty. Index 0 and any index above limitSlot return
        // false, which GetSlotPC reads as occupied. In range, a null list, a position past the
        // end, a null entry or a negative generation all count as empty. Example: limitSlot 3 with
        // a 2-entry list makes 2 and 3 empty.
        if (index > 0/*0は置かない*/ && index <= limitSlot)
        {
            if (saveSlotPC == null)
            {
                return true;
            }

            if (saveSlotPC.Count <= index)
            {
                return true;
            }

            if(saveSlotPC[index] == null)
            {
                return true;
            }
            if(saveSlotPC[index].IsEmpty)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>スロットに追加する</summary>
    public void AddSlotPC(int index, SlotPC add)
    {   
        //増やしたスロットは変更可能性はある
        if (index >= 0 && index <= limitSlot)
        {
            changed = true;
            int listCount = saveSlotPC == null ? 0 : saveSlotPC.Count;
            List<SlotPC> newList = new List<SlotPC>();
            for (int p = 0; p < index; p++)
            {
                if (p < listCount)
                {
                    newList.Add(saveSlotPC[p]);
                }
                else
                {
                    newList.Add(new SlotPC());
                }
            }
            newList.Add(add);
            if(saveSlotPC != null)
            {
                for (int p = index + 1; p < saveSlotPC.Count; p++)
                {
                    newList.Add(saveSlotPC[p]);
                }
            }
            saveSlotPC = newList;
        }
    }

    public void SetPlayerCharacterSlot(int index)
    {
        // Puts the same SlotPC instance held at index 0 into the given slot, so both positions
        // share one object until either is replaced. Index 0 or a null list does nothing.
        if (saveSlotPC != null && index > 0)
        {
            SlotPC pc = saveSlotPC[0];
            AddSlotPC(index, pc);
        }
    }

    /// <summary>スロットの情報を取り出す</summary>
    public SlotPC GetSlotPC(int index)
    {
        // Returns the entry only when IsEmptySlot says occupied and the index lies inside the
        // list. Index 0 therefore returns the current character. Every other case gives null, and
        // each GetSlot wrapper below then falls back to its own default.
        if (!IsEmptySlot(index))
        {
            if (saveSlotPC != null && index < saveSlotPC.Count && index >= 0)
            {
                return saveSlotPC[index];
            }
        }
        return null;
    }

    public int GetSlotGenerationValue(int index)
    {
        SlotPC slot = GetSlotPC(index);
        if (slot != null)
        {
            return slot.Generation;
        }
        return 0;
    }

    public string GetSlotGenerationText(int index)
    {
        SlotPC slot = GetSlotPC(index);
        if (slot != null)
        {
            return slot.GenerationText;
        }
        return null;
    }

    /// <summary>
    /// Slot 0 is the current character, which IsEmptySlot never reports as empty.
    /// </summary>
    public int GetCurrentSlotGenerationValue() { return GetSlotGenerationValue(0); }
    public string GetCurrentSlotGenerationText() { return GetSlotGenerationText(0); }

    /// <summary>スロットの苗慕</summary>
    public string GetSlotFullName(int index)
    {
        SlotPC slot = GetSlotPC(index);
        if (slot != null)
        {
            return slot.FullName;
        }
        return null;
    }
    /// <summary>現在PCのスロットの苗慕</summary>
    public string GetCurrentSlotFullName() { return GetSlotFullName(0); }
    /// <summary>スロットの年齢</summary>
    public int GetSlotAge(int index)
    {
        SlotPC slot = GetSlotPC(index);
        if (slot != null)
        {
            return slot.Prof.Age;
        }
        return 0;
    }
    /// <summary>Index指定でスロットの就職名を返す</summary>
    public string GetSlotJobLabel(int index)
    {
        SlotPC slot = GetSlotPC(index);
        if (slot != null)
        {
            return slot.Job.GetIndexLabel(slot.Sex,true);
        }
        return null;
    }

    /// <summary>スロットの顔崩れタイプ</summary>
    public ProfileData.FaceBaseType GetSlotFaceBaseType(int index)
    {
        SlotPC slot = GetSlotPC(index);
        if (slot != null)
        {
            return slot.GetFaceBaseType;
        }
        return ProfileData.FaceBaseType.Normal;
    }

    /// <summary>スロットのプレファブ崩れ<大人男女↔子供男女></summary>
    public ProfileData.FacePartsType GetSlotFacePartsType(int index)
    {
        SlotPC slot = GetSlotPC(index);
        if (slot != null)
        {
            return slot.GetFacePartsType;
        }
        return ProfileData.FacePartsType.AdultMale;
    }

    /// <summary>スロットの外見データ</summary>
    public AppearanceData GetSlotAppearance(int index)
    {
        SlotPC slot = GetSlotPC(index);
        if (slot != null)
        {
            return slot.Appearance;
        }
        return null;
    }
    /// <summary>
    /// These setters mark the save changed only when the slot accepts the change. An empty slot or
    /// a rejected value returns false and leaves the flag alone.
    /// </summary>
    public bool SetSlotHairColor(int index, int hColor)
    {
        SlotPC slot = GetSlotPC(index);
        if (slot != null)
        {
            if (slot.ChangeHairColor(hColor))
            {
                changed = true;
                return true;
            }
        }
        return false;
    }
    public bool SetSlotHairStyle(int index, AppearanceData.HairType hType)
    {
        SlotPC slot = GetSlotPC(index);
        if (slot != null)
        {
            if (slot.ChangeHairStyle(hType))
            {
                changed = true;
                return true;
            }
        }
        return false;
    }
    public bool SetSlotBeard(int index, AppearanceData.BeardType newBeard)
    {
        SlotPC slot = GetSlotPC(index);
        if (slot != null)
        {
            if (slot.ChangeBeard(newBeard))
            {
                changed = true;
                return true;
            }
        }
        return false;
    }
    
    /// <summary>スロットの制服データ</summary>
    public uint GetSlotCostumeId(int index)
    {
        SlotPC slot = GetSlotPC(index);
        if (slot != null)
        {
            return slot.CostumeId;
        }
        return 0;
    }
    public bool SetSlotCostume(int index, uint itemId)
    {
        SlotPC slot = GetSlotPC(index);
        if (slot != null)
        {
            if (slot.SetCostume(itemId))
            {
                changed = true;
                return true;
            }
        }
        return false;
    }

    /// <summary>スロットの装飾データ</summary>
    public AccessoryData GetSlotAccessory(int index)
    {
        SlotPC slot = GetSlotPC(index);
        if (slot != null)
        {
            return slot.Accessory;
        }
        return null;
    }
    public bool SetSlotAccessory(int index, AccessoryType aType, uint itemId)
    {
        SlotPC slot = GetSlotPC(index);
        if (slot != null)
        {
            if (slot.SetAccessory(aType, itemId))
            {
                changed = true;
                return true;
            }
        }
        return false;
    }
    
    /// <summary>スロットの性格情報</summary>
    public PersonalityData GetSlotPersonality(int index)
    {
        SlotPC slot = GetSlotPC(index);
        if (slot != null)
        {
            return slot.Personality;
        }
        return null;
    }
    /// <summary>スロットの性格情報の再設定</summary>
    public bool SetSlotPersonality(int index, PersonalityData pd)
    {
        SlotPC slot = GetSlotPC(index);
        if (slot != null)
        {
            if (slot.SetPersonality(pd))
            {
                changed = true;
                return true;
            }
        }
        return false;
    }
    /// <summary>スロットのエンチャント実データにアクセス</summary>
    public EnchantData GetSlotEnchant(int index)
    {
        SlotPC slot = GetSlotPC(index);
        if (slot != null)
        {
            return slot.Enchant;
        }
        return null;
    }
    /// <summary>スロットのエンチャント実データにアクセス:copyセット用</summary>
    public bool SetSlotEnchant(int index, EnchantData ed)
    {
        SlotPC slot = GetSlotPC(index);
        if (slot != null)
        {
            if (slot.SetEnchant(ed))
            {
                changed = true;
                return true;
            }
        }
        return false;
    }

    /// <summary>スロットのHumanDataを参照する:nullは未格納</summary>
    public HumanData GetSlotWrapHuman(int index)
    {
        // Scans the companies' humans for the first player or PvP enemy whose WrapSlotNo equals
        // index. Null means no such human is registered.
        foreach (HumanData wrap in WorldData.Companys.DictHumans.Values)
        {
            if (wrap.IsPlayer || wrap.IsEnemyPvP)
            {
                if (wrap.WrapSlotNo == index)
                {
                    return wrap;
                }
            }
        }
        return null;
    }

    /// <summary>貸与でAIが使っている武器IDを取り出す</summary>
    public uint LoadRentalWeaponId(int index)
    {
        // Stored in PlayerPrefs under csc{index}_rw_id rather than in the save stream.
        // PlayerPrefs.GetInt yields 0 for a missing key, and the cast back to uint restores the
        // bit pattern that SaveRentalWeaponId wrote as int.
        return (uint)PlayerPrefs.GetInt(string.Format("csc{0}_rw_id", index));
    }
    /// <summary>貸与でAIが使っている武器IDを記録する</summary>
    public void SaveRentalWeaponId(int index, uint weaponId)
    {
        PlayerPrefs.SetInt(string.Format("csc{0}_rw_id", index), (int)weaponId);
        PlayerPrefs.Save();
    }
    /// <summary>キャラスロットが選択されていない場合の変更：キャラ削除する</summary>
    public void ResetRentalWeaponId()
    {
        // Deletes the keys for indices 0 to limitSlotMax - 1, which covers every slot index
        // limitSlot can reach.
        for (int p=0;p< limitSlotMax; p++)
        {
            PlayerPrefs.DeleteKey(string.Format("csc{0}_rw_id", p));
        }
    }

    /// <summary>今回の祭の結果でEna男子待機数字更新</summary>
    public void FinalizeEnaCon21th()
    {
        // Applies SetEnaChild to the top male entry and then the top female entry. A null entry,
        // or one without a Human, is skipped separately for each sex.
        EnaConData.EnaInfo M0 = TopEnaMemberMale;
        if (M0 != null && M0.Human != null)
        {
            M0.Human.SetEnaChild();
        }
        EnaConData.EnaInfo W0 = TopEnaMemberFemale;
        if (W0 != null && W0.Human != null)
        {
            W0.Human.SetEnaChild();
        }
    }

    /// <summary>今回の祭の20.F0判定
    /// F0成立の場合は21.J0決議成立、告示開始まで13日間</summary>
    public bool InitEnaCon20th()
    {
        return enaconDat.Initialyze();
    }

    /// <summary>事前投票者はEna男女Main個人投票できるかどうか</summary>
    public bool IsEnaconMember(HumanData man)
    {
        // Matches by ManId, first in the male list and then in the female list. A null human gives
        // false.
        if(man != null && enaconDat != null)//PCのみ？
        {
            var listM = ListEnaMembersMale;
            if(listM != null && listM.Count > 0)
            {
                if (listM.FindIndex((m) => m.ManId == man.ManId) >= 0)
                {
                    return true;
                }
            }
            var listF = ListEnaMembersFemale;
            if (listF != null && listF.Count > 0)
            {
                if (listF.FindIndex((m) => m.ManId == man.ManId) >= 0)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>事前投票者のEna男子主要者リスト</summary>
    public List<HumanData> ListEnaMembersMale { get { return enaconDat.ListMale; } }
    /// <summary>事前投票者のEna女子主要者リスト</summary>
    public List<HumanData> ListEnaMembersFemale { get { return enaconDat.ListFemale; } }

    /// <summary>指定した事前投票者のEna男子主要者を参照する</summary>
    public HumanData GetEnaMemberMale(int index)
    {
        return enaconDat.GetMemberMale(index);
    }
    /// <summary>指定した事前投票者のEna女子主要者を参照する</summary>
    public HumanData GetEnaMemberFemale(int index)
    {
        return enaconDat.GetMemberFemale(index);
    }
    /// <summary>指定した事前投票者のEna男子の待機数を1加算して次Dayまで待機する</summary>
    public void IncEnaMemberMale(int index)
    {
        enaconDat.IncMemberMale(index);
    }
    /// <summary>指定した事前投票者のEna女子の待機数を1加算して次Dayまで待機する</summary>
    public void IncEnaMemberFemale(int index)
    {
        enaconDat.IncMemberFemale(index);
    }
    /// <summary>上位AIのEna男を返す：詰まっている場合はsecondを返す</summary>
    public EnaConData.EnaInfo TopEnaMemberMale
    {
        get { return enaconDat.TopMemberMale; }
    }
    /// <summary>上位AIのEna女を返す：詰まっている場合はsecondを返す</summary>
    public EnaConData.EnaInfo TopEnaMemberFemale
    {
        get { return enaconDat.TopMemberFemale; }
    }

    /// <summary>EnaConの該当者決定の祝辞</summary>
    public void EnaCongraturations()
    {
        enaconDat.Congraturations();
    }

    /// <summary>EnaConに反映のAI男子開票：同盟相手に幼馴染比率10万による一票を配る</summary>
    public void NpcEnaVoteMale()
    {
        List<HumanData> listMale = ListEnaMembersMale;
        // Each living adult other than the player and PvP enemies votes once. IsFinishedVoteM is
        // set after voting, so repeated calls skip that human.
        foreach (var hd in WorldData.Companys.DictHumans.Values)
        {
            if (hd.IsPlayer || hd.IsEnemyPvP)//PCは除く
            {
                continue;
            }
            if (hd.IsLiving && hd.IsAdult)
            {
                if (hd.IsFinishedVoteM)
                {
                    continue;
                }

                int index = 0;
                // The chained assignments try fiance, then lover, then best friend. Each FindIndex
                // that finds nothing leaves -1 in index, and the next test runs. The first
                // candidate with that relation to the voter gets the vote. With no relation, the
                // index comes from UnityUtility.RangeRandom(0, listMale.Count).
                if ((index = listMale.FindIndex((m) => m.IsFiance(hd))) >= 0 ||
                    (index = listMale.FindIndex((m) => m.IsLover(hd))) >= 0 ||
                    (index = listMale.FindIndex((m) => m.IsBestFriend(hd))) >= 0)
                {
                    //Defs.EnaFarvorier 必ず
                }
                else//とりあえず均一
                {
                    index = UnityUtility.RangeRandom(0, listMale.Count);
                }
                IncEnaMemberMale(index);
                hd.IsFinishedVoteM = true;
            }
        }
    }
    /// <summary>EnaConに反映のAI女子開票：同盟相手に幼馴染比率10万による一票を配る</summary>
    public void NpcEnaVoteFemale()
    {
        List<HumanData> listFemale = ListEnaMembersFemale;
        foreach (var hd in WorldData.Companys.DictHumans.Values)
        {
            if (hd.IsPlayer || hd.IsEnemyPvP)//PCは除く
            {
                continue;
            }
            if (hd.IsLiving && hd.IsAdult)
            {
                if (hd.IsFinishedVoteF)
                {
                    continue;
                }
                int index = 0;
                // Same order as the male vote (fiance, lover, best friend, then random), tracked
                // with IsFinishedVoteF.
                if ((index = listFemale.FindIndex((m) => m.IsFiance(hd))) >= 0 ||
                    (index = listFemale.FindIndex((m) => m.IsLover(hd))) >= 0 ||
                    (index = listFemale.FindIndex((m) => m.IsBestFriend(hd))) >= 0)
                {
                    //Defs.EnaFarvorier 必ず
                }
                else//とりあえず均一
                {
                    index = UnityUtility.RangeRandom(0, listFemale.Count);
                }
                IncEnaMemberFemale(index);
                hd.IsFinishedVoteF = true;
            }
        }
    }

    /// <summary>EnaConに反映の＜投票手続き＞完了票</summary>
    /// <param name="target">投票先の主要者 異性</param>
    public void PcEnaVote(HumanData target)
    {
        // The list is chosen by the target's sex, and the target is found by ManId. A target
        // missing from the list, or with neither sex flag, adds no vote and leaves the player's
        // vote flags unset.
        HumanData pc = WorldData.PlayerData;

        List<HumanData> list;
        if (target.IsMale)
        {
            list = ListEnaMembersMale;
        }
        else if (target.IsFemale)
        {
            list = ListEnaMembersFemale;
        }
        else
        {
            list = null;
        }

        if(list != null && list.Count > 0)
        {
            int i = list.FindIndex((v) => v.ManId == target.ManId);
            if (i >= 0)
            {
                if (target.IsMale)
                {
                    IncEnaMemberMale(i);
                    pc.IsFinishedVoteM = true;
                }
                else if (target.IsFemale)
                {
                    IncEnaMemberFemale(i);
                    pc.IsFinishedVoteF = true;
                }
            }
        }
    }

    //def masterexp start 2021.10.05

    /// <summary>去年の国レベル参照
    /// 現世代で一緒に更新でもいいしPCが冒険するときのメッセージでも使える</summary>
    public int CountryLevelOldYear
    {
        get { return countryLevelOld; }
    }
    /// <summary>国レベル参照
    /// 現世代で一緒に更新でもいいしPCが冒険するときのメッセージでも使える</summary>
    public int CurrentCountryLevel
    {
        get { return countryLevelNow; }
    }

    /// <summary>国レベルMAX上限：仕様かコード改良があれば違う？</summary>
    private int countryLimitLevel
    {
        // AddCountryExp and AddCountryLevel stop changing anything once the level reaches this
        // value.
        get { return 255; }
    }
    /// <summary>国ポイント現在値：次のレベルまではここから</summary>
    public int CurrentCountryExp
    {
        get { return countryExp; }
    }
    /// <summary>国レベル上限に到達しているのか判定する</summary>
    private int countryNextExp
    {
        get
        {
            // Points needed at the current level, taken from the master record (0,
            // countryLevelNow). It is 0 when there is no record, and AddCountryExp then keeps
            // adding points without ever levelling.
            var next = Master.GetExpRecord(0, countryLevelNow);
            if(next != null)
            {
                return next.NextExp;
            }
            return 0;
        }
    }

    /// <summary>国ポイントの加算：レベルアップで必要値を繰り上げる</summary>
    public bool AddCountryExp(int add)
    {
        // Non-positive amounts, or a level already at the limit, change nothing. At most one level
        // is gained per call, and any surplus is dropped. Example: level 3 with 80 points, a
        // threshold of 100 and add 50 ends at level 4 with 0 points, so 30 is lost.
        if(add > 0)
        {
            //リミットオーバー時はポイント表示はMax値の必要値レベルまで
            if(countryLevelNow < countryLimitLevel)
            {
                countryExp += add;
                int next = countryNextExp;
                if (next > 0)
                {
                    if (countryExp >= next)
                    {
                        countryExp = 0;
                        countryLevelNow++;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>国レベルの加算：ポイントはリセットされる</summary>
    public bool AddCountryLevel(int add)
    {
        if (add > 0)
        {
            if (countryLevelNow < countryLimitLevel)
            {
                countryExp = 0;
                // Points reset first. The new level is countryLevelNow + add, passed to
                // UnityUtility.Range with 0 and the limit as the other arguments. This runs only
                // while the level is below the limit.
                countryLevelNow = UnityUtility.Range(0, countryLimitLevel, countryLevelNow + add);

                return true;
            }
        }
        return false;
    }

    /// <summary>各正月更新直前の国レベルポイントの加算</summary>
    public void AddExpOnNewYear()
    {
        //まずAI分
        float aiSum = 0;
        // Last year's level is recorded before any points are added. A level gained by this call
        // therefore shows as a difference between CountryLevelOldYear and CurrentCountryLevel.
        countryLevelOld = countryLevelNow;

        //成人、活動員、人間はAIは加算、PCはこのタイミングでは加算しない
        foreach (HumanData hd in WorldData.Companys.DictHumans.Values)
        {
            //職なし/簡故無職含む：村人
            if (hd.IsLiving && !hd.IsEnemyPvP && hd.IsAdult && !hd.IsTraveler && hd.Company != HumanData.Group.School)
            {
                // Each qualifying human (living, adult, not a PvP enemy, not travelling, not in
                // School) adds 1% of its JobPoint.Local.
                aiSum += (hd.JobPoint.Local * 0.01f);
            }
        }

        //PC分
        HumanData pc = WorldData.PlayerData;
        if (pc != null && pc.IsAdult && !pc.IsTraveler)
        {
            // The player adds 10% of its JobPoint.Local when adult and not travelling. Example:
            // three qualifying humans at 500 give 15, a player at 300 adds 30, and 45 goes to
            // AddCountryExp after truncation to int.
            aiSum += (WorldData.PlayerData.JobPoint.Local * 0.1f); //きっかけは重い
        }
        AddCountryExp((int)aiSum);
    }

    /// <summary>PC交替時の国レベル処理</summary>
    public void AddExpOnSwapPC()
    {
        //今は1年分だけ
        AddCountryExp(1000);

        // The log is made after the fixed 1000 points above, which follow AddCountryExp's
        // one-level-per-call rule.
        PlayersLog.MakePlayerLog(); //PCが老いてもスロットログ
    }

    /// <summary>国レベル初期化</summary>
    public void ResetCountryLevel()
    {
        countryLevelOld = 0;     //去年の国レベル
        countryLevelNow = 0;     //現在の国レベル
        countryExp = 0;          //現在ポイント
    }

    //def masterexp end 2021.10.05

    /// <summary>ドラゴンのIDの取得</summary>
    public DragonData DragonData
    {
        get
        {
            // Same lazy lookup as BeastData: dragonData is not serialized and is resolved from
            // dragonId on the first successful read.
            if (dragonData == null && dragonId != 0)
            {
                var animal = WorldData.FindAnimal(dragonId);
                if (animal != null)
                {
                    dragonData = animal.GetDragon;
                }
            }
            return dragonData;
        }
    }

    /// <summary>ドラゴンの作成</summary>
    public bool CreateDragon()
    {
        // Creates and registers a dragon only when none resolves from dragonId; otherwise it
        // returns false. The cache field is not set here, so the next DragonData read finds the
        // dragon through WorldData.FindAnimal.
        if (DragonData == null)
        {
            //ドラゴンがいなかったら作る
            DragonData newDragon = new DragonData(WorldData.SaveData.Today);
            if (newDragon != null)
            {
                //ドラゴンをセットする
                dragonId = newDragon.DragonId;
                WorldData.AddAnimal(newDragon);

                return true;
            }
        }
        return false;
    }

    /// <summary>まったく新しい人生</summary>
    public void ResetPlayersLog()
    {
        changed = true;
        // Starts a new lineage: the generation goes back to 1, and a fresh log immediately records
        // the current player.
        playerGenerations = 1;
        PlayersLog = new PlayersLogData();
        PlayersLog.MakePlayerLog();
    }

    #region 柔軟性の為のスロット処理
    /// <summary>イベント停止中のイベントを保持する</summary>
    public void AddEventList(string e /*'Key*/, HumanData o1/*Value1st*/, HumanData o2/*Value2nd*/)
    {
        // Appends without a duplicate check. The same name may be stored several times, and all
        // copies are later removed together by name.
        changed = true;
        if (listEvents == null)
        {
            listEvents = new List<SaveEvent>();
        }
        listEvents.Add(new SaveEvent(e, o1, o2));
    }

    /// <summary>読み込む予定の存在しないイベントの試験抜き出し</summary>
    public bool TestBrokenEventLoad(ScheduleSystem.EventLabel label)
    {
        // True when the label is known and no stored entry carries its prefab name, including when
        // nothing is stored at all. Unknown labels give false. So do labels without a prefab name
        // while entries exist.
        if (label != ScheduleSystem.EventLabel.Unknown)
        {
            if (listEvents != null && listEvents.Count > 0)
            {
                string name = GameSystem.Instance.ScheduleManager.GetPrefabName(label);
                if (!string.IsNullOrEmpty(name))
                {
                    if (listEvents.FindIndex((b) => b.TestEvent(name)) < 0)
                    {
                        return true;
                    }
                }
            }
            else//まだ何もイベントが来ていない
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>EV.A がある場合はEV.Bを消す</summary>
    private List<SaveEvent> recoverEvent(List<SaveEvent> list, ScheduleSystem.EventLabel eA, ScheduleSystem.EventLabel eB)
    {
        // If any entry carries the second part's prefab name, every entry of the first part is
        // removed, so only the later stage is replayed.
        string bB = GameSystem.Instance.ScheduleManager.GetPrefabName(eB);
        if (list.FindIndex((s) => s.TestEvent(bB)) >= 0)
        {
            list = removeEvent(list, eA);
        }
        return list;
    }

    /// <summary>EV.Bがある場合はEV.Aを消す</summary>
    private List<SaveEvent> removeEvent(List<SaveEvent> list, ScheduleSystem.EventLabel eA)
    {
        string bA = GameSystem.Instance.ScheduleManager.GetPrefabName(eA);
        // Removes every entry with the label's prefab name and returns the same list instance it
        // was given.
        list.RemoveAll((r) => r.TestEvent(bA));
        return list;
    }

    /// <summary>イベント停止中のイベントを再登録する</summary>
    public bool RecoverEvent()
    {
        if (listEvents != null && listEvents.Count > 0)
        {
            // Works on a copy and sets listEvents to null before replaying. The stored list is
            // therefore empty while SaveEvent.Recover calls AreaController.MakeEvent, and no
            // replayed entry stays stored.
            List<SaveEvent> recopy = new List<SaveEvent>(listEvents);
            listEvents = null;
            changed = true;

            //エディターと違って一時的に保持しているだけ
            foreach (var pair in eventPairs)
            {
                recopy = recoverEvent(recopy, pair.Key, pair.Value);
            }

            //pvp + イベントスロットでは予約制を維持する
            if (AreaController.Instance != null && !AreaController.Instance.IsPvpArea)
            {
                // Outside a PvP area, arena begin and end entries are discarded. Inside one, or
                // without an AreaController, they are replayed.
                recopy = removeEvent(recopy, ScheduleSystem.EventLabel.ArenaBegin);
                recopy = removeEvent(recopy, ScheduleSystem.EventLabel.ArenaEnd);
            }

            // Replay follows the original insertion order, minus the entries removed above.
            foreach (SaveEvent load in recopy)
            {
                load.Recover();
            }

            return true;
        }
        return false;
    }

    /// <summary>保存されているリストを削除する</summary>
    private bool deleteEventList(ScheduleSystem.EventLabel del)
    {
        // Reports true whenever entries exist and the label has a prefab name, even if no entry
        // matched. DelEventList may then save without having removed anything.
        if (listEvents != null && listEvents.Count > 0)
        {
            string prefabName = GameSystem.Instance.ScheduleManager.GetPrefabName(del);
            if (!string.IsNullOrEmpty(prefabName))
            {
                listEvents.RemoveAll((e) => e.TestEvent(prefabName));
                changed = true;
                return true;
            }
        }
        return false;
    }

    /// <summary>条件(イベント開催中)を満たしたプレハブ名があれば消去する</summary>
    public void DelEventList(ScheduleSystem.EventLabel label)
    {
        // For labels in the pair table, deleting a first part returns at once and removes nothing.
        // Deleting a second part also removes its first part. Then the label's own entries are
        // removed.
        if (listEvents != null && listEvents.Count > 0)
        {
            foreach (var pair in eventPairs)
            {
                //ペア同士は同じ日にないので片方に対応したものは処理する必要ない
                if (pair.Key == label)//A
                {
                    return;
                }
                if (pair.Value == label)//B
                {
                    deleteEventList(pair.Key);
                }
            }

            if (deleteEventList(label))
            {
                //改良遅延の場合セーブをかける：0時に通常対応
                bool save = true;

                // The save is skipped during a battle pause for the tournament and arena labels
                // listed here. It is skipped at any time for the labels in the next switch.
                // Otherwise WorldData.SavePC runs right after the deletion.
                if (WorldData.IsBattlePause)
                {
                    switch (label)
                    {
                        case ScheduleSystem.EventLabel.OpenKnight:
                        case ScheduleSystem.EventLabel.KnightCup1:
                        case ScheduleSystem.EventLabel.OpenChoose:
                        case ScheduleSystem.EventLabel.ChooseCup1:

                        case ScheduleSystem.EventLabel.OpenDDCup:
                        case ScheduleSystem.EventLabel.DragonDropCup1:
                        case ScheduleSystem.EventLabel.DragonBattle1:
                        
                        case ScheduleSystem.EventLabel.OpenStrikersLeague:
                        case ScheduleSystem.EventLabel.StrikersLeague1:
                        case ScheduleSystem.EventLabel.ArenaBegin:
                             save = false;
                            break;
                    }
                }

                switch (label)
                {
                    //タイミング：改善余地あるが、宿泊が無用な器はここに作る
                    case ScheduleSystem.EventLabel.Born:
                    case ScheduleSystem.EventLabel.Admission:
                    case ScheduleSystem.EventLabel.Graduation:
                    case ScheduleSystem.EventLabel.Assembly:
                    case ScheduleSystem.EventLabel.AssemblyPartB:
                    case ScheduleSystem.EventLabel.President:
                    case ScheduleSystem.EventLabel.Contest:
                    case ScheduleSystem.EventLabel.ContestPartB:

                    case ScheduleSystem.EventLabel.MarriagePartA:
                    case ScheduleSystem.EventLabel.GunnerElection:
                    case ScheduleSystem.EventLabel.LoverDate10: //結婚記念日:男女10日規模のイベントに統一
                    case ScheduleSystem.EventLabel.AssemblyPartC: //波紋のみのA/政策アピール2日目

                        save = false;
                        break;
                }

                if (save)
                {
                    WorldData.SavePC(false, true);
                }
            }
        }
    }
    #endregion

    public void CleanEndEatEvent()
    {
        // Clears every breakfast record at once, so all home areas count as not yet eaten in the
        // next morning.
        endEatEvent = null;
        changed = true;
    }

    /// <summary>食べている最中かどうかは見ない前提</summary>
    public bool IsEndEatEvent(HumanData man)
    {
        //先に飯がじゃまに非ずだった
        if (!WorldData.SaveData.Today.IsMorning)
        {
            //朝之外では発注も呼ばれない：ここに来るのはイリーガルだけ
            return true;
        }

        //朝のオルガン中飯を食べていないかどうか
        if (endEatEvent != null && endEatEvent.Count > 0)
        {
            // The non-morning case already returned true. In the morning, a man counts as finished
            // when his HomeArea is recorded, so everyone sharing a home area counts as finished
            // once one of them has eaten.
            if (endEatEvent.FindIndex((e) => e.IsEqual(man.HomeArea)) >= 0)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>食べ終わったと判定する</summary>
    public void AddEndEatEvent(HumanData eat)
    {
        //diff 4700:朝食のイベントフレーム制御では食べた場合はキャンセルを優先
        //異なるキャラ共通「湖」エリアでは朝食を更新する
        if (endEatEvent != null && endEatEvent.Count > 0)
        {
            // With a non-empty list, areas already recorded are skipped. Because IsEndEatEvent
            // returns true outside the morning, every add at other times is skipped as well. A
            // null or empty list instead gets a new list and records the area at any time.
            if (IsEndEatEvent(eat))
            {
                return;
            }
        }
        else
        {
            endEatEvent = new List<AreaName>();
        }

        // One entry per home area, not per person.
        endEatEvent.Add(eat.HomeArea);
        changed = true;
    }

    /// <summary>今日妻の中で妊娠した人のID取得</summary>
    public uint PregnancyTodayID
    {
        get { return pregnancyToday; }
        set { pregnancyToday = value; changed = true; }
    }

    //SEASON1限定モンスター解禁

    /// <summary>今日出てきた雑魚モンスターリスト</summary>
    public List<MonsterData> StockMonsters
    {
        get { return freeMonsterId; }
        set { freeMonsterId = value; changed = true; }
    }

    /// <summary>今日出てきた雑魚モンスターリスト:追加赤色化</summary>
    public bool IsStockedMonster(uint who)
    {
        if (freeMonsterId != null && freeMonsterId.Count > 0)
        {
            // Matches by AnimalId. A null or empty list gives false.
            if (freeMonsterId.FindIndex((s) => s.AnimalId == who) >= 0)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>今日出てきた雑魚モンスターリスト:追加</summary>
    public bool AddStockMonster(MonsterData add)
    {
        // Duplicates by AnimalId are rejected. IsStockSave is set on the monster while it waits in
        // this list.
        if (IsStockedMonster(add.AnimalId))
        {
            return false;
        }

        if (freeMonsterId == null)
        {
            freeMonsterId = new List<MonsterData>();
        }

        add.IsStockSave = true;
        freeMonsterId.Add(add);
        changed = true;
        return true;
    }

    /// <summary>今日出てきた雑魚モンスターリスト:先頭を取り出す</summary>
    public MonsterData GetStockMonster()
    {
        if (freeMonsterId != null && freeMonsterId.Count > 0)
        {
            // First in, first out: the oldest entry is taken, its IsStockSave flag is cleared, and
            // it is returned. Null when the list is empty.
            MonsterData ret = freeMonsterId[0];
            freeMonsterId.RemoveAt(0);
            ret.IsStockSave = false;
            changed = true;
            return ret;
        }
        return null;
    }

    /// <summary>今日出てきた雑魚モンスターリスト:殺したターゲット指定除去</summary>
    public void RemoveStockMonster(uint who)
    {
        if (freeMonsterId != null && freeMonsterId.Count > 0)
        {
            // Removes every entry with that AnimalId and leaves the removed monsters' IsStockSave
            // flags as they were.
            freeMonsterId.RemoveAll((f) => f.AnimalId == who);
        }
    }
    #region ▼▼▼開闢ワープ関係

    private int limitWarpArea;
    private const int defaultLimitWarpArea = 3;
    /// <summary>
    /// Capacity is 3 plus the count of item 4440 held by the player. IsAddWarpSlot compares it with
    /// LimitWarpAreaMax.
    /// </summary>
    public int LimitWarpArea { get { return WorldData.PlayerData.CountItem(4440u) + defaultLimitWarpArea; } }
    public const int LimitWarpAreaMax = 20;

    private List<ushort> saveWarpAreas;
    public int WarpAreaCount
    {
        get
        {
            // Counts stored entries that are not AreaName.unknown, so padding added by AddWarpArea
            // is not counted.
            int c = 0;
            if(saveWarpAreas != null)
            {
                foreach (var v in saveWarpAreas)
                {
                    if (v != (ushort)AreaName.unknown)
                    {
                        c++;
                    }
                }
            }
            return c;
        }
    }

    /// <summary>追加可/最大値到達で停止</summary>
    public bool IsAddWarpSlot { get { return LimitWarpArea < LimitWarpAreaMax; } }

    /// <summary>スロットの使用状態:failed/空き=true</summary>
    public bool IsEmptyWarpArea(int index)
    {
        // Unlike IsEmptySlot, index 0 is a valid warp slot and the upper bound LimitWarpArea is
        // inclusive. Out-of-range indices return false, and GetWarpArea then relies on its own
        // bounds check.
        if (index >= 0 && index <= LimitWarpArea)
        {
            if (saveWarpAreas == null)
            {
                return true;
            }

            if (saveWarpAreas.Count <= index)
            {
                return true;
            }

            if (saveWarpAreas[index] == (ushort)AreaName.unknown)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>スロットに追加する</summary>
    public void AddWarpArea(int index, AreaName add)
    {
        //増やしたスロット
        if (index >= 0 && index <= LimitWarpArea)
        {
            // Same rebuild as AddSlotPC, with gaps padded by AreaName.unknown stored as ushort.
            // Example: an empty list and index 2 give [unknown, unknown, add].
            changed = true;
            int listCount = saveWarpAreas == null ? 0 : saveWarpAreas.Count;
            List<ushort> newList = new List<ushort>();
            for (int p = 0; p < index; p++)
            {
                if (p < listCount)
                {
                    newList.Add(saveWarpAreas[p]);
                }
                else
                {
                    newList.Add((ushort)AreaName.unknown);
                }
            }
            newList.Add((ushort)add);
            if (saveWarpAreas != null)
            {
                for (int p = index + 1; p < saveWarpAreas.Count; p++)
                {
                    newList.Add(saveWarpAreas[p]);
                }
            }
            saveWarpAreas = newList;
        }
    }
    /// <summary>スロットの情報を取り出す</summary>
    public AreaName GetWarpArea(int index)
    {
        // Returns AreaName.unknown for empty slots and for positions outside the list.
        if (!IsEmptyWarpArea(index))
        {
            if (saveWarpAreas != null && index < saveWarpAreas.Count && index >= 0)
            {
                return (AreaName)saveWarpAreas[index];
            }
        }
        return AreaName.unknown;
    }
    #endregion▲▲▲開闢ワープ関係

    #endregion //Function

    #region Save&Load

    /// <summary>Day5792階層セープア</summary>
    public void SaveToStream()
    {
        // The write order here is the file layout that LoadFromStream reads back field by field, so both
        // methods must change together.
        SaveManager.Write(Today);
        SaveManager.Write(playerId);
        SaveManager.Write(nextAnimalId);
        SaveManager.Write(nextFamilyId);
        SaveManager.Write(nextBattleId);
        // sex is narrowed to a byte, and LoadFromStream reads back the same width.
        SaveManager.Write((byte)sex);
        SaveManager.Write(todayBaby);
        // Optional sub-objects are preceded by a bool presence flag that LoadFromStream checks
        // before reading them.
        if (kingData != null)
        {
            SaveManager.Write(true);
            kingData.SaveToStream();
        }
        else
        {
            SaveManager.Write(false);
        }
        SaveManager.Write(tomorrowDead);
        SaveManager.Write(todayDead);
        SaveManager.Write(todayBorn);
        SaveManager.Write(todayStudentPC);
        SaveManager.Write(todayAdultPC);
        if (parliamentaryData != null) //議事会
        {
            SaveManager.Write(true);
            parliamentaryData.SaveToStream();
        }
        else
        {
            SaveManager.Write(false);
        }
        SaveManager.Write(pcCharmBoostValue);
        SaveManager.Write(pcCharmBoostTime);
        SaveManager.Write(beastId);
        SaveManager.Write(beastCount);
        SaveManager.Write(lastAutoBoostTime);
        // saveFolderId is written as one byte, enough for the nine saveZone members.
        SaveManager.Write((byte)(int)saveFolderId);
        SaveManager.Write(playerGenerations);
        SaveManager.Write(limitSlot);
        if (saveSlotPC != null && saveSlotPC.Count > 0)
        {
            // The slot count is written as a single byte, so it only round-trips up to 255
            // entries; LoadFromStream reads it back with ReadByte.
            SaveManager.Write((byte)saveSlotPC.Count);
            for (int p = 0; p < saveSlotPC.Count; p++)
            {
                // A null entry is kept as a false flag so positions survive the round trip, and
                // LoadFromStream puts null back at the same index.
                if (saveSlotPC[p] != null)
                {
                    SaveManager.Write(true);
                    saveSlotPC[p].SaveToStream();
                }
                else
                {
                    SaveManager.Write(false);
                }
            }
        }
        else
        {
            SaveManager.Write((byte)0);
        }
        // Written with no presence flag, so enaconDat must be non-null at this point.
        enaconDat.SaveToStream();

        //def masterexp
        SaveManager.Write(countryLevelOld);
        SaveManager.Write(countryLevelNow);
        SaveManager.Write(countryExp);

        SaveManager.Write(dragonId);
        PlayersLog.SaveToStream();

        if (listEvents != null && listEvents.Count > 0)
        {
            // The event count is also a single byte, while the breakfast and monster counts that
            // follow use ushort.
            SaveManager.Write((byte)listEvents.Count);
            for (int p = 0; p < listEvents.Count; p++)
            {
                listEvents[p].SaveToStream();
            }
        }
        else
        {
            SaveManager.Write((byte)0);
        }
        if (endEatEvent != null && endEatEvent.Count > 0)
        {
            SaveManager.Write((ushort)endEatEvent.Count);
            for (int p = 0; p < endEatEvent.Count; p++)
            {
                // Areas are stored as their ushort enum values.
                SaveManager.Write((ushort)endEatEvent[p]);
            }
        }
        else
        {
            SaveManager.Write((ushort)0);
        }

        SaveManager.Write(pregnancyToday);

        if (freeMonsterId != null && freeMonsterId.Count > 0)
        {
            SaveManager.Write((ushort)freeMonsterId.Count);
            for (int p = 0; p < freeMonsterId.Count; p++)
            {
                // Each monster writes its own record, and LoadFromStream reads a tribe byte at the
                // start of each one.
                freeMonsterId[p].SaveToStream();
            }
        }
        else
        {
            SaveManager.Write((ushort)0);
        }

        //SaveInfoの保存対象アップデート：現在save6026
        #region save6026開闢ワープ解禁関係
        SaveManager.Write(limitWarpArea);
        // The warp list goes through SaveManager's ushort-list writer and comes back through
        // ReadListUShort.
        SaveManager.Write(saveWarpAreas);
        #endregion save6026開闢ワープ解禁関係
    }

    /// <summary>Day5792階層ロード</summary>
    public static SaveInfo LoadFromStream()
    {
        // Reads must follow exactly the order and widths written by SaveToStream; adding, removing or
        // moving any field on one side shifts every later read.
        SaveInfo saveInfo = new SaveInfo();
        // Starts from a fresh instance. Fields the stream does not carry (the non-serialized
        // caches and the weather table) keep their constructor values, and the beast and dragon
        // objects are resolved later from their IDs.
        saveInfo.Today = SaveManager.ReadGameDate();
        saveInfo.playerId = SaveManager.ReadUInt();
        saveInfo.nextAnimalId = SaveManager.ReadUInt();
        saveInfo.nextFamilyId = SaveManager.ReadUInt();
        saveInfo.nextBattleId = SaveManager.ReadUInt();
        saveInfo.sex = (ProfileData.SexCode)SaveManager.ReadByte();
        saveInfo.todayBaby = SaveManager.ReadUInt();
        // With a false flag, the constructor's new KingData stays, so kingData is not null after
        // loading.
        if (SaveManager.ReadBool())
        {
            saveInfo.kingData = KingData.LoadFromStream();
        }
        saveInfo.tomorrowDead = SaveManager.ReadManID();
        saveInfo.todayDead = SaveManager.ReadManID();
        saveInfo.todayBorn = SaveManager.ReadManID();
        saveInfo.todayStudentPC = SaveManager.ReadManID();
        saveInfo.todayAdultPC = SaveManager.ReadManID();
        // Same presence-flag rule: a false flag keeps the constructor's ParliamentaryData.
        if (SaveManager.ReadBool())
        {
            saveInfo.parliamentaryData = ParliamentaryData.LoadFromStream();
        }
        saveInfo.pcCharmBoostValue = SaveManager.ReadInt();
        saveInfo.pcCharmBoostTime = SaveManager.ReadInt();
        saveInfo.beastId = SaveManager.ReadUInt();
        saveInfo.beastCount = SaveManager.ReadInt();
        saveInfo.lastAutoBoostTime = SaveManager.ReadDateTime();
        saveInfo.saveFolderId = (saveZone)SaveManager.ReadByte();
        saveInfo.playerGenerations = SaveManager.ReadInt();
        saveInfo.limitSlot = SaveManager.ReadInt();
        // A count of 0 leaves saveSlotPC null, matching a null or empty list at save time.
        int nSlot = SaveManager.ReadByte();
        if (nSlot > 0)
        {
            saveInfo.saveSlotPC = new List<SlotPC>();
            for (int p = 0; p < nSlot; p++)
            {
                bool bLoad = SaveManager.ReadBool();
                if (bLoad)
                {
                    saveInfo.saveSlotPC.Add(SlotPC.LoadFromStream());
                }
                else
                {
                    saveInfo.saveSlotPC.Add(null);
                }
            }
        }
        saveInfo.enaconDat = EnaConData.LoadFromStream();

        //def masterexp
        saveInfo.countryLevelOld = SaveManager.ReadInt();
        saveInfo.countryLevelNow = SaveManager.ReadInt();
        saveInfo.countryExp = SaveManager.ReadInt();

        saveInfo.dragonId = SaveManager.ReadUInt();
        saveInfo.PlayersLog = PlayersLogData.LoadFromStream();

        // A count of 0 leaves listEvents null, which RecoverEvent and TestBrokenEventLoad treat as
        // nothing stored.
        int eventCount = SaveManager.ReadByte();
        if (eventCount > 0)
        {
            saveInfo.listEvents = new List<SaveEvent>();
            for (int p = 0; p < eventCount; p++)
            {
                // Each SaveEvent resolves its owners by ManId through WorldData.FindHuman during
                // this read.
                saveInfo.listEvents.Add(SaveEvent.LoadFromStream());
            }
        }
        int ate = SaveManager.ReadUShort();
        if (ate > 0)
        {
            saveInfo.endEatEvent = new List<AreaName>();
            for (int p = 0; p < ate; p++)
            {
                saveInfo.endEatEvent.Add((AreaName)SaveManager.ReadUShort());
            }
        }

        saveInfo.pregnancyToday = SaveManager.ReadUInt();

        int sMonster = SaveManager.ReadUShort();
        if (sMonster > 0)
        {
            saveInfo.freeMonsterId = new List<MonsterData>();
            for (int p = 0; p < sMonster; p++)
            {
                // A tribe byte precedes each stored monster. Only Monster entries are added, so
                // the loaded list can be shorter than the stored count.
                AnimalData.TribeCode tribe = (AnimalData.TribeCode)SaveManager.ReadByte();
                if (tribe == AnimalData.TribeCode.Monster)
                {
                    saveInfo.freeMonsterId.Add(MonsterData.LoadMonsterFromStream());
                }
            }
        }

        //SaveInfoの保存対象アップデート：現在save6026
        #region save6026開闢ワープ解禁関係
        saveInfo.limitWarpArea = SaveManager.ReadInt();
        // Read last, matching the position of the warp list in SaveToStream.
        saveInfo.saveWarpAreas = SaveManager.ReadListUShort();
        #endregion save6026開闢ワープ解禁関係

        return saveInfo;
    }
    #endregion Save&Load

    /// <summary>ス厶ーズ引き継ぎ用のJobTitleを基準とした人事データ</summary>
    [System.Serializable]
    public class SlotPC
    {
        /// <summary>
        /// Negative means an empty slot (IsEmpty). The default constructor sets -1, and filled
        /// slots take the player generation.
        /// </summary>
        int generation;
        JobTitle jobTitle;
        ProfileData profData;
        /// <summary>
        /// Indexed by (int)AnimalData.ParamCode through GetParam. The stream format holds exactly 3
        /// entries.
        /// </summary>
        AnimalData.Param[] param;
        CostumeData costumeData;
        AccessoryData accessoryData;
        PersonalityData personality;

        NativeAbility talentData;
        EnchantData enchantData;

        /// <summary>PCで外にスロットの初期データを作るのは特殊</summary>
        public SlotPC(JobTitle job, ProfileData prof, CostumeData costume, AccessoryData accessory, AnimalData.Param[] p3s, PersonalityData pd, NativeAbility talent, EnchantData ed, bool isHero)
        {
            // Deep-copies every source object, so later changes to the live character do not reach
            // the slot. The generation comes from the global save's current player generation.
            generation = WorldData.SaveData.PlayersGeneration;
            jobTitle = new JobTitle(job);
            profData = new ProfileData(prof);
            if (isHero)
            {
                profData.IsHeroSlot = true;
            }

            // A null costume counts as 0. Costume IDs that ItemLabel.IsCostumeLicences accepts are
            // also stored as 0.
            uint costumeID = (costume == null) ? 0 : costume.Current;
            if (ItemLabel.IsCostumeLicences(costumeID))//制服として＜特別＞なのはエラー
            {
                //ここでは特別扱いしない
                costumeID = 0;
            }
            this.costumeData = new CostumeData(costumeID);
            this.accessoryData = new AccessoryData(accessory);
            // param gets the same length as the source, but SaveToStream always writes exactly 3
            // entries and LoadFromStream always creates 3.
            param = new AnimalData.Param[p3s.Length];
            for (int p = 0; p < p3s.Length; p++)
            {
                param[p] = new AnimalData.Param(p3s[p]);
            }
            if (pd != null)
            {
                personality = new PersonalityData(pd);
            }
            else
            {
                // A missing personality or talent is generated fresh. A missing enchantment stays
                // null until the Enchant property creates one.
                personality = PersonalityData.CreateRandom();
            }

            if(talent != null)
            {
                talentData = new NativeAbility(talent);
            }
            else
            {
                talentData = new NativeAbility(true);
            }

            if(ed != null)
            {
                enchantData = new EnchantData(ed);
            }
            else
            {
                enchantData = null;
            }
        }

        public SlotPC()
        {
            // Empty slot: generation -1 makes IsEmpty true. AddSlotPC uses these instances as
            // padding.
            generation = -1;
            jobTitle = null;
            profData = null;
            costumeData = null;
            accessoryData = null;
            param = null;
        }

        /// <summary>コピーコンストラクタだが同じカウント意味なし/世代数を取得して置く：外で保持：ロードセーブカウント必要</summary>
        public SlotPC(SlotPC copy)
        {
            // Reads through the Personality, TalentData and Enchant properties, which create
            // missing data on the source object before it is copied.
            generation = copy.generation;
            jobTitle = new JobTitle(copy.jobTitle);
            profData = new ProfileData(copy.profData);
            this.costumeData = new CostumeData(copy.Costume.Current);
            this.accessoryData = new AccessoryData(copy.Accessory);
            param = new AnimalData.Param[copy.param.Length];
            for (int p = 0; p < param.Length; p++)
            {
                param[p] = new AnimalData.Param(copy.param[p]);
            }
            personality = new PersonalityData(copy.Personality);
            talentData = new NativeAbility(copy.TalentData);
            enchantData = new EnchantData(copy.Enchant);
        }

        public bool IsEmpty { get { return (generation < 0) ? true : false; } } //状態

        public int Generation { get { return generation; } } //世代
        public JobTitle Job { get { return jobTitle; } } //職業

        public ProfileData Prof { get { return profData; } } //プロフィール基本情報

        public bool IsHero { get { return profData.IsHeroSlot; } } //主人公系干渉
        public bool IsPlayer { get { return profData != null ? profData.IsPlayer : false; } } //主人公系干渉

        public AppearanceData Appearance { get { return profData == null ? null : profData.Appearance; } } //外形

        public ProfileData.SexCode Sex { get { return profData == null ? ProfileData.SexCode.Unknown : profData.Sex; } } //性別
        public bool IsMale { get { return profData != null && profData.IsMale; } } //判定
        public bool IsAdult { get { return profData != null && profData.IsAdult; } } //判定
        public bool IsChild { get { return profData != null && profData.IsChild; } } //判定

        //ここに来ているのはガチャフェスに特化している：スキップ予定
        public ProfileData.FaceBaseType GetFaceBaseType { get { return profData == null ? ProfileData.FaceBaseType.Normal : profData.GetFaceBaseType; } }
        public ProfileData.FacePartsType GetFacePartsType { get { return profData == null ? ProfileData.FacePartsType.AdultMale : profData.GetFacePartsType; } }

        /// <summary>
        /// Requires param to be set. Empty slots built by the default constructor have none.
        /// </summary>
        public AnimalData.Param GetParam(AnimalData.ParamCode code) { return param[(int)code]; }

        /// <summary>最も高い数値のパラメータを探す</summary>
        public AnimalData.ParamCode HighestParamCode
        {
            get
            {
                // The comparison is strictly greater and starts from 0. Ties keep the earlier code
                // in AnimalData.ParamCodes order, and all values at or below 0 return Agility.
                AnimalData.ParamCode code = AnimalData.ParamCode.Agility;
                int max = 0;
                foreach (AnimalData.ParamCode p in AnimalData.ParamCodes)
                {
                    int val = GetParam(p).Now;
                    if (val > max)
                    {
                        code = p;
                        max = val;
                    }
                }
                return code;
            }
        }

        public string FullName { get { return profData == null ? null : profData.FullName; } } //外形情報

        /// <summary>
        /// _StatusWindow用世代テキスト
        /// </summary>
        /// ◆返すテキスト　…　◆呼び出し元
        /// 「＜No.日本語版は世代数1～＞」_StatusWindowにて
        /// 「..現在キャラの..」_StatusWindowにて
        public string GenerationText
        {
            get
            {
                // The player slot is checked first. Then generation 1 and higher map to texts.
                // Generation -1 (empty) and generation 0 give null.
                if (profData != null)
                {
                    if (profData.IsPlayer)
                    {
                        return SystemText.NowCharacter.GetText();
                    }
                    if (generation == 1) //初代PCの特別扱い
                    {
                        return SystemText.FirstGeneration.GetText();
                    }
                    else if (generation > 1) //主代以降
                    {
                        return string.Format(SystemText.GenerationFormat.GetText(), generation);
                    }
                }
                return null;
            }
        }

        /// <summary>この装備に対して使うPCの性別はオススメか否か：追加 年齢checkOnlyのみ</summary>
        public bool TestItemFlag(MasterItem what)
        {
            //大人、子供での制服漏れ防止
            if (what.TestFlag(MasterItem.Flags.Baby | MasterItem.Flags.Child | MasterItem.Flags.Adult | MasterItem.Flags.Imu))
            {
                //どちらか/両方を許す
                if (what.TestFlag(MasterItem.Flags.Adult) && IsAdult)
                {
                    // Any age flag makes the item restricted. It passes only with Adult on an
                    // adult slot or Child on a child slot, so an item flagged only Baby or only
                    // Imu never passes. An item with no age flag always passes.
                    return true;
                }
                if (what.TestFlag(MasterItem.Flags.Child) && IsChild)
                {
                    return true;
                }
            }
            else //両方不成立の場合
            {
                return true;
            }

            return false;
        }

        public bool ChangeHairColor(int hColor)
        {
            // A slot without a profile rejects the change.
            return profData != null ? profData.ChangeHairColor(hColor) : false;
        }

        public bool ChangeHairStyle(AppearanceData.HairType hType)
        {
            return profData != null ? profData.ChangeHairStyle(hType) : false;
        }

        public bool ChangeBeard(AppearanceData.BeardType newBeard)
        {
            return profData != null ? profData.ChangeBeard(newBeard) : false;
        }

        //制服係数追加
        public CostumeData Costume { get { return costumeData; } } //制服実データ

        /// <summary>PCが着用する制服：アイテム名uint＞性別＞制服表</summary>
        public uint CostumeItemId { get { return costumeData == null ? 0 : costumeData.Current; } }
        /// <summary>PCが着用する制服：適合性別uint＞性別＞制服表</summary>
        public uint CostumeId
        {
            get
            {
                // Uses the costume item that matches the profile's sex, falling back to the job
                // group's default when that is 0. Costume, profile and job must all exist;
                // otherwise the result is 0.
                if (costumeData != null && profData != null && jobTitle != null)
                {
                    uint costumeId = costumeData.ItemCostumeId(profData.Sex);
                    if (costumeId == 0)
                    {
                        costumeId = DefaultCostumeId;
                    }
                    return costumeId;
                }
                return 0;
            }
        }

        /// <summary>
        /// Default costume for the job group and profile, or 0 when the slot has no costume data.
        /// </summary>
        public uint DefaultCostumeId { get { return costumeData == null ? 0 : costumeData.GetCostumeID(jobTitle.Group, profData); } }

        public bool SetCostume(uint itemId)
        {
            if (IsCanEquipCostume(itemId))
            {
                costumeData = new CostumeData(itemId);
                return true;
            }
            return false;
        }

        /// <summary>存在しないアイテムIDによる衣装への添付を試験する</summary>
        public bool IsCanEquipCostume(uint itemId)
        {
            // ID 0 is always accepted, which lets SetCostume store new CostumeData(0).
            if (itemId == 0)
            {
                return true;
            }

            MasterItem itemMaster = Master.GetItemRecord(itemId);
            if (itemMaster != null)
            {

                // Needs both the age-flag test and the profile's own equip check for the slot's
                // sex. An ID with no master record fails.
                if (TestItemFlag(itemMaster) && profData.IsCanEquipCostume(itemId, Sex))
                {
                    return true;
                }
            }
            return false;
        }

        public AccessoryData Accessory { get { return accessoryData; } } //装飾実データ

        public bool SetAccessory(AccessoryType aType, uint itemId)
        {
            // Creates accessory data when missing, so a non-empty slot always accepts the call and
            // SetSlotAccessory marks the save changed.
            if (accessoryData == null)
            {
                accessoryData = new AccessoryData();
            }
            accessoryData.SetEquip(aType, itemId);
            return true;
        }

        public uint GetCurrentAccessory(AccessoryType aType)
        {
            return Accessory == null ? 0 : Accessory.GetCurrentEquip(aType);
        }

        /// <summary>存在しないアイテムIDによる装飾への添付を試験する</summary>
        public bool IsCanEquipAccessory(uint itemId)
        {
            // Only the age flags are checked, without the profile test that costumes also need.
            MasterItem itemMaster = Master.GetItemRecord(itemId);
            if (itemMaster != null)
            {
                if (TestItemFlag(itemMaster))
                {
                    return true;
                }
            }
            return false;
        }


        /// <summary> PCの性格</summary>
        public PersonalityData Personality
        {
            get
            {
                // Creates a random personality when none is stored, so the getter does not return
                // null.
                if (personality == null)
                {
                    personality = PersonalityData.CreateRandom();
                }
                return personality;
            }
        }

        public bool SetPersonality(PersonalityData pd)
        {
            // Copies into the existing object rather than replacing it, and reports true only when
            // the data differed.
            if (!Personality.IsEqual(pd))
            {
                Personality.Copy(pd);
                return true;
            }
            return false;
        }


        /// <summary>PCの天性</summary>
        public NativeAbility TalentData
        {
            get
            {
                if (talentData == null)
                {
                    // Creates a new talent with the bool constructor when none is stored, so
                    // callers always get an object.
                    talentData = new NativeAbility(true);
                }
                return talentData;
            }
        }

        /// <summary>職種から基本装備の武器を選ぶ</summary>
        public uint DefaultWeaponId
        {
            get
            {
                AnimalData.ParamCode code = AnimalData.ParamCode.Agility;
                // Knight, Striker and Gunner have fixed stats, and any other group uses
                // HighestParamCode. Agility gives 101, Strength 301 and Spirit 501, and any other
                // code falls back to 101.
                switch (Job.Group)
                {
                    case HumanData.Group.Knight:
                        code = AnimalData.ParamCode.Agility;
                        break;
                    case HumanData.Group.Striker:
                        code = AnimalData.ParamCode.Strength;
                        break;
                    case HumanData.Group.Gunner:
                        code = AnimalData.ParamCode.Spirit;
                        break;
                    default:
                        code = HighestParamCode;
                        break;
                }
                switch (code)
                {
                    case AnimalData.ParamCode.Agility:
                        return 101; //剣
                    case AnimalData.ParamCode.Strength:
                        return 301; //斧
                    case AnimalData.ParamCode.Spirit:
                        return 501; //杖
                }
                return 101;
            }
        }

        /// <summary>スロットの情報を取り出す</summary>
        public EnchantData Enchant
        {
            get
            {
                if (enchantData == null)
                {
                    // Created on first read from LimitEquipEnchant. With no data yet, that value
                    // is generation passed to UnityUtility.Range with 0 and 3 as the other
                    // arguments.
                    int lev = LimitEquipEnchant;
                    enchantData = new EnchantData(lev); //現在:代表レベルからクエリで10個作成でランダムになる
                }
                return enchantData;
            }
        }

        /// <summary>エンチャントをセットする</summary>
        public bool SetEnchant(EnchantData ed)
        {
            // Null is ignored. Otherwise a copy is stored when it differs from the current data,
            // so the caller's object is never kept.
            if (ed != null)
            {
                //メモリアドレスがもとのアドレスと違う
                if (!ed.IsEqual(enchantData))
                {
                    enchantData = new EnchantData(ed);
                    return true;
                }
            }
            return false;
        }


        /// <summary>武器防具装飾品合算装備数：現在は代表値数のみ</summary>
        public int LimitEquipEnchant
        {
            get
            {
                if (enchantData != null)
                {
                    return enchantData.LimitEquip;
                }
                return UnityUtility.Range(0, 3, generation); //初代の場合、1
            }
        }

        /// <summary>合算値内でオフセットN位置のエンチャントを参照する</summary>
        public ItemData GetEquipEnchant(int ofs)
        {
            // An offset outside 0 to CountEquip - 1, or missing data, gives ItemData.None.
            if (enchantData != null && ofs >= 0 && ofs < enchantData.CountEquip)
            {
                return enchantData.Equips[ofs];
            }
            return ItemData.None;
        }

        /// <summary>一時NPCを設定する</summary>
        public HumanData CreateTempHumanData(WeaponData weapon, Dictionary<SkillSlot, SkillData> skills)
        {
            // Reuses the first hidden PvP-enemy human found in DictAnimals; otherwise it builds a
            // new human from the slot's profile. Either way the human is reset, renamed and
            // converted with ChangeToEnemyPvP. It is then registered with WorldData and the
            // companies and placed in the player's current area.
            HumanData ret = null;

            //FindHuman
            foreach (AnimalData animal in WorldData.DictAnimals.Values)
            {
                if (animal != null)
                {
                    if (animal.IsHuman && animal.IsEnemyPvP && animal.IsHide)
                    {
                        ret = animal.GetHuman;
                        break;
                    }
                }
            }

            HumanData pc = WorldData.PlayerData;
            string name = profData.Name;
            string family = profData.FamilyName;
            int age = profData.Age;
            ProfileData.SexCode sex = profData.Sex;
            AppearanceData appearance = profData.Appearance;
            // The home area comes from the player, not from the slot's profile.
            AreaName area = pc.HomeArea;

            if (ret == null)
            {
                ret = new HumanData(name, family, WorldData.SaveData.Today, sex, age, appearance, (PersonalityData)null, area, (NativeAbility)null);
            }

            if (ret != null)
            {
                ret.Happy = 0;
                ret.SetDungeonFlag(false);
                ret.ResetWrapSlotPC();

                ret.RecycleEnemyPvP(sex, age, area, name, appearance);
                ret.Profile.CurFamilyData.Name = family;

                ret.ChangeToEnemyPvP(this, weapon, skills);

                WorldData.AddAnimal(ret);
                WorldData.Companys.AddListHuman(ret);
                ret.InitNowArea(pc.NowArea);
                return ret;
            }
            return null;
        }

        /// <summary>スロットのセーブ</summary>
        public void SaveToStream()
        {
            SaveManager.Write(generation);
            SaveManager.Write(jobTitle);
            if (profData != null)
            {
                SaveManager.Write(true);
                profData.SaveToStream();
            }
            else
            {
                SaveManager.Write(false);
            }
            if (param != null)
            {
                SaveManager.Write(true);
                // Writes exactly three parameter records, each as Now, Max, Exp, Add and Timer.
                // LoadFromStream reads them back as ushort, ushort, int, short and int.
                for (int p = 0; p < 3; p++)
                {
                    SaveManager.Write(param[p].Now);
                    SaveManager.Write(param[p].Max);
                    SaveManager.Write(param[p].Exp);
                    SaveManager.Write(param[p].Add);
                    SaveManager.Write(param[p].Timer);
                }
            }
            else
            {
                SaveManager.Write(false);
            }
            // The remaining objects are read back by the matching SaveManager readers in this same
            // order.
            SaveManager.Write(costumeData);
            SaveManager.Write(accessoryData);
            SaveManager.Write(personality);
            SaveManager.Write(talentData);
            SaveManager.Write(enchantData);
        }

        /// <summary>スロットのロード</summary>
        public static SlotPC LoadFromStream()
        {
            // Starts from the empty constructor and then overwrites generation, so a loaded slot
            // counts as empty only if its saved generation is negative.
            SlotPC slot = new SlotPC();
            slot.generation = SaveManager.ReadInt();
            slot.jobTitle = SaveManager.ReadJobTitle();
            if (SaveManager.ReadBool())
            {
                slot.profData = ProfileData.LoadFromStream();
            }
            else
            {
                slot.profData = null;
            }
            if (SaveManager.ReadBool())
            {
                slot.param = new AnimalData.Param[3];
                for (int p = 0; p < 3; p++)
                {
                    ushort now = SaveManager.ReadUShort();
                    ushort max = SaveManager.ReadUShort();
                    int exp = SaveManager.ReadInt();
                    short add = SaveManager.ReadShort();
                    int timer = SaveManager.ReadInt();
                    slot.param[p] = new AnimalData.Param(now, max, exp, add, timer);
                }
            }
            else
            {
                slot.param = null;
            }
            slot.costumeData = SaveManager.ReadCostumeData();
            slot.accessoryData = SaveManager.ReadAccessoryData();
            slot.personality = SaveManager.ReadPersonalityData();
            slot.talentData = SaveManager.ReadNativeAbility();
            slot.enchantData = SaveManager.ReadEnchantData();
            return slot;
        }

    }

    /// <summary>スケジュールの残留自動処理用イベントプレハブ</summary>
    [System.Serializable]
    public class SaveEvent
    {
        /// <summary>
        /// The event name is the only key used for matching. The two humans are passed back to
        /// MakeEvent on replay.
        /// </summary>
        string evtName; //呼び出しのキー
        HumanData own1; //第1引数
        HumanData own2; //第2引数

        public SaveEvent(string e, HumanData o1, HumanData o2)
        {
            evtName = e;
            own1 = o1;
            own2 = o2;
        }

        /// <summary>比較対象は名前のみ</summary>
        public bool TestEvent(string e)
        {
            // Ordinal, case-sensitive comparison of the stored name only. The owners are not
            // compared.
            return evtName.Equals(e);
        }

        public void Recover()
        {
            // Does nothing when there is no AreaController.
            var areaC = AreaController.Instance;
            if (areaC != null)
            {
                areaC.MakeEvent(evtName, own1, own2);
            }
        }

        /// <summary>undefinedはIDなしになる</summary>
        public string Name { get { return evtName; } }

        public void SaveToStream()
        {
            SaveManager.Write(evtName);
            // A missing owner is stored as ID 0, and LoadFromStream turns 0 back into null.
            if (own1 != null)
            {
                SaveManager.Write(own1.ManId);
            }
            else
            {
                SaveManager.Write(0u);
            }
            if (own2 != null)
            {
                SaveManager.Write(own2.ManId);
            }
            else
            {
                SaveManager.Write(0u);
            }
        }
        public static SaveEvent LoadFromStream()
        {
            string evt = SaveManager.ReadString();
            uint id1 = SaveManager.ReadUInt();
            uint id2 = SaveManager.ReadUInt();
            // Owners are looked up by ID at read time, so the result depends on which humans
            // WorldData holds when the save is loaded.
            HumanData H1 = (id1 == 0) ? null : WorldData.FindHuman(id1);
            HumanData H2 = (id2 == 0) ? null : WorldData.FindHuman(id2);
            return new SaveEvent(evt, H1, H2);
        }
    }
}
