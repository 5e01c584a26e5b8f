/*
 * Lists either the friends (tab 1) or the family (tab 2) of one HumanData as FriendListCell rows,
 * and keeps animals paused in Menu mode until Close. Friend entries with live data get an
 * AnimalData row. Entries without data fall back to a profile looked up by id, and are skipped if
 * none is found. For the player, a row's go button leads through GoMeetConfirm to a confirmation
 * panel whose callback starts auto-move to the held target, uses up one item on success and closes
 * all panels. A count label shows friends against the limit, plus a shop button and hint while
 * another slot item can be bought.
 */
using System.Collections.Generic;
using UnityEngine;

//============================================================
/// <summary>
/// フレンドリストパネル.
/// </summary>
//============================================================
public class FriendListPanel : AbstractListPanel
{
    //============================================================
    /// <summary>
    /// データ取得.
    /// </summary>
    //============================================================
    public HumanData Data {
        get { return humanData; }
    }

    //============================================================
    /// <summary>
    /// ショップボタン.
    /// </summary>
    //============================================================
    public UIButton     ShopButton;

    //============================================================
    /// <summary>
    /// フレンド最大数ラベル.
    /// </summary>
    //============================================================
    public UILabel      FriendCountLabel;

    HumanData               humanData = null;
    List<HumanData>         listFamily = null;
    MasterItem              friendListSlotItem;
    /// <summary>
    /// Holds the chosen target between GoMeetConfirm and the confirmation callback.
    /// </summary>
    AnimalData              goMeetTarget = null;

    /// <summary>
    /// Zero means no tab is selected yet, so the first changeTab(1) always takes effect.
    /// </summary>
    int                     currentTab = 0;

    //----------------------------------------------------------------
    /// <summary>
    /// 初期化.
    /// </summary>
    /// <param name="humanData">ターゲットキャラクター</param>
    /// <param name="closeDelegate">閉じたときに呼び出すデリゲート.</param>
    //----------------------------------------------------------------
    public void Initialize(HumanData humanData, CloseDelegate closeDelegate = null) {
        WorldData.PauseAllAnimals(WorldData.PauseMode.Menu);

        this.humanData = humanData;
        this.closeDelegate = closeDelegate;

        // May be null, in which case the shop button and the add-limit hint are not shown.
        friendListSlotItem = Master.GetItemRecord(4021);

        listFamily = humanData.ListFamily;

        addCommonParts(SystemText.TitleFriendList.GetText(), true, true);
        setNoCellLabelText(SystemText.FriendListNoCell.GetText());
        initialize();
        // No refresh is requested here because createCellList is called directly on the next
        // lines. changeTab still plays the tab sound.
        changeTab(1, false);
        createCellList();
        updateFriendCountLabel();
    }

    //----------------------------------------------------------------
    /// <summary>
    /// セルを作成.
    /// </summary>
    //----------------------------------------------------------------
    protected override void createCellList() {
        // A tab value other than 1 or 2 builds no rows and only updates the empty-list label.
        if( currentTab == 1 )
        {
        if (humanData.ListFriends != null) {
            foreach (FriendInfo data in humanData.ListFriends) {
                // Entries whose IsExist is false are skipped entirely.
                if (data.IsExist) {
                    if (data.Data != null)
                    {
                        createCell(data.Data);
                    }
                    else
                    {
                        ProfileData p = WorldData.FindProfile(data.Who);

                        if( p != null )
                        {
                            createCell(p);
                        }
                    }
                }
            }
        }
        }
        else if( currentTab == 2 )
        {
            if (listFamily != null) {
                foreach (HumanData data in listFamily) {
                    createCell(data);
                }
            }
        }
        // Runs after the rows are built, so the empty-list label reflects the tab just filled.
        updateNoCellLabel();
    }

    //----------------------------------------------------------------
    /// <summary>
    /// セルを作成.
    /// </summary>
    /// <param name="data">アニマルデータ.</param>
    //----------------------------------------------------------------
    private void createCell(AnimalData data) {
        GameObject obj = createCell();
        if (obj != null) {
            FriendListCell cell = obj.GetComponent<FriendListCell>();
            if (cell != null) {
                cell.Initialize(this, data);
            }
        }
    }

    //----------------------------------------------------------------
    /// <summary>
    /// セルを作成.
    /// </summary>
    /// <param name="profile">プロフィールデータ.</param>
    //----------------------------------------------------------------
    private void createCell(ProfileData profile) {
        GameObject obj = createCell();
        if (obj != null) {
            FriendListCell cell = obj.GetComponent<FriendListCell>();
            if (cell != null) {
                cell.Initialize(this, profile);
            }
        }
    }

    //----------------------------------------------------------------
    /// <summary>
    /// セルが選択されたとき.
    /// </summary>
    //----------------------------------------------------------------
    public void SelectCell(FriendListCell cell) {
        // Profile-only rows have null Data, so clicking them opens nothing.
        if (cell.Data != null) {
            openProfilePanel(cell.Data);
        }
    }

    //----------------------------------------------------------------
    /// <summary>
    /// ゆけ〜の実行確認.
    /// </summary>
    //----------------------------------------------------------------
    public void GoMeetConfirm(AnimalData target) {
        // Does nothing unless this list belongs to the player.
        if (humanData.IsPlayer) {
            goMeetTarget = target;
            // Wraps the player's current count of that item so the confirmation panel can show it.
            ItemData itemData = new ItemData(3500, playerData.CountItem(3500));
            Root.AddGoMeetConfirmPanel(target, itemData, useAutoMoveItem);
        }
    }


    //----------------------------------------------------------------
    /// <summary>
    /// ゆけ〜アイテムを使う.
    /// </summary>
    /// <param name="item">アイテムデータ.</param>
    //----------------------------------------------------------------
    private void useAutoMoveItem(ItemData item) {
        // The item is used up and the achievement set only when StartAutoMove succeeds. All panels
        // close either way.
        if (playerData.StartAutoMove(goMeetTarget)) {
            playerData.AddItem(item.Id, -1);

            WorldData.Achievement.SetComplete(AchievementData.Kind.Butterfly);
        }
        CloseAll();
    }

    // 閉じる.
    public override void Close()
    {
        // Pairs with the Menu-mode pause in Initialize.
        WorldData.ResumeAllAnimals(WorldData.PauseMode.Menu);

        base.Close();
    }

    //----------------------------------------------------------------
    /// <summary>
    /// フレンド最大数ラベルを更新.
    /// </summary>
    //----------------------------------------------------------------
    private void updateFriendCountLabel() {
        // When IsLimitStackItem reports true for one more of the slot item, the shop button and
        // the add-limit hint are hidden.
        bool IsLimit = humanData.IsLimitStackItem(4021, 1);

        if (ShopButton != null) {
            ShopButton.gameObject.SetActive(friendListSlotItem != null && !IsLimit);
        }
        if (FriendCountLabel != null) {
            // The text is wrapped in the default color prefix and closed with NGUI's [-] color
            // tag. It shows the current friend count against the limit.
            string countText = AbstractRoot.DefaultTextColorHex + string.Format(SystemText.FriendListCountFormat.GetText(), humanData.ListFriendsCount, humanData.LimitFriendCount) + "[-]";
            if (!IsLimit && friendListSlotItem != null) {
                countText += string.Format(SystemText.FriendListAddLimitFormat.GetText(), friendListSlotItem.Name);
            }
            FriendCountLabel.text = countText;
        }
    }

    //============================================================
    // ハンドラ.
    //============================================================
    //----------------------------------------------------------------
    /// <summary>
    /// ショップボタンクリック.
    /// </summary>
    //----------------------------------------------------------------
    public void ShopButtonClick() {
        // Reopening the count label when the shop closes picks up any newly bought slots.
        Root.AddShopPanel(113, shopCloseDelegate);

        playSE("se_ok");
    }
    //　ショップ画面を閉じたとき
    private void shopCloseDelegate() {
        updateFriendCountLabel();
    }

    public void Tab1ButtonClick()
    {
        changeTab( 1, true );
    }

    public void Tab2ButtonClick()
    {
        changeTab( 2, true );
    }

    private void changeTab( int tab, bool isReflesh )
    {
        // Selecting the current tab does nothing, not even the sound.
        if( tab != currentTab )
        {
            currentTab = tab;

            // Tabs are numbered from 1, while toggle indices start at 0.
            toggleController.SetActiveToggle( tab - 1 );
            if( isReflesh )
            {
                RefleshCellList();
            }

            playSE("se_tab");
        }
    }
}
