/*
 * Keeps the list of booked weddings, each an Info pairing two people with a MarryDay snapped onto
 * one of a fixed set of wedding days per year. SetWedding books a couple on the next wedding day
 * after both today and the latest booking, CancelWedding empties an entry, and CleanupOldWedding
 * drops past or emptied entries and pulls the survivors forward so the dates stay packed. The list
 * stays date-ordered only because new entries are appended after the latest date, and
 * ReservedList, cleanupLastReserve and the compaction rely on that order. Every class saves and
 * loads itself through SaveManager in a fixed field order.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class WeddingData
{
    /// <summary>
    /// A year and day. The public constructor and Next keep the day on an entry of weddingDays,
    /// while ChangeDate and the load constructor store the values as given.
    /// </summary>
    [Serializable]
    public class MarryDay
    {
        private int day;
        private int year;
        
        public MarryDay(int y, int d)
        {
            year = y;
            day = d;
            
            // A day that is not a wedding day moves forward: (1, 9) becomes (1, 11), and (1, 28)
            // becomes (2, 3).
            revise();
        }
        
        /// <summary>
        /// Load path reads day before year, matching the write order in SaveToStream; swapping either
        /// side corrupts every later field. No revise() here, so the stored day is kept as saved.
        /// </summary>
        protected MarryDay(bool load)
        {
            day = SaveManager.ReadInt();
            year = SaveManager.ReadInt();
        }

        // number of wedding days per year
        public static int CountWeddingDays { get { return weddingDays.Length; } }

        /// <summary> XX日目 </summary>
        public int Day { get { return day; } }
    
        /// <summary> XX年目 </summary>
        public int Year { get { return year; } }

        // is marry day
        public bool IsToday { get { return WorldData.SaveData.Today.ValueYear == Year && WorldData.SaveData.Today.ValueDay == Day; } }

        // is tomorrow
        public bool IsTomorrow { get { return WorldData.SaveData.Today.ValueYear == Year && WorldData.SaveData.Today.ValueDay + 1 == Day; } }

        // is future
        public bool IsFuture
        {
            get
            {
                // The day test is >=, so today also counts as future; Info.IsDust and Near depend
                // on this, so a wedding stays live through its own day.
                return 
                    Year > WorldData.SaveData.Today.ValueYear ||
                    (Year == WorldData.SaveData.Today.ValueYear && Day >= WorldData.SaveData.Today.ValueDay);
            }
        }

        /// <summary>
        /// Must stay ascending: revise takes the first entry not below the day and wraps past the
        /// last entry to the first entry of the next year. Its length is the slot count that
        /// ReservedList pads to.
        /// </summary>
        [NonSerialized]
        private static int[] weddingDays = new int[] { 3, 5, 6, 7, 8, 11, 13, 14, 15, 16, 20, 22, 23, 27 };

        // adjust day out-of-range
        private void revise()
        {
            foreach(int d in weddingDays)
            {
                if(day <= d)
                {
                    day = d;
                    return;
                }
            }
            
            day = weddingDays[0];
            ++year;
        }

        // add day
        public void Next()
        {
            // Adding one before revise makes Next step strictly to the following wedding day: day
            // 8 becomes 9, which revise lifts to 11, and day 27 becomes 28, which wraps to day 3
            // of the next year.
            day += 1;
            revise();
        }

        // change date
        public void ChangeDate(int y, int d)
        {
            // No revise here; the caller in CleanupOldWedding passes a date already produced by
            // Next.
            year = y;
            day = d;
        }

        // データセーブ
        public void SaveToStream()
        {
            SaveManager.Write(day);
            SaveManager.Write(year);
        }

        // データロード
        public static MarryDay LoadFromStream()
        {
            return new MarryDay(true);
        }
    }
    
    // Wedding Information
    [Serializable]
    public class Info
    {
        private MarryDay marryDay;
        
        private ManID male;
        private ManID female;

        public Info(int Y, int D, HumanData L, HumanData R)
        {
            // Each partner is held as a ManID and resolved back through its Data property on every
            // Male or Female read; a null person stays null.
            male = ((L == null) ? null : new ManID(L));
            female = ((R == null) ? null : new ManID(R));
            // Building through the public MarryDay constructor snaps the requested day onto a
            // wedding day.
            marryDay = new MarryDay(Y, D);
        }

        protected Info(bool load)
        {
            // A leading bool tells whether a date follows. When it is false, all three fields stay
            // null, which mirrors the branch in SaveToStream that writes only false.
            if(SaveManager.ReadBool())
            {
                marryDay = MarryDay.LoadFromStream();
                male = SaveManager.ReadManID();
                female = SaveManager.ReadManID();
            }
        }
        
        // day
        public int Day { get { return marryDay.Day; } }
        
        // year
        public int Year { get { return marryDay.Year; } }

        // is today
        public bool IsToday { get { return marryDay.IsToday; } }

        // is tomorrow
        public bool IsTomorrow { get { return marryDay.IsTomorrow; } }
        
        // is future
        public bool IsFuture { get { return marryDay.IsFuture; } }
        
        // day and time
        public string StrDate { get { return string.Format(SystemText.YearDayFormat.GetText(), Year, Day + 1); } }

        public HumanData Male  { get { return ((male == null) ? null : male.Data); } }
        public HumanData Female  { get { return ((female == null) ? null : female.Data); } }

        /// <summary>
        /// An entry is dust once its date is before today or either partner is missing, which
        /// Cancel causes by nulling both. CleanupOldWedding removes all dust, so every entry left
        /// after it has both partners.
        /// </summary>
        public bool IsDust { get { return (!IsFuture || Male == null || Female == null); } }

        // change date
        public void ChangeDate(MarryDay date)
        {
            marryDay.ChangeDate(date.Year, date.Day);
        }

        // member check
        public bool Check(HumanData man)
        {
            if(man != null)
            {
                // Matching compares the person's ManId with each stored ManID's Who rather than
                // object identity, and an empty partner slot is skipped.
                if((male != null && man.ManId == male.Who) || (female != null && man.ManId == female.Who))
                    return true;
            }

            return false;
        }

        // 婚約取消
        public void Cancel()
        {
            // The date is kept, so the entry still occupies its day until cleanupLastReserve or
            // CleanupOldWedding removes it.
            male = null;
            female = null;
        }

        // データセーブ
        public void SaveToStream()
        {
            // marryDay is null only for an Info loaded with a false flag, so such an entry saves
            // as a single false again.
            if(marryDay != null)
            {
                SaveManager.Write(true);
                marryDay.SaveToStream();
                SaveManager.Write(male);
                SaveManager.Write(female);
            }
            else
            {
                SaveManager.Write(false);
            }
        }
        
        // データロード
        public static Info LoadFromStream()
        {
            return new Info(true);
        }
    }


    /// <summary>
    /// Not serialized. A new instance starts true so it gets saved, a loaded one starts false, and
    /// each mutation below sets it; IsChanged lets outside code clear it after saving.
    /// </summary>
    [NonSerialized]
    private bool changed;

    private List<Info> weddingList;

    public WeddingData()
    {
        changed = true;
        weddingList = new List<Info>();
    }

    protected WeddingData(bool load)
    {
        changed = false;

        weddingList = new List<Info>();

        // The count is a ushort, matching SaveToStream, and is followed by that many Info records.
        int num = SaveManager.ReadUShort();

        if(num > 0)
        {
            for(int i = 0; i < num; ++i)
            {
                weddingList.Add(Info.LoadFromStream());
            }
        }
    }

    public bool IsChanged
    {
        get { return changed; }
        set { changed = value; }
    }

    // 結婚できるNPCの数
    private int limitWeddingNPC { get { return 22; } }

    public List<Info> ReservedList
    {
        get 
        {
            List<Info> tmplist;
            // Constructing from today snaps today onto a wedding day. This start is used only when
            // there are no bookings.
            MarryDay last_marry_day = new MarryDay(WorldData.SaveData.Today.ValueYear, WorldData.SaveData.Today.ValueDay);

            if(weddingList != null)
            {
                tmplist = new List<Info>(weddingList);
                
                if(tmplist.Count > 0)
                {
                    // The last entry is the latest date only because entries are appended in date
                    // order.
                    last_marry_day = new MarryDay(tmplist[tmplist.Count - 1].Year, tmplist[tmplist.Count - 1].Day);
                }
            }
            else
            {
                tmplist = new List<Info>();
            }

            // Next steps past the starting date, so the first empty slot never reuses the last
            // booked day. With no bookings and today at day 5, revise keeps 5, and the first slot
            // is day 6.
            last_marry_day.Next();

            bool following = false;

            // Pads the copy with empty slots on consecutive wedding days until it holds
            // CountWeddingDays (14) entries; weddingList itself is never changed.
            while(tmplist.Count < MarryDay.CountWeddingDays)
            {
                tmplist.Add(new Info(last_marry_day.Year, last_marry_day.Day, null, null));

                last_marry_day.Next();
                following = true;
            }

            // If the bookings already fill 14 or more entries, exactly one empty slot is still
            // appended, so the preview always ends with a free day.
            if(following == false)
            {
                tmplist.Add(new Info(last_marry_day.Year, last_marry_day.Day, null, null));
            }
            
            return tmplist;
        }
    }

    // 婚楽ニアデーターを取得する
    public Info Near
    {
        get 
        {
            if(weddingList != null)
            {
                // The first entry in list order that is today or later is the nearest one, because
                // the list is date-ordered.
                for(int i = 0; i < weddingList.Count; ++i)
                {
                    if(weddingList[i] != null && weddingList[i].IsFuture)
                        return weddingList[i];
                }
            }

            return null;
        }
    }

    // 今日が婚楽であるか
    public Info Today
    {
        get 
        {
            if(weddingList != null)
            {
                for(int i = 0; i < weddingList.Count; ++i)
                {
                    if(weddingList[i] != null && weddingList[i].IsToday)
                        return weddingList[i];
                }
            }

            return null;
        }
    }

    // 明日が婚楽であるか
    public Info Tomorrow
    {
        get 
        {
            if(weddingList != null)
            {
                for(int i = 0; i < weddingList.Count; ++i)
                {
                    if(weddingList[i] != null && weddingList[i].IsTomorrow)
                        return weddingList[i];
                }
            }

            return null;
        }
    }

    //　指定該当あるならInfo
    public Info TestMarryDay(int year, int day)
    {
        if(weddingList != null)
        {
            for(int i = 0; i < weddingList.Count; ++i)
            {
                if(weddingList[i] != null && weddingList[i].Year == year && weddingList[i].Day == day)
                {
                    return weddingList[i];
                }
            }
        }
        return null;
    }

    // 予約を登録する
    private Info createWedding(HumanData male, HumanData female)
    {
        // Starts from today, snapped onto a wedding day, and switches to the last booking's date
        // only if that date is today or later, so past bookings do not push new ones back.
        MarryDay last_marry_day = new MarryDay(WorldData.SaveData.Today.ValueYear, WorldData.SaveData.Today.ValueDay);

        if(weddingList != null && weddingList.Count > 0)
        {
            Info tmp = weddingList[weddingList.Count - 1];

            if( tmp.Year > last_marry_day.Year || 
                (tmp.Year == last_marry_day.Year && tmp.Day >= last_marry_day.Day))
            {
                last_marry_day = new MarryDay(tmp.Year, tmp.Day);
            }
        }

        // With today at day 5 and the last booking at day 7, Next gives day 8; if the last booking
        // is in the past, Next gives day 6.
        last_marry_day.Next();

        return new Info(last_marry_day.Year, last_marry_day.Day, male, female);
    }

    // 該当者の婚約を探す
    public Info Find(HumanData man)
    {
        // Returns the first entry in which either partner matches, or null for a null person.
        if(weddingList != null && man != null)
        {
            for(int i = 0; i < weddingList.Count; ++i)
            {
                if(weddingList[i] != null && weddingList[i].Check(man))
                {
                    return weddingList[i];
                }
            }
        }

        return null;
    }

    // 古いデーターを削除する
    public void CleanupOldWedding()
    {
        // クリーンアップ
        if(weddingList != null && weddingList.Count > 0)
        {
            // Dust is collected first so that both people of each dust entry have their engagement
            // cancelled before the entries are dropped. For an entry emptied by Cancel, both are
            // null and cancelFiance does nothing.
            List<Info> dust_cases = weddingList.FindAll(delegate (Info w) {return w.IsDust;});
            
            if(dust_cases != null && dust_cases.Count > 0)
            {
                // キャンセル
                foreach(Info dust in dust_cases)
                {
                    cancelFiance(dust.Male, dust.Female);
                }

                changed = true;

                // 除去
                weddingList.RemoveAll(delegate (Info w) {return w.IsDust;});

                // 再分析
                if(weddingList.Count > 0)
                {
                    // Compaction: nextMarryDate runs one wedding day after the previous slot, and
                    // any later entry dated beyond it is pulled back onto it. For entries at days
                    // 6, 8 and 11 after one at 7 is removed, 8 moves to 7 and 11 moves to 8. The
                    // first entry never moves.
                    Info wedding = weddingList[0];
                    MarryDay nextMarryDate = new MarryDay(wedding.Year, wedding.Day);
                    nextMarryDate.Next();
                    
                    for(int i = 1; i < weddingList.Count; ++i)
                    {
                        if(nextMarryDate.Year < weddingList[i].Year || 
                            (nextMarryDate.Year == weddingList[i].Year && nextMarryDate.Day < weddingList[i].Day))
                        {
                            weddingList[i].ChangeDate(nextMarryDate);

                            // Male and Female are both non-null here because entries with a
                            // missing partner were removed as dust. The date-change message is
                            // shown only when the player is in the couple.
                            if(weddingList[i].Male.IsPlayer || weddingList[i].Female.IsPlayer)
                            {
                                // 喋る
                                WorldData.TelopMessages.ChangeMarryDate(nextMarryDate.Year, nextMarryDate.Day);
                            }
                        }

                        // The expected slot advances whether or not the entry moved, so an entry
                        // already on or before it stays put.
                        nextMarryDate.Next();
                    }
                }
            }
        }
    }

    // 直近の予約を消す
    private void cleanupLastReserve()
    {
        
        // Walks back from the end, removing trailing entries dated after today that have neither
        // partner. It stops at the first entry with a partner or dated today or earlier, which
        // frees the days of cancelled future bookings at the tail for createWedding to reuse.
        if(weddingList != null && weddingList.Count > 0)
        {
            int i = weddingList.Count - 1;
            
            GameDate today = WorldData.SaveData.Today;
            
            int year = today.ValueYear;
            int day = today.ValueDay;

            for(; 0 <= i; --i)
            {
                Info tmp = weddingList[i];
            
                if (tmp.Year > year || (tmp.Year == year && tmp.Day > day))
                {
                    if (tmp.Male == null && tmp.Female == null)
                    {
                        changed = true;
                        weddingList.RemoveAt(i);
                    }
                    else
                        break;
                }
                else
                    break;
            }
        }
    }

    // 婚楽予約
    public Info SetWedding(HumanData left, HumanData right)
    {
        // A person found in any entry, including a past one that has not been cleaned up yet,
        // blocks the booking.
        if(Find(left) != null || Find(right) != null)
        {
            return null;
        }

        // Runs before the limit test so that removed trailing empty slots do not count against the
        // limit.
        cleanupLastReserve();

        // An NPC-only couple is refused once the list holds more than 22 entries, that is 23 or
        // more. A couple that includes the player is not limited.
        if( left.IsPlayer == false && 
            right.IsPlayer == false &&
            weddingList != null && weddingList.Count > limitWeddingNPC)
        {
            return null;
        }

        changed = true;

        HumanData male, female;
        
        // left.IsMale alone decides the roles. When it is false, left is stored as the female and
        // right as the male.
        if(left.IsMale)
        {
            male = left;
            female = right;
        }
        else
        {
            male = right;
            female = left;
        }

        Info wedding = createWedding(male, female);

        if(wedding != null)
            weddingList.Add(wedding);
        
        return  wedding;
    }

    // 婚楽キャンセル
    public bool CancelWedding(HumanData male, HumanData female)
    {
        // Engagements are cleared on the people first, and then each person's entry is emptied;
        // the entry keeps its date until a cleanup removes it. If both share one entry, the second
        // Find no longer matches it because Cancel already nulled its partners. Returns false on
        // every path.
        cancelFiance(male, female);

        Info wedding = Find(male);

        if(wedding != null)
        {
            changed = true;
            wedding.Cancel();
        }

        wedding = Find(female);

        if(wedding != null)
        {
            changed = true;
            wedding.Cancel();
        }

        return false;
    }

    // フィアンセ解消
    void cancelFiance(HumanData male, HumanData female)
    {
        if(male != null)
        {
            male.CancelFiance();
        }

        if(female != null)
        {
            female.CancelFiance();
        }
    }
    
    // データセーブ
    public void SaveToStream()
    {
        // A null list and an empty list both save as count 0, and the count is written as a
        // ushort.
        if(weddingList != null && weddingList.Count > 0)
        {
            SaveManager.Write((ushort)weddingList.Count);
            
            for(int i = 0; i < weddingList.Count; ++i)
            {
                weddingList[i].SaveToStream();
            }
        }
        else
        {
            SaveManager.Write((ushort)0);
        }
    }
    
    // データロード
    public static WeddingData LoadFromStream()
    {
        return new WeddingData(true);
    }
}
