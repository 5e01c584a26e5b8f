/*
 * Lists the fishing competition ranking in its stored order, one cell per entry ranked from 1, and
 * shows the player's catch beneath it. Animals stay paused in Fishing mode from Initialize until
 * Close.
 */
using System.Collections.Generic;
using UnityEngine;

public class FishingRankingListPanel : AbstractListPanel {
	// プレイヤーの記録
	public UILabel PlayerFishWaitLabel;

	#region 関数

	/// <summary>
	/// 初期化.
	/// </summary>
	public void Initialize(FishingCompetition.FishInfo playerInfo)
	{
		WorldData.PauseAllAnimals(WorldData.PauseMode.Fishing);

		// 共通設定
		addCommonParts(SystemText.TitleFishingRanking.GetText(), true, true);

		// 各画面の共通処理
		base.initialize();

		// セルの作成
		createCellList();

		if (PlayerFishWaitLabel != null) {
			if (playerInfo != null) {
				FishingCompetition.FishInfo record = WorldData.Companys.FishCompe.PlayerInfo;
				// The label shows the new-record text only when a stored player record exists and
				// this catch is strictly heavier; equal weight or no stored record shows the
				// normal record text.
				bool isUpdate = (record != null && playerInfo.Weight > record.Weight);
				PlayerFishWaitLabel.text = string.Format(SystemText.FishWaitFormat.GetText(),
					isUpdate ? SystemText.FishingRankingUpdateRecord.GetText() : SystemText.Record.GetText(),
					playerInfo.Weight);
			}
			else {
				PlayerFishWaitLabel.text = null;
			}
		}
	}

	/// <summary>
	/// リストの作成.
	/// </summary>
	protected override void createCellList()
	{
		List<FishingCompetition.FishInfo> list = WorldData.Companys.FishCompe.FishRanking;
		if (list != null && list.Count > 0) {
			// Ranks are index + 1 and no sorting happens here, so the first list entry is shown as
			// rank 1.
			for (int index = 0; index < list.Count; ++index) {
				FishingCompetition.FishInfo info = list[index];

				GameObject obj = createCell();
				if (obj != null) {
					FishingRankingListCell cell = obj.GetComponent<FishingRankingListCell>();
					if (cell != null) {
						cell.Initialize(this, info, index + 1);
					}
				}
			}
		}

	}

	/// <summary>
	/// 閉じる.
	/// </summary>
	public override void Close()
	{
		WorldData.ResumeAllAnimals(WorldData.PauseMode.Fishing);

		base.Close();
	}

	#endregion
}
