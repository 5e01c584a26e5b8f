/*
 * Works out a person's fusion rank from their group and job title, equips and removes accessories
 * and costumes while passing items between bags, tracks title bit flags, and searches the bag.
 * Equip and unequip calls move items through AddItem, set AnimalData.changeFlag and may reload the
 * view model. Costume licences rely on endLicenceCostume and cacheCostume together: SetCostume
 * writes them, and the licence checks read them and may extend or clear them. Bag lookups read
 * tmpBagItems and tmpBagItemArray, which are filled on first read and reused until something sets
 * them back to null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// 人間のデータ
public partial class HumanData : AnimalData {
    //------------------------------------
    // ランク判定

    // 指定団体のランク適合性確認
    private bool testRankGroup(List<JobTitle.Index> list) {
        // Returns true only when the current job title appears in the list; a null list gives
        // false, which lets callers pass null for groups that have no entry at a rank.
        if (null != list && -1 < list.FindIndex(j => j == jobTitle.Value)) {
            return true;
        }
        return false;
    }

    // Aランクか否か
    private bool isRankerA {
        // A fresh list is built for each read. Each of the five known groups gets its own titles,
        // and any other group returns false at once without reaching testRankGroup. For example, a
        // Temple member whose title is MikoMaster is rank A.
        get {
            List<JobTitle.Index> list = new List<JobTitle.Index>();
            switch (Company) {
                case Group.Knight:
                    list.Add(JobTitle.Index.KnightCaptain);
                    list.Add(JobTitle.Index.Chairperson);
                    break;
                case Group.Striker:
                    list.Add(JobTitle.Index.StrikerCaptain);
                    list.Add(JobTitle.Index.Chairperson);
                    break;
                case Group.Gunner:
                    list.Add(JobTitle.Index.GunnerMaster);
                    list.Add(JobTitle.Index.Chairperson);
                    break;
                case Group.Farmer:
                    list.Add(JobTitle.Index.FarmerLeader);
                    list.Add(JobTitle.Index.Chairperson);
                    break;
                case Group.Temple:
                    list.Add(JobTitle.Index.PriestMaster);
                    list.Add(JobTitle.Index.MikoMaster);
                    break;
                default:
                    return false;
            }
            return testRankGroup(list);
        }
    }

    // Bランクか否か
    private bool isRankerB {
        get {
            // Uses the same pattern as isRankerA with one title per group, or two for Temple; any
            // other Company is not rank B.
            List<JobTitle.Index> list = new List<JobTitle.Index>();
            switch (Company) {
                case Group.Knight:
                    list.Add(JobTitle.Index.KnightHeavy);
                    break;
                case Group.Striker:
                    list.Add(JobTitle.Index.StrikerLeader);
                    break;
                case Group.Gunner:
                    list.Add(JobTitle.Index.GunnerLeader);
                    break;
                case Group.Farmer:
                    list.Add(JobTitle.Index.FarmerSubLeader);
                    break;
                case Group.Temple:
                    list.Add(JobTitle.Index.Priest);
                    list.Add(JobTitle.Index.Miko);
                    break;
                default:
                    return false;
            }
            return testRankGroup(list);
        }
    }
    // Cランクか否か
    private bool isRankerC {
        get {
            // Striker, Temple and every other group outside the three cases leave the list null,
            // so for them only the Warrior title can give rank C.
            List<JobTitle.Index> list = null;
            switch (Company) {
                case Group.Knight:   list = new List<JobTitle.Index>() { JobTitle.Index.KnightLight, }; break;
                case Group.Gunner:   list = new List<JobTitle.Index>() { JobTitle.Index.Gunner, }; break;
                case Group.Farmer:   list = new List<JobTitle.Index>() { JobTitle.Index.FarmerCaretakers, }; break;
                default:  list = null; break;
            }
            if (testRankGroup(list)) {
                return true;
            }
            // The title check comes after the group check. A holder of Titles.Warrior counts as C
            // whatever their group or job title.
            if (TestTitles(Titles.Warrior)) {
                return true;
            }
            return false;
        }
    }
    // Dランクか否か
    private bool isRankerD {
        get {
            // This is the same test RankGroup makes before any rank check, so inside RankGroup it
            // is always true.
            return IsAdult;
        }
    }

    // ランク名改
    public FusionRank RankGroup {
        get {
            // Ranks are tried from highest to lowest and the first match wins. A Knight adult with
            // KnightHeavy is B even if they also hold the Warrior title. Because isRankerD equals
            // IsAdult, every adult gets at least D, and None is returned only for a non-adult.
            if (IsAdult) {
                if (isRankerA) {
                    return FusionRank.A;
                }
                if (isRankerB) {
                    return FusionRank.B;
                }
                if (isRankerC) {
                    return FusionRank.C;
                }
                if (isRankerD) {
                    return FusionRank.D;
                }
            }
            return FusionRank.None;
        }
    }

    // ジョブタイトル
    public JobTitle JobTitle { get { return jobTitle; } }
    // 現在のランク名
    public string JobTitleLabel { get { return jobTitle.GetIndexLabel(Sex, IsLiving && !IsCriticalCondition); } }
    // 現在のランク名
    public string JobTitleOldLabel { get { return jobTitle.GetOldIndexLabel(Sex); } }
    // ランク名確認
    public bool IsHandTitle(JobTitle.Index title) { return jobTitle.IsTitle(title); }
    /// <summary>
    /// The getter and setter both act on the job title's current index.
    /// </summary>
    public JobTitle.Index CurrentJob
    {
        get { return jobTitle.Value; }
        set
        {
            // Once the title is King the setter does nothing at all: the title stays King and
            // changeFlag is not set.
            if(jobTitle.Value != JobTitle.Index.King)
            {
                AnimalData.changeFlag = true; 
                jobTitle.Value = value;
                // While initial world data is being built, a King or KingHusband title is stored
                // but does not complete the Royal achievement.
                if (!WorldData.IsMakingInitialData)
                {
                    switch (jobTitle.Value)
                    {
                        case JobTitle.Index.King:
                        case JobTitle.Index.KingHusband:
                        {
                            CompleteAchievement(AchievementData.Kind.Royal);
                            break;
                        }
                    }
                }
            }
        }
    }
    public void SetupDummyPriest() { SetTitles(Titles.Bishop); }
    public override AccessoryData Accessory { get { return accessoryData; } }
    public bool SetAccessory(AccessoryType aType, uint what, bool isUpdateModel = true) { return SetAccessory(this, aType, what, isUpdateModel); }
    /// <summary>
    /// The user's bag pays for the new accessory, and user may differ from this person. The
    /// accessory id in changed, returned by SetEquip, may be handed back to the player. The result
    /// is true only when the slot ends up holding what, so a removal with what 0 reports success
    /// when the slot is empty.
    /// </summary>
    public bool SetAccessory(HumanData user, AccessoryType aType, uint what, bool isUpdateModel = true) {
        uint changed = accessoryData.SetEquip(aType, what);
        if (0 != what) {
            // One of the new item leaves the user's bag as soon as it is equipped, before anything
            // else is checked.
            user.AddItem(what, -1, false);
        }
        if (0 != changed) {
            // The player always gets the accessory id in changed back. For an NPC,
            // IsGiveAccessoryPC decides whether it is handed back for this slot.
            bool give = IsPlayer ? true : IsGiveAccessoryPC(aType);
            // When an NPC changes its own accessory and the hand-back applies, the player receives
            // the item instead of the NPC.
            if ((ManId == user.ManId) && (!IsPlayer) && (give)) {
                user = WorldData.PlayerData;
            }
            if (give && user.IsPlayer) {
                user.AddItem(changed, 1, false);
                TelopBackCostume(changed);
            }
            // Any swap or removal clears the gave flag for that slot. Other slots are not touched
            // by this switch.
            switch (aType) {
                case AccessoryType.Glass: IsGaveGlass = false; break;
                case AccessoryType.Shoulder: IsGaveShoulder = false; break;
                case AccessoryType.Hip: IsGaveHip = false; break;
                case AccessoryType.Head: IsGaveHead = false; break;
            }
        }
        // The model reload happens only when asked for and only while the person has a view.
        if (isUpdateModel) {
            if (IsView) {
                HumanObject.ReloadAccessoryModel();
            }
        }
        if (GetCurrentAccessory(aType) == what) {
            AnimalData.changeFlag = true;
            return true;
        }
        return false;
    }
    public bool SetAccessory(uint what, bool isUpdateModel = true) {
        // The item record's EffectValue is read as the accessory id. The item must be an
        // accessory, and its accessory record must name a slot other than None; otherwise nothing
        // changes and false is returned.
        MasterItem itemRecord = Master.GetItemRecord(what);
        if (null != itemRecord && itemRecord.IsAccessory) {
            MasterAccessory accessoryRecord = Master.GetAccessoryRecord((uint)itemRecord.EffectValue);
            if (null != accessoryRecord && AccessoryType.None != accessoryRecord.Type) {
                return SetAccessory(accessoryRecord.Type, what, isUpdateModel);
            }
        }
        return false;
    }
    public override void RemoveAccessory(AccessoryType aType) { SetAccessory(aType, 0, true); }

    public void RemoveAccessoryAll() {
        // Each slot is cleared through SetAccessory with id 0 and a model update. The model may
        // therefore be reloaded once per slot, and any displaced item is handed back by the rules
        // above.
        foreach (AccessoryType aType in AccessoryTypeExt.Types) {
            RemoveAccessory(aType);
        }
    }

    // 装飾品 - モデル名称
    public string AccessoryModelName(AccessoryType aType) { return accessoryData.ModelName(aType); }
    // 装飾品 - 表示されているか否かの判定
    public override bool IsShowAccessory(AccessoryType aType) { return costumeData.IsShowAccessory((AnimalData)this, aType); }
    // 装飾品 - 装備可能か否か
    public bool IsCanEquipAccessory(uint itemId, bool checkHave = true) { return IsUseItem(itemId, checkHave); }
    public CostumeData CostumeData { get { return costumeData; } }
    public void RecoverMissingCostumeLimit() {
        // Only a worn costume with no end date gets a default GameDate. recoverCostumeLicence and
        // TestOutLicence compare against that default value.
        if (null == endLicenceCostume && null != costumeData && 0 != costumeData.Current) {
            // 制限日情報が無いものに、期限限定の衣装が装備されていた場合は無条件で解除
            endLicenceCostume = new GameDate();
        }
    }
    /// <summary>
    /// The caller must ensure endLicenceCostume is not null, because its Value is read directly. A
    /// worn costume whose end date still equals the default is matched against
    /// ItemLabel.ListCostumeLicences. On a match the end date becomes today and true is returned.
    /// </summary>
    private bool recoverCostumeLicence() {
        if (null != costumeData) {
            uint id = costumeData.Current;
            if (0 != id) {
                GameDate StdLimit = new GameDate();
                if (endLicenceCostume.Value == StdLimit.Value) {
                    foreach (uint i in ItemLabel.ListCostumeLicences) {
                        if (i == id) {
                            endLicenceCostume = new GameDate(WorldData.SaveData.Today.Value);
                            return true;
                        }
                    }
                }
            }
        }
        return false;
    }
    //  ライセンスが切れたアイテム衣装試着中の衣装を脱ぐ
    public bool TestOutLicence() {
        if (null != costumeData) {
            uint id = costumeData.Current;
            if (0 != id && null != endLicenceCostume) {
                // A costume counts as expired only when its end value is strictly below today's.
                // An end value equal to today is still valid.
                if (endLicenceCostume.Value < WorldData.SaveData.Today.Value) {
                    // An expired costume with a default end date that is on the licence list gets
                    // its end reset to today and is kept for now.
                    if (recoverCostumeLicence()) {
                        return false;
                    }
                    // A default end date not on that list skips removal. Removal needs a real end
                    // date that has passed and a costume with a licence group.
                    GameDate StdLimit = new GameDate();
                    if (endLicenceCostume.Value != StdLimit.Value) {
                        // 脱いでください
                        MasterCostume costume = MasterCostume.CvtItem2Costume(costumeData.Current, Sex);
                        if (null != costume && Group.Unknown != costume.Licence) {
                            // SetCostume allows the removal here because the licence is expired
                            // and could not be recovered, so getCostumeLicence is Unknown and
                            // IsRemoveCostume is true.
                            if (SetCostume(0)) {
                                if (IsView) {
                                    ViewObject.ReloadModel();
                                }
                                return true;
                            }
                        }
                    }
                }
            }
        }
        return false;
    }
    /// <summary>
    /// The licence is active while today is on or before the end date, or when
    /// recoverCostumeLicence moves a default end date to today. Example: today 100 and end 103 is
    /// active; today 104 is not, unless recovered.
    /// </summary>
    private bool isActiveCostumeLicence {
        get {
            if ((null != costumeData) && (0 != costumeData.Current) && (null != endLicenceCostume)) {
                if (endLicenceCostume.Value >= WorldData.SaveData.Today.Value) {
                    return true;
                }
                if (recoverCostumeLicence()) {
                    return true;
                }
            }
            return false;
        }
    }
    /// <summary>
    /// Gives the licence group of the worn costume when the licence is active and the profile can
    /// wear that costume; otherwise Unknown. The costume lookup is cached in cacheCostume and
    /// cleared on every Unknown result, so the next active read looks it up again.
    /// </summary>
    private Group getCostumeLicence {
        get {
            if (isActiveCostumeLicence) {
                if (null == cacheCostume) {
                    cacheCostume = MasterCostume.CvtItem2Costume(costumeData.Current, Sex);
                }
                if (null != cacheCostume && Profile.IsCanEquipCostume(cacheCostume)) {
                    return cacheCostume.Licence;
                }
            }
            cacheCostume = null;
            return Group.Unknown;
        }
    }
    // 衣装のライセンスを所持しているか否か
    public bool IsCostumeLicence() { return (Group.Unknown != getCostumeLicence); }
    // 指定チーム制限衣装か否か
    public bool IsCostumeLicence(Group team) { return (getCostumeLicence == team); }
    /// <summary>
    /// Each multi-team overload reads getCostumeLicence once and compares that one value with every
    /// team passed in.
    /// </summary>
    public bool IsCostumeLicence(Group team1, Group team2) { Group glicence = getCostumeLicence; return (glicence == team1 || glicence == team2); }
    public bool IsCostumeLicence(Group team1, Group team2, Group team3) { Group glicence = getCostumeLicence; return (glicence == team1 || glicence == team2 || glicence == team3); }
    public bool IsCostumeLicence(Group team1, Group team2, Group team3, Group team4) { Group glicence = getCostumeLicence; return (glicence == team1 || glicence == team2 || glicence == team3 || glicence == team4); }
    public bool IsCostumeLicence(Group team1, Group team2, Group team3, Group team4, Group team5, Group team6) { Group glicence = getCostumeLicence; return (glicence == team1 || glicence == team2 || glicence == team3 || glicence == team4 || glicence == team5 || glicence == team6); }

    // 衣装 - 脱いでも良いか否か
    public bool IsRemoveCostume { get { return (Group.Unknown == getCostumeLicence); } }
    /// <summary>
    /// The person themself supplies the item and receives any costume handed back.
    /// </summary>
    public override bool SetCostume(uint itemId) { return SetCostume(this, itemId); }
    // 衣装着せてます
    public bool SetCostume(HumanData user, uint itemId) {
        if (IsRemoveCostume) {
            // 衣装が違うものか
            if ((null == costumeData) || (costumeData.Current != itemId)) {
                //　装備できるか否か
                if (IsCanEquipCostume(itemId)) {
                    //　このアイテムを持っているか否か or 装着外し
                    if (0 == itemId || 0 < user.CountItem(itemId)) {
                        //　着ているものを返却する
                        if ((null != costumeData) && (0 != costumeData.Current)) {
                            int returnItem = 1;
                            MasterCostume costume = MasterCostume.CvtItem2Costume(costumeData.Current, Sex);
                            // A licensed costume is never given back to a bag. Only costumes
                            // without a licence group are returned.
                            if (null != costume && Group.Unknown != costume.Licence) {
                                // ライセンス装備は回収する※
                                returnItem = 0;
                            }
                            if (0 < returnItem) {
                                // The returned costume goes to the user by default. It is
                                // redirected to the player only when an NPC undresses itself and
                                // IsGaveCostume is set.
                                HumanData getter = user;
                                if (!IsPlayer) {
                                    if (!user.IsPlayer) {
                                        if (ManId == user.ManId) {
                                            if (IsGaveCostume) {getter = WorldData.PlayerData; }
                                        }
                                    }
                                }
                                // Even after the redirect, the item is added only when the
                                // receiver is the player and either this person is the player or
                                // the costume had been given to them.
                                if (getter.IsPlayer) {
                                    if (IsPlayer || IsGaveCostume) {
                                        getter.AddItem(costumeData.Current, returnItem, true);
                                        TelopBackCostume(costumeData.Current);
                                    }
                                }
                            }
                            // The gave flag is cleared whenever a worn costume is taken off,
                            // whether or not it was returned.
                            IsGaveCostume = false;
                        }
                        if (0 != itemId) {
                            user.AddItem(itemId, -1, true);
                        }

                        AnimalData.changeFlag = true;
                        // The new CostumeData replaces the old one. The end date is reset to the
                        // default, so a costume without a licence group has no expiry.
                        costumeData = new CostumeData(itemId);
                        endLicenceCostume = new GameDate();
                        cacheCostume = MasterCostume.CvtItem2Costume(itemId, Sex);
                        if (null != cacheCostume) {
                            // 当日を含む使用可能日数で設定
                            if (Group.Unknown != cacheCostume.Licence) {
                                // Example: today 100 and Period 3 gives end 103.
                                // isActiveCostumeLicence then holds from 100 through 103.
                                endLicenceCostume = new GameDate((int)(WorldData.SaveData.Today.Value + cacheCostume.Period));
                                if (IsPlayer) {
                                    // Only the player earns these achievements. The item id picks
                                    // which test achievement is completed along with Disguise.
                                    switch (itemId) {
                                        case 5007: WorldData.Achievement.SetComplete(AchievementData.Kind.Disguise); WorldData.Achievement.SetComplete(AchievementData.Kind.TestKnight); break;
                                        case 5008: WorldData.Achievement.SetComplete(AchievementData.Kind.Disguise); WorldData.Achievement.SetComplete(AchievementData.Kind.TestStriker); break;
                                        case 5009: WorldData.Achievement.SetComplete(AchievementData.Kind.Disguise); WorldData.Achievement.SetComplete(AchievementData.Kind.TestGunner); break;
                                        case 5010: WorldData.Achievement.SetComplete(AchievementData.Kind.Disguise); WorldData.Achievement.SetComplete(AchievementData.Kind.TestFarmer); break;
                                        case 5011: WorldData.Achievement.SetComplete(AchievementData.Kind.Disguise); WorldData.Achievement.SetComplete(AchievementData.Kind.TestPriest); break;
                                        case 5005: WorldData.Achievement.SetComplete(AchievementData.Kind.Disguise); WorldData.Achievement.SetComplete(AchievementData.Kind.TestKing); break;
                                    }
                                }
                            } else { // 有効期限がない場合は指定しない
                                // For a costume without a licence group the cache is left null, so
                                // getCostumeLicence looks it up again when asked.
                                cacheCostume = null;
                            }
                        }
                        // Saves the player's data when either this person or the supplying user is
                        // the player.
                        if (IsPlayer || user.IsPlayer)
                        { WorldData.SavePC(true, false); }
                        return true;
                    }
                }
            }
        }
        return false;
    }
    // 衣装 - 装備可能か否か
    public bool IsCanEquipCostume(uint itemId) {
        return Profile.IsCanEquipCostume(itemId, Sex);
    }
    // 試着エラー制限
    public string CheckCostumeError(uint itemId) {
        if (!IsRemoveCostume) {
            return SystemText.CostumeLicenseError.GetText();
        }
        MasterCostume mw = MasterCostume.CvtItem2Costume(itemId, Sex);
        //チーム脱ぎたくない
        if (null != mw && HumanData.Group.People == mw.Licence) {
            if (WorldData.Companys.DDCup.IsDisableCostumePeople(this)) {
                return SystemText.CostumeDDWinnerError.GetText();
            }
            else if (WorldData.SaveData.Today.ValueDay >= 27) {
                return SystemText.CostumePeopleError3.GetText();
            }
            else if (IsStriker || IsTemple || IsKing || WorldData.Companys.Leaders.IsMember(this)) {
                return SystemText.CostumePeopleError2.GetText();
            }
            else if (((null == WorldData.Companys.Knights.GetTournamentWinner(CompanyKnight.Category.Chivalric)) && WorldData.Companys.Knights.IsChivalricEntry(this))
                     || ((null == WorldData.Companys.Knights.GetTournamentWinner(CompanyKnight.Category.Choose)) && WorldData.Companys.Knights.IsChoiceEntry(this))
                     || ((null == WorldData.Companys.DDCup.TournamentWinner ) && WorldData.Companys.DDCup.IsEntry(this))
                     ) {
                return SystemText.CostumePeopleError1.GetText();
            }
        }
        return null;
    }
    // 現在装備している衣装アイテムのID
    public override uint CurrentCostumeItemId { get { return costumeData.Current; } }
    // 見た目用の衣装ID
    public override uint ViewCostumeId { get { return costumeData.GetCostumeID((AnimalData)this, true); } }
    /// <summary>
    /// Unlike ViewCostumeId, the caller supplies both the costume id and the auto change type.
    /// </summary>
    public uint GetViewCostumeId(CostumeData.AutoChangeType type, uint costumeId) { return costumeData.GetCostumeID((AnimalData)this, costumeId, type); }
    public uint EventViewCostumeId { get { return costumeData.GetCostumeID((AnimalData)this, false); } }
    // 標準の衣装ID
    public uint DefaultCostumeId { get { return costumeData.DefaultCostumeId((AnimalData)this); } }
    // ゲーム開始会話の衣装ID
    public uint RoomCostumeId { get { return costumeData.RoomCostumeId(this); } }
    /// <summary>
    /// Like RoomCostumeId, but with the costume id supplied by the caller.
    /// </summary>
    public uint GetRoomCostumeId(uint costumeId) { return costumeData.RoomCostumeId(this, costumeId); }

    /// <summary>
    /// This cast assumes the view object is a Human.
    /// </summary>
    public Human HumanObject { get { return (Human)ViewObject; } }
    public override string BaseName { get { return Profile.ModelBaseName; } }

    // 演算後のモデル名
    public override string ModelName { get { return costumeData.ModelName(this); } }
    // 演算後のテクスチャ名
    public override string TextureName { get { return costumeData.TextureName(this); } }
    public override ScaleSize GetScaleSize { get { return ScaleSize.S; } }

    //------------------------------------
    // 称号関連
    //------------------------------------
    // 特定のグループの肩書
    public string TitleStringGroup(TitleGroup g) {
        // Enum.GetValues lists Titles in ascending value order. The lowest held title in the group
        // that has text is returned, or null when none is held.
        foreach (Titles flag in System.Enum.GetValues(typeof(Titles))) {
            if (flag == Titles.None) continue;
            if (g == GetGroupTitle(flag)) {
                string strTitle = GetStringTitle(flag);
                if (null != strTitle && TestTitles(flag)) {
                    return strTitle;
                }
            }
        }
        return null;
    }
    // NPCが表現する称号
    public string RepresentativeTitleString {
      get {
          // Returns the same kind of result as TitleStringGroup, but across every group, so the
          // lowest held title with text is shown.
          foreach (Titles flag in System.Enum.GetValues(typeof(Titles))) {
              if (flag == Titles.None) continue;
              string strTitle = GetStringTitle(flag);
              if (null != strTitle && TestTitles(flag)) {
                  return strTitle;
              }
          }
          return null;
      }
    }

    // グループ名
    public TitleGroup GetGroupTitle(Titles flag) {
        // Any flag not listed, including None or a combination of flags, falls into
        // TitleGroup.Unknown.
        switch (flag) {
            case Titles.DragonSlayer:  // "竜殺し"
            case Titles.Hero:          // "勇者"
            case Titles.MasterSword:   // "剣の達人"
            case Titles.MasterAxe:     // "斧の達人"
            case Titles.MasterGun:     // "銃の達人"
            case Titles.SwordMan:      // "剣士"
            case Titles.Warrior:       // "戦士"
            case Titles.Gunner:        // "銃使い"
            case Titles.NextSword:     // "見習い剣士"
            case Titles.NextGunner:    // "見習い銃使い"
                return TitleGroup.Fight;
            case Titles.MasterBishop:  // "神官長"
            case Titles.Bishop:        // "司教"
                return TitleGroup.Temple;
            case Titles.MasterFarmer:  // "農事長"
            case Titles.BestWorker:    // "職人"
            case Titles.MVP:           // "一番働き者"
            case Titles.Worker:        // "見習い職人"
                return TitleGroup.Job;
            case Titles.EnaChild:      // "エナチャイルド"
            case Titles.Leaders:       // "大裏金持ち"
            case Titles.TopStudent:    // "天才"
            case Titles.FishMaster:    // "釣りの達人"
                return TitleGroup.Other;
        }
        return TitleGroup.Unknown;
    }
    // フラグから文字列
    public string GetStringTitle(Titles flag) {
        // Only single listed flags have text. Any other value, such as a combination of flags,
        // returns null, and the lookups above skip it.
        switch (flag) {
            case Titles.DragonSlayer: return SystemText.TitleDragonSlayer.GetText();
            case Titles.Hero: return SystemText.TitleHero.GetText();
            case Titles.EnaChild: return SystemText.TitleEnaChild.GetText();
            case Titles.MasterSword: return SystemText.TitleMasterSword.GetText();
            case Titles.MasterAxe: return SystemText.TitleMasterAxe.GetText();
            case Titles.MasterGun: return SystemText.TitleMasterGun.GetText();
            case Titles.Leaders: return SystemText.TitleLeaders.GetText();
            case Titles.SwordMan: return SystemText.TitleSwordMan.GetText();
            case Titles.Warrior: return SystemText.TitleWarrior.GetText();
            case Titles.Gunner: return SystemText.TitleGunner.GetText();
            case Titles.NextSword: return SystemText.TitleNextSword.GetText();
            case Titles.NextGunner: return SystemText.TitleNextGunner.GetText();
            case Titles.MasterFarmer: return SystemText.TitleMasterFarmer.GetText();
            case Titles.BestWorker: return SystemText.TitleBestWorker.GetText();
            case Titles.MVP: return SystemText.TitleMVP.GetText();
            case Titles.Worker: return SystemText.TitleWorker.GetText();
            case Titles.MasterBishop: return SystemText.TitleMasterBishop.GetText();
            case Titles.Bishop: return SystemText.TitleBishop.GetText();
            case Titles.TopStudent: return SystemText.TitleTopStudent.GetText();
            case Titles.FishMaster: return SystemText.TitleFishMaster.GetText();
        }
        return null;
    }
    /// <summary>
    /// flgT holds the title bits as a uint, and this property reads them back as Titles.
    /// </summary>
    Titles flagTitles { get { return (Titles)flgT; } }
    public void SetTitles(Titles flags) {
        // Flags are only ever added here, never cleared.
        if (Titles.None != flags) {
            // OR-ing adds the new bits and keeps the bits already held. Passing None changes
            // nothing and leaves changeFlag as it was.
            flgT = (uint)flagTitles | (uint)flags;
            AnimalData.changeFlag = true;
        }
        if (IsPlayer) {
            // The switch compares the whole value passed in. A call with several flags combined
            // matches no case, so achievements come only from single-title calls.
            switch (flags) {
                case Titles.SwordMan: WorldData.Achievement.SetComplete(AchievementData.Kind.Knight); WorldData.Achievement.SetComplete(AchievementData.Kind.MartialArtsOrg); break;
                case Titles.BestWorker: WorldData.Achievement.SetComplete(AchievementData.Kind.Farmer); break;
                case Titles.Gunner: WorldData.Achievement.SetComplete(AchievementData.Kind.Gunner); WorldData.Achievement.SetComplete(AchievementData.Kind.MartialArtsOrg); break;
                case Titles.Hero: WorldData.Achievement.SetComplete(AchievementData.Kind.DDCWinner); break;
                case Titles.TopStudent: WorldData.Achievement.SetComplete(AchievementData.Kind.TopSeat); break;
                case Titles.FishMaster: WorldData.Achievement.SetComplete(AchievementData.Kind.FishingExpert); break;
                case Titles.Warrior: WorldData.Achievement.SetComplete(AchievementData.Kind.MartialArtsOrg); break;
                case Titles.Leaders: WorldData.Achievement.SetComplete(AchievementData.Kind.Assemblyman); break;
            }
        }
    }
    public bool TestTitles(Titles flags) {
        //「一番働き者」の場合、農業組合の共同経営者のものはすべて「一番働き者」とする。
        if ((flags & Titles.MVP) != 0 && WorldData.Companys.Farmers.IsShopMan(this.ManId)) {
            return true;
        }
        // Returns true when any of the asked-for bits is held, not all of them.
        return 0 != (flagTitles & flags);
    }
    public bool IsFishMaster { get { return TestTitles(Titles.FishMaster); } }
    /// <summary>
    /// ANDs the flags with a fixed mask, so every bit that is zero in the mask is dropped, and
    /// marks the data changed.
    /// </summary>
    public void ClearWorkerFlag() { flgT = ((uint)flagTitles & 0xFFFF73FF); AnimalData.changeFlag = true; }
    // Old関係を消去
    void clearEnaChild() { flgT = ((uint)flagTitles & 0xFFFFFFFB); AnimalData.changeFlag = true; }
    // Oldここまで

    //------------------------------------
    // 持ち物
    //------------------------------------

    // 当たる確率
    public bool HitOrMiss(int correct = 0) {
        // The rate is a percentage built from the base 5, the caller's correction and the bonuses.
        // Example: correct 0, boost on and lucky gives 5 + 35 + 10 = 50, so a roll below 50 hits.
        // A rate of 0 or less never hits.
        int boost = WorldData.SaveData.IsBoost ? 35 : 0;
        // 装備補正
        int inventory = IsFarmerCostume ? 10 : 0;
        int lucky = talentsData.IsLucky ? 10 : 0;
        int birthday = IsBirthday ? 5 : 0;
        const int n = 5;
        int rate = n + correct + boost + inventory + lucky + birthday;
        if (UnityUtility.RangeRandom(0, 100) < rate) { return true; }
        return false;
    }
    // 所持出来る上限
    int limitBag {
        get {
            // Every NPC has a fixed limit of 16. For the player the limit is the number of master
            // items, or 600 when that table is not loaded.
            if (!IsPlayer) {
                return 16;
            }
            if (null == Master.Item) {
                return 600;
            }
            return Master.Item.Count;
        }
    }
    List<ItemData> bagItemList {
        get {
            // データのキャッシュ
            if (null == tmpBagItems) {
                // キーナルバッグ優先
                List<ItemData> itemList = new List<ItemData>();

                // 通常アイテム
                if (null != bagItems) {
                    foreach (uint id in bagItems.Keys) {
                        int num = bagItems[id];
                        // Entries with a count of zero or less are left out of the list.
                        if (0 < num) {
                            itemList.Add(new ItemData(id, num));
                        }
                    }
                }

                // Playerのみ
                if (IsCharacterSlotPlayer) {
                    // ユーザアイテム
                    if (null != User.Item) {
                        foreach (UserItem userItem in User.Item) {
                            if (0 < userItem.Count) {
                                itemList.Add(new ItemData(userItem.ItemId, userItem.Count));
                            }
                        }
                    }

                    // 闘技場消耗品
                    if (0 < UserArenaData.CountTickets) {
                        // Each arena counter becomes one entry with a fixed item id and its count,
                        // and only when that count is positive.
                        itemList.Add(new ItemData(4700u, UserArenaData.CountTickets));
                    }
                    if (0 < UserArenaData.CountComplimentary) {
                        itemList.Add(new ItemData(4702u, UserArenaData.CountComplimentary));
                    }
                    if (0 < UserArenaData.CountPreferential) {
                        itemList.Add(new ItemData(4701u, UserArenaData.CountPreferential));
                    }
                    if (0 < UserArenaData.CountAnnihilation) {
                        itemList.Add(new ItemData(4603u, UserArenaData.CountAnnihilation));
                    }
                    if (0 < UserArenaData.CountExperience) {
                        itemList.Add(new ItemData(4703u, UserArenaData.CountExperience));
                    }
                }

                tmpBagItems = itemList;
            }
            // For NPCs, items of Ticket category or higher are removed from the cached list on
            // every read.
            if (!IsPlayer && null != tmpBagItems) {
                // 所持してるだけで良いもの以外は消す
                tmpBagItems.RemoveAll(r => r.Category >= ArticleCategory.Ticket);
            }
            return tmpBagItems;
        }
    }
    ItemData[] bagItemArray {
        get {
            // The array is taken once from bagItemList, so an NPC's array already lacks the
            // removed categories. Later changes to the list do not reach it until tmpBagItemArray
            // is cleared.
            if (null == tmpBagItemArray) {
                tmpBagItemArray = bagItemList.ToArray();
            }
            return tmpBagItemArray;
        }
    }
    // ID検索
    public ItemData FindBagItem(uint id) {
        // The scan runs forward, so when an id appears twice the entry from the bag list wins.
        // When nothing matches, ItemData.None is returned.
        ItemData[] priorityItems = bagItemArray;
        for (int i = 0 ; i < priorityItems.Length ; ++i) {
            ItemData item = priorityItems[i];
            if (id == item.Id) {
                return item;
            }
        }
        return ItemData.None;
    }
    // ID範囲から検索(存在しないアイテムは無視)
    public ItemData FindBagItem(uint id_min, uint id_max) {
        ItemData[] priorityItems = bagItemArray;
        // This scan runs backward, so the last match in the array wins. For the player, arena and
        // user items are found before plain bag entries.
        for (int i = priorityItems.Length-1 ; 0 <= i ; --i) {
            ItemData item = priorityItems[i];
            if (id_min <= item.Id && item.Id <= id_max) {
                return item;
            }
        }
        return ItemData.None;
    }
    // タイプ検索
    public ItemData FindBagItem(ItemType type) {
        ItemData[] priorityItems = bagItemArray;
        for (int i = priorityItems.Length - 1 ; 0 <= i ; --i) {
            ItemData item = priorityItems[i];
            if (type == item.Type) {
                return item;
            }
        }
        return ItemData.None;
    }
    // どんな条件でも構わん
    public ItemData FindBagItem(System.Predicate<ItemData> match) {
        // Unlike the other lookups, a miss here returns the default value of ItemData from
        // Array.Find, not ItemData.None.
        return System.Array.Find(bagItemArray, match);
    }
    // どんな条件でも構わん
    public ItemData[] FindBagItems(System.Predicate<ItemData> match) {
        return System.Array.FindAll(bagItemArray, match);
    }
    public List<ItemData> FindBagItemList(System.Predicate<ItemData> match) {
        // Searches the cached list rather than the array, so for an NPC it sees the list after the
        // latest removal.
        return bagItemList.FindAll(match);
    }
    // 所持アイテムの個数
    public int BagItemsCount {
        get {
            // Every key in bagItems counts, even one with a count of zero or less. For the player,
            // one is added for each positive user item and each positive arena counter.
            int c = 0;
            if (null != bagItems) {
                c = bagItems.Count;
            }
            if (IsPlayer) {
                // ユーザアイテム
                if (null != User.Item) {
                    foreach (UserItem userItem in User.Item) {
                        if (0 < userItem.Count) {
                            ++c;
                        }
                    }
                }

                // 闘技場消耗品
                if (0 < UserArenaData.CountTickets) {
                    ++c;
                }
                if (0 < UserArenaData.CountComplimentary) {
                    ++c;
                }
                if (0 < UserArenaData.CountPreferential) {
                    ++c;
                }
                if (0 < UserArenaData.CountAnnihilation) {
                    ++c;
                }
                if (0 < UserArenaData.CountExperience) {
                    ++c;
                }
            }
            return c;
        }
    }

    // 持ち物の限界
    public bool IsLimitBag {
        get {
            // The bag is full once the count reaches the limit. Example: an NPC with 16 keys in
            // bagItems is full.
            return limitBag <= BagItemsCount;
        }
    }

    bool isCostumeChargesOrLicence {
        get {
            // Only a worn costume with an item record is checked. A charged item or a held licence
            // stops cancelCostume from returning it.
            if (null != costumeData && 0 != costumeData.Current && null != costumeData.Item) {
                if (costumeData.Item.IsCharges) {
                    return true;
                }
                if (IsCostumeLicence()) {
                    return true;
                }
            }
            return false;
        }
    }
    // 所持者と衣装の装備によるアイテムの制限を解除
    protected uint cancelCostume() {
        // Returns the id of the costume taken off, or 0 when none was worn. Returns the costume to
        // this person's own bag unless it is charged or licensed, then resets the costume and its
        // end date without checking IsRemoveCostume.
        uint ret = 0;
        if (null != costumeData) {
            ret = costumeData.Current;
            if (0 != ret) {
                AnimalData.changeFlag = true;
                if (!isCostumeChargesOrLicence) {
                    AddItem(ret, 1, false);
                }
                costumeData = new CostumeData(0);
                endLicenceCostume = new GameDate();
            }
        }
        return ret;
    }
}
