/*
 * A bag item picker. Initialize stores a match predicate, a use callback and shop settings, and
 * getItemList keeps the bag items that pass both the predicate and the pulldown filter. Selecting
 * an existing item either opens a confirm panel or uses it at once; using it records the item and
 * closes the list. Close passes toUseItem to the callback at most once (ItemData.None when nothing
 * was chosen) and resumes the animals paused in Initialize. An optional shop button either offers
 * an auto-move to the market street or opens a shop panel, after which the list is rebuilt.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ItemSelectListPanel : ItemListPanel
{
	public delegate void UseDelegate(ItemData item);

	private Predicate<ItemData> match;
	private bool isConfirm;
	private UseDelegate useDelegate;
	protected ItemData toUseItem;
	protected FilterChangeMode filterMode;	//フィルターの変更によるセルの変わり方
	protected Filter filter;				//フィルタリングを行うUI

	/// <summary>
	/// The default filter rejects every item. In Food mode without a TypePullDown it is never
	/// replaced, so the list stays empty.
	/// </summary>
	protected Func<ItemData, bool> filterFunc = new Func<ItemData, bool>(
		(ItemData i) =>
		{
			return false;
		}
	);

	private GameObject confirmPanel;

	public UIButton ShopButton;

	public GameObject CloseButton;

	private uint shopNo;

	private const AreaName goShopArea = AreaName.area_marketstreet;

	private bool isExistUseDelegate
	{
		get
		{
			return useDelegate != null;
		}
	}

	private void Start()
	{
		playSE("se_winopen");
	}

	//ソートの為のプルダウンメニューの初期化を行う
	protected override void initializeTypePullDown()
	{
		// Item mode filters on item sort flags that match the pulldown value and uses the base
		// pulldown. Every other mode disables the NGUI popup and builds a Filter over the food
		// categories instead.
		switch(filterMode){
		case FilterChangeMode.Item:
			//input → sortflag → itemData
			filterFunc = new Func<ItemData, bool>(
				(ItemData i) =>{
					return i.TestSortFlag(typePullDownValue);
				}
			);
			base.initializeTypePullDown();
			break;

		case FilterChangeMode.Food:
		default:
			NguiFilterPopupDisabe = true;
			if(this.TypePullDown != null)
			{

				filter = new Filter();
				List<JoyPad.MenuButton.ButtonInfo> buttonInfoList = new List<JoyPad.MenuButton.ButtonInfo>();
				FilterType[] thisPanelFilterTypeList ={
						FilterType.Food_All,
						FilterType.Food_Appetizer,
						FilterType.Food_MainDish,
						FilterType.Food_ForeignCuisine,
						FilterType.Food_Dessert
				};
				// The Filter receives RefleshCellList and a popup built from TypePullDown with an
				// empty button list; filterFunc then defers each item to filter.ValidityCheck.
				filter.Initialize(
					RefleshCellList,
					null,
					JoyPad.Popup.Create(this.TypePullDown, buttonInfoList),
					thisPanelFilterTypeList,
					FilterType.All
				);
				filterFunc = new Func<ItemData, bool>(
					(ItemData i) =>
					{
						return filter.ValidityCheck(i);
					}
				);

			}
			break;
		}
	}
	
	//初期化(呼び出す)
	public void Initialize(FilterChangeMode filterMode, Predicate<ItemData> match, UseDelegate useDelegate, bool isConfirm = true, string title = null, string message = null, uint shopNo = 0U, CloseDelegate closeDelegate = null)
	{
		// Paired with the resume in Close under the same PauseMode.Item.
		WorldData.PauseAllAnimals(WorldData.PauseMode.Item);
		this.filterMode = filterMode;
		this.match = match;
		this.useDelegate = useDelegate;
		this.shopNo = shopNo;
		this.isConfirm = isConfirm;
		// Reset to None so that closing without a choice reports no item to the callback.
		toUseItem = ItemData.None;
		if (ShopButton != null)
		{
			bool flag = isShowShopButton;
			ShopButton.gameObject.SetActive(flag);
			// When the shop button is hidden, the close button moves to x = 0 and keeps its y and
			// z.
			if (CloseButton != null && !isShowShopButton)
			{
				CloseButton.transform.localPosition = new Vector3(0f, CloseButton.gameObject.transform.localPosition.y, CloseButton.gameObject.transform.localPosition.z);
			}
			if (flag)
			{
				UILabel componentInChildren = ShopButton.GetComponentInChildren<UILabel>();
				if (componentInChildren != null)
				{
					// Normal shops get the go-to-market text and other shops the shop text;
					// charged shops also get the red button sprite.
					componentInChildren.text = ((!isNormalShop) ? SystemTextExt.GetText(SystemText.Shop) : SystemTextExt.GetText(SystemText.GoMarket));
				}
				if (isChargesShop)
				{
					ShopButton.normalSprite = AtlasImage.button_foot_red.GetName();
				}
			}
		}
		setNoCellLabelText(SystemTextExt.GetText(SystemText.ItemSelectListNoCell));
		Initialize(null, title, message, closeDelegate);
	}
	
	public bool IsExistCell
	{
		get
		{
			return isExistCell;
		}
	}

	protected override List<ItemData> getItemList()
	{
		// With a predicate, the bag is searched with it first and the pulldown filter is applied
		// to that result, and a null result is returned as null. Without a predicate, only the
		// pulldown filter is used.
		if (match != null)
		{
			List<ItemData> list = playerData.FindBagItemList(match);
			if (list != null)
			{
				return list.FindAll(f => filterFunc(f));
			}
			return null;
		}
		else
		{
			return playerData.FindBagItemList(f => filterFunc(f));
		}
	}

	public override void Close()
	{
		// The callback runs before the base Close and is then cleared, so a second Close does not
		// call it again.
		if (useDelegate != null)
		{
			useDelegate(toUseItem);
			useDelegate = null;
		}
		WorldData.ResumeAllAnimals(WorldData.PauseMode.Item);
		base.Close();
	}

	public override void SelectCell(ItemListCell selectCell)
	{
		base.SelectCell(selectCell);
		// Nothing beyond the base selection happens unless a use callback exists and the selected
		// item is present.
		if (isExistUseDelegate)
		{
			if (selectItem.IsExist)
			{
				if (isConfirm)
				{
					openConfirmPanel(selectItem);
				}
				else
				{
					useItem(selectItem);
				}
			}
		}
	}

	protected void useItem(ItemData item)
	{
		toUseItem = item;
		Close();
	}

	private void openConfirmPanel(ItemData item)
	{
		// In Unity a destroyed panel compares equal to null, so another confirm panel can open
		// once the previous one is gone. Confirming calls useItem, which closes this list.
		if (confirmPanel == null)
		{
			confirmPanel = Root.AddItemUseConfirmPanel(item, useItem, item.UseConfirmText, item.UseButtonText);
		}
	}

	private bool isShowShopButton
	{
		get
		{
			return shopNo != 0;
		}
	}

	private bool isNormalShop
	{
		get
		{
			return ShopData.IsNormalShop(shopNo);
		}
	}

	private bool isChargesShop
	{
		get
		{
			return ShopData.IsChargesShop(shopNo);
		}
	}

	public void ShopButtonClick()
	{
		if (isShowShopButton)
		{
			playSE("se_ok");
			if (isNormalShop)
			{
				// On this GameObject, No calls alertCloseButtonClick by name and Yes calls
				// goShopButtonClick.
				string buttonText = string.Format(SystemTextExt.GetText(SystemText.AutoMoveConfirmFormat), AreaData.GetAreaName(AreaName.area_marketstreet));
				Root.AddAlertPanel(AbstractRoot.AlertType.Normal, buttonText, new AlertPanel.ButtonParam[]
				{
					new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.No), base.gameObject, "alertCloseButtonClick", true, AtlasImage.button_foot_green),
					new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.Yes), base.gameObject, "goShopButtonClick", true, AtlasImage.button_foot_green)
				}, null, true);
			}
			else
			{
				// Shops that are not normal open in place; shopClosed then rebuilds the list so
				// that items bought there appear.
				Root.AddShopPanel(shopNo, shopClosed);
			}
		}
	}

	private void shopClosed()
	{
		RefleshCellList();
	}

	private void goShopButtonClick()
	{
		playSE("se_ok");
		// Close still reports toUseItem to the callback, which is None unless an item was chosen
		// earlier.
		playerData.StartAutoMove(AreaName.area_marketstreet);
		Close();
	}
}
