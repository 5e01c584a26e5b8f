/*
 * Shows a stamp-card login bonus for one type and moves through four phases in enum order. First
 * builds the title, message, day grid and dates. Stamp shows the large stamp and tweens it onto
 * today's cell. GetItem snaps the stamp into place, shows the reward, loads the particle and plays
 * a sound, and Finish announces the next day's reward. A tap advances from First and Stamp, is
 * ignored in GetItem and closes from Finish; EndStampMoveAnimation and EndGetItemAnimation advance
 * after 0.5 and 1 second. Closing hands control back to LoginBonusPanel for the next type.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

#pragma warning disable 219





/// <summary>
/// スタンプ機能付きのログインボーナスパネル
/// </summary>
public class LoginBonusStampPanel : AbstractListPanel
{
    #region Constructor&Defatul members

    /// <summary>
    /// 種類
    /// </summary>
    private enum phase
    {
        /// <summary>
        /// 初期
        /// </summary>
        First,

        /// <summary>
        /// スタンプアニメーション
        /// </summary>
        Stamp,

        /// <summary>
        /// アイテムを取得したタイミング
        /// </summary>
        GetItem,
        /// <summary>
        /// 終了
        /// </summary>
        Finish
    }

    /// <summary>
    /// 現在のバナーフェイズ
    /// </summary>
    private phase currentPhase = phase.First;

    /// <summary>
    /// グリッド
    /// </summary>
    public UIGrid Grid;

    /// <summary>
    /// セルのプレハブ
    /// </summary>
    public GameObject CellTemplate;

    /// <summary>
    /// ログインボーナスのタイトル
    /// </summary>
    public UILabel TitleLabel;

    /// <summary>
    /// ログインボーナスのメッセージ
    /// </summary>
    public UILabel MessageLabel;

    /// <summary>
    /// スタンプ画像
    /// </summary>
    public UISprite StampImage;

    /// <summary>
    /// ログインボーナスの枠を入れる空
    /// </summary>
    public GameObject GetItem;

    /// <summary>
    /// ログインボーナスの開始日
    /// </summary>
    public UILabel StartDateLabel;

    /// <summary>
    /// ログインボーナスの終了日
    /// </summary>
    public UILabel EndDateLabel;

    /// <summary>
    /// ボーナス
    /// </summary>
    private MasterLoginbonus currentBonus = null;

    /// <summary>
    /// リスト
    /// </summary>
    private List<MasterLoginbonus> currentList = null;

    /// <summary>
    /// 今回獲得したポジション
    /// </summary>
    private LoginBonusStampCell currentCell = null;

    /// <summary>
    /// 親パネル
    /// </summary>
    private LoginBonusPanel parentPanel = null;

    /// <summary>
    /// 取得エフェクト
    /// </summary>
    private GameObject particle = null;

    #endregion
    #region PublicAccessor

    /// <summary>
    /// ログインボーナス
    /// </summary>
    public MasterLoginbonus CurrentBonus
    {
        get { return currentBonus; }
    }

    /// <summary>
    /// 次のログインボーナス(なければnull)
    /// </summary>
    public MasterLoginbonus nextBonus
    {
        // Finds the entry for the day after today. Example: today at day 5 in a seven-day list
        // gives the day 6 entry, while today at day 7 gives null.
        get { return currentList.Find(f => f.Day == currentBonus.Day + 1); }
    }

    /// <summary>
    /// ログインボーナスデータ
    /// </summary>
    private LoginbonusData loginBonusData
    {
        // Only usable after Initialize has stored parentPanel.
        get { return parentPanel.Data; }
    }

    #endregion

    #region Formの操作

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="parentPanel">親パネル</param>
    /// <param name="bonus">ログインボーナス</param>
    /// <param name="list">ログインボーナスリスト</param>
    public void Initialize(LoginBonusPanel parentPanel, MasterLoginbonus bonus, System.Collections.Generic.List<MasterLoginbonus> list)
    {
        base.initialize();
        this.parentPanel = parentPanel;

        currentBonus = bonus;

        // currentBonus and currentList must be set before changePhase(First), because
        // createCellList and every cell read them.
        currentList = list;

        // The template itself is hidden; the visible cells are created in createCellList.
        CellTemplate.SetActive(false);

        var itemInfo = this.GetComponent<ArticleInfoDrawer>();
        if (itemInfo != null)
        {
            itemInfo.Initialize(currentBonus.Kind, currentBonus.ItemId, currentBonus.Count);
        }

        changePhase(phase.First);
    }

    /// <summary>
    /// パネル用に機能制限パネルを追加する(オーバーライドして使う)
    /// </summary>
    protected override void addMaskCollider()
    {
        addMaskColliderBlack(new EventDelegate.Callback(ScreenButtonClick));
    }

    #endregion
    #region フェイズ変更

    /// <summary>
    /// フェイズの変更
    /// </summary>
    /// <param name="phase">
    /// 変更先のフェイズ
    /// </param>
    private void changePhase(phase phase)
    {
        this.currentPhase = phase;

        switch (phase)
        {
            case phase.First:
                if (TitleLabel != null)
                {
                    // A non-null period title goes into the LoginBonusTitle text. Otherwise the
                    // data's current month goes into the month title text.
                    string title = this.loginBonusData.Title;
                    if (title != null)
                    {
                        title = string.Format(SystemTextExt.GetText(SystemText.LoginBonusTitle), title);
                    }
                    else
                    {
                        title = string.Format(SystemTextExt.GetText(SystemText.LoginBonusMonthTitle), loginBonusData.CurrentMonth);
                    }
                    TitleLabel.text = title;
                }
                if (StampImage != null)
                {
                    // The big stamp and the reward frame start hidden; Stamp and GetItem reveal
                    // them.
                    this.StampImage.gameObject.SetActive(false);
                }
                if (this.GetItem != null)
                {
                    this.GetItem.SetActive(false);
                }
                setMessage(CurrentBonus.Message);
                // Building the grid here also picks currentCell, the cell for today, which both
                // stamp animation methods need.
                createCellList();
                if (StartDateLabel != null)
                {
                    string date = this.loginBonusData.BegDate;
                    StartDateLabel.text = GameSystem.ChangeFormatDateStringJST2EST(date, true);
                }
                if (EndDateLabel != null)
                {
                    string date = this.loginBonusData.EndDate;
                    EndDateLabel.text = GameSystem.ChangeFormatDateStringJST2EST(date, false);
                }
                break;

            case phase.Stamp:
                if (StampImage != null)
                {
                    StampImage.gameObject.SetActive(true);
                }
                setMessage(SystemTextExt.GetText(SystemText.LoginBonusStampMessage));
                // Does nothing when no cell matched today. The panel then waits for a tap or for
                // EndStampMoveAnimation.
                this.startStampAnimation();
                break;

            case phase.GetItem:
                // The stamp is settled first, so the reward appears with the stamp resting on
                // today's cell even when a tap cut the move short.
                this.endStampAnimation();
                if (this.GetItem != null)
                {
                    this.GetItem.SetActive(true);
                }
                setMessage(string.Format(SystemTextExt.GetText(SystemText.LoginBonusGetItemMessage), currentBonus.ItemName));
                if (this.particle == null)
                {
                    particle = ResourceLoad.Particle("ItemGetParticle");
                }
                this.playSE("se_get");
                break;

            case phase.Finish:
                MasterLoginbonus next = this.nextBonus;
                // Monthly bonuses also register a next-bonus notification. It passes true when no
                // entry exists for the following day.
                if (next != null)
                {
                    setMessage(string.Format(SystemTextExt.GetText(SystemText.LoginBonusNextItemMessage), next.ItemName));

                    //次のログインボーナス通知(月間のみ)
                    if (this.CurrentBonus.IsMonthlyType == true)
                    {
                        NotificateData.AddNextLoginbonus(false);
                    }
                }
                else
                {
                    //次のログインボーナス通知(月間のみ＆対象はなし)
                    if (this.CurrentBonus.IsMonthlyType == true)
                    {
                        NotificateData.AddNextLoginbonus(true);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// 次のフェイズに変更
    /// </summary>
    private void changeNextPhase()
    {
        // Relies on the enum order First, Stamp, GetItem, Finish.
        changePhase(this.currentPhase + 1);
    }

    /// <summary>
    /// メッセージ設定
    /// </summary>
    /// <param name="text">表示するテキスト</param>
    private void setMessage(string text)
    {
        if (MessageLabel != null)
        {
            // Every phase message goes through GetKinsokuText with this label before it is shown.
            MessageLabel.text = AbstractWidget.GetKinsokuText(MessageLabel, text);
        }
    }

    /// <summary>
    /// スタンプアニメーションを開始
    /// </summary>
    private void startStampAnimation()
    {
        if (this.StampImage != null &&
           this.currentCell != null)
        {
            // Every UITweener on the stamp is started. The position tween's target is set to the
            // world position of today's cell stamp, so the large stamp moves onto that cell.
            UITweener[] tweens = StampImage.GetComponents<UITweener>();
            foreach (var tween in tweens)
            {
                tween.PlayForward();
                var posTween = tween as TweenPosition;
                if (posTween != null)
                {
                    var cellComponent = currentCell.GetComponent<LoginBonusStampCell>();
                    if (cellComponent != null)
                    {
                        posTween.to = cellComponent.StampImage.transform.position;
                        // worldSpace must be set because the target comes from transform.position,
                        // not from a local position.
                        posTween.worldSpace = true;
                    }
                }
            }
            playSE("se_stamp");
        }
    }

    /// <summary>
    /// スタンプアニメーションを終了
    /// </summary>
    private void endStampAnimation()
    {
        if (this.StampImage != null &&
           this.currentCell != null)
        {
            // Sets scale and alpha to one and places the stamp on today's cell directly. Cutting
            // the animation short therefore still leaves the stamp where the move ends.
            StampImage.transform.localScale = Vector3.one;
            StampImage.alpha = 1f;
            var cellComponent = currentCell.GetComponent<LoginBonusStampCell>();
            if (cellComponent != null)
            {
                StampImage.transform.position = cellComponent.StampImage.transform.position;
            }

            //アニメーション消して終了
            UITweener[] tweens = StampImage.GetComponents<UITweener>();
            foreach (var tween in tweens)
            {
                // The tweens are destroyed rather than stopped, so this stamp cannot play them
                // again on this panel instance.
                Destroy(tween);
            }
        }
    }

    /// <summary>
    /// スタンプ移動アニメーション
    /// </summary>
    public void EndStampMoveAnimation()
    {
        // Invoke calls changeNextPhase by name after half a second.
        this.Invoke("changeNextPhase", 0.5f);
    }
    /// <summary>
    /// 報酬獲得アニメーション
    /// </summary>
    public void EndGetItemAnimation()
    {
        this.Invoke("changeNextPhase", 1f);
    }

    #endregion

    #region 生成

    /// <summary>
    /// ログインボーナスリストの初期化
    /// </summary>
    protected override void createCellList()
    {
        // Creates one cell per list entry, in list order. currentCell ends as the last cell whose
        // day equals today's, or stays null when none does.
        foreach (var item in currentList)
        {
            var obj = createCell();

            if (obj != null)
            {
                var component = obj.GetComponent<LoginBonusStampCell>();

                if (component != null)
                {
                    component.Initialize(this, item);
                    if (currentBonus.Day == item.Day)
                    {
                        currentCell = component;
                    }
                }
            }
        }
    }

    #endregion

    #region Event

    /// <summary>
    /// 画面ボタンイベント
    /// </summary>
    public void ScreenButtonClick()
    {
            // GetItem has no case, so taps are ignored until EndGetItemAnimation moves the panel
            // on to Finish.
            switch (currentPhase)
            {
                case phase.First:
                    {
                        this.playSE("se_ok");
                        changeNextPhase();
                        break;
                    }
                case phase.Stamp:
                    {
                        this.playSE("se_ok");
                        changeNextPhase();
                        break;
                    }
                case phase.Finish:
                    {
                        this.playSE("se_ok");
                        Close();
                        break;
                    }
            }
    }


    #endregion

    #region Overrideメソッド

    /// <summary>
    /// 閉じます
    /// </summary>
    public override void Close()
    {
        // The parent's ChangeNextType either hides this panel in changeType for the next type or
        // closes the whole sequence.
        if (particle != null)
        {
            GameObject.Destroy(particle);
        }
        //次のログイン情報へ
        parentPanel.ChangeNextType();
    }

    #endregion
}
