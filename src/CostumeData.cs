/*
 * Works out which costume a character wears and turns that costume into model, texture and
 * accessory data. Each instance holds only the equipped costume item id, and saving or loading
 * writes or reads it as a single uint. The lookup table is loaded once on first use and shared by
 * all instances. It is a nested dictionary keyed by job, then sex, then marital status, then
 * situation, and its leaves are costume ids stored as strings. Every lookup maps the character to
 * a job key, walks the table one level at a time and returns 0 as soon as a level is missing.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class CostumeData
{
	/// <summary>
	/// Item id of the equipped costume, where 0 means none. It is the only value that SaveToStream
	/// writes and LoadFromStream restores.
	/// </summary>
	private uint current;

	/// <summary>
	/// Static and excluded from serialization, so it is shared by all instances and never stored in
	/// save data. It is filled again from the resource the first time costumeData is read.
	/// </summary>
	[NonSerialized]
	private static Dictionary<string, object> jsonCostume;


	// 現在のコスチュームItemID
	public uint Current => current;

	// 現在のコスチュームのデータ
	public MasterItem Item => Master.GetItemRecord(current);


	public CostumeData(uint equip)
	{
		current = equip;
	}

	// ItemIDからコスチュームIDを取得
	public static uint GetItemCostumeId(uint itemId, ProfileData.SexCode sex)
	{
		return GetItemCostumeId(Master.GetItemRecord(itemId), sex);
	}

	// ItemIDからコスチュームIDを取得
	public static uint GetItemCostumeId(MasterItem item, ProfileData.SexCode sex)
	{
		// Only items with the Bag attribute and the Costume type qualify. A null record or any
		// other item gives 0, which every caller in this class treats as no costume.
		if (item != null && item.Attribute == ItemAttribute.Bag && item.Type == ItemType.Costume)
		{
			// A Female sex code reads EffectValue2 and any other sex code reads EffectValue, so
			// one item can dress each sex in a different costume.
			return (uint)(sex == ProfileData.SexCode.Female ? item.EffectValue2 : item.EffectValue);
		}

		return 0;
	}

	// ItemIDからコスチュームを取得
	public static MasterCostume GetItemCostume(MasterItem item, ProfileData.SexCode sex)
	{
		uint id = GetItemCostumeId(item, sex);

		// An id of 0 skips the record lookup and gives null.
		return id == 0 ? null : Master.GetCostumeRecord(id);
	}

	// 現在のコスチュームからコスチュームIDを取得
	public uint ItemCostumeId(ProfileData.SexCode sex)
	{
		// Goes through Item, so if current is 0 or is not a costume item the result is 0.
		return GetItemCostumeId(Item, sex);
	}

	// 現在のコスチュームからコスチュームを取得
	public MasterCostume ItemCostume(ProfileData.SexCode sex)
	{
		return GetItemCostume(Item, sex);
	}


	// すべて小文字
	private enum keyJob
	{
		/// <summary>
		/// Member names are turned into table keys with ToString, exactly as written. Renaming or
		/// recasing a member of keyJob, keyMarry or keyArea changes which table entry is read.
		/// </summary>
		king,		// 王位
		child,		// 王族の子
		knight,		// 騎士団
		striker,	// 打撃団
		gunner,		// 砲撃団
		farmer,		// 開拓団
		temple,		// 神殿
		traveler,	// 商人連
		people,		// 民
		baby,		// 赤ん坊
		steward1,	// 執事「パメラ」
		steward2,	// 執事「デリック」
		royal,		// 貴族
		imu,		// イム
	};

	private enum keyMarry
	{
		elder,
		marriaged,
		single,
	};

	private enum keyArea
	{
		white,
		black,
		ddwin,
		ddhome,
		naked,
		home,
		normal,
	};

	/// <summary>
	/// Loads the table lazily. If the loader returns null, the field stays null and the load is
	/// tried again on the next access, while every caller returns 0 for that call.
	/// </summary>
	private static Dictionary<string, object> costumeData => jsonCostume ?? (jsonCostume = ResourceLoad.Json("CostumeData"));


	/// <summary>
	/// Maps a save slot's job title to a table key. Titles that are not listed fall to people, and
	/// the Baby title maps to child because no baby key is produced here.
	/// </summary>
	private keyJob getKeyJob(JobTitle.Index job)
	{
		switch (job)
		{
			case JobTitle.Index.BeforeKing:
			case JobTitle.Index.King:
			return keyJob.king;

			case JobTitle.Index.KingSuccessor:
			case JobTitle.Index.KingHusband:
			case JobTitle.Index.KingChild:
			case JobTitle.Index.KingHusbandOld:
			case JobTitle.Index.KingChildOld:
			return keyJob.royal;

			case JobTitle.Index.PriestMaster:
			case JobTitle.Index.Priest:
			case JobTitle.Index.MikoMaster:
			case JobTitle.Index.Miko:
			return keyJob.temple;

			case JobTitle.Index.KnightCaptain:
			case JobTitle.Index.KnightHeavy:
			case JobTitle.Index.KnightLight:
			return keyJob.knight;

			case JobTitle.Index.StrikerCaptain:
			case JobTitle.Index.StrikerLeader:
			case JobTitle.Index.Striker:
			case JobTitle.Index.StrikerHonorary:
			return keyJob.striker;

			case JobTitle.Index.GunnerMaster:
			case JobTitle.Index.GunnerLeader:
			case JobTitle.Index.Gunner:
			return keyJob.gunner;

			case JobTitle.Index.FarmerLeader:
			case JobTitle.Index.FarmerSubLeader:
			case JobTitle.Index.FarmerCaretakers:
			case JobTitle.Index.FarmerAdmin:
			return keyJob.farmer;

			case JobTitle.Index.Traveler:
			return keyJob.traveler;

			case JobTitle.Index.Student:
			case JobTitle.Index.Toddler:
			case JobTitle.Index.Baby:
			return keyJob.child;

			default:
				return keyJob.people;
		}
	}

	/// <summary>
	/// Uses only the group and a king flag, so Unknown always maps to child. Royals get king
	/// whenever isKing is set, with no coronation check.
	/// </summary>
	private keyJob getKeyJob(HumanData.Group company, bool isKing)
	{
		switch (company)
		{
			case HumanData.Group.Royal:
			if (isKing) {
				return keyJob.king;
			} else {
				return keyJob.royal;
			}

			case HumanData.Group.Temple:
			return keyJob.temple;

			case HumanData.Group.Knight:
			return keyJob.knight;

			case HumanData.Group.Striker:
			return keyJob.striker;

			case HumanData.Group.Gunner:
			return keyJob.gunner;

			case HumanData.Group.Farmer:
			return keyJob.farmer;

			case HumanData.Group.Traveler:
			return keyJob.traveler;

			case HumanData.Group.School:
			return keyJob.child;

			case HumanData.Group.Unknown:
			return keyJob.child;
			
			default:
			return keyJob.people;
		}
	}

	/// <summary>
	/// Unlike the group overload, king also needs the coronation to have happened, and Unknown
	/// humans who are babies get baby. A steward outside the two listed companies falls out of the
	/// switch, and an animal that is not human, steward or Imu both reach the final return of baby.
	/// </summary>
	private keyJob getKeyJob(AnimalData ad)
	{
		if (ad.IsHuman)
		{
			HumanData man = ad.GetHuman;

			switch (man.Company)
			{
				case HumanData.Group.Royal:
				if (man.IsKing && WorldData.SaveData.KingData.IsCoronation)
				{
					return keyJob.king;
				}
				else
				{
					return keyJob.royal;
				}

				case HumanData.Group.Temple:
				return keyJob.temple;

				case HumanData.Group.Knight:
				return keyJob.knight;

				case HumanData.Group.Striker:
				return keyJob.striker;

				case HumanData.Group.Gunner:
				return keyJob.gunner;

				case HumanData.Group.Farmer:
				return keyJob.farmer;

				case HumanData.Group.Traveler:
				return keyJob.traveler;

				case HumanData.Group.School:
				return keyJob.child;

				case HumanData.Group.Unknown:
				if (man.IsBaby)
				{
					return keyJob.baby;
				}
				else
				{
					return keyJob.child;
				}

				default:
				return keyJob.people;
			}
		}
		else if (ad.IsSteward)
		{
			switch (ad.GetSteward.Company)
			{
			case StewardData.Group.Tavern:
				return keyJob.steward1;
			case StewardData.Group.Library:
				return keyJob.steward2;
			}
		}

		else if (ad.IsImu)
		{
			return keyJob.imu;
		}

		return keyJob.baby;
	}

	private bool testWhiteDress(HumanData man)
	{
		// True only while the person is in a marriage event and is the male or female partner of
		// today's wedding. Others at the event get false.
		if (man.CurrentEvent == ScheduleSystem.EventLabel.MarriagePartA ||
		    man.CurrentEvent == ScheduleSystem.EventLabel.MarriagePartB)
		{
			WeddingData.Info weding = WorldData.WeddingSchedules.Today;

			if (weding != null)
			{
				if ((weding.Male != null && weding.Male.ManId == man.ManId) ||
				    (weding.Female != null && weding.Female.ManId == man.ManId))
				{
					return true;
				}
			}
		}

		return false;
	}

	private bool testBlackDress(HumanData man)
	{
		if (man.CurrentEvent == ScheduleSystem.EventLabel.Funeral)
		{
			return true;
		}

		return false;
	}

	private bool testDDcampion(HumanData man)
	{
		// The tournament winner wears the champion set at all times except during the
		// DragonDropCup2 event.
		if (man.CurrentEvent != ScheduleSystem.EventLabel.DragonDropCup2 &&
		    WorldData.Companys.DDCup.TournamentWinner != null &&
		    WorldData.Companys.DDCup.TournamentWinner.ManId == man.ManId)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Returns the sex-level dictionary for a job, or null if the table, the job key or the sex key
	/// is missing.
	/// </summary>
	private Dictionary<string, object> getJobCostume(keyJob group, ProfileData.SexCode sexCode, string name)
	{
		Dictionary<string, object> jsonData = costumeData;

		if (jsonData != null)
		{
			string jobKey = group.ToString();

			if (jsonData.ContainsKey(jobKey))
			{
				Dictionary<string, object> groupData = (Dictionary<string, object>)jsonData[jobKey];
				string genderKey = sexCode.ToString();

				if (groupData.ContainsKey(genderKey))
				{
					return (Dictionary<string, object>)groupData[genderKey];
				}
			}
		}

		return null;
	}

	private string getMarryKey(HumanData man)
	{
		// Age is checked before marriage, so a married person past prime reads the elder branch.
		if (man.Profile.IsOverPrime)
		{
			return keyMarry.elder.ToString();
		}
		else if (man.IsMarriaged)
		{
			return keyMarry.marriaged.ToString();
		}

		return keyMarry.single.ToString();
	}

	#region "自動変更"

	/// <summary>
	/// A flags enum, so Environment and Event can be combined. Environment gates the hot spring
	/// change, and Event gates the wedding and funeral changes.
	/// </summary>
	[Flags]
	public enum AutoChangeType
	{
		None = 0x00,
		Environment = 0x01,
		Event = 0x02,
	}

	private bool checkEnvironmentCostumeChange(HumanData man, AutoChangeType type)
	{
		return (type & AutoChangeType.Environment) != 0;
	}

	private bool checkEventCostumeChange(HumanData man, AutoChangeType type)
	{
		return (type & AutoChangeType.Event) != 0;
	}

	private bool isThermaeChange(HumanData man, AutoChangeType type)
	{
		return checkEnvironmentCostumeChange(man, type) &&
		       man.NowArea == AreaData.ThermaeArea;
	}

	private bool isWhiteDressChange(HumanData man, AutoChangeType type)
	{
		return checkEventCostumeChange(man, type) &&
		       testWhiteDress(man);
	}

	private bool isBlackDressChange(HumanData man, AutoChangeType type)
	{
		return checkEventCostumeChange(man, type) &&
		       testBlackDress(man);
	}

	/// <summary>
	/// For example, a champion who has arrived home gets ddhome, and a champion outside gets ddwin.
	/// Everyone else gets home or normal.
	/// </summary>
	private string outsideInsideAutoChange(HumanData man)
	{
		// 帰宅イベントイベント
		if (man.IsArrivedHome)
		{
			if (testDDcampion(man))
			{
				return keyArea.ddhome.ToString();
			}
			else
			{
				return keyArea.home.ToString();
			}
		}
		else
		{
			if (testDDcampion(man))
			{
				return keyArea.ddwin.ToString();
			}
			else
			{
				return keyArea.normal.ToString();
			}
		}
	}

	#endregion

	#region "主人公コスチューム"

	/// <summary>
	/// 対象の現在のエリアで着ているコスチュームを取得する。
	/// </summary>
	/// <returns>Costume ID</returns>
	public uint GetCostumeID(AnimalData ad, bool disableEvent = false)
	{
		// Environment is always set, so disableEvent only drops the wedding and funeral changes
		// and the hot spring change still applies.
		var changeType = AutoChangeType.Environment;
		if (!disableEvent)
			changeType |= AutoChangeType.Event;
		return GetCostumeID(ad, current, changeType);
	}

	/// <summary>
	/// Returns 0 if the animal is null, if any table level is missing, or if the chosen situation
	/// has no entry.
	/// </summary>
	public uint GetCostumeID(AnimalData ad, uint costumeItemId, AutoChangeType changeType)
	{
		if (ad != null)
		{
			Dictionary<string, object> jsonData = costumeData;

			if (jsonData != null)
			{
				keyJob jobKey = getKeyJob(ad);
				string keyName = jobKey.ToString();

				if (jsonData.ContainsKey(keyName))
				{
					Dictionary<string, object> groupData = (Dictionary<string, object>)jsonData[keyName];
					string genderKey = ad.Sex.ToString();

					if (groupData.ContainsKey(genderKey))
					{
						Dictionary<string, object> genderData = (Dictionary<string, object>)groupData[genderKey];

						if (ad.IsHuman)
						{
							HumanData man = ad.GetHuman;
							string marryKey = getMarryKey(man);

							if (genderData.ContainsKey(marryKey))
							{
								Dictionary<string, object> personalData = (Dictionary<string, object>)genderData[marryKey];
								// The order of the checks below sets the priority: hot spring
								// first, then wedding, then funeral, then the home or outside
								// choice.
								string text = null;

								// The equipped costume wins unless an active change applies that
								// this costume cannot overwrite. For example, in the hot spring
								// with Environment set and IsOverwriteThermae false, the naked
								// entry is used. An equipped item that is not a costume also falls
								// through to the automatic choice.
								if (costumeItemId != 0)
								{
									MasterCostume costume = GetItemCostume(Master.GetItemRecord(costumeItemId), man.Sex);

									if (costume != null)
									{
										if ((isThermaeChange(man, changeType) && !costume.IsOverwriteThermae) ||
										    (isWhiteDressChange(man, changeType) && !costume.IsOverwriteWhite) ||
										    (isBlackDressChange(man, changeType) && !costume.IsOverwriteBlack))
										{
											// 上書きできないイベント中は自動変更の衣装を使う
										}
										else
										{
											return costume.Id;
										} 
									}
								}

								// 温泉
								if (isThermaeChange(man, changeType))
								{
									text = keyArea.naked.ToString();
								}
								// 結婚式
								else if (isWhiteDressChange(man, changeType))
								{
									text = keyArea.white.ToString();
								}
								// 葬式 
								else if (isBlackDressChange(man, changeType))
								{
									text = keyArea.black.ToString();
								}
								else
								{
									text = outsideInsideAutoChange(man);
								}

								if (text != null)
								{
									if (personalData.ContainsKey(text))
									{
										// The leaf must be a string holding a decimal uint.
										// Otherwise the cast throws InvalidCastException or
										// uint.Parse throws FormatException.
										return uint.Parse((string)personalData[text]);
									}
								}
							}
						}
						else if (ad.IsSteward || ad.IsImu)
						{
							// Stewards and Imu have no marital status, so they always read the
							// single branch.
							string marryKey = keyMarry.single.ToString();

							if (genderData.ContainsKey(marryKey))
							{
								Dictionary<string, object> personalData = (Dictionary<string, object>)genderData[marryKey];
								string text = null;

								// 温泉
								if (ad.NowArea == AreaData.ThermaeArea)
								{
									text = keyArea.naked.ToString();
								}
								else
								{
									if (costumeItemId != 0)
									{
										// Returns the item's costume id without falling back to
										// normal, so an equipped item that is not a costume gives
										// 0.
										return GetItemCostumeId(Master.GetItemRecord(costumeItemId), ad.Sex);
									}
									text = keyArea.normal.ToString();
								}

								if (text != null)
								{
									if (personalData.ContainsKey(text))
									{
										return uint.Parse((string)personalData[text]);
									}
								}
							}
						}
					}
				}
			}
		}

		return 0;
	}

	/// <summary>
	/// Ignores the equipped item and all environment and event changes, and chooses only between
	/// the normal and ddwin entries.
	/// </summary>
	public uint DefaultCostumeId(AnimalData ad)
	{
		if (ad != null)
		{
			Dictionary<string, object> jsonData = costumeData;

			if (jsonData != null)
			{
				keyJob jobKey = getKeyJob(ad);
				string keyName = jobKey.ToString();

				if (jsonData.ContainsKey(keyName))
				{
					Dictionary<string, object> groupData = (Dictionary<string, object>)jsonData[keyName];
					string genderKey = ad.Sex.ToString();

					if (groupData.ContainsKey(genderKey))
					{
						Dictionary<string, object> genderData = (Dictionary<string, object>)groupData[genderKey];

						if (ad.IsHuman)
						{
							HumanData man = ad.GetHuman;
							// Same precedence as getMarryKey: elder first, then married, then
							// single.
							string marryKey = man.Profile.IsOverPrime ?
								keyMarry.elder.ToString() :
								man.IsMarriaged ? keyMarry.marriaged.ToString() :
								keyMarry.single.ToString();

							if (genderData.ContainsKey(marryKey))
							{
								Dictionary<string, object> personalData = (Dictionary<string, object>)genderData[marryKey];
								string text = null;

								//　DD杯のチャンピオンのみ特殊
								if (testDDcampion(man))
								{
									text = keyArea.ddwin.ToString();
								}
								else
								{
									text = keyArea.normal.ToString();
								}

								if (text != null)
								{
									if (personalData.ContainsKey(text))
									{
										return uint.Parse((string)personalData[text]);
									}
								}
							}
						}
						else if (ad.IsSteward || ad.IsImu)
						{
							string marryKey = keyMarry.single.ToString();

							if (genderData.ContainsKey(marryKey))
							{
								Dictionary<string, object> personalData = (Dictionary<string, object>)genderData[marryKey];
								string text = null;

								text = keyArea.normal.ToString();

								if (text != null)
								{
									if (personalData.ContainsKey(text))
									{
										return uint.Parse((string)personalData[text]);
									}
								}
							}
						}
					}
				}
			}
		}

		return 0;
	}

	/// <summary>
	/// Save slot version: the job comes from the slot's title and IsHero selects ddwin in place of
	/// the champion test.
	/// </summary>
	public uint DefaultCostumeId(SaveInfo.SlotPC slot)
	{
		if (slot != null)
		{
			Dictionary<string, object> jsonData = costumeData;

			if (jsonData != null)
			{
				keyJob jobKey = getKeyJob(slot.Job.Value);
				string keyName = jobKey.ToString();

				if (jsonData.ContainsKey(keyName))
				{
					Dictionary<string, object> groupData = (Dictionary<string, object>)jsonData[keyName];
					string genderKey = slot.Sex.ToString();

					if (groupData.ContainsKey(genderKey))
					{
						Dictionary<string, object> genderData = (Dictionary<string, object>)groupData[genderKey];
						string marryKey = slot.Prof.IsOverPrime ?
							keyMarry.elder.ToString() :
							slot.Prof.IsMarriaged ? keyMarry.marriaged.ToString() :
							keyMarry.single.ToString();

						if (genderData.ContainsKey(marryKey))
						{
							Dictionary<string, object> personalData = (Dictionary<string, object>)genderData[marryKey];
							string text = null;

							//　DD杯のチャンピオンのみ特殊
							if (slot.IsHero)
							{
								text = keyArea.ddwin.ToString();
							}
							else
							{
								text = keyArea.normal.ToString();
							}

							if (text != null)
							{
								if (personalData.ContainsKey(text))
								{
									return uint.Parse((string)personalData[text]);
								}
							}
						}
					}
				}
			}
		}

		return 0;
	}

	#endregion


	#region "住人コスチューム"

	/// <summary>
	/// 室内のコスチュームを取得する。
	/// </summary>
	/// <returns>Costume ID</returns>
	public uint RoomCostumeId(HumanData man)
	{
		return RoomCostumeId(man, Current);
	}

	/// <summary>
	/// The equipped item is considered only once the table has a matching marital entry. It is then
	/// returned with no overwrite checks, and it gives 0 if the item is not a costume.
	/// </summary>
	public uint RoomCostumeId(HumanData man, uint costumeItemId)
	{
		if (man != null)
		{
			// The cast selects the AnimalData overload, so its coronation and baby rules apply
			// here.
			Dictionary<string, object> genderData = getJobCostume(getKeyJob((AnimalData)man), man.Sex, man.Name);

			if (genderData != null)
			{
				string marryKey = getMarryKey(man);

				if (genderData.ContainsKey(marryKey))
				{
					Dictionary<string, object> personalData = (Dictionary<string, object>)genderData[marryKey];

					if (costumeItemId != 0)
					{
						return GetItemCostumeId(Master.GetItemRecord(costumeItemId), man.Sex);
					}

					string text = null;

					// 一部室内にいる際にもDD杯の衣装で過ごす
					if (testDDcampion(man))
					{
						text = keyArea.ddhome.ToString();
					}
					else
					{
						text = keyArea.home.ToString();
					}

					if (text != null)
					{
						if (personalData.ContainsKey(text))
						{
							return uint.Parse((string)personalData[text]);
						}
					}
				}
			}
		}

		return 0;
	}

	/// <summary>
	/// 旅の宿の館内で使用されるコスチュームを取得する。
	/// </summary>
	/// <returns>Costume ID</returns>
	public uint GetCostumeID(HumanData.Group job, ProfileData prof)
	{
		// A null profile gives 0, which makes IsShowAccessory return false for it.
		if (prof != null)
		{
			return GetCostumeID(job, prof.IsKing, prof.Sex, prof.IsOverPrime, prof.IsMarriaged, prof.IsHeroSlot);
		}

		return 0;
	}

	/// <summary>
	/// 旅の宿の館内で使用されるコスチュームを取得する。
	/// </summary>
	/// <returns>Costume ID</returns>
	public uint GetCostumeID(HumanData.Group job, bool isKing, ProfileData.SexCode sex, bool isOverPrime, bool isMarriaged, bool isHero)
	{
		Dictionary<string, object> jsonData = costumeData;

		if (jsonData != null)
		{
			// Group-based mapping, so Unknown becomes child and king needs only the isKing flag.
			keyJob jobKey = getKeyJob(job, isKing);
			string keyName = jobKey.ToString();

			if (jsonData.ContainsKey(keyName))
			{
				Dictionary<string, object> groupData = (Dictionary<string, object>)jsonData[keyName];
				string genderKey = sex.ToString();

				if (groupData.ContainsKey(genderKey))
				{
					Dictionary<string, object> genderData = (Dictionary<string, object>)groupData[genderKey];
					string marryKey = isOverPrime ?
						keyMarry.elder.ToString() :
						isMarriaged ? keyMarry.marriaged.ToString() :
						keyMarry.single.ToString();

					if (genderData.ContainsKey(marryKey))
					{
						Dictionary<string, object> personalData = (Dictionary<string, object>)genderData[marryKey];
						string text = null;

						//　DD杯のチャンピオンのみ特殊
						if (isHero)
						{
							text = keyArea.ddwin.ToString();
						}
						else
						{
							text = keyArea.normal.ToString();
						}

						if (text != null)
						{
							if (personalData.ContainsKey(text))
							{
								return uint.Parse((string)personalData[text]);
							}
						}
					}
				}
			}
		}

		return 0;
	}

	#endregion

	/// <summary>
	/// 指定されたCostumeIDのモデル名を取得する。
	/// </summary>
	/// <param name="cID">Costume ID</param>
	public static string GetModelName(uint cID)
	{
		// Returns null for id 0 or when no costume record exists.
		if (cID != 0)
		{
			MasterCostume costume = Master.GetCostumeRecord(cID);

			if (costume != null)
			{
				return costume.ModelName;
			}
		}

		return null;
	}

	/// <summary>
	/// 主人公の衣装モデル名を取得する
	/// </summary>
	public string ModelName(AnimalData ad)
	{
		return GetModelName(GetCostumeID(ad));
	}

	/// <summary>
	/// 主人公の衣装テクスチャ名を取得する
	/// </summary>
	public string TextureName(AnimalData ad)
	{
		// Uses GetCostumeID with events enabled, so it matches ModelName and IsShowAccessory for
		// the same animal.
		uint costumeId = GetCostumeID(ad);

		if (costumeId != 0)
		{
			MasterCostume costume = Master.GetCostumeRecord(costumeId);

			if (costume != null)
			{
				// Humans and stewards get a body texture adjusted for their skin colour. Imu and
				// other animals get the costume's texture name unchanged.
				if (ad.IsHuman || ad.IsSteward)
				{
					return HumanModel.GetBodyTextureName(costume.TextureName, ad.Appearance.SkinColor);
				}

				return costume.TextureName;
			}
		}

		return null;
	}

	/// <summary>
	/// 指定されたCostumeIDのアクセサリ削除フラグを取得する。
	/// </summary>
	private bool testShowAccessory(uint cID, AccessoryType aType)
	{
		if (cID != 0)
		{
			MasterCostume costume = Master.GetCostumeRecord(cID);

			if (costume != null)
			{
				return costume.IsShowAccessory(aType);
			}
		}

		// False when the id is 0 or no record exists, so a character without a costume never shows
		// the accessory.
		return false;
	}

	/// <summary>
	/// 主人公のアクセサリ削除フラグを取得する
	/// </summary>
	public bool IsShowAccessory(AnimalData ad, AccessoryType aType)
	{
		return testShowAccessory(GetCostumeID(ad), aType);
	}

	/// <summary>
	/// 旅の宿の館内で使用されるアクセサリ削除フラグを取得する。
	/// </summary>
	public bool IsShowAccessory(HumanData.Group job, ProfileData prof, AccessoryType aType)
	{
		return testShowAccessory(GetCostumeID(job, prof), aType);
	}

	// for セーブ

	/// <summary>
	/// 情報をセーブデータ用に書き出し
	/// </summary>
	public void SaveToStream()
	{
		// Writes only current. LoadFromStream must read exactly one uint at the same position in
		// the stream.
		SaveManager.Write(current);
	}

	/// <summary>
	/// 情報をセーブデータから復帰させる
	/// </summary>
	public static CostumeData LoadFromStream()
	{
		// Rebuilds the instance from that single value. The shared table is not part of the save
		// and is loaded again on first use.
		uint equip = SaveManager.ReadUInt();

		return new CostumeData(equip);
	}
}
