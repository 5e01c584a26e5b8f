/*
 * Fills one DD Cup fighter row with its rank, long name and odds to two decimals. A loser is
 * tinted gray and a champion red. A click passes the stored odds to the parent panel's profile.
 */
using UnityEngine;

public class GibbleListCell : AbstractListCell
{
	public UILabel RankLabel;

	public UILabel NameLabel;

	public UILabel OddsLabel;

	private GibbleListPanel parentPanel;

	private HumanData data;

	private float odds;

	public void Initialize(GibbleListPanel parentPanel, HumanData data, int rank)
	{
		if (data != null)
		{
			this.parentPanel = parentPanel;
			this.data = data;
			odds = WorldData.Companys.DDCup.GetCompetitive(data);
			if (null != RankLabel)
			{
				RankLabel.text = rank.ToString();
			}
			if (null != NameLabel)
			{
				NameLabel.text = data.AutoNameLong;
			}
			if (null != OddsLabel)
			{
				OddsLabel.text = string.Format(SystemTextExt.GetText(SystemText.OddsFormat), odds.ToString("F2"));
			}
			// The loser check comes first, so a fighter marked as a loser is never tinted red.
			if (data.IsMatchLoser)
			{
				NGUIUtility.UIButtonChangeColor(base.gameObject, Color.gray, isChangePressed: false);
			}
			else if (data.MatchPointLocal.Result == WinLossRecord.ResultCode.Champion)
			{
				NGUIUtility.UIButtonChangeColor(base.gameObject, Color.red, isChangePressed: false);
			}
		}
	}

	public override void OnClick()
	{
		base.OnClick();
		parentPanel.OpenProfilePanel(data, odds);
	}
}
