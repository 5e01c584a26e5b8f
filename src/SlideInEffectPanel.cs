/*
 * Full-screen effect panel that pauses animals in Effect mode while it is open. Initialize starts
 * a one-second animation phase. Update then fires the finish delegate once and, if IsAutoClose is
 * set, closes the panel a further second later. Close and OnDestroy both resume the animals, each
 * guarded by isClosed.
 */
using UnityEngine;

/// <summary>
/// スライドエフェクト中のパネル
/// </summary>
public class SlideInEffectPanel : AbstractPanel
{
    // アニメーション時間
    private const float animationTime = 1f;
    // 待機時間
    private const float waitTime = 1f;

    // マスクカラー
    public Color MaskColor;

    // アニメーション中か
    private bool isAnimation = false;
    // 時間をカウントするためのタイマー
    private float timer = 0f;

    // アニメーションが終了した時のデリゲート
    public delegate void AnimationFinishedDelegate();
    protected AnimationFinishedDelegate animationFinishedDelegate = null;

    public bool IsAutoClose = false;

    void Update()
    {
        if (isAnimation == true)
        {
            timer += Time.deltaTime;
            if (timer >= animationTime)
            {
                isAnimation = false;

                // アニメーションが終了したら通知する
                if (animationFinishedDelegate != null)
                {
                    animationFinishedDelegate();
                    // Clearing the delegate after the call makes it fire only once.
                    animationFinishedDelegate = null;
                }

                // Resetting the timer makes the auto-close wait count from the end of the
                // animation, so the panel closes about two seconds after Initialize.
                timer = 0f;
            }   
        }
        else if (IsAutoClose == true)
        {
            timer += Time.deltaTime;
            if (timer >= waitTime)
            {
                Close();

                timer = 0f;
            }
        }
    }

	/// <summary>
    /// 初期化
    /// </summary>
    /// <param name="animationFinishedDelegate">アニメーション終了デリゲート</param>
    /// <param name="closeDelegate">クローズデリゲート</param>
    public void Initialize(AnimationFinishedDelegate animationFinishedDelegate = null, CloseDelegate closeDelegate = null)
    {
        base.initialize();
        this.animationFinishedDelegate = animationFinishedDelegate;
        this.closeDelegate = closeDelegate;

        // Animals stay paused until Close or OnDestroy resumes them.
        WorldData.PauseAllAnimals(WorldData.PauseMode.Effect);

        // 初期設定
        isAnimation = true;
        timer = 0f;
    }

    /// <summary>
    /// 画面全体のマスクを追加
    /// </summary>
    protected override void addMaskCollider()
    {
        // Taps on the mask go to ScreenButtonClick.
        addMaskCollider(MaskColor, ScreenButtonClick);
    }

    /// <summary>
    /// 削除時
    /// </summary>
    public void OnDestroy()
    {
        // Covers destruction without Close, so animals are not left paused.
        if (isClosed == false)
        {
            WorldData.ResumeAllAnimals(WorldData.PauseMode.Effect);
        }
    }

    /// <summary>
    /// 閉じる
    /// </summary>
    public override void Close()
    {
        if (isClosed == false)
        {
            WorldData.ResumeAllAnimals(WorldData.PauseMode.Effect);

            base.Close();
        }
    }

    /// <summary>
    /// 画面ボタンをクリック
    /// </summary>
    public void ScreenButtonClick()
    {
        // アニメーション中はクローズしない
        if (isAnimation == false)
        {
            // Taps during the animation are ignored. Afterwards any tap closes the panel, whether
            // or not IsAutoClose is set.
            Close();
        }
    }
}
