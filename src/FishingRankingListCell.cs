/*
 * Fills one ranking row with the rank, the angler's name and the fish weight, and draws every
 * label in red when the entry's human is the player.
 */
using UnityEngine;

public class FishingRankingListCell : AbstractListCell {
	public UILabel RankLabel;
	public UILabel NameLabel;
	public UILabel WeightLabel;

	#region 関数

	public void Initialize(FishingRankingListPanel parentPanel, FishingCompetition.FishInfo info, int rank)
	{
		if (RankLabel != null) {
			RankLabel.text = string.Format(SystemText.RankFormat.GetText(), rank);
			if (info.Human != null && info.Human.IsPlayer) {
				RankLabel.color = Color.red;
			}
		}

		if (NameLabel != null) {
			// Entries without a human get an empty name.
			NameLabel.text = (info.Human != null) ? info.Name : null;
			if (info.Human != null && info.Human.IsPlayer) {
				NameLabel.color = Color.red;
			}
		}

		if (WeightLabel != null) {
			WeightLabel.text = string.Format(SystemText.FishWaitFormat.GetText(), SystemText.Record.GetText(), info.Weight);
			if (info.Human != null && info.Human.IsPlayer) {
				WeightLabel.color = Color.red;
			}
		}
	}

	#endregion
}
