/// <summary>
/// Formats quest information for UI widgets from a MissionUtilityInfo bundle holding an accepted
/// quest (possibly null), its master definition and the contractor. Each method picks its source
/// the same way. When Quest is set it reads per-quest state through the contractor, such as overdue
/// status, achievement, remaining days and rewards. Otherwise it falls back to MasterQuest fields,
/// so the same widgets can show accepted quests and quests on offer. Label and sprite setters do
/// nothing for a null widget, and the report checks and message choice call one another through
/// UiUtility.Mission.
/// </summary>
public class MissionUtility
{
	/// <summary>
	/// Bundles the inputs every formatter reads; Quest null means only the MasterQuest definition
	/// is shown. Paths such as IsWaitReport read Contractor without a null check whenever Quest is
	/// set.
	/// </summary>
	public class MissionUtilityInfo
	{
		public QuestData.Current Quest { get; private set; }

		public MasterQuest MasterQuest { get; private set; }

		public HumanData Contractor { get; private set; }

		public MissionUtilityInfo(QuestData.Current quest, MasterQuest masterQuest, HumanData contractor)
		{
			Quest = quest;
			MasterQuest = masterQuest;
			Contractor = contractor;
		}
	}

	/// <summary>
	/// Sticker tints chosen in GroupSticker: Event uses EventColor, Tutorial uses TutorialColor,
	/// and every other group uses MissionColor.
	/// </summary>
	public readonly UnityEngine.Color32 TutorialColor = new UnityEngine.Color32(198, 214, 165, 255);

	public readonly UnityEngine.Color32 MissionColor = new UnityEngine.Color32(170, 153, 255, 255);

	public readonly UnityEngine.Color32 EventColor = new UnityEngine.Color32(byte.MaxValue, 153, 34, byte.MaxValue);

	/// <summary>
	/// An accepted quest waits for report when it is not overdue and the contractor passes the
	/// achievement test with talk false; Quest null never waits. The overdue check comes first, so
	/// an overdue quest whose conditions are met still returns false.
	/// </summary>
	public bool IsWaitReport(MissionUtilityInfo info)
	{
		if (info.Quest == null)
		{
			return false;
		}
		if (info.Contractor.IsLeftDayOverQuest(info.Quest.QuestID))
		{
			return false;
		}
		return info.Contractor.TestAchievementQuest(info.Quest.QuestID, talk: false);
	}

	/// <summary>
	/// Narrows IsWaitReport to quests with no runtime Owner; an owned quest returns false even when
	/// ready, which MessageText turns into the second waiting text.
	/// </summary>
	public bool IsEnableButtonReport(MissionUtilityInfo info)
	{
		if (info.Quest == null)
		{
			return false;
		}
		if (info.Quest.Owner != null)
		{
			return false;
		}
		return UiUtility.Mission.IsWaitReport(info);
	}

	/// <summary>
	/// The name comes from the accepted quest's runtime Owner when present (a human's long name,
	/// else Name), otherwise from the master owner type, where only Shop2 to Shop6 have text and
	/// any other type leaves it blank.
	/// </summary>
	public void OwnerLabel(UILabel label, MissionUtilityInfo info, string OwnerFormat = null)
	{
		if (label != null)
		{
			string text;
			if (info.Quest != null && info.Quest.Owner != null)
			{
				if (info.Quest.Owner.IsHuman)
				{
					text = info.Quest.Owner.GetHuman.AutoNameLong;
				}
				else
				{
					text = info.Quest.Owner.Name;
				}
			}
			else
			{
				switch ((info.Quest != null) ? info.Quest.GetMaster.Owner : info.MasterQuest.Owner)
				{
				case MasterQuest.OwnerType.Shop2:
					text = SystemText.Shop2.GetText();
					break;
				case MasterQuest.OwnerType.Shop3:
					text = SystemText.Shop3.GetText();
					break;
				case MasterQuest.OwnerType.Shop4:
					text = SystemText.Shop4.GetText();
					break;
				case MasterQuest.OwnerType.Shop5:
					text = SystemText.Shop5.GetText();
					break;
				case MasterQuest.OwnerType.Shop6:
					text = SystemText.Shop6.GetText();
					break;
				default:
					text = string.Empty;
					break;
				}
			}
			// The format is applied only when both it and the name are non-empty, so an owner
			// without text leaves the label empty instead of the format's fixed words around a
			// blank.
			if (!string.IsNullOrEmpty(OwnerFormat) && !string.IsNullOrEmpty(text))
			{
				label.text = string.Format(SystemTextLabel.ParseText(OwnerFormat), text);
			}
			else
			{
				label.text = text;
			}
		}
	}

	/// <summary>
	/// Uses the contractor's per-quest title only when both Quest and Contractor are set; otherwise
	/// the master title.
	/// </summary>
	public void TitleLabel(UILabel label, MissionUtilityInfo info)
	{
		if (label != null)
		{
			label.text = ((info.Quest == null || info.Contractor == null) ? info.MasterQuest.Title : info.Contractor.TitleQuest(info.Quest.QuestID));
		}
	}

	/// <summary>
	/// flag stays false unless a group text is found, so the sprite is hidden when the label is
	/// null or the group has no view text.
	/// </summary>
	public void GroupSticker(UISprite sprite, UILabel label, MissionUtilityInfo info)
	{
		bool flag = false;
		if (sprite != null)
		{
			if (label != null)
			{
				MasterQuest.ViewGroup viewGroup = ((info.Quest == null || info.Contractor == null) ? info.MasterQuest.Group : info.Contractor.GroupQuest(info.Quest.QuestID));
				string viewGroupText = MasterQuest.GetViewGroupText(viewGroup);
				if (!string.IsNullOrEmpty(viewGroupText))
				{
					if (viewGroup == MasterQuest.ViewGroup.Event)
					{
						sprite.color = UiUtility.Mission.EventColor;
					}
					else if (viewGroup == MasterQuest.ViewGroup.Tutorial)
					{
						sprite.color = UiUtility.Mission.TutorialColor;
					}
					else
					{
						sprite.color = UiUtility.Mission.MissionColor;
					}
					label.text = viewGroupText;
					flag = true;
				}
			}
			sprite.gameObject.SetActive(flag);
		}
	}

	/// <summary>
	/// Priority for an accepted quest: waiting report, then overdue, then the master Message; an
	/// unaccepted quest shows ReqTalk. While waiting, a human-owned quest or one with empty Talk
	/// gets MissionWaitReport1 when the report button is enabled and MissionWaitReport2 otherwise;
	/// any other waiting quest shows its Talk.
	/// </summary>
	public string MessageText(MissionUtilityInfo info)
	{
		if (info.Quest != null)
		{
			if (UiUtility.Mission.IsWaitReport(info))
			{
				if (info.MasterQuest.Owner == MasterQuest.OwnerType.Human || string.IsNullOrEmpty(info.MasterQuest.Talk))
				{
					if (UiUtility.Mission.IsEnableButtonReport(info))
					{
						return SystemText.MissionWaitReport1.GetText();
					}
					return SystemText.MissionWaitReport2.GetText();
				}
				return info.MasterQuest.Talk;
			}
			if (info.Contractor.IsLeftDayOverQuest(info.Quest.QuestID))
			{
				switch (info.MasterQuest.Character)
				{
				case MasterQuest.CharacterType.Wiala:
					return SystemText.MissionLeftDayOverWiala.GetText();
				case MasterQuest.CharacterType.Miala:
					return SystemText.MissionLeftDayOverMiala.GetText();
				default:
					return SystemText.MissionLeftDayOver.GetText();
				}
			}
			return info.MasterQuest.Message;
		}
		return info.MasterQuest.ReqTalk;
	}

	public void MessageLabel(UILabel label, MissionUtilityInfo info)
	{
		if (label != null)
		{
			label.text = AbstractWidget.GetKinsokuText(label, MessageText(info));
		}
	}

	/// <summary>
	/// Daily gives today plus the limited suffix, Weekly the until-Sunday text, DayOfWeek the
	/// weekday from preWeekDaily plus the suffix. Any other mode yields an empty string, which
	/// callers treat as the cue to fall back to date-based text.
	/// </summary>
	private string leftDailyOrWeekTextQuest(MasterQuest.Mode mode, MasterQuest.Daily preWeekDaily)
	{
		if (mode == MasterQuest.Mode.Daily)
		{
			return SystemText.Today.GetText() + SystemText.Limited.GetText();
		}
		if (mode == MasterQuest.Mode.Weekly)
		{
			return SystemText.UntilSunday.GetText();
		}
		if (mode == MasterQuest.Mode.DayOfWeek)
		{
			switch (preWeekDaily)
			{
			case MasterQuest.Daily.Sun:
				return SystemText.Sunday.GetText() + SystemText.Limited.GetText();
			case MasterQuest.Daily.Mon:
				return SystemText.Monday.GetText() + SystemText.Limited.GetText();
			case MasterQuest.Daily.Tue:
				return SystemText.Tuesday.GetText() + SystemText.Limited.GetText();
			case MasterQuest.Daily.Wed:
				return SystemText.Wednesday.GetText() + SystemText.Limited.GetText();
			case MasterQuest.Daily.Thu:
				return SystemText.Thursday.GetText() + SystemText.Limited.GetText();
			case MasterQuest.Daily.Fri:
				return SystemText.Friday.GetText() + SystemText.Limited.GetText();
			case MasterQuest.Daily.Sat:
				return SystemText.Saturday.GetText() + SystemText.Limited.GetText();
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// Fallback chain for an accepted quest: repeating-mode text, then a real end date, then
	/// indefinite, then overdue, then a computed in-game last day. Unaccepted quests run the same
	/// chain from master fields, with LimitDays 0 meaning indefinite and no overdue step.
	/// </summary>
	public void LimitDaysLabel(UILabel label, MissionUtilityInfo info, string LeftDayFormat)
	{
		if (label != null)
		{
			string text;
			if (info.Quest != null)
			{
				string text2 = leftDailyOrWeekTextQuest(info.Contractor.QuestData.Mode(info.Quest.QuestID), info.Contractor.QuestData.PreWeekDaily(info.Quest.QuestID));
				if (!string.IsNullOrEmpty(text2))
				{
					text = text2;
				}
				else
				{
					string text3 = info.Contractor.QuestData.PreEndDate(info.Quest.QuestID);
					if (!string.IsNullOrEmpty(text3))
					{
						text = UiUtility.GetQuestRealEndDateFormat(text3);
					}
					else if (info.Contractor.IsIndefiniteQuest(info.Quest.QuestID))
					{
						text = SystemText.IndefinitePeriod.GetText();
					}
					else if (info.Contractor.IsLeftDayOverQuest(info.Quest.QuestID))
					{
						text = SystemText.Overdue.GetText();
					}
					else
					{
						// LeftDayQuest counts today, so one is subtracted: with 3 days left, today
						// plus 2 is shown; with 1 left, today itself.
						int num = info.Contractor.LeftDayQuest(info.Quest.QuestID) - 1;
						GameDate gameDate = new GameDate(WorldData.SaveData.Today.AddDay(num));
						text = string.Format(SystemText.QuestLeftDayFormat.GetText(), gameDate.YearDayString);
					}
				}
			}
			else
			{
				text = leftDailyOrWeekTextQuest(info.MasterQuest.QuestMode, info.MasterQuest.PreWeekDaily);
				if (string.IsNullOrEmpty(text))
				{
					string preEndDate = info.MasterQuest.PreEndDate;
					if (!string.IsNullOrEmpty(preEndDate))
					{
						text = UiUtility.GetQuestRealEndDateFormat(preEndDate);
					}
					else if (info.MasterQuest.LimitDays == 0)
					{
						text = SystemText.IndefinitePeriod.GetText();
					}
					else
					{
						GameDate gameDate2 = new GameDate(WorldData.SaveData.Today.AddDay(info.MasterQuest.LimitDays - 1));
						text = string.Format(SystemText.QuestLeftDayFormat.GetText(), gameDate2.YearDayString);
					}
				}
			}
			if (!string.IsNullOrEmpty(LeftDayFormat))
			{
				label.text = string.Format(SystemTextLabel.ParseText(LeftDayFormat), text);
			}
			else
			{
				label.text = text;
			}
		}
	}

	/// <summary>
	/// For repeating modes, computes the next cut-off moment and shows it as a real date unless the
	/// quest's end date comes sooner; other modes show realEndDate when non-empty, else an empty
	/// string.
	/// </summary>
	private string realLeftDayTextQuest(MasterQuest.Mode mode, string realEndDate)
	{
		if (mode == MasterQuest.Mode.Daily || mode == MasterQuest.Mode.DayOfWeek || mode == MasterQuest.Mode.Weekly)
		{
			System.DateTime dateTime = GameSystem.Instance.GetNowDateTime;
			// num is the hour from which the current period is treated as over; num2 is the hour
			// of the displayed cut-off, giving 16:59.
			int num = 17;
			int num2 = num - 1;
			// The weekly cut-off lands on a Monday: the same Monday before hour 17, the next
			// Monday from hour 17, and on other days (7 - day) % 7 + 1 days ahead, e.g. Sunday (0)
			// adds 1, Tuesday (2) adds 6, Saturday (6) adds 2.
			if (mode == MasterQuest.Mode.Weekly)
			{
				if (dateTime.DayOfWeek == System.DayOfWeek.Monday)
				{
					if (dateTime.Hour >= num)
					{
						dateTime = dateTime.AddDays(7.0);
					}
					dateTime = new System.DateTime(dateTime.Year, dateTime.Month, dateTime.Day, num2, 59, 0);
				}
				else
				{
					dateTime = dateTime.AddDays((6 - (int)dateTime.DayOfWeek + 1) % 7 + 1);
				}
			}
			else if (dateTime.Hour >= num && dateTime.Hour <= 23)
			{
				dateTime = dateTime.AddDays(1.0);
			}
			// An end date earlier than the computed cut-off is shown instead. If its parsed parts
			// do not form a valid date, the DateTime constructor throws, the exception is
			// swallowed and the computed cut-off is used.
			if (realEndDate != null)
			{
				int year = UnityUtility.ConvertServerDateYear(realEndDate);
				int month = UnityUtility.ConvertServerDateMonth(realEndDate);
				int day = UnityUtility.ConvertServerDateDay(realEndDate);
				int hour = UnityUtility.ConvertServerDateHour(realEndDate);
				int minute = UnityUtility.ConvertServerDateMinute(realEndDate);
				try
				{
					System.DateTime dateTime2 = new System.DateTime(year, month, day, hour, minute, 0);
					if (dateTime2 < dateTime)
					{
						return UiUtility.GetQuestRealEndDateFormat(realEndDate);
					}
				}
				catch
				{
				}
			}
			// The computed cut-off is shown at 16:59 of the chosen day, turned back into the
			// server date string before formatting.
			System.DateTime dateTime3 = new System.DateTime(dateTime.Year, dateTime.Month, dateTime.Day, num2, 59, 0);
			string realDate = GameSystem.Date2String(dateTime3);
			return UiUtility.GetQuestRealEndDateFormat(realDate);
		}
		if (!string.IsNullOrEmpty(realEndDate))
		{
			return UiUtility.GetQuestRealEndDateFormat(realEndDate);
		}
		return string.Empty;
	}

	/// <summary>
	/// Overdue accepted quests get an empty real-time deadline; a given format is still applied
	/// around it.
	/// </summary>
	public void PreEndLabel(UILabel label, MissionUtilityInfo info, string RealLeftDayFormat = null)
	{
		if (label != null)
		{
			string text;
			if (info.Quest != null)
			{
				if (info.Contractor.IsLeftDayOverQuest(info.Quest.QuestID))
				{
					text = string.Empty;
				}
				else
				{
					text = realLeftDayTextQuest(info.Contractor.QuestData.Mode(info.Quest.QuestID), info.Contractor.QuestData.PreEndDate(info.Quest.QuestID));
				}
			}
			else
			{
				text = realLeftDayTextQuest(info.MasterQuest.QuestMode, info.MasterQuest.PreEndDate);
			}
			if (!string.IsNullOrEmpty(RealLeftDayFormat))
			{
				label.text = string.Format(SystemTextLabel.ParseText(RealLeftDayFormat), text);
			}
			else
			{
				label.text = text;
			}
		}
	}

	/// <summary>
	/// Shown only for accepted quests flagged IsNew and only when a label exists to hold the fixed
	/// text; otherwise the sprite is hidden.
	/// </summary>
	public void NewSticker(UISprite sprite, UILabel label, MissionUtilityInfo info)
	{
		if (sprite != null)
		{
			if (info.Quest != null && label != null && info.Quest.IsNew)
			{
				label.text = "New";
				sprite.gameObject.SetActive(value: true);
			}
			else
			{
				sprite.gameObject.SetActive(value: false);
			}
		}
	}

	public void ReportSticker(UISprite sprite, UILabel label, MissionUtilityInfo info)
	{
		if (sprite != null)
		{
			if (info.Quest != null && label != null && !info.Contractor.IsLeftDayOverQuest(info.Quest.QuestID) && info.Contractor.TestAchievementQuest(info.Quest.QuestID, talk: false))
			{
				label.text = SystemText.Report.GetText();
				sprite.gameObject.SetActive(value: true);
			}
			else
			{
				sprite.gameObject.SetActive(value: false);
			}
		}
	}

	/// <summary>
	/// Same day arithmetic as LimitDaysLabel but without period or real end-date text: unaccepted
	/// quests show indefinite for LimitDays 0, else today plus LimitDays minus one.
	/// </summary>
	public void GameLeftDayLabel(UILabel label, MissionUtilityInfo info, string GameLeftDayFormat = null)
	{
		if (label != null)
		{
			string text;
			if (info.Quest != null)
			{
				if (info.Contractor.IsLeftDayOverQuest(info.Quest.QuestID))
				{
					text = SystemText.Overdue.GetText();
				}
				else if (info.Contractor.IsIndefiniteQuest(info.Quest.QuestID))
				{
					text = SystemText.IndefinitePeriod.GetText();
				}
				else if (!info.Contractor.IsLeftDayOverQuest(info.Quest.QuestID))
				{
					int num = info.Contractor.LeftDayQuest(info.Quest.QuestID) - 1;
					GameDate gameDate = new GameDate(WorldData.SaveData.Today.AddDay(num));
					text = string.Format(SystemText.QuestLeftDayFormat.GetText(), gameDate.YearDayString);
				}
				else
				{
					text = string.Empty;
				}
			}
			else if (info.MasterQuest.LimitDays == 0)
			{
				text = SystemText.IndefinitePeriod.GetText();
			}
			else
			{
				GameDate gameDate2 = new GameDate(WorldData.SaveData.Today.AddDay(info.MasterQuest.LimitDays - 1));
				text = string.Format(SystemText.QuestLeftDayFormat.GetText(), gameDate2.YearDayString);
			}
			if (!string.IsNullOrEmpty(GameLeftDayFormat))
			{
				label.text = string.Format(SystemTextLabel.ParseText(GameLeftDayFormat), text);
			}
			else
			{
				label.text = text;
			}
		}
	}

	/// <summary>
	/// Builds one line per positive reward with MissionRewardFormat (name as argument 0, amount as
	/// argument 1), ordered items, gold, job, explore and school points, then animal parameters in
	/// ParamCodes order. Accepted quests use the contractor's reward info; otherwise a QuestArg is
	/// built from the master reward list, or none when it is null.
	/// </summary>
	public System.Collections.Generic.List<string> RewardTexts(MissionUtilityInfo info)
	{
		System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();
		QuestData.QuestArg questArg;
		if (info.Quest != null && info.Contractor != null)
		{
			questArg = info.Contractor.GetRewardInfoQuest(info.Quest.QuestID);
		}
		else
		{
			QuestData.QuestArg result;
			if (info.MasterQuest.ListRewards != null)
			{
				QuestData.QuestArg questArg2 = new QuestData.QuestArg(info.MasterQuest.ListRewards, null);
				result = questArg2;
			}
			else
			{
				result = null;
			}
			questArg = result;
		}
		if (questArg != null)
		{
			string text = SystemText.MissionRewardFormat.GetText();
			if (questArg.Items != null)
			{
				for (int i = 0; i < questArg.Items.Count; i++)
				{
					ItemData itemData = questArg.Items[i];
					if (itemData.Count > 0)
					{
						list.Add(string.Format(text, itemData.Name, itemData.Count));
					}
				}
			}
			if (questArg.Gold > 0)
			{
				list.Add(string.Format(text, SystemText.Money.GetText(), questArg.Gold));
			}
			if (questArg.JobPoint > 0)
			{
				// The job point figure shown is the value Contractor.AddJobPoint returns for the
				// reward with the second argument true, rather than questArg.JobPoint itself.
				list.Add(string.Format(text, SystemText.JobP.GetText(), info.Contractor.AddJobPoint(questArg.JobPoint, true)));
			}
			if (questArg.ExplorePoint > 0)
			{
				list.Add(string.Format(text, SystemText.ExploreP.GetText(), questArg.ExplorePoint));
			}
			if (questArg.SchoolPoint > 0)
			{
				list.Add(string.Format(text, SystemText.SchoolP.GetText(), questArg.SchoolPoint));
			}
			AnimalData.ParamCode[] paramCodes = AnimalData.ParamCodes;
			foreach (AnimalData.ParamCode paramCode in paramCodes)
			{
				int num = questArg.Param3S(paramCode);
				if (num > 0)
				{
					list.Add(string.Format(text, AnimalData.GetParamText(paramCode), num));
				}
			}
		}
		// The list is never returned empty; with no rewards it holds the single None text, so a
		// reward slot list shows at least one entry.
		if (list.Count == 0)
		{
			list.Add(SystemText.None.GetText());
		}
		return list;
	}
}
