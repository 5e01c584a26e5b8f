/*
 * Displays a message panel whose dark background acts as one large screen button. Initialize
 * pauses all animals only when the daily-angel state is not already active, and Close resumes them
 * only in that case. A tap on the screen runs the supplied delegate and, when requested, closes
 * the panel.
 */
using UnityEngine;

/// <summary>
/// エンジェル通信パネル
/// </summary>
public class AngelPanel : AbstractPanel
{
    /// <summary>
    /// 画面ボタン押下のデリゲート
    /// </summary>
    public delegate void ScreenButtonDelegate();
    protected ScreenButtonDelegate screenButtonDelegate = null;

    //! メッセージ
    public UILabel MessageLabel = null;

    //! パネル起動時にワールド処理を止めた
    private bool isPauseStart = false;
    //! 画面ボタンクリック時に閉じる
    private bool isCloseScreenButtonClick = false;

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="message">Message.</param>
    /// <param name="screenButtonDelegate">画面ボタンを押した</param>
    /// <param name="isCloseScreenButtonClick">画面を押したときにパネルを閉じる</param>
    public void Initialize(string message, ScreenButtonDelegate screenButtonDelegate, bool isCloseScreenButtonClick)
    {
        base.initialize();

        this.screenButtonDelegate = screenButtonDelegate;
        this.isCloseScreenButtonClick = isCloseScreenButtonClick;

        // While daily-angel mode is active the world is not paused here, and isPauseStart stays
        // false so Close does not resume it.
        if (!WorldData.IsDailyAngel)
        {
            //エンジェル通信でない場合、通常動作で処理を止める
            WorldData.PauseAllAnimals(WorldData.PauseMode.DailyAngel);
            isPauseStart = true;
        }

        SetMessage(message);
    }

    /// <summary>
    /// Routes taps on the background mask to ScreenButtonClick.
    /// </summary>
    protected override void addMaskCollider()
    {
        //背景コライダは黒色
        addMaskColliderBlack(ScreenButtonClick);
    }

    /// <summary>
    /// メッセージ変更
    /// </summary>
    /// <param name="message">メッセージ</param>
    public void SetMessage(string message)
    {
        if (null != MessageLabel)
        {
            MessageLabel.text = AbstractWidget.GetKinsokuText(MessageLabel, message);
        }
    }

    /// <summary>
    /// クローズ
    /// </summary>
    public override void Close()
    {
        base.Close();

        if (isPauseStart)
        {
            //起動時に止めたので動き出す処理
            WorldData.ResumeAllAnimals(WorldData.PauseMode.DailyAngel);
        }
    }

    /// <summary>
    /// 画面ボタンを押した
    /// </summary>
    public void ScreenButtonClick()
    {
        // With no delegate the tap is ignored. Clearing the delegate before Close keeps a second
        // tap from running it again.
        if (null != screenButtonDelegate)
        {
            screenButtonDelegate();
            if (isCloseScreenButtonClick)
            {
                //一応
                screenButtonDelegate = null;
                Close();
            }
        }
    }
}
