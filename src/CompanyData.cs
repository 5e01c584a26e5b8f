/*
 * Groups every faction and event object (ranking table, knights, gunners, strikers, temple,
 * farmers, travelers, school, the two cups, matches and rivals) into one saved unit, and adds
 * state that is never saved: a lookup of living humans by ManId and a per-group head-count table.
 * The lookup is built by CleanupListHuman from WorldData.DictAnimals and is not built by the
 * loading constructor, so CleanupListHuman must run before FindHuman, RandomHuman or CalcPayroll
 * are used on loaded data. Membership changes set countCompany to null, and the next CountPeople,
 * TestCountPeople or TestTravelPeople call rebuilds it. Starting packages come from master
 * distribution records by category through Distribution, and payroll is routed to each group's
 * calculator. SaveToStream and the loading constructor visit the parts in the same order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 騎士団／傭兵団／銃士団／ひまわりの三輪館／神殿／教会／牧場／シームレスワールド／ドラゴンドロップ杯／ドラゴンスレイヤー像
/// </summary>
[System.Serializable]
public class CompanyData
{
	#region プロパティ

	/// <summary>順位表</summary>
	public CompanyLeaders Leaders;

	/// <summary>騎士団／男子２グループ</summary>
	public CompanyKnight Knights;
	/// <summary>銃師団／男子２グループ</summary>
	public CompanyGunner Gunners;
	/// <summary>傭兵団／男子２グループ</summary>
	public CompanyStriker Strikers;
	/// <summary>神殿／女子２グループ</summary>
	public CompanyTemple Temples;
	/// <summary>農家団／女子２グループ</summary>
	public CompanyFarmer Farmers;
	/// <summary>シームレス・ワールド／非グループ戦闘員リスト</summary>
	public CompanyTraveler Traveler;
	/// <summary>学校／非グループ学生リスト</summary>
	public CompanySchool School;
	/// <summary>ドラゴンドロップ杯管理／前回優勝者</summary>
	public DragonDropCup DDCup;
	public FishingCompetition FishCompe;
	/// <summary>試合 勝敗情報</summary>
	public MatchData Matches;
	/// <summary>対抗戦 勝敗情報</summary>
	public RivalData Rivals;

	#endregion

	#region バックアップ汎用データ
	/// <summary>編集フラグ</summary>
	[NonSerialized]
	bool changed;

	/// <summary>編集フラグ</summary>
	public bool IsChanged {
		get {
			// True when this object or any listed part has been edited since the last ChangeCancel
			// or load, so one edited part marks the whole as changed.
			return changed ||
				Leaders.IsChanged ||
				Knights.IsChanged ||
				Gunners.IsChanged ||
				Strikers.IsChanged ||
				Temples.IsChanged ||
				Farmers.IsChanged ||
				Traveler.IsChanged ||
				School.IsChanged ||
				DDCup.IsChanged ||
				FishCompe.IsChanged ||
				MatchData.IsChanged ||
				false;
		}
	}
	#endregion

	#region 騎士団仮想データ
	/// <summary>管理人物検索用</summary>
	[NonSerialized]
	Dictionary<uint, HumanData> dictHumansData;

	/// <summary>管理人物検索用</summary>
	public Dictionary<uint, HumanData> DictHumans {
		get {
			return dictHumansData;
		}
	}

	/// <summary>ホスト種族の人を探す</summary>
	public HumanData FindHuman(uint who)
	{
		// Returns null for an unknown id, but the lookup must already have been built by
		// CleanupListHuman.
		return dictHumansData.ContainsKey(who) ? dictHumansData[who] : null;
	}

	/// <summary>ランダムな人を決める</summary>
	public HumanData RandomHuman()
	{
		// Counts down from the entry count and returns the entry where the count reaches zero,
		// which is the last one enumerated: with 3 entries num goes 2, 1, 0 and the third is
		// returned. An empty lookup returns null.
		int num = DictHumans.Count;
		foreach(HumanData man in DictHumans.Values) {
			if ((num -= 1) <= 0) {    // 公平さを装いつつ最後のデータになったら問答無用
				return man;
			}
		}
		return null;
	}
    
	public int AllCount {
		get {
			int count = 0;
			// Hidden humans are left out, and an unbuilt lookup gives 0 instead of failing.
			if (null != dictHumansData) {
				foreach (HumanData man in dictHumansData.Values) {
					if (!man.IsHide) {
						count++;
					}
				}
			}
			return count;
		}
	}

	/// <summary>戦闘員：疑似プロパティ</summary>
	public int FetusCount {
		get {
			int count = 0;
			// Unlike the other counts, this reads every animal in WorldData.DictAnimals directly
			// instead of the living-human lookup.
			foreach (AnimalData animal in WorldData.DictAnimals.Values) {
				if (animal.IsHuman && animal.GetHuman.IsFetus) {
					++count;
				}
			}
			return count;
		}
	}

	/// <summary>戦闘員：疑似プロパティ</summary>
	public int BabyCount {
		get {
			int count = 0;
			if (null != dictHumansData) {
				foreach (HumanData man in dictHumansData.Values) {
					// A human flagged as both child and baby is counted only by ChildCount, so the
					// two counts never include the same person.
					if (!man.IsHide && !man.IsChild && man.IsBaby) {
						count++;
					}
				}
			}
			return count;
		}
	}

	/// <summary>戦闘員：疑似プロパティ</summary>
	public int ChildCount {
		get {
			int count = 0;
			if (null != dictHumansData) {
				foreach (HumanData man in dictHumansData.Values) {
					if (!man.IsHide && man.IsChild) {
						count++;
					}
				}
			}
			return count;
		}
	}
	#endregion

	#region 騎士団所属処理
	public void KillData(HumanData man)
	{
		// Removes the human from king data, from every faction list and the ranking table, and
		// then from the lookup. Clearing countCompany makes the next head-count query rebuild the
		// table.
		changed = true;
		WorldData.SaveData.KingData.KillKing(man);
		Knights.Kill(man);
		Gunners.Kill(man);
		Strikers.Kill(man);
		Temples.Kill(man);
		Farmers.Kill(man);
		School.Kill(man);
		Leaders.Kill(man);
		dictHumansData.Remove(man.ManId);
		countCompany = null;
	}

	/// <summary>農家のみを除くデータ抹消</summary>
	public void AdultNormalResignation(HumanData man)
	{
		// Only the knight, gunner, farmer and ranking entries are removed. The human stays in the
		// lookup and in the striker, temple and school data.
		changed = true;
		Knights.Kill(man);
		Gunners.Kill(man);
		Farmers.Kill(man);
		Leaders.Kill(man);
		countCompany = null;
	}

	/// <summary>編集分をなかったことにする</summary>
	public void ChangeCancel()
	{
		// Clears the edit flags only and does not undo any data changes. After this, IsChanged
		// reads false until something is edited again.
		changed = false;
		Leaders.IsChanged   = false;
		Knights.IsChanged   = false;
		Gunners.IsChanged   = false;
		Strikers.IsChanged  = false;
		Temples.IsChanged   = false;
		Farmers.IsChanged   = false;
		Traveler.IsChanged  = false;
		School.IsChanged    = false;
		DDCup.IsChanged     = false;
		FishCompe.IsChanged = false;
		MatchData.IsChanged = false;
	}
	#endregion

	#region ListHuman
	public void CleanupListHuman()
	{
		// Rebuilds the lookup from scratch and keeps only animals that carry a living human.
		// Dictionary.Add throws if two animals give the same ManId.
		dictHumansData = new Dictionary<uint, HumanData>();
		foreach (AnimalData animal in WorldData.DictAnimals.Values) {
			HumanData man = animal.GetHuman;
			if (null != man && man.IsLiving) {
				dictHumansData.Add(man.ManId, man);
			}
		}
		changed = true;
		countCompany = null;
	}

	public void AddListHuman(HumanData man)
	{
		// Ignores null, ids already present and an unbuilt lookup. It does not set changed, but it
		// does clear the head-count table.
		if (null != man && null != dictHumansData && !dictHumansData.ContainsKey(man.ManId)) {
			dictHumansData.Add(man.ManId, man);
			countCompany = null;
		}
	}
	#endregion

	#region 派閥の代理リーダー選出
	/// <summary>代理リーダー選出</summary>
	public HumanData ScanDeputy(CompanyLeaders.Groups group, List<HumanData> disables)
	{
		// Only the four listed factions can name a deputy, and any other group gets null.
		switch (group)
		{
		case CompanyLeaders.Groups.Knight:
			return Knights.ScanDeputy(disables);
		case CompanyLeaders.Groups.Striker:
			return Strikers.ScanDeputy(disables);
		case CompanyLeaders.Groups.Farmer:
			return Farmers.ScanDeputy(disables);
		case CompanyLeaders.Groups.Gunner:
			return Gunners.ScanDeputy(disables);
		default:
			break;
		}
		return null;
	}
	#endregion

	#region 勢力リーダー書き換え
	public void SetNewPresident(HumanData man)
	{
		Leaders.Leader = man;
		changed = true;
	}
	#endregion

	#region 基本武器・技
	[NonSerialized]
	List<uint> cacheInitSkills;

	/// <summary>１グループの全ての登録スキルを収集</summary>
	public List<uint> PickupAllInitSkillList()
	{
		// The cache is reused only when it is non-empty, so an empty result is collected again on
		// every call. It takes every Skill record in Master.Distribution, whatever the category.
		if (null != cacheInitSkills && cacheInitSkills.Count > 0) {
			return cacheInitSkills;
		}
		List<uint> listIds = new List<uint>();
		List<MasterDistribution> records = Master.Distribution.FindAll(
			delegate(MasterDistribution f) {
			return f.ArticleType == ArticleType.Skill;
		});
		if (records != null)
		{
			
			foreach(MasterDistribution md in records)
			{
				listIds.Add(md.ArticleId);
			}
		}
		
		cacheInitSkills = listIds;
		return cacheInitSkills;
	}

	/// <summary>
	/// Reads every record of the category. Items and money are given at once unless
	/// withoutItemsAndMoney is set, while weapons and skills are collected and handed over in one
	/// batch after the loop. Records with ArticleId 0 are skipped, and so are items or money with
	/// Num 0. The value returned is false on every path, so callers learn nothing from it.
	/// </summary>
	public bool Distribution(HumanData man, MasterDistribution.CategoryIDs cid, bool withoutItemsAndMoney = false)
	{
		if (null != man) {
			List<MasterDistribution> list = Master.GetDistributionRecords((uint)cid);
			if (null != list) {
				List<uint> weapons = new List<uint>();
				List<uint> skills = new List<uint>();
				foreach (MasterDistribution dist in list) {
					if (null != dist) {
						switch (dist.ArticleType) {
						case ArticleType.Weapon:
							if (dist.ArticleId != 0) {
								weapons.Add(dist.ArticleId);
							}
							break;
						case ArticleType.Skill:
							if (dist.ArticleId != 0) {
								skills.Add(dist.ArticleId);
							}
							break;
						case ArticleType.Item:
							if (!withoutItemsAndMoney && dist.ArticleId != 0 && dist.Num > 0) {
								man.AddItem(dist.ArticleId, (int)dist.Num, false);
							} 
							break;
						case ArticleType.Money:
							if (!withoutItemsAndMoney && dist.Num > 0) {
								man.AddMoney(dist.Num);
							} 
							break;
						}
					}
				}
				// Reached whenever the category has records, even when both lists are empty.
				man.AddWeapons(weapons);
				man.AddSkills(skills);
			}
		}
		return false;
	}
	#endregion

	#region 新規就職
	/// <summary>シームレス・ワールドに来たときは称号だけ支給</summary>
	/// <param name="rescue">opps 遭難者は adult新規加入で非支給。それ以外は支給なし</param>
	public bool DistributionByNewJob(HumanData man, bool rescue = false, bool isNewStudent = false, bool isNewAdult = false)
	{
		// The rescue flag also works as the withoutItemsAndMoney switch. Step one gives the age
		// package: an adult gets Adult items and money only when isNewAdult is true and rescue is
		// false, and the same rule applies to a student with isNewStudent. Step two gives the
		// faction package, and for the matched factions that result replaces ret.
		if (null != man) {
			// 新規就職：学生 成人
			bool ret;
			if (man.IsAdult) {
				ret = Distribution(man, MasterDistribution.CategoryIDs.Adult, rescue || !isNewAdult);
			} else {
				if (man.IsStudent) {
					ret = Distribution(man, MasterDistribution.CategoryIDs.Student, rescue || !isNewStudent);
				} else {
					ret = false;
				}
			}
			// 新規就職：派閥長／団員
			switch(man.Company) {
			case HumanData.Group.Knight: {
				if (man.IsHandTitle(JobTitle.Index.KnightCaptain)) {
					// 派閥長なら
					HumanData chief = Knights.Leader;
					// A captain who is not yet the recorded leader, or who has no leader at all,
					// has rescue forced to true. A newly appointed captain therefore gets the
					// leader weapons and skills but no items or money.
					if (null == chief || chief.ManId != man.ManId) {
						// 新やトップ交代なら
						rescue = true;
					}
					return Distribution(man, MasterDistribution.CategoryIDs.KnightLeader, rescue);
				} else {
					// 平団員なら
					return Distribution(man, MasterDistribution.CategoryIDs.Knight, rescue);
				}
				} break;
			case HumanData.Group.Striker: {
				// The captain is recognised either by the title or by the striker list. Items and
				// money are withheld when this object's Strikers does not list the man as captain.
				if (man.IsHandTitle(JobTitle.Index.StrikerCaptain)  || WorldData.Companys.Strikers.IsCaptain(man)) {
					// 派閥長なら
					if (!Strikers.IsCaptain(man)) {
						// 新なら
						rescue = true;
					}
					return Distribution(man, MasterDistribution.CategoryIDs.StrikerLeader, rescue);
				} else {
					// 平団員なら
					return Distribution(man, MasterDistribution.CategoryIDs.Striker, rescue);
				}
				} break;
			case HumanData.Group.Gunner: {
				if (man.IsHandTitle(JobTitle.Index.GunnerMaster)) {
					// 派閥長なら
					HumanData chief = Gunners.Leader;
					if (null == chief || chief.ManId != man.ManId) {
						// 新やトップ交代なら
						rescue = true;
					}
					return Distribution(man, MasterDistribution.CategoryIDs.GunnerLeader, rescue);
				} else {
					// 平団員なら
					return Distribution(man, MasterDistribution.CategoryIDs.Gunner, rescue);
				}
				} break;
			// A royal who is not the king falls through and returns only the age-package result.
			case HumanData.Group.Royal:
				if (man.IsKing) {
					// 王様なら
					return Distribution(man, MasterDistribution.CategoryIDs.King, rescue);
				}
				break;
			case HumanData.Group.Traveler:
				// 放浪者なら
				return Distribution(man, MasterDistribution.CategoryIDs.Traveler, rescue);
			}
			return ret;
		}
		return false;
	}
    #endregion

	#region ヒローサポート(今年優勝の)
	/// <summary>ドラゴンドロップ杯優勝／ドラゴンスレイヤー像の女神討伐済みのとき</summary>
	public bool DistributionByHero(HumanData man)
	{
		// Dragon data for the man is initialised before the switch, so humans outside the three
		// factions are initialised too, even though they get no package.
		WorldData.SaveData.DragonData.InitialyzeDragon(man);
		switch(man.Company) {
		case HumanData.Group.Knight:
			return Distribution(man, MasterDistribution.CategoryIDs.DDWinKnight, false);
		case HumanData.Group.Striker:
			return Distribution(man, MasterDistribution.CategoryIDs.DDWinStriker, false);
		case HumanData.Group.Gunner:
			return Distribution(man, MasterDistribution.CategoryIDs.DDWinGunner, false);
		}
		return false;
	}

	/// <summary>ドラゴンドロップ杯(勢力戦)ヒーローサポート</summary>
	public bool DistributionByDDCupSecond(HumanData man)
	{
		// Gives the full package, with items and money, to any human whatever their faction.
		return Distribution(man, MasterDistribution.CategoryIDs.DDCupSecond, false);
	}

	/// <summary>女神を倒したとき：派閥ヒーロー扱い</summary>
	public bool DistributionByDragonSlayer(HumanData man)
	{
		switch(man.Company) {
		case HumanData.Group.Knight:
			return Distribution(man, MasterDistribution.CategoryIDs.HeroKnight, false);
		case HumanData.Group.Striker:
			return Distribution(man, MasterDistribution.CategoryIDs.HeroStriker, false);
		case HumanData.Group.Gunner:
			return Distribution(man, MasterDistribution.CategoryIDs.HeroGunner, false);
		}
		return false;
	}
	#endregion

	#region 給与計算
	/// <summary>
	/// Pays every living adult in the lookup who is not a PvP enemy, because each calculator calls
	/// AddMoney itself. Only the amount of the last player found is returned, or 0 when no player
	/// qualifies.
	/// </summary>
	public int CalcPayroll()
	{
		int payroll = 0;
		foreach (HumanData man in DictHumans.Values) {
			if (man.IsLiving && man.IsAdult && !man.IsEnemyPvP) {
				int getMoney;
				switch(man.Company) {
				case HumanData.Group.Farmer:
					getMoney = Farmers.CalcPayroll(man);
					break;
				case HumanData.Group.People:
					getMoney = calcPayrollPeople(man);
					break;
				case HumanData.Group.Gunner:
					getMoney = Gunners.CalcPayroll(man);
					break;
				case HumanData.Group.Striker:
					getMoney = Strikers.CalcPayroll(man);
					break;
				case HumanData.Group.Knight:
					getMoney = Knights.CalcPayroll(man);
					break;
				case HumanData.Group.Royal:
					getMoney = calcPayrollRoyal(man);
					break;
				case HumanData.Group.Temple:
					getMoney = Temples.CalcPayroll(man);
					break;
				default:
					getMoney = 0;
					break;
				}
				if (man.IsPlayer) {
					payroll = getMoney;
				}
			}
		}
		return payroll;
	}
	/// <summary>計算共通</summary>
	int calcPayrollPeople(HumanData man)
	{
		// For example, a JobPoint.Local of 1000 gives (int)(1000 × 1.2) = 1200. A result of 0 or
		// less is returned but not paid.
		float rate = 1.2f;
		int getMoney = (int)((man.JobPoint.Local) * rate);
		if (0 < getMoney) {
			man.AddMoney(getMoney);
		}
		return getMoney;
	}

	/// <summary>王室関係給与支給</summary>
	int calcPayrollRoyal(HumanData man)
	{
		float rate;
		int add;
		// With a JobPoint.Local of 1000: the king gets 1000 + 100000 = 101000. A husband title
		// gets 1000 + 40000 = 41000. Any other royal who shares the king's home area gets 1200 +
		// 20000 = 21200.
		if (man.IsKing) {
			rate = 1f;
			add = 100000;
		} else {
			HumanData king = WorldData.SaveData.KingData.Data;
			rate = 0f;
			add = 0;
			if (king != null && king.HomeArea == man.HomeArea) {    // 王族は待遇アップする
				if (man.IsHandTitle(JobTitle.Index.KingHusband) || man.IsHandTitle(JobTitle.Index.KingHusbandOld)) {
					rate = 1f;
					add = 40000;
				} else {
					rate = 1.2f;
					add = 20000;
				}
			}
		}
		int getMoney;
		// An add of 0 means the human is not the king and gets no royal bonus, because there is no
		// king or the home area differs, so the People rate is used instead.
		if (0 != add) {
			getMoney = (int)((man.JobPoint.Local) * rate + add);
			if (0 < getMoney) {
				man.AddMoney(getMoney);
			}
		} else {
			getMoney = calcPayrollPeople(man);
		}
		return getMoney;
	}

	/// <summary>
	/// Reads the factions through WorldData.Companys rather than this instance's own fields, and
	/// groups outside the four listed return null.
	/// </summary>
	public HumanData NextChief(HumanData.Group group)
	{
		switch(group) {
		case HumanData.Group.Knight:
			return WorldData.Companys.Knights.NextChief();
		case HumanData.Group.Gunner:
			return WorldData.Companys.Gunners.NextChief();
		case HumanData.Group.Striker:
			return WorldData.Companys.Strikers.NextChief();
		case HumanData.Group.Farmer:
			return WorldData.Companys.Farmers.NextChief();
		default:
			break;
		}
		return null;
	}
	#endregion

	#region TeamCounter
	/// <summary>チーム配分をやり直し</summary>
	public void InitialyzeRivals()
	{
		// Clearing the head-count table after the rival reset forces a fresh count on the next
		// query.
		changed = true;
		Rivals.InitialyzeRivals();
		countCompany = null;
	}

	/// <summary>国変更</summary>
	public void OnChangeKoku()
	{
	}
	#endregion

	#region 対抗試合権利率
	[NonSerialized]
	Dictionary<HumanData.Group, int> countCompany;

	public void InitCountPeopleDaily()
	{
		// Only these five groups are counted, so CountPeople returns 0 for temple, royal or
		// traveler, and TestCountPeople returns false for them.
		countCompany = new Dictionary<HumanData.Group, int>() {
			{ HumanData.Group.Knight,  WorldData.Companys.Knights.CountLifeMember() },
			{ HumanData.Group.Striker, WorldData.Companys.Strikers.CountLifeMember() },
			{ HumanData.Group.Gunner,  WorldData.Companys.Gunners.CountLifeMember() },
			{ HumanData.Group.Farmer,  WorldData.Companys.Farmers.CountLifeMember() },
			{ HumanData.Group.People,  countPeople() },
		};
	}

	int countPeople()
	{
		List<HumanData> members = new List<HumanData>();
		// Counts living adults in the People group, using the lookup held by WorldData.Companys.
		foreach (HumanData man in WorldData.Companys.DictHumans.Values) {
			if (man.IsLiving && man.IsAdult && man.Company == HumanData.Group.People) {
				members.Add(man);
			}
		}
		if (members != null) {
			return members.Count;
		}
		return 0;
	}

	/// <summary>人数表から団人数％取得</summary>
	public int CountPeople(HumanData.Group team)
	{
		// Builds the table on first use or after any change that cleared it.
		if (null == countCompany) {
			InitCountPeopleDaily();
		}
		if (null != countCompany && countCompany.ContainsKey(team)) {
			return countCompany[team];
		}
		return 0;
	}

	/// <summary>人数表から団出場権有無判定</summary>
	public bool TestCountPeople(HumanData.Group team)
	{
		if (null == countCompany) {
			InitCountPeopleDaily();
		}
		if (null != countCompany && countCompany.ContainsKey(team)) {
			int limit;
			// A faction qualifies while its member count is at or below its limit. For example,
			// strikers with 4 members pass and with 5 fail, while farmers pass up to 16.
			switch(team) {
			case HumanData.Group.Knight:
				limit = 10;
				break;
			case HumanData.Group.Striker:
				limit = 4;
				break;
			case HumanData.Group.Gunner:
				limit = 10;
				break;
			case HumanData.Group.Farmer:
				limit = 16;
				break;
			default:
				return false;
			}

			if (countCompany[team] <= limit) {
				return true;
			}
		}
		return false;
	}

	/// <summary>団人数表から旅人出場権有無判定</summary>
	/// <returns><c>true</c> 出場可</returns>
	public bool TestTravelPeople()
	{
		if (null == countCompany) {
			InitCountPeopleDaily();
		}
		if (null != countCompany && countCompany.ContainsKey(HumanData.Group.People)) {
			int count = countCompany[HumanData.Group.People];
			// Under 75 People always qualify. From 75 to 79 they qualify only if at least one of
			// the four factions passes TestCountPeople. At 80 or more they never qualify.
			if (count < 75) {
				return true;
			} else if (count < 80) {
				List<HumanData.Group> listGT = new List<HumanData.Group>();
				listGT.Add(HumanData.Group.Knight);
				listGT.Add(HumanData.Group.Striker);
				listGT.Add(HumanData.Group.Gunner);
				listGT.Add(HumanData.Group.Farmer);
				if (listGT.FindIndex(delegate (HumanData.Group g) { return TestCountPeople(g); }) >= 0) {
					return true;
				}
			}
		}
		return false;
	}
	#endregion

	#region 自宅拒否処理
	/// <summary>特殊リーダー自宅拒否者抽出</summary>
	/// <param name="exit">自宅拒否人物リスト</param>
	/// <param name="from">移転元自宅エリア名</param>
	public void ExpelLeaderHouse(List<HumanData> exit, AreaName from)
	{
		// First reduces the exit list to distinct families by FamilyId. For each family, the first
		// living member whose home is 'from' and whose FamilyId matches someone in exit is moved
		// to WorldData.FreeHouse, and the loop then goes on to the next family, so each family has
		// at most one move.
		if (null != exit && 0 < exit.Count) {
			// 自宅拒否者の家族取得
			List<FamilyData> families = new List<FamilyData>();
			// 自宅拒否者家族割り出し
			foreach (HumanData wo in exit) {
				FamilyData fd = wo.Familys;
				if (null != fd) {
					if (0 < families.Count) {
						if (0 <= families.FindIndex(delegate(FamilyData lf) { return lf.FamilyId == fd.FamilyId; })) {
							// 家族登録済みならパス
							continue;
						}
					}
					families.Add(fd);
				}
			}
			// 家族単位で処理
			if (0 < families.Count) {
				foreach (FamilyData fd in families) {
					List<uint> jk = fd.ListFamilys;
					if (null != jk && 0 < jk.Count) {
						// 家族一人ずつ確認
						foreach (uint flg in jk) {
							HumanData mh = WorldData.FindLifeHuman(flg);
							if (null != mh) {
								if (mh.HomeArea.IsEqual(from) && 0 <= exit.FindIndex(delegate(HumanData e) { return e.FamilyId == mh.FamilyId; })) {
									// 自宅拒否者は行先表示処理で外さねばならない
									AreaName ls = WorldData.FreeHouse;
									// With no free house left, the method returns at once. The
									// remaining families are not handled and the exit list is left
									// as it was.
									if (ls.IsUnknown()) {    // 行き先が無いのは表示（務め）停止とする
										return;
									}
									mh.ChangeNewHouse(ls, false, false);
									break;
								}
							}
						}
						jk.Clear();
						jk = null;
					}
				}
			}
			families.Clear();
			families = null;
			// Empties the caller's list. Setting the variable to null affects only the local copy.
			exit.Clear();
			exit = null;
		}
	}

	/// <summary>他人命令者のリーダー自宅拒否者確認</summary>
	/// <returns><c>true</c> 拒否</returns>
	public bool TestLeaderHouseExitFamily(HumanData man, HumanData top, AreaName lHouse)
	{
			// True means the man must leave the leader's house. Only a living human who is not a
			// PvP enemy and lives in lHouse is checked. Family members of top stay, and an adult
			// stays if top is a parent or a parent's parent. Any other adult gets true, while
			// minors and a null top get false.
			if (null != man && man.IsLiving && !man.IsEnemyPvP && man.HomeArea.IsEqual(lHouse)) {
				if (null != top) {
					if (top.FamilyId == man.FamilyId) {
						// 家族同士ならどんなに反発していても残る
						return false;
					} else {
						if (man.IsAdult) {
							// 主人公親なら残る
							List<uint> parents = man.Profile.Parents;
							if (null != parents && 0 < parents.Count) {
								foreach(uint who in parents) {
									if(who != 0) {
										if(who == top.ManId) {
											return false;
										} else {
											ProfileData pd = WorldData.FindProfile(who);
											if(null != pd) {
												List<uint> parents2 = pd.Parents;
												if(null != parents2 && 0 < parents2.Count) {
													if(0 <= parents2.FindIndex(delegate(uint g) { return g == top.ManId; })) {
														return false;
													}
												}
											}
										}
									}
								}
							}
							return true;
						}
					}
				}
			}
		return false;
	}
	#endregion

	#region 傭兵団割り振り済み人物確認処理
	/// <summary>傭兵団割り振りの所属前確認</summary>
	/// <param name="needF">傭兵団加入に必要とされるフリー住宅の数</param>
	public bool TestDudaStriker(HumanData man, int needF)
	{
		// Rejects the king, priests, shrine maidens and the striker leader or successors. A
		// striker is also rejected if her husband holds one of those striker posts, or if she has
		// a husband and too few free houses remain.
		if (man.IsLiving && man.IsAdult) {
			if (man.IsKing || WorldData.Companys.Temples.IsPriest(man.ManId) || WorldData.Companys.Temples.IsMiko(man.ManId) ||
				WorldData.Companys.Strikers.IsLeader(man) || WorldData.Companys.Strikers.IsSuccessor(man) || WorldData.Companys.Strikers.IsNextSuccessor(man)) {
				// 王様、神官または巫女、傭兵団長とその代理人は落選
				return false;
			} else {
				if (man.IsStriker) {
					HumanData hub = man.GetHusband;
					if (hub != null) {
						// 夫が傭兵団長とその代理人なら落選
						if (WorldData.Companys.Strikers.IsLeader(hub) || WorldData.Companys.Strikers.IsSuccessor(hub) || WorldData.Companys.Strikers.IsNextSuccessor(hub)) {
							return false;
						}
						// 傭兵団は旦那がいたらフリー住宅余り必要
						if (0 < needF &&  WorldData.CountFreeHouseNormal < needF) {
							return false;
						}
					}
				}
				return true;
			}
		} else {
			return false;
		}
	}
	#endregion

	#region IO
	public void SaveToStream()
	{
		// The order here must match the loading constructor exactly, because each part reads its
		// own data from the shared stream in turn.
		Leaders.SaveToStream();
		Knights.SaveToStream();
		Gunners.SaveToStream();
		Strikers.SaveToStream();
		Temples.SaveToStream();
		Farmers.SaveToStream();
		Traveler.SaveToStream();
		School.SaveToStream();
		DDCup.Save();
		FishCompe.Save();
		Matches.SaveToStream();
		Rivals.SaveToStream();
	}

	/// <summary>マニュアルデシリアライズ</summary>
	public static CompanyData LoadFromStream()
	{
		return new CompanyData(true);
	}
	#endregion

	#region　構築
	/// <summary>騎士団データ既定のコンストラクタ</summary>
	public CompanyData()
	{
		// A new object counts as edited, and its lookup is built immediately from the current
		// world animals.
		changed = true;
		// 順位表
		Leaders = new CompanyLeaders();
		// 騎士団団員
		Knights = new CompanyKnight();
		// 銃士団団員
		Gunners = new CompanyGunner();
		// 傭兵団
		Strikers = new CompanyStriker();
		// 女子団員
		Temples = new CompanyTemple();
		// 農家団員
		Farmers = new CompanyFarmer();
		// シームレス・ワールド
		Traveler = new CompanyTraveler();
		// なつやすみ会場
		School = new CompanySchool();
		// ドラゴンドロップ杯
		DDCup = new DragonDropCup();
		// タイプ杯
		FishCompe = new FishingCompetition();
		// 対抗戦データ
		Rivals = new RivalData();
		// 試合勝敗データ
		Matches = new MatchData();

		CleanupListHuman();
	}

	protected CompanyData(bool load)
	{
		// Reads the parts in the order SaveToStream wrote them. The lookup and head-count table
		// are left unbuilt, and the object starts unedited.
		Leaders = CompanyLeaders.LoadFromStream();

		Knights = CompanyKnight.LoadFromStream();

		Gunners = CompanyGunner.LoadFromStream();

		Strikers = CompanyStriker.LoadFromStream();

		Temples = CompanyTemple.LoadFromStream();
		
		Farmers = CompanyFarmer.LoadFromStream();

		Traveler = CompanyTraveler.LoadFromStream();

		School = CompanySchool.LoadFromStream();

		DDCup = DragonDropCup.Load();

		FishCompe = FishingCompetition.Load();

		// Matches are read before Rivals, matching the order SaveToStream writes them.
		Matches = MatchData.LoadFromStream();

		Rivals = RivalData.LoadFromStream();

		changed = false;
	}
	#endregion
}
