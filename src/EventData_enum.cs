using UnityEngine;


public partial class EventData : MonoBehaviour
{
    /// <summary>
    /// How Update waits before running the next block.
    /// </summary>
    private enum waitCond
    {
        none,
        scene,      // シーン終了待ち（animationData再生中）
        fadeout,   // フェードアウト待ち（currentFadeAlpha == 1固定）
        fadein,    // フェードイン待ち（currentFadeAlpha == 0固定）
        fadeNGUI,   // フェードNGUI待ち
        key,        // 入力待ち（入れるとscene待ちが解除される）
        /// <summary>
        /// Not handled in Update; a chain condition is left waiting with its timer only.
        /// </summary>
        chain,      // 自然送りウェイト
    }

    /// <summary>
    /// Need names from scripts, matched by enum name. LackNN entries are handled as text in
    /// analyzeNeed before these values are read.
    /// </summary>
    private enum needCond
    {
        Unknown,    // おかしな条件
        LeftWin,    // EventID=CloseKnight,CloseChooseで有効
        RightWin,   // EventID=CloseKnight,CloseChooseで有効
        DDCupChampion,      // アリーナの年間優勝者がテーブルに付属する
        KnightChampion,     // 騎士の正統槍試合の年間優勝者がテーブルに付属する
        LeagueChampion,     // ストライカーズ選手権の年間優勝者がテーブルに付属する
        ChooseChampion,     // 選択槍試合の年間優勝者がテーブルに付属する
        enaWinM0,     // 初審査一位の少年がテーブルに付属する
        enaWinM1,     // 初審査二位の少年がテーブルに付属する
        enaWinM2,     // 初審査三位の少年がテーブルに付属する
        enaWinM3,     // ワイルドカードの証を得た少年がテーブルに付属する
        enaWinF0,     // 初審査一位の少女がテーブルに付属する
        enaWinF1,     // 初審査二位の少女がテーブルに付属する
        enaWinF2,     // 初審査三位の少女がテーブルに付属する
        enaWinF3,     // ワイルドカードの証を得た少女がテーブルに付属する
        enaSetPC,     // 初審査発表イベントでPCが選択されていた時
        enaNotPC,     // 初審査発表イベントでPCが選択されていない時
        Tarent,       // 誰かが生まれる時
        Lack00,   // 主人公以外の登場人物で一番家が近い人
        Lack01,   // 主人公以外の登場人物で二番めに家が近い人
        Lack02,   // 主人公以外の登場人物で三番めに家が近い人
        Lack03,   // 主人公以外の登場人物で四番めに家が近い人
        Lack04,   // 主人公以外の登場人物で五番めに家が近い人
        Lack05,   // 主人公以外の登場人物で六番めに家が近い人
        Lack06,   // 主人公以外の登場人物で七番めに家が近い人
        Lack07,   // 主人公以外の登場人物で八番めに家が近い人
        Lack08,   // バグ防止用、上限を設定してある
        Lack09,   // バグ防止用、上限を設定してある
        Lack10,   // バグ防止用、上限を設定してある
        Lack11,   // バグ防止用、上限を設定してある
        Lack12,   // バグ防止用、上限を設定してある
        Lack13,   // バグ防止用、上限を設定してある
        Lack14,   // バグ防止用、上限を設定してある
        Lack15,   // バグ防止用、上限を設定してある
        Family,      // 近い家イベント、家族一緒
        Solo,        // 近い家イベント、一人
        HeadBD,      // 近い家イベント、家長誕生日
        MateBD,      // 近い家イベント、伴侶の誕生日
        FamilyBD,    // 近い家イベント、家族誕生日
        HeadFuneral,      // 近い家イベント、家長が死んだ
        MateFuneral,      // 近い家イベント、伴侶が死んだ
        FamilyFuneral,    // 近い家イベント、家族が死んだ
        SelfBD,      // 物語中の登場人物誕生日
        NotSelfBD,      // 物語中の登場人物誕生日でない
        Funeral,       // 物議中の登場人物が死んだ
        NotFuneral,    // 物議中の登場人物が死んでない
        SelfMarry,   // 物語の告白or結婚式で結婚する
        NotMarry,    // 物語の告白or結婚式で結婚しない（人が変わる）場合はPCのみ
        PcLeader,    // PCが代表に付いた（ある意味使ってない条件ですが、念の為）
        PcNotLeader, // PCは代表じゃない
        NewLeaderK,  // 騎士の代表がNPCだった時
        NewLeaderS,  // ストライカーズの代表がNPCだった時
        NewLeaderM,  // 猟師の代表がNPCだった時
        NewLeaderF,  // 農民の代表がNPCだった時
        Gikai03,  // 議会で代表者決定イベントの日/代表が誰であれ
        PcGikai03,  //  （騎士の代表決定の日 & PCは騎士の代表者）
        NotPcGikai03,//（騎士の代表決定の日 & PCは他の代表者）
        Gikai11,  // 議会で代表者決定イベントの日
        PcGikai11,  //  （猟師の代表決定の日 & PCは猟師の代表）
        NotPcGikai11,//（猟師の代表決定の日 & PCは他の代表者）
        Gikai19,  // 議会で代表者決定イベントの日
        PcGikai19,  //  （ストライカーズの代表決定の日 & PCはストライカーズの代表）
        NotPcGikai19,//（ストライカーズの代表決定の日 & PCは他の代表者）
        Gikai27,  // 議会で代表者決定イベントの日
        PcGikai27,  //  （農民の代表決定の日 & PCは農民の代表）
        NotPcGikai27,//（農民の代表決定の日 & PCは他の代表者）
        PcVote,      // PCは投票権がある（PCが代表またはPC１人がVote可能な貴族）
        NotPcVote,   // PCは投票権がない
        VotePcKing,   // 国王による最終決定の時（PC）
        NextChief,   // 現役の代表（どの組織でも該当する）
        NotNextChief,// 現役の代表ではない（！これを使うとPCの時にエラりが発生するので注意)
        BeforeDDCupYear, // ドラゴンドロップカップ対戦の一年の最終選退を決める大会
        NotBeforeDDCupYear, //ドラゴンドロップカップ対戦の一年の最終選退を決める大会以外
        WePresident,   // 君は立候補したよね（代表者選考選挙）
        NotWePresident,// 立候補していない
        DDCupYear,      // ドラゴンドロップカップ対戦の年
        NotDDCupYear,//ドラゴンドロップカップ対戦以外
        Male,   // 男
        Female, // 女
        Boy,    // 少年
        Girl,   // 少女
        VoteGunnerPC,    // 貴族の投票権PCあり
        NotVoteGunnerPC, // 貴族の投票権PCなし
        IsNextChief0,    // システム内リザベーションを用いて貴族の工房長を選択する
        IsNextChief1,    //  上記に順ずる
        IsNextChief2,    //  上記に順ずる
        IsNextChief3,    //  上記に順ずる
        MaleLeadDate,    // デートを男性主導で行う
        FemaleLeadDate,  // デートを女性主導で行う
        ExistFarmMVP,     // 農民MVP有り
        LackFarmMVP,     // 農民MVP無し
        PCisCalled,      // PCがActorにいる
        PCisSpectator,   // PCはActorにいない
        DragonWin,       // ドラゴンが勝った年（１戦目で勝者が居る）
        DragonLose,       // ドラゴンが負けた年（２戦目に勝者が居る or 勝ち抜き戦が終わっても決まらない場合（最終判定でのドラゴンの敗北））
        Act00BD,//act00が誕生日
        Act01BD,//act01が誕生日
        Act02BD,//act02が誕生日
        Act03BD,//act03が誕生日
        Act04BD,//act04が誕生日
        Act05BD,//act05が誕生日
        Act06BD,//act06が誕生日
        Act07BD,//act07が誕生日
        Act08BD,//act08が誕生日
        Act09BD,//act09が誕生日
    }

    /// <summary>
    /// Block field names; JSON keys must match these exactly.
    /// </summary>
    public enum Keys{
        Target,
        Camera,
        Need,
        Speak,
        BGM,
        SE,
        Scene,
        Disable,
        Play,
        Wait,
        Effect,
        Face,
        End,
        Panel,
        Next,
        Function,
        Motion,
        RightHand,
        LeftHand,
        FreeHand,
        ZoneTable,
        Mode,
        Goal,
        Time,
    };

    /// <summary>
    /// Function names from scripts. pause sets a key wait; chainskip is handled in
    /// analyzeFunctionChainskip.
    /// </summary>
    private enum funcCond
    {
        fishPrize,  // 釣り大会景品授与
        kill,       // 急な死亡に対してフラグを解消
        inheritTemple,     // 神殿の代替わり
        coronation,     // 戴冠式
        inheritStriker,    // ストライカーズの代替わり
        enaCongraturations,// 初審査の読み上げ結果を発表
        born,                 // Eventスクリプトの最後に設定してください
        silentBattle,         // 通常は使わない
        vote,
        pause,
        chainskip,
    };

    public enum EffectVal
    {
        Unknown,
        BlackIn,
        BlackOut,
        WhiteIn,
        WhiteOut,
        Thunder,
        Confetti,
        BlackInNGUI,
        BlackOutNGUI,
        WhiteInNGUI,
        WhiteOutNGUI,
        Emotion_1,
        Emotion_2,
        Emotion_3,
        Emotion_4,
        Emotion_5,
        Emotion_6,
        Emotion_7,
        Emotion_8,
        Emotion_9,
        Emotion_10,
        Emotion_11,
        Emotion_12,
        Emotion_13,
    }

    /// <summary>
    /// "System" as Target means the PC without a speaker title.
    /// </summary>
    public enum Vals
    {
        Unknown,
        System,
    }
}
