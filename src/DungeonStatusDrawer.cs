/*
 * Shows one party member's name, HP, SP and active boost item in the dungeon display, refreshed
 * every frame from Update. Initialize binds the member and the player's dungeon party, then
 * registers a handler on a uint property that holds the displayed item id. reflesh writes the
 * current boost item id into that property, and the handler shows or hides the item panel with a
 * slide tween. Until Initialize has created the property, reflesh returns at once, so labels and
 * gauges stay unset.
 */
using UnityEngine;

/// <summary>
/// ダンジョンステータス表示
/// </summary>
public class DungeonStatusDrawer : AbstractWidget
{
    // 対象キャラクター
    private PartyManager.PartyData.PartyMember target = null;

    // 名前ラベル
    public UILabel NameLabel = null;
    // HPラベル
    public UILabel HpLabel = null;
    // HPゲージ
    public AbstractGauge HpGauge = null;
    // SPゲージ
    public AbstractGauge SpGauge = null;
    // アイテムインフォドローアー
    public ItemInfoDrawer ItemInfoDrawerComp = null;
    // ステータスの背景を色を変えるために
    public UISprite StatusBackGround = null;
    // TweenPosition
    public TweenPosition Tween = null;
    // 毒の場合の色
    public Color32 PoisonColor;
    // 呪いの場合の色
    public Color32 CursedColor;

    /// <summary>
    /// 対象キャラクター
    /// </summary>
    public PartyManager.PartyData.PartyMember Target
    {
        get { return target; }
    }
    // パーティデータ
    private PartyManager.PartyData partyData = null;

    // 直前の表示していたアイテムのID
    private uint nowBoostItem = 0;
    // 表示中の表示ID CustomProptyにするとインフォと違う場合に再表示が起こっていた
    private ActionPropaty<uint> statusLabelItemId = null;
    // ダンジョンデータ mainを介さない
    private DungeonData dungeonData { get { return partyData.Data; } }
    void OnDestroy()
    {
        // Clears the handlers registered in Initialize, which refer to this drawer's widgets.
        if (statusLabelItemId != null) statusLabelItemId.RemoveAll();
    }

    void Update()
    {
        // Passing true animates gauge changes; Initialize passes false for the first fill.
        reflesh(true);
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public void Initialize(PartyManager.PartyData.PartyMember target)
    {
        this.target = target;

        // Tweenが初期化済みならわたさない
        if (statusLabelItemId == null)
        {
            // The item panel is hidden only on the first Initialize. Later calls keep its current
            // visible state.
            Tween.gameObject.SetActive(false);
            Tween.enabled = false;
        }
        partyData = WorldData.DungeonPartys.Find(HumanData.PlayerId);
        if (partyData != null)
        {
            if (ItemInfoDrawerComp != null)
            {
                // 未だ初期化できていないので
                if (statusLabelItemId == null)
                {
                    // Starting at zero means no item is shown until reflesh writes a real id.
                    statusLabelItemId = new ActionPropaty<uint>(0u);
                }

                #region Tween
                // EventDelegate.Set replaces any earlier finish callback. When the tween ends, the
                // item panel stays active only if a non-zero id is still set, so a finished
                // reverse play hides it.
                EventDelegate.Set(Tween.onFinished, delegate()
                        {
                            Tween.gameObject.SetActive(statusLabelItemId.Value != 0u);
                            Tween.enabled = false;
                        }
                );
                #endregion Tween
                // ハンドラ初期化
                statusLabelItemId.RemoveAll();
                // 中間値が書き込まれたら発動するように
                statusLabelItemId.Add(new System.Action<uint>((uint id) =>
                        {
                            // 更新された！
                            if (id != 0u)
                            {
                                ItemData boostItem = new ItemData(id, 0);
                                // A Regenerate item tints the background with PoisonColor; any
                                // other boost item uses CursedColor.
                                StatusBackGround.color = (boostItem.Type == ItemType.Regenerate ? PoisonColor : CursedColor);
                                // アイテムを表示
                                ItemInfoDrawerComp.Initialize(boostItem);
                                // The slide-in starts only when the panel is hidden, so switching
                                // from one item to another just updates the shown info.
                                if (!(Tween.gameObject.activeSelf))
                                {
                                    Tween.gameObject.SetActive(true);
                                    Tween.PlayForward();
                                }
                            }
                            // 見えているのに更新するIDが無ければ
                            else
                            {   // 本値をリセット
                                statusLabelItemId.DirectValue = 0u;
                                if (Tween.gameObject.activeSelf)
                                {
                                    // The tween is re-enabled because the finish callback disables
                                    // it. The reverse play slides the panel out, and the callback
                                    // then deactivates it.
                                    Tween.enabled = true;
                                    Tween.PlayReverse();
                                }
                            }
                        })
                );
                // 変更を感知を発動
                reflesh(false);
            }
        }
    }

    /// <summary>
    /// 表示を更新
    /// </summary>
    private void reflesh(bool isAnimation)
    {
        // Nothing is drawn until Initialize has found both the party and the item drawer, since
        // that is the only place this property is created.
        if (statusLabelItemId == null)
        {
            return;
        }
        #region 名前
        if (NameLabel != null)
        {
            NameLabel.text = (target == null ? null : target.Name);
        }
        #endregion 名前
        #region HPラベル
        if (HpLabel != null)
        {
            HpLabel.text = (target == null ? null : target.NowHP.ToString());
        }
        #endregion HPラベル
        #region HPゲージ
        if (HpGauge != null)
        {
            if (target != null)
            {
                // SetValue is called only when the whole-number gauge value differs from NowHP, so
                // the gauge is not restarted every frame. For example, a gauge at 42.6 with NowHP
                // 42 is left alone.
                int integerHP = (int)HpGauge.NowValue;
                if (integerHP != target.NowHP)
                {
                    HpGauge.SetValue(target.NowHP, target.MaxHP, isAnimation);
                }
            }
            else
            {
                HpGauge.gameObject.SetActive(false);
            }
        }
        #endregion HPゲージ
        #region SPゲージ
        if (SpGauge != null)
        {
            if (target != null)
            {
                int integerSP = (int)SpGauge.NowValue;
                if (integerSP != target.NowSP)
                {
                    // The color is switched only together with a value change: one color at
                    // maximum SP, another otherwise.
                    SpGauge.SetValue(target.NowSP, target.MaxSP, isAnimation);
                    // ゲージの色を変更
                    SpGauge.SetSpriteColor((target.IsMaxSP) ? UnityUtility.MakeColor(247, 148, 29, 255) : UnityUtility.MakeColor(47, 111, 191, 255));
                }
            }
            else
            {
                SpGauge.gameObject.SetActive(false);
            }
        }
        #endregion SPゲージ
        #region アイテムインフォドローアー
        if (ItemInfoDrawerComp != null && partyData != null && statusLabelItemId != null)
        {
            // Regenerate takes priority, and StatusBoost is looked up only when no Regenerate item
            // exists. Zero means neither is active, which makes the handler hide the panel.
            ItemData boostItem = dungeonData.GetBoostItem(ItemType.Regenerate);
            if (!boostItem.IsExist)
            {
                boostItem = dungeonData.GetBoostItem(ItemType.StatusBoost);
            }
            statusLabelItemId.Value = (boostItem.IsExist ? boostItem.Id : 0u);
        }
        #endregion アイテムインフォドローアー
    }

    /// <summary>
    /// ステータスボタン
    /// </summary>
    public void StatusButtonClick()
    {

    }
}
