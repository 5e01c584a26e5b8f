using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Changing looks (J24): a costume the player owns is put on from the dressing panel (CostumeChangePanel), worn instead of kept
// in the bag; licensed costumes ask first; the slot card adds a character slot.
// Costume items name their costume per sex (effect_value male, effect_value2 female, Master Costume rows).
[Collection("Game")]
public class LooksTests : IDisposable
{
	readonly MaintenanceRoot root;
	readonly HumanData pc;
	const uint Dress = 5100, Uniform = 5008;	// the shipped plain clothes and striker uniform (lent for three days)

	public LooksTests()
	{
		pc = SocietyTests.FreshWorld();	// a woman
		WorldData.SaveData.Today = new GameDate(192, 2);	// the world has started: saves are kept
		root = new GameObject("UI Root").AddComponent<MaintenanceRoot>();
		Engine.Step(0.1f);
		GameFixture.Masters();
		// the dressing panel as authored: each change list of its hair-and-face part has its row (a serialized plain object)
		var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
		object change = typeof(CostumeChangePanel).GetField("hairAndFaceChange", flags).GetValue(ResourceLoad.Prefab("Panel/CostumeChangePanel").GetComponent<CostumeChangePanel>());
		foreach (var list in typeof(HairAndFaceChange).GetFields().Select(f => f.GetValue(change)).Where(v => v != null && v.GetType().BaseType.Name.StartsWith("AbstractCharacterCustomizeList")))
		{
			var row = list.GetType().BaseType.GetField("objectInfo", flags);
			if (row.GetValue(list) != null) continue;
			var parts = new HairAndFaceChangeObject();	// its label, mark, node and buttons ([Binding] by name)
			foreach (var f in typeof(HairAndFaceChangeObject).GetFields().Where(f => typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType)))
			{
				var go = new GameObject(f.Name);
				f.SetValue(parts, f.FieldType == typeof(GameObject) ? (object)go : go.AddComponent(f.FieldType));
			}
			row.SetValue(list, parts);
		}
		GameObject small = ResourceLoad.Prefab("Panel/AlertPanel");
		if (small.GetComponent<AlertPanel>() == null) small.AddComponent<AlertPanel>();
	}

	public void Dispose()
	{
		foreach (AbstractPanel open in root.FindPanels<AbstractPanel>()) open.Close();
		UnityEngine.Object.Destroy(root.gameObject);
		Engine.Step(0.1f);
	}

	// the dressing panel: a tap on the item's cell, then the decision
	CostumeChangePanel dress(uint item)
	{
		var panel = root.AddCostumeChangePanel(pc).GetComponent<CostumeChangePanel>();
		Engine.Step(0.1f);
		var cell = new GameObject("cell").AddComponent<ItemListCell>();
		cell.Initialize(panel, pc.FindBagItem(item));
		panel.SelectCell(cell);
		panel.DecisionButtonClick();
		return panel;
	}

	[Fact]
	public void OwnedCostumeIsWornInsteadOfKeptInTheBag()
	{
		pc.AddItem(Dress, 1);
		dress(Dress);
		Assert.Equal(Dress, pc.CurrentCostumeItemId);
		Assert.Equal(0, pc.CountItem(Dress));	// worn, not in the bag
		Assert.Empty(root.FindPanels<CostumeChangePanel>());

	}

	[Fact]
	public void TakingOffGivesItBackAndALicensedCostumeAsksFirst()
	{
		pc.AddItem(Dress, 1);
		dress(Dress);
		Assert.True(pc.SetCostume(pc, 0));
		Assert.Equal(1, pc.CountItem(Dress));

		pc.AddItem(Uniform, 1);
		dress(Uniform);
		Assert.Equal(0u, pc.CurrentCostumeItemId);	// not before Yes
		AlertPanel ask = root.FindPanels<AlertPanel>().Last();
		ask.Button2Click();	// Yes
		Assert.Equal(Uniform, pc.CurrentCostumeItemId);
		Assert.False(pc.SetCostume(pc, Dress));	// a licence costume stays on until its days are over
		Assert.Equal(Uniform, pc.CurrentCostumeItemId);
	}

	// The slot card (4020, shop 112) used at the slot list's add cell: one more character slot, the card spent.
	[Fact]
	public void SlotCardAddsOneSlotAndIsSpent()
	{
		pc.AddItem(4020, 1);
		int slots = WorldData.SaveData.LimitSlot, cards = pc.CountItem(4020);
		var list = root.AddCharacterSlotListPanel(null).GetComponent<CharacterSlotListPanel>();
		list.SelectCell(list.GetComponentsInChildren<CharacterSlotListCell>().Single(c => c.IsAddSlot));
		root.FindPanels<ItemUseConfirmPanel>().Single().UseButtonClick();
		Assert.Equal(slots + 1, WorldData.SaveData.LimitSlot);
		Assert.Equal(cards - 1, pc.CountItem(4020));
	}

	// The face panel opened for a saved slot: the eyebrows chosen go to that slot's saved look, not to the playing character.
	[Fact]
	public void FaceChangeForASlotGoesToTheSlot()
	{
		pc.AppendSlotPC();
		WorldData.SaveData.SetPlayerCharacterSlot(1);	// the slot list's overwrite of an empty slot
		pc.AddItem(ItemLabel.FaceChange, 1);
		Assert.True(GameFixture.Until(() => !GameSystem.Instance.IsNowSaving) && WorldData.Save());
		int home = pc.Appearance.EyeBrow, slot = WorldData.SaveData.GetSlotAppearance(1).EyeBrow;
		var panel = root.AddFaceChangePanel(pc, pc, 1).GetComponent<FaceChangePanel>();
		Engine.Step(0.1f);
		panel.eyebrowChangeList.Selected(1);	// the next eyebrows
		panel.DecisionButtonClick();
		Assert.NotEqual(slot, WorldData.SaveData.GetSlotAppearance(1).EyeBrow);
		Assert.Equal(home, pc.Appearance.EyeBrow);
		int chosen = WorldData.SaveData.GetSlotAppearance(1).EyeBrow;
		Assert.True(GameFixture.Until(() => !GameSystem.Instance.IsNowSaving));
		Assert.True(WorldData.Load());	// the next start reads the slot back
		Assert.Equal(chosen, WorldData.SaveData.GetSlotAppearance(1).EyeBrow);
	}
}
