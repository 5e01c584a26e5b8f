/*
 * One row of the event ranking list, with name, rank and points filled through format strings. The
 * player's own row is tinted SelectedCellColor and the others are white. Clicks are forwarded to
 * the parent panel's SelectCell.
 */
using UnityEngine;

public class LimitedEventRankingListCell : AbstractListCell
{
	public UILabel NameLabel;
	public UILabel RankLabel;
	public UILabel PointLabel;

	private LimitedEventRankingListPanel parentPanel;

	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize(LimitedEventRankingListPanel parentPanel, string name, uint rank, uint point, bool playerFlag)
	{
		this.parentPanel = parentPanel;

		NGUIUtility.UIButtonChangeColor(this.gameObject, playerFlag == false ? Color.white : AbstractRoot.SelectedCellColor, false);

		if (NameLabel != null)
		{
			NameLabel.text = name;
		}

		if (RankLabel != null)
		{
			RankLabel.text = string.Format(SystemTextExt.GetText(SystemText.RankFormat), rank);
		}

		if (PointLabel != null)
		{
			PointLabel.text = string.Format(SystemTextExt.GetText(SystemText.PointFormat), point);
		}
	}

	/// <summary>
	/// 押されたとき
	/// </summary>
	public override void OnClick()
	{
		base.OnClick();
		// parentPanel is set only in Initialize, so that call must come first.
		parentPanel.SelectCell(this);
	}
}
