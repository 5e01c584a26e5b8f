/*
 * Keeps the world's chronicle as dated entries, each holding one or more message strings. Add
 * methods build the text from SystemText templates or master history records, then pass it to
 * addHistoryToday, which files it under the current game date and sets IsChanged. ListAll merges
 * these recorded entries with backdated master records into one list for display. SaveToStream
 * writes a ushort entry count followed by each entry's date and string list. The load constructor
 * reads them back in that same order.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public class HistoryData {
    /// <summary>
    /// getForm uses Kind to choose a SystemText template. Unknown has no template, so
    /// AddHistoryString returns false for it.
    /// </summary>
    public enum Kind : int {
        Unknown = 0,
        DungeonSuccess,

        DungeonKillBoss,
        NewKing,
        KingDead,

        LoseDragon,
        NewQueen,
        QueenDead,

    }

    /// <summary>
    /// One dated entry. `when` holds a GameDate.Value, and msg holds every message for that date in
    /// the order it was added.
    /// </summary>
    [Serializable]
    public class HistoryInfo {
        int when;
        List<string> msg;

        public HistoryInfo( string str ) {
            // Stamps the entry with the current game date from the save data.
            when = WorldData.SaveData.Today.Value;
            msg = new List<string>();
            msg.Add( str );
        }

        public HistoryInfo( int year, int day, string str ) {
            // Dates built from a year and day always use Morning and First. Two entries for the
            // same year and day therefore get equal WhenValue, and ListAll relies on that when it
            // groups backdated records with Find.
            GameDate date = new GameDate( year, day, GameDate.Hour.Morning, GameDate.Koku.First );
            when = date.Value;
            msg = new List<string>();
            msg.Add( str );
        }

        /// <summary>
        /// Must read fields in the order SaveToStream writes them: the date int, then the string list.
        /// </summary>
        protected HistoryInfo( bool load ) {
            when = SaveManager.ReadInt();
            msg = SaveManager.ReadListString();
        }

        public GameDate Date {
            get { return new GameDate( when ); }
        }
        public int WhenValue {
            get { return when; }
        }
        public string WhenStr {
            get {
                GameDate date = Date;
                // The day is shown one-based, so a ValueDay of 0 prints as day 1.
                return string.Format( SystemTextExt.GetText( SystemText.YearDayFormat2 ), date.ValueYear, date.ValueDay + 1 );
            }
        }

        /// <summary>
        /// Returns a new list on each call. The fossil sentence is replaced only in this copy, so
        /// the stored text keeps the first wording, and every comparison made through Messages sees
        /// the second wording. Null or empty messages are copied as they are.
        /// </summary>
        public List<string> Messages {
            get {
                const string oldMsg = "A Caesar Fish fossil was placed in Miara's Lab.";
                const string newMsg = "A Magna Fish fossil was placed in Miara's Lab.";

                List<string> ret = new List<string>();
                foreach( string m in msg ) {
                    if( !string.IsNullOrEmpty( m ) ) {
                        ret.Add( m.Replace( oldMsg, newMsg) );
                    }
                    else {
                        ret.Add( m );
                    }
                }
                return ret;
            }
        }

        public void Append( string str ) {
            msg.Add( str );
        }

        /// <summary>
        /// True when this entry's year and day match and one of its messages equals str exactly. A
        /// null or empty str also returns true, so ListAll never adds it as a new entry.
        /// </summary>
        public bool CheckMulti( int year, int day, string str ) {
            if( !string.IsNullOrEmpty( str ) ) {
                GameDate date = Date;
                if( date.ValueYear == year && date.ValueDay == day ) {
                    List<string> message = Messages;
                    if( message != null && message.Count > 0 && message.FindIndex( s => s.Equals( str ) ) >= 0 ) {
                        return true;
                    }
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// The order here (date int, then the string list) must match the protected constructor.
        /// </summary>
        public void SaveToStream() {
            SaveManager.Write( when );
            SaveManager.Write( msg );
        }

        public static HistoryInfo LoadFromStream() {
            return new HistoryInfo( true );
        }
    }

    /// <summary>
    /// Not serialized. It is true for a new history and after any append, and false straight after
    /// loading.
    /// </summary>
    [NonSerialized]
    public bool IsChanged;

    /// <summary>
    /// Entries made during play, in the order added. addHistoryToday keeps at most one entry per
    /// date value.
    /// </summary>
    List<HistoryInfo> listHistory;

    public HistoryData() {
        IsChanged = true;
        listHistory = new List<HistoryInfo>();
    }

    //------------------------------------------------------------------------------

    protected HistoryData( bool load ) {
        IsChanged = false;
        listHistory = new List<HistoryInfo>();
        // The count is read as a ushort to match SaveToStream. A count of zero leaves the list
        // empty.
        int count = SaveManager.ReadUShort();
        if( count > 0 ) {
            for( int i = 0; i < count; i++ ) {
                listHistory.Add( HistoryInfo.LoadFromStream() );
            }
        }
    }

    //------------------------------------------------------------------------------

    public List<HistoryInfo> ListAll {
        // Builds a new list on each call. Backdated master records are sorted by DateValue and
        // grouped into one entry per date, with later same-day messages appended. Recorded entries
        // are then merged in by date.
        get {
            List<HistoryInfo> retList = new List<HistoryInfo>();

            List<MasterHistory> backdateList = Master.History.FindAll( h => h.IsBackDate );
            if( backdateList != null && backdateList.Count > 0 ) {
                // The subtraction comparer gives an ascending sort, which the insertion step below
                // depends on.
                backdateList.Sort( (x, y) => x.DateValue - y.DateValue );
                foreach( MasterHistory backdate in backdateList ) {
                    int year = backdate.Year;
                    int day = backdate.Day;
                    string msg = backdate.Message;
                    GameDate date = new GameDate( year, day, GameDate.Hour.Morning, GameDate.Koku.First );
                    int dVal = date.Value;
                    HistoryInfo hinfo = null;
                    if( retList.Count > 0 ) {
                        hinfo = retList.Find( h => h.WhenValue == dVal );
                    }
                    if( hinfo != null ) {
                        hinfo.Append( msg );
                    }
                    else {
                        retList.Add( new HistoryInfo( year, day, msg ) );
                    }
                }
            }

            // Becomes true once a recorded entry has no later-dated entry in retList. From then
            // on, that entry and all the ones after it are appended to the end rather than
            // inserted.
            bool mix = false;

            foreach( HistoryInfo cpy in listHistory ) {
                List<string> msgList = cpy.Messages;
                if( msgList != null && msgList.Count > 0 ) {
                    if( !mix ) {
                        bool isAdd = false;
                        // Each message is inserted as its own one-message entry before the first
                        // entry with a later date, and i++ keeps the messages in order. Example:
                        // with backdated entries at dates 10 and 30, a recorded date-20 entry with
                        // two messages goes to indexes 1 and 2, and the date-30 entry moves to
                        // index 3.
                        for( int i = 0; i < retList.Count; i++ ) {
                            if( retList[i].WhenValue > cpy.Date.Value ) {
                                for( int j = 0; j < msgList.Count; j++ ) {
                                    retList.Insert( i++, new HistoryInfo( cpy.Date.ValueYear, cpy.Date.ValueDay, msgList[j] ) );
                                }
                                isAdd = true;
                                break;
                            }
                        }
                        if( isAdd ) {
                            continue;
                        }
                        // Nothing dated later exists, so this entry falls through to the append
                        // loop.
                        mix = true;
                    }

                    for( int i = 0; i < msgList.Count; i++ ) {
                        // A message is appended only if no entry for the same year and day already
                        // holds that text, which drops repeats of backdated messages. Each message
                        // becomes a separate entry.
                        int find = retList.FindIndex( a => a.CheckMulti( cpy.Date.ValueYear, cpy.Date.ValueDay, msgList[i] ) );
                        if( find < 0 ) {
                            retList.Add( new HistoryInfo( cpy.Date.ValueYear, cpy.Date.ValueDay, msgList[i] ) );
                        }
                    }
                }
            }
            return retList;
        }
    }

    /// <summary>
    /// 与えられたHistoryTextのIDに該当するテキストを返す
    /// </summary>
    string getForm( Kind kind ) {
        // Unknown and any kind not listed fall through to null, and callers then return false.
        switch( kind ) {
            case Kind.DungeonSuccess: return SystemText.HistoryDungeonSuccess.GetText();
            case Kind.DungeonKillBoss: return SystemText.HistoryDungeonKillBoss.GetText();
            case Kind.NewKing: return SystemText.HistoryNewKing.GetText();
            case Kind.NewQueen: return SystemText.HistoryNewQueen.GetText();
            case Kind.KingDead: return SystemText.HistoryKingDead.GetText();
            case Kind.QueenDead: return SystemText.HistoryQueenDead.GetText();
            case Kind.LoseDragon: return SystemText.HistoryLoseDragon.GetText();
        }
        return null;
    }

    /// <summary>
    /// テキストを渡して、テキストの中にある引数の数を返す
    /// "{0}~{2}"の3つまで対応
    /// </summary>
    int testArgCount( string form ) {
        // The checks are nested, so "{1" counts only after "{0" is found. For example, "{0} at
        // {2}" counts as 1 and "{1}" alone counts as 0.
        int count = 0;
        if( form != null && form.IndexOf("{0") >= 0 ) {
            ++count;
            if( form.IndexOf( "{1" ) >= 0 ) {
                ++count;
                if( form.IndexOf( "{2" ) >= 0 ) {
                    ++count;
                }
            }
        }
        return count;
    }

    void addHistoryToday( string str ) {
        // Before the game start the text is dropped, and IsChanged is left as it is.
        if( WorldData.SaveData.Today.IsBeforeStart ) {
            return;
        }
        int day = WorldData.SaveData.Today.Value;
        // Matching on the full date value appends same-day text to one entry instead of creating
        // another.
        HistoryInfo info = listHistory.Find( h => h.WhenValue == day );
        if( info != null ) {
            info.Append( str );
        }
        else {
            listHistory.Add( new HistoryInfo( str ) );
        }
        IsChanged = true;
    }

    //------------------------------------------------------------------------------

    /// <summary>
    /// 固定の歴史を今日付で刻む
    /// </summary>
    public bool AddHistoryFixed() {
        // Adds every master record whose IsToday is true, in ascending HistoryId order. Returns
        // whether any record matched.
        List<MasterHistory> masterHistoryList = Master.History.FindAll( n => n.IsToday );
        if( masterHistoryList != null && masterHistoryList.Count > 0 ) {
            masterHistoryList.Sort( (a, b) => (int)( a.HistoryId - b.HistoryId ) );
            foreach( MasterHistory m in masterHistoryList ) {
                addHistoryToday( m.Message );
            }
            return true;
        }
        return false;
    }

    public void AddHistoryMissionComplete( uint mission ) {
        // The first record whose IsDiscover matches is formatted with the player's full name as
        // {0}. Every simple-mission record for the same mission is then added as well, so one
        // mission can add several lines.
        MasterHistory m = Master.History.Find( n => n.IsDiscover( mission ) );
        if( m != null ) {
            string message = string.Format( m.Message, WorldData.PlayerData.FullName );
            addHistoryToday( message );
        }
        List<MasterHistory> list = Master.History.FindAll( n => n.IsSimpleMission( mission ) );
        if( list != null && list.Count > 0 ) {
            list.Sort( (a, b) => (int)( a.HistoryId - b.HistoryId ) );
            foreach( MasterHistory m2 in list ) {
                addHistoryToday( m2.Message );
            }
        }
    }

    //------------------------------------------------------------------------------

    /// <summary>
    /// 王の名が死後、続いて歴史に刻まれる文
    /// </summary>
    /// <param name="dead"></param>
    public void KingDead( HumanData dead ) {
        // A null argument is ignored. A human whose IsMale is false records QueenDead. The entry
        // is added through WorldData.History rather than through this instance.
        if( dead != null ) {
            Kind kind = dead.IsMale ? Kind.KingDead : Kind.QueenDead;
            WorldData.History.AddHistoryString( kind, dead.FullName );
        }
    }

    /// <summary>
    /// Kindによって異なる引数を渡せる
    /// </summary>
    /// <param name="kind">HistoryのKind指定</param>
    /// <param name="name">名字</param>
    /// <param name="what">ダンジョンの時に足すやつ</param>
    public bool AddHistoryString( Kind kind, string name , string what = null ) {
        // NewKing is switched to NewQueen when the current king data is female, so callers can
        // always pass NewKing.
        if( kind == Kind.NewKing && WorldData.SaveData.KingData != null && WorldData.SaveData.KingData.Data != null && WorldData.SaveData.KingData.Data.IsFemale ) {
            kind = Kind.NewQueen;
        }

        string str = getForm( kind );
        if( str != null ) {
            string resultStr;
            // The template must have exactly two placeholders with `what` supplied, or exactly
            // one. For example, a two-placeholder template with `what` null gives null and returns
            // false, and a one-placeholder template ignores `what`.
            int argcount = testArgCount( str );
            if( what != null && argcount == 2 ) {
                resultStr = string.Format( str, name, what );
            }
            else if( argcount == 1 ) {
                resultStr = string.Format( str, name );
            }
            else {
                resultStr = null;
            }
            if( resultStr != null ) {
                addHistoryToday( resultStr );
                return true;
            }
        }
        return false;
    }

    //------------------------------------------------------------------------------

    /// <summary>
    /// ボスを倒した人物、場所、ボスを歴史に刻む
    /// </summary>
    /// <param name="man"></param>
    /// <param name="place"></param>
    /// <param name="boss"></param>
    public bool AddHistoryBossKill( string man, string place, string boss ) {
        string str = getForm( Kind.DungeonKillBoss );
        // Needs exactly three placeholders, filled in order as {0} man, {1} place and {2} boss.
        if( str != null && testArgCount( str ) == 3 ) {
            string resultStr = string.Format( str, man, place, boss );
            addHistoryToday( resultStr );
            return true;
        }
        return false;
    }

    //------------------------------------------------------------------------------

    public void SaveToStream() {
        // A null or empty list writes a zero count, which the load constructor reads as no
        // entries.
        if( listHistory != null && listHistory.Count > 0 ) {
            SaveManager.Write( (ushort)listHistory.Count );
            for( int i = 0; i < listHistory.Count; i++ ) {
                listHistory[i].SaveToStream();
            }
        }
        else {
            SaveManager.Write( (ushort)0 );
        }
    }

    //------------------------------------------------------------------------------

    public static HistoryData LoadFromStream() {
        // Reads from SaveManager's current position, so it must be called at the point where
        // SaveToStream wrote this data.
        return new HistoryData( true );
    }

    //------------------------------------------------------------------------------
}
