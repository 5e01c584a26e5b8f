/*
 * Lists the bag items that can be delivered for one point type, and opens one confirm panel at a
 * time for the clicked item. SelectCell works out how many units may be chosen from the points
 * still allowed below 99999, and passes that count with the current points to the confirm panel.
 * confirmDeliveryFinished forwards the delivered item to the caller's delegate and then closes the
 * list. Animals are paused while the list is open.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq.Expressions;

public class ItemDeliveryListPanel : ItemPageListPanel
{
    public delegate void DeliveryDelegate(ItemData item);

    public UILabel JobPointLocalLabel;
    public UILabel JobPointTotalLabel;

    GameObject confirmPanel;
    protected override int cellLimit { get { return 25; } }
    ItemPointType pointType;
    DeliveryDelegate deliveryDelegate;

    void Start()
    {
        this.playSE("se_winopen");
    }

    public void Initialize(ItemPointType pointType, DeliveryDelegate deliveryDelegate)
    {
        this.pointType = pointType;
        this.deliveryDelegate = deliveryDelegate;

        WorldData.PauseAllAnimals(WorldData.PauseMode.Item);

        // The job point labels and the common title parts are set only for the Delivery point
        // type.
        if (pointType == ItemPointType.Delivery)
        {
            // 今週のポイント
            var earned = this.playerData.JobPoint;
            if (this.JobPointLocalLabel != null)
            {
                this.JobPointLocalLabel.text = string.Format(SystemText.PointLocalFormat.GetText(), (earned == null) ? 0 : earned.Local);
            }
            if (this.JobPointTotalLabel != null)
            {
                this.JobPointTotalLabel.text = string.Format(SystemText.PointTotalFormat.GetText(), (earned == null) ? 0 : earned.Total);
            }

            this.addCommonParts(SystemText.TitleItemDelivery.GetText(), true, true);
        }

        this.setNoCellLabelText(SystemText.ItemListNoCell.GetText());
        this.initialize();
        this.createCellList();
    }

    protected override List<ItemData> getItemList()
    {
        // Items must be deliverable for the point type and match the type pull-down.
        return this.playerData.FindBagItemList(f => f.IsCanDelivery(this.pointType) && f.TestSortFlag(this.typePullDownValue));
    }

    public override void Close()
    {
        WorldData.ResumeAllAnimals(WorldData.PauseMode.Item);
        base.Close();
    }

    /// <summary>
    /// アイテムをクリック
    /// </summary>
    public override void SelectCell(ItemListCell selectCell)
    {
        this.selectCell = selectCell;

        // While a confirm panel is open, clicks on other cells only update selectCell.
        if (this.confirmPanel == null)
        {
            var item = selectCell.Item;
            float magnitude = this.playerData.JobPointMagnitude;

            // チェック&更新
            int selectMax;
            int local = this.playerData.JobPointLocal;
            // rest is the room left below 99999, so with 99000 local points it is 999.
            int rest = 0.Range(99999, 99999 - local);
            if (rest > 0)
            {
                selectMax = this.playerData.CountItem(item.Id);
                float point = item.Point * magnitude;
                int max = point.MultipleFloat(selectMax).FloatToInt();
                if (max > rest)
                {
                    // When delivering every unit would pass rest, the count becomes rest divided
                    // by the per-unit point, converted by FloatToInt, plus one. For example, rest
                    // 999 at 100 per unit gives 9.99 before conversion. The confirm panel then
                    // caps the shown total at rest.
                    selectMax = rest.DivisionFloat(point).FloatToInt() + 1;
                }
            }
            else
            {
                selectMax = 0;
            }

            // 納品確認パネル
            this.confirmPanel = this.Root.AddItemDeliveryConfirmPanel(item, magnitude, selectMax, local, rest, confirmDeliveryFinished);
        }
    }

    void confirmDeliveryFinished(ItemData item)
    {
        this.confirmPanel = null;	// confirmPanel == null のときに呼ばれるので null にしておく
        if (this.deliveryDelegate != null)
        {
            this.deliveryDelegate(item);
            this.deliveryDelegate = null;
        }

        this.Close();	// 閉じるボタンでも閉じることが出来るので、既に閉じてる可能性がある。
    }
}
