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
	const uint Tonic = 9501, Herb = 9502, Salve = 9503, Shell = 9504, Cloth = 9505, Amber = ItemLabel.Amber;

	internal static void rows<T>(string json, Func<Dictionary<string, object>, T> make, Action<T> add)
	{
		foreach (var row in ((Dictionary<string, object>)MiniJSON.Json.Deserialize(json)).Values) add(make((Dictionary<string, object>)row));
	}

	public ItemTests()
	{
		pc = GameFixture.Player();
		root = new GameObject("UI Root").AddComponent<MaintenanceRoot>();
		Engine.Step(0.1f);
		rows("{\"1\":{\"item_id\":\"9501\",\"name\":\"Tonic\",\"type\":\"FatigueRecovery\",\"attribute\":\"Bag\",\"effect_value\":\"5\",\"price\":\"5\"},"
			+ "\"2\":{\"item_id\":\"9502\",\"name\":\"Herb\",\"type\":\"Materials\",\"attribute\":\"Bag\",\"point_type\":\"Amber\",\"point\":\"4\",\"flags\":\"1\"},"
			+ "\"3\":{\"item_id\":\"9503\",\"name\":\"Salve\",\"type\":\"Materials\",\"attribute\":\"Bag\"},"
			+ "\"4\":{\"item_id\":\"9504\",\"name\":\"Shell\",\"type\":\"Materials\",\"attribute\":\"Bag\",\"dict_type\":\"Fossil\"},"
			+ "\"5\":{\"item_id\":\"9505\",\"name\":\"Cloth\",\"type\":\"Materials\",\"attribute\":\"Bag\"},"
			+ "\"6\":{\"item_id\":\"3200\",\"name\":\"Amber\",\"type\":\"Materials\"}}",
			r => new MasterItem(r), Master.AddItemRecord);
		rows("{\"1\":{\"id\":\"9601\",\"finished_item_id\":\"9503\",\"material_item_id_1\":\"9502\",\"material_num_1\":\"2\",\"material_item_id_2\":\"9505\",\"material_num_2\":\"1\",\"place\":\"Craft\",\"rank\":\"None\",\"tab\":\"1\"}}",
			r => new MasterItemFusion(r), Master.AddItemFusionRecord);
		foreach (uint id in new[] { Tonic, Herb, Salve, Shell, Cloth, Amber }) pc.AddItem(id, -pc.CountItem(id));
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

	MasterItemFusion fusion { get { return Master.ItemFusion.Single(f => f.Id == 9601); } }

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
		pc.AddItem(Herb, 5);
		pc.AddItem(Cloth, 1);
		fuseAtTheCraftBench();
		Assert.Equal(1, pc.CountItem(Salve));
		Assert.Equal(3, pc.CountItem(Herb));
		Assert.Equal(0, pc.CountItem(Cloth));
		Assert.Empty(root.FindPanels<ItemFusionListPanel>());	// the list closes after making
	}

	[Fact]
	public void FusionIsRefusedWhenEitherMaterialIsShort()
	{
		pc.AddItem(Herb, 5);
		Assert.False(KitchenData.TestCooking(pc, fusion, 1));	// no cloth
		fuseAtTheCraftBench();
		Assert.Equal(0, pc.CountItem(Salve));
		Assert.Equal(5, pc.CountItem(Herb));

		pc.AddItem(Herb, -4);
		pc.AddItem(Cloth, 1);
		Assert.False(KitchenData.Cooking(pc, fusion, 1));	// one herb of two
		Assert.Equal(1, pc.CountItem(Herb));
		Assert.Equal(1, pc.CountItem(Cloth));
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

	[Fact]
	public void DictionaryRecordsANewDictionaryItemOnceAndOnTheServer()
	{
		GameFixture.LoginGuest();
		User.DictItem = null;
		pc.AddItem(Herb, 1);
		Assert.Null(User.DictItem);	// not a dictionary item
		pc.AddItem(Shell, 1);
		Assert.Equal(Shell, User.DictItem.Single().ItemId);
		pc.AddItem(Shell, -1);
		pc.AddItem(Shell, 1);
		Assert.Single(User.DictItem);
		idle();
		Assert.Contains("9504", File.ReadAllText(Path.Combine(GameFixture.ServerFolder, WorldData.MyAccountNumber.ToString(), User.GetName(User.Type.Dict) + ".json")));
	}

	[Fact]
	public void ItemIsRenamedOnlyOnceAndOnlyWhenItsFlagAllows()
	{
		GameFixture.LoginGuest();
		User.RenameItem = null;
		Assert.False(User.IsEnableRename(Shell));	// no rename flag
		Assert.True(User.IsEnableRename(Herb));
		Assert.True(User.ChangeItemName(Herb, "Mint"));
		Assert.Equal("Mint", Master.GetItemRecord(Herb).Name);
		Assert.False(User.IsEnableRename(Herb));
		Assert.False(User.ChangeItemName(Herb, "Sage"));
		idle();
		Assert.Equal("Mint", Master.GetItemRecord(Herb).Name);	// the server's answer keeps it
	}

	// --- weapons (J23): the change list and the recycle list, kept in User.Weapon and written to the server (write.php)

	const uint Sword = 9701, Sabre = 9702, Metal = 3202;

	void weapons()
	{
		GameFixture.LoginGuest();
		User.Weapon = null;
		rows("{\"1\":{\"id\":\"9701\",\"name\":\"Sword\",\"attribute\":\"Slash\",\"rarity\":\"1\",\"power\":\"10\"},"
			+ "\"2\":{\"id\":\"9702\",\"name\":\"Sabre\",\"attribute\":\"Slash\",\"rarity\":\"2\",\"power\":\"12\",\"point\":\"15\"}}",
			r => new MasterWeapon(r), Master.AddWeaponRecord);
		rows("{\"1\":{\"item_id\":\"3202\",\"name\":\"Metal\",\"type\":\"Materials\"}}", r => new MasterItem(r), Master.AddItemRecord);
		pc.AddItem(Metal, -pc.CountItem(Metal));
		Assert.True(pc.AddWeapon(Sword));
		Assert.True(pc.AddWeapon(Sabre));
		Assert.False(pc.AddWeapon(Sabre));	// held already
	}

	static WeaponListCell cell(WeaponListPanel list, uint weaponId)
	{
		var c = new GameObject("cell").AddComponent<WeaponListCell>();
		c.Initialize(list, User.Weapon.Single(w => w.WeaponId == weaponId));
		return c;
	}

	[Fact]
	public void ChangedWeaponIsTheOnlyOneEquippedAndIsSaved()
	{
		weapons();
		Assert.Equal(Sword, User.EquippedWeapon.WeaponId);	// the first weapon is equipped when none is
		var list = root.AddWeaponChangeListPanel().GetComponent<WeaponChangeListPanel>();
		list.SelectCell(cell(list, Sabre));
		list.DecisionButtonClick();
		Assert.Equal(Sabre, pc.WeaponId);
		Assert.Single(User.Weapon, w => w.IsEquipped);
		idle();
		var saved = (Dictionary<string, object>)MiniJSON.Json.Deserialize(File.ReadAllText(Path.Combine(GameFixture.ServerFolder, WorldData.MyAccountNumber.ToString(), User.GetName(User.Type.Weapon) + ".json")));
		Assert.Equal("1", ((Dictionary<string, object>)saved[Sabre.ToString()])["equip_flag"]);
		Assert.Equal("0", ((Dictionary<string, object>)saved[Sword.ToString()])["equip_flag"]);
	}

	[Fact]
	public void RecyclePaysTheWeaponsPointsInMetalAndRefusesAWeaponWithoutPoints()
	{
		weapons();
		var list = root.AddWeaponRecycleListPanel().GetComponent<WeaponRecycleListPanel>();
		list.SelectCell(cell(list, Sword));	// no points: not recyclable
		root.FindPanels<WeaponRecycleConfirmPanel>().Single().DecisionButtonClick();
		Assert.False(User.Weapon.Single(w => w.WeaponId == Sword).IsDelete);
		root.FindPanels<WeaponRecycleConfirmPanel>().Single().Close();
		Engine.Step(0.1f);

		list.SelectCell(cell(list, Sabre));
		root.FindPanels<WeaponRecycleConfirmPanel>().Single().DecisionButtonClick();
		Assert.True(User.Weapon.Single(w => w.WeaponId == Sabre).IsDelete);
		Assert.Equal(15, pc.CountItem(Metal));
		Assert.Equal(Sword, User.EquippedWeapon.WeaponId);
	}
}
