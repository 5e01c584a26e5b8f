/*
 * Fills a quest detail panel from a contractor and a quest. Initialize is the entry point: it
 * builds a MissionUtilityInfo, leaving out the accepted quest when notOrder is true so the master
 * definition drives every text. It then records the report flags, area and quest, and fills the
 * title, owner, deadline, reward, progress, guide and go-button widgets through UiUtility.Mission
 * and its own logic. Null widget fields are skipped.
 */
using System.Collections.Generic;
using UnityEngine;

public class QuestInfoDrawer : MonoBehaviour
{
	public UILabel TitleLabel;

	public UILabel OwnerLabel;

	public string OwnerFormat;

	public UILabel[] RewardLabels;

	public GameObject[] RewardObjects;

	public UILabel LeftDayLabel;

	public string LeftDayFormat;

	public UILabel ProgressLabel;

	public GameObject ProgressObject;

	public GameObject[] ProgressCheckObjects;

	public UILabel MessageLabel;

	public UIButton GoButton;

	public UILabel RealLeftDayLabel;

	public string RealLeftDayFormat;

	public UILabel GameLeftDayLabel;

	public string GameLeftDayFormat;

	public GuideView GuideImage;

	public UILabel ProgressHeaderLabel;

	/// <summary>
	/// These four properties are set only inside Initialize and keep their defaults until it has
	/// run.
	/// </summary>
	public bool IsEnableButtonReport { get; private set; }

	public bool IsWaitReport { get; private set; }

	public AreaName Area { get; private set; }

	public QuestData.Current Quest { get; private set; }

	/// <summary>
	/// Offered only for an accepted quest whose contractor is neither home-restrained nor
	/// IsDeadViewPC, and only when the report button does not apply. With an enabled area, the area
	/// must differ from the current one, pass the dungeon license test, and either fail
	/// AreaData.IsFomosArea or have WorldData.IsBoost set. With no area, the quest must await
	/// report from a living human owner.
	/// </summary>
	private bool isEnableGoButton(MissionUtility.MissionUtilityInfo missionInfo)
	{
		if (missionInfo.Quest == null)
		{
			return false;
		}
		if (missionInfo.Contractor.IsHomeRestraint || missionInfo.Contractor.IsDeadViewPC)
		{
			return false;
		}
		if (!UiUtility.Mission.IsEnableButtonReport(missionInfo))
		{
			AreaName areaName = missionInfo.Contractor.AreaQuest(missionInfo.Quest.QuestID);
			if (areaName.IsEnable())
			{
				if (!areaName.IsEqual(missionInfo.Contractor.NowArea) && AreaData.TestDungeonLicense(missionInfo.Contractor, areaName, true, false) && (!AreaData.IsFomosArea(areaName) || WorldData.IsBoost))
				{
					return true;
				}
			}
			else if (UiUtility.Mission.IsWaitReport(missionInfo) && missionInfo.Contractor.OwnerQuest(missionInfo.Quest.QuestID) == MasterQuest.OwnerType.Human && missionInfo.Quest.Owner != null && missionInfo.Quest.Owner.IsLiving)
			{
				return true;
			}
		}
		return false;
	}

	public void Initialize(HumanData _humanData, QuestData.Current _quest, bool notOrder = false)
	{
		MissionUtility.MissionUtilityInfo missionUtilityInfo;
		if (notOrder)
		{
			// With notOrder the quest serves only as the source of its master definition, so the
			// panel shows it as an offer.
			missionUtilityInfo = new MissionUtility.MissionUtilityInfo(null, _quest.GetMaster, _humanData);
		}
		else
		{
			missionUtilityInfo = new MissionUtility.MissionUtilityInfo(_quest, _quest.GetMaster, _humanData);
		}
		IsWaitReport = UiUtility.Mission.IsWaitReport(missionUtilityInfo);
		IsEnableButtonReport = UiUtility.Mission.IsEnableButtonReport(missionUtilityInfo);
		// When the quest is not treated as accepted, the area and need lookups use the master's
		// QuestId.
		uint questID = ((missionUtilityInfo.Quest == null) ? missionUtilityInfo.MasterQuest.QuestId : missionUtilityInfo.Quest.QuestID);
		Area = missionUtilityInfo.Contractor.AreaQuest(questID);
		Quest = missionUtilityInfo.Quest;
		UiUtility.Mission.TitleLabel(TitleLabel, missionUtilityInfo);
		UiUtility.Mission.OwnerLabel(OwnerLabel, missionUtilityInfo, OwnerFormat);
		UiUtility.Mission.LimitDaysLabel(LeftDayLabel, missionUtilityInfo, LeftDayFormat);
		UiUtility.Mission.PreEndLabel(RealLeftDayLabel, missionUtilityInfo, RealLeftDayFormat);
		UiUtility.Mission.GameLeftDayLabel(GameLeftDayLabel, missionUtilityInfo, GameLeftDayFormat);
		List<string> list = UiUtility.Mission.RewardTexts(missionUtilityInfo);
		// Slot i gets reward entry i; slots past the list end get null text and hidden objects,
		// e.g. two rewards in four slots hide slots 2 and 3. Entries beyond the slot count are not
		// shown.
		for (int i = 0; i < RewardLabels.Length; i++)
		{
			UILabel uILabel = RewardLabels[i];
			if (uILabel != null)
			{
				uILabel.text = ((list.Count <= i) ? null : list[i]);
			}
		}
		for (int j = 0; j < RewardObjects.Length; j++)
		{
			GameObject gameObject = RewardObjects[j];
			if (gameObject != null)
			{
				gameObject.SetActive(list.Count > j);
			}
		}
		if (ProgressHeaderLabel != null)
		{
			ProgressHeaderLabel.text = ((missionUtilityInfo.Quest == null) ? SystemText.RequestedItem.GetText() : SystemText.Progress.GetText());
		}
		if (ProgressObject != null)
		{
			ProgressObject.SetActive(value: true);
		}
		if (ProgressLabel != null)
		{
			string text = string.Empty;
			string text2 = SystemText.MissionProgressFormat.GetText();
			// One bool per progress line, added in line order, so ProgressCheckObjects[m] marks
			// line m: needing two items and gold while holding only enough gold gives false,
			// false, true.
			List<bool> list2 = new List<bool>();
			QuestData.QuestArg needInfoQuest = missionUtilityInfo.Contractor.GetNeedInfoQuest(questID);
			if (needInfoQuest != null)
			{
				if (needInfoQuest.Items != null)
				{
					for (int k = 0; k < needInfoQuest.Items.Count; k++)
					{
						ItemData itemData = needInfoQuest.Items[k];
						// Only items whose IsExist is true produce a line and a check entry.
						if (itemData.IsExist)
						{
							// A newline goes before every line except the first.
							if (!string.IsNullOrEmpty(text))
							{
								text += "\n";
							}
							int count = missionUtilityInfo.Contractor.CountItem(itemData.Id);
							int count2 = itemData.Count;
							text += string.Format(SystemText.MissionProgressFormat.GetText(), itemData.Name, count, count2);
							list2.Add(count >= count2);
						}
					}
				}
				if (needInfoQuest.Gold > 0)
				{
					if (!string.IsNullOrEmpty(text))
					{
						text += "\n";
					}
					int count3 = missionUtilityInfo.Contractor.Money;
					int gold = needInfoQuest.Gold;
					text += string.Format(text2, SystemText.Money.GetText(), count3, gold);
					list2.Add(count3 >= gold);
				}
				if (needInfoQuest.JobPoint > 0)
				{
					if (!string.IsNullOrEmpty(text))
					{
						text += "\n";
					}
					int count4 = missionUtilityInfo.Contractor.JobPointLocal;
					int jobPoint = needInfoQuest.JobPoint;
					text += string.Format(text2, SystemText.JobP.GetText(), count4, jobPoint);
					list2.Add(count4 >= jobPoint);
				}
				if (needInfoQuest.ExplorePoint > 0)
				{
					if (!string.IsNullOrEmpty(text))
					{
						text += "\n";
					}
					int count5 = missionUtilityInfo.Contractor.ExplorePointLocal;
					int explorePoint = needInfoQuest.ExplorePoint;
					text += string.Format(text2, SystemText.ExploreP.GetText(), count5, explorePoint);
					list2.Add(count5 >= explorePoint);
				}
				if (needInfoQuest.SchoolPoint > 0)
				{
					if (!string.IsNullOrEmpty(text))
					{
						text += "\n";
					}
					int count6 = missionUtilityInfo.Contractor.SchoolPointLocal;
					int schoolPoint = needInfoQuest.SchoolPoint;
					text += string.Format(text2, SystemText.SchoolP.GetText(), count6, schoolPoint);
					list2.Add(count6 >= schoolPoint);
				}
				AnimalData.ParamCode[] paramCodes = AnimalData.ParamCodes;
				foreach (AnimalData.ParamCode paramCode in paramCodes)
				{
					int num = needInfoQuest.Param3S(paramCode);
					if (num > 0)
					{
						if (!string.IsNullOrEmpty(text))
						{
							text += "\n";
						}
						int count7 = missionUtilityInfo.Contractor.GetParam(paramCode).Now;
						int num2 = num;
						text += string.Format(text2, AnimalData.GetParamText(paramCode), count7, num2);
						list2.Add(count7 >= num2);
					}
				}
			}
			ProgressLabel.text = text;
			if (ProgressCheckObjects != null && ProgressCheckObjects.Length > 0)
			{
				for (int m = 0; m < ProgressCheckObjects.Length; m++)
				{
					if (ProgressCheckObjects[m] != null)
					{
						// Check objects beyond the number of requirement lines are hidden.
						bool active = list2.Count > m && list2[m];
						ProgressCheckObjects[m].SetActive(active);
					}
				}
			}
		}
		if (GuideImage != null)
		{
			string message = UiUtility.Mission.MessageText(missionUtilityInfo);
			MasterQuest.CharacterType character = missionUtilityInfo.MasterQuest.Character;
			// An empty character name falls back to GuideCharacter.Wiala; otherwise the guide is
			// chosen by the character's enum name.
			if (string.IsNullOrEmpty(character.ToString()))
			{
				GuideImage.ChangeData(GuideCharacter.Wiala, message, null);
			}
			else
			{
				GuideImage.ChangeData(missionUtilityInfo.MasterQuest.Character.ToString(), message, null);
			}
		}
		if (GoButton != null)
		{
			GoButton.gameObject.SetActive(isEnableGoButton(missionUtilityInfo));
		}
	}
}
