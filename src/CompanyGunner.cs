/*
 * Tracks one group's ranking state: a RankManager for current and upcoming ranked members, a
 * capped list of applicants held as ManID, an optionally named next chief, and a vote list built
 * lazily. Most rank queries pass straight to rankData, while this class adds the application rules
 * tied to the day of the calendar and the yearly turnover. SetupNewYear clears the vote list and
 * the named chief, and SortGunner hands the applicants to RankManager.SwapRanker and then starts
 * an empty list. Every change sets the changed flag so the state is saved. SaveToStream and the
 * load constructor must use the same field order.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class CompanyGunner
{
    /// <summary>
    /// Set true by each mutating method and false after loading; read and reset through IsChanged.
    /// </summary>
    [NonSerialized] private bool changed;
    /// <summary>
    /// Null only after loading a stream whose presence flag was false; every member that forwards
    /// to it dereferences it without a check.
    /// </summary>
    private RankManager rankData;

     // 管理層候補者リスト
    private List<ManID> rankCandidate;
    // 次期団長候補
    private ManID nextChief;
    //　次期副長（代理団長投票）
    private List<HumanData> listVoteMember;

    #region INIT
    /// <summary>
    /// listVoteMember stays null here, which VoteMember treats as not yet built.
    /// </summary>
    public CompanyGunner()
    {
        changed = true;
        rankData = new RankManager();
        rankCandidate = new List<ManID>();
        nextChief = null;
    }

    /// <summary>
    /// Load constructor. The reads must stay in the same order as SaveToStream writes them: presence
    /// flag, rank data, candidate list, vote list, next chief.
    /// </summary>
    protected CompanyGunner(bool load)
    {
        // Reads the presence flag written by SaveToStream; when it is false, no rank data follows
        // and rankData stays null.
        if (SaveManager.ReadBool()) {
            rankData = RankManager.LoadFromStream();
        }
        rankCandidate = SaveManager.ReadListManID();

        listVoteMember = SaveManager.ReadListHumanData();
        nextChief = SaveManager.ReadManID();

        // Freshly loaded state matches the stream, so there is nothing new to save.
        changed = false;
    }
    #endregion

    #region PROPERTY
    /// <summary>記録を保存するかどうか</summary>
    public bool IsChanged
    {
        get { return changed; }
        set { changed = value; }
    }

    /// <summary>現役管理層</summary>
    public List<HumanData> CurrentMembers
    {
        get { return rankData.AllMembers; }
    }

    /// <summary>候補管理層（ゲーム進行前）</summary>
    public List<HumanData> NextMembers
    {
        get { return rankData.NextMembers; }
    }

    /// <summary>傭兵団申請者（正社員登用テスト対象者）リスト数</summary>
    public int CountCandidateList
    {
        get { return (rankCandidate == null) ? 0 : rankCandidate.Count; }
    }

    /// <summary>傭兵団申請者（正社員登用テスト対象者）</summary>
    public List<HumanData> GetCandidateList
    {
        get
        {
            List<HumanData> list = new List<HumanData>();
            foreach (ManID id in rankCandidate)
            {
                // Entries whose ManID no longer resolves are skipped, so this list can be shorter
                // than CountCandidateList.
                if (id.Data != null) list.Add(id.Data);
            }
            return list;
        }
    }

    /// <summary>正社員登用テスト対象者リストが満杯である</summary>
    public bool IsCandidateFull
    {
        // Full at CountCandidate, which is 4 * 4 = 16 entries.
        get { return (rankCandidate.Count >= CountCandidate); }
    }

    /// <summary>管理職数</summary>
    public static int CountExective
    {
        get { return 4; }
    }

    /// <summary>業務職数</summary>
    public static int CountMember
    {
        get { return 12; }
    }

    /// <summary>
    /// 傭兵団申請者（正社員登用テスト対象者）最大リスト数
    /// </summary>
    public static int CountCandidate
    {
        get { return CountExective * 4; }
    }

    /// <summary>更新時に降格する管理職数（A層）</summary>
    private int dropAcount
    {
        get { return 1; }
    }

    /// <summary>更新時に降格する業務職数（B層）</summary>
    private int dropBcount
    {
        get { return 2; }
    }

    private int totalCount
    {
        // 4 managerial plus 12 working slots gives 16, the capacity passed to DietMember and
        // RankManager.Add.
        get { return CountExective + CountMember; }
    }

    /// <summary>団員団長</summary>
    public HumanData Leader
    {
        get { return rankData.Leader; }
    }

    /// <summary>団員団長自身が操作しているか判定</summary>
    public bool IsLeaderPC
    {
        get
        {
            HumanData man = Leader;
            return ((man != null) && man.IsPlayer && !man.IsCriticalCondition);
        }
    }

    #endregion

    #region METHOD
    /// <summary>生命団長代理、その時予定されていたイベントに合わせて対応を変更する</summary>
    public HumanData EventLifeLeader(ScheduleSystem.EventLabel curEvt)
    {
        // 個人的な予定かどうか
        bool mine = curEvt.IsNewYearEvent() || curEvt.IsYearEndEvent();
        // mine is true only for the new-year and year-end events.
        return rankData.EventLifeLeader(curEvt, mine);
    }

    /// <summary>業務下っ端（業務職の下位者が部屋をもらう時）</summary>
    public HumanData DietMember
    {
        get { return rankData.DietMember(totalCount); }
    }
    /// <summary>業務下っ端</summary>
    public HumanData Member(int need)
    {
        return rankData.Member(need);
    }

    public bool DelCandidate(HumanData del)
    {
        // Matches by the resolved Data's ManId, so entries whose Data is null are never removed
        // here. RemoveAll also drops duplicates, and the method returns true only if a match
        // existed.
        if ((rankCandidate != null) && (rankCandidate.Count > 0) &&
            (rankCandidate.FindIndex(delegate(ManID c) {
                return (c.Data != null) && (c.Data.ManId == del.ManId);}) >= 0))
        {
            rankCandidate.RemoveAll(delegate(ManID r) {return (r.Data != null) && (r.Data.ManId == del.ManId);});
            changed = true;
            return true;
        }
        return false;
    }

    /// <summary>死亡、家出した人はランクから削除</summary>
    public void Kill(HumanData man)
    {
        changed = true;
        rankData.Kill(man);
        DelCandidate(man);
        // Compares Who rather than Data, so the named chief is cleared even when the ManID no
        // longer resolves.
        if ((nextChief != null) && (nextChief.Who == man.ManId)) nextChief = null;
        if (listVoteMember != null) listVoteMember.RemoveAll(delegate(HumanData v) {return v.ManId == man.ManId;});
    }

    /// <summary>正規団員に追加する</summary>
    public int AddMember(HumanData man)
    {
        changed = true;
        return rankData.Add(man, totalCount);
    }

    /// <summary>正社員登用可能期間</summary>
    public bool IsApplicationPeriod
    {
        get
        {
            int day = WorldData.SaveData.Today.ValueDay;
            // Days 28 and 29 are open unless IsDDCupBefore holds, and day 0 is open unless
            // IsDDCupYear holds. Every other day is closed.
            switch (day) {
            case 28:
                return !WorldData.SaveData.Today.IsDDCupBefore;
            case 29:
                return !WorldData.SaveData.Today.IsDDCupBefore;
            case 0:
                return !WorldData.SaveData.Today.IsDDCupYear;
            default:
                return false;
            }
        }
    }

    /// <summary>正社員登用応募資格</summary>
    public bool IsApplicationQualification(HumanData man, bool day2auto = false)
    {
        // Non-adults and anyone already listed, matched by Who, never qualify.
        if (!man.IsAdult ||
            (rankCandidate.FindIndex(delegate(ManID c) {return c.Who == man.ManId;}) >= 0))
        {
            return false;
        }

        // With day2auto set, day 1 skips the period check; AutoCandidate passes true.
        if (day2auto && (WorldData.SaveData.Today.ValueDay == 1)) {
            // 自動応募日は例外
        } else if (!IsApplicationPeriod) {
            return false;
        }

        // Only Knight, Farmer, People and non-king Royal members qualify. Any other group,
        // including Gunner, is refused.
        switch (man.Company) {
        case HumanData.Group.Knight:
        case HumanData.Group.Farmer:
        case HumanData.Group.People:
            break;
        case HumanData.Group.Royal:
            if (man.IsKing) return false;
            break;
        default:
            return false;
        }
        return true;
    }

    /// <summary>管理層候補リストの判定</summary>
    public bool IsCandidate(HumanData man)
    {
        if ((rankCandidate != null) && (man != null)) {
            if (rankCandidate.FindIndex(delegate(ManID c) {
                return c.Who == man.ManId;}) >= 0) return true;
        }
        return false;
    }

    /// <summary>日毎の候補者数が不足しているか判定</summary>
    public bool TestCandidateLimitDaily()
    {
        int need = 0;
        GameDate today = WorldData.SaveData.Today;
        // Target applicant counts by day, using integer division: day 28 gives 16 / 3 = 5, day 29
        // gives 16 * 3 / 4 = 12, and day 0 gives all 16.
        switch (today.ValueDay) {
        case 28:
            if (!today.IsDDCupBefore) need = CountCandidate / 3;
            break;
        case 29:
            if (!today.IsDDCupBefore) need = CountCandidate * 3 / 4;
            break;
        case 0:
            if (!today.IsDDCupYear) need = CountCandidate;
            break;
        }
        if (need > 0) {
            int count = CountCandidateList;
            if (count < need) {
                // Shortfall is the target minus listed applicants minus pending ReceiptG actions.
                // For example, on day 29 with 7 listed and 3 pending: 12 - 7 - 3 = 2 > 0, so the
                // result is true.
                need -= count;
                need -= CompanyKnight.ScanCountGoReceipt(ActionData.ActionCode.ReceiptG);
                if (need > 0) return true;
            }
        }
        return false;
    }

    /// <summary>管理層候補リストに追加</summary>
    public int AddCandidate(HumanData man, bool day2auto = false)
    {
        // Returns the new entry's index, which is the count before adding, or -1 when already
        // listed, not qualified or full.
        if (IsCandidate(man)) return -1;

        if (IsApplicationQualification(man, day2auto)) {
            // Set as soon as the person qualifies, even if the full list then refuses them.
            changed = true;
            int count = rankCandidate.Count;
            if (count < CountCandidate) {
                rankCandidate.Add(new ManID(man));
                return count;
            }
        }
        return -1;
    }

    /// <summary>元旦の更新</summary>
    public void SetupNewYear()
    {
        changed = true;
        rankData.SetupNewYear(HumanData.Group.Gunner);
        // Clearing the vote list makes VoteMember rebuild it from the new NextMembers on next use.
        listVoteMember = null;
        nextChief = null;
    }

    /// <summary>次期団長の指名</summary>
    public void SetNextChief(HumanData man)
    {
        if (man != null) {
            changed = true;
            nextChief = new ManID(man);
        }
    }

    /// <summary>次期団長、と表示、または団長代理交代人事</summary>
    public HumanData NextChief()
    {
        // The named chief is used only while it resolves and passes TestDudaStriker with 1;
        // otherwise RankManager.NextChief(false) decides.
        if ((nextChief != null) && (nextChief.Data != null) &&
            WorldData.Companys.TestDudaStriker(nextChief.Data, 1))
        {
            return nextChief.Data;
        }
        return rankData.NextChief(false);
    }
    /// <summary>団長代理投票先</summary>
    public HumanData GetVoteMember(int index)
    {
        List<HumanData> list = VoteMember();
        // Returns null when no list could be built or the index is past its end.
        return ((list != null) && (index < list.Count)) ? list[index] : null;
    }
    /// <summary>団長代理投票先リスト</summary>
    public List<HumanData> VoteMember()
    {
        // Built once and cached; later changes to NextMembers do not rebuild it until SetupNewYear
        // nulls it. Kill only removes entries.
        if (listVoteMember == null) {
            List<HumanData> tmp = new List<HumanData>();
            foreach (HumanData man in rankData.NextMembers) {
                if (man.IsLiving) tmp.Add(man);
            }
            // With no living next members the field stays null, so the next call tries again.
            if ((tmp != null) && (tmp.Count > 0)) {
                listVoteMember = new List<HumanData>();
                HumanData knightCh = WorldData.Companys.Knights.NextChief();
                List<ManID> nextKnights = WorldData.Companys.Knights.GetNextList();
                // Walks living next members in order, skipping the Knights' next chief and anyone
                // on the Knights' next list, until 4 are taken. For example, with 6 living members
                // where the second is the Knights' next chief, the 1st, 3rd, 4th and 5th are
                // taken.
                do {
                    HumanData man = tmp[0];
                    if (man.IsLiving) {
                        if ((knightCh == null) || (knightCh.ManId != man.ManId)) {
                            ManID find = (nextKnights == null) ? null : 
                                         nextKnights.Find(delegate(ManID k) {return k.Who == man.ManId;});
                            if (find == null) listVoteMember.Add(man);
                        }
                    }
                    tmp.RemoveAt(0);
                } while((listVoteMember.Count < 4) && (tmp.Count > 0));
            }
        }
        return listVoteMember;
    }

    /// <summary>元旦の交代劇</summary>
    public void SortGunner(List<ManID> nextKnights)
    {
        changed = true;
        // Sorts by yearly explore points, descending: 4 managerial slots dropping 1 and 12 working
        // slots dropping 2, drawing on the applicants and excluding nextKnights as RankManager
        // decides.
        rankData.SwapRanker(WorldData.SortType.ExplorePointYearDescendingOrder, CountExective, dropAcount, 
                            CountMember, dropBcount, rankCandidate, nextKnights);
        // The applicants have been consumed by the swap, so a fresh empty list starts the new
        // year.
        rankCandidate = new List<ManID>();
    }

    /// <summary>次期団長代理決め用</summary>
    public HumanData ScanDeputy(List<HumanData> disables)
    {
        // The named chief wins when living and not already a leader. Otherwise they are appended
        // to the caller's disables list before RankManager scans, so the caller sees that
        // addition.
        if (nextChief != null) {
            HumanData next = nextChief.Data;
            if (next != null) {
                if (next.IsLiving && !WorldData.Companys.Leaders.IsLeader(next)) {
                    return next;
                } else {
                    disables.Add(next);
                }
            }
        }

        return rankData.ScanDeputy(disables);
    }

    /// <summary>基本給</summary>
    public int CalcPayroll(HumanData man)
    {
        float aFactor, bFactor;
        switch (man.RankGroup) {
        case FusionRank.A:  aFactor = 1.0f; bFactor = 8.0f; break;
        case FusionRank.B:  aFactor = 1.1f; bFactor = 6.0f; break;
        default:            aFactor = 1.2f; bFactor = 4.0f; break;
        }
        // For example, rank B with JobPoint.Local 100 and ExplorePoint.Local 20 gives 100 * 1.1 +
        // 20 * 6 = 230. The cast truncates, and only a positive amount is paid, though any value
        // is returned.
        int val = (int)(man.JobPoint.Local * aFactor + man.ExplorePoint.Local * bFactor);
        if (val > 0) man.AddMoney(val);
        return val;
    }

    /// <summary>
    /// 候補者の自動補充
    /// </summary>
    public void AutoCandidate()
    {
        if (WorldData.SaveData.Today.IsDDCupYear) {
            return;
        }
        List<HumanData> list = new List<HumanData>();
        // Gathers living, adult, non-player people who are not PvP enemies and who pass the
        // qualification check with the day-1 exception.
        foreach (HumanData man in WorldData.Companys.DictHumans.Values) {
            if (man.IsLiving && !man.IsEnemyPvP && man.IsAdult &&
                !man.IsPlayer && WorldData.Companys.Gunners.IsApplicationQualification(man, true))
            {
                list.Add(man);
            }
        }
        if (list != null) {
            List<HumanData> p = list.FindAll(delegate(HumanData h){return h.Company == HumanData.Group.People;});
            // Fills only up to CountExective, which is 4 applicants, not the 16-entry cap. While
            // at least two People remain, picks come only from them; otherwise they come from
            // everyone.
            while ((list.Count > 0) && (WorldData.Companys.Gunners.CountCandidateList < CountExective))
            {
                HumanData hd;
                if ((p != null) && (p.Count >= 2)) {
                    hd = p[UnityUtility.RangeRandom(0, p.Count)];
                } else {
                    hd = list[UnityUtility.RangeRandom(0, list.Count)];
                }
                WorldData.Companys.Gunners.AddCandidate(hd, true);
                // Each pick is removed from both pools even when AddCandidate refuses it, so the
                // loop always shrinks the list and ends.
                list.RemoveAll(delegate(HumanData a){return (a.ManId == hd.ManId);});
                if ((p != null) && (hd.Company == HumanData.Group.People)) {
                    p.RemoveAll(delegate(HumanData a){return (a.ManId == hd.ManId);});
                }
            }
        }
    }

    /// <summary>団長が存命中で、団長自身、配偶者、親ではないのなら実家住まいである</summary>
    public bool TestGunTopHouse(HumanData man)
    {
        // 団員団長トップハウス
        if ((man.HomeArea == AreaData.GunnerLeaderHomes) && (WorldData.Companys.Gunners.Leader != null)) {
            // A resident of GunnerLeaderHomes counts as unrelated unless they are the leader, the
            // leader's spouse, a child of the leader, or a person whose husband's parents include
            // the leader.
            uint gunTop = WorldData.Companys.Gunners.Leader.ManId;
            // A ManId of 0 is treated as no leader, and the result is false.
            if (gunTop != 0) {
                // 団員団長自身
                if (man.ManId == gunTop) return false;
                if (man.GetHusband != null) {
                    // 団員団長配偶者
                    if (man.GetHusband.ManId == gunTop) return false;
                    List<uint> list = man.GetHusband.Profile.Parents;
                    if ((list != null) && (list.FindIndex(delegate(uint p){return ((p == gunTop));}) >= 0)) return false;
                }
                // 団員団長親
                List<uint> parents = man.Profile.Parents;
                if ((parents != null) && (parents.FindIndex(delegate(uint p){return ((p == gunTop));}) >= 0)) return false;
                return true;
            }
        }
        return false;
    }

    /// <summary>団長トップハウスに住む無関係の住人を空き家へ転居させる</summary>
    public void GoOutGunTopHouse()
    {
        List<HumanData> objs = new List<HumanData>();
        foreach (HumanData man in WorldData.Companys.DictHumans.Values) {
            // Only living, adult People of GunnerLeaderHomes who are not PvP enemies are checked.
            if (man.IsLiving && man.IsAdult && !man.IsEnemyPvP && (man.HomeArea == AreaData.GunnerLeaderHomes) &&
                (man.Company == HumanData.Group.People))
            {
                objs.Add(man);
            }
        }
        if ((objs != null) && (objs.Count > 0) && (WorldData.Companys.Gunners.Leader != null)) {
            uint gunTop = WorldData.Companys.Gunners.Leader.ManId;
            if (gunTop != 0) {
                foreach (HumanData man in objs) {
                    if (TestGunTopHouse(man)) {
                        // WorldData.FreeHouse is read again for each person moved, and nobody
                        // moves when it is not enabled.
                        AreaName areaName = WorldData.FreeHouse;
                        if (areaName.IsEnable()) man.ChangeNewHouse(areaName, false, false);
                    }
                }
            }
        }
    }

    public int CountLifeMember()
    {
        return rankData.CountLifeMember();
    }
    #endregion

    #region SaveData
    public void SaveToStream()
    {
        // Writes the presence flag, the rank data, the applicants, the vote list and then the next
        // chief, matching the reads in the load constructor.
        if (rankData != null) {
            SaveManager.Write(true);
            rankData.SaveToStream();
        } else {
            SaveManager.Write(false);
        }
        SaveManager.Write(rankCandidate);
        SaveManager.Write(listVoteMember);
        SaveManager.Write(nextChief);
    }

    public static CompanyGunner LoadFromStream()
    {
        // The bool argument only selects the load constructor.
        return new CompanyGunner(true);
    }
    #endregion
}
