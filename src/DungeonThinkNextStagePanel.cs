/*
 * Base panel for deciding which party members stay in the dungeon, shared by subclasses such as
 * the stage-clear panel. initialize switches visuals between the continuing and finished states
 * and fills the cells for party slots 1 to 3. Keeping members costs one of item 4022 each, checked
 * against the player's stock. A subclass button leads to showKeepItemUseAlert, whose Yes handler
 * spends the items, updates each kept member's retire rate and calls changeNextStage. Whenever an
 * alert or the shop covers the panel, the cells' model drawers are disabled and the return paths
 * enable them again.
 */
using UnityEngine;

/// <summary>
/// ダンジョン残留者選択パネル
/// </summary>
public class DungeonThinkNextStagePanel : AbstractPanel
{
    // ダンジョン継続中の各モデルを可視化するオブジェクト
    public GameObject[] NextStageObjects = null;
    // ダンジョン終了時の各モデルを可視化するオブジェクト
    public GameObject[] FinishObjects = null;
    // 保存するアイテム名
    public UILabel KeepItemDescriptionLabel = null;
    // 保存するアイテム数（用途）
    public UILabel KeepItemCountLabel = null;
    // メンバーセル
    public DungeonThinkNextStageCell[] MemberCells = new DungeonThinkNextStageCell[4];

    /// <summary>
    /// メンバーセル取得
    /// </summary>
    private DungeonThinkNextStageCell getMemberCell(int offset)
    {
        // A null array or an out-of-range offset returns null, so callers only need a null check.
        if (MemberCells != null && MemberCells.Length > offset && offset >= 0)
        {
            return MemberCells[offset];
        }
        return null;
    }

    /// <summary>
    /// 保護中のメンバーがいるか
    /// </summary>
    public bool IsKeepMember { get { return KeepCount > 0; } }
    /// <summary>
    /// 保護中のメンバー数
    /// </summary>
    public int KeepCount
    {
        get
        {
            int count = 0;
            // Counting starts at slot 1. Slot 0 is never counted or initialized here, so only the
            // other three members can be kept.
            for (int i = 1; i < 4; i++)
            {
                DungeonThinkNextStageCell cell = getMemberCell(i);
                if (cell != null && cell.IsKeep) count++;
            }
            return count;
        }
    }

    /// <summary>
    /// 保存に必要なアイテム名
    /// </summary>
    private string keepItemName
    {
        get
        {
            // The same item id is used for the name, the owned count, the spend and the alert;
            // changing it means changing each of those uses.
            MasterItem mi = Master.GetItemRecord(4022u);
            return mi != null ? mi.Name : null;
        }
    }

    /// <summary>
    /// 保存に必要なアイテム所持数
    /// </summary>
    private int keepItemHaveCount { get { return playerData.CountItem(4022u); } }

    /// <summary>
    /// 保存に必要なアイテムを所持しているか
    /// </summary>
    private bool isHaveKeepItem { get { return keepItemHaveCount >= KeepCount; } }

    /// <summary>
    /// モデルドローワーのアクティブ切替
    /// </summary>
    /// <param name="enabled">アクティブ</param>
    protected void setModelDrawerEnabled(bool enabled)
    {
        // Every array entry is touched here, including slot 0.
        foreach (DungeonThinkNextStageCell cell in MemberCells)
        {
            if (cell != null && cell.ModelDrawer != null)
            {
                cell.ModelDrawer.enabled = enabled;
            }
        }
    }

    /// <summary>
    /// コントローラ
    /// </summary>
    protected DungeonController controller { get { return DungeonController.Instance; } }

    /// <summary>
    /// パーティデータ
    /// </summary>
    protected DungeonData dungeonData { get { return controller.DungeonData; } }

    /// <summary>
    /// ルート
    /// </summary>
    protected DungeonRoot dungeonRoot { get { return (DungeonRoot)Root; } }

    /// <summary>
    /// ダンジョン終了したか
    /// </summary>
    protected bool isFinish { get { return controller.IsFinish; } }

    /// <summary>
    /// クリアポイント
    /// </summary>
    protected int clearPoint
    {
        get
        {
            // Clear points are reported only during the holding period; otherwise the value is
            // zero.
            if (dungeonData.IsHoldingPeriod)
            {
                return dungeonData.ClearPointTotal;
            }
            return 0;
        }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    protected override void initialize()
    {
        base.initialize();

        // 表示系初期化
        foreach (GameObject o in NextStageObjects) {
            // The continuing-dungeon objects and the finish objects get opposite states, so the
            // two sets are never shown together.
            if (o != null) o.SetActive(!isFinish);
        }
        foreach (GameObject o in FinishObjects) {
            if (o != null) o.SetActive(isFinish);
        }

        for (int i = 1; i < 4; i++)
        {
            DungeonThinkNextStageCell cell = getMemberCell(i);
            if (cell != null)
            {
                // Member index i matches the cell slot, so slot 1 shows controller member 1, and
                // so on.
                PartyManager.PartyData.PartyMember member = controller.GetMember(i);
                // Missing or inactive members hide their cell instead of leaving it empty.
                if (member != null && member.IsActive)
                {
                    // 退却率
                    member.UpdateRetireRate(false);

                    // The retire rate is refreshed with false before the cell reads its message.
                    // Kept members get a second update with true when the keep items are spent.
                    cell.Initialize(member);
                }
                else
                {
                    cell.gameObject.SetActive(false);
                }
            }
        }

        // 保存に必要なアイテム名
        if (KeepItemDescriptionLabel != null)
        {
            KeepItemDescriptionLabel.text = string.Format(SystemTextExt.GetText(SystemText.DungeonKeepItemDescription), keepItemName);
        }
        updateKeepItemhaveCountLabel();
    }

    /// <summary>
    /// 保存に必要なアイテム所持数更新
    /// </summary>
    protected void updateKeepItemhaveCountLabel()
    {
        // 保存に必要なアイテム所持数
        if (KeepItemCountLabel != null)
        {
            // Also called on return from the shop, so the label reflects purchases.
            KeepItemCountLabel.text = string.Format(SystemTextExt.GetText(SystemText.HaveNumFormat), keepItemHaveCount);
        }
    }

    /// <summary>
    /// 閉じるボタンの動作
    /// </summary>
    public override void CloseButtonClick()
    {
        // The result experience panel is added before the base handler closes this panel.
        dungeonRoot.AddResultExpPanel();
        base.CloseButtonClick();
    }

    /// <summary>
    /// 保存使用アラート
    /// </summary>
    protected void showKeepItemUseAlert()
    {
        MasterItem mi = Master.GetItemRecord(4022u);
        if (mi != null)
        {
            string text;
            // Compares the owned count with KeepCount. Keeping 2 with 3 owned asks for
            // confirmation; with 1 owned, the alert offers the shop instead.
            if (isHaveKeepItem)
            {
                text = string.Format(SystemTextExt.GetText(SystemText.DungeonKeepItemUseConfirm), mi.Name, KeepCount, keepItemHaveCount);
                // Button handlers are given by method name on this gameObject, so renaming
                // alertOKButtonClick, itemUseYesButtonClick or goShopButtonClick breaks these
                // alerts.
                Root.AddAlertPanel(AbstractRoot.AlertType.Normal,
                    text,
                    new AlertPanel.ButtonParam[]{
                        new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.No), gameObject, "alertOKButtonClick", true, AtlasImage.button_foot_green),
                        new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.Yes), gameObject, "itemUseYesButtonClick", true, AtlasImage.button_foot_green)
                    },
                    null, true);
            }
            else
            {
                text = string.Format(SystemTextExt.GetText(SystemText.DungeonKeepItemNotHave), mi.Name, KeepCount, keepItemHaveCount);
                Root.AddAlertPanel(AbstractRoot.AlertType.Normal,
                    text,
                    new AlertPanel.ButtonParam[]{
                        new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.No), gameObject, "alertOKButtonClick", true, AtlasImage.button_foot_green),
                        new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.Shop), gameObject, "goShopButtonClick", true, AtlasImage.button_foot_red)
                    },
                    null, true);
            }
            // No and a failed Yes enable the drawers again, and the shop path does so through
            // shopClosed.
            setModelDrawerEnabled(false);
        }
    }

    /// <summary>
    /// OK
    /// </summary>
    protected override void alertOKButtonClick()
    {
        base.alertOKButtonClick();
        setModelDrawerEnabled(true);
    }

    /// <summary>
    /// 使用ボタン
    /// </summary>
    private void itemUseYesButtonClick()
    {
        playSE("se_ok");
        // Ownership is checked again when Yes is pressed, not only when the alert was built.
        if (isHaveKeepItem)
        {
            // The negative amount removes KeepCount items; for example, keeping 2 with 3 owned
            // leaves 1.
            playerData.AddItem(4022u, -KeepCount, false);
            for (int i = 1; i < 4; i++)
            {
                DungeonThinkNextStageCell cell = getMemberCell(i);
                if (cell != null && cell.IsKeep)
                {
                    // Only kept cells get the update with true.
                    cell.PartyMember.UpdateRetireRate(true);
                }
            }
            changeNextStage();
        }
        else
        {
            // Without enough items, the panel returns to its normal state and the stage does not
            // change.
            setModelDrawerEnabled(true);
        }
    }

    /// <summary>
    /// ショップボタン
    /// </summary>
    private void goShopButtonClick()
    {
        playSE("se_ok");

        // shopClosed runs on return and restores the drawers and the owned-count label.
        Root.AddShopPanel(110u, shopClosed);
    }

    /// <summary>
    /// ショップから戻ってきたら
    /// </summary>
    private void shopClosed()
    {
        setModelDrawerEnabled(true);
        updateKeepItemhaveCountLabel();
    }

    /// <summary>
    /// 次のダンジョンに進める
    /// </summary>
    protected virtual void changeNextStage()
    {
        // The controller advances the stage before this panel closes.
        controller.ChangeNextStage();

        Close();
    }

    /// <summary>
    /// 探索できない場合のアラート
    /// </summary>
    protected bool showCannotExploreAlert()
    {
        // A non-null message means the current area cannot be explored. Callers stop when this
        // returns true.
        string errorMsg = AreaData.CheckDungeonLicense(controller.CurrentArea, playerData);
        if (errorMsg != null)
        {
            // The OK button is routed by name to cannotExploreOk.
            Root.AddAlertPanel(AbstractRoot.AlertType.Normal, errorMsg, new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.OK), gameObject, "cannotExploreOk", true, AtlasImage.button_foot_green), SystemTextExt.GetText(SystemText.DungeonCannotExplore), true);
            setModelDrawerEnabled(false);
            return true;
        }
        return false;
    }

    /// <summary>
    /// 探索できないからOKを押した後
    /// </summary>
    protected void cannotExploreOk()
    {
        // 行動中ならやめる
        HumanData hd = WorldData.PlayerData;
        // An automatic action in progress is cancelled before the alert is dismissed. Manual play
        // is left as it is.
        if (hd != null && !hd.IsManual)
        {
            hd.ResetAction();
        }
        alertOKButtonClick();
    }

    /// <summary>
    /// 次フロア探索ルーレットの結果を表示
    /// </summary>
    protected void showNextStageLotteryResult()
    {
        MasterDungeonLottery record = controller.NextStageLotteryResult;
        // Nothing is shown when there is no lottery record or its message is empty, and the
        // drawers stay enabled.
        if (record != null && !string.IsNullOrEmpty(record.Message))
        {
            Root.AddAlertPanel(AbstractRoot.AlertType.Normal,
                record.Message,
                new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.OK), gameObject, "lotteryResultOKButtonClick", true, AtlasImage.button_foot_green),
                null, true);
            setModelDrawerEnabled(false);
        }
    }

    /// <summary>
    /// 次フロア探索ルーレットの結果を表示から戻ってきた
    /// </summary>
    protected void lotteryResultOKButtonClick()
    {
        playSE("se_ok");

        setModelDrawerEnabled(true);
    }

    /// <summary>
    /// プレミア期間が始まるのに、すでにプレミア期間外に出ているか？
    /// </summary>
    /// <returns></returns>
    protected bool checkPremiumOut()
    {
        // プレミアム開始直後の強制アラートへの導線
        HumanData hd = WorldData.PlayerData;
        // The shop opens only if all of these hold. The player can enter dungeons and has no
        // premium status. The current area is a premium area whose dungeon record is active. It is
        // not midnight. The license test passes.
        if (hd != null && hd.IsCanDungeon)
        {
            if (!PremiumData.IsPremium && AreaData.IsPremiumArea(hd.NowArea))
            {
                MasterDungeon md = Master.GetDungeonRecord(hd.NowArea);
                if (md != null && md.IsActiveDate)
                {
                    if (!WorldData.SaveData.Today.IsMidNight)
                    {
                        if (AreaData.TestDungeonLicense(hd, hd.NowArea, false, true))
                        {
                            playSE("se_ok");
                            // Returning true tells the caller to stop. On return from the shop,
                            // shopClosed enables the drawers and refreshes the keep item count.
                            Root.AddShopPanel(101u, shopClosed);
                            return true;
                        }
                    }
                }
            }
        }
        return false;
    }
}
