/*
 * Holds static true/false checks, most taking a speaker (spk) and a listener (lsn). They test hand
 * items, worn equipment, friendship and family links, pregnancy and lifespan reports, dungeon and
 * quest state, school and company membership, the game day and hour, happiness and money. Most
 * checks first get each side's HumanData through GetHuman and return false when that is null.
 * Shared helpers such as testOyako, testSchedule, testEquipFaceMask, isWarrior, isNormalPeople and
 * the steward-quest checks taking a group or index are reused by several checks. Many
 * listener-side checks call the speaker-side version with the two arguments swapped.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class TalkCondition
{
	/// <summary>
	/// True only when the speaker is human, IsHandFaces(false) reports false, and testHandItemType
	/// finds an Accessory in hand with false as its last argument; the listener is never read.
	/// </summary>
	static bool chkMeHandAccessory(AnimalData spk, AnimalData lsn)
	{
		if (spk.IsHuman) {
			HumanData me = spk.GetHuman;
			if (!me.IsHandFaces(false)) {
				return testHandItemType(me, ItemType.Accessory, false);
			}
		}
		return false;
	}

	// あなたはコスチュームを身につけている
	static bool chkYouEquipCostume(AnimalData spk, AnimalData lsn)
	{
		// A non-zero CurrentCostumeItemId on the listener is the entry condition. If GetHuman
		// yields null, that id alone gives true. For a human listener, a costume that
		// MasterCostume maps to a record marked IsLicence gives false, and an id it cannot convert
		// (null) still gives true.
		if (spk.IsHuman && 0 != lsn.CurrentCostumeItemId) {
			HumanData you = lsn.GetHuman;
			if (you != null) {
				MasterCostume mc = MasterCostume.CvtItem2Costume(you.CurrentCostumeItemId, you.Sex);
				if (mc != null && mc.IsLicence) {
					return false;
				}
			}
			return true;
		}
		return false;
	}

	// あなたは眼鏡を身につけている
	static bool chkYouEquipGlass(AnimalData spk, AnimalData lsn)
	{
		// A non-zero id in the Glass accessory slot counts as worn; the speaker is not read.
		if (0 != lsn.GetCurrentAccessory (AccessoryType.Glass)) {
			return true;
		}
		return false;
	}

	// あなたに染料を使いたい
	static bool chkMeHandHairColor(AnimalData spk, AnimalData lsn)
	{
		// Both sides must be human. The dye in the speaker's hand must also pass the listener's
		// IsUseItem for that item id, so a dye the listener cannot take makes the check false.
		HumanData me = spk.GetHuman;
		HumanData you = lsn.GetHuman;
		if (me != null && you != null) {
			if (testHandItemType (me, ItemType.Dye, true)) {
				if (you.IsUseItem (me.HandItemId, false)) {
					return true;
				}
			}
		}
		return false;
	}

	// あなたに床屋を使いたい
	static bool chkMeHandHairStyle(AnimalData spk, AnimalData lsn)
	{
		// Only the speaker's hand is tested; the listener merely has to be human.
		if (spk.IsHuman && lsn.IsHuman) {
			HumanData me = spk.GetHuman;
			if (testHandItemType (me, ItemType.Barber, true)) {
				return true;
			}
		}
		return false;
	}

	// あなたに調理した食品を使う
	static bool chkMeHandFood(AnimalData spk, AnimalData lsn)
	{
		// True when the speaker's hand item carries the Ingredient flag, as reported by
		// testHandItemFlag; the listener only has to be human.
		if (spk.IsHuman && lsn.IsHuman) {
			HumanData me = spk.GetHuman;
			if (me != null) {
				return testHandItemFlag(me, MasterItem.Flags.Ingredient);
			}
		}
		return false;
	}

	// あなたに料理を使う
	static bool chkMeHandCook(AnimalData spk, AnimalData lsn)
	{
		// An item of type Food qualifies unless it also has the Lunch flag, so lunch-flagged food
		// is excluded; the listener is not checked at all.
		if (spk.IsHuman) {
			HumanData me = spk.GetHuman;
			if (me != null) {
				if (testHandItemType (me, ItemType.Food, true)) {
					if (! testHandItemFlag (me, MasterItem.Flags.Lunch)) {
						return true;
					}
				}
			}
		}
		return false;
	}

	// あなたにアミュレットを使いたい
	static bool chkMeHandAmulet(AnimalData spk, AnimalData lsn)
	{
		// Amulet is tested with false as the last testHandItemType argument, while the Barber,
		// Engage and Toy checks pass true.
		if (spk.IsHuman && lsn.IsHuman) {
			HumanData me = spk.GetHuman;
			if (testHandItemType (me, ItemType.Amulet, false)) {
				return true;
			}
		}
		return false;
	}

	// あなたに結婚指輪を使いたい
	static bool chkMeHandRing(AnimalData spk, AnimalData lsn)
	{
		if (spk.IsHuman && lsn.IsHuman) {
			HumanData me = spk.GetHuman;
			if (testHandItemType (me, ItemType.Engage, true)) {
				return true;
			}
		}
		return false;
	}

	// あなたはすぐ近くにいる
	static bool chkYouNearFriend(AnimalData spk, AnimalData lsn)
	{
		// Three routes lead to true, tried in order: the same home area, a friend record naming
		// the listener as lover, fiance, husband or best friend, and finally
		// BloodData.TestSpeakRelation3 on the pair. FindFriend returns a FriendInfo whose IsExist
		// is checked rather than a null test.
		HumanData me = spk.GetHuman;
		HumanData you = lsn.GetHuman;
		if (me != null && you != null) {
			if (AreaNameExt.IsEqual (me.HomeArea, you.HomeArea)) {
				return true;
			}
			FriendInfo fi = me.FindFriend (you.ManId);
			if (fi.IsExist) {
				if (fi.IsLover || fi.IsFiance || fi.IsHusband || fi.IsBestFriend) {
					return true;
				}
			}
			if (BloodData.TestSpeakRelation3 (spk.GetHuman, lsn.GetHuman))
				return true;
		}
		return false;
	}

	// あなたとは過去に友人以上
	static bool chkYouOverFriend(AnimalData spk, AnimalData lsn)
	{
		// Reads the speaker's friend record for the listener; IsOverFriend is only consulted when
		// the record exists.
		HumanData me = spk.GetHuman;
		HumanData you = lsn.GetHuman;
		if (me != null && you != null) {
			FriendInfo fi = me.FindFriend (you.ManId);
			if (fi.IsExist && fi.IsOverFriend) {
				return true;
			}
		}
		return false;
	}

	// あなたはダンジョンにいる
	static bool chkAreaDungeon(AnimalData spk, AnimalData lsn)
	{
		// Only the speaker's NowArea is classified; true when AreaData maps it to AccessDungeon.
		// The listener is ignored.
		return (AreaData.GetAreaType(spk.NowArea) == AreaData.AreaType.AccessDungeon);
	}

	// あなたはダンジョンから戻ってきてない
	static bool chkBeforeDungeon(AnimalData spk, AnimalData lsn)
	{
		// chkBeforeDungeon and chkAfterDungeon give opposite answers for a human listener, but
		// both return false when the listener's HumanData is null.
		HumanData you = lsn.GetHuman;
		if (you != null) {
			if (!you.IsOutNowDungeon) {
				return true;
			}
		}
		return false;
	}

	// あなたはダンジョンから戻ってきた
	static bool chkAfterDungeon(AnimalData spk, AnimalData lsn)
	{
		HumanData you = lsn.GetHuman;
		if (you != null) {
			if (you.IsOutNowDungeon) {
				return true;
			}
		}
		return false;
	}

	/* 親子判定 */
	static bool testOyako(HumanData me, HumanData you)
	{
		// Asks whether me is a parent of you by searching you's Profile.Parents for me's ManId.
		// Argument order matters: testOyako(a, b) tests whether a is b's parent, which is why
		// callers swap the pair to ask the reverse. Null humans, a null list or an empty list give
		// false.
		if(null != me && null != you) {
			List<uint> parents = you.Profile.Parents;
			if (null != parents && 0 < parents.Count) {
				foreach (uint item in parents) {
					if (item == me.ManId) {
						return true;
					}
				}
			}
		}

		return false;
	}
	/// <summary>
	/// True when an adult speaker is the parent of a baby listener standing in the same current
	/// area; the cheap flag and area checks run before the parent-list scan.
	/// </summary>
	static bool chkYouMyBaby(AnimalData spk, AnimalData lsn)
	{
		HumanData me = spk.GetHuman;
		HumanData you = lsn.GetHuman;
		return (me != null && you != null && me.IsAdult && you.IsBaby && AreaNameExt.IsEqual(me.NowArea, you.NowArea) && testOyako(me, you));
	}

	// あなたはダンジョンに参加する
	static bool chkYouJoinDungeon(AnimalData spk, AnimalData lsn)
	{
		HumanData me = spk.GetHuman;
		HumanData you = lsn.GetHuman;
		// Neither side may be in an event. JoinDungeonMember(you, true) must accept the listener
		// and testSchedule must find the listener free; short-circuiting means testSchedule runs
		// only after JoinDungeonMember succeeds.
		if (me != null && you != null 
		    && !me.IsEvent && !you.IsEvent
		    && me.JoinDungeonMember(you, true) && testSchedule(you))
		{
			return true;
		}
		return false;
	}
	/// <summary>
	/// A human counts as free when TodayDate is null or its Who equals 0, and
	/// ScheduleManager.TestReserve finds nothing for AreaName.unknown. A non-zero Who returns false
	/// straight away and skips the reservation lookup. Callers must pass a non-null human, as both
	/// callers here do after their own null checks.
	/// </summary>
	static bool testSchedule(HumanData man) {
		if (man.TodayDate != null && 0 != man.TodayDate.Who) {
			return false;
		} else {
			if (GameSystem.Instance.ScheduleManager.TestReserve(man, AreaName.unknown)) {
				return false;
			}
		}
		return true;
	}
	// あなたはダンジョンに参加できる
	static bool chkCanJoinDungeon(AnimalData spk, AnimalData lsn)
	{
		HumanData me = spk.GetHuman;
		HumanData you = lsn.GetHuman;
		// Unlike chkYouJoinDungeon, this tests the speaker: me.IsJoinDungeon and the speaker's own
		// schedule. The listener only has to be human and outside an event.
		if (me != null && you != null && !me.IsEvent && !you.IsEvent && me.IsJoinDungeon) {
			if (testSchedule(me)) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The steward and the player may be on either side of the talk; the first branch takes the
	/// steward as speaker, the second as listener, and any other pairing leaves both null and
	/// returns false. The steward's Company must equal group, and ScanNewStewardQuest(steward,
	/// index) must return non-zero. Example: a Library steward talking to the player with index 0
	/// passes only if that scan yields a non-zero value.
	/// </summary>
	static bool chkNewStewardQuest(AnimalData spk, AnimalData lsn, StewardData.Group group, int index)
	{
		StewardData steward = null;
		HumanData player = null;
		if (spk.IsSteward && lsn.IsPlayer) {
			steward = spk.GetSteward;
			player = lsn.GetHuman;
		} else if (spk.IsPlayer && lsn.IsSteward) {
			steward = lsn.GetSteward;
			player = spk.GetHuman;
		}
		if (steward != null && player != null) {
			if (steward.Company == group && player.IsPlayer) {
				if (0 != player.ScanNewStewardQuest (steward, index)) {
					return true;
				}
			}
		}
		return false;
	}

	// 新クエスト発生中（図書館）
	static bool chkNewBookQuest(AnimalData spk, AnimalData lsn)
	{
		// Both wrappers pass index 0 and differ only in the steward group.
		return chkNewStewardQuest (spk, lsn, StewardData.Group.Library, 0);
	}

	// 新クエスト発生中（酒場）
	static bool chkNewBarQuest(AnimalData spk, AnimalData lsn)
	{
		return chkNewStewardQuest (spk, lsn, StewardData.Group.Tavern, 0);
	}

	// 該当のクエスト引受中
	static bool chkNowBookQuestIndex(AnimalData spk, AnimalData lsn, int index)
	{
		// Resolves player and steward from either speaker order, as chkNewStewardQuest does. The
		// steward must be in the Library group; GetCurrentLibraryQuest(index) returns a
		// MasterQuest, null gives false, and TestAchievementQuest on its QuestId with true decides
		// the result.
		HumanData player = null;
		StewardData lib = null;
		if (spk.IsPlayer && lsn.IsSteward) {
			player = spk.GetHuman;
			lib = lsn.GetSteward;
		} else if (lsn.IsPlayer && spk.IsSteward) {
			player = lsn.GetHuman;
			lib = spk.GetSteward;
		}
		if (lib != null && player != null ) {
			if (lib.Company == StewardData.Group.Library && player.IsPlayer) {
				MasterQuest quest = player.GetCurrentLibraryQuest (index);
				if (quest != null) {
					if (player.TestAchievementQuest (quest.QuestId, true)) {
						return true;
					}
				}
			}
		}
		return false;
	}
	// 図書館クエスト引受中
	static bool chkNowBookQuest(AnimalData spk, AnimalData lsn)
	{
		return chkNowBookQuestIndex (spk, lsn, 0);
	}

	// 該当の酒場クエスト引受中
	static bool chkNowBarQuestIndex(AnimalData spk, AnimalData lsn, int index)
	{
		// Same flow as chkNowBookQuestIndex, but with the Tavern group and GetCurrentTavernQuest.
		HumanData player = null;
		StewardData bar = null;
		if (spk.IsPlayer && lsn.IsSteward) {
			player = spk.GetHuman;
			bar = lsn.GetSteward;
		} else if (lsn.IsPlayer && spk.IsSteward) {
			player = lsn.GetHuman;
			bar = spk.GetSteward;
		}
		if (bar != null && player != null) {
			if (bar.Company == StewardData.Group.Tavern && player.IsPlayer) {
				MasterQuest quest = player.GetCurrentTavernQuest(index);
				if (quest != null) {
					if (player.TestAchievementQuest (quest.QuestId, true)) {
						return true;
					}
				}
			}
		}
		return false;
	}

	// 酒場クエスト引受中
	static bool chkNowBarQuest(AnimalData spk, AnimalData lsn)
	{
		return chkNowBarQuestIndex (spk, lsn, 0);
	}

	// お相手と別れたところ
	static bool chkAfterDate(AnimalData spk, AnimalData lsn)
	{
		// Both directions must agree: the speaker's TestAfterDate must equal the listener's ManId
		// and the listener's must equal the speaker's, so a one-sided record is not enough.
		HumanData man = spk.GetHuman;
		HumanData you = lsn.GetHuman;
		if (man != null && you != null
			&& man.TestAfterDate == you.ManId
			&& you.TestAfterDate == man.ManId) {
			return true;
		}
		return false;
	}

	// 婚約している
	static bool chkMeEngaged(AnimalData spk, AnimalData lsn)
	{
		// Only the speaker's IsEngaged is read; the listener just has to be human and need not be
		// the partner.
		HumanData man = spk.GetHuman;
		HumanData you = lsn.GetHuman;
		if (man != null && you != null && man.IsEngaged) {
			return true;
		}
		return false;
	}

	// お相手と同性
	static bool chkEqualSex(AnimalData spk, AnimalData lsn)
	{
		HumanData man = spk.GetHuman;
		HumanData you = lsn.GetHuman;
		if (man != null && you != null) {
			if (man.Sex == you.Sex) {
				return true;
			}
		}
		return false;
	}

	// 私は王宮・教会・戦士団
	static bool chkMeElite(AnimalData spk, AnimalData lsn)
	{
		// Five groups pass here. Temple is among them, while isWarrior further down leaves it out.
		HumanData man = spk.GetHuman;
		if (man != null) {
			switch (man.Company) {
			case HumanData.Group.Royal:
			case HumanData.Group.Temple:
			case HumanData.Group.Knight:
			case HumanData.Group.Striker:
			case HumanData.Group.Gunner:
				return true;
			}
		}
		return false;
	}

	// お相手は私の大人の子供
	static bool chkYouChildMeParent(AnimalData spk, AnimalData lsn)
	{
		// Like chkYouMyBaby, but for a listener flagged IsChild and without the same-area
		// condition.
		HumanData man = spk.GetHuman;
		HumanData you = lsn.GetHuman;
		return (man != null && you != null && man.IsAdult && you.IsChild && testOyako(man, you));
	}

	// わたしはみるくをもっている
	static bool chkMeHandMild(AnimalData spk, AnimalData lsn)
	{
		// Matches the speaker's hand item against one fixed item id; the listener must be human
		// but is otherwise unused.
		HumanData me = spk.GetHuman;
		HumanData you = lsn.GetHuman;
		if (me != null && you != null) {
			ItemData item = me.HandItem;
			if (item.IsExist) {
				if (4300 == item.Id) {
					return true;
				}
			}
		}
		return false;
	}

	// わたしはオモチャを持っている
	static bool chkMeHandToy(AnimalData spk, AnimalData lsn)
	{
		if (spk.IsHuman && lsn.IsHuman) {
			HumanData me = spk.GetHuman;
			if (testHandItemType (me, ItemType.Toy, true)) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// chkOkLoveNextStep and chkOkMinusNextStep both call TestLoveNextStep and differ only in its
	/// bool argument, true here and false there.
	/// </summary>
	static bool chkOkLoveNextStep(AnimalData spk, AnimalData lsn)
	{
		HumanData man = spk.GetHuman;
		HumanData you = lsn.GetHuman;
		return (man != null && you != null && man.TestLoveNextStep(you, true));
	}

	static bool chkOkMinusNextStep(AnimalData spk, AnimalData lsn)
	{
		HumanData man = spk.GetHuman;
		HumanData you = lsn.GetHuman;
		return (man != null && you != null && man.TestLoveNextStep(you, false));
	}

	// お相手は愛人レベル1~4
	static bool chkYouLover1_4(AnimalData spk, AnimalData lsn)
	{
		// Works on AnimalData directly, keyed by AnimalId rather than ManId, so it needs no
		// HumanData on either side.
		FriendInfo fi = spk.FindFriend (lsn.AnimalId);
		if (fi.IsExist && fi.IsLover) {
			return true;
		}
		return false;
	}

	// お相手は私の幼少期の親子
	static bool chkOyako(AnimalData spk, AnimalData lsn)
	{
		// Parenthood in either direction counts, but a baby on either side makes it false.
		HumanData me = spk.GetHuman;
		HumanData you = lsn.GetHuman;
		if (me != null && you != null) {
			if (testOyako (me, you) || testOyako (you, me)) {
				if (!me.IsBaby && !you.IsBaby) {
					return true;
				}
			}
		}
		return false;
	}

	// 私はお花をもっている
	static bool chkMyHandFlower(AnimalData spk, AnimalData lsn)
	{
		// Matches one fixed item id in the speaker's hand; an empty hand fails the IsExist test
		// first.
		if (spk.IsHuman && lsn.IsHuman) {
			HumanData me = spk.GetHuman;
			ItemData item = me.HandItem;
			if (item.IsExist && item.Id == 2140)
				return true;
		}
		return false;
	}

	// 私達はデート中ではない
	static bool chkNoTodayDate(AnimalData spk, AnimalData lsn)
	{
		HumanData me = spk.GetHuman;
		HumanData you = lsn.GetHuman;
		// Only the speaker's GetActiveCouple is tested for null; the listener merely has to be
		// human.
		if (me != null && you != null && me.GetActiveCouple == null) {
			return true;
		}
		return false;
	}

	static bool chkYouEquipShoulder(AnimalData spk, AnimalData lsn)
	{
		// Same form as chkYouEquipGlass, for the Shoulder slot.
		if (0 != lsn.GetCurrentAccessory (AccessoryType.Shoulder)) {
			return true;
		}
		return false;
	}

	// あなたとは更に進みたくない
	static bool chkErrLoveNextStep(AnimalData spk, AnimalData lsn)
	{
		// Plain negation, so it is also true when either side is not human, because
		// chkOkLoveNextStep returns false there.
		return !chkOkLoveNextStep(spk, lsn);
	}

	// 話し相手は帰宅済み
	static bool chkListenerHome(AnimalData spk, AnimalData lsn)
	{
		// Humans answer through IsArrivedHome. Other listeners fall back to comparing NowArea with
		// HomeArea, and each must pass AreaNameExt.IsEnable before the equality test can give
		// true.
		HumanData you = lsn.GetHuman;
		if (you != null) {
			return you.IsArrivedHome;
		}
		return (AreaNameExt.IsEnable (lsn.NowArea) && AreaNameExt.IsEnable (lsn.HomeArea) && AreaNameExt.IsEqual (lsn.NowArea, lsn.HomeArea));
	}

	// 話し相手はイムだ（イベント用）
	static bool chkListenerImu(AnimalData spk, AnimalData lsn)
	{
		return lsn.IsImu;
	}

	// 話し手はイムだ（イベント用）
	static bool chkSpeakerImu(AnimalData spk, AnimalData lsn)
	{
		return spk.IsImu;
	}

	// 話し相手はラーダだ（イベント用）
	static bool chkListenerLada(AnimalData spk, AnimalData lsn)
	{
		return lsn.IsLada;
	}

	// 話し手はラーダだ（イベント用）
	static bool chkSpeakerLada(AnimalData spk, AnimalData lsn)
	{
		return spk.IsLada;
	}

	// わたしはマスクを持っている
	static bool chkHandStarDayMask(AnimalData spk, AnimalData lsn)
	{
		// Both sides must be human; the FaceMask flag on the speaker's hand item decides, through
		// testHandItemFlag.
		if (spk.IsHuman && lsn.IsHuman) {
			HumanData me = spk.GetHuman;
			return testHandItemFlag (me, MasterItem.Flags.FaceMask);
		}
		return false;
	}
	
	/// <summary>
	/// Reads the item id in the Glass accessory slot and asks its master item record for the
	/// FaceMask flag, so a mask worn in that slot counts while other items there do not. An id of
	/// 0, a missing record or a null human give false.
	/// </summary>
	static bool testEquipFaceMask(HumanData man)
	{
		if (man != null) {
			uint itemId = man.GetCurrentAccessory (AccessoryType.Glass);
			if (0 != itemId) {
				MasterItem mi = Master.GetItemRecord (itemId);
				if (mi != null) {
					return mi.TestFlag(MasterItem.Flags.FaceMask);
				}
			}
		}
		return false;
	}
		
	// あなたはマスクを着けている（新星イベント用）
	static bool chkYouEquipFaceMask(AnimalData spk, AnimalData lsn)
	{
		return testEquipFaceMask(lsn.GetHuman);
	}

	// お相手は私の子供（幼少期向け）
	static bool chkYouParentMeChild(AnimalData spk, AnimalData lsn)
	{
		HumanData me = spk.GetHuman;
		HumanData you = lsn.GetHuman;
		// The testOyako arguments are swapped compared with chkYouChildMeParent: this asks whether
		// the listener is the speaker's parent, with no age condition.
		return (me != null && you != null && testOyako(you, me));
	}

	// 私はあなたの子供を妊娠している
	static bool chkSpeakPregnancyAfter(AnimalData spk, AnimalData lsn)
	{
		// A pregnant female speaker gives true unless the save's TodayBaby id is non-zero and
		// already in her children list. Example: TodayBaby 0 gives true at once, while TodayBaby
		// 42 present in GetChildrenID gives false. The listener is never read, which lets
		// chkYouPregnancyAfter reuse this with the pair swapped.
		HumanData me = spk.GetHuman;
		if (me != null) {
			if (me.IsFemale && me.IsPregnancy) {
				uint baby = WorldData.SaveData.TodayBaby;
				if (0 != baby) {
					List<uint> ids = me.Familys.GetChildrenID;
					if (null != ids && 0 < ids.Count) {
						foreach (uint item in ids) {
							if (baby == item) {
								// すでに産まれている
								return false;
							}
						}
					}
				}
				return true;
			}
		}
		return false;
	}
	// あなたは私の子供を妊娠している
	static bool chkYouPregnancyAfter(AnimalData spk, AnimalData lsn)
	{
		return chkSpeakPregnancyAfter (lsn, spk);
	}

	// 双方妊娠しているのに互いに未報告
	static bool chkNoReportPregnancy(AnimalData spk, AnimalData lsn)
	{
		// Passes when at least one side is pregnant and IsAlreadyReportPregnancy is false in both
		// directions; a report by either side blocks it.
		HumanData me = spk.GetHuman;
		HumanData you = lsn.GetHuman;
		if (me != null && you != null) {
			if (me.IsPregnancy || you.IsPregnancy) {
				if (me.IsAlreadyReportPregnancy (you, true) || you.IsAlreadyReportPregnancy (me, true)) {
					// どちらかが報告済み
				} else {
					// どちらも未報告
					return true;
				}
			}
		}
		return false;
	}

	// 私は出産5日前
	static bool chkMyBornLeft5day(AnimalData spk, AnimalData lsn)
	{
		// Needs a female speaker whose TestNearBorn holds; the listener is never read, so
		// chkYouBornLeft5day can swap the pair.
		HumanData me = spk.GetHuman;
		return (me != null && me.IsFemale && me.TestNearBorn);
	}
	// あなたは出産5日前
	static bool chkYouBornLeft5day(AnimalData spk, AnimalData lsn)
	{
		return chkMyBornLeft5day (lsn, spk);
	}
	// 双方出産5日前なのに互いに未報告
	static bool chkNoReportBorn5day(AnimalData spk, AnimalData lsn)
	{
		// No pregnancy or near-birth test is made here. Any human pair passes when
		// IsAlreadyReportBorn5 is false in both directions.
		HumanData me = spk.GetHuman;
		HumanData you = lsn.GetHuman;
		if (me != null && you != null) {
			if (me.IsAlreadyReportBorn5 (you, true) || you.IsAlreadyReportBorn5 (me, true)) {
				// どちらかが報告済み
			} else {
				// どちらも未報告
				return true;
			}
		}
		return false;
	}

	// 私の寿命は死の5日前
	static bool chkMyKitokuLeft5day(AnimalData spk, AnimalData lsn)
	{
		HumanData me = spk.GetHuman;
		// The bound is inclusive: Life 5 gives true, Life 6 gives false.
		if (me != null && me.Life <= 5) {
			return true;
		}
		return false;
	}
	// あなたの寿命は死の5日前
	static bool chkYouKitokuLeft5day(AnimalData spk, AnimalData lsn)
	{
		return chkMyKitokuLeft5day (lsn, spk);
	}
	// 双方の寿命5日なのに互いに未報告
	static bool chkNoReportKitoku(AnimalData spk, AnimalData lsn)
	{
		// Same shape as chkNoReportBorn5day, using IsAlreadyReportKitoku5; the lifespan itself is
		// not checked here.
		HumanData me = spk.GetHuman;
		HumanData you = lsn.GetHuman;
		if (me != null && you != null) {
			if (me.IsAlreadyReportKitoku5 (you, true) || you.IsAlreadyReportKitoku5 (me, true)) {
				// どちらかが報告済み
			} else {
				// どちらも未報告
				return true;
			}
		}
		return false;
	}

	// あなたは遺族
	static bool chkYouIzoku(AnimalData spk, AnimalData lsn)
	{
		// Uses the save's TodayDead record. The listener counts when their husband's ManId equals
		// TodayDead.Who, or when TodayDead.Data is the listener's parent per testOyako, which also
		// returns false for a null Data. With no TodayDead record the result is false.
		HumanData me = spk.GetHuman;
		HumanData you = lsn.GetHuman;
		if (me != null && you != null && WorldData.SaveData.TodayDead != null) {
			if (you.GetHusband  != null && you.GetHusband .ManId == WorldData.SaveData.TodayDead.Who) {
				return true;
			}
			return testOyako (WorldData.SaveData.TodayDead.Data, you);
		}
		return false;
	}

	// あなたは過去に親友以上
	static bool chkYouOverGoodFriend(AnimalData spk, AnimalData lsn)
	{
		// Keyed by AnimalId on AnimalData, like chkYouLover1_4.
		FriendInfo fi = spk.FindFriend (lsn.AnimalId);
		return (fi.IsExist && fi.IsOverGoodFriend);
	}

	// 祈る前
	static bool chkBeforeInori(AnimalData spk, AnimalData lsn)
	{
		// Both prayer checks apply only when ValueDay equals 7: the Morning hour counts as before
		// and every other hour as after, so on any other day both are false.
		if (WorldData.SaveData.Today.ValueDay == 7) {
			if (WorldData.SaveData.Today.ValueHour == GameDate.Hour.Morning) {
				return true;
			}
		}
		return false;
	}
	// 祈った後
	static bool chkAfterInori(AnimalData spk, AnimalData lsn)
	{
		if (WorldData.SaveData.Today.ValueDay == 7) {
			if (WorldData.SaveData.Today.ValueHour != GameDate.Hour.Morning) {
				return true;
			}
		}
		return false;
	}

	// アクセ無し＆神殿関係者
	static bool chkNoOutAccessory(AnimalData spk, AnimalData lsn)
	{
		// Only the speaker's IsTemple is tested, with both sides required to be human.
		HumanData man = spk.GetHuman;
		HumanData you = lsn.GetHuman;
		return man != null && you != null && man.IsTemple;
	}

	// 入学日:新入生
	static bool chkMyAdmission(AnimalData spk, AnimalData lsn)
	{
		// On GameDate.AdmissionDay, in the morning or afternoon, the speaker passes if their ManId
		// is in the list from School.Kindergarten(); FindIndex returns -1 when absent. The
		// listener must be human but is otherwise unused, which lets chkYouAdmission swap the
		// pair.
		if (WorldData.SaveData.Today.ValueDay == GameDate.AdmissionDay) {
			if (WorldData.SaveData.Today.IsMorning || WorldData.SaveData.Today.IsAfternoon) {
				HumanData man = spk.GetHuman;
				HumanData you = lsn.GetHuman;
				if (man != null && you != null) {
					List<HumanData> hs = WorldData.Companys.School.Kindergarten();
					if (null != hs && 0 < hs.Count) {
						int index = hs.FindIndex (delegate (HumanData person) {
							return (person.ManId == man.ManId);
						});
						if (0 <= index) {
							return true;
						}
					}
				}
			}
		}
		return false;
	}
	// 入学日:あなたは新入生
	static bool chkYouAdmission(AnimalData spk, AnimalData lsn)
	{
		return chkMyAdmission (lsn, spk);
	}

	// 卒業日:卒業生
	static bool chkMyGraduarion(AnimalData spk, AnimalData lsn)
	{
		// Works like chkMyAdmission, but only in the morning, on GraduationDay, and against
		// School.Student3rd.
		if (WorldData.SaveData.Today.ValueDay == GameDate.GraduationDay) {
			if (WorldData.SaveData.Today.IsMorning) {
				HumanData man = spk.GetHuman;
				HumanData you = lsn.GetHuman;
				if (man != null && you != null) {
					List<HumanData> hs = WorldData.Companys.School.Student3rd;
					if (null != hs && 0 < hs.Count) {
						int index = hs.FindIndex (delegate (HumanData person) {
							return (person.ManId == man.ManId);
						});
						if (0 <= index) {
							return true;
						}
					}
				}
			}
		}
		return false;
	}
	// 卒業日:あなたは卒業生
	static bool chkYouGraduarion(AnimalData spk, AnimalData lsn)
	{
		return chkMyGraduarion (lsn, spk);
	}

	// 戦士団:上司
	static bool chkStrikerMaster(AnimalData spk, AnimalData lsn)
	{
		// The speaker must be in the Striker group and recognised by Strikers.IsSuccessor; the
		// listener only has to be human.
		HumanData me = spk.GetHuman;
		HumanData you = lsn.GetHuman;
		if (me != null && you != null) {
			if (me.Company == HumanData.Group.Striker) {
				if (WorldData.Companys.Strikers.IsSuccessor(me)) {
					return true;
				}
			}
		}
		return false;
	}

	// 相手は戦士団で統領の子供
	static bool chkStrikerChild(AnimalData spk, AnimalData lsn)
	{
		// Needs a Striker speaker and an adult, single listener for whom
		// you.Profile.IsElder(me.Profile) holds and who is not the Strikers leader. A leader
		// speaker looks the listener up in its Children, a successor speaker in its Brothers; a
		// speaker that is neither has no list and gets false.
		HumanData me = spk.GetHuman;
		HumanData you = lsn.GetHuman;
		if (me != null && you != null) {
			if (me.Company == HumanData.Group.Striker) {
				if (you.IsAdult && you.IsSingle && you.Profile.IsElder (me.Profile)) {
					if (!WorldData.Companys.Strikers.IsLeader (you)) {
						List<uint> list = null;
						if (WorldData.Companys.Strikers.IsLeader (me)) {
							list = me.Profile.Children;
						} else if (WorldData.Companys.Strikers.IsSuccessor (me)) {
							list = me.Profile.Brothers;
						}

						if (null != list && 0 < list.Count) {
							int index = list.FindIndex (delegate(uint id) {
								return id == you.ManId;
							});
							if (0 <= index) {
								return true;
							}
						}
					}
				}
			}
		}
		return false;
	}

	// 戦士団に就職できない男性
	static bool chkNotMarStriker(AnimalData spk, AnimalData lsn)
	{
		// Whichever side is in the Striker group goes first to BloodData.IsCanMarryStriker with
		// the other side second, and a refusal in either direction gives true. If neither side is
		// a Striker, the result is false.
		HumanData me = spk.GetHuman;
		HumanData you = lsn.GetHuman;
		if (me != null && you != null) {
			if (me.Company == HumanData.Group.Striker) {
				if (!BloodData.IsCanMarryStriker (me, you)) {
					return true;
				}
			}
			if (you.Company == HumanData.Group.Striker) {
				if (!BloodData.IsCanMarryStriker (you, me)) {
					return true;
				}
			}
		}
		return false;
	}

	// ダンジョン出撃した戦士団メンバー
	static bool chkTodayFighter(AnimalData spk, AnimalData lsn)
	{
		// Only in the morning or afternoon does the speaker's IsTodayFight decide; at other hours
		// the result is false.
		HumanData me = spk.GetHuman;
		HumanData you = lsn.GetHuman;
		if (me != null && you != null) {
			if (WorldData.SaveData.Today.IsMorning || WorldData.SaveData.Today.IsAfternoon) {
				return me.IsTodayFight;
			}
		}
		return false;
	}

	// 戦士団:指定と互いに固定したダンジョン
	static bool chkFixedDungeon(AnimalData spk, AnimalData lsn)
	{
		HumanData me = spk.GetHuman;
		HumanData you = lsn.GetHuman;
		if (me != null && you != null) {
			// Passes when the speaker's TogetherDungeon passes AreaNameExt.IsEnable; the listener
			// only has to be human.
			if (AreaNameExt.IsEnable(me.TogetherDungeon)) {
				return true;
			}
		}
		return false;
	}
	// 戦士団:あなたはこのダンジョンに行ける
	static bool chkListenDungen(AnimalData spk, AnimalData lsn)
	{
		// Extends chkFixedDungeon: the listener must also pass AreaData.TestDungeonLicense for the
		// speaker's TogetherDungeon, called with true and false.
		HumanData me = spk.GetHuman;
		HumanData you = lsn.GetHuman;
		if (me != null && you != null) {
			if (AreaNameExt.IsEnable (me.TogetherDungeon)) {
				if (AreaData.TestDungeonLicense (you, me.TogetherDungeon, true, false)) {
					return true;
				}
			}
		}
		return false;
	}

	// 生徒か旅人
	// 街中では仲が深まらない制約解除用条件スクリプト
	static bool chkTravelOrChild(AnimalData spk, AnimalData lsn)
	{
		HumanData me = spk.GetHuman;
		HumanData you = lsn.GetHuman;
		if (me != null && you != null) {
			// One traveler or student on either side is enough.
			if (me.IsTraveler || me.IsStudent || you.IsTraveler || you.IsStudent) {
				return true;
			}
		}
		return false;
	}

	// 街中で婚活ちゅーのと仲を深めない条件スクリプト
	static bool chkNotMarriageJob(AnimalData spk, AnimalData lsn)
	{
		// Negation of BloodData.IsCanMarriage(true, speaker, listener); the GetHuman results go in
		// without null checks, so non-human sides are left to IsCanMarriage.
		return !BloodData.IsCanMarriage(true, spk.GetHuman , lsn.GetHuman);
	}

	// お相手は空腹（今行動できる状態）
	static bool chkYouHungry7(AnimalData spk, AnimalData lsn)
	{
		return lsn.IsTalkHungry;
	}

	// 私は空腹（今行動できる状態）
	static bool chkMyHungry7(AnimalData spk, AnimalData lsn)
	{
		return spk.IsTalkHungry;
	}

	// 食事したくない
	static bool chkMyHungry15(AnimalData spk, AnimalData lsn)
	{
		// chkMyHungry14 below is the exact negation of this, so exactly one of the two holds for
		// any speaker.
		return spk.IsFullHungry;
	}

	// 食事したい
	static bool chkMyHungry14(AnimalData spk, AnimalData lsn)
	{
		return !spk.IsFullHungry;
	}

	// お相手の幸福度は115以上
	static bool chkYouHappy100(AnimalData spk, AnimalData lsn)
	{
		// The 115 bound is inclusive: Happy 115 passes and 114 does not. chkMyHappy100 and
		// chkMyUnHappy100 split the speaker's values at the same point.
		return 115 <= lsn.Happy;
	}

	// お相手の幸福度は-115以下
	static bool chkYouUnhappy100(AnimalData spk, AnimalData lsn)
	{
		// A value of exactly -115 counts as unhappy.
		return lsn.Happy <= -115;
	}

	// 自分の幸福度は115以上
	static bool chkMyHappy100(AnimalData spk, AnimalData lsn)
	{
		return 115 <= spk.Happy;
	}

	// 自分の幸福度は115未満
	static bool chkMyUnHappy100(AnimalData spk, AnimalData lsn)
	{
		return spk.Happy < 115;
	}

	// 候補者は神官見習い
	static bool chkYouSlaveTemple(AnimalData spk, AnimalData lsn)
	{
		HumanData you = lsn.GetHuman;
		// The Temple group alone is not enough; Temples.IsSlave must also accept the ManId.
		return (you != null && you.Company == HumanData.Group.Temple && WorldData.Companys.Temples.IsSlave(you.ManId));
	}
	// 自分は神官見習い
	static bool chkMySlaveTemple(AnimalData spk, AnimalData lsn)
	{
		HumanData me = spk.GetHuman;
		return (me != null && me.Company == HumanData.Group.Temple && WorldData.Companys.Temples.IsSlave(me.ManId));
	}

	// お相手は神官でない
	static bool chkYouFreeTemple(AnimalData spk, AnimalData lsn)
	{
		HumanData you = lsn.GetHuman;
		// Only IsWantMarryFlag decides: a false flag gives true.
		return (you != null && !you.IsWantMarryFlag);
	}

	// 中庭にいる
	static bool chkMyAtriumGarden(AnimalData spk, AnimalData lsn)
	{
		return spk.IsArrivedAtriumGarden;
	}

	// お相手は今のところ完全に正規の愛人
	static bool chkYouLover1_3(AnimalData spk, AnimalData lsn)
	{
		// Uses ManId through HumanData and the narrower IsLover1_3, unlike chkYouLover1_4, which
		// uses AnimalId and IsLover.
		HumanData me = spk.GetHuman;
		HumanData you = lsn.GetHuman;
		if (me != null && you != null) {
			FriendInfo fi = me.FindFriend (you.ManId);
			if (fi.IsExist && fi.IsLover1_3) {
				return true;
			}
		}
		return false;
	}

	// 釣り名人いる
	static bool chkYouHaveFishMaster(AnimalData spk, AnimalData lsn)
	{
		HumanData you = lsn.GetHuman;
		return (you != null && you.IsFishMaster);
	}

	// 発言者は改名ユーザーだ
	static bool chkSpkHandRenameItem(AnimalData spk, AnimalData lsn)
	{
		// Asks User.IsEnableRename about the hand item's id; an empty hand gives false.
		HumanData me = spk.GetHuman;
		if (me != null) {
			ItemData item = me.HandItem;
			if (item.IsExist) {
				return User.IsEnableRename (item.Id);
			}
		}
		return false;
	}

	// 会話相手は改名ユーザーを持っている（パーティ招待相手）
	static bool chkLsnHaveRenameItem(AnimalData spk, AnimalData lsn)
	{
		// Scans the listener's bag with FindBagItem for an item that IsEnableRename accepts; the
		// returned ItemData is tested through IsExist, not against null.
		HumanData you = lsn.GetHuman;
		if (you != null) {
			ItemData item = you.FindBagItem (delegate(ItemData data) {
				return User.IsEnableRename (data.Id);
			});
			if (item.IsExist) {
				return true;
			}
		}
		return false;
	}

	// 発言者は人間だ（※ツーリスト以外の成人、又は青年）
	static bool chkSpkPeople(AnimalData spk, AnimalData lsn)
	{
		HumanData me = spk.GetHuman;
		// Adult and outside the Traveler group; the listener is ignored.
		if (me != null && me.IsAdult && me.Company != HumanData.Group.Traveler) {
			return true;
		}
		return false;
	}

	// 発言者は指輪をもっている
	static bool chkSpkHaveTravelGift1(AnimalData spk, AnimalData lsn)
	{
		// The three gift checks differ only in the index passed to PickupTravelGift, 0, 1 or 2; a
		// null MasterItem gives false.
		HumanData me = spk.GetHuman;
		if (me != null) {
			if (me.PickupTravelGift (0) != null) {
				return true;
			}
		}
		return false;
	}

	// 発言者は高価な商品を持っている
	static bool chkSpkHaveTravelGift2(AnimalData spk, AnimalData lsn)
	{
		HumanData me = spk.GetHuman;
		if (me != null) {
			if (me.PickupTravelGift (1) != null) {
				return true;
			}
		}
		return false;
	}

	// 発言者は高価な商品を持っている
	static bool chkSpkHaveTravelGift3(AnimalData spk, AnimalData lsn)
	{
		HumanData me = spk.GetHuman;
		if (me != null) {
			if (me.PickupTravelGift (2) != null) {
				return true;
			}
		}
		return false;
	}

	// 発言者は高価な商品を売れる
	static bool chkSpkSaleTravelGiftH(AnimalData spk, AnimalData lsn)
	{
		HumanData me = spk.GetHuman;
		return (me != null && me.IsSaleTravelGiftHigh);
	}
	// 発言者は一般的な商品を売れる
	static bool chkSpkSaleTravelGiftR(AnimalData spk, AnimalData lsn)
	{
		HumanData me = spk.GetHuman;
		return (me != null && me.IsSaleTravelGiftRegular);
	}
	// 発言者は安価な商品を売れる
	static bool chkSpkSaleTravelGiftL(AnimalData spk, AnimalData lsn)
	{
		HumanData me = spk.GetHuman;
		return (me != null && me.IsSaleTravelGiftLow);
	}

	// 発言者は商品を買えるが、資金.3割り増しで買える
	static bool chkSpkBuyTravelGift(AnimalData spk, AnimalData lsn)
	{
		// The speaker must be the player or have IsBuyTravelGift. The dearest of the listener's
		// three travel gifts sets max, and the speaker's Money must exceed max times 1.3,
		// truncated to int.
		HumanData me = spk.GetHuman;
		HumanData you = lsn.GetHuman;
		if (me != null && you != null) {
			if (me.IsPlayer || me.IsBuyTravelGift) {
				int max = 0;
				for (int i = 0; i < 3; ++i) {
					MasterItem mitem = you.PickupTravelGift(i);
					if (mitem != null) {
						if (max < mitem.Price) {
							max = mitem.Price;
						}
					}
				}
				// Example: a dearest gift priced 200 needs Money above about 260. With no gifts,
				// max stays 0 and the check fails.
				if (0 < max && (int)(max * 1.3f) < me.Money) {
					return true;
				}
			}
		}
		return false;
	}

	// 空き家数
	static bool chkFreeTraveler(AnimalData spk, AnimalData lsn)
	{
		// Needs at least 8 free normal houses; the pair is ignored.
		return (8 <= WorldData.CountFreeHouseNormal);
	}

	// 通常時の昼から夕方
	static bool chkAfternoonDateTime(AnimalData spk, AnimalData lsn)
	{
		// Afternoon and Evening pass; every other hour value fails.
		switch(WorldData.SaveData.Today.ValueHour){
		case GameDate.Hour.Afternoon:
			return true;
		case GameDate.Hour.Evening:
			return true;
		default:
			return false;
		}
	}
	// 夜NG
	static bool chkDateTimeNG(AnimalData spk, AnimalData lsn)
	{
		return WorldData.SaveData.Today.IsNight;
	}
	// 日中（夜以外）かつ文中断キャラ（学生&神殿&役持ち住人）の出現しない時間帯
	static bool chkFreeDateTimeOK(AnimalData spk, AnimalData lsn)
	{
		// Outside night, a human pair passes unless isNormalMorning or is1stDayMorningOrAfternoon
		// holds and someone in the pair is a student, a temple member or in the Leaders company;
		// in those windows any one of them blocks it. At night, or with a non-human side, the
		// result is false.
		if(!WorldData.SaveData.Today.IsNight){
			HumanData me = spk.GetHuman;
			HumanData you = lsn.GetHuman;
			if(null != me && null != you){
				if(isNormalMorning() || is1stDayMorningOrAfternoon()){
					if(me.IsStudent || you.IsStudent || me.IsTemple || you.IsTemple || WorldData.Companys.Leaders.IsMember(me) || WorldData.Companys.Leaders.IsMember(you)){
						return false;
					}
				}
				return true;
			}
		}
		return false;
	}

	// 非対戦日
	static bool chkNotBattleToday(AnimalData spk, AnimalData lsn)
	{
		// In a DDCup year the battle window runs from day 4 to 20, otherwise from 4 to 22. Inside
		// the window only days 7, 11, 15 and 19 count as non-battle days, and any day outside the
		// window returns true. Example: day 21 is a battle day in a normal year but free in a
		// DDCup year; day 3 is free in both.
		int day_value = WorldData.SaveData.Today.ValueDay;
		if (WorldData.SaveData.Today.IsDDCupYear) {
			if ((4 <= day_value) && (day_value <= 20)) {
				switch (day_value) {
				case 7:
				case 11:
				case 15:
				case 19:
					return true;
				default:
					return false;
				}
			}
		} else {
			if ((4 <= day_value) && (day_value <= 22)) {
				switch (day_value) {
				case 7:
				case 11:
				case 15:
				case 19:
					return true;
				default:
					return false;
				}
			}
		}
		return true;
	}

	// 戦士
	static bool isWarrior(HumanData man)
	{
		// The same groups as chkMeElite, minus Temple; a null human gives false.
		if (man != null) {
			switch (man.Company) {
			case HumanData.Group.Royal:
			case HumanData.Group.Knight:
			case HumanData.Group.Striker:
			case HumanData.Group.Gunner:
				return true;
			}
		}
		return false;
	}
	// 互いに戦士
	static bool chkWarrior2(AnimalData spk, AnimalData lsn)
	{
		// Both sides must be warriors; a non-human side fails through the null check in isWarrior.
		return (isWarrior (spk.GetHuman) && isWarrior (lsn.GetHuman));
	}

	// 一般人、神殿、旅人
	static bool isNormalPeople(HumanData man)
	{
		// Farmer, People, Traveler and Temple count; none of these overlap the isWarrior groups,
		// so a human cannot satisfy both helpers.
		if (man != null) {
			switch (man.Company) {
			case HumanData.Group.Farmer:
			case HumanData.Group.People:
			case HumanData.Group.Traveler:
			case HumanData.Group.Temple:
				return true;
			}
		}
		return false;
	}
	// 互いに一般人、神殿、旅人
	static bool chkWarrirNotWarrior2(AnimalData spk, AnimalData lsn)
	{
		return (isNormalPeople (spk.GetHuman) && isNormalPeople( lsn.GetHuman));
	}

	// 所持金はアリーナ参加費以上
	static bool chkGoldOver500(AnimalData spk, AnimalData lsn)
	{
		// GoldArena is the bound: Money equal to it passes here and fails chkGoldLow500, so the
		// two checks split humans exactly, and non-humans fail both.
		if (spk.IsHuman) {
			return GoldArena <= spk.GetHuman.Money;
		}
		return false;
	}

	// 所持金はアリーナ参加費未満
	static bool chkGoldLow500(AnimalData spk, AnimalData lsn)
	{
		if (spk.IsHuman) {
			return spk.GetHuman.Money < GoldArena;
		}
		return false;
	}
}
