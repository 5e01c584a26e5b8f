using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Work in the field: fishing and the fishing competition (J19), growing a crop in a garden plot (J20), the limited-time
// event's dates and its local points (J18). The player walks in area_port1 (as BattleTests loads it); the rows are added
// through Master.Add*Record as load.php's rows are.
[Collection("Game")]
public class FieldTests : IDisposable
{
	const uint Bait = 8101, Carp = 8102, Pike = 8103, Seed = 8104, Turnip = 8105, BigFish = 319;
	const uint Lottery = 81, OtherLottery = 82, CropLottery = 83, Crop = 84, Minnow = 801, Shark = 802, Eel = 803, Boss = 804;
	readonly HumanData pc;
	readonly GameDate today;

	static void add<T>(string json, Func<Dictionary<string, object>, T> make, Action<T> put)
	{
		put(make((Dictionary<string, object>)MiniJSON.Json.Deserialize(json)));
	}

	public FieldTests()
	{
		GameFixture.EnterPort();
		foreach (var got in UnityEngine.Object.FindObjectsOfType<ItemGetPanel>()) got.Close();	// the player taps the catch/reward away
		Assert.True(GameFixture.Until(() => AreaController.Instance != null && AreaController.Instance.CurrentState == AreaController.State.Walking && WorldData.PlayerData.HumanObject != null));
		pc = WorldData.PlayerData;
		today = WorldData.SaveData.Today;
		WorldData.SaveData.Today = new GameDate(today.ValueYear, 5, GameDate.Hour.Afternoon);	// a plain spring afternoon (a morning's first koku calls the daily boost)
		add("{\"item_id\":\"8101\",\"name\":\"Worm\",\"type\":\"FishingBait\",\"effect_value\":\"81\",\"price\":\"1\"}", r => new MasterItem(r), Master.AddItemRecord);
		add("{\"item_id\":\"8102\",\"name\":\"Carp\",\"type\":\"Materials\",\"price\":\"3\"}", r => new MasterItem(r), Master.AddItemRecord);
		add("{\"item_id\":\"8103\",\"name\":\"Pike\",\"type\":\"Materials\",\"price\":\"3\"}", r => new MasterItem(r), Master.AddItemRecord);
		add("{\"item_id\":\"319\",\"name\":\"Bass\",\"type\":\"Materials\",\"price\":\"3\"}", r => new MasterItem(r), Master.AddItemRecord);
		add("{\"item_id\":\"8104\",\"name\":\"Turnip seed\",\"type\":\"Seed\",\"effect_value\":\"84\",\"price\":\"1\"}", r => new MasterItem(r), Master.AddItemRecord);
		add("{\"item_id\":\"8105\",\"name\":\"Turnip\",\"type\":\"Food\",\"price\":\"4\"}", r => new MasterItem(r), Master.AddItemRecord);
		add("{\"fish_id\":\"801\",\"name\":\"Carp\",\"hp\":\"0\",\"tension\":\"0\",\"item_id\":\"8102\"}", r => new MasterFish(r), Master.AddFishRecord);
		add("{\"fish_id\":\"802\",\"name\":\"Pike\",\"hp\":\"0\",\"tension\":\"0\",\"item_id\":\"8103\"}", r => new MasterFish(r), Master.AddFishRecord);
		add("{\"fish_id\":\"803\",\"name\":\"Eel\",\"hp\":\"10\",\"tension\":\"20\",\"item_id\":\"8103\"}", r => new MasterFish(r), Master.AddFishRecord);
		add("{\"fish_id\":\"804\",\"name\":\"Boss\",\"hp\":\"900\",\"tension\":\"1\",\"item_id\":\"8103\"}", r => new MasterFish(r), Master.AddFishRecord);
		// the worm's table (81): the carp, hit or miss; a pike that weighs nothing and one out of season; table 82 has the pike
		foreach (var a in new[] { "Hit", "Miss" })
		{
			int o = a == "Hit" ? 0 : 10;
			add("{\"id\":\"" + (8110 + o) + "\",\"lottery_id\":\"81\",\"attribute\":\"" + a + "\",\"wait\":\"5\",\"fish_id\":\"801\"}", r => new MasterFishLottery(r), Master.AddFishLotteryRecord);
			add("{\"id\":\"" + (8111 + o) + "\",\"lottery_id\":\"81\",\"attribute\":\"" + a + "\",\"wait\":\"0\",\"fish_id\":\"802\"}", r => new MasterFishLottery(r), Master.AddFishLotteryRecord);
			add("{\"id\":\"" + (8112 + o) + "\",\"lottery_id\":\"81\",\"attribute\":\"" + a + "\",\"wait\":\"50\",\"season\":\"Winter\",\"fish_id\":\"802\"}", r => new MasterFishLottery(r), Master.AddFishLotteryRecord);
			add("{\"id\":\"" + (8113 + o) + "\",\"lottery_id\":\"82\",\"attribute\":\"" + a + "\",\"wait\":\"5\",\"fish_id\":\"802\"}", r => new MasterFishLottery(r), Master.AddFishLotteryRecord);
		}
		// a turnip: seed 1 day, bud 1 day, then ripe (harvest gives 2 turnips, failed or not)
		add("{\"crop_id\":\"84\",\"stage_id\":\"1\",\"name\":\"Turnip\",\"garden_type\":\"Vegetable\",\"next_stage_id\":\"2\",\"item_lottery_id\":\"0\",\"fail_item_lottery_id\":\"0\",\"days\":\"1\",\"care\":\"1\",\"fatigue\":\"1\",\"model_name\":\"turnip_1\",\"date\":\"2018-01-01 00:00:00\"}", r => new MasterCrop(r), Master.AddCropRecord);
		add("{\"crop_id\":\"84\",\"stage_id\":\"2\",\"name\":\"Turnip\",\"garden_type\":\"Vegetable\",\"next_stage_id\":\"5\",\"item_lottery_id\":\"0\",\"fail_item_lottery_id\":\"0\",\"days\":\"1\",\"care\":\"1\",\"fatigue\":\"1\",\"model_name\":\"turnip_2\",\"date\":\"2018-01-01 00:00:00\"}", r => new MasterCrop(r), Master.AddCropRecord);
		add("{\"crop_id\":\"84\",\"stage_id\":\"5\",\"name\":\"Turnip\",\"garden_type\":\"Vegetable\",\"next_stage_id\":\"6\",\"item_lottery_id\":\"83\",\"fail_item_lottery_id\":\"83\",\"days\":\"3\",\"care\":\"1\",\"fatigue\":\"1\",\"model_name\":\"turnip_5\",\"date\":\"2018-01-01 00:00:00\"}", r => new MasterCrop(r), Master.AddCropRecord);
		add("{\"id\":\"8301\",\"lottery_id\":\"83\",\"wait\":\"1\",\"item_id\":\"8105\",\"num\":\"2\"}", r => new MasterItemLottery(r), Master.AddItemLotteryRecord);
		foreach (uint id in new[] { Bait, Carp, Pike, Seed, Turnip }) pc.AddItem(id, -pc.CountItem(id));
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
		Assert.Equal(Minnow, fishing.LotteryFish.FishId);
		pc.HumanObject.EndFishing(fishing);	// the cast's motion ends
		Assert.Equal(1, pc.CountItem(Carp));
		Assert.Equal(2, pc.CountItem(Bait));
	}

	[Fact]
	public void FishLotteryDrawsFromTheBaitsTableByWeightAndSeason()
	{
		pc.AddItem(Bait, 1);
		pc.SetFishingBaitItem(Bait);
		for (int i = 0; i < 30; i++)
		{
			// weight 0 and the winter row never come up in spring; table 82's pike belongs to another bait
			Assert.Equal(Minnow, new FishingData(pc).LotteryFish.FishId);
			Assert.Equal(Minnow, Master.GetFishLotteryResult(Lottery, MasterFishLottery.LotteryAttribute.Miss).FishId);
		}
		Assert.Equal(Shark, Master.GetFishLotteryResult(OtherLottery, MasterFishLottery.LotteryAttribute.Hit).FishId);
		WorldData.SaveData.Today = new GameDate(today.ValueYear, 24, GameDate.Hour.Afternoon);
		Assert.True(WorldData.SaveData.Today.IsWinter);
		int pikes = 0;
		for (int i = 0; i < 60; i++) if (Master.GetFishLotteryResult(Lottery, MasterFishLottery.LotteryAttribute.Hit).FishId == Shark) pikes++;
		Assert.InRange(pikes, 35, 60);	// 50 of 55 in winter
		pc.AddItem(Bait, -1);
		Assert.Null(new FishingData(pc).LotteryFish);	// no bait left: nothing bites
	}

	[Fact]
	public void NpcFightWithAFishIsWonWhenItsStrengthLastsOnePull()
	{
		var npc = new HumanData("Cid", "Dale", WorldData.SaveData.Today, ProfileData.SexCode.Male, ProfileData.AgeAdult, null, null, AreaName.unknown, null);
		Assert.True(npc.FishingTensionMax >= 100);
		Assert.Equal(FishingData.Result.Success, fight(npc, Eel));	// 10 HP against 3 pulls of 20: spent at once
		Assert.Equal(FishingData.Result.Failed, fight(npc, Boss));	// 897 left after 3 pulls
		Assert.Equal(FishingData.Result.None, fight(pc, Boss));	// the player fights it on the fishing panel
	}

	// a bait whose table holds only this fish
	static FishingData.Result fight(HumanData who, uint fish)
	{
		uint bait = 8000 + fish;
		add("{\"item_id\":\"" + bait + "\",\"name\":\"Lure\",\"type\":\"FishingBait\",\"effect_value\":\"" + fish + "\"}", r => new MasterItem(r), Master.AddItemRecord);
		foreach (var a in new[] { "Hit", "Miss" })
			add("{\"id\":\"" + fish + a.Length + "\",\"lottery_id\":\"" + fish + "\",\"attribute\":\"" + a + "\",\"wait\":\"1\",\"fish_id\":\"" + fish + "\"}", r => new MasterFishLottery(r), Master.AddFishLotteryRecord);
		who.AddItem(bait, 1);
		who.SetFishingBaitItem(bait);
		var fishing = new FishingData(who);
		Assert.Equal(fish, fishing.LotteryFish.FishId);
		return fishing.GetResult();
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
		Assert.False(compe.FishDelivery(pc, Carp));	// a carp has none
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

	[Fact]
	public void PlantedCropGrowsOverTheDaysAndTheHarvestGivesItsCrop()
	{
		var plot = new GameObject("garden").AddComponent<ZoneGarden>();
		plot.Initialize(new GardenData(1, 1, GardenType.Vegetable));
		Assert.False(plot.IsPlant(9999));	// no such crop
		Assert.True(plot.Plant(Crop));
		Assert.False(plot.Plant(Crop));	// the plot is taken
		Assert.Equal(GardenStage.Seed, plot.CurrentStage);
		Assert.Equal(2, plot.HarvestRemainDays);	// seed and bud days
		Assert.True(plot.Care());
		Assert.False(plot.Care());	// once a day

		int start = WorldData.SaveData.Today.Value;
		for (int day = 0; day <= 2; day++)
		{
			WorldData.SaveData.Today = new GameDate(new GameDate(start).AddDay(day));
			Engine.Step(0.1f);	// the plot looks at its days each frame
			Engine.Step(0.1f);
		}
		Assert.Equal(GardenStage.Harvest, plot.CurrentStage);
		ItemData crop = plot.Harvest(pc);
		Assert.Equal(Turnip, crop.Id);
		Assert.Equal(2, crop.Count);
		Assert.False(plot.Data.IsCrop);
		Assert.Equal(GardenStage.None, plot.CurrentStage);
		UnityEngine.Object.Destroy(plot.gameObject);
	}

	[Fact]
	public void OnlyTheEventInItsWindowIsHeldAndItsPointsGoToTheRanking()
	{
		Master.LimitedEvent.Clear();
		string now = GameSystem.Instance.NowDateString;
		string past = "2000-01-01 00:00:00", before = "2000-02-01 00:00:00", future = "2999-01-01 00:00:00";
		Assert.True(past.CompareTo(now) < 0 && future.CompareTo(now) > 0);
		add("{\"event_id\":\"71\",\"name\":\"Old\",\"type\":\"Job\",\"description\":\"\",\"beg_date\":\"" + past + "\",\"period_date\":\"" + before + "\",\"end_date\":\"" + before + "\",\"url\":\"\",\"banner\":\"\",\"date\":\"" + past + "\"}", r => new MasterLimitedEvent(r), Master.AddLimitedEventRecord);
		Assert.Null(Master.GetLimitedEventRecord());	// nothing held: the event button and its list show nothing
		Assert.False(pc.AddEventPoint(40));	// no points out of an event

		add("{\"event_id\":\"72\",\"name\":\"Harvest fair\",\"type\":\"Job\",\"description\":\"\",\"beg_date\":\"" + past + "\",\"period_date\":\"" + future + "\",\"end_date\":\"" + future + "\",\"url\":\"\",\"banner\":\"\",\"date\":\"" + past + "\"}", r => new MasterLimitedEvent(r), Master.AddLimitedEventRecord);
		MasterLimitedEvent held = Master.GetLimitedEventRecord();
		Assert.Equal(72u, held.EventId);
		Assert.True(held.IsJob && held.IsHoldingPeriod);	// offered (AreaMainPanel's event button lists it)

		// a job event's points are sent to the ranking (rank.php), then cleared from the phone
		Assert.True(pc.AddEventPoint(40));
		Assert.True(GameFixture.Until(() => GameSystem.Instance.LoadLocalEventPoint() == 0 && !GameSystem.Instance.HttpManager.IsCommunication));
		bool ok = false;
		var view = RankingData.ViewRequest(() => ok = true, null);
		Assert.True(GameFixture.Until(() => ok));
		Assert.Equal(40u, view.GetPoint(0));	// the ranking holds them
		Master.LimitedEvent.Clear();
	}
}
