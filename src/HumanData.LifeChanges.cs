/*
 * Handles a human character's life-stage and job changes (toddler, baby, traveler, password
 * visitor, PvP enemy, villager, farmer, gunner), the end-of-day reset, bag upkeep for non-player
 * characters, and NPC movement and dungeon-party decisions. Each transition sets changeFlag to
 * mark the record as modified, and most end with ViewObject.ReloadModel when the character has a
 * view. The daily path runs from ToZeroImpression to decLife1day, which may call
 * CleanPregnancyFlag, which in turn calls cleanReportPregnancy on this human, the husband and
 * friends. UpdateActionNPC and thinkDungeonParty drive per-frame NPC behaviour once the daily
 * state is set.
 */
using System;
using System.Collections.Generic;

#region HumanData

/// <summary>
/// HumanData
/// </summary>
public partial class HumanData : AnimalData
{
	/// <summary>
	/// 幼児になる.
	/// </summary>
	public void ChangeToToddler()
	{
		changeFlag = true;

		IsHide = false;

		CurrentJob = JobTitle.Index.Toddler;
		Company = Group.Unknown;

		// The costume check runs after the job change, so it is made against the toddler job; an
		// unusable costume falls back to id 0.
		if( IsCanEquipCostume( CurrentCostumeItemId ) == false ) {
			SetCostume( 0 );
		}

		// SetIdle and ReloadModel only apply when a view object exists; a hidden or off-screen
		// character only gets the data changes.
		if( IsView != false ) {
			SetIdle( IdleCode.Sleeping );
			ViewObject.ReloadModel();
		}
	}

	/// <summary>
	/// パパに妊娠報告をしていた事実を消す.
	/// </summary>
	protected void cleanReportPregnancy( HumanData papa )
	{
		// Finds the first friend entry whose Who matches papa's ManId, resets its report flag and
		// stops. A null papa, no friend list or no match leaves changeFlag unchanged.
		if( papa != null && ListFriends != null ) {
			for( int i = 0; i < ListFriends.Length; i++ ) {
				if( ListFriends[i].Who == papa.ManId ) {
					ListFriends[i].ResetPregnancyReportFlag();
					changeFlag = true;
					return;
				}
			}
		}
	}

	/// <summary>
	/// 赤ちゃんになる.
	/// </summary>
	public void ChangeToBaby()
	{
		changeFlag = true;

		IsHide = false;

		CurrentJob = JobTitle.Index.Baby;
		Company = Group.Unknown;

		// A living mother who can be found places the baby in her bed area and has her pregnancy
		// cleared. The player-log check runs whenever a mother profile exists, even a dead one,
		// and counts the birth if either parent is the player.
		ProfileData mama = Profile.Mother;
		if( mama != null ) {
			if( mama.IsLiving != false ) {
				HumanData human = WorldData.FindHuman( mama.ProfileId );
				if( human != null ) {
					NowArea = human.BedArea;	// 母親のベットルームから生まれる.
					human.CleanPregnancyFlag();
				}
			}
			if( Profile.Mother.IsPlayer || ( Profile.Father != null && Profile.Father.IsPlayer ) ) {
				WorldData.SaveData.PlayersLog.AddBorn();
			}
		}

		// The baby joins the current area's animal list only outside initial world building and
		// only while active.
		if( WorldData.IsMakingInitialData == false && IsActive != false ) {
			WorldData.AppendCurrentAreaAnimals( this );
		}
	}

	/// <summary>
	/// パスワードゲートの遠征者に変更する.
	/// </summary>
	public void ChangeFromPassword( MigrantData.MigrantCharacter guest )
	{
		// Current stats come from the visitor; each maximum is a fresh random value from
		// RangeRandom(140, 150).
		int agi = guest.GetParam( ParamCode.Agility );
		int stg = guest.GetParam( ParamCode.Strength );
		int spr = guest.GetParam( ParamCode.Spirit );
		param[0] = new Param( agi, UnityUtility.RangeRandom( 140, 150 ) );
		param[1] = new Param( stg, UnityUtility.RangeRandom( 140, 150 ) );
		param[2] = new Param( spr, UnityUtility.RangeRandom( 140, 150 ) );

		WorldData.Companys.DistributionByNewJob( this, false, false, false );

		setDisableSimleSavePC();

		// Friendships from the replaced character are dropped along with the costume licence,
		// which restarts as a new GameDate.
		listFriends = null;
		friendInfos = null;
		costumeData = guest.GetCostumeData();
		endLicenceCostume = new GameDate();

		accessoryData = guest.GetAccessoryData();

		RemoveWeaponAll();
		AddWeapon( guest.GetWeapon() );

		// Walks every slot from Skill_1 through SpSkill. Each existing non-zero skill is removed
		// before being added, so it is never held twice. Skills the visitor lacks are kept, unlike
		// the PvP versions that call RemoveSkillAll first.
		for( SkillSlot slot = SkillSlot.Skill_1; slot <= SkillSlot.SpSkill; slot++ ) {
			SkillData skill = guest.GetSkill( slot );
			if( skill.IsExist != false && skill.SkillId != 0 ) {
				RemoveSkill( skill.SkillId );
				AddSkill( skill, false );
			}
		}

		AutoEquipSkills();
	}

	/// <summary>
	/// 旅の者に変更する.
	/// </summary>
	public void ChangeToTraveler( bool initialize, EnchantData argEnchant )
	{
		changeFlag = true;

		CurrentJob = JobTitle.Index.Traveler;
		Company = Group.Traveler;

		// With initialize, each stat gets a value from 90 to 110 and a maximum from 140 to 150,
		// with the other three fields zero, and friendships are cleared. Without it only job,
		// company, enchant and model change.
		if( initialize != false ) {
			for( int i = 0; i < param.Length; i++ ) {
				int val = UnityUtility.RangeRandom( 90, 110 );
				int max = UnityUtility.RangeRandom( 140, 150 );
				int dec = 0;
				int adj = 0;
				int lim = 0;
				param[i] = new Param( val, max, dec, adj, lim );
			}

			WorldData.Companys.DistributionByNewJob( this, false, false, false );

			setDisableSimleSavePC();

			listFriends = null;
			friendInfos = null;
		}

		// Builds a new EnchantData from argEnchant, or clears the enchant when argEnchant is null.
		enchantData = ( argEnchant == null ? null : new EnchantData( argEnchant ) );

		if( IsView != false ) {
			ViewObject.ReloadModel();
		}
	}

    /// <summary>
    /// 敵パーティー用に変更する.
    /// </summary>
    /// <param name="uad">対戦者データ</param>
    public void ChangeToEnemyPvP(UserArenaData uad)
    {
        // All opponent values are read before any state changes; the job decides company and
        // graduation below.
        int agi = uad.EnemySpeed();
        int stg = uad.EnemyStamina();
        int spr = uad.EnemySpirit();
        JobTitle job = uad.EnemyJob();

        changeFlag = true;

        IsEnemyPvP = true;
        IsHide = false;

        // Company order: a held People title gives People, then adult age gives Traveler, and any
        // younger age gives School with IsGraduation false. The AgeAdult - 1 branch and the final
        // branch set the same values.
        if (job != null)
        {
            jobTitle = new JobTitle(job);
            if (IsHandTitle(JobTitle.Index.People) != false)
            {
                Company = Group.People;
                Profile.IsGraduation = true;
            }
            else if (Age >= ProfileData.AgeAdult)
            {
                Company = Group.Traveler;
                Profile.IsGraduation = true;
            }
            else if (Age == ProfileData.AgeAdult - 1)
            {  // Isn't a Mistake - Birthday Limit [ProfileData.AgeAdult - 1]
                Company = Group.School;
                Profile.IsGraduation = false;
            }
            else
            {
                Company = Group.School;
                Profile.IsGraduation = false;
            }
        }
        else
        {
            // With no job data the opponent becomes a graduated traveler.
            CurrentJob = JobTitle.Index.Traveler;
            Company = Group.Traveler;
            Profile.IsGraduation = true;
        }
        // Each stat gets the opponent's value as both arguments, so value and maximum match.
        param[0] = new Param(agi, agi);
        param[1] = new Param(stg, stg);
        param[2] = new Param(spr, spr);

        WorldData.Companys.DistributionByNewJob( this, false, false, false );

        setDisableSimleSavePC();

        listFriends = null;
        friendInfos = null;
        costumeData = new CostumeData(uad.EnemyCostume());
        endLicenceCostume = new GameDate();
        // cacheCostume is reset together with the new costume data.
        cacheCostume = null;

        accessoryData = uad.EnemyAccessory();

        RemoveWeaponAll();
        AddWeapon(uad.EnemyWeapon());

        // All existing skills are removed first, so only the opponent's slots with a real skill id
        // remain.
        RemoveSkillAll();
        for (SkillSlot skt = SkillSlot.Skill_1; skt <= SkillSlot.SpSkill; skt++)
        {
            SkillData skill = uad.EnemySkill(skt);
            if (skill.IsExist != false && skill.SkillId != 0)
            {
                AddSkill(skill, true);
            }
        }
        // The enchant is always rebuilt from the arena data; there is no null check as in
        // ChangeToTraveler.
        enchantData = new EnchantData(uad.EnemyEnchantData());

        if (IsView != false)
        {
            ViewObject.ReloadModel();
        }
    }

    /// <summary>
    /// 敵パーティー用に変更する.
    /// </summary>
    /// <param name="slot">対戦者データ</param>
    public void ChangeToEnemyPvP(SaveInfo.SlotPC slot, WeaponData argWeapon, Dictionary<SkillSlot, SkillData> argSkills)
    {
        // Uses the Now value of each stat from the save slot. The weapon and skills come from the
        // arguments rather than the slot.
        int agi = slot.GetParam(AnimalData.ParamCode.Agility).Now;
        int stg = slot.GetParam(AnimalData.ParamCode.Strength).Now;
        int spr = slot.GetParam(AnimalData.ParamCode.Spirit).Now;
        JobTitle job = slot.Job;

        changeFlag = true;

        IsEnemyPvP = true;
        IsHide = false;

        if (job != null)
        {
            jobTitle = new JobTitle(job);
            if (IsHandTitle(JobTitle.Index.People) != false)
            {
                Company = Group.People;
                Profile.IsGraduation = true;
            }
            else if (Age >= ProfileData.AgeAdult)
            {
                Company = Group.Traveler;
                Profile.IsGraduation = true;
            }
            else if (Age == ProfileData.AgeAdult - 1)
            {  // Isn't a Mistake - Birthday Limit [ProfileData.AgeAdult - 1]
                Company = Group.School;
                Profile.IsGraduation = false;
            }
            else
            {
                Company = Group.School;
                Profile.IsGraduation = false;
            }
        }
        else
        {
            CurrentJob = JobTitle.Index.Traveler;
            Company = Group.Traveler;
            Profile.IsGraduation = true;
        }
        param[0] = new Param(agi, agi);
        param[1] = new Param(stg, stg);
        param[2] = new Param(spr, spr);

        WorldData.Companys.DistributionByNewJob( this, false, false, false );

        setDisableSimleSavePC();

        listFriends = null;
        friendInfos = null;
        costumeData = new CostumeData(slot.CostumeId);
        endLicenceCostume = new GameDate();
        cacheCostume = null;

        accessoryData = slot.Accessory;

        RemoveWeaponAll();
        AddWeapon(argWeapon);

        RemoveSkillAll();
        // A null argSkills leaves the character with no skills, and slots missing from the
        // dictionary are skipped.
        if (argSkills != null)
        {
            for (SkillSlot skt = SkillSlot.Skill_1; skt <= SkillSlot.SpSkill; skt++)
            {
                if (argSkills.ContainsKey(skt))
                {
                    SkillData skill = argSkills[skt];

                    if (skill.IsExist != false && skill.SkillId != 0)
                    {
                        AddSkill(skill, true);
                    }
                }
            }
        }
        enchantData = new EnchantData(slot.Enchant);
        if (IsView != false)
        {
            ViewObject.ReloadModel();
        }
    }

    /// <summary>
    /// 王族所属に戻す.
    /// </summary>
    private bool recoverRoyal()
    {
        // Tries royal jobs in priority order and returns true only when one is assigned. The
        // successor check comes first and does not require a living king.
        if (WorldData.SaveData.KingData.SuccessorId == ManId)
        {
            CurrentJob = JobTitle.Index.KingSuccessor;
            return (true);
        }

        HumanData king = WorldData.SaveData.KingData.Data;
        if (king != null)
        {
            // A husband who is king gives KingHusband. A husband who is the successor gives People
            // but still returns true, so ChangeToPeople sets the company to Royal.
            HumanData husband = GetHusband;
            if (husband != null)
            {
                if (husband.IsKing != false)
                {
                    CurrentJob = JobTitle.Index.KingHusband;
                    return (true);
                }
                else if (husband.ManId == WorldData.SaveData.KingData.SuccessorId)
                {
                    CurrentJob = JobTitle.Index.People;
                    return (true);
                }
            }

            // Sharing the king's home checks the former-husband title first, then king parentage,
            // then the former-child title. The last two are only tried when a parents list exists.
            if (HomeArea == king.HomeArea)
            {
                if (IsHandTitle(JobTitle.Index.KingHusbandOld) != false)
                {
                    CurrentJob = JobTitle.Index.KingHusbandOld;
                    return (true);
                }
                List<uint> parents = profData.Parents;
                if (parents != null && parents.Count > 0)
                {
                    if (parents.FindIndex(p => { return p == king.ManId; }) >= 0)
                    {
                        CurrentJob = JobTitle.Index.KingChild;
                        return (true);
                    }
                    else if (IsHandTitle(JobTitle.Index.KingChildOld) != false)
                    {
                        CurrentJob = JobTitle.Index.KingChildOld;
                        return (true);
                    }
                }
            }
            else
            {
                // Outside the king's home, the human counts as royal if they or their husband are
                // among the prince's children or descend from the prince's elder brother.
                HumanData prince = WorldData.SaveData.KingData.PrinceData;
                if (prince != null)
                {
                    List<uint> childrens = prince.Profile.Children;
                    if (childrens != null && childrens.Count > 0)
                    {
                        foreach (uint id in childrens)
                        {
                            if (id == ManId || (husband != null && id == husband.ManId))
                            {
                                CurrentJob = JobTitle.Index.People;
                                return (true);
                            }
                        }
                    }

                    bool g55 = isChildOfPrinceElderBrother(prince);
                    if (g55 || (husband != null && husband.isChildOfPrinceElderBrother(prince)))
                    {
                        CurrentJob = JobTitle.Index.People;
                        return (true);
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 初代王族の子孫かどうか.
    /// </summary>
    protected bool isChildOfPrinceElderBrother(HumanData prince)
    {
        // Walks the prince's brothers in list order and skips any profile that is missing or still
        // living. A dead brother born before the prince counts if he is one of this human's
        // parents. The first dead brother not born earlier ends the loop, so brothers listed after
        // him are never examined.
        if (prince != null)
        {
            List<uint> parents = Profile.Parents;
            if (parents != null && parents.Count > 0)
            {
                List<uint> brothers = prince.Profile.Brothers;
                if (brothers != null && brothers.Count > 0)
                {
                    foreach (uint born in brothers)
                    {
                        ProfileData borth = WorldData.FindProfile(born);
                        if (borth != null && !borth.IsLiving)
                        {
                            if (borth.BirthDay.Value < prince.BirthDay.Value)
                            {
                                if (parents.FindIndex(p => { return p == born; }) >= 0)
                                {
                                    return true;
                                }
                            }
                            else
                            {
                                break;
                            }
                        }
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 普通の人に変更する.
    /// </summary>
    public void ChangeToPeople(bool resignation = false)
	{
		// Resignation removes the costume before the job changes.
		if( resignation ) {
			cancelCostume();
		}

		changeFlag = true;

		// recoverRoyal may already have set CurrentJob; only the company is set here in that case.
		if( recoverRoyal() != false ) {
			Company = Group.Royal;
		} else {
			CurrentJob = JobTitle.Index.People;
			Company = Group.People;
		}

		if( IsView != false ) {
			ViewObject.ReloadModel();
		}

		setDisableSimleSavePC();
	}

	/// <summary>
	/// 農家に変更する.
	/// </summary>
	/// <param name="newRank"></param>
	public void ChangeToFarmer( int newRank )
	{
		// The president check overrides the rank, and CurrentJob ends as Chairperson. Rank bands
		// follow the counts: with, for example, CountArank 3, CountBrank 5 and CountCrank 10, rank
		// 0 is leader, 1–2 sub-leader, 3–7 caretaker, 8–17 admin, and 18 or more returns with
		// nothing changed.
		if( WorldData.Companys.Leaders.TestPresident( this ) != false ) {
			CurrentJob = JobTitle.Index.FarmerLeader;
			SetTitles( Titles.MasterFarmer );
			CurrentJob = JobTitle.Index.Chairperson;
		} else if( newRank == 0 ) {		// ランク0は農場管理者.
			CurrentJob = JobTitle.Index.FarmerLeader;
			SetTitles( Titles.MasterFarmer );
		} else if( newRank < CompanyFarmer.CountArank ) {		// Aランクまでは副管理者.
			CurrentJob = JobTitle.Index.FarmerSubLeader;
			SetTitles( Titles.MasterFarmer );
		} else if( newRank < CompanyFarmer.CountArank + CompanyFarmer.CountBrank ) {
			CurrentJob = JobTitle.Index.FarmerCaretakers;
		} else if( newRank < CompanyFarmer.CountArank + CompanyFarmer.CountBrank + CompanyFarmer.CountCrank ) {
			CurrentJob = JobTitle.Index.FarmerAdmin;
		} else {
			return;	// 何もしない.
		}

		// BestWorker is given to every accepted rank, after any MasterFarmer title.
		SetTitles( Titles.BestWorker );
		changeFlag = true;
		Company = Group.Farmer;
		Rank = newRank;

		// Achievements are cumulative: each higher job also completes the lower ones, and
		// FarmerAdmin completes none. Here only the player gets setDisableSimleSavePC.
		if( IsPlayer ) {
			WorldData.SaveData.PlayersLog.AddJob();
			switch( CurrentJob ) {
				case JobTitle.Index.Chairperson:
					WorldData.Achievement.SetComplete( AchievementData.Kind.FarmerSenior );
					WorldData.Achievement.SetComplete( AchievementData.Kind.FarmerVice );
					WorldData.Achievement.SetComplete( AchievementData.Kind.FarmerLeader );
					WorldData.Achievement.SetComplete( AchievementData.Kind.Chairman );
					break;
				case JobTitle.Index.FarmerLeader:
					WorldData.Achievement.SetComplete( AchievementData.Kind.FarmerSenior );
					WorldData.Achievement.SetComplete( AchievementData.Kind.FarmerVice );
					WorldData.Achievement.SetComplete( AchievementData.Kind.FarmerLeader );
					break;
				case JobTitle.Index.FarmerSubLeader:
					WorldData.Achievement.SetComplete( AchievementData.Kind.FarmerSenior );
					WorldData.Achievement.SetComplete( AchievementData.Kind.FarmerVice );
					break;
				case JobTitle.Index.FarmerCaretakers:
					WorldData.Achievement.SetComplete( AchievementData.Kind.FarmerSenior );
					break;
			}
			setDisableSimleSavePC();
		}

		if( IsView != false ) {
			ViewObject.ReloadModel();
		}
	}

	/// <summary>
	/// 銃士隊に変更する.
	/// </summary>
	public void ChangeToGunner( int newRank )
	{
		// The president check overrides the rank. With, for example, CountExective 4 and
		// CountMember 20, rank 0 is master, 1–3 leader, 4–23 gunner, and 24 or more returns
		// unchanged.
		if( WorldData.Companys.Leaders.TestPresident( this ) != false ) {
			CurrentJob = JobTitle.Index.GunnerMaster;
			CurrentJob = JobTitle.Index.Chairperson;
		} else if( newRank == 0 ) {		// ランク0は隊長.
			CurrentJob = JobTitle.Index.GunnerMaster;
		} else if( newRank < CompanyGunner.CountExective ) {	// 重役.
			CurrentJob = JobTitle.Index.GunnerLeader;
		} else if( newRank < CompanyGunner.CountExective + CompanyGunner.CountMember ) {	// 一般銃士.
			CurrentJob = JobTitle.Index.Gunner;
		} else {
			return;	// 何もしない.
		}

		changeFlag = true;
		Company = Group.Gunner;
		Rank = newRank;

		SetTitles( Titles.Gunner );

		// The pending application is withdrawn before roles are assigned for the new hire.
		WorldData.Companys.Gunners.DelCandidate( this );	// 採用されたので応募をキャンセル.
		WorldData.Companys.DistributionByNewJob( this, false, false, false );		// 新規採用なので役割を割り振る.

		if( IsPlayer ) {
			WorldData.SaveData.PlayersLog.AddJob();
			// Only the plain Gunner rank completes the Gunner achievement; higher ranks complete
			// the senior and leader kinds instead.
			switch( CurrentJob ) {
				case JobTitle.Index.Chairperson:
					WorldData.Achievement.SetComplete( AchievementData.Kind.GunnerSenior );
					WorldData.Achievement.SetComplete( AchievementData.Kind.GunnerLeader );
					WorldData.Achievement.SetComplete( AchievementData.Kind.Chairman );
					break;
				case JobTitle.Index.GunnerMaster:
					WorldData.Achievement.SetComplete( AchievementData.Kind.GunnerSenior );
					WorldData.Achievement.SetComplete( AchievementData.Kind.GunnerLeader );
					break;
				case JobTitle.Index.GunnerLeader:
					WorldData.Achievement.SetComplete( AchievementData.Kind.GunnerSenior );
					break;
				case JobTitle.Index.Gunner:
					WorldData.Achievement.SetComplete( AchievementData.Kind.Gunner );
					break;
			}
		}

		if( IsView != false ) {
			ViewObject.ReloadModel();
		}
		setDisableSimleSavePC();
	}

	/// <summary>
	/// ジョブポイントを生成する.
	/// </summary>
	private void createJobPoint()
	{
		// Creates the points object the first time; later calls only reset its year.
		if( jobPoint == null ) {
			jobPoint = new EarnedPoints();
		} else {
			jobPoint.ResetYear();
		}
	}

	/// <summary>
	/// 旅の者から村民に変更する.
	/// </summary>
	public bool ChangeFromTravelerToPeople()
	{
		// Fails without side effects if the character is not a traveler or no free house is
		// available.
		if( IsTraveler == false ) {
			return( false );
		}

		AreaName free = WorldData.FreeHouse;
		if( AreaNameExt.IsEnable( free ) != false ) {
			// peopleDays counts down by one in each ToZeroImpression until it reaches zero.
			peopleDays = 2;

			changeFlag = true;

			Familys.ChangeHome( free );

			CurrentJob = JobTitle.Index.People;
			Company = Group.People;

			// A new villager gets job, local and total match points, and farm ownership is
			// recorded.
			createJobPoint();
			createLocalMatchPoint();
			createTotalMatchPoint();

			WorldData.FarmDatas.HaveOwn( this, true );

			if( IsPlayer ) {
				WorldData.SaveData.PlayersLog.AddNewPeople();
			}

			WorldData.CleanInchikiList();

			if( IsView != false ) {
				ViewObject.ReloadModel();
			}
			setDisableSimleSavePC();

			return( true );
		}

		return( false );
	}

	/// <summary>
	/// ローカル武道大会の開始の時に実行する.
	/// </summary>
	public void ResetLocalPoint1st()
	{
		// Acts only when today's ValueDay is 0; the empty first branch ignores every other day.
		int nowDay = WorldData.SaveData.Today.ValueDay;

		if( nowDay != 0 ) {
		} else if( IsAdult ) {
			// An adult's old tournament points are stored before the local counters are reset and
			// the match points recreated.
			WorldData.PushLocalMatchOld( ManId, TournamentWinPoint );

			if( jobPoint		!= null ) { jobPoint		.ResetLocal(); }
			if( explorePoint	!= null ) { explorePoint	.ResetLocal(); }
			createLocalMatchPoint();
		} else if( IsStudent ) {
			if( explorePoint	!= null ) { explorePoint	.ResetLocal(); }
			if( schoolPoint		!= null ) { schoolPoint		.ResetLocal(); }
		}
	}

	/// <summary>
	/// 妊娠対策をする必要が無い状態かどうかを調べる.
	/// </summary>
	private bool testSafePregnancyLife()
	{
		// True only when married and the most recent child can be found and is still age 0.
		if( IsMarriaged != false ) {
			uint lastChild = Familys.GetLastChildID;	// 最後の子供のID.
			if( lastChild != 0 ) {	// 一人以上いるか？.
				AnimalData lastData = WorldData.FindAnimal( lastChild );
				if( lastData != null ) {
					HumanData human = lastData.GetHuman;
					if( human != null && human.Age == 0 ) {	// 最後の子供はまだ赤ん坊か？.
						return( true );
					}
				}
			}
		}
		return( false );
	}

	/// <summary>
	/// 妊娠生存期間を回復させる.
	/// </summary>
	public void RecoverPregnantFlag()
	{
		// Restores the Pregnant flag when the last child's profile is age 0 and no longer living.
		if( IsMarriaged != false ) {
			uint lastChild = Familys.GetLastChildID;	// 最後の子供のID.
			if( lastChild != 0 ) {	// 一人以上いるか？.
				ProfileData lastProf = WorldData.FindProfile( lastChild );
				if( lastProf != null && lastProf.Age == 0 && lastProf.IsLiving == false ) {	// 最後の子供はもう赤ん坊かつ生きて無い状態か？.
					setHumanFlags( humanFlags.Pregnant );
				}
			}
		}
	}

	/// <summary>
	/// 妊娠フラグを消去する.
	/// </summary>
	public void CleanPregnancyFlag()
	{
		// Clears this human's own flags first, then the report records in both directions with the
		// husband, then with friends.
		clrHumanFlags( humanFlags.Pregnant );
		ClrHaveBaby();

		HumanData husband = GetHusband;
		if( husband != null ) {
			cleanReportPregnancy( husband );
			husband.cleanReportPregnancy( this );
		}

		// For each existing human friend, the husband is skipped since he was handled above, and
		// pregnant female friends keep their records. Every other friend forgets the report, and
		// so does this human's entry for them.
		if( friendInfos != null ) {
			for( int i = 0; i < friendInfos.Length; i++ ) {
				if( friendInfos[i].IsExist != false ) {
					AnimalData animal = friendInfos[i].Data;
					if( animal != null && animal.IsHuman != false ) {
						HumanData human = animal.GetHuman;
						if( human != null ) {
							if( husband != null && husband.ManId == human.ManId ) {
								continue;
							}

							if( human.IsFemale != false && human.IsPregnancy != false ) {
								continue;
							}

							human.cleanReportPregnancy( this );
							friendInfos[i].ResetPregnancyReportFlag();
						}
					}
				}
			}
		}

		changeFlag = true;
	}

	/// <summary>
	/// 体力ゲージとお腹ゲージの計算をする.
	/// </summary>
	private void decLife1day()
	{
		// Life drops by one each day before any adjustment.
		Life -= 1;

		// Only adults outside critical condition get these adjustments.
		if( IsAdult != false && IsCriticalCondition == false ) {
			if( IsPregnancy != false ) {
				// An unprotected pregnancy is cancelled with an age penalty: under 25 none, 25 to
				// 29 halves Life (41 becomes 20), 30 and over sets Life to 0.
				if( testSafePregnancyLife() == false ) {
					CleanPregnancyFlag();

					if( Age < 25 ) {		// 年齢が25未満だったら何もしない
					} else if( Age < 30 ) {	// 25才から30才未満だったら体力を半分減らす
						Life /= 2;
					} else {				// 30才以上だったら体力を消す
						Life = 0;
					}
					return;
				} else {
					// 妊娠中で、赤ちゃんが生まれて半月未満だった.
					int minLife = 4 * GameDate.LimitDay;
					// A protected pregnancy keeps Life at no less than 4 * GameDate.LimitDay.
					if( Life < minLife ) {
						Life = minLife;
					}
				}
			} else if( Age <= GameDate.BaseLimitAge ) {
				// With LimitDay 30, for example, lmt is 15; a Life of 14 becomes 44 if the company
				// test passes.
				int lmt = ( GameDate.LimitDay / 2 );
				if( Life < lmt && WorldData.Companys.TestCountPeople( Company ) ) {	// 体力値が回復してない、しかも商会に規定人数を維持している.
					Life += GameDate.LimitDay;
				}
			}
		}
	}

	/// <summary>
	/// 一日の終わりの感情のリセットを行う.
	/// </summary>
	public override void ToZeroImpression()
	{
		// PvP opponents skip the whole daily reset.
		if( IsEnemyPvP != false ) {
			return;
		}

		base.ToZeroImpression();

		if( peopleDays != 0 ) {
			peopleDays--;
		}

		// Today's date is ended before tomorrow's date moves into TodayDate.
		if( TodayDate != null ) {
			 if( IsDateLeader != false ) {
				EndDateMarkLeader( 0 );
			} else if( IsDateChaser != false ) {
				EndDateMarkChaser( 0 );
			}
		}
		countLover = -1;

		TodayDate = TomorrowDate;
		TomorrowDate = null;

		if( IsEnemyPvP == false ) {
			decLife1day();
		}
		decMotyuCount();

		changeFlag = true;

		personality.Reset();

		IsFinishedVoteM = false;
		IsFinishedVoteF = false;
		int today = WorldData.SaveData.Today.ValueDay;
		int count;

		// Day 0 removes every item 100 from non-players, day 4 gives item 200 to adult non-player
		// non-travelers, and day 19 calls clearEnaChild.
		switch( today ) {
			case 0:
				if( IsPlayer == false ) {
					count = CountItem( 100 );
					if( count > 0 ) {
						AddItem( 100, -count, false );	// 所持品を削除する.
					}
				}
				break;
			case 4:
				if( IsAdult != false
				&& IsPlayer == false
				&& IsTraveler == false ) {
					AddItem( 200, 1, false );	// 道具を入れる.
				}
				break;
			case 19: {	// エナが一日限界を超えてないか?
				clearEnaChild();
				break;}
		}

		CancelTogetherDungeon( null, true );

		// A hidden baby whose birthday has passed is shown if it is already an adult or student,
		// and otherwise becomes a baby.
		if( IsBaby && IsHide && BirthDay.Value < WorldData.SaveData.Today.Value ) {	// 新月のどこの週に出現する予定か？.
			if( IsAdult != false || IsStudent != false ) {
				IsHide = false;
			} else {
				ChangeToBaby();	// ずっと幼児状態だったら赤ちゃんに変更する.
			}
		}

		// After graduation day, an adult-aged student still in School becomes an adult, and a
		// student-aged human with no company who was not admitted becomes a student.
		if( WorldData.SaveData.Today.ValueDay > GameDate.GraduationDay ) {	// 卒業式が終わっている.
			if( Profile.IsAdultAge != false && Company == Group.School && Profile.IsStudent != false ) {	// 学校に残った学生.
				ChangeToAdult();
			} else if( Profile.IsStudentAge != false && Company == Group.Unknown && Profile.IsAdmission == false ) {
				// 入学に失敗した学生 / 次の入学までは高校生.
				ChangeToStudent();
			}
		}

		HumanData player = WorldData.PlayerData;
		// Rival gear updates are off while the player is a child, traveler, king or temple member.
		// Otherwise a fighting rival updates with RangeRandom(0, 1000) < 20, about 20 in 1000.
		if( player.IsChild != false || player.IsTraveler != false || player.IsKing != false || player.IsTemple != false ) {
			// 対象外 .
		} else if( WorldData.Companys.Rivals.IsFightRival( this ) != false && UnityUtility.RangeRandom( 0, 1000 ) < 20 ) {
			WorldData.Companys.Rivals.UpdateWeapon( this );
			WorldData.Companys.Rivals.UpdateSkill( this );
		}

		// プレイヤーでは無い大人が毎日やる処理.
		if( IsPlayer == false && IsAdult != false ) {
			updateFaceStar();

			// An inactive, hungry NPC with no table food gets a random adult, non-event table
			// food. It gets 3, 2 or 1 of it depending on hunger, after the bag is cleaned to make
			// room.
			if( IsActive == false ) {
				ItemData dish = FindBagItem( f => { return f.Count > 0 && f.IsTableFood; } );
				if( dish.IsExist == false && IsHungry != false ) {
					// 主人公のNPCが非アクティブ時の処理.
					List<MasterItem> balls = Master.Item.FindAll( m => { return m.IsTableFood && m.IsAdult && !m.IsEvent; } );
					if( balls != null && balls.Count > 0 ) {
						CleanBagNPC();
						dish = new ItemData( balls[UnityUtility.RangeRandom( 0, balls.Count )].Id, 1 );

						int eat;
						if( IsZeroHungry != false ) {
							eat = 3;
						} else if( IsTalkHungry != false ) {
							eat = 2;
						} else {
							eat = 1;
						}

						AddItem( dish.Id, eat, false );	// お腹の具合により食べる数を変える.
					}
				}
			}
			
			if( IsMarriaged != false ) {
				KitchenData.MakeMaterialCook( this );
			}
		}

		// 武器とスキルを更新する.
		if( IsPlayer == false ) {
			if( IsAdult != false || IsStudent != false ) {	// 村人か新卒.
				// A missing weapon or fewer than three skills triggers a new role assignment for
				// adults and students.
				if( Weapon.IsExist == false || Skills == null || Skills.Length < 3 ) {	// 武器かスキルが無い.
					WorldData.Companys.DistributionByNewJob( this, true, false, false );
				}
			}
		}
		// Non-players still in a dungeon are sent home at day end.
		if( IsPlayer == false && IsDungeon != false ) {
			ChangeCurrentArea( HomeArea, true );
		}
	}

	/// <summary>
	/// 処分してよい所持品を選ぶ.
	/// </summary>
	private ItemData unneededItem
	{
		get {
			// Candidates are bag items of the default type that cannot be delivered and are not
			// lunches. Gifts are dropped from the candidates when any non-gift exists. One is
			// picked at random, or ItemData.None if none qualify.
			List<ItemData> items = FindBagItemList( f => { return f.Attribute == ItemAttribute.Bag && f.Type == default( ItemType ) && f.IsCanDelivery( ItemPointType.Delivery ) == false && f.IsLunch == false; } );
			if( items != null && items.Count > 0 ) {
				if( items.FindIndex( f => { return f.IsGift == false; } ) >= 0 ) {
					items.RemoveAll( f => { return f.IsGift; } );	// 贈り物以外があれば贈り物は残す.
				}
				return( items[UnityUtility.RangeRandom( 0, items.Count )] );
			}
			return( ItemData.None );
		}
	}

	public void CleanBagNPC()
	{
		// Acts only when the bag is at or over limitBag. It tries a sale first, then a random
		// unneeded item, then the first non-food entry with a positive count. Each call removes at
		// most one stack.
		if( bagItems != null && bagItems.Count >= limitBag ) {	// 所持数リミットを越えたか？.
			if( ShopData.ChoiceItemAndSale( this ) == false ) {	// 売ったかどうか？.
				ItemData f = unneededItem;
				if( f.IsExist != false ) {
					AddItem( f.Id, -f.Count, false );
				} else {
					foreach( KeyValuePair<uint,int> bag in bagItems ) {
						if( bag.Value > 0 && Master.GetItemRecord( bag.Key ).Type != ItemType.Food ) {
							AddItem( bag.Key, -bag.Value, false );	// 不要でそうなの所持品を削除する.
							break;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// 非プレイヤーの村人に食材を持たせる.
	/// </summary>
	public void BoostFoodNPC( ItemData mat1, ItemData mat2 )
	{
		// Two calls can free up to two stacks, one for each material.
		CleanBagNPC();
		CleanBagNPC();

		if( mat1.IsExist != false ) {
			AddItem( mat1 );
		}
		if( mat2.IsExist != false ) {
			AddItem( mat2 );
		}
	}

	override protected void rescueStopWalk()
	{
		base.rescueStopWalk();

		// After the base rescue, a stopped walk resumes when the character is leading a date away
		// from its goal, or is in an entrance area.
		if( IsStoppedWalk != false ) {
			if( IsDateLeader != false && AreaNameExt.IsEqual( NowArea, GoalArea ) == false ) {	// デート中.
				ResumeWalk();
			}
			if( AreaData.IsEntranceArea( NowArea ) != false ) {	// 限定エリアから抜け出す.
				ResumeWalk();
			}
		}
	}

	/// <summary>
	/// エリア移動行動アルゴリズムを更新する.(非操作)
	/// </summary>
	/// <param name="hide">非表示をやる場合はtrue.</param>
	public override bool UpdateActionNPC( bool hide )
	{
		// Rescue and licence checks run before the early exits, so they apply even to characters
		// that do not move.
		rescueStopWalk();

		TestOutLicence();

		if( IsLiving == false || IsManual != false || IsEvent != false ) {
			return( false );
		}

		// A stopped character whose view object has been called does not move.
		if( IsView != false && IsStoppedWalk != false && ViewObject.IsCalled != false ) {
			return( false );
		}
        // A baby is kept in its bed area and never takes other actions.
        if (IsBaby)
        {  // 自分の部屋に赤ちゃんはいる.
			if( AreaNameExt.IsEqual( NowArea, BedArea ) == false ) {
				ChangeCurrentArea( BedArea, true );
			}
			return( false );
        }

		// Dungeon-party and dungeon-area logic take priority over normal movement.
		if( IsDungeon != false ) {
			thinkDungeonParty();
			return( false );
		}

		if( AreaData.IsDungeon( NowArea ) != false ) {
			thinkDungeonReady();
			return( false );
		}

		if( hide != false ) {
			// In hidden mode, an NPC at home that the player is talking to is not moved unless it
			// is on a date.
			if( IsPlayer == false && IsArrivedHome != false && IsDate == false && WorldData.PlayerData.actionData.TalkWho == ManId ) {
				return( false );		// 主人公の使っているNPCは動かさない.
			}
			return( actionData.HideMoverArea( this ) );
		} else {
			return( actionData.UpdateNPC( this ) );
		}
	}

	/// <summary>
	/// ダンジョン行動を行う.
	/// </summary>
	private bool goDungeon()
	{
		// Succeeds only when a random dungeon is chosen and free movement toward it starts.
		AreaName dungeon = AreaData.ChoiceRandomDungeon( this );
		if( dungeon != AreaName.unknown ) {
			if( StartFreeMove( dungeon ) != false ) {
				return( true );
			}
		}
		return( false );
	}

	/// <summary>
	/// 協力ダンジョン誘導を行う.
	/// </summary>
	public bool GoTogetherDungeon()
	{
		AreaName dungeon = AreaName.unknown;
		// A member follows the leader's dungeon, a leader with members uses its own, and anyone
		// else has no target.
		if( IsDungeonMember != false ) {	// 団員.
            HumanData leader = dungeonLeader.Data;
			if( leader != null ) {
				dungeon = leader.TogetherDungeon;
			}
		} else if( dungeonMember != null && dungeonMember.Count > 0 ) {
			dungeon = TogetherDungeon;
		}
		if( AreaNameExt.IsEnable( dungeon ) != false ) {
			setActionData( dungeon );
			return( true );
		}

		return( false );
	}

	/// <summary>
	/// ダンジョンパーティーの行動を思考する.
	/// </summary>
	protected override void thinkDungeonParty()
	{
		// Only a Ready party is handled, and only its leader decides on departure.
		PartyManager.PartyData party = findDungeonParty();
		if( party != null ) {
			HumanData leader = party.Leader;
			switch( party.PartyResult ) {
				case PartyManager.PartyData.Result.Ready: {
						int timeWait = StoppedTime( WorldData.SaveData.Today );
						if( leader != null && leader.ManId == ManId ) {	// 自分は長.
							// The members needed are 3 minus the current hour; at hour 1 that is
							// 2. Preference sets it to 0, a positive character needs one fewer,
							// and a wait of 3 or more sets it to 0.
							int timeReq = ( 3 - (int)WorldData.SaveData.Today.ValueHour );
							if( ActionData.TestPreference( this, false ) ) {
								timeReq = 0;
							} else if( IsPositive != false ) {
								timeReq--;
							}
							if( timeWait >= 3 ) {	// 待ち時間が長い.
								timeReq = 0;
							}

							if( party.MembersCount >= timeReq ) {	// 必要な人数が集まった.
								if( WorldData.DungeonPartys.Departure( party ) != false ) {
									// After departure, a non-player gunner is topped up to 10 of
									// item 3803; holding 4 adds 6.
									if( IsPlayer == false && IsGunner != false ) {
										int DEFENDER_COUNT = 10;
										int part = (DEFENDER_COUNT - CountItem( 3803 ));
										if( part > 0 ) {
											AddItem( 3803, part, false );
										}
									}
									return;
								}
							}
						}
					}
					break;

				case PartyManager.PartyData.Result.Explore:		break;
				case PartyManager.PartyData.Result.Finished:		break;
			}
		}
	}
}
#endregion // HumanData
