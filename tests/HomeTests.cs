using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Skipping time (J31) in an area: AreaController.Skip spends one of the account's skips (kept on the server, skip.php)
// and WorldData.ExecuteSkip runs the world to the end of the hour; skip items add skips only below a full count.
[Collection("Game")]
public class HomeTests
{
	const uint Watch = 4000;

	/// <summary>A logged-in player walking in area_port1 (the scene the host builds), as BattleTests reaches it.</summary>
	static AreaController area()
	{
		if (AreaController.Instance == null || AreaController.Instance.CurrentArea != AreaName.area_port1)
			GameFixture.LoadPort();
		Assert.True(GameFixture.Until(() => AreaController.Instance != null && AreaController.Instance.CurrentState != AreaController.State.Init));
		GameFixture.LoginGuest();	// a new account: a full count of skips
		GameFixture.Until(() => !GameFixture.System.HttpManager.IsCommunication);
		GameFixture.Masters();	// the shipped pocket watch
		return AreaController.Instance;
	}

	static string account() { return File.ReadAllText(Path.Combine(GameFixture.ServerFolder, WorldData.MyAccountNumber.ToString(), "account.json")); }

	[Fact]
	public void SkipSpendsOneSkipOnTheServerAndRunsToTheEndOfTheHour()
	{
		AreaController ac = area();
		Assert.Equal(AccountData.SkipCountFull, WorldData.GetLeftSkipCount);
		int hour = WorldData.SaveData.Today.Value / 4;	// four koku an hour
		Assert.True(ac.Skip(true));
		Assert.True(WorldData.IsSkipping);
		Assert.False(ac.Skip(true));	// not twice at once
		Assert.True(GameFixture.Until(() => !WorldData.IsSkipping));
		GameFixture.Until(() => !GameFixture.System.HttpManager.IsCommunication);
		Assert.Equal(AccountData.SkipCountFull - 1, WorldData.GetLeftSkipCount);
		Assert.Contains("\"skip_count\": \"23\"", account());
		GameDate today = WorldData.SaveData.Today;	// at the hour's last koku, or past the hour
		Assert.True(today.Value / 4 > hour || today.ValueKoku == GameDate.Koku.Fourth);
	}

	[Fact]
	public void SkipItemAddsSkipsOnlyBelowAFullCount()
	{
		AreaController ac = area();
		HumanData pc = WorldData.PlayerData;
		pc.AddItem(Watch, 1 - pc.CountItem(Watch));
		Assert.False(pc.UseItem(Watch));	// full: refused and kept
		Assert.Equal(1, pc.CountItem(Watch));

		WorldData.DecSkipCount(AccountData.SkipCountFull);
		Assert.Equal(0, WorldData.GetLeftSkipCount);
		Assert.False(ac.Skip(true));	// none left: the skip items are offered instead
		Assert.False(WorldData.IsSkipping);
		SkipItemListPanel offer = ac.Root.FindPanels<SkipItemListPanel>().Single();
		offer.Close();
		Assert.True(pc.UseItem(Watch));
		Assert.Equal(0, pc.CountItem(Watch));
		Assert.Equal(3, WorldData.GetLeftSkipCount);
		GameFixture.Until(() => !GameFixture.System.HttpManager.IsCommunication);
		Assert.Contains("\"skip_count\": \"3\"", account());
	}
}
