/*
 * Decides, for one scheduled event label on a given year and day, whether the event can run, where
 * it is held, who takes part and whether the player character is its protagonist. CheckEnvironment
 * builds a new EventCheck by choosing a participant list per label from global WorldData state. It
 * uses addResult for office holders chosen by chkAct flags and addParents, addHomeFamily, addIzoku
 * and addRange for relatives and groups, most of them going through addList's filters. It then
 * scans the first listPtr entries for the player. The result is read through its properties,
 * SortCode and GetProtagonist.
 */
using System.Collections.Generic;

public class EventCheck
{
    /// <summary>
    /// Event label the check was made for; CheckEnvironment writes it directly, and a bare instance
    /// keeps Unknown.
    /// </summary>
    protected ScheduleSystem.EventLabel what;
    /// <summary>
    /// Set by CheckEnvironment when the label's conditions hold, and cleared again by its final
    /// block when no participant list exists. IsProtagonistPC and IsPlayersEvent read false while
    /// this is false, though What, Area and ListHumans still return their values.
    /// </summary>
    protected bool enableFlag;
    /// <summary>
    /// Participants in build order, so position matters: CheckEnvironment's final scan and
    /// GetProtagonist's counts both refer to leading entries. Stays null when the check is
    /// disabled.
    /// </summary>
    protected List<HumanData> listHumans;
    /// <summary>
    /// Stays unknown when the chosen case sets no area, as in DailyAngel and the default case.
    /// </summary>
    protected AreaName area;
    /// <summary>
    /// Raw protagonist flag; IsProtagonistPC gates it with enableFlag, while GetProtagonist reads
    /// it ungated.
    /// </summary>
    protected bool isProtagonistPC;
    
    /// <summary>
    /// Starts disabled with no list; CheckEnvironment fills the protected fields directly on the
    /// instance it creates.
    /// </summary>
    public EventCheck()
    {
        what = ScheduleSystem.EventLabel.Unknown;
        enableFlag = false;
        listHumans = null;
        area = AreaName.unknown;
        isProtagonistPC = false;
    }

    public ScheduleSystem.EventLabel What
    {
        get { return what; }
    }

    public bool IsEnable
    {
        get { return enableFlag; }
    }

    /// <summary>
    /// Hands out the stored list object itself, so a caller that adds or removes entries changes
    /// this check's participants.
    /// </summary>
    public List<HumanData> ListHumans
    {
        get { return listHumans; }
    }

    public AreaName Area
    {
        get { return area; }
    }

    /// <summary>
    /// Gated by enableFlag, so a bare instance or a disabled check always reads false here.
    /// </summary>
    public bool IsProtagonistPC
    {
        get { return enableFlag && isProtagonistPC; }
    }

    /// <summary>
    /// Builds a priority score from weighted bands: 40000 for DailyAngel, 20000 when the player is
    /// protagonist, 10000 when the player is anywhere in the list, 5000 when testArea is true, plus
    /// 1000 minus the label's integer value. Each band outweighs all smaller ones together (20000
    /// &gt; 10000 + 5000 + 1000), so while the label value stays between 0 and 1000 the last term
    /// only breaks ties. Example: an enabled check with label value 7, the player listed but not
    /// protagonist, testArea false, scores 10000 + 993 = 10993.
    /// </summary>
    public int SortCode(bool testArea)
    {
        int code = 0;
        // Compared on What alone, so this band applies even to a disabled check; the next two
        // bands read enableFlag and drop out then.
        if (What == ScheduleSystem.EventLabel.DailyAngel)
        {
            code += 40000;
        }
        if (IsProtagonistPC)
        {
            code += 20000;
        }
        if (IsPlayersEvent)
        {
            code += 10000;
        }
        if (testArea)
        {
            code += 5000;
        }
        // Lower label values score higher, e.g. value 3 adds 997 and value 30 adds 970.
        code += 1000 - (int)What;
        return code;
    }

    /// <summary>
    /// Searches the whole list, unlike CheckEnvironment's protagonist scan, which looks only at the
    /// first listPtr entries; a player added further back, such as an invited wedding friend,
    /// counts here but not there.
    /// </summary>
    public bool IsPlayersEvent
    {
        get
        {
            if (enableFlag && listHumans != null && listHumans.Count > 0)
            {
                if (listHumans.FindIndex(h => h.IsPlayer) >= 0)
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Picks the temple's priest master, falling back to the priest slave when the master is
    /// missing, not living, critical, IsHaveBaby, or has the ManId given in other. The slave is
    /// tested only against other, so callers filter it through addList or their own checks. With
    /// the default other of 0, only a ManId of 0 is excluded. Returns null when neither is
    /// available.
    /// </summary>
    private static HumanData getPriest(uint other = 0)
    {
        HumanData man = WorldData.Companys.Temples.GetPriestMaster;
        if (man == null || !man.IsLiving || man.IsCriticalCondition || man.IsHaveBaby || other == man.ManId)
        {
            man = WorldData.Companys.Temples.GetPriestSlave;
            if (man != null && other == man.ManId)
            {
                man = null;
            }
        }
        return man;
    }

    /// <summary>
    /// Same choice as getPriest but over the miko master and miko slave, with the same fallback
    /// rules and the same need for callers to filter the slave.
    /// </summary>
    private static HumanData getMiko(uint other = 0)
    {
        HumanData man = WorldData.Companys.Temples.GetMikoMaster;
        if (man == null || !man.IsLiving || man.IsCriticalCondition || man.IsHaveBaby || other == man.ManId)
        {
            man = WorldData.Companys.Temples.GetMikoSlave;
            if (man != null && other == man.ManId)
            {
                man = null;
            }
        }
        return man;
    }

    /// <summary>
    /// Appends at most one human: add when it is non-null, living, not critical unless
    /// allowCritical, not IsHaveBaby unless allowHaveBaby, and not already present; otherwise proxy
    /// under the same tests. A rejected add falls through to proxy for any reason, including being
    /// a duplicate, so passing the king with the husband as proxy adds the husband when the king is
    /// already listed. result must be non-null; nothing is added when both fail.
    /// </summary>
    private static void addList(List<HumanData> result, HumanData add, HumanData proxy = null, bool allowCritical = false, bool allowHaveBaby = false)
    {
        if (add != null && add.IsLiving)
        {
            if (allowCritical || !add.IsCriticalCondition)
            {
                if (allowHaveBaby || !add.IsHaveBaby)
                {
                    // Duplicates are detected by ManId, not by reference, so two HumanData objects
                    // with the same id count as one.
                    if (result.FindIndex(h => h.ManId == add.ManId) < 0)
                    {
                        result.Add(add);
                        return;
                    }
                }
            }
        }
        if (proxy != null && proxy.IsLiving)
        {
            if (allowCritical || !proxy.IsCriticalCondition)
            {
                if (allowHaveBaby || !proxy.IsHaveBaby)
                {
                    if (result.FindIndex(h => h.ManId == proxy.ManId) < 0)
                    {
                        result.Add(proxy);
                        return;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Labels for which addResult accepts the king, or the husband as proxy, even when critical or
    /// IsHaveBaby; for every other label both must pass the stricter filters.
    /// </summary>
    public static bool IsKingEvent(ScheduleSystem.EventLabel eLabel)
    {
        switch (eLabel)
        {
            case ScheduleSystem.EventLabel.OpenDDCup:
            case ScheduleSystem.EventLabel.CloseDDCup:
            case ScheduleSystem.EventLabel.DragonBattle1:
            case ScheduleSystem.EventLabel.DragonBattle2:
            //-----
            case ScheduleSystem.EventLabel.KnightNewYear:
            case ScheduleSystem.EventLabel.OpenKnight:
            case ScheduleSystem.EventLabel.CloseKnight:
            //-----
            case ScheduleSystem.EventLabel.Graduation:
            case ScheduleSystem.EventLabel.Coronation:
            case ScheduleSystem.EventLabel.NewYear:
            case ScheduleSystem.EventLabel.StarDay:
            case ScheduleSystem.EventLabel.FarmerFestival:
                {
                    return true;
                }
        }
        return false;
    }


    /// <summary>
    /// Flag set passed to addResult; values combine with | and each selects one office or group.
    /// addResult tests them in a fixed order that differs from bit order (king, prince, priest,
    /// miko, leaders, judgeA, judgeB, judgeC, knight, gunner, striker, farmer), and that order
    /// decides list positions.
    /// </summary>
    [System.Flags]
    private enum chkAct
    {
        none = 0,
        king = 1 << 0,
        priest = 1 << 1,
        miko = 1 << 2,
        leaders = 1 << 3,
        judgeA = 1 << 4,
        judgeB = 1 << 5,
        judgeC = 1 << 6,
        prince = 1 << 7,
        knight = 1 << 8,
        gunner = 1 << 9,
        striker = 1 << 10,
        farmer = 1 << 11,
    }
    /// <summary>
    /// Appends the holders selected by flags to result, creating the list when result is null, and
    /// returns it, so callers must assign the return value. Apart from leaders, each flag adds at
    /// most one person, so callers compare counts: after king|priest a count of 2 means both slots
    /// were filled. Example: addResult(null, king|priest, StarDay) with a usable king and priest
    /// yields [king, priest].
    /// </summary>
    private static List<HumanData> addResult(List<HumanData> result, chkAct flags, ScheduleSystem.EventLabel eLabel)
    {
        if (result == null)
        {
            result = new List<HumanData>();
        }
        if ((flags & chkAct.king) != chkAct.none)
        {
            HumanData man = WorldData.SaveData.KingData.Data;
            if (man != null)
            {
                // King-related labels relax the health filters for the king and the husband proxy
                // alike.
                if (IsKingEvent(eLabel))
                {
                    addList(result, man, man.GetHusband, allowCritical: true, allowHaveBaby: true);  // 国王大聖堂関連
                }
                else
                {
                    addList(result, man, man.GetHusband, allowCritical: false, allowHaveBaby: false); // 国王関連
                }
            }
        }
        // The prince, or failing that the prince's husband, under addList's default filters that
        // reject critical and IsHaveBaby humans.
        if ((flags & chkAct.prince) != chkAct.none)
        {
            HumanData man = WorldData.SaveData.KingData.PrinceData;
            if (man != null)
            {
                addList(result, man, man.GetHusband); // 王子関連
            }
        }
        if ((flags & chkAct.priest) != chkAct.none)
        {
            uint other = 0;
            // On a Critical event the living husband of the human in TodayBorn is passed as other,
            // so getPriest passes over him and falls back to the slave when he is the master.
            if (eLabel == ScheduleSystem.EventLabel.Critical)
            {
                ManID mid = WorldData.SaveData.TodayBorn;
                if (mid != null && mid.Who != 0 && mid.Data != null)
                {
                    HumanData husband = mid.Data.GetHusband;
                    if (husband != null && husband.IsLiving)
                    {
                        other = husband.ManId;
                    }
                }
            }
            addList(result, getPriest(other)); //大聖堂
        }
        if ((flags & chkAct.miko) != chkAct.none)
        {
            uint other = 0;
            // For the miko the excluded id is TodayBorn's own Who rather than a husband, so
            // getMiko passes over that person.
            if (eLabel == ScheduleSystem.EventLabel.Critical)
            {
                ManID mid = WorldData.SaveData.TodayBorn;
                if (mid != null && mid.Who != 0 && mid.Data != null)
                {
                    other = mid.Who;
                }
            }
            addList(result, getMiko(other)); //神殿
        }
        // Members are admitted even when IsHaveBaby but never when critical; Members go first,
        // then Leader.
        if ((flags & chkAct.leaders) != chkAct.none)
        {
            //幹部
            foreach (HumanData add in WorldData.Companys.Leaders.Members)
            {
                addList(result, add, allowCritical: false, allowHaveBaby: true);
            }
            //大統領はMembersに含まれている
            switch (eLabel)
            {
                // President and PresidentPartB skip the separate Leader entry; for other labels
                // addList's ManId check keeps a Leader who is also in Members from appearing
                // twice.
                case ScheduleSystem.EventLabel.President:
                case ScheduleSystem.EventLabel.PresidentPartB:
                    {
                        break;
                    }
                default:
                    {
                        addList(result, WorldData.Companys.Leaders.Leader, proxy: null, allowCritical: false, allowHaveBaby: true);
                        break;
                    }
            }
        }
        // Each remaining flag adds one named holder under default filters; a missing or filtered
        // holder adds nothing and is not reported, so the count is the caller's only signal.
        if ((flags & chkAct.judgeA) != chkAct.none)
        {
            //ナイトA
            addList(result, WorldData.GetJudgeA);
        }
        if ((flags & chkAct.judgeB) != chkAct.none)
        {
            //ナイトB
            addList(result, WorldData.GetJudgeB);
        }
        if ((flags & chkAct.judgeC) != chkAct.none)
        {
            //ストライカーズリーダー
            addList(result, WorldData.GetJudgeC);
        }
        if ((flags & chkAct.knight) != chkAct.none)
        {
            //ナイト団
            addList(result, WorldData.Companys.Knights.Leader);
        }
        if ((flags & chkAct.gunner) != chkAct.none)
        {
            //火薬団
            addList(result, WorldData.Companys.Gunners.Leader);
        }
        if ((flags & chkAct.striker) != chkAct.none)
        {
            //ストライカーズ
            addList(result, WorldData.Companys.Strikers.Leader);
        }
        if ((flags & chkAct.farmer) != chkAct.none)
        {
            //農業団
            addList(result, WorldData.Companys.Farmers.Leader);
        }
        // Never null, even when no flag produced anyone.
        return result;
    }
    /// <summary>
    /// Decides whether a death event concerns the player: true when the dead human is the player,
    /// or when the player data exists and is not living or IsDeadViewPC, or, only with kitoku true,
    /// is critical. Funeral passes false and Critical passes true. A null PlayerData with a
    /// non-player dead human gives false.
    /// </summary>
    private static bool testDeadPC(HumanData dead, bool kitoku)
    {
        if (dead != null && dead.IsPlayer)
        {
            return true;
        }
        HumanData man = WorldData.PlayerData;
        if (man != null)
        {
            if (!man.IsLiving)
            {
                return true;
            }
            if (man.IsDeadViewPC)
            {
                return true;
            }
            if (kitoku)
            {
                if (man.IsCriticalCondition)
                {
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Adds each parent id from man's profile, looked up with FindHuman and filtered by addList, so
    /// unknown, dead or critical parents are skipped and shared parents appear once. man must be
    /// non-null because its Profile is read without a check.
    /// </summary>
    private static List<HumanData> addParents(List<HumanData> result, HumanData man, bool allowHaveBaby = false)
    {
        List<uint> parents = man.Profile.Parents;
        if (parents != null && parents.Count > 0)
        {
            foreach (uint parent in parents)
            {
                addList(result, WorldData.FindHuman(parent), allowCritical: false, allowHaveBaby: allowHaveBaby);
            }
        }
        return result;
    }
    /// <summary>
    /// Expands every human already in result with their parents. The copy in loop is needed because
    /// addParents appends to result while it is walked, and a List enumerator throws when its list
    /// changes. Parents added here are not expanded in turn. Example: [childA, childB] sharing
    /// parents p1 and p2 becomes [childA, childB, p1, p2].
    /// </summary>
    private static List<HumanData> addParents(List<HumanData> result, bool allowHaveBaby = false)
    {
        if (result != null && result.Count > 0)
        {
            List<HumanData> loop = new List<HumanData>(result);
            foreach (HumanData man in loop)
            {
                result = addParents(result, man, allowHaveBaby);
            }
        }
        return result;
    }
    /// <summary>
    /// Adds every living human in DictHumans sharing man's HomeArea who is not a fetus, a baby or
    /// IsEnemyPvP, then filtered by addList without critical or IsHaveBaby entries; man is included
    /// when he passes. Returns result unchanged when man or DictHumans is null; otherwise result
    /// must be non-null.
    /// </summary>
    private static List<HumanData> addHomeFamily(List<HumanData> result, HumanData man)
    {
        if (man != null && WorldData.Companys.DictHumans != null)
        {
            List<HumanData> home = new List<HumanData>();
            foreach (HumanData one in WorldData.Companys.DictHumans.Values)
            {
                if (one.IsLiving && !one.IsFetus && !one.IsBaby && !one.IsEnemyPvP && one.HomeArea == man.HomeArea)
                {
                    home.Add(one);
                }
            }
            if (home != null && home.Count > 0)
            {
                foreach (HumanData add in home)
                {
                    addList(result, add, proxy: null, allowCritical: false, allowHaveBaby: false);
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Gathers the relatives of dead in a fixed order: parents, home family, living children who
    /// are neither fetus nor baby, then at most one friend. The friend loop stops at the first
    /// ListFriends entry whose human is living and neither fetus nor baby, even if addList then
    /// rejects that human as critical, IsHaveBaby or already listed. result must be non-null when
    /// dead is non-null.
    /// </summary>
    private static List<HumanData> addIzoku(List<HumanData> result, HumanData dead)
    {
        if (dead != null)
        {
            result = addParents(result, dead, allowHaveBaby: false);
            result = addHomeFamily(result, dead);

            List<uint> children = dead.Profile.Children;
            if (children != null && children.Count > 0)
            {
                foreach (uint child in children)
                {
                    HumanData man = WorldData.FindLifeHuman(child);
                    if (man != null && !man.IsFetus && !man.IsBaby)
                    {
                        addList(result, man, allowCritical: false, allowHaveBaby: false);
                    }
                }
            }
            if(dead.ListFriends != null)
            {
                for(int i = 0; i < dead.ListFriends.Length; ++i)
                {
                    if(dead.ListFriends[i].Data != null)
                    {
                        HumanData man = dead.ListFriends[i].Data.GetHuman;
                        if(man != null && man.IsLiving && !man.IsFetus && !man.IsBaby)
                        {
                            addList(result, man, allowCritical: false, allowHaveBaby: false);
                            break;
                        }
                    }
                }
            }
        }
        return result;
    }
    /// <summary>
    /// Appends each living, non-critical human in add without addList's duplicate check, and
    /// creates result only when add has entries. Example: addRange(null, null) and addRange(null,
    /// an empty list) both return null, which the tournament cases read as no pair found.
    /// </summary>
    private static List<HumanData> addRange(List<HumanData> result, List<HumanData> add)
    {
        if (add != null && add.Count > 0)
        {
            if (result == null)
            {
                result = new List<HumanData>();
            }
            foreach (HumanData man in add)
            {
                if (man.IsLiving && !man.IsCriticalCondition)
                {
                    result.Add(man);
                }
            }
        }
        return result;
    }
    public static bool updateProtagonist(ScheduleSystem.EventLabel eLabel, HumanData man)
    {
        //今はパートナーを選択することができていないのでスキップ
        return false;
    }

    public static HumanData FindTempleSubstitute(bool isMale, uint mosyuId)
    {
        HumanData man = WorldData.SaveData.KingData.Data;
        if (man != null)
        {
            if (man.ManId != mosyuId)
            {
                if (man.IsLiving && man.IsAdult && !man.IsCriticalCondition && !man.IsHaveBaby && !man.IsTemple)
                {
                    if (((man.IsMale && isMale) || (man.IsFemale && !isMale)))
                    {
                        return man;
                    }
                }
            }
            // The husband is tried whether the king failed on sex, on health or on being mosyuId.
            man = man.GetHusband;
            if (man != null)
            {
                if (man.ManId != mosyuId)
                {
                    if (man.IsLiving && man.IsAdult && !man.IsCriticalCondition && !man.IsHaveBaby && !man.IsTemple)
                    {
                        if (((man.IsMale && isMale) || (man.IsFemale && !isMale)))
                        {
                            return man;
                        }
                    }
                }
            }
        }
        List<HumanData> result = new List<HumanData>();
        foreach (HumanData search in WorldData.Companys.DictHumans.Values)
        {
            if (search.ManId != mosyuId)
            {
                if (search.IsLiving && search.IsAdult && !search.IsCriticalCondition && !search.IsHaveBaby && !search.IsTemple)
                {
                    if (((search.IsMale && isMale) || (search.IsFemale && !isMale)))
                    {
                        result.Add(search);
                    }

                }
            }
        }
        if (result.Count > 0)
        {
            // Ascending by BirthDay.Value through subtraction, so result[0] has the smallest
            // value; List.Sort is unstable, so ties have no fixed winner.
            result.Sort((x, y) => { return x.BirthDay.Value - y.BirthDay.Value; });
            return result[0];
        }
        return null;
    }

    /// <summary>
    /// Asks the schedule manager for the label's area and returns err when the game system or its
    /// schedule manager is absent or the area fails IsEnable; each CheckEnvironment case passes its
    /// own fallback.
    /// </summary>
    private static AreaName getEventArea(ScheduleSystem.EventLabel eLabel, AreaName err = AreaName.unknown)
    {
        GameSystem gs = GameSystem.Instance;
        if (gs != null && gs.ScheduleManager != null)
        {
            AreaName area = gs.ScheduleManager.GetEventArea(eLabel);
            if (area.IsEnable())
            {
                return area;
            }
        }
        return err;
    }
    /// <summary>
    /// スクリーンへ表示要求できるか？
    /// </summary>
    /// <param name="pc">ユーザー</param>
    /// <returns>スクリーンに表示を要求できる場合には0~で、出来ない場合には-1を返す、戻値はリストから登場するフラグ値</returns>
    public int GetProtagonist(HumanData pc)
    {
        // Uses the raw isProtagonistPC rather than IsProtagonistPC, so -1 depends on the player
        // and that flag, not on enableFlag.
        if (pc.IsPlayer && isProtagonistPC)
        {
            return -1;
        }
        // Otherwise the result is a count of leading participants per label, mostly the same
        // number CheckEnvironment used as listPtr; labels without a case keep 0.
        int result = 0;
        switch (what)
        {
            case ScheduleSystem.EventLabel.Funeral:
                {
                    result = 4;
                    break;
                }
            case ScheduleSystem.EventLabel.Critical:
                {
                    result = 2;
                    break;
                }
            // 2 covers the mother and the miko; 3 reaches the husband when he is the player,
            // matching the list order CheckEnvironment builds for Born.
            case ScheduleSystem.EventLabel.Born:   /* 産婆,母親 */
                {
                    result = 2;
                    ManID mid = WorldData.SaveData.TodayBorn;
                    if (mid != null && mid.Data != null)
                    {
                        if (mid.Data.GetHusband != null)
                        {
                            if (mid.Data.GetHusband.IsPlayer)
                            {
                                result = 3;
                            }
                        }
                    }
                    break;
                }
            case ScheduleSystem.EventLabel.School:
                {
                    result = 0;
                    break;
                }
            case ScheduleSystem.EventLabel.MarriagePartA:
            case ScheduleSystem.EventLabel.MarriagePartB:
                {
                    result = 3;
                    break;
                }
            case ScheduleSystem.EventLabel.StrikersLeague1:
            case ScheduleSystem.EventLabel.StrikersLeague2:
                {
                    // Reads today's day rather than the event's day: when it is 22 only one
                    // leading entry counts, otherwise the whole list. listHumans must be non-null
                    // here.
                    if (WorldData.SaveData.Today.ValueDay == 22)
                    {
                        result = 1;
                    }
                    else
                    {
                        result = listHumans.Count;
                    }
                    break;
                }
            //---------------------
            case ScheduleSystem.EventLabel.Admission:
            case ScheduleSystem.EventLabel.Graduation:
            case ScheduleSystem.EventLabel.Assembly:
            case ScheduleSystem.EventLabel.President:
            case ScheduleSystem.EventLabel.PresidentPartB:
            case ScheduleSystem.EventLabel.AssemblyPartB:
            case ScheduleSystem.EventLabel.AssemblyPartC:
            case ScheduleSystem.EventLabel.AssemblyPartD:
                {
                    // These labels count every participant and need listHumans to be non-null.
                    result = listHumans.Count;
                    break;
                }
            case ScheduleSystem.EventLabel.OpenDDCup:
            case ScheduleSystem.EventLabel.CloseDDCup:
            case ScheduleSystem.EventLabel.DragonDropCup1:
            case ScheduleSystem.EventLabel.DragonDropCup2:
            case ScheduleSystem.EventLabel.DragonSlayer:
            case ScheduleSystem.EventLabel.DragonBattle1:
            case ScheduleSystem.EventLabel.DragonBattle2:

            //-----
            case ScheduleSystem.EventLabel.OpenKnight:
            case ScheduleSystem.EventLabel.CloseKnight:
            case ScheduleSystem.EventLabel.KnightCup1:
            case ScheduleSystem.EventLabel.KnightCup2:
            //-----
            case ScheduleSystem.EventLabel.OpenChoose:
            case ScheduleSystem.EventLabel.CloseChoose:
            case ScheduleSystem.EventLabel.ChooseCup1:
            case ScheduleSystem.EventLabel.ChooseCup2:
            //-----
            case ScheduleSystem.EventLabel.OpenStrikersLeague:
            case ScheduleSystem.EventLabel.CloseStrikersLeague:
            //-----
            case ScheduleSystem.EventLabel.Contest:
            case ScheduleSystem.EventLabel.ContestPartB:
            case ScheduleSystem.EventLabel.ContestPartC:
            //-----
                {
                    result = listHumans.Count;
                    break;
                }
            case ScheduleSystem.EventLabel.NewYear:
                {
                    result = 3; /* 年始は3 */
                    break;
                }
            // These labels leave the result at 0; CheckEnvironment decides their protagonist
            // through explicit flags, not a listPtr scan.
            case ScheduleSystem.EventLabel.Coronation:
            case ScheduleSystem.EventLabel.StarDay:
            //-----
            case ScheduleSystem.EventLabel.KnightNewYear: /* 全体 */
            case ScheduleSystem.EventLabel.KnightYearEnd: /* 全体 */
            //-----
            case ScheduleSystem.EventLabel.StrikersNewYear: /* 全体模擬戦 */
            case ScheduleSystem.EventLabel.StrikersYearEnd: /* 全体試合 */
            //-----
            case ScheduleSystem.EventLabel.GunnerNewYear: /* 全体式  */
            case ScheduleSystem.EventLabel.GunnerYearEnd: /* 全体儀式 */
            case ScheduleSystem.EventLabel.GunnerElection: /* 投票者 神官  */
            case ScheduleSystem.EventLabel.GunnerElectionPartB:
            //-----
            case ScheduleSystem.EventLabel.FarmerNewYear: /* 全体儀式 */
            case ScheduleSystem.EventLabel.FarmerWheatCropBeg: /* 全体挨拶 */
            case ScheduleSystem.EventLabel.FarmerWheatCropEnd: /* 全体労い */
            case ScheduleSystem.EventLabel.FarmerFruitCropBeg: /* 全体挨拶 */
            case ScheduleSystem.EventLabel.FarmerFruitCropEnd: /* 全体労い */
            case ScheduleSystem.EventLabel.FarmerWheatPlantBeg: /* 全体挨拶 */
            case ScheduleSystem.EventLabel.FarmerWheatPlantEnd: /* 全体労い */
            case ScheduleSystem.EventLabel.FarmerYearEnd: /* 全体挨拶 */
                {
                    break;
                }
            // Counts the king slot and the priest that CheckEnvironment requires at the head of
            // the FarmerFestival list.
            case ScheduleSystem.EventLabel.FarmerFestival:
                {
                    result = 2;
                    break;
                }
            case ScheduleSystem.EventLabel.Festival1: /* 釣り大会の人たち */
                {
                    result = listHumans.Count;
                    break;
                }
            case ScheduleSystem.EventLabel.DailyAngel: /* NPCではない。PCが実行中だということを確認する意味合い */
                {
                    result = 1;
                    break;
                }
        }
        return result;
    }
    
    /// <summary>
    /// Builds a new EventCheck for eLabel on year and day. Most cases run only when year is the
    /// current year, and day-specific ones also need day to be today or, for tournament pairings
    /// and Coronation, tomorrow. Each case fills listHumans, sets area and enableFlag, and sets
    /// listPtr to how many leading entries the final block scans for the player; some set
    /// isProtagonistPC directly. The wedding case can append a telop and cancel a wedding as a side
    /// effect.
    /// </summary>
    public static EventCheck CheckEnvironment(ScheduleSystem.EventLabel eLabel, int year, int day)
    {
        EventCheck result = new EventCheck();
        result.what = eLabel;
        result.enableFlag = false;
        List<HumanData> listHumans = null;
        List<HumanData> candidate = null;
        int today = WorldData.SaveData.Today.ValueDay;
        HumanData man = null;
        // Zero means no scan in the final block; cases that set the protagonist themselves leave
        // it at 0.
        int listPtr = 0;
        switch (eLabel)
        {
            // Needs TodayDead on today's date; on any other day mid stays null and the check stays
            // disabled. The list starts with the dead human, then the mosyu from ScanMosyu, then
            // officiants, then relatives from addIzoku.
            case ScheduleSystem.EventLabel.Funeral:
                {
                    if (WorldData.SaveData.Today.ValueYear == year)
                    {
                        ManID mid = null;
                        if (today == day)
                        {
                            mid = WorldData.SaveData.TodayDead;
                        }
                        if (mid != null && mid.Data != null)
                        {
                            result.area = getEventArea(eLabel, AreaName.area_catacombe);
                            listHumans = new List<HumanData>();
                            listHumans.Add(mid.Data);
                            HumanData mosyu = WorldData.ScanMosyu(eLabel);
                            if (mosyu != null)
                            {
                                listHumans.Add(mosyu);
                                // The mosyu stays in the list either way; the variable is nulled
                                // only to route the officiant choice, so a non-temple mosyu leads
                                // to the else branch.
                                if (!mosyu.IsTemple)
                                {
                                    mosyu = null;
                                }
                            }
                            if (mosyu != null)
                            {
                                HumanData priest = getPriest(mosyu.ManId);
                                // When the mourner is a temple member, the officiants must be
                                // other people. If getPriest or getMiko gives no usable result,
                                // FindTempleSubstitute supplies a substitute of the matching sex.
                                if (priest == null || !priest.IsLiving || priest.IsCriticalCondition || priest.IsHaveBaby || mosyu.ManId == priest.ManId)
                                {
                                    priest = FindTempleSubstitute(isMale: true, mosyuId: mosyu.ManId);
                                }
                                if (priest != null)
                                {
                                    addList(listHumans, priest);
                                }
                                // priest is reused for the miko pick, and the substitute search
                                // asks for isMale false.
                                priest = getMiko(mosyu.ManId);
                                if (priest == null || !priest.IsLiving || priest.IsCriticalCondition || priest.IsHaveBaby || mosyu.ManId == priest.ManId)
                                {
                                    priest = FindTempleSubstitute(isMale: false, mosyuId: mosyu.ManId);
                                }
                                if (priest != null)
                                {
                                    addList(listHumans, priest);
                                }
                            }
                            else
                            {
                                // With no temple mosyu, priest and miko come from addResult with
                                // no exclusion, since other stays 0 for Funeral.
                                listHumans = addResult(listHumans, chkAct.priest | chkAct.miko, eLabel);
                            }
                            listHumans = addIzoku(listHumans, mid.Data); /* 遺族会話 */
                            // kitoku is false, so a critical but living player does not count. A
                            // counted player not yet listed is appended at the end, outside the
                            // first listPtr entries, which is why the flag is set directly.
                            if (testDeadPC(mid.Data, false))
                            {
                                if (listHumans.FindIndex(d => d.IsPlayer) < 0)
                                {
                                    listHumans.Add(WorldData.PlayerData);
                                }
                                result.isProtagonistPC = true;
                            }
                            result.enableFlag = true;
                            // With a mosyu and both officiants present, the four scanned entries
                            // are the dead human, the mosyu and the two officiants.
                            listPtr = 4;
                        }
                    }
                    break;
                }
            // Uses TomorrowDead and holds the event at that human's BedArea, with no getEventArea
            // fallback. Priest and miko come from two addResult calls in the same order one
            // combined call would give; both pass Critical, so addResult's TodayBorn exclusions
            // apply.
            case ScheduleSystem.EventLabel.Critical:
                {
                    if (WorldData.SaveData.Today.ValueYear == year)
                    {
                        ManID mid = null;
                        if (today == day)
                        {
                            mid = WorldData.SaveData.TomorrowDead;
                        }
                        if (mid != null && mid.Data != null)
                        {
                            result.area = mid.Data.BedArea;
                            listHumans = new List<HumanData>();
                            listHumans.Add(mid.Data);
                            listHumans = addResult(listHumans, chkAct.priest, eLabel);
                            listHumans = addResult(listHumans, chkAct.miko, eLabel);
                            listHumans = addIzoku(listHumans, mid.Data);
                            // kitoku true makes a critical player count as well as a dead one.
                            if (testDeadPC(mid.Data, true))
                            {
                                if (listHumans.FindIndex(d => d.IsPlayer) < 0)
                                {
                                    listHumans.Add(WorldData.PlayerData);
                                }
                                result.isProtagonistPC = true;
                            }
                            result.enableFlag = true;
                            // Scans the dying human and the next entry, which is the priest when
                            // one was found.
                            listPtr = 2;
                        }
                    }
                    break;
                }

            // Uses TodayBorn and that human's BedArea. The list is the mother, the miko, the
            // husband and his parents, then the mother's parents; listPtr 2 is raised to 3 when
            // the husband is the player so that, with a miko present, his position is scanned.
            case ScheduleSystem.EventLabel.Born:
                {
                    if (WorldData.SaveData.Today.ValueYear == year)
                    {
                        ManID mid = null;
                        if (today == day)
                        {
                            mid = WorldData.SaveData.TodayBorn;
                        }
                        if (mid != null && mid.Data != null)
                        {
                            result.area = mid.Data.BedArea;
                            listHumans = new List<HumanData>();
                            listHumans.Add(mid.Data);
                            listHumans = addResult(listHumans, chkAct.miko, eLabel);
                            listPtr = 2;

                            if (mid.Data.GetHusband != null)
                            {
                                addList(listHumans, mid.Data.GetHusband);
                                listHumans = addParents(listHumans, mid.Data.GetHusband, allowHaveBaby: false);
                                if (mid.Data.GetHusband.IsPlayer)
                                {
                                    listPtr = 3;
                                }
                            }
                            listHumans = addParents(listHumans, mid.Data, allowHaveBaby: false);
                            result.enableFlag = true;
                        }
                    }
                    break;
                }
            // Starts from the kindergarten list, adds each child's parents with IsHaveBaby allowed
            // and then the priest; the whole list is scanned for the player.
            case ScheduleSystem.EventLabel.Admission:
                {
                    if (WorldData.SaveData.Today.ValueYear == year)
                    {
                        listHumans = WorldData.Companys.School.Kindergarten();

                        if (listHumans != null && listHumans.Count > 0)
                        {
                            listHumans = addParents(listHumans, allowHaveBaby: true);       // 親たちもいますよ。                      
                            listHumans = addResult(listHumans, chkAct.priest, eLabel);      // 神官が出ます
                            result.area = getEventArea(eLabel, AreaName.area_school);
                            result.enableFlag = true;
                            listPtr = listHumans.Count;
                        }
                    }
                    break;
                }
            // The teacher goes to position 0 of the list AllStudents returned; without a teacher
            // the check stays disabled even with students. listPtr 0 skips the final scan, so this
            // case never marks the player as protagonist.
            case ScheduleSystem.EventLabel.School:
                {
                    if (WorldData.SaveData.Today.ValueYear == year)
                    {
                        listHumans = WorldData.Companys.School.AllStudents;

                        if (listHumans != null && listHumans.Count > 0)
                        {
                            HumanData teacher = WorldData.Companys.School.GetTodayTeacher; // 先生が出ます。
                            if (teacher != null)
                            {
                                listHumans.Insert(0, teacher);
                                result.area = getEventArea(eLabel, AreaName.area_classroom);
                                result.enableFlag = true;
                                listPtr = 0;                         // 先生から挨拶する
                            }
                        }
                    }
                    break;
                }
            // Third-year students, their parents, then king and priest; the whole list is scanned.
            case ScheduleSystem.EventLabel.Graduation:
                {
                    if (WorldData.SaveData.Today.ValueYear == year)
                    {
                        listHumans = WorldData.Companys.School.Student3rd;

                        if (listHumans != null && listHumans.Count > 0)
                        {
                            listHumans = addParents(listHumans, allowHaveBaby: false);  // 親たちもいます。
                            listHumans = addResult(listHumans, chkAct.king | chkAct.priest, eLabel);      // 王様 神官が出ます。
                            result.area = getEventArea(eLabel, AreaName.area_thrones);
                            result.enableFlag = true;
                            listPtr = listHumans.Count;
                        }
                    }
                    break;
                }
            // No year check: only whether day is a holiday and whether it is today or tomorrow. On
            // a holiday nothing is built and the check stays disabled. listPtr stays 0, so the
            // protagonist comes only from the explicit test below.
            case ScheduleSystem.EventLabel.Coronation:
                {
                    if (GameDate.IsHolidayValue(day))
                    {  // 祝日は公式行事ではない
                    }
                    else
                    {
                        if (today == day)
                        {
                            // Today's event needs a king not yet crowned, and brings king, priest,
                            // miko, the four company leaders, the home families of king and
                            // prince, and the king's parents.
                            if (!WorldData.SaveData.KingData.IsCoronation)
                            {
                                if (WorldData.SaveData.KingData.Data != null)
                                {
                                    listHumans = addResult(null, chkAct.king | chkAct.priest | chkAct.miko | chkAct.knight | chkAct.gunner | chkAct.striker | chkAct.farmer, eLabel);  // 国王様 神官様が出ます
                                    listHumans = addHomeFamily(listHumans, WorldData.SaveData.KingData.Data);
                                    listHumans = addHomeFamily(listHumans, WorldData.SaveData.KingData.PrinceData);
                                    listHumans = addParents(listHumans, WorldData.SaveData.KingData.Data, allowHaveBaby: false);
                                }
                            }
                        }
                        else if (today + 1 == day)
                        {
                            // The day before, a list is built only when the king is critical, with
                            // the prince taking the king's place in the flags.
                            if (WorldData.SaveData.KingData.Data != null)
                            {
                                if (WorldData.SaveData.KingData.Data.IsCriticalCondition)
                                {   // 国王の体調が悪い場合は王子様に交代が告示される
                                    listHumans = addResult(null, chkAct.priest | chkAct.miko | chkAct.prince | chkAct.knight | chkAct.gunner | chkAct.striker | chkAct.farmer, eLabel);  //王子様が出ます
                                    listHumans = addHomeFamily(listHumans, WorldData.SaveData.KingData.Data);
                                    listHumans = addHomeFamily(listHumans, WorldData.SaveData.KingData.PrinceData);
                                    if (WorldData.SaveData.KingData.PrinceData != null)
                                    {
                                        listHumans = addParents(listHumans, WorldData.SaveData.KingData.PrinceData, allowHaveBaby: false);
                                    }
                                }
                            }
                        }
                        // Both branches meet here; with no list or an empty one the check stays
                        // disabled.
                        if (listHumans != null && listHumans.Count > 0)
                        {
                            result.area = getEventArea(eLabel, AreaName.area_thrones);
                            result.enableFlag = true;
                            // The player is protagonist as king, priest or miko; getPriest and
                            // getMiko are called afresh, independent of who was actually added.
                            if (WorldData.SaveData.KingData.IsKingPC || (getPriest() != null && getPriest().IsPlayer) || (getMiko() != null && getMiko().IsPlayer))
                            {
                                result.isProtagonistPC = true;
                            }
                        }
                    }
                    break;
                }
            // Needs both the king slot and the priest, then adds the four company leaders. listPtr
            // stays 0; the protagonist comes from IsKingPC and the current priest.
            case ScheduleSystem.EventLabel.StarDay:
                {
                    if (WorldData.SaveData.Today.ValueYear == year)
                    {
                        listHumans = addResult(null, chkAct.king | chkAct.priest, eLabel);  // 国王、神官
                        if (listHumans != null && listHumans.Count >= 2)
                        {
                            listHumans = addResult(listHumans, chkAct.knight | chkAct.gunner | chkAct.striker | chkAct.farmer, eLabel);  // 各団体 4名が集まる
                            result.area = getEventArea(eLabel, AreaName.area_altar);
                            result.enableFlag = true;
                            if (WorldData.SaveData.KingData.IsKingPC || getPriest().IsPlayer)
                            {
                                result.isProtagonistPC = true;
                            }
                        }
                    }
                    break;
                }
            // A count of at least 3 means king slot, priest and miko were all filled, since each
            // of those flags adds at most one; listPtr 3 then scans exactly those three.
            case ScheduleSystem.EventLabel.NewYear:
                {
                    if (WorldData.SaveData.Today.ValueYear == year)
                    {
                        listHumans = addResult(null, chkAct.king | chkAct.priest | chkAct.miko, eLabel);  // 王家、神殿
                        if (listHumans != null && listHumans.Count >= 3)
                        {
                            listHumans = addResult(listHumans, chkAct.knight | chkAct.gunner | chkAct.striker | chkAct.farmer, eLabel);  // 団4名
                            listHumans = addHomeFamily(listHumans, WorldData.SaveData.KingData.Data);  // 王家城住み家族を含める
                            listHumans = addHomeFamily(listHumans, WorldData.SaveData.KingData.PrinceData); // 現在は住み家族しか含めない
                            result.area = getEventArea(eLabel, AreaName.area_thrones);
                            result.enableFlag = true;
                            listPtr = 3;
                        }
                    }
                    break;
                }
            //----------------------------------------------------
            //----------------------------------------------------
            //----------------------------------------------------

            case ScheduleSystem.EventLabel.KnightNewYear: /* 全体 */
                {
                    // All knight members minus critical ones, removed in place on the list
                    // AllMembers returned. The king is appended after the members; IsKingPC or
                    // IsLeaderPC sets the protagonist directly and listPtr stays 0.
                    if (WorldData.SaveData.Today.ValueYear == year)
                    {
                        listHumans = WorldData.Companys.Knights.AllMembers;
                        if (listHumans != null && listHumans.Count > 0)
                        {
                            listHumans.RemoveAll(r => r.IsCriticalCondition);
                        }
                        if (listHumans != null && listHumans.Count > 0)
                        {
                            result.area = getEventArea(eLabel, AreaName.area_castlegarden);
                            result.enableFlag = true;

                            listHumans = addResult(listHumans, chkAct.king, eLabel);
                            if (WorldData.SaveData.KingData.IsKingPC || WorldData.Companys.Knights.IsLeaderPC)
                            {
                                result.isProtagonistPC = true;
                            }
                        }
                    }
                    break;
                }
            // Same as KnightNewYear but without the king; only the knight leader being the player
            // sets the protagonist.
            case ScheduleSystem.EventLabel.KnightYearEnd: /* 全体 */
                {
                    if (WorldData.SaveData.Today.ValueYear == year)
                    {
                        listHumans = WorldData.Companys.Knights.AllMembers;
                        if (listHumans != null && listHumans.Count > 0)
                        {
                            listHumans.RemoveAll(r => r.IsCriticalCondition);
                        }
                        if (listHumans != null && listHumans.Count > 0)
                        {
                            result.area = getEventArea(eLabel, AreaName.area_castlegarden);
                            result.enableFlag = true;

                            if (WorldData.Companys.Knights.IsLeaderPC)
                            {
                                result.isProtagonistPC = true;
                            }
                        }
                    }
                    break;
                }
            // Members minus critical ones in the workshop area; only the strikers leader being the
            // player sets the protagonist.
            case ScheduleSystem.EventLabel.StrikersNewYear: /* 全体模擬戦 */
            case ScheduleSystem.EventLabel.StrikersYearEnd: /* 全体試合 */
                {
                    if (WorldData.SaveData.Today.ValueYear == year)
                    {
                        listHumans = WorldData.Companys.Strikers.AllMembers;
                        if (listHumans != null && listHumans.Count > 0)
                        {
                            listHumans.RemoveAll(r => r.IsCriticalCondition);
                        }
                        if (listHumans != null && listHumans.Count > 0)
                        {
                            result.area = getEventArea(eLabel, AreaName.area_workshop_s);
                            result.enableFlag = true;

                            if (WorldData.Companys.Strikers.IsLeaderPC)
                            {
                                result.isProtagonistPC = true;
                            }
                        }
                    }
                    break;
                }
            // Uses CurrentMembers rather than AllMembers, held in the hall; only the gunner leader
            // being the player sets the protagonist.
            case ScheduleSystem.EventLabel.GunnerNewYear: /* 全体式  */
            case ScheduleSystem.EventLabel.GunnerYearEnd: /* 全体儀式 */
                {
                    if (WorldData.SaveData.Today.ValueYear == year)
                    {
                        listHumans = WorldData.Companys.Gunners.CurrentMembers;
                        if (listHumans != null && listHumans.Count > 0)
                        {
                            listHumans.RemoveAll(r => r.IsCriticalCondition);
                        }
                        if (listHumans != null && listHumans.Count > 0)
                        {
                            result.area = getEventArea(eLabel, AreaName.area_hall);
                            result.enableFlag = true;

                            if (WorldData.Companys.Gunners.IsLeaderPC)
                            {
                                result.isProtagonistPC = true;
                            }
                        }
                    }
                    break;
                }
            // Critical members are not removed here; the priest is appended, and the player
            // becomes protagonist as the current priest or, failing that, when VoteMember lists
            // them. Enabled whenever CurrentMembers is non-empty.
            case ScheduleSystem.EventLabel.GunnerElection: /* 投票者 神官  */
            case ScheduleSystem.EventLabel.GunnerElectionPartB:
                {
                    if (WorldData.SaveData.Today.ValueYear == year)
                    {
                        listHumans = WorldData.Companys.Gunners.CurrentMembers;
                        if (listHumans != null && listHumans.Count > 0)
                        {
                            listHumans = addResult(listHumans, chkAct.priest, eLabel);

                            result.area = getEventArea(eLabel, AreaName.area_hall);
                            result.enableFlag = true;
                            if (getPriest() != null && getPriest().IsPlayer)
                            { /* 司会神官=>反応する */
                                result.isProtagonistPC = true;
                            }
                            else
                            {   /* 抽選=>反応する */
                                List<HumanData> IsVotes = WorldData.Companys.Gunners.VoteMember();
                                if (IsVotes != null && IsVotes.Count > 0)
                                {
                                    if (IsVotes.FindIndex(v => v.IsPlayer) >= 0)
                                    {
                                        result.isProtagonistPC = true;
                                    }
                                }
                            }
                        }
                    }
                    break;
                }
            // All eight farmer labels share this body; FarmerWheatCropBeg and FarmerWheatPlantBeg
            // never set the protagonist, the other six do when the farmer leader is the player.
            case ScheduleSystem.EventLabel.FarmerNewYear: /* 全体儀式 */
            case ScheduleSystem.EventLabel.FarmerWheatCropBeg: /* 全体挨拶 */
            case ScheduleSystem.EventLabel.FarmerWheatCropEnd: /* 全体労い */
            case ScheduleSystem.EventLabel.FarmerFruitCropBeg: /* 全体挨拶 */
            case ScheduleSystem.EventLabel.FarmerFruitCropEnd: /* 全体労い */
            case ScheduleSystem.EventLabel.FarmerWheatPlantBeg: /* 全体挨拶 */
            case ScheduleSystem.EventLabel.FarmerWheatPlantEnd: /* 全体労い */
            case ScheduleSystem.EventLabel.FarmerYearEnd: /* 全体挨拶 */
                {
                    if (WorldData.SaveData.Today.ValueYear == year)
                    {
                        listHumans = WorldData.Companys.Farmers.AllMembers;
                        if (listHumans != null && listHumans.Count > 0)
                        {
                            listHumans.RemoveAll(r => r.IsCriticalCondition);
                        }
                        if (listHumans != null && listHumans.Count > 0)
                        {
                            result.area = getEventArea(eLabel, AreaName.area_farmstreet);
                            result.enableFlag = true;

                            switch (eLabel)
                            {
                                case ScheduleSystem.EventLabel.FarmerWheatCropBeg:
                                case ScheduleSystem.EventLabel.FarmerWheatPlantBeg:
                                    {
                                        break;
                                    }
                                default:
                                    {
                                        if (WorldData.Companys.Farmers.IsLeaderPC)
                                        {
                                            result.isProtagonistPC = true;
                                        }
                                        break;
                                    }
                            }
                        }
                    }
                    break;
                }
            // Needs king slot and priest; GetGossipEnaKing and GetGossipEnaQueen follow through
            // addList, then the four company leaders. listPtr 2 scans the king slot and the
            // priest.
            case ScheduleSystem.EventLabel.FarmerFestival:
                {
                    if (WorldData.SaveData.Today.ValueYear == year)
                    {
                        listHumans = addResult(null, chkAct.king | chkAct.priest, eLabel);  // 国王、神官
                        if (listHumans != null && listHumans.Count >= 2)
                        {
                            if ((man = WorldData.GetGossipEnaKing) != null)
                            {
                                addList(listHumans, man);
                            }
                            if ((man = WorldData.GetGossipEnaQueen) != null)
                            {
                                addList(listHumans, man);
                            }
                            listHumans = addResult(listHumans, chkAct.knight | chkAct.gunner | chkAct.striker | chkAct.farmer, eLabel);  // 各団体
                            result.area = getEventArea(eLabel, AreaName.area_altar);
                            result.enableFlag = true;
                            listPtr = 2;
                        }
                    }
                    break;
                }
            //----------------------------------------------------
            //----------------------------------------------------
            //----------------------------------------------------
            case ScheduleSystem.EventLabel.MarriagePartA:
            case ScheduleSystem.EventLabel.MarriagePartB:
                {
                    // No year check up front: TestMarryDay(year, day) finds the wedding, and the
                    // tests below run only when year and day are today. Any break before the list
                    // is built leaves listHumans null and the check disabled.
                    WeddingData.Info wInfo = WorldData.WeddingSchedules.TestMarryDay(year, day);
                    if (wInfo != null)
                    {
                        if (wInfo.Female != null && wInfo.Male != null)
                        {
                            if (WorldData.SaveData.Today.ValueYear == year && WorldData.SaveData.Today.ValueDay == day)
                            {
                                // 当日結婚処理中に亡くなった場合は結婚式を中止しなければならない
                                if (WorldData.SaveData.TodayDead != null)
                                {
                                    // A partner recorded as TodayDead stops the event; a Who of 0
                                    // never matches.
                                    uint killed = WorldData.SaveData.TodayDead.Who;
                                    if (killed != 0 && (wInfo.Male.ManId == killed || wInfo.Female.ManId == killed))
                                    {
                                        break;
                                    }
                                }

                                // 当日夜突然の致命的事態
                                if (!wInfo.Female.IsLiving || !wInfo.Male.IsLiving)
                                {
                                    break;
                                }

                                // When one partner passes IsKingOrSuccessor and the other
                                // IsStrikerOrSuccessor, this has side effects: it appends a cancel
                                // telop titled with MarriagePartA's title and calls CancelWedding
                                // for the pair.
                                if((BloodData.IsKingOrSuccessor(wInfo.Male) && BloodData.IsStrikerOrSuccessor(wInfo.Female)) ||
                                    (BloodData.IsKingOrSuccessor(wInfo.Female) && BloodData.IsStrikerOrSuccessor(wInfo.Male)))
                                {
                                    string telop = string.Format(SystemText.TelopCancelEvent.GetText(), GameSystem.Instance.ScheduleManager.GetTitle(ScheduleSystem.EventLabel.MarriagePartA));
                                    WorldData.TelopMessages.Append(telop);
                                    WorldData.WeddingSchedules.CancelWedding(wInfo.Male, wInfo.Female);
                                    break;
                                }
                            }
                            // Order: bride, groom, priest, both sets of parents, both home
                            // families, then friends; listPtr 3 scans bride, groom and the priest
                            // slot.
                            listHumans = new List<HumanData>();
                            listHumans.Add(wInfo.Female);
                            listHumans.Add(wInfo.Male);
                            listHumans = addResult(listHumans, chkAct.priest, eLabel);  // 神官様
                            listHumans = addParents(listHumans, wInfo.Female, allowHaveBaby: false);  // 親・家族がいます
                            listHumans = addParents(listHumans, wInfo.Male, allowHaveBaby: false);
                            listHumans = addHomeFamily(listHumans, wInfo.Female);
                            listHumans = addHomeFamily(listHumans, wInfo.Male);
                            List<HumanData> friends;
                            // Up to 6 friends per side; count rises for every non-null entry
                            // passed to addList, even one rejected as a duplicate or filtered,
                            // while a skipped player does not count.
                            int limit = 6;
                            int count = 0;
                            if ((friends = WorldData.ScanFriendsTodaySinro()) != null)
                            {
                                for (int i = 0; i < friends.Count; ++i)
                                {
                                    if (friends[i] != null)
                                    {
                                        // A player in ScanFriendsTodaySinro is invited only when
                                        // TestOverFriend holds at GoodFriend toward the male
                                        // partner; the ScanFriendsTodaySinpu loop tests against
                                        // the female partner.
                                        if (friends[i].IsPlayer)
                                        {
                                            if (!friends[i].TestOverFriend(wInfo.Male, FriendRank.GoodFriend))
                                            {
                                                //プレイヤーは親友じゃないと呼んでくれない
                                                continue;
                                            }
                                        }
                                        addList(listHumans, friends[i]);
                                        count++;
                                        if (count >= limit)
                                        {
                                            break;
                                        }
                                    }
                                }
                            }
                            // Restarted so the second list gets its own limit of 6.
                            count = 0;
                            if ((friends = WorldData.ScanFriendsTodaySinpu()) != null)
                            {
                                for (int i = 0; i < friends.Count; ++i)
                                {
                                    if (friends[i] != null)
                                    {
                                        if (friends[i].IsPlayer)
                                        {
                                            if (!friends[i].TestOverFriend(wInfo.Female, FriendRank.GoodFriend))
                                            {
                                                //プレイヤーは親友じゃないと呼んでくれない
                                                continue;
                                            }
                                        }
                                        addList(listHumans, friends[i]);
                                        count++;
                                        if (count >= limit)
                                        {
                                            break;
                                        }
                                    }
                                }
                            }
                            result.area = getEventArea(eLabel, AreaName.area_altar);
                            result.enableFlag = true;
                            listPtr = 3;
                        }
                    }
                    break;
                }
            // No year check. Needs king slot and priest, then all knight members except judgeB,
            // appended through addRange, which drops dead and critical members but does not check
            // duplicates. Without members the check stays disabled.
            case ScheduleSystem.EventLabel.OpenKnight:
                {
                    listHumans = addResult(null, chkAct.king | chkAct.priest, eLabel);  // 国王、神殿様
                    if (listHumans != null && listHumans.Count >= 2)
                    {
                        candidate = WorldData.Companys.Knights.AllMembers;
                        if (candidate != null && candidate.Count > 0)
                        {
                            HumanData jB = WorldData.GetJudgeB;
                            if (jB != null)
                            {
                                candidate.RemoveAll(b => b.ManId == jB.ManId);
                            }

                            listHumans = addRange(listHumans, candidate);  // 団員たち
                            result.area = getEventArea(eLabel, AreaName.area_arena1);
                            result.enableFlag = true;
                            listPtr = listHumans.Count;
                        }
                    }
                    break;
                }
            // candidate is the pairing for day when day is today, and GetPairFighter with day + 1
            // when day is tomorrow; on any other day it stays null and addRange returns null.
            case ScheduleSystem.EventLabel.KnightCup1:
            case ScheduleSystem.EventLabel.KnightCup2:
                {
                    if (WorldData.SaveData.Today.ValueYear == year)
                    {
                        if (today == day)
                        {
                            candidate = WorldData.Companys.Knights.GetPairFighter(CompanyKnight.Category.Chivalric, day);
                        }
                        else if (today + 1 == day)
                        {
                            candidate = WorldData.Companys.Knights.GetPairFighter(CompanyKnight.Category.Chivalric, day + 1);
                        }
                        listHumans = addRange(null, candidate); // 騎士ペア
                        // On day 22 the king is added even without a pair, which alone makes the
                        // list non-empty and enables the check.
                        if (day == 22)
                        {   // 決勝戦は国王が反応する
                            listHumans = addResult(listHumans, chkAct.king, eLabel);
                        }

                        // The priest follows any king, and the whole list is scanned.
                        if (listHumans != null && listHumans.Count > 0)
                        {
                            listHumans = addResult(listHumans, chkAct.priest, eLabel);  // 神官様
                            result.area = getEventArea(eLabel, AreaName.area_arena1);
                            result.enableFlag = true;
                            listPtr = listHumans.Count;
                        }
                    }
                    break;
                }
            // Same pair lookup as the cups; king and priest are added only when a pair exists.
            case ScheduleSystem.EventLabel.CloseKnight:
                {
                    if (WorldData.SaveData.Today.ValueYear == year)
                    {
                        if (today == day)
                        {
                            candidate = WorldData.Companys.Knights.GetPairFighter(CompanyKnight.Category.Chivalric, day);
                        }
                        else if (today + 1 == day)
                        {
                            candidate = WorldData.Companys.Knights.GetPairFighter(CompanyKnight.Category.Chivalric, day + 1);
                        }
                        listHumans = addRange(null, candidate);  // 騎士ペア
                        if (listHumans != null && listHumans.Count > 0)
                        {
                            listHumans = addResult(listHumans, chkAct.king | chkAct.priest, eLabel);  // 国王・神殿様
                            result.area = getEventArea(eLabel, AreaName.area_arena1);
                            result.enableFlag = true;
                            listPtr = listHumans.Count;
                        }
                    }
                    break;
                }
            // Choose-category pairs; judgeA always, judgeB only for OpenChoose, both only after a
            // pair was found.
            case ScheduleSystem.EventLabel.OpenChoose:
            case ScheduleSystem.EventLabel.CloseChoose:
                {
                    if (WorldData.SaveData.Today.ValueYear == year)
                    {
                        if (today == day)
                        {
                            candidate = WorldData.Companys.Knights.GetPairFighter(CompanyKnight.Category.Choose, day);
                        }
                        else if (today + 1 == day)
                        {
                            candidate = WorldData.Companys.Knights.GetPairFighter(CompanyKnight.Category.Choose, day + 1);
                        }
                        listHumans = addRange(null, candidate);  // 選抜ペア
                        if (listHumans != null && listHumans.Count > 0)
                        {
                            listHumans = addResult(listHumans, chkAct.judgeA, eLabel);  // ナイトA
                            if (eLabel == ScheduleSystem.EventLabel.OpenChoose)
                            {
                                listHumans = addResult(listHumans, chkAct.judgeB, eLabel);  // ナイトB
                            }

                            result.area = getEventArea(eLabel, AreaName.area_arena3);
                            result.enableFlag = true;
                            listPtr = listHumans.Count;
                        }
                    }
                    break;
                }
            // judgeB always and judgeA as well on day 22, both only after a pair was found.
            case ScheduleSystem.EventLabel.ChooseCup1:
            case ScheduleSystem.EventLabel.ChooseCup2:
                {
                    if (WorldData.SaveData.Today.ValueYear == year)
                    {
                        if (today == day)
                        {
                            candidate = WorldData.Companys.Knights.GetPairFighter(CompanyKnight.Category.Choose, day);
                        }
                        else if (today + 1 == day)
                        {
                            candidate = WorldData.Companys.Knights.GetPairFighter(CompanyKnight.Category.Choose, day + 1);
                        }
                        listHumans = addRange(null, candidate);  // 選抜ペア
                        if (listHumans != null && listHumans.Count > 0)
                        {
                            listHumans = addResult(listHumans, chkAct.judgeB, eLabel);  // ナイトB
                            if (day == 22)
                            {   // 決勝戦は大会覇者が反応する
                                listHumans = addResult(listHumans, chkAct.judgeA, eLabel);  // ナイトA
                            }
                            result.area = getEventArea(eLabel, AreaName.area_arena3);
                            result.enableFlag = true;
                            listPtr = listHumans.Count;
                        }
                    }
                    break;
                }
            // No year check and no condition, so always enabled. addRange returns null when no
            // member is living and non-critical, and addResult then creates the list, so
            // listHumans is never null here.
            case ScheduleSystem.EventLabel.OpenStrikersLeague:
                {
                    result.area = getEventArea(eLabel, AreaName.area_arena2);
                    result.enableFlag = true;
                    listHumans = addRange(null, WorldData.Companys.Strikers.AllMembers);
                    listHumans = addResult(listHumans, chkAct.judgeC, eLabel);  // ストライカーズリーダー
                    listPtr = listHumans.Count;
                    break;
                }
            // Same today or tomorrow pair lookup, using the strikers pairing.
            case ScheduleSystem.EventLabel.StrikersLeague1:
            case ScheduleSystem.EventLabel.StrikersLeague2:
                {
                    if (WorldData.SaveData.Today.ValueYear == year)
                    {
                        if (today == day)
                        {
                            candidate = WorldData.Companys.Strikers.GetPairFighter(day);
                        }
                        else if (today + 1 == day)
                        {
                            candidate = WorldData.Companys.Strikers.GetPairFighter(day + 1);
                        }
                        listHumans = addRange(null, candidate); // ストライカーペア
                        if (listHumans != null && listHumans.Count > 0)
                        {
                            listHumans = addResult(listHumans, chkAct.judgeC, eLabel);  // ストライカーズリーダー
                            result.area = getEventArea(eLabel, AreaName.area_arena2);
                            result.enableFlag = true;
                            // listPtr is taken before the day-22 members are appended, so only the
                            // pair and judgeC are scanned, and addRange may repeat the pair among
                            // the members.
                            listPtr = listHumans.Count;
                            if (day == 22)
                            {
                                listHumans = addRange(listHumans, WorldData.Companys.Strikers.AllMembers); // 決勝戦は全員が反応する
                            }
                        }
                        else if (day == 22)
                        {
                            // On day 22 with no pair, judgeC leads and listPtr 1 scans only that
                            // entry.
                            listHumans = addResult(null, chkAct.judgeC, eLabel);  // ストライカーズリーダー
                            listHumans = addRange(listHumans, WorldData.Companys.Strikers.AllMembers);          // 全員反応する
                            result.area = getEventArea(eLabel, AreaName.area_arena2);
                            result.enableFlag = true;
                            listPtr = 1;
                        }
                    }
                    break;
                }
            // Enabled only when LeagueWinner exists; the winner goes through addList, which may
            // still reject them, while the check is enabled regardless.
            case ScheduleSystem.EventLabel.CloseStrikersLeague:
                {
                    if (WorldData.SaveData.Today.ValueYear == year)
                    {
                        listHumans = addResult(null, chkAct.judgeC, eLabel);  // ストライカーズリーダー
                        if ((man = WorldData.Companys.Strikers.LeagueWinner) != null)
                        {
                            addList(listHumans, man);
                            result.area = getEventArea(eLabel, AreaName.area_arena2);
                            result.enableFlag = true;
                            listPtr = listHumans.Count;
                        }
                    }
                    break;
                }
            // The tournament winner must be living; addList also rejects a critical winner but
            // allows IsHaveBaby, and an empty list leaves the check disabled. King and priest
            // follow in two calls.
            case ScheduleSystem.EventLabel.DragonSlayer:
                {
                    if (WorldData.SaveData.Today.ValueYear == year)
                    {
                        HumanData winner = WorldData.Companys.DDCup.TournamentWinner;
                        if (winner != null && winner.IsLiving)
                        {
                            listHumans = new List<HumanData>();
                            addList(listHumans, WorldData.Companys.DDCup.TournamentWinner, allowCritical: false, allowHaveBaby: true);

                            if (listHumans != null && listHumans.Count > 0)
                            {
                                listHumans = addResult(listHumans, chkAct.king, eLabel);                  // 国王
                                listHumans = addResult(listHumans, chkAct.priest, eLabel);                  // 神殿様
                                result.area = getEventArea(eLabel, AreaName.area_arena1);
                                result.enableFlag = true;
                                listPtr = listHumans.Count;
                            }
                        }
                    }
                    break;
                }
            // Enabled whenever the year matches, even when neither the winner nor any office
            // holder is usable; the list is then empty and listPtr 0.
            case ScheduleSystem.EventLabel.DragonBattle1:
            case ScheduleSystem.EventLabel.DragonBattle2:
                {
                    if (WorldData.SaveData.Today.ValueYear == year)
                    {
                        listHumans = new List<HumanData>();
                        HumanData add = WorldData.Companys.DDCup.TournamentWinner;
                        if (add != null && add.IsLiving && !add.IsCriticalCondition)
                        {
                            listHumans.Add(add);
                        }
                        listHumans = addResult(listHumans, chkAct.king | chkAct.priest, eLabel);                 // 国王
                        result.area = getEventArea(eLabel, AreaName.area_arena1);
                        result.enableFlag = true;
                        listPtr = listHumans.Count;
                    }
                    break;
                }
            // Needs king slot and priest, then each fighter through addList, so dead, critical or
            // IsHaveBaby fighters are dropped.
            case ScheduleSystem.EventLabel.OpenDDCup:
                {
                    if (WorldData.SaveData.Today.ValueYear == year)
                    {
                        listHumans = addResult(null, chkAct.king | chkAct.priest, eLabel);  // 国王、神殿様
                        if (listHumans != null && listHumans.Count >= 2)
                        {
                            foreach (HumanData fighter in WorldData.Companys.DDCup.Fighters)
                            {
                                addList(listHumans, fighter);
                            }
                            result.area = getEventArea(eLabel, AreaName.area_arena1);
                            result.enableFlag = true;
                            listPtr = listHumans.Count;
                        }
                    }
                    break;
                }
            // Pairs as in the knight cups; the priest always follows, and the king as well on day
            // 17.
            case ScheduleSystem.EventLabel.DragonDropCup1:
            case ScheduleSystem.EventLabel.DragonDropCup2:
                {
                    if (WorldData.SaveData.Today.ValueYear == year)
                    {
                        if (today == day)
                        {
                            candidate = WorldData.Companys.DDCup.GetPairFighter(day);
                        }
                        else if (today + 1 == day)
                        {
                            candidate = WorldData.Companys.DDCup.GetPairFighter(day + 1);
                        }
                        listHumans = addRange(null, candidate);
                        if (listHumans != null && listHumans.Count > 0)
                        {
                            listHumans = addResult(listHumans, chkAct.priest, eLabel);  // 神官様
                            if (day == 17)
                            {
                                listHumans = addResult(listHumans, chkAct.king, eLabel);  // 国王
                            }
                            result.area = getEventArea(eLabel, AreaName.area_arena1);
                            result.enableFlag = true;
                            listPtr = listHumans.Count;
                        }
                    }
                    break;
                }
            // Pairs, then king and priest, only when a pair was found.
            case ScheduleSystem.EventLabel.CloseDDCup:
                {
                    if (WorldData.SaveData.Today.ValueYear == year)
                    {
                        if (today == day)
                        {
                            candidate = WorldData.Companys.DDCup.GetPairFighter(day);
                        }
                        else if (today + 1 == day)
                        {
                            candidate = WorldData.Companys.DDCup.GetPairFighter(day + 1);
                        }
                        listHumans = addRange(null, candidate);
                        if (listHumans != null && listHumans.Count > 0)
                        {
                            listHumans = addResult(listHumans, chkAct.king | chkAct.priest, eLabel);  // 国王・神殿様
                            result.area = getEventArea(eLabel, AreaName.area_arena1);
                            result.enableFlag = true;
                            listPtr = listHumans.Count;
                        }
                    }
                    break;
                }
            // Needs the king slot and at least one leader from a separate addResult call; AddRange
            // joins the two lists without addList's duplicate check.
            case ScheduleSystem.EventLabel.Assembly:
            case ScheduleSystem.EventLabel.AssemblyPartB:
            case ScheduleSystem.EventLabel.AssemblyPartC:
            case ScheduleSystem.EventLabel.AssemblyPartD:
                {
                    if (WorldData.SaveData.Today.ValueYear == year)
                    {
                        listHumans = addResult(null, chkAct.king, eLabel);
                        if (listHumans != null && listHumans.Count > 0)
                        {
                            candidate = addResult(null, chkAct.leaders, eLabel);
                            if (candidate != null && candidate.Count > 0)
                            {
                                listHumans.AddRange(candidate);
                                result.area = getEventArea(eLabel, AreaName.area_parliament);
                                result.enableFlag = true;
                                listPtr = listHumans.Count;
                            }
                        }
                    }
                    break;
                }
            // Same as Assembly with the priest appended last; addResult leaves out the separate
            // Leader entry for these labels.
            case ScheduleSystem.EventLabel.President:
            case ScheduleSystem.EventLabel.PresidentPartB:
                {
                    if (WorldData.SaveData.Today.ValueYear == year)
                    {
                        listHumans = addResult(null, chkAct.king, eLabel);
                        if (listHumans != null && listHumans.Count > 0)
                        {
                            candidate = addResult(null, chkAct.leaders, eLabel);
                            if (candidate != null && candidate.Count > 0)
                            {
                                listHumans.AddRange(candidate);
                                listHumans = addResult(listHumans, chkAct.priest, eLabel);

                                result.area = getEventArea(eLabel, AreaName.area_parliament);
                                result.enableFlag = true;
                                listPtr = listHumans.Count;
                            }
                        }
                    }
                    break;
                }
            // Needs a miko and non-empty ListEnaMembersMale and ListEnaMembersFemale lists; all
            // members go through addList, males first.
            case ScheduleSystem.EventLabel.Contest:
            case ScheduleSystem.EventLabel.ContestPartB:
            case ScheduleSystem.EventLabel.ContestPartC:
                {
                    if (WorldData.SaveData.Today.ValueYear == year)
                    {
                        listHumans = addResult(null, chkAct.miko, eLabel);
                        if (listHumans != null && listHumans.Count > 0)
                        {
                            List<HumanData> males = WorldData.SaveData.ListEnaMembersMale;
                            List<HumanData> females = WorldData.SaveData.ListEnaMembersFemale;
                            if (males != null && males.Count > 0 && females != null && females.Count > 0)
                            {
                                foreach (HumanData one in males)
                                {
                                    addList(listHumans, one);
                                }
                                foreach (HumanData one in females)
                                {
                                    addList(listHumans, one);
                                }
                                result.area = getEventArea(eLabel, AreaName.area_arena1);
                                result.enableFlag = true;
                                listPtr = listHumans.Count;
                            }
                        }
                    }
                    break;
                }
            // The priest is added when available; the check is enabled only when FishRanking has
            // entries, each ranked human then added with IsHaveBaby allowed.
            case ScheduleSystem.EventLabel.Festival1:
                {
                    if (WorldData.SaveData.Today.ValueYear == year)
                    {
                        listHumans = addResult(null, chkAct.priest, eLabel);
                        if (listHumans != null && listHumans.Count >= 0)
                        {
                            List <FishingCompetition.FishInfo> fishRank = WorldData.Companys.FishCompe.FishRanking;

                            if (fishRank != null && fishRank.Count > 0)
                            {
                                foreach (FishingCompetition.FishInfo info in fishRank)
                                {
                                    if (info.Human != null)
                                    {
                                        addList(listHumans, info.Human, allowCritical: false, allowHaveBaby: true);
                                    }
                                }
                                result.area = getEventArea(eLabel, AreaName.area_altar);
                                result.enableFlag = true;
                                listPtr = listHumans.Count;
                            }
                        }
                    }
                    break;
                }
            // Always enabled with the player as the only entry and set as protagonist; no area is
            // set.
            case ScheduleSystem.EventLabel.DailyAngel:
                {
                    listHumans = new List<HumanData>();
                    listHumans.Add(WorldData.PlayerData);
                    result.isProtagonistPC = true;
                    result.enableFlag = true;
                    listPtr = 1;
                    break;
                }
            // Labels without a case are enabled with an empty list and no area, and the final
            // block keeps them enabled.
            default:
                {
                    listHumans = new List<HumanData>();
                    result.enableFlag = true;
                    break;
                }
        }
        // An enabled result without a list becomes disabled; a disabled result keeps a null list.
        // Otherwise the list is stored and, unless a case already set the protagonist, the first
        // listPtr entries are scanned for the player; a listPtr of 0 or above the list size skips
        // the scan. Example: NewYear with [king, priest, miko] and listPtr 3 marks the player
        // protagonist when they are the miko.
        if (result.enableFlag)
        {
            if (listHumans != null)
            {
                result.listHumans = listHumans;
                if (!result.isProtagonistPC && listPtr > 0 && listPtr <= listHumans.Count)
                {
                    //listPtrまでの登場者にPCがいれば主人公とする
                    for (int i = 0; i < listPtr; ++i)
                    {
                        if (listHumans[i].IsPlayer)
                        {
                            result.isProtagonistPC = true;
                            break;
                        }
                    }
                }
            }
            else
            {
                result.enableFlag = false; /* 無効イベントとみなす */
            }
        }
        return result;
    }
}
