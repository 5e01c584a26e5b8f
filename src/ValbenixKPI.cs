/*
 * Builds analytics records for game events and queues each one for sending over HTTP. Each public
 * Send method starts from makeBaseKPI, either directly or through createDefaultPair12. makeBaseKPI
 * fills in the action name, the third word of the app version, a fixed os value, the parsed OS
 * version, the UUID and the account name. The method then adds up to three generic fields, opt01
 * to opt03, and sometimes price, and what these fields mean depends on the action. connectHttp
 * wraps the finished dictionary in a KpiRequest with no callbacks and adds it to the shared HTTP
 * queue, so callers never get a result. The only shared state is oldCheatTime, which lets through
 * at most one CheatGem record per day within a run.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// アルちの独自解析用
/// </summary>
public class ValbenixKPI
{
    /// <summary>
    /// The action key in each record is the member's name from ToString, not its number. Renaming a
    /// member therefore changes what is sent for that action. Inserting a member only shifts the
    /// numbers of the members that follow Start = 0.
    /// </summary>
    public enum ActionID
    {
        // 通常アクション
        Start = 00,     // ゲーム開始(ロード)
        End,            // ゲーム終了
        Buy,            // 商品購入
        Use,            // (商品)使用
        Gem,            // ジェムから入手
        BegMission,     // 依頼開始
        EndMission,     // 依頼完了
        Achievement,    // 成果達成

        /// <summary>
        /// 追加分
        /// </summary>
        NewYear,            // 年がまたぐとき  
        Trade,              // 自分の店からアイテムを売る
        ButtonSkip,         // スキップボタンを押して外出をキャンセルしました
        OrderCaravan,       // キャラバン発送
        ExpressCaravan,     // キャラバンを急がせて距離を稼ぐ
        BuyGem,             // 購入

        /// <summary>
        /// 不正行為に関するもの
        /// </summary>
        CheatGem,           // ジェムが怪しいもの
        BuyPremium,         // プレミアム商品購入
        UseCoupon,          // クーポンの使用
        CheatRoot,          // rootチェック
        BrokenSave,         // セーブデータ改竄
        DungeonStageClear,  // DUNGEONのSTAGEをクリア
        MemoryAlter,        // メモリエディッタでの改悪

        /// <summary>
        /// 店の儲け解析専用
        /// </summary>
        EigyouBougai,       // 営業妨害
        Migrant,            // 移住

        Trade201,           // 他の店でアイテムを売る 服飾
        Trade202,           // 他の店でアイテムを売る 装飾品
        Trade203,           // 他の店でアイテムを売る 馬

        Recycle,            // 修理
        DungeonWeapon,      // ダンジョンで特効武器を得る
        DungeonSkill,       // ダンジョンでスキルシートを得る

        Ticket,             // チケットの使用
        Boss,               // ボス戦での獲得
        Arena,              // アリーナでの獲得
    };

    /// <summary>
    /// Sent unchanged as os in every record, whatever device runs the code.
    /// </summary>
    private const string kindOS = "android";
    /// <summary>
    /// The three opt keys are generic slots, and each Send method below decides what goes into
    /// them, so the same key carries different data for different actions.
    /// </summary>
    private const string optKey1 = "opt01";
    private const string optKey2 = "opt02";
    private const string optKey3 = "opt03";

    /// <summary>
    /// Starts at the default DateTime, its minimum value, so the first SendCheatGem call in a run
    /// always passes the one-day check.
    /// </summary>
    private static DateTime oldCheatTime = new System.DateTime();

    /// <summary>
    /// os version 取得
    /// </summary>
    private static string getOsVer()
    {
        // Starts from the OS description and cuts out the token that contains the first dot, taken
        // as the version; null or empty text is returned as it is.
        string ret = UnityEngine.SystemInfo.operatingSystem;
        if (!string.IsNullOrEmpty(ret))
        {
            // If there is no dot, the whole string is returned unchanged at the end.
            int idx = ret.IndexOf(".");
            if (0 <= idx)
            {
                char[] delimiters = { ' ', '/', '-', '(', ')' };

                string head = ret.Substring(0, idx);
                // The version starts just after the last delimiter before the dot. If the text
                // before the dot has no delimiter, the version starts at index 0.
                int pos = head.LastIndexOfAny(delimiters);
                int offset = 0;
                if (0 <= pos)
                {
                    offset = pos + 1;
                }
                string data = ret.Substring(idx);

                // The version ends at the first delimiter after the dot, or at the end of the
                // string if there is none.
                int nidx = data.IndexOfAny(delimiters);
                if (nidx < 0)
                {
                    nidx = data.Length;
                }
                // For "OS 1.2 (x)": idx is 4, head "OS 1" gives pos 2 and offset 3, and data ".2
                // (x)" gives nidx 2, so Substring(3, 4 + 2 - 3) returns "1.2".
                return ret.Substring(offset, idx + nidx - offset);
            }
        }
        return ret;
    }


    /// <summary>
    /// 基本KPI作成
    /// </summary>
    private static Dictionary<string, string> makeBaseKPI(ActionID act)
    {
        Dictionary<string, string> ret = new Dictionary<string, string>();
        // Stores the enum member's name, such as "Buy".
        ret["action"] = act.ToString();
        // appver
        string appName = WorldData.AppVersion;
        if (!string.IsNullOrEmpty(appName))
        {
            // The version is split on single spaces, so "a b 1.0" gives appver "1.0". Fewer than
            // three pieces leaves appver out. Repeated spaces produce empty pieces, which shift
            // the index.
            string[] slices = appName.Split(' ');
            if (slices != null && 2 < slices.Length)
            {
                ret["appver"] = slices[2];
            }
        }
        ret["os"] = kindOS;
        // osver
        ret["osver"] = getOsVer();
        // udid comes from UuidPlugin and guid from the account name, which ties every record to
        // this device and account.
        ret["udid"] = UuidPlugin.GetUUID();
        ret["guid"] = WorldData.MyAccountName;
        return ret;
    }

    /// <summary>
    /// KPI送付開始
    /// </summary>
    /// <param name="kpi">接続情報</param>
    private static void connectHttp(Dictionary<string, string> kpi)
    {
        // This call only enqueues the record. KpiRequest passes null success and error handlers,
        // so nothing in this class learns whether the send worked.
        GameSystem.Instance.HttpManager.AddHttpQueue(new KpiRequest(kpi));
    }

    /// <summary>
    /// 現在のゲーム内日付
    /// </summary>
    private static string nowGameDateString() { return (WorldData.SaveData.Today.ToString); }

    /// <summary>
    /// 1, 2 セットKPIセット
    /// DateTimeと何か
    /// </summary>
    private static Dictionary<string, string> createDefaultPair12(ActionID act, bool isMoney2)
    {
        Dictionary<string, string> kpi = makeBaseKPI(act);
        // opt01 holds the in-game date from the save data, not the device clock.
        kpi[optKey1] = nowGameDateString();
        int money = 0;
        // isMoney2 picks what opt02 holds. True gives the player's money, or -1 when there is no
        // player data. False gives the save's CurrentCountryLevel.
        if (isMoney2)
        {
            HumanData playerData = WorldData.PlayerData;
            if (playerData != null)
            {
                money = playerData.Money;
            }
            else
            {
                money = -1;
            }
        }
        else
        {
            money = WorldData.SaveData.CurrentCountryLevel;
        }
        kpi[optKey2] = money.ToString();
        return kpi;
    }


    /// <summary>
    /// id と現在日時を送るだけだよ
    /// </summary>
    public static void SendCodeSingle(ActionID act)
    {
        // Because isMoney2 is false, opt02 carries CurrentCountryLevel, and opt03 carries the
        // current gem count.
        Dictionary<string, string> kpi = createDefaultPair12(act, false);
        kpi[optKey3] = ValbenixGem.GetGemCount().ToString();
        connectHttp(kpi);
    }

    /// <summary>
    /// KPI Start
    /// </summary>
    /// <param name="createDate">作成日時</param>
    public static void SendStart(string createDate)
    {
        // Start leaves opt01 unset. It sets opt02 only when createDate is not empty, so a record
        // without a creation date has no opt02.
        Dictionary<string, string> kpi = makeBaseKPI(ActionID.Start);
        // 作成日時を送信
        if (!string.IsNullOrEmpty(createDate))
        {
            kpi[optKey2] = createDate;
        }
        kpi[optKey3] = ValbenixGem.GetGemCount().ToString();
        connectHttp(kpi);

        // Runs after the Start record is queued. SendCheatGem still applies its own one-day limit,
        // so repeated Start calls within a day in the same run queue no second CheatGem record.
        if (ValbenixGem.ForKPI5978())
        {
            SendCheatGem();
        }
    }

    /// <summary>
    /// KPI End
    /// </summary>
    public static void SendEnd()
    {
        // End is reported the same way as any SendCodeSingle action: date, country level and gem
        // count.
        SendCodeSingle(ActionID.End);
    }
    /// <summary>
    /// 購入
    /// </summary>
    /// <param name="aType">アイテムタイプ</param>
    /// <param name="what">対象</param>
    /// <param name="count">数量</param>
    /// <param name="price">価格</param>
    public static void SendBuy(ArticleType aType, uint what, int count, int price)
    {
        // opt01 is the ArticleType name, opt02 the item id and opt03 the quantity; price goes
        // under its own key.
        Dictionary<string, string> kpi = makeBaseKPI(ActionID.Buy);
        kpi[optKey1] = aType.ToString();
        kpi[optKey2] = what.ToString();
        kpi[optKey3] = count.ToString();
        kpi["price"] = price.ToString();
        connectHttp(kpi);
    }

    /// <summary>
    /// 別のお店で売るよ！
    /// </summary>
    /// <param name="aType">アイテムタイプ</param>
    /// <param name="what">対象</param>
    /// <param name="count">数量</param>
    /// <param name="price">価格</param>
    /// <param name="shopNo">店番号</param>
    public static void SendTrade(ArticleType aType, uint what, int count, int price, int shopNo)
    {
        ActionID act;
        // Only shop numbers 201 to 203 get their own actions. For example, 202 becomes Trade202,
        // while 5 or any other number falls back to the plain Trade action.
        switch (shopNo)
        {
            case 201: act = ActionID.Trade201; break;
            case 202: act = ActionID.Trade202; break;
            case 203: act = ActionID.Trade203; break;
            default: act = ActionID.Trade; break;
        }
        Dictionary<string, string> kpi = makeBaseKPI(act);
        kpi[optKey1] = aType.ToString();
        kpi[optKey2] = what.ToString();
        kpi[optKey3] = count.ToString();
        kpi["price"] = price.ToString();
        connectHttp(kpi);
    }

    /// <summary>
    /// 使用
    /// </summary>
    /// <param name="aType">アイテムタイプ</param>
    /// <param name="what">対象</param>
    public static void SendUse(ArticleType aType, uint what)
    {
        Dictionary<string, string> kpi = makeBaseKPI(ActionID.Use);
        kpi[optKey1] = aType.ToString();
        kpi[optKey2] = what.ToString();
        connectHttp(kpi);
    }

    /// <summary>
    /// ジェム
    /// </summary>
    /// <param name="genre">区分</param>
    /// <param name="what">対象</param>
    /// <param name="price">価格</param>
    public static void SendGem(string genre, uint what, int price)
    {
        // opt01 takes the genre text as given, and opt03 is the gem count read from ValbenixGem at
        // the time of the call.
        Dictionary<string, string> kpi = makeBaseKPI(ActionID.Gem);
        kpi[optKey1] = genre;
        kpi[optKey2] = what.ToString();
        kpi[optKey3] = ValbenixGem.GetGemCount().ToString();
        kpi["price"] = price.ToString();
        connectHttp(kpi);
    }
    public static void SendGem(ArticleType aType, uint what, int price)
    {
        // Builds the same record, using the ArticleType member name as the genre.
        SendGem(aType.ToString(), what, price);
    }

    private static string makeStrIntList(List<uint> list)
    {
        // Joins the non-zero ids with commas. It returns null when the list is null, is empty or
        // contains only zeros.
        string s = null;
        if (list != null && 0 < list.Count)
        {
            foreach (uint i in list)
            {
                if (0 != i)
                {
                    // The first kept value turns s from null into an empty string, which is why no
                    // leading comma appears.
                    if (string.IsNullOrEmpty(s))
                    {
                        s = string.Empty;
                    }
                    else
                    {
                        s += ",";
                    }
                    s += i.ToString();
                }
            }
        }
        return s;
    }

    /// <summary>
    /// プレイヤー名を設定
    /// </summary>
    /// <param name="kpi">設定先</param>
    /// <param name="key">名前のキー</param>
    private static void setPlayerName(Dictionary<string, string> kpi, string key)
    {
        HumanData humanData = WorldData.PlayerData;
        // Writes nothing if there is no player data, no dictionary or no key, and also nothing
        // when the full name is empty.
        if (null != humanData && null != kpi && !String.IsNullOrEmpty(key))
        {
            string fullName = humanData.FullName;
            if (!String.IsNullOrEmpty(fullName))
            {
                kpi[key] = fullName;
            }
        }
    }

    /// <summary>
    /// 依頼開始
    /// </summary>
    public static void SendBegMission(List<uint> whats)
    {
        // Built with isMoney2 true, so opt02 first holds the money (or -1).
        Dictionary<string, string> kpi = createDefaultPair12(ActionID.BegMission, true);
        // Replaces the money in opt02 with the player's full name when one exists; otherwise the
        // money stays.
        setPlayerName(kpi, optKey2 /* 名簿登録者 */);
        // For example, [3, 0, 7] becomes "3,7", while a list with no non-zero ids puts null into
        // opt03.
        kpi[optKey3] = makeStrIntList(whats);
        connectHttp(kpi);
    }
    public static void SendBegMission(uint what)
    {
        Dictionary<string, string> kpi = createDefaultPair12(ActionID.BegMission, true);
        setPlayerName(kpi, optKey2);
        // Unlike the list overload, a zero id is sent here as "0".
        kpi[optKey3] = what.ToString();
        connectHttp(kpi);
    }

    /// <summary>
    /// 依頼完了
    /// </summary>
    public static void SendEndMission(uint what)
    {
        // No name is written over opt02 here, so it keeps the player's money, or -1.
        Dictionary<string, string> kpi = createDefaultPair12(ActionID.EndMission, true);
        kpi[optKey3] = what.ToString();
        connectHttp(kpi);
    }

    /// <summary>
    /// 成果獲得
    /// </summary>
    public static void SendAchievement(AchievementData.Kind what)
    {
        Dictionary<string, string> kpi = createDefaultPair12(ActionID.Achievement, true);
        // opt03 is the AchievementData.Kind member name.
        kpi[optKey3] = what.ToString();
        connectHttp(kpi);
    }



    /// <summary>
    /// New Year
    /// </summary>
    public static void SendNewYear()
    {
        // Built with isMoney2 false, so opt02 is CurrentCountryLevel, and the money goes into
        // opt03 instead.
        Dictionary<string, string> kpi = createDefaultPair12(ActionID.NewYear, false);
        kpi[optKey3] = WorldData.PlayerData.Money.ToString();
        connectHttp(kpi);
    }

    /// <summary>
    /// 商品を手紙と一緒に発送
    /// </summary>
    public static void SendOrderCaravan(uint id)
    {
        Dictionary<string, string> kpi = makeBaseKPI(ActionID.OrderCaravan);
        // opt02 is left unset; opt01 is the caravan id and opt03 the gem count.
        kpi[optKey1] = id.ToString();
        kpi[optKey3] = ValbenixGem.GetGemCount().ToString();
        connectHttp(kpi);
    }


    /// <summary>
    /// 手紙の商品の到着を早くします！
    /// </summary>
    public static void SendExpressCaravan(uint id, int leftMinute, int price)
    {
        Dictionary<string, string> kpi = makeBaseKPI(ActionID.ExpressCaravan);
        kpi[optKey1] = id.ToString();
        // opt02 holds the minutes left, and price holds the cost under its own key.
        kpi[optKey2] = leftMinute.ToString();
        kpi[optKey3] = ValbenixGem.GetGemCount().ToString();
        kpi["price"] = price.ToString();
        connectHttp(kpi);
    }

    /// <summary>
    /// ジェムを購入した
    /// </summary>
    public static void SendBuyGem(int add)
    {
        Dictionary<string, string> kpi = makeBaseKPI(ActionID.BuyGem);
        kpi[optKey1] = nowGameDateString();
        kpi[optKey2] = add.ToString();
        kpi[optKey3] = ValbenixGem.GetGemCount().ToString();
        connectHttp(kpi);
        // Besides the queued record, the purchased amount is also passed to UuidPlugin.KpiGemBuy.
        UuidPlugin.KpiGemBuy(add);
    }

    /// <summary>
    /// プレミアム商品を購入した
    /// </summary>
    public static void SendBuyPremium(uint what, int add)
    {
        Dictionary<string, string> kpi = makeBaseKPI(ActionID.BuyPremium);
        // opt01 is the premium item id, opt02 the added amount and opt03 the gem count.
        kpi[optKey1] = what.ToString();
        kpi[optKey2] = add.ToString();
        kpi[optKey3] = ValbenixGem.GetGemCount().ToString();
        connectHttp(kpi);
    }

    /// <summary>
    /// ジェム不正チェック (1日以内は送らない)
    /// </summary>
    public static void SendCheatGem()
    {
        DateTime now = GameSystem.Instance.GetNowDateTime;
        TimeSpan span = now - oldCheatTime;
        // Example: if the last send was at 10:00 and the next call comes at 09:00 the following
        // day, the span is about 0.96 days, so nothing is sent. A clock set backwards makes the
        // span negative and is also skipped.
        if (1 <= span.TotalDays)
        {
            // The time is stored before the record is built, so the one-day window starts even if
            // building or queueing then throws.
            oldCheatTime = now;

            Dictionary<string, string> kpi = makeBaseKPI(ActionID.CheatGem);
            kpi[optKey1] = nowGameDateString();
            // opt02 and opt03 carry ValbenixGem's GemValOriginalForKPI and GemValCheatForKPI
            // values side by side.
            kpi[optKey2] = ValbenixGem.GemValOriginalForKPI.ToString();
            kpi[optKey3] = ValbenixGem.GemValCheatForKPI.ToString();
            connectHttp(kpi);
        }
    }
    /// <summary>
    /// rootチェック
    /// </summary>
    public static void SendCheatRoot()
    {
        Dictionary<string, string> kpi = makeBaseKPI(ActionID.CheatRoot);
        // Only the in-game date is added; the action name alone marks the event, as in
        // SendBrokenSave and SendMemoryAlter.
        kpi[optKey1] = nowGameDateString();
        connectHttp(kpi);
    }
    /// <summary>
    /// 壊れたセーブデータだよ
    /// </summary>
    public static void SendBrokenSave()
    {
        Dictionary<string, string> kpi = makeBaseKPI(ActionID.BrokenSave);
        kpi[optKey1] = nowGameDateString();
        connectHttp(kpi);
    }

    public static void SendDungeonStageClear(string dungeonName, int stageLevel)
    {
        Dictionary<string, string> kpi = makeBaseKPI(ActionID.DungeonStageClear);
        kpi[optKey1] = nowGameDateString();     // 現在の日時
        kpi[optKey2] = dungeonName;             // ダンジョン名
        kpi[optKey3] = stageLevel.ToString();   // ダンジョン内でのステージ番号
        connectHttp(kpi);
    }
    /// <summary>
    /// メモリ改竄
    /// </summary>
    public static void SendMemoryAlter()
    {
        Dictionary<string, string> kpi = makeBaseKPI(ActionID.MemoryAlter);
        kpi[optKey1] = nowGameDateString();     // 現在の日時
        connectHttp(kpi);
    }
    public static void SendEigyouBougai(int val)
    {
        Dictionary<string, string> kpi = makeBaseKPI(ActionID.EigyouBougai);
        HumanData humanData = WorldData.PlayerData;
        kpi[optKey1] = ValbenixGem.GetGemCount().ToString();
        // When there is no player data, the money falls back to 0, not to the -1 that
        // createDefaultPair12 uses.
        kpi[optKey2] = (null != humanData ? humanData.Money : 0).ToString();
        kpi[optKey3] = val.ToString();
        connectHttp(kpi);
    }
    public static void SendMigrant(uint migId)
    {
        Dictionary<string, string> kpi = makeBaseKPI(ActionID.Migrant);
        kpi[optKey1] = nowGameDateString();     // 現在の日時
        // opt02 is the migrant id passed in.
        kpi[optKey2] = migId.ToString();
        connectHttp(kpi);
    }

    public static void SendRecycle(uint wepId, ItemData pay)
    {
        Dictionary<string, string> kpi = makeBaseKPI(ActionID.Recycle);
        kpi[optKey1] = wepId.ToString();
        // opt02 and opt03 are the id and count of the paid ItemData.
        kpi[optKey2] = pay.Id.ToString();
        kpi[optKey3] = pay.Count.ToString();
        connectHttp(kpi);
    }

    public static void SendDungeonAreaClear(string dungeonName, uint stageLevel, uint wepId, bool isWeapon)
    {
        // A zero reward id sends nothing. Otherwise isWeapon picks DungeonWeapon or DungeonSkill
        // as the action.
        if (0 != wepId)
        {
            Dictionary<string, string> kpi = makeBaseKPI(isWeapon ?
                ActionID.DungeonWeapon : ActionID.DungeonSkill);
            kpi[optKey1] = wepId.ToString();        // 報酬ＩＤ
            kpi[optKey2] = dungeonName;             // ダンジョン名
            kpi[optKey3] = stageLevel.ToString();   // ダンジョンの階層
            connectHttp(kpi);
        }
    }

    public static void SendTicket(uint what, int dif, int cnt)
    {
        // A zero id sends nothing. dif and cnt are sent as given, negatives included.
        if (0 != what)
        {
            Dictionary<string, string> kpi = makeBaseKPI(ActionID.Ticket);
            kpi[optKey1] = what.ToString();
            kpi[optKey2] = dif.ToString();
            kpi[optKey3] = cnt.ToString();
            connectHttp(kpi);
        }
    }

    public static void SendBoss(uint stageId, int turn)
    {
        Dictionary<string, string> kpi = makeBaseKPI(ActionID.Boss);
        // opt01 is the stage id and opt02 the turn count; opt03 stays unset, as it does in
        // SendArena.
        kpi[optKey1] = stageId.ToString();
        kpi[optKey2] = turn.ToString();
        connectHttp(kpi);
    }

    public static void SendArena(uint enemyId, int turn)
    {
        Dictionary<string, string> kpi = makeBaseKPI(ActionID.Arena);
        kpi[optKey1] = enemyId.ToString();
        kpi[optKey2] = turn.ToString();
        connectHttp(kpi);
    }
}
