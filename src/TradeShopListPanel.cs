/*
 * Lists trade entries paid with a currency item and opens a purchase confirmation for the chosen
 * one. TradeShopListPanel filters ShopData.ListShop by the current tab and a type pull-down,
 * creating one TradeShopListCell per kept entry. Cells read the currency and its owned count back
 * from the panel and report clicks to SelectCell. Shops paid with currency id 3201 or 3202 use a
 * weapon-skill mode: the pull-down lists weapon attributes and owned weapons and skills are
 * hidden; other shops filter by item sort flags. Initialize must run first, since cells and
 * filters read currencyItem and shop.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class TradeShopListCell : AbstractListCell
{
	TradeShopListPanel parentPanel;
	public UILabel NeedCurrencyLabel;

	MasterShop shop;

	public MasterShop Shop { get { return this.shop; } }
	
	public MasterItem CurrencyItem { get { return parentPanel.CurrencyItem; } }
	
	public int CurrencyCount { get { return parentPanel.CurrencyCount; } }
	
	public int NeedCurrencyNum { get { return shop.MaterialNum_1; } }
	
	public uint ArticleId { get { return shop.ArticleId; } }
	
	public ArticleType ArticleType { get { return shop.ArticleType; } }
	
	public void Initialize(TradeShopListPanel parentPanel, MasterShop shop)
	{
		this.parentPanel = parentPanel;
		this.shop = shop;
		
		// Cells whose first material id or count is zero keep their default display.
		if(this.shop.MaterialItemId_1 > 0 && this.shop.MaterialNum_1 > 0)
		{
			if(this.CurrencyItem.Id == this.parentPanel.CurrencyItem.Id)
			{
				var compInfoDrawer = GetComponent<ArticleInfoDrawer>();
				if(compInfoDrawer != null)
				{
					compInfoDrawer.Initialize(shop.ArticleType, shop.ArticleId, shop.Num);
				}
				
				if(NeedCurrencyLabel != null)
				{
					NeedCurrencyLabel.text = string.Format(SystemTextExt.GetText(SystemText.NeedCurrencyFormat), CurrencyItem.Name, NeedCurrencyNum);
				}
			}
		}
	}
	
	public override void OnClick ()
	{
		base.OnClick ();
		
		parentPanel.SelectCell(this);
	}
}

public class TradeShopListPanel : AbstractListPanel
{
	public UILabel CurrencyLabel;
	
	MasterItem currencyItem;
	ShopData shop;
	public GameObject MissionTabObject;
	
	GameObject confirmPanel;
	TradeShopListCell selectedCell;
	
	public UIPopupList TypePullDown;
	/// <summary>
	/// Holds a typePullDownCategory ordinal in weapon-skill mode and an ItemSortFlags value
	/// otherwise; 0 when no label matched.
	/// </summary>
	int typePullDownValue = 0;
	int currentTab = 0;

	/// <summary>
	/// Makes the first value-change notification get ignored; Initialize already builds the list
	/// for the initial pull-down value.
	/// </summary>
	bool isFirstValueChangeTypePullDown = true;
	
	private enum typePullDownCategory
	{
		All = 0,
		WeaponAttributeSlash,
		WeaponAttributeBlow,
		WeaponAttributeShoot,
	}
	
	public MasterItem CurrencyItem { get { return this.currencyItem; } }
	
	int currencyCount { get { return currencyItem == null ? 0 : playerData.CountItem (currencyItem.Id); } }
	
	public int CurrencyCount { get { return currencyCount; } }

	/// <summary>
	/// Switches the pull-down contents and the meaning of typePullDownValue; it reads
	/// currencyItem.Id, so it is usable only after Initialize sets currencyItem.
	/// </summary>
	bool isWeaponSkillShop { get { return currencyItem.Id == 3201 || currencyItem.Id == 3202; } }
	
	public void Initialize(MasterItem currencyItem, ShopData shop, CloseDelegate closeDelegate = null)
	{
		WorldData.PauseAllAnimals(WorldData.PauseMode.Shop);
		
		this.currencyItem = currencyItem;
		this.shop = shop;
		this.closeDelegate = closeDelegate;

		updateCurrencyLabel ();

		string title = null;
		switch(currencyItem.Id)
		{
		case 3200:
			{
				// Currency 3200 gets one title for shop 210 and another for any other shop;
				// unlisted currencies pass a null title.
				title = (shop.ShopId == 210) ? SystemTextExt.GetText(SystemText.TradeShop1) : SystemTextExt.GetText(SystemText.TradeShopAmberToItem);
			} break;
		case 3201: title = SystemTextExt.GetText(SystemText.TradeShop2); break;
		case 3202: title = SystemTextExt.GetText(SystemText.TradeShop3); break;
		case 3203: title = SystemTextExt.GetText(SystemText.TradeShopZircon); break;
		default: title = null; break;
		}

		addCommonParts(title, true, true);
		setNoCellLabelText (SystemTextExt.GetText(SystemText.ListNoCell));

		// Order matters: base setup, then the pull-down, which sets typePullDownValue, then the
		// tab, then the list that reads both.
		base.initialize ();
		
		initializeTypePullDown ();
		
		// currentTab starts at 0, so this switches to tab 1; false skips the refresh because
		// createCellList follows.
		changeTab (1, false);
		createCellList ();
		
		if(playerData.IsCompletedQuest(99, false))
		{
			MasterLocalNotice.CategoryType guideType = MasterLocalNotice.CategoryType.Unknown;
			switch(currencyItem.Id)
			{
			case 3200:
				guideType = MasterLocalNotice.CategoryType.TradeShop1;
				break;
			case 3201:
				guideType = MasterLocalNotice.CategoryType.TradeShop2;
				break;
			case 3202:
				guideType = MasterLocalNotice.CategoryType.TradeShop3;
				break;
			}
			Root.AddShopGuidePanel(guideType);
		}
		
		if(MissionTabObject != null)
		{
			MissionTabObject.SetActive(UiUtility.ShopIdToQuestOwnerType(shop.ShopId) != MasterQuest.OwnerType.Unknown);
		}
	}
	
	protected override void createCellList ()
	{
		List<MasterShop> list = shop.ListShop;
		
		if(list != null)
		{
			typePullDownCategory typePullDownValue = (typePullDownCategory)this.typePullDownValue;
			ItemSortFlags sortFlag = (ItemSortFlags)this.typePullDownValue;

			foreach(MasterShop master in list)
			{
				// Tab 2 shows entries of every tab, while tab 1 shows only entries marked Tab 1.
				// Example: an entry with Tab 2 is skipped on tab 1 but shown on tab 2.
				if(master.Tab != currentTab && currentTab != 2)
					continue;
				
				switch(master.ArticleType)
				{
				case ArticleType.Weapon:
				case ArticleType.Skill:
					// Weapon-skill mode drops owned articles and, unless All is chosen, those
					// whose weapon attribute differs from the chosen one.
					if(isWeaponSkillShop)
					{
						WeaponAttribute attr = 0;
						
						if(master.ArticleType == ArticleType.Weapon)
						{
							if(playerData.IsHaveWeapon(master.ArticleId))
								continue;
							attr = master.Weapon.Attribute;
						}
						else
						{
							if(playerData.IsHaveSkill(master.ArticleId))
								continue;
							attr = master.Skill.WeaponAttribute;
						}
						
						if((typePullDownValue == typePullDownCategory.WeaponAttributeSlash && attr != WeaponAttribute.Slash) ||
						   (typePullDownValue == typePullDownCategory.WeaponAttributeBlow && attr != WeaponAttribute.Blow) ||
						   (typePullDownValue == typePullDownCategory.WeaponAttributeShoot && attr != WeaponAttribute.Shoot))
						{
							continue;
						}
					}
					else
					{
						// Other shops show weapons and skills only under the All or Etc sort flag.
						switch(sortFlag)
						{
						case ItemSortFlags.All:
						case ItemSortFlags.Etc:
							break;
						default: continue;
						}
					}
					break;
				case ArticleType.Item:
					// Items appear in weapon-skill mode only under All; elsewhere they must match
					// the chosen sort flag.
					if(isWeaponSkillShop)
					{
						if(typePullDownValue != typePullDownCategory.All)
							continue;
					}
					else
					{
						if(!master.Item.TestSortFlag(sortFlag))
							continue;
					}
					break;
                // Any other article type is never listed.
                default:
                    continue;
				}
				
				GameObject cellObject = createCell();
				if(cellObject != null)
				{
					TradeShopListCell cell = cellObject.GetComponent<TradeShopListCell>();
					if(cell != null)
					{
						cell.Initialize(this, master);
					}
				}
			}
		}

		// Runs after the loop so the empty-list label matches the cells just built.
		updateNoCellLabel ();
	}
	
	public override void Close ()
	{
		WorldData.ResumeAllAnimals(WorldData.PauseMode.Shop);
		
		base.Close ();
	}
	
	public void SelectCell(TradeShopListCell cell)
	{
		if(confirmPanel == null)
		{
			selectedCell = cell;
			
			// Costumes and accessories open the preview panel with a 3D model; everything else
			// opens the plain confirmation.
			if(cell.Shop.IsItem && (cell.Shop.Item.IsCostume || cell.Shop.Item.IsAccessory))
			{
				confirmPanel = Root.AddShopBuyPreviewConfirmPanel(cell.Shop, confirmPanelClosed, confirmBuyDelegate);
			}
			else
			{
				confirmPanel = Root.AddShopBuyConfirmPanel(cell.Shop, confirmPanelClosed, confirmBuyDelegate);
			}
		}
	}
	
	void confirmBuyDelegate()
	{
		updateCurrencyLabel();

		// Only weapon and skill buys rebuild the list, since owned weapons and skills drop out of
		// it in weapon-skill mode; item buys only update the currency label.
		if(selectedCell != null && (selectedCell.ArticleType == ArticleType.Weapon || selectedCell.ArticleType == ArticleType.Skill))
		{
			RefleshCellList();
		}
	}
	
	void confirmPanelClosed()
	{
		confirmPanel = null;
		selectedCell = null;
	}
	
	void updateCurrencyLabel()
	{
		if(CurrencyLabel != null)
			CurrencyLabel.text = currencyItem == null ? null : string.Format(SystemTextExt.GetText (SystemText.HaveCurrencyFormat), currencyItem.Name, currencyCount);
	}
	
	string getTypePullDownText(typePullDownCategory category)
	{
		// Returns null outside weapon-skill mode, where labels come from ItemSortFlags instead.
		if(isWeaponSkillShop)
		{
			switch(category)
			{
			case typePullDownCategory.All: return SystemTextExt.GetText (SystemText.All);
			case typePullDownCategory.WeaponAttributeSlash: return SystemTextExt.GetText (SystemText.WeaponSlash);
			case typePullDownCategory.WeaponAttributeBlow: return SystemTextExt.GetText (SystemText.WeaponBlow);
			case typePullDownCategory.WeaponAttributeShoot: return SystemTextExt.GetText (SystemText.WeaponShoot);
			}
		}
		return null;
	}

	protected void initializeTypePullDown ()
	{
		if(TypePullDown != null)
		{
			TypePullDown.Clear();

			if(isWeaponSkillShop) {
				TypePullDown.AddItem(getTypePullDownText (typePullDownCategory.All));
				TypePullDown.AddItem(getTypePullDownText (typePullDownCategory.WeaponAttributeSlash));
				TypePullDown.AddItem(getTypePullDownText (typePullDownCategory.WeaponAttributeBlow));
				TypePullDown.AddItem(getTypePullDownText (typePullDownCategory.WeaponAttributeShoot));
			} else {
				// Only sort flags matched by at least one item entry of this shop get a label.
				foreach(ItemSortFlags flag in Enum.GetValues(typeof(ItemSortFlags))) {
					if(shop.ListShop.FindIndex(f => f.IsItem && f.Item.TestSortFlag(flag)) >= 0) {
						TypePullDown.AddItem(flag.GetLabelText());
					}
				}
			}
			
			// Selects the first label and derives typePullDownValue from it directly, since the
			// first change notification is ignored.
			TypePullDown.value = TypePullDown.items[0];
			updateTypePullDownValue();
		}
	}
	
	void updateTypePullDownValue()
	{
		typePullDownValue = 0;
		if(TypePullDown != null && TypePullDown.value != null)
		{
			// Maps the label text back to its value by comparing it against each generated label;
			// with no match the value stays 0.
			string value = TypePullDown.value;

			if(isWeaponSkillShop) {
				foreach(typePullDownCategory category in Enum.GetValues(typeof(typePullDownCategory))) {
					if(value.Equals(getTypePullDownText(category))) {
						typePullDownValue = (int)category;
						break;
					}
				}
			} else {
				foreach(ItemSortFlags sortFlag in Enum.GetValues(typeof(ItemSortFlags))) {
					var label = sortFlag.GetLabelText();
					if(value.Equals(label)) {
						typePullDownValue = (int)sortFlag;
						break;
					}
				}
			}
		}
	}
	
	public void OnValueChangeTypePullDown()
	{
		if(isFirstValueChangeTypePullDown)
			isFirstValueChangeTypePullDown = false;
		else
		{
			updateTypePullDownValue();
			RefleshCellList();
			
			playSE("se_input");
		}
	}
	
	public void TypePullDownButtonClick()
	{
		playSE("se_node");
	}

	public void Tab1ButtonClick()
	{
		changeTab (1, true);
	}
	
	public void Tab2ButtonClick()
	{
		changeTab (2, true);
	}
	
	void changeTab(int tab, bool isReflesh)
	{
		// Reselecting the current tab does nothing: no sound and no refresh.
		if(tab == currentTab)
			return;
		
		currentTab = tab;
		// Toggles are zero-based, so tab 1 selects toggle 0.
		toggleController.SetActiveToggle(tab - 1);
		
		if(isReflesh)
			RefleshCellList();
		
		playSE("se_tab");
	}
}
