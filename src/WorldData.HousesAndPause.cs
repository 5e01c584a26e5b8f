/*
 * Keeps the pool of unoccupied ordinary houses, the pause bit flags, marriage housing and group
 * changes, animal registration and removal, family pruning, and the delayed-draw list, all as
 * static state shared through the partial WorldData class. The free-house list is rebuilt from the
 * home areas and animal dictionary, kept sorted by ascending home price, and drawn from or
 * refilled as people are created, married or moved; changeFreeHouse is raised whenever it changes.
 * Pausing ORs bits into pauseMode and resuming clears them; side effects such as saving run only
 * on the first pause and when the last bit is cleared. Marriage picks a home, builds a FamilyData,
 * frees the couple's old homes and then moves each partner between company groups.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//プレイヤーデータは別箇で管理する

public static partial class WorldData
{
	private static bool remakeAreaFreeHouseNormal()
	{
		// Rebuilds the list from scratch: a known home area is added when no living animal in
		// DictAnimals has it as HomeArea; returns true when at least one house is free, and
		// changeFreeHouse is raised only when a house was added.
		areaFreeHouseNormal = new List<AreaName>();

		using(var it = AreaData.HomeAreas.GetEnumerator()){
		while(it.MoveNext())
		{
		var house = it.Current;
		if(house.IsUnknown()) continue;

		var lsmn = new List<AnimalData>();
		foreach(var mob in DictAnimals.Values)	//誰もいない家をさがす
		{
			if(mob.HomeArea.IsEqual(house)) lsmn.Add(mob);
		}

		if( lsmn.FindAll((l)=>l.IsLiving).Count == 0)
		{//誰もいない家が家リストにない場合は
			if(areaFreeHouseNormal.FindIndex((u)=>(u == house)) < 0 )
			{
				areaFreeHouseNormal.Add(house);
				changeFreeHouse = true;
			}
		}
		lsmn.Clear();
		lsmn = null;
		}//End_foreach(house)
		}

		if(areaFreeHouseNormal.Count > 0)
		{
			// Ascending by price through integer subtraction, e.g. prices 300 and 120 give 180, so
			// the 120 house sorts first.
			areaFreeHouseNormal.Sort((x,y)=>AreaData.HomePrice(x, null)-AreaData.HomePrice(y, null));
			return true;
		}
		return false;
	}

	/// <summary>
	/// Withdraws every entry equal to the house; disabled areas and a list that was never built are
	/// ignored.
	/// </summary>
	public static void UseHouse(AreaName house)
	{
		if(house.IsEnable() && areaFreeHouseNormal != null)
		{
			areaFreeHouseNormal.RemoveAll((d)=>d.IsEqual(house));
			changeFreeHouse = true;
		}
	}

	public static int CountFreeHouse
	{get{return (areaFreeHouseNormal != null) ? areaFreeHouseNormal.Count : 0;}}

	/// <summary>
	/// 空いている一般家があるか?
	/// </summary>
	public static bool TestFreeHouse(AreaName house)
	{
		// Same membership test as TestNormalFreeHouse but also rejects disabled areas and an empty
		// list.
		if(house.IsEnable() && areaFreeHouseNormal != null && areaFreeHouseNormal.Count > 0)
		{
			if(areaFreeHouseNormal.FindIndex((h)=>(h.IsEqual(house))) >= 0)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// 空き家(一般家)を一つだす。同一家が複数あればランダムで一つだす
	/// </summary>
	public static AreaName FreeHouse
	{
		get
		{
		// Reading this property consumes the house: it is taken from freeHouse and removed from
		// the pool through UseHouse, so each read can return a different house.
		var r = freeHouse;
		UseHouse(r);
		return r;}
	}

	/// <summary>
	/// Counts how many leading entries share the first entry's price, e.g. prices [100,100,150]
	/// return 2; the list must hold at least one entry.
	/// </summary>
	static int scanPriceCount(List<AreaName> listHomes)
	{
		int b = AreaData.HomePrice(listHomes[0], null);
		int i;
		for(i = 1;i < listHomes.Count;i++){
			if(b != AreaData.HomePrice(listHomes[i], null)) break;
		}
		return i;
	}

	/// <summary>
	/// Returns a house to the pool unless a living human other than skip still lives there; the
	/// area must be one of AreaData.HomeAreas and not already listed, and areaFreeHouseNormal is
	/// expected to be built, as it has no null check here.
	/// </summary>
	public static bool PushFreeHouse(AreaName home, HumanData skip = null)
	{
		if(testHumanByHome(home, skip)) return false;

		if(AreaData.HomeAreas.FindIndex((h)=>h.IsEqual(home)) >= 0 &&
			areaFreeHouseNormal.FindIndex((f)=>f.IsEqual(home)) < 0)
		{
			areaFreeHouseNormal.Add(home);
			// Re-sorted after every push so the ascending-price order from the rebuild keeps
			// holding.
			areaFreeHouseNormal.Sort((x,y)=>AreaData.HomePrice(x, null)-AreaData.HomePrice(y, null));
			changeFreeHouse = true;
			return true;
		}
		return false;
	}

	/// <summary>
	/// True when any living human, ignoring PvP enemies and the skip person matched by ManId, has
	/// this home; unlike the rebuild it looks only at Companys.DictHumans.
	/// </summary>
	static bool testHumanByHome(AreaName home, HumanData skip = null)
	{
		foreach(var man in Companys.DictHumans.Values){
			if(man.IsLiving && !man.IsEnemyPvP){	//生存中
				if(skip != null && skip.ManId == man.ManId) continue;
				if(man.HomeArea.IsEqual(home)) return true;
			}
		}
		return false;
	}

	public static bool TestNormalFreeHouse(AreaName area)
	{
		if(areaFreeHouseNormal != null && areaFreeHouseNormal.FindIndex((h)=>h.IsEqual(area)) >= 0)
		{
		return true;
		}
		return false;
	}

	/// <summary>
	/// 大人プロファイル作成.
	/// </summary>
	public static HumanData CreateAdult(string pname, string fname, ProfileData.SexCode sex)
	{
		// Taking FreeHouse already removes the house from the pool, so a failed creation past this
		// point does not put it back.
		var area = FreeHouse;
		if(area.IsEnable())
		{
			HumanData man = new HumanData(pname, fname, SaveData.Today, sex, ProfileData.AgeAdult, null, null, area, null);	//立ち位置に出現
			man.AddInitialItem();
			// When item 2401 is among the initial items it is also worn in the Glass accessory
			// slot.
			if(man.IsHaveItem(2401)){
				man.SetAccessory(AccessoryType.Glass, 2401);
			}
			// The adult is registered in the animal dictionary, the company human list and farm
			// ownership, then given a job; a null return means no free house was left.
			AddAnimal(man);
			Companys.AddListHuman(man);
			FarmDatas.HaveOwn(man, false);
			Companys.DistributionByNewJob(man, false, false, false);
			return man;
		}
		return null;
	}
	public static bool TestMakeBabyLife(HumanData mama)
	{
		if(mama != null){
			var papa = mama.GetHusband;
			if(papa != null){
				// Orders the pair by Life so the larger Life must pass the six-year test and the
				// smaller the two-year test, e.g. a mother with more Life than the father is
				// checked as the elder.
				var older = mama;
				if(older.Life < papa.Life){
					older = papa;
					papa = mama;
				}
				if(older.IsLifeOver6Year && papa.IsLifeOver2Year)
				{
					return true;
				}
			}
		}
		return false;
	}
	/// <summary>
	/// 子供プロファイル作成.
	/// </summary>
	public static HumanData CreateBaby(HumanData mama, string pname, ProfileData.SexCode sex, bool yesterday)
	{
		// The baby gets the mother's data through the HumanData constructor and is only added to
		// DictAnimals, not to the company human list as adults and travelers are.
		if(TestMakeBabyLife(mama))
		{
			var area = mama.HomeArea;
			if(area.IsEnable())
			{
				var man = new HumanData(mama, pname, SaveData.Today, sex, yesterday);	//立ち位置に出現
				AddAnimal(man);
				return man;
			}
		}
		return null;
	}
	/// <summary>
	/// 旅人の追加
	/// </summary>
	public static HumanData CreateTraveler(AreaName home, ProfileData.SexCode sex,
		int age, AppearanceData appear, PersonalityData personality,
		string name, string family, NativeAbility tal, EnchantData enchant)
	{
		if(home.IsEnable()){
			if(sex == ProfileData.SexCode.Unknown)
				sex = SaveData.NextSex;
			if(name == null)
				name = NameData.Name(sex);
			if(family == null)
				family = NameData.Family;
			// existTal is true when no ability was passed, and is handed to ChangeToTraveler
			// together with the enchant.
			bool existTal = tal != null ? false : true;

			HumanData man = new HumanData(name, family, SaveData.Today, sex, age, appear, personality, home, tal);
			man.ChangeToTraveler(existTal, enchant);
			AddAnimal(man);
			Companys.AddListHuman(man);
			// Travelers start at NewPortArea rather than at their home.
			man.InitNowArea(NewPortArea);
			return man;
		}
		return null;
	}

	/// <summary>
	/// 全動物の追加
	/// </summary>
	public static void AddAnimal(AnimalData mob)
	{
		// An animal whose id is already present replaces the old entry instead of causing a
		// duplicate-key exception.
		if((DictAnimals != null) && (mob != null))
		{
			if( mob.IsHuman )
				CleanInchikiList();
			if( DictAnimals.ContainsKey(mob.AnimalId) )
				DictAnimals[mob.AnimalId] = mob;
			else
				DictAnimals.Add(mob.AnimalId, mob);
		}
	}

	static void cleanFriends(HumanData clr)
	{
		if(clr != null){
			foreach(var hum in Companys.DictHumans.Values)
			{
				hum.CleanFriend(clr);
			}
		}
	}
	/// <summary>
	/// 全動物から消去
	/// </summary>
	public static void RemoveAnimal(AnimalData mob)
	{
		if((DictAnimals != null) && (mob != null))
		{
			// Removes the animal from its current area first, then, for humans, clears other
			// humans' friend links to it before the dictionary entries go.
			DeleteCurrentAreaAnimals(mob);
			var hum = mob.GetHuman;
			if( mob.IsHuman )
			{
				CleanInchikiList();
				cleanFriends(hum);
			}
			// Travelers keep their DictAnimals entry; they are still taken out of the active list
			// and Companys.DictHumans.
			if(hum == null || !hum.IsTraveler){
				DictAnimals.Remove(mob.AnimalId);
			}
			if(listActiveAnimals != null)
				listActiveAnimals.RemoveAll((r)=>r.AnimalId == mob.AnimalId);
			if(mob.IsHuman && Companys.DictHumans != null)
			{
				Companys.DictHumans.Remove(mob.AnimalId);
				foreach(var c in Companys.DictHumans.Values){
					c.RemoveFriend(mob);
				}
			}
			else if(mob.IsMonster)
			{
				// Non-human monsters are released through EndOfUseMonster instead of the friend
				// cleanup.
				mob.GetMonster.EndOfUseMonster();
			}
		}
	}

	/// <summary>
	/// ユニークキーからHumanの削除
	/// </summary>
	/// <param name='man'>
	/// メモリから解放する
	/// </param>
	public static bool DeleteHuman(uint man)
	{
		// Returns false only when no animal has the id; a living human is killed and reported to
		// Companys first, then taken out of dungeon parties, moved to YomiArea and removed, while
		// a removed traveler is also hidden.
		AnimalData mob = FindAnimal(man);
		if(mob != null)
		{
			if(mob.Tribe == AnimalData.TribeCode.Human)
			{
				HumanData hum = mob.GetHuman;
				if(hum.IsLiving)
				{
					hum.Kill();
					Companys.KillData(hum);
				}
				DungeonPartys.GoneDungeon(hum);
				hum.NowArea = AreaData.YomiArea;
				RemoveAnimal(mob);
				if(hum.IsTraveler){
					hum.IsHide = true;
				}
			}else{
				RemoveAnimal(mob);
				mob.Clean();
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// 絶えさせた家をすべて取り除く( For save / Load)
	/// </summary>
	public static void CleanupFamily()
	{
		// Drops a pending family when its name is null or empty, or when it is empty and at least
		// one year has passed since LastAccess by GameDate.ValueYear.
		if(ListDelFamilys.Count > 0)
		{
		// Candidates are collected first and removed in a second loop, because removing from
		// ListDelFamilys inside its own foreach would throw.
		var ldlist = new List<FamilyData>();
		foreach(var fd in ListDelFamilys)
		{
		var spn = new GameDate(SaveData.Today.Value - fd.LastAccess.Value);
		if(string.IsNullOrEmpty(fd.Name) || (fd.IsEmpty && spn.ValueYear >= 1))
			ldlist.Add(fd);
		}
		if(ldlist.Count > 0){
			using(var it = ldlist.GetEnumerator()){
			while(it.MoveNext()){
			var del = it.Current;
			ListDelFamilys.RemoveAll((r)=>r.FamilyId == del.FamilyId);
			del.Clean();
			ListFamilys.RemoveAll((r)=>r.FamilyId == del.FamilyId);
			}
			}
			ldlist = null;
		}
		}
	}

	/// <summary>
	/// Adds a family id once; zero ids and ids already waiting in ListDelFamilys are refused, and
	/// the return tells whether it was added.
	/// </summary>
	private static bool addDietList(List<uint> list, uint add)
	{
		if(add != 0){
			if(ListDelFamilys.Count > 0){
				if(ListDelFamilys.FindIndex((d)=>d.FamilyId == add) >= 0) return false;
			}
			if(list.FindIndex((n)=>n == add) < 0){
				list.Add(add);
				return true;
			}
		}
		return false;
	}

	private static void dietFamilyList()
	{
		// Seeds the reachable set with the current and old family ids of every human, plus those
		// of friends known only by profile (Data null, Who non-zero).
		var ldlist = new List<uint>();
		foreach(var mob in DictAnimals.Values)
		{
			var hum = mob.GetHuman;
			if(hum != null){
				addDietList(ldlist, hum.FamilyId);
				addDietList(ldlist, hum.Profile.OldFamilyId);

				if(hum.ListFriendsCount > 0){
					for(int fi = 0;fi < hum.ListFriendsCount;fi++){
						var fr = hum.ListFriends[fi];
						if(fr.IsExist && fr.Data == null && fr.Who != 0){
						var dp = FindProfile(fr.Who);
						if(dp != null){
							addDietList(ldlist, dp.CurrentFamilyId);
							addDietList(ldlist, dp.OldFamilyId);
						}
						}
					}
				}
			}
		}
		// Expands in waves: ids in [i, c) are scanned and any newly found ids are appended; e.g. 3
		// seeds that yield 2 new ids give i=3, c=5, and the loop stops once a wave adds nothing,
		// since c >= eop.
		int i = 0, c = ldlist.Count;
		while(i < c){
			for(int j = i;j < c;j++){
				var lf = FindFamily(ldlist[j]);
				if(lf != null){
					var lfam = lf.ListFamilys;
					foreach(var fu in lfam){
						if(fu != 0){
							var profile = FindProfile(fu);
							if(profile != null){
								addDietList(ldlist, profile.CurrentFamilyId);
								addDietList(ldlist, profile.OldFamilyId);
							}
						}
					}
				}
			}
			int eop = ldlist.Count;
			if(c >= eop) break;
			i = c; c = eop;
		}
		// Families not reached from any living human are queued for deletion and pruned; this runs
		// only when more families exist than ids were reached.
		if(ListFamilys.Count > ldlist.Count){
			foreach(var fd in ListFamilys)
			{
				if(ldlist.FindIndex((f)=>f == fd.FamilyId) < 0 &&
					ListDelFamilys.FindIndex((d)=>d.FamilyId == fd.FamilyId) < 0)
				{
					ListDelFamilys.Add(fd);
				}
			}
			CleanupFamily();
		}
	}

	#region PAUSE_SYSTEM
	/// <summary>
	/// pauseMode is a bit set; the world counts as paused while any bit is set, and each Is*
	/// property tests a single reason.
	/// </summary>
	public static bool IsPauseWorld {get{return (pauseMode != PauseMode.None);}}	//Daily, Battle, Sleep, Background,,
	public static bool IsDailyAngel{get{return ((pauseMode & PauseMode.DailyAngel) != 0);}}
	public static bool IsMail{get{return ((pauseMode & PauseMode.Mail) != 0);}}
	public static bool IsLoginBonus{get{return ((pauseMode & PauseMode.LoginBonus) != 0);}}
	public static bool IsGuideView{get{return ((pauseMode & PauseMode.Guide) != 0);}}
	public static bool IsItemView{get{return ((pauseMode & PauseMode.Item) != 0);}}
	public static bool IsMission{get{return ((pauseMode & PauseMode.Mission) != 0);}}
	public static bool IsTalk{get{return ((pauseMode & PauseMode.Talk) != 0);}}
	public static bool IsProfile{get{return ((pauseMode & PauseMode.Profile) != 0);}}
	public static bool IsPauseShop{get{return ((pauseMode & PauseMode.Shop) != 0);}}
	public static bool IsMenu{get{return ((pauseMode & PauseMode.Menu) != 0);}}
	public static bool IsBattlePause{get{return ((pauseMode & PauseMode.WaitBattle) != 0);}}
	/// <summary>
	/// True for either a running battle or a battle that is still waiting.
	/// </summary>
	public static bool IsPausedForBattle{get{return ((pauseMode & (PauseMode.Battle | PauseMode.WaitBattle)) != 0);}}
	public static bool IsEventPause{get{return ((pauseMode & PauseMode.Event) != 0);}}
	public static bool IsAlert{get{return ((pauseMode & PauseMode.Alert) != 0);}}
	public static bool IsBackground{get{return ((pauseMode & PauseMode.Background) != 0);}}

	/*全部外したのに一時停止が解除されないケースは派生システムの処理漏れ
	 * [system loop] panel off -> next scenario(not pause resume)
	 * */

	////// EventPause

	static void cbSaveOK()
	{}

	static void cbSaveNG()
	{}

	// true <- mode の bit を OR 論理和代入 (set)
	public static void PauseAllAnimals(PauseMode mode)
	{
		// The one-time side effects run only when the world was not paused yet; nested pauses just
		// add their bit below.
		if(!IsPauseWorld){
		GameSystem.Instance.CancelJumpGuard();
		// For DailyAngel the clock is stepped back, the game saved unless today is before the
		// start, and the clock restored, so the save holds the shifted time; exact equality means
		// a combined mode does not take this path.
		if(mode == PauseMode.DailyAngel)
		{
			SaveData.Today.BackSecAngel();
			SaveData.IsChanged = true;
		}

		// An Alert pause with no earlier save skips saving; the branch is intentionally empty.
		if(mode == PauseMode.Alert && ! IsAlreadySaved){}
		else if(mode == PauseMode.DailyAngel){
			if(! SaveData.Today.IsBeforeBegin)
					SavePC(true, false);
		}

		if(mode == PauseMode.DailyAngel){
			SaveData.Today.RecoverSecAngel();
		}
		GameSystem.Instance.IsPause = true;
		}
		pauseMode |= mode;
	}

	public static void PauseEventWarp()
	{
		// Unlike PauseAllAnimals this sets the pause flag every time and runs none of the
		// first-pause side effects.
		GameSystem.Instance.IsPause = true;
		pauseMode |= PauseMode.WarpEvent;
	}
	public static bool IsWarpEvent{get{return (pauseMode & PauseMode.WarpEvent) == PauseMode.WarpEvent;}}
	public static void ClearEventWarp()		//全部外れた時に解除
	{
		// Clears only the warp bit; GameSystem.Instance.IsPause is not touched here.
		pauseMode &= (PauseMode)~PauseMode.WarpEvent;
	}

	// bit <- ~mode の AND 論理積代入 (reset)
	public static void ResumeAllAnimals(PauseMode mode)
	{
		if(pauseMode != PauseMode.None)
		{
		// None clears every reason at once; otherwise only the given bits are cleared.
		if(mode ==  PauseMode.None)
		{
			pauseMode = PauseMode.None;
		}
		else
		{
			// Resuming Event also drops SkipSave, e.g. pauseMode Event|SkipSave resumed with Event
			// becomes None and the widened mode makes resumeAllAnimals skip the save.
			if(mode == PauseMode.Event && (pauseMode & PauseMode.SkipSave) != 0){
				mode |= PauseMode.SkipSave;
			}
			pauseMode &= (~mode);
		}
		// The unpause and possible save run only when the last reason is cleared, using the mode
		// that was just removed.
		if(pauseMode == PauseMode.None)
			resumeAllAnimals(mode);
		}
	}

	public static void ResumeAllAnimals()
	{
		// Unlike the overload with a mode, pauseMode itself is left as it is; only the game pause
		// flag is cleared and the save decision uses the current bits.
		if(pauseMode != PauseMode.None){
			resumeAllAnimals(pauseMode);
		}
	}

	#region SINGLE_PAUSE
	public static void PauseSingleAnimal(AnimalData mob)
	{
		if(mob != null)
		{
			mob.StopWalk();
		}
	}

	public static void CancelSinglePause(AnimalData mob)
	{
		if(mob != null)
		{
			mob.ResumeWalk();
		}
	}
	#endregion

	////// Private

	private static void resumeAllAnimals(PauseMode mode)
	{
		// Saves after an Event resume unless SkipSave was part of the mode; an Alert with no
		// earlier save saves nothing, and Resume(None) passes no bits, so it never saves.
		GameSystem.Instance.IsPause = false;
		if((mode & PauseMode.Alert) != 0 && ! IsAlreadySaved)
		{
		}
		else if((mode & PauseMode.Event) != 0 && (mode & PauseMode.SkipSave) == 0){
			SavePC(false, false);
		}
	}
	#endregion

	#region MAKE_STORY
	public static bool MarriageHumans(HumanData leader, HumanData partner, AreaName newHome = AreaName.unknown)
	{
		// Anyone already married is refused before any state changes.
		if(leader.IsMarriaged || partner.IsMarriaged){
			return false;
		}
		// A partner with a priority family name becomes leader, so the new family takes that name;
		// otherwise two non-player, non-priority people swap when RangeRandom(0, 10000) returns
		// below 5000.
		if(partner.IsPriorityFamilyName){
			var s = leader;
			leader = partner;
			partner = s;
		}
		if(!leader.IsPlayer && !partner.IsPlayer &&
			!leader.IsPriorityFamilyName && !partner.IsPriorityFamilyName &&
			UnityUtility.RangeRandom(0, 10000) < 5000){
			var s = leader;
			leader = partner;
			partner = s;
		}

		// The old homes are captured before marriage so they can be returned to the pool
		// afterwards.
		AreaName beforeUnmarryHome = leader.HomeArea;
		AreaName partnerBeforeHome = partner.HomeArea;
		if(newHome.IsUnknown())
			newHome = scanNewMarriagedHome(leader, partner);
		if(newHome.IsEnable())
		{
			FamilyData nfd = new FamilyData(leader.FamilyName, newHome, leader, partner, SaveData.Today);
			if(nfd != null)
			{
				if(leader.IsDate || partner.IsDate)
				{
					TalkData.ExitDate(leader, partner, false);
				}

				// The chosen home leaves the free pool before the old homes are pushed back, and
				// PushFreeHouse refuses any old home someone still lives in.
				UseHouse(newHome);

				leader.SetHusband(partner, false);
				leader.Marriage(nfd.FamilyId);
				partner.Marriage(nfd.FamilyId);

				ListFamilys.Add(nfd);

				if(beforeUnmarryHome != newHome)
				{
					PushFreeHouse(beforeUnmarryHome);
				}
				if(partnerBeforeHome != newHome)
				{
					PushFreeHouse(partnerBeforeHome);
				}

				// Group changes are tried in order: king line, then striker line, then both
				// partners revert to People; only the first matching case runs.
				if(BloodData.IsKingOrSuccessor(leader)){
					changeNewRoyalByMarriage(leader, partner);
				}
				else if(BloodData.IsKingOrSuccessor(partner)){
					changeNewRoyalByMarriage(partner, leader);
				}
				else if(BloodData.IsStrikerOrSuccessor(leader)) {
					changeNewStrikerByMarriage(leader, partner);
				}
				else if(BloodData.IsStrikerOrSuccessor(partner)) {
					changeNewStrikerByMarriage(partner, leader);
				}
				else
				{
					changeNewPeopleByMarriage(leader);
					changeNewPeopleByMarriage(partner);
				}
				FarmDatas.MarriagedOwn(leader, partner);
				if(leader.IsPlayer || partner.IsPlayer){
					SaveData.PlayersLog.AddMarry();
					Achievement.SetComplete(AchievementData.Kind.Marriage);
				}
				return true;
			}
		}
		return false;
	}

	private static void changeNewRoyalByMarriage(HumanData leader, HumanData partner)
	{
		// A striker partner leaves the strikers and joins Royal, as KingHusband only when the
		// leader is the king.
		if(partner.IsStriker){
			Companys.Strikers.Kill(partner);
			partner.Company = HumanData.Group.Royal;

			if(leader.IsKing)
				partner.CurrentJob = JobTitle.Index.KingHusband;
			else
				partner.CurrentJob = JobTitle.Index.People;
		}
		if(leader.IsKing){
			Companys.Gunners.DelCandidate(leader);
			leader.Company = HumanData.Group.Royal;
			KingData.UpdateKingsHusbandJob(partner);
		}else{
			// For a successor who is not king, only a partner from People moves to Royal.
			if(partner.Company == HumanData.Group.People){
				partner.Company = HumanData.Group.Royal;
			}
		}
	}

	private static void changeNewStrikerByMarriage(HumanData leader, HumanData partner)
	{
		// Partners joining from another group are flagged; Farmers, Gunners and Knights leave
		// their company, People need no removal, and any other group returns with no change,
		// including an existing Striker.
		if(partner.Company != HumanData.Group.Striker){
			partner.IsMarryStriker = true;
		}
		switch(partner.Company){
			case HumanData.Group.Farmer:	Companys.Farmers.Kill(partner); break;
			case HumanData.Group.Gunner:	Companys.Gunners.Kill(partner); break;
			case HumanData.Group.Knight:	Companys.Knights.Kill(partner); break;
			case HumanData.Group.People:	break;
			default:						return;
		}
		partner.Company = HumanData.Group.Striker;
		partner.CurrentJob = JobTitle.Index.Striker;
		partner.SetTitles(HumanData.Titles.Warrior);
		Companys.Gunners.DelCandidate(partner);
		Companys.DistributionByNewJob(partner, false, false, false);
		Companys.Strikers.SetStrikerLog(partner);
	}

	private static void changeNewPeopleByMarriage(HumanData man)
	{
		// Royals and strikers who are not heirs return to People; all other groups stay.
		switch(man.Company){
			case HumanData.Group.Royal:
			case HumanData.Group.Striker:
				man.ChangeToPeople(false);
				break;
		}
	}

	#endregion
	#region HOUSING_FOR_MARRIAGE
	private static void addListHouse(List<AreaName> list, AreaName add)
	{
		if(add.IsEnable() && list.FindIndex((s)=>s.IsEqual(add)) < 0)
			list.Add(add);
	}

	private static bool isPatriarch(HumanData man)
	{
		if(Companys.Strikers.IsPatriarch(man) || Companys.Strikers.IsSuccessor(man) || Companys.Strikers.IsNextSuccessor(man)){
			return true;
		}
		return false;
	}

	private static bool testTopKnight(HumanData leader, HumanData partner)
	{
		HumanData knight;
		if((knight = Companys.Knights.Leader) != null)
		{
			if(knight.ManId == leader.ManId || knight.ManId == partner.ManId) return true;
		}
		return false;
	}

	private static bool testTopGunner(HumanData leader, HumanData partner)
	{
		HumanData gunner;
		if((gunner = Companys.Gunners.Leader) != null)
		{
			if(gunner.ManId == leader.ManId || gunner.ManId == partner.ManId) return true;
		}
		return false;
	}

	private static bool testPriorityLeader(HumanData man)
	{
		// True for a family leader whose home category matches their own group: castle with a
		// knight, gunner home with a gunner, farm with a farmer.
		if(man.Familys.Leader == man.ManId){
			switch(AreaData.GetHomeKeyword(man.HomeArea)){
				case AreaData.HomeCategory.Castle:
					return man.IsKnight;
				case AreaData.HomeCategory.Gunner:
					return man.IsGunner;
				case AreaData.HomeCategory.Farmer:
					return man.IsFarmer;
			}
		}
		return false;
	}

	public static List<AreaName> ScanNewHouseByMarry(HumanData leader, HumanData partner)
	{
		// Candidate homes start with the automatic choice; only marriages involving a player may
		// add more, and no entry is listed twice.
		List<AreaName> ls = new List<AreaName>();

		addListHouse(ls, scanNewMarriagedHome(leader, partner));

		if(leader.IsPlayer || partner.IsPlayer)/*otherwise alreadySet*/{
			if(leader.IsKing || partner.IsKing || isPatriarch(leader) || isPatriarch(partner)){
				//変更する必要がない
			}else{
				if(leader.IsPlayer && AreaData.GetHomeKeyword(leader.HomeArea) == AreaData.HomeCategory.Residence)
					addListHouse(ls, leader.HomeArea);
				if(partner.IsPlayer && AreaData.GetHomeKeyword(partner.HomeArea) == AreaData.HomeCategory.Residence)
					addListHouse(ls, partner.HomeArea);

				// Top knight or gunner and priority family leaders keep their fixed homes, so
				// their current homes are not offered; otherwise a partner's home is offered when
				// nobody else lives in it.
				if( testTopKnight(leader, partner) ||
					testTopGunner(leader, partner) ||
					testPriorityLeader(leader) ||
					testPriorityLeader(partner)
				)
				{}
				else {
					if(!testHumanByHome(leader.HomeArea, leader)) addListHouse(ls, leader.HomeArea);
					if(!testHumanByHome(partner.HomeArea, partner)) addListHouse(ls, partner.HomeArea);
				}
			}
		}
		return ls;
	}//End_Method

	private static bool testPairSuccessorKing(HumanData leader, HumanData partner)
	{
		if(SaveData.KingData.SuccessorId == leader.ManId ||
			SaveData.KingData.SuccessorId == partner.ManId  ) return true;

		return false;
	}

	private static AreaName scanNewMarriagedHome(HumanData leader, HumanData partner)
	{
		AreaName houseName = AreaName.unknown;

		// Checks run in priority order and the first hit wins: king, striker patriarch or
		// successors, non-player family leader in a residence, knights, gunners, king's successor,
		// farmers, then any free house.
		if(leader.IsKing || partner.IsKing){
			return AreaData.KingHomes;
		}
		if(isPatriarch(leader))
			return leader.HomeArea;
		if(isPatriarch(partner))
			return partner.HomeArea;
		if(!leader.IsPlayer && leader.Familys.Leader == leader.ManId &&
			AreaData.GetHomeKeyword(leader.HomeArea) == AreaData.HomeCategory.Residence){
			return leader.HomeArea;
		}
		if(!partner.IsPlayer && partner.Familys.Leader == partner.ManId &&
			AreaData.GetHomeKeyword(partner.HomeArea) == AreaData.HomeCategory.Residence){
			return partner.HomeArea;
		}
		if(leader.Company == HumanData.Group.Knight || partner.Company == HumanData.Group.Knight)
		{
			if(testTopKnight(leader, partner))
				return AreaData.KnightLeaderHomes;
			else{
				houseName = findFreeHouse(AreaData.KnightHomes, leader, partner, AreaData.HomeCategory.Castle);
				if(houseName.IsEnable()) return houseName;
			}
		}
		if(leader.Company == HumanData.Group.Gunner || partner.Company == HumanData.Group.Gunner)
		{
			if(testTopGunner(leader, partner))
				return AreaData.GunnerLeaderHomes;
			// A gunner couple holding the king's successor tries a castle home before a gunner
			// home.
			if(testPairSuccessorKing(leader, partner))
			{
				houseName = findFreeHouse(AreaData.KnightHomes, leader, partner, AreaData.HomeCategory.Castle);
				if(houseName.IsEnable()) return houseName;
			}
			houseName = findFreeHouse(AreaData.GunnerHomes, leader, partner, AreaData.HomeCategory.Gunner);
			if(houseName.IsEnable()) return houseName;
		}else if(testPairSuccessorKing(leader, partner)){
			houseName = findFreeHouse(AreaData.KnightHomes, leader, partner, AreaData.HomeCategory.Castle);
			if(houseName.IsEnable()) return houseName;
		}
		if(leader.Company == HumanData.Group.Farmer || partner.Company == HumanData.Group.Farmer)
		{
			houseName = findFreeHouse(AreaData.FarmersHomes, leader, partner, AreaData.HomeCategory.Farmer);
			if(houseName.IsEnable()) return houseName;
		}
		// Reads freeHouse without UseHouse; MarriageHumans removes the chosen house from the pool
		// afterwards.
		AreaName freename = freeHouse;
		if(freename.IsEnable()) return freename;

		// With no free house at all the couple stays in the leader's current home.
		return leader.HomeArea;
	}

	static AreaName findFreeHouse(List<AreaName> homes, HumanData leader, HumanData partner, AreaData.HomeCategory category)
	{
		// A family leader already in a home of this category keeps it; a member of an empty family
		// keeps their own home when it is in the list.
		if(leader.Familys.Leader == leader.ManId && AreaData.GetHomeKeyword(leader.HomeArea) == category) return leader.HomeArea;
		if(partner.Familys.Leader == partner.ManId && AreaData.GetHomeKeyword(partner.HomeArea) == category) return partner.HomeArea;
		foreach(var home in homes)
		{
			if(leader.HomeArea.IsEqual(home) && leader.Familys.IsEmpty) return home;
			if(partner.HomeArea.IsEqual(home) && partner.Familys.IsEmpty) return home;
		}

		List<AreaName> ls = new List<AreaName>();
		// Otherwise picks at random among listed homes with no living human; Random.Range excludes
		// its upper bound, so every index is valid, and unknown is returned when all are taken.
		foreach(var home in homes)
		{
			if(testHumanByHome(home))continue;

			ls.Add(home);
		}
		if(ls.Count > 0)
		{
			return ls[UnityEngine.Random.Range(0, ls.Count)];
		}
		return AreaName.unknown;
	}
	#endregion
	#region DELAY_DRAW

	public static List<AnimalData> ListDelayViewMember{
		get{return listWaitDraw;}
	}
	public static int ListDelayViewCount{
		get{return (listWaitDraw == null) ? 0 : listWaitDraw.Count;}
	}
	public static bool CancelDelayForBattle(AnimalData ad)
	{
		// Only an animal still waiting to be drawn is queued once in listBattleFast; the return
		// tells whether it was waiting.
		if(IsDelayDrawing(ad)){
			if(listBattleFast == null)
				listBattleFast = new List<AnimalData>();
			if(listBattleFast.FindIndex((f)=>f.AnimalId == ad.AnimalId) < 0)
				listBattleFast.Add(ad);
			return true;
		}
		return false;
	}
	public static bool IsDelayDrawing(AnimalData ad)
	{
		if(listWaitDraw != null && listWaitDraw.Count > 0 && listWaitDraw.FindIndex((d)=>d.AnimalId == ad.AnimalId) >= 0){
			return true;
		}
		return false;
	}

	public static void CancelWaitDraw(AnimalData ad)
	{
		if(listWaitDraw != null && listWaitDraw.Count > 0 && ad != null){
			listWaitDraw.RemoveAll((d)=>d.AnimalId == ad.AnimalId);
		}
	}

	public static void EraseAnimalView(AnimalData clr)
	{
		// With a controller the view is erased through it; without one the animal is just dropped
		// from the wait list.
		var c = AbstractController.GetInstance;
		if(c != null){
			c.EraseAnimalView(clr, true);
		}else{
			CancelWaitDraw(clr);
		}
	}
	public static void ResetWaitDraw()
	{
		// Replaces the list rather than clearing it, so a list already taken from
		// ListDelayViewMember keeps its old entries.
		listWaitDraw = new List<AnimalData>();
	}
	#endregion
}
