/*
 * Yes-or-no tests on a speaker and a listener. They cover sex, friendship rank in either
 * direction, lover, fiance and marriage state, dates, temple posts, the current area, job group,
 * today's tournament results, calendar days and the item held in hand. Every test has the same
 * static signature of two AnimalData arguments returning bool, so any of them can be swapped for
 * another; the few helpers take HumanData or an extra argument instead. Most tests first fetch
 * GetHuman and return a fixed answer when it is null, so non-human animals get a defined result
 * rather than an exception. The constructor sizes two parallel bit arrays from funcTables and
 * keeps the speaker and listener pair.
 */
using UnityEngine;
using System;

//------------------------------------------------------------------------------
// TalkCondition
//------------------------------------------------------------------------------
public partial class TalkCondition 
{
    //################################################################################
    //	control
    //################################################################################
    //------------------------------------------------------------------------------
    // TalkCondition
    //------------------------------------------------------------------------------
    public TalkCondition( AnimalData spk, AnimalData lsn)
    {
        int i, n;

        // One bit per funcTables entry: n starts as the entry count and is then turned into the
        // number of uint words needed to hold that many bits.
        n = funcTables.Length;
        // Rounds up by adding bitFlag-1 before the integer divide. For example, with 70 entries
        // and a bitFlag of 32, (70+31)/32 = 3 words, so no entry is left without a bit. An empty
        // funcTables gives zero-length arrays.
        n = (n + bitFlag-1) / bitFlag;
        flagCall    = new uint [n];
        flagResult  = new uint [n];
        for( i = 0; i < n; ++i)
        {
            flagCall[i]   = 0;
            flagResult[i] = 0;
        }
        // Both arrays are built before the pair is stored, so flagCall and flagResult always have
        // the same length however many entries funcTables has.
        speaker = spk;
        listener= lsn;
    }
    //##############################################################################
    //
    // スコア計算
    //
    //##############################################################################
    //******************************************************************************
    //
    // 基本条件
    //
    //******************************************************************************
    //
    // 常に真
    //
    private static bool chkTrue( AnimalData spk, AnimalData lsn)
    {
        return true;
    }
    //
    // 女性か。
    //
    private static bool chkSpkFemale( AnimalData spk, AnimalData lsn)
    {
        return spk.IsFemale;
    }
    //
    // 男性か。
    //
    private static bool chkSpkMale( AnimalData spk, AnimalData lsn)
    {
        return spk.IsMale;
    }
    //
    // 女性か。
    //
    private static bool chkLsnFemale( AnimalData spk, AnimalData lsn)
    {
        return lsn.IsFemale;
    }
    //
    // 男性か。
    //
    private static bool chkLsnMale( AnimalData spk, AnimalData lsn)
    {
        return lsn.IsMale;
    }
    //
    // 異性
    //
    private static bool chkOtherSex( AnimalData spk, AnimalData lsn)
    {
        // Only human pairs are compared. The speaker's Isei value is matched against the
        // listener's Sex, and any pair with a non-human side is false.
        if( spk.GetHuman != null && lsn.GetHuman != null)
            return spk.GetHuman.Isei == lsn.GetHuman.Sex;
        return false;
    }
    //******************************************************************************
    //
    // 好感度
    //
    //******************************************************************************
    //
    // 許容可能なカップルか。
    //
    private static bool chkSimpleLover( AnimalData spk, AnimalData lsn)
    {
        // Null checks come first so IsLover is called only when both sides are human. The test is
        // one-way, from the speaker toward the listener.
        return (spk.GetHuman != null && lsn.GetHuman != null) && (spk.GetHuman.IsLover(lsn.GetHuman));
    }
    //
    // 許容可能なカップルか。
    //
    private static bool chkNewLover( AnimalData spk, AnimalData lsn)
    {
        HumanData   man = spk.GetHuman;
        HumanData   you = lsn.GetHuman;

        // A new couple is allowed only if every gate passes in order: both human, neither engaged,
        // not already lovers in either direction, allowed as lovers by BloodData, good friends in
        // both directions, and not a barred royal pair. The first failing gate returns false.
        if( man != null && you != null)
        {
            if( man.IsEngaged)
                return false;
            if( you.IsEngaged)
                return false;

            // Lover status is checked both ways, so a one-sided existing relationship also blocks
            // a new one.
            if( man.IsLover(you) || you.IsLover(man))
                return false;
            //
            // 男女であること
            //
            if( !BloodData.IsCanLover( man, you))
                return false;
            //
            // 相思であること
            //
            if( !chkGoodFriend( spk, lsn))
                return false;
            // Mutual feeling is needed: the speaker must rank the listener GoodFriend and the
            // listener must rank the speaker GoodFriend. A friend entry on only one side fails.
            if( !chkRevGoodFriend( spk, lsn))
                return false;

            // isRoyalMarryNgPair does not check for null itself, so it is reached only here, after
            // both HumanData values have been checked.
            if( isRoyalMarryNgPair( man, you))
                return false;

            // できる
            return true;
        }
        return false;
    }
    //---------------------------------------------------------------------------------
    //	フレンド関係
    //---------------------------------------------------------------------------------
    private static bool checkFriendRankEqu( AnimalData spk, AnimalData lsn, FriendRank rank)
    {
        FriendInfo  fi;
        // The speaker's friend list is searched by the listener's AnimalId. IsExist is tested
        // before Rank, so a missing entry counts as no match and not as a default rank.
        fi = spk.FindFriend( lsn.AnimalId);
        // Rank must be equal, not merely at or above. A KissLover entry does not pass a FreshLover
        // test.
        if( fi.IsExist && fi.Rank == rank)
            return true;
        return false;
    }
    //
    // 相手が嫌い
    //
    private static bool chkDontLike( AnimalData spk, AnimalData lsn)
    {
        // Each wrapper below fixes one FriendRank and reads the speaker's own view of the
        // listener.
        return checkFriendRankEqu( spk, lsn, FriendRank.DontLike);
    }
    //
    // 友達
    //
    private static bool chkFriend( AnimalData spk, AnimalData lsn)
    {
        return checkFriendRankEqu( spk, lsn, FriendRank.Friends);
    }
    //
    // 悪友
    //
    private static bool chkDisagreeable( AnimalData spk, AnimalData lsn)
    {
        return checkFriendRankEqu( spk, lsn, FriendRank.Disagreeable);
    }
    //
    // 親友
    //
    private static bool chkGoodFriend( AnimalData spk, AnimalData lsn)
    {
        return checkFriendRankEqu( spk, lsn, FriendRank.GoodFriend);
    }
    //
    // ライバル
    //
    private static bool chkRival( AnimalData spk, AnimalData lsn)
    {
        return checkFriendRankEqu( spk, lsn, FriendRank.Rival);
    }
    //
    // 竹馬
    //
    private static bool chkBestFriend( AnimalData spk, AnimalData lsn)
    {
        return checkFriendRankEqu( spk, lsn, FriendRank.BestFriend);
    }
    //
    // 恋人
    //
    private static bool chkFreshLover( AnimalData spk, AnimalData lsn)
    {
        return checkFriendRankEqu( spk, lsn, FriendRank.FreshLover);
    }
    //
    // 恋人
    //
    private static bool chkHandLover( AnimalData spk, AnimalData lsn)
    {
        return checkFriendRankEqu( spk, lsn, FriendRank.HandLover);
    }
    //
    // 恋人
    //
    private static bool chkKissLover( AnimalData spk, AnimalData lsn)
    {
        return checkFriendRankEqu( spk, lsn, FriendRank.KissLover);
    }
    //
    // 元恋人
    //
    private static bool chkOldLover( AnimalData spk, AnimalData lsn)
    {
        return checkFriendRankEqu( spk, lsn, FriendRank.OldLover);
    }
    //
    // 婚約者
    //
    private static bool chkFiance( AnimalData spk, AnimalData lsn)
    {
        // Engagement counts only when it is mutual: each side must have a fiance, and each
        // fiance's ManId must be the other person.
        HumanData   man = spk.GetHuman;
        HumanData   you = lsn.GetHuman;
        if( man != null && you != null)
        {
            HumanData   man_wait, you_wait;

            man_wait = man.GetFiance;
            if( man_wait != null)
            {
                you_wait = you.GetFiance;
                // If only the speaker names the listener as fiance, or the listener's fiance is
                // someone else, the result is false.
                if( you_wait != null && man_wait.ManId == you.ManId && you_wait.ManId == man.ManId)
                    return true;
            }
        }
        return false;
    }
    private static bool chkHusband( AnimalData spk, AnimalData lsn)
    {
        HumanData   man = spk.GetHuman;
        HumanData   you = lsn.GetHuman;

        // The null checks come first so IsHusband runs only on two humans. A non-human on either
        // side gives false.
        return ( man != null && you != null && man.IsHusband( you));
    }
    //
    // 恋人+婚約者
    //
    private static bool chkLover15( AnimalData spk, AnimalData lsn)
    {
        FriendInfo  fi;

        // Unlike the single-rank tests, any entry flagged as lover or fiance passes, whatever its
        // exact rank.
        fi = spk.FindFriend( lsn.AnimalId);
        if( fi.IsExist)
        {
            if( fi.IsLover || fi.IsFiance)
                return true;
        }
        return false;
    }
    //---------------------------------------------------------------------------------
    //	反対方向にフレンド関係
    //---------------------------------------------------------------------------------
    //
    // 相手が嫌い
    //
    private static bool chkRevDontLike( AnimalData spk, AnimalData lsn)
    {
        // Reverse tests swap the arguments before calling checkFriendRankEqu, so they read the
        // listener's friend entry for the speaker.
        return checkFriendRankEqu( lsn, spk, FriendRank.DontLike);
    }
    //
    // 友達
    //
    private static bool chkRevFriend( AnimalData spk, AnimalData lsn)
    {
        return checkFriendRankEqu( lsn, spk, FriendRank.Friends);
    }
    //
    // 悪友
    //
    private static bool chkRevDisagreeable( AnimalData spk, AnimalData lsn)
    {
        return checkFriendRankEqu( lsn, spk, FriendRank.Disagreeable);
    }
    //
    // 親友
    //
    private static bool chkRevGoodFriend( AnimalData spk, AnimalData lsn)
    {
        return checkFriendRankEqu( lsn, spk, FriendRank.GoodFriend);
    }
    //
    // ライバル
    //
    private static bool chkRevRival( AnimalData spk, AnimalData lsn)
    {
        return checkFriendRankEqu( lsn, spk, FriendRank.Rival);
    }
    //
    // 竹馬
    //
    private static bool chkRevBestFriend( AnimalData spk, AnimalData lsn)
    {
        return checkFriendRankEqu( lsn, spk, FriendRank.BestFriend);
    }
    //
    // 恋人
    //
    private static bool chkRevFreshLover( AnimalData spk, AnimalData lsn)
    {
        return checkFriendRankEqu( lsn, spk, FriendRank.FreshLover);
    }
    //
    // 恋人
    //
    private static bool chkRevHandLover( AnimalData spk, AnimalData lsn)
    {
        return checkFriendRankEqu( lsn, spk, FriendRank.HandLover);
    }
    //
    // 恋人
    //
    private static bool chkRevKissLover( AnimalData spk, AnimalData lsn)
    {
        return checkFriendRankEqu( lsn, spk, FriendRank.KissLover);
    }
    //
    // 元恋人
    //
    private static bool chkRevOldLover( AnimalData spk, AnimalData lsn)
    {
        return checkFriendRankEqu( lsn, spk, FriendRank.OldLover);
    }
    //
    // ぞっこん。
    //
    private static bool chkVeryLike( AnimalData spk, AnimalData lsn)
    {
        FriendInfo  fi;

        fi = spk.FindFriend( lsn.AnimalId);
        // IsVeryLike is read only from an existing entry on the speaker's side, so the listener's
        // own feelings play no part.
        return fi.IsExist && fi.IsVeryLike;
    }
    //
    // 大ッ嫌い。
    //
    private static bool chkVeryHate( AnimalData spk, AnimalData lsn)
    {
        FriendInfo  fi;

        fi = spk.FindFriend( lsn.AnimalId);
        return fi.IsExist && fi.IsVeryHate;
    }
    //******************************************************************************
    //
    // デート関連
    //
    //******************************************************************************
    //
    // 明日デート。
    //
    private static bool chkDateTomorrowOK( AnimalData spk, AnimalData lsn)
    {
        // True when the speaker has any date set for tomorrow, with anyone. Non-humans give false.
        if( spk.GetHuman != null)
            return spk.GetHuman.TomorrowDate != null;
        return false;
    }
    //
    // 明日デートできない
    //
    private static bool chkDateTomorrowNO( AnimalData spk, AnimalData lsn)
    {
        // Not the plain negation of chkDateTomorrowOK: a non-human speaker gives false here as
        // well, so both tests are false for non-humans.
        if( spk.GetHuman != null)
            return spk.GetHuman.TomorrowDate == null;
        return false;
    }
    //
    // 今日デート。
    //
    private static bool chkDateTodayDate( AnimalData spk, AnimalData lsn)
    {
        if( spk.GetHuman != null)
            return spk.GetHuman.TodayDate != null;
        return false;
    }
    //
    // あなたとデート
    //
    private static bool chkDateYou( AnimalData spk, AnimalData lsn)
    {
        // True only when today's date partner stored in Who is the listener's AnimalId. A speaker
        // with no date today gives false.
        if( spk.GetHuman != null && lsn.GetHuman != null)
        {
            if( spk.GetHuman.TodayDate != null)
                return spk.GetHuman.TodayDate.Who == lsn.AnimalId;
        }
        return false;
    }
    //
    // あなたとデート
    //
    private static bool chkNotDateYou( AnimalData spk, AnimalData lsn)
    {
        if( spk.GetHuman != null && lsn.GetHuman != null)
        {
            if( spk.GetHuman.TodayDate != null)
                return spk.GetHuman.TodayDate.Who != lsn.AnimalId;
        }
        // The fall-through is true: a non-human on either side, or a speaker with no date today,
        // counts as not dating the listener.
        return true;
    }
    //
    // デート待ち合わせ場所
    //
    private static bool chkDateWaitArea( AnimalData spk, AnimalData lsn)
    {
        // The speaker must be human, have a date today, and be standing in that date's Rendezvous
        // area.
        if( spk.GetHuman != null && spk.GetHuman.TodayDate != null)
        {
            if( spk.GetHuman.TodayDate.Rendezvous == spk.NowArea)
                return true;
        }
        return false;
    }
    //
    // デート待ち合わせ場所
    //
    private static bool chkNotDateWaitArea( AnimalData spk, AnimalData lsn)
    {
        // An exact negation, so it is also true for non-humans and for speakers with no date
        // today.
        return !chkDateWaitArea( spk, lsn);
    }
    //
    // デート到着
    //
    private static bool chkArrivalDateSpot( AnimalData spk, AnimalData lsn)
    {
        HumanData   my;
		HumanData   ds;

        my = spk.GetHuman;
        // Two roles must line up: the speaker leads a date, the listener is chasing one, and the
        // speaker's active couple is the listener by ManId.
        if( my != null && my.IsDateLeader)
        {
            ds = lsn.GetHuman;
            if( ds != null && ds.IsDateChaser)
            {
                if( my.GetActiveCouple.ManId == ds.ManId) 
                    return true;
            }
        }
        return false;
    }
    //******************************************************************************
    //
    // 神殿関係。
    //
    //******************************************************************************
    //
    // あなたは神官長の候補者。
    //
    private static bool chkYouPriestMasterCandidate( AnimalData spk, AnimalData lsn)
    {
        HumanData   man = spk.GetHuman;

        // Only a temple member who is the player or is retired from the temple may name
        // candidates. Anyone else gets false without the temple being asked.
        if( man != null && man.IsTemple)
        {
            // The candidate test itself is passed on to the temple company and is applied to the
            // listener, not the speaker.
            if( man.IsPlayer || man.IsTempleRetire())
                return WorldData.Companys.Temples.TestPriestMasterCandidate( lsn);
        }
        return false;
    }
    //
    // あなたは神女長の候補者。
    //
    private static bool chkYouMikoMasterCandidate( AnimalData spk, AnimalData lsn)
    {
        HumanData   man = spk.GetHuman;

        if( man != null && man.IsTemple)
        {
            if( man.IsPlayer || man.IsTempleRetire())
                return WorldData.Companys.Temples.TestMikoMasterCandidate( lsn);
        }
        return false;
    }
    //
    // あなたは神官見習いの候補者。
    //
    private static bool chkYouPriestSlaveCandidate( AnimalData spk, AnimalData lsn)
    {
        HumanData   man = spk.GetHuman;

        if( man != null && man.IsTemple)
        {
            if( man.IsPlayer || man.IsTempleRetire())
                return WorldData.Companys.Temples.TestPriestSlaveCandidate( lsn);
        }
        return false;
    }
    //
    // あなたは巫女見習いの候補者。
    //
    private static bool chkYouMikoSlaveCandidate( AnimalData spk, AnimalData lsn)
    {
        HumanData   man = spk.GetHuman;

        if( man != null && man.IsTemple)
        {
            if( man.IsPlayer || man.IsTempleRetire())
                return WorldData.Companys.Temples.TestMikoSlaveCandidate( lsn);
        }
        return false;
    }
    //
    // あなたは神官長
    //
    private static bool chkPriestMaster( AnimalData spk, AnimalData lsn)
    {
        // Compares the post-holder's id stored in the temple company with the speaker's AnimalId.
        // The listener is ignored, and the three tests that follow work the same way for their
        // posts.
        if( WorldData.Companys.Temples.WhoPriestMaster == spk.AnimalId)
            return true;
        return false;
    }
    //
    // あなたは神女長
    //
    private static bool chkMikoMaster( AnimalData spk, AnimalData lsn)
    {
        if( WorldData.Companys.Temples.WhoMikoMaster == spk.AnimalId)
            return true;
        return false;
    }
    //
    // あなたは神官見習い
    //
    private static bool chkPriestSlave( AnimalData spk, AnimalData lsn)
    {
        if( WorldData.Companys.Temples.WhoPriestSlave == spk.AnimalId)
            return true;
        return false;
    }
    //
    // あなたは巫女見習い
    //
    private static bool chkMikoMaSlave( AnimalData spk, AnimalData lsn)
    {
        if( WorldData.Companys.Temples.WhoMikoSlave == spk.AnimalId)
            return true;
        return false;
    }
    //
    //	自宅到着済み
    //
    private static bool chkMyHome( AnimalData spk, AnimalData lsn)
    {
        HumanData   man;
        man = spk.GetHuman;
        // Humans use their own arrived-home flag. Any other animal falls back to comparing its
        // home area with its current area.
        if( man != null)
        {
            return man.IsArrivedHome;
        }
        return spk.HomeArea == spk.NowArea;
    }
    //
    // あなたは妊娠中
    //
    private static bool chkYouMaternity( AnimalData spk, AnimalData lsn)
    {
        HumanData   li;

        li = lsn.GetHuman;
        return li != null && li.IsPregnancy;
    }
    //
    // 私は妊娠中
    //
    private static bool chkMeMaternity( AnimalData spk, AnimalData lsn)
    {
        HumanData   hd = spk.GetHuman;

        return hd != null && hd.IsPregnancy;
    }
    //
    // どちらも妊娠していない
    //
    private static bool chkNotAllMaternity( AnimalData spk, AnimalData lsn)
    {
        HumanData   si, hi;

        si = spk.GetHuman;
        hi = lsn.GetHuman;
        // Returns false only when both are human and at least one is pregnant. A non-human on
        // either side gives true.
        if( si != null && hi != null)
        {
            if( si.IsPregnancy || hi.IsPregnancy)
                return false;
        }
        return true;
    }
    //
    // 私は結婚中
    //
    private static bool chkMeMarriaged( AnimalData spk, AnimalData lsn)
    {
        HumanData   li;

        li = spk.GetHuman;
        // The state tests that follow look at one side only and give false when that side is not
        // human.
        return li != null && li.IsMarriaged;
    }
    //
    // あなたは結婚中
    //
    private static bool chkYouMarriaged( AnimalData spk, AnimalData lsn)
    {
        HumanData   li;

        li = lsn.GetHuman;
        return li != null && li.IsMarriaged;
    }
    //
    // 私は独身
    //
    private static bool chkMeSingle( AnimalData spk, AnimalData lsn)
    {
        HumanData   li;

        li = spk.GetHuman;
        return li != null && li.IsSingle;
    }
    //
    // あなたは独身
    //
    private static bool chkYouSingle( AnimalData spk, AnimalData lsn)
    {
        HumanData   li;

        li = lsn.GetHuman;
        return li != null && li.IsSingle;
    }
    //
    // 私は主人公
    //
    private static bool chkMePC( AnimalData spk, AnimalData lsn)
    {
        // Reads IsPlayer straight from AnimalData, so no human check is needed.
        return spk.IsPlayer;
    }
    //
    // あなたは主人公
    //
    private static bool chkYouPC( AnimalData spk, AnimalData lsn)
    {
        return lsn.IsPlayer;
    }
    //******************************************************************************
    //
    // ゾーン
    //
    //******************************************************************************
    //
    // 釣り場
    //
    private static bool chkAreaFishing( AnimalData spk, AnimalData lsn)
    {
        // Area tests use the speaker's current area only. The listener's location is never
        // consulted.
        return AreaData.IsAreaFishing( spk.NowArea);
    }
    //
    // 居住地
    //
    private static bool chkAreaHomeTown( AnimalData spk, AnimalData lsn)
    {
        // The home-town test is true only when the area type is PublicSpace; Market is tested by
        // the next method.
        return AreaData.GetAreaType( spk.NowArea) == AreaData.AreaType.PublicSpace;
    }
    //
    // 商店街
    //
    private static bool chkAreaShopStreat( AnimalData spk, AnimalData lsn)
    {
        return AreaData.GetAreaType( spk.NowArea) == AreaData.AreaType.Market;
    }
    //
    // 神殿
    //
    private static bool chkAreaTemple( AnimalData spk, AnimalData lsn)
    {
        AreaName    an;
        int         i, w;

        an = spk.NowArea;
        // Linear scan of zone_temples using IsEqual. An empty table gives false.
        w = zone_temples.Length;
        for( i = 0; i < w; ++i)
        {
            if (zone_temples[i].IsEqual(an))
                return true;
        }
        return false;
    }
    //
    // 農場。
    private static bool chkAreaFarm( AnimalData spk, AnimalData lsn)
    {
        // An area counts as farm either by its area type or by being one of the named farm-side
        // areas listed below, so those areas count even when their type is something else.
        if( AreaData.GetAreaType( spk.NowArea) == AreaData.AreaType.Farm)
            return true;

        switch( spk.NowArea)
        {
        case    AreaName.area_farmstreet:
        case    AreaName.area_farm1:
        case    AreaName.area_farm2:
        case    AreaName.area_farm3:
        case    AreaName.area_farm4:
        case    AreaName.area_farm5:
        case    AreaName.area_farm6:
        case    AreaName.area_farm7:
        case    AreaName.area_farm8:
        case    AreaName.area_suburbstreet:
            return true;
        }
        return false;
    }
    //
    // あなたは戦士
    private static bool chkYouFighter( AnimalData spk, AnimalData lsn)
    {
        HumanData   hd;
        HumanData.Group group;
        hd = lsn.GetHuman;
        // Only adults are checked, so children in a fighting group return false. Knight, Gunner
        // and Striker all count as fighters.
        if( hd != null && hd.IsAdult)
        {
            group = hd.Company;
            return  group == HumanData.Group.Knight ||
                    group == HumanData.Group.Gunner ||
                    group == HumanData.Group.Striker;
        }
        return false;
    }
    private static bool chkTeam( AnimalData mob, HumanData.Group team)
    {
        HumanData   hd;
        hd = mob.GetHuman;
        // Shared by the group tests: the person must be human, adult and in exactly this Company
        // group.
        return hd != null && hd.IsAdult && hd.Company == team;
    }
    //
    // あなたは神官
    private static bool chkYouTemple( AnimalData spk, AnimalData lsn)
    {
        return chkTeam( lsn, HumanData.Group.Temple);
    }
    //
    // あなたは騎士
    private static bool chkYouKnight( AnimalData spk, AnimalData lsn)
    {
        return chkTeam( lsn, HumanData.Group.Knight);
    }
    //
    // あなたは拳闘士
    private static bool chkYouStriker( AnimalData spk, AnimalData lsn)
    {
        return chkTeam( lsn, HumanData.Group.Striker);
    }
    //
    // あなたは砲撃手
    private static bool chkYouGunner( AnimalData spk, AnimalData lsn)
    {
        return chkTeam( lsn, HumanData.Group.Gunner);
    }
    //
    // あなたは農夫
    private static bool chkYouFarm( AnimalData spk, AnimalData lsn)
    {
        return chkTeam( lsn, HumanData.Group.Farmer);
    }
    //
    // あなたは旅人
    private static bool chkYouTraveler( AnimalData spk, AnimalData lsn)
    {
        return chkTeam( lsn, HumanData.Group.Traveler);
    }
    //
    // あなたは王様
    private static bool chkYouKing( AnimalData spk, AnimalData lsn)
    {
        HumanData   hd;

        hd = lsn.GetHuman;
        if( hd != null && hd.IsKing)
            return true;
        return false;
    }
    //
    // あなたは酒場
    private static bool chkYouBar( AnimalData spk, AnimalData lsn)
    {
        StewardData hd;

        // Tavern and library checks read GetSteward, not GetHuman, so they work on steward data
        // and return false when there is none.
        hd = lsn.GetSteward;
        if( hd != null && hd.Company == StewardData.Group.Tavern)
            return true;
        return false;
    }
    //
    // あなたは図書館
    private static bool chkYouBook( AnimalData spk, AnimalData lsn)
    {
        StewardData hd;

        hd = lsn.GetSteward;
        if( hd != null && hd.Company == StewardData.Group.Library)
            return true;
        return false;
    }
    //
    // 私は旅人
    private static bool chkMeTraveler( AnimalData spk, AnimalData lsn)
    {
        return chkTeam( spk, HumanData.Group.Traveler);
    }
    //
    // あなたは来訪者
    private static bool chkYouLabel( AnimalData spk, AnimalData lsn)
    {
        return false;
    }
    //******************************************************************************
    //
    // 性格ダメージ
    //
    //******************************************************************************
    //
    // あなたは私の髪型が変わっていることに気づいた
    //
    private static bool chkYouChangeStyle( AnimalData spk, AnimalData lsn)
    {
        HumanData   man;
        HumanData   you;

        man = spk.GetHuman;
        you = lsn.GetHuman;
        if( man != null && you != null)
        {
            FriendInfo  fi;
            // Appearance-change flags are read from the speaker's friend entry for the listener,
            // looked up by ManId. With no such entry the result is false.
            fi = man.FindFriend( you.ManId);
            if( fi.IsExist)
                return fi.IsChangeHairStyle;
        }
        return false;
    }
    //
    // あなたは私の髪色が変わっていることに気づいた
    //
    private static bool chkYouChangeColor( AnimalData spk, AnimalData lsn)
    {
        HumanData   man;
        HumanData   you;

        man = spk.GetHuman;
        you = lsn.GetHuman;
        if( man != null && you != null)
        {
            FriendInfo  fi;
            fi = man.FindFriend( you.ManId);
            if( fi.IsExist)
                return fi.IsChangeHairColor;
        }
        return false;
    }
    //
    // あなたは私の服装が変わっていることに気づいた
    //
    private static bool chkYouChangeCostume( AnimalData spk, AnimalData lsn)
    {
        HumanData   man;
        HumanData   you;

        man = spk.GetHuman;
        you = lsn.GetHuman;
        if( man != null && you != null)
        {
            FriendInfo  fi;
            fi = man.FindFriend( you.ManId);
            if( fi.IsExist)
                return fi.IsChangeCostume;
        }
        return false;
    }
    //
    // あなたは私の髭の状態が変わっていることに気づいた
    //
    private static bool chkYouChangeBeard( AnimalData spk, AnimalData lsn)
    {
        HumanData   man;
        HumanData   you;

        man = spk.GetHuman;
        you = lsn.GetHuman;
        if( man != null && you != null)
        {
            FriendInfo  fi;
            fi = man.FindFriend( you.ManId);
            if( fi.IsExist)
                return fi.IsChangeBeard;
        }
        return false;
    }
    //
    // あなたは私のアクセサリが変わったことに気づいた
    //
    private static bool chkYouChangeAccessory( AnimalData spk, AnimalData lsn)
    {
        return false;
    }
    //
    // あなたは私の貴重な装備に気づいた
    //
    private static bool chkYouEquipRareWeapon( AnimalData spk, AnimalData lsn)
    {
        return false;
    }
    //
    // あなたは私の豪華な服装に気づいた
    //
    private static bool chkYouEquipRareCostume( AnimalData spk, AnimalData lsn)
    {
        return false;
    }
    //******************************************************************************
    //
    // 武闘会結果
    //
    //******************************************************************************
    //
    // 当該人物が今日の勝者か
    //
    static bool isTodayWinner( HumanData man)
    {
        // A null man, such as a non-human, is never a winner.
        if( man != null)
        {
            HumanData   wn;
            // In a DDCup year only the DDCup winner counts. In other years the Knights Choose
            // winner, the Knights Chivalric winner and the Strikers winner are each checked, and a
            // match with any one is enough.
            if( WorldData.SaveData.Today.IsDDCupYear)
            {
                wn = WorldData.Companys.DDCup.TodayWinner;
                // Winners are matched by AnimalId; getEnemy below matches by ManId.
                if( wn != null && wn.AnimalId == man.AnimalId)
                    return true;
            }
            else
            {
                wn = WorldData.Companys.Knights.GetTodayWinner( CompanyKnight.Category.Choose);
                if( wn != null && wn.AnimalId == man.AnimalId)
                    return true;
                wn = WorldData.Companys.Knights.GetTodayWinner( CompanyKnight.Category.Chivalric);
                if( wn != null && wn.AnimalId == man.AnimalId)
                    return true;
                wn = WorldData.Companys.Strikers.TodayWinner;
                if( wn != null && wn.AnimalId == man.AnimalId)
                    return true;
            }
        }
        return false;
    }
    //
    // あなたは今日の武闘会で勝利
    //
    private static bool chkYouWinBattle( AnimalData spk, AnimalData lsn)
    {
        // The lose tests below are exact negations, so anyone who did not fight today, or who is
        // not human, counts as having lost.
        return isTodayWinner( lsn.GetHuman);
    }
    //
    // あなたは今日の武闘会で敗北
    //
    private static bool chkYouLoseBattle( AnimalData spk, AnimalData lsn)
    {
        return !isTodayWinner( lsn.GetHuman);
    }
    //
    // 私は今日の武闘会で勝利
    //
    private static bool chkMeWinBattle( AnimalData spk, AnimalData lsn)
    {
        return isTodayWinner( spk.GetHuman);
    }
    //
    // 私は今日の武闘会で敗北
    //
    private static bool chkMeLoseBattle( AnimalData spk, AnimalData lsn)
    {
        return !isTodayWinner( spk.GetHuman);
    }
    static HumanData getEnemy( HumanData man)
    {
        // Returns the other fighter in the first bout that includes man; a bout with only one side
        // set can return null. Bouts are searched in the same order as isTodayWinner.
        if( man != null)
        {
            HumanData   rt, lt;
            if( WorldData.SaveData.Today.IsDDCupYear)
            {
                lt = WorldData.Companys.DDCup.TodayLeft;
                rt = WorldData.Companys.DDCup.TodayRight;
                // If man stands on the left the right fighter is returned, and the reverse. The
                // else keeps a single bout from being matched twice.
                if( lt != null && lt.ManId == man.ManId)
                    return rt;
                else
                if( rt != null && rt.ManId == man.ManId)
                    return lt;
            }
            else
            {
                lt = WorldData.Companys.Knights.GetTodayLeftFighter( CompanyKnight.Category.Choose);
                rt = WorldData.Companys.Knights.GetTodayRightFighter( CompanyKnight.Category.Choose);
                if( lt != null && lt.ManId == man.ManId)
                    return rt;
                else
                if( rt != null && rt.ManId == man.ManId)
                    return lt;
                
                lt = WorldData.Companys.Knights.GetTodayLeftFighter( CompanyKnight.Category.Chivalric);
                rt = WorldData.Companys.Knights.GetTodayRightFighter( CompanyKnight.Category.Chivalric);
                if( lt != null && lt.ManId == man.ManId)
                    return rt;
                else
                if( rt != null && rt.ManId == man.ManId)
                    return lt;

                lt = WorldData.Companys.Strikers.TodayLeftFighter;
                rt = WorldData.Companys.Strikers.TodayRightFighter;
                if( lt != null && lt.ManId == man.ManId)
                    return rt;
                else
                if( rt != null && rt.ManId == man.ManId)
                    return lt;
            }
        }
        return null; // noone
    }
    //
    // あなたは今日の武闘会で敵同士
    //
    private static bool chkYouTodayEnemy( AnimalData spk, AnimalData lsn)
    {
        HumanData   you;
        HumanData   enemy;

        you = lsn.GetHuman;
        if( you != null)
        {
            // The speaker's opponent is found first and then compared with the listener by ManId.
            // A non-human speaker gets a null enemy and so false.
            enemy = getEnemy( spk.GetHuman);
            if( enemy != null && enemy.ManId == you.ManId)
                return true;
        }
        return false;
    }
    //
    // 今日の武闘会勝敗前
    //
    private static bool chkBeforeBattle( AnimalData spk, AnimalData lsn)
    {
        int day;
        // Before the battle means hour below 2 on a day listed in battleDays. chkAfterBattle uses
        // hour 2 or later, so on a listed day exactly one of the two tests is true.
        if( (int)WorldData.SaveData.Today.ValueHour < 2)
        {
            day = WorldData.SaveData.Today.ValueDay;
            if( WorldData.SaveData.Today.IsDDCupYear)
            {
                // In a DDCup year, day 18 and any day after 20 are excluded even when listed. For
                // example, day 21 in a DDCup year gives false before battleDays is even searched.
                if( day == 18 || day > 20)
                    return false;
            }
            for( int i = 0; i < battleDays.Length; ++i)
            {
                if( battleDays[i] == day)
                    return true;
            }
        }
        return false;
    }
    //
    // 今日の武闘会勝敗後
    //
    private static bool chkAfterBattle( AnimalData spk, AnimalData lsn)
    {
        int day;
        // The mirror of chkBeforeBattle, with the same DDCup-year exclusions, for hour 2 and
        // later.
        if( (int)WorldData.SaveData.Today.ValueHour >= 2)
        {
            day = WorldData.SaveData.Today.ValueDay;
            if( WorldData.SaveData.Today.IsDDCupYear)
            {
                if( day == 18 || day > 20)
                    return false;
            }
            for( int i = 0; i < battleDays.Length; ++i)
            {
                if( battleDays[i] == day)
                    return true;
            }
        }
        return false;
    }
    //******************************************************************************
    //
    // その他
    //
    //******************************************************************************
    //
    // 年齢
    //
    private static bool chkYouAdult( AnimalData spk, AnimalData lsn)
    {
        HumanData   man;

        man = lsn.GetHuman;
        if( man != null && man.IsAdult)
            return true;
        return false;
    }
    private static bool chkMeAdult( AnimalData spk, AnimalData lsn)
    {
        HumanData   man;

        man = spk.GetHuman;
        if( man != null && man.IsAdult)
            return true;
        return false;
    }
    private static bool chkYouChild( AnimalData spk, AnimalData lsn)
    {
        HumanData   man;

        man = lsn.GetHuman;
        // Child here excludes babies, so a baby is false in both the adult and the child tests and
        // true only in chkYoubaby.
        if( man != null && man.IsChild && !man.IsBaby)
            return true;
        return false;
    }
    private static bool chkMeChild( AnimalData spk, AnimalData lsn)
    {
        HumanData   man;

        man = spk.GetHuman;
        if( man != null && man.IsChild && !man.IsBaby)
            return true;
        return false;
    }
    private static bool chkYouStudent( AnimalData spk, AnimalData lsn)
    {
        HumanData   man;

        man = lsn.GetHuman;
        if( man != null && man.IsStudent)
            return true;
        return false;
    }
    private static bool chkMeStudent( AnimalData spk, AnimalData lsn)
    {
        HumanData   man;

        man = spk.GetHuman;
        if( man != null && man.IsStudent)
            return true;
        return false;
    }
    private static bool chkYoubaby( AnimalData spk, AnimalData lsn)
    {
        HumanData   man;

        man = lsn.GetHuman;
        // A non-human listener gives false.
        if( man != null && man.IsBaby)
            return true;
        return false;
    }
    //
    // 今日か昨日は祭りの開催日
    //
    private static bool chkDayStar19( AnimalData spk, AnimalData lsn)
    {
        // Each day test compares the raw ValueDay with one fixed number that is one less than the
        // method's numeric suffix. For example, chkDayStar19 is true on ValueDay 18, and
        // chkDayNewYear01 on ValueDay 0.
        return WorldData.SaveData.Today.ValueDay == 18;
    }
    private static bool chkDayStar20( AnimalData spk, AnimalData lsn)
    {
        return WorldData.SaveData.Today.ValueDay == 19;
    }
    private static bool chkDayStar21( AnimalData spk, AnimalData lsn)
    {
        return WorldData.SaveData.Today.ValueDay == 20;
    }
    //
    // 今日か昨日は祭りの開催日
    //
    private static bool chkDayFestival07( AnimalData spk, AnimalData lsn)
    {
        return WorldData.SaveData.Today.ValueDay == 6;
    }
    private static bool chkDayFestival08( AnimalData spk, AnimalData lsn)
    {
        return WorldData.SaveData.Today.ValueDay == 7;
    }
    private static bool chkDayFestival09( AnimalData spk, AnimalData lsn)
    {
        return WorldData.SaveData.Today.ValueDay == 8;
    }
    //
    // 今日か昨日は祭りの開催日
    //
    private static bool chkDayNewYear30( AnimalData spk, AnimalData lsn)
    {
        return WorldData.SaveData.Today.ValueDay == 29;
    }
    private static bool chkDayNewYear01( AnimalData spk, AnimalData lsn)
    {
        // chkDayNewYear30 tests 29 and this method tests 0, so together they cover the two values
        // on either side of the wrap in ValueDay.
        return WorldData.SaveData.Today.ValueDay == 0;
    }
    private static bool chkDayNewYear02( AnimalData spk, AnimalData lsn)
    {
        return WorldData.SaveData.Today.ValueDay == 1;
    }
    //
    // 今日か昨日は祭りの開催日
    //
    private static bool chkDayWheat04( AnimalData spk, AnimalData lsn)
    {
        return WorldData.SaveData.Today.ValueDay == 3;
    }
    private static bool chkDayWheat05( AnimalData spk, AnimalData lsn)
    {
        return WorldData.SaveData.Today.ValueDay == 4;
    }
    private static bool chkDayWheat06( AnimalData spk, AnimalData lsn)
    {
        return WorldData.SaveData.Today.ValueDay == 5;
    }
    //
    // 今日か昨日は祭りの開催日
    //
    private static bool chkDayFruit21( AnimalData spk, AnimalData lsn)
    {
        return WorldData.SaveData.Today.ValueDay == 20;
    }
    private static bool chkDayFruit22( AnimalData spk, AnimalData lsn)
    {
        return WorldData.SaveData.Today.ValueDay == 21;
    }
    private static bool chkDayFruit23( AnimalData spk, AnimalData lsn)
    {
        return WorldData.SaveData.Today.ValueDay == 22;
    }
    //
    // 今日か昨日はエナコンドリアムの10年目の次に日
    //
    private static bool chkDayBeforeEnacon( AnimalData spk, AnimalData lsn)
    {
        // On ValueDay 19, hour below 1 falls here and hour 1 or later falls in chkDayAfterEnacon.
        // On any other day both are false.
        if( WorldData.SaveData.Today.ValueDay == 19)
        {
            if( (int)WorldData.SaveData.Today.ValueHour < 1)
                return true;
        }
        return false;
    }
	//
	// 今日か昨日はエナコンドリアムの10年目の次に日からその日の13時
	//
    private static bool chkDayAfterEnacon( AnimalData spk, AnimalData lsn)
    {
        // The counterpart of chkDayBeforeEnacon for the same ValueDay 19.
        if( WorldData.SaveData.Today.ValueDay == 19)
        {
            if( (int)WorldData.SaveData.Today.ValueHour >= 1)
                return true;
        }
        return false;
    }
    //
	// あなたは私のことを知っている
	//
    private static bool chkYouKnown( AnimalData spk, AnimalData lsn)
    {
        HumanData   man;
        HumanData   you;
        man = spk.GetHuman;
        you = lsn.GetHuman;
        // Reads the speaker's friend entry for the listener. With no entry, or a non-human on
        // either side, the result is false.
        if( man != null && you != null)
        {
            FriendInfo  fi;
            fi = man.FindFriend( you.ManId);
            if( fi.IsExist)
                return fi.IsAcquaintance;
        }
        return false;
    }
	//
	// 私はあなたのことを知っている
	//
    private static bool chkMeKnown( AnimalData spk, AnimalData lsn)
    {
        HumanData   man;
        HumanData   you;
        // The roles are swapped on purpose compared with chkYouKnown: here the listener's friend
        // entry for the speaker is read.
        man = lsn.GetHuman;
        you = spk.GetHuman;
        if( man != null && you != null)
        {
            FriendInfo  fi;
            fi = man.FindFriend( you.ManId);
            if( fi.IsExist)
                return fi.IsAcquaintance;
        }
        return false;
    }
    //******************************************************************************
    //
    // 結婚条件
    //
    //******************************************************************************
    //
    // 私は王家でお相手は私の潜在的求婚者である。
    //
    static bool isRoyalMarryNgPair( HumanData man, HumanData you)
    {
        // Symmetric test: the pair is barred when either side is royal and the other is first
        // generation or a top striker. Both arguments must be non-null because nothing here
        // checks.
        if( man.IsRoyal)
        {
            if( you.IsFirstGeneration || you.IsTopStriker)
                return true;
        }
        if( you.IsRoyal)
        {
            if( man.IsFirstGeneration || man.IsTopStriker)
                return true;
        }
        return false;
    }
    //
    // 私は王家でお相手は潜在的に求婚できない。
    //
    private static bool chkErrorKingMarry( AnimalData spk, AnimalData lsn)
    {
        HumanData   man, you;

        man = spk.GetHuman;
        you = lsn.GetHuman;
        // Reports the barred royal pair only when both are adult humans. Children or non-humans
        // always give false.
        if( man != null && you != null && man.IsAdult && you.IsAdult && isRoyalMarryNgPair( man, you))
            return true;
        return false;
    }
    //
    // 私とあなたは騎士団長と砲撃手団長
    //
    private static bool chkErrorKnightMarry( AnimalData spk, AnimalData lsn)
    {
        HumanData   man, you;
        HumanData   gunner, knight;

        man = spk.GetHuman;
        you = lsn.GetHuman;
        if( man != null && you != null && man.IsAdult && you.IsAdult)
        {
            gunner = WorldData.Companys.Gunners.Leader;
            knight = WorldData.Companys.Knights.Leader;
            // Both company leaders must exist. The pair then matches when one of the two is the
            // Gunners leader and one is the Knights leader.
            if( gunner != null && knight != null)
            {
                if( gunner.ManId == man.ManId || gunner.ManId == you.ManId)
                {
                    if( knight.ManId == man.ManId || knight.ManId == you.ManId)
                        return true;
                }
            }
        }
        return false;
    }
    //
    // 私とあなたは結婚できる関係
    //
    private static bool chkEnableMarry( AnimalData spk, AnimalData lsn)
    {
        HumanData   man, you;

        man = spk.GetHuman;
        you = lsn.GetHuman;
        // GetHuman results are passed straight to BloodData without a null check here, with true
        // as the first argument; what happens for non-humans is decided inside IsCanMarriage.
        return BloodData.IsCanMarriage( true, man, you);
    }
    //******************************************************************************
    //
    // アイテム判定
    //
    //******************************************************************************
    //
    // 主人が何かを持っている
    //
    private static bool chkYouHandItem( AnimalData spk, AnimalData lsn)
    {
        HumanData   man;

        man = lsn.GetHuman;
        // Looks at the listener's hand item; non-humans give false.
        if( man != null)
            return man.HandItem.IsExist;
        return false;
    }
    //
    // man が what のアイテムを所持
    //
    private static bool testHandItemId( HumanData man, uint what)
    {
        if( man != null)
        {
            // The id is compared only after IsExist, so an empty hand is never matched, even
            // against a zero id.
            if( man.HandItem.IsExist)
                return man.HandItemId == what;
        }
        return false;
    }
    //
    // man が what のカテゴリのアイテムを所持
    //
    private static bool testHandItemType( HumanData man, ItemType what, bool allowCharges = true)
    {
        if( man != null)
        {
            ItemData    id;
            id = man.HandItem;
            if( id.IsExist)
            {
                // With allowCharges false, any item that has charges is rejected before its type
                // is checked.
                if( allowCharges == false && id.IsCharges)
                    return false;
                return id.Type == what;
            }
        }
        return false;
    }
    //
    // man が what の種類のアイテムを所持
    //
    private static bool testHandAccessory( HumanData man, AccessoryType what)
    {
        if( man != null)
        {
            ItemData    id;
            id = man.HandItem;
            // Matches when the held item's accessory type equals what; an empty hand gives false.
            if( id.IsExist && id.GetAccessoryType() == what)
                return true;
        }
        return false;
    }

    //
    // man が what のキーワードのアイテムを所持
    //
    private static bool testHandItemFlag( HumanData man, MasterItem.Flags what)
    {
        if( man != null)
        {
            ItemData    id;
            id = man.HandItem;
            // The Flags test runs only on an existing hand item; otherwise the result is false.
            if( id.IsExist)
                return man.HandItem.TestFlag( what);
        }
        return false;
    }
    //
    // 私はお弁当所持
    //
    private static bool chkMeHandBento( AnimalData spk, AnimalData lsn)
    {
        // A packed lunch must be Food and also carry the Lunch flag; food items without the flag
        // give false.
        return spk.IsHuman && testHandItemType( spk.GetHuman, ItemType.Food) && testHandItemFlag( spk.GetHuman, MasterItem.Flags.Lunch);
    }
    //
    // 私は香水所持
    //
    private static bool chkMeHandPerfume( AnimalData spk, AnimalData lsn)
    {
        // Both sides must be human, and charge-type perfume is excluded by passing false for
        // allowCharges.
        return spk.IsHuman && lsn.IsHuman && testHandItemType( spk.GetHuman, ItemType.Perfume, false);
    }
    //
    // 私は衣装所持
    //
    private static bool chkMeHandCostume( AnimalData spk, AnimalData lsn)
    {
        HumanData       hd;

        hd = spk.GetHuman;
        if( hd != null && testHandItemType( hd, ItemType.Costume, false))
        {
            ItemData        id;
            MasterCostume   mc;
            id = hd.HandItem;
            // The held item's id is turned into costume data using the speaker's sex, so the same
            // item can map differently for men and women.
            mc = MasterCostume.CvtItem2Costume( id.Id, hd.Sex);
            // Licence costumes are rejected. A null conversion result still gives true, because
            // only an existing licence costume blocks.
            if( mc != null && mc.IsLicence)
                return false;
            return true;
        }
        return false;
    }
}
