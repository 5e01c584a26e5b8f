/*
 * Draws the player's active skill in Slot on Start and Reflesh.
 */
using UnityEngine;

public class EquipSkillInfoDrawer : SkillInfoDrawer
{
	public SkillSlot Slot;

	void Start()
	{
		Reflesh();
	}

	public void Reflesh()
	{
		Initialize(WorldData.PlayerData.GetActiveSkill(Slot), false);
	}
}
