using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Work in the field: fishing and the fishing competition (J19), growing a crop in a garden plot, on the family's farm and in
// the incubator (J20), the limited-time event's dates and its local points (J18), and the barber kit used in hand (J24). The player
// walks in area_port1 (as BattleTests loads it; the farm is in area_castletown_1); the rows are the server's shipped ones (the
// fishing bait's lottery, the wheat, the events).
[Collection("Game")]
public class FieldTests : IDisposable
{
	const uint Bait = 400, SmallFish = 318, BigFish = 319, Seed = 100, Barley = 200;
	const uint Lottery = 400, Crop = 100, Minnow = 1, Bass = 2, Giant = 3;
	readonly HumanData pc;
	readonly GameDate today;

	public FieldTests()
	{
		GameFixture.EnterPort();
		foreach (var got in UnityEngine.Object.FindObjectsOfType<ItemGetPanel>()) got.Close();	// the player taps the catch/reward away
		Assert.True(GameFixture.Until(() => { LifeTests.panel<GuidePanel>()?.Close(); return AreaController.Instance != null && AreaController.Instance.CurrentState == AreaController.State.Walking && WorldData.PlayerData.HumanObject != null; }));	// (the port's first guide closed)
		pc = WorldData.PlayerData;
		today = WorldData.SaveData.Today;
		WorldData.SaveData.Today = new GameDate(today.ValueYear, 5, GameDate.Hour.Afternoon);	// a plain spring afternoon (a morning's first koku calls the daily boost)
		GameFixture.Masters();
		foreach (uint id in new[] { Bait, SmallFish, BigFish, 320u, Seed, Barley }) pc.AddItem(id, -pc.CountItem(id));
	}

	public void Dispose()
	{
		WorldData.SaveData.Today = today;
	}

	[Fact]
	public void FishingWithBaitPutsTheCatchInTheBagAndUsesOneBait()
	{
		pc.AddItem(Bait, 3);
		Assert.True(pc.UseItem(Bait));	// the bait picked from the bag goes on the rod
		Assert.Equal(Bait, pc.FishingBaitItemId);
		var fishing = new FishingData(pc);
		MasterFish fish = fishing.LotteryFish;
		Assert.Contains(fish.FishId, new[] { Minnow, Bass });	// a miss or a hit in spring
		if (fish.Hp > 0) fishing.SetResult(FishingData.Result.Success);	// a bass is fought and won on the fishing panel
		pc.HumanObject.EndFishing(fishing);	// the cast's motion ends
		Assert.Equal(1, pc.CountItem(fish.ItemId));
		Assert.Equal(2, pc.CountItem(Bait));
	}

	// A bite with strength (a bass) is fought on the fishing panel after its big fish slide-in: pulls bring its strength to 0, the catch is bagged
	[Fact]
	public void BassIsFoughtOnTheFishingPanelToItsCatch()
	{
		FishingData fishing = bite(pc, Bass);
		pc.HumanObject.EndFishing(fishing);	// the cast's motion ends on a bite that fights
		FishingActionPanel fight = LifeTests.panel<FishingActionPanel>();
		Assert.True(GameFixture.Until(() => LifeTests.panel<SlideInEffectPanel>() != null));
		Engine.Step(1.1f);	// its slide-in, tapped away
		LifeTests.panel<SlideInEffectPanel>().ScreenButtonClick();
		Engine.Step(0.1f);
		LifeTests.panel<GuidePanel>()?.Close();	// the fishing guide, read
		for (int i = 0; i < 40 && fight; i++) { fight.ScreenButtonClick(); Engine.Step(0.1f); }
		Assert.False(fight);	// the fight ended by itself
		Assert.Equal(FishingData.Result.Success, fishing.GetResult());
		Assert.Equal(1, pc.CountItem(fishing.LotteryFish.ItemId));
		foreach (var got in UnityEngine.Object.FindObjectsOfType<ItemGetPanel>()) got.Close();
	}

	[Fact]
	public void FishLotteryDrawsFromTheBaitsTableByWeightAndSeason()
	{
		pc.AddItem(Bait, 1);
		pc.SetFishingBaitItem(Bait);
		for (int i = 0; i < 30; i++)
		{
			// the winter row never comes up in spring
			Assert.Contains(new FishingData(pc).LotteryFish.FishId, new[] { Minnow, Bass });
			Assert.Equal(Bass, Master.GetFishLotteryResult(Lottery, MasterFishLottery.LotteryAttribute.Hit).FishId);
			Assert.Equal(Minnow, Master.GetFishLotteryResult(Lottery, MasterFishLottery.LotteryAttribute.Miss).FishId);
		}
		WorldData.SaveData.Today = new GameDate(today.ValueYear, 24, GameDate.Hour.Afternoon);
		Assert.True(WorldData.SaveData.Today.IsWinter);
		int giants = 0;
		for (int i = 0; i < 60; i++) if (Master.GetFishLotteryResult(Lottery, MasterFishLottery.LotteryAttribute.Hit).FishId == Giant) giants++;
		Assert.InRange(giants, 1, 30);	// 1 of 6 in winter
		pc.AddItem(Bait, -1);
		Assert.Null(new FishingData(pc).LotteryFish);	// no bait left: nothing bites
	}

	[Fact]
	public void NpcFightWithAFishIsWonWhenItsStrengthLastsOnePull()
	{
		var npc = new HumanData("Cid", "Dale", WorldData.SaveData.Today, ProfileData.SexCode.Male, ProfileData.AgeAdult, null, null, AreaName.unknown, null);
		Assert.True(npc.FishingTensionMax >= 100);
		Assert.Equal(FishingData.Result.Success, fight(npc, Bass));	// 10 HP against 3 pulls of 5: spent at once
		Assert.Equal(FishingData.Result.None, fight(pc, Bass));	// the player fights it on the fishing panel
	}

	static FishingData.Result fight(HumanData who, uint fish)
	{
		return bite(who, fish).GetResult();
	}

	// the shipped bait cast until this fish bites (its table draws by chance)
	static FishingData bite(HumanData who, uint fish)
	{
		who.AddItem(Bait, 1);
		who.SetFishingBaitItem(Bait);
		var fishing = new FishingData(who);
		for (int i = 0; i < 100 && fishing.LotteryFish.FishId != fish; i++) fishing = new FishingData(who);
		Assert.Equal(fish, fishing.LotteryFish.FishId);
		return fishing;
	}

	[Fact]
	public void FishingCompetitionRanksEachAnglersBestCatchOnItsDayOnly()
	{
		var compe = WorldData.Companys.FishCompe;
		compe.FishRanking.Clear();
		Assert.False(compe.UpdateRank(pc, 300));	// not the competition's day
		WorldData.SaveData.Today = new GameDate(today.ValueYear, 7, GameDate.Hour.Afternoon);
		Assert.True(WorldData.SaveData.Today.IsFishingCompetition);

		Assert.True(compe.FishDelivery(pc, BigFish));	// a bass has a weight
		int first = compe.GetInfo(pc).Weight;
		Assert.True(first > 0);
		Assert.False(compe.FishDelivery(pc, 1));	// wood has none
		Assert.False(compe.UpdateRank(pc, first));	// not heavier: the best stays
		Assert.True(compe.UpdateRank(pc, first + 100));
		Assert.Single(compe.FishRanking);
		Assert.Equal(first + 100, compe.PlayerInfo.Weight);

		var anglers = new List<HumanData>();
		for (int i = 0; i < 3; i++)
		{
			var man = new HumanData("Ned" + i, "Fisher", WorldData.SaveData.Today, ProfileData.SexCode.Male, ProfileData.AgeAdult, null, null, AreaName.unknown, null);
			WorldData.AddAnimal(man);
			anglers.Add(man);
			Assert.True(compe.UpdateRank(man, first + 50 + 100 * i));
		}
		// three places, heaviest first: the lightest (the player's first+100 beats only Ned0's first+50) drops out
		Assert.Equal(3, compe.FishRanking.Count);
		Assert.Same(anglers[2], compe.RankHuman(0));
		Assert.Same(anglers[1], compe.RankHuman(1));
		Assert.Same(pc, compe.RankHuman(2));
		Assert.Null(compe.GetInfo(anglers[0]));
		compe.FishRanking.Clear();
	}

	// The counter (a Delivery zone) on the competition's day: its list holds the caught fish, and the fish handed over is ranked.
	[Fact]
	public void CaughtFishIsDeliveredAtTheCounterAndRanked()
	{
		var compe = WorldData.Companys.FishCompe;
		compe.FishRanking.Clear();
		WorldData.SaveData.Today = new GameDate(today.ValueYear, 7, GameDate.Hour.Afternoon);
		pc.AddItem(BigFish, 1);
		Zone counter = new GameObject("counter") { tag = "Delivery" }.AddComponent<Zone>();
		pc.HumanObject.ZoneAction(counter);
		var list = LifeTests.panel<ItemDeliveryListPanel>();
		ItemListCell fish = list.GetComponentsInChildren<ItemListCell>().Single();
		Assert.Equal(BigFish, fish.Item.Id);
		list.SelectCell(fish);
		LifeTests.panel<ItemDeliveryConfirmPanel>().DeliveryButtonClick();
		pc.EndWorkingMotion();	// the delivery motion's end (its animation event)
		Assert.NotNull(compe.GetInfo(pc));
		Assert.Equal(0, pc.CountItem(BigFish));
		LifeTests.panel<FishingRankingListPanel>().Close();	// the ranking the counter shows
		UnityEngine.Object.Destroy(counter.gameObject);
		compe.FishRanking.Clear();
	}

	// The festival's dungeon counts its rewards' event points (the result's "Bonus item points"): a foe's iron ore carries one.
	[Fact]
	public void FestivalDungeonCountsTheEventPointsOfAFoesDrop()
	{
		WorldData.DungeonPartys.CreateParty(AreaName.dungeon_event_1, pc);
		MasterRewardLottery drop = Master.GetRewardLotteryResult(Master.GetEnemyGroupRecord(1).RewardLotteryId, pc);
		WorldData.DungeonPartys.AddReward(pc.ManId, drop.ArticleType, drop.ArticleId, drop.Num, RewardData.TreasureTypes.Monster);	// as a won battle there adds it
		Assert.Equal(1, WorldData.DungeonPartys.RewardExplorePointTotal(HumanData.PlayerId));
		WorldData.DungeonPartys.DeadEnd(pc.AnimalId);
	}

	[Fact]
	public void PlantedCropGrowsOverTheDaysAndTheHarvestGivesItsCrop()
	{
		WorldData.SaveData.Today = new GameDate(today.ValueYear, 24, GameDate.Hour.Afternoon);	// wheat is sown in winter
		var plot = new GameObject("garden").AddComponent<ZoneGarden>();
		plot.Initialize(new GardenData(1, 1, GardenType.Wheat));
		Assert.False(plot.IsPlant(9999));	// no such crop
		Assert.True(plot.Plant(Crop));
		Assert.False(plot.Plant(Crop));	// the plot is taken
		Assert.Equal(GardenStage.Seed, plot.CurrentStage);
		Assert.Equal(2, plot.HarvestRemainDays);	// seed and bud days
		Assert.True(plot.Care());
		Assert.False(plot.Care());	// once a day

		daysPass(0);
		Assert.Equal(GardenStage.Harvest, plot.CurrentStage);
		ItemData crop = plot.Harvest(pc);
		Assert.Equal(Barley, crop.Id);
		Assert.Contains(crop.Count, new[] { 1, 3 });	// its fail lottery or its harvest
		Assert.False(plot.Data.IsCrop);
		Assert.Equal(GardenStage.None, plot.CurrentStage);
		UnityEngine.Object.Destroy(plot.gameObject);
	}

	/// <summary>The days from today + first to today + 2 come, two frames each: a plot looks at its days each frame.</summary>
	static void daysPass(int first)
	{
		int start = WorldData.SaveData.Today.Value;
		for (int day = first; day <= 2; day++)
		{
			WorldData.SaveData.Today = new GameDate(new GameDate(start).AddDay(day));
			Engine.Step(0.1f);
			Engine.Step(0.1f);
		}
	}

	// The player's family farm in the castle town street (a farm row of Text/FarmData): a seed from the flower shop is sown,
	// tended and harvested through the soil's zone as the player taps it (Human.ZoneAction, its motion ending in EndWheatAction).
	[Fact]
	public void SeedFromTheShopIsSownTendedAndHarvestedOnTheFamilysFarm()
	{
		// a resident player (a new life with no inn room: CreateAdult gives the house and the family's farm) on a winter
		// morning: wheat is sown in winter (a traveller's hands are not for fields)
		HumanData pc = ScreenTests.resident(24);
		pc.Money = 100;
		MasterShop offer = new ShopData(ShopData.FlowerShopId, pc).ListShop.Single(s => s.ArticleId == Seed);
		((AreaRoot)AbstractRoot.Find()).AddShopBuyConfirmPanel(offer).GetComponent<ShopBuyConfirmPanel>().BuyButtonClick();
		Assert.Equal(1, pc.CountItem(Seed));
		AreaName farm = WorldData.FarmDatas.Find(pc, GardenType.Wheat);
		Assert.Equal(AreaName.area_castletown_1, farm);
		pc.ChangeCurrentArea(farm, true);
		Assert.True(GameFixture.Until(() => LifeTests.inArea(farm)));
		// the scene's farm blocks and soils as authored (farm_BLOCK, its soils by number): the block of the family's wheat
		GardenData wheat = WorldData.CurrentAreaGardens.First(g => g.Type == GardenType.Wheat && pc.IsMyGarden(g.Type, g.SoilNo, g.BlockNo));
		var block = new GameObject("farm_" + wheat.BlockNo);
		var soil = new GameObject(wheat.SoilNo.ToString());
		soil.transform.SetParent(block.transform);
		block.AddComponent<ZoneFarm>();
		Engine.Step(0.1f);
		ZoneGarden plot = soil.GetComponent<ZoneGarden>();
		Assert.Same(wheat, plot.Data);
		Func<bool> work = () => { for (int i = 0; i < 200 && pc.IsWorkingMotion; i++) Engine.Step(0.1f); return !pc.IsWorkingMotion; };

		Assert.False(pc.HumanObject.ZoneAction(plot));	// empty hands: the bag's seeds are offered
		SeedItemListPanel seeds = LifeTests.panel<SeedItemListPanel>();
		Engine.Step(0.1f);
		seeds.SelectCell(seeds.GetComponentsInChildren<ItemListCell>().Single(c => c.Item.Id == Seed));
		LifeTests.panel<ItemUseConfirmPanel>().UseButtonClick();
		Assert.True(work());
		Assert.Equal(GardenStage.Seed, plot.CurrentStage);
		Assert.Equal(0, pc.CountItem(Seed));

		Assert.True(pc.HumanObject.ZoneAction(plot));	// watered
		Assert.True(work());
		Assert.Equal(1, plot.Data.CarePoint);

		daysPass(1);
		Assert.Equal(GardenStage.Harvest, plot.CurrentStage);
		Assert.True(pc.HumanObject.ZoneAction(plot));
		Assert.True(work());
		Assert.Contains(pc.CountItem(Barley), new[] { 1, 3 });	// its fail lottery or its harvest
		Assert.Equal(GardenStage.None, plot.CurrentStage);
		UnityEngine.Object.Destroy(block);
		pc.ChangeCurrentArea(AreaName.area_port1, true);
		Assert.True(GameFixture.Until(() => LifeTests.inArea(AreaName.area_port1)));
	}

	// The incubator (its zone opens IncubatorPanel): a premium player's empty machine, its Start button, takes a tomato seed bought
	// at the flower shop from the bag through the seed list and the confirmation's Yes.
	[Fact]
	public void IncubatorTakesASeedFromTheBag()
	{
		const uint Tomato = 110;
		pc.AddItem(Tomato, -pc.CountItem(Tomato));
		pc.Money = 20;
		Assert.True(ShopData.Buy(pc, new ShopData(ShopData.FlowerShopId, pc).ListShop.Single(s => s.ArticleId == Tomato), 1));	// the flower shop's seed
		// premium as the server's answer gives it (a purchase of the player's own)
		PremiumData.UpdatePremium(new Dictionary<string, object> { { "premium", GameSystem.Date2String(GameSystem.Instance.GetNowDateTime.AddDays(10)) } });
		try
		{
			var incubator = AbstractRoot.Find().AddIncubatorPanel().GetComponent<IncubatorPanel>();
			Engine.Step(0.5f);
			Assert.True(WorldData.IncubatorDatas.IsEmpty(0));
			UICamera.Click(incubator.transform.Find("Screen1/Grid").GetChild(0).Find("Start").gameObject);
			UICamera.Click(incubator.transform.Find("Screen2/Grid").GetChild(0).Find("ItemNode" + Tomato).gameObject);
			Engine.Step(0.5f);
			UICamera.Click(LifeTests.panel<CommonPanel>().transform.Find("Right").gameObject);	// Yes
			Assert.False(WorldData.IncubatorDatas.IsEmpty(0));
			Assert.Equal(Tomato, WorldData.IncubatorDatas.GetMasterItemData(0).Id);
			Assert.Equal(0, pc.CountItem(Tomato));
			incubator.ClosePanel();
		}
		finally { PremiumData.CleanCache(); }
	}

	// The barber kit in hand (HandItemDrawer.UseButtonClick) opens the hair panel (J24): a style stepped to on its row is kept, paid
	// with the kit. A style past the plain ones (style 9) also costs the hair catalogue: lacking it, the alert's Shop opens the amber
	// exchange (shop 211), where it is bought; the style is then taken and the catalogue spent.
	[Fact]
	public void BarberKitInHandGivesANewHairStyle()
	{
		const uint Kit = 2500, Catalogue = 2502;
		pc.AddItem(Kit, 2 - pc.CountItem(Kit));
		pc.SetHandItem(Kit);
		AppearanceData.HairType before = pc.Appearance.HairStyle;
		Assert.True(UiUtility.Item.HandItemUse(pc.HumanObject.gameObject, out GameObject shown));
		HairChangePanel hair = shown.GetComponent<HairChangePanel>();
		UICamera.Click(hair.hairStyleChangeList.transform.Find(before > 0 ? "DownButton" : "UpButton").gameObject);	// a plain style: no catalog
		hair.DecisionButtonClick();
		Assert.Equal(before > 0 ? before - 1 : before + 1, pc.Appearance.HairStyle);
		Assert.Equal(1, pc.CountItem(Kit));
		Assert.True(GameFixture.Until(() => shown == null));

		pc.AddItem(Catalogue, -pc.CountItem(Catalogue));
		pc.AddItem(ItemLabel.Amber, 20 - pc.CountItem(ItemLabel.Amber));
		Assert.True(UiUtility.Item.HandItemUse(pc.HumanObject.gameObject, out shown));
		hair = shown.GetComponent<HairChangePanel>();
		for (int style = (int)pc.Appearance.HairStyle; style < 9; style++) UICamera.Click(hair.hairStyleChangeList.transform.Find("UpButton").gameObject);
		hair.DecisionButtonClick();
		AlertPanel lack = LifeTests.panel<AlertPanel>();
		Assert.Contains("You have no Hair catalogue.", lack.MessageLabel.text.Replace("\n", " "));
		lack.Button2Click();	// Shop
		var trade = LifeTests.panel<TradeShopListPanel>();
		trade.SelectCell(trade.GetComponentsInChildren<TradeShopListCell>().Single(c => c.ArticleId == Catalogue));
		LifeTests.panel<ShopBuyConfirmPanel>().BuyButtonClick();
		Assert.Equal(1, pc.CountItem(Catalogue));
		Assert.Equal(0, pc.CountItem(ItemLabel.Amber));
		foreach (var open in new AbstractPanel[] { LifeTests.panel<AlertPanel>(), LifeTests.panel<ShopBuyConfirmPanel>(), trade }) open.Close();
		Engine.Step(0.1f);
		hair.DecisionButtonClick();
		LifeTests.panel<ItemUseConfirmPanel>().UseButtonClick();
		Assert.Equal(AppearanceData.HairType.HairStyle10, pc.Appearance.HairStyle);	// style 9
		Assert.Equal(0, pc.CountItem(Catalogue));
		Assert.Equal(0, pc.CountItem(Kit));
		Assert.True(GameFixture.Until(() => shown == null));
	}

	[Fact]
	public void OnlyTheEventInItsWindowIsHeld()
	{
		Assert.False(GameFixture.Send(new MasterRequest(Master.Type.LimitedEvent)).IsError);
		MasterLimitedEvent held = Master.GetLimitedEventRecord();
		Assert.Equal(1u, held.EventId);	// the cave festival now; the arena only in its weeks
		Assert.True(held.IsHoldingPeriod && !held.IsJob);
		Assert.False(pc.AddEventPoint(40));	// its points come from its dungeon, not from work
		Func<DateTime, int> at = d => (int)(d - new DateTime(1970, 1, 1)).TotalSeconds;
		try
		{
			GameFixture.System.UpdateServerDate(at(new DateTime(2030, 2, 1)));
			Assert.Equal(2u, Master.GetLimitedEventRecord().EventId);
			GameFixture.System.UpdateServerDate(at(new DateTime(2031, 6, 1)));
			Assert.Null(Master.GetLimitedEventRecord());	// nothing held: the event button and its list show nothing
			Assert.False(pc.AddEventPoint(40));	// no points out of an event
		}
		finally { GameFixture.System.UpdateServerDate((int)DateTimeOffset.UtcNow.ToUnixTimeSeconds()); }
	}
}
