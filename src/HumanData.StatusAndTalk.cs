/*
 * Derives a human's status label strings (marriage, funeral and mourning, happiness, smell,
 * hunger) from their own flags and the shared world state in WorldData.SaveData, and picks daily
 * behaviour such as fight-day checks, rescue-time actions and which relative or lover to walk over
 * and talk to. The talkTo* helpers each build a percentage from relationship and personality
 * traits, roll against it with UnityUtility.Random, and call StartTalkMove on success, returning
 * true so the caller can stop trying. Mourning is held in leftMotyuDays, which decMotyuCount
 * lowers by one and raises again when TomorrowDead is close to this person. Further helpers cap
 * friend lists, move people out of leaders' houses, demote a king and power up an NPC's weapon.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Ionic.Zlib;


public partial class HumanData : AnimalData
{
	//------------------------------------
	// 近日出産が予定されているか確認する
	//------------------------------------
	public bool TestNearBorn {
		// For a male the pregnancy check runs on GetHusband's result instead of on this person. A
		// null result ends in false.
		get {
			HumanData human = this;
			if (IsMale) {
				// 男性の時は夫を調べる
				human = this.GetHusband;
			}
			// do/while(false) is only a breakable block, so every break drops straight to the
			// final false.
			do {
				// 妊娠していなければ終わり
				if (human == null || !human.IsPregnancy) break;

				// 子供リストを調べる
				List<uint> child = human.Familys.GetChildrenID;
				// 子供はいない
				if (child == null || child.Count == 0) break;

				// 調査
				foreach (uint id in child) {
					// いない人は除外
					AnimalData animal = WorldData.FindAnimal(id);
					if (animal == null) continue;

					// いない人は除外
					HumanData data = animal.GetHuman;
					if (data == null) continue;

					// 胎児じゃない
					if (data.IsFetus == false) continue;

					// 1日〜5日前
					int day = GameDate.DiffDay(WorldData.SaveData.Today, data.BirthDay);
					// Only fetuses 1 to 5 days out by DiffDay count. A result of 3 returns true,
					// while 0 (due today) and 6 do not.
					if (0 < day && day <= 5) {
						return true;
					}
				}
			} while (false);
			return false;
		}
	}

	//------------------------------------
	// 結婚状態
	//------------------------------------
	public string StrStatusMarriage {
		// Returns null when no label applies. A married male can only show the new-marriage label.
		// A married female is checked in priority order: birth today, birth near, reported
		// pregnancy, new marriage. Only an unmarried adult can show the engaged label.
		get {
			string label_work = null;
			if (IsMarriaged) {
				// ステータス付きの結婚
				if (IsMale) {
					// 結婚直後
					if (IsNewMarriage) {
						label_work = SystemText.NewMarryLabel.GetText();
					}
				} else {
					// 出産した日
					if (IsHaveBaby) {
						label_work = SystemText.TodayHaveBaby.GetText();
					}
					// 出産が近い
					else if (TestNearBorn) {
						label_work = SystemText.NearHaveBaby.GetText();
					}
					else {
						// 妊娠確定
						HumanData husband = this.GetHusband;
						if (husband != null) {
							if (IsPregnancy) {
								// The pregnancy label needs a report in either direction between
								// the spouses. Until then a pregnant newlywed still shows only the
								// new-marriage label, and an older marriage shows nothing.
								if (IsAlreadyReportPregnancy(husband, true)
								 || husband.IsAlreadyReportPregnancy(this, true)) {
									label_work = SystemText.PregnancyLabel.GetText();
								}
								else if (IsNewMarriage) {
									label_work = SystemText.NewMarryLabel.GetText();
								}
							}
							else if (IsNewMarriage) {
								label_work = SystemText.NewMarryLabel.GetText();
							}
						}
					}
				}
			}
			else if (IsAdult && IsEngaged) {
				// 婚約中
				label_work = SystemText.EngagedLabel.GetText();
			}
			return label_work;
		}
	}

	//---------------------
	// 葬式の判定
	//---------------------
	private bool testNearFamily(HumanData man)
	{
		// 同じ家
		if (HomeArea == man.HomeArea) return true;

		// 同じ家に住んでいる関係
		BloodData.Relation link = BloodData.GetRelation(Profile, man.Profile);
		// Any relation not listed, such as in-laws, returns false, unless the same home area
		// already matched above.
		switch (link) {
		case BloodData.Relation.Husband:			// 同居人
		case BloodData.Relation.Wife:
		case BloodData.Relation.Child:
		case BloodData.Relation.ElderAunt: case BloodData.Relation.LittleAunt:
		case BloodData.Relation.ElderUncle: case BloodData.Relation.LittleUncle:
		case BloodData.Relation.Nephew:
		case BloodData.Relation.Niece:
		case BloodData.Relation.Mother:
		case BloodData.Relation.Father:
		case BloodData.Relation.GrandDaughter: case BloodData.Relation.GrandSon:
		case BloodData.Relation.GrandFather:
		case BloodData.Relation.GrandMother:
		case BloodData.Relation.Fiance:				// 友好的な関係
		case BloodData.Relation.Lover:
		case BloodData.Relation.BestFriend:
			return true;
		}
		return false;
	}

	private bool isTodayFuneral {
		get {
			// Both TodayDead and its Data may be null, and each null means no funeral today.
			if (WorldData.SaveData.TodayDead != null) {
				HumanData dead = WorldData.SaveData.TodayDead.Data;
				if (dead != null && testNearFamily(dead)) return true;
			}
			return false;
		}
	}

	private bool isTomorrowFuneral {
		get {
			// Mirrors isTodayFuneral, but uses the person who died for tomorrow's funeral.
			if (WorldData.SaveData.TomorrowDead != null) {
				HumanData dead = WorldData.SaveData.TomorrowDead.Data;
				if (dead != null && testNearFamily(dead)) return true;
			}
			return false;
		}
	}

	// 喪中フラグ
	private bool isMotyu { get { return (leftMotyuDays > 0) ? true : false; } }
	// 喪中日を日付毎に減らす
	private void decMotyuCount() {
		// 葬式の次の日以降に減らす
		if (leftMotyuDays > 0) {
			// The decrement comes before the new value is set, so a freshly set count is not
			// reduced until the next call. Example: 2 days left and a grandparent in TomorrowDead
			// gives 1, then 5.
			--leftMotyuDays;
		}
		// 本日葬式
		if (WorldData.SaveData.TomorrowDead != null) {
			HumanData dead = WorldData.SaveData.TomorrowDead.Data;
			if (dead != null) {
				// 喪中日を求める
				int set_index = 0;
				// Sharing the dead person's home area gives the full LimitDay whatever the blood
				// relation is.
				if (HomeArea == dead.HomeArea) {
					// 同居人
					set_index = GameDate.LimitDay;
				}
				else {
					// 家族関係なら
					BloodData.Relation r = BloodData.GetRelation(Profile, dead.Profile);
					// Close family gets LimitDay. Grandparents, grandchildren, in-laws, fiance,
					// lover and best friend get 5. Unlisted relations leave set_index at 0, so
					// nothing changes.
					switch (r) {
					case BloodData.Relation.Husband:	// 夫
						set_index = GameDate.LimitDay;
						break;
					case BloodData.Relation.Wife:
					case BloodData.Relation.Child:
					case BloodData.Relation.ElderAunt: case BloodData.Relation.LittleAunt:
					case BloodData.Relation.ElderUncle: case BloodData.Relation.LittleUncle:
					case BloodData.Relation.Nephew:
					case BloodData.Relation.Niece:
					case BloodData.Relation.Mother:
					case BloodData.Relation.Father:
						set_index = GameDate.LimitDay;
						break;
					case BloodData.Relation.GrandDaughter: case BloodData.Relation.GrandSon:
					case BloodData.Relation.GrandFather:
					case BloodData.Relation.GrandMother:	// 祖父母孫
						set_index = 5;
						break;
					case BloodData.Relation.BigSisterInLaw:				// 年の近い家族
					case BloodData.Relation.BigBrotherInLaw:
					case BloodData.Relation.LittleSisterInLaw:
					case BloodData.Relation.LittleBrotherInLaw:
					case BloodData.Relation.AuntInLaw:
					case BloodData.Relation.UncleInLaw:
					case BloodData.Relation.NieceInLaw:
					case BloodData.Relation.NephewInLaw:
					case BloodData.Relation.MotherInLaw:				// 義理
					case BloodData.Relation.FatherInLaw:
					case BloodData.Relation.DaughterInLaw:
					case BloodData.Relation.SonInLaw:
						set_index = 5;
						break;

					// 長く落ち込むイベント
					case BloodData.Relation.Fiance:		// 親密な野郎
					case BloodData.Relation.Lover:
					case BloodData.Relation.BestFriend:
						set_index = 5;
						break;
					}
				}
				// 日数制限
				if (set_index > 0 && leftMotyuDays < set_index) {
					// Mourning is only ever lengthened. With 7 days left and a set_index of 5, the
					// 7 is kept and Happy is left untouched. Otherwise the save is marked changed
					// and Happy drops to -127.
					leftMotyuDays = (byte)set_index;
					changeFlag = true;

					// 気持ちも落ち込む
					Happy = -127;
				}
			}
		}
	}


	// 葬式一日目
	public string StrStatusFuneral {
		// Priority is dead, critical, funeral today, funeral tomorrow (shown only at night), then
		// mourning. Returns null when none apply.
		get {
			if (IsLiving == false)	{
				return SystemText.DeadLabel.GetText();
			}
			else if (IsCriticalCondition) {
				// 重態
				return SystemText.CriticalConditionLabel.GetText();
			}
			else if (isTodayFuneral) {
				// 葬式
				return SystemText.FuneralTodayLabel.GetText();
			}
			else if (isTomorrowFuneral &&  WorldData.SaveData.Today.IsNight) {
				// 葬式の夜
				return SystemText.FuneralTomorrowLabel.GetText();
			}
			else if (isMotyu) {
				return SystemText.MotyuLabel.GetText();
			}
			else {
				return null;
			}
		}
	}


	// 幸せ状態
	public string StrStatusHappy {
		get {
			// The IsUnHappy and IsHappy flags win over the raw Happy thresholds of ±96. Happy 96
			// gives the happy label, 95 gives null, and the -127 set by mourning reaches the
			// unhappy branch when IsUnHappy is false.
			if (IsUnHappy)	{
				return SystemText.VeryUnhappyLabel.GetText();
			}
			else if (IsHappy) {
				return SystemText.VeryHappyLabel.GetText();
			}
			else if (Happy <= -96) {
				return SystemText.UnhappyLabel.GetText();
			}
			else if (96 <= Happy) {
				return SystemText.HappyLabel.GetText();
			}
			else {
				return null;
			}
		}
	}


	//--------------------------------------
	// におい
	//--------------------------------------
	public string StrStatusSmell {
		get {
			// Smell values other than Hell, Bad and Good give null.
			switch (MySmell) {
			case Smell.Hell:
				return SystemText.HellSmellLabel.GetText();
			case Smell.Bad:
				return SystemText.BadSmellLabel.GetText();
			case Smell.Good:
				return SystemText.GoodSmellLabel.GetText();
			}
			return null;
		}
	}


	//------------------------------------
	// 空腹状態
	//------------------------------------
	public string StrStatusHungry {
		get {
			string label_work;
			// Hunger takes precedence over fully fed. Neither gives null.
			if (IsTalkHungry) {
				label_work = SystemText.HungryLabel.GetText();
			}
			else if (IsFullyFed) {
				label_work = SystemText.FullyFedLabel.GetText();
			}
			else {
				label_work = null;
			}
			return label_work;
		}
	}


	//--------------------------
	// 疲労状態
	//--------------------------
	public string StrStatusTired { get { return null; }}


	// 今日の決闘者
	public bool IsTodayFight {
		get {
			// In a DD Cup year, only the DDCup roster counts, plus the tournament winner on day
			// 20. In other years, a limit-category knight fight or a Strikers game counts.
			if (WorldData.SaveData.Today.IsDDCupYear) {
				// DDカップ
				if (WorldData.Companys.DDCup.IsTodayFighter(this)) return true;
				if(WorldData.SaveData.Today.ValueDay == 20) {
					HumanData t_winner = WorldData.Companys.DDCup.TournamentWinner;
					// Compared by ManId, not by reference.
					if (t_winner != null && t_winner.ManId == ManId)
					{
						return true;
					}
				}
			}
			else {
				// 通常ギルド戦
				if (WorldData.Companys.Knights.IsTodayFighter(this, CompanyKnight.Category.Limit)
				 || WorldData.Companys.Strikers.IsGameToday(this)) {
					return true;
				}
			}
			return false;
		}
	}


	// 明日の決闘者
	public bool IsTomorrowFight {
		get {
			if (WorldData.SaveData.Today.IsDDCupYear) {
				// DDカップ
				if (WorldData.Companys.DDCup.IsTomorrowFighter(this)) return true;
				// Day 19 marks the tournament winner as fighting tomorrow, matching the day 20
				// check in IsTodayFight.
				if(WorldData.SaveData.Today.ValueDay == 19)
				{
					HumanData t_winner = WorldData.Companys.DDCup.TournamentWinner;
					if (t_winner != null && t_winner.ManId == ManId)
					{
						return true;
					}
				}
			}
			else {
				// 通常ギルド戦
				if (WorldData.Companys.Knights.IsTomorrowFighter(this, CompanyKnight.Category.Limit)
				 || WorldData.Companys.Strikers.IsGameTommorow(this)) {
					return true;
				}
			}
			return false;
		}
	}


	// 救援凍結
	// true : 救援あり
	// false: 何もしない、または家に帰る
	public bool RescueFreeze() {
		// 救援の回数
		++countRescue;

		//---------------
		// 特別な時間
		//---------------
		if (IsCriticalCondition || IsHaveBaby || WorldData.SaveData.Today.IsNight) {
			// その日は特別な行動をしない
		}
		else if (IsAdult) {
			// Days 22, 23 and 9 do nothing special and fall through to the normal movement below.
			switch (WorldData.SaveData.Today.ValueDay) {
			case 22:	// 週末祭り
			case 23:	// 週末祭り
				break;
			case 4:		// 洋菓子
			case 24:	// 和菓子
				// countRescue is incremented before this test, so the sweets action is retried on
				// the first 7 calls only.
				if (countRescue < 8 && WorldData.SaveData.Today.IsAfternoon) {
					// 作る
					if (IsFarmer) {
						// A farmer alternates between FarmTable and Granary. With any other
						// current action the farmer falls through to normal movement.
						switch (actionData.Action) {
						case ActionData.ActionCode.FarmTable:
							StartGranary();
							return true;
						case ActionData.ActionCode.Granary:
							StartFarmTable(); 
							return true;
						default:
							break;
						}
					}
					// 買いに行く
					else {
						// A non-farmer heads to the farm table to buy.
						StartFarmTable();
						return true;
					}
				}
				break;
			case 7:		// 水たまり市場
				// A shop owner already at the fountain park returns true without starting any
				// action, which keeps them in place.
				if (IsShopOwnerEnable) {
					// 水たまりに居れば居る
					if (NowArea.IsEqual(AreaName.area_fountainpark)) return true;

					// 水たまり売店がまだ残している場合は店に戻る
					ItemData item = SelectOwnerSaleBazaar();
					// The stall is only reopened while SelectOwnerSaleBazaar still finds an item
					// to sell.
					if (item.IsExist) {
						if (StartShopOwnerSale()) return true;
					}
				}

				// Bazaar buying and fishing are retried on the first 3 calls only.
				if (countRescue < 4) {
					if (NowArea.IsEqual(AreaName.area_fountainpark)) {
						switch (actionData.Action) {
						case ActionData.ActionCode.BuyFoodBazaar:
							if (StartBuyFoodBazaar())  return true;
							break;
						case ActionData.ActionCode.BuyItemBazaar:
							if (StartBuyItemBazaar()) return true;
							break;
						}
					}

					// 釣り大会出場中は水辺で釣り続ける
					if (WorldData.SaveData.Today.IsFishingCompetition && IsPositive) {
						StartFishingMove();
						return true;
					}
				}
				break;
			case 9:		// 食堂の料理
				break;
			case 21:	// 果物の収穫
				// Fruit picking is retried on the first 5 calls. It needs a farmer standing in the
				// orchard while fruit is enabled.
				if (countRescue < 6 && IsFarmer && FruitData.IsEnable && NowArea.IsEqual(AreaData.OrchardArea)) {
					StartFruit();
					return true;
				}
				break;
			}
		}

		//---------------------
		// 普通の行動
		//---------------------
		if (AreaNameExt.IsEnable(GoalArea)) {
			// 目的地に到着しているなら家に戻る
			if (NowArea.IsEqual(GoalArea) == false) {
				// Moves one adjoining area toward GoalArea per call. When no valid step differs
				// from NowArea, it falls through to going home.
				AreaName adjoin = LinkAreaData.Adjoin(NowArea, GoalArea);
				if (adjoin.IsEnable() && NowArea.IsEqual(adjoin) == false) {
					// 移動先の方が近い。今居る地域の移動先を目的地にする
					ChangeCurrentArea(adjoin, true);
					return true;
				}
			}
		}

		// 家に帰る
		if (IsGoHome == false) {
			// Returns false only when no special action applied, no step toward the goal was taken
			// and the person is already going home.
			GoHome();
			return true;
		}

		return false;
	}


	//------------------------
	// ウィートイベント表示
	//------------------------
	public bool IsWheetEventFarmer {
		get {
			// Any of these conditions skips the day check and yields false. Otherwise it is true
			// only on afternoons of day 4 or 24, the same days RescueFreeze handles sweets.
			if (IsHaveBaby || IsCriticalCondition || IsDate || IsEvent || IsFarmer == false || TodayDate != null) {
			}
			else if (WorldData.SaveData.Today.IsAfternoon) {
				switch (WorldData.SaveData.Today.ValueDay) {
				case 4:		// 洋菓子
				case 24:	// 和菓子
					return true;
				}
			}
			return false;
		}
	}

	// デート中に移動できないと中止
	public void CannotMovedResetGoHome() {
		// Ends whichever date role is held, passing 0, before sending the person home.
		if (IsDateLeader) EndDateMarkLeader(0);
		else if (IsDateChaser) EndDateMarkChaser(0);
		GoHome();
	}


	//--------------------------------
	// 食べ物持っているか確認
	//--------------------------------
	public MasterItem ScanLunch(MasterItem.Flags opt) {
		ItemData item;

		// 手に持っている
		item = HandItem;
		// The held item is preferred. It must carry both the Lunch flag and opt.
		if (item.IsExist && item.TestFlag(MasterItem.Flags.Lunch) && item.TestFlag(opt)) {
			return item.Item;
		}

		// 食材扱いではない
		ItemData[] find = FindBagItems((f) => f.IsLunch && f.TestFlag(opt) && f.TestFlag(MasterItem.Flags.Ingredient) == false);
		if (find != null && find.Length > 0) {
			// 持っている
			return find[UnityUtility.RangeRandom(0, find.Length)].Item;
		}

		// 食材扱いでも良い
		find = FindBagItems((f) => f.IsLunch && f.TestFlag(opt));
		if (find != null && find.Length > 0) {
			// 持っている
			return find[UnityUtility.RangeRandom(0, find.Length)].Item;
		}
		return null;
	}


	//--------------------------------
	// 自宅への泊まりに招待できるか
	//--------------------------------
	public bool TestGuest(List<HumanData> list) {
		// This person must be eligible, and at least one other list entry (not the same ManId)
		// must be eligible too. That entry must also share the home area or be a husband, fiance,
		// lover or best friend. A single such entry is enough.
		if (IsEnemyPvP == false
			&& IsHide == false
			&& IsBaby == false
			&& IsHaveBaby == false
			&& IsCriticalCondition == false
			&& list.FindIndex((f) =>
				f != null
				&& f.IsEnemyPvP == false
				&& f.ManId != ManId
				&& f.IsHide == false
				&& f.IsBaby == false
				&& f.IsHaveBaby == false
				&& f.IsCriticalCondition == false
				&& (f.HomeArea.IsEqual(HomeArea) || IsHusband(f) || IsFiance(f) || IsLover(f) || IsBestFriend(f))
			) >= 0
		) {
			return true;
		}
		return false;
	}


	//--------------------------------
	// 決闘の観客に招待される
	//--------------------------------
	public bool IsFightGuest(bool dd, List<HumanData> fighter, List<AnimalData> judge)
	{
		// 生きている妊婦じゃなく危篤じゃないし、敵対してというか戦っていない
		if (IsLiving == false || IsHaveBaby || IsCriticalCondition || IsEnemyPvP || IsFetus || IsBaby) {
			// Dead, pregnant-today, critical, PvP enemy, fetus and baby are all excluded before
			// the lists are looked at.
			return false;
		}

		// 戦っていない
		if (fighter == null || fighter.Count == 0) {
			return false;
		}

		// 戦っている人じゃない
		if (fighter.FindIndex((f) => f != null && f.ManId == ManId) >= 0) {
			// Fighters and judges are matched by id, so they never count as spectators of their
			// own fight.
			return false;
		}

		// 審判じゃない
		if (judge.FindIndex((f) => f != null && f.AnimalId == AnimalId) >= 0) {
			return false;
		}

		// DD以外は優先度をあげる判定。一人でも親しいやつがいたら来る
		if (TestGuest(fighter)) return true;
		// TestGuest has already admitted close relations. DD fights additionally draw any Fighter
		// or Gunner, and anyone with a good friend among the fighters.
		if (dd) {
			// DDならそもそも戦闘キャラクタかどうか
			if (IsFighter || IsGunner) return true;

			// 戦わない人でも親しいかどうか
			if (fighter.FindIndex((f) => IsGoodFriend(f)) >= 0) return true;
		}

		// 誰も親しい関係にある人が戦っていないようだ
		return false;
	}


	//--------------------------------
	// だっこ
	//--------------------------------
	public void StartHugBabyAction(HumanData baby) {
		// The flag is cleared even when neither model is visible, so the hug is consumed once per
		// setting of the flag.
		if (IsHugBabyActionFlag) {
			IsHugBabyActionFlag = false;
			if (IsView && baby.IsView) {
				HumanObject.StartHugBabyAction(baby.HumanObject);
			}
		}
	}


	//---------------------------------
	// 達成
	//---------------------------------
	public bool CompleteAchievement(AchievementData.Kind what) {
		// Non-player humans never record achievements and always get false.
		return IsPlayer ? WorldData.Achievement.SetComplete(what) : false;
	}


	//----------------------------
	// 移動
	//----------------------------
	public bool StartAutoMove(AreaName area, bool isWarp) {
		// Only the player moves, and only when the target differs from the current area.
		if (IsPlayer && area.IsEqual(NowArea) == false) {
			if (isWarp == false) {
				AreaData.MapType maptype = AreaData.GetMapType(area);
				// Walking to the player's own farm starts vegetable work. Any other area uses a
				// free move.
				if (maptype == AreaData.MapType.MyFarm) {
					StartVegetable();
				}
				else {
					StartFreeMove(area);
				}

				// 新要素マップエリアなら、退出ポイントへ
				if (AreaData.IsFomosArea(NowArea)) GotoObject(WorldData.FindExitObject());
			}
			else {
				// Warping changes the area directly, with no walking and no exit-point step.
				ChangeCurrentArea(area, true);
			}
			return true;
		}
		return false;
	}

	public bool StartAutoMove(AreaName area)
	{
		// The warp choice comes from the saved WarpFlag setting.
		return StartAutoMove(area, GameSystem.Instance.SaveDataInfo.WarpFlag);
	}

	public bool StartAutoMove(AnimalData you) {
		// Returns false for non-players, or when StartTalkMove does not start.
		if (IsPlayer && StartTalkMove(you)) {
			// 新要素マップエリアなら、退出ポイントへ
			if (AreaData.IsFomosArea(NowArea)) GotoObject(WorldData.FindExitObject());
			return true;
		}
		return false;
	}



	//---------------------
	// 教会を確認
	//---------------------
	private AreaName getGayaArea() {
		// NPCだけ
		if (IsLiving && IsCriticalCondition == false && IsHaveBaby == false && IsPlayer == false) {
			// Students draw from gayaChild. Adult members of the People group draw from gayaAdult
			// unless fighting today. Everyone else keeps list null and gets unknown.
			ScheduleSystem.EventLabel[] list = null;
			if (IsStudent) {
				// 学生
				list = gayaChild;
			}
			else {
				// 若い人
				// 今日の決闘者は除外
				if (IsAdult && Company == Group.People && !IsTodayFight) {
					list = gayaAdult;
				}
			}
			// The parity of ManId must match the day. ManId 7 goes only on odd days, which splits
			// the NPCs roughly in half each day.
			if (list != null && (ManId % 2) == (long)(WorldData.SaveData.Today.ValueDay % 2)) {
				foreach (ScheduleSystem.EventLabel lebel in list) {
					ScheduleData schedule = GameSystem.Instance.ScheduleManager.TestTodayEvent(lebel);
					if (schedule != null) {
						AreaName area = schedule.GetArea;
						// The first scheduled event in list order whose area is valid and has
						// traffic under 30 is chosen.
						if (AreaNameExt.IsEnable(area) && WorldData.GetAreaTraffic(area) < 30) {
							// 人が30人以下ならOK
							return area;
						}
					}
				}
			}
		}

		// 行かない
		return AreaName.unknown;
	}


	//------------------------------------
	// 一番仲良しを調べる（PVP進行用）
	//------------------------------------
	public FriendRank LoveRank {
		get {
			// Any married person returns Husband regardless of sex.
			if (IsMarriaged) {
				return FriendRank.Husband;
			}
			if (ListFriends != null) {
				foreach (FriendInfo info in ListFriends) {
					if (info.IsExist && info.Data != null && info.Data.IsLiving) {
						// The first living friend in list order at Fiance rank or above is
						// returned, not necessarily the highest rank.
						if (info.Rank >= FriendRank.Fiance) {
							return info.Rank;
						}
					}
				}
			}
			return FriendRank.Unknown;
		}
	}


	//------------------------------
	// 日常セリフ応答
	//------------------------------
	public string WhatDoingAnswer(bool isActivityOnly) {
		// たまに家に帰る事を書く
		if (isActivityOnly == false && actionData.Action == ActionData.ActionCode.FreeRandom && TestHome(GoalArea)) {
			return " ";	// 空白だとスペーズで受け流されます
		}

		// 会話のアクション
		if (jsonDoing == null) jsonDoing = ResourceLoad.Json("TalkActivity" + LanguageSettings.ResourceFooter);
		if (jsonDoing != null && actionData.Action != ActionData.ActionCode.None) {
			// The key is the enum name of the current action.
			string act = actionData.Action.ToString();
			if (string.IsNullOrEmpty(act) == false && jsonDoing.ContainsKey(act)) {
				string kind = null;
				if (IsAdult) kind = "adult";
				else if (IsChild) kind = "child";
				if (string.IsNullOrEmpty(kind) == false) {
					Dictionary<string, object> data = (Dictionary<string, object>) jsonDoing[act];
					// Returns the line for this age group when present. Otherwise it falls through
					// to the silent replies.
					if (data.ContainsKey(kind)) return(string)data[kind];
				}
			}
		}

		// 無言
		if (IsAdult)	return SystemText.AdultReplyNone.GetText();
		if (IsChild)	return SystemText.ChildReplyNone.GetText();
		// Neither adult nor child, for example a baby, gets a literal ellipsis.
		return "...";
	}


	//-----------------------------
	// イベントからの帰還時に配置を変える
	//-----------------------------
	public void ChangePositionForEventEnd(WorldData.Tag tag) {
		if (nowPoint != null) {
			// One object carrying the tag is picked at random. When none exist, the position is
			// left unchanged.
			GameObject[] point_obj_list = GameObject.FindGameObjectsWithTag(WorldData.TagToString(tag));
			if (point_obj_list != null && point_obj_list.Length > 0) {
				GameObject obj = point_obj_list[UnityUtility.RangeRandom(0, point_obj_list.Length)];
				SetNowPoint(obj.transform.position, obj.transform.eulerAngles);
				// Marks the position as already placed, and moves the visible model at once when
				// shown.
				IsAlreadyPos = true;
				if (IsView) {
					ViewObject.transform.position = nowPoint.Point;
				}
			}
		}
	}


	//-----------------------
	// 両親に話しかける処理
	//-----------------------
	bool talkToParent(HumanData parent) {
		if (parent != null && parent.IsLiving && parent.HomeArea.IsEqual(HomeArea) && parent.IsDungeon == false) {
			GameDate today = WorldData.SaveData.Today;
			// A parent not yet home is not sought at night. A student also skips them on weekday
			// afternoons.
			if (parent.IsArrivedHome == false) {
				// 両親を起こさない
				if (today.IsNight) {
					return false;
				}
				// 学生は日中に起こさない
				else if (IsStudent && today.IsHoliday == false && today.IsAfternoon) {
					return false;
				}
			}

			int per = 0;
			// 会話が決めてない
			if (IsAlreadyTalk(parent) == false) {
				// 面識がない
				if (NowArea == parent.NowArea) {
					per = 40;
				}
				else {
					per = 10;
				}
				// 限定
				if (IsStudent) {
					// 学生は朝に話しかけることが多い
					if (today.IsHoliday == false && today.IsMorning) {
						per += 40;
					}
				}
				else {
					// 学生以外は積極的
					per += 10;
				}
			}
			else {
				// 面識はある・・・
				if (NowArea == parent.NowArea) {
					// 居る
					return false;
				}
			}
			if (IsPositive) per += 9;
			else if (IsPassive == false) per += 6;
			else per += 3;
			if (IsGentle) per += 9;
			else if (IsCruel == false) per += 6;
			else {
				per += 3;
			}

			// Succeeds when Random() % 100 falls below per, then only if StartTalkMove actually
			// starts.
			if (per > 0 && UnityUtility.Random() % 100 < per) {
				if (StartTalkMove(parent)) {
					return true;
				}
			}
		}
		return false;
	}
	bool talkToParents() {
		ProfileData work;
		// The mother is tried first. The father is only tried when the mother attempt fails.
		work = profData.Mother;
		if (work != null && talkToParent(work.LifeData)) {
			return true;
		}
		work = profData.Father;
		if (work != null && talkToParent(work.LifeData)) {
			return true;
		}
		return false;
	}
	// 兄弟に話しかける
	bool talkToBrother() {
		GameDate today = WorldData.SaveData.Today;
		// 冷たい性格は朝から話かけるのが無い
		if (IsCruel && today.IsMorning) {
			return false;
		}

		if (IsChild) {
			// 兄弟は基本子供だけ。移動しても、子供のまま
			List<uint> work = profData.Brothers;
			if (work != null && work.Count > 0) {
				// Walks the sibling list from its end. The first sibling who is living, visible,
				// shares the home, is not yet talked to and, at morning or night, is at home gets
				// the talk.
				for (int p1 = work.Count - 1; p1 >= 0; --p1) {
					HumanData data = WorldData.FindLifeHuman(work[p1]);
					if (data != null && data.IsFetus == false && data.IsHide == false && data.HomeArea.IsEqual(HomeArea)) {
						if (IsAlreadyTalk(data)) { continue; }
						if ((today.IsMorning || today.IsNight) && data.NowArea.IsEqual(HomeArea) == false) { continue; }
						if (StartTalkMove(data)) {
							return true;
						}
					}
				}
			}
		}
		return false;
	}
	// 恋人に話しかける
	bool talkToLover() {
		if (IsMarriaged) return false;

		GameDate today = WorldData.SaveData.Today;
		if (today == null || today.IsNight) {
			return false;
		}

		// A lover is preferred over a fiance. Only when neither exists is a new lover picked from
		// friends, with no chance roll.
		HumanData human = GetLover;
		if (human == null) human = GetFiance;
		if (human != null) {
			if (human.IsLiving && human.IsDungeon == false) {
				int per = 0;
				// 会話が決めてない
				if (IsAlreadyTalk(human) == false) {
					// In the morning only positive or gentle people start at 70. Others get 0,
					// which clears human.
					if (today.IsMorning) {
						// 限定
						if (IsPositive || IsGentle) per = 70;
					}
					else {
						per = 70;
					}
				}
				else {
					// 面識はある・・・
					if (NowArea != human.NowArea) {
						per = 20;
					}
					else {
						per = 0;
					}
				}
				// Example: not yet talked, afternoon, positive, gentle, prime gives 70+5+5-10=70.
				// A failed roll or a per of 0 or less clears human, so no talk happens.
				if (per > 0) {
					if (IsPositive) per += 5;
					else if (IsPassive) per -= 5;
					if (IsGentle) per += 5;
					else if (IsCruel) per -= 5;

					// 年相応
					if (IsPrime) per -= 10;
					else if (IsOld) per -= 20;
				}
				if (per <= 0 || UnityUtility.Random() % 100 >= per) {
					human = null;
				}
			}
		}
		else {
			human = NewLoverInFriends;
		}

		if (human != null) {
			// 会話が決めてない
			if (IsAlreadyTalk(human) == false) {
				// 恋人になる状態
				if (TestLoveNextStep(human, true)) {
					// 持っているものを捨てる
					RemoveHandItem(true);

					// 婚約
					if (IsOldLover(human) && human.IsOldLover(this)) {
						// 婚約指輪
						ItemData gift = FindBagItem(ItemType.Engage);
						if (gift.IsExist) {
							// 持っていた
							SetHandItem(gift, true);
						}
						else {
							if (isGifyDaily(human) == false) {
								if (ShopData.IsHavePresentMoney(this)) {
									// プレゼント購入
									ShopData.ChoiceRandomAndBuy(this, 5, 1);
									gift = HandItem;

									// なんか一定年齢以上が買えないときがあるので保険
									if (gift.IsExist == false && Age >= 15) {									
										gift = new ItemData(2141, 1);
										AddItem(gift);
										SetHandItem(gift, true);
									}
								}
							}
						}
					}
				}
				else {
					ItemData gift;
					// Without a next step, an adult gift that is not an engagement item is handed
					// over from the bag if one is found. Otherwise a present is bought.
					gift = FindBagItem((f) => f.IsAdult && f.IsGift && f.IsEngage == false);
					if (gift.IsExist) {
						// 大人のギフトアイテムを持っていたら渡す
						SetHandItem(gift, true);
					}
					else {
						if (Age >= 15 && isGifyDaily(human) == false) {
							if (ShopData.IsHavePresentMoney(this)) {
								// プレゼント購入
								ShopData.ChoiceRandomAndBuy(this, 5, 1);
							}
						}
					}
				}
				// The talk starts whether or not a gift was prepared. Someone already talked to
				// gets false.
				return StartTalkMove(human);
			}
		}

		return false;
	}


	// 夫に話しかける
	bool talkToHusband() {
		// 独身なら終わり
		if (IsSingle) return false;

		GameDate today = WorldData.SaveData.Today;
		HumanData husband = GetHusband;
		if (husband != null && husband.IsLiving) {
			// At night the husband must be home, and on weekday mornings and afternoons both must
			// be home.
			if (today.IsNight && husband.IsArrivedHome == false) return false;
			
			if (today.IsHoliday == false) {
				if (today.IsMorning || today.IsAfternoon) {
					if (IsArrivedHome == false || husband.IsArrivedHome == false) return false;
				}
			}
			

			int per = 0;
			// 会話が決めてない
			if (IsAlreadyTalk(husband) == false) {
				per = 70;
			}
			else if (NowArea == husband.NowArea) {
				// 居る
				return false;
			}

			// Example: not yet talked, positive and gentle gives 70+15+15=100, so every roll that
			// % 100 gives from 0 to 99 passes.
			if (IsPositive) per += 15;
			else if (IsPassive == false) per += 10;
			else per += 5;
			if (IsGentle) per += 15;
			else if (IsCruel == false) per += 10;
			else per += 5;

			if (per > 0 && UnityUtility.Random() % 100 < per) {
				return StartTalkMove(husband);
			}
		}
		return false;
	}

	// 子供に話しかける
	bool talkToChild() {
		if (IsMarriaged == false)	{
			return false;
		}

		GameDate today = WorldData.SaveData.Today;
		// 冷たい性格は朝から話かけるのが無い
		if (IsCruel && today.IsMorning) {
			return false;
		}

		List<uint> work = profData.Children;
		if (work != null && work.Count > 0) {
			// Children are walked from the end of the list. The first child who passes the roll
			// and starts a talk ends the search.
			for (int p1 = work.Count - 1; p1 >= 0; --p1) {
				HumanData data = WorldData.FindLifeHuman(work[p1]);
				if (data != null && data.IsFetus == false && data.IsHide == false && data.HomeArea.IsEqual(HomeArea)) {
					int per = 0;
					// 会話が決めてない
					if (IsAlreadyTalk(data)) {
						if (NowArea == data.NowArea) {
							// 居る
							if (data.IsBaby) per =  IsFemale ? 30 : 15;
						}
						else {
							if (data.IsBaby) per =  IsFemale ? 10 : 5;
						}
					}
					else {
						if (data.IsBaby) {
							per = 90;
						}
						else if (data.IsChild) {
							per = 70;
						}
						else {
							per = 50;
						}

						// Example: an untalked child at 70 drops to 35 at midnight.
						if (today.IsMidNight) {
							per /= 2;
						}

						// A sleeping non-baby at home drops to 5. A child who is away and in a
						// different area drops to 0.
						if (data.IsArrivedHome) {
							// スリープ中は行かない
							if (data.IsBaby == false) {
								// 幼児は寝てても話しかける
								if (data.IsSleeping) per = 5;
							}
						}
						else if (data.NowArea.IsEqual(NowArea) == false) {
							per = 0;
						}
					}
					if (per > 0 && UnityUtility.Random() % 100 < per) {
						if (data.IsBaby) {
							// 幼児ならミルクを持って行く
							if (data.IsHungry) {
								// Ensures the milk item is in the bag before it is held for a
								// hungry baby.
								if (IsHaveItem(4300) == false) AddItem(4300, 1, false);
								SetHandItem(4300, true);
							}
						}
						else if (data.IsChild) {
							if (today.IsBeforeStar || today.IsStarDay) {
								// 3日前か、当日はビンビンフェイスを配る
								if (data.isHaveStarFace == false) {
									ItemData custom = haveStarFace;
									if (custom.IsExist == false) {
										// 持たせる
										custom = new ItemData(starFaces[UnityUtility.RangeRandom(1, starFaces.Length)], 1);
										AddItem(custom);
									}
									SetHandItem(custom, true);
								}
							}
						}

						if (StartTalkMove(data)) {
							return true;
						}
					}
				}
			}
		}
		return false;
	}


	// 町長を変えるか
	bool changeLeadersHouse(HumanData leader, AreaName home) {
		// 新規住民には関係ない
		if (IsEnemyPvP == false && AreaNameExt.IsEnable(home) && leader != null && leader.ManId != ManId && WorldData.CountFreeHouseNormal > 3 && AreaNameExt.IsEqual(HomeArea, home)) {
			HumanData husband = GetHusband;
			if (husband != null && leader.ManId == husband.ManId) {
				return true;
			}
			List<uint> family = profData.Parents;
			if (family != null && family.Count > 0) {
				if (family.FindIndex((p) => p == leader.ManId) >= 0) return true;

				// 兄弟 AllBrothers
				List<uint> brothers = profData.AllBrothers;
				if (brothers != null && brothers.Count > 0) {
					// 兄弟
					if (brothers.FindIndex((b) => b == leader.ManId) >= 0) return true;
				}
			}
			// 子供
			List<uint> children = profData.Children;
			if (children != null && children.Count > 0 && children.FindIndex((c) => c == leader.ManId) >= 0) return true;

			// 空き家を探す
			AreaName room = WorldData.FreeHouse;
			if (AreaNameExt.IsEnable(room)) {
				//家を引っ越しさせる
				ChangeNewHouse(room, false, false);
				// Returns false only after moving into a free house. Every other path, including
				// being the leader's family or finding no free house, returns true.
				return false;
			}
		}
		return true;
	}
	public void ChangeLeadersHouseByGoHome() {
		// デートキャラとdungeon以外
		if (IsDate == false && IsDungeon == false && IsPlayer == false) {
			// 家を変える処理
			changeLeadersHouse(WorldData.Companys.Knights.Leader, AreaData.KnightLeaderHomes);
			// Return values are ignored. Knights and gunners are each checked in turn.
			changeLeadersHouse(WorldData.Companys.Gunners.Leader, AreaData.GunnerLeaderHomes);
		}
	}


	//------------------------------------
	// フレンド許容オーバー
	//------------------------------------
	bool isOverLimitFriends(int limit, FriendRank border) {
		if (ListFriends != null) {
			foreach (FriendInfo info in ListFriends) {
				if (info.IsExist && info.Data != null && info.Data.IsHuman && info.Rank > border) {
					// Counts friends strictly above border. With limit 8 the ninth qualifying
					// friend drives limit to -1 and returns true, so it is true once more than
					// limit qualify.
					if ((--limit) < 0) return true;
				}
			}
		}
		return false;
	}
	/// <summary>
	/// The three limits step down by one as the rank border rises, from limitFriendCount-2 through
	/// -3 to -4.
	/// </summary>
	public bool IsOverLimitFriends	{ get { return isOverLimitFriends(limitFriendCount - 2, FriendRank.Acquaintance); }}		// 知人以上(知人除く)
	public bool IsOverLimitGoodFriends	{ get { return isOverLimitFriends(limitFriendCount - 3, FriendRank.Friends); }}			// 友人以上(友人除く)
	public bool IsOverLimitBestFriends	{ get { return isOverLimitFriends(limitFriendCount - 4, FriendRank.GoodFriend); }}		// 惹かれ合うを除外
	// 魅力判断。指定値から自分と同等以上がいなければfalse
	bool testChangeFriendByCharm(HumanData you, FriendRank low) {
		if (you != null && ListFriends != null) {
			for (int ri = ListFriends.Length - 1; ri >= 0; ri--) {
				FriendInfo info = ListFriends[ri];
				// Scanning from the end, only the first match is compared: a human friend ranked
				// above low but below Fiance. It returns true when you have more charm, as
				// CalcCharmYou computes it, than that friend.
				if (info.IsExist && info.Data != null && info.Data.IsHuman && info.Rank > low && info.Rank < FriendRank.Fiance) {
					int power = CalcCharmYou(info.Data.GetHuman);
					int my = CalcCharmYou(you);
					return power < my ? true : false;
				}
			}
		}
		return false;
	}
	public bool TestChangeFriendByCharm(HumanData you)		{ return testChangeFriendByCharm(you, FriendRank.Acquaintance); }
	public bool TestChangeGoodFriendByCharm(HumanData you)	{ return testChangeFriendByCharm(you, FriendRank.Friends); }
	public bool TestChangeBestFriendByCharm(HumanData you)	{ return testChangeFriendByCharm(you, FriendRank.GoodFriend); }


	//-----------------------------------
	// 王様がいない時間を元に戻す
	//-----------------------------------
	public void DemoteFromKing() {
		changeFlag = true;
		// Resets the title and group before any move, so the demotion stands even when no free
		// house exists.
		jobTitle = new JobTitle(global::JobTitle.Index.People);
		Company = Group.People;
		if (HomeArea.IsEqual(AreaData.KingHomes)) {
			AreaName change = WorldData.FreeHouse;
			if (change.IsEnable()) {
				// Only someone living in the king's home moves, taking the family to a free house
				// and reloading the visible model.
				Familys.ChangeHome(change);
				if (IsView) {
					ViewObject.ReloadModel();
				}
				setDisableSimleSavePC();
			}
		}
	}

	//-----------------------------------------
	// 敵対した時にネパワ武器を強化する
	//-----------------------------------------
	// 今の武器と強化アイテムを悪魔的に調べて、全部消費して強化を試みるだけ
	public bool PowerupWeaponNPC() {
		if (IsPlayer == false && equipWeapon.IsExist && equipWeapon.IsLevelMax == false) {
			int pay = 0;
			int exp = 0;
			// 強化アイテムを持っているか
			ItemData[] powerup = FindBagItems((f) => f.Type == ItemType.Powerup);
			if (powerup == null || powerup.Length == 0) {
				// 魔族の粉
				powerup = new ItemData[1] { new ItemData(3102, 1) };
			}
			foreach (ItemData item in powerup) {
				// Example: two power-ups with EffectValue 10 and 15 give 25 experience. Only
				// Cost-type points add to the money paid.
				exp += (int)item.EffectValue;
				if (item.PointType == ItemPointType.Cost) {
					pay += item.Point;
				}
				AddItem(item.Id, -item.Count);
			}
			AddMoney(-pay);
			equipWeapon.AddExp(exp);

			// Returns true whenever the preconditions held, even when the experience added is 0.
			return true;
		}
		return false;
	}
}
