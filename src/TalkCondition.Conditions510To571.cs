/*
 * Decides whether talk conditions hold between a speaker and a listener. Each static predicate
 * matches funcDelegate and reads state of one or both parties: arrival flags, ages, gifted
 * equipment, held items, pickup pockets, areas and quest progress. Many are thin negations or
 * argument swaps of other checks. isCondition maps a condition number to a predicate through
 * funcTables, runs it against the speaker and listener fields, and records in the flagCall and
 * flagResult bit arrays that it ran and whether it held. IsConditions ANDs a list of condition
 * numbers through isCondition.
 */
using UnityEngine;
using System.Collections.Generic;

using Man = HumanData;
using Ani = AnimalData;
using Qst = QuestData;

/// <summary>
/// 会話条件を調べて成立しているかを判定する.
/// </summary>
public partial class TalkCondition
{
	//==========================================================
	// メソッド

	/// <summary>条件毎の関数定義.</summary>
	delegate bool funcDelegate(AnimalData spk, AnimalData lsn);

	/// <summary>生パターン（リゾート）.</summary>
	static bool chkArrivalDatePublicSpa(AnimalData spk, AnimalData lsn)
	{
		// Both the spot-arrival check and the public-spa date type must hold; && short-circuits,
		// so testDateType runs only after chkArrivalDateSpot has passed.
		return (chkArrivalDateSpot(spk, lsn) == true && testDateType(spk.GetHuman, Man.DateType.PublicSpa) == true);
	}

	/// <summary>来ているか.</summary>
	static bool chkNowRanch(AnimalData spk, AnimalData lsn)
	{
		// Every predicate takes both parties so it fits the funcDelegate table, even when it reads
		// only the speaker, as here.
		return (spk.IsArrivedRanch);
	}

	/// <summary>来ているか.</summary>
	static bool chkNowWaterfall(AnimalData spk, AnimalData lsn)
	{
		return (spk.IsArrivedWaterFall);
	}

	/// <summary>来ているか.</summary>
	static bool chkNowNiveRock(AnimalData spk, AnimalData lsn)
	{
		return (spk.IsArrivedHugerock);
	}

	/// <summary>来ているか.</summary>
	static bool chkNowPublicSpa(AnimalData spk, AnimalData lsn)
	{
		return (spk.IsArrivedThermae);
	}

	/// <summary>生パターン（来訪）.</summary>
	static bool chkArrivalDateLuckTower(AnimalData spk, AnimalData lsn)
	{
		return (chkArrivalDateSpot(spk, lsn) == true && testDateType(spk.GetHuman, Man.DateType.LuckTower) == true);
	}

	/// <summary> 自身が6才以上か </summary>
	static bool chkMyLifeOver6(AnimalData spk, AnimalData lsn)
	{
		Man human = spk.GetHuman;
		// A missing or no longer living human fails the age test outright, which also keeps
		// IsLifeOver6Year from being read on a null reference.
		if (human == null || human.IsLiving == false) { return false; }
		return (human.IsLifeOver6Year);
	}

	/// <summary> 相手が6才以上か </summary>
	static bool chkYouLifeOver6(AnimalData spk, AnimalData lsn)
	{
		// Same guard as the speaker version, applied to the listener's human.
		Man human = lsn.GetHuman;
		if (human == null || human.IsLiving == false) { return false; }
		return (human.IsLifeOver6Year);
	}

	/// <summary> 自身が2～5才か </summary>
	static bool chkMyLifeRange2and6(AnimalData spk, AnimalData lsn)
	{
		Man human = spk.GetHuman;
		if (human == null || human.IsLiving == false) { return false; }
		return (human.IsLifeRange2and6);
	}

	/// <summary> 相手が2～5才か </summary>
	static bool chkYouLifeRange2and6(AnimalData spk, AnimalData lsn)
	{
		Man human = lsn.GetHuman;
		if (human == null || human.IsLiving == false) { return false; }
		return (human.IsLifeRange2and6);
	}

	/// <summary> プレゼントあげてたて </summary>
	static bool chkGaveCostume(AnimalData spk, AnimalData lsn)
	{
		// True only when the costume slot is equipped and that item was a gift. The chkNotGave
		// variants need the slot equipped but not gifted, so with nothing equipped both forms are
		// false.
		return (spk.IsEquipCostume && spk.IsGaveCostume);
	}

	/// <summary> プレゼントあげてたて </summary>
	static bool chkGaveGlass(AnimalData spk, AnimalData lsn)
	{
		return (spk.IsEquipGlass && spk.IsGaveGlass);
	}

	/// <summary> プレゼントあげてたて </summary>
	static bool chkGaveShoulder(AnimalData spk, AnimalData lsn)
	{
		return (spk.IsEquipShoulder && spk.IsGaveShoulder);
	}

	/// <summary> プレゼントあげてたて </summary>
	static bool chkGaveHead(AnimalData spk, AnimalData lsn)
	{
		return (spk.IsEquipHead && spk.IsGaveHead);
	}

	/// <summary> プレゼントあげてたて </summary>
	static bool chkGaveHip(AnimalData spk, AnimalData lsn)
	{
		return (spk.IsEquipHip && spk.IsGaveHip);
	}

	/// <summary> プレゼントあげてたて </summary>
	static bool chkNotGaveCostume(AnimalData spk, AnimalData lsn)
	{
		// Equipped but not a gift; an empty slot makes this false too, so this is not the plain
		// negation of chkGaveCostume.
		return (spk.IsEquipCostume && spk.IsGaveCostume == false);
	}

	/// <summary> プレゼントあげてたて </summary>
	static bool chkNotGaveGlass(AnimalData spk, AnimalData lsn)
	{
		return (spk.IsEquipGlass && spk.IsGaveGlass == false);
	}

	/// <summary> プレゼントあげてたて </summary>
	static bool chkNotGaveShoulder(AnimalData spk, AnimalData lsn)
	{
		return (spk.IsEquipShoulder && spk.IsGaveShoulder == false);
	}

	/// <summary> プレゼントあげてたて </summary>
	static bool chkNotGaveHead(AnimalData spk, AnimalData lsn)
	{
		return (spk.IsEquipHead && spk.IsGaveHead == false);
	}

	/// <summary> プレゼントあげてたて </summary>
	static bool chkNotGaveHip(AnimalData spk, AnimalData lsn)
	{
		return (spk.IsEquipHip && spk.IsGaveHip == false);
	}

	/// <summary> 自分のプレゼントを手に持ってたら </summary>
	static bool chkMeHandGlass(AnimalData spk, AnimalData lsn)
	{
		Man human = spk.GetHuman;
		// Holding faces rules the glass check out. When human is null this guard is skipped and
		// null is passed on to testHandAccessory as it is.
		if (human != null && human.IsHandFaces(false) == true) { return false; }
		return testHandAccessory(human, AccessoryType.Glass);
	}

	/// <summary> 肩のプレゼントを手に持ってたら </summary>
	static bool chkMeHandShoulder(AnimalData spk, AnimalData lsn)
	{
		return testHandAccessory(spk.GetHuman, AccessoryType.Shoulder);
	}

	/// <summary> プレゼントつけてたら </summary>
	static bool chkYouNotEquipCostume(AnimalData spk, AnimalData lsn)
	{
		// Plain negation of chkYouEquipCostume, so any case where that check returns false, for
		// whatever reason, makes this true.
		return (chkYouEquipCostume(spk, lsn) == false);
	}

	/// <summary> プレゼントつけてたら </summary>
	static bool chkYouNotEquipGlass(AnimalData spk, AnimalData lsn)
	{
		return (chkYouEquipGlass(spk, lsn) == false);
	}

	/// <summary> プレゼントつけてたら </summary>
	static bool chkYouNotEquipShoulder(AnimalData spk, AnimalData lsn)
	{
		return (chkYouEquipShoulder(spk, lsn) == false);
	}

	/// <summary> プレゼントつけてたら </summary>
	static bool chkYouNotEquipHead(AnimalData spk, AnimalData lsn)
	{
		return (chkYouEquipHead(spk, lsn) == false);
	}

	/// <summary> プレゼントつけてたら </summary>
	static bool chkYouNotEquipHip(AnimalData spk, AnimalData lsn)
	{
		return (chkYouEquipHip(spk, lsn) == false);
	}

	/// <summary> 自分が香水以外を持っていたら </summary>
	static bool chkNotMyHandPerfume(AnimalData spk, AnimalData lsn)
	{
		// Both parties must be human; otherwise the result is false. GetHuman is used without a
		// null check because IsHuman has already been confirmed.
		if(spk.IsHuman == true && lsn.IsHuman == true)
		{
			Man human = spk.GetHuman;
			ItemData handItem = human.HandItem;
			// The hand item must exist and must not be charges. Then any type other than Perfume
			// gives true, and an empty hand, charges or perfume all fall through to false.
			if (handItem.IsExist == true && handItem.IsCharges == false)
			{
				if (handItem.Type != ItemType.Perfume) { return true; }
			}
		}
		return false;
	}
	
	/// <summary> 酒場の依頼が４枚目 </summary>
	static bool chkNewBarQuest4(AnimalData spk, AnimalData lsn)
	{
		// Index 3 is zero-based, so it selects the fourth tavern quest named in the summary.
		return (chkNewStewardQuest(spk, lsn, StewardData.Group.Tavern, 3));
	}

	/// <summary> 図書館の依頼が４枚目 </summary>
	static bool chkNewBookQuest4(AnimalData spk, AnimalData lsn)
	{
		return (chkNewStewardQuest(spk, lsn, StewardData.Group.Library, 3));
	}

	/// <summary> 図書館の依頼が４枚目 </summary>
	static bool chkNowBookQuest4(AnimalData spk, AnimalData lsn)
	{
		// Same zero-based index 3 as the new-quest checks, applied to the current library quest.
		return (chkNowBookQuestIndex(spk, lsn, 3));
	}

	/// <summary> 酒場の依頼が４枚目 </summary>
	static bool chkNowBarQuest4(AnimalData spk, AnimalData lsn)
	{
		return (chkNowBarQuestIndex(spk, lsn, 3));
	}

	/// <summary> 今日お化けに生まれていないか </summary>
	static bool chkYouNotBornToday(AnimalData spk, AnimalData lsn)
	{
		// The arguments are swapped so the listener is tested in the "me" position of
		// chkMeBoneToday, and the result is negated.
		return (chkMeBoneToday(lsn, spk) == false);
	}

	/// <summary> 今日おとぎ話が来ていないか </summary>
	static bool chkYouNotKitokuToday(AnimalData spk, AnimalData lsn)
	{
		return (chkMeKitokuToday(lsn, spk) == false);
	}

	/// <summary> 今日お化けに生まれていないか </summary>
	static bool chkMeNotBornToday(AnimalData spk, AnimalData lsn)
	{
		// Unswapped form: the speaker is tested and the result negated.
		return (chkMeBoneToday(spk, lsn) == false);
	}

	/// <summary> 今日おとぎ話が来ていないか </summary>
	static bool chkMeNotKitokuToday(AnimalData spk, AnimalData lsn)
	{
		return (chkMeKitokuToday(spk, lsn) == false);
	}

	/// <summary> 食べ物を持っているかどうか </summary>
	static bool chkMeHaveFood(AnimalData spk, AnimalData lsn)
	{
		// && short-circuits, so GetHuman is only dereferenced once IsHuman is true; a non-human
		// speaker simply yields false.
		return (spk.IsHuman && spk.GetHuman.IsHavePickupFood == true);
	}

	/// <summary> 食べ物を持っているかどうか </summary>
	static bool chkMeNotHaveFood(AnimalData spk, AnimalData lsn)
	{
		return (chkMeHaveFood(spk, lsn) == false);
	}

	/// <summary> ランチを持っているかどうか </summary>
	static bool chkMeHaveLunch(AnimalData spk, AnimalData lsn)
	{
		return (spk.IsHuman && spk.GetHuman.IsHavePickupLunch == true);
	}

	/// <summary> ランチを持っているかどうか </summary>
	static bool chkMeNotHaveLunch(AnimalData spk, AnimalData lsn)
	{
		return (chkMeHaveLunch(spk, lsn) == false);
	}

	/// <summary> 食べ物を持っているかどうか </summary>
	static bool chkMeHaveFood1(AnimalData spk, AnimalData lsn)
	{
		// Pocket slots are zero-based: indices 0, 1 and 2 are pockets one to three, and a null
		// slot counts as empty.
		return (spk.IsHuman && spk.GetHuman.GetPickupFood(0) != null);
	}

	/// <summary> 食べ物を持っているかどうか </summary>
	static bool chkMeHaveFood2(AnimalData spk, AnimalData lsn)
	{
		return (spk.IsHuman && spk.GetHuman.GetPickupFood(1) != null);
	}

	/// <summary> 食べ物を持っているかどうか </summary>
	static bool chkMeHaveFood3(AnimalData spk, AnimalData lsn)
	{
		return (spk.IsHuman && spk.GetHuman.GetPickupFood(2) != null);
	}

	/// <summary> ランチを持っているかどうか </summary>
	static bool chkMeHaveLunch1(AnimalData spk, AnimalData lsn)
	{
		return (spk.IsHuman && spk.GetHuman.GetPickupLunch(0) != null);
	}

	/// <summary> ランチを持っているかどうか </summary>
	static bool chkMeHaveLunch2(AnimalData spk, AnimalData lsn)
	{
		return (spk.IsHuman && spk.GetHuman.GetPickupLunch(1) != null);
	}

	/// <summary> ランチを持っているかどうか </summary>
	static bool chkMeHaveLunch3(AnimalData spk, AnimalData lsn)
	{
		return (spk.IsHuman && spk.GetHuman.GetPickupLunch(2) != null);
	}

	/// <summary> 本日，戦士団リーダーの子供の戦士団の会話フラグが未設定か </summary>
	static bool notTalkCheck304(AnimalData spk, AnimalData lsn)
	{
		// 戦士団リーダーの子供でもあるか
		return (chkMeStrikerLeadChild(spk, lsn) == false);
	}

	/// <summary> 本日，他者が戦士団リーダーの子供であり，かつ戦士団の会話フラグが未設定か </summary>
	static bool notTalkCheck305(AnimalData spk, AnimalData lsn)
	{
		// 戦士団リーダーの子供でもあるか
		return (chkYouStrikerLeadChild(spk, lsn) == false);
	}

	/// <summary> 本日，自分がトップナイトかどうか</summary>
	static bool notTalkCheck308(AnimalData spk, AnimalData lsn)
	{
		// Each notTalkCheck method only negates the matching check with the same arguments.
		return (chkMeTopKnight(spk, lsn) == false);
	}

	/// <summary> 本日，他者がトップナイトかどうか </summary>
	static bool notTalkCheck309(AnimalData spk, AnimalData lsn)
	{
		return (chkYouTopKnight(spk, lsn) == false);
	}

	/// <summary> 指定したエリアに行ったか </summary>
	static bool isArea(AreaName cur, AreaName[] an)
	{
		// A null area list never matches. Otherwise the areas are searched in order with IsEqual,
		// stopping at the first hit.
		if (an != null)
		{
			for (int i = 0; i < an.Length; ++i)
			{
				if (cur.IsEqual(an[i])) return true;
			}
		}
		return false;
	}

	/// <summary> 植物園に行ったか </summary>
	static bool nowPlantArea(AnimalData spk, AnimalData lsn)
	{
		return isArea(spk.NowArea, AreaData.PlantAreas);
	}

	/// <summary> 薬草園に行ったか </summary>
	static bool nowHerbArea(AnimalData spk, AnimalData lsn)
	{
		return isArea(spk.NowArea, AreaData.HerbAreas);
	}

	/// <summary> 鉱山に行ったか </summary>
	static bool nowMineArea(AnimalData spk, AnimalData lsn)
	{
		return isArea(spk.NowArea, AreaData.MineAreas);
	}

	/// <summary> 訓練場・武闘場・闘技場へ行ったか </summary>
	static bool nowArenaArena(AnimalData spk, AnimalData lsn)
	{
		// Exactly six arena-type areas count; any other NowArea returns false.
		switch (spk.NowArea)
		{
		case AreaName.area_outsidearena:
		case AreaName.area_arena1:
		case AreaName.area_trainingpark:
		case AreaName.area_arena3:
		case AreaName.area_strikervillage:
		case AreaName.area_arena2:
			return true;
		}
		return false;
	}

	/// <summary> お菓子袋を持っているかどうか </summary>
	static bool haveSweetsBag(AnimalData spk, AnimalData lsn)
	{
		return (spk.IsHuman && spk.GetHuman.IsHavePickupSweets == true);
	}

	/// <summary> お菓子袋を持っていないかどうか </summary>
	static bool notHaveSweetsBag(AnimalData spk, AnimalData lsn)
	{
		return (haveSweetsBag(spk, lsn) == false);
	}

	/// <summary> １つめのポケットにお菓子を持っているかどうか </summary>
	static bool haveSweets1(AnimalData spk, AnimalData lsn)
	{
		return (spk.IsHuman && spk.GetHuman.GetPickupSweets(0) != null);
	}

	/// <summary> ２つめのポケットにお菓子を持っているかどうか </summary>
	static bool haveSweets2(AnimalData spk, AnimalData lsn)
	{
		return (spk.IsHuman && spk.GetHuman.GetPickupSweets(1) != null);
	}

	/// <summary> ３つめのポケットにお菓子を持っているかどうか </summary>
	static bool haveSweets3(AnimalData spk, AnimalData lsn)
	{
		return (spk.IsHuman && spk.GetHuman.GetPickupSweets(2) != null);
	}

	/// <summary> 空腹度が「減り始め」以外か </summary>
	static bool chkMyHungry2up(AnimalData spk, AnimalData lsn)
	{
		// Negates IsTalkHungry, so any state that flag does not report counts as hungry level two
		// or above.
		return (!spk.IsTalkHungry);
	}

	/// <summary> 自分の商品が高品質flag以外ならtrue </summary>
	static bool notMeHandHighQuality(AnimalData spk, AnimalData lsn)
	{
		// Both quality flags are combined into one mask, and the result is true whenever
		// testHandItemFlag reports false for that mask.
		return (!testHandItemFlag(spk.GetHuman, MasterItem.Flags.LowQuality|MasterItem.Flags.HighQuality));
	}

	/// <summary> 他人の商品が高品質flag以外ならtrue </summary>
	static bool notYouHandHighQuality(AnimalData spk, AnimalData lsn)
	{
		// Same test as the speaker version, run on the listener's human.
		return (!testHandItemFlag(lsn.GetHuman, MasterItem.Flags.LowQuality|MasterItem.Flags.HighQuality));
	}

	/// <summary>条件のチェック処理.</summary>
	/// <remarks>実際のチェック結果を返し，呼出済・成立フラグを立てる</remarks>
	bool isCondition(int condition)
	{
		// Numbers at or beyond the table length fall through to false without touching any flags.
		if (condition < funcTables.Length)
		{
			// Worked example with bitFlag 32: condition 37 gives idx 1, bit 5 and msk 0x20, so its
			// state sits in bit 5 of the second word of each flag array.
			int idx = condition / TalkCondition.bitFlag;	// 会話番号 / 32
			int bit = condition % TalkCondition.bitFlag;	// 会話番号 % 32
			uint msk = 0x1U << bit;		// 1 << 会話番号

			// 会話条件呼出済フラグのチェック
			if (flagCall != null && (flagCall[idx] & msk) != 0x0U && flagResult != null)
			{
				// A cached call bit returns the stored result without running the predicate again,
				// so side effects and cost happen at most once while the flags are kept.
				return ((flagResult[idx] & msk) != 0x0U);
			}

			// 判定用関数を呼び出す
			funcDelegate func = funcTables[condition];
			// An empty table entry returns false and sets no flags, so nothing is cached for it.
			if (func != null)
			{
				bool rtn = func(speaker, listener);

				// 呼出し,成立フラグを立てる
				if (flagCall != null)
				{
					// The call bit is set whatever the outcome, and the result bit only on true,
					// so a cached false is stored as call set with result clear.
					flagCall[idx] |= msk;
					if (rtn == true && flagResult != null)
					{
						flagResult[idx] |= msk;
					}
				}
				return rtn;
			}
		}
		return false;
	}

	/// <summary>全ての条件を満たすかどうか.</summary>
	public bool IsConditions(List<int> conditions)
	{
		// Stops at the first failing condition, so later ones are neither evaluated nor flagged;
		// an empty list returns true.
		foreach (int ix in conditions)
		{
			// どれかひとつでも条件を満たしていなければfalseを返す
			if (isCondition(ix) == false) { return false; }
		}
		return true;
	}
}
