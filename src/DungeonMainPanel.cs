/*
 * Drives the main dungeon screen: it reads the dungeon controller through the root panel, turns
 * screen taps into walk, cancel and auto-explore actions, and keeps the status, boost and
 * shortcut-item displays in step with the bag and party. Initialize must run first; it calls the
 * base initialize, hides the menu and the fade overlay, and computes the three shortcut items. The
 * shortcut buttons and the heal item list hand the chosen item to useHealItem or useBoostItem. For
 * an existing item, these apply it through the controller and then call closeMenu, so the boost
 * drawers and shortcut icons are recomputed after each use. Damage numbers are spawned through the
 * root and stacked per target using the damageCells list.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;

//------------------------------------------------------------------------------
// DungeonMainPanelクラス.
//------------------------------------------------------------------------------
public class DungeonMainPanel : AbstractPanel
{
    #region 定数・・・

    #endregion

    #region 公開プロパティ・・・

    /// <summary>DungeonRootを返します.</summary>
    private DungeonRoot dungeonRoot { get { return (DungeonRoot)Root; } }
    /// <summary>所有者.</summary>
    private DungeonController controller { get { return this.dungeonRoot.Dungeon; } }
    /// <summary>プレイヤーを返します.</summary>
    private PartyManager.PartyData.PartyMember player { get { return this.controller.Player; } }
    /// <summary>ダンジョンのデータを返します.</summary>
    private DungeonData dungeonData { get { return this.controller.DungeonData; } }
    /// <summary>待機か.</summary>
    private bool isIdle { get { return (this.controller.CurrentState == DungeonController.States.Idle); } }

    #endregion

    #region 編集用フィールド・・・

    [SerializeField]
    public UIPanel MainPanel = null;
    [SerializeField]
    public UILabel TitleLabel = null;
    [SerializeField]
    public SliderGauge StepGauge = null;
    [SerializeField]
    public UISprite TapIcon = null;
    /// <summary>
    /// Three slots, matching the fixed three-member loop in InitializeStatusDrawer; a slot with no
    /// party member is hidden there.
    /// </summary>
    [SerializeField]
    public DungeonStatusDrawer[] StatusDrawer = new DungeonStatusDrawer[3];
    [SerializeField]
    public UIGrid BoostDrawerGrid = null;
    /// <summary>
    /// One drawer per BoostType value, so the array length follows the enum; UpdateBoostDrawers
    /// walks every entry.
    /// </summary>
    [SerializeField]
    public DungeonBoostDrawer[] BoostDrawers = new DungeonBoostDrawer[EnumUtility.Length<DungeonBoostDrawer.BoostType>()];
    [SerializeField]
    public UIPanel MenuPanel = null;
    [SerializeField]
    public MicroAlertPanel MicroAlertPanel = null;
    [SerializeField]
    public FadePanel FadePanel = null;
    /// <summary>
    /// The three shortcut item slots are filled by updateShortcutItemInfo and read back through
    /// their Item property by the Use...ButtonClick handlers.
    /// </summary>
    [SerializeField]
    public ItemInfoDrawer HealSingleItemInfo = null;
    [SerializeField]
    public ItemInfoDrawer HealAllItemInfo = null;
    [SerializeField]
    public ItemInfoDrawer TrapAvoidItemInfo = null;
    /// <summary>
    /// Parent transform handed to the root when spawning damage cells in AddDamageCell.
    /// </summary>
    [SerializeField]
    public Transform DamageCellsParent = null;
    /// <summary>
    /// Container for the auto-explore UI, shown or hidden from GameSystem.Instance.IsAutoExplore
    /// during Initialize; showing or hiding it also rechecks the inner button.
    /// </summary>
    [SerializeField][Header("オートロック")]
    public GameObject AutoExploreObject = null;
    /// <summary>
    /// Visible only once the FirstDungeon_1 achievement is completed; see updateAutoExploreButton.
    /// </summary>
    [SerializeField]
    public GameObject AutoExploreButton = null;

    #endregion

    #region 公開メソッド・・・
    /// <summary>
    /// 初期化.
    /// </summary>
    public void Initialize()
    {
        // Base setup runs first, before any child UI here is touched.
        this.initialize();

        this.MenuPanel.gameObject.SetActive(false);

        // The fade overlay is set to black and hidden until StartFadeOut or StartFadeIn activates
        // it.
        this.initializeFadePanel();

        // Shortcut slots are computed here, and again whenever the tap icon is enabled or
        // closeMenu runs.
        this.updateShortcutItemInfo();

        if (GameSystem.Instance.IsAutoExplore)
        {
            ShowAutoExploreObject();
        }
        else
        {
            HideAutoExploreObject();
        }

    }

    /// <summary>
    /// Empty override, so whatever the base addMaskCollider would do is skipped for this panel.
    /// </summary>
    protected override void addMaskCollider()
    {
    }

    /// <summary>
    /// スクリーンボタンのクリック.
    /// </summary>
    public void ScreenButtonClick()
    {
        // Taps do nothing while party members are loading or a guide view or alert is showing.
        if (controller.isLoadingPartyMembers || WorldData.IsGuideView || WorldData.IsAlert) return;

        // Idle starts a walk with a step sound; Walking stops auto-explore and cancels the walk;
        // Trap, Heal and Treasure only stop auto-explore; any other state ignores the tap.
        switch (this.controller.CurrentState)
        {
            case DungeonController.States.Idle:
                this.controller.ChangeState(DungeonController.States.Walking);
                playSE("se_step");
                break;
            case DungeonController.States.Walking:
                this.controller.EndAutoExplore();
                this.controller.CancelWalk();
                break;
            case DungeonController.States.Trap:
            case DungeonController.States.Heal:
            case DungeonController.States.Treasure:
                this.controller.EndAutoExplore();
                break;
        }

    }
    /// <summary>
    /// タイトルテキストの設定.
    /// </summary>
    /// <param name="text"></param>
    public void SetTitleLabelText(string text)
    {
        if (this.TitleLabel != null) this.TitleLabel.text = text;
    }
    /// <summary>
    /// キャンプシーン用のメインパネル表示.
    /// </summary>
    public void ShowMainPanel()
    {
        if (this.MainPanel != null) this.MainPanel.gameObject.SetActive(true);
    }
    /// <summary>
    /// キャンプシーン用のメインパネル非表示.
    /// </summary>
    public void HideMainPanel()
    {
        if (this.MainPanel != null) this.MainPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// タップアイコンの表示設定.
    /// </summary>
    /// <param name="enabled"></param>
    public void TapIconEnabled(bool enabled)
    {
        // Showing the tap icon also recomputes the shortcut items, so they match the current bag
        // and party HP.
        this.TapIcon.enabled = enabled;
        if (enabled) this.updateShortcutItemInfo();
    }
    /// <summary>
    /// ステータスドロワーの初期化.
    /// </summary>
    public void InitializeStatusDrawer()
    {
        // Assumes PartyMembers holds at least three entries; a null entry hides its drawer instead
        // of initializing it.
        for (int ii = 0; 3 > ii; ii++)
        {
            var member = this.controller.PartyMembers[ii];
            if (member != null)
            {
                this.StatusDrawer[ii].Initialize(member);
            }
            else
            {
                this.StatusDrawer[ii].gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// 設定ボタンのクリック.
    /// </summary>
    public void ConfigButtonClick()
    {
        // Config and menu buttons respond only while the controller is Idle.
        if (isIdle)
        {
            playSE("se_ok");
            this.Root.AddDungeonConfigPanel();
        }
    }
    /// <summary>
    /// メニューボタンのクリック.
    /// </summary>
    public void MenuButtonClick()
    {
        if (isIdle)
        {
            playSE("se_ok");
            this.MenuPanel.gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// ブーストドロワーの更新.
    /// </summary>
    public void UpdateBoostDrawers()
    {
        // Drawers are initialized lazily on their first update and shown according to IsActive;
        // only shown drawers are refreshed.
        foreach(var drawer in this.BoostDrawers)
        {
            if (!drawer.IsInitialize) drawer.Initialize();
            drawer.gameObject.SetActive(drawer.IsActive);
            if (drawer.gameObject.activeSelf) drawer.Reflesh();
        }

        // Reposition lays the grid out again after the visibility changes above.
        this.BoostDrawerGrid.Reposition();
    }
    /// <summary>
    /// メニューを閉じるボタンのクリック.
    /// </summary>
    public void MenuCloseButtonClick()
    {
        playSE("se_cancel");
        this.closeMenu();
    }
    /// <summary>
    /// Shared exit path after closing the menu and after item use: hides the menu, then recomputes
    /// the boost drawers and shortcut slots so they match the bag after any item was consumed.
    /// </summary>
    private void closeMenu()
    {
        this.MenuPanel.gameObject.SetActive(false);
        this.UpdateBoostDrawers();
        this.updateShortcutItemInfo();
    }
    /// <summary>
    /// 回復アイテムを使用するボタンのクリック.
    /// </summary>
    public void HealItemButtonClick()
    {
        playSE("se_ok");
        
        // Lists bag items that are traps or Regenerate items; the selected item comes back through
        // useHealItem.
        this.dungeonRoot.AddItemSelectListPanel(FilterChangeMode.Item,
                                                (f => f.IsTrap || f.Type == ItemType.Regenerate), this.useHealItem,
                                                true, SystemText.DungeonHealItem.GetText(), null);
    }
    // アイテムを使用.
    private void useHealItem(ItemData item)
    {
        // A non-existent item does nothing, and the menu is left as it is.
        if (item.IsExist)
        {
            // ブーストアイテムだったら
            if (item.Type == ItemType.Regenerate)
            {
                // Regenerate items take the boost path instead of the trap path.
                this.useBoostItem(item);
                return;
            }
            // トラップ回復処理.
            var trap = Master.GetTrapRecord((uint)item.EffectValue);
            if (trap != null)
            {
                // Applies the trap record through the controller, then removes one of that item
                // from the bag.
                controller.Trap(trap);
                playerData.AddItem(item.Id, -1, false);
            }
            
            this.closeMenu();
        }
    }
    // ブーストアイテムを使用.
    private void useBoostItem(ItemData item)
    {
        if (item.IsExist)
        {
            // The sound plays only when the controller reports success; the menu closes either
            // way.
            if (controller.UseBoostItem(item.Id))
            {
                playSE("se_weaponmake");
            }
            this.closeMenu();
        }
    }
    /// <summary>
    /// ブーストアイテムを使用するボタンのクリック.
    /// </summary>
    public void BoostItemButtonClick()
    {
        playSE("se_ok");

        this.dungeonRoot.AddDungeonBoostItemListPanel();
    }
    /// <summary>
    /// マイクロアラートの表示.
    /// </summary>
    /// <param name="message"></param>
    public void ShowMicroAlert(string message)
    {
        if (this.MicroAlertPanel != null)
        {
            this.MicroAlertPanel.Show(message);
        }
    }

    /// <summary>
    /// Called once from Initialize; does nothing without a FadePanel.
    /// </summary>
    private void initializeFadePanel()
    {
        if(this.FadePanel != null)
        {
            this.FadePanel.Initialize(Color.black);
            this.FadePanel.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// フェードアウト開始.
    /// </summary>
    public void StartFadeOut(FadeFinishDelegate fadeFinishDelegate = null)
    {
        // Activates the overlay before starting the fade, and EndFade hides it again. Without a
        // FadePanel, the call does nothing and the delegate is never passed on.
        if (this.FadePanel != null)
        {
            this.FadePanel.gameObject.SetActive(true);
            this.FadePanel.FadeIn(fadeFinishDelegate, 1f);
        }
    }
    /// <summary>
    /// フェードイン開始.
    /// </summary>
    public void StartFadeIn(FadeFinishDelegate fadeFinishDelegate = null)
    {
        if (this.FadePanel != null)
        {
            this.FadePanel.gameObject.SetActive(true);
            this.FadePanel.FadeOut(fadeFinishDelegate, 1f);
        }
    }

    /// <summary>
    /// フェード終了.
    /// </summary>
    public void EndFade()
    {
        if (this.FadePanel != null)
        {
            this.FadePanel.gameObject.SetActive(false);
        }
    }
    // ショートカットアイテム表示の更新.
    private void updateShortcutItemInfo()
    {
        // １人回復アイテム.
        if (this.HealSingleItemInfo != null)
        {
            ItemData item = ItemData.None;
            var target = this.player;
            // No single-heal shortcut is offered when there is no player or the player's HP is
            // full.
            if (target != null && !target.IsMaxHP)
            {
                // 回復アイテムを検出し、一つを採用する.
                List<ItemData> items = playerData.FindBagItemList((ItemData f) => f.IsAddHP(TrapRange.PC));
                // Candidates are bag items that add HP to a single target (TrapRange.PC).
                if (items != null && items.Count > 0)
                {
                    // Sorts ascending by the value target.Trap returns for each item's trap record
                    // with true, so items[0] is the item with the lowest value for the player.
                    items.Sort((ItemData x, ItemData y) =>
                        {
                            return (target.Trap(Master.GetTrapRecord((uint)x.EffectValue), true) -
                                    target.Trap(Master.GetTrapRecord((uint)y.EffectValue), true));
                        });
                    item = items[0];
                }
            }

            // アイテムアイコンを更新.
            this.HealSingleItemInfo.gameObject.SetActive(item.IsExist);
            if (item.IsExist) this.HealSingleItemInfo.Initialize(item);
        }
        // 全体回復アイテム.
        if (this.HealAllItemInfo != null)
        {
            ItemData item = ItemData.None;
            PartyManager.PartyData.PartyMember target = null;
            // Picks the active, not-full party member with the lowest NowHPPersent; on ties the
            // earlier member stays. Example: members at 80 and 40 make the 40 one the target.
            for (int ii = 0; ii < this.controller.PartyMembers.Length; ii++)
            {
                var man = this.controller.PartyMembers[ii];
                if (man != null && man.IsActive && !man.IsMaxHP)
                {
                    if(target == null || target.NowHPPersent > man.NowHPPersent) target = man;
                }
            }

            if (target != null)
            {
                // 最弱者用に全体回復アイテムを検出し、一つを採用する.
                List<ItemData> items = playerData.FindBagItemList((ItemData f) => f.IsAddHP(TrapRange.All));
                // All-party heal items are ranked against that weakest member with the same
                // ascending Trap sort; no target means no all-heal shortcut.
                if (items != null && items.Count > 0)
                {
                    items.Sort((ItemData x, ItemData y) =>
                        {
                            return (target.Trap(Master.GetTrapRecord((uint)x.EffectValue), true) -
                                    target.Trap(Master.GetTrapRecord((uint)y.EffectValue), true));
                        });
                    item = items[0];
                }
            }
            // アイテムアイコンを更新.
            this.HealAllItemInfo.gameObject.SetActive(item.IsExist);
            if (item.IsExist) this.HealAllItemInfo.Initialize(item);
        }
        // トラップ無効化アイテム.
        if (this.TrapAvoidItemInfo != null)
        {
            ItemData item = ItemData.None;
            // No trap-avoid shortcut is offered while the dungeon data already reports trap
            // avoidance.
            if (!this.dungeonData.IsTrapAvoid)
            {
                List<ItemData> items = playerData.FindBagItemList((ItemData f) => f.Type == ItemType.TrapAvoid);
                if (items != null && items.Count > 0)
                {
                    // 効果が少ない順にソートし、一つを採用する.
                    items.Sort((ItemData x, ItemData y) =>
                    {
                        // An EffectValue of -1 is treated as int.MaxValue, so it sorts last.
                        // Example: values 5, -1 and 3 order as 3, 5, -1, and the item with 3 is
                        // picked.
                        int xx = (int)x.EffectValue; if (xx == -1) xx = int.MaxValue;
                        int yy = (int)y.EffectValue; if (yy == -1) yy = int.MaxValue;

                        return xx - yy;
                    });
                    item = items[0];
                }
            }
            // アイテムアイコンを更新.
            this.TrapAvoidItemInfo.gameObject.SetActive(item.IsExist);
            if (item.IsExist) this.TrapAvoidItemInfo.Initialize(item);
        }
    }
    /// <summary>
    /// １人回復アイテム使用ボタンのクリック.
    /// </summary>
    public void UseHealSingleItemButtonClick()
    {
        // Only usable while Idle. Items flagged IsCharges go through a confirm panel that calls
        // useHealItem; other items are used at once.
        if (this.isIdle && this.HealSingleItemInfo != null)
        {
            var item = this.HealSingleItemInfo.Item;
            if (item.IsExist)
            {
                if (item.IsCharges)
                {
                    Root.AddItemUseConfirmPanel(item, this.useHealItem,
                                                item.UseConfirmText, item.UseButtonText);
                }
                else
                {
                    this.useHealItem(item);
                }
                playSE("se_ok");
            }
        }
    }
    /// <summary>
    /// 全体回復アイテム使用ボタンのクリック.
    /// </summary>
    public void UseHealAllItemButtonClick()
    {
        if (this.isIdle && this.HealAllItemInfo != null)
        {
            var item = this.HealAllItemInfo.Item;
            if (item.IsExist)
            {
                if (item.IsCharges)
                {
                    Root.AddItemUseConfirmPanel(item, this.useHealItem,
                                                item.UseConfirmText, item.UseButtonText);
                }
                else
                {
                    this.useHealItem(item);
                }
                playSE("se_ok");
            }
        }
    }
    /// <summary>
    /// トラップ無効化アイテム使用ボタンのクリック.
    /// </summary>
    public void UseTrapAvoidItemButtonClick()
    {
        if (this.isIdle && this.TrapAvoidItemInfo != null)
        {
            var item = this.TrapAvoidItemInfo.Item;
            if (item.IsExist)
            {
                // Trap-avoid items always go through the confirm panel, and confirming routes them
                // through useBoostItem.
                this.Root.AddItemUseConfirmPanel(item, this.useBoostItem,
                                                 item.UseConfirmText, item.UseButtonText);
                playSE("se_ok");
            }
        }
    }
    // 効果が同じオブジェクトに重複しないようにオフセットが加算されるダメージセルを加算する.
    public void AddDamageCell(Transform target, int value, AtlasImage missImage, float delay)
    {
        // A null target adds nothing. Entries destroyed by Unity compare equal to null and are
        // pruned before counting.
        if(target != null)
        {
            // 無効なものを破棄.
            this.damageCells.RemoveAll(f => f == null);
            // 同一オブジェクトに表示中のダメージセルがいくつあるかを求める.
            int offset = 0;
            // offset counts the cells on this same target that are still in their beginning phase.
            foreach(GameObject o in this.damageCells)
            {
                var cell = o.GetComponent<DamageCell>();
                if (cell != null && cell.Target == target && cell.IsBeginning) ++offset;
            }

            GameObject gobj = this.Root.AddDamageCell(target, value, this.DamageCellsParent, AtlasImage.None, missImage, delay, AtlasImage.None);
            if(gobj != null)
            {
                // ミスアイコンの高さ補正.
                float height = missImage.GetHeight();
                // The stacking step is the miss image height, with a minimum of 70. Example: with
                // two cells already on the target and a 40-high image, the height becomes 70 and
                // CorrectY is 140.
                if (height < 70f) height = 70f;

                // Expects a DamageCell on the spawned object; the new cell is tracked so later
                // calls stack above it.
                gobj.GetComponent<DamageCell>().CorrectY = (offset * height);
                this.damageCells.Add(gobj);
            }
        }
    }

    public void AutoExploreButtonClick()
    {
        // Premium players toggle auto-explore in any state, and turning it off also cancels the
        // walk. Non-premium players get the premium panel, but only while Idle; otherwise the
        // click does nothing.
        if (PremiumData.IsPremium)
        {
            // プレミアムであれば設定値変更.
            if (!GameSystem.Instance.IsAutoExplore)
            {
                controller.StartAutoExplore();
            }
            else
            {
                controller.EndAutoExplore();
                controller.CancelWalk();
            }

            playSE("se_ok");
        }
        else if (this.isIdle)
        {
            // 非プレミアムかつ待機中であればプレミアム誘導.
            Root.AddPremiumPanel(PremiumPanel.Mode.Induction, this.premiumPanelClosed);
            playSE("se_ok");
        }
    }

    /// <summary>
    /// Close callback handed to the premium panel; it does nothing.
    /// </summary>
    private void premiumPanelClosed()
    {
    }

    private void updateAutoExploreButton()
    {
        if (this.AutoExploreButton == null) return;
        bool display = false;
        // The button appears only after the FirstDungeon_1 achievement is completed; otherwise it
        // is hidden.
        if (WorldData.Achievement.IsCompleted(AchievementData.Kind.FirstDungeon_1))
        {
            display = true;
        }

        this.AutoExploreButton.SetActive(display);
    }

    /// <summary>
    /// Both Show and Hide do nothing without an AutoExploreObject; otherwise they also recheck the
    /// button's visibility.
    /// </summary>
    public void ShowAutoExploreObject()
    {
        if(AutoExploreObject != null)
        {
            AutoExploreObject.SetActive(true);
            this.updateAutoExploreButton();
        }
    }
    public void HideAutoExploreObject()
    {
        if(AutoExploreObject != null)
        {
            AutoExploreObject.SetActive(false);
            this.updateAutoExploreButton();
        }
    }

    #endregion

    #region フィールド・・・

    /// <summary>
    /// Damage cells spawned by AddDamageCell, used to count how many are stacked on the same
    /// target.
    /// </summary>
    private List<GameObject> damageCells = new List<GameObject>();

    #endregion
}
