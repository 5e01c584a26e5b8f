/*
 * Keeps the in-game calendar as one integer counter of koku plus the seconds run inside the
 * current koku, and derives every calendar field from that counter: four koku make a period of the
 * day, four periods make a day, and LimitDay days make a year. Real time enters through AddSec,
 * which reports when a koku's KokuSec seconds are used up. StepKoku moves the counter and reports
 * through Result flags whether the period, day or year rolled over, and it calls into the
 * schedule, tutorial, company and save-data objects. Season, holiday, festival-day and four-year
 * cup checks all read the day and year derived from that same counter. SaveToStream and
 * LoadFromStream persist the counter and then the seconds.
 */
using UnityEngine;

/// <summary>
/// ゲーム日時
/// </summary>
[System.Serializable]
public class GameDate {
    /// <summary>
    /// １コクの秒数
    /// </summary>
    [System.NonSerialized]
    public static readonly float KokuSec = 56.25f;

    /// <summary>
    /// Seconds elapsed inside the current koku, between 0 and KokuSec. AddSec restarts it at 0 once
    /// it reaches KokuSec.
    /// </summary>
    public float RunSec {
        get {
            return this.runSec;
        }
    }
    private float runSec = 0.0f;

    /// <summary>
    /// １年の日数
    /// </summary>
    public static int LimitDay {
        get {
            return 30;
        }
    }

    public static int AdmissionDay {
        get {
            return 0;
        }
    }

    public static int GraduationDay {
        get {
            return 0;
        }
    }

    /// <summary>
    /// 基準年齢の限界
    /// </summary>
    public static int BaseLimitAge {
        get {
            return 25;
        }
    }
    /// <summary>
    /// 基準年齢の寿命
    /// </summary>
    public static int LimitLifeDay {
        get {
            // 25 years of 30 days gives 750 days.
            return BaseLimitAge * LimitDay;
        }
    }
    /// <summary>
    /// 最低保証の寿命
    /// </summary>
    public static int GuaranteedMinimumLifeDay {
        get {
            // 20 * 30 = 600 days, the lower bound of InitialLifeDay's random range.
            return 20 * LimitDay;
        }
    }
    /// <summary>
    /// 初期寿命
    /// </summary>
    public static int InitialLifeDay {
        get {
            int baseLifeDay = GameDate.LimitLifeDay;
            // Starts from 750 days and adds one more 30-day year for each threshold rand falls
            // below (600, 400, 200, 100, 50), so the upper bound runs from 750 to 900. For
            // example, rand 150 passes three thresholds and gives 840.
            int rand = UnityUtility.RangeRandom(0, 1000);
            if (rand < 600) {
                baseLifeDay += GameDate.LimitDay;
                if (rand < 400) {
                    baseLifeDay += GameDate.LimitDay;
                    if (rand < 200) {
                        baseLifeDay += GameDate.LimitDay;
                        if (rand < 100) {
                            baseLifeDay += GameDate.LimitDay;
                            if (rand < 50) {
                                baseLifeDay += GameDate.LimitDay;
                            }
                        }
                    }
                }
            }
            // The life span is drawn between the 600-day minimum and that upper bound, so a lower
            // rand widens the range rather than fixing the result.
            return UnityUtility.RangeRandom(GuaranteedMinimumLifeDay, baseLifeDay);
        }
    }

    /// <summary>
    /// 時間区切り
    /// </summary>
    public enum Hour {
        /// <summary>
        /// The order matters: values 0 to 3 are what ValueHour computes from the counter and what
        /// the (year, day, hour, koku) constructor adds back in.
        /// </summary>
        Morning,
        Afternoon,
        Evening,
        Night,

        /// <summary>
        /// One past the last period; String2Hour returns it when the text cannot be used.
        /// </summary>
        Limit,
    }

    public enum Season {
        /// <summary>
        /// Mixes the four seasons, special days, periods of the day and weekday/holiday into one
        /// selector so IsMatchLotterySeason can test any of them. None matches every date.
        /// </summary>
        None,

        Spring,
        Summer,
        Autumn,
        Winter,

        HarvestDay,
        HarvestDayA,
        HarvestDayB,

        EclipseDay,

        WhiteNight,
        BeforeStar,

        Morning,
        Noon,
        Evening,
        Night,
        Weekday,
        Holiday,
    }
    public enum Koku {
        /// <summary>
        /// Values 0 to 3 are the counter modulo 4; Limit is what String2Koku returns when the text
        /// cannot be used.
        /// </summary>
        First,
        Second,
        Third,
        Fourth,

        Limit,
    }

    public enum PeriodDD {
        /// <summary>
        /// Phases returned by TestDragonDrop; every day of a non-cup year reads as Other.
        /// </summary>
        Subscription,
        Battle,
        Cash,
        Other,
    }

    /// <summary>
    /// 増加した時間を返す　時、日、年が変わったかが判る
    /// </summary>
    [System.Flags]
    public enum Result {
        /// <summary>
        /// Flags combine: stepping past the Fourth koku of Night on day 29 changes period, day and
        /// year at once and sets all three.
        /// </summary>
        None,               // 変更なし
        NextHour = 1 << 0,  // 次の時限へ
        NextDay = 1 << 1,   // 日付が回った
        NextYear = 1 << 2,  // 年が回った
    }


    /// <summary>
    /// 開始日
    /// </summary>
    public bool IsBeginDay {
        get {
            // True only on year 192, day 2 (shown as day 3), at any period or koku.
            return (this.ValueYear == GameDate.begYear && this.ValueDay == GameDate.begDay);
        }
    }

    /// <summary>
    /// 開始日以前
    /// </summary>
    public bool IsBeforeBegin {
        get {
            // Only dates inside year 192 up to day 2 count; IsBeforeStart compares the whole
            // counter instead.
            return (this.ValueYear == GameDate.begYear && this.ValueDay <= GameDate.begDay);
        }
    }
    /// <summary>
    /// Days are zero-based here as everywhere in this class, so day 18 is shown as day 19 by
    /// YearDayString.
    /// </summary>
    public bool IsBeforeStar {
        get {
            return (this.ValueDay == 18);
        }
    }
    public bool IsStarDay {
        get {
            return (this.ValueDay == 19);
        }
    }

    public bool IsWhiteNight {
        get {
            // The white night falls on day 20, but only in cup years (year % 4 == 1).
            return (this.IsDDCupYear && this.ValueDay == 20);
        }
    }

    public static bool IsHolidayValue(int day) {
        // With zero-based days 0 to 29, day % 4 == 3 picks days 3, 7, 11, 15, 19, 23 and 27. Days
        // 0 and 29 are added, so the year both starts and ends on a holiday.
        return (day % 4 == 3 || day == 0 || day == 29);
    }
    public bool IsHoliday {
        get {
            return IsHolidayValue(this.ValueDay);
        }
    }
    public bool IsMorning {
        get {
            return (this.ValueHour == Hour.Morning);
        }
    }
    public bool IsAfternoon {
        get {
            return (this.ValueHour == Hour.Afternoon);
        }
    }
    public bool IsEvening {
        get {
            return (this.ValueHour == Hour.Evening);
        }
    }
    public bool IsNight {
        get {
            return (this.ValueHour == Hour.Night);
        }
    }
    public bool IsMidNight {
        get {
            // True for the Second, Third and Fourth koku of Night, leaving its First koku out.
            return (this.IsNight && 1 <= (int)this.ValueKoku);
        }
    }

    public bool IsSpring {
        get {
            return (this.ValueSeason4 == Season.Spring);
        }
    }
    public bool IsSummer {
        get {
            return (this.ValueSeason4 == Season.Summer);
        }
    }
    public bool IsAutumn {
        get {
            return (this.ValueSeason4 == Season.Autumn);
        }
    }
    public bool IsWinter {
        get {
            return (this.ValueSeason4 == Season.Winter);
        }
    }

    /// <summary>
    /// None matches any date, and the four seasons are compared with ValueSeason4 in every area.
    /// All other selectors return false in an area AreaData.IsFomosArea accepts unless fomosOk is
    /// set; otherwise they test the special day, the period of the day or the holiday rule.
    /// </summary>
    public bool IsMatchLotterySeason(Season s, bool fomosOk = false) {
        switch (s) {
        case Season.None:
            return true;
        case Season.Spring:
        case Season.Summer:
        case Season.Autumn:
        case Season.Winter:
            return (s == this.ValueSeason4);
        }

        if (!fomosOk) {
            AreaName areaName = WorldData.LoadCurrentAreaName;
            if (AreaData.IsFomosArea(areaName)) {
                return false;
            }
        }

        switch (s) {
        case Season.HarvestDay:
        case Season.EclipseDay:
        case Season.WhiteNight:
        case Season.BeforeStar:
            return (s == this.ValueSeasonDay);

        case Season.HarvestDayA:
            // HarvestDayA and HarvestDayB split the harvest day by the save data's IsWorkBudget
            // flag. On any other day they break out and fall through to false.
            if (this.ValueSeasonDay == Season.HarvestDay) {
                return WorldData.SaveData.IsWorkBudget;
            }
            break;
        case Season.HarvestDayB:
            if (this.ValueSeasonDay == Season.HarvestDay) {
                return !WorldData.SaveData.IsWorkBudget;
            }
            break;

        case Season.Morning:
            return this.IsMorning;
        case Season.Noon:
            return this.IsAfternoon;
        case Season.Evening:
            return this.IsEvening;
        case Season.Night:
            return this.IsNight;
        case Season.Weekday:
            return !this.IsHoliday;
        case Season.Holiday:
            return this.IsHoliday;

        }
        // Reached by the harvest variants on other days and by any selector not listed above.
        return false;
    }

    public PeriodDD TestDragonDrop {
        get {
            // In a cup year, days 0 to 3 are Subscription, 4 to 20 Battle and 21 to 28 Cash. Day
            // 29 and every day of other years fall through to Other.
            if (this.IsDDCupYear) {
                int day = this.ValueDay;
                if (day < 4) {
                    return PeriodDD.Subscription;
                }
                if (day < 21) {
                    return PeriodDD.Battle;
                }
                if (day < 29) {
                    return PeriodDD.Cash;
                }
            }
            return PeriodDD.Other;
        }
    }

    public bool IsFishingCompetition {
        get {
            if (this.ValueDay == 7) {
                Hour hour = this.ValueHour;
                // Open on day 7 through Morning, Afternoon and the First koku of Evening; the <=
                // test relies on the Hour enum order.
                if (hour <= Hour.Afternoon || (hour == Hour.Evening && (int)this.ValueKoku < 1)) {
                    return true;
                }
            }
            return false;
        }
    }

    public int Value {
        get {
            return this.dateValue;
        }
    }

    /// <summary>
    /// 文字列からコクを取得
    /// </summary>
    /// <param name="k"></param>
    /// <returns></returns>
    public static Koku String2Koku(string k) {
        // Null or empty text gives Limit. A parsed First is accepted only when the text is exactly
        // "First", so any other text that comes back as First also gives Limit.
        if (!System.String.IsNullOrEmpty(k)) {
            Koku koku = EnumUtility.Parse<Koku>(k);
            if (koku != Koku.First || k.Equals(Koku.First.ToString())) {
                return koku;
            }
        }
        return Koku.Limit;
    }
    /// <summary>
    /// 時間を4で割った余りを使用　０コク、１コク、２コク、３コク
    /// </summary>
    public Koku ValueKoku {
        get {
            // The remainder of the counter modulo 4. For example, counter 92729 gives 92729 % 4 =
            // 1, the Second koku.
            return (Koku)(this.dateValue % 4);
        }
    }

    public static string KokuString(Koku k) {
        // Shown one-based, so Koku.First prints as 1.
        return string.Format(SystemTextExt.GetText(SystemText.KokuFormat), (int)k + 1);
    }

    /// <summary>
    /// 文字列から時間区切りを取得
    /// </summary>
    /// <param name="h"></param>
    /// <returns></returns>
    public static Hour String2Hour(string h) {
        // Same rule as String2Koku: empty text, or text that parses to Morning without being
        // exactly "Morning", gives Limit.
        if (!System.String.IsNullOrEmpty(h)) {
            Hour hour = EnumUtility.Parse<Hour>(h);
            if (hour != Hour.Morning || h.Equals(Hour.Morning.ToString())) {
                return hour;
            }
        }
        return Hour.Limit;
    }

    public static string SeasonString(Season s) {
        // All three harvest variants share one text, EclipseDay uses the star-day text, and None
        // returns null.
        switch (s) {
        case Season.Spring:
            return SystemTextExt.GetText(SystemText.Spring);
        case Season.Summer:
            return SystemTextExt.GetText(SystemText.Summer);
        case Season.Autumn:
            return SystemTextExt.GetText(SystemText.Autumn);
        case Season.Winter:
            return SystemTextExt.GetText(SystemText.Winter);

        case Season.HarvestDay:
        case Season.HarvestDayA:
        case Season.HarvestDayB:
            return SystemTextExt.GetText(SystemText.HarvestDay);

        case Season.EclipseDay:
            return SystemTextExt.GetText(SystemText.StarDay);

        case Season.WhiteNight:
            return SystemTextExt.GetText(SystemText.WhiteNightDay);

        case Season.BeforeStar:
            return SystemTextExt.GetText(SystemText.BeforeStarDay);

        case Season.Morning:
            return SystemTextExt.GetText(SystemText.Morning);
        case Season.Noon:
            return SystemTextExt.GetText(SystemText.Afternoon);
        case Season.Evening:
            return SystemTextExt.GetText(SystemText.Evening);
        case Season.Night:
            return SystemTextExt.GetText(SystemText.Night);
        case Season.Weekday:
            return SystemTextExt.GetText(SystemText.Weekday);
        case Season.Holiday:
            return SystemTextExt.GetText(SystemText.Vacation);
        }
        return null;
    }

    /// <summary>
    /// 日付から四季を取得
    /// </summary>
    public Season ValueSeason4 {
        get {
            // Days 0 to 1 and 23 to 29 are Winter, 2 to 7 Spring, 8 to 16 Summer and 17 to 22
            // Autumn, so winter wraps across the year boundary.
            int day = this.ValueDay;
            if (day < 2) {
                return Season.Winter;
            }
            if (day <= 7) {
                return Season.Spring;
            }
            if (day <= 16) {
                return Season.Summer;
            }
            if (day <= 22) {
                return Season.Autumn;
            }
            return Season.Winter;
        }
    }
    public Season ValueSeasonDay {
        get {
            // Special days take priority over the season: day 7 is harvest, 18 before-star, 19
            // eclipse, and 20 white night in cup years only. Other days fall back to ValueSeason4.
            int day = this.ValueDay;
            if (day == 7) {
                return Season.HarvestDay;
            }
            if (day == 18) {
                return Season.BeforeStar;
            }
            if (day == 19) {
                return Season.EclipseDay;
            }
            if (day == 20 && IsDDCupYear) {
                return Season.WhiteNight;
            }
            return this.ValueSeason4;
        }
    }

    public Hour ValueHour {
        get {
            // Drops the koku with / 4, then takes the period index 0 to 3. For example, 92729 / 4
            // = 23182, and 23182 % 4 = 2, which is Evening.
            return (Hour)(((this.dateValue / 4) % 4));
        }
    }
    public int ValueDay {
        get {
            // Divides out the 16 koku of a day and wraps by 30. For example, 92729 / 16 = 5795,
            // and 5795 % 30 = 5.
            return ((this.dateValue / (4 * 4)) % GameDate.LimitDay);
        }
    }

    public bool IsWheatCropDay {
        get {
            return (this.ValueDay == 4);
        }
    }

    public bool IsHarvestDay {
        get {
            return (this.ValueDay == 7);
        }
    }
    public bool IsFruitCropDay {
        get {
            return (this.ValueDay == 21);
        }
    }
    public bool IsWheatPlantDay {
        get {
            return (this.ValueDay == 24);
        }
    }

    /// <summary>
    /// 総日数を割った年
    /// </summary>
    public int ValueYear {
        get {
            // A year is 4 * 4 * 30 = 480 koku. For example, 92729 / 480 = 193.
            return this.dateValue / (4 * 4 * GameDate.LimitDay);
        }
    }
    /// <summary>
    /// 大会の年
    /// </summary>
    public bool IsDDCupYear {
        get {
            // Years cycle in fours: % 4 == 0 is the year before the cup, 1 the cup year and 2 the
            // year after. The start year 192 is a before-cup year.
            return (this.ValueYear % 4 == 1);
        }
    }

    public bool IsDDCupAfter {
        get {
            return (this.ValueYear % 4 == 2);
        }
    }

    public bool IsDDCupBefore {
        get {
            return (this.ValueYear % 4 == 0);
        }
    }
    /// <summary>
    /// 次の大会の年
    /// </summary>
    public int GetNextDDCupYear {
        get {
            int now = this.ValueYear;
            // Rounds the years since 192 down to a multiple of four and adds one, giving the cup
            // year of the current four-year block; if that is not later than now, the next block's
            // cup year is used. For example, year 192 gives 193, while 193 and 195 both give 197.
            int nearCupYear = (this.ValueYear - GameDate.begYear) / 4 * 4 + 1 + GameDate.begYear;
            if (nearCupYear <= now) {
                nearCupYear += 4;
            }
            return nearCupYear;
        }
    }

    /// <summary>
    /// 日数の差
    /// </summary>
    /// <returns>経過日数</returns>
    public static int DiffDay(GameDate beg, GameDate now) {
        // Compares absolute day counts (counter / 16) rather than ValueDay, so the result holds
        // across year boundaries and ignores period and koku. For example, year 192 day 29 Night
        // to year 193 day 0 Morning gives 5790 - 5789 = 1.
        int day = 4 * 4;
        int nDateValue = now.Value / day;
        int bDateValue = beg.Value / day;
        return nDateValue - bDateValue;
    }

    /// <summary>
    /// 開始日時
    /// </summary>
    private static int beginDateValue {
        get {
            // Year 192, day 2, Morning, First koku: (192 * 30 + 2) * 16 = 92192. Morning and First
            // are both 0, so nothing is added for them.
            return hourToKoku(dayToHour(GameDate.YearToDay(GameDate.begYear) + GameDate.begDay));
        }
    }

    /// <summary>
    /// 開始日より前の日付
    /// </summary>
    public static int InitializeDateValue {
        get {
            // 92191 is the Fourth koku of Night on day 1 of year 192, so a single StepKoku from
            // here lands on the start date.
            return beginDateValue - 1;
        }
    }

    public bool IsBeforeStart {
        get {
            // Compares the full counter, so every earlier year counts, and the start date itself
            // does not.
            return (this.dateValue < beginDateValue);
        }
    }

    public void Set(int dateValue, float runSec = 0.0f) {
        // Replaces both the counter and the seconds; it runs none of StepKoku's hooks and returns
        // no Result flags.
        this.dateValue = dateValue;
        this.runSec = runSec;
    }

    /// <summary>
    /// Koku counted from year 0, day 0, Morning, First koku; every Value* property derives from it.
    /// </summary>
    private int dateValue;

    public GameDate() {
        // Seconds start at KokuSec, so the first AddSec call reports the koku as finished even if
        // zero seconds are added.
        this.Set(GameDate.InitializeDateValue, GameDate.KokuSec);
    }

    public GameDate(int value) {
        // Takes a raw counter value, such as one returned by AddDay, with runSec at 0.
        this.Set(value);
    }

    /// <summary>
    /// 年と日とを指定して日付情報を作成する。デフォルトで朝の第１コク。
    /// </summary>
    /// <param name="year">年</param>
    /// <param name="day">１年の日数。0～、LimitDayまで。</param>
    /// <param name="hour">朝、昼、夜、深夜。デフォルトは朝。</param>
    /// <param name="koku">コク、デフォルトは第１コク。</param>
    public GameDate(int year, int day, Hour hour = Hour.Morning, Koku koku = Koku.First) {
        int yearDay = GameDate.YearToDay(year);
        // Builds ((year * 30 + day) * 4 + hour) * 4 + koku. For example, year 193, day 5, Evening,
        // Second gives 92729. Day is not range-checked, so a day of 30 lands in the next year.
        this.Set(hourToKoku(dayToHour(yearDay + day) + (int)hour) + (int)koku);
    }

    public static int YearToDay(int year) {
        return year * GameDate.LimitDay;
    }

    public static int DayToYear(int day) {
        // Counts below one year, negatives included, give 0; larger counts give whole years by
        // integer division.
        if (day < GameDate.LimitDay) {
            return 0;
        }
        return day / GameDate.LimitDay;
    }

    private static int dayToHour(int day) {
        return day * 4; // 4 * Hour.Limit
    }

    private static int hourToKoku(int hour) {
        return hour * 4;
    }

    public static int DayToKoku(int day) {
        return day * 4 * 4;
    }

    public int AddDay(int day) {
        // Returns a shifted counter value and leaves this date unchanged.
        return this.dateValue + GameDate.DayToKoku(day);
    }

    /// <summary>
    /// スキップ時間で進められる
    /// </summary>
    public bool IsEnableSkip {
        get {
            // Blocks skipping within 0.2 s of either end of a period. In the First koku, skipping
            // is blocked while runSec is at most 0.2 or the schedule manager reports
            // IsSkipTimeEvent. In the Fourth koku, it is blocked once runSec reaches KokuSec - 0.2
            // = 56.05.
            switch (this.ValueKoku) {
            case Koku.First:
                if (this.runSec <= GameDate.skipGapTime || GameSystem.Instance.ScheduleManager.IsSkipTimeEvent) {
                    return false;
                }
                break;
            case Koku.Fourth:
                float limitTime = GameDate.KokuSec - GameDate.skipGapTime;
                if (this.runSec >= limitTime) {
                    return false;
                }
                break;
            }
            return true;
        }
    }

    /// <summary>
    /// １コク分スキップする
    /// </summary>
    /// <returns>最終コクだったか</returns>
    public bool SkipKoku() {
        // Before the Fourth koku it steps the counter by one and keeps runSec. In the Fourth koku
        // it only moves runSec to 56.05, which makes IsEnableSkip false and leaves the last 0.2 s
        // to AddSec, so a skip alone never crosses into the next period.
        if (this.ValueKoku < Koku.Fourth) {
            this.StepKoku(1);
            return false;
        }
        this.runSec = GameDate.KokuSec - GameDate.skipGapTime;
        return true;
    }

    /// <summary>
    /// コク数を直接指定して進める
    /// </summary>
    /// <param name="count"></param>
    /// <returns></returns>
    public GameDate.Result StepKoku(int count = 1) {
        // The values before the step are captured so each rollover can be detected by comparison.
        // A step of 16 changes the day but returns to the same period, so NextHour is not set in
        // that case.
        Hour hour = this.ValueHour;
        int day = this.ValueDay;
        int year = this.ValueYear;
        GameDate.Result result = GameDate.Result.None;

        this.dateValue += count;

        if (hour != this.ValueHour) {
            result |= GameDate.Result.NextHour;
            GameSystem.Instance.ScheduleManager.CleanupCacheEventReserve();
            // The tutorial hook runs on any period change except one into Morning.
            if (!this.IsMorning) {
                WorldData.TutorialInfo.ChangeTime();
            }
            // hour is the hour before the step, so the rivals' daily adjustment runs only on
            // the change that leaves Night.
            if (hour == Hour.Night) {
                WorldData.Companys.Rivals.HoseiDaily();
            }
        }
        if (day != this.ValueDay) {
            result |= GameDate.Result.NextDay;
        }
        if (year != this.ValueYear) {
            result |= GameDate.Result.NextYear;
        }

        // These two calls run once per call regardless of count, including a count of 0.
        WorldData.SaveData.DecBoostCharmPC();
        WorldData.Companys.OnChangeKoku();

        return result;
    }

    /// <summary>
    /// 時間区切りから文字列を取得
    /// </summary>
    /// <param name="h"></param>
    /// <returns></returns>
    public static string HourString(Hour h) {
        // Limit, or any other value, returns null.
        switch (h) {
        case Hour.Morning:
            return SystemTextExt.GetText(SystemText.Morning);
        case Hour.Afternoon:
            return SystemTextExt.GetText(SystemText.Afternoon);
        case Hour.Evening:
            return SystemTextExt.GetText(SystemText.Evening);
        case Hour.Night:
            return SystemTextExt.GetText(SystemText.Night);
        }
        return null;
    }

    public string YearDayString {
        get {
            string year, day;
            year = this.ValueYear.ToString();
            // Days are stored zero-based and shown one-based.
            day = (this.ValueDay + 1).ToString();

            return string.Format(SystemTextExt.GetText(SystemText.YearDayFormat), year, day);
        }
    }

    /// <summary>
    /// 日付の文字列化
    /// </summary>
    public string GetString() {

        string year, day;
        year = this.ValueYear.ToString();
        day = (this.ValueDay + 1).ToString();

        // The season text uses the four seasons only, not ValueSeasonDay's special days.
        string season = GameDate.SeasonString(this.ValueSeason4);

        if (LanguageSettings.IsEnglish) {   //英語は年・日,時間帯・コクの順
            // Placeholders from {2} onward are appended here for the season and time texts, after
            // the localized year-day format.
            string dateformat = SystemTextExt.GetText(SystemText.YearDayFormat2) + " {2} {3}";
            string timestr2 = GameDate.HourKokuString(this.ValueHour, this.ValueKoku);
            return string.Format(dateformat, year, day, season, timestr2);

        } else {    //日本語は年・日・時間帯コクの順
            string dateformat = SystemTextExt.GetText(SystemText.YearDayFormat2) + " {2} {3} {4}";
            string timestr = GameDate.HourString(this.ValueHour);
            string kokustr = GameDate.KokuString(this.ValueKoku);
            return string.Format(dateformat, year, day, season, timestr, kokustr);
        }
    }

    /// <summary>
    /// 時間帯・コクを表示
    /// </summary>
    /// <param name="hour"></param>
    /// <param name="koku"></param>
    /// <returns></returns>
    public static string HourKokuString(Hour hour, Koku koku) {
        string timeformat = null;
        // Each period has its own localized format, which takes the one-based koku. Limit leaves
        // the format null, and the method returns null.
        switch (hour) {
        case Hour.Morning:
            timeformat = SystemTextExt.GetText(SystemText.MorningKoku);
            break;
        case Hour.Afternoon:
            timeformat = SystemTextExt.GetText(SystemText.AfternoonKoku);
            break;
        case Hour.Evening:
            timeformat = SystemTextExt.GetText(SystemText.EveningKoku);
            break;
        case Hour.Night:
            timeformat = SystemTextExt.GetText(SystemText.NightKoku);
            break;
        }
        if (timeformat != null) {
            return string.Format(timeformat, (int)koku + 1);
        }
        return null;
    }

    public string ToString {
        get { return this.GetString(); }
    }

    /// <summary>
    /// 秒数を進める
    /// </summary>
    /// <param name="sec"></param>
    /// <returns>コクが終わったか</returns>
    public bool AddSec(float sec) {
        // While the player data reports IsDeadViewPC, seconds count five times over, and
        // UpdateBoost receives the multiplied amount.
        HumanData humanData = WorldData.PlayerData;
        if (humanData != null && humanData.IsDeadViewPC) {
            sec *= 5.0f;
        }
        this.runSec += sec;

        WorldData.SaveData.UpdateBoost(sec);

        // On reaching KokuSec, runSec restarts at 0 and any overshoot is dropped. For example,
        // 56.0 + 1.0 ends the koku with runSec at 0, not 0.75.
        if (this.runSec >= GameDate.KokuSec) {
            this.runSec = 0.0f;
            return true;
        }
        return false;
    }

    /// <summary>
    /// コンティニュー用：１コク戻す
    /// </summary>
    public void BackSecAngel() {
        // Moves the counter back directly, without StepKoku's hooks or flags, and fills runSec so
        // the next AddSec ends that koku again.
        this.runSec = GameDate.KokuSec;
        --this.dateValue;
    }
    /// <summary>
    /// コンティニュー用：１コク進める
    /// </summary>
    public void RecoverSecAngel() {
        // Moves the counter forward directly, without StepKoku's hooks, and starts the koku at 0
        // seconds.
        this.runSec = 0.0f;
        ++this.dateValue;
    }

    /// <summary>
    /// 遅延時間進捗用
    /// </summary>
    /// <returns></returns>
    public float AddNextSec() {
        // Returns the seconds left in the koku and sets runSec to 0. Only a positive remainder
        // reaches UpdateBoost, so a koku that is already full returns 0 without calling it.
        float last = GameDate.KokuSec - this.runSec;
        if (0.0f < last) {
            WorldData.SaveData.UpdateBoost(last);
        }
        this.runSec = 0.0f;
        return last;
    }

    [System.NonSerialized]
    private const int begYear = 192;
    [System.NonSerialized]
    private const int begDay = 2;
    [System.NonSerialized]
    private const GameDate.Hour begHour = GameDate.Hour.Morning;
    [System.NonSerialized]
    private const GameDate.Koku begKoku = GameDate.Koku.First;

    public static int BeginYear { get { return begYear; } }

    [System.NonSerialized]
    private const float skipGapTime = 0.2f;

    public bool IsCancelSortDD {
        get {
            int day = this.ValueDay;
            // True on every cup-year day except day 0, and on day 0 of the following year. For
            // example, year 193 day 5 and year 194 day 0 are true, while year 193 day 0 is false.
            if ((this.IsDDCupYear && day != 0) || (this.IsDDCupAfter && day == 0)) {
                return true;
            }
            return false;
        }
    }

    public void SaveToStream() {
        // The order must match LoadFromStream: dateValue first, then runSec.
        SaveManager.Write(this.dateValue);
        SaveManager.Write(this.runSec);
    }
    public static GameDate LoadFromStream() {
        // Built with value 0 only to get an instance; Set then overwrites the counter and seconds
        // with the values read in SaveToStream's order.
        GameDate data = new GameDate(0);
        int dateValue = SaveManager.ReadInt();
        float runSec = SaveManager.ReadFloat();

        data.Set(dateValue, runSec);
        return data;
    }
}
