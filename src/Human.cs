/*
 * Drives a human character in the world, built on Animal, covering its model, weapons, held item,
 * movement speed, animations and every zone action it can take. Create loads a base prefab and
 * initialises it from HumanData. The area, dungeon and battle state hooks decide whether the held
 * item or the weapon models are shown. ZoneAction checks IsCanZoneAction, then routes on the zone
 * tag to a start method. A start method either opens a panel for the player or sets a working
 * motion on humanData, and the matching public End method applies the result. List-panel callbacks
 * put the chosen item in the hand and call the start method again with currentActionZone.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Human : Animal {

	/// <summary>
	/// Base speeds returned by agentSpeed for the player (walking and running) and for the two date
	/// roles. For the player, MoveSpeedItem effects are added on top.
	/// </summary>
	protected const float agentSpeedPlayer = 5.0f;
	protected const float agentSpeedPlayerRunning = 9.0f;
	protected const float agentSpeedDateLeader = 6.0f;
	protected const float agentSpeedDateChaser = 7.0f;

	/// <summary>
	/// The spawned model of the held item and the picture name it was built from. Both are set
	/// together in createHandItemObject and cleared together in RemoveHandItemObject. The name also
	/// serves as the duplicate check and as the key that matches an asynchronous texture load.
	/// </summary>
	protected GameObject handItemObject = null;
	protected string handItemPictureName = null;
	/// <summary>
	/// Animator bool set true when a hand item object is spawned and false when it is destroyed, so
	/// the carrying pose follows the visual object.
	/// </summary>
	static protected readonly string flagNameHaveItem = "haveItem";

	/// <summary>
	/// Set by startStanding and read by finishedStanding when the iTween move completes, to resume
	/// walking to the destination given to StandUp or GetUp.
	/// </summary>
	private Vector3 finishedStandingDestination;
	private bool isStandingAnimation = false;

	// Human 生成
	static public Human Create(HumanData data, Vector3 position, InitializedDelegate initializedDelegate = null) {
		GameObject obj = ResourceLoad.CharacterBase(data.WrapBaseName);
		if (obj != null) {
			obj.transform.position = position;
			Human human = obj.GetComponent<Human>();
			if (human == null) {
				human = obj.AddComponent<Human>();
			}
			human.Initialize(data, initializedDelegate);
			return human;
		}

		return null;
	}

	/// <summary>
	/// Shortcut to the human view of the shared animal data; most members below dereference it
	/// without a null check.
	/// </summary>
	private HumanData humanData { get { return data.GetHuman; } }

	// エリア制御関数

	protected override void startAreaState(State prevState) {
		base.startAreaState(prevState);
		UpdateHandItem();
	}

	/// <summary>
	/// Walking is advanced after the base area processing on each area update.
	/// </summary>
	protected override void procAreaState() {
		base.procAreaState();

		// 歩く
		procWalk();
	}

	protected override void endAreaState(State nextState) {
		base.endAreaState(nextState);
	}

	// ダンジョン制御関数

	protected override void startDungeonState (State prevState) {
		base.startDungeonState(prevState);

		loadExploreWeapon();
	}

	protected override void endDungeonState (State nextState) {
		base.endDungeonState(nextState);
	}

	// 戦闘制御関数

	protected override void startBattleState (State prevState) {
		base.startBattleState (prevState);
		
		RemoveHandItemObject();
	}
	
	protected override void endBattleState (State nextState) {
		base.endBattleState (nextState);

		UpdateHandItem();
	}


	/// <summary>
	/// Priority order: date leader, date chaser, live player (not IsDeadViewPC), then the base
	/// value. A running player gets 9 plus MoveSpeedItem.EffectValue2, while a walking player gets
	/// 5 plus EffectValue. With EffectValue2 = 2, a running player moves at 11.
	/// </summary>
	protected override float agentSpeed {
		get {
			if (humanData.IsDateLeader) {
				return agentSpeedDateLeader;
			} else if (humanData.IsDateChaser) {
				return agentSpeedDateChaser;
			} else if (humanData.IsPlayer && humanData.IsDeadViewPC == false) {
				if (data.IsRunning) {
					float speed = agentSpeedPlayerRunning;
					ItemData item = humanData.MoveSpeedItem;
					if (item.IsExist) {
						speed += humanData.MoveSpeedItem.EffectValue2;
					}
					return speed;
				} else {
					float speed = agentSpeedPlayer;
					ItemData item = humanData.MoveSpeedItem;
					if (item.IsExist) {
						speed += humanData.MoveSpeedItem.EffectValue;
					}
					return speed;
				}
			} else {
				return base.agentSpeed;
			}
		}
	}

	/// <summary>
	/// The cast relies on initializeAnimalModel having stored a HumanModel in animalModel.
	/// </summary>
	private HumanModel humanModel { get { return (HumanModel)animalModel; } }
	public HumanModel HumanModel { get { return humanModel; } }
	
	/// <summary>
	/// Reuses a HumanModel already on the object and adds one only when none exists; it runs only
	/// while animalModel is unset.
	/// </summary>
	protected override void initializeAnimalModel() {
		if (animalModel == null) {
			animalModel = gameObject.GetComponent<HumanModel>();
			if (animalModel == null) {
				animalModel = gameObject.AddComponent<HumanModel>();
			}
		}
	}
	
	private GameObject body { get { return humanModel.FindBodyModel();  } }
	private bool isLoadedModel { get { return humanModel.IsLoadedModel;  } }

	// モデル関連
	protected override void createModel() {

		HumanData humanData = this.humanData;
		humanModel.CreateModel(humanData.WrapAppearance, humanData.WrapCostumeId, humanData.WrapAccessory, humanData.WrapFaceBaseType, humanData.WrapFacePartsType, modelLoaded);
	}
	
	/// <summary>
	/// The hand item can only be attached once a model exists, because ItemTarget is looked up in
	/// the loaded model.
	/// </summary>
	protected override void setModel(GameObject model) {
		base.setModel(model);
		UpdateHandItem();
	}

	/// <summary>
	/// Reloads accessories against the currently viewed costume, so it should be called after
	/// costume or accessory data changes.
	/// </summary>
	public void ReloadAccessoryModel() {
		humanModel.LoadAccessoryModel(humanData.ViewCostume, humanData.Accessory);
	}
	
	// 行動関連

	private void loadExploreWeapon() {
		// Existing weapon models are cleared first, because this runs both on dungeon entry and on
		// revival and would otherwise stack models.
		RemoveWeaponModel();
		
		WeaponData weapon = Data.Weapon;
		if (weapon.IsExist) {
			bool isEventDungeon = AreaData.IsEventDungeon(Data.NowArea);
			string weaponName = isEventDungeon ? weapon.EventRightModelName : weapon.RightModelName;

			// An empty right model name skips the right side only; the left model is still
			// considered below.
			if (!string.IsNullOrEmpty(weaponName)) {
				switch (weapon.Stance) {
				case WeaponStance.OneHand:
				case WeaponStance.DuelWield:
					switch (weapon.Attribute) {
					case WeaponAttribute.Slash: {
							AddWeaponModel(AnimalModel.Region.RightSlash, weaponName);
							break;
						}
					case WeaponAttribute.Blow: {
							AddWeaponModel(AnimalModel.Region.RightBlow, weaponName);
							break;
						}
					case WeaponAttribute.Shoot: {
							AddWeaponModel(AnimalModel.Region.RightShoot, weaponName);
							break;
						}
					}
					break;
				case WeaponStance.TwoHand:
					switch (weapon.Attribute) {
					case WeaponAttribute.Slash: {
							AddWeaponModel(AnimalModel.Region.BackSlash, weaponName);
							break;
						}
					case WeaponAttribute.Blow: {
							AddWeaponModel(AnimalModel.Region.BackBlow, weaponName);
							break;
						}
					case WeaponAttribute.Shoot: {
							AddWeaponModel(AnimalModel.Region.BackShoot, weaponName);
							break;
						}
					}
					break;
				}
			}
			
			// The left model is resolved independently, so a weapon may have a left model, a right
			// model, both or neither.
			string leftName = isEventDungeon ? weapon.EventLeftModelName : weapon.LeftModelName;

			if (!string.IsNullOrEmpty(leftName)) {
				switch (weapon.Stance) {
				case WeaponStance.OneHand:
				case WeaponStance.TwoHand:
					AddWeaponModel(AnimalModel.Region.LeftHand, leftName);
					break;
				case WeaponStance.DuelWield:
					switch (weapon.Attribute) {
					case WeaponAttribute.Slash: {
							AddWeaponModel(AnimalModel.Region.LeftSlash, leftName);
							break;
						}
					case WeaponAttribute.Blow: {
							AddWeaponModel(AnimalModel.Region.LeftBlow, leftName);
							break;
						}
					case WeaponAttribute.Shoot: {
							AddWeaponModel(AnimalModel.Region.LeftShoot, leftName);
							break;
						}
					}
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Swaps eyebrow, eye and mouth textures for the given expressions, using the human's
	/// appearance and face part type.
	/// </summary>
	public void ChangeFaceParts(HumanData.Expression exEyebrow, HumanData.Expression exEyes, HumanData.Expression exMouse) {
		humanModel.SetFacePartsTexture(humanData.Appearance, humanData.GetFacePartsType, exEyebrow, exEyes, exMouse);
	}

	/// <summary>
	/// A freshly loaded hair prefab needs its color applied again, so the custom hair color follows
	/// the load.
	/// </summary>
	public void UpdateHairStyle() {
		humanModel.LoadHairPrefab(humanData.ViewCostumeId, humanData.HairStyle);
		humanModel.SetHairColor(humanData.CustomHairColor);
	}	

	/// <summary>
	/// Beard color follows the hair color, so the beard is refreshed whenever the hair color
	/// changes.
	/// </summary>
	public void UpdateHairColor() {
		humanModel.SetHairColor(humanData.CustomHairColor);
		UpdateBeard();
	}	

	public void UpdateBeard() {
		humanModel.SetBeard(humanData.CurrentBeard, humanData.CustomHairColor);
	}	

	/// <summary>
	/// Outside battle the weapon layer is used. In battle only characters with a battleMember use
	/// it, and others fall back to the base layer.
	/// </summary>
	public override int GetAnimationLayer() {
		if (currentState == State.Battle) {
			// 戦闘中はBattleMember以外は使えない
			if (battleMember != null) {
				return Data.WeaponLayer;
			} else {
				return base.GetAnimationLayer();
			}
		} else {
			return Data.WeaponLayer;
		}
	}

	/// <summary>
	/// Babies never receive the base walking animation flag.
	/// </summary>
	protected override void setWalking(bool enabled) {
		if (humanData.IsBaby == false) {
			base.setWalking(enabled);
		}
	}

	/// <summary>
	/// Sets the animator flag directly rather than going through the base implementation.
	/// </summary>
	protected override void setRunning(bool enabled) {
		AnimatorSetBool("running", enabled);
	}
	
	// スイム
	public override void SetSwimming(bool enabled) {
		base.SetSwimming(enabled);
		
		if (enabled) {
			if (IsPlayer == false) {
				RemoveHandItem();
			}
		}
	}
	
	// バトル開始
	public override void BattleStartAnimation(MatchData.Group matchGroup) {
		base.BattleStartAnimation(matchGroup);
		AnimatorSetBool("battle", true);
	}

	// バトル終了
	public override void BattleEndAnimation() {
		base.BattleEndAnimation();
		AnimatorSetBool("battle", false);
	}

	// 死亡開始
	public override void DieAnimation(bool isTransition, bool IsMatch) {
		AnimatorSetBool("die", true);
		HumanData human = data == null ? null : data.GetHuman;
		if (human != null && human.IsAdult == true && IsMatch == true) {
			AnimatorPlay("pvp_loser");
		}
		else {
			if (isTransition == true) {
				AnimatorPlay("die");
			} else {
				AnimatorPlay("die_idle");
			}
			humanData.ChangeFace(13);
		}
		RemoveWeaponModel();
	}
	
	// 復活
	public override void RevivalAnimation() {
		AnimatorSetBool("die", false);
		humanData.ChangeFace(1);
		// Weapons come back only in the dungeon state, the only state in which loadExploreWeapon
		// shows them.
		if (currentState == State.Dungeon) {
			loadExploreWeapon();
		}
		StandAnimation();
	}

	// アイテム持たせる目標
	public Transform ItemTarget {
		get {
			if (isLoadedModel == true) {
				Transform region = humanModel.FindRegionTarget(AnimalModel.Region.RightHand);
				if (region != null ) {	
					return region.Find("ItemTarget");
				}
			}
			return null;
		}
	}
	
	// ハンドモデル
	protected void createHandItemObject(ItemData handItem) {

		// 同じIdは生成しない
		if (handItemPictureName != null && handItemPictureName.Equals(handItem.PictureName)) {
			return;
		}

		Transform itemTarget = ItemTarget;
		if (itemTarget != null) {

			// Any previous item object is destroyed first, which also clears handItemPictureName,
			// so the null check below holds.
			RemoveHandItemObject();

			if (handItemObject == null) {
				GameObject obj = ResourceLoad.Item(handItem.Size, itemTarget);
				if (obj != null) {
					handItemObject = obj;
					handItemPictureName = handItem.PictureName;
					// The item object takes the target's layer so it renders with the character.
					UnityUtility.SetLayer(obj, itemTarget.gameObject.layer);
					AnimatorSetBool(flagNameHaveItem, true);

					// トーク中に生成された場合はライトの影響を受けないようにする
					if (areaRoot.TalkPanel != null) {
						FaceCamera faceCamera = null;
						if (areaRoot.TalkPanel.RightAnimalId == data.AnimalId) {
							faceCamera = areaRoot.TalkPanel.GetFaceCamera(TalkPanel.TalkSide.Right);
						} else if (areaRoot.TalkPanel.LeftAnimalId == data.AnimalId) {
							faceCamera = areaRoot.TalkPanel.GetFaceCamera(TalkPanel.TalkSide.Left);
						}
						
						if (faceCamera != null) {
							LookAtCamera lookAtCamera = obj.GetComponent<LookAtCamera>();
							if (lookAtCamera != null) {
								lookAtCamera.SetTarget(faceCamera.Camera);
							}
						}
					}

					// 高解像度テクスチャの読み込み
					GameSystem.Instance.AssetBundleManager.LoadItemTexture(handItemPictureName, loadHandTextureFinished);
				}
			}
		}
	}
	
	/// <summary>
	/// Applies the loaded texture only if its name still matches the current picture name. This way
	/// a load that finishes after the item changed or was removed is dropped.
	/// </summary>
	private void loadHandTextureFinished(Object mainAsset) {
		if (mainAsset != null) {
			if (handItemPictureName != null && handItemPictureName.Equals(mainAsset.name) == true) {
				MeshRenderer meshRenderer = handItemObject != null ? handItemObject.GetComponentInChildren<MeshRenderer>() : null;
				if (meshRenderer != null) {
					meshRenderer.material.mainTexture = mainAsset as Texture;
				}
			}
		}
	}

	/// <summary>
	/// Only destroys the visual object and clears the carrying flag; the held item in humanData is
	/// untouched. Contrast RemoveHandItem, which goes through humanData.
	/// </summary>
	public void RemoveHandItemObject() {
		if (handItemObject != null) {
			UnityEngine.Object.Destroy (handItemObject);
			handItemObject = null;
			handItemPictureName = null;
			AnimatorSetBool (flagNameHaveItem, false);
		}
	}
	
	public void RemoveHandItem() {
		humanData.RemoveHandItem(true);
	}
	
	/// <summary>
	/// Keeps the visual in step with the data outside dungeon and battle. Once the root model
	/// exists, a standing human holding an item gets the object and every other case removes it.
	/// For example, a human who sits down while holding an item has the object removed. Many
	/// end-of-action methods call this after changing the held item.
	/// </summary>
	public void UpdateHandItem() {
		if (humanData.IsDungeon == false && humanData.IsBattle == false) {
			if (humanModel.IsExistRootModel == true) {
				ItemData item = humanData.HandItem;
				if (humanData.IsStanding == true && item.IsExist == true) {
						createHandItemObject(item);
				} else {
					RemoveHandItemObject();
				}
			}
		}
	}
	
	// 置く
	private GamePoint nowPoint {
		get {
			humanData.UpdateViewPC();
			return humanData.NowPoint;
		}
	}
	
	/// <summary>
	/// Requires standing and holding an item. The player cannot drop inside a DropItem zone, while
	/// an NPC cannot drop inside any zone.
	/// </summary>
	public bool IsCanPutItemAction {
		get {
			if (humanData.IsStanding) {
				ItemData item = humanData.HandItem;
				if (item.IsExist) {
					if (IsPlayer) {
						if (IsStayZoneTag(WorldData.Tag.DropItem) == false) {
							return true;
						}
					} else {
						if (IsStayZone() == false) {
							return true;
						}
					}
				}
			}
			return false;
		}
	}
	
	/// <summary>
	/// Item id 960 cannot be put down this way. The drop is registered in WorldData.DropData before
	/// the motion starts, and the returned DropInfo is carried by the motion to EndPutItemAction.
	/// </summary>
	public bool StartPutItemAction() {
		ItemData item = humanData.HandItem;
		if (item.IsExist) {
			if (item.Id == 960) {
				return false;
			}
			DropData.DropInfo info = WorldData.DropData.Add(humanData, nowPoint, item.Id);
			if (info != null) {
				humanData.StartPutItem();
				humanData.SetWorkingMotion (AnimalData.WorkingMotions.PutItem, info, ActionData.ActionCode.PutItem);
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Adds the registered drop to the area scene, refreshes the hand, and plays the effect and
	/// sound at the drop point.
	/// </summary>
	public void EndPutItemAction(DropData.DropInfo info) {
		AreaController.Instance.AddDropItem(info);

		UpdateHandItem();

		// エフェクト
		Effect effect = Effect.Create("putitem", 10);
		if (effect != null) {
			effect.transform.position = info.Point.Point;
		}
		playAnimalSE("se_put");
	}
	
	/// <summary>
	/// Only the player gets the item-get display; the AreaRoot is looked up on each call.
	/// </summary>
	private void showItemGet(ItemData item) {
		if (IsPlayer) {
			AreaRoot areaRoot = AreaRoot.FindAreaRoot();
			if (areaRoot != null) {
				areaRoot.ShowItemGet(item);
			}
		}
	}
	
	/// <summary>
	/// With room for one more of the item, it goes into the hand and a rare or normal get motion
	/// plays when motionOn is set. Without room, it is placed on the ground and the human just
	/// stands. Items that do not exist are ignored.
	/// </summary>
	public void StartItemGetAction(ItemData item, bool motionOn = true) {
		if (item.IsExist) {
			if (humanData.IsLimitStackItem(item.Id, 1) == false) {
				
				humanData.SetHandItem(item, true);
				
				if (motionOn) {
					if (item.IsHighQuality) {
						humanData.SetWorkingMotion (AnimalData.WorkingMotions.RareItemGet, item, ActionData.ActionCode.ItemGet);
					}
					else {
						humanData.SetWorkingMotion (AnimalData.WorkingMotions.NormalItemGet, item, ActionData.ActionCode.ItemGet);
					}
				}
				
				showItemGet(item);
			}
			else {
				// ストック制限で地面に配置する
				dropItemLimit(item);
				if (motionOn) {
					StandAnimation();
				}
			}
		}
	}

	public void EndItemGetMotion(ItemData item) {
	}

	/// <summary>
	/// Drops an item at the current point when the stack is full and tells the player with a short
	/// alert naming the item.
	/// </summary>
	private void dropItemLimit(ItemData item) {
		if (item.IsExist) {
			DropData.DropInfo info = WorldData.DropData.Add(humanData, nowPoint, item.Id);
			if (info != null) {
				AreaController.Instance.AddDropItem(info);
			}
			
			if (IsPlayer) {
				string text = string.Format(SystemTextExt.GetText(SystemText.ItemLimitDrop), item.Name);
				areaRoot.MainPanel.ShowMicroAlert(text);
			}
		}	
	}

	// 行動
	public override bool ZoneAction(Zone zone) {
		if (IsCanZoneAction(zone) == true) {
			prepareZoneAction(zone);

			WorldData.Tag tag = zone.Tag;
			switch (tag) {
			case WorldData.Tag.MakeCheese:
				return startMakeCheeseAction(zone);
				
			case WorldData.Tag.MatureCheese:
				return startMatureCheeseAction(zone);
				
			case WorldData.Tag.Loom:
				return startLoomAction(zone);
				
			case WorldData.Tag.MakeCraft:
				return startMakeCraftAction(zone);
				
			case WorldData.Tag.MakeMedicine:
				return startMakeMedicineAction(zone);
				
			case WorldData.Tag.DropItem:
				return startDropItemAction(zone as ZoneDropItem);
					
			case WorldData.Tag.Feed:
				return startFeedAction(zone as ZoneFeed);
				
			case WorldData.Tag.Fodder:
				return startFodderAction(zone);
				
			case WorldData.Tag.Fishing:
				return startFishingAction(zone);
				
			case WorldData.Tag.Fruit:
				return startFruitAction(zone);
				
			case WorldData.Tag.Granary:
				return startGranaryAction(zone as ZoneGranary);
				
			case WorldData.Tag.MakePerfume:
				return startMakePerfumeAction(zone);
				
			case WorldData.Tag.ExtractPerfume:
				return startExtractPerfumeAction(zone);
				
			case WorldData.Tag.Kitchen:
				return startKitchenAction(zone);
				
			case WorldData.Tag.FarmTable:
				return startFarmTableAction(zone as ZoneFarmTable);

			case WorldData.Tag.Bazaar:
				return startBazaarAction(zone as ZoneBazaar);

			case WorldData.Tag.BlastFurnace:
				return startBlastFurnaceAction(zone);
				
			case WorldData.Tag.Board1:
			case WorldData.Tag.Board2:
			case WorldData.Tag.Board3:
			case WorldData.Tag.Board4:
			case WorldData.Tag.Board5:
			case WorldData.Tag.Board6:
			case WorldData.Tag.Board7:
				return startBoardAction(tag);
				
			case WorldData.Tag.FarmPlate:
				return startFarmPlateAction();
				
			case WorldData.Tag.Basket:
				return startBasketAction(zone);
				
			case WorldData.Tag.StockApple:
				return startStockAppleAction(zone);
				
			// The book shelf opens a list for the player; an NPC only plays a work motion with no
			// action code.
			case WorldData.Tag.BookShelf:
				// とりあえず本棚は動作だけで充分
				if (IsPlayer) {
					root.AddBookListPanel();
				} else {
					Data.SetWorkingMotion (AnimalData.WorkingMotions.WorkTop, null, ActionData.ActionCode.None);
				}
				return true;

			case WorldData.Tag.Table:
				return startTableAction(zone as ZoneTable);

			case WorldData.Tag.Plant:
				return startPlantAction(zone);

			case WorldData.Tag.Mine:
				return startMineAction(zone);

			case WorldData.Tag.Herb:
				return startHerbAction(zone);

			case WorldData.Tag.StarFlower: 
				return startStarFlowerAction(zone);

			case WorldData.Tag.Garden:
			case WorldData.Tag.TropicalBee:
			case WorldData.Tag.TropicalFruit:
			case WorldData.Tag.TropicalFlower:
			case WorldData.Tag.AtriumFlower1:
			case WorldData.Tag.AtriumFlower2:
			case WorldData.Tag.Vegetable:
			case WorldData.Tag.Wheat:
			case WorldData.Tag.HouseWheat:
			case WorldData.Tag.HouseVegetable:
				return startGardenAction(zone as ZoneGarden);

			case WorldData.Tag.Shop1:
			case WorldData.Tag.Shop2:
			case WorldData.Tag.Shop3:
			case WorldData.Tag.Shop4:
			case WorldData.Tag.Shop5:
			case WorldData.Tag.Shop6: {
					// Shop tags must be contiguous in the enum: the shop id is the offset from
					// Shop1 plus one, so Shop3 gives id 3.
					uint shopId = (uint)(tag - WorldData.Tag.Shop1) + 1;
					return startShopAction(shopId);
				}

			case WorldData.Tag.Delivery:
				return startDeliveryAction(zone);

			case WorldData.Tag.Smith:
				return startSmithAction();
				
			case WorldData.Tag.Tournament1:
				// The panel mode depends on whether today falls in a DD cup year.
				if (IsPlayer) {
					// イヤーシステムステージ
					if (WorldData.SaveData.Today.IsDDCupYear) {
						root.AddTournamentPanel(TournamentPanel.Mode.DDCup);
					} else {
						root.AddTournamentPanel(TournamentPanel.Mode.KnightsChivalric);
					}
					return true;
				}
				break;
				
			case WorldData.Tag.Tournament2:
				return startTournament2Action();
				
			case WorldData.Tag.League:
				return startLeagueAction();

			case WorldData.Tag.Gibble:
				if (IsPlayer) {
					root.AddGibbleListPanel();
				} else {
					// とりあえずNPCがやっても動作のみ
					WorldData.Companys.DDCup.GibblePanelNPC(humanData);
				}
				return true;
				
			case WorldData.Tag.Receipt1:
				return startReceipt1Action();
				
			case WorldData.Tag.Receipt2:
				return startReceipt2Action();
				
			case WorldData.Tag.Engage:	// 結婚式受付
				if (IsPlayer) {
					// 結婚式予約受付
					root.AddWeddingReservationPanel(null);
					return true;
				}
				break;
				
			case WorldData.Tag.Chair:
				return startChairAction(zone as ZoneChair);
				
			case WorldData.Tag.Bed:
				return startBedAction(zone as ZoneBed);
				
			case WorldData.Tag.Register: {
					// プレイヤーのみ
					if (IsPlayer) {
						root.AddRegisterPanel();
						return true;
					}
				}
				break;
				
			case WorldData.Tag.StairUp:
			case WorldData.Tag.StairDown:
				return startStairAction(zone as ZoneStair);
				
			case WorldData.Tag.Bathing:
				return startBathingAction(zone);

			case WorldData.Tag.Map:
				// プレイヤーのみ
				if (IsPlayer) {
					root.AddMapPanel();
					return true;
				}
				break;

			case WorldData.Tag.CostumeGacha:
				if (IsPlayer) {
					root.AddCostumeGachaPanel();
					return true;
				}
				break;

			case WorldData.Tag.ItemRecycle:
				if (IsPlayer) {
					root.AddItemToAmberListPanel(null);
					return true;
				}
				break;

			case WorldData.Tag.TradeShop1:
				if (IsPlayer) {
					root.AddTradeShopListPanel(3200, null, null);
					return true;
				}
				break;

			case WorldData.Tag.FightGacha:
				if (IsPlayer) {
					root.AddFightGachaPanel();
					return true;
				}
				break;

			case WorldData.Tag.WeaponRecycle:
				if (IsPlayer) {
					root.AddWeaponRecycleListPanel(null);
					return true;
				}
				break;

			case WorldData.Tag.TradeShop3:
				if (IsPlayer) {
					root.AddTradeShopListPanel(3202, null, null);
					return true;
				}
				break;

			// ここから下は関数を呼ばない
			case WorldData.Tag.Counter:
			case WorldData.Tag.Cabinet:
			case WorldData.Tag.TavernKitchen:
			case WorldData.Tag.ImuBed:
			case WorldData.Tag.Purpose:
				break;

			case WorldData.Tag.InteriorWall:
			case WorldData.Tag.InteriorPlant:
			case WorldData.Tag.InteriorWindow:
			case WorldData.Tag.InteriorMantlepiece:
			case WorldData.Tag.InteriorTabletop:
				return startInteriorAction(zone as ZoneInterior);

			case WorldData.Tag.Incubator:
				if (IsPlayer) {
					root.AddIncubatorPanel();
					return true;
				}
				break;

			case WorldData.Tag.AdsItem:
				if (IsPlayer) {
					root.AddShopPanel(125, null);
					return true;
				}
				break;
			}

			// ドアプレート
			if (WorldData.IsDoorPlateTag(tag)) {
				if (IsPlayer) {
					root.AddDoorPlatePanel(zone.GetComponent<ZoneDoorPlate>());
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// A null zone or one without an action name for this human is rejected. Listed tags use their
	/// own predicate, and every other tag is accepted here. Player-only restrictions for those
	/// other tags are enforced later by ZoneAction.
	/// </summary>
	public override bool IsCanZoneAction(Zone zone) {
		if (zone != null) {
			// 行動名なし
			if (zone.GetActionName(humanData) == null) {
				return false;
			}

			WorldData.Tag tag = zone.Tag;
			switch (tag) {
			case WorldData.Tag.Delivery:
				return isCanDeliveryAction;
				
			case WorldData.Tag.Tournament2:
				return isCanTournament2Action;
				
			case WorldData.Tag.League:
				return isCanLeagueAction;
				
			case WorldData.Tag.MakeCheese:
				return isCanMakeCheeseAction;
				
			case WorldData.Tag.MatureCheese:
				return isCanMatureCheeseAction;
				
			case WorldData.Tag.Loom:
				return isCanLoomAction;

			case WorldData.Tag.MakeCraft:
				return isCanMakeCraftAction;

			case WorldData.Tag.MakeMedicine:
				return isCanMakeMedicineAction;

			case WorldData.Tag.MakePerfume:
				return isCanMakePerfumeAction;
				
			case WorldData.Tag.ExtractPerfume:
				return isCanExtractPerfumeAction;
				
			case WorldData.Tag.Kitchen:
				return isCanKitchenAction;
			
			case WorldData.Tag.BlastFurnace:
				return isCanBlastFurnaceAction;

			case WorldData.Tag.Garden:
			case WorldData.Tag.TropicalBee:
			case WorldData.Tag.TropicalFruit:
			case WorldData.Tag.TropicalFlower:
			case WorldData.Tag.AtriumFlower1:
			case WorldData.Tag.AtriumFlower2:
			case WorldData.Tag.Vegetable:
			case WorldData.Tag.Wheat:
			case WorldData.Tag.HouseWheat:
			case WorldData.Tag.HouseVegetable:
				return isCanGardenAction(zone);
				
			case WorldData.Tag.Fodder:
				return isCanFodderAction;
				
			case WorldData.Tag.Fruit:
				return isCanFruitAction;
				
			case WorldData.Tag.Chair:
				return isCanChairAction(zone as ZoneChair);
				
			case WorldData.Tag.Bed:
				return isCanBedAction(zone as ZoneBed);
				
			case WorldData.Tag.Granary:
				return isCanGranaryAction(zone as ZoneGranary);
				
			case WorldData.Tag.StarFlower:
				return isCanStarFlowerAction(zone as ZoneStarFlower);

			case WorldData.Tag.InteriorWall:
			case WorldData.Tag.InteriorPlant:
			case WorldData.Tag.InteriorWindow:
			case WorldData.Tag.InteriorMantlepiece:
			case WorldData.Tag.InteriorTabletop:
				return isCanStarInteriorAction(zone as ZoneInterior);
				
			case WorldData.Tag.Incubator:
				return isCanIncubatorAction;

			case WorldData.Tag.AdsItem:
				return isCanAdsAction;
				
			case WorldData.Tag.Basket:
				return isCanBasketAction;
				
			case WorldData.Tag.StockApple:
				return isCanStockAppleAction;

			case WorldData.Tag.Table:
				return isCanTableAction(zone as ZoneTable);
				
			default:
				return true;
			}
		}

		return false;
	}
	
	// 毛刈り

	// 毛刈り可
	public bool IsCanShearing(Mofu mofu) {
		if (mofu != null) {
			if (mofu.MofuData.IsNaked == false) {
				return true;
			}
		}
		
		return false;
	}
	
	// 毛刈り開始
	public bool StartShearing(Mofu mofu) {
		if (IsCanShearing(mofu) == true) {
			// 疲労困憊
			if (humanData.IsFatigueMax && IsPlayer) {
				AlertPanel panel = root.AddAlertPanel(AbstractRoot.AlertType.Small, SystemTextExt.GetText(SystemText.ShearingFatigueError),
				                                      new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.OK), gameObject, "alertOKButtonClick", true, AtlasImage.button_foot_green));
				return false;
			}
			
			if (mofu.StartShearing(humanData) == true) 
			{
				transform.LookAt(mofu.transform.position);
				StopWalk();
				RemoveHandItem();
				
				if (IsPlayer) {
					humanData.StartShearing(AreaName.unknown);
				}
				if (mofu.MofuData.IsInMonster == false) {
					humanData.SetWorkingMotion (AnimalData.WorkingMotions.ShearingNormal, mofu.MofuData, ActionData.ActionCode.Shearing);
				} else {
					humanData.SetWorkingMotion (AnimalData.WorkingMotions.ShearingMonster, mofu.MofuData, ActionData.ActionCode.None);
				}
				return true;
			}
		}
		
		return false;
	}
	
	// 毛刈り終了
	public void EndShearing(MofuData mofuData) {
		if (mofuData != null) {
			Mofu mofu = mofuData.MofuObject;
			if (mofu != null) {
				mofu.EndShearing(humanData);
			}
		}
	}

	// ブラッシング可
	public bool IsCanBrushing(Lada lada) {
		if (lada != null && lada.Data.IsView && lada.Data.Happy <= 4) {
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Only the item's visual is removed here, so EndBrushing can restore it from the unchanged
	/// data.
	/// </summary>
	public void StartBrushing(Lada lada) {
		if (IsCanBrushing(lada) == true) {
			if (lada.Brushing(humanData) == true) {
				RemoveHandItemObject();
				transform.LookAt(lada.transform.position);
				StopWalk();
				humanData.StartBrushing();
				humanData.SetWorkingMotion (AnimalData.WorkingMotions.WorkMiddle, null, ActionData.ActionCode.None);
				playAnimalSE("se_brush");
			}
		}
	}
	
	// ブラッシング終了
	public void EndBrushing() {
		UpdateHandItem();
	}
	
	// 搾乳可
	public bool IsCanMilking(Lada lada) {
		if ((lada != null) && lada.Data.IsView && lada.Data.Happy > 0 && lada.LadaData.IsMilkArea) {
			return true;
		}
		
		return false;
	}

	public void StartMilking(Lada lada) {
		if (IsCanMilking(lada) == true) {
			RemoveHandItem();
			transform.LookAt(lada.transform.position);
			StopWalk();
			humanData.StartMilking();
			// The result of lada.Milking is carried by the motion and comes back as the item
			// passed to EndMilking.
			humanData.SetWorkingMotion (AnimalData.WorkingMotions.WorkBottom, lada.Milking(humanData), ActionData.ActionCode.Milking);
			playAnimalSE("se_milk");
		}
	}
	
	// 搾乳終了
	public void EndMilking(ItemData item) {
		// アイテム取得アニメ
		if (item.IsExist) {
			StartItemGetAction(item);
		} else {
			if (IsPlayer) {
				root.AddAlertPanel (AbstractRoot.AlertType.Small, SystemTextExt.GetText(SystemText.MilkNotGet),
				                    new AlertPanel.ButtonParam (SystemTextExt.GetText (SystemText.OK), gameObject, "alertOKButtonClick", true, AtlasImage.button_foot_green));
			}
		}
	}

	// 赤子を抱っこする行動の始め
	public bool IsCanHugBabyAction(Human baby) {
		if (baby != null && baby.Data.IsView) {
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Resets the current action, removes only the item visual, faces the baby and stops. The baby
	/// is then parented to ItemTarget with zeroed local transform and its name plate hidden, until
	/// EndHugBabyAction reverses this.
	/// </summary>
	public void StartHugBabyAction(Human baby) {
		if (IsCanHugBabyAction(baby) == true) {
			humanData.ResetAction();

			// ハンドアイテム取り除き
			RemoveHandItemObject();
			
			// 赤子の方向を向かせ、立ち止まる
			transform.LookAt(baby.transform.position);
			StopWalk();
			
			humanData.SetWorkingMotion (AnimalData.WorkingMotions.HugBaby, baby, ActionData.ActionCode.HugBaby);
			
			// 赤子を抱っこ
			baby.transform.parent = ItemTarget;
			baby.transform.localPosition = Vector3.zero;
			baby.transform.localEulerAngles = Vector3.zero;
			
			baby.AnimatorSetBool("hug_baby", true);

			baby.IsShowNamePlate = false;
		}
	}
	
	/// <summary>
	/// The baby goes back under the area's character parent and is snapped to its own NowPoint
	/// position and angle before the hugger's hand item is restored.
	/// </summary>
	public void EndHugBabyAction(Human baby) {
		if (baby != null) {

			// 赤子の抱っこを解除
			baby.transform.parent = AreaController.Instance.CharactersParent;
			baby.transform.position = baby.Data.NowPoint.Point;
			baby.transform.eulerAngles = baby.Data.NowPoint.Angle;
			
			baby.AnimatorSetBool("hug_baby", false);
			
			baby.IsShowNamePlate = true;

			// 自分のハンドアイテムを元に戻す
			UpdateHandItem();
		}
	}
	
	// 座ったり寝たり立ったりのアニメーションのモードに入っているか？
	public override bool IsStandingAnimation { get { return isStandingAnimation; } }
	
	/// <summary>
	/// Eases the body onto the marker's position and rotation over duration. The target yaw is
	/// offset by 5 degrees, so a marker at 90 gives 95. Adults use easeOutQuart and others
	/// easeInQuad. The agent is disabled during the tween, and the "finishedStanding" name is
	/// called by iTween on completion.
	/// </summary>
	private void startStanding(Transform marker, float duration, Vector3 position) {
		Vector3 direction = marker.eulerAngles;
		direction.y += 5.0f;
		
		iTween.EaseType ease = humanData.IsAdult ? iTween.EaseType.easeOutQuart : iTween.EaseType.easeInQuad;
		iTween.RotateTo(gameObject, iTween.Hash("rotation", direction, "time", duration, "easetype", ease));
		iTween.MoveTo(gameObject, iTween.Hash("position", marker.position, "time", duration, "easetype", ease, "oncomplete", "finishedStanding"));
		
		finishedStandingDestination = position;
		AgentEnabled = false;
		isStandingAnimation = true;
	}
	
	/// <summary>
	/// Ends the standing transition: idle becomes Standing, and the stored destination is resumed
	/// unless the world is paused, in which case the destination is cancelled. The hand item is
	/// then shown again.
	/// </summary>
	private void finishedStanding() {
		isStandingAnimation = false;
		humanData.SetIdle(AnimalData.IdleCode.Standing);
		
		if (WorldData.IsPauseWorld == true) {
			CancelDestination();
		} else {
			SetDestination(finishedStandingDestination);
		}
		
		UpdateHandItem();

		StandAnimation();
	}
	
	/// <summary>
	/// A chair can be used when it exists and no one is already staying in it.
	/// </summary>
	private bool isCanChairAction(ZoneChair zone) {
		// ゾーンが存在し、使用されていないなら座れる
		if (zone != null && !zone.IsStayCharacter) {
			return true;
		}
			
		return false;
	}

	/// <summary>
	/// The chair is claimed through StayCharacter before any animation, so other characters see it
	/// as occupied. The 0.8 s move onto SitDownMarker has no completion callback, unlike standing
	/// up.
	/// </summary>
	private bool startChairAction(ZoneChair zone) {
		if (zone != null) {
			if (zone.IsStayCharacter) {
				return false;
			}
			zone.StayCharacter = this;
			
			SitDown();
			if (IsPlayer) {
				humanData.StartSitDown();
			}
			humanData.SetWorkingMotion (AnimalData.WorkingMotions.SitDown, null, ActionData.ActionCode.None);
			Transform marker = zone.SitDownMarker;
			
			RemoveHandItemObject();
			
			if (marker != null) {
				// marker方向を向く 
				transform.LookAt(marker);
				// 動作開始
				float duration = 0.8f;
				iTween.EaseType ease = humanData.IsAdult ? iTween.EaseType.easeOutQuart : iTween.EaseType.easeInQuad;
				iTween.RotateTo(gameObject, iTween.Hash("rotation", marker.eulerAngles, "time", duration, "easetype", ease));
				iTween.MoveTo(gameObject, iTween.Hash("position", marker.position, "time", duration, "easetype", ease));
			}
			return true;
		}
		
		return false;
	}

	public void EndChairAction() {
	}
	
	public override void SitDown() {
		base.SitDown();
		AnimatorPlay("sit_idle");
	}

	/// <summary>
	/// Leaving a chair frees it and, when a stand-up marker exists, plays standup and eases onto it
	/// before finishedStanding runs. Without a chair, the stand-up completes at once at the given
	/// position.
	/// </summary>
	public override void StandUp(Vector3 position) {
		ZoneChair chair = GetStayCharacterZone(WorldData.Tag.Chair) as ZoneChair;
		if (chair != null) {
			chair.StayCharacter = null;

			Transform marker = chair.StandUpMarker;
			if (marker != null) {
				base.StandUp(position);
				AnimatorPlay("standup");
				startStanding(marker, 0.8f, position);
			}
		} else {
			finishedStandingDestination = position;
			finishedStanding ();
		}
	}

	/// <summary>
	/// A bed can be used when it exists and no one is already staying in it.
	/// </summary>
	private bool isCanBedAction(ZoneBed zone) {
		// ゾーンが存在し、使用されていないなら座れる
		if (zone != null && !zone.IsStayCharacter) {
			return true;
		}

		return false;
	}

	/// <summary>
	/// Mirrors startChairAction with the sleep marker and a 1.5 s move.
	/// </summary>
	private bool startBedAction(ZoneBed zone) {
		if (zone != null) {
			if (zone.IsStayCharacter) {
				return false;
			}
			zone.StayCharacter = this;
			
			Sleep();
			if (IsPlayer) {
				humanData.StartSleep();
			}
			humanData.SetWorkingMotion (AnimalData.WorkingMotions.Sleep, null, ActionData.ActionCode.None);
			Transform marker = zone.SleepMarker;

			RemoveHandItemObject();
			
			if (marker != null) {
				// marker方向を向く 
				transform.LookAt(marker);
				// 動作開始
				float duration = 1.5f;
				iTween.EaseType ease = humanData.IsAdult ? iTween.EaseType.easeOutQuart : iTween.EaseType.easeInQuad;
				iTween.RotateTo(gameObject, iTween.Hash("rotation", marker.eulerAngles, "time", duration, "easetype", ease));
				iTween.MoveTo(gameObject, iTween.Hash("position", marker.position, "time", duration, "easetype", ease));
			}
			return true;
		}
		
		return false;
	}


	/// <summary>
	/// Only the player sleeping at night gets the skip-to-morning confirmation. The buttons call
	/// the handlers below by method name on this gameObject.
	/// </summary>
	public void EndBedAction() {
		if (IsPlayer == true) {
			// 夜に寝たら翌朝ワープ
			if (WorldData.SaveData.Today.IsNight) {
				AlertPanel panel = root.AddAlertPanel(AbstractRoot.AlertType.Small, SystemTextExt.GetText(SystemText.BedSkipConfirm), 
				                                      new AlertPanel.ButtonParam[] {
					new AlertPanel.ButtonParam (SystemTextExt.GetText(SystemText.No), gameObject, "endSleepAlertNoButtonClick", true, AtlasImage.button_foot_green ),
					new AlertPanel.ButtonParam (SystemTextExt.GetText(SystemText.Yes), gameObject, "endSleepAlertYesButtonClick", true, AtlasImage.button_foot_green )
				}
				);
			}
		}
	}

	/// <summary>
	/// Skip returning true means time was skipped and plays the time-skip sound; otherwise a plain
	/// confirm sound plays.
	/// </summary>
	private void endSleepAlertYesButtonClick() {
		// 翌朝ワープ
		if (AreaController.Instance.Skip(false) == true) {
			playSE("se_timeskip");
		} else {
			playSE("se_ok");
		}
	}

	private void endSleepAlertNoButtonClick() {
		playSE("se_cancel");
	}

	/// <summary>
	/// Both save handlers play a confirm sound and start a save; they differ only in the third
	/// StartSaveProc argument.
	/// </summary>
	private void sleepSaveServerButtonClick() {
		playSE("se_ok");
		GameSystem.Instance.StartSaveProc(null, null, true, true);
	}
	
	private void sleepSaveLocalButtonClick() {
		playSE("se_ok");
		GameSystem.Instance.StartSaveProc(null, null, false, true);
	}

	/// <summary>
	/// Same flow as StandUp, for beds, with the get-up marker and a 1.5 s transition.
	/// </summary>
	public override void GetUp(Vector3 position) {
		ZoneBed bed = GetStayCharacterZone(WorldData.Tag.Bed) as ZoneBed;
		if (bed != null) {
			bed.StayCharacter = null;
			Transform marker = bed.GetUpMarker;
			if (marker != null) {
				base.GetUp(position);
				AnimatorPlay("getup");
				startStanding(marker, 1.5f, position);
			}
		} else {
			finishedStandingDestination = position;
			finishedStanding ();
		}
	}

	/// <summary>
	/// Only the player uses stairs: they walk to the zone's target marker, and the first-stair
	/// achievement is marked.
	/// </summary>
	private bool startStairAction(ZoneStair zone) {
		if (IsPlayer == true && zone != null && zone.TargetMarker != null) {
			SetDestination(zone.TargetMarker.position);
			
			playAnimalSE("se_step");
			
			WorldData.Achievement.SetComplete(AchievementData.Kind.FirstStair);
			
			return true;
		}
		
		return false;
	}

	private bool startBathingAction(Zone zone) {
		if (zone != null) {
			
			if (IsPlayer == true) {
				humanData.StartBathing();
			}
			humanData.SetWorkingMotion (AnimalData.WorkingMotions.WorkBottom, null, ActionData.ActionCode.Bathing);
			playAnimalSE("se_wash");
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Bathing clears smell; for the player it also counts toward an achievement.
	/// </summary>
	public void EndBathingAction() {
		humanData.ResetSmell(); 
		if (humanData.IsPlayer == true) {
			WorldData.Achievement.UpdateCount(AchievementData.Condition.Goshi, 1);
		}
	}

	// 共通
	private bool startGather(Zone zone) {
		if (zone != null) {
			WorldData.Tag tag = zone.Tag;

			if (WorldData.IsGatherTag(tag) == true) {

				StopWalk();
				RemoveHandItem();
				
				ActionData.ActionCode npcActionCode = ActionData.ActionCode.None;

				AnimalData.WorkingMotions motion;
				switch (tag) {
				case WorldData.Tag.Mine:
					motion = AnimalData.WorkingMotions.Mining;
					if (humanData.IsPlayer == true) {
						humanData.StartGetMine(AreaName.unknown);
					} else {
						npcActionCode = ActionData.ActionCode.Mine;
					}
					
					if (humanData.IsAdult == true) {
						humanModel.AddRegionModel(AnimalModel.Region.RightHand, ResourceLoad.HandItem("pickaxe"));
					}
					break;
				case WorldData.Tag.Herb:
					motion = AnimalData.WorkingMotions.WorkBottom;
					if (humanData.IsPlayer == true) {
						humanData.StartGetHerb(AreaName.unknown);
					} else {
						npcActionCode = ActionData.ActionCode.Herb;
					}
					break;
				case WorldData.Tag.Plant:
					motion = AnimalData.WorkingMotions.WorkBottom;
					if (humanData.IsPlayer == true) {
						humanData.StartPickupFree(AreaName.unknown);
					} else {
						npcActionCode = ActionData.ActionCode.PickFree;
					}
					break;
				case WorldData.Tag.StarFlower: 
					motion = AnimalData.WorkingMotions.WorkBottom;
					if (humanData.IsPlayer == true) {
						humanData.StartStarFlower();
					} else {
						npcActionCode = ActionData.ActionCode.StarFlower;
					}
					break;
				default:
					motion = AnimalData.WorkingMotions.None;
					break;
				}
				
				if (motion != AnimalData.WorkingMotions.None) {
					humanData.SetWorkingMotion (motion, null, npcActionCode);
					// Only adult mining plays the mining sound; every other gather, including a
					// non-adult mining, plays the pick sound.
					if(tag == WorldData.Tag.Mine && humanData.IsAdult == true)
						playAnimalSE("se_mine");
					else
						playAnimalSE("se_pick");
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Runs only while the human is still in the zone. For the player, any gather but Plant may
	/// roll an enemy lottery for the current area. A drawn group with a nonzero id starts an ambush
	/// battle and skips the item. Otherwise the gathered item goes through StartItemGetAction, and
	/// an empty result alerts the player.
	/// </summary>
	private void endGather(WorldData.Tag tag) {
		if (WorldData.IsGatherTag(tag) == true) {
		
			Zone zone = GetStayZone(tag);
			if (zone != null) {
				// 採掘の後片付け
				if (tag == WorldData.Tag.Mine) {
					humanModel.RemoveRegionModel(AnimalModel.Region.RightHand);
				}
				
				// 採取で狩猟チェック
				if (tag != WorldData.Tag.Plant && humanData.IsView && IsPlayer) {
					uint lotteryId = ZoneData.GetEnemyLotteryId(tag, humanData.NowArea);
					if (lotteryId > 0) {
						// 抽選
						MasterEnemyLottery record = Master.GetEnemyLotteryResult(lotteryId, humanData);
						if (record != null) {
							uint groupId = record.EnemyGroupId;
							if (groupId > 0) {
								// 無駄な処理だが、配置はゾーンの位置から取っている
								GamePoint[] pointArray = new GamePoint[(int)BattleData.Location.Limit];
								for (int i = 0; i < pointArray.Length; i++) {
									BattleData.Location location = (BattleData.Location)i;
									Transform t = zone.LocationMarker(location);
									if (t != null) {
										pointArray[i] = new GamePoint(WorldData.LoadCurrentAreaName, t.position, t.eulerAngles);
									}
								}

								// 奇襲
								AreaController.Instance.CreateBattle(humanData, groupId, pointArray);
								return;
							}
						}
					}
				}
				
				// アイテムを持たせる
				ItemData item = humanData.Gather(tag);
				if (item.IsExist) {
					StartItemGetAction(item);
				} else {
					// 無くなっていた
					if (IsPlayer) {
						root.AddAlertPanel (AbstractRoot.AlertType.Normal, SystemTextExt.GetText(SystemText.GatherFailed),
						                    new AlertPanel.ButtonParam (SystemTextExt.GetText (SystemText.OK), gameObject, "alertOKButtonClick", true, AtlasImage.button_foot_green));
					}
				}
			}
		}
	}

	// 納品
	private bool isCanDelivery(WorldData.Tag tag) {
		if (humanData.IsAdult) {
			// 全体の共通納品物
			if (tag == WorldData.Tag.Delivery) {
				return true;
			}
			
			// tag固有の納品物
			ItemData[] itemArray = humanData.GetItemDeliveryList(tag);
			if (itemArray != null && itemArray.Length > 0) {
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// The player at the general Delivery tag chooses from a list handled by deliveryItemSelected.
	/// Every other case puts the first listed delivery item in the hand. It then starts the tag's
	/// job for the player, picks the NPC action code and sound, and plays a WorkMiddle motion
	/// carrying that item.
	/// </summary>
	private void startDelivery(Zone zone) {
		if (zone != null) {
			WorldData.Tag tag = zone.Tag;
			if (IsPlayer == true && tag == WorldData.Tag.Delivery) {
				// プレイヤーの商品指名納品はリスト表示で納品するアイテムを選ぶ
				if (IsPlayer) {
					root.AddItemDeliveryListPanel (ItemPointType.Delivery, deliveryItemSelected);
				}
			} else {
				ItemData[] itemArray = humanData.GetItemDeliveryList(tag);
				if (itemArray != null && itemArray.Length > 0) {
					ActionData.ActionCode npcActionCode = ActionData.ActionCode.None;
					
					// NPCやプレイヤーのチュートリアル的に赤マスなどは指定されたものを渡さす。
					humanData.SetHandItem (itemArray[0], true);
					switch(tag) {
					case WorldData.Tag.Delivery:
						npcActionCode = ActionData.ActionCode.NormalDelivery;
						playAnimalSE("se_set");
						break;
					case WorldData.Tag.BlastFurnace:
						if (IsPlayer) {
							humanData.StartStockCraft();
						}
						npcActionCode = ActionData.ActionCode.StockCraft;
						playAnimalSE("se_metalset");
						break;
					case WorldData.Tag.MatureCheese: {
							if (IsPlayer) {
								humanData.StartMatureCheese();
							}
							npcActionCode = ActionData.ActionCode.MatureCheese;
							playAnimalSE("se_cheeseset");
						}
						break;
					case WorldData.Tag.ExtractPerfume: {
							if (IsPlayer) {
								humanData.StartExtractPerfume();
							}
							npcActionCode = ActionData.ActionCode.ExtractPerfume;
							playAnimalSE("se_set");
						}
						break;
					case WorldData.Tag.StockApple: {
							if (IsPlayer) {
								humanData.StartStockApple();
							}
							npcActionCode = ActionData.ActionCode.StockApple;
							playAnimalSE("se_set");
						}
						break;
					case WorldData.Tag.Granary: {
							if (IsPlayer) {
								humanData.StartGranary();
							}
							npcActionCode = ActionData.ActionCode.Granary;
							playAnimalSE("se_set");
						}
						break;
						
					}
					
					humanData.SetWorkingMotion (AnimalData.WorkingMotions.WorkMiddle, itemArray[0], npcActionCode);
				}
			}
		}
	}

	/// <summary>
	/// List callback for the player's general delivery: holds the chosen item and starts the normal
	/// delivery motion.
	/// </summary>
	private void deliveryItemSelected(ItemData item) {
		humanData.SetHandItem (item, true);
		
		if (IsPlayer) {
			humanData.StartNormalDelivery();
		}
		playAnimalSE("se_set");
		humanData.SetWorkingMotion (AnimalData.WorkingMotions.WorkMiddle, item, ActionData.ActionCode.NormalDelivery);
	}

	/// <summary>
	/// Job points are read before ItemDelivery, because the result panel is shown with the totals
	/// from before this delivery. The first output item, if any, goes into the hand; otherwise the
	/// hand is refreshed.
	/// </summary>
	private void endDelivery(WorldData.Tag tag) {
		// 今日の稼ぎの計算は納品演出込みになるので納品前にポイントを取っておく
		EarnedPoints point = humanData.JobPoint;
		int localEarned = point == null ? 0 : point.Local;
		int totalEarned = point == null ? 0 : point.Total;

		HumanData.ResultDelivery result = humanData.ItemDelivery(tag);
		if (result != null) {
			if (result.ListOutput != null && result.ListOutput.Count > 0) {
				ItemData item = result.ListOutput[0];
				if (item.IsExist) {
					humanData.SetHandItem(item, true);
				}
			}
			else {
				UpdateHandItem();
			}

			if (IsPlayer) {
				root.AddDeliveryResultPanel(result, localEarned, totalEarned);
			}
		}
	}

	// 植物採集作業開始
	private bool startPlantAction(Zone zone) {
		return startGather(zone);
	}

	// 植物採集作業終了
	public void EndPlantAction() {
		endGather(WorldData.Tag.Plant);
	}

	// 採掘作業開始
	private bool startMineAction(Zone zone) {
		return startGather(zone);
	}


	// 採掘作業終了
	public void EndMineAction() {
		endGather(WorldData.Tag.Mine);
	}

	// 採集
	private bool startHerbAction(Zone zone) {
		return startGather(zone);
	}

	public void EndHerbAction() {
		endGather(WorldData.Tag.Herb);
	}

	// 星祭り花摘み
	private bool isCanStarFlowerAction(ZoneStarFlower zone) {
		return zone != null && zone.IsHit == true;
	}
	
	private bool startStarFlowerAction(Zone zone) {
		return startGather(zone);
	}
	
	/// <summary>
	/// After the normal gather, the flower zone plays its animation and is removed from the stay
	/// list.
	/// </summary>
	public void EndStarFlowerAction() {
		endGather(WorldData.Tag.StarFlower);

		ZoneStarFlower zone = GetStayZone(WorldData.Tag.StarFlower) as ZoneStarFlower;
		if (zone != null) {
			zone.StartAnimation();
			RemoveStayZone(zone);
		}
	}

	// 売買関数
	private bool startShopAction(uint shopId) {
		if (humanData != null) {
			// プレイヤーの場合はWindowを開くだけ
			if (IsPlayer == true) {
				// オフラインアクションリストを開く専用処理
				if (shopId == 6) {
					root.OpenOfflineActionList(false);
				} else {
					root.AddShopPanel(shopId, null);
				}
			}
			else {
				MasterShop shop = null;
				if (shopId == 6) {
					shop = ShopData.ChoiceWeaponAndBuy(humanData, shopId);
				} else {
					// NPCは買取リセット日までは容量制限なしの買取をしない
					if (humanData.IsLimitBag && ShopData.ChoiceItemAndSale(humanData) == true) {
						return true;
					}
					
					// NPCは高品質アイテムも購入し、アクセサリも買う
					shop = ShopData.ChoiceRandomAndBuy(humanData, shopId, 1);
				}

				if (shop != null && shop.ArticleType == ArticleType.Item) {
					ItemData item = humanData.HandItem;
					// アクセサリで、
					if (item.IsAccessory && !item.IsFaceMask) {
						bool isEquip = humanData.IsEquipAccessory(item.GetAccessoryType());
						// かつ、着けていないなら、
						if (isEquip == false) {
							// 眼鏡以外、または勤勉かつ消極的なら着ける
							if (!item.IsGlass || humanData.IsDiligence && humanData.IsPassive) {
								// 失敗する事も
								if (UnityUtility.Random () % 4 == 0) {
									humanData.UseHandItem ();
								}
							}
						}
					}
				}
			}
		}
		return true;
	}

	// 納品指名納品(デリバリーブック）
	private bool isCanDeliveryAction {
		get {
			return isCanDelivery(WorldData.Tag.Delivery);
		}
	}
	
	private bool startDeliveryAction(Zone zone) {
		startDelivery(zone);
		return true;
	}
	
	/// <summary>
	/// Points are snapshotted before delivery for the result panel. During a fishing competition,
	/// an adult's delivered fish update the ranking with the heaviest one. Weights 0, 320 and 150
	/// give 320, and zero weights are skipped. The player then sees the ranking instead of the
	/// delivery result.
	/// </summary>
	public void EndDeliveryAction(ItemData item) {
		if (item.IsExist) {
			// 今日の稼ぎの計算は納品演出込みになるので納品前にポイントを取っておく
			EarnedPoints point = humanData.JobPoint;
			int localEarned = point == null ? 0 : point.Local;
			int totalEarned = point == null ? 0 : point.Total;

			HumanData.ResultDelivery result = humanData.ItemDelivery(item);
			if (result != null) {
				UpdateHandItem(); //中身を出し忘れていたらドロップする

				if (Data.GetHuman.IsAdult && WorldData.SaveData.Today.IsFishingCompetition) {
					// 納品した中で一番重い魚の重さを求める
					int maxWeight = 0;
					foreach (ItemData input in result.ListInput) {
						int weight = humanData.GetFishWeight( input.Id);
						if (weight != 0 && maxWeight < weight) {
							maxWeight = weight;
						}
					}
				
					// 自分の読み込んだ分ぐらいは即反映されてほしい。
					if (maxWeight != 0) {
						FishingCompetition.FishInfo fishInfo = new FishingCompetition.FishInfo (humanData, maxWeight);
						WorldData.Companys.FishCompe.UpdateRank(humanData, maxWeight);
						if (IsPlayer) {
							root.AddFishingRankingListPanel (fishInfo);
						}
					}
				} else {
					if (IsPlayer) {
						root.AddDeliveryResultPanel (result, localEarned, totalEarned);
					}
				}
			}
		}
	}

	// 鍛冶場
	private bool startSmithAction() {
		if (IsPlayer) {
			root.AddWeaponFusionPanel();
		} else {
			humanData.SetWorkingMotion (AnimalData.WorkingMotions.WorkMiddle, ActionData.ActionCode.Smith, ActionData.ActionCode.None);
		}

		return true;
	}
	
	public void EndSmithAction() {
		humanData.PowerupWeaponNPC();
	}
	
	// 騎士力試験
	private bool isCanTournament2Action {
		get {
			if (!WorldData.SaveData.Today.IsDDCupYear) {
				return true;
			}
			return false;
		}
	}

	private bool startTournament2Action() {
		if (isCanTournament2Action && IsPlayer) {
			root.AddTournamentPanel(TournamentPanel.Mode.KnightsChoose);
			return true;
		}
		
		return false;
	}
	
	// リーグ
	private bool isCanLeagueAction {
		get {
			if (!WorldData.SaveData.Today.IsDDCupYear) {
				return true;
			}
			return false;
		}
	}

	private bool startLeagueAction() {
		if (isCanLeagueAction && IsPlayer) {
			root.AddLeaguePanel();
			return true;
		}
		
		return false;
	}
	
	// 騎士受付
	private bool startReceipt1Action() {
		if (IsPlayer == true) {
			// プレイヤーなら騎士登録
			root.AddKnightReceiptPanel();
			return true;
		} else {
			// NPCなら騎士参加
			if (humanData.ViewAction == ActionData.ActionCode.ReceiptK) {	// 騎士受付来店中のみ
				if (WorldData.Companys.Knights.AddChoiceEntry(humanData)) {
					return true;
				}
			}
		}
		
		return false;
	}

	// 銃士受付
	private bool startReceipt2Action() {
		if (IsPlayer == true) {
			// プレイヤーなら銃士登録
			root.AddGunnerReceiptPanel();
			return true;
		} else {
			// NPCなら候補に任意加入
			if (humanData.ViewAction == ActionData.ActionCode.ReceiptG) {	// 銃士受付来店中のみ
				if (0 < WorldData.Companys.Gunners.AddCandidate(humanData, false)) {
					// 今年参加していたら
					if (WorldData.Companys.Gunners.IsCandidate(humanData)) {
						return true;
					}
				}
			}
		}
		
		return false;
	}

	// チーズ作成
	private bool isCanMakeCheeseAction {
		get {
			if (humanData.IsFarmerCostume) {
				return true;
			}
			
			return false;
		}
	}
	
	private bool startMakeCheeseAction(Zone zone) {
		if (zone != null) {
			exeFusionAction(FusionPlace.Cheese);
			
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Cheese output is handled like a kitchen dish; an NPC then starts its farm move toward
	/// "Cheese".
	/// </summary>
	public void EndMakeCheeseAction(ItemData item) {
		EndKitchenAction(item);
		if (IsPlayer == false) {
			humanData.StartFarmMove("Cheese");
		}
	}

	// チーズ熟成
	private bool isCanMatureCheeseAction {
		get {
			if (humanData.IsFarmerCostume && isCanDelivery(WorldData.Tag.MatureCheese)) {
				return true;
			}
			
			return false;
		}
	}
	
	private bool startMatureCheeseAction(Zone zone) {
		startDelivery(zone);
		
		return true;
	}
	
	public void EndMatureCheeseAction() {
		endDelivery(WorldData.Tag.MatureCheese);
	}

	// 織機

	private bool isCanLoomAction {
		get {
			if (humanData.IsKnightCostume) {
				return true;
			}
			
			return false;
		}
	}
	
	private bool startLoomAction(Zone zone) {
		if (zone != null) {
			exeFusionAction(FusionPlace.Loom);
			
			return true;
		}
		
		return false;
	}

	// 鍛冶場調合
	private bool isCanMakeCraftAction {
		get {
			if (humanData.IsStrikerCostume) {
				return true;
			}
			
			return false;
		}
	}
	
	private bool startMakeCraftAction(Zone zone) {
		if (zone != null) {
			exeFusionAction(FusionPlace.Craft);
			
			return true;
		}
		
		return false;
	}

	// 薬草調合
	private bool isCanMakeMedicineAction {
		get {
			if (humanData.IsGunnerCostume) {
				return true;
			}
			
			return false;
		}
	}
	
	private bool startMakeMedicineAction(Zone zone) {
		if (zone != null) {
			exeFusionAction(FusionPlace.Medicine);
			
			return true;
		}
		
		return false;
	}

	// ドロップアイテムを拾う
	private bool startDropItemAction(ZoneDropItem zone) {
		if (zone != null) {
			// エサを拾わないようにする
			if (zone.Kind == DropData.Kind.Feed) {
				return false;
			}

			if (zone.ItemId == 961 && WorldData.DropData.Sweeping(humanData, zone.Point) == true) {
				humanData.RemoveHandItem(true);
				RemoveStayZone(zone);
				Destroy(zone);
				if (IsPlayer) {
					humanData.StartPickupItem();
				}
				humanData.SetWorkingMotion (AnimalData.WorkingMotions.PickupItem, zone.gameObject, ActionData.ActionCode.PickupItem);
				return true;
			} else if (WorldData.DropData.Pickup(humanData, zone.Point) == true) {
				humanData.RemoveHandItem(true);
				humanData.SetHandItem(zone.Item, false);
				RemoveStayZone(zone);
				Destroy(zone);
				if (IsPlayer) {
					humanData.StartPickupItem();
				}
				humanData.SetWorkingMotion (AnimalData.WorkingMotions.PickupItem, zone.gameObject, ActionData.ActionCode.PickupItem);
				return true;
			} else if (IsPlayer && humanData.IsLimitStackItem(zone.ItemId, 1)) {
				// ストックに空きがないのでメッセージを吐く
				string text = string.Format(SystemTextExt.GetText(SystemText.ItemLimitHave), zone.Item.Name);
				root.AddAlertPanel (AbstractRoot.AlertType.Normal, text,
				                    new AlertPanel.ButtonParam (SystemTextExt.GetText(SystemText.OK), gameObject, "alertOKButtonClick", true, AtlasImage.button_foot_green));
			}
		}
		
		return false;
	}

	public void EndDropItemAction(GameObject zone) {
		if (zone != null) {
			Destroy(zone);
		}

		playAnimalSE("se_pickdung");
		UpdateHandItem();
	}

	// エサやり作業
	private bool startFeedAction(ZoneFeed zone) {
		if (zone != null && zone.Info == null) {
			// NPCがやるなら手ぶらでもやる
			if (!IsPlayer && humanData.CountItem(960) > 0) {
				humanData.SetHandItem(960, true);
			}
				
			if (humanData.HandItem.Id == 960) {
				if (IsPlayer) {
					humanData.StartShed();
				}
				humanData.SetWorkingMotion (AnimalData.WorkingMotions.PutItem, null, ActionData.ActionCode.None);
				playAnimalSE("se_wheatput");
			}
			else if (IsPlayer) {
				root.AddItemSelectListPanel(FilterChangeMode.Item,  delegate(ItemData item) {
					return item.Id == 960;
				}, feedItemSelected);
			}
			return true;
		}
		
		return false;
	}
	
	private void feedItemSelected(ItemData item) {
		if (item.IsExist) {
			humanData.SetHandItem(item, true);
			startFeedAction(currentActionZone as ZoneFeed);
		}
	}

	/// <summary>
	/// The spot is checked again at the end, because another character may have filled it during
	/// the motion. The feed is dropped as Feed kind, and job points are added for NPCs and the
	/// player alike.
	/// </summary>
	public void EndFeedAction() {
		// 誰から見ても、エサが置くのが確認されるまでは置けないことになる
		// エサ置き
		ZoneFeed zone = GetStayZone(WorldData.Tag.Feed) as ZoneFeed;
		if (zone != null && zone.Info == null) {
			ItemData item = humanData.HandItem;
			if (item.Id == 960) {
				zone.Info = WorldData.DropData.Drop(humanData, zone.ItemPoint, humanData.HandItem.Id, DropData.Kind.Feed);

				// NPCもここで給餌ポイントを入れる
				humanData.AddJobPoint (JobPointData.Type.Feed);
				UpdateHandItem();
			}
		}
	}

	// 飼い葉作り
	private bool isCanFodderAction {
		get {
			HumanData data = this.data.GetHuman;
			if (data != null) {
				if (data.IsFarmerCostume && data.CountItem(960) == 0) {
					// カゴが満の場合は作らない
					System.Collections.Generic.List<DropData.DropInfo> list = WorldData.DropData.FindFeeds(this.data.NowArea);
					if (list.Count < 8) {
						return true;
					}
				}
			}
			return false;
		}
	}

	private bool startFodderAction(Zone zone) {
		if (zone != null && isCanFodderAction) {
			if (IsPlayer)
				humanData.StartFodder ();
			humanData.SetWorkingMotion (AnimalData.WorkingMotions.WorkMiddle, ActionData.ActionCode.Fodder, ActionData.ActionCode.None);
			playAnimalSE("se_wheatset");
			
			return true;
		}
		
		return false;
	}
	
	public void EndFodderAction() {
		humanData.GetLadaGrass();
	}

	// 釣り
	private bool startFishingAction(Zone zone) {
		
		if (zone != null) {
			ItemData baitItem = humanData.FishingBaitItem;
			if (baitItem.IsExist == false) {
				// プレイヤーならエサ選択
				if (IsPlayer) {
					root.AddItemSelectListPanel(FilterChangeMode.Item, delegate(ItemData item) {
						return item.Type == ItemType.FishingBait;
					}, fishingItemSelected, true, SystemTextExt.GetText(SystemText.TitleFishingBaitSelect), null, 3);
					return false;
				}

				// NPCなら自動的にエサを選ぶ
				humanData.SetBaitNPC();
			}

			// 選択済みなら釣り開始
			if (humanData.FishingBaitItem.IsExist) {
				FishingData fishingData = new FishingData(humanData);
				if (fishingData != null) {
					// 釣り場に移動するアニメ
					if (IsPlayer) {
						humanData.StartFishingMove(AreaName.unknown);
					}
	
					// 投げ入れるアニメ
					humanData.SetWorkingMotion(AnimalData.WorkingMotions.FishingStart, fishingData, ActionData.ActionCode.Fishing);
					
					StopWalk();
					RemoveHandItem();

					humanModel.AddRegionModel(AnimalModel.Region.RightHand, ResourceLoad.HandItem("fishing_rod"));
					
					playAnimalSE("se_cast");
					
					return true;
				}
			}
		}

		return false;
	}
	
	/// <summary>
	/// Sets the chosen bait by id and restarts fishing on the zone being acted on.
	/// </summary>
	private void fishingItemSelected(ItemData item) {
		if (item.IsExist) {
			humanData.SetFishingBaitItem(item.Id);
			startFishingAction(currentActionZone);
		}
	}

	/// <summary>
	/// Success and Failed both use one bait and add job points. On Success, a fish with Hp above 0
	/// plays the rare sound and, for the player, resets the action. The catch is stored or dropped
	/// by stack room. The player gains Count × EventPoint event points, so 1 × 5 adds 5, or else
	/// saves after a record fish. Failed tells the player. Any other result is a fight: the
	/// player's fishing panel opens and the rod is kept.
	/// </summary>
	public void EndFishing(FishingData fishingData) {
		MasterFish masterFish = fishingData == null ? null : fishingData.LotteryFish;

		if (masterFish != null) {
			FishingData.Result result = fishingData.GetResult();
			if (result == FishingData.Result.Success) {
				humanData.AddItem(humanData.FishingBaitItem.Id, -1, false);
				humanData.AddJobPoint(JobPointData.Type.Fishing);
				
				ItemData item = new ItemData(masterFish.ItemId, 1);
				if (item.IsExist) {
					if (masterFish.Hp > 0) {
						// 記録更新黄金演出
						playAnimalSE("se_fishrare");
						if (IsPlayer) {
							humanData.ResetAction();
						}
					} else {
						playAnimalSE("se_catch");
					}
					
					// 釣った魚は採集アイテム扱い。
					if (humanData.IsLimitStackItem(item.Id, 1) == false) {
						// アイテムを持たせる
						humanData.AddItem(item);
						StartItemGetAction(item);
					} else{
						dropItemLimit(item);
						StandAnimation();
					}
					
					if (IsPlayer) {
						// イベントポイントのある魚
						if (item.Count > 0 && item.EventPoint > 0) {
							// 釣った魚のイベントポイント合計を足す
							humanData.AddEventPoint(item.Count * item.EventPoint);
						} else {
							// 記録がある魚を釣ったら一度セーブ
							if (masterFish.Hp > 0) {
								WorldData.SavePC(false, false);
							}
						}
					}
				} else {
					StandAnimation();
				}
			} else if (result == FishingData.Result.Failed) {
				humanData.AddItem(humanData.FishingBaitItem.Id, -1, false);
				humanData.AddJobPoint(JobPointData.Type.Fishing);
				StandAnimation();

				if (IsPlayer) {
					areaRoot.ShowMicroAlert(SystemTextExt.GetText(SystemText.FishingFailed));
				}
			} else {
				// 戦闘
				if (IsPlayer) {
					root.AddFishingActionPanel(fishingData);
					return; // 道具の削除は戦闘後なのでここでは何もしない
				}
			}
		} else {
			StandAnimation();
		}
		
		// The rod is removed on every path except the player's fight, which returns above.
		humanModel.RemoveRegionModel(AnimalModel.Region.RightHand);
		
		fishingData = null;
	}

	// 果樹
	private bool isCanFruitAction {
		get {
			return FruitData.TestGetFruit(humanData);
		}
	}
	
	/// <summary>
	/// The orchard requires TestGetFruit. A player not holding item 940 picks a basket from a list
	/// and gets false for now; the callback retries with the chosen basket.
	/// </summary>
	private bool startFruitAction(Zone zone) {
		// (果物の無い日は果樹園は無い)
		if (zone != null && isCanFruitAction) {
			// プレイヤーは籠をもってない場合はＵＩで選択してもらう
			if (IsPlayer) {
				if (humanData.HandItemId != 940) {
					root.AddItemSelectListPanel(FilterChangeMode.Item, delegate(ItemData item) {
						return item.Type == ItemType.Basket;
					}, basketItemSelected);
					return false;
				}
			}
			
			// NPC or 籠を持っていた場合
			if ( IsPlayer ) {
				humanData.StartFruit();
			}
			humanData.SetWorkingMotion (AnimalData.WorkingMotions.WorkMiddle, ActionData.ActionCode.Fruit, ActionData.ActionCode.None);
			
			return true;
		}
		
		return false;
	}
	
	private void basketItemSelected(ItemData item) {
		if (item.IsExist) {
			humanData.SetHandItem(item, true);
			startFruitAction(currentActionZone);
		}
	}

	/// <summary>
	/// For NPCs, a successful fruit pick starts stocking apples. EndStockAppleAction then starts
	/// the basket and EndBasketAction starts fruit again, forming a loop, each time resetting the
	/// frozen timer.
	/// </summary>
	public void EndFruitAction() {
		if (FruitData.GetFruit (humanData) && IsPlayer == false) {
			humanData.StartStockApple ();
			
			resetFrozenTimer ();
		}
	}

	// 穀倉
	private bool isCanGranaryAction(ZoneGranary zone) {
		if (zone != null) {
			switch (zone.GetActionType(humanData)) {
			case ZoneGranary.ActionType.TakeWheatSeed:
				return !humanData.IsHaveItem(100);
			case ZoneGranary.ActionType.DeliveryWheat:
				return isCanDelivery(WorldData.Tag.Granary);
			}
		}

		return false;
	}

	/// <summary>
	/// Taking seed plays a work motion and clears the hand; delivering wheat goes through
	/// startDelivery. Both return true.
	/// </summary>
	private bool startGranaryAction(ZoneGranary zone) {
		if (zone != null) {
			switch (zone.GetActionType(humanData)) {
			case ZoneGranary.ActionType.TakeWheatSeed:
				if (IsPlayer) {
					humanData.StartGranary();
				}
				humanData.SetWorkingMotion (AnimalData.WorkingMotions.WorkMiddle, ActionData.ActionCode.Granary, ActionData.ActionCode.None);
				RemoveHandItem();
				playAnimalSE("se_pickdung");
				break;

			case ZoneGranary.ActionType.DeliveryWheat:
				startDelivery(zone);
				break;
			}

			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// The action type is read from the zone again at the end. Taking seed adds one item 100 and
	/// holds it, with job points for farmers; delivery uses endDelivery.
	/// </summary>
	public void EndGranaryAction() {
		ZoneGranary zone = GetStayZone(WorldData.Tag.Granary) as ZoneGranary;
		if (zone != null) {
			switch (zone.GetActionType(humanData)) {
			case ZoneGranary.ActionType.TakeWheatSeed: {
					humanData.AddItem(100, 1, false);
					humanData.SetHandItem(100, true);
					// 農家が小麦を収穫した時も売り上げに反映されるように
					if (humanData.IsFarmer) {
						humanData.AddJobPoint (JobPointData.Type.GetWheatSeed);
					}
				} break;
				
			case ZoneGranary.ActionType.DeliveryWheat:
				endDelivery(WorldData.Tag.Granary);

				break;
			}
		}
	}

	// 香水作製
	private bool isCanMakePerfumeAction {
		get {
			if (humanData.IsTempleCostume) {
				return true;
			}
			
			return false;
		}
	}
	
	private bool startMakePerfumeAction(Zone zone) {
		if (zone != null) {
			exeFusionAction(FusionPlace.Perfume);
			
			return true;
		}
		
		return false;
	}

	// 油の抽出
	private bool isCanExtractPerfumeAction {
		get
		{
			if (humanData.IsTempleCostume && isCanDelivery(WorldData.Tag.ExtractPerfume)) {
				return true;
			}
			return false;
		}
	}
	
	/// <summary>
	/// Starting an oil extraction also completes the player's oil tutorial.
	/// </summary>
	private bool startExtractPerfumeAction(Zone zone) {
		if (zone != null && isCanExtractPerfumeAction) {
			startDelivery(zone);
			// チュートリアルクリア
			if (IsPlayer) {
				WorldData.TutorialInfo.Panel(WorldData.PlayerData, TutorialData.ID.FinishedOil, null, true);
			}
			
			return true;
		}
		
		return false;
	}
	
	public void EndExtractPerfumeAction() {
		endDelivery(WorldData.Tag.ExtractPerfume);
	}

	// キッチン料理
	private bool isCanKitchenAction {
		get {
			return humanData.IsArrivedHome;
		}
	}
	
	private bool startKitchenAction(Zone zone) {
		if (zone != null) {
			exeFusionAction(FusionPlace.Kitchen);
			
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// The player opens the fusion list for this place. An NPC cooks one random recipe from those
	/// allowed for it; Random.Range excludes its upper bound, so with 3 recipes the index is 0 to
	/// 2.
	/// </summary>
	private void exeFusionAction(FusionPlace place) {
		if (IsPlayer) {
			root.AddItemFusionListPanel(place, false);
		} else {
			System.Collections.Generic.List<MasterItemFusion> masterList = KitchenData.ListOK(place, humanData);
			if (masterList != null && masterList.Count > 0) {
				MasterItemFusion master = masterList[Random.Range(0, masterList.Count)];
				KitchenData.Cooking(humanData, master, 1);
			}
		}
	}
	
	/// <summary>
	/// A cooked item is put in the hand and shown as obtained.
	/// </summary>
	public void EndKitchenAction(ItemData item) {
		if (item.IsExist) {
			humanData.SetHandItem (item, true);
			showItemGet(item);
		}
	}

	// 農家テーブル
	private bool startFarmTableAction(ZoneFarmTable zone) {
		if (zone != null) {
			ZoneFarmTable.ActionType actionType = zone.GetActionType(humanData);
			
			switch (actionType) {
			case ZoneFarmTable.ActionType.TakeWheat: {
					if (IsPlayer) {
						humanData.StartFarmTable();
					}
					humanData.SetWorkingMotion (AnimalData.WorkingMotions.WorkMiddle, ActionData.ActionCode.FarmTable, ActionData.ActionCode.None);
					RemoveHandItem();
				} break;
				
			case ZoneFarmTable.ActionType.DeliveryWheat:
				bool isHit = false;
				uint barleyBagId = 200;
				uint barleyHandId = 201;
				
				// 育てるなら大麦を持つ
				if (IsPlayer == false && (humanData.HandItem.IsExist == false || humanData.HandItem.IsBarley == false)) {
					if (humanData.IsHaveItem(barleyHandId)) {
						humanData.SetHandItem(barleyHandId, true);
					} else if (humanData.IsHaveItem(barleyBagId)) {
						humanData.SetHandItem(barleyBagId, true);
					}
				}
				
				if (humanData.HandItem.IsExist) {
					if (humanData.HandItem.IsBarley) {
						if (IsPlayer) {
							humanData.StartFarmTable();
						}
						humanData.SetWorkingMotion (AnimalData.WorkingMotions.WorkMiddle, ActionData.ActionCode.FarmTable, ActionData.ActionCode.None);
						isHit = true;
					}
				}
				if (isHit == false && IsPlayer) {
					root.AddItemSelectListPanel(FilterChangeMode.Item,  delegate(ItemData item) {
						return item.IsBarley;
					}, selectedFarmTableItem);
				}

				break;
				
			case ZoneFarmTable.ActionType.BuyWheatSeed:
				if (IsPlayer) {
					root.AddDropItemBuyPanel(zone.Info, finishedFarmTableBuyItem);
				} else {
					WorldData.DropData.BuyWheatSeed(humanData, zone.ItemPoint, true);
					humanData.SetHandItem(zone.Info.Item, true);
					zone.Info = null;
				}

				break;
				
			case ZoneFarmTable.ActionType.PutWheatSeed:
				// NPCは次回作物小麦種がなくても大丈夫だという事にする。
				uint wheatSeedId = 100;
				if (!IsPlayer && humanData.HandItemId != wheatSeedId
				    && humanData.CountItem(wheatSeedId) > 0) {
					humanData.SetHandItem(wheatSeedId, true);
				}

				if (humanData.HandItemId == wheatSeedId) {
					if (IsPlayer) {
						humanData.StartFarmTable();
					}
					humanData.SetWorkingMotion (AnimalData.WorkingMotions.WorkMiddle, ActionData.ActionCode.FarmTable, ActionData.ActionCode.None);

					playAnimalSE("se_pickdung");
				}
				else if (IsPlayer) {
					root.AddItemSelectListPanel(FilterChangeMode.Item,  delegate(ItemData item) {
						return item.Id == 100;
					}, selectedFarmTableItem);
				}

				break;
			}

			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Shared list callback for DeliveryWheat and PutWheatSeed: holds the choice and restarts the
	/// farm table action.
	/// </summary>
	private void selectedFarmTableItem(ItemData item) {
		if (item.IsExist) {
			humanData.SetHandItem(item, true);
			startFarmTableAction(currentActionZone as ZoneFarmTable);
		}
	}
	
	/// <summary>
	/// Buy panel callback: completes the purchase only if the table still offers an item, then
	/// clears the table slot.
	/// </summary>
	private void finishedFarmTableBuyItem() {
		ZoneFarmTable zone = GetStayZone(WorldData.Tag.FarmTable) as ZoneFarmTable;
		if (zone != null && zone.Info != null) {
			WorldData.DropData.BuyWheatSeed(humanData, zone.ItemPoint, true);
			humanData.SetHandItem(zone.Info.Item, true);
			
			playSE("se_buy");
			zone.Info = null;
		}
	}

	/// <summary>
	/// The action type is read from the zone again rather than remembered. TakeWheat moves the
	/// barley into the hand. DeliveryWheat and PutWheatSeed store what the hand holds on the table
	/// and refresh the hand.
	/// </summary>
	public void EndFarmTableAction() {
		ZoneFarmTable zone = GetStayZone(WorldData.Tag.FarmTable) as ZoneFarmTable;
		if (zone != null) {
			ZoneFarmTable.ActionType actionType = zone.GetActionType(humanData);
			
			switch (actionType) {
			case ZoneFarmTable.ActionType.TakeWheat: {
					DropData.DropInfo info = WorldData.DropData.GetBarley(humanData, zone.ItemPoint);
					if (info != null) {
						humanData.SetHandItem(info.Item, true);
						zone.Info = null;
					}
				} break;
				
			case ZoneFarmTable.ActionType.DeliveryWheat:
				zone.Info = WorldData.DropData.StoreBarley(humanData, zone.ItemPoint);

				UpdateHandItem();

				break;
				
			case ZoneFarmTable.ActionType.BuyWheatSeed:
				break;
			case ZoneFarmTable.ActionType.PutWheatSeed:
				zone.Info = WorldData.DropData.StoreWheatSeed(humanData, zone.ItemPoint);
				UpdateHandItem();
				break;
			}
		}
	}

	// バザー
	private bool startBazaarAction(ZoneBazaar zone) {
		if (zone != null) {
			switch (zone.GetActionType(humanData)) {
			case ZoneBazaar.ActionType.Take: {
					WorldData.DropData.BuyBazaar(humanData, zone.Info.Point, true);
					humanData.SetHandItem(zone.Info.Item, true);
					zone.Info = null;
				} break;
				
			case ZoneBazaar.ActionType.Buy:
				if (IsPlayer) {
					root.AddDropItemBuyPanel(zone.Info, finishedBazaarBuyItem);
				} else if (WorldData.DropData.BuyBazaar(humanData, zone.Info.Point, true) > 0) {
					humanData.SetHandItem(zone.Info.Item, true);
					zone.Info = null;
					
					humanData.GoHome();
				} else {
					humanData.StartBuyItemBazaar();
				}
				break;
				
			case ZoneBazaar.ActionType.Put: {
					ItemData item = humanData.HandItem;
					if (item.IsExist && item.IsStoreBazaar == true) {
						if (IsPlayer) {
							humanData.StartSaleBazaar();
						}
						humanData.SetWorkingMotion (AnimalData.WorkingMotions.WorkMiddle, ActionData.ActionCode.SaleBazaar, ActionData.ActionCode.None);
						playAnimalSE("se_pickdung");
					} else if (IsPlayer) {
						root.AddItemSelectListPanel(FilterChangeMode.Item,  delegate(ItemData f) {
							return f.IsStoreBazaar;
						}, selectedBazaarItem, false);
					}
				} break;
			}

			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Stores the held item at the bazaar and refreshes the hand only when the store succeeds.
	/// </summary>
	public void EndSaleBazaarAction() {
		ZoneBazaar zone = GetStayZone(WorldData.Tag.Bazaar) as ZoneBazaar;
		if (zone != null) {
			DropData.DropInfo info = WorldData.DropData.StoreBazaar(humanData, zone.ItemPoint, humanData.HandItemId);
			if (info != null) {
				zone.Info = info;
				UpdateHandItem();
			}
		}
	}

	private void selectedBazaarItem(ItemData item) {
		if (item.IsExist) {
			humanData.SetHandItem(item, true);
			startBazaarAction(currentActionZone as ZoneBazaar);
		}
	}

	private void finishedBazaarBuyItem() {
		ZoneBazaar zone = GetStayZone(WorldData.Tag.Bazaar) as ZoneBazaar;
		if (zone != null && zone.Info != null) {
			WorldData.DropData.BuyBazaar(humanData, zone.Info.Point, true);
			humanData.SetHandItem(zone.Info.Item, true);
			
			playSE("se_buy");
			zone.Info = null;
		}
	}

	// 溶鉱炉
	private bool isCanBlastFurnaceAction {
		get {
			return humanData.IsStrikerCostume && isCanDelivery(WorldData.Tag.BlastFurnace);
		}
	}

	/// <summary>
	/// Shows the player's blast furnace tutorial, then delivers through startDelivery.
	/// </summary>
	private bool startBlastFurnaceAction(Zone zone) {
		if (isCanBlastFurnaceAction) {
			if (IsPlayer) {
				// チュートリアル『溶鉱炉を使ってみる』
				WorldData.TutorialInfo.Panel(WorldData.PlayerData, TutorialData.ID.UseBlastFurnace, null, true);
			}
			startDelivery(zone);
			return true;
		}
		
		return false;
	}

	public void EndBlastFurnaceAction() {
		endDelivery(WorldData.Tag.BlastFurnace);
	}

	// 看板
	private bool startBoardAction(WorldData.Tag tag) {
		if (IsPlayer) {
			switch (tag) {
			case WorldData.Tag.Board1:
				root.AddKnightsMenuPanel();
				break;

			case WorldData.Tag.Board2:
				root.AddStrikersMenuPanel();
				break;

			case WorldData.Tag.Board3:
				root.AddGunnersMenuPanel();
				break;

			case WorldData.Tag.Board4:
				root.AddFarmersMenuPanel();
				break;

			case WorldData.Tag.Board5:
				root.AddSchoolMenuPanel();
				break;

			case WorldData.Tag.Board6:
				root.AddParliamentaryPanel();
				break;

			case WorldData.Tag.Board7:
				root.AddGossipMenuPanel();
				break;

			default:
				return false;

			}
			playSE("se_winopen");

			return true;
		}
		
		return false;
	}

	private bool startFarmPlateAction() {
		// プレイヤー操作以外ではなにもしない
		if (IsPlayer) {
			root.AddFarmPlateListPanel();
			
			return true;
		}
		
		return false;
	}

	// バスケット(纏め)
	private bool isCanBasketAction {
		get {
			return FruitData.TestGetBasket (humanData);
		}
	}

	/// <summary>
	/// Needs collectable fruit. The hand is cleared after the motion is set, and an NPC continues
	/// its loop in EndBasketAction.
	/// </summary>
	private bool startBasketAction(Zone zone) {
		if (zone != null) {
			// 果実があるかどうか
			if (isCanBasketAction) {
				if (IsPlayer) {
					humanData.StartBasket ();
				}
				// モーション終了後処理で消す為
				humanData.SetWorkingMotion (AnimalData.WorkingMotions.WorkMiddle, null, ActionData.ActionCode.None);
				RemoveHandItem();
				return true;
			}
		}
		
		return false;
	}

	public void EndBasketAction() {
		if (FruitData.GetBasket (humanData) && IsPlayer == false) {
			humanData.StartFruit ();
			
			resetFrozenTimer ();
		}
	}

	// 収穫果実納品
	private bool isCanStockAppleAction {
		get {
			return FruitData.IsEnable &&
				isCanDelivery(WorldData.Tag.StockApple);
		}
	}

	private bool startStockAppleAction(Zone zone) {
		if (isCanStockAppleAction) {
			startDelivery(zone);
			
			return true;
		}

		return false;
	}

	/// <summary>
	/// After an apple delivery, an NPC moves on to the basket step while fruit is enabled.
	/// </summary>
	public void EndStockAppleAction() {
		endDelivery(WorldData.Tag.StockApple);
		if (IsPlayer == false && FruitData.IsEnable) {
			humanData.StartBasket ();
			
			resetFrozenTimer ();
		}
	}

	// テーブル
	private bool isCanTableAction (ZoneTable zone) {
		if (zone != null) {
			switch (zone.GetActionType (humanData)) {
			case ZoneTable.ActionType.EatFood:
				return zone.Info != null && isCanEatTableFood (zone.Info.Item);

			case ZoneTable.ActionType.PutFood:
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Only existing table foods allowed by the human's item flag can be eaten at a table.
	/// </summary>
	private bool isCanEatTableFood(ItemData item) {
		if (item.IsExist && item.IsTableFood && humanData.TestItemFlag(item.Item)) {
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Dinner waits while the world is paused or the player is in a working motion.
	/// </summary>
	private bool isDelayDinner {
		get {
			if (WorldData.IsPauseWorld) {
				return true;
			}
			HumanData player = WorldData.PlayerData;
			if (player != null && player.IsWorkingMotion) {
				return true;
			}
			return false;
		}
	}
	
	/// <summary>
	/// Moves the table dish back into the hand and clears the table, so the dinner event shows the
	/// meal instead.
	/// </summary>
	private void eraseTableFood(ZoneTable zone) {
		// 夕食表示用の料理を片づける
		if (zone != null && zone.Info != null) {
			WorldData.DropData.Pickup(humanData, zone.ItemPoint);
			humanData.SetHandItem(zone.Info.Item, true);
			zone.Info = null;
		}
	}

	/// <summary>
	/// NPCs poll until no delay remains, wait 0.5 s, and loop again if a delay has returned.
	/// Skipping aborts the wait. The event starts only if the human is still in the same area,
	/// active, home, not on a date and not skipping. Each human gets the dinner event once,
	/// recorded before it is made.
	/// </summary>
	private IEnumerator beginWaitDinner() {
		AreaController ac = AreaController.Instance;
		if (ac != null) {
			// ステージ再訪問チェック用
			AreaName areaName = humanData.NowArea;
			// 夕食イベント終了待ち
			if (IsPlayer == false) {
				do {
					while (isDelayDinner) {
						// フリーズ手前の条件
						if (WorldData.IsSkipping) {
							yield break;
						}
						yield return 0;
					}
					yield return new WaitForSeconds(0.5f);
				} while (isDelayDinner);
			}
			if (humanData != null && areaName == humanData.NowArea) {
				if (humanData.IsActive && humanData.IsArrivedHome && humanData.IsDate == false && !WorldData.IsSkipping) {
					// イベントが発生しないように
					if (WorldData.SaveData.IsEndEatEvent(humanData) == true) {
						yield break;
					}
					WorldData.SaveData.AddEndEatEvent(humanData);
					// イベント表示
					ac.MakeEvent( GameSystem.Instance.ScheduleManager.GetPrefabName(ScheduleSystem.EventLabel.Dinner), humanData, null /*各家リアクションシーンが表示されないように*/ );
				}
			}
		}
	}

	/// <summary>
	/// Eating reads the food record from the item's EffectValue. If the human is home and has not
	/// had today's dinner event, the dish is cleared and the event coroutine starts instead of
	/// eating. Otherwise the sit-down eating motion, effect and sound play. An item without a food
	/// record returns false.
	/// </summary>
	private bool startTableAction(ZoneTable zone) {
		if (zone != null) {
			ZoneTable.ActionType actionType = zone.GetActionType(humanData);
			switch (actionType) {
			case ZoneTable.ActionType.EatFood: {
					if (IsPlayer) {
						humanData.StartEatFoodTable();
					}
					// 夕食料理表示
					ItemData item = zone.Info.Item;
					MasterFood food = Master.GetFoodRecord((uint)item.EffectValue);
					if (food != null) {
						if (WorldData.SaveData.IsEndEatEvent(humanData) == false && humanData.IsArrivedHome) {
							AreaController ac = AreaController.Instance;
							if (ac != null) {
								eraseTableFood(zone);
								// 食事イベントの終了を待ってから開始する
								StartCoroutine(beginWaitDinner());
								return true;
							}
						}
						
						humanData.SetWorkingMotion (AnimalData.WorkingMotions.SitDownEat, null, ActionData.ActionCode.None);
						AddEffectToTop(food.EffectName);
						playAnimalSE(food.SE);
						return true;
					}
				} break;
				
			case ZoneTable.ActionType.PutFood:
				// 手持ちに無い場合はつかめる食品リストポップ
				if (isCanEatTableFood(humanData.HandItem) == false) {
					if (IsPlayer == false) {
						ItemData item = humanData.FindBagItem(delegate(ItemData f) {
							return f.Count > 0 && isCanEatTableFood(f);
						} );
						selectedTableItem(item);
					} else {
						root.AddItemSelectListPanel(FilterChangeMode.Food,  delegate(ItemData f) {
							return isCanEatTableFood(f);
						}, selectedTableItem);
					}
				} else {
					ItemData item = humanData.HandItem;
					// The dish is placed as Food kind and removed from the hand; an NPC
					// immediately calls this again to eat at the same table.
					zone.Info = WorldData.DropData.Drop(humanData, zone.ItemPoint, item.Id, DropData.Kind.Food);

					RemoveHandItem();
					
					playAnimalSE("se_foodput");

					// NPCならそのまま食べる
					if (IsPlayer == false) {
						startTableAction(zone);
					}
					return true;
				}
				break;
				
			}
		}
		
		return false;
	}

	/// <summary>
	/// Continues only when the item exists and SetHandItem reports success.
	/// </summary>
	private void selectedTableItem(ItemData item) {
		if (item.IsExist && humanData.SetHandItem(item, true)) {
			startTableAction(currentActionZone as ZoneTable);
		}
	}
	
	/// <summary>
	/// After a successful meal, a thanksgiving dish in a pub on harvest day starts the fortune
	/// event; any other meal completes the eat tutorial. The hand is refreshed either way.
	/// </summary>
	public void EndTableAction() {
		ZoneTable zone = GetStayZone(WorldData.Tag.Table) as ZoneTable;
		if (zone != null) {
			ZoneTable.ActionType actionType = zone.GetActionType(humanData);
			
			switch (actionType) {
			case ZoneTable.ActionType.EatFood:
				// 食べ終わり
				if (WorldData.DropData.FoodEat(humanData, zone.ItemPoint)) {
					// 感想会イベント判定
					bool isFortune = false;
					if (AreaData.CurrentAreaType == AreaData.AreaType.Pub && WorldData.SaveData.Today.IsHarvestDay) {
						if (zone.Info.Item.IsThanksGivingDish) {
							zone.StartFortune(humanData, humanData.IsPlayer);
							isFortune = true;
						}
					}
					if (isFortune == false) {
						// チュートリアルクリア
						WorldData.TutorialInfo.Panel(humanData, TutorialData.ID.EatFood, null, true);
					}
					zone.Info = null;
				}

				UpdateHandItem();
				break;
				
			case ZoneTable.ActionType.PutFood:
				break;
				
			}
		}
	}

	// 庭
	private bool isCanGardenAction (Zone zone)
	{
		ZoneGarden garden = zone as ZoneGarden;
		return garden != null;
	}

	/// <summary>
	/// Picks a random bag seed whose EffectValue, read as a crop id, is nonzero and can be planted
	/// in this garden.
	/// </summary>
	private bool handSeed(ZoneGarden garden) {
		ItemData[] itemArray = humanData.FindBagItems(delegate(ItemData item) {
			if (item.IsExist && item.Type == ItemType.Seed && item.EffectValue != 0.0f) {
				return garden.IsPlant((uint)item.EffectValue);
			}
			return false;
		});
		
		if (itemArray != null && itemArray.Length > 0) {
			humanData.SetHandItem(itemArray[Random.Range(0, itemArray.Length)], true);
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// When Today.ValueDay is 24, the NPC gets item 100; on other days it gets a vegetable seed.
	/// </summary>
	private void giveSeedWheatNPC() {
		// 小麦記念日
		if (WorldData.SaveData.Today.ValueDay == 24) {
			// 小麦を出す
			humanData.AddItem(100, 1, false);
		} else {
			giveSeedVegetableNPC();
		}
	}

	private void giveSeedVegetableNPC() {
		ItemData item = ActionData.ScanMasterSeed(humanData, GardenType.Vegetable, 10);
		if (item.IsExist) {
			humanData.AddItem(item);
		}
	}

	private void giveSeedFlowerNPC() {
		ItemData item = ActionData.ScanMasterSeed(humanData, GardenType.Garden, 10);
		if (item.IsExist) {
			humanData.AddItem(item);
		}
	}

	/// <summary>
	/// Bare plots are planted when the held seed fits, and an NPC missing a fitting seed is first
	/// given one by garden type. A player without a fitting seed gets a seed list and false. In the
	/// care stages an NPC cancels its motion if care is not possible, and a player gets the care
	/// alert. In the harvest stages the hand is cleared and a crop sound plays. Then, unless on a
	/// date, the garden job starts.
	/// </summary>
	private bool startGardenAction(ZoneGarden zone, bool skipConfirm = false) {
		if (zone != null) {
			GardenStage stage = zone.CurrentStage;
			if (stage == GardenStage.None) {
				// 空ならタネをまく。値が無いならこちらで補給
				if (!IsPlayer && !handSeed(zone)) {
					switch (zone.Type) {
					case GardenType.Wheat:
					case GardenType.HouseWheat:
						giveSeedWheatNPC ();
					break;

					case GardenType.Vegetable:
					case GardenType.HouseVegetable:
						giveSeedVegetableNPC ();
					break;

					case GardenType.Garden:
						giveSeedFlowerNPC ();
					break;
					}
				}

				if (isPlantGarden (zone)) {
					playAnimalSE("se_plantdo");
				} else if (IsPlayer) {
					root.AddSeedItemListPanel(zone.Type, seedItemSelected);
					return false;
				}

			} else if ((stage >= GardenStage.Seed) && (stage <= GardenStage.Growing_2)) {
				// 世話
				if (zone.IsCare) {
					playAnimalSE("se_gardening");
				} else {
					if (IsPlayer) {
						showCareAlert(zone, false);
						return false;
					}
					Data.CancelWorkingMotion();
					return false;
				}
			} else if ((stage >= GardenStage.Harvest) && (stage <= GardenStage.Withered)) {
				// 収穫
				if (!zone.IsExistHarvestItem && IsPlayer && skipConfirm == false) {
					// アイテム未取得でPCなら確認を出す
					string text = string.Format(SystemTextExt.GetText(SystemText.HarvestRemoveConfirm), zone.CropName);
					root.AddAlertPanel(AbstractRoot.AlertType.Normal, text,
					                   new AlertPanel.ButtonParam[] { 
						new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.No), gameObject, "alertOKButtonClick", true, AtlasImage.button_foot_green),
						new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.Yes), gameObject, "harvestRemoveYesButtonClick", true, AtlasImage.button_foot_green) }
					);
					return false;
				} else {
					// 作物毎の収穫音
					RemoveHandItem();
					switch (zone.Type) {
					case GardenType.AtriumFlower1:
					case GardenType.AtriumFlower2:
						playAnimalSE("se_pickbloom");
						break;
					case GardenType.TropicalBee:
						playAnimalSE("se_pickhoney");
						break;
					case GardenType.TropicalFruit:
						playAnimalSE("se_pickfruit");
						break;
					case GardenType.Wheat:
					case GardenType.Vegetable:
					case GardenType.Garden:
					case GardenType.TropicalFlower:
					case GardenType.HouseWheat:
					case GardenType.HouseVegetable:
						playAnimalSE("se_pick");
						break;
					}
				}
			}
			
			if (humanData.IsDate == false) {
				switch (zone.Type) {
				case GardenType.Wheat:
				case GardenType.HouseWheat:
					humanData.StartWheat();
					break;
					
				case GardenType.Vegetable:
				case GardenType.HouseVegetable:
					humanData.StartVegetable();
					break;
					
				case GardenType.Garden:
					humanData.StartGarden();
					break;
					
				case GardenType.TropicalBee:
				case GardenType.TropicalFruit:
				case GardenType.TropicalFlower:
					humanData.StartTropical();
					break;
					
				case GardenType.AtriumFlower1:
				case GardenType.AtriumFlower2:
					humanData.StartAtrium();

					if (IsPlayer) {
						// 庭作業が終わったらチュートリアルをクリア
						WorldData.TutorialInfo.Panel (WorldData.PlayerData, TutorialData.ID.PickupFlower, null, true);
					}
					break;
				}
			}
			
			// TropicalFruit and AtriumFlower2 use the top motion, TropicalBee and AtriumFlower1
			// the middle, and every other type the bottom.
			AnimalData.WorkingMotions workingMotions;
			switch(zone.Type) {
			case GardenType.TropicalFruit:
			case GardenType.AtriumFlower2:
				workingMotions = AnimalData.WorkingMotions.WorkTop;
				break;
				
			case GardenType.TropicalBee:
			case GardenType.AtriumFlower1:
				workingMotions = AnimalData.WorkingMotions.WorkMiddle;
				break;
			case GardenType.Wheat:
			case GardenType.HouseVegetable:
			default:
				workingMotions = AnimalData.WorkingMotions.WorkBottom;
				break;
			}
			humanData.SetWorkingMotion (workingMotions, null, ActionData.ActionCode.None);
			
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Seed list callback: holds the chosen seed and restarts the garden action.
	/// </summary>
	private void seedItemSelected(ItemData item) {
		if (item.IsExist) {
			humanData.SetHandItem(item, true);
			startGardenAction(currentActionZone as ZoneGarden);
		}
	}

	private void harvestRemoveYesButtonClick() {
		playAnimalSE("se_pick");
		
		// 確認を挟んで再度始めた時は完了している状態で戻ってくるので、スキップ判定
		startGardenAction(currentActionZone as ZoneGarden, true);
	}

	/// <summary>
	/// Player-only achievements for sowing and harvesting. It returns true only for vegetable and
	/// wheat plots; other types update counters at most and return false.
	/// </summary>
	private bool farmAchievementPC(GardenType gType, AchievementData.Kind aKind) {
		if (IsPlayer) {
			switch (gType) {
			case GardenType.Vegetable:
			case GardenType.HouseVegetable:
				if (aKind == AchievementData.Kind.FirstHarvest) {
					WorldData.Achievement.UpdateCount(AchievementData.Condition.Harvest, 1);
				}
				WorldData.Achievement.SetComplete (aKind);
				return true;

			case GardenType.Wheat:
			case GardenType.HouseWheat:
				WorldData.Achievement.SetComplete (aKind);
				return true;
				
			case GardenType.AtriumFlower1:
			case GardenType.AtriumFlower2:
				if (aKind == AchievementData.Kind.FirstHarvest) {
					WorldData.Achievement.UpdateCount (AchievementData.Condition.PickFlower, 1);
				}
				break;
			case GardenType.Garden:
				if (aKind == AchievementData.Kind.FirstSow) {
					WorldData.Achievement.UpdateCount(AchievementData.Condition.Garden, 1);
				}
				break;
			case GardenType.TropicalBee:
				if (aKind == AchievementData.Kind.FirstHarvest) {
					WorldData.Achievement.UpdateCount (AchievementData.Condition.Honey, 1);
				}
				break;
			}
		}

		return false;
	}

	/// <summary>
	/// The five end handlers share endGardenAction, which decides what to do from the plot's
	/// current stage.
	/// </summary>
	public void EndVegetableAction() {
		endGardenAction();
	}
	
	public void EndWheatAction() {
		endGardenAction();
	}
	
	public void EndGardenAction() {
		endGardenAction();
	}

	public void EndTropicalAction() {
		endGardenAction();
	}
	
	public void EndAtriumAction() {
		endGardenAction();
	}
	
	/// <summary>
	/// Acts only on the human's own plot in currentActionZone. A bare plot is planted with the held
	/// seed, care stages get care, and harvest stages are harvested. Each success adds garden job
	/// points and returns true.
	/// </summary>
	private bool endGardenAction() {
		// 対象ゾーン
		ZoneGarden zone = currentActionZone as ZoneGarden;
		// 行動チェック
		if (zone != null && zone.IsMyGarden(humanData)) {
			GardenStage stage = zone.CurrentStage;
			if (stage == GardenStage.None) {
				// タネを植える
				ItemData item = humanData.HandItem;
				if (item.IsExist) {
					string itemName = humanData.HandItem.Name;
					
					if (plantGarden(zone) == true) {
						ActionData.AddGardenJobPoint(humanData, zone.Type);
						if (IsPlayer) {

							GardenType gType = zone.CropType;
							farmAchievementPC(gType, AchievementData.Kind.FirstSow);
							
							areaRoot.ShowMicroAlert(string.Format(SystemTextExt.GetText(SystemText.GardenPlant), itemName));
						}
						return true;
					}
				}
			} else if ((stage >= GardenStage.Seed) && (stage <= GardenStage.Growing_2)) {
				if (careGarden(zone) == true) {
					ActionData.AddGardenJobPoint(humanData, zone.Type);
					if (IsPlayer) {
						areaRoot.ShowMicroAlert(SystemTextExt.GetText(SystemText.GardenCareSuccess));
					}
					return true;
				}
			} else if ((stage >= GardenStage.Harvest) && (stage <= GardenStage.Withered)) {
				if (harvestGarden(zone) == true) {
					ActionData.AddGardenJobPoint(humanData, zone.Type);
					return true;
				}
			}
		}
		
		return false;
	}

	/// <summary>
	/// Shows the player the crop name and remaining days. When the plot has a grow item, the alert
	/// adds Use if the bag holds it or Shop if not, plus the owned count, so a count of 0 comes
	/// with Shop.
	/// </summary>
	private void showCareAlert(ZoneGarden garden, bool success) {
		if (IsPlayer == true && garden != null && garden.Data != null) {
			string title = !success ? SystemTextExt.GetText(SystemText.GardenCareOver) : SystemTextExt.GetText(SystemText.GardenCareSuccess);
			string text = string.Format(SystemTextExt.GetText(SystemText.GardenCareMessage), garden.CropName, garden.HarvestRemainDays);
			
			List<AlertPanel.ButtonParam> paramList = new List<AlertPanel.ButtonParam>();
			paramList.Add(new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.Close), gameObject, "alertOKButtonClick", true, AtlasImage.button_foot_green));
			
			MasterItem item = garden.GetGrowFarmItem;
			if (item != null) {
				int itemCount = 0;
				
				ItemData bagItem = humanData.FindBagItem(item.Id);
				if (bagItem.IsExist) {
					itemCount = bagItem.Count;
					paramList.Add(new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.Use), gameObject, "useGrowFarmItemButtonClick", true, AtlasImage.button_foot_green));
				} else {
					paramList.Add(new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.Shop), gameObject, "growFarmShopButtonClick", true, AtlasImage.button_foot_red));
				}
				
				text += string.Format(SystemTextExt.GetText(SystemText.GardenCareGrowFarm), item.Name, itemCount);
			}
			
			root.AddAlertPanel(AbstractRoot.AlertType.Normal, text, paramList.ToArray(), title);
		}
	}

	private void useGrowFarmItemButtonClick() {
		useGrowFarmItem ();
		playSE("se_ok");
	}
	
	/// <summary>
	/// Uses one grow item, forces the plot to harvest and harvests it at once.
	/// </summary>
	private void useGrowFarmItem() {
		// 対象ゾーン
		ZoneGarden zone = currentActionZone as ZoneGarden;
		// 行動チェック
		if (zone != null && zone.IsMyGarden(humanData)) {
			MasterItem item = zone.GetGrowFarmItem;
			if (item != null) {
				humanData.AddItem(item.Id, -1, false);
				UpdateHandItem();
				
				zone.Data.ForceHarvest();
				
				harvestGarden(zone);
			}
		}
	}
	
	private void growFarmShopButtonClick() {
		root.AddShopPanel(106, null);
		playSE("se_ok");
	}
	
	/// <summary>
	/// A held seed's EffectValue is read as the crop id that the garden must accept.
	/// </summary>
	private bool isPlantGarden(ZoneGarden garden) {
		if (garden != null) {
			ItemData item = humanData.HandItem;
			if (item.IsExist && item.Type == ItemType.Seed) {
				uint id = (uint)item.EffectValue;
				return garden.IsPlant(id);
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Plants the held seed's crop and uses one seed, then refreshes the hand in case it was the
	/// last.
	/// </summary>
	private bool plantGarden(ZoneGarden garden) {
		if (garden != null) {
			ItemData itemData = humanData.HandItem;
			if (itemData.IsExist && itemData.Type == ItemType.Seed) {
				uint id = (uint)itemData.EffectValue;
				if (garden.IsPlant(id) == true) {
					garden.Plant(id);

					// 種消費
					humanData.AddItem(itemData.Id, -1, false);
					UpdateHandItem();
					
					return true;
				}
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// A successful care adds the plot's fatigue cost to the human.
	/// </summary>
	private bool careGarden(ZoneGarden garden) {
		if (garden != null && garden.Care() == true) {
			// 世話で疲労する
			data.AddFatigue(garden.Data.Fatigue);

			return true;
		}
		
		return false;
	}

	/// <summary>
	/// The crop type is captured before Harvest and used for achievements. With stack room, the
	/// crop is added, held and, except for Garden plots, shown by the item-get motion; the player
	/// gains event points or saves. Without room it is dropped. It returns true whenever the
	/// harvest produced an item.
	/// </summary>
	private bool harvestGarden(ZoneGarden garden) {
		if (garden != null) {
			GardenType gType = garden.CropType;
			
			ItemData itemData = garden.Harvest(humanData);
			if (itemData.IsExist) {
				// 収穫が出来る分量があるかチェック
				bool IsLimit = humanData.IsLimitStackItem(itemData.Id, 1);
				if (IsLimit == false) {
					humanData.AddItem(itemData.Id, itemData.Count, false);
					humanData.SetHandItem(itemData, true);
					
					if (IsPlayer) {
						farmAchievementPC(gType, AchievementData.Kind.FirstHarvest);
						// イベントポイントのある収穫物
						if (itemData.Count > 0 && itemData.EventPoint > 0) {
							// 収穫物のイベントポイント合計を足す
							humanData.AddEventPoint(itemData.Count * itemData.EventPoint);
						} else {
							// 通常収穫物のセーブ要求
							WorldData.SavePC(false, true);
						}
					}

					if (garden.Type != GardenType.Garden) {
						StartItemGetAction(itemData);
					}
				} else {
					dropItemLimit(itemData);
				}
				
				return true;
			}
		}
		
		return false;
	}

	// 食事食材
	public bool IsCanEatLunchAction {
		get {
			if (humanData.IsStanding || humanData.IsSitting) {
				ItemData item = humanData.HandItem;
				if (item.IsExist) {
					return humanData.IsUseItem(item.Item, true);
				}
			}
			
			return false;
		}
	}
	
	// 料理を食べる
	public bool StartEatLunchAction() {
		if (IsCanEatLunchAction) {
			humanData.StartEatLunch();

			if (humanData.IsStanding) {
				humanData.SetWorkingMotion (AnimalData.WorkingMotions.StandEat, null, ActionData.ActionCode.None);
			} else if (humanData.IsSitting) {
				humanData.SetWorkingMotion (AnimalData.WorkingMotions.SitDownEat, null, ActionData.ActionCode.None);
			}
			MasterFood food = Master.GetFoodRecord((uint)humanData.HandItem.EffectValue);
			if (food != null) {
				AddEffectToTop(food.EffectName);
				playAnimalSE(food.SE);
			}
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Eligibility is checked again at the end. The item is eaten and one is used, and a
	/// non-StatusUp item completes the eat tutorial before a save. The hand refresh runs whether or
	/// not anything was eaten.
	/// </summary>
	public void EndEatLunchAction() {
		ItemData item = humanData.HandItem;
		if (IsCanEatLunchAction) {
			humanData.EatItem(item.Item);
			humanData.AddItem(item.Id, -1, false);

			if (item.Type != ItemType.StatusUp) {
				// チュートリアルクリア
				WorldData.TutorialInfo.Panel(humanData, TutorialData.ID.EatFood, null, true);
			}

			// 食材消化でセーブ
			WorldData.SavePC (true, true);
		}
		
		UpdateHandItem();
	}

	// 家具
	private bool isCanStarInteriorAction(ZoneInterior zone) {
		// 立ち止まっていること
		if (zone != null && humanData != null && humanData.IsStanding) {
			if (PremiumData.IsPremium || humanData.IsArrivedHome) {	// プレミアムはどこでも置ける、プレイヤー自宅はどこでも置ける
				return true;
			} else if (humanData.IsPlayer && zone.GetActionType(humanData) == ZoneInterior.ActionType.Pickup) {	// プレイヤー自宅外は持ち帰るだけ可
				return true;
			}
		}

		return false;
	}
	
	private void interiorItemSelected(ItemData item) {
		if (item.IsExist) {
			humanData.SetHandItem(item, true);
			startInteriorAction(currentActionZone as ZoneInterior);
		}
	}
	
	/// <summary>
	/// Player only. Storing needs a matching interior item in hand, or else a filtered list whose
	/// callback re-enters; picking up starts directly.
	/// </summary>
	private bool startInteriorAction(ZoneInterior zone) {
		if (IsPlayer && zone != null) {
			switch (zone.GetActionType(humanData)) {
			case ZoneInterior.ActionType.Store: {
					// 手持ちではないならリストチェンジャーを出す
					if (zone.IsMatchHandInterior(humanData) == false) {
						root.AddItemSelectListPanel(FilterChangeMode.Item, delegate(ItemData f) {
							return zone.CheckInteriorItemType(f);
						}, interiorItemSelected);
					} else {
						humanData.StartInterior();
						humanData.SetWorkingMotion (AnimalData.WorkingMotions.WorkMiddle, ActionData.ActionCode.Interior, ActionData.ActionCode.None);
						playAnimalSE("se_put");
					}
					return true;
				}
				
			case ZoneInterior.ActionType.Pickup: {
					humanData.StartInterior();
					humanData.SetWorkingMotion (AnimalData.WorkingMotions.WorkMiddle, ActionData.ActionCode.Interior, ActionData.ActionCode.None);
					playAnimalSE("se_pick");
					return true;
				}
			}
		}
		
		return false;
	}

	/// <summary>
	/// Storing places the held item at the interior point; picking up moves it into the hand and
	/// clears the zone.
	/// </summary>
	public void EndInteriorAction() {
		ZoneInterior zone = GetStayInteriorZone() as ZoneInterior;
		if (zone != null) {
			ZoneInterior.ActionType actionType = zone.GetActionType(humanData);
			switch (actionType) {
			case ZoneInterior.ActionType.Store:
				zone.Info = WorldData.DropData.StoreInterior(humanData, zone.ItemPoint);
				
				UpdateHandItem();
				break;
				
			case ZoneInterior.ActionType.Pickup:
				DropData.DropInfo info = WorldData.DropData.PickupInterior(humanData, zone.ItemPoint);
				if (info != null) {
					humanData.SetHandItem(info.Item, true);
					zone.Info = null;
				}
				break;
			}
		}
	}

	// インキュベーター
	private bool isCanIncubatorAction {
		get {
			// プレイヤーのみアクセス可
			if (humanData.IsPlayer) {
				return true;
			}
			
			return false;
		}
	}

	// 広告アイテム
	private bool isCanAdsAction {
		get {
			// プレイヤーのみアクセス可
			if (humanData.IsPlayer) {
				return true;
			}
			
			return false;
		}
	}
}
