/*
 * Decides whether a talk entry may be used between a speaker (spk) and a listener (lsn), mostly
 * through static predicates that take both AnimalData and return bool, plus a few private helpers
 * taking HumanData or nothing. Most predicates read the HumanData behind each side through
 * GetHuman and return false when a required side is not human, so a null check is usually the
 * first step. Many "You" predicates reuse the matching "Me" predicate by swapping the two
 * arguments, and many "Not" predicates negate a sibling, so editing the base predicate changes its
 * mirrored and negated forms as well. Time checks read the shared WorldData.SaveData.Today clock
 * and company checks read WorldData.Companys, so a result depends on global game state at call
 * time, not only on the two arguments.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 会話条件の命令
/// </summary>
public partial class TalkCondition {

    /// <summary>
    /// True only for a human speaker whose Money is at least GoldTraining; a sum exactly equal to
    /// GoldTraining counts as enough. The listener is ignored and a non-human speaker gives false.
    /// </summary>
    private static bool chkGoldOver300(AnimalData spk, AnimalData lsn) {
        if(spk.IsHuman) {
            HumanData you = spk.GetHuman;
            return you.Money < GoldTraining ? false : true;
        }

        return false;
    }

    /// <summary>
    /// Mirror of chkGoldOver300 for human speakers (Money below GoldTraining), but a non-human
    /// speaker also gives false here, so the two are not exact negations of each other.
    /// </summary>
    private static bool chkGolcLow300(AnimalData spk, AnimalData lsn) {
        if(spk.IsHuman) {
            HumanData you = spk.GetHuman;
            return you.Money >= GoldTraining ? false : true;
        }

        return false;
    }

    /// <summary>
    /// Reads only the speaker's arrival flag; the listener is not consulted, and AnimalData is read
    /// directly, so non-human speakers are evaluated too.
    /// </summary>
    private static bool chkArrivedArena1(AnimalData spk, AnimalData lsn) {
        return spk.IsArrivedArena1;
    }

    private static bool chkArrivedArena3(AnimalData spk, AnimalData lsn) {
        return spk.IsArrivedArena3;
    }

    /// <summary>
    /// １人目のお見合いしたいの条件
    /// </summary>
    private static bool chkIntroduce1st(AnimalData spk, AnimalData lsn) {
        // Here the listener is the candidate (man) and the speaker is the introducer (you). The
        // candidate must be an adult, single, with no lover of any kind, and must sit in the
        // speaker's introduce slot 0; the speaker also needs a friend list.
        HumanData man = lsn.GetHuman;
        HumanData you = spk.GetHuman;
        if(man != null && you != null && spk.ListFriends != null &&
            man.IsAdult && man.IsSingle && man.GetAllLover == null && you.GetIntroduceIndex(man, 0) != null) {
            // 全恋人反映無しで仲介できる予定の人？
            if(man.ListFriends != null) {
                // A candidate who already has an introduction found through FindIntroduce is
                // refused, even when every other requirement holds.
                FriendInfo f = man.FindIntroduce();
                if(f.IsExist) {
                    return false;
                }
            }
            // 友好度あるか探す
            FriendInfo friend = spk.FindFriend(man.ManId);
            // Last requirement: the speaker must hold a friend record for the candidate; without
            // one the result falls through to false.
            if(friend.IsExist) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 紹介者がその人の事を良く知ってるかによる条件
    /// </summary>
    private static bool chkIntroduce2nd(AnimalData spk, AnimalData lsn) {
        // Roles are the reverse of chkIntroduce1st: the speaker's own friend record about the
        // listener is consulted. The result is that record's IsIntroduce flag, and a missing
        // record or a non-human side gives false.
        HumanData man = spk.GetHuman;
        HumanData you = lsn.GetHuman;
        if(man != null && you != null) {
            // 自分がyouのことを知っているかどうか
            FriendInfo info = man.FindFriend(you.ManId);
            if(info.IsExist) {
                // 知っているなら、紹介候補の恋人候補かどうかによる
                return info.IsIntroduce;
            }
        }
        return false;
    }

    /// <summary>
    /// 旅人ではない大人
    /// </summary>
	private static bool chkYouPeople(AnimalData spk, AnimalData lsn) {
        HumanData you = lsn.GetHuman;
        // Requires a human listener who is adult and not a traveler; a non-human listener fails.
        return you != null && you.IsAdult && !you.IsTraveler;
    }

    /// <summary>
    /// 相手が人間
    /// </summary>
    private static bool chkYouHuman(AnimalData spk, AnimalData lsn) {
        HumanData you = lsn.GetHuman;
        return you != null;
    }

    /// <summary>
    /// 相手が赤ちゃんではない
    /// </summary>
    private static bool chkYouNotBaby(AnimalData spk, AnimalData lsn) {
        HumanData you = lsn.GetHuman;
        return you != null && you.IsBaby == false;
    }

    /// <summary>
    /// 午前か午後か？
    /// </summary>
	private static bool chkTimeMorningA(AnimalData spk, AnimalData lsn) {
        // Morning and Afternoon pass; every other hour value falls out of the switch and gives
        // false.
        switch(WorldData.SaveData.Today.ValueHour) {
        case GameDate.Hour.Morning:
        case GameDate.Hour.Afternoon:
            return true;
        }
        return false;
    }

    /// <summary>
    /// 二等親以上の親族でない
    /// </summary>
    private static bool chkYouNotNearBlood3(AnimalData spk, AnimalData lsn) {
        // Blocks close relatives. Any relation from the start of the enum up to GrandSon
        // fails, while Unknown or anything farther passes. This relies on BloodData.Relation being
        // ordered from closest to farthest, so reordering that enum changes the result.
        HumanData m = spk.GetHuman;
        HumanData y = lsn.GetHuman;
        // If either side is not human the relation lookup is skipped and the result is true,
        // unlike most checks here, which fail on non-humans.
        if(m != null && y != null) {
            BloodData.Relation rel = BloodData.GetRelation(m.Profile, y.Profile);
            if(rel != BloodData.Relation.Unknown && rel <= BloodData.Relation.GrandSon) {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// 親族
    /// </summary>
	private static bool isFamily(HumanData me, HumanData you) {
        // "Family" is decided only by both having an equal HomeArea via AreaNameExt.IsEqual, so
        // anyone sharing a home counts and blood relation is not consulted. A null on either side
        // gives false.
        if(me != null && you != null && AreaNameExt.IsEqual(me.HomeArea, you.HomeArea)) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 大親友以上の知り合いか？
    /// </summary>
	private static bool chkYouBestFriendFam(AnimalData spk, AnimalData lsn) {
        HumanData me = spk.GetHuman;
        HumanData you = lsn.GetHuman;
        if(me != null && you != null) {
            // Family short-circuits the friendship test. Only the speaker's view of the listener
            // is checked, so the relation need not be mutual.
            if(isFamily(me, you) || me.IsBestFriend(you)) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 親友以上の知り合いか？
    /// </summary>
	private static bool chkYouGoodFriendFam(AnimalData spk, AnimalData lsn) {
        HumanData me = spk.GetHuman;
        HumanData you = lsn.GetHuman;
        if(me != null && you != null) {
            // Same shape as chkYouBestFriendFam, but passes the GoodFriend rank to TestOverFriend;
            // chkYouFriendFam below differs only in passing Friends.
            if(isFamily(me, you) || me.TestOverFriend(you, FriendRank.GoodFriend)) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 友人以上の知り合いか？
    /// </summary>
	private static bool chkYouFriendFam(AnimalData spk, AnimalData lsn) {
        HumanData me = spk.GetHuman;
        HumanData you = lsn.GetHuman;
        if(me != null && you != null) {
            if(isFamily(me, you) || me.TestOverFriend(you, FriendRank.Friends)) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 探空の仲間か？
    /// </summary>
	private static bool chkYouDungeonMate(AnimalData spk, AnimalData lsn) {
        HumanData me = spk.GetHuman;
        HumanData you = lsn.GetHuman;
        if(me != null && you != null) {
            // 赤ちゃんでは無理
            if(me.IsBaby || me.IsFetus || you.IsBaby || you.IsFetus || (me.IsChild && !me.IsStudent) || (you.IsChild && !you.IsStudent)) {
                return false;
            }
            // 親族
            if(isFamily(me, you)) {
                return true;
            }
            // 大親友
            if(chkYouGoodFriendRel3(spk, lsn)) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// プレゼントにおすすめの品を見付けた人か？
    /// </summary>
    private static bool chkOkEquipYouHandMe(AnimalData spk, AnimalData lsn) {
        // The human named "you" here is the speaker, and the item tested is the one in the
        // speaker's hand.
        HumanData you = spk.GetHuman;
        if(you != null) {
            ItemData my = you.HandItem;
            if(my.IsExist) {
                MasterItem.Flags animalFlag = MasterItem.Flags.None;
                if(lsn.IsHuman) {
                    HumanData man = lsn.GetHuman;
                    // タイプが合っていない
                    switch(my.Item.Type) {
                    case ItemType.Accessory:
                    case ItemType.Costume:
                        if(my.Item.TestDisableSex(man.Sex)) {
                            return false;
                        }
                        break;
                    }
                    // The first matching stage wins in the order adult, baby, child; a human who
                    // is none of these leaves the flag at None and the check fails.
                    if(man.IsAdult) {
                        animalFlag = MasterItem.Flags.Adult;
                    } else if(man.IsBaby) {
                        animalFlag = MasterItem.Flags.Baby;
                    } else if(man.IsChild) {
                        animalFlag = MasterItem.Flags.Child;
                    }
                } else if(lsn.IsImu) {
                    animalFlag = MasterItem.Flags.Imu;
                }
                // Example: an adult listener and a held costume that is not disabled for their sex
                // sets the flag to Adult, and the result is true only if the item carries the
                // Adult flag.
                if(animalFlag != MasterItem.Flags.None) {
                    if(my.Item.TestFlag(animalFlag)) {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// お年寄りから言う命令です
    /// </summary>
    private static bool chkSpeakOverOldman(AnimalData spk, AnimalData lsn) {
        HumanData you = spk.GetHuman;
        // True only for a human speaker who is old; chkListenOverOldman applies the same test to
        // the listener.
        if(you != null && you.IsOld) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// お年寄り位置から言われる条件
    /// </summary>
    private static bool chkListenOverOldman(AnimalData spk, AnimalData lsn) {
        HumanData you = lsn.GetHuman;
        if(you != null && you.IsOld) {
            return true;
        }
        return false;
    }

	/// <summary>
	/// 大人から言う命令
	/// </summary>
	private static bool chkSpeakAdult(AnimalData spk, AnimalData lsn) {
		HumanData you = spk.GetHuman;
        // Tests Profile.IsPrime, a different property from the IsAdult used by other checks in
        // this class, so the two tests need not agree.
        if(you != null && you.Profile.IsPrime) {
            return true;
        }
        return false;
    }

	/// <summary>
	/// 大人から言われる条件
	/// </summary>
	private static bool chkListenAdult(AnimalData spk, AnimalData lsn) {
	    HumanData you = lsn.GetHuman;
        if(you != null && you.Profile.IsPrime) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 親族同士の関係
    /// </summary>
    private static bool chkFamily(AnimalData spk, AnimalData lsn) {
        // GetHuman results go straight to isFamily, which returns false when either is null, so a
        // non-human on either side fails.
        return isFamily(spk.GetHuman, lsn.GetHuman);
    }

    /// <summary>
    /// 傭兵団関係　語る側が団長関係
    /// </summary>
	private static bool chkSpeakStrikerMaster(AnimalData spk, AnimalData lsn) {
        HumanData you = spk.GetHuman;
        // The result comes entirely from the Strikers company's IsLeader for the speaker's
        // HumanData; chkListenStrikerMaster asks the same of the listener.
        return WorldData.Companys.Strikers.IsLeader(you);
    }

	/// <summary>
	/// 傭兵団関係　語られる側が団長関係
	/// </summary>
	private static bool chkListenStrikerMaster(AnimalData spk, AnimalData lsn) {
		HumanData you = lsn.GetHuman;
        return WorldData.Companys.Strikers.IsLeader(you);
    }

	/// <summary>
	/// 傭兵団関係　語る側が跡継ぎ
	/// </summary>
	private static bool chkSpeakStrikerSlave(AnimalData spk, AnimalData lsn) {
        HumanData you = spk.GetHuman;
        // Same pattern using IsSuccessor, for the speaker here and for the listener in
        // chkListenStrikerSlave.
        return WorldData.Companys.Strikers.IsSuccessor(you);
    }

	/// <summary>
	/// 傭兵団関係　語られる側が跡継ぎ
	/// </summary>
	private static bool chkListenStrikerSlave(AnimalData spk, AnimalData lsn) {
		HumanData you = lsn.GetHuman;
        return WorldData.Companys.Strikers.IsSuccessor(you);
    }

	/// <summary>
	/// 炭鉱イベント用判定
	/// </summary>
	private static bool chkListenDiligencePos(AnimalData spk, AnimalData lsn) {
		HumanData you = lsn.GetHuman;
        // Both mining-event checks need a human listener; a listener with neither IsDiligentPos
        // nor IsDiligentNeg fails both.
        return you != null && you.IsDiligentPos;
    }

	/// <summary>
	/// 炭鉱イベント用判定
	/// </summary>
	private static bool chkListenDiligenceNeg(AnimalData spk, AnimalData lsn) {
		HumanData you = lsn.GetHuman;
        return you != null && you.IsDiligentNeg;
    }

    /// <summary>
    /// 一緒に探空する予定がない
    /// </summary>
	private static bool chkSpkEmptyDungeon(AnimalData spk, AnimalData lsn) {
		HumanData me = spk.GetHuman;
        // True only for a human speaker whose TogetherDungeon is unknown; a non-human speaker
        // gives false.
        if(me != null && me.TogetherDungeon.IsUnknown()) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 会話の主が会話者の紹介タイプ
    /// </summary>
    private static bool testIntroduceIndex(HumanData me, HumanData you, int index) {
        // index selects the introduce slot; chkIntroduce1 to chkIntroduce3 pass 0, 1 and 2. Any
        // non-null entry in that slot passes.
        if(me != null && you != null && me.GetIntroduceIndex(you, index) != null) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 会話の主が会話者の紹介１人目
    /// </summary>
    private static bool chkIntroduce1(AnimalData spk, AnimalData lsn) {
        return testIntroduceIndex(spk.GetHuman, lsn.GetHuman, 0);
    }

    /// <summary>
    /// 会話の主が会話者の紹介２人目
    /// </summary>
    private static bool chkIntroduce2(AnimalData spk, AnimalData lsn) {
        return testIntroduceIndex(spk.GetHuman, lsn.GetHuman, 1);
    }

    /// <summary>
    /// 会話の主が会話者の紹介３人目
    /// </summary>
    private static bool chkIntroduce3(AnimalData spk, AnimalData lsn) {
        return testIntroduceIndex(spk.GetHuman, lsn.GetHuman, 2);
    }

    private static bool testDateType(HumanData man, HumanData.DateType type) {
        // Compares the given human's NowDateType with the requested type; a null human gives
        // false.
        if(man != null && type == man.NowDateType) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// コロッセオ演目１組目
    /// </summary>
    private static bool chkPairOption12(AnimalData spk, AnimalData lsn) {
        return testDateType(spk.GetHuman, HumanData.DateType.Arena1);
    }

    /// <summary>
    /// コロッセオ演目１組目以外
    /// </summary>
    private static bool chkNotPairOption12(AnimalData spk, AnimalData lsn) {
        // Because testDateType returns false for a null human, every "Not" date check returns true
        // for a non-human speaker. Example: a non-human speaker gives testDateType false, so this
        // returns true.
        return !testDateType(spk.GetHuman, HumanData.DateType.Arena1);
    }

    /// <summary>
    /// コロッセオ演目３組目
    /// </summary>
    private static bool chkPairOption13(AnimalData spk, AnimalData lsn) {
        return testDateType(spk.GetHuman, HumanData.DateType.Arena3);
    }

    /// <summary>
    /// コロッセオ演目３組目以外
    /// </summary>
    private static bool chkNotPairOption13(AnimalData spk, AnimalData lsn) {
        return !testDateType(spk.GetHuman, HumanData.DateType.Arena3);
    }

    /// <summary>
    /// 傭兵団長継承デート
    /// </summary>
    private static bool chkPairOption15(AnimalData spk, AnimalData lsn) {
        return testDateType(spk.GetHuman, HumanData.DateType.InheritStriker);
    }

    /// <summary>
    /// 傭兵団長継承デート以外
    /// </summary>
    private static bool chkNotPairOption15(AnimalData spk, AnimalData lsn) {
        return !testDateType(spk.GetHuman, HumanData.DateType.InheritStriker);
    }

    /// <summary>
    /// 酒場
    /// </summary>
    private static bool chkPlaceBar(AnimalData spk, AnimalData lsn) {
        // Place checks read the speaker's arrival flags on AnimalData; the listener is ignored.
        return spk.IsArrivedTavern;
    }

    /// <summary>
    /// 幸運の塔
    /// </summary>
    private static bool chkPlaceLuckTower(AnimalData spk, AnimalData lsn) {
        return spk.IsArrivedToweroffortune;
    }

    /// <summary>
    /// 相手が家にいない
    /// </summary>
    private static bool chkNotYouHome(AnimalData spk, AnimalData lsn) {
        HumanData me = spk.GetHuman;
        HumanData you = lsn.GetHuman;
        // Both sides must be human, though only the listener's IsArrivedHome is read; the result
        // is true when the listener is away from home.
        if(me != null && you != null && !you.IsArrivedHome) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 自宅デート
    /// </summary>
    private static bool chkPairOption05(AnimalData spk, AnimalData lsn) {
        return testDateType(spk.GetHuman, HumanData.DateType.Home);
    }

    /// <summary>
    /// 自宅デートでない
    /// </summary>
    private static bool chkNotPairOption05(AnimalData spk, AnimalData lsn) {
        return !testDateType(spk.GetHuman, HumanData.DateType.Home);
    }

    /// <summary>
    /// 本人が決闘判定
    /// </summary>
    private static bool chkMyFight(AnimalData spk, AnimalData lsn) {
        HumanData me = spk.GetHuman;
        HumanData you = lsn.GetHuman;
        if(me != null && you != null) {
            // IsTodayFight is consulted only in the evening or at night; at any other hour the
            // result is false whatever the flag says. Both sides must be human.
            if(WorldData.SaveData.Today.IsEvening || WorldData.SaveData.Today.IsNight) {
                return me.IsTodayFight;
            }
        }
        return false;
    }

    /// <summary>
    /// 相手が決闘判定
    /// </summary>
    private static bool chkYouFight(AnimalData spk, AnimalData lsn) {
        // Swapping the arguments tests the listener's fight flag, still requiring both sides to be
        // human and the same hours.
        return chkMyFight(lsn, spk);
    }

    /// <summary>
    /// 一緒に家に行く判定
    /// </summary>
    private static bool chkGoHomeTogether(AnimalData spk, AnimalData lsn) {
        HumanData me = spk.GetHuman;
        HumanData you = lsn.GetHuman;
        // Babies and fetuses on either side are refused. The clauses that follow need the relation
        // from both sides (lover, fiance, best friend), except the shared home clause, which
        // compares the two HomeArea values with ==.
        if(me != null && you != null && !me.IsBaby && !you.IsBaby && !me.IsFetus && !you.IsFetus) {
            // 両方子供で互いに良い友人
            if((me.IsChild && you.IsChild && me.IsGoodFriend(you) && you.IsGoodFriend(me)) ||
                (me.IsLover(you) && you.IsLover(me)) ||     // 互いに恋人同士
                (me.IsFiance(you) && you.IsFiance(me)) ||     // 互いに婚約者同士
                (me.IsBestFriend(you) && you.IsBestFriend(me)) ||     // 互いに大親友同士
                (me.HomeArea == you.HomeArea)               // 一緒に住んでいる人
            ) {
                // The good-friend clause applies only when both are children, so two adults must
                // qualify through another clause.
                return true;
            }
        }
        return false;
    }

    private static bool chkNotYouPurposeNow(AnimalData spk, AnimalData lsn) {
        // 同じか動いているか
        if(lsn.GoalArea.IsEqual(spk.NowArea)) {
            return false;
        }

        // 家か？
        HumanData m = lsn.GetHuman;
        // Also fails when both the listener's goal and the speaker's current area pass the
        // listener's TestHome. A non-human listener skips this test, so it passes whenever its
        // goal differs from the speaker's area.
        if(m != null && m.TestHome(m.GoalArea) && m.TestHome(spk.NowArea)) {
            return false;
        }

        // no
        return true;
    }

    /// <summary>
    /// 話し相手(自分)が結婚相手探し
    /// </summary>
	private static bool chkOkMeByeByeLover(AnimalData spk, AnimalData lsn) {
        // The listener only needs to be human; its identity is not used further. The decision
        // rests on the speaker's top opposite-sex good friend.
        HumanData me = spk.GetHuman;
        HumanData you = lsn.GetHuman;
        if(me != null && you != null) {
            // 一番仲の良い異性の判定
            FriendInfo info = me.GetTopGoodFriendIsei();
            if(info.IsExist) {
                HumanData isei = info.Data.GetHuman;
                // 次ステップ判定
                if(isei != null && me.TestLoveNextStep(isei, true) &&
                    isei.IsAdult && isei.GetAllLover == null && BloodData.IsCanMarriage(false, me, isei)) {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 貴族または傭兵団ではないよ
    /// </summary>
	private static bool chkNotElite(AnimalData spk, AnimalData lsn) {
        HumanData me = spk.GetHuman;
        if(me != null) {
            // Royal, Temple, Knight, Striker and Gunner break out to false; every other group,
            // Traveler included, returns true. A non-human speaker gives false.
            switch(me.Company)
            {
                case HumanData.Group.Royal:
                case HumanData.Group.Temple:
                case HumanData.Group.Knight:
                case HumanData.Group.Striker:
                case HumanData.Group.Gunner:
                    break;
                default:
                    return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 話し相手（あなた)は恋人もち
    /// </summary>
	private static bool chkYouHaveLover(AnimalData spk, AnimalData lsn) {
        HumanData you = lsn.GetHuman;
        // Reads GetLover rather than the GetAllLover used by the introduce checks. A non-human
        // listener fails both this and chkYouNotHaveLover, so the two are not exact negations.
        if(you != null && you.GetLover != null) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 話し相手（あなた)は恋人がいない
    /// </summary>
	private static bool chkYouNotHaveLover(AnimalData spk, AnimalData lsn) {
        HumanData you = lsn.GetHuman;
        if(you != null && you.GetLover == null) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 話し相手(自分)は恋人との関係が変わったとき
    /// </summary>
	private static bool chkMeEndLove(AnimalData spk, AnimalData lsn) {
        HumanData me = spk.GetHuman;
        // True only for a human speaker whose TestChangeLover holds; a non-human speaker gives
        // false.
        if(me != null && me.TestChangeLover()) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 話し相手(自分)は恋人との関係が変わっていないとき
    /// </summary>
	private static bool chkMeNotEndLove(AnimalData spk, AnimalData lsn) {
        HumanData me = spk.GetHuman;
        if(me != null && !me.IsGentle0) {
            return true;
        }
        return false;
    }

	/// <summary>
	/// 二人とも主人公ではない
	/// </summary>
	private static bool chkAllNPC(AnimalData spk, AnimalData lsn) {
        // Uses AnimalData.IsPlayer, so non-human participants are evaluated too and count as
        // non-players.
        return !spk.IsPlayer && !lsn.IsPlayer;
    }

    /// <summary>
    /// 受け取り人間がいない
    /// </summary>
    private static bool chkEmptyPeople(AnimalData spk, AnimalData lsn) {
        // Plain negation of chkFreeTraveler, so it also inherits that check's handling of
        // non-humans.
        return !chkFreeTraveler(spk, lsn);
    }

    /// <summary>
    /// 移動できる仕様だ
    /// </summary>
	private static bool chkEnableAutoMove(AnimalData spk, AnimalData lsn) {
        HumanData me = spk.GetHuman;
        HumanData you = lsn.GetHuman;
        if(me != null && you != null) {
            // A critical condition or IsHaveBaby on either side blocks the move; otherwise two
            // humans pass and a non-human on either side fails.
            if(me.IsCriticalCondition || you.IsCriticalCondition || me.IsHaveBaby || you.IsHaveBaby) {
                return false;
            }
            return true;
        }
        return false;

    }

    /// <summary>
    /// 危篤ではない
    /// </summary>
    private static bool chkNotKitoku5(AnimalData spk, AnimalData lsn) {
        HumanData me = spk.GetHuman;
        // The comparison is strict: Life 5 fails and Life 6 passes.
        if(me != null && me.Life > 5) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 服装ではない
    /// </summary>
    private static bool chkMeOutAccessory(AnimalData spk, AnimalData lsn) {
        return false;
    }

    /// <summary>
	/// 疲労が半分以上あるか？ＹＥＳはTRUE
	/// </summary>
	private static bool chkMeFatigueOver50(AnimalData spk, AnimalData lsn) {
        // Reads IsFatigueHalf directly from AnimalData, so it works for non-humans;
        // chkMeFatigueLow is its exact negation.
        return spk.IsFatigueHalf;
    }

    /// <summary>
    /// 疲労が半分以内か？
    /// </summary>
    private static bool chkMeFatigueLow(AnimalData spk, AnimalData lsn) {
        return !spk.IsFatigueHalf;
    }

    /// <summary>
    /// パーティーメンバー判定
    /// </summary>
    private static bool chkPairAdultPeople(AnimalData spk, AnimalData lsn) {
        HumanData me = spk.GetHuman;
        HumanData you = lsn.GetHuman;
        // Both must be human adults and neither may be in the Traveler group; this reads Company
        // rather than the IsTraveler property used by chkYouPeople.
        if(me != null && you != null && me.IsAdult && you.IsAdult && me.Company != HumanData.Group.Traveler && you.Company != HumanData.Group.Traveler) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 話し相手は旅人ではない
    /// </summary>
	private static bool chkYouNotTraveler(AnimalData spk, AnimalData lsn) {
        // Negation of chkYouTraveler, so its result for non-human listeners follows that check.
        return !chkYouTraveler(spk, lsn);
    }

    /// <summary>
    /// 今酒場に行こうとしていない
    /// </summary>
    private static bool chkMeNotInBar(AnimalData spk, AnimalData lsn) {
        // The "Not in place" checks below each negate a speaker arrival flag read from AnimalData,
        // so a non-human speaker that has not arrived passes them.
        return !chkPlaceBar(spk, lsn);
    }

    /// <summary>
    /// 今幸運の塔に行こうとしていない
    /// </summary>
    private static bool chkMeNotInHappyTower(AnimalData spk, AnimalData lsn) {
        return !chkPlaceLuckTower(spk, lsn);
    }

    /// <summary>
    /// 今空中庭園に行こうとしていない
    /// </summary>
    private static bool chkMeNotInAtriumGarden(AnimalData spk, AnimalData lsn) {
        return !chkMyAtriumGarden(spk, lsn);
    }

    /// <summary>
    /// 今神殿に行こうとしていない
    /// </summary>
    private static bool chkMeNotInTemple(AnimalData spk, AnimalData lsn) {
        return !chkAreaTemple(spk, lsn);
    }

    /// <summary>
    /// 今ルベルの牧場に行こうとしていない
    /// </summary>
    private static bool chkMeNotInArena1(AnimalData spk, AnimalData lsn) {
        return !chkArrivedArena1(spk, lsn);
    }

    /// <summary>
    /// 今クローゼの牧場に行こうとしていない
    /// </summary>
    private static bool chkMeNotInArena3(AnimalData spk, AnimalData lsn) {
        return !chkArrivedArena3(spk, lsn);
    }

    /// <summary>
    /// 今レムレムの牧場に行こうとしていない
    /// </summary>
    private static bool chkMeNotInRanch(AnimalData spk, AnimalData lsn) {
        return !spk.IsArrivedRanch;
    }

    /// <summary>
    /// 今フィーネの滝に行こうとしていない
    /// </summary>
    private static bool chkMeNotInWaterFall(AnimalData spk, AnimalData lsn) {
        return !spk.IsArrivedWaterFall;
    }

    /// <summary>
    /// 今ニーベの砦に行こうとしていない
    /// </summary>
    private static bool chkMeNotInNiveRock(AnimalData spk, AnimalData lsn) {
        return !spk.IsArrivedHugerock;
    }

    /// <summary>
    /// 今温泉に行こうとしていない
    /// </summary>
    private static bool chkMeNotInThermae(AnimalData spk, AnimalData lsn) {
        return !spk.IsArrivedThermae;
    }

    /// <summary>
    /// 一緒のグラスを見ても良いか
    /// </summary>
    private static bool chkViewTempleGlass(AnimalData spk, AnimalData lsn) {
        HumanData me = spk.GetHuman;
        HumanData you = lsn.GetHuman;
        // Both sides must be human and the speaker must not be IsTemple; the listener's own temple
        // status is not read.
        return me != null && you != null && !me.IsTemple;
    }

	private static bool chkViewTravelSholder(AnimalData spk, AnimalData lsn) {
        return false;
    }

    /// <summary>
    /// 探空中ではない
    /// </summary>
	private static bool chkNotExploreDungeon(AnimalData spk, AnimalData lsn) {
        HumanData me = spk.GetHuman;
        // True for a human speaker for whom IsOutNowDungeon is false; a non-human speaker gives
        // false.
        if(me != null && !me.IsOutNowDungeon) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 王室である
    /// </summary>
    private static bool chkMeRoyal(AnimalData spk, AnimalData lsn) {
        HumanData me = spk.GetHuman;
        // chkYouRoyal reuses this with the arguments swapped to test the listener.
        return me != null &&  me.IsRoyal;
    }

    /// <summary>
    /// あなたが王室である
    /// </summary>
    private static bool chkYouRoyal(AnimalData spk, AnimalData lsn) {
        return chkMeRoyal(lsn, spk);
    }

    /// <summary>
    /// 私が勇者か王女
    /// </summary>
    private static bool chkMeKingOrPrince(AnimalData spk, AnimalData lsn) {
        HumanData me = spk.GetHuman;
        if(me != null) { 
            // A king passes at once. Otherwise the speaker is compared by ManId with the saved
            // PrinceData, and with no prince recorded the result is false.
            if(me.IsKing) {    //勇者
                return true;
            } else {
                HumanData prince = WorldData.SaveData.KingData.PrinceData;
                if(prince != null) {
                    if(prince.ManId == me.ManId) {
                        return true;
                    } else if(prince.IsAdult && prince.Profile.FirstChild == me.ManId) {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// あなたが勇者か王女
    /// </summary>
    private static bool chkYouKingOrPrince(AnimalData spk, AnimalData lsn) {
        return chkMeKingOrPrince(lsn, spk);
    }

    /// <summary>
    /// 団長か嫡男
    /// </summary>
    private static bool chkMeStrikerLeadChild(AnimalData spk, AnimalData lsn) {
        HumanData me = spk.GetHuman;
        // Tests IsPatriarch, not the IsLeader used by chkSpeakStrikerMaster, then falls back to
        // IsSuccessor. The speaker's HumanData is passed without a null check.
        if(WorldData.Companys.Strikers.IsPatriarch(me)) {         //団長
            return true;
        } else {
            if(WorldData.Companys.Strikers.IsSuccessor(me)) {    //嫡男
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// あなたが団長か嫡男
    /// </summary>
    private static bool chkYouStrikerLeadChild(AnimalData spk, AnimalData lsn) {
        return chkMeStrikerLeadChild(lsn, spk);
    }

    /// <summary>
    /// 自分が砲撃団長
    /// </summary>
    private static bool chkMeTopGunner(AnimalData spk, AnimalData lsn) {
        HumanData me = spk.GetHuman;
        if(me != null) {
            HumanData topGunner = WorldData.Companys.Gunners.Leader;
            // Leadership is matched by ManId; with no Gunners leader the result is false.
            // chkMeTopKnight follows the same steps for Knights.
            if(topGunner != null && topGunner.ManId == me.ManId) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 相手が砲撃団長
    /// </summary>
    private static bool chkYouTopGunner(AnimalData spk, AnimalData lsn) {
        return chkMeTopGunner(lsn, spk);
    }

    /// <summary>
    /// 自分が騎士団長
    /// </summary>
    private static bool chkMeTopKnight(AnimalData spk, AnimalData lsn) {
        HumanData me = spk.GetHuman;
        if(me != null) {
            HumanData topKnight = WorldData.Companys.Knights.Leader;
            if(topKnight != null && topKnight.ManId == me.ManId) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 相手が騎士団長
    /// </summary>
    private static bool chkYouTopKnight(AnimalData spk, AnimalData lsn) {
        return chkMeTopKnight(lsn, spk);
    }

    /// <summary>
    /// 自分が初代
    /// </summary>
    private static bool chkMeFirst(AnimalData spk, AnimalData lsn) {
        HumanData me = spk.GetHuman;
        // chkYouFirst reuses this with swapped arguments; a non-human on the tested side gives
        // false.
        return me != null && me.IsFirstGeneration;
    }

    /// <summary>
    /// 相手が初代
    /// </summary>
    private static bool chkYouFirst(AnimalData spk, AnimalData lsn) {
        return chkMeFirst(lsn, spk);
    }

    /// <summary>
    /// 自分が砲撃団員
    /// </summary>
    private static bool chkMeGunner(AnimalData spk, AnimalData lsn) {
        HumanData me = spk.GetHuman;
        // Both company membership checks need a human speaker and read only the speaker's flags.
        return me != null && me.IsGunner;
    }

    /// <summary>
    /// 自分が騎士団員
    /// </summary>
    private static bool chkMeKnight(AnimalData spk, AnimalData lsn) {
        HumanData me = spk.GetHuman;
        return me != null && me.IsKnight;
    }

    /// <summary>
    /// 朝と午後のみ
    /// </summary>
    private static bool chkMorningAfternoon1(AnimalData spk, AnimalData lsn) {
        // Night always fails. Evening passes only during the First koku. Every other hour passes.
        if(WorldData.SaveData.Today.IsNight) {
            return false;
        } else {
            if(WorldData.SaveData.Today.IsEvening) {
                // Example: an Evening hour in the First koku gives true; any later koku in the
                // Evening gives false.
                if(WorldData.SaveData.Today.ValueKoku == GameDate.Koku.First) {
                    return true;
                }
            } else {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 知らず知らずに犯した罪に対するコンデション
    /// </summary>
    private static bool chkEndEffect52(AnimalData spk, AnimalData lsn) {
        HumanData me = spk.GetHuman;
        HumanData you = lsn.GetHuman;
        if(me != null && you != null) {
            // At least one of the pair must be pregnant, and each must already have reported the
            // pregnancy to the other, with true passed to IsAlreadyReportPregnancy.
            if(me.IsPregnancy || you.IsPregnancy) {
                // 双方妊娠の報告を済ませた
                if(me.IsAlreadyReportPregnancy(you, true) && you.IsAlreadyReportPregnancy(me, true)) {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 話者が傭兵団
    /// </summary>
	private static bool chkSpkStriker(AnimalData spk, AnimalData lsn) {
        HumanData you = spk.GetHuman;
        // Compares Company with Striker exactly; a non-human speaker gives false.
        if(you != null && you.Company == HumanData.Group.Striker) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// キスＯＫな関係
    /// </summary>
	private static bool chkCoupleKiss(AnimalData spk, AnimalData lsn) {
        HumanData me = spk.GetHuman;
        HumanData you = lsn.GetHuman;
        if(me != null && you != null) {
            // 相手が婚約者か夫
            if(me.IsFiance(you) || me.IsHusband(you)) {
                return true;
            }
            // 互いに恋人扱いされている
            if(me.IsLover(you) && you.IsLover(me)) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// キスしてはならない関係
    /// </summary>
	private static bool chkNotCoupleKiss(AnimalData spk, AnimalData lsn) {
        // Negation of chkCoupleKiss, so a non-human on either side makes this true.
        return !chkCoupleKiss(spk, lsn);
    }

    /// <summary>
    /// この人臭いよ
    /// </summary>
    private static bool chkYouBadSmell(AnimalData spk, AnimalData lsn) {
        HumanData you = lsn.GetHuman;
        // A non-human listener gives false.
        return you != null && you.IsStinking;
    }

    /// <summary>
    /// 二人とも2年以上生きていて、どちらかが6年以上
    /// </summary>
    private static bool chkCoupleLeft2Life(AnimalData spk, AnimalData lsn) {
        HumanData me = spk.GetHuman;
        HumanData you = lsn.GetHuman;
        // Both must have lived over 2 years and at least one over 6. Example: 3 and 7 years gives
        // true; 3 and 3 gives false.
        if(me != null && you != null && me.IsLifeOver2Year && you.IsLifeOver2Year) {
            if(me.IsLifeOver6Year || you.IsLifeOver6Year) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 来た人が手に何か置いている
    /// </summary>
    private static bool chkMeHandGift(AnimalData spk, AnimalData lsn) {
        HumanData me = spk.GetHuman;
        if(me != null) {
            ItemData handItem = me.HandItem;
            if(handItem.IsExist) {
                // Toy, Perfume, Amulet and Engage items never count, even with the Gift flag; any
                // other held item counts only if it carries Gift.
                switch(handItem.Type) {
                case ItemType.Toy:
                case ItemType.Perfume:
                case ItemType.Amulet:
                case ItemType.Engage:
                    break;
                default:
                    if(handItem.TestFlag(MasterItem.Flags.Gift)) {
                        return true;
                    }
                    break;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 自分が新人じゃ！
    /// </summary>
    private static bool chkMeNewPeople(AnimalData spk, AnimalData lsn) {
        HumanData me = spk.GetHuman;
        // Result is TestNewPeople3Days for a human speaker, otherwise false.
        return me != null && me.TestNewPeople3Days;
    }

    /// <summary>
    /// 空中庭園デートかどうか
    /// </summary>
    private static bool chkDateOpt6(AnimalData spk, AnimalData lsn) {
        return testDateType(spk.GetHuman, HumanData.DateType.AtriumGarden);
    }

    /// <summary>
    /// 空中庭園デートではないデート
    /// </summary>
    private static bool chkNotDateOpt6(AnimalData spk, AnimalData lsn) {
        return !testDateType(spk.GetHuman, HumanData.DateType.AtriumGarden);
    }

    /// <summary>
    /// 二人とも今日のデートの約束がない
    /// </summary>
    private static bool chkNotDatePromiss(AnimalData spk, AnimalData lsn) {
        HumanData me = spk.GetHuman;
        HumanData you = lsn.GetHuman;
        // Both must be human and neither may have a date set for today.
        if(me != null && you != null && me.TodayDate == null && you.TodayDate == null) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 私が子供デートじゃない
    /// </summary>
    private static bool chkMeChildDate(AnimalData spk, AnimalData lsn) {
        // True unless the speaker is a student on a non-holiday morning or in the morning or
        // afternoon of day 0; a non-human speaker fails both helpers, so it gets true.
        if(chkMeStudentMorning(spk, lsn) || chkMeStudentDay1st(spk, lsn)) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// あなたが子供デートじゃない
    /// </summary>
    private static bool chkYouChildDate(AnimalData spk, AnimalData lsn) {
        // Same rule for the listener, via the "You" helpers that swap the arguments.
        if(chkYouStudentMorning(spk, lsn) || chkYouStudentDay1st(spk, lsn)) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// 祝日ではない平日朝
    /// </summary>
    private static bool isNormalMorning() {
        // Holidays are excluded, so a holiday morning is not a normal morning.
        return !WorldData.SaveData.Today.IsHoliday && WorldData.SaveData.Today.IsMorning;
    }

    /// <summary>
    /// 初日の朝・昼
    /// </summary>
    private static bool is1stDayMorningOrAfternoon() {
        // Day value 0 is the first day. The <= comparison includes every GameDate.Hour value
        // ordered at or before Afternoon, so the enum order decides which hours count.
        if(WorldData.SaveData.Today.ValueDay == 0 && WorldData.SaveData.Today.ValueHour <= GameDate.Hour.Afternoon) {
            return true;
        }
        return false;
    }

    /// <summary>
	/// 私が学生で平日の朝
    /// </summary>
    private static bool chkMeStudentMorning(AnimalData spk, AnimalData lsn) {
        HumanData you = spk.GetHuman;
        // Needs a human speaker who is a student, combined with the shared non-holiday morning
        // test.
        return you != null && you.IsStudent && isNormalMorning();
    }
    
    /// <summary>
	/// あなたが学生で平日の朝
    /// </summary>
    private static bool chkYouStudentMorning(AnimalData spk, AnimalData lsn) {
        return chkMeStudentMorning(lsn, spk);
    }

    /// <summary>
	/// 私が学生の1日目か？
    /// </summary>
    private static bool chkMeStudentDay1st(AnimalData spk, AnimalData lsn) {
        HumanData you = spk.GetHuman;
        // Same as chkMeStudentMorning but combined with the first-day morning or afternoon test.
        return you != null && you.IsStudent && is1stDayMorningOrAfternoon();
    }
    
    /// <summary>
	/// あなたが学生の1日目か？
    /// </summary>
    private static bool chkYouStudentDay1st(AnimalData spk, AnimalData lsn) {
        return chkMeStudentDay1st(lsn, spk);
    }

    /// <summary>
	/// 午前のみデート
    /// </summary>
    private static bool chkTimeOnlyMorning(AnimalData spk, AnimalData lsn) {
        // Only the Morning hour passes; chkTimeMorningA also accepts Afternoon.
        if(WorldData.SaveData.Today.ValueHour == GameDate.Hour.Morning) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 夫か婚約者か恋人がいるか
    /// </summary>
    private static bool chkMeLoverAndFamily(AnimalData spk, AnimalData lsn) {
        HumanData me = spk.GetHuman;
        if(me != null) {
            // 生きている夫がいる
            HumanData f = me.GetHusband;
            if(f != null && f.IsLiving) {
                return true;
            }
            // 生きている婚約者がいる
            f = me.GetFiance;
            if(f != null && f.IsLiving) {
                return true;
            }
            // 生きている恋人がいる
            f = me.GetLover;
            if(f != null && f.IsLiving) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 神殿の偉い人
    /// </summary>
    private static bool chkMeMasterTemple(AnimalData spk, AnimalData lsn) {
        HumanData me = spk.GetHuman;
        // Temple authority is looked up by ManId; a non-human speaker gives false before the
        // lookup.
        return me != null && WorldData.Companys.Temples.IsMaster(me.ManId);
    }

    /// <summary>
    /// 相手が神殿の偉い人
    /// </summary>
    private static bool chkYouMasterTemple(AnimalData spk, AnimalData lsn) {
        HumanData you = lsn.GetHuman;
        return you != null && WorldData.Companys.Temples.IsMaster(you.ManId);
    }

    /// <summary>
    /// 相手がフェイスマスク装備していない
    /// </summary>
    private static bool chkYouNotEquipFaceMask(AnimalData spk, AnimalData lsn) {
        // Negation of chkYouEquipFaceMask, so it inherits that check's handling of non-humans.
        return !chkYouEquipFaceMask(spk, lsn);
    }

    /// <summary>
    /// 自分が立っている
    /// </summary>
	private static bool chkMeStanding(AnimalData spk, AnimalData lsn) {
        // Reads IsStanding on AnimalData, so non-human speakers are evaluated too.
        return spk.IsStanding;
    }

    private static bool chkYouOthers(AnimalData spk, AnimalData lsn) {
        HumanData me = spk.GetHuman;
        HumanData you = lsn.GetHuman;
        if(me != null && you != null) {
            // The speaker's record of the listener is consulted first; if it exists its
            // IsAcquaintance decides, and a non-acquaintance record gives false without looking at
            // the listener's side.
            FriendInfo info = me.FindFriend(you.ManId);
            if(info.IsExist) {
                if(info.IsAcquaintance) {
                    return true;
                }
            } else {
                // Only when the speaker has no record is the listener's record of the speaker used
                // the same way; with no record on either side the two are strangers and the result
                // is true.
                info = you.FindFriend(me.ManId);
                if(info.IsExist) {
                    if(info.IsAcquaintance) {
                        return true;
                    }
                } else {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 私がクエスト所持
    /// </summary>
    private static bool chkQuestOwnMe(AnimalData spk, AnimalData lsn) {
        // Arguments are passed listener first: this holds when the listener is the player and
        // ScanNewQuest finds new quests from the player's side toward the speaker, an NPC.
        return testQuestOwnHumanIndex(lsn.GetHuman, spk.GetHuman);
    }

    /// <summary>
    /// 相手がクエスト所持
    /// </summary>
    private static bool chkQuestOwnYou(AnimalData spk, AnimalData lsn) {
        // The opposite direction: the speaker must be the player and the listener an NPC.
        return testQuestOwnHumanIndex(spk.GetHuman, lsn.GetHuman);
    }

    /// <summary>
    /// index defaults to 0 and a negative index gives false. The list must have more than index
    /// entries; for index 0, one quest is enough, while a null or empty list gives false.
    /// </summary>
    private static bool testQuestOwnHumanIndex(HumanData man, HumanData you, int index = 0) {
        if(man != null && you != null && index >= 0) {
            if(man.IsPlayer && !you.IsPlayer) {
                List<uint> list = man.ScanNewQuest(you);
                if(list != null && list.Count > 0 && index < list.Count) {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 主人公持ちクエスト
    /// </summary>
    private static bool chkActiveQuestNPCIndex(AnimalData spk, AnimalData lsn, int index) {
        HumanData me = spk.GetHuman;
        HumanData you = lsn.GetHuman;
        // Requires a human player as speaker, a human listener, and a current quest at the given
        // index from GetCurrentHumanQuest.
        if(me != null && you != null && me.IsPlayer && me.GetCurrentHumanQuest(you, index) != null) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// NPCの進行中クエストが有るか判定
    /// </summary>
    private static bool chkActiveQuestNPC(AnimalData spk, AnimalData lsn) {
        // Tests only slot 0.
        return chkActiveQuestNPCIndex(spk, lsn, 0);
    }

    /// <summary>
    /// 屋外にいる判定
    /// </summary>
    private static bool chkOutside(AnimalData spk, AnimalData lsn) {
        // Indoors or outdoors is judged by the speaker's current area alone; chkInside is its
        // exact negation.
        return AreaData.IsOutsideTalk(spk.NowArea);
    }

    /// <summary>
    /// 屋内にいる判定
    /// </summary>
    private static bool chkInside(AnimalData spk, AnimalData lsn) {
        return !AreaData.IsOutsideTalk(spk.NowArea);
    }

    /// <summary>
    /// 夕方と夜しか無理だよ☆
    /// </summary>
    private static bool chkTimeEveningNight(AnimalData spk, AnimalData lsn) {
        // Evening and Night pass; every other hour gives false.
        switch(WorldData.SaveData.Today.ValueHour) {
        case GameDate.Hour.Evening:
        case GameDate.Hour.Night:
            return true;
        }
        return false;
    }

    /// <summary>
    /// 昼間帯
    /// </summary>
    private static bool chkDayTime(AnimalData spk, AnimalData lsn) {
        // True for any hour that is not night, Evening included, unlike chkMorningAfternoon1,
        // which limits Evening to the First koku.
        return !WorldData.SaveData.Today.IsNight;
    }

    /// <summary>
    /// 夜一般
    /// </summary>
    private static bool chkTimeNight(AnimalData spk, AnimalData lsn) {
        return WorldData.SaveData.Today.IsNight;
    }

    /// <summary>
    /// 午後のみデート
    /// </summary>
    private static bool chkTimeAfternoon(AnimalData spk, AnimalData lsn) {
        return WorldData.SaveData.Today.IsAfternoon;
    }

    /// <summary>
    /// あなたの気分が不機嫌でなければOK
    /// </summary>
	private static bool chkYouHappyM115(AnimalData spk, AnimalData lsn) {
        HumanData you = lsn.GetHuman;
        // A non-human listener gives false, as does one that is IsUnHappy.
        if(you != null && !you.IsUnHappy) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// (自分)８％以上空腹ゲージがある
    /// </summary>
    private static bool chkMeManpuku8over(AnimalData spk, AnimalData lsn) {
        HumanData me = spk.GetHuman;
        // This and chkMeManpuku8lower split human speakers on IsTalkHungry7, but both return false
        // for a non-human speaker.
        if(me != null && !me.IsTalkHungry7) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// (自分)８％以上空腹ゲージがない
    /// </summary>
    private static bool chkMeManpuku8lower(AnimalData spk, AnimalData lsn) {
        HumanData me = spk.GetHuman;
        if(me != null && me.IsTalkHungry7) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 自分がNPC？
    /// </summary>
	private static bool chkMeNPC(AnimalData spk, AnimalData lsn) {
        HumanData me = spk.GetHuman;
        // Requires a human speaker; a non-human gives false rather than counting as a non-player.
        return me != null && !me.IsPlayer;
    }

    /// <summary>
    /// (あなた)２％以上空腹ゲージがある
    /// </summary>
    private static bool chkYouHungry2Upper(AnimalData spk, AnimalData lsn) {
        // Reads IsTalkHungry on AnimalData directly, so non-human listeners are evaluated too.
        return !lsn.IsTalkHungry;
    }

    /// <summary>
    /// 今年は人妻祭りが開催されています☆（*＞∀＜）☆
    /// </summary>
	private static bool chkThisWhiteYear(AnimalData spk, AnimalData lsn) {
        // Depends only on the current year flag in the saved date; chkThisNormalYear is its exact
        // negation.
        return WorldData.SaveData.Today.IsDDCupYear;
    }

    /// <summary>
    /// 今年は人妻祭りが開催されていない
    /// </summary>
	private static bool chkThisNormalYear(AnimalData spk, AnimalData lsn) {
        return !WorldData.SaveData.Today.IsDDCupYear;
    }

    /// <summary>
    /// 相手がNPC
    /// </summary>
    private static bool chkYouNPC(AnimalData spk, AnimalData lsn) {
        HumanData you = lsn.GetHuman;
        return you != null && !you.IsPlayer;
    }

    /// <summary>
    /// 私がその人を凄く嫌い。
    /// </summary>
    private static bool chkLowImpress(AnimalData spk, AnimalData lsn) {
        HumanData me = spk.GetHuman;
        HumanData you = lsn.GetHuman;
        // Uses TestLowImpression from the speaker toward the listener, so the reverse direction is
        // not considered.
        return me != null && you != null && me.TestLowImpression(you);
    }
}
