using UnityEngine;

/// <summary>
/// 闘技場の対戦準備パネル
/// Shows the arena run so far (tickets left, points, battles won) and starts the next fight: the
/// start button pays one ticket through the start delegate (AreaController.pvpStartPay), and does
/// nothing with no ticket held. Closing the panel asks first, then ends the run with its results
/// (the close delegate).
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
			PointLabel.text = string.Format(SystemTextExt.GetText(SystemText.PvpPrepareNowPoint), arenaData.CurrentScore);
		}
		if (WinningCountLabel != null) {
			WinningCountLabel.text = (arenaData.CountBattles == 0) ? SystemTextExt.GetText(SystemText.PvpPrepareWinningCountFirst) : string.Format(SystemTextExt.GetText(SystemText.PvpPrepareWinningCountFormat), arenaData.CountBattles);
		}
		if (WinningBonusLabel != null) {
			WinningBonusLabel.text = string.Format(SystemTextExt.GetText(SystemText.PvpPrepareWinningBonus), arenaData.WinBonus(arenaData.CountBattles + 1));
		}
	}

	// 対戦開始(チケット1枚を支払う、無ければ何もしない)
	public void StartButtonClick()
	{
		if (startDelegate != null && UserArenaData.CountTickets > 0) {
			playSE("se_ok");
			AbstractRoot.PvpStartDelegate start = startDelegate;
			startDelegate = null;
			// The run goes on: the panel leaves without its close delegate.
			SetCloseDelegate(null);
			Close();
			start(1, 0, 0, 0);
		}
	}

	// 退場の確認
	public override void CloseButtonClick()
	{
		Root.AddAlertPanel(AbstractRoot.AlertType.Normal, SystemTextExt.GetText(SystemText.PvpPrepareLeaveConfirm), new AlertPanel.ButtonParam[]
		{
			new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.No), null, null, isClose: true, AtlasImage.button_foot_green),
			new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.Yes), base.gameObject, "leaveYesButtonClick", isClose: true, AtlasImage.button_foot_green)
		}, SystemTextExt.GetText(SystemText.PvpPrepareLeaveMessage));
		playSE("se_ok");
	}

	private void leaveYesButtonClick()
	{
		base.CloseButtonClick();
	}
}
