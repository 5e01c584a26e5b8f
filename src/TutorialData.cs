/*
 * Tracks which one-shot tutorial guides have been shown, decides when a new one may appear, and
 * saves the shown set. Event notifications (GetItem, EnterArea, ChangeTime, CloseAngelWindow,
 * GetAchievement) pick candidate IDs from a JSON master and pass each one to Panel. Panel runs a
 * chain of condition tests against that master entry and the player, records the ID as finished,
 * and stacks the entry's guide panel. The master is loaded lazily by setup, and entry lookups go
 * through a single-entry cache. The finished list is stored as ushort numbers, so the enum's
 * numbering is part of the save format.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// チュートリアルの状態を扱う
/// </summary>
[System.Serializable]
public class TutorialData
{
	/// <summary>
	/// チュートリアルＩＤ
	/// </summary>
	public enum ID
	{
		/// <summary>
		/// Values are written to the save file as ushort by SaveToStream and read back by the load
		/// constructor. Reordering or inserting members shifts the stored numbers, so new IDs
		/// belong at the end.
		/// </summary>
		None,

		GameStart,
		StepsView,
		StepsExec,
		EnterBar,
		GatherRanch,
		ItemQuest,
		ReportQuest,
		EnterShop1,
		EnterDock,
		PanelFishing,
		ReportFish,
		EatFood,
		WoodGroup,
		BegExplore,
		Trap1st,
		Treasure1st,
		Battle1st,
		Win1st,
		FloorClear,
		BeforeBoss,
		Boss1st,
		AttackSP,
		ClearWood,
		EnterShop2,
		SellShop,
		SellNode,
		BuyItem,
		ReportShop,
		GoHome,
		SkipNight,
		SaveServer,
		SetAccount,
		WhiteNight,
		Funeral1st,
		Date1st,
		Miara,
		AutoSave,

		guide660,
		guide680,
		guide690,

		FirstPowerUp,
		SelectShard,
		SurePowerup,
		EndPowerup,

		SelectSummon,	
		ExeSummon,

		EndMushroom,
		EndCoal,

		Cooking,
		EndSeed,

		InviteDate,
		Marriged,

		ArrivalSpa,
		EnterSpa,

		GuideInherit,

		StarDay,
		KnightAnnounce,
		GunnerAnnounce,
		HarvestFestival,
		FreeFarm,
		SeedDay,
		HarvestDay,
		ReadySeed,
		PubBattle,
		MarriageToday,
		TravelLeft10,
		TravelLeft5,
		TravelLeft3,
		TravelLeft2,
		TravelLeft1,
		TravelLeft0,
		FreeShop,
		Saraly,
		FightGrant,
		FarmGrant,
		BeginKnight,
		EndKnight,
		BeginGunner,
		EndGunner,
		BeginStriker,
		EndStriker,
		OpenKnight,
		CloseKnight,
		OpenChoose,
		CloseChoose,
		OpenStriker,
		CloseStriker,
		FruitHarvest,
		DistributeSeed,
		DeliveryWheat,
		HaveBaby,
		OpenFarm,
		CloseFarm,
		ArrivedLoom,
		UsedLoom,
		FinishedLoom,
		ArrivedPharmacy,
		UsedPharmacy,
		FinishedPharmacy,
		ArrivedBlastFurnace,
		UseBlastFurnace,
		UseCraft,
		FinishedCraft,
		ArrivedCheese,
		MakeCheese,
		FinishedCheese,
		DeliveryCheese,
		ArrivedTemple,
		PickupFlower,
		MakeBottle,
		FinishedBottle,
		FinishedOil,
		FinishedPerfume,
		UnknownLabel114,


		HelpDungeon115,
		HelpDungeon116,
		HelpDungeon117,

		RecoverSkip,
		RecoverHP,

		RecoverTeam,

		FirstDungeon2,

		FirstDungeon3,

		FirstStage6,

		FirstBattle,
		FirstLose,
		LimitFriend40,
		LimitFriendFull,
		WarningGEM,

		WarpMove,

		EventGuide,

		EnterFomos,

	    Natulalize,

		reserved133,
		reserved134,
		reserved135,
		reserved136,
		reserved137,
		reserved138,
		reserved139,
		reserved140,
		reserved141,
		reserved142,
		reserved143,
		reserved144,
		reserved145,
		reserved146,
		reserved147,
		reserved148,
		reserved149,
	
		/// <summary>
		///   add CSC
		/// </summary>
		FirstAddCSC

	}

	/// <summary>
	/// データ変更がなされたので保存フラグ
	/// </summary>
	[NonSerialized]
	bool					isChanged = false;

	/// <summary>
	/// データ変更がなされたので保存フラグ
	/// </summary>
	public bool				IsChanged
	{
		// Set to true by the new-game constructor and whenever Panel records an ID; the load
		// constructor starts it false, so a freshly loaded game is not dirty until new progress is
		// made.
		get { return isChanged; }
		set { isChanged = value; }
	}

	///////////////////////////////////////////////////////////////

	/// <summary>
	/// すでに完了したチュートリアルのリスト
	/// </summary>
	List<ID>				listFinished	= null;


	/// <summary>
	/// チュートリアルマスター
	/// </summary>
	[NonSerialized]
	protected Dictionary<string, object> dicTutorial = null;

	/// <summary>
	/// キャッシュ用チュートリアルＩＤ
	/// </summary>
	[NonSerialized]
	protected TutorialData.ID			cacheId		= TutorialData.ID.None;

	/// <summary>
	/// キャッシュ用データ
	/// </summary>
	[NonSerialized]
	protected Dictionary<string, object> cacheData	= null;

	//! キーのマスター
	#region CONSTANT
	const string						keyYear		= "year";
	const string						keyDay		= "day";
	const string						keyHour		= "hour";
	const string						keyMission	= "mission";
	const string						keyArea		= "area";
	const string						keyGuide	= "guide";
	const string						keyItem		= "item";
	const string						keyReport	= "report";
	const string						keySingle	= "single";
	const string						keyTarget	= "target";
	const string						keyCount	= "count";
	#endregion	//CONSTANT
	//! キャッシュ取得系
	#region CACHE
	/// <summary>
	/// チュートリアルデータのキャッシュを取得
	/// </summary>
	protected Dictionary<string, object> getTutorialData(TutorialData.ID id)
	{
		// キャッシュを返す
		if ((cacheData != null)
		&&  cacheId == id)
		{
			// Only the most recently requested ID is cached. Panel's condition tests query the
			// same ID several times in a row, so every lookup after the first returns here.
			return cacheData;
		}
	
		// 新しく算出して返す
		if (dicTutorial != null)
		{
			// The master is keyed by the enum's numeric value as text; for example ID.StepsView
			// (2) looks up "2".
			string key = ((int)id).ToString();
			if (dicTutorial.ContainsKey(key))
			{
				cacheId       = id;
				// The cast requires each master entry to be a nested dictionary. An ID missing
				// from the master leaves the cache untouched.
				cacheData     = (Dictionary<string, object>)dicTutorial[key];
				return cacheData;
			}
		}
		// Returns null when the master is not loaded or has no entry; the helpers below treat that
		// the same as an unset key.
		return null;
	}

	/// <summary>
	/// チュートリアルに設定されたStringを返す
	/// </summary>
	private string			getTutorialString(TutorialData.ID id, string key)
	{
		// データを返す
		Dictionary<string, object> tutorial = getTutorialData(id);
		if (tutorial != null
		&&	tutorial.ContainsKey(key))
		{
			// The value is cast to string, so every key read through these helpers must hold text
			// in the master.
			return (string)tutorial[key];
		}
		return null;
	}

	/// <summary>
	/// チュートリアルに設定された数値を返す
	/// </summary>
	private uint			getTutorialValue(TutorialData.ID id, string key)
	{
		string s = getTutorialString(id, key);
		if (!string.IsNullOrEmpty(s))
		{
			// An absent or empty value yields 0, which every caller reads as "no condition".
			// Non-numeric or negative text makes uint.Parse throw.
			return uint.Parse(s);
		}
		return 0;
	}

	/// <summary>
	/// チュートリアルに設定されたミッションId
	/// </summary>
	protected uint			getTutorialMission(TutorialData.ID id)
	{
		return getTutorialValue(id, keyMission);
	}

	/// <summary>
	/// チュートリアルに設定された表示用ガイドID
	/// </summary>
	public uint				GetTutorialGuide(TutorialData.ID id)
	{
		return getTutorialValue(id, keyGuide);
	}

	#endregion	// CACHE


	//! テスト系
	#region TEST
	/// <summary>
	/// 条件のクエストがアクティブ中か確認
	/// </summary>
	private bool testQuestActive(TutorialData.ID id, HumanData pc)
	{
		// A mission of 0 means no quest requirement, so the test passes. Otherwise the quest must
		// be among the current quests. When "report" holds any non-empty text,
		// TestAchievementQuest must also succeed.
		uint mission = getTutorialMission(id);
		if (mission != 0)
		{
			List<QuestData.Current> listQuest = pc.ListCurrentQuest;
			if (listQuest != null)
			{
				foreach (QuestData.Current w in listQuest)
				{
					if (w.QuestID == mission)
					{
						// 達成していることを確認する必要があるか
						string report = getTutorialString(id, keyReport);
						if (!string.IsNullOrEmpty(report))
						{
							if (!pc.TestAchievementQuest(mission, false))
							{
								return false;
							}
						}
						return true;
					}
				}
			}
			// クエスト中でなかった
			return false;
		}
		return true;
	}

	
	/// <summary>
	/// 発生条件の日付チェック
	/// </summary>
	private bool testDateActive(TutorialData.ID id)
	{
		// Year and day of 0 mean unconstrained. Day is compared with ValueDay + 1, so a master day
		// of "1" matches when ValueDay is 0.
		int year = (int)getTutorialValue(id, keyYear);
		if (year != 0)
		{
			if (year != WorldData.SaveData.Today.ValueYear)
			{
				return false;
			}
		}

		int day = (int)getTutorialValue(id, keyDay);
		if (day != 0)
		{
			if (day != WorldData.SaveData.Today.ValueDay +1)
			{
				return false;
			}
		}

		string hour = getTutorialString(id, keyHour);
		if (!string.IsNullOrEmpty(hour))
		{
			try
			{
				// The hour text is parsed as a GameDate.Hour name. Any exception from the parse or
				// comparison is caught and fails the test instead of propagating.
				GameDate.Hour h = EnumUtility.Parse<GameDate.Hour>(hour);
				if (h != WorldData.SaveData.Today.ValueHour)
				{
					return false;
				}
			}
			catch
			{
				return false;
			}
		}

		return true;
	}


	/// <summary>
	/// 条件のエリアに到着しているかチェック
	/// </summary>
	private bool testAreaArrived(TutorialData.ID id, HumanData pc)
	{
		// A null or non-living pc, or an entry with no area, passes this test unchecked.
		if (pc != null && pc.IsLiving)
		{
			string area = getTutorialString(id, keyArea);
			if (!string.IsNullOrEmpty(area))
			{
				// The area value is a comma list, and any single match passes. For example,
				// "MyHome,X" passes if IsArrivedHome is true or NowArea.ToString() equals "X".
				string[] aryArea = area.Split(',');
				if (aryArea != null && aryArea.Length > 0)
				{
					string location = pc.NowArea.ToString();
					foreach (string s in aryArea)
					{
						if (s.Equals("MyHome"))
						{
							// 自宅に到着済みか
							if (pc.IsArrivedHome)
							{
								return true;
							}
						}
						if (!string.IsNullOrEmpty(s))
						{
							// 現在エリアが同じか
							if (location.Equals(s))
							{
								return true;
							}
						}
					}
				}
				return false;
			}
		}

		// プレイヤーではなかった
		return true;
	}


	/// <summary>
	/// 所持アイテムの条件テスト
	/// </summary>
	private bool testHandItem(TutorialData.ID id, HumanData pc)
	{
		// Unlike the area test, a null or non-living pc fails here.
		if (pc != null && pc.IsLiving)
		{
			string item = getTutorialString(id, keyItem);
			if (!string.IsNullOrEmpty(item))
			{
				// The item value has the form "id:count,id:count", and every pair must be met:
				// "12:3" requires CountItem(12) >= 3. Pairs with fewer than two parts, id 0 or
				// count <= 0 are skipped, and non-numeric parts make Parse throw.
				string[] aryItem = item.Split(',');
				if (aryItem != null && aryItem.Length > 0)
				{
					foreach (string s in aryItem)
					{
						string[] aryIt = s.Split(':');
						if (aryIt != null && aryIt.Length >= 2)
						{
							uint itemID = uint.Parse(aryIt[0]);
							int  itemNum = int.Parse(aryIt[1]);
							if (itemID != 0 && itemNum > 0 && pc.CountItem(itemID) < itemNum)
							{
								return false;
							}
						}
					}
				}
			}
			return true;
		}

		// プレイヤーが死んでいた
		return false;
	}


	/// <summary>
	/// シングルチュートリアルかどうかテスト
	/// </summary>
	private bool testSingle(TutorialData.ID id, HumanData pc, bool single)
	{
		// Passes when the "single" key is absent and single is false, or when the key is present
		// and single is true. groupPanels always passes false, so entries with a "single" key
		// never fire from grouped notifications.
		if (pc != null && pc.IsLiving)
		{
			string s = getTutorialString(id, keySingle);
			if (string.IsNullOrEmpty(s))
			{
				if (!single)
				{
					// keySingle キーがなく、
					// かつ、シングルを求めていなければＯＫ
					return true;
				}
			}
			else if (single)
			{
				// keySingle があって
				// かつシングルを求めている場合はＯＫ
				return true;
			}
		}
		return false;
	}

	#endregion	// TEST

	//! 初期化
	#region INSTANCE
	/// <summary>
	/// 初めから遊ぶ
	/// </summary>
	public					TutorialData()
	{
		// Marked dirty so that the empty list is written on the next save.
		isChanged = true;
		listFinished = new List<ID>();
	}

	/// <summary>
	/// チュートリアルマスターを読み込む
	/// </summary>
	private void			setup()
	{
		// Loads the master only once. If the load yields null, dicTutorial stays null and the next
		// call tries again. The cache is reset alongside so it cannot refer to a previous master.
		if (dicTutorial == null)
		{
			cacheData = null;
			cacheId = TutorialData.ID.None;
			dicTutorial = ResourceLoad.Json("TutorialData");
		}
	}
	#endregion	// INSTANCE


	// 条件用データ
	#region CONDITION
	/// <summary>
	/// 条件のアイテムリスト
	/// </summary>
	[NonSerialized]
	private List<ID>		listItem	= null;

	/// <summary>
	/// 条件の滞在エリア
	/// </summary>
	[NonSerialized]
	private List<ID>		listArea	= null;

	/// <summary>
	/// 条件の日付
	/// </summary>
	[NonSerialized]
	private List<ID>		listTime	= null;
	#endregion	// CONDITION


	///////////////////////////////////////////////////////////////
	// セーブファイル

	/// <summary>
	/// ロードコンストラクタ
	/// </summary>
	protected				TutorialData(bool load)
	{
		// Reads in the same order SaveToStream writes, and leaves the data marked clean.
		isChanged = false;

		// チュートリアル達成リスト
		listFinished = new List<ID>();
		// The count and each ID are ushorts, matching the layout written by SaveToStream.
		int num = SaveManager.ReadUShort();
		if (num > 0)
		{
			for (int idx = 0; idx < num; idx++)
			{
				listFinished.Add((ID)SaveManager.ReadUShort());
			}
		}
	}


	/// <summary>
	/// このチュートリアルが既出かどうか確認
	/// </summary>
	public bool				IsFinished(TutorialData.ID id)
	{
		// Uses a linear scan. Panel adds an ID only after this returns false, so the list holds no
		// duplicates.
		if (listFinished != null)
		{
			int sz = listFinished.Count;
			for (int idx = 0; idx < sz; idx++)
			{
				if (listFinished[idx] == id)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// チュートリアルパネルを表示する
	/// </summary>
	public bool				Panel(HumanData me, TutorialData.ID id, AbstractPanel.CloseDelegate closeDelegate = null, bool single = true)
	{
		// Nothing happens for non-players, before the game start, or while IsDeadViewPC is set. An
		// ID that is already finished returns false without any tests running.
		if (me != null && me.IsPlayer
		&&	!WorldData.SaveData.Today.IsBeforeStart
		&&	 me.IsDeadViewPC == false)
		{
			if (listFinished == null)
			{
				listFinished = new List<ID>();
			}
			if (!IsFinished(id))
			{
				// 実行
				setup();

				// The tests short-circuit from left to right, so a later test (and any parse that
				// might throw inside it) runs only when all earlier tests pass.
				if (dicTutorial != null
				&&	testQuestActive(id, me)
				&&	testDateActive(id)
				&&	testAreaArrived(id, me)
				&&	testHandItem(id, me)
				&&	testSingle(id, me, single)
				&&	testCount(id)
				)
				{
					bool res = true;
					if (res)
					{
						// チュートリアルをリストに登録
						isChanged = true;
						// The ID is recorded before the guide is stacked. It therefore counts as
						// shown even when the guide is 0 or no root is found.
						listFinished.Add(id);

						// ガイドを積む
						uint guide = GetTutorialGuide(id);
						// A guide of 0 means the entry shows no panel.
						if (guide != 0)
						{
							AbstractRoot root = AbstractRoot.Find();
							if (root != null)
							{
								root.StackGuidePanel(guide, closeDelegate);
							}
						}


						return true;
					}
				}
			}
		}
		return false;
	}



	/// <summary>
	/// チュートリアルを纏めて実行する
	/// </summary>
	private void			groupPanels(HumanData pc, List<ID> list)
	{
		if (pc != null && pc.IsPlayer && list != null && list.Count > 0)
		{
			foreach (TutorialData.ID id in list)
			{
				// Calls Panel on WorldData.TutorialInfo rather than on this instance, with single
				// set to false. Every ID in the list is tried in order, so one notification can
				// fire several tutorials.
				WorldData.TutorialInfo.Panel(pc, id, null, false);
			}
		}
	}

	/// <summary>
	/// 指定されたデータに指定されたいずれかのキーが存在するリストを返す
	/// </summary>
	private List<ID>		pickupList(string[] keys)
	{
		// Scans the whole master and collects each entry that has at least one of the keys. The
		// break keeps an entry from being added twice. Keys that fail to parse as an ID are
		// skipped silently, and the method returns null when the master is missing.
		setup();
		if (dicTutorial != null)
		{
			List<TutorialData.ID> list = new List<TutorialData.ID>();
			foreach (KeyValuePair<string, object> w in dicTutorial)
			{
				Dictionary<string, object> data = (Dictionary<string, object>)w.Value;

				// 指定の項目を持っていればＯＫ
				foreach (string key in keys)
				{
					if (data.ContainsKey(key))
					{
						try
						{
							ID id = EnumUtility.Parse<ID>(w.Key);
							list.Add(id);
						}
						catch
						{
						}
						break;
					}
				}
			}
			return list;
		}
		return null;
	}

	/// <summary>
	/// アイテム所持変更通知
	/// </summary>
	public void				GetItem(HumanData pc)
	{
		// The candidate lists are built lazily and rebuilt whenever they are null or empty. They
		// include the mission key so that quest-gated entries are also re-checked on these events.
		if (listItem == null || listItem.Count == 0)
		{
			listItem = pickupList(new string[]{keyItem, keyMission});
		}

		if (pc != null && pc.IsPlayer)
		{
			groupPanels(pc, listItem);
		}
	}


	/// <summary>
	/// エンジェルウィンドウをクローズ
	/// </summary>
	public void				CloseAngelWindow()
	{
		// チュートリアル的には時間経過通知と同じ
		ChangeTime();
	}


	/// <summary>
	/// 滞在エリア変更通知
	/// </summary>
	public void				EnterArea(HumanData pc)
	{
		if (listArea == null || listArea.Count == 0)
		{
			listArea = pickupList(new string[]{keyArea, keyMission});
		}
		groupPanels(pc, listArea);
	}


	/// <summary>
	/// 実績達成通知
	/// </summary>
	public void				GetAchievement(HumanData pc, AchievementData.Kind kind)
	{
		// Only FirstDungeon_1 maps to a tutorial; every other kind is ignored.
		switch (kind)
		{
		case AchievementData.Kind.FirstDungeon_1:
			Panel(pc, ID.ClearWood);
			break;
		}
	}


	/// <summary>
	/// 時間経過通知
	/// </summary>
	public void				ChangeTime()
	{
		if (listTime == null || listTime.Count == 0)
		{
			listTime = pickupList(new string[]{keyYear, keyDay, keyHour, keyMission});
		}
		// Uses WorldData.PlayerData rather than a passed-in character. CloseAngelWindow also
		// arrives here.
		groupPanels(WorldData.PlayerData, listTime);
	}


	#region ACHIEVEMENT COUNT
	/// <summary>
	/// 実績達成回数が一致しているか
	/// </summary>
	private bool			testCount(TutorialData.ID id)
	{
		// Both target and count must be set. Target is parsed as an AchievementData.Condition
		// name, and the test passes when the current count is at least count. For example, count
		// "3" with a current count of 2 fails and is retried on a later notification.
		string target = getTutorialString(id, keyTarget);
		if (!string.IsNullOrEmpty(target))
		{
			string count = getTutorialString(id, keyCount);
			if (!string.IsNullOrEmpty(count))
			{
				AchievementData.Condition cond = EnumUtility.Parse<AchievementData.Condition>(target);
				int num = int.Parse(count);
				int current = WorldData.Achievement.CurrentCount(cond);
				if (current < num)
				{
					// 達成回数が足りないので次回へ
					return false;
				}
			}
		}
		return true;
	}

	#endregion	// ACHIEVEMENT COUNT

	//! セーブロード
	#region SAVELOAD
	///////////////////////////////////////////////////////////////
	// セーブ

	/// <summary>
	/// セーブ
	/// </summary>
	public void				SaveToStream()
	{
		// チュートリアル達成リスト
		if (listFinished != null && listFinished.Count > 0)
		{
			// The layout is a ushort count followed by each ID as a ushort, so the count and the
			// enum values must fit in 16 bits.
			SaveManager.Write((ushort)listFinished.Count);
			for (int idx = 0; idx < listFinished.Count; idx++)
			{
				SaveManager.Write((ushort)listFinished[idx]);
			}
		}
		else
		{
			// A null or empty list writes a single 0, so the load constructor reads no entries.
			SaveManager.Write((ushort)0);
		}
	}


	/// <summary>
	/// ロード
	/// </summary>
	public static TutorialData	LoadFromStream()
	{
		// The load constructor reads from SaveManager's current position, so this must be called
		// where SaveToStream's data begins in the stream.
		return new TutorialData(true);
	}
	#endregion	// SAVELOAD

}
