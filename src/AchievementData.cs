/*
 * Tracks the player's achievement progress: which achievement kinds are completed, which
 * completions wait to be shown, which cooked item ids are recorded, and per-condition counters.
 * Each kind's definition (title, view flag, index, prerequisite, target condition, required count)
 * comes from a static JSON dictionary loaded on first use and shared by every instance.
 * UpdateCount raises or reads a counter, then scans every JSON entry targeting that condition and
 * calls SetComplete on WorldData.Achievement. SetComplete checks the count, records the
 * completion, logs history, queues it for display, rebuilds the active/sleep split and saves.
 * SaveToStream and LoadFromStream write and read the persisted parts in one fixed order.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class AchievementData
{
	/// <summary>
	/// Values are saved as ushort by SaveToStream and matched by name against JSON keys, so both
	/// the position and the spelling of each member matter. cvtDungeonPlace also builds member
	/// names by joining text, such as "FirstDungeon" plus an area suffix.
	/// </summary>
	public enum Kind : int
	{
		None,
		AreaJump,
		Talk,
		Fishing,
		DragonSlayer,
		EnaChild,
		People,
		FirstDungeon,   // ダンジョン初攻略
		FirstBossKill,  // ボス初撃退
		Library2000,
		Tavern3000,
		FirstDungeon_1,
		FirstBossKill_1,
		FirstDungeon_1_k,
		FirstBossKill_1_k,
		FirstDungeon_2_k,
		FirstBossKill_2_k,
		FirstDungeon_3_k,
		FirstBossKill_3_k,
		FirstDungeon_4_k,
		FirstBossKill_4_k,
		FirstDungeon_1_s,
		FirstBossKill_1_s,
		FirstDungeon_2_s,
		FirstBossKill_2_s,
		FirstDungeon_3_s,
		FirstBossKill_3_s,
		FirstDungeon_4_s,
		FirstBossKill_4_s,
		FirstDungeon_1_m,
		FirstBossKill_1_m,
		FirstDungeon_2_m,
		FirstBossKill_2_m,
		FirstDungeon_3_m,
		FirstBossKill_3_m,
		FirstDungeon_4_m,
		FirstBossKill_4_m,
		Rich,
		Knight,
		Farmer,
		Gunner,
		FirstSow,
		FirstHarvest,
		FirstStair,
		DDCWinner,
		FirstDDC,
		FishingMaster,
		FishingGM,
		HarvestMaster,
		HarvestGM,
		ShearMaster,
		ShearGM,
		PickHerbMaster,
		PickHerbGM,
		PickGrassMaster,
		PickGrassGM,
		MineMaster,
		MineGM,
		PickFlowerMaster,
		PickFlowerGM,
		GardenMaster,
		GardenGM,
		HoneyMaster,
		HoneyGM,
		MilkMaster,
		MilkGM,
		CheeseMaster,
		CheeseGM,
		WeaveMaster,
		WeaveGM,
		CraftMaster,
		CraftGM,
		MedicineMaster,
		MedicineGM,
		PerfumeMaster,
		PerfumeGM,
		CookMaster,
		CookGM,
		Hunter,
		Slayer,
		Panisher,
		DeathBringer,
		BossHunter,
		ForestMaster,
		CaveMaster,
		RuinMaster,
		Saving1,
		Saving2,
		Saving3,
		SavingMaster,
		SavingGM,
		Year1,
		Year5,
		Year10,
		Year50,
		Friend,
		Friend100,
		CloseFriend,
		BestFriend,
		FirstLover,
		Date100,
		Marriage,
		Spd200,
		Spd250,
		Stm200,
		Stm250,
		Spr200,
		Spr250,
		P3S200,
		P3S250,
		Insect100,
		Insect1000,
		Dada100,
		Dada1000,
		Generation,
		TopSeat,
		GrowUp,
		KnightSenior,
		KnightLeader,
		Striker,
		StrikerSenior,
		StrikerLeader,
		GunnerSenior,
		GunnerLeader,
		FarmerSenior,
		FarmerVice,
		FarmerLeader,
		FarmerMVP,
		Priest,
		PriestSenior,
		Priestess,
		PriestessSenior,
		Chairman,
		Royal,
		Monarch,
		SweepMaster,
		SweepGM,
		FeedMaster,
		FeedGM,
		FirstWin,
		BattleMaster,
		BattleGM,
		TreasureMaster,
		TreasureGM,
		SmithMaster,
		SmithGM,
		BathMaster,
		GoshiMaster,
		HugMaster,
		KissMaster,
		LoveMaster,
		LoveGM,
		MoteKing,
		MoteQueen,
		Popular,
		Handler,
		Longevity,
		LostLove,
		LibraryTalk,
		FirstGoshi,
		FirstSmith,
		FirstDate,
		FirstGarden,
		Butterfly,
		Summon,
		Party,
		Gift,
		BuyWeapon,
		FirstSmell,
		Year100,
		FirstWeave,
		FirstMedicine,
		FirstCraft,
		FirstCheese,
		FirstPerfume,
		Priesthood,
		Disguise,
		TestKnight,
		TestStriker,
		TestGunner,
		TestFarmer,
		TestPriest,
		TestKing,
		Gem200,
		FangoWeapon,
		VolgoWeapon,
		MakeAccount,
		FirstDungeon_challenge1,
		FirstBossKill_challenge1,
		FirstDungeon_challenge2,
		FirstBossKill_challenge2,
		FirstDungeon_challenge3,
		FirstBossKill_challenge3,
		FirstDungeon_challenge4,
		FirstBossKill_challenge4,
		FirstFiance,
		P3S120,
		P3S140,
		P3S160,
		P3S180,
		P3S220,
		WeaponLv_Max,
		SkillLv_Max,
		FishingExpert,
		FirstMoving,
		Assemblyman,		// 都議会議員
		BuyMansion,
		WinPractice,
		FirstDataRoom,
		MartialArtsOrg,		// 武道会
		FirstAquarium,		// 水族館
		FirstGuide,			// ショコラトリー「ガイド」
		FirstInterior,		// インテリアショップ
		FitstBossKillCD2Final,	// 次の層へ行こうかな的な
		Friend1000,
		dummySwitch0,
		dummySwitch1,
		dummySwitch2,
		dummySwitch3,
		dummySwitch4,
		dummySwitch5,
		FirstPractice,		// 初めて修行
	}

	/// <summary>
	/// EnumUtility.Parse turns the JSON "sort_type" text into a member, so member names must match
	/// that text.
	/// </summary>
	public enum SortType : int
	{
		None,
		Status,
		Friends,
		Earn,
		Make,
		Battle,
		Dungeon,
		Activity,
	}

	/// <summary>
	/// Saved as a single byte key in saveCount and matched by name against the JSON "target" text.
	/// Gold, Day, Speed, Stamina, Spirit and All3S are read live from the player; every other
	/// member is a stored counter.
	/// </summary>
	public enum Condition : int
	{
		None,
		Fishing,
		Harvest,
		Shear,
		PickHerb,
		PickGrass,
		Mine,
		PickFlower,
		Garden,
		Honey,
		Milk,
		Cheese,
		Weave,
		Craft,
		Medicine,
		Perfume,
		Cook,
		Monster,
		Boss,
		Boss4K,
		Boss4S,
		Boss4M,
		Gold,	// 所持金
		Day,	// 経過日数
		Friend,	// 親しいメンバー
		Date,	// デートをした回数
		Speed,	// すばやさパラメータ
		Stamina,	// せいしんりょく
		Spirit,
		All3S,	// ３Ｓパラメータの最低値
		Insect,
		Dada,
		LadaPoo,
		LadaFeed,
		MatchWin,

		Treasure,
		Smith,
		Bath,
		Goshi,
		Hug,
		Kiss,
		Make,
		Gem,
	}

#region Save data
	/// <summary>
	/// Set by every method that changes saved state; LoadFromStream clears it, and outside code
	/// reads or resets it through IsChanged.
	/// </summary>
	[NonSerialized]
	bool changed = false;
	/// <summary>
	/// Completed kinds waiting to be shown; may stay null until WaitViewList creates it.
	/// </summary>
	List<Kind> listWaitView = null;
	List<Kind> listCompleted = new List<Kind>();
	/// <summary>
	/// Cache built by updateListAll; null means the next List access rebuilds both this list and
	/// listSleep.
	/// </summary>
	[NonSerialized]
	List<Kind> listActive = null;
	/// <summary>
	/// Kinds that have a view flag but whose "finished" prerequisite is not yet completed.
	/// </summary>
	[NonSerialized]
	List<Kind> listSleep = null;
	/// <summary>
	/// Stays null until the first nonzero id goes through AddCookingList.
	/// </summary>
	List<uint> listCooked = null;
#endregion

#region Firstly data
	/// <summary>
	/// Shared by all instances; loadJson fills it and RefreshJson sets it back to null so the next
	/// access reloads with the current LanguageSettings.ResourceFooter.
	/// </summary>
	[NonSerialized]
	static Dictionary<string, object> jsonData;
#endregion

#region Runtime data
	/// <summary>
	/// cacheKind and cacheJson form a one-entry cache for findJson, so repeated field reads for the
	/// same kind skip the dictionary lookup.
	/// </summary>
	[NonSerialized]
	Kind cacheKind = Kind.None;
	[NonSerialized]
	Dictionary<string, object> cacheJson = null;
	/// <summary>
	/// Counters for conditions that are not read live from the player; created on the first
	/// UpdateCount of such a condition.
	/// </summary>
	Dictionary<Condition, int> saveCount = null;
#endregion

#region Constructor
	public AchievementData()
	{
		this.changed = true;
		listCooked = null;
		listCompleted = new List<Kind>();
		listActive = null;
		listSleep = null;
		// Builds the active/sleep split at once, which also loads the JSON; LoadFromStream
		// discards this split after filling in the saved completions.
		updateListAll();
	}
#endregion

#region Interface for data
	/// <summary>
	/// Returns null for None or for any value without a case.
	/// </summary>
	public static string GetSortTypeText(SortType type)
	{
		switch (type) {
		case SortType.Status:
			return SystemTextExt.GetText(SystemText.AchievementSortStatus);
		case SortType.Friends:
			return SystemTextExt.GetText(SystemText.AchievementSortFriends);
		case SortType.Earn:
			return SystemTextExt.GetText(SystemText.AchievementSortEarn);
		case SortType.Make:
			return SystemTextExt.GetText(SystemText.AchievementSortMake);
		case SortType.Battle:
			return SystemTextExt.GetText(SystemText.AchievementSortBattle);
		case SortType.Dungeon:
			return SystemTextExt.GetText(SystemText.AchievementSortDungeon);
		case SortType.Activity:
			return SystemTextExt.GetText(SystemText.AchievementSortActivity);
		}
		return null;
	}

	public bool IsChanged
	{
		get		{ return this.changed; }
		set		{ this.changed = value; }
	}

	public List<Kind> WaitViewList
	{
		get {
			if (this.listWaitView == null)
				this.listWaitView = new List<Kind>();
			return this.listWaitView;
		}
	}

	public bool IsWaitView
	{
		get { return this.listWaitView != null && this.listWaitView.Count > 0; }
	}

	/// <summary>
	/// Removes only the first matching entry and marks the data as changed.
	/// </summary>
	public void RemoveWaitView(Kind what)
	{
		this.listWaitView.Remove(what);
		this.changed = true;
	}

	/// <summary>
	/// When the world is paused, resets the achievement panel's delay timer before queueing. The
	/// changed flag is left to the caller, as SetComplete does.
	/// </summary>
	void addWaitView(Kind what)
	{
		if (WorldData.IsPauseWorld) {
			AreaController areaCtrl = AreaController.Instance;
			if (areaCtrl != null) {
				areaCtrl.ResetDelayTimerAchievementPanel();
			}
		}
		this.WaitViewList.Add(what);
	}

	/// <summary>
	/// Returns the cached active list and builds it only when listActive is null.
	/// </summary>
	public List<Kind> List
	{
		get { return updateListAll(); }
	}

	/// <summary>
	/// Goes through every Kind value, None included. A kind with a view flag whose prerequisite is
	/// not met goes to listSleep; every other kind, including those with no view flag, goes to
	/// listActive.
	/// </summary>
	List<Kind> updateListAll()
	{
		if (this.listActive == null) {
			this.listActive = new List<Kind>();
			this.listSleep = new List<Kind>();
			loadJson();
			foreach (Kind k in Enum.GetValues(typeof(Kind))) {
				if (GetViewFlag(k) && !isOpen(k)) {
					this.listSleep.Add(k);
					continue;
				}
				this.listActive.Add(k);
			}
		}
		return this.listActive;
	}

	/// <summary>
	/// Keeps only kinds with a view flag and sorts them by their JSON "index". The uint difference
	/// wraps, and the cast back to int restores the sign: indexes 3 and 5 give 4294967294, which
	/// becomes -2, so 3 sorts first.
	/// </summary>
	public List<Kind> ActiveList
	{
		get {
			List<Kind> list = this.List.FindAll(
				delegate(Kind k) {
					return GetViewFlag(k); 
				});
			list.Sort(
				delegate(Kind x, Kind y) {
					return (int)(GetViewIndex(x) - GetViewIndex(y));
				});
			return list;
		}
	}

	/// <summary>
	/// Id 0 always returns false, because AddCookingList never stores it.
	/// </summary>
	public bool IsCooked(uint itemId)
	{
		if (itemId != 0 && this.listCooked != null) {
			if (this.listCooked.FindIndex(delegate(uint c) { return c == itemId; }) >= 0) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns true only when a new nonzero id is added; 0 and ids already present return false and
	/// leave the changed flag alone.
	/// </summary>
	public bool AddCookingList(uint what)
	{
		if (what != 0)
		{
			if (this.listCooked == null) {
				this.listCooked = new List<uint>();
			} else {
				if (this.listCooked.FindIndex(delegate(uint c) { return c == what; }) >= 0) {
					return false;
				}
			}
			this.listCooked.Add(what);
			this.changed = true;
			return true;
		}
		return false;
	}

	public static void RefreshJson()
	{
		AchievementData.jsonData = null;
	}
	/// <summary>
	/// When ResourceLoad returns null the field stays null, so every later call tries the load
	/// again and returns false.
	/// </summary>
	bool loadJson()
	{
		if (AchievementData.jsonData == null) {
			AchievementData.jsonData = ResourceLoad.Json("AchievementData" + LanguageSettings.ResourceFooter);
		}
		if (AchievementData.jsonData != null) {
			return true;
		}
		return false;
	}

	/**
	 * 項目を開いてよいかの判定
	 */
	bool isOpen(Kind k)
	{
		// A kind is open when it is already completed, when it has no "finished" entry, or when
		// the kind named there is completed. The comparison is by enum name text.
		if (!IsCompleted(k)) {
			string str = accessString(k, "finished");
			if (!string.IsNullOrEmpty(str)) {
				if (this.listCompleted.FindIndex(
					delegate(Kind c) {
						return str.Equals(c.ToString()); 
					}) < 0) {
					return false;
				}
			}
		}
		return true;
	}
	public bool IsCompleted(Kind what)
	{
		if (this.listCompleted.FindIndex(delegate(Kind c) { return c == what; }) >= 0) {
			return true;
		}
		return false;
	}
	/// <summary>
	/// A null or empty list returns false, not true.
	/// </summary>
	public bool IsCompleted(List<Kind> what)
	{
		if (what != null && what.Count > 0) {
			foreach (Kind key in what) {
				if (!IsCompleted(key))
					return false;
			}
			return true;
		}
		return false;
	}

	/**
	 * すべての成果を完了にしようとする
	 */
	public bool SetCompletes(List<Kind> org)
	{
		// Tries every kind even after one fails, and returns true only if all end up completed.
		// For example, [already done, newly set, fails] gives cc=2 and nc=1, so the result is
		// false.
		if (!WorldData.PlayerData.IsDeadViewPC && org != null && org.Count > 0) {
			int cc = 0;
			int nc = 0;
			foreach (Kind key in org) {
				if (SetComplete(key))
					++cc;
				else if (IsCompleted(key))
					++cc;
				else
					++nc;
			}
			if (cc > 0 && nc == 0) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Removes every occurrence of the kind; the active/sleep caches and the changed flag are left
	/// untouched.
	/// </summary>
	public void Cancel(Kind clr)
	{
		if (this.listCompleted != null) {
			this.listCompleted.RemoveAll(r => r == clr);
		}
	}

	/// <summary>
	/// Removes only Kind.People, so that kind can be completed again.
	/// </summary>
	public void RestartAchievement()
	{
		if (this.listCompleted != null) {
			this.listCompleted.RemoveAll(r => r == Kind.People);
		}
	}

	/**
	 * 成果を完了にしようとする
	 */
	public bool SetComplete(Kind org)
	{
		// Nothing can be completed before the game's start date or while the player is in the dead
		// view state.
		if (WorldData.SaveData.Today.IsBeforeStart)
			return false;
		if (WorldData.PlayerData.IsDeadViewPC)
			return false;

		Kind what;

		HumanData human = WorldData.PlayerData;
		// Read before the switch so the history entry can name the area.
		string placeName = AreaData.GetAreaName(human.NowArea);
		// The generic dungeon kinds are turned into the kind for the current area; other kinds
		// pass through as they are.
		switch (org) {
		case Kind.FirstDungeon:
			what = cvtDungeonPlace(human.NowArea, "FirstDungeon");
			break;
		case Kind.FirstBossKill:
			what = cvtDungeonPlace(human.NowArea, "FirstBossKill");
			// The Boss counter goes up on every FirstBossKill call, even when the area kind is
			// already completed. UpdateCount can itself call SetComplete again for kinds that
			// target these counters.
			WorldData.Achievement.UpdateCount(Condition.Boss);
			switch (what) {
			case Kind.FirstBossKill_4_k:
				WorldData.Achievement.UpdateCount(Condition.Boss4K);
				break;
			case Kind.FirstBossKill_4_s:
				WorldData.Achievement.UpdateCount(Condition.Boss4S);
				break;
			case Kind.FirstBossKill_4_m:
				WorldData.Achievement.UpdateCount(Condition.Boss4M);
				break;
			}
			break;
		default:
			what = org;
			break;
		}

		// None, for an unmapped area or an event dungeon, and kinds already completed both end
		// here with false.
		if (what != Kind.None && listCompleted.FindIndex(delegate(Kind f) { return f == what; }) < 0) {
			// クリアしてなかったら
			int need = NeedCount(what);
			// A need of 0 means the kind has no JSON target. If the target is Gold with count 1000
			// and the player holds 800, the method returns false and nothing is recorded.
			if (need > 0) {
				if (CurrentCount(what) < need)
					return false;
			}
			if (what == Kind.People) {
				// 外務大臣の名誉職を手にしたら
				if (!WorldData.Companys.Traveler.ChangeTraveler2People(WorldData.PlayerData)) {
					// 呼んだプレイヤーがいない
					return false;
				}
			}

			// 条件を満たしているので完了を登録する
			listCompleted.Add(what);
			this.changed = true;
			// Switches on org, not what, so only the generic dungeon kinds write history, each
			// with the area and boss name.
			switch (org) {
			case Kind.FirstDungeon:
				WorldData.History.AddHistoryString(HistoryData.Kind.DungeonSuccess, human.FullName, placeName);
				break;
			case Kind.FirstBossKill:
				WorldData.History.AddHistoryBossKill(human.FullName, placeName, getBossName(human.NowArea));
				break;
			}

			// Queued for display when the kind has a view flag or a nonzero guide.
			if (GetViewFlag(what) || GetGuide(what) != 0) {
				addWaitView(what);
			}
			// Makes sure the split exists. If any sleeping kind is now open, both caches are
			// dropped and rebuilt, so newly unlocked kinds move to the active list.
			updateListAll();
			if (listSleep != null && listSleep.Count > 0) {
				if (listSleep.FindIndex(delegate(Kind f) {
					return isOpen(f); 
				}) >= 0)	// 該当する解放条件を満たせば再リストアップする
				{
					listActive = null;
					listSleep = null;
					updateListAll();
				}
			}
			// Saves the player at once, then reports the completed kind through
			// ValbenixKPI.SendAchievement.
			WorldData.SavePC(true, false);
			ValbenixKPI.SendAchievement(what);
			return true;
		}

		return false;
	}

	/// <summary>
	/// Cuts as many leading characters as "dungeon" has from the area name and appends the rest to
	/// key. For example, an area named "dungeon_1_k" with "FirstDungeon" gives FirstDungeon_1_k.
	/// Event dungeons and names no longer than "dungeon" give None.
	/// </summary>
	Kind cvtDungeonPlace(AreaName area, string key)
	{
		if (!AreaData.IsEventDungeon(area)) {
			string dung = "dungeon";
			string name = area.ToString();
			if (name.Length > dung.Length) {
				return EnumUtility.Parse<Kind>(key + name.Substring(dung.Length));
			}
		}
		return Kind.None;
	}

	/// <summary>
	/// Follows NextStageId from the dungeon's StageNum to the first stage with a boss group. It
	/// returns the group leader's name, otherwise the first enemy found scanning slots 8 down to 0,
	/// and "???" when nothing resolves.
	/// </summary>
	string getBossName(AreaName place)
	{
		MasterDungeon md = Master.GetDungeonRecord(place);
		if (md != null) {
			uint dynid = md.Id;
			uint stage = md.StageNum;
			// Caps the walk at 30 stages; a next id of 0 or equal to the current stage also ends
			// it.
			int loop = 30;
			while (loop-- > 0) {
				MasterDungeonStage mds = Master.GetDungeonStageRecord(dynid, stage);
				if (mds != null) {
					uint boss = mds.BossGroupId;
					if (boss == 0) {
						uint next = mds.NextStageId;
						if (next != 0 && next != stage) {
							stage = next;
							continue;
						}
					} else {
						MasterEnemyGroup meg = Master.GetEnemyGroupRecord(boss);
						if (meg != null) {
							if (meg.LeaderEnemyId != 0) {
								MasterEnemy me = Master.GetEnemyRecord(meg.LeaderEnemyId);
								if (me != null) {
									return me.Name;
								}
							}
							for (int cnt = 8; cnt >= 0; cnt--) {
								uint enemy = meg.GetEnemyId(cnt);
								if (enemy != 0) {
									MasterEnemy me = Master.GetEnemyRecord(enemy);
									if (me != null) {
										return me.Name;
									}
								}
							}
						}
					}
				}
				// Reached whenever a stage was not skipped, so at most one boss group is ever
				// examined.
				break;
			}
		}
		return "???";
	}
#endregion

#region Interface for data-file
	/// <summary>
	/// Finding a different kind replaces the cache. A kind missing from the JSON caches null, so
	/// the next call searches again.
	/// </summary>
	Dictionary<string, object> findJson(Kind what)
	{
		if (this.cacheJson == null || this.cacheKind != what) {
			// 欲しい項目が違うので探しなおし
			this.cacheJson = null;
			this.cacheKind = what;
			if (loadJson()) {
				string key = what.ToString();
				if (AchievementData.jsonData.ContainsKey(key)) {
					// Assumes each top-level JSON value is itself a string-keyed dictionary.
					this.cacheJson = (Dictionary<string, object>)AchievementData.jsonData[key];
				}
			}
		}
		return this.cacheJson;
	}

	/// <summary>
	/// Returns null when the entry or field is missing; field values are cast as strings.
	/// </summary>
	string accessString(Kind what, string key)
	{
		Dictionary<string, object> json = findJson(what);
		if (json != null && json.ContainsKey(key)) {
			return ((string)json[key]);
		}
		return null;
	}

	/// <summary>
	/// Empty or missing fields give 0; any other text must be a plain unsigned decimal for
	/// UInt32.Parse to succeed.
	/// </summary>
	uint accessValue(Kind what, string key)
	{
		string val = accessString(what, key);
		if (!string.IsNullOrEmpty(val)) {
			return System.UInt32.Parse(val);
		}
		return 0;
	}

	public string GetTitle(Kind what)
	{
		return accessString(what, "title");
	}

	public string GetDescription(Kind what)
	{
		return accessString(what, "description");
	}

	public string GetFinishMessage(Kind what)
	{
		return accessString(what, "message");	
	}

	public string GetIconName(Kind what)
	{
		return accessString(what, "icon");
	}

	public SortType GetSortType(Kind what)
	{
		string str = accessString(what, "sort_type");
		if (!string.IsNullOrEmpty(str)) {
			return EnumUtility.Parse<SortType>(str);
		}
		return SortType.None;
	}

	/// <summary>
	/// Any non-empty "view" text counts as true, whatever it says.
	/// </summary>
	public bool GetViewFlag(Kind what)
	{
		if (string.IsNullOrEmpty(accessString(what, "view"))) {
			return false;
		}
		return true;
	}

	public uint GetGuide(Kind what)
	{
		return accessValue(what, "guide");
	}

	public uint GetViewIndex(Kind what)
	{
		return accessValue(what, "index");
	}

	string keyTarget { get { return "target"; } }
	string keyCount { get { return "count"; } }
	/// <summary>
	/// The "count" field counts only when a "target" is present, so a count without a target gives
	/// 0.
	/// </summary>
	public int NeedCount(Kind what)
	{
		if (!string.IsNullOrEmpty(accessString(what, keyTarget))) {
			return (int)accessValue(what, keyCount);
		}
		return 0;
	}

	/// <summary>
	/// Turns the kind's "target" name into a Condition and reads that condition's current value.
	/// </summary>
	public int CurrentCount(Kind what)
	{
		string str = accessString(what, keyTarget);
		if (!string.IsNullOrEmpty(str)) {
			Condition cond = EnumUtility.Parse<Condition>(str);
			return CurrentCount(cond);
		}
		return 0;
	}

	/// <summary>
	/// Returns 0 when there is no player data, or when a stored condition has never been counted.
	/// </summary>
	public int CurrentCount(Condition cond)
	{
		if (WorldData.PlayerData != null) {
			switch (cond) {
			case Condition.Gold:
				return WorldData.PlayerData.Money;
			case Condition.Day:
				// Day is the GameDate.DiffDay between a fresh GameDate, after RecoverSecAngel, and
				// WorldData.SaveData.Today.
				GameDate today = new GameDate();
				today.RecoverSecAngel();
				return GameDate.DiffDay(today, WorldData.SaveData.Today);
			case Condition.Speed:
				AnimalData.Param param = WorldData.PlayerData.GetParam(AnimalData.ParamCode.Agility);
				return param.Now;
			case Condition.Stamina:
				AnimalData.Param param2 = WorldData.PlayerData.GetParam(AnimalData.ParamCode.Strength);
				return param2.Now;
			case Condition.Spirit:
				return WorldData.PlayerData.GetParam(AnimalData.ParamCode.Spirit).Now;
			case Condition.All3S:
				return WorldData.PlayerData.MinValue3S();
			}
			if (this.saveCount != null) {
				if (this.saveCount.ContainsKey(cond)) {
					return this.saveCount[cond];
				}
			}
		}
		return 0;
	}

	/**
	 * よく使用するカウンタ設定はここに登録する
	 */
	public int UpdateCount(Condition cond, int add = 1)
	{
		int base_cnt = 0;
		if (WorldData.IsMakingInitialData)
			return 0;

		switch (cond) {
		case Condition.Gold:
		case Condition.Day:
		case Condition.Speed:
		case Condition.Stamina:
		case Condition.Spirit:
		case Condition.All3S:
			base_cnt = CurrentCount(cond);
			break;
		default:
			if (this.saveCount != null) {
				if (this.saveCount.ContainsKey(cond)) {
					base_cnt = this.saveCount[cond];
				}
			} else {
				this.saveCount = new Dictionary<Condition, int>();
			}
			base_cnt += add;
			this.saveCount[cond] = base_cnt;
			this.changed = true;
			break;
		}
		// A total of 0 or less, such as after a negative add, skips the scan. For example, a
		// Fishing counter at 9 becomes 10, and an entry with target Fishing and count 10 now
		// qualifies.
		if (base_cnt > 0 && loadJson()) {
			string cnd = cond.ToString();
			foreach (KeyValuePair<string, object> kvp in AchievementData.jsonData) {
				Dictionary<string, object> dic = (Dictionary<string, object>)kvp.Value;
				if (dic.ContainsKey(keyTarget)) {
					if (cnd.Equals((string)dic[keyTarget])) {
						// 条件を満たす項目を発見した
						if (dic.ContainsKey(keyCount)) {
							// An entry with no "count" qualifies at any positive total;
							// SetComplete then skips kinds that are already completed.
							int nc = int.Parse((string)dic[keyCount]);
							if (base_cnt < nc) {
								continue;
							}
						}
						// ここで条件を満たした判定のチェック
						Kind what = EnumUtility.Parse<Kind>(kvp.Key);
						// Goes through WorldData.Achievement rather than this instance, so the
						// shared achievement data receives the completion.
						WorldData.Achievement.SetComplete(what);
					}
				}
			}
		}
		return base_cnt;
	}
#endregion

#region Disk I/O
	/// <summary>
	/// Record layout, each section led by a ushort count: wait-view kinds as ushort, completed
	/// kinds as ushort, cooked ids as uint, then counters as byte key plus int value. LoadFromStream
	/// reads the same order, so any change here must be mirrored there.
	/// </summary>
	public void SaveToStream()
	{
		if (this.listWaitView != null && this.listWaitView.Count > 0) {
			SaveManager.Write((ushort)this.listWaitView.Count);
			for (int cnt = 0; cnt < this.listWaitView.Count; cnt++) {
				SaveManager.Write((ushort)this.listWaitView[cnt]);
			}
		} else {
			SaveManager.Write((ushort)0);
		}
		if (this.listCompleted != null && this.listCompleted.Count > 0) {
			SaveManager.Write((ushort)this.listCompleted.Count);
			for (int cnt = 0; cnt < this.listCompleted.Count; cnt++) {
				SaveManager.Write((ushort)this.listCompleted[cnt]);
			}
		} else {
			SaveManager.Write((ushort)0);
		}
		if (this.listCooked != null && this.listCooked.Count > 0) {
			SaveManager.Write((ushort)this.listCooked.Count);
			for (int cnt = 0; cnt < this.listCooked.Count; cnt++) {
				// Cooked ids are written as full uint values, matching ReadUInt on load.
				SaveManager.Write(this.listCooked[cnt]);
			}
		} else {
			SaveManager.Write((ushort)0);
		}
		if (this.saveCount != null && this.saveCount.Count > 0) {
			SaveManager.Write((ushort)this.saveCount.Count);
			foreach (KeyValuePair<Condition, int> kvp in this.saveCount) {
				// Written as a byte to match LoadFromStream; Condition must stay within 0..255.
				SaveManager.Write((byte)kvp.Key);
				SaveManager.Write(kvp.Value);
			}
		} else {
			SaveManager.Write((ushort)0);
		}
	}
	/// <summary>
	/// Reads in the same section order SaveToStream writes. listCooked stays null when its count is
	/// 0, while saveCount is always created.
	/// </summary>
	public static AchievementData LoadFromStream()
	{
		AchievementData ac = new AchievementData();
		int cnt = SaveManager.ReadUShort();
		ac.listWaitView = new List<Kind>();
		if (cnt > 0) {
			for (int num = 0; num < cnt; num++) {
				ac.listWaitView.Add((Kind)SaveManager.ReadUShort());
			}
		}
		cnt = SaveManager.ReadUShort();
		ac.listCompleted = new List<Kind>();
		if (cnt > 0) {
			for (int num = 0; num < cnt; num++) {
				ac.listCompleted.Add((Kind)SaveManager.ReadUShort());
			}
		}
		cnt = SaveManager.ReadUShort();
		if (cnt > 0) {
			ac.listCooked = new List<uint>();
			for (int num = 0; num < cnt; num++) {
				ac.listCooked.Add(SaveManager.ReadUInt());
			}
		}
		cnt = SaveManager.ReadUShort();
		ac.saveCount = new Dictionary<Condition, int>();
		if (cnt > 0) {
			for (int num = 0; num < cnt; num++) {
				// Reads the byte key that SaveToStream writes for each counter, then its int
				// value.
				Condition key = (Condition)SaveManager.ReadByte(false);
				int val = SaveManager.ReadInt();
				ac.saveCount[key] = val;
			}
		}
		// Freshly loaded data counts as unchanged; dropping the split makes the next List access
		// rebuild it from the loaded completions.
		ac.IsChanged = false;
		ac.listActive = null;
		ac.listSleep = null;
		return ac;
	}
#endregion
}
