using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Battles in an area (J15): AreaController.CreateBattle puts a monster encounter in the world's battle store
// (WorldData.CreateBattle/FindBattle/Scan...), BattleData decides winner and loser, endBattle hands out the reward.
// The arena (J17): pvp.php init through UserArenaData.
// The turns themselves (BattlePanel/BattleMember attack steps) wait on the models' Animator (AssetBundle models, not
// here), so the tests decide the fight through the members' HP, as the attack steps leave it.
[Collection("Game")]
public class BattleTests
{
	const uint FangItem = 700, SlimeEnemy = 1, SlimeGroup = 1, SlimeReward = 1;	// the cave bat's group and its iron ore

	/// <summary>A logged-in player walking in area_port1 (the scene the host builds), with the shipped bat group in Master.</summary>
	static AreaController area()
	{
		if (AreaController.Instance == null || AreaController.Instance.CurrentArea != AreaName.area_port1)
			GameFixture.LoadPort();
		Assert.True(GameFixture.Until(() => AreaController.Instance != null && AreaController.Instance.CurrentState != AreaController.State.Init));
		if (AreaController.Instance.CurrentBattleData != null) AreaController.Instance.EndBattle();	// left by a failed test
		Assert.Equal(AreaController.State.Walking, AreaController.Instance.CurrentState);
		GameFixture.Masters();	// the shipped cave bat's group
		return AreaController.Instance;
	}

	static BattleData encounter(AreaController ac)
	{
		var points = new GamePoint[12];
		for (int i = 0; i < points.Length; i++) points[i] = new GamePoint(AreaName.area_port1, new Vector3(i, 0f, 2f), Vector3.zero);
		ac.CreateBattle(WorldData.PlayerData, SlimeGroup, points);
		Assert.Equal(AreaController.State.Battle, ac.CurrentState);
		return ac.CurrentBattleData;
	}

	[Fact]
	public void MonsterEncounterWonPutsTheRewardInTheBagAndClearsTheBattle()
	{
		AreaController ac = area();
		HumanData pc = WorldData.PlayerData;
		int fangs = pc.CountItem(FangItem);
		BattleData battle = encounter(ac);

		// the battle store: one monster battle in this area, holding the player and a slime at the front
		Assert.True(battle.IsMonster);
		Assert.Same(battle, WorldData.FindBattle(battle.BattleId));
		Assert.Same(battle, WorldData.ScanBattleByArea(AreaName.area_port1));
		Assert.Same(battle, WorldData.ScanBattleByAnimalID(pc.AnimalId));
		BattleMember slime = battle.FindMember(BattleData.Location.EnemyFrontCenter);
		Assert.True(slime.Data.IsMonster);
		Assert.Equal(20, slime.MaxHP);
		Assert.Same(battle.FindMember(pc.AnimalId), battle.Player);
		Assert.False(battle.IsWin || battle.IsLose);
		Assert.Null(battle.GetRewardData());	// drawn (the group's lottery), handed out only after a win
		Assert.Equal(RewardData.TreasureTypes.Monster, battle.TreasureType);

		slime.Damage(slime.NowHP);
		Assert.True(battle.IsWin);
		battle.CurrentResult = BattleData.Result.Win;
		ac.EndBattle();

		Assert.Equal(fangs + 1, pc.CountItem(FangItem));
		Assert.Null(WorldData.FindBattle(battle.BattleId));
		Assert.Null(WorldData.ScanBattleByAnimalID(pc.AnimalId));
		Assert.Null(WorldData.FindAnimal(slime.Who));	// the monster leaves the world
		Assert.Equal(AreaController.State.Walking, ac.CurrentState);
		Assert.Null(ac.CurrentBattleData);
	}

	// A won fight's experience (half the group's to the weapon's stat) raises that stat's level once the level's cost is met.
	[Fact]
	public void WonEncounterRaisesTheWeaponsStatOneLevel()
	{
		AreaController ac = area();
		HumanData pc = WorldData.PlayerData;
		AnimalData.ParamCode code = AnimalData.ParamCodes.First(c => pc.GetParamExpFromWeapon(c, 4) == 2);	// the weapon's stat takes half
		pc.AddParamExp(code, 1);	// (the fixture's player was made before the tables came: his stored experience counts now)
		pc.AddParamExp(code, pc.GetParam(code).NextExp - pc.GetParam(code).Exp - 1);	// earlier work left it one short
		int level = pc.GetParam(code).Now;
		BattleData battle = encounter(ac);
		BattleMember slime = battle.EnemyMembers[0];
		slime.Damage(slime.NowHP);
		battle.CurrentResult = BattleData.Result.Win;
		ac.EndBattle();
		Assert.Equal(level + 1, pc.GetParam(code).Now);
	}

	[Fact]
	public void LostEncounterGivesNoRewardAndLeavesThePlayerTired()
	{
		AreaController ac = area();
		HumanData pc = WorldData.PlayerData;
		int fangs = pc.CountItem(FangItem);
		BattleData battle = encounter(ac);
		BattleMember slime = battle.EnemyMembers[0];

		// both sides down: the player's fall decides, a loss
		battle.Player.Damage(battle.Player.NowHP);
		slime.Damage(slime.NowHP);
		Assert.True(battle.IsLose);
		Assert.False(battle.IsWin);
		battle.CurrentResult = BattleData.Result.Lose;
		Assert.Null(battle.GetRewardData());
		ac.EndBattle();

		Assert.Equal(fangs, pc.CountItem(FangItem));
		Assert.Equal(pc.MaxFatigue, pc.NowFatigue);
		Assert.Null(WorldData.FindBattle(battle.BattleId));
		Assert.Equal(AreaController.State.Walking, ac.CurrentState);
	}

	// A battle the world store holds before its members join is saved with none; loaded back into the store (as the
	// world's load does) it takes members as a new one does.
	[Fact]
	public void BattleSavedWithoutMembersTakesMembersWhenLoaded()
	{
		area();
		HumanData pc = WorldData.PlayerData;
		BattleData battle = WorldData.CreateBattle(MatchData.Group.Monster, AreaName.area_port1, new GamePoint[12]);
		string name = "battle_test";
		Assert.True(SaveManager.CreateOpen(name));
		battle.SaveToStream();
		Assert.True(SaveManager.CloseSave());
		GameFixture.System.FileManager.FinalyzeSaveTemp(false);
		Assert.True(SaveManager.LoadOpen(name, true));
		BattleData loaded = BattleData.LoadFromStream();
		SaveManager.Dispose();
		WorldData.ListBattles.Remove(battle);
		WorldData.ListBattles.Add(loaded);
		try
		{
			Assert.False(loaded.IsPlayerBattle);
			Assert.NotNull(loaded.AddMember(pc.AnimalId, 10, 10, 0, 0, 1, 1, 1, BattleData.Location.AllyCenter));
			Assert.True(loaded.IsPlayerBattle);
			Assert.False(loaded.IsLose);
		}
		finally
		{
			WorldData.RemoveBattle(loaded.BattleId);
		}
	}

	[Fact]
	public void ArenaInitTellsTheEntryStatus()
	{
		GameFixture.LoginGuest();
		GameFixture.Player();
		bool ok = false, ng = false;
		var arena = new UserArenaData(0, () => ok = true, () => ng = true);
		Assert.True(GameFixture.Until(() => ok || ng));
		Assert.True(ok);
		Assert.False(arena.IsError);
		Assert.Equal(UserArenaData.StatusArena.Unknown, arena.Status);	// not entered
	}
}
