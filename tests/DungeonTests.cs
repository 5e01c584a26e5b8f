using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Exploring a dungeon (J16): from area_port1 the player walks towards dungeon_1 (a row added to AreaData_en.txt); the
// entrance checks the dungeon's licence (the shipped Master Dungeon row, given a licence by the test), and the party is made for the dungeon's first stage;
// then the player goes in, walks the stage's steps, fights by turns and, after the amulet list, the boss, and comes back with the reward.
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
		Assert.True(GameFixture.Until(() => { LifeTests.panel<GuidePanel>()?.Close(); return AreaController.Instance != null && AreaController.Instance.CurrentState == AreaController.State.Walking && WorldData.PlayerData.HumanObject != null; }));	// (the port's first guide closed)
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
		// (going in through JumpNextArea and the party panels, and back by ReturnEntranceArea, is the next test's route; here the
		// party starts as DungeonPartyMakePanel.StartDungeon starts it)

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
		Assert.True(GameFixture.Until(() => { LifeTests.panel<GuidePanel>()?.Close(); return AreaController.Instance != null && AreaController.Instance.CurrentState == AreaController.State.Walking && pc.HumanObject != null; }));
	}

	static T open<T>() where T : Component { return LifeTests.panel<T>(); }

	[Fact]
	public void PartyWalksFightsByTurnsAndTheBossAfterTheAmuletListAndBringsTheRewardBack()
	{
		HumanData pc = entrance();
		WorldData.SaveData.Today = new GameDate(today.ValueYear, 5, GameDate.Hour.Afternoon);
		dungeon("All");
		if (!pc.Weapon.IsExist) pc.AddWeapon(1);
		if (!pc.Skill1.IsExist) pc.AddSkill(1, SkillSlot.Skill_1);
		pc.AddItem(3600, 1);	// the shipped charm (an amulet)
		int charms = pc.CountItem(3600), ore = pc.CountItem(700);
		var build = UnityEngine.SceneManagement.SceneManager.sceneBuilder;
		// the dungeon scene as the host builds it (example/Program.cs buildScene): its field holds a stage tile
		UnityEngine.SceneManagement.SceneManager.sceneBuilder = name => { build(name); if (name.StartsWith("dungeon_")) new GameObject("stage").transform.SetParent(GameObject.FindWithTag("Field").transform); };
		try
		{
			pc.HumanObject.JumpNextArea(AreaName.dungeon_1);
			Assert.True(GameFixture.Until(() => open<DungeonPartyPanel>() != null));
			open<DungeonPartyPanel>().MakePanel.StartButtonClick();
			open<DungeonPartyConfirmPanel>().StartButtonClick();
			Assert.Equal(DungeonController.States.Idle, DungeonController.Instance.CurrentState);

			// the player taps on: a step at a time, the foe's and the boss's slides, auto battle, the boss warning's "move on",
			// the charm in the amulet list, the reward's OK, the result panels
			var battles = new List<BattleData>();
			bool charmOn = false, panelsDone = false;
			var tapped = new HashSet<Object>();
			for (int frame = 0; frame < 6000 && pc.NowArea != AreaName.area_port1; frame++)
			{
				DungeonController dc = DungeonController.Instance;
				if (dc != null && dc.CurrentBattleData != null && !battles.Contains(dc.CurrentBattleData)) battles.Add(dc.CurrentBattleData);
				if (dc != null && dc.CurrentState == DungeonController.States.Idle) open<DungeonMainPanel>().ScreenButtonClick();
				if (open<SlideInEffectPanel>() is SlideInEffectPanel slide) slide.ScreenButtonClick();
				if (open<SlideInParticleEffectPanel>() is SlideInParticleEffectPanel clear) clear.ScreenButtonClick();
				if (open<BattlePanel>() is BattlePanel battle && battle.IsShowAttackMenu) battle.StartAutoBattleButtonClick();
				if (open<AlertPanel>() is AlertPanel alert && tapped.Add(alert)) { if (dc.CurrentState == DungeonController.States.Wait) alert.Button2Click(); else alert.Button1Click(); }
				EquipItemSelectListPanel amulets = open<EquipItemSelectListPanel>();
				ItemListCell charm = amulets != null ? amulets.GetComponentsInChildren<ItemListCell>().FirstOrDefault(c => c.Item.Id == 3600) : null;
				if (charm != null && tapped.Add(amulets))
				{
					Assert.Equal(DungeonController.States.Wait, dc.CurrentState);	// before the boss battle
					amulets.SelectCell(charm);
					amulets.CloseButtonClick();
					Assert.True(dc.CurrentBattleData.IsBoss);	// its close starts the boss battle, the charm on the player
					charmOn = dc.CurrentBattleData.Members.First(m => m.Data == pc).Amulet.IsExist;
				}
				if (open<DungeonResultExpPanel>() is DungeonResultExpPanel exp && tapped.Add(exp)) exp.NextButtonClick();
				if (open<DungeonResultRewardPanel>() is DungeonResultRewardPanel reward && tapped.Add(reward)) { reward.ScreenButtonClick(); reward.NextButtonClick(); }
				if (open<DungeonResultPointPanel>() is DungeonResultPointPanel point && tapped.Add(point)) { point.CloseButtonClick(); panelsDone = true; }
				Engine.Step(0.03f);
				System.Threading.Thread.Sleep(1);
			}
			Assert.True(charmOn && panelsDone);
			Assert.True(GameFixture.Until(() => LifeTests.inArea(AreaName.area_port1)));	// ReturnEntranceArea: back at the entrance
			BattleData boss = battles.Last();
			Assert.True(boss.IsBoss);
			Assert.True(battles.All(b => b.CurrentResult == BattleData.Result.Win));	// the armed player beats the cave bat
			Assert.Equal(charms - 1, pc.CountItem(3600));	// the charm is spent in the boss battle
			Assert.True(pc.CountItem(700) > ore);	// the foes' and the stage's iron ore reach his bag
			Assert.False(pc.IsDungeon);
		}
		finally { UnityEngine.SceneManagement.SceneManager.sceneBuilder = build; }
	}
}
