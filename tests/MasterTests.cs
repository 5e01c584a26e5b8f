using Xunit;

// Master tables (issue 5): the shipped rows of load.php kept in the c_* cache as MasterRequest.success keeps them, and the
// weighted lotteries drawn from the shipped rows (the tailor gacha's: a row of weight 0 is never drawn).
[Collection("Game")]
public class MasterTests
{
	public MasterTests()
	{
		Assert.NotNull(GameFixture.System.FileManager);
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
		GameFixture.Masters();
		// The draw uses the game's own random (seeded from the clock in GameSystem.Awake, no seed to fix): in 2000 draws of
		// the tailor gacha (9302 weight 1, 9303 weight 0) the light row never comes up.
		for (int i = 0; i < 2000; i++)
			Assert.Equal(9302u, Master.GetItemLotteryResult(930).ItemId);
		Assert.Null(Master.GetItemLotteryResult(99));
	}
}
