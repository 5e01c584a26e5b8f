/*
 * Runs one playable area: Initialize builds the zones, the UI root, the player and the dropped
 * items, and Start and Update then drive a four-state machine (Init, Walking, Battle, BattleEnd)
 * through changeState, startState and stateProc. Battles are built by the two CreateBattle
 * overloads, which work out HP, SP and experience before switching to Battle. endBattle hands out
 * experience and rewards and then routes the result to match, PvP or reward handling. Story events
 * are prefabs: MakeEvent opens an event panel, and EndEvent chains into vote, marriage, naming or
 * match panels whose callbacks call MakeEvent for the next part. The PvP arena is a chain of
 * UserArenaData requests, each with a success and an error callback, and every error path ends in
 * pvpError.
 */
using UnityEngine;
using System.Collections.Generic;
using static ScheduleSystem;

public class AreaController : AbstractController
{
	/// <summary>
	/// Init waits for fades and pauses to finish before choosing Battle or Walking. Walking runs
	/// the world each frame. Battle re-opens the battle panel until a result exists. BattleEnd
	/// reacts to that result once, when it is entered.
	/// </summary>
	public enum State
	{
		Init,
		Walking,
		Battle,
		BattleEnd,
	}
	
	/// <summary>
	/// Changed only through changeState, so startState runs exactly once for each transition.
	/// </summary>
	private State	currentState;

	private	AreaRoot			root;
	/// <summary>
	/// Holds drops on random points that cannot be placed until the player's nav agent is active.
	/// It is placed and cleared in the Walking step, and null means nothing is pending.
	/// </summary>
	private	List<DropData.DropInfo>	waitDropList;
	/// <summary>
	/// Non-null while an event prefab is running. MakeEvent creates it only for the first event of
	/// a chain, and EndEvent destroys it.
	/// </summary>
	private EventPanel			eventPanel;
	/// <summary>
	/// Label of the most recently ended event. The vote-closed callbacks and startMatch read it to
	/// pick the next event part.
	/// </summary>
	private	EventLabel			prevEvent;

	/// <summary>
	/// Item waiting for the result of the rename input panel. itemNameInputFinished consumes it and
	/// clears it.
	/// </summary>
	private	MasterItem	renameItemData = null;
	/// <summary>
	/// Home picked during the marriage flow, where unknown means none. finishSelectHouse sets it
	/// and finishFamilyName passes it to MarriageHumans.
	/// </summary>
	private	AreaName	selectPcNewHouse = AreaName.unknown;
	/// <summary>
	/// Character waiting for the rename input panel opened by RenameByItem.
	/// renameByItemInputFinished clears it.
	/// </summary>
	private AnimalData  renameAnimalByTalk = null;

	public	State		CurrentState
	{
		get {return currentState;}
	}

	public	AreaRoot	Root
	{
		get {return root;} 
	}

	/// <summary>
	/// Uses the "as" cast, so it yields null when the shared controller instance is not an
	/// AreaController.
	/// </summary>
	public	static	AreaController	Instance
	{
		get {return AbstractController.GetInstance as AreaController;}
	}

	/// <summary>
	/// Order matters here. The ads signboard object is created before base.Initialize and
	/// initializeZone. The DropItems parent must exist before the drop loop calls AddDropItem. The
	/// player is added before the reload save.
	/// </summary>
	public override void Initialize()
	{
		adsObject();
		base.Initialize();

		GameSystem.SetEnablePausePanel();

		// Every ZoneDropItem created by AddDropItem is parented under this object.
		dropItemsParent = (new GameObject("DropItems")).transform;
		initializeZone();

		// Root
		GameObject obj = createUIRoot();
		root = obj.AddComponent<AreaRoot>();
		// If the root component cannot be added, setup stops here, so no player and no drop items
		// are created.
		if (root == null)
		{
			return;
		}
		Root.MainCamera = areaCamera.GetComponent<Camera>();

		// Main Panel
		if (!IsPvpArea)
		{
			Root.AddMainPanel();
		}

		// Player
		addPlayer();
		WorldData.AreaJumpPlayer(CurrentArea);

		// reload
		if (WorldData.CurrentAreaAnimals != null)
		{
			FileSystem.AddReloadGift();
			WorldData.SavePC(false, true);
		}

		// Drop Item
		List<DropData.DropInfo> dropList = WorldData.DropData.List(CurrentArea, false);
		if (dropList != null && dropList.Count > 0)
		{
			// Created lazily, so the list stays null unless at least one random-point drop exists,
			// and Walking then skips the placement step.
			waitDropList = null;
			foreach (DropData.DropInfo info in dropList)
			{
				switch (info.Kind)
				{
				// These kinds are not placed by this loop.
				case DropData.Kind.Feed:
				case DropData.Kind.Food:
				case DropData.Kind.Bazaar:
				case DropData.Kind.Seed:
				case DropData.Kind.Delivery:
				case DropData.Kind.Interior:
					break;

				default:
					// A drop with a fixed point is placed at once. A drop on a random point waits
					// until the nav mesh can be sampled around the player.
					if (info.Point.IsRandomPoint)
					{
						if (waitDropList == null)
						{
							waitDropList = new List<DropData.DropInfo>();
						}
						waitDropList.Add(info);
					}
					else
					{
						AddDropItem(info);
					}
					break;
				}
			}
		}		
	}

	/// <summary>
	/// Entering Init here runs its startState branch once, before the first Update.
	/// </summary>
	private void Start()
	{
		changeState(State.Init);
	}
	
	private void Update()
	{
		// Runs the per-frame work of the current state, and that work may switch state.
		stateProc();
	}

	/// <summary>
	/// Takes the mesh bounds of the field child named "area_collision" as the area bounds. If the
	/// child or its MeshFilter is missing, CurrentAreaBounds is left unchanged.
	/// </summary>
	protected override void initializeField()
	{
		base.initializeField();
		if (field != null)
		{
			MeshFilter collision = null;
			Transform collisionTrans = field.transform.Find("area_collision");
			if (collisionTrans != null)
			{
				collision = collisionTrans.gameObject.GetComponent<MeshFilter>();
			}
			if (collision != null)
			{
				WorldData.CurrentAreaBounds = collision.mesh.bounds;
			}
		}
	}

	/// <summary>
	/// Adds one Zone component to every field object that carries a zone tag. Tags without an
	/// explicit case fall back through the category checks in this order: exit, entrance, door
	/// plate, interior, then a plain Zone.
	/// </summary>
	private void initializeZone()
	{
		foreach (WorldData.Tag tag in System.Enum.GetValues(typeof(WorldData.Tag)))
		{
			if (!WorldData.IsZoneTag(tag))
			{
				continue;
			}
			GameObject[] zoneObjects = GetFieldObjects(tag);
			if (zoneObjects == null)
			{
				continue;
			}
			foreach (GameObject go in zoneObjects)
			{
				switch (tag)
				{
				case WorldData.Tag.Farm:			go.AddComponent<ZoneFarm>();		break;
				case WorldData.Tag.RoomList:		go.AddComponent<ZoneRoomList>();	break;
				// StairUp falls through, so both stair directions get ZoneStair.
				case WorldData.Tag.StairUp:			// continue
				case WorldData.Tag.StairDown:		go.AddComponent<ZoneStair>();		break;

				case WorldData.Tag.Bazaar:			go.AddComponent<ZoneBazaar>();		break;
				case WorldData.Tag.Bed:				go.AddComponent<ZoneBed>();			break;
				case WorldData.Tag.Chair:			go.AddComponent<ZoneChair>();		break;
				case WorldData.Tag.FarmTable:		go.AddComponent<ZoneFarmTable>();	break;
				case WorldData.Tag.Granary:			go.AddComponent<ZoneGranary>();		break;
				case WorldData.Tag.StarFlower:		go.AddComponent<ZoneStarFlower>();	break;
				case WorldData.Tag.Incubator:		go.AddComponent<ZoneIncubator>();	break;
				case WorldData.Tag.AdsItem:			go.AddComponent<ZoneAdsItem>();		break;

				case WorldData.Tag.Table:			go.AddComponent<ZoneTable>();		break;
				case WorldData.Tag.Feed:			go.AddComponent<ZoneFeed>();		break;
				case WorldData.Tag.Match:			go.AddComponent<ZoneMatch>();		break;

				default:
					if (WorldData.IsExitTag(tag))
					{
						go.AddComponent<ZoneExit>();
					}
					else if (WorldData.IsEntranceTag(tag))
					{
						go.AddComponent<ZoneEntrance>();
					}
					else if (WorldData.IsDoorPlateTag(tag))
					{
						go.AddComponent<ZoneDoorPlate>();
					}
					else if (WorldData.IsInteriorTag(tag))
					{
						go.AddComponent<ZoneInterior>();
					}
					else
					{
						go.AddComponent<Zone>();
					}
					break;
				}
			}
		}
	}

	/// <summary>
	/// startState can call changeState again. For example, entering BattleEnd may call endBattle,
	/// which switches to Walking, so the state after this returns can differ from the argument.
	/// </summary>
	private	void	changeState(State state)
	{
		endState();
		currentState = state;
		startState();
	}

	private	void	startState()
	{
		switch (currentState)
		{
		// In an entrance area an automated player goes straight into the goal house when the door
		// plate lists it. Otherwise the player's action is reset and the door plate panel opens. A
		// manual player always gets the panel.
		case State.Init:
			{
				if (AreaData.IsEntranceArea(CurrentArea))
				{
					// doorplate
					GameObject[] doorPlates =  GetFieldObjects(WorldData.Tag.RoomList);
					ZoneDoorPlate 	zd = null;
					// Keeps the first door plate found among the RoomList objects. Later ones are
					// ignored.
					foreach (GameObject go in doorPlates)
					{
						zd = go.GetComponent<ZoneDoorPlate>();
						if (zd != null)
						{
							break;
						}
					}

					if (zd != null)
					{
						if (!playerData.IsManual)
						{
							AreaName	goArea = playerData.GoalArea;
							AnimalData talkYou = playerData.TalkYou;
							// A player who is being talked to and whose goal is the current area
							// gets a random house from the door plate instead, for example when
							// the goal is this entrance itself.
							if (talkYou != null && goArea == playerData.NowArea)
							{
								goArea = zd.GetRandomTargetHouses();
							}

							if (zd.IsContainTargetHouses(goArea))
							{
								playerData.ChangeCurrentArea(goArea, true);
							}
							else
							{
								playerData.ResetAction();
								root.AddDoorPlatePanel(zd);
							}
						}
						else
						{
							root.AddDoorPlatePanel(zd);
						}
					}
				}
				else if (IsPvpArea)
				{
					// The PvP flow is driven by arena request callbacks, not by login bonus
					// handling.
					pvpInitialize();
				}
				else
				{
					checkLoginBonus();
				}
			}
			break;

		case State.Battle:
			{
				startBattle();
			}
			break;

		case State.BattleEnd:
			{
				// In PvP a win or a loss ends the battle at once. A result that is neither does
				// nothing here.
				if (CurrentBattleData.IsPvp)
				{
					if (CurrentBattleData.IsWin)
					{
						endBattle();
					}
					else if (CurrentBattleData.IsLose)
					{
						endBattle();
					}
				}
				else if (CurrentBattleData.IsPlayerBattle)
				{
					// A player's win opens the experience result panel only if it is not already
					// open. A match loss offers the rewind item. Any other loss ends the battle
					// directly.
					if (CurrentBattleData.IsWin)
					{
						if (!Root.IsOpenBattleResultExpPanel)
						{
							Root.AddBattleResultExpPanel(this);
						}
					}
					else if (CurrentBattleData.IsLose)
					{
						if (CurrentBattleData.IsMatch)
						{
							// ここから分岐
							rewindConfirm();
							WorldData.TutorialInfo.Panel(playerData, TutorialData.ID.FirstLose);
						}
						else
						{
							endBattle();
						}
					}
				}
				else
				{
					// Battles without the player end immediately.
					endBattle();
				}
			}
			break;

		case State.Walking:
			{
				// The fishing hint shows when the player is not on a date, or is on a fishing date
				// and has reached its goal area, and only in a fishing spot.
				if (playerData.IsFishMaster)
				{
					if (!playerData.IsDate || (playerData.NowDateType == HumanData.DateType.DateFishing && playerData.GoalArea == CurrentArea))
					{
						if (AreaData.IsFishingSpot(CurrentArea))
						{
							Root.MainPanel.ShowMicroAlert(SystemText.FishMasterMessage.GetText());
						}
					}
				}
			}
			break;
		}
	}

	private	void	stateProc()
	{
		switch (currentState)
		{
		case State.Init:
			{
				// The area music is requested every frame while waiting. Nothing below runs until
				// no fade is active and the world is not paused.
				playAreaBGM();
				if (!GameSystem.Instance.IsNowFade && !WorldData.IsPauseWorld)
				{
					// A PvP area stays in Init, because its arena callbacks move it on.
					if (IsPvpArea)
					{
					}
					else if (CurrentBattleData != null)
					{
						changeState(State.Battle);
					}
					else
					{
						switch (GameSystem.Instance.GetServerSaveCondition())
						{
						case GameSystem.ServerSaveCondition.LocalSaving:
						case GameSystem.ServerSaveCondition.ServerSaving:
							// While a save is still running, this returns and the check repeats
							// next frame, so the state stays Init until the save finishes.
							if (GameSystem.Instance.IsNowSaving)
							{
								return;
							}
							startServerSave();
							break;

						case GameSystem.ServerSaveCondition.AddPointStart:
							if (GameSystem.Instance.IsNowSaving)
							{
								return;
							}
							StartPointRequest();
							break;
						}

						// Save conditions not listed above go straight to Walking.
						changeState(State.Walking);
					}
				}
			}
			break;
			
		case State.Walking:
			{
				playAreaBGM();
				worldProc(Time.deltaTime);
				// Pending drops are placed only once the player's view exists and its nav agent is
				// enabled. The list is discarded after one pass, whether or not every drop found a
				// spot.
				if (waitDropList != null)
				{
					HumanData player = WorldData.PlayerData;
					if (player.IsView && player.ViewObject.AgentEnabled)
					{
						foreach (DropData.DropInfo info in waitDropList)
						{
							if (info.Point.IsRandomPoint)
							{
								Vector3 pos;
								// A poo drop tries up to five random positions near the player,
								// passing 0.5f to the sampler, and skips spots already holding a
								// drop. If all five tries are occupied, that poo is not placed.
								if (info.Kind == DropData.Kind.Poo)
								{
									GamePoint gp = new GamePoint(info.Point.Area);
									gp.Angle = info.Point.Angle;
									for (int i = 0; i < 5; ++i)
									{
										pos = ActionData.GetRandomNavMesh(WorldData.PlayerData, 0.5f);
										gp.Point = pos;
										if (!WorldData.DropData.IsDropped(gp))
										{
											info.Point.Point = pos;
											AddDropItem(info);
											break;
										}
									}
								}
								else
								{
									pos = ActionData.GetRandomNavMesh(WorldData.PlayerData);
									info.Point.Point = pos;
									AddDropItem(info);
								}
							}
						}
						waitDropList = null;
					}
				}
			}
			break;

		case State.Battle:
			{
				// With no battle panel open, an unresolved battle is started again, which re-opens
				// the panel. A battle with a result moves to BattleEnd.
				if (!isExistBattlePanel)
				{
					if (CurrentBattleData.CurrentResult == BattleData.Result.None)
					{
						startBattle();
					}
					else
					{
						changeState(State.BattleEnd);
					}
				}
			}
			break;
			
		case State.BattleEnd:
			{
				// Only the PvP area keeps its music running after a battle.
				if (IsPvpArea)
				{
					playAreaBGM();
				}
			}
			break;
		}
	}

	/// <summary>
	/// Runs on every transition before the new state is set, and currently does nothing.
	/// </summary>
	private	void	endState()
	{
	}

	/// <summary>
	/// Runs once a character's view has loaded. A view that belongs to another area is erased.
	/// Otherwise the view is placed at the character's initial point, or at the origin when there
	/// is none, and then given its state.
	/// </summary>
	protected override void addCharacterFinished(AnimalData data)
	{
		base.addCharacterFinished(data);

		if (data.ViewObject != null)
		{
			AreaName area = CurrentArea;
			if (!data.NowArea.IsEqual(area))
			{
				EraseAnimalView(data, true);
				return;
			}
			GamePoint gp = data.InitializeCurrentPoint(area);
			data.ViewObject.transform.position = gp == null ? Vector3.zero : gp.Point;
			data.ViewObject.transform.eulerAngles = gp == null ? Vector3.zero : gp.Angle;

			// For the player, this sets up the name plate, the camera target and the near
			// collider. The area-entry tutorial runs only outside warp events.
			if (data.IsPlayer)
			{
				PlayerNamePlateCell playerNamePlate = Root.PlayerNamePlate;
				if (playerNamePlate != null)
				{
					playerNamePlate.gameObject.SetActive(true);
					playerNamePlate.Initialize(data);
				}

				areaCamera.SetTarget(data.ViewObject.gameObject);

				GameObject go = ResourceLoad.Etc("PlayerNearCollider");
				if (go != null)
				{
					go.AddComponent<PlayerNearCollider>().Initialize();
				}

				if (!WorldData.IsWarpEvent)
				{
					WorldData.TutorialInfo.EnterArea(data.GetHuman);
				}
			}
			else if (Root.MainPanel != null)
			{
				Root.MainPanel.AddNamePlateCell(data);
			}

			if (CurrentBattleData != null)
			{
				List<BattleMember> list = CurrentBattleData.Members;
				if (list != null)
				{
					// Ties the view to the battle member with the same animal id, so a view that
					// loads during a battle joins it.
					data.ViewObject.BattleMember = list.Find(delegate(BattleMember f) { return f.Who == data.AnimalId; });
				}
			}
			if (data.IsBattle)
			{
				data.ViewObject.ChangeBattleState();
			}
			else if (IsPvpArea)
			{
				data.ViewObject.ChangeNoneState();
			}
			else
			{
				data.ViewObject.ChangeAreaState();
			}
		}
	}

	public void AddSpeakMessage(uint who, int talkId)
	{
		if (Root.MainPanel != null)
		{
			Root.MainPanel.AddSpeakMessage(who, talkId);
		}
	}

	/// <summary>
	/// Without PvP, stats 10/20/10 give (10+60+10)*4/5 = 64. In PvP they give (10+40+10)*10 = 600,
	/// and 600/3.4f = 176.47, truncated to 176. That is then multiplied by the boost, which is only
	/// above 1 for the player during an arena run.
	/// </summary>
	private	int	getMaxHP(AnimalData animal, int agility, int strength, int spirit, MatchData.Group matchGroup)
	{
		bool isPvp = MatchData.IsPvp(matchGroup);
		int result;
		if (!isPvp)
		{
			result = (agility + strength * 3 + spirit) * 4 / 5;
		}
		else
		{
			result = (int)((agility + strength * 2 + spirit) * 10 / 3.4f);
			result = (int)(result * GetPvpBoostValue(animal));
		}
		return result;
	}

	/// <summary>
	/// Only the player in a PvP battle carries SP over, read from the value saved in PlayerPrefs.
	/// Everyone else starts with 0 SP.
	/// </summary>
	private	int	getNowSP(AnimalData animal, MatchData.Group matchGroup)
	{
		bool isPvp = MatchData.IsPvp(matchGroup);
		if (isPvp && animal.IsPlayer)
		{
			return playerNowSP;
		}
		return 0;
	}

	/// <summary>
	/// Integer maths: stats 10/20/10 give an average of 40/3 = 13, then 13/3 = 4, plus 50 for 54
	/// outside PvP or plus 150 for 154 in PvP.
	/// </summary>
	private	int	getMaxSP(AnimalData animal, int agility, int strength, int spirit, MatchData.Group matchGroup)
	{
		bool isPvp = MatchData.IsPvp(matchGroup);
		int ave = (agility + strength + spirit) / 3;
		return ave / 3 + (isPvp ? 150 : 50);
	}

	/// <summary>
	/// Only the first Match-tagged field object is used. It returns null when there is none.
	/// </summary>
	private ZoneMatch findZoneMatch()
	{
		GameObject[] matchs =  GetFieldObjects(WorldData.Tag.Match);
		if (matchs != null && matchs.Length > 0)
		{
			return matchs[0].GetComponent<ZoneMatch>();
		}
		return null;
	}

	/// <summary>
	/// ap is the member's own parameter and ep is the opponent's. Dragon and mofu battles give
	/// fixed values. Groups that are neither matches nor free battles give 0.
	/// </summary>
	private	int	getExpToVsNPC(int ap, int ep)
	{
		if (CurrentBattleData != null)
		{
			MatchData.Group mg = CurrentBattleData.MatchGroup;
			if (mg == MatchData.Group.VsDragon)
			{
				return 5000;
			}
			else if (mg == MatchData.Group.Mofu)
			{
				return 40;
			}

			int weight;
			if (MatchData.IsMatch(mg))
			{
				weight = 100;
			}
			else if (mg == MatchData.Group.FreeBattle)
			{
				AreaName area = CurrentBattleData.Area;
				if (area.IsEqual(AreaName.area_arena1) || area.IsEqual(AreaName.area_arena2))
				{
					weight = 100;			// 闘技場1, 2
				}
				else if (area.IsEqual(AreaName.area_arena3))
				{
					weight = 50;			// フィールド
				}
				else
				{
					weight = 10;			// 訓練場
				}
			}
			else
			{
				return 0;					// 経験値入らない。　
			}

			int value = 0;
			if (ap != 0 && ep != 0)
			{
				// Integer division happens before weighting. For example, ap 30 and ep 45 give
				// 45/30 = 1, times 100 = 100. ap 50 and ep 40 give 0, which is raised to the
				// minimum of 1, and so is any zero parameter.
				value = ep / ap * weight;
			}
			if (value < 1)
			{
				value = 1;
			}
			return value;
		}
		return 0;
	}
	
	/// <summary>
	/// Removes any earlier battle first. The player is always put in the ally slot. Positions
	/// default to the two fighters' current points unless the match zone provides location markers.
	/// </summary>
	public void CreateBattle(MatchData.Group matchGroup, AnimalData ally, AnimalData enemy, uint rewardLotteryId = 0)
	{
		RemoveBattle();

		// ally, enemy を逆にしている場合
		if (!ally.IsPlayer && enemy.IsPlayer)
		{
			AnimalData temp = ally;
			ally = enemy;
			enemy = temp;
		}

		// One slot for each BattleData.Location index, 0 to 11. Slots without a marker stay null
		// apart from the two filled from the current points.
		GamePoint[]	points = new GamePoint[12];
		points[(int)BattleData.Location.AllyCenter] = ally.NowPoint;
		points[(int)BattleData.Location.EnemyFrontCenter] = enemy.NowPoint;

		ZoneMatch zoneMatch = findZoneMatch();
		if (zoneMatch != null)
		{
			for (int i = 0; i < 12; ++i)
			{
				BattleData.Location loc = (BattleData.Location)i;
				Transform t = zoneMatch.LocationMarker(loc);
				if (t != null)
				{
					points[i] = new GamePoint(CurrentArea, t.position, t.eulerAngles);
				}
			}
		}

		BattleData battle = createBattle(matchGroup, points);
		// A reward is attached only for a non-zero lottery id.
		if (rewardLotteryId > 0)
		{
			battle.SetReward(rewardLotteryId, ally.GetHuman);
		}

		if (ally != null)
		{
			int	agility		= ally.WrapAgilityBoost;
			int	strength	= ally.WrapStrengthBoost;
			int	spirit		= ally.WrapSpiritBoost;
			int maxHP = getMaxHP(ally, agility, strength, spirit, matchGroup);
			int maxSP = getMaxSP(ally, agility, strength, spirit, matchGroup);
			// The carried SP is passed through UnityUtility.Range together with 0 and maxSP before
			// it becomes the ally's starting SP.
			int nowSP = UnityUtility.Range(0, maxSP, getNowSP(ally, matchGroup));
			BattleMember member = battle.AddMember(ally.AnimalId, maxHP, maxHP, nowSP, maxSP, agility, strength, spirit, BattleData.Location.AllyCenter);
			if (ally.IsHuman)
			{
				// NPCに負けたら経験値もらえる対応
				foreach (AnimalData.ParamCode code in AnimalData.ParamCodes)
				{
					int ap = ally.WrapParam(code).Now;
					int ep = enemy.WrapParam(code).Now;
					// The ally's experience scales with the enemy's parameter divided by its own,
					// so a stronger opponent gives more.
					member.SetParamExp(code, getExpToVsNPC(ap, ep));
				}
			}
		}

		if (enemy != null)
		{
			int	agility		= enemy.WrapAgilityBoost;
			int	strength	= enemy.WrapStrengthBoost;
			int	spirit		= enemy.WrapSpiritBoost;
			int maxHP = getMaxHP(enemy, agility, strength, spirit, matchGroup);
			int maxSP = getMaxSP(enemy, agility, strength, spirit, matchGroup);
			int nowSP = 0;
			BattleMember member = battle.AddMember(enemy.AnimalId, maxHP, maxHP, nowSP, maxSP, agility, strength, spirit, BattleData.Location.EnemyFrontCenter);
			if (enemy.IsHuman)
			{
				// NPCに負けたら経験値もらえる対応
				foreach (AnimalData.ParamCode code in AnimalData.ParamCodes)
				{
					int ap = ally.WrapParam(code).Now;
					int ep = enemy.WrapParam(code).Now;
					// The arguments are swapped for the enemy, so its experience scales with the
					// ally's parameter over its own.
					member.SetParamExp(code, getExpToVsNPC(ep, ap));
				}
			}
		}

		if (ally == null || enemy == null)
		{
			endBattle();
		}
		else
		{
			WorldData.SetDisableSimleSavePC();		// 次のフレームに簡易セーブするフラグを消去
			WorldData.SavePC(true, false);
			// The battle data is saved before the state switch, and entering Battle starts the
			// battle panel.
			changeState(State.Battle);
		}
	}

	/// <summary>
	/// Monster battle built from an enemy-group record. If the record is missing, it returns
	/// without touching any current battle. points is indexed by location, so it needs an entry for
	/// every enemy slot that is used.
	/// </summary>
	public void	CreateBattle(AnimalData ally, uint enemyGroupId, GamePoint[] points)
	{
		MatchData.Group	matchGroup = MatchData.Group.Monster;
		MasterEnemyGroup meg = Master.GetEnemyGroupRecord(enemyGroupId);
		if (meg == null)
		{
			return;
		}
		RemoveBattle();

		BattleData battle = createBattle(matchGroup, points);
		battle.SetReward(meg.RewardLotteryId, ally.GetHuman);
		foreach (BattleData.Location loc in System.Enum.GetValues(typeof(BattleData.Location)))
		{
			if (loc == BattleData.Location.AllyCenter)
			{
				int	agility		= ally.WrapAgilityBoost;
				int	strength	= ally.WrapStrengthBoost;
				int	spirit		= ally.WrapSpiritBoost;
				int maxHP = getMaxHP(ally, agility, strength, spirit, matchGroup);
				int maxSP = getMaxSP(ally, agility, strength, spirit, matchGroup);
				int nowSP = getNowSP(ally, matchGroup);
				BattleMember member = battle.AddMember(ally.AnimalId, maxHP, maxHP, nowSP, maxSP, agility, strength, spirit, BattleData.Location.AllyCenter);

				foreach (AnimalData.ParamCode pc in AnimalData.ParamCodes)
				{
					// Each parameter gets the weapon-adjusted share of the group's experience.
					// Parameters that come out at zero are not set.
					int exp = ally.GetParamExpFromWeapon(pc, (int)meg.Exp);
					if (exp > 0)
					{
						member.SetParamExp(pc, exp);
					}
				}
			}
			else if (BattleData.IsEnemyLocation(loc))
			{
				// Enemy locations are indexed from EnemyFrontLeft; only the first nine (0..8) map to
				// enemy-group slots.
				int index = (int)loc - (int)BattleData.Location.EnemyFrontLeft;
				if (index >= 0 && index < 9)
				{
					// An enemy id of 0 leaves that slot empty.
					uint enemyId = meg.GetEnemyId(index);
					if (enemyId > 0)
					{
						GamePoint point = points[(int)loc];
						MonsterData monster = MonsterData.GetNewMonster(enemyId, WorldData.SaveData.Today, point);
						if (monster != null)
						{
							// A spawned monster is registered in the world, added as a battle
							// member and given a view linked to that member.
							WorldData.AddAnimal(monster);
							BattleMember enm = battle.AddMember(monster, loc);
							if (enm != null)
							{
								Animal enemy = AddCharacter(monster);
								if (enemy != null)
								{
									enemy.BattleMember = enm;
								}
							}
						}
					}
				}
			}
		}

		WorldData.SetDisableSimleSavePC();		// 次のフレームに簡易セーブするフラグを消去
		WorldData.SavePC(true, false);
		changeState(State.Battle);
	}

	/// <summary>
	/// Binds every member's view before the battle panel starts. A member without a view aborts the
	/// start, unless the delay check cancels it, in which case the state stays Battle and stateProc
	/// retries next frame.
	/// </summary>
	protected override void startBattle()
	{
		if (CurrentBattleData != null)
		{
			foreach (BattleMember bm in CurrentBattleData.Members)
			{
				Animal view = bm.Data.ViewObject;
				if (view != null)
				{
					view.BattleMember = bm;
					view.ChangeBattleState();

					if (bm.Data.IsMofu)
					{
						// もふスライム戦闘復帰
						((Mofu)view).ReturnBattle();
					}
				}
				else
				{
					if (bm.Data.IsDragon)
					{
						// ドラゴン戦闘後にステート生成する対応
						WorldData.AppendCurrentAreaAnimals(bm.Data);
					}
					if (WorldData.CancelDelayForBattle(bm.Data))
					{
						return;
					}

					RemoveBattle();
					changeState(State.Walking);
					return;
				}
			}

			if (CurrentBattleData.IsMatch)
			{
				ZoneMatch match = findZoneMatch();
				if (match != null)
				{
					Transform[] markers = match.GuestMarkers;
					if (markers != null)
					{
						int markerIndex = 0;
						// Seats the loaded non-battling characters on the guest markers in order.
						// A marker named "guests" is used up without seating anyone, and seating
						// stops once the markers run out.
						foreach (Animal ani in characters)
						{
							if (ani != null && ani.IsLoadedModel && !ani.IsBattle)
							{
								Transform tr = (markers.Length <= markerIndex) ? null : markers[markerIndex++];
								if (tr != null)
								{
									if (tr.name.Equals("guests"))
									{
										continue;
									}
									ani.AgentEnabled = false;
									ani.transform.position = tr.position;
									ani.transform.eulerAngles = tr.eulerAngles;
									ani.RemovePermanencyEffectAll();
									UnityUtility.SetLayer(ani.gameObject, 11);	// Sitting
								}
								else
								{
									break;
								}
							}
						}
					}
				}
			}

			// The area panels are hidden and zoom is forced before the base class starts the
			// battle.
			Root.ActivePanels(false);
			ForceIsZoom = true;
			base.startBattle();
		}
	}

	/// <summary>
	/// Saved in PlayerPrefs, so it survives restarts, and it reads 0 when unset. endBattle writes
	/// it for the player after a PvP battle, and pvpStartBattle resets it before the first arena
	/// battle.
	/// </summary>
	int	playerNowSP
	{
		set {PlayerPrefs.SetInt("player_now_sp", value);}
		get {return PlayerPrefs.GetInt("player_now_sp");}
	}

	/// <summary>
	/// Settles each human member: amulets are removed, survivors gain parameter and skill
	/// experience, and losers get full fatigue and a match-loss mood. The winner is the last
	/// surviving human in member order. The area then returns to Walking, and the result goes to
	/// the match, PvP or reward handling.
	/// </summary>
	protected override void endBattle()
	{
		if (CurrentBattleData != null)
		{
			MatchData.Group	matchGroup = CurrentBattleData.MatchGroup;
			RewardData		reward = null;
			HumanData		winner = null;
			bool			isPlayerBattle = false;
			foreach (BattleMember member in CurrentBattleData.Members)
			{
				// Monsters gain nothing and are never recorded as the winner.
				if (member.Data.IsMonster)
				{
					continue;
				}
				HumanData human = member.Data.GetHuman;
				if (human != null)
				{
					if (human.IsPlayer)
					{
						isPlayerBattle = true;
						if (matchGroup == MatchData.Group.Monster)
						{
							WorldData.Achievement.SetComplete(AchievementData.Kind.FirstPractice);
						}
					}
					
					member.RemoveAmulet();
					
					if (member.IsAlive)
					{
						winner = human;
						if (human.IsPlayer)
						{
							reward = CurrentBattleData.GetRewardData();
							if (matchGroup == MatchData.Group.Monster)
							{
								WorldData.Achievement.SetComplete(AchievementData.Kind.WinPractice);
							}
						}
						foreach (AnimalData.ParamCode code in AnimalData.ParamCodes)
						{
							int exp = member.GetParamExp(code);
							if (exp > 0)
							{
								human.AddParamExp(code, exp);
							}
						}
						foreach (SkillSlot slot in System.Enum.GetValues(typeof(SkillSlot)))
						{
							int exp = member.GetSkillExp(slot);
							if (exp > 0)
							{
								human.AddSkillExp(human.WeaponAttribute, slot, exp);
							}
						}

						if (human.IsPlayer)
						{
							UserSkillWriteRequest.SaveSkill();
						}
					}
					else
					{
						human.AddFatigue(human.MaxFatigue);
						human.AddHappy(HappyData.Type.MatchLose);
					}
					if (human.IsPlayer && MatchData.IsPvp(matchGroup))
					{
						// The player's remaining SP carries into the next PvP battle through
						// getNowSP.
						playerNowSP = member.NowSP;
					}
				}
			}
			if (CurrentBattleData.IsMatch)
			{
				// エラーになったときの対応： 訓練場の異常から来る可能性もある。
				foreach (Animal ani in characters)
				{
					if (ani != null && ani.IsLoadedModel && !ani.IsBattle && !ani.Data.IsMonster)
					{
						// 試合終了
						if (ani.gameObject.layer == 11)
						{
							ani.transform.position = ani.Data.NowPoint.Point;
							ani.transform.eulerAngles = ani.Data.NowPoint.Angle;
							ani.AgentEnabled = true;
							ani.UpdatePermanencyEffect();
							UnityUtility.SetLayer(ani.gameObject, 15);
						}
					}
				}
			}

			changeState(State.Walking);
			GameSystem.Instance.SetDisableAutoBattle();

			base.endBattle();
			Root.ActivePanels(true);
			RefleshZoom();

			if (MatchData.IsMatch(matchGroup))
			{
				endMatch(matchGroup, winner);
			}
			else if (MatchData.IsPvp(matchGroup))
			{
				pvpEndBattle(winner == playerData);
			}
			else if (isPlayerBattle)
			{
				if (reward != null)
				{
					bool isGetItem = false;
					ArticleData article = reward.Data;
					// An item is granted only below its stack limit, and a weapon or skill only
					// when not already owned. The get panel opens only when something was actually
					// added.
					switch (reward.Type)
					{
					case ArticleType.Item:
						if (!playerData.IsLimitStackItem(reward.Id))
						{
							playerData.AddItem(reward.Id, reward.Num);
							isGetItem = true;
						}
						break;
					case ArticleType.Weapon:
						if (!playerData.IsHaveWeapon(reward.Id))
						{
							playerData.AddWeapon(reward.Id);
							isGetItem = true;
						}
						break;
					case ArticleType.Skill:
						if (!playerData.IsHaveSkill(reward.Id))
						{
							playerData.AddSkill(reward.Id, SkillSlot.None, 0);
							isGetItem = true;
						}
						break;
					}
					// Items that carry event points add count times their points. Saving happens
					// in the other branch.
					if (article.IsItem && article.Count > 0 && article.Item.EventPoint > 0)
					{
						playerData.AddEventPoint(article.Count * article.Item.EventPoint);
					}
					else
					{
						WorldData.SavePC(false, false);
					}
					if (isGetItem)
					{
						Root.AddItemGetPanel(reward.Id, reward.Type, reward.Num, null);
					}
				}
				else
				{
					WorldData.SavePC(false, false);
				}
			}
		}
	}

	/// <summary>
	/// Public entry point to the same settlement as endBattle.
	/// </summary>
	public void EndBattle()
	{
		endBattle();
	}

	/// <summary>
	/// Searched on every access. It yields null when the master data has no Rewind item, and then
	/// the rewind dialogs do not open.
	/// </summary>
	MasterItem rewindItem
	{
		get
		{
			return Master.Item.Find( delegate(MasterItem f) {return f.Type == ItemType.Rewind;} );
		}
	}

	/// <summary>
	/// The buttons name their handlers as strings on this GameObject, so renaming a handler means
	/// updating these strings. A player who has the item gets Yes, and one who has none gets Shop.
	/// </summary>
	void rewindConfirm()
	{
		// 敗北時に「巻き戻しの魔法」の確認ダイアログを表示する
		MasterItem rewind = rewindItem;
		if (rewind != null)
		{
			int numRewind = WorldData.PlayerData.CountItem(rewind.Id);
			string alertTitle = string.Format(SystemText.UseConfirmFormat.GetText(), rewind.Name);
			string	alertMessage = string.Format(SystemText.MatchRewindConfirm.GetText(), rewind.Name, numRewind);
			if (numRewind > 0)
			{
				Root.AddAlertPanel(AbstractRoot.AlertType.Large, alertMessage, new AlertPanel.ButtonParam[]
	                                   {
					new AlertPanel.ButtonParam(SystemText.No.GetText(), this.gameObject, "rewindConfirmNoButtonClick", true, AtlasImage.button_foot_green),
					new AlertPanel.ButtonParam(SystemText.Yes.GetText(), this.gameObject, "useRewindItemButtonClick", true, AtlasImage.button_foot_green)
				}, alertTitle, true);
			}
			else
			{
				Root.AddAlertPanel(AbstractRoot.AlertType.Large, alertMessage, new AlertPanel.ButtonParam[]
	                                   {
					new AlertPanel.ButtonParam(SystemText.No.GetText(), this.gameObject, "rewindConfirmNoButtonClick", true, AtlasImage.button_foot_green),
					new AlertPanel.ButtonParam(SystemText.Shop.GetText(), this.gameObject, "rewindConfirmShopButtonClick", true, AtlasImage.button_foot_red)
				}, alertTitle, true);
			}
		}
	}
	
	void rewindConfirmShopButtonClick()
	{
		playSE("se_ok");
		// When the shop closes, the confirm dialog reopens with the updated item count.
		Root.AddShopPanel(105, rewindConfirm);
	}

	/// <summary>
	/// Declining asks for a second confirmation. Yes accepts the loss through
	/// rewindWarningYesButtonClick, and No goes back to the rewind dialog.
	/// </summary>
	void rewindConfirmNoButtonClick()
	{
		MasterItem rewind = rewindItem;
		if (rewind != null)
		{
			string alertMessage = string.Format(SystemText.MatchRewindWarning.GetText(), rewind.Name);
			Root.AddAlertPanel(AbstractRoot.AlertType.Normal, alertMessage, new AlertPanel.ButtonParam[]
                                   {
				new AlertPanel.ButtonParam(SystemText.No.GetText(), this.gameObject, "rewindWarningNoButtonClick", true, AtlasImage.button_foot_green),
				new AlertPanel.ButtonParam(SystemText.Yes.GetText(), this.gameObject, "rewindWarningYesButtonClick", true, AtlasImage.button_foot_green)
			}, SystemText.Caution.GetText(), true);
		}
		playSE("se_ok");
	}

	void rewindWarningYesButtonClick()
	{
		playSE("se_ok");
		endBattle();
	}
	
	void rewindWarningNoButtonClick()
	{
		playSE("se_ok");
		rewindConfirm();
	}

	/// <summary>
	/// In a match the rematch starts only after the prepare panel finishes.
	/// </summary>
	void useRewindItemButtonClick()
	{
		if (CurrentBattleData.IsMatch)
		{
			Root.AddMatchPreparePanel(startRewindRematch);
		}
		playSE("se_time");
	}

	/// <summary>
	/// Resets the result and turn so that stateProc restarts the same battle. Enemies lose their
	/// SP, one rewind item is consumed and the state is saved before Battle is entered again.
	/// </summary>
	private	void	startRewindRematch()
	{
		// リトライ
		CurrentBattleData.CurrentResult = BattleData.Result.None;
		CurrentBattleData.ResetTurn();
		foreach (BattleMember member in CurrentBattleData.Members)
		{
			// ヒートビートがあるのでMaxのまま
			member.NowHP = member.MaxHP;
			member.NowCP = member.MaxCP;
			if (member.IsEnemy)
			{
				member.NowSP = 0;
			}
			member.Reset(true);
			member.Data.ViewObject.RevivalAnimation();
		}
		WorldData.PlayerData.AddItem(rewindItem.Id, -1);
		WorldData.SavePC(false, false);
		changeState(AreaController.State.Battle);
	}

	public	bool	IsEvent
	{
		get {return	eventPanel != null;}
	}

	/// <summary>
	/// Skips an event whose instance is already a child of this controller. Unity names it with
	/// "(Clone)". The first event of a chain opens the panel and disables the camera and sleep, and
	/// later events reuse that panel.
	/// </summary>
	public	void	MakeEvent(string evtName, HumanData owner1, HumanData owner2)
	{
		Transform ret = gameObject.transform.Find(evtName + "(Clone)");
		if (ret != null)
		{
			return;
		}

		GameObject obj = GameObject.Instantiate(ResourceLoad.Prefab("Event/" + evtName)) as GameObject;
		obj.transform.parent = gameObject.transform;
		EventData data = obj.GetComponent<EventData>();
		// Without an EventData component the instance stays but no panel, save entry or
		// initialisation happens.
		if (data != null)
		{
			if (eventPanel == null)
			{
				Root.ActivePanels(false);
				GameObject panelObject = Root.AddEventPanel();
				if (panelObject != null)
				{
					eventPanel = panelObject.GetComponent<EventPanel>();
				}
				areaCamera.CameraEnabled = false;
				GameSystem.Instance.SetSleepEnabled(false);
			}

			WorldData.SaveData.AddEventList(evtName, owner1, owner2);

			// Initialisation needs at least the first owner, so events made with null owners skip
			// it.
			if (owner1 != null)
			{
				data.Initialyze(owner1, owner2);
			}
		}
	}
	
	/// <summary>
	/// Acts only while an event panel exists. Branches that start a follow-up event or panel chain
	/// return early, leaving the camera and sleep off. Falling through to the end turns them back
	/// on. next is used only when panel is empty.
	/// </summary>
	public	void	EndEvent(EventLabel oldEvent, string panel, string next, HumanData hOwn1, HumanData hOwn2)
	{
		if (eventPanel != null)
		{
			GameObject.Destroy(eventPanel.gameObject);
			eventPanel = null;
			prevEvent = oldEvent;
			Root.ActivePanels(true);

			HumanData player = WorldData.PlayerData;
			if (player.IsView)
			{
				player.ViewObject.RecoverEventEnd();
			}

			switch (oldEvent)
			{
				// 闘技場開始
			case EventLabel.ArenaBegin:
				pvpStartBattle();
				return;

				// 闘技場終了後
			case EventLabel.ArenaEnd:
				pvpArenaEndEventFinished();
				break;
			}

			if (!string.IsNullOrEmpty(panel))
			{
				// 投票
				if (panel == "vote")
				{
					switch (oldEvent)
					{
					case EventLabel.GunnerElection:
						// Only a gunner player votes. Everyone else gets the silent election and
						// moves directly to the next part.
						if (player.Company == HumanData.Group.Gunner)
						{
							// 番長投票
							root.AddVoteListPanel(WorldData.Companys.Gunners.VoteMember(), gunnerVoted, gunnerVoteClosed);
						}
						else
						{
							GameSystem.Instance.ScheduleManager.SendMessage("silentEventGunnerElection");
							gunnerVoteClosed();
							return;
						}
						break;

					case EventLabel.Assembly:
						// 議会かけひき開始
						if (WorldData.Companys.Leaders.IsMember(player))
						{
							// 政策を選ぶ
							root.AddPolicySelectPanel(gianCloseLeader);
						}
						else
						{
							WorldData.SaveData.SelectPolicyAutoNPC();
							gianCloseLeader();
							return;
						}
						break;

					case EventLabel.AssemblyPartB:
						// Leader members vote on the policy. Otherwise the NPC votes are applied
						// and part C starts.
						if (WorldData.Companys.Leaders.IsMember(player))
						{
							// 投票 プレイヤーが派閥員
							root.AddPolicyApprovalOrDisapprovalPanel(gianVoteNPC, gianVoteClose);
						}
						else
						{
							gianVoteNPC();
							gianVoteClose();
							return;
						}
						break;

					case EventLabel.President:
						// Leader members and the king vote for the president. Others skip to the
						// NPC policy votes and part B.
						if (WorldData.Companys.Leaders.IsMember(player) || player.IsKing)
						{
							// 群雄投票終了
							root.AddVoteListPanel(WorldData.Companys.Leaders.EventMembers, leadersVoted, leadersVoteClosed);
						}
						else
						{
							endVotePcPresident();
							leadersVoteClosed();
							return;
						}
						break;

					case EventLabel.AssemblyPartC:
						// A king player chooses the policy. Otherwise the NPC king's choice is
						// applied before part D.
						if (player.IsKing)
						{
							// 政策を選ぶ
							root.AddPolicySelectPanel(gianCloseKing);
						}
						else
						{
							HumanData king =  WorldData.SaveData.KingData.Data;
							if (king != null)
							{
								// 国王の持つ政策を照会しておく
								WorldData.SaveData.KingSelectPolicy(king);

								// 国王を含む当選議員の効力発生
								WorldData.SaveData.FinalizeDiscussion();
							}
							MakeEvent(GameSystem.Instance.ScheduleManager.GetPrefabName(EventLabel.AssemblyPartD), null, null);
							return;
						}
						break;
					}
				}
				// ヒロイン投票
				else if (panel == "enacon")
				{
					switch (oldEvent)
					{
					case EventLabel.Contest:
						// NPC votes are cast first. The player votes only when in area_arena1 and
						// not a contestant. A contestant moves on without voting.
						WorldData.SaveData.NpcEnaVoteMale();
						if (player.NowArea.IsEqual(AreaName.area_arena1))
						{
							if (!WorldData.SaveData.IsEnaconMember(player))
							{
								root.AddVoteListPanel(WorldData.SaveData.ListEnaMembersMale, enaconVoted, enaconVoteClosed);
							}
							else
							{
								enaconVoteClosed();
								return;
							}
						}
						break;

					case EventLabel.ContestPartB:
						WorldData.SaveData.NpcEnaVoteFemale();
						if (player.NowArea.IsEqual(AreaName.area_arena1))
						{
							if (!WorldData.SaveData.IsEnaconMember(player))
							{
								root.AddVoteListPanel(WorldData.SaveData.ListEnaMembersFemale, enaconVoted, enaconVoteClosed);
							}
							else
							{
								enaconVoteClosed();
								return;
							}
						}
						break;
					}
				}
				// 婚姻
				else if (panel == "marriage")
				{
					// 家名を選ぶ
					WeddingData.Info info = WorldData.WeddingSchedules.Today;
					// A player wedding without a priority house goes to house selection. Any other
					// wedding marries at once with no chosen house.
					if (info != null)
					{
						if (info.Male.IsPlayer || info.Female.IsPlayer)
						{
							if (!info.Male.IsPriorityHouse && !info.Female.IsPriorityHouse)
							{
								selectFamilyName();
								return;
							}
						}
						selectPcNewHouse = AreaName.unknown;
						finishFamilyName(null);	// 家名を選ぶ不要なので次へ
						return;
					}
				}
				// エンディング
				else if (panel == "ending")
				{
				}
				// 対戦
				else if (panel == "match")
				{
					// Hands the finished cup event to the match preparation flow.
					if (oldEvent != EventLabel.ArenaBegin)
					{
						endEventByMatch(oldEvent);
					}
				}
				// 赤ちゃん命名
				else if (panel == "babyName")
				{
					// When no naming panel opens, the birth story continues directly.
					if (!babysNameInputOpen())
					{
						MakeEvent(GameSystem.Instance.ScheduleManager.GetPrefabName(EventLabel.BornPartB), null, null);
						return;
					}
				}
				// 入学
				else if (panel == "swapStudent")
				{
					// Swaps in the new student if there is one. When there is none, only the
					// silent event runs.
					GameSystem.Instance.ScheduleManager.SendMessage("silentEventAdmission");
					HumanData hStud = WorldData.ScanNewStudentPC();
					if (hStud != null)
					{
						root.AddSwapPlayerPanel(AreaRoot.SwapPlayerMode.Admission, hStud);
					}
				}
				// 卒業
				else if (panel == "swapAdult")
				{
					GameSystem.Instance.ScheduleManager.SendMessage("silentEventGraduation");
					HumanData hStud = WorldData.ScanNewAdultPC();
					if (hStud != null)
					{
						root.AddSwapPlayerPanel(AreaRoot.SwapPlayerMode.Graduation, hStud);
					}
				}
				else if (panel == "propose")
				{
					TalkEffect.OpenProposePanel(hOwn1, hOwn2);
				}
			}
			else if (!string.IsNullOrEmpty(next))
			{
				MakeEvent(next, null, null);
				return;
			}

			areaCamera.CameraEnabled = true;
			GameSystem.Instance.SetSleepEnabled(true);
		}
	}

	/// <summary>
	/// Assembly chain: a leader's policy choice leads to part B, the approval vote to part C, and
	/// the king's choice to the finalised part D.
	/// </summary>
	private	void	gianCloseLeader()
	{
		MakeEvent(GameSystem.Instance.ScheduleManager.GetPrefabName(EventLabel.AssemblyPartB), null, null);
	}

	private	void	gianCloseKing()
	{
		WorldData.SaveData.FinalizeDiscussion();
		MakeEvent(GameSystem.Instance.ScheduleManager.GetPrefabName(EventLabel.AssemblyPartD), null, null);
	}

	private	void	gianVoteNPC()
	{
		WorldData.SaveData.SetApprovalOrDisapprovalAutoNPC();
		WorldData.SaveData.TestResolution();
	}

	private	void	gianVoteClose()
	{
		MakeEvent(GameSystem.Instance.ScheduleManager.GetPrefabName(EventLabel.AssemblyPartC), null, null);
	}

	/// <summary>
	/// Only the four listed companies map to a member policy. Any other company returns without the
	/// president follow-up.
	/// </summary>
	private	void	leadersVoted(HumanData humanData)
	{
		ParliamentaryData.Policy	policy;
		switch (humanData.Company)
		{
		case HumanData.Group.Knight:
			policy = ParliamentaryData.Policy.KnightMember;
			break;
			
		case HumanData.Group.Striker:
			policy = ParliamentaryData.Policy.StrikerMember;
			break;
			
		case HumanData.Group.Gunner:
			policy = ParliamentaryData.Policy.GunnerMember;
			break;
			
		case HumanData.Group.Farmer:
			policy = ParliamentaryData.Policy.FarmerMember;
			break;
			
		default:
			return;
		}
		WorldData.SaveData.SelectPolicy(WorldData.PlayerData, policy);
		endVotePcPresident();
	}

	/// <summary>
	/// Does anything only on day 29 of the save date. NPC voters are ordered farmer, gunner,
	/// striker, knight (first match of each), then the rest, then the king. The player is removed,
	/// and the last entry casts the king policy.
	/// </summary>
	private	void	endVotePcPresident()
	{
		// 国王の補充選出
		if (WorldData.SaveData.Today.ValueDay == 29)
		{
			// 他の議員と国王に政策を投票してやる
			List<HumanData> ress = WorldData.Companys.Leaders.EventMembers;
			if (ress != null)
			{
				var res = new List<HumanData>(ress);
				List<HumanData>	sorted = new List<HumanData>();
				int index;
				if ((index = res.FindIndex((HumanData a) => {return a.IsFarmer;})) >= 0)
				{
					sorted.Add(res[index]);
					res.RemoveAt(index);
				}
				if ((index = res.FindIndex((HumanData b) => {return b.IsGunner;})) >= 0)
				{
					sorted.Add(res[index]);
					res.RemoveAt(index);
				}
				if ((index = res.FindIndex((HumanData c) => {return c.IsStriker;})) >= 0)
				{
					sorted.Add(res[index]);
					res.RemoveAt(index);
				}
				if ((index = res.FindIndex((HumanData d) => {return d.IsKnight;})) >= 0)
				{
					sorted.Add(res[index]);
					res.RemoveAt(index);
				}
				if (res.Count > 0)
				{
					sorted.AddRange(res);
				}
				HumanData king =  WorldData.SaveData.KingData.Data;
				if (king != null)
				{
					sorted.Add(king);
				}

				// Removing the player after adding the king means that, when the king is the
				// player, the last remaining NPC gets the king flag.
				sorted.RemoveAll(delegate(HumanData r) {return r.IsPlayer;});

				index = 0;
				for (; index < sorted.Count; ++index)
				{
					bool isKingPolicy = (index == sorted.Count - 1 ? true : false);
					WorldData.SaveData.SelectPolicy(sorted[index], isKingPolicy);
				}
			}

			// 国王選挙の結果に従って国王を補充する
			HumanData president = WorldData.SaveData.TestNewPresident;
			// The new leader is set only when the election test yields a president.
			if (president != null)
			{
				WorldData.Companys.Leaders.Leader = president;
			}
		}
	}

	private	void	leadersVoteClosed()
	{
		MakeEvent(GameSystem.Instance.ScheduleManager.GetPrefabName(EventLabel.PresidentPartB), null, null);
	}

	private	void	enaconVoted(HumanData humanData)
	{
		WorldData.SaveData.PcEnaVote(humanData);
	}

	/// <summary>
	/// Contest leads to part B and part B leads to part C. Any other previous event ends the chain.
	/// </summary>
	private	void	enaconVoteClosed()
	{
		EventLabel nextEvent = EventLabel.Unknown;
		switch (prevEvent)
		{
		case EventLabel.Contest:
			nextEvent = EventLabel.ContestPartB;
			break;
			
		case EventLabel.ContestPartB:
			nextEvent = EventLabel.ContestPartC;
			break;
			
		default:
			nextEvent = EventLabel.Unknown;
			break;
		}
		if (nextEvent != EventLabel.Unknown)
		{
			MakeEvent(GameSystem.Instance.ScheduleManager.GetPrefabName(nextEvent), null, null);
		}
	}

	private	void	gunnerVoted(HumanData humanData)
	{
		WorldData.Companys.Gunners.SetNextChief(humanData);
	}

	/// <summary>
	/// Only the gunner election leads to a follow-up part.
	/// </summary>
	private	void	gunnerVoteClosed()
	{
		EventLabel nextEvent = EventLabel.Unknown;
		switch (prevEvent)
		{
		case EventLabel.GunnerElection:
			nextEvent = EventLabel.GunnerElectionPartB;	// 枝番わかれのために
			break;
			
		default:
			nextEvent = EventLabel.Unknown;
			break;
		}
		if (nextEvent != EventLabel.Unknown)
		{
			MakeEvent(GameSystem.Instance.ScheduleManager.GetPrefabName(nextEvent), null, null);
		}
	}

	/// <summary>
	/// Returns the first of the mother's babies born today, or null.
	/// </summary>
	private	HumanData	getTodayBaby()
	{
		ManID manId = WorldData.SaveData.TodayBorn;
		if (manId != null && manId.Data != null)
		{
			List<HumanData> babys = manId.Data.GetTodayBabys(false);
			if (babys != null && babys.Count > 0)
			{
				HumanData baby = babys[0];
				return baby;
			}
		}
		return null;
	}

	/// <summary>
	/// Opens the naming panel only when the mother or her husband is the player and a baby exists.
	/// The return value tells EndEvent whether to wait for the panel.
	/// </summary>
	private	bool	babysNameInputOpen()
	{
		if (WorldData.SaveData.TodayBorn == null)
		{
			return false;
		}
		HumanData mom = WorldData.SaveData.TodayBorn.Data;
		if (mom != null)
		{
			if (!mom.IsPlayer)
			{
				HumanData dad = mom.GetHusband;
				if (dad != null)
				{
					if (!dad.IsPlayer)
					{
						return false;
					}
				}
				else
				{
					return false;
				}
			}
		}
		else
		{
			return false;
		}

		HumanData baby = getTodayBaby();
		if (baby != null)
		{
			root.AddNameInputPanel(NameInputPanel.Modes.CharacterName, baby.Name,
				string.Format(SystemText.BabyNameInputMessage.GetText(),
				             baby.IsMale ? SystemText.Male.GetText() : SystemText.Female.GetText()),
				SystemText.BabyNameInputTitle.GetText(),
				babysNameInputFinished);
			return true;
		}

		return false;
	}

	/// <summary>
	/// Renames the baby and refreshes its name plate. The birth story always continues, even
	/// without a baby.
	/// </summary>
	private	void babysNameInputFinished(string inputName)
	{
		HumanData baby = getTodayBaby();
		if (baby != null)
		{
			baby.RenameBaby(inputName);
			NamePlateCell npc = Root.MainPanel.FindNamePlate(baby);
			if (npc != null)
			{
				npc.Initialize(baby);
			}
		}
		MakeEvent(GameSystem.Instance.ScheduleManager.GetPrefabName(EventLabel.BornPartB), null, null);
	}

	// 所有アイテムの名前変更
	public	void	ItemRenameInputOpen(MasterItem item)
	{
		if (User.IsEnableRename(item.Id))
		{
			renameItemData = item;
			root.AddNameInputPanel(NameInputPanel.Modes.ItemName, item.Name,
				SystemText.ItemNameInputMessage.GetText(),
				SystemText.ItemNameInputTitle.GetText(),
				itemNameInputFinished);
		}
	}
	
	private	void itemNameInputFinished(string inputName)
	{
		if (renameItemData != null)
		{
			User.ChangeItemName(renameItemData.Id, inputName);
			renameItemData = null;
		}
	}

	/// <summary>
	/// The player counts only when fighting in the given cup today. For the dragon battle the
	/// player counts only as the tournament winner. The player then gets the prepare panel and
	/// tutorial, and otherwise the match starts at once.
	/// </summary>
	private	void	endEventByMatch(EventLabel oldEvent)
	{
		HumanData player = WorldData.PlayerData;
		switch (oldEvent)
		{
		case EventLabel.KnightCup1:
			if (!WorldData.Companys.Knights.IsTodayFighter(player, CompanyKnight.Category.Chivalric))
			{
				player = null;
			}
			break;

		case EventLabel.ChooseCup1:
			if (!WorldData.Companys.Knights.IsTodayFighter(player, CompanyKnight.Category.Choose))
			{
				player = null;
			}
			break;

		case EventLabel.DragonDropCup1:
			if (!WorldData.Companys.DDCup.IsTodayFighter(player))
			{
				player = null;
			}
			break;

		case EventLabel.DragonBattle1:
			player = WorldData.Companys.DDCup.TournamentWinner;
			if (player != null && !player.IsPlayer)
			{
				player = null;
			}
			break;

		case EventLabel.StrikersLeague1:
			if (!WorldData.Companys.Strikers.IsGameToday(player))
			{
				player = null;
			}
			break;

		default:
			player = null;
			break;
		}

		if (player != null)
		{
			root.AddMatchPreparePanel(startMatch);
			WorldData.TutorialInfo.Panel(WorldData.PlayerData, TutorialData.ID.FirstBattle);
		}
		else
		{
			startMatch();
		}
	}

	private	void	startMatch()
	{
		// Advances the match using the event that just ended.
		WorldData.Companys.Matches.UpdateMatch(prevEvent, true);
	}

	/// <summary>
	/// Records the winner and opens the second part of the cup. For the dragon, a human winner
	/// means the dragon lost, and a null winner counts as a dragon win. Other groups open no event.
	/// </summary>
	private	void	endMatch(MatchData.Group matchGroup, HumanData win)
	{
		EventLabel nextEvent;

		switch (matchGroup)
		{
		case MatchData.Group.KnightT:
			if (win != null)
			{
				WorldData.Companys.Knights.SetWinner(CompanyKnight.Category.Chivalric, win);
			}
			nextEvent = EventLabel.KnightCup2;
			break;
			
		case MatchData.Group.ChooseT:
			if (win != null)
			{
				WorldData.Companys.Knights.SetWinner(CompanyKnight.Category.Choose, win);
			}
			nextEvent = EventLabel.ChooseCup2;
			break;
			
		case MatchData.Group.StrikerL:
			if (win != null)
			{
				WorldData.Companys.Strikers.SetWinner(win);
			}
			nextEvent = EventLabel.StrikersLeague2;
			break;
			
		case MatchData.Group.DDCup:
			if (win != null)
			{
				WorldData.Companys.DDCup.SetWinner(win);
			}
			nextEvent = EventLabel.DragonDropCup2;
			break;
			
		case MatchData.Group.VsDragon:
			if (win != null && win.IsHuman)
			{
				WorldData.Companys.DDCup.SetDragonLose();
			}
			else
			{
				WorldData.Companys.DDCup.SetDragonWin();
			}
			nextEvent = EventLabel.DragonBattle2;
			break;
			
		default:
			return;
		}
		MakeEvent(GameSystem.Instance.ScheduleManager.GetPrefabName(nextEvent), null, null);
	}

	/// <summary>
	/// Runs only for a dead player. It pauses the animals in Ending mode and chains the player log,
	/// history and end panels, and theEndFinished undoes the pause before returning to the title.
	/// </summary>
	public	void	PlayerDeadEnding()
	{
		if (WorldData.PlayerData.IsDeadViewPC)
		{
			WorldData.SaveData.PlayersLog.AddDeadEnd();
			root.AddPlayerLogPanel(playerLogFinished);
			AreaData.EventBGM = "bgm_history";

			// ポーズ
			WorldData.PauseAllAnimals(WorldData.PauseMode.Ending);
			GameSystem.Instance.SetSleepEnabled(false);
		}
	}

	private	void	playerLogFinished()
	{
		Root.AddHistoryLogPanel(historyLogFinished);
	}

	private	void	historyLogFinished()
	{
		Root.AddTheEndPanel(theEndFinished);
	}

	private	void	theEndFinished()
	{
		// ポーズ解除
		WorldData.ResumeAllAnimals(WorldData.PauseMode.Ending);
		GameSystem.Instance.SetSleepEnabled(true);
		AreaData.EventBGM = null;

		GameSystem.Instance.GoTitle();
	}

	/// <summary>
	/// Returns true only when a skip started. When the skip counter is in use and none are left, it
	/// opens the skip item list and returns false. A skip already in progress also returns false.
	/// </summary>
	public	bool	Skip(bool isUseSkipCount)
	{
		if (!WorldData.IsSkipping)
		{
			if (!isUseSkipCount || WorldData.GetLeftSkipCount > 0)
			{
				string message = SkipData.ExecutePlayersSkipAction();
				if (message != null)
				{
					// 時空の懐中時計で指定した時刻に達したとき
					root.MainPanel.ShowMicroAlert(message);
				}

				// スキップ中を表す
				WorldData.IsSkipping = true;

				// フェードアウト開始
				Root.MainPanel.ResetFadePanel();
				Root.MainPanel.StartFadeOut(skipFadeOutFinished, 1f);

				// 使用個数を減らす
				if (isUseSkipCount)
				{
					WorldData.DecSkipCount(1);
				}
				return true;
			}
			else
			{
				Root.AddSkipItemListPanel(null);
			}
		}
		return false;
	}

	/// <summary>
	/// After the 1 second fade-out the game is saved, the skip runs, the flag is cleared and a 1.5
	/// second fade-in follows.
	/// </summary>
	private	void	skipFadeOutFinished()
	{
		WorldData.SavePC(true, false);

		// スキップ実行
		WorldData.ExecuteSkip();

		// スキップ終了
		WorldData.IsSkipping = false;

		// フェードイン開始
		Root.MainPanel.StartFadeIn(skipFadeInFinished, 1.5f);
	}

	private	void	skipFadeInFinished()
	{
		Root.MainPanel.EndFade();
	}

	/// <summary>
	/// Swaps the pair so that the male variable holds the player before scanning for houses. When
	/// there is no house choice, it continues with unknown.
	/// </summary>
	private	void	selectFamilyName()
	{
		WeddingData.Info info = WorldData.WeddingSchedules.Today;
		if (info != null)
		{
			if (info.Male.IsPlayer || info.Female.IsPlayer)
			{
				HumanData male = info.Male;
				HumanData female = info.Female;
				if (female.IsPlayer)
				{
					male = info.Female;
					female = info.Male;
				}

				selectPcNewHouse = AreaName.unknown;
				List<AreaName> list = WorldData.ScanNewHouseByMarry(male, female);
				if (list != null && list.Count > 0)
				{
					// The camera and sleep are turned back on because EndEvent returned early and
					// left them off.
					areaCamera.CameraEnabled = true;
					GameSystem.Instance.SetSleepEnabled(true);
					root.AddHouseSelectListPanel(list, finishSelectHouse, SystemText.HouseSelectMarriageMessage.GetText(), male, female);
				}
				else
				{
					finishSelectHouse(AreaName.unknown);
				}
			}
		}
	}

	/// <summary>
	/// Stores the chosen home. A priority family name skips the name panel and finishes with null,
	/// and otherwise the name panel decides.
	/// </summary>
	private	void	finishSelectHouse(AreaName newHome)
	{
		selectPcNewHouse = newHome;
		WeddingData.Info info = WorldData.WeddingSchedules.Today;
		if (info != null)
		{
			if (info.Male.IsPlayer || info.Female.IsPlayer)
			{
				if (info.Male.IsPriorityFamilyName || info.Female.IsPriorityFamilyName)
				{
					// 家名のうち優先度が高い方に	⇒	調べた。　優先度はDBチェック済み。
				}
				else
				{
					// 家名を選ぶ
					areaCamera.CameraEnabled = true;
					GameSystem.Instance.SetSleepEnabled(true);
					root.AddMarriageFamilyNameSelectPanel(info.Male, info.Female, finishFamilyName);
					return;
				}
				finishFamilyName(null);
			}
		}
	}

	/// <summary>
	/// Marries the couple into the chosen house. A non-empty family name goes on the male's family
	/// only for a player wedding. The follow-up event gets both spouses as owners.
	/// </summary>
	private	void	finishFamilyName(string familyName)
	{
		WeddingData.Info info = WorldData.WeddingSchedules.Today;
		if (info != null && info.Male != null && info.Female != null)
		{
			// 家の処理
			WorldData.MarriageHumans(info.Male, info.Female, selectPcNewHouse);

			// 家名を処理する
			if (!string.IsNullOrEmpty(familyName))
			{
				if (info.Male.IsPlayer || info.Female.IsPlayer)
				{
					info.Male.Familys.Name = familyName;
				}
			}

			// 引越完了後
			MakeEvent(GameSystem.Instance.ScheduleManager.GetPrefabName(EventLabel.MarriagePartB), info.Male, info.Female);
		}
	}

	/// <summary>
	/// Offers the current home and the job house. It returns false without a panel when they are
	/// the same.
	/// </summary>
	public	bool	SelectJobHousePanel(AreaName newJobHouse)
	{
		HumanData player = WorldData.PlayerData;
		if (!player.HomeArea.IsEqual(newJobHouse))
		{
			List<AreaName> lists = new List<AreaName>();
			lists.Add(player.HomeArea);
			lists.Add(newJobHouse);
			root.AddHouseSelectListPanel(lists, finishJobHouseSelect, SystemText.HouseSelectJobMessage.GetText(), player, null);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Moves the player only when a different house was picked.
	/// </summary>
	private	void	finishJobHouseSelect(AreaName newHome)
	{
		HumanData player = WorldData.PlayerData;
		if (!player.HomeArea.IsEqual(newHome))
		{
			player.ChangeNewHouseBySelectPanel(newHome, true);
		}
	}

	/// <summary>
	/// Pauses the game and shows the leader's call. OK jumps the player to the leader's dungeon
	/// area.
	/// </summary>
	public	void	CallDungeonPC()
	{
		HumanData player = WorldData.PlayerData;
		HumanData leader = player.DungeonLeader;
		AreaName area = leader.TogetherDungeon;
		string message = string.Format(SystemText.DungeonCallPC.GetText(), leader.Name, AreaData.GetAreaName(area));
		GameSystem.Instance.IsPause = true;
		Root.AddAlertPanel(AbstractRoot.AlertType.Normal, message, new AlertPanel.ButtonParam[]
                                                      {
			new AlertPanel.ButtonParam(SystemText.OK.GetText(), this.gameObject, "callDungeonCloseButtonClick", true, AtlasImage.button_foot_green)
		}, null, true);
	}

	void callDungeonCloseButtonClick()
	{
		playSE("se_ok");
		HumanData player = WorldData.PlayerData;
		HumanData leader = player.DungeonLeader;
		AreaName area = leader.TogetherDungeon;
		player.ChangeCurrentArea(area, true);		// 飛ぶ処理
	}

	/// <summary>
	/// アイテムに応じたガイドを開く
	/// </summary>
	/// <returns>The guide panel.</returns>
	/// <param name="guideId">Guide identifier.</param>
	public	GameObject	AddGuidePanel(uint guideId, AbstractPanel.CloseDelegate closeDelegate = null)
	{
		return Root.AddGuidePanel(guideId, closeDelegate);
	}

	/// <summary>
	/// Opens a name panel only for humans and Imu. Other kinds still get stored but open no panel.
	/// </summary>
	public	void	RenameByItem(AnimalData animal)
	{
		if (animal != null)
		{
			renameAnimalByTalk = animal;
			if (animal.IsHuman)
			{
				HumanData human = animal.GetHuman;
				root.AddNameInputPanel(NameInputPanel.Modes.CharacterName, human.Name,
                      string.Format(SystemText.ChildNameInputMessage.GetText(), human.IsMale ? SystemText.Male.GetText() : SystemText.Female.GetText()),
				                       SystemText.ChildNameInputTitle.GetText(),
				                       renameByItemInputFinished);
			}
			else if (animal.IsImu)
			{
				root.AddNameInputPanel(NameInputPanel.Modes.CharacterName, animal.Name,
                       SystemText.CharacterNameInputMessage.GetText(),
				                       SystemText.CharacterNameInputTitle.GetText(),
				                       renameByItemInputFinished);
			}
		}
	}

	/// <summary>
	/// Renames through the matching data type, refreshes the name plate and clears the pending
	/// target.
	/// </summary>
	private	void renameByItemInputFinished(string inputName)
	{
		if (renameAnimalByTalk != null)
		{
			if (renameAnimalByTalk.IsHuman)
			{
				HumanData human = renameAnimalByTalk.GetHuman;
				if (human != null)
				{
					human.RenameBaby(inputName);
				}
			}
			else if (renameAnimalByTalk.IsImu)
			{
				ImuData imu = renameAnimalByTalk.GetImu;
				if (imu != null)
				{
					imu.Rename(inputName);
				}
			}
			NamePlateCell npc = Root.MainPanel.FindNamePlate(renameAnimalByTalk);
			if (npc != null)
			{
				npc.Initialize(renameAnimalByTalk);
			}
			renameAnimalByTalk = null;
		}
	}

	/// <summary>
	/// The event id is non-zero only while a PvP limited event is in its holding period. Every
	/// arena request receives this value.
	/// </summary>
	private	uint	pvpLimitedEventId
	{
		get
		{
			MasterLimitedEvent mle = Master.GetLimitedEventRecord();
			if (mle != null && mle.IsPvp && mle.IsHoldingPeriod)
			{
				return mle.EventId;
			}
			return 0;
		}
	}

	public	UserArenaData	ArenaData
	{
		get {return arenaData;}
	}

	private	UserArenaData	arenaData = null;

	private	void	pvpCleanEnemy()
	{
		if (arenaData != null)
		{
			arenaData.FinishdEnemy();
		}
	}

	/// <summary>
	/// Only the player gets the arena boost, and only during an arena run. Everyone else gets 1.
	/// </summary>
	public	float	GetPvpBoostValue(AnimalData ad)
	{
		if (ad.IsPlayer && arenaData != null)
		{
			return arenaData.BoostValue;
		}
		return 1;
	}

	/// <summary>
	/// Creates the arena data once. The status dispatch waits for the success or error callback.
	/// </summary>
	private	void	pvpInitialize()
	{
		if (arenaData == null)
		{
			arenaData = new UserArenaData(pvpLimitedEventId, pvpInitializeSuccess, pvpInitializeError);
		}
	}

	private	void	pvpInitializeSuccess()
	{
		if (arenaData != null)
		{
			// Unknown opens the event portal. Entry opens preparation. Start resumes or begins a
			// battle. Next shows the post-win event. Wait is treated as an error.
			switch (arenaData.Status)
			{
			case UserArenaData.StatusArena.Unknown:
				Root.AddLimitedEventPortalPanel(Master.GetLimitedEventRecord(), limitedEventPortalPanelClosed);
				break;

			case UserArenaData.StatusArena.Entry:
				pvpPreparePanelOpen();
				break;
			
			case UserArenaData.StatusArena.Start:
				if (CurrentBattleData != null)
				{
					pvpStartBattle();
				}
				else
				{
					pvpArenaBeginEvent();
				}
				break;
				
			case UserArenaData.StatusArena.Next:
				pvpWinSuccess();
				break;

			case UserArenaData.StatusArena.Wait:
				pvpError();
				break;

			default:
				break;
			}
		}
	}

	private	void	limitedEventPortalPanelClosed(bool isQuit)
	{
		// Enters with the wrap-slot character when one is set, reloading the model. Quitting
		// leaves the arena.
		if (!isQuit)
		{
			UserArenaData.UserArenaPlayer up;
			if (playerData.IsWrapSlotPC)
			{
				up = new UserArenaData.UserArenaPlayer(playerData.wrapSlotPC);
				if (playerData.IsView)
				{
					playerData.ViewObject.ReloadModel();
				}
			}
			else
			{
				up = new UserArenaData.UserArenaPlayer(playerData);
			}
			pvpStartEntry(up);
		}
		else
		{
			pvpExit();
		}
	}

	private	void	pvpInitializeError()
	{
		pvpError();
	}

	private	void	pvpStartEntry(UserArenaData.UserArenaPlayer pvpPlayer)
	{
		// The request methods return false when the request could not be started, so the error
		// path runs at once. Otherwise the callbacks continue the flow.
		if (arenaData != null && arenaData.StartEntry(pvpLimitedEventId, pvpPlayer, pvpEntrySuccess, pvpEntryError))
		{

		}
		else
		{
			pvpEntryError();
		}
	}

	private	void	pvpEntrySuccess()
	{
		pvpPreparePanelOpen();
	}

	private	void	pvpEntryError()
	{
		pvpError();
	}

	private	void	pvpPreparePanelOpen()
	{
		// The first callback pays and starts. The second finishes the run as a win.
		Root.AddPvpPreparePanel(arenaData, pvpStartPay, pvpResultWin);
		WorldData.SavePC(false, true);
		checkLoginBonus();
	}

	private	void	pvpStartPay(int ticket, int complimentary, int preferential, int experience)
	{
		if (arenaData != null && arenaData.StartPay(pvpLimitedEventId, ticket, pvpPaySuccess, pvpPayError, complimentary, preferential, experience))
		{
		}
		else
		{
			pvpPayError();
		}
	}
	
	private	void	pvpPaySuccess()
	{
		pvpArenaBeginEvent();
	}
	
	private	void	pvpPayError()
	{
		pvpError();
	}

	private	void	pvpArenaBeginEvent()
	{
		MakeEvent(GameSystem.Instance.ScheduleManager.GetPrefabName(EventLabel.ArenaBegin), null, null);
	}

	private	void	pvpArenaEndEvent()
	{
		MakeEvent(GameSystem.Instance.ScheduleManager.GetPrefabName(EventLabel.ArenaEnd), null, null);
	}

	/// <summary>
	/// After a win another round follows until 15 battles have been counted, after which the run
	/// ends as a win. A loss shows the result, and any other status is an error.
	/// </summary>
	private	void	pvpArenaEndEventFinished()
	{
		pvpCleanEnemy();

		switch (arenaData.Status)
		{
		case UserArenaData.StatusArena.Next:
			if (arenaData.CountBattles < 15)
			{
				pvpStartNext();
			}
			else
			{
				pvpResultWin();
			}
			break;

		case UserArenaData.StatusArena.Lose:
			pvpResultLose();
			break;

		default:
			pvpError();
			break;
		}
	}

	/// <summary>
	/// Resumes a battle that already exists. Otherwise it fights the arena's enemy, and SP starts
	/// from 0 on the first battle.
	/// </summary>
	private	void	pvpStartBattle()
	{
		if (CurrentBattleData != null)
		{
			changeState(State.Battle);
		}
		else
		{
			HumanData enemy = arenaData.EnemyHumanData();
			if (enemy != null)
			{
				if (arenaData.CountBattles == 0)
				{
					playerNowSP = 0;
				}
				CreateBattle(MatchData.Group.EventPvp, playerData, enemy);
			}
			else
			{
				pvpError();
			}
		}
	}
	
	/// <summary>
	/// Without network reachability the result is not sent and the error alert shows instead.
	/// </summary>
	private	void	pvpEndBattle(bool isWin)
	{
		if (HttpSystem.IsReachable)
		{
			WorldData.SavePC(true);
			if (isWin)
			{
				pvpStartWin();
			}
			else
			{
				pvpStartLose();
			}
		}
		else
		{
			pvpError();
		}
	}

	private	void	pvpStartWin()
	{
		if (arenaData != null && arenaData.StartWin(pvpLimitedEventId, pvpWinSuccess, pvpWinError))
		{
			
		}
		else
		{
			pvpWinError();
		}
	}

	private	void	pvpWinSuccess()
	{
		pvpArenaEndEvent();
	}
	
	private	void	pvpWinError()
	{
		pvpError();
	}

	private	void	pvpStartLose()
	{
		if (arenaData != null && arenaData.StartLose(pvpLimitedEventId, pvpLoseSuccess, pvpLoseError))
		{
			
		}
		else
		{
			pvpLoseError();
		}
	}

	private	void	pvpLoseSuccess()
	{
		pvpArenaEndEvent();
	}
	
	private	void	pvpLoseError()
	{
		pvpError();
	}

	private	void	pvpStartNext()
	{
		if (arenaData != null && arenaData.StartNext(pvpLimitedEventId, pvpNextSuccess, pvpNextError))
		{
			
		}
		else
		{
			pvpNextError();
		}
	}

	private	void	pvpNextSuccess()
	{
		pvpPreparePanelOpen();
	}
	
	private	void	pvpNextError()
	{
		pvpError();
	}

	/// <summary>
	/// The result panel appears only after at least one battle. The run is then closed with the
	/// abort request before leaving.
	/// </summary>
	private	void	pvpResultWin()
	{
		if (arenaData.CountBattles > 0)
		{
			Root.AddPvpResultPanel(arenaData, pvpStartAbort);
		}
		else
		{
			pvpStartAbort();
		}
	}

	private	void	pvpResultLose()
	{
		if (arenaData.CountBattles > 0)
		{
			Root.AddPvpResultPanel(arenaData, pvpExit);
		}
		else
		{
			pvpExit();
		}
	}

	private	void	pvpStartAbort()
	{
		if (arenaData != null && arenaData.StartAbort(pvpLimitedEventId, pvpAbortSuccess, pvpNextError))
		{

		}
		else
		{
			pvpAbortError();
		}
	}

	private	void	pvpAbortSuccess()
	{
		pvpExit();
	}
	
	private	void	pvpAbortError()
	{
		pvpError();
	}

	/// <summary>
	/// Every shown call uses the default. The message changes to the event-ended text when the PvP
	/// event is no longer running.
	/// </summary>
	private	void	pvpError(bool goTitle = true)
	{
		string message = SystemText.CommunicationError.GetText();
		if (goTitle)
		{
			MasterLimitedEvent mle = Master.GetLimitedEventRecord();
			if (mle == null || !mle.IsPvp || !mle.IsHoldingPeriod)
			{
				message = SystemText.EndPvPgoTitle.GetText();
			}
			Root.AddAlertPanel(AbstractRoot.AlertType.Normal, message, new AlertPanel.ButtonParam(SystemText.OK.GetText(), this.gameObject, "pvpGoTitleAlertOKButtonClick", true, AtlasImage.button_foot_green));
		}
		else
		{
			MasterLimitedEvent mle = Master.GetLimitedEventRecord();
			if (mle == null || !mle.IsPvp || !mle.IsHoldingPeriod)
			{
				message = SystemText.OutOfDatePvP.GetText();
			}
			Root.AddAlertPanel(AbstractRoot.AlertType.Normal, message, new AlertPanel.ButtonParam(SystemText.OK.GetText(), this.gameObject, "pvpErrorAlertOKButtonClick", true, AtlasImage.button_foot_green));
		}
	}
	
	private	void	pvpGoTitleAlertOKButtonClick()
	{
		playSE("se_ok");
		GameSystem.Instance.GoTitle();
	}
	
	private	void	pvpErrorAlertOKButtonClick()
	{
		playSE("se_ok");
		pvpExit();
	}
	
	/// <summary>
	/// Drops the battle and the enemy, restores the normal player character and clears its action
	/// before leaving.
	/// </summary>
	private	void	pvpExit()
	{
		RemoveBattle();
		pvpCleanEnemy();

		playerData.ResetWrapSlotPC();
		playerData.ResetAction();
		// 出口に戻る

		changeLinkArea(true);
	}

	//
	// ドロップアイテム
	//

	protected UnityEngine.Transform dropItemsParent;

	public UnityEngine.Transform DropItemsParent
	{
		get {return dropItemsParent;}
	}

	/// <summary>
	/// Returns null when no item could be created for the drop.
	/// </summary>
	public ZoneDropItem AddDropItem(DropData.DropInfo info)
	{
		ZoneDropItem item = ZoneDropItem.Create(info);
		if (item != null)
		{
			item.transform.parent = dropItemsParent;
			return item;
		}
		return null;
	}

	//
	// 看板
	//

	// 骨董屋の広告看板のセットアップ
	private	void	adsObject()
	{
		// Places a 1x1x1 box collider, tagged AdsItem and set to Ignore Raycast, at the signboard
		// position. When there is no position, nothing is created.
		ZoneAdsItem.Initialize();
		ZoneAdsItem.CheckLeftCount();
		Vector3?	adsPos = ZoneAdsItem.GetPosition();
		if (adsPos != null)
		{
			GameObject go = new GameObject("ZoneAdsItem");
			go.transform.position = adsPos.Value;
			if (go != null)
			{
				go.tag = WorldData.Tag.AdsItem.ToString();
				go.layer = LayerMask.NameToLayer("Ignore Raycast");
				BoxCollider bc = go.AddComponent<BoxCollider>();
				if (bc != null)
				{
					bc.size = new Vector3(1, 1, 1);
				}
				else
				{
					Destroy(go);
				}
			}
		}
	}
}
