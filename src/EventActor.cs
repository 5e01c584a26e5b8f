/*
 * Places one world character into a scripted event scene. Each component resolves its role
 * (Actors) to a person, dragon, steward or animal and checks that character against the sex, age,
 * condition and baby rules. It then moves the character into the event area and builds its model,
 * animator hookup, shadow and effects. Roles are resolved by reflection into a matching
 * scanAnimal… property. Most of those properties look people up through WorldData and its
 * companies, reorder them with swapStudentPC, swapFarmer or shuffleList, and keep the result in
 * the parent EventData's cache, so sibling actors with different ActorIndex values read different
 * slots of one shared list. Start drives the whole path: it reads the AnimalData getter, warps the
 * character, then calls ReloadModel, whose modelLoaded callback supplies the Animator that
 * PlayMotion and SetAnimatorParam use.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Component for one role slot in an event; it must sit under a parent object carrying EventData,
/// because every cache read and write, the event area and the event owners all come from that
/// parent.
/// </summary>
public class EventActor : MonoBehaviour
{
    [Header("Script Setting :")]
    public ScheduleSystem.EventLabel EventId;

    /// <summary>
    /// Role names. findActors turns every value except Empty into a property name by prefixing
    /// "scanAnimal", so Winner resolves through scanAnimalWinner and GayaGuest through
    /// scanAnimalGayaGuest; renaming a member without renaming its property breaks the lookup at
    /// run time. ToString() of these values also serves as the key for role entries in the shared
    /// EventData cache.
    /// </summary>
    public enum ActorsVal
    {
        /// <summary>
        /// Empty is skipped by findActors and resolves to no character; Start then leaves the
        /// object inactive.
        /// </summary>
        Empty = 0,
        Player, // プレイヤー
        Sinro, // 今日の婚約者女
        Sinpu, // 今日の婚約者男
        PapaSinro, // 婚約者女の父
        MamaSinro, // 婚約者女の母
        FriendSinro, // 婚約者女の親友
        PapaSinpu, // 婚約者男の父
        MamaSinpu, // 婚約者男の母
        FriendSinpu, // 婚約者男の親友
        LeftFighter, // イベント結果左ファイター
        RightFighter, // イベント結果右ファイター
        Winner, // イベント結果左右どちらか勝ったファイター
        Fighters, // ファイター全般
        Champion, // 優勝者
        King, // 王様
        Prince, // 王太子
        Royal, // 王族系
        MasterPriest, // ドラゴン神官マスター
        MasterMiko, // ドラゴン巫女マスター
        President, // 議長
        MemberDiet, // 中会議のメンバー
        Knight, // 騎士団
        Striker, // 突撃隊
        Gunner, // 炎の輪
        Farmer, // 農場
        Teacher, // 学校時代の担任
        Student, // 学校の生徒
        NewStudent, // 入学式の子供
        NewStudentParent, // 新入生の親
        Graduate, // 卒業式(3年生)
        GraduateParent, // 卒業生の親
        BirthdayChild, // 今日誕生日の子供
        HouseLeader, // 当事者の家長
        Successor, // 当事者の家長の嫡男
        Pregnant, // 当事者の妊婦
        NewBaby, // 産まれたての赤ちゃん
        Husband, // 当事者の旦那
        Kitoku, // 当事者の死者(危篤)
        Mosyu, // 当事者の死者(死去)
        DokyoIzoku, // 当事者の死者の同居者
        BekkyoIzoku, // 当事者の死者の別居の親族
        IzokuFriends, // 当事者の死者の友達
        Miss, // ミスコンの出場者
        Mr, // ミスター
        DateMale, // デート番の男
        DateFemale, // デート番の女
        Slave, // 奴隷
        SlaveCandidate,
        Master, // マスター
        MasterCandidate,
        DateLeader, // デートを申し込んだ男
        DateChaser, // デートを申し込まれた女
        BarMaster, // 酒場のマスター
        JudgeA, // 判事A
        JudgeB, // 判事B
        JudgeC, // 判事C
        Dragon, // 大ドラゴン
        Familys, // 子供
        Guest, // お客さん
        Misa, // ミサの参加者
        FishMan, // 釣り大会の順位別人物
        DebugMaleNPC, // トーク確認用男NPC
        DebugFemaleNPC, // トーク確認用女NPC
        KingHusband, // 王様の旦那
        KingFamily, // 王族系
        NextChiefKnight, // 騎士団
        NextChiefStriker, // 突撃隊
        NextChiefGunner, // 炎の輪
        NextChiefFarmer, // 農場
        ChiefCandidateGunner0, // 1位候補
        ChiefCandidateGunner1, // 2位候補
        ChiefCandidateGunner2, // 3位候補
        ChiefCandidateGunner3, // 他
        TopMr, // ナンパ父先頭
        TopMiss, // ナンパ母先頭
        HouseHusband, // 専業主夫
        PlayerPvP, // 村人PvP用
        EnemyPvP, // 挑戦者PvP用
        GayaGuest, // 農場ガヤ
    };

    /// <summary>
    /// When EnableAdult is false, the AnimalData getter rejects a human whose IsAdult is true;
    /// EnableChild does the same for IsChild. Either rejection clears isEnable, so the actor stays
    /// hidden for the rest of the event.
    /// </summary>
    public bool EnableAdult = true; // 大人を含む
    public bool EnableChild = true; // 子供を含む

    public int EventIndex;
    public ActorsVal Actors;
    /// <summary>
    /// Slot in the role's list. List-based scan properties return null when the index falls outside
    /// the list, which leaves the actor disabled. For Knight, Striker, Gunner and Farmer, index 0
    /// returns the company's event leader instead of list[0], and in DragonBattle events only index
    /// 0 of Fighters yields anyone.
    /// </summary>
    public int ActorIndex;     // foreachとか別の配列から登場テーブルを使うなら「１」、それ以外なら０
    /// <summary>
    /// Gate for the AnimalData getter: while false it returns null. Start sets it to true before
    /// the first read, and a failed filter, a missing marker or SetDisableAnimal sets it to false.
    /// In this class only Start sets it back to true.
    /// </summary>
    bool isEnable = false;

    public int PriorityConflict;// errが起きた時にメッセージ文を出すエディタ専用変数

    /// <summary>
    /// Filled by modelLoaded from the loaded model and cleared by ReloadModel, so PlayMotion and
    /// SetAnimatorParam act only once a model has finished loading.
    /// </summary>
    Animator refAnimator = null;
    /// <summary>
    /// Last motion requested through PlayMotion, recorded even when no animator exists yet;
    /// OnAnimationEvent passes it to EventData with each animation event.
    /// </summary>
    string curMotion = null;

    /// <summary>
    /// Movement and rotation targets written by the Set… methods and exposed by the Get… properties
    /// below. This class only stores them and raises IsMoveEnable or IsRotateEnable; it never reads
    /// them itself.
    /// </summary>
    Vector3 endMovePosition = Vector3.zero;
    Vector3 endLookAtPosition = Vector3.zero;
    Quaternion beginRotetionVal = new Quaternion();
    Quaternion endRotetionVal = new Quaternion();

    public float nowRotateTime;
    public float maxRotateTime;
    public float rotateTime;
    GameObject lookTarget = null;

    /// <summary>
    /// Character found by findActors on the first AnimalData read. It is kept after a filter
    /// rejection, and modelLoaded, AddRegionModel, RemoveRegionModel and AddWeaponModel read it
    /// directly rather than through the filtering getter.
    /// </summary>
    AnimalData animalData = null;
    /// <summary>
    /// Unknown means no sex filter. Any other value makes the AnimalData getter reject a human of
    /// the other sex and any living character whose GetHuman is null. It also selects father or
    /// mother in scanParent and the miko or priest rank in scanAnimalSlave and scanAnimalMaster,
    /// where Unknown yields null.
    /// </summary>
    public ProfileData.SexCode Sex = ProfileData.SexCode.Unknown;

    /// <summary>
    /// Name of a scene object looked up with GameObject.Find in Start. When the name is set but no
    /// object has it, the role is set to Empty and the actor is deactivated instead of staying at
    /// its scene position.
    /// </summary>
    public string InitialPointMarker = null;

    public bool IsMoveEnable { get; set; }
    public bool IsRotateEnable { get; set; }
    public bool IsRotating { get; set; }
    public bool IsLookingKeep { get; set; }
    public bool IsMoveSkipEnable { get; set; }

    /// <summary>
    /// Clearing isEnable makes later AnimalData reads return null as well as hiding the object, so
    /// the model methods that read AnimalData see no character afterwards.
    /// </summary>
    public void SetDisableAnimal()
    {
        isEnable = false;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// A layer of -1 lets the Animator play the first state with that name on any layer. With
    /// blendOn the new state is cross-faded over 0.25 seconds of fixed time; without it the state
    /// starts at once through Play.
    /// </summary>
    public void PlayMotion(string motionName, int layer = -1, bool blendOn = true)
    {
        // A repeated request is dropped only when layer 0 is already in that state and it was also
        // the last requested motion, so calling this each frame does not restart the clip. The
        // check always looks at layer 0, whatever layer was passed.
        if (refAnimator != null)
        {
            // 現在のアニメーションステートを返します。
            if (refAnimator.GetCurrentAnimatorStateInfo(0).IsName(motionName) && curMotion == motionName)
            {
                return;
            }
        }

        // Recorded before the animator check, so a motion requested before the model has loaded is
        // still the one reported with animation events.
        curMotion = motionName;
        if (refAnimator != null)
        {
            if (blendOn)
                refAnimator.CrossFadeInFixedTime(motionName, 0.25f,
                                     layer, Mathf.NegativeInfinity);
            else
                refAnimator.Play(motionName, layer);
        }
    }

    /// <summary>
    /// Stores the destination and raises IsMoveEnable; no code in this class lowers that flag
    /// again.
    /// </summary>
    public void SetEndMovePosition(Vector3 pos)
    {
        endMovePosition = pos;
        IsMoveEnable = true;
    }

    public Vector3 GetEndMovePosition { get { return endMovePosition; } }

    /// <summary>
    /// Both this and SetBeginEndRotate raise IsRotateEnable. This one stores a point to face, the
    /// other a start and end orientation; each only overwrites its own fields.
    /// </summary>
    public void SetEndLookAtPosition(Vector3 position)
    {
        endLookAtPosition = position;
        IsRotateEnable = true;
    }

    public Vector3 GetEndLookAtPosition { get { return endLookAtPosition; } }

    /// <summary>
    /// The begin and end quaternions are stored as given; nothing here checks or normalizes them.
    /// </summary>
    public void SetBeginEndRotate(Quaternion begin, Quaternion end)
    {
        beginRotetionVal = begin;
        endRotetionVal = end;
        IsRotateEnable = true;
    }

    public Quaternion GetBeginRotate { get { return beginRotetionVal; } }

    public Quaternion GetEndRotate { get { return endRotetionVal; } }

    /// <summary>
    /// Holding a GameObject rather than a position means GetLookTargetPosition reports where the
    /// target is at the moment of the call.
    /// </summary>
    public void SetLookTarget(GameObject obj)
    {
        lookTarget = obj;
    }

    /// <summary>
    /// When SetLookTarget was never called or was given null, this logs a warning naming this
    /// object and returns Vector3.zero instead of failing.
    /// </summary>
    public Vector3 GetLookTargetPosition()
    {
        if (lookTarget != null)
        {
            return lookTarget.transform.position;
        }

        Debug.LogWarning(string.Format("{0} Not hold lookTarget! return safety zero.", gameObject.name));
        return Vector3.zero;
    }

    /// <summary>
    /// Ignored while no animator has been loaded or while the animator's object is inactive in the
    /// hierarchy; val defaults to true, so a call with only a name switches the bool parameter on.
    /// </summary>
    public void SetAnimatorParam(string str, bool val = true)
    {
        if (refAnimator != null && refAnimator.gameObject.activeInHierarchy)
        {
            refAnimator.SetBool(str, val);
        }
    }

    /// <summary>
    /// The role is resolved on the first read, and the filters are applied again on every read
    /// while isEnable holds. Each failing check clears isEnable and returns null, so a single
    /// rejection disables the actor for the rest of its life. Sex, adult and child filters apply in
    /// every event. Dinner, and King in a king event, then skip the condition checks. After that,
    /// critical or baby-holding characters pass only in the roles and events listed.
    /// </summary>
    public AnimalData AnimalData
    {
        get
        {
            if (!isEnable)
            {
                return null;
            }

            // findActors runs only while animalData is null, so a role that resolved to nobody is
            // searched again on the next read, for example after the parent cache has been filled
            // by a sibling actor.
            if (animalData == null)
            {
                animalData = findActors(Actors);
            }
            if (animalData != null)
            {
                if (animalData.IsLiving)
                {
                    // GetHuman is null for dragons, stewards and other animals; those skip every
                    // human filter below unless a Sex is set.
                    HumanData tHuman = animalData.GetHuman;
                    if (tHuman != null)
                    {
                        // A HumanData whose sex differs from a non-Unknown Sex is rejected even if
                        // another filter would have allowed it.
                        if (Sex != ProfileData.SexCode.Unknown && tHuman.Sex != Sex)
                        {
                            isEnable = false;
                            return null;
                        }
                        else if (!EnableAdult && tHuman.IsAdult)
                        {
                            isEnable = false;
                            return null;
                        }
                        else if (!EnableChild && tHuman.IsChild)
                        {
                            isEnable = false;
                            return null;
                        }
                        else if (EventId == ScheduleSystem.EventLabel.Dinner)
                        {
                            //食事だけ居なかったら待機
                        }
                        else if (Actors == ActorsVal.King && EventCheck.IsKingEvent(EventId))
                        {
                            // A King actor in a king event passes without condition checks. This
                            // matches scanAnimalKing, which only swaps in the husband outside king
                            // events.
                            ;
                        }
                        else
                        {
                            // A character in critical condition may appear only as HouseLeader,
                            // Successor, Kitoku, Mosyu or PlayerPvP; any other role disables the
                            // actor.
                            if (tHuman.IsCriticalCondition)
                            { // 危篤でもイベントに出られる役柄
                                switch (Actors)
                                {
                                    case ActorsVal.HouseLeader:
                                    case ActorsVal.Successor:
                                    case ActorsVal.Kitoku:
                                    case ActorsVal.Mosyu:
                                    case ActorsVal.PlayerPvP:
                                        break;
                                    default:
                                        isEnable = false;
                                        return null;
                                }
                            }

                            // A character holding a baby passes for the fighter, council, gunner
                            // candidate, PvP and family roles listed. Knight and Striker also pass
                            // in fight, new-year and year-end events. Every other role passes only
                            // in new-year or year-end events or in the farm, President, Festival1
                            // and Admission events listed.
                            if (tHuman.IsHaveBaby)
                            { // 赤ちゃんを抱えていても出られる役柄とイベント
                                switch (Actors)
                                {
                                    case ActorsVal.LeftFighter:
                                    case ActorsVal.RightFighter:
                                    case ActorsVal.Winner:
                                    case ActorsVal.Fighters:
                                    case ActorsVal.Champion:
                                    case ActorsVal.President:
                                    case ActorsVal.MemberDiet:
                                    case ActorsVal.ChiefCandidateGunner0:
                                    case ActorsVal.ChiefCandidateGunner1:
                                    case ActorsVal.ChiefCandidateGunner2:
                                    case ActorsVal.ChiefCandidateGunner3:
                                    case ActorsVal.PlayerPvP:
                                    case ActorsVal.HouseLeader:
                                    case ActorsVal.Successor:
                                    case ActorsVal.Pregnant:
                                    case ActorsVal.Mosyu:
                                        break;
                                    case ActorsVal.Knight:
                                    case ActorsVal.Striker:
                                        if (EventLabelExt.IsFightEvent(EventId))
                                        {
                                            break;
                                        }
                                        else if (EventLabelExt.IsNewYearEvent(EventId) || EventLabelExt.IsYearEndEvent(EventId))
                                        {
                                            break;
                                        }
                                        isEnable = false;
                                        return null;
                                    default:
                                        if (EventLabelExt.IsNewYearEvent(EventId) || EventLabelExt.IsYearEndEvent(EventId))
                                        {
                                            break;
                                        }
                                        switch (EventId)
                                        {
                                            case ScheduleSystem.EventLabel.FarmerWheatCropBeg:
                                            case ScheduleSystem.EventLabel.FarmerWheatCropEnd:
                                            case ScheduleSystem.EventLabel.FarmerFruitCropBeg:
                                            case ScheduleSystem.EventLabel.FarmerFruitCropEnd:
                                            case ScheduleSystem.EventLabel.FarmerWheatPlantBeg:
                                            case ScheduleSystem.EventLabel.FarmerWheatPlantEnd:
                                            case ScheduleSystem.EventLabel.President:
                                            case ScheduleSystem.EventLabel.PresidentPartB:
                                            case ScheduleSystem.EventLabel.Festival1:
                                            case ScheduleSystem.EventLabel.Admission:
                                                break;
                                            default:
                                                isEnable = false;
                                                return null;
                                        }
                                        break;
                                }
                            }
                        }
                    }
                    else if (Sex != ProfileData.SexCode.Unknown)
                    {
                        isEnable = false;
                        return null;
                    }
                }
                else
                {
                    // A character whose IsLiving is false disables the actor whatever its role.
                    isEnable = false;
                    return null;
                }
            }

            return animalData;
        }
    }

    /// <summary>
    /// Area of the parent event. Start warps the character into it, scanAnimalBirthdayChild
    /// searches its household, and the contest and crowd guest lists compare people's NowArea with
    /// it.
    /// </summary>
    private AreaName currentArea { get { return eventData.CurrentArea; } }


    EventData gObjOwn;
    /// <summary>
    /// The parent's EventData component is looked up once and then reused. Every cache helper, the
    /// event area, the owners and the household scans go through it, so the actor needs a parent
    /// with that component before any of them is read.
    /// </summary>
    EventData eventData
    {
        get
        {
            if (gObjOwn == null)
            {
                gObjOwn = transform.parent.gameObject.GetComponent<EventData>();
            }
            return gObjOwn;
        }
    }
    HumanData hOwner1;
    /// <summary>
    /// Event owners as reported by EventData. They are cached once non-null; a null answer is asked
    /// for again on the next read. The date, slave, master and family roles are all derived from
    /// these two.
    /// </summary>
    HumanData humanOwner1
    {
        get
        {
            if (hOwner1 == null)
            {
                hOwner1 = eventData.HumanOwner1;
            }
            return hOwner1;
        }
    }
    HumanData hOwner2;
    HumanData humanOwner2
    {
        get
        {
            if (hOwner2 == null)
            {
                hOwner2 = eventData.HumanOwner2;
            }
            return hOwner2;
        }
    }
    /// <summary>
    /// Thin wrappers over the EventData cache. Role entries use ActorsVal.ToString() as key, and
    /// other entries use fixed strings. Because the cache belongs to the parent, every actor under
    /// the same event sees the same entries, so the first actor of a role builds a list and its
    /// siblings only index into it.
    /// </summary>
    AnimalData getCacheActors(string key)
    {
        return eventData.GetCacheActors(key);
    }
    /// <summary>
    /// Returns null both when nothing is cached under the role's name and when the cached entry has
    /// no HumanData.
    /// </summary>
    HumanData getCacheHuman(ActorsVal act)
    {
        AnimalData ad = eventData.GetCacheActors(act.ToString());
        if (ad != null)
        {
            return ad.GetHuman;
        }
        return null;
    }

    /// <summary>
    /// Returns its argument so a caller can store and assign in one expression, as getTodayDead and
    /// the slave and master scans do.
    /// </summary>
    AnimalData setCacheActors(string key, AnimalData man)
    {
        eventData.SetCacheActors(key, man);
        return man;
    }
    void setCacheActors(ActorsVal act, AnimalData man)
    {
        eventData.SetCacheActors(act.ToString(), man);
    }
    List<HumanData> getCacheListActors(string key)
    {
        return eventData.GetCacheListActors(key);
    }
    List<HumanData> getCacheListActors(ActorsVal act)
    {
        return eventData.GetCacheListActors(act.ToString());
    }
    void setCacheListActors(string key, List<HumanData> list)
    {
        eventData.SetCacheListActors(key, list);
    }
    void setCacheListActors(ActorsVal act, List<HumanData> list)
    {
        eventData.SetCacheListActors(act.ToString(), list);
    }

    /// <summary>
    /// isEnable is set before reading AnimalData because the getter returns null while it is false.
    /// Only humans, dragons and stewards are placed. Anything else, or a role that resolves to
    /// nobody or fails a filter, leaves the object inactive and disabled.
    /// </summary>
    void Start()
    {
        isEnable = true;

        AnimalData modelData = AnimalData;

        if (modelData != null)
        {
            if (modelData.IsHuman || modelData.IsDragon || modelData.IsSteward)
            {
                // CurrentEvent and clearMark are set together so OnDestroy can undo exactly this
                // mark. EventWarp then moves the character into the event's area.
                modelData.CurrentEvent = EventId;
                clearMark = modelData;
                modelData.EventWarp(currentArea);

                // 試合のあるイベントでは出場者と判事の位置をイベント終了後に試合会場へ
                if (modelData.IsHuman)
                {
                    // Only the closing and second-round tournament events are listed, and only the
                    // fighter, champion and judge roles, so other roles and events leave the
                    // character's after-event position alone.
                    switch (EventId)
                    {
                        case ScheduleSystem.EventLabel.CloseKnight:
                        case ScheduleSystem.EventLabel.KnightCup2:
                        case ScheduleSystem.EventLabel.CloseChoose:
                        case ScheduleSystem.EventLabel.ChooseCup2:
                        case ScheduleSystem.EventLabel.CloseDDCup:
                        case ScheduleSystem.EventLabel.DragonDropCup2:
                        case ScheduleSystem.EventLabel.CloseStrikersLeague:
                        case ScheduleSystem.EventLabel.StrikersLeague2:
                            switch (Actors)
                            {
                                case ActorsVal.LeftFighter:
                                case ActorsVal.RightFighter:
                                case ActorsVal.Fighters:
                                case ActorsVal.Champion:
                                case ActorsVal.JudgeA:
                                case ActorsVal.JudgeB:
                                case ActorsVal.JudgeC:
                                    modelData.GetHuman.ChangePositionForEventEnd(WorldData.Tag.Match);
                                    break;
                            }
                            break;
                    }
                }

                // イニシャルポイント
                if (!string.IsNullOrEmpty(InitialPointMarker))
                {
                    // A found marker gives the actor its position, rotation and scale. A missing
                    // marker sets the role to Empty, drops the cached character and hides the
                    // object, so later AnimalData reads resolve nothing.
                    GameObject mark = GameObject.Find(InitialPointMarker);
                    if (mark != null)
                    {
                        gameObject.transform.position = mark.transform.position;
                        gameObject.transform.rotation = mark.transform.rotation;
                        gameObject.transform.localRotation = mark.transform.localRotation;
                        gameObject.transform.localScale = mark.transform.localScale;
                    }
                    else
                    {
                        Actors = ActorsVal.Empty;
                        animalData = null;
                        gameObject.SetActive(false);
                        isEnable = false;
                        return;
                    }
                }
                // The object is made active and enabled before the model is built, because
                // ReloadModel adds components and loads the model onto this same object.
                gameObject.SetActive(true);
                isEnable = true;

                // メッシュレンダ消去
                SkinnedMeshRenderer sw = gameObject.GetComponent<SkinnedMeshRenderer>();
                // The object's own SkinnedMeshRenderer and its pelvis child are hidden before
                // ReloadModel builds the character model on it. An object without that renderer
                // skips this step.
                if (sw != null)
                {
                    sw.enabled = false;
                    //骨盤
                    Transform bon = UnityUtility.FindChild(sw.gameObject.transform, "pelvis", false);
                    if (bon != null)
                    {
                        bon.gameObject.SetActive(false);
                    }
                }

                ReloadModel();
                return;
            }
        }

        gameObject.SetActive(false);
        isEnable = false;
    }
    /// <summary>
    /// Rebuilds the visible model from the current AnimalData. It reuses an existing HumanModel or
    /// AnimalModel component, or adds one. refAnimator is cleared first, so PlayMotion and
    /// SetAnimatorParam wait until modelLoaded supplies the new Animator. Humans and stewards share
    /// HumanModel; other animals use AnimalModel with a model and texture name. A null AnimalData,
    /// for example after a rejection, builds nothing.
    /// </summary>
    public void ReloadModel()
    {
        refAnimator = null;

        AnimalData ad = AnimalData;
        if (ad != null)
        {
            GameObject mobj = gameObject;
            if (ad.IsHuman)
            {
                HumanData human = ad.GetHuman;
                animalModel = mobj.GetComponent<HumanModel>();
                if (animalModel == null)
                {
                    animalModel = mobj.AddComponent<HumanModel>();
                }

                // プレイヤーの場合のみ専用衣装を用いる
                bool isPlayerCostume = false;
                // Only the player, and only in ArenaBegin or ArenaEnd, is built from the Wrap…
                // appearance, costume, accessory and face fields. Every other human uses
                // Appearance, EventViewCostumeId and the regular face data.
                if (human.IsPlayer)
                {
                    switch (EventId)
                    {
                        // アリーナの開始と終了では専用衣装
                        case ScheduleSystem.EventLabel.ArenaBegin:
                        case ScheduleSystem.EventLabel.ArenaEnd:
                            isPlayerCostume = true;
                            break;
                    }
                }

                if (isPlayerCostume)
                {
                    humanModel.CreateEventModel(
                        mobj,
                        human.WrapAppearance,
                        human.WrapCostumeId,
                        human.WrapAccessory,
                        human.WrapFaceBaseType,
                        human.WrapFacePartsType,
                        modelLoaded);
                }
                else
                {
                    humanModel.CreateEventModel(
                        mobj,
                        human.Appearance,
                        human.EventViewCostumeId,
                        human.Accessory,
                        human.GetFaceBaseType,
                        human.GetFacePartsType,
                        modelLoaded);
                }
            }
            else if (ad.IsSteward)
            {
                // Stewards are built through HumanModel like humans, but with their ViewCostumeId
                // and no accessory.
                StewardData steward = ad.GetSteward;
                animalModel = mobj.GetComponent<HumanModel>();
                if (animalModel == null)
                {
                    animalModel = mobj.AddComponent<HumanModel>();
                }

                humanModel.CreateEventModel(
                    mobj,
                    steward.Appearance,
                    steward.ViewCostumeId,
                    null,
                    steward.GetFaceBaseType,
                    steward.GetFacePartsType,
                    modelLoaded);
            }
            else
            {
                // Non-human, non-steward characters, such as the dragon, get a plain AnimalModel
                // described only by model and texture names.
                animalModel = mobj.GetComponent<AnimalModel>();
                if (animalModel == null)
                {
                    animalModel = mobj.AddComponent<AnimalModel>();
                }

                animalModel.CreateEventModel(
                    mobj,
                    ad.ModelName,
                    ad.TextureName,
                    modelLoaded);
            }
        }
    }


    /// <summary>
    /// Explicit cast of animalModel. It holds only when ReloadModel created a HumanModel for a
    /// human or steward; for any other model component the cast throws InvalidCastException, while
    /// a null model passes through as null.
    /// </summary>
    HumanModel humanModel { get { return (HumanModel)animalModel; } }

    /// <summary>
    /// False before ReloadModel has created a model component, and otherwise whatever the model
    /// reports while its load is in progress.
    /// </summary>
    public bool IsLoadingModel { get { return animalModel != null && animalModel.IsLoadingModel; } }

    /// <summary>
    /// A face of 0 means no change and returns false. Other values are applied to the current human
    /// model using the Wrap appearance and face parts, and the result of TalkData.ChangeFaceParts
    /// is passed back.
    /// </summary>
    public bool ChangeFaceparts(int face)
    {
        if (face != 0)
        {
            HumanData human = AnimalData.GetHuman;
            if (human != null)
            {
                return TalkData.ChangeFaceParts(humanModel,
                    human.WrapAppearance, human.WrapFacePartsType, face);
            }
        }

        return false;
    }

    /// <summary>
    /// The prefix depends on isTalk: "talk_" when true and "area_" when false, so ("smile", false)
    /// gives "area_smile". A null name returns null.
    /// </summary>
    public string GetEmotionName(string emotionName, bool isTalk)
    {
        if (emotionName != null)
        {
            if (isTalk)
            {
                return string.Format("talk_{0}", emotionName);
            }
            else
            {
                return string.Format("area_{0}", emotionName);
            }
        }

        return null;
    }

    /// <summary>
    /// The name is lowercased and always built in its talk form, so "Smile" becomes "talk_smile"
    /// whichever isTalk is passed. isTalk only chooses the anchor: OverheadTarget when true and
    /// TopTarget when false. Returns false when no human model exists.
    /// </summary>
    public bool AddEmotionEffect(string effectName, bool isTalk)
    {
        string emoName = GetEmotionName(effectName.ToLower(), true);

        if (humanModel != null)
        {
            if (isTalk)
            {
                addEffect(humanModel.OverheadTarget, emoName);
            }
            else
            {
                addEffect(humanModel.TopTarget, emoName);
            }

            return true;
        }

        return false;
    }

    
    /// <summary>
    /// The effect is created on the same layer as the target object and is given the target
    /// transform.
    /// </summary>
    void addEffect(Transform target, string name)
    {
        int layer = target.gameObject.layer;
        Effect.Create(name, layer, target);
    }


    /// <summary>
    /// Callback passed to CreateEventModel. It takes the Animator from the loaded model, makes sure
    /// an EventAnimatorListener exists on it, adding one if needed, and then creates the shadow
    /// named by the character's ShadowName. The listener is looked up only while none is held yet.
    /// </summary>
    void modelLoaded(GameObject model)
    {
        if (refAnimator == null) if (gameObject != null)
            refAnimator = model.GetComponent<Animator>();

        if (evtAnimListen == null)
        {
            evtAnimListen = model.GetComponent<EventAnimatorListener>();
            if (evtAnimListen == null)
            {
                evtAnimListen = model.AddComponent<EventAnimatorListener>();
            }
        }

        animalModel.CreateShadow(animalData.ShadowName);
    }

    /// <summary>
    /// Set by ReloadModel to the HumanModel or AnimalModel on this object; humanModel casts it for
    /// the human-only operations.
    /// </summary>
    AnimalModel animalModel = null;
    EventAnimatorListener evtAnimListen = null;
    /// <summary>
    /// Character whose CurrentEvent was set in Start; OnDestroy uses it to clear that mark.
    /// </summary>
    AnimalData clearMark = null;

    /// <summary>
    /// Resets CurrentEvent to Unknown only while it still equals this EventId, so a character
    /// already marked by a later event keeps that mark. Clearing clearMark afterwards means a
    /// second call does nothing.
    /// </summary>
    void OnDestroy()
    {
        if (clearMark != null)
        {
            if (clearMark.CurrentEvent == EventId)
            {
                clearMark.CurrentEvent = ScheduleSystem.EventLabel.Unknown;
            }
            clearMark = null;
        }
    }

    // キャラクター取得

    /// <summary>
    /// 操作プレイヤー
    /// </summary>
    public AnimalData scanAnimalPlayer { get { return WorldData.PlayerData; } }
    /// <summary>
    /// 今日の婚約者(女)
    /// </summary>
    public AnimalData scanAnimalSinro
    {
        get
        {
            // Only MarriagePartA and MarriagePartB return WorldData.ScanTodaySinro(). In other
            // events this yields null, and so do the PapaSinro and MamaSinro scans built on it.
            switch (EventId)
            {
                case ScheduleSystem.EventLabel.MarriagePartA:
                case ScheduleSystem.EventLabel.MarriagePartB:
                    return WorldData.ScanTodaySinro();
            }
            return null;
        }
    }
    public AnimalData scanAnimalSinpu
    {
        get
        {
            // Same rule as scanAnimalSinro: a result only in the two marriage parts, which also
            // feeds the PapaSinpu and MamaSinpu scans.
            switch (EventId)
            {
                case ScheduleSystem.EventLabel.MarriagePartA:
                case ScheduleSystem.EventLabel.MarriagePartB:
                    return WorldData.ScanTodaySinpu();
            }
            return null;
        }
    }
    public AnimalData scanAnimalPapaSinro
    {
        get
        {
            // Casts the fiancée to HumanData and reads the father's profile. A non-marriage event
            // or a profile with no father yields null; otherwise the profile's LifeData is
            // returned as it is.
            HumanData human = (HumanData)scanAnimalSinro;
            if (human != null)
            {
                ProfileData profile = human.Profile.Father;
                if (profile != null)
                {
                    return profile.LifeData;
                }
            }
            return null;
        }
    }
    public AnimalData scanAnimalMamaSinro
    {
        get
        {
            HumanData human = (HumanData)scanAnimalSinro;
            if (human != null)
            {
                ProfileData profile = human.Profile.Mother;
                if (profile != null)
                {
                    return profile.LifeData;
                }
            }
            return null;
        }
    }
    public AnimalData scanAnimalFriendSinro
    {
        get
        {
            // Read from WorldData on each access without the cache; ActorIndex picks the friend,
            // and an index outside the list yields null.
            List<HumanData> flist = WorldData.ScanFriendsTodaySinro();
            if (flist != null && ActorIndex >= 0 && ActorIndex < flist.Count)
            {
                return flist[ActorIndex];
            }
            return null;
        }
    }
    public AnimalData scanAnimalPapaSinpu
    {
        get
        {
            HumanData human = (HumanData)scanAnimalSinpu;
            if (human != null)
            {
                ProfileData profile = human.Profile.Father;
                if (profile != null)
                {
                    return profile.LifeData;
                }
            }
            return null;
        }
    }
    public AnimalData scanAnimalMamaSinpu
    {
        get
        {
            HumanData human = (HumanData)scanAnimalSinpu;
            if (human != null)
            {
                ProfileData profile = human.Profile.Mother;
                if (profile != null)
                {
                    return profile.LifeData;
                }
            }
            return null;
        }
    }
    public AnimalData scanAnimalFriendSinpu
    {
        get
        {
            List<HumanData> flist = WorldData.ScanFriendsTodaySinpu();
            if (flist != null && ActorIndex >= 0 && ActorIndex < flist.Count)
            {
                return flist[ActorIndex];
            }
            return null;
        }
    }

    #region 大会関係のファイター
    /// <summary>
    /// 大会関係のファイターで左に配置される人物
    /// </summary>
    public AnimalData scanAnimalLeftFighter
    {
        get
        {
            // Each tournament maps its open, close and two cup events to one source. Knights serve
            // both the Chivalric and the Choose category. In DragonBattle events the left slot is
            // the DDCup tournament winner, while the right-fighter and winner scans return null
            // there.
            switch (EventId)
            {
                case ScheduleSystem.EventLabel.OpenKnight:
                case ScheduleSystem.EventLabel.CloseKnight:
                case ScheduleSystem.EventLabel.KnightCup1:
                case ScheduleSystem.EventLabel.KnightCup2:
                    return WorldData.Companys.Knights.GetTodayLeftFighter(CompanyKnight.Category.Chivalric);
                case ScheduleSystem.EventLabel.OpenChoose:
                case ScheduleSystem.EventLabel.CloseChoose:
                case ScheduleSystem.EventLabel.ChooseCup1:
                case ScheduleSystem.EventLabel.ChooseCup2:
                    return WorldData.Companys.Knights.GetTodayLeftFighter(CompanyKnight.Category.Choose);
                case ScheduleSystem.EventLabel.OpenStrikersLeague:
                case ScheduleSystem.EventLabel.CloseStrikersLeague:
                case ScheduleSystem.EventLabel.StrikersLeague1:
                case ScheduleSystem.EventLabel.StrikersLeague2:
                    return WorldData.Companys.Strikers.TodayLeftFighter;
                case ScheduleSystem.EventLabel.OpenDDCup:
                case ScheduleSystem.EventLabel.CloseDDCup:
                case ScheduleSystem.EventLabel.DragonDropCup1:
                case ScheduleSystem.EventLabel.DragonDropCup2:
                    return WorldData.Companys.DDCup.TodayLeft;
                case ScheduleSystem.EventLabel.DragonBattle1:
                case ScheduleSystem.EventLabel.DragonBattle2:
                    return WorldData.Companys.DDCup.TournamentWinner;
            }
            return null;
        }
    }
    /// <summary>
    /// 大会関係のファイターで右に配置される人物
    /// </summary>
    public AnimalData scanAnimalRightFighter
    {
        get
        {
            // Same event grouping as scanAnimalLeftFighter, with each tournament's right-hand
            // fighter; events outside the list return null.
            switch (EventId)
            {
                case ScheduleSystem.EventLabel.OpenKnight:
                case ScheduleSystem.EventLabel.CloseKnight:
                case ScheduleSystem.EventLabel.KnightCup1:
                case ScheduleSystem.EventLabel.KnightCup2:
                    return WorldData.Companys.Knights.GetTodayRightFighter(CompanyKnight.Category.Chivalric);
                case ScheduleSystem.EventLabel.OpenChoose:
                case ScheduleSystem.EventLabel.CloseChoose:
                case ScheduleSystem.EventLabel.ChooseCup1:
                case ScheduleSystem.EventLabel.ChooseCup2:
                    return WorldData.Companys.Knights.GetTodayRightFighter(CompanyKnight.Category.Choose);
                case ScheduleSystem.EventLabel.OpenStrikersLeague:
                case ScheduleSystem.EventLabel.CloseStrikersLeague:
                case ScheduleSystem.EventLabel.StrikersLeague1:
                case ScheduleSystem.EventLabel.StrikersLeague2:
                    return WorldData.Companys.Strikers.TodayRightFighter;
                case ScheduleSystem.EventLabel.OpenDDCup:
                case ScheduleSystem.EventLabel.CloseDDCup:
                case ScheduleSystem.EventLabel.DragonDropCup1:
                case ScheduleSystem.EventLabel.DragonDropCup2:
                    return WorldData.Companys.DDCup.TodayRight;
                case ScheduleSystem.EventLabel.DragonBattle1:
                case ScheduleSystem.EventLabel.DragonBattle2:
                    return null;
            }
            return null;
        }
    }
    /// <summary>
    /// 大会関係のファイターで勝者となる人物
    /// </summary>
    public AnimalData scanAnimalWinner
    {
        get
        {
            // Winner of today's bout per tournament, with the same event grouping as the left and
            // right fighter scans.
            switch (EventId)
            {
                case ScheduleSystem.EventLabel.OpenKnight:
                case ScheduleSystem.EventLabel.CloseKnight:
                case ScheduleSystem.EventLabel.KnightCup1:
                case ScheduleSystem.EventLabel.KnightCup2:
                    return WorldData.Companys.Knights.GetTodayWinner(CompanyKnight.Category.Chivalric);
                case ScheduleSystem.EventLabel.OpenChoose:
                case ScheduleSystem.EventLabel.CloseChoose:
                case ScheduleSystem.EventLabel.ChooseCup1:
                case ScheduleSystem.EventLabel.ChooseCup2:
                    return WorldData.Companys.Knights.GetTodayWinner(CompanyKnight.Category.Choose);
                case ScheduleSystem.EventLabel.OpenStrikersLeague:
                case ScheduleSystem.EventLabel.CloseStrikersLeague:
                case ScheduleSystem.EventLabel.StrikersLeague1:
                case ScheduleSystem.EventLabel.StrikersLeague2:
                    return WorldData.Companys.Strikers.TodayWinner;
                case ScheduleSystem.EventLabel.OpenDDCup:
                case ScheduleSystem.EventLabel.CloseDDCup:
                case ScheduleSystem.EventLabel.DragonDropCup1:
                case ScheduleSystem.EventLabel.DragonDropCup2:
                    return WorldData.Companys.DDCup.TodayWinner;
                case ScheduleSystem.EventLabel.DragonBattle1:
                case ScheduleSystem.EventLabel.DragonBattle2:
                    return null;
            }
            return null;
        }
    }
    #endregion

    private List<HumanData> listFighters
    {
        get
        {
            // Full fighter list of the current tournament, used by scanAnimalFighters.
            // DragonBattle and non-tournament events return null. Being private and not named
            // scanAnimal…, it is never reached through findActors.
            switch (EventId)
            {
                case ScheduleSystem.EventLabel.OpenKnight:
                case ScheduleSystem.EventLabel.CloseKnight:
                case ScheduleSystem.EventLabel.KnightCup1:
                case ScheduleSystem.EventLabel.KnightCup2:
                    return WorldData.Companys.Knights.ChivalricFighters; // 騎士階級祭
                case ScheduleSystem.EventLabel.OpenChoose:
                case ScheduleSystem.EventLabel.CloseChoose:
                case ScheduleSystem.EventLabel.ChooseCup1:
                case ScheduleSystem.EventLabel.ChooseCup2:
                    return WorldData.Companys.Knights.ChooseFighters; // 叙爵・受勲式
                case ScheduleSystem.EventLabel.OpenStrikersLeague:
                case ScheduleSystem.EventLabel.CloseStrikersLeague:
                case ScheduleSystem.EventLabel.StrikersLeague1:
                case ScheduleSystem.EventLabel.StrikersLeague2:
                    return WorldData.Companys.Strikers.LeagueFighters; // 突撃戦
                case ScheduleSystem.EventLabel.OpenDDCup:
                case ScheduleSystem.EventLabel.CloseDDCup:
                case ScheduleSystem.EventLabel.DragonDropCup1:
                case ScheduleSystem.EventLabel.DragonDropCup2:
                    return WorldData.Companys.DDCup.Fighters; // 大ドラゴンカップ
            }
            return null;
        }
    }

    public AnimalData scanAnimalFighters
    {
        get
        {
            // In DragonBattle events only ActorIndex 0 returns someone, the DDCup tournament
            // winner. Elsewhere ActorIndex indexes listFighters, and an index outside it yields
            // null.
            switch (EventId)
            {
                case ScheduleSystem.EventLabel.DragonBattle1: // 大ドラゴン決闘用
                case ScheduleSystem.EventLabel.DragonBattle2:
                    if (ActorIndex == 0)
                    {
                        return WorldData.Companys.DDCup.TournamentWinner;
                    }
                    break;
                default:
                    List<HumanData> list = listFighters;
                    if (list != null && ActorIndex >= 0 && ActorIndex < list.Count)
                    {
                        return list[ActorIndex];
                    }
                    break;
            }
            return null;
        }
    }

    public AnimalData scanAnimalChampion
    {
        get
        {
            // DragonSlayer and DragonBattle show the DDCup tournament winner as champion, along
            // with the four DDCup events.
            switch (EventId)
            {
                case ScheduleSystem.EventLabel.OpenKnight:
                case ScheduleSystem.EventLabel.CloseKnight:
                case ScheduleSystem.EventLabel.KnightCup1:
                case ScheduleSystem.EventLabel.KnightCup2:
                    return WorldData.Companys.Knights.GetTournamentWinner(CompanyKnight.Category.Chivalric);
                case ScheduleSystem.EventLabel.OpenChoose:
                case ScheduleSystem.EventLabel.CloseChoose:
                case ScheduleSystem.EventLabel.ChooseCup1:
                case ScheduleSystem.EventLabel.ChooseCup2:
                    return WorldData.Companys.Knights.GetTournamentWinner(CompanyKnight.Category.Choose);
                case ScheduleSystem.EventLabel.OpenStrikersLeague:
                case ScheduleSystem.EventLabel.CloseStrikersLeague:
                case ScheduleSystem.EventLabel.StrikersLeague1:
                case ScheduleSystem.EventLabel.StrikersLeague2:
                    return WorldData.Companys.Strikers.LeagueWinner;
                case ScheduleSystem.EventLabel.OpenDDCup:
                case ScheduleSystem.EventLabel.CloseDDCup:
                case ScheduleSystem.EventLabel.DragonDropCup1:
                case ScheduleSystem.EventLabel.DragonDropCup2:
                case ScheduleSystem.EventLabel.DragonSlayer:
                case ScheduleSystem.EventLabel.DragonBattle1:
                case ScheduleSystem.EventLabel.DragonBattle2:
                    return WorldData.Companys.DDCup.TournamentWinner;
            }
            return null;
        }
    }
    /// <summary>
    /// 国王
    /// </summary>
    public AnimalData scanAnimalKing
    {
        get
        {
            // Outside king events, a king who holds a baby or is in critical condition is replaced
            // by the husband when one exists, and otherwise stays. In king events the king is
            // returned unchanged, which matches the bypass the AnimalData getter grants a King
            // actor.
            HumanData king = WorldData.SaveData.KingData.Data;
            if (EventCheck.IsKingEvent(EventId))
            {
                ;
            }
            else if (king != null)
            {
                if (king.IsHaveBaby || king.IsCriticalCondition)
                {
                    if (king.GetHusband != null)
                    {
                        king = king.GetHusband;
                    }
                }
            }
            return king;
        }
    }
    /// <summary>
    /// 国王の長男
    /// </summary>
    public AnimalData scanAnimalPrince
    {
        get
        {
            // WorldData.GetPrince is asked only when the cache holds no prince, and a found prince
            // is cached for the other actors of the event.
            HumanData prince = getCacheHuman(ActorsVal.Prince);
            if (prince == null)
            {
                prince = WorldData.GetPrince;
                if (prince != null)
                {
                    setCacheActors(ActorsVal.Prince, prince);
                }
            }

            return prince;
        }
    }
    /// <summary>
    /// Members living at a home area, as provided by EventData; used for the royal, birthday,
    /// household and family lists.
    /// </summary>
    List<HumanData> scanFamilyHome(AreaName home)
    {
        return eventData.ScanFamilyHome(home);
    }
    /// <summary>
    /// 王家
    /// 王女、旦那
    /// </summary>
    public AnimalData scanAnimalRoyal
    {
        get
        {
            // Built once per event and cached when non-empty. It starts as the king's household
            // without the king, ordered by descending BirthDay.Value. The prince goes first, with
            // his spouse appended, if he is fit and lives apart from the king. His children who
            // live apart from the king are appended last. ActorIndex then picks from the result.
            HumanData king = WorldData.SaveData.KingData.Data;
            if (king != null)
            {
                List<HumanData> list = getCacheListActors(ActorsVal.Royal);
                if (list == null)
                {
                    list = scanFamilyHome(king.HomeArea);
                    if (list != null && list.Count > 0)
                    {
                        list.RemoveAll(r => r.IsKing);
                        // Comparing y − x puts the larger BirthDay.Value first: for values 5 and 9
                        // the comparison of (5, 9) is 4, positive, so 9 sorts ahead of 5.
                        list.Sort((x, y) => y.BirthDay.Value - x.BirthDay.Value);
                    }
                    {
                        AnimalData pa = scanAnimalPrince;
                        if (pa != null)
                        {
                            HumanData prince = pa.GetHuman;
                            // A fetus or baby prince adds nothing to the list, not even his
                            // children.
                            if (prince != null
                                && !prince.IsFetus
                                && !prince.IsBaby)
                            {
                                if (list == null)
                                {
                                    list = new List<HumanData>();
                                }

                                // The prince is inserted only if alive, not king, not critical,
                                // not holding a baby and living at a different home area, since
                                // members of the king's home are already in the list.
                                if (prince.IsLiving && !prince.IsKing
                                    && !prince.IsCriticalCondition
                                    && !prince.IsHaveBaby
                                    && !prince.HomeArea.IsEqual(king.HomeArea))
                                {
                                    list.Insert(0, prince);
                                    HumanData wife = prince.GetHusband;
                                    if (wife != null && wife.IsLiving
                                        && !wife.IsCriticalCondition
                                        && !wife.IsHaveBaby)
                                    {
                                        list.Add(wife);
                                    }
                                }

                                // Children are checked whether or not the prince himself was
                                // inserted. Each must be alive, past the baby stage, fit, and
                                // living away from the king's home.
                                List<uint> children = prince.Profile.Children;
                                if (children != null && children.Count > 0)
                                {
                                    foreach (uint child in children)
                                    {
                                        HumanData human = WorldData.FindLifeHuman(child);
                                        if (human != null && human.IsLiving
                                            && !human.IsFetus
                                            && !human.IsBaby
                                            && !human.IsCriticalCondition
                                            && !human.IsHaveBaby
                                            && !human.HomeArea.IsEqual(king.HomeArea))
                                        {
                                            list.Add(human);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Only a non-empty list is cached, so an empty result is rebuilt on the next
                    // read.
                    if (list != null && list.Count > 0)
                    {
                        setCacheListActors(ActorsVal.Royal, list);
                    }
                }
                if (list != null && ActorIndex >= 0 && ActorIndex < list.Count)
                {
                    return list[ActorIndex];
                }
            }
            return null;
        }
    }

    /// <summary>
    /// ドラゴン神官マスター
    /// </summary>
    public AnimalData scanAnimalMasterPriest
    {
        get
        {
            HumanData priest = getCacheHuman(ActorsVal.MasterPriest);
            if (priest == null)
            {
                // mater is the person at the center of the event and may not serve as priest: the
                // deceased for Funeral, and the husband of SaveData.TodayBorn's data for Critical.
                // Candidates are tried in order: priest master, then priest slave, each required
                // to be living, not critical, not holding a baby and not mater. Failing both,
                // EventCheck.FindTempleSubstitute is asked when mater is known. The first accepted
                // one is cached.
                AnimalData mater = null;
                switch (EventId)
                {
                    case ScheduleSystem.EventLabel.Funeral:
                        mater = scanAnimalMosyu;
                        break;
                    case ScheduleSystem.EventLabel.Critical:
                        if (WorldData.SaveData.TodayBorn != null)
                        {
                            HumanData born = WorldData.SaveData.TodayBorn.Data;
                            if (born != null)
                            {
                                mater = born.GetHusband;
                            }
                        }
                        break;
                }
                priest = WorldData.Companys.Temples.GetPriestMaster;
                if (priest != null)
                {
                    if (!priest.IsLiving
                        || priest.IsCriticalCondition
                        || priest.IsHaveBaby
                        || (mater != null && mater.AnimalId == priest.ManId))
                    {
                        priest = null;
                    }
                }
                if (priest == null)
                {
                    priest = WorldData.Companys.Temples.GetPriestSlave;
                    if (priest != null)
                    {
                        if (!priest.IsLiving
                            || priest.IsCriticalCondition
                            || priest.IsHaveBaby
                            || (mater != null && mater.AnimalId == priest.ManId))
                        {
                            priest = null;
                        }
                    }
                    if (priest == null && mater != null)
                    {
                        priest = EventCheck.FindTempleSubstitute(true, mater.AnimalId);
                    }
                }

                if (priest != null)
                {
                    setCacheActors(ActorsVal.MasterPriest, priest);
                    return priest;
                }
            }

            return priest;
        }
    }
    /// <summary>
    /// ドラゴン巫女マスター
    /// </summary>
    public AnimalData scanAnimalMasterMiko
    {
        get
        {
            HumanData miko = getCacheHuman(ActorsVal.MasterMiko);
            if (miko == null)
            {
                // Same fallback chain as scanAnimalMasterPriest with the miko ranks, except that
                // for Critical mater is SaveData.TodayBorn's data itself. In BornPartB the miko
                // master is also refused when she is that same person.
                AnimalData mater = null;
                switch (EventId)
                {
                    case ScheduleSystem.EventLabel.Funeral:
                        mater = scanAnimalMosyu;
                        break;
                    case ScheduleSystem.EventLabel.Critical:
                        if (WorldData.SaveData.TodayBorn != null)
                        {
                            mater = WorldData.SaveData.TodayBorn.Data;
                        }
                        break;
                }
                miko = WorldData.Companys.Temples.GetMikoMaster;
                if (miko != null)
                {
                    if (!miko.IsLiving
                        || miko.IsCriticalCondition
                        || miko.IsHaveBaby
                        || (mater != null && mater.AnimalId == miko.ManId))
                    {
                        miko = null;
                    }
                    else if (EventId == ScheduleSystem.EventLabel.BornPartB && WorldData.SaveData.TodayBorn != null)
                    {
                        HumanData today = WorldData.SaveData.TodayBorn.Data;
                        if (today != null && today.ManId == miko.ManId)
                        {
                            miko = null;
                        }
                    }
                }
                if (miko == null)
                {
                    miko = WorldData.Companys.Temples.GetMikoSlave;
                    if (miko != null)
                    {
                        if (!miko.IsLiving
                            || miko.IsCriticalCondition
                            || miko.IsHaveBaby
                            || (mater != null && mater.AnimalId == miko.ManId))
                        {
                            miko = null;
                        }
                    }
                    if (miko == null && mater != null)
                    {
                        miko = EventCheck.FindTempleSubstitute(false, mater.AnimalId);
                    }
                }
                if (miko != null)
                {
                    setCacheActors(ActorsVal.MasterMiko, miko);
                    return miko;
                }
            }

            return miko;
        }
    }
    /// <summary>
    /// 議長
    /// </summary>
    public AnimalData scanAnimalPresident
    {
        get
        {
            // Cached. The council leader is taken when neither critical nor holding a baby.
            // Otherwise the first living, non-PvP human with the Chairperson job is taken, in
            // DictHumans enumeration order.
            HumanData president = getCacheHuman(ActorsVal.President);
            if (president == null)
            {
                president = WorldData.Companys.Leaders.Leader;
                if (president != null
                    && !president.IsCriticalCondition
                    && !president.IsHaveBaby)
                {
                    setCacheActors(ActorsVal.President, president);
                    return president;
                }

                foreach (HumanData human in WorldData.Companys.DictHumans.Values)
                {
                    if (human.IsLiving && !human.IsEnemyPvP
                        && human.CurrentJob == JobTitle.Index.Chairperson)
                    {
                        setCacheActors(ActorsVal.President, human);
                        return human;
                    }
                }
            }

            return president;
        }
    }

    /// <summary>
    /// 中会議メンバー
    /// </summary>
    public AnimalData scanAnimalMemberDiet
    {
        get
        {
            // Four slots in fixed order: ActorIndex 0 is the Knights diet member, 1 Strikers, 2
            // Gunners and 3 Farmers; each value is added as the company reports it.
            List<HumanData> list = getCacheListActors(ActorsVal.MemberDiet);
            if (list == null)
            {
                list = new List<HumanData>();
                list.Add(WorldData.Companys.Knights.DietMember);
                list.Add(WorldData.Companys.Strikers.DietMember);
                list.Add(WorldData.Companys.Gunners.DietMember);
                list.Add(WorldData.Companys.Farmers.DietMember);
                setCacheListActors(ActorsVal.MemberDiet, list);
            }
            if (list != null && ActorIndex >= 0 && ActorIndex < list.Count)
            {
                return list[ActorIndex];
            }
            return null;
        }
    }

    /// <summary>
    /// 騎士団（騎士団長、叙爵者、その他は登録された)
    /// </summary>
    public AnimalData scanAnimalKnight
    {
        get
        {
            // ActorIndex 0 is the leader for this event, read on every access and never cached.
            // Higher indexes read the cached ListKnights, so the leader slot comes from LifeLeader
            // rather than from list[0].
            if (ActorIndex == 0)
            {
                return WorldData.Companys.Knights.LifeLeader(EventId);
            }
            List<HumanData> list = getCacheListActors(ActorsVal.Knight);
            if (list == null)
            {
                list = WorldData.Companys.Knights.ListKnights;
                setCacheListActors(ActorsVal.Knight, list);
            }

            if (list != null && ActorIndex < list.Count)
            {
                return list[ActorIndex];
            }
            return null;
        }
    }

    /// <summary>
    /// 突撃隊（隊長、突撃隊員）
    /// </summary>
    public AnimalData scanAnimalStriker
    {
        get
        {
            if (ActorIndex == 0)
            {
                return WorldData.Companys.Strikers.LifeLeader(EventId);
            }
            List<HumanData> list = getCacheListActors(ActorsVal.Striker);
            if (list == null)
            {
                list = WorldData.Companys.Strikers.ListStrikers;

                // The next chief is moved to slot 1 if found at slot 1 or later (see swapFarmer),
                // so ActorIndex 1 shows the successor while index 0 still shows the leader.
                swapFarmer(list, WorldData.Companys.Strikers.NextChief(), 1, 1);

                setCacheListActors(ActorsVal.Striker, list);
            }

            if (list != null && ActorIndex < list.Count)
            {
                return list[ActorIndex];
            }
            return null;
        }
    }

    /// <summary>
    /// 炎の輪（代表と世話人）
    /// </summary>
    public AnimalData scanAnimalGunner
    {
        get
        {
            if (ActorIndex == 0)
            {
                // EventLifeLeader for index 0; higher indexes read the cached CurrentMembers list.
                return WorldData.Companys.Gunners.EventLifeLeader(EventId);
            }
            List<HumanData> list = getCacheListActors(ActorsVal.Gunner);
            if (list == null)
            {
                list = WorldData.Companys.Gunners.CurrentMembers;
                setCacheListActors(ActorsVal.Gunner, list);
            }

            if (list != null && ActorIndex < list.Count)
            {
                return list[ActorIndex];
            }
            return null;
        }
    }

    /// <summary>
    /// Moves target, matched by AnimalId, to index, but only if it is already in the list at
    /// startIndex or later; a target at an earlier slot, or absent, is left where it is. Example:
    /// [L, A, B, S, C] with target S, index 1, startIndex 1: S is at 3, is removed, and is inserted
    /// at 1, giving [L, S, A, B, C]. The list is changed in place.
    /// </summary>
    private void swapFarmer(List<HumanData> list, HumanData target, int index, int startIndex=0)
    {
        if (list != null && target != null && index >= 0)
        {
            HumanData ot = list.Find(h => h.AnimalId == target.AnimalId);
            if (ot == null)
            {
                return;
            }
            int oi = list.IndexOf(ot);

            if (oi < startIndex)
            {
                return;
            }

            list.RemoveAt(oi);
            // After the removal, Insert accepts any index up to Count, so only a list shorter than
            // index needs Add, which places the target last.
            if (list.Count < index)
            {
                list.Add(target);
            }
            else
            {
                list.Insert(index, target);
            }
        }
    }

    /// <summary>
    /// 農場（代表、農場経営者・ファイター）
    /// </summary>
    public AnimalData scanAnimalFarmer
    {
        get
        {
            if (ActorIndex == 0)
            {
                return WorldData.Companys.Farmers.EventLifeLeader(EventId);
            }
            List<HumanData> list = getCacheListActors(ActorsVal.Farmer);
            if (list == null)
            {
                // At year end the shop man goes to slot 1, then the player to slot 4 if at slot 2
                // or later. Example: after swapStudentPC the player is at 1; moving the shop man
                // to 1 pushes the player to 2; the player then moves to 4. Removing from slot 2 or
                // later never shifts slot 1, so the shop man keeps his place.
                list = swapStudentPC(WorldData.Companys.Farmers.AllMembers);

                if (EventLabelExt.IsYearEndEvent(EventId))
                {
                    // 農場店員は2番目に、プレイヤーは5番目に
                    swapFarmer(list, WorldData.Companys.Farmers.ShopMan, 1, 1);
                    swapFarmer(list, WorldData.PlayerData, 4, 2);
                }

                setCacheListActors(ActorsVal.Farmer, list);
            }

            if (list != null && ActorIndex < list.Count)
            {
                return list[ActorIndex];
            }
            return null;
        }
    }

    /// <summary>
    /// 担任教師
    /// </summary>
    public AnimalData scanAnimalTeacher
    {
        get
        {
            // Today's teacher from the school company, cached once found so all actors of the
            // event agree.
            HumanData teacher = getCacheHuman(ActorsVal.Teacher);
            if (teacher == null)
            {
                teacher = WorldData.Companys.School.GetTodayTeacher;
                if (teacher != null)
                {
                    setCacheActors(ActorsVal.Teacher, teacher);
                }
            }

            return teacher;
        }
    }

    /// <summary>
    /// Moves the entry at index to next only when index is 4 or more, so anyone already in the
    /// first four slots stays put. A negative index, meaning not found, returns false without
    /// touching the list. Example: index 6 and next 1 move that person to slot 1 and shift the old
    /// slots 1 to 5 down by one.
    /// </summary>
    private bool swapStudentIndex(List<HumanData> students, int index, int next)
    {
        if (index >= 4)
        {
            HumanData student = students[index];
            students.RemoveAt(index);
            students.Insert(next, student);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Works in place on lists of five or more and returns the same list. The player goes to slot
    /// 1. If the player is absent, someone sharing the player's home area goes to slot 2. If there
    /// is none, for an adult player whose ParentsHomeId is set and differs from FamilyId, a member
    /// of that household goes to slot 3. A later step runs only when the earlier search found
    /// nobody, so a match already in the first four ends the chain with no change.
    /// </summary>
    private List<HumanData> swapStudentPC(List<HumanData> students)
    {
        if (students != null && students.Count > 4)
        {
            int i = students.FindIndex(s => s.IsPlayer);
            if (!swapStudentIndex(students, i, 1) && i < 0)
            {
                HumanData pc = WorldData.PlayerData;
                if (pc != null)
                {
                    i = students.FindIndex(h => h.HomeArea.IsEqual(pc.HomeArea));
                    if (!swapStudentIndex(students, i, 2) && i < 0)
                    {
                        if (pc.IsAdult)
                        {
                            uint pHome = pc.ParentsHomeId;
                            if (pHome != 0 && pHome != pc.FamilyId)
                            {
                                i = students.FindIndex(f => f.FamilyId == pHome || f.ParentsHomeId == pHome);
                                swapStudentIndex(students, i, 3);
                            }
                        }
                    }
                }
            }
        }

        return students;
    }

    /// <summary>
    /// 在校生
    /// </summary>
    public AnimalData scanAnimalStudent
    {
        get
        {
            // All students, with the player adjustment, cached for the event and indexed by
            // ActorIndex.
            List<HumanData> list = getCacheListActors(ActorsVal.Student);
            if (list == null)
            {
                list = swapStudentPC(WorldData.Companys.School.AllStudents);
                setCacheListActors(ActorsVal.Student, list);
            }

            if (list != null && ActorIndex >= 0 && ActorIndex < list.Count)
            {
                return list[ActorIndex];
            }
            return null;
        }
    }

    /// <summary>
    /// 入学する子供
    /// </summary>
    public AnimalData scanAnimalNewStudent
    {
        get
        {
            List<HumanData> list = getCacheListActors(ActorsVal.NewStudent);
            if (list == null)
            {
                // Kindergarten() provides the entering children; the player adjustment and caching
                // match the other school lists.
                list = swapStudentPC(WorldData.Companys.School.Kindergarten());
                setCacheListActors(ActorsVal.NewStudent, list);
            }

            if (list != null && ActorIndex >= 0 && ActorIndex < list.Count)
            {
                return list[ActorIndex];
            }
            return null;
        }
    }

    /// <summary>
    /// 入学する子供の親
    /// </summary>
    public AnimalData scanAnimalNewStudentParent
    {
        get
        {
            // Parents here may hold a baby (allowHaveBaby is true), unlike the graduates' parents.
            return scanParent((HumanData)scanAnimalNewStudent, true);
        }
    }

    /// <summary>
    /// 卒業生(成績順)
    /// </summary>
    public AnimalData scanAnimalGraduate
    {
        get
        {
            List<HumanData> list = getCacheListActors(ActorsVal.Graduate);
            if (list == null)
            {
                // Sorted by SchoolPointTotal, highest first, before the player adjustment.
                // swapStudentPC only inserts at slots 1 to 3 and removes from slot 4 or later, so
                // ActorIndex 0 remains the top scorer.
                list = WorldData.Companys.School.Student3rd; // 新鮮なリスト
                list.Sort((x, y) => y.SchoolPointTotal - x.SchoolPointTotal);
                list = swapStudentPC(list);
                setCacheListActors(ActorsVal.Graduate, list);
            }

            if (list != null && ActorIndex >= 0 && ActorIndex < list.Count)
            {
                return list[ActorIndex];
            }
            return null;
        }
    }

    private HumanData scanParent(HumanData child, bool allowHaveBaby=false)
    {
        if (child != null)
        {
            // A Male or Female Sex reads that parent directly, with no condition checks. Unknown
            // collects the living, non-critical parents, admitting a mother who holds a baby only
            // when allowHaveBaby is true, and picks one of them with UnityUtility.RangeRandom. The
            // pick is not cached, and with no eligible parent the result is null.
            if (Sex == ProfileData.SexCode.Male)
            {
                return child.Profile.Father.LifeData;
            }
            else if (Sex == ProfileData.SexCode.Female)
            {
                return child.Profile.Mother.LifeData;
            }
            else if (Sex == ProfileData.SexCode.Unknown)
            {
                List<HumanData> parents = new List<HumanData>();
                HumanData human = child.Profile.Father.LifeData;
                if (human != null && human.IsLiving && !human.IsCriticalCondition)
                {
                    parents.Add(human);
                }
                human = child.Profile.Mother.LifeData;
                if (human != null && human.IsLiving && !human.IsCriticalCondition)
                {
                    if (!human.IsHaveBaby || allowHaveBaby)
                    {
                        parents.Add(human);
                    }
                }
                if (parents.Count > 0)
                {
                    return parents[UnityUtility.RangeRandom(0, parents.Count)];
                }
            }
        }

        return null;
    }

    /// <summary>
    /// 卒業生の親
    /// </summary>
    public AnimalData scanAnimalGraduateParent
    {
        get
        {
            return scanParent((HumanData)scanAnimalGraduate);
        }
    }

    /// <summary>
    /// 誕生日の子供
    /// </summary>
    public AnimalData scanAnimalBirthdayChild
    {
        get
        {
            // First child in the current area's household whose IsBirthday is true, cached once
            // found.
            HumanData birthday = getCacheHuman(ActorsVal.BirthdayChild);
            if (birthday == null)
            {
                AreaName area = currentArea;
                List<HumanData> list = scanFamilyHome(area);
                foreach (HumanData human in list)
                {
                    if (human.IsChild && human.IsBirthday)
                    {
                        setCacheActors(ActorsVal.BirthdayChild, human);
                        return human;
                    }
                }
            }

            return birthday;
        }
    }

    /// <summary>
    /// Both the house husband and the house leader come straight from EventData and are not cached
    /// here.
    /// </summary>
    public AnimalData scanAnimalHouseHusband { get { return eventData.ScanHouseHusband; } }

    /// <summary>
    /// 家長
    /// </summary>
    public AnimalData scanAnimalHouseLeader { get { return eventData.ScanHouseLeader; } }

    /// <summary>
    /// 嫡男
    /// </summary>
    public AnimalData scanAnimalSuccessor
    {
        get
        {
            // First child of the house leader, in Profile.Children order, who is found by
            // FindLifeHuman and shares the leader's HomeArea; cached once found.
            HumanData successor = getCacheHuman(ActorsVal.Successor);
            if (successor == null)
            {
                HumanData house = (HumanData)scanAnimalHouseLeader;
                if (house != null)
                {
                    List<uint> children = house.Profile.Children;
                    if (children != null)
                    {
                        foreach (uint child in children)
                        {
                            HumanData human = WorldData.FindLifeHuman(child);
                            if (human != null && house.HomeArea == human.HomeArea)
                            {
                                setCacheActors(ActorsVal.Successor, human);
                                return human;
                            }
                        }
                    }
                }
            }

            return successor;
        }
    }

    /// <summary>
    /// 今日誕生した赤ん坊の母親
    /// </summary>
    public AnimalData scanAnimalPregnant
    {
        get
        {
            // SaveData.TodayBorn's data when living, cached. scanAnimalHusband builds on this, so
            // a missing or dead TodayBorn also leaves the Husband role empty.
            HumanData pregnant = getCacheHuman(ActorsVal.Pregnant);
            if (pregnant == null
                && WorldData.SaveData.TodayBorn != null)
            {
                HumanData born = WorldData.SaveData.TodayBorn.Data;
                if (born != null && born.IsLiving)
                {
                    setCacheActors(ActorsVal.Pregnant, born);
                    return born;
                }
            }

            return pregnant;
        }
    }

    /// <summary>
    /// 今日誕生した赤ん坊
    /// </summary>
    public AnimalData scanAnimalNewBaby
    {
        get
        {
            // justBorn is true only for the Born event and is passed to GetTodayBabys, which may
            // return several babies; ActorIndex picks one.
            List<HumanData> list = getCacheListActors(ActorsVal.NewBaby.ToString());
            if (list == null)
            {
                if (WorldData.SaveData.TodayBorn != null)
                {
                    HumanData born = WorldData.SaveData.TodayBorn.Data;
                    if (born != null)
                    {
                        bool justBorn = (EventId == ScheduleSystem.EventLabel.Born);
                        List<HumanData> list2 = born.GetTodayBabys(justBorn);
                        if (list2 != null)
                        {
                            setCacheListActors(ActorsVal.NewBaby, list2);
                            list = list2;
                        }
                    }
                }
            }
            if (list != null && ActorIndex >= 0 && ActorIndex < list.Count)
            {
                return list[ActorIndex];
            }
            return null;
        }
    }

    /// <summary>
    /// 今日誕生した赤ん坊の父親
    /// </summary>
    public AnimalData scanAnimalHusband
    {
        get
        {
            HumanData pregnant = (HumanData)scanAnimalPregnant;
            if (pregnant != null)
            {
                return pregnant.GetHusband;
            }
            return null;
        }
    }

    /// <summary>
    /// 不治の病で死にかけてる人
    /// </summary>
    public AnimalData scanAnimalKitoku
    {
        get
        {
            // SaveData.TomorrowDead's data, but only while still living and in critical condition;
            // cached once found.
            HumanData kitoku = getCacheHuman(ActorsVal.Kitoku);
            if (kitoku == null
                && WorldData.SaveData.TomorrowDead != null)
            {
                HumanData tomorrow = WorldData.SaveData.TomorrowDead.Data;
                if (tomorrow != null && tomorrow.IsLiving && tomorrow.IsCriticalCondition)
                {
                    setCacheActors(ActorsVal.Kitoku, tomorrow);
                    return tomorrow;
                }
            }

            return kitoku;
        }
    }

    HumanData getTodayDead
    {
        get
        {
            // Only Funeral, with today's dead, and Critical, with tomorrow's dead, have a subject;
            // other events return null, and then neither relative list is built. The keys are in
            // parentheses, so they cannot equal an ActorsVal name and do not clash with role
            // entries.
            string keyName;
            switch (EventId)
            {
                case ScheduleSystem.EventLabel.Funeral:
                    keyName = "(Dead)";
                    break;
                case ScheduleSystem.EventLabel.Critical:
                    keyName = "(Kitoku)";
                    break;
                default:
                    return null;
            }

            AnimalData ad = getCacheActors(keyName);
            if (ad == null)
            {
                switch (EventId)
                {
                    case ScheduleSystem.EventLabel.Funeral:
                        if (WorldData.SaveData.TodayDead != null)
                        {
                            HumanData dead = WorldData.SaveData.TodayDead.Data;
                            if (dead != null)
                            {
                                ad = setCacheActors(keyName, dead);
                            }
                        }
                        break;
                    case ScheduleSystem.EventLabel.Critical:
                        if (WorldData.SaveData.TomorrowDead != null)
                        {
                            HumanData critical = WorldData.SaveData.TomorrowDead.Data;
                            if (critical != null)
                            {
                                ad = setCacheActors(keyName, critical);
                            }
                        }
                        break;
                }
            }

            return (HumanData)ad;
        }
    }

    /// <summary>
    /// 死んでしまった人
    /// </summary>
    public AnimalData scanAnimalMosyu
    {
        get
        {
            HumanData mosyu = getCacheHuman(ActorsVal.Mosyu);
            if (mosyu == null)
            {
                // WorldData.ScanMosyu decides the person for this EventId; the result is cached
                // when non-null.
                HumanData dead = WorldData.ScanMosyu(EventId);
                if (dead != null)
                {
                    setCacheActors(ActorsVal.Mosyu, dead);
                    mosyu = dead;
                }
            }

            return mosyu;
        }
    }


    List<HumanData> getListDokyoIzoku
    {
        get
        {
            // Household of the subject from getTodayDead, with the player adjustment; nothing is
            // built or cached while there is no subject.
            List<HumanData> list = getCacheListActors(ActorsVal.DokyoIzoku);
            if (list == null)
            {
                HumanData dead = getTodayDead;
                if (dead != null)
                {
                    list = swapStudentPC(scanFamilyHome(dead.GetHuman.HomeArea));
                    setCacheListActors(ActorsVal.DokyoIzoku, list);
                }
            }
            return list;
        }
    }
    /// <summary>
    /// 死者の同居人
    /// </summary>
    public AnimalData scanAnimalDokyoIzoku
    {
        get
        {
            List<HumanData> list = getListDokyoIzoku;
            if (list != null && ActorIndex >= 0 && ActorIndex < list.Count)
            {
                return list[ActorIndex];
            }
            return null;
        }
    }

    List<HumanData> getListBekkyoIzoku
    {
        get
        {
            // Relatives living away from the subject's home: parents, siblings and children. Each
            // child also brings its GetHusband and its own children. All of them except the spouse
            // must be found by FindLifeHuman and be neither critical, fetus nor baby.
            List<HumanData> list = getCacheListActors(ActorsVal.BekkyoIzoku);
            if (list == null)
            {
                HumanData dead = getTodayDead;
                if (dead != null)
                {
                    list = new List<HumanData>();
                    HumanData human;
                    List<uint> profiles = dead.GetHuman.Profile.Parents;
                    if (profiles != null)
                    {
                        foreach (uint profile in profiles)
                        {
                            human = WorldData.FindLifeHuman(profile);
                            if (human != null && !human.IsCriticalCondition
                                && human.HomeArea != dead.HomeArea
                                && !human.IsFetus && !human.IsBaby)
                            {
                                list.Add(human);
                            }
                        }
                    }
                    profiles = dead.GetHuman.Profile.Brothers;
                    if (profiles != null)
                    {
                        foreach (uint profile in profiles)
                        {
                            human = WorldData.FindLifeHuman(profile);
                            if (human != null && !human.IsCriticalCondition
                                && human.HomeArea != dead.HomeArea
                                && !human.IsFetus && !human.IsBaby)
                            {
                                list.Add(human);
                            }
                        }
                    }
                    profiles = dead.GetHuman.Profile.Children;
                    if (profiles != null)
                    {
                        foreach (uint profile in profiles)
                        {
                            human = WorldData.FindLifeHuman(profile);
                            if (human != null && !human.IsCriticalCondition
                                && human.HomeArea != dead.HomeArea
                                && !human.IsFetus && !human.IsBaby)
                            {
                                list.Add(human);
                                // The spouse of a qualifying child is added without the home,
                                // condition or age checks that the others pass.
                                if (human.GetHusband != null)
                                {
                                    list.Add(human.GetHusband);
                                }
                                List<uint> grands = human.Profile.Children;
                                if (grands != null)
                                {
                                    foreach (uint grand in grands)
                                    {
                                        human = WorldData.FindLifeHuman(grand);
                                        if (human != null && !human.IsCriticalCondition
                                            && human.HomeArea != dead.HomeArea
                                            && !human.IsFetus && !human.IsBaby)
                                        {
                                            list.Add(human);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    list = swapStudentPC(list);
                    setCacheListActors(ActorsVal.BekkyoIzoku.ToString(), list);
                }
            }
            return list;
        }
    }
    /// <summary>
    /// 死者の別居人
    /// </summary>
    public AnimalData scanAnimalBekkyoIzoku
    {
        get
        {
            List<HumanData> list = getListBekkyoIzoku;
            if (list != null && ActorIndex >= 0 && ActorIndex < list.Count)
            {
                return list[ActorIndex];
            }
            return null;
        }
    }
    /// <summary>
    /// 死者の知人
    /// </summary>
    public AnimalData scanAnimalIzokuFriends
    {
        get
        {
            // Friends of today's dead whose entry is IsOverFriend, who are human, living and not
            // babies. Anyone already in the household or away-relative lists is skipped (matched
            // by fd.Who), and each person is added once.
            List<HumanData> list = getCacheListActors(ActorsVal.IzokuFriends.ToString());
            if (list == null)
            {
                if (WorldData.SaveData.TodayDead != null && WorldData.SaveData.TodayDead.Data != null
                    && WorldData.SaveData.TodayDead.Data.ListFriends != null)
                {
                    List<HumanData> d = getListDokyoIzoku;
                    List<HumanData> b = getListBekkyoIzoku;
                    list = new List<HumanData>();
                    foreach (FriendInfo fd in WorldData.SaveData.TodayDead.Data.ListFriends)
                    {
                        if (fd.Data != null && fd.Data.IsHuman && fd.IsOverFriend
                            && fd.Data.IsLiving && !fd.Data.GetHuman.IsBaby)
                        {
                            if (d != null && d.Count > 0
                                && d.FindIndex(x => x.ManId == fd.Who) >= 0)
                            {
                                continue;
                            }
                            if (b != null && b.Count > 0
                                && b.FindIndex(x => x.ManId == fd.Who) >= 0)
                            {
                                continue;
                            }
                            if (list.FindIndex(x => x.ManId == fd.Data.GetHuman.ManId) < 0)
                            {
                                list.Add(fd.Data.GetHuman);
                            }
                        }
                    }
                }
            }
            if (list != null && ActorIndex >= 0 && ActorIndex < list.Count)
            {
                return list[ActorIndex];
            }
            return null;
        }
    }

    public AnimalData scanAnimalMiss
    {
        get
        {
            // Contest members by ActorIndex as kept in SaveData; the female and male scans use
            // separate lists.
            return WorldData.SaveData.GetEnaMemberFemale(ActorIndex);
        }
    }

    public AnimalData scanAnimalMr
    {
        get
        {
            return WorldData.SaveData.GetEnaMemberMale(ActorIndex);
        }
    }

    public AnimalData scanAnimalDateMale
    {
        get
        {
            // humanOwner1 is preferred when both owners are male; the female scan follows the same
            // order.
            if (humanOwner1 != null && humanOwner1.IsMale)
            {
                return humanOwner1;
            }
            if (humanOwner2 != null && humanOwner2.IsMale)
            {
                return humanOwner2;
            }
            return null;
        }
    }

    public AnimalData scanAnimalDateFemale
    {
        get
        {
            if (humanOwner1 != null && humanOwner1.IsFemale)
            {
                return humanOwner1;
            }
            if (humanOwner2 != null && humanOwner2.IsFemale)
            {
                return humanOwner2;
            }
            return null;
        }
    }

    public AnimalData scanAnimalSlave
    {
        get
        {
            string key;
            AnimalData slave = null;
            // Sex picks the temple rank: Female gives the miko slave and Male the priest slave,
            // while Unknown returns null. The keys in parentheses keep these entries apart from
            // the MasterPriest and MasterMiko role entries, which apply their own fitness checks.
            if (Sex == ProfileData.SexCode.Female)
            {
                key = "(SlaveMiko)";
                slave = getCacheActors(key);
                if (slave == null)
                {
                    slave = setCacheActors(key, WorldData.Companys.Temples.GetMikoSlave);
                }
            }
            else if (Sex == ProfileData.SexCode.Male)
            {
                key = "(SlavePriest)";
                slave = getCacheActors(key);
                if (slave == null)
                {
                    slave = setCacheActors(key, WorldData.Companys.Temples.GetPriestSlave);
                }
            }

            return slave;
        }
    }
    public AnimalData scanAnimalSlaveCandidate
    {
        get
        {
            // Same person as scanAnimalDateChaser, which is humanOwner1.
            return scanAnimalDateChaser;
        }
    }
    public AnimalData scanAnimalMaster
    {
        get
        {
            // Mirrors scanAnimalSlave with the master ranks and without fitness checks. The
            // "(MasterPriest)" key here is a different cache entry from the "MasterPriest" entry
            // used by scanAnimalMasterPriest.
            string key;
            AnimalData master = null;
            if (Sex == ProfileData.SexCode.Female)
            {
                key = "(MasterMiko)";
                master = getCacheActors(key);
                if (master == null)
                {
                    master = setCacheActors(key, WorldData.Companys.Temples.GetMikoMaster);
                }
            }
            else if (Sex == ProfileData.SexCode.Male)
            {
                key = "(MasterPriest)";
                master = getCacheActors(key);
                if (master == null)
                {
                    master = setCacheActors(key, WorldData.Companys.Temples.GetPriestMaster);
                }
            }

            return master;
        }
    }
    public AnimalData scanAnimalMasterCandidate
    {
        get
        {
            return scanAnimalDateChaser;
        }
    }
    public AnimalData scanAnimalDateLeader
    {
        get
        {
            // The date leader is humanOwner2 and the date chaser humanOwner1, whatever their sex.
            if (humanOwner2 != null)
            {
                return humanOwner2;
            }
            return null;
        }
    }
    public AnimalData scanAnimalDateChaser
    {
        get
        {
            if (humanOwner1 != null)
            {
                return humanOwner1;
            }
            return null;
        }
    }

    public AnimalData scanAnimalBarMaster
    {
        get
        {
            // The tavern steward, found through WorldData.FindSteward and cached; null is returned
            // without caching when there is none.
            AnimalData barman = getCacheActors(ActorsVal.BarMaster.ToString());
            if (barman == null)
            {
                barman = WorldData.FindSteward(StewardData.Group.Tavern);
                if (barman == null)
                {
                    return null;
                }
                setCacheActors(ActorsVal.BarMaster, barman);
            }

            return barman;
        }
    }
    bool testJudge(HumanData judge)
    {
        if (judge != null)
        {
            if (judge.IsLiving && judge.IsAdult)
            {
                switch (judge.Company)
                {
                    case HumanData.Group.Temple:
                    case HumanData.Group.Knight:
                    case HumanData.Group.Striker:
                        if (!WorldData.Companys.Knights.IsChoiceEntry(judge))
                        {
                            return true;
                        }
                        break;
                }
            }
        }

        return false;
    }
    public AnimalData scanAnimalJudgeA
    {
        get
        {
            // Each judge comes from WorldData and is cached under its own role name once found.
            HumanData m = getCacheHuman(ActorsVal.JudgeA);
            if (m == null)
            {
                m = WorldData.GetJudgeA;
                if (m != null)
                {
                    setCacheActors(ActorsVal.JudgeA, m);
                }
            }
            return m;
        }
    }
    public AnimalData scanAnimalJudgeB
    {
        get
        {
            HumanData m = getCacheHuman(ActorsVal.JudgeB);
            if (m == null)
            {
                m = WorldData.GetJudgeB;
                if (m != null)
                {
                    setCacheActors(ActorsVal.JudgeB, m);
                }
            }
            return m;
        }
    }
    public AnimalData scanAnimalJudgeC
    {
        get
        {
            HumanData m = getCacheHuman(ActorsVal.JudgeC);
            if (m == null)
            {
                m = WorldData.GetJudgeC;
                if (m != null)
                {
                    setCacheActors(ActorsVal.JudgeC, m);
                }
            }
            return m;
        }
    }

    public AnimalData scanAnimalDragon
    {
        get
        {
            // Reading this property has side effects: each read sets IsHide to false and appends
            // the dragon to the current area's animals, including the read findActors makes on
            // behalf of the AnimalData getter.
            DragonData dragon = WorldData.SaveData.DragonData;

            if (dragon != null)
            {
                dragon.IsHide = false;
                WorldData.AppendCurrentAreaAnimals(dragon);
            }

            return dragon;
        }
    }

    public AnimalData scanAnimalFamilys
    {
        get
        {
            // Household of humanOwner1 minus the house leader and the house husband. Those
            // removals work on a copy, so the list from EventData is not trimmed. The result is
            // sorted by ascending BirthDay.Value and cached when non-empty.
            if (humanOwner1 != null)
            { // 当事者の一家
                List<HumanData> list = getCacheListActors(ActorsVal.Familys.ToString());
                if (list == null)
                {
                    list = scanFamilyHome(humanOwner1.HomeArea);
                    if (list != null)
                    {
                        AnimalData leader = scanAnimalHouseLeader;
                        if (leader != null &&
                            list.FindIndex(l => l.AnimalId == leader.AnimalId) >= 0)
                        {
                            List<HumanData> tempList = new List<HumanData>(list);
                            tempList.RemoveAll(r => r.AnimalId == leader.AnimalId);
                            list = tempList;
                        }
                        AnimalData husband = scanAnimalHouseHusband;
                        if (husband != null &&
                            list.FindIndex(h => h.AnimalId == husband.AnimalId) >= 0)
                        {
                            List<HumanData> tempList = new List<HumanData>(list);
                            tempList.RemoveAll(r => r.AnimalId == husband.AnimalId);
                            list = tempList;
                        }
                        if (list.Count > 0)
                        {
                            // Comparing x − y puts the smaller BirthDay.Value first: for values 5
                            // and 9, 5 comes ahead of 9.
                            list.Sort((x, y) => x.BirthDay.Value - y.BirthDay.Value);
                            setCacheListActors(ActorsVal.Familys.ToString(), list);
                        }
                    }
                }

                if (list != null && ActorIndex >= 0 && ActorIndex < list.Count)
                {
                    return list[ActorIndex];
                }
            }

            return null;
        }
    }
    /// <summary>
    /// Tops the list up to at most 10 entries by dropping people from the front of add, which is
    /// changed in place. Example: a list of 7 and an add of 5 give remain 3; add's first 2 are
    /// removed and the other 3 appended, ending at 10. A list already at 10 or more gets nobody.
    /// </summary>
    List<HumanData> addGuest(List<HumanData> list, List<HumanData> add)
    {
        if (list != null && add != null)
        {
            // 10人限定
            int remain = 10 - list.Count;
            if (remain > 0)
            {
                if (remain < add.Count)
                {
                    int i = add.Count - remain;
                    while (i-- > 0)
                    {
                        add.RemoveAt(0);
                    }
                }
                foreach (HumanData human in add)
                {
                    list.Add(human);
                }
            }

        }

        return list;
    }
    public AnimalData scanAnimalGuest
    {
        get
        {
            List<HumanData> list = null;
            // Each tournament keeps its own guest list under a fixed key (GuestDD, GuestKT,
            // GuestCT, GuestSL) built by makeFightGuest. Contests and Festival1 build their own
            // lists, and other events get no guests.
            switch (EventId)
            {
                case ScheduleSystem.EventLabel.OpenDDCup:
                case ScheduleSystem.EventLabel.CloseDDCup:
                case ScheduleSystem.EventLabel.DragonDropCup1:
                case ScheduleSystem.EventLabel.DragonDropCup2:
                case ScheduleSystem.EventLabel.DragonSlayer:
                case ScheduleSystem.EventLabel.DragonBattle1:
                case ScheduleSystem.EventLabel.DragonBattle2:
                    if ((list = getCacheListActors("GuestDD")) == null)
                    {
                        list = makeFightGuest("GuestDD");
                    }
                    break;
                case ScheduleSystem.EventLabel.OpenKnight:
                case ScheduleSystem.EventLabel.CloseKnight:
                case ScheduleSystem.EventLabel.KnightCup1:
                case ScheduleSystem.EventLabel.KnightCup2:
                    if ((list = getCacheListActors("GuestKT")) == null)
                    {
                        list = makeFightGuest("GuestKT");
                    }
                    break;
                case ScheduleSystem.EventLabel.OpenChoose:
                case ScheduleSystem.EventLabel.CloseChoose:
                case ScheduleSystem.EventLabel.ChooseCup1:
                case ScheduleSystem.EventLabel.ChooseCup2:
                    if ((list = getCacheListActors("GuestCT")) == null)
                    {
                        list = makeFightGuest("GuestCT");
                    }
                    break;
                case ScheduleSystem.EventLabel.OpenStrikersLeague:
                case ScheduleSystem.EventLabel.CloseStrikersLeague:
                case ScheduleSystem.EventLabel.StrikersLeague1:
                case ScheduleSystem.EventLabel.StrikersLeague2:
                    if ((list = getCacheListActors("GuestSL")) == null)
                    {
                        list = makeFightGuest("GuestSL");
                    }
                    break;
                case ScheduleSystem.EventLabel.Contest:
                case ScheduleSystem.EventLabel.ContestPartB:
                case ScheduleSystem.EventLabel.ContestPartC:
                    if ((list = getCacheListActors(ActorsVal.Guest.ToString())) == null)
                    {
                        list = new List<HumanData>();

                        // +独身男女
                        foreach (HumanData human in WorldData.Companys.DictHumans.Values)
                        {
                            if (!human.IsEnemyPvP && !human.IsPlayer
                                && human.IsAdult
                                && human.IsSingle
                                && !WorldData.SaveData.IsEnaconMember(human))
                            {
                                list.Add(human);
                            }
                        }
                        if (list != null)
                        {
                            // +既婚者
                            if (list.Count < 12)
                            {
                                List<HumanData> add = new List<HumanData>();
                                foreach (HumanData human in WorldData.Companys.DictHumans.Values)
                                {
                                    if (!human.IsEnemyPvP && !human.IsPlayer
                                        && human.IsAdult
                                        && human.IsMarriaged
                                        && !WorldData.SaveData.IsEnaconMember(human))
                                    {
                                        add.Add(human);
                                    }
                                }
                                addGuest(list, add);
                            }
                            // +学生
                            if (list.Count < 12)
                            {
                                List<HumanData> add = new List<HumanData>();
                                foreach (HumanData student in WorldData.Companys.DictHumans.Values)
                                {
                                    if (!student.IsEnemyPvP && !student.IsPlayer
                                        && student.IsStudent
                                        && !WorldData.SaveData.IsEnaconMember(student))
                                    {
                                        add.Add(student);
                                    }
                                }
                                addGuest(list, add);
                            }

                            // The order changes daily: each guest is ranked by (ManId + year +
                            // day) % 16. Example: ManId 21 in year 3 on day 10 gives 34 % 16 = 2,
                            // which sorts ahead of a guest scoring 5.
                            int year = WorldData.SaveData.Today.ValueYear;
                            int day = WorldData.SaveData.Today.ValueDay;
                            list.Sort((x, y) =>
                                 (int)(((int)x.ManId + year + day) % 16)
                                    - (int)(((int)y.ManId + year + day) % 16));
                        }

                        {
                            // The player joins at the front when in this event's area and not a
                            // contest member. swapStudentPC then finds the player at slot 0, below
                            // 4, and leaves the list as it is.
                            HumanData player = WorldData.PlayerData;
                            if (player.NowArea == currentArea
                                && !WorldData.SaveData.IsEnaconMember(player))
                            {
                                if (list == null)
                                {
                                    list = new List<HumanData>();
                                }
                                list.Insert(0, player);
                            }

                            if (list != null && ActorIndex >= 0)
                            {
                                list = swapStudentPC(list);
                                setCacheListActors(ActorsVal.Guest.ToString(), list);
                            }
                        }
                    }
                    break;

                case ScheduleSystem.EventLabel.Festival1:
                    if ((list = getCacheListActors("GuestFF")) == null)
                    {
                        // Fishers are the living, non-critical people in the fishing ranking.
                        // Guests are the humans whose TestGuest accepts that list. With no fishers
                        // nothing is built or cached, and the role stays empty.
                        List<FishingCompetition.FishInfo> ranking = WorldData.Companys.FishCompe.FishRanking;
                        List<HumanData> fisher = new List<HumanData>();
                        if (ranking != null && ranking.Count > 0)
                        {
                            foreach (FishingCompetition.FishInfo fish in ranking)
                            {
                                if (fish.Human != null
                                    && fish.Human.IsLiving
                                    && !fish.Human.IsCriticalCondition)
                                {
                                    fisher.Add(fish.Human);
                                }
                            }
                        }
                        if (fisher.Count > 0)
                        {
                            list = new List<HumanData>();
                            foreach (HumanData human in WorldData.Companys.DictHumans.Values)
                            {
                                if (human.TestGuest(fisher))
                                {
                                    list.Add(human);
                                }
                            }
                            if (list == null)
                            {
                                list = new List<HumanData>();
                            }
                            else if (list.Count > 0)
                            {
                                list = swapStudentPC(list);
                            }
                            setCacheListActors("GuestFF", list);
                        }
                    }
                    break;
            }

            switch (EventId)
            {
                case ScheduleSystem.EventLabel.OpenKnight:
                case ScheduleSystem.EventLabel.OpenChoose:
                case ScheduleSystem.EventLabel.OpenStrikersLeague:
                    // ActorIndex is set to 0 around the scanAnimalFarmer read because that
                    // property returns the farm leader only for index 0. Knights and that leader
                    // are then removed from the cached list itself; repeating RemoveAll on an
                    // already filtered list removes nothing further.
                    if (list != null)
                    {
                        int i = ActorIndex;
                        ActorIndex = 0;
                        AnimalData leader = scanAnimalFarmer;
                        ActorIndex = i;
                        uint fTop = (leader == null) ? 0 : leader.AnimalId;
                        list.RemoveAll(k => k.IsKnight || k.ManId == fTop);
                    }
                    break;
            }

            if (list != null && ActorIndex >= 0 && ActorIndex < list.Count)
            {
                return list[ActorIndex];
            }

            return null;
        }
    }

    /// <summary>
    /// Builds guests for today's bouts. The day's pair fighters, and a judge list of priest master,
    /// three judges and king, go to IsFightGuest for every human. Dragon events reorder with
    /// shuffleList and the others with swapStudentPC. With no fighters or no guests, null is
    /// returned and nothing is cached.
    /// </summary>
    private List<HumanData> makeFightGuest(string key)
    {
        bool isDragon = false;
        List<HumanData> fighter = null;

        int day = WorldData.SaveData.Today.ValueDay;
        switch (EventId)
        {
            case ScheduleSystem.EventLabel.OpenDDCup:
            case ScheduleSystem.EventLabel.CloseDDCup:
            case ScheduleSystem.EventLabel.DragonDropCup1:
            case ScheduleSystem.EventLabel.DragonDropCup2:
            case ScheduleSystem.EventLabel.DragonSlayer:
            case ScheduleSystem.EventLabel.DragonBattle1:
            case ScheduleSystem.EventLabel.DragonBattle2:
                isDragon = true;
                fighter = WorldData.Companys.DDCup.GetPairFighter(day);
                break;
            case ScheduleSystem.EventLabel.OpenKnight:
            case ScheduleSystem.EventLabel.CloseKnight:
            case ScheduleSystem.EventLabel.KnightCup1:
            case ScheduleSystem.EventLabel.KnightCup2:
                fighter = WorldData.Companys.Knights.GetPairFighter(CompanyKnight.Category.Chivalric, day);
                break;
            case ScheduleSystem.EventLabel.OpenChoose:
            case ScheduleSystem.EventLabel.CloseChoose:
            case ScheduleSystem.EventLabel.ChooseCup1:
            case ScheduleSystem.EventLabel.ChooseCup2:
                fighter = WorldData.Companys.Knights.GetPairFighter(CompanyKnight.Category.Choose, day);
                break;
            case ScheduleSystem.EventLabel.OpenStrikersLeague:
            case ScheduleSystem.EventLabel.CloseStrikersLeague:
            case ScheduleSystem.EventLabel.StrikersLeague1:
            case ScheduleSystem.EventLabel.StrikersLeague2:
                fighter = WorldData.Companys.Strikers.GetPairFighter(day);
                break;
        }

        if (fighter != null && fighter.Count > 0)
        {
            List<AnimalData> judges = new List<AnimalData>();
            judges.Add(this.scanAnimalMasterPriest);
            judges.Add(scanAnimalJudgeA);
            judges.Add(scanAnimalJudgeB);
            judges.Add(scanAnimalJudgeC);
            judges.Add(scanAnimalKing);

            List<HumanData> list = new List<HumanData>();
            foreach (HumanData human in WorldData.Companys.DictHumans.Values)
            {
                if (human.IsFightGuest(isDragon, fighter, judges))
                {
                    list.Add(human);
                }
            }
            if (isDragon)
            {
                list = shuffleList(list, fighter);
            }

            if (list != null && list.Count > 0)
            {
                if (!isDragon)
                {
                    list = swapStudentPC(list);
                }

                setCacheListActors(key, list);
                return list;
            }
        }

        return null;
    }

    /// <summary>
    /// 観客の並びを日付で入れ替え、プレイヤー、ファイターの身内、親しい人、見習いの順に前へ寄せる
    /// </summary>
    /// <param name="list"></param>
    /// <param name="fighter"></param>
    /// <returns></returns>
    private List<HumanData> shuffleList(List<HumanData> list, List<HumanData> fighter)
    {
        // Lists of three or fewer are returned unchanged. The first staticCt slots are fixed
        // positions. Each pass pairs a fixed slot a with a slot b beyond them, both from the date,
        // and swaps only when the person at a is a fighter or gunner of a different company than
        // the person at b. Since staticCt is at most half of max, max − staticCt stays positive
        // and the modulo never divides by zero.
        if (list != null && list.Count > 3)
        {
            int max = list.Count;
            int staticSp = max / 2; // ファイターが固定になる位置間隔
            int staticCt = (staticSp <= 10) ? staticSp : 10; // ファイターが固定される最大人数
            int common = WorldData.SaveData.Today.ValueYear * GameDate.LimitDay + WorldData.SaveData.Today.ValueDay;

            for (int i = 0; i < staticSp; i++)
            {
                int a = (common + i) % staticCt; // 固定される位置
                // Example with 8 guests and common = 5: staticSp 4 and staticCt 4; i = 0 gives a =
                // 1 and b = 15 % 4 + 4 = 7; i = 1 gives a = 2 and b = 17 % 4 + 4 = 5; i = 3 gives
                // a = 0 and b = 21 % 4 + 4 = 5.
                int b = (common + i + i + 10) % (max - staticCt) + staticCt; // 移動する位置

                if (a != b
                    && a < max && b < max
                    && a >= 0 && b >= 0)
                {
                    HumanData hA = list[a];
                    HumanData hB = list[b];

                    if (hA.IsFighter)
                    {
                        if (hA.Company == hB.Company)
                        {
                            continue;
                        }
                    }
                    else if (hA.IsGunner)
                    {
                        if (hA.Company == hB.Company)
                        {
                            continue;
                        }
                    }
                    else
                    {
                        continue;
                    }

                    // 固定しているファイターを入れ替えるので「逆順で」
                    list[a] = hB;
                    list[b] = hA;
                }
            }

            // After the shuffle, people move into result in priority groups: the player, then
            // people closely tied to a fighter, then good or best friends of a fighter, then
            // rank-0 fighters or gunners, then everyone left in shuffled order.
            List<HumanData> result = new List<HumanData>();
            // プレイヤーは確定
            int pi;
            if ((pi = list.FindIndex(p => p.IsPlayer)) >= 0)
            {
                result.Add(list[pi]);
                list.RemoveAt(pi);
            }
            // ファイターと3等親以内の家族が接近している場合は真ん中に鎮座してもらう
            int j = list.Count;
            // Each pass takes the first remaining match, and the loop runs as many times as the
            // list had entries, which is enough to take every match.
            for (; j > 0; j--)
            {
                if ((pi = list.FindIndex(p => {
                    return fighter.FindIndex(f =>
                    {
                        return
                            f.IsHusband(p)
                            || f.IsFiance(p)
                            || f.HomeArea.IsEqual(p.HomeArea)
                            || f.IsLover(p)
                            || f.IsParent(p)
                            || p.IsParent(f)
                            || p.IsBestFriend(f);
                    }) >= 0;
                })) >= 0)
                {
                    result.Add(list[pi]);
                    list.RemoveAt(pi);
                }
            }
            // ファイターと3等親以上は親しい関係にある場合
            j = list.Count;
            for (; j > 0; j--)
            {
                if ((pi = list.FindIndex(p => {
                    return fighter.FindIndex(f =>
                    {
                        return
                            p.IsGoodFriend(f)
                            || p.IsBestFriend(f);
                    }) >= 0;
                })) >= 0)
                {
                    result.Add(list[pi]);
                    list.RemoveAt(pi);
                }
            }
            // ファイター見習いなら今!
            j = list.Count;
            for (; j > 0; j--)
            {
                if ((pi = list.FindIndex(p => (p.IsFighter || p.IsGunner) && p.Rank == 0
                )) >= 0)
                {
                    result.Add(list[pi]);
                    list.RemoveAt(pi);
                }
            }
            // Everyone not pulled into a group keeps their shuffled order after the grouped
            // people. The old list is cleared and result replaces it.
            for (j = 0; j < list.Count; j++)
            {
                result.Add(list[j]);
            }
            list.Clear();
            list = result;
        }

        return list;
    }

    public AnimalData scanAnimalMisa
    {
        get
        {
            // No participant is resolved for this role, so a Misa actor always stays disabled.
            return null;
        }
    }


    /// <summary>
    /// 釣り大会参加者
    /// </summary>
    public AnimalData scanAnimalFishMan
    {
        get
        {
            // People in fishing-ranking order, null entries included as given; cached when the
            // ranking is non-empty.
            List<HumanData> list = getCacheListActors(ActorsVal.FishMan);
            if (list == null)
            {
                List<FishingCompetition.FishInfo> ranking = WorldData.Companys.FishCompe.FishRanking;
                if (ranking != null && ranking.Count > 0)
                {
                    list = new List<HumanData>();
                    foreach (FishingCompetition.FishInfo fish in ranking)
                    {
                        list.Add(fish.Human);
                    }
                    setCacheListActors(ActorsVal.FishMan, list);
                }
            }
            if (list != null && ActorIndex >= 0 && ActorIndex < list.Count)
            {
                return list[ActorIndex];
            }
            return null;
        }
    }

    public AnimalData scanAnimalDebugMaleNPC
    {
        get
        {
            // First living adult male who is not the player, in DictHumans enumeration order,
            // cached; the female variant below works the same way.
            AnimalData npc = getCacheActors(ActorsVal.DebugMaleNPC.ToString());
            if (npc == null)
            {
                foreach (HumanData human in WorldData.Companys.DictHumans.Values)
                {
                    if (human.IsLiving && human.IsAdult && human.IsMale && !human.IsPlayer)
                    {
                        npc = human;
                        break;
                    }
                }

                if (npc != null)
                {
                    setCacheActors(ActorsVal.DebugMaleNPC, npc);
                }
            }

            return npc;
        }
    }
    public AnimalData scanAnimalDebugFemaleNPC
    {
        get
        {
            AnimalData npc = getCacheActors(ActorsVal.DebugFemaleNPC.ToString());
            if (npc == null)
            {
                foreach (HumanData human in WorldData.Companys.DictHumans.Values)
                {
                    if (human.IsLiving && human.IsAdult && human.IsFemale && !human.IsPlayer)
                    {
                        npc = human;
                        break;
                    }
                }

                if (npc != null)
                {
                    setCacheActors(ActorsVal.DebugFemaleNPC, npc);
                }
            }

            return npc;
        }
    }

    public AnimalData scanAnimalKingHusband
    {
        get
        {
            // The king's husband, or null when there is no king.
            HumanData king = WorldData.SaveData.KingData.Data;
            if (king != null)
            {
                return king.GetHusband;
            }
            return null;
        }
    }

    public AnimalData scanAnimalKingFamily
    {
        get
        {
            // The king's parents, non-fetus siblings and non-fetus children, as found by
            // FindLifeHuman, sorted by descending BirthDay.Value and cached when non-empty.
            List<HumanData> list = getCacheListActors(ActorsVal.KingFamily);
            if (list == null)
            {
                HumanData king = WorldData.SaveData.KingData.Data;
                if (king != null)
                {
                    list = new List<HumanData>();
                    List<uint> parents = king.Profile.Parents;
                    if (parents != null && parents.Count > 0)
                    {
                        foreach (uint parent in parents)
                        {
                            HumanData human;
                            if ((human = WorldData.FindLifeHuman(parent)) != null)
                            {
                                list.Add(human);
                            }
                        }
                    }
                    List<uint> brothers = king.Profile.Brothers;
                    if (brothers != null && brothers.Count > 0)
                    {
                        foreach (uint brother in brothers)
                        {
                            HumanData human = WorldData.FindLifeHuman(brother);
                            if (human != null && !human.IsFetus)
                            {
                                list.Add(human);
                            }
                        }
                    }
                    List<uint> children = king.Profile.Children;
                    if (children != null && children.Count > 0)
                    {
                        foreach (uint child in children)
                        {
                            HumanData human = WorldData.FindLifeHuman(child);
                            if (human != null && !human.IsFetus)
                            {
                                list.Add(human);
                            }
                        }
                    }
                    if (list.Count > 0)
                    {
                        list.Sort((x, y) => y.BirthDay.Value - x.BirthDay.Value);
                        setCacheListActors(ActorsVal.KingFamily, list);
                    }
                }
            }
            if (list != null && ActorIndex >= 0 && ActorIndex < list.Count)
            {
                return list[ActorIndex];
            }
            return null;
        }
    }

    public AnimalData scanAnimalNextChiefKnight
    {
        get
        {
            // The four next-chief scans ask the companies by group and are not cached.
            return WorldData.Companys.NextChief(HumanData.Group.Knight);
        }
    }
    public AnimalData scanAnimalNextChiefStriker
    {
        get
        {
            return WorldData.Companys.NextChief(HumanData.Group.Striker);
        }
    }
    public AnimalData scanAnimalNextChiefGunner
    {
        get
        {
            return WorldData.Companys.NextChief(HumanData.Group.Gunner);
        }
    }
    public AnimalData scanAnimalNextChiefFarmer
    {
        get
        {
            return WorldData.Companys.NextChief(HumanData.Group.Farmer);
        }
    }
    public AnimalData scanAnimalChiefCandidateGunner0
    {
        get
        {
            // Gunner vote slots 0 to 3, one per candidate role, read on every access.
            return WorldData.Companys.Gunners.GetVoteMember(0);
        }
    }
    public AnimalData scanAnimalChiefCandidateGunner1
    {
        get
        {
            return WorldData.Companys.Gunners.GetVoteMember(1);
        }
    }
    public AnimalData scanAnimalChiefCandidateGunner2
    {
        get
        {
            return WorldData.Companys.Gunners.GetVoteMember(2);
        }
    }
    public AnimalData scanAnimalChiefCandidateGunner3
    {
        get
        {
            return WorldData.Companys.Gunners.GetVoteMember(3);
        }
    }

    /// <summary>
    /// Only in FarmerFestival is the top member refused, when they are the priest master or the
    /// king as scanAnimalKing reports it (possibly the husband); their AnimalId is compared with
    /// top.ManId. In every other event any top member passes.
    /// </summary>
    bool isSafeEnaTop(HumanData top)
    {
        if (top != null)
        {
            if (EventId == ScheduleSystem.EventLabel.FarmerFestival)
            {
                AnimalData priest = scanAnimalMasterPriest;
                if (priest != null && priest.AnimalId == top.ManId)
                {
                    return false;
                }
                AnimalData king = scanAnimalKing;
                if (king != null && king.AnimalId == top.ManId)
                {
                    return false;
                }
            }
        }

        return true;
    }
    public AnimalData scanAnimalTopMr
    {
        get
        {
            // The contest's top male as SaveData reports it, filtered by isSafeEnaTop; the female
            // scan below works the same way.
            EnaConData.EnaInfo info = WorldData.SaveData.TopEnaMemberMale;
            if (info != null)
            {
                HumanData top = info.Human;
                if (isSafeEnaTop(top))
                {
                    return top;
                }
            }

            return null;
        }
    }
    public AnimalData scanAnimalTopMiss
    {
        get
        {
            EnaConData.EnaInfo info = WorldData.SaveData.TopEnaMemberFemale;
            if (info != null)
            {
                HumanData top = info.Human;
                if (isSafeEnaTop(top))
                {
                    return top;
                }
            }

            return null;
        }
    }

    public AnimalData scanAnimalPlayerPvP
    {
        get
        {
            // The PvP player is the ordinary player data, with no arena lookup.
            return WorldData.PlayerData;
        }
    }

    public AnimalData scanAnimalEnemyPvP
    {
        get
        {
            // The challenger comes from the current arena data; without an AreaController instance
            // or arena data the role is empty.
            AreaController ac = AreaController.Instance;
            if (ac != null)
            {
                UserArenaData uad = ac.ArenaData;
                if (uad != null)
                {
                    return uad.EnemyHumanData();
                }
            }
            return null;
        }
    }

    public AnimalData scanAnimalGayaGuest
    {
        get
        {
            // Crowd for an environment that EventCheck reports as enabled: humans in this area who
            // are not taking part in an event. With no exclude list, the two event owners are
            // skipped; with one, anyone on it is skipped. An empty result leaves the role empty.
            List<HumanData> gaya = getCacheListActors(ActorsVal.GayaGuest);
            if (gaya == null)
            {
                int y = WorldData.SaveData.Today.ValueYear;
                int d = WorldData.SaveData.Today.ValueDay;
                EventCheck check = EventCheck.CheckEnvironment(EventId, y, d);
                if (check.IsEnable)
                {
                    List<HumanData> all = WorldData.GetHumans();
                    List<HumanData> exclude = check.ListHumans;

                    if (all != null && all.Count > 0)
                    {
                        List<HumanData> list = new List<HumanData>();
                        for (int i = 0; i < all.Count; i++)
                        {
                            HumanData add = all[i];
                            if (!add.IsEvent && ((add.NowArea == currentArea))) // ただの人
                            {
                                if (exclude == null || exclude.Count == 0)
                                {
                                    HumanData h = humanOwner1;
                                    if (h != null && h.ManId == add.ManId)
                                    {
                                        continue;
                                    }
                                    h = humanOwner2;
                                    if (h != null && h.ManId == add.ManId)
                                    {
                                        continue;
                                    }
                                }
                                if (exclude == null || exclude.Count == 0 || exclude.FindIndex(c => c.ManId == add.ManId) < 0)
                                {
                                    list.Add(add);
                                }
                            }
                        }

                        if (list.Count > 0)
                        {
                            gaya = list;
                        }
                    }
                }

            }

            if (gaya != null && ActorIndex >= 0 && ActorIndex < gaya.Count)
            {
                return gaya[ActorIndex];
            }

            return null;
        }
    }


    /// <summary>
    /// リフレクションを利用して情報を取得する
    /// </summary>
    private AnimalData findActors(ActorsVal act)
    {
        // Reflection lookup by name. GetProperty finds only public properties, so every ActorsVal
        // member needs a public scanAnimal property of the same name. A missing one leaves pinfoA
        // null, and GetValue then throws NullReferenceException. The value is cast to AnimalData,
        // and Empty returns null without a lookup.
        if (act != ActorsVal.Empty)
        {
            Type t = GetType();
            System.Reflection.PropertyInfo pinfoA = t.GetProperty("scanAnimal" + act.ToString());
            object pinfoAni = pinfoA.GetValue(this, null);
            return (AnimalData)pinfoAni;
        }
        return null;

    }

    /// <summary>
    /// Human actors only. The character's hand item is removed before the region model is attached,
    /// so the two do not show together.
    /// </summary>
    public void AddRegionModel(AnimalModel.Region region, GameObject model)
    {
        if (animalData != null)
        {
            if (animalData.IsHuman)
            {
                animalData.GetHuman.RemoveHandItem(true);
                humanModel.AddRegionModel(region, model);
            }
        }
    }
    /// <summary>
    /// Human actors only; the region is cleared on the HumanModel built by ReloadModel.
    /// </summary>
    public void RemoveRegionModel(AnimalModel.Region region)
    {
        if (animalData != null)
        {
            if (animalData.IsHuman)
            {
                humanModel.RemoveRegionModel(region, true);
            }
        }
    }

    /// <summary>
    /// Works for any actor type with a resolved character, using the model component built by
    /// ReloadModel.
    /// </summary>
    public void AddWeaponModel(AnimalModel.Region region, string fname)
    {
        if (animalData != null)
        {
            animalModel.AddWeaponModel(region, fname);
        }
    }
    #region アニメーション拡張用
    //Animation呼び出し用
    public void OnAnimationEvent(EventAnimatorListener.EventAnimationType eType, string param)
    {
        // Animator events are forwarded with this actor and the last requested motion name, so
        // EventData can tell which actor and clip raised them.
        if (eventData != null)
        {
            eventData.OnAnimationEvent(this, eType, param, curMotion);
        }
    }
    #endregion
}
