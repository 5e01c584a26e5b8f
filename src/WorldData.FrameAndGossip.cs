using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class WorldData {
	#region Frame

	/// <summary>
	/// Frames drawn in the last measured second; ThinkNPC.EscapeNPC scales its work by it.
	/// </summary>
	public static int FrameCount { get { return viewFrameCount; } }

	/// <summary>
	/// Called every frame from GameSystem. Measures the frame rate, then draws the animals waiting
	/// in the delayed-draw queue: those marked for battle at once, the others one per frame.
	/// </summary>
	public static void TickFrame(float delta) {
		// フレームレート計測
		secFrame += delta;
		countFrame++;
		if(secFrame >= 1.0f) {
			viewFrameCount = Mathf.RoundToInt(countFrame / secFrame);
			countFrame = 0;
			secFrame = 0.0f;
		}

		// 遅延描画(ダンジョンはパーティを自前で描く)
		if(listBattleFast == null && (listWaitDraw == null || listWaitDraw.Count == 0)) {
			return;
		}
		AreaController c = AreaController.Instance;
		if(c == null || GameSystem.Instance.IsSceneChangeNow) {
			return;
		}
		if(listBattleFast != null) {
			foreach(AnimalData ad in listBattleFast) {
				CancelWaitDraw(ad);
				drawDelayView(c, ad);
			}
			listBattleFast = null;
		}
		if(listWaitDraw != null && listWaitDraw.Count > 0) {
			AnimalData ad = listWaitDraw[0];
			listWaitDraw.RemoveAt(0);
			drawDelayView(c, ad);
		}
	}

	/// <summary>
	/// The player is drawn by the controller itself; an animal already drawn, gone, hidden or no
	/// longer in the scene's area is dropped without a view.
	/// </summary>
	private static void drawDelayView(AbstractController c, AnimalData ad) {
		if(ad != null && !ad.IsPlayer && ad.ViewObject == null && ad.IsLiving && !ad.IsHide && ad.NowArea.IsEqual(c.CurrentArea)) {
			c.AddCharacter(ad);
		}
	}

	/// <summary>
	/// Draws an animal that is still waiting in the delayed-draw queue at once. False when it was
	/// not waiting or cannot be drawn here.
	/// </summary>
	public static bool WakeUpDelays(AnimalData ad) {
		if(IsDelayDrawing(ad)) {
			CancelWaitDraw(ad);
			AreaController c = AreaController.Instance;
			if(c != null) {
				drawDelayView(c, ad);
				return ad.ViewObject != null;
			}
		}
		return false;
	}

	/// <summary>
	/// Scene loading waits on this: true once the player's view is ready, or when there is no player
	/// or the player is not in the area being loaded, or that area is a dungeon (the player is drawn
	/// there only with the party, after the party panel the dungeon opens with).
	/// </summary>
	public static bool TestFinishedDrawPC() {
		HumanData pc = PlayerData;
		if(pc == null || pc.IsView || AreaData.IsDungeon(LoadCurrentAreaName)) {
			return true;
		}
		return !pc.NowArea.IsEqual(LoadCurrentAreaName);
	}

	#endregion

	#region Area

	/// <summary>
	/// Called when the area scene has been set up with the player: lists every living, visible
	/// animal of the area (queueing those without a view for delayed drawing) and takes the area's
	/// gardens.
	/// </summary>
	public static void AreaJumpPlayer(AreaName area) {
		currentAreaAnimals = new List<AnimalData>();
		if(listWaitDraw == null) {
			listWaitDraw = new List<AnimalData>();
		}
		foreach(AnimalData animal in DictAnimals.Values) {
			if(animal.NowArea.IsEqual(area) && animal.IsLiving && !animal.IsHide) {
				AppendCurrentAreaAnimals(animal);
			}
		}
		currentAreaGardens = FarmDatas.Find(area);
	}

	public static List<GardenData> CurrentAreaGardens { get { return currentAreaGardens; } }

	public static void InitializeGarden() {
		FarmDatas = new FarmData();
		currentAreaGardens = new List<GardenData>();
	}

	#endregion

	#region Skip

	public static bool IsSkipping {
		get { return isSkipping; }
		set { isSkipping = value; }
	}

	/// <summary>
	/// Skips to the end of the current hour: each koku stepped runs the NPCs once, and on the last
	/// koku the clock is left just short of the hour so the normal timer crosses it.
	/// </summary>
	public static void ExecuteSkip() {
		GameDate today = SaveData.Today;
		SaveData.IsChanged = true;
		bool last;
		do {
			last = today.SkipKoku();
			ThinkNPC.ExecuteNPC();
			ThinkNPC.BackgroundNPC();
		} while(!last);
	}

	#endregion

	#region Weather

	private static void initWeathers() {
		Weathers = new Dictionary<AreaData.WeatherZone, WeatherData>();
		foreach(AreaData.WeatherZone zone in Enum.GetValues(typeof(AreaData.WeatherZone))) {
			if(zone != AreaData.WeatherZone.Unknown) {
				Weathers[zone] = new WeatherData(zone);
			}
		}
		changedWeather = true;
	}

	/// <summary>
	/// Draws new weather for every zone; called on each new hour.
	/// </summary>
	public static void UpdateWeathers() {
		foreach(KeyValuePair<AreaData.WeatherZone, WeatherData> pair in Weathers) {
			if(pair.Value.UpdateWeather(pair.Key)) {
				changedWeather = true;
			}
		}
	}

	/// <summary>
	/// Weather of the zone the player is in (the new port area when there is no player).
	/// </summary>
	public static WeatherData.WeatherType CurrentWeather {
		get {
			HumanData pc = PlayerData;
			AreaData.WeatherZone zone = AreaData.GetWeatherZone((pc != null) ? pc.NowArea : NewPortArea);
			WeatherData wd;
			if(Weathers != null && Weathers.TryGetValue(zone, out wd) && wd != null) {
				return wd.CurrentWeather;
			}
			return WeatherData.WeatherType.Unknown;
		}
	}

	/// <summary>
	/// Field background: night on star days and at night (not on white nights), cloudy under
	/// cloudy, rainy, snowy or misty weather, otherwise fine; the same split as AreaCamera.
	/// </summary>
	public static WeatherData.Background CurrentBackground {
		get {
			GameDate date = SaveData.Today;
			if(date.IsStarDay || (date.ValueHour == GameDate.Hour.Night && !date.IsWhiteNight)) {
				return WeatherData.Background.Night;
			}
			switch(CurrentWeather) {
				case WeatherData.WeatherType.Cloudy:
				case WeatherData.WeatherType.Rain:
				case WeatherData.WeatherType.Snow:
				case WeatherData.WeatherType.Mist:
				case WeatherData.WeatherType.Fog:
					return WeatherData.Background.Cloudy;
			}
			return WeatherData.Background.Fine;
		}
	}

	#endregion

	#region Battle

	public static BattleData CreateBattle(MatchData.Group match, AreaName area, GamePoint[] points) {
		BattleData battle = new BattleData(match, area, points);
		// ID 0 は払い出し切れ
		if(battle.BattleId == 0) {
			return null;
		}
		ListBattles.Add(battle);
		BattleData.IsChanged = true;
		return battle;
	}

	public static BattleData FindBattle(uint battleId) {
		if(battleId != 0 && ListBattles != null) {
			return ListBattles.Find(b => b != null && b.BattleId == battleId);
		}
		return null;
	}

	/// <summary>
	/// Releases the members (monsters leave the world) and drops the battle.
	/// </summary>
	public static void RemoveBattle(uint battleId) {
		BattleData battle = FindBattle(battleId);
		if(battle != null) {
			if(battle.Members != null) {
				battle.RemoveAllMember();
			}
			ListBattles.Remove(battle);
			BattleData.IsChanged = true;
		}
	}

	public static BattleData ScanBattleByArea(AreaName area) {
		if(ListBattles != null) {
			return ListBattles.Find(b => b != null && b.Area.IsEqual(area));
		}
		return null;
	}

	public static BattleData ScanBattleByAnimalID(uint animalId) {
		if(animalId != 0 && ListBattles != null) {
			return ListBattles.Find(b => b != null && b.Members != null && b.TestMember(animalId));
		}
		return null;
	}

	#endregion

	#region Player

	/// <summary>
	/// Makes newPC the player: bags, money, quests and weapon move over (see HumanData.SwapBagPC,
	/// isCollect takes off accessories and costumes of both), then the area scene is reloaded
	/// around the new player.
	/// </summary>
	public static void SwapPC(HumanData newPC, bool maxParam, bool isCollect) {
		HumanData oldPC = PlayerData;
		if(newPC == null || oldPC == null || newPC.ManId == oldPC.ManId) {
			return;
		}
		newPC.SwapBagPC(oldPC, maxParam, isCollect, isCollect);
		HumanData.PlayerId = newPC.ManId;
		cachePlayer = null;
		// 交換したので交換リストから削除
		if(Companys.School.GetSwapPlayerControl == newPC) {
			Companys.School.DropNewPlayerControl();
		}
		oldPC.ResetAction();
		newPC.ResetAction();
		if(!newPC.NowArea.IsEqual(oldPC.NowArea)) {
			ResetWaitDraw();
			SaveCurrentAreaName(newPC.NowArea);
		}
		LoadCurrentAreaScene();
	}

	/// <summary>
	/// The player's child admitted to school today (set by CompanySchool.Admission), if it can
	/// become the player.
	/// </summary>
	public static HumanData ScanNewStudentPC() {
		return testNewPC(SaveData.TodayStudent);
	}

	/// <summary>
	/// The player's child graduated today (set by CompanySchool.Graduation), if it can become the
	/// player.
	/// </summary>
	public static HumanData ScanNewAdultPC() {
		return testNewPC(SaveData.TodayAdult);
	}

	private static HumanData testNewPC(ManID man) {
		HumanData hd = (man != null) ? man.Data : null;
		if(hd != null && hd.IsLiving && !hd.IsPlayer) {
			return hd;
		}
		return null;
	}

	public static BeastData CreateBeast() {
		BeastData beast = new BeastData(SaveData.Today, AreaData.BegBeastArea);
		AddAnimal(beast);
		return beast;
	}

	#endregion

	#region Judge / Gossip

	/// <summary>
	/// The same test the event actors use: a living adult of the temple, the knights or the
	/// strikers who is not entered in the selection tournament.
	/// </summary>
	private static bool testJudge(HumanData judge) {
		if(judge != null && judge.IsLiving && judge.IsAdult) {
			switch(judge.Company) {
				case HumanData.Group.Temple:
				case HumanData.Group.Knight:
				case HumanData.Group.Striker:
					return !Companys.Knights.IsChoiceEntry(judge);
			}
		}
		return false;
	}

	/// <summary>
	/// Knight A: the highest-ranked knight who can judge and does not fight today. Cached like
	/// GetJudgeB.
	/// </summary>
	public static HumanData GetJudgeA {
		get {
			if(cacheJudgeA == null) {
				foreach(HumanData kni in Companys.Knights.ListKnights) {
					if(kni == null || !kni.IsLiving || Companys.Knights.IsTodayFighter(kni, CompanyKnight.Category.Limit) || !testJudge(kni)) {
						continue;
					}
					cacheJudgeA = kni;
					break;
				}
			}
			return cacheJudgeA;
		}
	}

	public static void CleanAllJudge() {
		cacheJudgeA = null;
		cacheJudgeB = null;
		cacheJudgeC = null;
	}

	public static HumanData GetPrince { get { return SaveData.KingData.PrinceData; } }

	/// <summary>
	/// The visible human with the largest value among those passing filter; null when nobody has a
	/// value above zero. Ties keep the first found.
	/// </summary>
	private static HumanData scanGossip(Predicate<HumanData> filter, Func<HumanData, int> value) {
		HumanData top = null;
		int best = 0;
		foreach(HumanData hd in GetHumans()) {
			if(filter != null && !filter(hd)) {
				continue;
			}
			int v = value(hd);
			if(v > best) {
				best = v;
				top = hd;
			}
		}
		return top;
	}

	private static int countLover(HumanData hd) {
		hd.UpdateCountGoodFriends();
		return hd.CountLover;
	}

	private static int countHumanFriend(HumanData hd) {
		int cnt = 0;
		if(hd.ListFriends != null) {
			foreach(FriendInfo fi in hd.ListFriends) {
				if(fi.Data != null && fi.Data.IsLiving && fi.Data.IsHuman) {
					cnt++;
				}
			}
		}
		return cnt;
	}

	private static HumanData livingOrNull(HumanData hd) {
		return (hd != null && hd.IsLiving && !hd.IsHide) ? hd : null;
	}

	public static HumanData GetGossipMoteKing { get { return scanGossip(h => h.IsMale, countLover); } }
	public static HumanData GetGossipMoteQueen { get { return scanGossip(h => h.IsFemale, countLover); } }
	public static HumanData GetGossipMotePublic { get { return scanGossip(null, countHumanFriend); } }
	public static HumanData GetGossipMoteAnimal { get { return scanGossip(null, h => h.CountAnimalFriend()); } }
	public static HumanData GetGossipOldman { get { return scanGossip(null, h => h.Age); } }
	public static HumanData GetGossipBrokenHeart { get { return scanGossip(null, h => h.CountBrokenHeart); } }
	public static HumanData GetGossipGoldman { get { return scanGossip(null, h => h.Money); } }
	public static HumanData GetGossipSpeed { get { return scanGossip(null, h => h.AgilityNow); } }
	public static HumanData GetGossipStrong { get { return scanGossip(null, h => h.StrengthNow); } }
	public static HumanData GetGossipSpirit { get { return scanGossip(null, h => h.SpiritNow); } }
	public static HumanData GetGossip3S { get { return scanGossip(null, h => h.TotalValue3S); } }

	/// <summary>Top of this year's Ena contest (the one given the Ena child title).</summary>
	public static HumanData GetGossipEnaKing {
		get {
			EnaConData.EnaInfo info = SaveData.TopEnaMemberMale;
			return livingOrNull((info != null) ? info.Human : null);
		}
	}

	public static HumanData GetGossipEnaQueen {
		get {
			EnaConData.EnaInfo info = SaveData.TopEnaMemberFemale;
			return livingOrNull((info != null) ? info.Human : null);
		}
	}

	/// <summary>First of the fishing ranking (the one given the fish master title).</summary>
	public static HumanData GetGossipFishMaster { get { return livingOrNull(Companys.FishCompe.GetRanker(0)); } }

	/// <summary>Winner of the last dragon drop cup.</summary>
	public static HumanData GetGossipHero { get { return livingOrNull(Companys.DDCup.TournamentWinner); } }

	#endregion
}
