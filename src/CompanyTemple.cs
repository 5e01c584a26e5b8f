/*
 * Holds the four temple posts (head miko, head priest, junior miko, junior priest) in a ManID
 * array indexed by TempleRank, and decides who may fill them. Eligibility runs through testJoin,
 * which uses funcTables to pick a per-rank predicate; all four predicates share the
 * templeJobChecker gate. The candidate scans walk every human in WorldData.Companys.DictHumans.
 * For slaves they pick at random with a bias to the youngest, and for masters they pick by age and
 * marital state. IsJoin and changeHome write a person into a post and rewrite their group, rank,
 * job, titles and home, while Kill empties a post. The changed flag is set on edits, and
 * SaveToStream and LoadFromStream persist the array as a list.
 */
using System.Collections.Generic;
using System;

[System.Serializable]
public class CompanyTemple
{
    //--------------------------------------------------------
    // メンバークラス
    //--------------------------------------------------------
    public CompanyTemple()
    {
        // A new instance starts marked changed with every post empty; whoValue reports an empty
        // post as 0.
        changed = true;
        for (int i = 0; i < memberMaxNum; i++) dicMembers[i] = null;
    }
    /// <summary>
    /// Load constructor; the bool only selects this overload and starts the instance unchanged.
    /// </summary>
    protected CompanyTemple(bool load)
    {
        changed = false;

        List<ManID> members = SaveManager.ReadListManID();
        // Saved entries are taken only when the list is non-empty and holds at most four entries,
        // otherwise every post stays null; entry i goes to post (TempleRank)i, so the saved order
        // must follow TempleRank.
        if (members != null && members.Count > 0 && members.Count <= dicMembers.Length)
        {
            for (int i = 0; i < members.Count; i++)
            {
                dicMembers[i] = members[i];
            }
        }
    }
    //--------------------------------------------------------
    // プロパティ
    //--------------------------------------------------------
    public bool IsChanged
    {
        get { return changed; }
        set { changed = value; }
    }
    //--------------------------------------------------------
    // 列挙型
    //--------------------------------------------------------
    enum TempleRank
    {
        /// <summary>
        /// The enum order is load-bearing: each value indexes dicMembers, funcTables and cvtJobs.
        /// </summary>
        MikoMaster,
        PriestMaster,
        MikoSlave,
        PriestSlave,

        /// <summary>
        /// Limit doubles as the post count (memberMaxNum) and as findRank's "not found" result.
        /// </summary>
        Limit
    }
    //--------------------------------------------------------
    // プライベートメンバ
    //--------------------------------------------------------
    [NonSerialized]
    bool changed;
    [NonSerialized]
    static funcDelegate[] funcTables = { joinOldFemale, joinOldMale, joinYoungFemale, joinYoungMale };
    [NonSerialized]
    static JobTitle.Index[] cvtJobs = { JobTitle.Index.MikoMaster, JobTitle.Index.PriestMaster, JobTitle.Index.Miko, JobTitle.Index.Priest };
    [NonSerialized]
    static TempleRank[] checkList = { TempleRank.MikoMaster, TempleRank.PriestMaster, TempleRank.MikoSlave, TempleRank.PriestSlave };
    //--------------------------------------------------------
    // メンバ関数
    //--------------------------------------------------------
    static bool templeJobChecker(HumanData man)
    {
        // Only the Farmer group (except rank A) and the People group get past this switch; every
        // other group is rejected.
        switch (man.Company)
        {
            case HumanData.Group.Farmer:
                if (man.RankGroup == FusionRank.A) return false;  // Aのみ引き抜き防止
                break;
            case HumanData.Group.People: break;
            default: return false;
        }

        if (man.HomeArea.IsEqual(AreaData.KingHomes)) return false;

        // 王子とその正室は避ける
        HumanData prince = WorldData.SaveData.KingData.PrinceData;
        if (prince != null)
        {
            if (prince.ManId == man.ManId) return false;

            HumanData princeWife = prince.GetHusband;
            if (princeWife != null && princeWife.ManId == man.ManId) return false;

            // その子供も避ける
            List<uint> prnts = man.Profile.Parents;
            if (prnts != null && prnts.Count > 0)
            {
                if (prnts.FindIndex(p => p == prince.ManId) >= 0) return false;

                princeWife = man.GetHusband;
                if (princeWife != null)
                {
                    prnts = princeWife.Profile.Parents;
                    if (prnts != null && prnts.Count > 0)
                    {
                        if (prnts.FindIndex(p => p == prince.ManId) >= 0) return false;
                    }
                }
            }
        }

        // 選ばれるかもしれない
        return true;
    }
    /// <summary>
    /// Master predicate for a woman: she must be alive, adult, not already a miko in the world's
    /// temple, not engaged, pass the shared gate, and already hold Bishop or MasterBishop; marriage
    /// is allowed.
    /// </summary>
    static bool joinOldFemale(HumanData man)
    {
        if (man.IsLiving && man.IsFemale && man.IsAdult)
        {
            if (WorldData.Companys.Temples.IsMiko(man.ManId)) return false;
            if (man.GetFiance != null) return false;

            if (templeJobChecker(man))
            {
                if (man.TestTitles(HumanData.Titles.Bishop | HumanData.Titles.MasterBishop)) return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Male counterpart of joinOldFemale for the head priest post, checked against the priest posts
    /// instead of the miko posts.
    /// </summary>
    static bool joinOldMale(HumanData man)
    {
        if (man.IsLiving && man.IsMale && man.IsAdult)
        {
            if (WorldData.Companys.Temples.IsPriest(man.ManId)) return false;
            if (man.GetFiance != null) return false;

            if (templeJobChecker(man))
            {
                if (man.TestTitles(HumanData.Titles.Bishop | HumanData.Titles.MasterBishop)) return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Junior predicate: no title is needed, but she must be unmarried and unengaged.
    /// </summary>
    static bool joinYoungFemale(HumanData man)
    {
        if (man.IsLiving && man.IsFemale && man.IsAdult)
        {
            if (WorldData.Companys.Temples.IsMiko(man.ManId)) return false;
            if (man.IsMarriaged) return false;
            if (man.GetFiance != null) return false;
            if (!templeJobChecker(man)) return false;

            return true;
        }
        return false;
    }
    static bool joinYoungMale(HumanData man)
    {
        if (man.IsLiving && man.IsMale && man.IsAdult)
        {
            if (WorldData.Companys.Temples.IsPriest(man.ManId)) return false;
            if (man.IsMarriaged) return false;
            if (man.GetFiance != null) return false;
            if (!templeJobChecker(man)) return false;

            return true;
        }
        return false;
    }
    /// <summary>
    /// A rank at or past Limit yields null, which testJoin turns into false.
    /// </summary>
    funcDelegate function(TempleRank rank)
    {
        return (rank < TempleRank.Limit) ? funcTables[(int)rank] : null;
    }
    //
    delegate bool funcDelegate(HumanData man);
    //
    bool testJoin(TempleRank rank, HumanData man)
    {
        // PvPの敵はここには入れない
        if (man.IsEnemyPvP) return false;

        // 始めから住んでいるプレイヤーはここには入れない
        if (man != null && man.IsPlayer && man.IsFirstGeneration) return false;

        // After the PvP-enemy and first-generation-player exclusions, the rank's own predicate
        // decides the result.
        funcDelegate func = function(rank);
        return (null != func) ? func(man) : false;
    }
    /// <summary>
    /// Returns 0 for a vacant post or an out-of-range rank; IsJoin, scanNewSlave and scanNewMaster
    /// read 0 as "vacant".
    /// </summary>
    uint whoValue(TempleRank index)
    {
        if (index < TempleRank.Limit)
        {
            ManID id = dicMembers[(int)index];
            if (id != null) return id.Who;
        }
        return 0;
    }
    /// <summary>
    /// Null counterpart of whoValue; id.Data resolves the stored ManID to the person.
    /// </summary>
    HumanData getValue(TempleRank index)
    {
        if (index < TempleRank.Limit)
        {
            ManID id = dicMembers[(int)index];
            if (id != null) return id.Data;
        }
        return null;
    }
    /// <summary>
    /// Scans posts in rank order and returns the first that holds who, e.g. a person in slot 2
    /// gives MikoSlave; who of 0 or no match gives Limit.
    /// </summary>
    TempleRank findRank(uint who)
    {
        if (who != 0)
        {
            for (int i = 0; i < memberMaxNum; i++)
            {
                ManID id = dicMembers[i];
                if (id != null && id.Who == who) return (TempleRank)i;
            }
        }
        return TempleRank.Limit;
    }
    //
    const int memberMaxNum = (int)TempleRank.Limit;
    /// <summary>
    /// Slot i is post (TempleRank)i, and null marks it vacant.
    /// </summary>
    ManID[] dicMembers = new ManID[memberMaxNum];
    //
    public uint WhoPriestMaster { get { return whoValue(TempleRank.PriestMaster); } }
    /// <summary>
    /// Each post has a pair of accessors: Who* gives the id (0 when vacant) and Get* gives the
    /// HumanData (null when vacant).
    /// </summary>
    public HumanData GetPriestMaster { get { return getValue(TempleRank.PriestMaster); } }
    public uint WhoPriestSlave { get { return whoValue(TempleRank.PriestSlave); } }
    public HumanData GetPriestSlave { get { return getValue(TempleRank.PriestSlave); } }
    //
    public uint WhoMikoMaster { get { return whoValue(TempleRank.MikoMaster); } }
    public HumanData GetMikoMaster { get { return getValue(TempleRank.MikoMaster); } }
    public uint WhoMikoSlave { get { return whoValue(TempleRank.MikoSlave); } }
    public HumanData GetMikoSlave { get { return getValue(TempleRank.MikoSlave); } }
    //--------------------------------------------------------
    public bool IsPriest(uint who)
    {
        // Vacant posts read as 0, so this and the three checks below return true for who 0
        // whenever one of their posts is vacant.
        if (WhoPriestMaster == who || WhoPriestSlave == who) return true;
        return false;
    }
    public bool IsMiko(uint who)
    {
        if (WhoMikoMaster == who || WhoMikoSlave == who) return true;
        return false;
    }
    public bool IsMaster(uint who)
    {
        if (WhoMikoMaster == who || WhoPriestMaster == who) return true;
        return false;
    }
    public bool IsSlave(uint who)
    {
        if (WhoMikoSlave == who || WhoPriestSlave == who) return true;
        return false;
    }
    //--------------------------------------------------------
    void changeHome(HumanData man, TempleRank rank)
    {
        // 他のセクターから退団させる
        WorldData.Companys.AdultNormalResignation(man);

        // 変更
        changed = true;
        // AdultNormalResignation runs first and removes the person from other sectors before the
        // post is taken; rank is stored as the int index into cvtJobs.
        dicMembers[(int)rank] = new ManID(man);

        man.Company = HumanData.Group.Temple;
        man.Rank = (int)rank;
        man.CurrentJob = cvtJobs[(int)rank];

        // 称号の変更
        switch (rank)
        {
            // Both master posts get MasterBishop, while slave posts get Bishop and also move the
            // person into MikoHomes or PriestHomes.
            case TempleRank.PriestMaster:
                man.SetTitles(HumanData.Titles.MasterBishop);
                man.CompleteAchievement(AchievementData.Kind.PriestSenior);
                break;
            case TempleRank.MikoMaster:
                man.SetTitles(HumanData.Titles.MasterBishop);
                man.CompleteAchievement(AchievementData.Kind.PriestessSenior);
                break;
            case TempleRank.MikoSlave:
                man.SetTitles(HumanData.Titles.Bishop);
                man.ChangeNewHouse(AreaData.MikoHomes, true, false);
                man.CompleteAchievement(AchievementData.Kind.Priestess);
                break;
            case TempleRank.PriestSlave:
                man.SetTitles(HumanData.Titles.Bishop);
                man.ChangeNewHouse(AreaData.PriestHomes, true, false);
                man.CompleteAchievement(AchievementData.Kind.Priest);
                break;
        }

        // Runs after the job and titles change, then removes the person from the Gunners candidate
        // list.
        WorldData.Companys.School.InitSchoolEnv();

        // 議員の撤退
        WorldData.Companys.Gunners.DelCandidate(man);
    }
    //
    public bool IsJoin(HumanData man, bool exeJoin)
    {
        // The first vacant post in checkList order whose testJoin passes is taken. With exeJoin
        // false this is a dry run that only reports whether such a post exists. Example: a married
        // male holding a Bishop title, with PriestMaster filled, fails MikoMaster (male) and
        // MikoSlave (male), and fails PriestSlave (married), so the result is false.
        if (man.IsLiving && man.IsAdult)
        {
            // 条件外れていたら今後の展開無し
            if (!templeJobChecker(man))
            {
                return false;
            }

            // 始めから住んでいるプレイヤーはここには入れない
            if (man.IsPlayer && man.IsFirstGeneration)
            {
                return false;
            }

            foreach (TempleRank rank in checkList)
            {
                if (whoValue(rank) == 0)
                {
                    if (testJoin(rank, man))
                    {
                        if (exeJoin)
                        {
                            changeHome(man, rank);

                            // プレイヤーなら報酬
                            if (man.IsPlayer)
                            {
                                // The Priesthood achievement is recorded in WorldData.Achievement
                                // only when a player actually joins.
                                WorldData.Achievement.SetComplete(AchievementData.Kind.Priesthood);
                            }
                        }
                        return true;
                    }
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Empties only the first post that holds the id. It returns true when that post was a slave
    /// post, and false for a master post or no match; changed is set even when nothing matched.
    /// </summary>
    public bool Kill(HumanData kill)
    {
        uint val = kill.ManId;

        changed = true;
        for (int i = 0; i < (int)TempleRank.Limit; i++)
        {
            ManID id = dicMembers[i];
            if (id != null && id.Who == val)
            {
                dicMembers[i] = null;
                switch ((TempleRank)i)
                {
                    case TempleRank.PriestSlave:
                    case TempleRank.MikoSlave: return true;
                }
                break;
            }
        }
        return false;
    }
    //
    HumanData choiceSlaveCandidate(List<HumanData> list)
    {
        // With two or more candidates, untitled ones are kept when any exist and the list is
        // sorted youngest first; a single candidate is used as is.
        if (list != null && list.Count > 0)
        {
            if (list.Count >= 2)
            {
                // 僧侶と巫女は含まない
                List<HumanData> notTitles = list.FindAll(t => !(t.TestTitles(HumanData.Titles.Bishop | HumanData.Titles.MasterBishop)));
                if (notTitles != null && notTitles.Count > 0) list = notTitles;

                // 若い順に
                list = WorldData.SortHuman(WorldData.SortType.AgeAscendingOrder, list);
            }

            // 60%で一番若い者をピックアップ
            if (UnityUtility.RangeRandom(0, 1000) < 600) return list[0];
            // 後は適当に
            return list[UnityUtility.RangeRandom(0, list.Count)];
        }
        return null;
    }
    /// <summary>
    /// Collects living, adult, healthy males who have no baby, pass testJoin for PriestSlave and
    /// are not temple retirees; returns null when none qualify.
    /// </summary>
    public HumanData ScanNewPriestSlaveCandidate
    {
        get
        {
            List<HumanData> list = new List<HumanData>();
            foreach (HumanData man in WorldData.Companys.DictHumans.Values)
            {
                if (man.IsMale && man.IsAdult)
                {
                    if (man.IsEnemyPvP) continue;
                    if (!man.IsLiving || man.IsCriticalCondition || man.IsHaveBaby) continue;
                    if (!testJoin(TempleRank.PriestSlave, man)) continue;
                    // 退団者は移動してこない
                    if (man.IsTempleRetire()) continue;

                    list.Add(man);
                }
            }

            // ランダムピックアップ
            return choiceSlaveCandidate(list);
        }
    }
    /// <summary>
    /// Female counterpart for the MikoSlave post, with the same filters in a single condition.
    /// </summary>
    public HumanData ScanNewMikoSlaveCandidate
    {
        get
        {
            List<HumanData> list = new List<HumanData>();
            foreach (HumanData man in WorldData.Companys.DictHumans.Values)
            {
                if (man.IsFemale && man.IsAdult)
                {
                    if (!man.IsLiving || man.IsCriticalCondition || man.IsHaveBaby || man.IsEnemyPvP) continue;
                    if (!testJoin(TempleRank.MikoSlave, man)) continue;
                    // 退団者は移動してこない
                    if (man.IsTempleRetire()) continue;

                    list.Add(man);
                }
            }

            // ランダムピックアップ
            return choiceSlaveCandidate(list);
        }
    }
    /// <summary>
    /// The miko vacancy is handled first. An existing candidate is returned untouched. If there is
    /// none, a new adult woman is created, and the non-null temple then skips the priest branch.
    /// Only people created here get SetupDummyPriest and StopWalk. Nothing is written to the posts.
    /// </summary>
    HumanData scanNewSlave
    {
        get
        {
            HumanData temple = null;
            if (WhoMikoSlave == 0)
            {
                temple = ScanNewMikoSlaveCandidate;
                if (temple != null)
                {
                    return temple;
                }

                ProfileData.SexCode sex = ProfileData.SexCode.Female;
                temple = WorldData.CreateAdult(NameData.Name(sex), NameData.Family, sex);
            }
            if (temple == null && WhoPriestSlave == 0)
            {
                temple = ScanNewPriestSlaveCandidate;
                if (temple != null)
                {
                    return temple;
                }

                ProfileData.SexCode gender = ProfileData.SexCode.Male;
                temple = WorldData.CreateAdult(NameData.Name(gender), NameData.Family, gender);
            }

            if (temple != null)
            {
                temple.SetupDummyPriest();
                temple.StopWalk();
                return temple;
            }

            return null;
        }
    }
    //
    HumanData pickupNewMaster(List<HumanData> list)
    {
        // Sorts oldest first; the first single over-prime person wins. For [over-prime married A,
        // young single B] the step for B returns A, because A is over-prime and B is young. If no
        // one is single and none is young, the last (youngest) entry is returned, and an empty
        // list gives null.
        HumanData choice = null;
        if (list.Count > 0)
        {
            list = WorldData.SortHuman(WorldData.SortType.AgeDescendingOrder, list);
            // 老人
            foreach (HumanData man in list)
            {
                if (man.Profile.IsOverPrime && man.IsSingle) return man;
                if (choice != null)
                {
                    if (choice.Profile.IsOverPrime && man.Profile.IsYoung) return choice;
                    else if (choice.IsSingle) return choice;
                }
                if (man.IsSingle) return man;
                choice = man;
            }
        }
        return choice;
    }
    /// <summary>
    /// Master scans skip the temple-retiree check used by the slave scans; the title requirement
    /// comes from testJoin.
    /// </summary>
    public HumanData ScanNewPriestMasterCandidate
    {
        get
        {
            List<HumanData> list = new List<HumanData>();
            foreach (HumanData man in WorldData.Companys.DictHumans.Values)
            {
                if (man.IsMale && man.IsAdult && man.IsLiving && !man.IsCriticalCondition && !man.IsHaveBaby && !man.IsEnemyPvP)
                {
                    if (!testJoin(TempleRank.PriestMaster, man)) continue;

                    list.Add(man);
                }
            }

            return pickupNewMaster(list);
        }
    }
    /// <summary>
    /// Female counterpart for MikoMaster, also resolved by pickupNewMaster.
    /// </summary>
    public HumanData ScanNewMikoMasterCandidate
    {
        get
        {
            List<HumanData> list = new List<HumanData>();
            foreach (HumanData man in WorldData.Companys.DictHumans.Values)
            {
                if (man.IsFemale && man.IsAdult && man.IsLiving && !man.IsCriticalCondition && !man.IsHaveBaby && !man.IsEnemyPvP)
                {
                    if (!testJoin(TempleRank.MikoMaster, man)) continue;

                    list.Add(man);
                }
            }
            return pickupNewMaster(list);
        }
    }
    /// <summary>
    /// Mirrors scanNewSlave for the master posts: head miko first, then head priest, creating a
    /// person only when no candidate exists.
    /// </summary>
    HumanData scanNewMaster
    {
        get
        {
            HumanData temple = null;
            if (WhoMikoMaster == 0)
            {
                temple = ScanNewMikoMasterCandidate;
                if (temple != null) return temple;

                ProfileData.SexCode sex = ProfileData.SexCode.Female;
                temple = WorldData.CreateAdult(NameData.Name(sex), NameData.Family, sex);
            }
            if (temple == null && WhoPriestMaster == 0)
            {
                temple = ScanNewPriestMasterCandidate;
                if (temple != null) return temple;

                ProfileData.SexCode gender = ProfileData.SexCode.Male;
                temple = WorldData.CreateAdult(NameData.Name(gender), NameData.Family, gender);
            }

            if (temple != null)
            {
                temple.SetupDummyPriest();
                temple.StopWalk();
                return temple;
            }

            return null;
        }
    }
    //
    public HumanData ScanNewStaff
    {
        // Slave vacancies come first; the master scan runs only when scanNewSlave gives null. The
        // result is a candidate only, and no post changes here.
        get
        {
            // スレーブを優先
            HumanData temple = scanNewSlave;
            if (temple == null) temple = scanNewMaster;

            return temple;
        }
    }
    //
    public bool TestPriestMasterCandidate(AnimalData mob)
    {
        // A null GetHuman (non-human mob) gives false. These checks test fitness for the named
        // post only and ignore whether it is vacant.
        HumanData man = mob.GetHuman;
        return (man != null && man.IsAdult && !man.IsTempleRetire() && testJoin(TempleRank.PriestMaster, man));
    }
    public bool TestMikoMasterCandidate(AnimalData mob)
    {
        HumanData man = mob.GetHuman;
        return (man != null && man.IsAdult && !man.IsTempleRetire() && testJoin(TempleRank.MikoMaster, man));
    }
    public bool TestPriestSlaveCandidate(AnimalData mob)
    {
        HumanData man = mob.GetHuman;
        return (man != null && man.IsAdult && !man.IsTempleRetire() && testJoin(TempleRank.PriestSlave, man));
    }
    public bool TestMikoSlaveCandidate(AnimalData mob)
    {
        HumanData man = mob.GetHuman;
        return (man != null && man.IsAdult && !man.IsTempleRetire() && testJoin(TempleRank.MikoSlave, man));
    }
    //
    public int CalcPayroll(HumanData man)
    {
        // Masters get 40000 plus JobPoint.Local × 1.0, and slaves get 20000 plus Local × 1.2,
        // truncated to int; e.g. a slave with Local 10000 earns 12000 + 20000 = 32000. Non-members
        // get 0, and money is added only when the total is positive.
        float weight = 0.0f;
        int salary = 0, payroll = 0;
        if (man.ManId == WhoPriestMaster || man.ManId == WhoMikoMaster)
        {
            weight = 1.0f;
            salary = 40000;
        }
        else if (man.ManId == WhoPriestSlave || man.ManId == WhoMikoSlave)
        {
            weight = 1.2f;
            salary = 20000;
        }
        if (salary != 0)
        {
            payroll = (int)(man.JobPoint.Local * weight + salary);
            if (payroll > 0) man.AddMoney(payroll);
        }
        return payroll;
    }
    // 世代交代
    public bool ChangeNextGeneration(HumanData from, HumanData to)
    {
        // Both people must be living adults of the same sex; from must be in the Temple group and
        // to in People or Farmer.
        if (from != null && to != null && from.IsLiving && to.IsLiving && from.IsAdult && to.IsAdult && from.Sex == to.Sex && from.Company == HumanData.Group.Temple)
        {
            if (HumanData.Group.People == to.Company || HumanData.Group.Farmer == to.Company)
            {
                // The successor has to qualify for the post being handed over before anyone leaves.
                TempleRank rank = findRank(from.ManId);
                // The successor is checked against from's exact post before anything changes; if
                // from holds no post (Limit), the check is skipped.
                if (rank != TempleRank.Limit && !testJoin(rank, to)) return false;

                AreaName freeHouse = AreaName.unknown;
                if (AreaData.MikoHomes == from.HomeArea || AreaData.PriestHomes == from.HomeArea)
                {
                    // Someone living in the temple homes can only retire when WorldData.FreeHouse
                    // gives a usable house.
                    freeHouse = WorldData.FreeHouse;
                    if (!freeHouse.IsEnable()) return false;    // 開いている場所が無い時は無理
                }

                // 退職金計算
                CalcPayroll(from);

                // 引退する側の処理
                Kill(from);
                // CalcPayroll runs before Kill because it pays only while from still holds a post.
                // After Kill, from becomes People and moves to the free house if one was found.
                from.ChangeToPeople(false);
                if (freeHouse.IsEnable()) from.ChangeNewHouse(freeHouse, false, false);

                // 入団する側の処理
                IsJoin(to, true);

                // IsJoin puts to in the first vacant post in checkList order that to qualifies
                // for, which may be earlier than from's post. Its result is ignored, so true is
                // returned either way.
                return true;
            }
        }
        return false;
    }
    //
    public void SaveToStream()
    {
        // All four slots are written in rank order, including null ones, so the load constructor
        // can restore them by index.
        List<ManID> members = new List<ManID>();
        for (int i = 0; i < dicMembers.Length; i++) members.Add(dicMembers[i]);
        SaveManager.Write(members);
    }
    /// <summary>
    /// Builds through the load constructor, so the loaded instance starts with IsChanged false.
    /// </summary>
    public static CompanyTemple LoadFromStream()
    {
        return new CompanyTemple(true);
    }
}
