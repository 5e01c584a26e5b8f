using UnityEngine;

/// <summary>
/// 闘技場の結果パネル
/// Shows the points and the battles won in the arena run that has ended; closing it goes on
/// with the close delegate (AreaController.pvpStartAbort or pvpExit).
/// </summary>
public class PvpResultPanel : AbstractPanel
{
	// 獲得ポイント
	public UILabel PointLabel;
	// 勝利数
	public UILabel WinningCountLabel;

	public void Initialize(UserArenaData arenaData, CloseDelegate closeDelegate)
	{
		SetCloseDelegate(closeDelegate);
		addCommonParts(SystemTextExt.GetText(SystemText.PvpResultTitle));
		initialize();

		if (PointLabel != null) {
			PointLabel.text = string.Format(SystemTextExt.GetText(SystemText.PvpBattleScore), arenaData.CurrentScore);
		}
		if (WinningCountLabel != null) {
			WinningCountLabel.text = arenaData.CountBattles.ToString();
		}
	}
}
