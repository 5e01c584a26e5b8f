/*
 * Item-list panel variants built on ItemListPanel, each overriding the list, filter, sort or
 * selection hooks. CostumeListPanel uses its own costume type pulldown and name/rarity sort
 * pulldown. The dungeon boost pair dims items whose use would not take effect and asks for
 * confirmation before using one; DungeonBoostItemListPanel also pauses animals while open. The
 * equip classes show what the player has equipped, and EquipItemInfoDrawer redraws whenever the
 * equipped id in its slot changes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// タイププルダウン(着ぐるみ)
/// </summary>
public static class TypePullDownCostumeExt
{
	/// <summary>
	/// Returns the label shown in the costume type pulldown; a value with no case gives null.
	/// </summary>
	public static string GetLabelText(this TypePullDownCostume self)
	{
		switch (self)
		{
			case TypePullDownCostume.All: return SystemText.All.GetText();
			case TypePullDownCostume.Costume: return SystemText.Costume.GetText();
			case TypePullDownCostume.Head: return SystemText.TypeCostumeHead.GetText();
			case TypePullDownCostume.Face: return SystemText.TypeCostumeFace.GetText();
			case TypePullDownCostume.Back: return SystemText.TypeCostumeBack.GetText();
			case TypePullDownCostume.Hip: return SystemText.TypeCostumeHip.GetText();
		}
		
		return null;
	}
}

public class CostumeListPanel : ItemListPanel
{

// ▼ソート指定(着ぐるみ)▼------------------------------

	/// <summary>
	/// ソート指定
	/// </summary>
	protected enum SortPullDownCostume
	{
		NameAscending,
		NameDescending,
		RareAscending,
		RareDescending,
	}

	protected TypePullDownCostume typePullDownValueCostume;
	protected SortPullDownCostume sortPullDownValueCostume;
	/// <summary>
	/// タイププルダウン(着ぐるみ)
	/// </summary>
	protected TypePullDownCostume[] typeCostumeArray
	{
		get
		{
			return (TypePullDownCostume[])Enum.GetValues(typeof(TypePullDownCostume));
		}
	}
	
	/// <summary>
	/// Maps the costume pulldown choice to the matching part test on the item. All uses the generic
	/// All sort flag, and an unknown value keeps nothing.
	/// </summary>
	protected bool testCostumeType( ItemData what )
	{
		switch( typePullDownValueCostume ){
		case TypePullDownCostume.All: return what.TestSortFlag(ItemSortFlags.All);
		case TypePullDownCostume.Costume: return what.IsCostume;
		case TypePullDownCostume.Head: return what.IsHead;
		case TypePullDownCostume.Face: return what.IsGlass;
		case TypePullDownCostume.Back: return what.IsShoulder;
		case TypePullDownCostume.Hip: return what.IsHip;
		}
		return false;
	}
	
	protected override List<ItemData> getItemList()
	{
		if( itemList != null ){
			return itemList.FindAll(f=>testCostumeType(f));
		}
		return null;
	}
	
	protected override void initializeTypePullDown()
	{
		if( TypePullDown != null ){
			TypePullDown.Clear();
			foreach(TypePullDownCostume type in typeCostumeArray){
				TypePullDown.AddItem(type.GetLabelText());
			}
			TypePullDown.value = TypePullDown.items[0];
			updateTypePullDownValue();
		}
	}
	
	/// <summary>
	/// Uses the same label-to-value matching as the base but writes typePullDownValueCostume; the
	/// base typePullDownValue is not updated here.
	/// </summary>
	protected override void updateTypePullDownValue()
	{
		typePullDownValueCostume = TypePullDownCostume.All;
		if( TypePullDown != null && TypePullDown.value != null ){
			string value = TypePullDown.value;
			foreach(TypePullDownCostume type in typeCostumeArray){
				string type_text = type.GetLabelText();
				if( value.Equals(type_text) ){
					typePullDownValueCostume = type;
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// ソートプルダウン項目の種類
	/// </summary>
	protected static string getSortPullDownText( SortPullDownCostume category )
	{
		switch( category ){
		case SortPullDownCostume.NameAscending: return SystemText.SortNameAscending.GetText();
		case SortPullDownCostume.NameDescending: return SystemText.SortNameDescending.GetText();
		case SortPullDownCostume.RareAscending: return SystemText.SortRareAscending.GetText();
		case SortPullDownCostume.RareDescending: return SystemText.SortRareDescending.GetText();
		default: return SystemText.SortRareAscending.GetText();
		}
	}
	
	protected override void initializeSortPullDown()
	{
		if( SortPullDown != null ){
			SortPullDown.Clear();
			foreach( SortPullDownCostume type in Enum.GetValues(typeof(SortPullDownCostume)) ){
				SortPullDown.AddItem( getSortPullDownText(type) );
			}
			SortPullDown.value = SortPullDown.items[0];
			updateSortPullDownValue();
		}
	}
	
	protected override void updateSortPullDownValue()
	{
		// Defaults to RareAscending. An empty pulldown value falls back to the first listed item,
		// which after initializeSortPullDown is the NameAscending text.
		sortPullDownValueCostume = SortPullDownCostume.RareAscending;
		string text = null;
		if( SortPullDown != null ){
			text = SortPullDown.value;
			if( string.IsNullOrEmpty(text) && SortPullDown.items.Count > 0){
				text = SortPullDown.items[0];
			}
		}
		if( !string.IsNullOrEmpty(text) ){
			foreach( SortPullDownCostume type in Enum.GetValues(typeof(SortPullDownCostume)) ){
				if( text.Equals( getSortPullDownText(type) ) ){
					sortPullDownValueCostume = type;
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Name sorts use string.Compare, with the operands swapped for descending. Rarity sorts
	/// subtract: rarity 3 against 5 gives -2 ascending and 2 descending. Ties on the chosen key
	/// fall through to ascending id.
	/// </summary>
	protected override int pulldownSortFunc( ItemData a, ItemData b )
	{
		switch (sortPullDownValueCostume) {
		case SortPullDownCostume.NameAscending:
		case SortPullDownCostume.NameDescending:
			if( a.Name.Equals(b.Name) == false ){
				return sortPullDownValueCostume==SortPullDownCostume.NameAscending ? string.Compare(a.Name, b.Name) : string.Compare(b.Name, a.Name);
			}
			break;
		
		case SortPullDownCostume.RareAscending:
		case SortPullDownCostume.RareDescending:
		{
			int cc = a.Rarity;
			int cd = b.Rarity;
			if( cc != cd ){
				return sortPullDownValueCostume==SortPullDownCostume.RareAscending ? cc-cd : cd-cc;
			}
		}	break;
		}

		return (int)(a.Id - b.Id);
	}
}


public class DungeonBoostItemListCell : ItemListCell
{
	public GameObject UseMark;

	DungeonData dungeonData { get { return ((DungeonBoostItemListPanel)parentPanel).Data; } }

	public override void Initialize( ItemListPanel parentPanel, ItemData item )
	{
		base.Initialize( parentPanel, item );

		// The boost of this item's type that is already active in the dungeon, if there is one.
		ItemData use_item = dungeonData.GetBoostItem(item.Type);
		
		// Full alpha when no boost of this type is active. For StatusBoost, ExpBoost and
		// Regenerate it is also full when the active one has a smaller EffectValue: active 30
		// against item 60 is full, while 30 against 30 is dimmed to 0.5. Any other type with an
		// active boost is dimmed.
		bool fullRecovery = false;
		if( use_item.IsExist ){
			if( use_item.Type == ItemType.StatusBoost || use_item.Type == ItemType.ExpBoost || use_item.Type == ItemType.Regenerate ){
				// 回復効果の持続時間を見る
				if( use_item.EffectValue < item.EffectValue ) {
					fullRecovery = true;
				}
			}
		} else {
			fullRecovery = true;
		}
		
		float alpha = fullRecovery ? 1f : 0.5f;
		if( ItemInfo.Icon != null ){
			ItemInfo.Icon.alpha = alpha;
		}
		foreach( UILabel label in GetComponentsInChildren<UILabel>() ){
			label.alpha = alpha;
		}
		
		if( UseMark != null ){
			// Marks the cell whose item is exactly the active boost.
			UseMark.gameObject.SetActive( use_item.Id == item.Id );
		}
	}
}

public class DungeonBoostItemListPanel : ItemListPanel
{
	DungeonData dungeonData = null;
	public DungeonData Data
	{
		get
		{
			// Found once from the party of the player's animal and then cached. While no party is
			// found it stays null and is looked up again on the next read.
			if( dungeonData == null ){
				PartyManager.PartyData party = WorldData.DungeonPartys.Find(WorldData.PlayerData.AnimalId);
				if( party != null ){
					dungeonData = party.Data;
				}
			}
			return dungeonData;
		}
	}

	/// <summary>
	/// Regenerate items are excluded from the list.
	/// </summary>
	static Predicate<ItemData> boostItemMatch = f => f.IsDungeonBoost && !(f.Type == ItemType.Regenerate);
	static Comparison<ItemData> boostItemComparison = delegate(ItemData x, ItemData y) {
		if( x.Type != y.Type ){
			return (int)x.Type - (int)y.Type;
		}
		
		// Within one type, an EffectValue of -1 sorts after every other value, so 60, -1 and 30
		// come out as 30, 60, -1. Equal values fall back to id.
		int px = (int)x.EffectValue;
		int py = (int)y.EffectValue;
		if( px != py ){
			if( px == -1 ) { return +1; }
			if( py == -1 ) { return -1; }
			return px - py;
		}
		
		return (int)(x.Id - y.Id);
	};
	protected override List<ItemData> getItemList()
	{
		// ダンジョンブーストアイテム以外の選択肢を削除
		List<ItemData> list = playerData.FindBagItemList(boostItemMatch);
		if( list != null && list.Count > 0 ){
			// 回復量の昇順に並び替え
			list.Sort(boostItemComparison);
			return list;
		}
		// An empty result is returned as null, which the base treats as no list: all cells are
		// destroyed and the no-cell label is updated.
		return null;
	}

	// ------------------------------------------------------------------------

	public void Initialize()
	{
		WorldData.PauseAllAnimals( WorldData.PauseMode.Etc );
		
		addCommonParts(SystemText.DungeonBoostItem.GetText(), true, true);
		
		// The no-cell text is set before the list is built, so an empty result shows it straight
		// away.
		setNoCellLabelText( SystemText.ItemSelectListNoCell.GetText() );
		
		initialize();
		
		createCellList();
	}
		
	public override void Close()
	{
		WorldData.ResumeAllAnimals( WorldData.PauseMode.Etc );

		base.Close();
	}
	
	public void ShopButtonClick()
	{
		playSE( "se_ok" );

		// When the shop closes, shopCloseDelegate refreshes the list so it matches the bag after
		// shopping.
		Root.AddShopPanel(108, shopCloseDelegate );
	}
	
	void shopCloseDelegate()
	{
		RefleshCellList();
	}
	
	public override void SelectCell( ItemListCell selectCell )
	{
		base.SelectCell( selectCell );

		// Acts only while the player still holds the item. The active-boost check here applies to
		// every type, unlike the cell's dimming, which compares EffectValue for only three types.
		if( playerData.CountItem(selectItem.Id) > 0 ){
			ItemData itemData = Data.GetBoostItem(selectItem.Type);
			
			bool fullRecovery = false;
			if( itemData.IsExist ){
				// 回復効果の持続時間を見る
				if( itemData.EffectValue < selectItem.EffectValue ) {
					fullRecovery = true;
				}
			} else {
				fullRecovery = true;
			}
			
			if( fullRecovery ){
				Root.AddItemUseConfirmPanel( selectItem, useItem, selectItem.UseConfirmText, selectItem.UseButtonText );
			}
			else {
				Root.AddAlertPanel(AbstractRoot.AlertType.Small, SystemText.AlreadyUsedItem.GetText(), new AlertPanel.ButtonParam(SystemText.Close.GetText(), gameObject, "alertCloseButtonClick", true, AtlasImage.button_foot_green));
			}
		}
	}
	
	/// <summary>
	/// Closes the panel whether or not the dungeon accepted the boost; the sound plays only on
	/// success.
	/// </summary>
	void useItem( ItemData item )
	{
		if( DungeonController.Instance.UseBoostItem(item.Id) )
		{
			playSE( "se_weaponmake" );
		}

		Close();
	}
}


/// <summary>
/// 個々のアイテム装備しているアイテムの詳細を常に表示する
/// </summary>
public class EquipItemInfoDrawer : ItemInfoDrawer
{
	public int Type;		// 0: 手に持っているもの, 1: 釣竿に付けているエサ, 2: ブーツ

	HumanData playerData { get { return WorldData.PlayerData; } }

	// 現在装備中のItemId
	uint currentItemId = 0;

	// 現在装備中のItemIdを取得
	uint equipItemId {
		get {
			// A Type outside 0 to 2 gives id 0 here and ItemData.None below.
			switch( Type ){
			case 0: return playerData.HandItemId;
			case 1: return playerData.FishingBaitItemId;
			case 2: return playerData.MoveSpeedItemId;
			}
			return 0;
		}
	}
	
	// 現在装備中のItemDataを取得
	ItemData equipItem {
		get {
			switch( Type ){
			case 0: return playerData.HandItem;
			case 1: return playerData.FishingBaitItem;
			case 2: return playerData.MoveSpeedItem;
			}
			return ItemData.None;
		}
	}
	
	void Start()
	{
		reflesh();
	}

	void Update()
	{
		// Checks the slot's equipped id every frame and redraws only when it differs from the last
		// one seen; Start draws once regardless.
		if( currentItemId != equipItemId ){
			currentItemId = equipItemId;

			reflesh();
		}
	}

	void reflesh()
	{
		Initialize( equipItem );
	}
}

/// <summary>
/// 個々に装備品一覧を表示するやつ
/// </summary>
public class EquipItemListPanel : ItemListPanel
{
	ItemBagPanel parentPanel;

	public void Initialize( ItemBagPanel parentPanel )
	{
		// initialize runs before parentPanel is stored; parentPanel is only needed later, by
		// SelectCell.
		initialize();
		this.parentPanel = parentPanel;

		createCellList();
	}

	/// <summary>
	/// Left empty, so this panel adds no mask collider.
	/// </summary>
	protected override void addMaskCollider() {
	}

	protected override List<ItemData> getItemList()
	{
		// Collects equipped ids in a fixed order: costume, each accessory type, fishing bait, then
		// the move-speed item, each as a count-1 entry. An id of 0 means an empty slot and is
		// skipped.
		List<ItemData> list = new List<ItemData>();

		uint equip_id = playerData.CurrentCostumeItemId;
		if( equip_id != 0 ) {
			list.Add( new ItemData(equip_id, 1));
		}

		foreach( AccessoryType type in AccessoryTypeExt.Types ){
			equip_id = playerData.GetCurrentAccessory(type);
			if( equip_id != 0 ){
				list.Add( new ItemData(equip_id, 1));
			}
		}

		equip_id = playerData.FishingBaitItemId;
		if( equip_id != 0 ){
			list.Add( new ItemData(equip_id, 1));
		}

		equip_id = playerData.MoveSpeedItemId;
		if( equip_id != 0 ){
			list.Add( new ItemData(equip_id, 1));
		}

		return list;
	}
	
	public override void SelectCell( ItemListCell selectCell )
	{
		base.SelectCell(selectCell);

		parentPanel.OpenEquipItemDetailsPanel( selectCell.Item );
	}
}

/// <summary>
/// 装備しているアイテム用
/// </summary>
public class EquipItemSelectListCell : ItemListCell
{
	public GameObject EquippedMark;

	public override void Initialize( ItemListPanel parentPanel, ItemData item )
	{
		base.Initialize( parentPanel, item );

		if( EquippedMark != null ){
			EquipItemSelectListPanel panel = parentPanel as EquipItemSelectListPanel;
			if( panel != null && panel.SelectedItemInfo != null ){
				// The mark follows the item shown in the panel's SelectedItemInfo, not the list
				// selection.
				EquippedMark.SetActive( panel.SelectedItemInfo.Item.Id == item.Id );
			}
		}
	}
}

/// <summary>
/// 装備しているアイテムのみの選択リスト
/// </summary>
public class EquipItemSelectListPanel : ItemSelectListPanel
{
	public UILabel EquipItemLabel;
	public ItemInfoDrawer SelectedItemInfo;
	bool isHandItem = false;

	public void Initialize( Predicate<ItemData> match, string title, string message, string equipItem, bool isHandItem, uint shopNo, ItemData defaultItem, UseDelegate useDelegate=null, AbstractPanel.CloseDelegate closeDelegate=null )
	{
		this.isHandItem = isHandItem;

		if( EquipItemLabel != null ){
			EquipItemLabel.text = equipItem;
		}
		if( SelectedItemInfo != null ){
			SelectedItemInfo.Initialize( defaultItem );
		}
		// toUseItem is set after the base Initialize, so it holds defaultItem once setup ends.
		Initialize( FilterChangeMode.Item, match, useDelegate, false, title, message, shopNo, closeDelegate );
		toUseItem = defaultItem;
	}

	/// <summary>
	/// 所持アイテム選択
	/// </summary>
	public override void SelectCell( ItemListCell selectCell )
	{
		// Toggles the shown item: picking the one already shown, or passing null from the info
		// button, clears it to ItemData.None. The base SelectCell is not called, so
		// ItemListPanel's selected cell is left unchanged.
		ItemData selected = (selectCell != null) ? selectCell.Item : ItemData.None;

		if( SelectedItemInfo != null ){
			ItemData currentItem = SelectedItemInfo.Item;

			if( currentItem.IsExist && SelectedItemInfo.Item.Id == selected.Id ){
				selected = ItemData.None;
			}

			toUseItem = selected;

			// ★アイテム使用(select)★
			SelectedItemInfo.Initialize( selected );
		}

		// For the hand slot, the player's hand item follows the choice at once, either set or
		// removed.
		if( isHandItem ){
			if( selected.IsExist ){
				playerData.SetHandItem(selected, true);
			} else {
				playerData.RemoveHandItem(true);
			}
		}

		// Rebuilds the cells so each EquippedMark matches the newly shown item.
		RefleshCellList();
	}

	public void SelectedItemInfoButtonClick()
	{
		playSE( "se_cancel" );
		SelectCell(null);
	}
	
	// 操作をオフ
	public override void CloseButtonClick()
	{
		// The close request is ignored while HttpSystem reports no reachability.
		if( HttpSystem.IsReachable ){
			base.CloseButtonClick();
		}
	}
}
