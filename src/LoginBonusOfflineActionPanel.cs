/*
 * Shows the offline-action return reward as one step of the login bonus sequence run by
 * LoginBonusPanel. Initialize stores the parent and the reward, fills the item drawer and enters
 * Report, which hides the item frame and label and plays a clear sound. The parent keeps this
 * panel hidden until its slide-in effect ends. On the first frame the panel is active, Update
 * moves it to GetItem, which reveals the item name and loads the get particle. EndGetItemAnimation
 * steps to Finish after one second, and only in Finish does a screen tap close the panel, hand
 * control back to the parent and fetch mail.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

#pragma warning disable 219


/// <summary>
/// オフラインアクションボーナスパネル
/// </summary>
public class LoginBonusOfflineActionPanel : AbstractPanel
{
    #region Constructor&Defatul members

    /// <summary>
    /// 種類
    /// </summary>
    private enum phase
    {
        /// <summary>
        /// 帰還報酬
        /// </summary>
        Report,
        /// <summary>
        /// アイテム取得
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
    private phase currentPhase = phase.Report;

    /// <summary>
    /// ログインボーナスの枠を入れる空
    /// </summary>
    public GameObject GetItem;

    /// <summary>
    /// ログインボーナスの切り替わるテキスト
    /// </summary>
    public UILabel GetItemLabel;

    /// <summary>
    /// ボーナス
    /// </summary>
    private MasterLoginbonus currentBonus = null;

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
    /// ログインボーナスデータ
    /// </summary>
    private LoginbonusData loginBonusData
    {
        // Reads through parentPanel, so it is only usable after Initialize has stored the parent.
        get { return parentPanel.Data; }
    }

    #endregion
    #region Formの操作

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="parentPanel">
    /// 親パネル
    /// </param>
    /// <param name="bonus">
    /// ログインボーナス
    /// </param>
    public void Initialize(LoginBonusPanel parentPanel, MasterLoginbonus bonus, List<MasterLoginbonus> list)
    {
        base.initialize();
        this.parentPanel = parentPanel;

        currentBonus = bonus;

        var itemInfo = this.GetComponent<ArticleInfoDrawer>();
        if (itemInfo != null)
        {
            // bonus must be non-null, because its kind, item id and count go straight into the
            // drawer.
            itemInfo.Initialize(currentBonus.Kind, currentBonus.ItemId, currentBonus.Count);
        }

        changePhase(phase.Report);
    }

    /// <summary>
    /// パネル用に機能制限パネルを追加する(オーバーライドして使う)
    /// </summary>
    protected override void addMaskCollider()
    {
        // Taps on the black mask go to ScreenButtonClick, which acts only in Finish.
        addMaskColliderBlack(new EventDelegate.Callback(ScreenButtonClick));
    }

    /// <summary>
    /// 更新
    /// </summary>
    void Update()
    {
        // Report lasts only until the first active frame, so its sound plays during Initialize
        // while the panel is still hidden, and the visible part starts at GetItem.
        if(currentPhase == phase.Report && gameObject.activeSelf == true)
        {
            changePhase(phase.GetItem);
        }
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

        switch(phase)
        {
        case phase.Report:
            if(this.GetItem != null)
            {
                this.GetItem.SetActive(false);
            }
            if(this.GetItemLabel != null)
            {
                this.GetItemLabel.gameObject.SetActive(false);
            }

            this.playSE("se_missionclear");
            break;

        case phase.GetItem:

            if(this.GetItem != null)
            {
                this.GetItem.SetActive(true);
            }
            if(this.GetItemLabel != null)
            {
                this.GetItemLabel.gameObject.SetActive(true);
                GetItemLabel.text = currentBonus.ItemName;

            }
            // The particle is loaded once and kept in a field so Close can destroy it.
            if(this.particle == null)
            {
                particle = ResourceLoad.Particle("ItemGetParticle");
            }
            this.playSE("se_get");
            break;

        case phase.Finish:
            break;
        }
    }

    /// <summary>
    /// 次のフェイズに変更
    /// </summary>
    private void changeNextPhase()
    {
        // Relies on the enum order Report, GetItem, Finish.
        changePhase(this.currentPhase + 1);
    }
    /// <summary>
    /// 次に移動
    /// </summary>
    public void EndGetItemAnimation()
    {
        // Invoke calls changeNextPhase by name after one second, so renaming that method stops the
        // advance without a compile error.
        this.Invoke("changeNextPhase", 1f);
    }

    /// <summary>
    /// 画面ボタンイベント
    /// </summary>
    public void ScreenButtonClick()
    {
        // Taps during Report and GetItem do nothing, so the reward cannot be dismissed before
        // Finish.
        switch (currentPhase)
        {
            case phase.Report:break;
            case phase.GetItem:break;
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
        // The particle is destroyed first. The parent is then advanced, and because this panel
        // belongs to the Offline type, that call closes the parent as well.
        if (particle != null)
        {
            GameObject.Destroy(particle);
        }

        //次のログイン情報へ
        this.parentPanel.ChangeNextType();

        //メールが取れるなら取りにいく
        AreaName currentArea = WorldData.LoadCurrentAreaName;
        // Outside dungeon and PvP areas the mail panel is opened; inside them only a
        // UserMailRequest is created and no panel is shown.
        if( AreaData.IsDungeon(currentArea) == false &&
            AreaData.IsPvpArea(currentArea) == false)
        {
            Root.AddMailPanel(null);
        }
        else
        {
            new UserMailRequest();
        }
    }

    #endregion
}
