using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The master tables the server ships (stubs/GameServer/Master, issue 13), loaded as the title loads them: a new game finds
// something to buy, missions, guides, a login bonus, caravans and the running limited event, through the panels' handlers.
[Collection("Game")]
public class MasterDataTests : IDisposable
{
	readonly MaintenanceRoot root;
	readonly HumanData pc;

	public MasterDataTests()
	{
		GameFixture.Masters();
		pc = SocietyTests.FreshWorld();	// a newcomer, as character creation leaves him
		root = new GameObject("UI Root").AddComponent<MaintenanceRoot>();
		Engine.Step(0.1f);
	}

	public void Dispose()
	{
		foreach (AbstractPanel open in root.FindPanels<AbstractPanel>()) open.Close();
		UnityEngine.Object.Destroy(root.gameObject);
		Engine.Step(0.1f);
	}

	T open<T>(GameObject go) where T : Component { return go.GetComponent<T>(); }

	[Fact]
	public void PortShopSellsForGoldUntilTheMoneyRunsShort()
	{
		var shop = new ShopData(ShopData.WialaShopId, pc);
		Assert.Equal(4, shop.Count);
		Assert.Equal(500, pc.Money);	// the starting money of the distribution table
		MasterShop bait = shop.ListShop.Single(s => s.ArticleId == ItemLabel.FishingBait), club = shop.ListShop.Single(s => s.IsWeapon);
		for (int i = 0; i < 2; i++) open<ShopBuyConfirmPanel>(root.AddShopBuyConfirmPanel(bait)).BuyButtonClick();
		Assert.Equal(480, pc.Money);
		Assert.Equal(2, pc.CountItem(ItemLabel.FishingBait));

		open<ShopBuyConfirmPanel>(root.AddShopBuyConfirmPanel(club)).BuyButtonClick();	// 600 gold: too dear
		Assert.Equal(480, pc.Money);
		Assert.False(pc.IsHaveWeapon(club.ArticleId));

		// the charges shops list only their gem and ad rows; the trade shops only their exchanges
		Assert.All(new ShopData(ShopData.DefaultChargesShopId, pc).ListShop, s => Assert.True(s.IsChargesPay));
		Assert.All(new ShopData(ShopData.TradeShopItemId, pc).ListShop, s => Assert.Equal(ItemLabel.Amber, s.MaterialItemId_1));
	}

	[Fact]
	public void MissionBoardTakesTheShippedMissions()
	{
		var board = open<MissionListPanel>(root.AddMissionListPanel(null));
		board.UpdateButtonClick();
		Assert.Equal(new uint[] { 1, 2, 205, QuestData.UnlockWarpButtonQuestId }, pc.ListCurrentQuest.Select(q => q.QuestID).OrderBy(id => id));
	}

	[Fact]
	public void GuideListOpensTheGuideOfABook()
	{
		var list = open<GuideListPanel>(root.AddGuideListPanel());
		var cell = new GameObject("cell").AddComponent<GuideListCell>();
		Assert.Equal(new[] { "Getting started", "Shops" }, Master.GuideBook.Select(b => b.Title));
		cell.Initialize(list, Master.GuideBook.Last());
		list.SelectCell(cell);
		Assert.NotNull(root.FindPanels<GuidePanel>().SingleOrDefault());
		Assert.NotNull(Master.GetGuideRecord(cell.GuideBook.GuideId));
	}

	[Fact]
	public void CaravansAreListedWithWhatTheyCost()
	{
		var list = open<OfflineActionListPanel>(root.OpenOfflineActionList(true));
		Assert.Equal(new uint[] { 31, 32 }, OfflineData.ListALL.Select(c => c.ID));
		OfflineData.OfflineInfo river = OfflineData.ListALL.First();
		Assert.True(river.IsHaveMoney && river.IsHaveMaterialItem);	// 100 of the starting 500 gold, no material
	}

	[Fact]
	public void RunningEventIsTheCaveFestivalAndItsPortalStaysOpen()
	{
		MasterLimitedEvent running = Master.GetLimitedEventRecord();
		Assert.True(running.IsDungeon && running.IsHoldingPeriod);
		Assert.NotNull(Master.GetDungeonRecord(AreaName.dungeon_event_1));
		bool? quit = null;
		open<LimitedEventPortalPanel>(root.AddLimitedEventPortalPanel(running, q => quit = q));
		Assert.Null(quit);	// the running event's portal stays open for its party
		Assert.NotNull(root.FindPanels<LimitedEventPortalPanel>().SingleOrDefault());
	}

	// a first start, a buy and a draw on the shipped rows read only labels their enums know: the version table the buy
	// confirmation loads again asks for no cache clear (MasterRequest asks for one once EnumUtility has met an unknown label)
	[Fact]
	public void StartBuyAndDrawLeaveTheCacheWhole()
	{
		GameFixture.System.SaveDataInfo.IsNeedCacheClear = false;
		GameFixture.System.FileManager.DeleteFiles("c_*");	// every table loaded from the server, as at a first start
		Master.Initialize();
		GameFixture.LoginGuest();
		GameFixture.Masters();
		MasterShop bait = new ShopData(ShopData.WialaShopId, pc).ListShop.Single(s => s.ArticleId == ItemLabel.FishingBait);
		open<ShopBuyConfirmPanel>(root.AddShopBuyConfirmPanel(bait)).BuyButtonClick();
		Assert.True(pc.UseItem(ItemLabel.FishingBait));	// on the rod
		Assert.NotNull(new FishingData(pc).LotteryFish);
		Assert.True(GameFixture.Until(() => ValbenixGem.refCheckMaintenance.IsFinished));
		Assert.False(GameFixture.System.SaveDataInfo.IsNeedCacheClear);
	}

	// every id a shipped row names is held by its table, so each job's lookups find their rows
	[Fact]
	public void ShippedRowsNameOnlyRowsThatExist()
	{
		WorldData.SaveData.Today = new GameDate(192, 5, GameDate.Hour.Afternoon);
		foreach (uint shopNo in new uint[] { 1, 2, 3, 4, 5, 6, 100, 101, 102, 114, 117, 125, 210, 211, 214 })
			Assert.All(Master.GetShopRecords(shopNo), s => Assert.NotNull(s.Name));
		foreach (uint id in new uint[] { ItemLabel.PremiumTicket, ItemLabel.CurrencyTradeShop4, ItemLabel.MigrantPassport, ItemLabel.CostumeGachaTicketNormal, ItemLabel.WheatSeed })
			Assert.NotNull(Master.GetItemRecord(id));
		Assert.True(Master.IsPremium(ItemLabel.PremiumTicket));
		Assert.NotNull(Master.GetItemRecord(Master.GetFishRecord(Master.GetFishLotteryResult((uint)Master.GetItemRecord(ItemLabel.FishingBait).EffectValue, MasterFishLottery.LotteryAttribute.Hit).FishId).ItemId));
		Assert.NotEmpty(Master.GetCropRecords((uint)Master.GetItemRecord(ItemLabel.WheatSeed).EffectValue));
		// the cave's and the river's foes, and what they leave
		foreach (uint lottery in new uint[] { ZoneData.GetEnemyLotteryId(WorldData.Tag.Mine, AreaName.area_cave1), ZoneData.GetEnemyLotteryId(WorldData.Tag.Mine, AreaName.area_fomos), 1 })
		{
			MasterEnemyGroup group = Master.GetEnemyGroupRecord(Master.GetEnemyLotteryResult(lottery, pc).EnemyGroupId);
			Assert.NotNull(Master.GetEnemyRecord(group.EnemyId_2));
			Assert.NotNull(Master.GetItemRecord(Master.GetRewardLotteryResult(group.RewardLotteryId, pc).ArticleId));
		}
		MasterDungeon cave = Master.GetDungeonRecord(AreaName.dungeon_1);
		MasterDungeonStage stage = Master.GetDungeonStageRecord(cave.Id, cave.FirstStageId);
		Assert.NotNull(Master.GetEnemyGroupRecord(stage.BossGroupId));
		Assert.NotNull(Master.GetTrapRecord(Master.GetTrapLotteryResult(stage.TrapLotteryId).TrapId));
		Assert.All(Master.Loginbonus, b => Assert.NotNull(Master.GetItemRecord(b.ItemId)));
	}
}
