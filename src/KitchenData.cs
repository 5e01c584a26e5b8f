/*
 * Decides which fusion recipes a character may use at a given place, and carries them out. Recipes
 * come from Master.ItemFusion: TestCondition checks place, country level and a required finished
 * quest. CheckRank checks the character's rank or, for the kitchen, that they are at home, and
 * TestCookingMaterial adds material counts for players. Cooking runs TestCooking and then
 * executeCooking, which consumes materials only once the finished item fits in the bag, and
 * records achievements for players.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class KitchenData
{
	//---------------------------------------
	public static List<MasterItemFusion> ListOK(FusionPlace place, HumanData man)
	{	List<MasterItemFusion> ret = Master.ItemFusion.FindAll( delegate(MasterItemFusion f){
			// Place, rank with material counts (TestCookingMaterial) and world conditions must all
			// pass, and the result is then ordered by ascending Id.
			return f.Place == place
				&& TestCookingMaterial(man, f) && TestCondition(man, f, place);
		} );
		if (ret != null)
		{	ret.Sort( delegate(MasterItemFusion a, MasterItemFusion b){
				return (int)a.Id - (int)b.Id;
			} );
		}
		return ret;
	}

	//---------------------------------------
	public static bool TestCondition(HumanData man, MasterItemFusion f, FusionPlace p)
	{
		// The country level is a minimum: a recipe needing level 3 passes when the saved current
		// level is 3 or more. A FinishedQuestId of 0 means no quest is required.
		if(f.Place == p && f.CountryLevel <= WorldData.SaveData.CurrentCountryLevel)
		{	if ( f.FinishedQuestId != 0 )
			{	if ( !WorldData.PlayerData.IsCompletedQuest( f.FinishedQuestId, false ) )
				{	return false;
				}
			}
			return true;
		}
		return false;
	}

	//---------------------------------------
	public static List<MasterItemFusion> FindAll(FusionPlace place, HumanData man)
	{
		// Unlike ListOK, this ignores rank and held materials, so it lists every recipe the world
		// state allows at this place, in ascending Id order.
		List<MasterItemFusion> ret = Master.ItemFusion.FindAll( delegate(MasterItemFusion f){
			return TestCondition(man, f, place);
		} );
		ret.Sort( delegate(MasterItemFusion a, MasterItemFusion b){
			return (int)a.Id - (int)b.Id;
		} );
		return ret;
	}

	//---------------------------------------
	public static MasterItemFusion Find(HumanData man, FusionPlace place, uint itemFusionId)
	{
		// Searches only recipes that pass TestCondition, so an id that belongs to another place or
		// to a locked recipe gives null.
		List<MasterItemFusion> listAll = FindAll(place, man);
		if (listAll != null)
		{	return listAll.Find(delegate(MasterItemFusion f){
				return f.Id == itemFusionId;
			} );
		}
		return null;
	}

	//---------------------------------------
	public static bool CheckRank(HumanData man, FusionRank rank, FusionPlace place)
	{
		// At the kitchen the rank is ignored and only being at home counts.
		if (place == FusionPlace.Kitchen)
		{	return man.IsArrivedHome;
		}
		// A recipe without a rank passes, and so does a RankGroup value no greater than the
		// recipe's rank.
		if (rank == FusionRank.None || man.RankGroup <= rank)
		{	return true;
		}
		return false;
	}


	//---------------------------------------
	// 調理
	//---------------------------------------
	static private bool executeCooking(HumanData man, MasterItemFusion master, int num=1)
	{
		// 完成品の受け取り判定
		ItemData finished = new ItemData(master.FinishedItemId, num);
		// Adding the finished item first means a full bag cancels the whole step before any
		// material is taken. A nonzero AddItem result counts as success, and NPCs get one retry
		// after CleanBagNPC while players do not.
		bool bAdded = false;
		if (man.AddItem(finished) != 0)
		{	bAdded = true;
		}
		else
		if (!man.IsPlayer)
		{	man.CleanBagNPC();
			if (man.AddItem(finished) != 0)
			{	bAdded = true;
			}
		}

		// 成功
		if (bAdded)
		{
			// マテリアル消費
			int decMaterial1 = master.MaterialNum_1 * num;
			// Materials scale with num: with MaterialNum_1 of 2 and num of 3, six units of
			// MaterialItemId_1 are removed.
			man.AddItem(master.MaterialItemId_1, -decMaterial1, false);

			// The second material is taken only when the first material id and the second count
			// are both nonzero.
			if (master.MaterialItemId_1 != 0 && master.MaterialNum_2 != 0)
			{	int decMaterial2 = master.MaterialNum_2 * num;
				man.AddItem(master.MaterialItemId_2, -decMaterial2, false);
			}

			if(master.Fatigue != 0)
				man.AddFatigue(master.Fatigue);

			// プレイヤー
			if (man.IsPlayer)
			{
				// 図鑑記録
				WorldData.Achievement.AddCookingList(master.FinishedItemId);

				switch(master.Place)
				{
				case FusionPlace.Kitchen:	man.StartKitchen();		break;

				case FusionPlace.Medicine:	man.StartMakeMedicine();break;

				case FusionPlace.Cheese:	man.StartMakeCheese();	break;

				case FusionPlace.Craft:		man.StartMakeCraft();	break;

				case FusionPlace.Perfume:
					man.StartMakePerfume();
					// Only finished ids from 1070 to 1089 count toward the Perfume achievement, by
					// num. The other places are counted in Cooking instead.
					if (1070 <= finished.Id && finished.Id <= 1089)
					{	WorldData.Achievement.UpdateCount(AchievementData.Condition.Perfume, num);
					}
				break;

				case FusionPlace.Loom:	man.StartLoom();		break;
				}
			}

			// 完成品処理
			man.RemoveHandItem();
			man.SetWorkingMotion(AnimalData.WorkingMotions.WorkMiddle, finished);
		}
		return bAdded;
	}

	//---------------------------------------
	// 調理実行テスト
	//---------------------------------------
	static public bool TestCookingMaterial(HumanData man, MasterItemFusion master, int num=1)
	{
		if(master != null && CheckRank(man, master.Rank, master.Place))
		{
			// NPC material counts are not checked at all; NPCs are refused only recipes whose
			// result or materials are event items.
			if(!man.IsPlayer)
			{
				if (	(master.FinishedItem != null && master.FinishedItem.IsEvent)
					||	(master.MaterialItem_1 != null && master.MaterialItem_1.IsEvent)
					||	(master.MaterialItem_2 != null && master.MaterialItem_2.IsEvent)
					)
				{	return false;
				}
				return true;
			}
			else
			{	int decMaterial1 = master.MaterialNum_1 * num;
				// With MaterialNum_1 of 2 and num of 3, at least 6 of MaterialItemId_1 are needed.
				// The second material is checked the same way, under the same condition
				// executeCooking uses to consume it.
				if (man.CountItem(master.MaterialItemId_1) >= decMaterial1)
				{	if (master.MaterialItemId_1 != 0 && master.MaterialNum_2 != 0)
					{	int decMaterial2 = master.MaterialNum_2 * num;
						if (man.CountItem(master.MaterialItemId_2) < decMaterial2)
						{	return false;
						}
					}
					return true;
				}
			}
		}
		return false;
	}

	//---------------------------------------
	// 調理実行テスト
	//---------------------------------------
	static public bool TestCooking(HumanData man, MasterItemFusion master, int num=1)
	{
		if(master != null && CheckRank(man, master.Rank, master.Place))
		{
			// NPCs that are not in view pass once the rank check holds, skipping both the material
			// test and the event item test.
			if (!man.IsPlayer && !man.IsView)
			{	return true;	// NPCは常におｋ
			}
			if (TestCookingMaterial(man, master, num))
			{	return true;
			}
		}
		return false;
	}

	//---------------------------------------
	static public bool Cooking(HumanData man, MasterItemFusion master, int num=1)
	{
		// Perfume is absent from this switch because executeCooking already counts it, and only
		// for its id range.
		if (TestCooking(man, master, num) && executeCooking(man, master, num))
		{	if (man.IsPlayer)
			{	switch(master.Place)
				{
				case FusionPlace.Craft:
					WorldData.Achievement.UpdateCount(AchievementData.Condition.Craft, num);
				break;
				case FusionPlace.Loom:
					WorldData.Achievement.UpdateCount(AchievementData.Condition.Weave, num);
				break;
				case FusionPlace.Kitchen:
					WorldData.Achievement.UpdateCount(AchievementData.Condition.Cook, num);
				break;
				case FusionPlace.Medicine:
					WorldData.Achievement.UpdateCount(AchievementData.Condition.Medicine, num);
				break;
				case FusionPlace.Cheese:
					WorldData.Achievement.UpdateCount(AchievementData.Condition.Cheese, num);
				break;
				}
			}
			return true;
		}
		return false;
	}

	//---------------------------------------
	// 会話クエストで調理材料の受け渡しを行うか判断
	//---------------------------------------
	static public bool MakeMaterialCook(HumanData man)
	{
		// Returns true with no side effects when something can already be cooked. Otherwise it
		// gives the NPC the materials for one batch of a random kitchen recipe that its rank
		// allows.
		List<MasterItemFusion> listOK = ListOK(FusionPlace.Kitchen, man);
		if(listOK != null && listOK.Count > 0) return true;	// 調理できるものがあるのでそのまま返す

		// This second list skips the material and condition tests, so the chosen recipe may still
		// be locked by country level or quest.
		List<MasterItemFusion> list1 = Master.ItemFusion.FindAll(f => ( (f.Place == FusionPlace.Kitchen) && CheckRank(man, f.Rank, f.Place) ));
		if(list1 != null && list1.Count > 0)
		{
			// 作ることのできる料理からランダムに選択
			MasterItemFusion info = list1[UnityUtility.RangeRandom(0, list1.Count)];
			ItemData mi1 = new ItemData(info.MaterialItemId_1, info.MaterialNum_1);
			ItemData mi2 = new ItemData(info.MaterialItemId_2, info.MaterialNum_2);
			man.BoostFoodNPC(mi1, mi2);
			return true;
		}
		return false;
	}
}
