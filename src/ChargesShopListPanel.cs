/*
 * Lists one shop's entries under two tabs and starts a purchase from a picked cell. Initialize
 * pauses animals in shop mode unless a shop pause is already on, then builds the list for tab 1.
 * Close resumes only a pause this panel started. Ad-currency entries are bought at once; other
 * entries open a confirm panel, one at a time, whose buy callback redraws the chosen cell.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChargesShopListPanel : AbstractListPanel
{
	private ShopData shopData;

	private GameObject confirmPanel;

	public GemCountLabel GemCountLabel;

	/// <summary>
	/// Set only when this panel issued the shop pause, so Close leaves an earlier pause in place.
	/// </summary>
	private bool isPauseStart;

	protected GameObject cellTemplate2;

	private ChargesShopListCell currentCell;

	private int currentTab;

	public void Initialize(ShopData shop, CloseDelegate closeDelegate)
	{
		if (!WorldData.IsPauseShop)
		{
			WorldData.PauseAllAnimals(WorldData.PauseMode.Shop);
			isPauseStart = true;
		}
		ValbenixGem.SetReady();
		this.closeDelegate = closeDelegate;
		shopData = shop;
		addCommonParts(shopData.ShopName, true, true);
		setNoCellLabelText(SystemTextExt.GetText(SystemText.ListNoCell));
		initialize();
		if (IsInitialize && scrollViewTable != null)
		{
			// The optional second template is kept hidden and is cloned for ad-currency entries in
			// createCell.
			Transform transform = scrollViewTable.transform.Find("CellTemplate2");
			if (transform != null)
			{
				cellTemplate2 = transform.gameObject;
				cellTemplate2.SetActive(value: false);
			}
		}
		// Refresh is skipped here because createCellList builds the list on the next line.
		changeTab(1, isReflesh: false);
		createCellList();
		if (GemCountLabel != null)
		{
			GemCountLabel.Initialize(SystemTextExt.GetText(SystemText.HaveGemFormat), gemCountChanged);
		}
		if (playerData.IsCompletedQuest(99u, false) && shop.ShopId == 100)
		{
			Root.AddShopGuidePanel(MasterLocalNotice.CategoryType.ShopCharges);
		}
	}

	protected override void createCellList()
	{
		List<MasterShop> list = shopData.ListShop;
		list = ((list != null) ? new List<MasterShop>(list) : new List<MasterShop>());
		if (list != null)
		{
			foreach (MasterShop item in list)
			{
				// Tab 2 shows every entry and tab 1 only entries whose Tab is 1; an entry with Tab
				// 2 appears only under tab 2.
				if (item.Tab == currentTab || currentTab == 2)
				{
					createCell(item);
				}
			}
		}
		updateNoCellLabel();
	}

	private void createCell(MasterShop shop)
	{
		GameObject gameObject = ((!shop.IsAdCurrency) ? createCell() : createCell(cellTemplate2, scrollViewTable));
		if (gameObject != null)
		{
			ChargesShopListCell component = gameObject.GetComponent<ChargesShopListCell>();
			if (component != null)
			{
				component.Initialize(this, shop);
			}
		}
	}

	public override void Close()
	{
		if (isPauseStart)
		{
			WorldData.ResumeAllAnimals(WorldData.PauseMode.Shop);
		}
		base.Close();
	}

	private void gemCountChanged()
	{
	}

	public void GemBuyButtonClick()
	{
		Root.AddGemBuyListPanel(null);
		playSE("se_ok");
	}

	public void ItemDetailsButtonClick()
	{
		Root.AddWebPanel(GameSystem.URLType.ItemDetails, null);
		playSE("se_ok");
	}

	public void SelectCell(ChargesShopListCell cell)
	{
		if (cell.Shop.IsAdCurrency)
		{
			// A true result ends here; on false the CannotAdShow alert and the cancel sound
			// follow.
			if (ShopData.Buy(playerData, cell.Shop, 1, null))
			{
				return;
			}
			Root.AddAlertPanel(AbstractRoot.AlertType.Normal, SystemTextExt.GetText(SystemText.CannotAdShow), new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.Close), null, null, isClose: true, AtlasImage.button_foot_green), null, true);
			playSE("se_cancel");
		}
		else if (confirmPanel == null)
		{
			currentCell = cell;
			confirmPanel = Root.AddShopBuyConfirmPanel(cell.Shop, confirmPanelClosed, confirmPanelBuy);
		}
	}

	private void confirmPanelBuy()
	{
		if (currentCell != null)
		{
			// Re-initializing the same cell redraws its drawer with the entry after a purchase.
			currentCell.Initialize(this, currentCell.Shop);
		}
	}

	private void confirmPanelClosed()
	{
		confirmPanel = null;
	}

	public void Tab1ButtonClick()
	{
		changeTab(1);
	}

	public void Tab2ButtonClick()
	{
		changeTab(2);
	}

	private void changeTab(int tab, bool isReflesh = true)
	{
		if (tab != currentTab)
		{
			currentTab = tab;
			// Tabs are numbered from 1 and toggles from 0, so tab 1 maps to toggle 0.
			toggleController.SetActiveToggle(tab - 1);
			if (isReflesh)
			{
				RefleshCellList();
			}
			playSE("se_tab");
		}
	}
}
