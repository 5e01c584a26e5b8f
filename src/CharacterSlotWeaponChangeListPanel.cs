/*
 * Weapon picker for a character slot: it takes the base weapon list, drops weapons held by the
 * player and by each non-player slot human, and adds the slot's default weapon when it qualifies.
 * A null base list becomes an empty list, so the default weapon can still be offered.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterSlotWeaponChangeListPanel : WeaponChangeListPanel
{
	private SaveInfo.SlotPC slotPC = null;

	public void Initialize(SaveInfo.SlotPC slotPC, WeaponData equipWeapon, DecisionDelegate decisionDelegate = null, CloseDelegate closeDelegate = null)
	{
		this.slotPC = slotPC;

		Initialize(equipWeapon, SystemTextExt.GetText(SystemText.WeaponChange), decisionDelegate, closeDelegate);
	}

	protected override List<WeaponData> getWeaponList()
	{
		List<WeaponData> oldWeaponList = base.getWeaponList();
		if (oldWeaponList != null)
		{
			oldWeaponList.RemoveAll((f) => { return f.WeaponId == playerData.WeaponId; });

			// Slots are numbered 1 to LimitSlot inclusive; player slots are skipped because the
			// player's weapon was removed above.
			for (int i = 1; i <= WorldData.SaveData.LimitSlot; i++)
			{
				var hd = WorldData.SaveData.GetSlotWrapHuman(i);
				if (hd != null && !hd.IsPlayer)
				{
					oldWeaponList.RemoveAll((f) => { return f.WeaponId == hd.WeaponId; });
				}
			}
		}
		else
		{
			oldWeaponList = new List<WeaponData>();
		}

		WeaponData defaultWeapon = createDefaultWeapon();
		if (defaultWeapon.IsExist)
			oldWeaponList.Add(defaultWeapon);

		return oldWeaponList;
	}

	private WeaponData createDefaultWeapon()
	{
		var weaponId = slotPC.DefaultWeaponId;
		// The default is offered only with a nonzero ID that is not the selected weapon, exists
		// and matches currentAttribute; it is flagged with DefaultMark.
		if (weaponId != 0 && selectedWeaponId != weaponId)
		{
			WeaponData wp = new WeaponData(weaponId);
			if (wp.IsExist && wp.Attribute == currentAttribute)
			{
				wp.DefaultMark = true;
				return wp;
			}
		}

		return WeaponData.None;
	}
}
