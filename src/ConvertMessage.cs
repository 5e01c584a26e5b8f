/*
 * Decides whether a dialogue entry fits the current moment and a speaker/listener pair, and
 * rewrites "$(key)$" tokens in text with the text of the matching entry. Convert builds one
 * instance per call, and the constructor snapshots the hour, weather, season and both blood
 * relations. Convert then passes each keyword and that instance to Master.FindMatchMessage.
 * TestCondition is the public check: it runs hour, weather, season, person tags for each side,
 * then character traits. Person and character tags are resolved by name at run time: a MsgPerson
 * value calls the public method testMsgPerson plus its name, and a MsgCharacter value reads a bool
 * property Is plus its name.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

/******************************************************************************/
/**
 *  メッセージ変換.
 */
public class ConvertMessage
{
    /************************************************/
    /** 更新時間
     */
    GameDate.Hour curHour;
    /** 天気
    */
    WeatherData.WeatherType curWeather;
    /** 季節
     */
    GameDate.Season curSeasonV;
    /// <summary>
    /// The date's season is kept in two forms, curSeasonV and curSeason4; season tags without a
    /// case of their own are matched by name against both, so a tag passes if either form has a
    /// member of the same name.
    /// </summary>
    GameDate.Season curSeason4;
    /** キャッシュ済み
     */
    List<MsgPerson> cacheSingles;
    /// <summary>
    /// Lazily filled copies of listPairs and listSingles used for membership lookups in
    /// testMsgPerson; they live only as long as this instance, which Convert creates per call.
    /// </summary>
    List<MsgPerson> cachePairs;
    /** 血縁情報
     */
    BloodData.Relation me2you;
    /// <summary>
    /// Blood relations computed once in the constructor for both directions; getRelation picks one
    /// depending on whether the person being tested is the speaker or the listener.
    /// </summary>
    BloodData.Relation you2me;
    /** 変換用ペア情報
     */
    AnimalData speaker;
    /// <summary>
    /// The pair this instance checks for; testMsgPerson and getRelation compare ids against these
    /// to work out which side a person is on, so both are set in the constructor before any check
    /// runs.
    /// </summary>
    AnimalData listener;

    /******************************************//**
     *  完成.
     *
     *  話者聞話者の状態から組み合わせ情報のみ作る
     */
    public ConvertMessage(AnimalData spk, AnimalData lsn)
    {
        /** 更新時間
         */
        curHour = WorldData.SaveData.Today.ValueHour;
        /** 更新天候
         */
        curWeather = WorldData.CurrentWeather;
        /** 建物の中の場合のみ、天気は常にエリアの天気固定
         */
        HumanData player = WorldData.PlayerData;
        // When the player is inside, the weather is overridden: star days and white nights force
        // Clear, otherwise the Plain zone's weather is used if that zone has an entry, and if it
        // has none WorldData.CurrentWeather stays. Without a player, or outdoors, no override
        // happens.
        if (player != null && AreaData.IsInside(player.NowArea)) {
            if (WorldData.SaveData.Today.IsStarDay) {
                /** 晴れ固定
                 */
                curWeather = WeatherData.WeatherType.Clear;
            } else if (WorldData.SaveData.Today.IsWhiteNight) {
                /** 晴れ固定
                 */
                curWeather = WeatherData.WeatherType.Clear;
            } else if (WorldData.Weathers.ContainsKey(AreaData.WeatherZone.Plain)) {
                /** エリアの天気
                 */
                curWeather = WorldData.Weathers[AreaData.WeatherZone.Plain].CurrentWeather;
            }
        }
        /** 季節（日）
         */
        curSeasonV = WorldData.SaveData.Today.ValueSeasonDay;
        /** 季節（4つ）
         */
        curSeason4 = WorldData.SaveData.Today.ValueSeason4;
        /** 話者
         */
        speaker = spk;
        /** 聞話者
         */
        listener = lsn;
        /** 両方人間なら血縁関係計算させます
         */
        if (spk.IsHuman && lsn.IsHuman) {
            /** 自分から相手
             */
            me2you = BloodData.GetRelation(spk.GetHuman.Profile, lsn.GetHuman.Profile);
            /** 相手から自分
             */
            you2me = BloodData.GetRelation(lsn.GetHuman.Profile, spk.GetHuman.Profile);
        } else {
            // Relations are only computed when both sides are human; otherwise both directions get
            // the enum's zero value. Pair person tests only run for two humans, so testMsgPerson
            // never reaches the relation methods with this value.
            me2you = you2me = 0;
        }
    }

    /******************************************//**
     *  (1)時間帯チェック.
     */
    bool testMsgHour(MsgHour mh)
    {
        // Each case returns true on a match and otherwise breaks to the final false. For example,
        // with curHour Evening, Day passes, MorningAndAfternoon fails and EveningAndNight passes.
        switch (mh) {
        case MsgHour.None:
            /** 指定なし
             */
            return true;  /** パス */
        case MsgHour.Day:
            /** 昼間（非夜）
             */
            if (curHour != GameDate.Hour.Night) {
                return true;  /** パス */
            }
            break;
        case MsgHour.MorningAndAfternoon:
            /** 朝or昼
             */
            if (curHour == GameDate.Hour.Morning || curHour == GameDate.Hour.Afternoon) {
                return true;  /** パス */
            }
            break;
        case MsgHour.EveningAndNight:
            /** 夕or夜
             */
            if (curHour == GameDate.Hour.Evening || curHour == GameDate.Hour.Night) {
                return true;  /** パス */
            }
            break;
        // The single-period tags Morning, Afternoon, Evening and Night fall here and match by enum
        // name, so each must share its name with a GameDate.Hour member; renaming either side
        // stops matches without an error.
        default:
            /** 個別指定
             */
            if (mh.ToString().Equals(curHour.ToString())) {
                return true;  /** パス */
            }
            break;
        }
        return false;
    }

    /******************************************//**
     *  (2)天候チェック.
     */
    bool testMsgWeather(MsgWeather mw)
    {
        // Fine and Cloudy map onto Clear and Mist; a miss inside the switch does not return but
        // falls through to the name comparison below.
        switch (mw) {
        case MsgWeather.None:
            /** 指定なし
             */
            return true;  /** パス */
        case MsgWeather.Fine:
            /** 晴れ
             */
            if (curWeather == WeatherData.WeatherType.Clear) {
                return true;  /** パス */
            }
            break;
        case MsgWeather.Cloudy:
            /** 曇り
             */
            if (curWeather == WeatherData.WeatherType.Mist) {
                return true;  /** パス */
            }
            break;
        }
        /** 個別指定
         */
        if (curWeather.ToString().Equals(mw.ToString())) {
            return true;  /** パス */
        }
        return false;
    }

    /******************************************//**
     *  (3)季節チェック.
     */
    bool testMsgSeason(MsgSeason ms, HumanData spk, HumanData lsn)
    {
        // Read fresh from the save data rather than from the fields snapshotted in the
        // constructor; used by all the day-based cases.
        GameDate today = WorldData.SaveData.Today;
        switch (ms) {
        // This branch covers the tags with no case of their own, Spring through WhiteNight, by
        // comparing the tag's name with the names of both season fields. Its position first in the
        // switch does not change which case runs.
        default:
            /** ひとまず文字列比較で判定させます
             */
            string season = ms.ToString();
            if (season.Equals(curSeasonV.ToString())) {
                return true;  /** パス */
            }
            if (season.Equals(curSeason4.ToString())) {
                return true;  /** パス */
            }
            break;
        case MsgSeason.None:
            /** 指定なし
             */
            return true;  /** パス */
        // Day tags compare ValueDay with one less than the number in their name, e.g. Day9 checks
        // 8 and Last30 checks 29, so these comparisons treat ValueDay as counting from zero.
        case MsgSeason.NewYearsDay:
            /** 元旦
             */
            if (today.ValueDay == 0) {
                return true;  /** パス */
            }
            break;
        case MsgSeason.HarvestDay:
            /** 収穫祭
             */
            if (today.ValueDay == 7) {
                return true;  /** パス */
            }
            break;
        case MsgSeason.BeforeStar:
            /** スター手前
             */
            if (today.ValueDay == 18) {
                return true;  /** パス */
            }
            break;
        case MsgSeason.Wheat5:
            /** 小麦5
             */
            if (today.ValueDay == 4) {
                return true;  /** パス */
            }
            break;
        case MsgSeason.Festival7:
            /** 祭り7
             */
            if (today.ValueDay == 6) {
                return true;  /** パス */
            }
            break;
        // Festival8 tests the same ValueDay as HarvestDay, 7, so both tags pass on that day.
        case MsgSeason.Festival8:
            /** 祭り8
             */
            if (today.ValueDay == 7) {
                return true;  /** パス */
            }
            break;
        case MsgSeason.Fruit22:
            /** 果物22
             */
            if (today.ValueDay == 21) {
                return true;  /** パス */
            }
            break;
        case MsgSeason.Last30:
            /** 最終日
             */
            if (today.ValueDay == 29) {
                return true;  /** パス */
            }
            break;
        case MsgSeason.NotHoliday:
            /** 通常日
             */
            if (!today.IsHoliday) {
                return true;  /** パス */
            }
            break;
        case MsgSeason.Holiday:
            /** 祭日
             */
            if (today.IsHoliday) {
                return true;  /** パス */
            }
            break;
        case MsgSeason.ActiveEvent:
            /** 開催中のイベント
             */
            MasterLimitedEvent limitedEvent = Master.GetLimitedEventRecord();
            // Without an event record, or with one outside its active dates, the tag fails.
            if (limitedEvent != null && limitedEvent.IsActiveDate) {
                /** 日時が一致していればパス */
                return true;
            }
            break;
        case MsgSeason.Day2:
            /** 2日
             */
            if (today.ValueDay == 1) {
                return true;  /** パス */
            }
            break;
        case MsgSeason.Day3:
            /** 3日
             */
            if (today.ValueDay == 2) {
                return true;  /** パス */
            }
            break;
        case MsgSeason.Day4:
            /** 4日
             */
            if (today.ValueDay == 3) {
                return true;  /** パス */
            }
            break;
        case MsgSeason.Day9:
            /** 9日
             */
            if (today.ValueDay == 8) {
                return true;  /** パス */
            }
            break;
        case MsgSeason.Day18:
            /** 18日（Rem[2]）
             */
            if (today.ValueDay == 17) {
                return true;  /** パス */
            }
            break;
        case MsgSeason.Day24:
            /** 24日
             */
            if (today.ValueDay == 23) {
                return true;  /** パス */
            }
            break;
        case MsgSeason.Day25:
            /** 25日（Rem[1]）
             */
            if (today.ValueDay == 24) {
                return true;  /** パス */
            }
            break;
        case MsgSeason.Day29:
            /** 29日
             */
            if (today.ValueDay == 28) {
                return true;  /** パス */
            }
            break;
        // Passes on any white night; otherwise only on a non-holiday whose ValueDay lies within 4
        // to 17 in a DD cup year, or 4 to 22 in other years. For example ValueDay 20 passes in an
        // ordinary year but fails in a cup year.
        case MsgSeason.MatchDay:
            /** 試合日
             */
            if (today.IsWhiteNight || (today.IsHoliday == false && 
                (today.IsDDCupYear ? (4 <= today.ValueDay && today.ValueDay <= 17) : (4 <= today.ValueDay && today.ValueDay <= 22)))) {
                return true;  /** パス */
            }
            break;
        case MsgSeason.NotMatchDay:
            /** 非試合日
             */
            if (testMsgSeason(MsgSeason.MatchDay, spk, lsn) == false) {
                return true;  /** パス */
            }
            break;
        case MsgSeason.SpeakerBD:
            /** 話者誕生日
             */
            if (spk != null && spk.IsBirthday) {
                return true;  /** パス */
            }
            break;
        case MsgSeason.ListenerBD:
            /** 聞話者誕生日
             */
            if (lsn != null && lsn.IsBirthday) {
                return true;  /** パス */
            }
            break;
        case MsgSeason.WeddingAnniv:
            /** 結婚記念日
             */
            if (spk != null && spk.IsMarriaged) {
                // Only the day value of the marriage date is compared with today's day value.
                if (spk.Familys.MarriageDay.ValueDay == today.ValueDay) {
                    return true;  /** パス */
                }
            }
            break;
        case MsgSeason.RichHarvest:
            /** 豪華収穫
             */
            if (today.IsHarvestDay && WorldData.SaveData.IsWorkBudget) {
                return true;  /** パス */
            }
            break;
        case MsgSeason.CheapHarvest:
            /** お手頃収穫
             */
            if (today.IsHarvestDay && !WorldData.SaveData.IsWorkBudget) {
                return true;  /** パス */
            }
            break;
        case MsgSeason.WhiteNightDragoon:
            // On a white night, in the evening or at night, the tag's result is the dragon-slayer
            // flag itself; at any other time it fails.
            if (today.IsWhiteNight && (today.IsEvening || today.IsNight)) {
                return WorldData.Companys.DDCup.IsDragonSlayer;
            }
            break;
        }
        return false;
    }

    /// <summary>
    /// 人物関係
    /// </summary>
    static MsgPerson[] listSingles = new MsgPerson[] {
        MsgPerson.Male,  MsgPerson.Female, MsgPerson.Boy, MsgPerson.Girl,
        MsgPerson.Adult, MsgPerson.Child, MsgPerson.Monarch, MsgPerson.Prince,
        MsgPerson.WarriorMajor, 
        MsgPerson.WarriorMinor, MsgPerson.KnightMajor, MsgPerson.KnightMinor, MsgPerson.StrikerMajor, 
        MsgPerson.StrikerMinor, MsgPerson.GunnerMajor, MsgPerson.GunnerMinor, MsgPerson.Worker, 
        MsgPerson.Citizen, MsgPerson.Traveler, MsgPerson.Baby,
        MsgPerson.NPC, MsgPerson.PC, MsgPerson.Student, MsgPerson.Toddler,
        MsgPerson.Hero, MsgPerson.Dragoon, MsgPerson.DDParticipant, MsgPerson.DDKnight, MsgPerson.DDStriker, MsgPerson.DDGunner,
    };
    /// <summary>
    /// Pair tags need a second person and are checked against the other side; listSingles above
    /// holds tags about one person alone. Each MsgPerson member other than None and the two butler
    /// values appears in exactly one of these arrays, and every entry needs a public method named
    /// testMsgPerson followed by its name.
    /// </summary>
    static MsgPerson[] listPairs = new MsgPerson[] {
        MsgPerson.Elder, MsgPerson.Younger, MsgPerson.YoungerMale, MsgPerson.YoungerFemale,
        MsgPerson.Lover, MsgPerson.Mate, MsgPerson.BestFriend, MsgPerson.CloseFriendMale, 
        MsgPerson.CloseFriendFemale, MsgPerson.FriendMale, MsgPerson.FriendFemale, MsgPerson.Acquaintance, 
        MsgPerson.GrandFather, MsgPerson.GrandMother, MsgPerson.Father, MsgPerson.Mother, 
        MsgPerson.StepFather, MsgPerson.StepMother, MsgPerson.MyChild, MsgPerson.MyChildMajor,
        MsgPerson.MyChildMinor, MsgPerson.Son, MsgPerson.Daughter, MsgPerson.ElderSister, 
        MsgPerson.YoungerSister, MsgPerson.ElderBrother, MsgPerson.YoungerBrother, MsgPerson.RelationElder, 
        MsgPerson.ExecutiveAcquaintance, MsgPerson.Family,  MsgPerson.ElderFamily, MsgPerson.YoungerFamily, 
        MsgPerson.Sibling, MsgPerson.ElderSibling, MsgPerson.YoungerSibling, MsgPerson.Friend, 
        MsgPerson.Parents, MsgPerson.SonMinor, MsgPerson.SonMajor, 
        MsgPerson.DaughterMinor, MsgPerson.DaughterMajor, MsgPerson.CloseMaleMinor, MsgPerson.CloseFemaleMinor, 
        MsgPerson.FriendFemaleMinor, MsgPerson.FriendMaleMinor, MsgPerson.FamilyMinor, MsgPerson.FamilyBoyMinor,
        MsgPerson.FamilyGirlMinor, MsgPerson.Fiance,
    };

    /******************************************//**
     *  (4)人物チェック.
     *
     *  話者なら聞話者に対して、聞話者なら話者に対しての比較
     */
    bool testMsgPerson(MsgPerson mp, AnimalData me)
    {
        // None passes before any lookup, so entries without a person tag never go through
        // reflection.
        if (mp == MsgPerson.None) {
            /** 未指定はパス
             */
            return true;
        }
        /** 比較文字列生成
         */
        string predName = "testMsgPerson" + mp.ToString();
        /** 比較対象相手
         */
        AnimalData you;
        // The person being tested must be this instance's speaker or listener, and the other one
        // becomes you. When speaker and listener share an id, you ends up the same animal as me,
        // which later rules out pair tags.
        if (speaker.AnimalId == me.AnimalId) {
            /** 話者は聞話者
             */
            you = listener;
        } else if (listener.AnimalId == me.AnimalId) {
            /** 聞話者は話者
             */
            you = speaker;
        } else {
            /** 見つからず想定外
             */
            return false;
        }
        // Butler tags pass the steward data instead of a human and run before any human check; the
        // butler methods null-check it themselves.
        if (mp == MsgPerson.Butler1 || mp == MsgPerson.Butler2) {
            /** 執事判定
             */
            Type type = GetType();
            // Type.GetMethod with only a name finds public methods alone and throws if the name is
            // overloaded, so the test methods must stay public and uniquely named.
            MethodInfo method = type.GetMethod(predName);
            return (bool)method.Invoke(this, new object[]{me.GetSteward});
        }
        if (cachePairs == null) {
            /** 判定対象者名リスト
             */
            cachePairs = new List<MsgPerson>(listPairs);
        }
        // Pair tags apply only when me and you are different animals and both human; any pair tag
        // that fails these conditions ends at the final false.
        if (me.AnimalId != you.AnimalId && 
            cachePairs.FindIndex((p) => {
                return p == mp;
            }) >= 0) {
            /** 双方対象者ならペアチェック
             */
            if (me.IsHuman && you.IsHuman) {
                Type type = GetType();
                MethodInfo method = type.GetMethod(predName);
                // Arguments go in the order tested person, then other side, matching the me/you
                // parameters of every pair method.
                return (bool)method.Invoke(this, new object[]{me.GetHuman, you.GetHuman});
            }
        } else if (me.IsHuman) {
            /** 判定対象者が人間のみに効果あり
             */
            if (cacheSingles == null) {
                /** 判定対象者名リスト
                 */
                cacheSingles = new List<MsgPerson>(listSingles);
            }
            // Single tags only run for a human me; for a non-human everything except the butler
            // tags fails.
            if (cacheSingles.FindIndex((s) => {
                return s == mp;
            }) >= 0) {
                /** 1人ならシングルチェック
                 */
                Type type = GetType();
                MethodInfo method = type.GetMethod(predName);
                return (bool)method.Invoke(this, new object[]{me.GetHuman});
            }
        }
        return false;
    }

    /******************************************//**
     *  判定メソッド群.
     */
    /** 男性
     */
    public bool testMsgPersonMale(HumanData me)
    {
        return (me.IsAdult && me.IsMale);
    }
    /** 女性
     */
    public bool testMsgPersonFemale(HumanData me)
    {
        return (me.IsAdult && me.IsFemale);
    }
    /** 少年
     */
    public bool testMsgPersonBoy(HumanData me)
    {
        return (me.IsChild && me.IsMale);
    }
    /** 少女
     */
    public bool testMsgPersonGirl(HumanData me)
    {
        return (me.IsChild && me.IsFemale);
    }
    /** 大人
     */
    public bool testMsgPersonAdult(HumanData me)
    {
        return me.IsAdult;
    }
    /** 子供
     */
    public bool testMsgPersonChild(HumanData me)
    {
        return me.IsChild;
    }
    /** 目上
     */
    public bool testMsgPersonElder(HumanData me, HumanData you)
    {
        // Elder and Younger mirror each other: Elder asks whether you is elder than me, Younger
        // whether me is elder than you.
        return you.Profile.IsElder(me.Profile);
    }
    /** 目下
     */
    public bool testMsgPersonYounger(HumanData me, HumanData you)
    {
        return me.Profile.IsElder(you.Profile);
    }
    /** 目下男
     */
    public bool testMsgPersonYoungerMale(HumanData me, HumanData you)
    {
        return (me.IsMale && me.Profile.IsElder(you.Profile));
    }
    /** 目下女
     */
    public bool testMsgPersonYoungerFemale(HumanData me, HumanData you)
    {
        return (me.IsFemale && 
             me.Profile.IsElder(you.Profile));
    }
    /** 恋人
     */
    public bool testMsgPersonLover(HumanData me, HumanData you)
    {
        // Lover also counts a fiancé, so for an engaged pair both the Lover and Fiance tags pass.
        return (me.IsLover(you) || me.IsFiance(you));
    }
    /** 旦那・嫁
     */
    public bool testMsgPersonMate(HumanData me, HumanData you)
    {
        return me.IsHusband(you);
    }
    /** 無二の友人
     */
    public bool testMsgPersonBestFriend(HumanData me, HumanData you)
    {
        return me.IsBestFriend(you);
    }
    /** 親友男
     */
    public bool testMsgPersonCloseFriendMale(HumanData me, HumanData you)
    {
        return (me.IsMale && me.IsGoodFriend(you));
    }
    /** 親友女
     */
    public bool testMsgPersonCloseFriendFemale(HumanData me, HumanData you)
    {
        return (me.IsFemale && me.IsGoodFriend(you));
    }
    /** 友人男
     */
    public bool testMsgPersonFriendMale(HumanData me, HumanData you)
    {
        return (me.IsMale && me.IsFriend(you));
    }
    /** 友人女
     */
    public bool testMsgPersonFriendFemale(HumanData me, HumanData you)
    {
        return (me.IsFemale && me.IsFriend(you));
    }
    /** 知り合い
     */
    public bool testMsgPersonAcquaintance(HumanData me, HumanData you)
    {
        // Needs different home areas and that neither side lists the other at friend rank 2 or
        // above. For example, if me lists you at rank 1 and you does not list me at all, both
        // noListFriend calls return true and the tag passes.
        if (!AreaNameExt.IsEqual(me.HomeArea, you.HomeArea) && noListFriend(me, you) && noListFriend(you, me)) {
            return true;
        }
        return false;
    }
    /// <summary>
    /// 既に友達が親友か秘密か恋人か夫婦の場合false
    /// </summary>
    private bool noListFriend(HumanData me, HumanData you)
    {
        // A null person or a missing friend entry counts as not listed and returns true; only a
        // found entry with rank value 2 or higher returns false.
        if (me != null && you != null) {
            int friendIdx = me.FindFriendIndex(you.ManId);
            if (0 <= friendIdx) {
                FriendRank rank = me.ListFriends[friendIdx].Rank;
                if (2 <= (int)rank) {
                    /** 親友以上
                     */
                    return false;
                }
            }
        }
        return true;
    }
    /// <summary>
    /// スタッフから各キャラの血縁計算結果を取得
    /// </summary>
    BloodData.Relation getRelation(HumanData me)
    {
        if (me != null) {
            // The ManId is compared with the animal ids: a speaker gets you2me and a listener gets
            // me2you. Anyone else, or null, yields Unknown, so the equality-based relation tests
            // fail.
            if (me.ManId == speaker.AnimalId) {
                /** 話者なら聞話者から
                 */
                return you2me;
            }
            if (me.ManId == listener.AnimalId) {
                /** 聞話者なら話者から
                 */
                return me2you;
            }
        }
        return BloodData.Relation.Unknown;
    }
    /** 祖父
     */
    public bool testMsgPersonGrandFather(HumanData me, HumanData you)
    {
        return (getRelation(me) == BloodData.Relation.GrandFather);
    }
    /** 祖母
     */
    public bool testMsgPersonGrandMother(HumanData me, HumanData you)
    {
        return (getRelation(me) == BloodData.Relation.GrandMother);
    }
    /** 父親
    */
    public bool testMsgPersonFather(HumanData me, HumanData you)
    {
        return (getRelation(me) == BloodData.Relation.Father);
    }
    /** 母親
     */
    public bool testMsgPersonMother(HumanData me, HumanData you)
    {
        return (getRelation(me) == BloodData.Relation.Mother);
    }
    /** 義父
     */
    public bool testMsgPersonStepFather(HumanData me, HumanData you)
    {
        return (getRelation(me) == BloodData.Relation.FatherInLaw);
    }
    /** 義母
     */
    public bool testMsgPersonStepMother(HumanData me, HumanData you)
    {
        return (getRelation(me) == BloodData.Relation.MotherInLaw);
    }
    /** 子供
     */
    public bool testMsgPersonMyChild(HumanData me, HumanData you)
    {
        // Son, Daughter and the generic Child relation all count, so MyChildMajor and MyChildMinor
        // accept all three.
        switch (getRelation(me)) {
        case BloodData.Relation.Daughter:
        case BloodData.Relation.Son:
        case BloodData.Relation.Child:
            return true;
        }
        return false;
    }
    /** 子供大人
     */
    public bool testMsgPersonMyChildMajor(HumanData me, HumanData you)
    {
        return (me.IsAdult && testMsgPersonMyChild(me, you));
    }
    /** 子供子供
     */
    public bool testMsgPersonMyChildMinor(HumanData me, HumanData you)
    {
        return (me.IsChild && testMsgPersonMyChild(me, you));
    }
    /** 息子
     */
    public bool testMsgPersonSon(HumanData me, HumanData you)
    {
        return (getRelation(me) == BloodData.Relation.Son);
    }
    /** 娘
     */
    public bool testMsgPersonDaughter(HumanData me, HumanData you)
    {
        return (getRelation(me) == BloodData.Relation.Daughter);
    }
    /** 姉
     */
    public bool testMsgPersonElderSister(HumanData me, HumanData you)
    {
        return (getRelation(me) == BloodData.Relation.OldestSister);
    }
    /** 妹
     */
    public bool testMsgPersonYoungerSister(HumanData me, HumanData you)
    {
        return (getRelation(me) == BloodData.Relation.LittleSister);
    }
    /** 兄
     */
    public bool testMsgPersonElderBrother(HumanData me, HumanData you)
    {
        return (getRelation(me) == BloodData.Relation.OldestBrother);
    }
    /** 弟
     */
    public bool testMsgPersonYoungerBrother(HumanData me, HumanData you)
    {
        return (getRelation(me) == BloodData.Relation.LittleBrother);
    }
    /** 血縁かつ目上（血縁が目下だった場合は除外）
     */
    public bool testMsgPersonRelationElder(HumanData me, HumanData you)
    {
        // Besides you being elder, the relation's integer value must be 53 or less, so the result
        // depends on the declared order of BloodData.Relation members; reordering that enum
        // changes it.
        return (testMsgPersonElder(me, you) && ((int)getRelation(me) <= 53));
    }
    /** 元首
     */
    public bool testMsgPersonMonarch(HumanData me)
    {
        return (me.IsKing && WorldData.SaveData.KingData.IsCoronation);
    }
    /** 王子
     */
    public bool testMsgPersonPrince(HumanData me)
    {
        // Prince passes for a king not yet crowned or for the named successor, while Monarch needs
        // the coronation, so a king moves from one tag to the other when crowned.
        return ((me.IsKing && WorldData.SaveData.KingData.IsCoronation == false) || 
            WorldData.SaveData.KingData.SuccessorId == me.ManId);
    }
    /** 兵士大人
     */
    public bool testMsgPersonWarriorMajor(HumanData me)
    {
        // The Major warrior tags read the Is...Old flags while the Minor ones read the current
        // Company group, so the two families are computed from different data.
        return (me.IsKnightOld || me.IsStrikerOld || me.IsGunnerOld);
    }
    /** 兵士子供
     */
    public bool testMsgPersonWarriorMinor(HumanData me)
    {
        return (me.IsFighter || HumanData.Group.Gunner == me.Company);
    }
    /** 騎士大人
     */
    public bool testMsgPersonKnightMajor(HumanData me)
    {
        return (me.IsKnightOld);
    }
    /** 騎士子供
     */
    public bool testMsgPersonKnightMinor(HumanData me)
    {
        return (HumanData.Group.Knight == me.Company);
    }
    /** 戦士大人
     */
    public bool testMsgPersonStrikerMajor(HumanData me)
    {
        return (me.IsStrikerOld);
    }
    /** 戦士子供
     */
    public bool testMsgPersonStrikerMinor(HumanData me)
    {
        return (HumanData.Group.Striker == me.Company);
    }
    /** 射手大人
     */
    public bool testMsgPersonGunnerMajor(HumanData me)
    {
        return (me.IsGunnerOld);
    }
    /** 射手子供
     */
    public bool testMsgPersonGunnerMinor(HumanData me)
    {
        return (HumanData.Group.Gunner == me.Company);
    }
    /** 農家
     */
    public bool testMsgPersonWorker(HumanData me)
    {
        return (HumanData.Group.Farmer == me.Company);
    }
    /** 町人
     */
    public bool testMsgPersonCitizen(HumanData me)
    {
        // Any adult who is not a traveler is a citizen, so adult travelers pass Traveler but not
        // Citizen.
        return (me.IsAdult && !me.IsTraveler);
    }
    /** 旅人
     */
    public bool testMsgPersonTraveler(HumanData me)
    {
        return (me.IsTraveler);
    }
    /** 執事酒場
     */
    public bool testMsgPersonButler1(StewardData me)
    {
        // Returns false when the animal has no steward data.
        return (me != null && StewardData.Group.Tavern == me.Company);
    }
    /** 執事図書室
     */
    public bool testMsgPersonButler2(StewardData me)
    {
        return (me != null && StewardData.Group.Library == me.Company);
    }
    /** 赤ん坊
     */
    public bool testMsgPersonBaby(HumanData me)
    {
        return (me.IsBaby);
    }
    /** 知り合い
     */
    public bool testMsgPersonExecutiveAcquaintance(HumanData me, HumanData you)
    {
        // Only adults in one of these six groups qualify, and then the ordinary Acquaintance rules
        // decide.
        if (me.IsAdult) {
            switch (me.Company) {
            case HumanData.Group.Royal:
            case HumanData.Group.Temple:
            case HumanData.Group.Knight:
            case HumanData.Group.Striker:
            case HumanData.Group.Gunner:
            case HumanData.Group.Farmer:
            {
                return testMsgPersonAcquaintance(me, you);
            }
            }
        }
        return false;
    }
    /** 血縁関係
     */
    public bool testMsgPersonFamily(HumanData me, HumanData you)
    {
        // BloodData.TestSpeakFamily receives you first and me second, the reverse of this method's
        // parameters; ElderFamily, YoungerFamily and Friend use the same order.
        return BloodData.TestSpeakFamily(you, me);
    }
    /** 血縁かつ目上（血縁が目下だった場合は除外）
     */
    public bool testMsgPersonElderFamily(HumanData me, HumanData you)
    {
        return (you.Profile.IsElder(me.Profile) && BloodData.TestSpeakFamily(you, me));
    }
    /** 血縁かつ目下（血縁が目上だった場合は除外）
     */
    public bool testMsgPersonYoungerFamily(HumanData me, HumanData you)
    {
        return (me.Profile.IsElder(you.Profile) && BloodData.TestSpeakFamily(you, me));
    }
    /** 兄弟関係
     */
    public bool testMsgPersonSibling(HumanData me, HumanData you)
    {
        // Only you's Brothers list is searched for me's id, so the result depends on that list
        // alone.
        List<uint> brothers = you.Profile.Brothers;
        if (brothers != null && 0 < brothers.Count && brothers.FindIndex((b) => { return b == me.ManId; }) >= 0) {
            return true;
        }
        return false;
    }
    /** 兄弟かつ目上（兄弟が目下だった場合は除外）
     */
    public bool testMsgPersonElderSibling(HumanData me, HumanData you)
    {
        if (testMsgPersonSibling(me, you) && you.Profile.IsElder(me.Profile)) {
            return true;
        }
        return false;
    }
    /** 兄弟かつ目下（兄弟が目上だった場合は除外）
     */
    public bool testMsgPersonYoungerSibling(HumanData me, HumanData you)
    {
        if (testMsgPersonSibling(me, you) && me.Profile.IsElder(you.Profile)) {
            return true;
        }
        return false;
    }
    /** 友人関係
     */
    public bool testMsgPersonFriend(HumanData me, HumanData you)
    {
        // Excludes blood relatives and husbands, and needs a friend entry for you on me's list
        // with rank value 3 or higher.
        if (BloodData.TestSpeakFamily(you, me) == false) {
            int friendIdx = me.FindFriendIndex(you.ManId);
            if (0 <= friendIdx) {
                FriendRank rank = me.ListFriends[friendIdx].Rank;
                if (3 <= (int)rank && rank != FriendRank.Husband) {
                    /** 血縁じゃない・友人以上で旦那じゃない
                     */
                    return true;
                }
            }
        }
        return false;
    }
    /** 親族関係
     *  (you:父母だった場合にmeを含む)
     */
    public bool testMsgPersonParents(HumanData me, HumanData you)
    {
        // Passes when me is one of you's parents, that is when you's Parents list holds me's id.
        List<uint> parents = you.Profile.Parents;
        if (parents != null && 0 < parents.Count && parents.FindIndex((p) => { return p == me.ManId; }) >= 0) {
            return true;
        }
        return false;
    }
    /** NPC
     */
    public bool testMsgPersonNPC(HumanData me)
    {
        return (!me.IsPlayer);
    }
    /** PC
    */
    public bool testMsgPersonPC(HumanData me)
    {
        return (me.IsPlayer);
    }
    /** 学生
     */
    public bool testMsgPersonStudent(HumanData me)
    {
        return (me.IsStudent);
    }
    /** 幼児
     */
    public bool testMsgPersonToddler(HumanData me)
    {
        return (me.IsToddler);
    }
    /** 息子（子供）
     */
    public bool testMsgPersonSonMinor(HumanData me, HumanData you)
    {
        // The Minor variants test !IsAdult, unlike MyChildMinor which tests IsChild, so they can
        // accept people for whom IsChild is false.
        return (!me.IsAdult && testMsgPersonSon(me, you));
    }
    /** 息子（大人）
     */
    public bool testMsgPersonSonMajor(HumanData me, HumanData you)
    {
        return (me.IsAdult && testMsgPersonSon(me, you));
    }
    /** 娘（子供）
     */
    public bool testMsgPersonDaughterMinor(HumanData me, HumanData you)
    {
        return (!me.IsAdult && testMsgPersonDaughter(me, you));
    }
    /** 娘（大人）
     */
    public bool testMsgPersonDaughterMajor(HumanData me, HumanData you)
    {
        return (me.IsAdult && testMsgPersonDaughter(me, you));
    }
    /** 親友男
     */
    public bool testMsgPersonCloseMaleMinor(HumanData me, HumanData you)
    {
        return (!me.IsAdult && testMsgPersonCloseFriendMale(me, you));
    }
    /** 親友女
     */
    public bool testMsgPersonCloseFemaleMinor(HumanData me, HumanData you)
    {
        return (!me.IsAdult && testMsgPersonCloseFriendFemale(me, you));
    }
    /** 友人女
     */
    public bool testMsgPersonFriendFemaleMinor(HumanData me, HumanData you)
    {
        return (!me.IsAdult && testMsgPersonFriendFemale(me, you));
    }
    /** 友人男
     */
    public bool testMsgPersonFriendMaleMinor(HumanData me, HumanData you)
    {
        return (!me.IsAdult && testMsgPersonFriendMale(me, you));
    }
    /** 血縁関係
     */
    public bool testMsgPersonFamilyMinor(HumanData me, HumanData you)
    {
        return (!me.IsAdult && testMsgPersonFamily(me, you));
    }
    /** 血縁関係
     */
    public bool testMsgPersonFamilyBoyMinor(HumanData me, HumanData you)
    {
        return (!me.IsAdult && me.IsMale && testMsgPersonFamily(me, you));
    }
    /** 血縁関係
     */
    public bool testMsgPersonFamilyGirlMinor(HumanData me, HumanData you)
    {
        return (!me.IsAdult && me.IsFemale && testMsgPersonFamily(me, you));
    }
    /** 婚約者夫婦
     */
    public bool testMsgPersonFiance(HumanData me, HumanData you)
    {
        return me.IsFiance(you);
    }
    /** 優勝者
     */
    public bool testMsgPersonHero(HumanData me)
    {
        // DDCup and its winner are null-checked here; Dragoon reads DDCup only after this test has
        // passed.
        if (me != null && WorldData.Companys.DDCup != null) {
            HumanData hero = WorldData.Companys.DDCup.TournamentWinner;
            if (hero != null && me.ManId == hero.ManId) {
                return true;
            }
        }
        return false;
    }
    /** 竜殺し
     */
    public bool testMsgPersonDragoon(HumanData me)
    {
        if (testMsgPersonHero(me) && WorldData.Companys.DDCup.IsDragonSlayer) {
            return true;
        }
        return false;
    }
    /** 鮮剣決戦参加者
     */
    public bool testMsgPersonDDParticipant(HumanData me)
    {
        // Entry is only considered in a DD cup year; in other years every DD tag fails.
        if (me != null && WorldData.SaveData.Today.IsDDCupYear && WorldData.Companys.DDCup.IsEntry(me)) {
            return true;
        }
        return false;
    }
    /** 鮮剣決戦参加者（剣士）
     */
    public bool testMsgPersonDDKnight(HumanData me)
    {
        return (me != null && me.IsKnight && testMsgPersonDDParticipant(me));
    }
    /** 鮮剣決戦参加者（戦士）
     */
    public bool testMsgPersonDDStriker(HumanData me)
    {
        return (me != null && me.IsStriker && testMsgPersonDDParticipant(me));
    }
    /** 鮮剣決戦参加者（射手）
     */
    public bool testMsgPersonDDGunner(HumanData me)
    {
        return (me != null && me.IsGunner && testMsgPersonDDParticipant(me));
    }

    /******************************************//**
     *  (5)性格チェック.
     */
    bool testMsgCharacter(MsgCharacter mc, AnimalData who)
    {
        // Humans only: the property name is Is plus the tag name, so Gentle3 reads IsGentle3 from
        // who's runtime type. Each MsgCharacter member except None needs such a bool property.
        if (mc == MsgCharacter.None)  {
            /** 指定なし
             */
            return true;  /** パス */
        }
        if (who.IsHuman) {
            Type type = who.GetType();
            PropertyInfo property = type.GetProperty("Is" + mc.ToString());
            bool result = (bool)property.GetValue(who, null);
            return result;
        }
        return false;
    }

    /******************************************//**
     *  指定条件.
     */
    public bool TestCondition(MasterMessage msg)
    {
        /** キーワード発見
         */
        if (msg != null && 
            testMsgHour(msg.Hour) && 
            testMsgWeather(msg.Weather) && 
            testMsgSeason(msg.Season, speaker.GetHuman, listener.GetHuman) &&
            testMsgPerson(msg.Speaker, speaker) && 
            testMsgPerson(msg.Listener, listener) && 
            testMsgCharacter(msg.Character, speaker) && 
            testMsgCharacter(msg.YouCharacter, listener))
        {
            /** 変換実施
             */
            return true;
        }
        // A null entry or any failed check rejects it; the && chain stops at the first failure,
        // with the reflection-based person and character tests last.
        return false;
    }

    /******************************************//**
     *  変換.
     */
    static string headKey {
        get { return "$("; }
    }
    static string footKey {
        get { return ")$"; }
    }
    /// <summary>
    /// Returns the text between the first "$(" and the first ")$" after it, or null when there is
    /// none or it is empty. Example: for "A$(greet)$B" start is 1 and end is 8, start moves to 3,
    /// and Substring(3, 5) yields greet.
    /// </summary>
    static string getKeyword(string msg)
    {
        if (string.IsNullOrEmpty(msg) == false) {
            int start = msg.IndexOf(headKey);
            if (0 <= start) {
                // The search for the closing marker starts at the opening marker, before start is
                // advanced, so for "$()$" end is 2, equal to the advanced start, and the empty key
                // is rejected.
                int end = msg.IndexOf(footKey, start);
                start += headKey.Length;
                if (end > start) {
                    return msg.Substring(start, end - start);
                }
            }
        }
        return null;
    }
    /// <summary>
    /// Replaces each "$(key)$" token with the Message, or MotionName, of the entry
    /// Master.FindMatchMessage returns for that key and this pair, looping until no token or no
    /// match remains.
    /// </summary>
    public static string Convert(string msg, AnimalData spk, AnimalData lsn, bool isMotion, bool isFace)
    {
        // Text without "$(" is returned unchanged and no instance is built.
        if (msg != null && 0 <= msg.IndexOf(headKey)) {
            ConvertMessage conv = new ConvertMessage(spk, lsn);
            if (conv != null) {
                string command;
                // Each pass resolves the leftmost token; Replace swaps every copy of it, so
                // repeated tokens share one lookup. Text inserted by a replacement is scanned
                // again in later passes.
                while ((command = getKeyword(msg)) != null) {
                    /** キーワード発見
                     */
                    MasterMessage data = Master.FindMatchMessage(command, conv);
                    // When no entry matches, the loop stops, and this token and all later ones
                    // stay in the text.
                    if (data != null) {
                        /** 変換実施
                         */
                        string replace;
                        // isMotion takes precedence over isFace. In face mode the first matched
                        // token's face number is returned alone, dropping the surrounding text.
                        if (isMotion) {
                            replace = data.MotionName;
                        } else if (isFace) {
                            return data.FaceNumber.ToString();
                        } else {
                            replace = data.Message;
                        }
                        /** 変換
                         */
                        msg = msg.Replace(headKey + command + footKey, replace);
                    } else {
                        /** 置き換え対象なし
                         */
                        break;
                    }
                }
            }
        }
        return msg;
    }

    /******************************************//**
     *  性格指定.
     */
    public enum MsgCharacter : int
    {
        /// <summary>
        /// Names matter: testMsgCharacter reads a property named Is plus the member name, so
        /// renaming a member needs a matching property.
        /// </summary>
        None = 0,
        Gentle3 = 1,
        Gentle2 = 2,
        Gentle1 = 3,
        Gentle0 = 4,
        GentlePos = 5,
        GentleNeg = 6,
        Positive3 = 7,
        Positive2 = 8,
        Positive1 = 9,
        Positive0 = 10,
        Diligent3 = 11,
        Diligent2 = 12,
        Diligent1 = 13,
        Diligent0 = 14,
    }

    /******************************************//**
     *  時間帯指定.
     */
    public enum MsgHour : int
    {
        /// <summary>
        /// Morning, Afternoon, Evening and Night are matched by name against GameDate.Hour; Day and
        /// the two combined values have their own cases.
        /// </summary>
        None = 0,
        Day = 1,
        Morning = 2,
        Afternoon = 3,
        Evening = 4,
        Night = 5,
        MorningAndAfternoon = 6,
        EveningAndNight = 7,
    }

    /******************************************//**
     *  人物指定.
     */
    public enum MsgPerson : int
    {
        /// <summary>
        /// Member names are joined to testMsgPerson to find the check method, and each member
        /// besides None and the butlers must be in listSingles or listPairs to be tested at all.
        /// </summary>
        None = 0,
        Male = 1,
        Female = 2,
        Boy = 3,
        Girl = 4,
        Adult = 5,
        Child = 6,
        Elder = 7,
        Younger = 8,
        YoungerMale = 9,
        YoungerFemale = 10,
        Lover = 11,
        Mate = 12,
        BestFriend = 13,
        CloseFriendMale = 14,
        CloseFriendFemale = 15,
        FriendMale = 16,
        FriendFemale = 17,
        Acquaintance = 18,
        GrandFather = 19,
        GrandMother = 20,
        Father = 21,
        Mother = 22,
        StepFather = 23,
        StepMother = 24,
        MyChild = 25,
        MyChildMajor = 26,
        MyChildMinor = 27,
        Son = 28,
        Daughter = 29,
        ElderSister = 30,
        YoungerSister = 31,
        ElderBrother = 32,
        YoungerBrother = 33,
        RelationElder = 34,
        Monarch = 35,
        Prince = 36,
        WarriorMajor = 37,
        WarriorMinor = 38,
        KnightMajor = 39,
        KnightMinor = 40,
        StrikerMajor = 41,
        StrikerMinor = 42,
        GunnerMajor = 43,
        GunnerMinor = 44,
        Worker = 45,
        Citizen = 46,
        Traveler = 47,
        Butler1 = 48,
        Butler2 = 49,
        Baby = 50,
        ExecutiveAcquaintance = 51,
        Family = 52,
        ElderFamily = 53,
        YoungerFamily = 54,
        Sibling = 55,
        ElderSibling = 56,
        YoungerSibling = 57,
        Friend = 58,
        Parents = 59,
        NPC = 60,
        PC = 61,
        Student = 62,
        Toddler = 63,
        SonMinor = 64,
        SonMajor = 65,
        DaughterMinor = 66,
        DaughterMajor = 67,
        CloseMaleMinor = 68,
        CloseFemaleMinor = 69,
        FriendFemaleMinor = 70,
        FriendMaleMinor = 71,
        FamilyMinor = 72,
        FamilyBoyMinor = 73,
        FamilyGirlMinor = 74,
        Fiance = 75,
        Hero = 76,
        Dragoon = 77,
        DDParticipant = 78,
        DDKnight = 79,
        DDStriker = 80,
        DDGunner = 81,
    }

    /******************************************//**
     *  季節指定.
     */
    public enum MsgSeason : int
    {
        /// <summary>
        /// Values without a case in testMsgSeason, Spring through WhiteNight, are matched by name
        /// against the two season fields.
        /// </summary>
        None = 0,
        NewYearsDay = 1,
        Spring = 2,
        Summer = 3,
        Autumn = 4,
        Winter = 5,
        EclipseDay = 6,
        WhiteNight = 7,
        HarvestDay = 8,
        BeforeStar = 9,
        Wheat5 = 10,
        Festival7 = 11,
        Festival8 = 12,
        Fruit22 = 13,
        Last30 = 14,
        NotHoliday = 15,
        Holiday = 16,
        ActiveEvent = 17,
        Day2 = 18,
        Day3 = 19,
        Day4 = 20,
        Day9 = 21,
        Day18 = 22,
        Day24 = 23,
        Day25 = 24,
        Day29 = 25,
        MatchDay = 26,
        NotMatchDay = 27,
        SpeakerBD = 28,
        ListenerBD = 29,
        WeddingAnniv = 30,
        RichHarvest = 31,
        CheapHarvest = 32,
        WhiteNightDragoon = 33,
    }

    /******************************************//**
     *  天候指定.
     */
    public enum MsgWeather : int
    {
        /// <summary>
        /// Rain, Snow and Fog have no case and pass only by name equality with
        /// WeatherData.WeatherType; Fine and Cloudy are mapped to Clear and Mist first.
        /// </summary>
        None = 0,
        Fine = 1,
        Cloudy = 2,
        Rain = 3,
        Snow = 4,
        Fog = 5,
    }
}
