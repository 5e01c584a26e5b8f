/*
 * Confirms delivering or selling a quantity of one item and shows the points earned, the current
 * points and the points after delivery. The chosen quantity is kept in the item's own Count, so
 * the delegate receives the item with Count set to the amount chosen. Initialize starts the
 * quantity at 1, or at 0 when selectMax is not positive. Every change from the number input or the
 * all button goes through updateConfirmPanel, which redraws all labels and buttons. The amber
 * point type switches the wording to sale terms.
 */
using System;
using UnityEngine;
using System.Linq.Expressions;

/// <summary>
/// アイテム納品確認パネル
/// </summary>
public class ItemDeliveryConfirmPanel : AbstractPanel
{
    public delegate void DeliveryDelegate(ItemData item);

    public UILabel PointLabel;
    public UILabel NumLabel;
    public UILabel PointNameLabel;
    public UILabel NowPointTitleLabel;
    public UILabel NowPointLabel;
    public UILabel AfterPointTitleLabel;
    public UILabel AfterPointLabel;
    public UILabel WarningLabel;
// ReSharper disable InconsistentNaming
    public UIButton DeliveryButton;
    public GameObject NumButtonObject;
    public GameObject AllButtonObject;
// ReSharper restore InconsistentNaming

    ItemData item;
    /// <summary>
    /// Points the player holds now, shown as they are and used as the base of the after-delivery
    /// value.
    /// </summary>
    int now;
    /// <summary>
    /// Cap on the points this delivery can earn, where 0 means no cap is applied.
    /// </summary>
    int totalMax;
    /// <summary>
    /// Multiplier on the item's base point, so each unit is worth Point times magnitude.
    /// </summary>
    float magnitude;
    int selectMax;
    DeliveryDelegate deliveryDelegate;

    int selectNum
    {
        get { return item.Count; }
        set { item.Count = value; }
    }

    bool isAmber
    {
        get { return item.PointType == ItemPointType.Amber; }
    }

    float point
    {
        get { return item.Point * magnitude; }
    }

    bool isDelivery
    {
        // A selectMax of 0 or less means nothing can be delivered: the warning shows, the after
        // value reads "-", and the quantity buttons hide.
        get { return selectMax > 0; }
    }

    public void Initialize(ItemData item, float magnitude, int selectMax, int now, int totalMax, DeliveryDelegate deliveryDelegate)
    {
        this.initialize();

        // プロパティ
        this.item = item;
        this.magnitude = magnitude;
        this.selectMax = selectMax;
        this.selectNum = (selectMax <= 0) ? 0 : 1;
        this.now = now;
        this.totalMax = totalMax;
        this.deliveryDelegate = deliveryDelegate;

        // アイテム情報
        var itemDrawer = this.GetComponent<ItemInfoDrawer>();
        if (itemDrawer != null)
        {
            itemDrawer.Initialize(this.item);
        }

        // 納品パネル更新
        this.updateConfirmPanel();
    }

    void updateConfirmPanel()
    {
        // Example: Point 10 with magnitude 1.5 and 4 selected gives 15 per unit and 60 in total
        // before the cap.
        int point = this.point.MultipleFloat(this.selectNum).FloatToInt();
        if (this.totalMax != 0)
        {
            // With a cap set, the total is limited to the range 0 to totalMax, so the earned value
            // stays within the room left.
            point = 0.Range(this.totalMax, point);
        }

        // 枚数
        if (this.NumLabel != null)
        {
            this.NumLabel.text = this.selectNum.ToString();
        }
        // 獲得ポイント
        if (this.PointLabel != null)
        {
            this.PointLabel.text = string.Format("{0:#,0}", point);
        }
        // ポイント種類表示
        if (this.PointNameLabel != null)
        {
            this.PointNameLabel.text = (this.isAmber == true) ? SystemText.Price.GetText() : SystemText.JobP.GetText();
        }
        // 所持ポイント
        if (this.NowPointTitleLabel != null)
        {
            this.NowPointTitleLabel.text = (this.isAmber == true) ? SystemText.Amber.GetText() : SystemText.YearJobPoint.GetText();
        }
        if (this.NowPointLabel != null)
        {
            this.NowPointLabel.text = string.Format("{0:#,0}", this.now);
        }
        // 納品後ポイント
        if (this.AfterPointTitleLabel != null)
        {
            this.AfterPointTitleLabel.text = (this.isAmber == true) ? SystemText.BalanceAfterSale.GetText() : SystemText.PointAfterDelivery.GetText();
        }
        if (this.AfterPointLabel != null)
        {
            // The after-delivery value is limited to the range 0 to 99999, the same ceiling the
            // list panel uses.
            this.AfterPointLabel.text = (this.isDelivery == false) ? "-" : string.Format("{0:#,0}", (0.Range(99999, this.now + point)));
        }
        // 警告表示
        if (this.WarningLabel != null)
        {
            string warning = null;
            if (this.isDelivery == false)
            {
                warning = (this.isAmber == true) ? SystemText.WarningAmberOver.GetText() : SystemText.WarningJobPointOver.GetText();
            }
            this.WarningLabel.text = warning;
        }
        // 納品ボタン
        if (this.DeliveryButton != null)
        {
            var label = this.DeliveryButton.GetComponentInChildren<UILabel>();
            if (label != null)
            {
                label.text = (this.isAmber == true) ? SystemText.Sale.GetText() : SystemText.ButtonDelivery.GetText();
            }
            // Enabled only when delivery is possible and at least one unit is selected.
            this.DeliveryButton.isEnabled = (this.isDelivery == true && this.selectNum > 0);
        }
        // 枚数ボタン
        if (this.NumButtonObject != null)
        {
            this.NumButtonObject.SetActive(this.isDelivery);
        }
        // 全て納品ボタン
        if (this.AllButtonObject != null)
        {
            this.AllButtonObject.SetActive(this.isDelivery);
        }
    }

    public void NumButtonClick()
    {
        if (this.isDelivery)
        {
            playSE("se_ok");
            NumInputPanel.Mode mode = (this.isAmber == false) ? NumInputPanel.Mode.Delivery : NumInputPanel.Mode.Amber;
            // The number input receives the current, selected and maximum quantities plus the
            // per-unit point and the cap, and inputFinished receives the result.
            this.Root.AddNumInputPanel(mode, this.now, this.selectNum, this.selectMax, this.point, this.totalMax, this.inputFinished);
        }
    }

    void inputFinished(int num)
    {
        this.selectNum = num;
        this.updateConfirmPanel();
    }

    public void AllButtonClick()
    {
        if (this.isDelivery)
        {
            this.selectNum = this.selectMax;
            this.updateConfirmPanel();
            this.playSE("se_ok");
        }
    }

    public void DeliveryButtonClick()
    {
        if (this.isDelivery)
        {
            this.playSE("se_ok");
            if (this.deliveryDelegate != null)
            {
                this.deliveryDelegate(this.item);
                // Cleared after the call so the delegate runs at most once.
                this.deliveryDelegate = null;
            }
            this.Close();
        }
    }
}
