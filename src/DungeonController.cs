/*
 * Runs the dungeon exploration scene as a state machine. Start enters Init, Update calls stateProc
 * every frame, and ChangeState runs endState on the old state, switches currentState, then runs
 * startState on the new one. Init either resumes the player's stored party through StartDungeon or
 * opens party building; StartDungeon seats members into a four-slot array and spawns their views.
 * Walking scrolls the field one background tile per step, and endWalk then advances the step
 * counter and dispatches enemy, reward, trap or boss events. Battles, slide-in effects and alert
 * panels report back through callbacks or button method names that call ChangeState again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds on AbstractController, which supplies the field, camera, character spawning,
/// CurrentBattleData, BGM and area-change helpers used throughout this class.
/// </summary>
public class DungeonController : AbstractController
{
    /// <summary>
    /// Wait is entered while a slide-in effect, fade or alert panel owns the flow; stateProc does
    /// nothing for it, so only a callback moves the machine out of Wait.
    /// </summary>
    public enum States
    {
        Init,
        MakeParty,
        Wait,
        Idle,
        Walking,
        Battle,
        BattleEnd,
        Dead,
        Trap,
        Heal,
        Treasure,
        StageClear,
    }

    /// <summary>
    /// Starts as Init; Start then calls ChangeState(Init), which runs the empty Init branch of
    /// endState before startState checks the login bonus.
    /// </summary>
    DungeonController.States currentState = DungeonController.States.Init;
    public DungeonController.States CurrentState
    {
        get { return currentState; }
    }

    public bool IsIdle
    {
        get { return currentState == DungeonController.States.Idle; }
    }

    DungeonRoot root = null;

    /// <summary>
    /// The 'as' cast yields null when the shared controller instance is some other
    /// AbstractController subclass.
    /// </summary>
    static new public DungeonController Instance
    {
        get { return AbstractController.GetInstance as DungeonController; }
    }

    /// <summary>
    /// Dereferences root, so it is only usable after Initialize has created the DungeonRoot.
    /// </summary>
    DungeonMainPanel mainPanel
    {
        get { return root.MainPanel; }
    }

    /// <summary>
    /// Fixed seating filled by createPartyMembers: slot 0 holds the player, slots 1 and 2 hold
    /// other humans, and slot 3 holds the non-human member that Imu reads.
    /// </summary>
    PartyManager.PartyData.PartyMember[] partyMembers = new PartyManager.PartyData.PartyMember[4];
    PartyManager.PartyData partyData = null;
    public PartyManager.PartyData PartyData
    {
        get { return partyData; }
    }

    public PartyManager.PartyData.PartyMember[] PartyMembers
    {
        get { return partyMembers; }
    }

    /// <summary>
    /// Returns null for an empty slot or for an offset at or past the array length, so callers can
    /// loop 0..3 and skip nulls.
    /// </summary>
    public PartyManager.PartyData.PartyMember GetMember(int offset)
    {
        return
            ((this.partyMembers != null) && (this.partyMembers.Length > offset)) ? this.partyMembers[offset] : null;
    }

    void setMember(PartyManager.PartyData.PartyMember pm, int offset)
    {
        if ((this.partyMembers != null) && (this.partyMembers.Length > offset))
        {
            this.partyMembers[offset] = pm;
        }
    }

    public const int MemberOffset1 = 0;
    public const int MemberOffset2 = 1;
    public const int MemberOffset3 = 2;
    public const int MemberOffset4 = 3;

    public PartyManager.PartyData.PartyMember Leader
    {
        get { return this.GetMember(DungeonController.MemberOffset1); }
    }

    /// <summary>
    /// Null when slot 0 is empty or holds a member that is not the player, so code that reads
    /// Player's HP depends on the player occupying slot 0.
    /// </summary>
    public PartyManager.PartyData.PartyMember Player
    {
        get
        {
            PartyManager.PartyData.PartyMember leader = this.Leader;
            return ((leader != null) && leader.IsPlayer) ? leader : null;
        }
    }

    public PartyManager.PartyData.PartyMember Imu
    {
        get { return this.GetMember(DungeonController.MemberOffset4); }
    }

    /// <summary>
    /// Linear scan of the four slots by AnimalId; the first matching member wins, and null is
    /// returned when none match.
    /// </summary>
    PartyManager.PartyData.PartyMember findMember(uint animalId)
    {
        if (this.partyMembers != null)
        {
            foreach (PartyManager.PartyData.PartyMember pm in this.partyMembers)
            {
                if ((pm != null) && (pm.AnimalId == animalId)) return pm;
            }
        }
        return null;
    }

    public MasterDungeonLottery NextStageLotteryResult
    {
        get { return this.partyData.NextStageLotteryResult; }
    }

    /// <summary>
    /// Slots 0 to 2 map to the center, left and right ally positions; slot 3 and any other offset
    /// map to Location.Limit. createPartyMembers uses the result as a marker name and CreateBattle
    /// uses it to place allies.
    /// </summary>
    BattleData.Location offsetToAllyLocation(int offset)
    {
        switch (offset)
        {
        case DungeonController.MemberOffset1:
            return BattleData.Location.AllyCenter;
        case DungeonController.MemberOffset2:
            return BattleData.Location.AllyLeft;
        case DungeonController.MemberOffset3:
            return BattleData.Location.AllyRight;
        default:
            return BattleData.Location.Limit;
        }
    }

    /// <summary>
    /// Null until StartDungeon has stored a party, so the stage, step and event members below need
    /// a running dungeon.
    /// </summary>
    DungeonData dungeonData
    {
        get { return (this.partyData != null) ? this.partyData.Data : null; }
    }

    public DungeonData DungeonData
    {
        get { return this.dungeonData; }
    }

    bool isAlivePlayer
    {
        get { return this.Player.IsEmptyHP == false; }
    }

    GameObject effectObject = null;
    List<Transform> backGrounds = new List<Transform>();

    /// <summary>
    /// Set by initializeField to the field child named "Markers"; markers are found by name, either
    /// a BattleData.Location name or "Imu".
    /// </summary>
    Transform markerParent = null;
    Transform getMarker(string name)
    {
        return ((this.markerParent != null) ? this.markerParent.Find(name) : null);
    }

    /// <summary>
    /// Distance left to scroll for the current step, set to one tile depth by startWalk.
    /// Time.deltaTime already includes the time scale, so with a tile 8 units deep a step takes 2
    /// seconds at 4 units per second, or 1 second when TimeScale is 2.
    /// </summary>
    float walkLength = 0.0f;
    const float walkSpeed = 4.0f;
    public bool IsWalking
    {
        get { return walkLength > 0.0f; }
    }

    /// <summary>
    /// Runs once a character's view has been spawned: it places the view at the stored point,
    /// applies the wounded look from the member's HP fraction, plays the death pose for a player at
    /// zero HP, then picks the battle or dungeon stance from data.IsBattle.
    /// </summary>
    protected override void addCharacterFinished(AnimalData data)
    {
        base.addCharacterFinished(data);

        if (data.ViewObject != null)
        {
            data.ViewObject.transform.position = data.NowPoint.Point;

            PartyManager.PartyData.PartyMember partyMember = this.findMember(data.AnimalId);
            if (partyMember != null) data.ViewObject.SetWoundedAnimation(partyMember.NowHPPersentF);

            if (data.IsPlayer && Player.IsEmptyHP)
            {
                data.ViewObject.DieAnimation(false, false);
            }

            if (data.IsBattle)
            {
                data.ViewObject.ChangeBattleState();
            }
            else
            {
                data.ViewObject.ChangeDungeonState();
            }
        }
    }

    /// <summary>
    /// Loaded on first use from the language-specific resource; while the load yields null, each
    /// access tries again.
    /// </summary>
    Dictionary<string, object> _dungeonMessage = null;
    Dictionary<string, object> dungeonMessage
    {
        get
        {
            if (this._dungeonMessage == null)
            {
                this._dungeonMessage = ResourceLoad.Json("DungeonMessage" + LanguageSettings.ResourceFooter);
            }
            return _dungeonMessage;
        }
    }

    /// <summary>
    /// Three-level lookup: the top key (StageClear, StageClearKeep or DungeonClear), then a
    /// category (man or woman for adult humans, boy or girl for others, "imu" for IsImu members),
    /// then a RetireRate bucket. Any missing level, a null member or a member of no category gives
    /// null.
    /// </summary>
    Dictionary<string, object> getClearMessage(PartyManager.PartyData.PartyMember pm, string key)
    {
        if ((pm != null) && (this.dungeonMessage != null) && this.dungeonMessage.ContainsKey(key))
        {
            Dictionary<string, object> message = this.dungeonMessage[key] as Dictionary<string, object>;
            if (message != null)
            {
                if (pm.IsHuman)
                {
                    if (pm.IsAdult)
                    {
                        key = (pm.IsMale) ? "man" : "woman";
                    }
                    else
                    {
                        key = (pm.IsMale) ? "boy" : "girl";
                    }
                }
                else if (pm.IsImu)
                {
                    key = "imu";
                }
                else
                {
                    key = null;
                }

                if ((key != null) && message.ContainsKey(key))
                {
                    message = message[key] as Dictionary<string, object>;

                    // Buckets: 0 gives "0", 1-24 gives "1", 25-49 gives "25", 50-74 gives "50", 75
                    // and above gives "75". For example, an adult woman at RetireRate 30 resolves
                    // to message["woman"]["25"]; a negative rate also lands in "1".
                    int retireRate = pm.RetireRate;
                    if (retireRate == 0)
                    {
                        key = "0";
                    }
                    else if (retireRate < 25)
                    {
                        key = "1";
                    }
                    else if (retireRate < 50)
                    {
                        key = "25";
                    }
                    else if (retireRate < 75)
                    {
                        key = "50";
                    }
                    else
                    {
                        key = "75";
                    }

                    if (message.ContainsKey(key))
                    {
                        return message[key] as Dictionary<string, object>;
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// keep selects the StageClearKeep set instead of StageClear; both go through the same category
    /// and bucket lookup.
    /// </summary>
    public Dictionary<string, object> GetStageClearMessage(PartyManager.PartyData.PartyMember pm, bool keep)
    {
        return this.getClearMessage(pm, (keep) ? "StageClearKeep" : "StageClear");
    }

    public Dictionary<string, object> GetDungeonClearMessage(PartyManager.PartyData.PartyMember pm)
    {
        return this.getClearMessage(pm, "DungeonClear");
    }

    /// <summary>
    /// Creates the UI root with its DungeonRoot, links the area camera, aims the camera at the
    /// slot-0 marker, then may warp the dungeon leader in. When AddComponent yields null, the
    /// method stops before any of that.
    /// </summary>
    public override void Initialize()
    {
        base.Initialize();

        GameObject uiRoot = createUIRoot();
        root = uiRoot.AddComponent<DungeonRoot>();

        if (root == null) return;

        root.MainCamera = this.areaCamera.GetComponent<Camera>();

        // Uses the Location value whose integer equals slot 0 as the marker name. getMarker
        // returns null until initializeField has set markerParent, and in that case the camera
        // target is left unchanged.
        Transform marker = getMarker(((BattleData.Location)DungeonController.MemberOffset1).ToString());
        if (marker != null)
        {
            this.areaCamera.SetTarget(marker.gameObject);
        }

        // The leader is the player when the player leads the dungeon, otherwise the player's
        // DungeonLeader. The leader is only warped in when alive, not shown dead, not in an event,
        // not in critical condition and not with a baby.
        HumanData pd = WorldData.PlayerData;
        HumanData leader = (pd.IsDungeonLeader) ? pd : pd.DungeonLeader;
        if ((leader != null) &&
            leader.IsLiving &&
            (leader.IsDeadViewPC == false) &&
            (leader.IsEvent == false) &&
            (leader.IsCriticalCondition == false) &&
            (leader.IsHaveBaby == false))
        {
            // 依頼と合流
            AreaName an = leader.TogetherDungeon;
            // An unknown TogetherDungeon area, or one that differs from the current area, skips
            // the warp.
            if (an.IsUnknown() == false)
            {
                if (an.IsEqual(base.CurrentArea))
                {
                    leader.WarpTogetherDungeon();
                }
            }
        }
    }

    void Start()
    {
        ChangeState(DungeonController.States.Init);
    }

    /// <summary>
    /// Each frame delegates to stateProc; transitions happen there or in callbacks, never in Update
    /// itself.
    /// </summary>
    void Update()
    {
        stateProc();
    }

    /// <summary>
    /// Places the field at the player's stored point, then sorts its direct children: the one named
    /// exactly "Markers" becomes markerParent, and every name containing "stage" is appended as a
    /// background tile in child order. startWalk relies on that order because it treats
    /// backGrounds[0] as the rearmost tile.
    /// </summary>
    protected override void initializeField()
    {
        base.initializeField();

        if (this.field != null)
        {
            this.field.transform.position = this.playerData.NowPoint.Point;

            for (int i = 0; i < this.field.transform.childCount; i++)
            {
                var t = this.field.transform.GetChild(i);
                if (t != null)
                {
                    if (t.name.Equals("Markers"))
                    {
                        this.markerParent = t as Transform;
                    }
                    else if (t.name.Contains("stage"))
                    {
                        this.backGrounds.Add(t as Transform);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reached one second after MakeParty starts, through Invoke by name, so renaming it breaks the
    /// call. Event dungeons show the limited-event portal first; other dungeons open the party
    /// panel directly.
    /// </summary>
    void startPartyMake()
    {
        if (AreaData.IsEventDungeon(this.CurrentArea))
        {
            var record = Master.GetLimitedEventRecord();
            root.AddLimitedEventPortalPanel(record, limitedEventPortalPanelClosed);
        }
        else
        {
            root.AddDungeonPartyPanel();
        }
    }

    /// <summary>
    /// The portal's quit choice leaves for the entrance area; otherwise the event party panel
    /// follows.
    /// </summary>
    void limitedEventPortalPanelClosed(bool isQuit)
    {
        if (!isQuit)
        {
            //構成画面へ
            this.root.AddLimitedEventDungeonPartyPanel();
        }
        else
        {
            //冒険しない時は入り口に戻る
            this.ReturnEntranceArea();
        }
    }

    /// <summary>
    /// Ignored once a party is set. For each active member it ends that animal's membership in any
    /// stored party from another area, seats and spawns the members, builds the main panel and
    /// stage widget, then resumes. Pending battle data goes to Battle, a player at zero HP goes to
    /// Dead with the rewind prompt, a full step count goes to the boss sequence or StageClear, and
    /// anything else goes to Idle.
    /// </summary>
    public void StartDungeon(PartyManager.PartyData pd)
    {
        if (this.partyData == null)
        {
            this.partyData = pd;

            for (int i = 0; i < pd.Members.Count; i++)
            {
                PartyManager.PartyData.PartyMember pm = pd.Members[i];
                if ((pm != null) && pm.IsActive)
                {
                    uint animalId = pm.AnimalId;
                    List<PartyManager.PartyData> pds = WorldData.DungeonPartys.FindAll(animalId);
                    if (pds != null)
                    {
                        foreach (PartyManager.PartyData p in pds)
                        {
                            // Only parties in other areas are ended, so a party already in this
                            // dungeon keeps the animal.
                            if (base.CurrentArea != p.Data.AreaName)
                            {
                                p.DeadEnd(animalId);
                            }
                        }
                    }
                }
            }

            // Seating must come before AddMainPanel and initStageWidget, because the later states
            // read the slots and the panel together.
            this.createPartyMembers();

            root.AddMainPanel();
            this.initStageWidget();

            //レジューム
            if (CurrentBattleData != null)
            {
                //戦闘
                ChangeState(DungeonController.States.Battle);
            }
            else if (Player.IsEmptyHP)
            {
                //敗北
                ChangeState(DungeonController.States.Dead);
                // The Dead state is entered first so the panel is closed and auto explore stopped
                // before the rewind alert is shown.
                if (this.Imu != null) this.Imu.ViewObject.SadAnimation();
                rewindConfirm();
            }
            else if (this.dungeonData.IsStepMax)
            {
                //待ち
                if (this.dungeonData.NextEvent == DungeonData.Event.Boss)
                {
                    // Idle runs its setup (trap reset, panel open) first; startBossAppearEffect
                    // then moves the machine on to Wait.
                    ChangeState(DungeonController.States.Idle);
                    this.startBossAppearEffect();
                }
                else
                {
                    ChangeState(DungeonController.States.StageClear);
                }
            }
            else
            {
                //入り口
                ChangeState(DungeonController.States.Idle);
            }
        }
    }

    void idleProc()
    {
    }

    /// <summary>
    /// Each frame moves the field and party forward by walkSpeed times deltaTime, clamped to
    /// walkLength so a step never overshoots. In skip mode, or once walkLength reaches 0, endWalk
    /// runs instead, so skip mode handles one step per frame.
    /// </summary>
    void walkingProc()
    {
        // ポーズ画面を出すと歩数が減るのでここで戻す時はなかったことに
        if (WorldData.IsPauseShop) return;

        if (this.isAnimationSkip == false && this.IsWalking)
        {
            Vector3 move = new Vector3(0f, 0f, DungeonController.walkSpeed * Time.deltaTime);

            // Example: with 0.05 left and a frame move of 0.08, the move is cut to 0.05,
            // walkLength becomes 0, and the next frame calls endWalk.
            if (this.walkLength - move.z < 0.0f)
            {
                move.z = this.walkLength;
            }

            this.walkLength -= move.z;

            // The background tiles are children of the field, so subtracting move from them
            // cancels the field's shift; they stay put in world space while the markers, camera
            // target and party move ahead.
            this.field.transform.position += move;

            foreach (Transform t in this.backGrounds)
            {
                t.position -= move;
            }

            for (int i = 0; i < 4; i++)
            {
                PartyManager.PartyData.PartyMember pm = GetMember(i);
                if (pm != null)
                {
                    Animal a = pm.ViewObject;
                    if (a != null)
                    {
                        a.transform.position += move;
                    }
                }
            }
        }
        else
        {
            endWalk();
        }
    }

    /// <summary>
    /// Only sets a flag, and only while Walking. endWalk checks it after the current step is
    /// counted. endState clears it on every transition, so a cancel made before a Trap, Heal or
    /// Treasure interruption is dropped.
    /// </summary>
    public void CancelWalk()
    {
        if (this.currentState == DungeonController.States.Walking)
        {
            this.isCancelWalk = true;
        }
    }

    void battleProc()
    {
        // 戦闘終了報告のあるBattlePanelを消し忘れて戦闘が終了できない場合があるので終わっていたら処理する
        if (this.isExistBattlePanel == false)
        {
            ChangeState(States.BattleEnd);
        }
    }

    /// <summary>
    /// endState sees the old state and the target; startState sees the new state and the one before
    /// it. startState may call ChangeState again (BattleEnd reaches endBattle that way), and that
    /// inner switch finishes before this call returns.
    /// </summary>
    public void ChangeState(DungeonController.States state)
    {
        endState(state);

        DungeonController.States prevState = this.currentState;
        this.currentState = state;

        startState(prevState);
    }

    void startState(States prevState)
    {
        GameSystem gs = GameSystem.Instance;
        // Device sleep is blocked only while Walking; entering any other state allows it again.
        gs.SetSleepEnabled(this.currentState != DungeonController.States.Walking);

        switch (this.currentState)
        {
        case DungeonController.States.Init:
            this.checkLoginBonus();
            break;
        case DungeonController.States.MakeParty:
            {
                this.Invoke("startPartyMake", 1.0f); // 曲が始まるまでの間を少し置いてみせる
            }
            break;
        // Idle resets trap tracking, opens the panel and enables the tap icons, then offers at
        // most one tutorial. The order is the guide check, the BegExplore panel, then an HP
        // warning for the first human in slots 0-3 whose HP is low.
        case DungeonController.States.Idle:
            this.initializeTrap();
            this.openMainPanel();
            this.mainPanel.TapIconEnabled(true);

            bool isWait = WorldData.IsGuideView;

            if (isWait == false)
            {
                isWait = WorldData.TutorialInfo.Panel(WorldData.PlayerData, TutorialData.ID.BegExplore);
            }

            if (isWait == false)
            {
                for (int i = 0; i < 4; i++)
                {
                    PartyManager.PartyData.PartyMember pm = this.GetMember(i);
                    if ((pm != null) && pm.IsHuman)
                    {
                        int hp = pm.NowHP;
                        // Low means alive and at or under a third of max. For MaxHP 90, NowHP 30
                        // qualifies (90 <= 90) and NowHP 31 does not (93 > 90). The player gets
                        // RecoverHP; others get RecoverTeam only in the player's own party.
                        if ((hp > 0) && ((hp * 3) <= pm.MaxHP))
                        {
                            if (pm.IsPlayer)
                            {
                                isWait = WorldData.TutorialInfo.Panel(WorldData.PlayerData, TutorialData.ID.RecoverHP);
                            }
                            else if (this.partyData.IsPlayersParty)
                            {
                                isWait = WorldData.TutorialInfo.Panel(WorldData.PlayerData, TutorialData.ID.RecoverTeam);
                            }
                        }
                    }
                    // Stops at the first panel shown, since Panel returning true means the flow is
                    // now waiting on it.
                    if (isWait) break;
                }
            }

            //validate
            if (isWait == false && DungeonData != null) {
                //save5591
                if (prevState == States.MakeParty){
                    // Runs only when Idle follows MakeParty, meaning a freshly built party. It
                    // clears the saved id and then stores the event id, or 0 when this is not an
                    // event dungeon in its holding period, to PlayerPrefs.
                    WorldData.ClearSavedDungeonId(false);
                    uint daid = 0;
                    DungeonData dd = this.DungeonData;
                    if (dd != null && dd.IsEventDungeon && dd.LimitedEvent != null && dd.LimitedEvent.IsHoldingPeriod)
                    {
                        daid = dd.LimitedEvent.EventId;
                    }
                    PlayerPrefs.SetString(WorldData.KeySaveDungeonId, daid.ToString());
                    PlayerPrefs.Save();
                }
                //validate5488
                if (prevState == States.MakeParty || prevState == States.Init)
                {
                    //eventdungeon
                    if (this.IsEventDungeon)
                    {
                        // For an event dungeon entered from MakeParty or resumed from Init, the
                        // run ends through DeadEnd when the saved event id is 0 or differs from
                        // this dungeon's event id (0 when it has no LimitedEvent).
                        uint savedEventId = WorldData.SavedEventDungeonId;
                        uint eventId = 0;
                        if (DungeonData.LimitedEvent != null)
                        {
                            eventId = DungeonData.LimitedEvent.EventId;
                        }
                        if (savedEventId == 0 || savedEventId != eventId)
                        {
                            this.DeadEnd();
                        }
                    }
                }
            }
            break;
        case DungeonController.States.Walking:
            this.initializeTrap();
            this.openMainPanel();
            // The auto-explore indicator is shown again here because endState hides it whenever
            // Walking ends in a state other than Heal, Treasure or Trap.
            if (gs.IsAutoExplore) this.mainPanel.ShowAutoExploreObject();
            this.startWalk();
            break;
        case DungeonController.States.Trap:
        case DungeonController.States.Heal:
            // High-speed and skip modes double TimeScale for the effect; endState sets it back to
            // 1 when this state ends.
            if (this.isAnimationHighSpeed || this.isAnimationSkip)
            {
                gs.TimeScale = 2.0f;
            }
            // Only traps get the surprised pose; Heal shares the time-scale handling without it.
            if (this.currentState == States.Trap && this.Imu != null) {
                this.Imu.ViewObject.SurprisedAnimation();
            }

            break;
        case DungeonController.States.Treasure:
            if (this.isAnimationHighSpeed || this.isAnimationSkip)
            {
                gs.TimeScale = 2.0f;
            }

            if (this.Imu != null) this.Imu.ViewObject.HappyAnimation();
            break;
        case DungeonController.States.Battle:
            this.closeMainPanel();
            this.startBattle();
            WorldData.TutorialInfo.Panel(WorldData.PlayerData, TutorialData.ID.Battle1st);
            break;
        case DungeonController.States.BattleEnd:
            // A win with a reward shows the boss or monster reward text; an Imu treasure type
            // swaps in the find-reward text with the Imu member's full name. A win with no reward
            // calls endBattle at once, and a loss opens the rewind prompt without calling
            // endBattle.
            if (this.CurrentBattleData.IsWin)
            {
                if (this.CurrentBattleData.IsExistReward)
                {
                    string message;
                    if (this.CurrentBattleData.IsBoss)
                    {
                        message = SystemTextExt.GetText(SystemText.BattleGetRewardBoss);
                    }
                    else
                    {
                        message = SystemTextExt.GetText(SystemText.BattleGetRewardMonster);
                    }

                    if (this.CurrentBattleData.TreasureType == RewardData.TreasureTypes.Imu)
                    {
                        PartyManager.PartyData.PartyMember imu = this.partyData.FindImu();
                        if (imu != null)
                        {
                            message = string.Format(SystemTextExt.GetText(SystemText.FindReward), imu.FullName);
                        }
                    }

                    if (this.CurrentBattleData.IsBoss)
                    {
                        //KPI ボス到達KPI
                        ValbenixKPI.SendBoss(dungeonData.StageId, CurrentBattleData.Turn);
                        // For bosses endBattle waits for the OK button, reached by the method name
                        // battleGetRewardOKButtonClick; other wins show a short alert and finish
                        // the battle right away.
                        this.root.AddAlertPanel(AbstractRoot.AlertType.Small, message,
                                                new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.OK),
                                                                           this.gameObject, "battleGetRewardOKButtonClick"), null, true);
                    }
                    else
                    {
                        this.mainPanel.ShowMicroAlert(message);
                        this.endBattle();
                    }
                    this.playSE("se_get");
                    WorldData.TutorialInfo.Panel(WorldData.PlayerData, TutorialData.ID.Win1st);
                }
                else
                {
                    this.endBattle();
                }
            }
            else
            {
                if (this.Imu != null) this.Imu.ViewObject.SadAnimation();
                rewindConfirm();
                WorldData.TutorialInfo.Panel(this.playerData, TutorialData.ID.FirstLose);
            }
            break;
        // Tap icons are turned off, then after 0.5 seconds (Invoke by name) the area-clear effect
        // plays on the final stage or the stage-clear effect plays otherwise; both end in
        // stageClear().
        case DungeonController.States.StageClear:
            this.openMainPanel();
            this.mainPanel.TapIconEnabled(false);
            if (this.IsFinish)
            {
                this.Invoke("startAreaClearEffect", 0.5f);
            }
            else
            {
                this.Invoke("startStageClearEffect", 0.5f);
            }
            break;
        // Dead only tears down; each path that enters it shows the rewind prompt itself.
        case DungeonController.States.Dead:
            this.closeMainPanel();
            this.EndAutoExplore();
            break;
        default:
            break;
        }
    }

    void stateProc()
    {
        // The area BGM is requested every frame except in Battle.
        if (this.currentState != DungeonController.States.Battle)
        {
            this.playAreaBGM();
        }

        switch (this.currentState)
        {
        case DungeonController.States.Init:
            // Init waits while the world is paused. For the player's stored party it ends members
            // still flagged active but no longer in the dungeon; a party whose result is Finished
            // is cleaned up and treated as absent, which leads to party building.
            if (WorldData.IsPauseWorld == false)
            {
                PartyManager.PartyData pd = WorldData.DungeonPartys.Find(HumanData.PlayerId);
                if (pd != null)
                {
                    for (int i = 0; i < pd.Members.Count; i++)
                    {
                        PartyManager.PartyData.PartyMember member = pd.Members[i];
                        if (member != null && member.IsActive && !member.IsDungeon)
                        {
                            pd.DeadEnd(member.AnimalId);
                        }
                    }
                    if (pd.PartyResult == PartyManager.PartyData.Result.Finished)
                    {
                        WorldData.DungeonPartys.CleanPartys();
                        pd = null;
                    }
                }

                if (pd != null)
                {
                    this.StartDungeon(pd);
                }
                else
                {
                    this.ChangeState(DungeonController.States.MakeParty);
                }
            }
            break;
        case DungeonController.States.Idle:
            this.idleProc();
            break;
        case DungeonController.States.Walking:
            this.walkingProc();
            break;
        case DungeonController.States.Battle:
            this.battleProc();
            break;
        // Trap and Heal wait until effectObject compares null, which for a Unity object includes
        // after it is destroyed. Then an encounter trap that hit starts the monster sequence and
        // skips the rest, and a boost-item trap applies its item.
        case DungeonController.States.Trap:
        case DungeonController.States.Heal:
            if (effectObject == null)
            {
                if (isHitTrap && currentTrap != null)
                {
                    // 法陣の消費はエフェクト終了後に行う。重ね踏みの計算をしやすくするため
                    if (currentTrap.Type == TrapType.Encounter)
                    {
                        this.mainPanel.HideAutoExploreObject();
                        this.startMonsterAppearEffect();
                        break;
                    }
                    else if (currentTrap.Type == TrapType.BoostItem)
                    {
                        // The trap's Value is used as the item id; it is applied only after the
                        // effect has finished.
                        this.dungeonData.UseBoostItem((uint)currentTrap.Value);
                    }
                }

                // With the player alive, members at zero HP are retired and pruned, progress is
                // saved and exploration resumes. Otherwise the run is saved, moves to Dead and
                // shows the rewind prompt.
                if (this.isAlivePlayer)
                {
                    this.updateDeadEnd();
                    this.save();

                    if (currentState == States.Trap)
                    {
                        WorldData.TutorialInfo.Panel(WorldData.PlayerData, TutorialData.ID.Trap1st);
                    }

                    this.changeIdleOrWalking();
                }
                else
                {
                    this.save();
                    this.ChangeState(DungeonController.States.Dead);

                    if (this.Imu != null) this.Imu.ViewObject.SadAnimation();
                    this.rewindConfirm();
                }
            }
            break;
        // Waits for the reward effect created by createRewardEffect; when no effect was created,
        // effectObject is already null and this completes on the first frame.
        case DungeonController.States.Treasure:
            if (effectObject == null)
            {
                this.save();

                WorldData.TutorialInfo.Panel(WorldData.PlayerData, TutorialData.ID.Treasure1st);
                this.changeIdleOrWalking();
            }
            break;
        case DungeonController.States.MakeParty:
            break;
        case DungeonController.States.Dead:
            break;
        case DungeonController.States.StageClear:
            break;
        default:
            break;
        }
    }

    bool isCancelWalk = false;
    void endState(DungeonController.States nextState)
    {
        // 共通
        this.isCancelWalk = false;

        // Only Idle and Walking need teardown; the other branches exist but do nothing.
        switch (this.currentState)
        {
        case DungeonController.States.Idle:
            this.mainPanel.TapIconEnabled(false);
            break;
        case DungeonController.States.Walking:
            {
                if (GameSystem.Instance.IsAutoExplore)
                {
                    // Heal, Treasure and Trap return to Walking through changeIdleOrWalking, so
                    // the indicator is kept across them.
                    if (nextState != States.Heal && nextState != States.Treasure && nextState != States.Trap)
                        this.mainPanel.HideAutoExploreObject();
                }
                break;
            }
        case DungeonController.States.Init:
            break;
        case DungeonController.States.MakeParty:
            break;
        case DungeonController.States.Battle:
            break;
        case DungeonController.States.Dead:
            break;
        case DungeonController.States.Trap:
        case DungeonController.States.Heal:
            break;
        case DungeonController.States.Treasure:
            break;
        case DungeonController.States.StageClear:
            break;
        default:
            break;
        }
        // Undoes the doubled TimeScale from startWalk and from the Trap, Heal and Treasure setup.
        // Other states never raised it.
        if (this.isAnimationHighSpeed || this.isAnimationSkip)
        {
            if (currentState == States.Walking ||
                currentState == States.Trap ||
                currentState == States.Heal ||
                currentState == States.Treasure) {
                GameSystem.Instance.TimeScale = 1.0f;
            }
        }
    }

    /// <summary>
    /// The auto-explore flag alone decides whether exploration resumes by walking or waits for
    /// input.
    /// </summary>
    void changeIdleOrWalking()
    {
        if (GameSystem.Instance.IsAutoExplore)
        {
            this.ChangeState(DungeonController.States.Walking);
        }
        else
        {
            this.ChangeState(DungeonController.States.Idle);
        }
    }

    /// <summary>
    /// No-op until the main panel exists; a reopen also rebuilds the status drawer and boost
    /// drawers so they match the current HP and items.
    /// </summary>
    void openMainPanel()
    {
        if (this.mainPanel != null)
        {
            this.mainPanel.ShowMainPanel();
            this.mainPanel.InitializeStatusDrawer();
            this.mainPanel.UpdateBoostDrawers();
        }
    }

    void closeMainPanel()
    {
        if (this.mainPanel != null)
        {
            this.mainPanel.HideMainPanel();
        }
    }

    /// <summary>
    /// Seats active members: the player goes to slot 0, the first other human to slot 1 and any
    /// later human to slot 2, and every non-human to slot 3, so with duplicates the last one
    /// written stays. Each seated member is then placed on its marker and spawned.
    /// </summary>
    void createPartyMembers()
    {
        if (this.partyData != null)
        {
            for (int i = 0; i < partyData.Members.Count; i++)
            {
                PartyManager.PartyData.PartyMember pm = this.partyData.Members[i];
                if (pm != null && pm.IsActive)
                {
                    if (pm.IsPlayer)
                    {
                        this.setMember(pm, DungeonController.MemberOffset1);
                    }
                    else if (pm.IsHuman)
                    {
                        if (this.GetMember(DungeonController.MemberOffset2) == null)
                        {
                            this.setMember(pm, DungeonController.MemberOffset2);
                        }
                        else
                        {
                            this.setMember(pm, DungeonController.MemberOffset3);
                        }
                    }
                    else
                    {
                        this.setMember(pm, DungeonController.MemberOffset4);
                    }
                }
            }

            for (int offset = 0; offset < 4; offset++)
            {
                PartyManager.PartyData.PartyMember pm = GetMember(offset);
                if (pm != null)
                {
                    string locationName = null;
                    // Humans use their ally Location name, IsImu members use "Imu", and other
                    // non-humans get a null name.
                    if (pm.IsHuman)
                    {
                        BattleData.Location p = offsetToAllyLocation(offset);

                        locationName = p.ToString();
                    }
                    else if (pm.IsImu)
                    {
                        locationName = "Imu";
                    }

                    Transform marker = getMarker(locationName);
                    if (marker != null)
                    {
                        // Without a matching marker the member keeps its stored point.
                        pm.SetNowPoint(marker.position, marker.eulerAngles);
                    }

                    // Spawning is asynchronous as far as this class is concerned;
                    // addCharacterFinished finishes view setup, and isLoadingPartyMembers reports
                    // when every view exists.
                    this.AddCharacter(pm.GetData);
                }
            }
        }
    }

    public bool isLoadingPartyMembers
    {
        get
        {
            for (int offset = 0; offset < 4; offset++)
            {
                PartyManager.PartyData.PartyMember pm = this.GetMember(offset);
                if ((pm != null) && (pm.IsView == false))
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Checks slots 1 to 3 only, so the player in slot 0 is never removed here. A member missing
    /// from ActiveMember has its view object destroyed and its slot cleared.
    /// </summary>
    public void UpdatePartyMembers()
    {
        List<PartyManager.PartyData.PartyMember> activeMember = this.partyData.ActiveMember;
        if (activeMember != null)
        {
            for (int offset = 1; offset < 4; offset++)
            {
                PartyManager.PartyData.PartyMember pm = this.GetMember(offset);
                if ((pm != null) && (activeMember.FindIndex(f => f.AnimalId == pm.AnimalId) < 0))
                {
                    Animal animal = pm.ViewObject;
                    if (animal != null)
                    {
                        GameObject.Destroy(animal.gameObject);
                    }
                    this.setMember(null, offset);
                }
            }
        }
    }

    /// <summary>
    /// Explore animation mode from the local save: Skip removes the walking animation and High
    /// doubles TimeScale.
    /// </summary>
    bool isAnimationSkip
    {
        get { return GameSystem.Instance.SaveDataInfo.ExploreAnimationMode == GameSystem.LocalSaveData.AnimationMode.Skip; }
    }
    bool isAnimationHighSpeed
    {
        get { return GameSystem.Instance.SaveDataInfo.ExploreAnimationMode == GameSystem.LocalSaveData.AnimationMode.High; }
    }

    /// <summary>
    /// Moves the rearmost background tile ahead of all the others and sets walkLength to one tile
    /// depth. The depth comes from the tile's own MeshFilter or its child "base". Without a mesh,
    /// or in skip mode, walkLength stays 0 and walkingProc goes straight to endWalk.
    /// </summary>
    void startWalk()
    {
        if (this.isAnimationSkip == false)
        {
            if (this.isAnimationHighSpeed)
            {
                GameSystem.Instance.TimeScale = 2.0f;
            }

            Transform backGround = this.backGrounds[0];
            MeshFilter meshFilter = backGround.GetComponent<MeshFilter>();
            if (meshFilter == null)
            {
                Transform target = backGround.transform.Find("base");
                meshFilter = (target != null) ? target.GetComponent<MeshFilter>() : null;
            }

            if (meshFilter != null)
            {
                Bounds bounds = meshFilter.mesh.bounds;

                Vector3 p = backGround.position;

                // Example: three tiles 10 deep at z 0, 10 and 20. The first moves by 10 x 3 to 30
                // and is rotated to the end, giving 10, 20, 30 for the next step.
                p.z += (bounds.size.z * this.backGrounds.Count);

                backGround.position = p;

                this.backGrounds.Remove(backGround);
                this.backGrounds.Add(backGround);

                for (int i = 0; i < 4; i++)
                {
                    PartyManager.PartyData.PartyMember pm = this.GetMember(i);
                    if (pm != null)
                    {
                        pm.ViewObject.DungeonWalkAnimation(true);
                    }
                }

                this.walkLength = bounds.size.z;
            }
        }
    }
    /// <summary>
    /// Commits a finished step: it increments the step, animates the gauge, stores each member's
    /// position, stops walk animations and applies the Regenerate boost. It then either closes the
    /// floor at max steps, handles an event step, or starts the next step or stops for a cancel.
    /// </summary>
    void endWalk()
    {
        this.dungeonData.IncStep();
        WorldData.DungeonPartys.IsChanged = true;

        this.updateStepGauge(true);

        // Looked up once per step and shared by all four slots.
        ItemData regenerateItem = this.dungeonData.GetBoostItem(ItemType.Regenerate);

        for (int i = 0; i < 4; i++)
        {
            PartyManager.PartyData.PartyMember pm = this.GetMember(i);
            if (pm != null)
            {
                pm.NowPoint.Point = pm.ViewObject.transform.position;
                pm.ViewObject.DungeonWalkAnimation(false);

                if (pm.IsHuman && regenerateItem.IsExist)
                {
                    float per = regenerateItem.EffectValue;
                    // The per-step change is EffectValue percent of MaxHP, truncated toward zero:
                    // MaxHP 95 at 5 gives 4 and at -10 gives -9.
                    int recoverHP = (int)(pm.MaxHP * per / 100.0f);
                    if (recoverHP < 0)
                    {
                        // A negative change is bounded between -(NowHP-1) and 0: at NowHP 15 a -20
                        // change becomes -14, leaving 1 HP.
                        recoverHP = UnityUtility.Range(-(pm.NowHP - 1), 0, recoverHP); // 再生アイテムの持続ダメージでHPを1以下にさせない
                    }
                    if (recoverHP != 0)
                    {
                        pm.AddHP(recoverHP);
                        this.mainPanel.AddDamageCell(pm.ViewObject.CenterTarget, recoverHP, AtlasImage.None, 0f);
                    }
                }
            }
        }

        // At max steps auto explore stops; a boss floor plays the boss warning, otherwise the
        // floor is cleared and saved.
        if (this.dungeonData.IsStepMax)
        {
            this.EndAutoExplore();
            if (this.dungeonData.IsExistBoss)
            {
                this.startBossAppearEffect();
            }
            else
            {
                this.ChangeState(DungeonController.States.StageClear);
                this.save();
            }
        }
        else
        {
            // The event is handled before the next one is drawn. Non-boss events return here and
            // leave the next state to their handler; if a handler leaves the state at Walking with
            // walkLength 0, the next frame runs endWalk again.
            if (this.dungeonData.IsArrivalEventStep)
            {
                DungeonData.Event e = this.dungeonData.NextEvent;
                switch (e)
                {
                    case DungeonData.Event.Enemy:
                        this.enemyEvent();
                        break;
                    case DungeonData.Event.Reward:
                        this.rewardEvent();
                        break;
                    case DungeonData.Event.Trap:
                        this.trapEvent();
                        break;
                    default:
                        break;
                }
                this.dungeonData.LotteryNextEvent();

                // A boss drawn mid-floor has no handler here, so walking simply continues.
                if (e != DungeonData.Event.Boss)
                {
                    return;
                }
            }

            if (this.isCancelWalk) // ステップの消費後に入れ替わる！
            {
                this.ChangeState(States.Idle);
                this.save();
            }
            else
            {
                this.startWalk();
            }
        }
    }

    /// <summary>
    /// Draws a reward from the leader-based lottery, credits it to the player's party rewards,
    /// starts the effect and enters Treasure. With no lottery result the state does not change.
    /// </summary>
    void rewardEvent()
    {
        MasterRewardLottery rlr = this.dungeonData.GetRewardLotteryResult(this.partyData.Leader);
        if (rlr != null)
        {
            WorldData.DungeonPartys.AddReward(WorldData.PlayerData.ManId, rlr.ArticleType, rlr.ArticleId, rlr.Num,RewardData.TreasureTypes.Normal);
            this.createRewardEffect();
            this.ChangeState(DungeonController.States.Treasure);
        }
    }

    /// <summary>
    /// effectObject tracks the effect so the Treasure state waits for it; with no effect name
    /// nothing is tracked.
    /// </summary>
    void createRewardEffect()
    {
        string effectName = this.dungeonData.RewardEffectName;
        if (string.IsNullOrEmpty(effectName) == false)
        {
            Effect effect = Effect.Create(effectName, 10);
            if (effect != null)
            {
                effect.transform.position = this.Player.ViewObject.transform.position;
                this.effectObject = effect.gameObject;
            }
        }
    }

    /// <summary>
    /// Reset on entering Idle or Walking. Trap sets isHitTrap when any hit did nonzero damage, and
    /// the Trap state and startMonsterBattle read both fields.
    /// </summary>
    MasterTrap currentTrap = null;
    bool isHitTrap = false;

    void initializeTrap()
    {
        this.currentTrap = null;
        this.isHitTrap = false;
    }

    /// <summary>
    /// The guard count is the number of boost items of the trap's guard type, or 0 when the type is
    /// 0. After the trap resolves, and only when there were guards and the trap hits at least once,
    /// mt.Count is passed to ExpendBoostItem.
    /// </summary>
    void trapEvent()
    {
        MasterTrapLottery tlr = this.dungeonData.TrapLotteryResult;
        if (tlr != null)
        {
            uint trapId = tlr.TrapId;
            MasterTrap mt = Master.GetTrapRecord(trapId);
            if (mt != null)
            {
                this.currentTrap = mt;

                ItemType guardType = mt.GuardType;
                int guardCount = ((int)guardType != 0) ? this.dungeonData.GetBoostCount(guardType) : 0;
                this.Trap(mt, guardCount);

                if ((mt.Count > 0) && (guardCount > 0))
                {
                    this.dungeonData.ExpendBoostItem(guardType, mt.Count);
                }
            }
        }
    }

    /// <summary>
    /// Applies trap.Count hits to each human, or only the player when the range is PC. The first
    /// guardCount hits are guarded, and -1 guards every hit. Damage popups, a mood penalty, hurt or
    /// death poses and one effect per member follow, then the machine enters Trap or Heal.
    /// </summary>
    public void Trap(MasterTrap trap, int guardCount = 0)
    {
        if (trap != null)
        {
            for (int offset = 0; offset < 4; offset++)
            {
                PartyManager.PartyData.PartyMember pm = GetMember(offset);
                if ((pm != null) && pm.IsHuman)
                {
                    if (pm.IsPlayer == false && trap.Range == TrapRange.PC)
                    {
                        continue;
                    }

                    int sumDamage = 0;
                    for (int i = 0; i < trap.Count; i++)
                    {
                        int damage = 0;
                        bool isGuard = false;
                        // Example: Count 3 and guardCount 1 gives one guarded hit and two damaging
                        // ones.
                        if (i < guardCount || guardCount == -1)
                        {
                            isGuard = true;
                        }
                        else
                        {
                            damage = pm.Trap(trap);
                            sumDamage += damage;
                        }

                        Transform tf = pm.ViewObject.CenterTarget;
                        AtlasImage logoImage = (!isGuard) ? AtlasImage.base_window_toppanel_decoration_life : AtlasImage.base_window_toppanel_decoration_defense;
                        // Stagger offset for the popups, growing by 0.2 per hit index.
                        float random = i * 0.2f;

                        if (damage != 0)
                        {
                            isHitTrap = true;
                            if (trap.IsDamage)
                            {
                                // Damage is negative, so a mood loss is Ceil(damage x 0.1): -25
                                // gives -2 and -5 gives 0, which is skipped.
                                int feeling = (int)Mathf.Ceil(damage * 0.1f);
                                if (feeling < 0)
                                {
                                    pm.GetData.AddHappy(feeling);
                                }
                            }
                            else
                            {
                                // A trap that does not deal damage shows an encounter mark with 0
                                // above the name plate, though it still counts as a hit.
                                damage = 0;
                                logoImage = AtlasImage.encount_mark;
                                tf = pm.ViewObject.NamePlateTarget;
                            }
                        }
                        this.mainPanel.AddDamageCell(tf, damage, logoImage, random);
                    }
                    // The pose reflects the summed damage: a death animation when the member is
                    // now at zero HP, otherwise a hurt reaction.
                    if (sumDamage < 0)
                    {
                        if (!pm.IsEmptyHP)
                        {
                            pm.ViewObject.TrapDamageAnimation();
                        }
                        else
                        {
                            pm.ViewObject.DieAnimation(true, false);
                        }
                    }

                    string effectName = trap.EffectName;
                    if (effectName != null)
                    {
                        Effect effect = Effect.Create(effectName, 10);
                        if (effect != null)
                        {
                            effect.transform.position = pm.ViewObject.transform.position;
                            // Only the first effect created is tracked, so the state waits on the
                            // first member's effect.
                            if (this.effectObject == null)
                            {
                                this.effectObject = effect.gameObject;
                            }
                        }
                    }
                }
            }

            this.ChangeState((!trap.IsHeal) ? DungeonController.States.Trap : DungeonController.States.Heal);
        }
    }

    /// <summary>
    /// An EnemyAvoid item uses one charge and shows the avoid slide-in, then waits; otherwise the
    /// monster sequence starts.
    /// </summary>
    void enemyEvent()
    {
        if (this.dungeonData.IsEnemyAvoid)
        {
            this.dungeonData.ExpendBoostItem(ItemType.EnemyAvoid, 1);
            this.root.AddSlideInEffectPanel(AbstractRoot.SlideInEffectType.EnemyAvoid, null, this.endEnemyAvoidEffect);
            this.ChangeState(DungeonController.States.Wait);
        }
        else
        {
            this.startMonsterAppearEffect();
        }
    }

    void endEnemyAvoidEffect()
    {
        this.changeIdleOrWalking();
    }

    /// <summary>
    /// Returns false without touching the current battle when the group is missing or empty.
    /// Otherwise it replaces any battle, collects marker points, picks the match group from the
    /// event, premium or normal area, adds allies and enemies, and saves.
    /// </summary>
    public bool CreateBattle(uint enemyGroupId, bool isBoss)
    {
        MasterEnemyGroup meg = Master.GetEnemyGroupRecord(enemyGroupId);
        if (meg == null) return false;
        if (meg.IsEmpty) return false;

        this.RemoveBattle();

        // Location values 0 through 11 are looked up as marker names; a missing marker leaves that
        // entry at its default.
        GamePoint[] groupPoints = new GamePoint[12];
        for (int i = 0; i < groupPoints.Length; i++)
        {
            BattleData.Location l = (BattleData.Location)i;
            Transform tf = this.getMarker(l.ToString());
            if (tf != null)
            {
                groupPoints[i] = new GamePoint(CurrentArea, tf.position, tf.eulerAngles);
            }
        }
        // Event dungeons and the four challenge areas have their own boss and normal match groups;
        // a premium area outside those four, and every other area, use the plain dungeon groups.
        MatchData.Group mg;
        if (IsEventDungeon)
        {
            mg = isBoss ? MatchData.Group.EventDungeonBoss : MatchData.Group.EventDungeon;
        }
        else if (IsPremiumArea)
        {
            switch (this.CurrentArea)
            {
                case AreaName.dungeon_challenge1:
                    mg = isBoss ? MatchData.Group.Pre1DungeonBoss : MatchData.Group.Pre1Dungeon;
                    break;
                case AreaName.dungeon_challenge2:
                    mg = isBoss ? MatchData.Group.Pre2DungeonBoss : MatchData.Group.Pre2Dungeon;
                    break;
                case AreaName.dungeon_challenge3:
                    mg = isBoss ? MatchData.Group.Pre3DungeonBoss : MatchData.Group.Pre3Dungeon;
                    break;
                case AreaName.dungeon_challenge4:
                    mg = isBoss ? MatchData.Group.Pre4DungeonBoss : MatchData.Group.Pre4Dungeon;
                    break;
                default:
                    mg = isBoss ? MatchData.Group.DungeonBoss : MatchData.Group.Dungeon;
                    break;
            }
        }
        else
        {
            mg = isBoss ? MatchData.Group.DungeonBoss : MatchData.Group.Dungeon;
        }
        BattleData bd = this.createBattle(mg, groupPoints);

        // Reward retries are 0 without an Imu member, and 1 plus the converted BattleRewardRetry
        // enchant value with one.
        int retryReward = 0;
        PartyManager.PartyData.PartyMember pmImu = this.partyData.FindImu();
        if (pmImu != null)
        {
            retryReward = 1 + UnityUtility.FloatToInt(pmImu.GetEnchantEffectValue(ItemType.BattleRewardRetry));
        }

        uint rewardLotteryId = meg.RewardLotteryId;
        bd.SetReward(rewardLotteryId, this.PartyData.Leader, retryReward);

        // Only members with a human record are added, at their slot's ally location, with current
        // HP and SP and weapon-scaled parameter exp from the group's Exp.
        for (int i = 0; i < 4; i++)
        {
            PartyManager.PartyData.PartyMember pm = GetMember(i);
            if ((pm != null) && (pm.GetHuman != null))
            {
                int agi = pm.GetAgility(true);
                int str = pm.GetStrength(true);
                int spi = pm.GetSpirit(true);

                BattleMember bm = bd.AddMember(pm.AnimalId, pm.NowHP, pm.MaxHP, pm.NowSP, pm.MaxSP, agi, str, spi, this.offsetToAllyLocation(i));
                if (bm != null)
                {
                    foreach (AnimalData.ParamCode paramCode in AnimalData.ParamCodes)
                    {
                        int exp = pm.GetParamExpFromWeapon(paramCode, (int)meg.Exp);
                        if (exp > 0)
                        {
                            bm.SetParamExp(paramCode, exp);
                        }
                    }
                }
            }
        }

        // Up to nine enemy ids; id 0 leaves a gap. Each new monster is registered in WorldData and
        // placed at Location value 3 + i, so index 0 goes to 3 and index 8 to 11.
        for (int i = 0; i < 9; i++)
        {
            uint monsterId = meg.GetEnemyId(i);
            if (monsterId > 0)
            {
                GamePoint gp = new GamePoint(this.CurrentArea, Vector3.zero, Vector3.zero);
                MonsterData monsterData = MonsterData.GetNewMonster(monsterId, WorldData.SaveData.Today, gp);
                if (monsterData != null)
                {
                    WorldData.AddAnimal(monsterData);
                    BattleData.Location l = (BattleData.Location)DungeonController.MemberOffset4 + i;
                    bd.AddMember(monsterData, l);
                }
            }
        }

        this.save();

        return true;
    }

    /// <summary>
    /// Links each battle member to its view, spawning views that do not exist yet, before the base
    /// class starts the battle. Nothing happens without battle data.
    /// </summary>
    protected override void startBattle()
    {
        if (this.CurrentBattleData != null)
        {
            foreach (BattleMember bm in CurrentBattleData.Members)
            {
                if (bm != null && bm.Data != null)
                {
                    if (bm.ViewObject != null)
                    {
                        bm.ViewObject.BattleMember = bm;
                        bm.ViewObject.ChangeBattleState();
                    }
                    else
                    {
                        this.AddCharacter(bm.Data);
                        bm.ViewObject.BattleMember = bm;
                    }
                }
            }
            base.startBattle();
        }
    }

    /// <summary>
    /// Credits the battle reward, then copies each ally's HP and SP back to the matching human slot
    /// and resets its pose. Survivors receive parameter and skill exp, and the player also updates
    /// achievements. It then picks the next state, lets the base class close the battle and
    /// switches. Without battle data it returns at once.
    /// </summary>
    protected override void endBattle()
    {
        if (this.CurrentBattleData != null)
        {
            RewardData reward = this.CurrentBattleData.GetRewardData();
            if (reward != null)
            {
                WorldData.DungeonPartys.AddReward(WorldData.PlayerData.ManId, reward.Type, reward.Id, reward.Num, reward.TreasureType);
            }

            //deadman
            int deadMember = 0;
            foreach (BattleMember bm in this.CurrentBattleData.Members)
            {
                if (bm.IsAlly)
                {
                    if (bm.IsDead)
                    {
                        ++deadMember;
                    }
                    bm.RemoveAmulet();

                    for (int i = 0; i < 4; i++)
                    {
                        PartyManager.PartyData.PartyMember pm = this.GetMember(i);
                        if (pm != null && pm.IsHuman && pm.AnimalId == bm.Data.AnimalId)
                        {
                            pm.ViewObject.transform.eulerAngles = Vector3.zero;
                            pm.ViewObject.transform.position = pm.NowPoint.Point;

                            pm.NowHP = bm.NowHP;
                            pm.NowSP = bm.NowSP;

                            if (pm.IsEmptyHP == false)
                            {
                                foreach (AnimalData.ParamCode paramCode in AnimalData.ParamCodes)
                                {
                                    int exp = bm.GetParamExp(paramCode);
                                    if (exp > 0)
                                    {
                                        pm.AddRewardExp(paramCode, exp);
                                    }
                                }

                                foreach (SkillSlot skillSlot in System.Enum.GetValues(typeof(SkillSlot)))
                                {
                                    int exp = bm.GetSkillExp(skillSlot);
                                    pm.AddRewardSkillExp(skillSlot, exp);
                                }

                                if (pm.IsPlayer)
                                {
                                    WorldData.Achievement.UpdateCount(AchievementData.Condition.Monster, 1);
                                    // FirstBossKill needs the final boss: steps maxed, a boss
                                    // present, and no next stage id or next stage lottery id.
                                    if ((this.dungeonData.IsStepMax) && (this.dungeonData.IsExistBoss) && (dungeonData.NextStageId == 0) && (dungeonData.NextStageLotteryId == 0))
                                    {
                                        WorldData.Achievement.SetComplete(AchievementData.Kind.FirstBossKill);
                                        if (dungeonData.BossGroupId == 22149) // ヴォルゴ返り討ち
                                        {
                                            if (dungeonData.AreaName.IsEqual(AreaName.dungeon_challenge2))
                                            {
                                                WorldData.IsVolgo25F = true;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Marks the party data dirty after HP and exp changes; the save itself happens later.
            WorldData.DungeonPartys.IsChanged = true;

            //Imu
            if (this.Imu != null)
            {
                // Any ally death makes Imu sad, which takes priority over the happy reaction to a
                // reward.
                if (deadMember > 0)
                {
                    this.Imu.ViewObject.SadAnimation();
                }
                else if (reward != null)
                {
                    this.Imu.ViewObject.HappyAnimation();
                }
            }
            // A loss leads to Dead. Otherwise zero-HP members are retired, and the next state is
            // StageClear when steps are maxed, then Walking under auto explore, then Idle. The
            // state is chosen before base.endBattle so it is based on this battle's result.
            DungeonController.States nextState;
            if (this.CurrentBattleData.CurrentResult == BattleData.Result.Lose)
            {
                nextState = DungeonController.States.Dead;
            }
            else
            {
                this.updateDeadEnd();
                if (this.dungeonData.IsStepMax)
                {
                    nextState = DungeonController.States.StageClear;
                }
                else if (GameSystem.Instance.IsAutoExplore)
                {
                    nextState = DungeonController.States.Walking;
                }
                else
                {
                    nextState = DungeonController.States.Idle;
                }
            }

            base.endBattle();

            this.ChangeState(nextState);
        }
    }
    /// <summary>
    /// Called by name from the boss reward alert.
    /// </summary>
    void battleGetRewardOKButtonClick()
    {
        this.playSE("se_ok");
        this.endBattle();
    }
    /// <summary>
    /// Backs off the boss: one step is undone and saved, the gauge animates, and a fade out then
    /// fade in ends in Idle or Walking. Wait holds the machine during the fade.
    /// </summary>
    void bossConfirmBackButtonClick()
    {
        this.playSE("se_cancel");
        this.dungeonData.DecStep();
        this.save();
        this.updateStepGauge(true);
        root.MainPanel.StartFadeOut(fadeOutFinished);
        this.ChangeState(DungeonController.States.Wait);
    }
    void fadeOutFinished()
    {
        root.MainPanel.StartFadeIn(this.fadeInFinished);
    }
    void fadeInFinished()
    {
        root.MainPanel.EndFade();

        this.changeIdleOrWalking();
    }
    /// <summary>
    /// The amulet panel comes first; closing it starts the boss fight.
    /// </summary>
    void bossConfirmMoveOnButtonClick()
    {
        this.playSE("se_ok");

        this.root.AddAmuletChangeListPanel(this.StartBossBattle);
    }

    /// <summary>
    /// A boss group that cannot be built skips the fight and clears the stage instead.
    /// </summary>
    public void StartBossBattle()
    {
        if (this.CreateBattle(this.dungeonData.BossGroupId, true))
        {
            this.ChangeState(DungeonController.States.Battle);
            WorldData.TutorialInfo.Panel(WorldData.PlayerData, TutorialData.ID.Boss1st);
        }
        else
        {
            this.ChangeState(DungeonController.States.StageClear);
        }
    }

    /// <summary>
    /// An encounter trap that hit supplies the group id from its Value; otherwise the leader's
    /// human data draws from the enemy lottery. Group 0 or a failed build returns to Idle.
    /// </summary>
    void startMonsterBattle()
    {
        uint monsterGroupId = 0;
        PartyManager.PartyData.PartyMember l = this.Leader;
        if (this.isHitTrap && (this.currentTrap != null) && (this.currentTrap.Type == TrapType.Encounter))
        {
            monsterGroupId = (uint)this.currentTrap.Value;
        }
        else
        {
            MasterEnemyLottery elr = this.dungeonData.GetEnemyLotteryResult((l == null) ? null : l.GetHuman);
            if (elr != null)
            {
                monsterGroupId = elr.EnemyGroupId;
            }
        }
        if ((monsterGroupId != 0) && this.CreateBattle(monsterGroupId, false))
        {
            this.ChangeState(DungeonController.States.Battle);
        }
        else
        {
            this.ChangeState(DungeonController.States.Idle);
        }
    }

    /// <summary>
    /// Scans the master item list on every access for the first Rewind-type item; null hides the
    /// rewind prompt entirely.
    /// </summary>
    MasterItem rewindItem
    {
        get
        {
            return Master.Item.Find(f => f.Type == ItemType.Rewind);
        }
    }
    /// <summary>
    /// Shows Yes/No when the player owns rewind items, otherwise Shop/No. Shop reopens this prompt
    /// when the shop closes, No opens a warning, and the warning's No returns here.
    /// </summary>
    void rewindConfirm()
    {
        MasterItem item = this.rewindItem;
        if (item != null)
        {
            int num = WorldData.PlayerData.CountItem(item.Id);
            string title = string.Format(SystemTextExt.GetText(SystemText.UseConfirmFormat), item.Name);
            string message = string.Format(SystemTextExt.GetText(SystemText.DungeonRewindConfirm), item.Name, num);
            if (num > 0)
            {
                this.root.AddAlertPanel(AbstractRoot.AlertType.Large, message,
                                        new AlertPanel.ButtonParam[] { new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.No), this.gameObject, "rewindConfirmNoButtonClick"),
                                                                       new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.Yes), this.gameObject, "useRewindItemButtonClick") },
                                        title, true);
            }
            else
            {
                this.root.AddAlertPanel(AbstractRoot.AlertType.Large, message,
                                        new AlertPanel.ButtonParam[] { new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.No), this.gameObject, "rewindConfirmNoButtonClick"),
                                                                       new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.Shop), this.gameObject, "rewindConfirmShopButtonClick", true, AtlasImage.button_foot_red) },
                                        title, true);
            }
        }
    }
    void rewindConfirmShopButtonClick()
    {
        this.playSE("se_ok");
        this.root.AddShopPanel(ShopData.RewindChargesShopId, this.rewindConfirm);
    }

    void rewindConfirmNoButtonClick()
    {
        MasterItem item = this.rewindItem;
        if (item != null)
        {
            string message = string.Format(SystemTextExt.GetText(SystemText.DungeonRewindWarning), item.Name);
            this.root.AddAlertPanel(AbstractRoot.AlertType.Normal, message,
                                    new AlertPanel.ButtonParam[] { new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.No), this.gameObject, "rewindWarningNoButtonClick"),
                                                                   new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.Yes), this.gameObject, "rewindWarningYesButtonClick") },
                                    SystemTextExt.GetText(SystemText.Caution), true);
        }
        this.playSE("se_ok");
    }
    /// <summary>
    /// Giving up finishes any battle, retires zero-HP members, saves and leaves. endBattle does
    /// nothing when the death came from a trap, because no battle data exists then.
    /// </summary>
    void rewindWarningYesButtonClick()
    {
        this.playSE("se_ok");
        this.endBattle();
        this.updateDeadEnd();
        this.save();
        this.ReturnEntranceArea();
    }
    void rewindWarningNoButtonClick()
    {
        this.playSE("se_ok");
        this.rewindConfirm();
    }
    /// <summary>
    /// During a battle the item is spent in startRewindRematch after the amulet panel. Otherwise
    /// humans are revived with full HP and their previous SP, one item is spent, one step is undone
    /// and the machine returns to Idle.
    /// </summary>
    void useRewindItemButtonClick()
    {
        if (this.CurrentBattleData != null)
        {
            this.root.AddAmuletChangeListPanel(this.startRewindRematch);
        }
        else
        {
            for (int i = 0; i < 4; i++)
            {
                PartyManager.PartyData.PartyMember pm = this.GetMember(i);
                if (pm != null && pm.IsHuman)
                {
                    pm.NowHP = pm.MaxHP;
                    pm.NowSP = pm.PrevSP;
                    pm.ViewObject.RevivalAnimation();
                }
            }
            WorldData.PlayerData.AddItem(this.rewindItem.Id, -1, false);
            this.save();

            this.dungeonData.DecStep();
            this.updateStepGauge(true);

            this.ChangeState(DungeonController.States.Idle);
        }
        this.playSE("se_time");
    }
    /// <summary>
    /// Restarts the same battle: the result and turn are reset, everyone is back at full HP and CP,
    /// enemies lose their SP, one item is spent, and entering Battle relinks the views.
    /// </summary>
    void startRewindRematch()
    {
        this.CurrentBattleData.CurrentResult = BattleData.Result.None;
        this.CurrentBattleData.ResetTurn();
        foreach (BattleMember bm in this.CurrentBattleData.Members)
        {
            bm.NowHP = bm.MaxHP;
            bm.NowCP = bm.MaxCP;
            if (bm.IsEnemy)
            {
                bm.NowSP = 0;
            }
            bm.Reset(true);
            if (bm.IsView)
            {
                bm.ViewObject.RevivalAnimation();
            }
        }
        WorldData.PlayerData.AddItem(this.rewindItem.Id, -1, false);
        this.save();
        this.ChangeState(DungeonController.States.Battle);
    }
    /// <summary>
    /// Closes the floor: it clears the pending event, adds the floor's clear points and marks each
    /// active member's stage clear. For non-event dungeons it runs world time for the elapsed time,
    /// which may drop members, and then opens the clear panel.
    /// </summary>
    void stageClear()
    {
        ValbenixKPI.SendDungeonStageClear(dungeonData.DungeonName, (int)dungeonData.StageId);
        this.dungeonData.ClearNextEvent();

        this.dungeonData.AddClearPoint(this.dungeonData.ClearPoint);

        for (int i = 0; i < this.partyData.Members.Count; i++)
        {
            PartyManager.PartyData.PartyMember pm = this.partyData.Members[i];
            if ((pm != null) && pm.IsActive)
            {
                this.partyData.StageClear(pm.Who);
            }
        }
        //イベントダンジョンは次のフロアに進むたびに時間経過処理が呼ばれるため、ここでは時間処理をしない
        if (!this.IsEventDungeon)
        {
            // World time only runs when time has passed; pruned members also need the status
            // drawer rebuilt.
            if (this.dungeonData.ElapsedTime > 0.0f)
            {
                this.worldProc(this.dungeonData.ElapsedTime);

                WorldData.SetDisableSimleSavePC();

                this.UpdatePartyMembers();
                this.mainPanel.InitializeStatusDrawer();
            }
        }

        this.addStageClearPanel();
    }
    /// <summary>
    /// Polls once per frame until the guide closes, then retries the panel.
    /// </summary>
    IEnumerator waitGuideBeforeStageClearPanel()
    {
        while (WorldData.IsGuideView)
        {
            // ガイドを終了して１フレーム後にガイドが開くので、フレーム待ち
            yield return 0;
        }
        addStageClearPanel();
    }
    /// <summary>
    /// Tries in order: a FloorClear tutorial (re-calling this when closed), waiting for the guide,
    /// a delay panel for a skip-time event (re-calling this), the closing step directly for a solo
    /// final floor, then the event or regular clear panel. The panel hides other members' details
    /// when more than one member is active.
    /// </summary>
    void addStageClearPanel()
    {
        bool isHideOtherInformation = (this.partyData.ActiveMemberCount > 1) ? true : false;

        if (WorldData.TutorialInfo.Panel(WorldData.PlayerData, TutorialData.ID.FloorClear, this.addStageClearPanel))
        {
        }
        else if (WorldData.IsGuideView) // ガイドのコールチェーン中にパネル表示処理がきた場合、ガイドの表示やめないでよって話。
        {
            StartCoroutine(waitGuideBeforeStageClearPanel());
        }
        else if (ScheduleSystem.IsReservedEvent == false
                && GameSystem.Instance != null
                && GameSystem.Instance.ScheduleManager != null
                && GameSystem.Instance.ScheduleManager.IsSkipTimeEvent == true)
        {
            var scheduleManager = GameSystem.Instance.ScheduleManager;
            if (scheduleManager != null)//再起呼出パネルは遅延を挟む
            {
                scheduleManager.PrintDelayPanel(this.addStageClearPanel);
            }
        }
        else if (isHideOtherInformation == false && this.IsFinish)
        {
            this.stageClearPanelClosed();
        }
        else if (this.IsEventDungeon)
        {
            this.root.AddLimitedEventDungeonStageClearPanel(isHideOtherInformation, this.stageClearPanelClosed);
        }
        else
        {
            this.root.AddDungeonStageClearPanel(isHideOtherInformation, this.stageClearPanelClosed);
        }
    }
    /// <summary>
    /// Only the final floor moves on to the exp result here; for other floors nothing happens in
    /// this method.
    /// </summary>
    void stageClearPanelClosed()
    {
        if (this.IsFinish)
        {
            this.root.AddResultExpPanel();
        }
    }

    /// <summary>
    /// Members at zero HP are ended in the stored parties, then their slots and views are pruned by
    /// UpdatePartyMembers.
    /// </summary>
    void updateDeadEnd()
    {
        for (int i = 0; i < 4; i++)
        {
            PartyManager.PartyData.PartyMember pm = this.GetMember(i);
            if ((pm != null) && pm.IsEmptyHP)
            {
                WorldData.DungeonPartys.DeadEnd(pm.AnimalId);
            }
        }
        this.UpdatePartyMembers();
    }

    void initStageWidget()
    {
        this.mainPanel.SetTitleLabelText(this.dungeonData.StageName);

        this.updateStepGauge(false);
    }

    /// <summary>
    /// Shows Step out of StepMax; false jumps straight to the value, as used when building the
    /// stage widget.
    /// </summary>
    void updateStepGauge(bool isAnimation)
    {
        this.mainPanel.StepGauge.SetValue(this.dungeonData.Step, this.dungeonData.StepMax, isAnimation);
    }

    /// <summary>
    /// Advances the stored party to the next stage, refreshes the widget and resumes. NPCs that
    /// decide to leave are pruned, and one retire line per name, joined by newlines, is shown in a
    /// single alert. A tutorial shows on stage 6 of three areas, and the result is saved.
    /// </summary>
    public void ChangeNextStage()
    {
        this.partyData.ChangeNextStage();
        this.initStageWidget();
        this.changeIdleOrWalking();

        List<PartyManager.PartyData.PartyMember> leavePMs = this.PartyData.ThinkNextStageForNPC(true);
        if (leavePMs != null)
        {
            this.UpdatePartyMembers();
            this.root.MainPanel.InitializeStatusDrawer();

            string message = string.Empty;
            for (int i = 0; i < leavePMs.Count; i++)
            {
                PartyManager.PartyData.PartyMember pm = leavePMs[i];
                if (pm != null)
                {
                    if (!string.IsNullOrEmpty(message)) message += "\n";
                    message += string.Format(SystemTextExt.GetText(SystemText.DungeonRetireMessage), pm.FullName);
                }
            }

            this.root.AddAlertPanel(AbstractRoot.AlertType.Normal, message, new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.Close), this.gameObject, "alertCloseButtonClick"), SystemTextExt.GetText(SystemText.DungeonRetireTitle));
        }

        HumanData pd = WorldData.PlayerData;
        if (pd.NowArea.IsEqual(AreaName.dungeon_3_k) ||
            pd.NowArea.IsEqual(AreaName.dungeon_3_m) ||
            pd.NowArea.IsEqual(AreaName.dungeon_3_s))
        {
            if (dungeonData.StageId == 6)
            {
                WorldData.TutorialInfo.Panel(pd, TutorialData.ID.FirstStage6);
            }
        }

        save();
    }

    /// <summary>
    /// Marks the party data dirty before writing, so SaveDungeon stores the current party state.
    /// </summary>
    void save()
    {
        WorldData.DungeonPartys.IsChanged = true;
        WorldData.SaveDungeon();
    }

    /// <summary>
    /// Ends the run for the player's animal, saves and leaves, as used when the event id check
    /// fails.
    /// </summary>
    public void DeadEnd()
    {
        WorldData.DungeonPartys.DeadEnd(this.Player.AnimalId);
        this.save();
        this.ReturnEntranceArea();
    }

    /// <summary>
    /// True only once the last stage's steps are maxed.
    /// </summary>
    public bool IsFinish
    {
        get { return this.dungeonData.IsStepMax && this.dungeonData.IsFinalStage; }
    }

    /// <summary>
    /// Stops auto explore, clears the dungeon flag and action, then changes area. The scene load is
    /// skipped when sceneChange is false, which the event point path uses because pointRequestOK
    /// loads the scene later. A restrained or dead-view player is sent home.
    /// </summary>
    public void ReturnEntranceArea(bool sceneChange = true)
    {
        this.EndAutoExplore();

        var pd = WorldData.PlayerData;
        pd.SetDungeonFlag(false);
        pd.ResetAction();

        this.changeLinkArea(sceneChange);

        if (WorldData.PlayerData.IsHomeRestraint || WorldData.PlayerData.IsDeadViewPC)
        {
            WorldData.PlayerData.GoHome();
        }

        WorldData.FinishdAllEnemyPvP(); //仕事は攻め込まない
        WorldData.SetDisableSimleSavePC();
    }

    /// <summary>
    /// The final floor completes the dungeon; anything else only removes the player from it. An
    /// event dungeon with points leaves without loading a scene and sends the points, and
    /// pointRequestOK finishes the exit; otherwise skills are saved and the scene changes now.
    /// </summary>
    public void ResultFinished(int totalPoint)
    {
        if (this.IsFinish)
        {
            WorldData.Achievement.SetComplete(AchievementData.Kind.FirstDungeon);
            WorldData.DungeonPartys.Finish(this.Player.AnimalId);
        }
        else
        {
            WorldData.DungeonPartys.ExitPlayer();
        }

        if (IsEventDungeon && totalPoint > 0)
        {
            ReturnEntranceArea(false);
            GameSystem.Instance.SaveLocalEventPoint(totalPoint);
            StartPointRequest();
        }
        else
        {
            UserSkillWriteRequest.SaveSkill();
            this.ReturnEntranceArea();
        }
    }
    /// <summary>
    /// Runs after the point request succeeds: it saves skills and the player, resets draw waits,
    /// stores the current area and then loads that area's scene, in that order.
    /// </summary>
    protected override void pointRequestOK()
    {
        base.pointRequestOK();

        //スキルはPCのセーブ+通信
        UserSkillWriteRequest.SaveSkill();
        //PC
        WorldData.SavePC(true, false);
        //読み込みフラグ初期化
        WorldData.ResetWaitDraw();
        //セーブ・歴史などのためCurrentAreaに保存する。
        WorldData.SaveCurrentAreaName(playerData.NowArea);
        WorldData.LoadCurrentAreaScene();
    }

    void startStageClearEffect()
    {
        this.playSE("se_areaclear");
        this.root.AddSlideInEffectPanel(AbstractRoot.SlideInEffectType.StageClear, null, this.endStageClearEffect);
    }
    void endStageClearEffect()
    {
        this.stageClear();
    }

    /// <summary>
    /// Sets the area-clear BGM and plays the particle slide-in, which ends in stageClear().
    /// </summary>
    void startAreaClearEffect()
    {
        AreaData.EventBGM = "bgm_matchafter";
        this.playSE("se_dungeonclear");
        this.root.AddSlideInParticleEffectPanel(AbstractRoot.SlideInParticleEffectType.AreaClear, null, this.endAreaClearEffect);
    }
    void endAreaClearEffect()
    {
        this.stageClear();
    }

    /// <summary>
    /// Starts the pre-battle BGM and slide-in and switches to Wait; the effect's end callback
    /// clears the BGM and starts the fight.
    /// </summary>
    void startMonsterAppearEffect()
    {
        this.playSE("se_battlestart");
        AreaData.EventBGM = "bgm_matchbefore";
        this.root.AddSlideInEffectPanel(AbstractRoot.SlideInEffectType.MonsterAppear, endMonsterAppearAnimation, this.endMonsterAppearEffect);

        if (this.Imu != null) this.Imu.ViewObject.SurprisedAnimation();

        this.ChangeState(DungeonController.States.Wait);
    }
    void endMonsterAppearAnimation()
    {
    }
    void endMonsterAppearEffect()
    {
        AreaData.EventBGM = null;
        this.startMonsterBattle();
    }

    /// <summary>
    /// Same pattern as the monster intro; its end callback opens the Back or Move On alert.
    /// </summary>
    void startBossAppearEffect()
    {
        this.playSE("se_bosswarning");
        AreaData.EventBGM = "bgm_matchbefore";
        this.root.AddSlideInEffectPanel(AbstractRoot.SlideInEffectType.BossAppear, null, this.endBossAppearEffect);

        if (this.Imu != null) this.Imu.ViewObject.SurprisedAnimation();

        this.ChangeState(DungeonController.States.Wait);
    }
    /// <summary>
    /// The buttons call bossConfirmBackButtonClick and bossConfirmMoveOnButtonClick by method name.
    /// </summary>
    void endBossAppearEffect()
    {
        AreaData.EventBGM = null;
        this.root.AddAlertPanel(AbstractRoot.AlertType.Normal, SystemTextExt.GetText(SystemText.DungeonBossWarningMessage),
                                       new AlertPanel.ButtonParam[] {new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.Back), this.gameObject, "bossConfirmBackButtonClick"),
                                                                                        new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.DungeonBossMoveOn), this.gameObject, "bossConfirmMoveOnButtonClick")},
                                       SystemTextExt.GetText(SystemText.DungeonBossWarningTitle), true);
                                       WorldData.TutorialInfo.Panel(WorldData.PlayerData, TutorialData.ID.BeforeBoss);
    }

    /// <summary>
    /// Ends every active member of the player's stored party, then returns to the entrance area.
    /// </summary>
    void cannotExploreExitButtonClick()
    {
        this.playSE("se_ok");
        PartyManager.PartyData pd = WorldData.DungeonPartys.Find(HumanData.PlayerId);
        if (pd != null)
        {
            for (int i = 0; i < pd.Members.Count; i++)
            {
                PartyManager.PartyData.PartyMember member = pd.Members[i];
                if (member != null && member.IsActive)
                {
                    pd.DeadEnd(member.AnimalId);
                }
            }
        }
        ReturnEntranceArea();
    }

    /// <summary>
    /// Saves only when the item was used.
    /// </summary>
    public bool UseBoostItem(uint itemId)
    {
        if (this.dungeonData.UseBoostItem(playerData, itemId))
        {
            this.save();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Does nothing when already on. From Idle it starts walking immediately; in other states the
    /// flag takes effect at the next changeIdleOrWalking or endBattle.
    /// </summary>
    public void StartAutoExplore()
    {
        if (!GameSystem.Instance.IsAutoExplore)
        {
            GameSystem.Instance.SetEnableAutoExplore();
            GameSystem.Instance.SetSleepEnabled(false);
            this.mainPanel.ShowAutoExploreObject();
            if (this.IsIdle)
            {
                this.ChangeState(DungeonController.States.Walking);
            }
        }
    }

    /// <summary>
    /// Does nothing when already off. No state changes, so an ongoing walk keeps stepping until a
    /// cancel, an event or the last step stops it.
    /// </summary>
    public void EndAutoExplore()
    {
        if (GameSystem.Instance.IsAutoExplore)
        {
            GameSystem.Instance.SetDisableAutoExplore();
            GameSystem.Instance.SetSleepEnabled(true);
            this.mainPanel.HideAutoExploreObject();
        }
    }
}
