/*
 * Runs a turn-based battle screen that Update polls every frame through the InPreparation,
 * InBattle, EndTurn and EndBattle states. Initialize stores the battle data and waits until all
 * models are loaded and no talk, guide or save is active, then battleStart builds the camera and
 * gauges and sets EndTurn so the next frame's startTurn rolls speeds and orders the attackers.
 * Each attacker either builds a combo through the skill buttons or combos automatically, and
 * EndCombo passes the turn to the next living attacker or ends the turn. battleEnd records the
 * result and closes the panel, and Close restores the camera and world. Time scale, lock-on target
 * and the active main camera are shared state across these calls.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Battle panel.
/// </summary>
public class BattlePanel : AbstractPanel
{
	/// <summary>
	/// Gets a value indicating whether this instance is event.
	/// </summary>
	/// <value><c>true</c> if this instance is event; otherwise, <c>false</c>.</value>
	public bool IsEvent {
		get { return battleData != null && battleData.IsEvent; }
	}
	/// <summary>
	/// Turn and limit fall back to 0 while no battle data is set, so updateTurnLabel and OnGUI
	/// never dereference a null battleData.
	/// </summary>
	int turn { get { return battleData == null ? 0 : battleData.Turn; } }
	int limitTurn { get { return battleData == null ? 0 : battleData.LimitTurn; } }
	public bool IsWin { get { return battleData != null && battleData.IsWin; } }
	public bool IsLose { get { return battleData != null && battleData.IsLose; } }
	
	// state enums
	public enum State
	{
		InPreparation,
		InBattle,
		EndTurn,
		EndBattle,
	}
	/// <summary>
	/// Update reads this every frame. Only changeState, battleStart, startTurn and endTurn write
	/// it.
	/// </summary>
	BattlePanel.State currentState;
	
	/// <summary>
	/// resume uses this to choose a time scale of 2 instead of 1 for automatic combos and after the
	/// config panel closes.
	/// </summary>
	bool isAnimationHighSpeed { get { return GameSystem.Instance.SaveDataInfo.BattleAnimationMode == GameSystem.LocalSaveData.AnimationMode.High; } }
	
	BattleData battleData;
	/// <summary>
	/// Indexed by an ally's location cast to int. createGauge skips locations past the array
	/// length.
	/// </summary>
	public BattleStatusDrawer[] AllyStatusDrawers = new BattleStatusDrawer[3];
	/// <summary>
	/// Holds the instantiated cells of members that get no fixed ally drawer. SetLockOnTarget
	/// highlights the name plate of the locked target among them.
	/// </summary>
	List<BattleStatusDrawer> statusDrawers = new List<BattleStatusDrawer>();
	
	/// <summary>
	/// Each turn, startTurn fills this with every non-null member, including dead ones, sorted by
	/// rolled speed from highest to lowest. currentAttackerIndex walks it.
	/// </summary>
	List<BattleMember> attackers = new List<BattleMember>();
	
	/// <summary>
	/// ConfigOpenButtonClick is ignored until Update has counted this many frames since Initialize
	/// reset frameCount.
	/// </summary>
	readonly int waitFrame = 1;
	
	// Skill Menu
	public BattleCommandSkillButton[] CommandSkillButtons = new BattleCommandSkillButton[5];
	public BattleComboSkillButton[] ComboSkillButtons = new BattleComboSkillButton[5];
	
	public UIButton SpecialSkillButton;
	public SkillInfoDrawer SPSkillDrawer;
	
	/// <summary>
	/// Returns null both when the index has run past the list and when the member at the index is
	/// dead, so callers treat a dead attacker as no attacker. EndCombo relies on this to skip dead
	/// members.
	/// </summary>
	BattleMember currentAttacker {
		get {
			if (currentAttackerIndex < attackers.Count) {
				BattleMember member = attackers[currentAttackerIndex];
				if (member != null && member.IsAlive)
					return member;
			}
			return null;
		}
	}
	
	int currentAttackerIndex;

	// Camera
	BattleCamera battleCamera;
	public BattleCamera BattleCamera { get { return battleCamera; } }
	
	/// <summary>
	/// Update requests this track every frame, so once the state reaches EndBattle the music
	/// switches to the fixed track.
	/// </summary>
	string bgmName {
		get {
			if (currentState != BattlePanel.State.EndBattle) {
				return battleData.BGMName;
			}
			return "amb_silence";
		}
	}
	
	int frameCount;
	
	#region Annihilation Item
	
	// 全殺し目標
	const int annihilationTargetMonster = 1;
	const int annihilationTargetBoss = 2;
	const int annihilationTargetMatch = 3;
	const int annihilationTargetPvp = 4;
	
	/// <summary>
	/// Active only in player battles for which annihilationItem finds a matching master item.
	/// </summary>
	public GameObject AnnihilationButton;
	
	#endregion
	
	#region Turn Label
	
	/// <summary>
	/// Shown only when IsShowTurn is true.
	/// </summary>
	public GameObject TurnObject;
	public UILabel TurnLabel;
	
	#endregion
	
	// Damage
	public GameObject StatusCellsParent;
	public GameObject StatusCellTemplate;
	
	#region AttackMenu
	
	public UIPanel AttackMenuPanel;
	
	public AbstractGauge SpecialSkillGauge;
	public AbstractGauge ComboGauge;
	
	public UILabel CpLabel;
	
	public UILabel[] ComboBonusLabels;
	public TweenPosition[] TweenPositions;
	
	/// <summary>
	/// True only while a player-controlled attacker's command menu is open. It gates the
	/// annihilation button, lock-on and the switch to auto battle.
	/// </summary>
	bool isShowAttackMenu;
	
	public UISprite ComboWindow;
	
	public UISprite LockOnSight;
	
	/// <summary>
	/// May still point at a dead member. The public getters treat a dead target as none, and
	/// updateLockOnTarget clears it on the next InBattle frame.
	/// </summary>
	BattleMember lockOnTarget;
	
	#endregion
	
	#region Config
	
	/// <summary>
	/// Non-null while the battle config panel is open. updateAttacker waits on it before an
	/// automatic combo, and resume closes it.
	/// </summary>
	ConfigPanel configPanelObject;
	
	#endregion
	
	#region Auto
	
	public UIPanel AutoBattlePanel;
	public GameObject AutoBattleButton;
	
	#endregion
	
	#region Damage Cell
	
	public Transform DamageCellsParent;
	/// <summary>
	/// Destroyed entries are pruned in AddDamageCell. Those still present are destroyed in Close.
	/// </summary>
	List<GameObject> damageCells = new List<GameObject>();
	
	#endregion
	
	/// <summary>
	/// Does nothing until Initialize has supplied battle data.
	/// </summary>
	void Update ()
	{
		if (battleData == null)
			return;
		
		GameSystem.Instance.AudioManager.PlayBGM(bgmName);
		
		if (AutoBattlePanel != null)
			AutoBattlePanel.gameObject.SetActive(isAutoBattle);
		
		switch (currentState) {
		case State.InPreparation:
			checkStartBattle(false);
			break;
		case State.InBattle:
			updateLockOnTarget();
			BattleMember member = currentAttacker;
			// While the index points at a living attacker, its animation is advanced each frame,
			// including while the player picks commands. Once the slot is empty or the member is
			// dead, EndCombo moves on.
			if (member != null)
				member.ProcAnimation();
			else
				EndCombo();
			break;
		case State.EndTurn:
			// endTurn has just started a save, so the next turn is held back until the save
			// finishes.
			if (!GameSystem.Instance.IsNowSaving)
				startTurn();
			break;
		case State.EndBattle:
			break;
		}
		
		// Counts up to waitFrame and then stops, so the counter cannot grow without bound.
		if (frameCount < waitFrame)
			frameCount++;
	}
	
	void OnGUI ()
	{
		if (GameSystem.Instance.IsDebugMode && battleData != null) {
			GUILayout.Label(string.Format("ターン数={0:D}", turn));
		}
	}
    
	/// <summary>
	/// Initialize the specified battleData.
	/// </summary>
	/// <param name="battleData">Battle data.</param>
	public void Initialize (BattleData battleData)
	{
		// 各パネルの初期化
		base.initialize();
		
		// データ
		this.battleData = battleData;
		
		// フェードパネル
		initializeFadePanel();
		
		// 全殺し初期化
		initializeAnnihilationButton();
		
		// ステートの初期化
		changeState(BattlePanel.State.InPreparation);
		
		// 戦闘
		PanelEnabled = false;
		
		// 変更イベントは行動を止める
		switch (battleData.MatchGroup) {
		// These match groups also pause animals in WaitBattle mode. Every battle then pauses them
		// in Battle mode, and Close resumes only Battle mode.
		case MatchData.Group.KnightT:
		case MatchData.Group.ChooseT:
		case MatchData.Group.StrikerL:
		case MatchData.Group.DDCup:
		case MatchData.Group.VsDragon:
			WorldData.PauseAllAnimals(WorldData.PauseMode.WaitBattle);
			break;
		}
		WorldData.PauseAllAnimals(WorldData.PauseMode.Battle);
		
		// 戦闘メニュー
		if (AttackMenuPanel != null)
			AttackMenuPanel.alpha = 0f;
		
		// The auto battle switch exists only in player battles.
		if (AutoBattleButton != null)
			AutoBattleButton.SetActive(this.battleData.IsPlayerBattle);
		
		// キャラクター性能を算出しておく
		foreach (BattleComboSkillButton sb in ComboSkillButtons) {
			if (sb != null)
				sb.Initialize(this);
		}
		
		// ターン
		if (TurnObject != null)
			TurnObject.SetActive(IsShowTurn);
		// Shows the remaining turns. updateTurnLabel writes only when IsShowTurn is true.
		updateTurnLabel();
		
		// 戦闘開始
		checkStartBattle(true);

		// 自動読込終わり
		Root.AutoNowLoading = false;
		// checkStartBattle(true) above always returns early, so the battle actually starts from
		// Update's InPreparation polling. frameCount restarts so the config button waits for
		// Update frames.
		frameCount = 0;
	}
	
	/// <summary>
	/// Overridden with an empty body, so this panel adds no mask collider.
	/// </summary>
	protected override void addMaskCollider ()
	{
	}
	
	void changeState (BattlePanel.State state)
	{
		currentState = state;
	}
	
	protected override void setPanelEnabled (bool enabled)
	{
		base.setPanelEnabled(enabled);
		// The attack menu's input follows the panel's enabled state.
		AttackMenuPanel.enabled = enabled;
	}
	
	// 戦闘開始時のチェック
	void checkStartBattle (bool isFirst)
	{
		// Set when any member's view object is not initialized yet. Models that are already
		// initialized are hidden on every poll until the battle starts.
		bool isLoadModel = false;

		List<BattleMember> allies = battleData.Members;
		foreach (BattleMember m in allies) {
			if (m != null && m.Data != null) {
				if (!m.Data.ViewObject.IsInitialized) {
					isLoadModel = true;
				} else {
					m.Data.ViewObject.SetEnableModel(false);
				}
			}
		}
		
		// まだ話してる
		if (WorldData.IsTalk || WorldData.IsGuideView || GameSystem.Instance.IsNowSaving || isFirst) {
			// While a talk, guide view or save is active, or on the call from Initialize, the
			// loading panel is removed and the start is retried on a later Update frame.
			removeNowLoadingPanel();
			return;
		}
		
		// The loading panel stays up until every model has been initialized.
		if (isLoadModel) {
			addNowLoadingPanel();
		} else {
			removeNowLoadingPanel();
			foreach (BattleMember item in allies) {
				item.StartBattle(this);
			}
			// If one side has no living member at the start, no turn is played. The camera is
			// still created so battleEnd can play the win or lose camera.
			if (battleData.IsAliveAlly && battleData.IsAliveEnemy) {
				battleStart();
			} else {
				createBattleCamera();
				battleEnd();
			}
		}
	}
	
	// 戦闘開始
	void battleStart ()
	{
		// 状態遷移
		changeState(BattlePanel.State.InBattle);
		PanelEnabled = true;
		
		// In dungeon auto battles the device sleep setting is disabled. Outside dungeons an active
		// auto battle is switched off.
		if (isAutoBattle) {
			if (battleData.IsDungeon)
				GameSystem.Instance.SetSleepEnabled(false);
			else
			    GameSystem.Instance.SetDisableAutoBattle();
		}

		createBattleCamera();
		createGauge();
		
		// The menu and buttons stay hidden until the first player turn. Setting EndTurn below
		// makes the next Update call startTurn.
		hideAttackMenu();
		disableSkillButton();
		
		// 戦闘メニューの表示
		currentState = State.EndTurn;
	}

	// カメラ
	void createBattleCamera ()
	{
		// The camera is created only once, and later calls do nothing. The previous main camera is
		// deactivated and kept in the battle camera, and Close restores it.
		if (battleCamera == null) {
			GameObject cameraObject = ResourceLoad.Camera(battleData.IsDungeon ? "DungeonBattleCamera" : "AreaBattleCamera");
			if (cameraObject != null) {
				battleCamera = cameraObject.GetComponent<BattleCamera>();
				if (battleCamera != null) {
					battleCamera.Initialize(this, Root.MainCamera);
					Root.MainCamera.gameObject.SetActive(false);
					Root.MainCamera = battleCamera.Camera;
					// Before the first turn, attackers is empty and currentAttacker is null, so a
					// player battle aims at battleData.Player. Mofu and Monster groups turn the
					// battle camera off instead.
					if (battleData.MatchGroup == MatchData.Group.Mofu || battleData.MatchGroup == MatchData.Group.Monster) {
						battleCamera.CameraEnabled = false;
					} else {
						BattleMember cameraTarget;
						if (battleData.IsPlayerBattle) {
							if (currentAttacker != null && currentAttacker.IsAlly) {
								cameraTarget = currentAttacker;
							} else {
								cameraTarget = battleData.Player;
							}
						} else {
							cameraTarget = battleData.FindMember(BattleData.Location.AllyCenter);
							if (cameraTarget == null)
								cameraTarget = currentAttacker;
						}
						// In a non-player battle with no ally at the center, cameraTarget comes
						// from currentAttacker and may be null, leaving the camera where it is.
						if (cameraTarget != null)
							battleCamera.SetCameraTargetPosition(cameraTarget.ViewObject.transform.position);
						battleCamera.SetCommandState();
					}
				}
			}
		}
	}
	
	// バトルパネル終了処理
	void battleEnd ()
	{
		// Closes any open config panel and restores normal time scale before the result is shown.
		resume(false);
		
		// 状態遷移
		changeState(BattlePanel.State.EndBattle);
		
		if (isAutoBattle) {
			GameSystem.Instance.SetSleepEnabled(true);
		}

		// Anything that is not a win, including neither side having won, is recorded as Lose.
		if (IsWin) {
			battleData.CurrentResult = BattleData.Result.Win;
		} else {
			battleData.CurrentResult = BattleData.Result.Lose;
		}

		WorldData.SaveBattle();
		
		// 逃亡の必要なキャラが逃亡していく
		battleData.EscapeAnimation();
		
		// Player battles show a result effect whose close delegate calls Close. Other battles
		// close immediately.
		if (battleData.IsPlayerBattle) {
			// 演出パネルが出現
			if (IsWin) {
				if (battleCamera != null) {
					battleCamera.SetWin();
				}
				// プレイヤーとパートナー
				foreach (BattleMember m in battleData.Members) {
					m.WinBattle();
				}
				if (battleData.IsEscapeAllEnemy) {
					Root.AddSlideInEffectPanel(AbstractRoot.SlideInEffectType.EnemyEscape, null, new CloseDelegate(resultEffectFinished));
				} else {
					Root.AddSlideInEffectPanel(AbstractRoot.SlideInEffectType.BattleWin, null, new CloseDelegate(resultEffectFinished));
				}
				if (battleData.IsBoss) {
					playSE("se_bosswin");
				} else {
					playSE("se_battlewin");
				}
			} else if (IsLose) {
				if (battleCamera != null) {
					battleCamera.SetLose();
				}
				Root.AddSlideInEffectPanel(AbstractRoot.SlideInEffectType.BattleLose, null, new CloseDelegate(resultEffectFinished));
				playSE("se_battlelose");
			}
			// Input stays off while the result effect plays.
			PanelEnabled = false;
		} else {
			Close();
		}
	}
	void resultEffectFinished ()
	{
		// 閉じる
		Close();
	}
	
	// ゲージ
	void createGauge ()
	{
		bool isPlayerBattle = battleData.IsPlayerBattle;
		
		// All fixed ally drawers are hidden first, and only locations that hold an ally are shown
		// again.
		foreach (BattleStatusDrawer item in AllyStatusDrawers) {
			if (item != null)
				item.gameObject.SetActive(false);
		}
		
		foreach (BattleMember member in battleData.Members) {
			BattleStatusDrawer drawer;
			// In player battles, allies use the fixed drawer at their location, and in match, PvP
			// or free battles they also get an extra cell. All other members get a cell that is
			// recorded in statusDrawers.
			if (isPlayerBattle && member.IsAlly) {
				int index = (int)member.GetLocation;
				drawer = AllyStatusDrawers.Length <= index ? null : AllyStatusDrawers[index];
				if (drawer != null) {
					drawer.gameObject.SetActive(true);
					drawer.Initialize(this, member, false);
				}
				if (isPlayerBattle) {
					if (IsShowTurn || isFreeBattle)
						AddStatusCell(member, member.GetLocation);
				}
			} else {
				drawer = AddStatusCell(member, member.GetLocation);
				if (drawer != null)
					statusDrawers.Add(drawer);
			}
		}
		
		// updateGauge does nothing while currentAttacker is null.
		updateGauge(false);
	}
	
	
	MasterItem annihilationItem {
		get {
			int target;
			// The checks run in a fixed priority, and the first matching category wins. For
			// example, a battle that is both a match and a boss uses the match target 3.
			if (battleData.IsMatch) {
				target = annihilationTargetMatch;
			} else if (battleData.IsBoss) {
				target = annihilationTargetBoss;
			} else if (battleData.IsMonster || battleData.IsMofu) {
				target = annihilationTargetMonster;
			} else if (battleData.IsPvp) {
				target = annihilationTargetPvp;
			} else {
				return null;
			}
			// Finds the first annihilation item whose effect value, truncated to int, equals the
			// target. A null result hides the button.
			return Master.Item.Find(f => f.Type == ItemType.Annihilation && (int)f.EffectValue == target);
		}
	}
	
	uint annihilationItemShopId {
		get {
			// Uses the same category priority as annihilationItem and returns 0 when no category
			// applies.
			if (battleData.IsMatch) {
				return 122;
			} else if (battleData.IsBoss) {
				return 121;
			} else if (battleData.IsMonster || battleData.IsMofu) {
				return 111;
			} else if (battleData.IsPvp) {
				return 120;
			}
			return 0;
		}
	}
	
	
	void initializeAnnihilationButton ()
	{
		if (AnnihilationButton != null) {
			// annihilationItem runs a new master lookup on each read. This method is called again
			// after the shop closes and after use, so the shown count is refreshed.
			bool isExist = battleData.IsPlayerBattle && annihilationItem != null;
			AnnihilationButton.SetActive(isExist);
			if (isExist) {
				ItemInfoDrawer drawer = AnnihilationButton.GetComponent<ItemInfoDrawer>();
				if (drawer != null) {
					drawer.Initialize(new ItemData(annihilationItem.Id, playerData.CountItem(annihilationItem.Id)));
				}
			}
		}
	}
	public void AnnihilationButtonClick ()
	{
		// Works only while the command menu is open and no fade is running.
		if (isShowAttackMenu && !IsFadePanel) {
			annihilationConfirm();
			playSE("se_ok");
		}
	}
	
	void annihilationConfirm ()
	{
		MasterItem item = annihilationItem;
		if (item != null) {
			int count = playerData.CountItem(item.Id);
			string message;
			// With the item in stock, a use confirmation is shown with the owned count. Without
			// it, the shop opens if one exists, and otherwise a not-owned alert is shown.
			if (count > 0) {
				if (battleData.IsMatch || battleData.IsPvp) {
					message = string.Format(SystemText.AnnihilationConfirmMatch.GetText(), item.Name);
				} else {
					message = string.Format(SystemText.AnnihilationConfirm.GetText(), item.Name);
				}
				Root.AddItemUseConfirmPanel(new ItemData(item.Id, count), new ItemUseConfirmPanel.UseDelegate(useAnnihilationItem), message, SystemText.Yes.GetText(), SystemText.No.GetText());
			} else {
				message = string.Format(SystemText.DontHaveFormat2.GetText(), item.Name);
				
				ShopData shop = new ShopData(annihilationItemShopId, playerData);
				if (shop != null && shop.IsExist) {
					Root.AddShopPanel(annihilationItemShopId, new CloseDelegate(annihilationShopClosed));
				} else {
					Root.AddSmallAlertPanel(message, new AlertPanel.ButtonParam(SystemText.OK.GetText(), gameObject, "alertOKButtonClick", true, AtlasImage.button_foot_green));
				}
			}
		}
	}
	
	void annihilationShopClosed ()
	{
		initializeAnnihilationButton();
	}
	
	void useAnnihilationItem (ItemData item)
	{
		// Consumes one item and fades out over 0.5 s. fadeOutFinished then forces a win and fades
		// back in over 0.25 s.
		if (item.IsExist) {
			Root.AutoNowLoading = false;
			playerData.AddItem(item.Id, -1, false);
			
			// 全殺し
			StartFadeOut(new FadeFinishDelegate(fadeOutFinished), 0.5f);
			
			initializeAnnihilationButton();
			playSE("se_firebreath");
		}
	}
	// フェードアウト完了
	void fadeOutFinished ()
	{
		// The win is forced with animation while the screen is covered by the fade.
		forceFinish(BattleData.Result.Win, true);
		StartFadeIn(new FadeFinishDelegate(fadeInFinished), 0.25f);
	}
	// フェードイン完了
	void fadeInFinished ()
	{
		Root.AutoNowLoading = false;
	}
	
	// 強制バトル終了
	void forceFinish (BattleData.Result result, bool animation)
	{
		// A result of None is ignored. With Win every enemy is set to 0 HP, and with Lose every
		// ally is.
		if (result != BattleData.Result.None) {
			// アニメーション演出を出す場合
			if (animation) {
				// PvP と ボス はカウント行動をリセットすることでターン1に戻す
				if (battleData.IsPvp || battleData.IsBoss) {
					// Resetting the turn only happens on the animated path, which is the
					// annihilation item.
					battleData.ResetTurn();
				}
			}
			// 該当者は強制死亡させる
			foreach (BattleMember m in battleData.Members) {
				if (
					result == BattleData.Result.Win && m.IsEnemy ||
					result == BattleData.Result.Lose && m.IsAlly
				) {
					m.NowHP = 0;
					// The death animation plays only for viewed members and only when animation is
					// requested.
					if (animation && m.IsView)
						m.ViewObject.DieAnimation(true, battleData.IsMatch || battleData.IsPvp || battleData.IsFreeBattle);
				}
			}
			// 終了へ移行
			battleEnd();
		}
	}
	
	public override void Close ()
	{
		// 後片付け
		foreach (BattleMember member in battleData.Members) {
			if (member != null) {
				member.EndBattle();
			}
		}
		
		// ダメージセルの後片付け
		foreach (GameObject item in damageCells) {
			if (item != null)
				Destroy(item);
		}
		
		if (battleCamera != null) {
			// カメラを返す
			Root.MainCamera = battleCamera.MainCamera;
			Root.MainCamera.gameObject.SetActive(true);
			if (battleData.IsMatch) {
				AreaController ac = AreaController.Instance;
				if (ac != null) {
					ac.Camera.CameraEnabled = false;
				}
			}
			Destroy(battleCamera.gameObject);
			battleCamera = null;
		}
		Root.AutoNowLoading = true;
		GameSystem.Instance.ExecResourceUnload();

		WorldData.ResumeAllAnimals(WorldData.PauseMode.Battle);

		base.Close();
	}
	
	
	bool changeAttacker ()
	{
		// Returning false tells EndCombo that no living attacker is left, so the turn ends.
		if (currentAttacker != null) {
			StartCoroutine(updateAttacker());
			return true;
		}
		return false;
	}
	
	IEnumerator updateAttacker ()
	{
		// The attacker is captured once. The coroutine keeps using it even if the index changes
		// during the waits.
		var attacker = currentAttacker;
		if (attacker != null) {
			
			// 場所変更
			if (battleData.UpdateEnemyLocation()) {
				// マークの移動待ち 0.5 + 0.5
				yield return new WaitForSeconds(1.0f);
			}

			// 弱点マークを隠す
			foreach (BattleMember b in battleData.Members) {
				if (b != null)
					b.HideWeakness();
			}

			// スキル選択
			if (attacker.IsAvailableSkills) {
				// A manual player turn only opens the menu and returns. The combo starts later
				// when AddComboSkillMenu invokes startCombo.
				if (!isAutoBattle && attacker.IsPlayer) {
					battleData.EscapeAnimation();
					
					// 自キャラ
					attacker.PrepareCombo(false);
					showAttackMenu();
					refleshSkillButton();
					updateGauge(false);
					// カメラ
					if (battleCamera != null) {
						battleCamera.SetCameraTargetPosition(attacker.ViewObject.transform.position);
						battleCamera.SetCommandState();
					}
				} else {
					
					// 他キャラ
					attacker.PrepareCombo(true);
					
					// An automatic combo does not start while the config panel is open.
					while (configPanelObject != null) {
						yield return null;
					}
					
					startCombo();
				}
			} else {
				// スキル選択できない場合はCP回復だけして終わる
				int recovery = attacker.RecoveryCP();
				// An attacker with no usable skill only regains CP. The emotion effect and the 1 s
				// wait happen only when some CP was recovered, and then the turn passes on.
				if (recovery > 0) {
					TalkData.AddEmotionEffect(attacker.Data, 9, false);
					yield return new WaitForSeconds(1.0f);
				}
				EndCombo();
			}
		}
	}
	
	// ターン表示・制限フラグ
	public bool IsShowTurn {
		// Only match and PvP battles show and limit turns.
		get {
			// 制限クエストぽい奴
			return battleData.IsMatch || battleData.IsPvp;
		}
	}
	
	bool isFreeBattle {
		get {
			return battleData.IsFreeBattle;
		}
	}
	
	// ターン開始
	void startTurn ()
	{
		// The state is set before NextTurn, so a finished battle still passes through InBattle
		// until forceFinish moves it to EndBattle.
		currentState = BattlePanel.State.InBattle;
		
		// 次ターンが可能
		if (battleData.NextTurn()) {
			// 行動するキャラクターを取得
			attackers.Clear();
			foreach (BattleMember member in battleData.Members) {
				if (member != null) {
					attackers.Add(member);
					// Speed is agility scaled by the amulet's percentage plus a roll of 1 to 50.
					// For example, agility 100 with a 20 amulet gives (int)(100*1.2)=120, and the
					// roll makes it 121 to 170.
					int speed = member.Agility;
					ItemData item = member.Amulet;
					if (item.IsExist) {
						speed = (int)(speed * (1f + (member.Amulet.EffectValue / (float)100)));
					}
					speed += Random.Range(1, 51);
					member.SetSpeed(speed);
				}
			}
			// b minus a sorts from highest to lowest speed.
			attackers.Sort(delegate(BattleMember a, BattleMember b) {
				return b.GetSpeed() - a.GetSpeed();
			});
			currentAttackerIndex = 0;
			
			changeAttacker();
		} else {
			// 全滅の有無に関わらず画面に残っている側が勝利
			float ally = battleData.AllyTotalHPPersent;
			float enemy = battleData.EnemyTotalHPPersent;
			BattleData.Result helpResult = ally >= enemy ? BattleData.Result.Win : BattleData.Result.Lose;
			forceFinish(helpResult, false);
		}
		
		// ターン数
		updateTurnLabel();
	}
	
	// HPゲージの割合が有利かどうか取得
	public bool IsLeading (BattleMember target)
	{
		float my;
		float opponent;
		// The side is taken from membership in AllyMembers. The comparison is strict, so on equal
		// percentages neither side is leading.
		if (battleData.AllyMembers.Contains(target)) {
			my = battleData.AllyTotalHPPersent;
			opponent = battleData.EnemyTotalHPPersent;
		} else {
			my = battleData.EnemyTotalHPPersent;
			opponent = battleData.AllyTotalHPPersent;
		}
		return my > opponent;
	}
	
	void updateTurnLabel ()
	{
		if (TurnLabel != null && IsShowTurn) {
			string text;
			// Remaining turns are clamped at zero. For example, limit 10 and turn 12 show 0.
			int num = limitTurn - turn;
			text = (num >= 0 ? num : 0).ToString();
			TurnLabel.text = text;
		}
	}
	// ターン終了処理
	void endTurn ()
	{
		// Saves first. Update then waits for the save to finish before it calls startTurn.
		WorldData.SaveBattle();
		
		currentState = State.EndTurn;
		battleData.EscapeAnimation();
	}
	
	// コマンド
	
	// コマンド開始
	void startCombo ()
	{
		// Called by name through Invoke after 0.4 s, so it returns quietly if the attacker died in
		// the meantime.
		BattleMember attacker = currentAttacker;
		if (attacker == null)
			return;
		
		resume(isAnimationHighSpeed);
		
		attacker.StartCombo();
	}
	
	// コマンド終了
	public void EndCombo ()
	{
		// Resets the time scale to normal, then checks for a finished battle before advancing.
		resume(false);
		if (IsWin || IsLose) {
			// バトル終了
			battleEnd();
		} else {
			// 次のキャラ
			do {
				// Advances at least once and skips dead or null entries. For example, with [A, B
				// dead, C] and index 0, the index goes to 1 and then 2, which is C. Reaching Count
				// makes changeAttacker return false.
				currentAttackerIndex++;
			} while (currentAttacker == null && currentAttackerIndex < attackers.Count);
			// 次のキャラに順番を譲る →しかしそのキャラが倒れていたりReturnしていたら してないキャラが現れるまでシークして 居なかった場合は ターン終了
			if (!changeAttacker()) {
				// ターン終了
				endTurn();
			}
		}
	}
	
	public BattleStatusDrawer AddStatusCell (BattleMember member, BattleData.Location location)
	{
		if (StatusCellTemplate != null && StatusCellTemplate != null) {
			// The new cell is parented under StatusCellsParent. It returns null if there is no
			// template or no BattleStatusDrawer on the cell.
			GameObject cell = Instantiate(StatusCellTemplate) as GameObject;
			if (cell != null) {
				cell.transform.parent = StatusCellsParent.transform;
				cell.transform.localScale = Vector3.one;
				cell.SetActive(true);
				
				// Lower location values draw on top. Location 0 adds 120 to every widget's depth,
				// and location 3 adds 90.
				int depthOffset = (12 - (int)location) * 10;
				foreach (UIWidget widget in cell.GetComponentsInChildren<UIWidget>()) {
					widget.depth += depthOffset;
				}
				
				BattleStatusDrawer drawer = cell.GetComponent<BattleStatusDrawer>();
				if (drawer != null) {
					drawer.Initialize(this, member, true);
					return drawer;
				}
			}
		}
		return null;
	}
	
	// アタック状態
	public bool IsShowAttackMenu { get { return isShowAttackMenu; } }
	void showAttackMenu ()
	{
		BattleMember attacker = currentAttacker;
		if (attacker == null)
			return;
		
		if (AttackMenuPanel != null) {
			isShowAttackMenu = true;
			foreach (BattleComboSkillButton sb in ComboSkillButtons) {
				if (sb != null) {
					sb.Reset();
				}
			}
			// Up to five bonus labels are filled, and indexes past ComboBonusLabels are skipped.
			for (int i = 0; i < 5; i++) {
				UILabel l = i >= ComboBonusLabels.Length ? null : ComboBonusLabels[i];
				if (l != null) {
					l.text = string.Format("+{0}%", attacker.GetComboBonus(i));
				}
			}
			
			TweenAlpha tween = AttackMenuPanel.GetComponent<TweenAlpha>();
			if (tween != null) {
				tween.PlayForward();
			}
			battleCamera.SetCommandState();
		}
		// The position tweens and the right-side cut-in slide the menu in. hideAttackMenu plays
		// them in reverse with a left cut-in.
		foreach (TweenPosition tween in TweenPositions) {
			if (tween != null) {
				tween.PlayForward();
			}
		}
		CutInSprite cutin = ComboWindow.GetComponent<CutInSprite>();
		if (cutin != null) {
			cutin.StartAnimation(CutInSprite.Type.Right, 0.3f);
		}
	}
	void hideAttackMenu ()
	{
		if (AttackMenuPanel != null) {
			isShowAttackMenu = false;
			
			TweenAlpha tween = AttackMenuPanel.GetComponent<TweenAlpha>();
			if (tween != null) {
				tween.PlayReverse();
			}
		}
		foreach (TweenPosition tween in TweenPositions) {
			if (tween != null) {
				tween.PlayReverse();
			}
		}
		CutInSprite cutin = ComboWindow.GetComponent<CutInSprite>();
		if (cutin != null) {
			cutin.StartAnimation(CutInSprite.Type.Left, 0.3f);
		}
	}
	void disableSkillButton ()
	{
		foreach (BattleCommandSkillButton b in CommandSkillButtons) {
			if (b != null)
			    b.IsEnabled = false;
		}
		foreach (BattleComboSkillButton b in ComboSkillButtons) {
			if (b != null)
				b.IsEnabled = false;
		}
		// Also disables the special skill button, so no input is possible until refleshSkillButton
		// runs.
		SpecialSkillButton.isEnabled = false;
	}
	
	// 先行入力と同じメッセージの参照になる
	public bool AddComboSkillMenu (SkillData skill)
	{
		BattleMember attacker = currentAttacker;
		// AddCombo may refuse the skill, and then nothing changes and false is returned.
		if (attacker != null && attacker.AddCombo(skill)) {
			
			// 選択完了したら次のターンに回す
			int index = attacker.ComboCount - 1;
			BattleComboSkillButton button = ComboSkillButtons[index];
			if (button != null)
				button.SetSkill(skill, index);
			
			// Selection ends when the combo is full, a guard is chosen, or no command skill is
			// usable any more. The menu then closes and the combo starts 0.4 s later.
			if (attacker.IsComboMax || skill.IsGuard) {
				disableSkillButton();
				hideAttackMenu();
				Invoke("startCombo", 0.4f);
			} else {
				int available = refleshSkillButton();
				if (available == 0) {
					disableSkillButton();
					hideAttackMenu();
					Invoke("startCombo", 0.4f);
				}
			}
			// ゲージを動かす(前に移動する)
			updateGauge(true);
			
			return true;
		}
		return false;
	}
	
	public void RemoveComboSkillMenu (int index)
	{
		BattleMember attacker = currentAttacker;
		if (attacker != null) {
			// list から index 以上のものを連結
			attacker.RemoveCombo(index);
			
			SkillData pop = SkillData.None;
			// Shifts the filled buttons at and above index down by one. For example, [S0,S1,S2]
			// with index 1: button 2 is reset and remembers S2, then button 1 takes S2, giving
			// [S0,S2].
			for (int i = ComboSkillButtons.Length - 1; i >= 0; i--) {
				BattleComboSkillButton button = ComboSkillButtons[i];
				if (button != null && i >= index) {
					SkillData skill = button.Skill;
					if (skill.IsExist) {
						if (!pop.IsExist) {
							button.Reset();
						} else {
							button.SetSkill(pop, button.Index);
						}
						pop = skill;
					}
				}
			}
			
			// ゲージを動かす(後に移動する)
			updateGauge(true);
			
			refleshSkillButton();
		}
	}
	
	public void SpecialSkillButtonClick ()
	{
		BattleMember attacker = currentAttacker;
		if (attacker != null) { 
			if (attacker.IsAvailableSpSkill) {
				// The SP skill goes through the same combo path as a command skill.
				SkillData spSkill = attacker.Data.SpSkill;
				if (spSkill.IsExist) {
					AddComboSkillMenu(spSkill);
					playSE("se_spskiil");
				}
			}
		}
	}
	
	int refleshSkillButton ()
	{
		int availableNum = 0;
		
		BattleMember attacker = currentAttacker;
		if (attacker != null) {
			// Button i shows skill slot i+1 and is hidden when that slot is empty. The count of
			// enabled buttons lets AddComboSkillMenu end selection when it is 0.
			for (int i = 0; i < CommandSkillButtons.Length; i++) {
				BattleCommandSkillButton b = CommandSkillButtons[i];
				if (b != null) {
					SkillSlot slot = (SkillSlot)(i + 1);
					SkillData skill = attacker.GetSkill(slot);
					
					bool isExist = skill.IsExist && skill.Type != SkillType.None;
					b.gameObject.SetActive(isExist);
					if (isExist) {
						b.Initialize(this, skill);
						if (attacker.IsAvailableSkill(b.Skill)) {
							b.IsEnabled = true;
							++availableNum;
						} else {
							b.IsEnabled = false;
						}
					}
				}
			}
			if (SPSkillDrawer != null)
				SPSkillDrawer.Initialize(attacker.Data.SpSkill, IsEvent);
			
			bool isAvailable = attacker.IsAvailableSpSkill;
			if (SpecialSkillButton != null) {
				SpecialSkillButton.isEnabled = isAvailable;
			}
			// The SP tutorial is requested only for the player character while the SP skill is
			// usable.
			if (attacker.Data.IsPlayer) {
				if (isAvailable) {
					WorldData.TutorialInfo.Panel(playerData, TutorialData.ID.AttackSP, null, true);
				}
			}

			foreach (BattleComboSkillButton b in ComboSkillButtons) {
				b.IsEnabled = true;
			}
		}
		return availableNum;
	}
	
	void updateGauge (bool isAnimation) {
		// Does nothing without a current attacker. Otherwise it shows CP and SP on their gauges
		// and CP as text.
		BattleMember attacker = currentAttacker;
		if (attacker != null) {
			ComboGauge.SetValue(attacker.NowCP, attacker.MaxCP, isAnimation);
			SpecialSkillGauge.SetValue(attacker.NowSP, attacker.MaxSP, isAnimation);
			CpLabel.text = attacker.NowCP.ToString();
		}
	}
	
	// ロックオン
	public BattleMember LockOnTarget { get { return lockOnTarget == null || !lockOnTarget.IsAlive ? null : lockOnTarget; } }
	public BattleData.Location LockOnTargetLocation { get { return lockOnTarget == null || !lockOnTarget.IsAlive ? BattleData.Location.Limit : lockOnTarget.GetLocation; } }
	public Vector3 LockOnTargetPosition { get { return lockOnTarget == null || !lockOnTarget.IsAlive ? Vector3.zero : lockOnTarget.GetPosition(); } }
	public bool IsLockOnTarget { get { return lockOnTarget != null; } }
	public void SetLockOnTarget (BattleMember target)
	{
		if (LockOnSight != null) {
			// A new target locks on only while the menu is open and the target has a center
			// transform. Passing null or the current target clears the lock, so tapping the locked
			// target again releases it.
			if (target != null && (LockOnTarget == null || LockOnTarget != target)) {
				if (isShowAttackMenu && target.ViewObject.CenterTarget != null) {
					lockOnTarget = target;
					foreach (BattleStatusDrawer sd in statusDrawers) {
						if (sd != null) {
							if (target == sd.Target) {
								sd.SetEnabledNamePlateForeGround(true);
							} else {
								sd.SetEnabledNamePlateForeGround(false);
							}
						}
					}

					// アニメーション
					TweenAlpha ta = LockOnSight.GetComponent<TweenAlpha>();
					if (ta != null) {
						ta.PlayForward();
					}
					playSE("se_liquiddo");
				}
			} else {
				lockOnTarget = null;
				foreach (BattleStatusDrawer sd in statusDrawers) {
					if (sd != null) {
						sd.SetEnabledNamePlateForeGround(false);
					}
				}

				// アニメーション
				TweenAlpha ta = LockOnSight.GetComponent<TweenAlpha>();
				if (ta != null) {
					ta.PlayReverse();
				}
				if (isShowAttackMenu) {
					playSE("se_dodge");
				}
			}
		}
	}
	public void ResetLockOnTarget ()
	{
		SetLockOnTarget(null);
	}
	void updateLockOnTarget ()
	{
		// Each InBattle frame, the sight follows the target's center, projected into root UI
		// coordinates. A dead target releases the lock.
		if (lockOnTarget != null) {
			if (lockOnTarget.IsAlive) {
				Transform centerTransform = lockOnTarget.ViewObject.CenterTarget;
				if (centerTransform != null) {
					LockOnSight.transform.localPosition = Root.WorldToRootPosition(centerTransform.position, Root.MainCamera);
				}
			} else {
				ResetLockOnTarget();
			}
		}
	}
	
	
	void pause ()
	{
		GameSystem.Instance.TimeScale = 0f;
	}
	void resume (bool isHighSpeed = false)
	{
		// The field is cleared and configClosed is detached before the panel closes.
		if (configPanelObject != null) {
			ConfigPanel panelObject = configPanelObject;
			configPanelObject = null;
			if (panelObject != null) {
				panelObject.SetCloseDelegate(null);
				panelObject.Close();
			}
		}
		GameSystem.Instance.TimeScale = isHighSpeed ? 2.0f : 1.0f;
	}
	
	
	/// <summary>
	///　バトル画面、ボタン
	/// </summary>
	public void ConfigOpenButtonClick ()
	{
		// Ignored in the first frames after Initialize. Otherwise it stops time with a scale of 0
		// until the panel closes.
		if (frameCount < waitFrame)
			return;
		
		// 止める
		pause();
		configPanelObject = Root.AddBattleConfigPanel(new CloseDelegate(configClosed));
		
		playSE("se_ok");
	}
	
	void configClosed ()
	{
		// 戻す
		configPanelObject = null;
		
		resume(isAnimationHighSpeed);
	}
	
	bool isAutoBattle {
		get {
			// Either auto battle or auto explore counts as automatic play.
			return GameSystem.Instance.IsAutoBattle || GameSystem.Instance.IsAutoExplore;
		}
	}
	
	/// <summary>
	/// オート戦闘推奨ボタン
	/// </summary>
	public void StartAutoBattleButtonClick ()
	{
		if (AutoBattlePanel != null && battleData.IsPlayerBattle) {
			// Works only during InBattle. If the player's menu is open, the chosen combo entries
			// are removed from last to first and the attacker combos automatically at once.
			if (currentState == State.InBattle) {
				GameSystem.Instance.SetEnableAutoBattle();
				GameSystem.Instance.SetSleepEnabled(false);
				
				if (isShowAttackMenu) {
					hideAttackMenu();
					for (int i = currentAttacker.ComboCount - 1; i >= 0; i--) {
						currentAttacker.RemoveCombo(i);
					}
					currentAttacker.PrepareCombo(true);
					startCombo();
				}
				
				playSE("se_ok");
			}
		}
	}
	
	/// <summary>
	/// 自動戦闘推奨中ボタン
	/// </summary>
	public void EndAutoBattleButtonClick ()
	{
		if (AutoBattlePanel != null && battleData.IsPlayerBattle) {
			// Clears both automatic modes. updateAttacker reads isAutoBattle per attacker, so the
			// change applies from the next attacker.
			GameSystem.Instance.SetDisableAutoBattle();
			GameSystem.Instance.SetDisableAutoExplore();
			GameSystem.Instance.SetSleepEnabled(true);
			
			playSE("se_ok");
		}
	}
	public enum DamageType
	{
		None,
		Break,
		Counter,
	}
	/// <summary>
	/// ダメージセルの取得
	/// </summary>
	/// <param name="value">Value.</param>
	/// <param name="isCritical">If set to <c>true</c> is critical.</param>
	public void AddDamageCell (BattleMember bm, int value, bool isCritical = false, DamageType damageType = DamageType.None)
	{
		// Only viewed members get cells. Each cell still starting on the same target raises the
		// new one by 70. For example, two such cells give a CorrectY of 140.
		if (bm != null && bm.Data.IsView) {
			damageCells.RemoveAll(f => f == null);
			
			Transform target = bm.ViewObject.CenterTarget;
			int add = 0;
			foreach (GameObject item in damageCells) {
				DamageCell dc = item.GetComponent<DamageCell>();
				if (dc != null && dc.Target == target && dc.IsBeginning) {
					add++;
				}
			}

			AtlasImage markImage = AtlasImage.None;
			switch (damageType)
			{
			case DamageType.Break:
				markImage = AtlasImage.break_mark;
				break;
			case DamageType.Counter:
				markImage = AtlasImage.counter_mark;
				break;
			}

			GameObject item2 = Root.AddDamageCell(target, value, DamageCellsParent, isCritical ? AtlasImage.cell_numberCritical : AtlasImage.cell_numberNormal, AtlasImage.miss_mark, 0f, markImage);
			if (item2 != null) {
				item2.GetComponent<DamageCell>().CorrectY = add * 70;
				damageCells.Add(item2);
			}
		}
	}
	
	#region FadePanel
	
	public FadePanel FadePanel;
	public bool IsFadePanel { get { return FadePanel != null && FadePanel.gameObject.activeSelf; } }
	/// <summary>
	/// The fade color is white, and the panel stays hidden until a fade starts.
	/// </summary>
	void initializeFadePanel ()
	{
		if (FadePanel != null) {
			FadePanel.Initialize(Color.white);
			FadePanel.gameObject.SetActive(false);
		}
	}
	/// <summary>
	/// StartFadeOut drives the panel's FadeIn and StartFadeIn its FadeOut. The panel stays active
	/// after either until EndFade hides it.
	/// </summary>
	public void StartFadeOut (FadeFinishDelegate fadeFinishDelegate = null, float duration = 1f)
	{
		if (FadePanel != null) {
			FadePanel.gameObject.SetActive(true);
			FadePanel.FadeIn(fadeFinishDelegate, duration);
		}
	}
	public void StartFadeIn (FadeFinishDelegate fadeFinishDelegate = null, float duration = 1f)
	{
		if (FadePanel != null) {
			FadePanel.gameObject.SetActive(true);
			FadePanel.FadeOut(fadeFinishDelegate, duration);
		}
	}
	public void EndFade ()
	{
		if (FadePanel != null) {
			FadePanel.gameObject.SetActive(false);
		}
	}
	
	#endregion

	#region SkillCamera

	SkillCamera skillCamera;

	/// <summary>
	/// Replaces any existing skill camera, turns off rendering of the battle camera and makes the
	/// skill camera the main camera. battleCamera must already exist.
	/// </summary>
	public void CreateSkillCamera(SkillCamera.Types type, Transform target)
	{
		if (target != null)
		{
			RemoveSkillCamera();
			GameObject gameObject = ResourceLoad.Camera("SkillCamera");
			if (gameObject != null)
			{
				skillCamera = gameObject.GetComponent<SkillCamera>();
				skillCamera.Initialize(type, target);
				battleCamera.Camera.enabled = false;
				Root.MainCamera = skillCamera.Camera;
			}
		}
	}
	/// <summary>
	/// Restores the battle camera as the main camera only if a skill camera was active.
	/// </summary>
	public void RemoveSkillCamera()
	{
		if (skillCamera != null)
		{
			Destroy(skillCamera.gameObject);
			skillCamera = null;
			battleCamera.Camera.enabled = true;
			Root.MainCamera = battleCamera.Camera;
		}
	}

	#endregion
}
