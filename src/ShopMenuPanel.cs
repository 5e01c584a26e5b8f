/*
 * Shop menu in which each button opens a shop, trade shop or list panel on Root and plays the OK
 * sound; the ads shop button plays no sound. Initialize and Close use the same pause guard as the
 * other menus, pausing only when no menu is open. The two amber gacha buttons look up the
 * currently active gacha of their type in Master.
 */
using System;
using UnityEngine;

public class ShopMenuPanel : AbstractPanel
{
    bool isMenuPauseStart = false;

	// Use this for initialization
	public void Initialize()
    {
        if (!WorldData.IsMenu)
        {
            WorldData.PauseAllAnimals(WorldData.PauseMode.Menu);
            this.isMenuPauseStart = true;
        }

        this.addCommonParts(SystemTextExt.GetText(SystemText.TitleShopMenu), true, true);
        this.initialize();
	}

    public override void Close()
    {
        if (this.isMenuPauseStart)
        {
            WorldData.ResumeAllAnimals(WorldData.PauseMode.Menu);
        }
        
        base.Close();
    }

	public void ChargesShopButtonClick()
	{
        this.Root.AddShopPanel(100u,null);
        this.playSE("se_ok");
	}

	public void ChargesItemListButtonClick()
	{
        // The filter keeps items in the Charges category but excludes two specific ids.
        this.Root.AddItemSelectListPanel(FilterChangeMode.Item, (ItemData f) => f.Category == ArticleCategory.Charges && f.Id != 4021u && f.Id != 4440u,null,true,
            SystemTextExt.GetText(SystemText.TitleChargesItemList),null);
        this.playSE("se_ok");
	}


    public void TradeShop1ButtonClick()
    {
        this.Root.AddTradeShopListPanel(3200u);
        this.playSE("se_ok");    
    }

    /// <summary>
    /// 琥珀のガチャ１
    /// </summary>
	public void TradeAmberShop1ButtonClick()
	{
        // 開催中のガチャを探し出す
        MasterGacha gacha = Master.GetGachaRecord((g) => g.IsActiveDate && g.Type == MasterGacha.GachaType.Amber1);
        // With no active Amber1 gacha, no panel opens and no sound plays.
        if(gacha != null)
        {
            this.Root.AddTradeShopListPanel(gacha.ItemId, 
                null, gacha.Lottery1Id);
            this.playSE("se_ok");
        }
	}

    /// <summary>
    /// 琥珀のガチャ２
    /// </summary>
    public void TradeAmberShop2ButtonClick()
    {

        // 開催中のガチャを探し出す
        MasterGacha gacha = Master.GetGachaRecord((g) => g.IsActiveDate && g.Type == MasterGacha.GachaType.Amber2);
        if (gacha != null)
        {
			// Works like the first amber button, but for the Amber2 type.
			this.Root.AddTradeShopListPanel(gacha.ItemId, 
                null, gacha.Lottery1Id);
            this.playSE("se_ok");
        }
    }

	public void OfflineActionListButtonClick()
	{
        this.Root.OpenOfflineActionList(false);
        this.playSE("se_ok");
	}

	public void ItemToAmberButtonClick()
	{
        this.Root.AddItemToAmberListPanel(null);
        this.playSE("se_ok");
	}

    public void AdsShopButtonClick()
    {
        this.Root.AddTradeShopListPanel(3203u);
    }
}
