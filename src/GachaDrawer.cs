/*
 * Drives the gacha menu. Initialize binds each serialized banner slot to the active master gacha
 * record of its type, hides slots with no record, re-lays out the table and fills the ticket count
 * drawers. After Initialize, and again on each re-enable, the next Update may open a shop guide
 * for the first banner's category. Every frame it also compares the player's count of item 3200
 * with the last value shown and redraws that drawer when they differ. Update does nothing until
 * Initialize has set the panel.
 */
using UnityEngine;

public class GachaDrawer : MonoBehaviour {
    private IModel panel;

    [SerializeField]
    private ItemInfoDrawer costumeGachaTicketNormalInfo = null;
    [SerializeField]
    private ItemInfoDrawer costumeGachaTicketGoldInfo = null;
    [SerializeField]
    private ItemInfoDrawer fightGachaTicketNormalInfo = null;
    [SerializeField]
    private ItemInfoDrawer currencyTradeShop3Info = null;
    [SerializeField]
    private ItemInfoDrawer interiorGachaTicketNormalInfo = null;
    [SerializeField]
    private ItemInfoDrawer amberInfo = null;

    /// <summary>
    /// Inspector-set pairing of a gacha type with its banner view; masterData is filled at
    /// Initialize and stays null when no active record of that type exists.
    /// </summary>
    [System.Serializable]
    public class GachaBannerDrawInfo {
        public MasterGacha.GachaType gachaId;
        public GachaBannerDrawer Obj;
        public MasterGacha masterData { get; private set; }
        public void SetData(MasterGacha data) {
            masterData = data;
        }
    }

    [SerializeField]
    private GachaBannerDrawInfo[] bannerDrawer = null;

    [SerializeField]
    private UITable bannerTable = null;

    protected AbstractRoot Root
    {
        get { return AbstractRoot.Find(); }
    }

    protected HumanData playerData
    {
        get { return WorldData.PlayerData; }
    }

    /// <summary>
    /// Last count of item 3200 that was drawn; any difference from the live count triggers a
    /// redraw.
    /// </summary>
    private int amberCount = 0;
    /// <summary>
    /// Set by Initialize and OnEnable and cleared by the next Update, so the guide check runs once
    /// per activation.
    /// </summary>
    private bool updateFlag = false;

    public void Initialize( GachaMenuPanel panel ) {
        this.panel = panel;
        for( int i=0; i<bannerDrawer.Length; i++ ) {
            bannerDrawer[i].SetData( Master.GetGachaRecord( g => {
                return g.IsActiveDate && g.Type == bannerDrawer[i].gachaId;
            } ) );
            if( bannerDrawer[i].Obj != null )
            {
                bannerDrawer[i].Obj.gameObject.SetActive( bannerDrawer[i].masterData != null );
                if( bannerDrawer[i].masterData != null ) {
                    bannerDrawer[i].Obj.Initialize( panel, bannerDrawer[i].masterData );
                }
            }
        }
        if( bannerTable != null ) {
            bannerTable.Reposition();
        }
        
        UpdateItemInfo();
        updateFlag = true;
    }

    private void Update() {
        if(this.panel == null) return;
        if( updateFlag )
        {
            updateFlag = false;
            // Only the first banner decides the guide category: tailor and tailor-gold share one
            // category, and a banner that matches none of the checks leaves it Unknown, so no
            // guide opens.
            if( bannerDrawer != null && bannerDrawer.Length > 0 && bannerDrawer[0].masterData != null&& playerData.IsCompletedQuest(99u, false)) {
                MasterLocalNotice.CategoryType type = MasterLocalNotice.CategoryType.Unknown;
                if( bannerDrawer[0].masterData.IsGachaTailor || bannerDrawer[0].masterData.IsGachaTailorGold) {
                    type = MasterLocalNotice.CategoryType.Gacha;
                } else if( bannerDrawer[0].masterData.IsGachaWeapon ) {
                    type = MasterLocalNotice.CategoryType.Gacha2;
                } else if( bannerDrawer[0].masterData.IsGachaInterior ) {
                    type = MasterLocalNotice.CategoryType.Gacha3;
                }

                if( type != MasterLocalNotice.CategoryType.Unknown ) {
                    Root.AddShopGuidePanel( type );
                }
            }
        }

        // アンバー入手時の更新
        if(Master.GetItemRecord( 3200 ) == null) return;
        ItemData amberData = new ItemData( 3200, playerData.CountItem( 3200 ) );
        if( amberData.IsExist && amberData.Count != amberCount)
        {
            amberCount = amberData.Count;
            updateItemInfo(amberInfo,3200);
        }
    }

    void OnEnable()
    {
        updateFlag = true;
    }

    /// <summary>
    /// Does nothing for an unassigned drawer or an item with no master record; otherwise the drawer
    /// is shown only while the ItemData built from the player's count exists.
    /// </summary>
    void updateItemInfo( ItemInfoDrawer drawer, uint itemId ) {
        if( drawer == null) return;
        if( Master.GetItemRecord(itemId) == null ) return;
        ItemData data = new ItemData( itemId , playerData.CountItem(itemId));
        drawer.gameObject.SetActive(data.IsExist);
        if (data.IsExist) drawer.Initialize(data);
    }

    /// <summary>
    /// Pairs each ticket drawer with a fixed item id; the same routine serves Update's refresh of
    /// the 3200 drawer.
    /// </summary>
    public void UpdateItemInfo() {
        updateItemInfo( costumeGachaTicketNormalInfo, 4800u );
        updateItemInfo( costumeGachaTicketGoldInfo, 4801u );
        updateItemInfo( fightGachaTicketNormalInfo, 4810u );
        updateItemInfo( currencyTradeShop3Info, 3202u );
        updateItemInfo( interiorGachaTicketNormalInfo, 4820u );
        updateItemInfo( amberInfo, 3200u );
    }
}
