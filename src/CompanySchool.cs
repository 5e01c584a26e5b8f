/*
 * Keeps the school's state: three grade lists of ManID, a queue of people the player may switch
 * control to, and a dictionary of one teacherData per teaching post. Each day's lessons come from
 * a JSON resource, looked up through getJsonDay and a small cache, and feed the teacher, homework,
 * lunch and experience queries. Graduation and Admission move people between grades, and
 * RecoverStudents rebuilds the grades from everyone's ages when no third-years exist. The changed
 * flag marks the state as needing a save. SaveToStream and the loading constructor must read and
 * write fields in the same order: three grades, the swap list, a byte teacher count, then key and
 * teacher pairs.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
///  会社_学校 格納データクラス
/// </summary>
[System.Serializable]
public class CompanySchool {
    /// <summary>
    /// 授業データ（遅延初期化）
    /// </summary>
    [System.NonSerialized]
    private Dictionary<string, object> jsonLesson = null;
    /// <summary>
    /// Cache key for getJsonDay: the full ValueYear and the day argument that produced
    /// cacheTodayLesson. They are only updated when a lookup succeeds, so a failed lookup leaves
    /// them stale but also leaves cacheTodayLesson null, which forces the next call to look up
    /// again.
    /// </summary>
    [System.NonSerialized]
    private int cacheYear = -1;
    [System.NonSerialized]
    private int cacheDay = -1;
    [System.NonSerialized]
    private Dictionary<string, object> cacheTodayLesson = null;

    /// <summary>
    /// 昼食作製依頼
    /// </summary>
    [System.NonSerialized]
    private Dictionary<uint, uint> listLunch = null;
    #region field
    /// <summary>
    /// Set by every mutating method and cleared after loading; read and reset from outside through
    /// IsChanged to decide whether a save is needed.
    /// </summary>
    [System.NonSerialized]
    private bool changed = false;
    /// <summary>
    /// 生徒リスト（１年生）
    /// </summary>
    List<ManID> firstGrader;
    /// <summary>
    /// 生徒リスト（２年生）
    /// </summary>
    List<ManID> secondGrader;
    /// <summary>
    /// 生徒リスト（３年生）
    /// </summary>
    List<ManID> thirdGrader;
    /// <summary>
    /// 入換操作主（交換プレイヤーを務める可能性のある人物リスト）
    /// </summary>
    List<HumanData> listSwapPlayer;
    /// <summary>
    /// 先生リスト
    /// </summary>
    Dictionary<JobTitle.Index, teacherData> teachers;
    #endregion

    /// <summary>
    /// 通常の生成時
    /// </summary>
    public CompanySchool() {
        // A fresh school counts as unsaved. teachers stays null here, so the first makeTeacherList
        // call fills in all six posts, and a null listSwapPlayer means nobody is queued for a
        // player swap.
        changed = true;
        firstGrader  = new List<ManID>();
        secondGrader = new List<ManID>();
        thirdGrader  = new List<ManID>();
        listSwapPlayer = null;
    }
    #region load save
    /// <summary>
    /// ロードで復元する場合
    /// </summary>
    protected CompanySchool(bool load) {
        // １
        firstGrader = SaveManager.ReadListManID();
        // Sorting with the same comparator that Admission uses keeps loaded grades in the order
        // they had when the students were admitted.
        if (firstGrader != null) {
            firstGrader.Sort((ManID a, ManID b) => { return (int)(a.Who - b.Who); });
        }

        // ２
        secondGrader = SaveManager.ReadListManID();
        if (secondGrader != null) {
            secondGrader.Sort((ManID a, ManID b)=> { return (int)(a.Who - b.Who); });
        }

        // ３
        thirdGrader  = SaveManager.ReadListManID();
        if (thirdGrader != null) {
            thirdGrader.Sort((ManID a, ManID b) => { return (int)(a.Who - b.Who); });
        }

        // 交換可能プレイヤーリスト
        listSwapPlayer = SaveManager.ReadListHumanData();

        // 先生リスト
        int two = SaveManager.ReadByte(); // count
        // A count of zero leaves teachers null, which makeTeacherList later treats as a request to
        // build all six posts from the current company leaders. Each entry is a byte key followed
        // by one teacherData record, matching SaveToStream.
        if (two > 0) {
            teachers = new Dictionary<JobTitle.Index, teacherData>();
            for (int i=0; i<two; i++) {
                JobTitle.Index who = (JobTitle.Index)SaveManager.ReadByte();
                teacherData obj = teacherData.LoadFromStream();
                teachers[who] = obj;
            }
        }

        // load/save フラグ
        changed = false;
    }
    #endregion
    #region アクセサ
    #region 授業情報
    /// <summary>
    /// 日付データから本日の授業データを取り出す
    /// </summary>
    /// <param name="day">0=高校の本日 1..5=月..金</param>
    /// <returns>null=指定日に授業は無い</returns>
    private Dictionary<string, object> getJsonDay(int day) {
        GameDate today = WorldData.SaveData.Today;
        // The cache is reused only when the same calendar year and the same day are asked for.
        // Because a year change also rebuilds the entry, a new game year gets fresh data even when
        // year % 4 selects the same key.
        if (cacheTodayLesson == null || today.ValueYear != cacheYear || day != cacheDay) {
            cacheTodayLesson = null;
            if (jsonLesson == null) {
                jsonLesson = ResourceLoad.Json("LessonData" + LanguageSettings.ResourceFooter);
            }

            // The do/while(false) block lets any missing piece break straight to the return of a
            // null result without nested ifs.
            do {
                // データ読み込みがエラーの場合の対策
                if (jsonLesson == null) {
                    break;
                }

                // 対象年の授業データを取得
                string yk = "year" + (today.ValueYear % 4);
                if (!jsonLesson.ContainsKey(yk)) {
                    break;
                }
                Dictionary<string, object> year = (Dictionary<string, object>)jsonLesson[yk];

                // その日の授業データを取得
                string dk = "" + (day + 1);
                if (!year.ContainsKey(dk)) {
                    break;
                }
                // Only a successful lookup stores the result and its key, so a missing day returns
                // null now and is tried again on the next call.
                cacheTodayLesson = (Dictionary<string, object>)year[dk];
                cacheDay  = day;
                cacheYear = today.ValueYear;
            } while (false);
        } // if (delay)
        return cacheTodayLesson;
    }
    /// <summary>
    /// 指定日は先生を配置し授業が行われる日か？
    /// </summary>
    /// <param name="day">0=高校の本日 1..5=月..金</param>
    public bool IsLessonDay(int day) {
        // A day counts as a lesson day whenever the year and day keys both exist in the JSON,
        // whatever fields that entry holds.
        Dictionary<string, object> json = getJsonDay(day);
        if (json != null) {
            return true;
        } else {
            return false;
        }
    }
    /// <summary>
    /// 指定日の指定パラメータ値を文字出力する
    /// </summary>
    /// <param name="day">0=高校の本日 1..5=月..金</param>
    /// <param name="key">json key 名称</param>
    /// <returns>文字列に変換した内容、エラーのとき null</returns>
    private string getValue(int day, string key) {
        if (key != null) {
            /* json data */
            Dictionary<string, object> json = getJsonDay(day);
            // Every lesson field is cast straight to string, so the JSON values read through here
            // must be strings; numeric values such as parameter experience are stored as text and
            // parsed by the caller.
            if (json != null && json.ContainsKey(key)) {
                return (string)json[key];
            }
        }
        return null;
    }
    /// <summary>
    /// 指定日の授業科目を出力する
    /// </summary>
    /// <param name="day">0=高校の本日 1..5=月..金</param>
    /// <returns>null=指定日に授業は無い</returns>
    public string GetSubjectByDay(int day) {
        return getValue(day, "course");
    }
    /// <summary>
    /// 指定日の授業補足説明を出力する
    /// </summary>
    /// <param name="day">0=高校の本日 1..5=月..金</param>
    /// <returns>null=指定日に授業は無い</returns>
    public string GetDescription(int day) {
        return getValue(day, "title");
    }
    #region proxy teacher
    HumanData proxyTeacher(HumanData tHD, JobTitle.Index need) {
        // A replacement is looked for only when the assigned teacher is dead, in critical
        // condition or has IsHaveBaby set; otherwise the assigned teacher is returned unchanged.
        if (!(tHD.IsLiving && (!tHD.IsCriticalCondition) && (!tHD.IsHaveBaby))) {
            do {
                List<HumanData> list = null;
                switch (need) {
                case JobTitle.Index.PriestMaster:  // 僧侶長
                case JobTitle.Index.MikoMaster:    // 巫女長
                    // Temple posts fall back to the subordinate priest or miko without the health
                    // checks used for the other posts, and leave list null so the member scan
                    // below is skipped.
                    tHD = need == JobTitle.Index.PriestMaster ? WorldData.Companys.Temples.GetPriestSlave : WorldData.Companys.Temples.GetMikoSlave;
                    break;
                case JobTitle.Index.FarmerLeader:  // 農夫長
                    list = WorldData.Companys.Farmers.AllMembers;
                    break;
                case JobTitle.Index.KnightCaptain:  // 兵長長
                    list = WorldData.Companys.Knights.AllMembers;
                    break;
                case JobTitle.Index.StrikerCaptain:  // 傭兵長
                    list = WorldData.Companys.Strikers.AllMembers;
                    break;
                case JobTitle.Index.GunnerMaster:  // 砲手長
                    list = WorldData.Companys.Gunners.CurrentMembers;
                    break;
                }
                if (list != null && list.Count > 0) {
                    foreach (HumanData v in list) {
                        if (v.IsLiving && (!v.IsCriticalCondition) && !v.IsHaveBaby) {
                            tHD = v;
                            break;
                        }
                    }
                }
            } while (false);
        }

        return tHD;
    }
    #endregion proxy teacher
    /// <summary>
    /// 指定日の授業を担当する先生の人物データを返す
    /// </summary>
    /// <param name="day">0=高校の本日 1..5=月..金</param>
    /// <returns>null:その日に授業はない</returns>
    public HumanData GetDayTeacher(int day) {
        string value = getValue(day, "teacher");
        if (!string.IsNullOrEmpty(value)) {
            JobTitle.Index need = EnumUtility.Parse<JobTitle.Index>(value);
            makeTeacherList();
            if (teachers != null && teachers.ContainsKey(need)) {
                HumanData tHD = teachers[need].Human;
                // The proxy substitution runs only when the requested day equals today's ValueDay;
                // for any other day the assigned teacher is returned even if unavailable.
                // makeTeacherList runs first, so asking for a teacher can add missing posts and
                // set changed.
                if (tHD != null && WorldData.SaveData.Today.ValueDay == day) {
                    return proxyTeacher(tHD, need); 
                }
                return tHD;
            }
        }
        return null;
    }
    /// <summary>
    /// 口頭授業
    /// </summary>
    /// <param name="day">0=高校の本日 1..5=月..金</param>
    /// <param name="key">"lesson" で始まる json key</param>
    /// <returns>string</returns>
    public string GetLessonMessage(int day, string key) {
        // The key must be longer than "lesson" itself, so "lesson" alone is rejected while
        // "lesson1" passes through to the JSON lookup.
        if (key.Length >= 7 && key.Substring(0, 6).Equals("lesson")) {
            return getValue(day, key);
        }
        return null;
    }
    #endregion 授業情報
    #region 担当日以外の出席状況判別
    /// <summary>
    /// 宿題を提出できるか？
    /// </summary>
    /// <param name="man">人物データ</param>
    /// <returns>true:宿題を提出できる</returns>
    public bool IsHandHomeWork(HumanData man) {
        // アイテムチェック
        int today = WorldData.SaveData.Today.ValueDay;
        // Homework is always judged against today's lesson entry, whatever day the caller is
        // handling. No "item" field, or a label that converts to 0, means no homework can be
        // handed in.
        string item = getValue(today, "item");
        if (!string.IsNullOrEmpty(item)) {
            uint itemValue = ItemLabel.Label2Value(item);
            // The required item counts if the person carries it, or if their reserved school lunch
            // is that same item.
            if (itemValue != 0) {
                // count(アイテム in 持ち物) > 0
                if (man.CountItem(itemValue) > 0) {
                    return true;
                }
                // count(アイテム in 学校給食) > 0
                {
                    MasterItem ret = getLunchData(man.ManId);
                    if (ret != null && ret.Id == itemValue) {
                        return true;
                    }
                }
                // プレイヤー以外の場合、確率で提出したと考える
                if (!man.IsPlayer) {
                    // Non-players with IsDiligence always submit. Those with IsPositive submit
                    // when a roll from RangeRandom(0, 1000) comes out under 500, so the result can
                    // differ between calls for the same person.
                    if (man.IsDiligence) {
                        return true;
                    } else if (man.IsPositive && UnityUtility.RangeRandom(0, 1000) < 500) {
                        return true;
                    }
                }
            }
        }
        return false;
    }
    /// <summary>
    /// 昼食作製依頼
    /// </summary>
    public void InitLunchList() {
        listLunch = new Dictionary<uint, uint>();
    }
    /// <summary>
    /// 昼食作製依頼
    /// </summary>
    /// <param name="who">定食者</param>
    /// <param name="what">定食</param>
    public void AppendLunchList(uint who, uint what) {
        // The lunch list is created on first use. A second request from the same person replaces
        // the earlier one. SaveToStream does not write this list, so requests last only as long as
        // this object.
        if (listLunch == null) {
            InitLunchList();
        }
        if (listLunch != null) {
            listLunch[who] = what;
        }
    }
    /// <summary>
    /// 学校給食データから人物が注文した給食用アイテムマスタを取り出す
    /// </summary>
    /// <param name="who">給食を予約した人物</param>
    /// <returns>null=指定日に授業は無い or 中身なし</returns>
    private MasterItem getLunchData(uint who) {
        if (listLunch != null && listLunch.ContainsKey(who)) {
            uint foods = listLunch[who];
            // An order of 0, or an item record that is missing or has Id 0, is treated as no
            // lunch.
            if (foods != 0) {
                MasterItem ret = Master.GetItemRecord(foods);
                if (ret != null && ret.Id != 0) {
                    return ret;
                }
            }
        }
        return null;
    }
    /// <summary>
    /// 授業に出席し経験点を獲得する
    /// </summary>
    /// <param name="man">出席する人物データ</param>
    /// <returns>true .. パラメータ増加した</returns>
    public bool GetExpSchool(HumanData man) {
        // This local shadows the field of the same name; it only reports whether any parameter
        // gained experience, and the save flag is not touched here.
        bool changed = false;

        // 本日
        int today = WorldData.SaveData.Today.ValueDay;

        // 授業中何もやらず退屈したときの学習点
        int empty = 1;

        // 宿題を提出した
        if (IsHandHomeWork(man)) {
            // Every attendee earns school points: 1 for sitting through the lesson and 5 when
            // homework is handed in.
            empty = 5;
        }
        man.AddSchoolPoint(empty);

        // 給食を食べた
        bool   lunched = false;
        MasterItem item;
        // A reserved school lunch counts as eaten without taking anything from the person's
        // inventory and without calling EatItem. Otherwise a Child-flagged lunch is looked for
        // among the person's own items.
        if ((item = getLunchData(man.ManId)) != null) {
            lunched = true;
        } else {
            item = man.ScanLunch(MasterItem.Flags.Child);
        }
        if (item != null && item.Id != 0) {
            // Only a lunch found in the inventory is consumed: one unit is removed and then eaten.
            if (!lunched) {
                lunched = true;
                man.AddItem(item.Id, -1);
                man.EatItem(item);
            }
        } else {
            // お弁当作りが無いときの給食代替メニュー
            item = Master.GetItemRecord(1710u);
            if (item != null && item.Id != 0) {
                man.EatItem(item);
            }
        }

        // 授業内容に沿ったパラメータ増加
        foreach (AnimalData.ParamCode code in AnimalData.ParamCodes) {
            string temp = getValue(today, code.ToString());
            if (!string.IsNullOrEmpty(temp)) {
                int exp = int.Parse(temp);
                if (exp > 0) {
                    // A lunch doubles each lesson parameter: a JSON value "3" gives 6 experience
                    // with lunch and 3 without. Values of zero or below are ignored, and int.Parse
                    // reads each value as text.
                    if (lunched) {
                        exp *= 2;
                    }
                    man.AddParamExp(code, exp);
                    changed = true;
                }
            }
        }

        return changed;
    }
    #endregion 担当日以外の出席状況判別
    #region properties
    /// <summary>
    /// 本日、授業を受け持つ先生のリターン
    /// </summary>
    public HumanData GetTodayTeacher {
        get {
            int today = WorldData.SaveData.Today.ValueDay;
            return GetDayTeacher(today);
        }
    }
    /// <summary>
    /// セーブが必要か
    /// </summary>
    public bool IsChanged {
        get { return changed; }
        set { changed = value; }
    }
    /// <summary>
    /// 戻す - 学校に所属（１年生）
    /// </summary>
    public List<HumanData> Student1st {
        get { return listStudent(firstGrader); }
    }
    /// <summary>
    /// 戻す - 学校に所属（２年生）
    /// </summary>
    public List<HumanData> Student2nd {
        get { return listStudent(secondGrader); }
    }
    /// <summary>
    /// 戻す - 学校に所属（３年生）
    /// </summary>
    public List<HumanData> Student3rd {
        get { return listStudent(thirdGrader); }
    }
    /// <summary>
    /// 生徒全学年のリストを返す
    /// </summary>
    public List<HumanData> AllStudents {
        get {
            List<HumanData> list0 = Student1st;
            List<HumanData> list1 = Student2nd;
            List<HumanData> list2 = Student3rd;
            List<HumanData> tmp = new List<HumanData>();
            // Grades are interleaved rather than concatenated: with first-years A1 and A2,
            // second-year B1 and third-years C1 and C2, the result is A1, B1, C1, A2, C2.
            for (int i=0; i < list0.Count || i < list1.Count || i < list2.Count; i++) {
                if (i < list0.Count) {
                    tmp.Add(list0[i]);
                }
                if (i < list1.Count) {
                    tmp.Add(list1[i]);
                }
                if (i < list2.Count) {
                    tmp.Add(list2[i]);
                }
            }
            return tmp;
        }
    }
    /// <summary>
    /// 戻す。ある学年の生存者を返す
    /// </summary>
    /// <param name="grader">学年ごと</param>
    private List<HumanData> listStudent(List<ManID> grader) {
        List<HumanData> ret = new List<HumanData>();
        // Null ids, ids whose person no longer resolves, and dead people are left out, so the
        // returned count can be smaller than the grade list.
        foreach (ManID mid in grader) {
            if (mid != null) {
                HumanData hd = mid.Data;
                if (hd != null && hd.IsLiving) {
                    ret.Add(hd);
                }
            }
        }
        return ret;
    }
    /// <summary>
    /// 交換可能なプレイヤーキャラの有無
    /// </summary>
    public bool IsSwapPlayerControl {
        // The swap list works as a queue: GetSwapPlayerControl peeks at the head,
        // DropNewPlayerControl removes it, and ChangedPlayerControl discards the whole list.
        get { return (listSwapPlayer != null && listSwapPlayer.Count > 0) ? true : false; }
    }
    /// <summary>
    /// 交換可能なプレイヤーキャラのリターン
    /// </summary>
    public HumanData GetSwapPlayerControl {
        get { return IsSwapPlayerControl ? listSwapPlayer[0] : null; }
    }
    /// <summary>
    /// 交換したので交換リストから削除
    /// </summary>
    public void DropNewPlayerControl() {
        if (IsSwapPlayerControl) {
            listSwapPlayer.RemoveAt(0);
        }
    }
    #endregion properties
    #endregion
    /// <summary>
    /// 教員リスト
    /// </summary>
    public List<HumanData> ListTeachers {
        get {
            /* 教員リストを作る */
            makeTeacherList();

            /* リターンリストを作る */
            List<HumanData> ret = new List<HumanData>();
            // makeTeacherList has just ensured the dictionary exists. Posts whose setup found
            // nobody have a null Human and are left out of the result.
            foreach (teacherData v in teachers.Values) {
                if (v != null) {
                    HumanData hd = v.Human;
                    if (hd != null) {
                        ret.Add(hd);
                    }
                }
            }
            return ret;
        }
    }
    /// <summary>
    /// 教員リストを作る
    /// </summary>
    private void makeTeacherList() {
        // Building a teacherData immediately picks the current head of the matching company, so
        // posts take whoever leads at the moment they are created. Both branches set changed so
        // the new posts get saved.
        if (teachers == null) {
            changed = true;
            teachers = new Dictionary<JobTitle.Index, teacherData>();
            teachers[JobTitle.Index.PriestMaster]  = new teacherData(JobTitle.Index.PriestMaster);
            teachers[JobTitle.Index.MikoMaster]    = new teacherData(JobTitle.Index.MikoMaster);
            teachers[JobTitle.Index.FarmerLeader]  = new teacherData(JobTitle.Index.FarmerLeader);
            teachers[JobTitle.Index.KnightCaptain] = new teacherData(JobTitle.Index.KnightCaptain);
            teachers[JobTitle.Index.StrikerCaptain] = new teacherData(JobTitle.Index.StrikerCaptain);
            teachers[JobTitle.Index.GunnerMaster]  = new teacherData(JobTitle.Index.GunnerMaster);
        } else {
            // Only posts that are missing are added back; existing posts keep their teacher even
            // if that teacher has since become unsuitable.
            if (teachers.Count < 6) {
                List<JobTitle.Index> need = new List<JobTitle.Index>() {
                    JobTitle.Index.PriestMaster,
                    JobTitle.Index.MikoMaster,
                    JobTitle.Index.FarmerLeader,
                    JobTitle.Index.KnightCaptain,
                    JobTitle.Index.StrikerCaptain,
                    JobTitle.Index.GunnerMaster
                };
                foreach (JobTitle.Index v in need) {
                    if (!teachers.ContainsKey(v)) {
                        changed = true;
                        teachers[v] = new teacherData(v);
                    }
                }
            }
        }
    }
    /// <summary>
    /// 人がインデックスに合致するか？
    /// </summary>
    /// <param name="man">人物データ</param>
    private JobTitle.Index man2index(HumanData man) {
        // Children map to Unknown, and so do temple members who are neither male nor female and
        // anyone in another group. Temple men map to the priest post and temple women to the miko
        // post.
        if (man != null && man.IsAdult) {
            switch (man.Company) {
            case HumanData.Group.Temple: // 神官
                if (man.IsMale)   { return JobTitle.Index.PriestMaster;    }
                if (man.IsFemale) { return JobTitle.Index.MikoMaster;      }
                break;
            case HumanData.Group.Farmer: // 農家
                return JobTitle.Index.FarmerLeader;
            case HumanData.Group.Knight:   // 兵士
                return JobTitle.Index.KnightCaptain;
            case HumanData.Group.Striker:  // 傭兵
                return JobTitle.Index.StrikerCaptain;
            case HumanData.Group.Gunner:   // 砲手
                return JobTitle.Index.GunnerMaster;
            }
        }
        return JobTitle.Index.Unknown;
    }
    /// <summary>
    /// 指定人物が教員か？
    /// </summary>
    /// <param name="man">人物データ</param>
    public bool IsTeacher(HumanData man) {
        if (teachers != null) {
            JobTitle.Index need = man2index(man);
            if (need != JobTitle.Index.Unknown) {
                // Asking about a person can create that person's post and set changed, but only
                // when the dictionary already exists; with teachers null the answer is false and
                // nothing is created.
                if (!teachers.ContainsKey(need)) {
                    changed = true;
                    teachers[need] = new teacherData(need);
                }
                if (teachers.ContainsKey(need)) {
                    teacherData tmpData = teachers[need];
                    if (tmpData != null && tmpData.Human != null) {
                        if (tmpData.Human.ManId == man.ManId) {
                            return true;
                        }
                    }
                }
            }
        }
        return false;
    }
    /// <summary>
    /// 指定人物に許された科目名
    /// </summary>
    /// <param name="man">人物データ</param>
    public string TeacherCourse(HumanData man) {
        if (teachers != null) {
            JobTitle.Index need = man2index(man);
            if (need != JobTitle.Index.Unknown) {
                // Same lazy creation as IsTeacher. The course name is returned for anyone whose
                // group has a filled post, not only for the teacher who holds it.
                if (!teachers.ContainsKey(need)) {
                    changed = true;
                    teachers[need] = new teacherData(need);
                }
                if (teachers.ContainsKey(need)) {
                    teacherData tmpData = teachers[need];
                    if (tmpData != null && tmpData.Human != null) {
                        return tmpData.CourseName;
                    }
                }
            }
        }
        return null;
    }
    #region レクチャー時のプレイヤー交換可能人物チェック
    /// <summary>
    /// レクチャーで交換可能なプレイヤーリストをクリア
    /// </summary>
    public void ChangedPlayerControl() {
        listSwapPlayer = null;
    }
    /// <summary>
    /// 交換可能プレイヤーリストを更新
    /// </summary>
    /// <param name="man">判定する人物データ</param>
    private void updateSwapPlayerInfo(HumanData man) {

        // 母親がプレイヤー（交換可能）
        {
            // A person with both parents marked as players is queued twice, once for each parent.
            ProfileData mother = man.Profile.Mother;
            if (mother != null && mother.IsPlayer) {
                if (listSwapPlayer == null) {
                    listSwapPlayer = new List<HumanData>();
                }
                listSwapPlayer.Add(man);
            }
        }
        // 父親がプレイヤー（交換可能）
        {
            ProfileData father = man.Profile.Father;
            if (father != null && father.IsPlayer) {
                if (listSwapPlayer == null) {
                    listSwapPlayer = new List<HumanData>();
                }
                listSwapPlayer.Add(man);
            }
        }
    }
    /// <summary>
    /// 新入生にプレイヤー交換できる人がいる時 true
    /// </summary>
    public bool IsSwapNewStudentPC() {
        List<HumanData> kinder = Kindergarten();
        // Checks people eligible for admission, not the current first grade, so it can be asked
        // before Admission runs.
        if (kinder != null && kinder.Count > 0 && kinder.FindIndex((HumanData c) =>{ return c != null && testChildPC(c); }) >= 0) {
            return true;
        }
        return false;
    }
    /// <summary>
    /// 新卒にプレイヤー交換できる人がいる時 true
    /// </summary>
    public bool IsSwapNewAdultPC() {
        if (thirdGrader != null && thirdGrader.Count > 0 && thirdGrader.FindIndex((ManID c) => { return c.Data != null && testChildPC(c.Data); }) >= 0) {
            return true;
        }
        return false;
    }
    #endregion
    #region 卒入校処理
    #region 卒業処理
    /// <summary>
    /// 卒業
    /// </summary>
    /// <param name="children">回収する人物ID master null = all students</param>
    /// <returns>卒業した人物データ</returns>
    public List<HumanData> Graduation(List<uint> children = null) {
        // Passing null graduates every third-year; otherwise only people whose ManId is in
        // children graduate.
        changed = true;

        // 卒業する！
        List<HumanData> ret = new List<HumanData>();
        foreach (ManID v in thirdGrader) {
            HumanData man = v.Data;
            if (man != null) {
                /* 回収対象判定 */
                if (children != null && children.FindIndex(c => c == man.ManId) < 0) {
                    // Skipped third-years are not changed to adults, but the grade shift below
                    // still drops them from every grade list.
                    continue;
                }

                /* 卒業する */
                ret.Add(man);
                man.ChangeToAdult();

                /* プレイヤー交換チェック */
                updateSwapPlayerInfo(man);

                /* プレイヤーが高校生時の卒業者か？ */
                if (testChildPC(man)) {
                    // The last matching graduate overwrites TodayAdult when several graduates are
                    // the player's children.
                    WorldData.SaveData.TodayAdult = new ManID(man);
                }
            }
        }

        // 学年を上げる
        thirdGrader  = secondGrader;
        // Assignments run from oldest to youngest so each list moves up one grade before it is
        // replaced. The first grade is left empty for Admission to fill, so Graduation should run
        // before Admission.
        secondGrader = firstGrader;
        firstGrader  = new List<ManID>();
        return ret;
    }
    /// <summary>
    /// 指定母のもとに生まれた人物データが、プレイヤーの子供として生まれた人物か？
    /// </summary>
    /// <param name="man">人物データ</param>
    /// <returns>true</returns>
    private bool testChildPC(HumanData man) {
        // A person counts as the player's child when the mother's profile is the player's own
        // profile or the mother's husband is the player.
        ProfileData mother = man.Profile.Mother;
        if (mother != null) {
            HumanData playerData = WorldData.PlayerData;
            if (mother.ProfileId == playerData.Profile.ProfileId || mother.HusbandID == playerData.ManId) {
                return true;
            }
        }
        return false;
    }
    #endregion
    #region 入校処理
    /// <summary>
    /// 入校できる人物データのリスト
    /// </summary>
    public List<HumanData> Kindergarten() {
        List<HumanData> kindergarten = new List<HumanData>();
        // Eligibility depends on age and birthday relative to the admission day: people aged
        // AgeStudent whose birthday day value is on or before that day, plus people aged
        // AgeStudent - 1 whose birthday falls after it. Dead people and IsEnemyPvP people are
        // excluded.
        int admission = GameDate.AdmissionDay;
        foreach (HumanData v in WorldData.Companys.DictHumans.Values) {
            if (v.IsLiving && (!v.IsEnemyPvP)) {
                if (v.Age == ProfileData.AgeStudent) {
                    if (v.BirthDay.ValueDay > admission) {
                        continue;
                    }
                } else if (v.Age == ProfileData.AgeStudent - 1) {
                    if (v.BirthDay.ValueDay <= admission) {
                        continue;
                    }
                } else {
                    continue;
                }
                kindergarten.Add(v);
            }
        }
        return kindergarten;
    }
    /// <summary>
    /// 入校
    /// </summary>
    /// <param name="children">連れ帰る人物ID master null = all students</param>
    public void Admission(List<uint> children = null) {
        // The first grade is thrown away before new students are added, so calling this without
        // Graduation first drops the current first-years from every grade list.
        changed = true;

        // 巣立っていった1年生は居ないことにする
        firstGrader = new List<ManID>();

        // 入学！
        foreach (HumanData hd in Kindergarten()) {
            /* 回収対象判定 */
            if (children != null && children.FindIndex(c => c == hd.ManId) < 0) {
                continue;
            }

            /* 入学する */
            hd.ChangeToStudent();
            firstGrader.Add(new ManID(hd));

            /* プレイヤー交換チェック */
            updateSwapPlayerInfo(hd);

            /* プレイヤーの兄弟が入学したとき */
            if (testChildPC(hd)) {
                WorldData.SaveData.TodayStudent = new ManID(hd);
            }
        }


        // 入学者ダミー名でソート
        if (firstGrader != null) {
            // New students are kept in the same order the loading constructor restores.
            firstGrader.Sort((ManID a, ManID b) => { return (int)(a.Who - b.Who); });
        }
    }

    #endregion
    #endregion 卒入校処理
    /// <summary>
    /// 学校をやめた！
    /// </summary>
    public void Kill(HumanData kill) {
        // Every exception is swallowed here, so if one removal throws, the removals after it in
        // the block do not run.
        try {
            changed = true;
            QuitTeacher(kill, false);
            firstGrader.RemoveAll(f => f.Data.ManId == kill.ManId);
            secondGrader.RemoveAll(s => s.Data.ManId == kill.ManId);
            thirdGrader.RemoveAll(t => t.Data.ManId == kill.ManId);
        } catch {}
    }
    /// <summary>
    /// 先生をやめた！
    /// </summary>
    /// <param name="man">人物データ</param>
    /// <param name="add">先生不在の解消</param>
    public void QuitTeacher(HumanData man, bool add) {
        // Only the person who actually holds the post loses it. With add set, an empty or vacated
        // post is rebuilt at once, picking the company's current head.
        if (teachers != null) {
            JobTitle.Index need = man2index(man);
            if (need != JobTitle.Index.Unknown) {
                if (teachers.ContainsKey(need)) {
                    teacherData tmpData = teachers[need];
                    if (tmpData != null && tmpData.Human != null) {
                        if (tmpData.Human.ManId == man.ManId) {
                            teachers.Remove(need);
                        }
                    }
                }
                if (add && !teachers.ContainsKey(need)) {
                    changed = true;
                    teachers[need] = new teacherData(need);
                }
            }
        }
    }
    #region 主人公が高校に入学したときに作り直す
    /// <summary>
    /// 高校生が発生する場合は、この中で更新する
    /// </summary>
    public void InitSchoolEnv() {
        // Dropping the teachers forces makeTeacherList to recreate all six posts from the current
        // company heads on next use.
        changed = true;
        teachers = null;
    }
    #endregion 主人公が高校に入学したときに作り直す
    #region 在校生に成績を付ける
    /// <summary>
    /// 学業の内、一番成績が良い人に行う
    /// </summary>
    public void UpdateSchoolTop() {
        List<HumanData> all = AllStudents;
        if (all != null && all.Count > 0) {
            // The sort puts the highest SchoolPointLocal first; the loop then counts how many
            // people share that top score, stopping at the first lower one.
            all.Sort((HumanData x, HumanData y) => { return y.SchoolPointLocal - x.SchoolPointLocal; });
            HumanData topMan = all[0];
            int i = 1;
            for (; i < all.Count; i++) {
                if (all[0].SchoolPointLocal != all[i].SchoolPointLocal) {
                    break;
                }
            }
            // i > 1 means at least two students tie for the top score.
            if (i > 1) {
                int topPoint = all[0].SchoolPointLocal;
                List<HumanData> top = all.FindAll((HumanData a) => { return a.SchoolPointLocal == topPoint; });
                // プレイヤーはトップスコア生の候補になれる
                int p = top.FindIndex((HumanData a) => { return a.IsPlayer; });
                // プレイヤーの居ないリストの場合、先輩がトップになれる
                if (p < 0) {
                    // Without a player among the tied students, the lowest BirthDay.Value, the
                    // earliest-born, wins. For scores 10, 10 and 7 with no player, the older of
                    // the two 10s gets the title.
                    top.Sort((HumanData x, HumanData y) => { return x.BirthDay.Value - y.BirthDay.Value; });
                    p = 0;
                }
                topMan = top[p];
            }
            // 同点の成績上位が複数いる場合は、プレイヤー、居ない場合は年長者がトップ
            topMan.SetTitles(HumanData.Titles.TopStudent);
        }
    }
    #endregion 在校生に成績を付ける
    #region 高校歴の人物再構築
    /// <summary>
    /// 指定の学年に該当するか（学生の時）
    /// </summary>
    /// <param name="man">人物データ</param>
    /// <param name="age">基準年齢（３年生）</param>
    /// <returns>当てはまる学年のリストに追加して true</returns>
    private bool remakeStudents(HumanData man, int age) {
        // 第３学年
        if (man.Age == age) {
            // For base age A, age A joins the third grade, A - 1 the second and A - 2 the first;
            // any other age is not placed.
            thirdGrader.Add(new ManID(man));
            return true;
        }
        age--;
        // 第２学年
        if (man.Age == age) {
            secondGrader.Add(new ManID(man));
            return true;
        }
        age--;
        // 第１学年
        if (man.Age == age) {
            firstGrader.Add(new ManID(man));
            return true;
        }
        return false;
    }
    /// <summary>
    /// 高校生が居ないとき
    /// </summary>
    public void RecoverStudents() {
        // Nothing is rebuilt while any third-year exists. A rebuild empties all three grades and
        // the swap queue, then places everyone by age.
        if (thirdGrader == null || thirdGrader.Count == 0) {
            bool firstdate = WorldData.SaveData.Today.ValueDay == 0 ? true : false;
            changed      = true;
            firstGrader  = new List<ManID>();
            secondGrader = new List<ManID>();
            thirdGrader  = new List<ManID>();
            // プレイヤー交換不能
            listSwapPlayer = null;

            foreach (HumanData obj in WorldData.Companys.DictHumans.Values) {
                if (obj.IsLiving && (!obj.IsEnemyPvP)) {
                    bool change = false;
                    // People whose birthday day value is still ahead of today count as one year
                    // short of AgeAdult, so the base age for them is one lower.
                    int adult = obj.BirthDay.ValueDay > WorldData.SaveData.Today.ValueDay ? (ProfileData.AgeAdult - 1) : ProfileData.AgeAdult;
                    // On any day other than day 0, students who have reached the base age are made
                    // adults, and the grade ages shift down by one, so base age A fills grades
                    // from A - 1 to A - 3.
                    if (!firstdate) {
                        // その人物がすでに成人している
                        if (obj.Age == adult && obj.IsStudent) {
                            obj.ChangeToAdult();
                            change = true;
                        }
                        // 学生リストの基準年齢を一つ下げる
                        adult--;
                    }
                    // Placement is skipped for someone who was just made an adult. Someone placed
                    // in a grade is converted to a student only if they are not one already, and
                    // only converted people are checked for swap and sibling records.
                    if (!change && remakeStudents(obj, adult) && (!obj.IsStudent)) {
                        obj.ChangeToStudent();
                        change = true;
                    }
                    if (change) {
                        updateSwapPlayerInfo(obj);
                        if (testChildPC(obj)) {
                            WorldData.SaveData.TodayStudent = new ManID(obj);
                        }
                     }
                }
            }
        }
    }
    /// <summary>
    /// データを再生成して、高校生が０のとき
    /// </summary>
    public void RecoverMissingStudents(List<HumanData> recov) {
        thirdGrader = null;
        RecoverStudents();
    }
    #endregion 高校歴の人物再構築
    #region Saver/Loader
    /// <summary>
    ///  保存する
    /// </summary>
    public void SaveToStream() {
        // The write order here must match the order the loading constructor reads.
        SaveManager.Write(firstGrader);
        SaveManager.Write(secondGrader);
        SaveManager.Write(thirdGrader);
        SaveManager.Write(listSwapPlayer);
        // 先生リスト
        if (teachers != null && teachers.Count > 0) {
            // The count is written as a single byte and the keys are written as bytes, which is
            // how the loader reads them back.
            SaveManager.Write((byte)teachers.Count);
            foreach (KeyValuePair<JobTitle.Index, teacherData> v in teachers) {
                SaveManager.Write((byte)v.Key);
                v.Value.SaveToStream();
            }
        } else {
            SaveManager.Write((byte)0); // count
        }
    }
    /// <summary>
    ///  保存したデータからロードする
    /// </summary>
    public static CompanySchool LoadFromStream() {
        return new CompanySchool(true);
    }
    #endregion Saver/Loader
    /// <summary>
    /// 教員データ
    /// </summary>
    [System.Serializable]
    private class teacherData {
        /// <summary>
        /// 先生
        /// </summary>
        ManID manDat;
        /// <summary>
        /// 科目
        /// </summary>
        private string strCourse;
        /// <summary>
        /// 新規
        /// </summary>
        public teacherData(JobTitle.Index index) {
            // manDat stays null when no suitable person exists, which makes Human return null and
            // keeps the post out of ListTeachers. An index outside the six handled cases leaves
            // the course name null too.
            manDat = null;
            switch (index) {
            case JobTitle.Index.PriestMaster:
                strCourse = SystemTextExt.GetText(SystemText.TeacherCoursePriest);
                {
                    HumanData t = setupPriest();
                    if (t != null) {
                        manDat = new ManID(t);
                    }
                }
                break;
            case JobTitle.Index.MikoMaster:
                strCourse = SystemTextExt.GetText(SystemText.TeacherCourseMiko);
                {
                    HumanData t = setupMiko();
                    if (t != null) {
                        manDat = new ManID(t);
                    }
                }
                break;
            case JobTitle.Index.FarmerLeader:
                strCourse = SystemTextExt.GetText(SystemText.TeacherCourseFarmer);
                {
                    HumanData t = setupFarmer();
                    if (t != null) {
                        manDat = new ManID(t);
                    }
                }
                break;
            case JobTitle.Index.KnightCaptain:
                strCourse = SystemTextExt.GetText(SystemText.TeacherCourseKnight);
                {
                    HumanData t = setupKnight();
                    if (t != null) {
                        manDat = new ManID(t);
                    }
                }
                break;
            case JobTitle.Index.StrikerCaptain:
                strCourse = SystemTextExt.GetText(SystemText.TeacherCourseStriker);
                {
                    HumanData t = setupStriker();
                    if (t != null) {
                        manDat = new ManID(t);
                    }
                }
                break;
            case JobTitle.Index.GunnerMaster:
                strCourse = SystemTextExt.GetText(SystemText.TeacherCourseGunner);
                {
                    HumanData t = setupGunner();
                    if (t != null) {
                        manDat = new ManID(t);
                    }
                }
                break;
            }
        }
        /// <summary>
        /// ロードから
        /// </summary>
        /// <param name="load">true</param>
        protected teacherData(bool load) {
            // The fields are read in the same order that SaveToStream writes them: the ManID first,
            // then the course string.
            manDat   = SaveManager.ReadManID();
            strCourse = SaveManager.ReadString();
        }
        /// <summary>
        /// 先生
        /// </summary>
        public HumanData Human {
            // The teacher is found again through the stored ManID on every access, so a null
            // result can mean either an empty post or an id that no longer resolves.
            get { return manDat == null ? null : manDat.Data; }
        }
        /// <summary>
        /// 科目
        /// </summary>
        public string CourseName {
            get { return strCourse; }
        }
        private HumanData setupPriest() {
            HumanData t = null;
            // The head of the temple's priests is preferred; the subordinate priest is used only
            // when there is no head.
            if ((t = WorldData.Companys.Temples.GetPriestMaster) != null) {
                return t;
            }
            if ((t = WorldData.Companys.Temples.GetPriestSlave) != null) {
                return t;
            }
            return null;
        }
        private HumanData setupMiko() {
            HumanData t = null;
            if ((t = WorldData.Companys.Temples.GetMikoMaster) != null) {
                return t;
            }
            if ((t = WorldData.Companys.Temples.GetMikoSlave) != null) {
                return t;
            }
            return null;
        }
        private HumanData setupFarmer() {
            return WorldData.Companys.Farmers.Leader;
        }
        private HumanData setupKnight() {
            return WorldData.Companys.Knights.Leader;
        }
        private HumanData setupStriker() {
            return WorldData.Companys.Strikers.Leader;
        }
        private HumanData setupGunner() {
            return WorldData.Companys.Gunners.Leader;
        }
        #region Saver/Loader
        /// <summary>
        ///  保存する
        /// </summary>
        public void SaveToStream() {
            SaveManager.Write(manDat);
            SaveManager.Write(strCourse);
        }
        /// <summary>
        ///  保存したデータからロードする
        /// </summary>
        public static teacherData LoadFromStream() {
            return new teacherData(true);
        }
        #endregion SaverLoader
    }
}
