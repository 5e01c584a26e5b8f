using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Exploring a dungeon (J16): from area_port1 the player walks towards dungeon_1 (a row added to AreaData_en.txt); the
// entrance checks the dungeon's licence (the shipped Master Dungeon rows: the strikers' dungeon_1_s beside the quarry cave), and the party is made for the
// dungeon's first stage; then the player goes in, walks the stage's steps, fights by turns and, after the amulet list, the boss, and comes back with the reward.
[Collection("Game")]
public class DungeonTests : System.IDisposable
{
	readonly GameDate today = WorldData.SaveData.Today;
	public void Dispose() { WorldData.SaveData.Today = today; }

	/// <summary>The shipped dungeons: the cave (dungeon_1) open to all, the quarry's depths (dungeon_1_s) to strikers.</summary>
	static void dungeon()
	{
		GameFixture.Send(new MasterRequest(Master.Type.Dungeon));
		GameFixture.Masters();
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
		dungeon();
		const uint Uniform = 5008;	// the striker uniform (a licence costume, lent for three days)
		pc.HumanObject.JumpNextArea(AreaName.area_cave1);	// (the exit zones' handler)
		Assert.True(GameFixture.Until(() => LifeTests.inArea(AreaName.area_cave1)));
		pc.HumanObject.JumpNextArea(AreaName.dungeon_1_s);	// the strikers' dungeon beside the quarry cave
		Assert.Equal(AreaName.area_cave1, pc.NowArea);
		AlertPanel refused = open<AlertPanel>();	// "cannot enter" with the shop button
		Assert.Contains(SystemText.DungeonLicenseStriker.GetText(), refused.MessageLabel.text);
		refused.Button2Click();	// Shop: the licence costumes (123), bought with the gems the login answers
		ChargesShopListPanel shop = open<ChargesShopListPanel>();
		Engine.Step(0.1f);
		ValbenixGem.Login(new Dictionary<string, object> { { "gem_data", new Dictionary<string, object> { { "gem", "100" } } } });
		shop.SelectCell(shop.GetComponentsInChildren<ChargesShopListCell>().Single(c => c.Shop.ArticleId == Uniform));
		open<ShopBuyConfirmPanel>().BuyButtonClick();
		Assert.True(GameFixture.Until(() => pc.CountItem(Uniform) == 1));
		open<AlertPanel>().Button1Click();	// "bought": Close
		shop.CloseButtonClick();
		Engine.Step(0.1f);
		open<AreaMainPanel>().ItemBagButtonClick();	// put on from the bag
		ItemBagPanel bag = open<ItemBagPanel>();
		Engine.Step(0.1f);
		bag.SelectCell(bag.GetComponentsInChildren<ItemListCell>().Single(c => c.Item.Id == Uniform));
		bag.HandItemUseButtonClick();
		bag.CloseButtonClick();
		Assert.Equal(Uniform, pc.CurrentCostumeItemId);
		pc.HumanObject.JumpNextArea(AreaName.dungeon_1_s);
		Assert.True(GameFixture.Until(() => open<DungeonPartyPanel>() != null));	// admitted: the party is made
		Assert.False(GameSystem.Instance.IsSceneChangeNow);	// on the opened scene, not under the loading screen
		open<DungeonPartyPanel>().CloseButtonClick();	// and back out to the quarry cave
		Assert.True(GameFixture.Until(() => LifeTests.inArea(AreaName.area_cave1)));
		WorldData.SaveData.Today = new GameDate(today.ValueYear, 9, GameDate.Hour.Afternoon);	// the lending is over
		Assert.True(pc.TestOutLicence());
		pc.HumanObject.JumpNextArea(AreaName.area_port1);
		Assert.True(GameFixture.Until(() => LifeTests.inArea(AreaName.area_port1)));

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
		dungeon();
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
