/*
 * Builds the party-selection list for a limited-event dungeon and remembers non-default weapons
 * between runs. initialize turns each other save slot into a temporary human with a weapon and the
 * player's skills. getWaitList puts those first, then family, close friends, owned monsters and
 * free dungeon waiters, without duplicates and without the player. InvitationMember refuses
 * characters already in a dungeon or tied up. StartDungeon writes each slot's non-default weapon
 * id back to save data, and the next initialize reads it.
 */
using System.Collections.Generic;

public class LimitedEventDungeonPartyMakePanel : DungeonPartyMakePanel
{
	private List<AnimalData> slotList;

#region protected implementation

	protected override void initialize()
	{
		base.initialize();

		// The slot the player is currently playing as is skipped, so it does not appear as a
		// second party member.
		byte playerSlotNo = playerData.WrapSlotNo;

		slotList = new List<AnimalData>();

		HumanData player = WorldData.PlayerData;

		for (int i = 1; i <= WorldData.SaveData.LimitSlot; i++)
		{
			if (i == playerSlotNo) continue;
			SaveInfo.SlotPC slotPC = WorldData.SaveData.GetSlotPC(i);
			if (slotPC != null)
			{
				WeaponData weapon = WeaponData.None;

				// A stored id is kept only if the weapon is still owned and is not the one the
				// player holds. Otherwise the record is reset to 0 so it is not tried again.
				uint rentalWeaponId = WorldData.SaveData.LoadRentalWeaponId(i);
				if(rentalWeaponId != 0)
				{
					weapon = (User.Weapon == null) ? WeaponData.None : User.Weapon.Find(f => f.WeaponId == rentalWeaponId);
					if(weapon.IsExist && player.WeaponId != rentalWeaponId)
					{
						weapon = WeaponData.Clone(weapon);
					}
					else
					{
						WorldData.SaveData.SaveRentalWeaponId(i, 0);
						rentalWeaponId = 0;
						weapon = WeaponData.None;
					}
				}
				if(!weapon.IsExist)
				{
					weapon = new WeaponData(slotPC.DefaultWeaponId, 0, 0);
					// DefaultMark tells StartDungeon not to store this weapon id.
					weapon.DefaultMark = true;
				}

				HumanData human = slotPC.CreateTempHumanData(weapon, null);
				if(human != null)
				{
					human.SetWrapSlotPC((byte)i);

					// Every temporary character gets a copy of the player's skill set.
					foreach(SkillData skill in playerData.Skills)
					{
						human.AddSkill(skill, false);
					}

					slotList.Add(human);
				}
			}
		}
	}

	protected override List<AnimalData> getWaitList()
	{
		// Built once and cached in waits; later calls return the same list.
		if (waits == null)
		{
			waits = new List<AnimalData>();

			for (int i = 0; i < slotList.Count; i++)
			{
				AnimalData ad = slotList[i];

				waits.Add(ad);
			}

			// 家族
			List<HumanData> listFamily = playerData.ListFamily;
			if (listFamily != null)
			{
				foreach (HumanData human in listFamily)
				{
					if (human == null) continue;
					if (human.IsCanDungeon == false) continue;
					// Contains keeps the first entry for a character, so earlier groups keep their
					// place in the order.
					if (waits.Contains(human)) continue;
					waits.Add(human);
				}
			}

			// 仲良し
			if (playerData.ListFriends != null)
			{
				for (int cnt = 0; cnt < playerData.ListFriends.Length; cnt++)
				{
					AnimalData ad = playerData.ListFriends[cnt].Data;
					if (ad == null) continue;
					if (ad.IsCanDungeon == false) continue;
					if (ad.IsHuman == false) continue;
					if (playerData.ListFriends[cnt].IsOverGoodFriend == false) continue;

					if (waits.Contains(ad)) continue;

					waits.Add(ad);
				}
			}


			// 魔物使い
			{
				List<AnimalData> listImu = new List<AnimalData>();
				foreach (AnimalData ad in WorldData.DictAnimals.Values)
				{
					if (ad.IsCanDungeon == false) continue;
					if (ad.IsImu == false) continue;
					if (ad.GetImu.IsOwner(playerData) == false) continue;
					listImu.Add(ad);
				}
				if (listImu != null)
				{
					foreach (AnimalData ad in listImu)
					{
						if (waits.Contains(ad)) continue;
						waits.Add(ad);
					}
				}
			}

			// ダンジョン待機(無制限の場合)
			{
				List<AnimalData> dungeonWaitFreeAnimalList = WorldData.GetDungeonWaitFreeAnimals(controller.CurrentArea);
				if (dungeonWaitFreeAnimalList != null)
				{
					foreach (AnimalData ad in dungeonWaitFreeAnimalList)
					{
						if (ad == null) continue;
						if (ad.IsCanDungeon == false) continue;
						if (waits.Contains(ad)) continue;
						waits.Add(ad);
					}
				}
				// Removed last because any of the sources above may include the player.
				waits.Remove(playerData);
			}
		}

		return waits;
	}

	public override bool InvitationMember(AnimalData ad)
	{
		if(ad != null)
		{
			string message = null;
			if(ad.IsDungeon)
			{
				message = string.Format(SystemTextExt.GetText(SystemText.LimitedEventDungeonCannotInvite), ad.FullName);
			}
			else
			{
				HumanData human = ad.GetHuman;
				if(human != null)
				{
					// Characters with a reserved schedule or under home restraint get the same
					// alert as ones already in a dungeon, and the method returns false.
					if(GameSystem.Instance.ScheduleManager.TestReserve(human) || human.IsHomeRestraint)
					{
						message = string.Format(SystemTextExt.GetText(SystemText.LimitedEventDungeonCannotInvite), ad.FullName);
					}
				}
			}

			if(message != null)
			{
				Root.AddAlertPanel(AbstractRoot.AlertType.Normal, message,
					new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.OK), this.gameObject, "alertOKButtonClick", true));
			}
			else
			{
				if(ad.IsWrapSlotPC)
				{
					WorldData.TutorialInfo.Panel(playerData, TutorialData.ID.FirstAddCSC);
				}

				return base.InvitationMember(ad);
			}
		}

		return false;
	}

	public override bool StartDungeon()
	{
		if(base.StartDungeon() == true)
		{
			for (int i = 1; i <= WorldData.SaveData.LimitSlot; i++)
			{
				HumanData human = WorldData.SaveData.GetSlotWrapHuman(i);
				// Example: a slot whose wrapped human holds a non-default weapon with id 15 stores
				// 15. The player's slot, empty slots and default weapons store 0.
				uint rentalWeaponId = (human != null && human.IsPlayer == false && (human.Weapon.IsExist && !human.Weapon.DefaultMark)) ? human.WeaponId : 0;
				WorldData.SaveData.SaveRentalWeaponId(i, rentalWeaponId);
			}

			return true;
		}
		return false;
	}

#endregion protected implementation
}
