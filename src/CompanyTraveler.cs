/*
 * Keeps the roster of travelers staying in town, where each PackTravel entry pairs a ManID with a
 * count of days left. Welcome, MakePlayer, People2Travel and successGuest place a human in a home
 * found by ScanFreeHome and register a countdown through setLeftTravel. GoodBye lowers every
 * countdown and removes one traveler whose count has run out. ChangeTraveler2People,
 * ScanNewStriker and Travel2People turn travelers into residents and drop their entries. The
 * changed flag is not serialized, so a new company starts true and a loaded one starts false.
 * SaveToStream writes a byte count and then the entries, and the load constructor reads them back
 * in that order.
 */
using System.Collections.Generic;

//----------------------------------------------------
//  旅人会社
//----------------------------------------------------
[System.Serializable]
public class CompanyTraveler
{
    // 会社が変更された
    [System.NonSerialized]
    bool changed;

    // 旅立ち情報
    List<PackTravel> leftTravel;

    /// <summary>
    /// 角色的年龄
    /// </summary>
    public const int AgeMin = 6;
    /// <summary>
    /// The age range is inclusive: Welcome draws with AgeMax+1 as the exclusive upper end, so ages
    /// 6 through 15 can occur.
    /// </summary>
    public const int AgeMax = 15;
    #region Migrant
    // 旅行者の登録文字
    [System.NonSerialized]
    const int lengthMigrant = 28;

    // 移民申请
    [System.NonSerialized]
    MigrantData migrantGuestRequest;
    // 移民组件回调
    [System.NonSerialized]
    MigrantCallback cbMigrant;
    #endregion

    // 移民結果の通知
    public delegate void MigrantCallback(HumanData mig);

    //--------------------------------------------------------
    #region COMPOSITION
    //--------------------------------------------------------
    public CompanyTraveler()
    {
        // A fresh company starts marked changed with an empty roster, unlike the load constructor.
        changed = true;
        leftTravel = new List<PackTravel>();
    }
    #endregion

    //--------------------------------------------------------
    #region SERIALIZE STREAM
    //--------------------------------------------------------
    protected CompanyTraveler(bool load)
    {
        // A loaded company starts unchanged, because its roster comes straight from the stream.
        changed = false;
        leftTravel = new List<PackTravel>();

        // Reads the count written by SaveToStream, then that many entries in the same order.
        int cntTravel = SaveManager.ReadByte();
        // A count of zero skips the loop and leaves the roster empty.
        if (cntTravel > 0)
        {
            for (int idx = 0; idx < cntTravel; ++idx)
            {
                leftTravel.Add(PackTravel.LoadFromStream());
            }
        }
    }
    #endregion
    //--------------------------------------------------------

    //----------------------------------------------------
    //  処理
    //----------------------------------------------------
    private void setLeftTravel(HumanData who, int left)
    {
        // If an entry already matches the human, only its countdown is replaced, so calling this
        // again for the same human resets the days and adds no second entry.
        if (leftTravel != null)
        {
            PackTravel ife = leftTravel.Find((PackTravel f) =>
            {
                return f.TestWho(who);
            });

            if (ife != null)
            {
                ife.SetLeft(left);
                return;
            }
        }
        else
        {
            // A null roster is replaced by an empty list, and the human is then appended below.
            leftTravel = new List<PackTravel>();
        }

        // The entry keeps a ManID built from the human, and later reads of Data are null-checked
        // by most callers.
        leftTravel.Add(new PackTravel(new ManID(who), left));
    }

    //--------------------------------------------------------
    #region PROPERTY
    //--------------------------------------------------------

    // 会社が変更された
    public bool IsChanged
    {
        get { return changed; }
        set { changed = value; }
    }

    // 空いている住宅を探す
    public AreaName ScanFreeHome(bool rnd)
    {
        // 住める家のリストを作る
        List<AreaName> just = AreaData.TravelerHomes;
        // The total is taken before occupied homes are removed, so the random check below can
        // compare free homes against all homes.
        int cntTotal = just.Count;
        foreach (PackTravel wk in leftTravel)
        {
            HumanData man = wk.Data;
            if (man != null && (!man.IsCriticalCondition))
            {
                // Only travelers not in critical condition hold their home, so a player marked
                // critical by GoodBye no longer blocks theirs.
                just.Remove(man.HomeArea);
            }
        }

        if (just.Count > 0)
        {
            // With rnd, the chance of returning unknown equals the occupied share. For example,
            // with 10 homes and 4 free, values 4 to 9 out of 0 to 9 fail, so six times in ten no
            // home is offered.
            if (rnd && UnityUtility.RangeRandom(0, cntTotal) >= just.Count)
            {
                return AreaName.unknown;
            }
            return just[UnityUtility.RangeRandom(0, just.Count)];
        }

        return AreaName.unknown;
    }

    // 空きの住宅の数
    public int CountFreeHome
    {
        get
        {
            List<AreaName> just = AreaData.TravelerHomes;
            foreach (PackTravel wk in leftTravel)
            {
                HumanData man = wk.Data;
                if (man != null && (!man.IsCriticalCondition))
                {
                    just.Remove(man.HomeArea);
                }
            }
            // This uses the same occupancy rule as ScanFreeHome, without the random rejection.
            return just.Count;
        }
    }

    // 見送り
    public string GoodBye()
    {
        if (leftTravel != null && leftTravel.Count > 0)
        {
            HumanData byebye = null;
            // Changed is set and every countdown is lowered even when nobody leaves on this call.
            changed = true;
            foreach (PackTravel who in leftTravel)
            {
                // Only the first expired entry in list order leaves. With counts 1, 3, 1 the call
                // leaves 0, 2, 0 and takes the first; the third drops to -1 on the next call and
                // leaves then.
                if (who.DecLeft() <= 0 && byebye == null)
                {
                    byebye = who.Data;
                }
            }

            if (byebye != null)
            {
                string nameRet = byebye.FullName;
                if (byebye.IsPlayer)
                {
                    // The player is not deleted here but marked critical, which frees their home
                    // for ScanFreeHome and lets CleanOldTravelPC remove them later.
                    byebye.SetCriticalCondition();
                }
                else
                {
                    // A non-player leaver is deleted from the world and its entry removed, so its
                    // countdown stops.
                    WorldData.DeleteHuman(byebye.ManId);

                    leftTravel.RemoveAll((PackTravel r) =>
                    {
                        return r.TestWho(byebye);
                    });
                }

                // The name is read before deletion; the method returns null when no one left.
                return nameRet;
            }
        }

        return null;
    }

    // 生活計画を立てる
    public void SetupDefaultLife(HumanData man)
    {
        // 旅行者の旅立ち日を設定
        setLeftTravel(man, 10 + UnityUtility.RangeRandom(0, 5));
    }

    // 旅行者の到着
    public HumanData Welcome(ProfileData.SexCode sex)
    {
        // Changed is set before the home search, so it stays set even when no traveler arrives.
        changed = true;

        // 空いている住宅を探す
        AreaName home = ScanFreeHome(true);
        // The random home search may reject even when free homes exist, making arrivals less
        // likely as the town fills.
        if (home.IsEnable())
        {
            int age = UnityUtility.RangeRandom(AgeMin, AgeMax+1);

            // 再生専用猫リストを取得
            List<AnimalData> listNeko = new List<AnimalData>();
            foreach (AnimalData test in WorldData.DictAnimals.Values)
            {
                // Travelers that are no longer living form a pool of humans that can be reused
                // instead of creating a new one.
                if (test.IsHuman && test.GetHuman.IsTraveler && (!test.GetHuman.IsLiving))
                {
                    listNeko.Add(test);
                }
            }

            // Reuse happens only with more than three such humans in the pool; otherwise a new
            // traveler is created.
            if (listNeko != null && listNeko.Count > 3)
            {
                if (sex == ProfileData.SexCode.Unknown)
                {
                    // An unknown sex is resolved only on the reuse path; the creation path below
                    // passes the sex through unchanged.
                    sex = WorldData.SaveData.NextSex;
                }

                HumanData newer = listNeko[UnityUtility.RangeRandom(0, listNeko.Count)].GetHuman;
                newer.RecycleTraveler(sex, age, home);

                // A reused human is added back to the company's human list before it gets a
                // countdown.
                WorldData.Companys.AddListHuman(newer);

                SetupDefaultLife(newer);

                return newer;
            }

            // 新規作成
            HumanData nip = WorldData.CreateTraveler(home, sex, age, null, null, null, null, null, null);
            if (nip != null)
            {
                SetupDefaultLife(nip);

                return nip;
            }
        }

        return null;
    }

    // プレイヤーを作る
    public HumanData MakePlayer(string name, string family, ProfileData.SexCode sex, AppearanceData appear, PersonalityData personality, bool isSetGlass)
    {
        changed = true;
        HumanData pc = null;

        // 空いている住宅を探す
        AreaName home = ScanFreeHome(false);
        // With no free home, the traveler with the smallest count is evicted; because the test is
        // strict, the earliest such entry wins ties.
        if (home.IsUnknown())
        {
            PackTravel delWho = null;
            foreach (PackTravel wk in leftTravel)
            {
                if (delWho == null)
                {
                    delWho = wk;
                }
                else if (wk.Left < delWho.Left)
                {
                    delWho = wk;
                }
            }

            if (delWho != null)
            {
                // The player id is cleared before the deletion and is set to the new character
                // further down.
                HumanData.PlayerId = 0;
                WorldData.DeleteHuman(delWho.Id);
                leftTravel.RemoveAll((PackTravel r) =>
                {
                    // Matches on the stored id, which stays valid after the human is deleted.
                    return r.Id == delWho.Id;
                });

                // The search is repeated so that the evicted traveler's home can be reused.
                home = ScanFreeHome(false);
            }
        }

        if (home.IsEnable())
        {
            pc = WorldData.CreateTraveler(home, sex, ProfileData.AgeAdult, appear, personality, name, family, null, null);
            if (pc != null)
            {
                // A player created as a traveler is given a 30 day countdown.
                setLeftTravel(pc, 30);
            }
        }

        if (pc == null)
        {
            // The fallback adult gets no roster entry, so LeftDayTravelerPC reports -1 for it.
            pc = WorldData.CreateAdult(name, family, sex);
        }

        if (pc != null)
        {
            //☆　ポインタ再設定
            HumanData.PlayerId = pc.ManId;

            //システムLogクリア
            WorldData.SaveData.ResetPlayersLog();

            // 最初の位置設定
            WorldData.SaveCurrentAreaName(WorldData.NewPortArea);

            //初期アイテム
            pc.AddInitialItem();
            // The accessory is added only when the caller asks for it.
            if (isSetGlass)
            {
                pc.SetAccessory(AccessoryType.Glass, 2401, true);
            }

            //統括武器から 自動装備
            pc.AutoEquipWeapon(User.Weapon);
            //統括スキルから 自動装備
            pc.AutoEquipSkills();

            //クエストリスタート
            pc.QuestData.RestartQuest();

            // Quest and achievement progress restart only after items and equipment are set on the
            // new player.
            WorldData.Achievement.RestartAchievement();

            // 初期データ作成中でなければ保存
            if (!WorldData.IsMakingInitialData)
            {
                // Weapon and skill data are written only outside initial data creation.
                UserWeaponWriteRequest.SaveWeapon();
                UserSkillWriteRequest.SaveSkill();
            }
        }

        return pc;
    }

    // 旅行者候補を探す
    public HumanData ScanNewStriker()
    {
        changed = true;
        // Returning as soon as one conversion succeeds matters, because the conversion removes
        // that entry from the list being enumerated here.
        foreach (PackTravel wk in leftTravel)
        {
            HumanData man = wk.Data;
            if (man != null && man.IsLiving && (!man.IsPlayer) && ChangeTraveler2People(man))
            {
                return man;
            }
        }
        return null;
    }

    // 探検に行く！
    public HumanData Travel2People(ProfileData.SexCode sex)
    {
        HumanData wkPlayer = null;
        // Nobody is converted unless at least 8 normal houses are free.
        if (leftTravel != null && leftTravel.Count > 0 && WorldData.CountFreeHouseNormal >= 8)
        {
            // 新人リストを取得
            List<PackTravel> listWork = leftTravel.FindAll((PackTravel t) =>
            {
                // New people are preferred; the leftover path below runs only when none of them
                // qualify.
                return t.Data != null && t.Data.IsLiving && (!t.Data.IsPlayer) && t.Data.IsNewPeople;
            });
            if (listWork != null && listWork.Count > 0)
            {
                // 性別絞込
                if (sex != ProfileData.SexCode.Unknown && listWork.FindIndex((PackTravel t) =>
                {
                    return t.Data.Sex == sex;
                }) >= 0)
                {
                    // The sex filter applies only if someone matches; otherwise the requested sex
                    // is ignored rather than emptying the list.
                    listWork = listWork.FindAll((PackTravel t) =>
                    {
                        return t.Data.Sex == sex;
                    });
                }

                //------------------------------------------------------
                if (listWork != null && listWork.Count > 0)
                {
                    // リストからランダム抽出
                    wkPlayer = listWork[UnityUtility.RangeRandom(0, listWork.Count)].Data;
                }
            }
            else
            {
                // 人が少なければ余りもの抽出
                if (wkPlayer == null && WorldData.Companys.TestTravelPeople())
                {
                    listWork = leftTravel.FindAll((PackTravel t) =>
                    {
                        return t.Data != null && t.Data.IsLiving && (!t.Data.IsPlayer);
                    });
                    // The leftover path needs more than two living non-player travelers and
                    // approval from TestTravelPeople.
                    if (listWork != null && listWork.Count > 2)
                    {
                        // 性別絞込
                        if (sex != ProfileData.SexCode.Unknown && listWork.FindIndex((PackTravel t) =>
                        {
                            return t.Data.Sex == sex;
                        }) >= 0)
                        {
                            listWork = listWork.FindAll((PackTravel t) =>
                            {
                                return t.Data.Sex == sex;
                            });
                        }

                        //------------------------------------------------------
                        listWork.Sort((PackTravel x, PackTravel y) =>
                        {
                            // The ascending sort puts the traveler with the fewest days left
                            // first, and that traveler is picked.
                            return x.Left - y.Left;
                        });

                        wkPlayer = listWork[0].Data;
                    }
                }
            }

            // 指定が人となっていれば処理
            if (wkPlayer != null && ChangeTraveler2People(wkPlayer))
            {
                // A pick is returned only if the conversion succeeds; otherwise the result is
                // null.
                return wkPlayer;
            }
        }
        return null;
    }

    // 旅人を人に変更
    public bool ChangeTraveler2People(HumanData hd)
    {
        if (hd != null && hd.ChangeFromTravelerToPeople())
        {
            // The entry is removed only after the human accepts the change, so a failed change
            // leaves the roster as it was.
            leftTravel.RemoveAll((PackTravel r) =>
            {
                return r.TestWho(hd);
            });
            changed = true;
            return true;
        }

        return false;
    }

    // 古い PC をなかったことに
    public void CleanOldTravelPC()
    {
        if (leftTravel != null && leftTravel.Count > 0)
        {
            // Every traveler in critical condition is collected; GoodBye puts the player in this
            // state when their stay ends.
            List<PackTravel> delWho = leftTravel.FindAll((PackTravel r) =>
            {
                return r.Data.IsCriticalCondition;
            });
            if (delWho != null && delWho.Count > 0)
            {
                foreach (PackTravel pt in delWho)
                {
                    WorldData.DeleteHuman(pt.Data.ManId);

                    // Looping over the FindAll result lets entries be removed from leftTravel
                    // inside the loop.
                    leftTravel.RemoveAll((PackTravel r) =>
                    {
                        return r.TestWho(pt.Data);
                    });
                    changed = true;
                }
            }
        }
    }

    // Debug用
    public int DebugCountMeibo
    {
        // Returns 0 when the roster is null.
        get { return leftTravel == null ? 0 : leftTravel.Count; }
    }

    // 旅行者PCの滞在日数が取得する
    public int LeftDayTravelerPC
    {
        get
        {
            if (leftTravel != null && leftTravel.Count > 0)
            {
                HumanData pc = WorldData.PlayerData;
                if (pc != null)
                {
                    int idx = leftTravel.FindIndex((PackTravel t) =>
                    {
                        return t.TestWho(pc);
                    });

                    if (idx >= 0)
                    {
                        // The value can be zero or negative once GoodBye has counted past the end
                        // of the stay.
                        return leftTravel[idx].Left;
                    }
                }
            }

            // -1 means no roster or no player, or the player has no entry.
            return -1;
        }
    }

    // 月に一度、住人のどれか一人が旅行者になる
    public HumanData People2Travel()
    {
        AreaName newHouse = WorldData.Companys.Traveler.ScanFreeHome(false);
        // A resident is only moved out when a traveler home is free to receive them.
        if (newHouse.IsEnable())
        {
            //探検に行ってもらうのは、人数が多い世代からランダム
            int targetAge = 0;
            int max = 0;
            List<HumanData> listTarget = new List<HumanData>();
            for (int age = ProfileData.AgeAdult; age < ProfileData.AgeOld; ++age)
            {
                List<HumanData> candidate = new List<HumanData>();
                foreach (HumanData find in WorldData.Companys.DictHumans.Values)
                {
                    if (find.Age == age && (!find.IsPlayer) && (!find.IsEnemyPvP))
                    {
                        candidate.Add(find);
                    }
                }

                // Every age whose count beats the best so far is added, so the list can hold
                // several ages. With ages 20:3, 21:2, 22:5 it gets 3 people aged 20 and 5 aged 22,
                // and the target age becomes 22.
                if (candidate != null && candidate.Count > 0 && max < candidate.Count)
                {
                    targetAge = age;
                    max = candidate.Count;
                    listTarget.AddRange(candidate);
                }
            }

            // 対象者が見つかった
            if (listTarget != null && listTarget.Count > 0)
            {
                // ターゲット候補をソート
                listTarget.Sort((HumanData x, HumanData y) =>
                {
                    // People of the target age are sorted first; List.Sort is unstable, so order
                    // within each group is not kept.
                    return (y.Age == targetAge ? 1 : 0) - (x.Age == targetAge ? 1 : 0);
                });

                HumanData pc = WorldData.PlayerData;
                foreach (HumanData target in listTarget)
                {
                    // ゲームスタート時に人間側に配置されてないキャラは弾く
                    // 独身フラグが立ていないキャラは除外する (2014.05.03追加)
                    // 許嫁はダメ
                    // NPCなら兄弟がいないのもダメ
                    if ((!target.IsFirstGeneration) || target.Company != HumanData.Group.People || (!target.IsSingle) || target.IsEngaged || WorldData.Companys.Knights.IsChoiceEntry(target) || WorldData.Companys.Gunners.IsCandidate(target) || target.IsEnaChild)
                    {
                    }
                    else
                    {
                        // 恋人、もしくは好感度が高い場合はダメ
                        int index = pc.FindFriendIndex(target.AnimalId);
                        // A person is skipped only when the player's friend entry for them is both
                        // a lover and over friend level.
                        if (index >= 0 && pc.ListFriends[index].IsLover && pc.ListFriends[index].IsOverFriend)
                        {
                        }
                        else
                        {
                            // The lover is cleared before the switch to traveler and the move into
                            // the free home.
                            target.ClearLover();
                            target.ChangeToTraveler(false, null);
                            target.ChangeNewHouse(newHouse, true, false);
                            target.IsNewPeople = false;

                            // 所属リストに加える
                            setLeftTravel(target, 1);

                            return target;
                        }
                    }
                }
            }
        }

        return null;
    }   // People2Travel
    //--------------------------------------------------------
    #endregion

    //--------------------------------------------------------
    #region Migrant
    //--------------------------------------------------------
    //
    public static bool CheckMakeGuestPassword(string pass)
    {
        //「16」匹の「ひとやき」を集められる
        // 26 文字 +  2文字(レアにん)
        if (!string.IsNullOrEmpty(pass) 
            && (!UnityUtility.IsContainsSymbol(pass))
            && pass.Length == (lengthMigrant))
        {
            // A valid password is non-empty, contains no symbol according to IsContainsSymbol, and
            // is exactly lengthMigrant characters long.
            return true;
        }
        return false;
    }

    // 移民する
    public bool MakeGuest(string pass, MigrantCallback cb = null)
    {
        // Only one request can be pending; while one is, the call returns false without running
        // the new callback.
        if (migrantGuestRequest == null)
        {
            // リクエスト登録
            cbMigrant = cb;

            //「16」匹の「ひとやき」を集められる
            // 26 文字 +  2文字(レアにん)
            if (CheckMakeGuestPassword(pass))
            {
                // 空いている住宅を探す
                AreaName home = ScanFreeHome(false);
                if (home.IsEnable())
                {
                    // The request is kept until successGuest or errorGuest runs, and this blocks
                    // further calls meanwhile.
                    migrantGuestRequest = MigrantData.ViewOne(pass, new MigrantData.CallbackSuccess(successGuest), new MigrantData.CallbackFailed(errorGuest));
                    return true;
                }
            }

            // A bad password or no free home reports failure through the callback at once and
            // returns false.
            errorGuest();
        }

        return false;
    }
    void successGuest()
    {
        // 空いている住宅を探す
        AreaName home = ScanFreeHome(false);
        // The home is checked again, because it may have been taken while the request was pending.
        if (home.IsEnable())
        {
            List<MigrantData.MigrantCharacter> listMig = migrantGuestRequest.ListMigrants;
            if (listMig != null && listMig.Count > 0)
            {
                // Only the first migrant in the result is used.
                MigrantData.MigrantCharacter mc = listMig[0];
                HumanData nak = WorldData.CreateTraveler(home, mc.Sex, mc.Age, mc.GetAppearanceData(), mc.Personality, mc.NameFirst, mc.NameFamily, mc.TalentData, mc.GetEnchantData());
                if (nak != null)
                {
                    // パスワードに書かれていた情報を反映
                    nak.ChangeFromPassword(mc);

                    // 会社に情報記録
                    changed = true;

                    // 移民フラグ
                    nak.IsMigrantFlag = true;

                    // 生活計画等を立てる
                    SetupDefaultLife(nak);
                    
                    //初期アイテム
                    nak.AddInitialItem();

                    if (cbMigrant != null)
                    {
                        // The callback runs while the request is still set, so a MakeGuest call
                        // made from inside it returns false.
                        cbMigrant(nak);
                    }

                    ValbenixKPI.SendMigrant(mc.MigrantId);

                    // 使い終わったので破棄する
                    migrantGuestRequest = null;

                    return ;
                }
            }
        }

        // Any failure along the way falls through to the shared error path.
        errorGuest();
    }
    void errorGuest()
    {
        if (cbMigrant != null)
        {
            // A null human tells the callback that the migration failed.
            cbMigrant(null);
        }

        // 使い終わったので破棄する
        migrantGuestRequest = null;
    }
    #endregion

    //--------------------------------------------------------
    #region SERIALIZE STREAM
    //--------------------------------------------------------
    public void SaveToStream()
    {
        if (leftTravel != null && leftTravel.Count > 0)
        {
            // The count is written as one byte, matching the ReadByte in the load constructor.
            SaveManager.Write((byte)leftTravel.Count);
            for (int idx = 0; idx < leftTravel.Count; ++idx)
            {
                leftTravel[idx].SaveToStream();
            }
        }
        else
        {
            // An empty or null roster is saved as a zero count, so loading yields an empty list.
            SaveManager.Write((byte)0);
        }
    }
    public static CompanyTraveler LoadFromStream()
    {
        // The bool argument only picks the constructor that reads from the stream.
        return new CompanyTraveler(true);
    }
    #endregion
    //--------------------------------------------------------
    #region PACKTRAVEL
    //--------------------------------------------------------
    [System.Serializable]
    public class PackTravel
    {
        /// <summary>
        /// The ManID may be null; Id then gives 0 and Data gives null.
        /// </summary>
        ManID who;
        /// <summary>
        /// Days remaining; DecLeft has no lower bound, so this can go negative.
        /// </summary>
        int left;

        public PackTravel(ManID man, int init)
        {
            who = man;
            left = init;
        }

        public uint Id
        {
            get
            {
                return who == null ? 0 : who.Who;
            }
        }
        public HumanData Data
        {
            get
            {
                return who == null ? null : who.Data;
            }
        }
        public int Left
        {
            get
            {
                return left;
            }
        }

        public bool TestWho(HumanData man)
        {
            // Matching compares the stored id with the human's ManId and is false when either side
            // is null.
            if (who != null && man != null && who.Who == man.ManId)
            {
                return true;
            }
            return false;
        }

        public void SetLeft(int n)
        {
            left = n;
        }

        public int DecLeft()
        {
            left--;
            // The new value is returned, so GoodBye can test for expiry in the same step.
            return left;
        }

        //--------------------------------------------------------
        #region SERIALIZE STREAM
        //--------------------------------------------------------
        public void SaveToStream()
        {
            // Field order must match LoadFromStream: the ManID first, then the days left.
            SaveManager.Write(who);
            SaveManager.Write(left);
        }
        public static PackTravel LoadFromStream()
        {
            // The read order, ManID then days, must match SaveToStream.
            ManID man = SaveManager.ReadManID();
            int init = SaveManager.ReadInt();

            return new PackTravel(man, init);
        }
        #endregion
        //--------------------------------------------------------
    }   // class PackTravel
    #endregion
    //--------------------------------------------------------
}
