using System.Collections.Generic;
using Xunit;

// How villagers and animals choose what to do (J07): ThinkData.ChoiceAndExecute draws, by weight, one of the rules of
// Resources/Text/ThinkData whose checkers pass (hour, age, sex, ...) and starts its action.
[Collection("Game")]
public class ThinkTests
{
	[Fact]
	public void VillagerTakesARuleOfTheHourAndSetsOffForItsPlace()
	{
		SocietyTests.FreshWorld();
		HumanData bob = SocietyTests.Villager("Bob", ProfileData.SexCode.Male);
		bob.InitNowArea(AreaName.area_port1);
		int year = WorldData.SaveData.Today.ValueYear;

		// at night only the way home (rule 3, or 4 when tired) passes its hour
		WorldData.SaveData.Today = new GameDate(year, 3, GameDate.Hour.Night);
		WorldData.ThinkData.InitialyzeDaily();	// the day's start (DailyAngel) drops the day's lists
		Assert.Contains(WorldData.ThinkData.ChoiceAndExecute(bob), new ushort[] { 3, 4 });
		Assert.Equal(bob.HomeArea, bob.GoalArea);

		// in the morning an adult man walks about, fishes at the river or mines in the cave
		WorldData.SaveData.Today = new GameDate(year, 3, GameDate.Hour.Morning);
		WorldData.ThinkData.InitialyzeDaily();
		var chosen = new HashSet<ushort>();
		for (int i = 0; i < 100; i++)
		{
			ushort rule = WorldData.ThinkData.ChoiceAndExecute(bob);
			chosen.Add(rule);
			if (rule == 9) Assert.Equal(AreaName.area_river_m, bob.GoalArea);
			if (rule == 11) Assert.Equal(AreaName.area_cave1, bob.GoalArea);
		}
		Assert.Subset(new HashSet<ushort> { 1, 2, 4, 9, 11 }, chosen);	// talk (5) finds no friend yet and is drawn again
		Assert.Contains((ushort)9, chosen);
		Assert.Contains((ushort)11, chosen);

		// the summoned beast follows its tribe's row
		Assert.Equal(14, WorldData.ThinkData.ChoiceAndExecute(WorldData.CreateBeast()));
	}

	// The smith rule (ThinkData's actionSmith, ActionData's Smith) spends the villager's whetstone on his weapon's exp: the stone
	// leaves the bag, so a second visit with no stone gives nothing more
	[Fact]
	public void VillagersSmithingSpendsHisWhetstoneOnHisWeapon()
	{
		SocietyTests.FreshWorld();
		GameFixture.Masters();
		HumanData bob = SocietyTests.Villager("Bob", ProfileData.SexCode.Male);
		const uint Club = 2, Whetstone = 3300;
		bob.AddWeapon(Club);
		bob.AddItem(Whetstone, 1 - bob.CountItem(Whetstone));
		Assert.True(bob.PowerupWeaponNPC());
		Assert.Equal(10, bob.Weapon.Exp);	// the shipped whetstone's 10
		Assert.Equal(0, bob.CountItem(Whetstone));
		bob.PowerupWeaponNPC();
		Assert.Equal(10, bob.Weapon.Exp);
	}
}
