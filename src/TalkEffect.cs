/*
 * Runs numbered conversation effects. Execute looks up a code in the delegate table that the
 * static constructor fills, where each array position is the code, and calls the matching handler
 * with speaker, listener and an option value whose meaning differs per handler. Handlers change
 * friendships, items, money, dates, quests, dungeon plans and pregnancies directly. Item-moving
 * handlers set the shared saveFlag, so that Execute saves the player once the handler returns.
 * Other handlers only record a pending scheduled event through makeEvent; it stays in the static
 * eventLabel and owner fields until StartEvent turns it into a panel event or a silent schedule
 * message and clears it. TestInfertility, TestLastChild, OpenProposePanel and GetDungeonList are
 * also used directly as public checks and helpers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 会話用エフェクト
/// </summary>
public static class TalkEffect
{
	/// <summary>
	/// 会話エフェクトの内部で使用する関数ポインタ型
	/// </summary>
	private delegate void funcDelegate(AnimalData speaker, AnimalData listener, int option);
	
	/// <summary>
	/// 会話エフェクト実行テーブル
	/// </summary>
	private static funcDelegate[] funcTables = null;

	/// <summary>
	/// ダンジョンを提案するときの判定グループ
	/// </summary>
	private enum dungeonGroup
	{
		/// <summary>
		/// GetDungeonList looks up these member names with ToString(), so they are also keys in the
		/// DungeonList JSON, and renaming one breaks that match. The declared order is the default
		/// priority that makeGroupList starts from.
		/// </summary>
		none,
		knight_major,
		striker_major,
		gunner_major,
		warrior_major,
		citizen,
		child,
		traveler,
	}

	/// <summary>
	/// ダンジョン表
	/// </summary>
	private static Dictionary<string, object> jsonDungeonList = null;

	/// <summary>
	/// 高額
	/// </summary>
	public const float GiftHighPrice = 1.30f;

	/// <summary>
	/// 通常
	/// </summary>
	public const float GiftNormalPrice = 1.00f;

	/// <summary>
	/// 安い
	/// </summary>
	public const float GiftLowPrice = 0.70f;

	//--------------------------------------------------------------------------------------------
	// 会話エフェクト：共通
	//--------------------------------------------------------------------------------------------

	/// <summary>
	/// なにもしない
	/// </summary>
	private static void exeNone(AnimalData speaker, AnimalData listener, int option)
	{
	}

	/// <summary>
	/// 次の日のデートを予約
	/// </summary>
	private static void exeReservedDate(AnimalData speaker, AnimalData listener, int option)
	{
		// Books tomorrow's date only when neither side already has one, so an existing booking is
		// never overwritten. Both get mirrored CoupleDate records pointing at each other, with the
		// same afternoon hour and the same area drawn at random from the rendezvous list.
		HumanData man	= speaker.GetHuman;
		HumanData wife	= listener.GetHuman;
		if ((man != null) && (wife != null)) {
			if ((man.TomorrowDate == null) && (wife.TomorrowDate == null)) {
				GameDate.Hour ghSet		= GameDate.Hour.Afternoon;
				List<AreaName> places	= AreaData.RendezvousAreas;
				AreaName anSet			= places[UnityUtility.RangeRandom(0, places.Count)];
				man.TomorrowDate		= new HumanData.CoupleDate(wife, ghSet, anSet);
				wife.TomorrowDate		= new HumanData.CoupleDate(man,  ghSet, anSet);
			}
		}
	}

	/// <summary>
	/// デート開始
	/// </summary>
	private static void exeStartDate(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData man	= speaker.GetHuman;
		HumanData wife	= listener.GetHuman;
		if ((man != null) && (wife != null)) {
			if (option <= 0) {		// OKのときオプションが0で、それ以外はキャンセルで1
				// On the accept path both sides must already hold today's date. Each must also be
				// the other's active couple; otherwise the handler returns before any date marks
				// are set.
				if ((man.TodayDate == null) || (wife.TodayDate == null)) {
					return;
				}
				// すでにお互いが二人で予約しているか？
				HumanData couple = man.GetActiveCouple;
				if (couple == null || couple.ManId != wife.ManId) {
					return;
				}
				couple = wife.GetActiveCouple;
				if (couple == null || couple.ManId != man.ManId) {
					return;
				}

				// Only dates involving the player count toward the Date achievement.
				if (speaker.IsPlayer || listener.IsPlayer)
					WorldData.Achievement.UpdateCount(AchievementData.Condition.Date, 1);
			}
			else {
				// お互いが未定か
				if ((man.TodayDate != null) || (wife.TodayDate != null)) {
					return;
				}
				// On the spontaneous path (option above zero), a date is created only when neither
				// side has one today. It uses the current hour and the man's present area, so the
				// pair starts from where they talked.
				GameDate.Hour ghSet	= WorldData.SaveData.Today.ValueHour;
				AreaName anSet		= man.NowArea;
				man.TodayDate		= new HumanData.CoupleDate(wife, ghSet, anSet);
				wife.TodayDate		= new HumanData.CoupleDate(man,  ghSet, anSet);
			}

			// Both paths end here: the wife gets the leader mark and the man the chaser mark, and
			// option is passed on to GoDateSpot. exeCancelDateReserve checks these marks to refuse
			// cancelling a date already under way.
			wife.BeginDateMarkLeader();
			man.BeginDateMarkChaser();
			wife.GoDateSpot(man, option);
		}
	}

	/// <summary>
	/// デート終了（共通）
	/// </summary>
	private static void exitDate(HumanData hdSpk, HumanData hdLsn)
	{
		// Every date-ending handler funnels through this one call, so the pair is released from
		// the date in one place.
		TalkData.ExitDate(hdSpk, hdLsn, true);
	}

	/// <summary>
	/// デート終了
	/// </summary>
	private static void exeExitDate(AnimalData speaker, AnimalData listener, int option)
	{
		exitDate(speaker.GetHuman, listener.GetHuman);
	}

	/// <summary>
	/// 主人が男神官になった
	/// </summary>
	private static void exeNewPriestMaster(AnimalData speaker, AnimalData listener, int option)
	{
		// makeEvent only records the event, and it fires later when StartEvent is called. The date
		// ends now, while the event itself waits for StartEvent.
		makeEvent(ScheduleSystem.EventLabel.NewPriestMaster, speaker, listener);
		exitDate(speaker.GetHuman, listener.GetHuman);
	}

	/// <summary>
	/// 主人が女神官になった
	/// </summary>
	private static void exeNewMikoMaster(AnimalData speaker, AnimalData listener, int option)
	{
		makeEvent(ScheduleSystem.EventLabel.NewMikoMaster, speaker, listener);
		exitDate(speaker.GetHuman, listener.GetHuman);
	}

	/// <summary>
	/// 奴隷が男神官になった
	/// </summary>
	private static void exeNewPriestSlave(AnimalData speaker, AnimalData listener, int option)
	{
		makeEvent(ScheduleSystem.EventLabel.NewPriestSlave, speaker, listener);
		exitDate(speaker.GetHuman, listener.GetHuman);
	}

	/// <summary>
	/// 奴隷が女神官になった
	/// </summary>
	private static void exeNewMikoSlave(AnimalData speaker, AnimalData listener, int option)
	{
		makeEvent(ScheduleSystem.EventLabel.NewMikoSlave, speaker, listener);
		exitDate(speaker.GetHuman, listener.GetHuman);
	}

	/// <summary>
	/// ９９以上の真実の愛に試練を経て成功
	/// </summary>
	private static void exeNewLover(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData man	= speaker.GetHuman;
		HumanData wife	= listener.GetHuman;
		if ((man != null) && (wife != null)) {
			// Adds 100 impression of the man toward the wife before making her his lover. Only the
			// man's side gets the bonus; Execute then adds its usual 1 point each way.
			man.AddImpression(wife, 100);
			man.SetLover(wife);
		}
	}

	/// <summary>
	/// ９９以上の手をつなぐ夫婦から手を繋ぐ恋人にステップアップ
	/// </summary>
	private static void exeStepupLove2(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData man	= speaker.GetHuman;
		HumanData wife	= listener.GetHuman;
		if ((man != null) && (wife != null)) {
			// The three step-up handlers differ only in the target rank handed to StepupLove:
			// HandLover, KissLover or OldLover.
			man.StepupLove(wife, FriendRank.HandLover);
		}
	}

	/// <summary>
	/// ９９以上の手をつなぐ夫婦からキスをする恋人にステップアップ
	/// </summary>
	private static void exeStepupLove3(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData man	= speaker.GetHuman;
		HumanData wife	= listener.GetHuman;
		if ((man != null) && (wife != null)) {
			man.StepupLove(wife, FriendRank.KissLover);
		}
	}

	/// <summary>
	/// ９９以上の手をつなぐ夫婦から永遠の愛ある恋人にステップアップ
	/// </summary>
	private static void exeStepupLove4(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData man	= speaker.GetHuman;
		HumanData wife	= listener.GetHuman;
		if ((man != null) && (wife != null)) {
			man.StepupLove(wife, FriendRank.OldLover);
		}
	}

	/// <summary>
	/// プロポーズ成功
	/// </summary>
	private static void exeEngage(AnimalData speaker, AnimalData listener, int option)
	{
		// Uses the same LoverDate10 label as exeProposeEvent, but passes speaker as first owner
		// where exeProposeEvent passes the listener first.
		makeEvent(ScheduleSystem.EventLabel.LoverDate10, speaker, listener);
		exitDate(speaker.GetHuman, listener.GetHuman);
	}

	/// <summary>
	/// 結婚
	/// </summary>
	private static void exeMarriage(AnimalData speaker, AnimalData listener, int option)
	{
		// The marriage is set from the speaker's side only, with the listener's human as the
		// spouse.
		speaker.SetHusband(listener.GetHuman, true);
	}

	/// <summary>
	/// この人の最後の子供は普通か？
	/// （前の子供が胎児・赤ちゃんの間は２人目が作れない）
	/// </summary>
	public static bool TestLastChild(HumanData mama)
	{
		// Null yields false. Any other mother yields true unless she is married and her recorded
		// last child still exists as a human who is age 0, a fetus or a baby. A last-child id of
		// 0, or a child who can no longer be found, counts as clear.
		if (mama != null) {
			if (mama.IsMarriaged) {
				uint	lastChild = mama.Profile.LastChild;
				if (lastChild != 0) {
					AnimalData	ad = WorldData.FindAnimal(lastChild);
					if (ad != null) {
						HumanData	child = ad.GetHuman;
						if (child != null) {
							if ((child.Age == 0) || child.IsFetus || child.IsBaby) {
								return false;
							}
						}
					}
				}
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// 陽だまり荘の住人で胎児か赤ちゃんがいるか検査する
	/// </summary>
	private static bool pregnantCheckerBaby(AreaName chkHome, HumanData chkMan)
	{
		// Matches only humans who are not PvP enemies, live in the checked home and are a fetus or
		// a baby. TestInfertility runs this over every animal in the world.
		if ((chkMan != null) && !chkMan.IsEnemyPvP && AreaNameExt.IsEqual(chkMan.HomeArea, chkHome)) {
			if (chkMan.IsFetus || chkMan.IsBaby) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// 妊娠中は別の人から妊娠判定できるか検査する
	/// </summary>
	private static bool pregnantCheckerRoyal(HumanData mama, HumanData papa)
	{
		// Returns false to block conception. With no king or no prince, or when the two live in
		// different homes, nothing is blocked.
		HumanData king	 = WorldData.SaveData.KingData.Data;
		HumanData prince = WorldData.SaveData.KingData.PrinceData;
		if (prince != null && king != null) {
			// 王族の王族以外の住宅街は防衛して良い
			if (!AreaNameExt.IsEqual(prince.HomeArea, king.HomeArea)) {
				return true;
			}

			// 検査したいプリンセスの確保
			HumanData person;
			// Picks the royal whose state matters. A couple involving the prince is checked
			// against the king, and a couple involving the king is checked against the prince.
			// Couples with neither are never blocked.
			if (mama.ManId == prince.ManId || papa.ManId == prince.ManId) {
				person = king;		// 王が月経中はリアはリア充でも大丈夫
			}
			else if (mama.IsKing || papa.IsKing) {
				person = prince;	// 王が孕ませる場合、すでに妊娠中は防衛
			}
			else {
				return true;		// そうじゃなければ王＆リアは無関係なので防衛しない
			}

			// 相手の条件が悪いとダメ
			if (person.IsPregnancy) {
				return false;
			}

			if (person.IsMale) {
				HumanData wife = person.GetHusband;
				if (wife != null && wife.IsPregnancy) {
					return false;
				}
			}

			if (!TestLastChild(person)) {
				return false;
			}
		}
		return true;
	}

	public static bool TestInfertility(HumanData mama, bool disableLifeCheck = false)
	{
		// Returns true for cannot conceive. Only an adult, non-pregnant female with a husband can
		// pass, and only while TodayBaby is 0. exeMakeChild sets TodayBaby on success, so one
		// success blocks further attempts until that value is reset.
		if (mama != null && mama.IsFemale && mama.IsAdult && !mama.IsPregnancy && WorldData.SaveData.TodayBaby == 0) {
			HumanData papa = mama.GetHusband;
			if (papa != null) {
				// The life check is skipped when disableLifeCheck is set; otherwise a failed
				// TestMakeBabyLife ends the test as infertile.
				if (!disableLifeCheck && WorldData.TestMakeBabyLife(mama) == false) {
					return true;
				}

				bool	isPlayer	= mama.IsPlayer || papa.IsPlayer;

				// ９９人以上の時に空き家ばかりなのは謎なので
				// シナリオが進行したら主人以外の別居を可能にする。
				int		canBaby;
				// canBaby caps the number of children. With eight or more free normal houses it is
				// 2 if either parent is old and 6 otherwise. With fewer houses, only couples
				// involving the player get 2; NPC couples get 0 and can never pass the children
				// test below. Example: 10 free houses, young parents with 3 children gives 3 < 6,
				// so the checks continue.
				if (WorldData.CountFreeHouseNormal >= 8)
				{
					if (papa.IsOld || mama.IsOld) {
						canBaby = 2;
					} else {
						canBaby = 6;
					}
				}
				else if (isPlayer) {
					canBaby = 2;
				}
				else {
					canBaby = 0;
				}

				// 妊娠できる条件に満たしているか？
				if (mama.Familys.CountChildren < canBaby) {
					// The mother's previous child must have grown past fetus, baby and age 0
					// before another can be conceived.
					if (!TestLastChild(mama))
					{
						return true;
					}
					// 妊娠中かつ陽だまり荘以外の王族はキャンセル
					if (!pregnantCheckerRoyal(mama, papa))
					{
						return true;
					}
					// Royal and Striker households, and any home whose category is Residence, get
					// the shared-home check. A fetus or baby already living in the same home
					// blocks a new pregnancy there.
					bool	baseCheck	= false;
					switch (mama.Company) {
					case HumanData.Group.Royal:
					case HumanData.Group.Striker:
						baseCheck	= true;
						break;
					default:
						if (AreaData.GetHomeKeyword(mama.HomeArea) == AreaData.HomeCategory.Residence) {
							baseCheck	= true;
						}
						break;
					}
					// ベース陽だまり荘の妊娠検査
					if (baseCheck) {
						// 荘内の同じ場所に胎児・赤ちゃんがいるときはキャンセル
						bool chkFlag = false;
						foreach (AnimalData ad in WorldData.DictAnimals.Values) {
							if (pregnantCheckerBaby(mama.HomeArea, ad.GetHuman)) {
								chkFlag = true;
								break;
							}
						}
						if (chkFlag) {
							return true;
						}
					}
					// Reaching here is the only way to report fertile; every other path returns
					// true.
					return false;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// 子作り
	/// </summary>
	private static void exeMakeChild(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData man	= speaker.GetHuman;
		HumanData wife	= listener.GetHuman;
		// Both sides must be adults. If the listener is not female the roles are swapped, and if
		// the speaker is not female either, the attempt ends.
		if ((man != null) && man.IsAdult && (wife != null) && wife.IsAdult) {
			if (!wife.IsFemale) {
				wife= man;
				man	= listener.GetHuman;
				if (!wife.IsFemale) {
					return;
				}
			}

			// The heart particle is shown to the player before the infertility check, so it
			// appears even when no pregnancy can follow.
			if (speaker.IsPlayer || listener.IsPlayer) {
				AreaRoot	ar	= AreaRoot.FindAreaRoot();
				if (ar != null && ar.TalkPanel != null) {
					ar.TalkPanel.CreateParticle(TalkPanel.ParticleType.HeartRanbuParticle);
				}
			}		

			// 不妊の確認
			if (TestInfertility(wife)) {
				return;
			}

			// Player couples count toward the Make achievement, except while initial world data is
			// being built. NPC couples may only conceive at night.
			if (speaker.IsPlayer || listener.IsPlayer) {
				if (!WorldData.IsMakingInitialData) {
					WorldData.Achievement.UpdateCount(AchievementData.Condition.Make, 1);
				}
			}
			else {
				if (!WorldData.SaveData.Today.IsNight) {		// NPC同士は夜だけ
					return;
				}
			}

			// limitParsent is a chance in thousandths, compared below against RangeRandom(0,
			// 1000). It falls as the world's BabyCount rises (bands: below 10, 10 to 16, above 16)
			// and as the wife's child count grows. Player couples get double the NPC figure.
			// Example: a player couple with one child and BabyCount 12 gets 300, halved to 150 if
			// either parent is old.
			bool	isPlayer	= wife.IsPlayer || man.IsPlayer;
			int		babyPercent	= WorldData.Companys.BabyCount;
			int		chdrenCount	= wife.Familys.CountChildren;
			int		limitParsent;
			if (chdrenCount == 0) {
				// A first child is certain for a royal partner or a wife from the Striker home.
				if (wife.IsRoyal || man.IsRoyal || wife.IsStrikerHome) {
					limitParsent	= 1000;												// プリンセスは１００％で妊娠
				}
				else if (babyPercent < 10) {
					limitParsent	= isPlayer ? 800 : 400;
				}
				else if (babyPercent <= 16) {
					limitParsent	= isPlayer ? 600 : 300;
				}
				else {
					limitParsent	= isPlayer ? 400 : 200;
				}
			}
			else if (chdrenCount == 1) {
				if (babyPercent < 10) {
					limitParsent	= isPlayer ? 600 : 300;
				}
				else if (babyPercent <= 16) {
					limitParsent	= isPlayer ? 300 : 150;
				}
				else {
					// With one child and BabyCount above 16, NPC couples get 0, so the old-age
					// halving below is skipped.
					limitParsent	= isPlayer ? 200 : 0;
				}

				// 親の再婚の場合を考慮して、65歳での孕みは限度がある
				if (limitParsent > 0) {
					if (man.IsOld || wife.IsOld) {
						limitParsent	= limitParsent / 2;
					}
				}
			}
			else if (chdrenCount < 6) {
				if (babyPercent < 10) {
					limitParsent	= isPlayer ? 400 : 200;
				}
				else if (babyPercent <= 16) {
					limitParsent	= isPlayer ? 200 : 0;
				}
				else {
					limitParsent	= isPlayer ? 100 : 0;
				}

				// 40歳以下の場合は妊娠できる確率があるように整形
				if (limitParsent > 0) {
					// For two to five children, a prime-aged parent halves the chance and an old
					// parent removes it. Six or more children ends the attempt outright.
					if (man.IsPrime || wife.IsPrime) {
						limitParsent = limitParsent / 2;
					}
					// 65歳での孕みは難しいように修正
					else if (man.IsOld || wife.IsOld) {
						limitParsent = 0;
					}
				}
			}
			else {
				return;
			}

			// On success, the new baby's id goes into TodayBaby, which makes TestInfertility
			// refuse any further conception until that value is reset.
			bool	success	= (UnityUtility.RangeRandom(0, 1000) < limitParsent);
			if (success) {
				ProfileData.SexCode sex		= WorldData.SaveData.NextBabySex;
				string				cName	= NameData.Name(sex);
				HumanData			baby	= WorldData.CreateBaby(wife, cName, sex, false);
				if (baby != null) {
					WorldData.SaveData.TodayBaby	= baby.ManId;
				}
			}
		}
	}

	/// <summary>
	/// 2人は好き同士になりました
	/// </summary>
	private static void exeLikeImpression(AnimalData speaker, AnimalData listener, int option)
	{
		// Large fixed impression boosts, with the speaker's gain twice the listener's, on top of
		// Execute's 1 point each way.
		speaker.AddImpression(listener, 10000);
		listener.AddImpression(speaker, 5000);
	}

	/// <summary>
	/// プロポーズパネルを表示する
	/// </summary>
	public static void OpenProposePanel(HumanData spk, HumanData lsn)
	{
		// Books the wedding first. Only when a schedule entry comes back does it show the
		// reservation panel for a player couple and then set the engagement. If SetFiance fails,
		// the booked wedding is cancelled again, so no wedding stays booked without an engagement.
		if ((spk != null) && (lsn != null)) {
			WeddingData.Info wi	= WorldData.WeddingSchedules.SetWedding(spk, lsn);
			if (wi != null) {
				if (wi.Male.IsPlayer || wi.Female.IsPlayer) {
					AreaRoot	ar	= AreaRoot.FindAreaRoot();
					if (ar != null) {
						ar.AddWeddingReservationPanel(null);
					}
				}

				if (!spk.SetFiance(lsn)) {
					WorldData.WeddingSchedules.CancelWedding(spk, lsn);
				}
			}
		}
	}

	/// <summary>
	/// 王子から求婚された後のプロポーズ
	/// </summary>
	private static void exeChallengeEngage(AnimalData speaker, AnimalData listener, int option)
	{
		// The proposal is processed before the date ends.
		OpenProposePanel(speaker.GetHuman, listener.GetHuman);
		exitDate(speaker.GetHuman, listener.GetHuman);
	}

	/// <summary>
	/// 主人公交代
	/// </summary>
	private static void exeSwapPC(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData spk	= speaker.GetHuman;
		HumanData lsn	= listener.GetHuman;
		// Only a player speaker can hand control to the listener. The swap panel opens and the
		// talk panel closes, so the conversation does not continue under the old player.
		if ((spk != null) && (lsn != null) && spk.IsPlayer){
			AreaRoot	ar	= AreaRoot.FindAreaRoot();
			if (ar != null) {
				ar.AddSwapPlayerPanel(AreaRoot.SwapPlayerMode.Talk, lsn);
				if (ar.TalkPanel != null) {
					ar.TalkPanel.Close();
				}
			}
		}
	}

	/// <summary>
	/// 冒険者ギルド戦開始
	/// </summary>
	private static void exeBattle(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData	spk	= speaker.GetHuman;
		HumanData	lsn	= listener.GetHuman;
		if (spk != null && lsn != null) {
			// The player side becomes pc and the other side the enemy. The speaker takes pc first
			// when it is the player, and pc stays null only when neither side is the player.
			HumanData pc;
			HumanData enemy;
			if (spk.IsPlayer == true) {
				pc		= spk;
				enemy	= lsn;
			}
			else if (lsn.IsPlayer == true) {
				pc		= lsn;
				enemy	= spk;
			}
			else {
				pc		= null;
				enemy	= null;
			}

			exitDate(spk, lsn);

			// Each side gains 70 percent of its own maximum fatigue, with integer division,
			// whether or not a battle starts. Example: MaxFatigue 150 adds 105.
			spk.AddFatigue((spk.MaxFatigue * 70) / 100);
			lsn.AddFatigue((lsn.MaxFatigue * 70) / 100);

			// なにかの間違いで両方同じならば機能しない
			if (pc != null && enemy != null) {
				// A free battle is created, the talk panel is closed and the player is saved, so
				// the fight starts from a saved state.
				AreaController.Instance.CreateBattle(MatchData.Group.FreeBattle, pc, enemy, 0);
				closeTalkPanel();

				if (pc.IsPlayer || enemy.IsPlayer) {
					WorldData.SavePC(false, true);
				}
			}
			else {
				// 戦闘してないんだから経験値上げだけ
				spk.AddAllParamExpFromWeapon(200);
				lsn.AddAllParamExpFromWeapon(200);
				return;
			}
		}
	}

	/// <summary>
	/// お友だちランク変換（共通）
	/// </summary>
	private static bool changeFriendRank(HumanData spk, HumanData lsn, FriendRank now, FriendRank next)
	{
		// Short-circuits on null, so ChangeFriendRank only runs with two humans. The result is
		// returned, but the exe wrappers ignore it.
		return (spk != null) && (lsn != null) && spk.ChangeFriendRank(lsn, now, next);
	}

	/// <summary>
	/// 友だちランク変換 初対面 → 友だち
	/// </summary>
	private static void exeChangeFriend1(AnimalData speaker, AnimalData listener, int option)
	{
		changeFriendRank(speaker.GetHuman, listener.GetHuman, FriendRank.Acquaintance, FriendRank.Friends);
	}

	/// <summary>
	/// 友だちランク変換 友達 → 大切な友達
	/// </summary>
	private static void exeChangeFriend2(AnimalData speaker, AnimalData listener, int option)
	{
		changeFriendRank(speaker.GetHuman, listener.GetHuman, FriendRank.Friends, FriendRank.GoodFriend);
	}

	/// <summary>
	/// 友だちランク変換 大切な友達　→ 親友
	/// </summary>
	private static void exeChangeFriend3(AnimalData speaker, AnimalData listener, int option)
	{
		changeFriendRank(speaker.GetHuman, listener.GetHuman, FriendRank.GoodFriend, FriendRank.BestFriend);
	}

	/// <summary>
	/// 友だちランク変換 親友　→ 大切な友達
	/// </summary>
	private static void exeChangeFriend4(AnimalData speaker, AnimalData listener, int option)
	{
		changeFriendRank(speaker.GetHuman, listener.GetHuman, FriendRank.BestFriend, FriendRank.GoodFriend);
	}

	/// <summary>
	/// 恋人から友達に戻る
	/// </summary>
	private static void exeChangeFriend5(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData spk	= speaker.GetHuman;
		HumanData lsn	= listener.GetHuman;
		if ((spk != null) && (lsn != null)) {
			// Both sides drop from lover to friend, each call passing its own flag, false for the
			// speaker and true for the listener.
			spk.Lover2Friend(lsn, false);
			lsn.Lover2Friend(spk, true);
		}
	}

	/// <summary>
	/// 友だちランク変換 初対面 → 気に入らない
	/// </summary>
	private static void exeChangeFriend6(AnimalData speaker, AnimalData listener, int option)
	{
		changeFriendRank(speaker.GetHuman, listener.GetHuman, FriendRank.Acquaintance, FriendRank.DontLike);
	}

	/// <summary>
	/// 友だちランク変換 気に入らない　→ 仲が悪い
	/// </summary>
	private static void exeChangeFriend7(AnimalData speaker, AnimalData listener, int option)
	{
		changeFriendRank(speaker.GetHuman, listener.GetHuman, FriendRank.DontLike, FriendRank.Disagreeable);
	}

	/// <summary>
	/// 友だちランク変換 仲が悪い　→ ライバル
	/// </summary>
	private static void exeChangeFriend8(AnimalData speaker, AnimalData listener, int option)
	{
		changeFriendRank(speaker.GetHuman, listener.GetHuman, FriendRank.Disagreeable, FriendRank.Rival);
	}

	//--------------------------------------------------------------------------------------------
	// 会話エフェクト：アイテムの譲渡
	//--------------------------------------------------------------------------------------------

	/// <summary>
	/// 相手にアイテムを譲渡する（共通）
	/// </summary>
	private static void giveUse(AnimalData speaker, AnimalData listener, ItemType it, bool use)
	{
		// Core item transfer used by most give handlers. A non-human speaker or a null listener
		// does nothing. ItemType.None accepts any hand item; any other type must match the hand
		// item's type exactly.
		HumanData spk	= (speaker == null) ? null : speaker.GetHuman;
		if (spk != null && listener != null) {
			ItemData	id	= spk.HandItem;
			if (id.IsExist) {
				if (it == ItemType.None || id.Type == it) {
					// 渡す側の所持数を減らし、なくなったら手持ちから外す
					spk.AddItem(id.Id, -1, false);
					if (spk.CountItem(id.Id) <= 0) {
						spk.RemoveHandItem();
					}
					
					// アイテム移動
					if (listener.IsHuman) {
						// リスナーが人間の場合はアイテムを渡して利用してみる
						HumanData listenerHD	= listener.GetHuman;
						// The listener holds the item in hand even when this id was not added to
						// the inventory.
						if (id.Id != 4400) {		// ホウキ以外は手で持つ
							listenerHD.AddItem(id.Id, 1);
						}

						listenerHD.SetHandItem(id);

						bool	usedGave	= false;
						// With use set, the listener tries the item at once. usedGave records
						// whether UseItem succeeded, which decides below whether an unused gift is
						// taken back out of an NPC's inventory.
						if (use) {
							usedGave	= listenerHD.UseItem(id.Item);
							// プレイヤーの贈り物にアイテムを使った場合は記録する
							if (spk.IsPlayer) {
								if (id.IsCostume) {
									listenerHD.IsGaveCostume		= true;
								}
								else if (id.IsAccessory) {
									switch (id.GetAccessoryType()) {
									case AccessoryType.Glass:	listenerHD.IsGaveGlass		= true;	break;
									case AccessoryType.Shoulder:listenerHD.IsGaveShoulder	= true;	break;
									case AccessoryType.Head:	listenerHD.IsGaveHead		= true;	break;
									case AccessoryType.Hip:		listenerHD.IsGaveHip		= true;	break;
									}
								}
							}
						}

						// Gifts raise the listener's impression of the giver by the item's
						// EffectValue2, cut to an int and ignored unless positive. They also count
						// toward the Gift achievement and record the daily gift.
						if (id.IsGift) {
							int		addValue	= (int)id.EffectValue2;
							if (addValue > 0) {
								listenerHD.AddImpression(spk, addValue);
							}
							spk.CompleteAchievement(AchievementData.Kind.Gift);
							if (!listenerHD.IsPlayer) {
								if (use && !usedGave) {
									// An NPC who could not use a gift of type None or Engage loses
									// the unit it was just given, so such gifts are consumed
									// rather than kept.
									if (id.Type == ItemType.None || id.Type == ItemType.Engage) {
										listenerHD.AddItem(id.Id,-1);
									}
								}
							}
							spk.SetGifyDaily(listenerHD);
						}

						// NPC listeners never keep the item in hand after the exchange; a player
						// listener's hand item stays set.
						if (!listenerHD.IsPlayer) {
							listenerHD.RemoveHandItem();
						}
					}
					else if (listener.IsImu) {
						// 幻獣ならば特化の値を渡す
						ImuData	imu	= listener.GetImu;
						// Creatures handle items by type only when use is set. Food may hand a
						// leftover item back to the giver, who holds it and, if the giver is the
						// visible player, plays the item-get action. Dye, costume and accessory
						// apply only when TestItemFlag accepts the item. Without use, the item is
						// simply eaten.
						if (use) {
							switch (id.Type) {
							case ItemType.ImuFood:
								{
									ItemData	foodSafe	= imu.EatImuFood(id.Item);
									if (foodSafe.IsExist) {
										spk.AddItem(foodSafe);
										spk.SetHandItem(foodSafe.Id);
										if (speaker.IsPlayer && speaker.IsView) {
											spk.HumanObject.StartItemGetAction(foodSafe, false);
										}
									}
								}
								break;
							case ItemType.ImuDye:
								if (imu.TestItemFlag(id.Item)) {
									imu.ChangeBodyColor((byte)id.EffectValue);
								}
								break;
							case ItemType.Costume:
								if (imu.TestItemFlag(id.Item)) {
									imu.SetCostume(id.Id);
									if (imu.IsView) {
										imu.ViewObject.ReloadModel();
									}
								}
								break;
							case ItemType.Accessory:
								if (imu.TestItemFlag(id.Item)) {
									imu.SetAccessory(id.Id);
								}
								break;
							}
						}
						else {
							imu.EatItem(id.Item);
						}
					}

					// Any completed transfer asks for a save; Execute performs it after the
					// handler returns, if a player took part.
					saveFlag = true;
				}
			}
		}
	}

	/// <summary>
	/// あなたが贈った衣装に着替えたよ
	/// </summary>
	private static void exeYouEquipCostume(AnimalData speaker, AnimalData listener, int option)
	{
		giveUse(speaker, listener, ItemType.Costume, true);
	}

	/// <summary>
	/// あなたが贈ったアクセサリーを身につけたよ
	/// </summary>
	private static void exeYouEquipAccessory(AnimalData speaker, AnimalData listener, int option)
	{
		giveUse(speaker, listener, ItemType.Accessory, true);
	}
	
	/// <summary>
	/// あなたから譲り受けたものを使ってみる
	/// </summary>
	private static void exeYouUseMyItem(AnimalData speaker, AnimalData listener, int option)
	{
		// ItemType.None lets any hand item through, and the listener uses it immediately.
		giveUse(speaker, listener, ItemType.None, true);
	}
	
	/// <summary>
	/// あなたからの譲り受けたものをインベントリに入れる
	/// </summary>
	private static void exeGiveItem(AnimalData speaker, AnimalData listener, int option)
	{
		// The same transfer without use, so the item only lands in the listener's inventory and,
		// for a player listener, in hand.
		giveUse(speaker, listener, ItemType.None, false);
	}

	/// <summary>
	/// あなたが贈った色に染めてあげる
	/// </summary>
	private static void exeYouChangeColor(AnimalData speaker, AnimalData listener, int option)
	{
		giveUse(speaker, listener, ItemType.Dye, true);
	}

	/// <summary>
	/// 美容道具で髪型を整える
	/// </summary>
	private static void exeYouChangeStyle(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData	spk	= speaker.GetHuman;
		HumanData	lsn	= listener.GetHuman;
		// The speaker must hold a barber item. A player on either side opens the hair panel. Two
		// NPCs pass the item over through giveUse so that the listener uses it.
		if ((spk != null) && (lsn != null) && spk.HandItemType == ItemType.Barber) {
			if (spk.IsPlayer || lsn.IsPlayer) {
				AreaRoot	ar	= AreaRoot.FindAreaRoot();
				if (ar != null) {
					ar.AddHairChangePanel(spk, lsn, 0, null);
				}
			}
			else {		// NPC同士は美容道具を渡して使ってもらう
				giveUse(speaker, listener, ItemType.Barber, true);
			}
		}
	}

	//--------------------------------------------------------------------------------------------
	// 会話エフェクト：その他
	//--------------------------------------------------------------------------------------------

	/// <summary>
	/// 相手のいるエリアにやってくる
	/// </summary>
	private static void exeMoveCopy(AnimalData speaker, AnimalData listener, int option)
	{
		// The speaker heads for the listener's goal area unless already standing in it or already
		// heading there.
		if (listener.GoalArea != speaker.NowArea && listener.GoalArea != speaker.GoalArea) {
			speaker.StartFreeMove(listener.GoalArea);
		}
	}

	/// <summary>
	/// ダンジョンメンバー追加
	/// </summary>
	private static void exeAddMember(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData spk	= speaker.GetHuman;
		HumanData lsn	= listener.GetHuman;
		// Needs a dungeon already chosen, which exeSaveDungeon sets through TogetherDungeon. Both
		// head out only when JoinDungeonMember succeeds.
		if (spk != null && lsn != null && AreaNameExt.IsEnable(spk.TogetherDungeon)) {
			bool result = spk.JoinDungeonMember(lsn, false);
			if (result) {
				spk.GoTogetherDungeon();
				lsn.GoTogetherDungeon();
			}
		}
	}

	/// <summary>
	/// 赤ちゃんを運ぶ
	/// </summary>
	private static void exeCarryBaby(AnimalData speaker, AnimalData listener, int option)
	{
		if (speaker.IsView && listener.IsView) {
		}
	}

	/// <summary>
	/// 売る
	/// </summary>
	private static void exeSaleHandItem(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData spk	= speaker.GetHuman;
		HumanData lsn	= listener.GetHuman;
		if (spk != null && lsn != null) {
			ItemData	id	= spk.HandItem;
			if (id.IsExist) {
				// The sale price is 70 percent of the item price with integer division: 100 gives
				// 70, and a price of 1 gives 0. A zero price, or a buyer who cannot pay, blocks
				// the sale. The item moves only together with the money.
				int	sellPrice	= (id.Price * 70) / 100;
				if (sellPrice > 0 && lsn.Money >= sellPrice) {
					lsn.AddMoney(-sellPrice);
					spk.AddMoney(sellPrice);
					spk.AddItem(id.Id, -1);
					spk.RemoveHandItem();
					lsn.AddItem(id.Id, 1);
				}
			}
		}
	}

	/// <summary>
	/// 図書館でクエスト発生
	/// </summary>
	private static void exeNewQuestLibrary(AnimalData speaker, AnimalData listener, int option)
	{
		StewardData	sd	= speaker.GetSteward;
		HumanData	hd	= listener.GetHuman;
		// Only a Library steward talking to the player can start a quest. option is passed through
		// to ScanNewStewardQuest, and a returned id of zero means no quest was found.
		if ((sd != null) && (hd != null) && (sd.Company == StewardData.Group.Library) && hd.IsPlayer) {
			uint questId = hd.ScanNewStewardQuest(sd, option);
			if (questId != 0) {
				hd.BeginQuest(questId, sd);
			}
		}
	}

	/// <summary>
	/// 居酒屋でクエスト発生
	/// </summary>
	private static void exeNewQuestTavern(AnimalData speaker, AnimalData listener, int option)
	{
		StewardData	sd	= speaker.GetSteward;
		HumanData	hd	= listener.GetHuman;
		// The same flow as the library handler, but it requires a Tavern steward.
		if ((sd != null) && (hd != null) && (sd.Company == StewardData.Group.Tavern) && hd.IsPlayer) {
			uint questId = hd.ScanNewStewardQuest(sd, option);
			if (questId != 0) {
				hd.BeginQuest(questId, sd);
			}
		}
	}

	/// <summary>
	/// 図書館からクエスト返事
	/// </summary>
	private static void exeEndQuestLibrary(AnimalData speaker, AnimalData listener, int option)
	{
		StewardData	sd	= speaker.GetSteward;
		HumanData	hd	= listener.GetHuman;
		if ((sd != null) && (hd != null) && (sd.Company == StewardData.Group.Library) && hd.IsPlayer) {
			// option selects which of the player's current library quests is reported complete; a
			// null result does nothing.
			MasterQuest	mq	= hd.GetCurrentLibraryQuest(option);
			if (mq != null) {
				hd.TalkMissionComplete(mq);
			}
		}
	}

	/// <summary>
	/// 居酒屋からクエスト返事
	/// </summary>
	private static void exeEndQuestTavern(AnimalData speaker, AnimalData listener, int option)
	{
		StewardData	sd	= speaker.GetSteward;
		HumanData	hd	= listener.GetHuman;
		if ((sd != null) && (hd != null) && (sd.Company == StewardData.Group.Tavern) && hd.IsPlayer) {
			MasterQuest	mq	= hd.GetCurrentTavernQuest(option);
			if (mq != null) {
				hd.TalkMissionComplete(mq);
			}
		}
	}

	/// <summary>
	/// 衣装を脱ぐ
	/// </summary>
	private static void exeTakeOffCostume(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData	hd	= speaker.GetHuman;
		// For an NPC, the worn costume id is captured before undressing, because SetCostume(0)
		// removes the costume; one unit is then taken from the inventory. The player keeps the
		// item. The model reloads only when the change applied and the speaker is visible.
		uint		ci	= 0;
		if (hd != null && hd.IsPlayer == false) {
			ci = hd.CostumeData.Current;
		}
		if (speaker.SetCostume(0) && speaker.IsView) {
			speaker.ViewObject.ReloadModel();
		}
		if (ci != 0) {
			hd.AddItem(ci, -1);
		}
	}

	/// <summary>
	/// メガネを外す
	/// </summary>
	private static void exeTakeOffAccessory1(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData	hd	= speaker.GetHuman;
		// Same pattern as costume removal, for the glasses slot: an NPC loses the accessory item,
		// while the player keeps it. The shoulder, head and hip handlers repeat this.
		uint		ci	= 0;
		if (hd != null && hd.IsPlayer == false) {
			ci = hd.GetCurrentAccessory(AccessoryType.Glass);
		}
		speaker.RemoveAccessory(AccessoryType.Glass);
		if (ci != 0) {
			hd.AddItem(ci, -1);
		}
	}
	
	/// <summary>
	/// デート開始（逆）
	/// </summary>
	private static void exeStartDateSpeaker(AnimalData speaker, AnimalData listener, int option)
	{
		// Reuses exeStartDate with the roles swapped, so the speaker is treated as the wife, leads
		// the date and is the one checked as the woman.
		exeStartDate(listener, speaker, option);
	}

	/// <summary>
	/// 相手の印象が増加する（小）
	/// </summary>
	private static void exeUpImpNormal(AnimalData speaker, AnimalData listener, int option)
	{
		// Fixed impression changes from speaker toward listener: 10 for small and 50 for large, up
		// or down. Execute's 1 point still applies afterwards, so a small drop is partly offset.
		speaker.AddImpression(listener, 10);
	}
	
	/// <summary>
	/// 相手の印象が低下する（小）
	/// </summary>
	private static void exeDownImpNormal(AnimalData speaker, AnimalData listener, int option)
	{
		speaker.AddImpression(listener, -10);
	}

	/// <summary>
	/// 相手の印象が増加する（大）
	/// </summary>
	private static void exeUpImpGrate(AnimalData speaker, AnimalData listener, int option)
	{
		speaker.AddImpression(listener, 50);
	}
	
	/// <summary>
	/// 相手の印象が低下する（大）
	/// </summary>
	private static void exeDownImpGrate(AnimalData speaker, AnimalData listener, int option)
	{
		speaker.AddImpression(listener, -50);
	}

	/// <summary>
	/// 辞書に俺の名前を書く
	/// </summary>
	private static void exeSetDictionary(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData	hd	= speaker.GetHuman;
		StewardData	sd	= listener.GetSteward;
		// Only the player, talking to a Library steward, can rename the item in hand through the
		// rename input.
		if ((hd != null) && (sd != null) && (hd.IsPlayer == true) && (sd.Company == StewardData.Group.Library)) {
			AreaController	ac	= AreaController.Instance;
			if (ac != null) {
				ItemData	id	= hd.HandItem;
				if (id.IsExist) {
					MasterItem	mi	= id.Item;
					if (mi != null) {
						ac.ItemRenameInputOpen(mi);
					}
				}
			}
		}
	}

	/// <summary>
	/// ママ効果がある食べ物を授ける
	/// </summary>
	private static void exeGiveMilk(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData	spk	= speaker.GetHuman;		// ママ
		HumanData	lsn	= listener.GetHuman;	// 赤ちゃん
		// The speaker must be an adult holding this specific item and the listener a baby; the
		// item is then used on the baby.
		if (spk != null && lsn != null && spk.IsAdult && lsn.IsBaby) {
			ItemData	id	= spk.HandItem;
			if (id.IsExist && id.Id == 4300) {
				giveUse(spk, lsn, ItemType.None, true);
			}
		}
	}

	/// <summary>
	/// 玩具を授ける
	/// </summary>
	private static void exeGiveToy(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData	spk	= speaker.GetHuman;		// ママ
		HumanData	lsn	= listener.GetHuman;	// 赤ちゃん
		// Adult to baby only; giveUse then accepts only a Toy in hand.
		if (spk != null && lsn != null && spk.IsAdult && lsn.IsBaby) {
			giveUse(spk, lsn, ItemType.Toy, true);
		}
	}

	/// <summary>
	/// 肩掛けを外す
	/// </summary>
	private static void exeTakeOffAccessory2(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData	hd	= speaker.GetHuman;
		uint		ci	= 0;
		if (hd != null && hd.IsPlayer == false) {
			ci = hd.GetCurrentAccessory(AccessoryType.Shoulder);
		}
		speaker.RemoveAccessory(AccessoryType.Shoulder);
		if (ci != 0) {
			hd.AddItem(ci, -1);
		}
	}

	/// <summary>
	/// 妊娠報告の台詞フラグを再生済にする
	/// </summary>
	private static void exeReportPregnancy(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData spk	= speaker.GetHuman;
		HumanData lsn	= listener.GetHuman;
		if (spk != null && lsn != null) {
			// The same flag call is made on both sides, so neither replays the pregnancy line.
			spk.IsAlreadyReportPregnancy(lsn, false);
			lsn.IsAlreadyReportPregnancy(spk, false);
		}
	}

	/// <summary>
	/// 出産報告５日目の台詞フラグを再生済にする
	/// </summary>
	private static void exeReportBornLeft5day(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData spk		= speaker.GetHuman;
		HumanData lsn		= listener.GetHuman;
		if (spk != null && lsn != null) {
			spk.IsAlreadyReportBorn5(lsn, false);
			lsn.IsAlreadyReportBorn5(spk, false);
		}
	}

	/// <summary>
	/// 子守報告５日目の台詞フラグを再生済にする
	/// </summary>
	private static void exeReportKitoku5day(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData spk		= speaker.GetHuman;
		HumanData lsn		= listener.GetHuman;
		if (spk != null && lsn != null) {
			spk.IsAlreadyReportKitoku5(lsn, false);
			lsn.IsAlreadyReportKitoku5(spk, false);
		}
	}

	/// <summary>
	/// 炉神団の継承イベント
	/// </summary>
	private static void exeInheritStrikerEvent(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData spk	= speaker.GetHuman;
		HumanData lsn	= listener.GetHuman;
		if ((spk != null) && (lsn != null)) {
			// Needs two humans; records the succession event and ends any date.
			makeEvent(ScheduleSystem.EventLabel.NextStriker, spk, lsn);
			exitDate(spk, lsn);
		}
	}

	/// <summary>
	/// グループがダンジョンに行くかチェック
	/// </summary>
	private static bool testGroupDungeon(HumanData man, dungeonGroup dg)
	{
		// Checks whether a person fits a group. Each major group accepts the old-member flag for
		// its class, a costume licence for that class or Royal, the king or a dragon slayer.
		// warrior_major accepts any of the three classes. none accepts anyone but a fetus or baby.
		if (man != null)
		{
			switch (dg)
			{
			case dungeonGroup.knight_major:
				return (man.IsKnightOld || man.IsCostumeLicence(HumanData.Group.Knight, HumanData.Group.Royal) || man.IsKing || man.IsDragonSlayer);
			case dungeonGroup.striker_major:
				return (man.IsStrikerOld || man.IsCostumeLicence(HumanData.Group.Striker, HumanData.Group.Royal) || man.IsKing || man.IsDragonSlayer);
			case dungeonGroup.gunner_major:
				return (man.IsGunnerOld || man.IsCostumeLicence(HumanData.Group.Gunner, HumanData.Group.Royal) || man.IsKing || man.IsDragonSlayer);
			case dungeonGroup.warrior_major:
				return (man.IsKnightOld || man.IsStrikerOld || man.IsGunnerOld || man.IsCostumeLicence(HumanData.Group.Knight, HumanData.Group.Striker, HumanData.Group.Gunner, HumanData.Group.Royal) || man.IsKing || man.IsDragonSlayer);
			case dungeonGroup.citizen:
				return (man.IsAdult && !man.IsTraveler);
			case dungeonGroup.child:
				return (man.IsChild && !man.IsFetus && !man.IsBaby);
			case dungeonGroup.traveler:
				return man.IsTraveler;
			case dungeonGroup.none:
				return (!man.IsFetus && !man.IsBaby);
			}
		}
		return false;
	}

	/// <summary>
	/// グループ優先順位
	/// </summary>
	private static List<dungeonGroup> sortGroup(List<dungeonGroup> list, dungeonGroup top)
	{
		// Moves top to the front in place and returns the same list. A position of 0 (already
		// first) or -1 (absent) leaves the order unchanged. Example: promoting knight_major gives
		// knight_major, none, striker_major, gunner_major and so on.
		int topIndex = list.FindIndex(g => g == top);
		if (topIndex > 0)
		{
			list.RemoveAt(topIndex);
			list.Insert(0, top);
		}
		return list;
	}


	/// <summary>
	/// キャラ単体のグループリストを生成した後にソートをかける
	/// </summary>
	private static List<dungeonGroup> makeGroupList(HumanData man, HumanData you)
	{
		// Starts from every group in declared order, then promotes one of them. The person's own
		// costume licence comes first. Otherwise, for a dragon slayer or the king, the partner's
		// class or licence decides, and failing that the person's own class. With no match, the
		// declared order stands.
		List<dungeonGroup>	list = new List<dungeonGroup>();
		foreach (dungeonGroup dg in System.Enum.GetValues(typeof(dungeonGroup)))
		{
			list.Add(dg);
		}

		dungeonGroup topGroup = dungeonGroup.none;
		if (man.IsCostumeLicence(HumanData.Group.Knight))
		{
			topGroup = dungeonGroup.knight_major;
		}
		else if (man.IsCostumeLicence(HumanData.Group.Striker))
		{
			topGroup = dungeonGroup.striker_major;
		}
		else if (man.IsCostumeLicence(HumanData.Group.Gunner))
		{
			topGroup = dungeonGroup.gunner_major;
		}
		else if (man.IsDragonSlayer || man.IsKing)
		{
			if (you.IsKnight || you.IsCostumeLicence(HumanData.Group.Knight))
			{
				topGroup = dungeonGroup.knight_major;
			}
			else if (you.IsStriker || you.IsCostumeLicence(HumanData.Group.Striker))
			{
				topGroup = dungeonGroup.striker_major;
			}
			else if (you.IsGunner || you.IsCostumeLicence(HumanData.Group.Gunner))
			{
				topGroup = dungeonGroup.gunner_major;
			}
		}
		else if (man.IsKnight)
		{
			topGroup = dungeonGroup.knight_major;
		}
		else if (man.IsStriker)
		{
			topGroup = dungeonGroup.striker_major;
		}
		else if (man.IsGunner)
		{
			topGroup = dungeonGroup.gunner_major;
		}

		if (topGroup != dungeonGroup.none)
		{
			list = sortGroup(list, topGroup);
		}

		return list;
	}

	public static AreaName GetDungeonList(HumanData spk, HumanData lsn, int index)
	{
		if (spk != null && lsn != null)
		{
			// メンバーが追加していたら更新できないようにする
			if (spk.IsDungeonLeader)
			{
				if (index == 0)
				{
					return spk.TogetherDungeon;
				}
				return AreaName.unknown;
			}

			// ジャッジ表を作る
			if (jsonDungeonList == null)
			{
				// The table is loaded on first use and kept in the static field. A failed load
				// stays null, is retried on the next call, and meanwhile yields unknown.
				jsonDungeonList = ResourceLoad.Json("DungeonList");
			}
			if (jsonDungeonList != null)
			{
				// グループの生成
				List<dungeonGroup> sList = makeGroupList(spk, lsn);
				List<dungeonGroup> tList = makeGroupList(lsn, spk);

				// Speaker groups are tried in priority order, and for each one the listener groups
				// in priority order. The JSON maps speaker group to listener group to a
				// comma-separated list of area names. The first pair where both people qualify and
				// index falls inside that list decides. A pair whose list is too short is skipped,
				// and the search goes on.
				foreach (dungeonGroup DGs in sList)
				{
					string sName = DGs.ToString();
					if (jsonDungeonList.ContainsKey(sName) && testGroupDungeon(spk, DGs))
					{
						Dictionary<string, object> sDic = (Dictionary<string, object>)jsonDungeonList[sName];
						foreach (dungeonGroup DGt in tList)
						{
							string tName = DGt.ToString();
							if (sDic.ContainsKey(tName) && testGroupDungeon(lsn, DGt))
							{
								string nameList		= (string)sDic[tName];
								string[] tableList	= nameList.Split(',');
								if (tableList != null && index >= 0 && index < tableList.Length)
								{
									// The entry at index is parsed as an AreaName. Example: for a
									// list of three names and index 1, the second name is
									// returned.
									return (AreaName)EnumUtility.Parse<AreaName>(tableList[index]);
								}
							}
						}
					}
				}
			}
		}
		return AreaName.unknown;
	}


	/// <summary>
	/// ダンジョンメンバー設定
	/// </summary>
	private static void exeSaveDungeon(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData spk	= speaker.GetHuman;
		HumanData lsn	= listener.GetHuman;
		if (spk != null && lsn != null)
		{
			// メンバーが追加していたら更新できないようにする
			if (spk.IsDungeonLeader)
			{
				return;
			}

			// option is the list index chosen in conversation. An unknown result leaves no
			// destination, which also keeps exeAddMember from starting.
			spk.TogetherDungeon = GetDungeonList(spk, lsn, option);

			if (AreaNameExt.IsUnknown(spk.TogetherDungeon))
			{
				// 興味なし・ランクが足りないはここに入る
				// 表外シナリオもここに来る
			}
		}
	}

	/// <summary>
	/// ダンジョンメンバー解除
	/// </summary>
	private static void exeDropDungeon(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData spk	= speaker.GetHuman;
		HumanData lsn	= listener.GetHuman;
		if (spk != null && lsn != null)
		{
			// メンバーが追加していたら更新できないようにする
			if (spk.IsDungeonLeader)
			{
				return;
			}
			// Clearing is refused for a leader, as above, so a party already formed keeps its
			// destination.
			spk.TogetherDungeon = AreaName.unknown;
		}
	}

	/// <summary>
	/// 旅人交代
	/// </summary>
	private static void exeChangePeople(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData man	= speaker.GetHuman;
		// Only an NPC traveler is marked as a new person and has its life reset through the
		// traveler company.
		if (man != null && man.IsPlayer == false && man.Company == HumanData.Group.Traveler)
		{
			man.IsNewPeople = true;
			WorldData.Companys.Traveler.SetupDefaultLife(man);
		}
	}

	/// <summary>
	/// 捕まったときに再確認をとる
	/// </summary>
	private static void exeWantMarry(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData	man	= speaker.GetHuman;
		if (man != null) {
			// The flag is set only for someone registered as a temple slave.
			if (WorldData.Companys.Temples.IsSlave(man.ManId) == true) {
				man.IsWantMarryFlag	= true;
			}
		}
	}

	/// <summary>
	/// Adds Talk60up happiness to the speaker. The next handler likewise only raises the speaker's
	/// hunger.
	/// </summary>
	private static void exeUpHappy20(AnimalData speaker, AnimalData listener, int option)
	{ speaker.AddHappy(HappyData.Type.Talk60up); }

	private static void exeUpHungry(AnimalData speaker, AnimalData listener, int option)
	{ speaker.IncHungry(); }

	private static void exeBadSmell(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData	man	= speaker.GetHuman;
		if (man != null) {
			// The speaker is marked with a bad smell when a RangeRandom(0, 160) draw comes out
			// below 10.
			if (UnityUtility.RangeRandom(0, 160) < 10) {
				man.SetBadSmell();
			}
		}
	}

	/// <summary>
	/// 商品を買う
	/// </summary>
	private static void buyTravelGift(AnimalData speaker, AnimalData listener, int option, float rate)
	{
		// Roles are reversed here: the listener sells and the speaker buys. option 1 to 3 picks
		// offer slot 0 to 2, and anything else buys nothing. The base price is scaled by rate
		// through RatePrice; the trade needs a positive price that the buyer can afford.
		HumanData	spk	= listener.GetHuman;	// 販売者
		HumanData	lsn	= speaker.GetHuman;		// 購入者
		if (spk != null && lsn != null && option >= 1 && option <= 3)
		{
			MasterItem	mi	= spk.PickupTravelGift(option - 1);
			if (mi != null)
			{
				int price	= mi.RatePrice(rate);
				if (price > 0 && price <= lsn.Money)
				{
					// お店の売値は固定
					spk.AddItem(mi.Id, -1);
					spk.AddMoney(price);
					lsn.AddItem(mi.Id, 1);
					lsn.AddMoney(-price);
					// A player buyer holds the purchase in hand. For an NPC buyer whose hand item
					// is this same item, the hand item is cleared.
					if (lsn.IsPlayer) {
						lsn.SetHandItem(mi.Id);
					}
					else {
						ItemData	id	= lsn.HandItem;
						if (id.IsExist) {
							if (lsn.HandItem.Id == mi.Id) {
								lsn.RemoveHandItem();	// 直前に見ていたアイテムなら失せ物になる
							}
						}
					}
				}
			}
		}
	}

	private static void buyTravelGiftH(AnimalData speaker, AnimalData listener, int option)
	{
		// The high, normal and low variants pass rates of 1.30, 1.00 and 0.70 to the shared
		// purchase routine.
		buyTravelGift(speaker, listener, option, GiftHighPrice);
	}

	private static void buyTravelGiftR(AnimalData speaker, AnimalData listener, int option)
	{
		buyTravelGift(speaker, listener, option, GiftNormalPrice);
	}

	private static void buyTravelGiftL(AnimalData speaker, AnimalData listener, int option)
	{
		buyTravelGift(speaker, listener, option, GiftLowPrice);
	}

	private static void exeCancelDateReserve(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData	spk	= speaker.GetHuman;
		HumanData	lsn	= listener.GetHuman;
		// Allowed only while neither side has the leader or chaser mark that exeStartDate sets. A
		// date under way cannot be cancelled; only the reservation is cleared.
		if (spk != null && lsn != null && !spk.IsDateLeader && !spk.IsDateChaser && !lsn.IsDateLeader && !lsn.IsDateChaser)
		{
			// デートに出発済みの場合は取り消せないので、除外
			spk.TodayDate	= null;
			lsn.TodayDate	= null;
		}
	}

	// 送金コード処理
	private static void exePay500all(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData	spk	= speaker.GetHuman;
		HumanData	lsn	= listener.GetHuman;
		// Both sides are charged the same fee: 120 here and 60 in the next handler.
		const int	fee	= 120;
		if (spk != null && lsn != null)
		{
			spk.AddMoney(-fee);
			lsn.AddMoney(-fee);
		}
	}

	// 送金コード処理
	private static void exePay300all(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData	spk	= speaker.GetHuman;
		HumanData	lsn	= listener.GetHuman;
		const int	fee	= 60;
		if (spk != null && lsn != null)
		{
			spk.AddMoney(-fee);
			lsn.AddMoney(-fee);
		}
	}

	private static void exeGoIntroduce(AnimalData speaker, AnimalData listener, int option)
	{
		// The speaker walks over to start a talk with the friend FindIntroduce returns, if one
		// exists.
		FriendInfo	fi	= speaker.FindIntroduce();
		if (fi.IsExist)
		{
			speaker.StartTalkMove(fi.Data);
		}
	}

	private static void exeSetIntroduce(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData	spk	= speaker.GetHuman;
		HumanData	lsn	= listener.GetHuman;
		if (spk != null && lsn != null)
		{
			// option selects which introduction candidate the listener offers. The speaker gains 1
			// impression of that person, and if the person is in the speaker's friend list, that
			// entry is marked as introduced.
			HumanData	hd	= lsn.GetIntroduceIndex(spk, option);
			if (hd != null)
			{
				spk.AddImpression(hd, 1);

				int	sub		= spk.FindFriendIndex(hd.ManId);
				if (sub >= 0)
				{
					spk.ListFriends[sub].IsIntroduce	= true;
				}
			}
		}
	}

	private static void exeClearIntroduce(AnimalData speaker, AnimalData listener, int option)
	{
		if (speaker.ListFriends != null)
		{
			// Clears the introduced mark on every existing friend entry, then the listener's
			// introduction cache, so new introductions start fresh.
			for (int fi = 0; fi < speaker.ListFriends.Length; fi++)
			{
				if (speaker.ListFriends[fi].IsExist && speaker.ListFriends[fi].IsIntroduce)
				{
					speaker.ListFriends[fi].IsIntroduce = false;
				}
			}

			HumanData	hd	= listener.GetHuman;
			if (hd != null)
			{
				hd.CleanIntroduceCache();
			}
		}
	}

	/// <summary>
	/// 交代のために炉神団に弟子入りする
	/// </summary>
	private static void exeInheritStrikerFunc(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData db	= listener.GetHuman;
		HumanData sd	= speaker.GetHuman;
		if ((db != null) && (sd != null))
		{
			// A patriarch names the listener as new successor, while a current successor hands the
			// post to the listener; anyone else changes nothing.
			if (WorldData.Companys.Strikers.IsPatriarch(sd))
			{
				WorldData.Companys.Strikers.SetNewSuccessor(sd, db);
			}
			else if (WorldData.Companys.Strikers.IsSuccessor(sd))
			{
				WorldData.Companys.Strikers.ChangeSuccessor(sd, db);
			}
			else
			{
				return;
			}
		}
	}

	/// <summary>
	/// 恋人とのデート実行
	/// </summary>
	private static void exeLoverEvent(AnimalData speaker, AnimalData listener, int option)
	{
		ScheduleSystem.EventLabel	evt;
		// The spot the speaker has reached picks LoverDate01 to 08. Anywhere else no event is
		// recorded, but the date still ends and the kiss count still rises. Event owners are
		// passed listener first.
		if (speaker.IsArrivedRanch) {
			evt = ScheduleSystem.EventLabel.LoverDate01;
		}
		else if (speaker.IsArrivedStoneBridge) {
			evt = ScheduleSystem.EventLabel.LoverDate02;
		}
		else if (speaker.IsArrivedTavern) {
			evt = ScheduleSystem.EventLabel.LoverDate03;
		}
		else if (speaker.IsArrivedWaterFall) {
			evt = ScheduleSystem.EventLabel.LoverDate04;
		}
		else if (speaker.IsArrivedHugerock) {
			evt = ScheduleSystem.EventLabel.LoverDate05;
		}
		else if (speaker.IsArrivedThermae) {
			evt = ScheduleSystem.EventLabel.LoverDate06;
		}
		else if (speaker.IsArrivedToweroffortune) {
			evt = ScheduleSystem.EventLabel.LoverDate07;
		}
		else if (speaker.IsArrivedAtriumGarden) {
			evt = ScheduleSystem.EventLabel.LoverDate08;
		}
		else {
			evt = ScheduleSystem.EventLabel.Unknown;
		}

		if (evt != ScheduleSystem.EventLabel.Unknown) {
			makeEvent(evt, listener, speaker);
		}

		exitDate(speaker.GetHuman, listener.GetHuman);

		// デート実行
		incKissCount(speaker);
	}
	
	/// <summary>
	/// 新しく手をつなぐようになったデート
	/// </summary>
	private static void exeNewLoveEvent(AnimalData speaker, AnimalData listener, int option)
	{
		// A fixed event label for the first date after becoming lovers; the date then ends and the
		// speaker's kiss count rises.
		makeEvent(ScheduleSystem.EventLabel.LoverDate09, listener, speaker);
		exitDate(speaker.GetHuman, listener.GetHuman);

		// デート実行
		incKissCount(speaker);
	}

	/// <summary>
	/// 結婚への布石
	/// </summary>
	private static void exeProposeEvent(AnimalData speaker, AnimalData listener, int option)
	{
		makeEvent(ScheduleSystem.EventLabel.LoverDate10, listener, speaker);
		exitDate(speaker.GetHuman, listener.GetHuman);

		// デート実行
		incKissCount(speaker);
	}

	/// <summary>
	/// 大切な友人と遊ぶ
	/// </summary>
	private static void exeBestFriendEvent(AnimalData speaker, AnimalData listener, int option)
	{
		// The outing costs the friend 75; if the friend has less, the speaker pays the shortfall.
		// Example: with 30 the fee is 45, the speaker pays 45 and the friend pays 30, ending at 0.
		// With 100, fee stays 0 and the friend pays the full 75.
		int			fee	= 0;
		HumanData	fr	= listener.GetHuman;
		HumanData	sel	= speaker.GetHuman;
		if (fr.Money < 75) {
			fee	= 75 - fr.Money;
			sel.AddMoney(-fee);
		}
		fr.AddMoney(fee - 75);
		makeEvent(ScheduleSystem.EventLabel.PlayFriend, listener, speaker);
		exitDate(speaker.GetHuman, listener.GetHuman);
	}
	
	/// <summary>
	/// 晩酌OKを言った後
	/// </summary>
	private static void exeDrinkEvent(AnimalData speaker, AnimalData listener, int option)
	{
		makeEvent(ScheduleSystem.EventLabel.Drink, listener, speaker);
		exitDate(speaker.GetHuman, listener.GetHuman);
	}
	
	/// <summary>
	/// 子供と遊ぶ
	/// </summary>
	private static void exeChildEvent(AnimalData speaker, AnimalData listener, int option)
	{
		makeEvent(ScheduleSystem.EventLabel.ChildDate, listener, speaker);
		exitDate(speaker.GetHuman, listener.GetHuman);
	}
	
	/// <summary>
	/// 親が子を呼ぶ
	/// </summary>
	private static void exeOyakoEventOya(AnimalData speaker, AnimalData listener, int option)
	{
		ScheduleSystem.EventLabel	evt;
		// The waterfall, hot spring or tavern picks the event. The child-calls-parent handler
		// below uses the other two parent-date labels but the same tavern drink.
		if (speaker.IsArrivedWaterFall) {
			evt = ScheduleSystem.EventLabel.ParentDate1;
		}
		else if (speaker.IsArrivedThermae) {
			evt = ScheduleSystem.EventLabel.ParentDate3;
		}
		else if (speaker.IsArrivedTavern) {
			evt = ScheduleSystem.EventLabel.Drink2;
		}
		else {
			evt = ScheduleSystem.EventLabel.Unknown;
		}

		if (evt != ScheduleSystem.EventLabel.Unknown) {
			makeEvent(evt, listener, speaker);
		}

		exitDate(speaker.GetHuman, listener.GetHuman);
	}
	
	/// <summary>
	/// 子が親を呼ぶ
	/// </summary>
	private static void exeOyakoEventKo(AnimalData speaker, AnimalData listener, int option)
	{
		ScheduleSystem.EventLabel	evt;
		if (speaker.IsArrivedWaterFall) {
			evt = ScheduleSystem.EventLabel.ParentDate2;
		}
		else if (speaker.IsArrivedThermae) {
			evt = ScheduleSystem.EventLabel.ParentDate4;
		}
		else if (speaker.IsArrivedTavern) {
			evt = ScheduleSystem.EventLabel.Drink2;
		}
		else {
			evt = ScheduleSystem.EventLabel.Unknown;
		}

		if (evt != ScheduleSystem.EventLabel.Unknown) {
			makeEvent(evt, listener, speaker);
		}

		exitDate(speaker.GetHuman, listener.GetHuman);
	}

	/// <summary>
	/// キス実行
	/// </summary>
	private static void exeCountKiss(AnimalData speaker, AnimalData listener, int option)
	{
		incKissCount(speaker);
	}

	/// <summary>
	/// キス回数を加算
	/// </summary>
	private static void incKissCount(AnimalData mob)
	{
		// Non-humans have no kiss count, so nothing happens for them.
		if (mob.IsHuman) {
			mob.GetHuman.IncCountKiss();
		}
	}

	/// <summary>
	/// 遊び相手を強請る
	/// </summary>
	private static void exeGivePlay(AnimalData speaker, AnimalData listener, int option)
	{
		// Parent to child; giveUse accepts only a Toy in hand.
		HumanData spk	= speaker.GetHuman;		// 親
		HumanData lsn	= listener.GetHuman;	// 子供
		if ((spk != null) && (lsn != null)) {
			giveUse(spk, lsn, ItemType.Toy, true);
		}
	}

	/// <summary>
	/// 「あなたに気がつく」使用済みマークをクリア
	/// </summary>
	private static void exeClearDungeonExitMark(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData man	= listener.GetHuman;
		if (man != null) {
			// Only the listener's mark is cleared.
			man.ClearOutDungeon();
		}
	}

	/// <summary>
	/// 大人が赤ちゃんを抱っこする
	/// </summary>
	private static void exeHugBaby(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData spk	= speaker.GetHuman;
		HumanData lsn	= listener.GetHuman;
		if ((spk != null) && (lsn != null)) {
			// Whichever side is the adult, with a baby on the other side, gets the hug flag; other
			// pairs change nothing.
			if (spk.IsAdult && lsn.IsBaby) {
				spk.IsHugBabyActionFlag		= true;
			}
			else if (spk.IsBaby && lsn.IsAdult) {
				lsn.IsHugBabyActionFlag		= true;
			}
		}
	}

	/// <summary>
	/// 赤ちゃんを抱っこしてミルク
	/// </summary>
	private static void exeGiveHugMilk(AnimalData speaker, AnimalData listener, int option)
	{
		// The hug flag is set first, then the milk is given; each step checks its own conditions.
		exeHugBaby(speaker, listener, option);
		exeGiveMilk(speaker, listener, option);
	}

	/// <summary>
	/// 赤ちゃんを抱っこして玩具を授ける
	/// </summary>
	private static void exeGiveHugToy(AnimalData speaker, AnimalData listener, int option)
	{
		exeHugBaby(speaker, listener, option);
		exeGiveToy(speaker, listener, option);
	}

	/// <summary>
	/// エフェクト混成用
	/// </summary>
	private static void exeGiveGift(AnimalData speaker, AnimalData listener, int option)
	{
		// Another code for the plain give-and-use transfer.
		exeYouUseMyItem(speaker, listener, option);
	}

	/// <summary>
	/// 人間クエスト発生
	/// </summary>
	private static void exeHumanQuestReceive(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData hm	= listener.GetHuman;
		HumanData hu	= speaker.GetHuman;
		// Receive and request differ only in which side is the quest owner: here the listener owns
		// the quest, and in the request handler the speaker does.
		exeHumanQuestPC(hm, hu, option);
	}

	/// <summary>
	/// 人間クエスト回答
	/// </summary>
	private static void exeHumanQuestRequest(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData hm	= speaker.GetHuman;
		HumanData hu	= listener.GetHuman;
		exeHumanQuestPC(hm, hu, option);
	}

	/// <summary>
	/// 人間クエスト開始
	/// </summary>
	private static void exeHumanQuestPC(HumanData owner, HumanData receiver, int option)
	{
		// Only an NPC owner can give a quest to the player. option indexes the list from
		// ScanNewQuest, and a negative or out-of-range option starts nothing.
		if ((owner != null) && (receiver != null) && !owner.IsPlayer && receiver.IsPlayer && option >= 0)
		{
			List<uint> mqs = receiver.ScanNewQuest(owner);
			if ((mqs != null) && (mqs.Count > 0) && (option < mqs.Count)) {
				receiver.BeginQuest(mqs[option], owner);
			}
		}
	}

	/// <summary>
	/// 人間クエスト報酬
	/// </summary>
	private static void exeHumanQuestComplete(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData owner	= speaker.GetHuman;
		HumanData recv	= listener.GetHuman;
		if ((owner != null) && (recv != null) && recv.IsPlayer) {
			// option selects which of the player's current quests from this owner is completed.
			MasterQuest mq	= recv.GetCurrentHumanQuest(owner, option);
			if (mq != null) {
				recv.TalkMissionComplete(mq);
			}
		}
	}

	/// <summary>
	/// 釣りでデート
	/// </summary>
	private static void exeWithWorkFishing(AnimalData speaker, AnimalData listener, int option)
	{
		// The date ends first. The speaker then picks a fishing spot (unknown lets
		// StartFishingMove choose); only if that succeeds and gives a valid goal does the listener
		// follow to the same area. The farm, mine and herb handlers follow this same order.
		HumanData	owner	= speaker.GetHuman;
		HumanData	recv	= listener.GetHuman;
		if (owner != null && recv != null) {
			// デート成立
			exitDate(owner, recv);
			//スポットまで自由移動される
			bool	startFishingMove	= owner.StartFishingMove(AreaName.unknown);
			// スポットが有効の場合
			if(startFishingMove){
				AreaName	goalArea	= owner.GoalArea;
				if (AreaNameExt.IsEnable(goalArea)) {
					// 同じ場所へ移動を開始
					recv.StartFishingMove(goalArea);
				}
			}
		}
	}

	/// <summary>
	/// 農園でデート
	/// </summary>
	private static void exeWithWorkPlant(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData	owner	= speaker.GetHuman;
		HumanData	recv	= listener.GetHuman;
		if (owner != null && recv != null) {
			// デート成立
			exitDate(owner, recv);
			//スポットまで自由移動される
			bool	startFishingMove	= owner.StartPickupFree(AreaName.unknown);
			// スポットが有効の場合
			if (startFishingMove) {
				AreaName	goalArea	= owner.GoalArea;
				if (AreaNameExt.IsEnable(goalArea)) {
					// 同じ場所へ移動を開始
					recv.StartPickupFree(goalArea);
				}
			}
		}
	}

	/// <summary>
	/// 採掘現場でデート
	/// </summary>
	private static void exeWithWorkMine(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData	owner	= speaker.GetHuman;
		HumanData	recv	= listener.GetHuman;
		if (owner != null && recv != null) {
			// デート成立
			exitDate(owner, recv);
			//スポットまで自由移動される
			bool	startFishingMove	= owner.StartGetMine(AreaName.unknown);
			// スポットが有効の場合
			if (startFishingMove) {
				AreaName	goalArea	= owner.GoalArea;
				if (AreaNameExt.IsEnable(goalArea)) {
					// 同じ場所へ移動を開始
					recv.StartGetMine(goalArea);
				}
			}
		}
	}

	/// <summary>
	/// 素材集めでデート
	/// </summary>
	private static void exeWithWorkHerb(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData	owner	= speaker.GetHuman;
		HumanData	recv	= listener.GetHuman;
		if (owner != null && recv != null) {
			// デート成立
			exitDate(owner, recv);
			//スポットまで自由移動される
			bool	startFishingMove	= owner.StartGetHerb(AreaName.unknown);
			// スポットが有効の場合
			if (startFishingMove) {
				AreaName	goalArea	= owner.GoalArea;
				if (AreaNameExt.IsEnable(goalArea)) {
					// 同じ場所へ移動を開始
					recv.StartGetHerb(goalArea);
				}
			}
		}
	}

	//==============

	/// <summary>
	/// 友だちランク変換 大切な友人→友人
	/// </summary>
	private static void exeChangeFriend9(AnimalData speaker, AnimalData listener, int option)
	{
		changeFriendRank(speaker.GetHuman, listener.GetHuman, FriendRank.GoodFriend, FriendRank.Friends);
	}
	
	/// <summary>
	/// 友だちランク変換 友人→知り合い
	/// </summary>
	private static void exeChangeFriendA(AnimalData speaker, AnimalData listener, int option)
	{
		changeFriendRank(speaker.GetHuman, listener.GetHuman, FriendRank.Friends, FriendRank.Acquaintance);
	}

	//--------
	
	/// <summary>
	/// パネル開いてお買い物
	/// </summary>
	private static void exePanelShop1(AnimalData speaker, AnimalData listener, int option)
	{
		// The listener resumes walking before the shop panel opens and the talk panel closes.
		AreaRoot	ar	= AreaRoot.FindAreaRoot();
		if (ar != null) {
			listener.ResumeWalk();	// 動き出す
			
			ar.AddShopPanel(1, null);
			if (ar.TalkPanel != null) {
				ar.TalkPanel.Close();
			}
		}
	}

	/// <summary>
	/// 恋人解消コード
	/// </summary>
	private static void exeGoodByeLove(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData	spk	= speaker.GetHuman;
		// An adult speaker's lover is released back to friend on both sides, unless that lover is
		// already the speaker's fiance.
		if (spk != null && spk.IsAdult) {
			HumanData	lover	= spk.GetLover;
			// 婚約者でなければ恋人解除
			if (lover != null && !spk.IsFiance(lover)) {
				spk.Lover2Friend(lover, true);
				lover.Lover2Friend(spk, true);
			}
		}
	}

	/// <summary>
	/// 印象値リセット
	/// </summary>
	private static void exeResetImpression0(AnimalData speaker, AnimalData listener, int option)
	{
		// Resets only the speaker's impression of the listener; Execute then adds its usual 1
		// point each way.
		speaker.ResetImpression(listener);
	}

	/// <summary>
	/// 手持ちアイテムの消失
	/// </summary>
	private static void exeCleanHandItem(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData	hd	= speaker.GetHuman;
		if (hd != null) {
			// AddItem returns the remaining count. The hand display refreshes only when that count
			// reaches zero or below and the speaker is visible.
			ItemData	id	= hd.HandItem;
			if (id.IsExist) {
				// ０以下になったときは手元の表示を更新する
				if (hd.AddItem(id.Id, -1) <= 0) {
					if (hd.IsView) {
						hd.HumanObject.UpdateHandItem();
					}
				}
			}
		}
	}

	/// <summary>
	/// アイテムを使って名前を入力してもらう
	/// </summary>
	private static void exeRenameByItem(AnimalData speaker, AnimalData listener, int option)
	{
		AreaController	ac	= AreaController.Instance;
		if (ac != null) {
			// The rename goes through AreaController, which works on the listener.
			ac.RenameByItem(listener);
		}
	}

	/// <summary>
	/// おこづかい
	/// </summary>
	private static void exeGivePocketMoney(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData spk	= speaker.GetHuman;
		HumanData lsn	= listener.GetHuman;
		// option is the amount handed from speaker to listener; zero or negative amounts move
		// nothing.
		if (spk != null && lsn != null && option > 0) {
			spk.AddMoney(-option);
			lsn.AddMoney(option);
		}
	}

	/// <summary>
	/// 卵の使用コード
	/// </summary>
	private static void exeUseEgg(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData	man	= speaker.GetHuman;
		HumanData	you	= listener.GetHuman;
		if ((man != null) && (you != null)) {
			// Life values reset to three or seven LimitDay spans plus 10; for example, with
			// LimitDay 30 that gives 100 and 220. The partner with less Life counts as young, and
			// a tie makes the listener young.
			int	resetDayY	= (GameDate.LimitDay * 3) + 10;
			int	resetDayO	= (GameDate.LimitDay * 7) + 10;

			HumanData	resultY;
			HumanData	resultO;
			if (man.Life < you.Life) {
				resultY	= man;
				resultO	= you;
			}
			else {
				resultY	= you;
				resultO	= man;
			}

			// Each partner is reset only when IsLifeOver2Year or IsLifeOver6Year is false for
			// them. One unit of logicCandy is then taken from the speaker, or from the listener if
			// the speaker has none.
			if (!resultY.IsLifeOver2Year) {
				resultY.Life	= resetDayY;
			}
			if (!resultO.IsLifeOver6Year) {
				resultO.Life	= resetDayO;
			}

			const uint	logicCandy	= 4407;
			if (man.CountItem(logicCandy) > 0) {
				man.AddItem(logicCandy, -1);
			}
			else if (you.CountItem(logicCandy) > 0) {
				you.AddItem(logicCandy, -1);
			}
		}
	}

	/// <summary>
	/// 棒付きキャンディ
	/// </summary>
	private static uint[] listCandys	= { 1602, 1604, 1608, 1612, 1617, 1618, 1619, 1620 };
	private static void exeGiveCandy(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData	hd	= listener.GetHuman;
		if (hd != null) {
			// A random entry of listCandys is added to the listener and put in hand.
			uint	id	= listCandys[UnityUtility.RangeRandom(0, listCandys.Length)];
			hd.AddItem(id, 1);
			hd.SetHandItem(id);
		}
	}

	/// <summary>
	/// 幻獣にフードをあげる
	/// </summary>
	private static void exeGiveImuFood(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData	man	= speaker.GetHuman;
		// Only for a human speaker and a creature listener, and only ImuFood in hand is accepted.
		if ((man != null) && listener.IsImu) {
			giveUse(man, listener, ItemType.ImuFood, true);
			saveFlag	= true;
		}
	}

	/// <summary>
	/// 幻獣と仲良しになる
	/// </summary>
	private static void exeFriendImu(AnimalData speaker, AnimalData listener, int option)
	{
		ImuData		imu	= null;
		HumanData	man	= null;
		// Either side may be the creature, and the other side is taken as the human. The creature
		// gets the human as owner, and the human's rank toward it moves from Acquaintance to
		// Friends, only while the human is living.
		if (speaker.IsImu) {
			imu		= speaker.GetImu;
			man		= listener.GetHuman;
		}
		else {
			imu		= listener.GetImu;
			man		= speaker.GetHuman;
		}
		if ((imu != null) && (man != null) && man.IsLiving) {
			imu.SetOwner(man);
			man.ChangeFriendRank(imu, FriendRank.Acquaintance, FriendRank.Friends);
			saveFlag	= true;
		}
	}

	/// <summary>
	/// 幻獣の繋がりを解除
	/// </summary>
	private static void exeCancelFriendImu(AnimalData speaker, AnimalData listener, int option)
	{
		ImuData		imu	= null;
		HumanData	man	= null;
		if (speaker.IsImu) {
			imu		= speaker.GetImu;
			man		= listener.GetHuman;
		}
		else {
			imu		= listener.GetImu;
			man		= speaker.GetHuman;
		}
		// Undoes the bond: the creature drops the human, and the rank moves from Friends back to
		// Acquaintance.
		if ((imu != null) && (man != null)) {
			imu.RemoveFriend(man);
			man.ChangeFriendRank(imu, FriendRank.Friends, FriendRank.Acquaintance);
		}
	}

	/// <summary>
	/// 装飾品をはがす
	/// </summary>
	private static void exeFreeHead(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData	hd	= speaker.GetHuman;
		uint		ci	= 0;
		if (hd != null && hd.IsPlayer == false) {
			ci = hd.GetCurrentAccessory(AccessoryType.Head);
		}
		speaker.RemoveAccessory(AccessoryType.Head);
		if (ci != 0) {
			hd.AddItem(ci, -1);
		}
	}

	/// <summary>
	/// 幻獣を染める
	/// </summary>
	private static void exeGiveImuDye(AnimalData speaker, AnimalData listener, int option)
	{
		giveUse(speaker, listener, ItemType.ImuDye, true);
	}

	/// <summary>
	/// 性格変更アイテムを使用して性格を変える
	/// </summary>
	private static void exeChangeYouPersonal(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData	spk	= speaker.GetHuman;
		HumanData	lsn	= listener.GetHuman;
		// Only the player holding a Personality item can open the panel for the listener.
		if ((spk != null) && (lsn != null) && spk.IsPlayer && (spk.HandItemType == ItemType.Personality)) {
			AreaRoot	ar	= AreaRoot.FindAreaRoot();
			if (ar != null) {
				ar.AddPersonalityChangePanel(spk.HandItem.Item, lsn, 0, null);
			}
		}
	}

	/// <summary>
	/// エンチャント変更
	/// </summary>
	private static void exeEnchantChange(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData	spk	= speaker.GetHuman;
		// The item is consumed as soon as the enchant panel opens, and the hand display refreshes
		// if the player is visible.
		if ((spk != null) && spk.IsPlayer && (spk.HandItemId == 4901)) {
			AreaRoot	ar	= AreaRoot.FindAreaRoot();
			if (ar != null) {
				ar.AddEnchantChangeListPanel(listener, 0, null);
				spk.AddItem(4901, -1);
				if (spk.IsView) {
					spk.HumanObject.UpdateHandItem();
				}
			}
		}
	}

	/// <summary>
	/// 性別の変更
	/// </summary>
	private static void exeFetusSexChange(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData	spk	= speaker.GetHuman;
		HumanData	lsn	= listener.GetHuman;
		if ((spk != null) && (lsn != null) && spk.IsPlayer && (spk.HandItemId == 4412)) {
			HumanData	target;
			// The pregnant one is chosen, speaker first and then listener. Each unborn child whose
			// sex actually changes gets a new name for that sex.
			if (spk.IsFemale && spk.IsPregnancy) {
				target	= spk;
			}
			else if (lsn.IsFemale && lsn.IsPregnancy) {
				target	= lsn;
			}
			else {
				target	= null;
			}
			if (target != null) {
				List<HumanData>	babys	= target.GetBabys(true);
				if (babys != null) {
					// option carries the SexCode to give. Unknown changes nothing and keeps the
					// item.
					ProfileData.SexCode	sex = (ProfileData.SexCode)option;
					if (sex != ProfileData.SexCode.Unknown) {
						foreach (HumanData hd in babys) {
							if (hd.Profile.ChangeSex(sex) == true) {
								hd.Profile.Rename(NameData.Name(sex));
							}
						}
						// The item is consumed and the player saved only after a valid sex was
						// applied.
						spk.AddItem(4412, -1, true);
						if (spk.IsView) {
							spk.HumanObject.UpdateHandItem();
						}
						WorldData.SetDisableSimleSavePC();
						WorldData.SavePC(true, false);
					}
				}
			}
		}
	}

	/// <summary>
	/// 顔スタイルを変更する
	/// </summary>
	private static void exeChangeYouFace(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData	spk	= speaker.GetHuman;
		HumanData	lsn	= listener.GetHuman;
		// Only the player holding this item opens the face panel.
		if ((spk != null) && (lsn != null) && spk.IsPlayer && (spk.HandItemId == 2501)) {
			AreaRoot	ar	= AreaRoot.FindAreaRoot();
			if (ar != null) {
				ar.AddFaceChangePanel(spk, lsn, 0, null);
			}
		}
	}

	/// <summary>
	/// 腰のアクセサリーを外す
	/// </summary>
	private static void exeFreeHip(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData	hd	= speaker.GetHuman;
		uint		ci	= 0;
		if (hd != null && hd.IsPlayer == false) {
			ci = hd.GetCurrentAccessory(AccessoryType.Hip);
		}
		speaker.RemoveAccessory(AccessoryType.Hip);
		if (ci != 0) {
			hd.AddItem(ci, -1);
		}
	}

	/// <summary>
	/// 着替える
	/// </summary>
	private static void exeReturnCostume(AnimalData speaker, AnimalData listener, int option)
	{
		// Returns the speaker's costume to the listener. When pc (IsGaveCostume) is set, the
		// costume was the player's gift, so only the worn setting is cleared and no item moves.
		HumanData	hd	= listener.GetHuman;
		if (hd != null) {
			if ((speaker.IsHuman == true) || (speaker.IsImu == true)) {
				uint	ci	= speaker.CurrentCostumeItemId;
				bool	pc	= speaker.IsGaveCostume;
				if ((ci != 0) && speaker.SetCostume(0)) {
					if (speaker.IsView) {
						speaker.ViewObject.ReloadModel();
					}
					// A creature handing back to the player always moves the item and shows a
					// notice. Otherwise the listener gains one unit and a human speaker loses one.
					if (speaker.IsImu && hd.IsPlayer) {		// 幻獣からPCに返すなら
						pc	= false;
						speaker.TelopBackCostume(ci);
					}

					if (pc) {
						// 設定の変更だけで終わらせる
					}
					else {
						hd.AddItem(ci, 1);
						if (speaker.IsHuman) {
							HumanData	sd	= speaker.GetHuman;
							if (sd != null) {
								sd.AddItem(ci, -1);		// 自分の装備だった場合は個数もマイナス
							}
						}
					}
					saveFlag	= true;
				}
			}
		}
	}

	/// <summary>
	/// アクセサリーを返す
	/// </summary>
	private static void returnAccessory(AnimalData speaker, AnimalData listener, AccessoryType aType)
	{
		// The accessory version of the costume return, per slot. IsGiveAccessoryPC plays the role
		// of the player-gift check, and the creature-to-player case again forces the item to move.
		HumanData	hd	= listener.GetHuman;
		if (hd != null) {
			if ((speaker.IsHuman == true) || (speaker.IsImu == true)) {
				uint	ai	= speaker.GetCurrentAccessory(aType);
				if (ai != 0) {
					bool	pc	= speaker.IsGiveAccessoryPC(aType);
					speaker.RemoveAccessory(aType);
					if (speaker.IsImu && hd.IsPlayer) {
						pc	= false;
						speaker.TelopBackCostume(ai);
					}

					if (pc) {
						// 設定の変更だけで終わらせる
					}
					else {
						hd.AddItem(ai, 1);
						HumanData	sd	= speaker.GetHuman;
						if (sd != null) {
							sd.AddItem(ai, -1);		// 自分の装備だった場合は個数もマイナス
						}
					}
					saveFlag	= true;
				}
			}
		}
	}

	/// <summary>
	/// 眼鏡を返してもらう
	/// </summary>
	private static void exeReturnGlass(AnimalData speaker, AnimalData listener, int option)
	{
		// The glasses, shoulder, head and hip handlers differ only in the slot passed.
		returnAccessory(speaker, listener, AccessoryType.Glass);
	}

	/// <summary>
	/// 肩掛けを返してもらう
	/// </summary>
	private static void exeReturnShoulder(AnimalData speaker, AnimalData listener, int option)
	{
		returnAccessory(speaker, listener, AccessoryType.Shoulder);
	}

	/// <summary>
	/// 帽子を返してもらう
	/// </summary>
	private static void exeReturnHead(AnimalData speaker, AnimalData listener, int option)
	{
		returnAccessory(speaker, listener, AccessoryType.Head);
	}

	/// <summary>
	/// リボンを返してもらう
	/// </summary>
	private static void exeReturnHip(AnimalData speaker, AnimalData listener, int option)
	{
		returnAccessory(speaker, listener, AccessoryType.Hip);
	}

	/// <summary>
	/// 起床処理
	/// </summary>
	private static void exeYouGetupBed(AnimalData speaker, AnimalData listener, int option)
	{
		// A visible listener plays the get-up at its current point, while a hidden one simply goes
		// to standing idle; both then reset their action.
		HumanData	lsn	= listener.GetHuman;
		if (lsn != null) {
			if (lsn.IsView) {
				lsn.ViewObject.GetUp(lsn.NowPoint.Point);
			}
			else {
				lsn.SetIdle(AnimalData.IdleCode.Standing);
			}
			lsn.ResetAction();
		}
	}

	/// <summary>
	/// 他人から飴を貰うと裏で飴が増える
	/// </summary>
	private static void exeGiveBagFood(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData	man	= speaker.GetHuman;
		if (man != null) {
			// option picks the food through GetPickupFood. It goes into the speaker's hand, so
			// that giveUse, filtered to Food, moves that exact item into the listener's inventory
			// without use.
			MasterItem	mi	= man.GetPickupFood(option);
			if (mi != null) {
				if(mi.Id != man.HandItemId)
					man.SetHandItem(mi.Id, false);
				giveUse(speaker, listener, ItemType.Food, false);
			}
		}
	}

	/// <summary>
	/// 他人から弁当を貰うと裏で弁当が増える
	/// </summary>
	private static void exeGiveBagLunch(AnimalData speaker, AnimalData listener, int option)
	{
		giveLunchUse(speaker, listener, option, false);
	}

	/// <summary>
	/// 相手にアイテムを譲渡する（共通）
	/// </summary>
	private static void giveLunchUse(AnimalData speaker, AnimalData listener, int option, bool use)
	{
		// The lunch version picks through GetPickupLunch; use decides whether the listener eats it
		// straight away.
		HumanData	man	= speaker.GetHuman;
		if (man != null) {
			MasterItem	mi	= man.GetPickupLunch(option);
			if (mi != null) {
				if (mi.Id != man.HandItemId)
					man.SetHandItem(mi.Id, false);
				giveUse(speaker, listener, ItemType.Food, use);
			}
		}
	}


	/// <summary>
	/// 他人から飴を貰うと裏で飴が増える
	/// </summary>
	private static void exeGiveBagSweets(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData	man	= speaker.GetHuman;
		if (man != null) {
			// The sweets version picks through GetPickupSweets and only hands the item over.
			MasterItem	mi	= man.GetPickupSweets(option);
			if (mi != null) {
				if (mi.Id != man.HandItemId)
					man.SetHandItem(mi.Id, false);
				giveUse(speaker, listener, ItemType.Food, false);
			}
		}
	}

	/// <summary>
	/// 他人から弁当を貰うと裏で弁当が増える
	/// </summary>
	private static void exeGiveEatBagLunch(AnimalData speaker, AnimalData listener, int option)
	{
		giveLunchUse(speaker, listener, option, true);
	}

	/// <summary>
	/// 料理を作る
	/// </summary>
	private static ItemData pickipMakeFood(bool isLunch, HumanData you)
	{
		// Filters master items by id range, one excluded id, non-event, child-edible and table
		// food; isLunch keeps only lunch items. The chosen dish is created, added to the person
		// and put in hand. ItemData.None comes back when nothing qualifies.
		if (you != null) {
			List<MasterItem>	itemList	= Master.Item;
			if (itemList != null) {
				// アイテムのマスターからイベントアイテム以外の子供が食べられる料理を探す
				List<MasterItem>	list	= itemList.FindAll((MasterItem f) => {
					return (f.Id >= 1300 && f.Id < 1800 && f.Id != 543 && !f.IsEvent && f.IsChild && f.IsTableFood);
				});
				if (list != null && list.Count > 0) {
					// isLunchがTrueなら昼食用以外を除外する
					if (isLunch) {
						list.RemoveAll((MasterItem f) => {
							return    (f.IsLunch == false);
						});
					}
					if (list != null && list.Count > 0) {
						// 候補になる料理からランダムで一つ選ぶ
						MasterItem	mi	= list[UnityUtility.RangeRandom(0, list.Count)];
						ItemData	id	= new ItemData(mi.Id, 1);
						if (id.IsExist) {
							you.AddItem(id);
							you.SetHandItem(id);
							return id;
						}
					}
				}
			}
		}
		return ItemData.None;
	}

	/// <summary>
	/// 料理エフェクト
	/// </summary>
	private static void exeGiveMakeFood(AnimalData speaker, AnimalData listener, int option)
	{
		pickipMakeFood(false, listener.GetHuman);
	}

	/// <summary>
	/// 弁当エフェクト
	/// </summary>
	private static void exeGiveMakeLunch(AnimalData speaker, AnimalData listener, int option)
	{
		pickipMakeFood(true, listener.GetHuman);
	}

	/// <summary>
	/// イベントを作れるか?
	/// </summary>
	private static bool isMakeEvent
	{
		// A pending event needs a label and both owners.
		get {
			return          ( eventLabel != ScheduleSystem.EventLabel.Unknown )
						&& ( eventOwner1 != null ) && ( eventOwner2 != null );
		}
	}

	/// <summary>
	/// イベントシーケンスの初期化
	/// </summary>
	private static void clearEvent()
	{
		// Resets the pending event so that StartEvent will not fire it twice.
		eventLabel	= ScheduleSystem.EventLabel.Unknown;
		eventOwner2	= null;
		eventOwner1	= null;
	}

	/// <summary>
	/// イベントシーケンスの起動
	/// </summary>
	private static void makeEvent(ScheduleSystem.EventLabel evtLabel, AnimalData owner1, AnimalData owner2)
	{
		// A later call before StartEvent overwrites any event still pending.
		eventLabel	= evtLabel;
		eventOwner1	= owner1;
		eventOwner2	= owner2;
	}
	
	/// <summary>
	/// イベントシーケンスの実行
	/// </summary>
	public static void StartEvent()
	{
		// Does nothing without a complete pending event.
		if (!isMakeEvent) {
			return;
		}

		// 一日の開始イベントの場合はブッキングしないように処理をスキップする
		if (WorldData.SaveData.Today.IsBeforeStart) {
			// ブッキング防止
		} else if(!eventOwner1.IsActive && !eventOwner2.IsActive) {
			// どちらもアクティブでなければパネルにしない
		}
		// どちらかのキャラがプレイヤーの場合はパネルイベントとして登録する
		else if (eventOwner1.IsPlayer || eventOwner2.IsPlayer) {
			// A panel event is made only when the day has started, at least one owner is active, a
			// player is involved and AreaController exists. Every other case falls through to the
			// silent path below.
			AreaController	ac	= AreaController.Instance;
			if (ac != null) {
				ac.MakeEvent(GameSystem.Instance.ScheduleManager.GetPrefabName(eventLabel), eventOwner1.GetHuman, eventOwner2.GetHuman);
				clearEvent();
				return;
			}
		}

		// AddTalkEventArg　で追加イベントをイベント引数スタックに送る
		// SendMessage　でスケジュールシステムに通知を送る
		// クリア
		string	evmName	= eventLabel.ToString();
		// The silent path pushes the owners as event arguments, then sends the label with the
		// silentEvent prefix to the schedule manager. The pending event is cleared on both paths.
		GameSystem.Instance.ScheduleManager.AddTalkEventArg(evmName, eventOwner1, eventOwner2);
		GameSystem.Instance.ScheduleManager.SendMessage("silentEvent" + evmName);

		clearEvent();
	}

	//--------------------------------------------------------------------------------------------
	// 会話エフェクト実行
	//--------------------------------------------------------------------------------------------

	/// <summary>
	/// 会話エフェクト実行
	/// </summary>
	public static bool Execute(int code, AnimalData speaker, AnimalData listener, int option)
	{
		// Codes at or above the table size do nothing. While skipping, any effect involving the
		// player is suppressed. The method returns false on every path.
		if( code < funcTables.Length )
		{
			if( WorldData.IsSkipping )
			{
				if( speaker.IsPlayer || listener.IsPlayer )
				{
					return false;
				}
			}

			funcDelegate	func	= funcTables[code];
			if( func != null )
			{
				// saveFlag is cleared before each handler, so only this handler's transfers
				// trigger a save. Every effect that runs also adds 1 impression each way
				// afterwards.
				saveFlag = false;
				func( speaker, listener, option );
				speaker.AddImpression(listener, 1);
				listener.AddImpression(speaker, 1);
				if( saveFlag )
				{
					// The save happens only when a player took part.
					if( speaker.IsPlayer || listener.IsPlayer ) {
						WorldData.SetDisableSimleSavePC();
						WorldData.SavePC(true, false);
					}
				}
			}
		}
		return false;
	}

	//--------------------------------------------------------------------------------------------
	// 自分自身で呼び出す
	//--------------------------------------------------------------------------------------------
	private static void closeTalkPanel()
	{
		// Used after handlers that hand control to a battle.
		AreaRoot	ar	= AreaRoot.FindAreaRoot();
		if (ar != null) {
			if (ar.TalkPanel != null) {
				ar.TalkPanel.Close();
			}
		}
	}

	//--------------------------------------------------------------------------------------------
	//	初期化データ
	//--------------------------------------------------------------------------------------------
	static TalkEffect()
	{
		// Each array position is the effect code Execute uses, so entries must stay in order;
		// inserting or removing one shifts every later code.
		funcTables = new funcDelegate[]
		{
			exeNone,								//   0:
			exeReservedDate,						//   1:
			exeStartDate,							//   2:
			exeExitDate,							//   3:
			exeNewPriestMaster,						//   4:
			exeNewMikoMaster,						//   5:
			exeNewPriestSlave,						//   6:
			exeNewMikoSlave,						//   7:
			exeNewLover,							//   8:
			exeStepupLove2,							//   9:
			exeStepupLove3,							//  10:
			exeStepupLove4,							//  11:
			exeEngage,								//  12:
			exeMarriage,							//  13:
			exeMakeChild,							//  14:
			exeLikeImpression,						//  15:
			exeChallengeEngage,						//  16:
			exeSwapPC,								//  17:
			exeBattle,								//  18:
			exeChangeFriend1,						//  19:
			exeChangeFriend2,						//  20:
			exeChangeFriend3,						//  21:
			exeChangeFriend4,						//  22:
			exeChangeFriend5,						//  23:
			exeChangeFriend6,						//  24:
			exeChangeFriend7,						//  25:
			exeChangeFriend8,						//  26:
			exeYouEquipCostume,						//  27: 贈った衣装に着替える
			exeYouEquipAccessory,					//  28: 贈ったアクセサリーを身につける
			exeYouUseMyItem,						//  29: 譲り受けたものを使う
			exeGiveItem,							//  30: 譲り受けたものをインベントリに入れる
			exeYouChangeColor,						//  31: 染色
			exeYouChangeStyle,						//  32: 髪型を整える
			exeMoveCopy,							//  33: 相手のいるエリアに移動する
			exeAddMember,							//  34: ダンジョンの同行者に指定する
			exeCarryBaby,							//  35: 子供を抱っこする
			exeSaleHandItem,						//  36: アイテムの売却
			exeNewQuestLibrary,						//  37: 図書館でクエスト開始
			exeNewQuestTavern,						//  38: 居酒屋でクエスト開始
			exeEndQuestLibrary,						//  39: 図書館でクエストの来訪確認
			exeEndQuestTavern,						//  40: 居酒屋でクエストの来訪確認
			exeTakeOffCostume,						//  41: 衣装を脱ぐ
			exeTakeOffAccessory1,					//  42: メガネを外す
			exeStartDateSpeaker,					//  43: デート開始（話者側）
			exeUpImpNormal,							//  44: 印象値が増える:小
			exeDownImpNormal,						//  45: 印象値が下がる:小
			exeUpImpGrate,							//  46: 印象値が増える:大
			exeDownImpGrate,						//  47: 印象値が下がる:大
			exeSetDictionary,						//  48: 辞書に俺の名前を書く
			exeGiveMilk,							//  49: ママ効果のある飲食物を授ける
			exeGiveToy,								//  50: 玩具を授ける
			exeTakeOffAccessory2,					//  51: 肩掛けを外す
			exeReportPregnancy,						//  52: 妊娠報告の台詞フラグを再生済にする
			exeReportBornLeft5day,					//  53: 出産報告５日目の台詞フラグを再生済にする
			exeReportKitoku5day,					//  54: 子守報告５日目の台詞フラグを再生済にする
			exeInheritStrikerEvent,					//  55: 炉神団の継承イベント
			exeSaveDungeon,							//  56: ダンジョンメンバーを保存する
			exeDropDungeon,							//  57: ダンジョンメンバー解除
			exeChangePeople,						//  58: 旅人交代
			exeWantMarry,							//  59: 捕まったときに再確認フラグを設定する
			exeUpHappy20,							//  60
			exeUpHungry,							//  61
			exeBadSmell,							//  62
			buyTravelGiftH,							//  63: お店で商品を購入する
			buyTravelGiftR,							//  64: お店で商品を購入する
			buyTravelGiftL,							//  65: お店で商品を購入する
			exeCancelDateReserve,					//  66: 予約のキャンセル
			exePay500all,							//  67: 両者から120を取る
			exePay300all,							//  68: 両者から60を取る
			exeGoIntroduce,							//  69: 印象の高い人を呼ぶ
			exeSetIntroduce,						//  70: フレンドデータにフラグを設定する
			exeClearIntroduce,						//  71: 紹介キャッシュのクリア
			exeInheritStrikerFunc,					//  72: 炉神団の弟子入り先変更
			exeLoverEvent,							//  73: デートイベント通常
			exeNewLoveEvent,						//  74: デートイベント ９９で恋人になった
			exeProposeEvent,						//  75: デートイベント プロポーズ成立
			exeBestFriendEvent,						//  76: デートイベント 大切な友人と遊ぶ
			exeDrinkEvent,							//  77: デートイベント 晩酌
			exeChildEvent,							//  78: デートイベント 子供と遊ぶ
			exeOyakoEventOya,						//  79: デートイベント 親子デート
			exeOyakoEventKo,						//  80: デートイベント 子供が親を呼ぶ
			exeCountKiss,							//  81: キス回数を加算
			exeGivePlay,							//  82: 玩具（遊び道具）をせびる
			exeClearDungeonExitMark,				//  83: 「あなたに気がつく」使用済みマークをクリア
			exeHugBaby,								//  84: 赤ちゃんを抱っこする
			exeGiveHugMilk,							//  85: ミルクを授ける
			exeGiveHugToy,							//  86: おもちゃを授ける
			exeGiveGift,							//  87: ギフトアイテムを授ける
			exeHumanQuestReceive,					//  88: 人のクエストを受ける
			exeHumanQuestRequest,					//  89: 人のクエストを手渡す
			exeHumanQuestComplete,					//  90: 人のクエストの完了報酬
			exeWithWorkFishing,						//  91: 人誘釣り
			exeWithWorkPlant,						//  92: 人誘す農作
			exeWithWorkMine,						//  93: 人誘す採掘
			exeWithWorkHerb,						//  94: 人誘す薬草
			exeChangeFriend9,						//  95: 友だちランク変換 大切な友人→友人
			exeChangeFriendA,						//  96: 友だちランク変換 友人→知り合い
			exePanelShop1,							//  97: パネルを開いてお買い物する
			exeGoodByeLove,							//  98: 正式な恋人（真実の愛）を解消する
			exeResetImpression0,					//  99: 印象値リセット
			exeCleanHandItem,						// 100: 手持ちアイテムの消失
			exeRenameByItem,						// 101: アイテムを使って名前を入力してもらう
			exeGivePocketMoney,						// 102: おこづかい
			exeUseEgg,								// 103: 卵使用コード
			exeGiveCandy,							// 104: 棒付きキャンディ
			exeGiveImuFood,							// 105: 幻獣にフードをあげる
			exeFriendImu,							// 106: 幻獣と仲良し
			exeCancelFriendImu,						// 107: 幻獣と友人解除
			exeFreeHead,							// 108: 帽子を外す
			exeGiveImuDye,							// 109: 幻獣を染める
			exeChangeYouPersonal,					// 110: 性格を変更する
			exeEnchantChange,						// 111: エンチャントを変更する
			exeFetusSexChange,						// 112: 胎児の性別を変更する
			exeChangeYouFace,						// 113: 顔を変更する
			exeFreeHip,								// 114: 腰のアクセサリーを外す
			exeReturnCostume,						// 115: 交換衣装を返してもらう
			exeReturnGlass,							// 116: 交換グラスを返してもらう
			exeReturnShoulder,						// 117: 交換肩掛けを返してもらう
			exeReturnHead,							// 118: 交換帽子を返してもらう
			exeReturnHip,							// 119: 交換リボンを返してもらう
			exeYouGetupBed,							// 120: ベッドから起こしてもらう
			exeGiveBagFood,							// 121: 他人から飴を貰うと裏で飴が増える
			exeGiveBagLunch,						// 122: 他人から弁当を貰うと裏で弁当が増える
			exeGiveBagSweets,						// 123: 他人からお菓子を貰うと裏でお菓子が増える
			exeGiveEatBagLunch,						// 124: 他人から弁当を貰うと裏で弁当が増える（自分が食べる）
			exeGiveMakeFood,						// 125: 料理を作る
			exeGiveMakeLunch,						// 126: 弁当を作ってもらう
		};

		// GetDungeonList loads the dungeon table lazily on first use.
		jsonDungeonList	= null;

		listCandys		= new uint[]{ 1602, 1604, 1608, 1612, 1617, 1618, 1619, 1620 };
	
		// セーブフラグ
		saveFlag = false;
	}

	
	//--------------------------------------------------------------------------------------------
	// クラス変数
	//--------------------------------------------------------------------------------------------

	private static ScheduleSystem.EventLabel	eventLabel	 = ScheduleSystem.EventLabel.Unknown;
	/// <summary>
	/// The pending event that makeEvent sets and StartEvent consumes, shared by all handlers.
	/// </summary>
	private static AnimalData					eventOwner1	 = null;
	private static AnimalData					eventOwner2	 = null;

	/// <summary>
	/// Set by handlers that move items, and read by Execute to decide whether to save the player.
	/// </summary>
	private static bool	saveFlag = false;
}
