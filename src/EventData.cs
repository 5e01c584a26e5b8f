/*
 * Runs one scripted event scene. Awake loads a JSON script of numbered blocks, trying an "_ex"
 * variant first for premium players, hooks an end callback onto each legacy Animation clip, and
 * disables and backs up the event cameras in the static ExEvent helper. Start pauses the world's
 * animals and places the event. Each Update then waits for fades and actor model loading, steers
 * camera and actor facing through ExEvent, and feeds blocks from the front of listScript to
 * executeScript until one returns a positive wait. executeScript resolves the block's Target into
 * tmpTarget, gates the block on Scene and Need, then applies Mode, Play, Speak, Function, Camera,
 * sound, effect, face, motion, hand and table keys in a fixed order. An End, Panel or Next key, a
 * vote the player must cast, or more than a second with no clip playing and no key wait reaches
 * eventEnd, which settles food, feelings and per-event outcomes, resumes the pauses, reports to
 * AreaController and destroys the object.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public partial class EventData : MonoBehaviour
{
    // 実行するときに指定するスクリプト名。イベント終了時にAreaControllerにどのイベントが終了したかを伝えるために必要。
    public ScheduleSystem.EventLabel EventID;

    /// <summary>
    /// Base name of the script under Events/ that Awake loads through initialyze, with the language
    /// footer appended. When it is empty, listScript stays null, Update never enters its script
    /// branch, and nothing in this class ends the event by itself.
    /// </summary>
    public string ScriptFileName = "evtTest";

    // 人間でなくても実行可能にするように
    public EventActor[] Actor3 = new EventActor[1];
    /// <summary>
    /// Slots that blocks select with the Camera key plus the area offset from cameraNo. Awake
    /// disables every slot, and analyzeCamera enables only the chosen one. ExEvent keeps its
    /// per-camera lists aligned with these indices, null slots included.
    /// </summary>
    public Camera[] Cameras = new Camera[2];

    /// <summary>
    /// Name of a child of the field object. Start copies that child's position and rotation onto
    /// this event so the authored layout lands there. An empty name, or no field or child found,
    /// leaves the transform as placed.
    /// </summary>
    public string CenterObjectName;

    /// <summary>
    /// Target frame rate, used in debug mode only. Update writes it to Application.targetFrameRate
    /// whenever it differs from the value last applied, so it can be changed live from the
    /// Inspector. -1 is the platform default.
    /// </summary>
    [Space(15f)]
    [Range(-1f, 180f)]
    [Tooltip("デバッグ時限定でfpsを変更できます。\n変更範囲：-1～180 デフォルトフレームレート：-1\nスタンドアロン/無制限\nモバイル/機種依存")]
    public int changeFps = -1;
    /// <summary>
    /// Last frame rate pushed. Because it starts at -1, the default changeFps causes no write on
    /// the first frame.
    /// </summary>
    int nowfps = -1;
    /// <summary>
    /// Frame-rate text refreshed about every half second in debug mode. OnGUI shows it first.
    /// </summary>
    string fpsMessage = string.Empty;
    /// <summary>
    /// Block keys of the loaded script, sorted the same way as listScript, so
    /// blockValue[nowBlockNo] names the block that executeScript is running in debug mode.
    /// </summary>
    List<int> blockValue = new List<int>();
    /// <summary>
    /// Scratch list that OnGUI refills on every call; debugOnGUIListString empties it after
    /// drawing.
    /// </summary>
    List<string> DebugMessage = new List<string>();
    /// <summary>
    /// Error text shown in debug mode. ErrorMessageShare appends to it, and executeScript clears it
    /// at the start of each debug block, so it holds only the current block's messages.
    /// </summary>
    [Space(15f)]
    public string DebugErrorMes = string.Empty;
    /// <summary>
    /// Resource path of the loaded script in brackets, set only in debug mode.
    /// </summary>
    string DebugEventName = string.Empty;
    /// <summary>
    /// Key and value lines of the block last run. It is rebuilt per block in debug mode and visible
    /// both on screen and in the Inspector.
    /// </summary>
    [TextArea(2, 30)]
    public string DebugEventBlock = string.Empty;
    /// <summary>
    /// Area-dependent offset added to every Camera index. -1 means it has not been fetched yet;
    /// cameraNo reads it from AreaData on first use and keeps it.
    /// </summary>
    int cameraType = -1;

    // 仮のfps表示システムです。
    int frameCount = 0;
    /// <summary>
    /// Real time of the last FPS refresh. It uses Time.realtimeSinceStartup, so time scale does not
    /// skew the figure.
    /// </summary>
    float prevTime = 0.0f;

    /// <summary>
    /// Number of blocks run in debug mode, used as the index into blockValue. It advances only
    /// while debug mode is on.
    /// </summary>
    int nowBlockNo;
    /// <summary>
    /// Table each diner was served at, keyed by ID. putFoodOnTable fills it, and the sitdown_eat
    /// handlers consume plates from it. eventEnd has living diners eat whatever is left, then
    /// clears it.
    /// </summary>
    Dictionary<uint, ZoneTable> listFoodTables;
    /// <summary>
    /// Remaining script blocks in ascending key order, each mapping Keys to raw string values.
    /// Update removes blocks from the front. Null means no script was loaded or the event has
    /// ended.
    /// </summary>
    List<Dictionary<Keys, string>> listScript;
    /// <summary>
    /// Seconds left before the next block runs. It holds the sum of executeScript results and
    /// counts down in Update, except while a wait condition holds it.
    /// </summary>
    float waitTimer;
    /// <summary>
    /// Clip that a scene wait is tied to. Update holds while this is still the current scene.
    /// </summary>
    string waitScene;
    /// <summary>
    /// What Update waits for before counting down or running blocks. none means only waitTimer
    /// matters.
    /// </summary>
    waitCond condition;
    /// <summary>
    /// Animal a block acts on, set by executeScript from the Target key. It is the player when
    /// Target is missing or "System", otherwise the named actor slot's data.
    /// </summary>
    AnimalData tmpTarget;
    /// <summary>
    /// Clip names the script has marked to skip, kept sorted and without duplicates. A current
    /// scene found in this list is jumped past to the next clip.
    /// </summary>
    List<string> disableScenes;
    /// <summary>
    /// True when Start paused the animals in Event mode itself because the game was not already
    /// paused. eventEnd then resumes only a pause that this event made.
    /// </summary>
    bool pauseFlag;
    /// <summary>
    /// People the event is about, given through Initialyze; null when the event has none. Motion
    /// substitution, date leadership and the propose outcome read them.
    /// </summary>
    HumanData humanOwner1;
    HumanData humanOwner2;
    /// <summary>
    /// Per-event cache of resolved single people, such as the house leader and husband, keyed by
    /// role name.
    /// </summary>
    Dictionary<string, AnimalData> cacheActors;
    /// <summary>
    /// Per-event cache of people lists keyed "home_" plus an area name, filled by ScanFamilyHome.
    /// </summary>
    Dictionary<string, List<HumanData>> cacheListActors;
    /// <summary>
    /// Legacy Animation component on this object; its clips are the event's scenes.
    /// </summary>
    Animation animationData;
    /// <summary>
    /// Clip started by playScene. AnimEndEvent clears it when that clip's end callback fires and
    /// moves the name to stoppedScene.
    /// </summary>
    string currentScene;
    /// <summary>
    /// Clip names in the order the Animation component enumerates them. scanNextScene treats this
    /// order as the scene sequence.
    /// </summary>
    List<string> listAnimations;
    /// <summary>
    /// Seconds spent with no clip playing and no key wait. Once it passes one second, the event
    /// ends.
    /// </summary>
    float stoppedTimer;
    /// <summary>
    /// Clip that last finished while current, kept so a key wait can replay it.
    /// </summary>
    string stoppedScene;
    /// <summary>
    /// Cached number of filled actor slots. 0 also means not counted yet, so an event with no
    /// actors recounts on each call.
    /// </summary>
    int cacheCount;
    /// <summary>
    /// Set once every actor model has loaded and the duplicate check has run.
    /// </summary>
    bool isLoadFinished;
    /// <summary>
    /// Clip time saved when a scene is frozen, restored when the scene resumes.
    /// </summary>
    float pauseSceneTime;
    /// <summary>
    /// Cached area name, refreshed by CurrentArea for as long as it is unknown.
    /// </summary>
    AreaName curArea;
    /// <summary>
    /// Cached answer of testPlayersEvent; unknown until the first call.
    /// </summary>
    eventPcFlag cachePcFlag;
    /// <summary>
    /// Camera enabled by the last Camera key. Update's camera steps run only once this is set.
    /// </summary>
    Camera currentCamera;
    /// <summary>
    /// Dinner message converter, created for the first Dinner line and dropped in OnDestroy.
    /// </summary>
    DinnerMessage msgDinner;
    /// <summary>
    /// Event panel found by the eventPanel property and reused afterwards.
    /// </summary>
    EventPanel refEventPanel;
    /// <summary>
    /// Guard for bornOut, so the born function and the Born event end do not turn the same babies
    /// twice.
    /// </summary>
    bool flagAlreadyBorn;

    /// <summary>
    /// A single helper held in a static field and shared by every EventData. Awake resets its
    /// settings and appends this event's camera backups, and eventEnd releases its lists. Its
    /// camera, look and skip state therefore belong to whichever event set them last.
    /// </summary>
    public static ExpansionEvent ExEvent = new ExpansionEvent();

    /// <summary>
    /// Read-only view of the first owner set by Initialyze; null when none was given.
    /// </summary>
    public HumanData HumanOwner1
    {
        get { return humanOwner1; }
    }

    /// <summary>
    /// Second owner. isDateLeader reads its sex, and the propose outcome checks whether it is the
    /// player.
    /// </summary>
    public HumanData HumanOwner2
    {
        get { return humanOwner2; }
    }

    /// <summary>
    /// Returns the cached animal for the key. It returns null when the cache was never created or
    /// the key is missing, so callers treat null as not cached yet.
    /// </summary>
    public AnimalData GetCacheActors(string key)
    {
        if (cacheActors != null && cacheActors.ContainsKey(key))
        {
            return cacheActors[key];
        }
        return null;
    }

    /// <summary>
    /// Same lookup for cached lists. Null means ScanFamilyHome has not yet run for that key.
    /// </summary>
    public List<HumanData> GetCacheListActors(string key)
    {
        if (cacheListActors != null && cacheListActors.ContainsKey(key))
        {
            return cacheListActors[key];
        }
        return null;
    }

    /// <summary>
    /// Creates the cache on first use and overwrites any entry already stored under the key.
    /// </summary>
    public void SetCacheActors(string key, AnimalData man)
    {
        if (cacheActors == null)
        {
            cacheActors = new Dictionary<string, AnimalData>();
        }
        if (cacheActors != null)
        {
            cacheActors[key] = man;
        }
    }

    /// <summary>
    /// Stores the list by reference, so later changes to that list show through the cache.
    /// </summary>
    public void SetCacheListActors(string key, List<HumanData> list)
    {
        if (cacheListActors == null)
        {
            cacheListActors = new Dictionary<string, List<HumanData>>();
        }
        if (cacheListActors != null)
        {
            cacheListActors[key] = list;
        }
    }

    /// <summary>
    /// Sets up everything Update needs before the first frame: a black screen, an end callback on
    /// each clip, the parsed script, disabled cameras and the ExEvent backups.
    /// </summary>
    void Awake()
    {
        cacheCount = 0;
        listScript = null;

		// Starts a zero-length black fade-out so the screen stays black while actors load.
		// eventEnd starts the matching one-second fade-in.
		GameSystem.Instance.BegFadeOut(0f, GameSystem.FadeColor.FadeBlack);
        condition = waitCond.none;
        waitTimer = 0.0f;
        currentScene = null;
        // This object must carry a legacy Animation component, because the loop below enumerates
        // it directly.
        animationData = GetComponent<Animation>();
        stoppedTimer = 0;

        listAnimations = new List<string>();
        foreach(AnimationState state in animationData)
        {
            AnimationEvent stopEvent = new AnimationEvent();
            // The end callback fires one second before the clip's length, e.g. at 4 s for a 5 s
            // clip. AnimEndEvent therefore clears the scene while its last second is still
            // playing.
            stopEvent.time = state.length - 1;
            stopEvent.stringParameter = state.name;
            // Unity finds the callback by this method name on the object, so renaming AnimEndEvent
            // breaks scene endings without any error.
            stopEvent.functionName = "AnimEndEvent";
            state.clip.AddEvent(stopEvent);
            listAnimations.Add(state.name);
        }
        // イベント実行
        if (!string.IsNullOrEmpty(ScriptFileName))
        {
            // Runs only when a script name is set. initialyze leaves listScript null if no
            // resource is found.
            initialyze(ScriptFileName);
        }

        // カメラアクティブ切り替え
        for (int i = 0; i < Cameras.Length; i++)
        {
            // All cameras start disabled; analyzeCamera turns on the one a block names.
            if (Cameras[i] != null)
            {
                Cameras[i].enabled = false;
            }
        }

        //拡張イベントシステム初期化
        ExEvent.Initialize();
        // Records each camera's transform and FOV so that CameraInit and FovInit can restore them
        // later.
        ExEvent.OriginalBackup(Cameras);
    }

    /// <summary>
    /// Runs after every Awake. It registers child objects, hides base models under actor children,
    /// places the event, pauses the world and saves the player.
    /// </summary>
    void Start()
    {
        // 全てのオブジェクトを入れる
        foreach (Transform t in gameObject.transform)
        {
            // Each direct child goes into ExEvent.eventObj. That list is the lookup for "Marker"
            // goals and is destroyed as a whole by ReleaseList when the event ends.
            ExEvent.eventObj.Add(t.gameObject);
            // 配下一覧の取得
            if (t.name.Contains("Actor"))
            {
                // Actorのヒエラルキー取得
                {
                    foreach (Transform child in t)
                    {
                        // Children whose names contain "CharaBase", under any child whose name
                        // contains "Actor", are deactivated.
                        if (child.name.Contains ("CharaBase")) 
                        {
                            child.gameObject.SetActive (false);
                        }
                    }
                }
            }
        }
        if (!string.IsNullOrEmpty(CenterObjectName))
        {
			AreaController area = AreaController.Instance;
			if (area != null)
			{
				GameObject objField = area.GetFieldObject(WorldData.Tag.Field);
				if (objField != null)
				{
					Transform objCenter = objField.transform.Find(CenterObjectName);
					if (objCenter != null)
					{
						transform.position = objCenter.position;
						transform.rotation = objCenter.rotation;
					}
				}
			}
        }

        // Clears a pending warp flag once the event scene has started.
        if (WorldData.IsWarpEvent)
        {
            WorldData.ClearEventWarp();
        }

        // If the game is already paused, this event adds no pause and leaves pauseFlag false.
        // Otherwise it pauses all animals in Event mode and records that it did.
        if (GameSystem.Instance.IsPause)
        {
            pauseFlag = false;
        }
        else
        {
            pauseFlag = true;
            WorldData.PauseAllAnimals(WorldData.PauseMode.Event);
        }

        // Multi-part events add a WaitBattle pause on top. eventEnd's later switch resumes it only
        // for the final part of each chain, so the pause spans the earlier parts.
        switch (EventID)
        {
            case ScheduleSystem.EventLabel.Assembly:
            case ScheduleSystem.EventLabel.AssemblyPartB:
            case ScheduleSystem.EventLabel.President:
            case ScheduleSystem.EventLabel.PresidentPartB:
            case ScheduleSystem.EventLabel.Contest:
            case ScheduleSystem.EventLabel.ContestPartB:
            case ScheduleSystem.EventLabel.OpenDDCup:
            case ScheduleSystem.EventLabel.CloseDDCup:
            case ScheduleSystem.EventLabel.DragonDropCup1:
            case ScheduleSystem.EventLabel.DragonDropCup2:
            case ScheduleSystem.EventLabel.DragonBattle1:
            case ScheduleSystem.EventLabel.DragonBattle2:
            case ScheduleSystem.EventLabel.OpenKnight:
            case ScheduleSystem.EventLabel.CloseKnight:
            case ScheduleSystem.EventLabel.KnightCup1:
            case ScheduleSystem.EventLabel.KnightCup2:
            case ScheduleSystem.EventLabel.OpenChoose:
            case ScheduleSystem.EventLabel.CloseChoose:
            case ScheduleSystem.EventLabel.ChooseCup1:
            case ScheduleSystem.EventLabel.ChooseCup2:
            case ScheduleSystem.EventLabel.OpenStrikersLeague:
            case ScheduleSystem.EventLabel.CloseStrikersLeague:
            case ScheduleSystem.EventLabel.StrikersLeague1:
            case ScheduleSystem.EventLabel.StrikersLeague2:
            case ScheduleSystem.EventLabel.GunnerElection:
            case ScheduleSystem.EventLabel.GunnerElectionPartB:
            case ScheduleSystem.EventLabel.ContestPartC:
            case ScheduleSystem.EventLabel.AssemblyPartC:
            case ScheduleSystem.EventLabel.AssemblyPartD:
            case ScheduleSystem.EventLabel.ArenaBegin:
            case ScheduleSystem.EventLabel.ArenaEnd:
            case ScheduleSystem.EventLabel.MarriagePartA:
            case ScheduleSystem.EventLabel.MarriagePartB:
            case ScheduleSystem.EventLabel.Born:
            case ScheduleSystem.EventLabel.BornPartB:
                WorldData.PauseAllAnimals(WorldData.PauseMode.WaitBattle);
                break;
        }

        // Saves the player for every event except the arena opening and closing.
        if (EventID != ScheduleSystem.EventLabel.ArenaBegin && EventID != ScheduleSystem.EventLabel.ArenaEnd)
        {
            WorldData.SavePC(true, false);
        }
    }

    /// <summary>
    /// Callback that Awake placed on each clip. Any clip's end resets the stall timer. Only the
    /// current scene's end clears currentScene and records the name in stoppedScene, which releases
    /// a scene wait and lets a key wait replay the clip.
    /// </summary>
    private void AnimEndEvent(string endScene)
    {
        stoppedTimer = 0;
        if (string.IsNullOrEmpty(currentScene))
            return;
        if (currentScene.Equals(endScene))
        {
            currentScene = null;
            stoppedScene = endScene;
        }
    }

    /// <summary>
    /// Returns the clip after the given one in listAnimations order. With clips s1, s2, s3, the
    /// name s2 gives s3. s3, an unknown name or a missing list all give null, which playScene then
    /// treats as an error.
    /// </summary>
    private string scanNextScene(string scene)
    {
        if (listAnimations != null)
        {
            int no = listAnimations.FindIndex(a => a == scene);
            if (no >= 0)
            {
                int next = no + 1;
                if (next < listAnimations.Count)
                {
                    return listAnimations[next];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Starts a clip or adopts one. A clip already playing becomes current only when no scene is
    /// current. A known clip restarts from time 0 and becomes current. An empty or unknown name
    /// counts as an error and moves every clip's time to its length.
    /// </summary>
    private void playScene(string scene)
    {
        bool err = false;
        if (string.IsNullOrEmpty(scene))
        {
            err = true;
        }
        else if (animationData.IsPlaying(scene))
        {
            if (string.IsNullOrEmpty(currentScene))
            {
                currentScene = scene;
            }
            else if (!scene.Equals(currentScene))
            {
            }
        }
        else if (listAnimations.FindIndex(f => f == scene) >= 0)
        {
            currentScene = scene;
            // Resetting the time first makes a clip played earlier start over rather than continue
            // from where it stopped.
            animationData[scene].time = 0;
            animationData.Play(scene);
        }
        else
        {
            err = true;
        }
        // On error every clip's time is set to its length, which pushes any playing clip to its
        // end.
        if (err)
        {
            foreach (string name in listAnimations)
            {
                animationData[name].time = animationData[name].length;
            }
        }
    }

    void OnDestroy()
    {
        msgDinner = null;
    }

    /// <summary>
    /// Ends the event; panel and next go on to AreaController.EndEvent. In order, it stops clips,
    /// releases ExEvent, settles leftover food, adjusts feelings, applies per-event outcomes,
    /// resumes pauses, reports, fades in, frees the actors and destroys this object. Callers return
    /// straight afterwards because listScript is null from here on.
    /// </summary>
    void eventEnd(string panel, string next)
    {
        if (animationData != null && listAnimations != null)
        {
            foreach (string slot in listAnimations)
            {
                animationData.Stop(slot);
            }
        }

        // Destroys the camera backup copies and every child object registered in Start.
        ExEvent.ReleaseList();
        animationData = null;
        listAnimations = null;

        // From here on, Update skips its script branch. Code that ran a block must not read
        // listScript after calling this method.
        listScript = null;
        // A null next drops the event BGM, while a chained event keeps it playing.
        if (next == null)
        {
            AreaData.EventBGM = null;
        }

        // Any plate still on a table is eaten by its diner if that diner is alive. The table's
        // food info is cleared either way.
        if (listFoodTables != null)
        {
            // 最後に食べ散らかした皿や料理の処理
            if (listFoodTables.Count > 0)
            {
                foreach (var info in listFoodTables)
                {
                    ZoneTable table = info.Value;
                    if (table != null && table.Info != null)
                    {
                        AnimalData ad = WorldData.FindAnimal(info.Key);
                        if (ad != null && ad.IsLiving)
                        {
                            WorldData.DropData.FoodEat(ad.GetHuman, table.Info.Point);
                        }
                        table.Info = null;
                    }
                }
            }
            listFoodTables.Clear();
            listFoodTables = null;
        }

        {
            //--------------------------------------------------------
            // 親しい人間同士の感情パラメータを調整
            //--------------------------------------------------------
            List<HumanData> listMember = new List<HumanData>();
            {
                AnimalData actor;
                HumanData pcHuman = null;
                if (Actor3 != null)
                {
                    for (int i = 0; i < Actor3.Length; i++)
                    {
                        // Collects the living humans among the actors and keeps the player apart
                        // from the others.
                        AnimalData ad = actor3Data(Actor3, i);
                        actor = ad;
                        if (ad != null && actor.IsHuman && actor.IsLiving)
                        {
                            if (!actor.IsPlayer)
                            {
                                listMember.Add(actor.GetHuman);
                            }
                            else
                            {
                                pcHuman = actor.GetHuman;
                            }
                        }
                    }
                }
                // With two or more non-player members, every ordered pair gets AddImpression of
                // 25, so three members make six calls. The player is added only after this step
                // and gets no impression change here.
                if (listMember.Count >= 2)
                {
                    // １対１以上で感情パラメータの増減値を補正
                    foreach (HumanData h1 in listMember)
                    {
                        foreach (HumanData h2 in listMember)
                        {
                            if (h1.ManId != h2.ManId)
                            {
                                h1.AddImpression(h2, 25);
                            }
                        }
                    }
                }
                if (pcHuman != null)
                {
                    // 主人公は集計の対象外
                    listMember.Add(pcHuman);
                }

                // Per-event member effects, with the player included: Critical sets everyone's
                // Happy to -127, and Dinner clears all talk marks.
                foreach (HumanData h in listMember)
                {
                    switch (EventID)
                    {
                        case ScheduleSystem.EventLabel.Critical:
                            h.Happy = -127; break;
                        case ScheduleSystem.EventLabel.Dinner:
                            h.ClearTalkMarkAll(); break;
                    }
                }
                listMember.Clear();
                listMember = null;
                //--------------------------------------------------------
                // 親しい人間同士の感情パラメータを調整ここまで
                //--------------------------------------------------------

                switch (EventID)
                {
                    // Critical: if someone is marked to die tomorrow, simple saving is disabled
                    // and that person is killed now.
                    case ScheduleSystem.EventLabel.Critical:
                        if (WorldData.SaveData.TomorrowDead != null)
                        {
                            WorldData.SetDisableSimleSavePC();
                            WorldData.SaveData.TomorrowDead.Data.Kill();
                        }
                        break;
                    // Funeral after the death-cause event: sets the dead-end flag and calls
                    // PlayerDeadEnding with simple saving disabled, when an area controller
                    // exists.
                    case ScheduleSystem.EventLabel.Funeral:
                        if (WorldData.PlayerData.IsDeadViewPC)
                        {
                            // 死因の表示イベントが終了した直後の葬式では
                            // リドライブではなく、タイトルへ戻す
                            WorldData.PlayerData.IsDeadEndPcFlag = true;
                            // 表示内容の決定（PCの条件判定）
                            // 表示
                            AreaController area = AreaController.Instance;
                            if (area != null)
                            {
                                WorldData.SetDisableSimleSavePC();
                                area.PlayerDeadEnding();
                            }
                        }
                        break;
                    // Admission and Graduation replace the panel argument with a swap panel. They
                    // add a SkipSave pause when the school reports a player swap.
                    case ScheduleSystem.EventLabel.Admission:
                        panel = "swapStudent";
                        if (WorldData.Companys.School.IsSwapNewStudentPC())
                        {
                            WorldData.PauseAllAnimals(WorldData.PauseMode.SkipSave);
                        }
                        break;
                    case ScheduleSystem.EventLabel.Graduation:
                        panel = "swapAdult";
                        if (WorldData.Companys.School.IsSwapNewAdultPC())
                        {
                            WorldData.PauseAllAnimals(WorldData.PauseMode.SkipSave);
                        }
                        break;
                    // The tenth date opens the propose panel. It adds a SkipSave pause when either
                    // owner is the player.
                    case ScheduleSystem.EventLabel.LoverDate10:
                        panel = "propose";
                        if (HumanOwner1 != null && HumanOwner2 != null)
                        {
                            if (HumanOwner1.IsPlayer || HumanOwner2.IsPlayer)
                            {
                                WorldData.PauseAllAnimals(WorldData.PauseMode.SkipSave);
                            }
                        }
                        break;
                    // The cup winner's model is reloaded when it is in view.
                    case ScheduleSystem.EventLabel.CloseDDCup:
                        {
                            HumanData man = WorldData.Companys.DDCup.TournamentWinner;
                            if (man != null && man.IsView)
                            {
                                man.ViewObject.ReloadModel();
                            }
                        }
                        break;
                    // Turns today's babies into babies, with simple saving disabled. bornOut's
                    // flag prevents repeating a born function that ran earlier in the script.
                    case ScheduleSystem.EventLabel.Born:
                        {
                            WorldData.SetDisableSimleSavePC();
                            bornOut();
                        }
                        break;
                }

                // Closes the WaitBattle pause from Start. Only the last event of each paired chain
                // is listed here, so the pause lasts across the earlier parts. An opening ends its
                // own pause: the day's first bout comes hours later, with the world running.
                switch (EventID)
                {
                    case ScheduleSystem.EventLabel.OpenDDCup:
                    case ScheduleSystem.EventLabel.OpenKnight:
                    case ScheduleSystem.EventLabel.OpenChoose:
                    case ScheduleSystem.EventLabel.OpenStrikersLeague:
                    case ScheduleSystem.EventLabel.CloseDDCup:
                    case ScheduleSystem.EventLabel.DragonDropCup2:
                    case ScheduleSystem.EventLabel.DragonBattle1:
                    case ScheduleSystem.EventLabel.DragonBattle2:
                    case ScheduleSystem.EventLabel.CloseKnight:
                    case ScheduleSystem.EventLabel.KnightCup2:
                    case ScheduleSystem.EventLabel.CloseChoose:
                    case ScheduleSystem.EventLabel.ChooseCup2:
                    case ScheduleSystem.EventLabel.CloseStrikersLeague:
                    case ScheduleSystem.EventLabel.StrikersLeague2:
                    case ScheduleSystem.EventLabel.ContestPartC:
                    case ScheduleSystem.EventLabel.AssemblyPartD:
                    case ScheduleSystem.EventLabel.ArenaBegin:
                    case ScheduleSystem.EventLabel.ArenaEnd:
                    case ScheduleSystem.EventLabel.MarriagePartB:
                    case ScheduleSystem.EventLabel.BornPartB:
                    case ScheduleSystem.EventLabel.PresidentPartB:
                    case ScheduleSystem.EventLabel.GunnerElectionPartB:
                        WorldData.ResumeAllAnimals(WorldData.PauseMode.WaitBattle);
                        break;
                }

                // Resumes only the Event pause that Start took for this event.
                if (pauseFlag)
                {
                    WorldData.ResumeAllAnimals(WorldData.PauseMode.Event);
                }

                if (AreaController.Instance != null)
                {
                    AreaController.Instance.EndEvent(EventID, panel, next, HumanOwner1, HumanOwner2);
                }

				// One-second fade back from the black set in Awake.
				GameSystem.Instance.BegFadeIn(1f, GameSystem.FadeColor.FadeBlack);

                // Frees every actor from this event. After Critical, any actor human whose Happy
                // is above 0 is capped at 0.
                if (Actor3 != null)
                {
                    foreach (EventActor a3 in Actor3)
                    {
                        if (a3 != null && a3.AnimalData != null)
                        {
                            a3.AnimalData.CurrentEvent = ScheduleSystem.EventLabel.Unknown;
                            HumanData hd = a3.AnimalData.GetHuman;
                            if (hd != null)
                            {
                                switch (EventID)
                                {
                                    case ScheduleSystem.EventLabel.Critical:
                                        if (hd.Happy > 0)
                                        {
                                            hd.Happy = 0;
                                        }
                                        break;
                                }
                            }
                        }
                    }
                }

                if (EventID == ScheduleSystem.EventLabel.School)
                {
                    // 授業終了でしかここに来ない
                    // この時点で授業終了＝改めてこのクラスの先生が必要なら作成
                    HumanData man = WorldData.Companys.School.GetTodayTeacher;
                    // The teacher check is sent through SendMessage, so the schedule manager's
                    // method is found by the name silentEventSchool.
                    if (man != null)
                    {
                        // 現在の場所でイベントがあるので、そのレベルではGetTodayTeacherで生成されない
                        // 先生が無事に動いているかをチェックし、異常があればリセットする
                        GameSystem.Instance.ScheduleManager.SendMessage("silentEventSchool");
                    }
                }

                // Removes this event from the saved list of pending events.
                WorldData.SaveData.DelEventList(EventID);

                // Destroy takes effect after the current update loop, so the block loop that
                // called this method still returns normally.
                Destroy(gameObject);
            }
        }
    }

    // 仮に唯一ロードに実装した拡張イベントを読み込みます
    void initialyze(string fname)
    {
        // Loads and parses the script once; a further call does nothing while a script is loaded.
        // Block keys are parsed as integers and sorted numerically, so keys "1", "10", "2" run as
        // 1, 2, 10. A non-integer key or a non-string value throws here.
        if (listScript != null) return;
        string resPath;
        Dictionary<string, object> json;
        // Premium players get the "_ex" script when one exists, with a fallback to the plain one.
        if (PremiumData.IsPremium)
        {
            resPath = "Events/" + fname + "_ex" + LanguageSettings.ResourceFooter;
            json = ResourceLoad.Json(resPath);
            if (json == null)
            {
                resPath = "Events/" + fname + LanguageSettings.ResourceFooter;
                json = ResourceLoad.Json(resPath);
            }
        }
        else
        {
            resPath = "Events/" + fname + LanguageSettings.ResourceFooter;
            json = ResourceLoad.Json(resPath);
        }
        // When no resource is found, listScript stays null and the event never runs blocks.
        if (json != null)
        {
            if (GameSystem.Instance.IsDebugMode)
            {
                DebugEventName = string.Format("【{0}】", resPath);
            }

            Dictionary<int, object> tmpList = new Dictionary<int, object>();
            List<int> keyList = new List<int>();
            foreach (var pair in json)
            {
                int newKey = int.Parse(pair.Key);
                tmpList[newKey] = pair.Value;
                keyList.Add(newKey);
                blockValue.Add(newKey);
            }
            keyList.Sort((x, y) => { return x - y; });
            blockValue.Sort((x, y) => { return x - y; });
            listScript = new List<Dictionary<Keys, string>>();
            foreach (int i in keyList)
            {
                Dictionary<Keys, string> da = new Dictionary<Keys, string>();
                Dictionary<string, object> table = (Dictionary<string, object>)tmpList[i];
                foreach (var pair in table)
                {
                    // Each field name in a block must parse as a member of Keys.
                    Keys key = EnumUtility.Parse<Keys>(pair.Key);
                    da[key] = (string)pair.Value;
                }
                listScript.Add(da);
            }
            // Clears the wait and the target so the first Update runs the first block at once.
            waitTimer = 0.0f;
            tmpTarget = null;
        }
    }

    /// <summary>
    /// ヒューマン設定（該当するイベントがない場合はNull）
    /// </summary>
    public void Initialyze(HumanData own1, HumanData own2)
    {
        // Only stores the owners; the lowercase initialyze is the method that loads the script.
        humanOwner1 = own1;
        humanOwner2 = own2;
    }

    /// <summary>
    /// Resolves names like "Actor03": the name needs at least seven characters and the "Actor"
    /// prefix, and the rest is parsed as a slot index. It returns the slot only when the slot has
    /// AnimalData. "Actor3" is too short and gives null, and a non-numeric remainder makes
    /// int.Parse throw.
    /// </summary>
    EventActor findViewActorObject(string key)
    {
        if (key.Length >= 7)
        {
            string check = key.Substring(0, 5);
            if (check == "Actor")
            {
                int no = int.Parse(key.Substring(5));
                if (Actor3 != null && no >= 0 && no < Actor3.Length)
                {
                    if (Actor3[no] != null && Actor3[no].AnimalData != null)
                    {
                        return Actor3[no];
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Human behind an actor name; null when the slot is empty.
    /// </summary>
    public HumanData GetActorHuman(string key)
    {
        AnimalData ad = getActors(key);
        if (ad != null)
        {
            return ad.GetHuman;
        }
        return null;
    }

    /// <summary>
    /// Uses the same name rule as findViewActorObject but returns the slot's AnimalData. actor3Data
    /// does the bounds and null checks.
    /// </summary>
    AnimalData getActors(string key)
    {
        if (key.Length >= 7)
        {
            string check = key.Substring(0, 5);
            if (check == "Actor")
            {
                int no = int.Parse(key.Substring(5));
                AnimalData ad;
                if ((ad = actor3Data(Actor3, no)) != null)
                {
                    return ad;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Null for a null list, an out-of-range index, an empty slot or a slot without AnimalData.
    /// </summary>
    AnimalData actor3Data(EventActor[] list, int index)
    {
        AnimalData ad;
        if (list != null && index >= 0 && index < list.Length && list[index] != null && (ad = list[index].AnimalData) != null)
        {
            return ad;
        }
        return null;
    }

    /// <summary>
    /// Counts filled slots once and caches the result. The Family and Solo dinner conditions read
    /// it.
    /// </summary>
    int countActors()
    {
        if (cacheCount == 0)
        {
            int n = 0;
            if (Actor3 != null && Actor3.Length > 0)
            {
                for (int i = 0; i < Actor3.Length; i++)
                {
                    if (actor3Data(Actor3, i) != null)
                    {
                        n++;
                    }
                }
            }
            cacheCount = n;
        }
        return cacheCount;
    }

    /// <summary>
    /// True while any populated actor is still loading its model. Empty array slots are passed
    /// over.
    /// </summary>
    bool testLoadingList(EventActor[] list)
    {
        if (list != null)
        {
            foreach (EventActor ea in list)
            {
                if (ea != null && ea.AnimalData != null && ea.IsLoadingModel)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Returns true while any model still loads, which holds Update. The first time loading is
    /// done, it resolves animals cast in two slots: of each pair, the slot with the lower
    /// PriorityConflict is disabled, and on a tie the later slot is. After that it always returns
    /// false.
    /// </summary>
    bool checkLoadingAll()
    {
        if (!isLoadFinished)
        {
            if (testLoadingList(Actor3))
            {
                return true;
            }

            isLoadFinished = true;

            // ここで２重出演チェックを行なう
            if (Actor3 != null)
            {
                int len = Actor3.Length;
                for (int i = 0; i < len - 1; ++i)
                {
                    EventActor ea = Actor3[i];
                    if (ea != null)
                    {
                        AnimalData ad = ea.AnimalData;
                        if (ad != null)
                        {
                            for (int j = i + 1; j < len; ++j)
                            {
                                EventActor ea2 = Actor3[j];
                                if (ea2 != null)
                                {
                                    AnimalData ad2 = ea2.AnimalData;
                                    if (ad2 != null)
                                    {
                                        if (ad.AnimalId == ad2.AnimalId)
                                        {
                                            // Example: slots 0 and 2 hold the same animal. With
                                            // priorities 1 and 3, slot 0 is disabled and no longer
                                            // compared. With priorities 3 and 1, slot 2 is
                                            // disabled and slot 0 is still checked against later
                                            // slots.
                                            if (ea.PriorityConflict < ea2.PriorityConflict)
                                            {
                                                ea.SetDisableAnimal();
                                                break;
                                            }
                                            else
                                            {
                                                ea2.SetDisableAnimal();
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Per-frame order: debug FPS, hold during fades and loading, read the tap, update camera and
    /// actor facing, then run the script. The camera steps come before the block loop, so a block's
    /// camera change shows from the next frame.
    /// </summary>
    void Update()
    {
        if (GameSystem.Instance.IsDebugMode)
        {
            if (nowfps != changeFps)
            {
                Application.targetFrameRate = changeFps;
                nowfps = changeFps;
            }

            frameCount++;
            // Example: 30 frames over 0.5 s of real time shows "FPS：60.00", and the counter then
            // restarts.
            float time = Time.realtimeSinceStartup - prevTime;
            if (time >= 0.5f)
            {
                fpsMessage = string.Format("FPS：{0}", (frameCount / time).ToString("F2"));
                frameCount = 0;
                prevTime = Time.realtimeSinceStartup;
            }
        }

        // While a screen fade is part-way through, everything below waits, including camera
        // updates and wait timers.
        if (0 < GameSystem.Instance.FadeAlpha && GameSystem.Instance.FadeAlpha < 1) return;
        // 全データの読み込み完了待ち
        if (checkLoadingAll()) return;

        // ユーザー指示
        bool inputTouch = testTouch();

        // カメラ座標
        if (currentCamera != null)
        {
            // Position comes first (move target and shake base), then a fresh shake offset, then
            // the look direction, then the field of view.
            ExEvent.UpdateCameraPosition(ref currentCamera);
            ExEvent.UpdateShake(ref currentCamera);
            // カメラの向き決定
            ExEvent.CalcPosition(ref currentCamera);
            // カメラの視野角決定
            ExEvent.CalcFov(ref currentCamera);
        }

        // Actor facing advances every frame, even while a wait condition holds the script.
        ExEvent.CalcAllActorRotate(Actor3);
        //シーン番号null、リストが空でなければ
        if (listScript != null)
        {
            // Stall guard: with no clip playing and no key wait, stoppedTimer grows even during a
            // timed wait. A block waiting three seconds with nothing animating therefore ends the
            // event after just over one second, unless SceneTimeIgnore is set.
            if (animationData.isPlaying || condition == waitCond.key)
            {
                stoppedTimer = 0;
            }
            else
            {
                if (!ExEvent.IsSceneTimeIgnore)
                {
                    stoppedTimer += Time.deltaTime;
                }
                if (stoppedTimer > 1.0f)
                {
                    eventEnd(null, null);
                    return;
                }
            }

            switch (condition)
            {
                case waitCond.scene:
                    // Scene wait: if no scene is current, the wait clears at once. While the
                    // awaited scene still plays, a tap jumps to the next clip and anything else
                    // holds. Otherwise the scene has ended or changed, and the wait clears.
                    if (string.IsNullOrEmpty (currentScene)) 
                    {
                        // 音だけのシーンの可能性が残っているので放っておく
                    } 
                    else if(waitScene == currentScene) 
                    {
                        if (inputTouch) 
                        {
                            playScene(scanNextScene(currentScene));
                        } 
                        else 
                        {
                            return;
                        }
                    }
                    waitTimer = 0;
                    break;
                // Waits for a full fade-in (alpha exactly 0) or a full fade-out (alpha exactly 1),
                // then clears the timer.
                case waitCond.fadein:
					if (GameSystem.Instance.FadeAlpha != 0)
                        return;
                    waitTimer = 0;
                    break;
                case waitCond.fadeout:
					if (GameSystem.Instance.FadeAlpha != 1)
                        return;
                    waitTimer = 0;
                    break;
                // Holds while the panel's own fade is running.
                case waitCond.fadeNGUI:
                    if (eventPanel.IsFadeNGUI)
                        return;
                    waitTimer = 0f;
                    break;
                // Key wait: a positive timer first counts down, and a tap during the countdown
                // moves straight on. When the timer runs out, the current clip is frozen with its
                // time saved. The script then holds until a tap, which clears the condition and
                // resumes that clip from the saved time.
                case waitCond.key:
                    if (waitTimer > 0)
                    {
                        waitTimer -= Time.deltaTime;
                        if (waitTimer > 0)
                        {
                            if (!inputTouch)
                                return;
                            // タッチがあった場合は条件のクリアではなく
                            // タイマーの0クリアとして残りの演出を省いて次に進む
                            break;
                        }
                    }
                    if (animationData != null)
                    {
                        if (animationData.isPlaying)
                        {
                            pauseSceneTime = 0f;
                            foreach (AnimationState item in animationData)
                            {
                                if (item.name.Equals(currentScene))
                                {
                                    pauseSceneTime = item.time;
                                    break;
                                }
                            }
                            animationData.Stop();
                        }
                    }
                    if (inputTouch)
                    {
                        condition = waitCond.none;
                        //このキーがない場合 Play(無し) と、stop直後のplayで 先頭から再生される。
                        if (animationData != null)
                        {
                            if (pauseSceneTime > 0)
                            {
                                foreach (AnimationState item in animationData)
                                {
                                    if (item.name.Equals(currentScene))
                                    {
                                        item.time = pauseSceneTime;
                                        break;
                                    }
                                }
                                pauseSceneTime = 0f;
                            }
                            // If the clip finished during the pause, AnimEndEvent moved its name
                            // to stoppedScene. It is restored here so that Play has a scene to
                            // resume.
                            if (currentScene == null && stoppedScene != null)
                            {
                                currentScene = stoppedScene;
                                stoppedScene = null;
                            }
                            animationData.Play(currentScene);
                        }
                    }
                    else
                    {
                        return;
                    }
                    break;
            }

            // A current scene marked disabled is skipped to the next clip in listAnimations order.
            if (disableScenes != null && currentScene != null)
            {
                foreach (string scene in disableScenes)
                {
                    if (currentScene == scene)
                    {
                        playScene(scanNextScene(currentScene));
                    }
                }
            }

            //シーン時間に対する設定
            float cnt = waitTimer - Time.deltaTime;
            // A tap ends the current wait at once. With chainskip allowed, it also starts chain
            // skipping. If a timed wait is still running, actor moves and turns snap to their
            // ends.
            if (inputTouch)
            {
                //タッチの入力があったときは、すぐ次へ
                if (ExEvent.ChainskipEnable)
                {
                    ExEvent.Chainskiping = true;
                }
                if (waitTimer > 0)
                {
                    ExEvent.SkipActorMoveRotate(Actor3);
                }
                cnt = 0;
                waitTimer = 0;
            }

            // While chain skipping is on, every timed wait is cut short. Blocks then run back to
            // back until a block with another Function clears the skip in
            // analyzeFunctionChainskip.
            if (ExEvent.Chainskiping)
            {
                if (waitTimer > 0)
                {
                    ExEvent.SkipActorMoveRotate(Actor3);
                    cnt = 0;
                }
            }

            // If time remains, the countdown continues. Otherwise the condition is cleared and
            // blocks run.
            if (cnt > 0)
            {
                waitTimer = cnt;
            }
            else
            {
                waitTimer = 0;
                condition = waitCond.none;

                // Runs blocks from the front until one asks to wait or sets ForceReadSkip. Blocks
                // returning 0, 0 and 2.5 all run in the same frame, and the script then waits 2.5
                // s. ForceReadSkip defers the next block to a later frame even when there is no
                // wait.
                while (listScript.Count > 0)
                {
                    Dictionary<Keys, string> dic = listScript[0];
                    listScript.RemoveAt(0);

                    // The result is added to a timer that was just zeroed, so the timer holds
                    // exactly the returned wait.
                    waitTimer += executeScript(dic);
                    if (waitTimer > 0 || ExEvent.ForceReadSkip)
                    {
                        ExEvent.ForceReadSkip = false;
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Debug overlay: FPS, script path, last block, each filled actor slot with its name, and any
    /// error text.
    /// </summary>
    void OnGUI()
    {
        if (GameSystem.Instance.IsDebugMode)
        {
            DebugMessage.Clear();
            DebugMessage.Add(fpsMessage);
            DebugMessage.Add(DebugEventName);
            DebugMessage.Add(DebugEventBlock);
            DebugMessage.Add("Actor設定＝名前");
            AnimalData ad;
            foreach (EventActor ea in Actor3)
            {
                if (ea != null)
                {
                    if ((ad = ea.AnimalData) != null)
                    {
                        DebugMessage.Add(string.Format("{0}={1:D}", ea.Actors, !ad.IsHuman ? ad.Name : ad.GetHuman.AutoNameLong));
                    }
                }
            }
            if (!string.IsNullOrEmpty(DebugErrorMes))
            {
                DebugMessage.Add("\n【Error Message!】");
                DebugMessage.Add(DebugErrorMes);
            }
            debugOnGUIListString(0, 0, DebugMessage);
        }
    }

    /// <summary>
    /// Draws the list twice, black one pixel down and right, then white, to give a shadow. Font
    /// size is screen width over 35, so a width of 1920 gives 54. The list is emptied afterwards.
    /// </summary>
    void debugOnGUIListString(int x, int y, List<string> strs)
    {
        if (GameSystem.Instance.IsDebugMode)
        {
            GUIStyle style = new GUIStyle();
            GUIStyleState state = new GUIStyleState();
            style.normal = state;
            style.fontSize = Screen.width / 35;
            style.wordWrap = true;

            // 影
            state.textColor = Color.black;
            style.normal = state;
            GUILayout.BeginArea(new Rect(x + 1, y + 1, Screen.width, Screen.height));
            foreach (string str in strs)
            {
                GUILayout.Label(str, style);
            }
            GUILayout.EndArea();

            state.textColor = Color.white;
            style.normal = state;
            GUILayout.BeginArea(new Rect(x, y, Screen.width, Screen.height));
            foreach (string str in strs)
            {
                GUILayout.Label(str, style);
            }
            GUILayout.EndArea();
            strs.Clear();
        }
    }

    /// <summary>
    /// Appends the message to the debug error text and returns it unchanged, so a caller can log a
    /// value and use it in the same expression.
    /// </summary>
    public string ErrorMessageShare(string str)
    {
        DebugErrorMes = DebugErrorMes + str + "\n";
        return str;
    }

    /// <summary>
    /// For the knight, choose, strikers and DD cup events, returns true when the fighter on the
    /// requested side is today's winner by ManId. ArenaEnd reads the arena status instead: Next
    /// counts as a left win, and anything else as a right win. Other events, or no winner, give
    /// false.
    /// </summary>
    bool testWinnerSide(needCond need)
    {
        HumanData winner;
        HumanData side = null;
        switch (EventID)
        {
            case ScheduleSystem.EventLabel.CloseKnight:
            case ScheduleSystem.EventLabel.KnightCup2:
                if ((winner = WorldData.Companys.Knights.GetTodayWinner(CompanyKnight.Category.Chivalric)) != null)
                {
                    if (need == needCond.LeftWin)
                    {
                        side = WorldData.Companys.Knights.GetTodayLeftFighter(CompanyKnight.Category.Chivalric);
                    }
                    else if (need == needCond.RightWin)
                    {
                        side = WorldData.Companys.Knights.GetTodayRightFighter(CompanyKnight.Category.Chivalric);
                    }
                }
                break;
            case ScheduleSystem.EventLabel.CloseChoose:
            case ScheduleSystem.EventLabel.ChooseCup2:
                if ((winner = WorldData.Companys.Knights.GetTodayWinner(CompanyKnight.Category.Choose)) != null)
                {
                    if (need == needCond.LeftWin)
                    {
                        side = WorldData.Companys.Knights.GetTodayLeftFighter(CompanyKnight.Category.Choose);
                    }
                    else if (need == needCond.RightWin)
                    {
                        side = WorldData.Companys.Knights.GetTodayRightFighter(CompanyKnight.Category.Choose);
                    }
                }
                break;
            case ScheduleSystem.EventLabel.CloseStrikersLeague:
            case ScheduleSystem.EventLabel.StrikersLeague2:
                if ((winner = WorldData.Companys.Strikers.TodayWinner) != null)
                {
                    if (need == needCond.LeftWin)
                    {
                        side = WorldData.Companys.Strikers.TodayLeftFighter;
                    }
                    else if (need == needCond.RightWin)
                    {
                        side = WorldData.Companys.Strikers.TodayRightFighter;
                    }
                }
                break;
            case ScheduleSystem.EventLabel.CloseDDCup:
            case ScheduleSystem.EventLabel.DragonDropCup2:
                if ((winner = WorldData.Companys.DDCup.TodayWinner) != null)
                {
                    if (need == needCond.LeftWin)
                    {
                        side = WorldData.Companys.DDCup.TodayLeft;
                    }
                    else if (need == needCond.RightWin)
                    {
                        side = WorldData.Companys.DDCup.TodayRight;
                    }
                }
                break;
            case ScheduleSystem.EventLabel.ArenaEnd:
                {
                    AreaController area = AreaController.Instance;
                    if (area != null)
                    {
                        UserArenaData arena = area.ArenaData;
                        if (arena != null)
                        {
                            if (arena.Status == UserArenaData.StatusArena.Next)
                            {
                                return need == needCond.LeftWin;
                            }
                            return need == needCond.RightWin;
                        }
                    }
                    winner = null;
                }
                break;
            default:
                winner = null;
                break;
        }
        if (winner != null && side != null && side.ManId == winner.ManId)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// A block with a Scene key runs only while that clip is current and not disabled. A block
    /// without one always passes.
    /// </summary>
    bool analyzeScene(Dictionary<Keys, string> json)
    {
        if (json.ContainsKey(Keys.Scene))
        {
            string scene = json[Keys.Scene];
            if (testDisableScene(scene) || scene != currentScene)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// The camera the script's Camera index names: the index plus the area's offset, found on
    /// first use.
    /// </summary>
    int cameraNo(Dictionary<Keys, string> json)
    {
        if (cameraType < 0)
        {
            cameraType = AreaData.GetEventCameraType(CurrentArea);
        }
        // Example: Camera "1" in an area whose offset is 2 selects slot 3.
        return int.Parse(json[Keys.Camera]) + cameraType;
    }

    /// <summary>
    /// Switches to the named slot: that camera is enabled and the others are disabled. A newly
    /// chosen camera starts looking three units ahead with its velocities reset, and map items,
    /// drops and tables turn toward it. Other slots with a pending move jump to its end. An
    /// out-of-range number changes nothing and returns false.
    /// </summary>
    bool analyzeCamera(Dictionary<Keys, string> json)
    {
        if (json.ContainsKey(Keys.Camera))
        {
            int no = cameraNo(json);
            if (no >= 0 && no < Cameras.Length)
            {
                for (int i = 0; i < Cameras.Length; i++)
                {
                    if (Cameras[i] != null)
                    {
                        if (i == no)
                        {
                            Cameras[i].enabled = true;
                            // Only an actual switch resets the look point and velocities, so
                            // naming the current camera again does not disturb its smooth moves.
                            if (currentCamera != Cameras[i])
                            {
                                ExEvent.CalcLookAtPosition(ref Cameras[i]);
                                ExEvent.ResetCameraMoveVelocity();
                            }
                            currentCamera = Cameras[i];
                            if (ExEvent.ShakingNow())
                            {
                                // This runs before CurrentCameraNo changes, so it returns the
                                // camera being left to its unshaken position.
                                ExEvent.NoneShakeCurrentCamera(ref Cameras[ExEvent.CurrentCameraNo]);
                            }
                            ExEvent.CurrentCameraNo = i;

                            foreach (GameObject mapItem in AreaController.Instance.GetFieldObjects(WorldData.Tag.MapItem))
                            {
                                LookAtCamera look = mapItem.GetComponent<LookAtCamera>();
                                if (look != null)
                                {
                                    look.SetTarget(currentCamera);
                                }
                            }
                            foreach (ZoneDropItem drop in AreaController.Instance.DropItemsParent.GetComponentsInChildren<ZoneDropItem>())
                            {
                                if (drop != null)
                                {
                                    drop.LookAtCamera(currentCamera);
                                }
                            }
                            foreach (GameObject tableObj in AreaController.Instance.GetFieldObjects(WorldData.Tag.Table))
                            {
                                ZoneTable table = tableObj.GetComponent<ZoneTable>();
                                if (table != null)
                                {
                                    table.LookAtCamera(currentCamera);
                                }
                            }
                        }
                        else
                        {
                            if (ExEvent.cameraMoving.Count <= Cameras.Length && ExEvent.cameraMoving[i])
                            {
                                Cameras[i].transform.position = ExEvent.endCameraPosition[i];
                                ExEvent.cameraMoving[i] = false;
                            }
                            Cameras[i].enabled = false;
                        }
                    }
                }
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Shows a Speak line. At Dinner the text first goes through DinnerMessage, and every line then
    /// goes through EventMessage. An empty line or an empty result returns false, which makes
    /// executeScript skip the rest of the block. The title is the target's long name, or the
    /// animal's name, unless Target is missing or "System". Blocks without Speak pass.
    /// </summary>
    bool analyzeSpeak(Dictionary<Keys, string> json)
    {
        if (json.ContainsKey(Keys.Speak))
        {
            string message = json[Keys.Speak];
            if (string.IsNullOrEmpty(message))
            {
                return false;
            }
            if (EventID == ScheduleSystem.EventLabel.Dinner)
            {
                if (msgDinner == null)
                {
                    msgDinner = new DinnerMessage(this);
                }
                if (msgDinner != null)
                {
                    message = msgDinner.Convert(tmpTarget.GetHuman, message);
                    if (string.IsNullOrEmpty(message))
                    {
                        return false;
                    }
                }
            }
            message = EventMessage.Convert(message, tmpTarget, this);
            if (string.IsNullOrEmpty(message))
            {
                return false;
            }
            string title = null;
            if (json.ContainsKey(Keys.Target))
            {
                string target = json[Keys.Target];
                if (target != Vals.System.ToString())
                {
                    HumanData human = tmpTarget.GetHuman;
                    title = human == null ? tmpTarget.Name : human.AutoNameLong;
                }
            }
            setEventMessage(title, message);
        }
        return true;
    }

    /// <summary>
    /// Sets the event music name. eventEnd clears it unless a next event follows.
    /// </summary>
    bool analyzeBGM(Dictionary<Keys, string> json)
    {
        if (json.ContainsKey(Keys.BGM))
        {
            AreaData.EventBGM = json[Keys.BGM];
            return true;
        }
        return false;
    }

    bool analyzeSE(Dictionary<Keys, string> json)
    {
        if (json.ContainsKey(Keys.SE))
        {
            GameSystem.Instance.AudioManager.PlaySE(json[Keys.SE]);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Marks a clip name to be skipped by analyzeScene and Update.
    /// </summary>
    bool analyzeDisable(Dictionary<Keys, string> json)
    {
        if (json.ContainsKey(Keys.Disable))
        {
            addDisableScene(json[Keys.Disable]);
            return true;
        }
        return false;
    }

    bool analyzePlay(Dictionary<Keys, string> json)
    {
        if (json.ContainsKey(Keys.Play))
        {
            playScene(json[Keys.Play]);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Handles screen fades, confetti, panel fades and emotion icons. Emotions go to the Target
    /// actor, to every actor when there is no Target, and to none for "System". executeScript does
    /// not read the return value.
    /// </summary>
    bool analyzeEffect(Dictionary<Keys, string> json)
    {
        if (json.ContainsKey(Keys.Effect))
        {
            string effect = json[Keys.Effect];
            EffectVal val = EnumUtility.Parse<EffectVal>(effect);
            switch (val)
            {
                case EffectVal.BlackIn:
                    GameSystem.Instance.BegFadeIn(1f, GameSystem.FadeColor.FadeBlack);
                    break;
                case EffectVal.BlackOut:
                    GameSystem.Instance.BegFadeOut(1f, GameSystem.FadeColor.FadeBlack);
                    break;
                case EffectVal.WhiteIn:
                    GameSystem.Instance.BegFadeIn(1f, GameSystem.FadeColor.FadeWhite);
                    break;
                case EffectVal.WhiteOut:
                    GameSystem.Instance.BegFadeOut(1f, GameSystem.FadeColor.FadeWhite);
                    break;
                case EffectVal.Thunder:
                    // A 0.1-second white fade-in.
                    GameSystem.Instance.BegFadeIn(0.1f, GameSystem.FadeColor.FadeWhite);
                    break;
                case EffectVal.Confetti:
                    startConfetti();
                    break;
                case EffectVal.BlackInNGUI:
                    // Both NGUI fade-ins use the same one-second RecoverFade call.
                    eventPanel.RecoverFade(1f);
                    break;
                case EffectVal.BlackOutNGUI:
                    eventPanel.BlackOut();
                    break;
                case EffectVal.WhiteInNGUI:
                    eventPanel.RecoverFade(1f);
                    break;
                case EffectVal.WhiteOutNGUI:
                    eventPanel.WhiteOut();
                    break;
                case EffectVal.Emotion_1:
                case EffectVal.Emotion_2:
                case EffectVal.Emotion_3:
                case EffectVal.Emotion_4:
                case EffectVal.Emotion_5:
                case EffectVal.Emotion_6:
                case EffectVal.Emotion_7:
                case EffectVal.Emotion_8:
                case EffectVal.Emotion_9:
                case EffectVal.Emotion_10:
                case EffectVal.Emotion_11:
                case EffectVal.Emotion_12:
                case EffectVal.Emotion_13:
                    {
                        List<EventActor> list = getTargetActor(json);
                        if (list != null && list.Count > 0)
                        {
                            foreach (EventActor item in list)
                            {
                                item.AddEmotionEffect(effect, true);
                            }
                        }
                    }
                    break;
            }
        }
        return false;
    }

    /// <summary>
    /// Update reads the panel's tap flag through this once per frame.
    /// </summary>
    bool testTouch()
    {
        return eventPanel.IsTap;
    }

    /// <summary>
    /// Callback from an actor's animator listener; only the end of sitdown_eat acts. At School, the
    /// diner eats the plate and the table is cleared. At Drink, Drink2 or LoverDate03, in a pub on
    /// a harvest day, a human without a current fortune starts the table's fortune.
    /// </summary>
    public void OnAnimationEvent(EventActor ea, EventAnimatorListener.EventAnimationType eType, string param, string curMotion)
    {
        if (ea != null && ea.AnimalData != null)
        {
            switch (eType)
            {
                case EventAnimatorListener.EventAnimationType.EndAction:
                    if (curMotion == keyMotionSitdownEat)
                    {
                        bool flagSchool = false;
                        bool flagPub = false;
                        switch (EventID)
                        {
                            case ScheduleSystem.EventLabel.School:
                                flagSchool = true;
                                break;
                            case ScheduleSystem.EventLabel.LoverDate03:
                            case ScheduleSystem.EventLabel.Drink:
                            case ScheduleSystem.EventLabel.Drink2:
                                if (ea.AnimalData.IsHuman)
                                {
                                    if (ea.AnimalData.GetHuman.CurrentFortune == null)
                                    {
                                        if (AreaData.CurrentAreaType == AreaData.AreaType.Pub)
                                        {
                                            if (WorldData.SaveData.Today.IsHarvestDay)
                                            {
                                                flagPub = true;
                                            }
                                        }
                                    }
                                }
                                break;
                        }
                        if (flagSchool || flagPub)
                        {
                            if (ea.AnimalData.IsHuman && listFoodTables != null && listFoodTables.ContainsKey(ea.AnimalData.AnimalId))
                            {
                                ZoneTable zone = listFoodTables[ea.AnimalData.AnimalId];
                                if (zone != null && zone.Info != null)
                                {
                                    if (flagSchool)
                                    {
                                        WorldData.DropData.FoodEat(ea.AnimalData.GetHuman, zone.Info.Point);
                                        zone.Info = null;
                                    }
                                    else if (flagPub)
                                    {
                                        zone.StartFortune(ea.AnimalData.GetHuman, false);
                                    }
                                }
                            }
                        }
                    }
                    break;
                case EventAnimatorListener.EventAnimationType.PlaySE:
                    break;
            }
        }
    }

    /// <summary>
    /// Found under the root by the clone name Unity gives an instantiated prefab. The search
    /// repeats on each access until it succeeds, and the result is then cached.
    /// </summary>
    EventPanel eventPanel
    {
        get
        {
            if (refEventPanel == null)
            {
                AbstractRoot root = AbstractRoot.Find();
                if (root != null)
                {
                    Transform panelUI = root.gameObject.transform.Find("EventPanel(Clone)");
                    if (panelUI != null)
                    {
                        refEventPanel = panelUI.gameObject.GetComponent<EventPanel>();
                    }
                }
            }
            return refEventPanel;
        }
    }

    void setEventMessage(string title, string message)
    {
        if (eventPanel != null)
        {
            eventPanel.SetMessage(title, message);
        }
    }

    void removeEventMessage()
    {
        if (eventPanel != null)
        {
            eventPanel.RemoveMessage();
        }
    }

    /// <summary>
    /// Parented to the event so it is removed when the event object is destroyed.
    /// </summary>
    void startConfetti()
    {
        Effect confetti = Effect.Create("confetti", 14, null);
        if (confetti != null)
        {
            confetti.transform.parent = this.gameObject.transform;
        }
    }


    /// <summary>
    /// Builds a new list on each access, holding the slots that have AnimalData. It is the default
    /// target set for blocks without a Target.
    /// </summary>
    List<EventActor> allActors
    {
        get
        {
            List<EventActor> list = new List<EventActor>();
            if (Actor3 != null && Actor3.Length > 0)
            {
                foreach (EventActor a3 in Actor3)
                {
                    if (a3 != null && a3.AnimalData != null)
                    {
                        list.Add(a3);
                    }
                }
            }
            return list;
        }
    }

    /// <summary>
    /// The face number comes first from a Motion value containing "$", after substitution. If that
    /// gives no positive number, the Face key is used. A non-zero number is applied to every human
    /// among the targets. Example: Motion "smile" with Face "3" gives ChangeFaceparts(3).
    /// </summary>
    bool analyzeFace(Dictionary<Keys, string> json)
    {
        string fname = getMotionName(json, false, true);
        int n = 0;
        if (!string.IsNullOrEmpty(fname))
        {
            try
            {
                n = int.Parse(fname);
                if (n <= 0) n = 0;
            }
            catch
            {
                n = 0;
            }
        }
        if (n == 0 && json.ContainsKey(Keys.Face))
        {
            fname = json[Keys.Face];
            if (!string.IsNullOrEmpty(fname))
            {
                try
                {
                    n = int.Parse(fname);
                }
                catch
                {
                    n = 0;
                }
            }
        }
        if (n != 0)
        {
            List<EventActor> list = getTargetActor(json);
            if (list != null && list.Count > 0)
            {
                foreach (EventActor item in list)
                {
                    AnimalData ad = item.AnimalData;
                    if (ad != null && ad.IsHuman)
                    {
                        item.ChangeFaceparts(n);
                    }
                }
                return true;
            }
        }
        return false;
    }

    static string keyMotionSitdownEat { get { return "sitdown_eat"; } }

    /// <summary>
    /// Converts the Motion value through ConvertMessage; for faces, only values containing "$"
    /// count. When both owners exist and the target is one of them, the other owner is passed as
    /// the partner, so substitutions can refer to the counterpart.
    /// </summary>
    string getMotionName(Dictionary<Keys, string> json, bool isMotion, bool isFace)
    {
        if (json.ContainsKey(Keys.Motion))
        {
            string fname = json[Keys.Motion];
            if (!string.IsNullOrEmpty(fname))
            {
                if (isFace && fname.IndexOf("$") < 0)
                {
                    return null;
                }
                HumanData self = HumanOwner1;
                HumanData dialog = HumanOwner2;
                AnimalData target = tmpTarget;
                if (self != null && dialog != null)
                {
                    if (self.AnimalId == tmpTarget.AnimalId)
                    {
                        target = dialog;
                    }
                    else if (dialog.AnimalId == tmpTarget.AnimalId)
                    {
                        target = self;
                    }
                }
                return ConvertMessage.Convert(fname, tmpTarget, target, isMotion, isFace);
            }
        }
        return null;
    }

    /// <summary>
    /// Motion has the form "name[,true[,false]]", e.g. "walking,true,false" plays walking with
    /// endPose on and keepLatestPose off. With endPose, motions play on the actor's WeaponLayer;
    /// otherwise on layer -1. Named loop motions set animator flags and play stand or dodge. Any
    /// other name clears the loop flags and plays itself. Always returns true.
    /// </summary>
    bool analyzeMotion(Dictionary<Keys, string> json)
    {
        if (json.ContainsKey(Keys.Motion))
        {
            string fname = getMotionName(json, true, false);
            bool endPose = false;
            // モーション後再度stand時にMotionをstand前の場所で再生するか設定、記載なしだとい変更
            var keepLatestPose = true;

            if (!string.IsNullOrEmpty(fname))
            {
                // 表情モーション、レイヤー設定
                string[] line = fname.Split(',');
                // The extra fields are read only when a comma is present; a single name is used
                // whole.
                if (line.Length >= 2)
                {
                    fname = line[0];
                    // Only the exact text "true" turns endPose on, and only "false" in the third
                    // field turns keepLatestPose off.
                    if (line[1].CompareTo("true") == 0)
                    {
                        endPose = true;
                    }

                    if (line.Length >= 3 && line[2].CompareTo("false") == 0)
                    {
                        keepLatestPose = false;
                    }
                }
            }
            if (!string.IsNullOrEmpty(fname))
            {
                List<EventActor> list = getTargetActor(json);
                if (list != null && list.Count > 0)
                {
                    foreach (EventActor item in list)
                    {
                        AnimalData ad = item.AnimalData;
                        if (ad != null)
                        {
                            if (endPose)
                            {
                                // 事前にアニメーションループレイヤーに登録された動作の場合ここで動作を変えます
                                switch (fname)
                                {
                                    case "walking":
                                        item.SetAnimatorParam("walking", true);
                                        item.SetAnimatorParam("running", false);
                                        item.SetAnimatorParam("battle", false);
                                        item.SetAnimatorParam("guard", false);
                                        item.SetAnimatorParam("swimming", false);
                                        item.PlayMotion("stand", ad.WeaponLayer, keepLatestPose);
                                        break;
                                    case "running":
                                        item.SetAnimatorParam("walking", false);
                                        item.SetAnimatorParam("running", true);
                                        item.SetAnimatorParam("battle", false);
                                        item.SetAnimatorParam("guard", false);
                                        item.SetAnimatorParam("swimming", false);
                                        item.PlayMotion("stand", ad.WeaponLayer, keepLatestPose);
                                        break;
                                    case "swim":
                                        item.SetAnimatorParam("walking", false);
                                        item.SetAnimatorParam("swimming", true);
                                        item.SetAnimatorParam("running", false);
                                        item.SetAnimatorParam("battle", false);
                                        item.SetAnimatorParam("guard", false);
                                        item.PlayMotion("stand", ad.WeaponLayer, keepLatestPose);
                                        break;
                                    case "swimming":
                                        item.SetAnimatorParam("walking", true);
                                        item.SetAnimatorParam("swimming", true);
                                        item.SetAnimatorParam("running", false);
                                        item.SetAnimatorParam("battle", false);
                                        item.SetAnimatorParam("guard", false);
                                        item.PlayMotion("stand", ad.WeaponLayer, keepLatestPose);
                                        break;
                                    case "battle":
                                        item.SetAnimatorParam("walking", false);
                                        item.SetAnimatorParam("running", false);
                                        item.SetAnimatorParam("battle", true);
                                        item.SetAnimatorParam("guard", false);
                                        item.SetAnimatorParam("swimming", false);
                                        item.PlayMotion("stand", ad.WeaponLayer, keepLatestPose);
                                        break;
                                    case "guard":
                                        item.SetAnimatorParam("walking", false);
                                        item.SetAnimatorParam("running", false);
                                        item.SetAnimatorParam("battle", true);
                                        item.SetAnimatorParam("guard", true);
                                        item.SetAnimatorParam("swimming", false);
                                        item.PlayMotion("stand", ad.WeaponLayer, keepLatestPose);
                                        break;
                                    case "dodge":
                                        item.SetAnimatorParam("walking", false);
                                        item.SetAnimatorParam("running", false);
                                        item.SetAnimatorParam("guard", false);
                                        item.SetAnimatorParam("battle", true);
                                        item.SetAnimatorParam("swimming", false);
                                        item.PlayMotion("dodge", ad.WeaponLayer, keepLatestPose);
                                        break;
                                    case "dodgeGuard":
                                        item.SetAnimatorParam("walking", false);
                                        item.SetAnimatorParam("running", false);
                                        item.SetAnimatorParam("battle", true);
                                        item.SetAnimatorParam("guard", true);
                                        item.SetAnimatorParam("swimming", false);
                                        item.PlayMotion("dodge", ad.WeaponLayer, keepLatestPose);
                                        break;
                                    case "stand":
                                        item.SetAnimatorParam("walking", false);
                                        item.SetAnimatorParam("running", false);
                                        item.SetAnimatorParam("battle", false);
                                        item.SetAnimatorParam("guard", false);
                                        item.SetAnimatorParam("swimming", false);
                                        item.PlayMotion("stand", ad.WeaponLayer, keepLatestPose);
                                        break;
                                    case "haveItemOn":
                                        item.SetAnimatorParam("haveItem", true);
                                        break;
                                    case "haveItemOff":
                                        item.SetAnimatorParam("haveItem", false);
                                        break;
                                    // For unnamed motions, humans have all five loop flags cleared
                                    // and dragons only walking and guard, before the named motion
                                    // plays.
                                    default:
                                        // 事前に登録してないモーションは指定された名称でアニメーションを再生しループレイヤーは初期化
                                        if (item.AnimalData.IsHuman)
                                        {
                                            item.SetAnimatorParam("walking", false);
                                            item.SetAnimatorParam("running", false);
                                            item.SetAnimatorParam("battle", false);
                                            item.SetAnimatorParam("guard", false);
                                            item.SetAnimatorParam("swimming", false);
                                        }
                                        else if (item.AnimalData.IsDragon)
                                        {
                                            item.SetAnimatorParam("walking", false);
                                            item.SetAnimatorParam("guard", false);
                                        }
                                        item.PlayMotion(fname, ad.WeaponLayer, keepLatestPose);
                                        break;
                                }
                            }
                            else
                            {
                                // 事前にアニメーションループレイヤーに登録された動作の場合ここで動作を変えます
                                switch (fname)
                                {
                                    case "walking":
                                        item.SetAnimatorParam("walking", true);
                                        item.SetAnimatorParam("running", false);
                                        item.SetAnimatorParam("battle", false);
                                        item.SetAnimatorParam("guard", false);
                                        item.SetAnimatorParam("swimming", false);
                                        item.PlayMotion("stand", -1, keepLatestPose);
                                        break;
                                    case "running":
                                        item.SetAnimatorParam("walking", false);
                                        item.SetAnimatorParam("running", true);
                                        item.SetAnimatorParam("battle", false);
                                        item.SetAnimatorParam("guard", false);
                                        item.SetAnimatorParam("swimming", false);
                                        item.PlayMotion("stand", -1, keepLatestPose);
                                        break;
                                    case "swim":
                                        item.SetAnimatorParam("walking", false);
                                        item.SetAnimatorParam("swimming", true);
                                        item.SetAnimatorParam("running", false);
                                        item.SetAnimatorParam("battle", false);
                                        item.SetAnimatorParam("guard", false);
                                        item.PlayMotion("stand", -1, keepLatestPose);
                                        break;
                                    case "swimming":
                                        item.SetAnimatorParam("walking", true);
                                        item.SetAnimatorParam("swimming", true);
                                        item.SetAnimatorParam("running", false);
                                        item.SetAnimatorParam("battle", false);
                                        item.SetAnimatorParam("guard", false);
                                        item.PlayMotion("stand", -1, keepLatestPose);
                                        break;
                                    // Without endPose, battle and guard only set animator flags
                                    // and start no motion.
                                    case "battle":
                                        item.SetAnimatorParam("walking", false);
                                        item.SetAnimatorParam("running", false);
                                        item.SetAnimatorParam("battle", true);
                                        item.SetAnimatorParam("guard", false);
                                        item.SetAnimatorParam("swimming", false);
                                        break;
                                    case "guard":
                                        item.SetAnimatorParam("walking", false);
                                        item.SetAnimatorParam("running", false);
                                        item.SetAnimatorParam("battle", true);
                                        item.SetAnimatorParam("guard", true);
                                        item.SetAnimatorParam("swimming", false);
                                        break;
                                    case "dodge":
                                        item.SetAnimatorParam("walking", false);
                                        item.SetAnimatorParam("running", false);
                                        item.SetAnimatorParam("guard", false);
                                        item.SetAnimatorParam("battle", true);
                                        item.SetAnimatorParam("swimming", false);
                                        item.PlayMotion("dodge", -1, keepLatestPose);
                                        break;
                                    case "dodgeGuard":
                                        item.SetAnimatorParam("walking", false);
                                        item.SetAnimatorParam("running", false);
                                        item.SetAnimatorParam("battle", true);
                                        item.SetAnimatorParam("guard", true);
                                        item.SetAnimatorParam("swimming", false);
                                        item.PlayMotion("dodge", -1, keepLatestPose);
                                        break;
                                    case "stand":
                                        item.SetAnimatorParam("walking", false);
                                        item.SetAnimatorParam("running", false);
                                        item.SetAnimatorParam("battle", false);
                                        item.SetAnimatorParam("guard", false);
                                        item.SetAnimatorParam("swimming", false);
                                        item.PlayMotion("stand", -1, keepLatestPose);
                                        break;
                                    case "haveItemOn":
                                        item.SetAnimatorParam("haveItem", true);
                                        break;
                                    case "haveItemOff":
                                        item.SetAnimatorParam("haveItem", false);
                                        break;
                                    default:
                                        // 事前に登録してないモーションは指定された名称でアニメーションを再生しループレイヤーは初期化
                                        if (item.AnimalData.IsHuman)
                                        {
                                            item.SetAnimatorParam("walking", false);
                                            item.SetAnimatorParam("running", false);
                                            item.SetAnimatorParam("battle", false);
                                            item.SetAnimatorParam("guard", false);
                                            item.SetAnimatorParam("swimming", false);
                                        }
                                        else if (item.AnimalData.IsDragon)
                                        {
                                            item.SetAnimatorParam("walking", false);
                                            item.SetAnimatorParam("guard", false);
                                        }
                                        item.PlayMotion(fname, -1, keepLatestPose);
                                        break;
                                }
                            }
                            // Sitting down to eat makes a human eat the plate recorded for them,
                            // if the item is still there.
                            if (fname == keyMotionSitdownEat)
                            {
                                if (listFoodTables != null)
                                {
                                    HumanData man = ad.GetHuman;
                                    if (man != null)
                                    {
                                        if (listFoodTables.ContainsKey(man.ManId))
                                        {
                                            ZoneTable zone = listFoodTables[man.ManId];
                                            if (zone != null && zone.Info != null)
                                            {
                                                ItemData item2 = zone.Info.Item;
                                                if (item2.IsExist)
                                                {
                                                    man.EatItem(zone.Info.Item.Item);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        return true;
    }

    /// <summary>
    /// With no Target, returns every filled actor. "System" gives null, meaning no actors. An actor
    /// name gives a one-item list when the slot is filled, and null otherwise.
    /// </summary>
    List<EventActor> getTargetActor(Dictionary<Keys, string> json)
    {
        if (json.ContainsKey(Keys.Target))
        {
            string actorName = json[Keys.Target];
            if (actorName == Vals.System.ToString())
            {
                return null;
            }
            else
            {
                EventActor item = findViewActorObject(actorName);
                if (item != null)
                {
                    List<EventActor> list = new List<EventActor>();
                    list.Add(item);
                    return list;
                }
            }
        }
        else
        {
            return allActors;
        }
        return null;
    }

    /// <summary>
    /// Handles only one of RightHand, LeftHand or FreeHand, in that priority. "Rightweapon" or
    /// "Leftweapon" attaches the actor's own event weapon model. Other hand values load a hand
    /// item, and a failed load clears that hand. FreeHand names a region and always clears it, e.g.
    /// "LeftHand" empties the left hand. Returns true.
    /// </summary>
    bool analyzeHand(Dictionary<Keys, string> json)
    {
        AnimalModel.Region region = AnimalModel.Region.RightHand;
        List<EventActor> list = null;
        GameObject obj = null;
        bool weaponFlagR = false;
        bool weaponFlagL = false;

        if (json.ContainsKey(Keys.RightHand))
        {
            region = AnimalModel.Region.RightHand;

            list = getTargetActor(json);
            if (list != null && list.Count > 0)
            {
                weaponFlagR = (json[Keys.RightHand] == "Rightweapon");
                if (!weaponFlagR)
                {
                    obj = ResourceLoad.HandItem(json[Keys.RightHand]);
                }
            }
        }
        else if (json.ContainsKey(Keys.LeftHand))
        {
            region = AnimalModel.Region.LeftHand;

            list = getTargetActor(json);
            if (list != null && list.Count > 0)
            {
                weaponFlagL = (json[Keys.LeftHand] == "Leftweapon");
                if (!weaponFlagL)
                {
                    obj = ResourceLoad.HandItem(json[Keys.LeftHand]);
                }
            }
        }
        else if (json.ContainsKey(Keys.FreeHand))
        {
            string freeHand = json[Keys.FreeHand];
            if (!string.IsNullOrEmpty(freeHand))
            {
                region = EnumUtility.Parse<AnimalModel.Region>(freeHand);
                list = getTargetActor(json);
            }
        }
        if (list != null && list.Count > 0)
        {
            foreach (EventActor item in list)
            {
                if (obj != null)
                {
                    item.AddRegionModel(region, obj);
                }
                else if (weaponFlagR || weaponFlagL)
                {
                    // 武器の場合
                    AnimalData anim = item.AnimalData;
                    if (anim != null)
                    {
                        WeaponData wp = anim.Weapon;
                        // A WeaponId of 0 attaches nothing.
                        if (wp.WeaponId != 0)
                        {
                            string modelName = null;
                            if (weaponFlagL)
                            {
                                modelName = wp.EventLeftModelName;
                            }
                            else if (weaponFlagR)
                            {
                                modelName = wp.EventRightModelName;
                            }
                            if (!string.IsNullOrEmpty(modelName))
                            {
                                item.AddWeaponModel(region, modelName);
                            }
                        }
                    }
                }
                else
                {
                    item.RemoveRegionModel(region);
                }
            }
        }
        return true;
    }

    /// <summary>
    /// テーブルに料理を配置する度にlistTableへ登録。
    /// 最後に食べ散らかした料理を無くす処理用
    /// </summary>
    void putFoodOnTable(HumanData man, ZoneTable zone)
    {
        // Chooses a food, drops it on the table point if that point is free, and registers the
        // table. Drink events on a harvest day give fixed items by budget and age, and PlayFriend
        // serves none. Other events use the held item or a table food from the bag that suits the
        // person's age. If nothing is found, a fallback item is added and putFlag goes false.
        if (man != null && zone != null)
        {
            ItemData food;
            bool putFlag = true;

            if (EventID == ScheduleSystem.EventLabel.Drink ||
                EventID == ScheduleSystem.EventLabel.Drink2 ||
                EventID == ScheduleSystem.EventLabel.LoverDate03)
            {
                food = ItemData.None;
                if (WorldData.SaveData.Today.IsHarvestDay)
                {
                    if (WorldData.SaveData.IsWorkBudget)
                    {
                        if (man.IsAdult)
                        {
                            food = new ItemData(1902, 1);
                        }
                        else if (man.IsChild)
                        {
                            food = new ItemData(1903, 1);
                        }
                    }
                    else
                    {
                        if (man.IsAdult)
                        {
                            food = new ItemData(1900, 1);
                        }
                        else if (man.IsChild)
                        {
                            food = new ItemData(1901, 1);
                        }
                    }
                    if (food.IsExist)
                    {
                        man.AddItem(food);
                    }
                }
            }
            else if (EventID == ScheduleSystem.EventLabel.PlayFriend)
            {
                food = ItemData.None;
            }
            else
            {
                food = man.HandItem;
                if (!food.IsExist || !food.IsTableFood)
                {
                    food = man.FindBagItem(f => f.Count > 0 && f.IsTableFood);
                }
                if (food.IsExist)
                {
                    if (man.IsAdult)
                    {
                        // An adult's food must carry the Adult flag and a child's the Child flag.
                        // Otherwise the bag is searched for one that does, and that search may
                        // find nothing.
                        if (!food.Item.TestFlag(MasterItem.Flags.Adult))
                        {
                            food = man.FindBagItem(f => f.Count > 0 && f.IsTableFood && f.Item.TestFlag(MasterItem.Flags.Adult));
                        }
                    }
                    else
                    {
                        if (!food.Item.TestFlag(MasterItem.Flags.Child))
                        {
                            food = man.FindBagItem(f => f.Count > 0 && f.IsTableFood && f.Item.TestFlag(MasterItem.Flags.Child));
                        }
                    }
                }
            }
            if (!food.IsExist)
            {
                putFlag = false;
                if (EventID == ScheduleSystem.EventLabel.School)
                {
                    food = new ItemData(1710, 1);
                }
                else
                {
                    // Random.Range with ints excludes the upper bound, so any entry of DefaultFood
                    // can be picked.
                    food = new ItemData(ItemLabel.DefaultFood[Random.Range(0, ItemLabel.DefaultFood.Length)], 1);
                }
                man.AddItem(food);
            }

            if (food.IsExist)
            {
                // When food already lies at the table point, nothing new is dropped, but the table
                // is still registered.
                if (!WorldData.DropData.IsPutFood(zone.ItemPoint))
                {
                    switch (EventID)
                    {
                        case ScheduleSystem.EventLabel.School:
                            WorldData.Companys.School.AppendLunchList(man.ManId, food.Id);
                            break;
                        case ScheduleSystem.EventLabel.Dinner:
                            if (man.IsChild && !man.IsPlayer)
                            {
                                if (putFlag)
                                {
                                    // 配置するために所持品から減らされている場合があるため
                                    // ここで余裕を持って配置の基で以下移動したのち登録するように
                                    man.AddItem(food);
                                }
                            }
                            break;
                    }

                    zone.Info = WorldData.DropData.Drop(man, zone.ItemPoint, food.Id, DropData.Kind.Food);
                    man.RemoveHandItem(true);
                }
                if (listFoodTables == null)
                {
                    listFoodTables = new Dictionary<uint, ZoneTable>();
                }
                // A later serving for the same person replaces the earlier table.
                listFoodTables[man.ManId] = zone;

                if (currentCamera != null)
                {
                    zone.LookAtCamera(currentCamera);
                }
            }
        }
    }

    /// <summary>
    /// Finds the field child named by the value, then the Table-tagged object at exactly its
    /// position, and serves the target's food there. No match does nothing; the result is always
    /// true.
    /// </summary>
    bool analyzeZoneTable(Dictionary<Keys, string> json)
    {
        if (json.ContainsKey(Keys.ZoneTable))
        {
            string tablename = json[Keys.ZoneTable];
            if (!string.IsNullOrEmpty(tablename))
            {
                GameObject fild;
                WorldData.Tag tag = WorldData.Tag.Field;
                fild = GameObject.FindGameObjectWithTag(tag.ToString());
                GameObject[] tables = GameObject.FindGameObjectsWithTag(WorldData.Tag.Table.ToString());
                if (fild != null && tables != null && tables.Length > 0)
                {
                    foreach (Transform i in fild.transform)
                    {
                        if (i.gameObject.name == tablename)
                        {
                            foreach (GameObject table in tables)
                            {
                                if (table.transform.position.x == i.position.x &&
                                    table.transform.position.y == i.position.y &&
                                    table.transform.position.z == i.position.z)
                                {
                                    putFoodOnTable(tmpTarget.GetHuman, table.GetComponent<ZoneTable>());
                                    return true;
                                }
                            }
                            break;
                        }
                    }
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Runs the assembly steps. Assembly on day 2, 10, 18 or 26 picks the leader of the knights,
    /// gunners, strikers or farmers. If that leader is the player, the event ends into the vote
    /// panel and false is returned; otherwise the leader picks a policy. PartB ends the same way
    /// for a player leader, and otherwise NPCs vote. PartC has the king settle a king resolution,
    /// unless the player is king.
    /// </summary>
    bool gikaiVote()
    {
        HumanData pc = WorldData.PlayerData;
        switch (EventID)
        {
            case ScheduleSystem.EventLabel.Assembly:
                {
                    HumanData org;
                    switch (WorldData.SaveData.Today.ValueDay)
                    {
                        case 2: org = WorldData.Companys.Leaders.GetMember(CompanyLeaders.Groups.Knight); break;
                        case 10: org = WorldData.Companys.Leaders.GetMember(CompanyLeaders.Groups.Gunner); break;
                        case 18: org = WorldData.Companys.Leaders.GetMember(CompanyLeaders.Groups.Striker); break;
                        case 26: org = WorldData.Companys.Leaders.GetMember(CompanyLeaders.Groups.Farmer); break;
                        default: org = null; break;
                    }
                    if (org != null)
                    {
                        if (org.IsPlayer)
                        {
                            // Returning false after eventEnd makes executeScript return a positive
                            // wait. That stops the block loop before it reads the cleared
                            // listScript.
                            eventEnd("vote", null);
                            return false;
                        }

                        // この時点で対象の所属で代表が決まっていないと
                        // 「そんな代表はいない」として落とされる
                        WorldData.SaveData.SelectPolicy(org, false);
                    }
                }
                break;
            case ScheduleSystem.EventLabel.AssemblyPartB:
                {
                    // PCがリーダーの場合
                    if (WorldData.Companys.Leaders.IsMember(pc))
                    {
                        eventEnd("vote", null);
                        return false;
                    }

                    WorldData.SaveData.SetApprovalOrDisapprovalAutoNPC();
                    ParliamentaryData.Resolution resolution = WorldData.SaveData.TestResolution();
                    if (resolution == ParliamentaryData.Resolution.KingResolution)
                    {
                        // AssemblyB時点でAssemblyが終了しているので
                        // AssemblyPartCの時に決定する
                    }
                }
                break;
            case ScheduleSystem.EventLabel.AssemblyPartC:
                {
                    // 王による票さばきイベント
                    if (WorldData.SaveData.TestResolution() == ParliamentaryData.Resolution.KingResolution)
                    {
                        // PCが国王の場合
                        if (pc.IsKing)
                        {
                            eventEnd("vote", null);
                            return false;
                        }

                        HumanData king = WorldData.SaveData.KingData.Data;
                        if (king != null)
                        {
                            WorldData.SaveData.KingSelectPolicy(king);
                            WorldData.SaveData.FinalizeDiscussion();
                            // 決定した結果で議会結果を確定させる
                        }
                    }
                }
                break;
        }
        return true;
    }

    /// <summary>
    /// Runs at most once per event. Today's babies of the TodayBorn record are turned into babies.
    /// </summary>
    void bornOut()
    {
        if (flagAlreadyBorn)
        {
            return;
        }
        flagAlreadyBorn = true;
        ManID man = WorldData.SaveData.TodayBorn;
        if (man != null && man.Data != null)
        {
            List<HumanData> childs = man.Data.GetTodayBabys(true);
            if (childs != null)
            {
                foreach (HumanData baby in childs)
                {
                    baby.ChangeToBaby();
                }
            }
        }
    }

    /// <summary>
    /// Actor00 takes over from Actor01 in the temple. Both slots must be filled and hold different
    /// animals, and both models are reloaded afterwards.
    /// </summary>
    void funcInheritTemple()
    {
        AnimalData nextChief = getActors("Actor00");
        AnimalData savePrist = getActors("Actor01");
        if (nextChief != null && savePrist != null && nextChief.AnimalId != savePrist.AnimalId)
        {
            WorldData.Companys.Temples.ChangeNextGeneration(nextChief.GetHuman, savePrist.GetHuman);
            reloadActor01(true, true);
        }
    }

    /// <summary>
    /// Reloads the models of Actor00 and/or Actor01, as the flags say.
    /// </summary>
    void reloadActor01(bool a0, bool a1)
    {
        EventActor target;
        if (a0)
        {
            if ((target = findViewActorObject("Actor00")) != null)
            {
                target.ReloadModel();
            }
        }
        if (a1)
        {
            if ((target = findViewActorObject("Actor01")) != null)
            {
                target.ReloadModel();
            }
        }
    }

    /// <summary>
    /// Same hand-over as funcInheritTemple, but for the strikers.
    /// </summary>
    void funcInheritStriker()
    {
        AnimalData nextChief = getActors("Actor00");
        AnimalData savePrist = getActors("Actor01");
        if (nextChief != null && savePrist != null && nextChief.AnimalId != savePrist.AnimalId)
        {
            WorldData.Companys.Strikers.Inherit(nextChief.GetHuman, savePrist.GetHuman);
            reloadActor01(true, true);
        }
    }

    /// <summary>
    /// Runs one block and returns the seconds to wait. 0 runs the next block at once, 0.01 follows
    /// an ending, a Wait number is used as given, and a Wait condition returns 180. Target sets
    /// tmpTarget, and Scene and Need gate the block. End, Mode, Play, the scene-time check,
    /// chainskip, Speak, Function and the remaining keys then run in this order.
    /// </summary>
    float executeScript(Dictionary<Keys, string> json)
    {
        string target;
        if (json.ContainsKey(Keys.Target))
        {
            target = json[Keys.Target];
            if (target == Vals.System.ToString())
            {
                tmpTarget = WorldData.PlayerData;
            }
            else
            {
                tmpTarget = getActors(target);
            }
        }
        else
        {
            //キーが存在しない場合PCのみ、とする
            target = Vals.System.ToString();
            tmpTarget = WorldData.PlayerData;
        }

        if (GameSystem.Instance.IsDebugMode)
        {
            DebugErrorMes = string.Empty;
            DebugEventBlock = string.Empty;
            DebugEventBlock += string.Format("Block：{0}\n", blockValue[nowBlockNo]);
            nowBlockNo++;
            foreach (var pair in json)
            {
                DebugEventBlock += string.Format("【{0}】：{1}\n", pair.Key, pair.Value);
            }
        }

        // An empty target slot skips the whole block with no wait.
        if (tmpTarget != null)
        {
            if (analyzeScene(json))
            {
                if (analyzeNeed(json))
                {
                    if (analyzeEnd(json))
                    {
                        // The small positive wait makes Update's loop stop right after eventEnd
                        // has cleared listScript.
                        return 0.01f;
                    }
                    // Mode runs before Play and the scene-time check, so SceneTimeStop in the same
                    // block takes effect immediately.
                    analyzeMode(json);
                    analyzePlay(json);
                    sceneStopCheck();
                    analyzeFunctionChainskip(json);

                    if (analyzeSpeak(json))
                    {
                        if (!analyzeFunction(json))
                        {
                            return 0.01f;
                        }
                        analyzeCamera(json);
                        analyzeBGM(json);
                        analyzeSE(json);
                        analyzeDisable(json);
                        analyzeEffect(json);
                        analyzeFace(json);
                        analyzeMotion(json);
                        analyzeHand(json);
                        analyzeZoneTable(json);
                        // A numeric Wait clears the condition unless a key wait is pending. With
                        // pause, Wait "2" counts two seconds and then waits for a tap; Wait "0"
                        // becomes 0.0001 so the loop still stops for the tap. Non-numeric text is
                        // read as a wait condition, and 180 is returned only to stop the loop;
                        // Update then holds until the condition clears.
                        if (json.ContainsKey(Keys.Wait))
                        {
                            float ret;
                            string wax = json[Keys.Wait];
                            try
                            {
                                ret = float.Parse(wax);
                                if (condition != waitCond.key)
                                {
                                    condition = waitCond.none;
                                }
                                else if (ret == 0)
                                {
                                    ret = 0.0001f;
                                }
                            }
                            catch
                            {
                                ret = 180f;
                                condition = EnumUtility.Parse<waitCond>(wax);
                                if (condition == waitCond.scene)
                                {
                                    // A scene wait is tied to the block's Scene or, when there is
                                    // none, to the current clip.
                                    if (json.ContainsKey(Keys.Scene))
                                    {
                                        waitScene = json[Keys.Scene];
                                    }
                                    else
                                    {
                                        waitScene = currentScene;
                                    }
                                }
                                else if (condition == waitCond.fadein || condition == waitCond.fadeout)
                                {
                                    // A fade wait becomes a panel-fade wait when the panel's own
                                    // fade is running.
                                    if (eventPanel.IsFadeNGUI)
                                    {
                                        condition = waitCond.fadeNGUI;
                                    }
                                }
                            }
                            return ret;
                        }
                    }
                }
            }
        }
        return 0;
    }

    /// <summary>
    /// Adds a name once and keeps the list sorted.
    /// </summary>
    void addDisableScene(string cancel)
    {
        if (disableScenes == null)
        {
            disableScenes = new List<string>();
        }
        if (disableScenes.FindIndex(d => d == cancel) < 0)
        {
            disableScenes.Add(cancel);
            disableScenes.Sort((x, y) => { return string.Compare(x, y); });
        }
    }

    bool testDisableScene(string scene)
    {
        if (disableScenes != null && disableScenes.FindIndex(d => d == scene) >= 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// While SceneTimeStop is set, a playing current clip is stopped and its time saved. Once the
    /// flag is cleared and nothing plays, the current clip resumes at normal speed from the saved
    /// time. Nothing is stopped or played without a current scene.
    /// </summary>
    void sceneStopCheck()
    {
        if (animationData.isPlaying)
        {
            if (ExEvent.IsSceneTimeStopping)
            {
                foreach (AnimationState item in animationData)
                {
                    if (item.name.Equals(currentScene))
                    {
                        pauseSceneTime = item.time;
                        break;
                    }
                }
                if (!string.IsNullOrEmpty(currentScene))
                {
                    animationData.Stop(currentScene);
                }
            }
        }
        else
        {
            if (!ExEvent.IsSceneTimeStopping)
            {
                foreach (AnimationState item in animationData)
                {
                    if (item.name.Equals(currentScene))
                    {
                        item.speed = 1f;
                        item.time = pauseSceneTime;
                        break;
                    }
                }
                if (!string.IsNullOrEmpty(currentScene))
                {
                    animationData.Play(currentScene);
                }
            }
        }
    }

    /// <summary>
    /// Returns the Goal actor when it names a filled slot, and sets the marker to FaceTarget for
    /// humans or center otherwise. In any other case returns every filled actor. ActorOn and
    /// ActorOff use it.
    /// </summary>
    List<EventActor> getGoalActor(Dictionary<Keys, string> json)
    {
        if (json.ContainsKey(Keys.Goal))
        {
            string actorName = json[Keys.Goal];
            if (!string.IsNullOrEmpty(actorName))
            {
                EventActor item = findViewActorObject(actorName);
                if (item != null)
                {
                    List<EventActor> list = new List<EventActor>();
                    list.Add(item);
                    string[] strList = actorName.Split(',');
                    if (strList.Length >= 2)
                    {
                        actorName = strList[0];
                        ExEvent.SetMarker(strList[1]);
                    }
                    else
                    {
                        if (item.AnimalData.IsHuman)
                        {
                            ExEvent.SetMarker("FaceTarget");
                        }
                        else
                        {
                            ExEvent.SetMarker("center");
                        }
                    }
                    return list;
                }
            }
        }
        return allActors;
    }

    /// <summary>
    /// Makes act keep looking at a Goal of three forms. "ActorNN[,child]" looks at that child, at
    /// FaceTarget or center, or at the actor itself. "Marker..." looks at the registered object
    /// with exactly that name. Anything else is read as x,y,z. No Goal stops the keep-looking.
    /// </summary>
    Vector3 getGoalLook(EventActor act, Dictionary<Keys, string> json)
    {
        if (json.ContainsKey(Keys.Goal))
        {
            string str = json[Keys.Goal];
            if (!string.IsNullOrEmpty(str))
            {
                string[] strArrayData = str.Split(',');
                string goalMarker = string.Empty;
                int actorHeadNum = 5;
                if (strArrayData[0].Length >= actorHeadNum && strArrayData[0].Substring(0, actorHeadNum) == "Actor")
                {
                    int no = int.Parse(strArrayData[0].Substring(actorHeadNum));
                    if (Actor3 != null && no >= 0 && no < Actor3.Length && Actor3[no].AnimalData != null)
                    {
                        if (strArrayData.Length >= 2)
                        {
                            goalMarker = strArrayData[1];
                        }
                        else
                        {
                            // 指定がない場合は顔に向けた視線
                            if (Actor3[no].AnimalData.IsHuman)
                            {
                                goalMarker = "FaceTarget";
                            }
                            else
                            {
                                goalMarker = "center";
                            }
                        }

                        Transform target = null;
                        GameObject obj = ExEvent.FindDeep(Actor3[no], goalMarker);
                        if (obj != null)
                        {
                            target = obj.transform;
                        }
                        if (target != null)
                        {
                            act.SetLookTarget(target.gameObject);
                            act.IsLookingKeep = true;
                            return target.position;
                        }
                        else
                        {
                            act.SetLookTarget(Actor3[no].gameObject);
                            act.IsLookingKeep = true;
                            return Actor3[no].transform.position;
                        }
                    }
                }

                actorHeadNum = 6;
                if (strArrayData[0].Length >= actorHeadNum && strArrayData[0].Substring(0, actorHeadNum) == "Marker")
                {
                    foreach (GameObject marker in ExEvent.eventObj)
                    {
                        if (marker != null && marker.name == ((object)strArrayData[0]).ToString())
                        {
                            act.SetLookTarget(marker);
                            act.IsLookingKeep = true;
                            return marker.transform.position;
                        }
                    }
                }

                // Missing or unparsable fields stay 0, so "1.5,,2" gives (1.5, 0, 2).
                Vector3 v3 = Vector3.zero;
                for (int i = 0; i < strArrayData.Length; i++)
                {
                    switch (i)
                    {
                        case 0:
                            if (strArrayData[i] != string.Empty)
                            {
                                bool result = float.TryParse(strArrayData[i], out v3.x);
                                if (!result)
                                { }
                            }
                            break;
                        case 1:
                            if (strArrayData[i] != string.Empty)
                            {
                                bool result = float.TryParse(strArrayData[i], out v3.y);
                                if (!result)
                                { }
                            }
                            break;
                        case 2:
                            if (strArrayData[i] != string.Empty)
                            {
                                bool result = float.TryParse(strArrayData[i], out v3.z);
                                if (!result)
                                { }
                            }
                            break;
                    }
                }
                act.SetLookTarget(null);
                act.IsLookingKeep = true;
                return v3;
            }
        }
        act.SetLookTarget(null);
        act.IsLookingKeep = false;
        return Vector3.zero;
    }


    /// <summary>
    /// Returns a world point from Goal, using the same forms as getGoalLook. For an actor, field
    /// two picks the child: "HeadEffect" is FaceTarget raised 0.3, and empty is FaceTarget or
    /// center. Field three adds to the height unless HeadEffect already did, e.g. "Actor01,,0.5"
    /// raises FaceTarget by 0.5. With setFlag, the camera also starts tracking that actor, marker
    /// or point.
    /// </summary>
    Vector3 getGoalPosition(Dictionary<Keys, string> json, bool setFlag = false)
    {
        if (json.ContainsKey(Keys.Goal))
        {
            string str = json[Keys.Goal];
            if (!string.IsNullOrEmpty(str))
            {
                string[] strArrayData = str.Split(',');
                string goalMarker = string.Empty;
                //最後の調整値
                float adjasutPositionY = 0;
                int actorHeadNum = 5;
                if (strArrayData[0].Length >= actorHeadNum && strArrayData[0].Substring(0, actorHeadNum) == "Actor")
                {
                    int no = int.Parse(strArrayData[0].Substring(actorHeadNum));
                    if (Actor3 != null && no >= 0 && no < Actor3.Length && Actor3[no].AnimalData != null)
                    {
                        if (strArrayData.Length >= 2)
                        {
                            switch (strArrayData[1])
                            {
                                case "HeadEffect":
                                    goalMarker = "FaceTarget";
                                    adjasutPositionY = 0.3f;
                                    break;
                                case "":
                                    // 指定がない場合は顔に向けた視線
                                    if (Actor3[no].AnimalData.IsHuman)
                                    {
                                        goalMarker = "FaceTarget";
                                    }
                                    else
                                    {
                                        goalMarker = "center";
                                    }
                                    break;
                                default:
                                    goalMarker = strArrayData[1];
                                    break;
                            }
                        }
                        else
                        {
                            // 指定がない場合は顔に向けた視線
                            if (Actor3[no].AnimalData.IsHuman)
                            {
                                goalMarker = "FaceTarget";
                            }
                            else
                            {
                                goalMarker = "center";
                            }
                        }

                        //　調整用Y値が指定されている場合取得 (3番目に指定されているかもしれないので、場所が0以外の場合は入ります。
                        if (strArrayData.Length >= 3 && adjasutPositionY == 0 && !float.TryParse(strArrayData[2], out adjasutPositionY))
                        {
                            // An unparsable third field leaves no height adjustment.
                            adjasutPositionY = 0;
                        }

                        Transform target = null;
                        // Inactive children are not searched, so an inactive marker falls back to
                        // the actor's root position.
                        GameObject obj = ExEvent.FindDeep(Actor3[no], goalMarker, false);
                        if (obj != null)
                        {
                            target = obj.transform;
                        }
                        if (target != null)
                        {
                            if (setFlag)
                            {
                                ExEvent.SetMarker(goalMarker);
                                ExEvent.SetTargetActor(Actor3[no], true);
                                ExEvent.TargetisActor(true);
                                ExEvent.SetAdjastPositionY(adjasutPositionY);
                            }
                            Vector3 pos = target.position;
                            pos.y += adjasutPositionY;
                            return pos; 
                        }
                        else
                        {
                            if (setFlag)
                            {
                                ExEvent.SetMarker(null);
                                ExEvent.SetTargetActor(Actor3[no], true);
                                ExEvent.TargetisActor(true);
                                ExEvent.SetAdjastPositionY(adjasutPositionY);
                            }
                            Vector3 pos = Actor3[no].transform.position;
                            pos.y += adjasutPositionY;
                            return pos; 
                        }
                    }
                }

                actorHeadNum = 6;
                if (strArrayData[0].Length >= actorHeadNum && strArrayData[0].Substring(0, actorHeadNum) == "Marker")
                {
                    foreach (GameObject marker in ExEvent.eventObj)
                    {
                        if (marker != null && marker.name == ((object)strArrayData[0]).ToString())
                        {
                            if (setFlag)
                            {
                                ExEvent.SetMarker(null);
                                ExEvent.SetTargetMarker(marker, true);
                                ExEvent.SetAdjastPositionY(0);
                            }
                            return marker.transform.position;
                        }
                    }
                }

                Vector3 v3 = Vector3.zero;
                for (int i = 0; i < strArrayData.Length; i++)
                {
                    switch (i)
                    {
                        case 0:
                            if (strArrayData[i] != string.Empty)
                            {
                                bool result = float.TryParse(strArrayData[i], out v3.x);
                                if (!result)
                                { }
                            }
                            break;
                        case 1:
                            if (strArrayData[i] != string.Empty)
                            {
                                bool result = float.TryParse(strArrayData[i], out v3.y);
                                if (!result)
                                { }
                            }
                            break;
                        case 2:
                            if (strArrayData[i] != string.Empty)
                            {
                                bool result = float.TryParse(strArrayData[i], out v3.z);
                                if (!result)
                                { }
                            }
                            break;
                    }
                }
                if (setFlag)
                {
                    ExEvent.SetTargetMarker(null, true);
                }
                return v3;
            }
        }
        return Vector3.zero;
    }

    /// <summary>
    /// Reads the given 1-based field of Goal as a float: "0.3,0.2" gives 0.3 for 1 and 0.2 for 2.
    /// Missing or unparsable fields give 0.
    /// </summary>
    float getGoalValue(Dictionary<Keys, string> json , int no = 1)
    {

        if (json.ContainsKey(Keys.Goal))
        {
            string str = json[Keys.Goal];
            if (!string.IsNullOrEmpty(str))
            {
                string[] strArrayData = str.Split(',');
                if (strArrayData.Length >= no && no > 0)
                {
                    float ret = 0f;
                    bool result = float.TryParse(strArrayData[no - 1], out ret);
                    if (!result)
                    { }
                    return ret;
                }
                return 0f;
            }
        }
        return 0f;
    }

    string getGoalString(Dictionary<Keys, string> json)
    {
        if (json.ContainsKey(Keys.Goal))
        {
            string str = json[Keys.Goal];
            if (!string.IsNullOrEmpty(str))
            {
                return str;
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Reads Time as a float; a missing, empty or unparsable value gives 0.
    /// </summary>
    float getTimeVal(Dictionary<Keys, string> json)
    {
        if (json.ContainsKey(Keys.Time))
        {
            string timeStr = json[Keys.Time];
            if (!string.IsNullOrEmpty(timeStr))
            {
                float time = 0;
                bool result = float.TryParse(timeStr, out time);
                if (!result)
                { }
                return time;
            }
        }
        return 0;
    }

    /// <summary>
    /// Any Function other than chainskip turns chain skipping off, so a chain runs up to the next
    /// block that has a different function.
    /// </summary>
    bool analyzeFunctionChainskip(Dictionary<Keys, string> json)
    {
        if (json.ContainsKey(Keys.Function))
        {
            funcCond func = EnumUtility.Parse<funcCond>(json[Keys.Function]);
            switch (func)
            {
                case funcCond.chainskip:
                    ExEvent.ChainskipEnable = true;
                    break;
                default:
                    ExEvent.ChainskipEnable = false;
                    ExEvent.Chainskiping = false;
                    break;
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Mode has the form "name[,extra]", and the extra field adjusts some cases. Returns true
    /// whenever Mode is present, whether or not the name is recognised.
    /// </summary>
    bool analyzeMode(Dictionary<Keys, string> json)
    {
        if (json.ContainsKey(Keys.Mode))
        {
            string str = json[Keys.Mode];
            string exMode = string.Empty;
            string[] strMode = str.Split(',');
            if (strMode.Length >= 2)
            {
                exMode = strMode[1];
            }
            switch (strMode[0])
            {
                // Shows or hides the Goal actor, or every actor when Goal names none.
                case "ActorOn":
                    List<EventActor> activeActorList = getGoalActor(json);
                    if (activeActorList != null && activeActorList.Count > 0)
                    {
                        foreach (EventActor Actor in activeActorList)
                        {
                            ((Actor as EventActor).transform as Transform).gameObject.SetActive(true);
                        }
                    }
                    break;
                case "ActorOff":
                    List<EventActor> nonActiveActorList = getGoalActor(json);
                    if (nonActiveActorList != null && nonActiveActorList.Count > 0)
                    {
                        foreach (EventActor Actor in nonActiveActorList)
                        {
                            ((Actor as EventActor).transform as Transform).gameObject.SetActive(false);
                        }
                    }
                    break;
                // Copies the main camera's transform and FOV onto ExpansionCamera (for "ExCamera")
                // or onto the numbered slot.
                case "CameraCopy":
                    string CopyTarget = getGoalString(json);
                    if (!string.IsNullOrEmpty(CopyTarget))
                    {
                        if (CopyTarget == "ExCamera")
                        {
                            ExEvent.ExpansionCamera.transform.position = Camera.main.transform.position;
                            ExEvent.ExpansionCamera.transform.rotation = Camera.main.transform.rotation;
                            ExEvent.ExpansionCamera.transform.localScale = Camera.main.transform.localScale;
                            ExEvent.ExpansionCamera.fieldOfView = Camera.main.fieldOfView;
                        }
                        else
                        {

                            int Num = 0;
                            bool result = int.TryParse(CopyTarget, out Num);
                            if (result && 0 <= Num && Num < Cameras.Length)
                            {
                                Cameras[Num].transform.position = Camera.main.transform.position;
                                Cameras[Num].transform.rotation = Camera.main.transform.rotation;
                                Cameras[Num].transform.localScale = Camera.main.transform.localScale;
                                Cameras[Num].fieldOfView = Camera.main.fieldOfView;
                            }
                        }
                    }
                    break;
                // Restores a slot's transform and FOV from the Awake backup.
                case "CameraInit":
                    int Num2 = 0;
                    string CameraNum = getGoalString(json);
                    if (!string.IsNullOrEmpty(CameraNum))
                    {
                        bool result = int.TryParse(CameraNum, out Num2);
                        if (result && 0 <= Num2 && Num2 < Cameras.Length)
                        {
                            Transform trans = ExEvent.GetInitCameraTransform(Num2);
                            Cameras[Num2].transform.position = trans.position;
                            Cameras[Num2].transform.rotation = trans.rotation;
                            Cameras[Num2].transform.localScale = trans.localScale;
                            Cameras[Num2].fieldOfView = ExEvent.GetInitCameraFov(Num2);
                        }
                    }
                    break;
                case "CameraMoveState":
                    break;
                case "CameraVelocityReset":
                    ExEvent.ResetCameraMoveVelocity();
                    break;
                // Moves the slot named by the Camera key toward the Goal point over Time seconds.
                // With Time 0, velocities reset and ForceReadSkip makes the next block wait a
                // frame. By then UpdateCameraPosition has placed that camera at the point, if it
                // is the current one.
                case "CameraMove":
                    Vector3 MoveValue = getGoalPosition(json);
                    int EndCameraNo = cameraNo(json);

                    ExEvent.SetEndCameraPosiiton(EndCameraNo, MoveValue);
                    ExEvent.SetCameraMoveTime(getTimeVal(json));
                    ExEvent.cameraMoving[EndCameraNo] = true;
                    if (getTimeVal(json) == 0f)
                    {
                        ExEvent.ResetCameraMoveVelocity();
                        ExEvent.ForceReadSkip = true;
                    }
                    break;
                // Stops both one-shot and kept camera looking.
                case "CameraLookFreeze":
                    ExEvent.IsAutoLookEnable = false;
                    ExEvent.IsCameraLookKeepEnable = false;
                    break;
                // Smoothly turns the camera toward a fixed Goal point with Time as the smoothing
                // time; auto-look switches off once the point is reached. Extra "false" stores the
                // point without turning auto-look on.
                case "CameraLookAt":
                    {
                        Vector3 pos = getGoalPosition(json);
                        bool enbleCase = true;
                        if (exMode != "false")
                        {
                            enbleCase = true;
                        }
                        else
                        {
                            enbleCase = false;
                        }

                        ExEvent.SetTargetPosition(pos, enbleCase);
                        ExEvent.SetSmoothFollowTime(getTimeVal(json));
                        ExEvent.IsCameraLookKeepEnable = false;
                    }
                    break;
                // Like CameraLookAt, but setFlag makes an actor or marker goal be tracked as it
                // moves, and keep mode stops auto-look from switching off.
                case "CameraLookKeep":
                    {
                        Vector3 pos = getGoalPosition(json, true);
                        bool enbleCase = true;
                        if (exMode != "false")
                        {
                            enbleCase = true;
                        }
                        else
                        {
                            enbleCase = false;
                        }

                        ExEvent.SetTargetFirstPosition(pos, enbleCase);
                        ExEvent.SetSmoothFollowTime(getTimeVal(json));
                        ExEvent.IsCameraLookKeepEnable = true;
                    }
                    break;
                // Goal is "power,decay" and Time is the duration. "0.2,0.5" with Time 1 shakes at
                // the full 0.2 for half a second, then fades out linearly over the last 0.5.
                // Without Time, nothing shakes.
                case "CameraShake":
                    ExEvent.SetShakeState(getGoalValue(json), getGoalValue(json, 2), getTimeVal(json));
                    break;
                case "ActorMoveState":
                    break;
                // Tweens the targets to the Goal point with ease-in-out sine. The duration is
                // Time, else a numeric Wait, else 0. Unless extra is "fix" or "fixAndnotSkip",
                // they first turn toward the goal over one second. "notSkip" or "fixAndnotSkip"
                // stops a tap from snapping them to the end.
                case "ActorMove":
                    List<EventActor> targetActor_ActorMove = getTargetActor(json);
                    if (targetActor_ActorMove != null && targetActor_ActorMove.Count > 0)
                    {
                        Vector3 ActorMovePosition = getGoalPosition(json);
                        float ActorMoveTime = 0f;
                        if (json.ContainsKey(Keys.Time))
                        {
                            ActorMoveTime = getTimeVal(json);
                        }
                        else if (json.ContainsKey(Keys.Wait))
                        {
                            string waitTime = json[Keys.Wait];
                            if (waitTime == Vals.System.ToString())
                            {
                                // 何もしない
                            }
                            else
                            {
                                bool result = float.TryParse(waitTime, out ActorMoveTime);
                                if (!result)
                                { }
                            }
                        }
                        else {
                            ActorMoveTime = 0;  //デフォルトの移動時間
                        }

                            foreach (EventActor Actor in targetActor_ActorMove)
                        {
                            if (exMode != "fix" && exMode != "fixAndnotSkip")
                            {
                                Actor.IsLookingKeep = false;
                                Actor.SetEndLookAtPosition(ActorMovePosition);

                                // 向き修正（スムーズじゃないけど大したことじゃないので今はこれで対応）
                                Vector3 relativePos = ActorMovePosition - Actor.transform.position;
                                // Flattening the offset makes the actor turn only about the
                                // vertical axis.
                                relativePos.y = 0;
                                Quaternion rotation = Quaternion.LookRotation(relativePos);
                                Actor.SetBeginEndRotate(Actor.transform.rotation, rotation);
                                iTween.RotateTo(Actor.gameObject, iTween.Hash("rotation", rotation.eulerAngles, "time", 1f));
                            }
                            Actor.IsMoveSkipEnable = true;
                            if (exMode == "notSkip" || exMode == "fixAndnotSkip")
                            {
                                Actor.IsMoveSkipEnable = false;
                            }

                            Actor.SetEndMovePosition(ActorMovePosition);
                            iTween.MoveTo(Actor.gameObject, iTween.Hash("position", ActorMovePosition, "easetype", "easeInOutSine", "time", ActorMoveTime));
                        }
                    }
                    break;
                // Turns the targets toward the Goal point over Time, a numeric Wait, or 0.2 s.
                // Each turn starts from that actor's last end rotation.
                case "ActorLookAt":
                    List<EventActor> targetActor_ActorLook = getTargetActor(json);
                    if (targetActor_ActorLook != null && targetActor_ActorLook.Count > 0)
                    {
                        Vector3 ActorLookPosition = getGoalPosition(json);
                        float ActorLookTime = 0;

                        if (json.ContainsKey(Keys.Time))
                            ActorLookTime = getTimeVal(json);
                        else if (json.ContainsKey(Keys.Wait))
                        {
                            string waitTime = json[Keys.Wait];
                            if (waitTime == Vals.System.ToString())
                            {
                                // 何もしない
                            }
                            else
                            {
                                bool result = float.TryParse(waitTime, out ActorLookTime);
                                if (!result)
                                { }
                            }
                        }
                        else
                            ActorLookTime = 0.2f;   //デフォルトの回転時間

                        foreach (EventActor Actor in targetActor_ActorLook)
                        {
                            Actor.IsLookingKeep = false;
                            Actor.SetEndLookAtPosition(ActorLookPosition);

                            Vector3 relativePos = ActorLookPosition - Actor.transform.position;
                            relativePos.y = 0;
                            Quaternion rotation = Quaternion.LookRotation(relativePos);
                            Actor.SetBeginEndRotate(Actor.GetEndRotate, rotation);
                            iTween.RotateTo(Actor.gameObject, iTween.Hash("rotation", rotation.eulerAngles, "time", ActorLookTime));
                        }
                    }
                    break;
                // Keeps the targets facing the Goal every frame. rotateTime is used as a per-frame
                // Slerp fraction, not as seconds: 0.5 closes half the remaining angle each frame,
                // and 1 snaps.
                case "ActorLookKeep":
                    {
                        List<EventActor> targetActor_KeepLook = getTargetActor(json);
                        if (targetActor_KeepLook != null && targetActor_KeepLook.Count > 0)
                        {
                            foreach (EventActor Actor in targetActor_KeepLook)
                            {
                                getGoalLook(Actor, json);

                                // 向くスムーズネス値は指定されていない場合、0.5fで固定
                                float ActorLookTime = 0;
                                if (json.ContainsKey(Keys.Time))
                                {
                                    ActorLookTime = getTimeVal(json);
                                }
                                else
                                {
                                    ActorLookTime = 0.5f;   //デフォルトの回転時間
                                }
                                Actor.rotateTime = ActorLookTime;
                            }
                        }
                    }
                    break;
                // Turns the targets by the first Goal field in degrees over Time, or 0.5 s. The
                // end rotation is found by rotating and then restoring. A turn in progress is
                // completed first, so two quick "90" blocks end 180 degrees round.
                case "ActorRotate":
                    {
                        List<EventActor> targetActor_Rotate = getTargetActor(json);
                        if (targetActor_Rotate != null && targetActor_Rotate.Count > 0)
                        {
                            float ActorRotateDegree = getGoalValue(json);
                            float ActorRotateTime = 0;
                            if (json.ContainsKey(Keys.Time))
                                ActorRotateTime = getTimeVal(json);
                            else
                                ActorRotateTime = 0.5f;

                            foreach (EventActor Actor in targetActor_Rotate)
                            {
                                Quaternion beginRotate = Actor.transform.rotation;
                                if (Actor.IsRotating == true)
                                    Actor.transform.rotation = Actor.GetEndRotate;
                                Actor.maxRotateTime = ActorRotateTime;
                                Actor.nowRotateTime = 0f;
                                Actor.IsRotating = true;
                                Actor.IsLookingKeep = false;
                                Actor.transform.Rotate(Actor.transform.up, ActorRotateDegree);
                                Actor.SetBeginEndRotate(beginRotate, Actor.transform.rotation);
                                Actor.transform.rotation = beginRotate;
                            }
                        }
                    }
                    break;
                // Only sets the flag; sceneStopCheck does the freezing.
                case "SceneTimeStop":
                    ExEvent.IsSceneTimeStopping = true;
                    break;
                // Clears the freeze flag and sets the current clip's time to Time, or to 0.
                case "SceneTimeRestart":
                    ExEvent.IsSceneTimeStopping = false;
                    foreach (AnimationState item in animationData)
                    {
                        if (item.name.Equals(currentScene))
                        {
                            if (json.ContainsKey(Keys.Time))
                            {
                                item.time = getTimeVal(json);
                            }
                            else
                            {
                                item.time = 0f;
                            }
                            break;
                        }
                    }
                    break;
                // Stops the stall timer from growing, so waits with no clip playing do not end the
                // event.
                case "SceneTimeIgnore":
                    ExEvent.IsSceneTimeIgnore = true;
                    break;
                case "SceneTimeConform":
                    ExEvent.IsSceneTimeIgnore = false;
                    break;
                // Moves the current clip to Time; without Time, nothing changes.
                case "SceneTimeSet":
                    foreach (AnimationState item in animationData)
                    {
                        if (item.name.Equals(currentScene))
                        {
                            if (json.ContainsKey(Keys.Time))
                            {
                                item.time = getTimeVal(json);
                            }
                            break;
                        }
                    }
                    break;
                case "PreLoadSE":
                    GameSystem.Instance.AudioManager.PreLoadSE(exMode);
                    break;
                case "PreLoadEffect":
                    if (exMode != null)
                    {
                        Effect.PreLoad(exMode, 14);
                    }
                    break;
                // Spawns the named effect at the Goal point, parented to the event, and destroys
                // it after 10 seconds.
                case "Effect":
                    if (exMode != null)
                    {
                        Effect effbox = Effect.Create(exMode, 14, null);
                        if (effbox != null)
                        {
                            effbox.transform.parent = this.gameObject.transform;
                            effbox.transform.position = getGoalPosition(json);
                            Destroy(effbox.gameObject, 10f);
                        }
                    }
                    break;
                // Eases a slot's FOV back to its backed-up value, using Time.
                case "FovInit":
                    int Num3 = 0;
                    string FovCameraNum = getGoalString(json);
                    if (!string.IsNullOrEmpty(FovCameraNum))
                    {
                        bool result = int.TryParse(FovCameraNum, out Num3);
                        if (result && 0 <= Num3 && Num3 < Cameras.Length)
                        {
                            ExEvent.ExFov[Num3].SetFov(ExEvent.GetInitCameraFov(Num3));
                            ExEvent.ExFov[Num3].SetChangeTime(getTimeVal(json));
                        }
                    }
                    break;
                // Goal is "camera,fov", e.g. "1,30" with Time 2 eases slot 1 toward 30 degrees,
                // smoothing over half of Time.
                case "FovSet":
                    int Num4 = 0;
                    Num4 = (int)getGoalValue(json);
                    if (0 <= Num4 && Num4 < Cameras.Length)
                    {
                        ExEvent.ExFov[Num4].SetFov(getGoalValue(json, 2));
                        ExEvent.ExFov[Num4].SetChangeTime(getTimeVal(json));
                    }
                    break;
                case "MessageDelete":
                    removeEventMessage();
                    break;
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Runs the block's Function. pause turns on a key wait, and vote can end the event and return
    /// false. Every other function returns true.
    /// </summary>
    bool analyzeFunction(Dictionary<Keys, string> json)
    {
        if (json.ContainsKey(Keys.Function))
        {
            funcCond func = EnumUtility.Parse<funcCond>(json[Keys.Function]);
            switch (func)
            {
                case funcCond.pause:
                    condition = waitCond.key;
                    break;
                case funcCond.fishPrize:
                    WorldData.Companys.FishCompe.Prize();
                    break;
                case funcCond.kill:
                    if (WorldData.SaveData.TomorrowDead != null)
                    {
                        return true;
                    }
                    break;
                case funcCond.inheritTemple:
                    funcInheritTemple();
                    break;
                case funcCond.coronation:
                    WorldData.SaveData.KingData.CompleteCoronation();
                    reloadActor01(true, false);
                    break;
                case funcCond.inheritStriker:
                    funcInheritStriker();
                    break;
                case funcCond.enaCongraturations:
                    WorldData.SaveData.EnaCongraturations();
                    break;
                case funcCond.born:
                    bornOut();
                    break;
                case funcCond.silentBattle:
                    WorldData.Companys.Matches.UpdateMatch(EventID, false);
                    break;
                case funcCond.vote:
                    return gikaiVote();
            }
        }
        return true;
    }

    /// <summary>
    /// Tests one condition against the current target and event. Conditions with no case here,
    /// including Unknown and the Lack names, pass.
    /// </summary>
    bool testNeedOne(HumanData pc, needCond nc)
    {
        switch (nc)
        {
            // Passes only when a birth record exists for today and its first baby today has
            // talent.
            case needCond.Tarent:
            {
                ManID manID = WorldData.SaveData.TodayBorn;
                if (manID != null && manID.Data != null)
                {
                    // 今日生まれる子供に依存する
                    List<HumanData> babys = manID.Data.GetTodayBabys(false);
                    if (babys != null && babys.Count > 0)
                    {
                        if (babys[0].IsEnableTalent)
                        {
                            // この条件は済
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
                break;
            }
            case needCond.LeftWin:
            case needCond.RightWin:
                {
                    return testWinnerSide(nc);
                }
            case needCond.DDCupChampion:
                {
                    HumanData man = WorldData.Companys.DDCup.TournamentWinner;
                    if (man == null || man.ManId == 0)
                        return false;
                    break;
                }
            case needCond.KnightChampion:
                {
                    HumanData man = WorldData.Companys.Knights.GetTournamentWinner(CompanyKnight.Category.Chivalric);
                    if (man == null || man.ManId == 0)
                        return false;
                    break;
                }
            case needCond.LeagueChampion:
                {
                    HumanData man = WorldData.Companys.Strikers.LeagueWinner;
                    if (man == null || man.ManId == 0)
                        return false;
                    break;
                }
            case needCond.ChooseChampion:
                {
                    HumanData man = WorldData.Companys.Knights.GetTournamentWinner(CompanyKnight.Category.Choose);
                    if (man == null || man.ManId == 0)
                        return false;
                    break;
                }
            case needCond.enaWinM0:
                {
                    return enaCheckIndexMale(0);
                }
            case needCond.enaWinM1:
                {
                    return enaCheckIndexMale(1);
                }
            case needCond.enaWinM2:
                {
                    return enaCheckIndexMale(2);
                }
            case needCond.enaWinM3:
                {
                    return enaCheckIndexMale(3);
                }
            case needCond.enaWinF0:
                {
                    return enaCheckIndexFemale(0);
                }
            case needCond.enaWinF1:
                {
                    return enaCheckIndexFemale(1);
                }
            case needCond.enaWinF2:
                {
                    return enaCheckIndexFemale(2);
                }
            case needCond.enaWinF3:
                {
                    return enaCheckIndexFemale(3);
                }
            case needCond.enaSetPC:
                {
                    return testPlayerEnaSet();
                }
            case needCond.enaNotPC:
                {
                    return !testPlayerEnaSet();
                }
            // Family needs a Dinner with two or more actors; Solo needs a Dinner with exactly one.
            case needCond.Family:
                if (EventID != ScheduleSystem.EventLabel.Dinner || countActors() < 2)
                    return false;
                break;
            case needCond.Solo:
                if (EventID != ScheduleSystem.EventLabel.Dinner || countActors() != 1)
                    return false;
                break;
            // IsTodayBirthday is true only at Dinner, so these conditions fail in other events.
            case needCond.HeadBD:
                if (!IsTodayBirthday(ScanHouseLeader))
                    return false;
                break;
            case needCond.MateBD:
                if (!IsTodayBirthday(ScanHouseHusband))
                    return false;
                break;
            // True at Dinner when someone at home, other than the house leader and husband, has a
            // birthday.
            case needCond.FamilyBD:
                if (EventID == ScheduleSystem.EventLabel.Dinner)
                {
                    List<HumanData> list = scanFamilyMember();
                    if (list != null && list.Count > 0)
                    {
                        if (list.FindIndex(b => b.IsBirthday) >= 0)
                            return true;
                    }
                }
                return false;
            case needCond.HeadFuneral:
                return isTodayFunnel(ScanHouseLeader);
            case needCond.MateFuneral:
                return isTodayFunnel(ScanHouseHusband);
            case needCond.FamilyFuneral:
                return isTodayFunnel(scanFamilyMember());
            case needCond.SelfBD:
                return IsTodayBirthday(tmpTarget.GetHuman);
            case needCond.NotSelfBD:
                return !IsTodayBirthday(tmpTarget.GetHuman);
            case needCond.Funeral:
                return IsTodayFuneralFamily();
            case needCond.NotFuneral:
                return !IsTodayFuneralFamily();
            case needCond.SelfMarry:
                return isTodayMarriage();
            case needCond.NotMarry:
                return !isTodayMarriage();
            // PcLeader holds only when the PC is a leader.
            case needCond.PcLeader:
                return WorldData.Companys.Leaders.IsMember(pc);
            case needCond.PcNotLeader:
                return !WorldData.Companys.Leaders.IsMember(pc);
            case needCond.NewLeaderK:
                return testLeaderGroup(HumanData.Group.Knight);
            case needCond.NewLeaderS:
                return testLeaderGroup(HumanData.Group.Striker);
            case needCond.NewLeaderM:
                return testLeaderGroup(HumanData.Group.Gunner);
            case needCond.NewLeaderF:
                return testLeaderGroup(HumanData.Group.Farmer);
            // The day values match gikaiVote: Gikai03 tests day 2, Gikai11 day 10, Gikai19 day 18
            // and Gikai27 day 26. The Pc forms add that the player is a leader in the day's group.
            // The NotPc forms add that the player is a leader in another group.
            case needCond.Gikai03:
                return testGikaiDay(2);
            case needCond.PcGikai03:
                return (testGikaiDay(2) && WorldData.PlayerData.Company == HumanData.Group.Knight && WorldData.Companys.Leaders.IsMember(pc));
            case needCond.NotPcGikai03:
                return (testGikaiDay(2) && WorldData.PlayerData.Company != HumanData.Group.Knight && WorldData.Companys.Leaders.IsMember(pc));

            case needCond.Gikai11:
                return testGikaiDay(10);
            case needCond.PcGikai11:
                return (testGikaiDay(10) && WorldData.PlayerData.Company == HumanData.Group.Gunner && WorldData.Companys.Leaders.IsMember(pc));
            case needCond.NotPcGikai11:
                return (testGikaiDay(10) && WorldData.PlayerData.Company != HumanData.Group.Gunner && WorldData.Companys.Leaders.IsMember(pc));

            case needCond.Gikai19:
                return testGikaiDay(18);
            case needCond.PcGikai19:
                return (testGikaiDay(18) && WorldData.PlayerData.Company == HumanData.Group.Striker && WorldData.Companys.Leaders.IsMember(pc));
            case needCond.NotPcGikai19:
                return (testGikaiDay(18) && WorldData.PlayerData.Company != HumanData.Group.Striker && WorldData.Companys.Leaders.IsMember(pc));

            case needCond.Gikai27:
                return testGikaiDay(26);
            case needCond.PcGikai27:
                return (testGikaiDay(26) && WorldData.PlayerData.Company == HumanData.Group.Farmer && WorldData.Companys.Leaders.IsMember(pc));
            case needCond.NotPcGikai27:
                return (testGikaiDay(26) && WorldData.PlayerData.Company != HumanData.Group.Farmer && WorldData.Companys.Leaders.IsMember(pc));

            case needCond.PcVote:
                return WorldData.Companys.Leaders.IsMember(pc);
            case needCond.NotPcVote:
                return !WorldData.Companys.Leaders.IsMember(pc);
            case needCond.VotePcKing:
                return (WorldData.SaveData.TestResolution() == ParliamentaryData.Resolution.KingResolution);
            case needCond.NextChief:
                return isNextChief();
            case needCond.NotNextChief:
                return !isNextChief();
            case needCond.BeforeDDCupYear:
                return WorldData.SaveData.Today.IsDDCupBefore;
            case needCond.NotBeforeDDCupYear:
                return !WorldData.SaveData.Today.IsDDCupBefore;
            case needCond.WePresident:
                return isWePresident();
            case needCond.NotWePresident:
                return !isWePresident();
            case needCond.DDCupYear:
                return WorldData.SaveData.Today.IsDDCupYear;
            case needCond.NotDDCupYear:
                return !WorldData.SaveData.Today.IsDDCupYear;
            // Male and Female need an adult target; Boy and Girl need a child.
            case needCond.Male:
                return (tmpTarget.GetHuman.IsAdult && tmpTarget.GetHuman.IsMale);
            case needCond.Female:
                return (tmpTarget.GetHuman.IsAdult && tmpTarget.GetHuman.IsFemale);
            case needCond.Boy:
                return (tmpTarget.GetHuman.IsChild && tmpTarget.GetHuman.IsMale);
            case needCond.Girl:
                return (tmpTarget.GetHuman.IsChild && tmpTarget.GetHuman.IsFemale);
            case needCond.VoteGunnerPC:
                if (WorldData.Companys.Gunners.CurrentMembers.FindIndex(g => g.IsPlayer) < 0)
                    return false;
                break;
            case needCond.NotVoteGunnerPC:
                if (WorldData.Companys.Gunners.CurrentMembers.FindIndex(g => g.IsPlayer) >= 0)
                    return false;
                break;
            case needCond.IsNextChief0:
                return gunCheckNextChief(0);
            case needCond.IsNextChief1:
                return gunCheckNextChief(1);
            case needCond.IsNextChief2:
                return gunCheckNextChief(2);
            case needCond.IsNextChief3:
                return gunCheckNextChief(3);
            case needCond.MaleLeadDate:
                return isDateLeader(ProfileData.SexCode.Male);
            case needCond.FemaleLeadDate:
                return isDateLeader(ProfileData.SexCode.Female);
            case needCond.ExistFarmMVP:
                return isFarmMVP(true);
            case needCond.LackFarmMVP:
                return isFarmMVP(false);

            // A player who is a farmer and the farmers' leader never counts as called.
            case needCond.PCisCalled:
                {
                    if (pc.IsFarmer && WorldData.Companys.Farmers.IsLeaderPC)
                    {
                        return false;
                    }
                    return testPlayersEvent() == eventPcFlag.called;
                }
            case needCond.PCisSpectator:
                {
                    return testPlayersEvent() == eventPcFlag.spectator;
                }
            case needCond.DragonWin:
                return !WorldData.Companys.DDCup.DragonLose;
            case needCond.DragonLose:
                return WorldData.Companys.DDCup.DragonLose;

            case needCond.Act00BD: return testBirthdayActor("Actor00");
            case needCond.Act01BD: return testBirthdayActor("Actor01");
            case needCond.Act02BD: return testBirthdayActor("Actor02");
            case needCond.Act03BD: return testBirthdayActor("Actor03");
            case needCond.Act04BD: return testBirthdayActor("Actor04");
            case needCond.Act05BD: return testBirthdayActor("Actor05");
            case needCond.Act06BD: return testBirthdayActor("Actor06");
            case needCond.Act07BD: return testBirthdayActor("Actor07");
            case needCond.Act08BD: return testBirthdayActor("Actor08");
            case needCond.Act09BD: return testBirthdayActor("Actor09");
        }
        return true;
    }

    /// <summary>
    /// Unlike IsTodayBirthday, this check is not limited to Dinner.
    /// </summary>
    bool testBirthdayActor(string aKey)
    {
        AnimalData ad;
        if ((ad = getActors(aKey)) != null && ad.IsHuman)
        {
            HumanData human = ad.GetHuman;
            if (human != null && human.IsLiving && human.IsBirthday)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns called when a living human player fills an actor slot, and spectator otherwise. The
    /// answer is cached on first use for the rest of the event.
    /// </summary>
    eventPcFlag testPlayersEvent()
    {
        if (cachePcFlag == eventPcFlag.unknown)
        {
            // キャッシュがないようならここで評価
            if (Actor3 != null)
            {
                foreach (EventActor ea in Actor3)
                {
                    if (ea != null)
                    {
                        AnimalData ad;
                        if ((ad = ea.AnimalData) != null)
                        {
                            if (ad.IsHuman && ad.IsLiving && ad.IsPlayer)
                            {
                                // Actorにプレイヤーがいれば呼ばれたよフラグ
                                cachePcFlag = eventPcFlag.called;
                                return cachePcFlag;
                            }
                        }
                    }
                }
            }
        }
        else
        {
            // キャッシュがあるならそれを返す
            return cachePcFlag;
        }
        // Actorにプレイヤーがいなければ傍観者フラグ
        cachePcFlag = eventPcFlag.spectator;
        return cachePcFlag;
    }

    enum eventPcFlag
    {
        unknown,
        called,
        spectator,
    }

    /// <summary>
    /// True when flag matches whether a living farm shop man exists, so isFarmMVP(false) is true
    /// exactly when there is none.
    /// </summary>
    bool isFarmMVP(bool flag)
    {
        HumanData mvp = WorldData.Companys.Farmers.ShopMan;
        if (mvp != null && mvp.IsLiving)
        {
            return flag;
        }
        return !flag;
    }

    /// <summary>
    /// Need is a comma list, and every entry must hold. A filled actor name passes, and other names
    /// containing "Actor" fail. "LackNN" fails when ActorNN is filled. Anything else is a condition
    /// name, and an unparsable one becomes Unknown and passes. Example: "Actor01,Lack02,Male" needs
    /// slot 1 filled, slot 2 empty and an adult male target.
    /// </summary>
    bool analyzeNeed(Dictionary<Keys, string> json)
    {
        if (json.ContainsKey(Keys.Need))
        {
            HumanData pc = WorldData.PlayerData;
            string tmpNeed = json[Keys.Need];
            string[] needs = tmpNeed.Split(',');

            foreach (string need in needs)
            {
                if (getActors(need) != null)
                {
                    continue;
                }
                if (need.Contains("Actor"))
                {
                    return false; //Actorネーム入っていてgetActorsにも入ってない奴は、イベントに入ってくる時に落とす
                }
                else if (need.Contains("Lack") && need.Length <= 6)
                {
                    // Lack names of at most six characters, such as Lack02, map to Actor02.
                    string actorName = need.Replace("Lack", "Actor");
                    AnimalData ad = getActors(actorName);
                    if (ad != null)
                    {
                        return false;
                    }
                }
                else
                {
                    needCond nc;
                    try
                    {
                        nc = EnumUtility.Parse<needCond>(need);
                    }
                    catch
                    {
                        nc = needCond.Unknown;
                    }
                    if (!testNeedOne(pc, nc))
                    {
                        return false;
                    }
                }
            }
        }
        return true;
    }


    /// <summary>
    /// True when the leader of the target's group is the current overall leader.
    /// </summary>
    bool isWePresident()
    {
        HumanData target = tmpTarget.GetHuman;
        if (target != null)
        {
            HumanData org = WorldData.Companys.NextChief(target.Company);
            if (org != null)
            {
                HumanData presi = WorldData.Companys.Leaders.Leader;
                if (presi != null && org.ManId == presi.ManId)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// True when the target is the leader of their own group.
    /// </summary>
    bool isNextChief()
    {
        HumanData target = tmpTarget.GetHuman;
        if (target != null)
        {
            HumanData org = WorldData.Companys.NextChief(target.Company);
            if (org != null && org.ManId == target.ManId)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Date leadership follows the second owner's sex.
    /// </summary>
    bool isDateLeader(ProfileData.SexCode sex)
    {
        if (HumanOwner2 != null && HumanOwner2.Sex == sex)
        {
            return true;
        }
        return false;
    }

    bool testGikaiDay(int day)
    {
        if (WorldData.SaveData.Today.ValueDay == day)
        {
            return true;
        }
        return false;
    }

    bool testLeaderGroup(HumanData.Group team)
    {
        HumanData pres = WorldData.Companys.Leaders.Leader;
        if (pres != null && pres.Company == team)
        {
            return true;
        }
        return false;
    }

    bool testPlayerEnaSet()
    {
        return true;
    }

    /// <summary>
    /// True when the member at rank n is the top male member.
    /// </summary>
    bool enaCheckIndexMale(int n)
    {
        EnaConData.EnaInfo ei = WorldData.SaveData.TopEnaMemberMale;
        if (ei != null && ei.Human != null)
        {
            HumanData hd = WorldData.SaveData.GetEnaMemberMale(n);
            if (hd != null && hd.ManId == ei.Human.ManId)
            {
                return true;
            }
        }
        return false;
    }

    bool enaCheckIndexFemale(int n)
    {
        EnaConData.EnaInfo ei = WorldData.SaveData.TopEnaMemberFemale;
        if (ei != null && ei.Human != null)
        {
            HumanData hd = WorldData.SaveData.GetEnaMemberFemale(n);
            if (hd != null && hd.ManId == ei.Human.ManId)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// True when the nth vote member is the gunners' next chief.
    /// </summary>
    bool gunCheckNextChief(int n)
    {
        HumanData presi = WorldData.Companys.Gunners.NextChief();
        if (presi != null)
        {
            HumanData hd = WorldData.Companys.Gunners.GetVoteMember(n);
            if (hd != null && hd.ManId == presi.ManId)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Ends the event on End, Panel or Next, checked in that order. Before that check,
    /// DragonBattle2 hides the dragon and removes its view on every block.
    /// </summary>
    bool analyzeEnd(Dictionary<Keys, string> json)
    {
        if (EventID == ScheduleSystem.EventLabel.DragonBattle2)
        {
            DragonData dd = WorldData.SaveData.DragonData;
            if (dd != null)
            {
                dd.IsHide = true;
                if (dd.IsActive)
                {
                    AreaController area = AreaController.Instance;
                    if (area != null)
                    {
                        area.EraseAnimalView(dd, false);
                    }
                }
                dd.ViewObject = null;
            }
        }

        if (json.ContainsKey(Keys.End))
        {
            eventEnd(null, null);
            return true;
        }
        if (json.ContainsKey(Keys.Panel))
        {
            eventEnd(json[Keys.Panel], null);
            return true;
        }
        if (json.ContainsKey(Keys.Next))
        {
            eventEnd(null, json[Keys.Next]);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Read once and then cached, as long as a known area is returned.
    /// </summary>
    public AreaName CurrentArea
    {
        get
        {
            if (AreaNameExt.IsUnknown(curArea))
            {
                curArea = WorldData.LoadCurrentAreaName;
            }
            return curArea;
        }
    }

    /// <summary>
    /// Only reads the cache, so it returns null until ScanFamilyHome has built the list for the
    /// current area.
    /// </summary>
    public List<HumanData> GetHomeMember()
    {
        string key = "home_" + CurrentArea.ToString();
        return GetCacheListActors(key);
    }

    /// <summary>
    /// Lists living people whose home is the given area, excluding fetuses, babies and PvP enemies.
    /// Outside Dinner it also drops those in critical condition or with IsHaveBaby set. The list is
    /// built once per area and cached.
    /// </summary>
    public List<HumanData> ScanFamilyHome(AreaName home)
    {
        string key = "home_" + home.ToString();
        List<HumanData> list = GetCacheListActors(key);
        if (list == null)
        {
            list = new List<HumanData>();
            foreach (HumanData human in WorldData.Companys.DictHumans.Values)
            {
                if (human.IsLiving && !human.IsFetus && !human.IsBaby && !human.IsEnemyPvP)
                {
                    if (AreaNameExt.IsEqual(human.HomeArea, home))
                    {
                        // 晩餐だった場合、条件を変えてちゃんと表示されるように
                        if (EventID != ScheduleSystem.EventLabel.Dinner)
                        {
                            if (human.IsCriticalCondition || human.IsHaveBaby)
                            {
                                continue;
                            }
                        }
                        list.Add(human);
                    }
                }
            }
            SetCacheListActors(key, list);
        }
        return list;
    }

    /// <summary>
    /// Home members minus the house leader and the leader's husband. Null when none remain or the
    /// home list is missing.
    /// </summary>
    List<HumanData> scanFamilyMember()
    {
        List<HumanData> list = GetHomeMember();
        if (list != null && list.Count > 0)
        {
            List<HumanData> tmpList = new List<HumanData>(list);

            HumanData hLeader = HouseLeader.GetLeader(CurrentArea);
            if (hLeader != null)
            {
                tmpList.RemoveAll(l => l.ManId == hLeader.ManId);
                HumanData hHusband = hLeader.GetHusband;
                if (hHusband != null)
                {
                    tmpList.RemoveAll(r => r.ManId == hHusband.ManId);
                }
            }

            if (tmpList.Count > 0)
            {
                return tmpList;
            }
        }
        return null;
    }

    /// <summary>
    /// Cached under the HouseLeader role name after the first lookup.
    /// </summary>
    public HumanData ScanHouseLeader
    {
        get
        {
            HumanData hd;

            string key = EventActor.ActorsVal.HouseLeader.ToString();
            AnimalData ad = GetCacheActors(key);
            if (ad != null)
            {
                if ((hd = ad.GetHuman) != null)
                {
                    return hd;
                }
            }

            AreaName home = CurrentArea;
            hd = HouseLeader.GetLeader(home);
            if (hd != null)
            {
                SetCacheActors(EventActor.ActorsVal.HouseLeader.ToString(), hd);
                return hd;
            }

            return null;
        }
    }

    /// <summary>
    /// The leader's husband, returned only while living, and cached once found.
    /// </summary>
    public HumanData ScanHouseHusband
    {
        get
        {
            HumanData hd;

            AnimalData ad = GetCacheActors(EventActor.ActorsVal.HouseHusband.ToString());
            if (ad != null)
            {
                if ((hd = ad.GetHuman) != null)
                {
                    return hd;
                }
            }

            hd = ScanHouseLeader;
            if (hd != null)
            {
                HumanData husband = hd.GetHusband;
                if (husband != null && husband.IsLiving)
                {
                    SetCacheActors(EventActor.ActorsVal.HouseHusband.ToString(), husband);
                    return husband;
                }
            }
            return null;
        }
    }

    public bool IsTodayBirthday(HumanData hData)
    {
        if (hData != null && hData.IsLiving)
        {
            // 晩飯の通常イベントのみ
            if (EventID == ScheduleSystem.EventLabel.Dinner)
            {
                if (hData.IsBirthday)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Dinner only: true when the person, or any listed person, is today's dead.
    /// </summary>
    bool isTodayFunnel(HumanData hData)
    {
        if (hData != null && EventID == ScheduleSystem.EventLabel.Dinner)
        {
            if (WorldData.SaveData.TodayDead != null && WorldData.SaveData.TodayDead.Data != null)
            {
                if (hData.ManId == WorldData.SaveData.TodayDead.Who)
                {
                    return true;
                }
            }
        }
        return false;
    }

    bool isTodayFunnel(List<HumanData> hList)
    {
        if (hList != null && hList.Count > 0 && EventID == ScheduleSystem.EventLabel.Dinner)
        {
            if (WorldData.SaveData.TodayDead != null && WorldData.SaveData.TodayDead.Data != null)
            {
                if (hList.FindIndex(h => h.ManId == WorldData.SaveData.TodayDead.Who) >= 0)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// True when the target is the bride or groom of today's wedding.
    /// </summary>
    bool isTodayMarriage()
    {
        HumanData hData = tmpTarget.GetHuman;
        if (hData != null && hData.IsLiving)
        {
            WeddingData.Info info = WorldData.WeddingSchedules.Today;
            if (info != null)
            {
                if (info.Male != null && info.Female != null)
                {
                    if (info.Male.ManId == hData.ManId || info.Female.ManId == hData.ManId)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    public bool IsTodayFuneralFamily()
    {
        return isTodayFunnel(GetHomeMember());
    }

    /// <summary>
    /// イベント用のカメラ・アクター演出を管理する
    /// </summary>
    public class ExpansionEvent
    {
        /// <summary>
        /// Extra camera set by CopyCamera. "CameraCopy,ExCamera" copies the main camera onto it.
        /// </summary>
        public Camera ExpansionCamera;
        /// <summary>
        /// True when the look target follows an actor, false for a marker or a fixed point.
        /// </summary>
        bool actorSet;
        bool markerObjectSet;
        float smoothCameraFollowTime;
        /// <summary>
        /// Smoothing time for camera moves; 0 makes moves jump.
        /// </summary>
        float smoothCameraMoveTime;
        EventActor targetActor;
        string targetMarker;
        GameObject targetObjectMarker;
        Vector3 targetPosition;
        /// <summary>
        /// Height added to a tracked actor point.
        /// </summary>
        float positionAdjustY;
        /// <summary>
        /// Point the active camera looks at, smoothed toward targetPosition.
        /// </summary>
        Vector3 currentLookAtPosition;
        /// <summary>
        /// SmoothDamp velocities for looking and moving; ResetCameraMoveVelocity zeroes both.
        /// </summary>
        Vector3 cameraLookVelocity;
        Vector3 cameraMoveVelocity;
        bool shaking;
        float shakeMaxPower;
        float shakeDecayTime;
        float shakeTime;
        Vector3 shakeIntensity;
        /// <summary>
        /// Per-slot lists indexed like Cameras and filled by OriginalBackup.
        /// </summary>
        public List<Transform> OriginalCameras = new List<Transform>();
        public List<ExpansionFov> ExFov = new List<ExpansionFov>();
        public List<Vector3> endCameraPosition = new List<Vector3>();
        public List<bool> cameraMoving = new List<bool>();
        /// <summary>
        /// Children registered in Start, searched for Marker goals and destroyed by ReleaseList.
        /// </summary>
        public List<GameObject> eventObj = new List<GameObject>();
        bool shakeEnable = true;
        /// <summary>
        /// Each slot's position without shake, so a shake never moves the camera away from its
        /// base.
        /// </summary>
        public List<Vector3> NoShakeCameraPosition = new List<Vector3>();

        public ExpansionEvent()
        {
            Initialize();
        }

        public bool IsSceneTimeIgnore { get; set; }
        public bool IsSceneTimeStopping { get; set; }
        public int CurrentCameraNo { get; set; }
        public bool IsAutoLookEnable { get; set; }
        public bool IsCameraLookKeepEnable { get; set; }
        public bool ChainskipEnable { get; set; }
        public bool Chainskiping { get; set; }
        public bool ForceReadSkip { get; set; }

        /// <summary>
        /// Resets the scalar state for a new event. The per-slot lists are cleared by ReleaseList
        /// instead.
        /// </summary>
        public void Initialize()
        {
            IsSceneTimeIgnore = false;
            IsSceneTimeStopping = false;
            IsAutoLookEnable = false;
            IsCameraLookKeepEnable = false;
            actorSet = false;
            smoothCameraFollowTime = 0.2f;
            smoothCameraMoveTime = 0f;
            CurrentCameraNo = -1;
            targetActor = null;
            targetMarker = string.Empty;
            targetPosition = Vector3.zero;
            positionAdjustY = 0f;
            currentLookAtPosition = Vector3.zero;
            cameraLookVelocity = Vector3.zero;
            cameraMoveVelocity = Vector3.zero;
            ChainskipEnable = false;
            Chainskiping = false;
            shakeEnable = true;
            shaking = false;
            shakeMaxPower = 0f;
            shakeDecayTime = 0f;
            shakeTime = 0f;
            shakeIntensity = Vector3.zero;
            ForceReadSkip = false;
        }

        /// <summary>
        /// Destroys the camera copies and registered objects, and empties the lists that
        /// OriginalBackup fills.
        /// </summary>
        public void ReleaseList()
        {
            foreach (Transform cam in OriginalCameras)
            {
                if (cam != null)
                {
                    Destroy(cam.gameObject);
                }
            }
            OriginalCameras.Clear();
            ExFov.Clear();
            cameraMoving.Clear();
            CurrentCameraNo = -1;
            NoShakeCameraPosition.Clear();
            foreach (GameObject obj in eventObj)
            {
                Destroy(obj);
            }
            eventObj.Clear();
        }

        /// <summary>
        /// Backs up each camera's transform and FOV. A null slot gets placeholder entries, so
        /// OriginalCameras[i] still matches i.
        /// </summary>
        public void OriginalBackup(Camera[] cameras)
        {
            for (int i = 0; i < cameras.Length; i++)
            {
                if (cameras[i] != null)
                {
                    // Instantiate on a Transform clones its whole GameObject, camera included, as
                    // the snapshot, and ReleaseList destroys it. Indexing by i requires the lists
                    // to be empty on entry.
                    OriginalCameras.Add(Instantiate<Transform>(cameras[i].transform));
                    OriginalCameras[i].position = cameras[i].transform.position;
                    OriginalCameras[i].rotation = cameras[i].transform.rotation;
                    OriginalCameras[i].localScale = cameras[i].transform.localScale;
                    ExFov.Add(new ExpansionFov());
                    ExFov[i].SetOriginalFov(cameras[i].fieldOfView);
                    ExFov[i].SetFov(cameras[i].fieldOfView);
                    NoShakeCameraPosition.Add(cameras[i].transform.position);
                    cameraMoving.Add(false);
                    ExEvent.endCameraPosition.Add(cameras[i].transform.position);
                }
                else
                {
                    OriginalCameras.Add(null);
                    ExFov.Add(new ExpansionFov());
                    NoShakeCameraPosition.Add(Vector3.zero);
                    cameraMoving.Add(false);
                    ExEvent.endCameraPosition.Add(Vector3.zero);
                }
            }
        }

        public Transform GetInitCameraTransform(int i)
        {
            if (OriginalCameras.Count >= i)
            {
                return OriginalCameras[i].transform;
            }
            return null;
        }

        public float GetInitCameraFov(int i)
        {
            if (OriginalCameras.Count >= i)
            {
                return ExFov[i].OriginalFov;
            }
            return 45f;
        }

        /// <summary>
        /// Tracks an actor. A null actor changes nothing and returns false.
        /// </summary>
        public bool SetTargetActor(EventActor ea, bool autoEnable = true)
        {
            if (ea != null)
            {
                targetActor = ea;
                actorSet = true;
                markerObjectSet = false;
                IsAutoLookEnable = autoEnable;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Tracks a scene object. With null, no object is tracked, so updateTargetPosition keeps
        /// the last target point.
        /// </summary>
        public bool SetTargetMarker(GameObject markerObject, bool autoEnable = true)
        {
            targetObjectMarker = markerObject;
            actorSet = false;
            IsAutoLookEnable = autoEnable;
            if (markerObject != null)
            {
                markerObjectSet = true;
            }
            else
            {
                markerObjectSet = false;
            }
            return true;
        }

        public void SetMarker(string name)
        {
            targetMarker = name;
        }

        public void TargetisActor(bool target)
        {
            actorSet = target;
        }

        public void SetAdjastPositionY(float posY)
        {
            positionAdjustY = posY;
        }

        /// <summary>
        /// Unlike SetTargetPosition, this leaves actor tracking on, so a position set right after
        /// SetTargetActor serves only as the starting point.
        /// </summary>
        public void SetTargetFirstPosition(Vector3 pos, bool autoEnable = true)
        {
            targetPosition = pos;
            IsAutoLookEnable = autoEnable;
        }

        public void SetTargetPosition(Vector3 pos, bool autoEnable = true)
        {
            targetPosition = pos;
            actorSet = false;
            IsAutoLookEnable = autoEnable;
        }

        public void SetSmoothFollowTime(float time)
        {
            smoothCameraFollowTime = time;
        }

        public void SetEndCameraPosiiton(int No, Vector3 pos)
        {
            if (No >= 0 && No < endCameraPosition.Count)
            {
                endCameraPosition[No] = pos;
            }
        }

        public void SetCameraMoveTime(float time)
        {
            smoothCameraMoveTime = time;
        }

        public void CopyCamera(Camera tempCamera)
        {
            ExpansionCamera = tempCamera;
        }

        /// <summary>
        /// Keeps the current slot's unshaken base: it is recorded while still and restored before
        /// each shaking frame, so offsets do not add up. A pending move then jumps or smooth-damps
        /// toward the end position and updates the base. The move stays in force until
        /// analyzeCamera switches away.
        /// </summary>
        public void UpdateCameraPosition(ref Camera currentCamera)
        {
            if (CurrentCameraNo >= 0 && CurrentCameraNo < OriginalCameras.Count)
            {
                if (!shaking)
                {
                    NoShakeCameraPosition[CurrentCameraNo] = currentCamera.transform.position;
                }
                else
                {
                    currentCamera.transform.position = NoShakeCameraPosition[CurrentCameraNo];
                }
                if (cameraMoving[CurrentCameraNo])
                {
                    if (smoothCameraMoveTime == 0f)
                    {
                        currentCamera.transform.position = endCameraPosition[CurrentCameraNo];
                    }
                    else
                    {
                        currentCamera.transform.position = Vector3.SmoothDamp(currentCamera.transform.position, endCameraPosition[CurrentCameraNo], ref cameraMoveVelocity, smoothCameraMoveTime);
                    }
                    NoShakeCameraPosition[CurrentCameraNo] = currentCamera.transform.position;
                }
            }
        }

        /// <summary>
        /// With auto-look off, the look point is reset three units ahead each frame, leaving the
        /// camera's facing as it is. With auto-look on, the point smooth-damps toward the target;
        /// outside keep mode, auto-look turns off once the point equals the target.
        /// </summary>
        public void CalcPosition(ref Camera camera)
        {
            if (!IsAutoLookEnable)
            {
                if (camera != null)
                {
                    CalcLookAtPosition(ref camera);
                    camera.transform.LookAt(currentLookAtPosition);
                }
                return;
            }
            updateTargetPosition();
            currentLookAtPosition = Vector3.SmoothDamp(currentLookAtPosition, targetPosition, ref cameraLookVelocity, smoothCameraFollowTime);
            if (camera != null)
            {
                camera.transform.LookAt(currentLookAtPosition);
            }
            if (!IsCameraLookKeepEnable && currentLookAtPosition == targetPosition)
            {
                IsAutoLookEnable = false;
            }
        }

        public void CalcLookAtPosition(ref Camera camera)
        {
            currentLookAtPosition = camera.transform.position + camera.transform.forward * 3f;
        }

        /// <summary>
        /// Actor tracking uses the named child if found, else the actor root, plus the Y
        /// adjustment. Marker tracking uses the object's position. In any other case the last point
        /// stays.
        /// </summary>
        void updateTargetPosition()
        {
            if (actorSet)
            {
                Transform target = null;
                if (!string.IsNullOrEmpty(targetMarker))
                {
                    GameObject obj = FindDeep(targetActor, targetMarker, false);
                    if (obj != null)
                    {
                        target = obj.transform;
                    }
                    if (target != null)
                    {
                        targetPosition = target.position;
                        targetPosition.y += positionAdjustY;
                        return;
                    }
                }
                targetPosition = targetActor.transform.position;
                targetPosition.y += positionAdjustY;
                return;
            }
            if (markerObjectSet && targetObjectMarker != null)
            {
                targetPosition = targetObjectMarker.transform.position;
            }
        }

        /// <summary>
        /// Advances every slot's FOV each frame, so off-screen slots keep easing too, then applies
        /// the current slot's value.
        /// </summary>
        public void CalcFov(ref Camera camera)
        {
            if (CurrentCameraNo >= 0)
            {
                foreach (ExpansionFov fov in ExFov)
                {
                    fov.CalcFov();
                }
                camera.fieldOfView = ExFov[CurrentCameraNo].NowFov;
            }
        }

        /// <summary>
        /// Depth-first search of the actor and its children for an exact name.
        /// GetComponentsInChildren includes the actor itself.
        /// </summary>
        public GameObject FindDeep(EventActor ea, string name, bool includeInactive = false)
        {
            Transform[] children = ea.GetComponentsInChildren<Transform>(includeInactive);
            foreach (Transform child in children)
            {
                if (child.name == name)
                {
                    return child.gameObject;
                }
            }
            return null;
        }

        public void SetShakeCameraActive(bool val)
        {
            shakeEnable = val;
        }

        public bool ShakeCameraEnable()
        {
            return shakeEnable;
        }

        public bool ShakingNow()
        {
            return shaking;
        }

        public void NoneShakeCurrentCamera(ref Camera currentCamera)
        {
            if (CurrentCameraNo >= 0 && shaking)
            {
                currentCamera.transform.position = NoShakeCameraPosition[CurrentCameraNo];
            }
        }

        /// <summary>
        /// Sets the power, the decay window and the duration; UpdateShake counts the duration down.
        /// </summary>
        public void SetShakeState(float power, float decay = 0f, float MaxTime = 0.5f)
        {
            shakeMaxPower = power;
            shakeDecayTime = decay;
            shakeTime = MaxTime;
        }

        /// <summary>
        /// Each frame adds a random offset within a sphere of radius power times rate. rate stays 1
        /// until the time left drops below the decay window, then falls linearly to 0.
        /// </summary>
        public void UpdateShake(ref Camera currentCamera)
        {
            if (shakeEnable)
            {
                if (shakeTime > 0f)
                {
                    float rate = 1f;
                    if (shakeTime < shakeDecayTime)
                    {
                        rate = shakeTime / shakeDecayTime;
                    }
                    shakeIntensity = Random.insideUnitSphere * shakeMaxPower * rate;
                    shakeTime -= Time.deltaTime;
                    shaking = true;
                }
                else
                {
                    shakeIntensity = Vector3.zero;
                    shaking = false;
                }
                if (CurrentCameraNo >= 0)
                {
                    currentCamera.transform.position += shakeIntensity;
                }
            }
        }

        public Vector3 GetCurrentLookAtPosition()
        {
            return currentLookAtPosition;
        }

        /// <summary>
        /// Keep-looking actors slerp toward their look target by rotateTime each frame. Timed turns
        /// slerp from begin to end by elapsed time over max time, and stop once the end is reached.
        /// </summary>
        public void CalcAllActorRotate(EventActor[] allActor)
        {
            foreach (EventActor ea in allActor)
            {
                if (ea != null && ea.AnimalData != null)
                {
                    if (ea.IsLookingKeep)
                    {
                        Vector3 relativePos = ea.GetLookTargetPosition() - ea.transform.position;
                        relativePos.y = 0f;
                        Quaternion rotation = Quaternion.LookRotation(relativePos);
                        ea.transform.rotation = Quaternion.Slerp(ea.transform.rotation, rotation, ea.rotateTime);
                    }
                    else if (ea.IsRotating)
                    {
                        ea.nowRotateTime += Time.deltaTime * Time.timeScale;
                        if (ea.nowRotateTime > ea.maxRotateTime)
                        {
                            ea.nowRotateTime = ea.maxRotateTime;
                            ea.IsRotating = false;
                        }
                        ea.transform.rotation = Quaternion.Slerp(ea.GetBeginRotate, ea.GetEndRotate, ea.nowRotateTime / ea.maxRotateTime);
                    }
                }
            }
        }

        /// <summary>
        /// Stops the iTween tweens and snaps skippable moves, tweened turns and timed turns to
        /// their ends.
        /// </summary>
        public void SkipActorMoveRotate(EventActor[] allActor)
        {
            if (allActor != null)
            {
                foreach (EventActor ea in allActor)
                {
                    if (ea != null && ea.AnimalData != null)
                    {
                        if (ea.IsMoveEnable && ea.IsMoveSkipEnable)
                        {
                            iTween.Stop(ea.gameObject, "move");
                            ea.gameObject.transform.position = ea.GetEndMovePosition;
                            ea.IsMoveEnable = false;
                        }
                        if (ea.IsRotateEnable)
                        {
                            iTween.Stop(ea.gameObject, "rotate");
                            ea.transform.rotation = ea.GetEndRotate;
                            ea.IsRotateEnable = false;
                        }
                        if (ea.IsRotating)
                        {
                            ea.transform.rotation = ea.GetEndRotate;
                            ea.IsRotating = false;
                        }
                    }
                }
            }
        }

        public void ResetCameraMoveVelocity()
        {
            cameraMoveVelocity = Vector3.zero;
            cameraLookVelocity = Vector3.zero;
        }
    }

    /// <summary>
    /// カメラの視野角変化を管理する
    /// </summary>
    public class ExpansionFov
    {
        /// <summary>
        /// SmoothDamp velocity; SetFov zeroes it so that each new goal starts from rest.
        /// </summary>
        public float velocity;

        public ExpansionFov()
        {
            Initialize();
        }

        public float OriginalFov { get; set; }
        public float GoalFov { get; set; }
        public float NowFov { get; set; }
        public float AllChangeTime { get; set; }

        /// <summary>
        /// Defaults for a slot; OriginalBackup overwrites the FOV values of filled slots.
        /// </summary>
        public void Initialize()
        {
            OriginalFov = 1f;
            GoalFov = 45f;
            NowFov = 1f;
            AllChangeTime = 0f;
            velocity = 0f;
        }

        public void SetOriginalFov(float fov)
        {
            OriginalFov = fov;
        }

        public void SetFov(float fov)
        {
            GoalFov = fov;
            velocity = 0f;
        }

        public void SetChangeTime(float time)
        {
            AllChangeTime = time;
        }

        /// <summary>
        /// The smoothing time is half of AllChangeTime, e.g. 1 for a change time of 2. A change
        /// time of 0 makes the value reach the goal almost at once.
        /// </summary>
        public float CalcFov()
        {
            NowFov = Mathf.SmoothDamp(NowFov, GoalFov, ref velocity, AllChangeTime / 2f, float.PositiveInfinity);
            return NowFov;
        }
    }
}
