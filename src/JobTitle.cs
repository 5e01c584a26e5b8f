/*
 * Holds a person's current job title as one byte, plus a list of earlier titles, and turns both
 * into display text and a group. Assigning Value moves the outgoing title into that history. The
 * title is recorded either as it is or through a conversion table loaded once from the JobConvert
 * text resource, with special cases for retired royal titles and for captains who become
 * chairperson. Group, OldLabelIndex and IsTitle then read the current title and the history
 * together. The pair is saved either as a comma-separated number string or as bytes through
 * SaveManager, and each load method expects the layout its matching save method writes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 人物の役職を扱うクラス
/// </summary>
[Serializable]
public class JobTitle
{
	/// <summary>
	/// Members are stored as their numbers, in a byte and in save strings, so each existing member
	/// must keep its value and all must stay below 256. The explicit assignments leave unused
	/// numbers between groups.
	/// </summary>
	public enum Index
	{
		Unknown,

		King,
		KingHusband,
		KingSuccessor,
		KingChild,
		KingHusbandOld,
		KingChildOld,

		Chairperson,			//!< 議長
		ChairpersonOld,			//!< 元議長

		KnightCaptain,			//!< 重装兵隊長
		KnightHeavy,			//!< 重装兵
		KnightLight,			//!< 軽装兵

		StrikerCaptain = 14,		//!< 遊撃隊長
		StrikerLeader,			//!< 遊撃隊員隊長
		Striker,				//!< 遊撃隊員
		StrikerHonorary,		//!< 遊撃隊名誉隊員

		GunnerMaster = 19,		//!< 連射兵隊長
		GunnerLeader,			//!< 連射兵隊員隊長
		Gunner,					//!< 連射兵隊員

		FarmerLeader = 24,		//!< 農家隊長
		FarmerSubLeader,		//!< 農家隊サブ
		FarmerCaretakers,		//!< 農家隊ケア
		FarmerAdmin,			//!< 農家隊庶務

		PriestMaster = 30,		//!< 神官団長
		Priest,					//!< 神官団員
		MikoMaster,				//!< 巫女団長
		Miko,					//!< 巫女団員

		People = 38,			//!< 人族
		Student,				//!< 学生
		Toddler,				//!< 幼児
		Baby,					//!< 赤ちゃん

		Traveler,				//!< 旅人

		Imu,					//!< 衣生子
		Mofu,					//!< もふ子
		Rada,					//!< らだ子

		BeforeKing = 47,		//!< 即位前の国王
	}

	/// <summary>
	/// Raw byte behind indexValue; SaveToStream and LoadFromStream read and write it directly.
	/// </summary>
	protected byte jv;
	/// <summary>
	/// Earlier titles in the order they were added, newest last. It stays null until the first
	/// entry is needed, and the readers treat null and empty alike.
	/// </summary>
	protected List<Index> listOld = null;
	protected Index indexValue
	{
		get { return (Index)jv; }
		set { jv = (byte)value; }
	}

	/// <summary>
	/// Maps an outgoing title to the title recorded in the history in its place. convertLabel
	/// builds it on first use, and it is kept for the rest of the run.
	/// </summary>
	[NonSerialized]
	static Dictionary<Index,Index>		dicConvert = null;
	/// <summary>
	/// Retired titles checked by OldLabelIndex, in this order of priority.
	/// </summary>
	[NonSerialized]
	static Index[] oldLabels = new Index[]
	{
		Index.KingHusbandOld,Index.KingChildOld,Index.ChairpersonOld,
	};

	public JobTitle()
	{
		indexValue = Index.Unknown;
		listOld = null;
	}

	public JobTitle(Index init)
	{
		indexValue = init;
		listOld = null;
	}

	/// <summary>
	/// Copies the history into a new list so the two instances can change their histories
	/// independently.
	/// </summary>
	public JobTitle(JobTitle copy)
	{
		indexValue = copy.indexValue;
		if(copy.listOld != null)
		{
			listOld = new List<Index>(copy.listOld);
		}
		else
			listOld = null;
	}

	/// <summary>
	/// Returns the localized name of a title. Royal titles use the male text only for SexCode.Male
	/// and the female text for any other code. Numbers not named in the switch, such as a gap value
	/// read from saved data, give null.
	/// </summary>
	public static string GetIndexLabel(Index index, ProfileData.SexCode sex)
	{
		switch(index)
		{
			case Index.Unknown:				return SystemTextExt.GetText(SystemText.Unclear);
			case Index.King:				return sex == ProfileData.SexCode.Male ? SystemTextExt.GetText(SystemText.KingMale) : SystemTextExt.GetText(SystemText.KingFemale);
			case Index.KingHusband:			return sex == ProfileData.SexCode.Male ? SystemTextExt.GetText(SystemText.KingHusbandMale) : SystemTextExt.GetText(SystemText.KingHusbandFemale);
			case Index.KingSuccessor:		return sex == ProfileData.SexCode.Male ? SystemTextExt.GetText(SystemText.KingSuccessorMale) : SystemTextExt.GetText(SystemText.KingSuccessorFemale);
			case Index.KingChild:			return sex == ProfileData.SexCode.Male ? SystemTextExt.GetText(SystemText.KingChildMale) : SystemTextExt.GetText(SystemText.KingChildFemale);
			case Index.KingHusbandOld:		return sex == ProfileData.SexCode.Male ? SystemTextExt.GetText(SystemText.KingHusbandOldMale) : SystemTextExt.GetText(SystemText.KingHusbandOldFemale);
			case Index.KingChildOld:		return sex == ProfileData.SexCode.Male ? SystemTextExt.GetText(SystemText.KingChildOldMale) : SystemTextExt.GetText(SystemText.KingChildOldFemale);
			case Index.Chairperson:			return SystemTextExt.GetText(SystemText.Chairperson);
			case Index.ChairpersonOld:		return SystemTextExt.GetText(SystemText.ChairpersonOld);
			case Index.KnightCaptain:		return SystemTextExt.GetText(SystemText.KnightCaptain);
			case Index.KnightHeavy:			return SystemTextExt.GetText(SystemText.KnightHeavy);
			case Index.KnightLight:			return SystemTextExt.GetText(SystemText.KnightLight);
			case Index.StrikerCaptain:		return SystemTextExt.GetText(SystemText.StrikerCaptain);
			case Index.StrikerLeader:		return SystemTextExt.GetText(SystemText.StrikerLeader);
			case Index.Striker:				return SystemTextExt.GetText(SystemText.Striker);
			case Index.StrikerHonorary:		return SystemTextExt.GetText(SystemText.StrikerHonorary);
			case Index.GunnerMaster:		return SystemTextExt.GetText(SystemText.GunnerMaster);
			case Index.GunnerLeader:		return SystemTextExt.GetText(SystemText.GunnerLeader);
			case Index.Gunner:				return SystemTextExt.GetText(SystemText.Gunner);
			case Index.FarmerLeader:		return SystemTextExt.GetText(SystemText.FarmerLeader);
			case Index.FarmerSubLeader:		return SystemTextExt.GetText(SystemText.FarmerSubLeader);
			case Index.FarmerCaretakers:	return SystemTextExt.GetText(SystemText.FarmerCaretakers);
			case Index.FarmerAdmin:			return SystemTextExt.GetText(SystemText.FarmerAdmin);
			case Index.PriestMaster:		return SystemTextExt.GetText(SystemText.PriestMaster);
			case Index.Priest:				return SystemTextExt.GetText(SystemText.Priest);
			case Index.MikoMaster:			return SystemTextExt.GetText(SystemText.MikoMaster);
			case Index.Miko:				return SystemTextExt.GetText(SystemText.Miko);
			case Index.People:				return SystemTextExt.GetText(SystemText.People);
			case Index.Student:				return SystemTextExt.GetText(SystemText.Student);
			case Index.Toddler:				return SystemTextExt.GetText(SystemText.Toddler);
			case Index.Baby:				return SystemTextExt.GetText(SystemText.Baby);
			case Index.Traveler:			return SystemTextExt.GetText(SystemText.Traveler);
			case Index.Imu:					return SystemTextExt.GetText(SystemText.Imu);
			case Index.Mofu:				return SystemTextExt.GetText(SystemText.Mofu);
			case Index.Rada:				return SystemTextExt.GetText(SystemText.Rada);
			case Index.BeforeKing:			return SystemTextExt.GetText(SystemText.BeforeKing);
		}
		return null;
	}

	public  Index		Value		//!< 役職
	{
		get { return indexValue; }
		set
		{
			var newValue = value;
			if(indexValue != newValue)
			{
				// Nothing is recorded when leaving Unknown; the new title simply replaces it.
				if(indexValue != JobTitle.Index.Unknown)
				{
					var cvt = convertLabel(indexValue);
					// With no conversion entry the outgoing title itself goes into the history,
					// except in the two cases handled below.
					if(cvt == Index.Unknown)
					{
						if(listOld == null)
							listOld = new List<Index>();
						// A holder of one of these office or temple roles who is given a retired
						// royal title keeps the current role. KingHusband and KingChild are
						// dropped from the history, the retired title is added once, and the
						// method returns before indexValue changes.
						if(newValue == Index.KingHusbandOld || newValue == Index.KingChildOld)
						{
							switch(indexValue)
							{
								case Index.Chairperson:
								case Index.KnightCaptain:
								case Index.StrikerCaptain:
								case Index.StrikerLeader:
								case Index.GunnerMaster:
								case Index.FarmerLeader:
								case Index.PriestMaster:
								case Index.Priest:
								case Index.MikoMaster:
								case Index.Miko:
									listOld.RemoveAll((Index r) => { return r == Index.KingHusband || r == Index.KingChild; });
									if(listOld.FindIndex(o => o == newValue) < 0)
										listOld.Add(newValue);
									return;
							}
						}
						else if(newValue == Index.Chairperson)
						{
							// A captain becoming chairperson is pushed onto the history, even if
							// already present, unless it is already the newest captain there.
							// Example: KnightCaptain with an empty history gives history
							// [KnightCaptain] and value Chairperson. If the history already ends
							// in KnightCaptain, it breaks out and the duplicate check below skips
							// it.
							switch(indexValue)
							{
								case Index.KnightCaptain:
								case Index.StrikerCaptain:
								case Index.GunnerMaster:
								case Index.FarmerLeader:
									var lastLeader = getLastLeader;
									if(lastLeader != indexValue)
									{
										listOld.Add(indexValue);
										indexValue = newValue;
										return;
									}
									break;
							}
						}
						// Default path: record the outgoing title once.
						if(listOld.FindIndex(o => o == indexValue) < 0)
							listOld.Add(indexValue);
					}
					else
					{
						// With a conversion entry the converted title is recorded instead, and
						// only if the history does not already hold it.
						if(listOld != null && listOld.FindIndex(f => f == cvt) >= 0)
						{
							cvt = Index.Unknown;
						}
						if(cvt != Index.Unknown)
						{
							if(listOld == null)
								listOld = new List<Index>();
							listOld.Add(cvt);
						}
					}
				}
				indexValue = newValue;
			}
		}
	}

	/// <summary>
	/// Scans the history from newest to oldest and returns the most recent of the four captain
	/// titles, or Unknown when there is none.
	/// </summary>
	Index getLastLeader
	{
		get
		{
			if(listOld != null)
			{
				for(int i = listOld.Count - 1;i >= 0;i--)
				{
					switch(listOld[i])
					{
						case Index.KnightCaptain:
						case Index.StrikerCaptain:
						case Index.GunnerMaster:
						case Index.FarmerLeader:
							return listOld[i];
					}
				}
			}
			return Index.Unknown;
		}
	}

	/// <summary>
	/// Chairperson and ChairpersonOld map to People themselves, so for them the group comes from
	/// the history. The latest captain wins first, then the newest entry in the Royal or Striker
	/// group, otherwise People. Example: Chairperson with history [KingChild, Priest] skips Priest
	/// (Temple), reaches KingChild and returns Royal.
	/// </summary>
	public HumanData.Group Group
	{
		get
		{
			var group = cvtGroup(Value);
			if(group == HumanData.Group.People)
			{
				Index b;
				switch(Value)
				{
					case JobTitle.Index.Chairperson:
					case JobTitle.Index.ChairpersonOld:
						if((b = getLastLeader) != Index.Unknown)
							return cvtGroup(b);
						if(listOld != null)
						{
							for(int i = listOld.Count - 1;i >= 0;i--)
							{
								group = cvtGroup(listOld[i]);
								switch(listOld[i])
								{
									case Index.KnightCaptain:
									case Index.StrikerCaptain:
									case Index.GunnerMaster:
									case Index.FarmerLeader:
										return group;
									default:
										switch(group)
										{
											case HumanData.Group.Royal:
											case HumanData.Group.Striker:
												return group;
										}
										break;
								}
							}
							group = HumanData.Group.People;
						}
						break;
				}
			}
			return group;
		}
	}

	/// <summary>
	/// Maps a title to its group. Unknown, Chairperson, ChairpersonOld, People, Baby, Imu, Mofu and
	/// Rada all fall through to People.
	/// </summary>
	HumanData.Group cvtGroup(Index g)
	{
		switch(g)
		{
			case Index.King:
			case Index.KingHusband:
			case Index.KingSuccessor:
			case Index.KingChild:
			case Index.KingHusbandOld:
			case Index.KingChildOld:
			case Index.BeforeKing:
				return HumanData.Group.Royal;

			case Index.KnightCaptain:
			case Index.KnightHeavy:
			case Index.KnightLight:
				return HumanData.Group.Knight;

			case Index.StrikerCaptain:
			case Index.StrikerLeader:
			case Index.Striker:
			case Index.StrikerHonorary:
				return HumanData.Group.Striker;

			case Index.GunnerMaster:
			case Index.GunnerLeader:
			case Index.Gunner:
				return HumanData.Group.Gunner;

			case JobTitle.Index.FarmerLeader:
			case JobTitle.Index.FarmerSubLeader:
			case JobTitle.Index.FarmerCaretakers:
			case JobTitle.Index.FarmerAdmin:
				return HumanData.Group.Farmer;

			case JobTitle.Index.PriestMaster:
			case JobTitle.Index.Priest:
			case JobTitle.Index.MikoMaster:
			case JobTitle.Index.Miko:
				return HumanData.Group.Temple;

			case JobTitle.Index.Student:
			case JobTitle.Index.Toddler:
				return HumanData.Group.School;

			case JobTitle.Index.Traveler:
				return HumanData.Group.Traveler;
		}
		return HumanData.Group.People;
	}

	/// <summary>
	/// With isLife false King is shown unchanged. Otherwise King is shown as BeforeKing while the
	/// saved king data reports no coronation yet.
	/// </summary>
	public string GetIndexLabel(ProfileData.SexCode sex, bool isLife = true)
	{
		var index = indexValue;
		if(index == JobTitle.Index.King)
		{
			if(isLife && !WorldData.SaveData.KingData.IsCoronation)
				index = JobTitle.Index.BeforeKing;
		}

		return GetIndexLabel(index, sex);
	}

	/// <summary>
	/// Returns null when the history holds none of the retired titles.
	/// </summary>
	public string GetOldIndexLabel(ProfileData.SexCode sex)
	{
		Index index = OldLabelIndex;
		if(index != JobTitle.Index.Unknown)
			return GetIndexLabel(index, sex);
		return null;
	}

	public bool TestOldLabel(Index old)
	{
		if(listOld != null && listOld.FindIndex(f => f == old) >= 0)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Returns the first of KingHusbandOld, KingChildOld and ChairpersonOld found in the history. A
	/// history holding both ChairpersonOld and KingChildOld therefore reports KingChildOld.
	/// </summary>
	public Index OldLabelIndex
	{
		get
		{
			if(oldLabels != null && listOld != null)
			{
				foreach(Index i in oldLabels)
				{
					if(TestOldLabel(i))
						return i;
				}
			}

			return Index.Unknown;
		}

	}


	/// <summary>
	/// Builds the table on the first call from resource lines of the form from,to. Blank lines and
	/// lines with fewer than two fields are skipped, extra fields are ignored, and a later line for
	/// the same source replaces an earlier one. If the resource gives no lines, the empty table is
	/// still cached, so every title then returns Unknown.
	/// </summary>
	static Index convertLabel(Index index)
	{
		if(dicConvert == null)
		{
			dicConvert = new Dictionary<Index, Index>();
			var textlines = ResourceLoad.Textlines("JobConvert");
			if(textlines != null && textlines.Length > 0)
			{
				foreach(var textline in textlines)
				{
					if(textline.Length > 0)
					{
						var split = textline.Split(',');
						if(split.Length >= 2)
						{
							var from = EnumUtility.Parse<Index>(split[0]);
							var to = EnumUtility.Parse<Index>(split[1]);
							dicConvert[from] = to;
						}
					}
				}
			}
		}

		if(dicConvert != null && dicConvert.ContainsKey(index))
			return dicConvert[index];

		return Index.Unknown;
	}


	/// <summary>
	/// True when the title is current or anywhere in the history.
	/// </summary>
	public bool		IsTitle(JobTitle.Index title)
	{
		if(indexValue == title)
			return true;
		if(listOld != null && listOld.FindIndex(f => f == title) >= 0)
			return true;
		return false;
	}

	#region //!< PVP用のデータ保存/読み込み
	/// <summary>
	/// Writes the current number followed by each history number. For example, Chairperson with
	/// history [KnightCaptain] gives "7,9".
	/// </summary>
	public string	ToStringForSavePVP()
	{
		string save = "";

		save = ((int)indexValue).ToString();
		if(listOld != null && listOld.Count > 0)
		{
			foreach(Index i in listOld)
			{
				save += string.Format(",{0}",((int)i).ToString());
			}
		}

		return save;
	}

	/// <summary>
	/// Reverses ToStringForSavePVP: the first field is the current title and the rest become a
	/// fresh history. That history is empty rather than null when only one field is present. A null
	/// or empty string leaves the object unchanged, and a field that int.Parse rejects throws.
	/// </summary>
	public void		FromStringForLoadPVP(string pvp)
	{
		if(!string.IsNullOrEmpty(pvp))
		{
			var split = pvp.Split(',');
			if(split != null && split.Length > 0)
			{
				indexValue = (JobTitle.Index)int.Parse(split[0]);
				listOld = new List<Index>();

				for(int i = 1;i < split.Length;i++)
				{
					listOld.Add((Index)int.Parse(split[i]));
				}
			}
		}
	}
	#endregion //!< PVP用のデータ保存/読み込み

	/// <summary>
	/// Layout is the title byte, a count byte, then one byte per history entry. Null and empty
	/// histories both write a count of 0, and the count is a single byte.
	/// </summary>
	public void		SaveToStream()
	{
		SaveManager.Write(jv);
		if(listOld != null && listOld.Count > 0)
		{
			SaveManager.Write((byte)listOld.Count);
			
			for(int i = 0;i < listOld.Count;i++)
				SaveManager.Write((byte)listOld[i]);
		}
		else
			SaveManager.Write((byte)0);
	}

	/// <summary>
	/// Reads the SaveToStream layout; a count of 0 leaves the history null.
	/// </summary>
	public static JobTitle	LoadFromStream()
	{
		var item = new JobTitle();
		item.jv = SaveManager.ReadByte(false);
		item.listOld = null;
		var loadCount = SaveManager.ReadByte(false);
		if(loadCount > 0)
		{
			item.listOld = new List<Index>();
			for(int i = 0;i < loadCount;i++)
				item.listOld.Add((Index)SaveManager.ReadByte(false));
		}

		return item;
	}
}
