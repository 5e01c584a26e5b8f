/*
 * Extends HumanData with the person's quests, family and royalty tests, money, earned points and
 * match records, death and choice of the next player, and company membership. Most read-only
 * properties forward to the ProfileData cached by Profile, or to the talent and personality
 * objects. Mutating methods set the shared static AnimalData.changeFlag when a stored value
 * changes, and many also call setDisableSimleSavePC. Kill drives the death path: it ends the
 * profile, then either hands control to a successor through ScanNextPC and SetDeadPlayer or prunes
 * the player's quests, then removes the person from the world collections. Money and job points
 * the player gains are also passed on to the active non-player human.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class HumanData : AnimalData
{
	public	uint		TestAfterDate	{ get { return afterDateMan; } }

	#region Quest

	/// <summary>
	/// 依頼者が所有しているQuestから、対象Stewardとの現在のQuestデータを返す。
	/// </summary>
	public string GetQuestRequest(StewardData stwd, int index = 0)
	{
		// A null partner yields null rather than a message; the Human overload below behaves the
		// same way.
		if (stwd == null)
			return null;

		// Passing req = true makes getStewardQuestData consider newly available quests as well as
		// the current one.
		MasterQuest qData = this.getStewardQuestData(stwd, true, index);
		if (qData != null)
			return questData.GetTalkRequestMessage(qData);

		return null;
	}

	/// <summary>
	/// 依頼者が所有しているQuestから、対象Humanとの現在のQuestデータを返す。
	/// </summary>
	public string GetQuestRequest(HumanData you, int index = 0)
	{
		if (you == null)
			return null;

		MasterQuest qData = this.getHumanQuestData(you, true, index);
		if (qData != null)
			return questData.GetTalkRequestMessage(qData);

		return null;
	}

	/// <summary>
	/// With req set, a new quest at the given index wins over an ongoing one. Without it, the
	/// ongoing quest at that index is returned and a new one is only the fallback. GetQuestRequest
	/// uses the first order and GetQuestTalk the second.
	/// </summary>
	private MasterQuest getHumanQuestData(HumanData you, bool req, int index = 0)
	{
		MasterQuest qData = null;
		if (you != null)
		{
			if (req)
			{
				qData = this.pickupNewQuestHuman(you, index);
				if (qData != null)
					return qData;
			}

			// Reached with req true only when no new quest exists at the index, so the fallback at
			// 56 then finds nothing new either.
			qData = this.GetCurrentHumanQuest(you, index);
			if (qData == null)
				qData = this.pickupNewQuestHuman(you, index);
		}
		return qData;
	}

	private MasterQuest pickupNewQuestHuman(HumanData you, int index = 0)
	{
		MasterQuest qData = null;
		if (you != null)
		{
			List<uint> idList = this.ScanNewQuest(you);
			// The index selects among the quest ids ScanNewQuest reports for this partner; an
			// empty list or an out-of-range index gives null instead of an exception.
			if (idList != null && idList.Count > 0 && index >= 0 && index < idList.Count)
				qData = Master.GetQuestRecord(idList[index]);
		}
		return qData;
	}

	public string GetQuestTalk(HumanData you, int index = 0)
	{
		if (you != null)
		{
			// req = false: talk text prefers the quest already in progress with this partner.
			MasterQuest qData = this.getHumanQuestData(you, false, index);
			if (qData != null)
				return questData.GetTalkQuestMessage(qData);
		}
		return null;
	}

	/// <summary>
	/// 所有しているQuestの内で、期限切れのものを全てクリアする。
	/// </summary>
	/// <returns>The over quest.</returns>
	public int TestRealOverQuest()
	{
		// Only the player holds quests that are checked here, so every other human reports 0.
		if (this.IsPlayer)
			return questData.TestRealOver();
		return 0;
	}

	public bool CancelDailyQuest()
	{
		if (questData.CancelDaily(this))
		{
			// AnimalData.changeFlag is static, so this marks shared state as changed rather than
			// this one person; it is only set when the cancel succeeds.
			AnimalData.changeFlag = true;
			return true;
		}
		return false;
	}
	public bool CancelQuest(uint id)
	{
		if (questData.Cancel(this, id))
		{
			AnimalData.changeFlag = true;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Updates the left day quest.
	/// </summary>
	/// <returns>The left day quest.</returns>
	public List<uint>	UpdateLeftDayQuest()
	{
		List<uint> list = questData.UpdateLeftDay(this);
		// An empty or null result means no day counter changed, so the shared change flag is left
		// alone.
		if (list != null && list.Count > 0)
			AnimalData.changeFlag = true;
		return list;
	}

	/// <summary>
	/// 依頼されているQuestの、報酬をQuestDataに返す。
	/// </summary>
	/// <returns>The reward info quest.</returns>
	/// <param name="qID">Q I.</param>
	public QuestData.QuestArg GetRewardInfoQuest(uint qID)
	{
		return questData.GetRewardInfo(qID);
	}

	/// <summary>
	/// 依頼されているQuestの、必要条件をQuestDataに返す。
	/// </summary>
	/// <returns>The need info quest.</returns>
	/// <param name="qID">Q I.</param>
	public QuestData.QuestArg GetNeedInfoQuest(uint qID)
	{
		return questData.GetNeedInfo(qID);
	}

	public List<AchievementData.Kind> GetTalkQuestAchievement(uint qID)
	{
		return questData.GetTalkQuestAchievement(this, qID);
	}

	/// <summary>
	/// 依頼者が管理しているQuestに新規発生中のクエストがあるかどうか調べる
	/// </summary>
	/// <returns><c>true</c> if this instance is exist new quest; otherwise, <c>false</c>.</returns>
	public bool IsExistNewQuest()
	{
		// True as soon as any current quest is flagged IsNew; a null list counts as none.
		if (questData.ListCurrent != null)
		{
			foreach (QuestData.Current dat in questData.ListCurrent)
			{
				if (dat.IsNew)
					return true;
			}
		}
		return false;
	}

	public bool IsTutorialFinished { get { return questData.IsTutorialFinished; } }

	#endregion
	#region 戸籍

	/// <summary>
	/// Lazily looks up and caches the profile by ManId. Kill clears profData, so the next read
	/// fetches it again from WorldData.
	/// </summary>
	public	ProfileData	Profile
	{
		get
		{
			if (profData == null)
			{
				profData = WorldData.FindProfile(this.ManId);
			}
			return profData;
		}
	}

	public	FamilyData	Familys	{ get { return Profile.CurFamilyData; } }
	public	List<HumanData>	ListFamily
	{
		get
		{
			// Walks every human in the company registry and skips this person, PvP enemies, hidden
			// entries and fetuses before applying TestFamily.
			List<HumanData> list = new List<HumanData>();
			foreach (var dat in WorldData.Companys.DictHumans.Values)
			{
				if (dat.AnimalId == AnimalId || dat.IsEnemyPvP || dat.IsHide || dat.IsFetus)
					continue;
				if (TestFamily(dat))
					list.Add(dat);
			}
			// list was created above and is never null here, so the sorted list is always
			// returned, possibly empty.
			if (list != null)
			{
				list.Sort(HumanListPanel.AgeDescendingSortFunc);
				return list;
			}
			return null;
		}
	}

	public int Age { get { return Profile.Age; } }
	public GameDate BirthDay { get { return Profile.BirthDay; } }
	/// <summary>
	/// Only ValueDay is compared, so this is true on the matching day value of today.
	/// </summary>
	public bool IsBirthday { get { return BirthDay.ValueDay == WorldData.SaveData.Today.ValueDay; } }
	public GameDate DeathDay { get { return Profile.DeathDay; } }

	public override bool IsLiving { get { return Profile.IsLiving; } }

	#endregion
	#region 所持金

	/// <summary>
	/// Recomputes the shadow copy xorMoney from money and keyMoney; call this after money is
	/// changed without going through the Money setter.
	/// </summary>
	public void RebuildXorMoney()
	{
		this.xorMoney = this.money ^ keyMoney;
	}

	public int Money
	{
		get
		{
			if (money != 0)
			{
				// XORing the shadow copy with the same key gives back the plain amount whenever
				// both fields were last written together by the setter or RebuildXorMoney.
				int xor = this.xorMoney ^ keyMoney;
				if (xor != money)
					GameSystem.IsCheater = false;
			}
			return money;
		}
		set
		{
			// prev is read through the getter, so the shadow-copy check also runs on every
			// assignment.
			int prev = Money;
			// The stored amount stays between 0 and 9999999, the same ceiling RemainingMaxMoney
			// uses; subtracting more than the balance leaves 0.
			int val = UnityUtility.Range(0, 9999999, value);
			// The shared change flag is raised only when the bounded amount actually differs.
			if(prev != val)
				AnimalData.changeFlag = true;
			money = val;
			xorMoney = val ^ keyMoney;
		}
	}
	public void AddMoney(int value)
	{
		bool plus = 0 < value;
		// Goes through the setter, so the result is bounded there; for example 9999000 plus 5000
		// stores 9999999.
		this.Money += value;
		if (this.IsPlayer && 0 < value)
		{
			// Only the player's positive gains can complete the Rich achievement, once the balance
			// reaches the fountain price.
			if (Money >= AreaData.GetFoutainPrice)
				CompleteAchievement(AchievementData.Kind.Rich);
			
			{
				// Passes the player's gain to the active non-player human in chunks of at most
				// 2000, with at most 11 passes. For example, 5000 becomes 2000, 2000 and 1000, and
				// the loop stops when add reaches 0. The recursive call is for a non-player, so it
				// does not re-enter this branch.
				int add = value;
				int stack = 10;
				while (0 <= stack)
				{
					HumanData you = WorldData.PeekActiveHuman();
					if (you != null)
					{
						if (!you.IsPlayer)
						{
							int mon = add;
							if (2000 < mon)
								mon = 2000;
							you.AddMoney(mon);
							add -= mon;
						}
					}
					else
						break;
					if (add <= 0)
						break;

					--stack;
				}
			}

			// The Gold achievement counter goes up by one per positive player gain, whatever the
			// amount.
			WorldData.Achievement.UpdateCount(AchievementData.Condition.Gold, 1);
			if (plus)
				testGoldBlink();
		}
		// 金の追加
		if (0 < value)
			AddEffectToTop("coin_1");
	}
	public int RemainingMaxMoney
	{
		get
		{
			// Headroom below the setter's 9999999 ceiling.
			return 9999999 - this.Money;
		}
	}

	#endregion

	public float SaleMagnitude
	{
		get
		{
			// Starts at 1 and adds the BusinessAcumen enchant value as a percentage: an enchant of
			// 15 gives 1.15.
			float mag = 1f;
			if (this.IsEquipEnchant)
			{
				float val = this.GetEnchantEffectValue(ItemType.BusinessAcumen);
				if (0 < val)
					mag += (val / 100f);
			}
			return mag;
		}
	}

	#region 活動状態

	public override bool IsRunning
	{
		get
		{
			// No one counts as running in the thermae area, whatever their action.
			if (this.NowArea == AreaName.area_thermae)
				return false;
			if (this.IsPlayer)
			{
				// The player runs only under automatic control while heading to a different area,
				// and not while dating or while viewing as a dead player's successor.
				if (!this.IsManual
					&& this.actionData.TargetArea != this.NowArea
					&& !this.IsDate
					&& !this.IsDeadViewPC
				)
				return true;
			}
			else
			if (this.IsChild
				&& this.actionData.Action == ActionData.ActionCode.FreeRandom
				&& this.actionData.TargetArea != this.NowArea
				&& !this.IsDate
				&& !this.IsDeadViewPC
			)
				return true;
			return false;
		}
	}

	#endregion


	#region 属性

	public override ProfileData.SexCode	Sex	{ get { return Profile.Sex; } }
	public override bool	IsFemale		{ get { return Profile.IsFemale; } }
	public override bool	IsMale			{ get { return Profile.IsMale; } }
	/// <summary>
	/// Gives the opposite sex, and Unknown when the profile is neither female nor male.
	/// </summary>
	public ProfileData.SexCode Isei	{ get { return IsFemale ? ProfileData.SexCode.Male : IsMale ? ProfileData.SexCode.Female : ProfileData.SexCode.Unknown; } }

	public bool IsTraveler	{ get { return Company == HumanData.Group.Traveler; } }
	public bool IsTemple	{ get { return (Company == HumanData.Group.Temple); } }
	public bool IsTempleCostume	{ get { return IsTemple || IsCostumeLicence(Group.Temple); } }
	// 聖騎士団、ストライカー聖騎士団
	public bool IsKnight { get { return (Company == HumanData.Group.Knight); } }
	public bool IsKnightCostume { get { return IsKnight || IsCostumeLicence(Group.Knight); } }
	public bool IsStriker
	{
		get { return (Company == HumanData.Group.Striker); }
	}
	public bool IsTopStriker
	{
		get
		{
			// Only members of the Striker group are checked, and either the leader or the
			// successor qualifies.
			if (IsStriker)
			{
				if (WorldData.Companys.Strikers.IsLeader(this)
					|| WorldData.Companys.Strikers.IsSuccessor(this)
				)
					return true;
			}
			return false;
		}
	}
	public bool IsStrikerCostume { get { return IsStriker || IsCostumeLicence(Group.Striker); } }
	public bool IsStrikerHome	{
		get
		{
			return AreaData.GetAreaType(HomeArea) == AreaData.AreaType.Striker;
		}
	}
	public bool IsGunner { get { return Company == HumanData.Group.Gunner; } }
	public bool IsGunnerCostume	{ get { return IsGunner || IsCostumeLicence(Group.Gunner); } }
	public bool IsFarmer { get { return Company == HumanData.Group.Farmer; } }
	public bool IsFarmerCostume	{ get { return IsFarmer || IsCostumeLicence(Group.Farmer); } }
	public bool IsRoyal
	{
		get
		{
			// The checks run from cheapest to most expensive, and the first match returns true.
			// The first is the person's own group, their being king, or a home area of King type.
			if (Company == HumanData.Group.Royal
				|| IsKing
				|| AreaData.GetAreaType(HomeArea) == AreaData.AreaType.King
			)
				return true;

			HumanData husband = GetHusband;
			if (husband != null && husband.IsKing)
				return true;

			// When a prince exists, the person is royal if they or their husband are the prince,
			// or if the prince is one of their parents.
			HumanData prince = WorldData.SaveData.KingData.PrinceData;
			if (prince != null)
			{
				if (prince.ManId == ManId
					|| (husband != null && prince.ManId == husband.ManId)
				)
					return true;

				List<uint> parents = Profile.Parents;
				if (parents != null && parents.Count > 0)
				{
					foreach (uint mid in parents)
					{
						// Zero entries in the parents list are skipped, so an empty slot can never
						// match a prince id.
						if (mid != 0 && prince.ManId == mid)
							return true;
					}
					// Only tried when the parents list is non-empty.
					if (isChildOfPrinceElderBrother(prince))
						return true;
				}
				if (husband != null)
				{
					parents = husband.Profile.Parents;
					if (parents != null)
					{
						foreach (uint mid in parents)
						{
							if (mid != 0 && prince.ManId == mid)
								return true;
						}
					}
				}
			}

			// Before the coronation, any child of the living king also counts.
			if (!WorldData.SaveData.KingData.IsCoronation)
			{
				HumanData king = WorldData.SaveData.KingData.Data;
				if (king != null && king.IsLiving)
				{
					List<uint> children = king.Profile.Children;
					if (children != null && children.Count > 0)
					{
						foreach (uint mid in children)
						{
							if (mid == ManId)
								return true;
						}
					}
				}
			}
			return false;
		}
	}
	public bool IsRoyalCostume { get { return IsRoyal || IsCostumeLicence(Group.Royal); } }

	public bool IsAdult { get { return Profile.IsAdult; } }
	public bool IsChild { get { return Profile.IsChild; } }
	public bool IsStudent { get { return Profile.IsStudent; } }
	public bool IsToddler { get { return Profile.IsToddler; } }
	public bool IsBaby
	{
		get
		{
			// PvP enemies never count as babies, whatever their profile says.
			if (this.IsEnemyPvP)
				return false;

			// Hidden humans count as babies unless they are fetuses, without consulting the
			// profile.
			if (this.IsHide)
				return !IsFetus;

			return Profile.IsBaby;
		}
	}
	public bool IsFetus { get { return Profile.IsFetus; } }
	public bool IsYoung { get { return Profile.IsYoung; } }
	public bool IsOld { get { return Profile.IsOld; } }
	public bool IsPrime { get { return Profile.IsPrime; } }

	public string AgeLevelText { get { return Profile.AgeLevelText; } }

	#endregion
	#region 死亡

	/// <summary>
	/// Set only on the player object that took over from a dead player through SetDeadPlayer.
	/// </summary>
	public bool IsDeadViewPC { get { return IsPlayer && deadPlayer != null; } }

	public HumanData GetDeadPlayer { get { return IsDeadViewPC ? deadPlayer.Data : null; } }

	public void	SetDeadPlayer(HumanData deadPC)
	{
		// Calls for a dead non-player do nothing; only a dead player's control is handed to this
		// human.
		if (deadPC.IsPlayer)
		{
			AnimalData.changeFlag = true;
			deadPlayer = new ManID(deadPC);

			// This human becomes the player id in the save data. The current action is reset so
			// leftover automatic behaviour does not carry over.
			WorldData.SaveData.PlayerId = this.ManId;
			this.ResetAction();

			AreaName deadArea = deadPC.NowArea;
			// The current area is saved only when the successor stands in a different area from
			// where the player died. The scene is reloaded in either case.
			if (!NowArea.IsEqual(deadArea))
			{
				WorldData.ResetWaitDraw();
				WorldData.SaveCurrentAreaName(this.NowArea);
			}
			WorldData.LoadCurrentAreaScene();

			this.setDisableSimleSavePC();
		}
	}

	public HumanData ScanNextPC()
	{
		// The successor search order is: living children, brothers, a living husband, parents, the
		// first eligible friend, any eligible non-traveller, and finally any eligible human. Each
		// list skips fetuses and babies.
		HumanData you = this.scanNextPCbyList(this.Profile.Children);
		if (you == null)
		{
			you = this.scanNextPCbyList(this.Profile.Brothers);
			if (you == null)
			{
				you = this.GetHusband;
				if (you != null && !you.IsLiving)
					you = null;
				if (you == null)
				{
					// Reads profData directly; the Profile getter called at the top of this method
					// has already refilled the cache that Kill cleared.
					you = this.scanNextPCbyList(this.profData.Parents);
					if (you == null && you == null)
					{
						if (this.ListFriends != null)
						{
							for (int i = 0; i < this.ListFriends.Length; ++i)
							{
								if (this.ListFriends[i].Data != null)
								{
									HumanData human = this.ListFriends[i].Data.GetHuman;
									if (human != null && human.IsLiving && !human.IsFetus && !human.IsBaby)
									{
										you = human;
										break;
									}
								}
							}
						}
						// The registry fallback first prefers a non-traveller. The second pass at
						// 552 accepts travellers too, so a successor is found whenever any living
						// non-baby, non-PvP human exists.
						if (you == null && WorldData.Companys.DictHumans != null)
						{
							foreach (var data in WorldData.Companys.DictHumans.Values)
							{
								if (data.IsLiving && !data.IsEnemyPvP && !data.IsFetus
									&& !data.IsBaby && !data.IsTraveler
								)
								{
									you = data;
									break;
								}
							}
							if (you == null)
							{
								foreach (var data in WorldData.Companys.DictHumans.Values)
								{
									if (data.IsLiving && !data.IsEnemyPvP && !data.IsFetus
										&& !data.IsBaby
									)
									{
										you = data;
										break;
									}
								}
							}
						}
					}
				}
			}
		}
		return you;
	}

	public void CancelQuestAchievement(MasterQuest qData)
	{
		if (this.IsPlayer && qData != null)
		{
			var need = qData.NeedAchievement;
			var reward = qData.RewardAchievement;
			// Achievements are only revoked when the need and reward lists have the same length.
			// Only positions whose needed and rewarded kinds match, and whose reward is completed,
			// are cancelled.
			if (need != null && need.Count > 0 && reward != null && reward.Count > 0
				&& need.Count == reward.Count
			)
			{
				for (int i = 0; i < need.Count; ++i)
				{
					if (need[i] == reward[i]
						&& WorldData.Achievement.IsCompleted(reward[i])
					)
						WorldData.Achievement.Cancel(reward[i]);
				}
			}
		}
	}

	protected void clearDeadQuestPC(uint dead)
	{
		if (this.IsPlayer)
		{
			var list = this.ListCurrentQuest;
			if (list != null && list.Count > 0)
			{
				// Iterates backwards so that RemoveAt does not shift entries that have not been
				// visited yet.
				for (int i = list.Count-1; i >= 0; --i)
				{
					var you = list[i].Owner;
					if (you != null && you.IsHuman)
					{
						// dead == 0 acts as a sweep: every quest whose human owner is no longer
						// living is dropped. Otherwise only quests owned by that animal id are
						// dropped.
						if (you.AnimalId == dead
							|| (dead == 0 && !you.IsLiving)
						)
						{
							CancelQuestAchievement(list[i].GetMaster);
							list.RemoveAt(i);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// 死亡の責任者が自分自身
	/// </summary>
	public void Kill()
	{
		// The home area is read before any of the teardown below runs. It is used at the end to
		// free the house.
		AreaName home = this.HomeArea;

		AnimalData.changeFlag = true;
		setDisableSimleSavePC();

		// Before the game start date, equipment retrieval and the successor and quest handling are
		// skipped; profile death and world removal still happen.
		if (!WorldData.SaveData.Today.IsBeforeStart)
			RetrieveEquips();

		this.Profile.Kill(WorldData.SaveData.Today);
		// Clears the cache so the next Profile read fetches the profile again.
		this.profData = null;

		if (!WorldData.SaveData.Today.IsBeforeStart)
		{
			if (this.IsPlayer)
			{
				// If no successor is found, the dead player is not replaced here.
				HumanData next = this.ScanNextPC();
				if (next != null)
					next.SetDeadPlayer(this);
			}
			else
			{
				HumanData pc = WorldData.PlayerData;
				// When an NPC dies, the player's quests owned by that NPC are removed and their
				// paired achievements are reverted.
				if (pc != null)
					pc.clearDeadQuestPC(this.ManId);
			}
		}

		WorldData.DungeonPartys.GoneDungeon(this);
		WorldData.Companys.KillData(this);
		WorldData.DeleteCurrentAreaAnimals(this);
		WorldData.EraseAnimalView(this);

		WorldData.PushFreeHouse(home, this);
	}

	private HumanData scanNextPCbyList(List<uint> list)
	{
		if (list != null && list.Count > 0)
		{
			foreach (uint mid in list)
			{
				// FindLifeHuman is used for each id, and the first one found that is neither a
				// fetus nor a baby is returned, so list order decides priority.
				HumanData human = WorldData.FindLifeHuman(mid);
				if (human != null)
				{
					if (!human.IsFetus && !human.IsBaby)
						return human;
				}
			}
		}
		return null;
	}
	#endregion
	#region 結婚

	public bool IsMarriaged	{ get { return Profile.IsMarriaged; } }
	/// <summary>
	/// True while fewer than GameDate.LimitDay days have passed since the marriage day; a missing
	/// marriage day counts as not new.
	/// </summary>
	public bool IsNewMarriage { get { return IsMarriaged && Familys.MarriageDay != null && GameDate.DiffDay(Familys.MarriageDay, WorldData.SaveData.Today) < GameDate.LimitDay; } }
	private bool isWeddingInfo(WeddingData.Info wed)
	{
		// Both partners must be set; a schedule entry with one missing never matches.
		if (wed != null && wed.Male != null && wed.Female != null)
		{
			if (wed.Male.ManId == this.ManId || wed.Female.ManId == this.ManId)
				return true;
		}
		return false;
	}
	public bool IsTodayWedding		{ get { return isWeddingInfo(WorldData.WeddingSchedules.Today); } }
	public bool IsTomorrowWedding	{ get { return isWeddingInfo(WorldData.WeddingSchedules.Tomorrow); } }

	public bool IsSingle { get { return !IsMarriaged; } }

	public uint FamilyId { get { return Profile.CurrentFamilyId; } }
	public uint ParentsHomeId { get { return Profile.OldFamilyId; } }
	#endregion
	#region 友達
	// 友達の上限を返す
	protected override int limitFriendCount
	{
		get
		{
			if (this.IsPlayer)
				return UnityUtility.Range(limitFriendCountDefaultPC, LimitFriendCountMaxPC, CountItem(4021) + limitFriendCountDefaultPC);
			else
				return limitFriendCountDefaultNPC;
		}
	}

	#endregion
	#region しごとポイント

	public EarnedPoints	JobPoint	{ get { return jobPoint; } }
	public int JobPointLocal	{ get { return jobPoint == null ? 0 : jobPoint.Local; } }
	public int JobPointTotal	{ get { return jobPoint == null ? 0 : jobPoint.Total; } }
	public float JobPointMagnitude
	{
		get
		{
			// The base is 1, plus 0.2 for the agriculture talent, plus the BoostJobPoint enchant
			// as a percentage. Agriculture with a 30 enchant gives 1.5.
			float mag = 1f;
			if (IsAgriculture)
				mag += 0.2f;

			if (this.IsEquipEnchant)
			{
				float val = this.GetEnchantEffectValue(ItemType.BoostJobPoint);
				if (0 < val)
					mag += (val / 100f);
			}

			return mag;
		}
	}

	public int AddJobPoint(int add, bool test = false)
	{
		// Only adults with a point record earn points; everyone else gets 0 and nothing is stored.
		if (this.IsAdult && jobPoint != null)
		{
			// The raw amount is scaled by JobPointMagnitude first, so 50 with magnitude 1.2
			// becomes 60.
			add = UnityUtility.FloatToInt(UnityUtility.MultipleFloat(JobPointMagnitude, add));
			// Keeps the local total at or below 99999: with Local at 99950, a scaled 60 becomes
			// 49. Only the upper bound is enforced.
			if (jobPoint.Local + add > 99999)
				add = 99999 - jobPoint.Local;
			// With test set, nothing is stored, but the scaled and capped amount is still
			// returned, so callers can preview a gain.
			if (!test && jobPoint.AddPoint(add))
			{
				AnimalData.changeFlag = true;
				if (0 < add)
				{
					if (this.IsPlayer)
					{
						testPointBlink(MasterQuest.RewardType.Job);
						HumanData npc = WorldData.PeekActiveHuman();
						// The player's already-scaled gain is mirrored to the active non-player
						// human. That call applies the NPC's own magnitude again and does not
						// mirror further, because the NPC is not the player.
						if (npc != null && !npc.IsPlayer)
							npc.AddJobPoint(add, false);
					}
					AddEffectToTop("uppoint");
				}
			}
			return add;
		}
		return 0;
	}

	public int AddJobPoint(JobPointData.Type type)
	{
		return AddJobPoint(JobPointData.Value(type));
	}

	public EarnedPoints	ExplorePoint	{ get { return explorePoint; } }
	public int ExplorePointLocal	{ get { return explorePoint == null ? 0 : explorePoint.Local; } }
	public int ExplorePointTotal	{ get { return explorePoint == null ? 0 : explorePoint.Total; } }

	public bool AddExplorePoint(int add, bool inchiki = true)
	{
		if (explorePoint != null)
		{
			if (!IsPlayer)
			{
				// Non-players get double explore points unless inchiki is passed as false; the
				// doubling happens before the 99999 cap.
				if (inchiki)
					add *= 2;
			}
			if (explorePoint.Local + add > 99999)
				add = 99999 - explorePoint.Local;
			if (explorePoint.AddPoint(add))
			{
				AnimalData.changeFlag = true;
				if (this.IsPlayer && 0 < add)
					testPointBlink(MasterQuest.RewardType.Explore);
				return true;
			}
		}
		return false;
	}
	public EarnedPoints	SchoolPoint	{ get { return schoolPoint; } }
	public int SchoolPointLocal	{ get { return schoolPoint == null ? 0 : schoolPoint.Local; } }
	public int SchoolPointTotal	{ get { return schoolPoint == null ? 0 : schoolPoint.Total; } }

	public bool AddSchoolPoint(int add)
	{
		// Only students with a point record can earn school points; the local total is capped at
		// 99999 in the same way.
		if (this.IsStudent && schoolPoint != null)
		{
			if (schoolPoint.Local + add > 99999)
				add = 99999 - schoolPoint.Local;
			if (schoolPoint.AddPoint(add))
			{
				AnimalData.changeFlag = true;
				if (this.IsPlayer && 0 < add)
					testPointBlink(MasterQuest.RewardType.School);
				return true;
			}
		}
		return false;
	}

	public WinLossRecord	MatchPointLocal	{ get { return matchPointLocal; } }
	public WinLossRecord	MatchPointTotal	{ get { return matchPointTotal; } }
	public WinLossRecord.ResultCode MatchResult { get { return MatchPointLocal.Result; } }

	/// <summary>
	/// 勝抜き戦の順位をポイント化
	/// </summary>
	/// <returns>The match point.</returns>
	public int	TournamentWinPoint
	{
		get
		{
			// 前回までの成績優先
			int old = WorldData.PeekLocalMatchOld(this.ManId);
			if (old != 0)
				return old;

			// 順位100+勝抜き数
			int winpoint = (int)this.MatchResult * 100 + this.MatchPointLocal.Win;
			// 獲得経験値は5桁までに抑える
			int expoint = this.ExplorePointLocal;
			if (expoint >= 100000)
				expoint = 99999;
			int point = winpoint * 100000 + expoint;

			return point;
		}
	}

	public int TournamentWinPointForChoose
	{
		get
		{
			int all = matchPointTotal.All;
			int win = matchPointTotal.Win;
			// The win rate is in thousandths: 7 wins out of 10 gives 700, and no matches give 0.
			// Multiplying by 10000 puts it ahead of the win count, so 7 of 10 packs to 7000007.
			int rate = all != 0 ? (int)((float)win / (float)all * 1000f) : 0 ; 
			int point = rate * 10000 + win;
			return point;
		}
	}
	public int LeagueWinPoint
	{
		get
		{
			// Packs local wins weighted ten to one against local matches, then local wins, then
			// total wins, in two-digit slots. For example, 3 local wins from 5 matches with 12
			// total wins gives 35, then 3503, then 350312.
			int point = (this.MatchPointLocal.Win * 10 + this.MatchPointLocal.All);
			point = point * 100 + this.MatchPointLocal.Win;
			point = point * 100 + MatchPointTotal.Win;
			return point;
		}
	}

	public bool IsMatchWinner
	{
		get
		{
			// Result codes not listed here, such as entry states, make both this and IsMatchLoser
			// false.
			switch (this.MatchPointLocal.Result)
			{
			case WinLossRecord.ResultCode.FirstWin:
			case WinLossRecord.ResultCode.SecondWin:
			case WinLossRecord.ResultCode.SemifinalWin:
			case WinLossRecord.ResultCode.Champion:
				return true;
			}
			return false;
		}
	}
	public bool IsMatchLoser
	{
		get
		{
			switch (this.MatchPointLocal.Result)
			{
			case WinLossRecord.ResultCode.FirstLose:
			case WinLossRecord.ResultCode.SecondLose:
			case WinLossRecord.ResultCode.SemifinalLose:
			case WinLossRecord.ResultCode.FinishSecond:
				return true;
			}
			return false;
		}
	}

	public void MatchEntry()
	{
		AnimalData.changeFlag = true;
		matchPointLocal.Entry();
		setDisableSimleSavePC();
	}
	public void SkipEntryForSeed()
	{
		AnimalData.changeFlag = true;
		matchPointLocal.Seed();
		setDisableSimleSavePC();
	}

	public void IncWin()
	{
		setDisableSimleSavePC();
		AnimalData.changeFlag = true;
		// Both the all-time and the current-event records are updated together. Only real player
		// wins, not data built while generating the initial world, advance the achievement
		// counter.
		matchPointTotal.IncWin();
		matchPointLocal.IncWin();
		if (this.IsPlayer && !WorldData.IsMakingInitialData)
			WorldData.Achievement.UpdateCount(AchievementData.Condition.MatchWin, 1);
	}
	public void IncLose()
	{
		AnimalData.changeFlag = true;
		matchPointTotal.IncLoss();
		matchPointLocal.IncLoss();
		setDisableSimleSavePC();
	}

	#endregion
	#region 外見・性格

	public override	AppearanceData	Appearance { get { return Profile.Appearance; } }
	public AppearanceData.SkinColors SkinColor { get { return Profile.SkinColor; } }
	public int Eyes { get { return Profile.Eyes; } }
	public int Eyebrow { get { return Profile.Eyebrow; } }
	public int Mouth { get { return Profile.Mouth; } }
	public int OriginalHairColor { get { return Profile.OriginalHairColor; } }
	public int CustomHairColor { get { return Profile.CustomHairColor; } }
	public AppearanceData.HairType HairStyle { get { return Profile.HairStyle; } }
	public AppearanceData.BeardType CurrentBeard { get { return Profile.CurrentBeard; } }

	public bool ChangeSkinColor(AppearanceData.SkinColors skinColor)	{ return Profile.ChangeSkinColor(skinColor); }
	public bool ChangeEyes(int eyes)					{ return Profile.ChangeEyes(eyes); }
	public bool ChangeEyebrow(int eyebrow)				{ return Profile.ChangeEyebrow(eyebrow); }
	public bool ChangeMouth(int mouth)					{ return Profile.ChangeMouth(mouth); }
	public bool ChangeHairColor(int hColor)				{ return Profile.ChangeHairColor(hColor); }
	public bool ChangeHairStyle(AppearanceData.HairType hType)	{ return Profile.ChangeHairStyle(hType); }
	public bool ChangeBeard(AppearanceData.BeardType newBeard)	{ return Profile.ChangeBeard(newBeard); }




	//   ===  才能 ===
	public NativeAbility TalentsData { get { return talentsData; } }
	private	NativeAbility.Talent randomTalent	{ get { return talentsData.RandomTalent; } }
	public	string	GetFortuneTalentString		{ get { return talentsData.GetFortuneString; } }
	public bool	IsAgility						{ get { return talentsData.IsAgility; } }
	public bool	IsStrength						{ get { return talentsData.IsStrength; } }
	public bool	IsSpirit						{ get { return talentsData.IsSpirit; } }

	/// <summary>
	/// 才能のあるパラメータの経験値を2割増やす
	/// </summary>
	/// <returns>The exp boost3 s.</returns>
	/// <param name="exp">Exp.</param>
	public int	GetExpBoost3S(AnimalData.ParamCode code, int exp)
	{
		bool hit = false;
		switch (code)
		{
		case ParamCode.Agility:		hit = IsAgility;	break;
		case ParamCode.Strength:	hit = IsStrength;	break;
		case ParamCode.Spirit:		hit = IsSpirit;		break;
		}
		// Adds 20% using integer division, so fractions are dropped: 17 becomes 17 + 34 / 10 = 20.
		if (hit)
			return exp + exp * 2 / 10;
		return exp;
	}
	public bool	IsCharisma						{ get { return talentsData.IsCharisma; } }
	public bool	IsLucky							{ get { return talentsData.IsLucky; } }

	public bool	IsAgriculture					{ get { return talentsData.IsAgriculture; } }

	/// <summary>
	/// 才能判定可能かどうか
	/// </summary>
	public bool IsEnableTalent { get { return talentsData.IsEnable; } }

	//   === パーソナリティ ===
	public PersonalityData Personality { get { return personality; } }
	public bool SetPersonality(PersonalityData pd) { return personality.Copy(pd); }

	public string PersonalityLabel { get { return personality.ToString; } }
	public bool IsPositive	{ get { return personality.IsPositive; } }
	public bool IsDiligence	{ get { return personality.IsDiligence; } }
	public bool IsGentle	{ get { return personality.IsGentle; } }
	public bool IsPassive	{ get { return personality.IsPassive; } }
	public bool IsInactive	{ get { return personality.IsInactive; } }
	public bool IsCruel		{ get { return personality.IsCruel; } }

	public bool IsGentle3 { get { return personality.GentleValue == 3; } }
	public bool IsGentle2 { get { return personality.GentleValue == 2; } }
	public bool IsGentle1 { get { return personality.GentleValue == 1; } }
	public bool IsGentle0 { get { return personality.GentleValue == 0; } }
	/// <summary>
	/// A gentleness value of 2 or more counts as positive; IsGentleNeg covers the rest.
	/// </summary>
	public bool IsGentlePos { get { return 2 <= personality.GentleValue; } }
	public bool IsGentleNeg { get { return personality.GentleValue < 2; } }

	public int PositiveValue	{ get { return personality.PositiveValue; } }
	public bool IsPositive3	{ get { return personality.IsPositive3; } }
	public bool IsPositive2	{ get { return personality.IsPositive2; } }
	public bool IsPositive1	{ get { return personality.IsPositive1; } }
	public bool IsPositive0	{ get { return personality.IsPositive0; } }

	public int DiligenceValue	{ get { return personality.DiligenceValue; } }
	public bool IsDiligent3	{ get { return personality.IsDiligent3; } }
	public bool IsDiligent2	{ get { return personality.IsDiligent2; } }
	public bool IsDiligent1	{ get { return personality.IsDiligent1; } }
	public bool IsDiligent0	{ get { return personality.IsDiligent0; } }
	public bool IsDiligentPos	{ get { return 2 <= personality.DiligenceValue; } }
	public bool IsDiligentNeg	{ get { return personality.DiligenceValue < 2; } }

	public bool IsRivalCharacter
	{
		get
		{
			// A rival needs positive and diligence values of at least 2 together with a gentleness
			// value of at most 1.
			if (personality.PositiveValue >= 2
				&& personality.DiligenceValue >= 2
				&& personality.GentleValue <= 1
			)
				return true;
			else
				return false;
		}
	}

	public void UseToyA()
	{
		personality.UseToyA();
	}
	public void UseToyB()
	{
		personality.UseToyB();
	}
	public void UseToyC()
	{
		personality.UseToyC();
	}
	public void UseToyD()
	{
		personality.UseToyD();
	}

	public bool TestChangeDiscussion
	{
		get { return personality.TestChangeDiscussion; }
	}
	public bool TestApprovalOrDisapproval
	{
		get { return personality.TestApprovalOrDisapproval; }
	}

	#endregion
	#region 所属

	public static string GetGroupName(HumanData.Group group)
	{
		switch (group)
		{
		case HumanData.Group.Knight: return SystemText.CompanyKnight.GetText();
		case HumanData.Group.Striker: return SystemText.CompanyStriker.GetText();
		case HumanData.Group.Gunner: return SystemText.CompanyGunner.GetText();
		case HumanData.Group.Farmer: return SystemText.CompanyFarmer.GetText();
		case HumanData.Group.School: return SystemText.CompanySchool.GetText();
		}
		// Groups other than the five listed, such as Royal, Temple or Traveler, have no name here
		// and return null.
		return null;
	}

	/// <summary>
	/// The group is stored as a byte in hcg and cast back on every read.
	/// </summary>
	private HumanData.Group	companyGroup	{ get { return (HumanData.Group)hcg; } }
	public	HumanData.Group	Company
	{
		get
		{
			return companyGroup;
		}
		set
		{
			// Assigning the current group again does nothing. A real change resets the rank to -1
			// and reloads a visible model, and it can complete the Royal achievement for the
			// player outside initial data generation.
			if (this.companyGroup != value)
			{
				AnimalData.changeFlag = true;
				hcg = (byte)value;
				companyRank = -1;
				if (this.IsView)
					this.ViewObject.ReloadModel();
				if (this.companyGroup == HumanData.Group.Royal
					&& this.IsPlayer
					&& !WorldData.IsMakingInitialData
				)
					CompleteAchievement(AchievementData.Kind.Royal);
				setDisableSimleSavePC();
			}
		}
	}

	public CompanyLeaders.Groups	LeadersGroup { get { return CompanyLeaders.ConvertGroup(companyGroup); } }

	#region 所属ランク

	/// <summary>
	/// 所属中の序列
	/// </summary>
	public int Rank
	{
		get
		{
			return companyRank;
		}
		set
		{
			AnimalData.changeFlag = true;
			// Stored as sbyte, so values outside -128..127 wrap; -1 is the value the Company
			// setter leaves after a group change.
			companyRank = (sbyte)value;
		}
	}

	#endregion

	#endregion
}
