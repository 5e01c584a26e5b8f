/*
 * A paged list for exchanging bag items that are deliverable for Amber points into a currency
 * item. Each confirmed exchange removes the items from the bag immediately but only accumulates
 * the earned currency in getCurrency. Close adds that total to the player in one step and starts a
 * save. The displayed currency count is what the player holds plus this pending amount.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemToAmberListPanel : ItemPageListPanel
{
	public UILabel CurrencyLabel;

	private GameObject confirmPanel;

	private ItemData exchangeItem;

	private uint currencyId;

	private ItemData getCurrency;

	private int currencyHaveCount
	{
		get
		{
			return playerData.CountItem(currencyId);
		}
	}
	
	private int currencyCount
	{
		get
		{
			// Includes currency earned in this session that has not yet been added to the player.
			return currencyHaveCount + getCurrency.Count;
		}
	}

	private string currencyName
	{
		get
		{
			return getCurrency.Name;
		}
	}
	
	protected override int cellLimit
	{
		get { return 30; }
	}

	private void Start()
	{
		playSE("se_winopen");
	}
	
	public void Initialize(uint currencyId, CloseDelegate closeDelegate = null)
	{
		this.closeDelegate = closeDelegate;
		WorldData.PauseAllAnimals(WorldData.PauseMode.Shop);
		this.currencyId = currencyId;
		// Starts at zero and grows only in itemGetFinished.
		getCurrency = new ItemData(currencyId, 0);
		updateCurrencyInfo();
		addCommonParts(SystemTextExt.GetText(SystemText.AmberDeliveryTitle));
		setNoCellLabelText(SystemTextExt.GetText(SystemText.ItemListNoCell));
		initialize();
		createCellList();
	}

	protected override List<ItemData> getItemList()
	{
		// Keeps items that are deliverable for Amber and match the current type pulldown.
		return playerData.FindBagItemList(f => f.IsCanDelivery(ItemPointType.Amber) && f.TestSortFlag(typePullDownValue));
	}

	public override void Close()
	{
		WorldData.ResumeAllAnimals(WorldData.PauseMode.Shop);
		// If nothing was earned, there is no grant and no save. UserItem.IsEnableIncrease is
		// switched on only around the AddItem call and the KPI send.
		if (getCurrency.Count > 0)
		{
			WorldData.SavePC(true, false);
			UserItem.IsEnableIncrease = true;
			playerData.AddItem(getCurrency);
            ValbenixKPI.SendRecycle(0, getCurrency);
            UserItem.IsEnableIncrease = false;
			GameSystem.Instance.StartSaveProc(cbSaveOk, cbSaveNg);
		}
		base.Close();
	}

	public override void SelectCell(ItemListCell selectCell)
	{
		this.selectCell = selectCell;
		if (confirmPanel == null)
		{
			ItemData item = selectCell.Item;
			int haveCount = playerData.CountItem(item.Id);
			// Upper bound for the confirm panel: when the item's points are zero or less, every
			// held copy; otherwise the room reported by RemainingStackItem divided by the points,
			// capped at the held count. For example, room 100, Point 30 and 5 held gives min(100 /
			// 30, 5) = 3.
			int maxCount = (item.Point <= 0) ? haveCount : System.Math.Min((playerData.RemainingStackItem(currencyId, currencyCount) / item.Point), haveCount);
			confirmPanel = Root.AddItemDeliveryConfirmPanel(item, 1.0f, maxCount, currencyCount, 0, confirmDeliveryFinished);
		}
	}

	private void updateCurrencyInfo()
	{
		if (CurrencyLabel != null)
		{
			CurrencyLabel.text = string.Format(SystemTextExt.GetText(SystemText.HaveCurrencyFormat), currencyName, currencyCount);
		}
	}

	private void confirmDeliveryFinished(ItemData item)
	{
		confirmPanel = null;
		exchangeItem = item;
		// The amount shown is Point times the exchanged count; for example, 3 items at 30 points
		// gives 90.
		ItemData currency = new ItemData(currencyId, item.Point * item.Count);
		Root.AddItemGetPanel(currency, itemGetFinished);
	}

	private void itemGetFinished()
	{
		ItemData item = exchangeItem;
		if (item.IsExist)
		{
			// A negative count removes the exchanged items from the bag now, while the matching
			// currency waits until Close.
			playerData.AddItem(item.Id, -item.Count, false);
			getCurrency.Count += item.Point * item.Count;
			RefleshCellList();
			updateCurrencyInfo();
		}
	}

	private void cbSaveOk()
	{

	}

	private void cbSaveNg()
	{

	}
}
