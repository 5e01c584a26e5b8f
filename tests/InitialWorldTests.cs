using Xunit;

// A new game copies a prebuilt world (src/Resources/InitialData, made by Example.exe --make-initial-data): the title and the
// character creation lead into a kingdom that already has its king, its temple and its companies.
[Collection("Game")]
public class InitialWorldTests
{
	[Fact]
	public void NewGameFindsTheKingThePriestAndTheMikoOfThePrebuiltWorld()
	{
		HumanData pc = LifeTests.NewLife("Alan", "Brook");
		Assert.True(pc.IsPlayer);
		HumanData king = WorldData.SaveData.KingData.Data;
		HumanData priest = WorldData.Companys.Temples.GetPriestMaster ?? WorldData.Companys.Temples.GetPriestSlave;
		HumanData miko = WorldData.Companys.Temples.GetMikoMaster ?? WorldData.Companys.Temples.GetMikoSlave;
		CompanyData c = WorldData.Companys;	// and each company's leader, housed by the area table's homes
		foreach (HumanData man in new[] { king, priest, miko, c.Knights.Leader, c.Strikers.Leader, c.Gunners.Leader, c.Farmers.Leader })
		{
			Assert.NotNull(man);
			Assert.True(man.IsLiving && !man.IsPlayer);
			Assert.False(string.IsNullOrEmpty(man.FullName.Trim()));
		}
		// the first morning's report runs through in that world
		Assert.True(GameFixture.Until(DailyTests.reportOpen));
		Assert.True(DailyTests.readMorningReport());
	}
}
