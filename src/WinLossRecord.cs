/*
 * Tracks one entrant's tournament standing: a match total, win and loss counts held as ushort, and
 * a ResultCode stored in a byte. Entry or Seed places the entrant, and each IncWin or IncLoss
 * moves Entry to FirstWin or FirstLose, FirstWin to SecondWin or SecondLose, SecondWin to
 * SemifinalWin or SemifinalLose, and SemifinalWin to Champion or FinishSecond. Draws only raise
 * the total. Save and load handle the four fields in the same order.
 */
using UnityEngine;
using System;


[Serializable]
public class WinLossRecord
{

    public enum ResultCode
    {
        Unknown,

        Entry,          // 出ようと予約した
        FirstLose,      // 予選負け
        FirstWin,       // 予選勝ち

        SecondLose,     // 本戦1回戦負け
        SecondWin,      // 本戦1回戦勝ち

        SemifinalLose,  // 本戦準決勝負け
        SemifinalWin,   // 本戦準決勝勝ち

        FinishSecond,   // 本戦2位
                
        Champion,       // 本戦1位
    }

    /// <summary>
    /// The result is kept as a byte so it saves in one byte. Draws are not stored; they are derived
    /// as all minus win and loss.
    /// </summary>
    private byte result;
    private ushort all, win, loss;

    public WinLossRecord()
    {
        Result = ResultCode.Unknown;
        all = win = loss = 0;
    }
    
    /// <summary>
    /// Casting to ushort truncates values outside 0 to 65535.
    /// </summary>
    public WinLossRecord(int iniAll, int iniWin, int iniLoss)
    {
        Result = ResultCode.Unknown;
        all = (ushort)iniAll;
        win = (ushort)iniWin;
        loss = (ushort)iniLoss;
    }

    public ResultCode Result
    {
        get { return ((ResultCode)result); }
        set { result = (byte)value; }
    }
    public int All { get { return all; } }
    public int Win { get { return win; } }
    public int Loss { get { return loss; } }

    public void Clear()
    {
        Result = ResultCode.Unknown;
        all = win = loss = 0;
    }

    public void Entry()
    {
        Result = ResultCode.Entry;
    }

    // シード権
    public void Seed()
    {
        // Seeding sets FirstWin directly, so the next win advances to SecondWin as if the
        // preliminary had been won.
        Result = ResultCode.FirstWin;
    }

    public int IncWin()
    {
        // The ushort cast makes a counter wrap to 0 past 65535. The method returns the new win
        // count.
        ushort nextAll = (ushort)(all + 1);
        ushort nextWin = (ushort)(win + 1);

        all = nextAll;
        win = nextWin;

        // Only the four listed states advance. A win in Unknown, after a loss, or at Champion
        // leaves Result unchanged.
        switch(Result)
        {
        case ResultCode.Entry:
            Result = ResultCode.FirstWin;
            break;
        
        case ResultCode.FirstWin:
            Result = ResultCode.SecondWin;
            break;

        case ResultCode.SecondWin:
            Result = ResultCode.SemifinalWin;
            break;

        case ResultCode.SemifinalWin:
            Result = ResultCode.Champion;
            break;
        }
        
        return nextWin;
    }

    public int IncLoss()
    {
        ushort nextAll = (ushort)(all + 1);
        ushort nextLoss = (ushort)(loss + 1);

        all = nextAll;
        loss = nextLoss;

        switch(Result)
        {
        case ResultCode.Entry:
            Result = ResultCode.FirstLose;
            break;
        
        case ResultCode.FirstWin:
            Result = ResultCode.SecondLose;
            break;

        case ResultCode.SecondWin:
            Result = ResultCode.SemifinalLose;
            break;

        case ResultCode.SemifinalWin:
            Result = ResultCode.FinishSecond;
            break;
        }

        return nextLoss;
    }

    public int IncDraw()
    {
        ushort nextAll = (ushort)(all + 1);
        
        all = nextAll;

        // Returns the implied draw count: with all 10, win 4 and loss 3 before the call, all
        // becomes 11 and 4 is returned.
        return nextAll - (win + loss);
    }
    
    // データセーブ
    public void SaveToStream()
    {
        SaveManager.Write(result);
        SaveManager.Write(all);
        SaveManager.Write(win);
        SaveManager.Write(loss);
    }
    
    // データロード
    public static WinLossRecord LoadFromStream()
    {
        WinLossRecord obj = new WinLossRecord();
        
        // Fields are read in the same order SaveToStream writes them: result byte, then all, win and
        // loss.
        obj.result = SaveManager.ReadByte(false);
        obj.all = SaveManager.ReadUShort();
        obj.win = SaveManager.ReadUShort();
        obj.loss = SaveManager.ReadUShort();
        
        return obj;
    }
}
