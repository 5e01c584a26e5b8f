/*
 * Runs one area scene: Initialize builds the tagged field objects, camera, lighting, ambients and
 * the character parent, and picks up any pending battle for the area. After that, worldProc is fed
 * elapsed seconds and advances the game clock, drives NPC thinking, swaps field backgrounds and
 * map parts, and updates the view of every animal in the area. The class also holds the area's
 * single current battle and a static queue of quest ids that opens guide and mission-detail panels
 * one at a time. Server save and ranking point requests retry through alert panels whose OK
 * buttons name methods on this game object. Initialize must run before worldProc, because it fills
 * fieldObjects, the camera and charactersParent.
 */
using UnityEngine;
using System.Collections.Generic;

public class AbstractController : MonoBehaviour
{
    /// <summary>
    /// Cached by GetInstance. It is static, so it outlives the scene object, but Unity's overloaded
    /// == reports a destroyed component as null, which makes GetInstance look the controller up
    /// again.
    /// </summary>
    private static AbstractController instance;

    /// <summary>
    /// Seconds of accumulated in-day time after which worldProc runs one of the two periodic NPC
    /// jobs in place of BackgroundNPC.
    /// </summary>
    private const float nextNPCSec = 0.5f;
    /// <summary>
    /// Decides which periodic job runs the next time npcSec reaches nextNPCSec; the two modes
    /// alternate.
    /// </summary>
    private enum backNPC {
        BusyArea = 0,
        Dungeon = 1,
    };
    private backNPC backMode = backNPC.BusyArea;
    /// <summary>
    /// Accumulates sec between periodic NPC jobs; reset to zero when the threshold is reached and
    /// whenever the game is paused.
    /// </summary>
    private float npcSec = 0.0f;

    protected List<Animal> characters = new List<Animal>();

    protected AreaCamera areaCamera = null;
    /// <summary>
    /// Static, so the player's zoom choice carries over to the next area controller; RefleshZoom
    /// copies it onto the camera.
    /// </summary>
    private static bool isCameraZoom = false;

    public static AbstractController GetInstance
    {
        get
        {
            // Looks up a GameObject named "AreaController" and takes its component; the result
            // stays null if that object or component is absent.
            if (instance == null) {
                GameObject root = GameObject.Find("AreaController");
                if (root != null)
                    instance = root.GetComponent<AbstractController>();
            }
            return instance;
        }
    }

    public AreaName CurrentArea
    {
        get { return WorldData.LoadCurrentAreaName; }
    }

    public string CurrentAreaName
    {
        get { return AreaData.GetAreaName(WorldData.LoadCurrentAreaName); }
    }

    public bool IsDungeon
    {
        get { return AreaData.IsDungeon(CurrentArea); }
    }

    public bool IsEventDungeon
    {
        get { return AreaData.IsEventDungeon(CurrentArea); }
    }

    public bool IsPvpArea
    {
        get { return AreaData.IsPvpArea(CurrentArea); }
    }

    public bool IsFomosArea
    {
        get { return AreaData.IsFomosArea(CurrentArea); }
    }

	public bool IsPremiumArea
	{
		get { return AreaData.IsPremiumArea(CurrentArea); }
	}

    public AreaCamera Camera
    {
        get { return areaCamera; }
    }

    public bool IsZoom
    {
        get { return isCameraZoom; }
    }

    public void ToggleZoom()
    {
        isCameraZoom = ! isCameraZoom;
        RefleshZoom();
    }

    /// <summary>
    /// Reads and writes the camera's zoom directly without changing the static preference, so the
    /// next RefleshZoom or ToggleZoom restores the stored choice.
    /// </summary>
    public bool ForceIsZoom
    {
        get { return areaCamera.IsZoom; }
        set { areaCamera.IsZoom = value; }
    }

    public void RefleshZoom()
    {
        areaCamera.IsZoom = IsZoom;
    }

    protected HumanData playerData { get { return WorldData.PlayerData; } }

    /// <summary>
    /// The order matters: the field and camera must exist before anything lights or zooms them, and
    /// charactersParent must exist before AddCharacter parents views under it. The final battle
    /// scan adopts a battle already stored for this area.
    /// </summary>
    public virtual void Initialize()
    {
        GameSystem.SetDisablePausePanel();

        initializeField();

        AmbientData.CreateAmbients( AmbientData.GetAreaData(CurrentArea), null );

        charactersParent = new GameObject("Characters").transform;

        ScanBattleData();
    }

    protected GameObject createUIRoot()
    {
        return ResourceLoad.Widget("UI Root");
    }

    protected void playSE(string fileName)
    {
        GameSystem.Instance.AudioManager.PlaySE(fileName);
    }

    protected void playAreaBGM()
    {
        // BGM is not started while a scene change is in progress.
        if (GameSystem.Instance.IsSceneChangeNow)
            return;

        GameSystem.Instance.AudioManager.PlayBGM(CurrentAreaBGM);
    }

    /// <summary>
    /// Resolved by precedence: event BGM, dead-view ghost, date, the rainy variant in
    /// dungeon_challenge1, then for outdoor areas the star-day track or a Cloudy, Rain or Snow
    /// track. Any other weather falls through to the day or night choice. Example: an outdoor area
    /// at night with weather not among those three returns GetAreaNightBGM, while the pre-start
    /// period counts as day.
    /// </summary>
    public string CurrentAreaBGM
    {
        get {
            if (AreaData.EventBGM != null)
                return AreaData.EventBGM; // イベントBGM

            if (WorldData.PlayerData.IsDeadViewPC)
                return "bgm_ghost";
            if (WorldData.PlayerData.IsDate)
                return "bgm_datemove";
            // In this dungeon the night BGM is never chosen; without rain it returns the day BGM
            // at any hour.
            if (CurrentArea == AreaName.dungeon_challenge1) {
                WeatherData.WeatherType weather = WorldData.CurrentWeather;
                if (weather == WeatherData.WeatherType.Rain)
                    return "bgm_dragondungeon_rainday";
                return AreaData.GetAreaBGM(CurrentArea);
            }

            if (AreaData.IsOutsideBGM(CurrentArea) ) {
                // 天気で屋外BGM変更
                if (WorldData.SaveData.Today.IsStarDay)
                    return "bgm_starday";

                WeatherData.WeatherType weather = WorldData.CurrentWeather;
                switch(weather) {
                case WeatherData.WeatherType.Cloudy:	return "bgm_cloudday";
                case WeatherData.WeatherType.Rain:		return "bgm_rainday";
                case WeatherData.WeatherType.Snow:		return "bgm_snowday";
                }
            }

            if (WorldData.SaveData.Today.IsBeforeStart || !WorldData.SaveData.Today.IsNight) {
                return AreaData.GetAreaBGM(CurrentArea);
            }

            return AreaData.GetAreaNightBGM(CurrentArea);
        }
    }

    protected void alertCloseButtonClick()
    {
        playSE("se_cancel");
    }

    protected void alertOKButtonClick()
    {
        playSE("se_ok");
    }

    /// <summary>
    /// Seconds of uninterrupted play, measured with Time.deltaTime; achievement and quest panels
    /// wait until it exceeds one second. It resets on a world pause, during events or skipping, and
    /// through ResetDelayTimerAchievementPanel.
    /// </summary>
    private float panelEnableTimer = 0;
    public void ResetDelayTimerAchievementPanel()	// 実績表示遅延タイマーのリセット
    {
        panelEnableTimer = 0;
    }
    /// <summary>
    /// Called by name from the critical-condition alert; it clears the pause set in worldProc
    /// before leaving for the title.
    /// </summary>
    private void goTitle()
    {
        GameSystem.Instance.IsPause = false;
        GameSystem.Instance.GoTitle();
    }

    /// <summary>
    /// Called once per tick with in-game seconds to add. A long chain of early returns stops time
    /// while saving, fading, paused, in a working motion, skipping, in a PvP area or while the
    /// world is paused. Of these, only the pause resets npcSec, and only the world pause resets the
    /// panel timer.
    /// </summary>
    protected void worldProc(float sec)
    {
        if (GameSystem.Instance.IsNowSaving)
            return;
        if (GameSystem.Instance.IsNowFade)
            return;
        if (GameSystem.Instance.IsPause) {
            npcSec = 0.0f;
            return;
        }
        if (WorldData.PlayerData.IsWorkingMotion)
            return;
        if (WorldData.IsSkipping)
            return;
            
        if (IsPvpArea)
            return;

        // ワールド一時停止中
        if (WorldData.IsPauseWorld) {
            panelEnableTimer = 0.0f;
            return;
        }

        // In a Fomos area the method returns here on every call, so time never advances. Unless
        // boosted, an alert naming the link area is added, and its OK runs
        // expelAreaFomosOKButtonClick by name.
        if (IsFomosArea) {
            // PC死亡していたら即座に戻る
            playerData.UpdateViewPC();
            if (! WorldData.IsBoost)
                AbstractRoot.Find().AddAlertPanel(
                    AbstractRoot.AlertType.Normal,
                    string.Format(SystemText.ExpelAreaFomosConfirm.GetText(), this.LinkAreaName),
                    new AlertPanel.ButtonParam(SystemText.OK.GetText(),
                                               this.gameObject,
                                               "expelAreaFomosOKButtonClick",
                                               true,
                                               AtlasImage.button_foot_green),
                    null,
                    true
                );
            return;
        }
        else if (WorldData.PlayerData.IsTraveler && WorldData.PlayerData.IsCriticalCondition) {
            GameSystem.Instance.IsPause = true;
            AbstractRoot.Find().AddAlertPanel(
                AbstractRoot.AlertType.Normal,
                SystemText.GoBackTitle.GetText(),
                new AlertPanel.ButtonParam(SystemText.OK.GetText(),
                                           this.gameObject,
                                           "goTitle",
                                           true,
                                           AtlasImage.button_foot_green),
                null,
                true
            );
            return;
        }
        else {
            // ---実績表示
            if (WorldData.PlayerData.IsEvent || WorldData.IsSkipping) {
                panelEnableTimer = 0;
            }
            else {
                panelEnableTimer += Time.deltaTime;
                // Example: at 60 frames per second, deltaTime is about 0.0167, so panels start
                // after about 61 frames. The timer is not reset once it passes, so each following
                // call shows one more queued achievement.
                if (panelEnableTimer > 1.0f) {	// 実績表示遅延時間（会話と出来事の重なり防止）
                    if (WorldData.Achievement.IsWaitView) {
                        // Only the head of the wait list is shown per call. It is removed only
                        // after its panel is added, which keeps a later achievement from being
                        // skipped.
                        AchievementData.Kind kind = WorldData.Achievement.WaitViewList[0];	// 実績獲得
                        AbstractRoot.Find().AddAchievementGetPanel(kind, null);
                        WorldData.Achievement.RemoveWaitView(kind);							// 表示完了

                        WorldData.TutorialInfo.GetAchievement(WorldData.PlayerData, kind);
                    }
                    else {
                        // クエストパネルの更新
                        nextmissionPanel();

                        // 実績表示中でなければチュートリアル進行
                        if (! IsOpenMissionPanel && WorldData.PlayerData.IsView && WorldData.PlayerData.IsManual)
                            WorldData.TutorialInfo.GetItem( WorldData.PlayerData );
                    }

                    // An achievement or quest panel may have paused the game; stopping here keeps
                    // the clock from advancing behind it.
                    if (GameSystem.Instance.IsPause)
                        return;
                }
            }
        }

        ScheduleSystem sm = GameSystem.Instance.ScheduleManager;
        if (sm.IsSkipTimeEvent)
            return;

        // ブースト状態解除
        if (isAlreadyBoost && !WorldData.IsBoost) {
            isAlreadyBoost = false;
            this.ReloadMapParts();
        }

        // あとは時間進行
        GameDate before = WorldData.SaveData.Today;
        WorldData.SaveData.IsChanged = true;
        // Captured before the step, so the call that moves the date out of the pre-start state
        // still does not run ExecuteNPC.
        bool b_dateStart = before.IsBeforeStart; 
        
        // When AddSec returns true, one koku step is taken and the hourly work runs: weather on a
        // NextHour result, field and lighting refresh, NPC execution unless the step crossed into
        // a new day, and schedule checks.
        bool isNextDay = before.AddSec(sec);
        if (isNextDay) {
            GameDate.Result result = before.StepKoku(1);
            if ((result & GameDate.Result.NextHour) == GameDate.Result.NextHour)
                WorldData.UpdateWeathers();
 
            // Atmosphereのパフォーマンスがひどいので、旧ライティング処理に変更
            updateField();
            if( areaCamera != null ) {
				bool bUpdateLight = !WorldData.IsSkipping;
                areaCamera.RefleshLightSetting(bUpdateLight);
            }

            if ((result & GameDate.Result.NextDay) != GameDate.Result.NextDay) {
                if (!b_dateStart) ThinkNPC.ExecuteNPC();
            }
            // スケジュール確認
            GameSystem.Instance.ScheduleManager.Check(WorldData.SaveData.Today);
            GameSystem.Instance.ScheduleManager.PrintDelayPanel(null);

            // お昼
            if (before.IsAfternoon && before.ValueKoku == 0) {	// 12時
                HumanData player = WorldData.PlayerData;
                if (player != null && !player.IsCriticalCondition) {
                    if (player.IsTodayFight)
                        WorldData.TutorialInfo.Panel(player, TutorialData.ID.PubBattle, null, true);
                }
            }
        }
        else {
            // Example with sec 0.2 per call: 0.2 and 0.4 run BackgroundNPC, 0.6 runs EscapeNPC and
            // resets, and the next threshold runs SilentDungeon. BackgroundNPC is skipped on
            // threshold calls.
            npcSec += sec;
            if (npcSec >= nextNPCSec) {
                npcSec = 0.0f;
                switch(backMode) {
                case backNPC.BusyArea:
                    backMode = backNPC.Dungeon;
                    ThinkNPC.EscapeNPC();
                    break;
                case backNPC.Dungeon:
                    backMode = backNPC.BusyArea;
                    WorldData.DungeonPartys.SilentDungeon();
                    break;
                default:
                    break;
                }
            }
            else {
                ThinkNPC.BackgroundNPC();
            }
        }

        // 主人公手動行動チェック
        if (!GameSystem.Instance.IsJumpGuard && !WorldData.PlayerData.IsManual && WorldData.PlayerData.UpdateActionNPC(false)) {
            WorldData.PlayerData.UpdateTimer(WorldData.SaveData.Today);
        }

        // Iterates from the end because a view update may add or remove animals. idList records
        // every id already handled, so the index can be recovered after the list changes.
        List<AnimalData> list = WorldData.CurrentAreaAnimals;
        List<uint> idList = new List<uint>();
        for (int i=list.Count-1; i>=0; i--) {
            // An update may pause the world; the remaining animals wait until the next call.
            if (WorldData.IsPauseWorld) break;

            AnimalData data = list[i];
            if (data != null) {
                int oldNum = list.Count;

                idList.Add(data.AnimalId);
                if (data.IsPlayer)
                    data.UpdateViewPC();
                else
                    data.UpdateViewMove();

                // Animals appended during an update sit above i and would not be visited anyway;
                // recording their ids keeps them out of the recovery search below.
                if (oldNum < list.Count) {
                    for (int j = oldNum; j < list.Count; j++)
                        idList.Add(list[j].AnimalId);
                }
                else if (list.Count < oldNum) {
                    i = list.Count;
                    for (int j = list.Count - 1; j >= 0; j--) {
                        uint id = list[j].AnimalId;
                        if (idList.FindIndex(e => id == e) >= 0)
                            i = j;
                    }
                }
            }
        }
    }

    // 移動先となるエリアを調べる
    public static AreaName GetLinkAreaName(AreaName areaName)
    {
        // Returns the first adjoining area from the enumeration, or unknown when there is none.
        foreach (AreaName area in LinkAreaData.GetAdjoin(areaName))
            return area;
        return AreaName.unknown;
    }
    protected void changeLinkArea(bool sceneChange = true)
    {
        AreaName area = GetLinkAreaName(CurrentArea);
        WorldData.PlayerData.ChangeCurrentArea(area, sceneChange);
    }

    public AreaName LinkArea
    {
        get { return GetLinkAreaName(CurrentArea); }
    }
    public string LinkAreaName
    {
        get { return AreaData.GetAreaName(GetLinkAreaName(CurrentArea)); }
    }

    protected void expelAreaFomosOKButtonClick()
    {
        // Rechecks the player's area, so a click on a stale alert after the player has left does
        // nothing.
        if (AreaData.IsFomosArea(playerData.NowArea)) {
            playSE("se_ok");
            changeLinkArea();
        }
    }

    protected GameObject field = null;
    protected WeatherData.Background currentFieldBG;
    /// <summary>
    /// Scene objects grouped by tag string, filled once in initializeField; null until then.
    /// </summary>
    protected Dictionary<string, GameObject[]> fieldObjects = null;

    /// <summary>
    /// Returns null when the map is not built yet or the tag has no entry; GetFieldObject takes the
    /// first object of a non-empty array.
    /// </summary>
    public GameObject[] GetFieldObjects(WorldData.Tag tag)
    {
        if (fieldObjects != null) {
            string key = WorldData.TagToString(tag);
            if (fieldObjects.ContainsKey(key))
                return fieldObjects[key];
        }
        return null;
    }
    public GameObject GetFieldObject(WorldData.Tag tag)
    {
        GameObject[] objs = GetFieldObjects(tag);
        if (objs != null && objs.Length > 0)
            return objs[0];
        return null;
    }

    protected GameObject[] mapParts { get { return GetFieldObjects(WorldData.Tag.MapParts); } }
    /// <summary>
    /// Country level and day last used for map parts; updateField reloads the parts when either
    /// differs.
    /// </summary>
    protected int currentCountryLevel;
    protected int currentDay;

    /// <summary>
    /// The camera, lights and object components are set up only when a Field-tagged object exists.
    /// An existing AreaCameraSettings component is reused without being reinitialized.
    /// </summary>
    protected virtual void initializeField()
    {
        fieldObjects = new Dictionary<string, GameObject[]>();
        if (fieldObjects != null) {
            foreach (string s in WorldData.TagStrings)
                fieldObjects.Add(s, GameObject.FindGameObjectsWithTag(s));
        }
    
        field = GetFieldObject(WorldData.Tag.Field);
        if (field != null) {
            AreaCameraSettings settings = this.gameObject.GetComponent<AreaCameraSettings>();
            if (settings == null) {
                settings = this.gameObject.AddComponent<AreaCameraSettings>();
                settings.Initialize( CurrentArea );
            }

            GameObject o = AreaCamera.Create();
            if (o != null) {
                areaCamera = o.GetComponent<AreaCamera>();
                if (areaCamera != null) {
                    // The field's own light is preferred. The camera's built-in light is destroyed
                    // when the field has one; otherwise it is enabled and used.
                    Light directionalLight = field.GetComponentInChildren<Light>();
                    if (directionalLight != null) {
                        areaCamera.SetDirectionalLight(directionalLight);
                    }
                    Light light = areaCamera.GetComponentInChildren<Light>();
                    if (light != null) {
                        if (directionalLight != null) {
                            Destroy( light.gameObject );
                        } else {
                            areaCamera.SetDirectionalLight(light);
                            light.enabled = true;
                        }
                    }
                }
            }

            foreach (GameObject obj in GetFieldObjects(WorldData.Tag.Fish))
                obj.AddComponent<FishMove>();

            foreach (GameObject obj in GetFieldObjects(WorldData.Tag.MapItem))
                obj.AddComponent<LookAtCamera>();

            // Runs before the camera's Initialize, so the active background's light is already
            // assigned to the camera.
            updateField();

            if( areaCamera != null ) {
                areaCamera.Initialize(AreaCamera.GetCameraType(), settings);
                RefleshZoom();
            }
        }
    }

    /// <summary>
    /// Changes are applied only when the background or the country level and day differ from the
    /// cached values, so calling this every hour is cheap.
    /// </summary>
    protected void updateField()
    {
        if (field == null)
            return;

        WeatherData.Background bg = WorldData.CurrentBackground;
        if (currentFieldBG != bg) {
            currentFieldBG = bg;
            // Each background is a child of the field named after the lowercased enum name. Only
            // the current one is activated, and its light, if any, becomes the directional light.
            foreach (WeatherData.Background value in System.Enum.GetValues(typeof(WeatherData.Background))) {
                string s = value.ToString().ToLower();
                Transform tr = field.transform.Find(s);
                if (tr != null) {
                    bool mode = bg == value;
                    tr.gameObject.SetActive(mode);
                    if (mode) {
                        Light light = tr.GetComponentInChildren<Light>();
                        if (light != null)
                            areaCamera.SetDirectionalLight(light);
                    }
                }
            }
        }

        int country = WorldData.SaveData.CurrentCountryLevel;
        int day = WorldData.SaveData.Today.ValueDay;
        if (currentCountryLevel != country || currentDay != day) {
            currentCountryLevel = country;
            currentDay = day;
            ReloadMapParts();
        }
    }

    /// <summary>
    /// Set by ReloadMapParts and cleared in worldProc once the boost ends.
    /// </summary>
    bool isAlreadyBoost = false;
    public void ReloadMapParts()
    {
        if (mapParts != null) {
            bool isBoost;
            foreach (GameObject obj in mapParts) {
                // Visibility depends on the part's name, the current country level and the day;
                // isBoost reports whether this part belongs to a boost state.
                bool isActive = MapPartsData.IsActive(obj.name, WorldData.SaveData.CurrentCountryLevel, WorldData.SaveData.Today.ValueDay, out isBoost);
                obj.SetActive(isActive);

                if (isBoost)
                    isAlreadyBoost = true;
            }
        }
    }

    protected Transform charactersParent = null;
    public Transform CharactersParent { get { return charactersParent; } }

    public int CharactersCount { get { return characters.Count; } }
    /// <summary>
    /// Spawns the view class matching the tribe at SubspacePosition1, parents it under
    /// charactersParent and tracks it. Null data or an unlisted tribe returns null, and nothing is
    /// tracked.
    /// </summary>
    public Animal AddCharacter(AnimalData data)
    {
        if (data != null) {
            Vector3 pos = GameSystem.SubspacePosition1;

            Animal animal;
            switch (data.Tribe) {
            case AnimalData.TribeCode.Human:    animal = Human.Create(data.GetHuman, pos, addCharacterFinished); break;
            case AnimalData.TribeCode.Imu:      animal = Imu.Create(data.GetImu, pos, addCharacterFinished); break;
            case AnimalData.TribeCode.Mofu:     animal = Mofu.Create(data.GetMofu, pos, addCharacterFinished); break;
            case AnimalData.TribeCode.SacredBeast:      animal = Beast.Create(data.GetBeast, pos, addCharacterFinished); break;
            case AnimalData.TribeCode.Lada:     animal = Lada.Create(data.GetLada, pos, addCharacterFinished); break;
            case AnimalData.TribeCode.Monster:  animal = Monster.Create(data.GetMonster, pos, addCharacterFinished); break;
            case AnimalData.TribeCode.Steward:  animal = Steward.Create(data.GetSteward, pos, addCharacterFinished); break;
            case AnimalData.TribeCode.Dragon:   animal = Dragon.Create(data.GetDragon, pos, addCharacterFinished); break;
            default:                            animal = null; break;
            }

            if (animal != null) {
                animal.transform.parent = charactersParent;
                characters.Add(animal);
                return animal;
            }
        }
        return null;
    }

    /// <summary>
    /// Hook passed to each Create call; empty here so subclasses can react when a view finishes
    /// loading.
    /// </summary>
    protected virtual void addCharacterFinished( AnimalData data ) { }

    protected void addPlayer()
    {
        if (playerData != null) {
            AddCharacter(playerData);
        }
    }

    /// <summary>
    /// With a view, the view is dropped from the tracked list, destroyed with a delay only when
    /// destroyFlag is set, and unlinked from the data. Without a view, the pending draw request is
    /// cancelled.
    /// </summary>
    public void EraseAnimalView(AnimalData data, bool destroyFlag)
    {
        if (data.ViewObject != null) {
            Animal animal = characters.Find(c => c == data.ViewObject);
            if (animal != null) {
                characters.Remove(animal);
                if( destroyFlag ) {
                    data.ViewObject.SetDelayDestroyMyself();
                }
            }
            data.ViewObject = null;
        } 
        else {
            WorldData.CancelWaitDraw(data);
        }
    }

    protected bool isExistBattlePanel { get { return battlePanel != null; } }
    protected GameObject battlePanel = null;
    private BattleData currentBattleData = null;
    public BattleData CurrentBattleData { get { return currentBattleData; } }
    /// <summary>
    /// Only one battle is held at a time, and only a battle belonging to this area is adopted; its
    /// members are cleaned when it is taken over.
    /// </summary>
    private void setCurrentBattleData(BattleData value)
    {
        // 今のバトルがまだ終了していない場合は変更できない
        if (currentBattleData != null)
            return;

        if (value == null)
            return;

        // エリアが違う場合は対象外
        if (! AreaNameExt.IsEqual(value.Area, CurrentArea))
            return;

        currentBattleData = value;
        value.CleanMembers();
    }

    public void RemoveBattle()
    {
        if (currentBattleData != null) {
            WorldData.RemoveBattle(currentBattleData.BattleId);
            currentBattleData = null;
        }
    }
    /// <summary>
    /// Returns whether a battle is held after the scan, including one that was already held before
    /// the call.
    /// </summary>
    public bool ScanBattleData()
    {
        if (currentBattleData == null) {
            BattleData result = WorldData.ScanBattleByArea(CurrentArea);
            if (result != null) {
                setCurrentBattleData(result);
            }
        }
        return (currentBattleData != null);
    }

    /// <summary>
    /// Returns the existing battle without creating a new one when one is already held.
    /// </summary>
    protected BattleData createBattle(MatchData.Group match, GamePoint[] points)
    {
        if (currentBattleData == null) {
            BattleData result = WorldData.CreateBattle(match, CurrentArea, points);
            if (result != null) {
                setCurrentBattleData(result);
            }
        }
        return currentBattleData;
    }

    protected virtual void startBattle()
    {
        if (currentBattleData != null) {
            switch (currentBattleData.MatchGroup) {
            case MatchData.Group.KnightT:
            case MatchData.Group.ChooseT:
            case MatchData.Group.StrikerL:
            case MatchData.Group.DDCup:
            case MatchData.Group.VsDragon:
            case MatchData.Group.DungeonBoss:
            case MatchData.Group.EventDungeonBoss:
            case MatchData.Group.Pre1DungeonBoss:
            case MatchData.Group.Pre2DungeonBoss:
            case MatchData.Group.Pre3DungeonBoss:
            case MatchData.Group.Pre4DungeonBoss:
                // For these tournament and boss groups, non-player humans may equip an amulet.
                // Current HP rises by the MaxHP gain: MaxHP 100 to 120 takes NowHP from 80 to 100.
                foreach (BattleMember member in currentBattleData.Members) {
                    AnimalData animalData = member.Data;
                    if (animalData != null && animalData.IsHuman) {
                        HumanData humanData = animalData.GetHuman;
                        if (humanData != null && (! humanData.IsPlayer)) {
                            int before = member.MaxHP;
                            if (humanData.SelectAmulet()) {
                                member.NowHP += member.MaxHP - before;
                            }
                        }
                    }
                }
                break;
            default:
                // In every other match group, non-player humans fight without their hand amulet.
                foreach (BattleMember member in currentBattleData.Members) {
                    AnimalData animalData = member.Data;
                    if (animalData != null && animalData.IsHuman) {
                        HumanData humanData = animalData.GetHuman;
                        if (humanData != null && (! humanData.IsPlayer)) {
                            humanData.RemoveHandAmulet();
                        }
                    }
                }
                break;
            }

            // The battle panel is added once; later calls reuse the existing one.
            if (battlePanel == null) {
                battlePanel = AbstractRoot.Find().AddBattlePanel(currentBattleData);
            }
        }
    }
    protected virtual void endBattle()
    {
        if (currentBattleData != null) {
            // The member objects are taken before RemoveBattle clears currentBattleData.
            List<Animal> objList = currentBattleData.MemberObjects;
            RemoveBattle();

            // Monsters are removed from the world and destroyed; every other member returns to
            // dungeon, no-state or area behaviour depending on the area kind.
            foreach (Animal anim in objList) {
                if (anim.Data.IsMonster) {
                    WorldData.RemoveAnimal(anim.Data);
                    Destroy(anim.gameObject);
                }
                else if (IsDungeon) {
                    anim.ChangeDungeonState();
                }
                else if (IsPvpArea) {
                    anim.ChangeNoneState();
                }
                else {
                    anim.ChangeAreaState();
                }
            }
        }
    }

    /// <summary>
    /// Static queue of quest ids, kept across controllers; the head is the current quest. Null
    /// means empty.
    /// </summary>
    private static List<uint> questList = null;
    public static void ResetQuestList()
    {
        questList = null;
    }

    /// <summary>
    /// Zero stands for no quest.
    /// </summary>
    private uint currentQuestId { get {
        return (questList == null || questList.Count <= 0) ? 0 : questList[0];
    } }
    /// <summary>
    /// Callers reach this only while currentQuestId is non-zero, so the list exists.
    /// </summary>
    private void removeCurrentQuest()
    {
        questList.Remove(currentQuestId);
    }

    private GameObject missionPanel = null;
    public bool IsOpenMissionPanel
    {
        get { return (missionPanel != null); }
    }

    public void AddQuestList(uint questId)
    {
        if (questList == null)
            questList = new List<uint>();

        if (! questList.Contains(questId)) {
            questList.Add(questId);
        }
    }

    private void closeMissionPanel()
    {
        removeCurrentQuest();
        nextmissionPanel();
    }

    /// <summary>
    /// Waits while a panel, talk, daily angel, login bonus, working motion or event is active. It
    /// opens a guide panel, else a detail panel, else drops the head quest and retries. Each retry
    /// removes one id, so the chain ends when a panel opens or the queue empties.
    /// </summary>
    private void nextmissionPanel()
    {
        if (missionPanel != null ||
            WorldData.IsTalk ||
            WorldData.IsDailyAngel ||
            WorldData.IsLoginBonus ||
            WorldData.PlayerData.IsWorkingMotion ||
            WorldData.PlayerData.IsEvent
        ) {
            return;
        }

        if (currentQuestId != 0) {
            bool opened = openMissionGuidePanel();
            if (! opened) {
                if (! openMissionDetailsPanel()) closeMissionPanel();
            }
        }
    }

    /// <summary>
    /// Moving the quest to the front makes it current, so closing its panel removes the quest the
    /// panel was shown for.
    /// </summary>
    private void changeCurrentQuest( uint curQ )
    {
        int index = questList.FindIndex(q => (q == curQ));

        if (index > 0) {
            questList.Remove(curQ);
            questList.Insert(0, curQ);
        }
    }

    /// <summary>
    /// Done guides of completed quests take priority over pre-guides of current quests, and only
    /// quests in the queue count. A guide id of zero means the quest has none.
    /// </summary>
    private bool openMissionGuidePanel()
    {
        if (missionPanel == null && questList != null && questList.Count > 0) {
            uint id = 0;
            List<QuestData.Finished> finisheds = WorldData.PlayerData.ListCompletedQuest;
            if (finisheds != null) {
                QuestData.Finished f = finisheds.Find(k => (k.DoneGuideId != 0 && questList.FindIndex(q => (q == k.QuestID)) >= 0));
                if (f != null) {
                    id = f.DoneGuideId;
                    changeCurrentQuest( f.QuestID );
                }
            }
            if (id == 0) {
                List<QuestData.Current> currents = WorldData.PlayerData.ListCurrentQuest;
                if (currents != null) {
                    QuestData.Current c = currents.Find(k => (k.PreGuideId != 0 && questList.FindIndex(q => q == k.QuestID) >= 0));
                    if (c != null) {
                        id = c.PreGuideId;
                        changeCurrentQuest( c.QuestID );
                    }
                }
            }

            if (id != 0) {
                missionPanel = AbstractRoot.Find().AddGuidePanel(id, new AbstractPanel.CloseDelegate(closeMissionGuidePanel));
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// After a guide closes, the same quest may still show its tutorial details; otherwise it is
    /// dropped and the next one is tried.
    /// </summary>
    private void closeMissionGuidePanel()
    {
        missionPanel = null;
        if (! openMissionDetailsPanel()) {
            closeMissionPanel();
        }
    }

    /// <summary>
    /// Only current quests in tutorial mode get a details panel; auto-move and close both lead back
    /// to closeMissionDetailsPanel.
    /// </summary>
    private bool openMissionDetailsPanel()
    {
        if (missionPanel == null) {
            List<QuestData.Current> currents = WorldData.PlayerData.ListCurrentQuest;
            QuestData.Current q = (currents == null) ? null : currents.Find( c => (c.QuestID == currentQuestId));
            if (q != null && q.Mode == MasterQuest.Mode.Tutorial) {
                missionPanel = AbstractRoot.Find().AddMissionDetailsPanel(q, false, null,
                    new MissionDetailsPanel.AutoMoveDelegate( closeMissionDetailsPanel ),
                    new AbstractPanel.CloseDelegate( closeMissionDetailsPanel ),
                    false);

                return true;
            }
        }
        return false;
    }

    private void closeMissionDetailsPanel()
    {
        missionPanel = null;
        closeMissionPanel();
    }

    protected void startServerSave()
    {
        GameSystem.Instance.StartSaveProc(
            new GameSystem.SaveSuccessCB(serverSaveOK),
            new GameSystem.SaveErrorCB(serverSaveNG),
            true, true);
    }

    protected void serverSaveOK()
    {
    }

    /// <summary>
    /// On failure, an alert offers a retry through saveRetryOKButtonClick, called by name.
    /// </summary>
    protected void serverSaveNG()
    {
        AbstractRoot.Find().AddAlertPanel(
            AbstractRoot.AlertType.Normal,
            SystemTextExt.GetText(SystemText.CommunicationError),
            new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.OK),
                                       this.gameObject,
                                       "saveRetryOKButtonClick",
                                       true,
                                       AtlasImage.button_foot_green),
            null, true);
    }

    protected void saveRetryOKButtonClick()
    {
        // A retry is started only when no save is running, so repeated clicks do not start
        // overlapping saves.
        if (! GameSystem.Instance.IsNowSaving) {
            startServerSave();
            playSE("se_ok");
        }
    }

    /// <summary>
    /// First step of the point upload: success runs StartPointRequest, and failure shows an alert
    /// whose OK repeats this step.
    /// </summary>
    public RankingData StartEnablePointRequest()
    {
        return RankingData.EnablePointRequest(
                        new RankingData.OkCB(enablePointRequestOK),
                        new RankingData.NgCB(enablePointRequestNG));
    }

    protected void enablePointRequestOK()
    {
        StartPointRequest();
    }

    protected void enablePointRequestNG()
    {
        AbstractRoot.Find().AddAlertPanel(
            AbstractRoot.AlertType.Normal,
            SystemTextExt.GetText(SystemText.CommunicationError),
            new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.OK),
                                       this.gameObject,
                                       "eventPointRetryOKButtonClick",
                                       true,
                                       AtlasImage.button_foot_green),
            null, true);
    }

    protected void eventPointRetryOKButtonClick()
    {
        StartEnablePointRequest();
        playSE("se_ok");
    }

    /// <summary>
    /// Sends the locally stored event points only when positive; it returns null without a request
    /// otherwise. Local points are reset only after the server accepts them.
    /// </summary>
    public RankingData StartPointRequest()
    {
        int point = GameSystem.Instance.LoadLocalEventPoint();
        if (point > 0) {
            return RankingData.PointRequest((uint)point,
                            new RankingData.OkCB(pointRequestOK),
                            new RankingData.NgCB(pointRequestNG));
        }
        return null;
    }

    protected virtual void pointRequestOK()
    {
        GameSystem.Instance.ResetLocalEventPoint();
    }

    protected void pointRequestNG()
    {
        AbstractRoot.Find().AddAlertPanel(
            AbstractRoot.AlertType.Normal,
            SystemTextExt.GetText(SystemText.CommunicationError),
            new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.OK),
                                       this.gameObject,
                                       "pointRetryOKButtonClick",
                                       true,
                                       AtlasImage.button_foot_green),
            null, true);
    }

    protected void pointRetryOKButtonClick()
    {
        StartPointRequest();
        playSE("se_ok");
    }

    protected void checkLoginBonus()
    {
        AbstractRoot.Find().AddLoginBonusPanel(false, new LoginBonusPanel.FinishedDelegate(loginBonusFinished));
    }

    /// <summary>
    /// After the login bonus, at most one active info notice the player has not seen is shown, and
    /// its id is saved so it is not shown again.
    /// </summary>
    protected void loginBonusFinished( LoginbonusData loginbonusData )
    {
        List<uint> noticeList = GameSystem.Instance.GetNoticeInfo();
        MasterLocalNotice record = Master.GetNoticeRecord(f => (f.GetCategory == MasterLocalNotice.CategoryType.Info &&
                                                                f.IsActiveDate && (! noticeList.Contains(f.NoticeId))));
        if (record != null) {
            AbstractRoot.Find().AddNoticeInfoPanel(record, null);
            GameSystem.Instance.SaveNoticeInfo(record.NoticeId);
        }
    }
}
