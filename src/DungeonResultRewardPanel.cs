/*
 * Shows the dungeon's reward chests in a list and opens them one by one. Each opening plays a
 * sound, and the list auto-scrolls so the newest chests stay in view. Initialize loads the
 * player's rewards and builds one cell per reward. Update then opens the next cell every 0.6
 * seconds until treasureOpenOffset reaches cellList.Count. A tap on ScreenButton opens all
 * remaining chests at once and removes the button. Show and Hide slide the panel in and out with
 * one TweenPosition, and TweenFinished closes the panel only after the second tween ends.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ダンジョン結果報酬獲得ポップアップ
/// </summary>
public class DungeonResultRewardPanel : AbstractListPanel
{
    // ダンジョン名
    public UILabel DungeonNameLabel = null;
    // 移動トゥイーン
    private TweenPosition tweenPosition = null;
    // リストデータ
    private List<RewardData> rewards = null;

    // 宝箱オープンカウント
    private int treasureOpenOffset = 0;

    // 開封タイマー
    private float treasureOpenTimer = 0f;
    // 開封間隔
    private const float treasureOpenTime = 0.6f;

    // FPS
    private int nowFPS = 0;
    // FPSチェック用
    private float fpsCheckTimer = 0f;
    // FPSチェック窓
    private const float nextCheckTime = 1f;

    // スキップ用ボタン
    public GameObject ScreenButton = null;

    // 詳細パネルオブジェクト
    private GameObject detailsPanel = null;

    // 初回フラグ
    private bool isFirstTween = true;

    // スクロール移動量
    private int frameCount = 1;
    /// <summary>
    /// Recomputed from the measured frame rate before each auto-scroll. The initial -0.9 is what
    /// the formula gives at exactly 60 frames per second.
    /// </summary>
    private float scrollMoveValue = -0.9f;

    /// <summary>
    /// ダンジョンルート
    /// </summary>
    private DungeonRoot dungeonRoot { get { return (DungeonRoot)Root; } }

    /// <summary>
    /// コントローラ
    /// </summary>
    private DungeonController controller { get { return DungeonController.Instance; } }

    /// <summary>
    /// 初期化
    /// </summary>
    public void Initialize()
    {
        // Rewards are read before the cells are built so createCellList has data. A null result
        // simply produces no cells.
        rewards = WorldData.DungeonPartys.Rewards(HumanData.PlayerId);
        if (DungeonNameLabel != null) DungeonNameLabel.text = controller.DungeonData.DungeonName;
        addCommonParts(SystemTextExt.GetText(SystemText.DungeonResult), true, true);

        base.initialize();

        // openTreasure later opens cells by their position in cellList, so chests open in the
        // order they sit in that list.
        createCellList();
    }

    protected override void addMaskCollider()
    {
        addMaskColliderBlack(null);
    }

    /// <summary>
    /// アップデート
    /// </summary>
    void Update()
    {
        treasureOpenProc();
    }

    /// <summary>
    /// リスト作成
    /// </summary>
    protected override void createCellList()
    {
        // リストデータが無いなら何もしない
        if (rewards == null) return;

        foreach (RewardData reward in rewards)
        {
            // 報酬セル作成
            createCell(reward);
        }
    }

    /// <summary>
    /// リストセル作成
    /// </summary>
    /// <param name="reward">報酬データ</param>
    private void createCell(RewardData reward)
    {
        GameObject o = createCell();

        if (o != null)
        {
            // 宝箱獲得イメージ要素取得
            DungeonResultRewardListCell drr = o.GetComponent<DungeonResultRewardListCell>();
            if (drr != null)
            {
                // 宝箱獲得イメージ初期化
                drr.Initialize(this, reward);
            }
        }
    }

    /// <summary>
    /// 宝箱解放処理
    /// </summary>
    private void treasureOpenProc()
    {
        // 解放数がリストのセルの数より少なければカウント
        if (!isOpenTreasureAll)
        {
            // frameCount and fpsCheckTimer count frames over one-second windows. nowFPS holds the
            // count from the last complete window and is used only to size the scroll step.
            frameCount += 1;

            fpsCheckTimer += Time.deltaTime;
            if (fpsCheckTimer >= nextCheckTime)
            {
                nowFPS = frameCount;
                frameCount = 0;
                // Subtracting the window instead of zeroing carries leftover time forward, so
                // windows stay one second long on average.
                fpsCheckTimer -= nextCheckTime;
            }

            // タイマーを進める
            treasureOpenTimer += Time.deltaTime;
            // 開封間隔を超えたら
            if (treasureOpenTimer >= treasureOpenTime)
            {
                // 宝箱開封
                openTreasure(treasureOpenOffset++);
                // SE
                playSE("se_battleitemget");
                // 開封間隔を減算
                treasureOpenTimer -= treasureOpenTime;

                // The offset has already been incremented, so this fires after the 25th chest and
                // then after every fifth one (30, 35, ...).
                if (treasureOpenOffset >= 25 && treasureOpenOffset % 5 == 0)
                {
                    // Lower frame rates scroll further per step. At 60 fps the result is -0.9. At
                    // 30 fps it is -0.9 - 30*0.014 = -1.32. At 20 fps it is -1.46, then the
                    // low-rate term subtracts 0.2 more for -1.66. At 90 fps it is -0.9 + 0.42 -
                    // 0.15 = -0.63.
                    scrollMoveValue = -0.9f - (60 - nowFPS) * 0.014f;
                    if (nowFPS > 60) scrollMoveValue -= (nowFPS - 60) * 0.005f;
                    if (nowFPS < 30) scrollMoveValue -= (30 - nowFPS) * 0.02f;

                    ScrollView.Scroll(scrollMoveValue);
                }

                // When the last chest opens on the timer, the skip button is removed. That null
                // reference also turns later screen taps into no-ops through isSkip.
                if (isOpenTreasureAll)
                {
                    destroyScreenButton();
                }
            }
        }
    }

    /// <summary>
    /// 宝箱を全て開いたか
    /// </summary>
    private bool isOpenTreasureAll { get { return treasureOpenOffset >= cellList.Count; } }

    /// <summary>
    /// 特定の宝箱を開く
    /// </summary>
    /// <param name="index">宝箱のインデックス</param>
    private void openTreasure(int index)
    {
        // セルリスト数オーバーチェック
        if (index >= 0 && index < cellList.Count)
        {
            // セルオブジェクト取得
            GameObject cell = cellList[index];
            // A null cell or a missing component only skips that index. The offset still advances,
            // so the reveal never stalls.
            if (cell != null)
            {
                // コンポーネント取得
                DungeonResultRewardListCell resultReward = cell.GetComponent<DungeonResultRewardListCell>();
                if (resultReward != null)
                {
                    // アニメーション再生
                    resultReward.Open();
                }
            }
        }
    }

    /// <summary>
    /// 宝箱をすべて開く
    /// </summary>
    private void openTreasureAll()
    {
        // Leaves treasureOpenOffset at cellList.Count, which also stops the timed loop in Update.
        // No sound is played per chest here.
        while (!isOpenTreasureAll)
        {
            // 宝箱開封
            openTreasure(treasureOpenOffset++);
        }
    }

    /// <summary>
    /// 次へボタンを押した時
    /// </summary>
    public void NextButtonClick()
    {
        // 次のパネルを出す
        dungeonRoot.AddResultPointPanel();
        // ウィンドウを閉じる
        Hide();
        // se
        playSE("se_ok");
    }

    /// <summary>
    /// 表示する
    /// </summary>
    public void Show()
    {
        if (tweenPosition == null)
        {
            // 移動トゥイーン取得
            tweenPosition = GetComponent<TweenPosition>();
        }
        // トゥイーン再生
        if (tweenPosition != null)
        {
            // Snapping to the tween's start before playing makes the slide-in always begin from
            // the same position.
            transform.localPosition = tweenPosition.from;
            tweenPosition.PlayForward();
        }
    }

    /// <summary>
    /// 非表示にする
    /// </summary>
    public void Hide()
    {
        TweenPosition tvp = tweenPosition;
        if (tvp != null)
        {
            // The exit target mirrors the entry start on x, and the tween now runs from the
            // origin. For example, from (-800, 0, 0) gives to (800, 0, 0), so the panel leaves on
            // the side opposite its entry. Nothing happens if Show never fetched the tween.
            Vector3 outPos = tvp.from;
            outPos.x = outPos.x * -1;

            // 方向修正
            tvp.from = Vector3.zero;
            tvp.to = outPos;
            // The reset is needed because this same tween already ran forward during Show.
            tvp.ResetToBeginning();
            tvp.PlayForward();
        }
    }

    /// <summary>
    /// トゥイーンが終了した時
    /// </summary>
    public void TweenFinished()
    {
        // 表示トゥイーンが終了したら
        if (!isFirstTween)
        {
            // The first call marks the end of the slide-in. Any later call, after Hide's tween,
            // closes the panel.
            Close();
        }
        else
        {
            isFirstTween = false;
        }
    }

    /// <summary>
    /// スキップ中か
    /// </summary>
    private bool isSkip { get { return ScreenButton == null; } }

    /// <summary>
    /// スクリーンボタンを削除する
    /// </summary>
    private void destroyScreenButton()
    {
        if (ScreenButton != null)
        {
            Destroy(ScreenButton);
            ScreenButton = null;
        }
    }

    /// <summary>
    /// スクリーンボタンを押した時
    /// </summary>
    public void ScreenButtonClick()
    {
        // isSkip turns true once ScreenButton is gone, so a tap acts only while chests are still
        // being revealed on the timer.
        if (!isSkip)
        {
            // 宝箱開封
            if (!isOpenTreasureAll)
            {
                openTreasureAll();
                // One sound covers the whole batch instead of one per chest.
                playSE("se_battleitemget");
            }
            // スキップボタンを削除する
            destroyScreenButton();
        }
    }

    /// <summary>
    /// 報酬詳細表示
    /// </summary>
    /// <param name="reward">報酬</param>
    public void OpenRewardDetails(RewardData reward)
    {
        // Only one details panel is kept at a time. Unity's overloaded null check lets a new one
        // open once the previous GameObject has been destroyed.
        if (detailsPanel == null)
        {
            // 詳細パネル追加
            detailsPanel = Root.AddItemDetailsPanel(reward.Id, reward.Type, reward.Num, SystemTextExt.GetText(SystemText.Reward), null, null);
        }
    }
}
