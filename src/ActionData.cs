/*
 * Holds one creature's current action (an ActionCode, a result state, a target area and an
 * optional talk partner id) and runs it tick by tick. A constructor stores the action and, for the
 * general overload, runs its initAction method, which mostly picks the target area. UpdateNPC, or
 * HideMoverArea for mobs that are not active, then moves the creature area by area toward that
 * target. Once it is there, callMove runs the matching moveAction method: active creatures usually
 * walk to a tagged scene object, while inactive ones get the outcome applied at once. After a step
 * ends, UpdateNPC pauses on the game clock before a new action is chosen, and only result, action,
 * target area and talk id are saved.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

[System.Serializable]
public class ActionData {
	/// <summary>
	/// ResultCode of the current step, kept as a byte for the save stream; it is read through
	/// Result and changed only through setResult.
	/// </summary>
	private byte result;
	/// <summary>
	/// Not saved. The Action setter keeps it at the newest non-None code, so it still names the
	/// last real action after Action drops to None; ClrOldAction resets it.
	/// </summary>
	[System.NonSerialized]
	private ActionCode oldActionCode;
	/// <summary>
	/// ActionCode stored as a byte, so enum values must stay below 256 and keep their numbers,
	/// since saves hold the raw value.
	/// </summary>
	private byte action;
	/// <summary>
	/// AreaName stored as a ushort for the save stream; during a talk the TargetArea getter
	/// overwrites it with the partner's current area.
	/// </summary>
	private ushort targetArea;
	/// <summary>
	/// AnimalId of the talk partner, 0 meaning none. It is saved for every action, but TalkWho
	/// reports it only while Action is Talk.
	/// </summary>
	private uint talkWho;
	/// <summary>
	/// Filled lazily by TalkTarget from talkWho; cleared whenever TalkWho is assigned, so the next
	/// read looks the animal up again.
	/// </summary>
	[System.NonSerialized]
	private AnimalData talkTargetCache;
	/// <summary>
	/// Counts the calls on which HideMoverArea has held this mover back while the player stands in
	/// the area it just left; reset to 0 once the mover goes on.
	/// </summary>
	[System.NonSerialized]
	private int pcWaitCount;
	/// <summary>
	/// Game-clock time until which a paused action waits. At its DateTime default IsPauseTimer is
	/// false, so a new or loaded action is not held by it.
	/// </summary>
	[System.NonSerialized]
	private System.DateTime pauseTimer;
	/// <summary>
	/// Shared across all instances: the battle that contains the player. testVsPlayer fills it on
	/// demand and clears it whenever the player is not in battle.
	/// </summary>
	[System.NonSerialized]
	private static BattleData pcBattle = null;
	/// <summary>
	/// Feed drop positions, read once from the FeedPos resource by loadHideFeedPos and shared by
	/// all instances.
	/// </summary>
	[System.NonSerialized]
	private static List<Vector3> listFeedPos = null;
	/// <summary>
	/// Maps a gunner candidate's index (0 to 3) in scanGunnerVote to the policy that votes for that
	/// seat; its length also caps how many candidates are taken.
	/// </summary>
	[System.NonSerialized]
	private static ParliamentaryData.Policy[] tblGunner = new ParliamentaryData.Policy[] {
		ParliamentaryData.Policy.Gunner1,
		ParliamentaryData.Policy.Gunner2,
		ParliamentaryData.Policy.Gunner3,
		ParliamentaryData.Policy.Gunner4
	};
	/// <summary>
	/// The eight farm areas, indexed 0 to 7 by GetAreaFarm18 and setFarmTableArea.
	/// </summary>
	[System.NonSerialized]
	private static List<AreaName> farmslist = new List<AreaName> {
		AreaName.area_farm1,
		AreaName.area_farm2,
		AreaName.area_farm3,
		AreaName.area_farm4,
		AreaName.area_farm5,
		AreaName.area_farm6,
		AreaName.area_farm7,
		AreaName.area_farm8
	};
	/// <summary>
	/// Bazaar sale positions, loaded once from the BazaarPos resource by loadHideBazaarPos.
	/// </summary>
	[System.NonSerialized]
	private static List<Vector3> listBazaarPos = null;

	/// <summary>
	/// Starts a new action for mob. Talk is turned into None here because this overload has no
	/// partner; talks are built with ActionData(AnimalData). def is stored before initAction runs,
	/// so the methods built on pickupTargetArea keep it when it is one of their valid areas, while
	/// others overwrite it. initAction may itself change Action, as initActionFreeRandom does for
	/// work rivals.
	/// </summary>
	public ActionData(ActionCode act, AnimalData mob, AreaName def = AreaName.unknown) {
		setResult(ResultCode.None);
		if (act == ActionCode.Talk) {
			act = ActionCode.None;
		}
		Action = act;
		setTargetArea(def);
		talkWho = 0u;
		talkTargetCache = null;
		pcWaitCount = 0;
		initAction(mob);
		// A mob left stopped by an earlier pause would otherwise stay still under the new action.
		if (mob.IsStoppedWalk) {
			mob.ResumeWalk();
		}
		// Restarts the timer on the remembered goal object so the new action does not inherit the
		// old elapsed time.
		mob.RemainGoal = mob.RemainGoal.ResetTimer();
		AreaName target = (AreaName)targetArea;
		// When the mob already stands in its valid target area, the result becomes Moving instead
		// of staying None.
		if (AreaNameExt.IsEnable(target) && AreaNameExt.IsEqual(mob.NowArea, target)) {
			setResult(ResultCode.Moving);
		}
	}

	/// <summary>
	/// Talk constructor: mob here is the partner to approach, not the creature acting. The partner
	/// must be able to speak; otherwise an empty None action with an unknown target is built. No
	/// initAction runs and the actor's walk state is untouched.
	/// </summary>
	public ActionData(AnimalData mob) {
		if (mob != null && mob.IsPossibleSpeak) {
			setTargetArea(mob.NowArea);
			setResult(ResultCode.None);
			Action = ActionCode.Talk;
			talkWho = mob.AnimalId;
			talkTargetCache = mob;
			pcWaitCount = 0;
			return;
		}
		setResult(ResultCode.None);
		Action = ActionCode.None;
		setTargetArea(AreaName.unknown);
		talkWho = 0u;
		pcWaitCount = 0;
		talkTargetCache = null;
	}

	/// <summary>
	/// FreeRandom toward a known goal; initAction is skipped, so no random area draw replaces goal.
	/// </summary>
	public ActionData(AreaName goal) {
		setResult(ResultCode.None);
		Action = ActionCode.FreeRandom;
		talkWho = 0u;
		talkTargetCache = null;
		setTargetArea(goal);
		pcWaitCount = 0;
	}

	/// <summary>
	/// Sets act and goal directly without initAction, so neither the action's own target choice nor
	/// the walk resume of the general constructor happens.
	/// </summary>
	public ActionData(ActionCode act, AreaName goal) {
		setResult(ResultCode.None);
		Action = act;
		setTargetArea(goal);
		talkWho = 0u;
		talkTargetCache = null;
		pcWaitCount = 0;
	}

	/// <summary>
	/// Load path. The reads must match the order and sizes in SaveToStream exactly, or every later
	/// value in the save stream shifts. The talk cache, the PC wait counter and the pause timer
	/// keep their defaults.
	/// </summary>
	protected ActionData() {
		result = SaveManager.ReadByte(false);
		action = SaveManager.ReadByte(false);
		targetArea = SaveManager.ReadUShort();
		talkWho = SaveManager.ReadUInt();
	}

	public ResultCode Result {
		get { return (ResultCode)result; }
	}

	private void setResult(ResultCode code) {
		result = (byte)code;
	}

	/// <summary>
	/// Runs the per-action set-up, which mostly picks the target area. Codes without a case here,
	/// StandUp and GetUp, get no set-up and keep whatever target was already stored.
	/// </summary>
	private void initAction(AnimalData mob) {
		switch (Action) {
		case ActionCode.None: initActionNone(mob); break;
		case ActionCode.Clear: initActionClear(mob); break;
		case ActionCode.PickupItem: initActionPickupItem(mob); break;
		case ActionCode.Fishing: initActionFishing(mob); break;
		case ActionCode.Talk: initActionTalk(mob); break;
		case ActionCode.DateChase: initActionDateChase(mob); break;
		case ActionCode.DateLead: initActionDateLead(mob); break;
		case ActionCode.FreeRandom: initActionFreeRandom(mob); break;
		case ActionCode.PickFree: initActionPickFree(mob); break;
		case ActionCode.Shearing: initActionShearing(mob); break;
		case ActionCode.Mine: initActionMine(mob); break;
		case ActionCode.Herb: initActionHerb(mob); break;
		case ActionCode.Wheat: initActionWheat(mob); break;
		case ActionCode.Vegetable: initActionVegetable(mob); break;
		case ActionCode.Garden: initActionGarden(mob); break;
		case ActionCode.Shed: initActionShed(mob); break;
		case ActionCode.Fodder: initActionFodder(mob); break;
		case ActionCode.MakeCheese: initActionMakeCheese(mob); break;
		case ActionCode.MatureCheese: initActionMatureCheese(mob); break;
		case ActionCode.Loom: initActionLoom(mob); break;
		case ActionCode.StockBold: initActionStockBold(mob); break;
		case ActionCode.MakeCraft: initActionMakeCraft(mob); break;
		case ActionCode.StockCraft: initActionStockCraft(mob); break;
		case ActionCode.MakeMedicine: initActionMakeMedicine(mob); break;
		case ActionCode.StockMedicine: initActionStockMedicine(mob); break;
		case ActionCode.MakePerfume: initActionMakePerfume(mob); break;
		case ActionCode.ExtractPerfume: initActionExtractPerfume(mob); break;
		case ActionCode.Flower: initActionFlower(mob); break;
		case ActionCode.Tropical: initActionTropical(mob); break;
		case ActionCode.Fruit: initActionFruit(mob); break;
		case ActionCode.Kitchen: initActionKitchen(mob); break;
		case ActionCode.Pub: initActionPub(mob); break;
		case ActionCode.ShopWeapon: initActionShopWeapon(mob); break;
		case ActionCode.ShopOther: initActionShopOther(mob); break;
		case ActionCode.ShopFood: initActionShopFood(mob); break;
		case ActionCode.ShopGift: initActionShopGift(mob); break;
		case ActionCode.ShopImport: initActionShopImport(mob); break;
		case ActionCode.ReceiptK: initActionReceiptK(mob); break;
		case ActionCode.ReceiptG: initActionReceiptG(mob); break;
		case ActionCode.LeaderBox: initActionLeaderBox(mob); break;
		case ActionCode.GunnerBox: initActionGunnerBox(mob); break;
		case ActionCode.Granary: initActionGranary(mob); break;
		case ActionCode.Brushing: initActionBrushing(mob); break;
		case ActionCode.Milking: initActionMilking(mob); break;
		case ActionCode.Atrium: initActionAtrium(mob); break;
		case ActionCode.SitDown: initActionSitDown(mob); break;
		case ActionCode.Sleep: initActionSleep(mob); break;
		case ActionCode.ItemGet: initActionItemGet(mob); break;
		case ActionCode.NormalDelivery: initActionNormalDelivery(mob); break;
		case ActionCode.CleanPoo: initActionCleanPoo(mob); break;
		case ActionCode.Basket: initActionBasket(mob); break;
		case ActionCode.StockApple: initActionStockApple(mob); break;
		case ActionCode.FarmTable: initActionFarmTable(mob); break;
		case ActionCode.PutFoodHome: initActionPutFoodHome(mob); break;
		case ActionCode.PutFoodTavern: initActionPutFoodTavern(mob); break;
		case ActionCode.EatFoodTable: initActionEatFoodTable(mob); break;
		case ActionCode.Bathing: initActionBathing(mob); break;
		case ActionCode.BuyFoodBazaar: initActionBuyFoodBazaar(mob); break;
		case ActionCode.BuyItemBazaar: initActionBuyItemBazaar(mob); break;
		case ActionCode.EatLunch: initActionEatLunch(mob); break;
		case ActionCode.HugBaby: initActionHugBaby(mob); break;
		case ActionCode.StarFlower: initActionStarFlower(mob); break;
		case ActionCode.SaleBazaar: initActionSaleBazaar(mob); break;
		case ActionCode.GambleGibble: initActionGambleGibble(mob); break;
		case ActionCode.PutItem: initActionPutItem(mob); break;
		case ActionCode.Smith: initActionSmith(mob); break;
		case ActionCode.Interior: initActionInterior(mob); break;
		}
	}

	/// <summary>
	/// Runs the per-action step once the mob is in its target area. true keeps the action going;
	/// false reaches callMove, which marks it Finish. StandUp and GetUp fall to the default and
	/// finish on their first step.
	/// </summary>
	private bool moveAction(AnimalData mob) {
		switch (Action) {
		case ActionCode.None: return moveActionNone(mob);
		case ActionCode.Clear: return moveActionClear(mob);
		case ActionCode.PickupItem: return moveActionPickupItem(mob);
		case ActionCode.Fishing: return moveActionFishing(mob);
		case ActionCode.Talk: return moveActionTalk(mob);
		case ActionCode.DateChase: return moveActionDateChase(mob);
		case ActionCode.DateLead: return moveActionDateLead(mob);
		case ActionCode.FreeRandom: return moveActionFreeRandom(mob);
		case ActionCode.PickFree: return moveActionPickFree(mob);
		case ActionCode.Shearing: return moveActionShearing(mob);
		case ActionCode.Mine: return moveActionMine(mob);
		case ActionCode.Herb: return moveActionHerb(mob);
		case ActionCode.Wheat: return moveActionWheat(mob);
		case ActionCode.Vegetable: return moveActionVegetable(mob);
		case ActionCode.Garden: return moveActionGarden(mob);
		case ActionCode.Shed: return moveActionShed(mob);
		case ActionCode.Fodder: return moveActionFodder(mob);
		case ActionCode.MakeCheese: return moveActionMakeCheese(mob);
		case ActionCode.MatureCheese: return moveActionMatureCheese(mob);
		case ActionCode.Loom: return moveActionLoom(mob);
		case ActionCode.StockBold: return moveActionStockBold(mob);
		case ActionCode.MakeCraft: return moveActionMakeCraft(mob);
		case ActionCode.StockCraft: return moveActionStockCraft(mob);
		case ActionCode.MakeMedicine: return moveActionMakeMedicine(mob);
		case ActionCode.StockMedicine: return moveActionStockMedicine(mob);
		case ActionCode.MakePerfume: return moveActionMakePerfume(mob);
		case ActionCode.ExtractPerfume: return moveActionExtractPerfume(mob);
		case ActionCode.Flower: return moveActionFlower(mob);
		case ActionCode.Tropical: return moveActionTropical(mob);
		case ActionCode.Fruit: return moveActionFruit(mob);
		case ActionCode.Kitchen: return moveActionKitchen(mob);
		case ActionCode.Pub: return moveActionPub(mob);
		case ActionCode.ShopWeapon: return moveActionShopWeapon(mob);
		case ActionCode.ShopOther: return moveActionShopOther(mob);
		case ActionCode.ShopFood: return moveActionShopFood(mob);
		case ActionCode.ShopGift: return moveActionShopGift(mob);
		case ActionCode.ShopImport: return moveActionShopImport(mob);
		case ActionCode.ReceiptK: return moveActionReceiptK(mob);
		case ActionCode.ReceiptG: return moveActionReceiptG(mob);
		case ActionCode.LeaderBox: return moveActionLeaderBox(mob);
		case ActionCode.GunnerBox: return moveActionGunnerBox(mob);
		case ActionCode.Granary: return moveActionGranary(mob);
		case ActionCode.Brushing: return moveActionBrushing(mob);
		case ActionCode.Milking: return moveActionMilking(mob);
		case ActionCode.Atrium: return moveActionAtrium(mob);
		case ActionCode.SitDown: return moveActionSitDown(mob);
		case ActionCode.Sleep: return moveActionSleep(mob);
		case ActionCode.ItemGet: return moveActionItemGet(mob);
		case ActionCode.NormalDelivery: return moveActionNormalDelivery(mob);
		case ActionCode.CleanPoo: return moveActionCleanPoo(mob);
		case ActionCode.Basket: return moveActionBasket(mob);
		case ActionCode.StockApple: return moveActionStockApple(mob);
		case ActionCode.FarmTable: return moveActionFarmTable(mob);
		case ActionCode.PutFoodHome: return moveActionPutFoodHome(mob);
		case ActionCode.PutFoodTavern: return moveActionPutFoodTavern(mob);
		case ActionCode.EatFoodTable: return moveActionEatFoodTable(mob);
		case ActionCode.Bathing: return moveActionBathing(mob);
		case ActionCode.BuyFoodBazaar: return moveActionBuyFoodBazaar(mob);
		case ActionCode.BuyItemBazaar: return moveActionBuyItemBazaar(mob);
		case ActionCode.EatLunch: return moveActionEatLunch(mob);
		case ActionCode.HugBaby: return moveActionHugBaby(mob);
		case ActionCode.StarFlower: return moveActionStarFlower(mob);
		case ActionCode.SaleBazaar: return moveActionSaleBazaar(mob);
		case ActionCode.GambleGibble: return moveActionGambleGibble(mob);
		case ActionCode.PutItem: return moveActionPutItem(mob);
		case ActionCode.Smith: return moveActionSmith(mob);
		case ActionCode.Interior: return moveActionInterior(mob);
		default: return false;
		}
	}

	/// <summary>
	/// Chooses a target in a fixed order: keep the current target if it is listed, else take the
	/// mob's own area if listed, else draw one with AreaData.LotteryRandomArea. Example: areas {A,
	/// B}, target C and the mob in B give B with no draw. Returns false, leaving the target
	/// unchanged, when mob is null or the draw gives a disabled area.
	/// </summary>
	private bool pickupTargetArea(AreaName[] areas, AnimalData mob) {
		if (mob != null) {
			AreaName current = TargetArea;
			if (AreaData.IsContainsArea(areas, current)) {
				return true;
			}
			if (AreaData.IsContainsArea(areas, mob.NowArea)) {
				setTargetArea(mob.NowArea);
				return true;
			}
			AreaName lottery = AreaData.LotteryRandomArea(areas);
			if (AreaNameExt.IsEnable(lottery)) {
				setTargetArea(lottery);
				return true;
			}
		}
		return false;
	}

	public ActionCode OldActionCode {
		get { return oldActionCode; }
	}

	public void ClrOldAction() {
		oldActionCode = ActionCode.None;
	}

	public ActionCode Action {
		get { return (ActionCode)action; }
		// oldActionCode first takes the previous code, then the new one unless the new one is
		// None. Fishing then None leaves Fishing; None then None leaves None; None then Pub leaves
		// Pub.
		set {
			oldActionCode = Action;
			action = (byte)value;
			if (value != ActionCode.None) {
				oldActionCode = value;
			}
		}
	}

	/// <summary>
	/// A paused action also counts as finished; UpdateNPC tests for Pause before its finished
	/// branch so the two are handled apart there.
	/// </summary>
	public bool IsFinished {
		get { return Result == ResultCode.Finish || Result == ResultCode.Pause; }
	}

	public bool IsUnknown {
		get { return Action == ActionCode.None; }
	}

	public bool IsWorkingMotion {
		get { return Result == ResultCode.Motion; }
	}

	private void setTargetArea(AreaName area) {
		targetArea = (ushort)area;
	}

	/// <summary>
	/// Reading this has a side effect: during a talk it copies the living partner's current area
	/// into targetArea, so the stored and saved target follows the partner. A dead or unresolved
	/// partner leaves the last stored area.
	/// </summary>
	public AreaName TargetArea {
		get {
			AnimalData target = TalkTarget;
			if (target != null) {
				setTargetArea(target.NowArea);
			}
			return (AreaName)targetArea;
		}
	}

	/// <summary>
	/// The getter hides a stored id unless Action is Talk. Setting a non-zero id switches Action to
	/// Talk; setting 0 ends a talk by switching to None but leaves other actions alone. Either way
	/// the cached partner is dropped.
	/// </summary>
	public uint TalkWho {
		get { return Action != ActionCode.Talk ? 0u : talkWho; }
		set {
			if (value != 0u) {
				Action = ActionCode.Talk;
			} else if (Action == ActionCode.Talk) {
				Action = ActionCode.None;
			}
			talkWho = value;
			talkTargetCache = null;
		}
	}

	/// <summary>
	/// Resolves talkWho through WorldData.FindAnimal once and then reuses the cache. A partner that
	/// is no longer living reads as null but stays cached, so later reads return null without a new
	/// lookup.
	/// </summary>
	public AnimalData TalkTarget {
		get {
			if (Action == ActionCode.Talk) {
				if (talkTargetCache == null && talkWho != 0u) {
					talkTargetCache = WorldData.FindAnimal(talkWho);
				}
				if (talkTargetCache != null && !talkTargetCache.IsLiving) {
					return null;
				}
				return talkTargetCache;
			}
			return null;
		}
	}

	/// <summary>
	/// The wait runs on the game clock from GameSystem, not real time: 30 sets the timer 30 game
	/// seconds after the current game time.
	/// </summary>
	public void SetPauseTimer(int second) {
		System.TimeSpan span = new System.TimeSpan(0, 0, second);
		pauseTimer = GameSystem.Instance.GetNowDateTime + span;
	}

	public bool IsPauseTimer {
		get { return GameSystem.Instance.GetNowDateTime < pauseTimer; }
	}

	public void SetFinish() {
		setResult(ResultCode.Finish);
	}

	public void SetWorkingMotion() {
		setResult(ResultCode.Motion);
	}

	/// <summary>
	/// Returns null when no AreaController exists, which every caller here treats as no objects.
	/// </summary>
	private static GameObject[] getFieldObjects(WorldData.Tag tag) {
		AreaController controller = AreaController.Instance;
		if (controller != null) {
			return controller.GetFieldObjects(tag);
		}
		return null;
	}

	/// <summary>
	/// Appends every field object carrying tag to list; returns true only when at least one was
	/// added.
	/// </summary>
	private static bool setPurposeObjectsWithTag(WorldData.Tag tag, List<GameObject> list) {
		if (list != null) {
			GameObject[] objects = getFieldObjects(tag);
			if (objects != null && objects.Length > 0) {
				list.AddRange(objects);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Builds the pool of places a mob may wander to. Baby humans get beds only. Other humans get
	/// chairs, maps, boards, the farm plate, tournament, league and register objects; humans and
	/// stewards add bookshelves; stewards add kitchen, counter and cabinet; all but babies add
	/// Purpose objects. If nothing matched, the area's entrance objects are used instead.
	/// </summary>
	private static List<GameObject> getPurposeObjects(AnimalData mob) {
		List<GameObject> list = new List<GameObject>();
		if (mob.IsHuman) {
			if (mob.GetHuman.IsBaby) {
				setPurposeObjectsWithTag(WorldData.Tag.Bed, list);
				return list;
			}
			setPurposeObjectsWithTag(WorldData.Tag.Chair, list);
			setPurposeObjectsWithTag(WorldData.Tag.Map, list);
			setPurposeObjectsWithTag(WorldData.Tag.Board1, list);
			setPurposeObjectsWithTag(WorldData.Tag.Board2, list);
			setPurposeObjectsWithTag(WorldData.Tag.Board3, list);
			setPurposeObjectsWithTag(WorldData.Tag.Board4, list);
			setPurposeObjectsWithTag(WorldData.Tag.Board5, list);
			setPurposeObjectsWithTag(WorldData.Tag.Board6, list);
			setPurposeObjectsWithTag(WorldData.Tag.Board7, list);
			setPurposeObjectsWithTag(WorldData.Tag.FarmPlate, list);
			setPurposeObjectsWithTag(WorldData.Tag.Tournament1, list);
			setPurposeObjectsWithTag(WorldData.Tag.Tournament2, list);
			setPurposeObjectsWithTag(WorldData.Tag.League, list);
			setPurposeObjectsWithTag(WorldData.Tag.Register, list);
		}
		if (mob.IsHuman || mob.IsSteward) {
			setPurposeObjectsWithTag(WorldData.Tag.BookShelf, list);
		}
		if (mob.IsSteward) {
			setPurposeObjectsWithTag(WorldData.Tag.TavernKitchen, list);
			setPurposeObjectsWithTag(WorldData.Tag.Counter, list);
			setPurposeObjectsWithTag(WorldData.Tag.Cabinet, list);
		}
		setPurposeObjectsWithTag(WorldData.Tag.Purpose, list);
		if (list.Count == 0) {
			GameObject[] entrances = WorldData.FindEntranceObjects();
			if (entrances != null && entrances.Length > 0) {
				list.AddRange(entrances);
			}
		}
		return list;
	}

	/// <summary>
	/// Picks one entry of that pool at random; null when the pool, entrances included, is empty.
	/// </summary>
	private static GameObject getPurposeObject(AnimalData mob) {
		List<GameObject> list = getPurposeObjects(mob);
		if (list != null && list.Count > 0) {
			return list[UnityUtility.RangeRandom(0, list.Count)];
		}
		return null;
	}

	/// <summary>
	/// Each axis is drawn from 0 to the bounds' size and shifted down by the extent, so a size of
	/// 10 on x gives an x between -5 and 5, measured from the world origin.
	/// </summary>
	private static Vector3 randomPoint(Bounds bnd) {
		return new Vector3(
			UnityEngine.Random.Range(0f, bnd.size.x) - bnd.extents.x,
			UnityEngine.Random.Range(0f, bnd.size.y) - bnd.extents.y,
			UnityEngine.Random.Range(0f, bnd.size.z) - bnd.extents.z);
	}

	/// <summary>
	/// Finds a walkable point for mob: first within 50 units of a random purpose object, then, if
	/// its agent is enabled, within 50 units of a random point spread by the area bounds. diffusion
	/// is passed through to Animal.RandomPoint. A null mob, a mob in an entrance area, or two
	/// failed searches give Vector3.zero.
	/// </summary>
	public static Vector3 GetRandomNavMesh(AnimalData mob, float diffusion = 0f) {
		if (mob != null && !AreaData.IsEntranceArea(mob.NowArea)) {
			GameObject purpose = getPurposeObject(mob);
			Vector3 point;
			if (purpose != null && Animal.RandomPoint(purpose.transform.position, 50f, out point, diffusion)) {
				return point;
			}
			NavMeshAgent agent = mob.ViewObject.Agent;
			if (agent != null && agent.enabled) {
				Vector3 origin = randomPoint(WorldData.CurrentAreaBounds);
				Vector3 found;
				if (Animal.RandomPoint(origin, 50f, out found, diffusion)) {
					return found;
				}
			}
		}
		return Vector3.zero;
	}

	private bool isDateLeader(AnimalData mob) {
		HumanData human = mob.GetHuman;
		return human != null && human.IsDateLeader;
	}

	/// <summary>
	/// Handles a date leader whose step is finished. No active couple, or a couple that is not
	/// chasing, ends the date (with 0 or the couple's id). A couple left in another area is pulled
	/// into the leader's area unless it has a view or is the player. In the same area the talk
	/// starts only once all waits are over. Every path returns true.
	/// </summary>
	private bool updateDateLeader(HumanData leader) {
		HumanData couple = leader.GetActiveCouple;
		if (couple == null) {
			leader.EndDateMarkLeader(0u);
		} else if (!couple.IsDateChaser) {
			leader.EndDateMarkLeader(couple.ManId);
		} else if (leader.NowArea != couple.NowArea) {
			if (!couple.IsView && !couple.IsPlayer) {
				couple.NowArea = leader.NowArea;
			}
		} else {
			if (leader.RecoverDateLead()) {
				return true;
			}
			// With the player in the pair and no skipping, the talk panel opens only after both
			// have a view and the leader's agent has arrived.
			if (!WorldData.IsSkipping && (leader.IsPlayer || couple.IsPlayer)) {
				if (!leader.IsView || !couple.IsView) {
					return true;
				}
				if (!leader.ViewObject.IsArrivedGoal()) {
					return true;
				}
				AreaRoot root = AbstractRoot.Find().GetComponent<AreaRoot>();
				if (root != null) {
					root.AddTalkPanel(leader, couple);
				}
				return true;
			}
			// For a leader with a view, the silent talk waits until the couple has a view, the
			// leader has arrived and the two are within 1.2 units, the same range CheckNearTalk
			// uses.
			if (!WorldData.IsSkipping && leader.IsView) {
				if (!couple.IsView) {
					return true;
				}
				if (!leader.ViewObject.IsArrivedGoal()) {
					return true;
				}
				if (Vector3.Distance(leader.PointV3, couple.PointV3) > 1.2f) {
					return true;
				}
			}
			// Every other case, such as skipping or a leader without a view, resolves the talk
			// silently without waiting.
			TalkData.SilentMode(leader, couple);
		}
		return true;
	}

	/// <summary>
	/// Per-tick driver for a creature's action. Order matters: motion, baby, scene change and hide
	/// checks run first; the stopped-walk block holds paused mobs until their timer runs out; dates
	/// are handled before the pause and finished branches; then the mob finishes, pauses, heads
	/// home, steps toward its goal, or runs callMove in the goal area. Mobs that are not active
	/// move through HideMoverArea.
	/// </summary>
	public bool UpdateNPC(AnimalData me) {
		if (me.IsWorkingMotion) {
			return true;
		}
		HumanData human = me.GetHuman;
		if (human != null && human.IsBaby) {
			Action = ActionCode.None;
			return false;
		}
		if (GameSystem.Instance.IsSceneChangeNow) {
			return false;
		}
		if (me.IsHide) {
			return false;
		}
		AreaName goal = me.GoalArea;
		// A paused mob was stopped by the pause branch below. It stays stopped while IsPauseTimer
		// holds, unless it is talking to the player in an entrance area or stands in a farm table
		// zone. Humans under home restraint or with IsDeadViewPC always resume; a stopped player
		// outside those states returns false untouched.
		if (me.IsStoppedWalk) {
			if (human == null || (!human.IsHomeRestraint && !human.IsDeadViewPC)) {
				if (me.IsPlayer) {
					return false;
				}
				bool resume = (human != null && WorldData.PlayerData.IsTalkYou(human.ManId) && AreaData.IsEntranceArea(human.NowArea))
					|| (me.IsView && me.ViewObject.IsStayFarmTableZone());
				if (!resume && IsPauseTimer) {
					return true;
				}
			}
			me.ResumeWalk();
		}
		// A chaser follows its leader every tick and never enters the pause or finish logic here.
		if (Action == ActionCode.DateChase) {
			callMove(me);
			return true;
		}
		if (isDateLeader(me)) {
			if (IsFinished) {
				return updateDateLeader(human);
			}
			// A standing leader with a view, not in its standing animation, stops and faces a
			// couple with a view that is still walking or in its standing animation, waiting for
			// it to catch up.
			if (me.IsView && me.IsStanding && !me.ViewObject.IsStandingAnimation) {
				HumanData couple = human.GetActiveCouple;
				if (couple != null && couple.IsView && (!couple.IsStanding || couple.ViewObject.IsStandingAnimation)) {
					me.StopWalk();
					me.ViewObject.transform.LookAt(couple.ViewObject.transform);
					return true;
				}
			}
		}
		// Normally reached once the pause wait is over, since the stopped-walk block returns while
		// the timer runs; a fresh action is then chosen.
		if (Result == ResultCode.Pause) {
			return me.InitialyzeActionNPC();
		}
		if (IsUnknown || AreaNameExt.IsUnknown(goal) || IsFinished) {
			if (IsFinished) {
				// A mob with a view that reports finished inside its goal area, with no talk
				// partner and no remembered goal object, gets another callMove so the action can
				// continue; a human bound home who has not arrived skips that and resets. Outside
				// the goal it keeps walking while its agent has not arrived.
				if (me.IsView && Action != ActionCode.None) {
					if (AreaNameExt.IsEqual(me.NowArea, goal) && TalkTarget == null && !me.RemainGoal.IsExist) {
						bool homeBound = false;
						if (me.IsHuman) {
							HumanData self = me.GetHuman;
							if (self != null && self.IsHomeRestraint && !self.IsArrivedHome) {
								homeBound = true;
							}
						}
						if (!homeBound && callMove(me)) {
							return true;
						}
						me.ResetAction();
					} else if (me.ViewObject.AgentEnabled && !me.ViewObject.IsArrivedGoal()) {
						return true;
					}
				}
				// A beast finishing Clear reports ArrivedBeast to the save data and stops here.
				if (me.IsBeast && Action == ActionCode.Clear) {
					WorldData.SaveData.ArrivedBeast();
					return false;
				}
			}
			// The player is not paused or re-planned here unless home restraint or IsDeadViewPC
			// applies.
			if (me.IsPlayer && !human.IsHomeRestraint && !human.IsDeadViewPC) {
				return false;
			}
			// These cases skip the pause and pick a new action at once: inactive mobs, skipping,
			// mobs TestPreference flags, and None actions.
			if (!me.IsActive || WorldData.IsSkipping || TestPreference(me, false) || Action == ActionCode.None) {
				return me.InitialyzeActionNPC();
			}
			WorldData.RemoveActiveList(me);
			// Wait length in game seconds: ActionWaitMin when more than 20 are in the area, else a
			// random value between ActionWaitMin and ActionWaitMax; doubled when sitting or
			// bathing. Example: min 10, max 30, traffic 5, sitting and a draw of 18 give a 36
			// second pause.
			int wait;
			if (WorldData.GetAreaTraffic(me.NowArea) > 20) {
				wait = me.ActionWaitMin;
			} else {
				wait = UnityUtility.RangeRandom(me.ActionWaitMin, me.ActionWaitMax);
			}
			if (me.IsSitting || Action == ActionCode.Bathing) {
				wait *= 2;
			}
			// StopWalk together with Pause lets the stopped-walk block at the top hold the mob
			// until this timer expires.
			SetPauseTimer(wait);
			me.StopWalk();
			if (me.RemainGoal.IsExist) {
				me.ClearRemainGoal();
			}
			setResult(ResultCode.Pause);
			return true;
		}
		// A human who must stay home but whose goal is elsewhere is sent home instead of following
		// the action.
		if (human != null && human.IsHomeRestraint && !human.TestHome(goal)) {
			human.GoHome();
			return true;
		}
		if (me.IsActive) {
			// An active mob without a view has nothing to path; it reports true and waits.
			if (!me.IsView) {
				return true;
			}
			// In the goal area the step is Stay while callMove runs. If it moved, a live talk
			// keeps going; otherwise the step finishes if the mob is still in the goal. If
			// callMove failed (already Finish), a mob whose partner is in another area holds, else
			// it wanders to a purpose object.
			if (AreaNameExt.IsEqual(me.NowArea, goal)) {
				setResult(ResultCode.Stay);
				if (callMove(me)) {
					if (TalkTarget != null) {
						return true;
					}
					if (AreaNameExt.IsEqual(me.NowArea, goal)) {
						SetFinish();
					}
				} else {
					if (TalkTarget != null && me.NowArea != TalkTarget.NowArea) {
						return true;
					}
					if (goRandomPurposeObj(me)) {
						return true;
					}
				}
			} else {
				// While walking toward an exit object, the exit is triggered only once the agent's
				// path is ready and within 0.2 units; until then true is returned without choosing
				// a new area. Inside an enabled exit zone the mob jumps straight to the linked
				// area; otherwise the exit collider is fed to OnTriggerEnter by hand.
				if (Result == ResultCode.Moving && me.RemainGoal.IsExist) {
					string goalTag = me.RemainGoal.goal.tag;
					if (goalTag.Contains("Exit")) {
						NavMeshAgent agent = me.ViewObject != null ? me.ViewObject.Agent : null;
						if (agent != null && agent.enabled && !agent.pathPending && agent.remainingDistance <= 0.2f) {
							if (me.GotoObject(me.RemainGoal.goal) && me.ViewObject != null) {
								ZoneExit exit = me.RemainGoal.goal.GetComponent<ZoneExit>();
								if (exit != null) {
									if (!me.ViewObject.IsStayZone(exit)) {
										Collider collider = me.RemainGoal.goal.GetComponent<Collider>();
										if (collider != null) {
											me.ViewObject.OnTriggerEnter(collider);
										}
									} else if (me.ViewObject.TestEnableExitZone()) {
										me.ViewObject.JumpNextArea(exit.LinkAreaName);
									}
								}
							}
						}
						return true;
					}
					// Toward an entrance object, the mob keeps walking until its agent has
					// arrived.
					if (goalTag.Contains("Entrance") && !me.ViewObject.IsArrivedGoal()) {
						return true;
					}
				}
				setResult(ResultCode.Moving);
				// next is the adjoining area on the route to goal; for NPCs testTalkCancel blocks
				// dungeons they lack a license for and sends them home.
				AreaName next = LinkAreaData.Adjoin(me.NowArea, goal, me.ViewObject);
				if (AreaNameExt.IsEnable(next)) {
					if (me.IsPlayer || testTalkCancel(me, null, goal)) {
						// A daytime NPC on a free walk to a goal that is neither home nor a
						// dungeon may stop to talk with a random human with a view in the current
						// area. Each tried partner is removed, so the loop ends when all
						// candidates fail; partners already talked with either way, or already
						// being talked to, are skipped.
						if (human != null && !me.IsPlayer && Action == ActionCode.FreeRandom && !AreaNameExt.IsEqual(me.HomeArea, goal) && !AreaData.IsDungeon(goal) && !WorldData.SaveData.Today.IsNight) {
							List<AnimalData> candidates = WorldData.CurrentAreaAnimals;
							if (candidates != null && candidates.Count > 0) {
								candidates = candidates.FindAll(x => x.IsLiving && x.IsView && !x.IsEvent && !x.IsHide && x.IsHuman && !x.IsPlayer && !x.GetHuman.IsDate);
								while (candidates != null && candidates.Count > 0) {
									HumanData partner = candidates[UnityUtility.RangeRandom(0, candidates.Count)].GetHuman;
									if (!human.IsAlreadyTalk(partner) && !partner.IsAlreadyTalk(human) && partner.TalkYou == null && me.StartTalkMove(partner)) {
										return true;
									}
									candidates.RemoveAll(x => x.AnimalId == partner.AnimalId);
								}
							}
						}
						if (me.GoJumpArea(next)) {
							return true;
						}
					}
				} else if (human != null) {
					// No route to goal: the human gives up and heads home.
					human.CannotMovedResetGoHome();
				}
			}
			return false;
		}
		// An inactive mob in the goal area runs callMove and finishes when that succeeds;
		// elsewhere HideMoverArea moves it one area at a time.
		if (AreaNameExt.IsEqual(me.NowArea, goal)) {
			setResult(ResultCode.Stay);
			if (callMove(me)) {
				SetFinish();
			}
		} else {
			HideMoverArea(me);
		}
		return true;
	}

	/// <summary>
	/// Returns true when mob may enter area under AreaData.TestDungeonLicense. On refusal,
	/// AddImpression(talk, 1) is called on mob if there is a partner, otherwise the target area
	/// resets to mob's own area; humans are sent home and false is returned.
	/// </summary>
	private bool testTalkCancel(AnimalData mob, AnimalData talk, AreaName area) {
		if (!AreaData.TestDungeonLicense(mob, area, true, false)) {
			if (talk != null) {
				mob.AddImpression(talk, 1);
			} else {
				setTargetArea(mob.NowArea);
			}
			if (mob.IsHuman) {
				mob.GetHuman.GoHome();
			}
			return false;
		}
		return true;
	}

	/// <summary>
	/// Moves a mob that is not being walked by an agent. A finished or unknown action outside a
	/// date is replaced at once through InitialyzeActionNPC. Returns true when the mob moved or
	/// waits, false when it finished, was cancelled or is stuck, except where InitialyzeActionNPC's
	/// own result is passed on.
	/// </summary>
	public bool HideMoverArea(AnimalData mob) {
		if (mob.RemainGoal.IsExist) {
			mob.ClearRemainGoal();
		}
		HumanData human = mob.GetHuman;
		if ((human == null || !human.IsDate) && (IsFinished || IsUnknown)) {
			return mob.InitialyzeActionNPC();
		}
		AreaName target = TargetArea;
		if (human != null) {
			// A chaser copies its couple's area, except the player, or while the player shares the
			// chaser's area during a battle pause or an event.
			if (human.IsDateChaser) {
				HumanData couple = human.GetActiveCouple;
				if (couple != null) {
					bool waitPlayer = AreaNameExt.IsEqual(human.NowArea, WorldData.PlayerData.NowArea) && (WorldData.IsBattlePause || human.IsEvent);
					if (!waitPlayer && !mob.IsPlayer && !AreaNameExt.IsEqual(mob.NowArea, couple.NowArea)) {
						mob.NowArea = couple.NowArea;
					}
					return true;
				}
			}
			// A leader that is finished or has reached its target hands over to updateDateLeader.
			if (human.IsDateLeader) {
				if (IsFinished || AreaNameExt.IsEqual(human.NowArea, target)) {
					return updateDateLeader(human);
				}
			} else if (human.IsLiving && !human.IsEvent) {
				// A living human with a date today, in the afternoon, not yet at area_gatepark and
				// heading elsewhere, is redirected to the gate park.
				if (human.TodayDate != null && human.TodayDate.Data != null && WorldData.SaveData.Today.IsAfternoon && !human.IsArrivedGatePark && AreaNameExt.IsEnable(human.GoalArea) && !AreaNameExt.IsEqual(human.GoalArea, AreaName.area_gatepark)) {
					human.GoGatePark();
					return true;
				}
				// During the wheat event a farmer is placed at its farm table area directly: moved
				// there if elsewhere, or retargeted if its target differs and it has no talk, and
				// a new action is chosen.
				if (human.IsWheetEventFarmer) {
					AreaName farm = setFarmTableArea(human);
					if (AreaNameExt.IsEnable(farm)) {
						if (!AreaNameExt.IsEqual(human.NowArea, farm)) {
							human.ChangeCurrentArea(farm, true);
							setTargetArea(farm);
							return mob.InitialyzeActionNPC();
						}
						if (AreaNameExt.IsEnable(target) && !AreaNameExt.IsEqual(target, farm) && TalkWho == 0u) {
							setTargetArea(farm);
							return mob.InitialyzeActionNPC();
						}
					}
				}
			}
		}
		// Talk handling: in the partner's area, an inactive or skipping mob resolves the talk
		// through callMove and finishes. A partner in AreaData.YomiArea, or in an area the NPC may
		// not enter, cancels the talk.
		if (TalkWho != 0u) {
			AnimalData talkTarget = TalkTarget;
			if (talkTarget != null) {
				if (AreaNameExt.IsEqual(talkTarget.NowArea, mob.NowArea)) {
					if ((!mob.IsView || WorldData.IsSkipping) && callMove(mob)) {
						SetFinish();
						return false;
					}
					return true;
				}
				if (talkTarget.NowArea == AreaData.YomiArea || (!mob.IsPlayer && !testTalkCancel(mob, talkTarget, talkTarget.NowArea))) {
					return false;
				}
				// An inactive non-child human that is not the player's talk target jumps toward
				// the partner: into the partner's area if the partner is inactive too, else into a
				// random neighbouring area that is not a dungeon, NPC-forbidden or inside, unless
				// it is already next door.
				if (!mob.IsActive && mob.IsHuman && !mob.GetHuman.IsChild && mob.AnimalId != WorldData.PlayerData.TalkWho) {
					if (!talkTarget.IsActive) {
						mob.NowArea = talkTarget.NowArea;
						return true;
					}
					AreaName[] adjoin = LinkAreaData.GetAdjoin(talkTarget.NowArea);
					if (adjoin != null && adjoin.Length > 0) {
						List<AreaName> around = new List<AreaName>(adjoin);
						if (!around.Contains(mob.NowArea)) {
							around.RemoveAll(f => AreaData.IsDungeon(f) || AreaData.IsCanNotEnterNPCArea(f) || AreaData.IsInside(f));
							if (around.Count > 1) {
								// Sorting with a random comparer serves as a shuffle before the
								// first entry is taken.
								around.Sort((x, y) => UnityUtility.RangeRandom(-1, 2));
							}
							if (around.Count > 0) {
								mob.NowArea = around[0];
								return true;
							}
						}
					}
				}
			}
		}
		if (AreaNameExt.IsUnknown(target)) {
			return mob.InitialyzeActionNPC();
		}
		if (AreaNameExt.IsEqual(mob.NowArea, target)) {
			setResult(ResultCode.Stay);
			if (callMove(mob)) {
				SetFinish();
			}
			return false;
		}
		// At night a free walk that does not lead home is dropped for a new action.
		if (WorldData.SaveData.Today.IsNight && Action == ActionCode.FreeRandom && !mob.TestHome(target)) {
			return mob.InitialyzeActionNPC();
		}
		// When the player stands in the area this NPC just left, the NPC holds back: pcWaitCount
		// goes 0 to 7 returning true on eight calls, the ninth call moves on (count 9) and the
		// reset below starts it over.
		if (!WorldData.IsSkipping && !mob.IsPlayer && AreaNameExt.IsEnable(mob.OldArea) && !WorldData.SaveData.Today.IsNight && AreaNameExt.IsEqual(WorldData.PlayerData.NowArea, mob.OldArea)) {
			HumanData player = WorldData.PlayerData;
			if (!AreaNameExt.IsUnknown(player.OldArea) && !AreaNameExt.IsUnknown(mob.OldArea)
				&& AreaNameExt.IsEnable(mob.OldArea) && AreaNameExt.IsEqual(mob.OldArea, player.NowArea) && !AreaNameExt.IsEqual(mob.OldArea, mob.NowArea)) {
				if (pcWaitCount++ < 8) {
					return true;
				}
			}
		}
		pcWaitCount = 0;
		setResult(ResultCode.Moving);
		AreaName next;
		// Skipping jumps straight to the target; otherwise the mob moves one adjoining area per
		// call along LinkAreaData's route.
		if (WorldData.IsSkipping) {
			next = target;
		} else {
			next = LinkAreaData.Adjoin(mob.NowArea, target, null);
		}
		if (AreaNameExt.IsEnable(next)) {
			// A non-player human with a talk partner is checked against the next area's license
			// before moving.
			if (mob.Tribe == AnimalData.TribeCode.Human && TalkWho != 0u && !mob.IsPlayer && !testTalkCancel(mob, TalkTarget, next)) {
				return false;
			}
			mob.NowArea = next;
			return true;
		}
		// No adjoining step exists: humans reset and head home.
		if (mob.IsHuman) {
			mob.GetHuman.CannotMovedResetGoHome();
		}
		return false;
	}

	/// <summary>
	/// True when the human has a date today, except during Morning before koku Third.
	/// </summary>
	private static bool datePreference(HumanData man) {
		if (man.TodayDate != null) {
			if (WorldData.SaveData.Today.ValueHour == GameDate.Hour.Morning && WorldData.SaveData.Today.ValueKoku < GameDate.Koku.Third) {
				return false;
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// True when enemy is a living member of the battle the player is in. pcBattle is looked up
	/// once and reused while the player stays in battle.
	/// </summary>
	private static bool testVsPlayer(AnimalData enemy) {
		if (WorldData.PlayerData.IsBattle) {
			if (enemy.IsBattle) {
				if (pcBattle == null) {
					pcBattle = WorldData.ScanBattleByAnimalID(HumanData.PlayerId);
				}
				if (pcBattle != null) {
					foreach (BattleMember member in pcBattle.Members) {
						AnimalData data = member.Data;
						if (data.IsLiving && data.AnimalId == enemy.AnimalId) {
							return true;
						}
					}
				}
			}
		} else {
			pcBattle = null;
		}
		return false;
	}

	/// <summary>
	/// Same window test as below, limited to the given day value.
	/// </summary>
	private static bool testFuture(int day, GameDate.Hour hour, GameDate.Koku koku) {
		return WorldData.SaveData.Today.ValueDay == day && testFuture(hour, koku);
	}

	/// <summary>
	/// True shortly before hour and koku: in the same hour at an earlier koku, or, when koku is
	/// First, in the hour before at koku Fourth or later. Example: target Afternoon First with now
	/// Morning Fourth gives true; now Afternoon First gives false.
	/// </summary>
	private static bool testFuture(GameDate.Hour hour, GameDate.Koku koku) {
		GameDate.Hour nowHour = WorldData.SaveData.Today.ValueHour;
		if (hour >= nowHour) {
			GameDate.Koku nowKoku = WorldData.SaveData.Today.ValueKoku;
			if (nowHour == hour && nowKoku < koku) {
				return true;
			}
			if (koku == GameDate.Koku.First && nowHour + 1 == hour && nowKoku >= GameDate.Koku.Fourth) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Decides whether man takes part in a scheduled event whose testFuture window is open now:
	/// TomorrowDead, TodayDead and TodayBorn records, day 0 and the listed days, weddings, lessons,
	/// and any fight today. The coronation rule is not tied to a time: until IsCoronation holds,
	/// temple, royal and leader members always match.
	/// </summary>
	private static bool IsReadyEventTime(HumanData man) {
		int day = WorldData.SaveData.Today.ValueDay;
		if (WorldData.SaveData.TomorrowDead != null && testFuture(GameDate.Hour.Night, GameDate.Koku.First)) {
			if (WorldData.SaveData.TomorrowDead.Who == man.ManId || WorldData.Companys.Temples.IsPriest(man.ManId)) {
				return true;
			}
		}
		if (WorldData.SaveData.TodayDead != null && testFuture(GameDate.Hour.Morning, GameDate.Koku.Second) && WorldData.Companys.Temples.IsPriest(man.ManId)) {
			return true;
		}
		if (WorldData.SaveData.TodayBorn != null && testFuture(GameDate.Hour.Night, GameDate.Koku.First)) {
			if (man.IsHaveBaby || WorldData.Companys.Temples.IsMiko(man.ManId)) {
				return true;
			}
		}
		if (day == 0) {
			if (testFuture(day, GameDate.Hour.Evening, GameDate.Koku.First)) {
				if (man.IsStudent || WorldData.Companys.Temples.IsPriest(man.ManId)) {
					return true;
				}
			}
			if (testFuture(day, GameDate.Hour.Afternoon, GameDate.Koku.First) && man.IsKing) {
				return true;
			}
		}
		if (testFuture(1, GameDate.Hour.Afternoon, GameDate.Koku.First) || testFuture(28, GameDate.Hour.Afternoon, GameDate.Koku.First)) {
			switch (man.Company) {
			case HumanData.Group.Knight:
			case HumanData.Group.Striker:
			case HumanData.Group.Gunner:
			case HumanData.Group.Farmer:
				return true;
			}
		}
		if (testFuture(0, GameDate.Hour.Morning, GameDate.Koku.Second) || !WorldData.SaveData.KingData.IsCoronation) {
			if (man.Company == HumanData.Group.Temple || man.Company == HumanData.Group.Royal || WorldData.Companys.Leaders.IsMember(man)) {
				return true;
			}
		}
		if (testFuture(GameDate.Hour.Afternoon, GameDate.Koku.First)) {
			WeddingData.Info wedding = WorldData.WeddingSchedules.Today;
			if (wedding != null) {
				if (WorldData.Companys.Temples.IsPriest(man.ManId)
					|| (wedding.Male != null && wedding.Male.ManId == man.ManId)
					|| (wedding.Female != null && wedding.Female.ManId == man.ManId)) {
					return true;
				}
			}
		}
		if (!WorldData.SaveData.Today.IsHoliday && testFuture(GameDate.Hour.Afternoon, GameDate.Koku.First) && WorldData.Companys.School.IsLessonDay(day)) {
			if (man.IsStudent) {
				return true;
			}
			HumanData teacher = WorldData.Companys.School.GetDayTeacher(day);
			if (teacher != null && teacher.ManId == man.ManId) {
				return true;
			}
		}
		if (testFuture(2, GameDate.Hour.Afternoon, GameDate.Koku.First) || testFuture(10, GameDate.Hour.Afternoon, GameDate.Koku.First)
			|| testFuture(18, GameDate.Hour.Afternoon, GameDate.Koku.First) || testFuture(26, GameDate.Hour.Afternoon, GameDate.Koku.First)) {
			if (man.IsKing || WorldData.Companys.Leaders.IsMember(man)) {
				return true;
			}
		}
		if (testFuture(19, GameDate.Hour.Afternoon, GameDate.Koku.First) && WorldData.Companys.Temples.IsMiko(man.ManId)) {
			return true;
		}
		if (testFuture(28, GameDate.Hour.Evening, GameDate.Koku.First)) {
			if (man.Company == HumanData.Group.Gunner || WorldData.Companys.Temples.IsPriest(man.ManId)) {
				return true;
			}
		}
		if (testFuture(29, GameDate.Hour.Afternoon, GameDate.Koku.First)) {
			if (man.IsKing || WorldData.Companys.Temples.IsPriest(man.ManId) || WorldData.Companys.Leaders.IsMember(man)) {
				return true;
			}
		}
		if (man.IsTodayFight) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// In UpdateNPC a true result skips the pause wait and picks a new action at once. The tests
	/// run in order and the first hit wins; home adds the case of a human whose goal is home but
	/// who has not arrived. Null, dead or hidden mobs give false.
	/// </summary>
	public static bool TestPreference(AnimalData mob, bool home) {
		if (mob != null && mob.IsLiving && !mob.IsHide) {
			if (testVsPlayer(mob)) {
				return true;
			}
			HumanData human = mob.GetHuman;
			if (human != null) {
				if (home && !human.IsArrivedHome && human.GoalArea == human.HomeArea) {
					return true;
				}
				if (human.IsPlayer) {
					return true;
				}
				if (WorldData.PlayerData.IsTalkYou(human.ManId)) {
					return true;
				}
				if (human.IsDeadViewPC) {
					return true;
				}
				if (human.IsHaveBaby) {
					return true;
				}
				if (human.IsCriticalCondition) {
					return true;
				}
				if (human.IsDate) {
					return true;
				}
				if (datePreference(human)) {
					return true;
				}
				if (human.IsDungeonWithPC) {
					return true;
				}
				if (human.IsShopOwnerEnable) {
					return true;
				}
				if (human.IsFarmer && (WorldData.SaveData.Today.IsWheatCropDay || WorldData.SaveData.Today.IsWheatPlantDay)) {
					return true;
				}
				if (!AreaData.TestDungeonLicense(human, human.NowArea, true, false)) {
					return true;
				}
				if (IsReadyEventTime(human)) {
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Signals a call toward a distant talk partner: adds the ef_call effect to from, emotion
	/// effect 3 to to, and stops to. Refused for pairs without views or busy in motion, dates,
	/// hidden, dungeon or event targets, a player in pause or not manual, and when to's top target
	/// already shows ef_call.
	/// </summary>
	private bool pauseTalkCall(HumanData from, HumanData to) {
		if (from == null || to == null || !from.IsView || !to.IsView || from.IsWorkingMotion || to.IsWorkingMotion
			|| from.IsDateLeader || from.IsDateChaser || to.IsDateLeader || to.IsDateChaser || to.IsDungeon || to.IsHide || to.IsEvent) {
			return false;
		}
		if (to.IsPlayer && (WorldData.IsPauseWorld || !to.IsManual)) {
			return false;
		}
		if (to.ViewObject.IsExistEffect(to.ViewObject.TopTarget, "ef_call")) {
			return false;
		}
		from.AddEffectToTop("ef_call");
		TalkData.AddEmotionEffect(to, 3, false);
		to.StopWalk();
		return true;
	}

	/// <summary>
	/// Checks a talk in progress. Beyond 1.2 units, the pair counts as touching if either collision
	/// target is the other; still farther, pauseTalkCall fires. In range the talk id is cleared
	/// (which also sets Action to None) before the player checks, so a refused player talk still
	/// ends. Dates end quietly, a talk with the player opens a talk panel when not skipping, others
	/// run silently.
	/// </summary>
	public bool CheckNearTalk(AnimalData me) {
		if (me != null && me.IsView && TalkWho != 0u) {
			AnimalData target = TalkTarget;
			if (target != null && target.IsView && AreaNameExt.IsEqual(target.NowArea, me.NowArea)) {
				float distance = Vector3.Distance(me.PointV3, target.PointV3);
				if (distance > 1.2f) {
					AnimalData collided = me.ViewObject.CollisionTarget;
					if (collided != null && collided.AnimalId == target.AnimalId) {
						distance = 0f;
					}
					if (distance != 0f) {
						collided = target.ViewObject.CollisionTarget;
						if (collided != null && collided.AnimalId == me.AnimalId) {
							distance = 0f;
						}
					}
				}
				if (distance > 1.2f) {
					pauseTalkCall(me.GetHuman, target.GetHuman);
				} else {
					if (me.IsWorkingMotion || target.IsWorkingMotion) {
						return false;
					}
					TalkWho = 0u;
					bool targetIsPlayer = target.IsPlayer;
					bool meIsPlayer = me.IsPlayer;
					if (targetIsPlayer && (WorldData.IsPauseWorld || !target.IsManual)) {
						return false;
					}
					if ((me.IsHuman && me.GetHuman.IsDate) || (target.IsHuman && target.GetHuman.IsDate)) {
						Action = ActionCode.None;
						return true;
					}
					if (!WorldData.IsSkipping && (meIsPlayer || targetIsPlayer)) {
						AreaRoot root = AbstractRoot.Find().GetComponent<AreaRoot>();
						if (root != null) {
							Action = ActionCode.None;
							root.AddTalkPanel(me, target);
							return true;
						}
						return false;
					}
					TalkData.SilentMode(me, target);
					Action = ActionCode.None;
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Runs the action's step; any false result turns the action into Finish. LeaderBox and
	/// GunnerBox finish even on success, so each vote is cast once.
	/// </summary>
	private bool callMove(AnimalData me) {
		bool moved = moveAction(me);
		if (!moved) {
			SetFinish();
		}
		if (Action == ActionCode.LeaderBox || Action == ActionCode.GunnerBox) {
			SetFinish();
		}
		return moved;
	}

	/// <summary>
	/// Walks me to a random field object with tag, limited to objects at point when point is given.
	/// Returns false when none match or GotoObject fails.
	/// </summary>
	protected bool goPurposeObj(AnimalData me, WorldData.Tag tag, GamePoint point = null) {
		GameObject[] objects = getFieldObjects(tag);
		if (objects != null && objects.Length > 0) {
			List<GameObject> candidates = new List<GameObject>();
			foreach (GameObject obj in objects) {
				if (point == null || point.SamePosition(obj.transform.position)) {
					candidates.Add(obj);
				}
			}
			if (candidates.Count > 0) {
				return me.GotoObject(candidates[UnityUtility.RangeRandom(0, candidates.Count)]);
			}
		}
		return false;
	}

	/// <summary>
	/// Wander step: the player never wanders, and a mob without a view reports success without
	/// moving.
	/// </summary>
	private bool goRandomPurposeObj(AnimalData me) {
		if (me.IsPlayer) {
			return false;
		}
		if (!me.IsView) {
			return true;
		}
		GameObject purpose = getPurposeObject(me);
		if (purpose != null) {
			return me.GotoObject(purpose);
		}
		return false;
	}

	public void initActionNone(AnimalData mob) {
	}

	public bool moveActionNone(AnimalData mob) {
		return false;
	}

	/// <summary>
	/// Clear always targets area_orchard.
	/// </summary>
	public void initActionClear(AnimalData mob) {
		setTargetArea(AreaName.area_orchard);
	}

	/// <summary>
	/// An active sacred beast walks to a random object tagged Clear; an inactive one, or one with
	/// no such object, reports ArrivedBeast and continues. Other tribes finish at once.
	/// </summary>
	public bool moveActionClear(AnimalData mob) {
		if (mob.IsActive && mob.Tribe == AnimalData.TribeCode.SacredBeast) {
			GameObject[] clears = GameObject.FindGameObjectsWithTag("Clear");
			if (clears != null && clears.Length > 0) {
				return mob.GotoObject(clears[UnityUtility.RangeRandom(0, clears.Length)]);
			}
		}
		if (mob.Tribe == AnimalData.TribeCode.SacredBeast) {
			WorldData.SaveData.ArrivedBeast();
			return true;
		}
		return false;
	}

	/// <summary>
	/// Targets an area holding normal drops, minus dungeons, NPC-forbidden areas and other people's
	/// homes, preferring the mob's own area. With none left it falls back to a FreeRandom target
	/// but keeps PickupItem as the action.
	/// </summary>
	public void initActionPickupItem(AnimalData mob) {
		List<AreaName> areas = WorldData.DropData.ListAreaNormal();
		if (areas != null && areas.Count > 0) {
			areas.RemoveAll(f => AreaData.IsDungeon(f) || AreaData.IsCanNotEnterNPCArea(f));
			HumanData human = mob.GetHuman;
			if (human != null) {
				areas.RemoveAll(f => AreaData.IsHomeArea(f) && !human.TestHome(f));
			}
			if (areas.Count > 0) {
				if (areas.FindIndex(f => AreaNameExt.IsEqual(f, mob.NowArea)) >= 0) {
					setTargetArea(mob.NowArea);
				} else {
					setTargetArea(areas[UnityUtility.RangeRandom(0, areas.Count)]);
				}
				return;
			}
		}
		initActionFreeRandom(mob);
	}

	/// <summary>
	/// Active mobs walk to the scene object at exactly the drop's position with the same item id;
	/// inactive ones act at once, IsImu mobs eating food and others picking the item up.
	/// </summary>
	public bool moveActionPickupItem(AnimalData mob) {
		if (mob.IsActive) {
			DropData.DropInfo drop = mob.IsImu ? ThinkData.FindImuFoods(mob) : ThinkData.FindDropItem(mob);
			if (drop != null) {
				GameObject[] dropObjects = GameObject.FindGameObjectsWithTag(WorldData.TagToString(WorldData.Tag.DropItem));
				if (dropObjects != null && dropObjects.Length > 0) {
					Vector3 point = drop.Point.Point;
					foreach (GameObject dropObject in dropObjects) {
						if (dropObject.transform.position.Equals(point) && dropObject.GetComponent<ZoneDropItem>().ItemId == drop.ItemId) {
							return mob.GotoObject(dropObject);
						}
					}
				}
			}
		} else if (mob.IsImu) {
			DropData.DropInfo food = ThinkData.FindImuFoods(mob);
			if (food != null) {
				return WorldData.DropData.Eat(mob, food.Point);
			}
		} else {
			DropData.DropInfo item = ThinkData.FindDropItem(mob);
			if (item != null) {
				return WorldData.DropData.Pickup(mob.GetHuman, item.Point);
			}
		}
		return false;
	}

	/// <summary>
	/// Built on pickupTargetArea, so a fishing area given as def, or the one the mob stands in, is
	/// kept.
	/// </summary>
	public void initActionFishing(AnimalData mob) {
		pickupTargetArea(AreaData.GetFishingSpotAreas(mob), mob);
	}

	/// <summary>
	/// Inactive fishing resolves one cast: bait is set, one fish is drawn, and one bait item is
	/// spent on Success or Failed. A caught fish is added and held only if its stack is not at the
	/// limit; ItemDelivery runs for any drawn fish, caught or not.
	/// </summary>
	public bool moveActionFishing(AnimalData mob) {
		if (mob.IsActive) {
			return goPurposeObj(mob, WorldData.Tag.Fishing, null);
		}
		HumanData human = mob.GetHuman;
		if (human != null) {
			human.SetBaitNPC();
			FishingData fishing = new FishingData(human);
			MasterFish fish = fishing.LotteryFish;
			if (fish != null) {
				FishingData.Result outcome = fishing.GetResult();
				if (outcome == FishingData.Result.Success) {
					human.AddItem(human.FishingBaitItem.Id, -1, false);
					ItemData caught = new ItemData(fish.ItemId, 1);
					if (!human.IsLimitStackItem(caught.Id, 1)) {
						human.AddItem(caught);
						human.SetHandItem(caught, true);
					}
				} else if (outcome == FishingData.Result.Failed) {
					human.AddItem(human.FishingBaitItem.Id, -1, false);
				}
				human.ItemDelivery(WorldData.Tag.Delivery);
			}
			return true;
		}
		return false;
	}

	public void initActionTalk(AnimalData mob) {
	}

	/// <summary>
	/// Active mob: the chase restarts its RemainTimer whenever the goal object changes and steers
	/// at the partner until TalkMoveTimeoutTime, then falls through to false so callMove finishes
	/// the talk. Inactive or skipping: the talk ends at once, silently unless either side is
	/// dating. In different areas two inactive mobs are merged into the partner's area unless the
	/// partner is in AreaData.YomiArea.
	/// </summary>
	public bool moveActionTalk(AnimalData mob) {
		AnimalData target = TalkTarget;
		if (mob != null && target != null) {
			if (AreaNameExt.IsEqual(target.NowArea, mob.NowArea)) {
				if (mob.IsActive && !WorldData.IsSkipping) {
					if (!mob.IsView || !target.IsView) {
						return true;
					}
					GameObject targetObject = target.ViewObject.gameObject;
					if (mob.RemainGoal.goal != targetObject) {
						mob.RemainGoal = new AnimalData.RemainTimer(targetObject);
					}
					if (mob.RemainGoal.total < mob.TalkMoveTimeoutTime) {
						mob.ViewObject.SetDestination(target.PointV3);
						CheckNearTalk(mob);
						return true;
					}
				} else {
					TalkWho = 0u;
					if (!((mob.IsHuman && mob.GetHuman.IsDate) || (target.IsHuman && target.GetHuman.IsDate))) {
						TalkData.SilentMode(mob, target);
					}
					return true;
				}
			} else {
				if (!mob.IsActive && !target.IsActive && target.NowArea != AreaData.YomiArea) {
					mob.NowArea = target.NowArea;
				}
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Targets the couple's goal area; an active chaser also starts steering toward the couple.
	/// </summary>
	public void initActionDateChase(AnimalData mob) {
		HumanData human = mob.GetHuman;
		HumanData couple = human.GetActiveCouple;
		if (couple != null) {
			if (human.IsActive) {
				activeChase(human, couple);
			}
			setTargetArea(couple.GoalArea);
		}
	}

	/// <summary>
	/// Sets the couple's object as remembered goal (null without a view). If the couple has no view
	/// or agent and WorldData.WakeUpDelays fails, no destination is set; true is still returned for
	/// any active mob with a view.
	/// </summary>
	private bool activeChase(AnimalData man, AnimalData you) {
		if (man.IsActive && man.IsView) {
			man.RemainGoal = new AnimalData.RemainTimer(you.IsView ? you.ViewObject.gameObject : null);
			if ((!you.IsView || you.ViewObject.Agent == null) && !WorldData.WakeUpDelays(you)) {
				return true;
			}
			man.ViewObject.SetDestination(you.PointV3);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Keeps chasing only while the pair is mutual: the couple leads and its active couple is this
	/// human. It then follows within the area, or moves into the couple's area unless that is a
	/// dungeon. A broken pair ends the chase with EndDateMarkChaser(0) and finishes.
	/// </summary>
	public bool moveActionDateChase(AnimalData mob) {
		HumanData human = mob.GetHuman;
		if (human != null && human.IsDateChaser) {
			HumanData couple = human.GetActiveCouple;
			if (couple != null && couple.IsDateLeader && couple.GetActiveCouple.ManId == human.ManId) {
				if (human.NowArea == couple.NowArea) {
					activeChase(human, couple);
				} else if (!AreaData.IsDungeon(couple.NowArea)) {
					human.ChangeCurrentArea(couple.NowArea, true);
				}
				return true;
			}
			human.EndDateMarkChaser(0u);
		}
		return false;
	}

	public void initActionDateLead(AnimalData mob) {
	}

	/// <summary>
	/// Inactive leaders move to a random point in the area and refresh their timer.
	/// </summary>
	public bool moveActionDateLead(AnimalData mob) {
		if (mob.IsActive) {
			return goPurposeObj(mob, WorldData.Tag.DateSpot, null) || goRandomPurposeObj(mob);
		}
		mob.NowPoint.Random();
		mob.UpdateTimer(WorldData.SaveData.Today);
		return true;
	}

	/// <summary>
	/// Fight rivals take a random dungeon, work rivals switch the action to Fishing, and non-humans
	/// or the player with a mofu use RecoverMofuArea. Everything else, including a fight rival with
	/// no dungeon, draws from FreeRandomAreas; a failed draw leaves the old target.
	/// </summary>
	public void initActionFreeRandom(AnimalData mob) {
		HumanData human = mob.GetHuman;
		AreaName area;
		if (human != null && !human.IsPlayer) {
			if (WorldData.Companys.Rivals.IsFightRival(human)) {
				area = AreaData.ChoiceRandomDungeon(human);
				if (AreaNameExt.IsEnable(area)) {
					setTargetArea(area);
					return;
				}
			} else if (WorldData.Companys.Rivals.IsWorkRival(human)) {
				Action = ActionCode.Fishing;
				initActionFishing(mob);
				return;
			}
		} else {
			MofuData mofu = mob.GetMofu;
			if (mofu != null) {
				setTargetArea(mofu.RecoverMofuArea(AreaName.unknown));
				return;
			}
		}
		area = AreaData.LotteryRandomArea(AreaData.FreeRandomAreas(mob));
		if (AreaNameExt.IsEnable(area)) {
			setTargetArea(area);
		}
	}

	/// <summary>
	/// Active mobs keep walking to a remembered goal object if one exists, else pick a random
	/// purpose object. Inactive ones jump to a random point and refresh their timer.
	/// </summary>
	public bool moveActionFreeRandom(AnimalData mob) {
		if (mob.IsActive) {
			if (mob.RemainGoal.IsExist) {
				mob.ViewObject.SetDestination(mob.RemainGoal.goal.transform.position);
				return true;
			}
			return goRandomPurposeObj(mob);
		}
		mob.NowPoint.Random();
		mob.UpdateTimer(WorldData.SaveData.Today);
		return true;
	}

	public void initActionPickFree(AnimalData mob) {
		pickupTargetArea(AreaData.PlantAreas, mob);
	}

	public bool moveActionPickFree(AnimalData mob) {
		if (mob.IsActive) {
			return goPurposeObj(mob, WorldData.Tag.Plant, null);
		}
		replayGather(mob.GetHuman, WorldData.Tag.Plant);
		return true;
	}

	/// <summary>
	/// Repeats Gather up to 10 times and stops at the first empty result.
	/// </summary>
	private void replayGather(HumanData man, WorldData.Tag tag) {
		int tries = 0;
		while (tries++ < 10) {
			if (!man.Gather(tag).IsExist) {
				break;
			}
		}
	}

	public void initActionShearing(AnimalData mob) {
		pickupMofuArea(mob);
	}

	/// <summary>
	/// Like pickupTargetArea, but an area counts only while it still holds a mofu that is not
	/// naked. The current target and the mob's area are left out of the candidate scan because they
	/// were tested above, so the candidates go to the lottery.
	/// </summary>
	private bool pickupMofuArea(AnimalData mob) {
		if (mob != null) {
			AreaName[] mofuAreas = AreaData.MofuAreas;
			AreaName current = TargetArea;
			if (AreaData.IsContainsArea(mofuAreas, current) && GetShearingTargetMofu(current) != null) {
				return true;
			}
			if (AreaData.IsContainsArea(mofuAreas, mob.NowArea) && GetShearingTargetMofu(mob.NowArea) != null) {
				setTargetArea(mob.NowArea);
				return true;
			}
			List<AreaName> candidates = new List<AreaName>();
			foreach (AreaName area in mofuAreas) {
				if (area == current || area == mob.NowArea) {
					continue;
				}
				if (GetShearingTargetMofu(area) != null) {
					candidates.Add(area);
				}
			}
			if (candidates.Count > 0) {
				return pickupTargetArea(candidates.ToArray(), mob);
			}
		}
		return false;
	}

	/// <summary>
	/// Active: walk on to the remembered object while it still has a Mofu, else drop that goal and
	/// choose a mofu that is not naked in the area. Inactive: shear a random such mofu at once.
	/// </summary>
	public bool moveActionShearing(AnimalData mob) {
		HumanData human = mob.GetHuman;
		if (mob.IsActive) {
			if (human.RemainGoal.IsExist) {
				Mofu mofuView = human.RemainGoal.goal.GetComponent<Mofu>();
				if (mofuView != null) {
					human.ViewObject.SetDestination(mofuView.transform.position);
					return true;
				}
				human.ClearRemainGoal();
			}
			MofuData mofu = GetShearingTargetMofu(human.NowArea);
			if (mofu != null && mofu.IsView) {
				human.RemainGoal = new AnimalData.RemainTimer(mofu.ViewObject.gameObject);
				human.ViewObject.SetDestination(mofu.PointV3);
				return true;
			}
		} else {
			MofuData mofu = GetShearingTargetMofu(human.NowArea);
			if (mofu != null) {
				mofu.SetNaked();
				mofu.Reset(human);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Random choice among MofuData in area that are not naked; null when there is none.
	/// </summary>
	public static MofuData GetShearingTargetMofu(AreaName area) {
		List<AnimalData> animals = WorldData.GetMofuListArea(area);
		if (animals != null) {
			List<MofuData> candidates = null;
			foreach (AnimalData animal in animals) {
				MofuData mofu = animal.GetMofu;
				if (mofu != null && !mofu.IsNaked) {
					if (candidates == null) {
						candidates = new List<MofuData>();
					}
					candidates.Add(mofu);
				}
			}
			if (candidates != null && candidates.Count > 0) {
				return candidates[UnityUtility.RangeRandom(0, candidates.Count)];
			}
		}
		return null;
	}

	public void initActionMine(AnimalData mob) {
		pickupTargetArea(AreaData.MineAreas, mob);
	}

	public bool moveActionMine(AnimalData mob) {
		if (mob.IsActive) {
			return goPurposeObj(mob, WorldData.Tag.Mine, null);
		}
		replayGather(mob.GetHuman, WorldData.Tag.Mine);
		return true;
	}

	public void initActionHerb(AnimalData mob) {
		pickupTargetArea(AreaData.HerbAreas, mob);
	}

	public bool moveActionHerb(AnimalData mob) {
		if (mob.IsActive) {
			return goPurposeObj(mob, WorldData.Tag.Herb, null);
		}
		replayGather(mob.GetHuman, WorldData.Tag.Herb);
		return true;
	}

	/// <summary>
	/// Chooses man's farm of type gType; for wheat and vegetable it may take the house variant
	/// instead. Standing on the farm returns the farm. Otherwise, standing in the house variant
	/// keeps it, else the house wins when RangeRandom(0, 1000) is below 400; e.g. a draw of 250
	/// picks the house, 700 the farm.
	/// </summary>
	private AreaName initHouseFarmAction(HumanData man, GardenType gType) {
		if (man != null) {
			AreaName farm = WorldData.FarmDatas.Find(man, gType);
			if (AreaNameExt.IsEnable(farm)) {
				if (!AreaNameExt.IsEqual(man.NowArea, farm)) {
					GardenType houseType;
					switch (gType) {
					case GardenType.Wheat:
						houseType = GardenType.HouseWheat;
						break;
					case GardenType.Vegetable:
						houseType = GardenType.HouseVegetable;
						break;
					default:
						houseType = GardenType.None;
						break;
					}
					if (houseType != GardenType.None) {
						AreaName house = WorldData.FarmDatas.Find(man, houseType);
						if (AreaNameExt.IsEnable(house) && (AreaNameExt.IsEqual(man.NowArea, house) || UnityUtility.RangeRandom(0, 1000) < 400)) {
							return house;
						}
					}
				}
				return farm;
			}
		}
		return AreaName.unknown;
	}

	public void initActionWheat(AnimalData mob) {
		setTargetArea(initHouseFarmAction(mob.GetHuman, GardenType.Wheat));
	}

	/// <summary>
	/// Harvests gd at Harvest or a later stage, adding the crop and the job point, plus the Harvest
	/// achievement for the player on vegetables. A plot with no crop still counts as done when
	/// withered.
	/// </summary>
	private static bool execHarvest(GardenData gd, HumanData man) {
		if (gd != null && gd.Stage >= GardenStage.Harvest) {
			ItemData crop = gd.Harvest(man);
			if (crop.IsExist) {
				man.AddItem(crop);
				AddGardenJobPoint(man, gd.Type);
				if (man.IsPlayer && (gd.Type == GardenType.Vegetable || gd.Type == GardenType.HouseVegetable)) {
					WorldData.Achievement.UpdateCount(AchievementData.Condition.Harvest, 1);
				}
				return true;
			}
			if (gd.Stage == GardenStage.Withered) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Finds a seed for gType: the shop's choice first, else the cheapest master item with that
	/// garden type, falling back to the house type. Only wheat and vegetable are handled; other
	/// types, or no match, give ItemData.None.
	/// </summary>
	public static ItemData ScanMasterSeed(HumanData man, GardenType gType, int count) {
		ItemData seed = ItemData.None;
		if (gType == GardenType.Wheat || gType == GardenType.Vegetable) {
			MasterShop shop = ShopData.ChoiceSeed(man, gType);
			if (shop != null) {
				seed = new ItemData(shop.Item.Id, count);
			} else {
				List<MasterItem> items = Master.Item.FindAll(m => m.GardenType == gType);
				if (items == null || items.Count == 0) {
					GardenType houseType = gType == GardenType.Wheat ? GardenType.HouseWheat : GardenType.HouseVegetable;
					items = Master.Item.FindAll(m => m.GardenType == houseType);
				}
				if (items != null && items.Count > 0) {
					if (items.Count >= 2) {
						// Ascending price puts the cheapest item at index 0.
						items.Sort((x, y) => x.Price - y.Price);
					}
					seed = new ItemData(items[0].Id, count);
				}
			}
		}
		return seed;
	}

	private static ItemData scanMasterSeed(HumanData man, GardenType gType) {
		return ScanMasterSeed(man, gType, 10);
	}

	private static bool testSeed(ItemData what, GardenType gType) {
		return what.IsExist && TestSeed(what.Item, gType);
	}

	/// <summary>
	/// A seed's EffectValue holds the crop id; the seed matches when the crop record looked up with
	/// that id and 1 can be planted in gType.
	/// </summary>
	public static bool TestSeed(MasterItem what, GardenType gType) {
		if (what != null && what.Type == ItemType.Seed) {
			uint cropId = (uint)what.EffectValue;
			if (cropId != 0u) {
				MasterCrop crop = Master.GetCropRecord(cropId, 1u);
				if (crop != null && GardenData.IsPlantType(crop.GardenType, gType)) {
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Puts a matching seed in man's hand: the held item, then a bag item, and for NPCs only a
	/// newly added stack of 10 from ScanMasterSeed.
	/// </summary>
	private static bool scanSetHandSeed(HumanData man, GardenType gType) {
		if (testSeed(man.HandItem, gType)) {
			return true;
		}
		ItemData bagSeed = man.FindBagItem(f => testSeed(f, gType));
		if (bagSeed.IsExist) {
			man.SetHandItem(bagSeed, true);
			return true;
		}
		if (!man.IsPlayer) {
			ItemData masterSeed = scanMasterSeed(man, gType);
			if (masterSeed.IsExist && man.AddItem(masterSeed) > 0) {
				man.SetHandItem(masterSeed, true);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// For wheat and vegetable the house plots are tried first, then the open plots of gType.
	/// </summary>
	private bool gotoSoil(HumanData man, GardenType gType, GardenStage gStage) {
		if (gType == GardenType.Wheat) {
			if (houseGotoSoil(man, GardenType.HouseWheat, gStage)) {
				return true;
			}
		} else if (gType == GardenType.Vegetable && houseGotoSoil(man, GardenType.HouseVegetable, gStage)) {
			return true;
		}
		return houseGotoSoil(man, gType, gStage);
	}

	/// <summary>
	/// True on day values 5 through 18, the only days NPCs without vegetable plots may switch to
	/// wheat plots.
	/// </summary>
	private bool isVegetable2WheatNPC() {
		return WorldData.SaveData.Today.ValueDay > 4 && WorldData.SaveData.Today.ValueDay < 19;
	}

	/// <summary>
	/// Finds man's plots of gType at gStage. An NPC with none tries a substitute type: house wheat
	/// to house vegetable, wheat to vegetable, and the reverse only on days 5 to 18. Growing_1
	/// plots are kept only if they need care. Active humans walk to the child named SoilNo under
	/// ZoneFarm_&lt;BlockNo&gt;; inactive ones work the first plot SetFarmWorkingNPC accepts, using
	/// the substitute type.
	/// </summary>
	private bool houseGotoSoil(HumanData man, GardenType gType, GardenStage gStage) {
		List<GardenData> soils = WorldData.FarmDatas.Find(man, gType, gStage);
		if (!man.IsPlayer && (soils == null || soils.Count == 0)) {
			GardenType altType = GardenType.None;
			switch (gType) {
			case GardenType.HouseWheat:
				altType = GardenType.HouseVegetable;
				break;
			case GardenType.Wheat:
				altType = GardenType.Vegetable;
				break;
			case GardenType.HouseVegetable:
				if (isVegetable2WheatNPC()) {
					altType = GardenType.HouseWheat;
				}
				break;
			case GardenType.Vegetable:
				if (isVegetable2WheatNPC()) {
					altType = GardenType.Wheat;
				}
				break;
			}
			if (altType != GardenType.None) {
				soils = WorldData.FarmDatas.Find(man, altType, gStage);
				gType = altType;
			}
		}
		if (gStage == GardenStage.Growing_1 && soils != null && soils.Count > 0) {
			soils.RemoveAll(c => !c.IsCare);
		}
		if (soils != null && soils.Count > 0) {
			if (man.IsActive) {
				List<GameObject> soilObjects = new List<GameObject>();
				foreach (GardenData soil in soils) {
					GameObject block = GameObject.Find("ZoneFarm_" + soil.BlockNo);
					if (block != null) {
						Transform soilTransform = block.transform.Find(soil.SoilNo.ToString());
						if (soilTransform != null) {
							soilObjects.Add(soilTransform.gameObject);
						}
					}
				}
				if (soilObjects.Count > 0) {
					return man.GotoObject(soilObjects[UnityUtility.RangeRandom(0, soilObjects.Count)]);
				}
			} else {
				foreach (GardenData soil in soils) {
					if (SetFarmWorkingNPC(gType, soil, man)) {
						return true;
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Works one plot man owns according to its stage: harvest a ripe or withered plot, care for a
	/// growing one and add its fatigue, or plant the hand seed in an empty one and spend one from
	/// the bag. Returns false for plots man does not own or when no step applied.
	/// </summary>
	public static bool SetFarmWorkingNPC(GardenType gType, GardenData gd, HumanData man) {
		if (gd != null && man != null && WorldData.FarmDatas.IsMine(man.NowArea, man, gType, gd.BlockNo, gd.SoilNo)) {
			if (gd.Stage == GardenStage.Harvest || gd.Stage == GardenStage.Withered) {
				if (execHarvest(gd, man)) {
					return true;
				}
			} else if (gd.Stage > GardenStage.None && gd.Stage < GardenStage.Harvest) {
				if (gd.Care()) {
					man.AddFatigue(gd.Fatigue);
					return true;
				}
			} else if (gd.Stage == GardenStage.None && scanSetHandSeed(man, gType)) {
				ItemData seed = man.HandItem;
				if (seed.IsExist && gd.Plant((uint)seed.EffectValue, 1u)) {
					gd.UpdateStage();
					man.AddItem(seed.Id, -1, false);
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Maps a garden type to its job point; house variants share the open-field points and types
	/// without an entry add nothing.
	/// </summary>
	public static void AddGardenJobPoint(HumanData humanData, GardenType gardenType) {
		if (humanData != null) {
			JobPointData.Type point;
			switch (gardenType) {
			case GardenType.AtriumFlower1:
				point = JobPointData.Type.AtriumFlower1;
				break;
			case GardenType.AtriumFlower2:
				point = JobPointData.Type.AtriumFlower2;
				break;
			case GardenType.TropicalBee:
				point = JobPointData.Type.TropicalBee;
				break;
			case GardenType.TropicalFruit:
				point = JobPointData.Type.TropicalFruit;
				break;
			case GardenType.Wheat:
			case GardenType.HouseWheat:
				point = JobPointData.Type.Wheat;
				break;
			case GardenType.Vegetable:
			case GardenType.HouseVegetable:
				point = JobPointData.Type.Vegetable;
				break;
			case GardenType.Garden:
				point = JobPointData.Type.Garden;
				break;
			case GardenType.TropicalFlower:
				point = JobPointData.Type.TropicalFlower;
				break;
			default:
				return;
			}
			humanData.AddJobPoint(point);
		}
	}

	/// <summary>
	/// On a wheat crop day harvesting comes first, and an inactive NPC that is not a traveler and
	/// found nothing to harvest gets item 200 if it has none. Then the order is care, harvest,
	/// plant.
	/// </summary>
	public bool moveActionWheat(AnimalData mob) {
		HumanData human = mob.GetHuman;
		if (human != null) {
			if (WorldData.SaveData.Today.IsWheatCropDay) {
				if (gotoSoil(human, GardenType.Wheat, GardenStage.Harvest)) {
					return true;
				}
				if (!human.IsPlayer && !human.IsActive && !human.IsTraveler && !human.IsHaveItem(200u)) {
					human.AddItem(200u, 1, false);
				}
			}
			if (gotoSoil(human, GardenType.Wheat, GardenStage.Growing_1)) {
				return true;
			}
			if (gotoSoil(human, GardenType.Wheat, GardenStage.Harvest)) {
				return true;
			}
			if (gotoSoil(human, GardenType.Wheat, GardenStage.None)) {
				return true;
			}
		}
		return false;
	}

	public void initActionVegetable(AnimalData mob) {
		setTargetArea(initHouseFarmAction(mob.GetHuman, GardenType.Vegetable));
	}

	public bool moveActionVegetable(AnimalData mob) {
		HumanData human = mob.GetHuman;
		if (human != null) {
			if (gotoSoil(human, GardenType.Vegetable, GardenStage.Growing_1)) {
				return true;
			}
			if (gotoSoil(human, GardenType.Vegetable, GardenStage.Harvest)) {
				return true;
			}
			if (gotoSoil(human, GardenType.Vegetable, GardenStage.None)) {
				return true;
			}
		}
		return false;
	}

	public void initActionGarden(AnimalData mob) {
		HumanData human = mob.GetHuman;
		if (human != null) {
			AreaName area = FarmData.GetFlowerArea(human);
			if (AreaNameExt.IsEnable(area)) {
				setTargetArea(area);
			}
		}
	}

	/// <summary>
	/// Inactive gardening calls Plant with the held seed and 6 on an empty Garden plot, else
	/// harvests a ripe or withered one.
	/// </summary>
	public bool moveActionGarden(AnimalData mob) {
		if (mob.IsActive) {
			return goPurposeObj(mob, WorldData.Tag.Garden, null);
		}
		HumanData human = mob.GetHuman;
		if (human != null) {
			List<GardenData> soils = WorldData.FarmDatas.Find(human, GardenType.Garden, GardenStage.Seed);
			if (human.HandItem.Type == ItemType.Seed) {
				GardenData empty = soils.Find(f => f.Stage == GardenStage.None);
				if (empty != null && empty.Plant((uint)human.HandItem.EffectValue, 6u)) {
					return true;
				}
			}
			GardenData ripe = soils.Find(f => f.Stage == GardenStage.Harvest || f.Stage == GardenStage.Withered);
			if (ripe != null && execHarvest(ripe, human)) {
				return true;
			}
		}
		return false;
	}

	public void initActionShed(AnimalData mob) {
		setTargetArea(AreaData.LadaHouse);
	}

	/// <summary>
	/// Fills listFeedPos once; the list is created before reading, so a missing resource leaves an
	/// empty list that later calls do not reload. Each entry holds x, y and z as strings.
	/// </summary>
	private void loadHideFeedPos() {
		if (listFeedPos == null) {
			listFeedPos = new List<Vector3>();
			Dictionary<string, object> json = ResourceLoad.Json("FeedPos");
			if (json != null) {
				foreach (object entry in json.Values) {
					Dictionary<string, object> pos = (Dictionary<string, object>)entry;
					string x = (string)pos["x"];
					string y = (string)pos["y"];
					string z = (string)pos["z"];
					listFeedPos.Add(new Vector3(float.Parse(x), float.Parse(y), float.Parse(z)));
				}
			}
		}
	}

	/// <summary>
	/// Active humans go to an empty Feed zone, else any Feed object; ladas go to a Feed zone
	/// holding info, else wander. Inactive humans with item 960 drop it on the first free feed
	/// position, comparing positions exactly; when every position already holds feed it reports
	/// success without dropping. Ladas eat the first feed drop in the area and continue either way.
	/// </summary>
	public bool moveActionShed(AnimalData mob) {
		if (mob.IsActive) {
			if (mob.IsHuman) {
				Zone zone = findZone(WorldData.Tag.Feed, false);
				if (zone != null) {
					return mob.GotoObject(zone.gameObject);
				}
				return goPurposeObj(mob, WorldData.Tag.Feed, null);
			}
			if (mob.IsLada) {
				Zone zone = findZone(WorldData.Tag.Feed, true);
				if (zone != null) {
					return mob.GotoObject(zone.gameObject);
				}
				return moveActionFreeRandom(mob);
			}
		} else {
			HumanData human = mob.GetHuman;
			if (human != null) {
				if (human.CountItem(960u) > 0) {
					loadHideFeedPos();
					if (listFeedPos != null && listFeedPos.Count > 0) {
						List<DropData.DropInfo> feeds = WorldData.DropData.GetListFeed();
						if (feeds != null && feeds.Count >= listFeedPos.Count) {
							return true;
						}
						List<Vector3> freePositions = new List<Vector3>(listFeedPos);
						if (feeds != null) {
							freePositions.RemoveAll(spot => feeds.FindIndex(feed =>
								feed.Point.Point.x == spot.x && feed.Point.Point.y == spot.y && feed.Point.Point.z == spot.z) >= 0);
						}
						foreach (Vector3 position in freePositions) {
							if (WorldData.DropData.Drop(human, new GamePoint(mob.NowArea, position, Vector3.zero), 960u, DropData.Kind.Feed) != null) {
								human.AddJobPoint(JobPointData.Type.Feed);
								return true;
							}
						}
					}
					return false;
				}
			} else {
				LadaData lada = mob.GetLada;
				if (lada != null) {
					foreach (DropData.DropInfo drop in WorldData.DropData.List(mob.NowArea, false)) {
						if (drop.Kind == DropData.Kind.Feed) {
							if (WorldData.DropData.Eat(mob, drop.Point)) {
								return true;
							}
							break;
						}
					}
					return true;
				}
			}
		}
		return false;
	}

	public void initActionFodder(AnimalData mob) {
		setTargetArea(AreaData.LadaHouse);
	}

	public bool moveActionFodder(AnimalData mob) {
		if (mob.IsActive) {
			return goPurposeObj(mob, WorldData.Tag.Fodder, null);
		}
		HumanData human = mob.GetHuman;
		if (human != null) {
			human.GetLadaGrass();
			return true;
		}
		return false;
	}

	public void initActionMakeCheese(AnimalData mob) {
		setTargetArea(AreaData.CraftCheeseArea);
	}

	/// <summary>
	/// Inactive farmers cook one random cheese recipe through exeActionHideFusion; NPCs then start
	/// the farm move named Cheese. Always true.
	/// </summary>
	public bool moveActionMakeCheese(AnimalData mob) {
		if (mob.IsActive) {
			return goPurposeObj(mob, WorldData.Tag.MakeCheese, null);
		}
		HumanData human = mob.GetHuman;
		if (human != null) {
			exeActionHideFusion(FusionPlace.Cheese, human, HumanData.Group.Farmer);
			if (!human.IsPlayer) {
				human.StartFarmMove("Cheese");
			}
		}
		return true;
	}

	public void initActionMatureCheese(AnimalData mob) {
		setTargetArea(AreaData.CraftCheeseArea);
	}

	/// <summary>
	/// Inactive: delivers to the MatureCheese target, then to general Delivery.
	/// </summary>
	public bool moveActionMatureCheese(AnimalData mob) {
		if (mob.IsActive) {
			return goPurposeObj(mob, WorldData.Tag.MatureCheese, null);
		}
		HumanData human = mob.GetHuman;
		if (human != null) {
			human.ItemDelivery(WorldData.Tag.MatureCheese);
			human.ItemDelivery(WorldData.Tag.Delivery);
		}
		return true;
	}

	public void initActionLoom(AnimalData mob) {
		setTargetArea(AreaData.CraftKnightArea);
	}

	public bool moveActionLoom(AnimalData mob) {
		if (mob.IsActive) {
			return goPurposeObj(mob, WorldData.Tag.Loom, null);
		}
		exeActionHideFusion(FusionPlace.Loom, mob.GetHuman, HumanData.Group.Knight);
		return true;
	}

	public void initActionStockBold(AnimalData mob) {
		pickupTargetArea(AreaData.DeliveryAreas, mob);
	}

	public bool moveActionStockBold(AnimalData mob) {
		if (mob.IsActive) {
			return goPurposeObj(mob, WorldData.Tag.Delivery, null);
		}
		HumanData human = mob.GetHuman;
		if (human != null) {
			human.ItemDelivery(WorldData.Tag.Delivery);
		}
		return true;
	}

	public void initActionMakeCraft(AnimalData mob) {
		setTargetArea(AreaData.CraftStrikerArea);
	}

	public bool moveActionMakeCraft(AnimalData mob) {
		if (mob.IsActive) {
			return goPurposeObj(mob, WorldData.Tag.MakeCraft, null);
		}
		exeActionHideFusion(FusionPlace.Craft, mob.GetHuman, HumanData.Group.Striker);
		return true;
	}

	public void initActionStockCraft(AnimalData mob) {
		setTargetArea(AreaData.CraftStrikerArea);
	}

	public bool moveActionStockCraft(AnimalData mob) {
		if (mob.IsActive) {
			return goPurposeObj(mob, WorldData.Tag.BlastFurnace, null);
		}
		HumanData human = mob.GetHuman;
		if (human != null) {
			human.ItemDelivery(WorldData.Tag.BlastFurnace);
			human.ItemDelivery(WorldData.Tag.Delivery);
		}
		return true;
	}

	public void initActionMakeMedicine(AnimalData mob) {
		setTargetArea(AreaData.CraftGunnerArea);
	}

	public bool moveActionMakeMedicine(AnimalData mob) {
		if (mob.IsActive) {
			return goPurposeObj(mob, WorldData.Tag.MakeMedicine, null);
		}
		exeActionHideFusion(FusionPlace.Medicine, mob.GetHuman, HumanData.Group.Gunner);
		return true;
	}

	public void initActionStockMedicine(AnimalData mob) {
		pickupTargetArea(AreaData.DeliveryAreas, mob);
	}

	public bool moveActionStockMedicine(AnimalData mob) {
		if (mob.IsActive) {
			return goPurposeObj(mob, WorldData.Tag.Delivery, null);
		}
		HumanData human = mob.GetHuman;
		if (human != null) {
			human.ItemDelivery(WorldData.Tag.Delivery);
		}
		return true;
	}

	public void initActionMakePerfume(AnimalData mob) {
		setTargetArea(AreaData.AtriumGardenArea);
	}

	public bool moveActionMakePerfume(AnimalData mob) {
		if (mob.IsActive) {
			return goPurposeObj(mob, WorldData.Tag.MakePerfume, null);
		}
		exeActionHideFusion(FusionPlace.Perfume, mob.GetHuman, HumanData.Group.Temple);
		return true;
	}

	public void initActionExtractPerfume(AnimalData mob) {
		setTargetArea(AreaData.AtriumGardenArea);
	}

	public bool moveActionExtractPerfume(AnimalData mob) {
		if (mob.IsActive) {
			return goPurposeObj(mob, WorldData.Tag.ExtractPerfume, null);
		}
		HumanData human = mob.GetHuman;
		if (human != null) {
			human.ItemDelivery(WorldData.Tag.ExtractPerfume);
			human.ItemDelivery(WorldData.Tag.Delivery);
		}
		return true;
	}

	public void initActionFlower(AnimalData mob) {
		setTargetArea(AreaData.AtriumGardenArea);
	}

	/// <summary>
	/// Harvest only: tries the two atrium flower types in random order and stops at the first that
	/// works.
	/// </summary>
	public bool moveActionFlower(AnimalData mob) {
		List<GardenType> types = new List<GardenType>();
		if (UnityUtility.RangeRandom(0, 100) < 50) {
			types.Add(GardenType.AtriumFlower1);
			types.Add(GardenType.AtriumFlower2);
		} else {
			types.Add(GardenType.AtriumFlower2);
			types.Add(GardenType.AtriumFlower1);
		}
		while (types.Count > 0) {
			GardenType type = types[UnityUtility.RangeRandom(0, types.Count)];
			if (gotoSoil(mob.GetHuman, type, GardenStage.Harvest)) {
				return true;
			}
			types.Remove(type);
		}
		return false;
	}

	public void initActionTropical(AnimalData mob) {
		setTargetArea(AreaData.GreenHouseArea);
	}

	/// <summary>
	/// Tries the three tropical types in random order, each for care, harvest, then planting,
	/// stopping at the first that works.
	/// </summary>
	public bool moveActionTropical(AnimalData mob) {
		List<GardenType> types = new List<GardenType>();
		types.Add(GardenType.TropicalBee);
		types.Add(GardenType.TropicalFruit);
		types.Add(GardenType.TropicalFlower);
		while (types.Count > 0) {
			GardenType type = types[UnityUtility.RangeRandom(0, types.Count)];
			if (gotoSoil(mob.GetHuman, type, GardenStage.Growing_1)) {
				return true;
			}
			if (gotoSoil(mob.GetHuman, type, GardenStage.Harvest)) {
				return true;
			}
			if (gotoSoil(mob.GetHuman, type, GardenStage.None)) {
				return true;
			}
			types.Remove(type);
		}
		return false;
	}

	public void initActionFruit(AnimalData mob) {
		setTargetArea(AreaData.OrchardArea);
	}

	/// <summary>
	/// Farmer orchard cycle while FruitData is enabled: with item 941 the human moves on to
	/// stocking apples, with item 940 it picks fruit (walking to a Fruit object if active), and
	/// with neither it goes for a basket. True for any of these steps, false for non-farmers.
	/// </summary>
	public bool moveActionFruit(AnimalData mob) {
		HumanData human = mob.GetHuman;
		if (human != null && FruitData.IsEnable && human.Company == HumanData.Group.Farmer) {
			if (human.IsHaveItem(941u)) {
				human.StartStockApple();
			} else if (human.IsHaveItem(940u)) {
				if (human.IsActive) {
					goPurposeObj(mob, WorldData.Tag.Fruit, null);
				} else {
					FruitData.GetFruit(human);
				}
			} else {
				human.StartBasket();
			}
			return true;
		}
		return false;
	}

	public void initActionKitchen(AnimalData mob) {
		HumanData human = mob.GetHuman;
		if (human != null) {
			setTargetArea(human.HomeArea);
		}
	}

	public bool moveActionKitchen(AnimalData mob) {
		if (mob.IsActive) {
			return goPurposeObj(mob, WorldData.Tag.Kitchen, null);
		}
		exeActionHideFusion(FusionPlace.Kitchen, mob.GetHuman, HumanData.Group.Unknown);
		return true;
	}

	/// <summary>
	/// Cooks one random recipe man may make at place, passing 10 to KitchenData.Cooking. team
	/// Unknown skips the company check; otherwise man must belong to team.
	/// </summary>
	private bool exeActionHideFusion(FusionPlace place, HumanData man, HumanData.Group team) {
		if (man != null && (team == HumanData.Group.Unknown || man.Company == team)) {
			List<MasterItemFusion> recipes = KitchenData.ListOK(place, man);
			if (recipes != null && recipes.Count > 0) {
				MasterItemFusion recipe = recipes[UnityUtility.RangeRandom(0, recipes.Count)];
				if (KitchenData.Cooking(man, recipe, 10)) {
					return true;
				}
			}
		}
		return false;
	}

	public void initActionPub(AnimalData mob) {
		setTargetArea(AreaData.PubArea);
	}

	/// <summary>
	/// Inactive: buys one random item from shop 1.
	/// </summary>
	public bool moveActionPub(AnimalData mob) {
		if (mob.IsActive) {
			return goPurposeObj(mob, WorldData.Tag.Shop1, null);
		}
		HumanData human = mob.GetHuman;
		if (human != null) {
			ShopData.ChoiceRandomAndBuy(human, 1u, 1);
		}
		return true;
	}

	public void initActionShopWeapon(AnimalData mob) {
		setTargetArea(AreaData.MarketArea);
	}

	/// <summary>
	/// Inactive shoppers at their bag limit try selling first; otherwise they buy one random item
	/// from shop 2. ShopOther, ShopFood and ShopGift follow the same pattern with shops 3, 4 and 5.
	/// </summary>
	public bool moveActionShopWeapon(AnimalData mob) {
		if (mob.IsActive) {
			return goPurposeObj(mob, WorldData.Tag.Shop2, null);
		}
		HumanData human = mob.GetHuman;
		if (human != null) {
			if (human.IsLimitBag && ShopData.ChoiceItemAndSale(human)) {
				return true;
			}
			ShopData.ChoiceRandomAndBuy(human, 2u, 1);
			return true;
		}
		return false;
	}

	public void initActionShopFood(AnimalData mob) {
		setTargetArea(AreaData.MarketArea);
	}

	public bool moveActionShopFood(AnimalData mob) {
		if (mob.IsActive) {
			return goPurposeObj(mob, WorldData.Tag.Shop4, null);
		}
		HumanData human = mob.GetHuman;
		if (human != null) {
			if (human.IsLimitBag && ShopData.ChoiceItemAndSale(human)) {
				return true;
			}
			ShopData.ChoiceRandomAndBuy(human, 4u, 1);
			return true;
		}
		return false;
	}

	public void initActionShopGift(AnimalData mob) {
		setTargetArea(AreaData.MarketArea);
	}

	public bool moveActionShopGift(AnimalData mob) {
		if (mob.IsActive) {
			return goPurposeObj(mob, WorldData.Tag.Shop5, null);
		}
		HumanData human = mob.GetHuman;
		if (human != null) {
			if (human.IsLimitBag && ShopData.ChoiceItemAndSale(human)) {
				return true;
			}
			ShopData.ChoiceRandomAndBuy(human, 5u, 1);
			return true;
		}
		return false;
	}

	public void initActionShopOther(AnimalData mob) {
		setTargetArea(AreaData.MarketArea);
	}

	public bool moveActionShopOther(AnimalData mob) {
		if (mob.IsActive) {
			return goPurposeObj(mob, WorldData.Tag.Shop3, null);
		}
		HumanData human = mob.GetHuman;
		if (human != null) {
			if (human.IsLimitBag && ShopData.ChoiceItemAndSale(human)) {
				return true;
			}
			ShopData.ChoiceRandomAndBuy(human, 3u, 1);
			return true;
		}
		return false;
	}

	public void initActionShopImport(AnimalData mob) {
		setTargetArea(AreaData.ImportShopArea);
	}

	/// <summary>
	/// Sells first like the other shops but buys through ChoiceWeaponAndBuy with shop 6.
	/// </summary>
	public bool moveActionShopImport(AnimalData mob) {
		if (mob.IsActive) {
			return goPurposeObj(mob, WorldData.Tag.Shop6, null);
		}
		HumanData human = mob.GetHuman;
		if (human != null) {
			if (human.IsLimitBag && ShopData.ChoiceItemAndSale(human)) {
				return true;
			}
			ShopData.ChoiceWeaponAndBuy(human, 6u);
			return true;
		}
		return false;
	}

	public void initActionReceiptK(AnimalData mob) {
		setTargetArea(AreaData.Stadium2Area);
	}

	/// <summary>
	/// Inactive entry counts only when the human's ViewAction is also ReceiptK; the knight entry
	/// result then decides whether the action continues.
	/// </summary>
	public bool moveActionReceiptK(AnimalData mob) {
		if (mob.IsActive) {
			return goPurposeObj(mob, WorldData.Tag.Receipt1, null);
		}
		HumanData human = mob.GetHuman;
		return human != null && human.ViewAction == ActionCode.ReceiptK && WorldData.Companys.Knights.AddChoiceEntry(human);
	}

	public void initActionReceiptG(AnimalData mob) {
		setTargetArea(AreaData.SocietyHallArea);
	}

	public bool moveActionReceiptG(AnimalData mob) {
		if (mob.IsActive) {
			return goPurposeObj(mob, WorldData.Tag.Receipt2, null);
		}
		WorldData.Companys.Gunners.AddCandidate(mob.GetHuman, false);
		return true;
	}

	public void initActionLeaderBox(AnimalData mob) {
		setTargetArea(AreaData.ParliamentArea);
	}

	/// <summary>
	/// Inactive: each of the four listed companies votes for its member policy; other companies
	/// skip the vote. callMove finishes the action in every case.
	/// </summary>
	public bool moveActionLeaderBox(AnimalData mob) {
		if (mob.IsActive) {
			return goPurposeObj(mob, WorldData.Tag.Ballot, null);
		}
		HumanData human = mob.GetHuman;
		if (human != null) {
			ParliamentaryData.Policy policy;
			switch (human.Company) {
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
				return true;
			}
			WorldData.SaveData.SelectPolicy(human, policy);
			return true;
		}
		return false;
	}

	public void initActionGunnerBox(AnimalData mob) {
		setTargetArea(AreaData.SocietyHallArea);
	}

	/// <summary>
	/// Inactive gunners vote for the seat scanGunnerVote picks; non-gunners and failed scans still
	/// return true, and callMove finishes the action.
	/// </summary>
	public bool moveActionGunnerBox(AnimalData mob) {
		if (mob.IsActive) {
			return goPurposeObj(mob, WorldData.Tag.Ballot, null);
		}
		HumanData human = mob.GetHuman;
		if (human != null && human.Company == HumanData.Group.Gunner) {
			ParliamentaryData.Policy policy = scanGunnerVote(human);
			if (policy != ParliamentaryData.Policy.Unknown) {
				WorldData.SaveData.SelectPolicy(human, policy);
				return true;
			}
		}
		return true;
	}

	/// <summary>
	/// The first four current gunner members are the candidates, one per tblGunner seat. The first
	/// friend found among them gets the vote; otherwise the highest CalcCharmYou wins, the earliest
	/// on ties. Example: charms 5, 9, 9 give seat 1, Gunner2. No members gives Unknown.
	/// </summary>
	private ParliamentaryData.Policy scanGunnerVote(HumanData man) {
		List<HumanData> members = WorldData.Companys.Gunners.CurrentMembers;
		if (members != null) {
			int seats = tblGunner.Length;
			List<HumanData> candidates = new List<HumanData>();
			foreach (HumanData member in members) {
				if (candidates.Count >= seats) {
					break;
				}
				candidates.Add(member);
			}
			if (man.ListFriends != null) {
				foreach (FriendInfo friend in man.ListFriends) {
					if (friend.IsExist) {
						int index = candidates.FindIndex(f => f.ManId == friend.Who);
						if (index >= 0 && index < seats) {
							return tblGunner[index];
						}
					}
				}
			}
			HumanData best = null;
			int bestCharm = 0;
			int bestIndex = 0;
			for (int i = 0; i < candidates.Count; i++) {
				int charm = man.CalcCharmYou(candidates[i]);
				if (best == null || bestCharm < charm) {
					best = candidates[i];
					bestCharm = charm;
					bestIndex = i;
				}
			}
			if (best != null) {
				return tblGunner[bestIndex];
			}
		}
		return ParliamentaryData.Policy.Unknown;
	}

	public void initActionGranary(AnimalData mob) {
		setTargetArea(setFarmTableArea(mob.GetHuman));
	}

	/// <summary>
	/// Only farmer costume wearers act. Active on a crop day they go to the granary; on a plant day
	/// they start the farm table if holding item 100, go to the granary if an empty farm table
	/// exists, else wander. Inactive ones deliver to the granary. Active on other days it returns
	/// false.
	/// </summary>
	public bool moveActionGranary(AnimalData mob) {
		HumanData human = mob.GetHuman;
		if (human != null && human.IsFarmerCostume) {
			if (mob.IsActive) {
				if (WorldData.SaveData.Today.IsWheatCropDay) {
					return goPurposeObj(mob, WorldData.Tag.Granary, null);
				}
				if (WorldData.SaveData.Today.IsWheatPlantDay) {
					if (human.IsHaveItem(100u)) {
						return mob.StartFarmTable();
					}
					if (findFarmTable(false) != null) {
						return goPurposeObj(mob, WorldData.Tag.Granary, null);
					}
					return moveActionFreeRandom(mob);
				}
			} else {
				human.ItemDelivery(WorldData.Tag.Granary);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Morning and Afternoon send the mob to a random ranch (LadaHouse if there is none); Evening
	/// and Night to LadaHouse. Other hour values leave the target unchanged.
	/// </summary>
	private void selectLadaArea(AnimalData mob) {
		switch (WorldData.SaveData.Today.ValueHour) {
		case GameDate.Hour.Morning:
		case GameDate.Hour.Afternoon:
			List<AreaName> ranches = AreaData.LadaRanch;
			if (ranches != null && ranches.Count > 0) {
				setTargetArea(ranches[UnityUtility.RangeRandom(0, ranches.Count)]);
			} else {
				setTargetArea(AreaData.LadaHouse);
			}
			break;
		case GameDate.Hour.Evening:
		case GameDate.Hour.Night:
			setTargetArea(AreaData.LadaHouse);
			break;
		}
	}

	public void initActionBrushing(AnimalData mob) {
		selectLadaArea(mob);
	}

	/// <summary>
	/// Picks the lada with the lowest Happy in the human's area.
	/// </summary>
	private LadaData getBrushingTargetLada(HumanData me) {
		List<AnimalData> animals = WorldData.GetLadaListArea(me.NowArea);
		if (animals != null) {
			List<LadaData> ladas = new List<LadaData>();
			foreach (AnimalData animal in animals) {
				LadaData lada = animal.GetLada;
				if (lada != null) {
					ladas.Add(lada);
				}
			}
			if (ladas.Count > 0) {
				ladas.Sort((x, y) => x.Happy - y.Happy);
				return ladas[0];
			}
		}
		return null;
	}

	/// <summary>
	/// An adult with a view walks to the lada, remembering its object; one without a view brushes
	/// it at once. Non-adults, or no lada, finish.
	/// </summary>
	public bool moveActionBrushing(AnimalData mob) {
		HumanData human = mob.GetHuman;
		if (human.IsAdult) {
			LadaData lada = getBrushingTargetLada(human);
			if (lada != null) {
				if (human.IsView) {
					if (lada.IsView) {
						human.RemainGoal = new AnimalData.RemainTimer(lada.ViewObject.gameObject);
						human.ViewObject.SetDestination(lada.PointV3);
					}
					return true;
				}
				lada.Brushing(human.GetHuman);
				return true;
			}
		}
		return false;
	}

	public void initActionMilking(AnimalData mob) {
		selectLadaArea(mob);
	}

	/// <summary>
	/// Only ladas in a milk area with Happy above 0 qualify. Gentle humans pick the happiest, cruel
	/// ones the least happy, others a random one.
	/// </summary>
	private LadaData getMilkingTargetLada(HumanData me) {
		List<AnimalData> animals = WorldData.GetLadaListArea(me.NowArea);
		if (animals != null) {
			List<LadaData> ladas = new List<LadaData>();
			foreach (AnimalData animal in animals) {
				LadaData lada = animal.GetLada;
				if (lada != null && lada.IsMilkArea && lada.Happy > 0) {
					ladas.Add(lada);
				}
			}
			if (ladas.Count > 0) {
				if (me.IsGentle) {
					ladas.Sort((x, y) => y.Happy - x.Happy);
					return ladas[0];
				}
				if (me.IsCruel) {
					ladas.Sort((x, y) => x.Happy - y.Happy);
					return ladas[0];
				}
				return ladas[UnityUtility.RangeRandom(0, ladas.Count)];
			}
		}
		return null;
	}

	/// <summary>
	/// Without a view, milking is tried up to 10 times and stops at the first try that yields an
	/// item.
	/// </summary>
	public bool moveActionMilking(AnimalData mob) {
		HumanData human = mob.GetHuman;
		if (human.IsAdult || (human.IsChild && human.IsFarmerCostume)) {
			LadaData lada = getMilkingTargetLada(human);
			if (lada != null) {
				if (human.IsView) {
					if (lada.IsView) {
						human.RemainGoal = new AnimalData.RemainTimer(lada.ViewObject.gameObject);
						human.ViewObject.SetDestination(lada.PointV3);
					}
					return true;
				}
				int tries = 0;
				while (tries++ < 10) {
					if (lada.Milking(human).IsExist) {
						break;
					}
				}
				return true;
			}
		}
		return false;
	}

	public void initActionAtrium(AnimalData mob) {
		setTargetArea(AreaData.AtriumGardenArea);
	}

	/// <summary>
	/// Tries the two atrium flower types in random order, each for care, harvest, then planting.
	/// </summary>
	public bool moveActionAtrium(AnimalData mob) {
		List<GardenType> types = new List<GardenType>();
		types.Add(GardenType.AtriumFlower1);
		types.Add(GardenType.AtriumFlower2);
		while (types.Count > 0) {
			GardenType type = types[UnityUtility.RangeRandom(0, types.Count)];
			if (gotoSoil(mob.GetHuman, type, GardenStage.Growing_1)) {
				return true;
			}
			if (gotoSoil(mob.GetHuman, type, GardenStage.Harvest)) {
				return true;
			}
			if (gotoSoil(mob.GetHuman, type, GardenStage.None)) {
				return true;
			}
			types.Remove(type);
		}
		return false;
	}

	public void initActionSitDown(AnimalData mob) {
	}

	public bool moveActionSitDown(AnimalData mob) {
		return false;
	}

	public void initActionSleep(AnimalData mob) {
		setTargetArea(mob.BedArea);
	}

	/// <summary>
	/// A sleeping mob keeps the action until night ends. Otherwise a human or IsImu mob with a view
	/// in its bed area walks to a random free bed of its kind. Other mobs, or no free bed, finish.
	/// </summary>
	public bool moveActionSleep(AnimalData mob) {
		if (mob.IsView && AreaNameExt.IsEqual(mob.NowArea, mob.BedArea)) {
			if (mob.IsSleeping) {
				return WorldData.SaveData.Today.IsNight;
			}
			if (mob.IsHuman || mob.IsImu) {
				WorldData.Tag bedTag = mob.IsHuman ? WorldData.Tag.Bed : WorldData.Tag.ImuBed;
				GameObject[] beds = WorldData.FindGameObjectsWithTag(bedTag);
				if (beds != null && beds.Length > 0) {
					List<GameObject> freeBeds = new List<GameObject>();
					foreach (GameObject bed in beds) {
						Zone zone = bed.GetComponent<Zone>();
						if (zone != null && !zone.IsStayCharacter) {
							freeBeds.Add(bed);
						}
					}
					if (freeBeds.Count > 0 && mob.GotoObject(freeBeds[UnityUtility.RangeRandom(0, freeBeds.Count)])) {
						return true;
					}
				}
			}
		}
		return false;
	}

	public void initActionItemGet(AnimalData mob) {
	}

	public bool moveActionItemGet(AnimalData mob) {
		return false;
	}

	public void initActionNormalDelivery(AnimalData mob) {
		pickupTargetArea(AreaData.DeliveryAreas, mob);
	}

	public bool moveActionNormalDelivery(AnimalData mob) {
		if (mob.IsActive) {
			return goPurposeObj(mob, WorldData.Tag.Delivery, null);
		}
		HumanData human = mob.GetHuman;
		if (human != null) {
			human.ItemDelivery(WorldData.Tag.Delivery);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Targets an area with poo drops, preferring the mob's own, and keeps it only if the mob holds
	/// its dungeon license; else FreeRandom.
	/// </summary>
	public void initActionCleanPoo(AnimalData mob) {
		List<AreaName> areas = WorldData.DropData.ListAreaPoo();
		if (areas != null && areas.Count > 0) {
			if (areas.FindIndex(p => AreaNameExt.IsEqual(p, mob.NowArea)) >= 0) {
				setTargetArea(mob.NowArea);
			} else {
				setTargetArea(areas[UnityUtility.RangeRandom(0, areas.Count)]);
			}
			if (AreaData.TestDungeonLicense(mob, (AreaName)targetArea, true, false)) {
				return;
			}
		}
		initActionFreeRandom(mob);
	}

	/// <summary>
	/// Active humans walk to the object of a random poo drop; inactive ones deal with the first:
	/// item 961 is swept, anything else is picked up and held.
	/// </summary>
	public bool moveActionCleanPoo(AnimalData mob) {
		HumanData human = mob.GetHuman;
		if (human != null) {
			List<DropData.DropInfo> poos = WorldData.DropData.ListPoo(human.NowArea);
			if (poos != null && poos.Count > 0) {
				if (human.IsActive) {
					DropData.DropInfo poo = poos[UnityUtility.RangeRandom(0, poos.Count)];
					if (poo != null) {
						GameObject[] dropObjects = GameObject.FindGameObjectsWithTag(WorldData.TagToString(WorldData.Tag.DropItem));
						if (dropObjects != null && dropObjects.Length > 0) {
							Vector3 point = poo.Point.Point;
							foreach (GameObject dropObject in dropObjects) {
								if (dropObject.transform.position.Equals(point) && dropObject.GetComponent<ZoneDropItem>().ItemId == poo.ItemId) {
									return mob.GotoObject(dropObject);
								}
							}
						}
					}
				} else {
					DropData.DropInfo first = poos[0];
					if (first.ItemId == 961u && WorldData.DropData.Sweeping(human, first.Point)) {
						return true;
					}
					if (WorldData.DropData.Pickup(human, first.Point)) {
						human.SetHandItem(first.Item, true);
						return true;
					}
				}
			}
		}
		return false;
	}

	public void initActionBasket(AnimalData mob) {
		setTargetArea(AreaData.OrchardArea);
	}

	/// <summary>
	/// Farmer costume only, with FruitData enabled: a human with a view walks to a Basket object,
	/// one without takes a basket and starts fruit picking. Returns true even when the conditions
	/// fail.
	/// </summary>
	public bool moveActionBasket(AnimalData mob) {
		HumanData human = mob.GetHuman;
		if (human != null && human.IsFarmerCostume && FruitData.IsEnable) {
			if (human.IsView) {
				return goPurposeObj(human, WorldData.Tag.Basket, null);
			}
			FruitData.GetBasket(human);
			human.StartFruit();
		}
		return true;
	}

	public void initActionStockApple(AnimalData mob) {
		setTargetArea(AreaData.OrchardArea);
	}

	/// <summary>
	/// Mirror of moveActionBasket: without a view the fruit is delivered and the basket step starts
	/// again.
	/// </summary>
	public bool moveActionStockApple(AnimalData mob) {
		HumanData human = mob.GetHuman;
		if (human != null && human.IsFarmerCostume && FruitData.IsEnable) {
			if (human.IsView) {
				return goPurposeObj(human, WorldData.Tag.StockApple, null);
			}
			FruitData.DeliveryFruit(human);
			human.StartBasket();
		}
		return true;
	}

	/// <summary>
	/// Returns farmslist[r] for r from 0 to 7, unknown otherwise.
	/// </summary>
	public static AreaName GetAreaFarm18(int r) {
		if (r >= 0 && r < farmslist.Count) {
			return farmslist[r];
		}
		return AreaName.unknown;
	}

	/// <summary>
	/// Farmers with Rank below 32 get a fixed farm at Rank / 4, so rank 13 gives index 3,
	/// area_farm4. Others keep the farm they stand on or a random one; if that farm's traffic is
	/// above 15, the least busy of the eight is taken, the lowest index on ties.
	/// </summary>
	private AreaName setFarmTableArea(HumanData man) {
		if (man != null) {
			int index;
			if (man.Company == HumanData.Group.Farmer && man.Rank < 32) {
				index = man.Rank / 4;
			} else {
				index = farmslist.FindIndex(f => AreaNameExt.IsEqual(f, man.NowArea));
				if (index < 0) {
					index = UnityUtility.RangeRandom(0, 8);
				}
				if (WorldData.GetAreaTraffic(GetAreaFarm18(index)) > 15) {
					int[] traffic = new int[8];
					int quietest = 0;
					for (int i = 0; i < 8; i++) {
						traffic[i] = WorldData.GetAreaTraffic(GetAreaFarm18(i));
						// quietest == i holds only at i = 0, which seeds the minimum with the
						// first farm's traffic.
						if (quietest == i || traffic[quietest] > traffic[i]) {
							quietest = i;
						}
					}
					index = quietest;
				}
			}
			return GetAreaFarm18(index);
		}
		return AreaName.unknown;
	}

	public void initActionFarmTable(AnimalData mob) {
		setTargetArea(setFarmTableArea(mob.GetHuman));
	}

	/// <summary>
	/// Wheat market steps; travelers finish. Crop day: active farmers holding barley go to the
	/// granary, else sell at a table holding info; others holding barley buy at an empty table.
	/// Inactive humans deliver and continue only as farmers outside night. Plant day: farmers with
	/// item 100 sell at an empty table, else go to the granary; others buy at a table holding info;
	/// inactive humans receive and hold one item 100.
	/// </summary>
	public bool moveActionFarmTable(AnimalData mob) {
		HumanData human = mob.GetHuman;
		if (human != null && !human.IsTraveler) {
			if (WorldData.SaveData.Today.IsWheatCropDay) {
				if (human.IsActive) {
					if (human.IsFarmerCostume) {
						if (human.SetHandBarley()) {
							return mob.StartGranary();
						}
						ZoneFarmTable table = findFarmTable(true);
						if (table != null) {
							return human.GotoObject(table.gameObject, table.SalerMarker.position);
						}
						return moveActionFreeRandom(mob);
					}
					if (human.SetHandBarley()) {
						ZoneFarmTable table = findFarmTable(false);
						if (table != null) {
							return human.GotoObject(table.gameObject, table.BuyerMarker.position);
						}
						return mob.StartFarmTable();
					}
					return false;
				}
				human.ItemDelivery(WorldData.Tag.FarmTable);
				return human.IsFarmerCostume && !WorldData.SaveData.Today.IsNight;
			}
			if (WorldData.SaveData.Today.IsWheatPlantDay) {
				if (human.IsActive) {
					if (human.IsFarmerCostume) {
						if (human.IsHaveItem(100u)) {
							ZoneFarmTable table = findFarmTable(false);
							if (table != null) {
								return human.GotoObject(table.gameObject, table.SalerMarker.position);
							}
							return moveActionFreeRandom(mob);
						}
						return mob.StartGranary();
					}
					ZoneFarmTable buyTable = findFarmTable(true);
					if (buyTable != null) {
						return human.GotoObject(buyTable.gameObject, buyTable.BuyerMarker.position);
					}
					return mob.StartFarmTable();
				}
				uint seedId = 100u;
				human.AddItem(seedId, 1, false);
				human.SetHandItem(seedId, true);
				if (human.IsFarmerCostume) {
					human.AddJobPoint(JobPointData.Type.GetWheatSeed);
					if (WorldData.SaveData.Today.IsAfternoon || WorldData.SaveData.Today.IsEvening) {
						return true;
					}
				}
				return false;
			}
		}
		return false;
	}

	/// <summary>
	/// Picks among tag objects whose Zone matches isExistInfo: the first match is taken, and each
	/// later match replaces it when UnityUtility.Random() is not even, so later zones are favoured;
	/// with three matches the last wins about half the time.
	/// </summary>
	private Zone findZone(WorldData.Tag tag, bool isExistInfo) {
		GameObject[] objects = getFieldObjects(tag);
		if (objects != null && objects.Length > 0) {
			Zone chosen = null;
			foreach (GameObject obj in objects) {
				Zone zone = obj.GetComponent<Zone>();
				if (zone != null && zone.IsExistInfo == isExistInfo) {
					if (chosen == null || UnityUtility.Random() % 2 != 0) {
						chosen = zone;
					}
				}
			}
			return chosen;
		}
		return null;
	}

	private ZoneFarmTable findFarmTable(bool isExistInfo) {
		return findZone(WorldData.Tag.FarmTable, isExistInfo) as ZoneFarmTable;
	}

	/// <summary>
	/// Same selection as findZone over Bazaar objects; with food set, only stalls whose item is
	/// table food or lunch count.
	/// </summary>
	private ZoneBazaar findZoneBazaar(bool isExistInfo, bool food) {
		GameObject[] objects = getFieldObjects(WorldData.Tag.Bazaar);
		if (objects != null && objects.Length > 0) {
			ZoneBazaar chosen = null;
			foreach (GameObject obj in objects) {
				ZoneBazaar bazaar = obj.GetComponent<ZoneBazaar>();
				if (bazaar != null && bazaar.IsExistInfo == isExistInfo) {
					if (food) {
						ItemData item = bazaar.Info.Item;
						if (!item.IsTableFood && !item.IsLunch) {
							continue;
						}
					}
					if (chosen == null || UnityUtility.Random() % 2 != 0) {
						chosen = bazaar;
					}
				}
			}
			return chosen;
		}
		return null;
	}

	public void initActionPutFoodHome(AnimalData mob) {
		HumanData human = mob.GetHuman;
		if (human != null) {
			setTargetArea(human.HomeArea);
		}
	}

	public bool moveActionPutFoodHome(AnimalData mob) {
		return storeFoodTable(mob.GetHuman);
	}

	/// <summary>
	/// Makes sure table food is in hand, taking it from the bag if needed. A human with a view who
	/// is not sitting walks to the chair nearest a random free table; one without a view spends and
	/// eats it at once. Always true, so callMove does not finish the action.
	/// </summary>
	private bool storeFoodTable(HumanData man) {
		if (man != null) {
			ItemData food = man.HandItem;
			if (!food.IsExist || !food.IsTableFood) {
				food = man.FindBagItem(f => f.IsTableFood);
				if (food.IsExist) {
					man.SetHandItem(food, true);
				}
			}
			if (food.IsExist) {
				if (man.IsView) {
					if (!man.IsSitting) {
						GameObject[] tables = WorldData.FindGameObjectsWithTag(WorldData.Tag.Table);
						if (tables != null && tables.Length > 0) {
							List<GameObject> freeTables = new List<GameObject>();
							foreach (GameObject tableObject in tables) {
								ZoneTable zone = tableObject.GetComponent<ZoneTable>();
								if (zone != null && !zone.IsStayCharacter) {
									freeTables.Add(tableObject);
								}
							}
							if (freeTables.Count > 0) {
								GameObject table = freeTables[UnityUtility.RangeRandom(0, freeTables.Count)];
								GameObject[] chairs = WorldData.FindGameObjectsWithTag(WorldData.Tag.Chair);
								if (chairs != null && chairs.Length > 0) {
									GameObject nearest = null;
									float nearestDistance = 0f;
									foreach (GameObject chair in chairs) {
										float distance = Vector3.Distance(table.transform.position, chair.transform.position);
										if (nearest == null || nearestDistance > distance) {
											nearest = chair;
											nearestDistance = distance;
										}
									}
									if (nearest != null) {
										return man.GotoObject(nearest);
									}
								}
							}
						}
					}
				} else {
					man.AddItem(food.Id, -1, false);
					man.EatItem(food.Item);
				}
			}
		}
		return true;
	}

	public void initActionPutFoodTavern(AnimalData mob) {
		setTargetArea(AreaData.PubArea);
	}

	public bool moveActionPutFoodTavern(AnimalData mob) {
		return storeFoodTable(mob.GetHuman);
	}

	public void initActionEatFoodTable(AnimalData mob) {
		setTargetArea(mob.NowArea);
	}

	/// <summary>
	/// Humans with a view go to the nearest free table holding info and its nearest free chair;
	/// others eat a random food found for them. A human not standing then also heads for a purpose
	/// object. Always true.
	/// </summary>
	public bool moveActionEatFoodTable(AnimalData mob) {
		HumanData human = mob.GetHuman;
		if (human != null) {
			List<DropData.DropInfo> foods = WorldData.DropData.FindFoods(human);
			if (foods != null && foods.Count > 0) {
				if (human.IsView) {
					if (gotoViewFoodTable(human)) {
						return true;
					}
				} else {
					DropData.DropInfo food = foods[UnityUtility.RangeRandom(0, foods.Count)];
					if (food != null) {
						WorldData.DropData.FoodEat(human, food.Point);
					}
				}
			}
			if (!human.IsStanding) {
				goRandomPurposeObj(mob);
			}
		}
		return true;
	}

	/// <summary>
	/// Needs an enabled agent. Table distance is taken from each table's ItemPoint, chair distance
	/// from the chosen table's transform.
	/// </summary>
	private bool gotoViewFoodTable(HumanData man) {
		if (man != null && man.IsView) {
			NavMeshAgent agent = man.ViewObject.Agent;
			if (agent != null && agent.enabled) {
				List<ZoneTable> tables = new List<ZoneTable>();
				GameObject[] tableObjects = WorldData.FindGameObjectsWithTag(WorldData.Tag.Table);
				if (tableObjects != null && tableObjects.Length > 0) {
					foreach (GameObject tableObject in tableObjects) {
						ZoneTable zone = tableObject.GetComponent<ZoneTable>();
						if (zone != null && !zone.IsStayCharacter && zone.Info != null) {
							tables.Add(zone);
						}
					}
					if (tables.Count > 0) {
						ZoneTable nearestTable = null;
						float tableDistance = 0f;
						Vector3 position = man.ViewObject.transform.position;
						foreach (ZoneTable table in tables) {
							float distance = Vector3.Distance(table.ItemPoint.Point, position);
							if (nearestTable == null || tableDistance > distance) {
								tableDistance = distance;
								nearestTable = table;
							}
						}
						if (nearestTable != null) {
							GameObject[] chairs = WorldData.FindGameObjectsWithTag(WorldData.Tag.Chair);
							if (chairs != null && chairs.Length > 0) {
								GameObject nearestChair = null;
								float chairDistance = 0f;
								foreach (GameObject chair in chairs) {
									ZoneChair zone = chair.GetComponent<ZoneChair>();
									if (zone != null && !zone.IsStayCharacter) {
										float distance = Vector3.Distance(chair.transform.position, nearestTable.gameObject.transform.position);
										if (nearestChair == null || chairDistance > distance) {
											chairDistance = distance;
											nearestChair = chair;
										}
									}
								}
								if (nearestChair != null) {
									return man.GotoObject(nearestChair);
								}
							}
						}
					}
				}
			}
		}
		return false;
	}

	public void initActionBathing(AnimalData mob) {
		setTargetArea(AreaData.ThermaeArea);
	}

	/// <summary>
	/// A human with a view walks to a Bathing object; one without resets its smell at once.
	/// </summary>
	public bool moveActionBathing(AnimalData mob) {
		HumanData human = mob.GetHuman;
		if (human.IsView) {
			return goPurposeObj(human, WorldData.Tag.Bathing, null);
		}
		human.ResetSmell();
		return true;
	}

	public void initActionBuyFoodBazaar(AnimalData mob) {
		DropData.DropInfo bazaar = WorldData.DropData.FindBazaar(mob.GetHuman, true);
		if (bazaar != null) {
			setTargetArea(bazaar.Point.Area);
		}
	}

	/// <summary>
	/// Active buyers walk to a bazaar stall holding food; inactive ones buy the food sale found for
	/// them, and the action finishes if nothing was bought.
	/// </summary>
	public bool moveActionBuyFoodBazaar(AnimalData mob) {
		HumanData human = mob.GetHuman;
		if (human != null) {
			if (human.IsActive) {
				ZoneBazaar bazaar = findZoneBazaar(true, true);
				if (bazaar != null) {
					return human.GotoObject(bazaar.gameObject, bazaar.BuyerMarker.position);
				}
			} else {
				DropData.DropInfo sale = WorldData.DropData.FindBazaar(human, true);
				if (sale != null && WorldData.DropData.BuyBazaar(human, sale.Point, true) > 0) {
					return true;
				}
			}
		}
		return false;
	}

	public void initActionBuyItemBazaar(AnimalData mob) {
		DropData.DropInfo bazaar = WorldData.DropData.FindBazaar(mob.GetHuman, false);
		if (bazaar != null) {
			setTargetArea(bazaar.Point.Area);
		}
	}

	public bool moveActionBuyItemBazaar(AnimalData mob) {
		HumanData human = mob.GetHuman;
		if (human != null) {
			if (human.IsActive) {
				ZoneBazaar bazaar = findZoneBazaar(true, false);
				if (bazaar != null) {
					return human.GotoObject(bazaar.gameObject, bazaar.BuyerMarker.position);
				}
			} else {
				DropData.DropInfo sale = WorldData.DropData.FindBazaar(human, false);
				if (sale != null && WorldData.DropData.BuyBazaar(human, sale.Point, true) > 0) {
					return true;
				}
			}
		}
		return false;
	}

	public void initActionEatLunch(AnimalData mob) {
	}

	/// <summary>
	/// EatLunch, HugBaby and StarFlower steps do nothing and return true, so callMove does not mark
	/// them Finish.
	/// </summary>
	public bool moveActionEatLunch(AnimalData mob) {
		return true;
	}

	public void initActionHugBaby(AnimalData mob) {
	}

	public bool moveActionHugBaby(AnimalData mob) {
		return true;
	}

	public void initActionStarFlower(AnimalData mob) {
	}

	public bool moveActionStarFlower(AnimalData mob) {
		return true;
	}

	public void initActionPutItem(AnimalData mob) {
	}

	public bool moveActionPutItem(AnimalData mob) {
		return false;
	}

	public void initActionSaleBazaar(AnimalData mob) {
		setTargetArea(AreaName.area_fountainpark);
	}

	/// <summary>
	/// Same lazy one-time load as loadHideFeedPos, for BazaarPos.
	/// </summary>
	private void loadHideBazaarPos() {
		if (listBazaarPos == null) {
			listBazaarPos = new List<Vector3>();
			Dictionary<string, object> json = ResourceLoad.Json("BazaarPos");
			if (json != null) {
				foreach (object entry in json.Values) {
					Dictionary<string, object> pos = (Dictionary<string, object>)entry;
					string x = (string)pos["x"];
					string y = (string)pos["y"];
					string z = (string)pos["z"];
					listBazaarPos.Add(new Vector3(float.Parse(x), float.Parse(y), float.Parse(z)));
				}
			}
		}
	}

	/// <summary>
	/// Only for non-player farmer shop men on a harvest day outside night. With a view they go to
	/// an empty bazaar stall as seller, else wander. Without one they put sale items on free
	/// positions in area_fountainpark, one per position, until items run out or a store fails; all
	/// positions taken means nothing to do.
	/// </summary>
	public bool moveActionSaleBazaar(AnimalData mob) {
		HumanData human = mob.GetHuman;
		if (human != null && !human.IsPlayer && WorldData.SaveData.Today.IsHarvestDay && !WorldData.SaveData.Today.IsNight && WorldData.Companys.Farmers.IsShopMan(human.ManId)) {
			if (human.IsView) {
				ZoneBazaar bazaar = findZone(WorldData.Tag.Bazaar, false) as ZoneBazaar;
				if (bazaar != null) {
					if (human.GotoObject(bazaar.gameObject, bazaar.SalerMarker.position)) {
						return true;
					}
					return moveActionFreeRandom(mob);
				}
			} else {
				loadHideBazaarPos();
				if (listBazaarPos != null && listBazaarPos.Count > 0) {
					List<DropData.DropInfo> sales = WorldData.DropData.GetListBazaar();
					if (sales != null && sales.Count >= listBazaarPos.Count) {
						return true;
					}
					List<Vector3> freePositions = new List<Vector3>(listBazaarPos);
					if (sales != null) {
						freePositions.RemoveAll(spot => sales.FindIndex(sale =>
							sale.Point.Point.x == spot.x && sale.Point.Point.y == spot.y && sale.Point.Point.z == spot.z) >= 0);
					}
					foreach (Vector3 position in freePositions) {
						ItemData item = human.SelectOwnerSaleBazaar();
						if (!item.IsExist) {
							break;
						}
						if (WorldData.DropData.StoreBazaar(human, new GamePoint(AreaName.area_fountainpark, position, Vector3.zero), item.Id) == null) {
							break;
						}
					}
				}
			}
			return true;
		}
		return false;
	}

	public void initActionGambleGibble(AnimalData mob) {
		setTargetArea(AreaData.PubArea);
	}

	/// <summary>
	/// A human with a view walks to a Gibble object; one without plays through
	/// DDCup.GibblePanelNPC.
	/// </summary>
	public bool moveActionGambleGibble(AnimalData mob) {
		HumanData human = mob.GetHuman;
		if (human != null) {
			if (human.IsView) {
				return goPurposeObj(human, WorldData.Tag.Gibble, null);
			}
			WorldData.Companys.DDCup.GibblePanelNPC(human);
		}
		return true;
	}

	public void initActionSmith(AnimalData mob) {
		HumanData human = mob.GetHuman;
		if (human != null) {
			setTargetArea(AreaData.CraftStrikerArea);
		}
	}

	/// <summary>
	/// Active humans walk to a Smith object; inactive ones call PowerupWeaponNPC.
	/// </summary>
	public bool moveActionSmith(AnimalData mob) {
		HumanData human = mob.GetHuman;
		if (human != null) {
			if (mob.IsActive) {
				return goPurposeObj(mob, WorldData.Tag.Smith, null);
			}
			human.PowerupWeaponNPC();
		}
		return true;
	}

	public void initActionInterior(AnimalData mob) {
	}

	/// <summary>
	/// Only for an active player: tries wall, plant, window, mantlepiece and tabletop interior tags
	/// in that order, stopping at the first reachable one.
	/// </summary>
	public bool moveActionInterior(AnimalData mob) {
		HumanData human = mob.GetHuman;
		if (human != null && human.IsPlayer && mob.IsActive) {
			if (goPurposeObj(mob, WorldData.Tag.InteriorWall, null)) {
				return true;
			}
			if (goPurposeObj(mob, WorldData.Tag.InteriorPlant, null)) {
				return true;
			}
			if (goPurposeObj(mob, WorldData.Tag.InteriorWindow, null)) {
				return true;
			}
			if (goPurposeObj(mob, WorldData.Tag.InteriorMantlepiece, null)) {
				return true;
			}
			goPurposeObj(mob, WorldData.Tag.InteriorTabletop, null);
		}
		return true;
	}

	/// <summary>
	/// Writes 8 bytes: result and action as bytes, targetArea as a ushort and talkWho as a uint.
	/// </summary>
	public void SaveToStream() {
		SaveManager.Write(result);
		SaveManager.Write(action);
		SaveManager.Write(targetArea);
		SaveManager.Write(talkWho);
	}

	/// <summary>
	/// Reads one saved action; the stream must be positioned at data written by SaveToStream.
	/// </summary>
	public static ActionData LoadFromStream() {
		return new ActionData();
	}

	/// <summary>
	/// Codes are saved as a byte, so their numbers must not change. StandUp and GetUp have no init
	/// or move method and finish on their first step.
	/// </summary>
	public enum ActionCode : int {
		None = 0,
		Clear = 1,
		PickupItem = 2,
		Fishing = 3,
		Talk = 4,
		DateChase = 5,
		DateLead = 6,
		FreeRandom = 7,
		PickFree = 8,
		Shearing = 9,
		Mine = 10,
		Herb = 11,
		Wheat = 12,
		Vegetable = 13,
		Garden = 14,
		Shed = 15,
		Fodder = 16,
		MakeCheese = 17,
		MatureCheese = 18,
		Loom = 19,
		StockBold = 20,
		MakeCraft = 21,
		StockCraft = 22,
		MakeMedicine = 23,
		StockMedicine = 24,
		MakePerfume = 25,
		ExtractPerfume = 26,
		Flower = 27,
		Tropical = 28,
		Fruit = 29,
		Kitchen = 30,
		Pub = 31,
		ShopWeapon = 32,
		ShopOther = 33,
		ShopFood = 34,
		ShopGift = 35,
		ShopImport = 36,
		ReceiptK = 37,
		ReceiptG = 38,
		LeaderBox = 39,
		GunnerBox = 40,
		Granary = 41,
		Brushing = 42,
		Milking = 43,
		Atrium = 44,
		SitDown = 45,
		StandUp = 46,
		Sleep = 47,
		GetUp = 48,
		ItemGet = 49,
		NormalDelivery = 50,
		CleanPoo = 51,
		Basket = 52,
		StockApple = 53,
		FarmTable = 54,
		PutFoodHome = 55,
		PutFoodTavern = 56,
		EatFoodTable = 57,
		Bathing = 58,
		BuyFoodBazaar = 59,
		BuyItemBazaar = 60,
		EatLunch = 61,
		HugBaby = 62,
		StarFlower = 63,
		SaleBazaar = 64,
		GambleGibble = 65,
		PutItem = 66,
		Smith = 67,
		Interior = 68,
	}

	/// <summary>
	/// Stored as a byte. Moving is set while travelling between areas and Stay during a step in the
	/// goal area; Motion is set by SetWorkingMotion; Finish and Pause both read as IsFinished.
	/// </summary>
	public enum ResultCode : int {
		None = 0,
		Moving = 1,
		Stay = 2,
		Motion = 3,
		Finish = 4,
		Pause = 5,
	}
}
