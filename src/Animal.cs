/*
 * Binds a scene object to an AnimalData record and drives it each frame. Initialize links the two
 * both ways and starts an asynchronous model load. Update waits for the load, fires the
 * initialized callback once, and from then on runs the per-frame hook of the current state (Area,
 * Dungeon or Battle), which subclasses override. In the Area state it steers a NavMeshAgent and
 * detects agents that drift away from their target or stand frozen. Trigger callbacks keep the
 * stayZones array of overlapped zones, start NPC contact actions, and hand exit zones to
 * JumpNextArea, which moves the record to another area. Animator calls, permanent effects and
 * weapon models are forwarded to the AnimalModel component.
 */
using UnityEngine;

using System;
using System.IO;
using System.Collections.Generic;

public class Animal : MonoBehaviour
{
	/// <summary>
	/// Invoked at most once per Initialize call, from initialized(), with the bound data after the
	/// model has finished loading.
	/// </summary>
	public delegate void InitializedDelegate(AnimalData data);

	public enum FaceAngle
	{
		/// <summary>
		/// Center keeps the face camera straight in front of the face; Left and Right shift it 0.3
		/// units sideways in CreateFaceCamera.
		/// </summary>
		Center,
		Left,
		Right,
	}

	/// <summary>
	/// None (-1) has no case in stateStart, stateProc or stateEnd, so an animal in it runs no
	/// per-frame state logic.
	/// </summary>
	protected enum State
	{
		None = -1,

		Area,
		Dungeon,
		Battle,
	}

	/// <summary>
	/// Each value maps to an effect name in getPermanencyEffectName and an attach point in
	/// getPermanencyEffectTarget; UpdatePermanencyEffect adds or removes them to match the data's
	/// flags.
	/// </summary>
	public enum PermanencyEffects
	{
		Happy,
		UnHappy,

		ChildBirth,
		Critical,

		SmellGood,
		SmellBad,
		SmellHell,
	}

	protected AnimalData data = null;

	/// <summary>
	/// Both are casts of the current root, so each yields null when the root is of the other kind.
	/// </summary>
	protected AreaRoot areaRoot => root as AreaRoot;
	protected DungeonRoot dungeonRoot => root as DungeonRoot;
	public AnimalData Data => data;
	public bool IsView => data.IsView;
	public bool IsPlayer => data.IsPlayer;
	public bool IsHuman => data.IsHuman;
	public HumanData GetHuman => data.GetHuman;
	public bool IsSteward => data.IsSteward;
	public bool IsImu => data.IsImu;
	public bool IsLada => data.IsLada;
	public bool IsMofu => data.IsMofu;
	public bool IsBeast => data.IsBeast;

	/// <summary>
	/// Animals this one has already reacted to on trigger enter, matched by AnimalId, so repeated
	/// contact with the same animal does not restart a talk, milking or brushing.
	/// </summary>
	private List<AnimalData> collisionHistory = new List<AnimalData>();
	protected AnimalData collisionTarget = null;
	/// <summary>
	/// Read-once: the getter clears the field, so a second read returns null until another Lada
	/// contact sets it again. OnTriggerExit also clears it.
	/// </summary>
	public AnimalData CollisionTarget
	{
		get
		{
			AnimalData animalData = collisionTarget;
			collisionTarget = null;
			return animalData;
		}
	}
	public CapsuleCollider Collider => GetComponent<CapsuleCollider>();
	public bool IsBattle => (battleMember != null);

	protected AbstractRoot root => AbstractRoot.Find();

	/// <summary>
	/// The setter stores only the caller's flag; the getter also requires an unpaused world and
	/// camera visibility, which stays false until setModel has attached the visibility listener.
	/// </summary>
	public bool IsShowNamePlate {
		get {
			return !WorldData.IsPauseWorld
				    && IsVisibleInCamera
				    && isShowNamePlate;
		}
		set => isShowNamePlate = value;
	}
	private bool isShowNamePlate = true;

	protected float agentSpeedDefault = 0.0f;
	/// <summary>
	/// The base speed is taken from the agent the first time startAreaState runs. Running
	/// multiplies it by 1.8, so an agent speed of 3.5 becomes 6.3.
	/// </summary>
	protected virtual float agentSpeed {
		get {
			float speed = agentSpeedDefault;
			if (data.IsRunning) {
				speed *= 1.8f;
			}
			return speed;
		}
	}

	private	bool		markDestroy = false;
	/// <summary>
	/// Seconds since initialization finished. OnTriggerEnter ignores exit zones for a dating human
	/// while it is under 1.0.
	/// </summary>
	private	float		guardJumpLoopTimer = 0.0f;

	void Awake()
	{
	}

	void Start()
	{
	}

	/// <summary>
	/// Until initialized, each frame only polls the model; the first frame it is loaded,
	/// initialized() fires the callback and marks the data as already viewed. After that stateProc
	/// runs every frame. currentState stays None until changeState is called, so nothing
	/// state-specific runs before then.
	/// </summary>
	void Update()
	{
		if (isInitialized)
		{
			guardJumpLoopTimer += Time.deltaTime;

			stateProc();
		}
		else if (animalModel.IsLoadedModel)
		{
			initialized();

			if (Data != null) {
				Data.IsOldView = true;
			}
		}
	}

	/// <summary>
	/// Cancels any model load. While the load is still reported as in progress, the method
	/// re-invokes itself by name every 0.01 s. Once the load has stopped, it detaches the data and
	/// destroys the object after 0.2 s. markDestroy turns later calls into no-ops.
	/// </summary>
	public	void	SetDelayDestroyMyself()
	{
		if (!markDestroy) {
			if (animalModel != null) {
				animalModel.CancelLoad();
				if (animalModel.IsLoadingModel) {
					Invoke("SetDelayDestroyMyself", 0.01f);
					return;
				}
			}

			markDestroy = true;

			if (Data != null) {
				Data.ViewObject = null;
			}

			Destroy(gameObject, 0.2f);
		}
	}

	/// <summary>
	/// Clears the data's back-reference, then counts one resource unload on GameSystem. The unload
	/// itself runs immediately only when the animal is not a battle member.
	/// </summary>
	void OnDestroy()
	{
		if (data != null) {
			data.ViewObject = null;
		}

		GameSystem gameSystem	= GameSystem.Instance;
		if (gameSystem != null) {
			gameSystem.IncResourceUnloadCount();
			if (!IsBattle) {
				gameSystem.ExecResourceUnload();
			}
		}
	}

	/// <summary>
	/// When this is false, trigger callbacks skip every contact and zone action.
	/// </summary>
	private	bool	isEnableCollision {
		get {
			if (WorldData.IsPauseWorld
			 || !data.IsActive
			 || !data.IsView
			 || data.IsWorkingMotion
			 || data.IsDungeon
			 || data.IsEvent) {
				return false;
			}
			return true;
		}
	}

	/// <summary>
	/// With collisions disabled, a zone is still recorded in stayZones so later exit and stay
	/// checks see it, but no zone action runs. A human touching an NPC- or PC-tagged object handles
	/// the contact and returns without any zone processing. Everything else falls through to the
	/// zone handling below.
	/// </summary>
	public void OnTriggerEnter(Collider other)
	{
		Zone zone = null;

		if (!isEnableCollision) {
			zone = other.GetComponent<Zone>();
			if (zone != null) {
				SetStayZone(zone);
			}
			return;
		}

		HumanData human = GetHuman;
		if (human != null) {
			if (WorldData.EqualsTag(other.gameObject.tag, WorldData.Tag.NPC)
			 || WorldData.EqualsTag(other.gameObject.tag, WorldData.Tag.PC)) {
				if (human.IsDate) {
					return;
				}

				Animal animal = other.gameObject.GetComponent<Animal>();
				if (animal != null && animal.Data.IsView) {
					if (animal.IsHuman) {
						// Only a non-player human reacts. A player partner is added to the history
						// but gets no CollisionTalk; the talk is started only toward another NPC.
						if (false == human.IsPlayer) {
							HumanData nhuman = animal.GetHuman;
							// The talk is suppressed when either party is excluded by
							// testDisableAutoTalkNPC, for example while standing in an entrance or
							// farm-table zone.
							if (nhuman != null && !nhuman.IsDungeon && !isAlreadyCollisionAnimal(nhuman)
							 && !testDisableAutoTalkNPC(GetHuman)
							 && !testDisableAutoTalkNPC(nhuman)) {
								addCollisionHistory(nhuman);
								if (!nhuman.IsPlayer) {
									human.CollisionTalk(nhuman);
								}
							}
						}
					}
					else if (animal.Data.IsMofu) {
						if (false == human.IsPlayer) {
							if (human.ViewAction == ActionData.ActionCode.Shearing) {
								human.HumanObject.StartShearing((Mofu)animal);
							}
						}
					}
					else if (animal.IsLada
						  && human.IsAdult
						  && false == human.IsPlayer
						  && !human.IsFatigueNPC
						  && !human.IsGoHome) {
						if (!isAlreadyCollisionAnimal(animal.Data)) {
							addCollisionHistory(animal.Data);
							Lada lada = animal as Lada;
							if (lada != null) {
								collisionTarget = lada.LadaData;
								if (human.HumanObject.IsCanMilking(lada)) {
									human.HumanObject.StartMilking(lada);
								}
								else if (human.HumanObject.IsCanBrushing(lada)) {
									human.HumanObject.StartBrushing(lada);
								}
							}
						}
					}
				}
				return;
			}
		}

		zone = other.GetComponent<Zone>();
		if (zone != null) {
			WorldData.Tag	tag	= zone.Tag;
			// A zone already in stayZones is ignored, so overlapping colliders of the same zone do
			// not re-run its action.
			if (!IsStayZone(zone)) {
				// Before initialization, an exit zone is neither recorded nor acted on.
				if (!isInitialized && WorldData.IsExitTag(tag)) {
					return;
				}

				SetStayZone(zone);

				if (WorldData.IsExitTag(tag)) {
					if (TestEnableExitZone()) {
						ZoneExit		zoneExit	= zone as ZoneExit;
						HumanData	hdata		= GetHuman;
						// For a dating human, exits are dropped during the first second, a scene
						// change or a fade. The zone is also removed from stayZones so a later
						// entry is handled again.
						if (hdata != null && hdata.IsDate) {
							GameSystem	gameSystem	= GameSystem.Instance;
							if (gameSystem != null) {
								if (guardJumpLoopTimer < 1.0f
								 || gameSystem.IsSceneChangeNow
								 || gameSystem.IsNowFade) {
									RemoveStayZone(zone);
									return;
								}
							}

							// A chaser stays put while its partner is visible in the same area.
							// The leader performs the move and drags the chaser along.
							if (hdata.IsDateChaser) {
								HumanData hcouple = hdata.GetActiveCouple;
								if (hcouple != null
								 && hcouple.IsView
								 && hdata.NowArea == hcouple.NowArea) {
									return;
								}
							}
							else if (hdata.IsDateLeader) {
								HumanData hcouple = hdata.GetActiveCouple;
								if (hcouple != null
								 && hcouple.IsView
								 && hdata.NowArea == hcouple.NowArea) {
									if (hcouple.IsPlayer) {
										JumpNextArea(zoneExit.LinkAreaName);
										hcouple.ViewObject.JumpNextArea(zoneExit.LinkAreaName);
										return;
									}
									else {
										hcouple.ViewObject.JumpNextArea(zoneExit.LinkAreaName);
									}
								}
							}
						}

						JumpNextArea(zoneExit.LinkAreaName);
						if (IsPlayer) {
							playAnimalSE("se_areamove");

							// The saved dungeon id is cleared unless a limited event record exists
							// and is flagged as a dungeon.
							MasterLimitedEvent lmeve = Master.GetLimitedEventRecord();
							if (lmeve == null || !lmeve.IsDungeon) {
								WorldData.ClearSavedDungeonId(false);
							}
						}
					}
				}
				else if (WorldData.IsEntranceTag(tag)) {
					if (IsPlayer) {
						AreaRoot	areaRoot	= AreaRoot.FindAreaRoot();
						if (areaRoot != null && areaRoot.MainPanel != null) {
							WorldData.Tag	exitTag	= WorldData.EntranceToExitTag(tag);
							areaRoot.MainPanel.ShowZoneInfo(exitTag);
						}
					}
				}
				else if (tag == WorldData.Tag.Farm) {
					if (IsPlayer) {
						ZoneFarm		zoneFarm	= zone as ZoneFarm;
						if (zoneFarm != null) {
							AreaRoot	areaRoot	= AreaRoot.FindAreaRoot();
							if (areaRoot != null && areaRoot.MainPanel != null) {
								areaRoot.MainPanel.ShowZoneFarmInfo(zoneFarm.BlockNo);
							}
						}
					}
				}
				else if (tag == WorldData.Tag.Bathing) {
					SetSwimming(true);

					if (IsPlayer) {
						WorldData.Achievement.UpdateCount(AchievementData.Condition.Bath, 1);
					}
				}
				else if (tag == WorldData.Tag.StarFlower) {
					// An idle star flower runs its lottery, and the zone is dropped from stayZones
					// so that the next entry is processed again.
					ZoneStarFlower	starFlower	= zone as ZoneStarFlower;
					if (starFlower != null) {
						if (starFlower.IsIdle) {
							starFlower.Lottery();
							RemoveStayZone(zone);
						}
					}
				}
				else if (IsPlayer) {
					switch(tag) {
						case WorldData.Tag.StairUp:
							WorldData.TutorialInfo.Panel(data.GetHuman, TutorialData.ID.StepsView);
							break;
						case WorldData.Tag.StairDown:
							if (!WorldData.Achievement.IsCompleted(AchievementData.Kind.FirstStair)) {
								WorldData.Achievement.SetComplete(AchievementData.Kind.FirstStair);
							}
							WorldData.TutorialInfo.Panel(data.GetHuman, TutorialData.ID.StepsExec);
							break;
					}
				}
				else if (isGoalObject(zone.gameObject)) {
					ZoneAction(zone);
				}
				else {
					RemoveStayZone(zone);
				}
			}
		}
	}

	/// <summary>
	/// Runs on every physics step while overlapping. It sends a stinking NPC that is not dating and
	/// not in a working motion to bathe, either while it is passing through an area other than its
	/// goal or once it has arrived at its goal.
	/// </summary>
	void OnTriggerStay(Collider other)
	{
		if (!isEnableCollision) {
			return;
		}

		Zone		zone	= other.GetComponent<Zone>();
		if (zone != null) {
			WorldData.Tag	tag	= zone.Tag;
			if (!IsPlayer) {
				if (tag == WorldData.Tag.Bathing) {
					if (IsHuman && GetHuman.IsStinking && !Data.IsWorkingMotion) {
						if (!GetHuman.IsDate && (!AreaNameExt.IsEqual(Data.GoalArea, Data.NowArea) || IsArrivedGoal())) {
							ZoneAction(zone);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Always removes the zone from stayZones, closes the player's entrance and farm panels, stops
	/// swimming, and wakes a sleeping Imu leaving its bed. collisionTarget is cleared for any
	/// collider, zone or not.
	/// </summary>
	void OnTriggerExit(Collider other)
	{
		Zone		zone	= other.GetComponent<Zone>();
		if (zone != null) {
			RemoveStayZone(zone);

			WorldData.Tag	tag	= zone.Tag;
			if (IsPlayer) {
				if (WorldData.IsEntranceTag(tag)) {
					AreaRoot	areaRoot	= AreaRoot.FindAreaRoot();
					if (areaRoot != null && areaRoot.MainPanel != null) {
						WorldData.Tag	exitTag	= WorldData.EntranceToExitTag(tag);
						areaRoot.MainPanel.ZoneInfoHide(exitTag);
					}
				}
				else if (tag == WorldData.Tag.Farm) {
					ZoneFarm		zoneFarm	= zone as ZoneFarm;
					if (zoneFarm != null) {
						AreaRoot	areaRoot	= AreaRoot.FindAreaRoot();
						if (areaRoot != null && areaRoot.MainPanel != null) {
							areaRoot.MainPanel.ZoneFarmInfoHide(zoneFarm.BlockNo);
						}
					}
				}
			}

			if (tag == WorldData.Tag.Bathing) {
				SetSwimming(false);
			}
			else if (tag == WorldData.Tag.ImuBed) {
				if (IsImu && data.IsSleeping) {
					GetUp(transform.position);
				}
			}
		}

		collisionTarget = null;
	}

	/// <summary>
	/// Linear search by AnimalId; null input yields null.
	/// </summary>
	private AnimalData findCollisionHistory(AnimalData ad)
	{
		if (ad != null) {
			for (int i = 0; i < collisionHistory.Count; i++) {
				AnimalData data = collisionHistory[i];
				if (data != null && data.AnimalId == ad.AnimalId) {
					return data;
				}
			}
		}

		return null;
	}

	private bool isAlreadyCollisionAnimal(AnimalData ad)
	{
		return (findCollisionHistory(ad) != null);
	}

	/// <summary>
	/// An existing entry is moved to the end. When the count is over 16, the oldest entry is
	/// dropped before adding, so the list peaks at 17: with 16 entries nothing is dropped and the
	/// add gives 17; with 17 one is dropped and the add gives 17 again.
	/// </summary>
	private void addCollisionHistory(AnimalData ad)
	{
		if (ad != null) {
			AnimalData data = findCollisionHistory(ad);
			if (data != null) {
				collisionHistory.Remove(data);
			}

			if (collisionHistory.Count > 16) {
				collisionHistory.RemoveAt(0);
			}

			collisionHistory.Add(ad);
		}
	}

	/// <summary>
	/// Returns true while the human stands in an entrance or farm-table zone. On wheat crop or
	/// plant days in the afternoon, the result depends only on the area name: a name of length 10
	/// containing "area_farm" (such as a one-digit farm suffix) gives true, and any other area
	/// gives false without the harvest-day check. On harvest day the fountain park also gives true.
	/// </summary>
	private bool testDisableAutoTalkNPC(HumanData man)
	{
		if (man != null && man.IsView) {
			if (man.ViewObject.IsStayEntranceZone() || man.ViewObject.IsStayFarmTableZone()) {
				return true;
			}

			AreaName area = man.NowArea;
			if (WorldData.SaveData.Today.IsWheatCropDay
			 || WorldData.SaveData.Today.IsWheatPlantDay) {
				if (WorldData.SaveData.Today.IsAfternoon) {
					string	name	= area.ToString();
					if (name.Length == 10 && name.Contains("area_farm")) {
						return true;
					}
					return false;
				}
			}

			if (WorldData.SaveData.Today.IsHarvestDay
			 && AreaNameExt.IsEqual(area, AreaName.area_fountainpark)) {
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Only the touch-began phase counts. In the Area state it hails unless the player is in
	/// battle; in the Battle state it locks onto an enemy member only while the player is in
	/// battle. Other states ignore touches.
	/// </summary>
	protected virtual void touchEvent(TouchData data)
	{
		if (data.TouchPhase != TouchPhase.Began) {
			return;
		}

		switch (currentState) {
			case Animal.State.Area:
				if (!WorldData.PlayerData.IsBattle) {
					Hail();
				}
				break;

			case Animal.State.Battle:
				if (WorldData.PlayerData.IsBattle) {
					if (battleMember != null && battleMember.IsEnemy) {
						battleMember.LockOn();
					}
				}
				break;
		}
	}

	protected void alertCloseButtonClick()
	{
		GameSystem.Instance.AudioManager.PlaySE("se_cancel");
	}

	protected void alertOKButtonClick()
	{
		GameSystem.Instance.AudioManager.PlaySE("se_ok");
	}

	//***** 状態管理 ********************

	protected State currentState = State.None;

	protected	bool						isInitialized		= false;
	public bool IsInitialized => isInitialized;

	protected	InitializedDelegate			initializedDelegate	= null;

	protected	Vector3						lastFramePosition;
	protected	float						currentSpeed;

	/// <summary>
	/// Rebinds to another record without reloading the model or resetting initialization.
	/// </summary>
	public void UpdateAnimalData(AnimalData me)
	{
		data = me;
		data.ViewObject = this;
	}

	/// <summary>
	/// Reuses or adds the AnimalModel, links data and view both ways, and clears isInitialized so
	/// Update waits for the new load. It names and tags the object from the data, then starts the
	/// load. The delegate fires later from Update, not from here.
	/// </summary>
	public void Initialize(AnimalData data, InitializedDelegate initializedDelegate = null)
	{
		initializeAnimalModel();

		this.data		= data;
		data.ViewObject	= this;

		isInitialized = false;
		this.initializedDelegate = initializedDelegate;

		gameObject.name = data.ViewObjectName;
		gameObject.tag = WorldData.TagToString(data.ViewObjectTag);

		createModel();
	}

	protected void initialized()
	{
		// The delegate is cleared after use, so it fires once per Initialize even if initialized()
		// runs again.
		isInitialized = true;
		if (initializedDelegate != null) {
			initializedDelegate.Invoke(Data);
			initializedDelegate = null;
		}
	}

	/// <summary>
	/// Order matters: the old state's end hook sees the new state, currentState is switched, then
	/// the new state's start hook sees the previous state. Requesting the current state does
	/// nothing.
	/// </summary>
	protected void changeState(State state)
	{
		if(currentState != state) {
			stateEnd(state);
			State next = currentState;
			currentState = state;
			stateStart(next);
		}
	}

	protected void stateStart(State prevState)
	{
		switch(currentState) {
			case State.Area:
				startAreaState(prevState);
				break;

			case State.Dungeon:
				startDungeonState(prevState);
				break;

			case State.Battle:
				startBattleState(prevState);
				break;
		}
	}

	protected	void	stateProc()
	{
		switch(currentState) {
			case State.Area:
				procAreaState();
				break;

			case State.Dungeon:
				procDungeonState();
				break;

			case State.Battle:
				procBattleState();
				break;
		}
	}

	protected	void	stateEnd(State nextState)
	{
		switch(currentState) {
			case State.Area:
				endAreaState(nextState);
				break;

			case State.Dungeon:
				endDungeonState(nextState);
				break;

			case State.Battle:
				endBattleState(nextState);
				break;
		}
	}

	public void ChangeNoneState()
	{
		changeState(State.None);
	}

	//***** エリア状態 *****

	//**** メッシュエージェント ****

	public	UnityEngine.AI.NavMeshAgent Agent => agent;
	protected UnityEngine.AI.NavMeshAgent agent = null;
	/// <summary>
	/// Setting has no effect until startAreaState has fetched the agent.
	/// </summary>
	public bool AgentEnabled {
		get {
			return (agent != null && agent.enabled);
		}
		set {
			if (agent != null) {
				agent.enabled = value;
			}
		}
	}

	// 前回との距離を見て遠ざかった回数が多いなら経路修正
	private int backDistance = 0;
	private float oldDistance = 0.0f;
	private	UnityEngine.AI.ObstacleAvoidanceType oldObstacleAvoidance = UnityEngine.AI.ObstacleAvoidanceType.NoObstacleAvoidance;
	/// <summary>
	/// Counts calls where the remaining distance grew since the previous call; shrinking does not
	/// reset the count, and a baseline of 0 is skipped. On the 4th growth, avoidance that is still
	/// on is saved and switched off, and counting restarts; if avoidance is already off, a loop is
	/// reported. Example remaining distances 10, 12, 11, 13, 14, 15 grow at 12, 13, 14 and 15,
	/// triggering on 15.
	/// </summary>
	private bool addMoveLoopCheck()
	{
		bool	loop	= false;
		if (oldDistance != 0.0f && oldDistance < agent.remainingDistance) {
			if (++backDistance >= 4) {
				if (agent.obstacleAvoidanceType == UnityEngine.AI.ObstacleAvoidanceType.NoObstacleAvoidance) {
					loop = true;
				} else {
					oldObstacleAvoidance = agent.obstacleAvoidanceType;
					agent.obstacleAvoidanceType = UnityEngine.AI.ObstacleAvoidanceType.NoObstacleAvoidance;
					backDistance = 0;
				}
			}
		}

		oldDistance = agent.remainingDistance;
		return loop;
	}

	/// <summary>
	/// Reports arrival only when the agent is enabled, no path is pending, and the remaining
	/// distance is zero or within the data's arrival distance. Otherwise it runs the loop check,
	/// and on a loop warps without reporting arrival; a later call then sees the shortened
	/// distance.
	/// </summary>
	public bool IsArrivedGoal()
	{
		bool	arrived	= false;
		float	distance = Data.ArrivedGoalDistance;
		if (agent != null && agent.enabled) {
			if (!agent.pathPending) {
				if (agent.remainingDistance == 0.0f || agent.remainingDistance <= distance) {
					arrived = true;
				}
				else {
					if (agent.path.corners != null && !Single.IsInfinity(agent.remainingDistance)
					 && addMoveLoopCheck()) {
						// 到達目標地点がNavMeshの中から外になる事があるため、
						// corners配列の最終座標から無理やり経路を作成する
						agent.Warp(agent.path.corners[agent.path.corners.Length - 1]);
					}
				}
			}
		}
		return arrived;
	}

	/// <summary>
	/// Clears the route by targeting the current position and resets the loop-check baseline. It
	/// does nothing inside entrance areas.
	/// </summary>
	public void CancelDestination()
	{
		if (agent != null && agent.enabled && !isNavMeshSkipped()) {
			oldDistance = 0.0f;
			agent.SetDestination(transform.position);
		}
	}

	/// <summary>
	/// Refuses during a talk or a standing animation. A sitting or sleeping animal gets up toward
	/// the position instead, returning true without setting a path. Avoidance is turned off for
	/// dates; otherwise a non-off type is remembered, a type switched off by addMoveLoopCheck is
	/// restored, and medium quality is the fallback. Loop counters restart for the new route.
	/// </summary>
	public	bool SetDestination(Vector3 position)
	{
		if (WorldData.IsTalk || IsStandingAnimation) {
			return false;
		}

		if (data.IsSitting) {
			StandUp(position);
			return true;
		}
		else if (data.IsSleeping) {
			GetUp(position);
			return true;
		}

		if (agent != null && agent.enabled && !isNavMeshSkipped()) {
			agent.autoRepath = true;
			if (Data.IsHuman && Data.GetHuman.IsDate) {
				agent.obstacleAvoidanceType = UnityEngine.AI.ObstacleAvoidanceType.NoObstacleAvoidance;
			}
			else if (agent.obstacleAvoidanceType != UnityEngine.AI.ObstacleAvoidanceType.NoObstacleAvoidance) {
				oldObstacleAvoidance = agent.obstacleAvoidanceType;
			}
			else if (oldObstacleAvoidance != UnityEngine.AI.ObstacleAvoidanceType.NoObstacleAvoidance) {
				agent.obstacleAvoidanceType = oldObstacleAvoidance;
			}
			else {
				agent.obstacleAvoidanceType = UnityEngine.AI.ObstacleAvoidanceType.MedQualityObstacleAvoidance;
			}
			oldDistance = 0.0f;
			backDistance = 0;
			agent.SetDestination(position);
			return true;
		}

		return false;
	}

	/// <summary>
	/// Writes the agent speed only when it differs.
	/// </summary>
	public	void	SetSpeed(float speed)
	{
		if (agent != null && agent.enabled) {
			if (agent.speed != speed) {
				agent.speed = speed;
			}
		}
	}

	public void ChangeAreaState()
	{
		changeState(State.Area);
	}

	/// <summary>
	/// autoStop marks walking as paused by procAreaState (world pause, frozen, or stopped too long)
	/// and is cleared by ResumeWalk. countStopped counts frames for the stopped NPC case.
	/// </summary>
	private bool autoStop = false;
	private int countStopped = 0;

	/// <summary>
	/// Timer checked by testFrozen against freezeGoal, the goal area it was started for;
	/// createFrozenCheck restarts both.
	/// </summary>
	private AnimalData.RemainTimer frozen = new AnimalData.RemainTimer();
	private AreaName freezeGoal;

	private void createFrozenCheck()
	{
		frozen		= new AnimalData.RemainTimer();
		freezeGoal	= Data.GoalArea;
	}

	protected void resetFrozenTimer()
	{
		if (AreaNameExt.IsEnable(freezeGoal)) {
			frozen = frozen.ResetTimer();
		}
	}

	/// <summary>
	/// Applies only to standing animals, and exempts dating humans, stewards, Lada, Mofu and
	/// beasts. An unknown or changed goal area restarts the timer and returns false; otherwise the
	/// timer advances and its IsFrozen result is returned.
	/// </summary>
	private bool testFrozen()
	{
		if (Data.IsStanding) {
			if (IsHuman && GetHuman.IsDate
			 || (IsSteward || IsLada || IsMofu || IsBeast)
			) {
				return false;
			}

			if (AreaNameExt.IsUnknown(freezeGoal) || !AreaNameExt.IsEqual(freezeGoal, Data.GoalArea)) {
				freezeGoal = Data.GoalArea;
				frozen = frozen.ResetTimer();
				return false;
			}

			frozen = frozen.UpdateTimer(this);
			return frozen.IsFrozen;
		}
		return false;
	}

	public void RecoverEventEnd()
	{
		if (Data != null) {
			Data.CurrentEvent = ScheduleSystem.EventLabel.Unknown;
		}
	}

	/// <summary>
	/// A positive diffusion jitters the centre on x and z by up to half of it either way: diffusion
	/// 4 gives offsets in [-2, 2]. The mask covers area index 0 plus the "AdsItem" area when it
	/// exists. On failure, result is Vector3.zero and false is returned.
	/// </summary>
	public	static bool	RandomPoint(Vector3 center, float range, out Vector3 result, float diffusion = 0.0f)
	{
		if (diffusion > 0.0f) {
			float half = diffusion / 2.0f;
			center = new Vector3(center.x + UnityEngine.Random.Range(0.0f, diffusion) - half
							   , center.y
							   , center.z + UnityEngine.Random.Range(0.0f, diffusion) - half);
		}

		UnityEngine.AI.NavMeshHit hit;
		int mask = 1;
		int adsItemMask = UnityEngine.AI.NavMesh.GetAreaFromName("AdsItem");
		if (adsItemMask >= 0) {
			mask |= (1 << adsItemMask);
		}
		if (UnityEngine.AI.NavMesh.SamplePosition(center, out hit, range, mask)) {
			result = hit.position;
			return true;
		}

		result = Vector3.zero;
		return false;
	}

	/// <summary>
	/// Animals in entrance areas skip agent path operations, and setRandomPoint leaves them
	/// unplaced.
	/// </summary>
	private bool isNavMeshSkipped()
	{
		if (data != null && AreaData.IsEntranceArea(data.NowArea)) {
			return true;
		}

		return false;
	}

	/// <summary>
	/// Snaps the current point onto the NavMesh within 50 units and moves the object there. On
	/// failure it clears the point, asks ActionData for a random NavMesh position and snaps that.
	/// If the second try also fails, NowPoint stays zero and the transform is left unchanged.
	/// </summary>
	private void setRandomPoint()
	{
		if (isNavMeshSkipped()) {
			data.SetNowPoint(Vector3.zero);
			return;
		}

		Vector3		newpos;
		if (RandomPoint(data.NowPoint.Point, 50.0f, out newpos)) {
			data.SetNowPoint(newpos);
			gameObject.transform.position	= newpos;
		}
		else {
			data.SetNowPoint(Vector3.zero);
			Vector3	rndpos = ActionData.GetRandomNavMesh(data);
			if (RandomPoint(rndpos, 50.0f, out newpos)) {
				data.SetNowPoint(newpos);
				gameObject.transform.position	= newpos;
			}
		}
	}

	/// <summary>
	/// Only the first entry fetches the agent and its default speed and snaps a standing animal.
	/// Without an agent it returns before any placement, reset of stop flags or frozen check.
	/// </summary>
	protected virtual void startAreaState(State prevState)
	{
		if (agent == null) {
			agent = GetComponent<UnityEngine.AI.NavMeshAgent>();
			if (agent == null) {
				return;
			}
			agentSpeedDefault = agent.speed;

			if (data.IsStanding) {
				setRandomPoint();
			}
		}

		// Non-humans get their agent enabled here; humans only have their current idle re-applied.
		if (IsHuman) {
			data.SetIdle(data.GetIdle());
		}
		else {
			AgentEnabled = true;
		}

		lastFramePosition = transform.position;
		currentSpeed = 0.0f;

		bool rndpnt;
		// Date chasers are never placed randomly. Others use the point's own flag, except during a
		// fade, where standing non-players that are not chasing the player are always placed
		// randomly and the player and its chasers never are.
		if (IsHuman && GetHuman.IsDateChaser) {
			rndpnt = false;
		}
		else {
			rndpnt = data.NowPoint.IsRandomPoint;
			if (GameSystem.Instance.IsNowFade && data.IsStanding) {
				if (data.IsPlayer || data.IsPlayersChase) {
					rndpnt = false;
				}
				else {
					if (data.NowArea == data.GoalArea) {
						rndpnt = true;
					}
					else {
						rndpnt = true;
					}
				}
			}
		}
		// A random placement uses ActionData's NavMesh pick. Otherwise the current point is
		// snapped, but only when the agent is enabled. Either way the transform then moves to
		// NowPoint.
		if (rndpnt) {
			data.SetNowPoint(Vector3.zero);
			Vector3	skippos	= ActionData.GetRandomNavMesh(data);		// ここではシーン移行直後
			data.SetNowPoint(skippos);
		}
		else if (AgentEnabled) {
			setRandomPoint();
		}
		gameObject.transform.position = data.NowPoint.Point;

		autoStop = false;
		countStopped = 0;

		createFrozenCheck();

		calledFlag = false;
	}

	private bool calledFlag = false;
	public bool IsCalled => calledFlag;

	/// <summary>
	/// Destroys the object at once if the data is missing, hidden or inactive.
	/// </summary>
	protected virtual void procAreaState()
	{
		if (Data == null || !Data.IsView || !Data.IsActive) {
			Destroy(gameObject);
			return;
		}

		// Sequence: a world pause stops walking once. Afterwards autoStop resumes walking unless a
		// working motion or a hail is active. An NPC with an enabled agent is checked for
		// freezing. An NPC without one that is stopped sets autoStop after 31 counted frames, and
		// a stopped player sets it at once; in both cases the next frame resumes walking.
		if (WorldData.IsPauseWorld) {
			if (!autoStop) {
				autoStop = true;
				StopWalk();
			}
		}
		else if (autoStop) {
			if (!Data.IsWorkingMotion && !calledFlag) {
				ResumeWalk();
			}
		}
		else if (!IsPlayer && !calledFlag) {
			if (agent != null && agent.enabled) {
				if (testFrozen()) {
					autoStop = true;
					StopWalk();
					// If the human's rescue does not handle the freeze, the NPC is sent to a
					// random exit object and the freeze check restarts.
					if (IsHuman && GetHuman.RescueFreeze()) {
						return;
					}
					GameObject[] exits = WorldData.FindExitObjects();
					if (exits != null && exits.Length > 0) {
						Data.GotoObject(exits[UnityEngine.Random.Range(0, exits.Length)]);
						createFrozenCheck();
					}
				}
			}
			else if (IsStoppedWalk) {
				if (++countStopped > 30) {
					countStopped = 0;
					autoStop = true;
				}
			}
		}
		else if (IsPlayer) {
			if (IsStoppedWalk) {
				autoStop = true;
			}
		}
	}

	/// <summary>
	/// Picks walking or running animator flags from IsMoving, applies the running-adjusted speed
	/// while moving, then measures speed as distance moved divided by frame time. For example, 0.05
	/// units in 0.0167 s is about 3 units/s. IsMoving therefore reflects the previous call's
	/// measurement.
	/// </summary>
	protected virtual void procWalk()
	{
		if (WorldData.IsPauseWorld) {
			return;
		}

		if (IsHuman && GetHuman.IsBaby) {
			return;
		}

		if (currentState == State.Area) {
			if (IsMoving) {
				if (Data.IsRunning ) {
					setWalking(false);
					setRunning(true);
				} else {
					setWalking(true);
					setRunning(false);
				}
				SetSpeed(agentSpeed);
			}
			else {
				setWalking(false);
				setRunning(false);
			}

			float distance = Vector3.Distance(lastFramePosition, transform.position);
			lastFramePosition = transform.position;
			currentSpeed = Mathf.Abs(distance) / Time.deltaTime;
		}
	}

	protected virtual void endAreaState(State nextState)
	{
		AgentEnabled = false;
	}

	private bool isStoppedWalk = false;
	public bool IsStoppedWalk => isStoppedWalk;
	/// <summary>
	/// Only in the Area state: stops the agent unless in an entrance area, clears its destination,
	/// marks the walk stopped and turns off the walking animation.
	/// </summary>
	public void StopWalk()
	{
		if (currentState == State.Area) {
			if (agent != null && agent.enabled && !isNavMeshSkipped()) {
				agent.isStopped = true;
			}
			CancelDestination();
			isStoppedWalk = true;
			setWalking(false);
		}
	}

	/// <summary>
	/// Also clears calledFlag and restarts the freeze check, so procAreaState resumes its automatic
	/// handling.
	/// </summary>
	public void ResumeWalk()
	{
		if (currentState == State.Area) {
			autoStop = false;
			createFrozenCheck();
			if (agent != null && agent.enabled) {
				agent.isStopped = false;
			}
			calledFlag = false;
			isStoppedWalk = false;
		}
	}

	public bool IsMoving => (currentSpeed > 0.1f);

	/// <summary>
	/// Mofu ignore the requested area and move to a random Mofu area other than the current one,
	/// re-initialising a naked Mofu first. Other tribes validate the target area, may show an alert
	/// instead of moving, and change area only when the target differs.
	/// </summary>
	public	void	JumpNextArea(AreaName area)
	{
		AnimalData.TribeCode tribe	= Data.Tribe;
		switch(tribe) {
			case AnimalData.TribeCode.Mofu:
			{
				MofuData md	= data.GetMofu;
				if (md != null && md.IsNaked) {
					md.InitialyzeMofuObject();
				}

				List<AreaName>	areas	= new List<AreaName>();
				foreach(AreaName name in AreaData.MofuAreas) {
					if (!AreaNameExt.IsEqual(name, Data.NowArea)) {
						areas.Add(name);
					}
				}

				Data.NowArea = areas[UnityEngine.Random.Range(0, areas.Count)];
				break;
			}
			default:
			{
				HumanData data = GetHuman;
				if (AreaNameExt.IsEnable(area)) {
					if (!IsPlayer && AreaData.IsCanNotEnterNPCArea(area)) {
						return;
					}
					// Dungeon entry stops at the first failing check: missing or out-of-period
					// record, midnight, missing license, then a reservation. A premium area for a
					// non-premium user opens the premium panel and returns without an alert.
					if (AreaData.IsDungeon(area)) {
						if (data != null && data.IsDate && data.GoalArea != area) {
							return;
						}
						string	cleaningMessage	= null;
						bool		enableShop		= false;

						MasterDungeon masterDungeon = Master.GetDungeonRecord(area);
						if (masterDungeon == null || !masterDungeon.IsActiveDate) {
							cleaningMessage = SystemTextExt.GetText(SystemText.DungeonOutOfPeriod);
						}
						else if(WorldData.SaveData.Today.IsMidNight) {
							cleaningMessage = SystemTextExt.GetText(SystemText.DungeonCancelNight);
						}
						else if(!AreaData.TestDungeonLicense(Data, area, false, false)) {
							if (AreaData.IsPremiumArea(area)) {
								if (!PremiumData.IsPremium) {
									root.AddPremiumPanel(PremiumPanel.Mode.Induction, null);
									return;
								}
							}
							cleaningMessage		= string.Format(SystemTextExt.GetText(SystemText.DungeonCannotEnter), AreaData.GetDungeonLicenseText(area));
							enableShop			= true;
						}
						else if(GameSystem.Instance.ScheduleManager.TestReserve(GetHuman, area)) {
							cleaningMessage = SystemTextExt.GetText(SystemText.DungeonCancelEnter);
						}

						// A player gets an alert with OK, plus a Shop button for license failures.
						// A dating human whose goal was this dungeon ends the date. No area change
						// follows.
						if (cleaningMessage != null) {
							if (IsPlayer) {
								List<AlertPanel.ButtonParam> buttons = new List<AlertPanel.ButtonParam>();
								buttons.Add(new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.OK), gameObject, "cannotExploreOk", true, AtlasImage.button_foot_green));
								if (enableShop) {
									buttons.Add(new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.Shop), gameObject, "dungeonCannotEnterShopButtonClick", true, AtlasImage.button_foot_red));
								}
								root.AddAlertPanel(AbstractRoot.AlertType.Normal, cleaningMessage, buttons.ToArray(), SystemTextExt.GetText(SystemText.DungeonCannotExplore), true);
							}
							if (data != null && data.IsDate && data.GoalArea == area) {
								HumanData.CoupleDate couple	= data.TodayDate;
								if (couple != null) {
									TalkData.ExitDate(data, couple.Data, false);
								}
							}
							return;
						}
					}
					// The target is adjusted by hoseiEntranceAutoPC for the player and for a date
					// leader whose partner is the player. The old view is erased before the area
					// changes.
					if (IsPlayer) {
						area	= hoseiEntranceAutoPC(area);
					}
					else if (data != null && data.IsDateLeader && data.TodayDate.Data.IsPlayer) {
						area	= hoseiEntranceAutoPC(area);
					}
					if (area != Data.NowArea) {
						WorldData.EraseAnimalView(Data);
						Data.ChangeCurrentArea(area);
					}
				}
				break;
			}
		}
	}

	/// <summary>
	/// Called by name from the alert's Shop button; renaming it breaks that button.
	/// </summary>
	private void dungeonCannotEnterShopButtonClick()
	{
		GameSystem.Instance.AudioManager.PlaySE("se_ok");
		root.AddShopPanel(123, null);
	}

	/// <summary>
	/// Called by name from the alert's OK button. It resets the action of a player that is not
	/// under manual control.
	/// </summary>
	protected void cannotExploreOk()
	{
		HumanData playerData	= WorldData.PlayerData;
		if (playerData != null && !playerData.IsManual) {
			playerData.ResetAction();
		}

		alertOKButtonClick();
	}

	/// <summary>
	/// From a home area it returns the exit of the first adjoining entrance area, ignoring the
	/// request. Into an entrance area with a talk partner, it follows the partner when the partner
	/// is in an adjoining area, else picks a random adjoining area other than the current one.
	/// Without a partner, an auto-controlled human heads toward its goal (a chaser uses its
	/// partner's goal) or a random neighbour. Otherwise the request is returned unchanged.
	/// </summary>
	private	AreaName hoseiEntranceAutoPC(AreaName exitNext)
	{
		HumanData human	= GetHuman;
		if (human != null) {
			AreaName	adjoin	= Data.NowArea;
			if (AreaData.IsHomeArea(adjoin)) {
				AreaName[]	list	= LinkAreaData.GetAdjoin(adjoin);
				foreach(AreaName name in list) {
					if (AreaData.IsEntranceArea(name)) {
						return AreaData.GetEntranceAreaExit(name);
					}
				}
			}
			else if (AreaData.IsEntranceArea(exitNext)) {
				AnimalData talkYou	= human.TalkYou;
				if (talkYou != null) {
					List<AreaName>	areas	= new List<AreaName>(LinkAreaData.GetAdjoin(exitNext));
					if (talkYou.NowArea != exitNext) {
						AreaName	futureArea	= areas.Find(delegate(AreaName t) {
							return AreaNameExt.IsEqual(t, talkYou.NowArea);
						});
						if (AreaNameExt.IsEnable(futureArea)) {
							return futureArea;
						}
					}

					areas.RemoveAll(delegate(AreaName r) {
						return AreaNameExt.IsEqual(r, adjoin);
					});
					if (areas.Count > 0) {
						return areas[UnityEngine.Random.Range(0, areas.Count)];
					}
				}
				else if (!human.IsManual) {
					AreaName	area	= AreaName.unknown;
					if (human.IsDateChaser) {
						area	= human.TodayDate.Data.GoalArea;
					}
					else {
						area	= human.GoalArea;
					}

					if (AreaNameExt.IsEnable(area)) {
						AreaName	futureArea	= LinkAreaData.Adjoin(exitNext, area);
						if (AreaNameExt.IsEnable(futureArea)) {
							return futureArea;
						}
					}

					List<AreaName>	areas	= new List<AreaName>(LinkAreaData.GetAdjoin(exitNext));
					areas.RemoveAll(delegate(AreaName r) {
						return AreaNameExt.IsEqual(r, adjoin);
					});
					if (areas.Count > 0) {
						return areas[UnityEngine.Random.Range(0, areas.Count)];
					}
				}
			}
		}
		return exitNext;
	}

	/// <summary>
	/// Hailing an NPC fails while paused or skipping, while either side is dating or in a working
	/// motion, or while the NPC is held at home before arriving. When the profile opens, calledFlag
	/// blocks procAreaState's auto-resume and freeze checks for this NPC, the NPC is paused and
	/// true is returned. If the profile does not open, the player may walk over to talk, but false
	/// is returned. Hailing the player just stops it.
	/// </summary>
	public bool Hail()
	{
		if (!WorldData.IsPauseWorld && !WorldData.IsSkipping) {
			if (!IsPlayer) {
				HumanData hdata = GetHuman;
				if (hdata != null) {
					if (hdata.IsDateLeader || hdata.IsDateChaser || hdata.IsWorkingMotion) {
						return false;
					}
					if (hdata.IsHomeRestraint && !hdata.IsArrivedHome) {
						return false;
					}
				}

				HumanData	player	= WorldData.PlayerData;
				if (player.IsDateLeader || player.IsDateChaser || player.IsWorkingMotion) {
					return false;
				}

				AreaRoot	areaRoot	= AreaRoot.FindAreaRoot();
				if (areaRoot != null) {
					if (areaRoot.MainPanel.ShowSimpleProfile(this)) {
						calledFlag = true;
						WorldData.PauseSingleAnimal(data);

						player.StopWalk();
						player.AddEffectToTop("ef_call");
						return true;
					}
					else if (data.IsPossibleSpeak) {
						player.StartTalkMove(data);
					}
				}
			}
			else {
				StopWalk();
			}
		}

		return false;
	}

	/// <summary>
	/// The base check accepts any non-null zone. prepareZoneAction runs before the tag switch, so
	/// the animal turns toward the zone even when the Imu bed is occupied and false is returned.
	/// Unhandled tags and species mismatches still return true.
	/// </summary>
	public	virtual	bool	ZoneAction(Zone zone)
	{
		if (IsCanZoneAction(zone)) {
			prepareZoneAction(zone);

			WorldData.Tag	tag	= zone.Tag;
			switch(tag) {
				case WorldData.Tag.ImuBed:
					if (IsImu) {
						if (zone.IsStayCharacter) {
							return false;
						}
						StopWalk();
						Sleep();
					}
					break;

				case WorldData.Tag.Counter:
				case WorldData.Tag.Cabinet:
				case WorldData.Tag.TavernKitchen:
					if (Data.IsSteward) {
						AnimalData.WorkingMotions	motion	= (tag == WorldData.Tag.Cabinet) ? AnimalData.WorkingMotions.Check : AnimalData.WorkingMotions.Notice;
						Data.SetWorkingMotion(motion);
					}
					break;

				case WorldData.Tag.DropItem:
					if (IsImu) {
						EatItem();
					}
					break;

				case WorldData.Tag.Feed:
					if (IsLada) {
						EatItem();
					}
					break;
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Acts on the first stayed zone with the tag; none means false.
	/// </summary>
	public bool ZoneAction(WorldData.Tag tag)
	{
		return ZoneAction(GetStayZone(tag));
	}

	public virtual bool IsCanZoneAction(Zone zone)
	{
		if (zone != null) {
			return true;
		}
		return false;
	}

	protected void prepareZoneAction(Zone zone)
	{
		if (zone != null) {
			currentActionZone = zone;

			Transform	marker	= zone.LookMarker;
			if (marker != null) {
				Vector3	lookAt	= marker.position;
				// The target height is flattened so the turn is around the vertical axis only.
				lookAt.y = transform.position.y;
				transform.LookAt(lookAt);
			}
		}
	}

	protected virtual void EatItem()
	{
	}

	public virtual bool IsStandingAnimation => false;

	public virtual	void	SitDown()
	{
		data.SetIdle(AnimalData.IdleCode.Sitting);
	}

	public virtual	void	StandUp(Vector3 position)
	{
		data.SetIdle(AnimalData.IdleCode.Standing);
	}

	/// <summary>
	/// Unlike SitDown and GetUp this is not virtual; it plays the sleep animation directly.
	/// </summary>
	public	void	Sleep()
	{
		data.SetIdle(AnimalData.IdleCode.Sleeping);
		AnimatorPlay("sleep_idle");
	}

	public virtual	void	GetUp(Vector3 position)
	{
		data.SetIdle(AnimalData.IdleCode.Standing);
	}

	protected void playSE(string se)
	{
		GameSystem.Instance.AudioManager.PlaySE(se);
	}

	protected void playAnimalSE(string se)
	{
		GameSystem.Instance.AudioManager.PlayAnimalSE(Data, se);
	}

	//***** ダンジョン状態 *****

	public void ChangeDungeonState()
	{
		changeState(State.Dungeon);
	}

	protected virtual void startDungeonState(State prevState)
	{
	}

	protected virtual void procDungeonState()
	{
	}

	protected virtual void endDungeonState(State nextState)
	{
	}

	//***** バトル状態 *****

	protected BattleMember battleMember = null;
	/// <summary>
	/// IsBattle is true exactly while this is non-null; endBattleState clears it.
	/// </summary>
	public BattleMember BattleMember {
		get => battleMember;
		set => battleMember = value;
	}

	public void ChangeBattleState()
	{
		changeState(State.Battle);
	}

	/// <summary>
	/// Permanent effects are removed for battle and restored by UpdatePermanencyEffect in
	/// endBattleState, which also plays the revival animation only when returning to the Area
	/// state.
	/// </summary>
	protected virtual void startBattleState(State prevState)
	{
		RemovePermanencyEffectAll();
	}

	protected virtual void procBattleState()
	{
	}

	protected virtual void endBattleState(State nextState)
	{
		battleMember = null;
		if (nextState == State.Area) {
			RevivalAnimation();
		}

		UpdatePermanencyEffect();
	}

	//***** モデル ********************

	public AnimalModel AnimalModel => animalModel;
	protected AnimalModel animalModel = null;

	protected virtual void initializeAnimalModel()
	{
		if (animalModel == null) {
			animalModel = gameObject.GetComponent<AnimalModel>();
			if (animalModel == null) {
				animalModel = gameObject.AddComponent<AnimalModel>();
			}
		}
	}

	public GameObject Model => animalModel.RootModel;
	protected Animator animator => animalModel.Animator;
	public Animator Animator => animator;

	/// <summary>
	/// Checks animator layer 0 only.
	/// </summary>
	public bool AnimatorIsPlay(string what)
	{
		if (animator != null) {
			if (animator.GetCurrentAnimatorStateInfo(0).IsName(what)) {
				return true;
			}
		}
		return false;
	}

	public void AnimatorPlay(string what)
	{
		if (animator != null) {
			animator.Play(what);
		}
	}

	public void AnimatorPlay(string what, int layer)
	{
		if (animator != null) {
			animator.Play(what, layer);
		}
	}

	public void AnimatorCrossFade(string what, float duration, int layer)
	{
		if (animator != null) {
			animator.CrossFade(what, duration, layer);
		}
	}

	public void AnimatorCrossFadeInFixedTime(string what, float duration, int layer = -1)
	{
		if (animator != null) {
			animator.CrossFadeInFixedTime(what, duration, layer);
		}
	}

	public void AnimatorSetBool(string what, bool enabled)
	{
		if (animator != null) {
			animator.SetBool(what, enabled);
		}
	}

	public void AnimatorSetInt(string what, int value)
	{
		if (animator != null) {
			animator.SetInteger(what, value);
		}
	}

	public void AnimatorSetFloat(string what, float value)
	{
		if (animator != null) {
			animator.SetFloat(what, value);
		}
	}

	public void AnimatorGetBool(string what)
	{
		if (animator != null) {
			animator.GetBool(what);
		}
	}

	public void AnimatorSetTrigger(string what)
	{
		if (animator != null) {
			animator.SetTrigger(what);
		}
	}

	public bool IsLoadingModel => animalModel.IsLoadingModel;
	public bool IsLoadedModel => animalModel.IsLoadedModel;
	public void SetEnableModel(bool enabled)
	{
		animalModel.SetEnableModel(enabled);
	}

	public Transform FaceTarget => animalModel.FaceTarget;
	public Transform NamePlateTarget => animalModel.NamePlateTarget;
	public Transform TopTarget => animalModel.TopTarget;
	public Transform OverheadTarget => animalModel.OverheadTarget;
	public Transform CenterTarget => animalModel.CenterTarget;
	public Transform ShadowTarget => animalModel.ShadowTarget;
	public MeshRenderer ShadowRenderer => animalModel.ShadowRenderer;

	public void SetShadowEnabled(bool enabled)
	{
		Transform shadowTarget = ShadowTarget;
		if (shadowTarget != null) shadowTarget.gameObject.SetActive(enabled);
	}

	public List<Transform> GetEffectTargets(int no)
	{
		return animalModel.GetEffectTargets(no);
	}

	public Transform CameraTarget => animalModel.CameraTarget;

	public	bool	IsVisibleInCamera	=> (visibleInCameraListener != null && visibleInCameraListener.IsVisible);

	protected AnimatorListener	animatorListener = null;
	protected	VisibleInCameraListener	visibleInCameraListener = null;

	/// <summary>
	/// Places the camera one unit in front of the face, shifted 0.3 units sideways for Left or
	/// Right, at a tribe-dependent distance. Returns null when the model, its face target, the
	/// prefab or its FaceCamera component is missing.
	/// </summary>
	public	static FaceCamera	CreateFaceCamera(AnimalModel target, Animal.FaceAngle angle, AnimalData.TribeCode tribe, WorldData.Layer layer = WorldData.Layer.FaceCamera, CameraClearFlags clearFlag = CameraClearFlags.Color)
	{
		Transform	face	= (target != null) ? target.FaceTarget : null;
		if (face != null) {
			GameObject camera	= ResourceLoad.Camera("FaceCamera");
			if (camera != null) {
				FaceCamera	facecamera	= camera.GetComponent<FaceCamera>();
				if (facecamera != null) {
					Vector3	posofs		= Vector3.forward;
					switch(angle) {
						case FaceAngle.Left:
							posofs		+= new Vector3(0.3f, 0.0f, 0.0f);
							break;

						case FaceAngle.Right:
							posofs		+= new Vector3(-0.3f, 0.0f, 0.0f);
							break;
					}

					float distance	= getFaceCameraDistance(tribe);
					facecamera.Initialize(target.RootModel, face, posofs, distance, layer, clearFlag);
					return facecamera;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Dragon, Imu, sacred beast, Mofu and Lada get 6.5; every other tribe gets 3.5.
	/// </summary>
	private static float getFaceCameraDistance(AnimalData.TribeCode tribe)
	{
		switch (tribe)
		{
		case AnimalData.TribeCode.Dragon:
		case AnimalData.TribeCode.Imu:
		case AnimalData.TribeCode.SacredBeast:
		case AnimalData.TribeCode.Mofu:
		case AnimalData.TribeCode.Lada:
			return 6.5f;
		default:
			return 3.5f;
		}
	}

	/// <summary>
	/// Set when ReloadModel is called before loading finishes; modelLoaded then clears it and
	/// starts one more load.
	/// </summary>
	private bool reloadDelay = false;

	/// <summary>
	/// Zones currently overlapped, shared by the trigger callbacks and the query methods; null
	/// means none. Entries can become destroyed zones, which Unity's null comparison reports as
	/// null.
	/// </summary>
	protected	Zone[]	stayZones	= null;
	/// <summary>
	/// Last zone passed to prepareZoneAction; GetStayInteriorZone prefers it.
	/// </summary>
	protected	Zone	currentActionZone	= null;

	protected virtual void createModel()
	{
		animalModel.CreateModel(data.ModelName, data.TextureName, modelLoaded, null, data.BodyColor);
	}

	protected void modelLoaded(GameObject model)
	{
		setModel(model);
		animalModel.CreateShadow(data.ShadowName);

		if (reloadDelay) {
			reloadDelay = false;
			createModel();
		}
	}

	public void AddWeaponModel(AnimalModel.Region region, string fname)
	{
		animalModel.AddWeaponModel(region, fname);
	}

	public void RemoveWeaponModel()
	{
		foreach (AnimalModel.Region region in Enum.GetValues(typeof(AnimalModel.Region)))
		{
			animalModel.RemoveRegionModel(region, true);
		}
	}

	/// <summary>
	/// Attaches the model at the local origin on this object's layer and routes its animation
	/// events to OnAnimationEvent. It adds the camera-visibility listener to the body, syncs
	/// permanent effects outside battle, and restores a sitting or sleeping pose unless a talk is
	/// running.
	/// </summary>
	protected virtual void setModel(GameObject model)
	{
		if (model != null) {
			model.transform.parent	= transform;
			model.transform.localPosition	= Vector3.zero;
			model.transform.localEulerAngles= Vector3.zero;
			UnityUtility.SetLayer(model, gameObject.layer);

			//***** アニメーション終了通知イベント設定 *****
			animatorListener = model.GetComponent<AnimatorListener>();
			if (animatorListener == null) {
				animatorListener = model.AddComponent<AnimatorListener>();
			}
			animatorListener.Target = this;

			//***** カメラ可視チェック追加 *****
			addVisibleInCameraListener(animalModel.FindBodyModel());

			if (data != null) {
				if (!IsBattle) {
					UpdatePermanencyEffect();
				}

				if (!WorldData.IsTalk) {
					if (data.IsSitting) {
						SitDown();
					}
					else if (data.IsSleeping) {
						Sleep();
					}
				}
			}
		}
	}

	protected void addVisibleInCameraListener(GameObject body)
	{
		if (body != null) {
			visibleInCameraListener = body.GetComponent<VisibleInCameraListener>();
			if(visibleInCameraListener == null) {
				visibleInCameraListener = body.AddComponent<VisibleInCameraListener>();
			}
		}
	}

	public void ReloadModel()
	{
		if (IsLoadedModel) {
			createModel();
		}
		else {
			reloadDelay = true;
		}
	}

	//***** 操作 **********

	public bool IsPlayerMoveOK => (IsLoadedModel && Data.IsManual && !WorldData.IsPauseWorld && !WorldData.IsSkipping && !Data.IsWorkingMotion);

	/// <summary>
	/// Ignored before initialization. A sitting or sleeping animal only gets up, and the move is
	/// dropped. Only the player with an enabled agent receives a destination.
	/// </summary>
	public void PlayerMove(Vector3 position)
	{
		if (!isInitialized) {
			return;
		}

		if (data.IsSitting) {
			StandUp(position);
			return;
		}
		else if (data.IsSleeping) {
			GetUp(position);
			return;
		}

		if (IsPlayer) {
			if (agent != null && agent.enabled) {
				SetDestination(position);
			}
		}
	}

	public	void	PlayerMoveEnd()
	{
		CancelDestination();
	}

	//***** モデルに通知されるアニメーションイベントのコールバック **********

	public void OnAnimationEvent(AnimatorListener.EventType eventType, string param, int no = 0)
	{
		// Attack and effect events go to the battle member and are dropped outside battle;
		// EndAction ends the data's working motion, and PlaySE plays the named sound.
		switch(eventType) {
			case AnimatorListener.EventType.HitAttack:
				if (battleMember != null) {
					battleMember.HitAttackEvent();
				}
				break;

			case AnimatorListener.EventType.SelfEffect:
				if (battleMember != null) {
					battleMember.SelfComboEffect(param, no);
				}
				break;

			case AnimatorListener.EventType.TargetEffect:
				if (battleMember != null) {
					battleMember.TargetsComboEffect(param, no);
				}
				break;

			case AnimatorListener.EventType.EndAttack:
				if (battleMember != null) {
					battleMember.EndAttackEvent();
				}
				break;

			case AnimatorListener.EventType.ReplayAttack:
				if (battleMember != null) {
					battleMember.ReplayAttackEvent();
				}
				break;

			case AnimatorListener.EventType.EndAction:
				data.EndWorkingMotion();
				break;

			case AnimatorListener.EventType.PlaySE:
				playSE(param);
				break;
		}
	}

	public bool IsPlayingAnimation(string animationName)
	{
		return UnityUtility.IsPlayingAnimation(animator, animationName);
	}

	public virtual	int	GetAnimationLayer()
	{
		return 0;
	}

	public	void	StandAnimation()
	{
		AnimatorPlay("stand");
	}

	protected virtual void setWalking(bool enabled)
	{
		AnimatorSetBool("walking", enabled);
	}

	/// <summary>
	/// The base does nothing; running animation is left to subclasses.
	/// </summary>
	protected virtual void setRunning(bool enabled)
	{
	}

	public	virtual	void	SetSwimming(bool enabled)
	{
		AnimatorSetBool("swimming", enabled);
	}

	//***** バトルアニメーション ****************

	public void BattleStandAnimation()
	{
		AnimatorPlay("attack_stand");
	}

	/// <summary>
	/// All region models are removed before attaching. Event match groups use the weapon's event
	/// model names, and empty names are skipped per hand.
	/// </summary>
	public virtual	void	BattleStartAnimation(MatchData.Group matchGroup)
	{
		BattleStandAnimation();
		RemoveWeaponModel();
		WeaponData weapon	= Data.Weapon;
		if (weapon.IsExist) {
			bool isEvent = MatchData.IsEvent(matchGroup);
			string right = isEvent ? weapon.EventRightModelName : weapon.RightModelName;
			if (!string.IsNullOrEmpty(right)) {
				AddWeaponModel(AnimalModel.Region.RightHand, right);
			}
			string left = isEvent ? weapon.EventLeftModelName : weapon.LeftModelName;
			if (!string.IsNullOrEmpty(left)) {
				AddWeaponModel(AnimalModel.Region.LeftHand, left);
			}
		}
	}

	public void RemoveWeapon()
	{
		RemoveWeaponModel();
	}

	public virtual	void	BattleEndAnimation()
	{
		// The base only clears the guard flag.
		AnimatorSetBool("guard", false);
	}

	public virtual void DieAnimation(bool isTransition, bool IsMatch)
	{
		if (animator != null) {
			AnimatorSetTrigger("die");
			RemoveWeaponModel();
		}
	}

	public virtual	void	RevivalAnimation()
	{
	}

	public void TrapDamageAnimation()
	{
		AnimatorPlay("trap_damage");
	}

	public	void	DungeonWalkAnimation(bool enabled)
	{
		AnimatorSetBool("dungeon_Walk", enabled);
	}

	/// <summary>
	/// The value is inverted: percent 0.25 sets "wounded" to 0.75.
	/// </summary>
	public	void	SetWoundedAnimation(float percent)
	{
		AnimatorSetFloat("wounded", 1.0f - percent);
	}

	public void HappyAnimation()
	{
		AnimatorPlay("happy");
	}

	public void SadAnimation()
	{
		AnimatorPlay("sad");
	}

	public void SurprisedAnimation()
	{
		AnimatorPlay("surprised");
	}

	public	void	VictoryAnimation()
	{
		AnimatorPlay("victory_pose");
	}

	public void BossVictoryAnimation()
	{
		AnimatorPlay("boss_victory_pose");
	}

	//***** エフェクト ********************

	protected void addEffect(Transform target, string name)
	{
		// Only after the model has loaded. A name already present among the target's descendants
		// is not added again, and the effect uses the target's layer.
		if (IsLoadedModel && target != null && !String.IsNullOrEmpty(name)) {
			if (!IsExistEffect(target, name)) {
				int			layer	= target.gameObject.layer;
				Effect.Create(name, layer, target);
			}
		}
	}

	protected void removeEffect(Transform target, string name)
	{
		// Destroys every Effect under the target whose object name equals name. Iterating
		// backwards keeps indices valid.
		if (IsLoadedModel && target != null && name != null) {
			Effect[] effects = target.GetComponentsInChildren<Effect>();
			if (effects != null) {
				for (int i = effects.Length - 1; i >= 0; i--) {
					Effect effect	= effects[i];
					if (effect != null && effect.name.Equals(name)) {
						Destroy(effect.gameObject);
					}
				}
			}
		}
	}

	public void AddEffectToOverhead(string name)
	{
		addEffect(OverheadTarget, name);
	}

	public void AddEffectToTop(string name)
	{
		addEffect(TopTarget, name);
	}

	public bool IsExistEffect(Transform target, string name)
	{
		// Matches any descendant name, including the target's own, since GetComponentsInChildren
		// includes the object itself.
		if (target != null) {
			Transform[] child = target.GetComponentsInChildren<Transform>();
			if (child != null) {
				string sname = name;
				foreach (Transform tr in child) {
					if (tr != null && tr.name == sname) {
						return true;
					}
				}
			}
		}
		return false;
	}

	private string getPermanencyEffectName(PermanencyEffects effect)
	{
		switch (effect) {
			case PermanencyEffects.Happy:
				return "ef_rapture";

			case PermanencyEffects.UnHappy:
				return "ef_nadir";

			case PermanencyEffects.ChildBirth:
				return "angel_1";

			case PermanencyEffects.Critical:
				return "angel_2";

			case PermanencyEffects.SmellGood:
				return "ef_smell_1";

			case PermanencyEffects.SmellBad:
				return "ef_smell_2";

			case PermanencyEffects.SmellHell:
				return "ef_smell_3";
		}
		return null;
	}

	private Transform getPermanencyEffectTarget(PermanencyEffects effect)
	{
		switch (effect) {
			case PermanencyEffects.Happy:
			case PermanencyEffects.UnHappy:
			case PermanencyEffects.ChildBirth:
			case PermanencyEffects.Critical:
				return TopTarget;

			case PermanencyEffects.SmellGood:
			case PermanencyEffects.SmellBad:
			case PermanencyEffects.SmellHell:
				return CenterTarget;
		}

		return null;
	}

	/// <summary>
	/// Happy and unhappy effects are synced for every animal. The birth, critical and smell effects
	/// are synced only for humans and left untouched otherwise. Only one smell effect can be
	/// present, since MySmell holds a single value.
	/// </summary>
	public void UpdatePermanencyEffect()
	{
		string		name;
		Transform	target;

		name		= getPermanencyEffectName(PermanencyEffects.Happy);
		target		= getPermanencyEffectTarget(PermanencyEffects.Happy);
		if (data.IsHappy) {
			addEffect(target, name);
		}
		else {
			removeEffect(target, name);
		}

		name		= getPermanencyEffectName(PermanencyEffects.UnHappy);
		target		= getPermanencyEffectTarget(PermanencyEffects.UnHappy);
		if (data.IsUnHappy) {
			addEffect(target, name);
		}
		else {
			removeEffect(target, name);
		}

		HumanData	hdata	= GetHuman;
		if (hdata != null) {
			name		= getPermanencyEffectName(PermanencyEffects.ChildBirth);
			target		= getPermanencyEffectTarget(PermanencyEffects.ChildBirth);
			if (hdata.IsHaveBaby) {
				addEffect(target, name);
			}
			else {
				removeEffect(target, name);
			}

			name		= getPermanencyEffectName(PermanencyEffects.Critical);
			target		= getPermanencyEffectTarget(PermanencyEffects.Critical);
			if (hdata.IsCriticalCondition) {
				addEffect(target, name);
			}
			else {
				removeEffect(target, name);
			}

			name		= getPermanencyEffectName(PermanencyEffects.SmellGood);
			target		= getPermanencyEffectTarget(PermanencyEffects.SmellGood);
			if (hdata.MySmell == HumanData.Smell.Good) {
				addEffect(target, name);
			}
			else {
				removeEffect(target, name);
			}

			name		= getPermanencyEffectName(PermanencyEffects.SmellBad);
			target		= getPermanencyEffectTarget(PermanencyEffects.SmellBad);
			if (hdata.MySmell == HumanData.Smell.Bad) {
				addEffect(target, name);
			}
			else {
				removeEffect(target, name);
			}

			name		= getPermanencyEffectName(PermanencyEffects.SmellHell);
			target		= getPermanencyEffectTarget(PermanencyEffects.SmellHell);
			if (hdata.MySmell == HumanData.Smell.Hell) {
				addEffect(target, name);
			}
			else {
				removeEffect(target, name);
			}
		}
	}

	public void RemovePermanencyEffectAll()
	{
		// Iterates every enum value, so a new effect needs a name and target mapping to be removed
		// here.
		foreach (PermanencyEffects effect in Enum.GetValues(typeof(PermanencyEffects))) {
			removeEffect(getPermanencyEffectTarget(effect), getPermanencyEffectName(effect));
		}
	}

	//***** ゾーン ********************

	public int GetZoneCount()
	{
		// Raw length without pruning destroyed zones.
		if (stayZones != null) {
			return stayZones.Length;
		}
		return 0;
	}

	public bool IsStayZone()
	{
		// Prunes destroyed zones first, so the answer ignores them.
		refleshStayZones();
		return (stayZones != null && stayZones.Length > 0);
	}

	public	bool	IsStayZone(Zone chkZone)
	{
		if (stayZones != null) {
			for (int i = 0; i < stayZones.Length; i++) {
				Zone	zone	= stayZones[i];
				if (zone != null && chkZone == zone) {
					return true;
				}
			}
		}
		return false;
	}

	public bool IsStayZoneTag(WorldData.Tag tag)
	{
		if (stayZones != null) {
			for (int i = 0; i < stayZones.Length; i++) {
				Zone	zone	= stayZones[i];
				if (zone != null && zone.Tag == tag) {
					return true;
				}
			}
		}
		return false;
	}

	public bool IsStayFarmTableZone()
	{
		if (stayZones != null) {
			for (int i = 0; i < stayZones.Length; i++) {
				Zone	zone	= stayZones[i];
				if (zone != null && WorldData.IsFarmTableTag(zone.Tag)) {
					return true;
				}
			}
		}
		return false;
	}

	public bool IsStayEntranceZone()
	{
		if (stayZones != null) {
			for (int i = 0; i < stayZones.Length; i++) {
				Zone	zone	= stayZones[i];
				if (zone != null && WorldData.IsEntranceTag(zone.Tag)) {
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Returns the action zone when it carries one of the five interior tags, else the first stayed
	/// zone with any interior tag.
	/// </summary>
	public	Zone	GetStayInteriorZone()
	{
		if (currentActionZone != null) {
			switch (currentActionZone.Tag) {
				case WorldData.Tag.InteriorWall:
				case WorldData.Tag.InteriorPlant:
				case WorldData.Tag.InteriorWindow:
				case WorldData.Tag.InteriorMantlepiece:
				case WorldData.Tag.InteriorTabletop:
					return currentActionZone;
			}
		}

		if (stayZones != null) {
			for (int i = 0; i < stayZones.Length; i++) {
				Zone zone = stayZones[i];
				if (zone != null && WorldData.IsInteriorTag(zone.Tag)) {
					return zone;
				}
			}
		}

		return null;
	}

	public Zone GetStayZone(WorldData.Tag tag)
	{
		if (stayZones != null) {
			for (int i = 0; i < stayZones.Length; i++) {
				Zone	zone	= stayZones[i];
				if (zone != null && zone.Tag == tag) {
					return zone;
				}
			}
		}
		return null;
	}

	public Zone GetStayZone(int ofs)
	{
		// Prunes destroyed zones before indexing, so offsets refer to live zones; out-of-range
		// offsets return null.
		refleshStayZones();
		if (stayZones != null && ofs >= 0 && ofs < stayZones.Length) {
			return stayZones[ofs];
		}
		return null;
	}

	public Zone GetStayCharacterZone(WorldData.Tag tag)
	{
		if (stayZones != null) {
			for (int i = 0; i < stayZones.Length; i++) {
				Zone	zone	= stayZones[i];
				if (zone != null && zone.Tag == tag && zone.StayCharacter == this) {
					return zone;
				}
			}
		}
		return null;
	}

	private	void	refleshStayZones()
	{
		// Calling SetStayZone(null) rebuilds the array without destroyed entries.
		if (stayZones != null) {
			for (int i = 0; i < stayZones.Length; i++) {
				if (stayZones[i] == null) {
					SetStayZone(null);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Rebuilds the array from the live entries plus the new zone; an empty result becomes null.
	/// Example: [A, destroyed, B] plus C gives [A, B, C]. A null zone is never found, so passing
	/// null always rebuilds.
	/// </summary>
	public void SetStayZone(Zone zone)
	{
		if (!IsStayZone(zone)) {
			List<Zone>	newzones	= null;

			Zone[]	nowzones	= stayZones;
			if (nowzones != null) {
				for (int i = 0; i < nowzones.Length; i++) {
					if (nowzones[i] != null) {
						if (newzones == null) {
							newzones = new List<Zone>();
						}
						newzones.Add(nowzones[i]);
					}
				}
			}

			if (zone != null) {
				if (newzones == null) {
					newzones = new List<Zone>();
				}
				newzones.Add(zone);
			}

			if (newzones != null && newzones.Count > 0) {
				stayZones = newzones.ToArray();
			}
			else {
				stayZones = null;
			}
		}
	}

	public void RemoveStayZone(Zone zone)
	{
		// The array becomes null when the last zone is removed, matching SetStayZone's empty case.
		if (IsStayZone(zone)) {
			List<Zone>	newzones	= new List<Zone>(stayZones);
			newzones.Remove(zone);

			if (newzones.Count > 0) {
				stayZones = newzones.ToArray();
			}
			else {
				stayZones = null;
			}
		}
	}

	//***** 行動 *****

	public bool TestEnableExitZone()
	{
		// A dating human already in its goal area cannot exit. The player is blocked while
		// skipping or paused, and a steward is blocked in its home area. Every other case allows
		// the exit, including a player that is not under manual control.
		if (Data != null) {
			HumanData		hdata	= GetHuman;
			if (hdata != null && hdata.IsDate) {
				AreaName	goal	= hdata.GoalArea;
				if (AreaNameExt.IsEnable(goal)) {
					if (AreaNameExt.IsEqual(hdata.NowArea, goal)) {
						return false;
					}
				}
			}

			if (IsPlayer) {
				if (WorldData.IsSkipping || WorldData.IsPauseWorld) {
					return false;
				}

				if (this.Data.IsManual) {
					return true;
				}
			}
			else if (Data.IsSteward) {
				StewardData	steward	= data.GetSteward;
				if (AreaNameExt.IsEqual(steward.NowArea, steward.HomeArea)) {
					return false;
				}
				return true;
			}
		}
		return true;
	}

	/// <summary>
	/// True when the hit object is the animal's remembered goal, or a table while that goal is a
	/// chair. False when no goal is stored.
	/// </summary>
	private bool isGoalObject(GameObject hit)
	{
		AnimalData.RemainTimer	goal	= data.RemainGoal;
		if (goal.IsExist) {
			AnimalData.RemainTimer	remain	= data.RemainGoal;
			if (remain.goal == hit) {
				return true;
			}
			else if (WorldData.EqualsTag(hit.tag, WorldData.Tag.Table)) {
				if (WorldData.EqualsTag(data.RemainGoal.goal.tag, WorldData.Tag.Chair)) {
					return true;
				}
			}
		}
		return false;
	}
}
