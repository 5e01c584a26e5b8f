/*
 * Keeps a chronicle of the player characters, one LogInfo per generation, and turns it into
 * localized text and save data. MakePlayerLog appends an entry when a new player takes over, and
 * the Add methods stamp events onto the last entry with the current game date. Before the game
 * start only a traveler's opening entry is recorded. Each LogInfo stores event dates, a rank per
 * organisation type and a snapshot of company, job, costume and accessories, and it resolves its
 * profile lazily by id. Message and StrWhen build strings from those records and from a language
 * JSON cached in statics, while SaveToStream and LoadFromStream write and read the same fields in
 * the same order.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 主人公達のログデータ.
/// </summary>
[Serializable]
public class PlayersLogData {
    /// <summary>
    /// プレイヤーデータが変更されたかどうか.
    /// NonSerialized 変更されるかどうかはセーブしない.
    /// </summary>
    [NonSerialized]
    public bool IsChanged;

    /// <summary>
    /// リスト直接変更されないようにプロパティでアクセスさせます.
    /// </summary>
    List<LogInfo> listLog;
    /// <summary>
    /// プロパティでのアクセスです.
    /// </summary>
    public List<LogInfo> ListPlayersLog {
        // Returns the live list, so callers can change it without IsChanged being set; the
        // recording methods below all write to its last element as the current generation's entry.
        get { return listLog; }
    }

    /// <summary>
    /// コンストラクタ.
    /// </summary>
    public PlayersLogData() {
        // A new instance starts marked as changed; LoadFromStream also goes through this
        // constructor, so freshly loaded data is flagged changed too.
        IsChanged = true;

        listLog = new List<LogInfo>();
    }

    /// <summary>
    /// 世代更新.
    /// </summary>
    public void MakePlayerLog() {
        // The new LogInfo constructor reads WorldData.PlayerData again, so both this variable and
        // the new entry refer to the player who is current at this call, the one starting the new
        // generation.
        HumanData human = WorldData.PlayerData;
        // Before the game start, a non-traveler player returns here without touching the list or
        // IsChanged.
        if (WorldData.SaveData.Today.IsBeforeStart) {
            // 開始前はひとまず主人公旅人情報のみ取る
            if (!human.IsTraveler) {
                return;
            }
        }

        LogInfo info = new LogInfo();
        // A traveler opens a fresh entry stamped with Begin; otherwise the player is a successor,
        // so the previous entry is closed with an Inherit record naming this player, and the new
        // entry gets no Begin.
        if (human.IsTraveler) {
            info.Add(LogType.Begin);
        }
        else {
            // Requires at least one existing entry; with an empty list this index is -1 and the
            // indexer throws.
            LogInfo lastInfo = listLog[listLog.Count - 1];
            lastInfo.AddInherit(human);
        }

        // The entry is appended only after the previous one is updated, so the last element is now
        // the new generation's entry that AddNewPeople, AddJob and the others write to.
        listLog.Add(info);
        IsChanged = true;
    }

    /// <summary>
    /// 情報追加.
    /// </summary>
    public void AddNewPeople() {
        // Events before the game start are dropped; afterwards the list must hold at least one
        // entry, because the last one is indexed directly.
        if (!WorldData.SaveData.Today.IsBeforeStart) {
            var current = listLog[listLog.Count - 1];
            current.Add(LogType.People);
            IsChanged = true;
        }
    }
    /// <summary>
    /// 情報追加.
    /// </summary>
    public void AddMarry() {
        if (!WorldData.SaveData.Today.IsBeforeStart) {
            var current = listLog[listLog.Count - 1];
            current.Add(LogType.Marry);
            IsChanged = true;
        }
    }
    /// <summary>
    /// 情報追加.
    /// 初他界が子供だいて大統領になったとき、その情報が上書きされない年表になってたので、一度目だけ取ることにした.
    /// </summary>
    public void AddBorn() {
        // IsChanged is set even when LogInfo.Add ignores a second Born for the same entry, because
        // that duplicate check is inside Add.
        if (!WorldData.SaveData.Today.IsBeforeStart) {
            var current = listLog[listLog.Count - 1];
            current.Add(LogType.Born);
            IsChanged = true;
        }
    }
    /// <summary>
    /// 情報追加.
    /// </summary>
    public void AddJob() {
        if (!WorldData.SaveData.Today.IsBeforeStart) {
            LogType type;
            // Maps the current job to one organisation log type; several ranks share one type, and
            // LogInfo.Add keeps the specific rank in jobKeys. Any unlisted job returns without
            // recording or setting IsChanged.
            switch (WorldData.PlayerData.CurrentJob) {
                case JobTitle.Index.Chairperson:
                    type = LogType.JobPresident; break;
                case JobTitle.Index.KnightCaptain: case JobTitle.Index.KnightHeavy: case JobTitle.Index.KnightLight:
                    type = LogType.JobKnight; break;
                case JobTitle.Index.StrikerCaptain: case JobTitle.Index.StrikerLeader: case JobTitle.Index.Striker:
                    type = LogType.JobStriker; break;
                case JobTitle.Index.GunnerMaster: case JobTitle.Index.GunnerLeader: case JobTitle.Index.Gunner:
                    type = LogType.JobGunner; break;
                case JobTitle.Index.FarmerLeader: case JobTitle.Index.FarmerSubLeader: case JobTitle.Index.FarmerCaretakers: case JobTitle.Index.FarmerAdmin:
                    type = LogType.JobFarmer; break;
                default: return;
            }
            var current = listLog[listLog.Count - 1];
            current.Add(type);
            IsChanged = true;
        }
    }
    /// <summary>
    /// 情報追加.
    /// </summary>
    public void AddDeadEnd() {
        if (!WorldData.SaveData.Today.IsBeforeStart) {
            LogInfo current = listLog[listLog.Count - 1];
            HumanData pc = WorldData.PlayerData;
            // Only a player whose GetDeadPlayer yields a HumanData is recorded; the entry takes
            // its Dead date and the dead character's company, job, costume and accessories from
            // that object.
            if (pc != null) {
                pc = pc.GetDeadPlayer;
                if(pc != null) {
                    current.AddDead(pc);
                    IsChanged = true;
                }
            }
        }
    }

    /// <summary>
    /// セーブ処理.
    /// 世代ごとの履歴.
    /// </summary>
    public void SaveToStream() {
        if (listLog != null && listLog.Count > 0) {
            // The entry count is written as an ushort, so the matching read in LoadFromStream must also
            // read an ushort; more than 65535 entries would wrap the count and break the rest of
            // the load.
            SaveManager.Write((ushort)listLog.Count);
            // Each entry writes its fields back to back with no per-entry length, so entries can
            // only be read back in this order.
            for(int i  = 0; i < listLog.Count; i++) {
                listLog[i].SaveToStream();
            }
        }
        // An empty or null list still writes a zero count, so LoadFromStream always finds a count to
        // read and returns an empty list.
        if(listLog == null || listLog.Count == 0) {
            SaveManager.Write((ushort)0);
        }
    }

    /// <summary>
    /// ロード処理.
    /// 世代ごとの履歴.
    /// </summary>
    public static PlayersLogData LoadFromStream() {
        PlayersLogData data = new PlayersLogData();

        // The count is an unsigned 16-bit value, so it ranges from 0 to 65535, and zero yields an
        // empty list.
        int n = SaveManager.ReadUShort();
        if (n > 0) {
            for (int i = 0; i < n; i++) {
                // Each LogInfo reads exactly the bytes its SaveToStream wrote, which leaves the
                // stream positioned at whatever followed this block.
                data.listLog.Add(LogInfo.LoadFromStream());
            }
        }

        return data;
    }

    /// <summary>
    /// 一つの世代のプレイヤーの情報.
    /// </summary>
    [Serializable]
    public class LogInfo {
        // State
        /// <summary>
        /// 世代.
        /// </summary>
        int generation;
        /// <summary>
        /// プロフィールID.
        /// </summary>
        uint profileId;
        /// <summary>
        /// 引き継いだ主人公のプロフィールID : 本部永続.
        /// </summary>
        uint nextProf;
        /// <summary>
        /// 着替えのコスチュームデータID.
        /// </summary>
        uint costumeId;
        /// <summary>
        /// 装着していたアクセサリ.
        /// </summary>
        Dictionary<AccessoryType, uint> dicAccessory;

        /// <summary>
        /// 所属組織.
        /// </summary>
        HumanData.Group companys;
        /// <summary>
        /// 最高地位.
        /// </summary>
        JobTitle.Index jobTitle;
        /// <summary>
        /// 主人公はプロフィールから引っ張る主人公対象外がリストにあるが.
        /// </summary>
        [NonSerialized]
        ProfileData refProf;
        /// <summary>
        /// 所属別就任情報.
        /// </summary>
        Dictionary<LogType, JobTitle.Index> jobKeys;
        /// <summary>
        /// 発生日時.
        /// </summary>
        Dictionary<LogType, GameDate> when;

        /// <summary>
        /// 語り部ログ.
        /// </summary>
        [NonSerialized]
        static Dictionary<string, object> jsonHistory;
        /// <summary>
        /// 語り部ログ：数値語句辞書.
        /// </summary>
        [NonSerialized]
        static Dictionary<string, object> jsonNumber;

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        public LogInfo() {
            // Captures the generation and profile id of whoever is the player at construction
            // time; with no player the fields stay zero and refProf stays null, to be looked up
            // later through GetProf.
            HumanData pc = WorldData.PlayerData;
            if(pc != null) {
                generation = WorldData.SaveData.PlayersGeneration;
                profileId = pc.Profile.ProfileId;
                refProf = pc.Profile;
            }
        }
        /// <summary>
        /// ロード用コンストラクタ.
        /// </summary>
        /// <param name="load"></param>
        protected LogInfo(bool load) {
            // Fields must be read in exactly the order SaveToStream writes them: generation,
            // profileId, nextProf, costumeId, accessory pairs, company, top job, job pairs, then
            // date pairs. Any change to one side must be made to the other.
            generation = SaveManager.ReadInt();
            profileId = SaveManager.ReadUInt();
            nextProf = SaveManager.ReadUInt();
            costumeId = SaveManager.ReadUInt();
            // Each count is one byte, matching what SaveToStream writes, and a zero count leaves
            // the dictionary null, which is why the accessors below check for null.
            int length = SaveManager.ReadByte();
            if(length > 0) {
                dicAccessory = new Dictionary<AccessoryType, uint>();
                for(int i = 0; i < length; i++) {
                    // Keys are stored as one byte and cast back to the enum, so the numeric value
                    // of each enum member must stay the same across saves.
                    var type = (AccessoryType)SaveManager.ReadByte();
                    uint id = SaveManager.ReadUInt();
                    dicAccessory[type] = id;
                }
            }
            companys = (HumanData.Group)SaveManager.ReadByte();
            jobTitle = (JobTitle.Index)SaveManager.ReadByte();

            length = SaveManager.ReadByte();
            if(length > 0) {
                jobKeys = new Dictionary<LogType, JobTitle.Index>();
                for(int i = 0; i < length; i++) {
                    var logType = (LogType)SaveManager.ReadByte();
                    var jt = (JobTitle.Index)SaveManager.ReadByte();
                    jobKeys[logType] = jt;
                }
            }

            length = SaveManager.ReadByte();
            if (length > 0) {
                when = new Dictionary<LogType, GameDate>();
                for (int i = 0; i < length; i++) {
                    var logType = (LogType)SaveManager.ReadByte();
                    GameDate gd = SaveManager.ReadGameDate();
                    when[logType] = gd;
                }
            }
        }

        /// <summary>
        /// その行動であったジョブタイトルの取得.
        /// </summary>
        /// <param name="type">ログタイプ.</param>
        /// <returns></returns>
        public JobTitle.Index Job(LogType type) {
            // When no rank was recorded for this organisation type, this falls back to the job in
            // the latest snapshot taken by Begin, AddInherit or AddDead.
            if(jobKeys != null && jobKeys.ContainsKey(type)) {
                return jobKeys[type];
            }
            return jobTitle;
        }

        /// <summary>
        /// ログの発生日付取得.
        /// </summary>
        /// <param name="type">ログの条件.</param>
        /// <returns></returns>
        public GameDate When(LogType type) {
            // Returns null both when no date dictionary exists and when the type was never
            // recorded; callers take null to mean the event did not happen.
            if(when != null && when.ContainsKey(type)) {
                return when[type];
            }
            return null;
        }

        /// <summary>
        /// ログの発生時系列をソートして取得.
        /// </summary>
        public List<LogType> ListLog {
            get {
                    List<LogType> list = new List<LogType>();
                LogType type;
                // Walks the enum from Begin through Inherit in declaration order, so Job and Dead,
                // declared after Inherit, are never included; only types with a stored date are
                // kept.
                for (type = LogType.Begin; type <= LogType.Inherit; type++) {
                    GameDate gd = When(type);
                    if(gd != null) {
                        list.Add(type);
                    }
                }

                if(list.Count > 0) {
                    // Sorts earliest first by the difference of GameDate.Value, and When cannot
                    // return null here because every element was just checked. For example, Begin
                    // at value 10 and Marry at value 5 come out as Marry, Begin.
                    list.Sort((x, y) => {
                        return (When(x).Value - When(y).Value);
                    });

                    return list;
                }

                // An entry with no dated events yields null rather than an empty list.
                return null;
            }
        }

        //------------------------
        // Language Load
        //------------------------
        /// <summary>
        /// 文章 : JSONのロード初期化.
        /// </summary>
        static Dictionary<string, object> loadJson {
            get {
                if(jsonHistory == null) {
                    // The template file is picked by the language footer at first access, then
                    // cached in a static that every LogInfo shares.
                    jsonHistory = ResourceLoad.Json("PlayersLog" + LanguageSettings.ResourceFooter);
                }
                return jsonHistory;
            }
        }

        /// <summary>
        /// 語り部履歴で使用する数値語句の読み込み.
        /// </summary>
        /// <param name="key">キー.</param>
        /// <returns></returns>
        static string loadNumber(string key) {
            if (jsonNumber == null) {
                // The number words are the "number" section of the same JSON, also cached
                // statically on first use; a missing key returns null, which string concatenation
                // in cvGen treats as empty.
                jsonNumber = (Dictionary<string, object>)loadJson["number"];
            }
            if (jsonNumber.ContainsKey(key)) {
                return (string)jsonNumber[key];
            }
            return null;
        }
        /// <summary>
        /// 語り部履歴で使用する数値語句の読み込み.
        /// </summary>
        /// <param name="key">キー int ToStirngしておく.</param>
        /// <returns></returns>
        static string loadNumber(int key) {
            return loadNumber(key.ToString());
        }

        /// <summary>
        /// 世代用の数値文言作成.
        /// </summary>
        /// <param name="gen">世代の値.</param>
        /// <returns></returns>
        string cvGen(int gen) {
            // Builds the generation word from number words. A value of 1 uses key 0 alone, 2 to 9
            // use their own key, and larger values compose hundreds, tens and units; the "foot"
            // suffix is always appended. Example 23: tens digit 2 adds "2", then "10", then unit
            // "3", then "foot". Example 15: tens digit 1 is below 2, so only "10" and "5" come
            // before "foot".
            if (gen == 1) {
                return loadNumber(0);
            }

            string result = null;

            if (gen < 10) {
                result = loadNumber(gen);
            }
            else {
                int n = gen / 10;
                // Example 134: hundreds digit 1 adds only the "100" word, gen becomes 34, and then
                // "3", "10", "4" and "foot" follow.
                if(gen >= 100) {
                    n = gen / 100;
                    if (n >= 2) {
                        result += loadNumber(n);
                    }
                    result += loadNumber(100);
                    gen %= 100;
                }
                else {
                    // Below 100 the result starts as an empty string; in the hundreds branch it
                    // starts null, which the later concatenations also treat as empty.
                    result = string.Empty;
                }

                n = gen / 10;
                if(n >= 2) {
                    result += loadNumber(n.ToString());
                }
                result += loadNumber(10);

                n = gen % 10;
                if(n != 0) {
                    result += loadNumber(n);
                }
            }

            result += loadNumber("foot");

            return result;
        }

        /// <summary>
        /// プロフィールデータの取得.
        /// </summary>
        ProfileData GetProf {
            get {
                // refProf is not serialized, so after loading it is null and is resolved from
                // profileId through WorldData.FindProfile; a failed lookup stays null and is
                // retried on the next access.
                if (refProf == null) {
                    refProf = WorldData.FindProfile(profileId);
                }
                return refProf;
            }
        }

        /// <summary>
        /// 名前の取得.
        /// </summary>
        string fullName {
            get {
                ProfileData prof = GetProf;
                if (prof != null) {
                    // The template is formatted with the given name followed by the current family
                    // name.
                    string txt = (string)loadJson[LogType.Fullname.ToString()];
                    return string.Format(txt, prof.Name, prof.CurFamilyData.Name);
                }

                return null;
            }
        }
        /// <summary>
        /// 性別の取得.
        /// </summary>
        ProfileData.SexCode sex {
            get {
                ProfileData prof = GetProf;
                if (prof != null) {
                    return prof.Sex;
                }

                return ProfileData.SexCode.Unknown;
            }
        }
        /// <summary>
        /// 生涯期間の取得.
        /// </summary>
        string lifeRange {
            get {
                ProfileData prof = GetProf;
                if (prof != null) {
                    int by = prof.BirthDay.ValueYear;
                    // Days are stored zero-based and shown one-based, so ValueDay 0 prints as day
                    // 1. A null DeathDay selects the LifeNow template, which takes only the birth
                    // date.
                    int bd = prof.BirthDay.ValueDay + 1;

                    if (prof.DeathDay != null) {
                        int dy = prof.DeathDay.ValueYear;
                        int dd = prof.DeathDay.ValueDay + 1;

                        string txt = (string)loadJson[LogType.LifeRange.ToString()];
                        return string.Format(txt, by, bd, dy, dd);
                    }
                    else {
                        string txt = (string)loadJson[LogType.LifeNow.ToString()];
                        return string.Format(txt, by, bd);
                    }
                }

                return null;
            }
        }
        /// <summary>
        /// 没年の取得 : 見つからなかったら始年を取得.
        /// </summary>
        public int DeathYear {
            get {
                ProfileData prof = GetProf;
                if (prof != null && prof.DeathDay != null) {
                    return prof.DeathDay.ValueYear;
                }
                // With no profile or no death date, GameDate.BeginYear is returned instead.
                return GameDate.BeginYear;
            }
        }

        /// <summary>
        /// 外見情報.
        /// </summary>
        public AppearanceData Face {
            get {
                ProfileData prof = GetProf;
                if(prof != null) {
                    return prof.Appearance;
                }
                return null;
            }
        }
        /// <summary>
        /// 表情用の男女のベースタイプ.
        /// </summary>
        public ProfileData.FaceBaseType GetFaceBaseType {
            get {
                ProfileData prof = GetProf;
                if (prof != null) {
                    // A live HumanData supplies the face type. Without one, an old profile gives
                    // Elder, and everything else, including a missing profile, gives Normal.
                    var human = prof.LifeData;
                    if (human != null) {
                        return human.GetFaceBaseType;
                    }
                    else {
                        if (prof.IsOld) {
                            return ProfileData.FaceBaseType.Elder;
                        }
                    }
                }

                return ProfileData.FaceBaseType.Normal;
            }
        }
        /// <summary>
        /// Like GetFaceBaseType, the live character decides when present; otherwise the profile's
        /// sex picks an adult type, and a missing profile defaults to AdultMale.
        /// </summary>
        public ProfileData.FacePartsType GetFacePartsType {
            get {
                ProfileData prof = GetProf;
                if (prof != null) {
                    var human = prof.LifeData;
                    if (human != null) {
                        return human.GetFacePartsType;
                    }
                    else {
                        return prof.IsMale ? 
                            ProfileData.FacePartsType.AdultMale : ProfileData.FacePartsType.AdultFemale;
                    }
                }

                return ProfileData.FacePartsType.AdultMale;
            }
        }

        /// <summary>
        /// 装着アクセサリID.
        /// </summary>
        /// <param name="aType">アクセサリタイプ.</param>
        /// <returns></returns>
        public uint GetCurrentAccessory(AccessoryType aType) {
            if (dicAccessory != null && dicAccessory.ContainsKey(aType)) {
                return dicAccessory[aType];
            }
            // Zero means no accessory in that slot; the snapshot code skips zero ids when filling
            // the dictionary.
            return 0;
        }

        /// <summary>
        /// 更衣室モードのコスチュームID.
        /// </summary>
        public uint CostumeId {
            get { return costumeId; }
        }
        /// <summary>
        /// コスチューム設定からアクセサリ表示しているかどうか.
        /// </summary>
        /// <param name="aType">装着するアクセサリタイプ.</param>
        public bool IsShowAccessory(AccessoryType aType) {
            // A CostumeData is built from the stored costume id on every call, and the result also
            // depends on the stored company and the resolved profile.
            CostumeData data = new CostumeData(costumeId);
            return data.IsShowAccessory(companys, GetProf, aType);
        }

        /// <summary>
        /// モデル名の取得アクセサリ.
        /// </summary>
        /// <param name="aType">装着位置.</param>
        /// <returns></returns>
        public string AccessoryModelName(AccessoryType aType) {
            uint accID = GetCurrentAccessory(aType);
            if (accID != 0) {
                // The stored id is an item record id; the item's EffectValue then picks the
                // accessory record whose model name is returned. A missing record or a
                // non-accessory item yields null.
                var item = Master.GetItemRecord(accID);
                if (item != null && item.Type == ItemType.Accessory) {
                    var acc = Master.GetAccessoryRecord((uint)item.EffectValue);
                    if (acc != null) {
                        return acc.ModelName;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// 単発メッセージ.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="when"></param>
        /// <returns></returns>
        string msgSingle(LogType type, GameDate when) {
            // The date is only a presence check: without it there is no message, and the template
            // is formatted with no arguments.
            if (when != null) {
                string txt = (string)loadJson[type.ToString()];
                return string.Format(txt);
            }
            return null;
        }

        /// <summary>
        /// プロフィールのフルネーム系.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="when"></param>
        /// <param name="opt"></param>
        /// <returns></returns>
        string msgDouble(LogType type, GameDate when, string opt) {
            if (when != null) {
                string txt = (string)loadJson[type.ToString()];
                // opt fills the template's placeholder; the date still only decides whether a
                // message exists.
                return string.Format(txt, opt);
            }
            return null;
        }

        /// <summary>
        /// プロフィールのフルネーム系.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="when"></param>
        /// <param name="job"></param>
        /// <returns></returns>
        string msgStringJob(LogType type, GameDate when, JobTitle.Index job) {
            if (when != null) {
                JobTitle jt = new JobTitle(job);
                // All four organisation types share the Job template, filled with the rank label
                // chosen for the character's sex.
                return msgDouble(type, when, jt.GetIndexLabel(sex, true));
            }
            return null;
        }

        /// <summary>
        /// 結婚日.
        /// </summary>
        GameDate dayMarry {
            get {
                ProfileData prof = GetProf;
                if (prof != null) {
                    // Taken from the profile's current family, not from the stored Marry date, so
                    // the shown date follows the profile.
                    return prof.CurFamilyData.MarriageDay;
                }
                return null;
            }
        }
        /// <summary>
        /// 結婚相手メッセージ.
        /// </summary>
        string msgMarry {
            get {
                ProfileData prof = GetProf;
                if (prof != null) {
                    GameDate gd = prof.CurFamilyData.MarriageDay;
                    if (gd != null) {
                        // The spouse is looked up through HusbandID and only the spouse's name is
                        // shown; without a marriage day or a found spouse there is no message.
                        ProfileData husband = WorldData.FindProfile(prof.HusbandID);
                        if (husband != null) {
                            return msgDouble(LogType.Marry, gd, husband.Name);
                        }
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// 誕生日.
        /// </summary>
        GameDate dayBorn {
            get {
                ProfileData prof = GetProf;
                if (prof != null) {
                    // Only the first child in the profile's list is used, and that child's
                    // birthday is returned instead of the stored Born date.
                    List<uint> lstChiled = prof.Children;
                    if (lstChiled != null && lstChiled.Count > 0) {
                        ProfileData child = WorldData.FindProfile(lstChiled[0]);
                        if (child != null) {
                            return child.BirthDay;
                        }
                    }
                }

                return null;
            }
        }
        /// <summary>
        /// 誕生メッセージ.
        /// </summary>
        string msgBorn {
            get {
                ProfileData prof = GetProf;
                if (prof != null) {
                    List<uint> lstChiled = prof.Children;
                    if (lstChiled != null && lstChiled.Count > 0) {
                        ProfileData child = WorldData.FindProfile(lstChiled[0]);
                        if (child != null) {
                            return msgDouble(LogType.Born, child.BirthDay, child.Name);
                        }
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// 引継ぎ日時.
        /// </summary>
        GameDate dayInherit {
            get {
                // The successor profile must still be found, but the date itself is the stored
                // Inherit date.
                ProfileData prof = WorldData.FindProfile(nextProf);
                if (prof != null) {
                    return When(LogType.Inherit);
                }
                return null;
            }
        }
        /// <summary>
        /// 引継ぎメッセージ.
        /// </summary>
        string msgInherit {
            get {
                ProfileData prof = WorldData.FindProfile(nextProf);
                if (prof != null) {

                    return msgDouble(LogType.Inherit, When(LogType.Inherit), prof.Name);
                }
                return null;
            }
        }

        /// <summary>
        /// 死去メッセージ・ログデータに正当性をログ上書きしない根拠がないので.
        /// </summary>
        string msgDead {
            get {
                // Dead uses only the stored date and inserts no names.
                return msgSingle(LogType.Dead, When(LogType.Dead));
            }
        }

        /// <summary>
        /// デバッグ用の確認.
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public string StrWhen(LogType type) {
            GameDate gd = null;

            // Marry, Born and Inherit take their dates from the profile-based properties, while
            // the others use stored dates; unlisted types such as Generation yield null.
            switch (type) {
                case LogType.Begin:
                case LogType.People:
                case LogType.JobPresident:
                case LogType.JobKnight:
                case LogType.JobGunner:
                case LogType.JobStriker:
                case LogType.JobFarmer:
                case LogType.Dead:
                    gd = When(type);
                    break;
                case LogType.Marry: gd = dayMarry; break;
                case LogType.Born: gd = dayBorn; break;
                case LogType.Inherit: gd = dayInherit; break;
            }

            if(gd != null) {
                // The day is shown one-based, as in lifeRange.
                return string.Format(SystemTextExt.GetText(SystemText.YearDayFormat2), gd.ValueYear, gd.ValueDay + 1);
            }

            return null;
        }


        /// <summary>
        /// ログから文章を返す.
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public string Message(LogType type) {
            // Generation, Fullname and LifeRange need no event. The event types return null when
            // there is no date or the related profile is missing, and unhandled types such as
            // LifeNow and Job return null.
            switch (type) {
                case LogType.Generation:
                    return cvGen(generation);
                case LogType.Fullname:
                    return fullName;
                case LogType.LifeRange:
                    return lifeRange;
                case LogType.Begin:
                case LogType.People:
                case LogType.JobPresident:
                    return msgSingle(type, When(type));
                case LogType.JobKnight:
                case LogType.JobGunner:
                case LogType.JobStriker:
                case LogType.JobFarmer:
                    return msgStringJob(LogType.Job, When(type), Job(type));
                case LogType.Marry: return msgMarry;
                case LogType.Born: return msgBorn;
                case LogType.Inherit: return msgInherit;
                case LogType.Dead: return msgDead;
            }

            return null;
        }

        /// <summary>
        /// 状態追加.
        /// </summary>
        /// <param name="type"></param>
        public void Add(LogType type) {
            HumanData pc = WorldData.PlayerData;
            // The dictionaries are created on demand, so an entry with no events saves zero counts
            // and loads back with null dictionaries.
            if(jobKeys == null) {
                jobKeys = new Dictionary<LogType, JobTitle.Index>();
            }
            if(when == null) {
                when = new Dictionary<LogType, GameDate>();
            }

            // Born and JobPresident are kept at their first occurrence per entry; later calls
            // return before any date is overwritten.
            if(type == LogType.Born || type == LogType.JobPresident) {
                if (jobKeys.ContainsKey(type) || when.ContainsKey(type)) {
                    return;
                }
            }

            switch (type) {
                case LogType.JobKnight:
                case LogType.JobGunner:
                case LogType.JobStriker:
                case LogType.JobFarmer:
                    // A stored rank is kept when its enum value is less than or equal to the
                    // current job's, so only a smaller value replaces it and its date. For
                    // example, stored 3 with current 5 keeps 3, while stored 5 with current 3
                    // records 3 with today's date.
                    if (jobKeys.ContainsKey(type) && jobKeys[type] <= pc.CurrentJob) {
                        // 値より下ならそもそも考えなくていい.
                        break;
                    }
                    jobKeys[type] = pc.CurrentJob;
                    when[type] = new GameDate(WorldData.SaveData.Today.Value);
                    break;
                case LogType.JobPresident:
                    // 論外
                    jobKeys[type] = pc.CurrentJob;
                    when[type] = new GameDate(WorldData.SaveData.Today.Value);
                    break;
                case LogType.Begin:
                    // 始年はシステム上マイナスが設定できずゼロ年(GameDate.BeginYear)になるので特別扱い
                    if (WorldData.SaveData.Today.IsBeforeStart) {
                        GameDate nogd = new GameDate();
                        GameDate nextgd = new GameDate(nogd.Value + 1);
                        when[type] = new GameDate(nextgd.Value);
                    }
                    else {
                        when[type] = new GameDate(WorldData.SaveData.Today.Value);
                    }

                    // Begin also takes the first appearance snapshot from the profile's live
                    // HumanData; when there is none, the snapshot fields keep their previous
                    // values.
                    ProfileData prof = GetProf;
                    HumanData human = prof.LifeData;
                    if (human != null) {
                        companys = human.Company;
                        jobTitle = human.CurrentJob;
                        costumeId = human.ViewCostumeId;
                        dicAccessory = new Dictionary<AccessoryType, uint>();
                        foreach(var accType in AccessoryTypeExt.Types) {
                            uint n = human.GetCurrentAccessory(accType);
                            if(n != 0) {
                                dicAccessory[accType] = n;
                            }
                        }
                    }

                    break;
                case LogType.People:
                case LogType.Marry:
                case LogType.Born:
                case LogType.Inherit:
                case LogType.Dead:
                    // These stamp today, so a repeated People, Marry, Inherit or Dead overwrites
                    // the earlier date.
                    when[type] = new GameDate(WorldData.SaveData.Today.Value);
                    break;
            }
        }
        /// <summary>
        /// 引継ぎ専用.
        /// </summary>
        /// <param name="nextPC"></param>
        public void AddInherit(HumanData nextPC) {
            // Called on the outgoing entry: it stamps the Inherit date and stores the successor's
            // profile id, and the snapshot is taken from this entry's own profile, not from
            // nextPC.
            Add(LogType.Inherit);
            nextProf = nextPC.Profile.ProfileId;

            ProfileData prof = GetProf;
            HumanData human = prof.LifeData;
            if (human != null) {
                companys = human.Company;
                jobTitle = human.CurrentJob;
                costumeId = human.ViewCostumeId;
                dicAccessory = new Dictionary<AccessoryType, uint>();
                foreach (var accType in AccessoryTypeExt.Types) {
                    uint n = human.GetCurrentAccessory(accType);
                    if (n != 0) {
                        dicAccessory[accType] = n;
                    }
                }
            }
        }

        /// <summary>
        /// 死者データ用.
        /// </summary>
        /// <param name="deadPC"></param>
        public void AddDead(HumanData deadPC) {
            if (deadPC != null) {
                Add(LogType.Dead);

                // Unlike AddInherit, the snapshot is read directly from deadPC rather than through
                // the profile's live data.
                companys = deadPC.Company;
                jobTitle = deadPC.CurrentJob;
                costumeId = deadPC.ViewCostumeId;
                dicAccessory = new Dictionary<AccessoryType, uint>();
                foreach (var accType in AccessoryTypeExt.Types) {
                    uint n = deadPC.GetCurrentAccessory(accType);
                    if (n != 0) {
                        dicAccessory[accType] = n;
                    }
                }
            }
        }

        /// <summary>
        /// セーブ処理.
        /// </summary>
        public void SaveToStream() {
            // The write order must match the loading constructor, and the four ids go first as
            // fixed-size values.
            SaveManager.Write(generation);
            SaveManager.Write(profileId);
            SaveManager.Write(nextProf);
            SaveManager.Write(costumeId);

            if (dicAccessory != null && dicAccessory.Count > 0) {
                // Counts, keys and job values are cast to byte, so more than 255 pairs in a
                // dictionary, or enum values above 255, would not read back as written.
                SaveManager.Write((byte)dicAccessory.Count);
                foreach (var pair in dicAccessory) {
                    SaveManager.Write((byte)pair.Key);
                    SaveManager.Write(pair.Value);
                }
            }
            else {
                SaveManager.Write((byte)0);
            }

            SaveManager.Write((byte)companys);
            SaveManager.Write((byte)jobTitle);
            if (jobKeys != null && jobKeys.Count > 0) {
                SaveManager.Write((byte)jobKeys.Count);
                foreach (var pair in jobKeys) {
                    SaveManager.Write((byte)pair.Key);
                    SaveManager.Write((byte)pair.Value);
                }
            }
            else {
                SaveManager.Write((byte)0);
            }

            if(when != null && when.Count > 0) {
                SaveManager.Write((byte)when.Count);
                foreach (var pair in when) {
                    SaveManager.Write((byte)pair.Key);
                    SaveManager.Write(pair.Value);
                }
            }
            else {
                SaveManager.Write((byte)0);
            }
        }

        /// <summary>
        /// ロード処理.
        /// </summary>
        public static LogInfo LoadFromStream() {
            // Uses the protected constructor, which reads every field from the stream and does not
            // touch WorldData.
            return new LogInfo(true);
        }
    }


    /// <summary>
    /// 主人公達のログのメッセージタイプ列挙。
    /// </summary>
    public enum LogType
    {
        /// <summary>
        /// Members are saved as bytes, and ListLog iterates from Begin through Inherit by value.
        /// Inserting or reordering members therefore changes both the meaning of saved data and
        /// which types ListLog includes.
        /// </summary>
        Generation  /// 何世代目か.
        , Fullname  /// フルネーム.
        , LifeRange /// 生没年月日.
        , LifeNow   /// 生没年月日.没年無し.
        , Begin     /// 勇者になった
        , People    /// 人材を登用

        , JobPresident  /// 本部長

        , JobKnight     /// 騎士団
        , JobGunner     /// 砲撃隊
        , JobStriker    /// 突撃隊
        , JobFarmer     /// 農林水産

        , Marry         /// 結婚した
        , Born          /// 子供が生まれた

        , Inherit       /// 引き継ぎ
        , Job           /// そのログ時点の職業タイトル

        , Dead          /// 死んだ
    }
}
