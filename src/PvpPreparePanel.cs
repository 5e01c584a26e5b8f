using UnityEngine;

/// <summary>
/// 闘技場の対戦準備パネル
/// Shows the arena run so far (tickets left, points, battles won) and starts the next fight: the
/// start button pays one ticket through the start delegate (AreaController.pvpStartPay). Closing
/// the panel ends the run with its results (the close delegate).
/// </summary>
public class PvpPreparePanel : AbstractPanel
{
	// 残りチケット数
	public UILabel TicketLabel;
	// 現在のポイント
	public UILabel PointLabel;
	// 連勝数
	public UILabel WinningCountLabel;
	// 次の勝利のボーナス
	public UILabel WinningBonusLabel;

	private UserArenaData arenaData;
	private AbstractRoot.PvpStartDelegate startDelegate;

	public void Initialize(UserArenaData arenaData, AbstractRoot.PvpStartDelegate startDelegate, CloseDelegate closeDelegate)
	{
		this.arenaData = arenaData;
		this.startDelegate = startDelegate;
		SetCloseDelegate(closeDelegate);
		initialize();

		if (TicketLabel != null) {
			TicketLabel.text = UserArenaData.CountTickets.ToString();
		}
		if (PointLabel != null) {
			PointLabel.text = arenaData.CurrentScore.ToString();
		}
		if (WinningCountLabel != null) {
			WinningCountLabel.text = arenaData.CountBattles.ToString();
		}
		if (WinningBonusLabel != null) {
			WinningBonusLabel.text = arenaData.WinBonus(arenaData.CountBattles + 1).ToString();
		}
	}

	// 対戦開始(チケット1枚を支払う)
	public void StartButtonClick()
	{
		if (startDelegate != null) {
			playSE("se_ok");
			AbstractRoot.PvpStartDelegate start = startDelegate;
			startDelegate = null;
			// The run goes on: the panel leaves without its close delegate.
			SetCloseDelegate(null);
			Close();
			start(1, 0, 0, 0);
		}
	}
}
