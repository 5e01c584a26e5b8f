/*
 * Friendship records between a character and another animal or human. FriendRankExt turns a rank
 * into display text. FriendData is a serializable class snapshot, and FriendInfo is a compact
 * struct that can be rebuilt from one. A FriendInfo holds a byte rank, an impression clamped to
 * ±30000, and a ushort of bit flags, and it writes and reads itself through SaveManager in a fixed
 * field order. Both types find the partner's AnimalData from its id on first use and record the
 * partner's look, so later checks can tell whether it changed. ToZero is the day-change step: it
 * shrinks impression, clears the daily flags and lets hostile ranks recover.
 */
using System;
using UnityEngine;

/// <summary>返信値の日本語文字列テーブル</summary>
internal static class FriendRankExt
{
    /// <summary>
    /// Built on the first call and then cached, so texts are resolved only once. Entries are
    /// indexed by the rank's integer value, so their order must follow the FriendRank values.
    /// </summary>
    static string[] labels;

    public static string GetLabel(this FriendRank self)
    {
        if (labels == null) 
        {
            labels = new string[]
            {
                 SystemTextExt.GetText( SystemText.FriendRankUnknown ),
                 SystemTextExt.GetText( SystemText.FriendRankAcquaintance ),
                 SystemTextExt.GetText( SystemText.FriendRankDontLike ),
                 SystemTextExt.GetText( SystemText.FriendRankFriends ),
                 SystemTextExt.GetText( SystemText.FriendRankDisagreeable ),
                 SystemTextExt.GetText( SystemText.FriendRankGoodFriend ),
                 SystemTextExt.GetText( SystemText.FriendRankRival ),
                 SystemTextExt.GetText( SystemText.FriendRankBestFriend ),
                 SystemTextExt.GetText( SystemText.FriendRankFreshLover ),
                 SystemTextExt.GetText( SystemText.FriendRankHandLover ),
                 SystemTextExt.GetText( SystemText.FriendRankKissLover ),
                 SystemTextExt.GetText( SystemText.FriendRankOldLover ),
                 SystemTextExt.GetText( SystemText.FriendRankFiance ),
                 SystemTextExt.GetText( SystemText.FriendRankHusband ),
             };
        }

        if (labels != null)
        {
            int n = (int)self;
            // A rank outside the table, such as a negative value or one past the last entry, gets
            // null instead of an exception.
            if (0 <= n && n < labels.Length)
            {
                return labels[n];
            }
        }
        return null;
	}
}


/// <summary>
/// フレンドデータ
/// </summary>
[Serializable]
public class FriendData
{
    /// <summary>絶対ベストフレンド</summary>
    public const int ImpEngagement = 20000;

    /// <summary>
    /// Left out of serialization, so it is null after loading and Data resolves it again from who.
    /// </summary>
    [NonSerialized]
    AnimalData animalData;

    uint who;
    /// <summary>
    /// Stored as a byte and cast back to FriendRank by Rank, so rank values must fit in 0 to 255.
    /// </summary>
    byte rank;
    short impression;
    ushort userMark;
    AppearanceData saveAppearance;
    uint curCostume;
    uint curGlass;
    uint curShoulder;
    uint curHead;
    uint curHip;


    /// <summary>新規契約</summary>
    public FriendData(AnimalData _aData)
    {
        // The partner is known here, so UpdateAppearanceTalkEnd can take the snapshot at once
        // without a lookup. It also clears the partner's travel gifts as a side effect.
        who = _aData.AnimalId;
        setRank(FriendRank.Acquaintance);
        impression = 0;
        animalData = _aData;
        userMark = 0;

        UpdateAppearanceTalkEnd();
    }

    /// <summary>新規契約</summary>
    public FriendData(uint _who)
    {
        // With animalData null, the snapshot call below goes through Data, which looks up the
        // partner by id.
        who = _who;
        setRank(FriendRank.Acquaintance);
        impression = 0;
        animalData = null;
        userMark = 0;

        UpdateAppearanceTalkEnd();
    }


    /// <summary>えこひいきしてない まともなデータ取得</summary>
    public AnimalData Data
    {
        get
        {
            // The lookup result is cached. If FindAnimal returns null, every later access tries
            // the lookup again.
            if (animalData == null)
            {
                animalData = WorldData.FindAnimal(who);
            }
            return animalData;
        }
    }


    /// <summary>動物ID</summary>
    public uint Who { get { return who; } }


    // 好感ランク
    /// <summary>好感ランク</summary>
    public FriendRank Rank { get { return (FriendRank)rank; } }

    void setRank(FriendRank newRank)
    {
        rank = (byte)newRank;
    }
    
    /// <summary>好感値</summary>
    public int Impression { get { return impression; } }



    // NPC状態識別マーク
    /// <summary>自由に使える動物BYTE参照</summary>
    public ushort UserMark { get { return userMark; } }



    // NPC外見データ キープ
    /// <summary>会話開始直後の私服</summary>
    public AppearanceData Appearance { get { return saveAppearance; } }

    /// <summary>会話開始直後の着ぐるみ</summary>
    public uint Costume { get { return curCostume; } }

    /// <summary>会話開始直後のメガネ</summary>
    public uint Glass { get { return curGlass; } }
    /// <summary>会話開始直後のアタッチメント</summary>
    public uint Shoulder { get { return curShoulder; } }
    /// <summary>会話開始直後の帽子</summary>
    public uint Head { get { return curHead; } }
    /// <summary>会話開始直後のアクセサリ</summary>
    public uint Hip { get { return curHip; } }


    /// <summary>nullチェック付「会話終了時」の見た目保存処理 実際の会話終了を見切れないのでOutGameManagerから呼ぶ 必需</summary>
    public void UpdateAppearanceTalkEnd()
    {
        // If no animal is found or it has no human, nothing is updated and the fields keep their
        // old values (null and 0 when called from a constructor).
        HumanData hd = Data == null ? null : Data.GetHuman;
        if (hd != null)
        {
            // 見た目更新
            saveAppearance = new AppearanceData(hd.Appearance);

            // 持ち物更新
            curCostume = hd.CurrentCostumeItemId;

            curGlass = hd.GetCurrentAccessory(AccessoryType.Glass);
            curShoulder = hd.GetCurrentAccessory(AccessoryType.Shoulder);
            curHead = hd.GetCurrentAccessory(AccessoryType.Head);
            curHip = hd.GetCurrentAccessory(AccessoryType.Hip);

            // 旅人お土産 消す
            hd.ClearTravelGifts();
        }
    }
}




/// <summary>
/// フレンド情報
/// </summary>
[Serializable]
public struct FriendInfo
{
    /// <summary>会話終了時の好感値シュリンク</summary>
    const float zeroImp = 0.9f;
    /// <summary>上限</summary>
    const int maxImp = 30000;
    /// <summary>下限</summary>
    const int minImp = -30000;

    /// <summary>DayEndで無視される好感値 この値以上の人物はLLにはならない</summary>
    const int impVeryLike = 20000;
    /// <summary>DayEndで無視される好感値 この値未満の人物はDLにはならない</summary>
    const int impVeryHate = -20000;



    /// <summary>
    /// Not saved. It stays null until Data resolves it from who, and it is reset to null by every
    /// constructor.
    /// </summary>
    [NonSerialized]
    AnimalData animalData;

    uint who;				//!< 人・動物識別Id 0は無効
    
    byte rank;				//!< 親密度ランク
    /// <summary>
    /// Only AddImpression clamps to this range. The rank-setting methods reset it to 0, and ToZero
    /// scales it by 0.9.
    /// </summary>
    short impression;		//!< 親密度値-30000~30000
    ushort userMark;		//!< 1ビットごとの状態識別マーク 自由に使える

    /// <summary>
    /// 外見プラス情報
    /// </summary>
    byte hair;
    /// <summary>
    /// These look fields hold the partner's appearance at the last snapshot, and the IsChange
    /// properties compare against them.
    /// </summary>
    byte hairCol;
    byte beard;
    uint costume;
    uint glass;


    
    /// <summary>新規契約</summary>
    public FriendInfo( AnimalData _aData )
    {
        who = _aData.AnimalId;
        rank = 1;
        impression = 0;
        animalData = _aData;
        userMark = 0;
        // A struct constructor must assign every field before it may call an instance method, so
        // all fields are set before UpdateAppearanceTalkEnd runs.
        hair = hairCol = (byte)0;
        beard = (byte)0;
        costume = 0;
        glass = 0;

        UpdateAppearanceTalkEnd();
    }

    /// <summary>新規契約</summary>
    public FriendInfo( uint _who )
    {
        who = _who;
        // An id of 0 marks the empty record. It gets raw rank 0, while any real id starts at raw
        // rank 1.
        if (_who != 0)
        {
            rank = 1;
        }
        else
        {
            rank = 0;
        }
        impression = 0;
        animalData = null;
        userMark = 0;
        hair = hairCol = 0;       // はげじゃないように黒
        beard = (byte)0;
        costume = 0;
        glass = 0;

        UpdateAppearanceTalkEnd();
    }

    /// <summary>セーブデータから再生成</summary>
    public FriendInfo(FriendData fd)
    {
        // Impression came from a short, so the cast back loses nothing. Shoulder, head and hip are
        // not carried over, because this struct has no fields for them.
        who = fd.Who;
        rank = (byte)fd.Rank;
        impression = (short)fd.Impression;
        animalData = null;
        userMark = fd.UserMark;
        // Appearance is null when the FriendData never got a human snapshot, and the look bytes
        // then fall back to 0.
        if (fd.Appearance != null)
        {
            hair = (byte)fd.Appearance.HairStyle;
            hairCol = (byte)fd.Appearance.CustomHairColor;
            beard = (byte)fd.Appearance.CurrentBeard;
        }
        else
        {
            hair = hairCol = (byte)0;
            beard = (byte)0;
        }
        costume = fd.Costume;
        glass = fd.Glass;
    }

    /// <summary>内部専用コンストラクタ データ読みだし</summary>
    public FriendInfo(bool load)
    {
        // The read order must mirror SaveToStream. A zero id is followed by no other fields, so an
        // empty record takes only the four id bytes in the stream.
        who = SaveManager.ReadUInt();
        animalData = null;
        if (who != 0)
        {
            rank = SaveManager.ReadByte();
            impression = SaveManager.ReadShort();
            userMark = SaveManager.ReadUShort();

            hair = SaveManager.ReadByte();
            hairCol = SaveManager.ReadByte();
            beard = SaveManager.ReadByte();
            costume = SaveManager.ReadUInt();
            glass = SaveManager.ReadUInt();
        }
        else
        {
            rank = 0;
            impression = 0;
            userMark = 0;
            hair = hairCol = 0;
            beard = 0;
            costume = 0;
            glass = 0;
        }
    }

    /// <summary>有効なデータかどうか</summary>
    public bool IsExist
    {
        // A record counts as existing only when it has a non-zero id, which is what None and empty
        // loaded records lack.
        get { return this.who != 0; }
    }

    /// <summary>メンバのほとんどがnullな無効データ</summary>
    public static FriendInfo None { get { return new FriendInfo(0u); } }


    /// <summary>えこひいきしてないまともなデータ取得</summary>
    public AnimalData Data
    {
        get
        {
            if (animalData == null)
            {
                // Cached on the first successful lookup. A copy of the struct made earlier keeps
                // its own null or filled cache.
                animalData = WorldData.FindAnimal(who);
            }
            return animalData;
        }
    }

    /// <summary>フレンドランクの文字テーブル</summary>
    public string MyLabel { get { return Rank.GetLabel(); } }

    /// <summary>比較に使うスコア</summary>
    public int SortValue{get{return rank*60000 + impression;}}


    // キャラクター識別
    /// <summary>NPCと会話する人間/動物 識別確定</summary>
    public uint Who
    {
        get { return who; }
    }


    // 好感ランク
    /// <summary>好感ランク</summary>
    public FriendRank Rank
    {
        get { return (FriendRank)rank; }
    }

    void setRank(FriendRank newRank)
    {
        rank = (byte)newRank;
    }
    
    /// <summary>好感値 -30000 ~ 30000 20000以上で絶対ベストフレンド</summary>
    public int Impression
    {
        get { return impression; }
    }

    /// <summary>結婚がフラグ的に有効かどうか</summary>
    public bool IsCanEngagement
    {
        get
        {
            // Engagement is allowed only for a living human partner whose rank is exactly
            // OldLover.
            HumanData hd = Data.GetHuman;
            return hd != null && hd.IsLiving && Rank == FriendRank.OldLover;
        }
    }


    // NPC状態識別マーク
    /// <summary>自由に使える動物BYTE参照</summary>
    public ushort UserMark
    {
        get { return userMark; }
    }
    /// <summary>
    /// The flags live from 0x200 upward, which keeps them clear of the low byte that Fusen reads.
    /// </summary>
    bool chkUserMark(masks on) { return ((userMark & (ushort)on) != 0); }
    void setUserMark(masks on) { userMark |= (ushort)on; }
    /// <summary>
    /// The mask is complemented and cut to 16 bits. For example, clearing MaskTalk (0x4000) ANDs
    /// userMark with 0xBFFF.
    /// </summary>
    void clrUserMark(masks off) { userMark &= (ushort)~off; }


    // 動物付箋マーク fusenId
    /// <summary>付箋ID取得 プレイヤー用</summary>
    public int Fusen { get { return userMark & 0xFF; } }


    /// <summary>今日、相手が会話済みかどうか</summary>
    public bool IsAlreadyTalk
    {
        get { return chkUserMark(masks.MaskTalk); }
    }

    /// <summary>妊娠情報テキストに表示済みになっているかどうか</summary>
    public bool IsKnownPregnancy
    {
        get { return chkUserMark(masks.MaskPregnancyKnown); }
        // Assigning false does nothing, so this flag and IsKnownBornLeft5 are cleared only through
        // ResetPregnancyReportFlag.
        set { if (value) setUserMark(masks.MaskPregnancyKnown); }
    }

    /// <summary>出産月表示のお知らせがされているかどうか</summary>
    public bool IsKnownBornLeft5
    {
        get { return chkUserMark(masks.MaskBornLeft5day); }
        set { if (value) setUserMark(masks.MaskBornLeft5day); }
    }

    /// <summary>妊娠報告フラグリセット</summary>
    public void ResetPregnancyReportFlag()
    {
        // Both pregnancy flags are cleared in one AND. ToZero leaves them alone, so they last
        // across days.
        clrUserMark(masks.MaskPregnancyKnown | masks.MaskBornLeft5day);
    }

    /// <summary>己の秘密の持つ得意な力が発生しているかどうか</summary>
    public bool IsKnownKitoku
    {
        get { return chkUserMark(masks.MaskKitokuKnown); }
        set { if (value) setUserMark(masks.MaskKitokuKnown); }
    }

    /// <summary>自己紹介済みかどうか</summary>
    public bool IsIntroduce
    {
        get { return chkUserMark(masks.Introduce); }
        // Unlike the other flag setters, this one also clears the flag when given false.
        set { if (value) {setUserMark(masks.Introduce);}else{clrUserMark(masks.Introduce);} }
    }


    // 関係判定 まとめ
    /// <summary>恋人の有無。恋人中ならTrue</summary>
    public bool IsLover1_3 { get { return FriendRank.FreshLover <= Rank && Rank <= FriendRank.KissLover; } }

    /// <summary>恋人の有無。元恋人まで対応 恋人中ならTrue</summary>
    public bool IsLover { get { return FriendRank.FreshLover <= Rank && Rank < FriendRank.Fiance; } }

    /// <summary>元恋人かどうか</summary>
    public bool IsOldLover { get { return Rank == FriendRank.OldLover; } }

    /// <summary>配偶者かどうか</summary>
    public bool IsHusband { get { return Rank == FriendRank.Husband; } }

    /// <summary>婚約者かどうか</summary>
    public bool IsFiance { get { return Rank == FriendRank.Fiance; } }

    /// <summary>ベストフレンドかどうか</summary>
    public bool IsBestFriend { get { return Rank == FriendRank.BestFriend; } }

    /// <summary>ベストフレンド以上かどうか</summary>
    public bool IsOverLovers { get { if (FriendRank.BestFriend <= Rank) { return true; } return false; } }

    /// <summary>ライバルかどうか</summary>
    public bool IsRival { get { return Rank == FriendRank.Rival; } }

    /// <summary>いい友達かどうか</summary>
    public bool IsGoodFriend { get { return Rank == FriendRank.GoodFriend; } }

    /// <summary>いい友達以上かどうか</summary>
    public bool IsOverGoodFriend { get { if (FriendRank.GoodFriend <= Rank && !testOtherGroup) { return true; } return false; } }

    /// <summary>友達かどうか</summary>
    public bool IsFriend { get { return Rank == FriendRank.Friends; } }

    /// <summary>友達以上かどうか</summary>
    public bool IsOverFriend { get { if (FriendRank.Friends <= Rank && !testOtherGroup) { return true; } return false; } }

    /// <summary>知り合いかどうか</summary>
    public bool IsAcquaintance { get { return Rank == FriendRank.Acquaintance; } }

    /// <summary>知り合い以上かどうか</summary>
    public bool IsOverAcquaintance { get { if (FriendRank.Acquaintance <= Rank && !testOtherGroup) { return true; } return false; } }
	
    /// <summary>グループを同じにカウントしないランク
    /// (Unknown 未分類 DontLike 嫌い Disagreeable 感じ悪い Rival ライバル)</summary>
    bool testOtherGroup
    {
        get
        {
            // These ranks are excluded from IsOverAcquaintance, IsOverFriend and IsOverGoodFriend
            // even when they compare higher in the enum.
            switch (Rank)
            {
                case FriendRank.Unknown:
                case FriendRank.DontLike:
                case FriendRank.Disagreeable:
                case FriendRank.Rival:
                    return true;
            }
            return false;
        }
    }

    /// <summary>非常に好感度が良いかどうか DayEndで固定化される</summary>
    public bool IsVeryLike { get { return impVeryLike <= impression; } }

    /// <summary>非常に悪いかどうか DayEndで固定化される</summary>
    public bool IsVeryHate { get { return impression <= impVeryHate; } }



    // 好感値変更
    /// <summary>好感度+減算</summary>
    public int AddImpression(int add)
    {
        // The sum is done in int, so no short overflow happens before the clamp. For example,
        // 29000 + 5000 = 34000 is stored as 30000.
        int imp = impression + add;
        if (imp < minImp)
        {
            imp = minImp;
        }
        else if (imp > maxImp)
        {
            imp = maxImp;
        }
        impression = (short)imp;
        // Any call marks today as talked, even with add 0 or when the value is already at a limit.
        this.setUserMark(masks.MaskTalk);
        return imp;
    }



    // 話しかけ識別
    /// <summary>会話を識別するフラグオフ 会話の噛み合わせに失敗したと想定</summary>
    public void ClearTodayTalkMark()
    {
        clrUserMark(masks.MaskTalk);
    }



    // プレゼント受け取り識別
    /// <summary>毎日プレゼント更新マークセット</summary>
    public void SetGiftDaily() { setUserMark(masks.GiftDaily); }

    /// <summary>毎日プレゼント更新Flag判定</summary>
    public bool IsGiftDaily { get { return chkUserMark(masks.GiftDaily); } }

    /// <summary>
    /// 感度情報を日にち管理下に置く : DayChangeで縮小するのが基本
    /// </summary>
    public void ToZero()
    {
        // The cast to short truncates toward zero, so values decay toward 0. For example, 1000
        // becomes 900, -15 becomes -13, and 1 becomes 0.
        impression = (short)((float)impression*zeroImp);
        // Only the daily flags (hello, talk, gift) are cleared here. The pregnancy, found-power
        // and introduction flags stay.
        ResetAutoHello();
        //「今話したか」も操作 プレゼントが渡せなくなる原因だった
        ClearTodayTalkMark();
        //プレゼントマークもクリア
        clrUserMark(masks.GiftDaily);

        // シュリンク+自動変化
        if (impression >= 0)
        {
            switch (Rank)
            {
                case FriendRank.DontLike: setRank(FriendRank.Acquaintance); break;
                case FriendRank.Disagreeable: setRank(FriendRank.DontLike); break;
                case FriendRank.Rival: setRank(FriendRank.Disagreeable); break;
            }
        }
    }

    /// <summary>AI -> ResetHello </summary>
    public void ResetAutoHello()
    {
        clrUserMark(masks.MaskHello);
    }

    /// <summary>AI -> Hello </summary>
    public bool SayAutoHello()
    {
        // Returns true only on the first call after ResetAutoHello, so the automatic greeting
        // fires once per day.
        if (!chkUserMark(masks.MaskHello))
        {
            setUserMark(masks.MaskHello);
            return true;
        }
        return false;
    }


    // ：恋愛A方式：ランク貼り付け
    /// <summary>恋人交際状態を解除 強制破局</summary>
    public bool ClearLover()
    {
        // This range matches IsLover. A breakup drops the rank to Acquaintance and wipes
        // impression, while Fiance and Husband are untouched.
        if (FriendRank.FreshLover <= Rank && Rank < FriendRank.Fiance)
        {
            setRank(FriendRank.Acquaintance);
            impression = 0;
            return true;
        }
        return false;
    }

    /// <summary>恋人交際状態を交際開始する</summary>
    public void SetLover()
    {
        // Any rank below Fiance, including hostile ones, jumps straight to FreshLover. Fiance and
        // higher stay as they are.
        if (Rank < FriendRank.Fiance)
        {
            setRank(FriendRank.FreshLover);
            impression = 0;
        }
    }

    /// <summary>婚約解除する 元恋人になる</summary>
    public void CancelFiance()
    {
        if (Rank == FriendRank.Fiance)
        {
            setRank(FriendRank.OldLover);
        }
    }

    /// <summary>婚約状態を交際開始する</summary>
    public void SetFiance()
    {
        // A Husband or Fiance partner is left unchanged, and any lower rank becomes Fiance with
        // impression reset.
        if (Rank < FriendRank.Fiance)
        {
            setRank(FriendRank.Fiance);
            impression = 0;
        }
    }

    /// <summary>配偶者にする</summary>
    public void SetHusband()
    {
        // No condition is checked: any rank, even an empty record's, becomes Husband.
        setRank(FriendRank.Husband);
        impression = 0;
    }

    /// <summary>恋人交際状態をベストフレンドにすり替え</summary>
    public bool ChangeLoverToBestFriend()
    {
        // Only the lover stages from FreshLover up to OldLover are demoted, and impression is
        // kept.
        if (FriendRank.FreshLover <= Rank && Rank <= FriendRank.OldLover)
        {
            setRank(FriendRank.BestFriend);
            return true;
        }
        return false;
    }



    // ランク貼り付け
    /// <summary>指定要望に沿って関係性を進める 要望 現在ランク != 要望 = 無視</summary>
    public bool ChangeFriendRank(FriendRank now, FriendRank next)
    {
        // This works as a compare-and-set: nothing happens unless the current rank equals now, and
        // asking for the same rank is refused too.
        if (Rank == now && now != next)
        {
            setRank(next);
            impression = 0;
            return true;
        }
        return false;
    }

    /// <summary>恋人交際情報を一段階進める</summary>
    public void StepupLove(FriendRank next)
    {
        FriendRank pre;
        // Only three targets are accepted. Each needs the stage just before it, so
        // StepupLove(KissLover) from FreshLover does nothing.
        switch (next)
        {
            case FriendRank.HandLover: pre = FriendRank.FreshLover; break;
            case FriendRank.KissLover: pre = FriendRank.HandLover; break;
            case FriendRank.OldLover: pre = FriendRank.KissLover; break;
            default: return;
        }

        if (Rank == pre)
        {
            setRank(next);
            impression = 0;
        }
    }



    /// <summary>
    /// 話しかけ開始時に外見記録
    /// </summary>
    public void UpdateAppearanceTalkEnd()
    {
        // Records less than the FriendData version (hair, hair color, beard, costume, glass). It
        // also empties the human's travel gifts and picked-up foods, lunches and sweets.
        HumanData hd = Data == null ? null : Data.GetHuman;
        if (hd != null)
        {
            // 見た目更新
            AppearanceData ad = hd.Appearance;
            // With no appearance the look bytes fall back to 0, which IsChange compares as the
            // stored value.
            if (ad != null)
            {
                hair = (byte)ad.HairStyle;
                hairCol = (byte)ad.CustomHairColor;
                beard = (byte)ad.CurrentBeard;
            }
            else
            {
                hair = hairCol = (byte)0;
                beard = 0;
            }

            // 持ち物更新
            costume = hd.CurrentCostumeItemId;
            glass = hd.GetCurrentAccessory(AccessoryType.Glass);

            // 旅人お土産 消す
            hd.ClearTravelGifts();

            // 拾い物リセット
			hd.ClearPickupFoods();
			// These clearing calls run on every snapshot, so the constructors that take one also
			// empty the partner's pickups.
			hd.ClearPickupLunches();
			hd.ClearPickupSweets();
		}
	}
	
	
	/// <summary>
    /// 見た目が変わったかどうか
    /// </summary>
    public bool IsChangeHairStyle
    {
        get
        {
            // Each appearance check guards against a null Data and then returns false.
            if (this.Data != null && this.Data.IsHuman && (int)this.Data.GetHuman.HairStyle != this.hair) return true;
            return false;
        }
    }
    /// <summary>
    /// 見た目が変わったかどうか
    /// </summary>
    public bool IsChangeHairColor
    {
        get
        {
            if (this.Data != null && this.Data.IsHuman && this.Data.GetHuman.CustomHairColor != this.hairCol)
            {
				// デフォルトが漆黒なのでそれを踏んだ場合にスルーする
				if(this.Data.GetHuman.CustomHairColor==0 && this.Data.GetHuman.IsOld) return false;
				return true;
			}
            return false;
        }
    }
    /// <summary>
    /// 見た目が変わったかどうか
    /// </summary>
    public bool IsChangeBeard
    {
        get
        {
            HumanData hd = this.Data == null ? null : this.Data.GetHuman;
            // The beard is compared only for adult male humans, so other humans never report a
            // beard change.
            if (hd != null && hd.IsMale && hd.IsAdult && (int)this.Data.GetHuman.CurrentBeard != this.beard) return true;
            return false;
        }
    }
    /// <summary>
    /// 着ぐるみが変わったかどうか
    /// </summary>
    public bool IsChangeCostume
    {
        get
        {
            // The costume is read from the AnimalData itself rather than its human, so non-human
            // partners are compared too.
            if (this.Data != null && this.Data.CurrentCostumeItemId != this.costume) return true;
            return false;
        }
    }
    /// <summary>
    /// アクセサリが変わったかどうか
    /// </summary>
    public bool IsChangeGlass
    {
        get
        {
            if (this.Data != null && this.glass != this.Data.GetCurrentAccessory(AccessoryType.Glass)) return true;
            return false;
        }
    }


    // セーブ ロード
    public void SaveToStream()
    {
        // The id goes first and decides whether anything else is written. LoadFromStream reads
        // this layout back in the same order.
        SaveManager.Write(who);
        if (who != 0)
        {
            SaveManager.Write(rank);
            SaveManager.Write(impression);
            SaveManager.Write(userMark);

            SaveManager.Write(hair);
            SaveManager.Write(hairCol);
            SaveManager.Write(beard);
            SaveManager.Write(costume);
            SaveManager.Write(glass);
        }
    }
    /// <summary>
    /// The bool constructor argument only selects the loading constructor, and its value is not
    /// read.
    /// </summary>
    public static FriendInfo LoadFromStream()
    {
        return new FriendInfo(true);
    }


    /// <summary>
    /// 状態遷移の2進ビットの配列
    /// </summary>
    [Flags]
    private enum masks
    {
        /// <summary>今日挨拶済み 今日ができるかどうか　DayEnd管理下</summary>
        MaskHello = 0x8000,
        /// <summary>今日会話済み 今日できるかどうか　DayEnd管理下</summary>
        MaskTalk = 0x4000,
        /// <summary>RAW START妊娠報告 病院等で転換スペシャル限定 DayEnd管理下外</summary>
        MaskPregnancyKnown = 0x2000,
        /// <summary>RAW END出産月お知らせ MaskPregnancyKnownに掛け算 DayEnd管理下外</summary>
        MaskBornLeft5day = 0x1000,
        /// <summary>得意な力発見済み</summary>
        MaskKitokuKnown = 0x800,
        /// <summary>自己紹介して挨拶補正</summary>
        Introduce = 0x400,
        /// <summary>毎日特定の条件で渡せるプレゼントの回数制限 DayEnd管理下</summary>
        GiftDaily = 0x200,
    };
}
