/*
 * Decides what a human does around dungeons, home, dates, farm work, deliveries and social talks,
 * and tracks its smell and dungeon flags. thinkDungeonReady drives dungeon waiting: it checks
 * IsDungeonTeamBroken, then defers to MakeDungeonTeam for pre-planned teams, then falls back to
 * joining or founding a free party; both team checks share testDungeonCancel. StartFreeMove asks
 * getSystemTalk for a talk target, which draws on testEndTemple, testEndStriker and scanNewLover.
 * Two shared caches are built on first use: datePurpose from the "DateArea" resource and
 * listIntroduce, which is refilled only after CleanIntroduceCache clears it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class HumanData : AnimalData
{
	/// <summary>
	/// Returns true whenever this human is tied to a planned team, either as organizer
	/// (dungeonMember filled) or as follower (dungeonLeader with data), so the caller skips its own
	/// party matching. A broken team is first dissolved: action reset and this human leaves its
	/// party. The results of AddParty and CreateParty are ignored, so true does not mean a party
	/// was joined. False comes back only when neither tie applies or the leader's data is null.
	/// </summary>
	public bool MakeDungeonTeam()
	{
		List<PartyManager.PartyData> list = null;

		if (IsDungeonTeamBroken())
		{
			ResetAction();

			PartyManager.PartyData pd = WorldData.DungeonPartys.Find(ManId);
			if (pd != null)
			{
				pd.Exit(ManId);
			}
			return true;
		}

		//	救済不要者に手伝われても困る。

		if (dungeonMember != null && dungeonMember.Count > 0)
		{
			// The organizer acts only while standing in its wanted dungeon; anywhere else it still
			// returns true and just waits.
			if (NowArea.IsEqual((AreaName)wantDungeon))
			{
				// When the player is among the planned members, this human joins the player's free
				// party here instead of founding its own.
				if (dungeonMember.FindIndex(p => p.Data.IsPlayer) >= 0)
				{
					if ((list = WorldData.DungeonPartys.ScanFreeParty(NowArea)) != null)
					{
						PartyManager.PartyData pd = list.Find(p => p.ActiveMember.FindIndex(a => a.IsPlayer) >= 0);
						if (pd != null && pd.Leader != null && pd.Leader.IsPlayer)
						{
							if (WorldData.DungeonPartys.AddParty(pd.Leader, this))
							{
								;
							}
						}
					}
				}
				else
				{
					// No player in the plan, so this human founds the party that the planned
					// members can join.
					if (WorldData.DungeonPartys.CreateParty(NowArea, this) != null)
					{
						;
					}
				}
			}
			return true;
		}
		else
		{
			if (dungeonLeader != null)
			{
				HumanData leader = dungeonLeader.Data;
				if (leader != null)
				{
					// A follower joins only once it reaches the leader's TogetherDungeon area.
					if (NowArea.IsEqual(leader.TogetherDungeon))
					{
						//	ダンジョンパーティに転がり込む。
						if ((list = WorldData.DungeonPartys.ScanFreeParty(NowArea)) != null)
						{
							// Finds the free party that already holds the planned leader, then
							// joins through that party's actual Leader, who may be someone else.
							PartyManager.PartyData pd = list.Find(p => p.ActiveMember.FindIndex(a => a.Who == dungeonLeader.Who) >= 0);
							if (pd != null)
							{
								leader = pd.Leader;
								if (leader != null && WorldData.DungeonPartys.AddParty(leader, this))
								{
									;
								}
							}
						}
					}
					return true;
				}
			}
		}
		return false;
	}
	/// <summary>
	/// True when this human's current party holds a human member (nonzero Who, data present) who is
	/// absent from leader's dungeonMember list. No party, or no such member, gives false.
	/// </summary>
	private bool testDungeonCancel(HumanData leader)
	{
		//	我が team メンバー（ManId にも聞いてみる）
		PartyManager.PartyData pd0 = WorldData.DungeonPartys.Find(ManId);
		if (pd0 != null)
		{
			foreach (PartyManager.PartyData.PartyMember pm in pd0.Members)
			{
				if (pm != null && pm.Who != 0u && pm.GetData != null && pm.GetData.IsHuman)
				{
					//	pm は ManId を除く team メンバー。
					if (leader.dungeonMember.FindIndex(m => m.Who == pm.Who) < 0)
					{
						//	leader の team メンバーにいない。
						return true;
					}
				}
			}
		}
		return false;
	}
	/// <summary>
	/// An organizer's team counts as broken when it is away from wantDungeon or its party holds
	/// outsiders. A follower's team breaks under the same tests against the leader's
	/// TogetherDungeon and member list. Both blocks run when both fields are set.
	/// </summary>
	public bool IsDungeonTeamBroken()
	{
		if (dungeonMember != null && dungeonMember.Count > 0)
		{
			if (NowArea.IsEqual((AreaName)wantDungeon))
			{
				if (testDungeonCancel(this))
				{
					return true;
				}
			}
			else
			{
				return true;
			}
		}
		if (dungeonLeader != null)
		{
			HumanData leader = dungeonLeader.Data;
			if (leader != null)
			{
				if (NowArea.IsEqual(leader.TogetherDungeon))
				{
					if (testDungeonCancel(leader))
					{
						return true;
					}
				}
				else
				{
					return true;
				}
			}
		}
		return false;
	}

	
	private void thinkDungeonReady()
	{
		// Days spent waiting. The exit branch below fires once this reaches 3.
		int days = StoppedTime(WorldData.SaveData.Today);

		// Any one of midnight, a failed preference test, a broken team or a long wait makes this
		// human leave the dungeon entrance.
		if (WorldData.SaveData.Today.IsMidNight ||
			ActionData.TestPreference(this, false) ||
			IsDungeonTeamBroken() ||
			days >= 3
			)
		{
			AreaName exit = LinkAreaData.GetExitArea(NowArea);
			if (exit.IsEnable())
			{
				// Must be evaluated before NowArea is overwritten. The cancel applies only when
				// the area being left was this human's goal.
				bool cancel = (NowArea == GoalArea) ? true : false;

				NowArea = exit;

				if (cancel)
				{
					ResetAction();

					if (IsDungeon)
					{
						// Cancels the pending party this human still belongs to.
						PartyManager.PartyData pd = WorldData.DungeonPartys.Find(ManId);
						if (pd != null)
						{
							pd.CancelEnd(this);
						}
					}
				}
			}
		}
		else
		{
			List<PartyManager.PartyData> frees = null;

			// Humans in a planned team are fully handled there; free matching must not run for
			// them.
			if (MakeDungeonTeam())
			{
				return;
			}

			HumanData leader;
			PartyManager.PartyData party;
			List<AnimalData> list = WorldData.GetDungeonWaitFreeAnimals(NowArea);
			// A crowd of five or more waiting animals counts as an extra day. Example: days 0 with
			// 5 waiting gives days 1, so matching starts at once instead of waiting a day.
			if (list != null && list.Count >= 5)
			{
				days += 1;
			}

			if (days >= 1)
			{

				if (frees == null)
				{
					frees = WorldData.DungeonPartys.ScanFreeParty(NowArea);
					if (frees != null)
					{
						// Drops parties holding anyone bound to a planned team, so free joiners do
						// not break those teams.
						frees.RemoveAll(pd => pd.ActiveMember.FindIndex(
							pm => pm.GetHuman != null && (pm.GetHuman.IsDungeonLeader || pm.GetHuman.IsDungeonMember)) >= 0);
					}
				}

				if (frees != null)
				{
					// The player's party gets priority over other free parties.
					party = frees.Find(p => p.IsPlayersParty);
					if (party != null)
					{
						leader = party.Leader;
						if (leader != null && WorldData.DungeonPartys.AddParty(leader, this))
						{
							return;
						}
					}

					// Other parties are tried only when at least two candidates remain, counting
					// the player's party if joining it failed. With a single non-player candidate
					// this human founds its own party instead.
					if (frees.Count >= 2)
					{
						foreach (PartyManager.PartyData pd0 in frees)
						{
							leader = pd0.Leader;
							if (leader != null && WorldData.DungeonPartys.AddParty(leader, this))
							{
								return;
							}
						}
					}
				}

				if (WorldData.DungeonPartys.CreateParty(NowArea, this) != null)
				{
					return;
				}
			}
		}
	}

	/// <summary>
	/// True when a goal is set and TestHome accepts it.
	/// </summary>
	public bool IsGoHome
	{
		get
		{
			AreaName goal = GoalArea;
			return goal.IsEnable() && TestHome(goal);
		}
	}

	private bool isNeedBed
	{
		// A bed is needed at night or whenever this human is under home restraint.
		get { return (!WorldData.SaveData.Today.IsNight && !IsHomeRestraint) ? false : true; }
	}
	
	/// <summary>
	/// False when already home. Otherwise it returns whether a move home was set up.
	/// </summary>
	public bool GoHome()
	{
		return (IsArrivedHome) ? false : setActionData(HomeArea);
	}
	/// <summary>
	/// Works in stages on repeated calls: first go home, then walk to the bed area, then start
	/// sleeping once standing on it.
	/// </summary>
	private bool goBed()
	{
		if (IsArrivedHome)
		{
			if (BedArea.IsEqual(NowArea))
			{
				return StartSleep();
			}
			return setActionData(BedArea);
		}
		return GoHome();
	}

	public DateType NowDateType
	{
		get { return (DateType)dateMode; }
	}
	
	/// <summary>
	/// Classifies the relation to you. Non-adults are always Child. Husband is checked before the
	/// friend rank. Fiance and BestFriend are matched by exact rank, any other rank at or above
	/// FreshLover gives Lover, and everything else, including no friend entry, gives Friend.
	/// </summary>
	private DateType testPartner(HumanData you)
	{
		if (IsAdult)
		{
			if (IsHusband(you))
			{
				return DateType.Husband;
			}
			
			FriendInfo fi = FindFriend(you.ManId);
			if (fi.IsExist)
			{
				switch (fi.Rank)
				{
					case FriendRank.Fiance: return DateType.Fiance;
					case FriendRank.BestFriend: return DateType.BestFriend;
					default:
						if ((int)fi.Rank >= (int)FriendRank.FreshLover)
						{
							return DateType.Lover;
						}
						break;
				}
			}
			return DateType.Friend;
		}
		return DateType.Child;
	}
	
	/// <summary>
	/// Returns unknown for a null or empty list, so the caller's IsEnable check treats the
	/// invitation as having nowhere to go.
	/// </summary>
	private AreaName selectRandomArea(AreaName[] list)
	{
		if (list != null && list.Length > 0)
		{
			return AreaData.LotteryRandomArea(list);
		}
		return AreaName.unknown;
	}

	//	<デートに誘うボタン>から呼び出される。
	public void GoDateSpot(HumanData chaser, int option)
	{
		DateType mode = DateType.Unknown;

		// datePurpose maps each DateType name in the resource to a comma-separated list of areas.
		// Home, MyHome and InheritStriker are skipped because their goals come from home areas
		// below. If the resource is missing, datePurpose stays null, loading is retried on the
		// next call, and nothing starts.
		if (datePurpose == null)
		{
			Dictionary<string, object> json = ResourceLoad.Json("DateArea");
			if (json != null)
			{
				datePurpose = new Dictionary<DateType, List<AreaName>>();
				foreach (KeyValuePair<string, object> j in json)
				{
					if (j.Key.Equals("Home") || j.Key.Equals("MyHome") || j.Key.Equals("InheritStriker"))
					{
						continue;
					}
					string v = (string)j.Value;
					string[] a = v.Split(',');
					if (a != null && a.Length > 0)
					{
						List<AreaName> l = new List<AreaName>();
						foreach (string s in a)
						{
							l.Add(EnumUtility.Parse<AreaName>(s));
						}
						datePurpose[EnumUtility.Parse<DateType>(j.Key)] = l;
					}
				}
			}
		}

		AreaName goal = AreaName.unknown;
		bool partner = false;
		// A negative option selects the place by its absolute value but later records the
		// relationship type as the date mode. Example: -3 goes to a Bar spot and stores
		// testPartner's result instead of Bar.
		if (option < 0)
		{
			option = -option;
			partner = true;
		}

		switch (option)
		{
			case 0: mode = testPartner(chaser); break;			//	状態

			#region ルート
			case 1: mode = chaser.IsMale ? DateType.PriestMaster : DateType.MikoMaster; break;			//	ルート(70)
			case 2: mode = chaser.IsMale ? DateType.PriestSlave : DateType.MikoSlave; break;			//  ルート(50)
			#endregion

			case 3: mode = DateType.Bar; break;					//	酒場
			case 4: mode = DateType.Alter; break;				//	祭壇
			case 5: mode = DateType.Home; break;				//	家

			case 6: mode = DateType.AtriumGarden; break;		//	中庭
			case 7: mode = DateType.NiveRock; break;		    //	白い岩
			case 8: mode = DateType.Waterfall; break;			//	滝壺
			case 9: mode = DateType.LuckTower; break;			//	結び

			case 10: mode = DateType.PublicSpa; break;			//	公衆浴場
			case 11: mode = DateType.Ranch; break;				//	牧場
			case 12: mode = DateType.Arena1; break;				//	闘技場
			case 13: mode = DateType.Arena3; break;				//	闘技場

			case 14: mode = DateType.MyHome; break;				//	自宅に招待
			case 15: mode = DateType.InheritStriker; break;		//	ゲームクリア後に家を譲る。

			case 16:											//	釣りに招待
				mode = DateType.DateFishing;
				// Uses the chaser's fishing spots when the chaser is a fish master, otherwise this
				// human's own spots.
				goal = selectRandomArea(AreaData.GetFishingSpotAreas(chaser.IsFishMaster ? chaser : this));
				break;
			case 17:											//	採集に招待
				mode = DateType.DatePlant;
				goal = selectRandomArea(AreaData.PlantAreas);
				break;
			case 18:											//	採掘に招待
				mode = DateType.DateMine;
				goal = selectRandomArea(AreaData.MineAreas);
				break;
			case 19:											//	栽培に招待
				mode = DateType.DateHerb;
				goal = selectRandomArea(AreaData.HerbAreas);
				break;
			
			default: break;
		}

		if (mode != DateType.Unknown && datePurpose != null)
		{
			// Options 16 to 19 have already picked a goal. Every other mode is resolved to an area
			// here.
			if (!goal.IsEnable())
			{
				if (mode == DateType.Home)
				{
					//	相手の家。
					goal = chaser.HomeArea;
				}
				else if (mode == DateType.MyHome || mode == DateType.InheritStriker)
				{
					goal = HomeArea;
				}
				else if (datePurpose.ContainsKey(mode))
				{
					// Copies the cached list so the RemoveAll filtering below leaves datePurpose
					// intact.
					List<AreaName> arealist = new List<AreaName>(datePurpose[mode]);
					if (arealist.Count > 0)
					{
						// Keeps only areas both people are licensed for. The chaser pass is
						// skipped once this human's pass leaves nothing.
						arealist.RemoveAll(a => AreaData.TestDungeonLicense(this, a, true, false) == false);
						if (arealist.Count > 0)
						{
							arealist.RemoveAll(a => AreaData.TestDungeonLicense(chaser, a, true, false) == false);
						}
					}
					if (arealist.Count > 0)
					{
						goal = arealist[UnityUtility.RangeRandom(0, arealist.Count)];
					}
					else
					{
						goal = AreaName.unknown;			//	不明 ... どこにも行けなかったので何も始めるべきではない。
					}
				}
			}
			if (goal.IsEnable())
			{
				if (partner)
				{
					mode = testPartner(chaser);
				}
				// Stored as a byte and read back through NowDateType.
				dateMode = (byte)mode;
				setActionData(ActionData.ActionCode.DateLead, goal);
			}
		}
	}

	/// <summary>
	/// Re-issues DateLead toward the stored target when a date mode is set, the current action is
	/// DateLead and the target has not been reached. Otherwise it returns false and does nothing.
	/// </summary>
	public bool RecoverDateLead()
	{
		if (NowDateType != DateType.Unknown &&
			actionData != null && actionData.Action == ActionData.ActionCode.DateLead &&
			actionData.TargetArea.IsEnable() && !actionData.TargetArea.IsEqual(NowArea))
		{
			setActionData(ActionData.ActionCode.DateLead, actionData.TargetArea);
			return true;
		}
		return false;
	}

	//	whether family at that time.
	public bool TestFamily(HumanData you)
	{
		// Sharing a home area counts as family even without a family id.
		if (HomeArea.IsEqual(you.HomeArea))
		{
			return true;
		}

		// A FamilyId of zero skips both the id match and the three-degree blood test.
		if (FamilyId != 0u)
		{
			if (FamilyId == you.FamilyId)
			{
				return true;
			}

			//	3親等内に入っている。
			if (BloodData.TestSpeakRelation3(this, you))
			{
				return true;
			}
		}


		return false;
	}

	/// <summary>
	/// Maps the option text to a farm task. Null, empty, unknown text and a non-farmer "Cheese"
	/// request all fall through to a random choice between Vegetable and Wheat. The task always
	/// targets this human, with no area.
	/// </summary>
	public bool StartFarmMove(string option)
	{
		ActionData.ActionCode action = ActionData.ActionCode.None;

		if (!String.IsNullOrEmpty(option))
		{
			if (option == ActionData.ActionCode.Wheat.ToString())
			{
				action = ActionData.ActionCode.Wheat;
			}
			else if (option == ActionData.ActionCode.Vegetable.ToString())
			{
				action =ActionData.ActionCode.Vegetable;
			}
			else if (option == "Tropical")
			{
				action = ActionData.ActionCode.Tropical;
			}
			else if (option == "Atrium")
			{
				action = ActionData.ActionCode.Atrium;
			}
			else if (option == "Lada")
			{
				// Poo cleaning needs item 960 absent and poo present. It applies when this area
				// has poo or when Rank is below the poo-area count plus 4. Example: with 3 poo
				// areas, any Rank below 7 qualifies.
				if (CountItem(960u) == 0)
				{
					List<AreaName> list = WorldData.DropData.ListAreaPoo();
					if (list != null && list.Count > 0)
					{
						if (list.FindIndex(p => p.IsEqual(NowArea)) >= 0 || Rank < (list.Count + 4))
						{
							action = ActionData.ActionCode.CleanPoo;
						}
					}
				}

				if (action == ActionData.ActionCode.None)
				{
					List<DropData.DropInfo> feeds = WorldData.DropData.FindFeeds(AreaData.LadaHouse);		//	牧場に限る。
					// Fewer than 8 feed drops at the Lada house means feeding work is needed.
					// Holding item 960 gives Shed, an adult Farmer gives Fodder, and anyone else
					// gives Brushing.
					if (feeds.Count < 8)
					{
						if (CountItem(960u) > 0)
						{
							action = ActionData.ActionCode.Shed;
						}
						else
						{
							if (IsAdult && Company == HumanData.Group.Farmer)
							{
								action = ActionData.ActionCode.Fodder;
							}
							else
							{
								action = ActionData.ActionCode.Brushing;
							}
						}
					}
					else
					{
						bool milk = false;
						// Milking is chosen when at least one lada has Happy above zero.
						foreach (AnimalData ad in WorldData.GetLadaListAll)
						{
							if (ad.Happy > 0)
							{
								milk = true;
								break;
							}
						}

						//	餌より優先して出す。
						if (milk)
						{
							action = ActionData.ActionCode.Milking;
						}
						else
						{
							action = ActionData.ActionCode.Brushing;
						}
					}
				}
			}
			else if (option == "Cheese")
			{
				if (IsAdult && Company == HumanData.Group.Farmer)
				{
					// Holding item 920 or 921 moves on to maturing cheese. Otherwise new cheese is
					// made.
					if (IsHaveItem(920u) || IsHaveItem(921u))
					{
						action = ActionData.ActionCode.MatureCheese;
					}
					else
					{
						action = ActionData.ActionCode.MakeCheese;
					}
				}
			}
		}
		if (action == ActionData.ActionCode.None)
		{
			// Roughly even split: values below 500 out of the 0 to 1000 range pick Vegetable.
			if (UnityUtility.RangeRandom(0, 1000) < 500)
			{
				action = ActionData.ActionCode.Vegetable;
			}
			else
			{
				action = ActionData.ActionCode.Wheat;
			}
		}
		return setActionData(action, (AnimalData)this, AreaName.unknown);
	}
	/// <summary>
	/// When away from goal, it only starts walking there and returns StartFreeMove's result. On
	/// arrival it picks a company-specific task. False means the goal is invalid or the walk could
	/// not start.
	/// </summary>
	public bool StartDelivery(AreaName goal)
	{
		if (goal.IsEnable())
		{
			if (!NowArea.IsEqual(goal))
			{
				if (StartFreeMove(goal))
				{
					return true;
				}
			}
			else
			{
				switch (Company)
				{
					case HumanData.Group.Farmer:
						// A farmer at the cheese workshop matures cheese. On day value 4 it does
						// Granary work instead of a normal delivery.
						if (goal.IsEqual(AreaName.area_workshop_f))
						{
							return setActionData(ActionData.ActionCode.MatureCheese, (AnimalData)this, AreaName.unknown);
						}
						else if (WorldData.SaveData.Today.ValueDay == 4)
						{
							return setActionData(ActionData.ActionCode.Granary, (AnimalData)this, AreaName.unknown);		//	埋め直してくれる。
						}
						else
						{
							return setActionData(ActionData.ActionCode.NormalDelivery, (AnimalData)this, AreaName.unknown);		//	Antique
						}
					case HumanData.Group.Knight: return setActionData(ActionData.ActionCode.StockBold, (AnimalData)this, AreaName.unknown);		//	倉庫
					case HumanData.Group.Striker: return setActionData(ActionData.ActionCode.StockCraft, (AnimalData)this, AreaName.unknown);		//	錬金工房
					case HumanData.Group.Temple: return setActionData(ActionData.ActionCode.ExtractPerfume, (AnimalData)this, AreaName.unknown);	//	礼拝堂
					case HumanData.Group.Gunner: return setActionData(ActionData.ActionCode.StockMedicine, (AnimalData)this, AreaName.unknown);		//	診療所
					default:
						return setActionData(ActionData.ActionCode.NormalDelivery, (AnimalData)this, AreaName.unknown);
				}
			}
		}
		return false;
	}



	/// <summary>
	/// Searches friends first. A qualifying friend not yet talked to is returned immediately. Among
	/// friends already talked to, single people win over non-single ones, and ties go to the
	/// smaller age gap, with the earlier entry kept on an equal gap. A friend entry with null Data
	/// ends the whole search with null. With no friend pick, every human is scanned, skipping
	/// anyone who has talked with this human in either direction, and the closest age wins.
	/// </summary>
	public HumanData NewLoverInFriends
	{
		get
		{
			if (IsLiving && IsCanLover)
			{
				HumanData result = null;
				if (ListFriends != null)
				{
					foreach (FriendInfo fi in ListFriends)
					{
						if (fi.Data == null)
						{
							//	なんか friendinfo が毒々しい。
							return null;
						}

						HumanData hd = fi.Data.GetHuman;
						if (hd != null && hd.IsLiving && !hd.IsEngaged && BloodData.IsCanLover(this, hd))
						{
							if (fi.IsAlreadyTalk)
							{
								if (result != null)
								{
									// exist says whether the current pick is single, nokey whether
									// the candidate is. A single pick is never replaced by a
									// non-single candidate.
									bool exist = result.IsSingle;
									bool nokey = hd.IsSingle;
									if (exist && !nokey)
									{
										continue;
									}
									if (exist == nokey)
									{
										//	どっちもキーか、どっちも鍵穴か選ばないといけない。
										int a = Mathf.Abs((int)(Age - result.Age));
										int b = Mathf.Abs((int)(Age - hd.Age));
										if (a <= b)
										{
											continue;
										}
									}
								}
								result = hd;
							}
							else
							{
								return hd;
							}
						}
					}
					if (result != null)
					{
						return result;
					}
				}
				foreach (HumanData hd in WorldData.Companys.DictHumans.Values)
				{
					if (hd.IsLiving && !hd.IsEngaged && !hd.IsEnemyPvP && BloodData.IsCanLover(this, hd))
					{
						if (IsAlreadyTalk(hd) || hd.IsAlreadyTalk(this))
						{
							continue;
						}
						if (result != null)
						{
							int a = Mathf.Abs((int)(Age - result.Age));
							int b = Mathf.Abs((int)(Age - hd.Age));
							if (a <= b)
							{
								continue;
							}
						}
						result = hd;
					}
				}
				return result;
			}
			return null;
		}
	}

	/// <summary>
	/// With test true it only reads the per-friend flag. With test false it sets the flag, marks
	/// the data changed and, for the player, disables simple save, then returns true. A null man or
	/// a non-friend always gives false. The two methods below follow the same pattern for their own
	/// flags.
	/// </summary>
	public bool IsAlreadyReportPregnancy(HumanData man, bool test = true)
	{
		if (man != null)
		{
			int index = FindFriendIndex(man.ManId);
			if (index >= 0)
			{
				if (test)
				{
					return ListFriends[index].IsKnownPregnancy;
				}
				else
				{
					AnimalData.changeFlag = true;
					ListFriends[index].IsKnownPregnancy = true;
					if (IsPlayer)
					{
						WorldData.SetDisableSimleSavePC();
					}
					return true;
				}
			}
		}
		return false;
	}
	public bool IsAlreadyReportBorn5(HumanData man, bool test = true)
	{
		if (man != null)
		{
			int index = FindFriendIndex(man.ManId);
			if (index >= 0)
			{
				if (test)
				{
					return ListFriends[index].IsKnownBornLeft5;
				}
				else
				{
					AnimalData.changeFlag = true;
					ListFriends[index].IsKnownBornLeft5 = true;
					if (IsPlayer)
					{
						WorldData.SetDisableSimleSavePC();
					}
					return true;
				}
			}
		}
		return false;
	}
	public bool IsAlreadyReportKitoku5(HumanData man, bool test = true)
	{
		if (man != null)
		{
			int index = FindFriendIndex(man.ManId);
			if (index >= 0)
			{
				if (test)
				{
					return ListFriends[index].IsKnownKitoku;
				}
				else
				{
					AnimalData.changeFlag = true;
					ListFriends[index].IsKnownKitoku = true;
					if (IsPlayer)
					{
						WorldData.SetDisableSimleSavePC();
					}
					return true;
				}
			}
		}
		return false;
	}
	
	
	public bool IsIntroduceYou(HumanData man)
	{
		if (man != null)
		{
			FriendInfo friend = FindFriend(man.ManId);
			if (friend.IsExist)
			{
				return friend.IsIntroduce;
			}
		}
		return false;
	}

	/// <summary>
	/// updateIntroduce rebuilds the list only when it is null, and the cache does not record which
	/// person it was built for. Clear it after friendships change or before asking about a
	/// different person.
	/// </summary>
	public void CleanIntroduceCache()
	{
		listIntroduce = null;
	}
	/// <summary>
	/// Candidates are this human's living adult single friends of your opposite sex who have no
	/// lover at all, do not share your home, are not already your friends and are not within three
	/// degrees of blood from you.
	/// </summary>
	private void updateIntroduce(HumanData you)
	{
		if (you != null && listIntroduce == null && ListFriends != null)
		{
			listIntroduce = new List<HumanData>();

			ProfileData.SexCode isei = you.Isei;
			foreach (FriendInfo fi in ListFriends)
			{
				if (fi.Data != null && fi.Data.IsHuman)
				{
					HumanData hd = fi.Data.GetHuman;
					if (hd != null && hd.ManId != you.ManId && hd.IsLiving)
					{
						if (hd.Sex != isei)
						{
							continue;
						}
						if (!hd.IsAdult)
						{
							continue;
						}
						if (!hd.IsSingle)
						{
							continue;
						}
						if (hd.HomeArea.IsEqual(you.HomeArea))
						{
							continue;
						}
						if (hd.GetAllLover != null)
						{
							continue;
						}
						if (you.FindFriend(hd.ManId).IsExist)
						{
							//	you と hd はすでに出会っている
							continue;
						}
						if (BloodData.TestSpeakRelation3(you, hd))
						{
							//	you は、 hd は 3親等内だから、紹介するのは無理があります。
							continue;
						}
						listIntroduce.Add(hd);
					}
				}
			}
		}
	}
	/// <summary>
	/// Returns null for an out-of-range index or an empty candidate list.
	/// </summary>
	public HumanData GetIntroduceIndex(HumanData you, int index)
	{
		if (you != null && ListFriends != null)
		{
			updateIntroduce(you);
			if (listIntroduce != null && listIntroduce.Count > 0 && index >= 0 && index < listIntroduce.Count)
			{
				return listIntroduce[index];
			}
		}
		return null;
	}



	/// <summary>
	/// Applies only to the current priest slave or miko slave, and looks only at the first friend
	/// entry. The rank needed to finish depends on personality: a cruel one needs the fixed rank
	/// value 11, a gentle one BestFriend, and anyone else Fiance.
	/// </summary>
	private bool testEndTemple
	{
		get
		{
			if (ListFriends != null)
			{
				if (WorldData.Companys.Temples.WhoPriestSlave == AnimalId || WorldData.Companys.Temples.WhoMikoSlave == AnimalId)
				{
					FriendInfo fi = ListFriends[0];
					if (fi.IsExist && fi.Data != null && fi.Data.IsLiving)
					{
						if (IsCruel)
						{
							if ((int)fi.Rank >= 11)
							{
								return true;
							}
						}
						else if (IsGentle)
						{
							if ((int)fi.Rank >= (int)FriendRank.BestFriend)
							{
								return true;
							}
						}
						else if ((int)fi.Rank >= (int)FriendRank.Fiance)
						{
							return true;
						}
					}
				}
			}
			return false;
		}
	}
	
	private HumanData testEndStriker
	{
		get
		{
			// Hand-over starts when this human is old, or inactive and past prime. The first
			// living adult child in Children order is chosen.
			if (Profile.IsOld || (IsInactive && Profile.IsOverPrime))
			{
				List<uint> children = Profile.Children;
				if (children != null)
				{
					//	与える内容は一人同時でいいや。
					foreach (uint wId in children)
					{
						HumanData hd = WorldData.FindLifeHuman(wId);
						if (hd != null && hd.IsAdult)
						{
							return hd;
						}
					}
				}
			}
			return null;
		}
	}

	private HumanData scanNewLover
	{
		get
		{
			HumanData pc = null;
			List<HumanData> list = new List<HumanData>();

			foreach (HumanData hd in WorldData.Companys.DictHumans.Values)
			{
				// Candidates are other living, single adults of the opposite sex with no fiance
				// who are not PvP enemies and have not yet talked with this human.
				if (hd.ManId != AnimalId &&
					hd.IsLiving && hd.IsAdult && GetHuman.Isei == hd.Sex &&
					hd.GetFiance == null && hd.IsSingle &&
					!hd.IsEnemyPvP)
				{
					if (IsAlreadyTalk(hd))
					{
						continue;
					}

					if (hd.IsPlayer)
					{
						pc = hd;
						continue;
					}

					// Someone with no lover at all is returned at once. People who already have
					// lovers go to a random draw, and the player is used only when no one else
					// qualifies.
					if (hd.GetAllLover == null)
					{
						return hd;
					}
					
					list.Add(hd);
				}
			}

			if (list.Count > 0)
			{
				return list[UnityUtility.RangeRandom(0, list.Count)];
			}
			return pc;
		}
	}

	private HumanData getSystemTalk
	{
		get
		{
			HumanData hd;

			// Company duties come first: a temple slave who is done seeks a successor, a striker
			// seeks an heir child, and a migrant traveler goes to the player if they are friends.
			// Otherwise nothing is returned here and the lover logic below runs.
			switch (Company)
			{
				case HumanData.Group.Temple:
					if (testEndTemple)
					{
						if (WorldData.Companys.Temples.WhoPriestSlave == ManId)
						{
							return WorldData.Companys.Temples.ScanNewPriestSlaveCandidate;
						}
						else if (WorldData.Companys.Temples.WhoMikoSlave == ManId)
						{
							return WorldData.Companys.Temples.ScanNewMikoSlaveCandidate;
						}
					}
					break;

				case HumanData.Group.Striker:
					if ((hd = testEndStriker) != null)
					{
						return hd;
					}
					break;

				case HumanData.Group.Traveler:
					if (IsMigrantFlag)
					{
						if (FindFriend(PlayerId).IsExist)
						{
							return WorldData.PlayerData;
						}
					}
					break;
			}

			// For adults, a missing lover leads to scanning for one. A single person with a lover
			// approaches them only when positive. A person who is not single and has no children
			// approaches the lover only when both are in the same area and this human is at home.
			if (IsAdult)
			{
				hd = GetAllLover;
				if (hd == null)
				{
					return scanNewLover;
				}
				else if (IsSingle)
				{
					if (IsPositive)
					{
						return hd;
					}
				}
				else if (Profile.CountChild == 0)
				{
					if (NowArea == hd.NowArea && IsArrivedHome)
					{
						return hd;
					}
				}
			}
			return null;
		}
	}

	/// <summary>
	/// Social talks are tried only when no goal is given. If the target was already talked to or
	/// the talk move fails, the base free move runs.
	/// </summary>
	public override bool StartFreeMove(AreaName goal = AreaName.unknown)
	{
		if (goal.IsUnknown())
		{
			HumanData getTalk = getSystemTalk;
			if (getTalk != null)
			{
				if (!IsAlreadyTalk(getTalk))
				{
					if (StartTalkMove(getTalk))
					{
						return true;
					}
				}
			}
		}

		return base.StartFreeMove(goal);
	}

	public int FishingTensionMax
	{
		get
		{
			// Example: agility 50, strength 60 and spirit 40 give 150 / 5 + 100 = 130. Agriculture
			// and farmer costume add 50 each, and an equipped enchant adds its FishingRecovery
			// value.
			int value = (AgilityNow + StrengthNow + SpiritNow) / 5 + 100;

			if (IsAgriculture)
			{
				//	農業士なら達人
				value += 50;
			}
			if (IsFarmerCostume)
			{
				//	農業服着ていると達人
				value += 50;
			}

			if (IsEquipEnchant)
			{
				value += (int)GetEnchantEffectValue(ItemType.FishingRecovery);
			}

			return value;
		}
	}

	public ProfileData.FaceBaseType GetFaceBaseType { get { return Profile.GetFaceBaseType; } }
	public ProfileData.FacePartsType GetFacePartsType { get { return Profile.GetFacePartsType; } }
	public override void ChangeFace(int face)
	{
		// A face value of 0 leaves the face unchanged.
		if (face != 0)
		{
			TalkData.ChangeFaceParts(this, face);
		}
	}

	public override bool EatItem(MasterItem what)
	{
		if (what != null)
		{
			changeFlag = true;
			{
				// StatusUp items raise every parameter by EffectValue. For any other item,
				// EffectValue is read as a food record code.
				if (what.Type == ItemType.StatusUp)
				{
					AddAllParamExp((int)what.EffectValue);
				}
				else
				{
					uint food_code = (uint)what.EffectValue;
					MasterFood food = Master.GetFoodRecord(food_code);

					if (food != null)
					{
						int h = food.Happy;
						if (h != 0)
						{
							int nhp = Happy;
							// Outside ±115, happiness changes through AddHappy. Inside that band,
							// the new value is bounded with -114 and 114, so food alone cannot
							// carry it out of the band.
							if (nhp <= -115 || nhp >= 115)
							{
								AddHappy(h);
							}
							else
							{
								Happy = UnityUtility.Range(-114, 114, nhp + h);
							}
						}

						int m = food.Manpuku;
						if (m != 0)
						{
							Hungry += m;
						}

						uint i = food.ExpSpeed;
						if (i != 0u)
						{
							AddParamExp(ParamCode.Agility, (int)i);
						}

						i = food.ExpStamina;
						if (i != 0u)
						{
							AddParamExp(ParamCode.Strength, (int)i);
						}

						i = food.ExpSpirit;
						if (i != 0u)
						{
							AddParamExp(ParamCode.Spirit, (int)i);
						}
					}
				}

				
				switch (what.Id)			//	性格がキツイ方向に傾くことがある。
				{
					// RangeRandom over 0 to 1000 compared with 100, and with 200 for item 2001,
					// sets the chance of calling DecGentle.
					case 2000:			//	生ハム
						if (UnityUtility.RangeRandom(0, 1000) < 100)
						{
							personality.DecGentle();
						}
						break;
					case 2001:			//	干し肉
						if (UnityUtility.RangeRandom(0, 1000) < 200)
						{
							personality.DecGentle();
						}
						break;
				}

				//	デートの約束してて、渡した場合は中止にする。
				switch (actionData.Action)
				{
					// Eating during either date action finishes that action.
					case ActionData.ActionCode.DateLead:
					case ActionData.ActionCode.DateChase:
						actionData.SetFinish();
						break;
				}
			}
			return true;
		}
		return false;
	}

	public Smell MySmell
	{
		get { return (Smell)mySmell; }
		set
		{
			// Skipping equal values avoids redundant change flags and effect refreshes.
			if (MySmell != value)
			{
				// The achievement fires only for the player, on a step from below Bad to Bad or
				// worse.
				if (IsPlayer && MySmell < Smell.Bad && Smell.Bad <= value)
				{
					CompleteAchievement(AchievementData.Kind.FirstSmell);
				}
				mySmell = (byte)value;
				changeFlag = true;
				updatePermanencyEffect();
			}
		}
	}
	public bool IsNoneSmell { get { return (MySmell == Smell.None) ? true : false; } }
	public bool IsGoodSmell { get { return (MySmell == Smell.Good) ? true : false; } }
	public bool IsStinking { get { return (MySmell >= Smell.Bad) ? true : false; } }

	public void ResetSmell() { MySmell = Smell.None; }
	public Smell IncPerfume()
	{
		// Raises the smell one enum step at a time until it reaches Hell.
		if (MySmell != Smell.Hell) { MySmell += 1; }
		return MySmell;
	}
	public Smell DecPerfume()
	{
		// Only clears a good smell. Bad smells stay until ResetSmell.
		if (MySmell == Smell.Good) { MySmell = Smell.None; }
		return MySmell;
	}
	public Smell SetBadSmell()
	{
		// A clean human becomes Bad, and any other state, Good included, becomes Hell. The
		// BadSmell happiness change applies every time.
		if (MySmell == Smell.None)
		{
			MySmell = Smell.Bad;
		}
		else
		{
			MySmell = Smell.Hell;
		}
		AddHappy(HappyData.Type.BadSmell);
		return MySmell;
	}

	public override bool IsCanDungeon
	{
		get { return (IsLiving && (IsStudent || IsAdult)) ? true : false; }
	}
	public override void SetDungeonFlag(bool value)
	{
		// For the player, cached event reservations are cleared first, whichever way the flag
		// changes.
		if (IsPlayer)
		{
			GameSystem gs = GameSystem.Instance;
			if (gs != null)
			{
				ScheduleSystem ss = gs.ScheduleManager;
				if (ss != null) { ss.CleanupCacheEventReserve(); }
			}
		}

		if (value)
		{
			clrHumanFlags(humanFlags.OutDungeon);
			setBasicFlags(animalFlags.Dungeon);

			setBasicFlags(animalFlags.NeedSaveBattle);
		}
		else
		{
			// Read before clearing the flag, so OutDungeon is set and the action reset only on a
			// real exit.
			bool fOut = IsDungeon;				//	以前はダンジョンだったみたい。

			clrBasicFlags(animalFlags.Dungeon);
			if (fOut == true)
			{
				setHumanFlags(humanFlags.OutDungeon);
				ResetAction();
			}
			// Runs on every clear, even when this human was not in a dungeon.
			ResetWrapSlotPC();
		}

		changeFlag = true;
		setDisableSimleSavePC();
	}
	public bool IsOutNowDungeon
	{
		get
		{
			return chkHumanFlags(humanFlags.OutDungeon);
		}
	}
	public void ClearOutDungeon()
	{
		clrHumanFlags(humanFlags.OutDungeon);
		// Also zeroes afterDateMan along with the exit flag.
		afterDateMan = 0u;
	}

	public int GetDungeonAbortValue
	{
		get
		{
			return personality.GetRetireRateDungeon;
		}
	}

}
