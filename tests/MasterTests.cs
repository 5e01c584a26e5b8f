using System.Collections.Generic;
using Xunit;

// Master tables (issue 5): the shipped rows of load.php kept in the c_* cache as MasterRequest.success keeps them, and the
// weighted lotteries drawn from rows (weights 1:9 and a country level no shipped lottery has).
[Collection("Game")]
public class MasterTests
{
	public MasterTests()
	{
		Assert.NotNull(GameFixture.System.FileManager);
	}

	// The server's reply, as the json reader gives it: one row per key.
	static Dictionary<string, object> rows(string json)
	{
		return (Dictionary<string, object>)MiniJSON.Json.Deserialize(json);
	}

	[Fact]
	public void ItemRowsComeBackFromTheCacheById()
	{
		Assert.False(GameFixture.Send(new MasterRequest(Master.Type.Item)).IsError);	// the shipped table, cached as it comes
		MasterItem added = Master.GetItemRecord(1);

		Master.Initialize();	// drops what is in memory and reads the c_* files back

		MasterItem item = Master.GetItemRecord(1);
		Assert.NotNull(item);
		Assert.NotSame(added, item);
		Assert.Equal("Wood", item.Name);
		Assert.Equal(ItemType.Materials, item.Type);
		Assert.Equal(1, item.Rarity);
		Assert.Equal(10, item.Price);
		// check.php compares this date with the server's, so a cached table is not loaded again
		Assert.Equal("2018-12-17 00:00:00", Master.GetCashDate(Master.Type.Item));
	}

	[Fact]
	public void LotteryDrawsByWeight()
	{
		WorldData.SaveData.Today = new GameDate(200, 5);	// a new world: country level 0
		foreach (var row in rows("{"
			+ "\"1\":{\"id\":\"801\",\"lottery_id\":\"80\",\"wait\":\"0\",\"item_id\":\"1\",\"num\":\"1\"},"
			+ "\"2\":{\"id\":\"802\",\"lottery_id\":\"80\",\"wait\":\"1\",\"item_id\":\"2\",\"num\":\"1\"},"
			+ "\"3\":{\"id\":\"803\",\"lottery_id\":\"80\",\"wait\":\"9\",\"item_id\":\"3\",\"num\":\"1\"},"
			+ "\"4\":{\"id\":\"804\",\"lottery_id\":\"80\",\"wait\":\"50\",\"item_id\":\"4\",\"num\":\"1\",\"country_level\":\"3\"},"
			+ "\"5\":{\"id\":\"805\",\"lottery_id\":\"81\",\"wait\":\"50\",\"item_id\":\"4\",\"num\":\"1\"}}").Values)
			Master.AddItemLotteryRecord(new MasterItemLottery((Dictionary<string, object>)row));

		// The draw uses the game's own random (seeded from the clock in GameSystem.Awake, no seed to fix); 2000 draws of
		// 1:9 leave no room for chance: the light row comes up about 200 times.
		var count = new int[5];
		for (int i = 0; i < 2000; i++)
			count[Master.GetItemLotteryResult(80).ItemId]++;
		Assert.Equal(0, count[1]);	// weight 0: never
		Assert.Equal(0, count[4]);	// above the country level, or another lottery
		Assert.InRange(count[2], 1, count[3] / 3);
		Assert.Null(Master.GetItemLotteryResult(99));
	}
}
