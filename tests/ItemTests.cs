using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Managing items (J22): the hand item and its use, item fusion at a workshop, exchanging items for amber,
// the item dictionary and renaming; weapons (J23): the change list and recycling. Through the panels' own button
// methods and the HumanData/User calls they make.
[Collection("Game")]
public class ItemTests : IDisposable
{
	readonly MaintenanceRoot root;
	readonly HumanData pc;
	// the shipped tonic, herb (amber points), whetstone made of iron ore and wood at the craft bench, shell fossil and notebook (renameable)
	const uint Tonic = 3900, Herb = 540, Whetstone = 3300, Ore = ItemLabel.Metal1, Wood = 1, Shell = 750, Notebook = 2600, Amber = ItemLabel.Amber;

	public ItemTests()
	{
		pc = GameFixture.Player();
		root = new GameObject("UI Root").AddComponent<MaintenanceRoot>();
		Engine.Step(0.1f);
		GameFixture.Masters();
		foreach (uint id in new[] { Tonic, Herb, Whetstone, Ore, Wood, Shell, Amber }) pc.AddItem(id, -pc.CountItem(id));
		pc.RemoveHandItem();
		// the small alert as authored carries the alert script (the blank placeholder guesses scripts by prefab name only)
		GameObject small = ResourceLoad.Prefab("Panel/SmallAlertPanel");
		if (small.GetComponent<AlertPanel>() == null) small.AddComponent<AlertPanel>();
	}

	public void Dispose()
	{
		foreach (AbstractPanel open in root.FindPanels<AbstractPanel>()) open.Close();	// each resumes the world it paused
		UnityEngine.Object.Destroy(root.gameObject);
		Engine.Step(0.1f);
	}

	static void idle() { GameFixture.Until(() => !GameFixture.System.HttpManager.IsCommunication); }

	// the hand item's Use button (HandItemDrawer on the bag panel)
	static void useHandItem() { new GameObject("HandItem").AddComponent<HandItemDrawer>().UseButtonClick(); }

	[Fact]
	public void HeldTonicIsUsedFromTheHandAndSpendsOne()
	{
		pc.AddItem(Tonic, 2);
		Assert.True(pc.SetHandItem(Tonic));
		Assert.Equal(Tonic, pc.HandItem.Id);
		pc.AddFatigue(pc.MaxFatigue);
		int tired = pc.NowFatigue;

		useHandItem();
		Assert.Equal(tired - 5, pc.NowFatigue);
		Assert.Equal(1, pc.CountItem(Tonic));
	}

	[Fact]
	public void HandHoldsOnlyHeldBagItemsAndATonicIsRefusedWhenRested()
	{
		pc.SetHandItem(Tonic);	// not in the bag
		Assert.Equal(0u, pc.HandItemId);
		pc.AddItem(Amber, 1);
		Assert.False(pc.SetHandItem(Amber));	// not a bag item
		Assert.Equal(0u, pc.HandItemId);

		pc.AddItem(Tonic, 1);
		pc.SetHandItem(Tonic);
		pc.AddFatigue(-pc.MaxFatigue);
		useHandItem();
		Assert.Equal(1, pc.CountItem(Tonic));	// not tired: an alert instead of a use
		Assert.Single(root.FindPanels<AlertPanel>());

		pc.AddItem(Tonic, -1);
		Assert.Equal(ItemData.None.Id, pc.HandItem.Id);	// used up: the hand is empty
	}

	MasterItemFusion fusion { get { return Master.ItemFusion.Single(f => f.Place == FusionPlace.Craft); } }

	// The workshop's list: the recipe's confirmation (from the list's cell) and its Make button.
	void fuseAtTheCraftBench()
	{
		var list = root.AddItemFusionListPanel(FusionPlace.Craft, false).GetComponent<ItemFusionListPanel>();
		var cell = new GameObject("cell").AddComponent<ItemFusionListCell>();
		cell.Initialize(list, fusion);
		list.SelectCell(cell);
		root.FindPanels<ItemFusionConfirmPanel>().Last().FusionButtonClick();
	}

	[Fact]
	public void FusionTurnsTheRecipesMaterialsIntoItsItem()
	{
		pc.AddItem(Ore, 5);
		pc.AddItem(Wood, 1);
		fuseAtTheCraftBench();
		Assert.Equal(1, pc.CountItem(Whetstone));
		Assert.Equal(3, pc.CountItem(Ore));
		Assert.Equal(0, pc.CountItem(Wood));
		Assert.Empty(root.FindPanels<ItemFusionListPanel>());	// the list closes after making
	}

	[Fact]
	public void FusionIsRefusedWhenEitherMaterialIsShort()
	{
		pc.AddItem(Ore, 5);
		Assert.False(KitchenData.TestCooking(pc, fusion, 1));	// no wood
		fuseAtTheCraftBench();
		Assert.Equal(0, pc.CountItem(Whetstone));
		Assert.Equal(5, pc.CountItem(Ore));

		pc.AddItem(Ore, -4);
		pc.AddItem(Wood, 1);
		Assert.False(KitchenData.Cooking(pc, fusion, 1));	// one ore of two
		Assert.Equal(1, pc.CountItem(Ore));
		Assert.Equal(1, pc.CountItem(Wood));
	}

	[Fact]
	public void ExchangeForAmberPaysThePointsWhenTheListCloses()
	{
		pc.AddItem(Herb, 5);
		var list = root.AddItemToAmberListPanel().GetComponent<ItemToAmberListPanel>();
		var cell = new GameObject("cell").AddComponent<ItemListCell>();
		cell.Initialize(list, pc.FindBagItem(Herb));
		list.SelectCell(cell);
		var confirm = root.FindPanels<ItemDeliveryConfirmPanel>().Single();
		confirm.AllButtonClick();
		confirm.DeliveryButtonClick();
		root.FindPanels<ItemGetPanel>().Single().Close();
		Assert.Equal(0, pc.CountItem(Herb));
		Assert.Equal(0, pc.CountItem(Amber));	// paid when the list closes
		list.Close();
		Assert.Equal(20, pc.CountItem(Amber));	// 5 herbs at 4
	}

	// Where the herb and the fossil come from: the flower shop sells the herb (for the amber exchange), the cave's treasure
	// holds the shell fossil (for the dictionary).
	[Fact]
	public void HerbIsBoughtAtTheFlowerShopAndTheCavesTreasureHoldsTheFossil()
	{
		pc.Money = 100;
		MasterShop herb = new ShopData(ShopData.FlowerShopId, pc).ListShop.Single(s => s.ArticleId == Herb);
		root.AddShopBuyConfirmPanel(herb).GetComponent<ShopBuyConfirmPanel>().BuyButtonClick();
		Assert.True(pc.FindBagItem(Herb).IsCanDelivery(ItemPointType.Amber));
		MasterDungeonStage cave = Master.GetDungeonStageRecord(1, 1);
		Assert.Contains(Shell, Enumerable.Range(0, 50).Select(i => Master.GetRewardLotteryResult(cave.RewardLotteryId, pc).ArticleId));
	}

	// The glasses a new character may wear (CompanyTraveler, one in four) are named in the bag's equipped list.
	[Fact]
	public void BagNamesTheGlassesANewCharacterWears()
	{
		pc.SetAccessory(AccessoryType.Glass, ItemLabel.InitialGlass, false);
		var bag = root.AddItemBagPanel().GetComponent<ItemBagPanel>();
		Assert.Contains("Glasses", bag.EquipItemPanel.GetComponentsInChildren<ItemListCell>().Select(c => c.Item.Name));
		pc.RemoveAccessory(AccessoryType.Glass);
		pc.AddItem(ItemLabel.InitialGlass, -pc.CountItem(ItemLabel.InitialGlass));
	}

	// The bookshelf (BookListPanel) holds the chronicle, which opens the kingdom's history.
	[Fact]
	public void ChronicleOnTheShelfOpensTheHistory()
	{
		var shelf = root.AddBookListPanel().GetComponent<BookListPanel>();
		ItemListCell book = shelf.GetComponentsInChildren<ItemListCell>().Single();
		Assert.Equal("Chronicle of the kingdom", book.Item.Name);
		shelf.SelectCell(book);
		Assert.Single(root.FindPanels<HistoryListPanel>());
	}

	[Fact]
	public void DictionaryRecordsANewDictionaryItemOnceAndOnTheServer()
	{
		GameFixture.LoginGuest();
		User.DictItem = null;
		pc.AddItem(Tonic, 1);
		Assert.Null(User.DictItem);	// not a dictionary item
		pc.AddItem(Shell, 1);
		Assert.Equal(Shell, User.DictItem.Single().ItemId);
		pc.AddItem(Shell, -1);
		pc.AddItem(Shell, 1);
		Assert.Single(User.DictItem);
		idle();
		Assert.Contains("750", File.ReadAllText(Path.Combine(GameFixture.ServerFolder, WorldData.MyAccountNumber.ToString(), User.GetName(User.Type.Dict) + ".json")));
	}

	[Fact]
	public void ItemIsRenamedOnlyOnceAndOnlyWhenItsFlagAllows()
	{
		GameFixture.LoginGuest();
		User.RenameItem = null;
		Assert.False(User.IsEnableRename(Shell));	// no rename flag
		Assert.True(User.IsEnableRename(Notebook));
		Assert.True(User.ChangeItemName(Notebook, "Mint"));
		Assert.Equal("Mint", Master.GetItemRecord(Notebook).Name);
		Assert.False(User.IsEnableRename(Notebook));
		Assert.False(User.ChangeItemName(Notebook, "Sage"));
		idle();
		Assert.Equal("Mint", Master.GetItemRecord(Notebook).Name);	// the server's answer keeps it
	}

	// --- weapons (J23): the change list and the recycle list, kept in User.Weapon and written to the server (write.php)

	const uint Sword = 1, Club = 2, Coin = ItemLabel.CurrencyTradeShop3;	// the shipped short sword (no points) and club (10 points)

	// Bought in town: the face catalogue (workshop) in hand opens the face panel (J24), the strength stone (weapon shop) is listed
	// by the enchant list (J23)
	[Fact]
	public void FaceCatalogueOpensTheFacePanelAndAStrengthStoneIsListedToEnchant()
	{
		const uint Stone = 3700;
		pc.Money = 400;
		pc.AddItem(Stone, -pc.CountItem(Stone));
		Assert.True(ShopData.Buy(pc, new ShopData(ShopData.WorkShopId, pc).ListShop.Single(s => s.ArticleId == ItemLabel.FaceChange), 1));
		Assert.True(ShopData.Buy(pc, new ShopData(ShopData.WeaponShopId, pc).ListShop.Single(s => s.ArticleId == Stone), 1));
		Assert.True(pc.SetHandItem(ItemLabel.FaceChange));
		useHandItem();
		Assert.Single(root.FindPanels<FaceChangePanel>());
		var enchant = root.AddEnchantChangeListPanel(pc).GetComponent<EnchantChangeListPanel>();
		Engine.Step(0.1f);
		Assert.Equal(Stone, Assert.Single(enchant.GetComponentsInChildren<ItemListCell>()).Item.Id);
	}

	void weapons()
	{
		GameFixture.LoginGuest();
		User.Weapon = null;
		pc.AddItem(Coin, -pc.CountItem(Coin));
		Assert.True(pc.AddWeapon(Sword));
		Assert.True(pc.AddWeapon(Club));
		Assert.False(pc.AddWeapon(Club));	// held already
	}

	static WeaponListCell cell(WeaponListPanel list, uint weaponId)
	{
		var c = new GameObject("cell").AddComponent<WeaponListCell>();
		c.Initialize(list, User.Weapon.Single(w => w.WeaponId == weaponId));
		return c;
	}

	// Smithing (WeaponFusionPanel): the weapon picked, a whetstone added and the decision's slide-in tapped away give the weapon the
	// stone's exp; the panel's close takes the stone
	[Fact]
	public void SmithingGivesTheWeaponItsMaterialsExp()
	{
		const uint Whetstone = 3300;
		weapons();
		pc.AddItem(Whetstone, 1 - pc.CountItem(Whetstone));
		var smith = root.AddWeaponFusionPanel().GetComponent<WeaponFusionPanel>();
		smith.BaseSelectPanel.SelectCell(cell(smith.BaseSelectPanel, Club));
		smith.BaseSelectPanel.DecisionButtonClick();
		smith.ItemSelectPanel.GetComponentsInChildren<WeaponFusionItemSelectCell>().Single(c => c.Item.Id == Whetstone).AddButtonClick();
		smith.ItemSelectPanel.DecisionButtonClick();
		smith.ConfirmPanel.DecisionButtonClick();
		Engine.Step(2.1f);	// its slide-in (a level up's, with particles), tapped away
		foreach (var effect in root.FindPanels<AbstractPanel>().Where(p => p is SlideInEffectPanel || p is SlideInParticleEffectPanel)) effect.SendMessage("ScreenButtonClick");
		Assert.Equal(10, User.Weapon.Single(w => w.WeaponId == Club).Exp);	// the shipped whetstone's 10
		smith.Close();
		Assert.Equal(0, pc.CountItem(Whetstone));
	}

	[Fact]
	public void ChangedWeaponIsTheOnlyOneEquippedAndIsSaved()
	{
		weapons();
		Assert.Equal(Sword, User.EquippedWeapon.WeaponId);	// the first weapon is equipped when none is
		var list = root.AddWeaponChangeListPanel().GetComponent<WeaponChangeListPanel>();
		list.SelectCell(cell(list, Club));
		list.DecisionButtonClick();
		Assert.Equal(Club, pc.WeaponId);
		Assert.Single(User.Weapon, w => w.IsEquipped);
		idle();
		var saved = (Dictionary<string, object>)MiniJSON.Json.Deserialize(File.ReadAllText(Path.Combine(GameFixture.ServerFolder, WorldData.MyAccountNumber.ToString(), User.GetName(User.Type.Weapon) + ".json")));
		Assert.Equal("1", ((Dictionary<string, object>)saved[Club.ToString()])["equip_flag"]);
		Assert.Equal("0", ((Dictionary<string, object>)saved[Sword.ToString()])["equip_flag"]);
	}

	[Fact]
	public void RecyclePaysTheWeaponsPointsInCoinsAndRefusesAWeaponWithoutPoints()
	{
		weapons();
		var list = root.AddWeaponRecycleListPanel().GetComponent<WeaponRecycleListPanel>();
		list.SelectCell(cell(list, Sword));	// no points: not recyclable
		root.FindPanels<WeaponRecycleConfirmPanel>().Single().DecisionButtonClick();
		Assert.False(User.Weapon.Single(w => w.WeaponId == Sword).IsDelete);
		root.FindPanels<WeaponRecycleConfirmPanel>().Single().Close();
		Engine.Step(0.1f);

		list.SelectCell(cell(list, Club));
		root.FindPanels<WeaponRecycleConfirmPanel>().Single().DecisionButtonClick();
		Assert.True(User.Weapon.Single(w => w.WeaponId == Club).IsDelete);
		Assert.Equal(10, pc.CountItem(Coin));
		Assert.Equal(Sword, User.EquippedWeapon.WeaponId);

		// the coins buy a skill at the coin exchange of the equipment menu; its medal exchange lists its goods
		const uint Bash = 2;
		User.Skill = null;
		var menu = root.AddEquipmentMenuPanel().GetComponent<EquipmentMenuPanel>();
		menu.TradeShop2ButtonClick();
		Engine.Step(0.1f);
		var medals = root.FindPanels<TradeShopListPanel>().Single();
		Assert.Contains(medals.GetComponentsInChildren<TradeShopListCell>(), c => c.ArticleType == ArticleType.Skill && c.ArticleId == Bash);	// the club is held
		medals.Close();
		menu.TradeShop3ButtonClick();
		Engine.Step(0.1f);
		var coins = root.FindPanels<TradeShopListPanel>().Single();
		coins.SelectCell(coins.GetComponentsInChildren<TradeShopListCell>().Single(c => c.ArticleType == ArticleType.Skill && c.ArticleId == Bash));
		root.FindPanels<ShopBuyConfirmPanel>().Single().BuyButtonClick();
		Assert.True(pc.IsHaveSkill(Bash));
		Assert.Equal(0, pc.CountItem(Coin));
	}
}
