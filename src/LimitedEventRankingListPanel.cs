/*
 * Shows a limited event's ranking in a list panel. Initialize pauses animals, builds the labels
 * and the pull-down, and writes the period text. It then sends a view request whose success
 * callback refreshes the player header and the cell list. The header reads entry 0 of the ranking
 * data, and list rows are read from entry 1 up to the top-ten count for the selected pull-down
 * category. The receipt button is shown only while the data reports a reward, and pressing it
 * replaces rankingData with the result of a receive request.
 */
using System;
using UnityEngine;

public class LimitedEventRankingListPanel : AbstractListPanel
{
	protected enum RankPullDownCategory
	{
		UpperLevel,
		Myself
	}

	public UILabel TitleLabel;

	public UILabel HoldingPeriodLabel;

	public UIButton ReceiptButton;

	public UILabel NameLabel;

	public UILabel RankLabel;

	public UILabel PointLabel;

	private MasterLimitedEvent limitedEvent;

	private RankingData rankingData;

	public UIPopupList RankPullDown;

	protected LimitedEventRankingListPanel.RankPullDownCategory rankPullDownValue;

	/// <summary>
	/// Starts true so the first value-change callback is ignored; only later changes rebuild the
	/// list and play the input sound.
	/// </summary>
	private bool isFirstValueChangeRankPullDown = true;

	private bool isHoldingPeriod
	{
		get
		{
			return this.limitedEvent != null && this.limitedEvent.IsHoldingPeriod;
		}
	}

	private string playerNickname
	{
		get
		{
			// Entry 0 is read for the header; while no data has arrived the name is null and the
			// label is cleared.
			return (this.rankingData != null) ? this.rankingData.GetNickname(0, false) : null;
		}
	}

	private uint playerPoint
	{
		get
		{
			return (this.rankingData != null) ? this.rankingData.GetPoint(0, false) : 0u;
		}
	}

	/// <summary>
	/// Returns 0 while no data is held; refleshPlayerInfo shows a rank of 0 as the outside-ranking
	/// text.
	/// </summary>
	public uint PlayerRank
	{
		get
		{
			return (this.rankingData != null) ? this.rankingData.GetRank(0, false) : 0u;
		}
	}

	public void Initialize(MasterLimitedEvent limitedEvent)
	{
		this.limitedEvent = limitedEvent;
		// Animals are paused under the Ranking mode, and Close resumes that same mode, so the two
		// calls stay paired.
		WorldData.PauseAllAnimals(WorldData.PauseMode.Ranking);
		this.addCommonParts(SystemTextExt.GetText(SystemText.LimitedEventRankingListTitle), true, true);
		this.setNoCellLabelText(SystemTextExt.GetText(SystemText.RankingNoCell));
		base.initialize();
		this.initializeRankPullDown();
		bool isHoldingPeriod = this.isHoldingPeriod;
		if (this.TitleLabel != null)
		{
			this.TitleLabel.text = ((!isHoldingPeriod) ? SystemTextExt.GetText(SystemText.LimitedEventFinalRanking) : SystemTextExt.GetText(SystemText.LimitedEventNowRanking));
		}
		if (this.HoldingPeriodLabel != null)
		{
			if (isHoldingPeriod)
			{
				string periodDate = this.limitedEvent.PeriodDate;
				this.HoldingPeriodLabel.text = string.Format(SystemTextExt.GetText(SystemText.LimitedEventRankingHoldingPeriod), GameSystem.ChangeFormatDateStringJST2EST(periodDate, false));
			}
			else
			{
				this.HoldingPeriodLabel.text = SystemTextExt.GetText(SystemText.LimitedEventFinished);
			}
		}
		// On first use rankingData is still null here, so the name, rank and point labels are
		// cleared and the receipt button is hidden until the request answers.
		this.refleshPlayerInfo();
		// The returned object is kept in rankingData; rankRequestOK later fills the header and
		// list from it, while requestNG shows a communication error alert.
		this.rankingData = RankingData.ViewRequest(new RankingData.OkCB(this.rankRequestOK), new RankingData.NgCB(this.requestNG));
	}

	private void refleshPlayerInfo()
	{
		if (this.NameLabel != null)
		{
			this.NameLabel.text = this.playerNickname;
		}
		if (this.RankLabel != null)
		{
			string text;
			if (this.rankingData != null)
			{
				uint playerRank = this.PlayerRank;
				// Rank 0 means the player is unranked and gets the outside text; a rank of 12 is
				// formatted through RankFormat instead.
				if (playerRank > 0u)
				{
					text = string.Format(SystemTextExt.GetText(SystemText.RankFormat), playerRank);
				}
				else
				{
					text = SystemTextExt.GetText(SystemText.RankingOutside);
				}
			}
			else
			{
				text = null;
			}
			this.RankLabel.text = text;
		}
		if (this.PointLabel != null)
		{
			string text2 = (this.rankingData == null) ? null : string.Format(SystemTextExt.GetText(SystemText.PointFormat), this.playerPoint);
			this.PointLabel.text = text2;
		}
		if (this.ReceiptButton != null)
		{
			bool flag = this.rankingData != null && this.rankingData.IsReward();
			this.ReceiptButton.gameObject.SetActive(flag);
		}
	}

	private void rankRequestOK()
	{
		this.refleshPlayerInfo();
		this.RefleshCellList();
	}

	private void requestNG()
	{
		// The OK button names CloseButtonClick on this panel's game object as its handler.
		Root.AddAlertPanel(AbstractRoot.AlertType.Normal, SystemTextExt.GetText(SystemText.CommunicationError), new AlertPanel.ButtonParam[]
		{
			new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.OK), base.gameObject, "CloseButtonClick", true, AtlasImage.button_foot_green)
		});
	}

	protected override void createCellList()
	{
		if (this.rankingData != null)
		{
			LimitedEventRankingListPanel.RankPullDownCategory rankPullDownCategory = this.rankPullDownValue;
			bool flag = false;
			// The flag passed to every RankingData getter is true only for Myself, so the count
			// and each row come from the same set.
			if (rankPullDownCategory == LimitedEventRankingListPanel.RankPullDownCategory.Myself)
			{
				flag = true;
			}
			int countTop = this.rankingData.GetCountTop10(flag);
			// Starts at 1 because entry 0 is the header entry; with a count of 10, rows 1 through
			// 10 are built.
			for (int i = 1; i <= countTop; i++)
			{
				GameObject gameObject = this.createCell();
				if (gameObject != null)
				{
					LimitedEventRankingListCell component = gameObject.GetComponent<LimitedEventRankingListCell>();
					if (component != null)
					{
						string nickname = this.rankingData.GetNickname(i, flag);
						uint rank = this.rankingData.GetRank(i, flag);
						uint point = this.rankingData.GetPoint(i, flag);
						bool isPlayer = this.rankingData.IsPlayer(i, flag);
						component.Initialize(this, nickname, rank, point, isPlayer);
					}
				}
			}
			this.updateNoCellLabel();
		}
	}

	public override void Close()
	{
		WorldData.ResumeAllAnimals(WorldData.PauseMode.Ranking);
		base.Close();
	}

	public void SelectCell(LimitedEventRankingListCell cell)
	{
	}

	public void ReceiptButtonClick()
	{
		// IsReward is checked again, so a click while no reward is reported sends no request.
		if (this.rankingData != null && this.rankingData.IsReward())
		{
			this.playSE("se_ok");
			// The new object replaces rankingData; receiveRequestOK refreshes the header from it
			// but does not rebuild the cell list.
			this.rankingData = RankingData.ReceiveRequest(new RankingData.OkCB(this.receiveRequestOK), new RankingData.NgCB(this.requestNG));
		}
	}

	private void receiveRequestOK()
	{
		Root.AddAlertPanel(AbstractRoot.AlertType.Normal, SystemTextExt.GetText(SystemText.LimitedEventRewardReceive), new AlertPanel.ButtonParam[]
		{
			new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.OK), base.gameObject, "alertOKButtonClick", true, AtlasImage.button_foot_green)
		});
		this.refleshPlayerInfo();
	}

	protected static string getRankPullDownText(LimitedEventRankingListPanel.RankPullDownCategory category)
	{
		// Any category other than Myself falls through to the upper-level text.
		if (category != LimitedEventRankingListPanel.RankPullDownCategory.UpperLevel)
		{
			if (category == LimitedEventRankingListPanel.RankPullDownCategory.Myself)
			{
				return SystemTextExt.GetText(SystemText.RankingMyself);
			}
		}
		return SystemTextExt.GetText(SystemText.RankingUpperLevel);
	}

	protected void initializeRankPullDown()
	{
		if (this.RankPullDown != null)
		{
			this.RankPullDown.Clear();
			// Items are added in enum order, so items[0] is the UpperLevel text and becomes the
			// default selection.
			foreach (LimitedEventRankingListPanel.RankPullDownCategory rankPullDownCategory in Enum.GetValues(typeof(LimitedEventRankingListPanel.RankPullDownCategory)))
			{
				this.RankPullDown.AddItem(LimitedEventRankingListPanel.getRankPullDownText(rankPullDownCategory));
			}
			this.RankPullDown.value = this.RankPullDown.items[0];
			this.updateRankPullDownValue();
		}
	}

	protected void updateRankPullDownValue()
	{
		this.rankPullDownValue = LimitedEventRankingListPanel.RankPullDownCategory.UpperLevel;
		// The category is matched by display text, so each category's text must be unique; if
		// nothing matches, the value stays UpperLevel.
		if (this.RankPullDown != null && this.RankPullDown.value != null)
		{
			string value = this.RankPullDown.value;
			foreach (LimitedEventRankingListPanel.RankPullDownCategory rankPullDownCategory in Enum.GetValues(typeof(LimitedEventRankingListPanel.RankPullDownCategory)))
			{
				if (value.Equals(LimitedEventRankingListPanel.getRankPullDownText(rankPullDownCategory)))
				{
					this.rankPullDownValue = rankPullDownCategory;
					break;
				}
			}
		}
	}

	public void OnValueChangeRankPullDown()
	{
		if (this.isFirstValueChangeRankPullDown)
		{
			this.isFirstValueChangeRankPullDown = false;
		}
		else
		{
			this.updateRankPullDownValue();
			this.RefleshCellList();
			this.playSE("se_input");
		}
	}

	public void RankPullDownButtonClick()
	{
		this.playSE("se_node");
	}
}
