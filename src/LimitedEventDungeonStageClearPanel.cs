/*
 * Stage-clear screen for a limited-event dungeon, where going on costs skips. reflesh rewrites the
 * message and the button text by comparing the skips needed with the skips held, and Update reruns
 * it whenever the held count changes. Advancing goes through a ranking point request, and
 * goNextStage spends the skips only after the server accepts. A failed request clears request and
 * re-enables the panel via alertOKButtonClick.
 */
using UnityEngine;

public class LimitedEventDungeonStageClearPanel : DungeonThinkNextStagePanel
{
	public UILabel NextStageLabel;
	public UILabel MessageLabel;
	public UILabel ClearPointLabel;

	private int oldSkipCount;

	private RankingData request;

	private int useSkipCount { get {  return controller.DungeonData.UseSkipCount; } }
	private int leftSkipCount { get { return WorldData.GetLeftSkipCount; } }

	private void Update()
	{
		if(oldSkipCount != leftSkipCount)
		{
			oldSkipCount = leftSkipCount;
			reflesh();
		}
	}

	public void Initialize(CloseDelegate closeDelegate)
	{
		this.closeDelegate = closeDelegate;
		initialize();

		reflesh();

		// Recorded after the first refresh so Update does not redo it on the next frame.
		oldSkipCount = leftSkipCount;

		showNextStageLotteryResult();
	}

	private void reflesh()
	{
		if(MessageLabel != null)
		{
			string message = AbstractRoot.DefaultTextColorHex;

			if (useSkipCount > 0)
			{
				message += string.Format(SystemTextExt.GetText(SystemText.LimitedEventDungeonUseSkip), useSkipCount);
			}
			else
			{
				message += SystemTextExt.GetText(SystemText.LimitedEventDungeonNotUseSkip);
			}

			message += "\n";
			if (leftSkipCount >= useSkipCount)
			{
				message += SystemTextExt.GetText(SystemText.DungeonStageClearMessage);
			}
			else
			{
				// The leading [-] closes the default colour before the warning colour opens; the
				// final [-] closes whichever colour is open.
				message += "[-]" + AbstractRoot.WarningTextColorHex + SystemTextExt.GetText(SystemText.LimitedEventDungeonSkipShortage);
			}

			message += "[-]";

			MessageLabel.text = message;
		}

		if(NextStageLabel != null)
		{
			// Example: 2 skips needed, 1 held and the stage not finished shows Supplement, and the
			// button then opens the skip item list.
			NextStageLabel.text = (isFinish || leftSkipCount >= useSkipCount) ? SystemTextExt.GetText(SystemText.MoveOn) : SystemTextExt.GetText(SystemText.Supplement);
		}

		if (ClearPointLabel != null)
		{
			ClearPointLabel.text = clearPoint.ToString();
		}
	}

	public void NextStageButtonClick()
	{
		if (request == null)
		{
			if (checkPremiumOut()) return;

			playSE("se_ok");

			if (showCannotExploreAlert()) return;

			if (leftSkipCount >= useSkipCount)
			{
				if(IsKeepMember)
				{
					showKeepItemUseAlert();
				}
				else
				{
					changeNextStage();
				}
			}
			else
			{
				Root.AddSkipItemListPanel(new CloseDelegate(skipListClosed));
				setModelDrawerEnabled(false);
			}
		}
	}

	private void skipListClosed()
	{
		setModelDrawerEnabled(true);
	}

	protected override void changeNextStage()
	{
		// Overridden so the base stage change runs only from goNextStage, after the server reply.
		startRequest();
	}

	private void goNextStage()
	{
		if (useSkipCount > 0)
		{
			WorldData.DecSkipCount(useSkipCount);
		}
		base.changeNextStage();
	}

	private void startRequest()
	{
		if (request == null)
		{
			request = RankingData.PointRequest(0, requestOK, requestNG);
			// Input is blocked while the request is in flight.
			PanelEnabled = false;
			setModelDrawerEnabled(false);
		}
	}

	private void requestOK()
	{
		if (request != null && request.IsEnableAddPoint())
		{
			this.goNextStage();
		}
		else
		{
			Root.AddAlertPanel(
				AbstractRoot.AlertType.Normal,
				SystemTextExt.GetText(SystemText.LimitedEventSentPoint),
				new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.OK), this.gameObject, "CloseButtonClick", true));
		}
	}

	private void requestNG()
	{
		Root.AddAlertPanel(AbstractRoot.AlertType.Normal, SystemTextExt.GetText(SystemText.CommunicationError), 
			new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.OK), this.gameObject, "alertOKButtonClick", true));
		request = null;
	}

	protected override void alertOKButtonClick()
	{
		base.alertOKButtonClick();

		PanelEnabled = true;
	}
}
