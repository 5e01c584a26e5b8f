/*
 * Tracks a fixed set of incubator slots. Each slot holds a seed item id plus start and end times
 * stored as file-time ulongs. Plant fills an empty slot with the current game-system time and an
 * end time EffectValue2 minutes later. Progress and model queries compare those times with now,
 * and Harvest draws a reward from the crop's stage-5 lottery and empties the slot. Every stored
 * number sits in a Protected wrapper next to its bitwise complement, and reads that find the pair
 * out of step raise a flag that is collected into CheckFlag.
 */
using UnityEngine;
using System;
using System.Linq;

/// <summary>
/// 孵卵器にしまった種や完成などを保管する
/// </summary>
public class IncubatorData {

    /// <summary>
    /// The setter always stores check as the complement of val. For example, setting 4 stores check
    /// 0xFFFFFFFFFFFFFFFB. The getter sets CheckFlag when the two disagree, and nothing here clears
    /// the flag again.
    /// </summary>
    public class Protected {
        ulong val, check;

        public Protected() {
            Value = 0;
        }

        public bool CheckFlag { get; private set; }

        public ulong Value {
            get {
                if( val != ( check ^ 0xffffffffffffffff ) ) {
                    CheckFlag = true;
                }
                return val;
            }
            set {
                check = value ^ 0xffffffffffffffff;
                val = value;
            }
        }
    }


    [System.Serializable]
    public class IncubatorInfo {
        /// <summary>
        /// Each field has its own Protected, so its flag can be tested on its own.
        /// </summary>
        Protected itemId = new Protected(),
                  startDate = new Protected(),
                  endDate = new Protected();

        /// <summary>
        /// Model names of the seed's crop stages, sorted by StageId. This list is not saved; it is
        /// rebuilt from master data when a slot is loaded.
        /// </summary>
        public System.Collections.Generic.List<string> ModelList = new System.Collections.Generic.List<string>();

        public IncubatorInfo() {
            Reset();
        }

        /// <summary>
        /// Reads ItemId, StartDate and EndDate in the order SaveToStream writes them. The model list is
        /// rebuilt from master data rather than saved. A seed with no valid crop data empties the
        /// slot.
        /// </summary>
        protected IncubatorInfo( bool load ) {
            // The id is saved as a ulong and cut back to uint here.
            ItemId.Value = (uint)SaveManager.ReadULong();
            StartDate.Value = SaveManager.ReadULong();
            EndDate.Value = SaveManager.ReadULong();
            if( !setModelList( getSeedRecord( (uint)ItemId.Value ) ) ) {
                Reset();
            }
        }

        public Protected ItemId {
            get { return itemId; }
        }
        public Protected StartDate {
            get { return startDate; }
        }
        public Protected EndDate {
            get { return endDate; }
        }

        public bool IsEmpty {
            get { return ItemId.Value == 0; }
        }
        public bool IsFinished {
            get {
                try {
                    // EndDate is a Windows file time. If FromFileTime throws on an out-of-range
                    // value, the catch below reports the slot as not finished.
                    DateTime end = DateTime.FromFileTime( (long)EndDate.Value );
                    return end <= GameSystem.Instance.GetNowDateTime;
                }
                catch { }
                return false;
            }
        }
        public void Reset() {
            ItemId.Value = 0;
            StartDate.Value = 0;
            EndDate.Value = 0;
            ModelList.Clear();
        }

        /// <summary>
        /// Returns the duration as an offset from DateTime's zero value. For example, an
        /// EffectValue2 of 90 gives 01:30 on the first day. An id that is not a seed gives the zero
        /// value.
        /// </summary>
        public System.DateTime GetTimeNeeted( uint itemId ) {
            MasterItem mItem = getSeedRecord( itemId );
            if( mItem != null ) {
                DateTime time = new DateTime();
                return time.AddMinutes( (double)( mItem.EffectValue2 ) );
            }
            return new DateTime();
        }

        /// <summary>
        /// Items whose type is not Seed are treated as missing, so Plant and load both reject them.
        /// </summary>
        MasterItem getSeedRecord( uint itemId ) {
            MasterItem mItem = Master.GetItemRecord( itemId );
            if( mItem != null && mItem.Type == ItemType.Seed ) {
                return mItem;
            }
            return null;
        }

        /// <summary>
        /// Succeeds only if the crop has a stage-5 record, which is the one Harvest later reads. It
        /// appends to ModelList without clearing it first, so it is only called on a slot that has
        /// been emptied.
        /// </summary>
        bool setModelList( MasterItem mItem ) {
            if( mItem != null ) {
                uint cropId = (uint)mItem.EffectValue;
                var cropList = Master.GetCropRecords( cropId );
                if( cropList != null && cropList.Count > 0 ) {
                    var fruit = cropList.Find( c => c.StageId == 5 );
                    if( fruit != null ) {
                        cropList.Sort( ( x, y ) => (int)( x.StageId - y.StageId ) );
                        for( int i = 0; i < cropList.Count; i++ ) {
                            ModelList.Add( cropList[i].ModelName );
                        }
                        return true;
                    }
                }
            }
            return false;
        }

        bool setData( uint itemId, System.DateTime startDate ) {
            MasterItem mItem = getSeedRecord( itemId );
            if( setModelList( mItem ) ) {
                ItemId.Value = itemId;
                // Both times are stored as file-time ulongs. The end time is the start plus
                // EffectValue2 minutes.
                StartDate.Value = (ulong)startDate.ToFileTime();
                System.DateTime end = startDate.AddMinutes( (double)( mItem.EffectValue2 ) );
                EndDate.Value = (ulong)end.ToFileTime();
                return true;
            }
            return false;
        }

        public bool Plant( uint itemId ) {
            if( IsEmpty ) {
                // Only an empty slot can be planted; an occupied one returns false.
                return setData( itemId, GameSystem.Instance.GetNowDateTime );
            }
            return false;
        }

        public ItemData Harvest( HumanData man ) {
            // If any lookup fails after the slot has finished, the slot is still reset and None is
            // returned.
            if( !IsEmpty && IsFinished ) {
                MasterItem mItem = Master.GetItemRecord( (uint)ItemId.Value );
                if( mItem != null ) {
                    uint cropId = (uint)mItem.EffectValue;
                    MasterCrop mCrop = Master.GetCropRecord( cropId, 5 );
                    if( mCrop != null ) {
                        MasterItemLottery mil = Master.GetItemLotteryResult( mCrop.ItemLotteryId, true );
                        if( mil != null ) {
                            Reset();
                            return new ItemData( mil.ItemId, mil.Num );
                        }
                    }
                }
                Reset();
            }
            return ItemData.None;
        }

        /// <summary>
        /// Only the three numbers are written; ModelList is rebuilt on load.
        /// </summary>
        public void SaveToStream() {
            SaveManager.Write( ItemId.Value );
            SaveManager.Write( StartDate.Value );
            SaveManager.Write( EndDate.Value );
        }

        public static IncubatorInfo LoadFromStream() {
            return new IncubatorInfo( true );
        }
    }


    /// <summary>
    /// Both constructors set this to 4.
    /// </summary>
    Protected incubatorCount = new Protected();

    System.Collections.Generic.List<IncubatorInfo> incubator = new System.Collections.Generic.List<IncubatorInfo>();
    /// <summary>
    /// GetProgress and GetModelName OR each slot's tamper flags into this, so once it is true it
    /// stays true.
    /// </summary>
    public ActionPropaty<bool> CheckFlag = new ActionPropaty<bool>(false);

    public IncubatorData() {
        IsChange = false;
        incubatorCount.Value = 4;
        incubator = new System.Collections.Generic.List<IncubatorInfo>();
        for( int i = 0; i < (int)incubatorCount.Value; i++ ) {
            incubator.Add( new IncubatorInfo() );
        }
    }

    //------------------------------------------------------------------------------

    protected IncubatorData( bool load ) {
        IsChange = false;

        // The first byte must be 4 before the next byte is read as the number of saved slots. Any
        // other value, or a read exception, gives 4 empty slots. Slots at or past max start empty.
        ulong total = 4;
        int max = 0;
        try {
            total = SaveManager.ReadByte( true );
            if( total == 4 ) {
                max = SaveManager.ReadByte( false );
            }
            else {
                total = 4;
            }
        }
        catch {
            total = 4;
            max = 0;
        }

        incubatorCount.Value = total;

        incubator = new System.Collections.Generic.List<IncubatorInfo>();
        for( int i = 0; i < (int)total; i++ ) {
            if( i < max ) {
                incubator.Add( IncubatorInfo.LoadFromStream() );
            }
            else {
                incubator.Add( new IncubatorInfo() );
            }
        }
    }

    //------------------------------------------------------------------------------

    public int IncubatorCount { get { return (int)incubatorCount.Value; } }
    public bool IsChange { get; private set; }

    public void SetChangeFlag() {
        IsChange = true;
    }

    /// <summary>
    /// Adding 59,999 ms makes a display that drops seconds round up. For example, 30 s left becomes
    /// 1 min 29.999 s and shows as 1 minute.
    /// </summary>
    public TimeSpan GetRemainsTime(int num) {
        if( num < incubator.Count ) {
            var dt = DateTime.FromFileTime( (long)incubator[num].EndDate.Value );
            dt = dt.AddMilliseconds( 59999 );    // 秒を切り捨てするために +1分からちょっと足す
            return dt - GameSystem.Instance.GetNowDateTime;
        }
        return new TimeSpan( 0 );
    }

    public MasterItem GetMasterItemData(int num) {
        if( num < incubator.Count ) {
            return Master.GetItemRecord( (uint)incubator[num].ItemId.Value );
        }
        return null;
    }

    /// <summary>
    /// Slot 0 is used only for its master lookup; the result does not depend on what that slot
    /// holds.
    /// </summary>
    public DateTime GetTimeNeeted( uint itemId ) {
        if( incubator.Count == 0 ) {
            return new DateTime();
        }
        return incubator[0].GetTimeNeeted( itemId );
    }

    /// <summary>
    /// A slot that is empty or out of range returns DateTime.MinValue.
    /// </summary>
    public DateTime EndTime(int num) {
        if( num < incubator.Count && !incubator[num].IsEmpty ) {
            return DateTime.FromFileTime( (long)incubator[num].EndDate.Value );
        }
        return DateTime.MinValue;
    }

    public float GetProgress(int num) {
        if( num < incubator.Count && !incubator[num].IsEmpty ) {
            // The CheckFlag values read here come from Value reads that already happened,
            // including the IsEmpty check just above.
            CheckFlag.Value |= incubator[num].ItemId.CheckFlag;
            CheckFlag.Value |= incubator[num].StartDate.CheckFlag;
            CheckFlag.Value |= incubator[num].EndDate.CheckFlag;

            MasterItem mItem = Master.GetItemRecord( (uint)incubator[num].ItemId.Value );

            if( mItem != null && mItem.Type == ItemType.Seed ) {
                DateTime start = DateTime.FromFileTime( (long)incubator[num].StartDate.Value );
                DateTime end = DateTime.FromFileTime( (long)incubator[num].EndDate.Value );
                TimeSpan last = end - GameSystem.Instance.GetNowDateTime;

                if( incubator[num].ModelList.Count > 0 ) {
                    if( last > TimeSpan.Zero ) {
                        TimeSpan total = end - start;
                        try {
                            // The percentage is computed in integers and then scaled. For example,
                            // with 60 minutes in total and 45 left: 100 - 75 = 25, giving 0.25. A
                            // zero total throws DivideByZeroException, which is caught, and 0 is
                            // returned.
                            return ( 100 - last.Ticks * 100 / total.Ticks ) / 100.0f;
                        }
                        catch { }
                    }
                    else {
                        // At or past the end time the progress is reported as complete.
                        return 1.0f;
                    }
                }
            }
        }
        return 0;
    }

    public string GetModelName(int num) {
        if( num < incubator.Count && !incubator[num].IsEmpty ) {
            CheckFlag.Value |= incubator[num].ItemId.CheckFlag;
            CheckFlag.Value |= incubator[num].StartDate.CheckFlag;
            CheckFlag.Value |= incubator[num].EndDate.CheckFlag;

            MasterItem mItem = Master.GetItemRecord( (uint)incubator[num].ItemId.Value );

            if( mItem != null && mItem.Type == ItemType.Seed ) {
                DateTime start = DateTime.FromFileTime( (long)incubator[num].StartDate.Value );
                DateTime end = DateTime.FromFileTime( (long)incubator[num].EndDate.Value );
                TimeSpan last = end - GameSystem.Instance.GetNowDateTime;

                if( incubator[num].ModelList.Count > 0 ) {
                    if( last > TimeSpan.Zero ) {
                        TimeSpan total = end - start;
                        long progress = 0, work = 0;
                        try {
                            // The percentage is mapped to a stage by progress / (100 / count).
                            // With 4 models the step is 25, so progress 60 gives 2, which is
                            // ModelList[1], and progress under 25 gives 0, which is clamped to the
                            // first model. With more than 100 models the step is 0, the division
                            // throws, and null is returned.
                            progress = 100 - last.Ticks * 100 / total.Ticks;
                            work = 100 / incubator[num].ModelList.Count;
                            work = progress / work;

                            if( work < 1 ) { work = 1; }
                            else if( work > 100 ) { work = incubator[num].ModelList.Count; }
                            return incubator[num].ModelList[ (int)work - 1 ];
                        }
                        catch {
                            work = 0;
                        }
                    }
                    else {
                        // A finished slot shows the last stage's model.
                        return incubator[num].ModelList[incubator[num].ModelList.Count - 1];
                    }
                }
            }
        }
        return null;
    }

    public bool IsEmpty(int num) {
        return num < incubator.Count && incubator[num].IsEmpty;
    }

    public bool IsFinished(int num) {
        return num < incubator.Count && incubator[num].IsFinished;
    }

    public bool Plant(int num,uint itemId ) {
        if( num < incubator.Count ) {
            return incubator[num].Plant( itemId );
        }
        return false;
    }

    public ItemData Harvest( int num, HumanData man ) {
        if( num < incubator.Count ) {
            return incubator[num].Harvest( man );
        }
        return ItemData.None;
    }

    //------------------------------------------------------------------------------

    public void SaveToStream() {
        IsChange = false;
        // The counts are written only for a non-empty list no larger than incubatorCount.
        // Otherwise 4 and 0 are written, and loading then builds 4 empty slots.
        if( incubator != null && incubator.Count > 0 && incubator.Count <= (int)incubatorCount.Value ) {
            SaveManager.Write( (byte)incubatorCount.Value );
            SaveManager.Write( (byte)incubator.Count );
            for( int i = 0; i < incubator.Count; i++ ) {
                incubator[i].SaveToStream();
            }
        }
        else {
            SaveManager.Write( (byte)4 );
            SaveManager.Write( (byte)0 );
        }
    }

    //------------------------------------------------------------------------------

    public static IncubatorData LoadFromStream() {
        return new IncubatorData( true );
    }
}
