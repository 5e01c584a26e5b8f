using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Exploring a dungeon (J16): from area_port1 the player walks towards dungeon_1 (a row added to AreaData_en.txt); the
// entrance checks the dungeon's licence (the shipped Master Dungeon row, given a licence by the test), and the party is made for the dungeon's first stage.
[Collection("Game")]
public class DungeonTests : System.IDisposable
{
	readonly GameDate today = WorldData.SaveData.Today;
	public void Dispose() { WorldData.SaveData.Today = today; }

	static Dictionary<string, object> row(string json) { return (Dictionary<string, object>)MiniJSON.Json.Deserialize(json); }

	/// <summary>The shipped cave (dungeon_1) with the licence the test puts on it.</summary>
	static void dungeon(string licence)
	{
		GameFixture.Send(new MasterRequest(Master.Type.Dungeon));	// the shipped cave, open to all
		GameFixture.Masters();
		if (licence != "All")
			Master.AddDungeonRecord(new MasterDungeon(row("{\"id\":\"1\",\"area\":\"dungeon_1\",\"name\":\"Cave\",\"stage_num\":\"1\",\"first_stage_id\":\"1\",\"difficulty\":\"1\",\"license\":\"" + licence + "\"}")));
	}

	/// <summary>The player walking at the dungeon's entrance (area_port1).</summary>
	static HumanData entrance()
	{
		GameFixture.EnterPort();
		foreach (var got in UnityEngine.Object.FindObjectsOfType<ItemGetPanel>()) got.Close();	// the player taps the catch/reward away
		Assert.True(GameFixture.Until(() => AreaController.Instance != null && AreaController.Instance.CurrentState == AreaController.State.Walking && WorldData.PlayerData.HumanObject != null));
		Assert.False(WorldData.IsPauseWorld);
		return WorldData.PlayerData;
	}

	[Fact]
	public void EntranceLetsOnlyLicenceHoldersInAndThePartyStartsAtTheFirstStage()
	{
		HumanData pc = entrance();
		WorldData.SaveData.Today = new GameDate(today.ValueYear, 5, GameDate.Hour.Afternoon);	// no entry at midnight
		dungeon("Knight");
		Assert.False(AreaData.IsDungeonLicense(AreaName.dungeon_1, pc));	// checked against the dungeon, not where he stands
		Assert.False(AreaData.TestDungeonLicense(pc, AreaName.dungeon_1, false));
		pc.HumanObject.JumpNextArea(AreaName.dungeon_1);
		Assert.Equal(AreaName.area_port1, pc.NowArea);
		Assert.NotNull(Object.FindObjectOfType<AlertPanel>());	// "cannot enter" with the shop button
		pc.HumanObject.SendMessage("cannotExploreOk");

		dungeon("All");
		Assert.True(AreaData.IsDungeonLicense(AreaName.dungeon_1, pc));
		Assert.True(AreaData.TestDungeonLicense(pc, AreaName.dungeon_1, false));
		// (JumpNextArea now goes in and DungeonController reaches MakeParty, but the way back, ReturnEntranceArea, needs the
		// LinkArea table, which is not here, so the test stays at the entrance)

		// the party panel's start (DungeonPartyMakePanel.StartDungeon) with the player alone
		PartyManager.PartyData party = WorldData.DungeonPartys.CreateParty(AreaName.dungeon_1, pc);
		Assert.NotNull(party);
		party.StartExplore();
		Assert.Equal(1u, party.Data.StageId);	// the dungeon's first stage
		Assert.False(party.Data.IsStepMax);
		Assert.Equal(AreaName.dungeon_1, pc.NowArea);	// the explore puts him in
		WorldData.DungeonPartys.DeadEnd(pc.AnimalId);
		pc.SetDungeonFlag(false);
		pc.NowArea = AreaName.area_port1;	// back at the entrance (the explore took his view away)
		WorldData.LoadCurrentAreaScene();
		Assert.True(GameFixture.Until(() => AreaController.Instance != null && AreaController.Instance.CurrentState == AreaController.State.Walking && pc.HumanObject != null));
	}
}
