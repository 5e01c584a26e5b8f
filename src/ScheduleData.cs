/*
 * Holds one schedule row as string fields addressed by CronIndex; each field is a pattern tested
 * by IsMatch. IsToday and TestCalendarYear/Day test the date fields, while TestEnable, TestReserve
 * and TestGayaTime test the Hour and Koku fields against WorldData.SaveData.Today. The label
 * parsed from the Name field is returned on a time match. Area resolution reads shared state in
 * WorldData.
 */
using System;
using System.Collections.Generic;

public class ScheduleData
{
    // 出現する表示カテゴリー
    public enum Display
    {
        None,
        Personal,
        Public,
        School,         // 学校系
        Leaders,        // 教会幹部系
        Gunner,         // 国防兵系
        Farm,           // 開墾地系
        Knight = 7,     // 姫騎士系
        Striker = 8,    // ストライカー
        Family,
    }

    // ScheduleDataの配列順序
    public enum CronIndex
    {
        Year,
        Day,
        Hour,
        Koku,
        Area,
        Name,
        Display,
        Limit,
    }

    string[] schedule;

    /// <summary>
    /// ScheduleDataのコンストラクタ
    /// </summary>
    public ScheduleData(string[] words)
    {
        // Keeps the caller's array reference without copying, so later edits to that array change
        // this schedule.
        schedule = words;
    }

    #region properties
    public Display Category
    {
        get { return EnumUtility.Parse<Display>(schedule[(int)CronIndex.Display]); }
    }

    public AreaName GetArea
    {
        get
        {
            // Placeholders resolve to a person's bed area, and "*" to the player's current area.
            // Any other text is parsed as an AreaName name; an empty field gives unknown.
            string areaStr = schedule[(int)CronIndex.Area];
            if (!string.IsNullOrEmpty(areaStr))
            {
                HumanData target = null;
                if (areaStr.Equals("$KITOKUHOME$"))
                {
                    if (WorldData.SaveData.TomorrowDead != null)
                    {
                        target = WorldData.SaveData.TomorrowDead.Data;
                    }
                }
                else if (areaStr.Equals("$BORNHOME$"))
                {
                    if (WorldData.SaveData.TodayBorn != null)
                    {
                        target = WorldData.SaveData.TodayBorn.Data;
                    }
                }
                else if (areaStr.Equals("$PCHOME$"))
                {
                    target = WorldData.PlayerData;
                }
                else if (areaStr.Equals("*"))
                {
                    //全ての地区に対応
					return WorldData.PlayerData.NowArea;
                }
                // When the referenced person is null, target stays null and the placeholder text
                // itself goes to the enum parse.
                if (target != null)
                {
                    return target.BedArea;
                }
                return EnumUtility.Parse<AreaName>(areaStr);
            }
            return AreaName.unknown;
        }
    }

    public ScheduleSystem.EventLabel GetLabel
    {
        get { return EnumUtility.Parse<ScheduleSystem.EventLabel>(schedule[(int)CronIndex.Name]); }
    }

    public bool TestArea
    {
        // Compares enum names, so a resolved area equal to the player's current area matches.
        get { return IsMatch(GetArea.ToString(), WorldData.PlayerData.NowArea.ToString()); }
    }
    #endregion

    /// <summary>
    /// 値のマッチング(簡易版)
    /// 攻撃的な正規表現は実装しない方針で
    /// 残念だがLinqは禁止
    /// カンマで分けられていたらそれぞれでテストしてtrue。
    /// 何も無かったり、フォーマット間違いだったらfalse
    /// </summary>
    bool IsMatch(string fmt, string value)
    {
        try
        {
            // A null fmt throws here and an empty fmt throws at fmt[0]; the catch turns both, and
            // any int.Parse failure, into false.
            if (fmt.Equals("*"))
            {
                return true;
            }

            string[] ss = fmt.Split(',');
            // A value comes back as more than one piece only when fmt contains a comma; the pieces
            // are tested recursively and the first hit wins, so "1,3,%5=0" matches 1, 3, 10.
            if (ss != null && ss.Length > 1)
            {//カンマがあったらそれぞれでテスト
                foreach (string s in ss)
                {
                    if (IsMatch(s, value))
                    {
                        return true;
                    }
                }
                return false;
            }

            // "%n=r" matches when value mod n equals r, and "%n!r" when it does not: "%7=0"
            // matches "14", while "%7!0" does not.
            if (fmt[0] == '%')
            {//除算
                string[] nums = fmt.Substring(1, fmt.Length - 1).Split('=');
                if (nums.Length == 2)
                {
                    int f1 = int.Parse(nums[0]);
                    // A zero divisor returns false instead of dividing.
                    if (f1 != 0)
                    {
                        int f2 = int.Parse(nums[1]);
                        int v = int.Parse(value);

                        return (v % f1 == f2);
                    }
                }
                else
                {
                    nums = fmt.Substring(1, fmt.Length - 1).Split('!');
                    if (nums.Length == 2)
                    {
                        int f1 = int.Parse(nums[0]);
                        if (f1 != 0)
                        {
                            int f2 = int.Parse(nums[1]);
                            int v = int.Parse(value);

                            return !(v % f1 == f2);
                        }
                    }
                }
                return false;
            }
            else
            {
                // Plain fields need exact, case-sensitive equality; enum fields are compared by
                // their names.
                return fmt.Equals(value);
            }
        }
        catch (Exception )
        {
        }
        
        return false;
    }

    bool IsMatch(CronIndex index, int value)
    {
        return IsMatch(schedule[(int)index], value.ToString());
    }
    bool IsMatch(CronIndex index, string str)
    {
        return IsMatch(schedule[(int)index], str);
    }

    // その日のものかチェックする
    public bool IsToday(GameDate today)
    {
        // The Day pattern is one higher than ValueDay: ValueDay 0 matches "1". Year is compared as
        // its decimal text.
        if (IsMatch(CronIndex.Year, today.ValueYear)
            && IsMatch(CronIndex.Day, today.ValueDay + 1))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns true when the current hour matches and the Koku pattern matches a koku before the
    /// current one. It also returns true when only the next hour matches and the current koku is
    /// Fourth.
    /// </summary>
    public bool TestGayaTime()
    {
        GameDate today = WorldData.SaveData.Today;

        if (IsToday(today))
        {
            if (IsMatch(CronIndex.Hour, today.ValueHour.ToString()))
            {
                // Tests First up to, but not including, the current koku. With the current koku
                // Third, only First and Second are tested.
                for (GameDate.Koku i = GameDate.Koku.First; i < today.ValueKoku; i++ )
                {
                    if (IsMatch(CronIndex.Koku, i.ToString()))
                    {
                        return true;
                    }
                }
            }
            else 
            {
                // Reached only when the current hour fails to match, so a matching hour without an
                // earlier koku never falls back here.
                GameDate.Hour nextHour = (GameDate.Hour)(WorldData.SaveData.Today.ValueHour + 1);
                if (IsMatch(CronIndex.Hour, nextHour.ToString()) && today.ValueKoku == GameDate.Koku.Fourth)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 時刻などをテストしてエベントラベルを返す
    /// </summary>
    public ScheduleSystem.EventLabel TestEnable(GameDate today)
    {
        // Needs the hour and the koku both matching exactly now; the date is not tested here, so
        // pair it with IsToday.
        if (IsMatch(CronIndex.Hour, today.ValueHour.ToString()))
        {
            if (IsMatch(CronIndex.Koku, today.ValueKoku.ToString()))
            {
                return GetLabel;
            }
        }

        return ScheduleSystem.EventLabel.Unknown;
    }

    /// <summary>
    /// 時刻などをテストしてエベントラベルを返す
    /// 事前告知用に通過時刻より前でも受け付ける
    /// </summary>
    public ScheduleSystem.EventLabel TestReserve()
    {
        // In the morning at the first koku, the current hour also counts. Otherwise, or if that
        // fails, control falls through to the next-hour test.
        if (WorldData.SaveData.Today.IsMorning)
        {//朝表示のみ
            if (WorldData.SaveData.Today.ValueKoku == GameDate.Koku.First)
            {
                GameDate.Hour hour = WorldData.SaveData.Today.ValueHour;
                if (IsMatch(CronIndex.Hour, hour.ToString()))
                {
                    return GetLabel;
                }
            }
        }

        {
            GameDate.Hour hour = (GameDate.Hour)(WorldData.SaveData.Today.ValueHour + 1);
            if (IsMatch(CronIndex.Hour, hour.ToString()))
            {
                return GetLabel;
            }
        }

        return ScheduleSystem.EventLabel.Unknown;
    }

    /// <summary>
    /// カレンダー判定（年だけ）
    /// </summary>
    public bool TestCalendarYear(int year)
    {
        if (IsMatch(CronIndex.Year, year))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// カレンダー判定（日だけ）
    /// </summary>
    public bool TestCalendarDay(int day)
    {
        // The same one-higher offset as in IsToday.
        if (IsMatch(CronIndex.Day, day + 1))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 環境だけで判定する
    /// </summary>
    public List<HumanData> TestEnvironment(int year, int day)
    {
        // Returns null when CheckEnvironment finds nothing, otherwise that check's humans.
        EventCheck check = EventCheck.CheckEnvironment(GetLabel, year, day);
        if (check != null)
        {
            return check.ListHumans;
        }
        return null;
    }

    /// <summary>
    /// イベントに由来する時刻を取得する。
    /// </summary>
    /// <returns>取得する時刻</returns>
    public GameDate.Hour GetHour()
    {
        string hourstr = schedule[(int)CronIndex.Hour];
        // The raw field text, patterns included, goes to String2Hour unchanged.
        GameDate.Hour hour = GameDate.String2Hour(hourstr);
        return hour;
    }

    /// <summary>
    /// イベントに由来する刻を取得する。
    /// </summary>
    /// <returns>取得する刻</returns>
    public GameDate.Koku GetKoku()
    {
        string kokustr = schedule[(int)CronIndex.Koku];
        GameDate.Koku koku = GameDate.String2Koku(kokustr);
        return koku;
    }
}
